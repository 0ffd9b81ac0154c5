/*
 * Runs a callback later through coroutines hosted on a singleton: after the framerate settles,
 * after a number of frames, after a delay, after sprites get an atlas, or once a condition holds.
 * Each instance method starts a private wrapper coroutine that yields on the matching static
 * coroutine and then invokes the action. The static versions can also be yielded directly from
 * other coroutines. The actions list is used only by the duplicate check in
 * WaitForFramerateStable, and ClearList empties it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Gui;
/// <summary>
/// straight definition : stream, waiting, flow
/// </summary>
public class GUI_Wait : SingletonBase<GUI_Wait> {

	// framerate 30 = 0.033s
    const float threthold = 1f;
    /// <summary>
    /// A frame counts as stable when its deltaTime is under this value, which is roughly 20 fps.
    /// </summary>
    const float stableTime = 0.05f;
    /// <summary>
    /// The wait ends once the streak of stable frames exceeds this value, which happens on the
    /// fourth stable frame in a row.
    /// </summary>
    const int maxContinuous = 3;

	List<Action> actions= new List<Action> ();
    public void ClearList()
    {
       actions.Clear();
    }
    public void WaitForFramerateStable(Action a, bool stopDuplicateCall = false)
    {
        if (stopDuplicateCall)
        {
            // With the duplicate check on, a delegate that is already registered runs immediately
            // instead of waiting. It stays registered until ClearList, so later calls with it also
            // run at once.
            if (actions.Contains(a))
            {
                a();
                return;
            }
            else actions.Add(a);
        }
        StartCoroutine(WaitForFramerateStableCoroutine(a));
    }                                    
	IEnumerator WaitForFramerateStableCoroutine(Action a){
		yield return StartCoroutine (WaitForFramerateStable ());
		a ();
	}                

    public static IEnumerator WaitForFramerateStable(){
		// The one-second cap is measured in real time. For example, with deltas of 0.02, 0.06,
		// 0.02, 0.02, 0.02 and 0.02, the 0.06 frame resets the count, and the loop breaks on the
		// sixth frame, when the count reaches 4.
		float ti = Time.realtimeSinceStartup;
		int stableCount = 0;
		while (Time.realtimeSinceStartup - ti <= threthold) {
            float delta = Time.deltaTime;
            if (delta < stableTime)
            {
                stableCount++;
                if (stableCount > maxContinuous) break;
            }
            else stableCount = 0;
			yield return 0;
		}
	}
    public void WaitForFrame(Action a, int frame)
    {
        StartCoroutine(WaitForFrameCoroutine(a, frame));
    }
    IEnumerator WaitForFrameCoroutine(Action a, int frame)
    {
        yield return StartCoroutine(WaitForFrame(frame));
        a();
    }
    public static IEnumerator WaitForFrame(int frame)
    {
        for (int i = 0; i < frame; i++ )
            yield return 0;
    }
    public void WaitForSeconds(Action a, float t)
    {
        StartCoroutine(WaitForSecondsCoroutine(a, t));
    }
    IEnumerator WaitForSecondsCoroutine(Action a, float t)
    {
        yield return StartCoroutine(WaitForSeconds(t));
        a();
    }
    public static IEnumerator WaitForSeconds(float t)
    {
        yield return new WaitForSeconds(t);
    }
    /// <summary>
    /// USE WITH CAUTION
    /// </summary>
    public void WaitForSpriteDrawCall(Action a, UISprite sprite)
    {
        StartCoroutine(WaitForSpriteDrawCallCoroutine(a, new UISprite[] {sprite}));
    }
    public void WaitForSpriteDrawCall(Action a, UISprite[] sprites)
    {
        StartCoroutine(WaitForSpriteDrawCallCoroutine(a, sprites));
    }
    IEnumerator WaitForSpriteDrawCallCoroutine(Action a, UISprite[] sprites)
    {
        yield return StartCoroutine (WaitForSpriteDrawCallCoroutine (sprites));
        a ();
    }
    /// <summary>
    /// This is extremely test-implementation. not to be used
    /// </summary>
    public static IEnumerator WaitForSpriteDrawCallCoroutine(UISprite[] sprites)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            UISprite sprite = sprites[i];
            // Inactive sprites are switched on here and are not switched back off afterwards.
            if (!sprite.gameObject.activeSelf)
            {
                sprite.gameObject.SetActive(true);
            }
            // Sprites are awaited one after another, polling once per frame until the current
            // sprite has an atlas.
            while (
                sprite.atlas == null
                )
            {
                yield return 0;
            }
        }
    }
    /// <summary>
    /// Execute action when the specific condition filled Ex. when the item is obtained
    /// </summary>
    public void WaitForCondition(Action a, Func<bool> condition)
    {
        StartCoroutine(WaitForConditionCoroutine(a, condition));
    }
    IEnumerator WaitForConditionCoroutine(Action a, Func<bool> condition)
    {
        while (true) {
            // Unity runs a coroutine up to its first yield inside StartCoroutine, so a condition
            // that is already true fires the action synchronously within WaitForCondition.
            if (condition ()) {
                a ();
                break;
            }
            yield return null;
        }
    }
}
