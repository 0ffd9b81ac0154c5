/*
 * Drives the raid event screen. Assigning raidInfoData shows the info view for the raid mode,
 * enables the sortie and challenge controls only for active statuses, and shows the end-of-event
 * HTML panel during the afterglow period. The button handlers and home footer interrupts go
 * through checkTermEvent. It proceeds at once when the held data reports isHolding. Otherwise it
 * asks the server, stores the fresh data, and runs either the normal or the afterglow
 * continuation, or returns home when the boss info is missing. A sortie also needs a VS medal, and
 * a purchase is offered when none are held.
 */
using System.Collections;
using System.Text;
using UnityEngine;

namespace Gui
{
    [PrefabPath("GUI/Raid/Raid")]
    public partial class Raid : SingletonBase<Raid>
    {

        //=================================================================
        // サブクラス
        //=================================================================

        [System.Serializable]
        public partial class RankFontInfo
        {
            /// <summary>
            /// Set in the Inspector and exposed only through read-only properties, so callers can
            /// read a ranking style but not change it; the colour is white unless overridden.
            /// </summary>
            [SerializeField]
            UIFont _font;
            [SerializeField]
            int _maxLen;
            [SerializeField]
            Color _color = Color.white;

            public UIFont font { get { return _font; } }
            public Color color { get { return _color; } }
            public int maxLen { get { return _maxLen; } }
        }


        //=================================================================
        // メンバ変数
        //=================================================================

        [SerializeField]
        private UIAtlas _maskAtlas;

        /// <summary>
        /// Two alternative info views: the raidInfoData setter activates _raidA_info for NORMAL
        /// mode and _raidInfo for RAID mode, and the raidInfo property returns the one that matches
        /// the mode.
        /// </summary>
        [SerializeField]
        RaidA_Info _raidA_info;
        [SerializeField]
        RaidInfo _raidInfo;

        [SerializeField, Header("ボタン")]
        UIButton _closeButton;
        [SerializeField]
        UIButton _raidRewordButton;
        [SerializeField]
        UIButton _raidRankingButton;
        [SerializeField]
        UIButton _challengeButton;
        [SerializeField]
        UIButton _sortieButton;

        [SerializeField]
        RaidEventEndView _raidEventEndView;
        /// <summary>
        /// Its _isEnableArea follows the same sortie condition as the two buttons, so all three are
        /// switched together.
        /// </summary>
        [SerializeField]
        RaidObserveVsMedal _raidOsserveVsMadal;

        /// <summary>
        /// Six ranking font styles, exposed unchanged through the properties below.
        /// </summary>
        [SerializeField, Header("ランキングのフォント情報")]
        RankFontInfo _rankingFontInfo;
        [SerializeField]
        RankFontInfo _rankingTopFontInfo;
        [SerializeField]
        RankFontInfo _rankingBottomFontInfo;
        [SerializeField]
        RankFontInfo _rankRankingFontInfo;
        [SerializeField]
        RankFontInfo _rankRankingTopFontInfo;
        [SerializeField]
        RankFontInfo _rankRankingBottomFontInfo;

        /// <summary>
        /// Current raid data; checkTermEvent replaces it with data fetched from the server whenever
        /// the held data is not holding.
        /// </summary>
        Share.RaidInfoData _raidInfoData;
        /// <summary>
        /// Built once in Awake, pushed onto BackObserver in OnEnable and popped in OnDisable, so it
        /// receives back presses only while the screen is visible.
        /// </summary>
        BackNotifier _backNotifier;
        /// <summary>
        /// Filled lazily by confirmSortie and reused afterwards.
        /// </summary>
        ConfirmSortieRaid _confirmSortieRaid;
        bool _isAvailableSortie = false;

