using Gui;
using UnityEngine;
using Xunit;

namespace Battle
{
	/// <summary>
	/// The raid from the town by taps: the home's raid button shows the boss the server holds.
	/// </summary>
	public sealed class RaidJobTests : Town.TownTest
	{
		[Fact(Skip = "the raid screen's counter: its blank prefab holds no IRaidCounter (RaidInfo.cs:544), so the tap recurses without end")]
		public void TheRaidButtonShowsTheServersRaidBoss()
		{
			GameServer.PlayerData me = NewPlayer();
			me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, AddTroops(me, Player.MasterData.FirstTroop + 1).UTroopsIdx, 0, 0, 0 };
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.raid]);
			StepUntilAPersonIsAwaited();
			Assert.True(SingletonBase<Raid>.Instance.gameObject.activeInHierarchy);
			Assert.Equal(Share.RAID_MODE.RAID, SingletonBase<Raid>.Instance.raidInfoData.RaidMode);
		}
	}
}
