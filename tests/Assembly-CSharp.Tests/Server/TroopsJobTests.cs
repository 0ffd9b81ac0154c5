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
	protected MasterDataTest()
	{
		Core.GameDataHolderTests.HolderField.SetValue(null, null);
		Player.Prefabs.Register(typeof(TelretiaOnlineProc).Assembly);
		Player.MasterData.Register(typeof(TelretiaOnlineProc).Assembly);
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
/// The defense walls over WebAPI to the game-server stand-in, as the defense editor stores them (GUI_TownB_EditDefense:
/// CastleWallInformation.SetTroopsUid, then TelretiaOnlineProc.Defense_ApplyDefense).
/// </summary>
public sealed class TroopsJobTests : MasterDataTest
{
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

		// The walls held at the two troops' cost (4 and 5): a third troop on the next wall is refused, the client's own
		// result, the walls kept.
		m_Server.World.DefenseCostBase = 9;
		m_Server.World.DefenseCostPerRank = 0;
		GameServer.TroopsData c = Give(2003);
		Run(TelretiaOnlineProc.UpdateTroops());
		ShareDefenseDB.Instance.GetDefenseInfo().GetCastelWallInfo(1).SetTroopsUid(0, Held(c).UID);
		Run(TelretiaOnlineProc.Defense_ApplyDefense((code, server) => applied = code));
		Assert.Equal(SERVER_DEFENSE_CODE.SET_DEFENSE_COST_OVER, applied);
		Assert.Equal(0, m_Me.DefenseWalls[1].Type);
	}
}
