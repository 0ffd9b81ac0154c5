using System;

namespace Share
{
	
	/// 協力探索隊データ
	public class ExploreHelperTroopsData : HelperTroopsData
	{
		
		/// このマイユニットの探索出身地
		public AREA livingArea;
		
		/// <summary>
		/// Home area, kept next to the living area so exploreRequireInfo can be matched against
		/// helper troops.
		/// </summary>
		public AREA homeArea;
		
		public ExploreHelperTroopsData(int troopsSlotType, int id, int generalId, int level, int hp, int atk, int def, bool isEvolution, string name, int linkSoul1SlotId, int linkSoul2SlotId, System.DateTime evoDate, AREA livingArea, AREA homeArea) : base(troopsSlotType, id, generalId, level, hp, atk, def, isEvolution, name, linkSoul1SlotId, linkSoul2SlotId, evoDate)
		{
			this.livingArea = livingArea;
			this.homeArea = homeArea;
		}
	}
}
