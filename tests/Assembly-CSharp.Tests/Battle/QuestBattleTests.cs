using UnityEngine;
using Xunit;

namespace Battle
{
	// The quest battle on a bare battle object (no GUI, no sound, offline): a confused troop's choice of
	// target (SwipeCharBase.SearchTarget) and the end sequence of a won quest battle (SwipeBattle.BattleEndCheck,
	// WinSeqKingMove and the end report).
	public class QuestBattleTests : BareBattleTest
	{
		[Fact]
		public void AConfusedTroopTargetsTheNearestTroopOfItsOwnSideInsteadOfTheEnemy()
		{
			var battle = new GameObject("SwipeBattle").AddComponent<SwipeBattle>();
			SwipeTeam knight = Knight(battle, 0, 0f);
			Knight(battle, 0, 6f);
			SwipeTeam nearAlly = Knight(battle, 0, 4f);
			SwipeTeam enemy = Knight(battle, 1, -2f);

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
			// The battle's camera (its Start finds the scene's "Main Camera"): set here.
			battle.mainCameraObj = new GameObject("Main Camera");
			battle.mainCameraObj.transform.position = new Vector3(0f, 0f, -40f);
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

		// A battle started on its own, with no stay process in the scene (as its Start allows): once the start
		// production's time is up, the battle begins.
		[Fact]
		public void ABattleWithNoStayProcessBeginsOnceItsStartProductionIsOver()
		{
			WaveManager.WaveParameter lastTiming;
			SwipeKing king;
			SwipeBattle battle = BattleInItsLastWave(out lastTiming, out king);
			battle.CameraScript = battle.mainCameraObj.AddComponent<SwipeCamera>();
			new GameObject("BattleGui").AddComponent<GUI_BattleB_Properties>();
			battle.gameStat = SwipeBattle.GameStat.StartProduction;

			StandIn.Frames(3 * 60);
			Assert.Equal(SwipeBattle.GameStat.Battle, battle.GetGameStat());
		}

		// The auto camera started in a team battle with no terrain (whose auto camera stays off) starts without
		// a target from the terrain.
		[Fact]
		public void TheAutoCameraStartsInATeamBattleWithNoTerrain()
		{
			WaveManager.WaveParameter lastTiming;
			SwipeKing king;
			SwipeBattle battle = BattleInItsLastWave(out lastTiming, out king);

			battle.StartAutoCamera(0);
			Assert.Equal(0f, battle.m_clampScrollFront);
		}
	}

	// A quest battle online, against the game-server stand-in: a won battle's end request (TelretiaOnlineProc.EndBattle), a given-up one's,
	// whose report counts as finished once the answer is in, and the continues after a loss (TelretiaOnlineProc.ReqContinue).
	public sealed class QuestBattleOnlineTests : LoggedInTest
	{
		public QuestBattleOnlineTests()
		{
			// The end request clears GameDataHolder's drop list: an empty holder (no master data) will do.
			EmptyGameDataHolder();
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

		// The end names the helper's troop (the battle's helper troop, as the client holds it) under its own key.
		[Fact]
		public void AQuestBattlesEndSendsTheHelpersTroopIndex()
		{
			var sent = new GameServer.QuestBattle { QuestNo = 1, StageNo = 1 };
			m_Me.Battle = sent;
			WaveManager.WaveParameter lastTiming;
			SwipeKing king;
			SwipeBattle battle = QuestBattleTests.BattleInItsLastWave(out lastTiming, out king);
			battle.battleEndParam.m_nHelperuIdx = TelretiaOnlineProc.GetRefIndex(9001L, TelretiaOnlineProc.uIdxType.TROOPS);
			lastTiming.State = WaveManager.STATE.END;

			battle.BattleEndCheck();
			WaitFor(() => battle.isSendServerReportFinish);
			Assert.Equal(9001L, sent.HelperTroopsIdx);
		}

		// The continue window's No (isBattleGiveUp) gives the lost battle up (SwipeBattle.BattleGiveup through
		// onClickGiveupButton): the battle waits for loading, its end is sent as a loss, and once the server has
		// answered the battle hands on to the town.
		[Fact]
		public void NoToTheContinueGivesTheBattleUpSendsItsEndAndGoesToTheTown()
		{
			m_Me.Battle = new GameServer.QuestBattle { QuestNo = 1, StageNo = 1 };
			WaveManager.WaveParameter lastTiming;
			SwipeKing king;
			SwipeBattle battle = QuestBattleTests.BattleInItsLastWave(out lastTiming, out king);
			TelretiaStayProc stay = new GameObject("StayProc").AddComponent<TelretiaStayProc>();
			Wire.Field(battle, "m_StayProc", stay);
			// the stay process wakes offline with a fresh online host, as the title has it before the login: logged in again
			StandIn.Frame();
			TelretiaOnlineProc.EnableOnlineProc();
			TelretiaOnlineProc.isConnecting = false;
			SELDANOR.User.Login(TelretiaOnlineProc.instance);
			WaitFor(SELDANOR.User.isDone);
			GUI_BattleB_Properties gui = new GameObject("BattleGui").AddComponent<GUI_BattleB_Properties>();
			gui.onClickGiveupButton = new System.Collections.Generic.List<EventDelegate>();
			EventDelegate.Set(gui.onClickGiveupButton, battle.OnClickGiveupButton);
			try
			{
				gui.isBattleGiveUp = true;
				Assert.Equal(SwipeBattle.GameStat.WaitLoading, battle.GetGameStat());
				Assert.Equal(2, battle.battleEndParam.m_nWinOrLose);
				WaitFor(() => m_Me.Battle == null);
				WaitFor(() => stay.sceneType == TelretiaStayProc.SceneType.City);
			}
			finally
			{
				Object.Destroy(stay.gameObject);
				Object.Destroy(gui.gameObject);
			}
		}

		[Fact]
		public void EachContinueIsPaidOnTheServerAndOneBeyondTheJewelsIsRefused()
		{
			m_Me.Battle = new GameServer.QuestBattle { QuestNo = 1, StageNo = 1 };
			int cost = m_Server.World.ContinueJewel;
			m_Me.Jewel = 2 * cost + 1;
			SharePlayerDB.Instance.GetPlayerData().SetJewel(m_Me.Jewel);
			var battleObject = new GameObject("SwipeBattle");
			battleObject.SetActive(false);
			SwipeBattle battle = battleObject.AddComponent<SwipeBattle>();

			for (int paid = 1; paid <= 2; paid++)
			{
				Assert.True(Answer<bool>(done => battle.ContinueAsync(cost, done)));
				Assert.Equal(2 * cost + 1 - paid * cost, m_Me.Jewel);
				Assert.Equal(m_Me.Jewel, SharePlayerDB.Instance.GetPlayerData().Jewel);
				// The continue granted is counted, as the battle's StartContinue does.
				battle.continueCount++;
			}
			Assert.False(Answer<bool>(done => battle.ContinueAsync(cost, done)));
			Assert.Equal(1, m_Me.Jewel);
		}
	}
}
