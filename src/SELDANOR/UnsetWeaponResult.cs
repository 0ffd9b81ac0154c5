using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>The weapon unequipping answer (nothing read from it).</summary>
	public class UnsetWeaponResult : JSONSupport
	{
		public UnsetWeaponResult(Dictionary<string, object> dic)
		{
			dictionary = dic;
		}
	}
}
