/*
 * Supplies a single tab of crystals to a ring scroll list. loadFromDB must run before showList or
 * updateUi. It sorts the crystals by unlock level, highest first, then by uid, stores them as
 * cachedObjects, and sets one tab whose count is the list length. Each visible widget is then
 * filled from the crystal at its scroll position. A widget is selectable only when the plant level
 * read at construction reaches that crystal's unlock level.
 */
using UnityEngine;
using Share;
using Gui;
using System.Linq;
using evrovel;

/// <summary>
/// プラント結晶クラス
/// </summary>
public class GUI_TownB_PlantCrystalView : IGUI_TownB_ItemListView
{
    private Pair<string, int>[] segmentItems;
	private int plantLV;
    private CrystalParameterInformation[] crystals;

    public GUI_TownB_PlantCrystalView()
    {
        var plant = ShareFactoryDB.Instance.GetPlantData();
        // The plant level is captured once here, so a level change is seen only by a newly built
        // view.
        plantLV = plant.CurrentLevel;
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
        // レベル降順、ID昇順
        var list = ShareItemDB.Instance.GetCrystalList().ToArray();
		list = list.OrderByDescending((CrystalParameterInformation a) => a.UnlockLevel).ThenBy((CrystalParameterInformation a) => (object)a.crystalUid).ToArray ();
        this.crystals = list;

        cachedObjects = crystals;
        segmentItems = new evrovel.Pair<string, int>[] {
			evrovel.Pair.New("結晶", crystals.Length),
		};
    }

    public void unload()
    {
        crystals = null;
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
        for (int i = 0; i < widgets.Length; i++)
        {
            int index = start + i;
            var widget = widgets[i];
            var info = crystals[index];
            widget.setCrystal(info);
            // With plant level 3, a crystal unlocking at 3 is selectable, while one unlocking at 4
            // is disabled with LACK_PLANT_LV.
            bool enable = info.UnlockLevel <= plantLV;
            widget.isSelect = enable;
            widget.CannotReason = enable ? SELECT_ERROR.NONE : SELECT_ERROR.LACK_PLANT_LV;
        }
    }
}
