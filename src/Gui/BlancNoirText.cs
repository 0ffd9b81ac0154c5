/*
 * Fades a panel in over one second, holds it, fades it out over half a second, then destroys its
 * own object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gui
{
	public class BlancNoirText : MonoBehaviour
	{
		[SerializeField]
		private UIPanel _panel;

		private void Awake()
		{
			// Awake runs before Start, so the panel is already invisible when the fade-in begins.
			this._panel.alpha = 0f;
		}

		private IEnumerator Start()
		{
			TweenAlpha.Begin(this._panel.gameObject, 1f, 1f);
			yield return new WaitForSeconds(2.9f);
			TweenAlpha.Begin(this._panel.gameObject, 0.5f, 0f);
			yield return new WaitForSeconds(1f);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
