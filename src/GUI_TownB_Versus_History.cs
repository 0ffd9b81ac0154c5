/*
 * Shows the player's PvP defense and attack histories in one ring scroll view, switched by two
 * tabs. showHistory fetches both arrays from the server, stores them and only then opens this
 * contents through the controller, so showing can read both lengths and always starts on the
 * defense tab. Each tab switch saves the scroll value under the other tab's type before loading
 * its own list, so each tab comes back where it was left. The scroll view's update event reads
 * whichever array mNowShowType selects, and a row click opens the detail contents with that row's
 * data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Share;

[GUI_TownB_ContentsAttribute("GUI/Contents/VersusHistory")]
public class GUI_TownB_Versus_History : GUI_TownB_Contents
{
    #region Inspector
    [SerializeField]
    Tab mTab;

    [SerializeField]
    UIWidget mSideMask;

    [SerializeField]
    UISprite mBackGround;

    [SerializeField]
    kgRingScrollView mScrollView;

    [SerializeField]
    UILabel mEmptyLabel;

    [SerializeField]
    GameObject mTabIcon;
    #endregion Inspector

    #region プロパティ
    /// <summary>
    /// Both arrays are replaced by each successful showHistory; showing reads their lengths, so
    /// they must be set before this contents is shown.
    /// </summary>
    Share.PvpHistoryData[] mDefensePvpHistory;
    Share.PvpHistoryData[] mAttackPvpHistory;
    /// <summary>
    /// Selects which array the scroll view's widget update event reads from.
    /// </summary>
    Share.PVP_TYPE mNowShowType;
    /// <summary>
    /// Last scroll value per tab, written when leaving a tab and read when returning to it; both
    /// entries start at 0 in Awake.
    /// </summary>
    Dictionary<Share.PVP_TYPE, float> mPosTable = new Dictionary<Share.PVP_TYPE, float>();

    /// <summary>
    /// Per-opening flags, so that each tab sends its status call to the server once per opening;
    /// showing resets them.
    /// </summary>
    bool mIsShowedDefenseHistory = false;
    bool mIsShowedAttackHistory = false;
    #endregion プロパティ

    #region 関数

    public void showHistory()
    {
        // The communication indicator stays up until the callback, whatever the result.
        Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;

        SharePvp.Instance.GetHistoriesAsync((defense, attack, code) =>
        {
            Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;

            // On failure the common error alert is shown and the stored arrays are left unchanged.
            if (code != SERVER_CODE.SUCCESS)
            {
                GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
                alert.showServerCommonError(0, code, null);
                return;
            }

            mDefensePvpHistory = defense;
            mAttackPvpHistory = attack;

            // Opening happens only after both arrays are stored.
            controller.Open<GUI_TownB_Versus_History>();
        });
    }

    /// <summary>
    /// The tab root and the side mask are anchored on all four sides to the side frame; the
    /// background is anchored on every side except the right.
    /// </summary>
    public override void setupLayout(GUI_TownB_ContentsLayout l, UIPanel p)
    {
        mTab._root.leftAnchor.target = l.SideFrame;
        mTab._root.rightAnchor.target = l.SideFrame;
        mTab._root.bottomAnchor.target = l.SideFrame;
        mTab._root.topAnchor.target = l.SideFrame;

        mSideMask.leftAnchor.target = l.SideFrame;
        mSideMask.rightAnchor.target = l.SideFrame;
        mSideMask.bottomAnchor.target = l.SideFrame;
        mSideMask.topAnchor.target = l.SideFrame;

        mBackGround.leftAnchor.target = l.SideFrame;
        mBackGround.bottomAnchor.target = l.SideFrame;
        mBackGround.topAnchor.target = l.SideFrame;
    }

    void Awake()
    {
        mScrollView.Setting.LineDispCount = mScrollView.VerticalDrawCount + 1;

        //スクロールビューに入ったときのy座標を保存しておく。
        mPosTable[PVP_TYPE.DEFENSE] = 0;
        mPosTable[PVP_TYPE.ATTACK] = 0;
        observeEvt();
    }

    IEnumerator Start()
    {
        // Waits a frame before reading positions and widths that the layout sets up.
        yield return null;

        //TabIconの始点を移動ウィンドウのサイズに合わせる
        Vector3 icon_lp = mScrollView.Targets.transform.localPosition;
        Vector3 tab_pos = mTabIcon.transform.localPosition;
        mTabIcon.transform.localPosition = new Vector3(icon_lp.x, tab_pos.y, tab_pos.z);

        //mTabIconのスケールを移動ウィンドウのサイズに合わせる
        var movewindow_size = controller.layout.sideMenu.width;
        // For example, a side menu width of 540 and a background width of 600 give a scale of 0.9.
        // The background and the tab icon are scaled on x only, while the scroll targets are
        // scaled on both x and y.
        var scale = (float)movewindow_size / (float)mBackGround.width;
        mBackGround.transform.localScale = new Vector3(scale, 1, 1);
        mScrollView.TargetScale = new Vector3(scale, scale, 1);
        mTabIcon.transform.localScale = new Vector3(scale, 1, 1);

        yield return null;

        //スケールを変えた後、Anchor情報をはがしてサイズを設定する。
        var uiPanel = mScrollView.GetComponent<UIPanel>();
        uiPanel.leftAnchor.target = null;
        uiPanel.rightAnchor.target = null;
        uiPanel.bottomAnchor.target = null;
        uiPanel.topAnchor.target = null;

        //サイズを反映させる
        yield return null;// ここでサイズ更新
        yield return null;//  2フレーム待てば、リポジションが走る。
        yield return null;

        //これをやらないとウィジェットのBottomとTopが反転するため、見え方において対称にならない。
        kgNguiUtils.SetAnchorUpdate(mSideMask.transform, UIRect.AnchorUpdate.OnEnable);
    }

    /// <summary>
    /// Both counts are written into the tab labels before the defense list is shown.
    /// </summary>
    protected override void showing()
    {
        mIsShowedDefenseHistory = false;
        mIsShowedAttackHistory = false;
        mTab._defense.Count = mDefensePvpHistory.Length;
        mTab._attack.Count = mAttackPvpHistory.Length;
        showDefenseHistory();
    }

    /// <summary>
    /// The current scroll value is stored as the attack position before the defense position is
    /// restored. For example, leaving the attack tab at 0.4 saves 0.4 under ATTACK and then scrolls
    /// to the saved DEFENSE value. On the first call after opening, this also overwrites the attack
    /// position with the view's value at that moment.
    /// </summary>
    void showDefenseHistory()
    {
        if (!mIsShowedDefenseHistory)
        {
            mIsShowedDefenseHistory = true;
            // The status call does not wait for its result, and its callback ignores the code.
            SharePvp.Instance.SetPvpStatusAsync(PVP_TYPE.DEFENSE, (code) => { });
        }
        mTab._defense.IsShow = true;
        mTab._attack.IsShow = false;
        mNowShowType = PVP_TYPE.DEFENSE;
        mPosTable[PVP_TYPE.ATTACK] = mScrollView.ScrollValue;
        mScrollView.ItemCount = mDefensePvpHistory.Length;
        // The empty label is visible exactly when the selected list has no entries.
        mEmptyLabel.gameObject.SetActive(mScrollView.ItemCount == 0);
        mScrollView.updatePosition(mPosTable[PVP_TYPE.DEFENSE]);
    }

    /// <summary>
    /// Mirror of showDefenseHistory, with the roles of the two types swapped.
    /// </summary>
    void showAttackHistory()
    {
        if (!mIsShowedAttackHistory)
        {
            mIsShowedAttackHistory = true;
            SharePvp.Instance.SetPvpStatusAsync(PVP_TYPE.ATTACK, (code) => { });
        }
        mTab._defense.IsShow = false;
        mTab._attack.IsShow = true;
        mNowShowType = PVP_TYPE.ATTACK;
        mPosTable[PVP_TYPE.DEFENSE] = mScrollView.ScrollValue;
        mScrollView.ItemCount = mAttackPvpHistory.Length;
        mEmptyLabel.gameObject.SetActive(mScrollView.ItemCount == 0);
        mScrollView.updatePosition(mPosTable[PVP_TYPE.ATTACK]);
    }

    void observeEvt()
    {
        UIEventListener.Get(mTab._defense.Button.gameObject).onClick += (go) =>
        {
            showDefenseHistory();
        };

        UIEventListener.Get(mTab._attack.Button.gameObject).onClick += (go) =>
        {
            showAttackHistory();
        };

        // dataIndex is the first data row for the batch, and widget i shows data[dataIndex + i].
        // For example, dataIndex 3 with three widgets draws entries 3, 4 and 5.
        mScrollView.updateWidgetsEvt += (dataIndex, updateWidgetList) =>
        {
            Share.PvpHistoryData[] data = null;
            switch(mNowShowType)
            {
                case Share.PVP_TYPE.DEFENSE: data = mDefensePvpHistory; break;
                case Share.PVP_TYPE.ATTACK: data = mAttackPvpHistory; break;
            }
            for(int updateIndex = 0; updateIndex<updateWidgetList.Length; updateIndex++)
            {
                GUI_TownB_PvpHistorySimpleView simleView = updateWidgetList[updateIndex].GetComponent<GUI_TownB_PvpHistorySimpleView>();
                simleView.set(data[dataIndex + updateIndex]);
            }
        };

        // The detail is opened with the historyData held by the clicked row's view, not by
        // indexing the array with dataIndex.
        mScrollView.onClickEvt += (dataIndex, clickWidget) =>{
            //Clickした時の音をならす
            ShareAction.Instance.GameAction(Share.ACTION.SELECT);

            //クリックされたWidgetのデータを取得し、詳細をするコンテンツを開く
            GUI_TownB_PvpHistorySimpleView simleView = clickWidget.GetComponent<GUI_TownB_PvpHistorySimpleView>();
            controller.getContents<GUI_TownB_VersusHistoryDetail>().show(simleView.historyData);
        };
    }

    #endregion 関数

    #region 内部クラス

    [System.Serializable]
    class Tab
    {
        public UISprite _root;
        public ButtonInfo _defense;
        public ButtonInfo _attack;

        [System.Serializable]
        public class ButtonInfo
        {
            [SerializeField]
            GUI_BasicButtonAnimation mButton;

            [SerializeField]
            string mType;

            [SerializeField]
            UILabel mLabel;

            [SerializeField]
            UISprite mBackground;

            int mCountVal = 0;

            public GUI_BasicButtonAnimation Button { get { return mButton; } }

            /// <summary>
            /// A tab's selected state is simply whether its background sprite is active.
            /// </summary>
            public bool IsShow
            {
                get { return mBackground.gameObject.activeSelf; }
                set { mBackground.gameObject.SetActive(value); }
            }

            /// <summary>
            /// Setting Count also rewrites the label as the type text, a space and the number; for
            /// example, a type text of "Attack" and a count of 12 give "Attack 12".
            /// </summary>
            public int Count
            {
                get { return mCountVal; }
                set
                {
                    mCountVal = value;
                    mLabel.text = mType +" "+ mCountVal;
                }
            }
        }
    }

    #endregion 内部クラス
}
