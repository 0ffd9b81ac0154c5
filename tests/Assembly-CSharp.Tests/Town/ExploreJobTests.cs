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
	/// The explorations by taps in the town: the home's explore button opens the spot list, one category a difficulty. Of
	/// the two explorations the server holds for the player's parties, the one whose time is up is ended with a tap on its
	/// row, its gold reaching the server and the client; the other, half an hour left, is found under its category's button
	/// and skipped with its button and the buy confirm's yes, its jewels (one a minute left) spent on the server and the client.
	/// </summary>
	public sealed class ExploreJobTests : TownTest
	{
		private static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		private GameServer.ExploreData Exploring(GameServer.PlayerData me, int spot, int party, int secondsLeft)
		{
			long idx = m_Server.World.NextExploreIdx++;
			me.ExploreParties[party] = new long[] { AddTroops(me, Player.MasterData.FirstTroop + party).UTroopsIdx, -1, -1, -1, -1 };
			return me.Explores[idx] = new GameServer.ExploreData { ExploreIdx = idx, ExploreId = 1, ExploreSpotId = spot, PartyNo = party, FinishTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + secondsLeft };
		}

		private static ExploreButton ShownSpot()
		{
			return UnityEngine.Object.FindObjectsOfType<ExploreButton>().Single(b => b.gameObject.activeInHierarchy);
		}

		[Fact]
		public void AnExplorationWhoseTimeIsUpIsEndedAndOneUnderWayIsSkippedWithJewelsByTaps()
		{
			GameServer.PlayerData me = NewPlayer(jewel: 50);
			me.ExploreTutorialStatus = 1;
			GameServer.ExploreData done = Exploring(me, 1, 1, -60);
			GameServer.ExploreData under = Exploring(me, 2, 2, 30 * 60 - 5);
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.explore]);
			StepUntilAPersonIsAwaited();
			ExploreSelect select = UnityEngine.Object.FindObjectOfType<ExploreSelect>();
			Assert.Equal(EXPLORE_STATUS.FINISHED, ShownSpot().exploreData.status);

			// The spot list's one row, where the list's cover is touched.
			Tap(Field<kgRingScrollView>(select, "scrollView").Camouflage);
			StepUntilAPersonIsAwaited();
			Assert.False(me.Explores.ContainsKey(done.ExploreIdx));
			Assert.Equal(4321 + m_Server.World.ExploreGold, me.Gold);
			Assert.Equal(me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);

			Tap(Field<ExploreCategoryButton[]>(select, "exploreCategoryButtonList")[1].transform.Find("ExploreCategoryButton"));
			StepUntilAPersonIsAwaited();
			ExploreButton spot = ShownSpot();
			Assert.Equal(EXPLORE_STATUS.EXPLORING, spot.exploreData.status);
			Tap(Field<UIButton>(spot, "forceCompleteButton"));
			StepUntilAPersonIsAwaited();
			Tap(Field<UIButton>(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy, "YesButton"));
			StepUntilAPersonIsAwaited();
			Assert.Equal(20, me.Jewel);
			Assert.Equal(20, SharePlayerDB.Instance.GetPlayerData().Jewel);
			Assert.True(under.FinishTime <= DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			Assert.Equal(EXPLORE_STATUS.FINISHED, spot.exploreData.status);
		}
	}
}
