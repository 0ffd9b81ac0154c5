using System.Linq;
using Share;
using Xunit;

/// <summary>
/// The PvP ranking screens' calls over WebAPI to the game-server stand-in (SharePvp.GetPvpRankingInfoAsync and
/// GetPvpRankingDataAsync, which run TelretiaOnlineProc.Proc_GetPvpRankingInfo and Proc_GetPvpRankingPage): the
/// overview names the ranking and its type, a page lists the players who fought, most ranking points first, with the
/// player's own row marked; a player not ranked yet gets the client's empty page, not an error.
/// </summary>
public sealed class PvpRankingJobTests : LoggedInTest
{
	private GameServer.PlayerData Fighter(string name, int points)
	{
		GameServer.PlayerData p = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = name, PvpPoint = points, PvpWin = 1 };
		m_Server.World.PlayersById[p.PublicUserId] = p;
		return p;
	}

	private PvpRankingData[] Page(PvpRankingInformation info, out int own, out SERVER_PVP_CODE pvp, out SERVER_CODE server)
	{
		PvpGetRankingPostData post = new PvpGetRankingPostData { pvpCtrlGid_ = info.RankNumber, selectRankGid_ = 1, pageNo_ = 1, fetchType_ = RANKING_FETCH_TYPE.RANK_TOP };
		PvpRankingData[] page = null;
		int ownIndex = -1;
		SERVER_PVP_CODE pvpCode = SERVER_PVP_CODE.CAN_RETRY;
		SERVER_CODE serverCode = SERVER_CODE.OTHER;
		SharePvp.Instance.GetPvpRankingDataAsync(post, (list, score, index, p, s) => { ownIndex = index; pvpCode = p; serverCode = s; page = list; });
		WaitFor(() => page != null);
		own = ownIndex;
		pvp = pvpCode;
		server = serverCode;
		return page;
	}

	[Fact]
	public void ThePageRanksTheFightersByPointsAndAnUnrankedPlayerGetsAnEmptyPage()
	{
		Fighter("Top", 50);
		Fighter("Low", 5);
		PvpRankingInformation info = null;
		SharePvp.Instance.GetPvpRankingInfoAsync((i, list, own, pvp, server) => info = i);
		WaitFor(() => info != null);
		Assert.Equal(m_Server.World.PvpRankingId, info.RankNumber);
		Assert.Equal(PVP_EXEC_STATE.NORMAL, info.TelretiaPvpExecState);
		Assert.Single(info.RankingTypes);

		int own;
		SERVER_PVP_CODE pvp;
		SERVER_CODE server;
		Assert.Empty(Page(info, out own, out pvp, out server));
		Assert.Equal(SERVER_PVP_CODE.PVP_NOT_USER, pvp);
		Assert.Equal(SERVER_CODE.OK, server);

		m_Me.UserName = "Me";
		m_Me.PvpWin = 1;
		m_Me.PvpPoint = 20;
		PvpRankingData[] page = Page(info, out own, out pvp, out server);
		Assert.Equal(SERVER_CODE.OK, server);
		Assert.Equal(new[] { "Top", "Me", "Low" }, page.Select(r => r.name));
		Assert.Equal(new[] { 1, 2, 3 }, page.Select(r => r.ranking));
		Assert.Equal(1, own);
		Assert.True(page[1].IsOwn);
		Assert.Equal(20, page[1].score);
	}
}
