/*
 * Wraps a string-keyed dictionary, either adopted as given or built from a wave, unit type and
 * unit number.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	public class breakDropItemListItem : JSONSupport
	{
		public breakDropItemListItem(Dictionary<string, object> dic)
		{
			this.dictionary = dic;
		}

		public breakDropItemListItem(int wave, int unitType, int unitNo)
		{
			// Each value is boxed as a long, not an int.
			this.dictionary = new Dictionary<string, object>
			{
				{
					"wave",
					(long)wave
				},
				{
					"unitType",
					(long)unitType
				},
				{
					"unitNo",
					(long)unitNo
				}
			};
		}
	}
}
