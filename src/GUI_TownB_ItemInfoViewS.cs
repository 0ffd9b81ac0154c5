/*
 * Displays a single item cell and fills item lists by category. GUI_TownB_ItemInfoViewS shows one
 * weapon, crystal, material, ticket or recipe as a frame, icon, rarity strip, name, count label
 * and new badge. Each setter records uid and item type, fills labels, and sends the count through
 * setStoreNum, which shows or hides and clamps it. GUI_TownB_ItemListView loads four category
 * arrays from ShareItemDB and builds a tab header with their counts. Its updateUi picks an array
 * by funcType and fills the views of a ring scroll view from an offset index through setData.
 * GUI_TownB_ItemListViewWithTicket adds tickets as a fifth tab, and loadFromDB must run before any
 * list is shown.
 */
using UnityEngine;
using System.Linq;
using Share;

#region GUI_TownB_ItemInfoViewS
/// <summary>
/// 城B View
/// 図鑑や素材表示に利用する基礎ベースのView。
/// 枠、レア度、アイコンを表示。
/// </summary>
public class GUI_TownB_ItemInfoViewS: MonoBehaviour {
    /// <summary>色に関する設定。</summary>
    #region Col
    [System.Serializable]
    public class Col
    {
        /// <summary>
        /// These fields are private without SerializeField, so Unity does not serialize them and
        /// the colors stay white and gray whatever the inspector shows.
        /// </summary>
        Color ____Enable = Color.white;
        Color ____Disable = Color.gray;
        public Color Enable { get { return ____Enable; } }
        public Color Disable { get { return ____Disable; } }
    }
    #endregion Col

    #region variables
    [SerializeField]
    UISprite _frame;

    [SerializeField]
    UISprite _Icon;

    [SerializeField]
    UILabel _lvLabel;

    [SerializeField]
    UISprite _rarity;

    [SerializeField]
    UILabel _position;

    [SerializeField]
    UILabel _labelForNum;

    [SerializeField]
    UILabel _storeTitle;

    [SerializeField]
    UISprite _new;

    [SerializeField]
    Col _colors;

    /// <summary>
    /// Backing fields for the public properties below; uid, itemType and grade are only written by
    /// the setters of this class.
    /// </summary>
    bool ___isUsing;
    int ___mStoreNum;
    ITEM_TYPE ___m_itemType;
    int ___m_uid;
    SUCCESS_GRADE ___m_grade;
    #endregion variables

    #region propaty
    /// <summary>色の設定を取得。</summary>
    public Col Colors { get { return this._colors; } }

    /// <summary>アイテムタイプ。</summary>
    public ITEM_TYPE itemType {get{return this.___m_itemType; } private set{this.___m_itemType = value; } }

    /// <summary>アイテムのUid。</summary>
    public int uid { get { return this.___m_uid; } private set { this.___m_uid = value; } }

    /// <summary>武具の成功度。</summary>
    public SUCCESS_GRADE grade { get { return this.___m_grade; } private set { this.___m_grade = value; } }

    /// <summary>使用中。</summary>
    public bool isUsing
    {
        get
        {
            return this.___isUsing;
        }
        set
        {
            // True tints every part with Enable (white) and false with Disable (gray).
            this.___isUsing = value;
            Color color;
            if( this.___isUsing ) { color = this.Colors.Enable; }
            else { color = this.Colors.Disable; }
            // The parent background is tinted only when it has a UISprite; this.transform.parent
            // must not be null.
            UISprite backImage = transform.parent.GetComponent<UISprite>();
            if( backImage != null )
            {
                backImage.color = color;
            }
            this._frame.color = color;
            this._Icon.color = color;
            this._lvLabel.color = color;
            this._rarity.color = color;
            // Requires the count label's parent to carry a UILabel; the same parent is the object
            // shown or hidden by setStoreNum.
            this._labelForNum.transform.parent.GetComponent<UILabel>().color = color;
            this._position.color = color;
            this._labelForNum.color = color;
        }
    }
    /// <summary>所持数。99を超える値は99で固定。</summary>
    public int _storeNum { get { return this.___mStoreNum; } set { this.___mStoreNum = setStoreNum( value ); } }
    #endregion propaty

