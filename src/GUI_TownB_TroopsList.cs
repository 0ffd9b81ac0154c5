/*
 * Shows the player's troops in a ring scroll list and reuses that one screen for viewing, filling
 * party, explore and defense slots, picking power-up, evolution or combine material, picking a
 * troop to equip, and selling. Each show* method stores the context for its mode and sets _mType2,
 * whose setter also sets the title and topic, and then opens these contents through the
 * controller. showing() builds the list view for the mode, loads and sorts the troop array, and
 * positions the scroll, while OnEnable sets up the side panels. Scroll events fill widgets from
 * the sorted array, and clicks go through selectTroops to the handler for the mode. Before leaving
 * for another screen, a history stack saves the mode, sort index and scroll position so they can
 * be restored on return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

using evrovel.unity.linq;
using Gui;


/// <summary>
/// Takes part in the Gui.IRequirePrepared contract through isCompleted and the prepare() coroutine,
/// which does its one-time setup over several frames.
/// </summary>
[GUI_TownB_ContentsAttribute("GUI/Contents/TroopsList")]	// ※重要！！
public class GUI_TownB_TroopsList
	: GUI_TownB_Contents
	, Gui.IRequirePrepared
{
	/// <summary>
	/// Chooses how the list behaves. The _mType2 setter maps each value to a title and topic ID,
	/// and explorePartySelect falls to the default branch there, so it gets the view title.
	/// </summary>
	public enum ListType {
		view,
		partySelect,
		explorePartySelect,
		defenseSelect,
		powerUpSrcSelect,
		evolutionSrcSelect,
		combineSelect,
		equipSelect,
		cashOutSelect,
		exploreSelect,
	}

	/// <summary>
	/// Holds the party and slot being filled. Slot 0 makes _isTroopParty true, and showing() then
	/// hides the back button.
	/// </summary>
	public class SelectPartyInfo {
		private Share.TroopsPartyInformation _mTroopParty;
		public Share.TroopsPartyInformation _mTroopParty2 {
			get { return _mTroopParty; }
			private set { _mTroopParty= value; }
		}
		private int _mSlot;
		public int _mSlot2 {
			get { return _mSlot; }
			set { _mSlot=value; }
		}

		public bool _isTroopParty {
			get { return _mSlot2 == 0; }
		}

		/// <summary>
		/// Also receives an ExploreTroopsPartyInformation from showSelectExploreParty, which
		/// compiles only because that type converts to TroopsPartyInformation.
		/// </summary>
		public void set(Share.TroopsPartyInformation troopParty, int slot ) {
			_mTroopParty2 = troopParty;
			_mSlot2 = slot;
		}

		/// <summary>
		/// Gives the UID that currently sits in the slot being edited, so showing() can scroll that
		/// troop into view.
		/// </summary>
		public int selectingUid() {
			return _mTroopParty2.GetTroopsUid( _mSlot2 );
		}
	}

	/// <summary>
	/// Identifies a character position on one castle wall. The wall property looks the wall up
	/// again in defense on every access, so it always reflects the current defense data.
	/// </summary>
	public class SelectDefenseInfo {
		private Share.DefenseInformation _mDefense;
		public Share.DefenseInformation defense {
			get { return _mDefense; }
			private set { _mDefense = value; }
		}
		private int _mWallIndex;
		public int wallIndex {
			get { return _mWallIndex; }
			private set { _mWallIndex = value; }
		}
		private int _mChara;
		public int chara {
			get { return _mChara; }
			private set { _mChara = value; }
		}

		public Share.CastleWallInformation wall {
			get { return defense.GetCastelWallInfo( wallIndex ); }
		}

		public void set( Share.DefenseInformation defense, int wallIndex, int chara ) {
			this.defense = defense;
			this.wallIndex = wallIndex;
			this.chara = chara;
		}

		public int selectingUid() {
			return wall.GetTroopsUid( chara );
		}
	}

	/// <summary>
	/// Snapshot created by pushState. OnEnable pops it only when its mode matches the current mode.
	/// </summary>
	private class HistoryData {
		private ListType _mHistoryType;
		private int _mHistorySortType;
		private float _mHistoryScrollPos;

		public HistoryData( ListType type, int sortType, float scrollPos ) {
			_mType = type;
			_mSortType = sortType;
			_mScrollPos = scrollPos;
		}

		public ListType _mType {
			get { return _mHistoryType; }
			private set { _mHistoryType = value; }
		}
		public int _mSortType {
			get { return _mHistorySortType; }
			private set { _mHistorySortType = value; }
		}
		public float _mScrollPos {
			get { return _mHistoryScrollPos; }
			private set { _mHistoryScrollPos = value; }
		}
	}


	// 現画面データ
	[UnityEngine.SerializeField] private UISprite			_mBg;

	[UnityEngine.SerializeField] private UIButtonScale		_mBack;				// 「一覧で選択しない」ボタン

	[UnityEngine.SerializeField] private kgRingScrollView	_mScroll;			// 所持武将一覧

	//資料売りのConfirmSell用widget
	[UnityEngine.SerializeField] private ConfirmSell _mConfirmSell;



	// 変更画面データ
	private Share.TroopsData _mSelectingTroops ;
	private Share.TroopsData _mSrcTroops;

	/// <summary>
	/// List view strategy for the current mode. It is null until the first showing(), which
	/// disposes the old one and builds a new one on every call.
	/// </summary>
	private IGUI_TownB_TroopsListView _mOwnTroops;		// 所持武将一覧

	private ListType _mType;

	/// <summary>
	/// Index into _mOwnTroops.sortType for the key the user picked. It is also passed to updateUi
	/// and is reset to 0 by reset().
	/// </summary>
	private int _mSortTypeIndex;

	/// <summary>
	/// The same list instance is handed to SelectSellTroopsListView. It is copied into the side
	/// sell info after each pick and sent to the server by sellProc.
	/// </summary>
	private List<Share.TroopsData> _mSellTroops;

	/// <summary>
	/// Set by prepare(bool) after an evolution recalculation. OnEnable clears it and rebuilds the
	/// list once.
	/// </summary>
	private bool _strucFlg;

	private Action<Share.TroopsData> _exploreCallBack;

	private Share.ExploreListData _mExploreData;

	/// <summary>
	/// Troops in display order. Scroll event item indices index into this array, so each reorder is
	/// followed by notifyUpdate or a repositioning.
	/// </summary>
	private Share.TroopsData[] _mTroops;

	/// <summary>
	/// Assign this before controller.Open, because the setter also sets contentsTitle and topicID
	/// for the screen about to open.
	/// </summary>
	public ListType _mType2 {
		set {
			_mType = value;

			switch( _mType ) {
			case ListType.view:
			default:
				contentsTitle = "武将一覧";
				topicID = "troopsView";
				break;
			case ListType.partySelect:
				contentsTitle = "武将選択";
				topicID = "partySelect";
				break;
			case ListType.defenseSelect:
				contentsTitle = "武将選択";
				topicID = "defenseSelect";
				break;
			case ListType.powerUpSrcSelect:
				contentsTitle = "強化武将選択";
				topicID = "powerUpSrcSelect";
				break;
			case ListType.evolutionSrcSelect:
				contentsTitle = "進化武将選択";
				topicID = "evolutionSrcSelect";
				break;
			case ListType.combineSelect:
				contentsTitle = "合成武将選択";
				topicID = "combineSelect";
				break;
			case ListType.equipSelect:
				contentsTitle = "装備する武将選択";
				topicID = "equipSrcSelect";
				break;
			case ListType.cashOutSelect:
				contentsTitle = "武将売却";
				topicID = "sellTroops";
				break;
			case ListType.exploreSelect:
				contentsTitle = "武将選択";
				topicID = "exploreSelect";
				break;
			}
		}
		get { return _mType; }
	}

	private SelectPartyInfo _mPartyInfo = new SelectPartyInfo();

	private SelectDefenseInfo _mDefenseInfo = new SelectDefenseInfo();

	private Stack<HistoryData> _mHistory = new Stack<HistoryData>();

	/// <summary>
	/// The setter also pushes the count, together with the player's MaxTroopsStoreNum, to the side
	/// store info.
	/// </summary>
	private int _ownTroopsNum {
		get { return _mOwnTroopsNum; }
		set {
			_mOwnTroopsNum = value;
			var data = SharePlayerDB.Instance.GetPlayerData();
			_side.storeInfo.set( "所持数", _mOwnTroopsNum, data.MaxTroopsStoreNum );
		}
	}
	private int _mOwnTroopsNum;

	public Share.TroopsData[] _troops {
		get { return _mTroops; }
		private set { _mTroops = value; }
	}

	public kgRingScrollView _scroll {
		get { return _mScroll; }
	}

	/// <summary>
	/// Shows or hides the back button. When _mBack is unassigned, it reads false and ignores
	/// writes.
	/// </summary>
	public bool _isShowSideInfo {
		get {
			if( _mBack == null ) {
				return false;
			}
			return _mBack.gameObject.activeSelf;
		}
		set {
			if( _mBack == null ) {
				return;
			}
			_mBack.gameObject.SetActive( value );
		}
	}


	// 一覧表示
	public void showView() {
		_mType2 = ListType.view;

		controller.Open<GUI_TownB_TroopsList>();
	}

	// パーティー選択
	public void showSelectParty( Share.TroopsPartyInformation troopParty, int slot ) {
		_mPartyInfo.set( troopParty, slot );
		_mType2 = ListType.partySelect;

		controller.Open<GUI_TownB_TroopsList>();
	}

	//探索パーティー選択
	public void showSelectExploreParty( Share.ExploreTroopsPartyInformation explorePartyInfo, Share.ExploreListData exploreData, int slot, Action<Share.TroopsData> callBack) {
		// The explore data and callback are kept for the whole explore selection. The callback
		// receives the chosen troop in selectTroops.
		_mExploreData = exploreData;
		_exploreCallBack = callBack;

		_mPartyInfo.set( explorePartyInfo, slot );

		_mType2 = ListType.exploreSelect;

		controller.Open<GUI_TownB_TroopsList>();
	}

	// 防衛パーティー選択
	public void showSelectDefense( int castleWallNo, int chara ) {
		Share.DefenseInformation defenseParty = ShareDefenseDB.Instance.GetDefenseInfo();
		_mDefenseInfo.set( defenseParty, castleWallNo, chara );
		_mType2 = ListType.defenseSelect;
		controller.Open<GUI_TownB_TroopsList>();
	}

	// 武将選択（合成武将）
	public void showSelectCombine( Share.TroopsData mainTroops, Share.TroopsData selectedTroops ) {
		// Only the first entry saves a snapshot, and it records the mode active before
		// combineSelect is set. Later calls leave the existing stacked snapshot as it is.
		if ( _mHistory.Count == 0 ) {
			pushState();
		}

		_mSelectingTroops = selectedTroops;
		_mSrcTroops = mainTroops;

		_mType2 = ListType.combineSelect;

		controller.Open<GUI_TownB_TroopsList>();
	}

	//装備する武将選択
	public void showEquipmentSelect() {
		_mType2 = ListType.equipSelect;

		controller.Open<GUI_TownB_TroopsList>();
	}

	//武将（素材）売却
	public void showSelectCashOut() {
		_mType2 = ListType.cashOutSelect;

		controller.Open<GUI_TownB_TroopsList>();
	}


	/// <summary>
	/// Records the mode, sort index and current scroll value. It is called before the status, party
	/// edit or combine screens replace this list, so that OnEnable can restore them.
	/// </summary>
	public void pushState() {
		var data = new HistoryData( _mType2, _mSortTypeIndex, _mScroll.ScrollValue );
		_mHistory.Push( data );
	}

	// レイアウト設定
	public override void setupLayout( GUI_TownB_ContentsLayout layout, UIPanel panel ) {
		{ // Background
			_mBg.leftAnchor.target = layout.MainFrame;
			_mBg.rightAnchor.target = layout.MainFrame;
			_mBg.bottomAnchor.target = layout.MainFrame;
			_mBg.topAnchor.target = layout.MainFrame;
		}

		{ // Back
			UISprite back = _mBack.GetComponent<UISprite> ();
			back.leftAnchor.target = layout.MainFrame;
			back.rightAnchor.target = layout.MainFrame;
		}
	}


	// プリロード
	public bool isCompleted {
		get { return _mIsComplete; }
		private set { _mIsComplete = value; }
	}
	private bool _mIsComplete = false;
	/// <summary>
	/// Runs its body once; later calls end at once because isCompleted is already true.
	/// </summary>
	public IEnumerator prepare() {
		// Runs only once. Later calls return immediately after isCompleted is set.
		if (isCompleted == true) { // プリロードの必要なし
			yield break;
		}

		_mConfirmSell.init();

		//プリロードのためにいったん出現させる
		for(int c=0; c<3; ++c){
			yield return null;
		}

		var height = controller.layout.background.height;
		// Stretches the background to the layout height. For example, a layout height of 1280 and
		// a sprite height of 640 give 2.0, so the background doubles vertically while the scroll
		// is scaled 2.0 on both axes.
		var xHRate = (float)height/(float)_mBg.height;
		this._mBg.transform.localScale = new Vector3(1f, xHRate, 1f );

		this._mScroll.TargetScale = new Vector3(xHRate ,xHRate ,1);

		yield return null;

		//一度anchorを再設定してみる
		var scrollPanel = _mScroll.GetComponent<UIPanel>();
		// Clears every anchor target of the scroll panel so the panel stops following its targets.
		// Then the back widget is re-anchored.
		scrollPanel.leftAnchor.target = null;
		scrollPanel.rightAnchor.target = null;
		scrollPanel.bottomAnchor.target = null;
		scrollPanel.topAnchor.target =null;

		_mBack.GetComponent<UIWidget>().UpdateAnchors();


		isCompleted = true;
	}


	/// <summary>
	/// The scroll panel is layered one above sortingOrder and the sell window two above. observeEvt
	/// runs here, once per instance, so its += handlers are not added twice.
	/// </summary>
	void Awake() {
		_mScroll.Panel.depth = sortingOrder + 1 ;

		//資料売りのConfirmSell用widget
		_mConfirmSell._mdepth = sortingOrder +2;

		observeEvt();
	}

	//----------------------------------------------------
	void OnEnable() {
		this._side.storeInfo .show( true );
		this._side.sortInfo.show( true );
		// Paired with the -= in OnDisable, so enabling the screen repeatedly keeps a single
		// subscription.
		_side.sortInfo.onSelected += onSelected;

		switch( _mType2 ) {
		case ListType.partySelect:
		case ListType.exploreSelect:
			_side.partyCostInfo.show( true );
			break;
		case ListType.defenseSelect:
			//こっちの情報付きのアイコンを下に伸ばすように変更
			this._side.setY(this._side.wallCostInfo ,200);
			_side.wallCostInfo.show( true );
			break;
		case ListType.powerUpSrcSelect:
		case ListType.evolutionSrcSelect:
		case ListType.combineSelect:
			_side.playerDataInfo.showItems( GUI_TownB_SidePlayerDataInfo.DataType.gold );
			//下のアイコンを半分の位置に
			this._side.setY(this._side.playerDataInfo , 95);
			break;
		case ListType.cashOutSelect:
			_side.playerDataInfo.showItems( GUI_TownB_SidePlayerDataInfo.DataType.jewelAndGold );

			//武将売却内容のvisibilityを保証する
			this._side.sellInfo.show( "武将売却内容" );
			this._side.setY(this._side.playerDataInfo , 95);
			break;

		default:
			break;
		}

		if ( _mType2 == ListType.combineSelect ) {
			_side.combineInfo.troops = _mSrcTroops;
			_side.combineInfo.show( true );
		}

		// 再選択時
		if ( _mHistory.Count > 0 && ( _mType2 == _mHistory.Peek()._mType ) ) {
			var backHistory = _mHistory.Pop();

			_mSortTypeIndex = backHistory._mSortType;
			showing();

			_mScroll.updatePosition( backHistory._mScrollPos );
		}

		// 進化データ再計算後は再表示
		if( _strucFlg != false ) {
			_strucFlg = false;	// 表示状態をOFFに
			showing();
		}
	}

	/// <summary>
	/// Undoes the Y offsets applied in OnEnable before the side panels are hidden.
	/// </summary>
	void OnDisable() {
		this._side.restoreY(_side.wallCostInfo);
		this._side.restoreY(_side.playerDataInfo);

		_side.hide();
		_side.sortInfo.onSelected -= onSelected;
	}

	void onSelected( int sortTypeIndex ) {
		_mSortTypeIndex = sortTypeIndex;

		sort();
	}



	/// <summary>
	/// Builds the key selector and direction for one sort type. ELEMENT, UNIT, both skill numbers
	/// and TROOPS_TYPE are not ascending, and AVAILABILITY uses the ticks of ReceiveDate. Any other
	/// type leaves the selector null.
	/// </summary>
	private ShareUtils.OrderInfo<Share.TroopsData> orderInfo( Share.SORT_TYPE type ) {
		Func<Share.TroopsData, object> selector = null;
		bool ascending = true;

		switch( type ) {
		case Share.SORT_TYPE.RARITY:
			selector = (it)=>{ return it.PLVMaster.Rarity; };
			break;
		case Share.SORT_TYPE.ELEMENT:
			selector = (it)=>{ return Share.OrderVal.ToInt( it.PLVMaster.ElementType ); };
			ascending = false;
			break;
		case Share.SORT_TYPE.UNIT:
			selector = (it)=>{ return Share.OrderVal.ToInt( it.PLVMaster.UnitType ); };
			ascending = false;
			break;
		case Share.SORT_TYPE.LEVEL:
			selector = (it)=>{ return it.Level; };
			break;
		case Share.SORT_TYPE.COST:
			selector = (it)=>{ return it.PLVMaster.Cost; };
			break;
		case Share.SORT_TYPE.ATTACK:
			selector = (it)=>{ return it.Attack; };
			break;
		case Share.SORT_TYPE.SORTIE_GAUGE:
			selector = (it)=>{ return it.PLVMaster.SortieGauge; };
			break;
		case Share.SORT_TYPE.AVAILABILITY:
			selector = (it)=>{ return it.ReceiveDate.Ticks; };
			break;
		case Share.SORT_TYPE.OFFENSE_SKILL:
			selector = (it)=>{ var baseD=it.Detail; return baseD.OffenseSkillNo;};
			ascending = false;
			break;
		case Share.SORT_TYPE.DEFENSE_SKILL:
			selector = (it)=>{ var baseD=it.Detail; return baseD.DefenseSkillNo;};
			ascending = false;
			break;
		case Share.SORT_TYPE.TROOPS_TYPE:
			selector = (it)=>{return it.Detail.TroopsType;};
			ascending = false;
			break;
		case Share.SORT_TYPE.BASE_POPULATION:
			selector = (it)=>{ return it.PLVMaster.BasePopulation;};
			break;
		}

		return new ShareUtils.OrderInfo<Share.TroopsData>( selector, ascending );
	}

	private ShareUtils.OrderInfo<Share.TroopsData>[] orders( IEnumerable<Share.SORT_TYPE> types ) {
		return types.Select( (type)=>{ return orderInfo(type); } ).ToArray();
	}

	/// <summary>
	/// Makes the chosen key the primary key while the other keys keep their relative order behind
	/// it. For example, keys [RARITY, LEVEL, COST] with index 2 become [COST, RARITY, LEVEL].
	/// showing() passes notify false because it repositions the scroll itself.
	/// </summary>
	private void sort( bool notify = true ) {
		if( _mOwnTroops == null ) {
			return;
		}
		var types = _mOwnTroops.sortType;

		var types2 = types.Select( ( st ) => { return st; } ).ToList();

		// 並び替えキー
		var sortType = types2[_mSortTypeIndex];

		// index = 0 をコンテンツの並び替えキーにする
		types2.RemoveAt( _mSortTypeIndex );
		types2.Insert( 0, sortType );

		// コンテンツの並び替えキー
		_mTroops = ShareUtils.OrdersBy( _mTroops, orders( types2 ) ).ToArray();


		if( notify ) {
			_mScroll.notifyUpdate();
		}
	}

	/// <summary>
	/// Null data comes from the back button and is always accepted. Otherwise the item's widget is
	/// found by its index in _mTroops, and the view judges it. A refusal with an empty error is
	/// silent, and any other refusal opens an alert.
	/// </summary>
	private bool checkSelectedTroops( Share.TroopsData selectingData ) {
		if( selectingData == null ) {
			return true;
		}

		var baseIndex = Array.IndexOf( _mTroops, selectingData );
		var w = _mScroll.getWidgetByItemIndex( baseIndex );
		var selectingWidget = w.GetComponent<GUI_TownB_UnitSimpleView>();

		string error;
		string message;
		if ( _mOwnTroops.checkSelectTroops( selectingWidget, out error, out message ) == false ) {
			if( string.IsNullOrEmpty( error ) ) {
				return false;
			}

			GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC ;
			alert.show( error, message, null );

			return false;
		}

		return true;
	}



	//stateのupdateが終わったら呼び出される
	public override void prepare(bool showing) {

		//戦力画面に移っていた場合は復帰
		if (showing &&  _mHistory.Count > 0 ) { // 再選択時
			_mType2 = _mHistory.Peek()._mType;
		}

		if ( _mType2 == ListType.evolutionSrcSelect && ShareCombine.Instance._mDoCalculate ) { // 進化データ算出結果表示時
			// 算出結果はここで消す
			ShareCombine.Instance._mDoCalculate = false;

			_strucFlg = true;
		}
	}

	/// <summary>
	/// Full reset: forgets the history and the sort choice and scrolls back to the start.
	/// </summary>
	protected override void reset() {
		_mHistory.Clear();
		_mSortTypeIndex = 0;

		_mScroll.updatePosition( 0 );
	}

	protected override void weakDispose() {
		_mHistory.Clear();

		_mTroops = null;
	}


	/// <summary>
	/// Reloads troop data from ShareTroopsDB on every call, so changes made on other screens appear
	/// here.
	/// </summary>
	protected override void showing() {
		if( _mOwnTroops != null ) {
			_mOwnTroops.Dispose();
			_mOwnTroops = null;
		}
		_mTroops = ShareTroopsDB.Instance.GetDataSet();
		switch( _mType2 ) {
		case ListType.view:
		default:
			_mOwnTroops = new GUI_TownB_TroopsListView(GUIEnum.UnitSimpleViewType.normal);
			break;
		case ListType.partySelect:
			var partySelectView = new Gui.SelectPartyTroopsListView( _mPartyInfo );
			_side.partyCostInfo.set( _mPartyInfo._mTroopParty2.PartyNo, partySelectView.UsedCost, partySelectView.MaxCost );
			_mOwnTroops = partySelectView;
			break;
		case ListType.defenseSelect:
			var defenseSelectView = new Gui.SelectDefenseTroopsListView( _mDefenseInfo );
			_side.wallCostInfo.updateUi( _mDefenseInfo.wallIndex, _mDefenseInfo.chara );
			_mOwnTroops = defenseSelectView;
			break;
		case ListType.powerUpSrcSelect:
			_mOwnTroops = new Gui.SelectPowerUpTroopsSrcListView( _mTroops );
			break;
		case ListType.evolutionSrcSelect:
			_mOwnTroops = new Gui.SelectEvolutionTroopsSrcListView( _mTroops );
			break;
		case ListType.combineSelect:
			_mOwnTroops = new Gui.SelectCombineTroopsListView( _mSrcTroops );
			// 合成元の武将は一覧から除外
			_mTroops = _mTroops.Where( ( a ) => {
				return a.UID != _mSrcTroops.UID;
			} ).ToArray();

			break;
		case ListType.equipSelect:
			_mOwnTroops = new GUI_TownB_TroopsListView(GUIEnum.UnitSimpleViewType.withWeapon);
			break;
		case ListType.cashOutSelect:
			// A fresh sell list on each rebuild drops any earlier picks, and the side sell info is
			// cleared to match.
			_mSellTroops = new List<Share.TroopsData>();
			_mOwnTroops = new SelectSellTroopsListView(_mSellTroops);
			_side.sellInfo.setSellTroops(null);
			break;
		case ListType.exploreSelect:
			var explaryViewInfo = new Gui.SelectExplorePartyTroopsListView( _mPartyInfo, _mExploreData );
			_side.partyCostInfo.set (_mPartyInfo._mTroopParty2.PartyNo, explaryViewInfo.currentPartyCost, explaryViewInfo.troopsLimitCost );
			_mOwnTroops = explaryViewInfo;
			break;
		}

		// For party and explore, the back button shows only when the slot isn't 0. Defense always
		// shows it, and every other mode hides it.
		if( _mType2 == ListType.partySelect || _mType2 == ListType.exploreSelect ) {
			_isShowSideInfo = !( _mPartyInfo._isTroopParty );
		} else if( _mType2 == ListType.defenseSelect ) {
			_isShowSideInfo = true;
		} else {
			_isShowSideInfo = false;
		}
		if( _mOwnTroops == null ) {
			return;
		}

		_side.sortInfo.setSortTypes( _mOwnTroops.sortType, _mSortTypeIndex );

		// 表示数更新
		_mScroll.ItemCount = _mTroops.Length;

		// 所持武将リストユニット
		int actived;
		GUI_TownB_UnitSimpleView[] actives;
		_mScroll.getAvailableWidget( out actived, out actives );
		// Clears state left on pooled widgets by an earlier mode before they are filled again.
		for( var i = 0; actives.Length > i; ++i ) {
			var unit = actives[i];
			unit.DispLayer_ = 0;
			unit.CannotReason = Share.SELECT_ERROR.NONE;
			unit._Selected = false;
			unit.hideInfoLabel();
			unit.removeButtionComponent();
			unit.isProtected = false;
			unit._Emphasis = false;
		}

		// 並び替え
		sort( false );

		switch( _mType2 ) {
		case ListType.partySelect:
		case ListType.exploreSelect:
			adjustScrollPos( _mPartyInfo.selectingUid() );
			break;
		case ListType.defenseSelect:
			adjustScrollPos( _mDefenseInfo.selectingUid() );
			break;
		case ListType.combineSelect:
			// UID 0 stands for no current selection. If no troop matches, the current scroll value
			// is applied again, and the scroll is then refreshed.
			int selectingUid;
			if ( _mSelectingTroops != null ) {
				selectingUid = _mSelectingTroops.UID;
			} else {
				selectingUid = 0;
			}

			if( ! adjustScrollPos( selectingUid ) ) {
				_mScroll.updatePosition( _mScroll.ScrollValue );
			}
			_mScroll.refresh();
			break;

		default:
			break;
		}
	}

	// 表示時呼ばれる
	public override void onShow() {
		_ownTroopsNum = _mTroops.Length;

		// 売却武将一覧表示時
		if ( _mType2 == ListType.cashOutSelect ) {

		    // Uses = rather than +=, so each onShow replaces the close and sell handlers instead
		    // of stacking them.
		    UIEventListener.Get( _side.sellInfo.closeButton.gameObject ).onClick = ( go ) =>
		    {
				_side.sellInfo.setSellTroops(null);
				_mSellTroops.Clear();
				_mScroll.notifyUpdate();
		    };
		    UIEventListener.Get( _side.sellInfo.sellButton.gameObject ).onClick = ( go ) =>
		    {
				_mConfirmSell.setupView( _mSellTroops.ToArray(), _side.sellInfo.amount );
		    };
		}

		_mScroll.notifyUpdate();

		// 進化データが再計算処理が走った結果のコスト超過検証
		if ( _mType2 == ListType.evolutionSrcSelect ) {
			int overGold;
			Share.EDIT_TYPE costOver = ShareCombine.Instance.CheckCostOver( out overGold );
			if ( costOver != Share.EDIT_TYPE.NONE ) {
				showCostOverAlert( overGold, costOver );
			}
		}
	}

	/// <summary>
	/// Scrolls so the troop sits three rows below the top. For example, index 40 with 5 items per
	/// row gives position 25. Returns false when no troop has the UID.
	/// </summary>
	private bool adjustScrollPos( int uid ) {
		int uid_ = uid;
		int index = _mTroops.kgIndexOf( (a)=>{ return a.UID == uid_; } );

		if( 0 <= index ) {
			_mScroll.updatePosition( index - _mScroll.HorizontalDrawCount*3 );
			return true;
		}

		return false;
	}

	private void observeEvt() {
		// Fills the visible widgets from the slice of _mTroops that starts at itemIndex. For
		// example, item 10 with 15 widgets takes items 10 to 24, and fewer near the end of the
		// array.
		_mScroll.updateWidgetsEvt += ( itemIndex, widgets ) =>
		{
			if( _mOwnTroops == null || _mTroops == null ) {
				return;
			}

			var displayTroops = _mTroops.Skip( itemIndex ).Take( widgets.Length ).ToArray();
			var units = widgets.Select( ( w ) => { return w.GetComponent<GUI_TownB_UnitSimpleView>(); } ).ToArray();

			_mOwnTroops.updateUi( _mSortTypeIndex, displayTroops, units );
		};

		// Opens the status screen for the pressed troop. The state is saved first except in sell
		// mode. notSelect is true unless the troop is already in the sell list (sell mode) or in
		// ShareCombine.list (combine mode).
		_mScroll.onLongPressEvt += ( itemIndex, widget ) =>
		{
			var w = widget;
			var data = _mTroops[itemIndex];

			// Clears the widget's emphasis once, when the fade-out to the status screen happens.
			controller.fade.fadeoutEvtAtOnce += () => {
				var unit = w.GetComponent<GUI_TownB_UnitSimpleView>();
				unit._Emphasis = false;
			};

			if ( _mType2 != ListType.cashOutSelect ) {
				pushState();
			}

			bool notSelect = true;
			if (_mType2 == ListType.cashOutSelect) {
				notSelect = ! _mSellTroops.Any ((m)=>{ return m.UID == data.UID; });
			} else if ( this._mType2 == ListType.combineSelect) {
				var targetList = ShareCombine.Instance.list;
				notSelect = ! targetList.Any ( (m)=>{ return m.UID == data.UID; });
			}

			GUI_TownB_TroopsStatus.LeaderEffect leaderEffect = GUI_TownB_TroopsStatus.LeaderEffect.none;
			// A troop in party slot 0 is shown with the offense leader effect. In defense mode,
			// the wall leader is shown with the defense effect.
			if ( this._mType2 == ListType.partySelect ) {
				if ( _mPartyInfo._mTroopParty2.FindSlotIndex( data.UID ) == 0 ) {
					leaderEffect = GUI_TownB_TroopsStatus.LeaderEffect.offense;
				}
			}else if ( this._mType2 == ListType.defenseSelect && _mDefenseInfo.defense.IsLeader( data ) ) {
					leaderEffect = GUI_TownB_TroopsStatus.LeaderEffect.defense;
			}

			ShareAction.Instance.GameAction(Share.ACTION.LONG_PRESS);

			controller.getContents<GUI_TownB_TroopsStatus>().Show( data, notSelect, leaderEffect );
		};

		// Taps do nothing in view mode. Every other mode routes the tapped troop and its widget to
		// selectTroops.
		_mScroll.onClickEvt += ( itemIndex, widget ) =>
		{
			if ( _mType2 == ListType.view ) {
				return;
			}

			ShareAction.Instance.GameAction(Share.ACTION.SELECT);

			var data = _mTroops[itemIndex];
			var w = widget.GetComponent<GUI_TownB_UnitSimpleView>();
			selectTroops( data, w );
		};

		UIEventListener.Get( _mBack.gameObject ).onClick +=  ( go )=>
		{
			ShareAction.Instance.GameAction(Share.ACTION.REMOVE);

			// Passes null data, which checkSelectedTroops accepts, so the party, defense or
			// explore slot receives null.
			selectTroops( null, null );
		};

		UIEventListener.Get ( _mConfirmSell._mOKButton.gameObject ).onClick += ( go ) => {
			var playerData = SharePlayerDB.Instance.GetPlayerData ();
			// When gold after the sale would pass 999999999, a gold-overflow confirmation comes
			// first. The sell window's back color is darkened meanwhile and restored on close,
			// confirm or cancel.
			if( 999999999 < _side.sellInfo.amount + playerData.Gold ) {
			    ShareAction.Instance.GameAction(Share.ACTION.TAP);

				//資料に-0がある表示があるので、解消するようにする
				_mConfirmSell._mMessageLabel_backColor = new Color32( 0,0,0,1);
				System.Action restoreColor = ()=>{
					_mConfirmSell._mMessageLabel_backColor = _mConfirmSell._mMessageLabel_backBakColor;
				};
				var alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertConfirmBasic;
				alert.basicWindow.onClose += restoreColor;
				alert.showGoldOverConfirmWhenSell(()=>{this.sellProc();restoreColor();}
				,()=>{restoreColor();}
				);

			}
			else{
				// 「武将を売却してもいいよ」を押した場合はここ通る
			    sellProc();
			}
		};
		UIEventListener.Get ( _mConfirmSell._mBackSprite.gameObject ).onClick += ( go ) => {
			ShareAction.Instance.GameAction(Share.ACTION.CLOSE);
			_mConfirmSell.hide();
		};
	}


	/// <summary>
	/// Party and defense hand the troop to their edit screens and go back, and explore calls the
	/// stored callback and goes back. Power-up and evolution open a confirm screen, while combine,
	/// equip and sell act only when the widget has no CannotReason.
	/// </summary>
	public void selectTroops( Share.TroopsData data, GUI_TownB_UnitSimpleView w ) {
		switch( _mType2 ) {
		case ListType.partySelect:
			if( checkSelectedTroops(data) ) {
				controller.getContents<GUI_TownB_EditParty>().exchangeTroops( data );
				controller.Back(false);
			}
			break;

		case ListType.defenseSelect:
			if( checkSelectedTroops(data) ) {
				controller.getContents<GUI_TownB_EditDefense>().exchangeTroops( data );
				controller.Back(false);
			}
			break;

		case ListType.powerUpSrcSelect:
			if( checkSelectedTroops(data) ) {
				var combine = controller.getContents<GUI_TownB_ConfirmTroopsCombine>();
				combine.show( data );
			}
			break;

		case ListType.evolutionSrcSelect:
			if( checkSelectedTroops(data) ) {
				var material = controller.getContents<GUI_TownB_ConfirmTroopsEvolutionMaterial>();
				material.show( data );
			}
			break;

		case ListType.combineSelect:
			if( w.CannotReason == Share.SELECT_ERROR.NONE ) {
				var parts = _mOwnTroops as Gui.SelectCombineTroopsListView;
				parts.selectTroopsUid( data, w );

				_side.combineInfo.refresh();
			}
			break;
		case ListType.equipSelect:	//装備する武将選択
			if( w.CannotReason == Share.SELECT_ERROR.NONE ) {
				controller.getContents<GUI_TownB_EquipmentWeapon>().show( data );
			}
			break;
		case ListType.cashOutSelect:
			if( w.CannotReason == Share.SELECT_ERROR.NONE ) {
				var viewer = _mOwnTroops as SelectSellTroopsListView;
				viewer.selectTroops( data, w );
				// Copies the updated sell list into the side info so its amount and contents
				// follow each pick.
				_side.sellInfo.setSellTroops (_mSellTroops.ToArray ());
			}
			break;
		case ListType.exploreSelect:
			if( checkSelectedTroops(data) ) {
				_exploreCallBack( data );
				controller.Back(false);
			}
			break;
		}
	}

	/// <summary>
	/// Shows the communicating indicator while the sale runs. On any error code it alerts and
	/// leaves the list as it is. On success it rebuilds through showing() and onShow() and keeps
	/// the current scroll position.
	/// </summary>
	private void sellProc(){
			GUI_ServerCommunicate.Instance.show = true;
			ShareShop.Instance.SellTroopsAsync( _mSellTroops.ToArray() , (result, error)=>{
				GUI_ServerCommunicate.Instance.show = false;
				_mConfirmSell.hide();
				if( result != Share.SERVER_CASTLE_CODE.OK || error != Share.SERVER_CODE.OK ) {
					ShareAction.Instance.GameAction(Share.ACTION.TAP);

					GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC ;

					alert.showServerCommonError( (int)result, error );

					return;
				}
				ShareAction.Instance.GameAction(Share.ACTION.OK);
				// 武将一覧再表示
				showing();
				onShow();

				_mScroll.updatePosition(_mScroll.ScrollValue);
			});
	}

	/// <summary>
	/// Reads the flags bitwise. With both PARTY and DEFENSE set, the defense alert is shown first
	/// and the party alert opens from its close callback. An EXPLORE flag starts its own alert in
	/// the same call, outside that chain.
	/// </summary>
	private void showCostOverAlert( int overGold, Share.EDIT_TYPE costOver ) {
		var editGoldOver = overGold;
		if ( ( costOver & Share.EDIT_TYPE.PARTY ) != Share.EDIT_TYPE.NONE ) {
			// パーティー系コスト超過
			if ( ( costOver & Share.EDIT_TYPE.DEFENSE ) != Share.EDIT_TYPE.NONE ) {
				// 防衛編成のアラートを先に表示する
				showDefenseCostOver( () => {
					// パーティー編成コスト超過アラート
					showPartyCostOver( editGoldOver );
				});
			} else {
				// パーティー編成コスト超過アラート
				showPartyCostOver( editGoldOver );
			}
		} else if ( ( costOver & Share.EDIT_TYPE.DEFENSE ) != Share.EDIT_TYPE.NONE ) {
			// 防衛編成
			showDefenseCostOver();
		}

		if ( ( costOver & Share.EDIT_TYPE.EXPLORE ) != Share.EDIT_TYPE.NONE ) {
			// 探索編成
			showExploreCostOver();
		}
	}


	/// <summary>
	/// Confirming saves the state and opens the party editor with the overflow amount. The alert is
	/// hidden when the fade-out occurs.
	/// </summary>
	private void showPartyCostOver( int overGold ) {

		GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
		alert.showPartyCostOver(
			() => {
				pushState();
				controller.getContents<GUI_TownB_EditParty>().show( overGold, true );
				controller.fade.fadeoutEvtAtOnce += () => {
					alert.hide();
				};
			}
		);
	}

	/// <summary>
	/// Clears ShareCombine's defense over flag, sets the alert's _mSe and _mBlockCancel to false,
	/// and runs action, if any, when the alert closes.
	/// </summary>
	private void showDefenseCostOver( Action action = null ) {
		Action retImplAction = action;

		GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
		ShareCombine.Instance._mDefenseOverBell = false;

		alert._mSe = false;
		alert._mBlockCancel = false;

		System.Text.StringBuilder message = new System.Text.StringBuilder();
		message.AppendLine( "防衛編成のコストがオーバーしたため" );
		message.AppendLine( "進化した武将をはずしました。" );
		message.Append( "防衛編成を見直してください。" );
		alert.show(
			"防衛編成コストオーバー"
			, message.ToString()
			, () => {
				if ( retImplAction != null ) {
					retImplAction();
				}
			}
		);
	}

	/// <summary>
	/// Clears ShareCombine's explore over flag and shows the alert with no follow-up action.
	/// </summary>
	private void showExploreCostOver() {

		GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
		ShareCombine.Instance._mExploreOverBell = false;

		System.Text.StringBuilder message = new System.Text.StringBuilder();
		message.AppendLine( "探索パーティーのコストがオーバーしたため" );
		message.AppendLine( "一部の武将をはずしました。" );
		message.Append( "探索パーティーの編成を見直してください。" );
		alert.show( "探索パーティーコストオーバー", message.ToString() );
	}

	//-------------------------------------------------
	[System.Serializable]
	private class ConfirmSell
	{
		/// <summary>
		/// Frame height for a single row of units. With more than five units, one unit height is
		/// added.
		/// </summary>
		private const int FRAME_BASE_HEIGHT = 550;

		[SerializeField] GameObject _mWindow;
		[SerializeField] UIWidget _mLeftUnitLabels; // 売却対象の武将一覧の親
		[SerializeField] GUI_TownB_SmallUnitView _mResourceUnit; // 売却対象武将一覧用のコンポーネント
		[SerializeField] UILabel _mMessageLabel; // 確認画面テキスト
		[SerializeField] UIButton _mCancel; // キャンセルボタン
		[SerializeField] UIButton _mBackBack; // カード状の画像背景クリック用コンポーネント
		[SerializeField] UISprite _mFrame; // ウィンドウ枠
		[SerializeField] UIButton _mOK; // OK、はいボタン
		[SerializeField] UISprite _mBack; // 背景


		BackNotifier _mBackNotifier;

		// confirmのsellTroops Viewerのオーブジェクトたち
		GUI_TownB_SmallUnitView[] _mSellViewers;

		private int _mGoldValue;

		/// <summary>
		/// Gap in pixels between unit views. The centering math halves it with integer division, so
		/// 3 becomes 1.
		/// </summary>
		[SerializeField] public int viewMergin = 3;

		public UIButton _mOKButton {
			get{ return _mOK; }
		}
		public UISprite _mBackSprite {
			get{ return _mBack; }
		}
		/// <summary>
		/// Tints the background sprite. The original color is captured in init as
		/// _mMessageLabel_backBakColor so it can be restored.
		/// </summary>
		public Color _mMessageLabel_backColor {
			set {
				_mBack.color = value;
			}
		}

		public Color _mMessageLabel_backBakColor {
			get{ return _mMessageLabel_backBakColor2; }
			private set { _mMessageLabel_backBakColor2 = value; }
		}

		Color _mMessageLabel_backBakColor2;
		public int _mdepth {
			get{ return _mWindow.GetComponent<UIPanel>().depth; }
			set{ _mWindow.GetComponent<UIPanel>().depth = value; }
		}

		/// <summary>
		/// Must run before show, because the BackNotifier pushed by show is created here. prepare()
		/// calls it once.
		/// </summary>
		public void init() {
			_mMessageLabel_backBakColor = _mBack.color ;

			UIEventListener.Get( _mBackBack.gameObject ).onClick +=( go )=>
			{
				hide();
			};

			UIEventListener.Get( _mCancel.gameObject ).onClick +=( go )=>
			{
				hide();
			};

			UISprite x = _mOK.gameObject.GetComponent<UISprite> ();
			UISprite y = _mCancel.gameObject.GetComponent<UISprite> ();

			GUI_TownB_ShowBounding z = _mFrame.gameObject.GetComponent<GUI_TownB_ShowBounding> ();
			// When the bounding animation completes, the alpha of the frame and of both buttons is
			// set slightly lower and then back, leaving each value unchanged.
			z.onComplete += ()=>{
				var tmpf = _mFrame.alpha ;
				_mFrame.alpha=tmpf-0.01f;_mFrame.alpha=tmpf;
				tmpf = x.alpha ;
				x.alpha=tmpf-0.01f;x.alpha=tmpf;
				tmpf = y.alpha ;
				y.alpha=tmpf-0.01f;y.alpha=tmpf;
			};

			// BackObserver
			_mBackNotifier = new BackNotifier( () => {
				ShareAction.Instance.GameAction(Share.ACTION.CLOSE);
				hide();
			}, false, 0.5f );
		}

		// ウィンドウ表示
		public void show( bool status = true ) { // 表示
			_mWindow.gameObject.SetActive( status );

			// 画面遷移が発生しないので _mBackNotifier 管理は show 内のみで行う
			if ( status ) {
				BackObserver.config.Push( _mBackNotifier );
			} else {
				BackObserver.config.Pop();
			}
		}

		public void hide() { // 非表示
			show( false );
		}

		//-------------------------------------------------

		// 表示
		public void setupView ( Share.TroopsData[] troops, int goldValue ) {

			_mGoldValue = goldValue;

			int created = troops.Length; // 生成数

			// UIパーツ製作
			setupView( created );

			//flag manage
			_mHighRare_TroopsIsIncluded=false;
			_mEvolutionIsIncluded=false;
			_mHaveEquipment_TroopsIsIncluded=false;

			for ( int i = 0; i < created; ++i ) {
				Share.TroopsData target = troops[i];
				_mSellViewers[i].setData ( target );

				// confirmのデータ取りまとめ
				if( target.WeaponPara != null ) {
					_mHaveEquipment_TroopsIsIncluded = true;
				}
				if (2 <= (int)target.PLVMaster.Rarity) {
					_mHighRare_TroopsIsIncluded =true;
				}
				var tmpw = target.WeaponPara;
				if ( tmpw != null && 2 <= (int)tmpw.Rarity ) {
					_mEvolutionIsIncluded = true;
				}
			}
			updateMsg();

			show ();
		}

		private bool _mHighRare_TroopsIsIncluded;
		private bool _mEvolutionIsIncluded;
		private bool _mHaveEquipment_TroopsIsIncluded;
		/// <summary>
		/// Formats gold with group separators, so 1234567 gives "1,234,567" and 0 gives "0". It
		/// then adds at most one warning line, picked by the three flags, before the final
		/// question.
		/// </summary>
		public void updateMsg(){
			System.Text.StringBuilder messageStrB = new System.Text.StringBuilder();
			messageStrB.AppendFormat("{0:#,###0}ゴールドで\n武将を売却します。\n",_mGoldValue);

			//武将に★3以上を含むときはメッセージを追加
			{
				if (_mHaveEquipment_TroopsIsIncluded) {
					if (_mHighRare_TroopsIsIncluded) {
						if(_mEvolutionIsIncluded){
							messageStrB.AppendLine( "★３以上のレア武将、レア武具が含まれていますが" );
						}else{
							messageStrB.AppendLine( "★３以上のレア武将、武具が含まれていますが" );
						}
					} else {
						if(_mEvolutionIsIncluded) {
							messageStrB.AppendLine( "★３以上のレア武具が含まれていますが" );
						}else {
							messageStrB.AppendLine( "武具が含まれていますが" );
						}
					}
				} else {
					if(_mHighRare_TroopsIsIncluded) {
						messageStrB.AppendLine( "★３以上のレア武将が含まれていますが" );
					}
				}
			}

			messageStrB.Append( "本当によろしいですか？" );

			_mMessageLabel.text = messageStrB.ToString();
		}

		/// <summary>
		/// Destroys the old unit views and lays out the new ones five per row. For example, with
		/// width 100 and gap 3, three units get x offsets -102, 1 and 104 from the template
		/// position.
		/// </summary>
		public void setupView ( int num ) {
			// 削除
			evrovel.unity.Utils.DestroyAllChildren( _mLeftUnitLabels );
			_mSellViewers = new GUI_TownB_SmallUnitView [num];

			var gui = _mResourceUnit   .GetComponent<UISprite>();

			int col = 5; // このウィンドウでは5件横並び
			for ( int i = 0; i < num; ++i ) {
				GUI_TownB_SmallUnitView viewer = NGUITools.AddChild( _mLeftUnitLabels.gameObject, _mResourceUnit.gameObject ).GetComponent<GUI_TownB_SmallUnitView>();
				viewer.name = _mResourceUnit.name + ( i + 1 ).ToString();
				var pos = viewer.transform.localPosition;
						var j = i % col;
						pos.x +=  ( gui.width + viewMergin) * j ;
						int y = ( Mathf.Min(num, col) - 1 ) *  ( gui.width / 2 + viewMergin/2  );
						pos.x -= y;

						int row ;
						if (num <= col) {
							row = 0;
						} else {
							row = i / col;
						}

						// With more than five units, the first row starts half a unit height plus
						// the gap above the template, and each following row sits one height plus
						// gap lower. For example, height 120 gives y 63 and then -60.
						if ( col < num) {
							 pos.y = gui.height/2 + viewMergin;
						}


						pos.y -= row * ( gui.height + viewMergin );

				viewer.transform.localPosition = pos;

				_mSellViewers [i] = viewer;
			}

			// 武将表示数に合わせて配置を変える
			if ( num <= col ) {
				_mLeftUnitLabels.pivot = UIWidget.Pivot.Center;
				_mFrame.height = FRAME_BASE_HEIGHT;
			} else {
				_mLeftUnitLabels.pivot = UIWidget.Pivot.Bottom;
				_mFrame.height = FRAME_BASE_HEIGHT + gui.height;
			}
		}
	}
}
