/*
 * Drives a town screen that lists the player's guardians in a ring scroll view in one of three
 * modes: plain viewing, picking a guardian for a castle wall slot, or picking guardians to sell.
 * One of the show methods sets listType and opens the screen; showing then reloads the guardian
 * array, builds the matching list view and sorts. The scroll view's update callback renders the
 * visible slice of gDataSet through that list view, and tap or long-press callbacks act on the
 * guardian at the tapped index. In sell mode, the side panel and the nested ConfirmSell window
 * collect the choice, and a successful sale rebuilds the whole list.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using evrovel.unity;
using evrovel.unity.linq;
using Gui;
using Share;

[GUI_TownB_Contents("GUI/Contents/GuardianList")]
public class GUI_TownB_GuardianList:GUI_TownB_Contents
{
	/// <summary>
	/// Pairs the defense data with one castle wall index, so the list can tell which guardian
	/// currently sits in that slot.
	/// </summary>
	public class SelectDefenseInfo
	{
		private DefenseInformation defInfo ;
		private int selectDefenseIndex ;

		public DefenseInformation defenseInfo {
			get { return defInfo; }
			private set { defInfo = value; }
		}

		public int selectIndex {
			get { return selectDefenseIndex; }
			private set { selectDefenseIndex = value; }
		}

		/// <summary>
		/// Looked up again on every read, so it follows the current contents of defenseInfo rather
		/// than a copy taken in set.
		/// </summary>
		public CastleWallInformation castleWallInfo {
			get { return defenseInfo.GetCastelWallInfo(selectIndex); }
		}

		public void set(DefenseInformation defInfo,int index)
		{
			this.defenseInfo = defInfo ;
			this.selectIndex = index ;
		}

		public int selectingUid()
		{
			return castleWallInfo.GuardianUid;
		}
	}

	public enum ListType {
		view,
		defenseSelect,
		selectCashout
	}
	private SelectDefenseInfo selDefInfo = new SelectDefenseInfo();
	[SerializeField] private UISprite background ;
	[SerializeField] private kgRingScrollView scrollView ;
	[SerializeField] private ConfirmSell confirmSell ;
	[SerializeField] private UILabel noneLabel ;
	private int _gCount ;
	/// <summary>
	/// Every assignment also pushes the count and the player's maximum store number to the side
	/// panel's store display.
	/// </summary>
	private int gCount {
		get { return _gCount; }
		set {
			_gCount = value ;
			var plData = SharePlayerDB.Instance.GetPlayerData();
			_side.storeInfo.set("所持数",_gCount,plData.MaxGuardianStoreNum);
		}
	}

	public ListType _listType ;
	/// <summary>
	/// Setting the type only picks the title and topic id; OnEnable and showing read the value
	/// later, so it must be set before the screen opens.
	/// </summary>
	public ListType listType {
		set {
			_listType = value ;
			switch(_listType)
			{
			case ListType.view:
				contentsTitle = "ガーディアン一覧" ;
				topicID = "guardianView" ;
				break ;
			case ListType.defenseSelect:
				contentsTitle = "ガーディアン選択" ;
				topicID = "guardianSelect" ;
				break ;
			case ListType.selectCashout:
				contentsTitle = "ガーディアン売却" ;
				topicID = "sellGuardian" ;
				break ;
			}
		}
		get { return _listType; }
	}

	private int sortIndex = 0 ;
	private Share.GuardianData[] gDataSet ;
	private IGUI_TownB_GuardianListView listView ;
	private List<GuardianData> selectedItemDataList ;

	public void showView()
	{
		this.listType = ListType.view ;
		controller.Open<GUI_TownB_GuardianList>();
	}

	/// <summary>
	/// Stores the defense info and wall index before opening, because showing and the initial
	/// scroll position both read selDefInfo.
	/// </summary>
	public void showSelectDefense(int castleNo)
	{
		var defInfo = ShareDefenseDB.Instance.GetDefenseInfo();
		selDefInfo.set(defInfo,castleNo);
		this.listType = ListType.defenseSelect ;
		controller.Open<GUI_TownB_GuardianList>();
	}

	public void showSelectCashOut()
	{
		this.listType = ListType.selectCashout ;
		controller.Open<GUI_TownB_GuardianList>();
	}

	public override void setupLayout (GUI_TownB_ContentsLayout layout, UIPanel bodyLayer)
	{
		background.leftAnchor.target = layout.MainFrame ;
		background.rightAnchor.target = layout.MainFrame ;
		background.bottomAnchor.target = layout.MainFrame ;
		background.topAnchor.target = layout.MainFrame ;
		return ;
	}

	void Awake()
	{
		// Layers the scroll panel one step above this content's sorting order and the sell
		// confirmation one step above that, so the dialog draws over the list.
		scrollView.Panel.depth = sortingOrder+1 ;
		confirmSell.depth = sortingOrder+2 ;
		// Runs once per component, so the scroll and sell-button handlers are registered with +=
		// only once.
		observeEvt();
	}

	/// <summary>
	/// Layout steps are split across frames. After one frame the background is stretched vertically
	/// to the controller background's height and the scroll view is scaled by the same ratio. On
	/// the next frame the scroll panel's anchors are cleared so the panel stops following them.
	/// </summary>
	IEnumerator Start()
	{
		confirmSell.init();
		yield return null ;

		var bgPanelHeight = controller.layout.background.height ;
		// For example, a controller background 1200 high over a 1000-high sprite gives ratio 1.2.
		var ratio = (float)bgPanelHeight / (float)background.height ;
		background.transform.localScale = new Vector3( 1, ratio, 1);
		scrollView.TargetScale = new Vector3( ratio, ratio,1);
		yield return null ;

		var up = scrollView.GetComponent<UIPanel>();
		up.leftAnchor.target = null ;
		up.rightAnchor.target = null ;
		up.bottomAnchor.target = null ;
		up.topAnchor.target = null ;
	}

	void OnEnable()
	{
		_side.storeInfo.show(true);
		_side.sortInfo.show(true);

		// Extra side panels depend on the mode already chosen; view mode shows only the store and
		// sort info.
		switch(listType){
		case ListType.defenseSelect:
			_side.setY(_side.wallCostInfo,200f);
			_side.wallCostInfo.show(true);
			break ;
		case ListType.selectCashout:
			_side.playerDataInfo.showItems(GUI_TownB_SidePlayerDataInfo.DataType.jewelAndGold);
			_side.setY(_side.playerDataInfo,95f);
			_side.sellInfo.show("ガーディアン売却内容");
			break ;
		}
		// Subscribed here and removed in OnDisable, so each enable adds exactly one handler.
		_side.sortInfo.onSelected += onSelected ;
	}

	void OnDisable()
	{
		_side.restoreY(_side.wallCostInfo);
		_side.restoreY(_side.playerDataInfo);
		_side.hide();
		_side.sortInfo.onSelected -= onSelected ;
	}

	void onSelected(int index)
	{
		sortIndex = index ;
		sort();
	}


	/// <summary>
	/// Goes back to the first sort key and the top of the list.
	/// </summary>
	protected override void reset ()
	{
		this.sortIndex = 0 ;
		scrollView.updatePosition(0f);
	}

	protected override void showing ()
	{
		// A previous list view from an earlier showing is disposed before a new one replaces it.
		if( listView != null )
		{
			listView.Dispose();
			listView = null ;
		}
		gDataSet = ShareDefenseDB.Instance.GetGuardianDataSet();
		gCount = gDataSet.Length ;
		noneLabel.gameObject.SetActive(gDataSet.Length == 0);

		switch(listType)
		{
		// Any unlisted mode falls through to the plain view.
		default:
		case ListType.view:
			listView = new GUI_TownB_GuardianListView();
			break ;
		case ListType.defenseSelect:
			listView = new GUI_TownB_SelectDefenseGuardianListView(selDefInfo);
			_side.wallCostInfo.updateUi(selDefInfo.selectIndex,0);
			break ;
		case ListType.selectCashout:
			// A fresh selection list is made each time, so a rebuild after a sale starts with
			// nothing picked.
			selectedItemDataList = new List<GuardianData>();
			listView = new GUI_TownB_SelectSellGuardianListView(selectedItemDataList);
			_side.sellInfo.setSellGaurdians(null);
			break ;
		}
		var titles = listView.sortType.Select( a=>sortName(a)).ToArray();
		_side.sortInfo.setSortText(titles,sortIndex);

		// Visible widgets are cleared of the previous mode's state (info label, buttons, selection
		// and mark) before the first sort fills them.
		scrollView.ItemCount = gCount ;
		int topIndex; GUI_TownB_GuardianSimpleView[] views ;
		scrollView.getAvailableWidget<GUI_TownB_GuardianSimpleView>(out topIndex,out views);
		foreach(var view in views)
		{
			view.showInfo = false ;
			view.hideInfoLabel();
			view.removeButtionComponent();
			view.select = false;
			view.marked = false;
		}
		// Sorts without refreshing, since one of the two branches below refreshes or repositions
		// anyway.
		sort(false);

		if( listType == ListType.defenseSelect )
		{
			var _selDefIndex = selDefInfo.selectingUid();
			// Scrolls to the guardian already placed in the selected wall slot, so the current
			// choice is on screen.
			var _topIndex = gDataSet.kgIndexOf(a=>a.UID==_selDefIndex);
			scrollView.updatePosition(_topIndex);
		} else {
			scrollView.notifyUpdate();
		}
	}

	public override void onShow ()
	{
		if( listType == ListType.selectCashout )
		{
			// These handlers are assigned, not added, since onShow runs again after each sale while
			// the side panel stays up; the panel clears them itself when it is hidden.
			UIEventListener.Get(_side.sellInfo.closeButton.gameObject).onClick = (_)=>{
				_side.sellInfo.setSellGaurdians(null);
				selectedItemDataList.Clear();
				scrollView.notifyUpdate();
			};
			UIEventListener.Get(_side.sellInfo.sellButton.gameObject).onClick = (_)=>{
				confirmSell.setupView(selectedItemDataList.ToArray(),_side.sellInfo.amount);
			} ;
		}
		scrollView.notifyUpdate();
	}

	//ソート名を取得
	private string sortName(SORT_GUARDIAN_TYPE sortType)
	{
		// Sort keys with no case here, such as NO, get an empty title.
		switch(sortType)
		{
		case SORT_GUARDIAN_TYPE.ELEMENT         :	return "属性" ;
		case SORT_GUARDIAN_TYPE.TYPE            :	return "種類" ;
		case SORT_GUARDIAN_TYPE.HP              :	return "体力" ;
		case SORT_GUARDIAN_TYPE.ATTACK          :	return "攻撃力" ;
		case SORT_GUARDIAN_TYPE.SPEED           :	return "移動速度" ;
		case SORT_GUARDIAN_TYPE.PERSONALITY     :	return "性格" ;
		case SORT_GUARDIAN_TYPE.AVAILABILITY    :   return "入手" ;
		default:
			return string.Empty ;
		}
	}

	private ShareUtils.OrderInfo<GuardianData> orderInfo(SORT_GUARDIAN_TYPE sortType )
	{
		// For a key with no case below, order stays null while isAscending stays true.
		Func<GuardianData,object> order = null ;
		bool isAscending = true ;
		switch( sortType )
		{
		case SORT_GUARDIAN_TYPE.ELEMENT     : order = a => OrderVal.ToInt(a.Param.ElementType ) ; isAscending = false ; break ;
		case SORT_GUARDIAN_TYPE.TYPE        : order = a => OrderVal.ToInt(a.Param.GuardianType)     ; break ;
		case SORT_GUARDIAN_TYPE.NO          : order = a => a.No                                           ; isAscending = false ; break ;
		case SORT_GUARDIAN_TYPE.HP          : order = a => a.Param.CurrentHp                         ; break ;
		case SORT_GUARDIAN_TYPE.ATTACK      : order = a => a.Param.CurrenAttack                     ; break ;
		case SORT_GUARDIAN_TYPE.SPEED       : order = a => a.Param.CurrentSkillCoolTime                             ; break ;
		case SORT_GUARDIAN_TYPE.PERSONALITY : order = a => a.Param.Personality                       ; isAscending = false ; break ;
		case SORT_GUARDIAN_TYPE.AVAILABILITY: order = a => a.UpdateExpireTime                                ; break ;
		}
		return new ShareUtils.OrderInfo<GuardianData>(order,isAscending);
	}

	private ShareUtils.OrderInfo<GuardianData>[] orders(IEnumerable<SORT_GUARDIAN_TYPE> list)
	{
		return list.Select( a=>orderInfo(a)).ToArray();
	}

	private void sort(bool isUpdate_=true)
	{
		if( listView == null )
			return ;

		// Builds the key order: the chosen key first, then the rest, with NO inserted as a
		// tie-breaker.
		var sortTypes = listView.sortType.ToList() ;
		var selInx = sortTypes[sortIndex];
		sortTypes.RemoveAt(sortIndex);
		sortTypes.Insert(0,selInx);

		{
			// Example: keys [ELEMENT, TYPE, HP, ATTACK] with sortIndex 2 become [HP, ELEMENT,
			// TYPE, ATTACK]. HP is not ELEMENT, so other is ELEMENT at index 1, and NO goes in at
			// 2, giving [HP, ELEMENT, NO, TYPE, ATTACK]. When ELEMENT leads, NO follows TYPE
			// instead. If other is absent, IndexOf returns -1 and NO goes first.
			var other = (sortTypes[0] == SORT_GUARDIAN_TYPE.ELEMENT) ? SORT_GUARDIAN_TYPE.TYPE : SORT_GUARDIAN_TYPE.ELEMENT ;
			var otherIndex = sortTypes.IndexOf(other) + 1 ;
			sortTypes.Insert(otherIndex,SORT_GUARDIAN_TYPE.NO);
		}


		// gDataSet is replaced by the sorted copy, so the indices passed to the tap callbacks
		// refer to the sorted order.
		gDataSet = ShareUtils.OrdersBy(gDataSet, orders(sortTypes)).ToArray();
		if( isUpdate_ )
			scrollView.notifyUpdate();
	}

	private void observeEvt()
	{
		// The ring view reports which data index is at the top and which widgets are available.
		// The matching run of gDataSet is taken from that index and handed to the list view
		// together with those widgets.
		scrollView.updateWidgetsEvt += (topIndex,resources) =>{
			if( listView == null )
				return ;
			if( gDataSet == null )
				return ;
			var values = gDataSet.Skip(topIndex).Take(resources.Length).ToArray();
			var views = resources.Select(a=>a.GetComponent<GUI_TownB_GuardianSimpleView>() ).ToArray();
			listView.updateUi(sortIndex,values,views);
		} ;
		var action = ShareAction.Instance ;
		scrollView.onLongPressEvt += (index,welem)=>{
			var wid = welem ;
			var gData = gDataSet[index];
			// Clears the widget's pressed state once the controller's fade-out fires.
			controller.fade.fadeoutEvtAtOnce += ()=>{wid.GetComponent<GUI_TownB_GuardianSimpleView>().select=false;};
			bool isEnableCashButton = true;
			// A guardian already chosen for sale gets its sell button disabled on the status
			// screen.
			if( listType == ListType.selectCashout )
				isEnableCashButton = !selectedItemDataList.Any( a=>a.UID == gData.UID);
			action.GameAction( ACTION.LONG_PRESS, null );
			controller.getContents<GUI_TownB_GuardianStatus>().show(gData,isEnableCashButton);
		} ;

		scrollView.onClickEvt += (int index,UIWidget welem)=>{
			if( listType == ListType.view )
				return ;
			action.GameAction( ACTION.TAP, null );
			switch(listType)
			{
			case ListType.defenseSelect :
				// Hands the tapped guardian to the defense editor and returns to it.
				controller.getContents<GUI_TownB_EditDefense>().exhangeGuardian(gDataSet[index]);
				controller.Back(false);
				break ;
			case ListType.selectCashout :
				var view = welem.GetComponent<GUI_TownB_GuardianSimpleView>();
				// Only unselected guardians are added here; the side panel then shows the whole
				// current selection.
				if( view.select == false )
				{
					var sellListView = (listView as GUI_TownB_SelectSellGuardianListView);
					sellListView.selectGuardian(gDataSet[index],view);
					_side.sellInfo.setSellGaurdians(selectedItemDataList.ToArray());
				}
				break ;
			}
		} ;

		var applyAction = ShareAction.Instance ;
		UIEventListener.Get(confirmSell.sellTrigger.gameObject).onClick += (_)=>{
			var pl = SharePlayerDB.Instance.GetPlayerData();
			var HAS_GOLD = 999999999 ;
			// When the sale amount plus current gold exceeds 999999999, the sale waits for a
			// gold-over confirmation. Either answer, or closing the window, restores the sell
			// button's original color.
			if( HAS_GOLD < _side.sellInfo.amount+pl.gold )
			{
				applyAction.GameAction( ACTION.TAP, null );
				confirmSell.sellButtonBackground = new Color32(0, 0, 0, 1);
				Action cler = ()=>{
					confirmSell.sellButtonBackground = confirmSell.srcSellButtonColor;
				};
				var window = GUI_TownB_AlertWindowEx.Instance.realContents.alertConfirmBasic ;
				window.basicWindow.onClose += cler ;
				window.showGoldOverConfirmWhenSell(()=>{
					sellProc();
					cler();
				},()=>{
					cler();
				});
			} else {
				sellProc();
			}
		};
		UIEventListener.Get(confirmSell.cancelTrigger.gameObject).onClick += (_)=>{
			applyAction.GameAction( ACTION.CLOSE, null );
			confirmSell.hide();
		};
	}

	private void sellProc()
	{
		GUI_ServerCommunicate.Instance.show = true ;
		// The communication indicator stays up until the server callback arrives, and the
		// confirmation window closes whatever the result.
		ShareShop.Instance.SellGuardianAsync( selectedItemDataList.ToArray(), (castleRes,result)=>{
			GUI_ServerCommunicate.Instance.show = false ;
			confirmSell.hide();
			if( castleRes != SERVER_CASTLE_CODE.SUCCESS || result != SERVER_CODE.SUCCESS )
			{
				var applyAction = ShareAction.Instance ;
				applyAction.GameAction( ACTION.TAP, null );
				var alertBasic = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC ;
				alertBasic.showServerCommonError((int)castleRes,result,null);
			} else {
				var applyAction = ShareAction.Instance ;
				applyAction.GameAction( ACTION.OK, null );
				// On success the list is rebuilt, the handlers are reassigned, and the scroll
				// returns to its previous value instead of the top.
				showing();
				onShow();
				scrollView.updatePosition(scrollView.ScrollValue);
			}
		});
	}

	[Serializable]
	private class ConfirmSell
	{
		/// <summary>
		/// Background width is SIZE_H for a single guardian and 130 wider otherwise; SIZE_SG_H is
		/// the height for one row.
		/// </summary>
		private const int SIZE_H = 780 ;
		private const int SIZE_SG_H = 480 ;
		/// <summary>
		/// Gap between the small guardian views, used both horizontally and vertically.
		/// </summary>
		[SerializeField] private int SIZE_W = 3 ;
		[SerializeField] private GameObject window ;
		[SerializeField] private UIWidget panel ;
		[SerializeField] private GUI_TownB_GuardianMinView srcDataView ;
		[SerializeField] private UILabel message ;
		[SerializeField] private UIButton cancelButton ;
		[SerializeField] private UIButton hideButton ;
		[SerializeField] private UIButton sellButton ;
		[SerializeField] private UISprite sellButtonSprite ;
		[SerializeField] private UISprite backgroundSprite ;

		public UIButton sellTrigger { get { return sellButton; } }
		public UISprite cancelTrigger { get { return sellButtonSprite; } }
		private GUI_TownB_GuardianMinView[] dataViews ;

		private int sellPrice ;
		private BackNotifier backNotifier;

		public Color srcSellButtonColor { get; private set; }
		public Color sellButtonBackground { set { sellButtonSprite.color = value; } }

		public int depth
		{
			get { return window.GetComponent<UIPanel>().depth; }
			set { window.GetComponent<UIPanel>().depth = value ; }
		}

		public void init()
		{
			srcSellButtonColor = sellButtonSprite.color ;
			UIEventListener.Get(hideButton.gameObject).onClick += _=>{
				hide();
			};
			UIEventListener.Get(cancelButton.gameObject).onClick += _=>{
				hide();
			};

			backNotifier = new BackNotifier(()=>{
				ShareAction.Instance.GameAction( ACTION.CLOSE, null );
				hide();
			},false,0.5f);
		}

		/// <summary>
		/// Each show(true) pushes the back notifier and each show(false) pops one, so showing and
		/// hiding must stay paired for the back key stack to stay balanced.
		/// </summary>
		public void show(bool sh=true)
		{
			window.SetActive(sh);
			if(sh)
				BackObserver.config.Push(backNotifier);
			else
				BackObserver.config.Pop();
		}

		public void hide()
		{
			show(false);
		}

		/// <summary>
		/// The number of small views built matches the number of guardians passed in, filled in the
		/// same order.
		/// </summary>
		public void setupView(Share.GuardianData[] sellGuardians,int sellPrice)
		{
			this.sellPrice = sellPrice ;
			int unitCount = sellGuardians.Length ;
			setupView(unitCount);
			for(int i=0;i<unitCount;i++)
			{
				var value = sellGuardians[i];
				dataViews[i].setGuardian(value);
			}
			updateMsg();
			show();
		}

		/// <summary>
		/// Old child views are destroyed and copies of srcDataView are laid out in rows of two,
		/// centered horizontally. Example with 3: x offsets are 0, width+SIZE_W and 0, each shifted
		/// left by width/2. Rows are 0, 0 and 1. y starts at height/2+SIZE_W and drops by
		/// height+SIZE_W per row.
		/// </summary>
		public void setupView(int unitCount)
		{
			evrovel.unity.Utils.DestroyAllChildren(panel.transform);

			dataViews = new GUI_TownB_GuardianMinView[unitCount] ;
			const int X_COUNT = 2 ;
			var sprite = srcDataView.GetComponent<UISprite>();
			for(int i=0;i<unitCount;i++)
			{
				var instance = (NGUITools.AddChild(panel.gameObject,srcDataView.gameObject)).GetComponent<GUI_TownB_GuardianMinView>();
				instance.name = srcDataView.name + (i+1) ;
				instance.Depth = 5 ;
				var trans = instance.transform ;
				var pos = trans.localPosition ;
				var xindex = i%X_COUNT ;
				pos.x += (sprite.width+SIZE_W)*xindex;
				var xc = Mathf.Min(unitCount,X_COUNT);
				pos.x -= (xc-1)*(sprite.width/2);
				var yindex = ( unitCount <= X_COUNT ) ? 0 : i / X_COUNT ;
				if( X_COUNT < unitCount )
					pos.y = sprite.height/2 + SIZE_W ;
				pos.y -= yindex * (sprite.height+SIZE_W);
				trans.localPosition = pos;
				dataViews[i] = instance ;
			}
			// One or two views fit in a single centered row. More than two add one sprite height
			// to the background and pivot the panel at the bottom.
			if( unitCount <= X_COUNT )
			{
				panel.pivot = UIWidget.Pivot.Center;
				backgroundSprite.height = SIZE_SG_H ;
			}
			else
			{
				panel.pivot = UIWidget.Pivot.Bottom;
				backgroundSprite.height = SIZE_SG_H + sprite.height;
			}
			backgroundSprite.width = (unitCount == 1) ? SIZE_H : SIZE_H + 130 ;
		}

		private void updateMsg()
		{
			StringBuilder sb = new StringBuilder();
			// The price is shown with digit grouping, so 12345 becomes "12,345".
			sb.AppendFormat("{0:#,###0}ゴールドで",sellPrice);
			sb.AppendLine("ガーディアンを売却します。");
			sb.Append("本当によろしいですか？");
			message.text = sb.ToString();
		}
	}
}
