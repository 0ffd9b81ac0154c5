/*
 * Gives an NGUI button press feedback. On press it tints every widget on it and its children gray
 * and, if enabled, shrinks the object and its box collider. On release it restores white and the
 * scale and collider size saved in Awake. A click can pop the button to 1.1 and tween it back with
 * iTween, then play a sound through ShareAction. Awake must run first, since it records the
 * original sizes and fills the cached transform that setMulScale reads directly.
 */
using UnityEngine;

/// <summary>
/// 基本的なボタンアニメーション
/// </summary>
[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIButton))]
public class GUI_SimpleBasicButtonAnimation : MonoBehaviour {

#region Field
	/** ボタンを押すと少し縮み、離すと元のサイズに戻す */
	[SerializeField] bool m_shrinkWhenPressed = true;
	/** ボタンを押すと、SEを鳴らす */
	[SerializeField] bool m_playSE = true;
	/** タップすると拡大し、元のサイズにアニメーションで戻す */
	[SerializeField] bool m_notScaleWhenRevert = true;
	/** 鳴らすSEのアクション */
	[SerializeField] Share.ACTION m_action = Share.ACTION.TAP;

	Transform m_transForm;
	UIButton m_uiButton;
	UIWidget[] m_uiWidgets;
	/** 押したときに加えるオフセット */
	 [SerializeField] Vector3 m_revertOffSet;
	/// <summary>
	/// Set by OnPress, so OnDragOver turns the button gray again only while a press is still held.
	/// </summary>
	bool m_isPress;	///< 押されているかどうか

	Vector3 m_origScale;	/// < オリジナルスケール
	Vector3 m_origCollider;	/// < オリジナルのコライダーサイズ
#endregion Field


#region Property
	/// <summary>
	/// キャッシュしているトランスフォーム
	/// </summary>
	Transform m_hCacheTransform {
		get { 
			if (m_transForm == null) {
				m_transForm = transform;
			}
			return m_transForm;
		}
	}

	/// <summary>
	/// UIButtonコンポーネント
	/// </summary>
	UIButton m_hUIButton
	{
		get {
			if(m_uiButton == null) {
				m_uiButton = this.GetComponent<UIButton>();
			}
			return m_uiButton;
		}
	}

	UIWidget[] m_hUIWidget
	{
		get {
			if(m_uiWidgets == null) {
				// Filled once and includes inactive children, so widgets added later are not
				// recoloured.
				m_uiWidgets = this.GetComponentsInChildren<UIWidget>(true);
			}
			return m_uiWidgets;
		}
	}

	/// <summary>
	/// 有効かどうか
	/// </summary>
	public bool Enabled {
		set {
			// Besides the button's own state, every cached widget is recoloured with the button's
			// default or disabled colour.
			m_hUIButton.isEnabled = value;
			Color c;

			if(value) {
				c = m_hUIButton.defaultColor;
			}
			else {
				c = m_hUIButton.disabledColor;
			}
			this.setColor(c);
		}
		get { return m_hUIButton.isEnabled; }
	}
#endregion Property

#region Public Method
	/// <summary>
	/// ボタンの色を変更する
	/// </summary>
	public void setColor(Color color) {

		foreach(UIWidget widdget in m_hUIWidget) {
			widdget.color = color;
		}
	}

	/// <summary>
	/// 画像のスケール変更
	/// </summary>
	public void setMulScale( float scale, Vector3 _offset ) {

		// Scale compounds on the current transform, but the collider always starts from the size
		// saved in Awake. Only x and y are multiplied, and the offset is added afterwards: scale
		// (1,1,1), factor 0.9 and a zero offset give (0.9,0.9,1).
		Vector3 nowScale = m_transForm.localScale;
		nowScale.x *= scale;
		nowScale.y *= scale;

		m_transForm.localScale = nowScale + _offset;	
		BoxCollider collider = GetComponent<BoxCollider>();
		Vector3 nowSize = m_origCollider;
		if(scale < 1) {
			nowSize.x /= scale*scale;
		}
		else {
			nowSize.x *= scale*2;
		}
		if(scale < 0) {
			nowSize.y /= scale*scale;
		}
		else {
			nowSize.y *= scale*2;
		}
		
		collider.size = nowSize + _offset;
	}
#endregion Public Method

#region Private Method
	/// <summary>
	/// Awake
	/// </summary>
	void Awake() {

		// サイズの保持
		m_origScale = m_hCacheTransform.localScale;
		m_origCollider = GetComponent<BoxCollider>().size;
	}

	/// <summary>
	/// オブジェクトが有効化されたとき
	/// </summary>
	void OnEnable() {
		
		
		// A tween left over from a click that was interrupted by deactivation is removed, so it
		// cannot keep scaling after re-enable.
		iTween iTween = GetComponent<iTween>();
		if(iTween) {
			Destroy(iTween);
		}
		if(m_shrinkWhenPressed) {
			// 元の大きさに戻す
			m_hCacheTransform.localScale = m_origScale;
			GetComponent<BoxCollider>().size = m_origCollider;
		}
	}

	/// <summary>
	/// タップしたとき
	/// </summary>
	void OnClick() {

		// Checks the component's own enabled flag, not the Enabled property.
		if(enabled == false) {
			return;
		}

		if(m_notScaleWhenRevert) {
			// タップしたら大きくしておく
			m_hCacheTransform.localScale = Vector3.one * 1.1f;
			GetComponent<BoxCollider>().size = m_origCollider;
			// 元の大きさにアニメーションで戻す
			iTween.ScaleTo(gameObject, iTween.Hash("scale", m_origScale, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
		}

		// SE再生
		if( m_playSE ) {
			ShareAction.Instance.GameAction( m_action, null );
		}	
	}

	/// <summary>
	/// 押されたとき
	/// </summary>
	void OnPress(bool isDown) {

		if(enabled == false) {
			return;
		}

		m_isPress = isDown;

		// 押下状態に応じて色を変える
		if(isDown) {
			Color c = Color.gray;
			setColor(c);
		}else {
			Color c = Color.white;
			setColor(c);
		}

		// Release restores the saved size even when shrinking is off.
		if(isDown && m_shrinkWhenPressed) {
			setMulScale(0.9f, m_revertOffSet);
		}else if( isDown == false) {
			// 元の大きさに戻す
			m_hCacheTransform.localScale = m_origScale;
			GetComponent<BoxCollider>().size = m_origCollider;
		}
	}
	
	/// <summary>
	/// ドラッグで上に乗ったとき
	/// </summary>
	void OnDragOver() {
		if(enabled && m_isPress) {
			this.setColor(Color.gray);
		}
	}

	/// <summary>
	/// ドラッグで外れたとき
	/// </summary>
	void OnDragOut() {
		// Reverts to white on any drag-out, whether or not the button is pressed.
		if(enabled == true) {
			this.setColor(Color.white);
		}
	}
#endregion Private Method
}
