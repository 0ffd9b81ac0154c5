/*
 * Fills the DetailWindow on the same GameObject with medal recovery timing. Awake sets three row
 * headings, OnEnable writes the fixed recovery interval, and Update refreshes the two countdown
 * rows every frame.
 */
namespace Gui.home
{
	using UnityEngine;
	using ShareTime = Share.ShareTime;

	public class CheckVsMedalDetail : MonoBehaviour
	{
		protected const string TIME_FORMAT = "{0:D2}:{1:D2}:{2:D2}";

		private DetailWindow m_thisWindow;

		private GameDataHolder m_dataHolder;

		private Share.SharePlayerData m_playerInfo;

		/// <summary>
		/// Looks up the DetailWindow on the same GameObject once and then reuses the cached
		/// reference.
		/// </summary>
		private DetailWindow myWindow
		{
			get
			{
				if (this.m_thisWindow == null)
				{
					this.m_thisWindow = base.GetComponent<DetailWindow>();
				}

				return this.m_thisWindow;
			}
		}

		private void Awake()
		{
			this.m_dataHolder = GameDataHolder.Instance;
			this.m_playerInfo = SharePlayerDB.Instance.GetPlayerData();
			this.myWindow.setHeading(0, "1回復まで");
			this.myWindow.setHeading(1, "全回復まで");
			this.myWindow.setHeading(2, "回復間隔");
		}

		private void OnEnable()
		{
			var timeSpan = this.m_playerInfo.VsMedalRecoverInterval;
			// Only the Minutes component is used, so a 90-second interval shows 1 with the minute
			// suffix.
			var num = timeSpan.Minutes;
			var value = "分";
			if (num == 0)
			{
				num = timeSpan.Seconds;
				value = "秒";
			}

			this.myWindow.setValue(2, num + value);
			// Calling Update here fills rows 0 and 1 as soon as the window is enabled.
			this.Update();
		}

		private void Update()
		{
			// At the medal maximum nothing is recovering, so both countdown rows show dashes.
			if (this.m_playerInfo.IsMaxVsMedal)
			{
				this.myWindow.setValue(0, "--");
				this.myWindow.setValue(1, "--");
				return;
			}

			// The time left until the next single recovery. For example, 5 minutes 3 seconds is
			// shown as 00:05:03.
			var timeSpan = this.m_playerInfo.LastVsMedalRecoverDate - ShareTime.Now;
			this.myWindow.setValue(
				0,
				string.Format(TIME_FORMAT, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds));

			timeSpan = this.m_dataHolder.GetMaxMedalNumRemainingTime();
			this.myWindow.setValue(
				1,
				string.Format(TIME_FORMAT, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds));
		}
	}
}
