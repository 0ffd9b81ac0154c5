/*
 * Coroutines for friend-request traffic: applying to a user, rejecting a batch of applicants, and
 * marking the player as away. Each one claims the shared isConnecting flag, issues one Friend
 * call, polls isDone once per frame, then folds the outcome into a friend code and a result code.
 * None of them retries. Apply and reject show the error dialog only for fatal errors and then stop
 * without calling back, while leaving always calls back. Reject and leave also refresh the
 * pending-approval total shown by the town GUI from friendRequestCount and approveRequestCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
    /// <summary>
    /// Non-fatal errors reach the callback without any dialog. The callback is required, since it
    /// is invoked without a null check.
    /// </summary>
    public IEnumerator ApplyFriend(int UserID, Action<Share.SERVER_FRIEND_CODE, Share.SERVER_CODE> callback)
    {
        Share.SERVER_CODE resultCode = Share.SERVER_CODE.OK;
        Share.SERVER_FRIEND_CODE serverCode = Share.SERVER_FRIEND_CODE.OK;

        while (true)
        {
            if (isConnecting == false)
            {
                isConnecting = true;
                SELDANOR.Friend.applyFriend(SingletonMonoBehaviour<TelretiaOnlineProc>.instance, UserID);
            }
            if (SELDANOR.Friend.isDone() == true)
            {
                break;
            }
            yield return null;
        }
        isConnecting = false;
        // Cleared once the request finishes, whatever its outcome.
        isRequestMenteInProc = false;
        if (IsServerError() || SELDANOR.Friend.isError())
        {
            // The server's own result code becomes the friend code and the result is reported as
            // PROC_ERROR.
            if (IsServerResultError(out resultCode))
            {
                serverCode = (Share.SERVER_FRIEND_CODE)resultCode;
                resultCode = Share.SERVER_CODE.PROC_ERROR;
            }
            else
            {
                if (IsWebError())
                {
                    serverCode = Share.SERVER_FRIEND_CODE.NETWORK_ERROR;
                    resultCode = Share.SERVER_CODE.CANT_CONNECTION;
                }
                else
                {
                    resultCode = Share.SERVER_CODE.PROC_ERROR;
                    serverCode = (Share.SERVER_FRIEND_CODE)SELDANOR.Friend.getErrorCode();
                }
            }

            // 再起動確認
            if (IsFatalError((int)serverCode))
            {
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(ShareErrorDialog((int)serverCode, resultCode));
                yield break;
            }
        }
        // On success both codes are still OK from their initialisation.
        callback(serverCode, resultCode);
    }

    public IEnumerator RejectFriend(Share.FriendData[] friendData, Action<Share.SERVER_FRIEND_CODE, Share.SERVER_CODE> callback)
    {
        Share.SERVER_CODE resultCode = Share.SERVER_CODE.OK;
        Share.SERVER_FRIEND_CODE serverCode = Share.SERVER_FRIEND_CODE.OK;

        // 選んだユーザーリストからユーザーIDのリスト作る。
        List<int> userIDList = new List<int>();
        // friendData must be non-null. An empty array still sends a request, with an empty ID
        // list.
        for (int i = 0; i < friendData.Length; i++)
        {
            userIDList.Add(friendData[i].userId);
        }
        while (true)
        {
            if (isConnecting == false)
            {
                isConnecting = true;
                SELDANOR.Friend.rejectFriend(SingletonMonoBehaviour<TelretiaOnlineProc>.instance, userIDList);
            }
            if (SELDANOR.Friend.isDone() == true)
            {
                break;
            }
            yield return null;
        }
        isConnecting = false;
        TelretiaOnlineProc.isRequestMenteInProc = false;

        // On success the local pending count is reduced. On non-fatal errors it is left unchanged
        // and only the callback runs.
        if (IsServerError() || SELDANOR.Friend.isError())
        {
            if (IsServerResultError(out resultCode))
            {
                serverCode = (Share.SERVER_FRIEND_CODE)resultCode;
                resultCode = Share.SERVER_CODE.PROC_ERROR;
            }
            else
            {
                if (IsWebError())
                {
                    serverCode = Share.SERVER_FRIEND_CODE.NETWORK_ERROR;
                    resultCode = Share.SERVER_CODE.CANT_CONNECTION;
                }
                else
                {
                    resultCode = Share.SERVER_CODE.PROC_ERROR;
                    serverCode = (Share.SERVER_FRIEND_CODE)SELDANOR.Friend.getErrorCode();
                }
            }

            // 再起動確認
            if (IsFatalError((int)serverCode))
            {
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(ShareErrorDialog((int)serverCode, resultCode));
                yield break;
            }
        }
        else
        {
            // リストの中の人達を拒否したので、許可止まってる申請済みリストの数を初期化しておく
            friendRequestCount = friendRequestCount - userIDList.Count;
            // Clamped at zero because more IDs may be rejected than are counted: 3 pending minus 5
            // rejected gives -2, stored as 0.
            if (friendRequestCount < 0)
            {
                friendRequestCount = 0;
            }

            if (SingletonMonoBehaviour<GUI_TownB_Properties>.instance != null)
            {
                var _fdp = SingletonMonoBehaviour<GUI_TownB_Properties>.instance.factoryProperties;
                // The badge total is the sum of both counters, so it must be recomputed whenever
                // either one changes.
                _fdp.kingCastle.approveWaitingListCount = friendRequestCount + approveRequestCount;
            }
        }

        callback(serverCode, resultCode);
    }

    // タイトル画面への移行時に呼ぶ　自分のステータスを離席に変更する
    // 離席に変更すると王都でフレンド申請者を受け取らないので申請許可中の申請数をリセットして現在の画面に表示されるようにする。
    public IEnumerator Leave_Friend(Action<Share.SERVER_CODE> callback)
    {
        Share.SERVER_CODE resultCode = Share.SERVER_CODE.OK;                                                            // 通信状態
        while (true)
        {
            if (isConnecting == false)
            {
                isConnecting = true;
                SELDANOR.Friend.setStatusFriend(instance, 1);                                                                 // 離席
            }
            if (SELDANOR.Friend.isDone() == true)                                                                             // 離席に変更したかどうか
            {
                break;
            }
            yield return null;
        }
        isConnecting = false;                                                                                              // 通信終了

        if (IsServerError() || SELDANOR.Friend.isError())
        {
            // Here a server result code is kept as the result code itself, with no separate friend
            // code.
            if (IsServerResultError(out resultCode))
            {
                // サーバーでエラー
            }
            else
            {
                if (IsWebError())
                {
                    resultCode = Share.SERVER_CODE.CANT_CONNECTION;
                }
                else
                {
                    resultCode = Share.SERVER_CODE.PROC_ERROR;
                }
            }
        }

        // Reset on success and failure alike. The callback below is reached on every path, since
        // this coroutine has no fatal-error exit.
        approveRequestCount = 0;

        if (SingletonMonoBehaviour<GUI_TownB_Properties>.instance != null)
        {
            var _fdp = SingletonMonoBehaviour<GUI_TownB_Properties>.instance.factoryProperties;
            _fdp.kingCastle.approveWaitingListCount = friendRequestCount + approveRequestCount;
        }

        callback(resultCode);
    }
}
