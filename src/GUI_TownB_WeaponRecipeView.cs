/*
 * Lists the weapon recipes available for production, with tabs for all, weapons, armor and
 * accessories. The constructor fixes sort keys of type, name and rank. loadFromDB fetches the
 * available recipes in that order, splits them by slot type, and precomputes for each recipe ID
 * whether it can be produced, so drawing rows never repeats the production check. updateUi picks
 * the tab's array, exposes it as cachedObjects and fills each visible widget; a widget is
 * selectable only when its precomputed flag is true.
 */
using UnityEngine;
using evrovel;
using Share;
using Gui;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 武器レシピ一覧を管理用クラス
/// </summary>
public class GUI_TownB_WeaponRecipeView : IGUI_TownB_ItemListView
{
    private ShareUtils.OrderInfo<WeaponRecipeParameterInformation>[] orders;
    private Dictionary<int, bool> productionAvailable;
    private Pair<string, int>[] segmentItems;
	private Share.WeaponRecipeParameterInformation[] availableWeaponRecipes;
	private Share.WeaponRecipeParameterInformation[] armorRecipes;
	private Share.WeaponRecipeParameterInformation[] weaponRecipes;
	private Share.WeaponRecipeParameterInformation[] accessoryRecipes;

    public GUI_TownB_WeaponRecipeView()
    {
        // loadFromDB passes this array to OrdersBy, so changing the keys or their order changes
        // the order of every tab.
        orders = new ShareUtils.OrderInfo<WeaponRecipeParameterInformation>[]
        {
            new ShareUtils.OrderInfo<WeaponRecipeParameterInformation>((a) => a.WeaponInfo.Type, true),
            new ShareUtils.OrderInfo<WeaponRecipeParameterInformation>((a) => a.WeaponInfo.Name, false),
            new ShareUtils.OrderInfo<WeaponRecipeParameterInformation>((a) => a.WeaponInfo.weaponRank, false),
        };
    }

    /// <summary>
    /// SEGMENTCONTROL
    /// </summary>
	public Pair< string, int >[] tabs
    {
        get{ return segmentItems; }
    }
    /// <summary>
    /// リスト間水平マージン
    /// </summary>
    public float itemWidth
    {
        get { return 25.0f; }
    }
    /// <summary>
    /// リスト間垂直マージン
    /// </summary>
    public float itemHeight
    {
        get { return 19.0f; }
    }

    private object[] datas;
    public object[] cachedObjects
    {
        get
        {
            return datas;
        }
        private set
        {
            datas = value;
        }
    }

    public void loadFromDB()
    {
        // A fresh dictionary is built on each load, so flags from an earlier load never carry into
        // the new list.
        this.productionAvailable = new Dictionary<int, bool>();
        // 生産可能な武器一覧
        var db = ShareItemDB.Instance;
        availableWeaponRecipes = db.GetAvailableWeaponRecipe().OrdersBy(orders).ToArray();
        // カテゴリ別
        weaponRecipes = availableWeaponRecipes.Where(a => a.WeaponInfo.SlotType == WEAPON_TYPE.ATTACK).ToArray();
        armorRecipes = availableWeaponRecipes.Where(a => a.WeaponInfo.SlotType == WEAPON_TYPE.DEFENSE).ToArray();
        accessoryRecipes = availableWeaponRecipes.Where(a => a.WeaponInfo.SlotType == WEAPON_TYPE.ACCESSORY).ToArray();

        // 生産可能かチェックしておく
        foreach(var recipe in availableWeaponRecipes)
        {
            var result = ShareProduction.Instance.CheckWeaponProduction(recipe.ID);
            // Only a lack of materials marks a recipe unavailable; any other result code counts as
            // producible.
            productionAvailable[recipe.ID] = (result != SERVER_BARRACKS_CODE.GEN_WEAPON_LACK_MATERIAL);
        }

        // SEGMENTCONTROL
        segmentItems = new Pair<string, int>[] {
            Pair.New("全て", availableWeaponRecipes.Length),
            Pair.New("武器", weaponRecipes.Length),
            Pair.New("防具", armorRecipes.Length),
            Pair.New("アクセサリ", accessoryRecipes.Length),
        };
    }

    public void unload()
    {
        productionAvailable = null;
        availableWeaponRecipes = null;
        weaponRecipes = null;
        armorRecipes = null;
        accessoryRecipes = null;
    }

    public void showList(int currentSegment, kgRingScrollView ringScrollView)
    {
        int start;
        GUI_TownB_ItemSimpleView[] availableWidget;
        ringScrollView.getAvailableWidget<GUI_TownB_ItemSimpleView>(out start, out availableWidget);
        updateUi(currentSegment, start, availableWidget);
    }

    public void updateUi(int currentSegment, int start, GUI_TownB_ItemSimpleView[] widgets)
    {
        Share.WeaponRecipeParameterInformation[] recipes;
        switch (currentSegment)
        {
            // Tab indices outside 1 to 3 fall back to all available recipes.
            default:
            case 0:
                recipes = availableWeaponRecipes;
                break;
            case 1:
                recipes = weaponRecipes;
                break;
            case 2:
                recipes = armorRecipes;
                break;
            case 3:
                recipes = accessoryRecipes;
                break;
        }
        cachedObjects = recipes;

        for (int i = 0; i < widgets.Length; i++)
        {
            int index = start + i;
            // A bad index is logged and its row is skipped.
            if (index < 0 || recipes.Length <= index)
            {
                Debug.LogError("index is out of range." + index + ":" + recipes.Length);
                continue;
            }
            var info = recipes[index];
            var widget = widgets[i];
            // The new-recipe flag is looked up on every draw rather than cached at load.
            var isNew = ShareFlagDB.Instance.IsNewRecipe(info.ID);
            widget.setRecipe(info, isNew);
            // TryGetValue leaves enable false when the ID is missing, so an unknown recipe is
            // drawn unselectable, the same as one marked as lacking material.
            bool enable = false;
            var recipe = widget.userdata as Share.WeaponRecipeParameterInformation;
            productionAvailable.TryGetValue(recipe.ID, out enable);
            widget.isSelect = enable;
        }
    }
}
