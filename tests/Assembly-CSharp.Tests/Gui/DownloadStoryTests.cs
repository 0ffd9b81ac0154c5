using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The download scene's two stories: a returning player whose device stopped at tutorial step 8 (the town's tutorial
/// battle sends the game to the download at step 8) taps the title; the download plays its first story, asks to
/// download, asks his birthplace and his living place, plays its second story and has the server make his user.
/// </summary>
public sealed class DownloadStoryTests : Town.TownTest
{
	[Fact]
	public void AtStepEightTheDownloadPlaysItsStoriesAroundThePlaceQuestionsAndMakesTheUserAndGoesOnToTheTown()
	{
		// The server holds him as the title's gacha left him: no places, his user not made yet.
		GameServer.PlayerData me = NewPlayer();
		me.IsMakeUserInit = 0;
		me.HomeTownAreaNo = 0;
		me.LivingAreaNo = 0;
		PlayerPrefs.SetInt("TutorialStep", 8);
		m_Boot.Load();
		StepUntilAPersonIsAwaited();
		Gui.Title title = SingletonMonoBehaviour<Gui.Title>.instance;
		for (int i = 0; i < 3 && !title.title.gameObject.activeInHierarchy; i++)
		{
			StepUntilAPersonIsAwaited();
		}
		Tap(title.title);
		StepUntilAPersonIsAwaited();

		// The first story: a tap on its picture passes its line and one more ends it.
		Assert.Equal("DataDownload", Application.loadedLevelName);
		GUI_Novel_Properties novel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
		Assert.True(novel.gameObject.activeInHierarchy);
		Assert.Equal("The download begins.", Part<UILabel>(novel, "messageLabel").text);
		for (int i = 0; i < 4 && Object.FindObjectOfType<ScenarioScene>() != null; i++)
		{
			Tap(Part<UIEventTrigger>(novel, "blackImageTrigger"));
			StepUntilAPersonIsAwaited();
		}
		Assert.Null(Object.FindObjectOfType<ScenarioScene>());

		// The download's confirm, then the birthplace and the living place, each picked on its ring and accepted.
		GUI_Tutorial_Properties tutorial = SingletonMonoBehaviour<GUI_Tutorial_Properties>.Instance;
		Tap(Part<GUI_Tutorial_ReplyWindow>(tutorial, "m_confirmDownloadWindow").transform.FindChild("Accept"));
		StepUntilAPersonIsAwaited();
		foreach (string[] place in new[] { new[] { "m_birthplaceWindow", "東京都" }, new[] { "m_currentplaceWindow", "大阪府" } })
		{
			GUI_Tutorial_SelectPlaceWindow window = Part<GUI_Tutorial_SelectPlaceWindow>(tutorial, place[0]);
			GUI_TownB_AreaSelection picker = Part<GUI_TownB_AreaSelection>(window, "m_selection");
			Tap(Part<UIButton>(picker, "m_ToggleButton"));
			StepUntilAPersonIsAwaited();
			Tap(System.Array.Find(picker.GetComponentsInChildren<GUI_TownB_AreaItem>(), x => x.gameObject.activeInHierarchy && x.titleLabel.text == place[1]));
			StepUntilAPersonIsAwaited();
			Tap(window.transform.FindChild("Accept"));
			StepUntilAPersonIsAwaited();
		}
		Assert.Equal(13, me.HomeTownAreaNo);
		Assert.Equal(27, me.LivingAreaNo);

		// The second story; its skip ends it, the user is made on the server and the game goes on to the town.
		Assert.True(novel.gameObject.activeInHierarchy);
		Assert.Equal("The places are set.", Part<UILabel>(novel, "messageLabel").text);
		Assert.Equal(0, me.IsMakeUserInit);
		Tap(Part<UIButton>(novel, "skipButton"));
		StepUntilAPersonIsAwaited();
		Assert.Null(Object.FindObjectOfType<ScenarioScene>());
		Assert.Equal(1, me.IsMakeUserInit);
		Assert.Equal(9, PlayerPrefs.GetInt("TutorialStep"));
		Assert.Equal("City_RS", Application.loadedLevelName);
	}

	private static T Part<T>(object holder, string name)
	{
		return (T)holder.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(holder);
	}
}
