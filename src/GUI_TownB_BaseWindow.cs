/*
 * Base for pop-up windows: each enable scales the window in from 90% over 0.2 s and arms an
 * outside-tap trigger that closes it. Closing through that trigger or the OK button calls the
 * overridable Closing hook before the object is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 町タブベースウィンドウ.
/// バルーンウィンドウベース継承専用.
/// </summary>
public class GUI_TownB_BaseWindow : MonoBehaviour {
	[SerializeField]
	protected Transform			m_WindowTransform;				// ウィンドウトランスフォーム.
	[SerializeField]
	private		UISprite		m_WindowSprite;					// ウィンドウスプライト.
	[SerializeField]
	protected	UILabel			m_TitleLabel;					// タイトル表示ラベル.
	[SerializeField]
	protected	UILabel			m_MessageLabel; 				// メッセージ表示ラベル.
	[SerializeField]
	protected	UIEventTrigger	m_CloseBoxTrigger;				// 枠外用EventTtigger.
	
					// Use this for initialization.
	void Start() {
	
	}
	
					// Update is called once per frame.
	void Update() {
	
	}
	
	void OnEnable() {
		m_WindowTransform.localScale = Vector3.one * 0.9f;
		iTween.ScaleTo (m_WindowTransform.gameObject, iTween.Hash(
			"scale"		, Vector3.one
			,"islocal"	, true
			,"time"		, 0.2f
			,"easetype"	, iTween.EaseType.easeOutCubic));
		
		m_CloseBoxTrigger.gameObject.SetActive(true);
		var a = new List<EventDelegate>();
		a.Add(new EventDelegate(OnClickCloseBox));
		// Replaces the whole list rather than adding to it, so repeated enables do not stack the
		// handler.
		m_CloseBoxTrigger.onClick = a;
	}
	
	#region Accessor
	public Vector2	WindowSize {
				get { return new Vector2(m_WindowSprite.width, m_WindowSprite.height); }
				set {
					// Fractions are truncated to whole pixels, e.g. 120.7 becomes 120.
					m_WindowSprite.width  = (int)value.x;
					m_WindowSprite.height = (int)value.y;
				  }
	}
	#endregion
	
	
	#region Callback function
			/// <summary>
			/// 枠外ボタンを押したとき.
			/// </summary>
	public void OnClickCloseBox() {
		CloseWindow();
		// Stays hidden until the next OnEnable turns it back on.
		m_CloseBoxTrigger.gameObject.SetActive(false);
	}
	
	public void OnClickOkButton () {
		CloseWindow();
	}
	#endregion
	
	#region Private method
	/// <summary>
	/// 継承専用クローズ時イベントハンドラ.
	/// </summary>
	protected virtual void Closing() {
	}

	private void CloseWindow() {
		// Subclasses run their cleanup here while the object is still active.
		Closing ();
		gameObject.SetActive (false);
	}
	#endregion
}
