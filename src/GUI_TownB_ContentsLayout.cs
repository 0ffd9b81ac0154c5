/*
 * Holds the side menu, background and footer widgets of the content layout and exposes their
 * transforms so contents can anchor to them. setupLayout anchors the widgets to the given panel:
 * the side menu on left, right and top, the background on the right only, and the footer on all
 * four sides.
 */
using UnityEngine;
using Gui;

/// <summary>
/// GUIのレイアウト
/// </summary>
[PrefabPath("GUI/Contents/Common/Layout")]
public partial class GUI_TownB_ContentsLayout : MonoBehaviour
{
    [SerializeField]
    private UIWidget _sidemenu;

    [SerializeField]
    private UIWidget _background;

    [SerializeField]
    private UIWidget _footer;

    /// <summary>
    /// 側面トランスフォーム(左)
    /// </summary>
    public Transform SideFrame { get { return _sidemenu.transform; } }

    /// <summary>
    /// フレームトランスフォーム（右から左）
    /// </summary>
    public Transform MainFrame { get { return _background.transform; } }

    /// <summary>
    /// フッタートランスフォーム(ナビゲーション)
    /// </summary>
    public Transform NavigateFrame { get { return _footer.transform; } }


    public UIWidget sideMenu { get { return _sidemenu; } }

    public UIWidget background { get { return _background; } }

    public UIWidget navigateFrame { get { return _footer; } }

    /// <summary>
    /// レイアウト設定
    /// </summary>
    /// <param name="panel"></param>
    public void setupLayout(UIPanel panel)
    {
        Transform parent = panel.transform;

        _sidemenu.leftAnchor.target = parent;
        _sidemenu.rightAnchor.target = parent;
        _sidemenu.topAnchor.target = parent;

        // Only the background's right anchor is set; its other anchors keep what the prefab
        // defines.
        _background.rightAnchor.target = parent;

        _footer.leftAnchor.target = parent;
        _footer.rightAnchor.target = parent;
        _footer.bottomAnchor.target = parent;
        _footer.topAnchor.target = parent;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
