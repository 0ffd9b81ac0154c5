/*
 * Coroutines on the online-process singleton that run the PvP requests of the battle module: the
 * ranking overview and detail pages, the PvP status, the tutorial defense result and the
 * end-of-battle record. Each one waits for the shared isConnecting flag, calls SELDANOR.Battle,
 * polls the manager until it is done, then turns its error state into a general SERVER_CODE plus a
 * PvP or battle code. In the looping routines, CAN_RETRY and CAN_RETRY_RELOGIN resend after the
 * shared error dialog, and fatal codes end the coroutine without a callback. Results also update
 * shared static state such as pvpExecState_, pvpEndDate_, pvpRankingInformation_ and the current
 * user's PvP fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Share;
using SELDANOR;


#pragma warning disable 219

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	#region PVP


	/// <summary>
	/// Fetches the PvP ranking overview and, while the ranking state is RANKING, the player's own
	/// detail page, then hands both to action; on a retryable error of either request the whole
	/// loop restarts from the overview request.
	/// </summary>
	public static IEnumerator Proc_GetPvpRankingInfo(Share.Action<PvpRankingInformation, PvpRankingData[], int, SERVER_PVP_CODE, SERVER_CODE> action)
	{
		// These defaults are what error paths report: a null info object, an empty list and index
		// 0.
		PvpRankingInformation pvpInfo = null;
		var list = new List<PvpRankingData>();
		var pvpMyRanking = 0;

		SERVER_CODE server_code;
		SERVER_PVP_CODE serverPvpCode;

		while (true)
		{
			// Reset on each pass so a retried attempt never reports the codes of the failed one.
			server_code = SERVER_CODE.OK;
			serverPvpCode = SERVER_PVP_CODE.OK;

			// ランキングTOP取得
			while (isConnecting) yield return null;
			// isConnecting serialises all online requests: each routine waits for the flag to clear, sets
			// it before sending, and clears it once the manager reports done, before any dialog is
			// shown, so a retry or another routine can send while the dialog is up.
			isConnecting = true;
			SELDANOR.Battle.getPvpRanking(Instance);
			while( !ManagerBase<SELDANOR.Battle>.isDone() ) yield return null;
			isConnecting = false;
			if ( IsServerError() || ManagerBase<SELDANOR.Battle>.isError() )
			{
				// A server result code becomes the PvP code and the general code becomes
				// PROC_ERROR; for example, a result equal to CAN_RETRY reaches the continue below
				// and resends.
				if ( IsServerResultError(out server_code) )
				{
					serverPvpCode = (SERVER_PVP_CODE)server_code;
					server_code = SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() )
				{
					// A network failure is forced to CAN_RETRY, so it is always retried after the
					// dialog.
					server_code = SERVER_CODE.CANT_CONNECTION;
					serverPvpCode = SERVER_PVP_CODE.CAN_RETRY;
				}
				else
				{
					server_code = SERVER_CODE.PROC_ERROR;
					// With neither a result code nor a web error, the manager's own error code is
					// read as the PvP code.
					serverPvpCode = (SERVER_PVP_CODE)SELDANOR.ManagerBase<SELDANOR.Battle>.getErrorCode();
				}
				// The dialog is awaited before the code is examined, so the retry happens only
				// after the user closes it.
				yield return Instance.StartCoroutine(ShareErrorDialog(
					(int)serverPvpCode,
					server_code,
					(int)SERVER_PVP_CODE.CAN_RETRY));
				if (serverPvpCode == SERVER_PVP_CODE.CAN_RETRY || serverPvpCode == SERVER_PVP_CODE.CAN_RETRY_RELOGIN)
					continue;
				// Fatal codes leave without calling action, so the caller gets no callback at all.
				if (IsFatalError((int)serverPvpCode))
					yield break;
				// Any other error reports a null info object and an empty list.
				action(pvpInfo, list.ToArray(), pvpMyRanking, serverPvpCode, server_code);
				yield break;
			}

			var r = SELDANOR.Battle.getPvpRankingResult();
			var pvpRewardList = new List<PvpRewardData>();
			// The state is stored in the shared field as well; the PERIOD state skips all parsing
			// and goes to the minimal object in the else branch.
			pvpExecState_ = (Share.PVP_EXEC_STATE)r.result_;
			if( pvpExecState_ != Share.PVP_EXEC_STATE.PERIOD ) {
				pvpEndDate_ = UnixTimeToSystemDate( r.pvpEndDatetime_ );
				// Builds one PvpRewardData per point threshold, each holding the items listed
				// under that threshold.
				for( int i = 0; i < r.pointRewardList_num; i++ ) {
					var itemList = new List<PvpRewardItem>();
					for( int j = 0; j < r.pointRewardList(i).rewardList_num_; j++ ) {
						var pvpRewardItem = r.pointRewardList(i).rewardList( j );
						itemList.Add( new PvpRewardItem( (PVP_REWARD_TYPE)pvpRewardItem.rewardCategory_, pvpRewardItem.rewardParam_, pvpRewardItem.rewardCount_, pvpRewardItem.rewardCountAll_ ) );
					}
					var pvpReward = new PvpRewardData( r.pointRewardList(i).rewardPoint_, itemList.ToArray() );
					pvpRewardList.Add( pvpReward );
				}
				var pvpRankingTypeList = new List<PvpRankingType>();
				// Each ranking type carries four filter lists, read from the rankFilterList,
				// rankFilterList1, rankFilterList2 and rankFilterList3 accessors, in that order,
				// with counts from their matching _num fields.
				for( int i = 0; i < r.rankingTypeList_num; i++ ) {
					var rankingTypeList = r.rankingTypeList(i);
					var rankFilterList = new List<PvpRankingFilter>();	// ランキング絞込み情報
					var popFilterList = new List<PvpFilter>();	// 人口絞込み情報
					var skillFilterList = new List<PvpFilter>();	// 隊長スキル絞込み情報
					var levelFilterList = new List<PvpFilter>();	// レベル絞込み情報
					for( int j = 0; j < rankingTypeList.rankFilterList_num; j++ ) {
						rankFilterList.Add( new PvpRankingFilter((RANKING_FETCH_TYPE)rankingTypeList.rankFilterList(j).rankType_,rankingTypeList.rankFilterList(j).filterGid_,rankingTypeList.rankFilterList(j).filterDispName_));
					}
					for( int j = 0; j < rankingTypeList.popFilterList_num; j++ ) {
						popFilterList.Add( new PvpFilter(rankingTypeList.rankFilterList1(j).filterGid_, rankingTypeList.rankFilterList1(j).filterDispName_));
					}
					for( int j = 0; j < rankingTypeList.skillFilterList_num; j++ ) {
						skillFilterList.Add( new PvpFilter(rankingTypeList.rankFilterList2(j).filterGid_, rankingTypeList.rankFilterList2(j).filterDispName_));
					}
					for( int j = 0; j < rankingTypeList.levelFilterList_num_; j++ ) {
						levelFilterList.Add( new PvpFilter(rankingTypeList.rankFilterList3(j).filterGid_, rankingTypeList.rankFilterList3(j).filterDispName_));
					}
					var pvpRankingType = new PvpRankingType( rankingTypeList.rankingGid_, rankingTypeList.rankingName_, rankingTypeList.iconImage_, rankFilterList.ToArray(), popFilterList.ToArray(), skillFilterList.ToArray(), levelFilterList.ToArray(), rankingTypeList.pointTypeDispName_, rankingTypeList.defaultRankPageNo_ );
					pvpRankingTypeList.Add( pvpRankingType );
				}

				var pvpRewardInfo = new PvpRewardInformation( r.pointRewardEndDatetime_, pvpRewardList.ToArray() );
				// myPoint starts at 0 and is filled in only when the detail request below
				// succeeds.
				pvpInfo = new PvpRankingInformation( r.pvpCtrlGid_, (Share.PVP_EXEC_STATE)r.result_, UnixTimeToSystemDate( r.rankingCacheExpireDatetime_ ), UnixTimeToSystemDate( r.pvpEndDatetime_ ), r.entryItemGid_, r.entryItemNum_, pvpRewardInfo, pvpRankingTypeList.ToArray(), 0, r.status_, r.selectRankGid_, -1 );
				if( pvpExecState_ == Share.PVP_EXEC_STATE.RANKING ) {
					// A status of -1 sets popFilterId 1 on the default ranking type and also sends
					// fetch value 1 instead of 0 in the detail request.
					if( r.status_ == -1 ) {
						pvpInfo.GetDefaultRankingType().popFilterId = 1;
					}

					// Reset again so the second request starts from clean codes.
					server_code = SERVER_CODE.OK;
					serverPvpCode = SERVER_PVP_CODE.OK;

					// 自分のランキングを取得
					while (isConnecting) yield return null;
					isConnecting = true;
					// In the argument order used by Proc_GetPvpRankingPage, this sends page -1,
					// status select type -1, select gid -1 and zero select values.
					SELDANOR.Battle.getPvpRankingDetail(Instance, r.pvpCtrlGid_, r.selectRankGid_, -1, r.status_ == -1 ? 1 : 0, -1, -1,0, 0);
					while( !ManagerBase<SELDANOR.Battle>.isDone() ) yield return null;
					isConnecting = false;
					if ( IsServerError() || ManagerBase<SELDANOR.Battle>.isError() )
					{
						if ( IsServerResultError(out server_code) )
						{
							serverPvpCode = (SERVER_PVP_CODE)server_code;
							server_code = SERVER_CODE.PROC_ERROR;
						}
						else if ( IsWebError() )
						{
							server_code = SERVER_CODE.CANT_CONNECTION;
							serverPvpCode = SERVER_PVP_CODE.CAN_RETRY;
						}
						else
						{
							server_code = SERVER_CODE.PROC_ERROR;
							serverPvpCode = (SERVER_PVP_CODE)SELDANOR.ManagerBase<SELDANOR.Battle>.getErrorCode();
						}

						// A player who has not joined is not an error: the list stays empty and
						// the general code is OK, but serverPvpCode keeps PVP_NOT_USER and reaches
						// the final action.
						if (serverPvpCode == SERVER_PVP_CODE.PVP_NOT_USER)
						{
							// 自分が未参加
							list.Clear();
							server_code = SERVER_CODE.OK;
						}
						else
						{
							yield return Instance.StartCoroutine(ShareErrorDialog(
								(int)serverPvpCode,
								server_code,
								(int)SERVER_PVP_CODE.CAN_RETRY));
							// This continue restarts the outer loop, so the overview is fetched
							// again before the detail is retried.
							if (serverPvpCode == SERVER_PVP_CODE.CAN_RETRY || serverPvpCode == SERVER_PVP_CODE.CAN_RETRY_RELOGIN)
								continue;
							if (IsFatalError((int)serverPvpCode))
								yield break;
							action(pvpInfo, list.ToArray(), pvpMyRanking, serverPvpCode, server_code);
							yield break;
						}
					}
					else
					{
						var d = SELDANOR.Battle.getPvpRankingDetailResult();
						for (var rankCounter = 0; rankCounter < d.rankingList_num; rankCounter++)
						{
							var rankData = d.rankingList(rankCounter);
							var data = new PvpRankingData(
								rankData.deck_no_,
								rankData.rank_,
								rankData.score_,
								rankData.user_id_,
								rankData.user_name_,
								rankData.level_,
								(rankData.my_flg_ != 0 || false)
								);
							list.Add(data);
							if (rankData.my_flg_ != 0)
							{
								// The index within this page of the row flagged as the player's;
								// if no row is flagged it stays 0, the same value as the first
								// row.
								pvpMyRanking = rankCounter;
							}
						}
						// The player's current point total comes from the detail response, not
						// from a ranking row.
						pvpInfo.myPoint = d.score_;	// 自分の現在のポイント
					}
				}
			} else {
				// Outside the ranking period only the control gid, state and entry item count are
				// kept; the dates are defaults and both arrays are null.
				pvpInfo = new PvpRankingInformation( r.pvpCtrlGid_, pvpExecState_, ShareTime.defaultValue, ShareTime.defaultValue, 0, r.entryItemNum_, null, null, 0, 0,0,-1 );
			}
			// Reached only after a full success or a PVP_NOT_USER result.
			break;
		}

		action( pvpInfo, list.ToArray() , pvpMyRanking, serverPvpCode, server_code );
	}







	/// <summary>
	/// Fetches one ranking detail page described by postData and reports its rows, score, own-row
	/// index and codes through action, retrying the same request on retryable errors.
	/// </summary>
	public static IEnumerator Proc_GetPvpRankingPage(Share.PvpGetRankingPostData postData, Share.Action<PvpRankingData[], int, int, SERVER_PVP_CODE, SERVER_CODE> action)
	{
		var list = new List<PvpRankingData>();
		var pvpMyRanking = 0;
		SERVER_CODE server_code;
		SERVER_PVP_CODE serverPvpCode;
		while (true)
		{
			server_code = SERVER_CODE.OK;
			serverPvpCode = SERVER_PVP_CODE.OK;
			while (isConnecting) yield return null;
			isConnecting = true;
			
			// When statusSelectType_ is -1 the select gid is always sent as -1, whatever
			// rankingSelectGid_ holds.
			SELDANOR.Battle.getPvpRankingDetail(Instance, postData.pvpCtrlGid_, postData.selectRankGid_, postData.pageNo_,
				(int)postData.fetchType_, postData.statusSelectType_,
				postData.statusSelectType_ == -1 ? -1 : postData.rankingSelectGid_, postData.rankingSelectValue0_, postData.rankingSelectValue1_);
			while( !ManagerBase<SELDANOR.Battle>.isDone() ) yield return null;
			isConnecting = false;
			if ( IsServerError() || ManagerBase<SELDANOR.Battle>.isError() )
			{
				if ( IsServerResultError(out server_code) )
				{
					serverPvpCode = (SERVER_PVP_CODE)server_code;
					server_code = SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() )
				{
					server_code = SERVER_CODE.CANT_CONNECTION;
					serverPvpCode = SERVER_PVP_CODE.CAN_RETRY;
				}
				else
				{
					server_code = SERVER_CODE.PROC_ERROR;
					serverPvpCode = (SERVER_PVP_CODE)SELDANOR.ManagerBase<SELDANOR.Battle>.getErrorCode();
				}
				// As in the overview routine, a player who has not joined gets an empty list with
				// an OK general code while the PvP code stays PVP_NOT_USER.
				if (serverPvpCode == SERVER_PVP_CODE.PVP_NOT_USER)
				{
					// 自分が未参加
					list.Clear();
					server_code = SERVER_CODE.OK;
				}
				else
				{
					yield return Instance.StartCoroutine(ShareErrorDialog(
						(int)serverPvpCode,
						server_code,
						(int)SERVER_PVP_CODE.CAN_RETRY));
					if (serverPvpCode == SERVER_PVP_CODE.CAN_RETRY || serverPvpCode == SERVER_PVP_CODE.CAN_RETRY_RELOGIN)
						continue;
					if (IsFatalError((int)serverPvpCode))
						yield break;
					// On error the second argument is postData.rankingSelectValue0_ as it was
					// passed in.
					action(list.ToArray(), postData.rankingSelectValue0_, pvpMyRanking, serverPvpCode, server_code);
					yield break;
				}
			}
			else
			{
				var r = SELDANOR.Battle.getPvpRankingDetailResult();
				for (var rankCounter = 0; rankCounter < r.rankingList_num; rankCounter++)
				{
					var rankData = r.rankingList(rankCounter);
					var data = new PvpRankingData(
						rankData.deck_no_,
						rankData.rank_,
						rankData.score_,
						rankData.user_id_,
						rankData.user_name_,
						rankData.level_,
						(rankData.my_flg_ != 0 || false)
					);
					list.Add(data);
					// The own-row index is recorded only for RANK_TOP fetches; other fetch types
					// report 0.
					if (postData.fetchType_ == RANKING_FETCH_TYPE.RANK_TOP && rankData.my_flg_ != 0)
					{
						pvpMyRanking = rankCounter;
					}
				}
				// The response score is stored in rankingSelectValue0_, which the final action
				// passes as its second argument.
				postData.rankingSelectValue0_ = r.score_;
			}
			break;
		}
		action(list.ToArray(),postData.rankingSelectValue0_, pvpMyRanking, serverPvpCode, server_code);
	}





	/// <summary>
	/// Sends the given PvP type as the player's status in a single attempt, with no dialog and no
	/// retry; the callback receives OK, the server's result code, CANT_CONNECTION or PROC_ERROR.
	/// </summary>
	public static IEnumerator Proc_PvpAppealStatus(Share.PVP_TYPE type, Action<SERVER_CODE> callback)
	{
		var server_code = SERVER_CODE.OK;

		while (isConnecting) yield return null;
		isConnecting = true;

		SELDANOR.Battle.setPvpStatus( Instance, (int)type );
		while( !ManagerBase<SELDANOR.Battle>.isDone() ) yield return null;

		isConnecting = false;
		if ( IsServerError() || ManagerBase<SELDANOR.Battle>.isError() )
		{
			// サーバーの結果コードはクライアントで判断する
			if ( !IsServerResultError(out server_code) )
			{
				if ( IsWebError() )
				{
					server_code = SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					server_code = SERVER_CODE.PROC_ERROR;
				}
			}
		}
		// Called on every path without a null check, so callback must not be null.
		callback(server_code);
	}



	// PvPチュートリアル終了時のデータを送信する
	public static IEnumerator Proc_SetPvpTutorialResult(Action<SERVER_CODE> action)
	{
		// Builds exactly three wave entries, one per wall index 0 to 2, from the defense data
		// stored for that wall.
		var waveList = new List<PvPTutorialDoneWaveListParam>();
		// One array is reused for every wall and is fully overwritten on each pass before it is
		// read.
		var uIdxParam = new long[5];
		for (var i = 0; i < 3; i++)
		{
			Share.TroopsData[] troopsDatas;
			Share.GuardianData guardianData;
			var index = ShareDefenseDB.Instance.GetDefenseDataInWall(i, out troopsDatas, out guardianData);
			int partyType;
			if (troopsDatas != null)
			{
				var isAllParty = true;
				var uIdx = new long[5];
				for (var j = 0; j < 5; j++)
				{
					// Each of the five slots gets its troop's uIdx, and a null troop or a uIdx of
					// 0 becomes -1, so troopsDatas must hold at least five entries.
					uIdx[j] = (troopsDatas[j] == null) ? 0 : GetuIdx(troopsDatas[j].UID, uIdxType.TROOPS);
					if (uIdx[j] == 0) uIdx[j] = -1;
					if(uIdx[j] != -1)isAllParty = false;
				}
				// partyType is 0 when all five slots are -1 and 2 otherwise; for example, slots
				// 12, -1, -1, -1, -1 give 2.
				partyType = isAllParty ? 0 : 2;

				uIdxParam[0] = uIdx[0];
				uIdxParam[1] = uIdx[1];
				uIdxParam[2] = uIdx[2];
				uIdxParam[3] = uIdx[3];
				uIdxParam[4] = uIdx[4];
			}
			else
			{
				// A wall without troops sends five -1 slots and index -1, with partyType 1 when a
				// guardian is set and 0 when not.
				uIdxParam[0] = -1;
				uIdxParam[1] = -1;
				uIdxParam[2] = -1;
				uIdxParam[3] = -1;
				uIdxParam[4] = -1;
				index = -1;
				partyType = (guardianData != null) ? 1 : 0;
			}
			waveList.Add(new SELDANOR.PvPTutorialDoneWaveListParam(partyType, uIdxParam[0], uIdxParam[1],
			                  uIdxParam[2], uIdxParam[3], uIdxParam[4], index));
		}
		var param = new PvPTutorialDoneParam(waveList);
		SERVER_CODE server_code;
		SERVER_BATTLE_CODE server_bat_code;

		while (true)
		{
			server_code = SERVER_CODE.OK;
			server_bat_code = SERVER_BATTLE_CODE.OK;

			while (isConnecting) yield return null;
			isConnecting = true;

			SELDANOR.Battle.setPvpTutorialDone( Instance, param);
			while( !ManagerBase<SELDANOR.Battle>.isDone() ) yield return null;

			isConnecting = false;
			if ( IsServerError() || ManagerBase<SELDANOR.Battle>.isError() )
			{
				if ( IsServerResultError(out server_code) )
				{
					server_bat_code = (SERVER_BATTLE_CODE)server_code;
					server_code = SERVER_CODE.PROC_ERROR;
				}
				else if ( IsWebError() )
				{
					server_code = SERVER_CODE.CANT_CONNECTION;
					server_bat_code = SERVER_BATTLE_CODE.CAN_RETRY;
				}
				else
				{
					server_code = SERVER_CODE.PROC_ERROR;
					server_bat_code = (SERVER_BATTLE_CODE)SELDANOR.ManagerBase<SELDANOR.Battle>.getErrorCode();
				}
				// Unlike the other routines, this dialog call passes the two extra flags false and
				// true.
				yield return Instance.StartCoroutine(ShareErrorDialog(
					(int)server_bat_code,
					server_code,
					(int)SERVER_BATTLE_CODE.CAN_RETRY,
					false,
					true));
				if (server_bat_code == SERVER_BATTLE_CODE.CAN_RETRY || server_bat_code == SERVER_BATTLE_CODE.CAN_RETRY_RELOGIN)
					continue;
				if (IsFatalError((int)server_bat_code))
					yield break;

				// This routine null-checks action, so a caller may pass null.
				if (action != null)
					action(server_code);
				yield break;
			}
			break;
		}

		// PvPチュートリアル時のガーディアン情報更新
		yield return Instance.StartCoroutine(UpdateGuardians());

		yield return Instance.StartCoroutine(UpdateDefenseParty());
		
		// 実績チェック
		yield return Instance.StartCoroutine(CheckGeneric("achievement"));

		if( action != null )
			action(server_code);
	}







	/// <summary>
	/// Packs the finished PvP battle into an end request, sends it once without a retry loop, then
	/// updates the ranking controller and the current user's PvP fields before calling action.
	/// </summary>
	public static IEnumerator Proc_SetPvpResult(SwipeBattle.PvPEndParam PvPEndParam, VersusDefenseTeamData troopsDecks, Action<SwipeBattle.PvpEndResult, SERVER_BATTLE_CODE, SERVER_CODE> action)
	{
		var result = new SwipeBattle.PvpEndResult();



		var waveList = new List<SELDANOR.PvPWavePlayDataListItem>();
		var consumePopList = new List<SELDANOR.PvPTroopsConsumePopulationListItem>();
		// One entry per consumed-population record, keeping its number and amount.
		for( var i = 0; i < PvPEndParam.consumePopNumList.Count; i++ ) {
			var popData = PvPEndParam.consumePopNumList[i];
			consumePopList.Add( new SELDANOR.PvPTroopsConsumePopulationListItem( popData.number_, popData.consumePopulation_ ) );
		}
		// Skills from useSkillUIdx come first, and the skills of every wave are appended to this
		// same list as the waves are walked.
		var guardianSkillu_idxList = new List<SELDANOR.PvPGuardianSkillListItem>();
		for( var j = 0; j < PvPEndParam.useSkillUIdx.Count; j++ ) {
			guardianSkillu_idxList.Add( new SELDANOR.PvPGuardianSkillListItem( PvPEndParam.useSkillUIdx[j] ) );
		}

		for( var i = 0; i < PvPEndParam.playOutData.wavelist_.Count; i++ ) {
			var wave = PvPEndParam.playOutData.wavelist_[i];
			var waveDataList = new List<SELDANOR.PvPTroopsListItem>();
			for( var j = 0; j < wave.skill_.Length; j++ ) {
				var skill = wave.skill_[j];
				guardianSkillu_idxList.Add( new SELDANOR.PvPGuardianSkillListItem( skill.guardian_skill_guuid_ ) );
			}
			for( var j = 0; j < wave.wavePlayData_.troopsWaveDataList_.Count; j++ ) {
				var troopsData = wave.wavePlayData_.troopsWaveDataList_[j];
				// The troop's position in the wave list, j, is sent as its number.
				waveDataList.Add( new SELDANOR.PvPTroopsListItem( j, 
				                                           troopsData.attackedNum_, troopsData.defenseNum_, 
				                                           troopsData.specialAttackedNum_, troopsData.specialDefenseNum_, 
				                                           troopsData.maxContinuousAttack_, troopsData.inflictedDamage_, 
				                                           troopsData.receivedDamage_, troopsData.armyDeath_, troopsData.armyWiped_ ) );
			}
			// A null deck is replaced by a five-slot default, and later waves reuse that
			// replacement.
			if(troopsDecks == null)troopsDecks = new VersusDefenseTeamData(5);		// ウォールが不正な為、仮にこの形式で
			var wallDeckIdx = PvPEndParam.enteredData.wallIndex_;

			// Only the slot matching useLeader carries its troops id and the rest send 0; with
			// useLeader 2, only troopsIdList[2] is sent, in the third slot. Every wave sends the
			// same wallIndex_ and troopsGuardianIdList[1].
			waveList.Add(new SELDANOR.PvPWavePlayDataListItem( wallDeckIdx,
			                                            ( (troopsDecks.useLeader == 0) ? troopsDecks.troopsIdList[0] : 0),
			                                            ( (troopsDecks.useLeader == 1) ? troopsDecks.troopsIdList[1] : 0),
			                                            ( (troopsDecks.useLeader == 2) ? troopsDecks.troopsIdList[2] : 0),
			                                            ( (troopsDecks.useLeader == 3) ? troopsDecks.troopsIdList[3] : 0),
			                                            ( (troopsDecks.useLeader == 4) ? troopsDecks.troopsIdList[4] : 0), 
			                                            PvPEndParam.enteredData.troopsGuardianIdList[1], 
														waveDataList, guardianSkillu_idxList ));
		}
		var param = new SELDANOR.EndPvPBattleParam(PvPEndParam.playOutData.battleResult_, PvPEndParam.shineCount_, PvPEndParam.playOutData.pvp_exec_state_, consumePopList, waveList );
		var server_code = SERVER_CODE.OK;
		var server_bat_code = SERVER_BATTLE_CODE.OK;

		// There is no outer loop here, so this request is sent only once.
		while (isConnecting)
			yield return null;
		isConnecting = true;

		// 他のPVPRankingを見たときに残ってしまう値なので初期化する
		pvpRankingInformation_ = null;

		SELDANOR.Battle.endPvpBattle( Instance, param);
		while( !ManagerBase<SELDANOR.Battle>.isDone() ) yield return null;

		isConnecting = false;
		if ( IsServerError() || ManagerBase<SELDANOR.Battle>.isError() )
		{
			if ( IsServerResultError(out server_code) )
			{
				server_bat_code = (SERVER_BATTLE_CODE)server_code;
				server_code = SERVER_CODE.PROC_ERROR;
			}
			else if ( IsWebError() )
			{
				server_code = SERVER_CODE.CANT_CONNECTION;
				server_bat_code = SERVER_BATTLE_CODE.CAN_RETRY;
			}
			else
			{
				server_code = SERVER_CODE.PROC_ERROR;
				server_bat_code = (SERVER_BATTLE_CODE)SELDANOR.ManagerBase<SELDANOR.Battle>.getErrorCode();
			}
			// There is no retry and no fatal-code check: after the dialog, action always receives
			// the empty default result.
			yield return Instance.StartCoroutine(ShareErrorDialog(
				(int)server_bat_code,
				server_code,
				(int)SERVER_BATTLE_CODE.CAN_RETRY));

			if( action != null )
				action( result, server_bat_code, server_code );
			yield break;
		}

		var r = SELDANOR.Battle.getPvPBattleResult();
		// The result holds the response's rankingPtTotal, before_point_ and rankingPt values.
		result = new SwipeBattle.PvpEndResult( r.rankingPtTotal, r.before_point_, r.rankingPt );

		if( PvPEndParam.playOutData.pvp_exec_state_ != PVP_EXEC_STATE.PERIOD ) {
			var pvpController = PVPController.Instance;
			// Any nonzero ranking_flg_ turns the controller's ranking switch on.
			pvpController.IsRankingSwitchOn = r.ranking_flg_ == 0 ? false : true;

			if (pvpController.IsRankingSwitchOn == true)
			{
				// The page to open comes from the response, and the remaining fields are
				// first-page defaults: RANK_TOP, no status filter, zero values.
				var nextPostData = new PvpGetRankingPostData()
				{
					pvpCtrlGid_ = pvpRankingInformation_.pvpCtrlGid_,
					selectRankGid_ = r.ranking_gid_,
					pageNo_ = r.ranking_disp_page_,
					// 以下ページ読み込み時のデフォルトに設定
					fetchType_ = RANKING_FETCH_TYPE.RANK_TOP,
					statusSelectType_ = -1,	// 絞込み種別(人口/ランクなどタイプ)
					rankingSelectGid_ = 0,	// 絞込み条件
					rankingSelectValue0_ = 0,
					rankingSelectValue1_ = 0,
				};

				// The controller's initialisation is awaited in full before Setup is called.
				yield return Instance.StartCoroutine(pvpController.Initialize(nextPostData));

				pvpController.Setup();

				// できるだけ裏で処理を行いたいので、他の関数はそれぞれで処理を差し込む
				// クエスト一覧へ戻った時に、PVPカーソルを移動する
				QuestTopMenuUI.IsCheckPvP = true;
			}
		}

		// Waits one frame before the user data below is written.
		yield return null;

		//---------------------------------------------------

		// UIがPVPアイコンを表示するために必要な情報をセット
		// バトル終了時の通信結果の最新データを使用する
		UserData.Current.pvpStatus = (int)PVP_TYPE.PVP_RANKING;
		// The deck gid and the display page both come from this battle's response.
		UserData.Current.pvpDeckNoGid = r.selectDeckGid_;
		UserData.Current.pvpDeckNo = r.ranking_disp_page_;

		// The success path also null-checks action and passes the codes, which are OK at this
		// point.
		if( action != null )
			action( result, server_bat_code, server_code );
	}




	#endregion

}
