using UnityEngine;
using Xunit;

namespace Battle
{
	// Two troops meeting on the field (SwipeTeam_Knight on a bare battle object).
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
	}
}
