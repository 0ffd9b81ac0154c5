/*
 * Carries one troop's outcome from an explore: its uid, two experience values, a helper element
 * and the spot. ExploreEndResult reads troopsId to find the troop and gainExp to count level-ups;
 * expGain is not read there.
 */
using System;

namespace Share
{
	[Serializable()]
	public class ExploreTroopsData
	{
		
		[UnityEngine.SerializeField]
		private int m_troopsId;
		
		
		[UnityEngine.SerializeField]
		private int m_expGain;
		
		
		[UnityEngine.SerializeField]
		private int m_gainExp;
		
		
		[UnityEngine.SerializeField]
		private int m_helperElement;
		
		
		[UnityEngine.SerializeField]
		private int m_spotId;
		
		/// <summary>
		/// expGain and gainExp are stored as given, with no check that they agree.
		/// </summary>
		public ExploreTroopsData (int troopsId, int expGain, int gainExp, int helperElement, int spotId)
		{
			this.m_troopsId = troopsId;
			this.m_expGain = expGain;
			this.m_gainExp = gainExp;
			this.m_helperElement = helperElement;
			this.m_spotId = spotId;
		}
		
		
		public int troopsId {
			get { return this.m_troopsId; }
		}
		
		
		public int expGain {
			get { return this.m_expGain; }
		}
		
		
		public int gainExp {
			get { return this.m_gainExp; }
		}
		
		
		public int helperElement {
			get { return this.m_helperElement; }
		}
		
		
		public int spotId {
			get { return this.m_spotId; }
		}
	}
}
