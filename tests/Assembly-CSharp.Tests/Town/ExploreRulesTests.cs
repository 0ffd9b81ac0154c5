using Share;
using Xunit;

namespace Town
{
	/// <summary>
	/// The explorations as the explore screens make them (ExplorePartySelect: ShareExploreDB.ExchangeTroopsInParty and
	/// ApplyExplorePartyAsync; ExplorePartySelectConfirm: StartExploreAsync) for a player in the town: parties with empty
	/// slots are sent, two go at once (the friend points of a raised success rate spent on both sides) and a party under way
	/// cannot go again.
	/// </summary>
	public sealed class ExploreRulesTests : MasterDataTest
	{
		public ExploreRulesTests()
		{
			OptionData.SetPushNotification(false);
		}

		public override void Dispose()
		{
			base.Dispose();
			ShareExploreDB.RemoveInstance();
		}

		private ExploreInfoData List()
		{
			return Answer<ExploreInfoData>(done => ShareExploreDB.pos.GetExloreListAsync((info, e, c) => done(info)));
		}

		private (long, SERVER_EXPLORE_CODE) Start(ExploreListData spot, int party, bool friendPoints = false)
		{
			return Answer<(long, SERVER_EXPLORE_CODE)>(done => ShareExploreDB.pos.StartExploreAsync(spot, spot.spotId, party, friendPoints, null, (idx, e, c) => done((idx, e))));
		}

		[Fact]
		public void PartiesWithEmptySlotsGoTwoAtOnceAndABusyOneIsRefused()
		{
			GameServer.TroopsData first = Give(Player.MasterData.FirstTroop);
			GameServer.TroopsData second = Give(Player.MasterData.FirstTroop + 1);
			m_Me.FriendPt = 100;
			SharePlayerDB.Instance.GetPlayerData().SetFriendPoint(100);
			Run(TelretiaOnlineProc.UpdateTroops());

			// Each party led by one troop, its other slots empty (sent as -1).
			ShareExploreDB.pos.ExchangeTroopsInParty(0, 0, Held(first).UID);
			ShareExploreDB.pos.ExchangeTroopsInParty(1, 0, Held(second).UID);
			Assert.Equal(SERVER_EXPLORE_CODE.OK, Answer<SERVER_EXPLORE_CODE>(done => ShareExploreDB.pos.ApplyExplorePartyAsync((e, c) => done(e))));
			Assert.Equal(new long[] { first.UTroopsIdx, -1, -1, -1, -1 }, m_Me.ExploreParties[1]);

			ExploreListData[] spots = List().exploreList;
			Assert.Equal(SERVER_EXPLORE_CODE.OK, Start(spots[0], 0).Item2);
			// the second with its success rate raised for friend points: the client keeps the server's total
			Assert.Equal(SERVER_EXPLORE_CODE.OK, Start(spots[2], 1, true).Item2);
			Assert.Equal(100 - m_Server.World.ExploreRateUpFriendPt, m_Me.FriendPt);
			Assert.Equal(m_Me.FriendPt, SharePlayerDB.Instance.GetPlayerData().FriendPoint);
			Assert.Equal(SERVER_EXPLORE_CODE.START_PARTY_STARTED, Start(spots[1], 0).Item2);
			Assert.Equal(2, m_Me.Explores.Count);
		}
	}
}
