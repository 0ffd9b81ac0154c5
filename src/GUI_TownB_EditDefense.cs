/*
 * Drives the castle-wall defense editing screen, where a 1-based page indicator picks the wall
 * being edited and one minimap view per wall both shows and selects it. Two property views take
 * turns: on each page change the wall is loaded into the hidden view, which then slides in, so the
 * front and back views swap roles. Every edit writes into the DefenseInformation held by
 * ShareDefenseDB and sets its IsUpdate flag. show() must run first so that showing() knows which
 * page to open. Closing is blocked while the wall cost is over its cap; otherwise the edits are
 * sent to the server asynchronously.
 */
using System;
using evrovel.unity;
using Share;
using UnityEngine;
using Gui;
using Gui.alert;

//--------------------------------------
/// <summary>
/// Gui_ town_EditDefense
/// </summary>
[GUI_TownB_ContentsAttribute("GUI/Contents/EditDefense")]
public class GUI_TownB_EditDefense : GUI_TownB_Contents
{
	/// <summary>
	/// Serialized holder that groups the screen's buttons and exposes each one read-only.
	/// </summary>
	[System.Serializable]
	public class Buttons
	{
		[SerializeField] UIButton _btConfirm;	// show defense confirmation
		[SerializeField] UIButton _btPrevious;	// previous page
		[SerializeField] UIButton _btNext;		// next page
		[SerializeField] UIButton _btSwapPrev;
		[SerializeField] UIButton _btSwapNext;	
		[SerializeField] UIButton _btRandom;	// auto formation
		[SerializeField] UIButton _btOk;		// finish editing

		public	UIButton	btConfirm			{ get { return this._btConfirm;		} }
		public	UIButton	btPrevious			{ get { return this._btPrevious;	} }
		public	UIButton	btNext				{ get { return this._btNext;		} }
		public	UIButton	btSwapPrev			{ get { return this._btSwapPrev;	} }
		public	UIButton	btSwapNext			{ get { return this._btSwapNext;	} }
		public	UIButton	btRandom			{ get { return this._btRandom;		} }
		public	UIButton	btOk				{ get { return this._btOk;			} }
	}

	// ---------------------------------------
	#region SerializeFields

	[SerializeField]
	UIWidget	_widgetEditDefensePropertyRoot;
	[SerializeField]
	UIWidget	_titleRoot;
	[SerializeField]
	GUI_TownB_WallMiniMapView[]	_minimapViews;
	/// <summary>
	/// Not serialized; setupEditView fills it with two instances built from the template.
	/// </summary>
	GUI_TownB_EditDefenseProperties[] _defensePropertyViews;
	[SerializeField]
	GUI_TownB_EditDefenseProperties _defensePropertyViewTemplate;
	[SerializeField]
	GameObject _editDefensePropertyRoot;
	[SerializeField]
	GUI_TownB_PageIndicator	_pageIndicator;
	[SerializeField]
	Buttons	_buttons;

	[SerializeField]
	BoxCollider	_closeModeLeaderSettingCollider;

	/// <summary>
	/// Backing field for isLeaderSettingMode. The prev/next handlers read it directly, without
	/// going through the setter.
	/// </summary>
	public bool editModeLeaderSetting = false;
	
	#endregion

	/// <summary>
	/// view index 0, 1
	/// </summary>
	int _defansePropertyIndex = 0;
	/// <summary>
	/// Pairs each property view with the controller that swaps it; _index picks the view on screen
	/// and _indexCached the hidden one.
	/// </summary>
	GUI_TownB_EditView<GUI_TownB_EditDefenseProperties>[] _viewCtrls = new GUI_TownB_EditView<GUI_TownB_EditDefenseProperties>[2];

	Color	_fontcolor;

	kgGesture _swipeHandler;

	// wall index to show when opened
	int _showIndex;
	/// <summary>
	/// Stays false until the first page event after showing(), so that event loads the current view
	/// in place instead of sliding a swap.
	/// </summary>
	bool _isShowed;

