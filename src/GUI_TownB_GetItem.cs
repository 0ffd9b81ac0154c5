/*
 * Shows an alert listing what the player received. It can show one guardian, troop, ticket,
 * weapon, crystal, material or currency; a scrolling ring of research results; or a list of
 * several received items. Each show overload activates one child view, records it in _selectedObj,
 * fills it, works out a window height, and then calls the base show(width, height). The public
 * inbox overload dispatches on RECEIVED_ITEM_VIEW_TYPE and, for a single inbox item, on its kind.
 * Awake anchors widgets and registers handlers; the list layout is finished in the window's onShow
 * handler. closing runs the stored callback before reset hides the active view and clears state.
 */
using Share;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using evrovel;
using evrovel.unity;


[GUI_TownB_AlertAttribute("GUI/Alert/GetItem")]
public class GUI_TownB_GetItem : GUI_TownB_AlertContentBase {
	/// <summary>
	/// Picks the currency variant of the icon view; none marks a non-currency item, for which
	/// updateView positions a count label and uses item wording.
	/// </summary>
	public enum ItemIconType {
		none,
		jewel,
		gold,
		friendPoint,
	}

	//========================
	//field
	//========================
	#pragma warning disable 0649


	//------------------------
	//[SeializeField]
	//------------------------


	//武器・聖霊・聖霊石
	[SerializeField]
	GUI_TownB_SmallUnitView _GUI_TownB_SmallUnitFormation;


	//守護獣・守護獣の結晶
	[SerializeField]
	GUI_TownB_GuardianMinView _GUI_TownB_GuardianMinView;

	//チケット・素材
	[SerializeField]
	GameObject _itemInfo;



	//通貨
	[SerializeField]
	UILabel _currencyGetLabel;

	/// <summary>
	/// Holds the research result ring; Awake ties its widget's top anchor to the window background,
	/// and the research show sets its top and bottom offsets.
	/// </summary>
	[SerializeField]
	UIDragScrollView _UIDragScrollView;


	//複数回のガチャ・キャンペーンなど
	[SerializeField]
	int _itemGetNum;


	//聖霊獲得演出
	[SerializeField]
	kgRingScrollView _researceResultScrollView;

	[SerializeField]
	UIScrollBar _scrollBar;

	[SerializeField]
	UIWidget _multiItemWindow;

	/// <summary>
	/// Number of list rows visible without scrolling, used like _itemGetNum but for the received
	/// item list.
	/// </summary>
	[SerializeField]
	int _showNum;

	[SerializeField]
	UIScrollView _scrollView;

	[SerializeField]
	UIGrid _grid;

	[SerializeField]
	GUI_TownB_AlertGetItemListItem _itemListItem;

	[SerializeField]
	UIScrollBar _itemScrollBar;


	[SerializeField]
	GameObject _IconObj;

	[SerializeField]
	UISprite _IconSpr;

	[SerializeField]
	UILabel _IconLabel;



	/// <summary>
	/// Uniform scale given to the currency icon sprite after it is made pixel perfect.
	/// </summary>
	[SerializeField]
	float _scale;

	[SerializeField]
	UILabel _text;

	[SerializeField]
	UIButton _okBtn;


	[SerializeField]
	LayoutInfo _troops;

	[SerializeField]
	LayoutInfo _guardianCys;

	[SerializeField]
	LayoutInfo _itemDefault;

	[SerializeField]
	LayoutInfo _crystal;

	/// <summary>
	/// Used as the window width for the friend point view in place of 720.
	/// </summary>
	[SerializeField]
	int _friendPointShowNum;

	[SerializeField]
	LayoutInfo _iconDefault;

	[SerializeField]
	UISprite _itemInfoViewPrefab;

	[SerializeField]
	LayoutInfo _getItemList;

	/// <summary>
	/// The one child view activated by the latest show; reset deactivates it.
	/// </summary>
	GameObject _selectedObj;

	Action _onCloseEvt;

	/// <summary>
	/// Read by index in updateItem, both for the first fill and for the ring's scroll updates.
	/// </summary>
	Pair<ItemMaterialParameterInformation, int>[] _researceResults;

