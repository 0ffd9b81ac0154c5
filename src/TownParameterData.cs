using UnityEngine;

/// <summary>
/// The town's master tables: castle ranks, barracks, plant and defense levels, and the
/// "finish now for jewels" tables of level-ups and products. The game keeps them in the
/// "TownParameterData" resource; Current is that asset, or an empty table set when it is not
/// there.
/// </summary>
public class TownParameterData : ScriptableObject
{
	public const string RESOURCE_PATH = "TownParameterData";

	public Share.CastleRankInformation[] castleRankInfos = new Share.CastleRankInformation[0];
	public Share.BarracksLevelInformation[] barracksLevelInfos = new Share.BarracksLevelInformation[0];
	public Share.PlantLevelInformation[] plantLevelInfos = new Share.PlantLevelInformation[0];
	public Share.DefenseLevelInformation[] defenseLevelInfos = new Share.DefenseLevelInformation[0];
	public Share.TimeToRequireJewelInformation[] factoryLevelUpRequireJewelInfos = new Share.TimeToRequireJewelInformation[0];
	public Share.TimeToRequireJewelInformation[] productCompleteRequireJewelInfos = new Share.TimeToRequireJewelInformation[0];

	static TownParameterData s_current;

	public static TownParameterData Current
	{
		get
		{
			if (s_current == null)
			{
				s_current = Resources.Load<TownParameterData>(RESOURCE_PATH);
				if (s_current == null)
				{
					s_current = ScriptableObject.CreateInstance<TownParameterData>();
				}
			}
			return s_current;
		}
		set { s_current = value; }
	}

	public static Share.CastleRankInformation[] CastleRankInfos() { return Current.castleRankInfos; }
	public static Share.BarracksLevelInformation[] LoadBrracksLevelInfos() { return Current.barracksLevelInfos; }
	public static Share.PlantLevelInformation[] LoadPlantLevelInfos() { return Current.plantLevelInfos; }
	public static Share.DefenseLevelInformation[] LoadDefenseLevelInfos() { return Current.defenseLevelInfos; }
	public static Share.TimeToRequireJewelInformation[] LoadFactoryLevelUpRequireJewelInfos() { return Current.factoryLevelUpRequireJewelInfos; }
	public static Share.TimeToRequireJewelInformation[] LoadProductCompleteRequireJewelInfos() { return Current.productCompleteRequireJewelInfos; }
}
