/*
 * Wraps a MonoBehaviour edit panel so it can be shown, hidden, or slid in and out while its alpha
 * fades. The constructor caches the panel's GameObject, Transform and UIWidget. fadein and fadeout
 * start fadeCoroutine on the wrapped component to drive widget.alpha each frame, while iTween
 * eases the local x position over the same 0.15 s.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUI_TownB_EditView<T> : GUI_TownB_EditView where T : MonoBehaviour
{
    const float fadeTime = 0.15f;
    const float moveDistance = 80.0f;

    public T editView { get; private set; }
    public GameObject gameObject { get; private set; }
    public Transform transform { get; private set; }
    public UIWidget widget { get; private set; }

    /// <summary>
    /// The UIWidget is looked up once on the wrapped object's own GameObject, and show and both
    /// fades use it directly, so that object is expected to carry one.
    /// </summary>
    public GUI_TownB_EditView(T obj) {
        editView = obj;
        gameObject = obj.gameObject;
        transform = gameObject.transform;
        widget = gameObject.GetComponent<UIWidget>();
    }

    /// <summary>
    /// Alpha is reset to 1 even when hiding, so a panel hidden during a fade is fully opaque when
    /// next activated.
    /// </summary>
    public void show(bool isShow = true) {
        gameObject.SetActive(isShow);
        widget.alpha = 1.0f;
    }

    public void hide() {
        show(false);
    }

    public override void fadeout(Direction direction, Action onComplete = null) {
        // An already inactive panel is left untouched and onComplete is not invoked.
        if (gameObject.activeSelf == false) { return; }

        editView.StartCoroutine(fadeCoroutine(fadeTime, true, () => {
            gameObject.SetActive(false);
            if (onComplete != null) { onComplete(); }
        }));

        // Slides out opposite to the given direction: right moves to -80, anything else to +80,
        // over the 0.15 s fade.
        float x = direction == Direction.right ? -moveDistance : moveDistance;
        moveX(x, fadeTime);
    }

    public override void fadein(Direction direction, Action onComplete = null) {
        // Starts on the side the panel comes from (right starts at +80) with alpha 0, then eases
        // back to x = 0.
        float x = direction == Direction.right ? moveDistance : -moveDistance;
        // The start position is set instantly while the panel is still inactive, so it never
        // appears at its previous x.
        moveX(x);
        widget.alpha = 0.0f;
        gameObject.SetActive(true);

        editView.StartCoroutine(fadeCoroutine(fadeTime, false, () => {
            if (onComplete != null) { onComplete(); }
        }));
        // The tween starts in the same frame as the fade coroutine, so both run over fadeTime
        // together.
        moveX(0.0f, fadeTime);
    }

    void moveX(float x) {
        Vector3 position = this.transform.localPosition;
        position.x = x;
        this.transform.localPosition = position;
    }

    /// <summary>
    /// 特定位置へ移動の仕方
    /// </summary>
    void moveX(float x, float time, Action onComplete = null) {
        iTween.MoveTo(gameObject, iTween.Hash(
            "x", x, "isLocal", true,
            "time", time, "easetype", iTween.EaseType.easeOutQuad));
    }

    /// <summary>
    /// フェイドイン/アウト
    /// </summary>
    IEnumerator fadeCoroutine(float time, bool isFadeout, Action onComplete = null) {
        float currentTime = 0.0f;
        float alpha = 0.0f;
        // Alpha is linear in elapsed time: with time 0.15 and 0.075 s elapsed, a fadeout gives
        // 0.5.
        while (currentTime < time) {
            alpha = isFadeout ? 
                1.0f - (currentTime / time) :
                (currentTime / time);
            widget.alpha = alpha;
            currentTime += Time.deltaTime;
            yield return null;
        }
        // The last frame step usually stops short of the end value, so alpha is pinned to 0 or 1
        // here and one more frame passes before onComplete runs.
        widget.alpha = isFadeout? 0.0f : 1.0f;
        yield return null;

        if (onComplete != null) { onComplete(); }
    }
}
