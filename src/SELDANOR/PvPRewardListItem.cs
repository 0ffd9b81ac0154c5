/*
 * Wraps one reward entry and reads its type, item number, level and count from the dictionary each
 * time a property is read; PvPPointRewardListItem creates these per index.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// 報酬一覧
	//  Node名：rewardListItem
	///////////////////////////////////////////////////////////////////////
	public class PvPRewardListItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPRewardListItem(Dictionary<string, object> dic) { node = dic; }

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
		/// These four underscore keys are separate from type, no, lvl and cnt, and are read from
		/// the same node as ints.
		/// </summary>
		public int rewardParam_ { get { return getInt("rewardParam_"); } }
		public int rewardCount_ { get { return getInt("rewardCount_"); } }
		public int rewardCountAll_ { get { return getInt("rewardCountAll_"); } }
		public int rewardCategory_ { get { return getInt("rewardCategory_"); } }
	}
}
