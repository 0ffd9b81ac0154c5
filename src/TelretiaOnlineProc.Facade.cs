/*
 * Each server call here follows the same cycle. It waits until no other request holds
 * isConnecting, then claims the flag and sends one SELDANOR request. It polls until that request
 * is done and releases the flag. Any error is sorted into a result code plus a SERVER_CODE and
 * shown through ShareErrorDialog. Connection-type codes loop back and resend, fatal codes end the
 * coroutine without calling action, and other failures report to action. On success the local
 * player and factory data are updated before action runs. The synchronous helpers build the
 * message box HTML, convert times, and read cached friend, unread-message and troops data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using evrovel;
using Share;

/// <summary>
/// The time and friend helpers, the message box's HTML file and unread messages, and the jobs
/// jewel detail, take all attachments, delete messages and barracks level-up start.
/// </summary>
public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	//------------------------------------------------------------------
	// Shop
	//------------------------------------------------------------------

	/// <summary>
	/// Others:ジュエル内訳取得. The jewel section names the jewels left and how many of them were
	/// paid for; the rest are free.
	/// </summary>
	public static IEnumerator Others_JewelDetail( System.Action<int, int, SERVER_CHARGE_CODE, SERVER_CODE> action )
	{
		SERVER_CODE serverCode;
		SERVER_CHARGE_CODE chargeCode;
		while ( true )
		{
			// Both codes are reset at the top of every pass, so a retried request does not carry
			// the previous failure's codes into a later success.
			serverCode = SERVER_CODE.OK;
			chargeCode = SERVER_CHARGE_CODE.OK;
			// Clearing isConnecting before the error branch matters: the error dialog and a
			// retried request need the flag free, or the next wait loop would spin forever.
			while ( isConnecting ) { yield return null; }
			isConnecting = true;
			SELDANOR.Generic.check( Instance, "jewel", 0 );
			while ( !SELDANOR.ManagerBase<SELDANOR.Generic>.isDone() ) { yield return null; }
			isConnecting = false;
			if ( IsServerError() || SELDANOR.ManagerBase<SELDANOR.Generic>.isError() )
			{
				if ( IsServerResultError( out serverCode ) )
				{
					// A server result error carries the charge-specific code, so it moves into
					// chargeCode and serverCode is reported only as PROC_ERROR.
					chargeCode = (SERVER_CHARGE_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() )
				{
					serverCode = SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serverCode = SERVER_CODE.PROC_ERROR;
					chargeCode = (SERVER_CHARGE_CODE)SELDANOR.ManagerBase<SELDANOR.Generic>.getErrorCode();
				}
				yield return Instance.StartCoroutine( ShareErrorDialog( (int)chargeCode, serverCode, TelretiaOnline.RETRY_USER ) );
				// Only CANT_CONNECTION resends; a fatal charge code ends the coroutine without
				// calling action, so the caller gets no callback in that case.
				if ( serverCode == SERVER_CODE.CANT_CONNECTION ) continue;
				if ( IsFatalError( (int)chargeCode ) ) yield break;
				action( 0, 0, chargeCode, serverCode );
				yield break;
			}
			break;
		}
		SELDANOR.GenericJewel jewel = SELDANOR.Generic.jewel;
		// The first value is the paid jewels, the second is leftOverJewel minus paid, so 120 left
		// with 30 paid gives action(30, 90).
		action( jewel.paidJewel, jewel.leftOverJewel - jewel.paidJewel, chargeCode, serverCode );
	}
	//------------------------------------------------------------------
	// Message box
	//------------------------------------------------------------------

	/// <summary>
	/// メール:添付アイテムを一括で受け取る. The attachments not yet taken are asked for in one call; on
	/// success the caller gets what the server handed over with its status, and the message list and
	/// the stores as they are read again.
	/// </summary>
	public static IEnumerator MessageBox_GetAllAppendData( MessageData[] dataList, System.Action<AllMessageAppendDataInformation, MessageData[], SERVER_CASTLE_CODE, SERVER_CODE> action )
	{
		SERVER_CASTLE_CODE castleCode;
		SERVER_CODE serverCode;
		List<long> idList = new List<long>();
		foreach ( MessageData data in dataList )
		{
			// Only ATTACHMENT messages contribute ids, each turned into the server's id form by
			// GetuIdx; if none qualify, an empty list is still sent.
			if ( data.Type == MESSAGE_DATA_TYPE.ATTACHMENT ) idList.Add( GetuIdx( data.Id, uIdxType.MESSAGE ) );
		}
		while ( true )
		{
			castleCode = SERVER_CASTLE_CODE.OK;
			serverCode = SERVER_CODE.OK;
			while ( isConnecting ) { yield return null; }
			isConnecting = true;
			SELDANOR.Message.getAllAppendData( Instance, idList );
			while ( !SELDANOR.Message.isDone() ) { yield return null; }
			isConnecting = false;
			if ( IsServerError() || SELDANOR.Message.isError() )
			{
				if ( IsServerResultError( out serverCode ) )
				{
					castleCode = (SERVER_CASTLE_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() )
				{
					// A connection failure is mapped to NEED_RESTART, so the check below resends
					// the request instead of reporting it.
					castleCode = SERVER_CASTLE_CODE.NEED_RESTART;
					serverCode = SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					serverCode = SERVER_CODE.PROC_ERROR;
					castleCode = (SERVER_CASTLE_CODE)SELDANOR.Message.getErrorCode();
				}
				yield return Instance.StartCoroutine( ShareErrorDialog( (int)castleCode, serverCode, 2, false, false, true ) );
				if ( castleCode == SERVER_CASTLE_CODE.NEED_RESTART || castleCode == SERVER_CASTLE_CODE.NEED_TITLE ) continue;
				if ( IsFatalError( (int)castleCode ) ) yield break;
				// A non-fatal failure hands back an empty item array with status UNRECEIVAL and
				// the caller's own dataList unchanged.
				action( new AllMessageAppendDataInformation( new ReceivedItemInformation[0], GET_ALL_MESSAGE_APPEND_DATA_STATUS.UNRECEIVAL ), dataList, castleCode, serverCode );
				yield break;
			}
			break;
		}
		// The currencies are added here, as ReceiveItemProc adds them; the stores are read again below.
		SELDANOR.AppendDataList answer = SELDANOR.Message.appendList;
		SharePlayerData player = SharePlayerDB.Instance.GetPlayerData();
		List<ReceivedItemInformation> items = new List<ReceivedItemInformation>();
		for ( int i = 0; i < answer.appendDataListCnt; i++ )
		{
			SELDANOR.AppendDataListItem item = answer.appendDataList( i );
			items.Add( new ReceivedItemInformation( (RECEIVED_ITEM_TYPE)item.appendDataType, item.appendDataValue1, item.appendDataCnt, item.appendDataValue2 ) );
			// Jewels, gold and friend points are added to the cached player data at once, e.g. 500
			// gold plus an appended count of 200 gives 700. Other item types only appear in the
			// returned list.
			switch ( (RECEIVED_ITEM_TYPE)item.appendDataType )
			{
				case RECEIVED_ITEM_TYPE.JEWEL: player.SetJewel( player.GetJewel() + item.appendDataCnt ); break;
				case RECEIVED_ITEM_TYPE.GOLD: player.SetGold( player.GetGold() + item.appendDataCnt ); break;
				case RECEIVED_ITEM_TYPE.FRIEND_POINT: player.SetFriendPoint( player.GetFriendPoint() + item.appendDataCnt ); break;
			}
		}
		AllMessageAppendDataInformation information = new AllMessageAppendDataInformation( items.ToArray(), (GET_ALL_MESSAGE_APPEND_DATA_STATUS)answer.getStatus );
		MessageData[] messages = dataList;
		// If re-reading the message list fails, messages keeps the caller's original dataList.
		yield return Instance.StartCoroutine( MessageListGet( ( m, code ) => { if ( code == SERVER_CODE.OK ) messages = m; } ) );
		// Inventories are reloaded and loadingCheck finishes before action runs, so the callback
		// sees the refreshed stores.
		yield return Instance.StartCoroutine( UpdateInventories() );
		yield return Instance.StartCoroutine( loadingCheck( null ) );
		action( information, messages, castleCode, serverCode );
	}

	/// <summary>
	/// メール:削除. The messages of idList are deleted on the server; action gets the ids, the code
	/// and callbackError.
	/// </summary>
	public static IEnumerator MessageBox_Delete( List<MessageData> messageList, List<int> idList, System.Action<List<int>, SERVER_CODE, System.Action<SERVER_CODE>> action, System.Action<SERVER_CODE> callbackError )
	{
		SERVER_CODE serverCode;
		List<long> uIdList = new List<long>();
		foreach ( int id in idList )
		{
			uIdList.Add( GetuIdx( id, uIdxType.MESSAGE ) );
		}
		while ( true )
		{
			serverCode = SERVER_CODE.OK;
			while ( isConnecting ) { yield return null; }
			isConnecting = true;
			SELDANOR.Message.delete( Instance, uIdList );
			while ( !SELDANOR.Message.isDone() ) { yield return null; }
			isConnecting = false;
			if ( IsServerError() || SELDANOR.Message.isError() )
			{
				if ( !IsServerResultError( out serverCode ) )
				{
					// A non-result error becomes CANT_CONNECTION on a web failure; otherwise the
					// Message manager's error code is used as a SERVER_CODE directly.
					serverCode = IsWebError() ? SERVER_CODE.CANT_CONNECTION : (SERVER_CODE)SELDANOR.Message.getErrorCode();
				}
				yield return Instance.StartCoroutine( ShareErrorDialog( (int)serverCode, serverCode, 2 ) );
				// Only CANT_CONNECTION and TIME_OUT resend. Other non-fatal errors fall through to
				// break, so action still runs and gets the error code; callers must check it.
				if ( serverCode == SERVER_CODE.CANT_CONNECTION || serverCode == SERVER_CODE.TIME_OUT ) continue;
				if ( IsFatalError( (int)serverCode ) ) yield break;
			}
			break;
		}
		// action receives the caller's int ids, not the converted server ids, with callbackError
		// passed through untouched.
		action( idList, serverCode, callbackError );
	}

	/// <summary>
	/// メッセージのHTMLファイル名を作成する
	/// </summary>
	/// <param name="name"></param>
	public static string MakeMessageBoxHtmlFileName( string name )
	{
		// For example, "123" becomes "mbox_123.html".
		return "mbox_" + name + ".html";
	}

	public static void CreateMessageBoxHtmlFile( string filename, string body )
	{
		// The body is inserted as is between this header and the closing tags. The media rules
		// pick 16px text for device widths of 700px or more and 12px below that.
		var header = "<html><body style=\"background-color: rgb( 227, 195, 124 ); font-family: 'Josefin Slab','ヒラギノ角ゴ Pro W3','Hiragino Kaku Gothic Pro','メイリオ',Meiryo,'ＭＳ Ｐゴシック',sans-serif;\">";
		header += "<style type=\"text/css\">";
		header += @"@media screen and (min-device-width: 700px){body{ font-size: 16px }}";
		header += @"@media screen and (max-device-width: 699px){body{ font-size: 12px }}";
		header += "</style>";
		header += body + "</body></html>";

		var filePath = System.IO.Path.Combine( SharePathManager.Instance.GetMBoxPath(), filename );
		// Passing false for append overwrites any existing file of that name in the message box
		// folder.
		var sw = new System.IO.StreamWriter( filePath, false, System.Text.Encoding.UTF8 );
		sw.Write( header );
		sw.Close();
	}

	/// <summary>
	/// メール:未読数
	/// (as the last message list counted them)
	/// </summary>
	/// <returns></returns>
	public static int GetUnReadMessages()
	{
		// The count is the cached value and is not fetched from the server here.
		return _unread_message_count;
	}

	//------------------------------------------------------------------
	// Time
	//------------------------------------------------------------------

	// 日時を戻す
	public static System.DateTime UnixTimeToSystemDate( long unixTime )
	{
		// An input of 86400 is 1970-01-02 00:00 UTC, which is then shifted to the device's local
		// time zone.
		return
				( new System.DateTime( 1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc ) )
						.AddSeconds( unixTime )
						.ToLocalTime();
	}

	public static System.DateTime GetLastTime( System.DateTime nextTime )
	{
		System.DateTime lastNowTimeInt = ShareTime.Now;
		// Returns the earlier of ShareTime.Now and nextTime. When the two are equal, nextTime is
		// returned.
		if ( lastNowTimeInt.CompareTo( nextTime ) < 0 )
		{
			return lastNowTimeInt;
		}
		else
		{
			return nextTime;
		}
	}

	//------------------------------------------------------------------
	// Factory and production
	//------------------------------------------------------------------

	/// <summary>
	/// Factory:兵舎レベルアップ開始. As the defense and plant level-ups: the server starts it, the gold
	/// is paid and the barracks' timer runs to the time the server gives.
	/// </summary>
	public static IEnumerator Factory_StartLevelUpBarracks( System.Action<SERVER_BARRACKS_CODE, SERVER_CODE> action )
	{
		SERVER_CODE serverCode;
		SERVER_BARRACKS_CODE resultCode;
		while ( true )
		{
			serverCode = SERVER_CODE.OK;
			resultCode = SERVER_BARRACKS_CODE.OK;
			while ( isConnecting == true ) { yield return null; }
			isConnecting = true;
			SELDANOR.Barracks.startLvlUp( instance );
			while ( !SELDANOR.Barracks.isDone() ) { yield return null; }
			isConnecting = false;
			if ( IsServerError() || SELDANOR.Barracks.isError() )
			{
				if ( IsServerResultError( out serverCode ) )
				{
					resultCode = (SERVER_BARRACKS_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() )
				{
					// A connection failure sets both codes to CANT_CONNECTION, which the retry
					// check below treats like UNKNOWN and resends.
					resultCode = SERVER_BARRACKS_CODE.CANT_CONNECTION;
					serverCode = SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					resultCode = (SERVER_BARRACKS_CODE)SELDANOR.Barracks.getErrorCode();
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				// TYPE.OK equals TelretiaOnline.RETRY_OFF, so the dialog offers a single button.
				yield return instance.StartCoroutine( ShareErrorDialog( (int)resultCode, serverCode, (int)TelretiaDialog.Button.TYPE.OK ) );
				if ( resultCode == SERVER_BARRACKS_CODE.CANT_CONNECTION || resultCode == SERVER_BARRACKS_CODE.UNKNOWN )
				{
					continue;
				}
				// Non-fatal errors other than the retried ones break out and reach action without
				// any local data changes.
				if ( IsFatalError( (int)resultCode ) )
				{
					yield break;
				}
			}
			else
			{
				SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
				BarracksData barracksData = ShareFactoryDB.INSTANCE.GetBarracksData();
				// The gold cost is deducted locally from barracksData.NeedGold rather than taken
				// from the answer, e.g. 1000 gold with NeedGold 300 leaves 700.
				playerData.SetGold( playerData.gold - barracksData.NeedGold );
				// The end time comes from the server as Unix seconds and is converted to local
				// time before the barracks timer starts.
				barracksData.StartLevelUp( UnixTimeToSystemDate( SELDANOR.Barracks.getLevelUpTime() ) );
				ShareFactoryDB.INSTANCE.NotifyStartBarracksLevelUp();
			}
			break;
		}
		action( resultCode, serverCode );
	}
	//------------------------------------------------------------------
	// Friends
	//------------------------------------------------------------------

	/// <summary>
	/// Friend:そのIDのフレンドが登録済みか
	/// (from the last friend list)
	/// </summary>
	/// <returns></returns>
	public static bool IsFriend( int targetUserId )
	{
		var target = targetUserId;
		// This is a linear search over the cached friendIdList from the last friend list fetch.
		return friendIdList.Exists( b => b == target );
	}
	//------------------------------------------------------------------
	// Quest battle
	//------------------------------------------------------------------

	static TroopsData SafeGetTroopsData( int troopsNo )
	{
		// サーバが勝手に入れた戦士かどうか判定
		if ( troopsNo <= 0 )
		{
			return null;
		}

		// A TroopsData is built only when ShareTroopsDB knows the number; an unknown number gives
		// null, just as a non-positive one does.
		var troopsInfo = ShareTroopsDB.Instance.GetTroopsInfoByNo( troopsNo );
		if ( troopsInfo != null )
		{
			return new TroopsData( troopsNo );
		}

		return null;
	}
}
