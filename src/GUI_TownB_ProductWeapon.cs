/*
 * Displays a weapon recipe and produces the weapon. show stores the recipe number, which loads the
 * recipe info, and opens this screen through the controller. showing then fills the product
 * preview, one view per required material with the held amount, and the gold cost. The produce
 * button checks materials and gold locally and either shows an alert or sends the production
 * request behind a communication overlay. On success a creation animation plays; afterwards the UI
 * is refreshed and the proxy notified, and if item storage is over its limit, the screen closes
 * with an alert.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using evrovel.unity;

/// <summary>
/// 武器生産.
/// </summary>
[GUI_TownB_ContentsAttribute("GUI/Contents/ProductWeapon")]
public class GUI_TownB_ProductWeapon : GUI_TownB_Contents
{
    /// <summary>
    /// Prefabs for the single product preview and for each material slot.
    /// </summary>
    [System.Serializable]
    public class Prefab
    {
        public GUI_TownB_ItemSimpleView itemSimpleView = null;
        public UISprite itemSimpleViewNoText = null;
    }

    /// <summary>
    /// receip holds the product preview; materials holds the generated material slots.
    /// </summary>
    [System.Serializable]
    public class ParentTransform
    {
        public Transform receip;			//!< 重なり無しのアイテム画像置き場.
        public Transform materials;		    //!< アイテム画像置き場.
    }
    public Prefab prefab;                   //!< プレハブ.
    public ParentTransform transrorm;       //!< 親トランスフォーム.
    
    [SerializeField]
    private UILabel moneyText;

    [SerializeField]
    private UIButton btProduce;

    [SerializeField]
    private int mMaterialMargin = 2;

    GUI_TownB_ItemSimpleView simpleView_;           //!< シンプル.
    GUI_TownB_ItemInfoViewS[] mItemInfoSimpleView;  //!< フル.
	/// <summary>
	/// Material infos from the last refresh, handed to the creation animation in showProduce.
	/// </summary>
	List<Share.ItemMaterialParameterInformation> recipeWeaponInformations;
	public int m_index;

    /// 製法ボタン..
    public UIButton button_produce { get { return btProduce; }}

    //開始.
    void Awake()
    {
        // Caches the label's normal color before refreshGoldText may turn it red, so it can switch
        // back.
        moneyTextColor = this.moneyText.color;

        //  シンプルビュー
        setupSimpleViews();
    }

    // Use this for initialization
    void Start()
    {
        //イベントの登録.
        observeEvt();
    }

    void OnEnable()
    {
        // Enabling moves the side player-data panel to y 0 showing gold; disabling restores its
        // position and hides the side panel.
        GUI_TownB_SidePlayerDataInfo guiPlayerData = _side.playerDataInfo;
        guiPlayerData.showItems(GUI_TownB_SidePlayerDataInfo.DataType.gold);
        _side.setY(guiPlayerData, 0f);
    }

    void OnDisable()
    {
        _side.restoreY(_side.playerDataInfo);
        _side.hide();
    }

    /// <summary>
    /// 表示時に呼び出す.
    /// </summary>
    protected override void showing()
    {
        // UI更新.
        refreshUI();
    }

    /// <summary>
    /// 表示情報の更新.
    /// </summary>
    void refreshUI()
    {
        // recipeInformation must already be set through recipeNo; the preview uses the NORMAL
        // grade and the amount held in the store pair.
        var weaponData = ShareItemDB.Instance.GetWeaponStorePairByNo(recipeInformation.ID, Share.SUCCESS_GRADE.NORMAL);
        simpleView_.setWeapon(weaponData.first, Share.SUCCESS_GRADE.NORMAL, weaponData.second.Amount, false);

        // 必要素材の情報を更新.
        refreshRequireMaterialsUI();

        //テキストの更新.
        refreshGoldText();
    }

    public int recipeNo
    {
        get
        {
            return m_index;
        }
        // Setting recipeNo also loads recipeInformation for that number; writing m_index directly
        // does not.
        private set
        {
            m_index = value;
            recipeInformation = ShareItemDB.Instance.GetWeaponRecipeInfoByNo(m_index);
        }
    }
 
    

    public void show(  int _recipeNo )
    {
        // A recipe still marked new is flagged as having had its detail shown.
        if (ShareFlagDB.Instance.IsNewRecipe(_recipeNo))
        {
            ShareFlagDB.Instance.SetShowDetailRecipe(_recipeNo);
        }

        // Sets the recipe, which loads recipeInformation, then opens this screen.
        recipeNo = _recipeNo;
		controller.Open<GUI_TownB_ProductWeapon>();
    }

    private Share.WeaponRecipeParameterInformation recipeInformation = null;
    Color moneyTextColor;
    /// <summary>
    /// 素材情報の更新.
    /// </summary>
    void refreshRequireMaterialsUI()
    {
        ShareItemDB itemDB = ShareItemDB.Instance;

        int[] materials = recipeInformation.NoItemMaterials;

        // Material numbers with no info are dropped, so the slot count can be lower than the
        // number of listed materials.
        var infos = materials.Select( i => itemDB.GetWeaponMaterialInfoByNo( i ) );
        var informations = infos.Where( i => i != null ).ToArray();
		// Counts how many slots so far use each material number, so a repeated material needs a
		// larger stock for each later slot.
		var dic = new Dictionary<int,int>();


        // 必要な素材の数でイメージを更新.
        setupItemSimpleViews(informations.Length);

		recipeWeaponInformations = new List<Share.ItemMaterialParameterInformation>();
        for (int i = 0; i < informations.Length; i++)
        {
            Share.ItemMaterialParameterInformation ingredient = informations[i];
            GUI_TownB_ItemInfoViewS simpleView = mItemInfoSimpleView[i];

            var store = itemDB.GetWeaponMaterialStorePairByNo(ingredient.MaterialNo);
            // A material with no store entry counts as 0 held.
            int holding = store == null ? 0 : store.second.Amount;

            simpleView.setItemMaterial(ingredient, holding, false);
			int number = 0;

			if( !dic.TryGetValue(materials[i], out number) ){
				number = dic[materials[i]] = 1;
			}
			else {
				number++;
				dic[materials[i]] = number;
			}
			// E.g. a recipe listing material 7 twice with 1 held: the first slot has number 1 and
			// is in use, the second has number 2 and is not.
			simpleView.isUsing = ( ( holding >= number ) );

			recipeWeaponInformations.Add( ingredient );
        }
    }

    /// <summary>
    /// ゴールドのUIを更新.
    /// </summary>
    void refreshGoldText()
    {
        var playerData = SharePlayerDB.Instance.GetPlayerData();
        // Without player data, gold is treated as 0, so any positive cost is shown in red.
        int gold = playerData != null ? playerData.gold : 0;
        Color _textColor = (gold >= recipeInformation.Gold) ? moneyTextColor : Color.red;

        // 表示情報の更新.
        moneyText.display_text = recipeInformation.Gold.ToString("#,###0");
        moneyText.color = _textColor;
    }
    /// <summary>
    /// イベントの登録..
    /// </summary>
    void observeEvt()
    {
        GUI_TownB_AlertWindowEx.Contents AlertWindow = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents;
        UIEventListener.Get(btProduce.gameObject).onClick += delegate(GameObject go) 
        {
            int alertType;
            // The local check decides the response: lacking materials or gold shows an alert with
            // a tap action, OK starts production, and any other code does nothing.
            Share.SERVER_BARRACKS_CODE code = ShareProduction.Instance.CheckWeaponProduction(recipeNo, out alertType);
            switch (code)
            {
                case Share.SERVER_BARRACKS_CODE.GEN_WEAPON_LACK_MATERIAL:
                    ShareAction.Instance.GameAction(Share.ACTION.TAP);
                    AlertWindow.alertBasicC.show("素材が足りません", "この武具の生産に必要な\n素材が不足しているため\n生産することができません。", null);
                    break;
                case Share.SERVER_BARRACKS_CODE.GEN_WEAPON_LACK_GOLD:
                    ShareAction.Instance.GameAction(Share.ACTION.TAP);
                    AlertWindow.alertBasicC.showLackGold("この武具の生産", "生産することができません。");
                    break;
            	case Share.SERVER_BARRACKS_CODE.OK:
                    produce();
                    break;
            }

        };
    }
    
    private void produce()
    {
        var communicate = Gui.SingletonBase<GUI_ServerCommunicate>.Instance;
        // The communication overlay stays up until the callback runs, on both success and failure.
        communicate.show = true;
        ShareProduction.Instance.ProduceWeaponAsync(recipeNo,
            (weaponInfo, grade,result_code, status) =>
			{
				communicate.show = false;

				// Either a non-OK production code or a non-OK server status counts as failure; the
				// production code and status go to the common error alert.
				if (result_code != Share.SERVER_BARRACKS_CODE.OK ||
					status != Share.SERVER_CODE.OK)
				{
					// 生産失敗
					ShareAction.Instance.GameAction(Share.ACTION.TAP);
					var alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
					alert.showServerCommonError((int)result_code, status);
					return;
				}
                showProduce(weaponInfo, grade);
            });
    }

    /// <summary>
    /// 演出での、作成した武器を表示.
    /// </summary>
    void showProduce(Share.WeaponParameterInformation _info ,Share.SUCCESS_GRADE _grade)
    {
        // Back input is disabled for the animation and only re-enabled in its completion callback.
        BackObserver.config.enabled = false;
        ShareAction.Instance.GameAction(Share.ACTION.START, "Weapon");
        controller.createAnimation.PlayWeaponCreate(
                recipeWeaponInformations.ToArray(), _info, _grade,
				() => {
					BackObserver.config.enabled = true;

					//表示情報の更新.
					refreshUI();

					Gui.SingletonBase<GUI_TownB_Proxy>.Instance.notifyProductWeaponComplete();

					// When storage is over its limit, the screen is closed and the item-data-over
					// alert is shown.
					if( ShareItemDB.Instance.IsStoreOverItemData() ) {
						controller.Close(false);
						var alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertItemDataOver;
						alert.showAlert( true );
					}
				});
    }

    /// <summary>
    /// レイアウトの設定.
    /// </summary>
    /// <param name="_param"></param>
    public override void setupLayout(GUI_TownB_ContentsLayout _param, UIPanel _panel)
    {
        // Anchors the first widget found under this object to the main frame's top, left and
        // right; the bottom anchor is left unchanged.
        UIWidget ui = transform.findComponentInChildren<UIWidget>( false );
        ui.topAnchor.target = _param.MainFrame;
        ui.leftAnchor.target = _param.MainFrame;
        ui.rightAnchor.target = _param.MainFrame;
    }

    // シンプル生成.
    private void setupSimpleViews()
    {
        // Created once in Awake and reused for every recipe.
        simpleView_ = NGUITools.AddChild(this.transrorm.receip.gameObject, this.prefab.itemSimpleView.gameObject).GetComponent<GUI_TownB_ItemSimpleView>();
    }

    /// <summary>
    /// 素材シンプルビュー.
    /// </summary>
    /// <param name="_length">画像の数.</param>
    public void setupItemSimpleViews(int _length)
    {
        // シンプルビューの生成数を変更したら、今あるオブジェクトを Destroy して生成し直す.
        if (mItemInfoSimpleView != null && mItemInfoSimpleView.Length == _length)
        {
            // Same count: existing slots are kept and refilled by the caller.
            return;
        }

        // Otherwise every child of the materials parent is destroyed and the slots are rebuilt.
        Utils.DestroyAllChildren(this.transrorm.materials);	//!< アイテム表示の場所をDestroy

        mItemInfoSimpleView = new GUI_TownB_ItemInfoViewS[_length];

        for (int i = 0; i < _length; i++)
        {
            // シンプルビュー生成
            UISprite back = NGUITools.AddChild(this.transrorm.materials.gameObject, this.prefab.itemSimpleViewNoText.gameObject).GetComponent<UISprite>();
            // Slots are named from the prefab name with a 1-based suffix.
            back.name = this.prefab.itemSimpleViewNoText.name + (i + 1);
            GUI_TownB_ItemInfoViewS simpleView = back.GetComponentInChildren<GUI_TownB_ItemInfoViewS>();
            simpleView.setDepth(10);

            Vector3 _vec = back.transform.localPosition;
            // Slots fill columns of three: the row is i % 3, and each row sits one slot height
            // plus margin lower.
            int _lowNumber = i % 3;
            _vec.y -= ((back.height * _lowNumber) + (mMaterialMargin * _lowNumber));
            int _value = (_length < 3 ? _length - 1 : 2);
            // Shifts the column up by half a step per extra row, at most two, to center it; e.g.
            // height 100, margin 2, two slots: slot 0 ends at +51, slot 1 at -51.
            _vec.y += ((back.height + mMaterialMargin) / 2.0f * _value);

            // With more than three slots, the first three move left and the rest right by half a
            // step, forming two centered columns.
            if (3 < _length)
            {
                if (i < 3)
                {
                    _vec.x -= (back.width + mMaterialMargin) / 2.0f;
                }
                else
                {
                    _vec.x += (back.width + mMaterialMargin) / 2.0f;
                }
            }

            back.transform.localPosition = _vec;
            mItemInfoSimpleView[i] = simpleView;
        }
    }
}