	// ---------------------------------------
	/// <summary>
	/// Whether to enable leader-setting mode
	/// 
	/// Preventing screen operation other than leader setting
	/// </summary>
	public bool	isLeaderSettingMode
	{
		get
		{
			return this.editModeLeaderSetting;
		}
		set
		{
			this.editModeLeaderSetting = value;
			// The collider is active only in leader mode; clicking it forwards a click to the
			// leader button, which leaves the mode.
			this._closeModeLeaderSettingCollider.gameObject.SetActive(this.editModeLeaderSetting);
			this.property.labelTitle.gameObject.SetActive(value);
			this.propertyPrevious.labelTitle.gameObject.SetActive(value);
			// Both views are updated so that the hidden view already matches when it slides in
			// after a swap.
			if ( value == true )
			{
				this.property.labelTitle.gameObject.SetActive(true);
				this.propertyPrevious.labelTitle.gameObject.SetActive(true);

				string stringTitle = "武将をタップして防衛リーダーを設定してください";

				this.property.labelTitle.text = stringTitle;
				this.propertyPrevious.labelTitle.text = stringTitle;


				//リーダー設定▼のヒント矢印を非表示化
				this.property.taimageEditor.gameObject.SetActive(false);
				this.propertyPrevious.taimageEditor.gameObject.SetActive(false);
			}

			string	strNaviRight;
			if ( value ) strNaviRight = "設定をやめる";
			else		 strNaviRight = "リーダー設定";

			// Sets the caption on the leader button of both views.
			this.property.keepDefenseState = strNaviRight;
			this.propertyPrevious.keepDefenseState = strNaviRight;

			// Leader mode changes which neighbouring pages can be reached, so the nav buttons are
			// checked again.
			this.updateBtNaviVisible();
		}
	}

	/// <summary>
	/// index<0, 1>
	/// </summary>
	int	_index { get{ return this._defansePropertyIndex; } set{ this._defansePropertyIndex = value%2; } }
	int	_indexCached { get{ return (this._index+1)%2; } }

	//--------------------------------------
	public Buttons	buttons { get { return this._buttons; } }

	/// <summary>
	/// property is the view on screen. propertyPrevious is the hidden view, which the page handler
	/// fills before sliding it in.
	/// </summary>
	public GUI_TownB_EditDefenseProperties	property	{ get { return this._viewCtrls[ this._index ].editView; } }
	public GUI_TownB_EditDefenseProperties	propertyPrevious	{ get { return this._viewCtrls[ this._indexCached ].editView; } }

	/// <summary>
	/// The page indicator is 1-based, so page 1 maps to wallIndex 0.
	/// </summary>
	public int	wallIndex		{ get { return this._pageIndicator.currentIndex-1; } }
	public int	wallNumber	{ get { return this._pageIndicator.currentIndex; } }
	/// <summary>The uid of the troop last put into a wall slot (the defense tutorial makes it the leader).</summary>
	public int	iDefenseTroopsUid	{ get; private set; }

	//--------------------------------------
	// when called first
	public void	show( int index_=0 )
	{
		// Stored here because showing(), which Open triggers, reads it to pick the start page.
		this._showIndex = index_;
		this.controller.Open< GUI_TownB_EditDefense >();
		// Marks the session as having no changes yet; each later edit sets the flag back to true.
		ShareDefenseDB.Instance.IsUpdate = false;
	}

	//--------------------------------------
	public override void	setupLayout( GUI_TownB_ContentsLayout	layout_, UIPanel	panelInitiator_ )
	{
		{
			// All four anchors of both roots follow the layout's side frame.
			this._widgetEditDefensePropertyRoot.leftAnchor.target	= layout_.SideFrame;
			this._widgetEditDefensePropertyRoot.rightAnchor.target	= layout_.SideFrame;
			this._widgetEditDefensePropertyRoot.bottomAnchor.target	= layout_.SideFrame;
			this._widgetEditDefensePropertyRoot.topAnchor.target		= layout_.SideFrame;
		}
		{
			this._titleRoot.leftAnchor.target	= layout_.SideFrame;
			this._titleRoot.rightAnchor.target	= layout_.SideFrame;
			this._titleRoot.bottomAnchor.target	= layout_.SideFrame;
			this._titleRoot.topAnchor.target	= layout_.SideFrame;
		}
	}

