using System;
using System.Collections.Generic;
using System.Linq;
using Share;

/// <summary>
/// More of the troops data base: the exp table reads, the home screen's
/// troops and the random line-up picks (the requests and the rest: ShareTroopsDB.Requests.cs).
/// </summary>
public partial class ShareTroopsDB
{
	/// <summary>a troop of every kind at its default level (built from the master data)</summary>
	public TroopsData[] DefaultLevelTroopsDataSet = new TroopsData[0];

	/// <summary>the level row of the troop kind's level table for level (null when none)</summary>
	public TroopsLevelParameterInformation GetLevelInfo(TroopsInformation info, int level)
	{
		if (info == null)
		{
			return null;
		}
		TroopsParameterInformation param = info.PLVMaster;
		return m_levelInfos.FirstOrDefault(row => row != null && row.LevelType == param.LevelType && row.LvTypeSubIndex == param.LvTypeSubIndex && row.Level == level);
	}

	/// <summary>the exp the kind troopNo needs to go from level to level + 1 (0 when no row)</summary>
	public int GetTotalExpRequireNextLevelUp(int level, int troopNo, int exp)
	{
		TroopsLevelParameterInformation row = GetLevelInfo(GetTroopsInfoByNo(troopNo), level + 1);
		return (row != null) ? row.Exp : 0;
	}

	public int GetTotalExpRequireNextLevelUp(RARITY rarity, int troopNo, int level)
	{
		return GetTotalExpRequireNextLevelUp(level, troopNo, 0);
	}

	/// <summary>
	/// The level a troop reaches with totalExp exp from level 1 (held under its max level), and
	/// in keepExp the exp still needed for the level after it (0 at the max level).
	/// </summary>
	public int GetTroopsLevelByTotalExp(TroopsData troops, long totalExp, out int keepExp)
	{
		keepExp = 0;
		if (troops == null)
		{
			return 1;
		}
		int level = 1;
		long rest = totalExp;
		while (level < troops.MaxLevel)
		{
			TroopsLevelParameterInformation row = GetLevelInfo(troops, level + 1);
			if (row == null)
			{
				break;
			}
			if (rest < row.Exp)
			{
				keepExp = (int)(row.Exp - rest);
				break;
			}
			rest -= row.Exp;
			level++;
		}
		return level;
	}

	public TroopsData[] GetHomeBackTroops()
	{
		return m_parties[0].GetTroopsDataSet().Where(data => data != null).ToArray();
	}

	public bool IsExistHomeBackTroops(int uid)
	{
		return GetHomeBackTroops().Any(data => data.UID == uid);
	}

	/// <summary>the order a random line-up is shown in: by cost, then attack, highest first</summary>
	public ShareUtils.OrderInfo<TroopsData>[] GetTroopsSetectOrderInfo()
	{
		return new ShareUtils.OrderInfo<TroopsData>[] {
			new ShareUtils.OrderInfo<TroopsData>(data => data.PLVMaster.Cost, true),
			new ShareUtils.OrderInfo<TroopsData>(data => data.Attack, true),
		};
	}

	/// <summary>
	/// Picks up to num troops of baseSet whose uids are not in unSelectUidList, keeping
	/// randomCost (the cost picked so far, raised by each pick) within totalCost; the picked
	/// uids go into unSelectUidList. At random, or the cheapest first when fillCheapest.
	/// </summary>
	public TroopsData[] SelectRandomEditTroopsDataSet(TroopsData[] baseSet, int num, int totalCost, ref int randomCost, List<int> unSelectUidList, bool fillCheapest = false)
	{
		List<int> unSelect = unSelectUidList ?? new List<int>();
		List<TroopsData> candidates = (baseSet ?? new TroopsData[0]).Where(data => data != null && !unSelect.Contains(data.UID)).ToList();
		IEnumerable<TroopsData> ordered = fillCheapest
			? candidates.OrderBy(data => data.PLVMaster.Cost)
			: (IEnumerable<TroopsData>)ShareUtils.GetAnyRandom(candidates, candidates.Count, false);
		List<TroopsData> picked = new List<TroopsData>();
		foreach (TroopsData data in ordered)
		{
			if (picked.Count >= num)
			{
				break;
			}
			if (randomCost + data.PLVMaster.Cost > totalCost)
			{
				continue;
			}
			randomCost += data.PLVMaster.Cost;
			unSelect.Add(data.UID);
			picked.Add(data);
		}
		return picked.ToArray();
	}
}
