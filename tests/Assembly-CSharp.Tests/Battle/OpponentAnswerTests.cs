using System.Reflection;
using Share;
using Xunit;

namespace Battle
{
	/// <summary>
	/// The players a battle is fought with or against, as the quest and PvP calls of TelretiaOnlineProc take them from
	/// the game-server stand-in over WebAPI: the helper list's helpers, the PvP opponents and the PvP history each show
	/// the other player's name, level and leader troop as the server holds them.
	/// </summary>
	public sealed class OpponentAnswerTests : LoggedInTest
	{
		private readonly FieldInfo m_HelperCached = typeof(TelretiaOnlineProc).GetField("isHelperCached", BindingFlags.Static | BindingFlags.NonPublic);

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
			m_HelperCached.SetValue(null, false);
			base.Dispose();
		}

		[Fact]
		public void TheHelperListHoldsTheOtherPlayersLeadersWithTheirNames()
		{
			m_HelperCached.SetValue(null, false);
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
		public void AnOpponentShowsItsNameLevelAndLeaderAndTheHistoryNamesIt()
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
	}
}
