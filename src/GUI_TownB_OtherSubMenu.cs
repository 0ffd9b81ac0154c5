/*
 * Builds a submenu: setMenu takes an ordered list of otherMenu values, switches on the matching
 * child items of the mCategory grid, switches off the rest and repositions the grid. The data
 * button's colors, label and click behavior all depend on m_IsRegisted_BRIDGE. OnEnable reloads
 * that flag from SharePlayerDB before updateBtDataMoveView recolors and relabels the button. Awake
 * caches the button's original state colors before any recoloring, so the unregistered look can be
 * restored later. Awake also registers the click handler, once.
 */
using System.Linq;
using UnityEngine;
using System.Text.RegularExpressions;
using evrovel.unity;

/// <summary>
/// 宿屋のサブメニュー：その他.
/// </summary>
public class GUI_TownB_OtherSubMenu : GUI_TownB_SubMenu
{
	/// <summary>
	/// メニュー種別.
	/// </summary>
	public enum otherMenu
	{
		/// <summary>
		/// Each value's integer is used as an index into mMenuItemList, so both lists must keep the
		/// same order and length.
		/// </summary>
		None,			//!< なし
		Message,		//!< メッセージ
		JewelCheck,		//!< ジュエルねんきん
		Agreement,		//!< 約款
		News,			//!< お知らせ
		Inquiry,		//!< お問い合わせ
		Credit,	    	//!< クレジット
		Campaign,		//!< キャンペーン
		Help,	    	//!< ヘルプ
		Copyright,		//!< 著作権表記
		Option,			//!< オプション
		DataMove,		//!< データ引き継ぎ
		Recommend,		//!< おすすめ
	}
	
	/// <summary>
	/// メニューアイテムのリスト.
	/// </summary>
	public string[] mMenuItemList =
	{
		"None",
		"Message",
		"JewelCheck",
		"Agreement",
		"News",
		"Inquiry",
		"Credit",
		"Campaign",
		"Help",
		"Copyright",
		"Option",
		"DataMove",
        "Recommend"
	};
	
	/// <summary>
	/// カテゴリツリーのインターフェース.
	/// </summary>
	[SerializeField]
	UIGrid mCategory = null;

	/// <summary>
	/// Data button whose colors and label switch between two states; Awake reads its four state
	/// colors as the palette that updateBtDataMoveView applies.
	/// </summary>
	[SerializeField] UIButton m_bt_データ;
    [SerializeField] GUI_TownB_DataMoveConfirm GUI_TownB_DataMoveConfirm;

	[SerializeField] UISprite mEvtIcon;

	[SerializeField] GUI_TownB_ContentEventCount mEventCount;


    /// <summary>
    /// Label found under m_bt_データ in Awake and rewritten by updateBtDataMoveView.
    /// </summary>
    UILabel m_lb_データ;
    /// <summary>
    /// Registration result from SharePlayerDB, refreshed on each OnEnable; the click handler reads
    /// it at click time, so it holds the value from the most recent enable.
    /// </summary>
    bool m_IsRegisted_BRIDGE;
    Color m_textcolor;
    Color m_textcolor_BRIDGE;
    Color m_border_color;
    Color m_border_color_BRIDGE;

	/// <summary>
	/// イベント数.
	/// </summary>
	public int eventCount
	{
		// Reads and writes go straight through to mEventCount; no local copy is kept.
		get { return mEventCount.value; }
		set { mEventCount.value = value; }
	}

	/// <summary>
	/// 初期化時に呼び出す.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

        // The four state colors are taken before updateBtDataMoveView overwrites defaultColor,
        // hover and disabledColor, so the originals stay available when the flag is false.
        m_textcolor = m_bt_データ.defaultColor;
        m_textcolor_BRIDGE = m_bt_データ.pressed;
        m_border_color = m_bt_データ.hover;
        m_border_color_BRIDGE = m_bt_データ.disabledColor;


