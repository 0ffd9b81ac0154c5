using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BackObserverTests
{
	static BackObserver Setup()
	{
		StandIn.Reset();
		GUI_UserActionEventSetting.SetUseAction(true);
		// A player past the new-game tutorial.
		ShareTutorial.RemoveInstance();
		ShareTutorial.Instance.GetNewGameTutorialData().isCompleted = true;
		// The stay process adds the observer, as in the game; the observer asks it whether the
		// resume loading is showing.
		new GameObject("TelretiaStayProc").AddComponent<TelretiaStayProc>();
		return BackObserver.config;
	}

	static void PressBack()
	{
		StandIn.PressKey(KeyCode.Escape);
		StandIn.Frame();
	}

	[Fact]
	public void BackKeyRunsOnlyTheTopNotifierAndIsIgnoredForItsTimeAfterAPop()
	{
		BackObserver observer = Setup();
		List<string> ran = new List<string>();
		observer.Push(new BackNotifier(() => ran.Add("screen"), false, 0.5f));
		observer.Push(new BackNotifier(() => ran.Add("dialog"), false, 0.5f));

		PressBack();
		Assert.Equal(new[] { "dialog" }, ran);

		// The dialog closes: for its half second the back key does nothing.
		observer.Pop();
		PressBack();
		Assert.Equal(new[] { "dialog" }, ran);

		StandIn.Frames(40);
		PressBack();
		Assert.Equal(new[] { "dialog", "screen" }, ran);

		// A push lifts the protection at once.
		observer.Pop();
		observer.Push(new BackNotifier(() => ran.Add("next"), false, 0.5f));
		PressBack();
		Assert.Equal(new[] { "dialog", "screen", "next" }, ran);
	}

	[Fact]
	public void BackKeyIsIgnoredWhileInputIsOffOrTheLoadingScreenShows()
	{
		BackObserver observer = Setup();
		int ran = 0;
		observer.Push(new BackNotifier(() => ran++, false, 0.5f));

		GUI_UserActionEventSetting.SetUseAction(false);
		PressBack();
		Assert.Equal(0, ran);
		GUI_UserActionEventSetting.SetUseAction(true);

		// During the tutorial only a notifier made for the tutorial takes the back key.
		ShareTutorial.Instance.GetNewGameTutorialData().isCompleted = false;
		PressBack();
		Assert.Equal(0, ran);
		ShareTutorial.Instance.GetNewGameTutorialData().isCompleted = true;

		// The loading screen: showing while its panel is active.
		GameObject panel = new GameObject("panel");
		panel.AddComponent<UIPanel>();
		GameObject loadObject = new GameObject("Load");
		loadObject.SetActive(false);
		Gui.Load load = loadObject.AddComponent<Gui.Load>();
		typeof(Gui.Load).GetField("panel_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(load, panel.GetComponent<UIPanel>());
		loadObject.SetActive(true);
		PressBack();
		Assert.Equal(0, ran);

		panel.SetActive(false);
		PressBack();
		Assert.Equal(1, ran);
	}
}
