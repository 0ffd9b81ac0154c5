/*
 * Shows a long grid of items in an NGUI scroll view using a small pool of widgets cloned from a
 * template. Setting ItemCount sizes a dummy SizeWidget to the whole grid, so the scroll range
 * covers every item, and it also builds or trims the pool. Each Update reads the scrollbar value
 * and finds the first column (horizontal) or row (vertical) in view. It then moves widgets that
 * left one end of the pool to the other end, repositions them and reports them through
 * updateWidgetsEvt with their first item index, so subscribers can fill in content. The pool list
 * stays in item order, starting one column or row before the first one in view (or at item 0);
 * FirstItemIndex, getWidgetByItemIndex and refresh depend on this. Touches land on a BoxCollider
 * sized to the panel, and the hit point is mapped back to a grid cell and item index to raise
 * press, click and long-press events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class kgRingScrollView :
  MonoBehaviour
{
  /// <summary>
  /// Scroll axis. Horizonal lays items out in columns of horizontalDrawCount and scrolls sideways.
  /// Vertical lays them out in rows of verticalDrawCount and scrolls up and down.
  /// </summary>
  public enum Movement
  {
    Horizonal,
    Vertical,
  }

  [SerializeField]
  Movement mover;
  public Movement Mover
  {
    get
    {
      return mover;
    }
  }

  /// <summary>
  /// Read only in horizontal mode, where it is the number of items stacked in each column.
  /// ItemCount turns a negative value into 1.
  /// </summary>
  [SerializeField]
  private int horizontalDrawCount = 4;
  /// <summary>
  /// 横描画数
  /// </summary>
  public int HorizontalDrawCount
  {
    get
    {
      return horizontalDrawCount;
    }
  }

  /// <summary>
  /// Read only in vertical mode, where it is the number of items side by side in each row.
  /// ItemCount turns a negative value into 1.
  /// </summary>
  [SerializeField]
  private int verticalDrawCount = 2;
  /// <summary>
  /// 縦描画数
  /// </summary>
  public int VerticalDrawCount
  {
    get
    {
      return verticalDrawCount;
    }
  }

  /// <summary>
  /// Cloned for every pooled widget. Its width and height fill widgetSize while that is zero, and
  /// its scale is what a released widget returns to.
  /// </summary>
  [SerializeField]
  private UIWidget template;

  /// <summary>
  /// Unscaled cell size in targets' local space, used by getPos and getWidgetOnHit. WidgetSize
  /// multiplies it by targets' scale for sums in panel space.
  /// </summary>
  [SerializeField]
  Vector2 widgetSize;

  /// <summary>
  /// ウィジェット1つのサイズ
  /// </summary>
  public Vector2 WidgetSize
  {
    get
    {
      // A zero size means unset, so the first read copies the template's size and later reads keep
      // that copy.
      if (template != null && widgetSize == Vector2.zero)
      {
        widgetSize.Set(template.width, template.height);
      }
      var scale = Targets.transform.localScale;
      return new Vector2(
        widgetSize.x * scale.x,
        widgetSize.y * scale.y);
    }
  }

  /// <summary>
  /// カバーできるサイズ
  /// </summary>
  [SerializeField]
  Vector2 coverSize;
  /// <summary>
  /// Added to the content size on both axes, and used to offset cells on the cross axis and the
  /// scroll distance on the main axis. A new value only takes effect the next time ItemCount is
  /// set.
  /// </summary>
  public Vector2 CoverSize
  {
    get
    {
      return coverSize;
    }

    set
    {
      coverSize        = value;
    }
  }

  /// <summary>
  /// ウィジェットに関連付けるアイテム数
  /// </summary>
  int colcount;
  /// <summary>
  /// Setting this, even to its current value, lays everything out again: SizeWidget's size and
  /// place, the pool size, which widgets are active, and a scroll reset when the content fits.
  /// TargetScale and Update rely on this by assigning it to itself.
  /// </summary>
  public int ItemCount
  {
    get
    {
      return colcount;
    }

    set
    {
      colcount = value;

      if (horizontalDrawCount < 0)
      {
        horizontalDrawCount = 1;
      }
      if (verticalDrawCount < 0)
      {
        verticalDrawCount = 1;
      }

      if (mover == Movement.Horizonal)
      {
        // The main axis gets one cell per column of horizontalDrawCount items; the cross axis gets
        // at most horizontalDrawCount cells. For 10 items, 4 per column and 100x50 cells, this
        // gives 100*ceil(2.5)=300 wide by 50*4=200 high.
        SizeWidget.width = (int)(WidgetSize.x * Mathf.Ceil((float)ItemCount / (float)horizontalDrawCount));
        SizeWidget.height =
          (int)(WidgetSize.y * ((ItemCount < horizontalDrawCount) ?
                       ItemCount : horizontalDrawCount));
      }
      else
      {
        SizeWidget.width =
          (int)(WidgetSize.x * ((ItemCount < verticalDrawCount) ?
                       ItemCount : verticalDrawCount));
        SizeWidget.height = (int)(WidgetSize.y * Mathf.Ceil((float)ItemCount / (float)verticalDrawCount));
      }

      // SizeWidget has a top-left pivot, so the extra cover extends it right and down. It is then
      // moved back by the cover from targets' position along the main axis.
      SizeWidget.width += (int)CoverSize.x;
      SizeWidget.height += (int)CoverSize.y;

      Vector3 position = targets.transform.localPosition;
      if (mover == Movement.Horizonal)
      {
        position.x -= CoverSize.x;
      }
      else
      {
        position.y += CoverSize.y;
      }
      SizeWidget.transform.localPosition = position;

      // The pool holds one widget per item by default. When the content is larger than the panel
      // and there are enough items, it is capped at the visible columns plus two (rows plus
      // three), times the cells per column. Example: panel 350 wide, 100-wide cells, 4 per column,
      // 30 items: 5.5 <= 30, so (ceil(3.5)+2)*4 = 24 widgets.
      int count = colcount;
      if (mover == Movement.Horizonal && Panel.width < SizeWidget.width)
      {
        if (Panel.width / (int)WidgetSize.x + 2f <= colcount)
        {
          count = ((int)Mathf.Ceil(Panel.width / WidgetSize.x) + 2) * horizontalDrawCount;
        }
      }
      else if (
        mover == Movement.Vertical && Panel.height < SizeWidget.height)
      {
        if (Panel.height / (int)WidgetSize.y + 3f <= colcount)
        {
          count = ((int)Mathf.Ceil(Panel.height / WidgetSize.y) + 3) * verticalDrawCount;
        }
      }
      // New clones go under targets, placed at getPos of their pool index. They are named with a
      // serial that keeps counting across shrink and grow, so names do not repeat. Clones past the
      // item count start inactive.
      if (listWidgets.Count < count)
      {
        for (var i = listWidgets.Count;
             i < count;
             i++)
        {
          var child =
            NGUITools.AddChild(targets, template.gameObject);
          child.name = template.name + widgetSerial.ToString();
          child.transform.localPosition = getPos(i);
          var widget =
            child.GetComponent<UIWidget>();
          listWidgets.Add(widget);

          if (ItemCount <= i)
          {
            child.SetActive(false);
          }

          widgetSerial++;
        }
      }
      else if (count <= listWidgets.Count)
      {
        // Shrinking destroys widgets from the pool's end, so the front widgets keep their order.
        for (var i = listWidgets.Count - 1;
             i >= count;
             i--)
        {
          Object.Destroy(listWidgets[i].gameObject);
          listWidgets.RemoveAt(i);
        }
      }

      // Each slot's active state follows the item it stands for, counting from FirstItemIndex.
      for (var i = 0; i < listWidgets.Count; i++)
      {
        if (FirstItemIndex + i < ItemCount)
        {
          listWidgets[i].gameObject.SetActive(true);
        }
        else if (ItemCount <= FirstItemIndex + i)
        {
          listWidgets[i].gameObject.SetActive(false);
        }
      }

      // When the whole content fits inside the panel, scrolling snaps back to 0 and refresh places
      // the pool again.
      if (Mover == Movement.Horizonal)
      {
        if (SizeWidget.width < Panel.width)
        {
          updatePosition(0f);
        }
      }
      else
      {
        if (SizeWidget.height < Panel.height)
        {
          updatePosition(0f);
        }
      }
    }
  }

  /// <summary>
  /// Normalised scroll position taken from the active axis's scrollbar; it is 0 when there is no
  /// scroll view or no such scrollbar. Awake adds a scrollbar when the axis has none, so the setter
  /// has one to write to.
  /// </summary>
  public float ScrollValue
  {
    get
    {
      if (ScrollView == null)
      {
        return 0;
      }
      UIProgressBar bar = ScrollView.horizontalScrollBar;
      if (mover == Movement.Vertical)
      {
        bar = ScrollView.verticalScrollBar;
      }
      return (bar != null) ? bar.value : 0.0f;
    }

    private set
    {
      if (mover == Movement.Horizonal)
      {
        ScrollView.horizontalScrollBar.value = value;
      }
      else
      {
        ScrollView.verticalScrollBar.value = value;
      }
    }
  }

  [SerializeField]
  private bool touchEnabled = true;
  public bool TouchEnabled
  {
    get
    {
      return touchEnabled;
    }

    set
    {
      touchEnabled        = value;
    }
  }

  [SerializeField]
  GameObject targets;
  public GameObject Targets
  {
    get
    {
      return targets;
    }
  }

  [SerializeField]
  BoxCollider bxcCamouflage;
  public BoxCollider Camouflage
  {
    get
    {
      return bxcCamouflage;
    }
  }

  public Vector3 TargetScale
  {
    get
    {
      return targets.transform.localScale;
    }

    set
    {
      // Rescaling changes WidgetSize, so assigning ItemCount to itself rebuilds the layout.
      // Subscribers get notifyUpdate only when the pool size changed.
      var widgetCount = listWidgets.Count;
      targets.transform.localScale = value;
      ItemCount = ItemCount;
      if (widgetCount != listWidgets.Count)
      {
        notifyUpdate();
      }
    }
  }

  /// <summary>
  /// observeEvt registers long-press handling only when this is positive.
  /// </summary>
  [SerializeField]
  float longPressTime;
  /// <summary>
  /// Scale given to a widget while it is pressed; onRelease puts back the template's scale.
  /// </summary>
  [SerializeField]
  Vector3 pressedScale = new Vector3(0.9f, 0.9f, 0.9f);

  int widgetSerial = 1;

  Transform cachedTransform        = null;
  Transform CachedTransform
  {
    get
    {
      if (cachedTransform == null)
      {
        cachedTransform = transform;
      }
      return cachedTransform;
    }
  }

  UIPanel mask;
  /// <summary>
  /// The UIPanel on this object, whose width and height are the visible area in all scroll sums.
  /// </summary>
  public UIPanel Panel
  {
    get
    {
      if (mask == null)
      {
        mask = GetComponent<UIPanel>();
      }
      return mask;
    }
  }

  UIScrollView scrollView = null;
  UIScrollView ScrollView
  {
    get
    {
      if (scrollView == null)
      {
        scrollView = GetComponent<UIScrollView>();
      }
      return scrollView;
    }
  }

  /// <summary>
  /// Only scrollbars assigned before Awake are stored here. A fallback UIScrollBar that Awake adds
  /// to this object is not stored, so toggling scrollbars never deactivates this object itself.
  /// </summary>
  GameObject horizontalScrollBarObject;
  GameObject verticalScrollBarObject;

  // 表示幅を取得するために作成するダミーウィジェット
  UIWidget sizeWidget;
  public UIWidget SizeWidget
  {
    get
    {
      // Built on first use as a child of this object on the panel's layer, starting at targets'
      // position. ItemCount then gives it the size of the whole grid, so the scroll view's extent
      // covers every item.
      if (sizeWidget == null)
      {
        var go = new GameObject("sizeWidget");
        go.layer = Panel.gameObject.layer;
        sizeWidget       = go.AddComponent<UIWidget>();
        sizeWidget.pivot = UIWidget.Pivot.TopLeft;
        var tf = go.transform;
        tf.parent
          = CachedTransform;
        tf.localScale    = Vector3.one;
        tf.localPosition = Vector3.zero;
        tf.localPosition = targets.transform.localPosition;
      }
      return sizeWidget;
    }
  }

  /// <summary>
  /// The widget pool. Slot k holds item FirstItemIndex + k.
  /// </summary>
  List<UIWidget> listWidgets = new List<UIWidget>();
  /// <summary>
  /// The item held by the first pooled widget. It is the scrolled distance, minus one cell (the
  /// margin behind the view) and the scaled cover, floored to whole cells and multiplied by the
  /// cells per column or row. Example: content 1000, panel 400, scroll 0.5, 100-wide cells, 4 per
  /// column, no cover: 300-100 = 200, which is column 2, so item 8.
  /// </summary>
  int FirstItemIndex
  {
    get
    {
      if (mover == Movement.Horizonal)
      {
        float offset        = CoverSize.x * Targets.transform.localScale.x;
        float scrolled      = (SizeWidget.width - Panel.width) * ScrollValue - WidgetSize.x - offset;
        if (scrolled < 0)
        {
          scrolled = 0;
        }
        return ((int)Mathf.Floor(scrolled / WidgetSize.x)) * horizontalDrawCount;
      }
      else
      {
        float offset        = CoverSize.y * Targets.transform.localScale.y;
        float scrolled      =
          (SizeWidget.height - Panel.height) * ScrollValue - WidgetSize.y - offset;
        if (scrolled < 0)
        {
          scrolled = 0;
        }
        // The 0.0001 lets a distance that is a whole number of rows, but slightly short because of
        // float rounding, still floor to that row.
        return ((int)Mathf.Floor(scrolled / WidgetSize.y + 0.0001f)) * verticalDrawCount;
      }
    }
  }

  /// <summary>
  /// First column or row in view as last handled by updateView or refresh. The next update shifts
  /// the pool by the difference.
  /// </summary>
  int prevColumn = 0;
  int prevRow   = 0;

  /// <summary>
  /// Mover as it was in Awake. While Mover differs from it, Update redoes the layout and switches
  /// the scroll view's axis.
  /// </summary>
  Movement prevMover;

  /// <summary>
  /// ウィジェットを更新した際に呼び出されるイベント
  /// </summary>
  public event System.Action<int, UIWidget[]> updateWidgetsEvt = (index, widgets) => { };

  /// <summary>
  /// Raised with true when a press lands on an item and with false when that widget is released,
  /// along with the item index.
  /// </summary>
  public event System.Action<bool, int, UIWidget>
    onPressEvt = (isPressed, index, widget) => { };

  /// <summary>
  /// 長押し
  /// </summary>
  public event System.Action<int, UIWidget>
    onLongPressEvt = (index, widget) => { };

  /// <summary>
  /// クリックのイベント
  /// </summary>
  public event System.Action<int, UIWidget>
    onClickEvt = (index, widget) => { };

  /// <summary>
  /// The widget under the current press. It shows at pressedScale until release or disable.
  /// </summary>
  UIWidget selectwig = null;

  /// <summary>
  /// Puts the pressed widget back to the template's scale and forgets it. Does nothing when no
  /// widget is pressed.
  /// </summary>
  void onRelease()
  {
    if (selectwig == null)
    {
      return;
    }

    selectwig.transform.localScale = template.transform.localScale;
    selectwig = null;
  }

  private static void OnItemUpdate(int iIndex, UIWidget[] iTargetArray)
  {
  }

  private static void OnItemPressed(bool isPressed, int index, UIWidget widget)
  {
  }

  private static void OnItemLongPressed(int index, UIWidget widget)
  {
  }

  private static void OnItemClick(int index, UIWidget widget)
  {
  }

  /// <summary>
  /// Sets the scroll position directly and repositions the scroll view while targets is switched
  /// off. refresh then places every pooled widget from FirstItemIndex and resets
  /// prevColumn/prevRow, so the next Update does not shift them again. Sending OnPress false to the
  /// collider object lets receivers there see any press end.
  /// </summary>
  public void updatePosition(float scrollValue)
  {
    targets.SetActive(false);
    ScrollValue = scrollValue;
    ScrollView.UpdatePosition();
    targets.SetActive(true);
    refresh();
    if (Camouflage != null)
    {
      Camouflage.gameObject.SendMessage(
        "OnPress", false, SendMessageOptions.DontRequireReceiver);
    }
  }

  /// <summary>Set by GUI_TownB_ItemList per list type (whether the list shows descriptions); nothing here reads it yet.</summary>
  public bool showsDescribe { get; set; }

  /// <summary>The last item's index (CityMain scans the items up to it).</summary>
  public int maxIndex { get { return ItemCount - 1; } }

  /// <summary>
  /// The item index that updatePosition(int) would scroll to from here (the gacha list keeps it to
  /// come back to): the first item of the column or row the scroll stands at.
  /// </summary>
  public int CurrentIndex
  {
    get
    {
      // Example: scroll 0.5 over 600 scrollable pixels, 100-wide cells, 4 per column: round(3)*4 =
      // 12. The result is 0 when the content fits the panel.
      if (Mover == Movement.Horizonal)
      {
        float scrollable = SizeWidget.width - Panel.width;
        return scrollable > 0 ? Mathf.RoundToInt(ScrollValue * scrollable / WidgetSize.x) * HorizontalDrawCount : 0;
      }
      float scrollableY = SizeWidget.height - Panel.height;
      return scrollableY > 0 ? Mathf.RoundToInt(ScrollValue * scrollableY / WidgetSize.y) * VerticalDrawCount : 0;
    }
  }

  /// <summary>
  /// Scrolls so the column or row holding itemIndex starts the view. Integer division picks the
  /// column, and its offset is divided by the scrollable length. Example: item 13, 4 per column,
  /// 100-wide cells, 600 scrollable: column 3, so 300/600 = 0.5. Nothing happens when the content
  /// fits the panel.
  /// </summary>
  public void updatePosition(int itemIndex)
  {
    if (Mover == Movement.Horizonal)
    {
      float scrollable = SizeWidget.width - Panel.width;
      if (scrollable > 0)
      {
        float value = WidgetSize.x * (itemIndex / HorizontalDrawCount) / scrollable;
        updatePosition(value);
      }
    }
    else
    {
      float scrollable = SizeWidget.height - Panel.height;
      if (scrollable > 0)
      {
        float value = WidgetSize.y * (itemIndex / VerticalDrawCount) / scrollable;
        updatePosition(value);
      }
    }
  }

  /// <summary>
  /// Places the whole pool again from FirstItemIndex in item order, so it is correct after any
  /// jump. It records the first column or row in view, without the margin, as prevColumn/prevRow,
  /// then reports all active widgets.
  /// </summary>
  public void refresh()
  {
    int first = FirstItemIndex;
    for (int i = 0; i < listWidgets.Count; i++)
    {
      var widget = listWidgets[i];
      int itemIndex = first + i;
      widget.gameObject.SetActive(itemIndex < ItemCount);
      widget.transform.localPosition = getPos(itemIndex);
    }

    float offsetX = coverSize.x * Targets.transform.localScale.x;
    float offsetY = coverSize.y * Targets.transform.localScale.y;
    float scrolledX = (SizeWidget.width - Panel.width) * ScrollValue - offsetX;
    float scrolledY = (SizeWidget.height - Panel.height) * ScrollValue - offsetY;
    if (scrolledX < 0)
    {
      scrolledX = 0;
    }
    if (scrolledY < 0)
    {
      scrolledY = 0;
    }

    if (mover == Movement.Horizonal)
    {
      prevColumn = (int)Mathf.Floor(scrolledX / WidgetSize.x);
    }
    else
    {
      prevRow = (int)Mathf.Floor(scrolledY / WidgetSize.y + 0.0001f);
    }

    int index;
    UIWidget[] widgets;
    getAvailableWidget(out index, out widgets);
    updateWidgetsEvt(index, widgets);
  }

  public UIWidget[] getWigets()
  {
    return listWidgets.ToArray();
  }

  /// <summary>
  /// Active pooled widgets in pool order, together with the item index of the pool's first slot.
  /// </summary>
  public void getAvailableWidget(out int firstIndex, out UIWidget[] widgets)
  {
    firstIndex = FirstItemIndex;
    widgets = listWidgets.Where(widget => widget.gameObject.activeSelf).ToArray();
  }

  /// <summary>
  /// The same selection, mapped to component T on each widget; an entry is null where a widget has
  /// no T.
  /// </summary>
  public void getAvailableWidget<T>(out int firstIndex, out T[] components) where T : Component
  {
    firstIndex = FirstItemIndex;
    components = listWidgets
      .Where(widget => widget.gameObject.activeSelf)
      .Select(widget => widget.GetComponent<T>())
      .ToArray();
  }

  /// <summary>
  /// Uses the pool order: slot k holds item FirstItemIndex + k. Items outside the pool give null,
  /// even when they exist.
  /// </summary>
  public UIWidget getWidgetByItemIndex(int itemIndex)
  {
    int listIndex = itemIndex - FirstItemIndex;
    if (listIndex < 0 || listWidgets.Count <= listIndex)
    {
      return null;
    }
    return listWidgets[listIndex];
  }

  public T getComponentByItemIndex<T>(int itemIndex) where T : Component
  {
    var widget = getWidgetByItemIndex(itemIndex);
    if (widget == null)
    {
      return null;
    }
    return widget.GetComponent<T>();
  }

  public UIWidget getWidgetOnLastHit()
  {
    int index;
    return getWidgetOnLastHit(out index);
  }

  /// <summary>
  /// Maps NGUI's last raycast hit into targets' local space and flips y, so rows count downward
  /// from 0.
  /// </summary>
  public UIWidget getWidgetOnLastHit(out int index)
  {
    index = -1;
    Vector3 local = targets.transform.InverseTransformPoint(UICamera.lastHit.point);
    Vector2 pos = new Vector2(local.x, -local.y);
    return getWidgetOnHit(pos, out index);
  }

  /// <summary>
  /// pos is in targets' unscaled local space with y pointing down. The cross-axis cover is removed,
  /// then truncating division by the cell size gives column and row. Example: horizontal, 100x50
  /// cells, 4 per column, pos (250, 60) gives column 2, row 1, so item 9. index is set whenever the
  /// item exists, even if its widget is outside the pool and null is returned.
  /// </summary>
  public UIWidget getWidgetOnHit(Vector2 pos, out int index)
  {
    index = -1;
    if (mover == Movement.Horizonal)
    {
      pos.y -= CoverSize.y;
    }
    else
    {
      pos.x -= CoverSize.x;
    }

    int column = (int)(pos.x / widgetSize.x);
    int row = (int)(pos.y / widgetSize.y);
    int itemIndex = 0;
    if (mover == Movement.Horizonal)
    {
      if (row < 0 || HorizontalDrawCount <= row)
      {
        return null;
      }
      itemIndex = column * HorizontalDrawCount + row;
      if (ItemCount <= itemIndex)
      {
        return null;
      }
    }
    else
    {
      if (column < 0 || VerticalDrawCount <= column)
      {
        return null;
      }
      itemIndex = column + row * VerticalDrawCount;
      if (ItemCount <= itemIndex)
      {
        return null;
      }
    }
    index = itemIndex;
    return getWidgetByItemIndex(itemIndex);
  }

  public T getComponentOnLastHit<T>() where T : Component
  {
    var widget = getWidgetOnLastHit();
    if (widget == null)
    {
      return null;
    }
    return widget.GetComponent<T>();
  }

  public T getComponentOnLastHit<T>(out int index) where T : Component
  {
    var widget = getWidgetOnLastHit(out index);
    if (widget == null)
    {
      return null;
    }
    return widget.GetComponent<T>();
  }

  /// <summary>
  /// Runs Update at once so the pool matches the current scroll, then reports every active widget,
  /// not only the ones just shifted.
  /// </summary>
  public void notifyUpdate()
  {
    Update();
    int index;
    UIWidget[] widgets;
    getAvailableWidget(out index, out widgets);
    updateWidgetsEvt(index, widgets);
  }

  public void init()
  {
  }

  /// <summary>
  /// When the chosen axis has no scrollbar, a UIScrollBar is added to this object at value 0 so
  /// ScrollValue has one to read and write. The touch handlers are also wired here.
  /// </summary>
  private void Awake()
  {
    if (ScrollView.horizontalScrollBar != null)
    {
      horizontalScrollBarObject = ScrollView.horizontalScrollBar.gameObject;
    }
    if (ScrollView.verticalScrollBar != null)
    {
      verticalScrollBarObject = ScrollView.verticalScrollBar.gameObject;
    }

    if (Mover == Movement.Horizonal &&
        ScrollView.horizontalScrollBar == null)
    {
      ScrollView.horizontalScrollBar = gameObject.AddComponent<UIScrollBar>();
      ScrollView.horizontalScrollBar.value                       = 0.0f;
    }
    if (Mover == Movement.Vertical && ScrollView.verticalScrollBar == null)
    {
      ScrollView.verticalScrollBar = gameObject.AddComponent<UIScrollBar>();
      ScrollView.verticalScrollBar.value                     = 0.0f;
    }

    prevMover = Mover;
    if (Mover == Movement.Horizonal)
    {
      ScrollView.movement = UIScrollView.Movement.Horizontal;
    }
    else
    {
      ScrollView.movement = UIScrollView.Movement.Vertical;
    }

    observeEvt();

    gameObject.AddComponent<Gui.AutoFrameRateScrollView>();
  }

  IEnumerator Start()
  {
    yield return null;

    evrovel.unity.Utils.Destroy(targets.GetComponent<UIWidget>(), false);
  }

  /// <summary>
  /// OnPress false goes to the collider object so receivers there start with no press held.
  /// </summary>
  void OnEnable()
  {
    Camouflage.gameObject.SendMessage(
      "OnPress", false, SendMessageOptions.DontRequireReceiver);
  }

  /// <summary>
  /// Keeps the touch collider at the panel's size every frame, handles a changed Mover, then shifts
  /// the pool for the current scroll position.
  /// </summary>
  void Update()
  {
    bxcCamouflage.size = new Vector3(Panel.width, Panel.height, 1);

    if (prevMover != Mover)
    {
      ItemCount = colcount;
      if (Mover == Movement.Horizonal)
      {
        ScrollView.movement = UIScrollView.Movement.Horizontal;
      }
      else
      {
        ScrollView.movement = UIScrollView.Movement.Vertical;
      }
    }

    if (mover == Movement.Horizonal)
    {
      updateViewHorizontal();
    }
    else
    {
      updateViewVertical();
    }
  }

  void OnDisable()
  {
    onRelease();
  }

  /// <summary>
  /// Finds the first column in view and moves whole columns between the pool's ends. lastColumn
  /// uses integer division, so Ceil has nothing to round: 10 items at 4 per column gives 2.
  /// Scrolling and the scrollbar are turned off when all columns plus the cover are narrower than
  /// the panel.
  /// </summary>
  void updateViewHorizontal()
  {
    float offset        = coverSize.x * Targets.transform.localScale.x;
    float scrolled      = (SizeWidget.width - Panel.width) * ScrollValue - offset;
    if (scrolled < 0)
    {
      scrolled = 0;
    }

    int column      = 0;
    int lastColumn =
      (ItemCount == 0) ?
      0 : (int)Mathf.Ceil((float)((ItemCount - 1) / horizontalDrawCount));
    bool scrollable = (lastColumn + 1) * WidgetSize.x + coverSize.x >= Panel.width;
    ScrollView.enabled = scrollable;
    if (horizontalScrollBarObject != null)
    {
      horizontalScrollBarObject.SetActive(scrollable);
    }
    // When the view runs past the last column, column is pulled back so the view ends on it, or
    // set to 0 if every column fits. Example: panel 350, 100-wide cells give 4 visible columns;
    // with lastColumn 9, column becomes 6.
    if (WidgetSize.x > 0)
    {
      column      = (int)Mathf.Floor(scrolled / WidgetSize.x);
      int endColumn =
        (int)Mathf.Floor((scrolled + Panel.width - 1) / WidgetSize.x);
      if (endColumn > lastColumn)
      {
        int visibleColumns = (int)Mathf.Ceil(Panel.width / WidgetSize.x);
        if (visibleColumns > lastColumn)
        {
          column = 0;
        }
        else
        {
          column = lastColumn - visibleColumns + 1;
        }
      }
    }

    // Columns 0 and 1 share one pool layout, because the pool starts at item 0 for both. So
    // reaching column 1 or leaving column 0 moves nothing, which is why column > 1 is required and
    // col 0 is skipped.
    if (prevColumn != column)
    {
      if (prevColumn < column && column > 1)
      {
        var updated = new List<UIWidget>();
        for (var col = prevColumn; col < column; col++)
        {
          if (col == 0)
          {
            continue;
          }

          // The pool's front column holds column col-1. Each of its widgets moves to the back and
          // takes the item one pool-length further on. Example: 4 per column, 24 widgets, col 2:
          // items 4..7 become 28..31. Items past the count are hidden and not reported.
          var baseIndex = (col - 1) * horizontalDrawCount;
          for (var row = 0; row < horizontalDrawCount; row++)
          {
            var itemIndex = baseIndex + listWidgets.Count + row;
            var widget = listWidgets[0];
            listWidgets.Add(widget);
            listWidgets.RemoveAt(0);
            widget.transform.localPosition = getPos(itemIndex);

            if (itemIndex >= colcount)
            {
              widget.gameObject.SetActive(false);
            }
            else
            {
              widget.gameObject.SetActive(true);
              updated.Add(widget);
            }
          }
        }

        if (updated.Count > 0)
        {
          // The first reported item is the first recycled one: with prevColumn 2, 4 per column and
          // 24 widgets, (2-1)*4+24 = 28.
          updateWidgetsEvt(Mathf.Max(0, prevColumn         - 1) *
            horizontalDrawCount +
            listWidgets.Count, updated.ToArray());
        }
      }
      else if (column < prevColumn)
      {
        // Walking back, each step moves the widgets at the pool's end to the front for column
        // col-1, last row first, so they end up in ascending order.
        var updated = new List<UIWidget>();
        for (var col = prevColumn - 1; col >= column; col--)
        {
          // 後ずさりは先頭には行かない
          if (col == 0)
          {
            break;
          }

          var baseIndex = (col - 1) * horizontalDrawCount;
          for (var row = horizontalDrawCount - 1; row >= 0; row--)
          {
            var widget =
              listWidgets[
                listWidgets.Count - 1];
            listWidgets.Insert(0, widget);
            listWidgets.RemoveAt(listWidgets.Count - 1);
            widget.transform.localPosition
              = getPos(baseIndex + row);
            widget.gameObject.SetActive(true);
            // Removing and re-adding keeps each widget in the list only once, under the item it
            // ended on, when a long jump reuses the same widget twice.
            updated.Remove(widget);
            updated.Add(widget);
          }
        }

        if (updated.Count > 0)
        {
          // col 0 is never processed, so the lowest column placed is column-1, or 0 when column is
          // 0. Setting column to 1 gives item 0 as the first index, and prevColumn is then stored
          // as 1, which has the same layout as column 0.
          if (column == 0)
          {
            column = 1;
          }
          // Widgets were collected from highest item to lowest; reversing puts them in ascending
          // order to match the first index.
          updated.Reverse();
          updateWidgetsEvt((column - 1) *
            horizontalDrawCount, updated.ToArray());
        }
      }
    }
    prevColumn = column;
  }

  /// <summary>
  /// Same steps as updateViewHorizontal, using rows of VerticalDrawCount and heights in place of
  /// columns and widths.
  /// </summary>
  void updateViewVertical()
  {
    float offset        = coverSize.y * Targets.transform.localScale.y;
    float scrolled      =
      (SizeWidget.height - Panel.height) * ScrollValue - offset;
    if (scrolled < 0)
    {
      scrolled = 0;
    }

    int row        = 0;
    int lastRow = ((ItemCount == 0) ?
                        0 :
                        (int)Mathf.Ceil((float)((ItemCount - 1) / VerticalDrawCount)));
    bool scrollable = (lastRow + 1) * WidgetSize.y + coverSize.y >= Panel.height;
    ScrollView.enabled = scrollable;
    if (verticalScrollBarObject != null)
    {
      verticalScrollBarObject.SetActive(scrollable);
    }
    if (WidgetSize.y > 0)
    {
      row      = (int)Mathf.Floor(scrolled / WidgetSize.y);
      int endRow = (int)
      Mathf.Floor((scrolled + Panel.height - 1) / WidgetSize.y);
      if (endRow > lastRow)
      {
        int visibleRows = (int)Mathf.Ceil(Panel.height / WidgetSize.y);
        if (visibleRows > lastRow)
        {
          row = 0;
        }
        else
        {
          row = lastRow - visibleRows + 1;
        }
      }
    }

    if (prevRow != row)
    {
      if (prevRow < row && row > 1)
      {
        var updated = new List<UIWidget>();
        for (var r = prevRow; r < row; r++)
        {
          if (r == 0)
          {
            continue;
          }

          var baseIndex = (r - 1) * VerticalDrawCount;
          for (var col = 0; col < VerticalDrawCount; col++)
          {
            // The front row holds row r-1, and its widgets take the items one pool-length further
            // on.
            var itemIndex = baseIndex + listWidgets.Count + col;
            var widget = listWidgets[0];
            listWidgets.Add(widget);
            listWidgets.RemoveAt(0);
            widget.transform.localPosition
              = getPos(itemIndex);

            if (itemIndex >= colcount)
            {
              widget.gameObject.SetActive(false);
            }
            else
            {
              widget.gameObject.SetActive(true);
              updated.Add(widget);
            }
          }
        }

        if (updated.Count > 0)
        {
          updateWidgetsEvt(Mathf.Max(0, prevRow - 1) * VerticalDrawCount + listWidgets.Count, updated.ToArray());
        }
      }
      else if (row < prevRow)
      {
        var updated = new List<UIWidget>();
        for (var r = prevRow - 1; r >= row; r--)
        {
          // 後ずさりは先頭には行かない
          if (r == 0)
          {
            break;
          }

          var baseIndex = (r - 1) * VerticalDrawCount;
          for (var col = VerticalDrawCount - 1; col >= 0; col--)
          {
            var widget = listWidgets[listWidgets.Count - 1];
            listWidgets.Insert(0, widget);
            listWidgets.RemoveAt(listWidgets.Count - 1);
            widget.transform.localPosition = getPos(baseIndex + col);
            widget.gameObject.SetActive(true);
            updated.Remove(widget);
            updated.Add(widget);
          }
        }

        if (updated.Count > 0)
        {
          if (row == 0)
          {
            row = 1;
          }
          updated.Reverse();
          updateWidgetsEvt((row - 1) * VerticalDrawCount, updated.ToArray());
        }
      }
    }
    prevRow = row;
  }

  /// <summary>
  /// Gives the centre of an item's cell in targets' unscaled local space, with y going negative
  /// downward and z fixed at 1. Horizontal fills each column top to bottom; vertical fills each row
  /// left to right. Example: horizontal, 100x50 cells, 4 per column, item 9: x = 50+100*2 = 250, y
  /// = -25-50*1 = -75, minus cover.y.
  /// </summary>
  Vector3 getPos(int iListIndex)
  {
    Vector3 pos;

    if (mover == Movement.Horizonal)
    {
      pos = new Vector3(
        widgetSize.x / 2 +
        widgetSize.x * Mathf.Floor(
          iListIndex / horizontalDrawCount),
        -widgetSize.y / 2 - widgetSize.y * (iListIndex % horizontalDrawCount), 1.0f);
      pos.y -= CoverSize.y;
    }
    else
    {
      pos = new Vector3(
        widgetSize.x / 2 + widgetSize.x * (iListIndex % VerticalDrawCount),
        -widgetSize.y / 2 - widgetSize.y *
        Mathf.Floor(iListIndex / VerticalDrawCount), 1.0f);
      pos.x += CoverSize.x;
    }
    return pos;
  }

  /// <summary>
  /// Uses the parent's BoxCollider when none is assigned; with neither, no touch handling is set
  /// up. All three handlers share the captured index, so a release reports whatever the latest
  /// press or long-press lookup stored.
  /// </summary>
  void observeEvt()
  {
    if (bxcCamouflage == null)
    {
      bxcCamouflage
        = transform.parent.GetComponent<BoxCollider>();
      if (bxcCamouflage == null)
      {
        return;
      }
    }

    int index = 0;
    var listener = kgUIEventListener.Get(bxcCamouflage.gameObject);
    // Presses are ignored while TouchEnabled is false. A press that hits no item leaves selectwig
    // null, so its release raises nothing.
    listener         .onPress += (go, isPressed) =>
    {
      if (!TouchEnabled)
      {
        return;
      }

      if (isPressed)
      {
        selectwig = getWidgetOnLastHit(out index);
        if (selectwig == null)
        {
          return;
        }
        selectwig.transform.localScale = pressedScale;

        onPressEvt(true, index, selectwig);
      }
      else
      {
        if (selectwig != null)
        {
          onPressEvt(false, index, selectwig);
        }

        onRelease();
      }
    };
    listener.onClick += (go) =>
    {
      if (!TouchEnabled)
      {
        return;
      }

      var widget = getWidgetOnLastHit(out index);
      if (widget != null)
      {
        onClickEvt(index, widget);
      }
    };
    // Registered only once, so whether long press works depends on longPressTime and TouchEnabled
    // as they were in Awake.
    if (longPressTime > 0 && TouchEnabled)
    {
      listener.addLongPressedEvt(
        longPressTime,
        (go, isLongPressed) =>
        {
          if (isLongPressed)
          {
            var ldWidget = getWidgetOnLastHit(out index);
            if (ldWidget != null)
            {
              onLongPressEvt(index, ldWidget);
            }
          }
          else
          {
            // On a false notification, the pool is resynced by running Update.
            Update();
          }
        },
        true);
    }
  }
}
