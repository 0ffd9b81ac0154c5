using System;

namespace Share
{
	/// <summary>
	/// Party state for expedition. As with the list data, the status reads as FINISHED once
	/// compTime is at or before DAYTIME00.
	/// </summary>
	public class ExploreTroopsPartyInformation : TroopsPartyInformation
	{
		
		private EXPLORE_STATUS m_status;
		
		
		public bool isFriendHelp;
		
		
		public bool isAutoFormation;
		
		
		public System.DateTime compTime;
		
		public EXPLORE_STATUS status {
			get {
				if (this.m_status == EXPLORE_STATUS.EXPLORING) {
					if (this.compTime <= ShareTime.DAYTIME00) {
						return EXPLORE_STATUS.FINISHED;
					}
				}
				return this.m_status;
			}
			set {
				this.m_status = value;
			}
		}
		
		public ExploreTroopsPartyInformation(int partyIndex) : base(partyIndex)
		{
		}
	}
}
