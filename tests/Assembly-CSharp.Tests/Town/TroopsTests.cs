using System.Reflection;
using Gui;
using Xunit;

namespace Town
{
	/// <summary>
	/// The troops by taps: the troops menu's party button opens the party editor on the server's first party, each
	/// slot showing its troop's level, cost and offense skill (the leader's lit).
	/// </summary>
	public sealed class TroopsTests : TownTest
	{
		private static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
		}

		[Fact]
		public void TheTroopsMenusPartyButtonShowsTheServersPartyWithItsTroopsSkills()
		{
			GameServer.PlayerData me = NewPlayer();
			int first = Player.MasterData.FirstTroop;
			GameServer.TroopsData leader = AddTroops(me, first);
			GameServer.TroopsData sub = AddTroops(me, first + 1);
			AddTroops(me, first + 2, locked: true);
			me.Parties[0] = new long[] { leader.UTroopsIdx, sub.UTroopsIdx, -1, -1, -1 };
			Home home = EnterTown();

			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.troops]);
			m_Boot.Step(1);
			Tap(home.homeSubMenu.getButtons(HomeButtonType.editParty)[0]);
			StepUntilAPersonIsAwaited();
			GUI_TownB_EditParty edit = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_EditParty>();
			Assert.True(edit.gameObject.activeInHierarchy);
			GUI_TownB_EditPartyProperties party = edit.GetComponentInChildren<GUI_TownB_EditPartyProperties>();
			// the master data's costs: 4 for the first kind, 5 for the next
			Assert.Equal("レベル：[ffffff]1[-]\nコスト：4\n[1aff1a]Rally[-]", Field<UILabel>(Field<GUI_TownB_UnitSimpleView>(party, "main"), "cost").text.Replace("\r", ""));
			Assert.Equal("レベル：[ffffff]1[-]\nコスト：5\n[ffffff]Rally[-]", Field<UILabel>(Field<GUI_TownB_UnitSimpleView[]>(party, "subs")[0], "cost").text.Replace("\r", ""));
		}
	}
}
