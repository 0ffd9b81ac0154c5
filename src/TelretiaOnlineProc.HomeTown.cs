/*
 * Sends the chosen home town to the server and waits for the reply, showing the communication
 * indicator while pending. On success the value is stored as the castle's area and isSelectedArea
 * is set. There is no retry and no error dialog here. Error codes go straight to the optional
 * callback, with NOT_EXIST_NEW_EVENT returned early and IsFatalError never consulted.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
    public IEnumerator SetHomeTown(int homeTown, Action<Share.SERVER_TITLE_CODE, Share.SERVER_CODE> callback)
    {
        Share.SERVER_CODE resultCode = Share.SERVER_CODE.OK;
        Share.SERVER_TITLE_CODE serverCode = Share.SERVER_TITLE_CODE.OK;

        while (true)
        {
            // isConnecting is shared by every request in this class, so the send happens once; while
            // another request holds the flag, this loop just polls isDone without sending.
            if (isConnecting == false)
            {
                isConnecting = true;
                SELDANOR.User.setHomeTown(instance, homeTown);

                if (Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null)
                {
                    Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
                }
            }
            if (SELDANOR.User.isDone() == true)
            {
                break;
            }
            yield return null;
        }
        if (Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null)
        {
            Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
        }
        isConnecting = false;
        if (IsServerError() || SELDANOR.User.isError())
        {
            // When the server returns a result code, it is recast as the title code and the result
            // becomes PROC_ERROR.
            if (IsServerResultError(out resultCode))
            {
                serverCode = (Share.SERVER_TITLE_CODE)resultCode;
                resultCode = Share.SERVER_CODE.PROC_ERROR;
            }
            else
            {
                if (IsWebError())
                {
                    resultCode = Share.SERVER_CODE.CANT_CONNECTION;
                    serverCode = Share.SERVER_TITLE_CODE.NETWORK_ERROR;
                }
                else
                {
                    resultCode = Share.SERVER_CODE.PROC_ERROR;
                    serverCode = (Share.SERVER_TITLE_CODE)SELDANOR.User.getErrorCode();
                    // This code ends the coroutine right after it is reported, so nothing past
                    // this block runs for it.
                    if (serverCode == Share.SERVER_TITLE_CODE.NOT_EXIST_NEW_EVENT)
                    {
                        callback.Invoke(serverCode, resultCode);
                        yield break;
                    }
                }
            }
        }
        else
        {
            // 保持
            var castleData = ShareFactoryDB.INSTANCE.GetCastleData();
            // The int is cast directly to Share.AREA, so callers must pass a valid area value.
            castleData.CastleSize = (Share.AREA)homeTown;
            isSelectedArea = true;
        }
        if (callback != null)
        {
            callback.Invoke(serverCode, resultCode);
        }
    }
}