	//--------------------------------------
	/// <summary>
	/// 各ビューからリーダー設定モードのオン、オフをトグルする
	/// </summary>
	public bool	toggleLeaderSetting()
	{
		// The setter also updates labels, the collider and nav buttons; the new state is returned.
		this.isLeaderSettingMode = !this.isLeaderSettingMode;
		return this.isLeaderSettingMode;
	}

	//--------------------------------------
	void	Awake()
	{
		// The two views must exist before the handlers that reference them run.
		this.setupEditView();

		for (int i = 0 ; i < this._minimapViews.Length ; ++i)
		{
			// All minimaps start unselected; the page event selects the current one.
			this._minimapViews[ i ].enable = false;
		}

		// observeEvt subscribes to this gesture component's swipe event, so it must be on the same
		// GameObject.
		this._swipeHandler = base.GetComponent<kgGesture>();
		observeEvt();
	}
	void OnEnable(){
		_side.wallCostInfo.show(true);
		_side.wallCostInfo.updateUi(-1,-1);//自分の値としてキャッシュから更新する
	}

	void OnDisable(){
		_side.wallCostInfo.hide();
	}

	//--------------------------------------
	// On open
	protected override void showing()
	{
		// Makes the next page event load the view in place rather than play a swap.
		this._isShowed = false;//ページを跨いだらビューを合わせる

		// _showIndex is 0-based, so the default 0 opens page 1.
		this._pageIndicator.currentIndex	= this._showIndex + 1;

		// Opening always leaves leader mode, which resets the titles, the collider and the button
		// captions.
		this.isLeaderSettingMode = false;

		refreshMinMap();//城外壁更新
	}
	// On open animation completed
	public override void	onShow()
	{
		base.onShow();
		// When the open animation has finished, the visible view is loaded again for the current
		// wall.
		this.property.setDefenseIndex( this.wallIndex );
		_side.wallCostInfo.showUnderLine( this.wallIndex );
	}

