/*
 * Displays a caller-formatted raid time string. At the end it plays a pop effect: a centred copy
 * of the label grows to three times its size and fades over one second, then is destroyed.
 */
using System;
using UnityEngine;

namespace Gui
{
	public class RaidTime : MonoBehaviour
	{
		[SerializeField]
		private UILabel _valueLabel;

		public void UpdateRaidTime(string txt)
		{
			this._valueLabel.text = txt;
		}

		public void ShowEndEffect()
		{
			GameObject gameObject = NGUITools.AddChild(this._valueLabel.gameObject, this._valueLabel.gameObject);
			UILabel component = gameObject.GetComponent<UILabel>();
			// Anchors are cleared so the child copy isn't held to the original's layout while it
			// scales.
			component.leftAnchor.target = null;
			component.bottomAnchor.target = null;
			component.rightAnchor.target = null;
			component.topAnchor.target = null;
			component.AssumeNaturalSize();
			component.pivot = UIWidget.Pivot.Center;
			TweenScale tweenScale = TweenScale.Begin(gameObject, 1f, Vector3.one * 3f);
			tweenScale.method = UITweener.Method.EaseOutCubic;
			TweenAlpha tweenAlpha = TweenAlpha.Begin(gameObject, 1f, 0f);
			tweenAlpha.method = UITweener.Method.EaseOutCubic;
			GUI_Wait.Instance.WaitForSeconds(delegate
			{
				UnityEngine.Object.Destroy(gameObject);
			}, 1f);
		}
	}
}
