/*
 * Shows a connecting indicator while a server request is in progress. Setting show to true turns
 * off user input and starts a delayed coroutine that then activates the indicator and its
 * "CONNECTING" dot animation. Setting it to false hides the indicator at once and drops the
 * pending coroutine. Update steps the pending coroutines each frame, and every show or hide is
 * announced to onShowEvt listeners.
 */
using System;
using System.Collections;
using UnityEngine;

[Gui.PrefabPath("GUI/ServerCommunicate")]
public class GUI_ServerCommunicate : Gui.SingletonBase<GUI_ServerCommunicate> {
	[SerializeField]
	private GUI_UserActionEventSetting userActionEventSetting;
	[SerializeField]
	private UIWidget sprite;
	[SerializeField]
	private GUI_LoadB_ChangeText loadBText;
	[SerializeField]
	private UIButtonScale debugSimureteButton;
	[SerializeField]
	private float waitShowTime = 1f;
	[SerializeField]
	private float simulateTime = 10f;
	private static Action<bool> _onShowEvt;
	private bool show_;
	private evrovel.unity.kgCoroutineDelay showCoroutine;
	private evrovel.unity.kgCoroutineDelay debugTime;
	/// <summary>
	/// Starts with an empty delegate that outside code cannot remove, so it can be called without a
	/// null check.
	/// </summary>
	private Action<bool> onShowEvt_ = delegate(bool b) {
	};
	public event Action<bool> onShowEvt {
		add {
			this.onShowEvt_ += value;
		}
		remove {
			this.onShowEvt_ -= value;
		}
	}
	public GUI_UserActionEventSetting isActiveUserActionEventSetting {
		get {
			// When the serialized reference is empty, it is fetched once from Gui.Root and then
			// cached.
			if (this.userActionEventSetting == null) {
				this.userActionEventSetting = Gui.Root.Instance.userActionEventSetting;
			}
			return this.userActionEventSetting;
		}
	}
	/// <summary>[ロード中]表示</summary>
	public bool show {
		get {
			return this.show_;
		}
		set {
			this.show_ = value;
			this.isActiveUserActionEventSetting.isActiveUserActionEventSetting = !this.show_;
			if (this.show_) {
				// Setting true again while a show is already pending does not restart the delay.
				if (this.showCoroutine == null) {
					this.showCoroutine = new evrovel.unity.kgCoroutineDelay(new evrovel.unity.kgCoroutine.coroutineDel(this.showWidgetCoroutine), false);
				}
			} else {
				this.hideSprite();
				// Dropping the coroutine keeps a pending delayed show from switching the indicator
				// on after a hide.
				this.showCoroutine = null;
			}
		}
	}
	/// <summary>The names the server calls switch the indicator by, on for a request and off after (TelretiaOnlineProc.HomeTown/.QuestBattle/.BasicErrorProc/.Profile/.BattleModelArea, SwipeBattleScript).</summary>
	// Flags the battle and boot code set; nothing here reads them yet.
	public bool InhibitUpdate { get; set; }
	public bool bNoSkip { get; set; }
	public bool isBattle { get; set; }
	public bool isHideBlackBG { get; set; }
	public bool isEnabledConnectAnim { get; set; }
	public bool startCommunicating { get; set; }
	/// <summary>
	/// Shows the indicator and starts a second coroutine that hides it again. The time is stored,
	/// so the debug button reuses the last value.
	/// </summary>
	public void simulate (float time) {
		this.simulateTime = time;
		this.show = true;
		this.debugTime = new evrovel.unity.kgCoroutineDelay(new evrovel.unity.kgCoroutine.coroutineDel(this.simulateCoroutine), false);
	}
	protected override void Awake () {
		base.Awake();
		UIEventListener.Get(this.debugSimureteButton.gameObject).onClick += delegate(GameObject go) {
			this.simulate(this.simulateTime);
		};
	}
	private void Update () {
		// Each frame, next() is called on each pending coroutine, and the coroutine is dropped
		// once next() returns false.
		if (this.showCoroutine != null && !this.showCoroutine.next()) {
			this.showCoroutine = null;
		}
		if (this.debugTime != null && !this.debugTime.next()) {
			this.debugTime = null;
		}
	}
	private IEnumerator showWidgetCoroutine () {
		// The wait length is handed to the kgCoroutineDelay that steps this coroutine.
		yield return this.waitShowTime;
		this.showSprite(true);
	}
	private IEnumerator simulateCoroutine () {
		yield return this.simulateTime;
		this.show = false;
	}
	private void showSprite (bool b = true) {
		// Checks show_ again, so the sprite can appear only while show is still true. Listeners
		// still receive b as passed, even when the sprite stays hidden.
		bool want_to_show = b && this.show_;
		this.sprite.gameObject.SetActive(want_to_show);
		if (want_to_show && this.loadBText != null) {
			this.loadBText.show("CONNECTING", new string[]
			{
				".",
				"..",
				"..."
			}, false);
		}
		this.onShowEvt_(b);
	}
	private void hideSprite () {
		this.showSprite(false);
	}
}
