using System.Linq;
using Share;
using UnityEngine;
using Xunit;

/// <summary>
/// The weapons and guardians job over WebAPI to the game-server stand-in, through the calls the screens make: making a
/// weapon from its recipe (GUI_TownB_ProductWeapon: TelretiaOnlineProc.GenerateWeapon), equipping and taking it off
/// (GUI_TownB_EquipmentWeapon: ShareCombine.EquipWeaponAsync / UnEquipWeaponAsync), selling it (ShareShop.SellItemAsync),
/// the first guardian (SELDANOR.Battle.makeInitGuardian), its lock (GUI_TownB_GuardianList: ShareDefenseDB.LockGuardianAsync)
/// and its sale (ShareShop.SellGuardianAsync).
/// </summary>
public sealed class WeaponsJobTests : MasterDataTest
{
	// The item master: weapon 101, made from two of weapon material 1 for 300 gold, as the server's recipe.
	public WeaponsJobTests() : base(() => StandIn.ResourceBuilders[ItemData.ASSET_BUNDLE_LOAD_NAME] = () =>
	{
		ItemData items = ScriptableObject.CreateInstance<ItemData>();
		items.WeaponParams = new[] { new ItemData.WeaponParam { WeaponNo = 101, WeaponName = "Sword", IsRecipe = true, MaterialNos = new[] { 1, 1 }, ProductGold = 300, BarrackLevel = 1 } };
		items.WeaponMaterialParams = new[] { new ItemData.MaterialParam { No = 1, Name = "Iron" } };
		return items;
	})
	{
	}

	[Fact]
	public void AWeaponIsMadeFromItsRecipeEquippedTakenOffAndSold()
	{
		GameServer.TroopsData troop = Give(2001);
		m_Me.WeaponMaterials[1] = 3;
		m_Me.Gold = 1000;
		Run(TelretiaOnlineProc.UpdateTroops());
		Run(TelretiaOnlineProc.UpdateWeaponMaterials());

		WeaponParameterInformation made = null;
		SERVER_BARRACKS_CODE code = SERVER_BARRACKS_CODE.UNKNOWN;
		Run(TelretiaOnlineProc.GenerateWeapon(101, (weapon, grade, barracks, server) => { made = weapon; code = barracks; }));
		Assert.Equal(SERVER_BARRACKS_CODE.OK, code);
		Assert.Equal(101, made.WeaponId);
		Assert.Equal(1, m_Me.Weapons[101]);
		Assert.Equal(1, m_Me.WeaponMaterials[1]);
		Assert.Equal(700, m_Me.Gold);
		Assert.Equal(1, ShareItemDB.Instance.GetWeaponStoreList().Single(w => w.ItemNo == 101).Amount);

		code = Answer<SERVER_BARRACKS_CODE>(done => ShareCombine.Instance.EquipWeaponAsync(Held(troop), made, (barracks, server) => done(barracks)));
		Assert.Equal(SERVER_BARRACKS_CODE.OK, code);
		Assert.Equal(101, troop.WeaponNo);
		Assert.Empty(m_Me.Weapons);
		Assert.Equal(101, Held(troop).WeaponNo);

		code = Answer<SERVER_BARRACKS_CODE>(done => ShareCombine.Instance.UnEquipWeaponAsync(Held(troop), (barracks, server) => done(barracks)));
		Assert.Equal(SERVER_BARRACKS_CODE.OK, code);
		Assert.Equal(0, troop.WeaponNo);
		Assert.Equal(1, m_Me.Weapons[101]);

		SERVER_CASTLE_CODE sold = Answer<SERVER_CASTLE_CODE>(done => ShareShop.Instance.SellItemAsync(made, 1, (castle, server) => done(castle)));
		Assert.Equal(SERVER_CASTLE_CODE.OK, sold);
		Assert.Empty(m_Me.Weapons);
		Assert.Equal(700 + m_Server.World.WeaponSellGold, m_Me.Gold);
		Assert.Equal(m_Me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);
	}

	[Fact]
	public void TheFirstGuardianIsGivenOnceAndIsLockedUnlockedAndSold()
	{
		SELDANOR.Battle.makeInitGuardian(m_Online);
		WaitFor(SELDANOR.Battle.isDone);
		Assert.False(SELDANOR.Battle.isError());
		GameServer.GuardianData first = Assert.Single(m_Me.Guardians);
		Assert.Equal(first.UGuardianIdx, SELDANOR.Battle.getMakeInitGuardianResult().uGuardianIdx);
		Assert.Equal(m_Server.World.InitGuardianCrystal, first.No);

		// Only the first: a player who holds one is refused.
		SELDANOR.Battle.makeInitGuardian(m_Online);
		WaitFor(SELDANOR.Battle.isDone);
		Assert.True(SELDANOR.Battle.isError());
		Assert.Single(m_Me.Guardians);

		Run(TelretiaOnlineProc.UpdateGuardians());
		Share.GuardianData guardian = Assert.Single(ShareDefenseDB.Instance.GetGuardianDataSet());
		foreach (bool isLock in new[] { true, false })
		{
			SERVER_CODE locked = Answer<SERVER_CODE>(done => ShareDefenseDB.Instance.LockGuardianAsync(guardian.UID, isLock, (state, server) => done(server)));
			Assert.Equal(SERVER_CODE.OK, locked);
			Assert.Equal(isLock ? 1 : 0, first.IsProtect);
		}

		int gold = m_Me.Gold;
		SERVER_CASTLE_CODE sold = Answer<SERVER_CASTLE_CODE>(done => ShareShop.Instance.SellGuardianAsync(new[] { guardian }, (castle, server) => done(castle)));
		Assert.Equal(SERVER_CASTLE_CODE.OK, sold);
		Assert.Empty(m_Me.Guardians);
		Assert.Equal(gold + m_Server.World.GuardianSellGold, m_Me.Gold);
		Assert.Empty(ShareDefenseDB.Instance.GetGuardianDataSet());
	}
}
