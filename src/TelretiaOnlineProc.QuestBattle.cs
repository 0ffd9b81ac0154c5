/*
 * Runs the castle and battle server requests as Unity coroutines that share one pattern: wait
 * until the static isConnecting flag is free, take it, issue a SELDANOR request, poll isDone each
 * frame, then release the flag. Failures are sorted into a server result code, a web error or the
 * SELDANOR error code, then shown with ShareErrorDialog. ERROR and CAPTCHA_INVALID resend the
 * request, fatal codes end the coroutine with no callback, and any other code falls through to the
 * callback. Successful answers are copied into the shared stores: ShareFactoryDB, ShareTroopsDB,
 * GameDataHolder, ShareFlagDB and SharePlayerDB.
 */
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// オンライン通信制御処理
/// </summary>
public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc> {

	#region Castle関連

	/// <summary>
	/// 居住地設定
	/// </summary>
	/// <param name="_ls"> 居住地ID </param>
	public static IEnumerator SetLivingArea( System.Action<Share.SERVER_TITLE_CODE, Share.SERVER_CODE> _funcDone, int _ls ){

		Share.SERVER_CODE serverCode;
		Share.SERVER_TITLE_CODE titleCode;

		while (true) {
			// Both codes are reset at the top of each pass, so a resend after an error starts
			// again from OK.
			serverCode = Share.SERVER_CODE.OK;
			titleCode = Share.SERVER_TITLE_CODE.OK;

			// Every request coroutine here waits on and then sets this one static flag, so their
			// requests run one at a time.
			while (isConnecting == true){	yield return null;	}	// 他の通信終了待ち
			isConnecting = true;

			SELDANOR.User.setlivingArea(Instance, _ls);
			// The communicating indicator is shown only while the request is pending and is hidden
			// again once isDone reports completion.
			if (GUI_ServerCommunicate.Instance != null) {
				GUI_ServerCommunicate.Instance.show = true;
			}

			while (!SELDANOR.User.isDone()) { yield return null; }
			if (GUI_ServerCommunicate.Instance != null) {
				GUI_ServerCommunicate.Instance.show = false;
			}
			// The flag is released before the error handling, so a resend can take it again at the
			// top of the loop.
			isConnecting = false;

			if ( IsServerError() || SELDANOR.User.isError() ) {
				// A server result code takes priority. It becomes the title code, and serverCode
				// is set to PROC_ERROR to mark that the server answered with a failure.
				if ( IsServerResultError(out serverCode) == true ){
					titleCode = (Share.SERVER_TITLE_CODE)serverCode;
					serverCode = Share.SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() == true ){
					serverCode = Share.SERVER_CODE.CANT_CONNECTION;
					titleCode = Share.SERVER_TITLE_CODE.ERROR;
				}
				else {
					serverCode = Share.SERVER_CODE.PROC_ERROR;
					titleCode = (Share.SERVER_TITLE_CODE)SELDANOR.User.getErrorCode();
				}

				// The coroutine waits until the dialog closes before it decides between resending,
				// stopping and returning.
				yield return Instance.StartCoroutine( ShareErrorDialog((int)titleCode, serverCode, ErrorTitleType.Common, false, false, false, false));

				if (titleCode == Share.SERVER_TITLE_CODE.ERROR
					|| titleCode == Share.SERVER_TITLE_CODE.CAPTCHA_INVALID){

					continue;	// 再送
				}
				else if (IsFatalError((int)titleCode) == true) {
					yield break;
				}
			}
			else {
				// Only on success is the cached castle data changed: the area ID is stored as its
				// ShopSize, and isLivingAreaSet records that the call succeeded.
				Share.CastleData castle = ShareFactoryDB.Instance.GetCastleData();
				castle.ShopSize = (Share.AREA)_ls;
				isLivingAreaSet = true;
			}
			// This break is reached on success and on any non-fatal error that is not resent, so
			// the callback receives either OK codes or the error codes.
			break;
		}

		if (_funcDone != null) {
			_funcDone(titleCode, serverCode);
		}
	}

	#endregion
	#region Battle関連

	/// <summary>
	/// ヘルパーリスト取得
	/// </summary>
	/// <param name="_funcDone"> 完了時コールバック </param>
	public static IEnumerator GetHelpers( System.Action<Share.HelperTroopsData[], Share.SERVER_CODE> _funcDone ){

		// A cached list less than ten minutes old is returned at once without a request. For
		// example, a list fetched at 12:00 is served from ShareTroopsDB until 12:10.
		if ( isHelperCached == true && helperCacheExpire > System.DateTime.Now ){
			_funcDone(ShareTroopsDB.Instance.GetHelpers(), Share.SERVER_CODE.OK);
			yield break;
		}

		Share.SERVER_CODE serverCode;
		Share.SERVER_BATTLE_CODE battleCode;

		// The list is created once, outside the loop, and filled only on success, so after a
		// non-fatal error the callback gets an empty array.
		List<Share.HelperTroopsData> data = new List<Share.HelperTroopsData>();

		while (true) {
			serverCode = Share.SERVER_CODE.OK;
			battleCode = Share.SERVER_BATTLE_CODE.OK;

			while( isConnecting == true ){	yield return null;	}	// 他の通信終了待ち
			isConnecting = true;

			SELDANOR.Battle.getHelperList( Instance );

			while( !SELDANOR.Battle.isDone() ){
				yield return null;
			}
			isConnecting = false;

			if (IsServerError() || SELDANOR.Battle.isError()) {
				if (IsServerResultError(out serverCode) == true){
					battleCode = (Share.SERVER_BATTLE_CODE)serverCode;
					serverCode = Share.SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() == true ){
					serverCode = Share.SERVER_CODE.CANT_CONNECTION;
					battleCode = Share.SERVER_BATTLE_CODE.ERROR;
				}
				else if (SELDANOR.Battle.isError()){
					serverCode = Share.SERVER_CODE.PROC_ERROR;
					battleCode = (Share.SERVER_BATTLE_CODE)SELDANOR.Battle.getErrorCode();
				}

				yield return Instance.StartCoroutine( ShareErrorDialog((int)battleCode, serverCode, ErrorTitleType.Battle ) );

				if (battleCode == Share.SERVER_BATTLE_CODE.ERROR
					|| battleCode == Share.SERVER_BATTLE_CODE.CAPTCHA_INVALID) {

					continue;	// 再送
				}
				else if (IsFatalError((int)battleCode) == true){
					yield break;
				}
			}
			else {
				SELDANOR.HelperList result = SELDANOR.Battle.getHelperListResult();

				for( int i=0 ; i < result.Count; ++i )
				{
					SELDANOR.HelperListItem item = result.helperList( i );
					// The server troop uIdx is mapped to a local reference index, a nonzero
					// nFriend becomes true, and the Unix last-login time is converted to a date
					// before GetLastTime is applied.
					Share.HelperTroopsData helperData = new Share.HelperTroopsData(
						item.nHelperIndex,
						GetRefIndex( item.uTroopsIdx, TelretiaOnlineProc.uIdxType.TROOPS ),
						item.nTroopsId,
						item.strName,
						item.nLevel,
						item.nRarity,
						item.nSkillLevel,
						item.nFriend != 0,
						item.nOutfit,
						item.nRank,
						item.nLeaderSkill,
						GetLastTime(UnixTimeToSystemDate(item.nLastLogin))
					);
					helperData.fphelp = item.friendPt;
					data.Add( helperData );
				}

				// The new list replaces the stored helpers, and the cache flag and expiry are then
				// set so the next call within ten minutes skips the request.
				ShareTroopsDB.Instance.Helpers = data.ToArray();

				isHelperCached = true;
				helperCacheExpire = System.DateTime.Now + System.TimeSpan.FromMinutes(10);
			}
			break;
		}

		if (_funcDone != null) {
			_funcDone(data.ToArray(), (Share.SERVER_CODE)battleCode );
		}
	}

	/// <summary>
	/// クエスト情報取得後にヘルパー情報を取得
	/// </summary>
	/// <param name="_funcDone"> 完了時コールバック </param>
	public static IEnumerator Battle_GetQuestAndHelperInfo( System.Action<Share.HelperTroopsData[], Share.SERVER_CODE> _funcDone ){
		Share.SERVER_BATTLE_CODE battleCode = Share.SERVER_BATTLE_CODE.OK;
		// The flag is reset before the quest request, so only an error dialog shown during this
		// call stops the error callback below.
		isQuestInfoErrorShown = false;

		// No callback is passed. The outcome is read afterwards from IsWebError and
		// SELDANOR.Battle.isError.
		yield return Instance.StartCoroutine( GetQuestData( null ) );

		if ( IsWebError() ) {
			_funcDone( null, Share.SERVER_CODE.CANT_CONNECTION );
		}
		else if ( SELDANOR.Battle.isError() ) {
			// A battle error is reported only when no server error occurred and no quest-info
			// error was already shown. Otherwise the coroutine ends with no callback.
			if ( !IsServerError() && !isQuestInfoErrorShown ) {
				battleCode = (Share.SERVER_BATTLE_CODE)SELDANOR.Battle.getErrorCode();
				_funcDone( null, (Share.SERVER_CODE)battleCode );
			}
		}
		else {
			// GetHelpers is started and not yielded on, so this coroutine ends at once, and
			// GetHelpers later calls _funcDone itself.
			Instance.StartCoroutine( GetHelpers( _funcDone ) );
		}
	}

	/// <summary>
	/// クエストの開始
	/// </summary>
	/// <param name="_funcDone"> 完了時コールバック </param>
	public static IEnumerator BattleStart( System.Action<Share.SERVER_BATTLE_CODE, Share.SERVER_CODE, System.Action<Share.SERVER_BATTLE_CODE, Share.SERVER_CODE>> _funcDone, System.Action<Share.SERVER_BATTLE_CODE, Share.SERVER_CODE> _funcCancel ){
		Share.SERVER_CODE serverCode;
		Share.SERVER_BATTLE_CODE battleCode;

		// This is set when the server replies that the battle has already started, a reply treated
		// the same way as success.
		bool alreadyStarted = false;

		// The drop list is cleared before the request, so a failed start leaves it empty.
		GameDataHolder.Instance.ClearServerDropList();

		int battleMode = 0;
		// SPECIAL sends mode 1, TECHNICAL sends mode 2, and every other quest type sends mode 0.
		switch (GameDataHolder.Instance.QuestType) {
			case Share.QUEST_TYPE.SPECIAL: {
					battleMode = 1;
					break;
				}
			case Share.QUEST_TYPE.TECHNICAL: {
					battleMode = 2;
					break;
				}
			default: {
					battleMode = 0;
					break;
				}
		}

		Share.HelperTroopsData helper = GameDataHolder.Instance.GetSelectedHelper();

		bool success = false;

		while (true) {
			battleCode = Share.SERVER_BATTLE_CODE.OK;
			serverCode = Share.SERVER_CODE.OK;

			while( isConnecting == true ){	yield return null;	}	// 他の通信終了待ち
			isConnecting = true;
			// The quest index is sent plus one, so index 0 is sent as 1. An outfit ID of 0 is sent
			// as -1.
			SELDANOR.Battle.startBattle(
				Instance,
				battleMode,
				GameDataHolder.Instance.QuestNo,
				GameDataHolder.Instance.StageNo,
				GameDataHolder.Instance.QuestIndex + 1,	// 次のクエスト
				helper.HelperIndex,
				GetuIdx(helper.RefIndex, uIdxType.TROOPS),
				helper.TroopsId,
				helper.Level,
				helper.SkillLevel,
				helper.OutfitId == 0 ? -1: helper.OutfitId,
				helper.LeaderSkillId
			);

			while( !SELDANOR.Battle.isDone() ){
				yield return null;
			}
			isConnecting = false;

			success = false;

			if (IsServerError() || SELDANOR.Battle.isError()) {
				if (IsServerResultError(out serverCode) == true)
				{
					battleCode = (Share.SERVER_BATTLE_CODE)serverCode;
					serverCode = Share.SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError() == true)
				{
					serverCode = Share.SERVER_CODE.CANT_CONNECTION;
					battleCode = Share.SERVER_BATTLE_CODE.ERROR;
				}
				else
				{
					serverCode = Share.SERVER_CODE.PROC_ERROR;
					battleCode = (Share.SERVER_BATTLE_CODE)SELDANOR.Battle.getErrorCode();
				}

				// START_ALREADY_STARTED skips the dialog and resets both codes to OK, so the
				// caller sees a normal start and the drop list is still built below.
				if( battleCode == Share.SERVER_BATTLE_CODE.START_ALREADY_STARTED ){
					alreadyStarted = true;
					serverCode = Share.SERVER_CODE.OK;
					battleCode = Share.SERVER_BATTLE_CODE.OK;
				}else{
					yield return Instance.StartCoroutine( ShareErrorDialog((int)battleCode, serverCode, ErrorTitleType.Battle) );

					if (battleCode == Share.SERVER_BATTLE_CODE.ERROR
						|| battleCode == Share.SERVER_BATTLE_CODE.CAPTCHA_INVALID)
					{
						continue;	// 再送
					}
					else if (IsFatalError((int)battleCode) == true)
					{
						yield break;
					}
				}
			}
			else {
				success = true;
			}
			break;
		}

		if (success || alreadyStarted) {

			List<Share.DropItemData> backList = new List<Share.DropItemData>();
			// Each drop list entry from the start result becomes a DropItemData, and the whole
			// list is stored in GameDataHolder.
			for (int i = 0; i < SELDANOR.Battle.getStartBattleResult().nDropItemCount; i++) {
				SELDANOR.DropItemListItem item = SELDANOR.Battle.getStartBattleResult().dropItemList(i);

				bool equipped = false;
				// A weapon drop counts as equipped only when its nNum is exactly 1. For any other
				// drop type, equipped stays false.
				if (item.dropType == (int)Share.DropItemData.DROP_TYPE.WEAPON) {
					equipped = (item.nNum == 1);
				}

				// The item code is passed minus one, so a server code of 5 becomes 4.
				Share.DropItemData itemData = new Share.DropItemData(item.fieldId, item.nItemCode - 1, item.dropType, item.nNumType, item.nNum, equipped);
				backList.Add(itemData);
			}

			GameDataHolder.Instance.SetServerDropList(backList.ToArray());

			// The ring count and the jewel cost of continuing are kept in static fields for later
			// use in the battle.
			stageRing = SELDANOR.Battle.getStartBattleResult().nRing;
			ContinueJewelCost = SELDANOR.Battle.getStartBattleResult().continueJewel;

			// Once a start succeeds, the new-item flags of every listed category are cleared, and
			// PreUpdateNewAll runs after them.
			ShareFlagDB.Instance.AllRemoveTroopsDataNewFlag();
			ShareFlagDB.Instance.AllRemoveEvolutionMaterialNewFlag();
			ShareFlagDB.Instance.AllRemoveWeaponMaterialNewFlag();
			ShareFlagDB.Instance.AllRemoveWeaponNewFlag();
			ShareFlagDB.Instance.AllRemoveCrystalNewFlag();
			ShareFlagDB.Instance.AllRemoveTicketNewFlag();
			PreUpdateNewAll();
		}

		// _funcCancel is not called here. It is handed on to _funcDone together with the final
		// codes.
		_funcDone(battleCode, serverCode, _funcCancel);
	}

	/// <summary>
	/// ユニット攻撃結果記録
	/// </summary>
	/// <param name="_battleEndParam">  </param>
	/// <param name="_funcDone"> 完了時コールバック </param>
	public static IEnumerator EndBattle(
		SwipeBattle.BattleEndParam _battleEndParam,
		System.Action<SwipeBattle.BattleEndResult, Share.SERVER_BATTLE_CODE, Share.SERVER_CODE> _funcDone)
	{
		// backData stays null unless the end request succeeds, so the callback gets null after a
		// non-fatal error.
		SwipeBattle.BattleEndResult backData = null;
		GameDataHolder.Instance.ClearServerDropList();

		Share.SERVER_CODE serverCode;
		Share.SERVER_BATTLE_CODE battleCode;
		List<SELDANOR.WavePlayDataListItem> paramEnd = new List<SELDANOR.WavePlayDataListItem>();
		// Each wave result becomes a WavePlayDataListItem that holds its counters, its items, its
		// friend value and a per-troop population and consume list.
		for (int waveResultIndex = 0; waveResultIndex < _battleEndParam.m_listEndWaveResult.Count; ++waveResultIndex)
		{
			List<SELDANOR.TroopsConsumePopulationListItem> troopConsumeList =
				new List<SELDANOR.TroopsConsumePopulationListItem>();
			for ( int troopIndex = 0; troopIndex < _battleEndParam.m_listEndWaveResult[waveResultIndex].m_infoMainTroops.Length; ++ troopIndex ){
				// Troop slots with a reference index of 0 are left out of the consume list. Slots
				// with any other index have it converted to a server uIdx.
				if (_battleEndParam.m_listEndWaveResult[waveResultIndex].m_infoMainTroops[troopIndex].m_nRefIndex != 0) {
					SELDANOR.TroopsConsumePopulationListItem item3 =
						new SELDANOR.TroopsConsumePopulationListItem(
							GetuIdx(_battleEndParam.m_listEndWaveResult[waveResultIndex].m_infoMainTroops[troopIndex].m_nRefIndex, uIdxType.TROOPS),
							_battleEndParam.m_listEndWaveResult[waveResultIndex].m_infoMainTroops[troopIndex].m_nPopulation,
							_battleEndParam.m_listEndWaveResult[waveResultIndex].m_infoMainTroops[troopIndex].m_nConsume);

					troopConsumeList.Add(item3);
				}
			}
			SELDANOR.WavePlayDataListItem resultEnd = new SELDANOR.WavePlayDataListItem(
				_battleEndParam.m_listEndWaveResult[waveResultIndex].m_nWaveIndexNow,
				_battleEndParam.m_listEndWaveResult[waveResultIndex].m_nCounterNormal,
				_battleEndParam.m_listEndWaveResult[waveResultIndex].items,
				_battleEndParam.m_listEndWaveResult[waveResultIndex].friend,
				_battleEndParam.m_listEndWaveResult[waveResultIndex].m_nCounterSpecial,
				troopConsumeList);

			paramEnd.Add(resultEnd);
		}
		List<SELDANOR.TroopsListItem> TroopsDamageList = new List<SELDANOR.TroopsListItem>();
		for (int i = 0; i < _battleEndParam.m_infoDamageTroops.Length; i++)
		{
			// Damage entries are filtered in the same way: an entry with a reference index of 0 is
			// not sent.
			if (_battleEndParam.m_infoDamageTroops[i].m_nRefIndex != 0)
			{
				SELDANOR.TroopsListItem troopDamage = new SELDANOR.TroopsListItem(
					GetuIdx(_battleEndParam.m_infoDamageTroops[i].m_nRefIndex, uIdxType.TROOPS),
					_battleEndParam.m_infoDamageTroops[i].m_nHp,
					_battleEndParam.m_infoDamageTroops[i].m_nHpMax,
					_battleEndParam.m_infoDamageTroops[i].m_nSp,
					_battleEndParam.m_infoDamageTroops[i].m_nDamage,
					_battleEndParam.m_infoDamageTroops[i].m_nState);

				TroopsDamageList.Add(troopDamage);
			}
		}

		List<SELDANOR.breakDropItemListItem> breakDropItemList = new List<SELDANOR.breakDropItemListItem>();

		for (int i = 0; i < _battleEndParam.m_listBreakDropItem.Count; i++) {

			SELDANOR.breakDropItemListItem breakItem = new SELDANOR.breakDropItemListItem(
				_battleEndParam.m_listBreakDropItem[i].nCode,
				_battleEndParam.m_listBreakDropItem[i].nNum,
				_battleEndParam.m_listBreakDropItem[i].Kind
			);

			breakDropItemList.Add(breakItem);
		}

		// The end parameter is built once before the loop, so every resend after ERROR or
		// CAPTCHA_INVALID sends the same data.
		SELDANOR.EndBattleParam endParam = new SELDANOR.EndBattleParam(
				  _battleEndParam.questID,
				  _battleEndParam.m_nWinOrLose,
				  _battleEndParam.m_nSecond,
				  _battleEndParam.m_nAddJewel,
				  _battleEndParam.m_nHelperIndex,
				  GetuIdx(_battleEndParam.m_nHelperuIdx, uIdxType.TROOPS),
				  _battleEndParam.m_nScore,
				  _battleEndParam.m_nAPPastTotal,
				  _battleEndParam.m_nStageClearState,
				  _battleEndParam.m_nPieceNum,
				  _battleEndParam.m_listBreadRingNum,
				  paramEnd,
				  TroopsDamageList,
				  breakDropItemList,
				  _battleEndParam.m_eveCheck,
				  _battleEndParam.m_nExtraCounter
				  );

		while (true) {
			battleCode = Share.SERVER_BATTLE_CODE.OK;
			serverCode = Share.SERVER_CODE.OK;

			while( isConnecting == true ){	yield return null;	}	// 他の通信終了待ち
			isConnecting = true;

			SELDANOR.Battle.endBattle(Instance, endParam);

			while (!SELDANOR.Battle.isDone()) {
				yield return null;
			}
			isConnecting = false;

			if (IsServerError() || SELDANOR.Battle.isError()) {
				if (IsServerResultError(out serverCode) == true)
				{
					battleCode = (Share.SERVER_BATTLE_CODE)serverCode;
					serverCode = Share.SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError() == true)
				{
					serverCode = Share.SERVER_CODE.CANT_CONNECTION;
					battleCode = Share.SERVER_BATTLE_CODE.ERROR;
				}
				else
				{
					serverCode = Share.SERVER_CODE.PROC_ERROR;
					battleCode = (Share.SERVER_BATTLE_CODE)SELDANOR.Battle.getErrorCode();
				}
				yield return Instance.StartCoroutine( ShareErrorDialog((int)battleCode, serverCode, ErrorTitleType.Battle) );

				if (battleCode == Share.SERVER_BATTLE_CODE.ERROR
					|| battleCode == Share.SERVER_BATTLE_CODE.CAPTCHA_INVALID) {

					continue;	// 再送
				}
				else if (IsFatalError((int)battleCode) == true) {
					yield break;
				}
			}
			else
			{
				SELDANOR.BattleResult result = SELDANOR.Battle.getEndBattleResult();
				backData = new SwipeBattle.BattleEndResult(
					result.nExp,
					result.nGold,
					result.nJewel,
					result.nRank,
					result.nScore,
					result.nBonus,
					false
				);

				// Each returned troop is mapped from its server uIdx back to a local reference
				// index, then stored at its position i with its level, experience and level-up
				// flag.
				for (int i = 0; i < result.nTroopsCount; i++) {
					backData.SetTroops(i, GetRefIndex(result.troopsList(i).uIdx, TelretiaOnlineProc.uIdxType.TROOPS), result.troopsList(i).nLevel, result.troopsList(i).nExp, result.troopsList(i).nNextExp, result.troopsList(i).bLevelUp);
				}
				// The user's friend points after the battle, as the answer holds them.
				SharePlayerDB.Instance.GetPlayerData().SetFriendPoint(result.friendPt);
			}
			break;
		}
		// _funcDone is called without a null check, so callers must pass one.
		_funcDone(backData, battleCode, serverCode);
	}

	/// <summary>
	/// コンチニューリクエスト
	/// </summary>
	/// <param name="contCnt"> 現在のコンチニュー回数 </param>
	/// <param name="_funcDone"> 完了時コールバック </param>
	public static IEnumerator ReqContinue(int contCnt, System.Action<bool> _funcDone)
	{
		Share.SERVER_CODE serverCode;
		bool result;
		bool success = false;
		int error_code = 0;

		while (true) {
			serverCode = Share.SERVER_CODE.OK;
			result = false;

			while (isConnecting == true) { yield return null; }  // 他の通信終了待ち
			isConnecting = true;

			// The server receives the count after this continue, so a contCnt of 0 is sent as 1.
			SELDANOR.Battle.continueBattle(Instance, contCnt+1);

			while (!SELDANOR.Battle.isDone()) {
				yield return null;
			}
			isConnecting = false;

			success = false;

			if (IsServerError() || SELDANOR.Battle.isError()) {
				if (IsServerResultError(out serverCode) == true)
				{
					// In this method the error is kept as a raw int, so the server code can be
					// compared with the numeric values below.
					error_code = ((int)serverCode);
					serverCode = Share.SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError() == true)
				{
					serverCode = Share.SERVER_CODE.CANT_CONNECTION;
					error_code = (int)Share.SERVER_BATTLE_CODE.ERROR;
				}
				else
				{
					serverCode = Share.SERVER_CODE.PROC_ERROR;
					error_code = SELDANOR.Battle.getErrorCode();
				}

				// Code 160704 is treated as success and reads the continue result. Code 160701
				// skips the dialog and any resend, so the method returns false.
				if (error_code == 160704) {
					success = true;
				}
				else if (error_code != 160701) {
					yield return Instance.StartCoroutine( ShareErrorDialog(error_code, serverCode, ErrorTitleType.Battle ) );

					if ( error_code == (int)Share.SERVER_BATTLE_CODE.ERROR
						|| error_code == (int)Share.SERVER_BATTLE_CODE.CAPTCHA_INVALID ) {
						// Only this method sets the WebAPI retry flag before resending.
						SELDANOR.SelvaTec.WebAPI.setRetry(true);
						continue;	// 再送
					}
					else if (IsFatalError(error_code) == true) {
						yield break;
					}
				}
			}
			else {
				success = true;
			}
			break;
		}

		if (success)
		{
			// On success the player's jewel count is set to the value from the continue result.
			SELDANOR.continueBattleResult result2 = SELDANOR.Battle.getContinueBattleResult();

			result = true;

			Share.SharePlayerData player = SharePlayerDB.Instance.GetPlayerData();
			player.SetJewel( result2.jewel );
		}

		// result stays false unless success was set, so every non-fatal error path reports false.
		_funcDone(result);
	}

	#endregion

}
