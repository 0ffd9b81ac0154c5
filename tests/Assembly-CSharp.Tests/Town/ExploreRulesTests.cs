using Share;
using Xunit;

namespace Town
{
	/// <summary>
	/// The explorations as the explore screens make them (ExplorePartySelect: ShareExploreDB.ExchangeTroopsInParty and
	/// ApplyExplorePartyAsync; ExplorePartySelectConfirm: StartExploreAsync) for a player in the town: parties with empty
	/// slots are sent, two go at once and a party under way cannot go again.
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

		private (long, SERVER_EXPLORE_CODE) Start(ExploreListData spot, int party)
		{
			return Answer<(long, SERVER_EXPLORE_CODE)>(done => ShareExploreDB.pos.StartExploreAsync(spot, spot.spotId, party, false, null, (idx, e, c) => done((idx, e))));
		}

		[Fact]
		public void PartiesWithEmptySlotsGoTwoAtOnceAndABusyOneIsRefused()
		{
			GameServer.TroopsData first = Give(Player.MasterData.FirstTroop);
			GameServer.TroopsData second = Give(Player.MasterData.FirstTroop + 1);
			Run(TelretiaOnlineProc.UpdateTroops());

			// Each party led by one troop, its other slots empty (sent as -1).
			ShareExploreDB.pos.ExchangeTroopsInParty(0, 0, Held(first).UID);
			ShareExploreDB.pos.ExchangeTroopsInParty(1, 0, Held(second).UID);
			Assert.Equal(SERVER_EXPLORE_CODE.OK, Answer<SERVER_EXPLORE_CODE>(done => ShareExploreDB.pos.ApplyExplorePartyAsync((e, c) => done(e))));
			Assert.Equal(new long[] { first.UTroopsIdx, -1, -1, -1, -1 }, m_Me.ExploreParties[1]);

			ExploreListData[] spots = List().exploreList;
			Assert.Equal(SERVER_EXPLORE_CODE.OK, Start(spots[0], 0).Item2);
			Assert.Equal(SERVER_EXPLORE_CODE.OK, Start(spots[2], 1).Item2);
			Assert.Equal(SERVER_EXPLORE_CODE.START_PARTY_STARTED, Start(spots[1], 0).Item2);
			Assert.Equal(2, m_Me.Explores.Count);
		}
	}
}
