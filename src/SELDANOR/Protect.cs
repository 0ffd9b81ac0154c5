/*
 * Sends a protect request for a stage number and index through WebAPI in a coroutine on the given
 * MonoBehaviour, polls each frame until it is done, then calls PostCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SELDANOR
{
public class Protect : ManagerBase<Protect>
{
    public static void toggle (MonoBehaviour obj, int stageNo, long idx)
    {
        obj.StartCoroutine (protectCoroutine(obj, stageNo, idx));
    }
    
    private static IEnumerator protectCoroutine(MonoBehaviour obj, int stageNo, long idx)
    {
        PreCoroutine (null);
        SelvaTec.WebAPI.protect(obj, stageNo, idx);

        while (!ManagerBase<SELDANOR.SelvaTec.WebAPI>.isDone())
        {
            yield return null;
        }

        PostCoroutine ();
    }
}
}
