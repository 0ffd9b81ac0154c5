using System.Linq;
using System.Reflection;
using Gui;
using UnityEngine;
using Xunit;

namespace Battle
{
	/// <summary>
	/// The quest battle from the town by taps: the home's quest button, the world map's quest and stage, a helper's
	/// select, the sortie confirm's arrows and start and the stage story's skip take a player with a party to the battle (the stamina
	/// the stage's row shows taken by the server and shown by the home), won by a
	/// swipe that breaks the gate (the server's rewards shown and held by the client), or lost when the clock runs out and
	/// taps on the field bring the continue window.
	/// </summary>
	public sealed class QuestJobTests : Town.TownTest
	{
		// A player with two troops in his party, 8 stamina and a friend as helper, tapped from the town into the stage's
		// battle.
		private GameServer.PlayerData ToTheBattle(int jewel)
		{
			GameServer.PlayerData me = NewPlayer(jewel: jewel);
			me.Stamina = 8;
			me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, AddTroops(me, Player.MasterData.FirstTroop + 1).UTroopsIdx, 0, 0, 0 };
			AddHelper(me, "Helper");
			Home home = EnterTown();
			Assert.Contains("]8[-]/", home.homeHeaderUI.labelCastleState.text);
			TapToTheFirstStage(home);
			GUI_TownB_StageButton stage = System.Array.Find(Object.FindObjectsOfType<GUI_TownB_StageButton>(), b => b.stageIndex == 0);
			Assert.Equal("[3c2b07]" + m_Server.World.StageStamina + "[-]", Field<UILabel>(stage, "takePowerLabel").text);
			Tap((UISprite)typeof(GUI_TownB_HelperInfo).GetField("m_SelectButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Shown<GUI_TownB_HelperInfo>(i => i.HumanNumber == 0)));
			StepUntilAPersonIsAwaited();
			// The confirm's arrows page the parties: the next shows the second, the previous the first again.
			GUI_TownB_SortieConfirm confirm = Shown<GUI_TownB_SortieConfirm>(c => true);
			Tap(Field<UIButton>(confirm, "_nextButton"));
			Assert.Equal("パーティー2", Field<UILabel>(Field<GUI_TownB_SortieParty>(confirm, "_viewParty"), "_heartTitle").text);
			Tap(Field<UIButton>(confirm, "_prevButton"));
			Assert.Equal(0, confirm.showPartyIndex);
			StepUntilAPersonIsAwaited();
			Tap(confirm.buttonSortie);
			StepUntilAPersonIsAwaited();
			GUI_Novel_Properties novel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
			Tap((UIButton)typeof(GUI_Novel_Properties).GetField("skipButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(novel));
			// The server takes the stage's stamina, and the home shows what it holds.
			m_Boot.Step(Player.Boot.DefaultFrames, () => me.Battle != null);
			Assert.Equal(8 - m_Server.World.StageStamina, me.Stamina);
			Assert.Contains("]" + me.Stamina + "[-]/", home.homeHeaderUI.labelCastleState.text);
			return me;
		}

		[Fact]
		public void ALostQuestBattleIsNotContinuedWithTooFewJewelsAndIsGivenUpBackToTheTown()
		{
			// Three jewels, the continue costs five.
			GameServer.PlayerData me = ToTheBattle(3);
			StepUntilAPersonIsAwaited();
			Assert.Equal("BattleBase", Application.loadedLevelName);
			SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
			Lose(battle);

			// The continue window asks the server's price; Yes is stopped by the client's own count of the jewels.
			GUI_BattleB_ContinueWindow window = Shown<GUI_BattleB_ContinueWindow>(w => true);
			Assert.NotNull(window);
			Assert.Equal(m_Server.World.ContinueJewel, SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.coninueJewelCost);
			Tap(window.transform.FindChild("YesButton"));
			StepUntilAPersonIsAwaited();
			Assert.Equal(0, me.Battle.Continued);
			Assert.Equal(3, me.Jewel);
			GUI_BattleB_AlertWindow alert = Shown<GUI_BattleB_AlertWindow>(w => true);
			Assert.NotNull(alert);

			// Its OK shows the continue window again; No gives the battle up: its end goes to the server (no reward, the
			// stage not cleared) and the game to the town.
			Tap(alert.transform.FindChild("OKButton"));
			StepUntilAPersonIsAwaited();
			Assert.True(window.gameObject.activeInHierarchy);
			Tap(window.transform.FindChild("NoButton"));
			StepUntilAPersonIsAwaited();
			Assert.Null(me.Battle);
			Assert.Equal(4321, me.Gold);
			Assert.DoesNotContain(1001, me.ClearedStages);
			Assert.Equal("City_RS", Application.loadedLevelName);
		}

		[Fact]
		public void AQuestBattleIsWonByASwipeTheWinIsSentAndItsTapsGoBackToTheTown()
		{
			GameServer.PlayerData me = ToTheBattle(3);
			StepUntilAPersonIsAwaited();
			Assert.Equal("BattleBase", Application.loadedLevelName);
			SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
			SwipeRampart gate = Assert.Single(battle.GetRampartList());

			// A finger held on the field, then a swipe toward the gate: the teams sent beat the soldier and break the gate.
			HoldAndSwipeUpTheField(15);
			for (int i = 0; i < 10 && battle.GetGameStat() == SwipeBattle.GameStat.Battle; i++)
			{
				m_Boot.Step(Player.Boot.DefaultFrames, () => battle.GetGameStat() != SwipeBattle.GameStat.Battle);
			}
			Assert.True(gate.IsDead());

			// The win is sent: the server's battle is over and the stage cleared. Taps pass the win's scene; the clear-time
			// and all-clear bonuses are passed by their OK, the result screen by its taps, the helper's window by its OK
			// back to the town.
			StepUntilAPersonIsAwaited();
			Assert.Null(me.Battle);
			Assert.Contains(1001, me.ClearedStages);
			StandIn.PressMouseButton(0);
			StepUntilAPersonIsAwaited();
			StandIn.PressMouseButton(0);
			StepUntilAPersonIsAwaited();
			for (GUI_BattleB_AlertWindow alert; (alert = Shown<GUI_BattleB_AlertWindow>(w => true)) != null; StepUntilAPersonIsAwaited())
			{
				Tap(alert.transform.FindChild("OKButton"));
			}
			Assert.Equal(SwipeBattle.GameStat.QuestClear, battle.GetGameStat());

			// The result shows the rewards the server gave: its gold and fame, and the exp of the two troops sent.
			Gui.Result result = Gui.Result.instance;
			Assert.Equal(m_Server.World.WinGold.ToString(), Field<UILabel>(Field<ResultGold>(result, "_Gold"), "_There").text);
			Assert.Equal(m_Server.World.WinFame.ToString(), Field<UILabel>(Field<ResultRankOrExploreSuccess>(result, "_RankOrExploreSuccess"), "_get").text);
			Assert.All(me.Troops, t => Assert.Equal(m_Server.World.WinTroopsExp, t.Exp));
			string[] exp = result.GetComponentsInChildren<GUI_BattleB_TroopsExpSlot>().Select(s => Field<UILabel>(s, "m_troopsExpLabel").text).ToArray();
			Assert.Equal(new[] { "経験値:" + m_Server.World.WinTroopsExp, "経験値:" + m_Server.World.WinTroopsExp }, exp.Take(2));
			UIButton next = System.Array.Find(result.GetComponentsInChildren<UIButton>(), x => x.name == "TapToNext");
			Tap(next);
			StepUntilAPersonIsAwaited();
			Tap(next);
			StepUntilAPersonIsAwaited();
			GUI_BattleB_RegisterFriendWindow friend = Shown<GUI_BattleB_RegisterFriendWindow>(w => true);
			Assert.Equal(GUI_BattleB_RegisterFriendWindow.FRIEDN_POINT_WINDOW_TYPE.REGISTERED, friend.eFriendPointWindowType);
			Tap((UIButton)typeof(GUI_BattleB_RegisterFriendWindow).GetField("m_selectedFriendOKButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(friend));
			StepUntilAPersonIsAwaited();
			Assert.Equal("City_RS", Application.loadedLevelName);

			// The client holds the gold and the troops' exp as the server does.
			Assert.Equal(4321 + m_Server.World.WinGold, me.Gold);
			Assert.Equal(me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);
			Assert.Equal(me.Troops.Select(t => t.Exp), ShareTroopsDB.Instance.GetDataSet().Select(t => t.Exp));
		}

		[Fact]
		public void APaidContinueResumesTheLostQuestBattleWithTheKingsVitalityBack()
		{
			// Ten jewels pay the continue of five: the server counts it and takes them, and the battle goes on.
			GameServer.PlayerData me = ToTheBattle(10);
			StepUntilAPersonIsAwaited();
			SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
			Lose(battle);
			Tap(Shown<GUI_BattleB_ContinueWindow>(w => true).transform.FindChild("YesButton"));
			StepUntilAPersonIsAwaited();
			Assert.Equal(1, me.Battle.Continued);
			Assert.Equal(5, me.Jewel);
			Assert.Equal(SwipeBattle.GameStat.Battle, battle.GetGameStat());
			Assert.Equal(battle.GetKing().GetMaxVitality(), battle.GetKing().GetVitality());
		}

		// The clock runs out with no troop sent; a tap on the field passes the lose animation and one more shows what follows.
		private void Lose(SwipeBattle battle)
		{
			Assert.True(StandIn.RunUntil(() => battle.GetGameStat() == SwipeBattle.GameStat.GameOver, 12000), battle.GetGameStat().ToString());
			StandIn.PressMouseButton(0);
			StepUntilAPersonIsAwaited();
			StandIn.PressMouseButton(0);
			StepUntilAPersonIsAwaited();
		}
	}
}
