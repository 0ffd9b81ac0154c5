using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The PvP tutorial (the town tutorial's steps 9 to 11) as the program runs it: a returning player past the new-game
/// tutorial whose buildings stand at the level that opens PvP; one tap on the title takes him to the town, where the
/// versus lesson's lines, its start confirm and the touches it asks for (the home's versus button, the PvP screen's
/// search, the opponent's row) lead him to the lesson's battle, the battle tutorial's 10, won by swipes as its events'
/// lines are tapped; its end's taps take him back to the town at step 11, where the defense lesson's touches lead to the
/// tutorial's end, which the server holds; the next start logs him in to the town out of the tutorial.
/// </summary>
public sealed class PvpTutorialTests : Town.TownTest
{
	[Fact]
	public void TheVersusLessonsBattleIsWonBySwipesAndTheDefenseLessonEndsTheTutorialInOneRun()
	{
		// The server holds the player as the new-game tutorial's end left him (his user made, its last checkpoint, the
		// first guardian it made), his barracks, plant and defense at level 10 and a party of two troops grown to level 20;
		// another player with a party is there to be found.
		GameServer.PlayerData me = NewPlayer();
		me.TutorialStepNo = 802;
		GameServer.GuardianData guardian = m_Server.World.InitGuardian(me);
		me.BarracksLvl = me.PlantLvl = me.DefenseLvl = OpeningLevel;
		me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, Player.MasterData.FirstTroop, lvl: 20).UTroopsIdx, AddTroops(me, Player.MasterData.FirstTroop + 1, lvl: 20).UTroopsIdx, -1, -1, -1 };
		GameServer.PlayerData rival = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = "Borin", Rank = 4 };
		rival.Parties[rival.MainPartyNo] = new long[] { AddTroops(rival, Player.MasterData.FirstTroop + 2).UTroopsIdx, -1, -1, -1, -1 };
		m_Server.World.PlayersById[rival.PublicUserId] = rival;
		PlayerPrefs.SetInt("TutorialStep", TownTutorial.ADVANCE_PVP);

		// One tap on the title: the town starts the versus lesson; its first lines tapped, its start confirm's accept.
		TapTheTitle(m_Boot);
		TownTutorial town = UnityEngine.Object.FindObjectOfType<TownTutorial>();
		Assert.Equal(TownTutorial.ADVANCE_PVP, town.iAdvecnceStep);
		GUI_Tutorial_Properties tutorial = SingletonMonoBehaviour<GUI_Tutorial_Properties>.Instance;
		Component confirmStart = Field<Component>(tutorial, "m_confirmStartWindow");
		for (int i = 0; i < 12 && !confirmStart.gameObject.activeInHierarchy; i++)
		{
			Tap(Field<BoxCollider>(tutorial, "m_boxCollider"));
			StepUntilAPersonIsAwaited();
		}
		Tap(confirmStart.transform.Find("Accept"));
		StepUntilAPersonIsAwaited();

		// The home's versus button, the PvP screen's search (sent: a VS medal spent) and the opponent's row, each touched
		// where the lesson asks: the confirm shows the opponent, and the lesson asks for the battle's start.
		int medals = me.VsMedal;
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.VERSUS_MENU);
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.SEARCH_BUTTON);
		Assert.Equal(medals - 1, me.VsMedal);
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.MEMBER_LIST_TOP);
		TapTheTutorialsLinesUntilItAsks(town, TownTutorial.TARGET_LIST.VS_START_BUTTON);
		Assert.Equal(rival.UserName, Field<UILabel>(Field<object>(Shown<Gui.ConfirmPvp>(c => true), "opponent"), "labelName").text);

		// The confirm's start: the lesson's battle, the battle tutorial's 10, on the tutorial's enemy. Its events' lines
		// tapped (the tactics bought with its first) and swipes up the field break its three walls: the battle is won.
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.VS_START_BUTTON);
		SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
		Assert.Equal(10, battle.tutorialBS.tutorialID);
		for (int i = 0; i < 12 && battle.GetRampartList().Count > 0; i++)
		{
			for (int line = 0; line < 30 && battle.GetGameStat() == SwipeBattle.GameStat.TutorialExplain; line++)
			{
				Tap(Field<BoxCollider>(SingletonMonoBehaviour<GUI_Tutorial_Properties>.Instance, "m_boxCollider"));
				StepUntilAPersonIsAwaited();
			}
			HoldAndSwipeUpTheField(20);
			m_Boot.Step(Player.Boot.DefaultFrames, () => battle.GetGameStat() == SwipeBattle.GameStat.TutorialExplain || battle.GetRampartList().Count == 0);
		}
		Assert.Empty(battle.GetRampartList());
		Assert.True(GameDataHolder.Instance.enableTacticsPowerUp);

		// Its end is taken by the server (the win and its points, the lesson's search closed), and the result shows the
		// gold the server gave.
		for (int i = 0; i < 6 && battle.GetGameStat() != SwipeBattle.GameStat.QuestClear; i++)
		{
			StandIn.PressMouseButton(0);
			StepUntilAPersonIsAwaited();
		}
		Assert.Equal(new[] { 1, m_Server.World.PvpWinPoint }, new[] { me.PvpWin, me.PvpPoint });
		Assert.Null(me.Pvp);
		Assert.Equal(m_Server.World.PvpWinGold.ToString("#,###0"), Field<UILabel>(Shown<Gui.ResultGold>(g => true), "_There").text);

		// Taps carry the battle's end on to the town, at step 11: the defense lesson.
		TapTheResultToTheTown(10);
		Assert.Equal(TownTutorial.ADVANCE_DEFENSE, TelretiaStayProc.Singleton.TutorialStep);

		// The defense lesson's touches: the defense editor, whose guardian slot the lesson shows holding the first
		// guardian; the next wall, a wall's troop slot and the list's first troop, the auto setting and the town button,
		// whose save the server takes: the guardian on the first wall, the troops on the next. Its last lines tapped, the
		// tutorial ends: the server holds the PvP tutorial done, the guardian still on its wall, and the player is out of
		// the tutorial.
		town = UnityEngine.Object.FindObjectOfType<TownTutorial>();
		Assert.Equal(TownTutorial.ADVANCE_DEFENSE, town.iAdvecnceStep);
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.EDIT_DEFENSE);
		TapTheTutorialsLinesUntilItAsks(town, TownTutorial.TARGET_LIST.NEXT_WALL_NAVI);
		Share.GuardianData slot = (Share.GuardianData)Shown<GUI_TownB_GuardianSimpleView>(v => v.GetComponentInParent<GUI_TownB_EditDefenseProperties>() != null).userdata;
		Assert.Equal(guardian.UGuardianIdx, TelretiaOnlineProc.GetuIdx(slot.Uid, TelretiaOnlineProc.uIdxType.GUARDIAN));
		foreach (TownTutorial.TARGET_LIST target in new[] { TownTutorial.TARGET_LIST.NEXT_WALL_NAVI, TownTutorial.TARGET_LIST.TROOPS1_SLOT_IN_WALL,
			TownTutorial.TARGET_LIST.TROOPS_LIST_TOP, TownTutorial.TARGET_LIST.EDIT_DEFENSE_AUTOSETTING_BUTTON, TownTutorial.TARGET_LIST.TOWN_BUTTON })
		{
			TouchWhenTheTutorialAsks(town, target);
		}
		Assert.Equal(new long[] { guardian.UGuardianIdx, 0, 0, 0, 0 }, me.DefenseWalls[0].Idx);
		Assert.Equal(2, me.DefenseWalls[1].Type);
		tutorial = SingletonMonoBehaviour<GUI_Tutorial_Properties>.Instance;
		for (int i = 0; i < 6 && tutorial.gameObject.activeInHierarchy; i++)
		{
			Tap(Field<BoxCollider>(tutorial, "m_boxCollider"));
			StepUntilAPersonIsAwaited();
		}
		Assert.Equal(1, me.PvpTutorialDone);
		Assert.Equal(guardian.UGuardianIdx, me.DefenseWalls[0].Idx[0]);
		Assert.Equal(guardian.UGuardianIdx, TelretiaOnlineProc.GetuIdx(ShareDefenseDB.Instance.GetDefenseInfo().GetGuardianUid(), TelretiaOnlineProc.uIdxType.GUARDIAN));
		Assert.Equal(802, me.TutorialStepNo);
		Assert.False(TelretiaStayProc.Singleton.IsPlayingTutorial);

		// The next start on the device (the program's tutorial state afresh): one tap on the title logs him in to the
		// town, out of the tutorial.
		StandIn.Reset();
		TelretiaStayProc.needSceneInit = false;
		ShareTutorial.RemoveInstance();
		TapTheTitle(new Player.Boot(m_Out));
		Assert.False(TelretiaStayProc.Singleton.IsPlayingTutorial);
		Assert.Null(UnityEngine.Object.FindObjectOfType<TownTutorial>());
	}

	public override void Dispose()
	{
		ShareTutorial.RemoveInstance();
		base.Dispose();
	}

	/// <summary>The building level that opens PvP (CityMain.CheckTutorialMode).</summary>
	private const int OpeningLevel = 10;

	/// <summary>The boot, the caution passed, one tap on the title: the town.</summary>
	private void TapTheTitle(Player.Boot boot)
	{
		boot.Load();
		Gui.Title title = null;
		for (int i = 0; i < 4 && (title == null || !title.title.gameObject.activeInHierarchy); i++)
		{
			StepUntilAPersonIsAwaited();
			title = SingletonMonoBehaviour<Gui.Title>.instance;
		}
		Tap(title.title);
		StepUntilAPersonIsAwaited();
		Assert.Equal("City_RS", Application.loadedLevelName);
	}

	/// <summary>Taps the tutorial's lines (its screen-wide collider) until it waits for a touch on the target.</summary>
	private void TapTheTutorialsLinesUntilItAsks(TownTutorial town, TownTutorial.TARGET_LIST target)
	{
		GUI_Tutorial_Properties tutorial = SingletonMonoBehaviour<GUI_Tutorial_Properties>.Instance;
		for (int i = 0; i < 30 && !(town.isAutoTapNext && town.currentTap != null && town.currentTap.TapTarget == target); i++)
		{
			Tap(Field<BoxCollider>(tutorial, "m_boxCollider"));
			StepUntilAPersonIsAwaited();
		}
		Assert.True(town.isAutoTapNext);
		Assert.Equal(target, town.currentTap.TapTarget);
	}

	/// <summary>Taps the tutorial's lines until it asks for the target, then touches the target where the UI camera
	/// shows it (pressed and let go).</summary>
	private void TouchWhenTheTutorialAsks(TownTutorial town, TownTutorial.TARGET_LIST target)
	{
		TapTheTutorialsLinesUntilItAsks(town, target);
		GameObject part = town.currentTap.Obj ?? UnityEngine.Object.FindObjectOfType<CityMain>().GetTutorialIconPositionObject(target, true);
		StandIn.MoveMouse(Gui.Root.Instance.cameraForUi.GetComponent<Camera>().WorldToScreenPoint(part.transform.position));
		StandIn.PressMouseButton(0);
		StepUntilAPersonIsAwaited();
	}
}
