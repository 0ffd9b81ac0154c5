/*
 * Loading overlay that fades a panel in and out and blocks user actions while it is shown. It
 * starts fully transparent, and Start begins a 0.5 second fade-in at once. EndLoad fades it out.
 * When that fade ends, it re-enables user actions and sends CompleteMessageMethodName to
 * CompleteMessageTarget. iTween passes each fade value to OnUpdateFade by method name.
 */
using UnityEngine;

/// <summary>
/// ロード画面プロパティ。
/// このコンポーネントをアタッチしたゲームオブジェクトのメソッドを
/// 呼び出します。
/// </summary>
public class GUI_Load_Properties : MonoBehaviour {

    #region Field

    // Panelオブジェクト
    [SerializeField]
    private UIPanel panel;
    // ロゴアニメーション
    [SerializeField]
    private UISpriteAnimation logoAnimation;

    public GameObject CompleteMessageTarget;
    public string CompleteMessageMethodName;

    #endregion Field

    #region Method

    /// <summary>
    /// Awakeイベント。
    /// </summary>
    private void Awake()
    {
        // Starts invisible so that the fade-in begins from nothing.
        panel.alpha = 0f;
    }

    /// <summary>
    /// Startイベント。
    /// </summary>
    private void Start()
    {
        StartLoad();
    }

    /// <summary>
    /// Updateイベント。
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// ロード開始。
    /// </summary>
    public void StartLoad()
    {
        // User actions stay disabled until a fade-out started by EndLoad completes.
        GUI_UserActionEventSetting.SetUseAction(false);
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "onupdate", "OnUpdateFade"));
    }

    /// <summary>
    /// ロード終了。
    /// </summary>
    public void EndLoad()
    {
        // Only the fade-out has an oncomplete handler, so only ending the load restores input and
        // sends the message.
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "onupdate", "OnUpdateFade", "oncomplete", "OnCompleteFade"));
    }

    /// <summary>
    /// フェードイベント。
    /// </summary>
    /// <param name="alpha"></param>
    private void OnUpdateFade(float alpha)
    {
        panel.alpha = alpha;
    }

    /// <summary>
    /// フェードの完了イベント。
    /// </summary>
    private void OnCompleteFade()
    {
        GUI_UserActionEventSetting.SetUseAction(true);

        // DontRequireReceiver means a target without a matching method raises no error.
        if (CompleteMessageTarget != null && CompleteMessageMethodName != string.Empty)
        {
            CompleteMessageTarget.SendMessage(CompleteMessageMethodName, SendMessageOptions.DontRequireReceiver);
        }
    }



    #endregion Method
}
