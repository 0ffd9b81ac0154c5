/*
 * Coroutines that each run one server request through the SELDANOR managers, wait for it, and then
 * either apply the result to local game data or report an error. Every method follows the same
 * loop: wait until the shared isConnecting flag is clear, set it, issue the request, poll the
 * manager's isDone, clear the flag, then check for errors. Errors are sorted into server-result,
 * web or manager errors and shown through ShareErrorDialog. CANT_CONNECTION and TIME_OUT retry
 * from the top, a fatal code ends the coroutine with no callback, and any other error leaves the
 * loop and hands the codes to the callback. On success, the explore methods refresh the explore
 * list and state. The GetFromServer methods copy the fetched category into GameDataHolder between
 * PreUpdateNewFlags and PostUpdateNewFlags calls.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

using Share;

/// <summary>
/// Telretia online proc.
/// </summary>
public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc> {

    /// <summary>
    /// Cancels the explore mission.
    /// </summary>
    /// <param name="exploreIdx">Explore index.</param>
    /// <param name="eventCallback">Event callback.</param>
    public static IEnumerator Explore_Cancel(long exploreIdx, System.Action<SERVER_EXPLORE_CODE, SERVER_CODE> eventCallback) {
        SERVER_CODE code;
        SERVER_EXPLORE_CODE exploreCode;
        // Each pass is one attempt: continue retries, break ends with the callback, and yield
        // break leaves without calling it.
        while (true) {
            // Both codes are reset at the top of every attempt, so a retry that succeeds does not
            // report the earlier failure.
            code = SERVER_CODE.OK;
            exploreCode = SERVER_EXPLORE_CODE.OK;
            while (isConnecting) yield return null;
            // isConnecting is shared by all these request coroutines, so only one SELDANOR request
            // is in flight at a time. It must be cleared after isDone, or every later request
            // would stay in its wait loop.
            isConnecting = true;
            // The explore entry is looked up again on every attempt. It supplies the type, area
            // and spot that the cancel request sends alongside the index.
            ExploreListData exploreData = ShareExploreDB.Instance.GetExploreInfo().getExploreListDataByIdx(exploreIdx);
            SELDANOR.Explore.cancelExplore(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, (int)exploreData.exploreType, exploreData.areaId, exploreData.spotId, exploreIdx);
            while (!(SELDANOR.ManagerBase<SELDANOR.Explore>.isDone())) { yield return null; }
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Explore>.isError()) {
                // A server result code arrives in code and is reinterpreted by numeric value as an
                // explore code. code itself is then replaced with PROC_ERROR, so callers can tell
                // a rejected request from a dropped connection.
                if (IsServerResultError(out code)) {
                    exploreCode = (SERVER_EXPLORE_CODE)code;
                    code = SERVER_CODE.PROC_ERROR;
                } else if (IsWebError()) {
                    exploreCode = SERVER_EXPLORE_CODE.CANT_CONNECTION;
                    code = SERVER_CODE.CANT_CONNECTION;
                } else {
                    exploreCode = (SERVER_EXPLORE_CODE)SELDANOR.ManagerBase<SELDANOR.Explore>.getErrorCode();
                    code = SERVER_CODE.PROC_ERROR;
                }
                // The dialog is awaited before the retry decision, so it is shown for every
                // failure, including those that are retried.
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)exploreCode, code, 2, false, false, false, false, 0f, false));
                // Connection loss and timeouts restart the whole attempt, including the wait on
                // isConnecting.
                if (exploreCode == SERVER_EXPLORE_CODE.CANT_CONNECTION || exploreCode == SERVER_EXPLORE_CODE.TIME_OUT) continue;
                // A fatal code stops here without invoking eventCallback. A non-fatal one falls
                // through to break and is reported.
                if (IsFatalError((int)exploreCode)) yield break;
            } else {
                // A successful cancel removes the pending local notification whose key was saved
                // under ExploreFinish, and then deletes the stored key.
                if (SELDANOR.Save.chkKV("ExploreFinish")) {
                    string notificationKey = SELDANOR.Save.getKV("ExploreFinish");
                    SELDANOR.Notification.cancelLocalNotification(notificationKey);
                    SELDANOR.Save.clrKV("ExploreFinish");
                }
                // The list refresh completes before the explore update starts, because each nested
                // coroutine is awaited in turn. Both are given a null callback.
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(Explore_getList(null));
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(Explore_UpdateExplore(null));
            }
            break;
        }
        if (eventCallback != null) eventCallback(exploreCode, code);
    }

    /// <summary>
    /// Gets the explore helper list.
    /// </summary>
    /// <param name="eventCallback">Event callback.</param>
    public static IEnumerator Explore_getHelperList(System.Action<ExploreHelperTroopsData[], SERVER_EXPLORE_CODE, SERVER_CODE> eventCallback) {
        SERVER_CODE code;
        SERVER_EXPLORE_CODE exploreCode;
        List<ExploreHelperTroopsData> helperList;
        while (true) {
            code = SERVER_CODE.OK;
            exploreCode = SERVER_EXPLORE_CODE.OK;
            // helperList stays null on every error path, and the callback line turns that into an
            // empty array.
            helperList = null;
            while (isConnecting) yield return null;
            isConnecting = true;
            SELDANOR.Explore.getExploreHelperList(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
            while (!(SELDANOR.ManagerBase<SELDANOR.Explore>.isDone())) { yield return null; }
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Explore>.isError()) {
                if (IsServerResultError(out code)) {
                    exploreCode = (SERVER_EXPLORE_CODE)code;
                    code = SERVER_CODE.PROC_ERROR;
                } else if (IsWebError()) {
                    exploreCode = SERVER_EXPLORE_CODE.CANT_CONNECTION;
                    code = SERVER_CODE.CANT_CONNECTION;
                } else {
                    exploreCode = (SERVER_EXPLORE_CODE)SELDANOR.ManagerBase<SELDANOR.Explore>.getErrorCode();
                    code = SERVER_CODE.PROC_ERROR;
                }
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)exploreCode, code, 2, false, false, false, false, 0f, false));
                if (exploreCode == SERVER_EXPLORE_CODE.CANT_CONNECTION || exploreCode == SERVER_EXPLORE_CODE.TIME_OUT) continue;
                if (IsFatalError((int)exploreCode)) yield break;
            } else {
                helperList = new List<ExploreHelperTroopsData>();
                // Each result item becomes one ExploreHelperTroopsData. The troop uid is mapped to
                // a local reference index with GetRefIndex, and lastLoginTime, a Unix time, is
                // converted to a date and passed through GetLastTime.
                SELDANOR.ExploreHelperListResult helperResult = SELDANOR.Explore.getHelperListResult();
                for (int i = 0; i < helperResult.helperListLength; i++) {
                    SELDANOR.ExploreHelperListResultItem item = helperResult.helperList(i);
                    ExploreHelperTroopsData helperData = new ExploreHelperTroopsData(item.helperIdx, GetRefIndex(item.troopsIdx, uIdxType.TROOPS), item.troopsMid, item.level, item.userName, item.userRank, item.comment, true, item.skillLevel, item.awakeLevel, item.plusValue, GetLastTime(UnixTimeToSystemDate(item.lastLoginTime)), (AREA)item.mainArea, (AREA)item.subArea);
                    helperList.Add(helperData);
                }
            }
            break;
        }
        // Callers never receive null: an error that is not fatal delivers a zero-length array
        // together with the error codes.
        if (eventCallback != null) eventCallback(helperList != null ? helperList.ToArray() : new ExploreHelperTroopsData[0], exploreCode, code);
    }

    /// <summary>
    /// Sends the explore tutorial party.
    /// </summary>
    /// <param name="exploreType">Explore type.</param>
    /// <param name="eventCallback">Event callback.</param>
    public static IEnumerator Explore_TutorialDone(EXPLORE_TYPE exploreType, System.Action<SERVER_EXPLORE_CODE, SERVER_CODE> eventCallback) {
        SERVER_CODE code;
        SERVER_EXPLORE_CODE exploreCode;
        while (true) {
            code = SERVER_CODE.OK;
            exploreCode = SERVER_EXPLORE_CODE.OK;
            // The party list is rebuilt from ShareExploreDB on every attempt, before waiting for
            // the connection flag.
            SELDANOR.PartyList partyList = new SELDANOR.PartyList(new SELDANOR.GenericOffenseParty(null));
            ShareExploreDB exploreDB = ShareExploreDB.Instance;
            // The loop runs for partyIndex 0 only, so exactly one party with five troop slots is
            // sent.
            for (int partyIndex = 0; partyIndex < 1; partyIndex++) {
                long troopsUid0 = GetuIdx(exploreDB.GetPartyByIndex(partyIndex).GetTroopsUid(0), uIdxType.TROOPS);
                long troopsUid1 = GetuIdx(exploreDB.GetPartyByIndex(partyIndex).GetTroopsUid(1), uIdxType.TROOPS);
                long troopsUid2 = GetuIdx(exploreDB.GetPartyByIndex(partyIndex).GetTroopsUid(2), uIdxType.TROOPS);
                long troopsUid3 = GetuIdx(exploreDB.GetPartyByIndex(partyIndex).GetTroopsUid(3), uIdxType.TROOPS);
                long troopsUid4 = GetuIdx(exploreDB.GetPartyByIndex(partyIndex).GetTroopsUid(4), uIdxType.TROOPS);
                // A GetuIdx result of 0 is sent as -1, so the request never carries 0 for a slot.
                // For example, a slot 3 uid of 0 becomes troopsUid3 = -1.
                if (troopsUid0 == 0L) troopsUid0 = -1L;
                if (troopsUid1 == 0L) troopsUid1 = -1L;
                if (troopsUid2 == 0L) troopsUid2 = -1L;
                if (troopsUid3 == 0L) troopsUid3 = -1L;
                if (troopsUid4 == 0L) troopsUid4 = -1L;
                // Party numbers in the request are 1-based: partyIndex 0 becomes party 1, and a
                // PartySelectNo of 0 becomes main party 1 below.
                SELDANOR.PartyListItem partyItem = new SELDANOR.PartyListItem(partyIndex + 1, troopsUid0, troopsUid1, troopsUid2, troopsUid3, troopsUid4);
                partyList.addParty(partyItem);
            }
            partyList.setMainPartyNo(exploreDB.PartySelectNo + 1);
            while (isConnecting) yield return null;
            isConnecting = true;
            // The exploreType enum is sent as its integer value, together with the party list and
            // its main party number.
            SELDANOR.Explore.setExploreTutorialDone(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, partyList, partyList.mainPartyNo, (int)exploreType);
            while (!(SELDANOR.ManagerBase<SELDANOR.Explore>.isDone())) { yield return null; }
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Explore>.isError()) {
                if (IsServerResultError(out code)) {
                    exploreCode = (SERVER_EXPLORE_CODE)code;
                    code = SERVER_CODE.PROC_ERROR;
                } else if (IsWebError()) {
                    exploreCode = SERVER_EXPLORE_CODE.CANT_CONNECTION;
                    code = SERVER_CODE.CANT_CONNECTION;
                } else {
                    exploreCode = (SERVER_EXPLORE_CODE)SELDANOR.ManagerBase<SELDANOR.Explore>.getErrorCode();
                    code = SERVER_CODE.PROC_ERROR;
                }
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)exploreCode, code, 2, false, false, false, false, 0f, false));
                if (exploreCode == SERVER_EXPLORE_CODE.CANT_CONNECTION || exploreCode == SERVER_EXPLORE_CODE.TIME_OUT) continue;
                if (IsFatalError((int)exploreCode)) yield break;
            } else {
                // On success, the explore list and state are refreshed in the same order as after
                // a cancel, but no notification is touched.
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(Explore_getList(null));
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(Explore_UpdateExplore(null));
            }
            break;
        }
        if (eventCallback != null) eventCallback(exploreCode, code);
    }

    /// <summary>
    /// While a check is running, or for 0.1 seconds after it finishes, another call returns at once
    /// and never calls its eventCallback.
    /// </summary>
    public static IEnumerator loadingCheck(System.Action<SERVER_CODE> eventCallback) {
        if (isLoadingCheck) yield break;
        isLoadingCheck = true;
        SERVER_CODE code;
        while (true) {
            code = SERVER_CODE.OK;
            while (isConnecting) yield return null;
            isConnecting = true;
            SELDANOR.Generic.check(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, "basic", 0);
            while(!(SELDANOR.ManagerBase<SELDANOR.Generic>.isDone())) { yield return null; }
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Generic>.isError()) {
                // Unlike the explore requests, a server result code is kept unchanged in code
                // rather than replaced with PROC_ERROR. The same value is then passed to the
                // dialog as both the number and the code.
                if (IsServerResultError(out code)) {
                } else if (IsWebError()) {
                    code = SERVER_CODE.CANT_CONNECTION;
                } else {
                    code = (SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.Generic>.getErrorCode();
                }
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)code, code, 2, false, false, false, false, 0f, false));
                if (code == SERVER_CODE.CANT_CONNECTION || code == SERVER_CODE.TIME_OUT) continue;
                // The guard flag has to be reset before leaving on a fatal error; otherwise every
                // later loadingCheck would exit immediately.
                if (IsFatalError((int)code)) { isLoadingCheck = false; yield break; }
            } else {
                // The server time from the basic result goes to SetTimeDifference before the plant
                // properties and level-up data are applied.
                SetTimeDifference(SELDANOR.Generic.basic.svTime);
                // データ登録
                GameDataHolder.Instance.SetupBasicPlantPropertiesFromServer();  
                GameDataHolder.Instance.UpdateLevelup();
            }
            break;
        }
        if (eventCallback != null) eventCallback(code);
        // The short wait after the callback keeps isLoadingCheck set, so calls arriving right
        // after completion are still ignored.
        yield return new WaitForSeconds(0.1f);
        isLoadingCheck = false;
    }

    /// <summary>
    /// Get from server player data list.
    /// </summary>
    /// <returns>The from server player data list.</returns>
    public static IEnumerator GetFromServerTroopsPlantDataList(System.Action<Share.SERVER_CODE> eventCallback) {
        // PreUpdateNewFlags and PostUpdateNewFlags bracket the refresh with the same argument, 0
        // here. On an error that is not retried, the post call is skipped.
        PreUpdateNewFlags(0);
        SERVER_CODE code;
        while (true) {
            code = SERVER_CODE.OK;
            while (isConnecting) yield return null;
            isConnecting = true;
            SELDANOR.Generic.check(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, "troops", 0);
            while(!(SELDANOR.ManagerBase<SELDANOR.Generic>.isDone())) { yield return null; }
            isConnecting = false;
            // Errors follow the loadingCheck pattern: a server result code passes through
            // unchanged, and a web error becomes CANT_CONNECTION.
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Generic>.isError()) {
                if (IsServerResultError(out code)){
                }else if (IsWebError()) {
                    code = SERVER_CODE.CANT_CONNECTION;
                }else{
                    code = (SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.Generic>.getErrorCode();
                }
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)code, code, 2, false, false, false, false, 0f, false));
                if (code == SERVER_CODE.CANT_CONNECTION || code == SERVER_CODE.TIME_OUT) continue;
                if (IsFatalError((int)code)) yield break;
            }else{
                // The troops DB is set up from the fetched data first, and PostUpdateNewFlags(0)
                // runs only after it, matching the earlier PreUpdateNewFlags(0).
                GameDataHolder.Instance.SetupShareTroopsDBFromFromServer();
                PostUpdateNewFlags(0);     
            }
            break;
        }
        if (eventCallback != null) eventCallback(code);
    }

    /// <summary>
    /// Get from server evolution material.
    /// </summary>
    /// <returns>The from server evolution material.</returns>
    /// <param name="eventCallback">Event callback.</param>
    public static IEnumerator GetFromServerEvolutionMaterial(System.Action<Share.SERVER_CODE> eventCallback) {
        // Argument 5 is used for both flag calls here, and the check key is evolutionMaterial.
        PreUpdateNewFlags(5);
        SERVER_CODE code;
        while (true) {
            code = SERVER_CODE.OK;
            while (isConnecting) yield return null;
            isConnecting = true;
            SELDANOR.Generic.check(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, "evolutionMaterial", 0);
            while(!(SELDANOR.ManagerBase<SELDANOR.Generic>.isDone())) { yield return null; }
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Generic>.isError()) {
                if (IsServerResultError(out code)){
                }else if (IsWebError()) {
                    code = SERVER_CODE.CANT_CONNECTION;
                }else{
                    code = (SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.Generic>.getErrorCode();
                }
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)code, code, 2, false, false, false, false, 0f, false));
                if (code == SERVER_CODE.CANT_CONNECTION || code == SERVER_CODE.TIME_OUT) continue;
                if (IsFatalError((int)code)) yield break;
            }else{
                // The post flag call runs only after the evolution material data has been applied,
                // and only on success.
                GameDataHolder.Instance.SetupShareEvolutionMaterialFromServer();
                PostUpdateNewFlags(5);     
            }
            break;
        }
        if (eventCallback != null) eventCallback(code);
    }

    /// <summary>
    /// Gets from server guardian list.
    /// </summary>
    /// <returns>The from server guardian list.</returns>
    /// <param name="eventCallback">Event callback.</param>
    /// <param name="duration">Error dialog duration.</param>
    public static IEnumerator GetFromServerGuardianList(System.Action<Share.SERVER_CODE> eventCallback, float duration = 0f) {
        // Argument 1 brackets the guardian refresh in the same way.
        PreUpdateNewFlags(1);
        SERVER_CODE code;
        while (true) {
            code = SERVER_CODE.OK;
            while (isConnecting) yield return null;
            isConnecting = true;
            SELDANOR.Generic.check(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, "guardian", 0);
            while(!(SELDANOR.ManagerBase<SELDANOR.Generic>.isDone())) { yield return null; }
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Generic>.isError()) {
                if (IsServerResultError(out code)){
                }else if (IsWebError()) {
                    code = SERVER_CODE.CANT_CONNECTION;
                }else{
                    code = (SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.Generic>.getErrorCode();
                }
                // Unlike the other requests, the dialog duration comes from the caller's duration
                // parameter, which defaults to 0.
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)code, code, 2, false, false, false, false, duration, false));
                if (code == SERVER_CODE.CANT_CONNECTION || code == SERVER_CODE.TIME_OUT) continue;
                if (IsFatalError((int)code)) yield break;
            }else{
                GameDataHolder.Instance.SetupShareGuardianDBFromServer();
                PostUpdateNewFlags(1);     
            }
            break;
        }
        if (eventCallback != null) eventCallback(code);
    }

    /// <summary>
    /// Gets the from server crystal.
    /// </summary>
    /// <returns>The from server crystal.</returns>
    public static IEnumerator GetFromServerCrystal(System.Action<Share.SERVER_CODE> eventCallback, bool update = true) {
        // With update false, both flag calls are skipped and only the crystal store data is
        // refreshed.
        if (update) PreUpdateNewFlags(2);
        SERVER_CODE code;
        while (true) {
            code = SERVER_CODE.OK;
            while (isConnecting) yield return null;
            isConnecting = true;
            SELDANOR.Generic.check(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, "crystal", 0);
            while(!(SELDANOR.ManagerBase<SELDANOR.Generic>.isDone())) { yield return null; }
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Generic>.isError()) {
                if (IsServerResultError(out code)){
                }else if (IsWebError()) {
                    code = SERVER_CODE.CANT_CONNECTION;
                }else{
                    code = (SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.Generic>.getErrorCode();
                }
                yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)code, code, 2, false, false, false, false, 0f, false));
                if (code == SERVER_CODE.CANT_CONNECTION || code == SERVER_CODE.TIME_OUT) continue;
                if (IsFatalError((int)code)) yield break;
            }else{
                GameDataHolder.Instance.SetupShareCrystalStoreDataListFromServer();
                if (update) PostUpdateNewFlags(2);     
            }
            break;
        }
        // This is reached after success or after a non-fatal error that was not retried. A fatal
        // error exits earlier without calling it.
        if (eventCallback != null) eventCallback(code);
    }

}
