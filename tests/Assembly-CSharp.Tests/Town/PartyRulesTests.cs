using Share;
using Xunit;

namespace Town
{
	/// <summary>
	/// The offense parties as the party screen hands them to the server (TelretiaOnlineProc.UpdateSetShareOffenseParty):
	/// an empty sub slot goes as -1, and the server keeps the party with that slot empty.
	/// </summary>
	public sealed class PartyRulesTests : MasterDataTest
	{
		[Fact]
		public void APartyWithEmptySlotsIsKeptByTheServer()
		{
			GameServer.TroopsData leader = Give(2001);
			GameServer.TroopsData sub = Give(2002);
			Run(TelretiaOnlineProc.UpdateTroops());

			TroopsPartyInformation party = ShareTroopsDB.Instance.GetParties()[0];
			party.SetLeaderTroopsUid(Held(leader).UID);
			party.SetSubTroopsUid(0, Held(sub).UID);
			party.SetSubTroopsUid(1, 0);
			party.SetSubTroopsUid(2, 0);
			party.SetSubTroopsUid(3, 0);
			SERVER_BARRACKS_CODE code = SERVER_BARRACKS_CODE.OK;
			Run(TelretiaOnlineProc.UpdateSetShareOffenseParty((c, s) => code = c));
			Assert.Equal(SERVER_BARRACKS_CODE.OK, code);
			Assert.Equal(leader.UTroopsIdx, m_Me.Parties[1][0]);
			Assert.Equal(sub.UTroopsIdx, m_Me.Parties[1][1]);
		}
	}
}