    #region method
    #region setter
    /// <summary>武具を設定。</summary>
    public void setWeapon( Share.WeaponParameterInformation info, SUCCESS_GRADE grade, int num, bool isNew = true )
    {
        // Weapons use weaponNo as uid, and grade is only recorded here, not displayed.
        uid = info.weaponNo;
        this.grade = grade;
        this._position.text = info.weaponName;
        _storeNum = num;
        setRarity( info.Rarity );
        setItemType( ITEM_TYPE.WEAPON );
        setIcon( GUI_SpriteName.Instance.GetWeaponIcon( info.SlotType, info.weaponElement ) );
        // Set after _storeNum because setStoreNum hides the badge for any count of zero or more;
        // the badge needs both isNew and the DB's new flag.
        this._new.gameObject.SetActive( isNew && ShareFlagDB.Instance.IsNewWeapon( uid ) );
    }

    /// <summary>結晶を設定（ＧＵＩに返す用）。</summary>
    public void setCrystal( ShareBattleResult.GetCrystal data )
    {
        Share.GuardianInformation info = data.guardianInformation;
        uid = info.id;
        // Crystals are named after their guardian with "の結晶" appended, and use the guardian id as
        // uid.
        this._position.text = info.Name + "の結晶";
        _storeNum = data.length;
        // This overload writes "Lv:" with a colon while the other crystal setters write "Lv"
        // directly before the number.
        this._lvLabel.text = "Lv:" + data.level;
        setItemType( ITEM_TYPE.CRYSTAL );
        setRarity( info.Rarity );
        setIcon( GUI_SpriteName.Instance.GetCrystalIcon( info.ElementType ) );
        this._new.gameObject.SetActive( false );
    }
    /// <summary>結晶を設定（携帯ＤＢから検索）。</summary>
    public void setCrystal( CrystalParameterInformation data, bool is_store_num = true )
    {
        Share.GuardianInformation info = data.DefenseGuardianInfo;
        uid = info.id;
        this._position.text = info.Name + "の結晶";
        // True shows a count of 1; false calls setStoreNum(-1) directly, which hides the count
        // label but leaves _storeNum holding its previous value.
        if( is_store_num ) {
            this._storeNum = 1;
        } else {
            setStoreNum( -1 );
        }
        // The level shown is data.NoPlant.
        this._lvLabel.text = "Lv" + data.NoPlant;
        setItemType( ITEM_TYPE.CRYSTAL );
        setRarity( info.Rarity );
        setIcon( GUI_SpriteName.Instance.GetCrystalIcon( info.ElementType ) );
        // The new flag is looked up by crystalUid, not by the guardian id stored in uid.
        this._new.gameObject.SetActive( ShareFlagDB.Instance.IsNewCrystal( data.crystalUid ) );
    }
    /// <summary>結晶を設定。</summary>
    /// <param name="crystalNo">結晶番号。</param>
    /// <param name="level">結晶のレベル。</param>
    /// <param name="num">結晶の数。</param>
    public void setCrystal( int crystalNo, int level, int num )
    {
        // The crystal number is resolved to its guardian through ShareDefenseDB, which supplies
        // name, rarity and element.
        GuardianInformation info = ShareDefenseDB.Instance.GetGuardianInfoByNo( crystalNo );
        uid = info.id;
        this._position.text = info.Name + "の結晶";
        _storeNum = num;
        this._lvLabel.text = "Lv" + level;
        setItemType( ITEM_TYPE.CRYSTAL );
        setRarity( info.Rarity );
        setIcon( GUI_SpriteName.Instance.GetCrystalIcon(info.ElementType) );
        this._new.gameObject.SetActive( false );
    }

