/*
 * Shows a town screen that lists held items and lets the player browse them, pick one for a
 * production, equipment or crystal flow, or sell it. Each show method sets listType and opens the
 * screen. showing then builds the matching IGUI_TownB_ItemListView and starts the resize
 * coroutine, and onShow calls refresh to load data and fill the side tabs. The ring scroll view
 * pulls rows from that view through updateWidgetsEvt and reports taps to selectItem, which
 * dispatches on listType. In sell mode the nested SelectSellNum and ConfirmSell dialogs chain into
 * sellProc, and onSold reloads the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using evrovel.unity;
using Share;

/// <summary>
/// アイテム一覧
/// 
/// 結晶、素材、武具を一覧に表示
/// </summary>
[GUI_TownB_ContentsAttribute("GUI/Contents/ItemList")]
public class GUI_TownB_ItemList : GUI_TownB_Contents
{
    /// <summary>
    /// リスト種別
    /// </summary>
    public enum ListType
    {
        /// <summary>
        /// 閲覧
        /// </summary>
        view,

        /// <summary>
        /// 武具生産:武具図面
        /// </summary>
        selectRecipe,

        /// <summary>
        /// 武具生産:結晶
        /// </summary>
        selectCrystalForWeaponMaterial,

        /// <summary>
        /// ガーディアン生産:結晶
        /// </summary>
        selectCrystalForGuardian,

        /// <summary>
        /// 武具装備
        /// </summary>
        selectEquipment,

        /// <summary>
        /// 売却
        /// </summary>
        selectCashOut
    }

    /// <summary>
    /// アイテムがない場合の既定メッセージ
    /// </summary>
    public const string EmptyMessage = "アイテムを所持していません。";

    /// <summary>
    /// ドラッグ可能なスクロールビュー
    /// </summary>
    [SerializeField]
    UIDragScrollView _dragScrollView;

    /// <summary>
    /// アイテムを並べるリングスクロールビュー
    /// </summary>
    [SerializeField]
    kgRingScrollView _ringScrollView;

    /// <summary>
    /// 現在表示しているリストのビュー
    /// </summary>
    IGUI_TownB_ItemListView _itemListView;

    /// <summary>
    /// 選択中のタブ
    /// </summary>
    int _selectedTabIndex = 0;

    /// <summary>
    /// タブごとのスクロール位置
    /// </summary>
    Dictionary<int, float> _notSelectedTabVerticalScroll = new Dictionary<int, float>();

    /// <summary>
    /// 最初に表示したUIのサイズをスケーリングの基準にする
    /// </summary>
    bool _isFirst = true;

    
    /// <summary>
    /// Serialized reference; the shown methods reach the tab strip through _side.tabInfo instead.
    /// </summary>
    [SerializeField]
    Transform _tabInfo;

    /// <summary>
    /// スクロールビューの背景
    /// </summary>
    [SerializeField]
    UISprite _itemListBase;

    /// <summary>
    /// 売却個数選択ダイアログ
    /// </summary>
    [SerializeField]
    SelectSellNum _selectSellNum;

    /// <summary>
    /// 売却確認ダイアログ
    /// </summary>
    [SerializeField]
    ConfirmSell _confirmSell;

    /// <summary>
    /// リストにアイテムがない場合の説明テキスト
    /// </summary>
    [SerializeField]
    UILabel _emptyMessageLabel;

    /// <summary>
    /// 選択中のアイテム
    /// </summary>
    GUI_TownB_ItemSimpleView _selectedItem;

    /// <summary>
    /// 装備対象の部隊
    /// </summary>
    TroopsData _troopsData;
	
    //==============================================
    //Properties
    //==============================================
    /// <summary>
    /// リスト種別
    /// </summary>
    public ListType listType
    {
        get { return _listType; }
        set
        {
            _listType = value;

            // Each list type fixes the screen title and the topic ID here, so listType must be set
            // before the screen opens; any unlisted value falls to the browse settings through the
            // shared default label.
            switch(_listType)
            {
            default:
            case ListType.view:
                contentsTitle = "アイテム一覧";
                topicID = "itemView";
                break;
            case ListType.selectEquipment:
                contentsTitle = "装備する武具選択";
                topicID = "equipWeaponSelect";
                break;
            case ListType.selectRecipe:
                contentsTitle = "生産する武具選択";
                topicID = "recipeSelect";
                break;
            case ListType.selectCrystalForGuardian:
                contentsTitle = "結晶選択";
                topicID = "crystalSelectG";
                break;
            case ListType.selectCrystalForWeaponMaterial:
                contentsTitle = "結晶選択";
                topicID = "crystalSelectW";
                break;
            case ListType.selectCashOut:
                contentsTitle = "アイテム売却";
                topicID = "sellItem";
                break;
            }
        }
    }
    /// <summary>
    /// Backing field; written only through the listType setter so the title and topic stay in step
    /// with the type.
    /// </summary>
    ListType _listType;

    /// <summary>
    /// showing assigns this through the private setter and unloads the previous view first, so at
    /// most one view holds loaded data at a time.
    /// </summary>
    public IGUI_TownB_ItemListView itemListView
    {
        get { return _itemListView; }
        private set { _itemListView = value; }
    }

    public kgRingScrollView ringScrollView
    {
        get { return _ringScrollView; }
    }

    /// <summary>
    /// Kept only for compatibility; the getter always returns null.
    /// </summary>
    [Obsolete("Don't Use")]
    public PlantPanel plantPannel
    {
        get { return null; }
    }

    /// <summary>
    /// アイテム一覧を表示
    /// </summary>
    public void showItemView()
    {
        // The type is set before Open because showing and OnEnable read it to choose the view and
        // the side panel layout.
        listType = ListType.view;
        controller.Open<GUI_TownB_ItemList>();
    }

    /// <summary>
    /// アイテム選択ダイアログを表示
    /// </summary>
    public void showSelectEquipment(TroopsData troopsData)
    {
        // Stored before opening because showing passes it to the equipment view's constructor.
        _troopsData = troopsData;
        listType = ListType.selectEquipment;
        controller.Open<GUI_TownB_ItemList>();
        // Set after opening because OnDisable puts the default message back each time the screen
        // closes.
        _emptyMessageLabel.text = "武具を所持していません。";
    }

    /// <summary>
    /// レシピ図面選択ダイアログを表示
    /// </summary>
    public void showSelectRecipe()
    {
        // Recipe selection is refused while item storage is over capacity; the alert replaces the
        // list and the screen is not opened.
        if (ShareItemDB.instance.IsStoreOverItemData())
        {
            // 図面オーバー
            GUI_TownB_AlertItemDataOver alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertItemDataOver;
            alert.showAlert(true, null);
            return;
        }
        
        listType = ListType.selectRecipe;
        controller.Open<GUI_TownB_ItemList>();
    }
	
    /// <summary>
    /// 結晶を選択する一覧を表示
    /// </summary>
    /// <param name="isGuardian"></param>
    public void showSelectCrystal(bool isGuardian)
    {
        // Both branches hide the submenu's empty area while the alert is up and pass the home
        // callback that restores its colour when the alert closes.
        Gui.IHome home = Gui.Root.home;
        
        if (!isGuardian)
        {
	        // 武具素材生産には、結晶以外にレシピか武具素材の空きがないとダメ
	        if (ShareItemDB.instance.IsStoreOverItemData())
	        {
	            // 図面オーバー
	            home.invisibleSubMenuEmptyArea();
	            GUI_TownB_AlertItemDataOver alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertItemDataOver;
	            alert.showAlert(
	                true,
	                home.setDefaultSubMenuEmptyAreaColor);
	            return;
	        }
        }
        else
        {
            // ガーディアン結晶の生成は、ガーディアン所持数だけ
            if (ShareDefenseDB.Instance.IsStoreOverGuardianData())
            {
                home.invisibleSubMenuEmptyArea();
                GUI_TownB_AlertGuardianDataOver alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertGuardianDataOver;
                alert.showAlert(
                    true,
                    home.setDefaultSubMenuEmptyAreaColor);
                return;
            }
        }
        
        // Weapon material and guardian crystals share one view class, and only this type value
        // tells selectItem which production screen to open.
        int listTypeIndex = isGuardian ? (int)ListType.selectCrystalForGuardian : (int)ListType.selectCrystalForWeaponMaterial;
        this.listType = (ListType)listTypeIndex;
        controller.Open<GUI_TownB_ItemList>();
		_emptyMessageLabel.text = "結晶を所持していません。";
    }
	
    /// <summary>
    /// 売却ダイアログを表示
    /// </summary>
    public void showSelectCashOut()
    {
        listType = ListType.selectCashOut;
        controller.Open<GUI_TownB_ItemList>();
    }
    
    /// <summary>
    /// レイアウト反映
    /// </summary>
    /// <param name="l"></param>
    public override void setupLayout(GUI_TownB_ContentsLayout l, UIPanel panel)
    {
        // All four anchors follow the layout's main frame, so the list background stretches with
        // it before resize rescales it.
        _itemListBase.leftAnchor.target = l.MainFrame;
        _itemListBase.rightAnchor.target = l.MainFrame;
        _itemListBase.bottomAnchor.target = l.MainFrame;
        _itemListBase.topAnchor.target = l.MainFrame;
	}

    //==============================================
    //Evts
    //==============================================
    /// <summary>
    /// [Evt] ボタンが選択されたときに呼ばれるEvt
    /// </summary>
    /// <param name="widget"></param>
    public void selectItem(GUI_TownB_ItemSimpleView widget)
    {
        // Kept in a field because the sell dialog callbacks read its count later; a null widget is
        // stored but ends the method before any sound plays.
        _selectedItem = widget;

        if(_selectedItem == null) {
            return;	
        }
        ShareAction.instance.GameAction(Share.ACTION.SELECT, null);
        // In browse mode no case matches, so a tap only plays the select sound.
        switch(listType) {
        case ListType.selectRecipe:
            {
                showWeaponProductPage(_selectedItem);
            }
            break;
        case ListType.selectCrystalForWeaponMaterial: //武器素材の表示
        case ListType.selectCrystalForGuardian:       //ガーディアン生成の表示
            {
                // A crystal above the current research level is rejected with an alert before any
                // production screen is opened.
                if (_selectedItem.CannotReason == Share.SELECT_ERROR.LACK_PLANT_LV)
                {
                    GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                    alert.show("研究レベルが足りません", 
                               string.Format("現在の研究レベルでは\nまだこの結晶を錬成できません。\n研究レベルを上げてください。"),
                               null);
                    break;
                }
                // userdata is cast with as, so for a crystal row it is the crystal parameter
                // object that the production screen receives.
                Share.CrystalParameterInformation crystalParam
                    = _selectedItem.userdata as Share.CrystalParameterInformation;
                
                GUI_TownB_PlantProductBase productContents;
                
                if(listType == ListType.selectCrystalForGuardian) {
                    productContents = controller.getContents<GUI_TownB_ProductGuardian>();

                }
                else {
                    productContents = controller.getContents<GUI_TownB_ProductWeaponMaterial>();
                }
                productContents.show(crystalParam);
            }
            break;
        case ListType.selectEquipment:   //武器の装備
            {
                // A weapon whose equip conditions are not met is turned away here; otherwise the
                // weapon is passed to the equipment screen, which keeps the troop context.
                if (_selectedItem.CannotReason == Share.SELECT_ERROR.CANT_EQUIP)
                {
                    GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
                    alert.show("装備できません",
                               string.Format("この武具を装備する条件を\n満たしていません。"),
                               null);
                    break;
                }
                Share.WeaponParameterInformation weaponParam = _selectedItem.userdata as Share.WeaponParameterInformation;
                GUI_TownB_EquipmentWeapon equipWeaponContents = controller.getContents<GUI_TownB_EquipmentWeapon>();
                equipWeaponContents.selectWeapon(weaponParam);
            }
            break;
        case ListType.selectCashOut:
            // Passes the row's held count as the upper limit for the sell quantity.
            _selectSellNum.setSellItem(_selectedItem.userdata, _selectedItem.count);
            break;
        }
    }

    //==============================================
    //Branchs
    //==============================================
    /// <summary>
    /// リストの背景サイズ
    /// </summary>
    private Vector2 _backSize;

    /// <summary>
    /// サイズリセット
    /// </summary>
    void Awake()
    {
		
        // This early size is replaced by the first resize call, which reads the background again
        // once layout has run.
        _backSize = new Vector2();
        
        // Panel depths are fixed relative to sortingOrder: the scroll list at +1, the quantity
        // dialog at +2 and the confirmation at +3, so each later dialog draws over the one before
        // it.
        if (_itemListBase != null)
        {
            _backSize.x = _itemListBase.width;
            _backSize.y = _itemListBase.height;
        }
        // スクロールビューの下にアイテム情報を表示する　奥に配置
        _ringScrollView.GetComponent<UIPanel>().depth = sortingOrder + 1;
        // 確認ダイアログを前にする
        _selectSellNum.depth = sortingOrder + 2;
        // 確認ダイアログを前にする
        _confirmSell.depth = sortingOrder + 3;
    }
    
    /// <summary>
    /// Start is called just before any of the
    /// Update methods is called the first time.
    /// </summary>
    void Start()
    {
        // Both dialogs must be initialised before ObserveEvt, which subscribes to the
        // confirmation's yes button and to the quantity dialog's event.
        this._selectSellNum.init();
        this._confirmSell.init();
        this.ObserveEvt();
    }
    

    /// <summary>
    /// OnEnable is called when the script is enabled.
    /// </summary>
    void OnEnable()
    {
        // Recipe and sell modes show currency on the side panel and move it to a fixed height;
        // OnDisable restores that height.
        _side.playerDataInfo.show(true);
        _side.tabInfo.show(true);
        switch(listType)
        {
        case ListType.selectRecipe:
            _side.playerDataInfo.showItems(GUI_TownB_SidePlayerDataInfo.DataType.gold);
            _side.setY(_side.playerDataInfo, 460f);
            break;
        case ListType.selectCashOut:
            _side.playerDataInfo.showItems(GUI_TownB_SidePlayerDataInfo.DataType.jewelAndGold);
            _side.setY(_side.playerDataInfo, 460f);
            break;
        }
        
        // Subscribed here and removed in OnDisable, so repeated openings never stack a second tab
        // handler.
        _side.tabInfo.onSelected += onSelectedTab;
    }
    
    /// <summary>
    /// OnDisable is called when the behaviour becomes disabled or inactive.
    /// </summary>
    void OnDisable()
    {
        // Also resets the empty message, which the show methods and refresh override for their own
        // list types.
        _side.tabInfo.onSelected -= onSelectedTab;
        _side.restoreY(_side.playerDataInfo);
        _side.hide();
        
		_emptyMessageLabel.text = EmptyMessage;
    }

    void onSelectedTab(int index)
    {        
        if(itemListView != null) {
			// The scroll value of the tab being left is stored under its index before the index
			// changes, so each tab returns to where it was left.
			_notSelectedTabVerticalScroll[_selectedTabIndex] = _ringScrollView.ScrollValue;
            _selectedTabIndex = index;
            // tabs holds pairs of tab label and item count; the count sizes the ring view, e.g. a
            // tab with 12 items gives 12 rows.
            _ringScrollView.ItemCount = itemListView.tabs[_selectedTabIndex].second;
            float prevPosY = 0f;
            // TryGetValue sets prevPosY to 0 when the tab has no saved value, so a tab seen for
            // the first time starts at the top.
            _notSelectedTabVerticalScroll.TryGetValue(_selectedTabIndex, out prevPosY);
            _ringScrollView.updatePosition(prevPosY);            
            itemListView.showList(_selectedTabIndex, _ringScrollView);
            // The empty message shows only when the selected tab has zero items.
            _emptyMessageLabel.gameObject.SetActive(_ringScrollView.ItemCount == 0);
        }
    }

    /// <summary>
	/// 立ち上がり時にリセットしたい場合はここに
	/// </summary>
    protected override void reset()
    {
        // Clears the saved tab positions so a fresh opening starts on the first tab at the top,
        // while an update in place keeps them.
        _selectedTabIndex = 0;
        _notSelectedTabVerticalScroll.Clear();
        _ringScrollView.updatePosition(0);
    }
    
    /// <summary>
    /// 表示開始
    /// </summary>
    protected override void showing()
    {
        if(itemListView != null) {
            // The previous view is unloaded before a new one is built, because each opening may
            // need a different view class.
            itemListView.unload();
            itemListView = null;
        }

        // スクロールビュー内に出ているウィジットのテキストを初期化
        foreach(UIWidget w in _ringScrollView.getWigets()) {
            GUI_TownB_ItemSimpleView view = w.GetComponent<GUI_TownB_ItemSimpleView>();
            if(view == null) {
                continue;	
            }
            // Rows left over from the last opening are put back into their default text state
            // before the new view fills them.
            view.isCountZeroTextColor = true;
            view.setInfoText(null);
        }

        // Browse mode hides the ring view's description area; every selection mode and the sell
        // mode show it.
        switch(listType) {
        default:
        case ListType.view:
            itemListView = new GUI_TownB_ItemListViewWithTicket();
            _ringScrollView.showsDescribe = false;
            break;
        case ListType.selectRecipe:
            itemListView = new GUI_TownB_WeaponRecipeView();
            _ringScrollView.showsDescribe = true;
            break;
        case ListType.selectCrystalForWeaponMaterial: //武器素材選択
        case ListType.selectCrystalForGuardian:              //ガーディアン生産選択
            itemListView = new GUI_TownB_PlantCrystalView();
            _ringScrollView.showsDescribe = true;
            break;
        case ListType.selectEquipment: //武器選択
            itemListView= new GUI_TownB_SelectEquipmentView(_troopsData);
            _ringScrollView.showsDescribe = true;
            break;
        case ListType.selectCashOut:
            itemListView= new GUI_TownB_ItemListView();
            _ringScrollView.showsDescribe = true;
            break;
        }
        
        if (itemListView == null)
        {
            return;
        }
        
        // resize runs as a coroutine because it waits for frames; CoverSize is set at once from
        // the view's row size.
        StartCoroutine(resize());
        _ringScrollView.CoverSize = new Vector2(itemListView.itemWidth, itemListView.itemHeight);
    }
    
    public override void onShow()
    {
		// refresh reads itemListView, which showing assigns, so it depends on showing having run
		// first.
		refresh();
	}
    
    /// <summary>
    /// リストの背景サイズとスケールを調整
    /// </summary>
    private IEnumerator resize()
    {
        // Waits one frame so the background widget has its laid-out size before it is measured.
        yield return null;

        //  スケール比率
        if (_isFirst)
        {
            // The first measured size becomes the fixed base, so later openings do not grow the
            // background again from an already enlarged height.
            _backSize = new Vector2(_itemListBase.width, _itemListBase.height);
            _isFirst = false;
        }
        
        _itemListBase.transform.localScale = Vector3.one;

        // Height is the base plus one row, and the scale maps it onto the header frame's height;
        // e.g. base 600, row 200 and header 400 give height 800 and a vertical scale of 0.5.
        _itemListBase.height = (int)(_backSize.y + itemListView.itemHeight);
        var headerH = controller.layout.navigateFrame.height;
        var r = (float)(headerH) / (float)(_itemListBase.height);
        _itemListBase.transform.localScale = new Vector3(1f, r, 1f);
        
        // 座標系がNGUIに同期してしまうので、座標を直接自分で当てるようにする
        _ringScrollView.TargetScale = new Vector3 (r, r, 1f);
        _ringScrollView.notifyUpdate();
        // Anchors are cleared only after another frame, so the position set by notifyUpdate is
        // kept and the anchors no longer override it.
        yield return null;
        
        UIPanel  scroll = _ringScrollView.GetComponent<UIPanel>();
        scroll.leftAnchor.target = null;
        scroll.rightAnchor.target = null;
        scroll.bottomAnchor.target = null;
        scroll.topAnchor.target = null;
    }
    

    /// <summary>
    /// データベースからリロード
    /// </summary>
    private void refresh()
    {
        // Reloads the view's data before the tab labels are built from its tab pairs of name and
        // count.
        itemListView.loadFromDB();
        
        _side.tabInfo.setTabText(itemListView.tabs.Select(w => w.first).ToArray(),
                                     itemListView.tabs.Select(w => w.second.ToString()).ToArray(), 
                                     _selectedTabIndex);
		
		switch(listType)
		{
		// Only the recipe mode replaces the empty message here; the other modes keep what their
		// show method or OnDisable set.
		case ListType.selectRecipe:
			_emptyMessageLabel.text = "生産できる武具がありません。";
			break;
		}

        SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
        // Shows the frames in use across all stores against the player's maximum item storage.
        _side.storeInfo.set("所持数", ShareItemDB.Instance.GetAllStoresFrameNum(), playerData.MaxItemStoreNum);
        
        // タブとスクロールビューの復元
        onSelectedTab(_selectedTabIndex);
    }
	
    /// <summary>
    /// 各イベントの登録
    /// </summary>
    private void ObserveEvt()
    {
        // ウィジットに要素を動的に追加する場合はここで更新
        // 引数のindexは0から動的に紐付けるページIndex        
        _ringScrollView.updateWidgetsEvt += (index, widgets) => {
            // The ring view asks for rows by page index; each widget is mapped to its item view,
            // which is null for a widget without that component.
            if(itemListView != null) {
                itemListView.updateUi(_selectedTabIndex, index, widgets.Select(w => {
                    return w.GetComponent<GUI_TownB_ItemSimpleView>();	
                }).ToArray());	
            }
        };
        
        _ringScrollView.onClickEvt += (index, widget) => {
            // Stored before selectItem, which stores it again and then dispatches on the list
            // type.
            _selectedItem = widget.GetComponent<GUI_TownB_ItemSimpleView>();
            selectItem(_selectedItem);
        };
        
        // 売却個数選択ダイアログ
        _selectSellNum.onShowConfirm += () => {
            // The total and quantity come from the quantity dialog and the held count from the
            // selected row, so the confirmation shows the stack as it was before the sale.
            _confirmSell.show(_selectSellNum.obj, _selectSellNum.total, _selectSellNum.sellNum, _selectedItem.count,
                              _selectSellNum.name, _selectSellNum.isRare, _selectSellNum.type);
        };

        // 売却確認ダイアログ
        UIEventListener.Get(_confirmSell.yesButton.gameObject).onClick += (GameObject button) => {
            SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
            
            // The comparison checks whether the sale would take gold above the holding limit; if
            // it would, the player must confirm again before the sale goes through.
            if (999999999 < _selectSellNum.total + playerData.gold)
            {
                // アラート表示(所持可能ゴールド容量を超えます)
                GUI_TownB_AlertConfirmBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertConfirmBasic;
                ShareAction.instance.GameAction(Share.ACTION.TAP, null);
                // Darkens the confirmation's background while the alert is above it; closeAct puts
                // back the colour captured in init.
                _confirmSell.spBackgroundColor = new Color32(0, 0, 0, 1);
                Action closeAct = delegate() {
                    _confirmSell.spBackgroundColor = _confirmSell.activeSpBackgroundColor;
                };
                // closeAct is added to the alert's close event and also called by both buttons, so
                // the background comes back on every way the alert can close.
                alert.basicWindow.onClose += closeAct;
                alert.showGoldOverConfirmWhenSell(
                    () => {
                        sellProc();
                        closeAct();
                    },
                    () => {
                        closeAct();
                    });
                return;
            }
            else
            {
                // Under the limit the sale starts at once with no extra alert.
                sellProc();
            }
        };
        // 売却確認ダイアログキャンセル
        UIEventListener.Get(_confirmSell.spBackground.gameObject).onClick += (GameObject button) => {
            // Tapping the background counts as cancel: the close sound plays and the confirmation
            // hides without selling.
            ShareAction.instance.GameAction(Share.ACTION.CLOSE, null);
            _confirmSell.hide();
        };
        // 売却確認を閉じたとき
        _confirmSell.onHide += () => {
            // After the confirmation closes, the quantity dialog's background goes back to the
            // colour captured in its init.
            _selectSellNum.spBackgroundColor = _selectSellNum.disabledSpBackgroundColor;
        };
    }
    
    /// <summary>
    /// レシピブックの武器一覧から、選択して表示する
    /// </summary>
    /// <param name="widget"></param>
    private void showWeaponProductPage(GUI_TownB_ItemSimpleView widget)
    {
        // Copied into locals so the callback below keeps this widget and recipe even after
        // _selectedItem changes.
        GUI_TownB_ItemSimpleView _recipeWidget = widget;
        WeaponRecipeParameterInformation _recipeParam = _recipeWidget.userdata as WeaponRecipeParameterInformation;
        
        GUI_TownB_ProductWeapon productWeaponContent = controller.getContents<GUI_TownB_ProductWeapon>();
        productWeaponContent.show(_recipeParam.ID);
        
        // Adds a callback to hideEvtOnce that redraws the tapped row with its recipe through
        // setRecipe with false.
        hideEvtOnce += () => {
            _recipeWidget.setRecipe(_recipeParam, false);
        };
    }

    /// <summary>
    /// 売却処理
    /// </summary>
    void sellProc()
    {
        // The communication indicator stays visible until onSold hides it.
        GUI_ServerCommunicate.Instance.show = true;
        ShareShop instance = ShareShop.Instance;

        object data = _selectSellNum.obj;
        int num = _selectSellNum.sellNum;
        // The request overload follows the stored item type; crystals are sent without a count
        // because their quantity is fixed at one.
        switch (_selectSellNum.type)
        {
        case ITEM_TYPE.WEAPON:
            {
                instance.SellItemAsync(data as WeaponParameterInformation, num, onSold);
            }
            break;
        case ITEM_TYPE.CRYSTAL:
            {
                instance.SellItemAsync(data as CrystalParameterInformation, onSold);
            }
            break;
        case ITEM_TYPE.WEAPON_MATERIAL:
        case ITEM_TYPE.EVOLUTION_MATERIAL:
            {
                instance.SellItemAsync(data as ItemMaterialParameterInformation, num, onSold);
            }
            break;
        }
    }
    
    /// <summary>
    /// 売却後通信
    /// </summary>
    /// <param name="castleRet"></param>
    /// <param name="ret"></param>
    void onSold(SERVER_CASTLE_CODE castleRet, SERVER_CODE ret)
    {
        // The indicator and both dialogs close whatever the result, so a failure leaves only the
        // error alert showing.
        GUI_ServerCommunicate.Instance.show = false;
        _confirmSell.hide();
        _selectSellNum.hide();

        // Only success on both the castle code and the general code counts; any other pair shows
        // the common server error and skips the reload.
        if(castleRet != SERVER_CASTLE_CODE.SUCCESS || ret != SERVER_CODE.SUCCESS)
        {
            // 失敗
            ShareAction.instance.GameAction(Share.ACTION.TAP, null);
            GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
            alert.showServerCommonError((int)castleRet, ret, null);
            return;
        }
        ShareAction.instance.GameAction(Share.ACTION.OK, null);
        // refresh reloads the counts and keeps the tab, and updatePosition with the current scroll
        // value redraws the rows where they were.
        refresh();
        _ringScrollView.updatePosition(_ringScrollView.ScrollValue);
    }

    [Obsolete("Don't Use")]
    public class PlantPanel
    {
        /// <summary>
        /// UISlideEffect　パネル
        /// </summary>
        [SerializeField]
        UIPanel _manager;

        [SerializeField]
        BoxCollider _bgCollider;

        /// <summary>
        /// 戻る
        /// </summary>
        [SerializeField]
        UIButton _backButton;

        /// <summary>
        /// 一個 生み出すボタン
        /// </summary>
        [SerializeField]
        UIButton _make1Button;
        /// <summary>
        /// 最大 生み出すボタン
        /// </summary>
        [SerializeField]
        UIButton _makeMaxButton;

        /// <summary>
        /// Observeしてくる人
        /// </summary>        
        Action<bool> obsFunc = (bool b) => {};

        //==============================================
        //Events
        //==============================================        
        public event Action<bool> onClickedEvt
        {
            add { obsFunc += value; }
            remove { obsFunc -= value; }
        }

        //==============================================
        //Properties
        //==============================================
        public UIButton make1Button
        {
            get { return _make1Button; }
        }

        public UIButton makeMaxButton
        {
            get { return _makeMaxButton; }
        }
        
        public int depth
        {
            get
            {
                return _manager.depth;
            }
            set
            {
                _manager.depth = value;
            }
        }
        
        //==============================================
        //Branch
        //==============================================
        /// <summary>
        /// 初期化
        /// </summary>
        public void init()
        {
            // Tapping the background plays the close sound and hides; the back button hides
            // without a sound.
            UIEventListener.Get(_bgCollider.gameObject).onClick += delegate (GameObject button){
                ShareAction.instance.GameAction(Share.ACTION.CLOSE, null);
                hide();
            };
            UIEventListener.Get(_backButton.gameObject).onClick += delegate (GameObject button){
                hide();
            };
            
            // Observers get true for the make-one button and false for the make-max button.
            UIEventListener.Get(_make1Button.gameObject).onClick += delegate (GameObject button){
                obsFunc(true);
            };
            UIEventListener.Get(_makeMaxButton.gameObject).onClick += delegate (GameObject button){
                obsFunc(false);
            };
        }
        public void show(bool b = true)
        {
            _manager.gameObject.SetActive(b);
        }

        public void hide()
        {
            show(false);
        }
    }

    [Serializable]
    class SelectSellNum
    {
        /// <summary>
        /// Modal that picks how many of a held item to sell, with a slider, minus and plus buttons
        /// and a running gold total, and raises onShowConfirm when the choice is made.
        /// </summary>
        [SerializeField]
        GameObject _manager;
        [SerializeField]
        UISprite _from;
        [SerializeField]
        UISprite _to;
        [SerializeField]
        UIWidget _fromObj;  // 装備箱かアイテムボックス等のObj
        [SerializeField]
        UILabel _currentNumLabel;
        [SerializeField]
        UISlider _slider;
        [SerializeField]
        UIButton _minusButton;
        [SerializeField]
        UIButton _plusButton;
        [SerializeField]
        UILabel _goldLabel;
        [SerializeField]
        UIButton _cancelButton;
        [SerializeField]
        UIButton _maxButton;
        [SerializeField]
        UIButton _yesButton;
        [SerializeField]
        UISprite _spBackground;

        /// <summary>
        /// Selected quantity; the sellNum setter keeps it in 1 to _hasCount, and the slider handler
        /// also writes it.
        /// </summary>
        int _currentNum;
        /// <summary>
        /// Upper limit of the quantity; the hasCount setter also gives the slider one step per
        /// unit.
        /// </summary>
        int _hasCount;

        GUI_TownB_ItemInfoViewS _item;  // 表示物
        BackNotifier _backNotifier;

        /// <summary>
        /// 決定ボタンが押された時
        /// </summary>
        Action _onShowConfirm = () => {};
        /// <summary>
        /// Raised by the yes button, or by setSellItem at once when no quantity has to be chosen.
        /// </summary>
        public event Action onShowConfirm
        {
            add { _onShowConfirm += value; }
            remove { _onShowConfirm -= value; }
        }

        /// <summary>
        /// Set by setSellItem and later read by sellProc, which casts it by _type.
        /// </summary>
        object _obj;    // アイテム系実体,所持アイテムのデータ
        Share.ITEM_TYPE _type;   // アイテム系データのタイプ
        /// <summary>
        /// Per-unit price; total and the gold label multiply it by the chosen quantity.
        /// </summary>
        int _unitGold;     // 1個あたりの売却ゴールド
        string _name;   // 名前
        bool _isRare;   // レア

        /// <summary>
        /// Background colour captured in init; hide and the main list's onHide handler put it back.
        /// </summary>
        Color _disabledSpBackgroundColor;

        //==============================================
        //Properties
        //==============================================
        public object obj
        {
            get { return _obj; }
            private set { _obj = value; }
        }

        public Share.ITEM_TYPE type
        {
            get { return _type; }
            private set { _type = value; }
        }

        public int sellNum
        {
            get
            {
                return _currentNum;
            }
            private set
            {
                // The lower clamp comes first, so with _hasCount 0 a value of 1 is then lowered to
                // 0.
                if(value < 1) value = 1;
                if(_hasCount < value) value = _hasCount;

                _currentNum = value;
                
                // 数がひとつではないなら計算
                if(1 < _hasCount)
                {
                    // Maps the quantity onto the 0 to 1 slider; e.g. 3 of 5 gives (3 - 1) / (5 -
                    // 1) = 0.5. It is skipped for a single item so that no division by zero
                    // occurs.
                    _slider.value = (float)(_currentNum - 1) / (float)(_hasCount - 1);
                    _slider.ForceUpdate();
                }
                updateLabel();
            }
        }

        public int hasCount
        {
            get { return _hasCount; }
            set
            {
                _hasCount = value;
                _slider.numberOfSteps = _hasCount;
            }
        }

        public int sellGold
        {
            get { return _unitGold; }
            private set { _unitGold = value; }
        }

        public int total
        {
            // Gold for the current choice; e.g. a unit price of 150 and a quantity of 4 give 600.
            get { return sellGold * sellNum; }
        }

        public string name
        {
            get { return _name; }
            private set { _name = value; }
        }

        public bool isRare
        {
            get { return _isRare; }
            private set { _isRare = value; }
        }

        public Color disabledSpBackgroundColor
        {
            get { return _disabledSpBackgroundColor; }
            private set { _disabledSpBackgroundColor = value; }
        }
        
        public Color spBackgroundColor
        {
            set
            {
                _spBackground.color = value;
            }
        }

        public int depth
        {
            get 
            {
                return _manager.GetComponent<UIPanel>().depth; 
            }
            set
            {
                _manager.GetComponent<UIPanel>().depth = value;
            }
        }
        
        
        //==============================================
        //Evts
        //==============================================
        /// <summary>
        /// アイテムをセットして開始
        /// </summary>
        /// <param name="obj"></param>
        public void setSellItem(object obj, int count)
        {
            this._obj = obj;
            // Set before the type-specific setup so the slider steps are ready; the crystal setup
            // then forces it to 1.
            this.hasCount = count;
            
            Share.WeaponParameterInformation weaponParam = obj as Share.WeaponParameterInformation;
            if (weaponParam != null)
            {
                _type = Share.ITEM_TYPE.WEAPON;
                // Only the setup matching the object's runtime type runs, and it fills the price,
                // name, rarity and preview.
                setSellItem(weaponParam, count);
            }
            
            Share.CrystalParameterInformation crystalParam = obj as Share.CrystalParameterInformation;
            if (crystalParam != null)
            {
                _type = Share.ITEM_TYPE.CRYSTAL;
                setSellItem(crystalParam);
            }
            
            ItemMaterialParameterInformation materialParam = obj as ItemMaterialParameterInformation;
            if (materialParam != null)
            {
                // For materials the type is taken from the item itself, so weapon materials and
                // evolution materials stay apart for sellProc and the confirmation text.
                _type = materialParam.itemType;
                setSellItem(materialParam, count);
            }
            // Setting the quantity after the type-specific setup makes updateLabel use the new
            // unit price.
            sellNum = 1;
			
            // 1個だけか結晶なら枚数ダイアログを出さない
            if(hasCount == 1 || crystalParam != null)
            {	
                // With nothing to choose, the confirmation opens directly and this dialog is never
                // shown.
                _onShowConfirm();
            }
            else
            {
                show();
            }
        }

        public void show(bool b = true)
        {
            _manager.SetActive(b);
            if(b)
            {
                // Each show pushes a back handler and each hide of a shown dialog pops one, so a
                // single item or a crystal, which skips the dialog, pops nothing.
                BackObserver.config.Push(_backNotifier);
            }
            else
            {
                BackObserver.config.Pop();
            }
        }

        public void hide()
        {
            // Only an active dialog calls show(false), so each Pop matches a Push.
            if(_manager.activeSelf)
                show(false);
            // The background returns to the init colour whether or not the dialog was visible.
            _spBackground.color = disabledSpBackgroundColor;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void init()
        {
            // Captures the inspector colour before anything changes it, as the colour to return
            // to.
            disabledSpBackgroundColor = _spBackground.color;
            Utils.DestroyAllChildren(_fromObj);
            // Clears the host widget and adds a copy of the _to object under it, then takes its
            // item view for the preview.
            _item = NGUITools.AddChild(_fromObj.gameObject, _to.gameObject).transform
                .findComponentInChildren<GUI_TownB_ItemInfoViewS>(false);
            _item.name = _to.name;
            
            // Outside play mode only the preview is built; the button and slider handlers are
            // wired only while the game runs.
            if(!Application.isPlaying)
                return;
            UIEventListener.Get(_minusButton.gameObject).onClick += delegate (GameObject button){
                sellNum--;
            };
            UIEventListener.Get(_plusButton.gameObject).onClick += delegate (GameObject button){
                sellNum++;
            };
            UIEventListener.Get(_cancelButton.gameObject).onClick += delegate (GameObject button){
                hide();
            };
            UIEventListener.Get(_maxButton.gameObject).onClick += delegate (GameObject button){
                hide();
            };
            _slider.onChange.Add(new EventDelegate(delegate()
                                                   {
                float rate = UIProgressBar.current.value;
                // Inverse of the sellNum mapping, rounded to the nearest unit; e.g. with 5 held, a
                // rate of 0.3 gives round(1.2) + 1 = 2.
                _currentNum = (int)Mathf.Round((_hasCount - 1) * rate) + 1;
                updateLabel();
            }));
            UIEventListener.Get(_yesButton.gameObject).onClick += delegate (GameObject button){
                // Darkens the dialog's background while the confirmation sits above it.
                spBackgroundColor = new Color32(0, 0, 0, (byte)1);
                _onShowConfirm();
            };
            // The handler pushed in show: a back press plays the close sound and hides the dialog.
            _backNotifier = new BackNotifier(delegate() {
                ShareAction.instance.GameAction(Share.ACTION.CLOSE, null);
                hide();
            }, false, 0.5f);
        }

        /// <summary>
        /// 武器をセットして表示
        /// </summary>
        /// <param name="weaponParam"></param>
        private void setSellItem(Share.WeaponParameterInformation weaponParam, int count)
        {
            // 合計売却ゴールド
            _unitGold = ShareShop.Instance.GetGoldSellItem(weaponParam);
            
            // ステータス表示
            _item.setWeapon(weaponParam, weaponParam.SuccessGrade, count, true);
            
            
            _name = weaponParam.Name;
            // Counts as rare when the rarity kind value is 2 or higher, which adds a warning line
            // to the confirmation.
            _isRare =  2 <= (int)weaponParam.rareKind;
        }
        /// <summary>
        /// 結晶をセットして表示
        /// </summary>
        /// <param name="crystalParam"></param>
        private void setSellItem(Share.CrystalParameterInformation crystalParam)
        {
            _unitGold = ShareShop.Instance.GetGoldSellItem(crystalParam);
            
            _item.setCrystal(crystalParam, true);
            
            // 結晶は枚数選択がないので、個数は1で固定
            hasCount = 1;

            Share.GuardianInformation guardianInfo = ShareDefenseDB.Instance.GetGuardianInfoByNo(crystalParam.guardianId);
            // The name is built from the guardian's name and the crystal's level value.
            _name = string.Format("{0}の結晶（Lv{1}）", guardianInfo.Name, crystalParam.NoPlant);
            _isRare = false;
        }
        /// <summary>
        /// 素材系をセットして表示
        /// </summary>
        /// <param name="itemMaterialParam"></param>
        private void setSellItem(Share.ItemMaterialParameterInformation itemMaterialParam, int count)
        {
            // 合計売却ゴールド
            _unitGold= ShareShop.Instance.GetGoldSellItem(itemMaterialParam);
            
            // 枠がなくなったので　countは引数でもらう
            _item.setItemMaterial(itemMaterialParam, count, true);
            
            _name = itemMaterialParam.name;
            // Same rarity rule as for weapons: a rarity value of 2 or higher.
            _isRare = 2 <= (int)itemMaterialParam.rarity;
        }

        private void updateLabel()
        {
            _currentNumLabel.text = string.Format("{0} / {1}", _currentNum, _hasCount);
            // The format adds thousands separators and prints 0 for zero; e.g. 12345 becomes
            // "12,345".
            _goldLabel.text = string.Format("{0:#,###0}", sellGold * _currentNum);
        }
    }

    [Serializable]
    class ConfirmSell
    {
        /// <summary>
        /// Final sale confirmation: it shows the item preview and a message with the gold, name and
        /// count, and its yes button is wired by the list screen.
        /// </summary>
        [SerializeField]
        GameObject _manager;
        [SerializeField]
        UISprite _from;
        [SerializeField]
        UISprite _to;
        [SerializeField]
        UIWidget _fromObj;  // アイテム情報
        [SerializeField]
        UILabel _messageLabel;
        [SerializeField]
        UIButton _closeButton;
        [SerializeField]
        UIButton _noButton;
        [SerializeField]
        UIButton _yesButton;
        [SerializeField]
        UISprite _spBackground;
        
        GUI_TownB_ItemInfoViewS _item;  // 表示物
        BackNotifier _backNotifier;
        /// <summary>
        /// Starts as an empty lambda so hide can invoke it without a null check.
        /// </summary>
        Action _onHide = () => {};

        /// <summary>
        /// Background colour captured in init; hide and the gold-limit alert's closeAct put it
        /// back.
        /// </summary>
        Color _activeSpBackgroundColor;
        //==============================================
        //Events
        //==============================================
        public event Action onHide
        {
            add { _onHide += value; }
            remove { _onHide -= value; }
        }

        //==============================================
        //Properties
        //==============================================
        public UIButton yesButton
        {
            get { return _yesButton; }
        }

        public UISprite spBackground
        {
            get { return _spBackground; }
        }

        public Color activeSpBackgroundColor
        {
            get { return _activeSpBackgroundColor; }
            private set { _activeSpBackgroundColor = value; }
        }

        public Color spBackgroundColor
        {
            set { _spBackground.color = value; }
        }

        public int depth
        {
            get
            {
                return _manager.GetComponent<UIPanel>().depth;
            }
            set
            {
                _manager.GetComponent<UIPanel>().depth = value;
            }
        }
        
        //==============================================
        //Evts
        //==============================================
        /// <summary>
        //  売却確認
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="count"></param>
        /// <param name="name"></param>	
        /// <param name="type"></param>
        public void show(object obj, int sellValue, int count, int has, string name, bool isRare, Share.ITEM_TYPE type)
        {
            _manager.gameObject.SetActive(true);
            
            StringBuilder str = new StringBuilder();

            str.AppendFormat("{0:#,###0}ゴールドで\n", sellValue);
            // The count is the quantity being sold, while has, the held count, is passed to the
            // preview.
            str.AppendFormat("{0} {1}個を売却します。\n", name, count);
            string typeName = string.Empty;
            // Both material types use the same preview call and differ only in the type name used
            // by the rarity warning.
            switch(type)
            {
            case Share.ITEM_TYPE.WEAPON:
                Share.WeaponParameterInformation weaponParam = obj as Share.WeaponParameterInformation;
                _item.setWeapon(weaponParam, weaponParam.SuccessGrade, has, true);
                typeName = "武具";
                break;
            case Share.ITEM_TYPE.CRYSTAL:
                Share.CrystalParameterInformation crystalParam = obj as Share.CrystalParameterInformation;
                _item.setCrystal(crystalParam, true);
                typeName = "結晶";
                break;
            case Share.ITEM_TYPE.WEAPON_MATERIAL:
                Share.ItemMaterialParameterInformation materialParam = obj as Share.ItemMaterialParameterInformation;
                _item.setItemMaterial(materialParam, has, true);
                typeName = "武具素材";
                break;
            case Share.ITEM_TYPE.EVOLUTION_MATERIAL:
                materialParam = obj as Share.ItemMaterialParameterInformation;
                _item.setItemMaterial(materialParam, has, true);
                typeName = "進化素材";
                break;
            }
            // レアアイテムのときにメッセージ追加
            if(isRare)
            {
                // The warning names the kind of item and goes before the closing question.
                str.AppendFormat("★３以上のレア{0}ですが\n", typeName);
            }
            str.Append("本当によろしいですか？");
            _messageLabel.text = str.ToString();
            
            // Every show pushes a back handler, and hide pops one.
            BackObserver.config.Push(_backNotifier);
        }

        public void hide()
        {
            // Pops without checking the active state, so a call to hide must follow a show.
            BackObserver.config.Pop();
            _manager.gameObject.SetActive(false);
            _spBackground.color = activeSpBackgroundColor;
            // Raised last, after the dialog is hidden and its background colour restored.
            _onHide();
        }

        public void init()
        {
            // The inspector colour becomes the colour that hide and the list screen's closeAct
            // return to.
            activeSpBackgroundColor = _spBackground.color;
            Utils.DestroyAllChildren(_fromObj);
            
            _item = NGUITools.AddChild(_fromObj.gameObject, _to.gameObject).transform
                .findComponentInChildren<GUI_TownB_ItemInfoViewS>(false);
            _item.name = _to.name;
            
  
            // Outside play mode only the preview is built; the close and no buttons are wired only
            // while the game runs.
            if(!Application.isPlaying)
                return;
            UIEventListener.Get(_closeButton.gameObject).onClick += delegate (GameObject button){
                hide();
            };
            UIEventListener.Get(_noButton.gameObject).onClick += delegate (GameObject button){
                hide();
            };


            // A back press plays the close sound and hides, like the close and no buttons.
            _backNotifier = new BackNotifier(delegate() {
                ShareAction.instance.GameAction(Share.ACTION.CLOSE, null);
                hide();
            }, false, 0.5f);
        }
    }
}