        #region properies
        //--------------------------------------------------------
        public Share.RaidInfoData raidInfoData
        {
            get { return _raidInfoData; }
            set
            {
                // Every view update below reads the new value, so the field has to be stored
                // first.
                _raidInfoData = value;

                // 通常と討伐のviewを、有効／無効にする
                _raidA_info.gameObject.SetActive(_raidInfoData.RaidMode == Share.RAID_MODE.NORMAL);
                _raidInfo.gameObject.SetActive(_raidInfoData.RaidMode == Share.RAID_MODE.RAID);

                // Sortie is allowed for any status except NONE, DEFEATED and FAILED. For example,
                // DEFEATED gives false and greys out both buttons.
                var canSortie = raidInfoData.Status != Share.RAID_STATUS.NONE &&
                                raidInfoData.Status != Share.RAID_STATUS.DEFEATED &&
                                raidInfoData.Status != Share.RAID_STATUS.FAILED;

                _sortieButton.GetComponent<GUI_BasicButtonAnimation>().isEnabled = canSortie;
                _challengeButton.GetComponent<GUI_BasicButtonAnimation>().isEnabled = canSortie;
                _raidOsserveVsMadal._isEnableArea = canSortie;

                // Recomputed on every assignment because the afterglow state and end URL come from
                // the data just stored.
                refreshHtmlWindowVisible();

            }
        }
        //--------------------------------------------------------
        public RaidInfo raidInfo
        {
            get
            {
                // Any mode other than NORMAL returns _raidInfo, so callers always get one of the
                // two views.
                if (_raidInfoData.RaidMode == Share.RAID_MODE.NORMAL)
                {
                    return _raidA_info;
                }                
                else
                {
                    return _raidInfo;
                }
            }
        }
        //--------------------------------------------------------
        public RankFontInfo rankingFontInfo { get { return _rankingFontInfo; } }
        //--------------------------------------------------------
        public RankFontInfo rankingTopFontInfo { get { return _rankingTopFontInfo; } }
        //--------------------------------------------------------
        public RankFontInfo rankingBottomFontInfo { get { return _rankingBottomFontInfo; } }
        //--------------------------------------------------------
        public RankFontInfo rankRankingFontInfo { get { return _rankRankingFontInfo; } }
        //--------------------------------------------------------
        public RankFontInfo rankRankingTopFontInfo { get { return _rankRankingTopFontInfo; } }
        //--------------------------------------------------------
        public RankFontInfo rankRankingBottomFontInfo { get { return _rankRankingBottomFontInfo; } }
        //--------------------------------------------------------
        public ConfirmSortieRaid confirmSortie
        {
            get
            {
                // Reuses an existing ConfirmSortieRaid instance when there is one and creates one
                // only when none exists; either way the result is cached for later calls.
                if (_confirmSortieRaid == null)
                {
                    var inst = ConfirmSortieRaid.Instance;
                    if (inst == null)
                    {
                        // No instance exists yet, so one is built from its prefab through Root.
                        inst = Root.Instance.setupPrefab<ConfirmSortieRaid>();
                    }

                    _confirmSortieRaid = inst;
                }
                return _confirmSortieRaid;
            }
        }
        //--------------------------------------------------------
        public bool isAvailableSortie
        {
            get { return _isAvailableSortie; }
            private set { _isAvailableSortie = value; }
        }
        //--------------------------------------------------------
        public bool isActiveEventEndRect
        {
            // True while refreshHtmlWindowVisible has the end-of-event HTML panel active.
            get { return _raidEventEndView.gameObject.activeSelf; }
        }
        #endregion

