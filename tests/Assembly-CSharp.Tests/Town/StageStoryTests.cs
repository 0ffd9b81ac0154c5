using System.Reflection;
using Gui;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// A stage's story in the town, from the Player's master data (each stage's row in QuestParameterData): the home's
	/// quest button, the world map's quest and stage, a helper row's select and the sortie confirm's start play the
	/// stage's story before its battle, and its skip button ends it and sends the town on to the battle.
	/// </summary>
	public sealed class StageStoryTests : TownTest
	{
		[Fact]
		public void TheSortiesStartPlaysTheStagesStoryWhoseSkipGoesOnToTheBattle()
		{
			GameServer.PlayerData me = NewPlayer();
			AddHelper(me, "Helper");
			Home home = EnterTown();

			TapToTheFirstStage(home);
			Tap(Part<UISprite>(Shown<GUI_TownB_HelperInfo>(h => h.HumanNumber == 0), "m_SelectButton"));
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_TownB_SortieConfirm>(c => true).buttonSortie);
			StepUntilAPersonIsAwaited();

			GUI_Novel_Properties novel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
			Assert.True(novel.gameObject.activeInHierarchy);
			Assert.Equal("The first battle.", Part<UILabel>(novel, "messageLabel").text);
			Assert.Null(me.Battle);
			Tap(Part<UIButton>(novel, "skipButton"));
			string why = m_Boot.Step(Player.Boot.DefaultFrames, () => me.Battle != null);
			Assert.StartsWith("the awaited state was reached", why);
			Assert.Null(Object.FindObjectOfType<ScenarioScene>());
			Assert.Equal(TelretiaStayProc.SceneType.Battle, SingletonMonoBehaviour<TelretiaStayProc>.Instance.sceneType);
		}

		private static T Part<T>(object holder, string name)
		{
			return (T)holder.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(holder);
		}
	}
}
