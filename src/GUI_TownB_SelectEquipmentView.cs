/*
 * Builds an equipment picker for one troop, with tabs for all items, weapons, armor and
 * accessories. loadFromDB reads the weapon store pairs through the item database's frame limit,
 * keeps the full list and splits it by slot type into three filtered lists; each tab's count is
 * its list length. updateUi picks the list for the current tab, exposes it as cachedObjects and
 * fills each visible widget. A widget is disabled with an info label when the troop fails the
 * item's equip condition.
 */
using System;
using UnityEngine;
using Share;
using evrovel;
using Gui;
using System.Linq;

/// <summary>
/// 装備選択クラス
/// </summary>
public class GUI_TownB_SelectEquipmentView : IGUI_TownB_ItemListView
{
	private Pair<string, int>[] segmentItems;
    private Pair<Share.WeaponParameterInformation, Share.ItemStoreData>[] weapons;
    private Pair<Share.WeaponParameterInformation, Share.ItemStoreData>[] equipments;
    private Pair<Share.WeaponParameterInformation, Share.ItemStoreData>[] armors;
    private Pair<Share.WeaponParameterInformation, Share.ItemStoreData>[] accessories;

    private Share.TroopsData troops;

    /// <summary>
    /// The troop is kept for the IsSatisfy checks made each time rows are drawn.
    /// </summary>
    public GUI_TownB_SelectEquipmentView(Share.TroopsData troops)
    {
        this.troops = troops;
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
        // 装備リスト
        var db = ShareItemDB.Instance;
		Pair<Share.WeaponParameterInformation, Share.ItemStoreData>[] list = 
			db.ConvertItemLimitedInFrame<WeaponParameterInformation> (db.GetWeaponStorePairs ());
        equipments = list;
		// Items whose slot type is none of the three kinds are counted and shown only under the
		// all tab.
		weapons = equipments.Where(a => a.first.SlotType == WEAPON_TYPE.ATTACK).ToArray();
		armors = equipments.Where (a => a.first.SlotType == WEAPON_TYPE.DEFENSE).ToArray ();
        accessories = equipments.Where(a => a.first.SlotType == WEAPON_TYPE.ACCESSORY).ToArray();
        
        // SEGMENTCONTROL
        segmentItems = new Pair<string, int>[] {
            Pair.New("全て", equipments.Length),
            Pair.New("武器", weapons.Length),
			Pair.New("防具", armors.Length),
            Pair.New("アクセサリ", accessories.Length),
        };
    }

    public void unload()
    {
        equipments = null;
        weapons = null;
        armors = null;
        accessories = null;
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
        Pair<Share.WeaponParameterInformation, Share.ItemStoreData>[] items;
        switch (currentSegment)
        {
            // Any tab index other than 1 to 3, negative ones included, falls back to the full
            // list.
            default:
            case 0:
                items = equipments;
                break;
            case 1:
                items = weapons;
                break;
            case 2:
                items = armors;
                break;
            case 3:
                items = accessories;
                break;
        }
        // cachedObjects follows whichever tab was drawn last, so it changes on every tab switch.
        cachedObjects = items;

        for (int i = 0; i < widgets.Length; i++)
        {
            int index = start + i;
            // A bad index is logged and its row is skipped.
            if(index < 0 || items.Length <= index)
            {
                Debug.LogError("index is out of range." + index + ":" + items.Length);
                continue;
            }
            var info = items[index];
            var widget = widgets[i];
            // Each row shows NORMAL grade and the count held in the store data.
            widget.setWeapon(info.first, SUCCESS_GRADE.NORMAL, info.second.Count, true);
            
            // The state is reset before the check, so a row that passes never keeps the disabled
            // state set by an earlier draw of the same widget.
            widget.CannotReason = SELECT_ERROR.NONE;
            widget.isSelect = true;
            widget.setInfoText(null);
            
            // 装備条件を満たしていない時
            Share.WeaponParameterInformation data = (widget.userdata as Share.WeaponParameterInformation);
            if (!data.IsSatisfy(troops))
            {
                widget.CannotReason = SELECT_ERROR.CANT_EQUIP;
                widget.isSelect = false;
                widget.setInfoText("装備不可");
            }
        }
    }
}
