/*
 * Shows and edits one castle wall: either five troop slots or a single guardian slot, with a
 * leader mark, a title line and an HP label. Data is read from ShareDefenseDB's DefenseInformation
 * through setDefenseIndex, which must be called before the slot handlers fire because they read
 * wallinfo. Awake first builds the slot views, then subscribes to them. A tap on a slot either
 * opens troop selection or, in leader mode, sets the leader on the owning edit screen. Leader
 * changes are written to the DB, and the owner's minimaps are refreshed.
 */
using UnityEngine;
using evrovel.unity;
using Share;
using Gui;

/// <summary>
/// Defense wall view
/// 
/// One of the two views held by the defense editing module; they are swapped on page change
/// </summary>
public class GUI_TownB_EditDefenseProperties : MonoBehaviour
{
	/// <summary>
	/// Prefabs and grid for the slot views; addDepth is added to the depth of each created widget.
	/// </summary>
	[System.Serializable]
	class Setup
	{
		public GUI_TownB_UnitSimpleView		unitSimpleViewPrefab;
		public GUI_TownB_GuardianSimpleView	guardianSimpleViewPrefab;
		public UIGrid	troopsGrid;
		public UISprite	indexSpritePrefab;
		public int		addDepth = 20;
	}

	// ---------------------------------------
	#region SerializeField

	[SerializeField] Setup m;

	[SerializeField] UILabel	lbWallIndex;
	[SerializeField] UILabel	lbLeaderdescription;			//チーム長なし
	[SerializeField] UISprite	_tame;	//leader mark
	[SerializeField] UILabel	lbHp;

	/// <summary>
	/// Reads or writes the text of the first label under the leader button.
	/// </summary>
	public string	keepDefenseState
	{
		get
		{
			return Gui.Root.FindComponentInChildren<UILabel>(this.buttonLeaderSetting.transform).text;
		}
		set
		{
			Gui.Root.FindComponentInChildren<UILabel>(this.buttonLeaderSetting.transform).text	= value;
		}
	}

	[SerializeField]
	UIButton	_btLeaderSetting;

	#endregion
	GUI_TownB_UnitSimpleView[]	_unitSimpleViews;
	GUI_TownB_GuardianSimpleView	_guardianSimpleView;

	/// <summary>
	/// wall number
	/// </summary>
	public int	_wallNo;

	/// <summary>
	/// Wall information being shown
	/// </summary>
	CastleWallInformation	wallinfo;
	GUI_TownB_EditDefense	_editDefense;

	// Edit personnel index
	int _showTroopsIndex;



	public GUI_TownB_EditDefense	editDefense { set{ this._editDefense = value; } get{ return this._editDefense; } }

	public	UISprite	taimageEditor			{ get { return this._tame; } }	// leader mark
	public	UILabel		labelTitle				{ get{ return this.lbLeaderdescription; }}
	public	UIButton	buttonLeaderSetting		{ get { return this._btLeaderSetting; } }

	/// <summary>
	/// Wall number 3 gets a fixed final-line label; other numbers are formatted into the numbered
	/// label.
	/// </summary>
	public int			wallNumber					{ get { return this._wallNo; } private set { this._wallNo = value; if(this._wallNo==3){ lbWallIndex.text = string.Format("最終防衛ライン"); }else{ lbWallIndex.text = string.Format("防衛ライン{0}", this._wallNo ); } } }
	public int			wallIndex	{ get { return this.wallNumber-1; } }

	public int			showTroopsIndex { get { return this._showTroopsIndex; } private set { this._showTroopsIndex = value; } }

	public void	setDefenseIndex( int index_ )
	{
		DefenseInformation	defenseInfo = ShareDefenseDB.Instance.GetDefenseInfo();
		CastleWallInformation castleWallInformation = defenseInfo.GetCastelWallInfo( index_ );
		setWallinfo( castleWallInformation );
	}

	/// <summary>
	/// Update HP
	/// </summary>
	public void	setHp( int hp_, int	additionHp_ )
	{
		// Both values are capped at 9999999 on their own, and the extra part is added only when
		// positive. Example: 12000000 and 500 give "9999999+500".
		const int	MaxHp = 9999999;

		if ( MaxHp < hp_ )
		{
			hp_ = MaxHp;
		}
		if ( additionHp_ > MaxHp )
		{
			additionHp_ = MaxHp;
		}


		string	strHp = hp_.ToString();
		if ( 0 < additionHp_ )
		{
			strHp = strHp + "+" + additionHp_.ToString();
		}

		lbHp.text = strHp;
	}

