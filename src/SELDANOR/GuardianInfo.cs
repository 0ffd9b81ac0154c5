/*
 * Wraps one guardian's JSON dictionary and exposes its stats as typed read-only properties, each
 * looked up again on every access; skill entries come back as new GuardianSkill wrappers.
 */
using System.Collections.Generic;

namespace SELDANOR {


// 守護獣パラメータ
public class GuardianInfo : JSONSupport
{
    public GuardianInfo( Dictionary<string, object> json )
    {
		plainDictionary = json;
	}
	
	public int bossNo { 
		get { 
			return getInt("bossNo"); 
		}
	}
    
    public int attack { 
		get { 
			return getInt("attack"); 
		}
	}
    
    public int hp { 
		get { 
			return getInt("hp"); 
		}
	}
    
    public double speed { 
		get { 
			return getDouble("speed"); 
		}
	}
	
    public int skillListCnt { 
		get { 
			return getInt("skillListCnt"); 
		}
	}
	
	
	/// <summary>
	/// Builds a new GuardianSkill from the skillList item at index on every call, so two calls with
	/// the same index give distinct wrapper objects.
	/// </summary>
	public GuardianSkill skillList(int index){
		return new GuardianSkill(getListItem("skillList", index));
	}

    public int skillCount { get { return getInt("skillCount"); } }
    public int level { get { return getInt("level"); } }
    public int type { get { return getInt("type"); } }
    public double growth { get { return getDouble("growth"); } }
    public int guardianNo { get { return getInt("guardianNo"); } }
}


}
