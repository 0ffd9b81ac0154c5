/*
 * Drives the sortie party editing screen. On showing it loads the castle data and party list, then
 * builds a page indicator with one page per party. Two edit views take turns as the visible page:
 * on a page change the hidden one is filled with the new party and slid in while the other slides
 * out. A slot exchange writes the troop UID into the current party and redraws its view. Leaving
 * the screen first checks every party for a leader and for a cost within the barracks limit, then
 * applies the parties to the server asynchronously.
 */
using UnityEngine;

using evrovel.unity;

using Gui.alert;
using Gui.pvp.detail;


using Gui;

using Share;

/// <summary>
/// グループ - 出撃部隊、出撃部隊作成リスト
/// </summary>
[GUI_TownB_Contents( "GUI/Contents/EditParty")]
public class GUI_TownB_EditParty : GUI_TownB_Contents
{
	// -- 定数

	// -- クラス

	[System.Serializable]
	private class UI
	{
		public GameObject	partyView;
		public UIButton		btPrevious;
		public UIButton		btNext;
	}

	[System.Serializable]
	public class SysParam
	{
		[SerializeField]
		private Color	_mismatchSp	=	Color.red;

		public Color	mismatchSp{ get { return _mismatchSp;}}
	}

	// -- 変数

	[SerializeField]
	private	UI						_ui;
	[SerializeField]
	private	SysParam				_sysParam;
	[SerializeField]
	private GUI_TownB_PageIndicator	_pageTgl;
	[SerializeField]
	private	GUI_TownB_EditPartyProperties[]	_partyEditPropertiesArr;
	[SerializeField]
	private	UISprite				_campBack;				// キャンプ用バック画像
	[SerializeField]
	private	UIButton				_randumBtn;
	[SerializeField]
	private	UIButton				_statusBtn;
	[SerializeField]
	private	UIButton				_offenseListBtn;		// 出撃確認リストボタン

	/// <summary>
	/// Zero-based party index to open on the next refresh, where -1 means the camp party.
	/// setupPartyInfoPairList uses it once and then resets it to -1.
	/// </summary>
	public	int	firstPartyNo	=	-1;

	/// <summary>
	/// Slot in _editViewList of the view now on screen, which is the one hidden on the next swap.
	/// The other slot holds the off-screen view that gets filled next.
	/// </summary>
	private	int	editViewListIndex;

	// 編集画面のリスト
	private	GUI_TownB_EditView< GUI_TownB_EditPartyProperties>[]	_editViewList	=	new GUI_TownB_EditView< GUI_TownB_EditPartyProperties>[2];
	/// <summary>
	/// Parties fetched in loadPartyData. checkClose validates each of them, and exchangeTroops
	/// indexes this array by partyIndex.
	/// </summary>
	private Share.TroopsPartyInformation[] _partyArray;

	/// <summary>
	/// False until the first page event after showing. That event fills the current view directly,
	/// and later events animate a swap.
	/// </summary>
	private	bool					_requestJump	=	false;
	private	bool					_swapFlag;
	private	Share.CastleData		_castleData;


	// -- プロパティ

	public	SysParam	sysParam	{ get { return _sysParam;}}
	/// <summary>
	/// The page indicator is one-based, so page 1 maps to party index 0.
	/// </summary>
	public	int			partyIndex	{ get { return _pageTgl.currentIndex - 1; } }		// 現在編集中のパーティーインデックス

	private	int	hideListIndex
	{
		get { return editViewListIndex; }
		// Wraps modulo the list length, so with two views incrementing alternates between 0 and 1.
		set { editViewListIndex = value % _editViewList.Length; }
	}

	private	int	showListIndex
	{
		// The other view: hide 0 gives show 1, and hide 1 gives show 0.
		get { return (hideListIndex + 1) % _editViewList.Length; }
	}

	/// <summary>
	/// リストに現在表示してる編集画面
	/// </summary>
	/// <value>The current.</value>
	public	GUI_TownB_EditPartyProperties	current
	{
		get { return _editViewList[hideListIndex].editView; }
	}

	/// <summary>
	/// 次表示する編集画面
	/// </summary>
	/// <value>The next.</value>
	public GUI_TownB_EditPartyProperties	next
	{
		get	{ return _editViewList[showListIndex].editView; }
	}

	// スワップ中かどうか
	public	bool	swapping
	{
		get { return _swapFlag; }
		private set { _swapFlag = value; }
	}

	public Share.CastleData castleData
	{
		get { return _castleData; }
		private set { _castleData = value; }
	}


    // -- クラス関数