	/// <summary>
	/// Updating one Troops slot of the Wall
	/// 
	/// If the slot held the leader and is now empty, the leader is cleared
	/// </summary>
	/// <param name="index_">slot index.</param>
	public void	updateTroops( int index_ )
	{
		// Wall's Troops	Obtained
		Share.TroopsData troopsData = wallinfo.GetTroops( index_ );
		// Sets the slot view from the wall's current troop in that slot.
		this.setTroopsData( index_, troopsData );

		// If the emptied slot held the leader, the leader is cleared in the DB and the marks are
		// redrawn.
		if ( null == troopsData && this.wallinfo.leader == index_ )
		{
			DefenseInformation defenseInfo = ShareDefenseDB.Instance.GetDefenseInfo();
			defenseInfo.SetLeader( -1, -1 );

			//refresh wall view
			this.refreshLeaderMark();
		}
	}

	void	setTroopsData( int slotIndex_, TroopsData troopsData_ )
	{
		GUI_TownB_UnitSimpleView	view = this._unitSimpleViews[ slotIndex_ ];

		// The leader flag goes to the view first; an empty slot stops before any icon is set.
		view.setDataFromTroopsInfo( troopsData_, this.wallinfo.leader==slotIndex_);

		if ( null == troopsData_ ) return;

		// Set to leader display
		if ( slotIndex_ == this.wallinfo.leader )
		{
			view.AddDispOfficerIcon = UNIT_SLOT_TYPE.LEADER;
		}
		// switch to secondary display
		else
		{
			view.AddDispOfficerIcon = UNIT_SLOT_TYPE.SUB;
		}
	}

	public void	updateGuardian()
	{
		this._guardianSimpleView.setDataFromGuardianData( this.wallinfo.getGuardianData() );
	}

	//--------------------------------------
	void	Awake()
	{
		setupSimpleViews();
		observeEvt();
	}

	//--------------------------------------
	void	observeEvt()
	{
		// Gets the main content controller once; the guardian tap handler below opens the guardian
		// list through it.
		GUI_TownB_MainContentController mainContents = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;

		// guardian
		this._guardianSimpleView.onClick += delegate( GUI_TownB_SimpleView view_ )
		{
			ShareAction.instance.GameAction( ACTION.TAP );

			mainContents.getContents<GUI_TownB_GuardianList>().showSelectDefense( this.wallinfo.WallIndex );
		};
		this._guardianSimpleView.onLongPressed += delegate( GUI_TownB_SimpleView target_ )
		{
			// Long press on an empty guardian slot does nothing; otherwise it shows that
			// guardian's status.
			if(target_.userdata==null){
				return;
			}
			ShareAction.instance.GameAction( ACTION.LONG_PRESS );
			this.editDefense.controller.getContents<GUI_TownB_GuardianStatus>().show( this._guardianSimpleView.userdata as GuardianData, true );
		};

		// troop slots
		for (int i = 0 ; i < this._unitSimpleViews.Length ; ++i)
		{
			// Each loop pass captures its own slot index.
			int					locIndex	= i;	//note: save capture!!!
			this._unitSimpleViews[ i ].onClick += delegate( GUI_TownB_SimpleView view_ )
			{
				ShareAction.instance.GameAction( ACTION.TAP );

				// In normal mode the slot is remembered for exchangeTroops, and the troop list
				// opens for this wall.
				if ( !this.editDefense.isLeaderSettingMode )
				{
					this._showTroopsIndex	= locIndex;
					this.editDefense.controller.getContents<GUI_TownB_TroopsList>().showSelectDefense( this.wallinfo.WallIndex, this._showTroopsIndex );
				}
				else
				{
					// In leader mode a tap always ends the mode. An empty slot clears the leader;
					// a filled slot becomes the leader of this wall.
					this.editDefense.isLeaderSettingMode = false;			//team leader editor closed

					DefenseInformation defenseInfo = ShareDefenseDB.Instance.GetDefenseInfo();

					if ( null == this._unitSimpleViews[ locIndex ].userdata )
					{
						//nothing
						defenseInfo.SetLeader( -1, -1 );
					}
					else
					{
						defenseInfo.SetLeader( this.wallinfo.WallIndex, locIndex );
					}
					//Update leader mark
					this.refreshLeaderMark();

					//DB refresh flag
					ShareDefenseDB.Instance.IsUpdate = true;
				}
			};
			this._unitSimpleViews[ i ].onLongPressed += delegate( GUI_TownB_SimpleView view_ )
			{
				if(view_.userdata==null){
					return;
				}
				ShareAction.instance.GameAction( ACTION.LONG_PRESS );

				// The status view shows the defense leader effect only for the leader slot.
				GUI_TownB_TroopsStatus.LeaderEffect effect = (this.wallinfo.SlotLeaderIndex == locIndex) ?GUI_TownB_TroopsStatus.LeaderEffect.defense :GUI_TownB_TroopsStatus.LeaderEffect.none;
				this.editDefense.controller.getContents<GUI_TownB_TroopsStatus>().Show( view_.userdata as Share.TroopsData ,true, effect );
			};
		}

		// Toggles leader mode; leaving it also redraws the leader mark.
		UIEventListener.Get( this.buttonLeaderSetting.gameObject ).onClick += delegate( GameObject go ) {
			ShareAction sa = ShareAction.instance;

			if(this.editDefense.isLeaderSettingMode==false){
				this.editDefense.isLeaderSettingMode = true;
				sa.GameAction( ACTION.TAP );
			}else{
				//close
				this.editDefense.isLeaderSettingMode = false;
				sa.GameAction( ACTION.CLOSE );
				this.refreshLeaderMark();	//view leader mark
			}
		};
	}

