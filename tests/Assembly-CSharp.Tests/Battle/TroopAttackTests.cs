using UnityEngine;
using Xunit;

namespace Battle
{
	// Two troops meeting on the field (SwipeTeam_Knight on a bare battle object: no GUI, no sound).
	public class TroopAttackTests
	{
		[Fact]
		public void AKnightFindsTheEnemyInReachAndStrikesItOncePerAttackCycle()
		{
			StandIn.Reset();
			var log = StandIn.Log;
			// The bare battle has no GUI (HP gauges) and no sound player; those steps only log.
			StandIn.Log = s => { };
			try
			{
				var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
				SwipeTeam knight = new GameObject("Knight").AddComponent<SwipeTeam_Knight>();
				knight.PlayerNumber = 0;
				knight.InitVitality(100f);
				knight.AttackPower = 10f;
				knight.UnitRadius = 1f;
				SwipeTeam enemy = new GameObject("Enemy").AddComponent<SwipeTeam_Knight>();
				enemy.PlayerNumber = 1;
				enemy.InitVitality(100f);
				enemy.UnitRadius = 1f;
				enemy.transform.position = new Vector3(0f, 0f, -2f);
				battle.AddUnit(knight);
				battle.AddUnit(enemy);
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
				knight.transform.position = new Vector3(0f, 0f, 3f);
				StandIn.Frames(60);
				Assert.Equal(80f, enemy.GetVitality());
			}
			finally
			{
				StandIn.Log = log;
			}
		}
	}
}
