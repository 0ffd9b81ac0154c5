using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Gui;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// The troops by taps: the troops menu's party button opens the party editor on the server's first party, each
	/// slot showing its troop's level, cost and offense skill (the leader's lit). Then the party, the lock, the combine,
	/// the evolution, the sale and the defense walls, each through its screen's taps, the server's world and the client's
	/// troops agreeing after each; the combine with no troop chosen and the sale of a locked troop are stopped by the client.
	/// </summary>
	public sealed class TroopsTests : TownTest
	{
		/// <summary>The client's uid of the server's troop.</summary>
		private static int Uid(GameServer.TroopsData troop)
		{
			return TelretiaOnlineProc.GetRefIndex(troop.UTroopsIdx, TelretiaOnlineProc.uIdxType.TROOPS);
		}

		/// <summary>A tap on the troops list's row of the troop.</summary>
		private void TapRow(GameServer.TroopsData troop)
		{
			GUI_TownB_TroopsList list = Contents.getContents<GUI_TownB_TroopsList>();
			int index = Array.FindIndex(Field<TroopsData[]>(list, "_mTroops"), t => t.UID == Uid(troop));
			TapAndWait(Field<kgRingScrollView>(list, "_mScroll").getComponentByItemIndex<GUI_TownB_UnitSimpleView>(index));
		}

		/// <summary>A finger held on the part for half a second, then let go (a list's row: on the list's cover, over the row).</summary>
		private void Hold(Component part, Collider cover = null)
		{
			Assert.True(part.gameObject.activeInHierarchy, part.name + " is not showing");
			GameObject touched = cover != null ? cover.gameObject : part.gameObject;
			UICamera.lastHit = new RaycastHit { point = part.transform.position, collider = cover };
			touched.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			m_Boot.Step(30);
			touched.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			touched.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			StepUntilAPersonIsAwaited();
		}

		private void OpenTroopsMenu(Home home, HomeButtonType sub)
		{
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.troops]);
			m_Boot.Step(1);
			TapAndWait(home.homeSubMenu.getButtons(sub)[0]);
		}

		/// <summary>The client holds the server's troops: kind, level and lock of each, the client's troop found by its
		/// server uIdx (its uid is only the order the client first met the uIdx in), and the server's gold.</summary>
		private static void ClientAgrees(GameServer.PlayerData me)
		{
			Assert.Equal(me.Troops.OrderBy(t => t.UTroopsIdx).Select(t => t.UTroopsIdx + "/" + t.TroopsNo + "/" + t.Lvl + "/" + t.IsProtect),
				ShareTroopsDB.Instance.GetDataSet().Where(t => t != null).Select(t => new { Idx = TelretiaOnlineProc.GetuIdx(t.UID, TelretiaOnlineProc.uIdxType.TROOPS), Troop = t })
					.OrderBy(t => t.Idx).Select(t => t.Idx + "/" + t.Troop.TroopsNo + "/" + t.Troop.Level + "/" + (t.Troop.IsLock ? 1 : 0)));
			Assert.Equal(me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);
		}

		private static string AlertBody()
		{
			GUI_TownB_AlertBasic alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			return alert.gameObject.activeInHierarchy ? Field<UILabel>(alert, "_body").text : null;
		}

		[Fact]
		public void TheTroopsMenusPartyButtonShowsTheServersPartyWithItsTroopsSkills()
		{
			GameServer.PlayerData me = NewPlayer();
			int first = Player.MasterData.FirstTroop;
			GameServer.TroopsData leader = AddTroops(me, first);
			GameServer.TroopsData sub = AddTroops(me, first + 1);
			sub.WeaponNo = 101;
			AddTroops(me, first + 2, locked: true);
			me.Parties[0] = new long[] { leader.UTroopsIdx, sub.UTroopsIdx, -1, -1, -1 };
			Home home = EnterTown();

			OpenTroopsMenu(home, HomeButtonType.editParty);
			GUI_TownB_EditParty edit = Contents.getContents<GUI_TownB_EditParty>();
			Assert.True(edit.gameObject.activeInHierarchy);
			GUI_TownB_EditPartyProperties party = edit.GetComponentInChildren<GUI_TownB_EditPartyProperties>();
			// the master data's costs: 4 for the first kind, 5 for the next
			Assert.Equal("レベル：[ffffff]1[-]\nコスト：4\n[1aff1a]Rally[-]", Field<UILabel>(Field<GUI_TownB_UnitSimpleView>(party, "main"), "cost").text.Replace("\r", ""));
			Assert.Equal("レベル：[ffffff]1[-]\nコスト：5\n[ffffff]Rally[-]", Field<UILabel>(Field<GUI_TownB_UnitSimpleView[]>(party, "subs")[0], "cost").text.Replace("\r", ""));

			// The troops view: the sub's row held opens its status, showing the weapon it holds.
			OpenTroopsMenu(home, HomeButtonType.troopsView);
			kgRingScrollView rows = Field<kgRingScrollView>(Contents.getContents<GUI_TownB_TroopsList>(), "_mScroll");
			int index = Array.FindIndex(Field<TroopsData[]>(Contents.getContents<GUI_TownB_TroopsList>(), "_mTroops"), t => t.UID == Uid(sub));
			Hold(rows.getComponentByItemIndex<GUI_TownB_UnitSimpleView>(index), rows.Camouflage);
			Assert.Equal("Sword", Field<UILabel>(Field<object>(Contents.getContents<GUI_TownB_TroopsStatus>(), "_weaponInfo"), "_name").text);
		}

		// A leader of a kind with no offense skill (the master data's jewel-effect gunner) shows its level and cost and
		// no skill in the party editor.
		[Fact]
		public void ThePartyEditorShowsALeaderWithNoOffenseSkill()
		{
			GameServer.PlayerData me = NewPlayer();
			me.Parties[0] = new long[] { AddTroops(me, SwipeBattle.EventData.jewel3_effect_baseid).UTroopsIdx, -1, -1, -1, -1 };
			OpenTroopsMenu(EnterTown(), HomeButtonType.editParty);
			GUI_TownB_EditPartyProperties party = Contents.getContents<GUI_TownB_EditParty>().GetComponentInChildren<GUI_TownB_EditPartyProperties>();
			Assert.Equal("レベル：[ffffff]1[-]\nコスト：0\n[ffffff][-]", Field<UILabel>(Field<GUI_TownB_UnitSimpleView>(party, "main"), "cost").text.Replace("\r", ""));
		}

		[Fact]
		public void TheTroopStatusClosedBeforeAnyTroopWasShownRestoresItsLock()
		{
			NewPlayer();
			OpenTroopsMenu(EnterTown(), HomeButtonType.troopsView);
			// Over the troops list, the status screen up and closed with no troop shown: its close puts its lock back.
			GUI_TownB_TroopsStatus status = Contents.getContents<GUI_TownB_TroopsStatus>();
			GameObject lockObject = Field<GUI_TownB_Lock>(status, "_lock").gameObject;
			lockObject.SetActive(false);
			status.gameObject.SetActive(true);
			status.gameObject.SetActive(false);
			Assert.True(lockObject.activeSelf);
		}

		// The status screen shown for the party's leader (held in the party editor) marks its leader skill; shown next
		// for a troop from outside the town's screens (ShowTroopsDataOutsideTown, as a result's new troop is), it marks none.
		[Fact]
		public void TheStatusShownOutsideTheTownAfterTheLeadersMarksNoLeaderSkill()
		{
			GameServer.PlayerData me = NewPlayer();
			GameServer.TroopsData leader = AddTroops(me, Player.MasterData.FirstTroop);
			me.Parties[0] = new long[] { leader.UTroopsIdx, -1, -1, -1, -1 };
			OpenTroopsMenu(EnterTown(), HomeButtonType.editParty);
			Hold(Field<GUI_TownB_UnitSimpleView>(Contents.getContents<GUI_TownB_EditParty>().current, "main"));
			GUI_TownB_TroopsStatus status = Contents.getContents<GUI_TownB_TroopsStatus>();
			GameObject leaderRole = Field<GameObject>(Field<object>(status, "_leaderSkillInfo"), "_leaderRole");
			Assert.True(leaderRole.activeSelf);
			TapAndWait(Field<BoxCollider>(status, "_closeButton"));

			Assert.True(status.ShowTroopsDataOutsideTown(ShareTroopsDB.Instance.GetTroopsDataByUid(Uid(leader))));
			Assert.False(leaderRole.activeSelf);
		}

		[Fact]
		public void TheTroopsArePartiedLockedCombinedEvolvedSoldAndSetOnTheDefenseByTaps()
		{
			GameServer.PlayerData me = NewPlayer(gold: 4321);
			int first = Player.MasterData.FirstTroop;
			GameServer.TroopsData leader = AddTroops(me, first);
			GameServer.TroopsData sub = AddTroops(me, first + 1);
			GameServer.TroopsData newSub = AddTroops(me, first + 2);
			// the first sold as the normal gacha draws it
			GameServer.TroopsData[] sold = { AddTroops(me, first + 3, m_Server.World.Gachas[0].Troops.First(t => t[0] == first + 3)[1]), AddTroops(me, first + 4) };
			sold[0].WeaponNo = 101;
			GameServer.TroopsData[] materials = { AddTroops(me, first + 5), AddTroops(me, first + 6) };
			GameServer.TroopsData evolving = AddTroops(me, Player.MasterData.EvolvingTroop, lvl: Player.MasterData.Levels);
			me.Parties[1] = new long[] { leader.UTroopsIdx, sub.UTroopsIdx, -1, -1, -1 };
			me.EvolutionMaterials[201] = 2;
			// the first wall holds his guardian (the PvP tutorial sets it)
			me.DefenseWalls[0].Type = 1;
			me.DefenseWalls[0].Idx[0] = m_Server.World.AddGuardian(me, Player.MasterData.Guardian, 1).UGuardianIdx;
			Home home = EnterTown();

			// The party editor: the sub held shows its status, whose lock locks it (the leader's, held next, shows its
			// own open); a tap on its slot and on the third troop's row puts that one in its place; the editor's back
			// sends the party.
			OpenTroopsMenu(home, HomeButtonType.editParty);
			GUI_TownB_UnitSimpleView subSlot = Field<GUI_TownB_UnitSimpleView[]>(Contents.getContents<GUI_TownB_EditParty>().current, "subs")[0];
			Hold(subSlot);
			GUI_TownB_TroopsStatus status = Contents.getContents<GUI_TownB_TroopsStatus>();
			UISprite lockSprite = Field<UISprite>(Field<GUI_TownB_Lock>(status, "_lock"), "spriterenderer_Lock");
			TapAndWait(lockSprite);
			Assert.Equal(1, sub.IsProtect);
			TapAndWait(Field<BoxCollider>(status, "_closeButton"));
			Hold(Field<GUI_TownB_UnitSimpleView>(Contents.getContents<GUI_TownB_EditParty>().current, "main"));
			Assert.Equal("Lock_02", lockSprite.spriteName);
			TapAndWait(Contents.GetComponentInChildren<GUI_TownB_Navigate>().backButton);
			TapAndWait(subSlot);
			TapRow(newSub);
			TapAndWait(Contents.GetComponentInChildren<GUI_TownB_Navigate>().backButton);
			Assert.Equal(new[] { leader.UTroopsIdx, newSub.UTroopsIdx, -1, -1, -1 }, me.Parties[1]);
			ClientAgrees(me);

			// The combine: the leader chosen, its start with no material chosen is stopped by the client; two materials
			// chosen on the list, the start combines them into the leader (100 gold a material a level).
			OpenTroopsMenu(home, HomeButtonType.troopsCombine);
			TapAndWait(Field<UIButton>(Contents.getContents<GUI_TownB_TroopsCombine>(), "powerUpButton"));
			TapRow(leader);
			GUI_TownB_ConfirmTroopsCombine combine = Contents.getContents<GUI_TownB_ConfirmTroopsCombine>();
			TapAndWait(combine.tabWeapon);
			Assert.StartsWith("合成する武将を選択してから", AlertBody());
			TapAndWait(Field<UIButton>(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC, "_bt"));
			TapAndWait(Field<GUI_TownB_UnitSimpleView[]>(combine, "_views")[0]);
			TapRow(materials[0]);
			TapRow(materials[1]);
			TapAndWait(Contents.mainContentSide.combineInfo.backButtonScale);
			TapAndWait(combine.tabWeapon);
			Assert.DoesNotContain(materials[0], me.Troops);
			Assert.DoesNotContain(materials[1], me.Troops);
			Assert.Equal(3, leader.Lvl);
			// the exp to the next level the client holds is the server's
			Assert.Equal(leader.Lvl * m_Server.World.TroopsExpPerLvl - leader.Exp, ShareTroopsDB.Instance.GetTroopsDataByUid(Uid(leader)).Exp);
			Assert.Equal(4121, me.Gold);
			ClientAgrees(me);

			// The evolution: the troop at the top level, its material confirm's button turns it into the next kind.
			OpenTroopsMenu(home, HomeButtonType.troopsCombine);
			TapAndWait(Field<UIButton>(Contents.getContents<GUI_TownB_TroopsCombine>(), "evolutionButton"));
			TapRow(evolving);
			TapAndWait(Field<UIButton>(Contents.getContents<GUI_TownB_ConfirmTroopsEvolutionMaterial>(), "_motteYukuBtn"));
			Assert.Equal(Player.MasterData.EvolvingTroop + 1, evolving.TroopsNo);
			Assert.Equal(1, evolving.Lvl);
			Assert.Empty(me.EvolutionMaterials);
			Assert.Equal(3121, me.Gold);
			ClientAgrees(me);

			// The sale: the locked troop's row is not chosen; the two others are, the confirm naming the gold and the
			// weapon the first holds, and sold for 100 gold each.
			OpenTroopsMenu(home, HomeButtonType.sell);
			TapAndWait(Field<UIButton>(Contents.getContents<GUI_TownB_CashOut>(), "m_UnitCashOutButton"));
			GUI_TownB_TroopsList list = Contents.getContents<GUI_TownB_TroopsList>();
			TapRow(sub);
			Assert.Empty(Field<List<TroopsData>>(list, "_mSellTroops"));
			TapRow(sold[0]);
			TapRow(sold[1]);
			TapAndWait(Contents.mainContentSide.sellInfo.sellButton);
			Assert.Equal("200ゴールドで\n武将を売却します。\n武具が含まれていますが\n本当によろしいですか？", Field<UILabel>(Field<object>(list, "_mConfirmSell"), "_mMessageLabel").text.Replace("\r", ""));
			TapAndWait(Field<UIButton>(Field<object>(list, "_mConfirmSell"), "_mOK"));
			Assert.Equal(new[] { leader, sub, newSub, evolving }, me.Troops);
			Assert.Equal(3321, me.Gold);
			ClientAgrees(me);

			// The defense: the PvP screen's defense button, the next wall, its first two slots and two troops' rows; the
			// editor's back sends the walls.
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.versus]);
			StepUntilAPersonIsAwaited();
			TapAndWait(SingletonBase<PvP>.Instance.getButton(HomeButtonType.defenseEdit));
			GUI_TownB_EditDefense defense = Contents.getContents<GUI_TownB_EditDefense>();
			TapAndWait(defense.buttons.btNext);
			GUI_TownB_UnitSimpleView[] wall = Field<GUI_TownB_UnitSimpleView[]>(defense.property, "_unitSimpleViews");
			TapAndWait(wall[0]);
			TapRow(sub);
			TapAndWait(wall[1]);
			TapRow(evolving);
			TapAndWait(Contents.GetComponentInChildren<GUI_TownB_Navigate>().backButton);
			Assert.Equal(2, me.DefenseWalls[1].Type);
			Assert.Equal(new[] { sub.UTroopsIdx, evolving.UTroopsIdx, 0, 0, 0 }, me.DefenseWalls[1].Idx);
			Assert.Equal(1, me.DefenseWalls[0].Type);
			CastleWallInformation held = ShareDefenseDB.Instance.GetDefenseInfo().GetCastelWallInfo(1);
			Assert.Equal(new[] { Uid(sub), Uid(evolving), 0, 0, 0 }, Enumerable.Range(0, 5).Select(i => held.GetTroops(i) != null ? held.GetTroops(i).UID : 0));
		}

		[Fact]
		public void AfterASaleTheNextSalesConfirmClosesWithOneCancelAndTheBackKeyLeavesTheList()
		{
			GameServer.PlayerData me = NewPlayer();
			int first = Player.MasterData.FirstTroop;
			GameServer.TroopsData leader = AddTroops(me, first);
			GameServer.TroopsData[] sold = { AddTroops(me, first + 1), AddTroops(me, first + 2) };
			me.Parties[1] = new long[] { leader.UTroopsIdx, -1, -1, -1, -1 };
			OpenTroopsMenu(EnterTown(), HomeButtonType.sell);
			TapAndWait(Field<UIButton>(Contents.getContents<GUI_TownB_CashOut>(), "m_UnitCashOutButton"));
			GUI_TownB_TroopsList list = Contents.getContents<GUI_TownB_TroopsList>();
			object confirm = Field<object>(list, "_mConfirmSell");
			TapRow(sold[0]);
			TapAndWait(Contents.mainContentSide.sellInfo.sellButton);
			TapAndWait(Field<UIButton>(confirm, "_mOK"));
			Assert.Equal(new[] { leader, sold[1] }, me.Troops);

			// The list stays up after the sale: the next troop's confirm, its cancel, then the back key leaves the list.
			TapRow(sold[1]);
			TapAndWait(Contents.mainContentSide.sellInfo.sellButton);
			TapAndWait(Field<UIButton>(confirm, "_mCancel"));
			Assert.False(Field<GameObject>(confirm, "_mWindow").activeSelf);
			StandIn.PressKey(KeyCode.Escape);
			StepUntilAPersonIsAwaited();
			Assert.False(list.gameObject.activeInHierarchy);
		}

		/// <summary>A player with his guardian on the first wall (the PvP tutorial sets it) in the defense editor (the PvP
		/// screen's defense button), the troop put on the next wall's first slot.</summary>
		private void OnTheDefense(GameServer.PlayerData me, GameServer.TroopsData troop)
		{
			me.DefenseWalls[0].Type = 1;
			me.DefenseWalls[0].Idx[0] = m_Server.World.AddGuardian(me, Player.MasterData.Guardian, 1).UGuardianIdx;
			Tap(EnterTown().homeMainUI.baMainButtons.initedButtons[HomeButtonType.versus]);
			StepUntilAPersonIsAwaited();
			TapAndWait(SingletonBase<PvP>.Instance.getButton(HomeButtonType.defenseEdit));
			GUI_TownB_EditDefense defense = Contents.getContents<GUI_TownB_EditDefense>();
			TapAndWait(defense.buttons.btNext);
			TapAndWait(Field<GUI_TownB_UnitSimpleView[]>(defense.property, "_unitSimpleViews")[0]);
			TapRow(troop);
		}

		// The walls sent by the editor's back start no level-up of the defense.
		[Fact]
		public void TheDefenseSentStartsNoLevelUp()
		{
			GameServer.PlayerData me = NewPlayer();
			GameServer.TroopsData troop = AddTroops(me, Player.MasterData.FirstTroop);
			OnTheDefense(me, troop);
			TapAndWait(Contents.GetComponentInChildren<GUI_TownB_Navigate>().backButton);
			Assert.Equal(new[] { troop.UTroopsIdx, 0, 0, 0, 0 }, me.DefenseWalls[1].Idx);
			Assert.Equal(1, SELDANOR.Defense.getLevel());
			Assert.False(SELDANOR.Defense.isLevelUpWait());
		}

		// The editor's preview refused by the server (the troop sold meanwhile: 150303) shows the error and gives the
		// town back its input.
		[Fact]
		public void ARefusedDefensePreviewGivesTheTownBackItsInput()
		{
			GameServer.PlayerData me = NewPlayer();
			GameServer.TroopsData troop = AddTroops(me, Player.MasterData.FirstTroop);
			OnTheDefense(me, troop);
			me.Troops.Remove(troop);
			TapAndWait(Contents.getContents<GUI_TownB_EditDefense>().buttons.btOk);
			Assert.Equal(150303, SingletonBase<GUI_ErrorDialogT>.Instance.errorCode);
			TapAndWait(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.OkButton);
			Assert.Equal("City_RS", Application.loadedLevelName);
			Assert.True(GUI_UserActionEventSetting.IsUseAction(null));
		}
	}
}
