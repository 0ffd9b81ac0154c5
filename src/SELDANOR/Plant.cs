/*
 * Keeps a client-side copy of one plant's level-up state and of two production slots, product and
 * evo, in static fields shared by every caller. InitLvlup and InitProduct fill the fields from
 * data already loaded, and the getters and completion checks only read them. Each public action
 * starts a coroutine on the caller's MonoBehaviour. The coroutine calls PreCoroutine, sends one
 * WebAPI request, waits frame by frame until WebAPI reports done, and then gives PostCoroutine a
 * delegate that writes the response into the fields. The action methods return at once, so new
 * values show up only after the coroutine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace SELDANOR
{
public class Plant : ManagerBase<Plant>
{
    private static bool m_IsLevelUpWait = false;
    private static int m_iLevel = 0;
    /// <summary>
    /// Starts at -1, so isLevelUpComplete reports true for any current time until InitLvlup or a
    /// level-up response sets a real value.
    /// </summary>
    private static long m_LastedLevelUpTime = -1;

    /// <summary>
    /// This class writes the status codes 1 after a start response and 2 after a skip response;
    /// InitProduct can set any value.
    /// </summary>
    private static int m_nProductStatus = 0;
    private static int m_nEvoStatus = 0;
    private static long m_ProductCompleteTime = 0;
    private static long m_EvoCompleteTime = 0;
    private static long m_ProductResultCrystalIdx = 0;
    private static long m_EvoResultCrystalIdx = 0;
    
    public static void InitLvlup (int iLevel, bool IsLevelUpWait, long levelUpCompleteTime)
    {
        m_iLevel = iLevel;
        m_IsLevelUpWait = IsLevelUpWait;
        m_LastedLevelUpTime = levelUpCompleteTime;
    }
    
    public static void InitProduct(int nProductStatus, long ProductCompleteTime, long uProductCrystalIdx, int nEvoStatus, long EvoCompleteTime, long uEvoCrystalIdx)
    {
        m_nProductStatus = nProductStatus;
        m_ProductCompleteTime = ProductCompleteTime;
        m_ProductResultCrystalIdx = uProductCrystalIdx;
        m_nEvoStatus = nEvoStatus;
        m_EvoCompleteTime = EvoCompleteTime;
        m_EvoResultCrystalIdx = uEvoCrystalIdx;
    }

    public static int getLevel ()
    {
        return m_iLevel;
    }
    
    public static long getLevelUpTime ()
    {
        return m_LastedLevelUpTime;
    }
    
    public static bool isLevelUpWait ()
    {
        return m_IsLevelUpWait;
    }
    
    /// <summary>
    /// Compares the current time with the stored completion time. With a stored 1000, a current
    /// time of 999 gives false and 1000 gives true. isLevelUpWait is not consulted, so the result
    /// can be true when no level-up is waiting.
    /// </summary>
    public static bool isLevelUpComplete ()
    {
        long currentGameTime = Common.GetUnixTimeNow ();
        
        if (currentGameTime >= m_LastedLevelUpTime) {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// isProduct true selects the product slot and false the evo slot; getProductCrystal,
    /// getProductStatus and isProductComplete use the same switch.
    /// </summary>
    public static long getProductTime(bool isProduct = true)
    {
        if (isProduct) {
            return m_ProductCompleteTime;
        }
        else {
            return m_EvoCompleteTime;
        }
    }

    public static long getProductCrystal(bool isProduct = true)
    {
        if (isProduct) {
            return m_ProductResultCrystalIdx;
        }
        else {
            return m_EvoResultCrystalIdx;
        }
    }

    public static int getProductStatus(bool isProduct = true)
    {
        if (isProduct) {
            return m_nProductStatus;
        }
        else {
            return m_nEvoStatus;
        }
    }

    /// <summary>
    /// Same comparison as isLevelUpComplete, against the chosen slot's time; a slot reset to 0 by a
    /// skip counts as complete for any non-negative current time.
    /// </summary>
    public static bool isProductComplete(bool isProduct = true)
    {
        long currentGameTime = Common.GetUnixTimeNow ();

        if (currentGameTime >= (isProduct ? m_ProductCompleteTime : m_EvoCompleteTime)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds a new GuardianInfo from whatever WebAPI.RootJson holds at call time, so read it after
    /// getGuardianInfo's coroutine has finished.
    /// </summary>
    public static GuardianInfo getGuardianInfoResult ()
    {
        GuardianInfo guardianInfo = new GuardianInfo(SelvaTec.WebAPI.RootJson);
        return guardianInfo;
    }

    public static WeaponMaterialInfo getWeaponMaterialInfoResult()
    {
        WeaponMaterialInfo weaponMaterialInfo = new WeaponMaterialInfo(SelvaTec.WebAPI.RootJson);
        return weaponMaterialInfo;
    }
	
	/// <summary>
	/// Unity stops a coroutine when obj is destroyed or its GameObject is deactivated; if that
	/// happens before the response, the fields keep their old values.
	/// </summary>
	public static void startLvlUp (MonoBehaviour obj)
	{
	    obj.StartCoroutine (startLvlUpCoroutine (obj));
	}
	
	public static void skipLvlUp (MonoBehaviour obj)
	{
	    obj.StartCoroutine (skipLvlUpCoroutine (obj));
    }

    /// <summary>
    /// nClass picks the slot that the response later updates: 1 is product and any other value is
    /// evo. uNo and nRessesIsApplied go to WebAPI unchanged.
    /// </summary>
    public static void startProduct (MonoBehaviour obj, int uNo, int nRessesIsApplied, int nClass)
    {
        obj.StartCoroutine (startProductCoroutine (obj, uNo, nRessesIsApplied, nClass));
    }
    
    public static void skipProduct (MonoBehaviour obj, int nClass)
    {
        obj.StartCoroutine (skipProductCoroutine (obj, nClass));
    }

    public static void getGuardianInfo (MonoBehaviour obj)
    {
        obj.StartCoroutine (getGuardianInfoCoroutine (obj));
    }

    public static void getWeaponMaterialInfo (MonoBehaviour obj)
    {
        obj.StartCoroutine (getWeaponMaterialInfoCoroutine (obj));
    }

	private static IEnumerator startLvlUpCoroutine (MonoBehaviour obj)
	{
        PreCoroutine (null); 
		SelvaTec.WebAPI.startLvlUpPlant(obj);
        // Each yield waits one frame, so nothing below runs until WebAPI reports done.
        while (!ManagerBase<SELDANOR.SelvaTec.WebAPI>.isDone())
        {
            yield return null;
        }

        // Only the completion time and the wait flag change here; m_iLevel keeps the old level
        // until a skip or InitLvlup sets it.
        PostCoroutine(delegate {
            m_LastedLevelUpTime = SelvaTec.WebAPI.getResponseKeyLong ("compTime");
			m_IsLevelUpWait = true;
        });
	}
	
	private static IEnumerator skipLvlUpCoroutine (MonoBehaviour obj)
	{
        PreCoroutine (null);
        SelvaTec.WebAPI.skipLvlUpPlant(obj);
        
		while (!ManagerBase<SELDANOR.SelvaTec.WebAPI>.isDone())
		{
			yield return null;
		}

        // A skip finishes the level-up at once: the time goes to 0, the level comes from the lvl
        // key and the wait flag clears.
        PostCoroutine(delegate {
            m_LastedLevelUpTime = 0;
            m_iLevel = SelvaTec.WebAPI.getResponseKeyInt ("lvl");
            m_IsLevelUpWait = false;
        });
        mDone = true;
	}

    private static IEnumerator startProductCoroutine(MonoBehaviour obj, int uNo, int nRessesIsApplied, int nClass)
    {
        PreCoroutine (null); 
        SelvaTec.WebAPI.startProduct(obj, uNo, nRessesIsApplied, nClass);
        while (!ManagerBase<SELDANOR.SelvaTec.WebAPI>.isDone())
        {
            yield return null;
        }

        PostCoroutine(delegate {
            // Example: with nClass 2, compTime and uCrystalIdx go into the evo fields and
            // m_nEvoStatus becomes 1, and the product slot is left as it was.
            if (nClass == 1) {
                m_ProductCompleteTime = SelvaTec.WebAPI.getResponseKeyLong ("compTime");
                m_ProductResultCrystalIdx = SelvaTec.WebAPI.getResponseKeyLong ("uCrystalIdx");
                m_nProductStatus = 1;
            }
            else {
                m_EvoCompleteTime = SelvaTec.WebAPI.getResponseKeyLong ("compTime");
                m_EvoResultCrystalIdx = SelvaTec.WebAPI.getResponseKeyLong ("uCrystalIdx");
                m_nEvoStatus = 1;
            }
        });
    }

    private static IEnumerator skipProductCoroutine(MonoBehaviour obj, int nClass)
    {
        PreCoroutine (null);
        SelvaTec.WebAPI.skipProduct(obj, nClass);
        
        while (!ManagerBase<SELDANOR.SelvaTec.WebAPI>.isDone())
        {
            yield return null;
        }

        PostCoroutine(delegate {
            if (nClass == 1) {
                // The skip response supplies the crystal but no time; the 0 makes the slot
                // complete for isProductComplete.
                m_ProductCompleteTime = 0;
                m_ProductResultCrystalIdx = SelvaTec.WebAPI.getResponseKeyLong ("uCrystalIdx");
                m_nProductStatus = 2;
            }
            else {
                m_EvoCompleteTime = 0;
                m_EvoResultCrystalIdx = SelvaTec.WebAPI.getResponseKeyLong ("uCrystalIdx");
                m_nEvoStatus = 2;
            }
        });
    }

    private static IEnumerator getGuardianInfoCoroutine (MonoBehaviour obj)
    {
        PreCoroutine (null);
        // Sends the product slot's stored crystal index, which stays 0 until InitProduct,
        // startProduct or skipProduct sets it.
        SelvaTec.WebAPI.getGuardianInfo(obj, m_ProductResultCrystalIdx);

        while (!ManagerBase<SELDANOR.SelvaTec.WebAPI>.isDone())
        {
            yield return null;
        }

        PostCoroutine ();
    }

    private static IEnumerator getWeaponMaterialInfoCoroutine(MonoBehaviour obj)
    {
        PreCoroutine (null);
        // Sends the evo slot's crystal index, the counterpart of the product index used by
        // getGuardianInfo.
        SelvaTec.WebAPI.getWeaponMaterialInfo(obj, m_EvoResultCrystalIdx);
        
        while (!ManagerBase<SELDANOR.SelvaTec.WebAPI>.isDone())
        {
            yield return null;
        }

        PostCoroutine ();
    }
}
}
