/*
 * Extends helper troop data with a living and a home area. Its two view properties build a new
 * object on each read, copying the helper troop's kind from ShareTroopsDB and its attack and level
 * from HelperTroops.
 */
using System;

namespace Share
{
	
	/// 協力探索隊データ
	public class ExploreHelperTroopsData : HelperTroopsData
	{
		
		/// このマイユニットの探索出身地
		public AREA livingArea;
		
		public AREA homeArea;
		
		/// <summary>
		/// The helper's troop as the helper select list shows and sorts it: its kind (troops
		/// type, rarity, element, role), its attack and level.
		/// </summary>
		public class HelperUnitInfo
		{
			public class TroopsUnit { public TROOPS_TYPE cost_up_cat; }
			public class UnitBase { public RARITY rarity; public ELEMENT_TYPE element; }
			public TroopsUnit troopsUnitInfo = new TroopsUnit();
			public UnitBase unitBaseInfoClient = new UnitBase();
		}
		public class HelperBattleParam
		{
			public class BaseInfo { public UNIT_TYPE unit_type; }
			public int attack;
			public int lv;
			public BaseInfo baseInfo = new BaseInfo();
		}
		/// <summary>
		/// When TroopsId isn't found in ShareTroopsDB, every field of the returned object keeps its
		/// default value.
		/// </summary>
		public HelperUnitInfo unitInfo
		{
			get
			{
				HelperUnitInfo unit = new HelperUnitInfo();
				TroopsInformation info = ShareTroopsDB.Instance.GetTroopsInfoByNo(TroopsId);
				if (info != null)
				{
					unit.troopsUnitInfo.cost_up_cat = info.Detail.TroopsType;
					unit.unitBaseInfoClient.rarity = info.rarity;
					unit.unitBaseInfoClient.element = info.PLVMaster.ElementType;
				}
				return unit;
			}
		}
		/// <summary>
		/// Attack and level come from HelperTroops, and unit type comes from the troops info. Each
		/// part is filled only when its source is non-null, so a missing source leaves 0 or the
		/// enum's zero value.
		/// </summary>
		public HelperBattleParam unitBtlPrmInfo
		{
			get
			{
				HelperBattleParam param = new HelperBattleParam();
				TroopsData data = HelperTroops;
				if (data != null)
				{
					param.attack = data.Attack;
					param.lv = data.Level;
				}
				TroopsInformation info = ShareTroopsDB.Instance.GetTroopsInfoByNo(TroopsId);
				if (info != null)
				{
					param.baseInfo.unit_type = info.PLVMaster.UnitType;
				}
				return param;
			}
		}
		
		/// <summary>
		/// Passes the helper fields to the base constructor unchanged and only stores the two areas
		/// here.
		/// </summary>
		public ExploreHelperTroopsData(int troopsSlotType, int id, int generalId, int level, int hp, int atk, int def, bool isEvolution, string name, int linkSoul1SlotId, int linkSoul2SlotId, System.DateTime evoDate, AREA livingArea, AREA homeArea) : base(troopsSlotType, id, generalId, level, hp, atk, def, isEvolution, name, linkSoul1SlotId, linkSoul2SlotId, evoDate)
		{
			this.livingArea = livingArea;
			this.homeArea = homeArea;
		}
	}
}
