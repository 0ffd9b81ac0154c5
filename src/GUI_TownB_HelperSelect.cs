/*
 * Shows the helper troops in `list` as cells of a ring scroll view, reorders them by a key picked
 * from a sort menu, and passes the chosen entry to the world map's sortie confirmation. Awake sets
 * panel depths, builds the sort menu as a child of this object and hooks the ring view's cell
 * refresh. StartHelperSelect sorts, then keeps the screen off view until the frame rate settles;
 * StartHelperSelectComplete swaps the world map header pieces and scales the screen in. Sort and
 * the cell refresh both read sortIndex, so each cell's shown parameter follows the current primary
 * key.
 */
using System.Linq;
using UnityEngine;
using TroopsData = Share.HelperTroopsData;
using SORT_TYPE = Share.SORT_TYPE;
using Order = ShareUtils.OrderInfo<Share.HelperTroopsData>;

[Gui.PrefabPath("GUI/WorldMap/HelperSelect+3")]
public class GUI_TownB_HelperSelect : MonoBehaviour {
    /// <summary>
    /// Replaced by a new sorted array on every Sort; the ring view reads it by index, so ItemCount
    /// is set from its length right after.
    /// </summary>
    public TroopsData[] list { get; set; }
    public UIDragScrollView scrollView { get { return troopsDragScrollView; } }

    [SerializeField] GameObject titleBg, titleObj;
    [SerializeField] UIScrollView scrollview;
    [SerializeField] GameObject sortMenuObj;
    [SerializeField] UIDragScrollView troopsDragScrollView;
    [SerializeField] kgRingScrollView kgScrllView;

    GUI_TownB_HelperInfo[] infoArray;
    GUI_TownB_SortInfo sortInfo;
    Transform this_Transform;

    int sortIndex;
    SORT_TYPE[] sortTypes;

    System.Action onStartHelperSelecCallback;

    GUI_TownB_WorldMap worldMapContent => Gui.Root.home.worldMap;
    Transform townHeaderBg => worldMapContent.townHeaderBg;
    Transform headerBase => worldMapContent.headerBase;
    Transform exploreTitleBg => worldMapContent.exploreTitleBg;
    GUI_TownB_SortieConfirm worldHelperObj => worldMapContent.SortieConfirm;
    UIButton heroesLevelButton => worldMapContent.heroesLevelButton;

	void Awake () {
        if (Gui.Root.fullscreenPanel != null)
        {
            // This screen sits 3 above the world map panel and its scroll panel 4 above, so the
            // list draws over the screen's own widgets.
            GetComponent<UIPanel>().depth = worldMapContent.PanelDepth + 3;
            scrollview.GetComponent<UIPanel>().depth = worldMapContent.PanelDepth + 4;
        }

        this_Transform = transform;
        // The order here is both the menu order and the tie-break order used by Sort; sortIndex
        // indexes into this array.
        sortTypes = new[] { SORT_TYPE.RARITY, SORT_TYPE.ELEMENT, SORT_TYPE.UNIT, SORT_TYPE.LEVEL, SORT_TYPE.ATTACK, SORT_TYPE.TROOPS_TYPE};

        SetupRingScrollView();

        var instanceSortMenu = NGUITools.AddChild(gameObject, sortMenuObj);
        instanceSortMenu.SetActive(true);
        sortInfo = instanceSortMenu.GetComponent<GUI_TownB_SortInfo>();
        sortInfo.transform.localPosition = new Vector3(-351, 255, 0);
        sortInfo.sortButton.transform.localPosition = new Vector3(0, -55, 0);
        // onSelected passes an index into sortTypes; the initial selection 0 matches sortIndex's
        // default.
        sortInfo.onSelected += OnSelectedSort;
        sortInfo.setSortTypes(sortTypes, 0);

        var content = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;
        // While the main content controller is enabled the scroll view stops taking drags; both
        // handlers do nothing while this screen is hidden.
        content.onEnableEvt += () =>
        {
            if (!gameObject.activeSelf)
                return;
            scrollview.enabled = false;
        };
        content.onDisableEvt += () =>
        {
            if (!gameObject.activeSelf)
                return;
            scrollview.enabled = true;
        };
    }

    void SetupRingScrollView()
    {
        // The ring view reuses widgets, and startIndex is the list index of the first one, so with
        // startIndex 5 and three widgets they show list[5], list[6] and list[7].
        kgScrllView.updateWidgetsEvt += (startIndex, widgets) =>
        {
            for (int i = 0; i < widgets.Length; i++)
            {
                int index = startIndex + i;
                var infoObj = widgets[i].GetComponent<GUI_TownB_HelperInfo>();
                var troopsData = list[index];

                infoObj.m_HelperSelect = this;
                infoObj.HumanNumber = index;
                infoObj.SetHelperData(troopsData);
                infoObj.uid = troopsData.RefIndex;
                infoObj.userData = troopsData;

                // The cell shows the troop type when sorting by troop type, attack when sorting by
                // attack, and rarity for every other key.
                if (sortTypes[sortIndex] == SORT_TYPE.TROOPS_TYPE)
                {
                    infoObj.UnitSimpleView.showParameter(ShareTroopsDB.Instance.TroopsTypeStr(troopsData.HelperTroops.Detail.TroopsType));
                }
                else if (sortTypes[sortIndex] == SORT_TYPE.ATTACK)
                {
                    infoObj.UnitSimpleView.showParameter(troopsData.HelperTroops.PLVMaster.Attack);
                }
                else
                {
                    infoObj.UnitSimpleView.showRarity();
                }
            }
        };
    }