	// 出撃部隊画面表示
	public	void	show( int partyNo, bool random = false)
	{
		// Read by setupPartyInfoPairList as the starting page, once.
		firstPartyNo	=	partyNo;
		controller.Open< GUI_TownB_EditParty>();

		// Random mode sets the shared random-formation flag, and normal mode clears it.
		if ( random == true)
		{
			ShareTroopsDB.GetInstance().enableRandomFormation	=	true;
		}
		else
		{
			ShareTroopsDB.GetInstance().enableRandomFormation	=	false;
		}
	}

	private void	Awake()
	{
	    observeEvt();
	}

	protected override void showing()
	{
        // Reset so that the first page event raised by the indicator setup in refresh fills the
        // current view without animation.
        _requestJump        =   false;

		refresh();
	}

	/// <summary>
	/// Stops at the first party that has no leader in slot 0 or whose cost exceeds
	/// BarracksMaxSpace, and returns its title and message. For example, cost 52 with a limit of 50
	/// fails, while cost 50 passes. When every party passes, both strings stay empty.
	/// </summary>
	public override bool checkClose( out string title, out string msg)
	{
		title	=	string.Empty;
		msg		=	string.Empty;

		foreach ( var i in _partyArray)
		{
			// リーダーのいないパーティをチェック
			var leaderTroopsData	=	i.GetTroopsData( 0);

			// リーダー未配属
			if ( leaderTroopsData == null)
			{
				title	=	"リーダー武将がいません";
				msg		=	"リーダー武将をパーティーに入れて下さい。";
				return	false;
			}
			// コスト超過
			else if ( castleData.BarracksMaxSpace < i.GetCost())
			{
				title	=	"コストオーバーです";
				msg		=	"パーティーコストが上限コスト以下になるように\n";
				msg		=	msg + "武将を入れ替えてください。";
				return	false;
			}
		}

		// 終了許可
		return	true;	// 終了していいよ
	}

	/// <summary>
	/// Shows the communicating indicator and applies the party edits through ShareTroopsDB. It
	/// returns true at once, before the server answers, and the outcome arrives later through
	/// callback.
	/// </summary>
	public	override	bool	checkCloseAsync( System.Action< bool> callback)
	{
		System.Action< bool>	finish	=	callback;

		// process -- start.
		GUI_ServerCommunicate.Instance.show	=	true;

		ShareTroopsDB.GetInstance().ApplyPartyAsync
		(
			( troopsDbErr, serverErr)	=>
			{
				// process -- changed.
				GUI_ServerCommunicate.Instance.show	=	false;

				// A troops DB code or a server code other than SUCCESS counts as failure. The
				// alert shows both codes and the callback gets false.
				if ( ( troopsDbErr != Share.SERVER_BARRACKS_CODE.SUCCESS) || ( serverErr != Share.SERVER_CODE.SUCCESS))
				{
					GUI_TownB_AlertBasic	alertBasic	=	GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
					alertBasic.showServerCommonError( (int)troopsDbErr, serverErr);
					finish( false);
					return;
				}

                Gui.HomeBackContents    contents    =   SingletonBase< Gui.HomeBackContents>.Instance;
                // On success the home troops data set is updated before true is reported.
                contents.updateTroopsDataSet();

				finish( true);
				return;
			}
		);

		return	true;
	}

	/// <summary>
	/// 出撃武将の入れ替え
	/// </summary>
	/// <param name="tdata">Tdata.</param>
	public void exchangeTroops( Share.TroopsData tdata)
	{
		// Writes the chosen troop into the slot last tapped (partySlotIndex) of the current party.
		// A null tdata writes UID 0.
		GUI_TownB_EditPartyProperties	editParty	=	current;
		Share.TroopsPartyInformation	partyInfo	=	_partyArray[ partyIndex];

        int	next_unit_no    =   0;
        if ( null != tdata)
        {
            next_unit_no    =   tdata.UID;
        }

		// A non-negative result names a second slot whose content changed, and that slot is read
		// back from the party and redrawn. A negative result means only the target slot changed.
		int toOtherSlot	=	partyInfo.SetTroopsUid( editParty.partySlotIndex, next_unit_no);

		editParty.setTroopData( editParty.partySlotIndex, tdata);

		if ( toOtherSlot >= 0)
		{
			tdata	=	partyInfo.GetTroopsData( toOtherSlot);
			editParty.setTroopData( toOtherSlot, tdata);
		}

		// Totals are recomputed after both slots are redrawn.
		editParty.refreshUiParameter();

		ShareTroopsDB.GetInstance().enableRandomFormation	=	true;
	}

	/// <summary>
	/// 出撃武将の入れ替え.
	/// </summary>
	/// <param name="tdataUid">
	/// 出撃武将のユニークID.
	/// </param>
	public void exchangeTroops( int tdataUid)
	{
		// Resolves the UID through ShareTroopsDB and hands the result to the TroopsData overload.
		ShareTroopsDB	db		=	ShareTroopsDB.GetInstance();
		Share.TroopsData	data	=	db.GetTroopsDataByUid( tdataUid);
		exchangeTroops( data);
	}

