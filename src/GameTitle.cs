/*
 * Runs the title scene, from first-launch screens through login to the choice of the next scene.
 * On a normal start it binds handlers to the title UI events, shows the signature, then the terms
 * prompt or the caution screen, then the title screen. When the scene is loaded again
 * (TelretiaStayProc.needSceneInit) it first clears asset bundles, online state, game data and
 * sound, then goes straight to the title screen; if TelretiaStayProc.bStartDownload is set it also
 * simulates a title tap to resume login. The UserLogin coroutine polls Notification, User.Login
 * and Shop one frame at a time, and nextScene then picks the download, prologue or city path from
 * User flags and TutorialStep. Error dialogs set bShowServerErr, and waiting coroutines spin until
 * ServerErrCallback clears it before reloading the Title scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Gui;
using SELDANOR;
using SELDANOR.SelvaTec;
using UnityEngine;

public class GameTitle : MonoBehaviour
{
    // メンバー変数 ---------------------------------------------------
    Gui.Title         title = null;
    /// <summary>
    /// Loading overlay; its show and hide completion callbacks are what UserLogin and
    /// WaitHideLoadProgress wait on before moving to the next phase.
    /// </summary>
    Load                                load                = null;
    /// <summary>
    /// Fade controller; most screen swaps happen inside a fadeout completion callback, so the
    /// change happens while the screen is covered.
    /// </summary>
    GUI_TownB_Fade                      fade                = null;

    bool                                HasRelogined        = true;
    /// <summary>
    /// Instance-local flag set by StartDownloadScene and read by nextScene; unlike
    /// TelretiaStayProc.bStartDownload it does not survive a scene reload.
    /// </summary>
    bool                                bStartDownload      = false;
    /// <summary>
    /// When true, a title tap goes straight to nextScene without running UserLogin.
    /// </summary>
    bool                                bLogined            = false;
    bool                                bError              = false;
    bool                                bRestart            = false;

    /// <summary>
    /// True while an error or alert dialog is open; coroutines yield each frame while it is set,
    /// and ServerErrCallback, passed as the dialog OK handler, clears it.
    /// </summary>
    public bool                         bShowServerErr      = false;

    /// <summary>
    /// Static, so the quit delegate is built once by BackKeySet and reused by every later title
    /// instance.
    /// </summary>
    static System.Action                OnBackKeyCallback   = null;
    // ====================================================

    // Element用の定数
    float FadeTime = 0.15f;
    /// <summary>
    /// Longer fade used when the signature and the title screen first appear, against FadeTime's
    /// 0.15s for other swaps.
    /// </summary>
    float RestartFadeTime = 0.5f;
    // ----------------------------------------

    // ====================================================
    void Awake()
    {
        // Reset on every load, so a download that was started by an earlier title instance is not
        // seen here. Only the copy held in TelretiaStayProc persists.
        bStartDownload = false;
        SingletonMonoBehaviour<TelretiaStayProc>.instance.bHoldProgress = false;
        HasRelogined = true;
    }

    /// <summary>
    /// A coroutine so it can wait before building the UI on a reload and wait for asset unloading
    /// and sound setup before showing the title.
    /// </summary>
    IEnumerator Start()
    {
        fade = Gui.SingletonBase<GUI_TownB_Fade>.Instance;

        // needSceneInit is set true at the end of every Start, so only a later load of this scene
        // takes the half-second wait and the teardown path below.
        if (TelretiaStayProc.needSceneInit)
        {
            yield return new WaitForSeconds(0.5f);
        }

        Root root = Root.Instance;
        // setupTitle runs before the Gui.Title and Load singletons are fetched below.
        root.setupTitle();

        title = SingletonMonoBehaviour<Gui.Title>.instance;
        load = Gui.SingletonBase<Gui.Load>.Instance;

        // Handlers are bound only when no download resume is pending; in the resume case
        // Title_onTappedTitle is called directly at the end instead.
        if (!SingletonMonoBehaviour<TelretiaStayProc>.instance.bStartDownload)
        {
            title.confirmAgree.onTappedBtAgree += this.ConfirmAgree_onTappedBtAgree;
            title.confirmAgree.onTappedBtAgreement += this.ConfirmAgree_onTappedBtAgreement;
            title.agreement.onTappedBtClose += this.Agreement_onTappedBtClose;
            title.caution.onSkip += this.Coution_onSkip;
            title.title.onTappedTitle += this.Title_onTappedTitle;
            title.title.onTappedBtDataRepair += this.Title_onTappedBtDataRepair;
            title.selectPlay.onTappedBtNewGame += this.SelectPlay_onTappedBtNewGame;
            title.selectPlay.onTappedBtContinue += this.SelectPlay_onTappedBtContinue;
            title.widget.onTappedBtLogin += this.ConfirmLoginBridge_onTappedBtLogin;
            title.widget.onTappedBtBack += this.ConfirmLoginBridge_onTappedBtBack;
            title.newVersion.onTappedBtUpdate += this.ConfirmVersionUp;

            // Don't exec this process in TelretiaStayProc Load .
            if (!TelretiaStayProc.needSceneInit)
            {
                // First-launch sequence: the screen is snapped to black, faded in over 0.5s with
                // the signature, held for 2s, then faded out before the next screen is chosen.
                title.signature.show(true);
                fade.fadeout(0, null);
                fade.fadeIn(RestartFadeTime, () =>
                {
                    fade.delayFadeOut(2, FadeTime, Color.black, () =>
                    {
                        title.signature.hide();
                        // GetInt returns 0 when the key is missing, so a fresh install gets the
                        // terms prompt; ConfirmAgree_onTappedBtAgree stores 1 so later launches go
                        // to the caution screen.
                        int Result = PlayerPrefs.GetInt("Terms");

                        if (Result == 0)
                            title.confirmAgree.show(TelretiaOnlineProc.bTermsUpdated);
                        else
                            title.caution.show();

                        // Reveals whichever screen was chosen above.
                        fade.fadeIn(FadeTime, null);
                    });
                });
            }
        }

        // Teardown for a reloaded title: objects and assets are removed for both the false and the
        // true flag, then online state and shared game data are reset.
        if (TelretiaStayProc.needSceneInit)
        {
            // ギミック用人物モデルなど削除
            SingletonMonoBehaviour<TelretiaAssetBundle>.instance.RemoveObjAll(false);
            SingletonMonoBehaviour<TelretiaAssetBundle>.instance.RemoveObjAll(true);

            TelretiaAssetBundle.RemoveAllAssets(false);
            TelretiaAssetBundle.RemoveAllAssets(true);

            if (TelretiaOnlineProc.IsEnabled()) // pass TelretiaStayProc.Awake()
            {
                HasRelogined = true;
                TelretiaOnlineProc.InitStates();
            }

            if (GameDataHolder.IsInstanced())
            {
                GameDataHolder.Instance.RemoveShareInstances();
                GameDataHolder.Instance.RestartInit();

                GameObject GameDataObject = GameObject.Find("GameData");
                if (GameDataObject != null)
                {
                    // The second argument also permits destroying assets, so the whole GameData
                    // object is gone before unused assets are unloaded.
                    GameObject.DestroyImmediate(GameDataObject, true);
                }
            }

            // Waits for the unload to finish before the sound player is recreated or swapped.
            yield return Resources.UnloadUnusedAssets();

            // サウンド管理破棄
            if (0 == SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep)
            {
                // first boot
                GameObject.Instantiate(TelretiaAssetBundle.Load("Sound/SoundPlayerPrefabTitle"));
            }
            else
            {
                // With a nonzero TutorialStep the existing sound player is switched through
                // TelretiaStayProc rather than a title prefab being created.
                yield return StartCoroutine(SingletonMonoBehaviour<TelretiaStayProc>.instance.SoundPlayerChangeCo(false));
            }

            // フェードだけ切る
            fade.fadeout(0, null);
            // Goes straight to the title screen, skipping the signature, terms and caution
            // screens.
            Coution_onSkip();
        }
        // Set after both branches, so any later load of this scene is treated as a reload.
        TelretiaStayProc.needSceneInit = true;

        // Resume path after a download: title BGM is set up, the screen is shown at once and a
        // title tap is simulated.
        if (SingletonMonoBehaviour<TelretiaStayProc>.instance.bStartDownload)
        {
            SingletonMonoBehaviour<SoundPlayer>.instance.Init(SoundPlayer.VOLUME_TYPE.CITY, false);
            SingletonMonoBehaviour<SoundPlayer>.instance.PlayBGM("BGM_002", true);

            fade.fadeIn(0, null);

            Title_onTappedTitle();
            // Cleared only after Title_onTappedTitle, because that method reads this flag to send
            // a user without a UUID straight to login.
            SingletonMonoBehaviour<TelretiaStayProc>.instance.bStartDownload = false;
        }
    }//Start()

	// ------------------------------------------------------------
    void OnDestroy()
    {
        // Fetched again because the field is assigned only after Start's first wait and may still
        // be null if the object is destroyed earlier.
        title = SingletonMonoBehaviour<Gui.Title>.instance;

        if (title == null)
            return;

        // Removing a handler that was never added leaves a C# event unchanged, so this runs even
        // when Start skipped the binding.
        title.confirmAgree.onTappedBtAgree -= this.ConfirmAgree_onTappedBtAgree;
        title.confirmAgree.onTappedBtAgreement -= this.ConfirmAgree_onTappedBtAgreement;
        title.agreement.onTappedBtClose -= this.Agreement_onTappedBtClose;
        title.caution.onSkip -= this.Coution_onSkip;
        title.title.onTappedTitle -= this.Title_onTappedTitle;
        title.title.onTappedBtDataRepair -= this.Title_onTappedBtDataRepair;
        title.selectPlay.onTappedBtNewGame -= this.SelectPlay_onTappedBtNewGame;
        title.selectPlay.onTappedBtContinue -= this.SelectPlay_onTappedBtContinue;
        title.widget.onTappedBtLogin -= this.ConfirmLoginBridge_onTappedBtLogin;
        title.widget.onTappedBtBack -= this.ConfirmLoginBridge_onTappedBtBack;
        title.newVersion.onTappedBtUpdate -= this.ConfirmVersionUp;
    }

    void Update()
    {
    }

    //----------------------------------
    //ボタン関連のコールバック
    //----------------------------------
    void ConfirmAgree_onTappedBtAgreement()
    {
        title.confirmAgree.hide();
        // Closing the agreement view through Agreement_onTappedBtClose brings the prompt back.
        title.agreement.show("TermsOfUse");
    }

    void ConfirmAgree_onTappedBtAgree()
    {
        // The agreement is stored and the prompt swapped for the caution screen only once the
        // screen is black.
        fade.fadeout(FadeTime, Color.black, () =>
        {
            PlayerPrefs.SetInt("Terms", 1);
            PlayerPrefs.Save();
            title.confirmAgree.hide();
            title.caution.show();
            fade.fadeIn(FadeTime, null);
        });
    }

    void Agreement_onTappedBtClose()
    {
        title.agreement.hide();
        // Re-shown with true here, while Start passes TelretiaOnlineProc.bTermsUpdated to the same
        // call.
        title.confirmAgree.show(true);
    }

    /// <summary>
    /// Handler for skipping the caution screen, also called directly on a scene reload; both routes
    /// end on the title screen with BGM_001.
    /// </summary>
    void Coution_onSkip()
    {
        fade.fadeout(FadeTime, Color.black, () =>
        {
            title.caution.hide();

            // A user still at TutorialStep 0 does not get the data repair button.
            if (0 == SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep)
            {
                title.title.hideDataRepairButton();
            }

            title.title.show(true);
            SingletonMonoBehaviour<SoundPlayer>.instance.PlayBGM("BGM_001", true);
            fade.fadeIn(RestartFadeTime, null);

            // Each call pushes a new quit notifier; Title_onTappedTitle and StartDownloadScene
            // clear the stack.
            BackKeySet();
        });
    }

    void Title_onTappedTitle()
    {
        if (SingletonMonoBehaviour<TelretiaStayProc>.instance != null)
        {
            SingletonMonoBehaviour<TelretiaStayProc>.instance.SetOnlineMode();
        }

        // Clears the back-key stack so the quit handler from BackKeySet is not active during
        // login.
        BackObserver.config.Clear();

        title.title.hide();

        // A stored UUID leads to login. Without one, the tutorial step pref and new flags are
        // reset and the player picks new game or continue, unless a download resume is pending.
        if (Save.chkUUID())
        {
            if (bLogined)
            {
                nextScene();
            }
            else
            {
                StartCoroutine("UserLogin");
            }
        }
        else
        {
            PlayerPrefs.SetInt("TutorialStep", 0);
            PlayerPrefs.Save();
            NewFlag.Remove();

            if (SingletonMonoBehaviour<TelretiaStayProc>.instance.bStartDownload)
            {
                StartCoroutine("UserLogin");
            }
            else
            {
                title.selectPlay.show(true);
            }
        }
    }

    void Title_onTappedBtDataRepair()
    {
        // Data repair goes to the download scene with bNext false, so the next title load does not
        // resume login and no overlay wait happens first.
        StartDownloadScene(false);
    }


    void StartDownloadScene(bool bNext = true)
    {
        if (Save.chkUUID())
        {
            // Hands the stored UUID to the web API session before the download scene starts.
            SELDANOR.SelvaTec.WebAPI.ApiSessionUuid = Save.getUUID();
        }

        BackObserver.config.Clear();

        bStartDownload = true;
        HasRelogined = true;

        SingletonMonoBehaviour<TelretiaStayProc>.instance.SetOnlineMode();

        // Persisted flag: true makes the next title Start call Title_onTappedTitle and continue
        // into login.
        SingletonMonoBehaviour<TelretiaStayProc>.instance.bStartDownload = bNext;
        StartCoroutine(StartNormalDownload(1, bNext));
    }

    void SelectPlay_onTappedBtNewGame()
    {
        title.selectPlay.hide();
        // New game logs in directly; UserLogin itself resets notifications and shows the overlay.
        StartCoroutine("UserLogin");
    }

    void SelectPlay_onTappedBtContinue()
    {
        title.selectPlay.hide();
        // Continue opens the account-transfer widget, whose login button runs UserTransfer.
        title.widget.show(true);
    }

    void ConfirmLoginBridge_onTappedBtLogin()
    {
        title.widget.hide();
        StartCoroutine("UserTransfer");
    }

    void ConfirmLoginBridge_onTappedBtBack()
    {
        title.widget.hide();
        // Back from the widget returns to the new game or continue choice.
        title.selectPlay.show(true);
    }


    //----------------------------------
    //通信関連のコルーチン
    //----------------------------------
    IEnumerator UserTransfer()
    {
        // Requests the transfer URL, then polls User once per frame until the request is done.
        User.getUserTransferUrl(this);	//ユーザー引き継ぎURLを取得

        while (true)
        {
            if (User.isDone())
            {
                if (User.isError())
                {
                    // This code re-sends the request; continue skips the frame yield, so the next
                    // loop pass checks isDone right away.
                    if (User.getErrorCode() == 990103)
                    {
                        User.getUserTransferUrl(this);	//ユーザー引き継ぎURLを取得
                        continue;
                    }
                    else
                    {
                        ShowServerErrWindow(User.getErrorCode(), Share.SERVER_CODE.FATAL, ServerErrCallback);
                    }

                    // Waits for the player to close the fatal dialog, then hides the overlay and
                    // reloads the Title scene.
                    while (bShowServerErr)
                    {
                        yield return null;
                    }

                    yield return StartCoroutine(WaitHideLoadProgress());
                    SingletonMonoBehaviour<TelretiaStayProc>.instance.ChangeScene(TelretiaStayProc.SceneType.Title);
                    yield break;
                }
                else
                {
                    // ブラウザを開いて
                    Save.setKV("UserTransfer", "1");

                    Application.OpenURL(User.getResponse());

                    // バックキーの再設定
                    BackKeySet();
                    // The title screen is shown again so the player can tap it after returning
                    // from the browser.
                    title.title.show(true);

                    yield break;
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Runs four phases in order: notification reset, login overlay animation, User.Login and
    /// in-app purchase setup. Any fatal error waits for the dialog and reloads Title; full success
    /// ends in nextScene.
    /// </summary>
    IEnumerator UserLogin()
    {
        // 通知情報リセット処理
        Notification.Init(this);
        while (true)
        {
            if (Notification.isDone())
            {
                if (Notification.isError())
                {
                    ShowServerErrWindow(Notification.getErrorCode(), Share.SERVER_CODE.FATAL, ServerErrCallback);

                    while (bShowServerErr)
                    {
                        yield return null;
                    }

                    // No overlay hide here because load.show has not been called yet at this
                    // phase.
                    SingletonMonoBehaviour<TelretiaStayProc>.instance.ChangeScene(TelretiaStayProc.SceneType.Title);
                    yield break;
                }
                else
                {
                    break;
                }

            }

            yield return null;
        }


        //----------------------------------------
        //表示
        //----------------------------------------
        var bConfirm = false;
        // The completion callback fires when the overlay animation ends, and login is not
        // attempted before that.
        load.show(Gui.LOAD_TYPE.LOGIN, () =>
        {
            bConfirm = true;
        });

        while (true)
        {
            if (bConfirm)		//アニメ終了
                break;
            yield return null;
        }

        //----------------------------------------
        //ログインを試行する
        //----------------------------------------

        User.Login(this);

        while (true)
        {
            if (User.isDone() == true)
            {
                if (User.isError() == true)
                {
                    // Every error branch hides the overlay first so the dialog is not covered.
                    yield return StartCoroutine(WaitHideLoadProgress());

                    // For 110502 the message depends on a pending transfer, and the key is cleared
                    // so that message appears once.
                    if (User.getErrorCode() == 110502)
                    {
                        bShowServerErr = true;

                        if (Save.chkKV("UserTransfer"))
                        {
                            Save.clrKV("UserTransfer");
                            ShowAlertWindow("ログインエラー", "データの引き継ぎが完了しておりません。\n「LANRITIX BRIDGE」に\n登録済の方は「続きから」を選択し\nデータの引き継ぎを完了してください。",
                                ServerErrCallback);
                        }
                        else
                        {
                            ShowAlertWindow("ログインエラー", "ユーザー認証に失敗しました。\n「LANRITIX BRIDGE」に\n登録済の方はデータの引き継ぎを行ってください。\n未登録の方ははじめからプレイしてください。",
                                ServerErrCallback);
                        }
                    }
                    else if (User.getErrorCode() == 110403 || User.getErrorCode() == 110503)
                    {
                        bShowServerErr = true;
                        StringBuilder builder = new StringBuilder();
                        builder.AppendLine("データが破損しています。\n再インストールを行ってください。");
                        builder.AppendFormat("エラーコード：{0}", User.getErrorCode());

                        ShowAlertWindow("ログインエラー", builder.ToString(),
                            ServerErrCallback);
                    }
                    else if (User.getErrorCode() == 990103)
                    {
                        // This code retries the login; continue skips the dialog wait below.
                        User.Login(this);
                        continue;
                    }
                    else
                    {
                        ShowServerErrWindow(User.getErrorCode(), Share.SERVER_CODE.FATAL, ServerErrCallback);
                    }
                }
                else
                {
                    // Successful login after a transfer raises TutorialStep to at least 9, e.g. 4
                    // becomes 9 and 12 stays 12.
                    if (Save.chkKV("UserTransfer"))
                    {
                        Save.clrKV("UserTransfer");
                        if (SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep < 9)
                        {
                            SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep = 9;
                        }
                    }

                    // アプリ内課金初期化
                    Shop.initPurchase(this, "YOUR_LICENSE_PUBLIC_KEY");

                    // Leaves the login loop for the purchase phase; the dialog wait below is
                    // reached only from error branches.
                    break; // 正常
                }

                while (bShowServerErr)
                {
                    yield return null;
                }

                SingletonMonoBehaviour<TelretiaStayProc>.instance.ChangeScene(TelretiaStayProc.SceneType.Title);
                yield break;
            }

            yield return null;
        }

        while (true)
        {
            if (Shop.isDone())
            {
                if (Shop.isError())
                {
                    // Code 200002 shows a specific alert that sets bShowServerErr itself, since
                    // ShowAlertWindow does not set it.
                    if (Shop.getErrorCode() == 200002)
                    {
                        yield return StartCoroutine(WaitHideLoadProgress());
                        Debug.Log("error:200002");
                        bShowServerErr = true;
                        ShowAlertWindow("Googleアカウントの確認", "Googleアカウントを設定していないため\n起動できません", ServerErrCallback);
                    }
                    else if (Shop.getErrorCode() == 200101)
                    {
                        break; // ペンディングは致命的なエラーにしない
                    }
                    else
                    {
                        // Other shop errors go through the common server-error dialog after the
                        // overlay is hidden.
                        yield return StartCoroutine(WaitHideLoadProgress());
                        ShowServerErrWindow(Shop.getErrorCode(), Share.SERVER_CODE.FATAL, ServerErrCallback);
                    }
                }
                else
                {
                    break; // 正常
                }

                while (bShowServerErr)
                {
                    yield return null;
                }

                SingletonMonoBehaviour<TelretiaStayProc>.instance.ChangeScene(TelretiaStayProc.SceneType.Title);
                yield break;
            }

            yield return null;
        }

        // 次へ進む
        nextScene();

    }//UserLogin()

	// ------------------------------------------------------------
    IEnumerator WaitHideLoadProgress()
    {
        // Hides the loading overlay and yields every frame until its hide callback has run.
        bool bHide = false;
        load.hide(() =>
        {
            bHide = true;
        });

        while (!bHide)
        {
            yield return null;
        }
    }

	// ==============================================================================================
	// ２回目ダウンロード処理		「時の回廊」以下処理

    /// <summary>
    /// ２回目ダウンロード処理開始
    /// </summary>
    IEnumerator Continue2ndDownload()
    {
        // 初期アセットバンドルロード開始

        yield return StartCoroutine(SingletonMonoBehaviour<TelretiaStayProc>.instance.LoadGameDataAsset());

        // 初期アセットバンドルオフラインロード開始（セカンドダウンロード中にオフライン処理をロードしておく）
        yield return StartCoroutine(SingletonMonoBehaviour<TelretiaStayProc>.instance.SoundPlayerChangeCo(true, false));

        // 待ち
        yield return StartCoroutine(WaitHideLoadProgress());

        // 処理スキップ
        SingletonMonoBehaviour<TelretiaStayProc>.instance.ChangeScene(TelretiaStayProc.SceneType.Download);
    }


    /// <summary>
    /// ２回目ダウンロード処理なしのゲーム開始(オフラインからダウンロードに行った場合に利用)
    /// </summary>
    IEnumerator ContinueGameStart()
    {
        // 初期アセットバンドルロード開始
        yield return StartCoroutine(SingletonMonoBehaviour<TelretiaStayProc>.instance.LoadGameDataAsset());

        // 初期アセットバンドルオフラインロード開始（市街へ移動するなど重い処理を前もってロードしておく）
        yield return StartCoroutine(SingletonMonoBehaviour<TelretiaStayProc>.instance.SoundPlayerChangeCo(true, false));

        // 待ち
        yield return StartCoroutine(WaitHideLoadProgress());

        // ゲーム開始(初アクセスと同じ流れに持って行く)
        Root.Instance.destroyPrefab<Gui.Title>();
        // Title UI is destroyed first, then the game moves on to the City scene.
        SingletonMonoBehaviour<TelretiaStayProc>.instance.ChangeScene(TelretiaStayProc.SceneType.City);
    }

    /// <summary>
    /// サポートへのコールバック
    /// </summary>
    void SetSuppotCallback(Share.SERVER_EXPLORE_CODE code, Share.SERVER_CODE errorCode)
    {
        // Any nonzero error code marks bError; bRestart is cleared in either case.
        if (errorCode != 0)
        {
            bError = true;
        }

        bRestart = false;
    }

    /// <summary>
    /// 登場シーンの開始
    /// </summary>
    IEnumerator PrologueStart()
    {
        // 仮ユーザー名開始

        SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep = 0;    // 初回はダウンロードを挟まない
        // TutorialStep is forced to 0 before the game data assets load.
        yield return StartCoroutine(SingletonMonoBehaviour<TelretiaStayProc>.instance.LoadGameDataAsset());

        // Set before the sound swap: bDlLv2 true and standalone shared data.
        SingletonMonoBehaviour<TelretiaStayProc>.instance.bDlLv2 = true;
        GameDataHolder.Instance.SetupStandaloneShareData();

        // 初期アセットバンドルオフラインロード開始
        yield return StartCoroutine(SingletonMonoBehaviour<TelretiaStayProc>.instance.SoundPlayerChangeCo(true,false));

        // 待ち
        yield return StartCoroutine(WaitHideLoadProgress());

        // プロローグシーンへ移行
        Root.Instance.destroyPrefab<Gui.Title>();
        // Title UI is destroyed before moving to the prologue.
        SingletonMonoBehaviour<TelretiaStayProc>.instance.ChangeScene(TelretiaStayProc.SceneType.Prologue);
    }

	// --------------------------------------------------------------
    /// <summary>
	/// ダウンロードシーンへ移行する。
    /// </summary>
    /// <param name="state"></param>
    IEnumerator StartNormalDownload(int state, bool next = true)
    {
        // Waits for the overlay only when one was shown; StartDownloadScene(false) passes false
        // because it is called from the title screen.
        if (next)
        {
            yield return StartCoroutine(WaitHideLoadProgress());
        }

        // state is forwarded to the download scene; nextScene passes 0 for most paths and 1 when a
        // user already set up needs files.
        SingletonMonoBehaviour<TelretiaStayProc>.instance.ChangeScene(TelretiaStayProc.SceneType.Download,state);
    }


	// --------------------------------------
    void ShowAlertWindow(string title, string message, System.Action onTapOK = null)
    {
        // Shows the shared basic alert; the caller sets bShowServerErr when it wants to wait on
        // it.
        Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.show(title, message, onTapOK);
    }

    /// <summary>
    /// Sets bShowServerErr first, then checks WebAPI.getResult before errCode: 2 opens the
    /// new-version panel, 3 and 1 go to TelretiaOnlineProc.ShareErrorDialog, and only then is
    /// errCode itself examined.
    /// </summary>
    public void ShowServerErrWindow(int errCode, Share.SERVER_CODE CommonCode, System.Action onTapOK = null)
    {
        bShowServerErr = true;

        int APIResult = WebAPI.getResult();

        if (APIResult == 2)
        {
            title.newVersion.gameObject.SetActive(true);
        }
        else if (APIResult == 3)
        {
            StartCoroutine(TelretiaOnlineProc.ShareErrorDialog(990111, Share.SERVER_CODE.PROC_ERROR));
        }
        else if (APIResult == 1)
        {
            StartCoroutine(TelretiaOnlineProc.ShareErrorDialog(990104, Share.SERVER_CODE.MAINTENANCE_ERROR, 1));
        }
        else if (errCode == 990106)
        {
            StartCoroutine(TelretiaOnlineProc.ShareErrorDialog(990106, Share.SERVER_CODE.MAINTENANCE_ERROR, 1));
        }
        else
        {
            // A web API failure with no error code and no detail but a non-empty message is shown
            // as common error 2.
            if (WebAPI.getErrorCode() == 0 && WebAPI.isError() && WebAPI.ErrorDetail == null && WebAPI.ResponseMessage != string.Empty)
            {
                errCode = 2;
            }

            // This code gets its own account-stop dialog with the code appended, instead of the
            // common server error text.
            if (errCode == 990108)
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("このアカウントは\n現在、サービスの提供停止となっております。\nご不明な点がある場合は\nサポートセンターまでお問い合わせください。");
                builder.AppendFormat("エラーコード：{0}", errCode);
                ShowAlertWindow("サービス停止中", builder.ToString(), onTapOK);
            }
            else
            {
                GUI_TownB_AlertBasic alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
                alert.showServerCommonError(errCode, CommonCode, onTapOK);
            }
        }
    }// ShowServerErrWindow
    
    /// <summary>
    /// OK handler passed to every dialog that UserLogin and UserTransfer wait on.
    /// </summary>
    public void ServerErrCallback()
    {
        bShowServerErr = false;
    }

    /// <summary>
    /// Button handler on the new-version panel: result 2 reloads Title and opens the store page,
    /// result 3 reloads Download, and any other result does nothing.
    /// </summary>
    void ConfirmVersionUp()
    {
        int APIResult = WebAPI.getResult();

        if (APIResult == 2)
        {
            SingletonMonoBehaviour<TelretiaStayProc>.instance.ChangeScene(TelretiaStayProc.SceneType.Title);
            Application.OpenURL(TelretiaOnlineProc.storeUrl);

        }
        else if(APIResult == 3)
        {
            SingletonMonoBehaviour<TelretiaStayProc>.instance.ChangeScene(TelretiaStayProc.SceneType.Download);
        }
    }

    /// <summary>
    /// Copies User flags into TelretiaOnlineProc and then picks the next scene. The conditions
    /// below use assignment, so each flag is stored and tested in one step.
    /// </summary>
    void nextScene()
    {
        // 引き継ぎ登録済みならフラグを立てる
        if (User.isBRIDGEReg()) { TelretiaOnlineProc.bLoginBridge = true; }

        // ローカルユーザー名の設定
        if (TelretiaOnlineProc.bSetUserName = User.isSetUserName())
        {
            TelretiaOnlineProc.myName = User.UserName();
        }

        //ガチャ
        if (TelretiaOnlineProc.bTurnGacha = User.isTurnGacha())
        {
            TelretiaOnlineProc.Gacha_SelectNo = User.GachaTroopsNo();
        }

        // 故郷設定
        if (TelretiaOnlineProc.bSetHomeTown = User.isSetHomeTownAre())
        {
        }

        // 居住地設定
        if (TelretiaOnlineProc.bSetLivingArea = User.isSetLivingArea())
        {
        }

        // ホーム壁紙ギミック開放フラグ条件
        TelretiaOnlineProc.bMakeUserInit = User.isMakeUserInit();
        // Mirrors bSetUserName as set just above.
        TelretiaOnlineProc.isUserExist = TelretiaOnlineProc.bSetUserName;
        // Initialised users are lifted to at least step 9 before the file check below.
        if (TelretiaOnlineProc.bMakeUserInit && SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep < 9)
        {
            // ギミック開放中ならセカンドロード強制
            SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep = 9;
        }

        // A nonzero file check re-downloads for users past step 8 or already initialised, with
        // bNext true so the title resumes login afterwards.
        if (TelretiaOnlineProc.Download_CheckFile() != 0)
        {
            if (SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep > 8 || TelretiaOnlineProc.bMakeUserInit)   // ステート１はありえない:故郷選択中はあり得る
            {
                // ファイル再ダウンロード
                StartDownloadScene(true);
                return;
            }
        }

        // Gacha done but setup not finished: step is raised to at least 3. Exactly 8 runs the
        // second download, any other step goes to download state 0; e.g. step 1 becomes 3 and goes
        // to StartNormalDownload(0).
        if (User.isTurnGacha() && !User.isMakeUserInit()) // ユーザー名、故郷のダイアログ表示中
        {
            if (SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep < 3)
            {
                SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep = 3;
                SingletonMonoBehaviour<TelretiaStayProc>.instance.bDlLv2 = true;
            }

            if (SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep == 8)
            {
                StartCoroutine(Continue2ndDownload());  // ２回目ダウンロード処理を行う
            }
            else
            {
                StartCoroutine(StartNormalDownload(0));
            }
        }
        else if (User.isMakeUserInit())	// ユーザー名、故郷の設定済み、登場キャラ選択中
        {
            // Setup finished: step at least 9 and bDlLv2 off, then download state 1 if this
            // instance started a download, otherwise straight to the city via ContinueGameStart.
            if (SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep < 9)
            {
                SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep = 9;
            }

            SingletonMonoBehaviour<TelretiaStayProc>.instance.bDlLv2 = false;
            if (bStartDownload)
            {
                StartCoroutine(StartNormalDownload(1));
            }
            else
            {
                StartCoroutine(ContinueGameStart());
            }
        }
        else if (User.isTurnGacha() == false && User.isSetUserName() == false)	// ユーザー名、故郷初期設定中
        {
            // プロローグ内臨時ユーザー名なのでここでフォーカスが当たっても気にしない

            if (SingletonMonoBehaviour<TelretiaStayProc>.instance.TutorialStep > 0)
            {
                // A nonzero step while name and gacha are unset goes to the prologue, which resets
                // the step to 0.
                StartCoroutine(PrologueStart());
            }
            else
            {
                // At step 0 the user is sent to download state 0 first.
                StartCoroutine(StartNormalDownload(0));
            }
        }
        else
        {
            // Any other flag combination also goes to download state 0.
            StartCoroutine(StartNormalDownload(0));
        }
    }// nextScene


    // ------------------------------------
    void BackKeySet()
    {
        // The quit delegate is built only on first use and kept in the static field.
        if (OnBackKeyCallback == null)
        {
            OnBackKeyCallback = () =>
            {
                Application.Quit();
            };
        }

        // A new notifier is pushed on each call, so repeated calls stack several quit entries
        // until the stack is cleared.
        BackNotifier back = new BackNotifier(OnBackKeyCallback, false);	// ゲーム終了確認
        BackObserver.config.Push(back);
    }

}// GameTitle
