using System;
using System.Linq;
using UnityEngine;

namespace Share
{
	/// <summary>
	/// More of a facility's data: its type, the gold its next level
	/// costs, its top level and the end of its level up under more names.
	/// </summary>
	public abstract partial class FactoryBaseData
	{
		public FACTORY_TYPE FactoryType
		{
			get
			{
				if (this is BarracksData) { return FACTORY_TYPE.BARRACKS; }
				if (this is PlantData) { return FACTORY_TYPE.PLANT; }
				if (this is DefenseData) { return FACTORY_TYPE.DEFENSE; }
				return FACTORY_TYPE.KING_CASTLE;
			}
		}

		/// <summary>the facility's level table</summary>
		FactoryLevelInformation[] GetLevelInfos()
		{
			ShareFactoryDB db = ShareFactoryDB.INSTANCE;
			switch (FactoryType)
			{
				case FACTORY_TYPE.BARRACKS: return db.GetBarracksLevelInfos();
				case FACTORY_TYPE.PLANT: return db.GetPlantLevelInfos();
				case FACTORY_TYPE.DEFENSE: return db.GetDefenseLevelInfos();
			}
			return new FactoryLevelInformation[0];
		}

		/// <summary>the gold the next level costs (0 at the top level)</summary>
		public int NeedGold
		{
			get
			{
				FactoryLevelInformation next = (GetLevelInfos() ?? new FactoryLevelInformation[0]).FirstOrDefault(info => info != null && info.Level == CurrentLevel + 1);
				return (next != null) ? next.NeedGold : 0;
			}
		}

		/// <summary>the facility's top level in its table</summary>
		public int rankUpMaxGrade
		{
			get { return (GetLevelInfos() ?? new FactoryLevelInformation[0]).Where(info => info != null).Select(info => info.Level).DefaultIfEmpty(CurrentLevel).Max(); }
		}
	}

	public partial class FactoryLevelInformation
	{
		[SerializeField]
		private int m_NeedGold;

		/// <summary>the gold that raising the facility to this level costs</summary>
		public int NeedGold { get { return m_NeedGold; } set { m_NeedGold = value; } }
	}

	public partial class DefenseData
	{
		[SerializeField]
		private int m_SaleRefund;

		/// <summary>the wall sale refund rate the facility gives when a wall holds none of its own</summary>
		public int SaleRefund { get { return m_SaleRefund; } set { m_SaleRefund = value; } }
	}
}
