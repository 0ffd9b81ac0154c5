/*
 * Shows stamina recovery in a three-row detail window: the time to the next point, the time to
 * full, and the recovery interval. The interval is written once per enable, while the two
 * countdowns are refreshed every frame.
 */
using UnityEngine;
using System;
using Gui;
using evrovel.unity;
using Share;

namespace Gui.home
{
	public class CheckStaminaDetail : MonoBehaviour
	{

		protected const string COUNT_FORMAT = "{0:D2}:{1:D2}:{2:D2}";

		private DetailWindow _detailWindow;

		private GameDataHolder gameDataHolder;
		private Share.SharePlayerData sharePlayerData;

		private DetailWindow detailWindow {
			get {
				if (_detailWindow == null) {
					_detailWindow = GetComponent<DetailWindow> ();
				}
				return _detailWindow;
			}
		}

		void Awake ()
		{
			this.gameDataHolder = GameDataHolder.Instance;
			this.sharePlayerData = SharePlayerDB.Instance.GetPlayerData ();

			detailWindow.setHeading (0, "1回復まで");
			detailWindow.setHeading (1, "全回復まで");
			detailWindow.setHeading (2, "回復間隔");
		}

		void OnEnable ()
		{
			TimeSpan plusTimeSpan = this.sharePlayerData.StaminaRecoverInterval;
			// This uses the Minutes component and falls back to Seconds only when Minutes is zero.
			// For example, 5 minutes shows 5分, 30 seconds shows 30秒, and 90 seconds shows 1分.
			int staminaRecoveryTime = plusTimeSpan.Minutes;
			string staminaRecoveryTimeunit = "分";
			if (staminaRecoveryTime == 0) {
				staminaRecoveryTime = plusTimeSpan.Seconds;
				staminaRecoveryTimeunit = "秒";
			}
			detailWindow.setValue (2, staminaRecoveryTime + staminaRecoveryTimeunit);
			Update ();
		}

		void Update ()
		{
			// At full stamina there is nothing to count down, so both timers show dashes.
			if (sharePlayerData.IsMaxStamina) {
				detailWindow.setValue (0, "--");
				detailWindow.setValue (1, "--");
			} else {
				// This counts down to LastStaminaRecoverDate, and, as on the full-recovery row,
				// days are not shown.
				TimeSpan delta = sharePlayerData.LastStaminaRecoverDate - ShareTime.Now;
				detailWindow.setValue (0, string.Format (COUNT_FORMAT, delta.Hours, delta.Minutes, delta.Seconds));

				delta = gameDataHolder.GetMaxStaminaRemainingTime ();
				detailWindow.setValue (1, string.Format (COUNT_FORMAT, delta.Hours, delta.Minutes, delta.Seconds));

			}
		}
	}
}
