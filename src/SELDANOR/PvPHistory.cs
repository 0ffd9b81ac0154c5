/*
 * Holds PvP history as two indexed lists, offense and defense, each with its own count key; both
 * accessors wrap the indexed entry in a new PvPHistListItem, so one item type serves both sides.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	public class PvPHistory : JSONSupport
	{
		public PvPHistory(Dictionary<string, object> dic) { node = dic; }

		public int offenseHistListCnt {
			get { return getInt("offenseHistListCnt"); }
		}

		public PvPHistListItem offenseHistList(int index) { return new PvPHistListItem(getListItem("offenseHistList", index)); }

		public int defenseHistListCnt {
			get { return getInt("defenseHistListCnt"); }
		}

		public PvPHistListItem defenseHistList(int index) { return new PvPHistListItem(getListItem("defenseHistList", index)); }

	}
}
