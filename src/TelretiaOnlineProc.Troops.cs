//====================================================================
// 通信に対するオンライン側の処理
//====================================================================


using System;
using System.Collections;
using System.Collections.Generic;

using Ionic.Zlib;

using SELDANOR;
using Share;
using UnityEngine;



//====================================================================
// オンライン側の処理
//====================================================================
public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
    //----------------------------------------------------------------
    // 兵士の合成
    //----------------------------------------------------------------
    private static IEnumerator SynthTroops(
        List<Share.TroopsData> listMaterialTroops,
        Share.TroopsData hmainTroops, 
        Share.Action<TroopsData[], SUCCESS_GRADE, int, GUI_TownB_TroopsCombineResult.TroopsLevelUpData[], int, SERVER_BARRACKS_CODE, SERVER_CODE> callBackDelegate)
    {
        // Starts as NORMAL and stays NORMAL if the server grade is outside 1 to 3, or if the
        // request ends in a non-fatal error.
        SUCCESS_GRADE combineGrade = SUCCESS_GRADE.NORMAL;

        // One row per level, from the level before the combine to the level after it, is collected
        // here for the result screen. It stays empty when the request fails.
        List<GUI_TownB_TroopsCombineResult.TroopsLevelUpData> listLvupData 
            = new List<GUI_TownB_TroopsCombineResult.TroopsLevelUpData>();
        // Net exp change reported to the caller. It stays 0 on a non-fatal error.
        int nGetExp = 0;

        // Material indexes are kept in the same order as listMaterialTroops. An index of 0 from
        // GetuIdx is sent as -1, so three materials where the second has no index give [a, -1, c].
        List<long> listMaterialTroopsIndex = new List<long>();
        for(int i=0; i<listMaterialTroops.Count; ++i){
            long nIndex = GetuIdx(listMaterialTroops[i].UID, uIdxType.TROOPS);
            if(nIndex == 0){
                nIndex = -1;
            }
            listMaterialTroopsIndex.Add(nIndex);
        }
        
        // The gold cost is read from the main troop before the request, while it is still in its
        // pre-combine state. It is subtracted locally only after a successful response.
        int combineExp, needGold;
        ShareCombine.Instance.GetCombineInfo(hmainTroops, out combineExp, out needGold);

        // This stays 0 unless the server reports at least one level-up.
        int nCostDiff = 0;

        // Two codes are reported back: a barracks-specific code and a general server code. Both
        // stay OK on success.
        SERVER_BARRACKS_CODE errCode = SERVER_BARRACKS_CODE.OK;
        SERVER_CODE errCode2 = SERVER_CODE.OK;

        // Each pass sends the request once. Only the connection or timeout branch sets this back
        // to true to resend.
        bool IsWaitNetowork = true;
        while(IsWaitNetowork){

            // isConnecting is shared by every request in this class. It serialises them so only one
            // call to RS.Barracks or RS.Defense is in flight, because isDone, isError and the
            // result getters read the single pending request.
            while(isConnecting == true){
                yield return null;
            }
            // The flag is claimed before sending, so coroutines waiting in the loop above keep
            // waiting until this response is complete.
            isConnecting = true;

            // The main troop's index is sent as GetuIdx returns it. Unlike the materials, a 0 is
            // not turned into -1.
            SELDANOR.Barracks.synthTroops(Instance, GetuIdx(hmainTroops.UID, uIdxType.TROOPS), listMaterialTroopsIndex);

            while(SELDANOR.Barracks.isDone() == false){
                yield return null;
            }

            // The flag is released as soon as the response is done, before any error dialog, so a
            // waiting request can proceed while the dialog is up.
            isConnecting = false;

            // One pass is assumed. The resend branch below is the only place that loops again.
            IsWaitNetowork = false;

            if(IsServerError() == true
            || SELDANOR.Barracks.isError() == true){

                // A server result code takes precedence and is cast to the barracks enum, with the
                // general code set to PROC_ERROR. A web failure maps to
                // NOCONNECTGAME/CANT_CONNECTION. Otherwise the barracks error code is used.
                if(IsServerResultError(out errCode2) == true){
                    errCode = (SERVER_BARRACKS_CODE)errCode2;
                    errCode2 = SERVER_CODE.PROC_ERROR;
                }
                else if(IsWebError() == true){
                    errCode = SERVER_BARRACKS_CODE.NOCONNECTGAME;
                    errCode2 = SERVER_CODE.CANT_CONNECTION;
                }
                else{
                    errCode = (SERVER_BARRACKS_CODE)SELDANOR.Barracks.getErrorCode();
                    errCode2 = SERVER_CODE.PROC_ERROR;
                }

                // The dialog finishes before the code decides whether to resend, stop, or return
                // the error.
                yield return Instance.StartCoroutine( 
                        ShareErrorDialog((int)errCode, errCode2, 2)
                                            );

                // For a connection loss or timeout, both codes are reset so a later successful
                // resend reports OK. The continue then waits on isConnecting again.
                if(errCode == SERVER_BARRACKS_CODE.NOCONNECTGAME
                || errCode == SERVER_BARRACKS_CODE.TIMEOUT){
                    // 再送信
                    errCode = SERVER_BARRACKS_CODE.OK;
                    errCode2 = SERVER_CODE.OK;
                    IsWaitNetowork = true;
                    continue;
                }
                // A fatal error ends the coroutine here, so the callback is never invoked.
                if(IsFatalError((int)errCode) == true){
                    yield break;
                }
                // Other errors leave the loop and skip all result processing and gold deduction.
                // The callback then gets the error codes, the NORMAL grade, no level rows and zero
                // exp and cost difference.
                break;
            }


            // The result is read only on the success path, after isDone reported completion.
            SELDANOR.SynthResult result = SELDANOR.Barracks.getSynthTroopsResult();

            // Server grade 1, 2 and 3 map to NORMAL, GREAT and SUPER. Any other value keeps the
            // initial NORMAL.
            switch(result.grade){
                case 1: combineGrade = SUCCESS_GRADE.NORMAL;    break;
                case 2: combineGrade = SUCCESS_GRADE.GREAT;     break;
                case 3: combineGrade = SUCCESS_GRADE.SUPER;     break;
            }


            // 兵種情報を更新する
            yield return Instance.StartCoroutine(UpdateTroops(null));
            
            
            {// コンバイン得た経験値を加算
                // The main troop's level and exp are read only after the troop refresh above has
                // finished.
                int old_level   = hmainTroops.Level;
                int nCurExp     = hmainTroops.Exp;

                // interval_exp is the table value for the next level with a last argument of 1,
                // minus the current exp. nLeftExp is the gained exp minus that amount; for
                // example, addExp 100 and interval_exp 30 give 70.
                int interval_exp    = (int)(ShareTroopsDB.Instance.SumTotalExpRequireLevelUp(
                                                                    hmainTroops.TroopsNo, 
                                                                    hmainTroops.LimitExceedCount, 
                                                                    (hmainTroops.Level + 1), 
                                                                    1))
                                        - nCurExp;
                //
                int nLeftExp    = result.addExp
                                    - interval_exp;

                // The server's exp figure is used as the new exp, unless ExpRate is 0, which
                // forces it to 0.
                int nNewExp     = result.exp;
                if(hmainTroops.ExpRate == 0){
                    // 空の兵隊は経験値が獲得できない
                    nNewExp     = 0;
                }
                // This is computed before the loop below overwrites hmainTroops.Exp, so it
                // compares against the pre-combine exp. With ExpRate 0 it equals minus the old
                // exp.
                nGetExp         = nNewExp 
                                    - hmainTroops.Exp;

                // On a level-up, a copy is built at the server's rank and level and given the same
                // weapon, so both cost lookups compare troops with identical equipment. For
                // example, a new cost of 12 against an old cost of 10 gives nCostDiff 2.
                if(0 < result.levelUpCount){
                    Share.TroopsData lvupTroops   = new Share.TroopsData( hmainTroops.TroopsNo );

                    lvupTroops.LimitExceedCount     = result.rank;
                    lvupTroops.Level    = result.level;

                    if(hmainTroops.WeaponNo > 0){
                        lvupTroops.EquipWeapon(hmainTroops.WeaponNo);
                    }

                    nCostDiff   = lvupTroops.PLVMaster.Cost - hmainTroops.PLVMaster.Cost;

                    // For an evolution troop, nCurExp is replaced with a table value whose last
                    // argument is the current level. That value becomes the first row's needExp.
                    if(hmainTroops.IsEvolution){
                        nCurExp = (int)(ShareTroopsDB.Instance.SumTotalExpRequireLevelUp(
                                                                    hmainTroops.TroopsNo, 
                                                                    result.rank, 
                                                                    (hmainTroops.Level + 1), 
                                                                    hmainTroops.Level));
                    }
                }


                // ----
                for(int i=old_level; i<=result.level; i++){
                    // The loop runs from the old level to the server level inclusive. A jump from
                    // 5 to 7 gives rows for 5, 6 and 7, and no level-up gives a single row. inerv
                    // is the table interval for level i.
                    int inerv   = (int)(ShareTroopsDB.Instance.SumTotalExpRequireLevelUp(
                                                                        hmainTroops.TroopsNo, 
                                                                        result.rank, 
                                                                        (i + 1), 
                                                                        i));

                    int needExp = 0;
                    int getExp  = 0;


                    // The first row uses nCurExp as its need. Every later row uses that level's
                    // table interval.
                    if(i == old_level){
                        needExp   = nCurExp;
                        getExp    = 0;
                    }
                    else{
                        needExp   = inerv;
                    }

                    // Each row's need is taken out of the running leftover.
                    nLeftExp -= needExp;


                    // Only the last row (the server's level) gets the remaining leftover as its
                    // gained exp. Earlier rows get 0.
                    if(i == result.level){

                        getExp = nLeftExp;
                    }
                    else{
                        getExp = 0;
                    }

                    // A negative leftover is shown as its magnitude, so -15 becomes 15.
                    if(getExp < 0){
                        getExp    = -(nLeftExp);
                    }



                    // ----

                    Share.TroopsData tempTroops   = new Share.TroopsData( hmainTroops.TroopsNo );


                    // A fresh troop at level i, the server rank and the same weapon supplies this
                    // row's displayed stats. Its Exp is nNewExp on every row.
                    tempTroops.LimitExceedCount     = result.rank;
                    tempTroops.Level    = i; 
                    tempTroops.Exp      = nNewExp;

                    // 
                    if(hmainTroops.WeaponNo > 0){
                        tempTroops.EquipWeapon(hmainTroops.WeaponNo);
                    }

                    // The level, exp and stats are passed as strings. The need, gain and interval
                    // are passed as ints.
                    listLvupData.Add(new GUI_TownB_TroopsCombineResult.TroopsLevelUpData(    
                                            i.ToString(),
                                            tempTroops.Exp.ToString(), 
                                            tempTroops.Hp.ToString(),
                                            tempTroops.Attack.ToString(), 
                                            tempTroops.Defense.ToString(),
                                            tempTroops.Speed.ToString(), 
                                            needExp, 
                                            getExp,
                                            inerv   
                                        ));

                    // The main troop is set to the final rank and level on every pass. Its Exp
                    // ends as the last row's getExp, because the assignment at the end of the pass
                    // overrides nNewExp.
                    hmainTroops.LimitExceedCount    = result.rank; 
                    hmainTroops.Level   = result.level;
                    hmainTroops.Exp     = nNewExp;

                    // nCurExp is recomputed from the updated rank and level minus the leftover,
                    // and clamped so it never goes below 0.
                    nCurExp = (int)(ShareTroopsDB.Instance.SumTotalExpRequireLevelUp(
                                                                    hmainTroops.TroopsNo, 
                                                                    hmainTroops.LimitExceedCount, 
                                                                    (hmainTroops.Level + 1), 
                                                                    1)) 
                                - nLeftExp;

                    if(nCurExp < 0){
                        nCurExp    = 0;
                    }

                    hmainTroops.Exp  = getExp;
                }
            }
            

            {// 必要ゴールドを減らす
                // Gold is deducted locally by needGold only after a successful combine.
                SharePlayerData player   = SharePlayerDB.Instance.GetPlayerData();
                player.SetGold( player.Gold - needGold );
            }
        }

        // 結果を返す
        callBackDelegate(listMaterialTroops.ToArray(), combineGrade, nCostDiff, listLvupData.ToArray(), nGetExp,
                            errCode, errCode2);
    }
    

    //----------------------------------------------------------------
    // 兵士の進化
    //----------------------------------------------------------------
    private static IEnumerator EvoTroops(  TroopsInformation  retval,
                                    Share.TroopsData mainTroopsData,
                                    System.Action<TroopsData, SERVER_BARRACKS_CODE, SERVER_CODE> callBackDelegate)
    {
        // The evolution cost is read from retval before the request and subtracted locally only on
        // success.
        int needGold = retval.Detail.EvolutionCost;

        SERVER_BARRACKS_CODE  errCode = SERVER_BARRACKS_CODE.OK;
        SERVER_CODE errCode2 = SERVER_CODE.OK;

        bool IsWaitNetowork = true;
        // The retry, serialization and error mapping follow the same pattern as the combine
        // request.
        while(IsWaitNetowork){

            while(isConnecting == true){
                yield return null;
            }
            isConnecting = true;
            // Only the main troop's index is sent. No material list goes with the evolution
            // request.
            SELDANOR.Barracks.evoTroops(Instance, GetuIdx(mainTroopsData.UID, uIdxType.TROOPS));


            while(SELDANOR.Barracks.isDone() == false){
                yield return null;
            }

            isConnecting = false;

            IsWaitNetowork = false;

            // A server result code wins over a web failure, which wins over the barracks error
            // code.
            if(IsServerError() == true
            || SELDANOR.Barracks.isError() == true){

                if(IsServerResultError(out errCode2) == true){
                    errCode = (SERVER_BARRACKS_CODE)errCode2;
                    errCode2 = SERVER_CODE.PROC_ERROR;
                }
                else if(IsWebError() == true){
                    errCode = SERVER_BARRACKS_CODE.NOCONNECTGAME;
                    errCode2 = SERVER_CODE.CANT_CONNECTION;
                }
                else{
                    errCode = (SERVER_BARRACKS_CODE)SELDANOR.Barracks.getErrorCode();
                    errCode2 = SERVER_CODE.PROC_ERROR;
                }

                // The dialog completes before the code decides whether to resend.
                yield return Instance.StartCoroutine( 
                        ShareErrorDialog((int)errCode, errCode2, 2)
                                            );

                // Connection loss or timeout resets both codes and resends.
                if(errCode == SERVER_BARRACKS_CODE.NOCONNECTGAME
                || errCode == SERVER_BARRACKS_CODE.TIMEOUT){
                    // 再送信
                    errCode = SERVER_BARRACKS_CODE.OK;
                    errCode2 = SERVER_CODE.OK;
                    IsWaitNetowork = true;
                    continue;
                }
                // A fatal error ends the coroutine without calling back.
                if(IsFatalError((int)errCode) == true){
                    yield break;
                }
                // A non-fatal error skips the flags, refreshes and gold change, but still builds
                // the result data below and calls back with the codes.
                break;
            }

            // IsEvoFinished is set on any successful response. IsEvoSuccess is true only when the
            // server's evoFlag is nonzero.
            ShareCombine.Instance.IsEvoFinished     = true;

            // 進化できたか？
            ShareCombine.Instance.IsEvoSuccess      = (SELDANOR.Barracks.getEvoTroopsResult().evoFlag != 0);


            // 兵種情報を更新する
            yield return Instance.StartCoroutine(UpdateTroops(null));
            // The refreshes run one after another, each waiting for the previous one to finish.
            yield return Instance.StartCoroutine(UpdateOffenseParty(null));
            yield return Instance.StartCoroutine(UpdateGuardians(null, 0f));
            yield return Instance.StartCoroutine(UpdateDefenseParty(null, 0f));
            yield return Instance.StartCoroutine(UpdateEvolutionMaterials(null));
            yield return Instance.StartCoroutine(Explore_UpdateExplore(null));

            // Only when the refreshed exploration party exceeds its cost is the party reapplied
            // and IsTroopsRefreshed set.
            if(ShareExploreDB.Instance.IsPartyCostOver()){
                yield return Instance.StartCoroutine(Explore_ApplyParty(null));

                ShareCombine.Instance.IsTroopsRefreshed   = true;
            }
            
            // 必要ゴールドを減らす
            {
                // Gold drops by the evolution cost read before the request.
                SharePlayerData player   = SharePlayerDB.Instance.GetPlayerData();
                player.SetGold( player.Gold - needGold );
            }
        }

        // The returned troop comes from retval's level-1 data. It is built on both the success
        // path and the non-fatal error path.
        Share.TroopsData resultTroopsData   = retval.GetTroopsLevel1Data();


        // 結果を返す
        callBackDelegate(resultTroopsData, errCode, errCode2);
    }


    //----------------------------------------------------------------
    // 武器切り換え
    //----------------------------------------------------------------
    private static IEnumerator SetWeapon(   Share.TroopsData mainTroopsData,
                                            Share.WeaponParameterInformation setWeaponInfo,
                                            System.Action<SERVER_BARRACKS_CODE, SERVER_CODE> callBackDelegate)
    {
        // Both codes stay OK unless the request fails, and the callback receives them.
        SERVER_BARRACKS_CODE  errCode = SERVER_BARRACKS_CODE.OK;
        SERVER_CODE errCode2 = SERVER_CODE.OK;

        bool IsWaitNetowork = true;
        // Each pass sends one request. Only a connection or timeout error loops back to resend.
        while(IsWaitNetowork){

            while(isConnecting == true){
                yield return null;
            }
            isConnecting = true;

            // The troop's index and the new weapon's number are sent.
            SELDANOR.Barracks.setWeapon(    Instance, GetuIdx(mainTroopsData.UID, uIdxType.TROOPS), 
                                            setWeaponInfo.WeaponNo);


            while(SELDANOR.Barracks.isDone() == false){
                yield return null;
            }

            isConnecting = false;

            IsWaitNetowork = false;


            // A server result code takes precedence, then a web failure, then the barracks error
            // code.
            if(IsServerError() == true
            || SELDANOR.Barracks.isError() == true){

                if(IsServerResultError(out errCode2) == true){
                    errCode = (SERVER_BARRACKS_CODE)errCode2;
                    errCode2 = SERVER_CODE.PROC_ERROR;
                }
                else if(IsWebError() == true){
                    errCode = SERVER_BARRACKS_CODE.NOCONNECTGAME;
                    errCode2 = SERVER_CODE.CANT_CONNECTION;
                }
                else{
                    errCode = (SERVER_BARRACKS_CODE)SELDANOR.Barracks.getErrorCode();
                    errCode2 = SERVER_CODE.PROC_ERROR;
                }

                yield return Instance.StartCoroutine( 
                        ShareErrorDialog((int)errCode, errCode2, 2)
                                            );

                // Connection loss or timeout clears the codes and resends.
                if(errCode == SERVER_BARRACKS_CODE.NOCONNECTGAME
                || errCode == SERVER_BARRACKS_CODE.TIMEOUT){
                    // 再送信
                    errCode = SERVER_BARRACKS_CODE.OK;
                    errCode2 = SERVER_CODE.OK;
                    IsWaitNetowork = true;
                    continue;
                }
                // A fatal error ends the coroutine without calling back. Other errors break out
                // before any local weapon change.
                if(IsFatalError((int)errCode) == true){
                    yield break;
                }
                break;
            }
            //---------------------------------------------------
            // 武器挿げ替え

            mainTroopsData.EquipWeapon(setWeaponInfo);
            // After success the new weapon is equipped locally and one is taken out of the weapon
            // store.
            ShareItemDB.Instance.DecrementWeaponStore(setWeaponInfo, 1);


            // A refundWeaponNo of -1 means nothing comes back. Any other number is looked up, and
            // that weapon's count goes up by one. If the lookup returns null, the refund is
            // skipped.
            if(SELDANOR.Barracks.getSetWeaponResult().refundWeaponNo != -1){
                // 払い戻しが発生する場合は、武器を増やす

                Share.WeaponParameterInformation oldWeaponInfo   = ShareItemDB.Instance.GetWeaponParamInfoByNo(SELDANOR.Barracks.getSetWeaponResult().refundWeaponNo);

                if(oldWeaponInfo != null){
                    ShareItemDB.Instance.IncrementWeaponStore(oldWeaponInfo, 1);
                }
            }
        }
        

        // 結果を返す
        callBackDelegate(errCode, errCode2);
    }

    //----------------------------------------------------------------
    // 武器外し
    //----------------------------------------------------------------
    private static IEnumerator UnsetWeapon(Share.TroopsData mainTroopsData,
                                           System.Action<SERVER_BARRACKS_CODE, SERVER_CODE> callBackDelegate)
    {
        // Both codes stay OK unless the request fails.
        SERVER_BARRACKS_CODE  errCode = SERVER_BARRACKS_CODE.OK;
        SERVER_CODE errCode2 = SERVER_CODE.OK;

        bool IsWaitNetowork = true;
        while(IsWaitNetowork){

            while(isConnecting == true){
                yield return null;
            }
            isConnecting = true;

            // Only the troop's index is sent. The server decides what is removed.
            SELDANOR.Barracks.unsetWeapon(Instance, GetuIdx(mainTroopsData.UID, uIdxType.TROOPS));

            while(SELDANOR.Barracks.isDone() == false){
                yield return null;
            }

            isConnecting = false;

            IsWaitNetowork = false;


            // The error classification and retry handling match the weapon-equip request.
            if(IsServerError() == true
                || SELDANOR.Barracks.isError() == true){

                if(IsServerResultError(out errCode2) == true){
                    errCode = (SERVER_BARRACKS_CODE)errCode2;
                    errCode2 = SERVER_CODE.PROC_ERROR;
                }
                else if(IsWebError() == true){
                    errCode = SERVER_BARRACKS_CODE.NOCONNECTGAME;
                    errCode2 = SERVER_CODE.CANT_CONNECTION;
                }
                else{
                    errCode = (SERVER_BARRACKS_CODE)SELDANOR.Barracks.getErrorCode();
                    errCode2 = SERVER_CODE.PROC_ERROR;
                }

                yield return Instance.StartCoroutine( 
                        ShareErrorDialog((int)errCode, errCode2, 2)
                                            );

                // Connection loss or timeout clears the codes and resends.
                if(errCode == SERVER_BARRACKS_CODE.NOCONNECTGAME
                || errCode == SERVER_BARRACKS_CODE.TIMEOUT){
                    // 再送信
                    errCode = SERVER_BARRACKS_CODE.OK;
                    errCode2 = SERVER_CODE.OK;
                    IsWaitNetowork = true;
                    continue;
                }
                // A fatal error ends without calling back. Other errors skip the local store
                // update.
                if(IsFatalError((int)errCode) == true){
                    yield break;
                }
                break;
            }
            //---------------------------------------------------
            // 武器外す


            Share.WeaponParameterInformation wpInfo   = mainTroopsData.WeaponPara;


            // The equipped weapon is read before EquipWeapon(null) clears it. That order is what
            // lets the same weapon be returned to the store.
            ShareItemDB.Instance.IncrementWeaponStore(wpInfo, 1);
            mainTroopsData.EquipWeapon(null);
        }




        // 結果を返す
        callBackDelegate(errCode, errCode2);
    }


    //----------------------------------------------------------------
    // 防衛設定(防衛ガーディアン用)
    //----------------------------------------------------------------
    private static IEnumerator SetDefenseParty_GuardianMode( long set_guardian, System.Action<SERVER_DEFENSE_CODE, SERVER_CODE> callBackDelegate)
    {
        // 
        WaveList                    waveList    = SELDANOR.Defense.getWaveList();

        // Three waves are filled from GetDefenseDataInWall by index. A troop party takes priority
        // over a guardian. troopsParty must hold at least five entries.
        for(int i = 0; i < 3; i++){

            TroopsData[]        troopsParty;
            Share.GuardianData  guardianData;

            // 
            int     setDefenseCost  = ShareDefenseDB.Instance.GetDefenseDataInWall(  
                                                                            i,
                                                                            out troopsParty,
                                                                            out guardianData);


            if(troopsParty != null){

                // The flag stays true only when all five slots end up empty.
                bool canSetDefendse = true;


                // 防衛兵種
                long[]  refTroopsStage   = new long[5];

                for(int j=0; j < 5; j++){

                    // A null troop, or an index of 0, becomes -1. For example, [A, null, null,
                    // null, null] gives [idxA, -1, -1, -1, -1], which makes the flag false and the
                    // status 2.
                    refTroopsStage[j] = troopsParty[j] == null ? 0 : GetuIdx(troopsParty[j].UID, uIdxType.TROOPS);

                    if(refTroopsStage[j] == 0){
                        refTroopsStage[j]    = -1;
                    }

                    if(refTroopsStage[j] != -1){
                        canSetDefendse   = false;
                    }
                }

                // Status is 0 for an all-empty party and 2 when any troop is placed.
                waveList.waveList(i).status  = canSetDefendse == true ? 0 : 2;

                waveList.waveList(i).slot0   = refTroopsStage[0];  // 兵士0
                waveList.waveList(i).slot1   = refTroopsStage[1];  // 兵士1
                waveList.waveList(i).slot2   = refTroopsStage[2];  // 兵士2
                waveList.waveList(i).slot3   = refTroopsStage[3];  // 兵士3
                waveList.waveList(i).slot4   = refTroopsStage[4];  // 兵士4

                // The wave cost is the value returned by GetDefenseDataInWall for that wall.
                waveList.waveList(i).cost    = setDefenseCost;    // 必要GOLD
            }
            else if(guardianData != null){

                // ガーディアン
                if(set_guardian != 0){
                    // A nonzero set_guardian overrides this wave's guardian, and the local
                    // guardian data's Uid is updated to match.
                    waveList.waveList(i).slot0   = set_guardian;
                    waveList.waveList(i).status  = 1;
                    guardianData.Uid             = GetRefIndex(set_guardian, uIdxType.GUARDIAN);
                }
                else{
                    // A guardian UID of 0 is sent as -1 and marked unset. Any other UID is sent as
                    // its index with status 1.
                    if(guardianData.UID == 0){
                        waveList.waveList(i).slot0   = -1;
                    }
                    else{
                        waveList.waveList(i).slot0   = GetuIdx(guardianData.UID, uIdxType.GUARDIAN);
                    }

                    if(waveList.waveList(i).slot0 == -1){
                        waveList.waveList(i).status  = 0;   // 未設定
                    }
                    else{
                        waveList.waveList(i).status  = 1;
                    }
                }

                // Guardian waves always clear troop slots 1 to 4 and the cost to -1.
                waveList.waveList(i).slot1   = -1;
                waveList.waveList(i).slot2   = -1;
                waveList.waveList(i).slot3   = -1;
                waveList.waveList(i).slot4   = -1;
                waveList.waveList(i).cost    = -1;
            }
            else{

                // With neither a party nor a guardian, only the status is cleared. The slots and
                // cost keep whatever the wave list already held.
                waveList.waveList(i).status  = 0;   // 未設定
            }
        }


        // Both codes stay OK unless the request fails.
        SERVER_DEFENSE_CODE errCode = SERVER_DEFENSE_CODE.OK;
        SERVER_CODE         errCode2 = SERVER_CODE.OK;


        bool IsWaitNetowork = true;
        while(IsWaitNetowork){

            while(isConnecting == true){
                yield return null;
            }
            isConnecting = true;

            // The request takes only Instance. The wave values above were written beforehand on
            // the list obtained from getWaveList.
            SELDANOR.Defense.setDefenseParty(Instance);


            while(SELDANOR.Defense.isDone() == false){
                yield return null;
            }

            isConnecting = false;

            IsWaitNetowork = false;


            // A server result code takes precedence, then a web failure, then the defense error
            // code.
            if(IsServerError() == true
                || SELDANOR.Defense.isError() == true){

                if(IsServerResultError(out errCode2) == true){
                    errCode = (SERVER_DEFENSE_CODE)errCode2;
                    errCode2 = SERVER_CODE.PROC_ERROR;
                }
                else if(IsWebError() == true){
                    errCode = SERVER_DEFENSE_CODE.NOCONNECTGAME;
                    errCode2 = SERVER_CODE.CANT_CONNECTION;
                }
                else{
                    errCode = (SERVER_DEFENSE_CODE)SELDANOR.Defense.getErrorCode();
                    errCode2 = SERVER_CODE.PROC_ERROR;
                }

                // A cost-over error returns straight to the caller without a dialog, retry or
                // refresh.
                if(errCode == SERVER_DEFENSE_CODE.SET_DEFENSE_COST_OVER){
                    // コスト超過はダイアログを出さずに結果を返す
                    break;
                }

                // The last argument is the same value passed to the refreshes on success.
                yield return Instance.StartCoroutine( 
                        ShareErrorDialog((int)errCode, errCode2, 2,
                                            false, false, false, false, -3000f) );

                // Connection loss or timeout clears the codes and resends.
                if(errCode == SERVER_DEFENSE_CODE.NOCONNECTGAME
                || errCode == SERVER_DEFENSE_CODE.TIMEOUT){
                    // 再送信
                    errCode = SERVER_DEFENSE_CODE.OK;
                    errCode2 = SERVER_CODE.OK;
                    IsWaitNetowork = true;
                    continue;
                }
                // A fatal error ends without calling back. Other errors end the loop because
                // IsWaitNetowork is false, and the refreshes are skipped.
                if(IsFatalError((int)errCode) == true){
                    yield break;
                }
            }
            else{
                // Only on success are the guardians and then the defense party refreshed, in that
                // order.
                yield return Instance.StartCoroutine(UpdateGuardians(null, -3000f));
                yield return Instance.StartCoroutine(UpdateDefenseParty(null, -3000f));
            }
        }


        // 結果を返す
        if(callBackDelegate != null){
            // Unlike the barracks requests, a null callback is allowed here.
            callBackDelegate(errCode, errCode2);
        }
    }
}
