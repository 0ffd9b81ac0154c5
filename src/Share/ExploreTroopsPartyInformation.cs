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
		
		public bool isPartyCostOver;
		
		/// <summary>the main exploring party (GameDataHolder sets it from the server's isMain)</summary>
		public bool isMain;
		
		// other names the callers use for these values
		public int no { get { return PartyNo; } }
		/// <summary>The party's leader (the troop in slot 0), whose skill leads a secret explore.</summary>
		public int secretUid { get { return GetTroopsUid(0); } }
		// The party's special skill as shown (icons, name, text); copied with the party.
		public int batIcon;
		public string strSpName;
		public int spIcon;
		public string strSpInfo;
		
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
