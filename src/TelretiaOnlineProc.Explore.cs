/*
 * Coroutines that send the exploration requests through SELDANOR.Explore: set the party, start an
 * exploration, end it, set support, and skip it. Every method follows the same pattern. It waits
 * on and takes the shared static isConnecting flag, issues one request, polls isDone once per
 * frame, releases the flag, and then sorts any failure into a SERVER_EXPLORE_CODE and a
 * SERVER_CODE. After most errors ShareErrorDialog is shown. SERVER_ERROR and TIMEOUT rerun the
 * same coroutine with the same arguments, and a fatal code ends it without calling back.
 * Successful paths update local player data and refresh state with Explore_getList and/or
 * Explore_UpdateExplore before the callback receives the codes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Share;
using SELDANOR;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	/// <summary>
	/// サイクル探索開始
	/// </summary>
	public static IEnumerator Explore_StartExplore(
		System.Action<SERVER_EXPLORE_CODE, SERVER_CODE> callback
	)
	{
		// Both codes start at OK and are overwritten only in the error branch, so a successful
		// call reports OK, OK to the callback.
		SERVER_CODE code = SERVER_CODE.OK;
		SERVER_EXPLORE_CODE exploreCode = SERVER_EXPLORE_CODE.OK;

		// 探索パーティSetアップ
		PartyList party = new PartyList(new GenericOffenseParty(null));
		// The party list is rebuilt from the shared explore DB. Each party has five troop slots,
		// and each troop uid is converted with GetuIdx using the TROOPS type.
		ShareExploreDB pos = ShareExploreDB.Instance;
		for(int i = 0; i < pos.partyCount; i++){
			long idx1 = GetuIdx(pos.GetPartyByIndex(i).GetTroopsUid(0),uIdxType.TROOPS);
			long idx2 = GetuIdx(pos.GetPartyByIndex(i).GetTroopsUid(1),uIdxType.TROOPS);
			long idx3 = GetuIdx(pos.GetPartyByIndex(i).GetTroopsUid(2),uIdxType.TROOPS);
			long idx4 = GetuIdx(pos.GetPartyByIndex(i).GetTroopsUid(3),uIdxType.TROOPS);
			long idx5 = GetuIdx(pos.GetPartyByIndex(i).GetTroopsUid(4),uIdxType.TROOPS);

			// A GetuIdx result of 0 is sent as -1 instead, so no slot in the request carries 0.
			if(idx1 == 0) idx1 = -1;
			if(idx2 == 0) idx2 = -1;
			if(idx3 == 0) idx3 = -1;
			if(idx4 == 0) idx4 = -1;
			if(idx5 == 0) idx5 = -1;

			// Party numbers sent to the server are 1-based: loop index 0 becomes party 1.
			PartyListItem item = new PartyListItem(i+1,idx1,idx2,idx3,idx4,idx5);
			party.addParty(item);
		}
		// PartySelectNo is 0-based here, so a selection of 2 is sent as main party 3.
		party.setMainPartyNo(pos.PartySelectNo + 1);

		while(isConnecting == true) yield return null;
		// isConnecting serializes all explore requests. Each call waits until no other request is in
		// flight before it sends its own.
		isConnecting = true;

		// パーティセット
		SELDANOR.Explore.setExploreParty(instance,party,party.exploreFlag);


		// 完了待ち
		while(SELDANOR.Explore.isDone() == false) yield return null;

		// The flag must be released before the dialog and the retry below. The recursive retry
		// waits on isConnecting itself, so leaving the flag set would make it wait forever.
		isConnecting = false;

		// 結果確認
		if(IsServerError() == true || SELDANOR.Explore.isError() == true){

			// エラー発生
			if (IsServerResultError(out code) == true) {
				// A server result error carries its own number, which is reinterpreted as an
				// explore code; code becomes PROC_ERROR.
				exploreCode = (SERVER_EXPLORE_CODE)code;
				code = SERVER_CODE.PROC_ERROR;
			} else if (IsWebError () == true) {
				// A transport failure is mapped to SERVER_ERROR, which makes it eligible for the
				// retry below.
				exploreCode = SERVER_EXPLORE_CODE.SERVER_ERROR;
				code	= SERVER_CODE.CANT_CONNECTION;
			} else {
				// Otherwise the client library's own error code is used.
				exploreCode = (SERVER_EXPLORE_CODE)SELDANOR.Explore.getErrorCode();
				code = SERVER_CODE.PROC_ERROR;
			}

			// PARTY_COST_OVER gets no dialog and no retry, and falls straight through to the
			// callback with its codes.
			if(exploreCode != SERVER_EXPLORE_CODE.PARTY_COST_OVER) {
				yield return instance.StartCoroutine(ShareErrorDialog((int)exploreCode,code));

				// リトライ
				if(exploreCode == SERVER_EXPLORE_CODE.SERVER_ERROR || exploreCode == SERVER_EXPLORE_CODE.TIMEOUT) {
					// The retry rebuilds the party from the DB and repeats the whole request. The
					// outer call then stops, so the callback fires once, from the last attempt.
					// Retries continue, one dialog each, for as long as the error repeats.
					yield return instance.StartCoroutine(Explore_StartExplore(callback));
					yield break;
				}
				// A fatal code ends the coroutine, and the callback is never invoked.
				if(IsFatalError((int)exploreCode) == true) yield break;
			}


		}else{
			// On success only Explore_UpdateExplore is run here; the list is not refetched.
			yield return instance.StartCoroutine(Explore_UpdateExplore());
		}

		// Non-fatal errors other than retries also reach this line, carrying their error codes.
		if(callback != null) callback(exploreCode,code);
	}

	/// <summary>
	/// サイクル探索開始＆リスト取得
	/// </summary>
	public static IEnumerator Explore_StartExploreToGetList(
		Share.HelperTroopsData[] helperData,
		Share.ExploreListData exploreData,
		long deckNumber,
		int effectUse,
		bool isfriendHelpUse,
		System.Action<long,SERVER_EXPLORE_CODE, SERVER_CODE> callback
	)
	{
		SERVER_CODE code = SERVER_CODE.OK;
		SERVER_EXPLORE_CODE exploreCode = SERVER_EXPLORE_CODE.OK;

		// Remains -1 unless the start succeeds, so the callback receives -1 on every error path.
		long startResult = -1;

		while(isConnecting == true) yield return null;
		isConnecting = true;

		// スキル効果対象味方パーティ(NULL可)
		ExploreHelperListParam helperpartylist = new ExploreHelperListParam();
		// A null helperData sends an empty helper list. In the start request below, effectUse is
		// sent plus one and isfriendHelpUse is sent as 1 or 0.
		if(helperData != null){
			for(int idx=0; idx<helperData.Length; idx++){
				// An OutfitId of 0 is sent as -1, and RefIndex is converted to a troop uIdx.
				ExploreHelperListParamItem helperitem = new ExploreHelperListParamItem(
					helperData[idx].HelperIndex,
			        	GetuIdx(helperData[idx].RefIndex,uIdxType.TROOPS),
			        	helperData[idx].mvp,
			        	helperData[idx].HelperTroopsPlayerLevel,
			        	helperData[idx].Level,
			        	(helperData[idx].OutfitId==0)?-1:helperData[idx].OutfitId,
			        	helperData[idx].bannerIdx,
					helperData[idx].WeaponId,
			        	helperData[idx].SkillLevel
			    	);
				helperpartylist.addHelper(helperitem);
			}
		}

		// 探索スタート
		SELDANOR.Explore.startExplore(instance, (int)exploreData.exploreType, exploreData.areaId, exploreData.spotId, deckNumber, effectUse + 1, (isfriendHelpUse)?1:0, helperpartylist, exploreData.eventId);


		while(SELDANOR.Explore.isDone() == false) yield return null;
		isConnecting = false;

		// 結果確認
		if(IsServerError() == true || SELDANOR.Explore.isError() == true){

			// エラー発生
			if (IsServerResultError(out code) == true) {
				exploreCode = (SERVER_EXPLORE_CODE)code;
				code = SERVER_CODE.PROC_ERROR;
			} else if (IsWebError () == true) {
				exploreCode = SERVER_EXPLORE_CODE.SERVER_ERROR;
				code	= SERVER_CODE.CANT_CONNECTION;
			} else {
				exploreCode = (SERVER_EXPLORE_CODE)SELDANOR.Explore.getErrorCode();
				code = SERVER_CODE.PROC_ERROR;
			}
			// START_EVENT_FINISHED skips the dialog and instead refreshes the list and the explore
			// state before the callback.
			if(exploreCode != SERVER_EXPLORE_CODE.START_EVENT_FINISHED) {
				yield return instance.StartCoroutine(ShareErrorDialog((int)exploreCode,code));

				// リトライ
				if(exploreCode == SERVER_EXPLORE_CODE.SERVER_ERROR || exploreCode == SERVER_EXPLORE_CODE.TIMEOUT) {
					// The retry passes the same arguments, so the helper list is rebuilt from
					// helperData.
					yield return instance.StartCoroutine(Explore_StartExploreToGetList(helperData, exploreData, deckNumber, effectUse, isfriendHelpUse, callback));
					yield break;
				}
				if(IsFatalError((int)exploreCode) == true) yield break;
			}
			else {
				yield return instance.StartCoroutine(Explore_getList());
				yield return instance.StartCoroutine(Explore_UpdateExplore());
			}
		}else{
			// exploreIdx from the start result is the value handed to the callback.
			startResult = SELDANOR.Explore.getStartResult().exploreIdx;

			// 帰還通知登録
			if(SELDANOR.Notification.getEnabled()){
				ExploreData.ExploreSpot spot = ShareExploreDB.Instance.GetSpotInfo(exploreData.spotId);
				// Finish time in Unix seconds is the local time now, plus the server time offset,
				// plus the spot duration. For example, 30 minutes with a 5-second offset gives now
				// + 5 + 1800.
				long finishTime = SELDANOR.Common.GetUnixTimeNow() + (long)ShareTime.GetSvTimeSpan().TotalSeconds + (long)System.TimeSpan.FromMinutes((double)spot.Minutes).TotalSeconds;
				// The notification time is passed in milliseconds, hence the multiplication by
				// 1000. The returned id is saved under ExploreFinish so that ending or skipping
				// can cancel it.
				string notificationId = SELDANOR.Notification.setLocalNotification(finishTime * 1000L, "無限∞ナイツ", "探索から武将たちが帰還しました！", "探索から武将たちが帰還しました！");
				SELDANOR.Save.setKV("ExploreFinish", notificationId);
			}

			if(isfriendHelpUse){
				SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
				// The friend point total from the server replaces the local value; it is not added
				// to it.
				playerData.SetFriendPoint(SELDANOR.Explore.getStartResult().friendPtTotal);
			}
			// The list is fetched before Explore_UpdateExplore runs.
			yield return instance.StartCoroutine(Explore_getList());
			yield return instance.StartCoroutine(Explore_UpdateExplore());
		}

		if(callback != null) callback(startResult,exploreCode,code);
	}

	/// <summary>
	/// サイクル探索終了
	/// </summary>
	public static IEnumerator Explore_EndExplore(
		long idx,
		System.Action<ExploreEndResult,
		SERVER_EXPLORE_CODE, SERVER_CODE> callback
	)
	{
		SERVER_CODE code = SERVER_CODE.OK;
		SERVER_EXPLORE_CODE exploreCode = SERVER_EXPLORE_CODE.OK;

		ExploreEndResult ret = null;

		while(isConnecting == true) yield return null;
		isConnecting = true;

		ShareExploreDB expDB = ShareExploreDB.Instance;
		// The entry for idx supplies the type, area and spot for the request. The lookup runs
		// after the flag is taken.
		ExploreListData data = expDB.GetExploreInfo().getExploreListDataByIdx(idx);

		// 探索終了
		SELDANOR.Explore.endExplore(instance, (int)data.exploreType, data.areaId, data.spotId, idx);


		while(SELDANOR.Explore.isDone() == false) yield return null;
		isConnecting = false;

		// 結果確認
		if(IsServerError() == true || SELDANOR.Explore.isError() == true){

			// エラー発生
			if (IsServerResultError(out code) == true) {
				exploreCode = (SERVER_EXPLORE_CODE)code;
				code = SERVER_CODE.PROC_ERROR;
			} else if (IsWebError () == true) {
				exploreCode = SERVER_EXPLORE_CODE.SERVER_ERROR;
				code	= SERVER_CODE.CANT_CONNECTION;
			} else {
				exploreCode = (SERVER_EXPLORE_CODE)SELDANOR.Explore.getErrorCode();
				code = SERVER_CODE.PROC_ERROR;
			}

			// Unlike the start methods, every error here shows the dialog.
			yield return instance.StartCoroutine(ShareErrorDialog((int)exploreCode,code));

			// リトライ
			if(exploreCode == SERVER_EXPLORE_CODE.SERVER_ERROR || exploreCode == SERVER_EXPLORE_CODE.TIMEOUT) {
				yield return instance.StartCoroutine(Explore_EndExplore(idx, callback));
				yield break;
			}
			if(IsFatalError((int)exploreCode) == true) yield break;

		}else{

			// クライアント側処理用に結果値を登録
			EndExploreResult expRet = SELDANOR.Explore.getEndResult();
			// Troop uids in the result are mapped back to local ref indexes.
			List<ExploreTroopsData> troops = new List<ExploreTroopsData>();
			for(int i=0; i<expRet.troopsCount; i++){
				ExploreTroopsListItem item = expRet.troopsList(i);
				ExploreTroopsData troopsdata = new ExploreTroopsData(
					GetRefIndex(item.uid,uIdxType.TROOPS),
					item.getExp,
					item.level,
					item.exp,
					item.isLevelUp
				);
				troops.Add(troopsdata);
			}

			List<DropItemData> drops = new List<DropItemData>();
			int left_people_num = 0;
			for(int i=0; i<expRet.itemCount; i++){
				ExploreItemListItem item = expRet.itemList(i);
				bool isFav = false;
				// Only category 3 turns favorite into isFav; other categories keep isFav false,
				// although the raw favorite value is still passed on.
				if(item.category == 3){ // サーヴァント時のみ
					isFav = item.favorite == 1;
				}
				DropItemData drop = new DropItemData((int)0,0,item.category,item.num,item.favorite,isFav);
				drops.Add(drop);

				// Category 8 quantities are summed and added to the friend points below. For
				// example, items with num 5 and num 3 add 8.
				if(item.category == 8){
					left_people_num += item.num;
				}
			}

			// The server grade is 1-based and SUCCESS_GRADE is 0-based: grade 1 becomes 0.
			ret = new ExploreEndResult(
				(expRet.isSuccess == 1)?true:false,
				(SUCCESS_GRADE)(expRet.grade-1),
				expRet.getGold,
				expRet.resultGold,
				troops,
				drops,
				expRet.getJewel,
				expRet.reqeustResultJewel,
				(expRet.isFirstClear == 1)?true:false,
				(expRet.isGreatSuccess == 1)?true:false,
				expRet.bonusJewel);
			SharePlayerData myPlayerData = SharePlayerDB.Instance.GetPlayerData();

			// ゴールド所持数を更新
			if(expRet.getGold > 0){
				myPlayerData.SetGold(expRet.resultGold);
			}

			// フレンドポイント更新
			myPlayerData.SetFriendPoint(myPlayerData.FriendPoint + left_people_num);

			//オーブ所持数書き込み
			if(expRet.getJewel > 0 || expRet.bonusJewel > 0){
				myPlayerData.SetJewel(expRet.reqeustResultJewel);
			}

			// Ending an exploration cancels the pending return notification and clears its saved
			// id.
			if (SELDANOR.Save.chkKV("ExploreFinish")) {
				string notificationId = SELDANOR.Save.getKV("ExploreFinish");
				SELDANOR.Notification.cancelLocalNotification(notificationId);
				SELDANOR.Save.clrKV("ExploreFinish");
			}

			// Inventories are refreshed first, then the list, then the explore state.
			yield return instance.StartCoroutine(UpdateInventories());
			yield return instance.StartCoroutine(Explore_getList());
			yield return instance.StartCoroutine(Explore_UpdateExplore());


		}

		// ret stays null on non-fatal error paths.
		if(callback != null) callback(ret, exploreCode,code);
	}

	/// <summary>
	/// 探索サポート設定
	/// </summary>
	public static IEnumerator Explore_SetSupport(
		ExploreURLSchemeData exploreData,
		System.Action<SERVER_EXPLORE_CODE, SERVER_CODE> callback
	)
	{
		SERVER_CODE code = SERVER_CODE.OK;
		SERVER_EXPLORE_CODE exploreCode = SERVER_EXPLORE_CODE.OK;

		while(isConnecting == true) yield return null;
		isConnecting = true;

		// サポートパーティ設定
		SELDANOR.Explore.setExploreSupport(instance, exploreData.userCode, exploreData.consumeTp, exploreData.recruitIdx, exploreData.partyIdx, (int)exploreData.explorerType);


		// 設定完了待ち
		while(SELDANOR.Explore.isDone() == false) yield return null;

		isConnecting = false;

		// 結果確認
		if(IsServerError() == true || SELDANOR.Explore.isError() == true){

			// エラー発生
			if (IsServerResultError(out code) == true) {
				exploreCode = (SERVER_EXPLORE_CODE)code;
				code = SERVER_CODE.PROC_ERROR;
			} else if (IsWebError () == true) {
				exploreCode = SERVER_EXPLORE_CODE.SERVER_ERROR;
				code	= SERVER_CODE.CANT_CONNECTION;
			} else {
				exploreCode = (SERVER_EXPLORE_CODE)SELDANOR.Explore.getErrorCode();
				code = SERVER_CODE.PROC_ERROR;
			}

			// Every error shows the dialog before the retry or fatal checks.
			yield return instance.StartCoroutine(ShareErrorDialog((int)exploreCode,code));

			// リトライ
			if(exploreCode == SERVER_EXPLORE_CODE.SERVER_ERROR || exploreCode == SERVER_EXPLORE_CODE.TIMEOUT) {
				yield return instance.StartCoroutine(Explore_SetSupport(exploreData, callback));
				yield break;
			}
			if(IsFatalError((int)exploreCode) == true) yield break;

			// Only a non-fatal error refreshes the list and explore state here; success goes
			// straight to the callback.
			yield return instance.StartCoroutine(Explore_getList());
			yield return instance.StartCoroutine(Explore_UpdateExplore());
		}

		if(callback != null) callback(exploreCode,code);
	}

	/// <summary>
	/// サイクル探索スキップ
	/// </summary>
	public static IEnumerator Explore_SkipExplore(
		long idx,
		System.Action<SERVER_EXPLORE_CODE, SERVER_CODE> callback
	)
	{
		SERVER_CODE code = SERVER_CODE.OK;
		SERVER_EXPLORE_CODE exploreCode = SERVER_EXPLORE_CODE.OK;

		while(isConnecting == true) yield return null;
		isConnecting = true;

		// The lookup by idx supplies the type, area and spot for the skip request.
		ExploreListData data = ShareExploreDB.Instance.GetExploreInfo().getExploreListDataByIdx(idx);

		// 探索スキップ
		SELDANOR.Explore.skipExplore(instance, (int)data.exploreType, data.areaId, data.spotId, idx);


		while(SELDANOR.Explore.isDone() == false) yield return null;
		isConnecting = false;

		// 結果確認
		if(IsServerError() == true || SELDANOR.Explore.isError() == true){

			// エラー発生
			if (IsServerResultError(out code) == true) {
				exploreCode = (SERVER_EXPLORE_CODE)code;
				code = SERVER_CODE.PROC_ERROR;
			} else if (IsWebError () == true) {
				exploreCode = SERVER_EXPLORE_CODE.SERVER_ERROR;
				code	= SERVER_CODE.CANT_CONNECTION;
			} else {
				exploreCode = (SERVER_EXPLORE_CODE)SELDANOR.Explore.getErrorCode();
				code = SERVER_CODE.PROC_ERROR;
			}

			yield return instance.StartCoroutine(ShareErrorDialog((int)exploreCode,code));

			// リトライ
			if(exploreCode == SERVER_EXPLORE_CODE.SERVER_ERROR || exploreCode == SERVER_EXPLORE_CODE.TIMEOUT) {
				yield return instance.StartCoroutine(Explore_SkipExplore(idx, callback));
				yield break;
			}
			if(IsFatalError((int)exploreCode) == true) yield break;

		}else{

			// オーブ更新
			SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
			// The jewel count is set to the absolute value from the skip result, not adjusted by a
			// delta.
			playerData.SetJewel(SELDANOR.Explore.getSkipResult().reqeustResultJewel);

			// Skipping also cancels the scheduled return notification and clears its saved id.
			if(SELDANOR.Save.chkKV("ExploreFinish")) {
				string notificationId = SELDANOR.Save.getKV("ExploreFinish");

				SELDANOR.Notification.cancelLocalNotification(notificationId);
				SELDANOR.Save.clrKV("ExploreFinish");
			}

			// The list is fetched before Explore_UpdateExplore runs.
			yield return instance.StartCoroutine(Explore_getList());
			yield return instance.StartCoroutine(Explore_UpdateExplore());
		}

		// On non-fatal errors this reports the error codes, since no refresh happened.
		if(callback != null) callback(exploreCode, code);
	}

}
