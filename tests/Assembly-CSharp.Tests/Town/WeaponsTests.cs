using System;
using System.Linq;
using System.Reflection;
using Gui;
using Share;
using UnityEngine;
using Xunit;

namespace Town
{
	/// <summary>
	/// The weapons by taps: the troops menu's weapon button, its recipe list's row and the production screen's button
	/// make two weapons of the recipe's materials and gold; its development button, a troop's row, the weapon's row and the
	/// equip button equip one, the unequip button and its confirm take it off; the sale's item list, the weapon's row and
	/// the two confirms sell one; the sale's guardian list sells a guardian. The server's world and the client's items and
	/// guardians agree after each.
	/// </summary>
	public sealed class WeaponsTests : TownTest
	{
		/// <summary>Taps the item list's row whose item is of the type T.</summary>
		private void TapItemRow<T>()
		{
			TapAndWait(Contents.getContents<GUI_TownB_ItemList>().ringScrollView.getWigets().Select(w => w.GetComponent<GUI_TownB_ItemSimpleView>()).First(v => v != null && v.gameObject.activeInHierarchy && v.userdata is T));
		}

		private void OpenTroopsMenu(Home home, HomeButtonType sub)
		{
			Tap(home.homeMainUI.baMainButtons.initedButtons[HomeButtonType.troops]);
			m_Boot.Step(1);
			TapAndWait(home.homeSubMenu.getButtons(sub)[0]);
		}

		/// <summary>The client holds the server's weapons (stored and on the troop) and gold.</summary>
		private static void ClientAgrees(GameServer.PlayerData me, GameServer.TroopsData troop)
		{
			Assert.Equal(me.Weapons.Select(w => w.Key + ":" + w.Value), ShareItemDB.Instance.GetWeaponStoreList().Where(w => w.Amount > 0).Select(w => w.ItemNo + ":" + w.Amount));
			Assert.Equal(troop.WeaponNo, ShareTroopsDB.Instance.GetDataSet().Single(t => t != null).WeaponNo);
			Assert.Equal(me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);
		}

