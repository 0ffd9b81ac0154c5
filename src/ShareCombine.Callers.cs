using System.Collections.Generic;
using System.Linq;
using Share;

/// <summary>
/// The combine and evolution checks the troops screens make before they ask the server: the
/// gold and exp a combine gives and costs, the warning before materials are used up, the
/// evolution state of a troop and the cost over an evolution left behind.
/// </summary>
public partial class ShareCombine
{
	/// <summary>the gold one material costs to combine into mainTroops: 100 a level of the main troop</summary>
	public const int COMBINE_GOLD_PER_LEVEL = 100;

	public int GetCombineRequireGold(TroopsData mainTroops)
	{
		return (mainTroops != null) ? COMBINE_GOLD_PER_LEVEL * mainTroops.Level : 0;
	}

	/// <summary>how many materials are chosen and the gold combining them into mainTroops costs</summary>
	public void GetCombineInfo(TroopsData mainTroops, out int count, out int gold)
	{
		count = m_list.Count(material => material != null);
		gold = count * GetCombineRequireGold(mainTroops);
	}

	/// <summary>
	/// The exp one material gives mainTroops (the base exp times the material's rarity rate,
	/// the same-element rate and the success grade's rate) and the gold it costs.
	/// </summary>
	public void GetCombineInfo(TroopsData mainTroops, TroopsData material, out int exp, out int cost, SUCCESS_GRADE grade)
	{
		exp = 0;
		cost = 0;
		if (mainTroops == null || material == null)
		{
			return;
		}
		double rate = CommonData.GetCombineGetExpRateByRarity(material.PLVMaster.Rarity) * CommonData.GetCombineGetExpRateBySuccessGrade(grade);
		if (material.PLVMaster.ElementType == mainTroops.PLVMaster.ElementType)
		{
			rate *= CommonData.RATE_GET_EXP_BY_ELEMENT_TYPE;
		}
		exp = (int)(CommonData.COMBINE_GET_EXP * rate);
		cost = GetCombineRequireGold(mainTroops);
	}

	/// <summary>
	/// true when the materials can be used without a warning; else the warning and the
	/// materials it is about: more materials of the main troop's kind than limit exceeds left,
	/// rare (R or above) troops and/or equipped weapons (rare: R or above), troops with limit
	/// exceeds done.
	/// </summary>
	public bool CheckCombine(TroopsData mainTroops, TroopsData[] materials, out COMBLINE_TROOPS_ALERT alert, out TroopsData[] alertTroops)
	{
		TroopsData[] list = (materials ?? new TroopsData[0]).Where(material => material != null).ToArray();
		alert = COMBLINE_TROOPS_ALERT.NONE;
		alertTroops = new TroopsData[0];
		if (mainTroops != null)
		{
			TroopsData[] sameKind = list.Where(material => material.TroopsNo == mainTroops.TroopsNo).ToArray();
			if (sameKind.Length > mainTroops.PLVMaster.maxCornerCount - mainTroops.LimitExceedCount)
			{
				alert = COMBLINE_TROOPS_ALERT.EXCEED_LIMIT_OVER;
				alertTroops = sameKind;
				return false;
			}
		}
		TroopsData[] rareTroops = list.Where(material => material.PLVMaster.Rarity >= RARITY.R).ToArray();
		TroopsData[] withWeapon = list.Where(material => material.WeaponNo > 0).ToArray();
		TroopsData[] rareWeapon = withWeapon.Where(material => material.WeaponPara != null && material.WeaponPara.Rarity >= RARITY.R).ToArray();
		if (rareTroops.Length > 0 && rareWeapon.Length > 0)
		{
			alert = COMBLINE_TROOPS_ALERT.RARE_TROOPS_AND_RARE_WEAPON;
			alertTroops = rareTroops.Union(rareWeapon).ToArray();
		}
		else if (rareTroops.Length > 0 && withWeapon.Length > 0)
		{
			alert = COMBLINE_TROOPS_ALERT.RARE_TROOPS_AND_WEAPON;
			alertTroops = rareTroops.Union(withWeapon).ToArray();
		}
		else if (rareTroops.Length > 0)
		{
			alert = COMBLINE_TROOPS_ALERT.RARE_TROOPS;
			alertTroops = rareTroops;
		}
		else if (rareWeapon.Length > 0)
		{
			alert = COMBLINE_TROOPS_ALERT.RARE_WEAPON;
			alertTroops = rareWeapon;
		}
		else if (withWeapon.Length > 0)
		{
			alert = COMBLINE_TROOPS_ALERT.WEAPON;
			alertTroops = withWeapon;
		}
		else
		{
			TroopsData[] exceeded = list.Where(material => material.LimitExceedCount > 0).ToArray();
			if (exceeded.Length > 0)
			{
				alert = COMBLINE_TROOPS_ALERT.EXCEED_LIMIT_TROOPS;
				alertTroops = exceeded;
			}
		}
		return alert == COMBLINE_TROOPS_ALERT.NONE;
	}

	/// <summary>
	/// Whether troops can evolve now: a kind it evolves into, the max level, and the evolution
	/// materials and gold, which stand on the kind it evolves into.
	/// </summary>
	public EVOLUTION_TROOPS_STATE CheckCanEvolutionTroops(TroopsData troops)
	{
		TroopsInformation evolved = troops == null ? null : ShareTroopsDB.Instance.GetEvolutionTroopsInfo(troops.TroopsNo);
		if (evolved == null)
		{
			return EVOLUTION_TROOPS_STATE.NO_EVOLUTION;
		}
		if (!troops.IsMaxLevel)
		{
			return EVOLUTION_TROOPS_STATE.LACK_LEVEL;
		}
		foreach (IGrouping<int, int> need in evolved.Detail.EvolutionMaterials.GroupBy(no => no))
		{
			if (ShareItemDB.Instance.GetEvolutionMaterialStoreByNo(need.Key).Amount < need.Count())
			{
				return EVOLUTION_TROOPS_STATE.LACK_MATERIAL;
			}
		}
		if (SharePlayerDB.Instance.GetPlayerData().Gold < evolved.Detail.EvolutionCost)
		{
			return EVOLUTION_TROOPS_STATE.LACK_GOLD;
		}
		return EVOLUTION_TROOPS_STATE.EVOLUTION;
	}

	/// <summary>
	/// The cost over an evolution left: the defense first, then the explore parties (each flag
	/// is cleared as it is told); NONE when there is none. overGold is 0: the cost over is not
	/// paid in gold.
	/// </summary>
	public EDIT_TYPE CheckCostOver(out int overGold)
	{
		overGold = 0;
		if (_mDefenseOverBell)
		{
			_mDefenseOverBell = false;
			return EDIT_TYPE.DEFENSE;
		}
		if (_mExploreOverBell)
		{
			_mExploreOverBell = false;
			return EDIT_TYPE.EXPLORE;
		}
		return EDIT_TYPE.NONE;
	}
}
