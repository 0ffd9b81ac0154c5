/*
 * Plays a success banner. The right panel shrinks slightly over 1.3 s and fades out after a 1.2 s
 * delay, while seven sprites pop in from four times their size in waves from the middle outward.
 * When the panel's fade finishes, the callback runs and the object hides.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Gui
{
	public class SuccessBreak : MonoBehaviour
	{
		[SerializeField]
		private UIWidget _rightPanel;

		[SerializeField]
		private UISprite[] _sprites;

		public void Play(Action onCompleted = null)
		{
			base.gameObject.SetActive(true);
			// The previous play's fade leaves the panel at alpha 0, so it is reset here.
			this._rightPanel.alpha = 1f;
			UISprite[] sprites = this._sprites;
			for (int i = 0; i < sprites.Length; i++)
			{
				UISprite uisprite = sprites[i];
				uisprite.alpha = 0f;
			}
			base.StartCoroutine(this.PlayCoroutine(onCompleted));
		}

		private IEnumerator PlayCoroutine(Action closeAction)
		{
			// Waves run from the centre outward: sprite 3, then 2 and 4, then 1 and 5, then 0 and
			// 6. _sprites needs at least seven entries.
			UISprite[] sprite60 = new UISprite[]
			{
				this._sprites[3]
			};
			UISprite[] sprite41 = new UISprite[]
			{
				this._sprites[2],
				this._sprites[4]
			};
			UISprite[] sprite23 = new UISprite[]
			{
				this._sprites[1],
				this._sprites[5]
			};
			UISprite[] sprite05 = new UISprite[]
			{
				this._sprites[0],
				this._sprites[6]
			};
			UISprite[][] array = new UISprite[][]
			{
				sprite60,
				sprite41,
				sprite23,
				sprite05
			};
			TweenScale.Begin(this._rightPanel.gameObject, 1.3f, Vector3.one * 0.58f).from = Vector3.one * 0.62f;
			TweenAlpha tweenAlpha = TweenAlpha.Begin(this._rightPanel.gameObject, 0.1f, 0f);
			tweenAlpha.delay = 1.2f;
			// Completion is tied to the panel's fade rather than the coroutine, so it fires at
			// about 1.3 s, after every sprite wave has started.
			tweenAlpha.SetOnFinished(new EventDelegate.Callback(delegate
			{
				if (closeAction != null)
				{
					closeAction();
				}
				base.gameObject.SetActive(false);
			}));
			for (int i = 0; i < array.Length; i++)
			{
				UISprite[] array2 = array[i];
				// Wave delays of 0.01, 0.02, 0.03 and 0.04 s add up, so the outer pair starts 0.1
				// s after play.
				yield return new WaitForSeconds(0.01f * (float)(i + 1));
				for (int j = 0; j < array2.Length; j++)
				{
					UISprite uisprite = array2[j];
					TweenScale tweenScale = TweenScale.Begin(uisprite.gameObject, 0.12f, Vector3.one);
					tweenScale.from = Vector3.one * 4f;
					tweenScale.method = UITweener.Method.EaseIn;
					TweenAlpha.Begin(uisprite.gameObject, 0.15f, 1f);
				}
			}
			yield break;
		}
	}
}