    /// <summary>
    /// 出撃助っ人選択画面を開始
    /// </summary>
    public void StartHelperSelect(System.Action callback = null)
    {
        gameObject.SetActive(true);
        // Kept until StartHelperSelectComplete, which calls it once the scale-in has begun.
        onStartHelperSelecCallback = callback;

        scrollview.enabled = true;
        Sort();

        // Fading is blocked and the screen is moved 4000 units up, so it is active but out of view
        // until WaitForFramerateStable calls StartHelperSelectComplete.
        Gui.Root.Instance.isFadeable = false;
        this_Transform.localPosition = Vector3.up * 4000;
        Gui.SingletonBase<GUI_Wait>.Instance.WaitForFramerateStable(StartHelperSelectComplete, true);
    }

    void StartHelperSelectComplete()
    {
        Gui.Root.Instance.isFadeable = true;

        headerBase.gameObject.SetActive(true);
        exploreTitleBg.gameObject.SetActive(false);
        townHeaderBg.gameObject.SetActive(false);
        heroesLevelButton.gameObject.SetActive(false);

        // Back at the origin, the screen starts at 0.9 scale and eases out to full size over 0.2
        // seconds.
        this_Transform.localPosition = Vector3.zero;
        this_Transform.localScale = Vector3.one * 0.9f;
        var gameObject1 = TweenScale.Begin(gameObject, 0.2f, Vector3.one);
        gameObject1.method = UITweener.Method.EaseOut;

        if (onStartHelperSelecCallback != null)
            onStartHelperSelecCallback();
    }

	public void OnSelectHelper (int index) {
        // The chosen entry is stored on the home root for the confirm screen; this screen hides
        // only when that screen calls back.
        Gui.Root.home.helperTroopsData = list[index];
        worldHelperObj.StartSortieConfirm(() =>
        {
            gameObject.SetActive(false);
        });
	}

    public void OnClickCancelButton()
    {
        // Undoes the header changes made in StartHelperSelectComplete.
        gameObject.SetActive(false);

        headerBase.gameObject.SetActive(false);
        exploreTitleBg.gameObject.SetActive(true);
        townHeaderBg.gameObject.SetActive(true);
        heroesLevelButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// ソート要素が選択された
    /// </summary>
    /// <param name="index">Index.</param>
    void OnSelectedSort(int index)
    {
        sortIndex = index;
        Sort();
    }

    void Sort()
    {
        // Moves the selected key to the front and keeps the rest as tie-breakers in their original
        // order, e.g. sortIndex 3 gives LEVEL, RARITY, ELEMENT, UNIT, ATTACK, TROOPS_TYPE.
        var sortOrder = sortTypes.ToList();
        var sortType = sortOrder[sortIndex];
        sortOrder.RemoveAt(sortIndex);
        sortOrder.Insert(0, sortType);
        var sortInfo = sortOrder.Select(OrderInfo).ToArray();

        list = ShareUtils.OrdersBy(list, sortInfo).ToArray();
        // The new count goes in before notifyUpdate so the reused widgets refill from the new
        // order.
        kgScrllView.ItemCount = list.Length;
        kgScrllView.notifyUpdate();
        scrollview.UpdatePosition();
        scrollview.UpdateScrollbars(true);
    }

    Order OrderInfo(SORT_TYPE type)
    {
        System.Func<TroopsData, object> expr = null;
        // Passed to Order with each key; it stays true for rarity, level and attack and is set
        // false for element, unit and troop type.
        var query = true;
        switch (type)
        {
            case SORT_TYPE.RARITY:
                expr = a => a.HelperTroops.PLVMaster.Rarity;
                break;

            case SORT_TYPE.ELEMENT:
                expr = a => a.HelperTroops.PLVMaster.ElementType;
                query = false;
                break;

            case SORT_TYPE.UNIT:
                // Unit type is converted to an int through Share.OrderVal.ToInt before being
                // compared.
                expr = a => Share.OrderVal.ToInt(a.HelperTroops.PLVMaster.UnitType);
                query = false;
                break;

            case SORT_TYPE.LEVEL:
                expr = a => a.Level;
                break;

            case SORT_TYPE.ATTACK:
                expr = a => a.HelperTroops.PLVMaster.Attack;
                break;

            case SORT_TYPE.TROOPS_TYPE:
                expr = a => a.HelperTroops.Detail.TroopsType;
                query = false;
                break;
        }
        return new Order(expr, query);
    }
}
