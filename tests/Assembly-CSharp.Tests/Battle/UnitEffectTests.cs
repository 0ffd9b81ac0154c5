using UnityEngine;
using Xunit;

namespace Battle
{
	// What an attack or a trap does to a troop on the field (AttackEffect*, SwipePoisonMarshy).
	public class UnitEffectTests : BareBattleTest
	{
		static SwipeTeam Team(int playerNumber)
		{
			SwipeTeam team = new GameObject("Team" + playerNumber).AddComponent<SwipeTeam_Knight>();
			team.PlayerNumber = playerNumber;
			team.InitVitality(100f);
			return team;
		}

		[Fact]
		public void AStatusEffectTakesHoldOnlyWhenLongerThanTheOneRunning()
		{
			var team = Team(1);

			Assert.False(new AttackEffectStun(0, 2f).Check(team));
			Assert.True(new AttackEffectStun(100, 2f).Check(team));
			Assert.Equal(2f, team.GetStunEffectTime());
			// A shorter stun does not replace the running one.
			Assert.False(new AttackEffectStun(100, 1f).Check(team));
			Assert.Equal(2f, team.GetStunEffectTime());

			Assert.True(new AttackEffectBlow(1f, 5f).Check(team));
			Assert.False(new AttackEffectBlow(0.5f, 5f).Check(team));
		}

		[Fact]
		public void AKnockBackPushesATroopTowardsItsOwnSide()
		{
			// The player's camp lies towards +z and the enemy comes from -z (a boss is knocked towards
			// -z too); with no battle scene the units' Start only logs.
			var enemy = Team(1);
			var own = Team(0);
			StandIn.Frame();
			enemy.ChangeStat(SwipeTeam.TeamStat.Walk, true);
			own.ChangeStat(SwipeTeam.TeamStat.Walk, true);

			new AttackEffectBlow(0.5f, 10f).Check(enemy);
			new AttackEffectBlow(0.5f, 10f).Check(own);
			StandIn.Frames(40);

			Assert.True(enemy.transform_.position.z < -1f);
			Assert.True(own.transform_.position.z > 1f);
			Assert.Equal(0f, enemy.GetBlowEffectTime());
		}

		[Fact]
		public void APoisonMarshPoisonsEnemyTroopsWhileTheyStandInIt()
		{
			var marsh = new GameObject("Marsh").AddComponent<SwipePoisonMarshy>();
			marsh.PlayerNumber = 1;
			var own = Team(1);
			var enemy = Team(0);

			marsh.HitTeamTriggerEnter(own);
			marsh.HitTeamTriggerEnter(enemy);
			Assert.False(own.IsPoison());
			Assert.True(enemy.IsPoison());

			marsh.HitTeamTriggerExit(enemy);
			Assert.False(enemy.IsPoison());
		}
	}
}
