/*
 * Holds one page of PvP ranking results: the counted date as a long, the list count, the starting
 * rank and an indexed list whose entries are wrapped in new PvPRankingDetailListItem objects on
 * each call.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// PvPランキング結果情報
	//  Node名：rankingDetail
	///////////////////////////////////////////////////////////////////////
	public class PvPRankingDetail : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPRankingDetail(Dictionary<string, object> dic) { node = dic; }
		
		public long countedDate
		{
			get { return getLong("countedDate"); }
		}

		public int rankingListCnt
		{
			get { return getInt("rankingListCnt"); }
		}

		public PvPRankingDetailListItem rankingList(int index) { return new PvPRankingDetailListItem(getListItem("rankingList", index)); }
		
		// 開始順位
		public int startIdx {
			get { return getInt("startIdx"); }
		}

		/// <summary>
		/// rankingList_num is read from its own key, separate from rankingListCnt.
		/// </summary>
		public int rankingList_num { get { return getInt("rankingList_num"); } }
		public int score_ { get { return getInt("score_"); } }
	}
}
