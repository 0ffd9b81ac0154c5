using UnityEngine;

/// <summary>
/// More of the preset defense asset, as GameDataHolder's debug settings read it: whether the
/// preset is used, its shield, the VIP protection and the PvP enemy teams it sets.
/// </summary>
public partial class PresetDefenseData
{
	/// <summary>the VIP protection the debug PvP takes</summary>
	public bool VipProtect;

	public bool presetEnable { get { return IsSpecial; } }
	public GameDataHolder.ShieldParameter shieldParam { get { return CommonParameter; } }
	public bool bProtect { get { return VipProtect; } }
	/// <summary>the debug enemy team: its index and how many</summary>
	public int baseTimeReduce { get { return DefenseAreaTime; } }
	public int protectTimeReduce { get { return ExCounterMax; } }
	public Share.VersusDefenseTeamData[] presetPvPEnemyTeamData { get { return TroopsDataset; } }
}
