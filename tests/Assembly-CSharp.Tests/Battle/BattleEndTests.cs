using System.Reflection;
using UnityEngine;
using Xunit;

namespace Battle
{
	// The end of a battle (SwipeBattleScript), offline: the PvP report written at the end of each round and the
	// continue after a loss.
	public class BattleEndTests : BareBattleTest
	{
		static object GetField(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
		}

		static T Inactive<T>(string name) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go.AddComponent<T>();
		}

		// SwipeBattle.BattleEndSetEndParam in PvP: the round's castle damage and time as deltas from the
		// previous report, the wall's outcome and remaining HP, the remaining time and the count of won
		// rounds, as the end request reads them; offline nothing is sent and the report counts as
		// finished at once.
		[Fact]
		public void EachRoundReportsItsOwnDamageAndTimeAndCountsOnlyWins()
		{
			// The report reads the arena helper from GameDataHolder; an empty holder (no master data) will do.
			EmptyGameDataHolder();
			var stay = Inactive<TelretiaStayProc>("StayProc");
			stay.SetBattleMode(TelretiaStayProc.TelretiaBattleMode.PvP);
			var battle = Inactive<SwipeBattle>("Battle");
			Wire.Field(battle, "m_StayProc", stay);
			var king = Inactive<SwipeKing>("King");
			king.InitVitality(1000f);
			Wire.Field(battle, "m_King", king);
			var wall = Inactive<SwipeRampart>("Wall");
			wall.RampartNo = 1;
			wall.InitVitality(400f);
			((System.Collections.Generic.List<SwipeRampart>)GetField(battle, "remainRampartList")).Add(wall);
			var report = new SwipeBattle.PvPEndParam();
			Wire.Field(battle, "m_EndTimeWork", report);
			battle.deathPoint = 1000;
			battle.TimeLimit = 180;
			Assert.True(battle.IsPvP());
			// A round ends (1 won, 2 lost) when the battle has run so long in all, with the king's vitality at that.
			void EndRound(int outcome, float elapsed, float vitality)
			{
				Wire.Field(battle, "elapsedTime", elapsed);
				Wire.Field(king, "vitality", vitality);
				battle.BattleEndSetEndParam(outcome);
			}

			// Round 1 is won after 40 s with the king down to 750.
			EndRound(1, 40f, 750f);
			SwipeBattle.WallParam round1 = report.wallParams[0];
			Assert.Equal(250, round1.castleDamage);
			Assert.Equal(1, round1.wallStatus);
			Assert.Equal(400, round1.restRampartHp);
			Assert.Equal(140000, report.battleTime);
			Assert.Equal(250, report.totalCastleDamage);
			Assert.Equal(1, report.battleCount);
			Assert.True(battle.isSendServerReportFinish);
			// Damage dealt in PvP is credited to the current round's troop slot.
			battle.SetUnitDamage(2, 30);
			battle.SetUnitDamage(2, 45);
			Assert.Equal(75, round1.troops[2].damage);

			// Round 2 is lost 25 s later with the king at 600: only this round's damage and time count,
			// and a loss adds no won round.
			battle.PvP_battleIndex = 2;
			EndRound(2, 65f, 600f);
			SwipeBattle.WallParam round2 = report.wallParams[1];
			Assert.Equal(150, round2.castleDamage);
			Assert.Equal(2, round2.wallStatus);
			Assert.Equal(400, report.totalCastleDamage);
			Assert.Equal(1, report.battleCount);
			Assert.Equal(2, report.takeVitality);

			// The end request reads the walls reported so far as its waves and totals.
			Assert.Equal(2, report.waveDatas.Length);
			Assert.Equal(new[] { 40000, 25000 }, new[] { report.waveDatas[0].playTime, report.waveDatas[1].playTime });
			Assert.Equal(75, report.waveDatas[0].troopsResults[2].damage);
			Assert.Equal(65000, report.clearTime);
			Assert.Equal(75, report.totalDamage);
			Assert.Equal(1, report.battleCount);
			Assert.Equal(0, report.isWin);
		}

		// Continuing a lost battle offline (SwipeBattle.ContinueAsync): the jewels are paid on the spot and the
		// continue is granted; with too few jewels nothing is paid and the continue is refused.
		[Fact]
		public void OfflineContinuePaysTheJewelsOrIsRefusedWhenTheyAreLacking()
		{
			SharePlayerDB.RemoveInstance();
			var player = new Share.SharePlayerData(1, 0, 25, 0, 0, 0, 0, 0, false, 0, 0, 0, 0);
			SharePlayerDB.Instance.PlayerData = player;
			var battle = Inactive<SwipeBattle>("Battle");
			bool? granted = null;

			battle.ContinueAsync(10, ok => granted = ok);
			Assert.True(granted);
			Assert.Equal(15, player.Jewel);

			granted = null;
			battle.ContinueAsync(20, ok => granted = ok);
			Assert.False(granted);
			Assert.Equal(15, player.Jewel);
			SharePlayerDB.RemoveInstance();
		}
	}
}
