using System;

namespace Share
{
	/// <summary>
	/// A troop's fixed master parameters (one per troop number), filled from GameData's
	/// GeneralParameter by GameDataHolder.CreateTroopsInfos. The loaders set them under short
	/// names (qcl, qcm...); the readable names are the same values.
	/// </summary>
	[Serializable]
	public class TroopsParameterInformation
	{
		/// <summary>Each limit exceed raises the max level by this much.</summary>
		public const int LEVEL_UP_PER_LIMIT_EXCEED = 2;

		public int TroopsID;
		public RARITY Rarity;
		public int SortieGauge;
		public int UsePopulation;
		public int Attack;
		public int RangeAttack;
		public ATTACK_ICON_TYPE AttackType;
		public UNIT_TYPE UnitType;
		public ELEMENT_TYPE ElementType;
		public int Cost;
		public LEVEL_TYPE LevelType;
		public int LvTypeSubIndex;
		/// <summary>max level with no limit exceed</summary>
		public int MaxLevel;
		/// <summary>how many limit exceeds the troop takes</summary>
		public int maxCornerCount;
		/// <summary>1 for a training troop</summary>
		public int Training;
		public int BasePopulation;

		/// <summary>
		/// The max level after count limit exceeds: MaxLevel plus 2 a limit exceed, count held
		/// inside 0 .. maxCornerCount (a UR with table max 80 has MaxLevel 60 and 10 exceeds).
		/// </summary>
		public int GetMaxLevelByLimitExceedCount(int count)
		{
			if (count < 0)
			{
				count = 0;
			}
			if (count > maxCornerCount)
			{
				count = maxCornerCount;
			}
			return MaxLevel + count * LEVEL_UP_PER_LIMIT_EXCEED;
		}

		public int ࢂ { get { return TroopsID; } set { TroopsID = value; } }
		public int qcl { get { return TroopsID; } set { TroopsID = value; } }
		public int CollectTroopsID { get { return TroopsID; } }
		public RARITY qcm { get { return Rarity; } set { Rarity = value; } }
		public RARITY rarity { get { return Rarity; } }
		public RARITY unitRarity { get { return Rarity; } }
		public int ࢉ { get { return SortieGauge; } set { SortieGauge = value; } }
		public int qcn { get { return UsePopulation; } set { UsePopulation = value; } }
		public int PopulationValue { get { return UsePopulation; } }
		public int qco { get { return Attack; } set { Attack = value; } }
		public int ࢳ { get { return RangeAttack; } set { RangeAttack = value; } }
		public ATTACK_ICON_TYPE ࠊ { get { return AttackType; } set { AttackType = value; } }
		public ATTACK_ICON_TYPE attackType { get { return AttackType; } }
		public ATTACK_ICON_TYPE AttackIconType { get { return AttackType; } }
		public UNIT_TYPE qcq { get { return UnitType; } set { UnitType = value; } }
		public ELEMENT_TYPE qcp { get { return ElementType; } set { ElementType = value; } }
		public ELEMENT_TYPE elementType { get { return ElementType; } }
		public int ࢋ { get { return Cost; } set { Cost = value; } }
		public int cost { get { return Cost; } }
		public int BaseCost { get { return Cost; } }
		public int DispNo { get { return TroopsID; } }
		public LEVEL_TYPE ࢤ { get { return LevelType; } set { LevelType = value; } }
		public int qcr { get { return LvTypeSubIndex; } set { LvTypeSubIndex = value; } }
		public int ࡈ { get { return MaxLevel; } set { MaxLevel = value; } }
		public int qcs { get { return maxCornerCount; } set { maxCornerCount = value; } }
		public int qct { get { return Training; } set { Training = value; } }
		public int qcu { get { return BasePopulation; } set { BasePopulation = value; } }
		public int id { get { return TroopsID; } }
		public int No { get { return TroopsID; } }
		public ATTACK_ICON_TYPE attack_type { get { return AttackType; } }
		public int Id { get { return TroopsID; } }
		public int thumnail_id { get { return TroopsID; } }
		public RARITY base_rarity { get { return Rarity; } }
		public ELEMENT_TYPE element_type { get { return ElementType; } }
		public ELEMENT_TYPE elements { get { return ElementType; } }
		public ELEMENT_TYPE Attribute { get { return ElementType; } }
		public ATTACK_ICON_TYPE Type { get { return AttackType; } }
		public ATTACK_ICON_TYPE atkType { get { return AttackType; } }
		public ATTACK_ICON_TYPE type { get { return AttackType; } }
		public ELEMENT_TYPE element { get { return ElementType; } }
		public ELEMENT_TYPE Element { get { return ElementType; } }
		public UNIT_TYPE unitType { get { return UnitType; } }

		/// <summary>a troop kind is never a boss (bosses are guardians, which have their own master data)</summary>
		public bool isBossType { get { return false; } }
		/// <summary>the troop number as the gacha animation takes it (text)</summary>
		public string charaID { get { return TroopsID.ToString(); } }
	}
}
