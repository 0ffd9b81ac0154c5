using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>The troop evolution answer: evoFlag is not 0 when the evolution succeeded.</summary>
	public class EvoResult : JSONSupport
	{
		public EvoResult(Dictionary<string, object> dic)
		{
			dictionary = dic;
		}

		public int evoFlag { get { return getInt("evoFlag"); } }
	}
}
