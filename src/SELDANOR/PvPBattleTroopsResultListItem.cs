/*
 * Wraps one troop's entry in a PvP battle result and reads its id, experience and level fields
 * from the dictionary on each access. Two key pairs coexist, lvl and level, uTroopsIdx and uIdx;
 * both ids are read with getLong, and isLevelUp is the only field read through getBool.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// PvPバトル結果の部隊情報一覧
	//  Node名：troopsListItem
	///////////////////////////////////////////////////////////////////////
	public class PvPBattleTroopsResultListItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// プロパティ

		// ユーザー部隊ID
		public long uTroopsIdx {
			get { return getLong("uTroopsIdx"); }
		}

		// 経験値
		public int exp {
			get { return getInt("exp"); }
		}

		// 獲得後の経験値
		public int expTotal {
			get { return getInt("expTotal"); }
		}

		// レベル
		public int lvl {
			get { return getInt("lvl"); }
		}

		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public PvPBattleTroopsResultListItem(Dictionary<string, object> dic) { node = dic; }

		public int level { get { return getInt("level"); } }
		public bool isLevelUp { get { return getBool("isLevelUp"); } }
		public long uIdx { get { return getLong("uIdx"); } }
	}
}
