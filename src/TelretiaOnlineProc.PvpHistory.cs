/*
 * Fetches the player's PvP battle history from the server inside a Unity coroutine and turns it
 * into two arrays of PvpHistoryData, one for attack records and one for defense records.
 * GetPvpHistory waits on the shared isConnecting flag, sends the request through SELDANOR.Battle
 * and polls until it finishes. On failure it shows an error dialog and retries while the error
 * code is 2 or 4. On success, both the offense and the defense lists go through the same mapping:
 * result codes become enums, plan use types become three flags, five own troop slots are filled,
 * and each wave gives enemy troops or a guardian, attack ratios and earned resources.
 */
using Ionic.Zlib;
using Share;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	/// <summary>
	/// Runs only as a coroutine, so it must be started through StartCoroutine; its work spans many
	/// frames. onFinished gets the defense array first, then the attack array, then the status
	/// code. It is never called when a fatal error ends the coroutine early.
	/// </summary>
	public static IEnumerator GetPvpHistory(Action<PvpHistoryData[], PvpHistoryData[], SERVER_CODE> onFinished)
	{
		// Both lists start empty and are filled only on success, so a non-fatal error that reaches
		// onFinished passes two empty arrays.
		List<PvpHistoryData> _atk_pvp_hist_list = new List<PvpHistoryData>();
		List<PvpHistoryData> _def_pvp_hist_list = new List<PvpHistoryData>();
		SERVER_CODE sr_code;
		// Holds the numeric code that the retry condition and IsFatalError read; it stays 0 when
		// the request succeeds.
		int err_code = 0;
		bool is_error;
		// The loop repeats only while the attempt failed and err_code is 2 or 4; any other failure
		// or a success leaves it after one pass.
		do
		{
			// Reset at the start of every attempt, so a success after a retried failure reports OK
			// and not the earlier error.
			sr_code = SERVER_CODE.OK;
			// isConnecting acts as a shared busy flag, so only one request runs on RS.Battle at a time. It
			// has to be set right after the wait and cleared once isDone reports true; otherwise
			// another coroutine could start its own request between these steps.
			while (isConnecting)
			{
				yield return null;
			}
			isConnecting = true;
			SELDANOR.Battle.getPvpHist(SingletonMonoBehaviour<TelretiaOnlineProc>.instance);
			while (!SELDANOR.Battle.isDone())
			{
				yield return null;
			}
			isConnecting = false;
			// An attempt counts as failed if either the shared server check or the battle
			// request's own error flag reports a problem.
			is_error = IsServerError() || SELDANOR.Battle.isError();
			if (is_error)
			{
				// For a server result error, the raw server code goes into err_code, which drives
				// retry and fatality, while the caller sees only PROC_ERROR. For example, a server
				// code of 4 is retried, and the callback would still get PROC_ERROR if it later
				// stopped.
				if (IsServerResultError(out sr_code))
				{
					err_code = (int)sr_code;
					sr_code = SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError())
				{
					// Web errors are mapped to 2, one of the retried codes, so connection failures
					// repeat the request until it succeeds or fails in some other way.
					sr_code = SERVER_CODE.CANT_CONNECTION;
					err_code = 2;
				}
				else
				{
					// Otherwise the request's own error code is used both as the reported
					// SERVER_CODE and as the numeric err_code.
					sr_code = (SERVER_CODE)SELDANOR.Battle.getErrorCode();
					err_code = SELDANOR.Battle.getErrorCode();
				}
				// The dialog coroutine is awaited before the loop condition is checked, so any
				// retry starts only after the dialog finishes.
				yield return SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(ShareErrorDialog(err_code, sr_code));
			}
		}
		while (is_error && (err_code == 2 || err_code == 4));
		// A fatal error ends the coroutine here without calling onFinished. A non-fatal error
		// skips parsing and still reports the empty lists with its sr_code.
		if (is_error)
		{
			if (IsFatalError(err_code))
			{
				yield break;
			}
		}
		else
		{
			// The parsed result is read only after isDone and no error, because it comes from the
			// request that just completed.
			SELDANOR.PvPHistory pdh = SELDANOR.Battle.getPvpHistResult();
			// 攻撃ログ
			for (int i = 0; i < pdh.offenseHistListCnt; i++) {
				int cntU = 0;
				var pho = pdh.offenseHistList(i);
				// Unknown result codes (outside 1 to 6) leave these starting values, so an
				// unexpected code shows as SOLID_VICTORY and IMPREGNABLE.
				PVP_ATTACK_RESULT result = PVP_ATTACK_RESULT.SOLID_VICTORY;
				PVP_DEFENSE_RESULT result_def_for_offense = PVP_DEFENSE_RESULT.IMPREGNABLE;
				switch(pho.attackResult) {
					case 1:
						result = PVP_ATTACK_RESULT.SOLID_VICTORY;
						break;
					case 2:
						result = PVP_ATTACK_RESULT.RUNAWAY_VICTORY;
						break;
					case 3:
						result = PVP_ATTACK_RESULT.WINNING;
						break;
					case 4:
						result = PVP_ATTACK_RESULT.LOSING;
						break;
					case 5:
						result = PVP_ATTACK_RESULT.BEATING;
						break;
					case 6:
						result = PVP_ATTACK_RESULT.DRUBBING;
						break;
					default:
						break;
				}
				// Attack records also carry the opponent-side defense result, which is passed to
				// the record next to the attack result.
				switch(pho.defenseResult) {
					case 1:
						result_def_for_offense = PVP_DEFENSE_RESULT.IMPREGNABLE;
						break;
					case 2:
						result_def_for_offense = PVP_DEFENSE_RESULT.DEFENDER;
						break;
					case 3:
						result_def_for_offense = PVP_DEFENSE_RESULT.BARELY;
						break;
					case 4:
						result_def_for_offense = PVP_DEFENSE_RESULT.ONE_STEP;
						break;
					case 5:
						result_def_for_offense = PVP_DEFENSE_RESULT.SOME_MORE;
						break;
					case 6:
						result_def_for_offense = PVP_DEFENSE_RESULT.BAD_BETTER;
						break;
					default:
						break;
				}
				// Each flag is switched on by any matching plan entry and never switched off, so
				// order does not matter. For example, use types [2, 4] set army and coef but not
				// defense, and a single 1 sets all three.
				bool _is_interference_army = false, _is_interference_defense = false, _is_interference_coef = false;
				for (int j = 0; j < pho.usePlanListCnt; j++) {
					switch(pho.usePlanLis(j).useType) {
						case 0:
						default:
							break;
						case 1:
							_is_interference_army = true;
							_is_interference_defense = true;
							_is_interference_coef = true;
							break;
						case 2:
							_is_interference_army = true;
							break;
						case 3:
							_is_interference_defense = true;
							break;
						case 4:
							_is_interference_coef = true;
							break;
					}
				}
				// Always five slots, one per lv1 to lv5 field group. A slot whose unit lookup
				// fails stays null.
				TroopsData[] _my_troop_list_data = new TroopsData[5];
				// The assignment inside the condition stores the lookup result even when it is
				// null. The history's attack, defense, HP and weapon values then overwrite the
				// looked-up ones only for found units.
				if((_my_troop_list_data[0] = SafeGetTroopsData(pho.lv1Ut)) != null) {
					_my_troop_list_data[0]._atk = pho.lv1Wt;
					_my_troop_list_data[0]._def = pho.lv1Wh;
					_my_troop_list_data[0]._hp = pho.lv1Ls;
					_my_troop_list_data[0].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(pho.lv1Wn);
				}
				if((_my_troop_list_data[1] = SafeGetTroopsData(pho.lv2Ut)) != null) {
					_my_troop_list_data[1]._atk = pho.lv2Wt;
					_my_troop_list_data[1]._def = pho.lv2Wh;
					_my_troop_list_data[1]._hp = pho.lv2Ls;
					_my_troop_list_data[1].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(pho.lv2Wn);
				}
				if((_my_troop_list_data[2] = SafeGetTroopsData(pho.lv3Ut)) != null) {
					_my_troop_list_data[2]._atk = pho.lv3Wt;
					_my_troop_list_data[2]._def = pho.lv3Wh;
					_my_troop_list_data[2]._hp = pho.lv3Ls;
					_my_troop_list_data[2].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(pho.lv3Wn);
				}
				if((_my_troop_list_data[3] = SafeGetTroopsData(pho.lv4Ut)) != null) {
					_my_troop_list_data[3]._atk = pho.lv4Wt;
					_my_troop_list_data[3]._def = pho.lv4Wh;
					_my_troop_list_data[3]._hp = pho.lv4Ls;
					_my_troop_list_data[3].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(pho.lv4Wn);
				}
				if((_my_troop_list_data[4] = SafeGetTroopsData(pho.lv5Ut)) != null) {
					_my_troop_list_data[4]._atk = pho.lv5Wt;
					_my_troop_list_data[4]._def = pho.lv5Wh;
					_my_troop_list_data[4]._hp = pho.lv5Ls;
					_my_troop_list_data[4].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(pho.lv5Wn);
				}
				// One DefenseData is built per wave, in server order.
				List<PvpHistoryData.DefenseData> _def_data_list = new List<PvpHistoryData.DefenseData>();
				for (int j = 0; j < pho.waveListCnt; j++) {
					SELDANOR.PvPWaveListItem wave = pho.waveList(j);
					// Counts waves whose enmGrn flag is 1; the total is passed into the record.
					if(wave.enmGrn == 1) {
						cntU += 1;
					}
					TroopsData[] _enm_troop_list_data = null;
					GuardianData _enm_guardian_data = null;
					// For a guardian wave the guardian comes from record-level fields (grdId,
					// batHp, batMax, batRatio and the skill list), so every guardian wave in one
					// record gets the same guardian values. Exactly one of guardian or troop array
					// is non-null for each wave.
					if(wave.guard == 1) {
						// The skill level array matches the record's skill list length and is
						// empty when that count is 0.
						int[] skill_lv_list = new int[pho.guardianSkillListCnt];
						for (int k = 0; k < pho.guardianSkillListCnt; k++) {
							skill_lv_list[k] = pho.guardianSkillList(k).skillLv;
						}
						_enm_guardian_data = GameDataHolder.Instance.MakeGuardianData(0, pho.grdId, pho.batHp, pho.batMax, (float)pho.batRatio, skill_lv_list);
					} else {
						// Non-guardian waves use the same five-slot pattern as the player's own
						// troops, with the per-wave enm1 to enm5 fields.
						_enm_troop_list_data = new TroopsData[5];
						if((_enm_troop_list_data[0] = SafeGetTroopsData(wave.enm1Unit)) != null) {
							_enm_troop_list_data[0]._atk = wave.enm1Atk;
							_enm_troop_list_data[0]._def = wave.enm1Def;
							_enm_troop_list_data[0]._hp = wave.enm1Hp;
							_enm_troop_list_data[0].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(wave.enm1Wn);
						}
						if((_enm_troop_list_data[1] = SafeGetTroopsData(wave.enm2Unit)) != null) {
							_enm_troop_list_data[1]._atk = wave.enm2Atk;
							_enm_troop_list_data[1]._def = wave.enm2Def;
							_enm_troop_list_data[1]._hp = wave.enm2Hp;
							_enm_troop_list_data[1].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(wave.enm2Wn);
						}
						if((_enm_troop_list_data[2] = SafeGetTroopsData(wave.enm3Unit)) != null) {
							_enm_troop_list_data[2]._atk = wave.enm3Atk;
							_enm_troop_list_data[2]._def = wave.enm3Def;
							_enm_troop_list_data[2]._hp = wave.enm3Hp;
							_enm_troop_list_data[2].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(wave.enm3Wn);
						}
						if((_enm_troop_list_data[3] = SafeGetTroopsData(wave.enm4Unit)) != null) {
							_enm_troop_list_data[3]._atk = wave.enm4Atk;
							_enm_troop_list_data[3]._def = wave.enm4Def;
							_enm_troop_list_data[3]._hp = wave.enm4Hp;
							_enm_troop_list_data[3].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(wave.enm4Wn);
						}
						if((_enm_troop_list_data[4] = SafeGetTroopsData(wave.enm5Unit)) != null) {
							_enm_troop_list_data[4]._atk = wave.enm5Atk;
							_enm_troop_list_data[4]._def = wave.enm5Def;
							_enm_troop_list_data[4]._hp = wave.enm5Hp;
							_enm_troop_list_data[4].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(wave.enm5Wn);
						}
					}
					// Seven slots indexed by unitType minus 1, so unitType is expected to be 1 to
					// 7. Types absent from the list keep a ratio of 0.
					float[] _unit_attack_rate_list = new float[7];
					for (int k = 0; k < wave.unitAttackRatioListCnt; k++) {
						// The server value is a percentage turned into a fraction: an attackRatio
						// of 150 for unitType 3 stores 1.5f at index 2. If a unitType appears
						// twice, the later entry wins.
						_unit_attack_rate_list[wave.unitAttackRatioList(k).unitType - 1] = wave.unitAttackRatioList(k).attackRatio / 100f;
					}
					PvpHistoryData.AttackRate _attack_rate = new PvpHistoryData.AttackRate(_unit_attack_rate_list[0], _unit_attack_rate_list[1], _unit_attack_rate_list[2], _unit_attack_rate_list[3], _unit_attack_rate_list[4], _unit_attack_rate_list[5], _unit_attack_rate_list[6]);
					// Slot order is fixed as ePlate, eBoltt, eCoin, eRdaLp, eRdaMp, and whatever
					// reads this array depends on that order.
					int[] _earned_resource_list = new int[5];
					for (int k = 0; k < 5; k++) {
						_earned_resource_list[k] = 0;
					}
					_earned_resource_list[0] = wave.ePlate;
					_earned_resource_list[1] = wave.eBoltt;
					_earned_resource_list[2] = wave.eCoin;
					_earned_resource_list[3] = wave.eRdaLp;
					_earned_resource_list[4] = wave.eRdaMp;
					PvpHistoryData.DefenseData _def_data = new PvpHistoryData.DefenseData(_enm_troop_list_data, _enm_guardian_data, wave.batHpMax, wave.batLoss, wave.yrSab, wave.mySab, _attack_rate, wave.prsExpPer, _earned_resource_list);
					_def_data_list.Add(_def_data);
				}
				// The record takes the defense result before the attack result. The last
				// HP-related argument is 100 minus batHPper, so a batHPper of 35 is passed as 65.
				// occTime is converted from Unix time before storage.
				PvpHistoryData _pvp_history_info = new PvpHistoryData(PVP_TYPE.ATTACK, pho.yourGrn == 1 && true, pho.myGrn == 1 && true, pho.yrSab, result_def_for_offense, result, pho.uPType, UnixTimeToSystemDate(pho.occTime), pho.oppName, pho.oppLead, pho.oppExp, pho.oppCmt, _is_interference_army, _is_interference_defense, _is_interference_coef, pho.oppId, pho.prsId, 100 - pho.batHPper, _my_troop_list_data, cntU, _def_data_list.ToArray());
				_atk_pvp_hist_list.Add(_pvp_history_info);
			}
			// 防御ログ
			for (int i = 0; i < pdh.defenseHistListCnt; i++) {
				// Plays the same role as cntU in the attack loop: it counts waves whose enmGrn is
				// 1.
				int win = 0;
				var pdf = pdh.defenseHistList(i);
				// Defense records map the same codes with the same defaults, but here the defense
				// result is the primary one.
				PVP_DEFENSE_RESULT result = PVP_DEFENSE_RESULT.IMPREGNABLE;
				PVP_ATTACK_RESULT result_atk_for_def = PVP_ATTACK_RESULT.SOLID_VICTORY;
				switch(pdf.defenseResult) {
					case 1:
						result = PVP_DEFENSE_RESULT.IMPREGNABLE;
						break;
					case 2:
						result = PVP_DEFENSE_RESULT.DEFENDER;
						break;
					case 3:
						result = PVP_DEFENSE_RESULT.BARELY;
						break;
					case 4:
						result = PVP_DEFENSE_RESULT.ONE_STEP;
						break;
					case 5:
						result = PVP_DEFENSE_RESULT.SOME_MORE;
						break;
					case 6:
						result = PVP_DEFENSE_RESULT.BAD_BETTER;
						break;
					default:
						break;
				}
				switch(pdf.attackResult) {
					case 1:
						result_atk_for_def = PVP_ATTACK_RESULT.SOLID_VICTORY;
						break;
					case 2:
						result_atk_for_def = PVP_ATTACK_RESULT.RUNAWAY_VICTORY;
						break;
					case 3:
						result_atk_for_def = PVP_ATTACK_RESULT.WINNING;
						break;
					case 4:
						result_atk_for_def = PVP_ATTACK_RESULT.LOSING;
						break;
					case 5:
						result_atk_for_def = PVP_ATTACK_RESULT.BEATING;
						break;
					case 6:
						result_atk_for_def = PVP_ATTACK_RESULT.DRUBBING;
						break;
					default:
						break;
				}
				// Plan flags are derived the same way as for attack records.
				bool _is_interference_army = false, _is_interference_defense = false, _is_interference_coef = false;
				for (int j = 0; j < pdf.usePlanListCnt; j++) {
					switch(pdf.usePlanLis(j).useType) {
						case 0:
						default:
							break;
						case 1:
							_is_interference_army = true;
							_is_interference_defense = true;
							_is_interference_coef = true;
							break;
						case 2:
							_is_interference_army = true;
							break;
						case 3:
							_is_interference_defense = true;
							break;
						case 4:
							_is_interference_coef = true;
							break;
					}
				}
				TroopsData[] _my_troop_list_data = new TroopsData[5];
				if((_my_troop_list_data[0] = SafeGetTroopsData(pdf.lv1Ut)) != null) {
					_my_troop_list_data[0]._atk = pdf.lv1Wt;
					_my_troop_list_data[0]._def = pdf.lv1Wh;
					_my_troop_list_data[0]._hp = pdf.lv1Ls;
					_my_troop_list_data[0].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(pdf.lv1Wn);
				}
				if((_my_troop_list_data[1] = SafeGetTroopsData(pdf.lv2Ut)) != null) {
					_my_troop_list_data[1]._atk = pdf.lv2Wt;
					_my_troop_list_data[1]._def = pdf.lv2Wh;
					_my_troop_list_data[1]._hp = pdf.lv2Ls;
					_my_troop_list_data[1].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(pdf.lv2Wn);
				}
				if((_my_troop_list_data[2] = SafeGetTroopsData(pdf.lv3Ut)) != null) {
					_my_troop_list_data[2]._atk = pdf.lv3Wt;
					_my_troop_list_data[2]._def = pdf.lv3Wh;
					_my_troop_list_data[2]._hp = pdf.lv3Ls;
					_my_troop_list_data[2].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(pdf.lv3Wn);
				}
				if((_my_troop_list_data[3] = SafeGetTroopsData(pdf.lv4Ut)) != null) {
					_my_troop_list_data[3]._atk = pdf.lv4Wt;
					_my_troop_list_data[3]._def = pdf.lv4Wh;
					_my_troop_list_data[3]._hp = pdf.lv4Ls;
					_my_troop_list_data[3].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(pdf.lv4Wn);
				}
				if((_my_troop_list_data[4] = SafeGetTroopsData(pdf.lv5Ut)) != null) {
					_my_troop_list_data[4]._atk = pdf.lv5Wt;
					_my_troop_list_data[4]._def = pdf.lv5Wh;
					_my_troop_list_data[4]._hp = pdf.lv5Ls;
					_my_troop_list_data[4].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(pdf.lv5Wn);
				}
				List<PvpHistoryData.DefenseData> _def_data_list = new List<PvpHistoryData.DefenseData>();
				for (int j = 0; j < pdf.waveListCnt; j++) {
					SELDANOR.PvPWaveListItem wave = pdf.waveList(j);
					if(wave.enmGrn == 1) {
						win += 1;
					}
					TroopsData[] _enm_troop_list_data = null;
					GuardianData _enm_guardian_data = null;
					// As in the attack loop, guardian values come from the record, not the wave,
					// so every guardian wave in a record is identical.
					if(wave.guard == 1) {
						int[] skill_lv_list = new int[pdf.guardianSkillListCnt];
						for (int k = 0; k < pdf.guardianSkillListCnt; k++) {
							skill_lv_list[k] = pdf.guardianSkillList(k).skillLv;
						}
						_enm_guardian_data = GameDataHolder.Instance.MakeGuardianData(0, pdf.grdId, pdf.batHp, pdf.batMax, (float)pdf.batRatio, skill_lv_list);
					} else {
						_enm_troop_list_data = new TroopsData[5];
						if((_enm_troop_list_data[0] = SafeGetTroopsData(wave.enm1Unit)) != null) {
							_enm_troop_list_data[0]._atk = wave.enm1Atk;
							_enm_troop_list_data[0]._def = wave.enm1Def;
							_enm_troop_list_data[0]._hp = wave.enm1Hp;
							_enm_troop_list_data[0].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(wave.enm1Wn);
						}
						if((_enm_troop_list_data[1] = SafeGetTroopsData(wave.enm2Unit)) != null) {
							_enm_troop_list_data[1]._atk = wave.enm2Atk;
							_enm_troop_list_data[1]._def = wave.enm2Def;
							_enm_troop_list_data[1]._hp = wave.enm2Hp;
							_enm_troop_list_data[1].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(wave.enm2Wn);
						}
						if((_enm_troop_list_data[2] = SafeGetTroopsData(wave.enm3Unit)) != null) {
							_enm_troop_list_data[2]._atk = wave.enm3Atk;
							_enm_troop_list_data[2]._def = wave.enm3Def;
							_enm_troop_list_data[2]._hp = wave.enm3Hp;
							_enm_troop_list_data[2].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(wave.enm3Wn);
						}
						if((_enm_troop_list_data[3] = SafeGetTroopsData(wave.enm4Unit)) != null) {
							_enm_troop_list_data[3]._atk = wave.enm4Atk;
							_enm_troop_list_data[3]._def = wave.enm4Def;
							_enm_troop_list_data[3]._hp = wave.enm4Hp;
							_enm_troop_list_data[3].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(wave.enm4Wn);
						}
						if((_enm_troop_list_data[4] = SafeGetTroopsData(wave.enm5Unit)) != null) {
							_enm_troop_list_data[4]._atk = wave.enm5Atk;
							_enm_troop_list_data[4]._def = wave.enm5Def;
							_enm_troop_list_data[4]._hp = wave.enm5Hp;
							_enm_troop_list_data[4].weaponData = ShareItemDB.instance.GetWeaponParamInfoByNo(wave.enm5Wn);
						}
					}
					float[] _unit_attack_rate_list = new float[7];
					for (int k = 0; k < wave.unitAttackRatioListCnt; k++) {
						// Same percentage-to-fraction mapping and 1-to-7 unitType range as for
						// attack waves.
						_unit_attack_rate_list[wave.unitAttackRatioList(k).unitType - 1] = wave.unitAttackRatioList(k).attackRatio / 100f;
					}
					PvpHistoryData.AttackRate _attack_rate = new PvpHistoryData.AttackRate(_unit_attack_rate_list[0], _unit_attack_rate_list[1], _unit_attack_rate_list[2], _unit_attack_rate_list[3], _unit_attack_rate_list[4], _unit_attack_rate_list[5], _unit_attack_rate_list[6]);
					int[] _earned_resource_list = new int[5];
					for (int k = 0; k < 5; k++) {
						_earned_resource_list[k] = 0;
					}
					_earned_resource_list[0] = wave.ePlate;
					_earned_resource_list[1] = wave.eBoltt;
					_earned_resource_list[2] = wave.eCoin;
					_earned_resource_list[3] = wave.eRdaLp;
					_earned_resource_list[4] = wave.eRdaMp;
					PvpHistoryData.DefenseData _def_data = new PvpHistoryData.DefenseData(_enm_troop_list_data, _enm_guardian_data, wave.batHpMax, wave.batLoss, wave.yrSab, wave.mySab, _attack_rate, wave.prsExpPer, _earned_resource_list);
					_def_data_list.Add(_def_data);
				}
				// The defense result is passed first here because it is the primary result, which
				// keeps the constructor's defense-then-attack argument order the same as for
				// attack records.
				PvpHistoryData _pvp_history_info = new PvpHistoryData(PVP_TYPE.DEFENSE, pdf.yourGrn == 1 && true, pdf.myGrn == 1 && true, pdf.yrSab, result, result_atk_for_def, pdf.uPType, UnixTimeToSystemDate(pdf.occTime), pdf.oppName, pdf.oppLead, pdf.oppExp, pdf.oppCmt, _is_interference_army, _is_interference_defense, _is_interference_coef, pdf.oppId, pdf.prsId, 100 - pdf.batHPper, _my_troop_list_data, win, _def_data_list.ToArray());
				_def_pvp_hist_list.Add(_pvp_history_info);
			}
		}
		// Defense records go first and attack records second; swapping them would put each list in
		// the other's slot in the caller.
		onFinished(_def_pvp_hist_list.ToArray(), _atk_pvp_hist_list.ToArray(), sr_code);
	}
}
