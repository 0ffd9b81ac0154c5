using UnityEngine;
using System.Collections;
using SELDANOR.SelvaTec;

namespace SELDANOR
{
/// <summary>
/// Locks or unlocks the troops against sale: sends the protect request for the troops kind with
/// 1 (lock) or 0 (unlock). The outcome is read with isDone/isError/getErrorCode.
/// </summary>
public class Troops : ManagerBase<Troops>
{
    public static void lockTroops(MonoBehaviour obj)
    {
        obj.StartCoroutine(protectCoroutine(obj, 1));
    }

    public static void unLockTroops(MonoBehaviour obj)
    {
        obj.StartCoroutine(protectCoroutine(obj, 0));
    }

    private static IEnumerator protectCoroutine(MonoBehaviour obj, long isLock)
    {
        PreCoroutine(null);
        WebAPI.protect(obj, (int)Share.SELL_TYPE.TROOPS, isLock);

        while (!ManagerBase<WebAPI>.isDone())
        {
            yield return null;
        }

        PostCoroutine();
    }
}
}
