using UnityEngine;
using System.Collections;
using System;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	/// <summary>
	/// Asks the Gui.Load singleton to hide, then yields one frame at a time until its callback sets
	/// isHidden, so a caller can yield on this coroutine to wait for the hide to finish.
	/// </summary>
	public static IEnumerator hide()
	{
		bool isHidden = false;
		var r = global::Gui.SingletonBase<global::Gui.Load>.Instance;
		r.hide(()=>{
			isHidden = true;
		});
		
		while (!isHidden)
		{
		    yield return null;
		}
	}

    /// <summary>
    /// Sends a tutorial step on the shared User manager and waits for it to finish; onCompleted
    /// receives OK, or PROC_ERROR if the manager reports an error.
    /// </summary>
    protected static IEnumerator SetTutorialStep(int tutorialStep, Action<Share.SERVER_CODE> onCompleted = null)
    {
        var response = Share.SERVER_CODE.OK;

        // isConnecting serializes requests on the shared RS.User manager; wait until no other coroutine is
        // using it.
        while (isConnecting)
        {
            yield return null;
        }

        isConnecting = true;

        SELDANOR.User.setTutorialStep(SingletonMonoBehaviour<TelretiaOnlineProc>.instance, tutorialStep);

        while (!SELDANOR.ManagerBase<SELDANOR.User>.isDone())
        {
            yield return null;
        }

        // The flag is cleared before the error check, so waiting requests can go ahead whether or
        // not this one failed.
        isConnecting = false;

        if (SELDANOR.ManagerBase<SELDANOR.User>.isError())
        {
            response = Share.SERVER_CODE.PROC_ERROR;
        }

        if (onCompleted != null)
        {
            onCompleted(response);
        }
    }

	public static IEnumerator _m_create(System.Action<Share.SERVER_CODE> onCompleted = null)
	{
		var result_m = Share.SERVER_CODE.OK;

		// Each pass retries user initialisation. The loop repeats while the code is
		// CANT_CONNECTION or TIME_OUT or the manager still reports an error, and stops on a fatal
		// code.
		do
		{
			result_m = Share.SERVER_CODE.OK;

			while (isConnecting) yield return null;

			isConnecting = true;
			SELDANOR.User.makeUserInit(SingletonMonoBehaviour<TelretiaOnlineProc>.instance);

			// 初期化実行
			while (!SELDANOR.ManagerBase<SELDANOR.User>.isDone()) yield return null;

			isConnecting = false;

			if (!TelretiaOnlineProc.IsServerError() && !SELDANOR.ManagerBase<SELDANOR.User>.isError())
			{
				TelretiaOnlineProc.isUserExist = true;
				Partytrack.sendEvent( 29113 );

				if (null != onCompleted)
				{
					onCompleted(result_m);
				}
				yield break;
			}

			// The server result code wins, then CANT_CONNECTION for a web error, then the
			// manager's own error code.
			if (TelretiaOnlineProc.IsServerResultError(out result_m))
			{
			}
			else if (TelretiaOnlineProc.IsWebError())
			{
				result_m = Share.SERVER_CODE.CANT_CONNECTION;
			}
			else
			{
				result_m = (Share.SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.User>.getErrorCode();
			}

			// The error dialog runs to completion before the retry condition is checked.
			yield return SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(TelretiaOnlineProc.ShareErrorDialog((int)result_m, result_m, 0, false, false, false, false, 0f, false));
		} while((result_m == Share.SERVER_CODE.CANT_CONNECTION || result_m == Share.SERVER_CODE.TIME_OUT || SELDANOR.ManagerBase<SELDANOR.User>.isError()) && !TelretiaOnlineProc.IsFatalError((int)result_m));

		// A fatal code ends the coroutine without calling onCompleted; any other exit passes the
		// last code.
		if (TelretiaOnlineProc.IsFatalError((int)result_m)) yield break;

		if (null != onCompleted)
		{
			onCompleted(result_m);
		}
	}
}