    /// <summary>素材を設定。</summary>
    public void setItemMaterial( ItemMaterialParameterInformation data, int num, bool is_new=true )
    {
        uid = data.materialNo;
        this._position.text = data.name;
        _storeNum = num;
        setItemType( data.type );
        setRarity( data.rarity );
        // The type picks both the icon set and the new-flag lookup; any type other than
        // WEAPON_MATERIAL is treated as an evolution material.
        if( data.type == ITEM_TYPE.WEAPON_MATERIAL ) {
            setIcon( GUI_SpriteName.Instance.GetWeaponMaterialIcon(data.materialNo) );
            this._new.gameObject.SetActive( is_new && ShareFlagDB.Instance.IsNewWeaponMaterial( uid ) );
        } else {
            setIcon( GUI_SpriteName.Instance.GetEvolutionMaterialIcon(data.materialNo) );
            this._new.gameObject.SetActive( is_new && ShareFlagDB.Instance.IsNewEvolutionMaterial( uid ) );
        }
    }
    /// <summary>素材を設定。</summary>
    public void setItemMaterial( ItemMaterialParameterInformation data )
    {
        uid = data.materialNo;
        this._position.text = data.name;
        // -1 hides the count label through setStoreNum.
        _storeNum = (-1);
        _labelForNum.transform.parent.gameObject.SetActive( false );
        setItemType( data.type );
        setRarity( data.rarity );
        if( data.type == ITEM_TYPE.WEAPON_MATERIAL ) {
            setIcon ( GUI_SpriteName.Instance.GetWeaponMaterialIcon( data.materialNo ) );
        } else {
            setIcon( GUI_SpriteName.Instance.GetEvolutionMaterialIcon( data.materialNo ) );
        }
        this._new.gameObject.SetActive( false );
    }

    /// <summary>チケットを設定。</summary>
    public void setItemTicket( TicketInformation data, int num, bool new_on = true )
    {
        // Tickets use NoTicket as uid and IconNo for the icon, so tickets can share an icon.
        uid = data.NoTicket;
        this._position.text = data.Name;
        _storeNum = num;
        setItemType( ITEM_TYPE.TICKET );
        setRarity( data.Rarity );
        setIcon( GUI_SpriteName.Instance.GetTicketIcon( data.IconNo ) );
        this._new.gameObject.SetActive( new_on && ShareFlagDB.Instance.IsNewTicket( uid ) );
    }
    /// <summary>チケットを設定。</summary>
    public void setItemTicket( TicketInformation data )
    {
        uid = data.NoTicket;
        this._position.text = data.Name;
        _storeNum = -1;
        _labelForNum.transform.parent.gameObject.SetActive( false );
        setItemType( ITEM_TYPE.TICKET );
        setRarity( data.Rarity );
        setIcon( GUI_SpriteName.Instance.GetTicketIcon( data.IconNo ) );
        this._new.gameObject.SetActive( false );
    }

    /// <summary>錬成図を設定。</summary>
    public void setRecipe( WeaponRecipeParameterInformation data, bool new_on )
    {
        // Shown as a NORMAL-grade weapon with the count hidden, then the badge is overwritten by
        // new_on, replacing the weapon's own DB new flag.
        setWeapon(data.WeaponInfo, SUCCESS_GRADE.NORMAL, -1);
        this._new.gameObject.SetActive( new_on );
    }

    /// <summary>各オブジェクトのdepthを動かす。</summary>
    public void setDepth( int depth )
    {
        // Stacks the sprites from the frame up: depth 10 puts rarity and icon at 11 and the new
        // badge at 12; labels are not moved.
        _frame.depth = depth;
        _rarity.depth = _frame.depth + 1;
        _Icon.depth = _frame.depth + 1;
        _new.depth = _Icon.depth + 1;
    }
    /// <summary>各オブジェクトのdepthを引数の分足す。</summary>
    public void addDepth( int num )
    {
        // Works from the frame's current depth: frame 10 with num 5 gives frame 15, icon and
        // rarity 16, new badge 17.
        int depth = _frame.depth + num;
        this.setDepth( depth );
    }

