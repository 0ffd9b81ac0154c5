using System;
using UnityEngine;
using evrovel.unity;

/// <summary>
/// HTMLViewラッパークラス。
/// </summary>
public partial class kgHtmlView : MonoBehaviour
{
	//-----------------------------------------------------
	// Inspector設定項目.
	//-----------------------------------------------------
	[SerializeField]
	private UIWidget ࡀ;

	//----------------------------------------------------
	// public プロパティ.
	//----------------------------------------------------
	/// <summary>
	/// HTMLViewを取得、設定する.
	/// </summary>
	public HTMLView HtmlView
	{
		get { return _htmlView; }
		private set { _htmlView = value; }
	}
	
	//----------------------------------------------------
	// private メンバー変数.
	//----------------------------------------------------
	/// <summary>
	/// HTMLViewのインスタンス.
	/// </summary>
	private HTMLView _htmlView = null;
	
	//----------------------------------------------------
	// MonoBehaviour関数.
	//----------------------------------------------------
	void OnDisable()
	{
		// Closing on disable keeps the native page from staying on screen after this object is
		// hidden.
		close();
	}
	
	
	//----------------------------------------------------
	// public 関数.
	//----------------------------------------------------
	/// <summary>
	/// web表示.
	/// </summary>
	/// <param name="url">Url.</param>
	public void show(string URL ,Action<string> finishAtHtmlHook = null)
	{
		m_topURL = URL;
		open(URL, getScreenRect(ࡀ), finishAtHtmlHook);
	}
	/// <summary>
	/// 表示を隠す.
	/// </summary>
	public void hide() 
	{
		close();
		// The label is found among active children only, so one already hidden is left as is.
		UILabel message = ࡀ.transform.findComponentInChildren<UILabel>(false);
		if(message != null)
		{
			message.gameObject.SetActive(false);
		}
	}

	
	//----------------------------------------------------
	// private 関数.
	//----------------------------------------------------
	/// <summary>
	/// Webページを開く.
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="rect">表示範囲.</param>
	private void open(string url, Rect rect, Action<string> finishAtHtmlHook = null)
	{
		open(url, (int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height, finishAtHtmlHook);
	}
	
	/// <summary>
	/// Webページを開く.
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="w">The width.</param>
	/// <param name="h">The height.</param>
	private void open(string URL ,int x, int y, int w, int h, Action<string> finishAtHtmlHook = null)
	{
		// エディタ上でWebViewがサポートされていないので
		// エディタの場合はひとまず固定表示させとく
		if(Application.platform == RuntimePlatform.WindowsEditor)
		{
			// エディタの場合は、中央にラベルを表示させておく
			UILabel messageLabel = ࡀ.transform.findComponentInChildren<UILabel>(false);
			
			// エディタで開いて、ラベルが無かったら処理抜け
			if(messageLabel == null) 
			{
				// 成功用のメソッドが入ってたら動作させとく
				if(finishAtHtmlHook != null)
				{
					// The hook is still called with an empty string, so callers waiting for
					// completion go on in the editor.
					finishAtHtmlHook(string.Empty);
				}
				
				return;
			}
			
			messageLabel.gameObject.SetActive(true);
			messageLabel.text = string.Format ("URL : {0}", URL);
			
			// 成功用のメソッドが入ってたら動作させとく
			if(finishAtHtmlHook != null)
			{
				finishAtHtmlHook(string.Empty);
			}
		}
		else
		{
			// A widget whose corners map in reverse order gives a negative size here, and nothing
			// is opened.
			if(w < 0 || h < 0) 
			{
				Debug.LogError("w or h is negative value.");
				return;
			}
			
			// 現在web表示中とでも閉じる
			close();
			
			// 新しいつくる
			GameObject htmlObject = new GameObject("_Html");
			
			Transform t = htmlObject.transform;
			t.parent = ࡀ.transform;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
			// This GameObject was just created, so in practice AddComponent is what supplies the
			// view.
			HtmlView = htmlObject.GetComponent<HTMLView>();
			if(HtmlView == null) HtmlView = htmlObject.AddComponent<HTMLView>();

			HtmlView.Open(URL, x, y, w, h, finishAtHtmlHook);
		}
	}
	
	/// <summary>
	/// web表示を閉じる
	/// </summary>
	private void close() 
	{
		if(HtmlView == null) return;
		HtmlView.Close();
	}

	/// <summary>
	/// スクリーン座標を返す
	/// </summary>
	/// <returns>The screen rect.</returns>
	/// <param name="widget">Widget.</param>
	private Rect getScreenRect(UIWidget widget)
	{
		Transform widgetTransform = widget.transform;
		Camera daddyCamera = UICamera.mainCamera;
		
		// ↖座標
		Vector3 topScreenPoint = daddyCamera.WorldToScreenPoint(widgetTransform.position);
		float x = topScreenPoint.x;
		// Screen y is flipped so the rectangle's origin is at the top-left.
		float y = Screen.height - topScreenPoint.y;
		
		// ↗座標
		Vector3 upperRightPosition = new Vector3(widget.width, widget.height, 0);
		Vector3 upperRightScreenPoint = daddyCamera.WorldToScreenPoint(widgetTransform.TransformPoint(upperRightPosition));
		
		// 可変で高さと横幅を出す
		float width = upperRightScreenPoint.x - x;
		// Both y values are flipped; local +y is up, so the upper-right point lies above the widget's
		// position: a position 400 and an upper-right point 100 from the top give a height of 300.
		float height = y - (Screen.height - upperRightScreenPoint.y);

		return new Rect(x, y, width, height);
	}
}
