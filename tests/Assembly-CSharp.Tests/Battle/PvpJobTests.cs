using System.Linq;
using System.Reflection;
using Gui;
using UnityEngine;
using Xunit;

namespace Battle
{
	/// <summary>
	/// PvP from the town by taps: the home's versus button, the PvP screen's search, an opponent's row and the confirm's
	/// start take a player with a party to the battle on another player's defense; the battle is won by swipes through
	/// his walls and given up by the escape, each end sent; a search is cancelled from the opponents' list; the history lists
	/// both battles on the opponent with their points and results, the ranking the players who fought.
	/// </summary>
	public sealed class PvpJobTests : Town.TownTest
	{
		[Fact]
		public void AnOpponentIsFoundFoughtEscapedAndCancelledTheHistoryListsBothBattlesAndTheRankingThePlayers()
		{
			// A player past the tutorials with 20 ranking points and two troops in his party.
			GameServer.PlayerData me = PastTheTutorials();
			me.PvpPoint = 20;
			me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, AddTroops(me, Player.MasterData.FirstTroop + 1).UTroopsIdx, 0, 0, 0 };
			// Another player with a party who won battles before; his defense: his first guardian on the first wall, as the
			// server makes it, the party on the next, an empty wall.
			var rival = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = "Borin", Rank = 4, PvpWin = 2, PvpPoint = 60 };
			m_Server.World.PlayersById[rival.PublicUserId] = rival;
			rival.Parties[rival.MainPartyNo] = new long[] { AddTroops(rival, Player.MasterData.FirstTroop + 2, lvl: 3).UTroopsIdx, AddTroops(rival, Player.MasterData.FirstTroop + 3).UTroopsIdx, 0, 0, 0 };
			m_Server.World.InitGuardian(rival);
			rival.DefenseWalls[1] = new GameServer.DefenseWall { Type = 2, Idx = rival.Parties[rival.MainPartyNo] };
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.versus]);
			StepUntilAPersonIsAwaited();

			// A search left from the opponents' list by its back and the warning's "stop" is cancelled (cancelPvpBattle),
			// its VS medal spent.
			Tap(Shown<PvP>(p => true).DefenseButton);
			StepUntilAPersonIsAwaited();
			Assert.NotNull(me.Pvp);
			Tap(SingletonBase<GUI_TownB_MainContentController>.Instance.navigatContents.backButton);
			StepUntilAPersonIsAwaited();
			Tap(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBasic.execButton);
			StepUntilAPersonIsAwaited();
			Assert.Null(me.Pvp);
			Assert.Equal(2, me.VsMedal);
			Assert.Null(Shown<SelectPvpPlayer>(l => true));

			// The search lists him, the confirm shows his name and level; swipes up the field send the troops through his
			// three walls (his guardian's too) with no engine error: the win is sent (the VS medal spent), the troops sent gain their exp, shown
			// on the result and held by the client back in the town's PvP screen.
			SwipeBattle battle = ToTheBattle(me, rival);
			for (int i = 0; i < 30 && battle.GetGameStat() < SwipeBattle.GameStat.Win; i++)
			{
				HoldAndSwipeUpTheField(15);
				m_Boot.Step(300, () => battle.GetGameStat() >= SwipeBattle.GameStat.Win);
			}
			StepUntilAPersonIsAwaited();
			Assert.Null(me.Pvp);
			Assert.Equal(1, me.VsMedal);
			Assert.Equal(1, me.PvpWin);
			Assert.All(me.Troops, t => Assert.Equal(m_Server.World.WinTroopsExp, t.Exp));
			for (int i = 0; i < 3 && battle.GetGameStat() != SwipeBattle.GameStat.QuestClear; i++)
			{
				StandIn.PressMouseButton(0);
				StepUntilAPersonIsAwaited();
			}
			string[] exp = Object.FindObjectsOfType<GUI_BattleB_TroopsExpSlot>().Where(s => s.gameObject.activeInHierarchy).Select(s => Field<UILabel>(s, "m_troopsExpLabel").text).Where(t => t != "").ToArray();
			Assert.Equal(new[] { "経験値:" + m_Server.World.WinTroopsExp, "経験値:" + m_Server.World.WinTroopsExp }, exp);
			TapTheResultToTheTown(5);
			Assert.Equal(me.Troops.Select(t => t.Exp), ShareTroopsDB.Instance.GetDataSet().Select(t => t.Exp));

			// The next battle on him is given up by the battle's cancel and the escape window's accept: its end is sent.
			battle = ToTheBattle(me, rival);
			Tap(Shown<UIButton>(b => b.name == "BattleCancelButton"));
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_BattleB_EscapePvPWindow>(w => true).transform.FindChild("Accept"));
			StepUntilAPersonIsAwaited();
			Assert.Equal("City_RS", Application.loadedLevelName);
			Assert.Null(me.Pvp);
			Assert.Equal(1, me.PvpLose);
			// His last VS medal spent, the town shows none, as the server holds (none came back).
			Assert.Equal(0, SharePlayerDB.Instance.GetPlayerData().VsMedal);
			Assert.Equal(2, m_Server.World.PvpBattles.Count(b => b.AttackerId == me.PublicUserId && b.DefenderId == rival.PublicUserId));

			// The history's defense tab shows his won attack on the player (held by the server) in the loss's colour; its
			// attack tab lists both battles by his name, with the ranking points each moved and its result (the win in the
			// win's colour), white as PvP entries.
			m_Server.World.PvpBattles.Add(new GameServer.PvpBattle { AttackerId = rival.PublicUserId, DefenderId = me.PublicUserId, AttackResult = 1 });
			Tap(Shown<PvP>(p => true).getButton(HomeButtonType.pvpHistory));
			StepUntilAPersonIsAwaited();
			Assert.Equal("[80ff00]Fallen[-]", Field<UILabel>(Shown<GUI_TownB_PvpHistorySimpleView>(v => true), "_resultLabel").text);
			GUI_TownB_Versus_History history = Shown<GUI_TownB_Versus_History>(h => true);
			object attack = Field<object>(Field<object>(history, "mTab"), "_attack");
			Tap((Component)attack.GetType().GetProperty("Button").GetValue(attack));
			StepUntilAPersonIsAwaited();
			string[] fought = Object.FindObjectsOfType<GUI_TownB_PvpHistorySimpleView>().Where(v => v.gameObject.activeInHierarchy).Select(v => Field<UILabel>(v, "_rankLabel").text + " " + Field<UILabel>(v, "_ratingLabel").text + " " + Field<UILabel>(v, "_resultLabel").text).ToArray();
			Assert.Equal(new[] { "Borin -" + m_Server.World.PvpLosePoint + " [80ff00]Defeat[-]", "Borin +" + m_Server.World.PvpWinPoint + " [ff80ff]Victory[-]" }, fought);
			Assert.All(Object.FindObjectsOfType<GUI_TownB_PvpHistorySimpleView>().Where(v => v.gameObject.activeInHierarchy), v => Assert.Equal(Color.white, Field<UILabel>(v, "_resultLabel").color));

			// The ranking lists him first (his wins before) and the player after him.
			Tap(SingletonBase<GUI_TownB_MainContentController>.Instance.navigatContents.backButton);
			StepUntilAPersonIsAwaited();
			Tap(Shown<PvP>(p => true).getButton(HomeButtonType.pvpRanking));
			StepUntilAPersonIsAwaited();
			string[] ranked = Object.FindObjectsOfType<GUI_TownB_PvpRankingData>().Where(r => r.gameObject.activeInHierarchy)
				.Select(r => Field<UILabel>(Field<object>(r, "_ranking"), "_rankingLabel").text + " " + Field<UILabel>(r, "_nameLabel").text).OrderBy(s => s).ToArray();
			Assert.Equal(new[] { "1位 Borin", "2位 " + me.UserName }, ranked);

			// With no VS medal left, the search is refused on the client (it offers the shop) and sends none.
			Tap(SingletonBase<GUI_TownB_MainContentController>.Instance.navigatContents.backButton);
			StepUntilAPersonIsAwaited();
			Tap(Shown<PvP>(p => true).DefenseButton);
			StepUntilAPersonIsAwaited();
			Assert.Null(me.Pvp);
			Assert.Contains("VSメダルが必要", Field<UILabel>(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBasic, "labelMessage").text);
		}

		// A won battle's ranking points bring the result's notice of their reward, which has no callback: its OK tapped
		// before the result's next tap throws nothing, and the result's taps go on to the town.
		[Fact]
		public void TheOkOfTheResultsPointRewardNoticeIsTappedAndTheResultGoesOnToTheTown()
		{
			GameServer.PlayerData me = PastTheTutorials();
			me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, AddTroops(me, Player.MasterData.FirstTroop + 1).UTroopsIdx, 0, 0, 0 };
			GameServer.PlayerData rival = ARival();
			rival.Parties[rival.MainPartyNo] = new long[] { AddTroops(rival, Player.MasterData.FirstTroop + 2).UTroopsIdx, 0, 0, 0, 0 };
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.versus]);
			StepUntilAPersonIsAwaited();
			SwipeBattle battle = ToTheBattle(me, rival);
			for (int i = 0; i < 30 && battle.GetGameStat() < SwipeBattle.GameStat.Win; i++)
			{
				HoldAndSwipeUpTheField(15);
				m_Boot.Step(300, () => battle.GetGameStat() >= SwipeBattle.GameStat.Win);
			}
			StepUntilAPersonIsAwaited();
			GUI_BattleB_AlertWindow notice = null;
			TapTheResultUntil(10, () => (notice = Shown<GUI_BattleB_AlertWindow>(w => true)) != null);
			Assert.Equal("対戦ポイント報酬を獲得しました", Field<UILabel>(notice, "TitleLabel").text);

			Tap(notice.transform.FindChild("OKButton"));
			StepUntilAPersonIsAwaited();
			TapTheResultToTheTown(3);
		}

		// A battle given up by the escape leaves its screen destroyed: the player data's updates in the town no longer
		// call it.
		[Fact]
		public void TheBattleScreenLeftByTheEscapeIsNoLongerCalledOnPlayerUpdates()
		{
			GameServer.PlayerData me = PastTheTutorials();
			me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, 0, 0, 0, 0 };
			GameServer.PlayerData rival = ARival();
			rival.Parties[rival.MainPartyNo] = new long[] { AddTroops(rival, Player.MasterData.FirstTroop + 2).UTroopsIdx, 0, 0, 0, 0 };
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.versus]);
			StepUntilAPersonIsAwaited();
			ToTheBattle(me, rival);
			GUI_BattleB_Properties screen = GUI_BattleB_Properties.I;

			Tap(Shown<UIButton>(b => b.name == "BattleCancelButton"));
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_BattleB_EscapePvPWindow>(w => true).transform.FindChild("Accept"));
			StepUntilAPersonIsAwaited();
			Assert.Equal("City_RS", Application.loadedLevelName);
			Assert.DoesNotContain(screen, Field<System.Action>(SharePlayerDB.Instance, "playerUpdated").GetInvocationList().Select(d => d.Target));
		}

		// A battle's row in the history opens its detail, whose attack shows the party's leader, here of a kind with no
		// offense skill (the master data's jewel-effect gunner), with no skill.
		[Fact]
		public void TheHistorysDetailShowsALeaderWithNoOffenseSkill()
		{
			GameServer.PlayerData me = PastTheTutorials();
			me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, SwipeBattle.EventData.jewel3_effect_baseid).UTroopsIdx, 0, 0, 0, 0 };
			GameServer.PlayerData rival = ARival();
			m_Server.World.PvpBattles.Add(new GameServer.PvpBattle { AttackerId = me.PublicUserId, DefenderId = rival.PublicUserId, AttackResult = 1 });
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.versus]);
			StepUntilAPersonIsAwaited();
			Tap(Shown<PvP>(p => true).getButton(HomeButtonType.pvpHistory));
			StepUntilAPersonIsAwaited();
			object attack = Field<object>(Field<object>(Shown<GUI_TownB_Versus_History>(h => true), "mTab"), "_attack");
			Tap((Component)attack.GetType().GetProperty("Button").GetValue(attack));
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_TownB_PvpHistorySimpleView>(v => true));
			StepUntilAPersonIsAwaited();
			GUI_TownB_UnitSimpleView leader = Field<GUI_TownB_UnitSimpleView[]>(Shown<Gui.pvp.detail.AttackInfo>(a => true), "mSimpleViews")[0];
			Assert.EndsWith("[-]\n[ffffff][-]", Field<UILabel>(leader, "cost").text.Replace("\r", ""));
		}

		// The confirm's start refused by the server (the opponent's party gone: 170101) shows the error and gives the town
		// back its input, so the start taken again once the opponent can be fought goes to the battle.
		[Fact]
		public void ARefusedStartLeavesTheConfirmAbleToStartTheBattleAgain()
		{
			GameServer.PlayerData me = PastTheTutorials();
			me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, 0, 0, 0, 0 };
			GameServer.PlayerData rival = ARival();
			long[] party = { AddTroops(rival, Player.MasterData.FirstTroop + 2).UTroopsIdx, 0, 0, 0, 0 };
			rival.Parties[rival.MainPartyNo] = party;
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.versus]);
			StepUntilAPersonIsAwaited();
			Tap(Shown<PvP>(p => true).DefenseButton);
			StepUntilAPersonIsAwaited();
			Tap(Shown<PvpPlayerView>(v => true).goToBattleBt);
			StepUntilAPersonIsAwaited();

			rival.Parties[rival.MainPartyNo] = new long[5];
			Tap(Shown<ConfirmPvp>(c => true).BtSortie);
			StepUntilAPersonIsAwaited();
			Assert.Equal(170101, SingletonBase<GUI_ErrorDialogT>.Instance.errorCode);
			Tap(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.OkButton);
			StepUntilAPersonIsAwaited();

			Assert.True(GUI_UserActionEventSetting.IsUseAction(null));
			rival.Parties[rival.MainPartyNo] = party;
			System.Threading.Thread.Sleep(1000);
			Tap(Shown<ConfirmPvp>(c => true).BtSortie);
			StepUntilAPersonIsAwaited();
			Assert.Equal("BattleBase", Application.loadedLevelName);
			Assert.Equal(rival.PublicUserId, me.Pvp.DefenderId);
		}

		// A player as the tutorials leave him (their last step, his first guardian on his first wall) with 3 VS medals.
		/// <summary>Another player in the server's world, of rank 4.</summary>
		private GameServer.PlayerData ARival()
		{
			var rival = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = "Borin", Rank = 4 };
			m_Server.World.PlayersById[rival.PublicUserId] = rival;
			return rival;
		}

		private GameServer.PlayerData PastTheTutorials()
		{
			GameServer.PlayerData me = NewPlayer();
			me.VsMedal = 3;
			me.TutorialStepNo = 802;
			me.PvpTutorialDone = 1;
			m_Server.World.InitGuardian(me);
			return me;
		}

		// From the PvP screen: its search, the opponent's row (his name and level) and the confirm's start.
		private SwipeBattle ToTheBattle(GameServer.PlayerData me, GameServer.PlayerData rival)
		{
			Tap(Shown<PvP>(p => true).DefenseButton);
			StepUntilAPersonIsAwaited();
			PvpPlayerView row = Shown<PvpPlayerView>(v => true);
			Assert.Equal(rival.UserName, Field<UILabel>(row, "labelName").text);
			Assert.Equal(rival.Rank.ToString(), Field<UILabel>(row, "labelLevel").text);
			Tap(row.goToBattleBt);
			StepUntilAPersonIsAwaited();
			ConfirmPvp confirm = Shown<ConfirmPvp>(c => true);
			object opponent = Field<object>(confirm, "opponent");
			Assert.Equal(rival.UserName, Field<UILabel>(opponent, "labelName").text);
			Assert.Equal(rival.Rank.ToString(), Field<UILabel>(opponent, "labelLevel").text);
			Tap(confirm.BtSortie);
			StepUntilAPersonIsAwaited();
			Assert.Equal("BattleBase", Application.loadedLevelName);
			Assert.Equal(rival.PublicUserId, me.Pvp.DefenderId);
			return GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
		}
	}
}