        m_lb_データ = m_bt_データ.findComponentInChildren<UILabel>(false);
		// Handler registration happens here in Awake, so the click delegate is added once per
		// component.
		observeEvt();
	}
			
	protected override void OnEnable()
	{
		base.OnEnable();

        // Registration is reread every time the menu is enabled, then the data button is restyled
        // and the grid repositioned for the current state.
        m_IsRegisted_BRIDGE = SharePlayerDB.Instance.IsRegisted_BRIDGE();


        updateBtDataMoveView();
		mCategory.Reposition();
	}
		
	/// <summary>
	/// カテゴリメニューの設定をします。
	/// </summary>
	/// <param name="_menus">Menus.</param>
    public void setMenu(otherMenu[] _menus)
	{
		//　現在の項目カテゴリの並び順を取得
		GUI_TownB_OtherMenuInfo[] items = mCategory.GetComponentsInChildren<GUI_TownB_OtherMenuInfo>(true);

		// 表示する項目だけ、アクティブにさせる.
		for(int i = 0; i < _menus.Length; i++) {
			// Picks the first item whose GameObject name contains a regex match for the menu's
			// name in mMenuItemList; Index records the position in _menus, e.g. Option at
			// _menus[9] in setDefaultMenu gets Index 9.
			GUI_TownB_OtherMenuInfo item
				= items.FirstOrDefault( a => Regex.IsMatch( a.name, mMenuItemList[(int)_menus[i]] ) );
			
			// Requested menus with no matching child item are skipped without error.
			if( item == null ) {
				continue;
			}
			
			item.gameObject.SetActive( true );
			item.Index = i;
		}
		
		
		// 表示しないメニューをアクティブにしていれば、非アクティブにさせる.
		for(int i = 0; i < items.Length; i++ ) {
			
			// Removes each run of optional digits followed by an underscore, so a name like
			// 03_Help becomes Help before the exact comparison below.
			const string pattern = "[0-9]*_";
			string replace = string.Empty;
			string item_name = Regex.Replace( items[i].name, pattern, replace );
			
			// None here means the item's stripped name matched no requested menu.
			otherMenu _low_menu = otherMenu.None;
			
			for(int j = 0; j < _menus.Length; j++) {
				if( mMenuItemList[(int)_menus[j]] == item_name ) {
					_low_menu = _menus[j];
					break;
				}
			}
			
			
			// Items whose stripped name equals no requested menu name are hidden, whatever the
			// first loop did.
			if( _low_menu == otherMenu.None ) {
				items[i].gameObject.SetActive( false );
			}
		}
		
		// The grid is laid out again after the set of active children changes.
		mCategory.Reposition();
	}

	public void setDefaultMenu()
	{
        // Requests every menu except None, in enum order.
        setMenu(new otherMenu[]{
				otherMenu.Message ,
                otherMenu.JewelCheck ,
				otherMenu.Agreement ,
				otherMenu.News ,
				otherMenu.Inquiry ,
				otherMenu.Credit ,
                otherMenu.Campaign,
				otherMenu.Help ,
				otherMenu.Copyright ,
				otherMenu.Option,
				otherMenu.DataMove,
				otherMenu.Recommend
		});
	}

	/// <summary>
	/// 非キャンペーン用のメニュー.
	/// </summary>
	public void setNonCampaignMenu()
	{
        // Same list as setDefaultMenu without Campaign, so the Campaign item is hidden.
        setMenu(new otherMenu[]{
				otherMenu.Message ,
				otherMenu.JewelCheck ,
                otherMenu.Agreement ,
                otherMenu.News ,
                otherMenu.Inquiry ,
                otherMenu.Credit ,
                otherMenu.Help ,
                otherMenu.Copyright ,
				otherMenu.Option,
				otherMenu.DataMove,
                otherMenu.Recommend
		});
	}


	/// <summary>
	/// Shows or hides the event icon; called with no argument it shows it.
	/// </summary>
	public void showEventMark(bool _show = true)
	{
		mEvtIcon.gameObject.SetActive(_show);
	}

	public void hideEventMark()
	{
		showEventMark(false);
	}

	private void updateBtDataMoveView()
	{
        // When registered, all three overwritten colors become the cached pressed color, so the
        // button keeps one color across states; otherwise the originals cached in Awake are put
        // back.
        m_bt_データ.defaultColor = m_IsRegisted_BRIDGE ? m_textcolor_BRIDGE : m_textcolor;
        m_bt_データ.hover = m_IsRegisted_BRIDGE ? m_textcolor_BRIDGE : m_border_color;
        m_bt_データ.disabledColor = m_IsRegisted_BRIDGE ? m_textcolor_BRIDGE : m_border_color_BRIDGE;

        // CacheColor is called after the new colors and the label color are set, so it reads the
        // updated values.
        m_bt_データ.UpdateColor(true);
        m_bt_データ.GetComponentInChildren<UILabel>().color = m_IsRegisted_BRIDGE ? m_textcolor_BRIDGE : m_textcolor;
        m_bt_データ.GetComponent<GUI_BasicButtonAnimation>().CacheColor();

        m_lb_データ.display_text =  (m_IsRegisted_BRIDGE) ?  "データ\nバックアップ済"  :  "データ\nバックアップ" ;
	}

	
	/// <summary>
	/// 入力イベントの登録.
	/// </summary>
	private void observeEvt()
	{
        UIEventListener.Get(m_bt_データ.gameObject).onClick += delegate (GameObject go)
		{
            // When already registered, only an alert is shown and the confirm dialog is not
            // opened.
            if (m_IsRegisted_BRIDGE)
            {
                var alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
                alert.mIsShowGold = false;
                alert.show("BRIDGEに登録済み", "BRIDGEに登録済みです。\nデータはバックアップされています。", null);

                return;
            }

            GUI_TownB_DataMoveConfirm.show(true);

		};
	}
}
