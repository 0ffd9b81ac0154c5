using System.Linq;
using Share;
using UnityEngine;
using Xunit;

namespace Core
{
	public class TelretiaStayProcTests : FreshStartTest
	{
		public TelretiaStayProcTests()
		{
			UnityNotificationPlugin.Scheduled.Clear();
			GameDataHolderTests.NewHolder();
		}

		public override void Dispose()
		{
			SharePlayerDB.RemoveInstance();
			UnityNotificationPlugin.Scheduled.Clear();
			base.Dispose();
		}

		// When the app goes to the background after the tutorial, the game schedules a come-back reminder four days
		// on and, as VS medals are not full, one five minutes before they are (stamina is full: none); coming back
		// cancels them all.
		[Fact]
		public void PauseSchedulesTheRemindersAndResumeCancelsThem()
		{
			SharePlayerDB.Instance.PlayerData = new SharePlayerData(1, 0, 0, 1, 10, 10, 3, 0, false, -1, -1, 0, 999);
			SharePlayerDB.Instance.GetPlayerData().LastVsMedalRecoverDate = ShareTime.Now.AddMinutes(10);
			PlayerPrefs.SetInt("TutorialStep", 9);
			TelretiaOnlineProc.firstCheckGeneric = 0;
			new GameObject("TelretiaStayProc").AddComponent<TelretiaStayProc>();

			long before = SELDANOR.Common.GetUnixTimeMSecNow();
			StandIn.ApplicationPause(true);

			Assert.Equal(2, UnityNotificationPlugin.Scheduled.Count);
			Assert.InRange(UnityNotificationPlugin.Scheduled[0].delay - before, 4L * 24 * 3600 * 1000, 4L * 24 * 3600 * 1000 + 60000);
			// 10 + 30 minutes to full medals, less five.
			Assert.InRange(UnityNotificationPlugin.Scheduled[1].delay - before, 34L * 60 * 1000, 35L * 60 * 1000 + 60000);
			Assert.True(SELDANOR.Save.chkKV("NotificationVsMedalMax"));
			Assert.False(SELDANOR.Save.chkKV("NotificationStaminaMax"));

			StandIn.ApplicationPause(false);
			Assert.Empty(UnityNotificationPlugin.Scheduled);
			Assert.False(SELDANOR.Save.chkKV("NotificationVsMedalMax"));
		}
	}
}