		[Fact]
		public void TwoWeaponsAreMadeOneEquippedTakenOffAndSoldAndAGuardianSoldByTaps()
		{
			GameServer.PlayerData me = NewPlayer(gold: 1000);
			GameServer.TroopsData troop = AddTroops(me, Player.MasterData.FirstTroop);
			me.Parties[1] = new long[] { troop.UTroopsIdx, -1, -1, -1, -1 };
			me.WeaponMaterials[1] = 4;
			GameServer.GuardianData kept = m_Server.World.AddGuardian(me, Player.MasterData.Guardian, 1);
			GameServer.GuardianData sold = m_Server.World.AddGuardian(me, Player.MasterData.Guardian, 1);
			Home home = EnterTown();

			// Weapon 101's recipe: two of material 1 and 300 gold a weapon.
			OpenTroopsMenu(home, HomeButtonType.weaponCombine);
			GUI_TownB_WeaponCombine weapons = Contents.getContents<GUI_TownB_WeaponCombine>();
			TapAndWait(weapons.ListButton);
			TapItemRow<WeaponRecipeParameterInformation>();
			GUI_TownB_ProductWeapon product = Contents.getContents<GUI_TownB_ProductWeapon>();
			// The production's animation spins the materials in from the screen's width to its middle.
			Tap(product.button_produce);
			UISprite material = null;
			m_Boot.Step(Player.Boot.DefaultFrames, () =>
			{
				GUI_TownB_WeaponCombineAnimation craft = UnityEngine.Object.FindObjectOfType<GUI_TownB_WeaponCombineAnimation>();
				material = craft != null ? Field<UISprite[]>(craft, "mMaterialIcon")[0] : null;
				return material != null && material.gameObject.activeInHierarchy && material.transform.localPosition != Vector3.zero;
			});
			Assert.InRange(material.transform.localPosition.magnitude, 1f, Gui.Root.Instance.uiRoot.manualWidth);
			StepUntilAPersonIsAwaited();
			TapAndWait(product.button_produce);
			Assert.Equal(2, me.Weapons[101]);
			Assert.Empty(me.WeaponMaterials);
			Assert.Equal(400, me.Gold);
			ClientAgrees(me, troop);

			// The development: the troop's row, its weapon slot, the weapon's row and the equip button; then the unequip.
			OpenTroopsMenu(home, HomeButtonType.weaponCombine);
			TapAndWait(weapons.DevelopmentButton);
			GUI_TownB_TroopsList troops = Contents.getContents<GUI_TownB_TroopsList>();
			TapAndWait(Field<kgRingScrollView>(troops, "_mScroll").getComponentByItemIndex<GUI_TownB_UnitSimpleView>(0));
			GUI_TownB_EquipmentWeapon equip = Contents.getContents<GUI_TownB_EquipmentWeapon>();
			TapAndWait(equip.EquipWeaponRoot);
			TapItemRow<WeaponParameterInformation>();
			TapAndWait(equip.EquipWeaponButton);
			Assert.Equal(101, troop.WeaponNo);
			Assert.Equal(1, me.Weapons[101]);
			ClientAgrees(me, troop);
			TapAndWait(Field<UIButton>(equip, "UnEquipButton"));
			TapAndWait(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBasic.execButton);
			Assert.Equal(0, troop.WeaponNo);
			Assert.Equal(2, me.Weapons[101]);
			ClientAgrees(me, troop);

			// The sale: the item list's weapon row, the count's yes and the confirm's yes sell one for 200 gold.
			OpenTroopsMenu(home, HomeButtonType.sell);
			TapAndWait(Field<UIButton>(Contents.getContents<GUI_TownB_CashOut>(), "m_ItemCashOutButton"));
			TapItemRow<WeaponParameterInformation>();
			GUI_TownB_ItemList items = Contents.getContents<GUI_TownB_ItemList>();
			TapAndWait(Field<UIButton>(Field<object>(items, "_selectSellNum"), "_yesButton"));
			TapAndWait(Field<UIButton>(Field<object>(items, "_confirmSell"), "_yesButton"));
			Assert.Equal(1, me.Weapons[101]);
			Assert.Equal(600, me.Gold);
			ClientAgrees(me, troop);

			// The sale's guardian list: a guardian's row, the sale's button and the confirm's sell (500 gold).
			OpenTroopsMenu(home, HomeButtonType.sell);
			TapAndWait(Field<UIButton>(Contents.getContents<GUI_TownB_CashOut>(), "m_GuardianCashOutButton"));
			GUI_TownB_GuardianList guardians = Contents.getContents<GUI_TownB_GuardianList>();
			int uid = TelretiaOnlineProc.GetRefIndex(sold.UGuardianIdx, TelretiaOnlineProc.uIdxType.GUARDIAN);
			TapAndWait(Field<kgRingScrollView>(guardians, "scrollView").getWigets().Select(w => w.GetComponent<GUI_TownB_GuardianSimpleView>())
				.First(v => v.gameObject.activeInHierarchy && ((GuardianData)v.userdata).UID == uid));
			TapAndWait(Contents.mainContentSide.sellInfo.sellButton);
			Assert.StartsWith("500ゴールドで", Field<UILabel>(Field<object>(guardians, "confirmSell"), "message").text);
			TapAndWait(Field<UIButton>(Field<object>(guardians, "confirmSell"), "sellButton"));
			Assert.Equal(new[] { kept }, me.Guardians);
			Assert.Single(ShareDefenseDB.Instance.GetGuardianDataSet());
			Assert.Equal(1100, me.Gold);
			ClientAgrees(me, troop);
		}

