/*
 * Shows one sortie party: a leader view and four sub views built from a prefab, the party number,
 * a camp marker, and totals for cost, base population, sortie gauge and SP use. setPartyIndex
 * loads a party from ShareTroopsDB and fills each slot. Tapping a slot records partySlotIndex and
 * opens the troop list; the owning edit screen reads that index when exchanging troops. Long
 * presses show troop status, and the set-camp button makes this party the castle's camp party.
 * setupSimpleView must have run before Start, because observeUiEvent attaches handlers to main and
 * subs.
 */
using UnityEngine;


using evrovel.unity;
using Share;

using Gui.pvp.detail;

using Gui;

/// <summary>
/// 出撃部隊選択パーツ
/// </summary>
public	class	GUI_TownB_EditPartyProperties : MonoBehaviour
{
	// -- クラス

	[System.Serializable]
	private	class	SetUp
	{
		public	UISprite							leaderSprite;
		public	UISprite							subSprite;
		public	GUI_TownB_UnitSimpleView			unitSimpleViewPrefab;
		public	UIGrid								subGrid;
	}
	// -- 変数

	[SerializeField]
	private	SetUp									_setUp;
	[SerializeField]
	private	UISprite								_campBack;

	[SerializeField]
	private	UILabel									_partyNumberLabel;

	[SerializeField]
	private	UIButton								_setCampButton;

	[SerializeField][Header("コスト")]
	private UILabel									costLabel;
	[SerializeField]
	private	UILabel									totalCostLabel;

	[SerializeField][Header("合計兵力")]
	private	UILabel									_populationLabel;
	[SerializeField]
	private	UILabel									_totalPopulationLabel;

	[SerializeField][Header("合計出撃ゲージ")]
	private	UILabel									_sortieGaugeLabel;
	[SerializeField]
	private	UILabel									_totalSortieGaugeLabel;

	[SerializeField][Header("SP")]
	private	UISprite								_spIcon;

	[SerializeField]
	private	UIGrid									_spInfoParent;			// SP情報一覧
	[SerializeField]
	private	UsedSpInfo[]							_usedSpInfoArr;			// 使用済みSP情報

	// 初回部隊選択時に出現する部隊ウィジェット
	private	GUI_TownB_UnitSimpleView				main;					// 大将
	private	GUI_TownB_UnitSimpleView[]				subs;					// 副将
	/// <summary>
	/// Troop per sub slot, indexed by slot - 1. A null entry makes that slot's long press do
	/// nothing.
	/// </summary>
	private	Share.TroopsData[]						_enableSubs		=	new Share.TroopsData[4];

	private	int										_partyNumber;
	private	bool									_campFlag;
	/// <summary>
	/// Leader troop in slot 0, or null when the slot is empty.
	/// </summary>
	private	Share.TroopsData						mainData;
	private	GUI_TownB_EditParty						_owner;
	private	bool									_mismatchCost;
	private	Share.TroopsPartyInformation			_partyInfo;
	/// <summary>
	/// Slot last tapped: 0 is the leader, and 1 to 4 are subs.
	/// </summary>
	private	int										_partySlotIndex;

	// -- プロパティ

	public	GUI_TownB_EditParty						owner
	{
		get { return _owner;}
		set { _owner	=	value;}
	}

	public	int		partyNumber
	{
		get { return _partyNumber; }

		private	set
		{
			_partyNumber					=	value;
			// Setting the number also rewrites the label.
			_partyNumberLabel.text			=	"パーティー" + _partyNumber;
		}
	}

	public	int		partyIndex
	{
		// Party numbers are one-based, so party 1 has index 0.
		get { return partyNumber-1; }
	}

	public	bool	mismatchCost
	{
		get { return _mismatchCost; }
		private set { _mismatchCost = value; }
	}

	public	bool	isSelectedMainWeapon
	{
		get { return mainData != null; }
	}

	/// <summary>
	/// 現在のパーティは出撃部隊か
	/// 設定時に画像と文字の表示非表示を行って
	/// 出撃部隊の様子を教えてくれる。
	/// </summary>
	/// <value><c>true</c> if is camp party; otherwise, <c>false</c>.</value>
	public bool isCampParty
	{
		get { return _campFlag;}
		set
		{
			_campFlag	=	value;

			// Camp parties show the camp background and hide the set-camp button; other parties do
			// the reverse.
			_campBack.gameObject.SetActive(	_campFlag);
			_setCampButton.gameObject.SetActive(	!_campFlag);
		}
	}

	/// <summary>
	/// コストのラベル
	/// </summary>
	/// <value>The cost label.</value>
	public	UILabel		costLabel_
	{ get { return costLabel; } }

	/// <summary>
	/// 兵力ラベルを取得
	/// </summary>
	/// <value>The population label.</value>
	public	UILabel		populationLabel
	{
		get { return _populationLabel;}
	}

	/// <summary>
	/// SPアイコン.
	/// </summary>
	/// <value>The sp icon.</value>
	public	UISprite spIcon
	{
		get { return _spIcon;}
	}

