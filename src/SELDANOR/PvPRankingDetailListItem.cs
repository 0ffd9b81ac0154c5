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
			// One row of the ranking page; isSelf marks the row that belongs to the requesting
			// user.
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
			get { return getInt("isSelf"); }
		}
		
	}
}
