/*
 * Renders one row of a received-items list. setItemInfo branches on the item kind, looks up master
 * data, and sets the row's name, icon (or the unit sub-view for troops), rarity badge and count.
 * Layout properties let a parent size the rows consistently: paddingWidth stretches the count
 * label, iconSizeY sets the icon height, ActualLayoutWidth totals the widths and anchor offsets,
 * and updateWidth applies that total. setEmpty blanks a row by hiding the unit view, icon, rarity
 * and count.
 */
using UnityEngine;
using System;

using Share;
using evrovel;

/// <summary>
/// アイテム取得アラートリストアイテム
/// </summary>
public class GUI_TownB_AlertGetItemListItem : MonoBehaviour {
    
    #region - SerializeField -

    [SerializeField]
    private UIWidget widget;

    [SerializeField]
    private Troops troops;

    /// <summary>
    /// アイコン
    /// </summary>
    [SerializeField]
    private UISprite sprIcon;

    [SerializeField]
    private UILabel lbLevel;

    [SerializeField]
    private UISprite iconRarity;

    [SerializeField]
    private UILabel lbItemName;

    [SerializeField]
    private UILabel lbNum;

    #endregion

    #region - Public -

    /// <summary>
    /// アイテム名ラベルの長さを取得します。
    /// </summary>
    public float itemNameWidth {
        get {
            // Uses the label's rendered size rather than its assigned width, so a parent can
            // measure the text before choosing widths.
            return lbItemName.ActualSize.x;
        }
    }
    /// <summary>
    /// 個数ラベルの長さを取得します。
    /// </summary>
    public float ItemNumWidth {
        get {
            return lbNum.ActualSize.x;
        }
    }

    /// <summary>
    /// Write-only. It sets the item-name label's width, which ActualLayoutWidth then adds in.
    /// </summary>
    public int setNumDefault {
        set {
            lbItemName.width = value;
        } 
    }

    public int paddingWidth {
        get { return iconLimitPadding; }
        set {
            // Sets the count label's right anchor to its left anchor plus value, so the label
            // spans value pixels. For example, left 10 and value 40 give right 50.
            var baseLimit = lbNum.leftAnchor.absolute;
            lbNum.rightAnchor.absolute = baseLimit + value;

            // The value is stored so ActualLayoutWidth can count it.
            this.iconLimitPadding = value;
        }
    }
    /// <summary>
    /// Stays 0 until paddingWidth is assigned.
    /// </summary>
    private int iconLimitPadding;

    /// <summary>
    /// The icon's height; GUI_TownB_GetItem gives every row the tallest one.
    /// </summary>
    public int iconSizeY {
        get { return sprIcon.height; }
        set { sprIcon.height = value; }
    }

    /// <summary>
    /// 全ての描画分のX座標を取得します。
    /// </summary>
    public int ActualLayoutWidth {
        get {
            // Example: widget width 300, left anchor 10, right anchor -10 (negated to +10), name
            // width 200, padding 40, count left anchor 5, plus 4 gives 569.
            var layoutWidth = 0;
            // 項目のベースの幅
            layoutWidth += this.widget.width;
            // 項目内で行うアンカーの指定値を取得(左) - 項目の左からのオフセット
            layoutWidth += this.widget.leftAnchor.absolute;
            // 項目内で行うアンカーの指定値を取得(右) - ベースの幅から項目の境界線との
            layoutWidth += ( this.widget.rightAnchor.absolute * -1 );

            // アイテム名の幅
            layoutWidth += this.lbItemName.width;

            // アイコンずらされる分
            layoutWidth += iconLimitPadding;

            // 個数ラベルのアンカーの指定値を取得(左)
            layoutWidth += this.lbNum.leftAnchor.absolute;

            layoutWidth += 4; // 設定値を下回っているのがあったので

            return layoutWidth;
        }
    }

    #endregion

    #region - Function -

