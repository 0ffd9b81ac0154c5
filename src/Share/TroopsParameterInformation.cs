using System;

namespace Share
{
	/// <summary>
	/// A troop's fixed master parameters (one per troop number), filled from GameData's
	/// GeneralParameter by GameDataHolder.CreateTroopsInfos.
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


		/// <summary>a troop kind is never a boss (bosses are guardians, which have their own master data)</summary>
		public bool isBossType { get { return false; } }
		/// <summary>the troop number as the gacha animation takes it (text)</summary>
		public string charaID { get { return TroopsID.ToString(); } }
	}
}
