using System.Linq;
using UnityEngine;

/// <summary>
/// アイテムデータ
/// The item master: weapons, weapon and evolution materials, tickets and the gold an item sells
/// for. Like CrystalData it is an asset in the GameData bundle, loaded again on each call; a
/// missing asset gives empty tables and 0 gold.
/// </summary>
public class ItemData : ScriptableObject
{
	/// <summary>武器の効果(2枠)</summary>
	[System.Serializable]
	public class AdvantageParameter
	{
		public Share.WEAPON_ADVANTAGE_TYPE Type1;
		public int Value1;
		public Share.WEAPON_ADVANTAGE_TYPE Type2;
		public int Value2;
	}

	/// <summary>装備条件: what kind of condition, and which attack type, element or troops type.</summary>
	[System.Serializable]
	public class ConditionParameter
	{
		public Share.WEAPON_CONDITION_TYPE Type;
		public int Index;
	}

	/// <summary>属性の有効化パラメータ</summary>
	[System.Serializable]
	public class EfficaciousParameter
	{
	}

	/// <summary>武器パラメータ</summary>
	[System.Serializable]
	public class WeaponParam
	{
		public int WeaponNo;
		public string WeaponName;
		public string ShortName;
		public string InfomationText;
		public Share.WEAPON_TYPE WeaponType;
		public Share.RARITY Rarity;
		public Share.ELEMENT_TYPE WeaponTypeElement;
		public AdvantageParameter AdvantageParam = new AdvantageParameter();
		public ConditionParameter ConditionUnit = new ConditionParameter();
		public ConditionParameter ConditionElement = new ConditionParameter();
		public ConditionParameter ConditionType = new ConditionParameter();
		public EfficaciousParameter EfficaciousParam = new EfficaciousParameter();
		// 武器レシピ
		public bool IsRecipe;
		public int[] MaterialNos;
		public int ProductGold;
		public int BarrackLevel;
	}

	/// <summary>素材(武器強化素材・進化素材)パラメータ</summary>
	[System.Serializable]
	public class MaterialParam
	{
		public int No;
		public string Name;
		public string InfomationText;
		public Share.RARITY Rarity;
	}

	/// <summary>チケットパラメータ</summary>
	[System.Serializable]
	public class TicketParam
	{
		public int No;
		public string Name;
		public int IconNo;
		public string InfomationText;
		public Share.RARITY Rarity;
		public Share.TICKET_TYPE TicketType;
		public int Bonus;
	}

	/// <summary>売却価格: the gold one item of a rank sells for.</summary>
	[System.Serializable]
	public class SellPriceParam
	{
		public int Rank;
		public int WeaponSellingPrice;
		public int WeaponMaterialSellingPrice;
		public int EvolutionMaterialSellingPrice;
	}

	public WeaponParam[] WeaponParams;
	public MaterialParam[] WeaponMaterialParams;
	public MaterialParam[] EvolutionMaterialParams;
	public TicketParam[] TicketParams;
	public SellPriceParam[] SellPriceParams;

	public static string ASSET_BUNDLE_LOAD_NAME = "GameData/ItemDataAsset";

	public static ItemData LoadAsset()
	{
		return TelretiaAssetBundle.Load(ASSET_BUNDLE_LOAD_NAME, "GameData", false) as ItemData;
	}

	public static WeaponParam[] GetWeaponParams()
	{
		var data = LoadAsset();
		return (data && data.WeaponParams != null) ? data.WeaponParams : new WeaponParam[0];
	}

	/// <summary>The weapon of that number, or null.</summary>
	public static WeaponParam GetWeaponParam(int weaponNo)
	{
		return GetWeaponParams().FirstOrDefault(p => p.WeaponNo == weaponNo);
	}

	static SellPriceParam GetSellPriceParam(int rank)
	{
		var data = LoadAsset();
		return (data && data.SellPriceParams != null) ? data.SellPriceParams.FirstOrDefault(p => p.Rank == rank) : null;
	}

	public static int GetGoldSellWeapon(int rank)
	{
		var param = GetSellPriceParam(rank);
		return param != null ? param.WeaponSellingPrice : 0;
	}

	public static int GetGoldSellWeaponMaterial(int rank)
	{
		var param = GetSellPriceParam(rank);
		return param != null ? param.WeaponMaterialSellingPrice : 0;
	}

	public static int GetGoldSellEvolutionMaterial(int rank)
	{
		var param = GetSellPriceParam(rank);
		return param != null ? param.EvolutionMaterialSellingPrice : 0;
	}
}

/// <summary>
/// Turns the item master (ItemData) into the information classes GameDataHolder fills the item
/// tables with.
/// </summary>
public static class ItemDataLoader
{
	public static Share.ItemMaterialParameterInformation[] LoadWeaponMaterialInfos()
	{
		var data = ItemData.LoadAsset();
		return ToInfos((data && data.WeaponMaterialParams != null) ? data.WeaponMaterialParams : new ItemData.MaterialParam[0]);
	}

	public static Share.ItemMaterialParameterInformation[] LoadEvolutionMaterialInfos()
	{
		var data = ItemData.LoadAsset();
		return ToInfos((data && data.EvolutionMaterialParams != null) ? data.EvolutionMaterialParams : new ItemData.MaterialParam[0]);
	}

	public static Share.TicketInformation[] LoadTicketInfos()
	{
		var data = ItemData.LoadAsset();
		var tickets = (data && data.TicketParams != null) ? data.TicketParams : new ItemData.TicketParam[0];
		return tickets.Select(t => new Share.TicketInformation(t.No, t.Name, t.IconNo, t.InfomationText, t.Rarity, t.TicketType, t.Bonus)).ToArray();
	}

	static Share.ItemMaterialParameterInformation[] ToInfos(ItemData.MaterialParam[] materials)
	{
		return materials.Select(m => new Share.ItemMaterialParameterInformation(m.No, m.Name, m.InfomationText, m.Rarity)).ToArray();
	}
}
