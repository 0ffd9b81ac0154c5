using System.Reflection;
using Gui;
using Share;
using Xunit;

namespace Battle
{
	/// <summary>
	/// The helper picked in the town goes with the sortie: the sortie confirm's start (CityMain) hands the helper the
	/// helper select put on the home to GameDataHolder, and the battle start sends that one to the server.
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
			HelperTroopsData[] helpers = null;
			SingletonMonoBehaviour<TelretiaStayProc>.Instance.StartCoroutine(TelretiaOnlineProc.GetHelpers((list, code) => helpers = list));
			m_Boot.Step(Player.Boot.DefaultFrames, () => helpers != null);
			Assert.Equal(2, helpers.Length);

			// What the world map's first stage and the helper select's second row set on the home (the world map's blank
			// prefab has no map points), then the sortie confirm's start and the stage story's skip.
			home.challengeQuestType = QUEST_TYPE.NORMAL;
			home.categoryIndex = 0;
			home.selectedIndex = 0;
			home.helperTroopsData = helpers[1];
			SingletonBase<GUI_TownB_Proxy>.Instance.notifyQuestStart();
			StepUntilAPersonIsAwaited();
			GUI_Novel_Properties novel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
			Tap((UIButton)typeof(GUI_Novel_Properties).GetField("skipButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(novel));
			m_Boot.Step(Player.Boot.DefaultFrames, () => me.Battle != null);

			Assert.NotNull(me.Battle);
			Assert.Equal(helpers[1].HelperIndex, me.Battle.HelperPublicUserId);
		}
	}
}
