/*
 * Exposes the jewel and continueNum entries of a given dictionary as int properties, read anew on
 * each access.
 */
using System.Collections.Generic;

namespace SELDANOR
{
	public class continueBattleResult : JSONSupport
	{
		public continueBattleResult(Dictionary<string, object> dic)
		{
			this.dictionary = dic;
		}

		public int jewel
		{
			get
			{
				return this.getInt("jewel");
			}
		}

		public int continueNum
		{
			get
			{
				return this.getInt("continueNum");
			}
		}
	}
}
