using UnityEngine;

/// <summary>
/// More of the preset defense asset, as GameDataHolder's debug settings read it: whether the
/// preset is used, its shield, the VIP protection and the PvP enemy teams it sets.
/// </summary>
public partial class PresetDefenseData
{
	/// <summary>the VIP protection the debug PvP takes</summary>
	public bool VipProtect;
}
