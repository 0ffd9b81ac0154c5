/*
 * Shows one shop list (jewels, VS medals, storage-frame expansion or stamina) inside the town
 * contents controller. showList fetches the item array from ShareShop, stores it in _itemDataSet,
 * sets shopType and opens this screen. showing then builds the matching IGUI_TownB_ShopList, which
 * owns the rows, and updateShopList refreshes it and feeds the ring scroll view. Row taps go
 * through the handlers from observeEvt to onSelectedShopItem, which checks the row's limit flags
 * and hands the purchase to the list object with updateShopList as its completion callback. The
 * jewel list also waits for birthday registration and, for players under 20, for a
 * parental-consent dialog.
 */
using UnityEngine;
using Share;
using System.Linq;
using System;

using Gui;

/// <summary>
/// GUI_TownB_Content ショップリスト項目
/// </summary>
[GUI_TownB_Contents("GUI/Contents/ShopList")]
public class GUI_TownB_ShopList : GUI_TownB_Contents
{
	//
	// フィールド
	//
	// パーツ参照
	[SerializeField]	private UISprite _listBase;
	[SerializeField]	private kgRingScrollView _scrollView;
	[SerializeField]	private UIDragScrollView _dragScrollView;
	[SerializeField]	private GUI_TownB_RegistBirthday _registBirthday;
	[SerializeField]	private GUI_TownB_ConfirmParentalAgree _confirmParentalAgree;
	[SerializeField]	private UILabel _emptyLabel;
	[SerializeField]	private GUI_TownB_SidePurchaseAmountInfo _purchaseAmountInfo;
	[SerializeField]	private LawButtons _lawButtons;
	/// <summary>
	/// Set it through the shopType property rather than directly, so that contentsTitle and topicID
	/// follow it.
	/// </summary>
	public Share.SHOP_TYPE _shopType;

	// 内部変数
	private IGUI_TownB_ShopList _shopList;
	/// <summary>
	/// Reset to true on each jewel response and cleared only by an unregistered-birthday reply;
	/// while it is false, updateShopList shows the registration dialog instead of the list.
	/// </summary>
	private bool _isBirthdayRegistered;
	private Share.ShopItemData[] _itemDataSet;
	/// <summary>
	/// Item index of the last tapped row, or -1 for none; it is kept while the consent dialog is
	/// open so the purchase can resume afterwards.
	/// </summary>
	private int _selectedIndex = -1;
	/// <summary>
	/// Set as soon as the coroutine starts, so later updateShopList calls never start a second one.
	/// </summary>
	private bool isResized;	// resize() has run (初回のみ)
	[Serializable]	private class LawButtons
	{
		public UIWidget _root;
		public UIButton _btShikinKessai;		// 資金決済法に基づく表示
		public UIButton _btTokuteiSyoTorihiki;	// 特定商取引法に基づく表示
	}


	//
	// 公開プロパティ
	//
	public Share.SHOP_TYPE shopType
	{
		get { return _shopType; }
		set
		{
			_shopType = value;

			switch (_shopType) {
			case Share.SHOP_TYPE.JEWEL:
				contentsTitle = "聖霊石";
				topicID = "shopJewel";
				break;
			case Share.SHOP_TYPE.VS_MEDAL:
				contentsTitle = "VSメダル";
				topicID = "shopVsMedal";
				break;
			case Share.SHOP_TYPE.EXPANSION_STORE_FRAME:
				contentsTitle = "所持枠拡張";
				topicID = "shopExpansionStoreFrame";
				break;
			case Share.SHOP_TYPE.STAMINA:
				contentsTitle = "スタミナ";
				topicID = "shopStamina";
				break;
			}
		}
	}


