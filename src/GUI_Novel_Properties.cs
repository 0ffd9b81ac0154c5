/*
 * Runs a visual-novel style scene: it loads character portraits and backgrounds, slides the
 * portraits on and off screen, types out dialogue one character at a time, and fades the screen to
 * and from a solid color. The scene script drives it through the public methods, and most of them
 * report back through an optional callback when their animation or load finishes. Taps on the
 * background are shared: one tap while text is still typing shows the rest of the text at once,
 * and a tap after it finishes fires the callback given to PlayText. Portraits loaded by id are
 * counted in imgIdList until Dispose releases them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUI_Novel_Properties : SingletonMonoBehaviour<GUI_Novel_Properties> {
	[SerializeField]
	private UIPanel panel;
	[SerializeField]
	private UISprite colorBG;
	[SerializeField]
	private UITexture worldMapBG;
	[SerializeField]
	private UITexture GachaHoledBG;
	[SerializeField]
	private UITexture GachaFishBG;
	[SerializeField]
	private UISprite characterImageLeft;
	[SerializeField]
	private UISprite characterImageRight;
	[SerializeField]
	private UILabel leftName;
	[SerializeField]
	private UILabel rightName;
	[SerializeField]
	private UILabel messageLabel;
	[SerializeField]
	private UISprite textBG;
	[SerializeField]
	private UISprite messageWindow;
	[SerializeField]
	private Transform backGroundAnchor;
	[SerializeField]
	private Transform rightCharacterTransfom;
	[SerializeField]
	private UIButton skipButton;
	[SerializeField]
	private Color inactiveColor;
	[SerializeField]
	private UIEventTrigger blackImageTrigger;
	/// <summary>
	/// Seconds PlayTextCoroutine waits after each character; with 0.05, a five-character line takes
	/// about 0.25 s to finish typing.
	/// </summary>
	public float textSpeed;
	public float frameInTime;
	public float frameOutTime;
	/// <summary>
	/// Every id whose portrait load succeeded, one entry per load, so Dispose can release each of
	/// them; loading the same id twice adds it twice.
	/// </summary>
	private List<int> imgIdList;
	private bool autoPlay;
	/// <summary>
	/// Set by a background tap while text is typing; PlayTextCoroutine checks it before each
	/// character and stops typing when it is set.
	/// </summary>
	private bool nextFlag;
	/// <summary>
	/// Reused iTween argument tables built once in ChildAwake; the FrameIn/FrameOut methods
	/// overwrite their time and oncomplete entries on each call.
	/// </summary>
	private Hashtable frameInLeftParam;
	private Hashtable frameInRightParam;
	private Hashtable frameOutLeftParam;
	private Hashtable frameOutRightParam;
	/// <summary>
	/// Called once, on the first background tap after the current text has finished typing; it is
	/// cleared before it runs.
	/// </summary>
	private Action textCompleteEvent;
	/// <summary>
	/// Set by the owner to handle the skip button; it is checked for null before each call.
	/// </summary>
	public Action onClickSkipButton;
	[SerializeField]
	private UISprite fadeImage;
	/// <summary>
	/// Callbacks for the current fade, kept in fields because iTween reports the end through the
	/// named methods FadeOutComplete and FadeInComplete, not through a delegate.
	/// </summary>
	private Action fadeOutCompleat;
	private Action fadeInCompleat;
	private bool isTouch;
	/// <summary>
	/// Local x offsets: at ±1600 a portrait is off screen, and at ±360 it is in its speaking place;
	/// frame-in and frame-out tween between these.
	/// </summary>
	private Vector3 leftCharacterOutPosition = Vector3.left * 1600f;
	private Vector3 leftCharacterOrgPosition = Vector3.left * 360f;
	private Vector3 rightCharacterOutPosition = Vector3.right * 1600f;
	private Vector3 rightCharacterOrgPos = Vector3.right * 360f;

	///<summary>ウィンドウのカラー</summary>
	public Color windowColor {
		set { this.colorBG.color = value; }
	}
	protected override void ChildAwake () {
		// Turns the back observer off while this scene exists; OnDestroy turns it back on.
		BackObserver.config.enabled = false;

		this.imgIdList = new List<int>();
		// Gives each atlas its own copy of its sprite material, so the SetTexture calls below
		// change the copy and not the material the atlas started with.
		this.characterImageLeft.atlas.spriteMaterial = new Material(this.characterImageLeft.atlas.spriteMaterial);
		this.characterImageRight.atlas.spriteMaterial = new Material(this.characterImageRight.atlas.spriteMaterial);
		this.messageWindow.gameObject.SetActive(false);
		this.messageWindow.alpha = 0f;
		this.leftName.gameObject.SetActive(false);
		this.rightName.gameObject.SetActive(false);
		// The start and end x come from the position fields; time is captured here but is read
		// again from frameInTime and frameOutTime on every call.
		this.frameInLeftParam = iTween.Hash(new object[]
		{
			"x",
			this.leftCharacterOrgPosition.x,
			"time",
			this.frameInTime,
			"easetype",
			iTween.EaseType.easeOutCubic,
			"islocal",
			true,
			"oncomplete",
			null,
			"oncompletetarget",
			base.gameObject
		});
		this.frameInRightParam = iTween.Hash(new object[]
		{
			"x",
			this.rightCharacterOrgPos.x,
			"time",
			this.frameInTime,
			"easetype",
			iTween.EaseType.easeOutCubic,
			"islocal",
			true,
			"oncomplete",
			null,
			"oncompletetarget",
			base.gameObject
		});
		this.frameOutLeftParam = iTween.Hash(new object[]
		{
			"x",
			this.leftCharacterOutPosition.x,
			"time",
			this.frameOutTime,
			"easetype",
			iTween.EaseType.easeInCubic,
			"islocal",
			true,
			"oncomplete",
			null,
			"oncompletetarget",
			base.gameObject
		});
		this.frameOutRightParam = iTween.Hash(new object[]
		{
			"x",
			this.rightCharacterOutPosition.x,
			"time",
			this.frameOutTime,
			"easetype",
			iTween.EaseType.easeInCubic,
			"islocal",
			true,
			"oncomplete",
			null,
			"oncompletetarget",
			base.gameObject
		});
		// EventDelegate.Set replaces any handler already on the trigger, so each click runs just
		// one handler here.
		EventDelegate.Set(this.blackImageTrigger.onClick, new EventDelegate.Callback(this.OnClickBackground));
		EventDelegate.Set(this.skipButton.onClick, new EventDelegate.Callback(this.OnClickSkipButton));
		// The text background is shown only once a line has finished typing, and OnClickBackground
		// uses that state to tell typing apart from finished text.
		this.textBG.gameObject.SetActive(false);
	}
	private void OnDisable () {
		// Puts the scene back to its start state whenever the object is disabled, so the next
		// enable starts with no portraits, names or pending text callback.
		this.Reset();
	}
	private void Reset () {
		// Moves both portraits to their off-screen x positions, so the next FrameIn slides them in
		// from outside.
		this.characterImageLeft.transform.localPosition = this.leftCharacterOutPosition;
		this.characterImageRight.transform.localPosition = this.rightCharacterOutPosition;
		// These setters move backGroundAnchor and rightCharacterTransfom back to the origin.
		this.leftCharaPosition = Vector3.zero;
		this.rightCharaPosition = Vector3.zero;
		this.SetLeftCharacterName(string.Empty);
		this.SetRightCharacterName(string.Empty);
		this.textCompleteEvent = null;
		// Takes both textures off the portrait materials; the loader entries themselves are freed
		// only by Dispose.
		this.characterImageLeft.material.SetTexture("_MainTex", null);
		this.characterImageLeft.material.SetTexture("_AlphaTex", null);
		this.characterImageRight.material.SetTexture("_MainTex", null);
		this.characterImageRight.material.SetTexture("_AlphaTex", null);
	}
	private void OnDestroy () {
		// Turns back on the observer that ChildAwake turned off, and takes the background textures
		// off their materials.
		BackObserver.config.enabled = true;
		this.worldMapBG.material.mainTexture = null;
		this.GachaHoledBG.material.mainTexture = null;
		this.GachaFishBG.material.mainTexture = null;
	}
	/// <summary>左のキャラクター画像の設定</summary>
	public void SetLeftCharacterImage (int gameUnitID, Action completeFunc = null, Action errorFunc = null) {
		this.SetCharacterImage(this.characterImageLeft, gameUnitID, completeFunc, errorFunc);
	}
	/// <summary>右のキャラクター画像の設定</summary>
	public void SetRightCharacterImage (int gameUnitID, Action completeFunc = null, Action errorFunc = null) {
		this.SetCharacterImage(this.characterImageRight, gameUnitID, completeFunc, errorFunc);
	}
	private void SetCharacterImage (UISprite image, int gameUnitID, Action completeFunc, Action errorFunc = null) {
		int id = gameUnitID;
		UISprite sprite = image;
		Action callback = completeFunc;
		Action errorCallback = errorFunc;
		// On success, the main texture and the sleeve texture go into _MainTex and _AlphaTex of
		// the sprite's material; on failure, only errorFunc runs and the id is not recorded.
		Gui.SingletonBase<Gui.TroopsImageLoader>.Instance.loadImage(id, delegate(Gui.TroopsImageTextures n) {
			Texture2D texture = n.texture;
			Texture2D alphaTexture = n.sleeve;
			this.imgIdList.Add(id);
			sprite.material.SetTexture("_MainTex", texture);
			sprite.material.SetTexture("_AlphaTex", alphaTexture);
			// Switching the object off and then on leaves it active whatever state it was in
			// before, and does so after the new textures are set.
			sprite.gameObject.SetActive(false);
			sprite.gameObject.SetActive(true);
			if (callback != null) {
				callback();
			}
		}, delegate(string e) {
			if (errorCallback != null) {
				errorCallback();
			}
		});
	}
	/// <summary>画像を使用したテクスチャを解放する</summary>
	public void Dispose () {
		// Calls releaseImage once per recorded load, including repeats, then empties the list so a
		// second Dispose releases nothing.
		foreach (int id in this.imgIdList) {
			Gui.SingletonBase<Gui.TroopsImageLoader>.Instance.releaseImage(id);
		}
		this.imgIdList.Clear();
	}
	/// <summary>左のキャラクターの名前の設定</summary>
	public void SetLeftCharacterName (string name) {
		this.SetName(this.leftName, name);
	}
	/// <summary>右のキャラクターの名前の設定</summary>
	public void SetRightCharacterName (string name) {
		this.SetName(this.rightName, name);
	}
	private void SetName (UILabel label, string name) {
		label.text = name;
		// A null or empty name hides the label. When a name arrives for a hidden label, the label
		// fades in from 0 to 1 over 0.3 s; a label that is already visible just changes its text
		// with no fade.
		if (string.IsNullOrEmpty(name)) {
			label.gameObject.SetActive(false);
			return;
		}
		if (!label.gameObject.activeSelf) {
			label.alpha = 0f;
			label.gameObject.SetActive(true);
			TweenAlpha.Begin(label.gameObject, 0.3f, 1f);
		}
	}
	/// <summary>画面中央キャラクターの位置の設定</summary>
	public Vector3 leftCharaPosition {
		// Moves backGroundAnchor, not the left sprite itself.
		set { this.backGroundAnchor.localPosition = value; }
	}
	/// <summary>画面右キャラクターの位置の設定</summary>
	public Vector3 rightCharaPosition {
		set { this.rightCharacterTransfom.localPosition = value; }
	}
	/// <summary>スキップボタンの表示、非表示</summary>
	public bool isActiveSkipButton {
		set { this.skipButton.gameObject.SetActive(value); }
	}
	/// <summary>スキップボタンが押された時の処理</summary>
	private void OnClickSkipButton () {
		if (this.onClickSkipButton != null) {
			this.onClickSkipButton();
		}
	}
	/// <summary>会話ウィンドウ、アクティブ、非アクティブ切り替え (アニメーションあり)</summary>
	public void ShowMessageWindow (bool isActive, Action callback = null) {
		bool v = isActive;
		Action cb = callback;
		GUI_Novel_Properties self = this;
		// When showing, the window is activated before the tween so that the fade-in can be seen.
		// When hiding, it is deactivated only after the 0.2 s wait that matches the fade-out.
		if (v) {
			this.messageWindow.gameObject.SetActive(true);
		}
		TweenAlpha.Begin(this.messageWindow.gameObject, 0.2f, ((!v) ? 0 : 1));
		base.StartCoroutine(this.Wait(delegate {
			if (!v) {
				self.messageWindow.gameObject.SetActive(false);
			}
			if (cb != null) {
				cb();
			}
		}, 0.2f));
	}
	/// <summary>
	/// 背景タイプの設定（順次読み込み）
	/// </summary>
	public void setBackgroundTypeAsync (NOVEL_BACKGROUND type, Action callback) {
		Action fc = callback;
		// The four background objects that can be shown; every path below ends with at most one of
		// them active.
		GameObject[] nbs = new GameObject[]
		{
			this.colorBG.gameObject,
			this.worldMapBG.gameObject,
			this.GachaHoledBG.gameObject,
			this.GachaFishBG.gameObject
		};
		// NONE hides all four and calls the callback at once, on the same call. The callback is
		// called with no null check on every path, so a callback must be given.
		if (type == NOVEL_BACKGROUND.NONE) {
			GameObject[] array = nbs;
			for (int i = 0; i < array.Length; i++) {
				GameObject go = array[i];
				go.SetActive(false);
			}
			fc();
			return;
		}
		string key = null;
		UITexture texture = null;
		switch (type) {
		case NOVEL_BACKGROUND.COLOR_BG:
			// The color background is switched on first, and the others are hidden one frame
			// later, so the old background stays visible until the color one is showing.
			this.colorBG.gameObject.SetActive(true);
			Gui.SingletonBase<GUI_Wait>.Instance.WaitForFrame(delegate {
				GameObject[] array2 = nbs;
				for (int j = 0; j < array2.Length; j++) {
					GameObject go2 = array2[j];
					if (go2 != this.colorBG.gameObject) {
						go2.SetActive(false);
					}
				}
				fc();
			}, 1);
			return;
		// Both world-map keys draw into worldMapBG, and both gacha-hole keys draw into
		// GachaHoledBG; they differ only in which texture is loaded.
		case NOVEL_BACKGROUND.WORLD_MAP:
			key = "NormalQuestNormalBG";
			texture = this.worldMapBG;
			break;
		case NOVEL_BACKGROUND.COLLAPS_WORLD_MAP:
			key = "NormalQuestCollapseBG";
			texture = this.worldMapBG;
			break;
		case NOVEL_BACKGROUND.GACHA_HOLE:
			key = "TroopsImageNormalBG";
			texture = this.GachaHoledBG;
			break;
		case NOVEL_BACKGROUND.COLLAPS_GACHA_HOLE:
			key = "TroopsImageCollapseBG";
			texture = this.GachaHoledBG;
			break;
		case NOVEL_BACKGROUND.GACHA_FISH_FRIEND:
			key = "GachaNormalBG";
			texture = this.GachaFishBG;
			break;
		case NOVEL_BACKGROUND.GACHA_FISH_EVENT:
			key = "GachaRareBG";
			texture = this.GachaFishBG;
			break;
		}
		// The current background stays up until the texture arrives. Then all four are hidden and
		// the target one is shown.
		Gui.SingletonBase<Gui.SharedTexture>.Instance.getBgTextureAsync(key, delegate(Texture2D t) {
			GameObject[] array2 = nbs;
			for (int j = 0; j < array2.Length; j++) {
				GameObject go2 = array2[j];
				go2.SetActive(false);
			}
			texture.gameObject.SetActive(true);
			// With no texture, the target is still shown with whatever texture its material
			// already had, and the callback still runs.
			if (t == null) {
				fc();
				return;
			}
			texture.material.mainTexture = t;
			texture.MarkAsChanged();
			fc();
		});
	}
	public void FrameInLeftCharacter (Action callback = null) {
		// The time is refreshed from the public field so that changes made after Awake take
		// effect. The oncomplete key is removed when no callback is given, so an earlier callback
		// left in the shared table is not used again.
		this.frameInLeftParam["oncomplete"] = callback;
		this.frameInLeftParam["time"] = this.frameInTime;
		if (callback == null) {
			this.frameInLeftParam.Remove("oncomplete");
		}
		iTween.MoveTo(this.characterImageLeft.gameObject, this.frameInLeftParam);
	}
	public void FrameInRightCharacter (Action callback = null) {
		this.frameInRightParam["oncomplete"] = callback;
		this.frameInRightParam["time"] = this.frameInTime;
		if (callback == null) {
			this.frameInRightParam.Remove("oncomplete");
		}
		iTween.MoveTo(this.characterImageRight.gameObject, this.frameInRightParam);
	}
	public void FrameOutLeftCharacter (Action callback = null) {
		this.frameOutLeftParam["oncomplete"] = callback;
		this.frameOutLeftParam["time"] = this.frameOutTime;
		if (callback == null) {
			this.frameOutLeftParam.Remove("oncomplete");
		}
		iTween.MoveTo(this.characterImageLeft.gameObject, this.frameOutLeftParam);
	}
	public void FrameOutRightCharacter (Action callback = null) {
		this.frameOutRightParam["oncomplete"] = callback;
		this.frameOutRightParam["time"] = this.frameOutTime;
		if (callback == null) {
			this.frameOutRightParam.Remove("oncomplete");
		}
		iTween.MoveTo(this.characterImageRight.gameObject, this.frameOutRightParam);
	}
	public void ActiveLeftCharacter (bool isActive, Action callback = null) {
		base.StartCoroutine(this.ActiveCharacterCoroutine(this.characterImageLeft, this.leftName, isActive, callback));
	}
	public void ActiveRightCharacter (bool isActive, Action callback = null) {
		base.StartCoroutine(this.ActiveCharacterCoroutine(this.characterImageRight, this.rightName, isActive, callback));
	}
	public void SwitchCharacterDepth () {
		// Swaps the draw depths of the two portraits so that the one drawn behind comes to the
		// front.
		int depth = this.characterImageLeft.depth;
		this.characterImageLeft.depth = this.characterImageRight.depth;
		this.characterImageRight.depth = depth;
	}
	/// <summary>お話を始める</summary>
	public void PlayText (string text = null, Action callback = null) {
		// Empty or null text clears the label and hides its background. It does not touch
		// textCompleteEvent, so any earlier callback stays pending.
		if (text == string.Empty || text == null) {
			this.textBG.gameObject.SetActive(false);
			this.messageLabel.text = string.Empty;
		} else {
			// The background is hidden while typing and shown in the coroutine's completion step.
			// This hidden state is what OnClickBackground reads as "still typing".
			this.textBG.gameObject.SetActive(false);
			base.StartCoroutine(this.PlayTextCoroutine(text, delegate {
				this.textBG.gameObject.SetActive(true);
			}));
			this.textCompleteEvent = callback;
		}
	}
	/// <summary>
	/// 黒塗り背景が押された時の処理
	/// </summary>
	private void OnClickBackground () {
		// Visible background means the text is done, so the stored callback runs once. It is
		// cleared first, so the callback can call PlayText to set a new one.
		if (this.textBG.gameObject.activeSelf) {
			if (this.textCompleteEvent != null) {
				Action callback = this.textCompleteEvent;
				this.textCompleteEvent = null;
				callback();
			}
		} else if (!this.nextFlag) {
			this.nextFlag = true;
		}
	}
	/// <summary>
	/// フェードアウト (黒画像)
	/// </summary>
	public void FadeOut (float time, Action fadeOutCompleat = null) {
		this.FadeOut(time, Color.black, fadeOutCompleat);
	}
	/// <summary>
	/// フェードアウト (画像の追加)
	/// </summary>
	public void FadeOut (float time, Color color, Action fadeOutCompleat = null) {
		// User input is blocked for the length of the fade-out and unblocked in FadeOutComplete.
		GUI_UserActionEventSetting.SetUseAction(false, null);
		this.fadeOutCompleat = fadeOutCompleat;
		this.fadeImage.color = color;
		this.fadeImage.alpha = 0f;
		this.fadeImage.gameObject.SetActive(true);
		// iTween calls FadeOutUpdate with values from 0 to 1 and then FadeOutComplete, both looked
		// up by name on this object, so renaming those methods breaks the fade.
		Hashtable hashTable = iTween.Hash(new object[]
		{
			"from",
			0f,
			"to",
			1f,
			"time",
			time,
			"easetype",
			iTween.EaseType.linear,
			"onupdate",
			"FadeOutUpdate",
			"oncomplete",
			"FadeOutComplete"
		});
		iTween.ValueTo(base.gameObject, hashTable);
	}
	private void FadeOutUpdate (float value) {
		this.fadeImage.alpha = value;
	}
	private void FadeOutComplete () {
		GUI_UserActionEventSetting.SetUseAction(true, null);
		if (this.fadeOutCompleat != null) {
			this.fadeOutCompleat();
		}
	}
	/// <summary>
	/// フェードイン
	/// </summary>
	public void FadeIn (float time, Action fadeInCompleat = null) {
		// Does not reactivate fadeImage: it expects a FadeOut to have left the image active at
		// alpha 1, fades it to 0, and then deactivates it.
		this.fadeInCompleat = fadeInCompleat;
		Hashtable hashTable = iTween.Hash(new object[]
		{
			"from",
			1f,
			"to",
			0f,
			"time",
			time,
			"easetype",
			iTween.EaseType.linear,
			"onupdate",
			"FadeInUpdate",
			"oncomplete",
			"FadeInComplete"
		});
		iTween.ValueTo(base.gameObject, hashTable);
	}
	private void FadeInUpdate (float value) {
		this.fadeImage.alpha = value;
	}
	private void FadeInComplete () {
		this.fadeImage.gameObject.SetActive(false);
		if (this.fadeInCompleat != null) {
			this.fadeInCompleat();
		}
	}
	private IEnumerator ActiveCharacterCoroutine (UISprite cha, UILabel label, bool isActive, Action callback) {
		float time = 0.3f;
		// Tints the portrait white when active or inactiveColor when not, and fades the name label
		// to 1 or 0, all over 0.3 s; the callback runs after that time.
		TweenColor.Begin(cha.gameObject, time, isActive ? Color.white : this.inactiveColor);
		TweenAlpha.Begin(label.gameObject, time, isActive ? 1 : 0);
		yield return new WaitForSeconds(time);
		if (callback != null) {
			callback();
		}
	}
	private IEnumerator PlayTextCoroutine (string text, Action callback) {
		// Clears any skip request left from an earlier line. For "Hi", the label shows "H" and
		// then "Hi", with a textSpeed wait after each.
		this.nextFlag = false;
		int count = 0;
		while (count < text.Length && !this.nextFlag) {
			this.messageLabel.text = text.Substring(0, ++count);
			yield return new WaitForSeconds(this.textSpeed);
		}
		// Writes the full text whether the loop ended normally or was cut short by a tap.
		this.messageLabel.text = text;
		if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// 指定秒待つコルーチン
	/// </summary>
	private IEnumerator Wait (Action cb, float time) {
		yield return new WaitForSeconds(time);
		cb();
	}

	/// <summary>
	/// The two COLLAPS values use the same texture targets as WORLD_MAP and GACHA_HOLE and differ
	/// only in the key that is loaded.
	/// </summary>
	public enum NOVEL_BACKGROUND {
		NONE = 0,
		COLOR_BG = 1,
		WORLD_MAP = 2,
		GACHA_HOLE = 3,
		GACHA_FISH_FRIEND = 4,
		GACHA_FISH_EVENT = 5,
		COLLAPS_WORLD_MAP = 6,
		COLLAPS_GACHA_HOLE = 7
	}
}
