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
	// Another player who fought a VS battle.
	private void Fighter(string name, int points)
	{
		GameServer.PlayerData p = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = name, PvpPoint = points, PvpWin = 1 };
		m_Server.World.PlayersById[p.PublicUserId] = p;
	}

	// The first page of the ranking's top, as the ranking screen asks it: the rows, the own row's index and the codes.
	private static (PvpRankingData[] rows, int own, SERVER_PVP_CODE pvp, SERVER_CODE server) Page(PvpRankingInformation info)
	{
		PvpGetRankingPostData post = new PvpGetRankingPostData { pvpCtrlGid_ = info.RankNumber, selectRankGid_ = 1, pageNo_ = 1, fetchType_ = RANKING_FETCH_TYPE.RANK_TOP };
		return Answer<(PvpRankingData[], int, SERVER_PVP_CODE, SERVER_CODE)>(done => SharePvp.Instance.GetPvpRankingDataAsync(post, (rows, score, own, pvp, server) => done((rows, own, pvp, server))));
	}

	[Fact]
	public void ThePageRanksTheFightersByPointsAndAnUnrankedPlayerGetsAnEmptyPage()
	{
		Fighter("Top", 50);
		Fighter("Low", 5);
		PvpRankingInformation info = Answer<PvpRankingInformation>(done => SharePvp.Instance.GetPvpRankingInfoAsync((i, list, own, pvp, server) => done(i)));
		Assert.Equal(m_Server.World.PvpRankingId, info.RankNumber);
		Assert.Equal(PVP_EXEC_STATE.NORMAL, info.TelretiaPvpExecState);
		Assert.Single(info.RankingTypes);

		var unranked = Page(info);
		Assert.Empty(unranked.rows);
		Assert.Equal(SERVER_PVP_CODE.PVP_NOT_USER, unranked.pvp);
		Assert.Equal(SERVER_CODE.OK, unranked.server);

		m_Me.UserName = "Me";
		m_Me.PvpWin = 1;
		m_Me.PvpPoint = 20;
		var page = Page(info);
		Assert.Equal(SERVER_CODE.OK, page.server);
		Assert.Equal(new[] { "Top", "Me", "Low" }, page.rows.Select(r => r.name));
		Assert.Equal(new[] { 1, 2, 3 }, page.rows.Select(r => r.ranking));
		Assert.Equal(1, page.own);
		Assert.True(page.rows[1].IsOwn);
		Assert.Equal(20, page.rows[1].score);
	}
}
