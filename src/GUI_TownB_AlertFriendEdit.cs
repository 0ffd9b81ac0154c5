/*
 * Shows a yes/no confirmation window for four friend actions: approving a request, deleting a
 * request, deleting a friend, and sending a request. Each Show method stores the caller's
 * yes-callback, sets the title, button labels and message, fills the friend info widget, and opens
 * the window at m_windowRect. Accept hides the window and then runs the stored callback, while
 * cancel only hides it. Both delete variants paint the accept button deep red, and closing
 * restores the yellow sprite name cached in Awake. That restore relies on Awake having run before
 * the first close.
 */
#pragma warning disable 1591
using UnityEngine;
using Share;
using GUIEnum;

/// <summary>
/// フレンドポップアップコンテンツ
/// </summary>
[GUI_TownB_Alert( "GUI/Alert/FriendEdit" )]
public class GUI_TownB_AlertFriendEdit : GUI_TownB_AlertContentBase
{
    #region SerializeField

    /// <summary>喬鎔儋陳錻蟒</summary>
    [SerializeField]
    private UIButton m_cancelButton;

    /// <summary>喬鎔儋陳錻蟒</summary>
    [SerializeField]
    private UILabel m_cancelLabel;

    /// <summary>痒筍儋陳錻蟒</summary>
    [SerializeField]
    private UIButton m_acceptButton;

    /// <summary>痒筍儋陳錻蟒</summary>
    [SerializeField]
    private UILabel m_acceptLabel;

    /// <summary>フレンド情報ウィジジェット</summary>
    [SerializeField]
    private GUI_TownB_FriendInfoSimple m_tiFisiWidget;

    /// <summary>珪跌曌鯉場</summary>
    [SerializeField]
    private UILabel m_messageLabel;

    #endregion

    #region PrivateMember

    /// <summary> ウィンドウサイズ </summary>
    [SerializeField]
    private Rect m_windowRect;

    /// <summary>
    /// Set by every Show call and invoked directly by OnClickAcceptButton, so cbYes must not be
    /// null. Only the callback from the most recent Show call is kept.
    /// </summary>
    private System.Action m_onYesEvtCallback;

    /// <summary> 削除ボタンの初期色 </summary>
    string m_deleteButtonSpriteName;

    #endregion

    #region CONSTRUCTOR

    /// <summary>
    /// Caches the medium yellow button sprite name that closing writes back to the accept button,
    /// undoing the deep red set by the delete dialogs.
    /// </summary>
    private void Awake()
    {
        m_deleteButtonSpriteName = GUI_SpriteName.Instance.GetButtonIcon(
                                ButtonSize.M,
                                ButtonColor.yellow
                            );

        // Runs once per instance, before any Show call fills the widget.
        m_tiFisiWidget.UnitSimpleView.removeButtionComponent();
    }

    #endregion

    #region PUBLIC METHOD

    /// <summary>
    /// 承認操作のウィンドウを表示します
    /// </summary>
    /// <param name="item"></param>
    /// <param name="cbYes"></param>
    public void ShowFriendApproval( FriendData item, System.Action cbYes )
    {
        // Replaces any callback left over from an earlier dialog that was cancelled.
        m_onYesEvtCallback = cbYes;

        Title = "承認の確認";
        m_cancelLabel.text = "やめる";
        m_acceptLabel.text = "承認する";

        m_messageLabel.text = string.Format(
                                "このユーザーからのフレンド申請を承認して\n" +
                                "フレンド登録します。\n" +
                                "よろしいですか？"
                            );

        // All four variants fill the same friend info widget, so the dialog always shows the user
        // the action applies to.
        SetTroopsData( item );

        // Every variant opens with the same serialized rectangle, so all four messages must fit
        // one window size.
        show( m_windowRect );
    }