		[Fact]
		public void AfterAGuardianSaleTheNextSalesConfirmClosesWithOneCancelAndTheBackKeyLeavesTheList()
		{
			GameServer.PlayerData me = NewPlayer();
			GameServer.GuardianData[] sold = { m_Server.World.AddGuardian(me, Player.MasterData.Guardian, 1), m_Server.World.AddGuardian(me, Player.MasterData.Guardian, 1) };
			OpenTroopsMenu(EnterTown(), HomeButtonType.sell);
			TapAndWait(Field<UIButton>(Contents.getContents<GUI_TownB_CashOut>(), "m_GuardianCashOutButton"));
			GUI_TownB_GuardianList guardians = Contents.getContents<GUI_TownB_GuardianList>();
			object confirm = Field<object>(guardians, "confirmSell");
			TapAndWait(Field<kgRingScrollView>(guardians, "scrollView").getComponentByItemIndex<GUI_TownB_GuardianSimpleView>(0));
			TapAndWait(Contents.mainContentSide.sellInfo.sellButton);
			TapAndWait(Field<UIButton>(confirm, "sellButton"));
			Assert.Single(me.Guardians);

			// The list stays up after the sale: the next guardian's confirm, its cancel, then the back key leaves the list.
			TapAndWait(Field<kgRingScrollView>(guardians, "scrollView").getComponentByItemIndex<GUI_TownB_GuardianSimpleView>(0));
			TapAndWait(Contents.mainContentSide.sellInfo.sellButton);
			TapAndWait(Field<UIButton>(confirm, "cancelButton"));
			Assert.False(Field<GameObject>(confirm, "window").activeSelf);
			StandIn.PressKey(KeyCode.Escape);
			StepUntilAPersonIsAwaited();
			Assert.False(guardians.gameObject.activeInHierarchy);
		}

		[Fact]
		public void AfterASingleWeaponsSaleTheBackKeyLeavesTheItemList()
		{
			GameServer.PlayerData me = NewPlayer();
			me.Weapons[101] = 1;
			OpenTroopsMenu(EnterTown(), HomeButtonType.sell);
			TapAndWait(Field<UIButton>(Contents.getContents<GUI_TownB_CashOut>(), "m_ItemCashOutButton"));
			GUI_TownB_ItemList items = Contents.getContents<GUI_TownB_ItemList>();

			// A single weapon's row opens the confirm with no count asked, and its yes sells it; then the back key leaves the list.
			TapItemRow<WeaponParameterInformation>();
			TapAndWait(Field<UIButton>(Field<object>(items, "_confirmSell"), "_yesButton"));
			Assert.Empty(me.Weapons);
			StandIn.PressKey(KeyCode.Escape);
			StepUntilAPersonIsAwaited();
			Assert.False(items.gameObject.activeInHierarchy);
		}

		[Fact]
		public void AWeaponPickedForATroopShowsItsLevelUnchanged()
		{
			GameServer.PlayerData me = NewPlayer();
			GameServer.TroopsData troop = AddTroops(me, Player.MasterData.FirstTroop, lvl: 3);
			me.Weapons[101] = 1;
			Home home = EnterTown();

			// The development: the troop's row, its weapon slot and the weapon's row show the troop with the weapon.
			OpenTroopsMenu(home, HomeButtonType.weaponCombine);
			TapAndWait(Contents.getContents<GUI_TownB_WeaponCombine>().DevelopmentButton);
			TapAndWait(Field<kgRingScrollView>(Contents.getContents<GUI_TownB_TroopsList>(), "_mScroll").getComponentByItemIndex<GUI_TownB_UnitSimpleView>(0));
			GUI_TownB_EquipmentWeapon equip = Contents.getContents<GUI_TownB_EquipmentWeapon>();
			TapAndWait(equip.EquipWeaponRoot);
			TapItemRow<WeaponParameterInformation>();
			Assert.Equal("3", Field<UILabel>(Field<GUI_TownB_DetailTroopsView>(equip, "_detailTroopsView"), "m_costLevelLabel").text);
		}
	}
}
