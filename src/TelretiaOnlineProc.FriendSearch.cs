/*
 * Looks up one user by ID through the shared Friend request, polling until it completes, and turns
 * the returned item into a FriendData for the callback. Error handling matches the other friend
 * requests: fatal errors show the error dialog and end without a callback, and other errors are
 * passed on with a null FriendData.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
    public IEnumerator SearchFriend(int UserID, Action<Share.FriendData, Share.SERVER_FRIEND_CODE, Share.SERVER_CODE> callback)
    {
        Share.SERVER_CODE resultCode = Share.SERVER_CODE.OK;
        Share.SERVER_FRIEND_CODE serverCode = Share.SERVER_FRIEND_CODE.OK;
        Share.FriendData friendData = null;

        while (true)
        {
            if (isConnecting == false)
            {
                isConnecting = true;
                SELDANOR.Friend.searchFriend(instance, UserID);
            }
            if (SELDANOR.Friend.isDone() == true)
            {
                break;
            }
            yield return null;
        }
        isConnecting = false;
        TelretiaOnlineProc.isRequestMenteInProc = false;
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
            // Only read after a successful request. The last-play Unix time is converted to a date
            // and then to the display form from GetLastTime.
            var item = SELDANOR.Friend.getFriendItemResult();

            // The constructor arguments are positional, so their order must match FriendData. The
            // state is fixed at 1, and isNew is turned into a bool by comparing it with zero.
            friendData = new Share.FriendData(
                item.publicUserId,       // friend_code
                item.userName,  // UserID
                item.rank, // UserName
                TelretiaOnlineProc.GetLastTime(UnixTimeToSystemDate(item.lastPlayDate)),  // 最終起動時間
                item.troopsNo,  // 出身地
                item.troopsLvl, // LV
                item.troopsSpSkillLvl,  // 上
                1,              //// 状態：０：自動承認、１：要承認
                item.isNew != 0,    //// 王都建設中か
                item.troopsWeaponNo);

            if (friendData == null)
            {
                serverCode = Share.SERVER_FRIEND_CODE.SEARCH_NOT_EXIST;
            }
        }
        // Reached on success and on non-fatal errors alike.
        callback(friendData, serverCode, resultCode);
    }
}
