/*
 * Wraps one row of a PvP ranking list, reading rank, points, the user's public id and name, nation
 * rank, leader troop and a self flag from the dictionary on each access. A second set of keys with
 * trailing underscores (rank_, score_, user_name_ and others) is read from the same node and
 * shares no key with the first.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// PvPランキング結果情報
	//  Node名：rankingList
	///////////////////////////////////////////////////////////////////////
	public class PvPRankingDetailListItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPRankingDetailListItem(Dictionary<string, object> dic) { node = dic; }
		
		// 順位
		public int ranking {
			get { return getInt("ranking"); }
		}
		
		// あと何ポイント必要か
		public int rankingPoint {
			get { return getInt("rankingPoint"); }
		}
		
		// ユーザーの一般公開用ID
		public int publicUserId {
			get { return getInt("publicUserId"); }
		}
		
		// ユーザー名
		public string userName {
			get { return getString("userName"); }
		}
		
		// 国ランク
		public int nationRank {
			get { return getInt("nationRank"); }
		}
		
		// リーダー部隊No
		public int leaderTroopsNo {
			get { return getInt("leaderTroopsNo"); }
		}
		
		// 自分かどうか
		public int isSelf {
			// isSelf is an int read with getInt, not a bool, as is my_flg_ below.
			get { return getInt("isSelf"); }
		}
		

		public int deck_no_ { get { return getInt("deck_no_"); } }
		public int rank_ { get { return getInt("rank_"); } }
		public int score_ { get { return getInt("score_"); } }
		public int user_id_ { get { return getInt("user_id_"); } }
		public string user_name_ { get { return getString("user_name_"); } }
		public int level_ { get { return getInt("level_"); } }
		public int my_flg_ { get { return getInt("my_flg_"); } }
	}
}