	/// <summary>
	/// Anchors this screen's widget to the main frame on all four sides. The camp background,
	/// status button and offense-list button are anchored on left and right only, so they stretch
	/// horizontally with it.
	/// </summary>
	public override void setupLayout( GUI_TownB_ContentsLayout layout, UIPanel panel)
	{
		var widget						=
		GetComponent< UIWidget>	();
		widget.leftAnchor.target		=	layout.MainFrame;
		widget.rightAnchor.target		=	layout.MainFrame;
		widget.bottomAnchor.target		=	layout.MainFrame;
		widget.topAnchor.target			=	layout.MainFrame;	

		// キャンプ用背景
		widget							=	_campBack.GetComponent< UIWidget>	();
		widget.leftAnchor.target		=	layout.MainFrame;
		widget.rightAnchor.target		=	layout.MainFrame;

		widget							=	_statusBtn.GetComponent< UIWidget>	();
		widget.leftAnchor.target		=	layout.MainFrame;
		widget.rightAnchor.target		=	layout.MainFrame;

		widget							=	_offenseListBtn.GetComponent< UIWidget>	();
		widget.leftAnchor.target		=	layout.MainFrame;
		widget.rightAnchor.target		=	layout.MainFrame;
	}

	/// <summary>
	/// Called once from Awake. Handlers read partyIndex and current when they fire, so they always
	/// act on the page shown at that moment.
	/// </summary>
	private	void	observeEvt()
	{
		ShareAction	act	=	ShareAction.Instance;

		//  ページスワイプ時
		var	gestureComponent	=	GetComponent< kgGesture>();
		if ( gestureComponent != null)
		{
			gestureComponent.swipeEvt += 
			(	dir)	=>
			{
				// Swipes are ignored while the side menu's isAction flag is false, which
				// swapEditView sets during its animation, or while an alert window is open.
				if ( Gui.Root.sideMenu.isAction == false)
				{
					return;
				}

				if( GUI_TownB_AlertWindowEx.Instance.gameObject.activeInHierarchy == true)
				{
					return;
				}

				if ( dir == kgGesture.Direction.left)
				{
					Share.CastleData	castle	=	ShareFactoryDB.GetInstance().GetCastleData();
					// The tap sound plays only when a later page exists. The index is incremented
					// either way and handed to the page indicator.
					if ( _pageTgl.currentIndex < castle.maxPartyNum)
					{
						act.GameAction(Share.ACTION.TAP, null);
					}

					_pageTgl.currentIndex++;
				}
				else if ( dir == kgGesture.Direction.right)
				{
					// Same as the left swipe, mirrored: the sound plays only when a previous page
					// exists.
					if ( 1 < _pageTgl.currentIndex)
					{
						act.GameAction(Share.ACTION.TAP, null);
					}

					_pageTgl.currentIndex--;
				}
			};
		}


		// The buttons only move the indicator, and the page event handler below does the view
		// work.
		UIEventListener.Get( _ui.btNext.gameObject).onClick	+=
		(	go)	=>
		{
			_pageTgl.currentIndex++;
		};

		UIEventListener.Get( _ui.btPrevious.gameObject).onClick	+=
		(	go)	=>
		{
			_pageTgl.currentIndex--;
		};

		UIEventListener.Get( _randumBtn.gameObject).onClick	+= ( go) =>
		{
			ShareTroopsDB	db	=	ShareTroopsDB.GetInstance();
			// Randomizes the party in the DB, then reloads the current view from the DB.
			db.RandomEditPartyInfo( partyIndex);

			current.setPartyIndex( partyIndex);

			ShareTroopsDB.GetInstance().enableRandomFormation	=	true;
		};

		UIEventListener.Get( _statusBtn.gameObject).onClick	+=
		(	go)	=>
		{
			// Shows the SP alert for all troops of the current party, read fresh from
			// ShareTroopsDB.
			var	spConfirm	=	GUI_TownB_AlertWindowEx.Instance.realContents.spAlert;

			var	party	=	ShareTroopsDB.GetInstance().GetPartyByIndex( partyIndex);

			spConfirm.show( party.GetTroopsDataSet(), 0);
		};

		UIEventListener.Get( _offenseListBtn.gameObject).onClick	+=
		(	go)	=>
		{
			OffenseConfirm	offenseConfirm	=	GUI_TownB_AlertWindowEx.Instance.realContents.alertOffense;

			var				party			=	ShareTroopsDB.GetInstance().GetPartyByIndex( partyIndex);

			offenseConfirm.show( party.GetTroopsDataSet(), 0);
		};

		// ページが切り替わった時
		_pageTgl.updatePageEvt +=
		(	prev, curr)	=>
		{
			// Previous shows only after page 1, and next only before the last page. For example,
			// with 3 pages, page 3 shows only previous.
			_ui.btPrevious.gameObject.SetActive( (curr > 1));
			_ui.btNext.gameObject.SetActive( (curr < _pageTgl.length));

			// First event after showing: the visible view is filled directly with no swap.
			if ( _requestJump == false)
			{
				current.setPartyIndex( curr-1);
				_requestJump	=	true;
			}
			else
			{
				// Reselecting the same page does nothing.
				if ( prev == curr)
				{
					return;
				}

				next.setPartyIndex( curr-1);

				// A higher page slides right and a lower page slides left. The indices then flip,
				// so the newly shown view becomes current.
				GUI_TownB_EditView.Direction	direction	=	(prev < curr) ? GUI_TownB_EditView.Direction.right : GUI_TownB_EditView.Direction.left;

				GUI_TownB_EditView.Swap( _editViewList[ hideListIndex], _editViewList[ showListIndex],
										direction, true);

				hideListIndex	++;

			}
		};
	}

