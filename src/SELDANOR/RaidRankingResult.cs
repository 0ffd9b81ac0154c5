/*
 * Exposes a raid ranking page: the event's status, ids and dates, the chosen ranking type, the
 * player's rank, and two indexed lists, filters and ranking rows. Each list method wraps the
 * indexed entry in a new RaidRankFilterListItem or RaidRankingListItem, with a separate count key
 * to bound the index. Every getter reads its key on each access. A second set of keys from
 * rankFilterListNum on is read from the same node.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// レイドランキング情報
	//  Node名：rankingResult
	///////////////////////////////////////////////////////////////////////
	public class RaidRankingResult : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// プロパティ
		
		// ステータス
		//  0:開催準備中
		//  1:開催中
		//  2:終了
		public int execSts {
			get { return getInt("execSts"); }
		}

		// バトルフラグ
		//  0:スタンバイ
		//  1:バトル中
		public int isBossMode {
			get { return getInt("isBossMode"); }
		}
		
		// レイドイベントID
		public int bossEventId {
			get { return getInt("bossEventId"); }
		}
		
		// レイドボスID
		public int bossId {
			get { return getInt("bossId"); }
		}
		
		// ユーザーレイドボスID
		public int uBossId {
			get { return getInt("uBossId"); }
		}
		
		// 開始日時
		public long startDate {
			get { return getLong("startDate"); }
		}
		
		// 終了日時
		public long endDate {
			get { return getLong("endDate"); }
		}
		
		// ランキング報酬一覧URL
		public string rankingRewardUrl {
			get { return getString("rankingRewardUrl"); }
		}
		
		
		// ランキング種別
		public int rankingType {
			get { return getInt("rankingType"); }
		}
		
		// ランキング種別名
		public string rankingTypeName {
			get { return getString("rankingTypeName"); }
		}

		// 順位
		public int rank {
			get { return getInt("rank"); }
		}

		// ランキング絞込一覧数
		public int rankFilterListCnt {
			get { return getInt("rankFilterListCnt"); }
		}

		// ランキング絞込一覧
		public RaidRankFilterListItem rankFilterList(int index) { return new RaidRankFilterListItem(getListItem("rankFilterList", index)); }

		// ランキング一覧数
		public int rankingListCnt {
			// rankingListCnt bounds rankingList; rankingList does not compare its index with it.
			get { return getInt("rankingListCnt"); }
		}

		// ランキング一覧
		public RaidRankingListItem rankingList(int index) { return new RaidRankingListItem(getListItem("rankingList", index)); }
		
		// 開始順位
		public int startIdx {
			get { return getInt("startIdx"); }
		}

		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public RaidRankingResult(Dictionary<string, object> dic) { node = dic; }

		/// <summary>
		/// rankFilterListNum and rankingListNum are keys of their own and are not checked against
		/// the Cnt keys above.
		/// </summary>
		public int rankFilterListNum { get { return getInt("rankFilterListNum"); } }
		public int rankingListNum { get { return getInt("rankingListNum"); } }
		public int myRank { get { return getInt("myRank"); } }
		public int status { get { return getInt("status"); } }
		public int raidMode { get { return getInt("raidMode"); } }
		public int score { get { return getInt("score"); } }
		public int maxScore { get { return getInt("maxScore"); } }
		public int bonusScore { get { return getInt("bonusScore"); } }
		/// <summary>
		/// createdAt and expiredAt are longs, while totalDamage and myDamageScore below are strings
		/// and must be parsed before arithmetic.
		/// </summary>
		public long createdAt { get { return getLong("createdAt"); } }
		public long expiredAt { get { return getLong("expiredAt"); } }
		public string totalDamage { get { return getString("totalDamage"); } }
		public int isEnd { get { return getInt("isEnd"); } }
		public string myDamageScore { get { return getString("myDamageScore"); } }
		/// <summary>
		/// nextRankPage is an int read as is; no page arithmetic is done here.
		/// </summary>
		public int nextRankPage { get { return getInt("nextRankPage"); } }
	}
}
