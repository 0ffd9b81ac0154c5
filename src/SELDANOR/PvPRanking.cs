/*
 * Exposes a PvP ranking's state: its id, running flag and status, start and end as long values,
 * the player's points and rank, link strings, and two indexed lists, point rewards and ranking
 * types. Each list method wraps the indexed entry in a new item object and has a count key of its
 * own. Getters read their key on every access. A further group of underscore keys, plus
 * pointRewardList_num and rankingTypeList_num, is read from the same node.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// PvPランキング情報
	//  Node名：ranking
	///////////////////////////////////////////////////////////////////////
	public class PvPRanking : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPRanking(Dictionary<string, object> dic) { node = dic; }

		// ランキングID
		public int rankingId {
			get { return getInt("rankingId"); }
		}

		// 開催フラグ
		public int isExec {
			get { return getInt("isExec"); }
		}

		// 開催ステータス
		public int execSts {
			get { return getInt("execSts"); }
		}

		// 開始日
		public long startDate {
			get { return getLong("startDate"); }
		}

		// 終了
			public long endDate {
			get { return getLong("endDate"); }
		}

		// ランキングポイント
		public int rankingPoint {
			get { return getInt("rankingPoint"); }
		}

		// 前回開催の結果URL
		public string lastResultUrl {
			get { return getString("lastResultUrl"); }
		}

		// ポイント報酬一覧数
		public int pointRewardListCnt {
			get { return getInt("pointRewardListCnt"); }
		}

		// ポイント報酬一覧
		public PvPPointRewardListItem pointRewardList(int index) { return new PvPPointRewardListItem(getListItem("pointRewardList", index)); }

		// チュートリアルにおけるランキング報酬URL
		public string rankingRewardUrl {
			get { return getString("rankingRewardUrl"); }
		}

		// ランキング種別一覧数
		public int rankingTypeListCnt {
			// rankingTypeListCnt bounds rankingTypeList; each ranking type entry carries its own
			// rank, read apart from rank below.
			get { return getInt("rankingTypeListCnt"); }
		}

		// ランキング種別一覧
		public PvPRankingTypeListCntItem rankingTypeList(int index) { return new PvPRankingTypeListCntItem(getListItem("rankingTypeList", index)); }

		// ランキング種別(初期選択)
		public int defaultRankingType {
			get { return getInt("defaultRankingType"); }
		}

		// ランキング順位
		public int rank {
			get { return getInt("rank"); }
		}

		/// <summary>
		/// pointRewardEndDatetime_ is read as a string while the two datetime keys after it are
		/// longs, so they cannot be compared without converting one side.
		/// </summary>
		public string pointRewardEndDatetime_ { get { return getString("pointRewardEndDatetime_"); } }
		public long rankingCacheExpireDatetime_ { get { return getLong("rankingCacheExpireDatetime_"); } }
		public long pvpEndDatetime_ { get { return getLong("pvpEndDatetime_"); } }
		public int entryItemGid_ { get { return getInt("entryItemGid_"); } }
		/// <summary>
		/// entryItemNum_ is read through getString, so it comes back as text, not a number.
		/// </summary>
		public string entryItemNum_ { get { return getString("entryItemNum_"); } }
		public int status_ { get { return getInt("status_"); } }
		public int selectRankGid_ { get { return getInt("selectRankGid_"); } }
		public int pvpCtrlGid_ { get { return getInt("pvpCtrlGid_"); } }
		public int result_ { get { return getInt("result_"); } }
		/// <summary>
		/// pointRewardList_num and rankingTypeList_num are keys of their own; nothing here checks
		/// them against pointRewardListCnt or rankingTypeListCnt.
		/// </summary>
		public int pointRewardList_num { get { return getInt("pointRewardList_num"); } }
		public int rankingTypeList_num { get { return getInt("rankingTypeList_num"); } }
	}
}
