/*
 * Exposes the dictionary returned after a PvP battle: the result, fame experience, gold, the
 * ranking point breakdown and per-troop results. Each property reads its key on every access, and
 * troopsList wraps one indexed entry in a new PvPBattleTroopsResultListItem. before_point_ is the
 * only derived value: it subtracts rankingPt from rankingPtTotal, so a total of 1200 with 150
 * gained gives 1050.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// PvPバトル結果情報
	//  Node名：battleResult
	///////////////////////////////////////////////////////////////////////
	public class PvPBattleResult : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// プロパティ

		// PvP結果
		public int pvpResult {
			get { return getInt("pvpResult"); }
		}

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

		// 石
		public int gold {
			get { return getInt("gold"); }
		}

		// 石所持数
		public int goldTotal {
			get { return getInt("goldTotal"); }
		}

		// ランキングポイント(達成)
		public int rankingPtAchieve {
			get { return getInt("rankingPtAchieve"); }
		}

		// ランキングポイント(兵)
		public int rankingPtTroops {
			get { return getInt("rankingPtTroops"); }
		}

		// ランキングポイント(国王強化)
		public int rankingPtBoost {
			get { return getInt("rankingPtBoost"); }
		}

		// ランキングポイント(戦力)
		public int rankingPtBattle {
			get { return getInt("rankingPtBattle"); }
		}

		// ランキングポイント種別
		public int rankingPtBoostType {
			get { return getInt("rankingPtBoostType"); }
		}

		// ランキングポイント
		public int rankingPt {
			get { return getInt("rankingPt"); }
		}

		// ランキングポイント合計
		public int rankingPtTotal {
			get { return getInt("rankingPtTotal"); }
		}

		// 兵情報一覧数
		public int troopsListCnt {
			// Count for troopsList, read from its own key; troopsList does not compare its index
			// with it.
			get { return getInt("troopsListCnt"); }
		}

		// 兵情報一覧
		public PvPBattleTroopsResultListItem troopsList(int index) { return new PvPBattleTroopsResultListItem(getListItem("troopsList", index)); }

		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPBattleResult(Dictionary<string, object> dic) { node = dic; }

		/// <summary>
		/// The members from here on read keys distinct from those above, from the same node;
		/// before_point_ does not use any of them, only rankingPt and rankingPtTotal.
		/// </summary>
		public int coin { get { return getInt("coin"); } }
		public int addCoin { get { return getInt("addCoin"); } }
		public int exp { get { return getInt("exp"); } }
		public int addExp { get { return getInt("addExp"); } }
		public int medal { get { return getInt("medal"); } }
		public int addMedal { get { return getInt("addMedal"); } }
		public int winCount { get { return getInt("winCount"); } }
		public int loseCount { get { return getInt("loseCount"); } }
		public int resultType { get { return getInt("resultType"); } }
		public int rankPoint { get { return getInt("rankPoint"); } }
		public int addRankPoint { get { return getInt("addRankPoint"); } }
		public int troopsCount { get { return getInt("troopsCount"); } }
		// The ranking part of the answer as the PvP end reads it (TelretiaOnlineProc.Battle): the
		// points now, before and gained, whether a ranking is running, its page to show and the
		// deck used.
		public int before_point_ { get { return rankingPtTotal - rankingPt; } }
		/// <summary>
		/// These ranking members read keys spelled differently from their property names, for
		/// example ranking_flg_ reads rankingFlg and selectDeckGid_ reads selectDeckGid, so a
		/// search by property name will not find the key.
		/// </summary>
		public int ranking_flg_ { get { return getInt("rankingFlg"); } }
		public int ranking_gid_ { get { return getInt("rankingGid"); } }
		public int ranking_disp_page_ { get { return getInt("rankingDispPage"); } }
		public int selectDeckGid_ { get { return getInt("selectDeckGid"); } }
	}
}
