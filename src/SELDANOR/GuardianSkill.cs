/*
 * Wraps one guardian skill's JSON dictionary, reading skillNo and skillId as integers on every
 * access.
 */
using System.Collections.Generic;

namespace SELDANOR {


// 守護獣スキル
public class GuardianSkill : JSONSupport
{
    public GuardianSkill( Dictionary<string, object> json )
    {
		plainDictionary = json;
	}
	
	public int skillNo { 
		get { 
			return getInt("skillNo"); 
		}
	}

    public int skillId { get { return getInt("skillId"); } }
}


}
