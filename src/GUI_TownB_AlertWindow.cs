using UnityEngine;
using System.Collections.Generic;

[System.Obsolete("Use AlertWindowEx instead.")]
public class GUI_TownB_AlertWindow : GUI_TownB_BaseWindow
{
    [SerializeField]
    private UILabel BoxText;  // ウィンドウに表示させるテキスト
    [SerializeField]
    private UIButton btCommandCancel;

    private List<EventDelegate> increaseButtonCallbacks;

    private int oldDepth = -1;

    /// <summary>
    /// ウィンドウを開く
    /// </summary>
    /// <param name="title">ウィンドウタイトル</param>
    /// <param name="text">メッセージ</param>
    /// <param name="callback">OKの時に呼ばれるイベント</param>
    public void Show(
        string title,
        string text,
        List<EventDelegate> callback = null)
    {
        this.m_TitleLabel.text = title;
        BoxText.text = text;
        
        this.gameObject.SetActive(true);

        this.increaseButtonCallbacks = callback;
    }

    /// <summary>
    /// Remembers the parent panel's depth so Closing can restore it after the window is shown at
    /// the given depth.
    /// </summary>
    public void ShowDepth(string title, string text, int depth, List<EventDelegate> callback = null)
    {
        var parentPanel = transform.parent.GetComponent<UIPanel>();
        this.oldDepth = parentPanel.depth;
        parentPanel.depth = depth;

        Show(title, text, callback);
    }

    public void OnClickAccept()
    {
        // The OK callbacks run before the window closes.
        EventDelegate.Execute(this.increaseButtonCallbacks);
        
        this.OnClickCloseBox();
    }

    protected override void Closing()
    {
        // The depth is restored only if a value of 0 or above was saved, so a negative saved depth
        // is never put back.
        if (this.oldDepth >= 0)
        {
            var parentPanel = transform.parent.GetComponent<UIPanel>();
            parentPanel.depth = this.oldDepth;
            this.oldDepth = -1;
        }
    }
}
