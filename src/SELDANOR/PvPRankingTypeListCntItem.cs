/*
 * Wraps one ranking type: its id and name, the player's rank in it, the default filter, and four
 * filter lists, each read by index into a new PvPFilterListItem with its own count key. Every
 * getter reads its key on each access. The numbered filter accessors read keys without the rank
 * prefix: rankFilterList1 reads filterList1, with its count under filterList1Cnt, and likewise for
 * 2 and 3. A further group of _num and underscore keys is read from the same node.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// ランキング種別一覧数
	//  Node名：rankingTypeList
	///////////////////////////////////////////////////////////////////////
	public class PvPRankingTypeListCntItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPRankingTypeListCntItem(Dictionary<string, object> dic) { node = dic; }

		// ランキング種別
		public int rankingType {
			get { return getInt("rankingType"); }
		}

		// ランキング種別名
		public string rankingTypeName {
			get { return getString("rankingTypeName"); }
		}

		// 順位
		// 99999以上の場合 ⇒ 圏外
		public int rank {
			get { return getInt("rank"); }
		}

		// デフォルト絞込(国絞込か全員絞込か)
		public int defaultFilter {
			get { return getInt("defaultFilter"); }
		}

		// デフォルト絞込の絞込ID
		public int defaultFilterId {
			get { return getInt("defaultFilterId"); }
		}

		// ランキング絞込一覧数
		public int rankFilterListCnt {
			get { return getInt("rankFilterListCnt"); }
		}

		// ランキング絞込一覧
		public PvPFilterListItem rankFilterList(int index) { return new PvPFilterListItem(getListItem("rankFilterList", index)); }

		// ランキング絞込一覧(全員)数
		public int filterList1Cnt {
			get { return getInt("filterList1Cnt"); }
		}

		// ランキング絞込一覧(全員)
		public PvPFilterListItem rankFilterList1(int index) { return new PvPFilterListItem(getListItem("filterList1", index)); }

		// ランキング絞込一覧(国)数
		public int filterList2Cnt {
			get { return getInt("filterList2Cnt"); }
		}

		// ランキング絞込一覧(国)
		public PvPFilterListItem rankFilterList2(int index) { return new PvPFilterListItem(getListItem("filterList2", index)); }

		// ランキング絞込一覧(国)数
		public int filterList3Cnt {
			// filterList3Cnt bounds rankFilterList3 only; each numbered list has its own count,
			// and no accessor compares the index passed in with it.
			get { return getInt("filterList3Cnt"); }
		}

		// ランキング絞込一覧(国)
		public PvPFilterListItem rankFilterList3(int index) { return new PvPFilterListItem(getListItem("filterList3", index)); }


		/// <summary>
		/// The _num keys hold values separate from the Cnt keys above, and no list accessor here
		/// reads them.
		/// </summary>
		public int rankFilterList_num { get { return getInt("rankFilterList_num"); } }
		public int popFilterList_num { get { return getInt("popFilterList_num"); } }
		public int skillFilterList_num { get { return getInt("skillFilterList_num"); } }
		public int levelFilterList_num_ { get { return getInt("levelFilterList_num_"); } }
		public int iconImage_ { get { return getInt("iconImage_"); } }
		public int pointTypeDispName_ { get { return getInt("pointTypeDispName_"); } }
		public int defaultRankPageNo_ { get { return getInt("defaultRankPageNo_"); } }
		public int rankingGid_ { get { return getInt("rankingGid_"); } }
		public string rankingName_ { get { return getString("rankingName_"); } }
	}
}