    /// <summary>
    /// アイテム情報がセットされます。
    /// </summary>
    /// <param name="itemInfo"></param>
    public void setItemInfo( ReceivedItemInformation itemInfo ) {
        // If the kind matches no case, the name stays empty and the icon and rarity keep whatever
        // the row showed before.
        String itemName = string.Empty;

        switch( itemInfo.Kind ) {
            case RECEIVED_ITEM_TYPE.TROOPS :
                // Troop rows use the unit sub-view instead of sprIcon, so only the name comes from
                // this lookup.
                TroopsInformation troopsInfo = ShareTroopsDB.Instance.GetTroopsInfoByNo( itemInfo.ItemNo );
                itemName = troopsInfo.Detail.Name;
                setTroops( troopsInfo );
                break;

            case RECEIVED_ITEM_TYPE.TICKET :
                TicketInformation ticketInfo = ShareItemDB.Instance.GetTicketInfoByNo( itemInfo.ItemNo );
                itemName = ticketInfo.Name;
                setTicket( ticketInfo );
                break;

            case RECEIVED_ITEM_TYPE.WEAPON :
                WeaponParameterInformation weaponParamInfo = ShareItemDB.Instance.GetWeaponParamInfoByNo( itemInfo.ItemNo );
                itemName = weaponParamInfo.weaponName;
                setWeapon( weaponParamInfo );
                break;

            case RECEIVED_ITEM_TYPE.CRYSTAL :
                GuardianInformation guardianInfo = ShareDefenseDB.Instance.GetGuardianInfoByNo( itemInfo.ItemNo );
                // Crystals get a composed name and pass TotalItemCnt to setCrystal, which shows it
                // as the level.
                itemName = String.Format( "{0}の結晶", guardianInfo.guardianName );
                setCrystal( guardianInfo, itemInfo.TotalItemCnt );
                break;

            case RECEIVED_ITEM_TYPE.WEAPON_MATERIAL :
                ItemMaterialParameterInformation weaponMatiInfo = ShareItemDB.Instance.GetWeaponMaterialInfoByNo( itemInfo.ItemNo );
                itemName = weaponMatiInfo.name;
                setWeaponMaterial( weaponMatiInfo );
                break;

            case RECEIVED_ITEM_TYPE.EVOLUTION_MATERIAL :
                ItemMaterialParameterInformation evoMatiInfo = ShareItemDB.Instance.GetEvolutionMaterialInfoByNo( itemInfo.ItemNo );
                itemName = evoMatiInfo.name;
                setEvolutionMaterial( evoMatiInfo );
                break;

            case RECEIVED_ITEM_TYPE.JEWEL : 
                itemName = "聖霊石";
                setJewel();
                break;

            case RECEIVED_ITEM_TYPE.GOLD : 
                itemName = "ゴールド";
                setGold();
                break;

            case RECEIVED_ITEM_TYPE.FRIEND_POINT :
				itemName = "フレンドポイント";
                setFriendPoint();
				break;
        }

        lbItemName.text = itemName;
        // The count label is reactivated because setEmpty hides it.
        lbNum.gameObject.SetActive( true );
        // For example, 12345 renders as "× 12,345" and 0 as "× 0".
        lbNum.text = String.Format( "× {0:#,###0}", itemInfo.ItemCnt );

        // Resizes the icon to its sprite's native size. A height set through iconSizeY before this
        // call is therefore replaced, so the parent must apply it afterwards.
        this.sprIcon.MakePixelPerfect();
    }

    public void updateWidth() {
        // Reads the UIWidget on this GameObject, not the serialized widget field that
        // ActualLayoutWidth measures.
        var thisWidget = this.GetComponent<UIWidget>();
        thisWidget.width = ActualLayoutWidth;
    }

    /// <summary>
    /// 確認ダイアログ無いのアイテムリスト内の情報を空にします。
    /// </summary>
    public void setEmpty() {
        // Leaves lbLevel and lbItemName unchanged, so those keep whatever values the row held
        // before.
        troops.hide();
        sprIcon.gameObject.SetActive( false );
        iconRarity.gameObject.SetActive( false );
        lbNum.gameObject.SetActive( false );
    }

    /// <summary>
    /// チケットをセットします。
    /// </summary>
    public void setTicket( TicketInformation ticketInfo ) {
        troops.hide();
        sprIcon.gameObject.SetActive( true );
        sprIcon.spriteName = GUI_SpriteName.Instance.GetTicketIcon( ticketInfo.IconNo );
        // The level label is shown only by setCrystal; every other sprIcon kind hides it here.
        lbLevel.gameObject.SetActive( false );

        setRarity( ticketInfo.Rarity );
    }

    /// <summary>
    /// ユニットをセットします。
    /// </summary>
    private void setTroops( TroopsInformation troopsInfo ) {
        troops.show();
        // The unit sub-view draws its own icon, so the plain icon is hidden.
        sprIcon.gameObject.SetActive( false );

        troops.set( troopsInfo );
        setRarity( troopsInfo.PLVMaster.Rarity );
    }

    /// <summary>
    /// ガーディアンの結晶をセットします。
    /// </summary>
    private void setCrystal( GuardianInformation guardianInfo, int level ) {
        troops.hide();
        sprIcon.gameObject.SetActive( true );
        sprIcon.spriteName = GUI_SpriteName.Instance.GetCrystalIcon( guardianInfo.ElementType );
        lbLevel.gameObject.SetActive( true );
        // For example, a level of 5 displays as "Lv5".
        lbLevel.text = "Lv" + level;

        setRarity( guardianInfo.Rarity );
    }

