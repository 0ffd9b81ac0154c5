/*
 * Drives the town by taps from the home screen to the party editor and into the troops list, then
 * checks that choosing a troop there replaces the party's leader. The player gets two troops, the
 * first as leader and the other four slots empty (-1). Private fields are read by reflection: the
 * editor's leader view to tap, and its party array to read the leader uid before and after.
 */
using System.Linq;
using System.Reflection;
using Gui;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// A list's rows by taps: the party editor's leader slot opens the troops list, and a tap on a troop's row there
	/// puts that troop in the slot.
	/// </summary>
	public sealed class ListRowTests : TownTest
	{
		[Fact]
		public void ATapOnATroopsRowInThePartySelectPutsItInTheSlot()
		{
			GameServer.PlayerData me = NewPlayer();
			int first = Player.MasterData.FirstTroop;
			GameServer.TroopsData leader = AddTroops(me, first);
			AddTroops(me, first + 1);
			me.Parties[0] = new long[] { leader.UTroopsIdx, -1, -1, -1, -1 };
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.troops]);
			m_Boot.Step(1);
			Tap(home.homeSubMenu.getButtons(HomeButtonType.editParty)[0]);
			StepUntilAPersonIsAwaited();
			GUI_TownB_MainContentController controller = SingletonBase<GUI_TownB_MainContentController>.Instance;
			GUI_TownB_EditPartyProperties party = controller.getContents<GUI_TownB_EditParty>().GetComponentInChildren<GUI_TownB_EditPartyProperties>();
			Tap((GUI_TownB_UnitSimpleView)typeof(GUI_TownB_EditPartyProperties).GetField("main", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(party));
			StepUntilAPersonIsAwaited();
			GUI_TownB_TroopsList list = controller.getContents<GUI_TownB_TroopsList>();
			// m_Out is the failure message, so a list that did not open shows what was logged.
			Assert.True(list.gameObject.activeInHierarchy, m_Out.ToString());
			GUI_TownB_EditParty edit = controller.getContents<GUI_TownB_EditParty>();
			Share.TroopsPartyInformation[] parties = (Share.TroopsPartyInformation[])typeof(GUI_TownB_EditParty).GetField("_partyArray", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(edit);
			int leaderUid = parties[edit.partyIndex].LeaderTroopsUid;
			// the other troop's row
			GUI_TownB_UnitSimpleView row = list.GetComponentsInChildren<GUI_TownB_UnitSimpleView>()
				.First(r => r.gameObject.activeInHierarchy && r.userdata is Share.TroopsData && ((Share.TroopsData)r.userdata).UID != leaderUid);
			// The row is picked by its bound troop rather than its position, skipping inactive
			// rows and the current leader, so the tap must change something.
			Tap(row);
			StepUntilAPersonIsAwaited();
			Assert.True(edit.gameObject.activeInHierarchy);
			// parties was read before the tap, so this passes only if the editor writes the choice
			// into that same array.
			Assert.Equal(((Share.TroopsData)row.userdata).UID, parties[edit.partyIndex].LeaderTroopsUid);
		}
	}
}
