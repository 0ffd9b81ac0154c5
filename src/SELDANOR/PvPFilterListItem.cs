/*
 * Wraps one ranking filter choice and reads its type, id and display name from the dictionary on
 * each access.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// ランキング絞込一覧
	//  Node名：rankFilterList(都道府県)
	///////////////////////////////////////////////////////////////////////
	public class PvPFilterListItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPFilterListItem(Dictionary<string, object> dic) { node = dic; }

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

		/// <summary>
		/// These three read keys that keep the trailing underscore of the property name, such as
		/// rankType_; they share no key with type, id or dispName.
		/// </summary>
		public int rankType_ { get { return getInt("rankType_"); } }
		public int filterGid_ { get { return getInt("filterGid_"); } }
		public string filterDispName_ { get { return getString("filterDispName_"); } }
	}
}