    /// <summary>
    /// 承認削除操作のウィンドウを表示します
    /// </summary>
    /// <param name="item"></param>
    /// <param name="cbYes"></param>
    public void ShowFriendApprovalDelete( FriendData item, System.Action cbYes )
    {
        m_onYesEvtCallback = cbYes;

        Title =     "削除の確認";
        m_cancelLabel.text =    "やめる";
        m_acceptLabel.text =    "削除する";
        // Only the two delete dialogs recolor the button. Approval and request dialogs rely on
        // closing having reset the sprite to yellow.
        m_acceptButton.GetComponent<UISprite>().spriteName = GUI_SpriteName.Instance.GetButtonIcon(
                                                                        ButtonSize.M,
                                                                        ButtonColor.deepRed
                                                                    );

        m_messageLabel.text = string.Format(
                                "このユーザーからのフレンド申請を削除します。\n" + 
                                "削除したフレンド申請は元に戻せませんが\n" + 
                                "本当によろしいですか？"
                            );

        SetTroopsData( item );

        show( m_windowRect );
    }

	/// <summary>
    /// フレンド削除操作のウィンドウを表示します
    /// </summary>
    /// <param name="item"></param>
    /// <param name="cbYes"></param>
    public void ShowFriendDelete( FriendData item, System.Action cbYes )
    {
        m_onYesEvtCallback = cbYes;

        Title =     "削除の確認";
        m_cancelLabel.text =    "やめる";
        m_acceptLabel.text =    "削除する";
        // Same recolor as the request-delete dialog; closing reverts it.
        m_acceptButton.GetComponent<UISprite>().spriteName = GUI_SpriteName.Instance.GetButtonIcon(
                                                                        ButtonSize.M,
                                                                        ButtonColor.deepRed
                                                                    );

        m_messageLabel.text = string.Format(
                                "このフレンドを削除します。\n" + 
                                "削除したフレンドは元に戻せませんが\n" + 
                                "本当によろしいですか？"
                            );

        // The widget is filled after the labels, just before the window is shown.
        SetTroopsData( item );

        show( m_windowRect );
    }

    /// <summary>
    /// フレンド申請操作のウィンドウを表示します
    /// </summary>
    /// <param name="item"></param>
    /// <param name="cbYes"></param>
    public void ShowFriendRequest( FriendData item, System.Action cbYes )
    {
        m_onYesEvtCallback = cbYes;

        Title       = "フレンド申請の確認";
        m_cancelLabel.text      = "やめる";
        m_acceptLabel.text      = "申請する";

        m_messageLabel.text = string.Format(
                                "このユーザーにフレンド申請します。\n" + 
                                "よろしいですか？"
                            );

        // The request dialog leaves the accept sprite as closing last set it, which is yellow.
        SetTroopsData( item );

        show( m_windowRect );
    }

    /// <summary>
    /// 賆薹ヶ砐蟲
    /// </summary>
    /// <param name="friendData"></param>
    private void SetTroopsData( FriendData friendData )
    {
        // Passes the FriendData straight to the widget, which does the rendering.
        m_tiFisiWidget.SetFriendData( friendData );
    }

    #endregion

    #region GUI_EVENT

    /// <summary>
    /// 喬鎔薯撩
    /// </summary>
    public void OnClickCancelButton()
    {
        // Cancel drops nothing; the stored callback stays until the next Show overwrites it.
        hide();
    }

    /// <summary>
    /// 痒筍薯撩
    /// </summary>
    public void OnClickAcceptButton()
    {
        // Hide is called before the callback, so a callback that opens another alert does so after
        // this one is asked to close.
        hide();
        m_onYesEvtCallback();
    }

    #endregion

    #region override

    public override void closing()
    {
        // The base closing runs first, then the accept button sprite is reset on every close,
        // whether or not it was recolored.
        base.closing();

        m_acceptButton.GetComponent<UISprite>().spriteName = m_deleteButtonSpriteName;
    }

    #endregion
}

#pragma warning restore 1591
