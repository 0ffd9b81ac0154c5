using System.Reflection;
using Share;
using Xunit;

namespace Battle
{
	/// <summary>
	/// What a battle is fought with or against, as the quest, PvP and raid calls of TelretiaOnlineProc take it from the
	/// game-server stand-in over WebAPI: the helper list's helpers, the PvP opponents and the PvP history each show the
	/// other player's name, level and leader troop as the server holds them, and while the season runs the ranking lists
	/// the players by their points with the player's own row; the raid boss is a raid in progress,
	/// fought with the party the confirm's page shows; his defeat gives its reward and the ranking names the player.
	/// </summary>
	public sealed class BattleAnswerTests : LoggedInTest
	{
		// Another player with a party of one troop of kind 2003 at level 7.
		private GameServer.PlayerData Other(string name, int rank)
		{
			var p = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = name, Rank = rank };
			p.Troops.Add(new GameServer.TroopsData { UTroopsIdx = m_Server.World.NextUTroopsIdx++, TroopsNo = 2003, Lvl = 7 });
			p.Parties[1] = new[] { p.Troops[0].UTroopsIdx, 0L, 0L, 0L, 0L };
			m_Server.World.PlayersById[p.PublicUserId] = p;
			return p;
		}

		public override void Dispose()
		{
			TelretiaOnlineProc.pvpMatchingData = null;
			base.Dispose();
		}

		[Fact]
		public void TheHelperListHoldsTheOtherPlayersLeadersWithTheirNames()
		{
			GameServer.PlayerData helper = Other("Helper", 12);
			m_Me.Friends.Add(helper.PublicUserId);

			HelperTroopsData[] helpers = null;
			Run(TelretiaOnlineProc.GetHelpers((list, code) => helpers = list));
			HelperTroopsData h = Assert.Single(helpers);
			Assert.Equal("Helper", h.HelperTroopsPlayerName);
			Assert.Equal(helper.PublicUserId, h.HelperIndex);
			Assert.Equal(2003, h.TroopsId);
			Assert.Equal(7, h.Level);
			Assert.True(h.isFriend);
		}

		[Fact]
		public void AnOpponentShowsItsNameLevelAndLeaderItsBattleHoldsTheStrategiesAndTheHistoryNamesIt()
		{
			// a rival who won a battle before: first in the ranking
			GameServer.PlayerData rival = Other("Rival", 9);
			rival.PvpWin = 1;
			rival.PvpPoint = 30;

			PvpPlayer[] opponents = null;
			Run(TelretiaOnlineProc.GetPvpPlayerList((wait, list, state, battle, code) => opponents = list));
			PvpPlayer op = Assert.Single(opponents);
			Assert.Equal("Rival", op.name);
			Assert.Equal(9, op.lv);
			Assert.Equal(2003, op.leaderTroopsId);
			Assert.Equal(rival.PublicUserId, op.userId);
			Assert.Equal(1, op.ranking);

			// the battle on him holds the four strategies the battle reads, none bought
			m_Me.VsMedal = 1;
			Run(TelretiaOnlineProc._StartPvpBattle(op.userId, (team, battle, code) => { }));
			for (int no = 1; no <= 4; no++)
			{
				Assert.Equal(0, TelretiaOnlineProc.getPvPPlanProduct(no).PlanStatus);
			}

			// the player attacked him and lost
			m_Server.World.PvpBattles.Add(new GameServer.PvpBattle { PvpId = 1, AttackerId = m_Me.PublicUserId, DefenderId = rival.PublicUserId, AttackResult = 4 });
			PvpHistoryData[] offense = null;
			Run(TelretiaOnlineProc.GetPvpHistory((defenses, attacks, code) => offense = attacks));
			PvpHistoryData fought = Assert.Single(offense);
			Assert.Equal("Rival", fought.RoomName);
			Assert.Equal(rival.PublicUserId, fought.AttackUserId);
			Assert.Equal(9, fought.AttackMemberLevel);
			Assert.Equal(1, fought.Rank);
		}

