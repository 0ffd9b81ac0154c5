/*
 * Holds the values of an explore request passed by URL scheme: a user code, the TP spent, a
 * recruit index, a party index and a support type. The constructor fixes them all, and the
 * properties read them back.
 */
using System;

namespace Share
{
	[Serializable()]
	public class ExploreURLSchemeData
	{
		
		[UnityEngine.SerializeField]
		private int m_uid;
		
		
		[UnityEngine.SerializeField]
		private int m_consumeTp;
		
		
		[UnityEngine.SerializeField]
		private long m_recruitIdx;
		
		
		[UnityEngine.SerializeField]
		private int m_partyIdx;
		
		
		[UnityEngine.SerializeField]
		private EXPLORE_SUPPORT_TYPE m_supportType;
		
		
		public ExploreURLSchemeData (int uid, int consumeTp, long recruitIdx, int partyIdx, EXPLORE_SUPPORT_TYPE supportType)
		{
			this.m_uid = uid;
			this.m_consumeTp = consumeTp;
			this.m_recruitIdx = recruitIdx;
			this.m_partyIdx = partyIdx;
			this.m_supportType = supportType;
		}
		
		
		/// <summary>
		/// userCode returns the uid field, and explorerType below returns the support type.
		/// </summary>
		public int userCode {
			get { return this.m_uid; }
		}
		
		
		public int consumeTp {
			get { return this.m_consumeTp; }
		}
		
		
		public long recruitIdx {
			get { return this.m_recruitIdx; }
		}
		
		
		public int partyIdx {
			get { return this.m_partyIdx; }
		}
		
		
		public EXPLORE_SUPPORT_TYPE explorerType {
			get { return this.m_supportType; }
		}
	}
}
