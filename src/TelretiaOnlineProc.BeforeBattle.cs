/*
 * Runs four server requests as coroutines: buying a strategy with jewels, buying stamina with
 * jewels or a ticket, fetching the quest list, and fetching the PvP opponent list. Each method
 * waits for the static isConnecting flag to clear and sets it. It then starts one request, polls
 * isDone every frame and clears the flag. A failure is split into a general server code and a shop
 * or battle code, taken from a server result error, a web error or the manager's own error code.
 * Connection loss and timeouts retry the request after a dialog, while fatal codes end the
 * coroutine without reaching the callback. On success the results go into the player, item and
 * quest stores and to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc> {

	/// <summary>
	/// Passes true to onFinished when the purchase succeeds or the server answers
	/// BUY_STRATEGY_PAST_DATE. In both cases the jewel count is set from the buy result. A jewel
	/// shortage passes false without a dialog.
	/// </summary>
	public static IEnumerator BuyStrategy(int iGoodsId, Action<bool> onFinished) {

		// The price is read once before the loop, so every retry sends the same price for
		// iGoodsId.
		int price = getPvPPlanProduct(iGoodsId).PlanPending;

		bool flag;
		bool bIsShowNewShopJewel;
		Share.SERVER_SHOP_CODE esvCODE;
		Share.SERVER_CODE esvCODE2;

		while (true) {
			// The codes and flag are reset at the top of each attempt, so a retry never carries
			// over the previous attempt's result.
			esvCODE2 = Share.SERVER_CODE.OK;
			esvCODE = Share.SERVER_SHOP_CODE.OK;
			flag = false;

			while (isConnecting)
				yield return null;

			isConnecting = true;

			// isConnecting is a shared busy flag, so only one request runs at a time; wait for it to clear,
			// then set it before sending.
			SELDANOR.Shop.buyStrategy(Instance, iGoodsId, price);

			// Polls once per frame until the shop manager reports the request finished.
			while (!SELDANOR.ManagerBase<SELDANOR.Shop>.isDone())
				yield return null;

			isConnecting = false;

			bIsShowNewShopJewel = false;

			if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Shop>.isError()) {

				// -ーーーーー サーバーエラー --ーーーーー

				if (IsServerResultError(out esvCODE2)) {
					// A server result error is reinterpreted as a shop code, and the general code
					// becomes PROC_ERROR, so the detail is carried by the shop code.
					esvCODE = (Share.SERVER_SHOP_CODE) esvCODE2;
					esvCODE2 = Share.SERVER_CODE.PROC_ERROR;
				} else if (IsWebError()) {
					esvCODE2 = Share.SERVER_CODE.CANT_CONNECTION;
					esvCODE = Share.SERVER_SHOP_CODE.CANT_CONNECTION;
				} else {
					esvCODE2 = Share.SERVER_CODE.PROC_ERROR;
					esvCODE = (Share.SERVER_SHOP_CODE) SELDANOR.ManagerBase<SELDANOR.Shop>.getErrorCode();
				}

				// PAST_DATE still takes the jewel update path below, exactly like a success.
				if (esvCODE == Share.SERVER_SHOP_CODE.BUY_STRATEGY_PAST_DATE) { // 購入時の平和フィールドがもう存在していない
					bIsShowNewShopJewel = true;
				}

				else if (esvCODE == Share.SERVER_SHOP_CODE.BUY_STRATEGY_LACK_JEWEL) { // Jewel 不足でエラー

				} else {
					// Every other error shows a title-type error dialog and waits for it to close
					// before the retry or stop decision.
					yield return Instance.StartCoroutine(ShareErrorDialog((int) esvCODE, esvCODE2, (int) ErrorDialog.ERROR_TYPE.TITLE, false, false, false, false, 0f, false));

					// Connection loss and timeout restart the whole request, waiting on the busy
					// flag again.
					if (esvCODE == Share.SERVER_SHOP_CODE.CANT_CONNECTION || esvCODE == Share.SERVER_SHOP_CODE.TIME_OUT)
						continue;

					// A fatal code ends the coroutine here, so onFinished is never called.
					// Non-fatal codes reach the break and report false.
					if (IsFatalError((int) esvCODE))
						yield break;
				}

			} else {
				bIsShowNewShopJewel = true;
			}

			break;
		}

		if (bIsShowNewShopJewel) {
			flag = true;

			Share.SharePlayerData data = SharePlayerDB.Instance.GetPlayerData();
			data.SetJewel((int) SELDANOR.Shop.getBuyResult().newJewel);
		}

		onFinished(flag);
	}

	/// <summary>
	/// Reports the shop code and general code to onFinished; both stay OK on success. A jewel
	/// shortage reaches the callback as BUY_STAMINA_LACK_JEWEL with no dialog.
	/// </summary>
	public static IEnumerator BuyStaminaObjectiveLost(TelretiaOnlineProc target, Share.BUY_TYPE buyType, Action<Share.SERVER_SHOP_CODE, Share.SERVER_CODE> onFinished) {

		Share.SERVER_SHOP_CODE iRes;
		Share.SERVER_CODE iRes2;

		while (true) {
			iRes = Share.SERVER_SHOP_CODE.OK;
			iRes2 = Share.SERVER_CODE.OK;

			while (isConnecting)
				yield return null;

			isConnecting = true;

			// Any buy type other than JEWEL maps to 1, the ticket path.
			int ticketNo = (buyType == Share.BUY_TYPE.JEWEL) ? 0 : 1; // 0:ジュエルで購入 / 1:チケットで購入

			SELDANOR.Shop.buyStamina(Instance, 1, 0, ticketNo);
			while (!SELDANOR.ManagerBase<SELDANOR.Shop>.isDone())
				yield return null;

			isConnecting = false;

			if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Shop>.isError()) {

				// -ーーーーー サーバーエラー --ーーーーー
				if (IsServerResultError(out iRes2)) {
					iRes = (Share.SERVER_SHOP_CODE) iRes2;
					iRes2 = Share.SERVER_CODE.PROC_ERROR;
				} else if (IsWebError()) {
					iRes2 = Share.SERVER_CODE.CANT_CONNECTION;
					iRes = Share.SERVER_SHOP_CODE.CANT_CONNECTION;
				} else {
					iRes2 = Share.SERVER_CODE.PROC_ERROR;
					iRes = (Share.SERVER_SHOP_CODE) SELDANOR.ManagerBase<SELDANOR.Shop>.getErrorCode();
				}

				if (iRes == Share.SERVER_SHOP_CODE.BUY_STAMINA_LACK_JEWEL) { // Jewel 不足でエラー
				} else {

					yield return Instance.StartCoroutine(ShareErrorDialog((int) iRes, iRes2, (int) ErrorDialog.ERROR_TYPE.TITLE, false, false, false, false, 0f, false));

					if (iRes == Share.SERVER_SHOP_CODE.CANT_CONNECTION || iRes == Share.SERVER_SHOP_CODE.TIME_OUT)
						continue;

					if (IsFatalError((int) iRes))
						yield break;
				}
			} else {

				Share.SharePlayerData   data   = SharePlayerDB.Instance.GetPlayerData();
				SELDANOR.BuyResult            result = SELDANOR.Shop.getBuyResult();

				// The jewel path stores the new jewel count. The ticket path looks up the ticket
				// by the number the server returned and decrements its store by storeUseNum.
				// Stamina is set on both paths.
				if (ticketNo == 0) { 
					data.SetJewel((int) result.newJewel);

				} else if (ticketNo == 1) {

					Share.TicketInformation item = ShareItemDB.Instance.GetTicketInfoByNo((int) result.ticketNo);

					ShareItemDB.Instance.DecrementTicketStore(item, result.storeUseNum);
				}

				data.SetStamina((int) result.newStamina);
			}

			break;
		}

		onFinished(iRes, iRes2);
	}

	/// <summary>
	/// Unlike the purchase methods, every error code here shows a dialog. The code passed to
	/// onFinished is the battle code cast to SERVER_CODE.
	/// </summary>
	public static IEnumerator GetQuestData(Action<Share.WorldMapData, Share.SERVER_CODE> onFinished) {
		Share.SERVER_CODE       esvCODE;
		Share.SERVER_BATTLE_CODE serverBattleCode;

		while (true) {
			esvCODE = Share.SERVER_CODE.OK;
			serverBattleCode = Share.SERVER_BATTLE_CODE.OK;

			while (isConnecting)
				yield return null;

			isConnecting = true;

			SELDANOR.Battle.getQuestList(Instance);
			while (!SELDANOR.ManagerBase<SELDANOR.Battle>.isDone())
				yield return null;

			isConnecting = false;

			if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Battle>.isError()) {

				// -ーーーーー サーバーエラー --ーーーーー
				if (IsServerResultError(out esvCODE)) {
					serverBattleCode = (Share.SERVER_BATTLE_CODE) esvCODE;
					esvCODE = Share.SERVER_CODE.PROC_ERROR;
				} else if (IsWebError()) {
					esvCODE = Share.SERVER_CODE.CANT_CONNECTION;
					serverBattleCode = Share.SERVER_BATTLE_CODE.CANT_CONNECTION;
				} else {
					esvCODE = Share.SERVER_CODE.PROC_ERROR;
					serverBattleCode = (Share.SERVER_BATTLE_CODE) SELDANOR.ManagerBase<SELDANOR.Battle>.getErrorCode();
				}

				yield return Instance.StartCoroutine(ShareErrorDialog((int) serverBattleCode, esvCODE, (int) ErrorDialog.ERROR_TYPE.TITLE, false, false, false, false, 0f, false));

				if (serverBattleCode == Share.SERVER_BATTLE_CODE.CANT_CONNECTION || serverBattleCode == Share.SERVER_BATTLE_CODE.TIME_OUT)
					continue;

				if (IsFatalError((int) serverBattleCode))
					yield break;
			}

			break;
		}

		// The stores are updated only when the general code is OK. After a non-fatal error the
		// callback still receives whatever world map data the store already holds.
		if (esvCODE == Share.SERVER_CODE.OK) {

			// dictionary2 maps stageNo to clear state for all three quest kinds. list collects
			// special quest period entries and list2 collects bonus entries.
			Dictionary <int, int> dictionary2 = new Dictionary<int, int>();
			List<Share.QuestBonusData> list   = new List<Share.QuestBonusData>();
			List<Share.QuestBonusData> list2  = new List<Share.QuestBonusData>();


			for (int i = 0; i < SELDANOR.Battle.getQuestListResult().normalQuestListCnt; i++) {
				SELDANOR.QuestListItem questListItem = SELDANOR.Battle.getQuestListResult().normalQuestList(i);
				// A quest with a bonus adds a bonus entry that ends at bonusEndDate.
				if (questListItem.isBonus == 1) {
					// The bonus rate is converted to float and the end date from Unix time.
					Share.QuestBonusData questBonusData = new Share.QuestBonusData(Share.QUEST_TYPE.NORMAL, questListItem.questNo, (Share.QUEST_BONUS_TYPE) questListItem.bonusType, (float) questListItem.bonusRate, TelretiaOnlineProc.UnixTimeToSystemDate(questListItem.bonusEndDate));
					list2.Add(questBonusData);
				}
				for (int j = 0; j < questListItem.stageListCnt; j++) {
					SELDANOR.QuestStageListItem questStageListItem = questListItem.stageList(j);
					// Clear state: 0 open, 1 new, 2 cleared. Cleared wins when both hold.
					int iIsClear = 0;
					if (questStageListItem.isClear == 1) {
						iIsClear = 2;
					} else if (questStageListItem.isNew == 1) {
						iIsClear = 1;
					}
					// Keyed by stageNo, so a stage that appears again in a later list overwrites
					// the earlier state.
					dictionary2[questStageListItem.stageNo] = iIsClear;
				}
			}

			// Special quests also record stage states with the same open/new/cleared rule as
			// normal quests.
			for (int k = 0; k < SELDANOR.Battle.getQuestListResult().specialQuestListCnt; k++) {
				SELDANOR.QuestListItem questListItem2 = SELDANOR.Battle.getQuestListResult().specialQuestList(k);
				// Every special quest adds a NONE-type entry dated by its end date, whether
				// it has a bonus or not.
				Share.QuestBonusData questBonusData2 = new Share.QuestBonusData(Share.QUEST_TYPE.SPECIAL, questListItem2.questNo, Share.QUEST_BONUS_TYPE.NONE, (float) questListItem2.bonusRate, TelretiaOnlineProc.UnixTimeToSystemDate(questListItem2.questEndDate));
				list.Add(questBonusData2);
				if (questListItem2.isBonus == 1) {
					Share.QuestBonusData questBonusData3 = new Share.QuestBonusData(Share.QUEST_TYPE.SPECIAL, questListItem2.questNo, (Share.QUEST_BONUS_TYPE) questListItem2.bonusType, (float) questListItem2.bonusRate, TelretiaOnlineProc.UnixTimeToSystemDate(questListItem2.bonusEndDate));
					list2.Add(questBonusData3);
				}
				for (int l = 0; l < questListItem2.stageListCnt; l++) {
					SELDANOR.QuestStageListItem questStageListItem2 = questListItem2.stageList(l);
					int iIsClear = 0;
					if (questStageListItem2.isClear == 1) {
						iIsClear = 2;
					} else if (questStageListItem2.isNew == 1) {
						iIsClear = 1;
					}
					dictionary2[questStageListItem2.stageNo] = iIsClear;
				}
			}

			// Technical quests add bonus entries like normal quests but no period entry.
			for (int m = 0; m < SELDANOR.Battle.getQuestListResult().technicalQuestListCnt; m++) {
				SELDANOR.QuestListItem questListItem3 = SELDANOR.Battle.getQuestListResult().technicalQuestList(m);
				if (questListItem3.isBonus == 1) {
					Share.QuestBonusData questBonusData4 = new Share.QuestBonusData(Share.QUEST_TYPE.TECHNICAL, questListItem3.questNo, (Share.QUEST_BONUS_TYPE) questListItem3.bonusType, (float) questListItem3.bonusRate, TelretiaOnlineProc.UnixTimeToSystemDate(questListItem3.bonusEndDate));
					list2.Add(questBonusData4);
				}
				for (int n = 0; n < questListItem3.stageListCnt; n++) {
					SELDANOR.QuestStageListItem questStageListItem3 = questListItem3.stageList(n);
					int iIsClear = 0;
					if (questStageListItem3.isClear == 1) {
						iIsClear = 2;
					} else if (questStageListItem3.isNew == 1) {
						iIsClear = 1;
					}
					// In technical quests, a locked stage (isOpen 0) is state 3 over any other state.
					if (questStageListItem3.isOpen == 0) {
						// For example, a stage with isClear 1 and isOpen 0 ends as 3, not 2.
						iIsClear = 3;
					}
					dictionary2[questStageListItem3.stageNo] = iIsClear;
				}
			}

			// Special quest entries go first, then all bonus entries in list order.
			List<Share.QuestBonusData> list3 = new List<Share.QuestBonusData>();
			if (list.Count > 0) {
				list3.AddRange(list);
			}
			if (list2.Count > 0) {
				list3.AddRange(list2);
			}

			// The bonus and stage sets are replaced first, then UpdateWorldMapData(null) runs, so
			// GetWorldMapData in the callback reflects the new data.
			ShareQuestDB.Instance.UpdateQuestBonusDataSet(list3.ToArray());
			ShareQuestDB.Instance.UpdateStageDataSetByQuestListResult(dictionary2);
			ShareQuestDB.Instance.UpdateWorldMapData(null);
		}

		if (onFinished != null) {
			onFinished(ShareQuestDB.Instance.GetWorldMapData(), (Share.SERVER_CODE) serverBattleCode);
		}
	}

	/// <summary>
	/// onFinished receives the wait seconds, the opponent array, the exec state, the battle code
	/// and the general code.
	/// </summary>
	public static IEnumerator GetPvpPlayerList(Share.Action<int, Share.PvpPlayer[], Share.PVP_EXEC_STATE, Share.SERVER_BATTLE_CODE, Share.SERVER_CODE> onFinished) {

		Share.SERVER_CODE res;
		Share.SERVER_BATTLE_CODE res2;

		int x;
		Share.PVP_EXEC_STATE state;

		while (true) {
			res                        = Share.SERVER_CODE.OK;
			res2                       = Share.SERVER_BATTLE_CODE.OK;

			// pvpPlayerList is a static field replaced on every attempt, so a retry starts empty.
			// x -1 and state RANKING are what a non-fatal error reports.
			pvpPlayerList                        = new List<Share.PvpPlayer>();
			x                          = -1;
			state                      = Share.PVP_EXEC_STATE.RANKING;

			while (isConnecting)
				yield return null;

			isConnecting = true;

			SELDANOR.Battle.getPvpPlayerList(Instance);
			while (!SELDANOR.ManagerBase<SELDANOR.Battle>.isDone())
				yield return null;

			isConnecting = false;

			if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Battle>.isError()) {

				// -ーーーーー サーバーエラー --ーーーーー
				if (IsServerResultError(out res)) {
					res2 = (Share.SERVER_BATTLE_CODE) res;
					res  = Share.SERVER_CODE.PROC_ERROR;
				} else if (IsWebError()) {
					res  = Share.SERVER_CODE.CANT_CONNECTION;
					res2 = Share.SERVER_BATTLE_CODE.CANT_CONNECTION;
				} else {
					res  = Share.SERVER_CODE.PROC_ERROR;
					res2 = (Share.SERVER_BATTLE_CODE) SELDANOR.ManagerBase<SELDANOR.Battle>.getErrorCode();
				}

				// For MATCH_PVP_NONE, onFinished is called here with the server's wait_sec and
				// state and an empty player array. After the loop breaks, it is called again at
				// the end with x -1 and state RANKING.
				if (res2 == Share.SERVER_BATTLE_CODE.MATCH_PVP_NONE) {

					SELDANOR.PvPPlayerList pvPPlayerListResult = SELDANOR.Battle.getPvpPlayerListResult();

					onFinished(pvPPlayerListResult.wait_sec, pvpPlayerList.ToArray(), (Share.PVP_EXEC_STATE) pvPPlayerListResult.state, res2, res);

				} else {
					yield return Instance.StartCoroutine(ShareErrorDialog((int) res2, res, (int) ErrorDialog.ERROR_TYPE.TITLE, false, false, false, false, 0f, true));

					if (res2 == Share.SERVER_BATTLE_CODE.CANT_CONNECTION || res2 == Share.SERVER_BATTLE_CODE.TIME_OUT)
						continue;

					if (IsFatalError( (int) res2)) {
						// On a fatal code the search wait window is hidden if one exists, and the
						// coroutine ends without calling onFinished.
						if (Gui.SingletonBase<GUI_TownB_SearchWaitWindow>.Instance != null) {
							Gui.SingletonBase<GUI_TownB_SearchWaitWindow>.Instance.Hide();
						}
						yield break;
					}
				}

			} else {

				SELDANOR.PvPPlayerList pvPPlayerListResult = SELDANOR.Battle.getPvpPlayerListResult();
				pvpBonusTotalNum = pvPPlayerListResult.bonusTotalNum;

				x = pvPPlayerListResult.wait_sec;
				for (int i = 0; i < pvPPlayerListResult.playerListNum; i++) {
					// cpuUseFlag becomes true for any positive value, but questClearFlag only when
					// it is exactly 1.
					Share.PvpPlayer player = new Share.PvpPlayer(pvPPlayerListResult.playerList(i).userId, pvPPlayerListResult.playerList(i).level, pvPPlayerListResult .playerList(i).rank, pvPPlayerListResult.playerList(i).cardBase, pvPPlayerListResult.playerList(i).cardSP1, pvPPlayerListResult.playerList(i).cardSP2, pvPPlayerListResult.playerList(i).userName, pvPPlayerListResult.playerList(i).cpuUseFlag > 0, pvPPlayerListResult.playerList(i).questClearFlag == 1);
					TelretiaOnlineProc.pvpPlayerList.Add(player);
				}

				Share.SharePlayerData data = SharePlayerDB.Instance.GetPlayerData();
				// The cup key is read before SetVsMedal so a change can be detected. If the update
				// clears it while time remains, the end time is fixed as now plus the remaining
				// time. For example, 10 minutes left gives now + 10 minutes.
				bool bCrowdBeforeCupKey = data.CrowdCupKey;
				data.SetVsMedal(pvPPlayerListResult.vsMedalTotalNum );

				if (bCrowdBeforeCupKey && !data.CrowdCupKey && data.CupRemainingTime > System.TimeSpan.Zero) {
					data.CupRemainingTimeEndOfNowTime = Share.ShareTime.Now + data.CupRemainingTime;
				}

				// The exec state comes from the server only on success; otherwise the RANKING
				// default set at the top of the attempt is reported.
				state = (Share.PVP_EXEC_STATE) pvPPlayerListResult.state;
			}

			break;
		}

		onFinished(x, TelretiaOnlineProc.pvpPlayerList.ToArray(), state, res2, res);
	}

}
