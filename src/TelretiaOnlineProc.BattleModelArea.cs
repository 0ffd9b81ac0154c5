/*
 * Sends the chosen home-town area to the server as a coroutine, polling the shared request each
 * frame while the communication indicator is shown. Failures are mapped to a title code plus a
 * result code, shown in the shared error dialog, and retried from scratch on network or timeout
 * errors. On success the area is copied into the castle data and the battle-model selection flag
 * is set. The optional callback receives the final codes unless a fatal error ends the coroutine
 * first.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
    public IEnumerator SetViewBattleModelArea(int _homeTown, Action<Share.SERVER_TITLE_CODE, Share.SERVER_CODE> callback = null)
    {
        Share.SERVER_CODE resultCode = Share.SERVER_CODE.OK;
        Share.SERVER_TITLE_CODE serverCode = Share.SERVER_TITLE_CODE.OK;

        // Each pass is one full attempt. Only the network/timeout path uses continue; every other
        // outcome reaches the break below and leaves the loop.
        while (true)
        {
            resultCode = Share.SERVER_CODE.OK;
            serverCode = Share.SERVER_TITLE_CODE.OK;

            while (true)
            {
                if (isConnecting == false)
                {
                    isConnecting = true;
                    SELDANOR.User.setHomeTown(SingletonMonoBehaviour<TelretiaOnlineProc>.instance, _homeTown);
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
                // A server result code is reinterpreted as the title code and the result is
                // reported as PROC_ERROR, so callers must inspect serverCode for the cause.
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
                    }
                }

                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(ShareErrorDialog((int)serverCode, resultCode));

                // 通信エラー時は再送信
                if (serverCode == Share.SERVER_TITLE_CODE.NETWORK_ERROR || serverCode == Share.SERVER_TITLE_CODE.TIMEOUT)
                {
                    continue;
                }

                // 再起動確認
                if (IsFatalError((int)serverCode))
                {
                    // Ends without invoking the callback, so the caller gets no notification on
                    // fatal errors.
                    yield break;
                }
            }
            else
            {
                // 保持
                var castleData = ShareFactoryDB.INSTANCE.GetCastleData();
                castleData.CastleSize = (Share.AREA)_homeTown;
                isSelectedAreaBattleModel = true;
            }
            break;
        }
        if (callback != null)
        {
            callback(serverCode, resultCode);
        }
    }
}