        #region public method
        //--------------------------------------------------------
        public void show( bool flag = true)
        {
            // ロビー退避
            SingletonBase<Home>._Sgl.footerView.menuView.gameObject.SetActive( !flag);
            // The lobby menu and top-bar view are hidden while the raid screen is shown, and
            // show(false) brings them back, so the two states always mirror each other.
            SingletonBase<Home>._Sgl.topBarView.ctaView.gameObject.SetActive( !flag);

            // 表示
            gameObject.SetActive( flag);
        }
        //--------------------------------------------------------
        /// <summary>
        /// 戻るピボット処理
        /// </summary>
        public void hide()
        {
            // Restores the lobby elements as well as hiding this screen.
            show( false);
        }
        //--------------------------------------------------------
        /// <summary>
        /// ホームまで遷移する処理
        /// </summary>
        public void backHome( System.Action aftFunc = null)
        {
            // Tells the player the event period is over, then fades out, closes this screen and
            // returns home.
            var confirm = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;

            var sb = new StringBuilder();

            // The icon menu is closed before the alert opens; nothing here reopens it.
            SingletonBase<Home>._Sgl.topBarView.menuView.iconMenu.hide();

            sb.AppendLine("討伐イベントは終了しました。");
            sb.AppendLine("たくさんのご参加ありがとうございました！");
            sb.AppendLine(string.Empty);
            sb.Append("ホームへ戻ります。");

            confirm.OnOkCloseDisable = false;
            confirm.show("開催期間外です", sb.ToString(), () =>
            {
                var fade = GUI_TownB_Fade.Instance;
                // Everything after OK happens inside a 0.5 s fade-out, so hiding the dialog and
                // this screen and running aftFunc all take place while the screen is dark; the
                // fade-in comes last.
                fade.fadeout(0.5f, () =>
                {
                    confirm.hide();
                    this.hide();
                    // aftFunc is optional; checkTermEvent passes its pivot action here, and
                    // callers in this class pass null.
                    if (aftFunc != null)
                    {
                        aftFunc();
                    }
                    fade.fadeIn(0.5f);
                });
            });

        }
        //--------------------------------------------------------
        /// <summary>
        /// 対象の画面に遷移してよいか確認し、
        /// OKだった場合はactionを実行する。
        /// OKではなかった場合pivotに遷移する
        /// </summary>
        public void checkTermEvent( System.Action action, System.Action aftHomeAction, System.Action pivotAction)
        {
            // Copies the callbacks into locals that the server callback captures.
            System.Action pivotFunc = pivotAction;
            System.Action homeUpdateFunc = aftHomeAction;
            System.Action doneFunc = action;

            // 現在のイベント情報を保持していたら先に進める
            // 指定Raid参加中かも確認する
            if (raidInfoData.isHolding())
            {
                // When the held data already reports the event as holding, there is no server
                // round-trip and the action runs synchronously.
                doneFunc();
                return;
            }

            // 開催できるかどうかチェックをして、次の遷移を決める
            GUI_ServerCommunicate.Instance.show = true;
            // The communication indicator stays visible until the server replies. The callback
            // parameter raidInfoData hides the property of the same name inside the lambda.
            ShareRaid.Instance.GetRaidInfoAsync( (raidInfoData, serverRaidCode, serverCode) =>
            {
                GUI_ServerCommunicate.Instance.show = false;

                // 指定の開催期間外
                if ( serverRaidCode == Share.SERVER_RAID_CODE.BOSSINFO_NOT_FOUND )
                {
                    // The boss info is missing, which is treated as being outside the event
                    // period, so the player is sent home and the pivot action runs during the
                    // fade.
                    backHome( pivotFunc);
                    return;
                }

                // 通常の通信エラー
                if (serverRaidCode != Share.SERVER_RAID_CODE.OK || serverCode != Share.SERVER_CODE.OK)
                {
                    var basic = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                    // Any other failure shows the shared server error; no callback runs and the
                    // stored data stays unchanged.
                    basic.showServerCommonError((int)serverRaidCode, serverCode, null);
                    return;
                }

                // 取得データの保持
                this.raidInfoData = raidInfoData;
                // raidInfo is read after the setter has run, so the view refreshed is the one that
                // matches the new data's mode.
                this.raidInfo.refresh( this.raidInfoData, true);

                // In the afterglow period the caller's afterglow continuation runs instead of the
                // normal action.
                if (raidInfoData.isEventAfterglow())
                {
                    // 期間イベント余韻中
                    homeUpdateFunc();
                }
                else
                {
                    doneFunc();
                }
                return;
            });
        }
        //--------------------------------------------------------
        /// <summary>
        /// 各種アニメーションを通知
        /// </summary>
        public void notifyActiveView()
        {
            // Runs once the screen is idle after it becomes visible, and is run again after the
            // sortie's out-of-period alert.
            if(raidInfoData.isEventAfterglow())
            {
                // During the afterglow the defeated dialog comes first, and its close callback
                // chains either the comeback dialog or the mission-complete animation.
                raidInfo.showDefeatedDialog(() => {
                                                switch (raidInfoData.Status) {
                                                    case Share.RAID_STATUS.COMBACK:	
                                                        raidInfo.showComebackDialog();
                                                        break;
                                                    default:
                                                        raidInfo.missionCompleteAnim();
                                                        break;
                                                }
                                            });
            }
            else
            {
                // Outside the afterglow only the COMBACK status triggers a dialog; every other
                // status shows nothing.
                switch (raidInfoData.Status)
                {
                    case Share.RAID_STATUS.COMBACK:
                        raidInfo.showComebackDialog();
                        break;
                    default:
                        break;
                }                
            }
        }
        #endregion

