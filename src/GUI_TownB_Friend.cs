/*
 * Runs the friend screen, which has three tabs: incoming friend applications, the current friend
 * list, and a search by user ID. showFriend fetches both lists from the server, stores them,
 * counts new friends and then opens this content. The tab buttons wired in observeEvt switch
 * between showFriendAcceptList, showFriendViewList and showSearchFriend. The two list tabs share
 * one ring scroll view, and each keeps its own saved scroll position. The scroll view's update
 * event reaches onUpdateInfoView, which fills the rows from the list that nowType selects and
 * wires delete, approve and long-press actions to server calls whose callbacks edit the local
 * lists and redraw the tab.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[GUI_TownB_Contents( "GUI/Contents/Friend" )]
public class GUI_TownB_Friend : GUI_TownB_Contents
{

	/// <summary>
	/// 左の帯
	/// </summary>
	[SerializeField] UISprite _obiClani;


	/// <summary>
	/// 左メニューボタン群
	/// </summary>
	[SerializeField] LeftButtons _leftMenuButtons;

	/// <summary>
	/// フレンド申請承認・一覧の右領域
	/// </summary>
	[SerializeField] GameObject _rightAcceptFriend;
	/// <summary>
	/// 左の帯（黒）
	/// </summary>
	[SerializeField] UISprite _obiClanModal;
	/// <summary>
	/// フレンド検索の右領域
	/// </summary>
	[SerializeField] GameObject _rightSearchFriend;
	/// <summary>
	/// 縦リング型スクロールビュー
	/// </summary>
	[SerializeField] kgRingScrollView kgVerticalRingScrollView_View;
	/// <summary>
	/// フレンド(一覧)
	/// </summary>
	private List<Share.FriendData> _listFriends;
	/// <summary>
	/// フレンド(申請)
	/// </summary>
	private List<Share.FriendData> _listFriendApplications;

	/// <summary>
	/// ソート
	/// </summary>
	private int _sortFilterIndex = 0;

	/// <summary>
	/// フィルターリストindex変換リスト
	/// </summary>
	private Share.SORT_TYPE[] _typeList;

	/// <summary>
	/// 自分のフレンドID
	/// </summary>
	[SerializeField] UILabel _myFriendID;
	/// <summary>
	/// 入力フレンドIDボックス
	/// </summary>
	[SerializeField] UIInput _searchFriendIDBox;
	/// <summary>
	/// フレンドID入力欄のフォーカスイベント
	/// </summary>
	[SerializeField] UIEventTrigger uiButtonInputFocusOnBlur;

	/// <summary>
	/// データなしテキスト
	/// </summary>
	[SerializeField] UILabel _friendNotApplicationLabel;
	/// <summary>
	/// フレンド申請数
	/// </summary>
	[SerializeField] UILabel _friendTotalValue;
	/// <summary>
	/// 新着フレンド数
	/// </summary>
	[SerializeField] UILabel _label_newFlag;



	/// <summary>
	/// フレンド数
	/// </summary>
	public int friendNum
	{
		get{ return _friendNum; }
		set
		{
			_friendNum = value;
			Share.CastleRankInformation rankInfo = ShareFactoryDB.INSTANCE.GetCastleData().GetRankingInfo();
			// The limit sent with the count falls back to 100 when the castle data has no ranking
			// info. IsNewFriend uses the same fallback, so the two must change together.
			_side.storeInfo.set( "フレンド人数", _friendNum, rankInfo != null ? rankInfo.friendMax : 100);
		}
	}

	/// <summary>
	/// Backing field written only through friendNum, so the side panel shows every change. Each tab
	/// method refreshes it from _listFriends.Count.
	/// </summary>
	private int _friendNum;


	private int mCount
	{
		// Write-only. It sets the application count label and shows both the label and the
		// bulk-delete button only for a positive count. For example, 3 gives "3" and a visible
		// button, while 0 hides both.
		set{
			_friendTotalValue.text = value.ToString();
			
			if( value > 0 )
			{
				_friendTotalValue.gameObject.SetActive (true);
				_leftMenuButtons._allDelete.gameObject.SetActive (true);
			}
			else
			{
				_friendTotalValue.gameObject.SetActive (false);
				_leftMenuButtons._allDelete.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// 新着フレンド数
	/// </summary>
	private int mLabelNewFriendNum
	{
		get{ return _newFriendNum; }
		set
		{
			// Values of zero or below hide the badge. AcceptDelete clamps decrements at 0 before
			// they reach here.
			_newFriendNum = value;
			_label_newFlag.text = value.ToString();
			_label_newFlag.gameObject.SetActive( value > 0 );
		}
	}
	/// <summary>
	/// 新着フレンド数
	/// </summary>
	private int _newFriendNum;

	/// <summary>
	/// フレンド数が上限に達しているかどうか
	/// </summary>
	public bool IsNewFriend
	{
		get
		{
			// Returns true once the friend count has reached the limit. For example, friendMax 30
			// with friendNum 30 gives true. friendNum is refreshed only when a tab is drawn, so
			// the check uses the count from the last redraw.
			Share.CastleRankInformation rankInfo = ShareFactoryDB.INSTANCE.GetCastleData().GetRankingInfo();

			// When ranking info is missing, 100 is taken as the friend limit, as in the friendNum
			// setter.
			return ( ( rankInfo != null ? rankInfo.friendMax : 100 ) <= friendNum );
		}
	}

	/// <summary>
	/// 表示タイプ
	/// </summary>
	public enum ShowType
	{
		acception,	// 承認
		view,		// 一覧
		search		// 検索
	}
	/// <summary>
	/// Scroll position per tab. reset seeds the acception and view keys before any read, because
	/// the indexer reads in the tab methods need them present. The search tab does not use the
	/// scroll view and is never stored.
	/// </summary>
	private Dictionary<ShowType, float> _scrollPositions;

	/// <summary>
	/// 現在の状態
	/// </summary>
	private ShowType nowType;

	/// <summary>
	/// 左メニューのタブボタン一覧
	/// </summary>
	private LeftButtons.TabButtonInfo[] _leftMenuButtonInfos;


	/// <summary>
	/// フレンド一覧
	/// </summary>
	public void showFriend()
	{
		// The communication overlay stays up for the whole request. The callback hides it first,
		// so it closes on both success and failure.
		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
        ShareFriendDB.Instance.GetFriendInfoAsync((arrayListFriend, arrayListApplications, result) =>
        {
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
            if (result != Share.SERVER_CODE.SUCCESS)
            {
                showServerErrorAlert(result);
                return;
            }
            // ToList makes mutable copies, which the approve, reject and delete callbacks later
            // change with Add, Remove and Clear.
            _listFriends = arrayListFriend.ToList();
            _listFriendApplications = arrayListApplications.ToList();
            mCount = _listFriendApplications.Count;

            // Counts friends flagged IsNew for the badge. Five friends with two flagged new give a
            // badge of 2.
            int listCount = 0;
            foreach( Share.FriendData data in _listFriends )
            {
                if( data.IsNew )
                {
                    listCount++;
                }
            }

			mLabelNewFriendNum = listCount;

			// Opening comes last, after both lists are assigned, because reset and every tab
			// method read them.
			controller.Open<GUI_TownB_Friend>();
        });
	}




	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// 表示領域の数
		kgVerticalRingScrollView_View._ringInfo._joinPointNumber = kgVerticalRingScrollView_View.VerticalDrawCount + 1;
		// 各タイプのスクロールポジション
		_scrollPositions = new Dictionary<ShowType, float>();
		//ソートリストインデックス変換
		_typeList = new Share.SORT_TYPE[]{
            Share.SORT_TYPE.LAST_PLAY_DATE,Share.SORT_TYPE.RARITY,Share.SORT_TYPE.ELEMENT, Share.SORT_TYPE.UNIT, Share.SORT_TYPE.LEVEL, Share.SORT_TYPE.RANK };

		// Handlers are added here once per instance. Adding them again would run each click twice.
		observeEvt();

		// フレンドID
        Share.SharePlayerData myData = SharePlayerDB.Instance.GetPlayerData();
        // PlayerId 1234 becomes "000001234" and is then split into "000,001,234" below.
        string idText = string.Format("{0:D9}",myData.PlayerId);//ナンバー９桁、足りない場合は０
        //桁区切り
        _myFriendID.text = idText.Substring( 0, 3 ) + "," + idText.Substring( 3, 3 ) + "," + idText.Substring( 6, 3 );

		// When the focus is left, the ID is rewritten as "000,000,000" that's easier to read.
		EventDelegate.Set(uiButtonInputFocusOnBlur.onDeselect,OnDeselectInputID);

		// Runs last because it needs _scrollPositions and _typeList, which are created above.
		reset();
	}


	/// <summary>
	/// Start
	/// </summary>
	IEnumerator Start()
	{
		// 1フレーム待つ
		yield return null;

		// The layout widths are read one frame after start.
		int clanSpriteWidth = controller.layout.background.width;
		UIWidget obiWidget = _obiClani.GetComponent<UIWidget>();
		// Uniform scale that stretches the band to the background width. A 1280-wide background
		// and a 640-wide sprite give a scale of 2 on x and y.
		float clanSpriteRetio = (float)clanSpriteWidth / (float)obiWidget.width;
		obiWidget.transform.localScale = new Vector3(clanSpriteRetio,clanSpriteRetio,1f);

		int liClanModalP = controller.layout.sideMenu.width;
		// Only x is scaled, to match the side menu width. The height stays unchanged.
		float liClanModalPRetio = (float)liClanModalP / (float)_obiClanModal.width;
		_obiClanModal.transform.localScale = new Vector3(liClanModalPRetio,1f,1f);

		// Scales the scroll view's rows so a row of WidgetSize.x fills the parent widget's width.
		float childScale = kgVerticalRingScrollView_View.transform.parent.GetComponent<UIWidget>().width / kgVerticalRingScrollView_View.WidgetSize.x;
		kgVerticalRingScrollView_View.TargetScale = new Vector3(childScale, childScale, 1f);

		// After one more frame, the anchors are cleared, so the panel keeps the placement it
		// reached and stops following its targets.
		yield return null;

		UIPanel rightPanel = kgVerticalRingScrollView_View.GetComponent<UIPanel>();
		rightPanel.leftAnchor.target = null;
		rightPanel.rightAnchor.target = null;
		rightPanel.bottomAnchor.target = null;
		rightPanel.topAnchor.target = null;
	}

	/// <summary>
	/// OnEnable
	/// </summary>
	void OnEnable()
	{
		_side.storeInfo.show(true);
		_side.sortInfo.show(true);
		// Paired with the removal in OnDisable, so repeated enable and disable cycles never stack
		// handlers.
		_side.sortInfo.onSelected += onSelectedSort;
	}


	/// <summary>
	/// OnDisable
	/// </summary>
	void OnDisable()
	{
		// Leaving the screen clears the new-friend badge.
		mLabelNewFriendNum = 0;

		_side.sortInfo.onSelected -= onSelectedSort;
		_side.hide();
	}


	/// <summary>
	/// リセット
	/// </summary>
	protected override void reset()
	{
		// The acception tab is the starting state. The scroll view is emptied before the lists are
		// redrawn.
		nowType = ShowType.acception;
		kgVerticalRingScrollView_View.ItemCount = 0;
		kgVerticalRingScrollView_View.updatePosition(0f);

		_scrollPositions[ShowType.acception] = 0f;
		_scrollPositions[ShowType.view] = 0f;

        _sortFilterIndex = 0;
        // Index 0 sorts both lists with LAST_PLAY_DATE as the first key. Because nowType is
        // acception, this also draws the application tab.
        onSelectedSort(_sortFilterIndex);

	}


	/// <summary>
	/// 表示開始時
	/// </summary>
	protected override void showing()
	{
        //フィルター設定
        _side.sortInfo.setSortTypes(_typeList, 0);
	}

	/// <summary>
	/// 表示
	/// </summary>
	public override void onShow()
	{
		// 説明
		showInfoWindow();
	}

	/// <summary>
	/// フレンド承認一覧表示
	/// </summary>
	private void showFriendAcceptList()
	{
		// Keeps the side panel count current before the tab draws.
		friendNum = _listFriends.Count;

		// データが無ければ
		bool flag = (_listFriendApplications.Count == 0);
		// The empty-state label appears only when there are no applications, and its text is set
		// only in that case.
		_friendNotApplicationLabel.gameObject.SetActive(flag);

		if( flag )
		{
			_friendNotApplicationLabel.text = "フレンド申請はありません。";
		}

		// Set before showInfoWindow and the scroll refresh, because both of them and
		// onUpdateInfoView choose their data by nowType.
		nowType = ShowType.acception;

		// 現在のスクロールポジション登録
		_scrollPositions[ShowType.view] = kgVerticalRingScrollView_View.ScrollValue;

		controller.setNaviTitle("フレンド承認");
		_leftMenuButtons.showDelete();
		_rightAcceptFriend.gameObject.SetActive( true );
		_rightSearchFriend.gameObject.SetActive( false );

		// The item count bounds the indexes that onUpdateInfoView reads from
		// _listFriendApplications.
		kgVerticalRingScrollView_View.ItemCount = _listFriendApplications.Count;
		kgVerticalRingScrollView_View.updatePosition( _scrollPositions[ ShowType.acception ] );

		showInfoWindow();

		ToggleButtons(_leftMenuButtons._acception);

		// Runs after showDelete, so with zero applications the bulk-delete button ends up hidden
		// even on this tab.
		mCount = _listFriendApplications.Count;

		_side.sortInfo.show(true);
	}

	/// <summary>
	/// フレンド一覧表示
	/// </summary>
	private void showFriendViewList()
	{
		friendNum = _listFriends.Count;

		// The result of this server call is ignored, and the tab draws without waiting for it.
		ShareFriendDB.Instance.SetStatusFriendAsync((serverResultFlag) => {});

		// データが無ければ
		bool flag = (_listFriends.Count == 0);
		_friendNotApplicationLabel.gameObject.SetActive(flag);
		
		if( flag )
		{
			_friendNotApplicationLabel.text = "現在フレンドはいません。\nフレンドはクエストやフレンド検索で見つけることができます。";
		}

		nowType = ShowType.view;

		// 現在のスクロールポジション登録
		_scrollPositions[ShowType.acception] = kgVerticalRingScrollView_View.ScrollValue;
		
		controller.setNaviTitle("フレンド一覧");
		// Bulk delete applies only to applications, so it is hidden on the friend list.
		_leftMenuButtons.hideDelete();
		_rightAcceptFriend.gameObject.SetActive( true );
		_rightSearchFriend.gameObject.SetActive( false );
		
		kgVerticalRingScrollView_View.ItemCount = _listFriends.Count;
		kgVerticalRingScrollView_View.updatePosition( _scrollPositions[ ShowType.view ] );
		
		showInfoWindow();
		
		ToggleButtons(_leftMenuButtons._view);

		_side.sortInfo.show(true);
	}

	/// <summary>
	/// フレンド検索表示
	/// </summary>
	private void showSearchFriend()
	{
		friendNum = _listFriends.Count;

		nowType = ShowType.search;

		controller.setNaviTitle("フレンド検索");
		_leftMenuButtons.hideDelete();
		// Search swaps the list area for the ID entry area, so the scroll view is not refreshed
		// here.
		_rightAcceptFriend.gameObject.SetActive( false );
		_rightSearchFriend.gameObject.SetActive( true );
		
		showInfoWindow();
		
		ToggleButtons(_leftMenuButtons._search);

		// There is nothing to sort on this tab, so the sort panel is hidden and the ID box starts
		// empty.
		_side.sortInfo.hide();
        _searchFriendIDBox.value = string.Empty;
	}

	/// <summary>
	/// インフォーメーション表示
	/// </summary>
	/// <summary>The text set key the info ticker shows; nothing else reads it.</summary>
	private string infoWindowType;

	private void showInfoWindow()
	{
		string dataKey = string.Empty;
		// Maps the current tab to an info text key. Any value that is not listed falls through to
		// the acception key.
		switch( nowType )
		{
			case ShowType.acception:
			default: dataKey = "friendAccept"; break;
			case ShowType.view: dataKey = "friendList"; break;
			case ShowType.search: dataKey = "friendSearch"; break;
		}
		infoWindowType = dataKey;
		controller.info.texts = ShareInfoTextSet.Instance[dataKey];
	}

	/// <summary>
	/// ボタン切り替え
	/// </summary>
	private void ToggleButtons(LeftButtons.TabButtonInfo tgtObj)
	{
		// Built lazily from the serialized tab buttons, and built only once.
		if(_leftMenuButtonInfos == null) _leftMenuButtonInfos = new LeftButtons.TabButtonInfo[]{
				_leftMenuButtons._acception, _leftMenuButtons._view, _leftMenuButtons._search
            };

        foreach( LeftButtons.TabButtonInfo data in _leftMenuButtonInfos )
        {
			// Marks only the tab equal to tgtObj as selected, so exactly one highlight shows.
			data.selectObj = ( data == tgtObj );
        }
	}


	/// <summary>
	/// ソート
	/// </summary>
	private void onSelectedSort( int index )
	{
		_sortFilterIndex = index;

		// Moves the chosen key to the front and keeps the others in their original order. Index 2
		// gives ELEMENT, LAST_PLAY_DATE, RARITY, UNIT, LEVEL, RANK, so ties on the chosen key are
		// broken by the rest.
		List<Share.SORT_TYPE> typeList = _typeList.ToList();
		Share.SORT_TYPE tmpType = typeList[ index ];
		typeList.RemoveAt( index );
		typeList.Insert( 0, tmpType );
		ShareUtils.OrderInfo<Share.FriendData>[] sortArgs = typeList.Select( tit=> orderInfo(tit) ).ToArray();

		// Both lists are reordered whatever the current tab, so switching tabs later shows them
		// already sorted.
		_listFriendApplications = ShareUtils.OrdersBy( _listFriendApplications, sortArgs ).ToList();
		_listFriends = ShareUtils.OrdersBy( _listFriends, sortArgs ).ToList();

		// On the search tab the lists are sorted but nothing is redrawn.
		if( nowType == ShowType.acception )
		{
			// Saving under the current tab lets the redraw restore the same scroll position after
			// the reorder.
			_scrollPositions[ShowType.acception] = kgVerticalRingScrollView_View.ScrollValue;
			showFriendAcceptList();
		}
		else if( nowType == ShowType.view )
		{
			_scrollPositions[ShowType.view] = kgVerticalRingScrollView_View.ScrollValue;
			showFriendViewList();
		}
	}

	/// <summary>
	/// スクロールビューのデータ更新
	/// </summary>
	private void onUpdateInfoView (int realIndex, GUI_TownB_FriendInfoView[] asset)
	{
		// Any tab other than acception reads the friend list.
		List<Share.FriendData> targetList = nowType == ShowType.acception ? _listFriendApplications : _listFriends;

		for( int i=0; i < asset.Length; i++ )
		{
			// realIndex is the data index of asset[0]. With realIndex 4 and three views, rows 4, 5
			// and 6 are filled.
			int serial = realIndex + i;
			
			GUI_TownB_FriendInfoView view = asset[i];
			Share.FriendData data = targetList[serial];
			view.SetFriendData( data );
			// The row mode decides which button appears. The search tab sets none.
			switch( nowType )
			{
			case ShowType.acception:
				view.FrinedInfoView = GUI_TownB_FriendInfoView.FrinedInfoViewType.APPROVAL;
				break;
			case ShowType.view:
				view.FrinedInfoView = GUI_TownB_FriendInfoView.FrinedInfoViewType.DELETE;
				break;
			}

			// 長押し
			view.setOnLongPressView( () => {
				controller.getContents<GUI_TownB_TroopsStatus>().Show( data.FriendTroops, false, GUI_TownB_TroopsStatus.LeaderEffect.none );
			});
			
			// 削除
			view.setOnDelete( () => {
				GUI_TownB_AlertFriendEdit alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertFriendEdit;
				// nowType is read when the button is pressed. The confirm dialog runs the server
				// call only if the user accepts.
				switch( nowType )
				{
				case ShowType.acception: alert.ShowFriendApprovalDelete( view.DataFriend, () => { AcceptApprovalDelete( view.DataFriend ); } ); break;
				case ShowType.view: alert.ShowFriendDelete( view.DataFriend, () => { AcceptDelete( view.DataFriend ); } ); break;
				}
			});
			
			// 承認
			view.setOnApproval( () => {
				// A local check against the last known count. The server can still refuse with
				// ACCEPT_OVER_LIMIT, which AcceptApproval handles.
				if( IsNewFriend )
				{
					GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
					alert.show("フレンドがいっぱいです","フレンド人数が上限に達しているため\nこれ以上フレンド登録することはできません。",null);
					return;
				}
				GUI_TownB_AlertFriendEdit friendEdit = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertFriendEdit;
				friendEdit.ShowFriendApproval( view.DataFriend, () => { AcceptApproval( view.DataFriend ); } );
			});
		}
	}


	/// <summary>
	/// 並び替え取得
	/// </summary>
	private ShareUtils.OrderInfo<Share.FriendData> orderInfo(Share.SORT_TYPE type)
	{
		Func<Share.FriendData, object> aFunc = null;
		// Ascending by default. Element and unit are mapped to ints through OrderVal and sorted
		// descending.
		bool Asc = true;
        switch (type)
        {
            case Share.SORT_TYPE.LAST_PLAY_DATE://プレイ日
				aFunc = (p) => p.LogInTime;
                break;
            case Share.SORT_TYPE.RARITY:		//レア度
				aFunc = (p) => p._leaderData._mDataPart._rarity;
                break;
            case Share.SORT_TYPE.ELEMENT:		//属性
				aFunc = (p) => Share.OrderVal.ToInt(p._leaderData._mDataPart._element);
				Asc = false;
                break;
            case Share.SORT_TYPE.UNIT:			//ユニット
				aFunc = (p) => Share.OrderVal.ToInt(p._leaderData._mDataPart._role);
				Asc = false;
                break;
            case Share.SORT_TYPE.LEVEL:			//レベル
				aFunc = (p) => p.FriendTroops.Level;
                break;
            case Share.SORT_TYPE.RANK:			//武勲
				aFunc = (p) => p.Level;
                break;
        }

		return new ShareUtils.OrderInfo<Share.FriendData>(aFunc, Asc);
	}


	/// <summary>
	/// イベント登録
	/// </summary>
	void observeEvt()
	{
		// フレンド承認リストボタン
		UIEventListener.Get(_leftMenuButtons._acception.button.gameObject).onClick += delegate
		{
			// Each tab button hides the empty-state label first. The list tabs show it again if
			// they are empty, while search leaves it hidden.
			_friendNotApplicationLabel.gameObject.SetActive (false);
			showFriendAcceptList ();
		};
		
		// フレンド一覧ボタン
		UIEventListener.Get(_leftMenuButtons._view.button.gameObject).onClick += delegate
		{
			_friendNotApplicationLabel.gameObject.SetActive (false);
			showFriendViewList ();
		};
		
		// フレンド検索ボタン
		UIEventListener.Get(_leftMenuButtons._search.button.gameObject).onClick += delegate
		{
			_friendNotApplicationLabel.gameObject.SetActive (false);
			showSearchFriend ();
		};
		
		// UIウィジェット更新イベント処理
		kgVerticalRingScrollView_View.updateWidgetsEvt += (realIndex,asset) =>
		{
			// The scroll view passes GameObject-like items, and each is converted to its row
			// component before filling.
			GUI_TownB_FriendInfoView[] views = asset.Select( p=>p.GetComponent<GUI_TownB_FriendInfoView>() ).ToArray();
			onUpdateInfoView( realIndex, views );
		};
	}

	private void showServerErrorAlert( Share.SERVER_CODE code )
	{
		GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
		// Used for the list fetch, which returns only a general server code, so 0 is passed where
		// a friend code would go.
		alert.showServerCommonError( 0, code, null );
	}

	// 入力中のフレンドIDに「,」を入力後フォームに反映させる
	public void OnChangeInputID()
	{
	}


	// フレンドIDを入力して確定処理（実行）
	public void OnSubmitInputID()
	{
		// Only the label's text is reformatted. The input value keeps what was typed.
		_searchFriendIDBox.label.text = ConvertFriendID (_searchFriendIDBox.value);
	}
	
	// 入力中(編集中)のフレンドID加工処理
	private void OnSelectInputID()
	{
		_searchFriendIDBox.label.text = ConvertFriendID (_searchFriendIDBox.value);
	}
	
	// 入力中(編集中)ではないときのフレンドID加工処理
	private void OnDeselectInputID()
	{
		_searchFriendIDBox.label.text = ConvertFriendID (_searchFriendIDBox.value);
	}
	
	// '000,000,000'で表示するためのパラメータ変換メソッド
	private string ConvertFriendID(string aNumText)
	{
		const int aMax = 9;
		// Commas are stripped first, so "12,345" becomes "12345" and is returned as "000,012,345".
		// Empty input is returned as is, which keeps the label blank.
		aNumText = aNumText.Replace( ",", string.Empty );
		if( aNumText.Length <= 0 ) return aNumText;
		
		// Input longer than nine digits keeps only its first nine, so "1234567890" gives
		// "123,456,789".
		if( aNumText.Length > aMax ) aNumText = aNumText.Substring( 0, aMax );
		string idText = string.Format("{0:D9}", int.Parse (aNumText, System.Globalization.NumberStyles.AllowThousands));//ナンバー９桁、足りない場合は０
		
		//桁区切り
		return idText.Substring( 0, 3 ) + "," + idText.Substring( 3, 3 ) + "," + idText.Substring( 6, 3 );
	}
	
	/// <summary>
	/// フレンド申請まとめて削除ボタン
	/// </summary>
	public void OnClickAllDeleteButton()
	{
		GUI_TownB_AlertConfirmBasic alertConfirm = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBasic;
		// The confirm button on the right is shown in deep red because the action cannot be
		// undone.
		alertConfirm.TYPE_RIGHTBUTTON = GUIEnum.ButtonColor.deepRed;
        alertConfirm.IsHideCloseButton = false;
        alertConfirm.show("まとめて削除の確認", 
		                                          "全てのユーザーからのフレンド申請を削除します。\n削除したフレンド申請は元に戻せませんが\n本当によろしいですか？", 
		                                          "削除する", "やめる",
		                                          () => 
		                  {
                            Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
                            // Sends every pending application in one request. On success the local
                            // list is cleared and the redraw hides the bulk-delete button through
                            // mCount.
                            ShareFriendDB.Instance.RejectFriendAsync( _listFriendApplications.ToArray(), (result, returnRes) =>
                            {
                                Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
                                if (ShowErrorDialog(result, returnRes))
                                    return;

                                ShareAction.Instance.GameAction( Share.ACTION.REMOVE, null );
                                _listFriendApplications.Clear();
                                showFriendAcceptList();
                            });
						}, null);
	}
	
	/// <summary>
	/// 検索ボタン
	/// </summary>
	public void OnClickSearchButton()
	{
		GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
		
		// An empty box is rejected before any parsing or request.
		if( _searchFriendIDBox.value == string.Empty )
		{
			alert.show("入力エラー","ユーザーIDが入力されていません。\nユーザーIDを入力してください。",null);
			return;
		}

		//桁区切りを取ってパース
		int sendNumber = int.Parse (_searchFriendIDBox.value.Replace (",", string.Empty));

		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
        ShareFriendDB.Instance.SearchFriendAsyc( sendNumber, (friend, result, returnRes) =>
        {
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
			// The two search-specific codes get their own messages. Every other code then goes
			// through ShowErrorDialog before the request dialog is shown for the friend that was
			// found.
			switch( result )
            {
            case Share.SERVER_FRIEND_CODE.SEARCH_NOT_EXIST:
				alert.show("入力エラー","有効なユーザーIDではありません。\n再度確認して入力してください。",null);
				return;
            case Share.SERVER_FRIEND_CODE.SEARCH_SELF:
				alert.show("入力エラー","自分のユーザーIDです。\nユーザーIDを入力しなおしてください。",null);
				return;
			default:
				if( ShowErrorDialog( result, returnRes ) ) return;

				GUI_TownB_AlertFriendEdit friendEdit = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertFriendEdit;
				friendEdit.ShowFriendRequest( friend, () =>
                {
					AcceptRequest( friend );
				});
				return;
            }
		});
	}
	
	/// <summary>
	/// コピーボタン
	/// </summary>
	public void OnClickCopyButton()
	{
		// Copies the displayed form, with its commas, not the raw PlayerId.
		ClipBoard.Copy(_myFriendID.text);

		GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
		alert.show("コピー完了","ユーザーIDをコピーしました。",null);
	}
	
	/// <summary>
	/// 承認
	/// </summary>
	private void AcceptApproval( Share.FriendData data )
	{
		Share.FriendData tgtData = data;

		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
        ShareFriendDB.Instance.AcceptFriendAsync(tgtData, (flag, returnRes) =>
        {
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
			GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			// The two limit codes are handled before the generic error check, each with its own
			// message.
			switch(flag){
			
			case Share.SERVER_FRIEND_CODE.ACCEPT_OVER_LIMIT://自分のフレンド数上限
				ShareAction.Instance.GameAction( Share.ACTION.TAP, null );
				alert.show("フレンドがいっぱいです","フレンド人数が上限に達しているため\nこれ以上フレンド登録することはできません。",null);
				break;
			case Share.SERVER_FRIEND_CODE.ACCEPT_OVER_LIMIT_OTHER://相手のフレンド数上限
				ShareAction.Instance.GameAction( Share.ACTION.TAP, null );
				alert.show("相手のフレンドがいっぱいです","相手のフレンド人数が上限に達しているため\nフレンド登録できませんでした。",null);
				break;
			default:
				if (ShowErrorDialog( flag, returnRes )) return;

				ShareAction.Instance.GameAction( Share.ACTION.OK, null );
				
				// The accepted user joins the friend list flagged new, and the badge grows by one.
				tgtData.IsNew = true;
				mLabelNewFriendNum++;
				_listFriends.Add( tgtData );
				// The application list only loses an item, so its order still holds and only the
				// friend list is resorted below.
				_listFriendApplications.Remove( tgtData );

				// ソート条件作り直し
				List<Share.SORT_TYPE> typeList = _typeList.ToList();
				Share.SORT_TYPE tmpType = typeList[ _sortFilterIndex ];
				typeList.RemoveAt( _sortFilterIndex );
				typeList.Insert( 0, tmpType );
				ShareUtils.OrderInfo<Share.FriendData>[] sortArgs = typeList.Select( tit=> orderInfo(tit) ).ToArray();

				// リスト並び替え
				_listFriends = ShareUtils.OrdersBy( _listFriends, sortArgs ).ToList();

				// 申請一覧 再表示
				showFriendAcceptList();
				break;
			}
        });
	}

	/// <summary>
	/// フレンド申請の削除
	/// </summary>
	private void AcceptApprovalDelete( Share.FriendData data )
	{
		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
		ShareFriendDB.Instance.RejectFriendAsync( new Share.FriendData[] { data }, (flag, returnRes) =>
        {
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
			if (ShowErrorDialog( flag, returnRes )) return;
			
			ShareAction.Instance.GameAction( Share.ACTION.REMOVE, null );
			
			// 申請一覧から削除
			_listFriendApplications.Remove( data );
			
			// 申請一覧 再表示
			showFriendAcceptList();
		});
	}

	/// <summary>
	/// フレンドリスト削除ボタン
	/// </summary>
	private void AcceptDelete( Share.FriendData data )
	{
		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
		ShareFriendDB.Instance.DeleteFriendAsync(data, (flag, returnRes) =>
        {
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
			if (ShowErrorDialog( flag, returnRes )) return;
			
			ShareAction.Instance.GameAction( Share.ACTION.REMOVE, null );
			
			// Only a friend flagged new lowers the badge, and the value is clamped at 0.
			if(data.IsNew == true)
			{
				mLabelNewFriendNum--;
				if( mLabelNewFriendNum < 0 ) mLabelNewFriendNum = 0;
			}
			
			// 一覧から削除
			_listFriends.Remove( data );
			
			// 一覧 再表示
			showFriendViewList();
		});
	}

	/// <summary>
	/// フレンドリクエスト
	/// </summary>
	private void AcceptRequest( Share.FriendData data )
	{
		Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
		// The request is sent by the found user's userId.
		ShareFriendDB.Instance.ApplyFriendAsync( data.userId, (flag, returnRes) =>
        {
			GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
			switch( flag )
            {
            // Limit, pending and already-friends codes each show their own message and end here
            // without calling ShowErrorDialog.
            case Share.SERVER_FRIEND_CODE.APPLY_OVER_LIMIT:
				alert.show("フレンドがいっぱいです","フレンド人数が上限に達しているため\nこれ以上フレンド登録することはできません。",null);
				return;
            case Share.SERVER_FRIEND_CODE.APPLY_BAD_STATUS:
				alert.show("フレンド申請済みです","このユーザーにはフレンド申請済みです。",null);
				return;
            case Share.SERVER_FRIEND_CODE.APPLY_BAD_STATUS2:
				alert.show("フレンド申請されています","このユーザーからフレンド申請されています。\n承認するとフレンド登録できます。",null);
				return;
            case Share.SERVER_FRIEND_CODE.APPLY_ALREADY:
				alert.show("フレンド登録済みです","このユーザーはフレンド登録済みです。",null);
				return;
            default:
                if (ShowErrorDialog(flag, returnRes))
					return;

				ShareAction.Instance.GameAction( Share.ACTION.OK, null );
				alert.show("フレンド申請しました","フレンド申請が完了しました。",null);
				// Clears the ID box only after a successful application.
				_searchFriendIDBox.value = string.Empty;
				return;
            }
        });
	}

	/// <summary>
	/// エラー時にエラーダイアログ表示
	/// </summary>
	private bool ShowErrorDialog( Share.SERVER_FRIEND_CODE result, Share.SERVER_CODE returnRes )
	{
		// Returns false only when both codes are SUCCESS. Returning true means an error alert was
		// shown and the caller must stop.
		if( result == Share.SERVER_FRIEND_CODE.SUCCESS && returnRes == Share.SERVER_CODE.SUCCESS )
			return false;
		
		ShareAction.Instance.GameAction( Share.ACTION.TAP, null );
		GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
		// The friend code is passed as an int beside the general server code.
		alert.showServerCommonError( (int)result, returnRes, null );
		return true;
	}

	/// <summary>
	/// レイアウト作り直し
	/// </summary>
	public override void setupLayout( GUI_TownB_ContentsLayout layout,UIPanel targetPanel )
	{
		// Anchors all four sides of the black band to the main frame. Start clears anchors only on
		// the scroll panel, not on these widgets.
		_obiClanModal.topAnchor.target = layout.MainFrame;
		_obiClanModal.rightAnchor.target = layout.MainFrame;
		_obiClanModal.bottomAnchor.target = layout.MainFrame;
		_obiClanModal.leftAnchor.target = layout.MainFrame;

		UIWidget obiWidget = _obiClani.GetComponent<UIWidget>();
		obiWidget.leftAnchor.target = layout.MainFrame;
		obiWidget.rightAnchor.target = layout.MainFrame;
		obiWidget.bottomAnchor.target = layout.MainFrame;
		obiWidget.topAnchor.target = layout.MainFrame;
		
		// The bulk-delete button is anchored to the main frame in the same way.
		obiWidget = _leftMenuButtons._allDelete.GetComponent<UIWidget>();
		obiWidget.leftAnchor.target = layout.MainFrame;
		obiWidget.rightAnchor.target = layout.MainFrame;
		obiWidget.bottomAnchor.target = layout.MainFrame;
		obiWidget.topAnchor.target = layout.MainFrame;
	}
	
	/// <summary>
	/// 左側のメニューボタン（承認、一覧、検索）
	/// </summary>
	[System.Serializable]
	class LeftButtons
	{
		public TabButtonInfo _acception;
		public TabButtonInfo _view;
		public TabButtonInfo _search;
		
		public UIButton _allDelete;
		
		/// <summary>
		/// 削除ボタンを出す。申請承認限定
		/// </summary>
		public void showDelete(bool flag = true )
		{
			// Shows or hides the bulk-delete button. mCount can override this after a tab is
			// drawn.
			_allDelete.gameObject.SetActive( flag );
		}
		
		/// <summary>
		/// 削除ボタンを隠す
		/// </summary>
		public void hideDelete(){ showDelete( false ); }

		/// <summary>
		/// 左のメニューから行くタブのボタン
		/// </summary>
		[System.Serializable]
		public class TabButtonInfo
		{
			[SerializeField] GUI_BasicButtonAnimation _button;
			public GUI_BasicButtonAnimation button{ get{ return _button; } }
			[SerializeField] UISprite _selectAsset;
			
			public bool selectObj
			{
				// A tab's selected state is simply whether its highlight sprite is active.
				get{ return _selectAsset.gameObject.activeSelf; }
				set{ _selectAsset.gameObject.SetActive( value ); }
			}
		}
	}

}
