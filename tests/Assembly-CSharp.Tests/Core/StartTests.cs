using System.Collections.Generic;
using System.Reflection;
using SELDANOR;
using UnityEngine;
using Xunit;

/// <summary>
/// The start job as the program runs it (Player.Boot on the engine stand-in's loop, against the game-server stand-in):
/// from the boot scene to the title, where the game waits for a person; then that person's taps (agree, the title,
/// new game) carry a new device through the login chain, the download of the server's resource files and on to the
/// prologue's story, whose lines that person taps through to the first battle, the tutorial's battle 2, won by a
/// swipe, on to the town's tutorial, where the player is named; a second start goes on with that tutorial by one tap
/// on the title, through its gacha, party and quest to its battle 4, won, and on through its lesson 5's combine to
/// the next quest's sortie, whose stage is the tutorial's battle 6, a boss battle, won by swipes as its events ask,
/// on to the town's lesson 7, the plant and the weapons, touched where it asks, whose end takes the device on to the
/// second download, which takes the home town and living area and makes the user, the tutorial's end; the next start
/// logs him in to the town. And a returning player's one tap on the title, which logs him in to the town.
/// </summary>
public sealed class StartTests : BootTest
{
	private readonly List<Share.QuestInformation> m_Quests = new List<Share.QuestInformation>(QuestParameterData.QuestInfos);
	private readonly List<Share.StageInformation> m_Stages = new List<Share.StageInformation>(QuestParameterData.StageInfos);
	private readonly int m_ContinueJewelCost = TelretiaOnlineProc.ContinueJewelCost;

