/*
 * Exposes raid reward state: event status and ids, start and reward dates as longs, remaining
 * battles, the player's total damage and the damage left, and an indexed list of user reward
 * entries, each wrapped in a new RaidUserRewardListItem. Two link strings and a second set of keys
 * from userRewardListNum on are read from the same node.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// レイド報酬情報
	//  Node名：raidReward
	///////////////////////////////////////////////////////////////////////
	public class RaidReward : JSONSupport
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
		
		// ユーザーレイドボスID
		public int uBossId {
			get { return getInt("uBossId"); }
		}
		
		// 開始日時
		public long startDate {
			get { return getLong("startDate"); }
		}
		
		// 報酬付与日時
		public long endDate {
			get { return getLong("endDate"); }
		}
		
		// バトル可能回数
		public int battleCnt {
			get { return getInt("battleCnt"); }
		}
		
		
		// ユーザーの総与ダメージ
		public long userTotalValue {
			get { return getLong("userTotalValue"); }
		}
		
		// 残りダメージ
		public long remainingValue {
			get { return getLong("remainingValue"); }
		}

		// ユーザー報酬受取り情報一覧数
		public int userRewardListCnt {
			// userRewardListCnt bounds userRewardList; the accessor does not compare the index
			// with it.
			get { return getInt("userRewardListCnt"); }
		}

		// ユーザー報酬受取り情報一覧
		public RaidUserRewardListItem userRewardList(int index) { return new RaidUserRewardListItem(getListItem("userRewardList", index)); }
		
		// 勝利報酬一覧URL
		public string totalRewardListUrl {
			get { return getString("totalRewardListUrl"); }
		}
		
		// ランキング報酬一覧URL
		public string rankingRewardUrl {
			get { return getString("rankingRewardUrl"); }
		}

		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public RaidReward(Dictionary<string, object> dic) { node = dic; }

		/// <summary>
		/// userRewardListNum is a separate key from userRewardListCnt.
		/// </summary>
		public int userRewardListNum { get { return getInt("userRewardListNum"); } }
		public int status { get { return getInt("status"); } }
		public int raidMode { get { return getInt("raidMode"); } }
		public int maxScore { get { return getInt("maxScore"); } }
		public int createdUid { get { return getInt("createdUid"); } }
		public long createdAt { get { return getLong("createdAt"); } }
		public long expiredAt { get { return getLong("expiredAt"); } }
		public int bonusScore { get { return getInt("bonusScore"); } }
		/// <summary>
		/// totalDamage here is an int, while userTotalValue and remainingValue above are longs.
		/// </summary>
		public int totalDamage { get { return getInt("totalDamage"); } }
		public int prizeList { get { return getInt("prizeList"); } }
		/// <summary>
		/// itemUid and kirariItemPoint are read as strings, and prizeList just above is a single
		/// int read with getInt, not a list accessor.
		/// </summary>
		public string itemUid { get { return getString("itemUid"); } }
		public string kirariItemPoint { get { return getString("kirariItemPoint"); } }
	}
}
