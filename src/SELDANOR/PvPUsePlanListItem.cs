/*
 * Wraps one used plan entry and reads its planNo and useType keys as ints on each access.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	public class PvPUsePlanListItem : JSONSupport
	{
		public PvPUsePlanListItem(Dictionary<string, object> dic) { node = dic; }
		
		public int planNo {
			get { return getInt("planNo"); }
		}
		

		public int useType { get { return getInt("useType"); } }
	}
}
