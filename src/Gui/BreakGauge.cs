/*
 * Drives a gauge widget: fill amount, a success-rate label, up to two attack-type icons and a text
 * label that can be shown or faded. Attack icons turn enum values into sprite names through
 * GUI_SpriteName. SetPosition projects a world point to screen pixels and scales it into the UI
 * root's units.
 */
using UnityEngine;

namespace Gui
{
	public class BreakGauge : MonoBehaviour
	{
		[SerializeField]
		private Transform _gauge;

		[SerializeField]
		private UISprite _attackType;

		[SerializeField]
		private UISprite _attackType2;

		[SerializeField]
		private UISprite _blendGauge;

		[SerializeField]
		private UILabel _successRateLabel;

		[SerializeField]
		private UILabel _yong;

		private Share.ATTACK_ICON_TYPE attackType
		{
			set
			{
				this._attackType.spriteName = GUI_SpriteName.Instance.GetAttackType(value);
			}
		}

		private Share.ATTACK_ICON_TYPE attackType2
		{
			set
			{
				this._attackType2.spriteName = GUI_SpriteName.Instance.GetAttackType(value);
			}
		}

		public float blendNum
		{
			set
			{
				this._blendGauge.fillAmount = value;
			}
		}

		/// <summary>SwipeBossBase's name for the gauge fill: the break charge left, 0..1.</summary>
		public float breakgaugeRate { set { blendNum = value; } }
		/// <summary>Set by SwipeBossBase (the attack intro time); nothing here reads it yet.</summary>
		public float refreshTime { get; set; }

		public float successRate
		{
			set
			{
				// The "#0.00" format always shows two decimals and at least one integer digit, so
				// 0.5 becomes "0.50".
				this._successRateLabel.text = value.ToString("#0.00");
			}
		}

		public Share.ATTACK_ICON_TYPE[] attackTypes
		{
			set
			{
				// Null or empty input sets both icons to NONE. A single type goes into the second
				// icon and leaves the first as NONE.
				if (value == null || value.Length == 0)
				{
					this.attackType = Share.ATTACK_ICON_TYPE.NONE;
					this.attackType2 = Share.ATTACK_ICON_TYPE.NONE;
				}
				else if (value.Length == 1)
				{
					this.attackType = Share.ATTACK_ICON_TYPE.NONE;
					this.attackType2 = value[0];
				}
				else
				{
					this.attackType = value[0];
					this.attackType2 = value[1];
				}
				// Only exactly two types move the second icon right to x=80. Otherwise it stays at
				// x=0, so a lone icon isn't offset. Longer arrays use only their first two
				// entries.
				this._attackType2.transform.localPosition = ((value == null || value.Length != 2) ? new Vector3(0f, 100f, 0f) : new Vector3(80f, 100f, 0f));
			}
		}

		public void SetPosition(Vector3 worldPosition)
		{
			// Screen pixels multiplied by pixelSizeAdjustment give UI-root coordinates. z keeps
			// the camera distance unchanged.
			Vector3 vector = Camera.main.WorldToScreenPoint(worldPosition);
			float num = Root.Instance.uiRoot.pixelSizeAdjustment;
			vector.x *= num;
			vector.y *= num;
			this._gauge.localPosition = vector;
		}

		public void ShowText()
		{
			this._yong.alpha = 1f;
		}

		public void HideText()
		{
			// Hiding fades over 0.2 s, whereas ShowText makes the label fully opaque at once.
			TweenAlpha.Begin(this._yong.gameObject, 0.2f, 0f);
		}
	}
}