	RECEIVED_ITEM_VIEW_TYPE _receivedItemViewType;

	ItemIconType _itemIconType;


	Vector3 _scrollViewAnchorBase;
	/// <summary>
	/// Cached on the first list show and reused; deleteAnchorCoroutine clears the panel's anchor
	/// targets that point at it.
	/// </summary>
	Transform _anchorTrans;
	UIPanel _scrollViewPanel;
	#pragma warning restore 0649
	//========================
	//public method
	//========================
	public UIButton okBtn {
		get { return _okBtn; }
	}

	/// <summary>
	/// Anchors the multi-item window, the research container and the OK button to the window
	/// background sprite; a top anchor relative value of 1.0 attaches to the background's top edge.
	/// Handlers are registered here once per instance.
	/// </summary>
	void Awake () {
		var grid_trans = basicWindow.backgroundSprite.transform;

		_multiItemWindow.topAnchor.target = grid_trans;
		_multiItemWindow.topAnchor.relative = 1.0f;
		_multiItemWindow.leftAnchor.target = grid_trans;
		_multiItemWindow.rightAnchor.target = grid_trans;

		_UIDragScrollView.GetComponent<UIWidget>().topAnchor.target = grid_trans;

		var buttonWidget = _okBtn.GetComponent<UIWidget>();
		buttonWidget.leftAnchor.target = grid_trans;
		buttonWidget.rightAnchor.target = grid_trans;
		buttonWidget.bottomAnchor.target = grid_trans;
		buttonWidget.topAnchor.target = grid_trans;

		observeEvt();
	}

	/// <summary>
	/// Marks the OK label changed every frame so it is redrawn, and sets the multi-item window's
	/// top offset back to -80 every frame, overriding any other value given to it.
	/// </summary>
	void LateUpdate () {
		var labelFlexible = _okBtn.GetComponentInChildren<UILabel>();

		labelFlexible.MarkAsChanged();

		_multiItemWindow.topAnchor.absolute = -80;
	}

	public void show (string _text, GuardianInformation _guardianInfo, int num, Action posEvt = null) {
		_onCloseEvt = posEvt;

		var crs = _GUI_TownB_GuardianMinView.gameObject;
		_selectedObj = crs;
		crs.SetActive(true);
		_GUI_TownB_GuardianMinView.setGuardian(_guardianInfo);

		var crsWidget = _GUI_TownB_GuardianMinView.GetComponent<UIWidget>();
		int windowH = _guardianCys.windowH;
		// A null guardian gives an empty name; windowH is passed by reference and grows by one
		// font height per line of message text.
		updateView(_text, _guardianInfo == null ? string.Empty : _guardianInfo.Name, num, "体", _guardianCys, crs, crsWidget.width, ref windowH);

		show(720, windowH);
	}

	/// <summary>
	/// Sizes the window from the result count. For example, with _itemGetNum 5, three results and a
	/// cover height of 100, the height is _crystal.windowH minus 200. A single result uses a fixed
	/// 450, and a count of _itemGetNum or more keeps the base height. The icons are filled by a
	/// coroutine one frame later.
	/// </summary>
	public void show (string _text, Pair<ItemMaterialParameterInformation, int>[] researceResults, Action posEvt = null) {
		_onCloseEvt = posEvt;

		Title = _text;
		var itemScrollView = _UIDragScrollView.gameObject;
		_selectedObj = itemScrollView;
		itemScrollView.SetActive(true);

		int num = researceResults.Length;
		_scrollBar.gameObject.SetActive(num > _itemGetNum);
		_researceResults = researceResults;

		int windowH = _crystal.windowH;
		if (num < _itemGetNum) {
			//実装サイズ、スクロールビューサイズ、初期ビュー表示数の三角からアイテム数を逆算する
			if (num == 1) {
				windowH = 450;
			} else {
				int cutH = (int)((_itemGetNum - num) * _researceResultScrollView.CoverSize.y);
				windowH -= cutH;
			}
		}

		var anchorTarget = _UIDragScrollView.GetComponent<UIWidget>();
		anchorTarget.topAnchor.absolute = -110;
		anchorTarget.bottomAnchor.absolute = 150;

		var panel = _researceResultScrollView.GetComponent<UIPanel>();
		// Draws the ring's panel one depth above the window's list depth so it renders on top of
		// it.
		panel.depth = basicWindow.listDepth + 1;

		show(720, windowH);

		// The coroutine stops itself through the callback, which captures updateCoroutine; the
		// variable is assigned before the coroutine runs, so the callback sees it.
		IEnumerator updateCoroutine = null;
		updateCoroutine = showResearchResultCoroutine( () => {
			StopCoroutine(updateCoroutine);
		}
		);

		StartCoroutine(updateCoroutine);

	}


