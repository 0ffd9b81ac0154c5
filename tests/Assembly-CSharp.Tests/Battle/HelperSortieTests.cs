using System.Reflection;
using Gui;
using Share;
using Xunit;

namespace Battle
{
	/// <summary>
	/// The helper picked in the town goes with the sortie: the world map's quest and stage taps open the helper select,
	/// a row's select opens the sortie confirm, whose start (CityMain) hands the helper picked there to GameDataHolder,
	/// and the battle start sends that one to the server.
	/// </summary>
	public sealed class HelperSortieTests : Town.TownTest
	{
		[Fact]
		public void TheBattleStartSendsTheHelperPickedNotTheFirst()
		{
			GameServer.PlayerData me = NewPlayer();
			for (int i = 0; i < 2; i++)
			{
				var h = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = "Helper" + i, Rank = 3 };
				h.Troops.Add(new GameServer.TroopsData { UTroopsIdx = m_Server.World.NextUTroopsIdx++, TroopsNo = 2003, Lvl = 7 });
				h.Parties[1] = new[] { h.Troops[0].UTroopsIdx, 0L, 0L, 0L, 0L };
				m_Server.World.PlayersById[h.PublicUserId] = h;
				me.Friends.Add(h.PublicUserId);
			}
			Home home = EnterTown();

			// the home's quest button, the first quest on the world map, its first stage: the helper select lists both
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.quest]);
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_TownB_QuestButton>(q => q.questData != null));
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_TownB_StageButton>(b => b.stageIndex == 0));
			StepUntilAPersonIsAwaited();
			GUI_TownB_HelperInfo second = Shown<GUI_TownB_HelperInfo>(h => h.HumanNumber == 1);
			GUI_TownB_HelperInfo first = Shown<GUI_TownB_HelperInfo>(h => h.HumanNumber == 0);

			// The second row's select opens the sortie confirm; its start plays the stage's story, whose skip goes on to the battle.
			Tap((UISprite)typeof(GUI_TownB_HelperInfo).GetField("m_SelectButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(second));
			StepUntilAPersonIsAwaited();
			Tap(Shown<GUI_TownB_SortieConfirm>(c => true).buttonSortie);
			StepUntilAPersonIsAwaited();
			GUI_Novel_Properties novel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
			Tap((UIButton)typeof(GUI_Novel_Properties).GetField("skipButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(novel));
			m_Boot.Step(Player.Boot.DefaultFrames, () => me.Battle != null);

			Assert.NotNull(me.Battle);
			Assert.Equal(second.userData.HelperIndex, me.Battle.HelperPublicUserId);
			Assert.NotEqual(first.userData.HelperIndex, me.Battle.HelperPublicUserId);
		}

		private static T Shown<T>(System.Func<T, bool> which) where T : UnityEngine.Component
		{
			return System.Linq.Enumerable.FirstOrDefault(UnityEngine.Object.FindObjectsOfType<T>(), c => c.gameObject.activeInHierarchy && which(c));
		}
	}
}
