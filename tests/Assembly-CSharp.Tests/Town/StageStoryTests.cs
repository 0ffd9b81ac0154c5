using System.Reflection;
using Gui;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// A stage's story in the town, from the Player's master data (each stage's row in QuestParameterData): the sortie
	/// confirm's start plays the stage's story, and its skip button ends it and sends the town on to the stage's battle.
	/// </summary>
	public sealed class StageStoryTests : TownTest
	{
		private readonly QuestParameterData.MessegeTimingParam[] m_Stories = QuestParameterData.MessegeTimingParams.ToArray();

		public override void Dispose()
		{
			QuestParameterData.MessegeTimingParams.Clear();
			QuestParameterData.MessegeTimingParams.AddRange(m_Stories);
			base.Dispose();
		}

		[Fact]
		public void TheSortiesStartPlaysTheStagesStoryWhoseSkipGoesOnToTheBattle()
		{
			NewPlayer();
			EnterTown();

			// The sortie confirm's start button (the world map's taps reach the helper list, whose row's select part
			// calls nothing in the blank prefab, so the sortie confirm is not reached by taps).
			SingletonBase<GUI_TownB_Proxy>.Instance.notifyQuestStart();
			StepUntilAPersonIsAwaited();
			GUI_Novel_Properties novel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
			Assert.True(novel.gameObject.activeInHierarchy);
			Assert.Equal("The first battle.", Field<UILabel>(novel, "messageLabel").text);

			Tap(Field<UIButton>(novel, "skipButton"));
			TelretiaStayProc stay = SingletonMonoBehaviour<TelretiaStayProc>.Instance;
			string why = m_Boot.Step(Player.Boot.DefaultFrames, () => stay.sceneType == TelretiaStayProc.SceneType.Battle);
			Assert.StartsWith("the awaited state was reached", why);
			Assert.Null(Object.FindObjectOfType<ScenarioScene>());
		}

		private static T Field<T>(GUI_Novel_Properties novel, string name)
		{
			return (T)typeof(GUI_Novel_Properties).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(novel);
		}
	}
}
