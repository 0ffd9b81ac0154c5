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

	}
}
