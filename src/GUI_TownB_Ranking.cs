/*
 * Runs the PvP ranking screen. showRanking asks the server for ranking info, stores the info and
 * first rows, picks a topic from the execution state and opens this content. showing() then sets
 * up the side panel and data view for that state and builds one query object per ranking type. The
 * selector events and the top and bottom buttons change those shared query objects in place and
 * call onSearch, which fetches rows, replaces _rankingData and moves the ring view, and runs a
 * completion callback only after a successful reply. The ring view reads rows back from
 * _rankingData through updateWidgetsEvt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Gui;
using evrovel.unity.linq;

/// <summary>
/// ランキング画面
/// </summary>
[GUI_TownB_Contents( "GUI/Contents/Ranking" )]
public class GUI_TownB_Ranking : GUI_TownB_Contents, Gui.IRequirePrepared
{
    /// <summary>
    /// PvP選択
    /// </summary>
    [Serializable]
    class SideContents
    {
        /// <summary>
        /// レイアウト
        /// </summary>
        [SerializeField]
        public UIWidget _layout;

        /// <summary>
        /// 期間
        /// </summary>
        [SerializeField]
        public UILabel _period;

        /// <summary>
        /// 期間
        /// </summary>
        [SerializeField]
        public UILabel _periodValue;

        /// <summary>
        /// 前回結果を開く
        /// </summary>
        [SerializeField]
        public UIButton _btPrevResult;

        /// <summary>
        /// Opens the ranking reward view through the main content controller when clicked.
        /// </summary>
        [SerializeField]
        public UIButton _btReward;

        /// <summary>
        /// Its type, ranking and filter lists raise the selectedEvt handlers wired in observeEvt,
        /// and Awake stacks its panels above the ring view.
        /// </summary>
        [SerializeField]
        public GUI_TownB_PvpSelection _selection;

        /// <summary>
        /// 非実行中は非表示にするオブジェクト達
        /// </summary>
        [SerializeField]
        public GameObject[] _hideNotExecute;

        /// <summary>
        /// 集計中は非表示にするオブジェクト達
        /// </summary>
        [SerializeField]
        public GameObject[] _hideMakingUp;

        [Serializable]
        public class Filter
        {
            public UILabel _name;
            public UIButton _btShowSelection;
        }

        /// <summary>
        /// Selectorへの参照
        /// </summary>
        public GUI_TownB_PvpSelection Selection { get { return _selection; } }

        /// <summary>
        /// Each object is active only when state is RANKING and inactive for any other state. Null
        /// slots are skipped, so an unassigned array entry does not throw.
        /// </summary>
        public void setExecuteState( Share.PVP_EXEC_STATE state )
        {
            foreach ( var go in _hideNotExecute )
            {
                if ( go == null ) continue;
                go.SetActive( state == Share.PVP_EXEC_STATE.RANKING );
            }
        }

        /// <summary>
        /// Passing true hides every non-null object in _hideMakingUp, and false shows them again.
        /// </summary>
        public void setMakeUpState( bool makingUp )
        {
            foreach ( var go in _hideMakingUp )
            {
                if ( go == null ) continue;
                go.SetActive( !makingUp );
            }
        }

        public void setPeriod( System.DateTime start, System.DateTime end )
        {
            _periodValue.text = "　" + periodString( start ) + "\n～" + periodString( end );
        }

        private string periodString( System.DateTime date )
        {
            // Month, day and hour are not padded, but the minute always takes two digits. For
            // example, March 5 at 9:05 gives "3/5（…）9:05", and the brackets hold the weekday text
            // from ShareUtils.DayObWeekString.
            return string.Format( "{0}/{1}（{2}）{3}:{4:D2}",
                date.Month, date.Day,
                ShareUtils.DayObWeekString( date.DayOfWeek ),
                date.Hour, date.Minute );
        }
    }

    /// <summary>
    /// データビュー
    /// </summary>
    [Serializable]
    class DataView
    {
        [SerializeField]
        public UIWidget _layout;
        public UIButton _btHighOrder;
        public UIButton _btLowOrder;
        public UISprite _background;
        public kgRingScrollView _ringView;
        public UILabel _message;

        public kgRingScrollView RingView { get { return _ringView; } }

        /// <summary>
        /// Takes the ratio of the layout width to the background width and stretches the background
        /// only horizontally. The ring view is scaled by the same ratio on both axes. For example,
        /// a 960-wide layout over a 640-wide background gives 1.5.
        /// </summary>
        public void resize()
        {
            float s = (float)_layout.width / (float)_background.width;
            _background.transform.localScale = new Vector3( s, 1, 1 );
            _ringView.TargetScale = new Vector3( s, s, 1 );
        }

        /// <summary>
        /// When execute is true, this shows the order buttons, background and ring view and hides
        /// the message. The message text is written either way but is visible only when execute is
        /// false.
        /// </summary>
        public void setExecute( bool execute )
        {
            _btHighOrder.gameObject.SetActive( execute );
            _btLowOrder.gameObject.SetActive( execute );
            _background.gameObject.SetActive( execute );
            _ringView.gameObject.SetActive( execute );
            _message.gameObject.SetActive( !execute );
            _message.text = "ただいまランキング休止期間中です。";
        }

        /// <summary>
        /// Uses the same widgets as setExecute with the flags flipped. Whichever of the two runs
        /// last decides what is visible, so showing() calls setExecute first and this second.
        /// </summary>
        public void setMakeUpState( bool makingUp )
        {
            _btHighOrder.gameObject.SetActive( !makingUp );
            _btLowOrder.gameObject.SetActive( !makingUp );
            _background.gameObject.SetActive( !makingUp );
            _ringView.gameObject.SetActive( !makingUp );
            _message.gameObject.SetActive( makingUp );
            _message.text = "ただいまランキング集計中です。";
        }
    }

    /// <summary>
    /// Side panel widgets: period labels, the previous-result and reward buttons, and the selector.
    /// </summary>
    [SerializeField]
    SideContents mgi;

    /// <summary>
    /// Ranking list widgets, whose ring view draws _rankingData.
    /// </summary>
    [SerializeField]
    DataView ࢋ;

    /// <summary>
    /// Set only in showRanking's callback. showing() reads it with no null check, so the screen has
    /// to be opened through showRanking.
    /// </summary>
    Share.PvpRankingInformation _info;
    /// <summary>
    /// Replaced only by showRanking or by a search that returns at least one row, so an empty
    /// result keeps the old rows.
    /// </summary>
    Share.PvpRankingData[] _rankingData;

    /// <summary>
    /// Compared by reference against RankingTypes entries to find out whether the chosen type is
    /// already shown.
    /// </summary>
    Share.PvpRankingType _currentType;
    /// <summary>
    /// One mutable query per ranking type, keyed by InitType and rebuilt on each showing. The
    /// handlers edit these objects in place, so a type's ranking, filter and fetch choices stay
    /// until the next showing. If two types share an InitType, the later one overwrites the earlier
    /// one.
    /// </summary>
    Dictionary<int, Share.PvpGetRankingPostData> _postDatas;

    /// <summary>
    /// Starts as the info's pvpCtrlGid_ and is replaced by the id from each successful search.
    /// onSearch writes it into every request.
    /// </summary>
    int _rankingId;
    int _focusIndex;

    /// <summary>
    /// True only when the server answers PVP_NOT_USER together with a successful server code.
    /// </summary>
    bool _isNotUser;

    /// <summary>
    /// Shows the communication indicator until the reply arrives. PVP_NOT_USER with server success
    /// is not treated as an error: it stores the info and opens the screen, with _isNotUser marking
    /// the case. Any other failure shows the common error alert and returns early, leaving the
    /// earlier fields and the screen closed.
    /// </summary>
    public void showRanking()
    {
        GUI_ServerCommunicate.Instance.show = true;
        SharePvp.Instance.GetPvpRankingInfoAsync( ( Share.PvpRankingInformation info, Share.PvpRankingData[] data, int focusIndex, Share.SERVER_PVP_CODE pvpCode, Share.SERVER_CODE serverCode ) => {
            GUI_ServerCommunicate.Instance.show = false;
            _isNotUser = false;
            if ( Share.SERVER_PVP_CODE.PVP_NOT_USER == pvpCode && Share.SERVER_CODE.SUCCESS == serverCode )
            {
                _isNotUser = true;
            }
            else
            if ( ( Share.SERVER_PVP_CODE.SUCCESS != pvpCode ) || ( Share.SERVER_CODE.SUCCESS != serverCode ) )
            {
                GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                alert.showServerCommonError( (int)pvpCode, serverCode, null );
                return;
            }

            this._info = info;
            this._rankingId = this._info.pvpCtrlGid_;
            this._focusIndex = focusIndex;
            this._rankingData = data;
            this.topicID = this._info.TelretiaPvpExecState == Share.PVP_EXEC_STATE.RANKING ? this.topicID = "ranking" : this.topicID = "rankingNotExec";

            // Opens only after the fields above are stored, because showing() and prepare() read
            // them.
            controller.Open<GUI_TownB_Ranking>();
        } );
    }

    /// <summary>
    /// The side panel is anchored on all four sides to the main frame. The data view is anchored on
    /// right, bottom and top only, so its left anchor keeps whatever target it already has.
    /// </summary>
    public override void setupLayout( GUI_TownB_ContentsLayout layout, UIPanel panel )
    {
        this.mgi._layout.leftAnchor.target = layout.MainFrame;
        this.mgi._layout.rightAnchor.target = layout.MainFrame;
        this.mgi._layout.bottomAnchor.target = layout.MainFrame;
        this.mgi._layout.topAnchor.target = layout.MainFrame;

        this.ࢋ._layout.rightAnchor.target = layout.MainFrame;
        this.ࢋ._layout.bottomAnchor.target = layout.MainFrame;
        this.ࢋ._layout.topAnchor.target = layout.MainFrame;
    }

    bool _prepared;
    public bool isCompleted
    {
        get { return _prepared; }
        private set { _prepared = value; }
    }

    /// <summary>
    /// Runs once per instance. Later calls return at once through isCompleted. The waits give NGUI anchors
    /// frames to settle so resize() reads final widths.
    /// </summary>
    public IEnumerator prepare()
    {
        if ( isCompleted )
        {
            yield break;
        }
        yield return null;
        yield return null;
        yield return null;

        ࢋ.resize();

        yield return null;

        // 自分の順位に移動する
        int index = _rankingData.kgIndexOf( data => data.IsOwn == true );
        updateData( index );

        // After preparation, NGUI anchors under this transform update only on enable instead of
        // continuously.
        kgNguiUtils.SetAnchorUpdate( transform, UIRect.AnchorUpdate.OnEnable );

        isCompleted = true;
    }

    void Awake()
    {
        // The ring view and the selector layers get depths one, two and three above sortingOrder, so each
        // popup draws over the one before it.
        ࢋ.RingView.Panel.depth = sortingOrder + 1;
        mgi.Selection.mainPanel.depth = sortingOrder + 2;
        mgi.Selection.selectionRank.scrollView.Panel.depth = sortingOrder + 3;

        observeEvt();
    }

    /// <summary>
    /// NORMAL and REWARD hide the ranking-only objects, show the pause message and build no
    /// queries. The default branch covers RANKING and every other state. A non-user gets the
    /// making-up message on both panels and also builds no queries. Otherwise setExecute runs
    /// before setMakeUpState, so the list ends up visible.
    /// </summary>
    protected override void showing()
    {
        _info.ResetParameter();

        switch ( _info.TelretiaPvpExecState )
        {
            case Share.PVP_EXEC_STATE.NORMAL:
            case Share.PVP_EXEC_STATE.REWARD:
                mgi.setExecuteState( _info.TelretiaPvpExecState );
                ࢋ.setExecute( false );
                this.mgi._btPrevResult.gameObject.SetActive( !string.IsNullOrEmpty( _info.PrevResultPage ) );
                break;

            default:
                if ( _isNotUser )
                {
                    mgi.setMakeUpState( true );
                    ࢋ.setMakeUpState( true );
                    this.mgi._btPrevResult.gameObject.SetActive( !string.IsNullOrEmpty( _info.PrevResultPage ) );
                    break;
                }

                mgi.setExecuteState( Share.PVP_EXEC_STATE.RANKING );
                ࢋ.setExecute( true );

                mgi.setMakeUpState( false );
                ࢋ.setMakeUpState( false );

                //ランキング開催期間
                mgi.setPeriod( _info.start, _info.EndDate );

                mgi._selection.set( _info );

                // フィルター等を初期化する
                _postDatas = new Dictionary<int, Share.PvpGetRankingPostData>();
                foreach ( var type in _info.RankingTypes )
                {
                    var postData = new Share.PvpGetRankingPostData();
                    postData.pvpCtrlGid_ = _info.pvpCtrlGid_;
                    postData.selectRankGid_ = type.InitType;
                    postData.statusSelectType_ = type.statusSelectType;
                    postData.rankingSelectValue0_ = type.popFilterId;
                    this._postDatas[type.InitType] = postData;
                }

                _currentType = _info.GetDefaultRankingType();
                // _focusIndex comes from showRanking or from the last successful search.
                this.updateData( this._focusIndex );

                this.mgi._btPrevResult.gameObject.SetActive( !string.IsNullOrEmpty( _info.PrevResultPage ) );
                break;
        }
    }

    /// <summary>
    /// ItemCount is set before updatePosition, so positioning sees the current row count. The
    /// default index 0 is the first row.
    /// </summary>
    void updateData( int index = 0 )
    {
        ࢋ._ringView.ItemCount = _rankingData.Length;
        ࢋ._ringView.updatePosition( index );
    }

    void observeEvt()
    {
        // The widgets are the visible window starting at startIndex, and widget i shows row
        // startIndex + i.
        ࢋ._ringView.updateWidgetsEvt +=
            ( int startIndex, UIWidget[] widgets ) =>
            {
                for ( var i = 0; i < widgets.Length; i++ )
                {
                    var data = this._rankingData[startIndex + i];
                    var view = widgets[i].GetComponent<GUI_TownB_PvpRankingData>();
                    view.set( data );
                }
            };

        // Picking the type already shown only closes the selector. Otherwise that type's stored
        // query is sent, and the selector changes type only in the success callback, so a failed
        // search leaves the old type on screen.
        mgi._selection.selectionType.selectedEvt +=
            ( int selected ) =>
            {
                var typeIndex = selected;
                var type = this._info.RankingTypes[typeIndex];
                if ( this._currentType == type )
                {
                    this.mgi._selection.hide();
                    return;
                }

                var postData = this._postDatas[type.InitType];
                // pageNo_ is reset to 0 on every type, ranking or filter change, so an earlier top or
                // bottom jump does not carry over into the new query.
                postData.pageNo_ = 0;
                this.onSearch( postData, true, () =>
                {
                    this._currentType = type;
                    this.mgi._selection.changeType( typeIndex );
                    this.mgi._selection.changeRanking();
                } );
            };

        // Copies the chosen ranking's id and fetch type into the current type's query. The
        // selected index is remembered only after success.
        mgi._selection.selectionRank.selectedEvt +=
            ( int selected ) =>
            {
                var rankingIndex = selected;
                var ranking = this._currentType.rankingFilters[rankingIndex];
                var postData = this._postDatas[this._currentType.InitType];
                postData.rankingSelectGid_ = ranking.id;
                postData.fetchType_ = ranking.fetchType;
                postData.pageNo_ = 0;
                this.onSearch( postData, true, () =>
                {
                    this._currentType.selectionRankingIndex = rankingIndex;
                    this.mgi._selection.changeRanking();
                } );
            };

        // When GetFilter finds nothing, the selector closes with no request. The group index
        // becomes statusSelectType_. hideSelection is false, so the selector stays open until
        // updateCheckMarkAndAfterHide runs in the success callback, after the scroll position and
        // selection are saved.
        mgi._selection.selectionFilter.selectedEvt +=
            ( int group, int item ) =>
            {
                var groupIndex = group;
                var itemIndex = item;

                var filter = this._currentType.GetFilter( groupIndex, itemIndex );
                if ( filter == null )
                {
                    this.mgi._selection.hide();
                    return;
                }

                var postData = this._postDatas[this._currentType.InitType];
                postData.pageNo_ = 0;
                postData.statusSelectType_ = groupIndex;
                postData.rankingSelectValue0_ = filter.id;
                this.onSearch( postData, false, () =>
                {
                    this._currentType.SetFilterScrollValue( groupIndex, this.mgi._selection.selectionFilter.rankingScrollValue );
                    this._currentType.SetSelectedFilterIndex( groupIndex, itemIndex );
                    this.mgi._selection.changeFilter();
                    this.mgi._selection.selectionFilter.updateCheckMarkAndAfterHide();
                } );
            };

        // 上位一覧
        UIEventListener.Get( ࢋ._btHighOrder.gameObject ).onClick +=
            ( GameObject go ) =>
            {
                // Top and bottom jumps switch the fetch type to FREE with pageNo_ 1 or 2. The FREE
                // type stays in the shared post data for later filter searches of this type.
                var postData = this._postDatas[this._currentType.InitType];
                postData.fetchType_ = Share.RANKING_FETCH_TYPE.FREE;
                postData.pageNo_ = 1;
                this.onSearch( postData, true, null );
            };

        // 下位一覧
        UIEventListener.Get( ࢋ._btLowOrder.gameObject ).onClick +=
            ( GameObject go ) =>
            {
                // Same as the top jump, but with page 2.
                var postData = this._postDatas[this._currentType.InitType];
                postData.fetchType_ = Share.RANKING_FETCH_TYPE.FREE;
                postData.pageNo_ = 2;
                this.onSearch( postData, true, null );
            };

        // 前回結果を開く
        UIEventListener.Get( mgi._btPrevResult.gameObject ).onClick +=
            ( GameObject go ) =>
            {
                // Shows PrevResultPage in a full HTML window. The button is visible only when that
                // page is non-empty.
                Gui.Root.home.showFullHtmlWindow( "前回のランキング結果", this._info.PrevResultPage, null );
            };

        // Hands off to the reward content with the ranking reward type.
        UIEventListener.Get( mgi._btReward.gameObject ).onClick +=
            ( GameObject go ) =>
            {
                var controller = GUI_TownB_MainContentController.Instance;
                controller.getContents<GUI_TownB_Reward>().showReward( GUI_TownB_Reward.RewardType.ranking );
            };
    }

    /// <summary>
    /// Always overwrites pvpCtrlGid_ with the current _rankingId before sending. On failure it
    /// reports a TAP action, shows the common error alert and changes no state, and onComplete does
    /// not run. On success it stores the returned id and focus index before looking at the rows.
    /// </summary>
    void onSearch( Share.PvpGetRankingPostData postData, bool hideSelection, Action onComplete = null )
    {
        postData.pvpCtrlGid_ = this._rankingId;
        GUI_ServerCommunicate.Instance.show = true;
        SharePvp.Instance.GetPvpRankingDataAsync( postData, ( Share.PvpRankingData[] result, int rankingId, int focusIndex, Share.SERVER_PVP_CODE pvpCode, Share.SERVER_CODE serverCode ) => {
            GUI_ServerCommunicate.Instance.show = false;
            if ( Share.SERVER_PVP_CODE.SUCCESS != pvpCode || Share.SERVER_CODE.SUCCESS != serverCode )
            {
                ShareAction.Instance.GameAction( Share.ACTION.TAP );
                GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                alert.showServerCommonError( (int)pvpCode, serverCode, null );
                return;
            }

            ShareAction.Instance.GameAction( Share.ACTION.SELECT );

            this._rankingId = rankingId;
            this._focusIndex = focusIndex;

            if ( hideSelection ) this.mgi._selection.hide();

            // An empty result keeps the previous rows. A FREE fetch, which the top and bottom
            // jumps use, shows the out-of-ranking alert, while other fetch types switch the list
            // to the making-up message. onComplete still runs in both cases.
            if ( result.Length == 0 )
            {
                if ( Share.RANKING_FETCH_TYPE.FREE == postData.fetchType_ )
                {
                    this.showRankingSearchError();
                }
                else
                {
                    this.ࢋ.setMakeUpState( true );
                }
            }
            else
            {
                this._rankingData = result;
                this.ࢋ.setMakeUpState( false );
                this.updateData( focusIndex );
            }

            if ( null != onComplete ) onComplete.Invoke();
        } );
    }

    /// <summary>
    /// Used only when a FREE fetch returns no rows.
    /// </summary>
    void showRankingSearchError()
    {
        GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
        alert.show( "ランキング圏外です", "ランキング圏外のため\n順位サーチできません。", null );
    }
}
