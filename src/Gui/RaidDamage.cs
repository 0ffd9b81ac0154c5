/*
 * Shows a running raid damage total that counts up to each new value. UpdateRaidDamage restarts a
 * coroutine that pulses the parent's scale, interpolates the number from the shown total to the
 * new one over 0.2 s of real time while jittering the parent, then snaps to the final value and
 * home position. SkipUpdateRaidDamageCoroutine stops the count-up and writes the final value.
 * ShowEndEffect does the same, then spawns a growing, fading copy of the label.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Gui
{
	public class RaidDamage : MonoBehaviour
	{
		[SerializeField]
		private Transform _parent;

		[SerializeField]
		private UILabel _valueLabel;

		/// <summary>
		/// The value currently displayed. It advances each frame, so a restarted count-up begins
		/// from where the last one stopped.
		/// </summary>
		private long m_curDamage;

		private long m_newDamage;

		private Vector3 m_defaultPos;

		private IEnumerator m_damageCoroutine;

		private void Awake()
		{
			// Rest position, captured once; shaking offsets from it and the coroutine restores it.
			this.m_defaultPos = this._parent.localPosition;
		}

		public UILabel GetValueLabel()
		{
			return this._valueLabel;
		}

		public void UpdateRaidDamage(long newDamage)
		{
			this.m_newDamage = newDamage;
			// Stopping the running count-up keeps two coroutines from writing the label at once.
			if (this.m_damageCoroutine != null)
			{
				base.StopCoroutine(this.m_damageCoroutine);
			}
			this.m_damageCoroutine = this.UpdateRaidDamageCoroutine();
			base.StartCoroutine(this.m_damageCoroutine);
		}

        private IEnumerator UpdateRaidDamageCoroutine()
        {
        TweenScale tweenScale = TweenScale.Begin(this._parent.gameObject, 0.3f, Vector3.one);
        tweenScale.from = Vector3.one * 1.1f;
        // realtimeSinceStartup keeps the 0.2 s count on wall time even if Time.timeScale changes.
        float start = Time.realtimeSinceStartup;
        float progressRate = 0f;
        float animTime = 0.2f;
        long diff = this.m_newDamage - this.m_curDamage;
        long old = this.m_curDamage;
        while (Time.realtimeSinceStartup < start + animTime)
        {
            // 프로그래스율 계산
            progressRate = (Time.realtimeSinceStartup - start) / animTime;

            // 증가할 데미지 계산
            long newDmg = (long)Mathf.Floor(diff * progressRate);
            // With old 1000 and diff 500 at progress 0.5, newDmg is 250 and the label reads
            // "1,250". The format groups thousands and shows "0" for zero.
            string str = string.Format("{0:#,0}", (old + newDmg));
            this._valueLabel.text = str;
            this.m_curDamage = old + newDmg;

            this.ShakeRaidDamage();

            yield return 0;
        }

        // 종료 처리
        // 마지막 최종 데미지로 보여줌
        this.m_curDamage = this.m_newDamage;
        this._valueLabel.text = string.Format("{0:#,0}", this.m_newDamage);
        this._parent.localPosition = this.m_defaultPos;
        yield break;
    }

		public void ShowEndEffect()
		{
			this.SkipUpdateRaidDamageCoroutine();
			// The copy is parented under the original label. Clearing its anchors lets it scale
			// freely about its centre instead of being held to anchor targets.
			GameObject gameObject = NGUITools.AddChild(this._valueLabel.gameObject, this._valueLabel.gameObject);
			UILabel component = gameObject.GetComponent<UILabel>();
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
			// The copy is destroyed once its one-second scale and fade tweens have run.
			GUI_Wait.Instance.WaitForSeconds(delegate
			{
				UnityEngine.Object.Destroy(gameObject);
			}, 1f);
		}

		public void SkipUpdateRaidDamageCoroutine()
		{
			if (this.m_damageCoroutine != null)
			{
				base.StopCoroutine(this.m_damageCoroutine);
			}
			this._valueLabel.text = string.Format("{0:#,0}", this.m_newDamage);
		}

		private void ShakeRaidDamage()
		{
			// Adds random horizontal jitter within ±3 units and a fast sine wobble of amplitude 3
			// vertically.
			this._parent.localPosition = this.m_defaultPos + new Vector3(UnityEngine.Random.Range(-3f, 3f), Mathf.Sin(Time.time * 100f) * 3f, 0f);
		}
	}
}