    /// <summary>
    /// 武器をセットします。
    /// </summary>
    private void setWeapon( WeaponParameterInformation weaponParamInfo ) {
        troops.hide();
        sprIcon.gameObject.SetActive( true );
        sprIcon.spriteName = GUI_SpriteName.Instance.GetWeaponIcon( weaponParamInfo.SlotType, weaponParamInfo.weaponElement );
        lbLevel.gameObject.SetActive( false );

        setRarity( weaponParamInfo.Rarity );
    }

    /// <summary>
    /// 武器素材をセットします。
    /// </summary>
    private void setWeaponMaterial( ItemMaterialParameterInformation materiInfo ) {
        troops.hide();
        sprIcon.gameObject.SetActive( true );
        sprIcon.spriteName = GUI_SpriteName.Instance.GetWeaponMaterialIcon( materiInfo.MaterialNo );
        lbLevel.gameObject.SetActive( false );

        setRarity( materiInfo.rarity );
    }

    /// <summary>
    /// 進化素材をセットします。
    /// </summary>
    private void setEvolutionMaterial( ItemMaterialParameterInformation materiInfo ) {
        troops.hide();
        sprIcon.gameObject.SetActive( true );
        sprIcon.spriteName = GUI_SpriteName.Instance.GetEvolutionMaterialIcon( materiInfo.MaterialNo );
        lbLevel.gameObject.SetActive( false );

        setRarity( materiInfo.rarity );
    }

    /// <summary>
    /// 聖霊石
    /// </summary>
    private void setJewel() {
        troops.hide();
        sprIcon.gameObject.SetActive( true );
        // Jewel, gold and friend points use fixed sprite names and hide the rarity badge, because
        // they carry no rarity data.
        sprIcon.spriteName = "LoginReward_02";
        lbLevel.gameObject.SetActive( false );
        iconRarity.gameObject.SetActive( false );
    }

    /// <summary>
    /// ゴールド
    /// </summary>
    private void setGold() {
        troops.hide();
        sprIcon.gameObject.SetActive( true );
        sprIcon.spriteName = "DropItem_Gold_01";
        lbLevel.gameObject.SetActive( false );
        iconRarity.gameObject.SetActive( false );
    }

    /// <summary>
	/// フレンドポイント
	/// </summary>
	private void setFriendPoint() {
		troops.hide();
        sprIcon.gameObject.SetActive( true );
        sprIcon.spriteName = "LoginReward_01";
        lbLevel.gameObject.SetActive( false );
        iconRarity.gameObject.SetActive( false );
	}
    /// <summary>
    /// レアリティをセットします。
    /// </summary>
    /// <param name="rarity"></param>
    private void setRarity( RARITY rarity ) {
        // The badge is reactivated here because setEmpty and the currency setters hide it.
        iconRarity.gameObject.SetActive( true );
        iconRarity.spriteName = GUI_SpriteName.Instance.GetUnitRarityNumber( rarity );
    }

    /// <summary>
    /// 個数をセットします。
    /// </summary>
    /// <param name="num"></param>
    /// <param name="thousandsSepFlg"></param>
    private void setNum( int num, bool thousandsSepFlg = true ) {
        // Reactivates the count label, which setEmpty hides.
        lbNum.gameObject.SetActive( true );
        // For example, 1234567 gives "×1,234,567" with the separator and "×1234567" without it.
        // Neither form has the space that setItemInfo uses.
        if( thousandsSepFlg ) {
            lbNum.text = "×" + num.ToString( "#,###0" );
        } else {
            lbNum.text = "×" + num.ToString();
        }
    }

    #endregion

    #region - Class -

    /// <summary>
    /// ユニット情報
    /// </summary>
    [System.Serializable]
    class Troops {
        [SerializeField]
        private UISprite root;

        /// <summary>
        /// アイコン
        /// </summary>
        [SerializeField]
        private UISprite sprIcon;

        /// <summary>
        /// 攻撃タイプ
        /// </summary>
        [SerializeField]
        private UISprite sprAttackType;

        /// <summary>
        /// 属性
        /// </summary>
        [SerializeField]
        private UISprite sprElementType;


        /// <summary>
        /// Draws the troop icon by TroopsID, plus its attack-type and element sprites, all from the
        /// same master record.
        /// </summary>
        public void set( TroopsInformation troopsInfo ) {
            var spriteName = GUI_SpriteName.Instance;
            this.sprIcon.setTroopsIcon( troopsInfo.PLVMaster.TroopsID );

            this.sprAttackType.spriteName = spriteName.GetAttackType( troopsInfo.PLVMaster.AttackType );
            this.sprElementType.spriteName = spriteName.GetElementType( troopsInfo.PLVMaster.ElementType );
        }

        public void show( bool isShow = true ) {
            // Toggles only the root sprite's GameObject, which is expected to contain the other
            // three sprites.
            this.root.gameObject.SetActive( isShow );
        }

        public void hide() {
            show( false );
        }
    }

    #endregion
}