	public StartTests()
	{
		ForgetMasterData();
		// the device's program starts afresh: the local indexes it gave the server's troops, items... (TelretiaOnlineProc)
		foreach (string table in new[] { "troopsTable", "guardianTable", "itemTable", "messageTable" })
		{
			((System.Collections.IDictionary)typeof(TelretiaOnlineProc).GetField(table, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		}
		typeof(TelretiaOnlineProc).GetField("tableRefIndex", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
	}

	// The master data that earlier tests loaded or set (ServerTest forgets the rest): the run loads the Player's own.
	private static void ForgetMasterData()
	{
		typeof(GameDataHolder).GetField("__GDH", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		ShareQuestDB.RemoveInstance();
		StoryTextData.DampScenarioText(1);
		StoryTextData.DampStageText(1);
	}

	public override void Dispose()
	{
		ShareTutorial.RemoveInstance();
		QuestParameterData.QuestInfos.Clear();
		QuestParameterData.QuestInfos.AddRange(m_Quests);
		QuestParameterData.StageInfos.Clear();
		QuestParameterData.StageInfos.AddRange(m_Stages);
		TelretiaOnlineProc.ContinueJewelCost = m_ContinueJewelCost;
		ForgetMasterData();
		base.Dispose();
	}

	/// <summary>A tap on the button in the screen's serialized field (or on the screen itself), as NGUI's camera sends it.</summary>
	private static void Tap(Component screen, string button)
	{
		GameObject go = button == null ? screen.gameObject
			: ((Component)screen.GetType().GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen)).gameObject;
		Assert.True(go.activeInHierarchy);
		go.SendMessage("OnClick");
	}

	/// <summary>Agree, the title, new game: the new device's login chain and download, on to the prologue's first line.</summary>
	private Gui.Title NewGameToThePrologue()
	{
		m_Boot.Load();
		StepUntilAPersonIsAwaited();
		Gui.Title title = SingletonMonoBehaviour<Gui.Title>.instance;
		Tap(title.confirmAgree, "_btAgree");
		StepUntilAPersonIsAwaited();
		Tap(title.title, null);
		StepUntilAPersonIsAwaited();
		Tap(title.selectPlay, "_btNewGame");
		StepUntilAPersonIsAwaited();
		Assert.Equal("Prologue", Application.loadedLevelName);
		return title;
	}

	[Fact]
	public void BootReachesTheTitleAndWaitsForTheTermsToBeAgreed()
	{
		m_Boot.Load();
		StepUntilAPersonIsAwaited();

		Assert.Equal("Title", Application.loadedLevelName);
		Gui.Title title = SingletonMonoBehaviour<Gui.Title>.instance;
		Assert.True(title.confirmAgree.gameObject.activeInHierarchy);
		Assert.False(title.signature.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TapsCarryANewDeviceThroughTheLoginChain()
	{
		m_Boot.Load();
		StepUntilAPersonIsAwaited();
		Gui.Title title = SingletonMonoBehaviour<Gui.Title>.instance;

		// Agreeing is kept; the caution notice passes on its own to the title screen.
		Tap(title.confirmAgree, "_btAgree");
		StepUntilAPersonIsAwaited();
		Assert.Equal(1, PlayerPrefs.GetInt("Terms"));
		Assert.True(title.title.gameObject.activeInHierarchy);

		// A device with no UUID is asked whether it starts a new game.
		Tap(title.title, null);
		StepUntilAPersonIsAwaited();
		Assert.True(title.selectPlay.gameObject.activeInHierarchy);

		// New game: the login chain makes the device's account and logs it in (getUUID, makeUserAcnt, getAccessToken).
		Tap(title.selectPlay, "_btNewGame");
		string why = m_Boot.Step(Player.Boot.DefaultFrames, () => Save.chkUUID() && User.isDone());
		Assert.True(m_Boot.FirstError == null, m_Out.ToString());
		Assert.StartsWith("the awaited state was reached", why);
		Assert.False(User.isError());
		Assert.True(m_Server.World.PlayersByUuid.ContainsKey(Save.getUUID()));

		// Then (the loading screen's loads count as activity) the download scene fetches the server's two resource
		// files into the data folder, counted as they come, sets up the new game's data and sends the new player to
		// the prologue's story, which waits for a tap on its first line.
		StepUntilAPersonIsAwaited();
		Assert.Equal(2, Resource.ResNowFileCount);
		Assert.Equal("notice\n", System.IO.File.ReadAllText(Common.DocumentsPath + "/data/notice.txt"));
		Assert.Equal("1\n", System.IO.File.ReadAllText(Common.DocumentsPath + "/data/version.txt"));
		Assert.Equal("Prologue", Application.loadedLevelName);
		Assert.True(SingletonMonoBehaviour<GUI_Novel_Properties>.Instance.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ANewPlayersTutorialIsPlayedByTapsAndSwipesFromTheStartThroughItsLessonsAndASecondStartGoesOnWhereItStopped()
	{
		// another player of the server, who can be the new player's helper
		GameServer.PlayerData helper = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = "Brann", Rank = 3 };
		helper.Troops.Add(new GameServer.TroopsData { UTroopsIdx = m_Server.World.NextUTroopsIdx++, TroopsNo = 2003, Lvl = 7 });
		m_Server.World.PlayersById[helper.PublicUserId] = helper;
		NewGameToThePrologue();
		GUI_Novel_Properties novel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
		GameServer.PlayerData me = m_Server.World.PlayersByUuid[Save.getUUID()];
		int stamina = me.Stamina;

		// The story's background art is not here: a blank one, and the story plays on to its line. A tap on the
		// line ends the first story; the stage's story follows and waits for its own tap.
		Tap(novel, "blackImageTrigger");
		StepUntilAPersonIsAwaited();
		Assert.Equal("Prologue", Application.loadedLevelName);
		Assert.True(novel.gameObject.activeInHierarchy);

		// Its end sends the new player to the first quest's first stage: the scene change starts the battle on the
		// server (once: the stamina is taken once, the battle is under way, its continue price is known, the jewels are
		// the ones the game shows), and the battle scene sets up that stage as the tutorial's battle 2 and waits for the
		// player's first troops before its clock runs.
		Tap(novel, "blackImageTrigger");
		StepUntilAPersonIsAwaited();
		SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
		Assert.Equal("BattleBase", Application.loadedLevelName);
		Assert.Equal(1, GameDataHolder.Instance.QuestNo);
		Assert.Equal(stamina - m_Server.World.StageStamina, me.Stamina);
		Assert.NotNull(me.Battle);
		Assert.Equal(m_Server.World.ContinueJewel, TelretiaOnlineProc.ContinueJewelCost);
		Assert.Equal(me.Jewel, SharePlayerDB.Instance.GetPlayerData().Jewel);
		Assert.True(TelretiaStayProc.Singleton.IsPlayingTutorial);
		Assert.NotNull(battle.tutorial);
		Assert.Equal(2, battle.tutorialBS.tutorialID);
		Assert.True(battle.bStart);
		// The battle tutorial's first event holds the battle (its lines shown) as its start production ends.
		Assert.Equal(SwipeBattle.GameStat.TutorialExplain, battle.GetGameStat());

		// The stage's wave sends its soldier at the start: one of the teams the battle made ahead (its pool), the
		// soldier (the team's member) under the team's own object.
		SwipeTeam enemy = Assert.IsAssignableFrom<SwipeTeam>(Assert.Single(battle.GetUnitList(u => u.PlayerNumber == 1 && u.IsSoldier())));
		Assert.Equal("Managers", enemy.transform_.parent.parent.name);
		Assert.Same(enemy.transform_, enemy.transform.parent);
		Assert.Equal(100f, enemy.GetVitality());

		// The first stage is an invasion of one gate; the king stands behind the field with his full vitality.
		Assert.True(battle.IsInvasionBattle());
		SwipeRampart gate = Assert.Single(battle.GetRampartList());
		Assert.Equal(battle.GetKing().GetMaxVitality(), battle.GetKing().GetVitality());

		// Its lines tapped, the battle goes on.
		TapTheBattleTutorialsLines(battle);
		Assert.Equal(SwipeBattle.GameStat.Battle, battle.GetGameStat());
		Assert.Equal((float)battle.TimeLimit, battle.GetTimeRemain());

		// The sortie gauge holds the three troops' gauges (10 each) and is filled from the party's population
		// (100 a troop): what fills it is gone from the population.
		Assert.Equal(30f, battle.MaxSortie);
		Assert.Equal(30f, battle.nSortie);
		Assert.Equal(300, battle.human);
		Assert.Equal(270.0, battle.nPopulation, 3);

		// The person holds a finger on the field, then swipes toward the gate: teams are sent along the swipe, out
		// of the sortie gauge; they beat the wave's soldier and break the gate, and the battle is won. The win is sent
		// (endBattle: the server's battle is over, the stage cleared); taps carry it through its scenes and bonus
		// windows to the result, and a tap on the result goes on to the town, where the new player's tutorial begins
		// (its lesson 3: the first battle was the tutorial's battle 2).
		WinTheBattle(battle);
		Assert.True(gate.IsDead());
		Assert.Null(me.Battle);
		Assert.Contains(1001, me.ClearedStages);
		Assert.Equal(TownTutorial.ADVANCE_COMBINE, TelretiaStayProc.Singleton.TutorialStep);
		Assert.Equal("City_RS", Application.loadedLevelName);
		Assert.True(TelretiaStayProc.Singleton.IsPlayingTutorial);
		Assert.True(Object.FindObjectOfType<TownTutorial>().gameObject.activeInHierarchy);

		// The stage's clear story plays first; a tap on its line ends it and the tutorial's first line shows. A tap on
		// the line (the tutorial's screen-wide collider) ends it and the name window opens.
		Tap(SingletonMonoBehaviour<GUI_Novel_Properties>.Instance, "blackImageTrigger");
		StepUntilAPersonIsAwaited();
		GUI_Tutorial_Properties tutorial = SingletonMonoBehaviour<GUI_Tutorial_Properties>.Instance;
		Tap(tutorial, "m_boxCollider");
		StepUntilAPersonIsAwaited();
		GUI_Tutorial_UserNameInputWindow window = Field<GUI_Tutorial_UserNameInputWindow>(tutorial, "m_userNameInputWindow");
		Assert.True(window.gameObject.activeInHierarchy);
		Assert.Equal(string.Empty, me.UserName);

		// OK with no name typed sends nothing and shows the name window again.
		Field<UIInput>(window, "m_input").value = string.Empty;
		Tap(window.transform.Find("Accept"));
		StepUntilAPersonIsAwaited();
		Assert.True(window.gameObject.activeInHierarchy);
		Assert.Equal(string.Empty, me.UserName);

		// A name with a letter a name may not hold is refused by the client with its alert (nothing is sent); the
		// alert's OK shows the name window again.
		Field<UIInput>(window, "m_input").value = "Aldric!";
		Tap(window.transform.Find("Accept"));
		StepUntilAPersonIsAwaited();
		GUI_AlertMaintenance alert = Gui.SingletonBase<GUI_AlertMaintenance>.Instance;
		Assert.True(alert.gameObject.activeInHierarchy);
		Assert.Equal(string.Empty, me.UserName);
		Tap(Field<UIButton>(alert, "_okButton"));
		StepUntilAPersonIsAwaited();
		Assert.True(window.gameObject.activeInHierarchy);

		// The name typed and OK: the server holds it (setUserProfile), and the tutorial's lines go on, tap by tap, to
		// its first task, a touch on the home's gacha button: the server holds that step of the tutorial.
		Field<UIInput>(window, "m_input").value = "Aldric";
		Tap(window.transform.Find("Accept"));
		StepUntilAPersonIsAwaited();
		Assert.Equal("Aldric", me.UserName);
		Assert.False(window.gameObject.activeInHierarchy);
		for (int i = 0; i < 10 && Field<BoxCollider>(tutorial, "m_boxCollider").enabled; i++)
		{
			Tap(tutorial, "m_boxCollider");
			StepUntilAPersonIsAwaited();
		}
		Assert.Equal(301, me.TutorialStepNo);
		TownTutorial town = Object.FindObjectOfType<TownTutorial>();
		Assert.True(town.isAutoTapNext);
		Assert.Equal(TownTutorial.TARGET_LIST.GACHA_MENU, town.currentTap.TapTarget);
		// A second start on the same device: one tap on the title logs the player in to the town, where the tutorial
		// goes on from where it was, his name held (the name window is not shown again).
		StandIn.Reset();
		TelretiaStayProc.needSceneInit = false;
		TapTheTitle(new Player.Boot(m_Out));
		Assert.Equal("City_RS", Application.loadedLevelName);
		Assert.True(TelretiaStayProc.Singleton.IsPlayingTutorial);
		Assert.Equal("Aldric", GameDataHolder.Instance.userName);
		tutorial = SingletonMonoBehaviour<GUI_Tutorial_Properties>.Instance;
		town = Object.FindObjectOfType<TownTutorial>();
		Assert.True(town.IsShowTextWindow);
		Assert.False(Field<GUI_Tutorial_UserNameInputWindow>(tutorial, "m_userNameInputWindow").gameObject.activeInHierarchy);
		Assert.Equal("Aldric", me.UserName);
		int jewel = me.Jewel;

		// The home's gacha button, the single turn and the confirm's yes, each touched where the tutorial asks: the
		// turn is the tutorial's free one (no jewel spent on either side), its troop the server's tutorial troop.
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.GACHA_MENU);
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.SINGLE_GAHA_BUTTON);
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.GACHA_OK_BUTTON);
		GameServer.TroopsData drawn = Assert.Single(me.Troops);
		Assert.True(drawn.Tutorial);
		Assert.Equal(drawn.TroopsNo, me.GachaTroopsNo);
		Assert.Equal(jewel, me.Jewel);
		Assert.Equal(jewel, SharePlayerDB.Instance.GetPlayerData().Jewel);

		// The draw pulled by a swipe down its touch area; the new kind's reveal, its status and the result's accept
		// tapped; the tutorial then leaves the gacha by its back button (the server holds the next checkpoint).
		PullTheGachaDraw();
		Collider reveal = Field<Collider>(SingletonMonoBehaviour<GachaOpen>.Instance, "_clickCollider");
		m_Boot.Step(Player.Boot.DefaultFrames, () => reveal.enabled);
		Tap(reveal.gameObject);
		StepUntilAPersonIsAwaited();
		GUI_TownB_MainContentController contents = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;
		Assert.True(contents.getContents<GUI_TownB_TroopsStatus>().gameObject.activeInHierarchy);
		Tap(Field<BoxCollider>(contents.getContents<GUI_TownB_TroopsStatus>(), "_closeButton").gameObject);
		StepUntilAPersonIsAwaited();
		Tap(Field<UIButton>(contents.createAnimation.gachaResult, "acceptButton"));
		StepUntilAPersonIsAwaited();
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.BACK_BUTTON);
		Assert.Equal(302, me.TutorialStepNo);

		// The troops menu and its party button open the party editor, where the tutorial asks for the fourth sub's slot.
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.BARRACKS);
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.EDIT_PARTY_BUTTON);
		Assert.True(contents.getContents<GUI_TownB_EditParty>().gameObject.activeInHierarchy);

		// The fourth sub's slot and the troop the tutorial offers for it (the one the lesson took out of it), the town button;
		// the quest menu, the world map's quest, its stage and a helper's row (a player the server holds) lead to the sortie.
		// The troops list shows the gacha's commander, who leads the lesson's party.
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.SUB4_SLOT);
		TapTheTutorialsLinesUntilItAsks(town, TownTutorial.TARGET_LIST.DEFAULT_TROOPS4);
		Assert.Contains(Object.FindObjectsOfType<GUI_TownB_UnitSimpleView>(), v => v.userdata is Share.TroopsData t && t.TroopsNo == drawn.TroopsNo && v.GetComponentInParent<GUI_TownB_TroopsList>() != null);
		Assert.Equal(drawn.TroopsNo, ShareTroopsDB.Instance.GetTroopsDataByUid(ShareTroopsDB.Instance.GetPartyByIndex(0).LeaderTroopsUid).TroopsNo);
		Share.TroopsData fourth = ShareTroopsDB.Instance.GetTroopsDataByUid(town.currentTap.TargetValue);
		Assert.Equal(Player.MasterData.FirstTroop + 3, fourth.TroopsNo);
		Assert.DoesNotContain(fourth.UID, ShareTroopsDB.Instance.GetPartyByIndex(0).GetTroopsUids());
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.DEFAULT_TROOPS4);
		Assert.Equal(fourth.UID, ShareTroopsDB.Instance.GetPartyByIndex(0).GetTroopsUids()[4]);
		Assert.DoesNotContain(0, ShareTroopsDB.Instance.GetPartyByIndex(0).GetTroopsUids());
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.TOWN_BUTTON);
		// The save's answer is the client's first party: the server's troops in their slots, its empty slots (-1) empty.
		Assert.Equal(System.Array.ConvertAll(me.Parties[1], idx => idx > 0 && TelretiaOnlineProc.GetLocalIndex(idx, out int uid, TelretiaOnlineProc.uIdxType.TROOPS) ? uid : 0),
			ShareTroopsDB.Instance.GetPartyByIndex(0).GetTroopsUids());
		foreach (TownTutorial.TARGET_LIST target in new[] { TownTutorial.TARGET_LIST.QUEST_MENU, TownTutorial.TARGET_LIST.QUEST_LIST_TOP, TownTutorial.TARGET_LIST.STAGE_LIST_TOP, TownTutorial.TARGET_LIST.HELPER_LIST_TOP })
		{
			TouchWhenTheTutorialAsks(town, target);
		}
		TouchWhenTheTutorialAsks(town, TownTutorial.TARGET_LIST.SORTIE_MENU);
		Assert.Equal(304, me.TutorialStepNo);

		// The sortie's stage story tapped, the quest's battle is the tutorial's battle 4, its first event's lines shown as it
		// starts; its lines tapped and the battle won, the town goes on to the
		// lesson after it (5), its clear story first, then the lesson's first task, the barracks.
		Tap(SingletonMonoBehaviour<GUI_Novel_Properties>.Instance, "blackImageTrigger");
		StepUntilAPersonIsAwaited();
		battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
		Assert.Equal(4, battle.tutorialBS.tutorialID);
		Assert.Contains(Field<List<SwipeBattle.PlayerGeneralData>>(battle, "PlayerGeneralDataList"), g => g.i_troopsData != null && g.i_troopsData.TroopsNo == drawn.TroopsNo);
		Assert.Equal(SwipeBattle.GameStat.TutorialExplain, battle.GetGameStat());
		WinTheBattle(battle);
		town = TapTheClearStoryIntoTheLesson(TownTutorial.ADVANCE_BATTLE);

		// The lesson's tasks touched where it asks: the barracks, the combine menu and its power-up, the gacha's troop
		// to power up, the material button and the five troops the quest gave, the count's OK, the start and the
		// confirm's OK: the server combines them into the gacha's troop (synthTroops; the quest's troops, which the
		// client alone holds in the tutorial, as its materials, each sent as naming no server troop, not the helper's troop
		// the helper list gave a local id). The start shows the confirm (the materials hold rare
		// troops), whose OK the lesson asks for: one combine is sent, and taken.
		System.Collections.Concurrent.ConcurrentQueue<string> calls = new System.Collections.Concurrent.ConcurrentQueue<string>();
		m_Server.Log = calls.Enqueue;
		foreach (TownTutorial.TARGET_LIST target in new[] { TownTutorial.TARGET_LIST.BARRACKS, TownTutorial.TARGET_LIST.TROOPS_COMBLINE_MENU, TownTutorial.TARGET_LIST.TROOPS_COMBLINE_POWERUP_BUTTON,
			TownTutorial.TARGET_LIST.GACHA_GET_TROOPS, TownTutorial.TARGET_LIST.COMBLINE_TROOPS_SELECT_BUTTON, TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_1, TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_2,
			TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_3, TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_4, TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_5, TownTutorial.TARGET_LIST.COMBLINE_INFO_OK_BUTTON,
			TownTutorial.TARGET_LIST.START_COMBLINE_BUTTON, TownTutorial.TARGET_LIST.COMBLINE_CONFIRM_OK_BUTTON })
		{
			Assert.True(target != TownTutorial.TARGET_LIST.COMBLINE_CONFIRM_OK_BUTTON
				|| Gui.SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_ConfirmTroopsCombine>().kReinforcement.gameObject.activeInHierarchy);
			TouchWhenTheTutorialAsks(town, target);
		}
		Assert.Equal("GameServer: synthTroops -> result 0 errno 0", Assert.Single(calls, line => line.StartsWith("GameServer: synthTroops")));
		Assert.True(drawn.Lvl > 1);
		Assert.Single(me.Troops);

		// The combine's result (each level's banner, then its close) tapped away; the lesson goes on to the quest: the
		// town button, the quest menu, the world map's quest, its stage, a helper's row and the sortie.
		GUI_TownB_TroopsCombineResult result = Object.FindObjectOfType<GUI_TownB_TroopsCombineResult>();
		for (int i = 0; i < 12 && result.gameObject.activeInHierarchy; i++)
		{
			Tap(result.TouchEventTrigger);
			StepUntilAPersonIsAwaited();
		}
		Assert.False(result.gameObject.activeInHierarchy);
		foreach (TownTutorial.TARGET_LIST target in new[] { TownTutorial.TARGET_LIST.TOWN_BUTTON, TownTutorial.TARGET_LIST.QUEST_MENU, TownTutorial.TARGET_LIST.QUEST_LIST_TOP, TownTutorial.TARGET_LIST.STAGE_LIST_TOP, TownTutorial.TARGET_LIST.HELPER_LIST_TOP, TownTutorial.TARGET_LIST.SORTIE_MENU })
		{
			TouchWhenTheTutorialAsks(town, target);
		}
		Assert.Equal(502, me.TutorialStepNo);

		// The sortie's stage story tapped, the quest's third stage is the tutorial's battle 6, a boss battle, its first
		// event's lines shown as the boss appears.
		Tap(SingletonMonoBehaviour<GUI_Novel_Properties>.Instance, "blackImageTrigger");
		StepUntilAPersonIsAwaited();
		battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
		Assert.Equal(6, battle.tutorialBS.tutorialID);
		Assert.True(battle.IsBossBattle());
		Assert.NotNull(battle.GetBoss(1, true));
		Assert.Equal(SwipeBattle.GameStat.TutorialExplain, battle.GetGameStat());

		// Its events' lines tapped (the combo's, the stun's, the skills' with the SP info) and swipes up the field as it
		// asks: the boss falls once its four events have played.
		for (int i = 0; i < 10 && battle.GetBoss(1, true).GetVitality() > 0; i++)
		{
			TapTheBattleTutorialsLines(battle);
			HoldAndSwipeUpTheField(20);
			m_Boot.Step(Player.Boot.DefaultFrames, () => battle.GetGameStat() == SwipeBattle.GameStat.TutorialExplain);
		}
		Assert.Equal(0f, battle.GetBoss(1, true).GetVitality());

		// The boss, the last wave's, falls and the battle is won; taps carry its end on to the town, where the tutorial
		// goes on to its lesson 7 (the plant and the weapons): its clear story first, then the lesson's first task, the plant.
		TapTheWonBattlesEndToTheTown(battle);
		town = TapTheClearStoryIntoTheLesson(TownTutorial.ADVANCE_PRODUCT);

		// Each part of the lesson touched where it asks: the plant, its level-up menu and button, the level-up's skip and
		// the skip confirm's yes (the server levels the plant up), the plant's material button, the first crystal and the
		// product button, the product's skip and its yes, the finished product and the got items' OK (the server hands the
		// materials over), the sub menu's close; the barracks, its weapon menu, the production list, the first recipe and
		// its production button: the server makes the weapon.
		foreach (TownTutorial.TARGET_LIST target in new[] { TownTutorial.TARGET_LIST.PLANT, TownTutorial.TARGET_LIST.PLANT_LEVEL_UP_MENU, TownTutorial.TARGET_LIST.LEVEL_UP_WINDOW_LEVEL_UP_BUTTON,
			TownTutorial.TARGET_LIST.PLANT_LEVEL_UPPING_BUY_BUTTON, TownTutorial.TARGET_LIST.BUY_WINDOW_BUY_BUTTON, TownTutorial.TARGET_LIST.DISMANTLE_PRODUCT_MATERIALS_BUTTON,
			TownTutorial.TARGET_LIST.CRYSTAL_LIST_TOP, TownTutorial.TARGET_LIST.PRODUCT_MATERIALS_PRODUCT_BUTTON, TownTutorial.TARGET_LIST.DISMANTLING_BUY_BUTTON,
			TownTutorial.TARGET_LIST.BUY_WINDOW_BUY_BUTTON, TownTutorial.TARGET_LIST.DISMANTLE_COMPLETION_MENU, TownTutorial.TARGET_LIST.GET_ITEM_WINDOW_OK_BUTTON,
			TownTutorial.TARGET_LIST.FACTORY_SUB_MENU_CLOSE_BUTTON, TownTutorial.TARGET_LIST.BARRACKS, TownTutorial.TARGET_LIST.WEAPON_COMBLINE_MENU,
			TownTutorial.TARGET_LIST.WEAPON_COMBLINE_PRODUCTION_BUTTON, TownTutorial.TARGET_LIST.WEAPON_RECIPE_TOP, TownTutorial.TARGET_LIST.PRODUCT_WEAPON_PRODUCTION_BUTTON })
		{
			TouchWhenTheTutorialAsks(town, target);
		}
		Assert.Equal(2, me.PlantLvl);
		Assert.Empty(me.Products);
		Assert.NotEmpty(me.Weapons);
		Assert.Equal(701, me.TutorialStepNo);

		// A tap ends the weapon's showing; two backs, the equip menu, the gacha's troop, its weapon slot, the first weapon
		// and the equip button (the server equips it), the town button; the lesson's last lines tapped, its end takes the
		// device on to the second download.
		Tap(Object.FindObjectOfType<GUI_TownB_CreateAnimation>().weaponCreateAnimation.overlayButton, null);
		StepUntilAPersonIsAwaited();
		foreach (TownTutorial.TARGET_LIST target in new[] { TownTutorial.TARGET_LIST.BACK_BUTTON, TownTutorial.TARGET_LIST.BACK_BUTTON, TownTutorial.TARGET_LIST.WEAPON_COMBLINE_EQUIPMENT_BUTTON,
			TownTutorial.TARGET_LIST.GACHA_GET_TROOPS, TownTutorial.TARGET_LIST.EQUIPMENT_WEAPON_PANEL, TownTutorial.TARGET_LIST.WEAPON_LIST_TOP, TownTutorial.TARGET_LIST.EQUIPMENT_WEAPON_EQUIPMENT_BUTTON,
			TownTutorial.TARGET_LIST.TOWN_BUTTON })
		{
			TouchWhenTheTutorialAsks(town, target);
		}
		Assert.NotEqual(0, me.Troops.Find(t => t.Tutorial).WeaponNo);
		for (int i = 0; i < 12 && Application.loadedLevelName == "City_RS"; i++)
		{
			Tap(SingletonMonoBehaviour<GUI_Tutorial_Properties>.Instance, "m_boxCollider");
			StepUntilAPersonIsAwaited();
		}
		Assert.Equal(8, PlayerPrefs.GetInt("TutorialStep"));

		// The second download's story (a tap on its line) and its confirm (OK) fetch the resource files.
		Tap(SingletonMonoBehaviour<GUI_Novel_Properties>.Instance, "blackImageTrigger");
		StepUntilAPersonIsAwaited();
		Assert.Equal(801, me.TutorialStepNo);
		tutorial = SingletonMonoBehaviour<GUI_Tutorial_Properties>.Instance;
		Tap(Field<Component>(tutorial, "m_confirmDownloadWindow").transform.Find("Accept"));
		StepUntilAPersonIsAwaited();
		Assert.True(System.IO.File.Exists(Common.DocumentsPath + "/data/notice.txt"));

		// The home town, then the living area: the picker opened, an area tapped, OK; each is sent to the server.
		foreach (string areaWindow in new[] { "m_birthplaceWindow", "m_currentplaceWindow" })
		{
			GUI_TownB_AreaSelection selection = Field<GUI_TownB_AreaSelection>(Field<Component>(tutorial, areaWindow), "m_selection");
			Tap(Field<UIButton>(selection, "m_ToggleButton"));
			StepUntilAPersonIsAwaited();
			Tap(selection.GetComponentsInChildren<GUI_TownB_AreaItem>()[1]);
			StepUntilAPersonIsAwaited();
			Tap(Field<Component>(tutorial, areaWindow).transform.Find("Accept"));
			StepUntilAPersonIsAwaited();
		}
		Assert.Equal(5, me.HomeTownAreaNo);
		Assert.Equal(5, me.LivingAreaNo);

		// The story's last line tapped: the user is made (makeUserInit: the server hands out the first troops, the
		// party the lesson made, and the first guardian on a wall), the server holds the step, and the player is in the
		// town, the new-game tutorial over.
		Tap(SingletonMonoBehaviour<GUI_Novel_Properties>.Instance, "blackImageTrigger");
		StepUntilAPersonIsAwaited();
		Assert.Equal(1, me.IsMakeUserInit);
		Assert.Equal(802, me.TutorialStepNo);
		long[] party = me.Parties[1];
		Assert.Equal(me.Troops.Find(t => t.Tutorial).UTroopsIdx, party[0]);
		Assert.Equal(Player.MasterData.FirstTroop + 3, me.Troops.Find(t => t.UTroopsIdx == party[4]).TroopsNo);
		Assert.Equal(Assert.Single(me.Guardians).UGuardianIdx, TelretiaOnlineProc.GetuIdx(ShareDefenseDB.Instance.GetDefenseInfo().GetGuardianUid(), TelretiaOnlineProc.uIdxType.GUARDIAN));
		Assert.Equal("City_RS", Application.loadedLevelName);
		Assert.False(TelretiaStayProc.Singleton.IsPlayingTutorial);

		// The next start on the device: one tap on the title logs him in to the town.
		StandIn.Reset();
		TelretiaStayProc.needSceneInit = false;
		TapTheTitle(new Player.Boot(m_Out));
		Assert.Equal("City_RS", Application.loadedLevelName);
		Assert.False(TelretiaStayProc.Singleton.IsPlayingTutorial);
		Assert.Equal("Aldric", GameDataHolder.Instance.userName);
		Assert.Equal(Player.MasterData.FirstTroop + 3, ShareTroopsDB.Instance.GetTroopsDataByUid(ShareTroopsDB.Instance.GetPartyByIndex(0).GetTroopsUids()[4]).TroopsNo);
	}

	/// <summary>A held finger and a swipe up the field win the battle; taps carry its end on to the town.</summary>
	private void WinTheBattle(SwipeBattle battle)
	{
		TapTheBattleTutorialsLines(battle);
		HoldAndSwipeUpTheField(20);
		Assert.True(battle.nSortie < battle.MaxSortie);
		Assert.NotEmpty(battle.GetUnitList(u => u.PlayerNumber == 0 && u.IsSoldier()));
		for (int i = 0; i < 10 && (battle.GetGameStat() == SwipeBattle.GameStat.Battle || battle.GetGameStat() == SwipeBattle.GameStat.TutorialExplain); i++)
		{
			m_Boot.Step(Player.Boot.DefaultFrames, () => battle.GetGameStat() != SwipeBattle.GameStat.Battle);
			if (battle.GetGameStat() == SwipeBattle.GameStat.TutorialExplain)
			{
				TapTheBattleTutorialsLines(battle);
				if (battle.GetGameStat() == SwipeBattle.GameStat.Battle)
				{
					HoldAndSwipeUpTheField(20);
				}
			}
		}
		Assert.Empty(battle.GetUnitList(u => u.PlayerNumber == 1 && u.IsSoldier() && !u.IsDead()));
		TapTheWonBattlesEndToTheTown(battle);
	}

	/// <summary>Taps carry a won battle's end (its scenes, the bonus windows' OK if any, the result) on to the town.</summary>
	private void TapTheWonBattlesEndToTheTown(SwipeBattle battle)
	{
		StepUntilAPersonIsAwaited();
		Assert.Equal(SwipeBattle.GameStat.GameOver, battle.GetGameStat());
		StandIn.PressMouseButton(0);
		StepUntilAPersonIsAwaited();
		StandIn.PressMouseButton(0);
		StepUntilAPersonIsAwaited();
		// a boss battle gives no clear-time bonus; the quest's last one (the tutorial's boss) its quest clear bonus
		Assert.Equal(battle.IsBossBattle() ? SwipeBattle.GameStat.AllStageClearBonus : SwipeBattle.GameStat.ClearTimeBonus, battle.GetGameStat());
		GUI_BattleB_AlertWindow bonus = System.Array.Find(Object.FindObjectsOfType<GUI_BattleB_AlertWindow>(), a => a.gameObject.activeInHierarchy);
		Assert.NotNull(bonus);
		for (int i = 0; i < 4 && bonus != null; i++)
		{
			Tap(bonus, "OKButton");
			StepUntilAPersonIsAwaited();
			bonus = System.Array.Find(Object.FindObjectsOfType<GUI_BattleB_AlertWindow>(), a => a.gameObject.activeInHierarchy);
		}
		Assert.Equal(SwipeBattle.GameStat.QuestClear, battle.GetGameStat());
		for (int i = 0; i < 8 && Application.loadedLevelName == "BattleBase"; i++)
		{
			Tap(Gui.Result.instance.transform.Find("TapToNext"));
			StepUntilAPersonIsAwaited();
		}
		Assert.Equal("City_RS", Application.loadedLevelName);
	}

	/// <summary>Back in the town at the lesson's step, a tap on the clear story's line starts the lesson.</summary>
	private TownTutorial TapTheClearStoryIntoTheLesson(int lesson)
	{
		Assert.Equal(lesson, TelretiaStayProc.Singleton.TutorialStep);
		Tap(SingletonMonoBehaviour<GUI_Novel_Properties>.Instance, "blackImageTrigger");
		StepUntilAPersonIsAwaited();
		TownTutorial town = Object.FindObjectOfType<TownTutorial>();
		Assert.Equal(lesson, town.iAdvecnceStep);
		return town;
	}

	/// <summary>Taps the battle tutorial's lines (its screen-wide collider) while one of its events holds the battle.</summary>
	private void TapTheBattleTutorialsLines(SwipeBattle battle)
	{
		for (int i = 0; i < 40 && battle.GetGameStat() == SwipeBattle.GameStat.TutorialExplain; i++)
		{
			Tap(SingletonMonoBehaviour<GUI_Tutorial_Properties>.Instance, "m_boxCollider");
			StepUntilAPersonIsAwaited();
		}
		Assert.NotEqual(SwipeBattle.GameStat.TutorialExplain, battle.GetGameStat());
	}

	/// <summary>Taps the tutorial's lines (its screen-wide collider) until it waits for a touch on the target.</summary>
	private void TapTheTutorialsLinesUntilItAsks(TownTutorial town, TownTutorial.TARGET_LIST target)
	{
		GUI_Tutorial_Properties tutorial = SingletonMonoBehaviour<GUI_Tutorial_Properties>.Instance;
		for (int i = 0; i < 12 && !(town.isAutoTapNext && town.currentTap != null && town.currentTap.TapTarget == target); i++)
		{
			Tap(tutorial, "m_boxCollider");
			StepUntilAPersonIsAwaited();
		}
		Assert.True(town.isAutoTapNext);
		Assert.Equal(target, town.currentTap.TapTarget);
	}

	/// <summary>Taps the tutorial's lines until it asks for the target, then touches the target where the UI camera shows it.</summary>
	private void TouchWhenTheTutorialAsks(TownTutorial town, TownTutorial.TARGET_LIST target)
	{
		TapTheTutorialsLinesUntilItAsks(town, target);
		// A part the tutorial finds only when touched (a slot, a list's row) is where its own lookup finds it; a troop
		// it asks for by its uid, the troops list's row that shows it.
		GUI_TownB_UnitSimpleView row = System.Array.Find(Object.FindObjectsOfType<GUI_TownB_UnitSimpleView>(),
			v => town.currentTap.TargetValue != 0 && v.userdata is Share.TroopsData t && t.UID == town.currentTap.TargetValue && v.GetComponentInParent<GUI_TownB_TroopsList>() != null);
		Touch(town.currentTap.Obj ?? (row != null ? row.gameObject : Object.FindObjectOfType<CityMain>().GetTutorialIconPositionObject(target, true)));
		StepUntilAPersonIsAwaited();
	}

	/// <summary>A person's touch on the screen where the GUI root's UI camera shows the part (pressed and let go).</summary>
	private static void Touch(GameObject part)
	{
		StandIn.MoveMouse(Gui.Root.Instance.cameraForUi.GetComponent<Camera>().WorldToScreenPoint(part.transform.position));
		StandIn.PressMouseButton(0);
	}

	/// <summary>The boot, the caution passed, one tap on the title.</summary>
	private void TapTheTitle(Player.Boot boot)
	{
		boot.Load();
		Gui.Title title = null;
		for (int i = 0; i < 4 && (title == null || !title.title.gameObject.activeInHierarchy); i++)
		{
			Assert.StartsWith("the game waits for a person", boot.Step(Player.Boot.DefaultFrames));
			title = SingletonMonoBehaviour<Gui.Title>.instance;
		}
		Tap(title.title, null);
		Assert.StartsWith("the game waits for a person", boot.Step(Player.Boot.DefaultFrames));
		Assert.True(boot.FirstError == null, m_Out.ToString());
	}

	[Fact]
	public void AReturningPlayerIsLoggedInToTheTownByOneTapOnTheTitleOutOfTheTutorial()
	{
		// The device has agreed to the terms and holds its UUID; the server holds its made user.
		string uuid = System.Guid.NewGuid().ToString();
		m_Server.World.Uuids.Add(uuid);
		GameServer.PlayerData me = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, Uuid = uuid, UserName = "Aldric", HomeTownAreaNo = 1, LivingAreaNo = 1, GachaTroopsNo = Player.MasterData.FirstTroop, IsMakeUserInit = 1 };
		m_Server.World.PlayersByUuid[uuid] = me;
		m_Server.World.PlayersById[me.PublicUserId] = me;
		Save.setUUID(uuid);
		PlayerPrefs.SetInt("Terms", 1);

		// One tap on the title logs the player in; the new device lacks the resource files, so the download scene
		// fetches them and, the server's user being made, hands on to the town (not the new game's prologue),
		// where the new-game tutorial counts as over.
		TapTheTitle(m_Boot);
		Assert.Equal("City_RS", Application.loadedLevelName);
		Assert.True(System.IO.File.Exists(Common.DocumentsPath + "/data/notice.txt"));
		Assert.False(TelretiaStayProc.Singleton.IsPlayingTutorial);
	}
}
