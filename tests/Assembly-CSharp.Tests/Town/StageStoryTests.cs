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
			var helper = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = "Helper", Rank = 3 };
			helper.Troops.Add(new GameServer.TroopsData { UTroopsIdx = m_Server.World.NextUTroopsIdx++, TroopsNo = 2003, Lvl = 7 });
			helper.Parties[1] = new[] { helper.Troops[0].UTroopsIdx, 0L, 0L, 0L, 0L };
			m_Server.World.PlayersById[helper.PublicUserId] = helper;
			me.Friends.Add(helper.PublicUserId);
			Home home = EnterTown();

			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.quest]);
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_TownB_QuestButton>(q => q.questData != null));
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_TownB_StageButton>(b => b.stageIndex == 0));
			StepUntilAPersonIsAwaited();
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

		private static T Shown<T>(System.Func<T, bool> which) where T : Component
		{
			return System.Linq.Enumerable.FirstOrDefault(Object.FindObjectsOfType<T>(), c => c.gameObject.activeInHierarchy && which(c));
		}

		private static T Part<T>(object holder, string name)
		{
			return (T)holder.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(holder);
		}
	}
}
