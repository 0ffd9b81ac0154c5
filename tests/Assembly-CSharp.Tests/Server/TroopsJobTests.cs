using System;
using System.Linq;
using Share;
using UnityEngine;
using Xunit;

/// <summary>
/// A logged-in player with the Player's master data (troop kinds 2001-2010, the level table, guardian 1) loaded into
/// the game's tables (a new game data holder; ServerTest puts the old one and the builders back) and the player's data
/// taken in as the town's entry does: the set-up of the jobs whose calls refresh the player's troops and items.
/// </summary>
public abstract class MasterDataTest : LoggedInTest
{
	protected MasterDataTest(Action extraMasterData = null)
	{
		Core.GameDataHolderTests.HolderField.SetValue(null, null);
		Player.Prefabs.Register(typeof(TelretiaOnlineProc).Assembly);
		Player.MasterData.Register(typeof(TelretiaOnlineProc).Assembly);
		if (extraMasterData != null)
		{
			extraMasterData();
		}
		GameDataHolder.Instance.UpdataShareData(false);
		// what the town's entry takes of the player (TelretiaOnlineProc.CheckGeneric)
		SELDANOR.Generic.check(m_Online, "all");
		WaitFor(SELDANOR.Generic.isDone);
		GameDataHolder.Instance.SetupSharePlayerDataFromServer();
	}

	public override void Dispose()
	{
		base.Dispose();
		ShareCombine.RemoveInstance();
		ShareItemDB.RemoveInstance();
		ShareShop.RemoveInstance();
	}

	protected GameServer.TroopsData Give(int troopsNo)
	{
		GameServer.TroopsData t = new GameServer.TroopsData { UTroopsIdx = m_Server.World.NextUTroopsIdx++, TroopsNo = troopsNo };
		m_Me.Troops.Add(t);
		return t;
	}

	/// <summary>The game's copy of a troop of the server's, once the troops are loaded.</summary>
	protected static TroopsData Held(GameServer.TroopsData t)
	{
		return ShareTroopsDB.Instance.GetTroopsDataByUid(TelretiaOnlineProc.GetRefIndex(t.UTroopsIdx, TelretiaOnlineProc.uIdxType.TROOPS));
	}
}

/// <summary>
/// The troops job over WebAPI to the game-server stand-in, through the calls the troops screens make: the combine
/// (GUI_TownB_ConfirmTroopsCombine: ShareCombine.PowerUpAsync), the evolution (ShareCombine.EvolutionAsync), the
/// defense walls (GUI_TownB_EditDefense: CastleWallInformation.SetTroopsUid, then TelretiaOnlineProc.Defense_ApplyDefense),
/// the lock (GUI_TownB_TroopsStatus: ShareTroopsDB.LockTroopsAsync) and the sale (GUI_TownB_TroopsList:
/// ShareShop.SellTroopsAsync).
/// </summary>
public sealed class TroopsJobTests : MasterDataTest
{
	// Kind 2001 evolves into 2002 for 500 gold.
	public TroopsJobTests() : base(() =>
	{
		Func<UnityEngine.Object> build = StandIn.ResourceBuilders["GameData/GameDataPrefab"];
		StandIn.ResourceBuilders["GameData/GameDataPrefab"] = () =>
		{
			GameObject prefab = (GameObject)build();
			GameData.GeneralParameter first = prefab.GetComponent<GameData>().GeneralParameters[0];
			first.EvolutionGeneralNo = 2002;
			first.EvolutionCost = 500;
			return prefab;
		};
	})
	{
	}

