using System;

namespace Share
{
	/// <summary>
	/// One level row of a level type: the exp that level needs and what the level adds to the
	/// troop's parameters; filled by GameDataHolder from GeneralLevelParameter or by
	/// ShareDummyData.
	/// </summary>
	[Serializable]
	public class TroopsLevelParameterInformation
	{
		public LEVEL_TYPE LevelType;
		public int LvTypeSubIndex;
		public int Level;
		public int Exp;
		public int UsePopulationAdd;
		public int SortieGaugeAdd;
		public int AttackAdd;
		public int RangeAttackAdd;
		public int MaxVitalityAdd;
		public int BasePopulationAdd;

		/// <summary>The experience the level needs (the level-up detail shows it).</summary>
	}
}