	//受信BOX
	public void show(RECEIVED_ITEM_VIEW_TYPE _viewType, string _text, ReceivedItemInformation[] receivedItems, Action _onCloseEvt) {
		// Stored before dispatch because updateView, showGetItemList and the onShow handler all
		// read it.
		_receivedItemViewType = _viewType;

		switch (_viewType) {
		case RECEIVED_ITEM_VIEW_TYPE.GACHA:
		case RECEIVED_ITEM_VIEW_TYPE.CAMPAIGN:
		case RECEIVED_ITEM_VIEW_TYPE.INBOX_ALL_ITEMS:
		case RECEIVED_ITEM_VIEW_TYPE.JEWEL_SHOP:
			showGetItemList(_text, receivedItems, _onCloseEvt);
			break;

		case RECEIVED_ITEM_VIEW_TYPE.INBOX:
			// INBOX shows only the first element; an empty array throws IndexOutOfRangeException
			// here.
			var item = receivedItems[0];
			switch (item.Kind) {
			case RECEIVED_ITEM_TYPE.TROOPS:
				var troops = ShareTroopsDB.Instance.GetTroopsInfoByNo(item.ItemNo);
				show(_text , troops, item.ItemCnt, _onCloseEvt);
				break;

			case RECEIVED_ITEM_TYPE.TICKET:
				var ticket = ShareItemDB.Instance.GetTicketInfoByNo(item.ItemNo);
				show(_text , ticket, item.ItemCnt, _onCloseEvt);
				break;

			case RECEIVED_ITEM_TYPE.WEAPON:
				var weaponParam = ShareItemDB.Instance.GetWeaponParamInfoByNo(item.ItemNo);
				show(_text , weaponParam, item.ItemCnt , _onCloseEvt);
				break;

			case RECEIVED_ITEM_TYPE.CRYSTAL:
				// ItemNo goes in as the guardian number and TotalItemCnt as the raceLevel argument
				// of the crystal overload.
				show(_text , item.ItemNo, item.TotalItemCnt, item.ItemCnt , _onCloseEvt);
				break;

			case RECEIVED_ITEM_TYPE.WEAPON_MATERIAL:
				var materials = ShareItemDB.Instance.GetWeaponMaterialInfoByNo(item.ItemNo);
				show(_text, materials , item.ItemCnt, _onCloseEvt);
				break;

			case RECEIVED_ITEM_TYPE.EVOLUTION_MATERIAL:
				var evoMaterials = ShareItemDB.Instance.GetEvolutionMaterialInfoByNo(item.ItemNo);
				show(_text, evoMaterials , item.ItemCnt, _onCloseEvt);
				break;
			case RECEIVED_ITEM_TYPE.JEWEL:
				show(_text, item.ItemCnt, ItemIconType.jewel, _onCloseEvt);
				break;
			case RECEIVED_ITEM_TYPE.GOLD:
				show(_text, item.ItemCnt , ItemIconType.gold, _onCloseEvt);
				break;
			case RECEIVED_ITEM_TYPE.FRIEND_POINT:
				show(_text, item.ItemCnt, ItemIconType.friendPoint, _onCloseEvt);
				break;
			// Other kinds show no view and leave the window unchanged.
			default:
				break;
			}

			break;

		default:
			break;
		}
	}

