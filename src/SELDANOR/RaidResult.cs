/*
 * Exposes a raid boss battle's result: gold earned and held, a reward flag, fame experience and
 * rank, and per-troop results reached by index, each wrapped in a new BattleTroopsResultListItem.
 * A second set of keys from status to troopsListNum is read from the same node, and every getter
 * reads its key on each access.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// レイドボスバトル結果情報
	//  Node名：battleResult
	///////////////////////////////////////////////////////////////////////
	public class RaidResult : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// プロパティ

		// 石
		public int gold {
			get { return getInt("gold"); }
		}

		// 石所持数
		public int goldTotal {
			get { return getInt("goldTotal"); }
		}

		// 勝利報酬の最大値を獲得しているか
		public int isTotalReward {
			get { return getInt("isTotalReward"); }
		}

		// 兵情報一覧数
		public int troopsListCnt {
			get { return getInt("troopsListCnt"); }
		}

		// 兵情報一覧
		public BattleTroopsResultListItem troopsList(int index) { return new BattleTroopsResultListItem(getListItem("troopsList", index)); }

		// ユーザー経験値
		public int fameExp {
			get { return getInt("fameExp"); }
		}

		// 獲得後の経験値
		public int fameExpTotal {
			get { return getInt("fameExpTotal"); }
		}

		// 順位
		public int rank {
			get { return getInt("rank"); }
		}

		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public RaidResult(Dictionary<string, object> dic) { node = dic; }

		public int status { get { return getInt("status"); } }
		public int score { get { return getInt("score"); } }
		public int category { get { return getInt("category"); } }
		public int bonusScore { get { return getInt("bonusScore"); } }
		public int maxDamage { get { return getInt("maxDamage"); } }
		public int isFirstClear { get { return getInt("isFirstClear"); } }
		/// <summary>
		/// troopsListNum is its own key, separate from troopsListCnt; troopsList uses neither to
		/// check its index.
		/// </summary>
		public int troopsListNum { get { return getInt("troopsListNum"); } }
	}
}