	[Fact]
	public void CombineUsesUpTheMaterialsForExpAndGoldAndEvolutionTurnsTheTopLevelTroopIntoItsEvolvedKind()
	{
		GameServer.TroopsData main = Give(2001);
		GameServer.TroopsData food1 = Give(2002);
		GameServer.TroopsData food2 = Give(2003);
		m_Me.Gold = 1000;
		Run(TelretiaOnlineProc.UpdateTroops());
		ShareCombine.Instance.list.AddRange(new[] { Held(food1), Held(food2) });

		SERVER_BARRACKS_CODE combined = Answer<SERVER_BARRACKS_CODE>(done => ShareCombine.Instance.PowerUpAsync(Held(main), (used, grade, cost, levels, exp, code, server) => done(code)));
		Assert.Equal(SERVER_BARRACKS_CODE.OK, combined);
		Assert.Equal(new[] { main }, m_Me.Troops);
		Assert.Equal(3, main.Lvl);
		Assert.Equal(1000 - 2 * ShareCombine.COMBINE_GOLD_PER_LEVEL, m_Me.Gold);
		Assert.Equal(3, Held(main).Level);
		Assert.Null(Held(food1));

		// At the top level, with the evolution's materials and gold: the troop becomes the evolved kind at level 1.
		m_Server.World.Evolutions.Add(new GameServer.EvolutionMaster { TroopsNo = 2001, EvolvedNo = 2002, Gold = 500, MaterialNo = 201, MaterialCnt = 2 });
		main.Lvl = m_Server.World.TroopsMaxLvl;
		m_Me.EvolutionMaterials[201] = 2;
		Run(TelretiaOnlineProc.UpdateTroops());
		SERVER_BARRACKS_CODE evolved = Answer<SERVER_BARRACKS_CODE>(done =>
			ShareCombine.Instance.EvolutionAsync(Held(main), ShareTroopsDB.Instance.GetEvolutionTroopsInfo(2001), (troops, code, server) => done(code)));
		Assert.Equal(SERVER_BARRACKS_CODE.OK, evolved);
		Assert.True(ShareCombine.Instance.IsEvoSuccess);
		Assert.Equal(2002, main.TroopsNo);
		Assert.Equal(1000 - 2 * ShareCombine.COMBINE_GOLD_PER_LEVEL - 500, m_Me.Gold);
		Assert.Equal(1, main.Lvl);
		Assert.Empty(m_Me.EvolutionMaterials);
		Assert.Equal(2002, Held(main).TroopsNo);
	}

	[Fact]
	public void DefenseWallIsStoredAndOneOverItsCostComesBackWithoutADialog()
	{
		GameServer.TroopsData a = Give(2001);
		GameServer.TroopsData b = Give(2002);
		Run(TelretiaOnlineProc.UpdateTroops());
		Run(TelretiaOnlineProc.UpdateDefenseParty());
		CastleWallInformation wall = ShareDefenseDB.Instance.GetDefenseInfo().GetCastelWallInfo(0);
		wall.SetTroopsUid(0, Held(a).UID);
		wall.SetTroopsUid(1, Held(b).UID);

		SERVER_DEFENSE_CODE applied = SERVER_DEFENSE_CODE.UNKNOWN;
		Run(TelretiaOnlineProc.Defense_ApplyDefense((code, server) => applied = code));
		Assert.Equal(SERVER_DEFENSE_CODE.OK, applied);
		Assert.Equal(2, m_Me.DefenseWalls[0].Type);
		Assert.Equal(new long[] { a.UTroopsIdx, b.UTroopsIdx, 0, 0, 0 }, m_Me.DefenseWalls[0].Idx);
		Assert.All(m_Me.DefenseWalls.Skip(1), w => Assert.Equal(0, w.Type));

		// A wall of two troops where one fits: refused, the client's own result, the walls kept.
		m_Server.World.DefenseCostPerLvl = 1;
		GameServer.TroopsData c = Give(2003);
		Run(TelretiaOnlineProc.UpdateTroops());
		ShareDefenseDB.Instance.GetDefenseInfo().GetCastelWallInfo(1).SetTroopsUid(0, Held(c).UID);
		Run(TelretiaOnlineProc.Defense_ApplyDefense((code, server) => applied = code));
		Assert.Equal(SERVER_DEFENSE_CODE.SET_DEFENSE_COST_OVER, applied);
		Assert.Equal(0, m_Me.DefenseWalls[1].Type);
	}

	[Fact]
	public void LockProtectsThatTroopAndTheSaleTakesAnUnlockedOneForGold()
	{
		GameServer.TroopsData kept = Give(2001);
		GameServer.TroopsData locked = Give(2002);
		Run(TelretiaOnlineProc.UpdateTroops());

		bool state = false;
		SERVER_CODE code = Answer<SERVER_CODE>(done => ShareTroopsDB.Instance.LockTroopsAsync(Held(locked).UID, true, (isLock, c) => { state = isLock; done(c); }));
		Assert.Equal(SERVER_CODE.OK, code);
		Assert.True(state);
		Assert.Equal(1, locked.IsProtect);
		Assert.Equal(0, kept.IsProtect);
		Assert.True(Held(locked).IsLock);

		int gold = m_Me.Gold;
		SERVER_CASTLE_CODE sold = Answer<SERVER_CASTLE_CODE>(done => ShareShop.Instance.SellTroopsAsync(new[] { Held(kept) }, (c, server) => done(c)));
		Assert.Equal(SERVER_CASTLE_CODE.OK, sold);
		Assert.Equal(new[] { locked }, m_Me.Troops);
		Assert.Equal(gold + m_Server.World.TroopsSellGold, m_Me.Gold);
		Assert.Equal(m_Me.Gold, SharePlayerDB.Instance.GetPlayerData().Gold);
		Assert.Null(Held(kept));
	}
}