    /// <summary>フォント関連も含めてdepthを動かす。</summary>
    public void addDepthWithFont( int num )
    {
        addDepth( num );
        // The name and count labels move by num from their own depths; the level, title and
        // rarity-independent labels stay put.
        _position.depth += num;
        _labelForNum.depth += num;
    }

    /// <summary>レアリティを設定する。</summary>
    public void setRarity( Share.RARITY num )
    {
        // The rarity sprite is a strip; the offset skips (int)num + 1 sprite widths, so width 20
        // and a rarity value of 2 give an offset of 60.
        int sprWidth = this._rarity.GetAtlasSprite().width;
        this._rarity.spriteOffsetX = sprWidth * ( (int)num + 1 );
    }
    /// <summary>アイテムタイプを設定する。</summary>
    public void setItemType( ITEM_TYPE type )
    {
        itemType = type;
        // The level label is shown only for crystals.
        this._lvLabel.gameObject.SetActive( itemType == ITEM_TYPE.CRYSTAL );
    }
    int setStoreNum( int num )
    {
        // A negative count hides the count label and is returned unchanged; above 99 it is
        // clamped, then shown as text with the new badge hidden, so callers set the badge
        // afterwards.
        if( num < 0 ) {
            this._labelForNum.transform.parent.gameObject.SetActive( false );
            return num;
        }
        else if( 99 < num ) {
            num = 99;
        }
        this._labelForNum.transform.parent.gameObject.SetActive( true );
        this._labelForNum.text = num.ToString();
        this._new.gameObject.SetActive( false );
        return num;
    }
    /// <summary>編集前の持ってる数いくつみたいなやつを指定。</summary>
    public void setStoreTitle( string name )
    {
        _storeTitle.text = name;
    }
    /// <summary>アイコン画像を設定する。</summary>
    void setIcon( string name ) {
        _Icon.spriteName = name;
        adjustIconSize();
    }
    /// <summary>アイコンのサイズ調整をする。</summary>
    void adjustIconSize()
    {
        UISpriteData data = this._Icon.GetAtlasSprite();
        UIWidget widget = _Icon.GetComponent<UIWidget>();
        // Sizes the widget to the atlas sprite plus padding: width 30 with paddings 2 and 2 gives
        // a left anchor of -34, and height 20 with paddings 1 and 1 gives 22.
        widget.leftAnchor.absolute = -( data.width + data.paddingLeft + data.paddingRight );
        widget.height = data.height + data.paddingBottom + data.paddingTop;
    }
    #endregion setter
    #endregion method
}
#endregion GUI_TownB_ItemInfoViewS

#region GUI_TownB_ItemListView
public class GUI_TownB_ItemListView : IGUI_TownB_ItemListView {
    /// <summary>
    /// One name and item count per tab, in the order updateUi numbers funcType.
    /// </summary>
    protected evrovel.Pair <string,int> [] ___m_headerDatas;
    /// <summary>武具を持ってるリスト。</summary>
    protected evrovel.Pair<Share.WeaponParameterInformation,Share.ItemStoreData> [] ___m_WeaponStorePairs;
    /// <summary>結晶を持ってるリスト。</summary>
    protected evrovel.Pair<Share.CrystalParameterInformation,Share.ItemStoreData> [] ___m_CrystalStorePairs;
    /// <summary>武具素材リスト。</summary>
    protected evrovel.Pair<Share.ItemMaterialParameterInformation,Share.ItemStoreData> [] ___m_WpnMaterialStorePairs;
    /// <summary>進化素材リスト。</summary>
    protected evrovel.Pair<Share.ItemMaterialParameterInformation,Share.ItemStoreData> [] ___m_EvoMaterialStorePairs;
    /// <summary>
    /// Array last shown by updateUi, exposed through cachedObjects so other code can map a cell
    /// index to its pair.
    /// </summary>
    object [] ___m_dataToMsgShow;


