using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>The weapon equipping answer: the weapon given back from the troop (-1: none).</summary>
	public class SetWeaponResult : JSONSupport
	{
		public SetWeaponResult(Dictionary<string, object> dic)
		{
			dictionary = dic;
		}

		public int refundWeaponNo { get { return getInt("refundWeaponNo"); } }
	}
}
