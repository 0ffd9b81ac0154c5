using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

namespace Battle
{
	// The quest battle on a bare battle object (no GUI, no sound, offline): a confused troop's choice of
	// target (SwipeCharBase.SearchTarget) and the end sequence of a won quest battle (SwipeBattle.BattleEndCheck,
	// WinSeqKingMove and the end report).
	public class QuestBattleTests : System.IDisposable
	{
		readonly System.Action<string> m_Log = StandIn.Log;

		public QuestBattleTests()
		{
			StandIn.Reset();
			StandIn.Log = s => { };
			typeof(TelretiaOnlineProc).GetField("m_isOnline", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		}

		public void Dispose()
		{
			StandIn.Log = m_Log;
		}

		static SwipeTeam Knight(SwipeBattle battle, string name, int player, float z)
		{
			SwipeTeam team = new GameObject(name).AddComponent<SwipeTeam_Knight>();
			team.PlayerNumber = player;
			team.InitVitality(100f);
			team.transform.position = new Vector3(0f, 0f, z);
			battle.AddUnit(team);
			return team;
		}

		[Fact]
		public void AConfusedTroopTargetsTheNearestTroopOfItsOwnSideInsteadOfTheEnemy()
		{
			var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
			SwipeTeam knight = Knight(battle, "Knight", 0, 0f);
			Knight(battle, "FarAlly", 0, 6f);
			SwipeTeam nearAlly = Knight(battle, "NearAlly", 0, 4f);
			SwipeTeam enemy = Knight(battle, "Enemy", 1, -2f);

			knight.SearchTarget();
			Assert.Same(enemy, knight.TargetScript);

			knight.StartConfusion(1f, 0f);
			knight.SearchTarget();
			Assert.Same(nearAlly, knight.TargetScript);
		}

		// A team battle (as its scene holds it) in its last wave, with its king.
		internal static SwipeBattle BattleInItsLastWave(out WaveManager.WaveParameter lastTiming, out SwipeKing king)
		{
			var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
			battle.BattleType = SwipeBattle.BATTLE_TYPE.TEAM;
			battle.terrainCollider = new GameObject("Terrain").AddComponent<BoxCollider>();
			// Nothing in the battle sets its camera root (the scene's part): set here.
			var cameraRoot = new GameObject("CameraRoot");
			cameraRoot.transform.position = new Vector3(0f, 0f, -40f);
			Wire.Field(battle, "m_CameraRoot", cameraRoot.transform);
			var wave = new GameObject("Wave").AddComponent<WaveManager>();
			lastTiming = new WaveManager.WaveParameter();
			wave.WaveParameters = new[] { lastTiming };
			battle.waveManagers = new[] { wave };
			// The king's prefab holds its two sprite animations.
			var kingObject = new GameObject("King");
			kingObject.AddComponent<SprAnimControl>();
			king = kingObject.AddComponent<SwipeKing>();
			king.ChildKingSubAnima = new GameObject("KingSub").AddComponent<SprAnimControl>();
			king.InitVitality(1000f);
			battle.playerCastle = king;
			battle.swipeTroops.Add(default(SwipeBattle.PlayerGeneralData));
			battle.battleEndParam = new SwipeBattle.BattleEndParam();
			battle.battleEndParam.m_nWinOrLose = -1;
			battle.gameStat = SwipeBattle.GameStat.Battle;
			return battle;
		}

		// BattleEndCheck of a team battle whose waves are all over: the battle turns to its win sequence,
		// the king walks to 18 units before the camera, and the win is reported (end type 0, as quests
		// report a clear; offline nothing is sent and the report counts as finished).
		[Fact]
		public void AQuestBattleIsWonWhenEveryWaveIsOverAndTheKingWalksOnAsTheWinIsReported()
		{
			WaveManager.WaveParameter lastTiming;
			SwipeKing king;
			SwipeBattle battle = BattleInItsLastWave(out lastTiming, out king);

			battle.BattleEndCheck();
			Assert.Equal(SwipeBattle.GameStat.Battle, battle.GetGameStat());

			lastTiming.State = WaveManager.STATE.END;
			battle.BattleEndCheck();
			Assert.Equal(SwipeBattle.GameStat.WinSeq, battle.GetGameStat());
			Assert.Equal(0, battle.battleEndParam.m_nWinOrLose);
			Assert.True(battle.isSendServerReportFinish);

			// The bare king has no HP gauge (its start logs that); it walks in its win sequence.
			StandIn.Frames(600);
			Assert.Equal(-22f, king.transform.position.z);
		}
	}

	// The same won quest battle online: its end request (TelretiaOnlineProc.EndBattle) reaches the game-server stand-in
	// and the report counts as finished once the answer is in.
	public sealed class QuestBattleEndRequestTests : LoggedInTest
	{
		readonly FieldInfo m_Holder = typeof(GameDataHolder).GetField("__GDH", BindingFlags.Static | BindingFlags.NonPublic);
		readonly object m_HolderBefore;

		public QuestBattleEndRequestTests()
		{
			// The end request clears GameDataHolder's drop list: an empty holder (no master data) will do.
			m_HolderBefore = m_Holder.GetValue(null);
			m_Holder.SetValue(null, RuntimeHelpers.GetUninitializedObject(typeof(GameDataHolder)));
		}

		public override void Dispose()
		{
			m_Holder.SetValue(null, m_HolderBefore);
			base.Dispose();
		}

		[Fact]
		public void AWonQuestBattlesEndIsSentAndTheReportCountsAsFinishedOnceTheServerAnswers()
		{
			m_Me.Battle = new GameServer.QuestBattle { QuestNo = 1, StageNo = 1 };
			WaveManager.WaveParameter lastTiming;
			SwipeKing king;
			SwipeBattle battle = QuestBattleTests.BattleInItsLastWave(out lastTiming, out king);
			lastTiming.State = WaveManager.STATE.END;

			battle.BattleEndCheck();
			Assert.False(battle.isSendServerReportFinish);
			WaitFor(() => m_Me.Battle == null);
			WaitFor(() => battle.isSendServerReportFinish);
		}
	}
}