    public evrovel.Pair<string, int>[] tabs { get { return this.___m_headerDatas; } }
    /// <summary>
    /// Fixed cell size of 25 by 19 reported to the list.
    /// </summary>
    public float itemWidth { get { return 25f; } }
    public float itemHeight { get { return 19f; } }
    public object[] cachedObjects { get { return this.___m_dataToMsgShow; } protected set { this.___m_dataToMsgShow = value; } }
    public virtual void loadFromDB() {
        var db = ShareItemDB.Instance;
        this.___m_WeaponStorePairs = db.ConvertItemLimitedInFrame<Share.WeaponParameterInformation>(db.GetWeaponStorePairs());
        this.___m_CrystalStorePairs = db.ConvertItemLimitedInFrame<Share.CrystalParameterInformation>(db.GetCrystalStorePairs());
        this.___m_WpnMaterialStorePairs = db.ConvertItemLimitedInFrame<ItemMaterialParameterInformation>(db.GetWeaponMaterialStorePairs());
        this.___m_EvoMaterialStorePairs = db.ConvertItemLimitedInFrame<ItemMaterialParameterInformation>(db.GetEvolutionMaterialStorePairs());
        // Only crystals are re-sorted here: highest NoPlant first, then by str_Name.
        this.___m_CrystalStorePairs =
            this.___m_CrystalStorePairs
            .OrderByDescending( p => p.first.NoPlant )
            .ThenBy( p => p.first.str_Name )
            .ToArray();
        // Tab order weapons, crystals, weapon materials, evolution materials matches funcType 0 to
        // 3.
        this.___m_headerDatas = new evrovel.Pair<string, int>[]
        {
            evrovel.Pair.New<string,int>( "武具", this.___m_WeaponStorePairs.Length ),
            evrovel.Pair.New<string,int>( "結晶", this.___m_CrystalStorePairs.Length ),
            evrovel.Pair.New<string,int>( "武具素材", this.___m_WpnMaterialStorePairs.Length ),
            evrovel.Pair.New<string,int>( "進化素材", this.___m_EvoMaterialStorePairs.Length ),
        };
    }
    /// <summary>
    /// Drops the loaded arrays; cachedObjects keeps the last array shown.
    /// </summary>
    public virtual void unload() {
        this.___m_headerDatas               = null;
        this.___m_WeaponStorePairs          = null;
        this.___m_CrystalStorePairs         = null;
        this.___m_WpnMaterialStorePairs     = null;
        this.___m_EvoMaterialStorePairs     = null;
    }

