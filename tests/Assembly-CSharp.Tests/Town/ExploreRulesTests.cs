using Share;
using Xunit;

namespace Town
{
	/// <summary>
	/// The exploration parties as the party select saves them (ExplorePartySelect: ShareExploreDB.ExchangeTroopsInParty and
	/// ApplyExplorePartyAsync) for a player in the town: parties with empty slots are sent, the slots empty (-1), and the
	/// server takes them.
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

		[Fact]
		public void PartiesWithEmptySlotsAreSentWithThemEmpty()
		{
			GameServer.TroopsData first = Give(Player.MasterData.FirstTroop);
			GameServer.TroopsData second = Give(Player.MasterData.FirstTroop + 1);
			Run(TelretiaOnlineProc.UpdateTroops());

			// Each party led by one troop, its other slots empty (sent as -1).
			ShareExploreDB.Instance.ExchangeTroopsInParty(0, 0, Held(first).UID);
			ShareExploreDB.Instance.ExchangeTroopsInParty(1, 0, Held(second).UID);
			Assert.Equal(SERVER_EXPLORE_CODE.OK, Answer<SERVER_EXPLORE_CODE>(done => ShareExploreDB.Instance.ApplyExplorePartyAsync((e, c) => done(e))));
			Assert.Equal(new long[] { first.UTroopsIdx, -1, -1, -1, -1 }, m_Me.ExploreParties[1]);
			Assert.Equal(new long[] { second.UTroopsIdx, -1, -1, -1, -1 }, m_Me.ExploreParties[2]);
		}
	}
}
