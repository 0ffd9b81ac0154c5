using Share;
using Xunit;

/// <summary>
/// The explore support over WebAPI to the game-server stand-in, as ShareExploreDB sends it (SetExploreURLSchemeData
/// from the SNS link, then SetExploreSupportAsync, which runs TelretiaOnlineProc.Explore_SetSupport): the other
/// player named in the link has the exploration under way counted as supported by this player.
/// </summary>
public sealed class ExploreSupportJobTests : LoggedInTest
{
	public override void Dispose()
	{
		base.Dispose();
		ShareExploreDB.RemoveInstance();
	}

	[Fact]
	public void TheLinkedPlayersExplorationUnderWayIsSupported()
	{
		GameServer.PlayerData explorer = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = "Explorer" };
		m_Server.World.PlayersById[explorer.PublicUserId] = explorer;
		GameServer.ExploreData e = new GameServer.ExploreData { ExploreIdx = m_Server.World.NextExploreIdx++, ExploreId = 1, ExploreSpotId = 2, FinishTime = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 600 };
		explorer.Explores[e.ExploreIdx] = e;

		ShareExploreDB.Instance.SetExploreURLSchemeData(e.ExploreId, e.ExploreSpotId, e.ExploreIdx, explorer.PublicUserId, EXPLORE_SUPPORT_TYPE.TWITTER);
		SERVER_EXPLORE_CODE result = Answer<SERVER_EXPLORE_CODE>(done => ShareExploreDB.Instance.SetExploreSupportAsync(ShareExploreDB.Instance.GetExploreURLSchemeData(), (code, server) => done(code)));
		Assert.Equal(SERVER_EXPLORE_CODE.OK, result);
		Assert.Equal(new[] { m_Me.PublicUserId }, e.Supporters);
	}
}
