/*
 * Wraps one user's reward record: a long value, a list of rewards reached by index through new
 * RaidRewardListItem wrappers with its count, and rewardListNum and uid read as ints.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// ユーザー報酬受取り情報
	//  Node名：userRewardListItem
	///////////////////////////////////////////////////////////////////////
	public class RaidUserRewardListItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// プロパティ

		// values
		public long value {
			get { return getLong("value"); }
		}

		// 報酬一覧
		public int rewardListCnt {
			get { return getInt("rewardListCnt"); }
		}
		
		// 報酬一覧
		public RaidRewardListItem rewardList(int index) { return new RaidRewardListItem(getListItem("rewardList", index)); }

		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public RaidUserRewardListItem(Dictionary<string, object> dic) { node = dic; }

		/// <summary>
		/// rewardListNum is its own key, apart from rewardListCnt; rewardList uses neither to check
		/// the index.
		/// </summary>
		public int rewardListNum { get { return getInt("rewardListNum"); } }
		public int uid { get { return getInt("uid"); } }
	}
}