	//========================
	//private method
	//========================
	IEnumerator showResearchResultCoroutine (Action posEvt) {
		_selectedObj = _UIDragScrollView.gameObject;
		_UIDragScrollView.gameObject.SetActive(true);
		yield return null;

		_researceResultScrollView.ItemCount = _researceResults.Length;
		_researceResultScrollView.updatePosition(0);

		UIWidget[] widgets;
		int firstIndex;
		_researceResultScrollView.getAvailableWidget(out firstIndex, out widgets);

		for (int i = 0 ; i < widgets.Length ; ++i) {
			UIWidget researceIcon = widgets[i];
			int index = i + firstIndex;
			updateItem(researceIcon, index);
		}

		// Replaces the message with a fixed text, after any value written by earlier calls.
		_text.text = "を獲得しました。";
		if (posEvt != null) posEvt();
	}


	void show (string _text, TroopsInformation _troopsInfo, int num, Action posEvt = null) {
		_onCloseEvt = posEvt;


		var obj = _GUI_TownB_SmallUnitFormation.gameObject;
		_selectedObj = obj;
		obj.SetActive(true);

		_GUI_TownB_SmallUnitFormation.setData(_troopsInfo);

		UIWidget widget = _GUI_TownB_SmallUnitFormation.GetComponent<UIWidget>();

		int windowH = _troops.windowH;
		updateView(_text, _troopsInfo.Detail.Name, num, "体", _troops, _selectedObj, widget.width, ref windowH);

		show(720, windowH);
	}

	void show (string _text, TicketInformation _ticket, int num, Action posEvt = null) {
		_onCloseEvt = posEvt;

		var itemInfo = _itemInfo.gameObject;
		_selectedObj = itemInfo;
		itemInfo.SetActive(true);

		// addItemInfoView first destroys the earlier children of _itemInfo, so repeated shows do
		// not stack item views.
		var itemInfoView = addItemInfoView(_itemInfo);
		itemInfoView.setItemTicket(_ticket);
		UIWidget widget = itemInfoView.GetComponent<UIWidget>();
		int windowH = _itemDefault.windowH;
		updateView(_text, _ticket.Name, num , "枚", _itemDefault, _itemInfo, widget.width, ref windowH);

		show(720, windowH);
	}

	void show (string _text, WeaponParameterInformation _weaponParam, int num, Action posEvt = null) {
		_onCloseEvt = posEvt;

		var itemInfo = _itemInfo.gameObject;
		_selectedObj = itemInfo;
		itemInfo.SetActive(true);

		var itemInfoView = addItemInfoView(_itemInfo);
		itemInfoView.setWeapon(_weaponParam, _weaponParam.SuccessGrade,-1, false);
		UIWidget widget = itemInfoView.GetComponent<UIWidget>();
		int windowH = _itemDefault.windowH;
		updateView(_text, _weaponParam.Name, num, "個", _itemDefault, _itemInfo, widget.width, ref windowH);

		show(720, windowH);
	}

	void show (string _text, int guardianNo, int raceLevel, int num, Action posEvt = null) {
		_onCloseEvt = posEvt;

		var itemInfo = _itemInfo.gameObject;
		_selectedObj = itemInfo;
		itemInfo.SetActive(true);

		var itemInfoView = addItemInfoView(_itemInfo);
		itemInfoView.setCrystal(guardianNo, raceLevel,-1);
		GuardianInformation guardian = ShareDefenseDB.Instance.GetGuardianInfoByNo(guardianNo);
		// The displayed name is the guardian's name followed by a crystal suffix, looked up by
		// guardianNo.
		string itemName = string.Format("{0}の結晶", guardian.Name);

		UIWidget widget = itemInfoView.GetComponent<UIWidget>();
		int windowH = _itemDefault.windowH;
		updateView(_text, itemName, num, "個", _itemDefault, _itemInfo, widget.width, ref windowH);

		show(720, windowH);
	}

