/*
 * Full-screen fade overlay singleton that animates its UIPanel's alpha with coroutines. fadeout
 * blocks user actions, stops any running fade-in, and ramps alpha from 0 to 1. fadeIn waits two
 * frames, ramps alpha down, deactivates the object and re-enables input. busy is true while either
 * ramp runs. Handlers on fadeoutEvtAtOnce run once at the end of the next fade-out that has a
 * callback, and are then cleared.
 */
using UnityEngine;
using System.Collections;

using Gui;

/// <summary>
/// フェード
/// </summary>
[PrefabPath("GUI/Fade")]
public class GUI_TownB_Fade : SingletonBase<GUI_TownB_Fade> {

    /// <summary>
    /// One-shot subscription. The stored delegate is invoked and set to null only when a fade-out
    /// finishes with a non-null callback.
    /// </summary>
    public event System.Action fadeoutEvtAtOnce {
        add { _fadeoutEvtAtOnce += value; }
        remove { _fadeoutEvtAtOnce -= value; }
    }

    private UIPanel _panelCache;
    private UISprite _spriteCache;

    private System.Action _fadeoutEvtAtOnce;
    /// <summary>
    /// Kept so a later fadeout can stop a running fade-in; otherwise both coroutines would write
    /// panel.alpha every frame.
    /// </summary>
    private Coroutine _fadeinRoutine;
	private bool _busy;

    /// <summary>
    /// Lazily caches the component lookup. The sprite property below works the same way.
    /// </summary>
    public UIPanel panel {
        get {
            if (_panelCache == null) {
                _panelCache = GetComponent<UIPanel>();
            }

            return _panelCache;
        }
    }

    public UISprite sprite {
        get {
            if (_spriteCache == null) {
                _spriteCache = GetComponentInChildren<UISprite>();
            }

            return _spriteCache;
        }
    }

	public bool busy { get { return _busy; } private set { _busy = value; } }

	/// <summary>
	/// This is false after a completed fade-in, because fadeinCoroutine deactivates the object.
	/// </summary>
	public bool isVisible { get {
            var isActive = gameObject.activeInHierarchy;
            var isNotTransparent = panel.alpha != 0f;
            var isVisible = isActive && isNotTransparent;

            return isVisible;
        } }

	public int depth { get { return panel.depth; } }

    /// <summary>
    /// フェードアウト
    /// </summary>
    /// <param name="time"></param>
    /// <param name="cb"></param>
    public void fadeout(float time, System.Action cb = null) {

        // If the overlay is already active and fully opaque, the callback runs at once. No new
        // fade starts, the colour is unchanged and input blocking is not touched.
        if (panel.gameObject.activeSelf && 1.0f <= panel.alpha) {
            if (cb != null) {
                cb();
            }
        } else {
            fadeout(time, Color.black, cb);
        }

    }

    public void fadeout(float time, Color color, System.Action cb = null) {

        // User actions stay disabled until a fade-in completes.
        GUI_UserActionEventSetting.SetUseAction(false, null);
        if (_fadeinRoutine != null) {
            StopCoroutine(_fadeinRoutine);
            _fadeinRoutine = null;
        }
        // Alpha is reset to 0 so the ramp always starts from transparent, even if a fade-in was
        // stopped midway.
        panel.alpha = 0f;
        gameObject.SetActive(true);
        sprite.color = color;
        StartCoroutine(fadeoutCoroutine(time, cb));
    }

    public void delayFadeOut(float delayTime, float fadeOutTime, Color color, System.Action cb = null) {
        // Activated first because Unity cannot start a coroutine on an inactive GameObject.
        gameObject.SetActive(true);
        StartCoroutine(delayCoroutine(delayTime, () => { fadeout(fadeOutTime, color, cb); }));
    }

    public void fadeIn(float time, System.Action cb = null) {

        var call = cb;
        // An inactive fade means there is nothing to clear. In that case the callback runs at once
        // and the input re-enable does not.
        if (!gameObject.activeSelf) {
            if (call != null) {
                call();
            }
            return;
        }

        _fadeinRoutine = StartCoroutine(fadeinCoroutine(time,
            () => {
                GUI_UserActionEventSetting.SetUseAction(true, null);
                // Runs after the fade-in ends: input is re-enabled and touch 1 is removed before
                // the caller's callback runs.
                UICamera.RemoveTouch(1);

                if (call != null) {
                    call();
                }
            }
        ));
    }

    private IEnumerator fadeoutCoroutine(float time, System.Action cb = null) {

        busy = true;

        var elapsedTime = 0.0f;
        var alpha = 0.0f;
        while (elapsedTime < time) {
            // With time 0.5 and 0.25 seconds elapsed, alpha is 0.5. A time of 0 or less skips the
            // loop, and alpha jumps straight to 1.
            alpha = elapsedTime / time;
            panel.alpha = alpha;

            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // The last loop frame leaves alpha below 1, so it is forced to full opacity here.
        panel.alpha = 1.0f;
        yield return null;

        busy = false;

        if (cb != null) {
            if (_fadeoutEvtAtOnce != null) {
                _fadeoutEvtAtOnce();
                _fadeoutEvtAtOnce = null;
            }
            cb();
        }
    }

    private IEnumerator fadeinCoroutine(float time, System.Action cb) {

        busy = true;

        // Waits two frames at full opacity before the fade-in ramp starts.
        var blink = 2;
        while (0 < blink) {
            --blink;
            yield return null;
        }

        var elapsedTime = 0.0f;
        var alpha = 0.0f;

        while (elapsedTime < time) {

            // The ramp ends without setting alpha to 0, so alpha keeps its last loop value.
            // Deactivating the object is what hides the overlay.
            alpha = 1.0f - (elapsedTime / time);
            panel.alpha = alpha;

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // フェード終了
        gameObject.SetActive(false);

        busy = false;

        if (cb != null) {
            cb();
        }
    }

    /// <summary>
    /// Counts Time.deltaTime frame by frame until delayTime has passed, then runs the callback.
    /// </summary>
    private IEnumerator delayCoroutine(float delayTime, System.Action cb) {
        var elapsedTime = 0.0f;
        while (elapsedTime < delayTime) {
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        if (cb != null) {
            cb();
        }
    }

}
