/*
 * Holds one preset defense setup as an asset: flags, shared shield parameters, timing, counter
 * limit and team data.
 */
using UnityEngine;

public partial class PresetDefenseData : ScriptableObject
{
	//防衛データ
	public bool							IsSpecial;
	public GameDataHolder.ShieldParameter	CommonParameter;
	public bool							UsePresetTroopsData;
	public int							DefenseAreaTime;
	public int							ExCounterMax;
	public Share.VersusDefenseTeamData[]		TroopsDataset;
}
