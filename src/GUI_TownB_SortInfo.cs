/*
 * Builds a drop-down sort selector. setSortTypes or setSortText turns a list of sort names into
 * one cloned button per name inside a grid, and the chosen name is copied onto the main sort
 * button's label. Clicking the sort button opens the selection panel. Picking an entry, the close
 * button or the blocker hides the panel again, and an entry click also reports its index through
 * onSelected. Opening pushes a back-key notifier and closing pops it, so opens and closes must
 * stay paired.
 */
using System.Linq;
using Share;
using UnityEngine;

/// <summary>
/// ソートボタンやリストを設定する
/// </summary>
[GUI_TownB_SideContensAttribute("GUI/SideContents/SortInfo", 0f, -50f)]
public class GUI_TownB_SortInfo : GUI_TownB_SideContents
{
  [SerializeField]
  private UIButton _sortButton;                  // ソートボタン

  [SerializeField]
  private UIButton _closeButton;                 // 閉じるボタン

  [SerializeField]
  private UISprite _buttonBlocker;                 // ボタンブロッカー

  [SerializeField]
  private UIPanel _sortPanel;                   // ソートを選択するパネル

  [SerializeField]
  private UISprite _backgroundSprite;           // 背景のスプライト

  [SerializeField]
  private UIGrid _sortLabelGrid;                // ソート名を表示するグリッド

  [SerializeField]
  private UISprite _sprite;                     // ベースにするスプライト

  /// <summary>
  /// Copy of the names from the last setSortText call; it stays null until then, and while null
  /// setOpenLabel does nothing.
  /// </summary>
  private string[] _sortNames;

  /// <summary>
  /// Created in Awake and pushed only while the panel is open, so the back action closes the list
  /// the same way the blocker does.
  /// </summary>
  private BackNotifier _backNotifier;

  /// <summary>
  /// Starts with an empty handler so it can be raised without a null check.
  /// </summary>
  public event System.Action<int> onSelected = _ => { };

  // ソートボタン
  public UIButton sortButton
  {
    get
    {
      return _sortButton;
    }
  }

  public UIPanel panel
  {
    get
    {
      return _sortPanel;
    }
  }

  // ソートボタンを設定する
  // 表示ソートボタンラベルのリストを文字列配列にして設定
  public void setSortTypes(Share.SORT_TYPE[] types, int index = 0)
  {
    // Maps each sort type to its display name through SortNameAttribute and hands the rest of the
    // work to setSortText.
    var sortNameArray = types.Select(e => Share.SortNameAttribute.GetName(e)).ToArray();
    setSortText(sortNameArray, index);
  }

  // ソートボタンを設定する
  // 表示ソートボタンラベルのリストを文字列配列にして設定
  public void setSortText(string[] names, int index = 0)
  {
    // Select plus ToArray builds a new array, so later changes to the caller's array do not alter
    // the stored names.
    _sortNames = names.Select(sortName => sortName).ToArray();

    // Removes the buttons from a previous call so repeated calls do not stack entries.
    evrovel.unity.Utils.DestroyAllChildren(_sortLabelGrid);

    // ボタン作成
    for (int i = 0; i < _sortNames.Length; i++)
    {
      var name = _sortNames[i];

      // Each entry is a clone of _sprite; its first child must carry the UILabel read below.
      GameObject childobj = NGUITools.AddChild(_sortLabelGrid.gameObject, _sprite.gameObject);
      // Names are zero-padded to two digits, e.g. index 3 gives SortButton03.
      childobj.name = "SortButton" + i.ToString("D2");

      UILabel label = childobj.transform.GetChild(0).GetComponent<UILabel>();
      label.Text = name;
      // Two-character names are shifted 15 units; every other length keeps offset 0.
      label.localOffetX = (name.Length == 2) ? 15 : 0;

      // Click handlers are hooked only at play time, so a list built in the editor has buttons
      // without behaviour.
      if (Application.isPlaying)
      {
        // Copies the loop variable so each closure keeps its own index instead of sharing i.
        int arg = i;
        UIEventListener.Get(childobj).onClick += o =>
        {
          // Updates the main label, notifies listeners with the index, then closes the panel,
          // which pops the back notifier.
          setOpenLabel(arg);
          this.onSelected(arg);
          this.showSelectPanel(false);
        };
      }
    }

    // Shows the initial selection; an index past the end leaves the label unchanged.
    setOpenLabel(index);

    UIWidget buttonWidget = _sortLabelGrid.GetComponent<UIWidget>();
    // Extends the grid widget down over all rows: with cellHeight 40 and 5 names the bottom anchor
    // is -200 + 20 = -180.
    buttonWidget.bottomAnchor.absolute = (int)(-1 * _sortLabelGrid.cellHeight * _sortNames.Length) + (int)(_sortLabelGrid.cellHeight / 2);
    Vector3 localScale = Vector3.one;

    // 最下段にスペースを入れている場合のUI調整
    if (_sortNames.Length == 11)
    {
      localScale = new Vector3(0.95f, 0.95f, 1f);
    }
    panel.transform.localScale = localScale;
  }

