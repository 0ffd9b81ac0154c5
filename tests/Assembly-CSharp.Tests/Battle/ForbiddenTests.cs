using UnityEngine;
using Xunit;

namespace Battle
{
	// The no-deploy zone of the swipe battle (Forbidden): the player may only place troops past it.
	public class ForbiddenTests
	{
		static SwipeTeam Enemy(SwipeBattle battle, float z)
		{
			SwipeTeam team = new GameObject("Enemy").AddComponent<SwipeTeam_Knight>();
			team.PlayerNumber = 1;
			team.UnitRadius = 1f;
			team.InitVitality(100f);
			team.transform.position = new Vector3(0f, 0f, z);
			battle.AddUnit(team);
			return team;
		}

		[Fact]
		public void TheZoneStandsBeforeTheForemostLivingEnemyAndIsLiftedWhenNoneIsLeft()
		{
			StandIn.Reset();
			var log = StandIn.Log;
			// The bare battle object has no GUI to set up; its Awake only logs that.
			StandIn.Log = s => { };
			try
			{
				var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
				var zone = new GameObject("Forbidden");
				new GameObject("Normal").transform.parent = zone.transform;
				zone.AddComponent<BoxCollider>();
				var forbidden = zone.AddComponent<Forbidden>();
				var rear = Enemy(battle, -20f);
				var front = Enemy(battle, -10f);

				// Foremost enemy at -10 with radius 1, plus the zone's Offset of 10.
				forbidden.ChangeForbiddenPosition(zone.transform.position, null, true);
				Assert.Equal(1f, forbidden.GetBorderline(), 3);
				Assert.True(forbidden.IsEnable());

				front.InitVitality(0f);
				forbidden.ChangeForbiddenPosition(zone.transform.position, null, true);
				Assert.Equal(-9f, forbidden.GetBorderline(), 3);

				rear.InitVitality(0f);
				forbidden.ChangeForbiddenPosition(zone.transform.position, null, true);
				Assert.False(forbidden.IsEnable());
			}
			finally
			{
				StandIn.Log = log;
			}
		}
	}
}