	/// <summary>
	/// Party data must load first, because setupPartyInfoPairList reads castleData and _partyArray.
	/// </summary>
	private	void	refresh()
	{
		// パーティー情報更新
		loadPartyData();

		// 部隊情報を出力
		setupPartyInfoPairList();
	}

	/// <summary>
	/// 出撃部隊情報の読み込み
	/// </summary>
	private	void	loadPartyData()
	{
		castleData	=	ShareFactoryDB.GetInstance().GetCastleData();
		_partyArray	=	ShareTroopsDB.GetInstance().GetParties();
	}

	/// <summary>
	/// Loads a party into one of the two views and marks it when it is the castle's camp party.
	/// </summary>
	private	void	updateEditView( int partyIndex, int listIndex)
	{
		var	view	=	_editViewList[ listIndex].editView;

		view.setPartyIndex( partyIndex);

		// 出撃パーティチェック
		view.isCampParty	=	( castleData.campPartyIndex == partyIndex);
	}

	private	void	setupPartyInfoPairList()
	{
		// The views are wrapped only on the first refresh. The first two entries of
		// _partyEditPropertiesArr become the alternating pair, with this screen as their owner.
		if ( _editViewList[0] == null)
		{
			for ( int i = 0; i < _editViewList.Length; i++)
			{
				// インスタンス作成
				var	view	=	_partyEditPropertiesArr[i];
				view.setupSimpleView();
				view.owner	=	this;

				_editViewList[i]	=	new GUI_TownB_EditView< GUI_TownB_EditPartyProperties>( view);
			}
		}

		// The start page comes from firstPartyNo once, then falls back to the camp party. For
		// example, firstPartyNo 2 opens page 3 and is reset to -1.
		int	index	=	0;
		if ( 0 <= firstPartyNo)
		{
			index		=	firstPartyNo;
			firstPartyNo=	-1;
		}
		else
		{
			// 開始時は出撃になっている部隊。
			index	=	castleData.campPartyIndex;
		}

		// セットした成果以外消しておくかね。
		_editViewList[ showListIndex].hide();


		int num	=	_partyArray.Length;

		// The indicator gets one page per party and starts at index+1. Its page event then fills
		// current, because _requestJump is false.
		_pageTgl.setup( num, index+1);

		alignCenterPageToggles();
	}

	/// <summary>
	/// Sets the grid's left anchor to minus half the total toggle width plus half a cell, which
	/// centres the row. For example, 5 toggles of width 40 give -100 + 20 = -80.
	/// </summary>
	private	void	alignCenterPageToggles()
	{
		var	grid	=	_pageTgl.mContent;
		var	widget	=	grid.GetComponent< UIWidget>();

		float	anchorAbsoluteFloat	=	grid.cellWidth * _pageTgl.length;
		int		anchorAbsolute		=	(int)(-anchorAbsoluteFloat / 2.0f);

		widget.leftAnchor.absolute	=	anchorAbsolute + (int)(grid.cellWidth / 2.0f);
	}

	/// <summary>
	/// Locks the side menu and navigation while both views animate. When the fade-in completes it
	/// unlocks them and clears swapping. The indices flip immediately, not on completion.
	/// </summary>
	private	void	swapEditView( GUI_TownB_EditView.Direction direction)
	{
		swapping						=	true;

		Gui.Root.sideMenu.isAction	=	false;

		controller.naviInteractable	=	false;

		var	hideView	=	_editViewList[ hideListIndex];
		hideView.fadeout( direction, null);

		var	showView	=	_editViewList[ showListIndex];
		showView.fadein( direction, () =>
		{
			controller.naviInteractable	=	true;

			Gui.Root.sideMenu.isAction	=	true;

			swapping						=	false;
		});

		hideListIndex++;
	}
}
