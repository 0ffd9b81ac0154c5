/*
 * Shows a single modal alert with a title, body text, OK and cancel buttons and a dimming
 * background that can also close it. Callers reach it through the lazily found Instance and call
 * show, or showServerCommonError, which builds a standard communication-error body first. Awake
 * wires every close path to close, which hides the panel and fires the stored callback. Depth,
 * background closing and the button toggle are per-show settings: OnDisable puts them back to
 * their defaults, so callers must set them again after each show.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// アラートに表示する情報。
/// </summary>
public class GUI_AlertBasic : MonoBehaviour {

    #region Field

    // アラートのパネル
    [SerializeField]
    private UIPanel panel;
    // アラートのタイトル
    [SerializeField]
    private UILabel titleLabel;
    // アラートの本文
    [SerializeField]
    private UILabel baseTextLabel;

    // 下にある黒い画面を閉じられるようのスプライト
    [SerializeField]
    private UISprite background;
    // OKボタン
    [SerializeField]
    private UIButton okButton;
    // キャンセルボタン
    [SerializeField]
    private UIButton cancelButton;

    // 反応する黒い壁が有るか( trueで有効 )
    private bool canClosed = true;
    /// <summary>
    /// When false, clicks on the background are ignored, so only the buttons can dismiss the alert.
    /// </summary>
    public bool CanClosed
    {
        get { return canClosed; }
        set { canClosed = value; }
    }

    // シングルトンinstance
    private static GUI_AlertBasic instance;
    /// <summary>
    /// Resolved on first access by searching the loaded scene; it stays null until an alert object
    /// exists in the scene.
    /// </summary>
    public static GUI_AlertBasic Instance { get { if (instance == null) instance = GameObject.FindObjectOfType<GUI_AlertBasic>(); return instance; } }

    // 閉じるときに起こすイベント
    private System.Action onClicked;

    // 初期のパネルデプス
    private int defaultPanelDepth;

    #endregion

    #region Properties

    /// <summary>
    /// アラートの深さ。
    /// </summary>
    public int PanelDepth
    {
        // With no panel assigned, the getter returns 0 and the setter does nothing.
        get
        {
            if (panel != null)
            {
                return panel.depth;
            }
            else
            {
                return 0;
            }
        }
        set
        {
            if (panel == null)
            {
                return;
            }

            panel.depth = value;
        }
    }

    public bool IsActiveCancelButton
    {
        get
        {
            return okButton.gameObject.activeSelf;
        }
        set
        {
            okButton.gameObject.SetActive(value);
        }
    }

    #endregion Properties

    #region Public Method

    /// <summary>
    /// アラートを表示する。
    /// </summary>
    /// <param name="title">アラートのタイトル</param>
    /// <param name="baseText">アラートの文章本文</param>
    /// <param name="_onClicked">閉じるボタンを押したときに行うイベント</param>
    public void show(string title, string baseText, System.Action _onClicked = null)
    {
        // A new show replaces any callback from an earlier show that has not been closed yet.
        titleLabel.text = title;
        baseTextLabel.text = baseText;
        onClicked = _onClicked;
        panel.gameObject.SetActive(true);
    }
    /// <summary>
    /// サーバー通信に失敗したことを伝えるアラートを作成する。
    /// </summary>
    /// <param name="statusCode">エラーコード</param>
    public void showServerCommonError(int statusCode, Share.SERVER_CODE sErrorCode,  System.Action _onClicked = null)
    {
        // A status code of 0 falls back to the integer value of the server error code, so the
        // message always shows some code; a nonzero status such as 503 is shown as is.
        if (statusCode == 0)
        {
            statusCode = (int)sErrorCode;
        }

        StringBuilder sb = new StringBuilder();

        sb.AppendLine("通信エラーが発生したため");
        sb.AppendLine("実行できませんでした。");
        sb.AppendLine("通信環境の良いところで再度お試し下さい。");
        // AppendFormat adds no trailing newline, so the code ends the body.
        sb.AppendFormat("エラーコード：{0}", statusCode);

        show("通信エラーが発生しました", sb.ToString(), _onClicked);
    }
    #endregion Public Method

    #region Private Method

    private void Awake()
    {
        if (panel != null)
        {
            // Stored once so that reset can return the depth to this value after a caller raised
            // it.
            defaultPanelDepth = panel.depth;
        }
        UIEventListener.Get(cancelButton.gameObject).onClick += close;
        UIEventListener.Get(okButton.gameObject).onClick += close;
        // Unlike the buttons, a background click first checks CanClosed and reports a CLOSE game
        // action through ShareAction when one exists.
        UIEventListener.Get(background.gameObject).onClick += delegate(GameObject obj)
        {
            if (!CanClosed) return;
            ShareAction sa = ShareAction.Instance;
            if(sa != null) sa.GameAction(Share.ACTION.CLOSE, null);
            close(obj);
        };
    }

    /// <summary>
    /// Whenever this component is disabled, the per-show settings go back to their defaults.
    /// </summary>
    private void OnDisable()
    {
        reset();
    }

    private void close(GameObject obj)
    {
        // The panel is hidden before the callback runs, so a callback that calls show again leaves
        // the new alert open.
        panel.gameObject.SetActive(false);
        if (onClicked != null)
        {
            System.Action callback = onClicked;
            // Cleared before it runs, so one show fires its callback at most once.
            onClicked = null;
            callback();
        }
    }

    private void reset()
    {
        PanelDepth = defaultPanelDepth;
        CanClosed = true;
        // Sets the OK button's object active, because the property toggles that button.
        IsActiveCancelButton = true;
    }

    #endregion Private Method
}
