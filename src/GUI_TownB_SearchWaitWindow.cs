/*
 * Blocking wait window. Showing it turns off Gui.Root input and hiding restores it. Hide also
 * re-enables the black backdrop, so the next Show starts with it visible.
 */
using UnityEngine;

//===================================================
/// <summary>
/// GUIタウン用の検索待ちウィンドウです
/// </summary>
[Gui.PrefabPath("Gui/SearchWaitWindow")]
public class GUI_TownB_SearchWaitWindow : Gui.SingletonBase<GUI_TownB_SearchWaitWindow> {
    [SerializeField] UISprite blackSprite;
    public bool isEnabledBlack
    {
        get
        {
            return blackSprite.gameObject.activeSelf;
        }
        set
        {
            blackSprite.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// ウィンドウ表示
    /// ・UICameraも制御する
    /// </summary>
    public void Show(bool isShow=true)
    {
        // Input is the inverse of visibility: showing disables input and hiding enables it.
        Gui.Root.Instance.isInputEnabled = !isShow;
        gameObject.SetActive(isShow);
    }
    /// <summary>
    /// ウィンドウ非表示
    /// ・UICameraも制御する
    /// </summary>
    public void Hide()
    {
        Show(false);
        isEnabledBlack = true;
    }
}
