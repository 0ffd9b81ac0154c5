using UnityEngine;
using Xunit;

namespace Battle
{
	// The no-deploy zone of the swipe battle (Forbidden): the player may only place troops past it.
	public class ForbiddenTests : BareBattleTest
	{
		[Fact]
		public void TheZoneStandsBeforeTheForemostLivingEnemyAndIsLiftedWhenNoneIsLeft()
		{
			var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
			var zone = new GameObject("Forbidden");
			new GameObject("Normal").transform.parent = zone.transform;
			zone.AddComponent<BoxCollider>();
			var forbidden = zone.AddComponent<Forbidden>();
			var rear = Knight(battle, 1, -20f);
			var front = Knight(battle, 1, -10f);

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

		// A zone of type 2 stands at the nearest of its stages (10, 0, -10, -20, -30) at or before the foremost enemy.
		[Fact]
		public void AStagedZoneStandsAtTheNearestStageBeforeTheForemostEnemy()
		{
			var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
			var zone = new GameObject("Forbidden");
			new GameObject("Normal").transform.parent = zone.transform;
			zone.AddComponent<BoxCollider>();
			var forbidden = zone.AddComponent<Forbidden>();
			forbidden.Type = 2;
			Knight(battle, 1, -20f);
			var front = Knight(battle, 1, -10f);

			// The front at -9 stands at stage 0, plus the Offset of 10.
			forbidden.ChangeForbiddenPosition(zone.transform.position, null, true);
			Assert.Equal(10f, forbidden.GetBorderline(), 3);

			front.InitVitality(0f);
			forbidden.ChangeForbiddenPosition(zone.transform.position, null, true);
			Assert.Equal(0f, forbidden.GetBorderline(), 3);
		}
	}
}
