using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>The answer of getChargeInfo (Shop.getChargeInfoResult); nothing reads its fields yet.</summary>
	public class ChargeInfo : JSONSupport
	{
		public ChargeInfo(Dictionary<string, object> data) : base(data)
		{
		}
	}
}
