/*
 * Shows an error dialog for a failed server call as a coroutine, and then decides where the game
 * goes next. It first works out a return target from the caller's request, fatal codes and the web
 * result: maintenance, version-up and other non-success results force the title, and a download
 * result forces the download scene. It then uses one of several dialog paths, depending on what is
 * on screen: the maintenance alert, the home alert, the battle alert window, the generic alert
 * box, or the title screen's own error window. Each path hides the server-communication indicator
 * and locks input. It waits frame by frame until isErrorDialogOpen (or the title window's flag)
 * turns false, restores what it hid, and changes to the Title, City or Download scene when the
 * target asks for it. The hidden novel overlay is re-enabled at the end on every path except
 * maintenance, which exits early.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;

using Ionic.Zlib;

using Gui;

/// <summary>
/// reXsuh 用のオンラインプロシージャー（一時的に動くようにしただけのコードです）
/// </summary>
public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	//===================================================================
	// 定数
	//===================================================================
	// WebAPIの結果
	private const int WEB_RESULT_SUCCESS = 0;
	private const int WEB_RESULT_MAINTENANCE = 1;
	private const int WEB_RESULT_VERSION_UP = 2;
	private const int WEB_RESULT_DOWNLOAD = 3;

	// エラー後の戻り先
	private const int RETURN_NONE = 0;
	private const int RETURN_TITLE = 1;
	private const int RETURN_HOME = 2;
	private const int RETURN_DOWNLOAD = 3;

	// エラーコード
	private const int ERR_FILE_WRITE = 9;
	private const int ERR_FILE_READ = 10;
	private const int ERR_LOGIN_BROKEN_A = 110403;
	private const int ERR_LOGIN_BROKEN_B = 110503;
	private const int ERR_INVALID_CHAR_A = 110704;
	private const int ERR_INVALID_CHAR_B = 110705;
	private const int ERR_TICKET_USE = 121101;
	private const int ERR_BONUS_EXPIRED = 121302;
	private const int ERR_TICKET_EXPIRED_A = 180406;
	private const int ERR_TICKET_EXPIRED_B = 180606;
	private const int ERR_TICKET_EXPIRED_C = 181205;
	private const int ERR_NO_GOOGLE_ACCOUNT = 200002;
	private const int ERR_PURCHASE = 200003;
	private const int ERR_PURCHASE_VERIFY = 200303;
	private const int ERR_MAINTENANCE = 990104;
	private const int ERR_SESSION_TIMEOUT = 990106;
	private const int ERR_ACCOUNT_STOP = 990108;
	private const int ERR_VERSION_UP = 990110;
	private const int ERR_NEED_DOWNLOAD = 990111;

	//===================================================================
	// 関数
	//===================================================================

	/// <summary>
	/// エラー処理コルーチン
	/// </summary>
	/// <param name="errCode"></param>
	/// <returns></returns>
	private IEnumerator IEBasicErrorProc(int errCode, Share.SERVER_CODE addErrCode, int returnType, bool isFirstSetup, bool isMyPage,
		float alertPosZ, bool isSearchWait, bool isTicketUse, bool isUnlockHome)
	{
		// isErrorDialogOpen is raised before anything else, and every wait loop below spins until it turns false
		// again, so the dialog callbacks must clear it or this coroutine never ends.
		isErrorDialogOpen = true;
		// Cleared at the start so that a true value afterwards comes from this error only.
		isBackToTitle = false;
		errorCode = errCode;
		addErrorCode = (int)addErrCode;
		// home is read once here, and it chooses between the home dialog path and the battle or
		// fallback paths further down.
		IHome home = Root.home;

		// wasSTAYactive records whether the fhh object of TelretiaStayProc was hidden here, so
		// that only an object hidden by this call is re-enabled later.
		bool wasSTAYactive = false;
		bool isOldNovelActive = false;
		// The novel overlay is hidden while the error dialog is up, and it comes back at the end
		// only if it was active before.
		GUI_Novel_Properties novelProp = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
		if (novelProp != null)
		{
			isOldNovelActive = novelProp.gameObject.activeSelf;
			novelProp.gameObject.SetActive(false);
		}

		// 致命的なエラーならタイトルへ戻す
		if (IsFatalError(errCode))
		{
			// Fatal codes override whatever return target the caller passed in.
			returnType = RETURN_TITLE;
		}

		// After first setup, codes 2 and 4 that asked for RETURN_HOME are lowered to RETURN_NONE,
		// so the dialog closes with no scene change. During first setup they keep RETURN_HOME.
		if (returnType == RETURN_HOME && !isFirstSetup)
		{
			if (errCode == 2 || errCode == 4)
			{
				returnType = RETURN_NONE;
			}
		}


		// Three error codes override the result that the API reported. For example, errCode 990111
		// yields WEB_RESULT_DOWNLOAD even when getResult returned 0.
		int webResult = SELDANOR.SelvaTec.WebAPI.getResult();
		if (errCode == ERR_NEED_DOWNLOAD)
		{
			webResult = WEB_RESULT_DOWNLOAD;
		}
		else if (errCode == ERR_MAINTENANCE)
		{
			webResult = WEB_RESULT_MAINTENANCE;
		}
		else if (errCode == ERR_VERSION_UP)
		{
			webResult = WEB_RESULT_VERSION_UP;
		}

		// Any non-success web result overrides the return target. Download maps to
		// RETURN_DOWNLOAD, and maintenance, version up or any other nonzero value maps to
		// RETURN_TITLE. Because this runs after the fatal check and the codes 2/4 rule, it wins
		// over both.
		if (webResult != WEB_RESULT_SUCCESS)
		{
			if (webResult == WEB_RESULT_DOWNLOAD)
			{
				returnType = RETURN_DOWNLOAD;
			}
			else
			{
				returnType = RETURN_TITLE;
			}
		}

		// メンテナンスのエラーのバリエーションセッティング
		if (webResult == WEB_RESULT_MAINTENANCE)
		{
			// failed at maintenance.
			string contentText = SELDANOR.SelvaTec.WebAPI.ResponseMessage;
			// A null or empty server message falls back to a fixed maintenance text, so the HTML
			// file always has content.
			if (contentText == null || contentText == string.Empty)
			{
				contentText = "只今メンテナンス中です。\nしばらく待ってから再度お試しください。";
			}
			// The alert below loads the file under this same name, so the two strings must stay
			// equal.
			CreateMaintenanceHtmlFile("mainte_info.html", contentText);

			// The maintenance alert prefab is created on demand when no instance exists yet.
			if (Gui.SingletonBase<GUI_AlertMaintenance>.Instance == null)
			{
				Gui.Root.Instance.setupPrefab<GUI_AlertMaintenance>();
			}

			Gui.SingletonBase<GUI_AlertMaintenance>.Instance.show("mainte_info.html");
			Gui.SingletonBase<GUI_AlertMaintenance>.Instance.okEvt += MaintAlertOK;

			// isBackToTitle is already true while the maintenance alert is open, not only after it
			// closes.
			isBackToTitle = true;

			// ユーザーアクションを無効に
			GUI_ServerCommunicate serverCommunicate =
					Gui.SingletonBase<GUI_ServerCommunicate>.Instance;
			if( serverCommunicate != null )
			{
				// On the my-page screen the inbox events are also removed. This path never calls
				// restoreEvt or shows the indicator again.
				if (isMyPage)
				{
					GUI_TownB_MainContentController mainCtrl = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;
					mainCtrl.getContents<GUI_TownB_Inbox>().removeEvt();
				}

				serverCommunicate.show = false;
			}
			// With a home screen, main-screen input is locked. Without one, SetUseAction(true,
			// null) is called and any battle properties object gets its dialog lock set.
			if (home != null)
			{
				home.isMainScreenInputable = false;
			}
			else
			{
				GUI_BattleB_Properties battleProp =
						UnityEngine.Object.FindObjectOfType<GUI_BattleB_Properties>();
				GUI_UserActionEventSetting.SetUseAction(true, null);
				if (battleProp != null)
				{
					battleProp.isDialogLock = true;
				}
			}

			// メンテナンスダイアログが閉じられるまで待つ
			while (isErrorDialogOpen == true)
			{
				// The battle object is looked up every frame, so a battle object that appears or
				// gets unlocked while the alert is open is locked again.
				GUI_BattleB_Properties battleLockProp = UnityEngine.Object.FindObjectOfType<GUI_BattleB_Properties>();
				if (battleLockProp != null && !battleLockProp.isDialogLock)
				{
					battleLockProp.isDialogLock = true;
				}
				yield return null;
			}

			isBackToTitle = true;
			// Ends the coroutine here, skipping the novel restore at the end of the method.
			yield break;
		}
		else
		{
			// 通信は成功していてもファイルやログインのエラーならタイトルへ戻す
			if (webResult == WEB_RESULT_SUCCESS)
			{
				// Even when the request itself succeeded, file read/write and broken-login codes
				// send the user to the title.
				if (errCode == ERR_FILE_WRITE ||
					errCode == ERR_FILE_READ ||
					errCode == ERR_LOGIN_BROKEN_A ||
					errCode == ERR_LOGIN_BROKEN_B
					)
				{
					returnType = RETURN_TITLE;
				}
			}
			
			//初期化シーンに戻り
			if (returnType != RETURN_NONE && GameDataHolder.IsInstanced())
			{
				// RestartInit runs before any dialog is shown whenever some return target is set,
				// RETURN_HOME included.
				GameDataHolder.Instance.RestartInit();
			}
			// ホーム画面のエラーダイアログ
			if (home != null)
			{
				// Home path. A nonzero alertPosZ moves the alert's parent along z, and 0 keeps the
				// current position.
				GUI_TownB_AlertBasic alertBasic = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;

				if (alertPosZ != 0f)
				{
					Vector3 pos = alertBasic.transform.parent.transform.localPosition;
					pos.z = alertPosZ;
					alertBasic.transform.parent.transform.localPosition = pos;
				}

				// isOldLock keeps the earlier input state so that it can be restored after the
				// dialog. Input that was already locked stays locked.
				bool isOldLock = !home.isMainScreenInputable;
				home.isMainScreenInputable = false;

				if (TelretiaStayProc.Instance.fhh != null)
				{
					TelretiaStayProc.Instance.fhh.SetActive(false);
					wasSTAYactive = true;
				}

				bool wasUseEvent = false;
				GUI_ServerCommunicate serverComm = Gui.SingletonBase<GUI_ServerCommunicate>.Instance;
				if (serverComm != null)
				{
					if (isMyPage)
					{
						GUI_TownB_MainContentController mainCtr = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;
						mainCtr.getContents<GUI_TownB_Inbox>().removeEvt();
					}

					// wasUseEvent keeps the indicator's earlier visibility so it can be put back
					// after the dialog.
					wasUseEvent = serverComm.show;
					serverComm.show = false;
				}

				if (isSearchWait && Gui.SingletonBase<GUI_TownB_SearchWaitWindow>.Instance != null)
				{
					Gui.SingletonBase<GUI_TownB_SearchWaitWindow>.Instance.Hide();
				}

				// ERR_TICKET_USE counts as an expired ticket only when the caller passes
				// isTicketUse. The other three ticket codes always count.
				bool isTicketExpired = errCode == ERR_TICKET_EXPIRED_C || errCode == ERR_TICKET_EXPIRED_A ||
					errCode == ERR_TICKET_EXPIRED_B || (isTicketUse && errCode == ERR_TICKET_USE);

				// Every target other than RETURN_NONE gets a message naming where the user is
				// sent. RETURN_NONE falls to the specific-code branches and finally to the
				// server's common error text.
				if (returnType == RETURN_TITLE || returnType == RETURN_HOME || returnType == RETURN_DOWNLOAD)
				{
					// Version up and download are decided by webResult, so they take precedence
					// over every error-code text below.
					if (webResult == WEB_RESULT_VERSION_UP)
					{
						alertBasic.show("アプリのバージョンアップ",
							"新しいバージョンのアプリが\n公開されています。\nバージョンアップしてください。", OnPushErrDialog);
					}
					else if (webResult == WEB_RESULT_DOWNLOAD)
					{
						alertBasic.show("更新データのダウンロード",
							"更新データがあります。\n更新データのダウンロードを開始します。", OnPushErrDialog);
					}
					else
					{
						// failed server connection.
						StringBuilder errStr = new StringBuilder();

						// The body is chosen in this order of precedence: account stop, purchase
						// verify, bonus expired, expired ticket, session timeout, then a generic
						// cause/destination/advice text. For example, errCode 10 with RETURN_HOME
						// gives the file-read line, the return-home line, the damaged-file line
						// and finally "エラーコード：10".
						if (errCode == ERR_ACCOUNT_STOP)
						{
							errStr.AppendLine("このアカウントは\n現在、サービスの提供停止となっております。\nご不明な点がある場合は\nサポートセンターまでお問い合わせください。");
						}
						else if (errCode == ERR_PURCHASE_VERIFY)
						{
							errStr.AppendLine("購入情報の確認に失敗したため\n聖霊石の購入が正常に完了しませんでした。\nサポートセンターまでお問い合わせください。");
						}
						else if (errCode == ERR_BONUS_EXPIRED)
						{
							errStr.AppendLine("タップしたキャラクターのボーナスは\n既に取得済みか、取得期限が切れています。\nホーム画面へ戻ります。");
						}
						else if (isTicketExpired)
						{
							errStr.AppendLine("チケットの有効期限が切れたため\n実行できませんでした。\n[FF0000]ホーム画面へ戻ります。[000000]");
						}
						else if (errCode == ERR_SESSION_TIMEOUT)
						{
							errStr.AppendLine("長時間アクセスが無かったため\nタイトル画面に戻ります。");
						}
						else
						{
							if (errCode == ERR_FILE_READ)
							{
								errStr.AppendLine("ファイルの読み込みに失敗しました。");
							}
							else
							{
								errStr.AppendLine("通信エラーが発生したため");
							}

							// In the generic text the destination line depends only on returnType:
							// RETURN_HOME says home, while title and download both say title.
							if (returnType == RETURN_HOME)
							{
								errStr.AppendLine("[FF0000]ホーム画面へ戻ります。[000000]");
							}
							else
							{
								errStr.AppendLine("[FF0000]タイトル画面へ戻ります。[000000]");
							}

							if (errCode == ERR_FILE_READ)
							{
								errStr.AppendLine("ファイルが破損している可能性があります。");
							}
							else
							{
								errStr.AppendLine("通信環境の良いところで再度お試しください。");
							}
						}
						// AppendFormat adds no trailing newline, so the code is always the last
						// line of the body.
						errStr.AppendFormat("エラーコード：{0}", errCode);

						// The title is picked separately from the body, so purchase verify, bonus
						// expired and session timeout get the generic communication-error title.
						if (errCode == ERR_FILE_READ)
						{
							alertBasic.show("ファイル読み込みエラー", errStr.ToString(), OnPushErrDialog);
						}
						else if (errCode == ERR_ACCOUNT_STOP)
						{
							alertBasic.show("サービス停止中", errStr.ToString(), OnPushErrDialog);
						}
						else if (isTicketExpired)
						{
							alertBasic.show("チケット有効期限切れ", errStr.ToString(), OnPushErrDialog);
						}
						else
						{
							alertBasic.show("通信エラー", errStr.ToString(), OnPushErrDialog);
						}
					}
				}
				else if (errCode == ERR_INVALID_CHAR_A || errCode == ERR_INVALID_CHAR_B)
				{
					alertBasic.show("使えない文字がありました", "使えない文字が含まれています。\nもう一度入力しなおしてください。", OnPushErrDialog);
				}
				else if (errCode == ERR_LOGIN_BROKEN_A || errCode == ERR_LOGIN_BROKEN_B)
				{
					alertBasic.show("ログインエラー", "データが破損しています。\n再インストールを行ってください。", OnPushErrDialog);
				}
				else if (errCode == ERR_NO_GOOGLE_ACCOUNT)
				{
					alertBasic.show("アカウントエラー", "Googleアカウントが設定されていません。\n端末にGoogleアカウントを設定してください。", OnPushErrDialog);
				}
				else if (errCode == ERR_PURCHASE)
				{
					alertBasic.show("購入エラー", "購入に失敗しました。", OnPushErrDialog);
				}
				else
				{
					// showServerCommonError builds its text from the code pair, and the z offset
					// is applied again after it is shown.
					alertBasic.showServerCommonError(errCode, addErrCode, OnPushErrDialog);

					if (alertPosZ != 0f)
					{
						Vector3 commonPos = alertBasic.transform.parent.transform.localPosition;
						commonPos.z = alertPosZ;
						alertBasic.transform.parent.transform.localPosition = commonPos;
					}
				}

				// ダイアログが閉じられるまで待つ
				while( isErrorDialogOpen == true )
				{
					yield return null;
				}

				// Restore order is fhh, then the input lock, then the indicator and inbox events.
				// The title and home branches below then override the indicator and input again.
				if (wasSTAYactive && TelretiaStayProc.Instance.fhh != null)
				{
					TelretiaStayProc.Instance.fhh.SetActive(true);
					wasSTAYactive = false;
				}

				home.isMainScreenInputable = !isOldLock;

				serverComm = Gui.SingletonBase<GUI_ServerCommunicate>.Instance;
				if (serverComm != null)
				{
					serverComm.show = wasUseEvent;
					if (isMyPage)
					{
						GUI_TownB_MainContentController mainCtrRestore = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;
						mainCtrRestore.getContents<GUI_TownB_Inbox>().restoreEvt();
					}
				}

				// For title or download, the indicator is hidden, input is unlocked and all sound
				// stops before the scene change. Download sets plk on TelretiaStayProc first, and
				// version up opens termsUrl before going to Title.
				if (returnType == RETURN_TITLE || returnType == RETURN_DOWNLOAD)
				{
					// ユーザーアクション復元
					if (serverComm != null)
					{
						serverComm.show = false;
					}

					home.isMainScreenInputable = true;
					SingletonMonoBehaviour<SoundPlayer>.Instance.StopAllSE(false);
					SingletonMonoBehaviour<SoundPlayer>.Instance.StopBGM();

					if (returnType == RETURN_DOWNLOAD)
					{
						TelretiaStayProc.Instance.plk = true;
						TelretiaStayProc.Instance.ChangeScene(TelretiaStayProc.SceneType.Download, 1, null);
					}
					else
					{
						if (webResult == WEB_RESULT_VERSION_UP)
						{
							// バージョンアップなので強制更新用のURLを開く
							Application.OpenURL(termsUrl);
						}

						TelretiaStayProc.Instance.ChangeScene(TelretiaStayProc.SceneType.Title, 0, null);
					}
					isBackToTitle = true;
				}
				else if (returnType == RETURN_HOME)
				{
					if(serverComm != null)
					{
						serverComm.show = false;
					}

					home.isMainScreenInputable = true;
					// Returning home changes to the City scene and, unlike the title branch,
					// leaves sound playing.
					TelretiaStayProc.Instance.ChangeScene(TelretiaStayProc.SceneType.City, 0, null);
					isBackToTitle = true;
				}
				else
				{
					// RETURN_NONE stays on this screen. Input is unlocked only with isUnlockHome,
					// otherwise the value restored from isOldLock stays. The search-wait window is
					// shown again when the caller flagged it.
					if (isUnlockHome)
					{
						home.isMainScreenInputable = true;
					}

					if (isSearchWait)
					{
						Gui.SingletonBase<GUI_TownB_SearchWaitWindow>.Instance.Show(true);
					}

					// The one-second wait only delays the end of the coroutine.
					yield return new WaitForSeconds(1.0f);
				}
			}
			else
			{
				// バトルのエラーダイアログ
				GUI_BattleB_Properties battleProp =
						UnityEngine.Object.FindObjectOfType<GUI_BattleB_Properties>();

				// Without a home screen, a battle properties object in the scene selects the
				// battle alert window. Its earlier dialog lock is saved in battleLock.
				if( battleProp != null )
				{
					bool battleLock = battleProp.isDialogLock;
					battleProp.isDialogLock = true;

					if (TelretiaStayProc.Instance.fhh != null)
					{
						TelretiaStayProc.Instance.fhh.SetActive(false);
						wasSTAYactive = true;
					}

					bool wasUserEvent = false;
					GUI_ServerCommunicate serverComminicate = Gui.SingletonBase<GUI_ServerCommunicate>.Instance;
					if (serverComminicate != null)
					{
						wasUserEvent = serverComminicate.show;
						serverComminicate.show = false;
					}

					if (webResult == WEB_RESULT_VERSION_UP)
					{
						battleProp.ShowAlertWindow("アプリのバージョンアップ",
							"新しいバージョンのアプリが\n公開されています。\nバージョンアップしてください。", OnPushErrDialogB);
					}
					else if (webResult == WEB_RESULT_DOWNLOAD)
					{
						battleProp.ShowAlertWindow("更新データのダウンロード",
							"更新データがあります。\n更新データのダウンロードを開始します。", OnPushErrDialogB);
					}
					else
					{
						// failed server connection.
						StringBuilder errStr = new StringBuilder();

						// Unlike the home path, broken-login codes are folded into the generic
						// text here. Targets other than title and home add a could-not-run line
						// instead of a destination.
						if (errCode == ERR_ACCOUNT_STOP)
						{
							errStr.AppendLine("このアカウントは\n現在、サービスの提供停止となっております。\nご不明な点がある場合は\nサポートセンターまでお問い合わせください。");
						}
						else if (errCode == ERR_SESSION_TIMEOUT)
						{
							errStr.AppendLine("長時間アクセスが無かったため\nタイトル画面に戻ります。");
						}
						else
						{
							if (errCode == ERR_FILE_READ)
							{
								errStr.AppendLine("ファイルの読み込みに失敗しました。");
							}
							else if (errCode == ERR_LOGIN_BROKEN_A || errCode == ERR_LOGIN_BROKEN_B)
							{
								errStr.AppendLine("データが破損しています。\n");
							}
							else
							{
								errStr.AppendLine("通信エラーが発生したため");
							}

							if (returnType == RETURN_TITLE)
							{
								errStr.AppendLine("[FF0000]タイトル画面へ戻ります。[000000]");
							}
							else if (returnType == RETURN_HOME)
							{
								errStr.AppendLine("[FF0000]ホーム画面へ戻ります。[000000]");
							}
							else
							{
								errStr.AppendLine("実行できませんでした。");
							}
							if (errCode == ERR_FILE_READ)
							{
								errStr.AppendLine("ファイルが破損している可能性があります。");
							}
							else if (errCode == ERR_LOGIN_BROKEN_A || errCode == ERR_LOGIN_BROKEN_B)
							{
								errStr.AppendLine("再インストールを行ってください。");
							}
							else
							{
								errStr.AppendLine("通信環境の良いところで再度お試しください。");
							}
						}
						errStr.AppendFormat("エラーコード：{0}", errCode);
						if (errCode == ERR_FILE_READ)
						{
							battleProp.ShowAlertWindow("ファイル読み込みエラー", errStr.ToString(), OnPushErrDialogB);
						}
						else if (errCode == ERR_LOGIN_BROKEN_A || errCode == ERR_LOGIN_BROKEN_B)
						{
							battleProp.ShowAlertWindow("ログインエラー", errStr.ToString(), OnPushErrDialogB);
						}
						else if (errCode == ERR_ACCOUNT_STOP)
						{
							battleProp.ShowAlertWindow("サービス停止中", errStr.ToString(), OnPushErrDialogB);
						}
						else
						{
							battleProp.ShowAlertWindow("通信エラー", errStr.ToString(), OnPushErrDialogB);
						}

					}

					// ダイアログが閉じられるまで待つ
					while( isErrorDialogOpen == true )
					{
						// During the wait the indicator is hidden again each frame if something
						// shows it, and that shown state becomes the value restored after the
						// dialog.
						serverComminicate = Gui.SingletonBase<GUI_ServerCommunicate>.Instance;
						if (serverComminicate != null && serverComminicate.show)
						{
							wasUserEvent = serverComminicate.show;
							serverComminicate.show = false;
						}

						yield return null;
					}
					
					// 元に戻す
					serverComminicate = Gui.SingletonBase<GUI_ServerCommunicate>.Instance;
					if (serverComminicate != null)
					{
						serverComminicate.show = wasUserEvent;
					}

					if (wasSTAYactive && TelretiaStayProc.Instance.fhh != null)
					{
						TelretiaStayProc.Instance.fhh.SetActive(true);
						wasSTAYactive = false;
					}

					battleProp.isDialogLock =  battleLock;

					// Same exits as the home path, but the battle dialog lock is released instead
					// of home input.
					if (returnType == RETURN_TITLE || returnType == RETURN_DOWNLOAD)
					{
						// ユーザーアクション復元
						if( serverComminicate != null)
						{
							serverComminicate.show = false;
						}

						battleProp.isDialogLock = false;
						SingletonMonoBehaviour<SoundPlayer>.Instance.StopAllSE(false);
						SingletonMonoBehaviour<SoundPlayer>.Instance.StopBGM();
						
						if (returnType == RETURN_DOWNLOAD)
						{
							TelretiaStayProc.Instance.plk = true;
							TelretiaStayProc.Instance.ChangeScene(TelretiaStayProc.SceneType.Download, 1, null);
						}
						else
						{
							if (webResult == WEB_RESULT_VERSION_UP)
							{
								// バージョンアップなので強制更新用のURLを開く
								Application.OpenURL(termsUrl);
							}
							
							TelretiaStayProc.Instance.ChangeScene(TelretiaStayProc.SceneType.Title, 0, null);
						}
						isBackToTitle = true;
					}
					else if (returnType == RETURN_HOME)
					{
						if( serverComminicate != null)
						{
							serverComminicate.show = false;
						}

						battleProp.isDialogLock = false;
						TelretiaStayProc.Instance.ChangeScene(TelretiaStayProc.SceneType.City, 0, null);
						isBackToTitle = true;
					}
					else
					{
						// RETURN_NONE releases the battle lock and waits one second before the
						// coroutine ends.
						battleProp.isDialogLock = false;
						yield return new WaitForSeconds(1.0f);
					}
				}
				else
				{
					//////////////////
					GUI_TownB_AlertBasic eventConfirmDialog =
							Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
					// With neither home nor battle, the generic alert box is used when present.
					// Title and body are gathered into titles and descs and shown once.
					if (eventConfirmDialog != null)
					{
						string titles = "";
						string descs = "";

						if (webResult == WEB_RESULT_VERSION_UP)
						{
							titles = "アプリのバージョンアップ";
							descs = "新しいバージョンのアプリが\n公開されています。\nバージョンアップしてください。";
						}
						else if (webResult == WEB_RESULT_DOWNLOAD)
						{
							titles = "更新データのダウンロード";
							descs = "更新データがあります。\n更新データのダウンロードを開始します。";
						}
						else
						{

							// failed server connection.
							StringBuilder errStr = new StringBuilder();
							

							if (errCode == ERR_ACCOUNT_STOP)
							{
								errStr.AppendLine("このアカウントは\n現在、サービスの提供停止となっております。\nご不明な点がある場合は\nサポートセンターまでお問い合わせください。");
							}
							else if (errCode == ERR_SESSION_TIMEOUT)
							{
								errStr.AppendLine("長時間アクセスが無かったため\nタイトル画面に戻ります。");
							}
							else
							{
								if (errCode == ERR_FILE_WRITE)
								{
									errStr.AppendLine("ファイルの書き込みに失敗しました。");
								}
								else if (errCode == ERR_FILE_READ)
								{
									errStr.AppendLine("ファイルの読み込みに失敗しました。");
								}
								else if (errCode == ERR_LOGIN_BROKEN_A || errCode == ERR_LOGIN_BROKEN_B)
								{
									errStr.AppendLine("データが破損しています。\n");
								}
								else
								{
									errStr.AppendLine("通信エラーが発生したため");
								}
								// In this path RETURN_HOME also says title, and a file-write
								// failure adds a free-space hint.
								if (returnType == RETURN_TITLE || returnType == RETURN_HOME)
								{
									errStr.AppendLine("[FF0000]タイトル画面へ戻ります。[000000]");
								}
								else
								{
									errStr.AppendLine("実行できませんでした。");
								}
								if (errCode == ERR_FILE_WRITE)
								{
									errStr.AppendLine("本体の空き容量をご確認下さい。");
								}
								else if (errCode == ERR_FILE_READ)
								{
									errStr.AppendLine("ファイルが破損している可能性があります。");
								}
								else if (errCode == ERR_LOGIN_BROKEN_A || errCode == ERR_LOGIN_BROKEN_B)
								{
									errStr.AppendLine("再インストールを行ってください。");
								}
								else
								{
									errStr.AppendLine("通信環境の良いところで再度お試しください。");
								}
							}
							errStr.AppendFormat("エラーコード：{0}", errCode);

							if (errCode == ERR_FILE_WRITE)
							{
								titles = "ファイル書き込みエラー";
							}
							else if (errCode == ERR_FILE_READ)
							{
								titles = "ファイル読み込みエラー";
							}
							else if (errCode == ERR_LOGIN_BROKEN_A || errCode == ERR_LOGIN_BROKEN_B)
							{
								titles = "ログインエラー";
							}
							else if (errCode == ERR_ACCOUNT_STOP)
							{
								titles = "サービス停止中";
							}
							else
							{
								titles = "通信エラー";
							}
							descs = errStr.ToString();
						}

						// User actions are forced on while this dialog is open, and the earlier
						// setting is restored once it closes.
						bool isEnableUserAction = GUI_UserActionEventSetting.IsUseAction(null);
						GUI_UserActionEventSetting.SetUseAction(true, null);

						bool isOldComEvent = false;
						GUI_ServerCommunicate serverComminicate = Gui.SingletonBase<GUI_ServerCommunicate>.Instance;
						if (serverComminicate != null)
						{
							isOldComEvent = serverComminicate.show;
							serverComminicate.show = false;
						}

						eventConfirmDialog.show(titles, descs, OnPushErrDialog);
						while( isErrorDialogOpen == true )
						{
							yield return null;
						}

						serverComminicate = Gui.SingletonBase<GUI_ServerCommunicate>.Instance;
						if (serverComminicate != null)
						{
							serverComminicate.show = isOldComEvent;
						}
						GUI_UserActionEventSetting.SetUseAction(isEnableUserAction, null);

						// Here RETURN_HOME also leads to the Title scene rather than City.
						if (returnType == RETURN_TITLE || returnType == RETURN_HOME || webResult == WEB_RESULT_VERSION_UP || webResult == WEB_RESULT_DOWNLOAD)
						{
							// ユーザーアクション復元
							if (serverComminicate != null)
							{
								serverComminicate.show = false;
							}
							
							SingletonMonoBehaviour<SoundPlayer>.Instance.StopAllSE(false);
							SingletonMonoBehaviour<SoundPlayer>.Instance.StopBGM();
							
							if (webResult == WEB_RESULT_DOWNLOAD)
							{
								TelretiaStayProc.Instance.plk = true;
								TelretiaStayProc.Instance.ChangeScene(TelretiaStayProc.SceneType.Download, 1, null);
							}
							else
							{
								if (webResult == WEB_RESULT_VERSION_UP)
								{
									// バージョンアップなので強制更新用のURLを開く
									Application.OpenURL(termsUrl);
								}

								TelretiaStayProc.Instance.ChangeScene(TelretiaStayProc.SceneType.Title, 0, null);
							}
							isBackToTitle = true;
						}
						else
						{
							yield return new WaitForSeconds(1.0f);
						}
						
						//////////////////
					}
					else
					{
						//////////////////////
						GameTitle gameTitle = GameObject.FindObjectOfType<GameTitle> ();

						// Last fallback: the title screen's own server error window, given the
						// extra code and FATAL.
						if( gameTitle != null )
						{
							// The title screen dialog is waited on through its own flag, not isErrorDialogOpen.
							gameTitle.ShowServerErrWindow((int)addErrCode, Share.SERVER_CODE.FATAL, gameTitle.ServerErrCallback);
							while( gameTitle.bShowServerErr == true )
							{
								yield return null;
							}
						}
						else
						{
							// isErrorWithoutDialog is raised when no dialog could be shown, and the wait still
							// depends on isErrorDialogOpen being cleared elsewhere.
							isErrorWithoutDialog = true;

							// Logged when no dialog could be found to show the error.
							Debug.Log("ERR NO DIALOG");
							while( isErrorDialogOpen == true )
							{
								yield return null;
							}
						}
						//////////////////////

						yield return new WaitForSeconds(1.0f);
						//////////////////////
					}
				}
			}
		}

		// Reached by every path except maintenance.
		if (novelProp != null && isOldNovelActive)
		{
			novelProp.gameObject.SetActive(true);
		}
	}
}