	/// <summary>
	/// 出撃ゲージラベルを取得
	/// </summary>
	/// <value>The sortie gauge label.</value>
	public	UILabel		sortieGaugeLabel
	{
		get { return _sortieGaugeLabel;}
	}

	/// <summary>
	/// 出撃パーティ情報.
	/// </summary>
	/// <value>The party info.</value>
	public Share.TroopsPartyInformation partyInfo
	{
		get { return _partyInfo;}
		private set { _partyInfo = value;}
	}

	/// <summary>
	/// 武将データのインデックス指定
	/// </summary>
	/// <value>The index of the party slot.</value>
	public int partySlotIndex
	{
		get { return _partySlotIndex;}
		private set { _partySlotIndex = value;}
	}

	/// <summary>
	/// 基地データ
	/// </summary>
	/// <value>The castle data.</value>
	private	Share.CastleData	castleData
	{
		// Read from the owner, so owner must be assigned before any cost refresh or set-camp
		// press.
		get { return _owner.castleData;}
	}    // -- メソッド

	private	void	Start()
	{
		observeUiEvent();
	}

	/// <summary>
	/// 副将のビューを取得
	/// </summary>
	/// <param name="index">Index.</param>
	public	GUI_TownB_UnitSimpleView	getSub( int index)
	{
		// Zero-based over the subs, so party slot s maps to getSub(s - 1).
		return	subs[index];
	}

	/// <summary>
	/// 選択されたパーティーのインデックスを指定するセット
	/// </summary>
	/// <param name="index">Index.</param>
	public	void	setPartyIndex( int index)
	{
		// パーティー情報
		partyInfo	=	ShareTroopsDB.GetInstance().GetPartyByIndex( index);
		// 出撃部隊か
		isCampParty	=	index == ShareFactoryDB.GetInstance().GetCastleData().campPartyIndex;
		// NOを表示
		partyNumber	=	partyInfo.PartyNo;
		// 武将データを設定
		Share.TroopsData[]	list	=	partyInfo.GetTroopsDataSet();

		// Each entry in the party's set, null ones included, is passed to setTroopData, so every
		// slot of the view is rewritten before the totals are refreshed.
		for ( int i = 0; i < list.Length; i ++)
		{
			setTroopData( i, list[i]);
		}

		refreshUiParameter();
	}

	/// <summary>
	/// 武将の設定
	/// </summary>
	/// <param name="slotIndex">Slot index.</param>
	/// <param name="troopsData">Troops data.</param>
	public void	setTroopData( int slotIndex, Share.TroopsData troopsData)
	{
		// Slot 0 is the leader, and slots 1 and up go to subs[slot - 1]; for example, slot 3 uses
		// subs[2]. The sub officer icon is set only when a troop is present.
		if ( slotIndex == 0)
		{
			mainData	=	troopsData;

			main.setDataFromTroopsInfo( troopsData, true);
			main.AddDispOfficerIcon	=	Share.UNIT_SLOT_TYPE.LEADER;
		}
		else
		{
			_enableSubs[ slotIndex-1]	=	troopsData;

			subs[ slotIndex-1].setDataFromTroopsInfo( troopsData, false);
			if ( troopsData != null)
			{
				subs[ slotIndex-1].AddDispOfficerIcon	=	UNIT_SLOT_TYPE.SUB;
			}
		}
	}

	public	void	refreshUiParameter()
	{
		Color	color		=	Gui.Pallet.whiteWithAplha;
		int		partyCost	=	partyInfo.GetCost();

		// Cost turns red only when it exceeds BarracksMaxSpace, so a cost equal to the limit stays
		// white.
		mismatchCost	=	partyCost > castleData.BarracksMaxSpace;
		if ( mismatchCost)
		{
			color	=	Color.red;
		}

		string	baseColorStr	=	Utils.UILabelColorText( Gui.Pallet.whiteWithAplha);
		string	colorStr		=	Utils.UILabelColorText( color);

		// Uses NGUI colour markup, where each [-] closes one tag. For example, cost 52 against 50
		// renders 52 in red, then /50 in the base colour.
		totalCostLabel.text	=	string.Format( "{0}{1}{2}[-]/{3}[-]", baseColorStr, colorStr, partyCost, castleData.BarracksMaxSpace);

		string	format	=	"{0}{1}[-]";

		colorStr	=	 evrovel.unity.Utils.UILabelColorText( Gui.Pallet.orange);

		int cost;
		bool over;
		// Population and sortie gauge totals turn orange when the helper reports over as true.
		// cost serves as the output variable for both calls.
		GameDataHolder.Instance.GetBasePopulationInParty( partyInfo, out cost, out over);
		_totalPopulationLabel.text	=	string.Format( format, over ? colorStr : baseColorStr, cost);

		GameDataHolder.Instance.GetSortieGaugeInParty( partyInfo, out cost, out over);
		_totalSortieGaugeLabel.text	=	string.Format( format, over ? colorStr : baseColorStr, cost);

		// SP一覧
		var	troopsDataList	=	partyInfo.GetTroopsDataSet();

		// One SP entry per configured slot. Entries past the party's troop count get null.
		for ( int i = 0; i < _usedSpInfoArr.Length; ++ i)
		{
			var	troopsData	=	( troopsDataList.Length <= i) ? null : troopsDataList[i];
			_usedSpInfoArr[i].set( troopsData, false);
		}

		// Asks the grid to lay out the SP entries again after they change.
		_spInfoParent.repositionNow	=	true;
	}    // --  関数

