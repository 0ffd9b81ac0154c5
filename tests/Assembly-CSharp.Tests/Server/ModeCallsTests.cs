using System;
using System.Collections;
using Share;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop, raid and PvP calls of TelretiaOnlineProc (as ShareShop / ShareRaid and the PvP screens make them) over
/// WebAPI to the game-server stand-in: what a call changes on the server is seen by the next one, and the refusals
/// the jobs branch on come back as the client's codes.
/// </summary>
public sealed class ModeCallsTests : LoggedInTest
{
	[Fact]
	public void StaminaIsListedBoughtWithJewelsAndRefusedOnceFull()
	{
		m_Me.Jewel = 8;
		m_Me.Stamina = 3;
		ShopItemData[] items = null;
		Run(TelretiaOnlineProc.Shop_UpdateStaminaInfos((list, shop, code) => items = list));
		ShopItemData refill = Assert.Single(items);

		SERVER_SHOP_CODE bought = SERVER_SHOP_CODE.BUY_STAMINA_LACK_JEWEL;
		Run(TelretiaOnlineProc.BuyStamina(refill, (shop, code) => bought = shop));
		Assert.Equal(SERVER_SHOP_CODE.OK, bought);
		Assert.Equal(m_Server.World.StaminaMax, m_Me.Stamina);
		Assert.Equal(8 - m_Server.World.StaminaProducts[0].Jewel, m_Me.Jewel);
		Assert.Equal(m_Me.Stamina, SharePlayerDB.Instance.GetPlayerData().Stamina);
		Assert.Equal(m_Me.Jewel, SharePlayerDB.Instance.GetPlayerData().Jewel);

		// A full gauge is refused without a dialog and nothing is paid.
		Run(TelretiaOnlineProc.BuyStamina(refill, (shop, code) => bought = shop));
		Assert.Equal(SERVER_SHOP_CODE.BUY_STAMINA_OVER, bought);
		Assert.Equal(8 - m_Server.World.StaminaProducts[0].Jewel, m_Me.Jewel);
	}

	[Fact]
	public void RaidBattleDamageLowersTheBossAndItsDefeatGivesTheFighterHisReward()
	{
		// The battle start clears GameDataHolder's drop list: its data prefabs, with one troop kind.
		if (!GameDataHolder.IsInstanced())
		{
			GameObject data = new GameObject("GameDataPrefabs");
			data.AddComponent<PlayerData>();
			data.AddComponent<GameData>().GeneralParameters = new[] { new GameData.GeneralParameter { GeneralNo = 2001 } };
			data.AddComponent<BossData>();
		}
		// A player with no troops nor guardians yet (the start marks what the battle adds as new).
		ShareTroopsDB.Instance.TroopsDataSet = new Share.TroopsData[0];
		ShareDefenseDB.Instance.GuardianDataSet = new GuardianData[0];
		m_Me.VsMedal = 2;
		m_Server.World.RaidBoss.MaxHp = 5000;
		RaidInfoData info = null;
		Run(TelretiaOnlineProc.Raid_GetInfo((i, raid, code) => info = i));
		Assert.Equal(RAID_STATUS.APPEARING, info.Status);
		Assert.Equal(5000, info.Hp);

		SERVER_RAID_CODE started = SERVER_RAID_CODE.START_NOT_FOUND;
		Run(TelretiaOnlineProc.Raid_StartBattle(info.Level, info.BossGuardianNo, 0, (i, raid, code) => started = raid, null));
		Assert.Equal(SERVER_RAID_CODE.OK, started);
		Assert.Equal(1, m_Me.VsMedal);
		Assert.NotNull(m_Me.Raid);

		SwipeBattle.BattleEndResult end = null;
		Run(TelretiaOnlineProc.endRaidBattle(new SwipeBattle.BattleEndParam { totalDamage = 5000 }, (r, raid, code) => end = r));
		Assert.NotNull(end);
		Assert.Null(m_Me.Raid);
		Assert.Equal(5000, m_Server.World.RaidDamageTotal);

		Run(TelretiaOnlineProc.Raid_GetInfo((i, raid, code) => info = i));
		Assert.Equal(RAID_STATUS.DEFEATED, info.Status);
		int gold = m_Me.Gold;
		RaidRewardData reward = null;
		Run(TelretiaOnlineProc.getRaidReward(info.Level, info.BossGuardianNo, (r, raid, code) => reward = r));
		Assert.NotNull(reward);
		Assert.Equal(gold, m_Me.Gold);
		Assert.Contains(m_Me.Messages, m => m.AppendDataType == GameServer.World.AppendGold && m.AppendDataCnt == m_Server.World.RaidBoss.RewardGold);
		Assert.Empty(m_Me.RaidRewards);
	}

	[Fact]
	public void PvpOpponentIsListedAStartedBattleCostsAMedalAndACancelEndsIt()
	{
		GameServer.PlayerData rival = new GameServer.PlayerData { PublicUserId = m_Server.World.NextPublicUserId++, UserName = "Rival" };
		rival.Troops.Add(new GameServer.TroopsData { UTroopsIdx = m_Server.World.NextUTroopsIdx++, TroopsNo = 2001 });
		rival.Parties[1] = new[] { rival.Troops[0].UTroopsIdx, 0L, 0L, 0L, 0L };
		m_Server.World.PlayersById[rival.PublicUserId] = rival;
		m_Me.VsMedal = 1;

		PvpPlayer[] opponents = null;
		Run(TelretiaOnlineProc.GetPvpPlayerList((wait, list, state, battle, code) => opponents = list));
		Assert.Equal(rival.PublicUserId, Assert.Single(opponents).userId);

		SERVER_BATTLE_CODE started = SERVER_BATTLE_CODE.ERROR;
		Run(TelretiaOnlineProc._StartPvpBattle(opponents[0].userId, (team, battle, code) => started = battle));
		Assert.Equal(SERVER_BATTLE_CODE.OK, started);
		Assert.Equal(0, m_Me.VsMedal);
		Assert.Equal(rival.PublicUserId, m_Me.Pvp.DefenderId);

		SERVER_BATTLE_CODE cancelled = SERVER_BATTLE_CODE.ERROR;
		Run(TelretiaOnlineProc._CancelPvpBattle((battle, code) => cancelled = battle));
		Assert.Equal(SERVER_BATTLE_CODE.OK, cancelled);
		Assert.Null(m_Me.Pvp);
	}
}
