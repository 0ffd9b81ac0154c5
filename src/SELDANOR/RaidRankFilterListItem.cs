/*
 * Wraps one raid ranking filter and reads its type, id and display name, plus a second trio under
 * rankType, rankFilterId and rankFilterName, from the dictionary on each access.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// ランキング絞込一覧
	//  Node名：rankFilterList(都道府県)
	///////////////////////////////////////////////////////////////////////
	public class RaidRankFilterListItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// プロパティ

		// 絞込種別
		public int type {
			get { return getInt("type"); }
		}

		// ID
		public int id {
			get { return getInt("id"); }
		}

		// 表示名
		public string dispName {
			get { return getString("dispName"); }
		}
		
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public RaidRankFilterListItem(Dictionary<string, object> dic) { node = dic; }

		/// <summary>
		/// These three keys are separate from type, id and dispName; neither trio is filled from
		/// the other.
		/// </summary>
		public int rankType { get { return getInt("rankType"); } }
		public int rankFilterId { get { return getInt("rankFilterId"); } }
		public string rankFilterName { get { return getString("rankFilterName"); } }
	}
}
