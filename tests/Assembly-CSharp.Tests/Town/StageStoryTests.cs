using System.Reflection;
using Gui;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// A stage's sortie in the town, the way to its story (each stage's row in QuestParameterData): the home's quest
	/// button, the world map's quest and stage and a helper row's select open the sortie confirm on that stage with that
	/// helper. Its start button's click reaches the confirm prefab's own object, not the copy shown, so the start and the
	/// stage's story are not reached by taps.
	/// </summary>
	public sealed class StageStoryTests : TownTest
	{
		private readonly FieldInfo m_HelperCached = typeof(TelretiaOnlineProc).GetField("isHelperCached", BindingFlags.Static | BindingFlags.NonPublic);

		public override void Dispose()
		{
			m_HelperCached.SetValue(null, false);
			base.Dispose();
		}

		[Fact]
		public void TheSortieConfirmReachedByTapsHoldsTheStageAndTheHelperPicked()
		{
			m_HelperCached.SetValue(null, false);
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
			GUI_TownB_StageButton stage = Shown<GUI_TownB_StageButton>(b => b.stageIndex == 0);
			Tap(stage);
			StepUntilAPersonIsAwaited();
			GUI_TownB_HelperInfo row = Shown<GUI_TownB_HelperInfo>(h => h.HumanNumber == 0);
			Tap(Button(row, "SelectButton"));
			StepUntilAPersonIsAwaited();
			GUI_TownB_SortieConfirm confirm = Shown<GUI_TownB_SortieConfirm>(c => true);
			Assert.NotNull(confirm);
			Assert.Same(stage.stageData, Part<GUI_TownB_StageButton>(confirm, "_stageButton").stageData);
			Assert.Same(row.userData, home.helperTroopsData);
		}

		private static T Shown<T>(System.Func<T, bool> which) where T : Component
		{
			return System.Linq.Enumerable.FirstOrDefault(Object.FindObjectsOfType<T>(), c => c.gameObject.activeInHierarchy && which(c));
		}

		/// <summary>The part's button of that name (m_X, _x or X) that a click reaches the part's OnClickX by.</summary>
		private static UIButton Button(Component part, string name)
		{
			foreach (Transform c in part.transform)
			{
				UIButton button = c.GetComponent<UIButton>();
				if (button != null && button.onClick.Count > 0 && string.Equals(c.name.TrimStart('_').Replace("m_", string.Empty), name, System.StringComparison.OrdinalIgnoreCase))
				{
					return button;
				}
			}
			return null;
		}

		private static T Part<T>(object holder, string name)
		{
			return (T)holder.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(holder);
		}
	}
}
