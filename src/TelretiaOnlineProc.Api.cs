/*
 * Static coroutines on TelretiaOnlineProc wrap server requests for the shop, message box, factory,
 * production, friends, tutorial, battle and PvP. Each method starts one API call, passes it a
 * response lambda, and then ends with yield break. Results therefore reach callers only through
 * the callbacks. Inside each response the lambda decodes the common result with
 * DeserializeResponse and reads named fields with DeserializeObject. It writes those into shared
 * singletons such as ShareData, ShareShop.qaj, SystemData and SaveDataManager, then invokes the
 * caller's callback with selected code fields. Some handlers show an alert first and apply their
 * updates only when the player dismisses it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ionic.Zlib;
using UnityEngine;
using evrovel;
using Share;
using PvPEndParam = SwipeBattle.PvPEndParam; using PvpEndResult = SwipeBattle.PvpEndResult; using BattleEndParam = SwipeBattle.BattleEndParam; using BattleEndResult = SwipeBattle.BattleEndResult;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	/// <summary>
	/// Shop:そのNPCのボーナスリストを取得
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_GetBonusNPCList( System.Action<SERVER_CASTLE_CODE, SERVER_CODE> action)
	{
		// 通信開始
		API.BonusnpcList( ( r ) =>
		{
			// The result header is decoded, but no branch reads it; mreqRequestID and code are
			// forwarded to the caller unchecked.
			var ret = r.DeserializeResponse();
			// The 'bonus' object is read and handed to ShareShop.qaj on every response, before the
			// caller is notified and without looking at ret.code.
			var bonus = r.DeserializeObject<BonusNpcData>( "bonus" );
			// ボンスNPCデータ（時間がなくなったからサーバから来ているのをそのまま入れます・・・）
			ShareShop.qaj.SetSpecialNpcBonusData( bonus );
			action.Call( ret.mreqRequestID, ret.code );
		} );
		// yield break ends the coroutine as soon as the request is issued. Every method in this
		// class follows this shape, so the caller learns the outcome only when the lambda passed
		// to API runs.
		yield break;
	}

	/// <summary>
	/// Shop:そのNPCのボーナスを取得
	/// ※エラー発生してもアプリケーションは正常動作とするので、特定コードを返してもらうこととする
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_GetBonusNpcBonus( BonusNpcData data, System.Action<SERVER_CASTLE_CODE, SERVER_CODE, System.Action> action, System.Action callbackError )
	{
		// 通信開始
		API.BonusnpcGetBonus( data, ( r ) =>
		{
			// ボーナスがFIXしたので、解除（自分だけではなくサーバの情報が不確実なので）
			ShareShop.qaj.LockBonus.Lock = false;
			// The bonus lock is cleared before anything is decoded, and the error lambda clears it
			// too, so both outcomes leave LockBonus unlocked.
			var ret = r.DeserializeResponse();
			// The system data refresh is not applied here. The caller receives it as a closure in
			// the third callback argument, so SystemData.UpdateSystemData(r) runs only if and when
			// the caller invokes that closure.
			System.Action a = () =>
			{
				SystemData.UpdateSystemData( r );
			};
			action.Call( ret.mreqRequestID, ret.code, a );
		},
		() =>
		{
			// ボーナスがFIXしたので、解除（自分だけではなくサーバの情報が不確実なので）
			ShareShop.qaj.LockBonus.Lock = false;
			// On the error path no response is decoded, and the caller is told only through
			// callbackError, after the lock has been released.
			callbackError();
		} );
		yield break;
	}

	/// <summary>
	/// Shop:ガチャ引く
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_RegistBirth( int kind, int id, System.Action<ShopItemData[], SERVER_CHARGE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.ShopRegistBirth( kind, id, ( r ) =>
		   {
			   // Only 'already_opened_birth_items' is taken from the response and nothing is
			   // stored locally. ccode and mreqRequestID fill the charge-code and server-code
			   // positions of the callback.
			   var ret = r.DeserializeResponse();
			   // レスポンスデータ
			   action.Call( r.DeserializeObject<ShopItemData[]>( "already_opened_birth_items" ), ret.ccode, ret.mreqRequestID );
		   } );
		yield break;
	}

	/// <summary>
	/// Shop:ジュエル購入申請
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_BuyJewel( ShopItemData item, System.Action<ReceivedItemInformation[], SERVER_CHARGE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.ShopBuyJewel( item.no, ( r ) =>
		   {
			   var ret = r.DeserializeResponse();
			   // System data is refreshed before the callback, so when the caller receives
			   // 'received_items' the shared state already reflects this response.
			   SystemData.UpdateSystemData( r );
			   action.Call( r.DeserializeObject<ReceivedItemInformation[]>( "received_items" ), ret.ccode, ret.mreqRequestID );
		   } );
		yield break;
	}

	/// <summary>
	/// Shop:スタミナ回復アイテム購入
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_BuyStamina( ShopItemData item, ShareShop.ShopCallback action )
	{
		// 通信開始
		API.ShopBuyStaminaMax( item.no, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// スタミナ回復専用入れる
			ShareData.UpdateUserData( r, ret.mreqRequestID );

			// The callback gets a one-element array built here, with only type FULL_STAMINA set.
			// It carries nothing read from the response and no result code, so the outcome is
			// visible only through the user data updated just above.
			action.Call( new ReceivedItemInformation[] { new ReceivedItemInformation() { type = RECEIVED_ITEM_TYPE.FULL_STAMINA } } );
		} );
		yield break;
	}

	/// <summary>
	/// Shop:決闘メダル購入アイテム購入
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_BuyVSMedal( ShopItemData item, ShareShop.ShopCallback action )
	{
		// 通信開始
		API.ShopBuyVSMedal( item.no, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			ShareData.UpdateUserData( r, ret.mreqRequestID );

			// This follows the same pattern as the stamina purchase: user data comes from the
			// response, then a locally built one-element VSMEDAL marker is passed to the caller.
			action.Call( new ReceivedItemInformation[] { new ReceivedItemInformation() { type = RECEIVED_ITEM_TYPE.VSMEDAL } } );
		} );
		yield break;
	}

	/// <summary>
	/// Shop:店を拡張する（※マスタデータ：shop_store_frame参照。限界値を超えない数を渡す事）
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_BuyExpansionStore( ShopStoreFrameData frame, ShareShop.ShopCallback action )
	{
		// CheckShopStoreOver runs synchronously before the request is sent. Every sell request
		// below calls it the same way first.
		CheckShopStoreOver();
		// 通信開始
		API.ShopBuyExpansion( ( r ) =>
		{
			// The new combined counts come from the caller's ShopStoreFrameData, not from the
			// response, and are written without checking ret.code. The item, troops and guardian
			// stores are then updated in that order.
			var ret = r.DeserializeResponse();
			// 一応フレームデータも変動
			ShareShop.qaj.ItemStoreData.combined_count = frame.itemCount;
			ShareShop.qaj.TroopsStoreData.combined_count = frame.troopsCount;
			ShareShop.qaj.GuardianStoreData.combined_count = frame.guardianCount;

			// 店の人数更新
			ShareShop.qaj.ItemStoreData.Update();
			ShareShop.qaj.TroopsStoreData.Update();
			ShareShop.qaj.GuardianStoreData.Update();

			// The limit check runs only after all three stores hold their new combined_count and
			// have been updated, so it measures against the expanded frame.
			CheckShopStoreLimitCount();

			// INVALID marks a result that carries no item, and the caller receives it for every
			// response.
			action.Call( new ReceivedItemInformation[] { new ReceivedItemInformation() { type = RECEIVED_ITEM_TYPE.INVALID } } );
		} );
		yield break;
	}

	/// <summary>
	/// Shop:兵士を売る
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_SellTroops( TroopsData[] dataList, ShareShop.SellCallback action )
	{
		CheckShopStoreOver();

		// 通信開始
		API.ShopSellTroops( dataList, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// Any code other than COMPLETE passes the whole result to the caller and returns, so
			// the troop lists, the category and the user data stay as they were.
			if ( ret.code != SERVER_CODE.COMPLETE )
			{
				action.Call( ret );
				return;
			}
			// Both partner arrays are read before user data is updated. Sold partners go back to
			// the caller inside SellResult, and unsoldable ones are reapplied to the troops
			// category.
			var soldTroopsPartner = r.DeserializeObject<CharacterData[]>( "sold_troops_partner" );
			var UnsoldableTroopsPartner = r.DeserializeObject<CharacterData[]>( "unsoldable_troops_partner" );
			// 売れないもののみ入れる
			ShareData.UpdateUserData( r, ret.mreqRequestID );

			// 売った分だけ散る
			foreach ( var troops in dataList )
			{
				// Every troop in the request is passed to UpdateTroopsList with true, whichever of
				// them the server listed as sold. The server's unsoldable list is applied
				// afterwards.
				ShareData.UpdateTroopsList( troops, true );
			}
			// サーバがもってきた売れないのを新規に上書き
			foreach ( var characters in UnsoldableTroopsPartner )
			{
				// Each unsoldable character from the response is set into TroopsCategory one at a
				// time; an empty array changes nothing.
				ShareShop.qaj.TroopsCategory.SetSaleIneligibleCharacterData( characters );
			}

			if ( ret.code == SERVER_CODE.FAULT )
			{
				// 売れなかったらメッセージ出す
				TelretiaErrorResponse.SetPopupError( "R", ret.rcode, 613 );
			}

			// SellResult wraps only the sold partners. The early return above instead passes the
			// raw result record through the same callback type.
			action.Call( new ShareShop.SellResult( soldTroopsPartner ) );
		} );
		yield break;
	}

	/// <summary>
	/// Shop:ガーディアンを売る
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_SellGuardian( GuardianData[] dataList, ShareShop.SellCallback action )
	{
		CheckShopStoreOver();
		// 通信開始
		API.ShopSellGuardian( dataList, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// This mirrors the troop sale: a non-COMPLETE code returns the result to the caller
			// before any local change is made.
			if ( ret.code != SERVER_CODE.COMPLETE )
			{
				action.Call( ret );
				return;
			}
			var soldGuardianPartner = r.DeserializeObject<CharacterData[]>( "sold_guardian_partner" );
			var UnsoldableGuardianPartner = r.DeserializeObject<CharacterData[]>( "unsoldable_guardian_partner" );
			ShareData.UpdateUserData( r, ret.mreqRequestID );

			foreach ( var guardian in dataList )
			{
				// Each guardian the caller sent is passed to UpdateGuardianList with true before
				// the server's unsoldable guardians are reapplied to GuardianCategory.
				ShareData.UpdateGuardianList( guardian, true );
			}

			// サーバがもってきた売れないのを新規に上書き
			foreach ( var characters in UnsoldableGuardianPartner )
			{
				ShareShop.qaj.GuardianCategory.SetSaleIneligibleCharacterData( characters );
			}

			if ( ret.code == SERVER_CODE.FAULT )
			{
				// 売れなかったらメッセージ出す
				TelretiaErrorResponse.SetPopupError( "R", ret.rcode, 614 );
			}

			// Only the guardians the server listed in 'sold_guardian_partner' are reported back in
			// the SellResult.
			action.Call( new ShareShop.SellResult( soldGuardianPartner ) );
		} );
		yield break;
	}

	/// <summary>
	/// Shop:アイテムを売る
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_SellItem( WeaponParameterInformation data, int count, ShareShop.SellCallback action )
	{
		CheckShopStoreOver();
		// 通信開始
		API.ShopSellItem( new WeaponParameterInformation[ count ].Populate( data ), ( r ) =>
		   {
			   // The request was built from a new array of length count passed to Populate with
			   // data, so count sets how many entries were sent. Locally, user data is refreshed
			   // and UpdateItemList is called once with data and null, whatever count was. No
			   // response code is checked before these updates.
			   var ret = r.DeserializeResponse();
			   ShareData.UpdateUserData( r, ret.mreqRequestID );
			   ShareData.UpdateItemList<WeaponParameterInformation>( data, null );

			   action.Call();
		   } );
		yield break;
	}

	/// <summary>
	/// Shop:クリスタルを売る
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_SellItem( CrystalParameterInformation data, ShareShop.SellCallback action )
	{
		CheckShopStoreOver();
		// 通信開始
		API.ShopSellItem( data, ( r ) =>
		{
			// Crystals go as a single object with no count. The local list is then updated once
			// through UpdateItemList with data and null.
			var ret = r.DeserializeResponse();
			ShareData.UpdateUserData( r, ret.mreqRequestID );
			ShareData.UpdateItemList<CrystalParameterInformation>( data, null );

			action.Call();
		} );
		yield break;
	}

	/// <summary>
	/// Shop:アイテムを売る
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_SellItem( ItemMaterialParameterInformation data, int count, ShareShop.SellCallback action )
	{
		CheckShopStoreOver();
		// 通信開始
		API.ShopSellItem( new ItemMaterialParameterInformation[ count ].Populate( data ), ( r ) =>
		   {
			   // Materials use the same scheme as weapons: count sizes the array sent to the
			   // server, and the local list update is a single call with data and null.
			   var ret = r.DeserializeResponse();
			   ShareData.UpdateUserData( r, ret.mreqRequestID );
			   ShareData.UpdateItemList<ItemMaterialParameterInformation>( data, null );

			   action.Call();
		   } );
		yield break;
	}


	/// <summary>
	/// メール:一覧データ取得
	/// </summary>
	/// <returns></returns>
	public static IEnumerator MessageBox_GetMessage( System.Action<MessageData[], SERVER_CODE> action = null, List<long> msgList = null )
	{
		// 通信開始
		API.MessageboxGetMessage( msgList, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// The saved message list is cleared and rebuilt from 'message_list' on every response,
			// without checking ret.code. Each entry is wrapped by EgMessageData.Create, so an
			// empty array leaves the saved list empty.
			var messageList = r.DeserializeObject<MessageData[]>( "message_list" );

			// 受信データ格納
			SaveDataManager.SystemData.MessageData.messageList.Clear();
			SaveDataManager.SystemData.MessageData.messageList.AddRange( messageList.ConvertAll( m => EgMessageData.Create( m ) ) );

			// action and msgList both default to null, so the method can run as a plain refresh;
			// the callback is skipped when none was given.
			if ( action != null )
			{
				action.Call( messageList, ret.code );
			}
		} );

		yield break;
	}

	/// <summary>
	/// メール:既読設定取得
	/// </summary>
	/// <param name="action"></param>
	/// <returns></returns>
	public static IEnumerator MessageBox_SetRead( List<int> list, System.Action<SERVER_CODE> action )
	{
		// 通信開始
		API.MessageboxSetRead( list, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// Messages are marked read only when the code is COMPLETE and rcode is OK. Even then
			// only the ids the server echoes in 'read_ids' are marked, not the ids that were sent.
			// The callback fires in every case with ret.code.
			if ( ret.code == SERVER_CODE.COMPLETE && ret.rcode == RETURN_CODE.OK )
			{
				// 送ったリストから受信したリストの既読化
				var read_ids = r.DeserializeObject<List<int>>( "read_ids" );
				// Each saved message whose id appears in read_ids gets isRead set. Ids with no
				// matching saved message are ignored.
				SaveDataManager.SystemData.MessageData.messageList.FindAll( m => read_ids.Contains( m.id ) ).ForEach( m =>
				{
					m.isRead = true;
				} );
			}

			action.Call( ret.code );
		} );
		yield break;
	}

	/// <summary>
	/// メール:添付アイテムを受け取る
	/// </summary>
	/// <param name="messageNo"></param>
	/// <returns></returns>
	public static IEnumerator MessageBox_GetAppendData( int messageNo, MessageData data, System.Action<int, SERVER_CASTLE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.MessageboxGetAppendData( messageNo, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// The flag makes sure action is called at most once for this response, since both
			// finish and the plain failure branch report through it.
			bool callback = false;

			// finish applies the success path in a fixed order: system data, received items into
			// user data, removal of the message with data.id from the saved list,
			// SaveDataManager.Instance.Save(), and then the single callback.
			System.Action finish =
			() =>
			{
				SystemData.UpdateSystemData( r );

				var receivedItems = r.DeserializeObject<ReceivedItemInformation[]>( "received_items" );

				// ユーザーデータ専用に作るのはめんどいので、同時に受けてくるこちらを利用させてもらう
				ShareData.SetUserData( receivedItems );

				// メールから削除
				SaveDataManager.SystemData.MessageData.messageList.RemoveAll( m => m.id == data.id );
				SaveDataManager.Instance.Save();

				if ( !callback )
				{
					callback = true;
					action.Call( messageNo, ret.ccode, ret.mreqRequestID );
				}
			};

			if ( ret.code == SERVER_CODE.COMPLETE )
			{
				// Restore-purchase messages reopen purchase data before finish, so the shop is
				// refreshed before the message is removed and the caller notified.
				if ( data.IsRestorePurchase() )
				{
					ShareShop.qaj.ReopenPurchaseData();
				}
				finish();
			}
			else if ( ret.rcode == RETURN_CODE.POSSESSION_OVERFLOW )
			{
				// POSSESSION_OVERFLOW still ends as a completed receipt once the player dismisses
				// the alert: forcefinish applies user data from the response and then runs finish.
				// checkStoreOver only chooses between the 01-01 and 01-02 message keys.
				System.Action forcefinish =
				() =>
				{
					ShareData.UpdateUserData( r, ret.mreqRequestID );
					finish();
				};
				if ( checkStoreOver( data ) )
				{
					// 数丸ごと不可
					AlertManager.ShowRelayMForceFinish( StringMaster.GetString( "MessageReceiveError01-01" ), () => { forcefinish(); } );
				}
				else
				{
					// 数すこし不可
					AlertManager.ShowRelayMForceFinish( StringMaster.GetString( "MessageReceiveError01-02" ), () => { forcefinish(); } );
				}
			}
			else
			{
				// Any other failure skips all local updates and reports ccode and mreqRequestID
				// straight to the caller.
				if ( !callback )
				{
					callback = true;
					action.Call( messageNo, ret.ccode, ret.mreqRequestID );
				}
			}
		} );

		yield break;
	}

	/// <summary>
	/// メール:添付アイテムを一括で受け取る
	/// </summary>
	/// <returns></returns>
	public static IEnumerator MessageBox_GetAllAppendData( MessageData[] dataList, System.Action<AllMessageAppendDataInformation, MessageData[], SERVER_CASTLE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.MessageboxGetAllAppendData( dataList, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// DeserializeObject without a key reads the whole response as
			// AllMessageAppendDataInformation. Unlike the single receive, nothing here removes
			// messages or saves; the caller gets dataList back alongside the information.
			var information = r.DeserializeObject<AllMessageAppendDataInformation>();

			SystemData.UpdateSystemData( r );

			action.Call( information, dataList, ret.ccode, ret.mreqRequestID );
		} );

		yield break;
	}

	/// <summary>
	/// メール:受け取ると所持枠を超えるか
	/// </summary>
	/// <returns></returns>
	private static bool checkStoreOver( MessageData data )
	{
		// data.puz selects the capacity check, with data.pva and data.pvb passed through as
		// arguments. TROOPS asks about room for 1 and CRYSTAL passes 0 in place of pva.
		switch ( data.puz )
		{
			case RECEIVED_ITEM_TYPE.TROOPS:
				return ShareTroopsDB.Instance.IsStoreOverTroopsData( 1 );
			case RECEIVED_ITEM_TYPE.TICKET:
				return false;
			case RECEIVED_ITEM_TYPE.WEAPON:
				return ShareItemDB.ࡍ.IsStoreOverItemData( ITEM_TYPE.WEAPON, data.pva, data.pvb );
			case RECEIVED_ITEM_TYPE.CRYSTAL:
				return ShareItemDB.ࡍ.IsStoreOverItemData( ITEM_TYPE.CRYSTAL, 0, data.pvb );
			case RECEIVED_ITEM_TYPE.WEAPON_MATERIAL:
				return ShareItemDB.ࡍ.IsStoreOverItemData( ITEM_TYPE.WEAPON_MATERIAL, data.pva, data.pvb );
			case RECEIVED_ITEM_TYPE.EVOLUTION_MATERIAL:
				return ShareItemDB.ࡍ.IsStoreOverItemData( ITEM_TYPE.EVOLUTION_MATERIAL, data.pva, data.pvb );
			case RECEIVED_ITEM_TYPE.JEWEL:
				return ShareShop.qaj.IsOverJewel( data.pvb );
			case RECEIVED_ITEM_TYPE.GOLD:
				return ShareShop.qaj.IsOverGold( data.pvb );
			case RECEIVED_ITEM_TYPE.FRIEND_POINT:
				return ShareFriendDB.Instance.IsOverFriendPoint( data.pvb );
			// Types not listed count as overflowing, so they show the 01-01 message; TICKET is the
			// only type that never does.
			default:
				return true;
		}
	}

	/// <summary>
	/// メール:削除
	/// </summary>
	/// <returns></returns>
	public static IEnumerator MessageBox_Delete( List<MessageData> messageList, List<int> idList, System.Action<List<int>, SERVER_CODE, System.Action<SERVER_CODE>> action, System.Action<SERVER_CODE> callbackError )
	{
		// 通信開始
		API.MessageboxDelete( idList, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// Saved messages are removed by the ids the caller sent, not by anything the server
			// returns, and only on COMPLETE. callbackError is not invoked here but handed to
			// action together with idList and the code.
			if ( ret.code == SERVER_CODE.COMPLETE )
			{
				// 削除したメールを一覧から外す
				SaveDataManager.SystemData.MessageData.messageList.RemoveAll( m => idList.Contains( m.id ) );
			}

			action.Call( idList, ret.code, callbackError );
		} );

		yield break;
	}

	/// <summary>
	/// メール:未読数取得
	/// </summary>
	/// <returns></returns>
	public static IEnumerator MessageBox_GetUnRead( System.Action<int, SERVER_CODE> action = null )
	{
		// 通信開始
		API.MessageboxGetUnRead( ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// The unread count is stored in the static eet on every response, before the optional
			// callback and independent of ret.code.
			eet = r.DeserializeObject<int>( "unread_count" );

			if ( action != null )
			{
				action.Call( eet, ret.code );
			}
		} );

		yield break;
	}

	/// <summary>
	/// Others:ジュエル内訳取得
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Others_JewelDetail( System.Action<int, int, SERVER_CHARGE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Others_JewelDetail( ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// Paid and free jewel counts are read as two separate fields and only forwarded;
			// nothing is stored.
			var paidJewel = r.DeserializeObject<int>( "paid_jewel" );
			var freeJewel = r.DeserializeObject<int>( "free_jewel" );

			action.Call( paidJewel, freeJewel, ret.ccode, ret.code );
		} );

		yield break;
	}

	/// <summary>
	/// Factory:兵舎新規品リストを要求
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Factory_StartLevelUpBarracks( System.Action<SERVER_BARRACKS_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Factory_StartLevelUpBarracks( ( r ) =>
		{
			// System data is refreshed before user data, and then bcode and ccode are reported.
			// The defense and plant level-up requests below use the same order with their own code
			// fields.
			var ret = r.DeserializeResponse();
			// レスポンスデータをセット
			SystemData.UpdateSystemData( r );
			ShareData.UpdateUserData( r, ret.mreqRequestID );
			action.Call( ret.bcode, ret.ccode );
		} );
		yield break;
	}

	/// <summary>
	/// Factory:兵舎レベルアップ（ジュエル使用）
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Factory_LevelUpBarracksUsingJewel( System.Action<SERVER_BARRACKS_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Factory_LevelUpBarrackUsingJewel( ( r ) =>
		   {
			   var ret = r.DeserializeResponse();
			   // finish applies user data and reports bcode and ccode. It runs at once on
			   // COMPLETE, or after the player dismisses the POSSESSION_OVERFLOW alert.
			   System.Action finish =
			   () =>
			   {
				   ShareData.UpdateUserData( r, ret.mreqRequestID );
				   action.Call( ret.bcode, ret.ccode );
			   };

			   if ( ret.code == SERVER_CODE.COMPLETE )
			   {
				   finish();
			   }
			   else
			   {
				   if ( ret.rcode == RETURN_CODE.POSSESSION_OVERFLOW )
				   {
					   AlertManager.ShowRelayMForceFinish( StringMaster.GetString( "BarracksLevelupMessage01-01" ), () => { finish(); } );
				   }
				   else
				   {
					   // On any other failure, none of the alert's callbacks calls finish, so
					   // action is not called. One path changes to the shop's resource category on
					   // the jewel tab, and the other follows the nextState the alert supplies.
					   var shop = new State<ShopTopScene>();
					   AlertManager.ShowRelayMForceFinish( StringMaster.GetString( "BarracksLevelupMessage01-02" ), () => { }, ( nextState ) =>
					   {
						StateManager.ChangeState( shop, new ShopTopScene.SceneArguments() { category = Share.ShopItem.ItemCategory.Resource, resouceView = ShopResourceScene.TabState.ResourceJewel } );
					   },
					   ( nextState ) =>
					   {
						StateManager.ChangeState( nextState );
					   } );
				   }
			   }

		   } );
		yield break;
	}

	/// <summary>
	/// Factory:防衛素材レベルアップ要求
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Factory_LevelUpDefense( System.Action<SERVER_DEFENSE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Factory_LevelUpDefense( ( r ) =>
		   {
			   var ret = r.DeserializeResponse();
			   // レスポンスデータをセット
			   SystemData.UpdateSystemData( r );
			   ShareData.UpdateUserData( r, ret.mreqRequestID );
			   action.Call( ret.dcode, ret.ccode );
		   } );
		yield break;
	}

	/// <summary>
	/// Factory:防衛素材レベルアップ（ジュエル使用）
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Factory_LevelUpDefenseUsingJewel( System.Action<SERVER_DEFENSE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Factory_LevelUpDefenseUsingJewel( ( r ) =>
		   {
			   // This is the same flow as the barracks jewel level-up, with dcode in place of
			   // bcode and the Training message keys.
			   var ret = r.DeserializeResponse();
			   System.Action finish =
			   () =>
			   {
				   ShareData.UpdateUserData( r, ret.mreqRequestID );
				   action.Call( ret.dcode, ret.ccode );
			   };

			   if ( ret.code == SERVER_CODE.COMPLETE )
			   {
				   finish();
			   }
			   else
			   {
				   if ( ret.rcode == RETURN_CODE.POSSESSION_OVERFLOW )
				   {
					   AlertManager.ShowRelayMForceFinish( StringMaster.GetString( "TrainingLevelupMessage01-01" ), () => { finish(); } );
				   }
				   else
				   {
					   // The shop state object is created before the alert so that the transition
					   // lambda can capture it.
					   var shop = new State<ShopTopScene>();
					   AlertManager.ShowRelayMForceFinish( StringMaster.GetString( "TrainingLevelupMessage01-02" ), () => { }, ( nextState ) =>
					   {
						StateManager.ChangeState( shop, new ShopTopScene.SceneArguments() { category = Share.ShopItem.ItemCategory.Resource, resouceView = ShopResourceScene.TabState.ResourceJewel } );
					   },
					   ( nextState ) =>
					   {
						StateManager.ChangeState( nextState );
					   } );
				   }
			   }
		   } );
		yield break;
	}

	/// <summary>
	/// Factory:植物レベルアップ
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Factory_LevelUpPlant( System.Action<SERVER_PLANT_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Factory_LevelUpPlant( ( r ) =>
		   {
			   var ret = r.DeserializeResponse();
			   // レスポンスデータをセット
			   SystemData.UpdateSystemData( r );
			   ShareData.UpdateUserData( r, ret.mreqRequestID );
			   action.Call( ret.pcode, ret.ccode );
		   } );
		yield break;
	}

	/// <summary>
	/// Factory:植物レベルアップ（ジュエル使用）
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Factory_LevelUpPlantUsingJewel( System.Action<SERVER_PLANT_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Factory_LevelUpPlantUsingJewel( ( r ) =>
		   {
			   // This is the same flow again, reporting pcode and using the Plant message keys.
			   var ret = r.DeserializeResponse();
			   System.Action finish =
			   () =>
			   {
				   ShareData.UpdateUserData( r, ret.mreqRequestID );
				   action.Call( ret.pcode, ret.ccode );
			   };

			   if ( ret.code == SERVER_CODE.COMPLETE )
			   {
				   finish();
			   }
			   else
			   {
				   if ( ret.rcode == RETURN_CODE.POSSESSION_OVERFLOW )
				   {
					   AlertManager.ShowRelayMForceFinish( StringMaster.GetString( "PlantLevelupMessage01-01" ), () => { finish(); } );
				   }
				   else
				   {
					   var shop = new State<ShopTopScene>();
					   AlertManager.ShowRelayMForceFinish( StringMaster.GetString( "PlantLevelupMessage01-02" ), () => { }, ( nextState ) =>
					   {
						StateManager.ChangeState( shop, new ShopTopScene.SceneArguments() { category = Share.ShopItem.ItemCategory.Resource, resouceView = ShopResourceScene.TabState.ResourceJewel } );
					   },
					   ( nextState ) =>
					   {
						StateManager.ChangeState( nextState );
					   } );
				   }
			   }

		   } );
		yield break;
	}

	/// <summary>
	/// Product:植物生産開始
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Product_StartGuardianProduction( int targetId, System.Action<SERVER_PLANT_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Product_StartGuardianProduction( targetId, ( r ) =>
		{
			// Only user data is refreshed here, not system data, and pcode and ccode are reported
			// without checking the result.
			var ret = r.DeserializeResponse();
			// レスポンスデータをセット
			ShareData.UpdateUserData( r, ret.mreqRequestID );
			action.Call( ret.pcode, ret.ccode );
		} );
		yield break;
	}

	/// <summary>
	/// Product:素材生産開始
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Product_StartWeaponMaterialsProduction( int targetId, System.Action<SERVER_PLANT_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Product_StartWeaponMaterialsProduction( targetId, ( r ) =>
		{
			// The weapon-material start behaves exactly like the guardian start and also reports
			// the plant code field.
			var ret = r.DeserializeResponse();
			// レスポンスデータをセット
			ShareData.UpdateUserData( r, ret.mreqRequestID );
			action.Call( ret.pcode, ret.ccode );
		} );
		yield break;
	}

	/// <summary>
	/// Product:植物生産完了（ジュエル使用）
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Product_PlantEndUsingJewel( bool useJewel, System.Action<SERVER_PLANT_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Product_PlantEndUsingJewel( useJewel, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// finish refreshes system and user data, then reports pcode and ccode. It runs on
			// COMPLETE or after an alert is dismissed, so some failures still update the shared
			// state.
			System.Action finish =
			() =>
			{
				SystemData.UpdateSystemData( r );
				ShareData.UpdateUserData( r, ret.mreqRequestID );
				action.Call( ret.pcode, ret.ccode );
			};

			if ( ret.code == SERVER_CODE.COMPLETE )
			{
				finish();
			}
			else
			{
				// With jewels, POSSESSION_OVERFLOW runs finish after the alert, while any other
				// error offers the shop without calling action. Without jewels, every failure is
				// treated like the overflow case and finishes after the alert.
				if ( useJewel )
				{
					if ( ret.rcode == RETURN_CODE.POSSESSION_OVERFLOW )
					{
						AlertManager.ShowRelayMForceFinish( StringMaster.GetString( "PlantLevelupMessage02-01" ), () => { finish(); } );
					}
					else
					{
						// This shop transition passes only category3 = 0, unlike the
						// resource/jewel-tab arguments used by the factory jewel level-ups.
						var shop = new State<ShopTopScene>();
						AlertManager.ShowRelayMForceFinish( StringMaster.GetString( "PlantLevelupMessage02-02" ), () => { }, ( nextState ) =>
						{
							StateManager.ChangeState( shop, new ShopTopScene.SceneArguments() { category3 = 0 } );
						},
						( nextState ) =>
						{
							StateManager.ChangeState( nextState );
						} );
					}
				}
				else
				{
					// 加速後の生産所持枠超え
					AlertManager.ShowRelayMForceFinish( StringMaster.GetString( "PlantLevelupMessage02-01" ), () => { finish(); } );
				}
			}
		} );
		yield break;
	}

	/// <summary>
	/// Product:武器生産処理
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Product_ProduceWeapon( int barracksCode, System.Action<WeaponParameterInformation, SUCCESS_GRADE, SERVER_BARRACKS_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Product_ProduceWeapon( barracksCode, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			SystemData.UpdateSystemData( r );

			// The weapon is built locally from generated_weapon_id, the tree id that
			// OtherUtil.GetTreeId derives from barracksCode, and barracksCode itself as the
			// evolution level. It is added to the item list before UpdateUserData. cgrd and bccd
			// fill the SUCCESS_GRADE and SERVER_BARRACKS_CODE callback positions.
			var generated_weapon_id = r.DeserializeObject<int>( "generated_weapon_id" );

			// 生産した武器のデータを作成
			var data = new WeaponParameterInformation
			(
			genarateID: generated_weapon_id,
			weaponTreeId: OtherUtil.GetTreeId( barracksCode ),
			evolutionLevel: barracksCode
			);

			ShareData.UserData.AddItemList( data );

			ShareData.UpdateUserData( r, ret.mreqRequestID );

			action.Call( data, ret.cgrd, ret.bccd, ret.mreqRequestID );
		} );
		yield break;
	}

	/// <summary>
	/// Product:ガーディアン生産完了
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Product_GetProductedGuardian( System.Action<GuardianData, SERVER_PLANT_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Product_GetProductedGuardian( ( r ) =>
		{
			var ret = r.DeserializeResponse();
			SystemData.UpdateSystemData( r );

			// The produced guardian goes into user data through SetUserData before the general
			// UpdateUserData, and is then handed to the caller with pcode and ccode.
			var productedGuardian = r.DeserializeObject<GuardianData>( "producted_guardian" );

			// ユーザーデータ専用に作るのはめんどいので、同時に受けてくるこちらを利用させてもらう
			ShareData.SetUserData( productedGuardian );

			ShareData.UpdateUserData( r, ret.mreqRequestID );
			action.Call( productedGuardian, ret.pcode, ret.ccode );
		} );
		yield break;
	}

	/// <summary>
	/// Product:武器素材生産完了
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Product_GetProductedWeaponMaterials( System.Action<Pair<int, int>[], SERVER_PLANT_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Product_GetProductedWeaponMaterials( ( r ) =>
		{
			var ret = r.DeserializeResponse();
			SystemData.UpdateSystemData( r );

			// アイテムNOと数がペア
			var producted_materials = r.DeserializeObject<Pair<int, int>[]>( "producted_materials" );

			// ユーザーデータ専用に作るのはめんどいので、同時に受けてくるこちらを利用させてもらう
			var receivedItems = r.DeserializeObject<ReceivedItemInformation[]>( "received_items" );
			// The local stock is updated from 'received_items', which also goes through
			// ReceivedItemInformation.SetPurchaseData. 'producted_materials' only goes to the
			// caller.
			ShareData.SetUserData( receivedItems );

			ReceivedItemInformation.SetPurchaseData( receivedItems );

			ShareData.UpdateUserData( r, ret.mreqRequestID );
			action.Call( producted_materials, ret.pcode, ret.ccode );
		} );
		yield break;
	}

	/// <summary>
	/// Friend:フレンド一覧情報を取得
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Friend_GetFriendInfo( System.Action<FriendData[], FriendData[], SERVER_CODE> action = null )
	{
		// 通信開始
		API.Friend_GetFriendInfo( ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// Both lists are stored through FriendData.UpdateFriendList, and eej is rebuilt from
			// each friend's userData.id. Both happen before the optional callback and regardless
			// of ret.code.
			var friendList = r.DeserializeObject<FriendData[]>( "friend_list" );
			var applyList = r.DeserializeObject<FriendData[]>( "apply_list" );

			// ユーザーデータ専用に作るのはめんどいので、同時に受けてくるこちらを利用させてもらう
			FriendData.UpdateFriendList( friendList, applyList );

			// 登録してあるフレンドのIDリストを取得
			eej = friendList.ToList().ConvertAll( f => f.userData.id );
			if ( action != null )
			{
				action.Call( friendList, applyList, ret.code );
			}
		} );

		yield break;
	}

	/// <summary>
	/// Friend:フレンド解除
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Friend_DeleteFriend( FriendData targetData, System.Action<SERVER_FRIEND_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Friend_DeleteFriend( new List<FriendData>() { targetData }, ( r ) =>
		{
			// The single target is wrapped in a one-item list for the API. The friend code comes
			// from the response field 'friendcode' rather than from ret, and no local friend list
			// changes.
			var ret = r.DeserializeResponse();
			var friend_code = r.DeserializeObject<SERVER_FRIEND_CODE>( "friendcode" );

			action.Call( friend_code, ret.code );
		} );

		yield break;
	}

	/// <summary>
	/// Friend:フレンド申請受理
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Friend_AcceptFriend( FriendData targetData, System.Action<SERVER_FRIEND_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Friend_AcceptFriend( targetData, ( r ) =>
		{
			// Accept follows the same shape as delete: 'friendcode' plus ret.code, with no local
			// update.
			var ret = r.DeserializeResponse();
			var friend_code = r.DeserializeObject<SERVER_FRIEND_CODE>( "friendcode" );

			action.Call( friend_code, ret.code );
		} );

		yield break;
	}

	/// <summary>
	///  Friend:フレンド申請拒否
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Friend_RejectFriend( FriendData[] reqList, System.Action<SERVER_FRIEND_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Friend_RejectFriend( reqList, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			var friend_code = r.DeserializeObject<SERVER_FRIEND_CODE>( "friendcode" );

			action.Call( friend_code, ret.code );
		} );

		yield break;
	}

	/// <summary>
	/// Friend:フレンド検索
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Friend_SearchFriend( int targetUserCode, System.Action<FriendData, SERVER_FRIEND_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Friend_SearchFriend( targetUserCode, ( r ) =>
		{
			// The search result and the friend code are read from separate fields. The found
			// FriendData is the first callback argument.
			var ret = r.DeserializeResponse();
			var friend_code = r.DeserializeObject<SERVER_FRIEND_CODE>( "friendcode" );
			var friend = r.DeserializeObject<FriendData>( "friend" );

			action.Call( friend, friend_code, ret.code );
		} );

		yield break;
	}

	/// <summary>
	/// Friend:フレンド申請
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Friend_ApplyFriend( int targetUserCode, System.Action<SERVER_FRIEND_CODE, SERVER_CODE> action, bool isFromFriendPageOrPvPPage = false )
	{
		// 通信開始
		API.Friend_ApplyFriend( targetUserCode, (r) =>
		{
			var ret = r.DeserializeResponse();
			var friend = r.DeserializeObject<FriendData>( "friend" );
			var friend_code = r.DeserializeObject<SERVER_FRIEND_CODE>( "friendcode" );
			// Only 'friendcode' and ret.code reach the caller; nothing is stored locally.
			action.Call( friend_code, ret.code );
		} );
		yield break;
	}

	/// <summary>
	/// Setting:フレンドのリクエストの状態をセット
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Friend_SetStatusFriend( System.Action<SERVER_CODE> action )
	{
		// 通信開始
		API.Friend_SetStatusFriend( ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// The status from the response replaces ShareFriendDB.Instance.status on every
			// response, before the callback.
			var status = r.DeserializeObject<int>( "status" );
			ShareFriendDB.Instance.status = status;
			action.Call( ret.code );
		} );
		yield break;
	}

	/// <summary>
	/// Factory:出身エリア、居住エリア情報を更新
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Factory_UpdateCastleData( string townid, AREA one, AREA two, System.Action<SERVER_TITLE_CODE, SERVER_CODE> action )
	{
		// The phase check is taken once, when the request is made. Its value then decides whether
		// ResponseTimeSkip is applied to the response.
		var __township = SaveDataManager.Instance.IsLocalSetencePhase();
		// 通信開始
		API.Factory_UpdateCastleData( townid, ( r ) =>
		{
			if ( __township )
			{
				r.ResponseTimeSkip();
			}

			var ret = r.DeserializeResponse();
			// On any code other than COMPLETE the handler does nothing, and action is not called.
			if ( ret.code == SERVER_CODE.COMPLETE )
			{
				// AREA.ICELAND leaves the matching id unchanged. Any other area is converted with
				// eao() and clamped into 1..9, so 0 becomes 1 and 12 becomes 9.
				if ( one != AREA.ICELAND )
				{
					ShareData.Instance.home_area_id = Mathf.Clamp( one.eao(), 1, 9 );
				}
				if ( two != AREA.ICELAND )
				{
					ShareData.Instance.living_area_id = Mathf.Clamp( two.eao(), 1, 9 );
				}
				// The callback runs before the tutorial data is saved and flushed and before
				// UpdateAllAreaQuestData, so it sees the quest tables as they were.
				action.Call( ret.tvbd, ret.mreqRequestID );

				// チュートリアル位だけ手動
				ShareData.ins.SaveTutorialData();
				SaveDataManager.Instance.Flush();

				// エリア単位にクエスト解放テーブルを作成する
				ShareQuest.WorldMap.UpdateAllAreaQuestData();
			}
		} );
		yield break;
	}

	/// <summary>
	/// Factory:チュートリアルデータ更新(ユーザーネーム)
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Tutorial_SetUserName( string userName, System.Action<string, SERVER_TITLE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Tutorial_SetUserName( userName, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			if ( ret.code == SERVER_CODE.COMPLETE )
			{
				// The name stored and reported is the one in the response's 'name', not the
				// userName argument. On failure neither is updated and no callback runs.
				var name = r.DeserializeObject<string>( "name" );
				ShareUser.Instance.name = name;
				action.Call( name, ret.tvbd, ret.mreqRequestID );
			}
		} );
		yield break;
	}

	/// <summary>
	/// Factory:チュートリアルデータ更新(ホームエリア)
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Tutorial_SetHomeArea( int town, System.Action<SERVER_TITLE_CODE, SERVER_CODE> action = null )
	{
		// 通信開始
		API.Tutorial_SetHomeArea( town, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			if ( ret.code == SERVER_CODE.COMPLETE )
			{
				// town is stored as sent, without the clamp used in Factory_UpdateCastleData. It
				// is saved and flushed before the optional callback.
				ShareData.Instance.home_area_id = town;

				// チュートリアルの時だけだから何かあれば変える
				SaveDataManager.Instance.SaveTutorialParameter();
				SaveDataManager.Instance.Flush();

				if ( action != null )
				{
					action.Call( ret.tvbd, ret.mreqRequestID );
				}
			}
		} );
		yield break;
	}

	/// <summary>
	/// Factory:チュートリアルデータ更新(居住エリア)
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Tutorial_SetLivingArea( int town, System.Action<SERVER_TITLE_CODE, SERVER_CODE> doneTutoEnd = null )
	{
		// 通信開始
		API.Tutorial_SetLivingArea( town, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			if ( ret.code == SERVER_CODE.COMPLETE )
			{
				// ユーザーデータ完成
				ShareData.UpdateUserData( r, ret.mreqRequestID );

				// Here the callback runs before living_area_id is set and saved, the reverse of
				// the home-area order, so doneTutoEnd still sees the previous living area.
				if ( doneTutoEnd != null )
				{
					doneTutoEnd.Call( ret.tvbd, ret.mreqRequestID );
				}
				ShareData.Instance.living_area_id = town;

				// チュートリアルの時だけだから何かあれば変える
				SaveDataManager.Instance.SaveTutorialParameter();
				SaveDataManager.Instance.Flush();
			}
		} );
		yield break;
	}

	/// <summary>
	/// Battle:助っ人情報要求
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Battle_GetHelperInfo( System.Action<HelperTroopsData[], SERVER_CODE> action )
	{
		// 通信開始
		API.Battle_GetHelperInfo( ( r ) =>
		{
			var ret = r.DeserializeResponse();

			// ユーザーデータ専用に作るのはめんどいので、同時に受けてくるこちらを利用させてもらう
			var helperTroops = r.DeserializeObject<HelperTroopsData[]>( "helper_troops" );

			// Helpers go only to the caller. Unlike the quest variant below and
			// Battle_StartBattle, ShareTroopsDB is not updated.
			action.Call( helperTroops, ret.code );
		} );
		yield break;
	}


	/// <summary>
	/// Battle:クエスト情報要求と助っ人情報を要求
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Quest_UpdateWorldMapInfoAndGetHelperInfo( System.Action<HelperTroopsData[], SERVER_CODE> action )
	{
		// 通信開始
		API.Battle_GetHelperInfo( ( r ) =>
		{
			// This uses the same helper endpoint as Battle_GetHelperInfo but also refreshes system
			// data. helper_troops is read before the result header.
			var helper_troops = r.DeserializeObject<HelperTroopsData[]>( "helper_troops" );

			var ret = r.DeserializeResponse();
			// ベース情報の更新
			SystemData.UpdateSystemData( r );


			System.Action callbackEnd =
			() =>
			{
				action.Call( helper_troops, ret.code );
			};

			// The helper update is deferred to the end of the frame only when the current state is
			// an IBattleProgress whose transition list is processing and whose entry progress is
			// neither a quest battle nor an NPC boss. In every other case callbackEnd runs at once
			// and ShareTroopsDB is left alone.
			var scene = StateManager.currentState as IBattleProgress;
			if ( scene != null && scene.CallListForTransition.IsProcess == true )
			{
				var now_progress = scene.CallListForTransition.EntryProgress;
				if ( now_progress != ENTRY_PROGRESS.ENTRY_PROGRESS_BATTLE_QUEST && now_progress != ENTRY_PROGRESS.ENTRY_PROGRESS_BATTLE_NPC_BOSS )
				{
					var event_nav_id = r.DeserializeObject<int>( "event_navi_troop_id" );

					// The deferred block stores the helpers and refreshes helper state for the
					// shortage id list. For online transitions it adds event_navi_troop_id to
					// quest_eventprogress only if absent, and then reports. The return below keeps
					// callbackEnd from also running immediately.
					CoroutineManager.Instance.WaitForEndOfFrameCall( () =>
					{
						// 助っ人情報を上書き
						ShareTroopsDB.Instance.HelperTroopsData = helper_troops;

						TroopsData.RefreshHelperState( scene.CallListForTransition.ShortageHelperIdList );

						if ( ShareSwipeBattle.TransitionInformation.IsOnline )
						{
							if ( !ShareQuest.WorldMap.Area.quest_eventprogress.isExist( event_nav_id ) )
							{
								ShareQuest.WorldMap.Area.quest_eventprogress.Add( event_nav_id );
							}
						}
						callbackEnd();
					} );
					return;
				}
			}

			callbackEnd();
		} );
		yield break;
	}

	/// <summary>
	/// Battle:バトル開始
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Battle_StartBattle( System.Action<SERVER_BATTLE_CODE, SERVER_CODE, System.Action<SERVER_BATTLE_CODE, SERVER_CODE>> action, System.Action<SERVER_BATTLE_CODE, SERVER_CODE> action_for_error )
	{
		// 通信開始
		API.Battle_StartBattle( ( r ) =>
		{
			var ret = r.DeserializeResponse();

			// action receives bcode and ccode plus a continuation. The helpers, the result data
			// and the error callback are applied only when the caller invokes that continuation,
			// using codes the caller supplies.
			action.Call( ret.bcode, ret.ccode, (received_code, completed_code) =>
			{
				// 助っ人情報を上書きしておく
				var helper_troops = r.DeserializeObject<HelperTroopsData[]>( "helper_troops" );
				ShareTroopsDB.Instance.HelperTroopsData = helper_troops;

				var received_data = r.DeserializeObject<SwipeBattleResult.ResultData>();
				// The whole response is read as ResultData. When it is non-null, InheritanceReward
				// runs on it and it is kept in SwipeBattleUtility.BeResult.
				if ( received_data != null )
				{
					received_data.InheritanceReward();
					// 報酬情報を保持しておく
					SwipeBattleUtility.BeResult = received_data;
				}

				// action_for_error fires after the helpers and the result are stored, and only
				// when the caller passes a completed_code other than COMPLETE.
				if ( completed_code != SERVER_CODE.COMPLETE )
				{
					action_for_error.Call( received_code, completed_code );
				}
			} );
		} );
		yield break;
	}

	/// <summary>
	/// Battle:バトル終了
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Battle_EndBattle( BattleEndParam data, System.Action<BattleEndResult, SERVER_BATTLE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Battle_EndBattle( data, ( r ) =>
		{
			var ret = r.DeserializeResponse();

			// SWIPE結果のみ更新
			var data2 = r.DeserializeObject<SwipeBattleResult.ResultData>();
			// The result data passes through InheritanceReward but is not stored. BattleEndResult
			// is built from ret alone, after system and user data are refreshed.
			data2.InheritanceReward();

			SystemData.UpdateSystemData( r );
			ShareData.UpdateUserData( r, ret.mreqRequestID );

			action.Call( new BattleEndResult( ret ), ret.bcode, ret.ccode );
		} );
		yield break;
	}

	/// <summary>
	/// Battle:コンティニュー
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Battle_ContinueBattle( int cost, System.Action<bool> endAction )
	{
		// 通信開始
		API.Battle_Continue( cost, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// The result is reduced to a bool: true only when 'continued' equals 1, so 0 or any
			// other value reports false.
			var continued = r.DeserializeObject<int>( "continued" ) == 1;

			endAction.Call( continued );
		} );
		yield break;
	}

	/// <summary>
	/// Battle:軍師の陣購入
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Battle_BuyStrategy( int cost, System.Action<bool> endAction )
	{
		// 通信開始
		API.Battle_BuyStrategy( cost, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// This reads the same 'continued' field as the continue request, with the same rule
			// that only 1 means true.
			var continued = r.DeserializeObject<int>( "continued" ) == 1;

			endAction.Call( continued );
		} );
		yield break;
	}

	/// <summary>
	/// Shop:スタミナ回復アイテム購入
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Shop_BuyStaminaMax( BUY_TYPE type, System.Action<SERVER_SHOP_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.Battle_BuyStaminaMax( type, ( r ) =>
		{
			// The request goes through API.Battle_BuyStaminaMax with the BUY_TYPE. User data is
			// refreshed before scode and ccode are reported.
			var ret = r.DeserializeResponse();
			// スタミナ回復専用入れる
			ShareData.UpdateUserData( r, ret.mreqRequestID );

			action.Call( ret.scode, ret.ccode );
		} );
		yield break;
	}

	/// <summary>
	/// Battle:クエスト情報要求
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Battle_GetQuestInfo( System.Action<WorldMapData, SERVER_CODE> action = null )
	{
		// 通信開始
		API.Battle_UpdateWorldMapInfo( ( r ) =>
		{
			var ret = r.DeserializeResponse();
			SystemData.UpdateSystemData( r );

			// ユーザーデータ専用に作るのはめんどいので、同時に受けてくるこちらを利用させてもらう
			WorldMapData world = new WorldMapData();
			// A new WorldMapData is passed to DeserializeExObject with the 'world_map' key and
			// then given only to the optional callback; nothing here stores it.
			r.DeserializeExObject( world, "world_map" );

			// 取得した情報を格納
			if ( action != null )
			{
				action.Call( world, ret.code );
			}
		} );
		yield break;
	}

	/// <summary>
	/// PvP:プレイヤーリスト要求
	/// </summary>
	/// <returns></returns>
	public static IEnumerator PvP_GetPvpPlayerList( Share.Action<int, PvpPlayer[], PVP_EXEC_STATE, SERVER_BATTLE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.PvP_GetPvpPlayerList( ( r ) =>
		{
			var ret = r.DeserializeResponse();
			SystemData.UpdateSystemData( r );


			// The guardian count and point are written into ShareData, and the player list is
			// registered with ShareCharacterDB before the callback receives user_num, the list,
			// the execution state, bcode and ccode.
			ShareData.Instance.can_use_guardian_num = r.DeserializeObject<int>( "can_use_guardian_num" );
			ShareData.Instance.point = r.DeserializeObject<int>( "point" );
			var reward = r.DeserializeObject<ItemInformationBase[]>( "reward" );
			// ユーザーデータ専用に作るのはめんどいので、同時に受けてくるこちらを利用させてもらう
			var usernum = r.DeserializeObject<int>( "user_num" );
			var planList = r.DeserializeObject<PvpPlayer[]>( "pvp_player_list" );
			var pvpExecState = r.DeserializeObject<PVP_EXEC_STATE>( "pvp_exec_state" );

			ShareCharacterDB.ins.SetCharacterData( planList );

			action.Call( usernum, planList, pvpExecState, ret.bcode, ret.ccode );
		} );
		yield break;
	}

	/// <summary>
	/// PvP:履歴情報要求
	/// </summary>
	/// <returns></returns>
	public static IEnumerator PvP_GetHistories( System.Action<PvpHistoryData[], PvpHistoryData[], SERVER_CODE> action )
	{
		// 通信開始
		API.Pvp_GetHistories( ( r ) =>
		{
			var ret = r.DeserializeResponse();
			var attack = r.DeserializeObject<PvpHistoryData[]>( "pvp_attack_histories" );
			var defense = r.DeserializeObject<PvpHistoryData[]>( "pvp_defense_histories" );

			// Both history arrays are stored on ShareQuest.Pvp before the callback, regardless of
			// ret.code.
			ShareQuest.Pvp.AttackHistories = attack;
			ShareQuest.Pvp.DefenseHistories = defense;

			action.Call( attack, defense, ret.code );
		} );
		yield break;
	}

	/// <summary>
	/// PvP:ランキングデータ取得
	/// </summary>
	/// <returns></returns>
	public static IEnumerator PvP_GetPvpRankingInfo( Share.Action<PvpRankingInformation, PvpRankingData[], int, SERVER_PVP_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.PvP_GetPvpRankingInfo( ( r ) =>
		{
			var ret = r.DeserializeResponse();

			// The whole response becomes PvpRankingInformation, and Set() is called on it before
			// it is passed on. The PvP code comes from 'server_pvp_code' rather than from ret.
			var information = r.DeserializeObject<PvpRankingInformation>();
			information.Set();

			var left = r.DeserializeObject<PvpRankingData[]>( "left_pvp_ranking_users" );
			var select = r.DeserializeObject<int>( "selected_index" );
			var sdc = r.DeserializeObject<SERVER_PVP_CODE>( "server_pvp_code" );

			action.Call( information, left, select, sdc, ret.code );
		} );

		yield break;
	}

	/// <summary>
	/// PvP:ステータス確認
	/// </summary>
	/// <returns></returns>
	public static PVP_EXEC_STATE GetPvpRankigStatus()
	{
		// The static ࡷ is read synchronously; no server request is made.
		return ࡷ;
	}

	/// <summary>
	/// PvP:ランキングデータ取得(ページ指定)
	/// </summary>
	/// <returns></returns>
	public static IEnumerator PvP_GetPvpRankingData( PvpGetRankingPostData data, Share.Action<PvpRankingData[], int, int, SERVER_PVP_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.PvP_GetPvpRankingData( data, ( r ) =>
		{
			var ret = r.DeserializeResponse();

			var left = r.DeserializeObject<PvpRankingData[]>( "left_pvp_ranking_users" );
			var select = r.DeserializeObject<int>( "selected_index" );
			// These are the same fields as the ranking info request plus 'rankup_reward', which is
			// passed third. Nothing is stored locally.
			var rr = r.DeserializeObject<int>( "rankup_reward" );
			var sdc = r.DeserializeObject<SERVER_PVP_CODE>( "server_pvp_code" );

			action.Call( left, select, rr, sdc, ret.code );
		} );

		yield break;
	}

	/// <summary>
	/// PvP:ステータス変更
	/// </summary>
	/// <returns></returns>
	public static IEnumerator PvP_SetPvpStatus( PVP_TYPE data, System.Action<SERVER_CODE> action )
	{
		// As in Factory_UpdateCastleData, the local phase check is captured when the request
		// starts, and when true, ResponseTimeSkip runs before the result is decoded.
		var __ibasho = SaveDataManager.Instance.IsLocalGeChuPhase();

		// 通信開始
		API.PvP_SetPvpStatus( data, ( r ) =>
		{
			if ( __ibasho )
			{
				r.ResponseTimeSkip();
			}

			var ret = r.DeserializeResponse();

			// 現在のPVPステータスを更新
			SystemData.UpdateSystemData( r );

			// Only ccode reaches the caller, after system data has been refreshed.
			action.Call( ret.ccode );
		} );

		yield break;
	}

	/// <summary>
	/// PvP:チュートリアル完了を通知
	/// </summary>
	/// <returns></returns>
	public static IEnumerator PvP_SetPvpTutorialDoneAsync( System.Action<SERVER_CODE> action = null )
	{
		// 通信開始
		API.PvP_SetPvpTutorialDone( ( r ) =>
		{
			var ret = r.DeserializeResponse();

			// 現在のPVPステータスを更新
			SystemData.UpdateSystemData( r );

			if ( action != null )
			{
				action.Call( ret.code );
			}
		} );

		yield break;
	}

	/// <summary>
	/// PvP:開始申請
	/// </summary>
	/// <returns></returns>
	public static IEnumerator PvP_StartPvpBattle( int locked_user_id, System.Action<VersusDefenseTeamData, SERVER_BATTLE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.PvP_StartPvpBattle( locked_user_id, ( r ) =>
		{
			// 現在のPVPステータスを更新
			SystemData.UpdateSystemData( r );

			// System data is refreshed before the header is decoded here. The defense team is read
			// from 'defense_team_data' as the same type the end and retire requests send.
			var ret = r.DeserializeResponse();
			var data = r.DeserializeObject<VersusDefenseTeamData>( "defense_team_data" );

			action.Call( data, ret.bcode, ret.ccode );
		} );

		yield break;
	}

	/// <summary>
	/// PvP:バトル終了申請
	/// </summary>
	/// <returns></returns>
	public static IEnumerator PvP_EndBattle( VersusDefenseTeamData attackData, PvPEndParam data, System.Action<PvpEndResult, SERVER_BATTLE_CODE, SERVER_CODE> action )
	{
		// Whether ResponseTimeSkip applies is decided by IsLocalRidatsu, captured when the request
		// is sent.
		var __bansei = SaveDataManager.Instance.IsLocalRidatsu();

		// 通信開始
		API.PvP_EndBattle( data, attackData, ( r ) =>
		{
			if ( __bansei )
			{
				r.ResponseTimeSkip();
			}

			var ret = r.DeserializeResponse();
			// SWIPE結果のみ更新
			var data2 = r.DeserializeObject<SwipeBattleResult.ResultData>();
			data2.InheritanceReward();
			// PvpEndResult is built from ret before UpdateUserData. The battle result data only
			// passes through InheritanceReward and is not stored.
			var t = new PvpEndResult( ret );

			ShareData.UpdateUserData( r, ret.mreqRequestID );

			action.Call( t, ret.bcode, ret.ccode );
		} );

		yield break;
	}

	/// <summary>
	/// PvP:リタイア申請
	/// </summary>
	/// <returns></returns>
	public static IEnumerator PvP_RetireBattle( VersusDefenseTeamData defenseData, PvPEndParam pvpBattleEndData, System.Action<PvpEndResult, SERVER_BATTLE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.PvP_RetireBattle( pvpBattleEndData, defenseData, ( r ) =>
		{
			// 現在のPVPステータスを更新
			SystemData.UpdateSystemData( r );

			// Unlike PvP_EndBattle, retire refreshes system data first and applies no
			// ResponseTimeSkip. The rest of the sequence is the same.
			var ret = r.DeserializeResponse();
			// SWIPE結果のみ更新
			var data2 = r.DeserializeObject<SwipeBattleResult.ResultData>();
			data2.InheritanceReward();

			var t = new PvpEndResult( ret );

			ShareData.UpdateUserData( r, ret.mreqRequestID );

			action.Call( t, ret.bcode, ret.ccode );
		} );

		yield break;
	}

	/// <summary>
	/// PvP:キャンセル申請
	/// </summary>
	/// <returns></returns>
	public static IEnumerator PvP_CancelPvpBattle( System.Action<SERVER_BATTLE_CODE, SERVER_CODE> action )
	{
		// 通信開始
		API.PvP_CancelPvpBattle( ( r ) =>
		{
			// 現在のPVPステータスを更新
			SystemData.UpdateSystemData( r );

			var ret = r.DeserializeResponse();

			// System data is refreshed before decoding, and only bcode and ccode are reported.
			action.Call( ret.bcode, ret.ccode );
		} );

		yield break;
	}

	/// <summary>
	/// Defense:ガーディアンロック状態更新
	/// </summary>
	/// <returns></returns>
	public static IEnumerator Defense_LockGuardian( int no, bool isLock, System.Action<bool, SERVER_CODE> action )
	{
		// 通信開始
		API.Defense_LockGuardian( no, isLock, ( r ) =>
		{
			var ret = r.DeserializeResponse();
			// The first callback argument is always true, whatever the server answered, and no
			// local guardian is changed here. ret.code is the only result the caller gets.
			action.Call( true, ret.code );
		} );

		yield break;
	}
}