    public void showList( int funcType, kgRingScrollView crView ) {
        int offsetIndex;
        GUI_TownB_ItemSimpleView[] viewArr;
        // The ring scroll view supplies the data index of its first usable widget and the widgets
        // in display order.
        crView.getAvailableWidget( out offsetIndex, out viewArr );
        this.updateUi( funcType, offsetIndex, viewArr );
    }
    public virtual void updateUi( int funcType, int offsetIndex, GUI_TownB_ItemSimpleView[] viewArr ) {
        // Any funcType other than 0 to 3 changes nothing, including cachedObjects.
        if( funcType == 0 )
        {
            // 武具のリストのデータを設定→更新
            this.___m_dataToMsgShow = this.___m_WeaponStorePairs;
            // Weapons pass grade and count from the store data; crystals ignore it, and materials
            // pass _itemHaveNum.
            this.setData( offsetIndex, viewArr, this.___m_WeaponStorePairs, ( z, data, inf ) => { z.setWeapon( data, inf.Grade, inf.Count ); } );
        }
        else if( funcType == 1 )
        {
            // 結晶のリストのデータを設定→更新
            this.___m_dataToMsgShow = this.___m_CrystalStorePairs;
            this.setData( offsetIndex, viewArr, this.___m_CrystalStorePairs, ( z, data, inf ) => { z.setCrystal( data ); } );
        }
        else if( funcType == 2 )
        {
            // 武具素材のリストのデータを設定→更新
            this.___m_dataToMsgShow = this.___m_WpnMaterialStorePairs;
            this.setData( offsetIndex, viewArr, this.___m_WpnMaterialStorePairs, ( z, data, inf ) => { z.setItemMaterial( data, inf._itemHaveNum ); } );
        }
        else if( funcType == 3 )
        {
            // 進化素材のリストのデータを設定→更新
            this.___m_dataToMsgShow = this.___m_EvoMaterialStorePairs;
            this.setData( offsetIndex, viewArr, this.___m_EvoMaterialStorePairs, ( z, data, inf ) => { z.setItemMaterial( data, inf._itemHaveNum ); } );
        }
    }
    /// <summary>
    /// The funcType parameter receives offsetIndex from updateUi and is used as the data index of
    /// the first view.
    /// </summary>
    protected void setData<T>( int funcType, GUI_TownB_ItemSimpleView[] viewArr, evrovel.Pair<T,Share.ItemStoreData> [] dataArr, System.Action<GUI_TownB_ItemSimpleView,T,Share.ItemStoreData> setFunc )
    {
        
        for( int i = 0, iEnd = viewArr.Length; i < iEnd; i++ )
        {
            int ii = funcType + i;
            // Stops at the first index out of range, so later views keep old content: offset 8,
            // four views and ten items fill views 0 and 1 with items 8 and 9.
            if( ii < 0 || dataArr.Length <= ii ) { break; }
            T data = dataArr[ ii ].first;
            ItemStoreData idata = dataArr[ ii ].second;
            setFunc( viewArr[ i ], data, idata );
        }
    }
}
#endregion GUI_TownB_ItemListView

#region GUI_TownB_ItemListViewWithTicket
public class GUI_TownB_ItemListViewWithTicket : GUI_TownB_ItemListView {
    evrovel.Pair<Share.TicketInformation, Share.ItemStoreData> [] ___m_TicketStorePairs;

    /// <summary>
    /// チケットも含めて読み込みます。
    /// </summary>
    public override void loadFromDB()
    {
        base.loadFromDB();
        var db = ShareItemDB.Instance;
        // Tickets go through the same frame conversion as the other categories, then are sorted by
        // NoTicket and then IconNo.
        this.___m_TicketStorePairs = db.ConvertItemLimitedInFrame<Share.TicketInformation>(db.GetTicketStorePairs());
        this.___m_TicketStorePairs = this.___m_TicketStorePairs.OrderBy( p => p.first.NoTicket ).ThenBy( p => p.first.IconNo ).ToArray();
        // Rebuilds the header with all five tabs, so the ticket tab sits at funcType 4.
        this.___m_headerDatas = new evrovel.Pair<string, int> []
        {
            evrovel.Pair.New<string,int>( "武具", this.___m_WeaponStorePairs.Length ),
            evrovel.Pair.New<string,int>( "結晶", this.___m_CrystalStorePairs.Length ),
            evrovel.Pair.New<string,int>( "武具素材", this.___m_WpnMaterialStorePairs.Length ),
            evrovel.Pair.New<string,int>( "進化素材", this.___m_EvoMaterialStorePairs.Length ),
            evrovel.Pair.New<string,int>( "チケット", this.___m_TicketStorePairs.Length ),
        };
    }
    public override void unload()
    {
        base.unload();
        ___m_TicketStorePairs = null;
    }
    public override void updateUi(int funcType, int offsetIndex, GUI_TownB_ItemSimpleView[] viewArr)
    {
        if( funcType == 4 ) {
            // Goes through the cachedObjects setter because the backing field is private to the
            // base class.
            this.cachedObjects = this.___m_TicketStorePairs;
            this.setData( offsetIndex, viewArr, this.___m_TicketStorePairs, ( z, data, inf ) => { z.setItemTicket( data, inf._itemHaveNum ); } );
        }
        else {
        // 親クラスの機能を動かしたい場合はこちらで。
            base.updateUi( funcType, offsetIndex, viewArr );
        }
    }
}
#endregion GUI_TownB_ItemListViewWithTicket
