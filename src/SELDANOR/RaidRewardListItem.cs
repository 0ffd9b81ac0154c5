/*
 * Wraps one raid reward entry and reads its type, number, level and count from the dictionary on
 * each access; RaidUserRewardListItem creates one per index.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// 報酬一覧
	//  Node名：rewardListItem
	///////////////////////////////////////////////////////////////////////
	public class RaidRewardListItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public RaidRewardListItem(Dictionary<string, object> dic) { node = dic; }

		// 報酬種別
		public int type {
			get { return getInt("type"); }
		}

		// 報酬物品No
		public int no {
			get { return getInt("no"); }
		}

		// 報酬物品Lv
		public int lvl {
			get { return getInt("lvl"); }
		}

		// 報酬物品付与数
		public int cnt {
			get { return getInt("cnt"); }
		}

		/// <summary>
		/// rewardCount, rewardLv, rewardType and rewardId are separate keys from cnt, lvl, type and
		/// no above.
		/// </summary>
		public int rewardCount { get { return getInt("rewardCount"); } }
		public int rewardLv { get { return getInt("rewardLv"); } }
		public int rewardType { get { return getInt("rewardType"); } }
		public int rewardId { get { return getInt("rewardId"); } }
	}
}
