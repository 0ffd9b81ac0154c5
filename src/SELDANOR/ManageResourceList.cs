/*
 * Exposes a dictionary holding a list of resources: resourceListCnt reads the stored count, and
 * resourceList wraps the entry at a given index in a new ManageResourceListItem on each call,
 * without comparing the index with the count.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// 領地資源情報
	//  Node名：なし
	///////////////////////////////////////////////////////////////////////
	public class ManageResourceList : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// プロパティ
		// 領地資源情報一覧数
		public int resourceListCnt {
			get { return getInt("resourceListCnt"); }
		}

		// 領地資源情報一覧
		public ManageResourceListItem resourceList(int index) { return new ManageResourceListItem(getListItem("resourceList", index)); }

		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public ManageResourceList(Dictionary<string, object> dic) { node = dic; }
	}
}