        #region MonoBehavior実装
        //--------------------------------------------------------
        override protected void Awake()
        {
            // The material download runs as a coroutine, so setupMaterial is called only when the
            // bundle arrives, possibly several frames after Awake returns.
            StartCoroutine(initMaterial());

            base.Awake();

            // The back key sends the BACK_TOWN action and then hides the screen.
            _backNotifier = new BackNotifier(() =>
            {
                ShareAction.Instance.GameAction(Share.ACTION.BACK_TOWN);
                hide();
            }, false);

            // Click listeners are added here, not in OnEnable, because Awake runs once, whereas
            // adding them on each enable would stack duplicate handlers.
            observeEvt();
        }
        //--------------------------------------------------------
        void OnEnable()
        {
            // 戻る通知を受け取る
            BackObserver.config.Push(_backNotifier);

            // 各種表示把握
            raidInfo.show( raidInfoData);
            
            // notifyActiveView is deferred until the condition holds: no fade is busy and no
            // loading screen is shown, with a missing manager counted as idle.
            GUI_Wait.Instance.WaitForCondition(
                                    ()=>{ 
                                            notifyActiveView();
                                        }
                                    , () =>
                                    {
                                        // 条件：フェードアウト中ではない＋
                                        // ローディング中ではない
                                        var fadeMgr = GUI_TownB_Fade.Instance;
                                        var loadMgr = Load.Instance;
                                        return
                                            (fadeMgr == null || fadeMgr.busy == false) &&
                                        (loadMgr == null || loadMgr.IsShow == false);
                                    });

            // ホームを退避
            SingletonBase<Home>._Sgl.footerView.interruptEvt((g) =>
            {
                // The footer's first interrupt opens the jewel shop after the period check, in
                // both the normal and afterglow cases; the pivot action is null, so outside the
                // period the player is only sent home.
                checkTermEvent(() =>
                {
                    var contentMgr = SingletonBase<GUI_TownB_MainContentController>.Instance;
                    contentMgr.OpenShop(Share.SHOP_TYPE.JEWEL);
                }, () =>
                {
                    var contentMgr = SingletonBase<GUI_TownB_MainContentController>.Instance;
                    contentMgr.OpenShop(Share.SHOP_TYPE.JEWEL);
                }, null);
            }, (g) =>
            {
                // TOP画面にアイテム購入で戻ってしまうと、
                // その時点で、raidが討伐終了している現象回避
                checkTermEvent(() =>
                {
                    // Same pattern as above for the stamina shop.
                    var contentMgr = SingletonBase<GUI_TownB_MainContentController>.Instance;
                    contentMgr.OpenShop(Share.SHOP_TYPE.STAMINA);
                }, () =>
                {
                    var contentMgr = SingletonBase<GUI_TownB_MainContentController>.Instance;
                    contentMgr.OpenShop(Share.SHOP_TYPE.STAMINA);
                }, null);
            });
        }
        //--------------------------------------------------------
        void OnDisable()
        {
            // 戻る通知を受け取らない
            BackObserver.config.Pop();

            // ホーム情報を復帰
            SingletonBase<Home>._Sgl.footerView.restoreEvt();
        }
        //--------------------------------------------------------
        void OnDestroy()
        {
            // Clears both textures from the mask atlas material when this screen is destroyed.
            _maskAtlas.spriteMaterial.SetTexture("_MainTex", null);
            _maskAtlas.spriteMaterial.SetTexture("_AlphaTex", null);
        }
        #endregion

        #region private method
        //--------------------------------------------------------
        IEnumerator initMaterial()
        {
            // The bundle URL is the CDN base from Info followed by a fixed content path.
            var uri = Info._Sgl.GetStringValue("cdn_url") + "content/raid/bosscomp_texture_1.unity3d";

            using (WWW www = SharePlus._Sgl.GetAssetBundle(uri))
            {
                yield return www;

                // Read only after the download has completed.
                setupMaterial(www.assetBundle);

                // Unloading with false frees the bundle itself but leaves the objects already
                // loaded from it alive.
                www.assetBundle.Unload(false);
            }
        }

