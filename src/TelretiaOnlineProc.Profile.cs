/*
 * Updates the player's name and two areas on the server, and sets the name chosen in the tutorial.
 * Both coroutines validate the name locally first, then claim the shared isConnecting flag, send
 * one User request and poll it each frame. Failures show the shared error dialog and are retried
 * from the start on network or timeout errors, while fatal errors end the coroutine without a
 * callback. Successful changes are written back to the castle data, which SetProfile also uses to
 * skip sending when nothing changed.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
    public IEnumerator SetProfile(string userName, Share.AREA myArea, Share.AREA myAreaB, Action<Share.SERVER_TITLE_CODE, Share.SERVER_CODE> callback)
    {
        Share.SERVER_CODE resultCode = Share.SERVER_CODE.OK;
        Share.SERVER_TITLE_CODE serverCode = Share.SERVER_TITLE_CODE.OK;

        // Fetched before validation because the unchanged-profile check and the success path both
        // read and write this same object.
        var castleData = ShareFactoryDB.INSTANCE.GetCastleData();
        // Local rejections report OK as the result code, so callers must look at the title code to
        // see the problem. The NG-letter check runs before the empty check.
        if (LetterCheck.IsNG(userName))
        {
            resultCode = Share.SERVER_CODE.OK;
            serverCode = Share.SERVER_TITLE_CODE.PROFILE_INCLUDE_NG_LETTER_IN_USER_NAME;
            callback(serverCode, resultCode);
            yield break;
        }
        if (userName == string.Empty)
        {
            resultCode = Share.SERVER_CODE.OK;
            serverCode = Share.SERVER_TITLE_CODE.PROFILE_NOT_INPUT_USER_NAME;
            callback(serverCode, resultCode);
            yield break;
        }
        // All three values must match the stored ones for the send to be skipped. The callback
        // then gets OK for both codes.
        if (castleData.CF_NAME == userName && castleData.ShopSize == myArea && castleData.CastleSize == myAreaB)
        {
            // プロフィールに変更点がない場合は送信しない。
            callback(serverCode, resultCode);
            yield break;
        }

        while (true)
        {
            // Codes are reset per attempt so that a retry after a network error does not keep the
            // previous failure.
            resultCode = Share.SERVER_CODE.OK;
            serverCode = Share.SERVER_TITLE_CODE.OK;

            while (true)
            {
                if (isConnecting == false)
                {
                    isConnecting = true;
                    // The argument order is myAreaB before myArea, and the option flag is sent as
                    // 1 or 0.
                    SELDANOR.User.setProfile(SingletonMonoBehaviour<TelretiaOnlineProc>.instance, userName, (int)myAreaB, (int)myArea, OptionData.IsLobiPlayerNameShow() ? 1 : 0);
                }
                if (SELDANOR.User.isDone() == true)
                {
                    break;
                }
                yield return null;
            }

            isConnecting = false;
            if (IsServerError() || SELDANOR.User.isError())
            {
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
                        serverCode = (Share.SERVER_TITLE_CODE)SELDANOR.User.getErrorCode();
                        // Server-side name rejections keep the result at OK, so they are reported
                        // the same way as the local checks.
                        if (serverCode == Share.SERVER_TITLE_CODE.PROFILE_INCLUDE_NG_LETTER_IN_USER_NAME || serverCode == Share.SERVER_TITLE_CODE.PROFILE_INCLUDE_NG_WORD_IN_USER_NAME)
                        {
                            resultCode = Share.SERVER_CODE.OK;
                        }
                        else
                        {
                            resultCode = Share.SERVER_CODE.PROC_ERROR;
                        }
                    }
                }

                // The dialog is shown for every error before the code decides whether to retry.
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(ShareErrorDialog((int)serverCode, resultCode));

                // 通信エラー時は再送信
                if (serverCode == Share.SERVER_TITLE_CODE.NETWORK_ERROR || serverCode == Share.SERVER_TITLE_CODE.TIMEOUT)
                {
                    continue;
                }

                // 再起動確認
                if (IsFatalError((int)serverCode))
                {
                    yield break;
                }
            }
            else
            {
                // 保持
                castleData.CF_NAME = userName;
                castleData.ShopSize = myArea;
                castleData.CastleSize = myAreaB;
                // The town GUI may not exist, so its displayed name is updated only when an
                // instance is present.
                if (SingletonMonoBehaviour<GUI_TownB_Properties>.instance != null)
                {
                    SingletonMonoBehaviour<GUI_TownB_Properties>.instance.playerName = userName;
                }
            }
            break;
        }

        callback(serverCode, resultCode);
    }

    public IEnumerator SetTutorialName(string userName, Action<string, Share.SERVER_TITLE_CODE, Share.SERVER_CODE> callback)
    {
        Share.SERVER_CODE resultCode = Share.SERVER_CODE.OK;
        Share.SERVER_TITLE_CODE serverCode = Share.SERVER_TITLE_CODE.OK;

        while (true)
        {
            resultCode = Share.SERVER_CODE.OK;
            serverCode = Share.SERVER_TITLE_CODE.OK;

            // The name is the same on every pass, so this check can only trigger on the first one.
            // An empty name is reported with the NG-letter code, and userName must not be null.
            if (userName.Length == 0 || LetterCheck.IsNG(userName))
            {
                resultCode = Share.SERVER_CODE.PROC_ERROR;
                serverCode = Share.SERVER_TITLE_CODE.PROFILE_INCLUDE_NG_LETTER_IN_USER_NAME;
                ((Component)SingletonMonoBehaviour<GUI_Tutorial_Properties>.instance).gameObject.SetActive(false);
                // The tutorial GUI object is hidden while the dialog runs and shown again
                // afterwards, and the same happens around the server-error dialog below.
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(ShareErrorDialog((int)serverCode, resultCode, 0, false, true));
                ((Component)SingletonMonoBehaviour<GUI_Tutorial_Properties>.instance).gameObject.SetActive(true);
                // Unlike fatal server errors, this local rejection still calls back, passing the
                // name back unchanged.
                callback(userName, serverCode, resultCode);
                yield break;
            }

            while (true)
            {
                if (isConnecting == false)
                {
                    isConnecting = true;
                    SELDANOR.User.setName(SingletonMonoBehaviour<TelretiaOnlineProc>.instance, userName);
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
                // A server result code becomes the title code, with PROC_ERROR as the result.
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

                ((Component)SingletonMonoBehaviour<GUI_Tutorial_Properties>.instance).gameObject.SetActive(false);
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(ShareErrorDialog((int)serverCode, resultCode, 0, false, true));
                ((Component)SingletonMonoBehaviour<GUI_Tutorial_Properties>.instance).gameObject.SetActive(true);

                // 通信エラー時は再送信
                if (serverCode == Share.SERVER_TITLE_CODE.NETWORK_ERROR || serverCode == Share.SERVER_TITLE_CODE.TIMEOUT)
                {
                    continue;
                }

                // 再起動確認
                if (IsFatalError((int)serverCode))
                {
                    yield break;
                }
            }
            else
            {
                // 保持
                var castleData = ShareFactoryDB.INSTANCE.GetCastleData();
                castleData.CF_NAME = userName;

                // Success also sets isProfileSetted and the static myName, which SetProfile does
                // not touch.
                isProfileSetted = true;
                TelretiaOnlineProc.myName = userName;
            }
            break;
        }

        // Non-fatal errors and success both arrive here with the submitted name.
        callback(userName, serverCode, resultCode);
    }
}
