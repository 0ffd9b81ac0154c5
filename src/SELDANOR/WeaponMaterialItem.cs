/*
 * Wraps one weapon-material entry's JSON dictionary and reads its number and count fields as
 * integers on each property access, holding no state beyond the dictionary.
 */
using System.Collections.Generic;

namespace SELDANOR {

public class WeaponMaterialItem : JSONSupport
{
    public WeaponMaterialItem( Dictionary<string, object> json )
    {
		plainDictionary = json;
	}
	
	
	public int weaponMaterialNo { 
		get { 
			return getInt("weaponMaterialNo"); 
		}
	}
	
    public int cnt { 
		get { 
			return getInt("cnt"); 
		}
	}
	

    public int num { get { return getInt("num"); } }
    public int materialNo { get { return getInt("materialNo"); } }
}


}
