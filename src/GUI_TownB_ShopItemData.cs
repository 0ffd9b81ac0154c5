/*
 * Fills one shop list row from a shop item record and greys out rows the player cannot buy. Each
 * setter (`setJewelData`, `setStaminaData`, `setVsMedalData`, `setExpansionStoreFrameData`) first
 * stores the item and sets `shopType`. Setting `shopType` picks the category sprite and, through
 * `updatePriceIcon`, the price icon, which reads the stored item. So the item must be stored
 * before the type is set. Each setter then works out whether the purchase would exceed a holding
 * cap or cannot be paid for, and passes those flags to `updateCanSelect`. `updateCanSelect` tints
 * the widgets and exposes the flags through the read-only `isMaxOver`, `isNoJewel` and
 * `isNoTicketEvery` properties.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using evrovel.unity;

//! ショップアイテムのデータ.
//!
//! ショップデータ構造体の項目を画面上に表示する.
public class GUI_TownB_ShopItemData : MonoBehaviour
{
	[SerializeField]
	UISprite mSpriteShopCategoryTop = null; //!< カテゴライズイメージ.

	[SerializeField]
	UILabel mLabelUpperLeft1 = null; //!< 商品名.

	[SerializeField]
	UILabel mLabelUpperLeft2 = null; //!< 商品説明.

	[SerializeField]
	UILabel mLabelUpperLeftStoreFrame = null; //!< 拡張価格説明.

	[SerializeField]
	UILabel mLabelLowerRight = null; //!< 価格.

	[SerializeField]
	UISprite mSpriteLowerRightPrice = null; //!< 価格アイコン.

	[SerializeField]
	UIWidget mWidgetUpperRight = null; //!< 右上ウィジェット.

    [SerializeField]
    UISprite mSpriteUpperRight;

    [SerializeField]
    UILabel mBonusFontEx;

    [SerializeField]
    UnityEngine.GameObject mBonus;

    [SerializeField]
    UILabel mLabelDiemondCost;

    [SerializeField]
    UISprite mSpriteBonusBg;
    
    /// <summary>
    /// Colour used in `setExpansionStoreFrameData` to wrap the "current/max" holding text.
    /// </summary>
    [SerializeField]
    Color32	mNumberColor = new Color32(0x50,0x40,0x20, 0xFF);	//!< 数値表示色

    Share.SHOP_TYPE mShopType;	//!< ショップの種類.

    public int _depth;
   
	public Share.SHOP_TYPE shopType { //!< ショップの種類.
		get { return mShopType; } 
		// Types not covered by the switch get an empty sprite name. The category sprite is chosen
		// before `updatePriceIcon` runs, and the store-frame label is shown only for expansion
		// items.
		set {
			mShopType = value;
			string cateSpriteName = string.Empty;
			switch (mShopType) {
			case Share.SHOP_TYPE.JEWEL:
				cateSpriteName = "Shop_Jewel_02";
				break;
			case Share.SHOP_TYPE.STAMINA:
				cateSpriteName = "Shop_Population_02";
				break;
			case Share.SHOP_TYPE.VS_MEDAL:
				cateSpriteName = "Shop_VSMedal_02";
				break;
			case Share.SHOP_TYPE.EXPANSION_STORE_FRAME:
				cateSpriteName = "Shop_TroopsSlot_02";
				break;
			}
			mSpriteShopCategoryTop.spriteName = cateSpriteName;
			updatePriceIcon();
			mLabelUpperLeftStoreFrame.gameObject.SetActive (mShopType == Share.SHOP_TYPE.EXPANSION_STORE_FRAME);
		}
	}

	/// <summary>
	/// Reads and writes the depth of this object's own `UISprite`; the setter keeps the whole row's
	/// layering intact.
	/// </summary>
	public int depth {
		get { return GetComponent<UISprite> ().depth; }
		set {
			// Every child sprite is shifted by the same delta as this sprite, so their relative
			// order is kept. For example, moving from 10 to 15 turns a child at 12 into 17.
			UISprite mySprite = GetComponent<UISprite> ();
			int srcDepth = mySprite.depth;
			mySprite.depth = value;
			
			UISprite[] sprites = GetComponentsInChildren<UISprite> (true);
			foreach (UISprite sp in sprites) {
				// `GetComponentsInChildren` also returns this object's own sprite, which has
				// already been set, so it is skipped to avoid shifting it twice.
				if (sp == mySprite) {
					continue;
				}
				sp.depth += (value - srcDepth);
			}
		}
	}

	Share.ShopItemData mShopItemData = null;	//!< ショップの商品データ.

	public Share.ShopItemData shopItemData { //!< ショップの商品データ.
		get { return mShopItemData; } 
		private set { mShopItemData = value; }
	}

	bool mIsMaxOver = false; //!< 所持上限を超える.

	//! 所持上限を超える.
	public bool isMaxOver { 
		get { return mIsMaxOver; } 
		private set { mIsMaxOver = value; }
	}

	bool mIsNoJewel = false; //!< 宝石が足りない.

	//! 宝石が足りない.
	public bool isNoJewel { 
		get { return mIsNoJewel; } 
		private set { mIsNoJewel = value; }
	}

	bool mIsNoTicketEvery = false; //!< チケットが足りない.

	public bool isNoTicketEvery { 
		get { return mIsNoTicketEvery; } 
		private set { mIsNoTicketEvery = value; }
	}

    public bool _isUpperRightActive {
        get {
            return mSpriteUpperRight.gameObject.activeSelf;
        }
        // Showing the upper-right sprite moves the upper-right widget's top anchor to -24, hiding
        // it moves the anchor to -54. The bottom anchor stays 52 below the top, at -76 or -106.
        set {
            mSpriteUpperRight.gameObject.SetActive(value);

            int offset;

            if (value)
                offset = -24;
            else
                offset = -54;

            mWidgetUpperRight.topAnchor.absolute = offset;
            mWidgetUpperRight.bottomAnchor.absolute = mWidgetUpperRight.topAnchor.absolute - 52;
        }
    }

    //! ジュエル情報を反映させる.
    public void setJewelData(Share.ShopItemData sid)
    {
        // The item is stored first because `updatePriceIcon`, reached through the `shopType`
        // setter, reads it. For jewels it returns early and hides the price icon.
        shopItemData = sid;

        this.shopType = Share.SHOP_TYPE.JEWEL;

        var spd = SharePlayerDB.Instance.GetPlayerData();
        // The row counts as over the cap when the purchase would push held jewels past 999999. For
        // example, 999990 held plus 20 bought gives 1000010, which is over. Jewel rows never set
        // the "can't pay" flag.
        bool isMax = 999999 < spd.jewel + sid.v;

        updateCanSelect(isMax, false);

        Share.ShopJewelItemData sjid = sid as Share.ShopJewelItemData;
        string amountMonnery = sid.cost;
        string amountFree;
        // With no bonus the amount is drawn in white (`FFFFFF`) and the upper-right badge is
        // hidden. Otherwise the bonus record supplies the colour, the badge text and an optional
        // bonus sentence.
        if (sjid == null || sjid.addValue == 0)
        {
            amountFree = "FFFFFF";
            _isUpperRightActive = false;
        }
        else
        {
            amountFree = sjid.dirColor;
            mBonusFontEx.text = sjid.dirSentence;

            _isUpperRightActive = true;

            if (string.IsNullOrEmpty(sjid.bonusSentence))
            {
                mBonus.SetActive(false);
            }
            else
            {
                mBonus.SetActive(true);

                string szTextUI = sjid.bonusSentence;
                // The bonus sentence is used as a format string whose `{0}` is filled with
                // `addValue`.
                mLabelDiemondCost.text = string.Format(szTextUI, sjid.addValue);

                // 改行の存在で背景の大きさが違うよ
                int iValueCount = szTextUI.Split('\n').Length;
                Vector3 vNewScale = mSpriteBonusBg.transform.localScale;

                // A sentence with two or more lines keeps the background at full scale. A
                // single-line sentence halves its height.
                if (1 < iValueCount)
                {
                    vNewScale.x = 1f;
                    vNewScale.y = 1f;
                    vNewScale.z = 1f;

                    mSpriteBonusBg.leftAnchor.absolute = -14;
                    mSpriteBonusBg.rightAnchor.absolute = 18;
                }
                else
                {
                    vNewScale.y = 0.5f;
                }

                mSpriteBonusBg.transform.localScale = vNewScale;

                mSpriteBonusBg.leftAnchor.absolute = -15;
                mSpriteBonusBg.rightAnchor.absolute = 17;
            }
        }
        // NGUI colour markup: the amount is drawn in `amountFree` and `[-]` ends the colour.
        mLabelUpperLeft1.text = string.Format("[{0}]×{1}[-]", amountFree, amountMonnery);

        string explain = sid.name;

        if (string.IsNullOrEmpty(explain))
        {
            explain = "聖霊石　" + sid.cost + "個";
        }
        
        mLabelUpperLeft2.text = explain;

        mLabelLowerRight.text = "￥" + sid.buyValue;
    }

	//! スタミナ情報を反映させる.
	public void setStaminaData(Share.ShopItemData sid, int currentStaminaNum, int maxStaminaNum) {
		_isUpperRightActive = false;
		
		shopItemData = sid;
		shopType = Share.SHOP_TYPE.STAMINA;

		int jewel;
		int pureStamina;
		ShareShop.Instance.StaminaRateToJewel(sid.v, out jewel, out pureStamina);
		// Only `pureStamina` is taken from the conversion call; the jewel price compared and shown
		// is the item's own `buyValue`.
		jewel = sid.buyValue;

		// A pack that yields no stamina also counts as over the cap. Otherwise current plus gained
		// stamina must not exceed `maxStaminaNum`: with a maximum of 100, 90 held plus 20 gained
		// is over.
		bool isMax = ((pureStamina == 0) || (maxStaminaNum < currentStaminaNum + pureStamina));
		// `itemId` 0 means the item is priced in jewels. Any other id is a ticket number, and the
		// row is short when fewer of that ticket are held than `num`.
		if (shopItemData.itemId == 0) {
			Share.SharePlayerData _spd = SharePlayerDB.Instance.GetPlayerData();

			updateCanSelect(isMax, (_spd.jewel < jewel));
		} else {
			Share.ItemStoreData item = ShareItemDB.Instance.GetTicketStoreByTicketNo (shopItemData.itemId);
			updateCanSelect(isMax, false, (item.Count < shopItemData.num));
		}
		mLabelUpperLeft1.text = sid.cost + "%";

		string explain = sid.name;
		
		if (string.IsNullOrEmpty(explain)) {
			explain = "スタミナ";
		}
		// The `#,###0` format groups thousands, so 12345 displays as 12,345.
		explain = explain + "　+" + pureStamina.ToString("#,###0");
		
		mLabelUpperLeft2.text = explain;

		if (shopItemData.itemId == 0){
			mLabelLowerRight.text = "×" + jewel.ToString("#,###0") + "個";
		} else {
			mLabelLowerRight.text = "×" + shopItemData.num + "枚";
		}
	}

	//! VSメダル情報を反映させる.
	public void setVsMedalData(Share.ShopItemData sid) {
		_isUpperRightActive = false;
		
		shopItemData = sid;
		shopType = Share.SHOP_TYPE.VS_MEDAL;

		Share.SharePlayerData _spd = SharePlayerDB.Instance.GetPlayerData();
		// VS medals are capped at 999 held, so 990 plus 10 is over the cap.
		bool isMax = 999 < _spd.VsMedal + sid.v;

		if (shopItemData.itemId == 0) {
			updateCanSelect(isMax, (_spd.jewel < sid.buyValue));
		} else {
			Share.ItemStoreData item = ShareItemDB.Instance.GetTicketStoreByTicketNo (shopItemData.itemId);
			updateCanSelect(isMax, false, (item.Count < shopItemData.num));
		}
		mLabelUpperLeft1.text = "×" + sid.cost;
		
		string explain = sid.name;
		
		if (string.IsNullOrEmpty(explain)) {
			explain = "VSメダル　" + sid.cost + "枚";
		}
		
		mLabelUpperLeft2.text = explain;

		// The price label mirrors the check above: a jewel count when `itemId` is 0, otherwise the
		// number of tickets.
		if (shopItemData.itemId == 0) {
			mLabelLowerRight.text = "×" + sid.buyValue + "個";
		} else {
			mLabelLowerRight.text = "×" + shopItemData.num + "枚";
		}
	}

    //! 拡張スロットフレームの表示更新.
    //!
    //! @param  ssfd    ショップ商品で保持している内容.
    //! @param  current 現在の所持数.
    //! @param  max     最大所持数.
    public void setExpansionStoreFrameData(Share.ShopStoreFrameData ssfd, int current, int max)
    {
        _isUpperRightActive = false;

        // Stored before `shopType` is set so that the price icon is chosen from this item's
        // `itemId`.
        shopItemData = ssfd;
        shopType = Share.SHOP_TYPE.EXPANSION_STORE_FRAME;

        var spd = SharePlayerDB.Instance.GetPlayerData();
        var cost = spd.jewel < ssfd.buyValue;
        var isOver = false;
        var frameType = "";
        // The row is over the cap when the current maximum plus the slots added would exceed that
        // category's capacity limit. A frame type outside these three cases leaves it selectable
        // and the category text empty.
        switch (ssfd.frameType)
        {
            case Share.ShopStoreFrameData.FRAME_TYPE.TROOPS:
                isOver = ShareTroopsDB.Instance.maxTroopsFrame < (max + ssfd.v);
                frameType = "武将";
                break;

            case Share.ShopStoreFrameData.FRAME_TYPE.ITEM:
                isOver = ShareItemDB.Instance.itemBoxFrameNum < (max + ssfd.v);
                frameType = "アイテム";
                break;

            case Share.ShopStoreFrameData.FRAME_TYPE.GUARDIAN:
                isOver = ShareDefenseDB.Instance.StoreNumMax < (max + ssfd.v);
                frameType = "ガーディアン";
                break;
        }

        updateCanSelect(isOver, cost);
        
        string explain = ssfd.name;
        if (string.IsNullOrEmpty(explain))
        {
            explain = frameType + " 所持枠 +" + ssfd.cost;
        }
        mLabelUpperLeft2.text = explain;
        mLabelUpperLeft1.text = "＋" + ssfd.cost;
        mLabelLowerRight.text = "×" + ssfd.buyValue + "個";

        string labelText = "";
        labelText = "現在の" + frameType + "所持数：";

        var sb = new StringBuilder();
        sb.Append(labelText);

        // A current count above the maximum is shown in red inside the number colour.
        if (current <= max)
        {
            sb.AppendFormat("{0}/{1}", current, max);
        }
        else
        {
            sb.AppendFormat("[FF0000]{0}[-]/{1}", current, max);
        }
        mLabelUpperLeftStoreFrame.text = Utils.UILabelColorText(mNumberColor) + sb.ToString() + "[-]";
    }

    //! 商品が購入が可能であるかと、価格の情報をセットする.
    void updateCanSelect(bool isMax, bool cost, bool enough=false) {
        isMaxOver = isMax;
        isNoJewel = cost;
		isNoTicketEvery = enough;
		Color tintColor = Color.white;
		// Any one of the three flags greys the whole row.
		if (isMax || cost || enough) {
			tintColor = Color.gray;
		}

        // Besides the labelled fields, the tint is applied to the row's own sprite, the category
        // sprite's parent and the sprites that the description and price icon anchor.
        UISprite topSprite = GetComponent<UISprite>();
        topSprite.color = tintColor;

        mSpriteShopCategoryTop.color = tintColor;
        mSpriteShopCategoryTop.transform.parent.GetComponent<UISprite>().color = tintColor; 

        mLabelUpperLeft1.color = tintColor;
        mLabelUpperLeft2.color = tintColor;
        mLabelUpperLeft2.dependentAnchor.GetComponent<UISprite>().color = tintColor;
        mSpriteLowerRightPrice.color = tintColor;
        mSpriteLowerRightPrice.dependentAnchor.GetComponent<UISprite>().color = tintColor;
        mLabelLowerRight.color = tintColor;
        UIWidget[] uiWidgets = mSpriteUpperRight.GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget uiwidget in uiWidgets) {
            uiwidget.color = tintColor;
        }

        // The red overrides run after the grey tint so that they win. Exceeding the cap reddens
        // the name and description, and lacking jewels or tickets reddens the price.
        if (isMax) {
            mLabelUpperLeft1.color = Color.red;
            mLabelUpperLeft2.color = Color.red;
        }
        if (cost || enough) {
            mLabelLowerRight.color = Color.red;
        }
    }

	//! 価格アイコンを修正する.
	void updatePriceIcon() {
		// Jewel rows are bought with real money, so they show no icon. Other rows show a jewel
		// icon when `itemId` is 0 and otherwise that ticket's icon.
		if (mShopType == Share.SHOP_TYPE.JEWEL) {
			mSpriteLowerRightPrice.gameObject.SetActive(false);
			return;
		}
		mSpriteLowerRightPrice.gameObject.SetActive(true);
		if (mShopItemData != null && mShopItemData.itemId == 0) {
			mSpriteLowerRightPrice.spriteName = "Jewel_01";
		} else {
			Share.TicketInformation info = ShareItemDB.Instance.GetTicketInfoByNo(mShopItemData.itemId);
			mSpriteLowerRightPrice.spriteName = GUI_SpriteName.Instance.GetTicketIcon(info.IconNo);
		}
		UISpriteData atlasInfo = mSpriteLowerRightPrice.GetAtlasSprite();
		// The icon stays pinned to its right anchor and is resized to the atlas sprite including
		// padding. Its height is halved around the centre and rounded up: a 40x40 sprite with
		// 2-pixel side padding gives a width of 44, top +20 and bottom -20.
		int scaleX = atlasInfo.width + atlasInfo.paddingLeft + atlasInfo.paddingRight;
		int scaleY = Mathf.CeilToInt((atlasInfo.height + atlasInfo.paddingBottom + atlasInfo.paddingTop) * 0.5f);

		UIWidget width= mSpriteLowerRightPrice.GetComponent<UIWidget>();
		width.leftAnchor.absolute = width.rightAnchor.absolute - scaleX;
		width.bottomAnchor.absolute = -scaleY;
		width.topAnchor.absolute = scaleY;
	}
}
