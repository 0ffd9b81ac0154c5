using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>The troop synthesis answer: the troop's new level, rank and exp, the exp added, how many levels it rose and the success grade.</summary>
	public class SynthResult : JSONSupport
	{
		public SynthResult(Dictionary<string, object> dic)
		{
			dictionary = dic;
		}

		public int level { get { return getInt("level"); } }

		public int rank { get { return getInt("rank"); } }

		public int exp { get { return getInt("exp"); } }

		public int addExp { get { return getInt("addExp"); } }

		public int levelUpCount { get { return getInt("levelUpCount"); } }

		public int grade { get { return getInt("grade"); } }
	}
}
