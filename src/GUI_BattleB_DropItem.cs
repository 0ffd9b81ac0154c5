/*
 * Animates a dropped item's icon from where it fell to the gold counter or the item counter, then
 * pulses that counter. Play sets the icon, places the object, and starts a coroutine with the
 * destination converted into the sprite parent's local space. The coroutine runs the Animator for
 * half a second, then moves the sprite along a random Bezier curve for another half second while
 * shrinking it. At the end it restarts the counter's TweenScale, calls the callback and
 * deactivates the object.
 */
using System;
using System.Collections;
using UnityEngine;

public class GUI_BattleB_DropItem : MonoBehaviour
{
	/// <summary>
	/// While true, the flight loop neither moves the sprite nor advances its clock, so the icon
	/// freezes in place.
	/// </summary>
	public bool isPause;

	[SerializeField]
	private UISprite spr;

	[SerializeField]
	private Animator anim;

	private Transform tr;

	private Transform spriteTr;

	private Transform goldIconTr;

	private Transform itemIconTr;

	private TweenScale goldTween;

	private TweenScale itemTween;

	private Action OnPlayEnd;

	/// <summary>
	/// Reads counter transforms from the GUI_BattleB_Properties singleton, so that instance must
	/// exist before this Awake runs.
	/// </summary>
	private void Awake()
	{
		tr = base.transform;
		spriteTr = spr.transform;
		goldIconTr = SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.goldGetIconTrans;
		itemIconTr = SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.itemGetIconTrans;
		goldTween = goldIconTr.GetComponent<TweenScale>();
		itemTween = itemIconTr.GetComponent<TweenScale>();
	}

	public void Play(Share.DROP_ITEM drop_item, Vector3 dropPos, Action callback = null, int ticketID = -1)
	{
		OnPlayEnd = callback;
		tr.localPosition = dropPos;
		spriteTr.localPosition = Vector3.zero;
		// Tickets choose their icon by ticketID, and every other drop chooses it by drop type;
		// only GOLD flies to the gold counter.
		if (drop_item == Share.DROP_ITEM.TICKET)
		{
			spr.spriteName = GUI_SpriteName.Instance.GetTicketIcon(ticketID);
		}
		else
		{
			spr.spriteName = GUI_SpriteName.Instance.GetDropItemIcon(drop_item);
		}
		Vector2 vector;
		if (drop_item == Share.DROP_ITEM.GOLD)
		{
			vector = goldIconTr.position;
		}
		else
		{
			vector = itemIconTr.position;
		}
		Vector2 destination = vector;
		TweenScale tween;
		if (drop_item == Share.DROP_ITEM.GOLD)
		{
			tween = goldTween;
		}
		else
		{
			tween = itemTween;
		}
		StartCoroutine(Play(spriteTr.parent.InverseTransformPoint(destination), tween));
	}

	private IEnumerator Play(Vector2 dest, TweenScale tweenScale)
	{
		anim.enabled = true;
		yield return new WaitForSeconds(0.5f);
		anim.enabled = false;
		float time = 0f;
		Vector2 to = new Vector2(spriteTr.localPosition.x, spriteTr.localPosition.y);
		// Int Range excludes its maximum, so the first control point has x in -100..99 and y in
		// 250..349, relative to the sprite parent.
		Vector2 p = new Vector2(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(250, 350));
		Vector2 p2 = UnityEngine.Random.insideUnitCircle * 100f;
		Vector2 p3 = new Vector2(dest.x, dest.y);
		Bezier bz = new Bezier(to, p, p2, p3);
		time = 0f;
		float endTime = 0.5f;
		while (time < endTime)
		{
			if (!isPause)
			{
				float t = time / endTime;
				Vector3 pointAtTime = bz.GetPointAtTime(t);
				spriteTr.localPosition = pointAtTime;
				// Scale falls linearly from 1 toward 0.5; for example, t = 0.5 gives 0.75.
				spriteTr.localScale = Vector3.one - Vector3.one * t * 0.5f;
				// Time grows by frame delta, so the last drawn t is usually just below 1 and the
				// sprite may stop short of dest.
				time += Time.deltaTime;
			}
			yield return 0;
		}
		tweenScale.ResetToBeginning();
		tweenScale.enabled = true;
		if (OnPlayEnd != null)
		{
			OnPlayEnd();
		}
		base.gameObject.SetActive(false);
	}
}
