/*
 * Runs a tabbed gacha screen. showGacha and the other refresh paths fetch the gacha list from the
 * server and split it by GACHA_TYPE into per-tab arrays, keeping ticket gachas only when the
 * player holds a matching ticket. Those arrays go to the banner pool, and the ring scroll view is
 * filled from the selected tab's array. Tab clicks go through onChangedTab, which saves the old
 * tab's scroll position before switching. Running a gacha goes confirm dialog, time check, server
 * call, animation, then result, and closing the result fetches the list again. A one-second
 * coroutine raises resetTimeOver when a fetched gacha's share time has passed, and Update then
 * fetches again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Share;
using Gui;
using System.Linq;
using System.Collections;

[GUI_TownB_ContentsAttribute("GUI/Contents/Gacha")]
public class GUI_TownB_Gacha : GUI_TownB_Contents
{
    /// <summary>
    /// ガチャタブボタン、色違いのため3つ用意して表示切り替え。
    /// </summary>
    [Serializable]
    class TabButton
    {
        [SerializeField]
        UIWidget widget = null;

        [SerializeField]
        UIButton button = null;
        public UIButton Button { get { return button; } }

        [SerializeField]
        UISprite active = null;

        /// <summary>
        /// Showing the active sprite also disables the button, so the selected tab cannot be
        /// clicked again. Reading the state looks only at the sprite.
        /// </summary>
        public bool IsActive
        {
            get { return active.gameObject.activeSelf; }
            set
            {
                active.gameObject.SetActive(value);
                Button.isEnabled = !value;
            }
        }
        /// <summary>
        /// タブが表示されているかどうか制御。
        /// </summary>
        public bool Visible
        {
            // Hides the whole tab widget. Only the event tab is toggled this way, through
            // IsStepupMode.
            get { return widget.gameObject.activeSelf; }
            set { widget.gameObject.SetActive(value); }
        }
    }
    [SerializeField]
    TabButton tabEventGacha = null;

    [SerializeField]
    TabButton tabRareGacha = null;

    [SerializeField]
    TabButton tabTicketGacha = null;

    [SerializeField]
    TabButton tabFriendGacha = null;


    [SerializeField]
    UIWidget gachaListWidget = null;

    public UIWidget ListWidget { get { return gachaListWidget; } }
    
    /// <summary>
    /// ガチャタイトル系。
    /// </summary>
    [Serializable]
    class TitleColor
    {
        [SerializeField]
        Color titleGradientTop;
        public Color TitleGradientTop { get { return titleGradientTop; } }

        [SerializeField]
        Color titleGradientBottom;
        public Color TitleGradientBottom { get { return titleGradientBottom; } }
    }

    [Serializable]
    class Title
    {
        [SerializeField]
        UILabel title = null;

        [SerializeField]
        TitleColor eventGachaColor = null;

        [SerializeField]
        TitleColor rareGachaColor = null;

        [SerializeField]
        TitleColor ticketGachaColor = null;

        [SerializeField]
        TitleColor friendGachaColor = null;

        /// <summary>
        /// Any type other than RARE, TICKET or FRIEND, including NONE and EVENT, falls into default
        /// and gets the event text and colours. The label is the type text followed by a fixed
        /// suffix.
        /// </summary>
        public void set(GACHA_TYPE type)
        {
            string text;
            TitleColor color;

            switch (type)
            {
                default:
                    // event
                    text = "イベント";
                    color = eventGachaColor;
                    break;
                case GACHA_TYPE.RARE:
                    // rare
                    text = "レア";
                    color = rareGachaColor;
                    break;
                case GACHA_TYPE.TICKET:
                    // ticket
                    text = "チケット";
                    color = ticketGachaColor;
                    break;
                case GACHA_TYPE.FRIEND:
                    // friend
                    text = "フレンド";
                    color = friendGachaColor;
                    break;
            }

            title.text = text + "ガチャ";
            title.gradientTop = color.TitleGradientTop;
            title.gradientBottom = color.TitleGradientBottom;
        }
    }
    [SerializeField]
    Title title = null;

    [SerializeField]
    UIButton resetButton = null;

    /// <summary>
    /// ガチャ提供割合ウインドウ。
    /// </summary>
    [SerializeField]
    GUI_TownB_ProvideWindow provideProportionWindow = null;

    /// <summary>
    /// スクロールする黒枠。
    /// </summary>
    [SerializeField]
    UISprite gachaListSprite = null;

    /// <summary>
    /// ガチャがありませんラベル。
    /// </summary>
    [SerializeField]
    UILabel noGachaLabel = null;

    [SerializeField]
    kgRingScrollView gachaListRingView = null;

    [SerializeField]
    UIScrollBar gachaListScrollBar = null;

    /// <summary>
    /// Full server array of every type. The reset-check coroutine scans it, and weakDispose nulls
    /// it to stop that scan.
    /// </summary>
    GachaData[] gachaDataSet_;

    /// <summary>
    /// Rebuilt on every fetch with exactly the four tab types as keys. updateGachaViewList reads
    /// it, so a fetch must finish before a list is shown.
    /// </summary>
    Dictionary<GACHA_TYPE, GachaData[]> gachaDataSet;

    /// <summary>
    /// Array that the ring view's updateWidgetsEvt indexes into. It is replaced in
    /// updateGachaViewList.
    /// </summary>
    GachaData[] currentGachaDataSet;

    /// <summary>
    /// タブで何が選択されているか。
    /// </summary>
    GACHA_TYPE currentGachaType;

    /// <summary>
    /// Last execution result, kept from StartGacha until EndGacha passes it on to the result
    /// display.
    /// </summary>
    TurnGachaData[] turnGachaDataSet;

    ReceivedItemInformation[] receiveItemSet;

    /// <summary>
    /// Saved scroll position per tab, all zero after reset().
    /// </summary>
    Dictionary<GACHA_TYPE, float> gachaIndex;

    /// <summary>
    /// Set by the coroutine and cleared at the start of every updateGachaData.
    /// </summary>
    bool resetTimeOver;

    /// <summary>
    /// True after showing() and after the post-result refetch. False while a gacha runs and after
    /// weakDispose. It gates both the coroutine scan and the refetch in Update.
    /// </summary>
    bool isShowing;

    /// <summary>
    /// Gacha views currently placed in the ring view, replaced on each updateWidgetsEvt.
    /// </summary>
    public GUI_TownB_GachaView[] ListWidgets { get; private set; }

    bool isStepupMode;
    /// <summary>
    /// The event tab is visible only in stepup mode. The list's bottom anchor and the player info Y
    /// switch between two fixed pairs: -432/420 when on and -338/326 when off. UpdateAnchors
    /// applies the new anchor at once.
    /// </summary>
    public bool IsStepupMode
    {
        get { return isStepupMode; }
        private set
        {
            isStepupMode = value;
            tabEventGacha.Visible = isStepupMode;
            if (isStepupMode)
            {
                // bottomAnchor
                gachaListWidget.bottomAnchor.absolute = -432;
                _side.setY(_side.playerDataInfo, 420);
            }
            else
            {
                gachaListWidget.bottomAnchor.absolute = -338;
                _side.setY(_side.playerDataInfo, 326);
            }
            gachaListWidget.UpdateAnchors();
        }
    }

    /// <summary>
    /// currentGachaType is reset to NONE so updateGachaData picks the default tab. The screen opens
    /// only inside the fetch callback, so on a server error it stays closed.
    /// </summary>
    public void showGacha()
    {
        // 機能制限のプレイヤー状態ならアラートを表示させて終了
        if (ShareTroopsDB.Instance.IsStoreOverTroopsData())
        {
            GUI_TownB_AlertTroopsDataOver alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertTroopsDataOver;
            alert.showAlert(true, null);
            return;
        }
        currentGachaType = GACHA_TYPE.NONE;

        updateGachaData(() =>
        {
            // Banners are unloaded if the city is exited while this screen is up; disposeBanner
            // removes this registration itself.
            CityMain.setExitEvent(disposeBanner);
            SingletonBase<GUI_TownB_Proxy>.Instance.notifyGachaOpen();

            controller.Open<GUI_TownB_Gacha>();
        });
    }
    /// <summary>
    /// self is the same instance captured for the async callback. On error a common alert is shown
    /// and a is never called, so the caller's follow-up (opening, redrawing) is skipped.
    /// </summary>
    void updateGachaData(Action a)
    {
        GUI_TownB_Gacha self = this;

        resetTimeOver = false;

        // The communication indicator stays up for the whole request and is hidden on any reply.
        SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
        ShareGacha.instance.GetGacaDataAsync((gachaSet, code) =>
        {
            SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
            if (code != SERVER_CODE.OK || gachaSet == null)
            {
                GUI_TownB_AlertBasic common = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
                common.showServerCommonError((int)SERVER_CASTLE_CODE.OK, code, null);
                return;
            }
            
            self.gachaDataSet = new Dictionary<GACHA_TYPE, GachaData[]>();

            GUI_TownB_GachaBannerPool bannerPool = SingletonBase<GUI_TownB_GachaBannerPool>.Instance;
            self.gachaDataSet_ = gachaSet;

            // Each tab filters the full set on its own, so gachas of any other type stay in
            // gachaDataSet_ but appear in no tab.
            var eventGachaSet = gachaSet.Where((g) => g.gachaType == GACHA_TYPE.EVENT).ToArray();
            self.gachaDataSet[GACHA_TYPE.EVENT] = eventGachaSet;
            bannerPool.eventGachaData = eventGachaSet;


            var rareGachaSet = gachaSet.Where((l) => l.gachaType == GACHA_TYPE.RARE).ToArray();
            self.gachaDataSet[GACHA_TYPE.RARE] = rareGachaSet;
            bannerPool.rareGachaData = rareGachaSet;

            // The ticket tab keeps only gachas the player holds a ticket for, and may end up
            // empty.
            var ticketGachaSet = self.GetTicketGachaDataSetHasTicket(gachaSet.Where((o) => o.gachaType == GACHA_TYPE.TICKET));
            self.gachaDataSet[GACHA_TYPE.TICKET] = ticketGachaSet;
            bannerPool.ticketGachaData = ticketGachaSet;

            var freeGachaSet = gachaSet.Where((g) => g.gachaType == GACHA_TYPE.FRIEND).ToArray();
            self.gachaDataSet[GACHA_TYPE.FRIEND] = freeGachaSet;
            bannerPool.friendGachaData = freeGachaSet;

            // Stepup mode is on exactly when at least one event gacha exists.
            self.IsStepupMode = 0 < eventGachaSet.Length;

            // Only NONE or EVENT is replaced. For example, with EVENT selected and no event gachas
            // after a refetch, the type becomes RARE; a selected RARE, TICKET or FRIEND tab is
            // kept.
            if (self.currentGachaType == GACHA_TYPE.NONE || self.currentGachaType == GACHA_TYPE.EVENT)
                self.currentGachaType = self.IsStepupMode ? GACHA_TYPE.EVENT : GACHA_TYPE.RARE;

            bannerPool.load(self.currentGachaType);

            a();
        });
    }

    /// <summary>
    /// Both the black scroll frame and the list widget are anchored on all four sides to the
    /// layout's main frame.
    /// </summary>
    public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel)
    {
        gachaListSprite.leftAnchor.target = layout.MainFrame;
        gachaListSprite.rightAnchor.target = layout.MainFrame;
        gachaListSprite.bottomAnchor.target = layout.MainFrame;
        gachaListSprite.topAnchor.target = layout.MainFrame;

        gachaListWidget.leftAnchor.target = layout.MainFrame;
        gachaListWidget.rightAnchor.target = layout.MainFrame;
        gachaListWidget.bottomAnchor.target = layout.MainFrame;
        gachaListWidget.topAnchor.target = layout.MainFrame;
    }

    /// <summary>
    /// 2D表示から消えるときにバナープールに一時退避
    /// </summary>
    public void disposeBanner()
    {
        // Unregisters itself after unloading, so one exit registration triggers one unload;
        // weakDispose also calls it directly.
        GUI_TownB_GachaBannerPool bannerPool = SingletonBase<GUI_TownB_GachaBannerPool>.Instance;
        bannerPool.unload();

        CityMain.removeExitEvent(disposeBanner);
    }

    /// <summary>
    /// The ring view panel draws one depth above this screen and the provide window 50 above it, so
    /// the window covers the list. Event handlers are subscribed once here.
    /// </summary>
    void Awake()
    {
        gachaListRingView.GetComponent<UIPanel>().depth = sortingOrder + 1;
        provideProportionWindow.GetComponent<UIPanel>().depth = sortingOrder + 50;
        ObserveEvt();
    }

    /// <summary>
    /// Polled every frame, but the refetch waits until the alert window is no longer active.
    /// Because updateGachaData clears resetTimeOver when it starts, only one refetch is issued per
    /// time-over.
    /// </summary>
    void Update()
    {
        if (resetTimeOver)
        {
            if (isShowing)
            {
                if (!SingletonBase<GUI_TownB_AlertWindowEx>.Instance.gameObject.activeInHierarchy)
                {
                    // アラートの閉じ切りが終わって
                    updateGachaData(() =>
                    {
                        // ガチャスクロールビューの位置を保持
                        gachaIndex[currentGachaType] = gachaListRingView.CurrentIndex;
                        updateGachaViewList();
                    });
                }
            }
        }
    }
    /// <summary>
    /// If a gacha result was still pending when the screen is enabled again, back input is disabled
    /// and the result resumes. Re-assigning IsStepupMode reapplies the anchor and side offsets that
    /// OnDisable restores.
    /// </summary>
    void OnEnable()
    {
        if (controller.createAnimation.isGachaPlaying)
        {
            BackObserver.config.enabled = false;
            controller.createAnimation.ContinueGachaResult();
        }

        _side.playerDataInfo.showItems(GUI_TownB_SidePlayerDataInfo.DataType.gacha);

        // ステップアップガチャの表示状態を反映させておく
        IsStepupMode = isStepupMode;

        StartCoroutine(checkStepupResetCoroutine());
    }
    void OnDisable()
    {
        _side.restoreY(_side.playerDataInfo);
        _side.hide();
    }
    /// <summary>
    /// Setting NONE first lets onChangedTab pass its same-type guard, so the current tab's
    /// highlight, title, reset button and list are all applied again.
    /// </summary>
    protected override void showing()
    {
        // 現在のタブを維持出来るようにタブを強制的に更新させます
        GACHA_TYPE guardGachaType = currentGachaType;
        currentGachaType = GACHA_TYPE.NONE;
        onChangedTab(guardGachaType);
        isShowing = true;
    }
    /// <summary>
    /// Nulling the data and clearing isShowing stop the coroutine's scan and the refetch in Update.
    /// </summary>
    protected override void weakDispose()
    {
        disposeBanner();

        gachaDataSet_ = null;
        isShowing = false;
    }
    /// <summary>
    /// All four tab positions must exist before updateGachaViewList reads them.
    /// </summary>
    protected override void reset()
    {
        base.reset();

        gachaIndex = new Dictionary<GACHA_TYPE, float>();
        gachaIndex[GACHA_TYPE.EVENT] = 0;
        gachaIndex[GACHA_TYPE.RARE] = 0;
        gachaIndex[GACHA_TYPE.TICKET] = 0;
        gachaIndex[GACHA_TYPE.FRIEND] = 0;
    }

    /// <summary>
    /// A useTurn of 1 is checked against oneExecInfo, and any other count against tenExecInfo. The
    /// time is checked again after confirmation because the share time can pass while the dialog is
    /// open.
    /// </summary>
    void confirmExecGacha(GUI_TownB_GachaView gachaView, int useTurn)
    {
        int turn = useTurn; GUI_TownB_GachaView gachaView_ = gachaView; GachaData gachaData = gachaView_.gachaData;
        
        GUI_TownB_AlertConfirmGacha confirm = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmGacha;
        confirm.showConfirmGacha(gachaData, turn, () =>
        {
            // && binds tighter than ||. For turn 10 only tenExecInfo is checked; if it is over,
            // the server is not called and the reset alert replaces the confirm dialog.
            if (turn == 1 && TelretiaOnlineProc.IsGachaTimeOver(gachaView.gachaData.oneExecInfo.shareTimeSec) || turn != 1 && TelretiaOnlineProc.IsGachaTimeOver(gachaView.gachaData.tenExecInfo.shareTimeSec))
            {
                confirm.hide();
                showResetTimeOverAlert();
                return;
            }
            // Animation prefabs are loaded from Resources only when no instance exists yet.
            // StartGacha returns early without a GachaAnimation.
            if (SingletonMonoBehaviour<GachaAnimation>.Instance == null)
            {
                UnityEngine.Object prefab = Resources.Load("Gacha/GachaAnimation");
                UnityEngine.Object.Instantiate(prefab);
            }
            if (SingletonMonoBehaviour<GachaOpen>.Instance == null)
            {
                UnityEngine.Object prefab = Resources.Load("Gacha/GachaOpen");
                UnityEngine.Object.Instantiate(prefab);
            }

            SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
            ShareGacha.instance.ExecGachaAsync(gachaData, turn, (turnDataSet, items, castleCode, code) =>
            {
                SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
                // GACHA_STEPUP_RESET goes to the reset alert, which refetches; any other failure
                // shows the common server error.
                if (castleCode != SERVER_CASTLE_CODE.OK || code != SERVER_CODE.OK)
                {

                    confirm.hide();
                    ShareAction.Instance.GameAction(ACTION.TAP, null);
                    GUI_TownB_AlertBasic basic = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
                    if (castleCode != SERVER_CASTLE_CODE.GACHA_STEPUP_RESET)
                        basic.showServerCommonError((int)castleCode, code, null);
                    else
                        showResetTimeOverAlert();
                    return;
                }

                // Stops the coroutine scan and Update refetch during the animation. The refetch
                // after the result closes sets it back to true.
                this.isShowing = false;

                ShareAction.Instance.GameAction(ACTION.OK, null);

                // The confirm dialog is hidden through the callback handed to the animation, not
                // here.
                StartGacha(turnDataSet, items, () =>
                {
                    confirm.hide();
                });
            });
        });
    }

    /// <summary>
    /// Back input is disabled before anything else, and results are stored even if no animation
    /// instance exists. The queue validator stays off until EndGacha.
    /// </summary>
    void StartGacha(TurnGachaData[] turnDataSet, ReceivedItemInformation[] items, Action a)
    {
        BackObserver.config.enabled = false;
        turnGachaDataSet = turnDataSet; receiveItemSet = items;

        GachaAnimation anim = SingletonMonoBehaviour<GachaAnimation>.Instance;
        if (anim == null) return;
        SingletonBase<GUI_TownB_Proxy>.Instance.notifyGachaStartGacha();
        anim.Play(currentGachaType, turnGachaDataSet, EndGacha, a);
        Root.QueueValidator.isValidate = false;
    }
    /// <summary>
    /// Completion callback of anim.Play. It uses the stored results and the tab type current at
    /// that moment.
    /// </summary>
    void EndGacha()
    {
        Root.QueueValidator.isValidate = true;
        controller.createAnimation.PlayGachaResult(currentGachaType, turnGachaDataSet, receiveItemSet);
    }

    /// <summary>
    /// Subscribes with +=, so calling it more than once would stack handlers. Awake calls it once.
    /// </summary>
    void ObserveEvt()
    {
        // If troops data is over the limit, the screen closes and the alert is shown. Otherwise
        // the list is refetched with its scroll position kept, and isShowing is restored.
        SingletonBase<GUI_TownB_Proxy>.Instance.gachaResultCloseEvt += () =>
        {
            if(ShareTroopsDB.Instance.IsStoreOverTroopsData())
            {
                controller.Close(false);
                GUI_TownB_AlertTroopsDataOver alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertTroopsDataOver;
                alert.showAlert(true, null);
                return;
            }

            updateGachaData(() =>
            {
                gachaIndex[currentGachaType] = gachaListRingView.CurrentIndex;
                updateGachaViewList();
                isShowing = true;
            });
        };
        UIEventListener.Get(tabEventGacha.Button.gameObject).onClick += (go) => onChangedTab(GACHA_TYPE.EVENT);
        UIEventListener.Get(tabRareGacha.Button.gameObject).onClick += (go) => onChangedTab(GACHA_TYPE.RARE);
        UIEventListener.Get(tabTicketGacha.Button.gameObject).onClick += (go) => onChangedTab(GACHA_TYPE.TICKET);
        UIEventListener.Get(tabFriendGacha.Button.gameObject).onClick += (go) => onChangedTab(GACHA_TYPE.FRIEND);
        UIEventListener.Get(resetButton.gameObject).onClick += (go) => controller.OpenShop(SHOP_TYPE.JEWEL);

        // One list reused by the closure and cleared on every update.
        var pickupGachaViews = new List<GUI_TownB_GachaView>();
        // Widget i shows entry beginIndex + i. For example, beginIndex 3 with four widgets shows
        // entries 3 to 6, which must lie within the ItemCount set in updateGachaViewList.
        gachaListRingView.updateWidgetsEvt += (beginIndex, uiWidgets) =>
        {
            pickupGachaViews.Clear();
            for (var i = 0; i < uiWidgets.Length; i++)
            {
                var index = beginIndex + i;
                var widget = uiWidgets[i];

                var gachaView = widget.GetComponent<GUI_TownB_GachaView>();
                pickupGachaViews.Add(gachaView);

                gachaView.setGachaData(currentGachaDataSet[index]);
                this.onUpdateGachaView(gachaView, currentGachaDataSet[index]);
            }

            this.ListWidgets = pickupGachaViews.ToArray();
        };
    }


    /// <summary>
    /// Locals are copied for the closures. A banner tap opens the provide-proportion window for
    /// this gacha.
    /// </summary>
    void onUpdateGachaView(GUI_TownB_GachaView gachaView, GachaData gachaData)
    {
        var gachaData_ = gachaData; var gachaView_ = gachaView;
        gachaView_.setGachaData(gachaData_);
        gachaView_.setOnBanner(()=>
        {
            provideProportionWindow.show(gachaData_);
        });
        // true runs one turn; false uses the gacha's ticketNum as the turn count.
        gachaView_.setOnExecute((a) =>
        {
            this.confirmExecGacha(gachaView_, a ? 1 : gachaData_.ticketNum);
        });
    }

    /// <summary>
    /// The outgoing tab's scroll position is saved under the old type before the switch. A repeated
    /// click on the same type does nothing.
    /// </summary>
    void onChangedTab(GACHA_TYPE gachaType)
    {
        if (gachaType == currentGachaType)
            return;

        // バナーの更新
        GUI_TownB_GachaBannerPool bannerPool = SingletonBase<GUI_TownB_GachaBannerPool>.Instance;
        bannerPool.gachaType = gachaType;

        // ガチャスクロールビューの位置を保持
        gachaIndex[currentGachaType] = gachaListRingView.CurrentIndex;

        currentGachaType = gachaType;

        tabEventGacha.IsActive = gachaType == GACHA_TYPE.EVENT;
        tabRareGacha.IsActive = gachaType == GACHA_TYPE.RARE;
        tabTicketGacha.IsActive = gachaType == GACHA_TYPE.TICKET;
        tabFriendGacha.IsActive = gachaType == GACHA_TYPE.FRIEND;

        title.set(gachaType);

        // The reset button, which opens the jewel shop, appears only on the RARE and EVENT tabs.
        if (gachaType == GACHA_TYPE.RARE || gachaType == GACHA_TYPE.EVENT)
        {
            resetButton.gameObject.SetActive(true);
        }
        else
        {
            resetButton.gameObject.SetActive(false);
        }

        updateGachaViewList();
    }

    /// <summary>
    /// currentGachaType must be one of the four keys filled by updateGachaData; NONE has no entry.
    /// </summary>
    void updateGachaViewList()
    {
        // タブに対応したリストに内容が入れ替わっているはず
        currentGachaDataSet = gachaDataSet[currentGachaType];

        // An empty tab hides the ring view and scroll bar and shows the no-gacha label. Otherwise
        // the count is set, the saved position restored and the ring view told to redraw.
        var setGachaLength = currentGachaDataSet.Length;
        if (setGachaLength == 0)
        {
            gachaListRingView.gameObject.SetActive(false);
            gachaListScrollBar.gameObject.SetActive(false);
            noGachaLabel.gameObject.SetActive(true);
        }
        else
        {
            gachaListRingView.gameObject.SetActive(true);
            gachaListScrollBar.gameObject.SetActive(true);
            noGachaLabel.gameObject.SetActive(false);

            gachaListRingView.ItemCount = setGachaLength;
            gachaListRingView.updatePosition(gachaIndex[currentGachaType]);
            gachaListRingView.notifyUpdate();
        }
    }

    /// <summary>
    /// Keeps a gacha only if the item DB reports a ticket for its gachaImageId.
    /// </summary>
    GachaData[] GetTicketGachaDataSetHasTicket(IEnumerable<GachaData> gachaSet)
    {
        return gachaSet
            .Where((a) => ShareItemDB.Instance.HasTicketByGachaNo(a.gachaImageId))
            .ToArray();
    }

    /// <summary>
    /// Loops forever, once a second. While data exists, nothing is flagged yet and the screen is
    /// showing, it scans gachas of every type. It stops at the first whose single or ten-turn share
    /// time has passed.
    /// </summary>
    IEnumerator checkStepupResetCoroutine()
    {
        var wait = new WaitForSeconds(1);
        GachaData[] gachaData;
        GachaData resetEndData;
        int i_;
        while (true)
        {
            yield return wait;
            if (gachaDataSet_ != null && !resetTimeOver && isShowing)
            {
                gachaData = gachaDataSet_;
                i_ = 0;
                while (i_ < gachaData.Length)
                {
                    resetEndData = gachaData[i_];
                    if (TelretiaOnlineProc.IsGachaTimeOver(resetEndData.oneExecInfo.shareTimeSec) ||
                       TelretiaOnlineProc.IsGachaTimeOver(resetEndData.tenExecInfo.shareTimeSec))
                    {
                        resetTimeOver = true;
                        break;
                    }
                    i_ = i_ + 1;
                }
            }
        }
    }

    /// <summary>
    /// Closing the alert refetches and redraws the current tab at its saved position.
    /// </summary>
    void showResetTimeOverAlert()
    {
        GUI_TownB_AlertBasic common = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
        common.show("特典の内容がリセットされました", "特典の内容がリセットされています。\nガチャを中止して\n新しい特典の内容を表示します。",
            () =>
            {
                updateGachaData(() =>
                {
                    // 表示しているガチャを再セッティングして終了
                    gachaIndex[currentGachaType] = gachaListRingView.CurrentIndex;
                    updateGachaViewList();
                });
            });
    }
}
