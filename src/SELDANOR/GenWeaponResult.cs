using System.Collections.Generic;

namespace SELDANOR
{
	/// <summary>The weapon making answer: the weapon made and its success grade.</summary>
	public class GenWeaponResult : JSONSupport
	{
		public GenWeaponResult(Dictionary<string, object> dic)
		{
			dictionary = dic;
		}

		public int weaponNo { get { return getInt("weaponNo"); } }

		public int successGrade { get { return getInt("successGrade"); } }
	}
}
