using System;
using System.Linq;
using System.Reflection;
using Gui;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// The explorations by taps in the town: the home's explore button opens the spot list, where the spot a party of the
	/// player explores (as the server holds it, half an hour left) is skipped with its button and the buy confirm's yes,
	/// its jewels (one a minute left) spent on the server and the client, and the spot shown as finished.
	/// </summary>
	public sealed class ExploreJobTests : TownTest
	{
		[Fact]
		public void AnExplorationUnderWayIsSkippedWithJewelsByTaps()
		{
			GameServer.PlayerData me = NewPlayer(jewel: 50);
			me.ExploreTutorialStatus = 1;
			me.ExploreParties[1] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, -1, -1, -1, -1 };
			me.ExploreParties[2] = new long[] { AddTroops(me, Player.MasterData.FirstTroop + 1).UTroopsIdx, -1, -1, -1, -1 };
			long idx = m_Server.World.NextExploreIdx++;
			me.Explores[idx] = new GameServer.ExploreData { ExploreIdx = idx, ExploreId = 1, ExploreSpotId = 1, PartyNo = 1, FinishTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 30 * 60 - 5 };
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.explore]);
			StepUntilAPersonIsAwaited();
			ExploreButton spot = UnityEngine.Object.FindObjectsOfType<ExploreButton>().Single(b => b.gameObject.activeInHierarchy);
			Assert.Equal(EXPLORE_STATUS.EXPLORING, spot.exploreData.status);

			Tap(spot.transform.Find("ForceCompleteButton"));
			StepUntilAPersonIsAwaited();
			GUI_TownB_AlertConfirmBuy confirm = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
			Tap((UIButton)typeof(GUI_TownB_AlertConfirmBuy).GetField("YesButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(confirm));
			StepUntilAPersonIsAwaited();
			Assert.Equal(20, me.Jewel);
			Assert.Equal(20, SharePlayerDB.Instance.GetPlayerData().Jewel);
			Assert.True(me.Explores[idx].FinishTime <= DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			Assert.Equal(EXPLORE_STATUS.FINISHED, spot.exploreData.status);
		}
	}
}
