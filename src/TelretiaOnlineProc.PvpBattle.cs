/*
 * Runs the PvP server calls as coroutines: starting a match, ending it with play data, retiring
 * without wave data, cancelling, and toggling a guardian's protect flag. Each call builds its
 * request, waits on the shared isConnecting flag, issues one procedure on Battle or Protect and
 * polls isDone once per frame. On failure it maps the error to a SERVER_BATTLE_CODE and
 * SERVER_CODE pair and shows ShareErrorDialog. For CANT_CONNECTION or RETRY it repeats the whole
 * call, and on a fatal code it stops without calling back. The start call stores pvpMatchingData
 * and returns a VersusDefenseTeamData, whose eventNo and battleId the end and retire calls read.
 */
using SELDANOR;
using Share;
using PvPEndParam = SwipeBattle.PvPEndParam; using PvpEndResult = SwipeBattle.PvpEndResult;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 独自プロシージャ.
/// スクリプト側だけで何かやる場合.
/// </summary>
public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	/// <summary>
	/// PvPバトル終了(プレイデータ送信あり).
	/// </summary>
	public static IEnumerator _EndPvpBattle(PvPEndParam param, VersusDefenseTeamData defenseTeam, Action<PvpEndResult, SERVER_BATTLE_CODE, SERVER_CODE> callback)
	{
		// Stays null unless the server call succeeds, so the callback receives null after a
		// non-fatal error.
		PvpEndResult endResult = null;
		GameDataHolder.Instance.ClearServerDropList();

		// One request item is built per client wave, in the order of param.waveDatas.
		List<PvPWavePlayDataListItem> waveList = new List<PvPWavePlayDataListItem>();
		for (int i = 0; i < param.waveDatas.Length; i++)
		{
			var wave = param.waveDatas[i];

			List<PvPTroopsConsumePopulationListItem> populationList = new List<PvPTroopsConsumePopulationListItem>();
			// Consumed population is sent only for waves with a nonzero result; a wave whose
			// result is 0 gets an empty list.
			if (wave.waveResult != 0)
			{
				for (int j = 0; j < wave.consumePopulations.Length; j++)
				{
					var population = wave.consumePopulations[j];
					// Slots with troopsUid 0 are skipped, and the rest are converted to server
					// indices with GetuIdx.
					if (population.troopsUid != 0)
					{
						populationList.Add(new PvPTroopsConsumePopulationListItem(GetuIdx(population.troopsUid, uIdxType.TROOPS), population.population, population.count, population.time));
					}
				}
			}

			List<PvPGuardianSkillListItem> skillList = new List<PvPGuardianSkillListItem>();
			for (int j = 0; j < wave.guardianSkills.Count; j++)
			{
				skillList.Add(new PvPGuardianSkillListItem(wave.guardianSkills[j].skillId));
			}

			// Exactly five troop slots are read, so troopsResults must hold at least five entries
			// or the indexing throws.
			var results = wave.troopsResults;
			// A waveResult of 0 is sent as 2; any other value is sent unchanged, e.g. 1 stays 1.
			waveList.Add(new PvPWavePlayDataListItem(
				wave.waveNo, wave.startHp, wave.endHp, wave.playTime,
				results[0].killCount, results[0].damage, results[0].receiveDamage, results[0].deadCount, results[0].skillCount,
				results[1].killCount, results[1].damage, results[1].receiveDamage, results[1].deadCount, results[1].skillCount,
				results[2].killCount, results[2].damage, results[2].receiveDamage, results[2].deadCount, results[2].skillCount,
				results[3].killCount, results[3].damage, results[3].receiveDamage, results[3].deadCount, results[3].skillCount,
				results[4].killCount, results[4].damage, results[4].receiveDamage, results[4].deadCount, results[4].skillCount,
				wave.destroyCount, wave.totalDamage, wave.maxCombo, wave.gaugeRate, wave.useSkillCount, wave.enemyCount,
				(wave.waveResult == 0) ? 2 : wave.waveResult,
				wave.wallNo, populationList, skillList));
		}

		List<PvPTroopsListItem> troopsList = new List<PvPTroopsListItem>();
		for (int i = 0; i < param.troopsDatas.Length; i++)
		{
			var troops = param.troopsDatas[i];
			// Empty slots with troopsUid 0 are left out, so troopsList can be shorter than
			// troopsDatas.
			if (troops.troopsUid != 0)
			{
				troopsList.Add(new PvPTroopsListItem(GetuIdx(troops.troopsUid, uIdxType.TROOPS), troops.killCount, troops.damage, troops.receiveDamage, troops.deadCount, troops.skillCount));
			}
		}

		// The battle number sent is one above the holder's pvpBattleNo, e.g. 4 becomes 5; the
		// stored value is not changed here.
		EndPvPBattleParam endParam = new EndPvPBattleParam(defenseTeam.eventNo, defenseTeam.battleId, GameDataHolder.Instance.pvpBattleNo + 1, param.isWin, param.clearTime, param.totalDamage, param.totalKill, param.score, param.battleCount, waveList, troopsList);

		SERVER_BATTLE_CODE battleCode;
		SERVER_CODE serverCode;
		bool success;
		while (true)
		{
			// The codes and the success flag are reset on each pass so that a retry does not carry
			// over the previous attempt's error.
			battleCode = SERVER_BATTLE_CODE.OK;
			serverCode = SERVER_CODE.OK;
			success = false;

			// isConnecting serialises every server call in this class: wait until no other call is
			// running, claim it, and release it once the procedure reports done.
			while (isConnecting)
			{
				yield return null;
			}
			isConnecting = true;
			Battle.endPvpBattle(Instance, endParam);
			while (!Battle.isDone())
			{
				yield return null;
			}
			isConnecting = false;

			if (IsServerError() || Battle.isError())
			{
				// A server result error puts the server's code into battleCode and reports
				// PROC_ERROR as the server code.
				if (IsServerResultError(out serverCode))
				{
					battleCode = (SERVER_BATTLE_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError())
				{
					// Network failures set both codes to CANT_CONNECTION, which the retry check
					// below treats as repeatable.
					serverCode = SERVER_CODE.CANT_CONNECTION;
					battleCode = SERVER_BATTLE_CODE.CANT_CONNECTION;
				}
				else if (Battle.getErrorCode() == 170304)
				{
					// 既に終了済みのバトルは成功扱い.
					success = true;
				}
				else
				{
					// Any other failure reports the procedure's own error code as the battle code.
					serverCode = SERVER_CODE.PROC_ERROR;
					battleCode = (SERVER_BATTLE_CODE)Battle.getErrorCode();
				}

				// The dialog, the retry check and the fatal check apply only when the failure was
				// not turned into success.
				if (!success)
				{
					// The dialog coroutine runs to completion before the retry decision is made.
					yield return Instance.StartCoroutine(ShareErrorDialog((int)battleCode, serverCode, 2, false, false, false, false, 0f, false));
					if (battleCode == SERVER_BATTLE_CODE.CANT_CONNECTION || battleCode == SERVER_BATTLE_CODE.RETRY)
					{
						// A retry rebuilds nothing; the same endParam is sent again.
						continue;
					}
					if (IsFatalError((int)battleCode))
					{
						// On a fatal code the coroutine ends here and the callback is never
						// invoked.
						yield break;
					}
				}
			}
			else
			{
				success = true;
			}
			// Non-fatal errors that are not retried also reach this point and end the loop with
			// success still false.
			break;
		}

		if (success)
		{
			// Reached both for a clean reply and for the error code treated as success, so the
			// result is read in either case.
			PvPBattleResult result = Battle.getPvPBattleResult();
			endResult = new PvpEndResult(result.resultType, result.rankPoint, result.addRankPoint, result.rank, result.coin, result.addCoin, result.exp, result.addExp, result.gold, result.medal, result.addMedal, result.winCount, result.loseCount);
			// Server indices are mapped back to local reference indices with GetRefIndex, with
			// slot i following the server list order.
			for (int i = 0; i < result.troopsCount; i++)
			{
				endResult.SetTroops(i, GetRefIndex(result.troopsList(i).uIdx, uIdxType.TROOPS), result.troopsList(i).exp, result.troopsList(i).level, result.troopsList(i).isLevelUp);
			}
		}
		// Called once per completed call: with the result on success, or with null and the error
		// codes otherwise.
		callback(endResult, battleCode, serverCode);
	}

	/// <summary>
	/// PvPバトルリタイア(プレイデータ送信なし).
	/// </summary>
	public static IEnumerator _RetirePvpBattle(PvPEndParam param, VersusDefenseTeamData defenseTeam, Action<PvpEndResult, SERVER_BATTLE_CODE, SERVER_CODE> callback)
	{
		GameDataHolder.Instance.ClearServerDropList();

		// The wave list stays empty for a retire; only the per-troop totals are sent.
		List<PvPWavePlayDataListItem> waveList = new List<PvPWavePlayDataListItem>();
		List<PvPTroopsListItem> troopsList = new List<PvPTroopsListItem>();
		for (int i = 0; i < param.troopsDatas.Length; i++)
		{
			var troops = param.troopsDatas[i];
			if (troops.troopsUid != 0)
			{
				troopsList.Add(new PvPTroopsListItem(GetuIdx(troops.troopsUid, uIdxType.TROOPS), troops.killCount, troops.damage, troops.receiveDamage, troops.deadCount, troops.skillCount));
			}
		}

		// The request goes through the same Battle.endPvpBattle procedure as a normal end, only
		// without wave data.
		EndPvPBattleParam endParam = new EndPvPBattleParam(defenseTeam.eventNo, defenseTeam.battleId, GameDataHolder.Instance.pvpBattleNo + 1, param.isWin, param.clearTime, param.totalDamage, param.totalKill, param.score, param.battleCount, waveList, troopsList);

		SERVER_BATTLE_CODE battleCode;
		SERVER_CODE serverCode;
		while (true)
		{
			battleCode = SERVER_BATTLE_CODE.OK;
			serverCode = SERVER_CODE.OK;

			while (isConnecting)
			{
				yield return null;
			}
			isConnecting = true;
			Battle.endPvpBattle(Instance, endParam);
			while (!Battle.isDone())
			{
				yield return null;
			}
			isConnecting = false;

			// Unlike the end call, no error code is treated as success here.
			if (IsServerError() || Battle.isError())
			{
				if (IsServerResultError(out serverCode))
				{
					battleCode = (SERVER_BATTLE_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError())
				{
					serverCode = SERVER_CODE.CANT_CONNECTION;
					battleCode = SERVER_BATTLE_CODE.CANT_CONNECTION;
				}
				else
				{
					serverCode = SERVER_CODE.PROC_ERROR;
					battleCode = (SERVER_BATTLE_CODE)Battle.getErrorCode();
				}

				yield return Instance.StartCoroutine(ShareErrorDialog((int)battleCode, serverCode, 2, false, false, false, false, 0f, false));
				if (battleCode == SERVER_BATTLE_CODE.CANT_CONNECTION || battleCode == SERVER_BATTLE_CODE.RETRY)
				{
					continue;
				}
				if (IsFatalError((int)battleCode))
				{
					yield break;
				}
			}
			else
			{
				// The reply is read but not kept, because the retire callback does not carry a
				// result.
				Battle.getPvPBattleResult();
			}
			break;
		}
		// The result argument is null on every path that reaches this line; after a non-fatal
		// error the codes describe the failure.
		callback(null, battleCode, serverCode);
	}

	/// <summary>
	/// PvPバトルキャンセル.
	/// </summary>
	public static IEnumerator _CancelPvpBattle(Action<SERVER_BATTLE_CODE, SERVER_CODE> callback)
	{
		SERVER_BATTLE_CODE battleCode;
		SERVER_CODE serverCode;
		while (true)
		{
			battleCode = SERVER_BATTLE_CODE.OK;
			serverCode = SERVER_CODE.OK;

			while (isConnecting)
			{
				yield return null;
			}
			isConnecting = true;
			// Cancel passes only Instance and sends no battle data.
			Battle.cancelPvpBattle(Instance);
			while (!Battle.isDone())
			{
				yield return null;
			}
			isConnecting = false;

			if (IsServerError() || Battle.isError())
			{
				if (IsServerResultError(out serverCode))
				{
					battleCode = (SERVER_BATTLE_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError())
				{
					serverCode = SERVER_CODE.CANT_CONNECTION;
					battleCode = SERVER_BATTLE_CODE.CANT_CONNECTION;
				}
				else
				{
					serverCode = SERVER_CODE.PROC_ERROR;
					battleCode = (SERVER_BATTLE_CODE)Battle.getErrorCode();
				}

				yield return Instance.StartCoroutine(ShareErrorDialog((int)battleCode, serverCode, 2, false, false, false, false, 0f, false));
				if (battleCode == SERVER_BATTLE_CODE.CANT_CONNECTION || battleCode == SERVER_BATTLE_CODE.RETRY)
				{
					continue;
				}
				if (IsFatalError((int)battleCode))
				{
					yield break;
				}
			}
			// Success and non-fatal, non-retry errors both end here, and the caller tells them
			// apart by the codes.
			break;
		}
		callback(battleCode, serverCode);
	}

	/// <summary>
	/// PvPバトル開始.
	/// </summary>
	public static IEnumerator _StartPvpBattle(int targetUserId, Action<VersusDefenseTeamData, SERVER_BATTLE_CODE, SERVER_CODE> callback)
	{
		SERVER_CODE serverCode;
		SERVER_BATTLE_CODE battleCode;
		VersusDefenseTeamData defenseTeam;
		while (true)
		{
			serverCode = SERVER_CODE.OK;
			battleCode = SERVER_BATTLE_CODE.OK;
			// Reset on each attempt so that a failed retry returns no defense team.
			defenseTeam = null;

			while (isConnecting)
			{
				yield return null;
			}
			isConnecting = true;
			// pvp_event_no is sent here and also stored in the matching data built below.
			Battle.startPvpBattle(Instance, pvp_event_no, targetUserId);
			while (!Battle.isDone())
			{
				yield return null;
			}
			isConnecting = false;

			if (IsServerError() || Battle.isError())
			{
				if (IsServerResultError(out serverCode))
				{
					battleCode = (SERVER_BATTLE_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError())
				{
					serverCode = SERVER_CODE.CANT_CONNECTION;
					battleCode = SERVER_BATTLE_CODE.CANT_CONNECTION;
				}
				else
				{
					serverCode = SERVER_CODE.PROC_ERROR;
					battleCode = (SERVER_BATTLE_CODE)Battle.getErrorCode();
				}

				yield return Instance.StartCoroutine(ShareErrorDialog((int)battleCode, serverCode, 2, false, false, false, false, 0f, false));
				if (battleCode == SERVER_BATTLE_CODE.CANT_CONNECTION || battleCode == SERVER_BATTLE_CODE.RETRY)
				{
					continue;
				}
				if (IsFatalError((int)battleCode))
				{
					yield break;
				}
				// A non-fatal, non-retry error leaves the loop without building matching data, so
				// the callback receives null.
				break;
			}

			// Set when any wave has a guardian, and it decides whether a leader troop is filled in
			// below.
			bool hasGuardian = false;
			StartPvpBattleResult result = Battle.getStartPvpBattleResult();

			// 対戦相手の名前は一覧にあればそちらを優先.
			string opponentName = result.opponentName;
			for (int i = 0; i < pvp_opponent_list.Count; i++)
			{
				if (pvp_opponent_list[i].userId == targetUserId)
				{
					opponentName = pvp_opponent_list[i].name;
					break;
				}
			}

			// Everything below fills pvpMatchingData, which is replaced on each successful
			// start.
			pvpMatchingData = new PvpMatchingData(pvp_event_no, result.battleId, targetUserId, opponentName, result.opponentLevel, GetLastTime(UnixTimeToSystemDate(result.endTime)), result.rankPoint, result.rank, result.winPoint, result.losePoint, result.winCoin, result.loseCoin, result.bonusRate, result.guardianSkillCount, result.planProductCount);

			// Guardian skills, waves and plan products are each copied by index up to the counts
			// the server reports.
			for (int i = 0; i < result.guardianSkillCount; i++)
			{
				pvpMatchingData.SetGuardianSkillData(i, new PvpMatchingData.GuardianSkill(result.guardianSkillList(i).skillNo));
			}

			for (int i = 0; i < result.waveCount; i++)
			{
				PvPWaveListItem wave = result.waveList(i);
				// The five numbered wave fields are packed into arrays indexed 0 to 4 for
				// WallData.
				int[] troopsNos = new int[] { wave.troopsNo1, wave.troopsNo2, wave.troopsNo3, wave.troopsNo4, wave.troopsNo5 };
				int[] levels = new int[] { wave.troopsLvl1, wave.troopsLvl2, wave.troopsLvl3, wave.troopsLvl4, wave.troopsLvl5 };
				int[] skillLevels = new int[] { wave.spAttackLvl1, wave.spAttackLvl2, wave.spAttackLvl3, wave.spAttackLvl4, wave.spAttackLvl5 };
				int[] plusValues = new int[] { wave.troopsLimitBreakCnt1, wave.troopsLimitBreakCnt2, wave.troopsLimitBreakCnt3, wave.troopsLimitBreakCnt4, wave.troopsLimitBreakCnt5 };
				int[] weaponNos = new int[] { wave.weaponNo1, wave.weaponNo2, wave.weaponNo3, wave.weaponNo4, wave.weaponNo5 };
				pvpMatchingData.SetWallData(i, new PvpMatchingData.WallData(result.waveList(i).wallNo, troopsNos, levels, plusValues, skillLevels, weaponNos, wave.guardianNo));
				// A guardianNo of -1 marks a wave without a guardian; any other value sets
				// hasGuardian.
				if (wave.guardianNo != -1)
				{
					hasGuardian = true;
				}
			}

			for (int i = 0; i < result.planProductCount; i++)
			{
				// The product count is passed in its string form.
				pvpMatchingData.SetPlanProductData(i, new PvpMatchingData.PlanProduct(result.planProductList(i).productNo, result.planProductList(i).level, result.planProductList(i).count.ToString(), result.planProductList(i).time));
			}

			// ガーディアンがいない場合はリーダーを設定.
			if (!hasGuardian)
			{
				// When SafeGetTroopsData yields null, the leader stays null and the level, plus,
				// skill and weapon values are not applied.
				pvpMatchingData.leaderTroopsData = SafeGetTroopsData(result.leaderTroopsNo);
				if (pvpMatchingData.leaderTroopsData != null)
				{
					pvpMatchingData.leaderTroopsData.Level = result.leaderLevel;
					pvpMatchingData.leaderTroopsData.plusValue = result.leaderPlus;
					pvpMatchingData.leaderTroopsData.SkillLevel = result.leaderSkillLevel;
					// A weapon number of 0 or below leaves WeaponPara as SafeGetTroopsData
					// returned it.
					if (result.leaderWeaponNo > 0)
					{
						pvpMatchingData.leaderTroopsData.WeaponPara = ShareItemDB.Instance.GetWeaponParamInfoByNo(result.leaderWeaponNo);
					}
				}
			}
			else
			{
				pvpMatchingData.leaderTroopsData = null;
			}

			// Built from the freshly filled pvpMatchingData, so it reflects only this start's
			// reply.
			defenseTeam = pvpMatchingData.GetVersusDefenseTeamData();

			// The new-item flags for troops, materials, weapons, crystals and tickets are all
			// cleared once the match has started.
			ShareFlagDB.Instance.AllRemoveTroopsDataNewFlag();
			ShareFlagDB.Instance.AllRemoveEvolutionMaterialNewFlag();
			ShareFlagDB.Instance.AllRemoveWeaponMaterialNewFlag();
			ShareFlagDB.Instance.AllRemoveWeaponNewFlag();
			ShareFlagDB.Instance.AllRemoveCrystalNewFlag();
			ShareFlagDB.Instance.AllRemoveTicketNewFlag();
			break;
		}
		// Receives the defense team on success, and null when a non-fatal error ended the loop.
		callback(defenseTeam, battleCode, serverCode);
	}

	/// <summary>
	/// ガーディアンの保護切り替え.
	/// </summary>
	public static IEnumerator _ToggleProtect(int guardianUid, bool isProtect, Action<bool, SERVER_CODE> callback)
	{
		SERVER_CODE serverCode;
		SERVER_BATTLE_CODE battleCode;
		while (true)
		{
			serverCode = SERVER_CODE.OK;
			battleCode = SERVER_BATTLE_CODE.OK;

			while (isConnecting)
			{
				yield return null;
			}
			isConnecting = true;
			// The guardian uid is converted to its server index with GetuIdx before the toggle is
			// sent.
			Protect.toggle(Instance, 1, GetuIdx(guardianUid, uIdxType.GUARDIAN));
			while (!Protect.isDone())
			{
				yield return null;
			}
			isConnecting = false;

			if (IsServerError() || Protect.isError())
			{
				if (IsServerResultError(out serverCode))
				{
					battleCode = (SERVER_BATTLE_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError())
				{
					serverCode = SERVER_CODE.CANT_CONNECTION;
					battleCode = SERVER_BATTLE_CODE.CANT_CONNECTION;
				}
				else
				{
					serverCode = SERVER_CODE.PROC_ERROR;
					battleCode = (SERVER_BATTLE_CODE)Protect.getErrorCode();
				}

				yield return Instance.StartCoroutine(ShareErrorDialog((int)battleCode, serverCode, 2, false, false, false, false, -3000f, false));
				if (battleCode == SERVER_BATTLE_CODE.CANT_CONNECTION || battleCode == SERVER_BATTLE_CODE.RETRY)
				{
					continue;
				}
				if (IsFatalError((int)battleCode))
				{
					yield break;
				}
			}
			else
			{
				// The local lock flag is updated only after the server accepts the toggle, and
				// this step expects the guardian to be present in ShareDefenseDB.
				GuardianData guardian = ShareDefenseDB.Instance.GetGuardianDataByUid(guardianUid);
				guardian.Param.IsLock = isProtect;
			}
			break;
		}
		// The requested isProtect is passed back even after a non-fatal error, so callers must
		// check serverCode to know whether it took effect.
		callback(isProtect, serverCode);
	}
}