  // 現在のソートを表示する
  public void setOpenLabel(int index)
  {
    if (_sortNames == null || _sortNames.Length <= index)
    {
      return;
    }

    string name = _sortNames[index];

    // ボタンの親から検索
    UILabel label = Gui.Root.FindComponentInChildren<UILabel>(_sortButton.transform);
    label.Text = name;
    label.localOffetX = (name.Length == 2) ? 15 : 0;
  }

  void Start()
  {
    // Opening also re-lays out the grid entries once the panel is active.
    UIEventListener.Get(_sortButton.gameObject).onClick += _ =>
    {
      this.showSelectPanel(true);
      this._sortLabelGrid.Reposition();
    };

    UIEventListener.Get(_closeButton.gameObject).onClick += _ =>
    {
      this.showSelectPanel(false);
    };

    UIEventListener.Get(_buttonBlocker.gameObject).onClick += _ =>
    {
      ShareAction.instance.GameAction(Share.ACTION.CLOSE, null);
      this.showSelectPanel(false);
    };
  }

  // セットアップレイアウト
  // コンテンツのレイアウトを調整する
  public override void setupLayout(GUI_TownB_ContentsLayout layout)
  {
    // Targets the left and right anchors of this widget, and the left, right and top anchors of
    // the grid widget, at the main frame; the grid's bottom anchor offset is set in setSortText.
    UIRect.AnchorPoint anchor;
    UIWidget widget = this.GetComponent<UIWidget>();
    anchor = widget.leftAnchor;
    anchor.target = layout.MainFrame;
    anchor = widget.rightAnchor;
    anchor.target = layout.MainFrame;

    // ソートラベルの設定
    UIWidget buttonWidget = _sortLabelGrid.GetComponent<UIWidget>();
    anchor = buttonWidget.leftAnchor;
    anchor.target = layout.MainFrame;
    anchor = buttonWidget.rightAnchor;
    anchor.target = layout.MainFrame;
    anchor = buttonWidget.topAnchor;
    anchor.target = layout.MainFrame;
  }

  void Awake()
  {
    // Places the sort panel two depth levels above the main content panel.
    this._sortPanel.depth = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance.panel.depth + 2;

    // The back-key handler runs the same steps as a blocker click: the close action, then hiding
    // the panel.
    this._backNotifier = new BackNotifier(() =>
    {
      ShareAction.instance.GameAction(Share.ACTION.CLOSE, null);
      this.showSelectPanel(false);
    }, false, 0.5f);
  }

  /// <summary>
  /// Each call pushes or pops one back notifier, so every show must be matched by one hide.
  /// </summary>
  void showSelectPanel(bool isShow)
  {
    _sortPanel.gameObject.SetActive(isShow);
    if (isShow)
    {
      BackObserver.config.Push(this._backNotifier);
    }
    else
    {
      BackObserver.config.Pop();
    }
  }
}
