/*
 * Keeps a status bar current. A coroutine started on enable refreshes the clock, network icon and
 * battery gauge every 0.3 seconds, and the property setters map the raw values to sprites and
 * colours.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Gui
{
	public class HomeSystemInformation : MonoBehaviour
	{
		[Serializable]
		private class ColorInfo
		{
			public Color network;
			public Color outOfArea;
			public Color battery1;
			public Color battery2;
			public Color battery3;
		}

		[SerializeField]
		private UIButton btHitEvent;
		[SerializeField]
		private UILabel timeText;
		[SerializeField]
		private UISprite tNetworkIcon;
		[SerializeField]
		private UISprite gBatteryGage;
		[SerializeField]
		private ColorInfo colorInfo;

		private int _connectType;
		public int ConnectType
		{
			get { return _connectType; }
			private set
			{
				_connectType = value;
				tNetworkIcon.spriteName = GUI_SpriteName.Instance.GetNetworkIcon(value);
				// Type 0 gets the out-of-area colour; any other type gets the normal network
				// colour.
				tNetworkIcon.color = value == 0 ? colorInfo.outOfArea : colorInfo.network;
			}
		}

		[SerializeField, Range(0, 100)]
		private int batteryThreshold = 30;
		[SerializeField, Range(0, 100)]
		private int lowBatteryThreshold = 10;
		public int qzj
		{
			// Reads back by truncating the fill, so a fill of 0.456 gives 45.
			get { return (int)(gBatteryGage.fillAmount * 100f); }
			private set
			{
				// With thresholds 30 and 10, a level of 10 picks battery3, 25 picks battery2 and
				// 31 picks battery1; the parent sprite gets the same colour as the gauge.
				value = Mathf.Clamp(value, 0, 100);
				gBatteryGage.fillAmount = value / 100f;

				var c = Color.white;
				if (value <= lowBatteryThreshold)
				{
					c = colorInfo.battery3;
				}
				else if (value <= batteryThreshold)
				{
					c = colorInfo.battery2;
				}
				else
				{
					c = colorInfo.battery1;
				}

				gBatteryGage.color = c;
				gBatteryGage.transform.parent.GetComponent<UISprite>().color = c;
			}
		}

		private void OnEnable()
		{
			StartCoroutine(updateInfo());
		}

		private IEnumerator updateInfo()
		{
			var wait = new WaitForSeconds(0.3f);

			while (true)
			{
				var now = DateTime.Now;
				// D2 pads each part to two digits, so 9:05 shows as "09:05".
				timeText.text = string.Format("{0:D2}:{1:D2}", now.Hour, now.Minute);

				ConnectType = SELDANOR.Common.GetNetworkType();

				qzj = SELDANOR.Common.GetBatteryLevel();

				yield return wait;
			}
		}
	}
}