	void show (string _text, ItemMaterialParameterInformation itemInfo, int num, Action posEvt = null) {
		_onCloseEvt = posEvt;

		var obj = _itemInfo.gameObject;
		_selectedObj = obj;
		obj.SetActive(true);

		var itemInfoView = addItemInfoView(_itemInfo);
		itemInfoView.setItemMaterial(itemInfo);
		UIWidget widget = itemInfoView.GetComponent<UIWidget>();
		int windowH = _itemDefault.windowH;
		updateView(_text, itemInfo.name, num, "個", _itemDefault, obj, widget.width, ref windowH);

		show(720, windowH);
	}

	/// <summary>
	/// Shows a currency amount with an icon. "#,###0" adds thousands separators, so 12345 becomes
	/// "× 12,345". The window is 720 wide, except for friend points, which use _friendPointShowNum.
	/// </summary>
	void show (string _text, int num, ItemIconType type, Action posEvt = null) {
		Title = _text;
		_onCloseEvt = posEvt;
		_itemIconType = type;

		var _obj = _IconObj.gameObject;
		_selectedObj = _obj;
		_IconObj.gameObject.SetActive(true);

		_IconLabel.text = "× " + num.ToString("#,###0");

		//ウィンドウの横幅（タイトルの長さをカバーできる長さ）
		int viewX = 720;
		//アイコンのスプライト名
		string itemName = string.Empty;
		string spriteName = string.Empty;
		GUI_SpriteName guiSpriteName = GUI_SpriteName.Instance;
		//数量の単位
		string numStr = string.Empty;

		// A none type leaves the name, sprite and unit empty.
		switch (type) {
		case ItemIconType.jewel:
			itemName = "聖霊石";
			spriteName = guiSpriteName.GetJewelIcon();
			numStr = "個";
			break;

		case ItemIconType.gold:
			itemName = "ゴールド";
			spriteName = guiSpriteName.GetGoldIcon();
			numStr = string.Empty;
			break;

		case ItemIconType.friendPoint:
			viewX = _friendPointShowNum;
			itemName = "フレンドポイント";
			spriteName = guiSpriteName.GetFriendPoint();
			numStr = string.Empty;
			break;
		}


		var iconWidget = _IconObj.transform.findComponentInChildren<UIWidget>(false);
		int windowH = _iconDefault.windowH;
		updateView(_text, itemName, num, numStr, _iconDefault, _IconObj, iconWidget.width, ref windowH);

		_IconSpr.spriteName = spriteName;
		_IconSpr.MakePixelPerfect();
		// Applied after MakePixelPerfect, so the sprite's native size is scaled by _scale.
		_IconSpr.transform.localScale = new Vector3(_scale, _scale, _scale);

		show(viewX, windowH);
	}

