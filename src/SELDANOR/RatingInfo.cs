using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>The answer of getChargeRatingInfo (Shop.getRatingInfoResult); nothing reads its fields yet.</summary>
	public class RatingInfo : JSONSupport
	{
		public RatingInfo(Dictionary<string, object> data) : base(data)
		{
		}
	}
}
