/*
 * Plays a timed banner. Play resets the layout and starts a coroutine that widens the right panel,
 * slides the message in, lets it drift, then sweeps it out while the panel collapses vertically.
 * The frame rate is raised for the run and restored before the object hides. onCompleted fires as
 * the exit begins, and onClosed fires after hiding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gui
{
	public class BreakChance : MonoBehaviour
	{
		[SerializeField]
		private Transform _rightPanel;

		[SerializeField]
		private Transform _message;

		private void Init()
		{
			// Gives scale (0, 0.8, 1), which is zero width at 80% height, so the tween to
			// Vector3.one widens the panel from nothing.
			this._rightPanel.localScale = Vector3.one - Vector3.right - Vector3.up * 0.2f;
			this._message.localPosition = Vector3.left * 1000f;
		}

		public void Play(Action onCompleted = null, Action onClosed = null)
		{
			base.gameObject.SetActive(true);
			// Init runs before the coroutine so every replay restarts from the collapsed,
			// off-screen layout.
			this.Init();
			base.StartCoroutine(this.PlayCoroutine(onCompleted, onClosed));
		}

		private IEnumerator PlayCoroutine(Action onComplete = null, Action onClose = null)
		{
			FrameRate.Set(FPS.BEST);
			TweenScale.Begin(this._rightPanel.gameObject, 0.3f, Vector3.one);
			TweenPosition.Begin(this._message.gameObject, 0.15f, Vector3.zero + Vector3.left * 8f);
			yield return new WaitForSeconds(0.15f);
			TweenPosition.Begin(this._message.gameObject, 2.5f, Vector3.zero + Vector3.right * 8f);
			yield return new WaitForSeconds(2.5f);
			TweenScale.Begin(this._rightPanel.gameObject, 0.15f, Vector3.one - Vector3.up);
			TweenPosition.Begin(this._message.gameObject, 0.15f, Vector3.right * 1000f);
			// Fires as the exit tweens start, 0.15 s before the object is hidden and onClose runs.
			if (onComplete != null)
			{
				onComplete();
			}
			yield return new WaitForSeconds(0.15f);
			FrameRate.Set(FPS.BASIC);
			base.gameObject.SetActive(false);
			if (onClose != null)
			{
				onClose();
			}
			yield break;
		}
	}
}