	/// <summary>
	/// Fails only when the wall cost is over its cap. On success both out strings stay empty.
	/// </summary>
	public override bool	checkClose( out string title, out string message )
	{
		title = string.Empty;
		message = string.Empty;

		//if the cost exceeds the cap, we cannot close modal
		if(_side.wallCostInfo.isOver){
			title = "コストオーバーです";
			//防衛コストが上限コスト以下になるように武将を入れ替えてください。
			message = "防衛コストが上限コスト以下になるように\n武将を入れ替えてください。";
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true at once; the real result comes through callback. It is true only when both the
	/// defense code and the communication code are NONE; otherwise an error alert is shown.
	/// </summary>
	public override bool checkCloseAsync (System.Action<bool> callback)
	{
		GUI_ServerCommunicate.Instance.show = true;
		ShareDefenseDB.Instance.ApplyDefenseAsync (delegate(SERVER_DEFENSE_CODE retCode, SERVER_CODE retCommunCode) {
			GUI_ServerCommunicate.Instance.show = false;
			if(SERVER_DEFENSE_CODE.NONE == retCode && SERVER_CODE.NONE == retCommunCode){
				callback(true);
			}else{
				GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
				alert.showServerCommonError((int)retCode, retCommunCode);
				callback(false);
			}
		});
		return true;
	}

	//--------------------------------------
	/// <summary>
	/// Put troops into the selected slot of the current wall
	/// </summary>
	public void	exchangeTroops( TroopsData	troopsInfo_ )
	{
		// A null troop becomes uid 0, which SetTroopsUid receives for the chosen slot.
		int	troopsId = (troopsInfo_!=null) ?troopsInfo_.UID :0 ;
		this.iDefenseTroopsUid = troopsId;

		GUI_TownB_WallMiniMapView	view = this._minimapViews[ this.wallIndex ];

		int	index = this.property.showTroopsIndex;
		DefenseInformation	defenseInfo = ShareDefenseDB.Instance.GetDefenseInfo();
		CastleWallInformation castleWallInformation = defenseInfo.GetCastelWallInfo( this.wallIndex );
		// SetTroopsUid returns a second slot whose contents changed, or a negative value; when it
		// is 0 or more, that slot is refreshed too.
		int	replaceSlot = castleWallInformation.SetTroopsUid( index, troopsId );
		this.property.updateTroops( index );
		view.refreshTroops( index );

		if ( 0 <= replaceSlot )
		{
			this.property.updateTroops( replaceSlot );
			view.refreshTroops( replaceSlot );
		}

		// also apply wall HP additional value
		int	additionHp     = defenseInfo.GetCastleWallAdditionHp( this.wallIndex );
		this.property.setHp( defenseInfo.hp, additionHp );

		//DB refresh flag
		ShareDefenseDB.Instance.IsUpdate = true;
	}

	//when defended
	public void	exhangeGuardian( GuardianData	data_ )
	{
		// data_ must not be null, because its Uid is read directly.
		DefenseInformation	defenseInfo = ShareDefenseDB.Instance.GetDefenseInfo();
		CastleWallInformation castleWallInformation = defenseInfo.GetCastelWallInfo( this.wallIndex );
		castleWallInformation.GuardianUid = data_.Uid;
		this.property.updateGuardian();

		// also apply wall HP additional value
		int	additionHp     = defenseInfo.GetCastleWallAdditionHp( this.wallIndex );
		this.property.setHp( defenseInfo.hp, additionHp );

		this._minimapViews[ this.wallIndex ].refreshGuardian();
		//DB refresh flag
		ShareDefenseDB.Instance.IsUpdate = true;
	}

	/// <summary>
	/// Returns null for a missing array or an out-of-range index instead of throwing.
	/// </summary>
	public GUI_TownB_WallMiniMapView getMinMapView( int	index_ )
	{
		if ( this._minimapViews == null || index_ < 0 || this._minimapViews.Length <= index_ )
		{
			return null;
		}
		else
		{
			return this._minimapViews[ index_ ];
		}
	}

	public	void	refreshMinMapLeader()
	{
		for (int i = 0 ; i < this._minimapViews.Length ; ++i)
		{
			this._minimapViews[ i ].refreshLeader();
		}
	}

	void	refreshMinMap()
	{
		for (int i = 0 ; i < this._minimapViews.Length ; ++i)
		{
			this._minimapViews[ i ].refresh();
		}

	}
	//--------------------------------------
	void	observeEvt()
	{
		// Shows the current wall's troops and leader slot in the confirm popup.
		this._buttons.btConfirm.onClick.Add( new EventDelegate( delegate()
		{
			CastleWallInformation info = ShareDefenseDB.Instance.GetDefenseInfo().GetCastelWallInfo( this.wallIndex );
			DefenseConfirm confirm = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertDefense;
			confirm.show( info.GetTroops(), info.leader );
			
		}));
		this._buttons.btPrevious.onClick.Add( new EventDelegate( delegate() {
			// Leader mode skips the guardian wall. Example: wallIndex 2 with guardian 1 steps back
			// 2 pages, from page 3 to page 1, which is wall 0.
			if(!this.editModeLeaderSetting){
				this._pageIndicator.currentIndex--;
			}else{
				DefenseInformation defenseInfo = ShareDefenseDB.Instance.GetDefenseInfo();
				int guardianIndex = defenseInfo.GetGuardianWallIndex();
				this._pageIndicator.currentIndex -= (this.wallIndex-1==guardianIndex)?2:1;//特別対応
			}
		}));
		this._buttons.btNext.onClick.Add( new EventDelegate( delegate() {
			if(!this.editModeLeaderSetting){
				this._pageIndicator.currentIndex++;
			}else{
				DefenseInformation defenseInfo = ShareDefenseDB.Instance.GetDefenseInfo();
				int guardianIndex = defenseInfo.GetGuardianWallIndex();
				// Same skip going forward: wallIndex 0 with guardian 1 steps from page 1 to page
				// 3.
				this._pageIndicator.currentIndex += (this.wallIndex+1==guardianIndex)?2:1;//特別対応
			}
		}));
		// Swaps use fixed wall pairs: the previous button swaps walls 0 and 1, the next button
		// walls 1 and 2.
		this._buttons.btSwapPrev.onClick.Add( new EventDelegate( delegate() {
			swapWall( 0, 1 );
		}));
		this._buttons.btSwapNext.onClick.Add( new EventDelegate( delegate() {
			
			swapWall( 1, 2 );
		}));

		// callback during page switching
		this._pageIndicator.updatePageEvt += delegate( int prev , int current )
		{
			// minimap selected state
			if ( 0 < prev )
			{
				this._minimapViews[ prev-1 ].enable = false;
			}
			// wallIndex already reflects the new current page.
			this._minimapViews[ this.wallIndex ].enable = true;

			// selected wall information switch
			_side.wallCostInfo.showUnderLine( this.wallIndex );

			// Page switching button hiding control	(processing of moving to previous page / next page)
			this.updateBtNaviVisible();

			// hide confirm on the guardian wall
			this._buttons.btConfirm.gameObject.SetActive( !(( this.wallIndex ) == ( ShareDefenseDB.Instance.GetDefenseInfo().GetGuardianWallIndex() )) );

			//First time only
			if(!this._isShowed){
				this.property.setDefenseIndex( this.wallIndex );
				this._isShowed = true;
			}else{
				//If it is the same page, do not swap the view
				if(prev==current) return;
				// Loads the new wall into the hidden view and slides left when moving forward,
				// right when moving back. _index++ then makes the hidden view the front one.
				this.propertyPrevious.setDefenseIndex( this.wallIndex );
				GUI_TownB_EditView.Direction dir = (prev<current) ?GUI_TownB_EditView.Direction.left :GUI_TownB_EditView.Direction.right;
				GUI_TownB_EditView.Swap( this._viewCtrls[ this._index ], this._viewCtrls[ this._indexCached ], dir );
				this._index ++;
			}
		};
		//swipe
		this._swipeHandler.swipeEvt += (gestureDirection_) => {


			if(!Gui.Root.Instance.isInputEnabled){
				return;
			}
			if(GUI_TownB_AlertWindowEx.Instance.gameObject.activeInHierarchy){
				return;
			}
			switch(gestureDirection_){
			case kgGesture.Direction.left:			this.buttons.btPrevious.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);		break;
			case kgGesture.Direction.right:		this.buttons.btNext	.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);		break;
			}
		};


		// Plays the close sound, then calls the leader button's onClick directly, which toggles
		// leader mode off in the property view.
		UIEventListener.Get( this._closeModeLeaderSettingCollider.gameObject ).onClick += delegate( GameObject go )
		{
			ShareAction.instance.GameAction(ACTION.CLOSE);
			var texec = UIEventListener.Get( this.property.buttonLeaderSetting.gameObject );
			texec.onClick( texec.gameObject );
		};

		foreach ( var minimap in this._minimapViews )
		{
			// Each loop pass keeps its own copies for the closures. Tapping a minimap jumps to
			// page index+1.
			GUI_TownB_WallMiniMapView	locminimap		= minimap;	//note:savecapture
			int							locViewIndex	= System.Array.IndexOf( this._minimapViews, minimap );

			UIEventListener listner = UIEventListener.Get( locminimap.gameObject );
			listner.onClick += delegate( GameObject go ) {
				ShareAction.instance.GameAction(ACTION.SELECT);
				this._pageIndicator.currentIndex = locViewIndex + 1;
			};
			// Pressing shrinks the minimap to 0.9. Releasing pops it to 1.1, then eases it back to
			// 1 over 0.15 seconds.
			listner.onPress += delegate( GameObject go , bool press) {
				if (press) {
					go.transform.localScale = Vector3.one * 0.9f;
				} else {
					go.transform.localScale = Vector3.one * 1.1f;
					iTween.ScaleTo(go, iTween.Hash("scale", Vector3.one, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
				}
			};
		}

		// Setting 自動編成
		UIEventListener.Get(this._buttons.btRandom.gameObject	).onClick += delegate(GameObject go)
		{


			// After the DB is filled automatically, the current view, all minimaps and the cost
			// display are rebuilt from it.
			ShareDefenseDB.Instance.RandomEditDefenseInfo();						// 編成設定
			this.property.setDefenseIndex(this.wallIndex);		// 編集領域更新
			refreshMinMap();													// ミニマップ更新
			_side.wallCostInfo.updateUi(-1 ,-1);

			//DB refresh flag
			ShareDefenseDB.Instance.IsUpdate = true;
		};
		// Setting 城の編成
		UIEventListener.Get( this._buttons.btOk.gameObject		).onClick += delegate( GameObject go )
		{
			// Over cost shows the alert; otherwise the proxy is told to show the defense preview.
			string title, message;
			if ( !this.checkClose( out title, out message ) )
			{
				GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
				alert.show( title, message,null );
			} else {
				Gui.SingletonBase <GUI_TownB_Proxy>.Instance.notifyDefensePreviewEvt();
			}
		};
	}
	/// <summary>
	/// Previous is hidden on page 1 and next on the last page. In leader mode, a button is also
	/// hidden when its only target is the guardian wall: guardian 0 on page 2 hides previous.
	/// </summary>
	void	updateBtNaviVisible()
	{
		this.buttons.btPrevious.gameObject.SetActive( 1 < this._pageIndicator.currentIndex );
		this.buttons.btNext	.gameObject.SetActive( this._pageIndicator.currentIndex < this._pageIndicator.length );

		if ( this.isLeaderSettingMode )
		{
			int guardianIndex = ShareDefenseDB.Instance.GetDefenseInfo().GetGuardianWallIndex();
			if ( this._pageIndicator.currentIndex==2 && guardianIndex==0 )
				this.buttons.btPrevious.gameObject.SetActive(false);
			// Page length-1 is the second-to-last wall, so next would land on a last-wall
			// guardian.
			if ( this._pageIndicator.currentIndex==this._pageIndicator.length-1 && guardianIndex==this._pageIndicator.length-1 )
				this.buttons.btNext.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Swaps two walls in the DB. The visible view reloads only if it shows one of them, then both
	/// minimaps, the cost and the confirm button are updated, since the guardian may have moved.
	/// </summary>
	void	swapWall( int index0_, int index1_ )
	{
		DefenseInformation	defenseInfo = ShareDefenseDB.Instance.GetDefenseInfo();
		defenseInfo.SwapWall( index0_, index1_ );

		if ( this.wallIndex == index0_ || this.wallIndex == index1_ )
		{
			// the shown wall was swapped
			this.property.setDefenseIndex( this.wallIndex );
		}

		// contents switch
		this._minimapViews[ index0_ ].refresh();
		this._minimapViews[ index1_ ].refresh();

		_side.wallCostInfo.updateUi(-1 ,-1);
		_side.wallCostInfo.showUnderLine( this.wallIndex );

		//DB refresh flag
		ShareDefenseDB.Instance.IsUpdate = true;

		// hide confirm on the guardian wall
		this._buttons.btConfirm.gameObject.SetActive( !(( this.wallIndex ) == ( ShareDefenseDB.Instance.GetDefenseInfo().GetGuardianWallIndex() )) );
	}

	/// <summary>
	/// Destroys any existing children, then builds two views from the template, named with the
	/// suffixes 1 and 2. The second starts inactive; each gets a back-reference and a controller,
	/// and the hidden slot is then hidden through its controller.
	/// </summary>
	void	setupEditView()
	{
		// delete
		evrovel.unity.Utils.DestroyAllChildren( this._editDefensePropertyRoot );

		// Generate each view individually
		this._defensePropertyViews = new GUI_TownB_EditDefenseProperties[2];
		for (int i = 0 ; i < 2 ; ++i)
		{
			GameObject instanceView = Gui.Root.InstantiatePrefab( this._defensePropertyViewTemplate.gameObject, this._editDefensePropertyRoot.transform );
			instanceView.transform.localPosition = Vector3.zero;
			instanceView.name = this._defensePropertyViewTemplate.name + (i+1).ToString();

			var view = instanceView.GetComponent<GUI_TownB_EditDefenseProperties>();
			this._defensePropertyViews[ i ] = view;

			// the second view starts hidden
			if (1 == i)
			{
				instanceView.SetActive(false);
			}

			view.editDefense = this;
			this._viewCtrls[ i ] = new GUI_TownB_EditView<GUI_TownB_EditDefenseProperties>(view);
		}

		this._viewCtrls[ _indexCached ].hide();
	}
}