        //--------------------------------------------------------
        void observeEvt()
        {
            // Close
            UIEventListener.Get(_closeButton.gameObject).onClick
                += (g) =>
                {
                    hide();
                };

            // 報酬情報
            UIEventListener.Get(_raidRewordButton.gameObject).onClick
                += (g) =>
                {
                    // Opens the reward content for the current data with the userTotal reward
                    // type.
                    SingletonBase<GUI_TownB_MainContentController>.Instance
                                                                .getContents<RaidReward>
                                                                ()
                                                                .
                                                                    showReward( 
                                                                              raidInfoData
                                                                            , RaidReward.RewardType.userTotal
                                                                            );
                };

            // ランキング
            UIEventListener.Get(_raidRankingButton.gameObject).onClick
                += (g) =>
                {
                    // Opens the ranking content for the current data.
                    SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<RaidRanking>().showRanking( raidInfoData);
                };

            // 討伐挑戦
            UIEventListener.Get(_challengeButton.gameObject).onClick
                += (g) =>
                {
                    // Challenge opens party editing whether or not the event is in its afterglow,
                    // but only after the period check.
                    checkTermEvent(() =>
                    {
                        var contents = SingletonBase<GUI_TownB_MainContentController>.Instance;
                        contents.Open<GUI_TownB_EditParty>();
                    }, () =>
                    {
                        var contents = SingletonBase<GUI_TownB_MainContentController>.Instance;
                        contents.Open<GUI_TownB_EditParty>();
                    }, null);
                };

            // 出撃ボタン
            UIEventListener.Get(_sortieButton.gameObject).onClick += (g) =>
            {
                // The normal path checks VS medals before the sortie confirmation. The afterglow
                // path shows an end-of-event alert and then replays notifyActiveView.
                checkTermEvent( () =>
                {
                    if (checkVsMedalStore())  showConfirmSortieRaid();
                },
                () =>
                {
                    var termAlert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                    StringBuilder sb = new StringBuilder();

                    sb.AppendLine("討伐イベントは終了しました。");
                    sb.Append("たくさんのご参加ありがとうございました！");

                    // Closing the alert replays the status dialogs through notifyActiveView,
                    // reached via the singleton.
                    termAlert.show("開催期間外です", sb.ToString(), () =>
                    {
                        // 再処理をしてあげる
                        SingletonBase<Raid>.Instance.notifyActiveView();
                    });
                }, null);
            };
        }

        //--------------------------------------------------------
        bool checkVsMedalStore()
        {
            // Returns true only when at least one VS medal is held. Otherwise it opens a purchase
            // flow and returns false, so the caller does not show the sortie confirmation itself.
            var playerInfo = SharePlayerDB.Instance.GetPlayerData();

            // VSメダルが足りていれば問題なし
            if (playerInfo.VsMedal > 0)
            {
                return true;
            }

            // VSメダルが足りない
            do
            {
                // The do/while(false) block runs once and lets the out-of-stock branch leave early
                // with break.
                var vsMedalStore = ShareItemDB.Instance.GetVsMedalTicketStore();
                // With nothing in stock the player is offered the VS medal shop instead of a
                // direct purchase.
                if (vsMedalStore.Count == 0)
                {
                    // ストアに在庫なし
                    var confirm = GUI_TownB_AlertWindowEx.Instance.realContents.alertConfirmBasic;

                    confirm.IsCloseWhenButtonDown = false;
                    confirm.show("VSメダルが足りません", "討伐を行うにはVSメダルが必要です。\nVSメダルを購入しますか？", "ショップで購入", "やめる", () =>
                    {
                        var contents = SingletonBase<GUI_TownB_MainContentController>.Instance;
                        contents.OpenShop(Share.SHOP_TYPE.VS_MEDAL);
                        // The dialog is kept open after the button press and closed only when the
                        // shop transition fades out.
                        contents.fade.fadeoutEvtAtOnce += () =>
                        {
                            confirm.hide();
                        };
                    }, () =>
                    {
                        confirm.hide();
                    });
                    break;
                }

                // With stock available, the ticket info for the store item is looked up and a
                // recovery purchase dialog is shown.
                var retire = ShareItemDB.Instance.GetTicketInfoByNo(vsMedalStore.ItemNo);
                var buyConfirm = GUI_TownB_AlertWindowEx.Instance.realContents.alertConfirmBuy;
                // After a successful recovery the sortie confirmation opens directly, continuing
                // the flow that returned false.
                buyConfirm.showRecoverVsMedal(retire, () =>
                {
                    // 出撃確認
                    showConfirmSortieRaid();
                });
            } while (false);

            return false;
        }
        //--------------------------------------------------------
        void showConfirmSortieRaid()
        {
            // Shows the confirmation, created on first use, for the current raid data.
            confirmSortie.show( raidInfoData);
        }
        //--------------------------------------------------------
        void refreshHtmlWindowVisible()
        {
            // The panel is visible only during the afterglow with a non-empty end URL; any other
            // case hides it.
            var  doVisible = false;
            if( raidInfoData.isEventAfterglow() && !string.IsNullOrEmpty(raidInfoData.endHtml) )
            {
                doVisible = true;
                // The URL is assigned before the panel is activated so that it opens with the
                // current page.
                _raidEventEndView.url = raidInfoData.endHtml;
            }
            _raidEventEndView.gameObject.SetActive(doVisible);
        }
        #endregion
    }

}
