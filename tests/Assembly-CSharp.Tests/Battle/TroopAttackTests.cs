using UnityEngine;
using Xunit;

namespace Battle
{
	// Troops on the field (SwipeTeam_Knight, SwipeTeam_Cavalry on a bare battle object): two meeting, and a cavalry on the
	// occupation marker.
	public class TroopAttackTests : BareBattleTest
	{
		[Fact]
		public void AKnightFindsTheEnemyInReachAndStrikesItOncePerAttackCycle()
		{
			var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
			SwipeTeam knight = Knight(battle, 0, 0f);
			knight.AttackPower = 10f;
			SwipeTeam enemy = Knight(battle, 1, -2f);
			// The enemy stands still (it waits for the battle to start); the knight walks in and
			// attacks. The blow lands 0.4 s into a cycle of one second.
			enemy.SpawnStat = SwipeTeam.TeamStat.Wait;
			StandIn.Frames(20);
			Assert.Equal(100f, enemy.GetVitality());
			StandIn.Frames(10);
			Assert.Equal(90f, enemy.GetVitality());
			Assert.Equal(SwipeTeam.TeamStat.Attack, knight.Stat);

			// Pulled out of reach in mid-cycle, the knight walks back and strikes again as soon
			// as the cycle is over.
			knight.transform_.position = new Vector3(0f, 0f, 3f);
			StandIn.Frames(60);
			Assert.Equal(80f, enemy.GetVitality());
		}

		[Fact]
		public void ACavalryCycleOnTheOccupationMarkerWithNoTargetLandsItsBlowTimeWithoutFault()
		{
			var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
			ParticleSystem hit = new GameObject("Hit").AddComponent<ParticleSystem>();
			battle.HitEffect = new[] { hit, hit, hit, hit };
			SwipeTeam cavalry = new GameObject("Cavalry").AddComponent<SwipeTeam_Cavalry>();
			cavalry.InitVitality(100f);
			cavalry.bOccupationMode = true;
			battle.AddUnit(cavalry);
			StandIn.Frames(2);
			// A cycle on the marker (the rock thrown at its start) with no enemy to target, held in
			// the attack by a stun past the blow's 0.4 s.
			cavalry.AttackProc();
			cavalry.StartStun(1f);
			var log = new System.Collections.Generic.List<string>();
			StandIn.Log = log.Add;
			StandIn.Frames(30);
			Assert.DoesNotContain(log, line => line.StartsWith("Exception:"));
			Assert.True(cavalry.IsAttacking());
		}
	}
}
