using System.Collections.Generic;
using System.Reflection;
using SELDANOR;
using UnityEngine;
using Xunit;

/// <summary>
/// The start job as the program runs it (Player.Boot on the engine stand-in's loop, against the game-server stand-in):
/// from the boot scene to the title, where the game waits for a person; then that person's taps (agree, the title,
/// new game) carry a new device through the login chain, the download scene and on to the prologue's story, whose
/// lines that person taps through to the first battle.
/// </summary>
public sealed class StartTests : BootTest
{
	private readonly List<Share.QuestInformation> m_Quests = new List<Share.QuestInformation>(QuestParameterData.QuestInfos);
	private readonly List<Share.StageInformation> m_Stages = new List<Share.StageInformation>(QuestParameterData.StageInfos);

	public StartTests()
	{
		ForgetMasterData();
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
		QuestParameterData.QuestInfos.Clear();
		QuestParameterData.QuestInfos.AddRange(m_Quests);
		QuestParameterData.StageInfos.Clear();
		QuestParameterData.StageInfos.AddRange(m_Stages);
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

		// Then (the loading screen's loads count as activity) the download scene sets up the new game's data and
		// sends the new player to the prologue's story, which waits for a tap on its first line.
		StepUntilAPersonIsAwaited();
		Assert.Equal("Prologue", Application.loadedLevelName);
		Assert.True(SingletonMonoBehaviour<GUI_Novel_Properties>.Instance.gameObject.activeInHierarchy);
	}

	[Fact]
	public void TheProloguesTwoStoriesAreTappedThroughToTheFirstBattle()
	{
		NewGameToThePrologue();
		GUI_Novel_Properties novel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;

		// The story's background art is not here: a blank one, and the story plays on to its line. A tap on the
		// line ends the first story; the stage's story follows and waits for its own tap.
		Tap(novel, "blackImageTrigger");
		StepUntilAPersonIsAwaited();
		Assert.Equal("Prologue", Application.loadedLevelName);
		Assert.True(novel.gameObject.activeInHierarchy);

		// Its end sends the new player to the first quest's first stage (startBattle); the battle scene sets up that
		// stage (its wave, the party's generals), plays its opening and starts: the stage's time runs down while the
		// battle waits for the player to send troops.
		Tap(novel, "blackImageTrigger");
		StepUntilAPersonIsAwaited();
		Assert.Equal("BattleBase", Application.loadedLevelName);
		Assert.Equal(1, GameDataHolder.Instance.QuestNo);
		SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
		Assert.Single(battle.waveManagers);
		Assert.True(battle.bStart);
		Assert.Equal(SwipeBattle.GameStat.Battle, battle.GetGameStat());
		Assert.InRange(battle.GetTimeRemain(), 1f, (float)battle.TimeLimit - 1f);

		// Left alone, the time runs out and the battle is lost; taps on the screen pass the lost result on to
		// the offer to continue.
		for (int i = 0; i < 60 && battle.GetGameStat() != SwipeBattle.GameStat.GameOver; i++)
		{
			StepUntilAPersonIsAwaited();
		}
		Assert.Equal(SwipeBattle.GameStat.GameOver, battle.GetGameStat());
		foreach (SwipeBattle.GameStat next in new[] { SwipeBattle.GameStat.GameOverShowed, SwipeBattle.GameStat.QuestClear })
		{
			StandIn.PressMouseButton(0);
			StepUntilAPersonIsAwaited();
			Assert.Equal(next, battle.GetGameStat());
		}
		Assert.True(SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.isVisibleContinueWindow);
	}
}
