using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The PvP tutorial (the town tutorial's steps 9 to 11) as the program runs it: a returning player past the new-game
/// tutorial whose buildings stand at the level that opens PvP; one tap on the title takes him to the town, where the
/// versus lesson's lines, its start confirm and the touches it asks for (the home's versus button, the PvP screen's
/// search, the opponent's row) lead him to the confirm of the lesson's battle on the opponent; back in the town at step
/// 11 the defense lesson's touches lead to the tutorial's end, which the server holds.
/// </summary>
public sealed class PvpTutorialTests : Town.TownTest
{
	[Fact]
	public void TheVersusLessonLeadsByTapsToItsOpponentAndTheDefenseLessonEndsTheTutorial()
	{
		// The server holds the player as the new-game tutorial's end left him (his user made, its last checkpoint), his
		// barracks, plant and defense at level 10 and a party; another player with a party is there to be found.
		GameServer.PlayerData me = NewPlayer();
		me.TutorialStepNo = 802;
		me.BarracksLvl = me.PlantLvl = me.DefenseLvl = OpeningLevel;
		me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, AddTroops(me, Player.MasterData.FirstTroop + 1).UTroopsIdx, -1, -1, -1 };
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

		// The lesson's battle (the battle tutorial's 10) goes no further by taps yet (the battle scene holds no tutorial
		// enemy's walls): the device is put where the battle's end leaves it, at step 11, and starts again.
		StandIn.Reset();
		TelretiaStayProc.needSceneInit = false;
		PlayerPrefs.SetInt("TutorialStep", TownTutorial.ADVANCE_DEFENSE);
		TapTheTitle(new Player.Boot(m_Out));

		// The defense lesson's touches: the defense editor, the next wall, a wall's troop slot and the list's first troop,
		// the auto setting and the town button; its last lines tapped, the tutorial ends: the server holds the PvP
		// tutorial done, and the player is out of the tutorial.
		town = UnityEngine.Object.FindObjectOfType<TownTutorial>();
		Assert.Equal(TownTutorial.ADVANCE_DEFENSE, town.iAdvecnceStep);
		foreach (TownTutorial.TARGET_LIST target in new[] { TownTutorial.TARGET_LIST.EDIT_DEFENSE, TownTutorial.TARGET_LIST.NEXT_WALL_NAVI, TownTutorial.TARGET_LIST.TROOPS1_SLOT_IN_WALL,
			TownTutorial.TARGET_LIST.TROOPS_LIST_TOP, TownTutorial.TARGET_LIST.EDIT_DEFENSE_AUTOSETTING_BUTTON, TownTutorial.TARGET_LIST.TOWN_BUTTON })
		{
			TouchWhenTheTutorialAsks(town, target);
		}
		tutorial = SingletonMonoBehaviour<GUI_Tutorial_Properties>.Instance;
		for (int i = 0; i < 6 && tutorial.gameObject.activeInHierarchy; i++)
		{
			Tap(Field<BoxCollider>(tutorial, "m_boxCollider"));
			StepUntilAPersonIsAwaited();
		}
		Assert.Equal(1, me.PvpTutorialDone);
		Assert.Equal(802, me.TutorialStepNo);
		Assert.False(TelretiaStayProc.Singleton.IsPlayingTutorial);
	}

	/// <summary>The building level that opens PvP (CityMain.CheckTutorialMode).</summary>
	private const int OpeningLevel = 10;

	/// <summary>The boot, with the town table's facility levels up to the one that opens PvP; one tap on the title.</summary>
	private void TapTheTitle(Player.Boot boot)
	{
		boot.Load();
		Func<UnityEngine.Object> table = StandIn.ResourceBuilders[TownParameterData.RESOURCE_PATH];
		StandIn.ResourceBuilders[TownParameterData.RESOURCE_PATH] = () =>
		{
			TownParameterData town = (TownParameterData)table();
			town.barracksLevelInfos = Enumerable.Range(1, OpeningLevel).Select(level => new Share.BarracksLevelInformation(level, level - 1, 0, TimeSpan.FromMinutes(level - 1), level)).ToArray();
			town.plantLevelInfos = Enumerable.Range(1, OpeningLevel).Select(level => new Share.PlantLevelInformation(level, level - 1, 0, TimeSpan.FromMinutes(level - 1), level, 1 + level)).ToArray();
			town.defenseLevelInfos = Enumerable.Range(1, OpeningLevel).Select(level => new Share.DefenseLevelInformation(level, level - 1, 0, TimeSpan.FromMinutes(level - 1), level, 100 * level)).ToArray();
			return town;
		};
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
