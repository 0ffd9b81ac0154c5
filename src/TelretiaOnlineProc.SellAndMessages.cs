/*
 * Sells guardians, weapons, crystals or materials, and fetches, marks read and claims attachments
 * of inbox messages, all as coroutines on the singleton. Each one waits for the shared static
 * isConnecting flag to be false, sets it, starts a Sell or Message request, yields one frame at a
 * time until isDone, then clears the flag. Except in MessageRead, errors are turned into a castle
 * code plus a server code and shown through ShareErrorDialog; NEED_RESTART and NEED_TITLE resend
 * the request, while other non-fatal errors call the callback and stop. Local player, item, flag
 * and message stores change only after a successful request, and then the callback gets OK codes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELDANOR;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	#region shop func
	// ガーディアン売却
	public static IEnumerator DoSellGuardianData( Share.GuardianData[] arrGuardian, ShareShop.SellCallback callback )
	{
		// These two values are what the callback receives; they are reset to OK at the start of
		// every attempt, so a retried request does not carry a stale error.
		Share.SERVER_CASTLE_CODE serveCastleCode;
		Share.SERVER_CODE serveCode;

		// The loop only serves to resend after a restart or title error; a successful request
		// leaves it through the break at the end of the body.
		while ( true )
		{
			serveCastleCode = Share.SERVER_CASTLE_CODE.OK;
			serveCode = Share.SERVER_CODE.OK;

			// 送信パラメータ設定
			Sell.ClearSellList();
			// The list is rebuilt on each pass because ClearSellList empties it first; each
			// guardian UID is mapped to a server index with GetuIdx and the GUARDIAN type, and an
			// empty array sends an empty list.
			for ( int i=0; i < arrGuardian.Length; i++ )
			{
				Sell.AddSellListGuardian( GetuIdx(arrGuardian[i].UID, uIdxType.GUARDIAN));
			}

			// isConnecting is shared by every request coroutine in this class; polling it once per
			// frame lets only one request run at a time, so the static Sell and Message result
			// state is not replaced mid-request.
			while ( isConnecting == true )
				yield return null;

			// 通信開始
			isConnecting = true;
			Sell.sell(TelretiaOnlineProc.Instance);

			// 終了を待つ
			while( Sell.isDone() == false )
			{
				yield return null;
			}
			// The flag is cleared before error handling so that the error dialog and any resend
			// are not blocked waiting on it.
			isConnecting = false;

			// エラーハンドリング処理
			if( IsServerError() || Sell.isError() )
			{
				// Error sources are checked in order: a server result code is recast as the castle
				// code with PROC_ERROR, a web error is forced to NEED_RESTART with
				// CANT_CONNECTION, and otherwise Sell's own error code is used; a web error
				// therefore always hits the resend branch below.
				if( IsServerResultError(out serveCode) )
				{
					serveCastleCode		= (Share.SERVER_CASTLE_CODE)serveCode;
					serveCode			= Share.SERVER_CODE.PROC_ERROR;
				}
				else if( IsWebError() )
				{
					serveCastleCode		= Share.SERVER_CASTLE_CODE.NEED_RESTART;
					serveCode			= Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serveCastleCode		= (Share.SERVER_CASTLE_CODE)Sell.getErrorCode();
					serveCode			= Share.SERVER_CODE.PROC_ERROR;
				}

				// The dialog coroutine runs to completion before the code decides whether to
				// resend or stop.
				yield return TelretiaOnlineProc.Instance.StartCoroutine( ShareErrorDialog((int)serveCastleCode, serveCode) );

				if( serveCastleCode == Share.SERVER_CASTLE_CODE.NEED_RESTART ||
				    serveCastleCode == Share.SERVER_CASTLE_CODE.NEED_TITLE     )
				{
					// 再送信
					continue;
				}

				// On a fatal code the coroutine ends without calling the callback, so the caller
				// is never told; non-fatal codes reach the callback with the error values.
				if( IsFatalError((int)serveCastleCode) == false )
				{
					// ゲーム復帰する場合はコールバック処理を実行する
					callback(serveCastleCode, serveCode);
				}
				yield break;
			}
			break;
		}

		// Only reached after a successful request, so both codes are still OK here.
		Share.SharePlayerData playerData = SharePlayerDB.mInstance.GetPlayerData();

		// Gold is set to the value the sell result returns, not increased locally by a sale price.
		playerData.SetGold( Sell.getGoldResult() );
		// Guardians are deleted locally first, then UpdateGuardians is waited on before the new
		// flags for the same UIDs are removed.
		ShareDefenseDB.Instance.DeleteGuardianData( arrGuardian );

		yield return TelretiaOnlineProc.Instance.StartCoroutine (UpdateGuardians() );

		for ( int i=0; i < arrGuardian.Length; i++ )
		{
			ShareFlagDB.Instance.RemoveGuardianDataNewFlag( arrGuardian[i].UID );
		}
		// Runs after all store changes so the counts it reads already reflect the sale.
		UpdateTownCountProperties();

		// コールバック
		callback(serveCastleCode, serveCode);
	}

	/// <summary>
	/// Same request, retry and error flow as the guardian sale, but sells Num units of one weapon
	/// id.
	/// </summary>
	public static IEnumerator DoSellWeapon( Share.WeaponParameterInformation prmWeapon, int Num, ShareShop.SellCallback callback )
	{
		Share.SERVER_CASTLE_CODE serveCastleCode;
		Share.SERVER_CODE serveCode;

		while ( true )
		{
			serveCastleCode = Share.SERVER_CASTLE_CODE.OK;
			serveCode = Share.SERVER_CODE.OK;

			// 送信パラメータ設定
			Sell.ClearSellList();
			Sell.AddSellListWeapon( prmWeapon.WeaponId, Num );

			while ( isConnecting == true )
				yield return null;

			// 通信開始
			isConnecting = true;
			Sell.sell(TelretiaOnlineProc.Instance);

			// 終了を待つ
			while( Sell.isDone() == false )
			{
				yield return null;
			}
			isConnecting = false;

			// エラーハンドリング処理
			if( IsServerError() || Sell.isError() )
			{
				if( IsServerResultError(out serveCode) )
				{
					serveCastleCode		= (Share.SERVER_CASTLE_CODE)serveCode;
					serveCode			= Share.SERVER_CODE.PROC_ERROR;
				}
				else if( IsWebError() )
				{
					serveCastleCode		= Share.SERVER_CASTLE_CODE.NEED_RESTART;
					serveCode			= Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serveCastleCode		= (Share.SERVER_CASTLE_CODE)Sell.getErrorCode();
					serveCode			= Share.SERVER_CODE.PROC_ERROR;
				}

				yield return TelretiaOnlineProc.Instance.StartCoroutine( ShareErrorDialog((int)serveCastleCode, serveCode) );

				if( serveCastleCode == Share.SERVER_CASTLE_CODE.NEED_RESTART ||
				    serveCastleCode == Share.SERVER_CASTLE_CODE.NEED_TITLE     )
				{
					// 再送信
					continue;
				}

				if( IsFatalError((int)serveCastleCode) == false )
				{
					// ゲーム復帰する場合はコールバック処理を実行する
					callback(serveCastleCode, serveCode);
				}
				yield break;
			}
			break;
		}

		Share.SharePlayerData playerData = SharePlayerDB.mInstance.GetPlayerData();

		playerData.SetGold( Sell.getGoldResult() );
		// PreUpdateNewFlags and PostUpdateNewFlags bracket the store decrement with the WEAPON
		// category; the decrement must stay between them.
		PreUpdateNewFlags((int)updateFlag.WEAPON);
		ShareItemDB.Instance.DecrementWeaponStore( prmWeapon, Num );
		PostUpdateNewFlags((int)updateFlag.WEAPON);

		UpdateTownCountProperties();

		// コールバック
		callback(serveCastleCode, serveCode);
	}

	// クリスタル売却処理
	public static IEnumerator DoSellCrystal( Share.CrystalParameterInformation prmCrystal, ShareShop.SellCallback callback )
	{
		Share.SERVER_CASTLE_CODE serveCastleCode;
		Share.SERVER_CODE serveCode;

		while ( true )
		{
			serveCastleCode = Share.SERVER_CASTLE_CODE.OK;
			serveCode = Share.SERVER_CODE.OK;

			// 送信パラメータ設定
			Sell.ClearSellList();
			// The crystal is sent as its server UID and SID pair rather than through GetuIdx.
			Sell.AddSellListCrystal( prmCrystal.nServerUId, prmCrystal.nCrystalSID );

			while ( isConnecting == true )
				yield return null;

			// 通信開始
			isConnecting = true;
			Sell.sell(TelretiaOnlineProc.Instance);

			// 終了を待つ
			while( Sell.isDone() == false )
			{
				yield return null;
			}
			isConnecting = false;

			// エラーハンドリング処理
			if( IsServerError() || Sell.isError() )
			{
				if( IsServerResultError(out serveCode) )
				{
					serveCastleCode		= (Share.SERVER_CASTLE_CODE)serveCode;
					serveCode			= Share.SERVER_CODE.PROC_ERROR;
				}
				else if( IsWebError() )
				{
					serveCastleCode		= Share.SERVER_CASTLE_CODE.NEED_RESTART;
					serveCode			= Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serveCastleCode		= (Share.SERVER_CASTLE_CODE)Sell.getErrorCode();
					serveCode			= Share.SERVER_CODE.PROC_ERROR;
				}

				yield return TelretiaOnlineProc.Instance.StartCoroutine( ShareErrorDialog((int)serveCastleCode, serveCode) );

				if( serveCastleCode == Share.SERVER_CASTLE_CODE.NEED_RESTART ||
				    serveCastleCode == Share.SERVER_CASTLE_CODE.NEED_TITLE     )
				{
					// 再送信
					continue;
				}

				if( IsFatalError((int)serveCastleCode) == false )
				{
					// ゲーム復帰する場合はコールバック処理を実行する
					callback(serveCastleCode, serveCode);
				}
				yield break;
			}
			break;
		}

		Share.SharePlayerData playerData = SharePlayerDB.mInstance.GetPlayerData();


		playerData.SetGold( Sell.getGoldResult() );
		ShareItemDB.Instance.DeleteCrystal( prmCrystal );
		// The crystal's NoCrystal value is removed straight from the list that
		// GetNewCrystalUidList returns.
		ShareFlagDB.Instance.GetNewCrystalUidList().Remove( prmCrystal.NoCrystal );

		UpdateTownCountProperties();

		// コールバック
		callback(serveCastleCode, serveCode);
	}
	
	// アイテム等売却処理
	public static IEnumerator DoSellItemMaterial( Share.ItemMaterialParameterInformation prmItemMaterial, int Num, ShareShop.SellCallback callback )
	{
		Share.SERVER_CASTLE_CODE serveCastleCode;
		Share.SERVER_CODE serveCode;

		while ( true )
		{
			serveCastleCode = Share.SERVER_CASTLE_CODE.OK;
			serveCode = Share.SERVER_CODE.OK;

			// 送信パラメータ設定
			Sell.ClearSellList();
			// Any item type other than WEAPON_MATERIAL is sold as an evolution material.
			if( prmItemMaterial.type == Share.ITEM_TYPE.WEAPON_MATERIAL )
			{
				Sell.AddSellListWeaponMaterial( prmItemMaterial.MaterialNo, Num );
			}
			else
			{
				Sell.AddSellListEvolutionMaterial( prmItemMaterial.MaterialNo, Num );
			}

			while ( isConnecting == true )
				yield return null;

			// 通信開始
			isConnecting = true;
			Sell.sell(TelretiaOnlineProc.Instance);

			// 終了を待つ
			while( Sell.isDone() == false )
			{
				yield return null;
			}
			isConnecting = false;

			// エラーハンドリング処理
			if( IsServerError() || Sell.isError() )
			{
				if( IsServerResultError(out serveCode) )
				{
					serveCastleCode		= (Share.SERVER_CASTLE_CODE)serveCode;
					serveCode			= Share.SERVER_CODE.PROC_ERROR;
				}
				else if( IsWebError() )
				{
					serveCastleCode		= Share.SERVER_CASTLE_CODE.NEED_RESTART;
					serveCode			= Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serveCastleCode		= (Share.SERVER_CASTLE_CODE)Sell.getErrorCode();
					serveCode			= Share.SERVER_CODE.PROC_ERROR;
				}

				yield return TelretiaOnlineProc.Instance.StartCoroutine( ShareErrorDialog((int)serveCastleCode, serveCode) );

				if( serveCastleCode == Share.SERVER_CASTLE_CODE.NEED_RESTART ||
				    serveCastleCode == Share.SERVER_CASTLE_CODE.NEED_TITLE     )
				{
					// 再送信
					continue;
				}

				if( IsFatalError((int)serveCastleCode) == false )
				{
					// ゲーム復帰する場合はコールバック処理を実行する
					callback(serveCastleCode, serveCode);
				}
				yield break;
			}
			break;
		}

		Share.SharePlayerData playerData = SharePlayerDB.mInstance.GetPlayerData();

		playerData.SetGold( Sell.getGoldResult() );
		// The same type test picks the new-flag category; the Pre and Post calls must use the same
		// category as each other.
		if( prmItemMaterial.type == Share.ITEM_TYPE.WEAPON_MATERIAL )
		{
			PreUpdateNewFlags((int)updateFlag.WEAPON_MATERIAL);
		}
		else
		{
			PreUpdateNewFlags((int)updateFlag.EVOLUTION_MATERIAL);
		}
		ShareItemDB.Instance.DecrementItemMaterialStore( prmItemMaterial, Num );
		if( prmItemMaterial.type == Share.ITEM_TYPE.WEAPON_MATERIAL )
		{
			PostUpdateNewFlags((int)updateFlag.WEAPON_MATERIAL);
		}
		else
		{
			PostUpdateNewFlags((int)updateFlag.EVOLUTION_MATERIAL);
		}

		UpdateTownCountProperties();

		callback(serveCastleCode, serveCode);
	}
	#endregion // shop func

	#region MessageBox
	/// <summary>
	/// メッセージ応答内容の追加分の取得 <br/>
	/// shareMessageBox.messagelistにmessageを登録
	/// </summary>
	/// <param name="callback">Callback.</param>
	public static IEnumerator MessageListGet( System.Action<Share.MessageData[], Share.SERVER_CODE> callback, List<long> exceptList =null )
	{
		// Unlike the sell methods, the error code is held as a plain int, compared against castle
		// codes by casting.
		Share.SERVER_CODE	serveCode;
		int nErrorCode;

		// Created outside the retry loop and filled only after success, so a non-fatal error
		// passes an empty array to the callback.
		var messages = new List<Share.MessageData>();

		while ( true )
		{
			serveCode = Share.SERVER_CODE.OK;
			nErrorCode = 0;

			while ( isConnecting == true )
				yield return null;
			
			// 通信開始
			isConnecting = true;
			Message.check( TelretiaOnlineProc.Instance );
			
			// 終了を待つ
			while( Message.isDone() == false )
			{
				yield return null;
			}
			isConnecting = false;
			
			// エラーハンドリング処理
			if( IsServerError() || Message.isError() )
			{
				if( IsServerResultError(out serveCode) )
				{
					nErrorCode	= (int)serveCode;
					serveCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				else if( IsWebError() )
				{
					nErrorCode	= (int)Share.SERVER_CASTLE_CODE.NEED_RESTART;
					serveCode	= Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					nErrorCode			= Message.getErrorCode();
					serveCode			= Share.SERVER_CODE.PROC_ERROR;
				}
				
				yield return TelretiaOnlineProc.Instance.StartCoroutine( ShareErrorDialog(nErrorCode, serveCode) );

				if( nErrorCode == (int)Share.SERVER_CASTLE_CODE.NEED_RESTART ||
				    nErrorCode == (int)Share.SERVER_CASTLE_CODE.NEED_TITLE     )
				{
					// 再送信
					continue;
				}

				// Here, unlike the sell methods, the callback may be null and is checked first.
				if( IsFatalError(nErrorCode) == false && callback != null )
				{
					callback( messages.ToArray(), serveCode);
				}
				yield break;
			}
			break;
		}

		// Reset before the loop rebuilds the count from the fetched list.
		_unread_message_count = 0;

		// メッセージboxに保有するメッセージの取得
		for( int i=Message.getResult().messageListCnt -1; i>=0; i-- )	//idが大きい(古い物からなので逆から代入)
		{
			SELDANOR.MessageListItem item = Message.getResult().messageList( i );

			// Each message body is written to an HTML file named from its messageNo, and that file
			// name is stored as the message URL.
			string messageURL = MakeMessageBoxHtmlFileName( item.messageNo.ToString() );
			CreateMessageBoxHtmlFile( messageURL, item.textBody );	//htmlファイルの生成

			// The server's integer flags become booleans: zero is false, any other value true.
			bool isRead = !(item.isRead == 0);
			bool isGetItem = !(item.isReceive_flg() ==0);

			// Messages whose numbers are in exceptList are forced to read with no attachment
			// pending, whatever the server says.
			if ( exceptList !=null && exceptList.Contains( item.messageNo ) ) {
				isRead = true;
				isGetItem = false;
			}

            // GetRefIndex turns the server messageNo into the local id; MessageRead and
            // ReceiveItemProc map such ids back with GetuIdx.
            int id = GetRefIndex( item.messageNo ,uIdxType.MESSAGE);
			string msg = item.title;
			string url = messageURL;
			DateTime receiveDate = UnixTimeToSystemDate( item.receiveDate );
            Share.MESSAGE_DATA_TYPE data_type = (Share.MESSAGE_DATA_TYPE)item.messageType;
            Share.RECEIVED_ITEM_TYPE item_type = (Share.RECEIVED_ITEM_TYPE)item.appendDataType;
            int item_num = item.getItem_num();
            int item_sid = item.getItem_sid();
            int item_add = item.getItem_add();

			// The fifth argument is passed as the inverse of isGetItem.
			Share.MessageData data = new Share.MessageData(id, msg, url, isRead, !isGetItem, receiveDate, data_type, item_type, item_num, item_sid, item_add);
			messages.Add(data);

			//未読数
			if( isGetItem ) {
				_unread_message_count = _unread_message_count+1;
			}
		}

		// The whole stored message list is replaced, not merged.
		ShareMessageBox.Instance.Messages = messages;

		if( callback != null ) {
			callback( messages.ToArray(), serveCode);
		}
	}
	
	/// <summary>
	/// 既読にする
	/// </summary>
	/// <returns>The message read.</returns>
	/// <param name="nIndexList">N index list.</param>
	/// <param name="callback">Callback.</param>
	public static IEnumerator MessageRead( List<int> nIndexList, Action<Share.SERVER_CODE> callback )
	{
		// This method has no resend loop and no error dialog; on failure the request's error code
		// is cast straight to SERVER_CODE for the callback.
		Share.SERVER_CODE serveCode			= Share.SERVER_CODE.OK;
		List<long> messageIdList = new List<long>();
		for ( int i = 0; i < nIndexList.Count; i++ )
		{
			// Local message ids are mapped back to server ids before sending.
			messageIdList.Add( GetuIdx(nIndexList[i], uIdxType.MESSAGE) );
		}
		
		serveCode = Share.SERVER_CODE.OK;
		while( isConnecting == true )
		{
			yield return null;
		}
		isConnecting = true;
		// The same id list is passed as both arguments.
		Message.read( TelretiaOnlineProc.Instance, messageIdList, messageIdList);
		
		while( Message.isDone() == false )
		{
			yield return null;
		}
		isConnecting = false;
		
		if( Message.isError() )
		{
			serveCode = (Share.SERVER_CODE)Message.getErrorCode();
		}
		else
		{
			// The count drops by the number of ids sent and is clamped at zero; for example, a
			// count of 2 with 3 ids sent gives -1, stored as 0.
			_unread_message_count -= messageIdList.Count;
			if( _unread_message_count < 0 ){
				_unread_message_count =0;
			}
		}
		
		// コールバック
		callback(serveCode);
	}
	#endregion // MessageBox

#region アイテム獲得パケット用処理
	/// <summary>
	/// Claims the attachment of the message at local index nIndex, then refreshes or adds to the
	/// local store that matches the message's item type.
	/// </summary>
	public static IEnumerator ReceiveItemProc( int nIndex, Share.MessageData m_data, Action<int, Share.SERVER_CASTLE_CODE, Share.SERVER_CODE> callback )
	{
        Share.SERVER_CASTLE_CODE serveCastleCode;
		Share.SERVER_CODE serveCode;

		while ( true )
		{
			serveCastleCode	= Share.SERVER_CASTLE_CODE.OK;
			serveCode		= Share.SERVER_CODE.OK;

			while ( isConnecting == true )
				yield return null;
			
			// 通信開始
			isConnecting = true;
			Message.getAppendData( TelretiaOnlineProc.Instance, GetuIdx(nIndex, uIdxType.MESSAGE) );
			
			// 終了を待つ
			while( Message.isDone() == false )
			{
				yield return null;
			}
			isConnecting = false;
			
			// エラーハンドリング処理
			if( IsServerError() || Message.isError() )
			{
				if( IsServerResultError(out serveCode) )
				{
					serveCastleCode		= (Share.SERVER_CASTLE_CODE)serveCode;
					serveCode			= Share.SERVER_CODE.PROC_ERROR;
				}
				else if( IsWebError() )
				{
					serveCastleCode		= Share.SERVER_CASTLE_CODE.NEED_RESTART;
					serveCode			= Share.SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serveCode			= Share.SERVER_CODE.PROC_ERROR;
					serveCastleCode		= (Share.SERVER_CASTLE_CODE)Message.getErrorCode();
					
				}
				
				// The inbox is told before the error dialog opens; closeOtherWindowAfter is
				// reached only on non-fatal errors that are not resent.
				GUI_TownB_MainContentController contentController = GUI_TownB_MainContentController.Instance;
				contentController.getContents<GUI_TownB_Inbox>().showOtherWindowBefore();
				
				yield return TelretiaOnlineProc.Instance.StartCoroutine( ShareErrorDialog((int)serveCastleCode, serveCode, 2, false, false, true) );

				if( serveCastleCode == Share.SERVER_CASTLE_CODE.NEED_RESTART ||
				    serveCastleCode == Share.SERVER_CASTLE_CODE.NEED_TITLE     )
				{
					// 再送信
					continue;
				}

				// A fatal code ends the coroutine without closeOtherWindowAfter and without the
				// callback.
				if( IsFatalError((int)serveCastleCode) )
				{
					yield break;
				}

				contentController.getContents<GUI_TownB_Inbox>().closeOtherWindowAfter();

				// コールバック
				callback(nIndex, serveCastleCode, serveCode);
				yield break;
			}
			break;
		}
		
		Share.SharePlayerData playerData = SharePlayerDB.mInstance.GetPlayerData();
		
		// Store-backed item types are re-fetched from the server with their Update coroutines;
		// jewels, gold and friend points are instead added locally from the message's ItemNum; any
		// other type changes nothing and goes straight to the callback.
		if ( m_data.pItem == Share.RECEIVED_ITEM_TYPE.TROOPS )// 部下;
		{
			yield return TelretiaOnlineProc.Instance.StartCoroutine (UpdateTroops());
		}
		else if ( m_data.pItem == Share.RECEIVED_ITEM_TYPE.TICKET )// チケット
		{
			yield return TelretiaOnlineProc.Instance.StartCoroutine (UpdateTickets());
		}
		else if ( m_data.pItem == Share.RECEIVED_ITEM_TYPE.WEAPON )// 武器
		{
			yield return TelretiaOnlineProc.Instance.StartCoroutine (UpdateWeapons());
		}
		else if ( m_data.pItem == Share.RECEIVED_ITEM_TYPE.CRYSTAL )// クリスタル
		{
			yield return TelretiaOnlineProc.Instance.StartCoroutine (UpdateCrystals(null, true));
		}
		else if ( m_data.pItem == Share.RECEIVED_ITEM_TYPE.WEAPON_MATERIAL )// 武器素材
		{
			yield return TelretiaOnlineProc.Instance.StartCoroutine (UpdateWeaponMaterials());
		}
		else if ( m_data.pItem == Share.RECEIVED_ITEM_TYPE.EVOLUTION_MATERIAL )// 進化素材
		{
			yield return TelretiaOnlineProc.Instance.StartCoroutine (UpdateEvolutionMaterials());
		}
		else if ( m_data.pItem == Share.RECEIVED_ITEM_TYPE.JEWEL )// 魔石
		{
			playerData.SetJewel( playerData.GetJewel() + m_data.ItemNum );
		}
		else if ( m_data.pItem == Share.RECEIVED_ITEM_TYPE.GOLD )// 金
		{
			// For example, with 500 gold and an ItemNum of 100, gold becomes 600 without a further
			// server request.
			playerData.SetGold( playerData.GetGold() + m_data.ItemNum );
		}
		else if ( m_data.pItem == Share.RECEIVED_ITEM_TYPE.FRIEND_POINT )// 友情ポイント
		{
			playerData.SetFriendPoint( playerData.GetFriendPoint() + m_data.ItemNum );
		}
		
		// コールバック
		callback(nIndex, serveCastleCode, serveCode);
	}
#endregion // アイテム獲得パケット用処理
}