	private	void	observeUiEvent()
	{
		// 出撃部隊に設定ボタン
		UIEventListener.Get( _setCampButton.gameObject).onClick	+= ( go) =>
		{
			// Writes the camp index straight into the owner's castle data, updates this view's
			// marker, and sets the random-formation flag.
			castleData.campPartyIndex	=	partyIndex;
			isCampParty				=	true;

			ShareTroopsDB	db			=	ShareTroopsDB.GetInstance();
			db.enableRandomFormation	=	true;
		};

		ShareAction	action	=	ShareAction.Instance;

		// 大将アイコンタップ時
		main.onClick	+=
		(	GUI_TownB_SimpleView simple)		=>
		{
			action.GameAction(Share.ACTION.TAP, null);

			// partySlotIndex is recorded before the troop list opens, so the owner's
			// exchangeTroops later writes to this slot.
			partySlotIndex				=	0;
			_owner.controller.getContents< GUI_TownB_TroopsList>().showSelectParty( _partyInfo, 0);
		};
		// 大将アイコン長押し
		main.onLongPressed +=
		(	GUI_TownB_SimpleView view)		=>
		{
			// 武将データが無ければはじく
			if ( mainData == null)
			{
				return;
			}

			action.GameAction(Share.ACTION.LONG_PRESS, null);

			_owner.controller.getContents< GUI_TownB_TroopsStatus>().Show( mainData, true, GUI_TownB_TroopsStatus.LeaderEffect.offense);
		};
	
		for ( int i = 0; i < subs.Length; i++)
		{
			// 副将アイコンタップ時
			var	cast	=	subs[i];

			// Copied on each iteration so that each closure keeps its own sub number.
			int	sub_index	=	i;

			cast.onClick	+=
			(	GUI_TownB_SimpleView arg0)	=>
			{
				action.GameAction(Share.ACTION.TAP, null);
				// Sub i maps to party slot i + 1.
				partySlotIndex = sub_index+1;
				_owner.controller.getContents< GUI_TownB_TroopsList>().showSelectParty( _partyInfo, partySlotIndex);
			};

			// 副将アイコン長押し時
			cast.onLongPressed +=
			(	GUI_TownB_SimpleView view)	=>
			{ 
				if ( _enableSubs[sub_index] == null)
				{
					return;
				}

				action.GameAction(Share.ACTION.LONG_PRESS, null);
				_owner.controller.getContents< GUI_TownB_TroopsStatus>().Show( _enableSubs[sub_index], 
					true,
					GUI_TownB_TroopsStatus.LeaderEffect.none
					);
			};
		}
	}

	public	void	setupSimpleView()
	{
		// The leader view is created once. The sub array is allocated and filled with four new
		// views on each call.
		if ( main == null)
		{
			// 大将
			var		mainUnitProperaty	=	instantiateSimpleView( _setUp.leaderSprite.transform);
			mainUnitProperaty.AddDispOfficerIcon	=	Share.UNIT_SLOT_TYPE.LEADER;
			mainUnitProperaty.Type		=	GUIEnum.UnitSimpleViewType.party;
			mainUnitProperaty.addDepth( 15);
			main							=	mainUnitProperaty;
		}

		int		numOfSimpleView	=	4;
		subs	=	new GUI_TownB_UnitSimpleView[ numOfSimpleView];
		for ( int i = 0; i < numOfSimpleView; ++i)
		{
			// サブ
			var		subUnitSimpleView	=	instantiateSimpleView( _setUp.subGrid.transform);
			subUnitSimpleView.Type		=	GUIEnum.UnitSimpleViewType.party;
			subUnitSimpleView.AddDispOfficerIcon	=	UNIT_SLOT_TYPE.SUB;
			subUnitSimpleView.addDepth( 15);
			// Appends the index so the four subs get distinct names.
			subUnitSimpleView.name			=	subUnitSimpleView.name + " " + i;
			subs[i]							=	subUnitSimpleView;
		}

		// Lays out the new sub views in the grid.
		_setUp.subGrid.Reposition();
	}

	private	GUI_TownB_UnitSimpleView	instantiateSimpleView( Transform parent)
	{
		// Instantiates the prefab under parent, keeps the prefab's name, zeroes the local
		// position, and adds a button component so the view receives taps.
		GameObject	inst	=	Gui.Root.InstantiatePrefab( _setUp.unitSimpleViewPrefab.gameObject, parent); 

		inst.name				=	_setUp.unitSimpleViewPrefab.name;

		inst.transform.localPosition	=	Vector3.zero;

		GUI_TownB_UnitSimpleView	unitSimpleView	=	inst.GetComponent< GUI_TownB_UnitSimpleView>();
		unitSimpleView.addButtonComponent();

		return	unitSimpleView;
	}
}