	/// <summary>
	/// Picks the message by view type, with CAMPAIGN and any other type falling to the default,
	/// then builds one row per item. The width is the first row's name width plus 200, with a floor
	/// of 720.
	/// </summary>
	void showGetItemList (string _text, ReceivedItemInformation[] receivedItems, Action posEvt = null) {
		_onCloseEvt = posEvt;
		Title = _text;

		switch (_receivedItemViewType) {
		case RECEIVED_ITEM_VIEW_TYPE.INBOX_ALL_ITEMS:
			this._text.text = "を獲得しました！";
			break;

		case RECEIVED_ITEM_VIEW_TYPE.GACHA:
			this._text.text = "おまけを獲得しました！\n受信ボックスより受け取ってください。";
			break;

		case RECEIVED_ITEM_VIEW_TYPE.JEWEL_SHOP:
			this._text.text = "特典を獲得しました！\n受信ボックスより受け取ってください。";
			break;

		default:
			this._text.text = "を獲得しました！\nあなたの受信ボックスに届いています！";
			break;
		}

		var obj = _multiItemWindow.gameObject;
		_selectedObj = obj;
		obj.SetActive(true);

		var panel = _scrollView.GetComponent<UIPanel>();
		panel.depth = basicWindow.listDepth + 1;

		int num = receivedItems.Length;
		_itemScrollBar.gameObject.SetActive(num > _showNum);


		//現在のスクロール項目を除去する
		evrovel.unity.Utils.DestroyAllChildren(_grid);


		// Shifts the window far to the side until the onShow handler replaces both offsets with
		// values from the first row's width.
		_multiItemWindow.leftAnchor.absolute += 10000;
		_multiItemWindow.rightAnchor.absolute += 10000;

		_anchorTrans = _anchorTrans ?? _multiItemWindow.transform;
		_scrollViewPanel = _scrollViewPanel ?? _scrollView.GetComponent<UIPanel>();
		// These anchors hold the scroll panel to the window while it is laid out;
		// deleteAnchorCoroutine removes them one frame after showing.
		_scrollViewPanel.leftAnchor.target = _anchorTrans;
		_scrollViewPanel.rightAnchor.target = _anchorTrans;
		_scrollViewPanel.bottomAnchor.target = _anchorTrans;
		_scrollViewPanel.topAnchor.target = _anchorTrans;

		float itemMaxH = 0;
		float itemMaxW = 0;

		// Adds one row per item, named with a three-digit index (index 7 gives "Item007"), and
		// records the largest icon height and name width.
		for (int i = 0; i < receivedItems.Length; i++) {
			obj = NGUITools.AddChild(_grid.gameObject, _itemListItem.gameObject);
			obj.name = ("Item" + (string.Format("{0:000}", i)));
			var item = obj.GetComponent<GUI_TownB_AlertGetItemListItem>();
			item.setItemInfo(receivedItems[i]);

			float _sizeY = item.iconSizeY;
			if (itemMaxH < _sizeY) {
				itemMaxH = _sizeY;
			}

			float nameW = item.itemNameWidth;
			if (itemMaxW < nameW) {
				itemMaxW = nameW;
			}
		}

		// Gives every row, including inactive ones, the shared maximum height and name width so
		// all rows line up.
		var items = _grid.GetComponentsInChildren<GUI_TownB_AlertGetItemListItem>(true);

		foreach (var _item in items) {
			_item.iconSizeY = (int)itemMaxH;
			_item.setNumDefault = (int)itemMaxW;
			_item.updateWidth();
		}

		// With an empty list, items[0] throws. For example, a name width of 600 gives 800, and 400
		// gives the minimum of 720.
		int result = (int)items[0].itemNameWidth + 200;
		int viewX = (result < 720) ? 720 : result;
		int windowH = _getItemList.windowH;
		// Removes one grid cell height per unused visible slot; with _showNum 6, four items and
		// cellHeight 100, 200 is subtracted. The 450 floor that follows caps any shrink.
		if (num < _showNum) {
				//実装サイズ、スクロールビューサイズ、初期ビュー表示数の三角からアイテム数を逆算する
				if (num == 1) {
						windowH = 450;
				} else {
						int cutH = (int)((_showNum - num) * _grid.cellHeight);
						windowH -= cutH;
				}
		}

		int result2 = 450;
		windowH = (windowH < result2) ? result2 : windowH;


		_multiItemWindow.topAnchor.absolute = -80;
		_multiItemWindow.bottomAnchor.absolute = 160;


		show(viewX, (int)windowH);

	}

	/// <summary>
	/// Waits one frame, then detaches the scroll panel's anchors, so the panel stays where it was
	/// laid out instead of following the window.
	/// </summary>
	IEnumerator deleteAnchorCoroutine (Action posEvt) {
		for (int i = 0; i < 1 ; ++i) {
			yield return null;
		}

		_scrollViewPanel.leftAnchor.target = null;
		_scrollViewPanel.rightAnchor.target = null;
		_scrollViewPanel.bottomAnchor.target = null;
		_scrollViewPanel.topAnchor.target = null;

		if (posEvt != null) posEvt ();

		yield break;
	}

	/// <summary>
	/// The callback runs first because reset sets it to null.
	/// </summary>
	public override void closing () {
		if (_onCloseEvt != null) _onCloseEvt ();

		reset();
	}

