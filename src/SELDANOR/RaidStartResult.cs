/*
 * Exposes the result of starting a raid boss battle: the enemy HP figures as longs, a drop list
 * reached by index through new DropItemListItem wrappers with its count, and a second set of keys
 * from dropItemListLength on, each read on every access.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// レイドボス戦闘開始処理結果
	//  Node名：なし
	///////////////////////////////////////////////////////////////////////
	public class RaidStartResult : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// プロパティ

		// クリアした時点の敵HP
		public long clearValue {
			get { return getLong("clearValue"); }
		}
		
		// ボスの最大HP
		public long totalValue {
			get { return getLong("totalValue"); }
		}
		
		// 最初に攻撃をした時点の敵HP
		public long userFirstValue {
			get { return getLong("userFirstValue"); }
		}
		
		// ドロップ情報一覧数
		public int dropItemListCnt {
			get { return getInt("dropItemListCnt"); }
		}
		
		// ドロップ情報一覧
		public DropItemListItem dropItemList(int index) { return new DropItemListItem(getListItem("dropItemList", index)); }
		
		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public RaidStartResult(Dictionary<string, object> dic) { node = dic; }

		/// <summary>
		/// dropItemListLength is separate from dropItemListCnt, and bossHp here is an int, unlike
		/// the long HP values above.
		/// </summary>
		public int dropItemListLength { get { return getInt("dropItemListLength"); } }
		public int bossHp { get { return getInt("bossHp"); } }
		public int ExpectedDamageCount { get { return getInt("ExpectedDamageCount"); } }
		public int IsEvent { get { return getInt("IsEvent"); } }
	}
}
