using System;
using System.Collections.Generic;

/// <summary>
/// The shared TelretiaOnlineProc state that holds game data types (see TelretiaOnlineProc.State.cs).
/// </summary>
public partial class TelretiaOnlineProc
{
	/// <summary>The items held before a new-mark update, per kind.</summary>
	static List<Share.ItemStoreData> oldWeaponList;
	static List<Share.ItemStoreData> oldWeaponMaterialList;
	static List<Share.ItemStoreData> oldEvolutionMaterialList;
	static List<Share.ItemStoreData> oldTicketList;

	static Share.PVP_EXEC_STATE pvpExecState_;
	static Share.PvpRankingInformation pvpRankingInformation_;
	static List<Share.PvpPlayer> pvp_opponent_list = new List<Share.PvpPlayer>();
	static Share.SERVER_RAID_CODE __error_code = Share.SERVER_RAID_CODE.OK;

	/// <summary>The gacha list kept for the tutorial replay (see Get_TurnGachaList).</summary>
	public static List<Share.GachaData> tutorialGachaList;
}
