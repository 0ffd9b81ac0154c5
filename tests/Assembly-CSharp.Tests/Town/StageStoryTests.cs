using System.Reflection;
using Gui;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// A stage's stories in the town, from the Player's master data (each stage's row in QuestParameterData): the home's
	/// quest button, the world map's quest and stage, a helper row's select and the sortie confirm's start play the
	/// stage's story before its battle, whose skip sends the town on to the battle; back in the town after the stage's
	/// first win (the quest list's answer marks it cleared) its clear story plays, and its skip leaves the town to the person.
	/// </summary>
	public sealed class StageStoryTests : TownTest
	{
		[Fact]
		public void AStagesStoryPlaysBeforeItsBattleAndItsClearStoryBackInTheTownAfterItsFirstWin()
		{
			GameServer.PlayerData me = NewPlayer();
			me.Parties[me.MainPartyNo] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, AddTroops(me, Player.MasterData.FirstTroop + 1).UTroopsIdx, 0, 0, 0 };
			AddHelper(me, "Helper");
			TapToTheFirstStage(EnterTown());
			Tap(Field<UISprite>(Shown<GUI_TownB_HelperInfo>(h => h.HumanNumber == 0), "m_SelectButton"));
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_TownB_SortieConfirm>(c => true).buttonSortie);
			StepUntilAPersonIsAwaited();

			GUI_Novel_Properties novel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
			Assert.True(novel.gameObject.activeInHierarchy);
			Assert.Equal("The first battle.", Field<UILabel>(novel, "messageLabel").text);
			Assert.Null(me.Battle);
			Tap(Field<UIButton>(novel, "skipButton"));
			StepUntilAPersonIsAwaited();
			Assert.Null(Object.FindObjectOfType<ScenarioScene>());
			Assert.Equal("BattleBase", Application.loadedLevelName);

			// A finger held on the field and a swipe toward the gate win the stage; taps pass the win, its bonuses, the
			// result and the helper window back to the town.
			SwipeBattle battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
			HoldAndSwipeUpTheField(15);
			for (int i = 0; i < 10 && battle.GetGameStat() == SwipeBattle.GameStat.Battle; i++)
			{
				m_Boot.Step(Player.Boot.DefaultFrames, () => battle.GetGameStat() != SwipeBattle.GameStat.Battle);
			}
			StepUntilAPersonIsAwaited();
			Assert.Contains(1001, me.ClearedStages);
			for (int i = 0; i < 2; i++)
			{
				StandIn.PressMouseButton(0);
				StepUntilAPersonIsAwaited();
			}
			for (GUI_BattleB_AlertWindow alert; (alert = Shown<GUI_BattleB_AlertWindow>(w => true)) != null; StepUntilAPersonIsAwaited())
			{
				Tap(alert.transform.FindChild("OKButton"));
			}
			UIButton next = System.Array.Find(Result.instance.GetComponentsInChildren<UIButton>(), x => x.name == "TapToNext");
			for (int i = 0; i < 2; i++)
			{
				Tap(next);
				StepUntilAPersonIsAwaited();
			}
			Tap(Field<UIButton>(Shown<GUI_BattleB_RegisterFriendWindow>(w => true), "m_selectedFriendOKButton"));
			StepUntilAPersonIsAwaited();

			Assert.Equal("City_RS", Application.loadedLevelName);
			CityMain city = GameObject.Find("CityMain").GetComponent<CityMain>();
			novel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
			Assert.True(novel != null && novel.gameObject.activeInHierarchy, m_Out.ToString());
			Assert.Equal("The stage is cleared.", Field<UILabel>(novel, "messageLabel").text);
			Assert.Equal(CityMain.CityStat.PlayingStory, city.GetStat());
			Tap(Field<UIButton>(novel, "skipButton"));
			StepUntilAPersonIsAwaited();
			Assert.Null(Object.FindObjectOfType<ScenarioScene>());
			Assert.Equal(CityMain.CityStat.Start, city.GetStat());
		}
	}
}
