/*
 * Runs confusion, wave timing order, spawn-point arrangement, drop placement and the quest defeat
 * check on a bare battle object. The constructor empties GameDataHolder and turns the static
 * online flag on through reflection, and Dispose turns it off again before the base cleanup. Point
 * and Wave build spawn points and timing parameters. Most wave tests keep the wave object inactive
 * while its points are attached, activate it, then drain Init's enumerator in a loop so setup
 * finishes before any frame runs.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Battle
{
	// Confusion (AttackEffectConfusion on a troop, the SwipeConfusion trap), the order in which a wave's
	// spawn timings start and end and where its drops go (WaveManager over its SwipeSpawnPoint children)
	// and a quest battle's defeat (SwipeBattle.BattleEndCheck), on a bare battle object.
	public class WaveConfusionTests : BareBattleTest
	{
		/// <summary>
		/// Handle to a private static field, so a value written through it outlives this test
		/// instance and must be reset in Dispose.
		/// </summary>
		readonly FieldInfo m_Online = typeof(TelretiaOnlineProc).GetField("m_isOnline", BindingFlags.NonPublic | BindingFlags.Static);

		public WaveConfusionTests()
		{
			// The drop draw asks GameDataHolder for the wave's drops: online with no server drop list
			// (an empty holder) it gets none.
			EmptyGameDataHolder();
			// Null is the target because the field is static.
			m_Online.SetValue(null, true);
		}

		public override void Dispose()
		{
			// Reset first so the static flag does not carry into later tests that share the
			// process.
			m_Online.SetValue(null, false);
			base.Dispose();
		}

		/// <summary>
		/// Builds one spawn point as a child of the wave at depth z, holding a single
		/// SpawnParameter with the given timing, unit type and count; a count of 0 makes a point
		/// that spawns nothing.
		/// </summary>
		static SwipeSpawnPoint Point(GameObject wave, int timing, SwipeSpawnPoint.SPAWN_UNIT_TYPE type, int count, float z)
		{
			var pointObject = new GameObject("Point");
			pointObject.transform.parent = wave.transform;
			pointObject.transform.position = new Vector3(0f, 0f, z);
			var point = pointObject.AddComponent<SwipeSpawnPoint>();
			var sp = new SwipeSpawnPoint.SpawnParameter();
			sp.SpawnTiming = timing;
			sp.UnitType = type;
			sp.SpawnCount = count;
			point.SpawnParameters = new[] { sp };
			return point;
		}

		[Fact]
		public void AConfusionTakesHoldOnlyWhenLongerThanTheOneRunningAndWearsOff()
		{
			SwipeTeam team = new GameObject("Team").AddComponent<SwipeTeam_Knight>();
			team.PlayerNumber = 1;
			team.InitVitality(100f);
			StandIn.Frame();
			team.ChangeStat(SwipeTeam.TeamStat.Walk, true);

			// A first argument of 0 never takes hold; 100 does, here for 1 s.
			Assert.False(new AttackEffectConfusion(0, 1f, 0f).Check(team));
			Assert.False(team.IsConfused());
			Assert.True(new AttackEffectConfusion(100, 1f, 0f).Check(team));
			Assert.True(team.IsConfused());
			// The 0.5 s attempt is refused, so the running time stays at 1 s.
			Assert.False(new AttackEffectConfusion(100, 0.5f, 0f).Check(team));
			Assert.Equal(1f, team.GetConfusionEffectTime());

			// One second of frames later it has worn off.
			StandIn.Frames(70);
			Assert.False(team.IsConfused());
		}

		/// <summary>
		/// Builds one timing's parameters: its number, how it starts and ends, and each condition's
		/// value.
		/// </summary>
		static WaveManager.WaveParameter Wave(int timing, WaveManager.START_CONDITION start, float startValue, WaveManager.END_CONDITION end, float endValue)
		{
			var p = new WaveManager.WaveParameter();
			p.SpawnTiming = timing;
			p.StartCondition = start;
			p.StartConditionValue = startValue;
			p.EndCondition = end;
			p.EndConditionValue = endValue;
			return p;
		}

		[Fact]
		public void TimingsStartAtBattleStartAfterTimeOrWhenAnotherEndsAndTheWaveEndsWhenAllHave()
		{
			var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
			battle.waveManagers = new WaveManager[0];
			var waveObject = new GameObject("Wave");
			waveObject.SetActive(false);
			var wave = waveObject.AddComponent<WaveManager>();
			// No current wave manager: the battle's CurrentWaveNo is 0.
			wave.WaveNo = 0;
			// Timing 1 at battle start for 1 s; timing 2 once timing 1 has ended, until its
			// enemies are gone; timing 3 after 0.5 s of battle time, for ever.
			var first = Wave(1, WaveManager.START_CONDITION.BATTLE_START, 0f, WaveManager.END_CONDITION.TIME_PROGRESS, 1f);
			// The start value 1 names timing 1 as the one this timing waits for.
			var second = Wave(2, WaveManager.START_CONDITION.SPAWN_TIMING_END, 1f, WaveManager.END_CONDITION.ALL_ENEMY_DESTRUCTION, 0f);
			var third = Wave(3, WaveManager.START_CONDITION.TIME_PROGRESS, 0.5f, WaveManager.END_CONDITION.ENDLESS, 0f);
			wave.WaveParameters = new[] { first, second, third };
			// Points that spawn nothing: only the wave's order is under test.
			for (int timing = 1; timing <= 3; timing++)
				Point(waveObject, timing, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER, 0, 0f);
			waveObject.SetActive(true);
			// Init is an iterator; draining it by hand completes setup without a coroutine runner.
			var init = wave.Init();
			while (init.MoveNext()) { }
			Assert.True(wave.IsInitialized);

			// Nothing starts before the battle does.
			StandIn.Frames(5);
			Assert.Equal(WaveManager.STATE.STANDBY, first.State);

			// Both the game state and bStart are set here, and timing 1 starts within two frames
			// of that.
			battle.gameStat = SwipeBattle.GameStat.Battle;
			battle.bStart = true;
			StandIn.Frames(2);
			Assert.Equal(WaveManager.STATE.START, first.State);
			Assert.Equal(WaveManager.STATE.STANDBY, second.State);
			Assert.Equal(WaveManager.STATE.STANDBY, third.State);

			// 40 frames on, past timing 3's 0.5 s but short of timing 1's 1 s, so both are
			// running.
			StandIn.Frames(40);
			Assert.Equal(WaveManager.STATE.START, third.State);
			Assert.Equal(WaveManager.STATE.START, first.State);

			// Past 1 s, timing 1 ends and timing 2, which waits on it, starts.
			StandIn.Frames(40);
			Assert.Equal(WaveManager.STATE.END, first.State);
			Assert.Equal(WaveManager.STATE.START, second.State);

			// No enemy left: timing 2 ends, but the endless timing keeps the wave going.
			wave.DestructionEndCheck();
			Assert.Equal(WaveManager.STATE.END, second.State);
			// Timing 3 is ENDLESS, so the wave never reports its end even with timings 1 and 2
			// over.
			Assert.False(wave.IsWaveEnd());
		}

		[Fact]
		public void ANextWaveStartsTroopsBeforeTrapsEachFromTheHighestZAndSkipsSpentPoints()
		{
			var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
			var waveObject = new GameObject("Wave");
			waveObject.SetActive(false);
			var wave = waveObject.AddComponent<WaveManager>();
			wave.WaveParameters = new[] { Wave(1, WaveManager.START_CONDITION.BATTLE_START, 0f, WaveManager.END_CONDITION.ALL_ENEMY_DESTRUCTION, 0f) };
			var nearMine = Point(waveObject, 1, SwipeSpawnPoint.SPAWN_UNIT_TYPE.MINE, 1, -5f);
			var farSoldier = Point(waveObject, 1, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER, 1, -30f);
			var spent = Point(waveObject, 1, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER, 0, 0f);
			var farMine = Point(waveObject, 1, SwipeSpawnPoint.SPAWN_UNIT_TYPE.MINE, 1, -20f);
			var nearSoldier = Point(waveObject, 1, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER, 1, -10f);
			waveObject.SetActive(true);
			var init = wave.Init();
			while (init.MoveNext()) { }

			// Soldiers come before mines, and within each type the higher z first: -10 before -30,
			// then -5 before -20; the point with a count of 0 is left out.
			Assert.Equal(new[] { nearSoldier, farSoldier, nearMine, farMine }, wave.GetArrangeSpawnPointList());
		}

		[Fact]
		public void ADropDrawnOnAPointThatHoldsOneGoesToTheFirstUnitOfTheNextPoint()
		{
			var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
			var waveObject = new GameObject("Wave");
			waveObject.SetActive(false);
			var wave = waveObject.AddComponent<WaveManager>();
			wave.WaveNo = 1;
			wave.WaveParameters = new[] { Wave(1, WaveManager.START_CONDITION.BATTLE_START, 0f, WaveManager.END_CONDITION.ALL_ENEMY_DESTRUCTION, 0f) };
			var five = Point(waveObject, 1, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER, 5, 0f);
			var one = Point(waveObject, 1, SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER, 1, 0f);
			// The server's two gold drops for the wave's soldiers.
			var gold = (int)Share.DropItemData.DROP_TYPE.GOLD;
			var soldier = (int)SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER;
			// Two gold entries for soldier units, so two drops can be drawn across the wave's
			// points.
			GameDataHolder.Instance.SetServerDropList(new[] { new Share.DropItemData(0, soldier, gold, 0, 10), new Share.DropItemData(0, soldier, gold, 0, 20) });
			waveObject.SetActive(true);
			// Draws 1 and 4 of the 6 units: both on the five's, the second going on to the one's.
			Random.seed = 3;
			var init = wave.Init();
			while (init.MoveNext()) { }

			// The five-unit point holds both draws, and the one-unit point receives the passed-on
			// drop with priority 1.
			Assert.Equal(2, five.invokePanelPriority);
			Assert.NotNull(one.dropItem);
			Assert.Equal(1, one.invokePanelPriority);
		}

		[Fact]
		public void AQuestBattleIsLostWhenTheCastleFallsBeforeItsWavesAreOver()
		{
			var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
			// A TEAM battle with a terrain collider, one unfinished wave and the king as the
			// player's castle.
			battle.BattleType = SwipeBattle.BATTLE_TYPE.TEAM;
			battle.terrainCollider = new GameObject("Terrain").AddComponent<BoxCollider>();
			var wave = new GameObject("Wave").AddComponent<WaveManager>();
			wave.WaveParameters = new[] { Wave(1, WaveManager.START_CONDITION.BATTLE_START, 0f, WaveManager.END_CONDITION.ALL_ENEMY_DESTRUCTION, 0f) };
			battle.waveManagers = new[] { wave };
			var king = new GameObject("King").AddComponent<SwipeKing>();
			king.InitVitality(1000f);
			battle.playerCastle = king;
			battle.gameStat = SwipeBattle.GameStat.Battle;

			battle.BattleEndCheck();
			// With the king alive and the wave unfinished, the check leaves the battle running.
			Assert.Equal(SwipeBattle.GameStat.Battle, battle.GetGameStat());

			// Vitality 0 marks the castle as fallen, so the next check turns the battle to Lose
			// though the wave is still unfinished.
			king.InitVitality(0f);
			battle.BattleEndCheck();
			Assert.Equal(SwipeBattle.GameStat.Lose, battle.GetGameStat());
		}

		[Fact]
		public void AConfusionTrapGoesOffAfterItsFuseAndConfusesOnlyEnemiesInRange()
		{
			var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
			var trap = new GameObject("Trap").AddComponent<SwipeConfusion>();
			trap.PlayerNumber = 1;
			SwipeTeam near = new GameObject("Near").AddComponent<SwipeTeam_Knight>();
			SwipeTeam far = new GameObject("Far").AddComponent<SwipeTeam_Knight>();
			SwipeTeam own = new GameObject("Own").AddComponent<SwipeTeam_Knight>();
			near.PlayerNumber = 0;
			far.PlayerNumber = 0;
			own.PlayerNumber = 1;
			// At z 30 this troop stands out of the trap's reach, while the others stay at the
			// origin.
			far.transform_.position = new Vector3(0f, 0f, 30f);
			foreach (SwipeTeam team in new[] { near, far, own })
			{
				team.InitVitality(100f);
				// Wait keeps each troop still, so its distance to the trap does not change during
				// the frames.
				team.SpawnStat = SwipeTeam.TeamStat.Wait;
				battle.AddUnit(team);
			}
			battle.gameStat = SwipeBattle.GameStat.Battle;
			battle.bStart = true;
			StandIn.Frame();

			// The trap belongs to player 1 like this troop, so its entry sets nothing off.
			trap.HitTeamTriggerEnter(own);
			trap.HitTeamTriggerEnter(near);
			// The fuse lies between 30 and 70 frames: no confusion yet at 30, confusion by 70.
			StandIn.Frames(30);
			Assert.False(near.IsConfused());
			StandIn.Frames(40);
			Assert.True(near.IsConfused());
			Assert.False(far.IsConfused());
			Assert.False(own.IsConfused());
		}
	}
}
