/*
 * Holds which explore kinds are open and one list of spots. Its properties serve filtered views of
 * that list by explore type or by event. Its lookups return a single spot by spotId or by idx.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Share
{
	
	[Serializable()]
	public class ExploreInfoData
	{
		
		[UnityEngine.SerializeField]
		private bool m_isOpenNormal;
		
		
		[UnityEngine.SerializeField]
		private bool m_isOpenHelp;
		
		
		[UnityEngine.SerializeField]
		private bool m_isOpenSecret;
		
		
		[UnityEngine.SerializeField]
		private List<ExploreListData> m_exploreList;
		
		
		public ExploreInfoData (bool isOpenNormal, bool isOpenHelp, bool isOpenSecret, List<ExploreListData> exploreList)
		{
			this.m_isOpenNormal = isOpenNormal;
			this.m_isOpenHelp = isOpenHelp;
			this.m_isOpenSecret = isOpenSecret;
			this.m_exploreList = exploreList;
		}
		
		
		public bool isOpenNormal {
			get { return this.m_isOpenNormal; }
		}
		
		
		public bool isOpenHelp {
			get { return this.m_isOpenHelp; }
		}
		
		
		public bool isOpenSecret {
			get { return this.m_isOpenSecret; }
		}
		
		
		/// <summary>
		/// Every list property and lookup reads the stored list directly and throws if the
		/// constructor got null; only IsSelectInfo checks for null. Each list property returns a
		/// new array.
		/// </summary>
		public ExploreListData[] exploreListAll {
			get { return this.m_exploreList.ToArray (); }
		}
		
		
		/// <summary>
		/// Holds only NORMAL spots; exploreListAll returns the whole list.
		/// </summary>
		public ExploreListData[] exploreList {
			get { return this.m_exploreList.Where (o => o.exploreType == EXPLORE_TYPE.NORMAL).ToArray (); }
		}
		
		
		/// <summary>
		/// Returns the first spot with this spotId, or null when none matches.
		/// </summary>
		public ExploreListData getExploreListDataById (int id)
		{
			int tmpIdx1 = id;
			return this.m_exploreList.FirstOrDefault (o => o.spotId == tmpIdx1);
		}
		
		
		/// <summary>
		/// Matches on the long idx rather than on spotId, and returns null when none matches.
		/// </summary>
		public ExploreListData getExploreListDataByIdx (long idx)
		{
			long tmpIdx2 = idx;
			return this.m_exploreList.FirstOrDefault (o => o.idx == tmpIdx2);
		}
		
		
		public ExploreListData[] exploreListSecret {
			get { return this.m_exploreList.Where (o => o.exploreType == EXPLORE_TYPE.SECRET).ToArray (); }
		}
		
		
		public ExploreListData[] exploreListHelp {
			get { return this.m_exploreList.Where (o => o.exploreType == EXPLORE_TYPE.HELP).ToArray (); }
		}
		
		// The explore screens' names (Gui.Explore, Gui.ExploreSelect).
		public ExploreListData[] eventExploreInfoList {
			get { return this.m_exploreList.Where (o => o.isEvent).ToArray (); }
		}
		/// <summary>True when the answer held any spot to choose from.</summary>
		public bool IsSelectInfo { get { return this.m_exploreList != null && this.m_exploreList.Count > 0; } }
		/// <summary>Whether the secret-explore guide has been read (set once it has been shown).</summary>
		public bool isReadSecretTutorial { get; set; }
	}
}