		[Fact]
		public void WhileTheSeasonRunsTheRankingListsThePlayersWithTheOwnRow()
		{
			GameServer.PlayerData rival = Other("Rival", 9);
			rival.PvpWin = 2;
			rival.PvpPoint = 60;
			m_Me.PvpWin = 1;
			m_Me.PvpPoint = 30;

			PvpRankingInformation info = null;
			PvpRankingData[] list = null;
			int mine = -1;
			Run(TelretiaOnlineProc.Proc_GetPvpRankingInfo((i, l, own, pvpCode, code) => { info = i; list = l; mine = own; }));
			Assert.Equal(PVP_EXEC_STATE.RANKING, info.TelretiaPvpExecState);
			Assert.Equal(2, list.Length);
			Assert.Equal(new[] { "Rival", m_Me.UserName }, new[] { list[0].name, list[1].name });
			Assert.Equal(new[] { 1, 2 }, new[] { list[0].ranking, list[1].ranking });
			Assert.Equal(9, list[0].level);
			Assert.Equal(1, mine);
			Assert.True(list[1].IsOwn);
		}

		[Fact]
		public void TheRaidBossIsARaidInProgressFoughtWithThePartyOfTheConfirmsPageWhoseDefeatIsRewardedAndRanked()
		{
			// The battle start clears GameDataHolder's drop list: its data prefabs, with one troop kind.
			if (!GameDataHolder.IsInstanced())
			{
				UnityEngine.GameObject data = new UnityEngine.GameObject("GameDataPrefabs");
				data.AddComponent<PlayerData>();
				data.AddComponent<GameData>().GeneralParameters = new[] { new GameData.GeneralParameter { GeneralNo = 2001 } };
				data.AddComponent<BossData>();
			}
			ShareTroopsDB.Instance.TroopsDataSet = new Share.TroopsData[0];
			ShareDefenseDB.Instance.GuardianDataSet = new GuardianData[0];
			m_Me.VsMedal = 1;
			m_Me.Parties[1] = new long[5];
			m_Me.Parties[2] = new long[5];
			RaidInfoData info = null;
			Run(TelretiaOnlineProc.Raid_GetInfo((i, raid, code) => info = i));
			Assert.Equal(RAID_MODE.RAID, info.RaidMode);
			Assert.True(info.IsBoss());

			// the second page of the confirm: party index 1
			SERVER_RAID_CODE started = SERVER_RAID_CODE.START_NOT_FOUND;
			Run(TelretiaOnlineProc.Raid_StartBattle(info.Level, info.BossGuardianNo, 1, (i, raid, code) => started = raid, null));
			Assert.Equal(SERVER_RAID_CODE.OK, started);
			Assert.Equal(2, m_Me.Raid.PartyNo);

			// the battle ends with a blow that defeats the boss: his reward, then the ranking with his row
			long hp = m_Server.World.RaidBoss.MaxHp;
			SERVER_RAID_CODE ended = SERVER_RAID_CODE.START_NOT_FOUND;
			Run(TelretiaOnlineProc.Raid_EndBattle(new SwipeBattle.BattleEndParam { totalDamage = (int)hp }, (r, raid, code) => ended = raid));
			Assert.Equal(SERVER_RAID_CODE.OK, ended);
			int gold = m_Me.Gold;
			SERVER_RAID_CODE rewarded = SERVER_RAID_CODE.START_NOT_FOUND;
			Run(TelretiaOnlineProc.Raid_GetRewardInfo(0, 0, (r, raid, code) => rewarded = raid));
			Assert.Equal(SERVER_RAID_CODE.OK, rewarded);
			Assert.Equal(gold, m_Me.Gold);
			Assert.Contains(m_Me.Messages, m => m.AppendDataType == GameServer.World.AppendGold && m.AppendDataCnt == m_Server.World.RaidBoss.RewardGold);
			RaidRankingData ranking = null;
			Run(TelretiaOnlineProc.Raid_GetRankingInfo(new RaidGetRankingPostData { RaidNo = info.Level, BossNo = info.BossGuardianNo }, (r, raid, code) => ranking = r));
			Assert.Equal(1, ranking.MyRank);
			Assert.Equal(m_Me.UserName, ranking.MyName);
			Assert.Equal(m_Server.World.RaidBoss.Name, ranking.BossName);
			Assert.Equal(hp, ranking.MyScore);
		}
	}
}