	/// <summary>
	/// Leaderを見た目に反映させるため、マップ更新
	/// </summary>
	void	refreshLeaderMark()
	{
		// Redraws all minimap leaders first, since the leader may have moved off another wall.
		this.editDefense.refreshMinMapLeader();

		//leader index update
		if ( !this.wallinfo.IsGuardian )
		{
			// Each filled slot in the leader position is marked as leader; every other slot,
			// including an empty leader slot, is marked as sub.
			for (int i = 0 ; i < this._unitSimpleViews.Length ; ++i)
			{
				//leader
				if ( i == this.wallinfo.SlotLeaderIndex && null != this._unitSimpleViews[ i ].userdata )
				{
					this._unitSimpleViews[ i ]._Selected = true;
					this._unitSimpleViews[ i ].AddDispOfficerIcon = Share.UNIT_SLOT_TYPE.LEADER;
				}
				//sub
				else
				{
					this._unitSimpleViews[ i ]._Selected = false;
					this._unitSimpleViews[ i ].AddDispOfficerIcon = Share.UNIT_SLOT_TYPE.SUB;
				}
			}
		}

		#region Wall Information HP update
		DefenseInformation defenseInfo = ShareDefenseDB.Instance.GetDefenseInfo();
		int			wallAdditionHp	= defenseInfo.GetCastleWallAdditionHp( this.wallIndex );
		setHp(defenseInfo.hp, wallAdditionHp );
		#endregion Wall Information HP update

		// leader mark
		{
			// While leader mode is on, the mode's own title stays and the mark is not redrawn.
			if(this.editDefense.isLeaderSettingMode){
				return ;
			}
			int t_defenseLeaderPlrno;
			int t_defenseLeaderIdx;
			DefenseInformation defInfo=ShareDefenseDB.Instance.GetDefenseInfo();
			// With no leader on any wall, a red warning title is shown and the arrow is hidden.
			if(!defInfo.GetLeader(out t_defenseLeaderPlrno,out t_defenseLeaderIdx)){
				//Leader setting required
				string str="[FF0000]防衛リーダーが設定されていません[-]";
					
				this.labelTitle.text = str;
				this.labelTitle.gameObject.SetActive(true);
				this.taimageEditor.gameObject.SetActive(false);			// Make leader non-display
				return ;
			}
			if(this.wallinfo.IsGuardian){
				this.taimageEditor.gameObject.SetActive(false);			// Make leader non-display
				return ;
			}
			this.labelTitle.gameObject.SetActive(false);
			// A negative leader means the leader is on another wall, so no arrow is shown here.
			if(this.wallinfo.leader < 0){
				this.taimageEditor.gameObject.SetActive(false);			// Make leader non-display
				return ;
			}
			this.taimageEditor.gameObject.SetActive(true);			// dispaly leader

			// The arrow is 215 units apart per slot, starting at -430: slot 0 is at -430, slot 2
			// at 0, slot 4 at 430.
			int					pos_x	= (-430) + this.wallinfo.leader * (215);
			Vector3				pos		= this.taimageEditor.gameObject.transform.localPosition;
			pos.x	= pos_x;
			this.taimageEditor.gameObject.transform.localPosition	= pos;
		}
	}

