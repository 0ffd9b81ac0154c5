/*
 * Drives the screen where a main troop is powered up by combining up to five selected troops into
 * it. show stores the main troop and opens the screen; showing clears the shared selection list in
 * ShareCombine.Instance, and OnEnable fills five slot views from that list and recomputes the
 * cost. The combine tab checks the selection, may raise the nested confirmation popup, then goes
 * through preCombineProc (gold check), combine (server call) and showCombine (result animation).
 * _mainTroopsData and _requestGold are shared across these steps, so updateCombinInfo must have
 * run before preCombineProc compares the player's gold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using evrovel.unity;
using GUIEnum;
using Share;

[GUI_TownB_ContentsAttribute("GUI/Contents/ConfirmTroopsCombine")]
public class GUI_TownB_ConfirmTroopsCombine : GUI_TownB_Contents
{
	/// <summary>
	/// Prefab and grid used by setupSimpleViews to build the five selection slots.
	/// </summary>
	[System.Serializable]
	private class Setup
	{
		public GUI_TownB_UnitSimpleView _prefab;
		public UIGrid _troopsGrid;
		public int leftMergin;
		public int combineViewMergin = 2;
	}

	/// <summary>
	/// Confirmation popup raised when ShareCombine.CheckCombine reports an alert; it lists the
	/// flagged troops and calls back into the combine flow only from its combine button.
	/// </summary>
	[System.Serializable]
	private class Confirm
	{
		public GUI_TownB_SmallUnitView _prefab;
		public GameObject _root;
		public UISprite _emptyArea;
		[SerializeField]
		private UILabel _labelTitle;
		[SerializeField]
		private UILabel _labelMessage;
		public UIButton _btClose;
		public UIButton _btCancel;
		public UIButton _btCombine;
		public UIWidget _viewParent;
		private BackNotifier _backNotifier;
		public int margin = 10;

		/// <summary>
		/// Each call destroys the previous small views and lays the new ones out as a centred row.
		/// For example, with a sprite width of 100, a margin of 10 and three troops, the offsets
		/// come out as -110, 0 and +110.
		/// </summary>
		public void show(COMBLINE_TROOPS_ALERT combineAlert, Share.TroopsData[] combineDataArray)
		{
			evrovel.unity.Utils.DestroyAllChildren(_viewParent);

			int totalCount = combineDataArray.Length;
			UISprite baseSprite = _prefab.GetComponent<UISprite>();
			for(int i = 0; i < totalCount; ++i){
				GUI_TownB_SmallUnitView view = NGUITools.AddChild(_viewParent.gameObject, _prefab.gameObject).GetComponent<GUI_TownB_SmallUnitView>();
				view.name = _prefab.name + (i+1).ToString();
				Transform viewTransform = view.transform;
				{
					Vector3 localPosition = viewTransform.localPosition;
					localPosition.x += i * (baseSprite.width + margin);
					localPosition.x -= (totalCount-1) * (baseSprite.width + margin) / 2.0f;
					viewTransform.localPosition = localPosition;
				}

				Share.TroopsData data = combineDataArray[i];
				view.setData(data);
			}

			// The message's first lines depend on the alert kind, and every kind ends with the
			// same closing question line.
			string title = "合成の確認";
			StringBuilder message = new StringBuilder();
			switch(combineAlert){
			case COMBLINE_TROOPS_ALERT.RARE_TROOPS:
				message.AppendLine("選択した武将を合成します。");
				message.AppendLine("★３以上のレア武将が含まれていますが");
				break;
			case COMBLINE_TROOPS_ALERT.RARE_WEAPON:
				message.AppendLine("選択した武将を合成します。");
				message.AppendLine("★３以上のレア武具が含まれていますが");
				break;
			case COMBLINE_TROOPS_ALERT.RARE_TROOPS_AND_RARE_WEAPON:
				message.AppendLine("選択した武将を合成します。");
				message.AppendLine("★３以上のレア武将、レア武具が含まれていますが");
				break;
			case COMBLINE_TROOPS_ALERT.WEAPON:
				message.AppendLine("選択した武将を合成します。");
				message.AppendLine("武具が含まれていますが");
				break;
			case COMBLINE_TROOPS_ALERT.RARE_TROOPS_AND_WEAPON:
				message.AppendLine("選択した武将を合成します。");
				message.AppendLine("★３以上のレア武将、武具が含まれていますが");
				break;
			case COMBLINE_TROOPS_ALERT.EXCEED_LIMIT_TROOPS:
				message.AppendLine("限界突破している武将が含まれています。");
				message.AppendLine("限界突破のレベルは合算されませんが");
				break;
			case COMBLINE_TROOPS_ALERT.EXCEED_LIMIT_OVER:
				message.AppendLine("限界突破の上限を超える数の");
				message.AppendLine("武将が含まれていますが");
				break;
			}
			message.Append("本当によろしいですか？");
			_labelTitle.text = title;
			_labelMessage.text = message.ToString();

			_root.gameObject.SetActive(true);
			// Pushes the notifier built in observeEvt, so observeEvt must run before the first
			// show. Each show must be paired with one hide, because hide pops the stack.
			BackObserver.config.Push(_backNotifier);
		}

		public void hide()
		{
			_root.gameObject.SetActive(false);
			BackObserver.config.Pop();
		}

		/// <summary>
		/// Builds the back-key notifier and wires every popup button. Every path calls hide, so the
		/// back stack is popped exactly once per show.
		/// </summary>
		public void observeEvt(System.Action preProc)
		{
			_backNotifier = new BackNotifier(() => {
				ShareAction.Instance.GameAction(Share.ACTION.CLOSE);
				hide();
			}, false);
			UIEventListener.Get(_btClose.gameObject).onClick += (go) => {
				hide();
			};
			UIEventListener.Get(_emptyArea.gameObject).onClick += (go) => {
				ShareAction.Instance.GameAction(Share.ACTION.CLOSE);
				hide();
			};
			UIEventListener.Get(_btCancel.gameObject).onClick += (go) => {
				hide();
			};
			// The popup is hidden before preProc runs, so its back entry is already gone when the
			// gold check or the server call starts.
			UIEventListener.Get(_btCombine.gameObject).onClick += (go) => {
				hide();
				preProc();
			};
		}
	}
	
	[SerializeField]
	private Setup _troopsSetup;
	[SerializeField]
	private GUI_TownB_DetailTroopsView _detailTroopsView;
	[SerializeField]
	private UILabel _labelCombineTroopsCount;
	[SerializeField]
	private UILabel _labelRequestGold;
	[SerializeField]
	private UIWidget _combineInfoArea;
	[SerializeField]
	private UIButton _tabSub;
	[SerializeField]
	private UIButton _tabWeapon;
	[SerializeField]
	private Confirm _confirm;
	/// <summary>
	/// The five slot views created once in Awake; OnEnable and resetSelectedTroops index into them.
	/// </summary>
	private GUI_TownB_UnitSimpleView[] _views;

	private Share.TroopsData _mainTroopsData;
	/// <summary>
	/// Written by updateCombinInfo and read by preCombineProc as the gold needed for the current
	/// selection.
	/// </summary>
	private int _requestGold;
	/// <summary>
	/// The label's inspector colour, captured in Awake so updateCombinInfo can restore it after
	/// showing red.
	/// </summary>
	private Color _requestGoldColor;

	public UIButton tabSub{ get{ return _tabSub; } }
	public UIButton tabWeapon{ get{ return _tabWeapon; } }
	public UIButton kReinforcement{ get{ return _confirm._btCombine; } }

	/// <summary>
	/// The troop is stored before Open because showing and OnEnable both read _mainTroopsData.
	/// </summary>
	public void show(Share.TroopsData troopsData)
	{
		_mainTroopsData = troopsData;
		controller.Open<GUI_TownB_ConfirmTroopsCombine>();
	}

	public override void setupLayout(GUI_TownB_ContentsLayout contentsLayout, UIPanel mainPanel)
	{
		UIWidget widget = GetComponent<UIWidget>();
		widget.leftAnchor.target = contentsLayout.MainFrame;
		widget.rightAnchor.target = contentsLayout.MainFrame;
		widget.bottomAnchor.target = contentsLayout.MainFrame;
		widget.topAnchor.target = contentsLayout.MainFrame;

		_confirm._emptyArea.topAnchor.target = mainPanel.transform;
		_confirm._emptyArea.rightAnchor.target = mainPanel.transform;
		_confirm._emptyArea.bottomAnchor.target = mainPanel.transform;
		_confirm._emptyArea.leftAnchor.target = mainPanel.transform;

		_combineInfoArea.leftAnchor.target = contentsLayout.SideFrame;
		_combineInfoArea.rightAnchor.target = contentsLayout.SideFrame;
	}

	void Awake()
	{
		_requestGoldColor = _labelRequestGold.color;
		setupSimpleViews();
		// Wires the popup so its combine button re-enters the same gold check used when no
		// confirmation is needed.
		_confirm.observeEvt(preCombineProc);
	}

	// Use this for initialization
	IEnumerator Start ()
	{
		// If the widget is at least as wide as the background, it is scaled down uniformly to fit.
		// For example, 960/1136 gives about 0.845. After one frame the anchors are cleared, so
		// they stop driving the scaled widget's rectangle.
		int preferdWidth = controller.layout.background.width;
		UIWidget thisWidget = GetComponent<UIWidget>();
		if(thisWidget.width < preferdWidth){
			yield break;
		}
		float rate = (float)preferdWidth/thisWidget.width;
		transform.localScale = new Vector3(rate, rate, 1.0f);
		yield return null;
		thisWidget.topAnchor.target = null;
		thisWidget.leftAnchor.target = null;
		thisWidget.rightAnchor.target = null;
		thisWidget.bottomAnchor.target = null;
	}

	void OnEnable()
	{
		List<Share.TroopsData> combineDataList = ShareCombine.Instance.list;
		// There are always five slots. Indexes past the list's count get null, which empties the
		// slot, and entries beyond the fifth are not shown.
		for(int i = 0; i < 5; ++i){
			Share.TroopsData combineData = (i < combineDataList.Count)? combineDataList[i] : null;
			GUI_TownB_UnitSimpleView view = _views[i];
			view.setDataFromTroopsInfo(combineData, Share.UNIT_SLOT_TYPE.SUB);
			view.hideInfoLabel();
			if(null == combineData){
				continue;
			}
			// Picks the slot's label: a green skill-up label, a cyan limit-exceed label, or both
			// on two lines. "!" marks a certain result and "?" a possible one. A troop that gives
			// neither gets no label.
			if(_mainTroopsData.CanLimitExceed(combineData.TroopsNo)){
				if(_mainTroopsData.CanSkillLevelUp(combineData)){
					string spUp, exceedUp;
					if(true == _mainTroopsData.IsSkillLevelUpCertainly(combineData)){
						spUp = "SPアップ！";
					}else{
						spUp = "SPアップ？";
					}
					if(true == _mainTroopsData.IsLimitExceedCertainly(combineData)){
						exceedUp = "限界突破！";
					}else{
						exceedUp = "限界突破？";
					}
					// Each line is wrapped in a colour prefix and NGUI's [-] closing tag, so the
					// two lines keep separate colours.
					view.showInfoLabel(string.Format("{0}{1}[-]\n{2}{3}[-]"
					                                 , evrovel.unity.Utils.UILabelColorText(Color.green)
					                                 , spUp
					                                 , evrovel.unity.Utils.UILabelColorText(Color.cyan)
					                                 , exceedUp), Color.white);
					// With the two-line label, the combine icon is moved down and sent behind it.
					view.combineIconView.depth = -10;
					Vector3 combineIconPosition = view.combineIconView.transform.localPosition;
					combineIconPosition.y = -7.5f;
					view.combineIconView.transform.localPosition = combineIconPosition;
				}else{
					string exceedUp;
					if(true == _mainTroopsData.IsLimitExceedCertainly(combineData)){
						exceedUp = "限界突破！";
					}else{
						exceedUp = "限界突破？";
					}
					view.showInfoLabel(exceedUp, Color.cyan);
				}
			}else{
				if(_mainTroopsData.CanSkillLevelUp(combineData)){
					string spUp;
					if(true == _mainTroopsData.IsSkillLevelUpCertainly(combineData)){
						spUp = "SPアップ！";
					}else{
						spUp = "SPアップ？";
					}
					view.showInfoLabel(spUp, Color.green);
				}
			}
		}

		// The side panel shows only the gold item while this screen is enabled; OnDisable hides it
		// and restores its position.
		_side.playerDataInfo.showItems(GUI_TownB_SidePlayerDataInfo.DataType.gold);
		_side.setY(_side.playerDataInfo, 0.0f);
		updateCombinInfo();
	}

	void OnDisable()
	{
		_side.hide();
		_side.restoreY(_side.playerDataInfo);
	}

	protected override void showing()
	{
		// Clearing the shared list first makes every new session start with no troops selected.
		ShareCombine.Instance.list.Clear();
		_detailTroopsView.setTroopsData(_mainTroopsData);
		resetSelectedTroops();
		updateCombinInfo();
	}

	void setupSimpleViews()
	{
		_views = new GUI_TownB_UnitSimpleView[5];
		for(int i = 0; i < 5; ++i){
			GUI_TownB_UnitSimpleView instant = Gui.Root.InstantiatePrefab(_troopsSetup._prefab.gameObject, _troopsSetup._troopsGrid.transform).GetComponent<GUI_TownB_UnitSimpleView>();
			instant.name = _troopsSetup._prefab.name + (i+1).ToString();
			instant.addDepth(5);
			instant.addButtonComponent();
			instant.Type = UnitSimpleViewType.withWeapon;
			_views[i] = instant;
		}
		_troopsSetup._troopsGrid.Reposition();
		observeEvt();
	}

	void observeEvt()
	{
		GUI_TownB_TroopsStatus status = controller.getContents<GUI_TownB_TroopsStatus>();
		ShareAction appAction = ShareAction.Instance;
		_detailTroopsView.longPressedEvt += (troopsData) => {			
			appAction.GameAction(Share.ACTION.LONG_PRESS);
			status.Show(troopsData, true);
		};
		foreach(GUI_TownB_UnitSimpleView view in _views){
			view.onClick += (go) => {
				appAction.GameAction(Share.ACTION.SELECT);
				// An empty slot has null userdata, so the troop list opens without a preselected
				// troop.
				toSelectCombineTroops(go.userdata as Share.TroopsData);
			};
			view.onLongPressed += (go) => {
				if(null != go.userdata){
					appAction.GameAction(Share.ACTION.LONG_PRESS);
					status.Show(go.userdata as Share.TroopsData, false);
				}
			};
		}
		UIEventListener.Get(_tabSub.gameObject).onClick += (go) => {
			toSelectCombineTroops(null);
		};
		UIEventListener.Get(_tabWeapon.gameObject).onClick += (go) => {
			GUI_TownB_AlertWindowEx.Contents alert = GUI_TownB_AlertWindowEx.Instance.realContents;
			List<Share.TroopsData> combineDataList = ShareCombine.Instance.list;
			// An empty selection only shows an alert and never reaches the server.
			if(0 == combineDataList.Count){
				ShareAction.Instance.GameAction(Share.ACTION.TAP);
				alert.alertBasicC.show("合成する武将が選択されていません", "合成する武将を選択してから\n「合成開始」をタップしてください。", null);
				return;
			}

			COMBLINE_TROOPS_ALERT combineAlert;
			Share.TroopsData[] combineDataArray;
			// CheckCombine returning false means something needs confirming; its out array holds
			// the troops shown in the popup.
			if( ! ShareCombine.Instance.CheckCombine(_mainTroopsData, combineDataList.ToArray(), out combineAlert, out combineDataArray)){
				ShareAction.Instance.GameAction(Share.ACTION.TAP);
				_confirm.show(combineAlert, combineDataArray);
			}else{
				preCombineProc();
			}
		};
	}

	void preCombineProc()
	{
		Share.SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
		// Compares gold against the cost computed by the last updateCombinInfo, not a fresh
		// calculation.
		if(playerData.Gold < _requestGold){
			ShareAction.Instance.GameAction(Share.ACTION.TAP);
			GUI_TownB_AlertBasic alertBasic = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
			alertBasic.showLackGold("強化合成", "合成を開始することができません。");
			return;
		}

		combine();
	}

	void combine()
	{
		// The communication indicator stays up until the PowerUpAsync callback hides it.
		GUI_ServerCommunicate.Instance.show = true;
		ShareCombine.Instance.PowerUpAsync(_mainTroopsData, (mainTroopsDataArray, successRank, playerLv, troopsLevelUpDataArray, playerLvExp, barracksServerCode, serverCode) => {
			GUI_ServerCommunicate.Instance.show = false;
			// A failure from either server code shows the common error and returns before the
			// selection list is cleared, so the selection is kept.
			if(SERVER_BARRACKS_CODE.OK != barracksServerCode || SERVER_CODE.OK != serverCode){
				ShareAction.Instance.GameAction(Share.ACTION.TAP);
				GUI_TownB_AlertBasic alertBasic = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
				alertBasic.showServerCommonError((int)barracksServerCode, serverCode, null);
				return;
			}

			if(true == ShareTroopsDB.Instance.IsExistHomeBackTroops(_mainTroopsData.UID))
			{
				Gui.HomeBackContents.Instance.updateTroopsDataSet();
			}

			ShareCombine.Instance.list.Clear();
			ShareAction.Instance.GameAction(Share.ACTION.TAP);
			showCombine(mainTroopsDataArray, successRank, playerLv, troopsLevelUpDataArray, playerLvExp);
		});
	}

	void showCombine(Share.TroopsData[] combinedTroopsDataArray, Share.SUCCESS_GRADE pGrade, int playerLv, GUI_TownB_TroopsCombineResult.TroopsLevelUpData[] troopsLevelUpData, int playerLvExp)
	{
		// The back key is disabled for the whole result animation and enabled again in its
		// completion callback.
		BackObserver.config.enabled = false;
		controller.createAnimation.PlayTroopsCombine(combinedTroopsDataArray, _mainTroopsData, pGrade, playerLv, troopsLevelUpData, playerLvExp, () => {
			GUI_TownB_Proxy.Instance.notifyTroopsCombineComplete();
			_detailTroopsView.setTroopsData(_mainTroopsData);
			resetSelectedTroops();
			updateCombinInfo();
			BackObserver.config.enabled = true;
			// When the main troop can no longer be powered up, the screen goes back; otherwise the
			// troop list reopens for the next selection.
			if(false == _mainTroopsData.CanPowerUp()){
				controller.Back();
				return;
			}
			toSelectCombineTroops(null);
		});
	}

	void toSelectCombineTroops(Share.TroopsData combinedTroopsData)
	{
		GUI_TownB_TroopsList troopsList = controller.getContents<GUI_TownB_TroopsList>();
		troopsList.showSelectCombine(_mainTroopsData, combinedTroopsData);
	}

	void resetSelectedTroops()
	{
		foreach(GUI_TownB_UnitSimpleView view in _views){
			// The null is cast so the TroopsData overload is chosen.
			view.setDataFromTroopsInfo((Share.TroopsData)null, false);
			view.hideInfoLabel();
		}
	}

	void updateCombinInfo()
	{
		int combineTroopsCount;
		ShareCombine.Instance.GetCombineInfo(_mainTroopsData, out combineTroopsCount, out _requestGold);
		_labelCombineTroopsCount.text = combineTroopsCount.ToString();
		// For example, 12345 is shown as "12,345" and 0 as "0".
		_labelRequestGold.text = _requestGold.ToString("#,###0");
		SharePlayerData player = SharePlayerDB.Instance.GetPlayerData();
		// The cost turns red when the player's current gold is below it.
		Color labelColor = (player.Gold < _requestGold)? Color.red : _requestGoldColor;
		_labelRequestGold.color = labelColor;
	}
}