	/// <summary>
	/// OK hides the window. Ring scroll updates refill the visible widgets from _researceResults.
	/// On every show, the list view types resize the window to the first row's name width plus 10,
	/// with offsets split by integer division: 610 gives -310 on the left and 300 on the right.
	/// </summary>
	void observeEvt () {
		UIEventListener.Get(_okBtn.gameObject).onClick += (obj) => {
			hide();
		};

		_researceResultScrollView.updateWidgetsEvt += (beginIndex, widgets) => {
			for (int i = 0 ; i < widgets.Length ; ++i) {
				UIWidget researceIcon = widgets[i];
				int index = i + beginIndex;
				updateItem(researceIcon, index);
			}
		};


		Action onShow = () => {
			switch (_receivedItemViewType) {
			case RECEIVED_ITEM_VIEW_TYPE.CAMPAIGN:
			case RECEIVED_ITEM_VIEW_TYPE.INBOX_ALL_ITEMS:
			case RECEIVED_ITEM_VIEW_TYPE.GACHA:
			case RECEIVED_ITEM_VIEW_TYPE.JEWEL_SHOP:
				var firstItem = _grid.GetComponentsInChildren<GUI_TownB_AlertGetItemListItem>(true)[0];
				int viewX = (int)firstItem.itemNameWidth + 10;
				_multiItemWindow.width = viewX;
				_multiItemWindow.leftAnchor.absolute = -viewX / 2 - 5;
				_multiItemWindow.rightAnchor.absolute = viewX / 2 - 5;

				//リストをリポジションし直して、スクロールをリセットする
				_grid.Reposition();
				_scrollView.ResetPosition();

				//不自然な表示領域の移動を防ぐためにupdateの終了後にScrollViewの座標系をずらす
				IEnumerator updateItemList = null;
				updateItemList = deleteAnchorCoroutine( () => {
					StopCoroutine(updateItemList);
				}
				);

				StartCoroutine(updateItemList);

				break;
			}
		};

		// Registered once from Awake, so it runs on every show; the switch limits it to list
		// views.
		basicWindow.onShow += onShow;
	}

	/// <summary>
	/// Returns the view-type and icon-type fields to their defaults, hides both scroll bars and the
	/// count label, and deactivates the last shown view.
	/// </summary>
	void reset () {
		_onCloseEvt = null;
		_receivedItemViewType = RECEIVED_ITEM_VIEW_TYPE.NONE;
		_itemIconType = ItemIconType.none;
		_scrollBar.gameObject.SetActive(false);
		_itemScrollBar.gameObject.SetActive(false);
		_currencyGetLabel.gameObject.SetActive(false);

		if (_selectedObj != null) _selectedObj.SetActive(false);
	}

