/*
 * These coroutines send server requests that start or skip level-ups for the barracks, defense and
 * plant, or start plant production that consumes a crystal. Each one loops on the same pattern:
 * wait until the shared static isConnecting flag is clear, set it, send the request, poll isDone
 * once per frame, then clear the flag. On success it applies the response to local player,
 * factory, item and notification data. On failure it sorts the error into a result code and a
 * server code and shows an error dialog. Connection and UNKNOWN errors retry from the top, fatal
 * codes end the coroutine without calling the callback, and any other error is passed to the
 * callback.
 */
using UnityEngine;
using System.Collections;
using Share;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc> {
#region バラックスピードアップレベルアップ
	/// <summary>
	/// バラックスキップレベルアップ開始処理
	/// </summary>
	/// <param name="action">終了時に呼び出される関数</param>
	public static IEnumerator SkipBarracksLevelUp( System.Action<Share.SERVER_BARRACKS_CODE, Share.SERVER_CODE> action ) {

		// serverCode holds the transport-level outcome and resultCode the barracks-specific one;
		// both are reset at the top of every pass so a retry never reports a stale error from an
		// earlier attempt.
		Share.SERVER_CODE		serverCode;
		Share.SERVER_BARRACKS_CODE		resultCode;
		
		// Each pass is one request attempt; only the retry branch loops, every other path leaves
		// through break or yield break.
		while( true ) {
			serverCode	= Share.SERVER_CODE.OK;
			resultCode	= Share.SERVER_BARRACKS_CODE.OK;

			//	通信中は操作不能
			while( isConnecting == true ) { yield return null; }
			// The flag is set right after the wait, with no yield in between, so the check and the
			// set happen in one frame step on Unity's main thread and other coroutines that wait
			// on isConnecting stay blocked until this request finishes.
			isConnecting = true;
			
			//	サーバ通信開始
			SELDANOR.Barracks.skipLvlUp( instance );
			//	サーバ通信終了待ち
			while( !SELDANOR.Barracks.isDone() ) { yield return null; }
			
			//	操作ロック解除
			isConnecting = false;
			
			//	エラー確認
			if( IsServerError() || SELDANOR.Barracks.isError() ) {
				//	サーバ鯖エラー
				if( IsServerResultError( out serverCode ) ) {
					// A server result error carries its own code, which is reinterpreted as a
					// barracks code by numeric value; serverCode is then forced to PROC_ERROR so
					// the caller sees a processing failure with the specific reason in resultCode.
					resultCode	= (Share.SERVER_BARRACKS_CODE)serverCode;
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	通信エラー
				else if( IsWebError() ) {
					// A transport failure sets both codes to CANT_CONNECTION, which the retry
					// check below matches, so the request is sent again once the dialog closes.
					resultCode	= Share.SERVER_BARRACKS_CODE.CANT_CONNECTION;
					serverCode	= Share.SERVER_CODE.CANT_CONNECTION;
				}
				//	処理エラー
				else {
					// In every other failure the request's own error code becomes the result, cast
					// to the barracks enum by value.
					resultCode	= (Share.SERVER_BARRACKS_CODE)SELDANOR.Barracks.getErrorCode();
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	エラーダイアログ表示
				yield return instance.StartCoroutine( ShareErrorDialog( (int)resultCode, serverCode, (int)TelretiaDialog.Button.TYPE.OK ) );
				//	リトライ
				if( resultCode == Share.SERVER_BARRACKS_CODE.CANT_CONNECTION || resultCode == Share.SERVER_BARRACKS_CODE.UNKNOWN ) {
					// The retry count has no limit: every failed attempt shows its own dialog,
					// then the loop resets both codes and waits for the flag again before
					// re-sending.
					continue;
				}
				//	致命的なエラーならここで離脱
				if( IsFatalError( (int)resultCode ) ) {
					// yield break ends the coroutine before action runs, so a caller gets no
					// callback for fatal codes; non-fatal, non-retry errors fall through to break
					// and are reported.
					yield break;
				}
			}
			else {
				//	ローカルのプレイヤデータを変更
				Share.SharePlayerData	playerData	= SharePlayerDB.Instance.GetPlayerData();
				//	ローカルのバラックデータを変更
				Share.BarracksData		barracksData	= ShareFactoryDB.INSTANCE.GetBarracksData();

				//	ジュエルを使用
				int	jewelCountForRemainingTime	= ShareShop.Instance.GetFactoryLevelUpRequireJewel( barracksData.LevelUpEndTime - ShareTime.Now );
				// The jewel cost is computed locally from the time left between LevelUpEndTime and
				// now, measured after the response arrives. For example, with 10 minutes left, the
				// shop's price for a 10-minute span is subtracted.
				playerData.SetJewel( playerData.jewel - jewelCountForRemainingTime );

				//	バラックのアクティブ化
				ShareFactoryDB.INSTANCE.NotifyCompleteBarracksLevelUp( SELDANOR.Barracks.getLevel() );
				//	バラックのレベルアップ通知を削除
				if( SELDANOR.Save.chkKV( "BarrackLevelup" ) ) {
					// Skipping finishes the level-up now, so the pending completion notification
					// is looked up by the id saved under this key when it was scheduled.
					var id = SELDANOR.Save.getKV( "BarrackLevelup" );
					SELDANOR.Notification.cancelLocalNotification( id );
					// The key is cleared after cancelling so a later skip or check does not try to
					// cancel the same notification again.
					SELDANOR.Save.clrKV( "BarrackLevelup" );
				}
			}
			// Both success and non-fatal errors end here, then the callback reports whatever codes
			// the last pass left.
			break;
		}

		//	結果通知
		action( resultCode, serverCode );
	}
#endregion
#region 防衛レベルアップ
	/**
	* 防衛レベルアップ開始処理
	* 
	* @param	action		終了時に呼び出される関数
	*/
	public static IEnumerator StartDefenseLevelUp( System.Action<Share.SERVER_DEFENSE_CODE, Share.SERVER_CODE> action ) {
		
		// Same two-code scheme as the barracks skip, typed with the defense result enum.
		Share.SERVER_CODE		serverCode;
		Share.SERVER_DEFENSE_CODE		resultCode;
		
		while( true ) {
			serverCode	= Share.SERVER_CODE.OK;
			resultCode	= Share.SERVER_DEFENSE_CODE.OK;

			//	通信中は操作不能
			while( isConnecting == true ) { yield return null; }
			// Shares the same isConnecting flag as every other request here, so a defense request
			// cannot overlap a barracks or plant request.
			isConnecting = true;
			
			//	サーバ通信開始
			SELDANOR.Defense.startLvlUp( instance );
			//	サーバ通信終了待ち
			while( !SELDANOR.Defense.isDone() ) { yield return null; }
			
			//	操作ロック解除
			isConnecting = false;
			
			//	エラー確認
			if( IsServerError() || SELDANOR.Defense.isError() ) {
				//	サーバ鯖エラー
				if( IsServerResultError( out serverCode ) ) {
					// Server result codes are mapped into the defense enum by numeric value,
					// exactly as in the barracks case.
					resultCode	= (Share.SERVER_DEFENSE_CODE)serverCode;
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	通信エラー
				else if( IsWebError() ) {
					resultCode	= Share.SERVER_DEFENSE_CODE.CANT_CONNECTION;
					serverCode	= Share.SERVER_CODE.CANT_CONNECTION;
				}
				//	処理エラー
				else {
					resultCode	= (Share.SERVER_DEFENSE_CODE)SELDANOR.Defense.getErrorCode();
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	エラーダイアログ表示
				yield return instance.StartCoroutine( ShareErrorDialog( (int)resultCode, serverCode, (int)TelretiaDialog.Button.TYPE.OK ) );
				//	リトライ
				if( resultCode == Share.SERVER_DEFENSE_CODE.CANT_CONNECTION || resultCode == Share.SERVER_DEFENSE_CODE.UNKNOWN ) {
					// Retries re-send startLvlUp from scratch, and gold is deducted only on a
					// successful pass, so a retry never charges twice.
					continue;
				}
				//	致命的なエラーならここで離脱
				if( IsFatalError( (int)resultCode ) ) {
					// Fatal defense codes return without invoking the callback.
					yield break;
				}
			}
			else {
				//	ローカルのプレイヤデータを変更
				Share.SharePlayerData	playerData	= SharePlayerDB.Instance.GetPlayerData();
				//	ローカルの防衛データを変更
				Share.DefenseData		defenseData	= ShareFactoryDB.INSTANCE.GetDefenseData();
				//	コストを使用
				playerData.SetGold( playerData.gold - defenseData.NeedGold );

				//	サーバから受信した時刻データをクライアント時刻に合わせる
				System.DateTime	endTime	= UnixTimeToSystemDate( SELDANOR.Defense.getLevelUpTime() );
				//	ディフェンスの残り時間を開始
				defenseData.StartLevelUp( endTime );
				//	防衛のアクティブ化
				ShareFactoryDB.INSTANCE.NotifyStartDefenseLevelUp();
				//	防衛のレベルアップ通知
				if( SELDANOR.Notification.getEnabled() ) {
					// The completion time is the server's Unix end time in seconds plus the server
					// time span in whole seconds. For example, an end time of 1,000,000 with a
					// 5-second span gives 1,000,005, passed below as 1,000,005,000 milliseconds.
					var time = SELDANOR.Defense.getLevelUpTime() + (long)ShareTime.GetSvTimeSpan().TotalSeconds;
					// The id returned for the scheduled notification is what SkipDefenseLevelUp
					// later cancels.
					var id = SELDANOR.Notification.setLocalNotification( time * 1000, "無限∞ナイツ", "防衛のレベルアップが完了しました！", "防衛のレベルアップが完了しました！" );
					// Stored under "DefenseLevelup", the same key SkipDefenseLevelUp checks, reads
					// and clears.
					SELDANOR.Save.setKV( "DefenseLevelup", id );
				}
			}
			// The callback after the loop receives OK codes here on success.
			break;
		}

		//	結果通知
		action( resultCode, serverCode );
	}
#endregion
#region 防衛スピードアップレベルアップ
	/// <summary>
	/// 防衛スキップレベルアップ開始処理
	/// </summary>
	/// <param name="action">終了時に呼び出される関数</param>
	public static IEnumerator SkipDefenseLevelUp( System.Action<Share.SERVER_DEFENSE_CODE, Share.SERVER_CODE> action ) {

		// Same structure as SkipBarracksLevelUp, typed with the defense enums and the defense
		// request calls.
		Share.SERVER_CODE		serverCode;
		Share.SERVER_DEFENSE_CODE		resultCode;
		
		while( true ) {
			serverCode	= Share.SERVER_CODE.OK;
			resultCode	= Share.SERVER_DEFENSE_CODE.OK;

			//	通信中は操作不能
			while( isConnecting == true ) { yield return null; }
			// Waits behind any other request in this class before claiming the shared flag.
			isConnecting = true;
			
			//	サーバ通信開始
			SELDANOR.Defense.skipLvlUp( instance );
			//	サーバ通信終了待ち
			while( !SELDANOR.Defense.isDone() ) { yield return null; }
			
			//	操作ロック解除
			isConnecting = false;
			
			//	エラー確認
			if( IsServerError() || SELDANOR.Defense.isError() ) {
				//	サーバ鯖エラー
				if( IsServerResultError( out serverCode ) ) {
					// Server result errors become defense result codes by value, with serverCode
					// set to PROC_ERROR.
					resultCode	= (Share.SERVER_DEFENSE_CODE)serverCode;
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	通信エラー
				else if( IsWebError() ) {
					resultCode	= Share.SERVER_DEFENSE_CODE.CANT_CONNECTION;
					serverCode	= Share.SERVER_CODE.CANT_CONNECTION;
				}
				//	処理エラー
				else {
					resultCode	= (Share.SERVER_DEFENSE_CODE)SELDANOR.Defense.getErrorCode();
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	エラーダイアログ表示
				yield return instance.StartCoroutine( ShareErrorDialog( (int)resultCode, serverCode, (int)TelretiaDialog.Button.TYPE.OK ) );
				//	リトライ
				if( resultCode == Share.SERVER_DEFENSE_CODE.CANT_CONNECTION || resultCode == Share.SERVER_DEFENSE_CODE.UNKNOWN ) {
					// Connection and UNKNOWN errors repeat the skip request after the dialog.
					continue;
				}
				//	致命的なエラーならここで離脱
				if( IsFatalError( (int)resultCode ) ) {
					// Fatal errors skip the callback entirely.
					yield break;
				}
			}
			else {
				//	ローカルのプレイヤデータを変更
				Share.SharePlayerData	playerData	= SharePlayerDB.Instance.GetPlayerData();
				//	ローカルの防衛データを変更
				Share.DefenseData		defenseData	= ShareFactoryDB.INSTANCE.GetDefenseData();

				//	ジュエルを使用
				int	jewelCountForRemainingTime	= ShareShop.Instance.GetFactoryLevelUpRequireJewel( defenseData.LevelUpEndTime - ShareTime.Now );
				// The jewel price comes from the defense level-up's remaining time, measured
				// locally at response time, and is subtracted from the local jewel count.
				playerData.SetJewel( playerData.jewel - jewelCountForRemainingTime );

				//	防御のアクティブ化
				ShareFactoryDB.INSTANCE.NotifyCompleteDefenseLevelUp( SELDANOR.Defense.getLevel() );
				//	防衛のレベルアップ通知を削除
				if( SELDANOR.Save.chkKV( "DefenseLevelup" ) ) {
					// Reads the notification id that StartDefenseLevelUp saved under this key and
					// cancels it, because the level-up is already complete.
					var id = SELDANOR.Save.getKV( "DefenseLevelup" );
					SELDANOR.Notification.cancelLocalNotification( id );
					// Clearing the key keeps a later skip from cancelling the same id twice.
					SELDANOR.Save.clrKV( "DefenseLevelup" );
				}
			}
			// Reached on success or on a non-fatal, non-retry error.
			break;
		}

		//	結果通知
		action( resultCode, serverCode );
	}
#endregion
#region 研究レベルアップ
	/**
	* 研究レベルアップ開始処理
	* 
	* @param	action		終了時に呼び出される関数
	*/
	public static IEnumerator StartPlantLevelUp( System.Action<Share.SERVER_PLANT_CODE, Share.SERVER_CODE> action ) {

		// Plant level-up start, following the same flow as StartDefenseLevelUp but with plant data
		// and plant result codes.
		Share.SERVER_CODE		serverCode;
		Share.SERVER_PLANT_CODE		resultCode;
		
		while( true ) {
			serverCode	= Share.SERVER_CODE.OK;
			resultCode	= Share.SERVER_PLANT_CODE.OK;

			//	通信中は操作不能
			while( isConnecting == true ) { yield return null; }
			// The flag is claimed only after any running request has released it.
			isConnecting = true;
			
			//	サーバ通信開始
			SELDANOR.Plant.startLvlUp( instance );
			//	サーバ通信終了待ち
			while( !SELDANOR.Plant.isDone() ) { yield return null; }
			
			//	操作ロック解除
			isConnecting = false;
			
			//	エラー確認
			if( IsServerError() || SELDANOR.Plant.isError() ) {
				//	サーバ鯖エラー
				if( IsServerResultError( out serverCode ) ) {
					// Server result codes are reinterpreted as plant codes by numeric value.
					resultCode	= (Share.SERVER_PLANT_CODE)serverCode;
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	通信エラー
				else if( IsWebError() ) {
					resultCode	= Share.SERVER_PLANT_CODE.CANT_CONNECTION;
					serverCode	= Share.SERVER_CODE.CANT_CONNECTION;
				}
				//	処理エラー
				else {
					resultCode	= (Share.SERVER_PLANT_CODE)SELDANOR.Plant.getErrorCode();
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	エラーダイアログ表示
				yield return instance.StartCoroutine( ShareErrorDialog( (int)resultCode, serverCode, (int)TelretiaDialog.Button.TYPE.OK ) );
				//	リトライ
				if( resultCode == Share.SERVER_PLANT_CODE.CANT_CONNECTION || resultCode == Share.SERVER_PLANT_CODE.UNKNOWN ) {
					// Retry re-sends startLvlUp; local gold and timers change only on a successful
					// pass.
					continue;
				}
				//	致命的なエラーならここで離脱
				if( IsFatalError( (int)resultCode ) ) {
					// Fatal plant errors leave without calling action.
					yield break;
				}
			}
			else {
				//	ローカルのデータを変更
				Share.SharePlayerData	playerData	= SharePlayerDB.Instance.GetPlayerData();
				//	ローカルの研究データを変更
				Share.PlantData			plantData	= ShareFactoryDB.INSTANCE.GetPlantData();
				//	サーバから受信した時刻データをクライアント時刻に合わせる
				System.DateTime	endTime = UnixTimeToSystemDate( SELDANOR.Plant.getLevelUpTime() );
				//	コストを使用
				playerData.SetGold( playerData.gold - plantData.NeedGold );
				//	プラントの残り時間を開始
				plantData.StartLevelUp( endTime );
				//	研究のアクティブ化
				ShareFactoryDB.INSTANCE.NotifyStartPlantLevelUp();
				//	研究のレベルアップ通知
				if( SELDANOR.Notification.getEnabled() ) {
					// The notification time is the server end time plus the server time span in
					// seconds, multiplied by 1000 below to give milliseconds, as in the defense
					// start.
					var time = SELDANOR.Plant.getLevelUpTime() + (long)ShareTime.GetSvTimeSpan().TotalSeconds;
					var id = SELDANOR.Notification.setLocalNotification( time * 1000, "無限∞ナイツ", "研究のレベルアップが完了しました！", "研究のレベルアップが完了しました！" );
					// Saved under "PlantLevelup", the key SkipPlantLevelUp reads to cancel this
					// notification.
					SELDANOR.Save.setKV( "PlantLevelup", id );
				}
			}
			// Ends the attempt loop so the result can be reported.
			break;
		}
		
		//	結果通知
		action( resultCode, serverCode );
	}
#endregion
#region 研究スピードアップレベルアップ
	/// <summary>
	/// 研究スキップレベルアップ開始処理
	/// </summary>
	/// <param name="action">終了時に呼び出される関数</param>
	public static IEnumerator SkipPlantLevelUp( System.Action<Share.SERVER_PLANT_CODE, Share.SERVER_CODE> action ) {

		// Plant skip, mirroring the barracks and defense skips with the plant request calls.
		Share.SERVER_CODE		serverCode;
		Share.SERVER_PLANT_CODE		resultCode;
		
		while( true ) {
			serverCode	= Share.SERVER_CODE.OK;
			resultCode	= Share.SERVER_PLANT_CODE.OK;

			//	通信中は操作不能
			while( isConnecting == true ) { yield return null; }
			// Claims the shared flag once no other request holds it.
			isConnecting = true;
			
			//	サーバ通信開始
			SELDANOR.Plant.skipLvlUp( instance );
			//	サーバ通信終了待ち
			while( !SELDANOR.Plant.isDone() ) { yield return null; }
			
			//	操作ロック解除
			isConnecting = false;
			
			//	エラー確認
			if( IsServerError() || SELDANOR.Plant.isError() ) {
				//	サーバ鯖エラー
				if( IsServerResultError( out serverCode ) ) {
					// Server result codes are mapped to plant codes by value, with serverCode set
					// to PROC_ERROR.
					resultCode	= (Share.SERVER_PLANT_CODE)serverCode;
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	通信エラー
				else if( IsWebError() ) {
					resultCode	= Share.SERVER_PLANT_CODE.CANT_CONNECTION;
					serverCode	= Share.SERVER_CODE.CANT_CONNECTION;
				}
				//	処理エラー
				else {
					resultCode	= (Share.SERVER_PLANT_CODE)SELDANOR.Plant.getErrorCode();
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	エラーダイアログ表示
				yield return instance.StartCoroutine( ShareErrorDialog( (int)resultCode, serverCode, (int)TelretiaDialog.Button.TYPE.OK ) );
				//	リトライ
				if( resultCode == Share.SERVER_PLANT_CODE.CANT_CONNECTION || resultCode == Share.SERVER_PLANT_CODE.UNKNOWN ) {
					// Connection and UNKNOWN errors re-send skipLvlUp after the dialog.
					continue;
				}
				//	致命的なエラーならここで離脱
				if( IsFatalError( (int)resultCode ) ) {
					// Fatal codes return without a callback.
					yield break;
				}
			}
			else {
				//	ローカルのデータを変更
				Share.SharePlayerData	playerData	= SharePlayerDB.Instance.GetPlayerData();
				//	ローカルの研究データを変更
				Share.PlantData			plantData	= ShareFactoryDB.INSTANCE.GetPlantData();
				
				//	ジュエルを使用
				int	jewelCountForRemainingTime	= ShareShop.Instance.GetFactoryLevelUpRequireJewel( plantData.LevelUpEndTime - ShareTime.Now );
				// Charges jewels priced on the plant level-up's remaining time, computed on the
				// client when the response arrives.
				playerData.SetJewel( playerData.jewel - jewelCountForRemainingTime );

				//	研究のアクティブ化
				ShareFactoryDB.INSTANCE.NotifyCompletePlantLevelUp( SELDANOR.Plant.getLevel() );
				//	研究のレベルアップ通知を削除
				if( SELDANOR.Save.chkKV( "PlantLevelup" ) ) {
					// Cancels the completion notification that StartPlantLevelUp scheduled under
					// this key, since the level-up finishes now.
					var id = SELDANOR.Save.getKV( "PlantLevelup" );
					SELDANOR.Notification.cancelLocalNotification( id );
					// Removes the stored id so it is not cancelled a second time.
					SELDANOR.Save.clrKV( "PlantLevelup" );
				}
			}
			// Success and non-fatal errors both exit the loop here.
			break;
		}
		
		//	結果通知
		action( resultCode, serverCode );
	}
#endregion
#region 研究ガーディアン生成
	/// <summary>
	/// ガーディアン生成開始処理
	/// </summary>
	/// <param name="discardedCrystalUid">破損管理解除するクリスタルUid</param>
	/// <param name="action">終了時に呼び出される関数</param>
	public static IEnumerator StartProductGuardian( int discardedCrystalUid, System.Action<Share.SERVER_PLANT_CODE, Share.SERVER_CODE> action ) {
		// Same two-code scheme, with plant result codes for production requests.
		Share.SERVER_CODE			serverCode;
		Share.SERVER_PLANT_CODE		resultCode;

		// The crystal is looked up once, before the loop, so every retry sends the same crystal's
		// values; it is deleted locally only after the server accepts the request.
		Share.CrystalParameterInformation discardedCrystal = ShareItemDB.instance.GetCrystalInfoByUid(discardedCrystalUid);
		
		// One production request per pass; only connection and UNKNOWN errors loop back.
		while( true ) {
			serverCode	= Share.SERVER_CODE.OK;
			resultCode	= Share.SERVER_PLANT_CODE.OK;

			//	通信中は操作不能
			while( isConnecting == true ) { yield return null; }
			// Production requests share the same isConnecting flag as the level-up requests.
			isConnecting = true;

			//	サーバ通信開始
			SELDANOR.Plant.startProduct(instance, discardedCrystal.DefenseGuardianNo, discardedCrystal.NoPlant, 1);
			//	サーバ通信終了待ち
			while( !SELDANOR.Plant.isDone() ) { yield return null; }

			//	操作ロック解除
			isConnecting = false;
			
			//	エラー確認
			if( IsServerError() || SELDANOR.Plant.isError() ) {
				//	サーバ鯖エラー
				if( IsServerResultError( out serverCode ) ) {
					// Server result errors become plant codes by numeric value.
					resultCode	= (Share.SERVER_PLANT_CODE)serverCode;
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	通信エラー
				else if( IsWebError() ) {
					resultCode	= Share.SERVER_PLANT_CODE.CANT_CONNECTION;
					serverCode	= Share.SERVER_CODE.CANT_CONNECTION;
				}
				//	処理エラー
				else {
					resultCode	= (Share.SERVER_PLANT_CODE)SELDANOR.Plant.getErrorCode();
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	エラーダイアログ表示
				yield return instance.StartCoroutine( ShareErrorDialog( (int)resultCode, serverCode, (int)TelretiaDialog.Button.TYPE.OK ) );
				//	リトライ
				if( resultCode == Share.SERVER_PLANT_CODE.CANT_CONNECTION || resultCode == Share.SERVER_PLANT_CODE.UNKNOWN ) {
					// A retry re-sends the production request for the same crystal.
					continue;
				}
				//	致命的なエラーならここで離脱
				if( IsFatalError( (int)resultCode ) ) {
					// Fatal errors end the coroutine, leaving the crystal in the local item list
					// and calling no callback.
					yield break;
				}
			}
			else {
				//	ローカルの研究データを変更
				Share.PlantData	plantData	= ShareFactoryDB.INSTANCE.GetPlantData();
				// The start time is stored as DateTime.ToBinary rendered as a string, so a reader
				// must parse it as a long and restore it with DateTime.FromBinary.
				SELDANOR.Save.setKV("PlanProductGdnStartTime", ShareTime.Now.ToBinary().ToString());
				//	プロダクトの開始
				plantData.GetProductInfo(true).Set(
					requireCrystalPower:discardedCrystal.NoCrystal,
					requireCrystalValue:discardedCrystal.WeaponMaterialCount,
					productionTime:UnixTimeToSystemDate(SELDANOR.Plant.getProductTime(true)) - ShareTime.Now,
					productionEndTime:UnixTimeToSystemDate(SELDANOR.Plant.getProductTime(true)),
					productionState:Share.PlantData.ProductionState.PRODUCING
				);
				//	プラントのアクティブ化
				ShareFactoryDB.INSTANCE.NotifyStartPlantResearch(true);
				// The crystal is removed from the local item list only after the server has
				// accepted production, so a failed request leaves it in place.
				ShareItemDB.instance.DeleteCrystal(discardedCrystal);
				// Its uid is also dropped from the new-crystal uid list so that list does not keep
				// the uid of a deleted crystal.
				ShareFlagDB.Instance.GetNewCrystalUidList().Remove(discardedCrystal.crystalUid);
				// Runs after the item and flag lists have changed.
				UpdateTownCountProperties();
				//	研究の完了通知
				if( SELDANOR.Notification.getEnabled() ) {
					// Uses getProductTime(true), the same slot selected by GetProductInfo(true)
					// and NotifyStartPlantResearch(true); the seconds are shifted by the server
					// time span and multiplied by 1000 below.
					var time = SELDANOR.Plant.getProductTime(true) + (long)ShareTime.GetSvTimeSpan().TotalSeconds;
					var id = SELDANOR.Notification.setLocalNotification( time * 1000, "無限∞ナイツ", "ガーディアンの錬成が完了しました！", "ガーディアンの錬成が完了しました！" );
					// The notification id is kept under "PlantGdnProduct", separate from the
					// material slot's key.
					SELDANOR.Save.setKV("PlantGdnProduct", id);
				}
			}
			// Leaves the loop after success or a non-fatal error.
			break;
		}
		
		//	結果通知
		action(resultCode, serverCode);
	}
#endregion
#region 研究材料錬成
	/// <summary>
	/// 材料生成開始処理
	/// </summary>
	/// <param name="discardedCrystalUid">破損管理解除するクリスタルUid</param>
	/// <param name="action">終了時に呼び出される関数</param>
	public static IEnumerator StartProductMeterial( int discardedCrystalUid, System.Action<Share.SERVER_PLANT_CODE, Share.SERVER_CODE> action ) {
		// Material production matches StartProductGuardian, except that it passes a different
		// final argument to startProduct and selects the false slot for timing, production info
		// and notification.
		Share.SERVER_CODE			serverCode;
		Share.SERVER_PLANT_CODE		resultCode;

		// Looked up once, so retries reuse the same crystal data and deletion happens only on
		// success.
		Share.CrystalParameterInformation discardedCrystal = ShareItemDB.instance.GetCrystalInfoByUid(discardedCrystalUid);
		
		while( true ) {
			serverCode	= Share.SERVER_CODE.OK;
			resultCode	= Share.SERVER_PLANT_CODE.OK;

			//	通信中は操作不能
			while( isConnecting == true ) { yield return null; }
			// Claims the shared request flag once it is free.
			isConnecting = true;
			
			//	サーバ通信開始
			SELDANOR.Plant.startProduct(instance, discardedCrystal.DefenseGuardianNo, discardedCrystal.NoPlant, 2);
			//	サーバ通信終了待ち
			while( !SELDANOR.Plant.isDone() ) { yield return null; }
			
			//	操作ロック解除
			isConnecting = false;
			
			//	エラー確認
			if( IsServerError() || SELDANOR.Plant.isError() ) {
				//	サーバ鯖エラー
				if( IsServerResultError( out serverCode ) ) {
					// Server result codes are mapped to plant codes by value.
					resultCode	= (Share.SERVER_PLANT_CODE)serverCode;
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	通信エラー
				else if( IsWebError() ) {
					resultCode	= Share.SERVER_PLANT_CODE.CANT_CONNECTION;
					serverCode	= Share.SERVER_CODE.CANT_CONNECTION;
				}
				//	処理エラー
				else {
					resultCode	= (Share.SERVER_PLANT_CODE)SELDANOR.Plant.getErrorCode();
					serverCode	= Share.SERVER_CODE.PROC_ERROR;
				}
				//	エラーダイアログ表示
				yield return instance.StartCoroutine( ShareErrorDialog( (int)resultCode, serverCode, (int)TelretiaDialog.Button.TYPE.OK ) );
				//	リトライ
				if( resultCode == Share.SERVER_PLANT_CODE.CANT_CONNECTION || resultCode == Share.SERVER_PLANT_CODE.UNKNOWN ) {
					// Connection and UNKNOWN errors repeat the material request with the same
					// crystal.
					continue;
				}
				//	致命的なエラーならここで離脱
				if( IsFatalError( (int)resultCode ) ) {
					// Fatal errors return without a callback and without deleting the crystal.
					yield break;
				}
			}
			else {
				//	ローカルの研究データを変更
				Share.PlantData	plantData	= ShareFactoryDB.INSTANCE.GetPlantData();
				// Stored under its own key as a DateTime.ToBinary string, so guardian and material
				// start times never overwrite each other.
				SELDANOR.Save.setKV("PlanProductMtrlStartTime", ShareTime.Now.ToBinary().ToString());
				//	プロダクトの開始
				plantData.GetProductInfo(false).Set(
					requireCrystalPower:discardedCrystal.NoCrystal,
					requireCrystalValue:discardedCrystal.WeaponMaterialCount,
					productionTime:UnixTimeToSystemDate(SELDANOR.Plant.getProductTime(false)) - ShareTime.Now,
					productionEndTime:UnixTimeToSystemDate(SELDANOR.Plant.getProductTime(false)),
					productionState:Share.PlantData.ProductionState.PRODUCING
				);
				//	プラントのアクティブ化
				ShareFactoryDB.INSTANCE.NotifyStartPlantResearch(false);
				// The crystal is deleted only after production has started on the server.
				ShareItemDB.instance.DeleteCrystal(discardedCrystal);
				// Drops the deleted crystal's uid from the new-crystal uid list.
				ShareFlagDB.Instance.GetNewCrystalUidList().Remove(discardedCrystal.crystalUid);
				// Runs after the item and flag lists have changed.
				UpdateTownCountProperties();
				//	研究の完了通知
				if (SELDANOR.Notification.getEnabled())
				{
					// Reads the false slot's production time, which matches the
					// GetProductInfo(false) slot set above, shifted by the server time span in
					// seconds.
					var time = SELDANOR.Plant.getProductTime(false) + (long)ShareTime.GetSvTimeSpan().TotalSeconds;
					var id = SELDANOR.Notification.setLocalNotification(time * 1000, "無限∞ナイツ", "武具素材の錬成が完了しました！", "武具素材の錬成が完了しました！");
					// Kept under "PlantMtrlProduct", separate from the guardian notification key.
					SELDANOR.Save.setKV("PlantMtrlProduct", id);
				}
			}
			// Exits after success or a non-fatal error.
			break;
		}
		
		//	結果通知
		action(resultCode, serverCode);
	}
#endregion
}
