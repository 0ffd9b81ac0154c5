using System;

namespace Share
{
	/// <summary>
	/// One level row of a level type: the exp that level needs and what the level adds to the
	/// troop's parameters; filled by GameDataHolder from GeneralLevelParameter (short names
	/// qdb..qdj) or by ShareDummyData.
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

		public LEVEL_TYPE qdb { get { return LevelType; } set { LevelType = value; } }
		public int ࡳ { get { return LvTypeSubIndex; } set { LvTypeSubIndex = value; } }
		public int qdc { get { return Level; } set { Level = value; } }
		public int qdd { get { return Exp; } set { Exp = value; } }
		/// <summary>The experience the level needs (the level-up detail shows it).</summary>
		public int qde { get { return UsePopulationAdd; } set { UsePopulationAdd = value; } }
		public int qdf { get { return SortieGaugeAdd; } set { SortieGaugeAdd = value; } }
		public int qdg { get { return AttackAdd; } set { AttackAdd = value; } }
		public int qdh { get { return RangeAttackAdd; } set { RangeAttackAdd = value; } }
		public int qdi { get { return MaxVitalityAdd; } set { MaxVitalityAdd = value; } }
		public int qdj { get { return BasePopulationAdd; } set { BasePopulationAdd = value; } }
	}
}