	/// <summary>
	/// Sets the title and, for non-currency items, shows "× n" and moves the item view to
	/// layout.viewXOfMultiple when num is above 1, or centres it at x 0 otherwise. It then builds
	/// the message and adds fontSize times its newline count to _viewX, which callers pass as their
	/// window height. With NONE and num 3, the text has two newlines, adding two font heights.
	/// </summary>
	void updateView (string _text, string _titleText, int num, string numSuffix, LayoutInfo layout, GameObject _descSprite, int baseSpriteW, ref int _viewX) {
		Title = _text;
		bool moreOne = num > 1;
		if (_itemIconType == ItemIconType.none) {
			_currencyGetLabel.gameObject.SetActive(moreOne);

			Vector3 itemViewPos = _descSprite.transform.localPosition;
			if (moreOne) {
				_currencyGetLabel.text = string.Format("× {0}", num);

				//アイテムの表示Ｘ座標
				_descSprite.transform.localPosition = new Vector3(layout.viewXOfMultiple, itemViewPos.y, itemViewPos.z);

				//数の表示Ｘ座標
				Vector3 itemNumPos = _currencyGetLabel.transform.localPosition;
				_currencyGetLabel.transform.localPosition = new Vector3(layout.numLabelX, itemNumPos.y, itemNumPos.z);
			} else {
				//アイテムの表示Ｘ座標（単体なのでしかたないからここで定義）
				_descSprite.transform.localPosition = new Vector3(0, itemViewPos.y, itemViewPos.z);
			}
		}

		var textStr = new System.Text.StringBuilder();

		if (_itemIconType == ItemIconType.none) {
			// For non-currency items, view types other than NONE and INBOX produce an empty
			// message.
			switch (_receivedItemViewType) {
			case RECEIVED_ITEM_VIEW_TYPE.NONE:
				if (moreOne) {
					textStr.AppendFormat("{0} {1}{2}\nを獲得しました。\n", _titleText, num, numSuffix);
				} else {
					textStr.AppendFormat("{0}\nを獲得しました。", _titleText);
				}
				break;

			case RECEIVED_ITEM_VIEW_TYPE.INBOX:
				textStr.AppendFormat("{0} {1}{2}\nを獲得しました。", _titleText, num, numSuffix);
				break;
			}
		} else {
			string iconItemNumStr = string.Empty;
			//結晶や通貨の場合は文脈がいろいろ思い付かないのでこちらで処理
			switch (_itemIconType) {
			case ItemIconType.jewel:
				//overflowを考慮して include spacer を使わず自分で半角スペースを加える
				iconItemNumStr = string.Format("{0} {1:#,###0}{2}", _titleText, num, numSuffix);
				break;

			case ItemIconType.gold:
				// Gold puts the amount before the name with no space, so 1500 gold reads "1,500"
				// followed directly by the name.
				iconItemNumStr = string.Format("{1:#,###0}{0}{2}", _titleText, num, numSuffix);
				break;

			case ItemIconType.friendPoint:
				iconItemNumStr = string.Format("{0} {1:#,###0}{2}", _titleText, num, numSuffix);
				break;

			default:
				break;
			}
			textStr.AppendFormat("{0}\nを獲得しました。", iconItemNumStr);
		}

		var textAry = textStr.ToString();
		this._text.text = textAry;
		// Counts newlines as the length lost when they are removed.
		int newLine2 = textAry.Length - textAry.Replace("\n", string.Empty).Length;
		_viewX += this._text.fontSize * newLine2;

	}

	/// <summary>
	/// By default destroys the container's existing children first, then instantiates the prefab
	/// under it and returns the first active item info view found beneath the new object.
	/// </summary>
	GUI_TownB_ItemInfoViewS addItemInfoView (GameObject grid, bool destroyPreObj = true) {

		if (destroyPreObj) evrovel.unity.Utils.DestroyAllChildren(grid);

		var obj = NGUITools.AddChild(grid, _itemInfoViewPrefab.gameObject);

		return obj.transform.findComponentInChildren<GUI_TownB_ItemInfoViewS>(false);
	}

	/// <summary>
	/// Fills one ring widget from _researceResults[index]: the material goes to its item view and
	/// the count to its first active label as "×n個".
	/// </summary>
	void updateItem (UIWidget widget, int index) {
		var view = widget.findComponentInChildren<GUI_TownB_ItemInfoViewS>(true);
		view.setItemMaterial(_researceResults[index].first, -1, false);

		var label = widget.findComponentInChildren<UILabel>(false);
		label.text = ("×" + _researceResults[index].second.ToString() + "個");
	}


	/// <summary>
	/// base.setup runs before the anchors because basicWindow is read afterwards; the OK button is
	/// then pinned on all four sides to the window background.
	/// </summary>
	public override void setup (GUI_TownB_AlertWindowEx p) {
		//このアラートの親オブジェクトを設定する
		base.setup(p);

		//アラート対存の場合はポリゴンアンカーの設定が必要
		var widget = _okBtn.GetComponent<UIWidget>();

		var transform = basicWindow.backgroundSprite.transform;
		widget.topAnchor.target = transform;
		widget.rightAnchor.target = transform;
		widget.bottomAnchor.target = transform;
		widget.leftAnchor.target = transform;
	}

	/// <summary>
	/// Per-view layout values: the base window height, the item view's x position when the count is
	/// above 1, and the count label's x position.
	/// </summary>
	[Serializable]
	class LayoutInfo {
		[SerializeField]
		public int windowH;

		[SerializeField]
		public int viewXOfMultiple;

		[SerializeField]
		public int numLabelX;
	}

}
