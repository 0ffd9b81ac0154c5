/*
 * Collects an explore spot's requirements from ExploreData's master entry into one object. For
 * each single-valued requirement the constructor keeps the first entry in the Require list that
 * sets it. For element and unit type it gathers every entry that sets one into an array. When the
 * spot is missing or its list is null or empty, all fields keep their defaults, so element and
 * unitType stay null.
 */
using System;
using System.Linq;

namespace Share
{
	
	[Serializable()]
	public class ExploreRequireInfo
	{
		
		[UnityEngine.SerializeField]
		private int m_minimumRanking;
		
		
		[UnityEngine.SerializeField]
		private int m_minimumLevel;
		
		
		[UnityEngine.SerializeField]
		private RARITY m_rarity;
		
		
		[UnityEngine.SerializeField]
		private ELEMENT_TYPE[] m_element;
		
		
		[UnityEngine.SerializeField]
		private UNIT_TYPE[] m_unitType;
		
		
		[UnityEngine.SerializeField]
		private TROOPS_TYPE m_troopsType;
		
		
		[UnityEngine.SerializeField]
		private AREA m_livingArea;
		
		
		[UnityEngine.SerializeField]
		private AREA m_homeArea;
		
		
		public ExploreRequireInfo (int eSpotId)
		{
			
			ExploreData.ExploreSpot exploreData = ExploreData.GetSpotInfo (eSpotId);
			if (exploreData != null) {
				System.Collections.Generic.List<ExploreData.ExploreRequirement> list = exploreData.Require;
				if (list != null && list.Count > 0) {
					ExploreData.ExploreRequirement require;
					// List order decides the value: the first entry with a rank above 0 wins, so
					// ranks 0, 3, 5 give 3. A value of 0 or NONE means no requirement.
					require = list.FirstOrDefault (o => o.Rank > 0);
					if (require != null) {
						this.m_minimumRanking = require.Rank;
					} else {
						this.m_minimumRanking = 0;
					}
					require = list.FirstOrDefault (o => o.Level > 0);
					if (require != null) {
						this.m_minimumLevel = require.Level;
					} else {
						this.m_minimumLevel = 0;
					}
					require = list.FirstOrDefault (t => t.Rarity != RARITY.NONE);
					if (require != null) {
						this.m_rarity = require.Rarity;
					} else {
						this.m_rarity = RARITY.NONE;
					}
					// Keeps duplicates when several entries name the same element, and gives an
					// empty array when none do.
					this.m_element = list.Where (t => t.Element != ELEMENT_TYPE.NONE).Select (t => t.Element).ToArray ();
					this.m_unitType = list.Where (t => t.UnitType != UNIT_TYPE.NONE).Select (v => v.UnitType).ToArray ();
					require = list.FirstOrDefault (t => t.TroopsType != TROOPS_TYPE.NONE);
					if (require != null) {
						this.m_troopsType = require.TroopsType;
					} else {
						this.m_troopsType = TROOPS_TYPE.NONE;
					}
					require = list.FirstOrDefault (t => t.LivingArea != AREA.NONE);
					if (require != null) {
						this.m_livingArea = require.LivingArea;
					} else {
						this.m_livingArea = AREA.NONE;
					}
					require = list.FirstOrDefault (w => w.HomeArea != AREA.NONE);
					if (require != null) {
						this.m_homeArea = require.HomeArea;
					} else {
						this.m_homeArea = AREA.NONE;
					}
				}
			}
		}
		
		
		public int minimumRanking {
			get { return this.m_minimumRanking; }
		}
		
		
		public int minimumLevel {
			get { return this.m_minimumLevel; }
		}
		
		
		public RARITY rarity {
			get { return this.m_rarity; }
		}
		
		
		/// <summary>
		/// Callers may see null here (no requirement list) as well as an empty array.
		/// </summary>
		public ELEMENT_TYPE[] element {
			get { return this.m_element; }
		}
		
		
		public UNIT_TYPE[] unitType {
			get { return this.m_unitType; }
		}
		
		
		public TROOPS_TYPE troopsType {
			get { return this.m_troopsType; }
		}
		
		
		public AREA livingArea {
			get { return this.m_livingArea; }
		}
		
		
		public AREA homeArea {
			get { return this.m_homeArea; }
		}

		/// <summary>Stamina limit and life score the spot asks for (0: none); the spot's master data sets them.</summary>
		public int reqStamina { get; set; }
		public int reqLifeScoreId { get; set; }
	}
}
