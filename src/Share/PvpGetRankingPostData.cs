using System;

namespace Share
{
	/// <summary>
	/// What a PvP ranking page request asks for: the PvP period, the ranking kind, the page,
	/// where it starts and the narrowing; the offline data pages by FetchDir / FetchOwnIndex /
	/// FetchCount.
	/// </summary>
	[Serializable]
	public class PvpGetRankingPostData
	{
		public int pvpCtrlGid_;
		public int selectRankGid_;
		public int pageNo_;
		public RANKING_FETCH_TYPE fetchType_;
		/// <summary>the narrowing kind (-1: none)</summary>
		public int statusSelectType_ = -1;
		public int rankingSelectGid_;
		public int rankingSelectValue0_;
		public int rankingSelectValue1_;

		/// <summary>offline paging: 0 from a rank, 1 back a page, 2 on a page</summary>
		public int FetchDir;
		public int FetchOwnIndex;
		public int FetchCount;

		public RANKING_FETCH_TYPE FetchType { get { return fetchType_; } set { fetchType_ = value; } }
		public RANKING_FETCH_TYPE ࣀ { get { return fetchType_; } set { fetchType_ = value; } }
		public int ࡰ { get { return pvpCtrlGid_; } set { pvpCtrlGid_ = value; } }
		public int ࡇ { get { return selectRankGid_; } set { selectRankGid_ = value; } }
		public int pxq { get { return pageNo_; } set { pageNo_ = value; } }
		// The filter chosen (depth and id), the ranking page's id, and the ranking's id.
		public int ࠃ { get { return statusSelectType_; } set { statusSelectType_ = value; } }
		public int ࡕ { get { return rankingSelectValue0_; } set { rankingSelectValue0_ = value; } }
		public int pxo { get { return rankingSelectGid_; } set { rankingSelectGid_ = value; } }
		public int pxp { get { return pvpCtrlGid_; } set { pvpCtrlGid_ = value; } }
	}
}
