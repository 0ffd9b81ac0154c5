/*
 * Adds press and click feedback to an NGUI UIButton. Pressing darkens the child widgets and
 * shrinks the button and its collider; releasing restores them, and a click plays an iTween scale
 * bounce and a sound effect. CacheColor records the button's state colors, the child widget
 * colors, the scale and the collider size once. It is guarded by _isCached and called from Awake
 * or on first use of widgetColorByName. Every tint is computed from those cached originals, so
 * repeated presses or greyout changes never compound.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(UIButton))]
///<summary>
/// 一般的Button動畫, 必須搭配UIButton使用
///</summary>
public class GUI_BasicButtonAnimation : MonoBehaviour
{
	Transform _transform;
	UIButton _uiButton;

	/// <summary>
	/// The enable boundingAnimation.
	/// </summary>
	[SerializeField]private bool enableOfBoundingAnimation = true;
	
	[SerializeField]private bool enableOfTapAnimation = true;

	/// <summary>
	/// Public field, so only the grayoutLevel property clamps it and applies the colors.
	/// </summary>
	public int _grayoutLevel;

	/// <summary>
	/// 書記所有需要變色的Sprite和Label
	/// </summary>
	List<UIWidget> _widgetWriteColor;
	
	bool _isPressing;
	
	Vector3 _originalScale;
	Color _originalColor;					// UIButton.
	Color _originalDisableSpriteColor;		// UIButton.
	Color _originalHoverColor;				// UIButton.
	Color _originalPressedColor;			// UIButton.
	[SerializeField]bool _isUseWidgetLabelColor = true;
	[SerializeField]bool _isUseWidgetSpriteColor = true;
	[SerializeField]bool _isPlayClickSe = true;
	[SerializeField]Share.ACTION _playSeName = Share.ACTION.TAP;
	[SerializeField]Vector3 _boundingOffset;

	Dictionary<UIWidget, Color> _widgetColorByName;

	/// <summary>
	/// Lets the color map be used before Awake has run, by caching on first access.
	/// </summary>
	Dictionary<UIWidget, Color> widgetColorByName {
		get {
			if (_widgetColorByName == null) {
				CacheColor();
			}
			return _widgetColorByName;
		}
	}
	
	void Awake(){
		CacheColor();
	}


	bool _isCached = false;


	/// <summary>
	/// Removes any iTween left from an interrupted tap animation and resets scale and collider,
	/// since a press or tween cut short by disabling would leave the button shrunk.
	/// </summary>
	void OnEnable(){
		iTween detroyITween = GetComponent<iTween>();
		if( detroyITween ){
			Destroy( detroyITween );
		}
		if( enableOfBoundingAnimation ){
			_cachedTransform.localScale = _originalScale;
			GetComponent<BoxCollider>().size = _originalSize;
		}
	}

	public void CacheColor() {
		if (_isCached)
			return;

		_originalColor = _button.defaultColor;
		_originalDisableSpriteColor = _button.disabledColor;
		_originalHoverColor = _button.hover;
		_originalPressedColor = _button.pressed;
		
		_widgetWriteColor = new List<UIWidget>();
		_originalScale = _cachedTransform.localScale;
		_originalSize = GetComponent<BoxCollider>().size;
		
		// 書記所有需要變色的Sprite和Label
		if( _isUseWidgetLabelColor && _isUseWidgetSpriteColor ){
			_widgetWriteColor = GetComponentsInChildren<UIWidget>( true ).Where ( (UIWidget x) => { return this != x.gameObject; } ).ToList();
		}else if( _isUseWidgetLabelColor ){
			_widgetWriteColor = GetComponentsInChildren<UILabel>( true ).ToList<UIWidget>();
		}else if( _isUseWidgetSpriteColor ){
			_widgetWriteColor = GetComponentsInChildren<UISprite>( true ).ToList<UIWidget>();
		}
		// The button's own widget is taken out, so its sprite is tinted only through grayoutLevel
		// and never by the press tint.
		_widgetWriteColor.Remove( GetComponent<UIWidget>() );
		
		_widgetColorByName = new Dictionary<UIWidget, Color>();
		foreach (UIWidget widget in _widgetWriteColor) {
			// Going through the property does not re-enter CacheColor, because _widgetColorByName
			// was assigned just above.
			widgetColorByName.Add(widget, widget.color);
		}

		_isCached = true;
	}

	public bool isEnabled {
		get {
			return _button.isEnabled;
		}
		set {
			_button.isEnabled = value;
			
			// Disabling halves each cached color but keeps its alpha, e.g. (1, 0.8, 0.6, 1)
			// becomes (0.5, 0.4, 0.3, 1); enabling writes the cached colors back.
			foreach(KeyValuePair<UIWidget, Color> item in widgetColorByName){
				Color copy = item.Value;
				float rate;
				if( value ){
					rate = 1f;
				}else{
					rate = 0.5f;
				}
				
				Color c2 = copy * rate;
				c2.a = item.Value.a;
				item.Key.color = c2;
			}
		}
	}

	/// <summary>
	/// Gets or sets the grayout level.
	/// </summary>
	/// <value>
	/// The level of the grayout.
	/// </value>
	public int grayoutLevel {
		get {
			return _grayoutLevel;
		}
		set {
			// Out-of-range levels are clamped, so 5 acts as 2 (rate 0.3) and -1 as 0 (rate 1, the
			// cached colors unchanged).
			value = Mathf.Clamp( value, 0, 2 );
			
			_grayoutLevel = value;
			
			float rate = 1;
			if( grayoutLevel == 1 ){
				rate = 0.5f;
			}else if( grayoutLevel == 2 ){
				rate = 0.3f;
			}
			
			Color c1 = _originalColor * rate;
			c1.a = _originalColor.a;
			_button.defaultColor = c1;
			
			// The button's own sprite gets the same scaled default color, since it was left out of
			// the widget map.
			UISprite sprite = GetComponent<UISprite>();
			if( sprite != null ){
				sprite.color = c1;
			}

			c1 = _originalDisableSpriteColor * rate;
			c1.a = _originalDisableSpriteColor.a;
			_button.disabledColor = c1;

			c1 = _originalHoverColor * rate;
			c1.a = _originalHoverColor.a;
			_button.hover = c1;

			c1 = _originalPressedColor * rate;
			c1.a = _originalPressedColor.a;
			_button.pressed = c1;
			
			foreach(KeyValuePair<UIWidget, Color> item in widgetColorByName){
				Color c2 = item.Value * rate;
				c2.a = item.Value.a;
				item.Key.color = c2;
			}
		}
	}

	/// <summary>
	/// Whether a click plays the tap scale animation (HomeVersusButton turns it off while the button is locked).
	/// </summary>
	public bool scaleJustOnColliderClick {
		get { return enableOfTapAnimation; }
		set { enableOfTapAnimation = value; }
	}

	/// <summary>
	/// Whether the button is shown greyed out (grayoutLevel 1) while its collider still takes clicks.
	/// </summary>
	public bool greyoutCollider {
		get { return grayoutLevel != 0; }
		set { grayoutLevel = value ? 1 : 0; }
	}

	// Internal.
	Vector3 _originalSize;
	/// <summary>
	/// Gets or sets the size of the original.
	/// </summary>
	/// <value>
	/// The size of the original.
	/// </value>
	public Vector3 originalSize {
		get {
			return _originalSize;
		}
		set {
			_originalSize = value;
		}
	}

	/// <summary>
	/// Multiplies the current scale, not the cached one, so it must start from the original scale;
	/// OnPress restores that scale on release. For the collider, with 0.9 as OnPress passes it, x
	/// becomes the original width divided by 0.81 (about 1.23 times), while y, whose branch tests
	/// below zero, becomes 1.8 times the original height.
	/// </summary>
	public void setMulScale( float scaleMul, Vector3 offset ) {
		Vector3 originalScale = _cachedTransform.localScale;
		originalScale.x *= scaleMul;
		originalScale.y *= scaleMul;
		_cachedTransform.localScale = originalScale + offset;

		BoxCollider box = GetComponent<BoxCollider>();
		Vector3 boxSize = _originalSize;
		if ( scaleMul < 1.0f ) {
			boxSize.x = boxSize.x / scaleMul / scaleMul;
		}
		else {
			boxSize.x *= scaleMul * 2.0f;
		}
		if ( scaleMul < 0.0f ) {
			boxSize.y = boxSize.y / scaleMul / scaleMul;
		}
		else {
			boxSize.y *= scaleMul * 2.0f;
		}
		box.size = boxSize + offset;
	}


	public void RestoreColor()
	{
		foreach(KeyValuePair<UIWidget, Color> item in widgetColorByName){
			item.Key.color = item.Value;
		}
	}

	UIButton _button {
		get {
			if (_uiButton == null) {
				_uiButton = GetComponent<UIButton>();
			}
			return _uiButton;
		}
	}

	Transform _cachedTransform {
		get {
			if (_transform == null) {
				_transform = transform;
			}
			return _transform;
		}
	}
	
	/// <summary>
	/// The scale jumps to a uniform 1.1, whatever the cached scale is, then tweens back to
	/// _originalScale over 0.15 s; the collider goes straight back to its original size.
	/// </summary>
	void OnClick(){
		if( enabled == false ) { return ; }
		
		if( enableOfTapAnimation ){
			_cachedTransform.localScale = Vector3.one * 1.1f;
			GetComponent<BoxCollider>().size = _originalSize;
			iTween.ScaleTo(gameObject, iTween.Hash ("scale", _originalScale, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack) );
		}
		if(_isPlayClickSe){
			ShareAction.instance.GameAction( _playSeName, null );
		}
	}
	
	void OnPress(bool isDown){
		if( enabled == false ) { return ; }
		
		_isPressing = isDown;
		
		if(_isPressing){
			foreach(KeyValuePair<UIWidget, Color> item in widgetColorByName){
				// The whole color, alpha included, is halved, and then alpha is forced to 1, so
				// pressed widgets are fully opaque even if they were semi-transparent.
				item.Key.color = item.Value * 0.5f;
				item.Key.alpha = 1f;
			}

			if( enableOfBoundingAnimation ){
				setMulScale( 0.9f, _boundingOffset );
			}
		}else{
			foreach(KeyValuePair<UIWidget, Color> item in widgetColorByName){
				item.Key.color = item.Value;
			}
			
			if( enableOfBoundingAnimation ){
				_cachedTransform.localScale = _originalScale;
				GetComponent<BoxCollider>().size = _originalSize;
			}

			// Applies the current greyout again after the cached colors were written back, so a
			// greyed button stays greyed after release.
			grayoutLevel = grayoutLevel;
		}
	}
	
	/// <summary>
	/// Darkens again only while the press is still held, when the pointer comes back over the
	/// button.
	/// </summary>
	void OnDragOver(){
		if( enabled == false ) { return ; }
		
		if(_isPressing){
			foreach(KeyValuePair<UIWidget, Color> item in widgetColorByName){
				item.Key.color = item.Value * 0.5f;
				item.Key.alpha = 1f;
			}
		}
	}
	
	void OnDragOut(){
		if( enabled == false ) { return ; }
		
		// Restores the cached widget colors only; the shrunken scale and any greyout tint are left
		// as they are until release.
		RestoreColor();
	}
}
