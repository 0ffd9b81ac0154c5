using UnityEngine;

/// <summary>
/// Alertを制御するコンポーネント
/// </summary>
[GUI_TownB_AlertAttribute("GUI/Alert/WebView")]
public class GUI_TownB_AlertWebView : GUI_TownB_AlertContentBase
{
	/// <summary>
	/// width.
	/// </summary>
	public const int AlertWidth = 720;
	/// <summary>
	/// The height of the alert.
	/// </summary>
	public const int AlertHeight = 450;
	/// <summary>
	/// The bt ok.
	/// </summary>
	[SerializeField]
	private UIWidget _btOk;
	/// <summary>
	/// The label.
	/// </summary>
	[SerializeField]
	private UISprite label;
	/// <summary>
	/// The HTML.
	/// </summary>
	[SerializeField]
	private kgHtmlView html;
	/// <summary>
	/// The ok.
	/// </summary>
	[SerializeField]
	private UIButton ok;

	/// <summary>
	/// The messages.
	/// </summary>
	private Share.DialogInformation[] messages;
	/// <summary>
	/// The total.
	/// </summary>
	private int total;
	/// <summary>
	/// The index.
	/// </summary>
	private int index;
	/// <summary>
	/// The width.
	/// </summary>
	private int width;
	/// <summary>
	/// The height.
	/// </summary>
	private int height;
	/// <summary>
	/// The callback.
	/// </summary>
	private System.Action callback;
	/// <summary>
	/// The call will close.
	/// </summary>
	private System.Action callWillClose;
	/// <summary>
	/// The enable input.
	/// </summary>
	private bool enableInput;

	/// <summary>
	/// Show the specified message and callback.
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="callback">Callback.</param>
	public void show(Share.DialogInformation message, System.Action callback)
	{
		// The single-message overloads wrap the message into a one-element array and use the
		// default 720x450 size.
		show(message, AlertWidth, AlertHeight, callback);
	}

	/// <summary>
	/// Show the specified message, width, height and callback.
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="width">Width.</param>
	/// <param name="height">Height.</param>
	/// <param name="callback">Callback.</param>
	public void show(Share.DialogInformation message, int width, int height, System.Action callback)
	{
		show(new Share.DialogInformation[]{message}, width, height, callback);
	}

    /// <summary>
    /// 選択肢なしの表示
    /// </summary>
    public void show(Share.DialogInformation[] messages, System.Action willClose)
    {
        show(messages, AlertWidth, AlertHeight, willClose);
    }

    /// <summary>
    /// Show the specified messages, width, height and willClose.
    /// </summary>
    /// <param name="messages">Messages.</param>
    /// <param name="width">Width.</param>
    /// <param name="height">Height.</param>
    /// <param name="willClose">Will close.</param>
    public void show(Share.DialogInformation[] messages, int width, int height, System.Action willClose)
    {
        // The parent's input flag is captured here, so every page in the sequence reapplies the
        // same value in show().
        enableInput = basicWindow.enableInput;
        // showNext is subscribed once per sequence and removed in closing() after the last page.
        // Calling this overload again before that would subscribe it twice.
        basicWindow.onShow += showNext;
        this.messages = messages;
        // An empty array leaves total at 0, and show() then indexes messages[0] out of range.
        total = messages.Length;
        index = 0;
        this.width = width;
        this.height = height;
        this.callWillClose = willClose;
        show();
    }

	/// <summary>
	/// Shows the bt ok.
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void showBtOk(bool isShow = true)
	{
		_btOk.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// Hides the bt ok.
	/// </summary>
	public void hideBtOk()
	{
		_btOk.gameObject.SetActive(false);
	}

	/// <summary>
	/// Show this instance.
	/// </summary>
	protected override void show()
	{
		// Input to the image container stays blocked until the web view reports that it has loaded
		// (see showNext).
		Gui.Root.Instance.isInputEnabled = false;

		Share.DialogInformation information = messages[index];
		Title = information.dialogSubtitleToDisplay;
		basicWindow.enableInput = enableInput;
		base.show();
		// setSize runs after base.show() because the parent's show resets the background to its
		// default rect.
		basicWindow.setSize(width, height);
	}

	/// <summary>
	/// Closing this instance.
	/// </summary>
	public override void closing()
	{
		// The HTML view is hidden before base.closing so that each page's web content is torn down
		// before the next page is shown.
		html.hide();
		base.closing();
		// index is advanced in showNext, so after n shown pages index equals n. For example, with
		// 3 messages the window reopens twice and the close callback runs only after the third.
		if (index < total)
		{
			show();
			return ;
		}
		basicWindow.onShow -= showNext;
		if (callWillClose != null)
		{
			callWillClose();
			// Cleared so that a later close without a new show() does not fire the callback again.
			callWillClose = null;
		}
		// Restores the OK button for the next use, in case a caller hid it with hideBtOk.
		showBtOk(true);
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		observeEvt();
	}

	/// <summary>
	/// Observes the evt.
	/// </summary>
	void observeEvt()
	{
		UIEventListener.Get(ok.gameObject).onClick += (obj) =>
		{
			hide();
		};
	}

	/// <summary>
	/// Shows the next.
	/// </summary>
	void showNext()
	{
		// Runs from the parent's onShow after its show animation completes, so the page loads into
		// the window once the window is fully shown.
		Share.DialogInformation information = messages[index];

        // Webview起動時
        html.show(information.dialogAudioToDisplay, (string url) => {
            Gui.Root.Instance.isInputEnabled = true;
        });

        // The index advances only once the page is displayed; closing() compares it with total to
        // decide whether more pages remain.
        index++;
	}

	/// <summary>
	/// 親ウィンドウの背景にアンカーを合わせる
	/// </summary>
	/// <param name="alertWindow">Alert window.</param>
	public override void setup(GUI_TownB_AlertWindowEx alertWindow)
	{
		base.setup(alertWindow);
		// Anchors are retargeted at runtime because this content is instantiated from a prefab and
		// cannot reference the parent's background sprite in the editor.
		Transform anchor = basicWindow.backgroundSprite.transform;
		_btOk.leftAnchor.target = anchor;
		_btOk.rightAnchor.target = anchor;
		_btOk.bottomAnchor.target = anchor;
		label.leftAnchor.target = anchor;
		label.rightAnchor.target = anchor;
		label.bottomAnchor.target = anchor;
		label.topAnchor.target = anchor;
	}
}
