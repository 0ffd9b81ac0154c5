using System.Linq;
using Share;
using UnityEngine;
using Xunit;

/// <summary>
/// The weapons and guardians job over WebAPI to the game-server stand-in, through the calls the screens make: making a
/// weapon from its recipe (GUI_TownB_ProductWeapon: TelretiaOnlineProc.GenerateWeapon), equipping and taking it off
/// (GUI_TownB_EquipmentWeapon: ShareCombine.EquipWeaponAsync / UnEquipWeaponAsync), selling it (ShareShop.SellItemAsync),
/// and a guardian's lock (GUI_TownB_GuardianStatus: ShareDefenseDB.LockGuardianAsync).
/// </summary>
public sealed class WeaponsJobTests : MasterDataTest
{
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
	public void AGuardianIsLockedAndUnlocked()
	{
		GameServer.GuardianData held = m_Server.World.AddGuardian(m_Me, Player.MasterData.Guardian, 1);
		Run(TelretiaOnlineProc.UpdateGuardians());
		Share.GuardianData guardian = Assert.Single(ShareDefenseDB.Instance.GetGuardianDataSet());
		foreach (bool isLock in new[] { true, false })
		{
			SERVER_CODE locked = Answer<SERVER_CODE>(done => ShareDefenseDB.Instance.LockGuardianAsync(guardian.UID, isLock, (state, server) => done(server)));
			Assert.Equal(SERVER_CODE.OK, locked);
			Assert.Equal(isLock ? 1 : 0, held.IsProtect);
		}
	}
}
