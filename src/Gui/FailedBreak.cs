/*
 * Plays a failure banner. Each sprite drops in from 100 units above while fading in; after a
 * half-second hold, each drops 100 units below while fading out. The callback then runs and the
 * object hides.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Gui
{
	public class FailedBreak : MonoBehaviour
	{
		[SerializeField]
		private UIWidget _rightPanel;

		[SerializeField]
		private UISprite[] _sprites;

		public void Play(Action onCompleted = null)
		{
			base.gameObject.SetActive(true);
			base.StartCoroutine(this.PlayCoroutine(onCompleted));
		}

		private IEnumerator PlayCoroutine(Action completed)
		{
			UISprite[] array = this._sprites;
			for (int i = 0; i < array.Length; i++)
			{
				UISprite uisprite = array[i];
				// Every sprite is made invisible first, so sprites waiting for their staggered
				// entry don't show in place.
				uisprite.alpha = 0f;
			}
			UISprite uisprite2;
			for (int j = 0; j < this._sprites.Length; j++)
			{
				// Waits grow with the index (0, 0.01, 0.02 s and so on) and add up, so the fourth
				// sprite starts 0.06 s after the first.
				yield return new WaitForSeconds(0.01f * (float)j);
				uisprite2 = this._sprites[j];
				TweenPosition tweenPosition = TweenPosition.Begin(uisprite2.gameObject, 0.2f, Vector3.zero);
				tweenPosition.from = Vector3.up * 100f;
				tweenPosition.method = UITweener.Method.EaseOut;
				TweenAlpha.Begin(uisprite2.gameObject, 0.1f, 1f);
			}
			yield return new WaitForSeconds(0.5f);
			for (int l = 0; l < this._sprites.Length; l++)
			{
				yield return new WaitForSeconds(0.01f * (float)l);
				uisprite2 = this._sprites[l];
				TweenPosition tweenPosition2 = TweenPosition.Begin(uisprite2.gameObject, 0.2f, Vector3.down * 100f);
				tweenPosition2.from = Vector3.zero;
				tweenPosition2.method = UITweener.Method.EaseIn;
				TweenAlpha.Begin(uisprite2.gameObject, 0.1f, 0f);
			}
			yield return new WaitForSeconds(0.1f);
			// The callback runs before SetActive(false), while the object is still active.
			if (completed != null)
			{
				completed();
			}
			base.gameObject.SetActive(false);
			yield break;
		}
	}
}