	//
	// オーバーライド
	//
	public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel)
	{
		_listBase.leftAnchor.target	= layout.MainFrame;
		_listBase.rightAnchor.target	= layout.MainFrame;
		_listBase.bottomAnchor.target = layout.MainFrame;
		_listBase.topAnchor.target	= layout.MainFrame;

		var infoSprite = _purchaseAmountInfo.GetComponent<UISprite>();
		infoSprite.leftAnchor.target	= layout.MainFrame;
		infoSprite.rightAnchor.target	= layout.MainFrame;

		_lawButtons._root.leftAnchor.target	= layout.MainFrame;
		_lawButtons._root.rightAnchor.target	= layout.MainFrame;
		_lawButtons._root.bottomAnchor.target= layout.MainFrame;
		_lawButtons._root.topAnchor.target	= layout.MainFrame;
	}

	
	//
	// 公開メソッド
	//
	public void showList(Share.SHOP_TYPE type)
	{
		if (type == Share.SHOP_TYPE.JEWEL) {
			showJewelList();
			return;
		}

		// 情報取得
		SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
		ShareShop.Instance.GetShopItemListAsync(type, (items, shopCode, serverCode) =>
		{
			SingletonBase<GUI_ServerCommunicate>.Instance.show = false;

			// Any shop or server code other than NONE shows the common error alert and leaves the
			// screen unopened.
			if (shopCode != Share.SERVER_SHOP_CODE.NONE || serverCode != Share.SERVER_CODE.NONE) {
                GUI_TownB_AlertBasic alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
                alert.showServerCommonError((int)shopCode, serverCode, null);
				return;
			}

			// リストを表示
			_itemDataSet = items;
			// showing builds the list from _itemDataSet and shopType, so both are set before Open.
			shopType = type;
			controller.Open<GUI_TownB_ShopList>();
			return;
		});
	}

	
	
	//
	// 内部メソッド
	//
	private void Awake()
	{
		var scrollPanel = _scrollView.GetComponent<UIPanel>();
		// Layers sit above the contents' sortingOrder: the scroll list and consent dialog one step
		// up, and the birthday dialog two steps up so it covers the list.
		scrollPanel.depth = sortingOrder + 1;

		_registBirthday.depth = sortingOrder + 2;

		var agreePanel = _confirmParentalAgree.GetComponent<UIPanel>();
		agreePanel.depth = sortingOrder + 1;	

		// Handlers are attached once here rather than in OnEnable, so reopening the screen does
		// not stack duplicate subscriptions.
		observeEvt();
	}


	private void OnEnable()
	{
		switch (shopType) {
		case Share.SHOP_TYPE.JEWEL:
			_side.playerDataInfo.showItems(GUI_TownB_SidePlayerDataInfo.DataType.shopJewel);
			break;
		default:
			_side.playerDataInfo.showItems(GUI_TownB_SidePlayerDataInfo.DataType.shop);
			break;
		}
		// The side panel is moved while this screen is shown, and OnDisable puts it back with
		// restoreY.
		_side.setY(_side.playerDataInfo, 146);
	}


	private void OnDisable()
	{
		_side.restoreY(_side.playerDataInfo);
		_side.hide();

		// Dropping the list object means the next showing builds a fresh one from the data current
		// at that time.
		if (_shopList != null) {
			_shopList.unload();
			_shopList = null;
		}

		_registBirthday.hide();
	}


	private System.Collections.IEnumerator resize()
	{
		if (_listBase.gameObject.activeInHierarchy) {
			// 1 frame 待つ (ready anchor)
			yield return null;

			float screenWidth		= controller.layout.background.width;
			// Example: a background 1280 wide and a list base 1136 wide give a scale of about
			// 1.127; the base is stretched only in x, while the scroll items get the same factor
			// in x and y.
			float scale		= (float)screenWidth / (float)_listBase.width;

			_listBase.transform.localScale = new Vector3(scale, 1.0f, 1.0f);
			_scrollView.TargetScale			= new Vector3(scale, scale, 1.0f);

			// 1 frame 待つ (混雑解消)
			yield return null;

			var panel			= _scrollView.GetComponent<UIPanel>();
			// After the second frame the scroll panel's anchors are cleared, so the size reached
			// now is no longer recomputed from anchor targets.
			panel.leftAnchor.target	= null;
			panel.rightAnchor.target	= null;
			panel.bottomAnchor.target	= null;
			panel.topAnchor.target		= null;
		}
	}


	// ジュエルリスト
	private void showJewelList()
	{
		var ActionCallback = new Action<Share.ShopItemData[], Share.SERVER_CHARGE_CODE, Share.SERVER_CODE>((items, chargeCode, serverCode) =>
		{
			SingletonBase<GUI_ServerCommunicate>.Instance.show = false;

			// Only an unregistered-birthday reply with no server error clears the flag, and that
			// case still opens the screen so updateShopList can show the birthday dialog.
			_isBirthdayRegistered = true;

			// 生年月日未登録の場合
			if (chargeCode == Share.SERVER_CHARGE_CODE.UNREGIST_BIRTH && serverCode == Share.SERVER_CODE.NONE) {
				// 生年月日未登録の場合は、エラー表示しない
				_isBirthdayRegistered = false;
			}
			// 非対応の場合
			else if (chargeCode == Share.SERVER_CHARGE_CODE.NOT_SUPPORTED_ERROR && serverCode == Share.SERVER_CODE.NONE) {
				// A not-supported reply returns silently, with no alert and no screen.
				return;
			}
			else if (chargeCode == Share.SERVER_CHARGE_CODE.NO_PRODUCT && serverCode == Share.SERVER_CODE.NONE) {
				// エラー表示しない
			}
			else if (chargeCode != Share.SERVER_CHARGE_CODE.NONE || serverCode != Share.SERVER_CODE.NONE) {
                GUI_TownB_AlertBasic alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
                alert.showServerCommonError((int)chargeCode, serverCode, null);
				return;
			}

			// リストを表示
			_itemDataSet = items ?? new Share.ShopItemData[0];
			shopType = Share.SHOP_TYPE.JEWEL;
			controller.Open<GUI_TownB_ShopList>();
			return;
		});

		// 情報取得
		SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
		ShareShop.Instance.GetJewelItemListAsync(ActionCallback);
	}


	protected override void showing()
	{
		_side.shopIcon.showIcon(shopType);
		
		switch (shopType) {
		// A type outside these four leaves _shopList null, so the method stops after the law
		// buttons and no rows are drawn.
		case Share.SHOP_TYPE.JEWEL:	_shopList = new GUI_TownB_ShopJewelList(_itemDataSet);				break;
		case Share.SHOP_TYPE.VS_MEDAL:	_shopList = new GUI_TownB_ShopVsMedalList(_itemDataSet);				break;
		case Share.SHOP_TYPE.EXPANSION_STORE_FRAME: _shopList = new GUI_TownB_ShopExpansionFrameStoreList(_itemDataSet); break;
		case Share.SHOP_TYPE.STAMINA:	_shopList = new ShopStaminaList(_itemDataSet);				break;
		}

		if (shopType == Share.SHOP_TYPE.JEWEL) {
			_lawButtons._root.gameObject.SetActive(true);
		} else {
			_lawButtons._root.gameObject.SetActive(false);
		}

		if (_shopList == null) {
			return;
		}

		showBuyLimitInfo();
		updateShopList();

		_scrollView.updatePosition(_scrollView.ScrollValue);
	}


	private void showBuyLimitInfo()
	{
		if (shopType != Share.SHOP_TYPE.JEWEL) {
			_purchaseAmountInfo.show(false);
			return;
		}

		var playerData = SharePlayerDB.Instance.GetPlayerData();
		// Example: a registered player aged 17 sees the monthly limit panel; an unregistered
		// player, or one aged 20, does not.
		bool isLimited = playerData.IsRegistedBirth && (playerData.Age < 20);
		_purchaseAmountInfo.show(isLimited);
	}


	private void observeEvt()
	{
		// The ring scroll view recycles row widgets, and each time it repositions them, the
		// visible widgets and the index of the first one are passed to the list object to redraw.
		_scrollView.updateWidgetsEvt += (startIndex, widgets) =>
		{
			if (_shopList != null)
				_shopList.updateUi(startIndex, widgets.Select(w => w.GetComponent<GUI_TownB_ShopItemData>()).ToArray());
		};

		var action = ShareAction.Instance;
		_scrollView.onClickEvt += (index, widget) =>
		{
			if (_shopList == null) return;

			// The index argument is not used; the item index comes from the widget hit last, and a
			// negative value means no row was hit.
			_scrollView.getWidgetOnLastHit(out _selectedIndex);
			if (_selectedIndex < 0) return;

			// 未成年の場合、同意ウィンドウを表示
			if (shopType == Share.SHOP_TYPE.JEWEL) {
				var playerData = SharePlayerDB.Instance.GetPlayerData();
				// Jewel buyers under 20 must agree first, whether or not a birthday is registered;
				// the consent handler then resumes with the stored _selectedIndex.
				if (20 > playerData.Age) {
					action.GameAction(Share.ACTION.SELECT);
					_confirmParentalAgree.show();
					return;
				}
			}
			else
				action.GameAction(Share.ACTION.SELECT);

			onSelectedShopItem();
		};
		
		_registBirthday.onCancelEvt	+= () =>
		{
			// Cancelling registration leaves this screen, and the dialog is hidden on the
			// controller fade's fadeoutEvtAtOnce event rather than at once.
			controller.Back();
			controller.fade.fadeoutEvtAtOnce += () =>
			{
				_registBirthday.hide();
			};
		};

		_registBirthday.onRegistCompleteEvt += itemDataSet =>
		{
			// The birthday dialog is shown only from the jewel branch of updateShopList, so
			// _shopList is the jewel list here.
			var jewelList = _shopList as GUI_TownB_ShopJewelList;

			jewelList.setJewelDataSet(itemDataSet);
			_isBirthdayRegistered = true;

			updateShopList();
			showBuyLimitInfo();
		};

		_confirmParentalAgree.onClickedBtEvt += agreed =>
		{
			// OKボタン
			_confirmParentalAgree.hide();
			// Either answer closes the dialog; only agreement continues to the purchase.
			if (!agreed) return;
			
			// 次へ
			onSelectedShopItem();
		};

		// Both legal buttons open the same legalUrl page in a full HTML window and differ only in
		// the window title.
		UIEventListener.Get(_lawButtons._btShikinKessai.gameObject).onClick	+= go =>
		{
			// 資金決済法 ウィンドウ表示
			Gui.Root.home.showFullHtmlWindow("資金決済法に基づく表示", TelretiaOnlineProc.legalUrl);
		};

		UIEventListener.Get(_lawButtons._btTokuteiSyoTorihiki.gameObject).onClick	+= go =>
		{
			// 特定商取引法 ウィンドウ表示
			Gui.Root.home.showFullHtmlWindow("特定商取引法に基づく表示", TelretiaOnlineProc.legalUrl);
		};
    }


	private void onSelectedShopItem()
	{
		// 選ばれたアイテムの情報を取得
		var itemData = _shopList.shopItemTable[_selectedIndex];

		// 購入限界確認
		if (shopType != Share.SHOP_TYPE.JEWEL) {
			// Only non-jewel rows are checked here, using the flags on the widget for this item
			// index; jewel rows go straight to the list object's selectedItem, whose completion
			// reruns updateShopList.
			var widgetData = _scrollView.getWidgetByItemIndex(_selectedIndex).GetComponent<GUI_TownB_ShopItemData>();
            if (widgetData.isMaxOver) {
                GUI_TownB_AlertBasic alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;

                switch (shopType) {
                case Share.SHOP_TYPE.VS_MEDAL:
                    alert.showShopError(Share.SERVER_SHOP_CODE.BUY_VS_MEDAL_OVER);
                    break;
                case Share.SHOP_TYPE.EXPANSION_STORE_FRAME:
                    var frameData = itemData as ShopStoreFrameData;
                    alert.showShopError(Share.SERVER_SHOP_CODE.BUY_BOX_OVER, frameData.frameType);
                    break;
                case Share.SHOP_TYPE.STAMINA:
                    alert.showShopError(Share.SERVER_SHOP_CODE.BUY_STAMINA_OVER);
                    break;
                }
				return;
			}
			else if (widgetData.isNoJewel || widgetData.isNoTicketEvery) {
				GUI_TownB_AlertBasic alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;

				switch (shopType) {
                case Share.SHOP_TYPE.VS_MEDAL:
                    // VS medals pick one of two numeric shop codes, depending on whether isNoJewel
                    // is set.
                    alert.showShopError((SERVER_SHOP_CODE)(widgetData.isNoJewel ? 180602 : 180606));
					break;
                case Share.SHOP_TYPE.EXPANSION_STORE_FRAME:
                    alert.showShopError(Share.SERVER_SHOP_CODE.BUY_BOX_LACK_JEWEL);
					break;
                case Share.SHOP_TYPE.STAMINA:
                    alert.showShopError(Share.SERVER_SHOP_CODE.BUY_STAMINA_LACK_JEWEL);
					break;
				}
				return;
			}
		}

		// ULT購入処理を呼び出す
		_shopList.selectedItem(_selectedIndex, () => { updateShopList(); });
	}


	private void updateShopList()
	{
		// リスト更新
		_shopList.refreshParameter();

		// ジュエルの場合、生年月日未登録なら誕生日登録ウィンドウを表示して終わる
		if (shopType == Share.SHOP_TYPE.JEWEL) {
			// While no birthday is registered, the list and drag area are hidden and only the
			// dialog shows; row count and resize wait for the update after registration.
			if (!_isBirthdayRegistered) {
				_listBase.gameObject.SetActive(false);
				_dragScrollView.gameObject.SetActive(false);

				_registBirthday.show(true);
				return;
			}

			// An empty jewel list shows only the empty label; non-jewel lists never show it, even
			// with zero rows.
			var isEmpty = (_shopList.shopItemTable.Length == 0);
			_emptyLabel.gameObject.SetActive(isEmpty);
			_listBase.gameObject.SetActive(!isEmpty);
			_dragScrollView.gameObject.SetActive(!isEmpty);

			if (isEmpty) return;
		}
		else {
			_emptyLabel.gameObject.SetActive(false);
			_listBase.gameObject.SetActive(true);
			_dragScrollView.gameObject.SetActive(true);
		}

		// 初回のみ必要
		if (!isResized) {
			// サイズ調整の前に何かオブジェクトを参照すると、対応していないサイズのまま、
			// 親１ピクセル固定となり、調整されない
			// なので、コルーチンで調整を行い、次のフレームで別のオブジェクトを弄る
			StartCoroutine(resize());
			isResized = true;
		}

		// サイズ更新
		_scrollView.ItemCount = _shopList.shopItemTable.Length;
		// ItemCount is set first so that updatePosition lays out the right number of rows, and the
		// widgets now visible are then drawn directly through updateUi.
		_scrollView.updatePosition(_scrollView.ScrollValue);

		// UI更新
		int startIndex;
		GUI_TownB_ShopItemData[] widgets;
		_scrollView.getAvailableWidget<GUI_TownB_ShopItemData>(out startIndex, out widgets);
		_shopList.updateUi(startIndex, widgets);
	}
}
