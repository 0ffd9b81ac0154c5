/*
 * Wraps one point reward entry: point and rewardListCnt are read on each access, and rewardList
 * wraps the indexed reward in a new PvPRewardListItem.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	// ポイント報酬一覧
	// Node名：PvPPointRewardListItem
	public class PvPPointRewardListItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPPointRewardListItem(Dictionary<string, object> dic) { node = dic; }

		// ポイント
		public int point {
			get { return getInt("point"); }
		}

		// 報酬一覧数
		public int rewardListCnt {
			get { return getInt("rewardListCnt"); }
		}
		
		// 報酬一覧
		public PvPRewardListItem rewardList(int index) { return new PvPRewardListItem(getListItem("rewardList", index)); }


		/// <summary>
		/// rewardList_num_ and rewardPoint_ read keys of their own, so their values can differ from
		/// rewardListCnt and point.
		/// </summary>
		public int rewardList_num_ { get { return getInt("rewardList_num_"); } }
		public int rewardPoint_ { get { return getInt("rewardPoint_"); } }
	}
}
