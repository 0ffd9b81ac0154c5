/*
 * Runs the swipe battle's bookkeeping for units, combos, the sortie gauge and special (SP)
 * attacks. Units live in mUnitList, which GetUnitList filters and which AddUnit, DestroyUnit,
 * MoveOutsideUnit and DestroyOldWaveCheck change; in PvP the per-entry enemy-troop lists track
 * player-1 units alongside it. Each combo hit in AddCombo feeds UpdateSpecialAttackRecast, which
 * raises two shared recast counters (one for slot 5, one shared by every other slot) and enables a
 * gauge once its rate reaches 1. A skill click queues a UseSpecialAttack and pauses for the
 * cut-in; OnCompleteSkillCutIn then runs StartSpecialAttackEffect, which applies each effect
 * parameter through ExecSpecialAttackEffect and resets the caster's counter. Sortie gauge changes
 * are clamped by MaxSortie, an optional ratio cap and the remaining population.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// スワイプバトルでのゲーム関係を管理する
/// </summary>
public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>
	/// TLのOKボタンを押した時の挙動
	/// </summary>
	private void OnPushCantContinueOKButton() {
		mBattleUI.HideAlertWindow();
		ShowContinueWindow();
	}

	/// <summary>
	/// バトルをギブアップする
	/// </summary>
	private void BattleGiveup() {
		// Giving up only happens when StayProc exists and is not in development mode; otherwise
		// the call does nothing at all.
		if (StayProc && !StayProc.IsDevelopmentMode()) {
			CalcLostPopulation();
			GameDataHolder.Instance.IsAutoRestart = false;
			SetEnableTacticsPowerUp(false);
			// The state moves to WaitLoading and end parameter 2 is recorded before the coroutine
			// starts polling isSendServerReportFinish.
			GameSet(GameStat.WaitLoading);
			BattleEndSetEndParam(2);
			StartCoroutine(BattleGiveupCo());
		}
	}

	/// <summary>
	/// リロードまでの処理待ち
	/// </summary>
	/// <returns>待ち.</returns>
	private IEnumerator BattleGiveupCo() {
		// Polls once per frame until isSendServerReportFinish is true, then changes to the city
		// scene with a 0.3 argument; if the flag never turns true the scene never changes.
		while (!isSendServerReportFinish) {
			yield return null;
		}
		yield return StartCoroutine(ChangeSceneToCity(0.3f));
	}

	/// <summary>
	/// ゴッド取得.
	/// </summary>
	/// <returns>ゴッド</returns>
	public SwipeKing GetKing() {
		return m_King;
	}

	/// <summary>
	/// ボスを登録する
	/// </summary>
	private void InitBoss(SwipeBossBase obj, int rampartNo = 0) {
		// Only the first call that finds no current boss chooses one; later calls skip straight to
		// the rampart registration below.
		if (m_CurrentBoss == null) {
			SwipeCharBase boss = null;
			SwipeBossBase base_boss = null;
			if (obj) {
				base_boss = obj;
			} else {
				// With no object passed, the first SwipeBossBase found in the scene is used, which
				// can be null.
				base_boss = GameObject.FindObjectOfType(typeof(SwipeBossBase)) as SwipeBossBase;
			}

			mBossBase = base_boss;
			// An editor-only boss object is still stored in mBossBase but is not used as the
			// current boss.
			if (base_boss && !base_boss.isEditorOnly) {		//水晶ON && エディタモードじゃない時
				boss = base_boss;
				// The forbidden object is taken from the boss only outside big-boss mode, and only
				// when the boss has one.
				if (boss && !isBigBossMode) {
					GameObject obj2 = boss.ForbiddenObj;
					if (obj2) {
						mForbiddenObj = obj2;
					}
				}
			}

			// Fallback: the first non-null player-1 unit for which IsBoss is true; the as-cast
			// below yields null if that unit is not a SwipeBossBase.
			if (boss == null) {
				List<UnitBase> list = GetUnitList(delegate(UnitBase ItemBase) {
					return ((ItemBase.PlayerNumber == 1) && ItemBase.IsBoss());
				});
				foreach (SwipeCharBase charBase in list) {
					if (charBase) {
						boss = charBase;
						break;
					}
				}
			}
			m_CurrentBoss = boss as SwipeBossBase;
		}

		// A passed boss object with rampartNo above 0 is added to m_BossList on every call, even
		// when a current boss was already set; the default rampartNo 0 adds nothing.
		if ((obj != null) && (rampartNo > 0)) {
			obj.RampartNo = rampartNo;
			m_BossList.Add(obj);
		}
	}

	/// <summary>
	/// Player 1 gets the current boss, but only while its component is enabled unless isDeath is
	/// true; any other player number gets the king. Player 1 with no boss, or a disabled one, gets
	/// null.
	/// </summary>
	public SwipeCharBase GetBoss(int player, bool isDeath = false) {
		SwipeCharBase ret = null;
		if (player == 1) {
			if (m_CurrentBoss) {
				if(isDeath || m_CurrentBoss.enabled) {
					return m_CurrentBoss;
				}
			}
		} else {
			ret = GetKing();
		}

		return ret;
	}

	/// <summary>
	/// 生成されているユニットのリストを受け取る
	/// フィルターを指定すると条件に一致したユニットのリストを受け取る
	/// </summary>
	/// <param name="filter">フィルター.</param>
	/// <returns>ユニットのリスト.</returns>
	public List<UnitBase> GetUnitList(Predicate<UnitBase> filter = null) {
		// Without a filter the battle's own list is returned, so changes to it change mUnitList;
		// with a filter FindAll builds a new list.
		if (filter == null) {
			return mUnitList;
		}
		return mUnitList.FindAll(filter);
	}

	/// <summary>
	/// ユニットを追加する.
	/// </summary>
	/// <param name="unit">ユニット</param>
	public void AddUnit(UnitBase unit) {
		mUnitList.Add(unit);
	}

	/// <summary>
	/// ユニットを削除する
	/// </summary>
	/// <param name="unit">ユニット</param>
	public void DestroyUnit(UnitBase unit) {
		// Removes the HP gauge, the list entry and any enemy-troop entry before the GameObject is
		// destroyed.
		unit.DestroyHPGauge();
		mUnitList.Remove(unit);
		RemoveEnemyTroopsUnit(unit);
		Destroy(unit.gameObject);
	}

	public void MoveOutsideUnit(UnitBase unit, float TimeDestroy = 0f) {
		unit.DestroyHPGauge();
		mUnitList.Remove(unit);
		// The unit leaves the list at once and is parked 10000 units up, and its GameObject is
		// destroyed after TimeDestroy seconds by MoveOutsideUnitRepeals.
		unit.TransformComponent.position = new Vector3(0f, 10000f, 0f);
		DestroyEffectStruct effectStruct = default(DestroyEffectStruct);
		effectStruct.effect = unit.gameObject;
		effectStruct.timeDestroy = TimeDestroy;
		StartCoroutine("MoveOutsideUnitRepeals", effectStruct);
	}

	public void DestroyOldWaveCheck(int iWave) {
		// Picks trap-like units: mine, capture, confusion, mud trap, ambush and SP-down.
		List<UnitBase> unitList = GetUnitList(delegate(UnitBase unit) {
			return (((unit.IsMine() || unit.IsCapture()) || (unit.IsConfusion() || unit.IsMudTrap())) || (unit.IsAmbush() || unit.IsSPDown()));
		});
		// Because a filter was passed, unitList is a copy, so DestroyUnit removing entries from
		// mUnitList does not disturb this loop. Only units from waves before iWave are removed;
		// soldiers go through DestroyTeam, the rest through DestroyUnit.
		foreach (UnitBase unit in unitList) {
			if (unit.WaveNo < iWave) {
				if (unit.IsSoldier()) {
					DestroyTeam(unit, false);
				} else {
					DestroyUnit(unit);
				}
			}
		}
	}

	public void AddEnemyTroopsUnit(UnitBase unit) {
		// Adds only in PvP, only player-1 units, and each unit at most once per PlayerEntryIndex
		// bucket.
		if (IsPvP() && unit.PlayerNumber == 1 && !mEnemyTroops[unit.PlayerEntryIndex].Contains(unit)) {
			mEnemyTroops[unit.PlayerEntryIndex].Add(unit);
		}
	}

	public bool RemoveEnemyTroopsUnit(UnitBase unit) {
		// Removal is tried for every player-1 unit whether or not the battle is PvP; the result
		// says whether the unit was in its bucket.
		if (unit.PlayerNumber == 1) {
			return mEnemyTroops[unit.PlayerEntryIndex].Remove(unit);
		}
		return false;
	}

	private IEnumerator MoveOutsideUnitRepeals(DestroyEffectStruct effectStruct) {
		yield return new WaitForSeconds(effectStruct.timeDestroy);
		Destroy(effectStruct.effect);
	}

	/// <summary>
	/// エフェクトを指定時間後に消す
	/// </summary>
	/// <param name="obj">エフェクト.</param>
	/// <param name="timeDestory">指定時間.</param>
	public void DestroyEffectObject(GameObject obj, float timeDestory) {
		// Same delayed destroy as MoveOutsideUnit, but without touching the unit list or the
		// object's position.
		DestroyEffectStruct effect = new DestroyEffectStruct();
		effect.effect = obj;
		effect.timeDestroy = timeDestory;
		StartCoroutine("DestroyEffect", effect);
	}

	private IEnumerator DestroyEffect(DestroyEffectStruct data) {
		yield return new WaitForSeconds(data.timeDestroy);
		Destroy(data.effect);
	}

	/// <summary>
	/// バトル中経過時間を秒（小数付き）で受け取る
	/// </summary>
	/// <returns>経過時間.</returns>
	public double GetElapsedTime() {
		// TimeLimit and remainTime are treated as seconds and mPauseTime as milliseconds. Example:
		// TimeLimit 180, remainTime 120, mPauseTime 5000 gives (180000 - 120000 + 5000) / 1000 =
		// 65 seconds.
		return ((TimeLimit * 1000.0) - ((double)remainTime)*1000.0 + ((double)mPauseTime)) / 1000.0;
	}

	/// <summary>
	/// 制限時間の色を取得する
	/// </summary>
	/// <returns>色.</returns>
	/// <param name="leftTime">残り時間.</param>
	private Color GetTimeLimitColor(float leftTime) {
		// Red once the remaining time is at or below mTimeLimitAlert; this check wins over the
		// target-time colour.
		if (leftTime <= mTimeLimitAlert) {
			return Color.red;
		}

		// The target-time colour applies only outside raid, PvP and tutorial, and only when the
		// stage has a positive TargetTime.
		if (!IsRaid() && !IsPvP() && m_Tutorial == null && m_StageInformation.TargetTime > 0.0f) {
			//経過時間にポーズ中分を足して、クリア時間が設定時間より短かったら色を変える
			float pastTime = (float)(TimeLimit - leftTime) + (mPauseTime / 1000f);
			// Example: TimeLimit 180, leftTime 100, mPauseTime 2000 gives pastTime 82; with
			// TargetTime 90 the time turns light cyan, otherwise it stays white.
			if (pastTime <= m_StageInformation.TargetTime) {
				return new Color(0.46f, 0.99f, 0.99f);
			}
		}
		return Color.white;
	}

	/// <summary>
	/// コンボを追加する
	/// </summary>
	/// <param name="_attacker">攻撃したユニット</param>
	/// <param name="_timeAdd">タイム追加秒</param>
	/// <param name="damageTarget">ダメージを受けたユニット</param>
	public void AddCombo(UnitBase _attacker, float _timeAdd, bool _individual, UnitBase damageTarget) {
		// Combo gain per hit: a team target counts its soldiers, no target counts 1, and any other
		// target counts 0.
		int nTimeAddCombo = 0;	//コンボ追加時間算出用変数
		int nPreCombo = m_comboCount;
		if (damageTarget) {
			var _team = (damageTarget as SwipeTeam);
			if (_team) {
				nTimeAddCombo = _team.SoldierCount;
			}
		} else {
			//1ヒットブロックなど
			nTimeAddCombo = 1;
		}

		if (_attacker) {
			// The attacker's reduction rate scales the gain down and truncates it. Example: 7
			// soldiers at rate 0.3 gives (int)(7 * 0.7) = 4.
			float _rate = _attacker.GetComboReduction(damageTarget);
			if (_rate > 0.0f) {
				nTimeAddCombo = (int)(nTimeAddCombo * (1.0f - _rate));
			}
		}

		m_comboCount += nTimeAddCombo;			//コンボカウントアップ
		mTotalCombo += nTimeAddCombo;		//全コンボアップ
		// Every call, even one that adds 0, refreshes the combo timer to ComboTime.
		mComboTimer = ComboTime;					//コンボタイマー初期化

		// Fires only on the call where the combo crosses 300, not on every later hit.
		if (m_Tutorial != null && nPreCombo < 300 && 300 <= m_comboCount) {
			m_Tutorial.StartCheck_300Combo();
		}

		// The same gain goes to both the general counter and the slot-5 counter.
		UpdateSpecialAttackRecast(nTimeAddCombo, nTimeAddCombo);
	}

	/// <summary>
	/// SP攻撃のリキャスト数を更新する
	/// </summary>
	public void UpdateSpecialAttackRecast(int comboValue, int deathAttackMysteryValue) {
		// Skipped entirely while a tutorial marks SP attacks as invalid.
		if (m_Tutorial == null || m_Tutorial.IsInvalidSpecialAttack() == false) {
		/* ユーザー操作が絡むリキャストゲージなので一時共通化 */
			AddSpecialAttackRecastCount(0, comboValue);
			AddSpecialAttackRecastCount(5, deathAttackMysteryValue);
		
			// Walks every general slot; slots with an attack already in mUseSpecialAttackList, and
			// slots with no SP attack, are left untouched.
			for (int iGeneral = 0; iGeneral < mGeneralDataList.Count; iGeneral++) {
				if (mUseSpecialAttackList.Exists(delegate(UseSpecialAttack sp) { return sp.general == iGeneral; })) {
					continue;
				}
				GameData.SpecialAttackParameter sap = PlayerGeneralDataList[iGeneral].SpecialAttack;
				// consumeCount is the recast needed; each gauge rate is its shared counter divided
				// by it.
				int nRecastCount = sap == null ? 0 : sap.Info.consumeCount;
				if (sap == null) {
					continue;
				}
				bool bAddCount = true;
				// Slot 5 is judged by deathAttackMysteryValue, every other slot by comboValue; a
				// negative value takes the recompute-and-disable branch instead of the enable
				// branch.
				if (iGeneral != 5) {
					if (comboValue < 0) {
						bAddCount = false;
					}
				} else {
					if (deathAttackMysteryValue < 0) {
						bAddCount = false;
					}
				}
				if (bAddCount) {
					// Only a disabled gauge is recomputed; once the rate reaches 1 it is pinned to
					// 1, enabled, and the ready sound plays. Example: counter 45 with consumeCount
					// 60 gives 0.75; at 60 or more the gauge is enabled.
					if (mSpecialAttackGauge[iGeneral].enable == false) {
						mSpecialAttackGauge[iGeneral].rate = (float)GetSpecialAttackRecastCount(iGeneral) / (float)nRecastCount;
						if (mSpecialAttackGauge[iGeneral].rate >= 1.0f) {
							mSpecialAttackGauge[iGeneral].enable = true;
							mSpecialAttackGauge[iGeneral].rate = 1.0f;
							if (SoundEnable) {
								SoundPlayer.Instance.PlaySE("SE_108");
							}
							if (m_Tutorial != null) {
								m_Tutorial.StartCheck_SkillEnabled(iGeneral);
							}
						}
					}
				} else {
					// A negative value can lower the counter, so the rate is recomputed and the
					// gauge disabled when it has fallen below 1.
					mSpecialAttackGauge[iGeneral].rate = (float)GetSpecialAttackRecastCount(iGeneral) / (float)nRecastCount;
					if (mSpecialAttackGauge[iGeneral].rate < 1.0f) {
						mSpecialAttackGauge[iGeneral].enable = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// SP攻撃のリキャストを設定する
	/// </summary>
	private void SetSpecialAttackRecastCount(int _nUnitIndex, int _nSetCount) {
		// Slot 5 has its own counter; every other slot shares mGeneralRecastCount.
		if(_nUnitIndex == 5) {
			mBossRecastCount = _nSetCount;
		} else {
			mGeneralRecastCount = _nSetCount;
		}
	}

	/// <summary>
	/// SP攻撃のリキャストを加算する
	/// </summary>
	private void AddSpecialAttackRecastCount(int _nUnitIndex, int _nAddValue) {
		if(_nUnitIndex == 5) {
			// The slot-5 counter stays frozen while a slot-5 attack is queued; otherwise it is
			// clamped to 0..mBossRecastMax.
			if(!mUseSpecialAttackList.Exists((UseSpecialAttack sp) => { return sp.general == 5; })){
				mBossRecastCount = Mathf.Clamp(mBossRecastCount + _nAddValue, 0, mBossRecastMax);
			}
		} else {
			// The shared general counter stays frozen while any non-5 attack is queued; otherwise
			// it is clamped to 0..mGeneralRecastMax.
			if(!mUseSpecialAttackList.Exists((UseSpecialAttack sp) => { return sp.general != 5; })){
				mGeneralRecastCount = Mathf.Clamp(mGeneralRecastCount + _nAddValue, 0, mGeneralRecastMax);
			}
		}
	}

	/// <summary>
	/// SP攻撃のリキャストを取得する
	/// </summary>
	private int GetSpecialAttackRecastCount(int _nUnitIndex) {
		if(_nUnitIndex == 5) {
			return mBossRecastCount;
		}
		return mGeneralRecastCount;
	}

	/// <summary>
	/// コンボが途切れたときの処理。
	/// </summary>
	public void OnComboEnd(int _nLine) {
		// Resets only the running combo; mTotalCombo keeps its value.
		m_comboCount = 0;			//コンボカウントリセット
		mComboTimer = 0;			//コンボタイマー初期化
	}

	/// <summary>
	/// 出撃ゲージをセットする
	/// </summary>
	/// <param name="set_val">出撃ゲージ.</param>
	private void SetSortie(float set_val) {
		// Clamps to 0..MaxSortie, and reaching the maximum sets mIsSortieCapped. The UI gets the
		// rounded-up value as a fraction: nSortie 4.2 of 10 shows 0.5.
		nSortie = set_val;
		if (nSortie >= MaxSortie) {
			nSortie = MaxSortie;
			mIsSortieCapped = true;
		} else if (nSortie < 0f) {
			nSortie = 0f;
		}
		mBattleUI.fSortie = Mathf.Ceil(nSortie) / MaxSortie;
	}

	/// <summary>
	/// 出撃ゲージを加算する.
	/// </summary>
	/// <param name="nAdd">加算する出撃ゲージ.</param>
	private void AddSortie(float nAdd) {
		float nMax;
		// When fRatioMax is positive the ceiling is MaxSortie * fRatioMax, but never below the
		// current gauge, so an existing value is not pulled down.
		if (fRatioMax > 0f) {
			//上書きが入ってないか確認
			nMax = MaxSortie * fRatioMax;
			//上書き式になっているので、出撃中の部隊数を超えないように修正はかけてある
			if (nMax < nSortie)
				nMax = nSortie;
		} else {
			nMax = MaxSortie;
		}
		
		//ゲージを回復し過ぎないように調整する。
		if (nAdd >= nMax - nSortie) {
			// The add is trimmed to the room left, then to the remaining population, each trim
			// setting mIsSortieCapped. Example: MaxSortie 10, nSortie 7, nAdd 5, population 2
			// gives 3, then 2; population drops to 0 and the gauge to 9.
			nAdd = nMax - nSortie;
			mIsSortieCapped = true;
		}
		
		//人口制限を越えないように調整する。
		if (nAdd > nPopulation) {
			nAdd = (float)nPopulation;
			mIsSortieCapped = true;
		}
		
		//人口制限を減らし、uiを更新する
		if (nAdd > 0) {
			// Population is spent only for positive adds; a negative nAdd still lowers the gauge
			// through SetSortie without refunding population.
			nPopulation -= nAdd;
			mBattleUI.nPopulation = (long)System.Math.Round(nPopulation);
		}
		
		//出撃ゲージを加算する。
		SetSortie(nSortie + nAdd);
		
		//出撃ゲージ人口制限が設定されていて、味方が全滅していたらフラグを制御し、残り人口を記録する
		//あと主人公とかバフ系はカウント外ですぬ
		if (IsLostPopulation() && !mBattleUI.bLastPopulation && !mBattleUI.bEnd) {
			// When population limits apply, the last-population value is recorded for the UI once
			// no living, non-effect player-0 soldier remains, and only while bLastPopulation and
			// bEnd are both false.
			List<UnitBase> list = GetUnitList(delegate(UnitBase unit) {
				return unit.PlayerNumber == 0 && unit.IsSoldier() && !unit.IsDead() && !unit.IsEffectUnit();
			});
			if (list.Count == 0) {
				//UI表示用
				mLastPopulation = (float)nPopulation;
				mBattleUI.nLastPopulatio = (int)System.Math.Ceiling((double)mLastPopulation);
				mBattleUI.bLastPopulation = true;
			}
		}
	}

	/// <summary>
	/// 出撃ゲージ人口制限が設定されているか判定します
	/// </summary>
	public bool IsLostPopulation() {
		// True when remaining population plus the rounded-up gauge is below human. Example:
		// population 3, gauge 4.1, human 10 gives 3 + 5 = 8, which is below 10.
		return ((nPopulation + Mathf.Ceil(nSortie)) < human);
	}

	/// <summary>
	/// 出撃ゲージの最大値を算出する
	/// </summary>
	private void CalcMaxSortie() {
		// MaxSortie is (hdy + hdz) * hea, rounded through CeilFloor.
		float fMax = hdy;
		fMax += hdz;
		fMax *= hea;
		//小数点切り上げ or 繰り下げ。処理の都合上、負荷とするマイナスな分は繰り下げし0以下には絶対にならないので、カットしない
		fMax = CeilFloor(fMax);
		MaxSortie = fMax;
	}

	/// <summary>
	/// 出撃ゲージの回復量を算出する
	/// </summary>
	private void CalcSortieRepair() {
		//途中から、MaxSortieの20%という変更がされたが、初期値はここに定義されていたので、20%を定数のように扱う
		float fRepair = MaxSortie * 0.2f;
		// Repair is ((MaxSortie * 0.2 + hee) * hef + nSortieRepairAdd) * nSortieRepairMul *
		// fSortieRepairExMulSkill, left unrounded. Example: MaxSortie 10, hee and the add 0, every
		// multiplier 1 gives 2.
		fRepair += hee;
		fRepair *= hef;
		fRepair += nSortieRepairAdd;
		fRepair *= nSortieRepairMul;
		//扱いとしてはひとまず小数で扱う
		//実際の処理上の数値は単精度のもので整数として扱われている
		//切上げすると誤差などが生じる可能性が高いため切らない
		//繰り上がしてしまうと、いちどだけ誤差で間隔が0.1ずれるなどの現象が発生する
		fRepair *= fSortieRepairExMulSkill;
		SortieRepair = fRepair;
	}

	/// <summary>
	/// ユーザー操作の要素が強いので切り分ける
	/// </summary>
	private void ChangeSortieSplit() {
		// The split is the starting slot's weapon cost as a fraction of MaxSortie, so MaxSortie
		// must already be set: cost 3 with MaxSortie 10 gives 0.3.
		PlayerGeneralData data = PlayerGeneralDataList[m_battle_properties.BattleStartSlotIndex];
		m_battle_properties.fSortieSplit = data.calbedWeaponPram.cost / MaxSortie;
	}

	/// <summary>
	/// 出撃制限の判定を行う。
	/// </summary>
	private void CheckSortieLimit() {
		// Counts living, non-effect player-0 soldiers.
		List<UnitBase> list = GetUnitList(delegate(UnitBase unit) {
			return !unit.IsDead() && unit.PlayerNumber == 0 && unit.IsSoldier() && !unit.IsEffectUnit();
		});
		// Once LIMIT is on, the mode only returns to NORMAL when the count falls to half of
		// SortieLimitMax, skipping ALERT. Example: SortieLimitMax 20 enters LIMIT at 20 and leaves
		// it at 10 or fewer.
		if (IsSortieLimit())
		{
			if (list.Count <= (SortieLimitMax * 0.5f))
			{
				mBattleUI.sortieMode = Share.SORTIE_MODE.NORMAL;
			}
		}
		else if (list.Count >= SortieLimitMax)
		{
			mBattleUI.sortieMode = Share.SORTIE_MODE.LIMIT;
		}
		else if (list.Count >= (SortieLimitMax * SortieLimitAlert))
		{
			// ALERT starts at SortieLimitMax * SortieLimitAlert; with 20 and 0.8 that is 16
			// soldiers.
			mBattleUI.sortieMode = Share.SORTIE_MODE.ALERT;
		}
		else
		{
			mBattleUI.sortieMode = Share.SORTIE_MODE.NORMAL;
		}
	}

	/// <summary>
	/// 出撃制限中か判定します
	/// </summary>
	public bool IsSortieLimit() {
		if(mBattleUI.sortieMode == Share.SORTIE_MODE.LIMIT) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// スキルボタンをクリックした時
	/// </summary>
	public void OnClickSkillButton() {
		// The click is ignored unless the battle state is Battle.
		if (mGameStat == GameStat.Battle) {
			// The general data is read through mBattleUI.selectedSkillIndex, whereas the cut-in,
			// effect time and queued slot below use m_battle_properties.selectedSkillIndex.
			PlayerGeneralData data = mGeneralDataList[mBattleUI.selectedSkillIndex];

			//スキルカットインの再生
			m_battle_properties.StartSkillAnimation(m_battle_properties.selectedSkillIndex, data.SpecialAttack.Info.name);
			
			//SP攻撃ボタンを消す
			SetButtonActive(false);
			
			//SP攻撃の効果時間計算
			float Time = CalcSPSkillEffectTime(m_battle_properties.selectedSkillIndex, data.SpecialAttack.EffectTime);
			
			//実行するターンにスキルを記憶する
			UseSpecialAttack useData = new UseSpecialAttack(m_battle_properties.selectedSkillIndex, data.SpecialAttack, Time);
			// While this entry sits in the list, AddSpecialAttackRecastCount leaves the matching
			// counter unchanged.
			mUseSpecialAttackList.Add(useData);
			
			// The battle pauses and enters SpecialAttack with attack control off;
			// OnCompleteSkillCutIn restores the GUI, buttons and attack control after the cut-in.
			GUIPause();
			GameSet(GameStat.SpecialAttack);
			mIsAttackControl = false;

			if (SoundEnable) {
				SoundPlayer.Instance.PlaySE("SE_109");
			}

			if(m_Tutorial != null) {
				m_Tutorial.ClearIconList();
			}
		}
	}

	/// <summary>
	/// CutInが終わった時
	/// </summary>
	public void OnCompleteSkillCutIn() {
		// The queued effect is applied before the buttons, GUI and attack control come back.
		StartSpecialAttackEffect();
		SetButtonActive(true);
		GUIResume();
		mIsAttackControl = true;
	}

	/// <summary>
	/// SP攻撃のエフェクトを発生させる
	/// </summary>
	private void StartSpecialAttackEffect() {
		// Always uses the most recently queued attack; an empty list does nothing.
		int index = mUseSpecialAttackList.Count - 1;
		if (index >= 0) {
			if (!IsBattleEnded()) {
				// Use counts are recorded only while the battle has not ended, indexed by
				// CurrentWaveNo - 1, which relies on CurrentWaveNo being at least 1.
				if(mBattleUI.selectedSkillIndex == 5 && IsPvP() == false) {			//最終幻想は撃たせた回数
					mResult.Boss[CurrentWaveNo - 1].nUseMysteryCount++;
				}
				if (IsPvP()) {
					mPvPResult.waveResults[CurrentWaveNo - 1].arrSkillResult[m_battle_properties.selectedSkillIndex].nUseCount++;
					mPvPResult.waveResults[CurrentWaveNo - 1].nUseCount++;
				} else {
					mResult.Boss[CurrentWaveNo - 1].skillResult[m_battle_properties.selectedSkillIndex].nUseCount++;
					mResult.Boss[CurrentWaveNo - 1].nUseCount++;
				}
			}
			UseSpecialAttack useData = mUseSpecialAttackList[index];
			// Each effect parameter picks its own targets, applies its effect, then gets particles
			// on every target; BLOWN also spawns a wind effect at the camera base z, destroyed one
			// second after the effect time.
			for (int i = 0; i < useData.parameter.EffectParameter.Length; i++) {
				GameData.SpecialAttackEffectParameter effectParam = useData.parameter.EffectParameter[i];
				List<UnitBase> targetList = GetSpecialAttackTargetList(useData.general, effectParam);
				ExecSpecialAttackEffect(targetList, useData, effectParam, useData.spEffectTime, i);
				foreach (UnitBase unit in targetList) {
					AddSpecialAttackParticle(unit, useData, effectParam, useData.spEffectTime, i);
				}
				if (effectParam.Type == GameData.SPECIAL_ATTACK_TYPE.BLOWN) {
					GameObject wind = Instantiate(WindEffect) as GameObject;
					Vector3 trg = CameraScript.GetBasePos();
					wind.transform.position = new Vector3(0f, 0f, trg.z);
					DestroyEffectObject(wind, useData.spEffectTime + 1f);
				}
				// Status icons are added only for soldier-targeting effects aimed at all or all
				// player units, only for slots with statusObj2, and for USE_GENERAL_SOLDIER only
				// on the casting slot.
				if (effectParam.GetSkillStatusIcon() != Share.SKILL_STATUS_ICON_TYPE.NONE) {
					if (effectParam.TargetUnitType == GameData.TARGET_UNIT_TYPE.SOLDIER || effectParam.TargetUnitType == GameData.TARGET_UNIT_TYPE.USE_GENERAL_SOLDIER) {
						if (effectParam.Target == GameData.SPECIAL_ATTACK_TARGET.ALL || effectParam.Target == GameData.SPECIAL_ATTACK_TARGET.PLAYER_ALL) {
							for (int iPlayer = 0; iPlayer < mSpecialAttackGauge.Length; iPlayer++) {
								PlayerGeneralData data = mGeneralDataList[iPlayer];
								if (data.statusObj2 != null) {
									if (effectParam.TargetUnitType == GameData.TARGET_UNIT_TYPE.USE_GENERAL_SOLDIER && iPlayer != useData.general) {
										continue;
									}
									AddSkillStatusIcon(iPlayer, effectParam.GetSkillStatusIcon(), useData.spEffectTime);
								}
							}
						}
					}
				}
			}
			// Resets the caster's counter; for a non-5 caster that is the shared counter, so every
			// non-5 gauge then reads 0 and is disabled. Its rate is zeroed only for slots with
			// nothing queued.
			SetSpecialAttackRecastCount(useData.general, 0);
			for(int iPlayer = 0; iPlayer < mSpecialAttackGauge.Length; iPlayer++) {
				if(GetSpecialAttackRecastCount(iPlayer) == 0) {
					mSpecialAttackGauge[iPlayer].enable = false;
					if (!mUseSpecialAttackList.Exists(delegate(UseSpecialAttack sp) { return sp.general == iPlayer; })) {
						mSpecialAttackGauge[iPlayer].rate = 0f;
					}
				}
			}
		}
	}

	/// <summary>
	/// SP攻撃の効果を実行する
	/// </summary>
	private void ExecSpecialAttackEffect(List<UnitBase> targetList, UseSpecialAttack useData, GameData.SpecialAttackEffectParameter AttackParam, float time, int Index) {
		switch (AttackParam.Type) {
			//ダメージ
			case GameData.SPECIAL_ATTACK_TYPE.DAMAGE: {
					// The forbidden area's position is saved so any movement caused by kills can
					// be detected after the damage.
					Vector3 befor_pos = forbiddenArea.transform.position;
					UnitBase die_unit = null;
					PlayerGeneralData p_data = mGeneralDataList[useData.general];
					// Damage is EffectValue, plus (power + Attack) * EffectValue2 when
					// EffectValue2 is non-zero. Example: 100 + (50 + 30) * 2 = 260.
					float damage = AttackParam.EffectValue;
					if (AttackParam.EffectValue2 != 0f) {
						//Power
						damage += p_data.calbedWeaponPram.power * AttackParam.EffectValue2;
						//BaseAtk
						damage += p_data.calbedWeaponPram.Attack * AttackParam.EffectValue2;
					}

					//ダミーの情報取得
					List<UnitBase> decoy_list = GetUnitList(delegate(UnitBase unit) {
						return unit.WaveNo == CurrentWaveNo && unit.IsDecoy();
					});
					// Orders by z, largest first; CeilToInt turns gaps between -1 and 0 into 0.
					decoy_list.Sort(delegate(UnitBase item1, UnitBase item2) {
						return Mathf.CeilToInt(item2.TransformComponent.position.z - item1.TransformComponent.position.z);
					});
					SwipeDecoy target_decoy = null;
					// The first DECOY-type decoy that this attack affects and that still has uses
					// absorbs the whole hit, and no unit in targetList is damaged.
					foreach (SwipeDecoy unit in decoy_list) {
						if (unit.Trouble != SwipeDecoy.DECOY_TYPE.DECOY) {
							continue;
						}

						if (unit.IsEffectTarget(AttackParam) && unit.EffectCount > 0) {
							target_decoy = unit;
							break;
						}
					}

					//ダミー
					if (target_decoy) {
						target_decoy.AddDamage(new UnitBase.DamageData(damage, 0f, Vector3.zero, null, AttackParam.ElementType, true, false, true, false, null, null, false));
						Vector3 pos = target_decoy.TransformComponent.position;
						pos.y += target_decoy.GetDamageHitEffectOffset();
						List<SwipeDecoy> list3 = new List<SwipeDecoy>();
						target_decoy.UpdateEffectCount();
						list3.Add(target_decoy);
						target_decoy.EmitEffect(targetList, list3);
					//相手
					} else {
						//軽減ダミー
						float reduction = 0f;
						// Otherwise every affected REDUCTION decoy adds its ReductionValue, capped
						// at 1 in total, and spends one use; the one with the fewest remaining
						// uses shows the effect. Example: 0.3 and 0.5 cut 260 damage to 260 * 0.2
						// = 52.
						SwipeDecoy reduction_decoy = null;
						List<SwipeDecoy> reduction_list = new List<SwipeDecoy>();
						foreach (UnitBase unit in decoy_list) {
							SwipeDecoy decoy = (SwipeDecoy)unit;
							if (decoy.Trouble != SwipeDecoy.DECOY_TYPE.REDUCTION) {
								continue;
							}

							if (decoy.IsEffectTarget(AttackParam) && decoy.EffectCount > 0) {
								reduction = Mathf.Clamp(reduction + decoy.ReductionValue, 0f, 1f);
								decoy.UpdateEffectCount();
								reduction_list.Add(decoy);

								//攻撃対象に使うエフェクトを決める
								if (reduction_decoy == null || reduction_decoy.EffectCount > decoy.EffectCount) {
									reduction_decoy = decoy;
								}
							}
						}

						//軽減する
						damage *= 1f - reduction;

						if(reduction_decoy) {
							reduction_decoy.EmitEffect(targetList, reduction_list);
						}

						//攻撃対象習得
						targetList.Sort(delegate(UnitBase left, UnitBase right) {
							// Front-most targets come first, then the current wave's rampart is
							// moved to the head so it takes damage first, and decoys are dropped.
							return Mathf.CeilToInt(right.TransformComponent.position.z - left.TransformComponent.position.z);
						});
						
						//バリケードがあったら一番先に削る
						int target_index = targetList.FindIndex(delegate(UnitBase obj) {
							return obj.IsRampart() && obj.WaveNo == CurrentWaveNo;
						});
						if (target_index >= 0) {
							UnitBase seek = targetList[target_index];
							targetList.Remove(seek);
							targetList.Insert(0, seek);
						}
						
						//ダミーは集団には攻撃できない
						targetList.RemoveAll(delegate(UnitBase obj) {
							return obj.IsDecoy();
						});
						
						foreach (UnitBase unit in targetList) {
							// Each target's damage is scaled by its element revision against the
							// attack element; a hit effect shows for any unit that died or took
							// damage.
							float addRate = unit.GetElementRevision(AttackParam.ElementType, unit.GetDefenseElement(), p_data, true);
							float add = unit.AddDamage(new UnitBase.DamageData(damage * addRate, 0f, Vector3.zero, null, AttackParam.ElementType, true, false, true, false, null, null, false));
							//＠die=>エレメント攻撃力倍率のダメージを与えると死ぬ際に、エレメントと相性で分かれてるファランクススワンプ、毒スワンプが出ないバグ
							if (unit.IsDead() || add > 0f) {
								Vector3 pos = unit.TransformComponent.position;
								pos.y += unit.GetDamageHitEffectOffset();
								ViewHitEffect(pos, 0f, (int)AttackParam.ElementType + 1);
							}
							if (unit.IsDead()) {
								// Keeps the dead unit with the smallest z, which is passed on to
								// the forbidden-area update.
								if (die_unit == null || die_unit.TransformComponent.position.z > unit.TransformComponent.position.z) {
									die_unit = unit;
								}
							}
						}
					}
					
					// The area is repositioned only when the damage moved it.
					if (befor_pos != forbiddenArea.transform.position) {
						//@die=>targetList内に目標キングが無いとキングの方まで水晶を削る
						forbiddenArea.ChangeForbiddenPosition(befor_pos, die_unit, true);
					}
					
					SwipeBossBase.CameraShakeParamData shakeData = new SwipeBossBase.CameraShakeParamData(0f, 0.5f, 0.5f, 0.5f);
					CameraShake(shakeData);
				}
				break;
			//麻痺
			case GameData.SPECIAL_ATTACK_TYPE.STUN:
				foreach (UnitBase unit in targetList) {
					//状態異常中は効果が無い
					if (unit.GetStunEffectTime() <= 0) {//一瞬で減るので注意
						unit.StartStun(time);
					}
				}

				break;
			//吹き飛ばし
			case GameData.SPECIAL_ATTACK_TYPE.BLOWN:
				foreach (UnitBase unit in targetList) {
					// Fixed-position units are skipped; strength is EffectValue over the effect
					// time, so 10 over 2 seconds gives 5.
					if (unit.IsFixPosition()) {
						continue;
					}
					unit.StartBlow(time, AttackParam.EffectValue / useData.spEffectTime); //時間をEffectValueで割っているのは仕様
				}

				break;
			//回復
			case GameData.SPECIAL_ATTACK_TYPE.REPAIR:
				foreach (UnitBase unit in targetList) {
                    // Heals a flat EffectValue, then EffectValue2 times max vitality: 50 plus 0.1
                    // of 1000 heals 150 in total.
                    unit.RepairVitality(AttackParam.EffectValue);
                    unit.RepairVitality(AttackParam.EffectValue2 * unit.GetMaxVitality());
				}
				break;
			//アップ、ダウン系特攻覧の全部
			case GameData.SPECIAL_ATTACK_TYPE.POWER:				
			case GameData.SPECIAL_ATTACK_TYPE.SPEED:			
			case GameData.SPECIAL_ATTACK_TYPE.ELEMENT_REVISION:		
			case GameData.SPECIAL_ATTACK_TYPE.COMBO_COUNT:		
			case GameData.SPECIAL_ATTACK_TYPE.DAMAGE_REDUCTION:	
			case GameData.SPECIAL_ATTACK_TYPE.ELEMENT_CHANGE:
			case GameData.SPECIAL_ATTACK_TYPE.MOVEVELOCITY:
			case GameData.SPECIAL_ATTACK_TYPE.ATTACK_INTERVAL:
			case GameData.SPECIAL_ATTACK_TYPE.MOVEATTACK_DISTANCE:
			case GameData.SPECIAL_ATTACK_TYPE.ACTION_COUNT:
			case GameData.SPECIAL_ATTACK_TYPE.RANGEATTACK_SIZE:
			case GameData.SPECIAL_ATTACK_TYPE.ATTACK_RADIUS_DOWN:
				// Every stat-change type listed above is handed to the unit with the parameter
				// unchanged.
				foreach (UnitBase unit in targetList) {
					unit.StartSpecialAttackEffect(AttackParam);
				}

				break;
			//出撃ゲージ回復
			case GameData.SPECIAL_ATTACK_TYPE.SORTIE_REPAIR:
				// The request is capped at the remaining population before AddSortie, which
				// applies its own caps again.
				if (AttackParam.EffectValue > nPopulation) {
					AddSortie((float)nPopulation);
				} else {
					AddSortie(AttackParam.EffectValue);
				}
				//エフェクト入れないと数分後に変化する
				mBattleUI.bSortieRecoveryEffect = true;
				// The recovery-effect flag is cleared after 0.4 seconds by
				// StopSortieGaugeRecoveryEffect.
				StartCoroutine("StopSortieGaugeRecoveryEffect", 0.4f);
				break;
			//出撃ゲージ回復速度アップ
			case GameData.SPECIAL_ATTACK_TYPE.SORTIE_REPAIRSPEED:
				// AddValue adds directly; a non-zero MulValue adds MulValue - 1 to the multiplier,
				// so effects of 1.5 and 1.2 raise it by 0.7 in total. The repair rate is then
				// recomputed.
				nSortieRepairAdd += AttackParam.AddValue;
				if (AttackParam.MulValue != 0f) {
					nSortieRepairMul += AttackParam.MulValue - 1f;
					mBattleUI.bSortieRecoveryEffect = true;
				}
				CalcSortieRepair();
				break;
			//人口回復
			case GameData.SPECIAL_ATTACK_TYPE.POPULATION:
				AddPopulation(AttackParam.EffectValue);
				base.StartCoroutine(StartPopulationRecoveryEffect(0.4f));
				break;
			//毒橋
			case GameData.SPECIAL_ATTACK_TYPE.POISON:
				{
					// Poison duration comes from EffectValue3 through CalcSPSkillEffectTime for
					// the casting slot; EffectValue and EffectValue2 go to SetPoison.
					float poisonTime = CalcSPSkillEffectTime(useData.general, AttackParam.EffectValue3);
					foreach (UnitBase unit in targetList) {
						unit.SetPoison(AttackParam.EffectValue, AttackParam.EffectValue2, poisonTime, false);
					}

					break;
				}

			//睡眠
			case GameData.SPECIAL_ATTACK_TYPE.SLEEP:
				{
					// The sleep duration comes from EffectValue through CalcSPSkillEffectTime for
					// the casting slot.
					float effectTime = CalcSPSkillEffectTime(useData.general, AttackParam.EffectValue);
					foreach (UnitBase unit in targetList) {
						unit.StartSleep(effectTime);
					}
					break;
				}
			//鉄騎をマックスにする
			case GameData.SPECIAL_ATTACK_TYPE.CHARGE_MAX:
				// This case only sets mChargeMax.
				mChargeMax = true;
				break;

			//奇襲貫通
			case GameData.SPECIAL_ATTACK_TYPE.AMBUSH_PENETRATE:
				// Uses the same damage formula as DAMAGE, but hands it to every current-wave
				// ambush unit through SpawnAmbush instead of to targetList.
				float fDamage = AttackParam.EffectValue;
				if (AttackParam.EffectValue2 != 0f) {
					PlayerGeneralData kP_data = mGeneralDataList[useData.general];
					//Power
					fDamage += kP_data.calbedWeaponPram.power * AttackParam.EffectValue2;
					//BaseAtk
					fDamage += kP_data.calbedWeaponPram.Attack * AttackParam.EffectValue2;
				}
				List<UnitBase> ambushList = GetUnitList(delegate(UnitBase unit) {
					return (((unit.WaveNo == CurrentWaveNo) && unit.IsAmbush()));
				});
				foreach (UnitBase ambushUnit in ambushList) {
					SwipeAmbush itemSwipeAmbush = (SwipeAmbush)ambushUnit;
					itemSwipeAmbush.SpawnAmbush(fDamage, AttackParam.ElementType);
				}
				break;
			//デコイ破壊.
			case GameData.SPECIAL_ATTACK_TYPE.DECOY_DESTRUCTION:
				// Every decoy target with uses left is emptied and its crystal broken; the first
				// one emits the effect over all living units of its player.
				List<SwipeDecoy> targetSkillList = new List<SwipeDecoy>();
				foreach (UnitBase unit in targetList) {
					SwipeDecoy decoy = (SwipeDecoy)unit;
					if (decoy && decoy.EffectCount > 0) {
						decoy.EffectCount = 0;
						decoy.CrashCrystal();
						targetSkillList.Add(decoy);
					}
				}

				if (targetSkillList.Count > 0) {
					targetSkillList[0].EmitEffect(GetUnitList(delegate(UnitBase unit) {
						return !unit.IsDead() && unit.PlayerNumber == targetSkillList[0].PlayerNumber;
					}), targetSkillList);
				}

				break;
			//範囲攻撃障害物破壊.
			case GameData.SPECIAL_ATTACK_TYPE.BOMB_DESTRUCTION:
				List<UnitBase> bombAct = new List<UnitBase>();
				// EffectValue picks the obstacle kind: 1 mines, 2 captures, 3 confusion, 4
				// SP-down, anything else bomb traps; every current-wave match is disabled.
				switch ((int)AttackParam.EffectValue) {
					case 1:
						bombAct = GetUnitList(delegate(UnitBase unit) {
							return unit.WaveNo == CurrentWaveNo && unit.IsMine();
						});
						break;
					case 2:
						bombAct = GetUnitList(delegate(UnitBase unit) {
							return unit.WaveNo == CurrentWaveNo && unit.IsCapture();
						});
						break;
					case 3:
						bombAct = GetUnitList(delegate(UnitBase unit) {
							return unit.WaveNo == CurrentWaveNo && unit.IsConfusion();
						});
						break;
					case 4:
						bombAct = GetUnitList(delegate(UnitBase unit) {
							return unit.WaveNo == CurrentWaveNo && unit.IsSPDown();
						});
						break;
					default:
						bombAct = GetUnitList(delegate(UnitBase unit) {
							return unit.WaveNo == CurrentWaveNo && unit.IsBombTrap();
						});
						break;
				}
				foreach (UnitBase unit in bombAct) {
					unit.StartObstacleInvalid();
				}
				break;
			case GameData.SPECIAL_ATTACK_TYPE.LAND_DESTRUCTION:
				List<UnitBase> decel;
				// EffectValue 1 picks marshes, 2 poison marshes and anything else land effects,
				// limited to the current wave.
				switch ((int)AttackParam.EffectValue) {
					//沼地
					case 1:
						decel = GetUnitList(delegate(UnitBase unit) {
							return unit.WaveNo == CurrentWaveNo && unit.IsMarshy();
						});
						break;
					//毒沼
					case 2:
						decel = GetUnitList(delegate(UnitBase unit) {
							return unit.WaveNo == CurrentWaveNo && unit.IsPoisonMarshy();
						});
						break;
					default:
						decel = GetUnitList(delegate(UnitBase unit) {
							return unit.WaveNo == CurrentWaveNo && unit.IsLandEffect();
						});
						break;
				}
				foreach (UnitBase unit in decel) {
					unit.StartObstacleInvalid();
				}
				break;
		}
	}

	private IEnumerator StopSortieGaugeRecoveryEffect(float time) {
		// Clears the flag that SORTIE_REPAIR set, after the given number of seconds.
		yield return new WaitForSeconds(time);
		this.mBattleUI.bSortieRecoveryEffect = false;
	}
}
