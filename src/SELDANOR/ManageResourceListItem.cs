/*
 * Wraps one entry of a resource list and exposes resourceType and resourceNo, each read through
 * getInt on every access with nothing cached; ManageResourceList builds one per indexed lookup.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	///////////////////////////////////////////////////////////////////////
	// 領地資源情報一覧
	//  Node名：resourceListItem
	///////////////////////////////////////////////////////////////////////
	public class ManageResourceListItem : JSONSupport
	{
		///////////////////////////////////////////////////////////////////////
		// プロパティ

		// 資源種別
		public int resourceType {
			get { return getInt("resourceType"); }
		}

		// 資源番号
		public int resourceNo {
			get { return getInt("resourceNo"); }
		}

		///////////////////////////////////////////////////////////////////////
		// コンストラクタ
		public ManageResourceListItem(Dictionary<string, object> dic) { node = dic; }
	}
}
