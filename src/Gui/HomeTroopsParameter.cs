/*
 * Draws a troop stat as a base gauge plus an offset gauge, with a colored value label. setValue
 * formats the label, turns the values into pixel lengths against maxValue and m_targetMax, tweens
 * both gauges through the onupdate callbacks, then restarts a looping blink whose callback,
 * steered by negativeOffseet, pulses the offset gauge. OnDisable zeroes both gauges so the next
 * setValue grows them from empty.
 */
using evrovel.unity;
using System;
using UnityEngine;

namespace Gui
{
	public class HomeTroopsParameter : MonoBehaviour
	{
		[SerializeField] private UILabel m_captionLabel;
		[SerializeField] private UISprite m_gauge;
		[SerializeField] private UISprite m_weaponGauge;
		[SerializeField] private UILabel m_valueLabel;
		[SerializeField]  private int m_targetMax = 1080;
		[SerializeField, Range(0.01f, 2.0f)] private float m_blinkTime = 1.0f;
		[SerializeField] private iTween.EaseType m_blinkTweenType = iTween.EaseType.easeInOutCubic;
		[SerializeField] private int maxValue;
		[SerializeField] private GaugeColor gaugeColors;
		public bool negativeOffseet = false;

		public new string name {
			get { return m_captionLabel.text; }
			set	{ m_captionLabel.text		= value;}
		}
		
		private iTween.EaseType mTweenType = iTween.EaseType.linear;
		public  iTween.EaseType tweenType {
			get { return mTweenType; }
			set { mTweenType = value; }
		}

		public  void reset() { setValue(0, 0, false); }
		/// <summary>
		/// Example with maxValue 100, baseValue 50, offset -10: the label shows 40(-10), baseValue
		/// drops to 40, the base gauge targets 1080*0.4+79 = 511 and the offset gauge 108, and
		/// their sum of 619 stays under 1080, so nothing is scaled.
		/// </summary>
		public void setValue(int baseValue, int offset, bool isBroken = false)
		{
			if (gameObject.activeInHierarchy) {
				iTween.StopByName(gameObject, "parameter1");
				iTween.StopByName(gameObject, "parameter2");
			}

			var color = (isBroken)? Color.red : (offset != 0)? Color.cyan : Color.white;
			// {2:+#;-#} prints the offset with an explicit sign, and [-] is the NGUI marker that
			// ends the label color.
			string fmt = (offset != 0)? "{0}{1}({2:+#;-#})[-]" : "{0}{1}[-]";
			int value = baseValue + offset;

			m_valueLabel.text	= string.Format(fmt, Utils.UILabelColorText(color), value, offset);

			// With a negative offset the base gauge shows the reduced value, while the offset
			// gauge length uses the absolute offset.
			if (offset < 0) {
				baseValue += offset;
			}

			int clamp1value = Mathf.Clamp(baseValue, 0, maxValue);
			float param		= (m_targetMax * ((float)clamp1value / maxValue)) + 79.0f;

			int buttator	= Mathf.Abs(offset);
			float paraoff	= ((m_targetMax * ((float)buttator / maxValue)));

			float fullValue	= param + paraoff;

			// ゲージ1、2合わせて最大値をオーバーするとき、補正をかける
			if (m_targetMax < fullValue) {
				param	= m_targetMax * (param / fullValue);
				paraoff	= m_targetMax * (paraoff / fullValue);
			}

			// At offset 0 neither the fill nor negativeOffseet changes, so the previous blink mode
			// carries on.
			if (offset != 0) {
				m_weaponGauge.fillAmount = (0 < offset)? 1.0f : 0.5f;

				negativeOffseet				= offset < 0;
			}

			iTween.ValueTo(gameObject, iTween.Hash(
				"name"		,	"parameter1",
				"from"		,	m_gauge.width,
				"to"		,	param,
				"time"		,	0.5f,
				"easetype"	,	tweenType,
				"onupdate"	,	"updateGaugeTween"
			));

			iTween.ValueTo(gameObject, iTween.Hash(
				"name"		,	"parameter2",
				"from"		,	m_weaponGauge.rightAnchor.absolute,
				"to"		,	paraoff,
				"time"		,	0.5f,
				"easetype"	,	tweenType,
				"onupdate"	,	"updateWeaponGaugeTween"
			));

			blinkOffset();
		}

		private void Awake()
		{
			applyColor();
			blinkOffset();
		}

		private void OnDisable ()
		{
			m_gauge.width		= 0;
			m_weaponGauge.rightAnchor.absolute		= 0;
			m_weaponGauge.UpdateAnchors();
		}

		private void applyColor()
		{
			m_gauge.color = gaugeColors.param;
			m_weaponGauge.color = gaugeColors.offset;
		}

		private void updateGaugeTween(float param)
		{
			m_gauge.width = (int)param;
		}

		void updateWeaponGaugeTween(float param)
		{
			m_weaponGauge.rightAnchor.absolute = (int)param;
			m_weaponGauge.UpdateAnchors();
		}

		private void blinkOffset()
		{
			// On an inactive object no blink starts until setValue runs while active; stopping the
			// old "blink" first keeps a single ping-pong loop running.
			if (!gameObject.activeInHierarchy) {
				return;
			}

			iTween.StopByName(gameObject, "blink");

			iTween.ValueTo(gameObject, iTween.Hash(
				"name"			,	"blink",
				"from"			,	1.0f,
				"to"			,	0.0f,
				"time"			,	m_blinkTime,
				"easetype"		,	m_blinkTweenType,
				"onupdate"		,	"blinkTween",
				"onupdatetarget",	this.gameObject,
				"looptype"		,	iTween.LoopType.pingPong
			));
		}

		private void blinkTween(float param)
		{
			// param runs from 1 to 0 and back: a negative offset shrinks the fill between 0 and
			// 0.5, while a positive one keeps it full and fades the color between offset and
			// offsetBright.
			if (negativeOffseet) {
				m_weaponGauge.color = gaugeColors.offset;
				m_weaponGauge.fillAmount = Mathf.Lerp( 0.5f, 0.0f,param);

			} else {
				m_weaponGauge.fillAmount = 1.0f;
				m_weaponGauge.color = Color.Lerp(gaugeColors.offset, gaugeColors.offsetBright, param);

			}
		}

		[System.Serializable]
		private class GaugeColor
		{
			public Color param		= new Color();
			public Color offset		= new Color();
			public Color offsetBright	= new Color();
		}
	}
}