	//--------------------------------------
	void	setupSimpleViews()
	{
		// Soldier simple view
		setupTroopsSimpleView();

		// ガーディアン簡易View
		setupGaurdianSimpleView();
	}

	void	setupTroopsSimpleView()
	{
		// Builds five slot views, each with defense framing and no drag scrolling, plus a badge
		// numbered i+1.
		this._unitSimpleViews = new GUI_TownB_UnitSimpleView[5];
		GameObject prefab = this.m.unitSimpleViewPrefab.gameObject;
		for( int i=0; i<5; ++i) {
			// Instance one by one
			GameObject instance = Gui.Root.InstantiatePrefab( prefab, this.m.troopsGrid.transform );
			instance.name = prefab.name + i.ToString();

			GUI_TownB_UnitSimpleView	unitSimpleView = instance.GetComponent<GUI_TownB_UnitSimpleView>();
			unitSimpleView.addButtonComponent();
			unitSimpleView.addDepth( this.m.addDepth, true );
			unitSimpleView.Type = GUIEnum.UnitSimpleViewType.defense;	//the defense frame looks different.

			// no drag scrolling inside this view
			UIDragScrollView	dragScroll = instance.GetComponent<UIDragScrollView>();
			if ( null != dragScroll )
			{
				evrovel.unity.Utils.Destroy( dragScroll, false );
			}

			this._unitSimpleViews[ i ]	= unitSimpleView;

			// slot number badge
			instance	= Gui.Root.InstantiatePrefab( this.m.indexSpritePrefab.gameObject, unitSimpleView.transform );
			instance.name	= this.m.indexSpritePrefab.name;
			// Badge sits at a fixed offset on the slot; its depth is raised by addDepth like the
			// slot.
			instance.transform.localPosition	= new Vector3( -49, 100, 0 );

			UISprite	indexSprite	= instance.GetComponent<UISprite>();
			UILabel	indexLabel	= instance.transform.findComponentInChildren<UILabel>( false );
			indexLabel.text	= (i+1).ToString();
			indexSprite.depth	+= this.m.addDepth;
			indexLabel.depth	+= this.m.addDepth;
		}

		// Lays the grid out again after all children are added.
		this.m.troopsGrid.Reposition();
	}

	void	setupGaurdianSimpleView()
	{
		// The guardian view is placed under the grid's parent sprite and starts inactive;
		// setWallinfo shows it.
		UISprite	parentSprite	= this.m.troopsGrid.transform.parent.GetComponent<UISprite>();
		GameObject prefab = this.m.guardianSimpleViewPrefab.gameObject;	// Instantiate
		GameObject instance = Gui.Root.InstantiatePrefab( prefab, parentSprite.transform );	//決め打ち defenseのインスタンスを作って
		instance.name = prefab.name;
		GUI_TownB_GuardianSimpleView	guardianSimpleView = instance.GetComponent<GUI_TownB_GuardianSimpleView>();
		guardianSimpleView.addButtonComponent();

		guardianSimpleView.transform.localPosition	= Vector3.zero;

		guardianSimpleView.addDepth( this.m.addDepth, true );
		this._guardianSimpleView	= guardianSimpleView;
		this._guardianSimpleView.gameObject.SetActive( false );
	}

	void	setWallinfo( CastleWallInformation info_ )
	{
		this.wallinfo = info_;//DB info
		// The label is set from the wall's WallIndex.
		this.wallNumber			= info_.WallIndex;

		// Update view
		this.m.troopsGrid.gameObject.SetActive( !info_.IsGuardian );
		this._guardianSimpleView.show( info_.IsGuardian );

		refreshLeaderMark();

		this.buttonLeaderSetting.gameObject.SetActive( !info_.IsGuardian );//guardian is invalid

		if ( info_.IsGuardian )
		{
			GuardianData data = info_.getGuardianData();
			this._guardianSimpleView.setDataFromGuardianData( data );
		}
		else
		{
			Share.TroopsData[]		troopsDatas = info_.GetTroops();
			for (int i = 0 ; i < troopsDatas.Length ; ++i)
			{
				setTroopsData( i, troopsDatas[ i ] );
			}
		}

		// HP is shown last, with this wall's extra HP.
		DefenseInformation defenseInfo = ShareDefenseDB.Instance.GetDefenseInfo();
		int			wallAdditionHp	= defenseInfo.GetCastleWallAdditionHp( info_.WallIndex );
		setHp(defenseInfo.hp, wallAdditionHp );


	}
}
