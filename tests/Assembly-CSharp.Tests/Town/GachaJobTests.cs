using System.Linq;
using Gui;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// The gacha by taps in the town: the home's gacha button opens the rare gacha's list; its single-turn button and the
	/// confirm's yes turn it, its jewels spent and its troop added on the server and the client; the draw waits for the
	/// pull (a finger drawn down its touch area); a kind new to the player has its own reveal and the troop's screen; the
	/// result screen opens the turn's troop and its accept goes back to the list. Twice; a third turn, with too few jewels
	/// left, is stopped at the confirm.
	/// </summary>
	public sealed class GachaJobTests : TownTest
	{
		public override void Dispose()
		{
			// what the gacha keeps of the player (the list, the turns)
			ShareGacha.RemoveInstance();
			base.Dispose();
		}

		[Fact]
		public void TwoTurnsByTapsArePulledAndTheirTroopsShownAndAddedAndATurnWithTooFewJewelsIsStopped()
		{
			GameServer.PlayerData me = NewPlayer(jewel: 120);
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.gacha]);
			StepUntilAPersonIsAwaited();
			GUI_TownB_Gacha gacha = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_Gacha>();
			GUI_TownB_AlertConfirmGacha confirm = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmGacha;
			UIButton yes = Field<UIButton>(confirm, "yesButton");

			for (int turn = 1; turn <= 2; turn++)
			{
				Tap(Field<GUI_TownB_GachaButton>(gacha.ListWidgets.First(), "m_leftBt"));
				StepUntilAPersonIsAwaited();
				Tap(yes);
				StepUntilAPersonIsAwaited();
				Assert.Equal(120 - 50 * turn, me.Jewel);
				Assert.Equal(me.Jewel, SharePlayerDB.Instance.GetPlayerData().Jewel);
				Assert.Equal(me.Troops.Select(t => t.TroopsNo).OrderBy(n => n), ShareTroopsDB.Instance.GetDataSet().Select(t => t.TroopsNo).OrderBy(n => n));

				// The draw waits for the pull: a finger down on its touch area, drawn down the screen.
				PullTheGachaDraw();
				// A kind new to the player (the first turn's: he holds none) has its own reveal, tapped away when it has
				// told of the troop, and the troop's own screen, closed with its close button.
				if (me.Troops.Count(t => t.TroopsNo == me.Troops.Last().TroopsNo) == 1)
				{
					GachaOpen reveal = SingletonMonoBehaviour<GachaOpen>.Instance;
					BoxCollider end = Field<BoxCollider>(reveal, "_clickCollider");
					for (int i = 0; i < 3 && !end.enabled; i++)
					{
						StepUntilAPersonIsAwaited();
					}
					Tap(end);
					StepUntilAPersonIsAwaited();
					GUI_TownB_TroopsStatus status = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_TroopsStatus>();
					Assert.Equal(me.Troops.Last().TroopsNo, Field<TroopsInformation>(status, "_info").PLVMaster.TroopsID);
					Tap(Field<BoxCollider>(status, "_closeButton"));
					StepUntilAPersonIsAwaited();
				}
				else
				{
					Assert.NotEqual(1, turn);
				}
				// the result screen opens its troop, then offers its accept button
				GUI_TownB_GachaResult result = SingletonBase<GUI_TownB_MainContentController>.Instance.createAnimation.gachaResult;
				UIButton accept = Field<UIButton>(result, "acceptButton");
				for (int i = 0; i < 3 && !accept.gameObject.activeInHierarchy; i++)
				{
					StepUntilAPersonIsAwaited();
				}
				GUI_TownB_GachaResultTroops shown = Assert.Single(Field<GUI_TownB_GachaResultTroops[]>(result, "gachaResultTroops"), t => t.gameObject.activeInHierarchy);
				Assert.Equal(me.Troops.Last().TroopsNo, Field<TurnGachaData>(shown, "turnGacha").troopsNo);
				Tap(accept);
				StepUntilAPersonIsAwaited();
				Assert.False(result.gameObject.activeInHierarchy);
				Assert.True(gacha.gameObject.activeInHierarchy);
			}

			// 20 jewels left: the confirm offers no yes, nothing is turned.
			Tap(Field<GUI_TownB_GachaButton>(gacha.ListWidgets.First(), "m_leftBt"));
			StepUntilAPersonIsAwaited();
			Assert.True(confirm.gameObject.activeInHierarchy);
			Assert.False(yes.gameObject.activeInHierarchy);
			Assert.Equal(20, me.Jewel);
			Assert.Equal(2, me.Troops.Count);
		}

		// The status screen shown for the party's leader (held in the party editor) marks its leader skill; the drawn
		// troop's status, shown next by the reveal's tap, marks none.
		[Fact]
		public void TheDrawnTroopsStatusAfterTheLeadersMarksNoLeaderSkill()
		{
			GameServer.PlayerData me = NewPlayer(jewel: 120);
			me.Parties[0] = new long[] { AddTroops(me, Player.MasterData.FirstTroop).UTroopsIdx, -1, -1, -1, -1 };
			Home home = EnterTown();
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.troops]);
			m_Boot.Step(1);
			TapAndWait(home.homeSubMenu.getButtons(HomeButtonType.editParty)[0]);
			GameObject leader = Field<GUI_TownB_UnitSimpleView>(SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_EditParty>().current, "main").gameObject;
			// the leader's slot held half a second
			leader.SendMessage("OnPress", true);
			m_Boot.Step(30);
			leader.SendMessage("OnPress", false);
			StepUntilAPersonIsAwaited();
			GUI_TownB_TroopsStatus status = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_TroopsStatus>();
			GameObject leaderRole = Field<GameObject>(Field<object>(status, "_leaderSkillInfo"), "_leaderRole");
			Assert.True(leaderRole.activeSelf);
			TapAndWait(Field<BoxCollider>(status, "_closeButton"));

			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.gacha]);
			StepUntilAPersonIsAwaited();
			TapAndWait(Field<GUI_TownB_GachaButton>(SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_Gacha>().ListWidgets.First(), "m_leftBt"));
			TapAndWait(Field<UIButton>(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmGacha, "yesButton"));
			PullTheGachaDraw();
			BoxCollider end = Field<BoxCollider>(SingletonMonoBehaviour<GachaOpen>.Instance, "_clickCollider");
			m_Boot.Step(Player.Boot.DefaultFrames, () => end.enabled);
			TapAndWait(end);
			Assert.Equal(me.Troops.Last().TroopsNo, Field<TroopsInformation>(status, "_info").PLVMaster.TroopsID);
			Assert.False(leaderRole.activeSelf);
		}
	}
}
