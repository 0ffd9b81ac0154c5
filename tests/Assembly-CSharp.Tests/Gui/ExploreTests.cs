using Share;
using Xunit;

// The exploration job (the Gui.Explore* screens over ShareExploreDB, which runs TelretiaOnlineProc's explore calls)
// for a logged-in player against the game-server stand-in: a spot is listed, a party is sent there, jewels cut the
// wait short and the end pays out.
public sealed class ExploreTests : LoggedInTest
{
	public ExploreTests()
	{
		// The explore calls hand the parties on to GameDataHolder: an empty holder (no master data) will do.
		EmptyGameDataHolder();
		// No return reminder is set (the player turned notifications off).
		OptionData.SetPushNotification(false);
		// A player with no troops nor guardians yet (the end refreshes them and marks what is new).
		ShareTroopsDB.Instance.TroopsDataSet = new TroopsData[0];
		ShareDefenseDB.Instance.GuardianDataSet = new GuardianData[0];
	}

	public override void Dispose()
	{
		base.Dispose();
		ShareExploreDB.RemoveInstance();
	}

	private static ExploreInfoData List()
	{
		return Answer<ExploreInfoData>(done => ShareExploreDB.Instance.GetExloreListAsync((info, e, c) => done(info)));
	}

	[Fact]
	public void APartySentToASpotIsCutShortWithJewelsAndItsEndPaysOut()
	{
		m_Me.ExploreParties[1] = new long[5];
		m_Me.Jewel = 50;
		ExploreListData spot = List().exploreList[0];
		Assert.Equal(1, spot.spotId);

		// The first party (index 0) goes.
		var (started, code) = Answer<(long, SERVER_EXPLORE_CODE)>(done => ShareExploreDB.Instance.StartExploreAsync(spot, spot.spotId, 0, false, null, (idx, e, c) => done((idx, e))));
		Assert.Equal(SERVER_EXPLORE_CODE.OK, code);
		Assert.Equal(started, Assert.Single(m_Me.Explores.Values).ExploreIdx);
		Assert.Equal(EXPLORE_STATUS.EXPLORING, List().getExploreListDataByIdx(started).status);

		Assert.Equal(SERVER_EXPLORE_CODE.OK, Answer<SERVER_EXPLORE_CODE>(done => ShareExploreDB.Instance.SkipExploreAsync(started, (e, c) => done(e))));
		Assert.True(m_Me.Jewel < 50);

		int gold = m_Me.Gold;
		Assert.Equal(SERVER_EXPLORE_CODE.OK, Answer<SERVER_EXPLORE_CODE>(done => ShareExploreDB.Instance.EndExploreAsync(started, (r, e, c) => done(e))));
		Assert.Empty(m_Me.Explores);
		Assert.True(m_Me.Gold > gold);
		Assert.Equal(m_Me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);
	}
}
