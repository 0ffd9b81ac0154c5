using System;
using System.Linq;
using System.Reflection;
using Gui;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// The explorations by taps in the town: the home's explore button opens the spot list, one category a difficulty. A
	/// spot's row opens it and its accept button shows the party confirm (the party's cost, the spot's success rate), whose
	/// accept, the friend-point confirm (naming the rate the master data gives) and the final confirm start it on the
	/// party shown. The first spot is started on the first party with friend points; the second is offered the first
	/// party again and refused by the server, that party being under way, then started on the next one. That one is
	/// skipped with its button and the buy confirm's yes (one jewel a minute left), and its row, its time up, ends it: its
	/// gold on the server and the client, then past the treasure box its result and the bonus window of a friend's support.
	/// The select's back-home button closes it; a party select's slot opens the troops list.
	/// </summary>
	public sealed class ExploreJobTests : TownTest
	{
		public override void Dispose()
		{
			// what the explorations keep of the player (his parties, the spots)
			ShareExploreDB.RemoveInstance();
			base.Dispose();
		}

		private static ExploreButton ShownSpot()
		{
			return UnityEngine.Object.FindObjectsOfType<ExploreButton>().Single(b => b.gameObject.activeInHierarchy);
		}

		[Fact]
		public void TwoExplorationsStartedByTapsOneOnABusyPartyRefusedOneSkippedWithJewelsAndEndedWithItsGold()
		{
			GameServer.PlayerData me = NewPlayer(jewel: 50);
			me.ExploreTutorialStatus = 1;
			me.FriendPt = 15;
			me.ExploreParties[1] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, -1, -1, -1, -1 };
			me.ExploreParties[2] = new long[] { AddTroops(me, Player.MasterData.FirstTroop + 1).UTroopsIdx, -1, -1, -1, -1 };
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.explore]);
			StepUntilAPersonIsAwaited();
			ExploreSelect select = UnityEngine.Object.FindObjectOfType<ExploreSelect>();
			// its back-home button closes it; the home's explore button opens it again
			Tap(Field<UIButton>(select, "backHome"));
			StepUntilAPersonIsAwaited();
			Assert.False(select.gameObject.activeInHierarchy);
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.explore]);
			StepUntilAPersonIsAwaited();
			var alerts = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents;
			ExplorePartySelectConfirm confirm = OpenSpot(select, 0);
			Tap(Field<UIButton>(ShownSpot(), "acceptButton"));
			StepUntilAPersonIsAwaited();

			// Spot 1 on the first party, shown with its cost against the castle's and the spot's success rate (the server's
			// 90%, the master data adding none for the troop), that rate raised by the master data's rate for 10 of the
			// 15 friend points (yes, then the final yes).
			Assert.Equal(0, confirm.currentIndex);
			ExploreParty party = Field<ExploreParty>(confirm, "partySlotFront");
			Assert.EndsWith("/" + ShareFactoryDB.Instance.GetCastleData().BarracksMaxSpace, Field<UILabel>(party, "uxNumberOfMISearch").text);
			Assert.Equal("90%", Field<UILabel>((ExplorePartyConfirm)party, "uxSustenance").text);
			Tap(party.transform.Find("AcceptButton"));
			StepUntilAPersonIsAwaited();
			Assert.Contains("成功率を[1077C6]" + Player.MasterData.ExploreFriendPointRate + "％", Field<UILabel>(alerts.alertConfirmBasic, "labelMessage").text);
			Tap(alerts.alertConfirmBasic.execButton);
			StepUntilAPersonIsAwaited();
			Tap(alerts.alertConfirmBasic.execButton);
			StepUntilAPersonIsAwaited();
			GameServer.ExploreData first = Assert.Single(me.Explores.Values);
			Assert.Equal(1, first.PartyNo);
			Assert.Equal(5, me.FriendPt);

			// Spot 2: the confirm offers the first party again (the client keeps no party's status); its start, with
			// too few friend points to raise the rate, is refused by the server, the party being under way.
			OpenSpot(select, 1);
			Tap(Field<UIButton>(ShownSpot(), "acceptButton"));
			StepUntilAPersonIsAwaited();
			Assert.Equal(0, confirm.currentIndex);
			Tap(Field<ExploreParty>(confirm, "partySlotFront").transform.Find("AcceptButton"));
			StepUntilAPersonIsAwaited();
			Tap(alerts.alertConfirmBasic.execButton);
			StepUntilAPersonIsAwaited();
			Assert.Equal(230204, SingletonBase<GUI_ErrorDialogT>.Instance.errorCode);
			Assert.Single(me.Explores);
			Tap(alerts.alertBasicC.OkButton);
			StepUntilAPersonIsAwaited();
			// the next party starts it
			Tap(Field<UIButton>(confirm, "nextButton"));
			StepUntilAPersonIsAwaited();
			Tap(Field<ExploreParty>(confirm, "partySlotFront").transform.Find("AcceptButton"));
			StepUntilAPersonIsAwaited();
			Tap(alerts.alertConfirmBasic.execButton);
			StepUntilAPersonIsAwaited();
			GameServer.ExploreData second = me.Explores.Values.Single(e => e != first);
			Assert.Equal(2, second.PartyNo);
			Assert.Equal(5, me.FriendPt);

			// Spot 2 skipped with its button and the buy confirm's yes: 20 minutes left, 20 jewels.
			ExploreButton spot = ShownSpot();
			Assert.Equal(EXPLORE_STATUS.EXPLORING, spot.exploreData.status);
			Tap(Field<UIButton>(spot, "forceCompleteButton"));
			StepUntilAPersonIsAwaited();
			Tap(Field<UIButton>(alerts.alertConfirmBuy, "YesButton"));
			StepUntilAPersonIsAwaited();
			Assert.Equal(30, me.Jewel);
			Assert.Equal(30, SharePlayerDB.Instance.GetPlayerData().Jewel);
			Assert.Equal(EXPLORE_STATUS.FINISHED, spot.exploreData.status);

			// Its time up, a tap on its row ends it: the spot's gold on the server and the client, the exp the server gave on the result; past the box,
			// the result's tap shows the bonus window with the jewel of the friend who supported it and the jewels held.
			second.Supporters.Add(m_Server.World.NextPublicUserId++);
			Tap(Field<kgRingScrollView>(select, "scrollView").Camouflage);
			StepUntilAPersonIsAwaited();
			Assert.Equal(new[] { first }, me.Explores.Values);
			Assert.Equal(4321 + 2 * m_Server.World.ExploreGold, me.Gold);
			Assert.Equal(me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);
			Assert.Equal("経験値:" + m_Server.World.WinTroopsExp, Field<UILabel>(Result.instance.GetComponentInChildren<GUI_BattleB_TroopsExpSlot>(), "m_troopsExpLabel").text);
			ExploreClearBonusWindow bonus = SingletonMonoBehaviour<Explore>.Instance.GetComponentInChildren<ExploreClearBonusWindow>(true);
			Tap(Array.Find(Result.instance.GetComponentsInChildren<UIButton>(), x => x.name == "TapToNext"));
			StepUntilAPersonIsAwaited();
			Assert.Equal("[50401F]聖霊石[1077C6]1[-]個を獲得しました。\n\n現在の聖霊石[1077C6]31[-]個[-]", Field<UILabel>(bonus, "getPointLabel").text);

			// Spot 3's party confirm: its edit button shows the party select, where a tap on the leader's slot opens the
			// troops list to choose him.
			Tap(Field<UIButton>(bonus, "acceptButton"));
			StepUntilAPersonIsAwaited();
			OpenSpot(select, 2);
			Tap(Field<UIButton>(ShownSpot(), "acceptButton"));
			StepUntilAPersonIsAwaited();
			Tap(Field<ExploreParty>(confirm, "partySlotFront").transform.Find("EditButton"));
			StepUntilAPersonIsAwaited();
			ExplorePartySelect edit = Shown<ExplorePartySelect>(p => !(p is ExplorePartySelectConfirm));
			Tap(Field<GUI_TownB_UnitSimpleView[]>(Field<ExploreParty>(edit, "partySlotFront"), "unitViews")[0]);
			StepUntilAPersonIsAwaited();
			Assert.True(Contents.getContents<GUI_TownB_TroopsList>().gameObject.activeInHierarchy);
		}

		[Fact]
		public void TheTutorialsLastPageRefusedByTheServerLeavesTheExplorationsTappable()
		{
			// A player new to the explorations, offered no spot yet: the screen's tutorial page, then the party select's,
			// whose cancel saves the party.
			m_Server.World.ExploreSpots = 0;
			GameServer.PlayerData me = NewPlayer();
			me.ExploreParties[1] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, -1, -1, -1, -1 };
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.explore]);
			StepUntilAPersonIsAwaited();
			Transform ok = SingletonMonoBehaviour<Explore>.Instance.GetComponentInChildren<ExploreTutorial>(true).transform.Find("AcceptButton");
			Tap(ok);
			StepUntilAPersonIsAwaited();
			Tap(ok);
			StepUntilAPersonIsAwaited();
			Tap(Field<UIButton>(Shown<ExplorePartySelect>(p => !(p is ExplorePartySelectConfirm)), "cancelButton"));
			StepUntilAPersonIsAwaited();

			// The spot page's OK: the server, the tutorial done meanwhile on another device, refuses it; past its error the
			// screen takes taps again.
			me.ExploreTutorialStatus = 1;
			Tap(ok);
			StepUntilAPersonIsAwaited();
			Assert.Equal(230805, SingletonBase<GUI_ErrorDialogT>.Instance.errorCode);
			Tap(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.OkButton);
			StepUntilAPersonIsAwaited();
			Assert.True(GUI_UserActionEventSetting.IsUseAction(null));
		}

		/// <summary>A player past the explorations' tutorial, with a troop in his first exploration party, on the select screen
		/// that the home's explore button opens.</summary>
		private ExploreSelect ExplorationsOfAPlayerWithAParty()
		{
			GameServer.PlayerData me = NewPlayer();
			me.ExploreTutorialStatus = 1;
			me.ExploreParties[1] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, -1, -1, -1, -1 };
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.explore]);
			StepUntilAPersonIsAwaited();
			return UnityEngine.Object.FindObjectOfType<ExploreSelect>();
		}

		[Fact]
		public void TheSupportAndEventExplorationsCategoriesAreShownAsSupportAndSecret()
		{
			ExploreSelect select = ExplorationsOfAPlayerWithAParty();
			ExploreCategoryButton[] buttons = Field<ExploreCategoryButton[]>(select, "exploreCategoryButtonList");
			// The server's three spots (one category a difficulty), a support exploration and a secret one of an event.
			var spots = ShareExploreDB.Instance.GetExploreInfo().exploreListAll.ToList();
			spots.Add(new ExploreListData(4, 1, 0, 0, EXPLORE_STATUS.NONE, DateTime.Now, DateTime.Now, false, false, 0, 1, "Predator", 1));
			var secret = new ExploreListData(5, 1, 0, 0, EXPLORE_STATUS.NONE, DateTime.Now, DateTime.Now, 0, false, DateTime.Now, DateTime.Now, "Secret", "", 0) { eventId = 1 };
			spots.Add(secret);
			ShareExploreDB.Instance.exploreList = new ExploreInfoData(true, true, true, spots);
			select.UpdateExploreCategoryList();
			Assert.Equal(new[] { "応援", "秘境" }, buttons.Skip(3).Take(2).Select(b => Field<UILabel>(b, "areaNameLabel").text));
			// With no event, the support category stays support.
			spots.Remove(secret);
			ShareExploreDB.Instance.exploreList = new ExploreInfoData(true, true, true, spots);
			select.UpdateExploreCategoryList();
			Assert.Equal("応援", Field<UILabel>(buttons[3], "areaNameLabel").text);
		}

		[Fact]
		public void TheSecretTutorialRefusedByTheServerLeavesTheExplorationsTappable()
		{
			ExploreSelect select = ExplorationsOfAPlayerWithAParty();
			// The server's three spots and a secret one of an event (at the master data's spot 1).
			var spots = ShareExploreDB.Instance.GetExploreInfo().exploreListAll.ToList();
			spots.Add(new ExploreListData(1, 1, 0, 0, EXPLORE_STATUS.NONE, DateTime.Now, DateTime.Now, 0, false, DateTime.Now, DateTime.Now, "Secret", "", 0) { eventId = 1 });
			ShareExploreDB.Instance.exploreList = new ExploreInfoData(true, true, true, spots);
			select.UpdateExploreCategoryList();

			// The secret category's tap shows its tutorial; the OK's done request is refused by the server, which holds the
			// tutorial done; past its error the screen takes taps again.
			Tap(Field<ExploreCategoryButton[]>(select, "exploreCategoryButtonList")[3].transform.Find("ExploreCategoryButton"));
			StepUntilAPersonIsAwaited();
			Tap(SingletonMonoBehaviour<Explore>.Instance.GetComponentInChildren<ExploreTutorial>(true).transform.Find("AcceptButton"));
			StepUntilAPersonIsAwaited();
			Assert.Equal(230805, SingletonBase<GUI_ErrorDialogT>.Instance.errorCode);
			Tap(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.OkButton);
			StepUntilAPersonIsAwaited();
			Assert.True(GUI_UserActionEventSetting.IsUseAction(null));
		}

		[Fact]
		public void ATutorialPageWhoseOkShowsTheNextPageClosesAndTheNextStaysShown()
		{
			ExplorationsOfAPlayerWithAParty();
			// No tap shows a page from a page's OK: the explore screen's own call shows the spot page, whose OK shows the
			// secret one.
			Explore explore = SingletonMonoBehaviour<Explore>.Instance;
			explore.ShowTutorial(EXPLORE_TUTORIAL.SPOT, () => explore.ShowTutorial(EXPLORE_TUTORIAL.SECRET));
			StepUntilAPersonIsAwaited();
			Tap(explore.tutorial.transform.Find("AcceptButton"));
			StepUntilAPersonIsAwaited();
			Assert.False(Field<Transform>(explore.tutorial, "_spotContent").gameObject.activeSelf);
			Assert.True(Field<Transform>(explore.tutorial, "_secretContent").gameObject.activeSelf);
		}

		[Fact]
		public void ATroopThatReachesTheTopLevelOnAnExplorationShowsAnEmptyGauge()
		{
			// A finished exploration of the first spot by a troop one level below the top, which gains two levels' exp.
			GameServer.PlayerData me = NewPlayer();
			me.ExploreTutorialStatus = 1;
			GameServer.TroopsData troop = AddTroops(me, Player.MasterData.FirstTroop, lvl: m_Server.World.TroopsMaxLvl - 1);
			me.ExploreParties[1] = new long[] { troop.UTroopsIdx, -1, -1, -1, -1 };
			me.Explores[m_Server.World.NextExploreIdx] = new GameServer.ExploreData { ExploreIdx = m_Server.World.NextExploreIdx++, ExploreId = 1, ExploreSpotId = 1, PartyNo = 1 };
			m_Server.World.WinTroopsExp = 2 * m_Server.World.TroopsExpPerLvl;
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.explore]);
			StepUntilAPersonIsAwaited();

			// Its row ends it: the result shows the troop's gauge empty.
			OpenSpot(UnityEngine.Object.FindObjectOfType<ExploreSelect>(), 0);
			Assert.Equal(0f, Field<UIProgressBar>(Result.instance.GetComponentInChildren<GUI_BattleB_TroopsExpSlot>(), "m_troopsExpProgressBarUI").value);
		}

		/// <summary>Shows the spots of the select screen's category (one a difficulty) and opens its one spot with a tap on
		/// the list's row, where the list's cover is touched; the party confirm that its accept button shows.</summary>
		private ExplorePartySelectConfirm OpenSpot(ExploreSelect select, int category)
		{
			Tap(Field<ExploreCategoryButton[]>(select, "exploreCategoryButtonList")[category].transform.Find("ExploreCategoryButton"));
			StepUntilAPersonIsAwaited();
			Tap(Field<kgRingScrollView>(select, "scrollView").Camouflage);
			StepUntilAPersonIsAwaited();
			return SingletonMonoBehaviour<Explore>.Instance.GetComponentInChildren<ExplorePartySelectConfirm>(true);
		}
	}
}
