/*
 * Wraps a weapon-material JSON dictionary with integer counters and an indexed list of entries.
 */
using System.Collections.Generic;

namespace SELDANOR {

public class WeaponMaterialInfo : JSONSupport
{
    public WeaponMaterialInfo( Dictionary<string, object> json )
    {
		plainDictionary = json;
	}
	
    public int listCnt { 
		get { 
			return getInt("listCnt"); 
		}
	}
	
	
	/// <summary>
	/// Each call wraps the list element at index in a new WeaponMaterialItem rather than caching
	/// it.
	/// </summary>
	public WeaponMaterialItem list(int index){
		return new WeaponMaterialItem(getListItem("list", index));
	}

    public int count { get { return getInt("count"); } }
}


}
