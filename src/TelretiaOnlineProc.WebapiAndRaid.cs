/*
 * Static coroutines that wrap SELDANOR server requests: bridge registration with the support-info
 * lookup, the lobby recording flag and status, a monster level read from the managed resource
 * list, the raid info fetch and the raid battle start. They share the isConnecting flag as a lock.
 * Each one waits until the flag is false, sets it, sends a request, polls isDone and then clears
 * it. Errors are mapped to SERVER_CODE values or raid codes. Most of the coroutines show
 * ShareErrorDialog, retry on lost connection or timeout, and end without a callback on fatal
 * codes. Raid_Start ends by running Raid_GetInfo so that ShareRaid holds fresh data.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc> {
	/// <summary>
	/// 起動時
	/// </summary>
	/// <param name="callback"></param>
	/// <returns></returns>
	public static IEnumerator WebapiRegisterBridgeV2(System.Action<Share.SERVER_CODE> callback)
	{
		// code stays OK unless a step fails. The support-info request is only sent after bridge
		// registration succeeds, so the callback gets whichever step failed first.
		Share.SERVER_CODE code = Share.SERVER_CODE.OK;

		// Another coroutine may hold isConnecting, so wait for it before claiming the flag. The
		// flag must be cleared after isDone, or every later request in this class would spin
		// forever.
		while (isConnecting) { yield return null; }
		isConnecting = true;
		SELDANOR.User.getBridgeRegsterUrl(instance);

		while (!SELDANOR.User.isDone()) { yield return null; }
		isConnecting = false;
		if (SELDANOR.User.isError()) {
			code = (Share.SERVER_CODE)SELDANOR.User.getErrorCode();
		}
		else {
			// globalizedGameCode is stored before the second request, so it stays set even if the
			// support-info lookup fails.
			globalizedGameCode = SELDANOR.User.getResponse();

			// サポート情報URL取得
			while (isConnecting) { yield return null; }
			isConnecting = true;
			SELDANOR.SelvaTec.WebAPI.getSupportInfo(instance);

			// The support-info request is tracked through the generic ManagerBase<WebAPI> state,
			// not through User.
			while (!SELDANOR.ManagerBase<SELDANOR.SelvaTec.WebAPI>.isDone()) { yield return null; }
			isConnecting = false;
			if (SELDANOR.ManagerBase<SELDANOR.SelvaTec.WebAPI>.isError()) {
				code = (Share.SERVER_CODE)SELDANOR.ManagerBase<SELDANOR.SelvaTec.WebAPI>.getErrorCode();
			}
			else {
				// supportUrl changes only on success. This method shows no dialog and does not
				// retry; the callback runs on both success and failure.
				supportUrl = SELDANOR.SelvaTec.WebAPI.getResponseKeyString("supportUrl");
			}
		}
		// callback
		if (callback != null) {
			callback(code);
		}
	}

	/// <summary>
	/// ロビー記録
	/// </summary>
	/// <param name="is_name"></param>
	/// <param name="callback"></param>
	/// <returns></returns>
	public static IEnumerator WebapiRecordToLobi(bool is_name, System.Action<Share.SERVER_CODE> callback)
	{
		Share.SERVER_CODE code = Share.SERVER_CODE.OK;

		// The loop exists only for retries. Every path leaves it through break, continue or yield
		// break.
		while (true) {
			// code is reset on each attempt so that a retry which succeeds reports OK rather than
			// the earlier error.
			code = Share.SERVER_CODE.OK;
			while (isConnecting) { yield return null; }
			isConnecting = true;
			// is_name true sends 0 and false sends 1.
			SELDANOR.User.setLobiRec(instance, is_name ? 0 : 1);

			while (!SELDANOR.User.isDone()) { yield return null; }
			isConnecting = false;
			// IsServerResultError fills code first and takes precedence. If it does not apply, a
			// web error becomes CANT_CONNECTION, and anything else uses the User manager's own
			// error code.
			if (IsServerError() || SELDANOR.User.isError()) {
				if (IsServerResultError(out code)) {}
				else if (IsWebError()) {
					code = Share.SERVER_CODE.CANT_CONNECTION;
				}
				else {
					code = (Share.SERVER_CODE)SELDANOR.User.getErrorCode();
				}
				// 共通エラーは情報表示のみの1ボタンダイアログ
				yield return instance.StartCoroutine(ShareErrorDialog((int)code, code)); // 失敗は情報表示のみの1ボタンダイアログ
				// After the dialog closes, CANT_CONNECTION or TIME_OUT resends the whole request.
				if (code == Share.SERVER_CODE.CANT_CONNECTION || code == Share.SERVER_CODE.TIME_OUT) {
					continue;
				}
				// A fatal code ends the coroutine without a callback. Any other error reaches the
				// break, and the callback receives it.
				if (IsFatalError((int)code)) {
					yield break;
				}
			}
			else {
				// The local option is saved only once the server has accepted the setting.
				OptionData.SetLobiPlayerNameShow(is_name);
			}

			break;
		}
		// callback
		if (callback != null) {
			callback(code);
		}
	}

	/// <summary>
	/// ロビー記録ステータス
	/// </summary>
	/// <param name="code"></param>
	/// <param name="callback"></param>
	/// <returns></returns>
	public static IEnumerator WebapiRecordStatusToLobi(int code, System.Action<Share.SERVER_CODE> callback)
	{
		// The name code2 is used because the parameter code is the status value that gets sent.
		Share.SERVER_CODE code2 = Share.SERVER_CODE.OK;

		while (true) {
			code2 = Share.SERVER_CODE.OK;
			while (isConnecting) { yield return null; }
			isConnecting = true;
			SELDANOR.User.setLobirecStatus(instance, code);

			while (!SELDANOR.User.isDone()) { yield return null; }
			isConnecting = false;
			// Errors are classified and retried as in WebapiRecordToLobi. On success no local
			// state changes.
			if (IsServerError() || SELDANOR.User.isError()) {
				if (IsServerResultError(out code2)) {}
				else if (IsWebError()) {
					code2 = Share.SERVER_CODE.CANT_CONNECTION;
				}
				else {
					code2 = (Share.SERVER_CODE)SELDANOR.User.getErrorCode();
				}
				// 共通エラーは情報表示のみの1ボタンダイアログ
				yield return instance.StartCoroutine(ShareErrorDialog((int)code2, code2)); // 失敗は情報表示のみの1ボタンダイアログ
				if (code2 == Share.SERVER_CODE.CANT_CONNECTION || code2 == Share.SERVER_CODE.TIME_OUT) {
					continue;
				}
				if (IsFatalError((int)code2)) {
					yield break;
				}
			}

			break;
		}
		// callback
		if (callback != null) {
			callback(code2);
		}
	}

	/// <summary>
	/// モンスター情報取得
	/// </summary>
	/// <param name="resourceType"></param>
	/// <param name="callback"></param>
	/// <returns></returns>
	public static IEnumerator WebapiGetMonsterStatus(int resourceType, System.Action<int, Share.SERVER_CODE> callback)
	{
		Share.SERVER_CODE code = Share.SERVER_CODE.OK;
		int monsterLimitedLv = 0;

		while (true) {
			code = Share.SERVER_CODE.OK;
			// The level is reset along with the code, so an error reports level 0.
			monsterLimitedLv = 0;
			while (isConnecting) { yield return null; }
			isConnecting = true;
			SELDANOR.Battle.getManageResourceList(instance, resourceType);

			while (!SELDANOR.Battle.isDone()) { yield return null; }
			isConnecting = false;
			if (IsServerError() || SELDANOR.Battle.isError()) {
				if (IsServerResultError(out code)) {}
				else if (IsWebError()) {
					code = Share.SERVER_CODE.CANT_CONNECTION;
				}
				else {
					code = (Share.SERVER_CODE)SELDANOR.Battle.getErrorCode();
				}
				// 共通エラーは情報表示のみの1ボタンダイアログ
				yield return instance.StartCoroutine(ShareErrorDialog((int)code, code)); // 失敗は情報表示のみの1ボタンダイアログ
				if (code == Share.SERVER_CODE.CANT_CONNECTION || code == Share.SERVER_CODE.TIME_OUT) {
					continue;
				}
				if (IsFatalError((int)code)) {
					yield break;
				}
			}
			else {
				// Takes resourceNo from the first entry whose resourceType matches the argument.
				// With entries (type 1, no 5) and (type 2, no 30), a request for resourceType 2
				// gives 30. If nothing matches, the level stays 0.
				SELDANOR.ManageResourceList manageResourceList = SELDANOR.Battle.getManageResourceListResult();
				for (int i = 0; i < manageResourceList.resourceListCnt; i++) {
					if (manageResourceList.resourceList(i).resourceType == resourceType) {
						monsterLimitedLv = manageResourceList.resourceList(i).resourceNo;
						break;
					}
				}
			}

			break;
		}
		// callback
		if (callback != null) {
			callback(monsterLimitedLv, code);
		}
	}

	/// <summary>
	/// レイド情報取得
	/// </summary>
	/// <param name="callback"></param>
	/// <returns></returns>
	public static IEnumerator Raid_GetInfo(System.Action<Share.RaidInfoData, Share.SERVER_RAID_CODE, Share.SERVER_CODE> callback)
	{
		// code2 carries the raid-specific result and code carries the general one.
		Share.SERVER_RAID_CODE code2 = Share.SERVER_RAID_CODE.OK;
		Share.SERVER_CODE code = Share.SERVER_CODE.OK;
		Share.RaidInfoData _raidInfo = null;

		while (true) {
			code = Share.SERVER_CODE.OK;
			code2 = Share.SERVER_RAID_CODE.OK;
			_raidInfo = null;

			while (isConnecting) { yield return null; }
			isConnecting = true;
			SELDANOR.Raid.getRaidInfo(instance);

			while (!SELDANOR.Raid.isDone()) { yield return null; }
			isConnecting = false;
			if (IsServerError() || SELDANOR.Raid.isError()) {
				// A server result code is read as a raid code, and the general code becomes
				// PROC_ERROR. A web error maps to RECEIVE_FAILED with CANT_CONNECTION.
				if (IsServerResultError(out code)) {
					code2 = (Share.SERVER_RAID_CODE)code;
					code = Share.SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError()) {
					code2 = Share.SERVER_RAID_CODE.RECEIVE_FAILED;
					code = Share.SERVER_CODE.CANT_CONNECTION;
				}
				else {
					code2 = (Share.SERVER_RAID_CODE)SELDANOR.Raid.getErrorCode();
					code = Share.SERVER_CODE.PROC_ERROR;
				}

				// BOSSINFO_NOT_FOUND is handled silently: no dialog and no retry. The callback
				// gets null info with that code.
				if (code2 == Share.SERVER_RAID_CODE.BOSSINFO_NOT_FOUND) {
				}
				else {
					yield return instance.StartCoroutine(ShareErrorDialog((int)code2, code));
					if (code2 == Share.SERVER_RAID_CODE.RECEIVE_FAILED || code2 == Share.SERVER_RAID_CODE.TIME_OUT) {
						// r2d_レイド情報を受信できませんでした、または
						// r2d_通信が時間内に完了しませんでした のエラーはリトライ可能
						continue;
					}

					// A fatal code ends the coroutine with no callback, and the RaidInfo held by
					// ShareRaid stays as it was.
					if (IsFatalError((int)code2)) {
						// リトライ不可
						yield break;
					}
				}
			}
			else {
				SELDANOR.RaidInfo result = SELDANOR.Raid.getRaindInfoResult();

				// Unix times go through UnixTimeToSystemDate, and integer flags become bools by
				// comparing with 1.
				_raidInfo = new Share.RaidInfoData(
					(Share.RAID_STATUS)result.raidStatus,
					(Share.RAID_MODE)result.raidMode,
					result.raidReset == 1,
					result.bossInfoId,
					result.bossId,
					result.bossHp,
					UnixTimeToSystemDate(result.raidOpenDate),
					UnixTimeToSystemDate(result.raidCloseDate),
					UnixTimeToSystemDate(result.raidExpiredDate),
					result.raidClear,
					UnixTimeToSystemDate(result.hpReachDate0),
					UnixTimeToSystemDate(result.hpReachDate50),
					UnixTimeToSystemDate(result.hpReachDate100),
					result.raidLocationId,
					result.raidLocationName,
					result.locationExpireDate,
					result.prizeDataId,
					result.prizeDataName,
					result.rankingStatus,
					result.rankingPeriod,
					result.dailyResetStatus == 1,
					result.resetDate,
					result.attackCount,
					result.retryCount,
					result.resetAttackCount,
					result.resetRetryCount,
					result.isPendingBossAppeal == 1
				);
				// The player's own records in this raid: his total (damage, or clears) and best battle, the boss's
				// value at its first clear, his rank and whether it is in the rewarded ranks; the stage's recording
				// block and the page of the ended event.
				_raidInfo.userTotal = _raidInfo.totalCount = result.userTotalValue;
				_raidInfo.firstTotal = _raidInfo.bestRecord = result.userFirstValue;
				_raidInfo.fastTime = result.clearValue;
				_raidInfo.userRank = result.userRank;
				_raidInfo.ranking_reward_flg = result.isGetRankRewards == 1;
				_raidInfo.pause_recorded_quest = result.isLobiRecNg == 1;
				_raidInfo.endHtml = result.viewEndInfoUrl;

				// This applies only when the player has no medals and the server reports boss
				// kills. The medal count is set from the kill count. If no 24-hour bonus is
				// active, the bonus time is positive and the expiry has already passed, the expiry
				// is pushed back by one bonus time from its old value. For example, an expiry of
				// 10:00 with a 3h bonus time becomes 13:00.
				var player = SharePlayerDB.Instance.GetPlayerData();
				if (player.MedalNum == 0 && result.raidBossKillCount > 0) {
					player.SetVsMedal(result.raidBossKillCount);

					if (player.IsAny24HourPlayerMedalBonus == false && player.VsMedalBonusTime > System.TimeSpan.Zero) {
						if (player.VsMedalBonusExpireDate <= Share.ShareTime.Now) {
							player.VsMedalBonusExpireDate += player.VsMedalBonusTime;
						}
					}
				}

				// 取得データを反映(プロパティのゲッター、セッターを使用)
				ShareRaid.Instance.RaidInfo = _raidInfo;
			}
			// The loop ends here after a success and after errors that are neither retryable nor
			// fatal.
			break;
		}
		// callback
		if (callback != null) {
			callback(_raidInfo, code2, code);
		}
	}

	/**
	レイドスタート
	**/
	public static IEnumerator<object> Raid_Start(int bossInfoId, int bossId, int waveIndex, System.Action<Share.RaidInfoData, Share.SERVER_RAID_CODE, Share.SERVER_CODE> callback, System.Action<int> waveCallback)
	{
		Share.SERVER_CODE code = Share.SERVER_CODE.OK;
		Share.SERVER_RAID_CODE code2 = Share.SERVER_RAID_CODE.OK;
		// The drop list is cleared before the request, so drops from an earlier start are not kept
		// if this start fails.
		GameDataHolder.Instance.ClearServerDropList();
		Share.RaidInfoData raidInfoData = ShareRaid.Instance.GetRaidInfo();

		while (true) {
			code2 = Share.SERVER_RAID_CODE.OK;
			code = Share.SERVER_CODE.OK;
			while (isConnecting) { yield return null; }
			isConnecting = true;
			SELDANOR.Raid.startRaidBattle(instance, bossInfoId, bossId, waveIndex + 1); // ウェーブ番号は0始まりだが、サーバーは1始まり

			while (!SELDANOR.Raid.isDone()) { yield return null; }
			isConnecting = false;

			bool isStart = false;
			if (IsServerError() || SELDANOR.Raid.isError()) {
				if (IsServerResultError(out code)) {
					code2 = (Share.SERVER_RAID_CODE)code;
					code = Share.SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError()) {
					code = Share.SERVER_CODE.CANT_CONNECTION;
					code2 = Share.SERVER_RAID_CODE.RECEIVE_FAILED;
				}
				else {
					code = Share.SERVER_CODE.PROC_ERROR;
					code2 = (Share.SERVER_RAID_CODE)SELDANOR.Raid.getErrorCode();
				}

				// START_ALREADY is treated as a successful start. Both codes are reset to OK, the
				// start result is read, and waveCallback can fire.
				if (code2 == Share.SERVER_RAID_CODE.START_ALREADY) { // 別端末でバトル中
					isStart = true;
					code = Share.SERVER_CODE.OK;
					code2 = Share.SERVER_RAID_CODE.OK;
				}
				else if (code2 == Share.SERVER_RAID_CODE.START_NOT_FOUND || code2 == Share.SERVER_RAID_CODE.START_DEFEATED) {
				}
				else {
					// Only other errors reach this dialog. START_NOT_FOUND and START_DEFEATED skip
					// it and fall through with isStart false, so the refresh and callback carry
					// that code.
					yield return instance.StartCoroutine(ShareErrorDialog((int)code2, code));

					if (code2 == Share.SERVER_RAID_CODE.RECEIVE_FAILED || code2 == Share.SERVER_RAID_CODE.TIME_OUT) {
						// r2d_レイド情報を受信できませんでした、または
						// r2d_通信が時間内に完了しませんでした のエラーはリトライ可能
						continue;
					}

					if (IsFatalError((int)code2)) {
						// リトライ不可
						yield break;
					}
				}
			}
			else {
				isStart = true;
			}

			if (isStart) {
				// ゲームデータ保存
				SELDANOR.RaidStartResult raidStartResult = SELDANOR.Raid.getStartRaidResult();
				List<Share.DropItemData> dropItemDataList = new List<Share.DropItemData>();
				// Each server drop becomes a DropItemData with probabilityId reduced by one.
				// ticketIsEventItem follows isEventItem only when itemType is 3. For example, type
				// 3 with isEventItem 1 gives true, while type 2 with isEventItem 1 gives false.
				for (int idx = 0; idx < raidStartResult.dropItemListLength; idx++) {
					SELDANOR.DropItemListItem dropItemListItem = raidStartResult.dropItemList(idx);
					bool ticketIsEventItem = false;

					if (dropItemListItem.itemType == 3) {
						ticketIsEventItem = dropItemListItem.isEventItem == 1;
					}

					Share.DropItemData dropItemData = new Share.DropItemData(
						dropItemListItem.fieldId,
						dropItemListItem.probabilityId - 1,
						dropItemListItem.itemType,
						dropItemListItem.itemId,
						dropItemListItem.isEventItem,
						ticketIsEventItem
					);

					dropItemDataList.Add(dropItemData);
				}
				GameDataHolder.Instance.SetServerDropList(dropItemDataList.ToArray());

				// The server's boss HP, expected damage count and event flag are combined with the
				// bossInfoId and bossId passed in.
				ShareRaid.Instance.BattleStartInfo = new Share.RaidBattleStartInfo(
					raidStartResult.bossHp,
					raidStartResult.ExpectedDamageCount,
					raidStartResult.IsEvent,
					bossInfoId, // 引数
					bossId // 引数
				);

				// Once the start succeeds, the new-item flags are cleared for troops, evolution
				// and weapon materials, weapons, crystals and tickets, and then PreUpdateNewAll
				// runs.
				ShareFlagDB.instance.AllRemoveTroopsDataNewFlag();
				ShareFlagDB.instance.AllRemoveEvolutionMaterialNewFlag();
				ShareFlagDB.instance.AllRemoveWeaponMaterialNewFlag();
				ShareFlagDB.instance.AllRemoveWeaponNewFlag();
				ShareFlagDB.instance.AllRemoveCrystalNewFlag();
				ShareFlagDB.instance.AllRemoveTicketNewFlag();
				PreUpdateNewAll();
			}

			// レイド情報を再取得
			yield return  instance.StartCoroutine( Raid_GetInfo(null) );
			// The Raid_GetInfo refresh runs after a success and after non-fatal failures alike. It
			// takes isConnecting itself, which was already released, and may show its own dialogs
			// and retries. A yield break inside it ends only the nested coroutine.
			break;
		}

		// If the class field __error_code holds BOSSINFO_NOT_FOUND, it replaces code2, which also
		// stops waveCallback from running.
		if (__error_code == Share.SERVER_RAID_CODE.BOSSINFO_NOT_FOUND) {
			code2 = __error_code;
		}
		// When __retired is set, neither callback runs. Otherwise the raid info is read again so
		// the callback receives the refreshed data.
		if (!__retired) {
			raidInfoData = ShareRaid.Instance.GetRaidInfo();
			if (callback != null) {
				callback(raidInfoData, code2, code);
			}
			// waveCallback gets the 0-based waveIndex, and only when the raid code is OK.
			if (waveCallback != null && code2 == Share.SERVER_RAID_CODE.OK) {
				waveCallback(waveIndex);
			}
		}
	}
}
