/*
 * Runs a swipe battle's waves and ramparts and builds the player's party at battle start.
 * ChangeWave makes one WaveManager active, sets the battle type, shows the wave banner and BGM,
 * and writes the finished wave's results, either to the PvP record or to hgt. Invasion battles go
 * through NextRampart and ChangeInvasionBattleType, which take the front rampart off the list and
 * call ChangeWave with that rampart's number. skipWaveResultCount is shared state: it holds the
 * last wave given to ChangeWave, and both IsLastWave and result recording depend on it changing
 * only at the end of ChangeWave. SetupGeneralButtons fills ButtonParameters and a troops array
 * from the selected party and helper, and InitParty turns these into PlayerGeneralDataList, GUI
 * slot data and sortie totals.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class SwipeBattle : MonoBehaviour
{
	static Predicate<UnitBase> cachedUnitFilter;
	/// <summary>
	/// Created on first use in ChangeWave and then reused, since it is static and captures no
	/// instance state.
	/// </summary>
	static Predicate<UnitBase> livingPlayerSoldierFilter;

	/// <summary>
	/// Advances past the front rampart. remainRampartList is kept in order with the current wall at index 0; hgi
	/// keeps the number of the wall just passed so EndMovingToNextRampart can destroy the units
	/// stationed on it.
	/// </summary>
	void NextRampart()
	{
		// With no rampart left the call does nothing.
		if (this.remainRampartList.Count > 0)
		{
			// Kept in a local because the list entry is removed next, but the passed wall is still
			// needed for the forbidden area and MoveOutsideUnit below.
			SwipeRampart passedRampart = this.remainRampartList[0];
			this.hgi = passedRampart.RampartNo;
			this.remainRampartList.RemoveAt(0);
			// Once the last wall is removed there is no next rampart, so the wave switch and move
			// are skipped; the forbidden area, unit move and end check below still run.
			if (this.remainRampartList.Count > 0)
			{
				// m_rampartIndex must be set before ChangeInvasionBattleType, which enables the
				// rampart object and changes wave by this number.
				this.m_rampartIndex = this.remainRampartList[0].RampartNo;
				this.ChangeInvasionBattleType(this.remainRampartList[0].mBattleType, false);
				if (this.IsBossBattle())
				{
					// m_CurrentBoss is cleared before InitBoss so the boss for the new rampart is set up from
					// scratch and not from the previous one.
					this.m_CurrentBoss = null;
					// FirstOrDefault yields null when no boss has this RampartNo, and that null is
					// what InitBoss receives.
					this.InitBoss(this.m_BossList.FirstOrDefault((SwipeBossBase item) => item.RampartNo == this.m_rampartIndex), 0);
				}
				this.StartMovingToNextRampart();
			}
			this.m_ForbiddenArea.ChangeForbiddenPosition(this.m_ForbiddenArea.myTransform.position, passedRampart, true);
			this.MoveOutsideUnit(passedRampart, 0f);
			// Runs last so the end check sees the list after the passed wall was removed.
			this.BattleEndCheck();
		}
	}

	/// <summary>
	/// Clears every target on CheckTeam, sets the combo colour to blue, and either moves on to the
	/// next rampart or brings the camera and the wall gauge back.
	/// </summary>
	public void DefeatInvasionBoss(SwipeCharBase CheckTeam)
	{
		this.CheckRemoveAllTarget(CheckTeam);
		this.gScreen.comboColor = Share.COMBO_COLOR.BLUE;
		// The normal BGM comes back except in PvP and on the last wave, where the current music
		// plays on.
		if (!this.IsPvP() && !this.IsLastWave())
		{
			this.BattleBGMName = GetBattleBGMName(false);
			SingletonMonoBehaviour<SoundPlayer>.Instance.ChangeBGM(this.BattleBGMName);
		}
		// Reads remainRampartList[0] without a count check, so at least one rampart must remain
		// when this is called.
		if (this.remainRampartList[0].IsDead())
		{
			this.NextRampart();
		}
		else
		{
			this.StartAutoCamera(0);
			this.remainRampartList[0].SetHPGauge();
		}
	}

	/// <summary>
	/// A position counts as past the front rampart once its z is at or below the wall's z; for
	/// example, wall z 200 and position z 199.5 give true. An empty list gives false.
	/// </summary>
	bool RampartPassedCheck(Vector3 currentPos)
	{
		if (this.remainRampartList.Count > 0)
		{
			if (currentPos.z <= this.remainRampartList[0].TransformComponent.position.z)
			{
				return true;
			}
		}
		return false;
	}

	public List<SwipeRampart> GetRampartList()
	{
		// Returns the field itself, so callers that change the list change the battle's rampart
		// order.
		return this.remainRampartList;
	}

	public WaveManager GetEnableWaveManager()
	{
		return this.m_CurrentWaveManager;
	}

	public bool IsLastWave()
	{
		// skipWaveResultCount holds the wave number last passed to ChangeWave, so this is true
		// once the last wave (equal to m_WaveManagers.Length) has started.
		return this.skipWaveResultCount == this.m_WaveManagers.Length;
	}

	public bool IsLastWave(int count)
	{
		// Same comparison for a given wave number; with three WaveManagers, count 3 gives true.
		return count == this.m_WaveManagers.Length;
	}

	public bool IsWaveBossBattle(int wave)
	{
		// Returns IsBossWave of the first manager with a matching WaveNo; a number with no manager
		// gives false.
		WaveManager[] wmList = this.m_WaveManagers;
		for (int i = 0; i < wmList.Length; i++)
		{
			WaveManager waveManager = wmList[i];
			if (waveManager.WaveNo == wave)
			{
				return waveManager.IsBossWave;
			}
		}
		return false;
	}

	/// <summary>
	/// Activates the WaveManager whose WaveNo matches and deactivates all others, so only one wave
	/// runs at a time. A waveNo above m_WaveManagers.Length is ignored and changes nothing.
	/// </summary>
	public void ChangeWave(int waveNo, bool skipStart = false)
	{
		// Wave numbers are compared to Length, so a waveNo equal to Length is still accepted as
		// the last wave.
		if (waveNo > this.m_WaveManagers.Length)
		{
			return;
		}
		WaveManager[] wmList = this.m_WaveManagers;
		for (int i = 0; i < wmList.Length; i++)
		{
			WaveManager waveManager = wmList[i];
			if (waveManager.WaveNo == waveNo)
			{
				waveManager.enabled = true;
				waveManager.gameObject.SetActive(true);
				// GetEnableWaveManager returns this field, so the boss check below reads the
				// manager just activated.
				this.m_CurrentWaveManager = waveManager;
			}
			else
			{
				waveManager.enabled = false;
				waveManager.gameObject.SetActive(false);
			}
		}
		// Boss waves are mapped to DRAGON here, the boss battle (BOSS), so SetBattleType runs its
		// boss setup for them.
		if (this.GetEnableWaveManager().IsBossWave)
		{
			this.SetBattleType(SwipeBattle.BATTLE_TYPE.DRAGON, waveNo);
		}
		else
		{
			this.SetBattleType(SwipeBattle.BATTLE_TYPE.TEAM, waveNo);
		}
		// Records whether the new wave was started here, so soldiers are told to retarget only in
		// that case.
		bool doNextWaveStart = false;
		// Wave 1 gets no banner, move or tutorial check; these apply only from the second wave on.
		if (waveNo >= 2)
		{
			// skipWaveResultCount still holds the previous wave here, so this is true only when
			// moving forward; the same or an earlier number skips the start and move.
			if (this.skipWaveResultCount < waveNo)
			{
				// A wave already marked ended is not started again, but the wave change move is
				// still switched on.
				if (!this.m_CurrentWaveManager.IsWaveEnd())
				{
					this.DestroyOldWaveCheck(waveNo);
					this.m_CurrentWaveManager.NextWaveStart();
					doNextWaveStart = true;
				}
				this.SetWaveChangeMove(true);
			}
			// Banner order: boss wave outside PvP first, then the final invasion wave, otherwise
			// the regular next-battle banner.
			if (this.GetEnableWaveManager().IsBossWave && !this.IsPvP())
			{
				this.gScreen.StartBossBattle();
				this.BattleBGMName = GetBattleBGMName(true);
				SingletonMonoBehaviour<SoundPlayer>.Instance.ChangeBGM(this.BattleBGMName);
				// In invasion battles the auto camera is not started here.
				if (!this.IsInvasionBattle())
				{
					this.StartAutoCamera(0);
				}
			}
			else if (waveNo == this.m_WaveManagers.Length && this.IsInvasionBattle())
			{
				this.gScreen.StartFinalBattle();
			}
			else
			{
				string text = string.Empty;
				if (this.IsInvasionBattle())
				{
					// The number shown is waveNo - 1, so switching to wave 3 shows 2. Outside
					// invasion battles the text stays empty.
					text = "第" + (waveNo - 1) + "防衛ライン突破！";
				}
				this.gScreen.StartNextBattle(waveNo, this.m_WaveManagers.Length, text);
			}
			if (this.m_Tutorial != null)
			{
				// The tutorial is given the number of the wave that just ended.
				this.m_Tutorial.StartCheck_WaveEnd(waveNo - 1);
			}
		}
		bool flag = doNextWaveStart;
		// Results go to index skipWaveResultCount - 1, the wave just finished, before
		// skipWaveResultCount is overwritten; on the first call it is 0 and nothing is recorded.
		if (this.IsPvP())
		{
			if (this.skipWaveResultCount > 0)
			{
				for (int i = 0; i < this.PlayerGeneralDataList.Count; i++)
				{
					if (this.PlayerGeneralDataList[i].Id != null)
					{
						this.ࠌ.waveData[this.skipWaveResultCount - 1].playerData[i].remainF = this.PlayerGeneralDataList[i].i_troopsData.TroopsNo;
					}
					else
					{
						this.ࠌ.waveData[this.skipWaveResultCount - 1].playerData[i].remainF = 0;
					}
				}
				// King damage for the wave is the stored vitality minus the current one; the
				// stored value is then reset so the next wave's difference starts here. Stored
				// 5000 and current 4200 give 800.
				this.ࠌ.waveData[this.skipWaveResultCount - 1].bossDamage = this.ࡑ - (int)this.m_King.GetVitality();
				this.ࡑ = (int)this.m_King.GetVitality();
				// Time is kept in milliseconds: hgs, saved at the previous change, minus
				// remainingTime * 1000. With hgs 90000 and 75.5 left, 14500 is recorded and hgs
				// becomes 75500.
				this.ࠌ.waveData[this.skipWaveResultCount - 1].remainTime = this.hgs - (int)(this.remainingTime * 1000.0);
				this.ࠌ.waveData[this.skipWaveResultCount - 1].remainHP = 1;
				this.hgs = (int)(this.remainingTime * 1000.0);
				// Looks up the rampart whose RampartNo equals the finished wave number; 0 if it is
				// no longer in remainRampartList.
				this.ࠌ.waveData[this.skipWaveResultCount - 1].wallVitality = this.GetRampartVitality(this.skipWaveResultCount);
				// skipStart lets a wave change happen without adding to BossBreakCount.
				if (!skipStart)
				{
					this.ࠌ.BossBreakCount++;
				}
			}
		}
		else if (this.skipWaveResultCount != waveNo)
		{
			// The number added is the previous wave plus one, not waveNo, so a jump from wave 1 to
			// 3 adds 2.
			this.hgt.AddWave(this.skipWaveResultCount + 1);
			if (this.skipWaveResultCount > 0)
			{
				for (int j = 0; j < this.PlayerGeneralDataList.Count; j++)
				{
					int num = 0;
					if (this.PlayerGeneralDataList[j].Id != null)
					{
						// The last slot records the helper's CombatPower, not TroopsNo, and 0 when
						// it has no helper data.
						if (j == this.PlayerGeneralDataList.Count - 1)
						{
							if (this.PlayerGeneralDataList[j].i_helperData != null)
							{
								num = this.PlayerGeneralDataList[j].i_helperData.CombatPower;
							}
							else
							{
								num = 0;
							}
						}
						else
						{
							num = this.PlayerGeneralDataList[j].i_troopsData.TroopsNo;
						}
					}
					else
					{
						num = 0;
					}
					this.hgt.WaveData[this.skipWaveResultCount - 1].playerData[j].remainF = num;
				}
				this.hgt.WaveData[this.skipWaveResultCount - 1].bossTotalDamage = this.ࡑ - (int)this.m_King.GetVitality();
				this.ࡑ = (int)this.m_King.GetVitality();
				this.hgt.WaveData[this.skipWaveResultCount - 1].remainTime = this.hgs - (int)(this.remainingTime * 1000.0);
				this.hgs = (int)(this.remainingTime * 1000.0);
			}
		}
		// Updated only after recording, because the code above uses the old value as the finished
		// wave's index.
		this.skipWaveResultCount = waveNo;
		if (flag)
		{
			if (SwipeBattle.livingPlayerSoldierFilter == null)
			{
				SwipeBattle.livingPlayerSoldierFilter = new Predicate<UnitBase>(delegate(UnitBase b)
				{
					return b.PlayerNumber == 0 && !b.IsDead() && b.IsSoldier();
				});
			}
			// Only living player-0 soldiers are retargeted; the cast assumes every such unit is a
			// SwipeTeam.
			List<UnitBase> unitList = this.GetUnitList(SwipeBattle.livingPlayerSoldierFilter);
			using (List<UnitBase>.Enumerator enumerator = unitList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					UnitBase current = enumerator.Current;
					((SwipeTeam)current).SearchTargetChangeWave();
				}
			}
		}
		if (waveNo >= 2)
		{
			// Runs last so it sees the new skipWaveResultCount and the active manager.
			this.SetLineTroopsData(waveNo);
		}
	}

	void SetWaveChangeMove(bool set)
	{
		// An unchanged value returns at once. A change marks unit speeds for recalculation, and
		// turning the move off recalculates at once and resets the forbidden area with no rampart.
		if (this.ࢀ == set)
		{
			return;
		}
		this.ࢀ = set;
		this.ࢁ = true;
		if (!set)
		{
			this.CalcWaveChangeMoveUnitSpeed();
			if (this.m_ForbiddenArea)
			{
				this.m_ForbiddenArea.ChangeForbiddenPosition(this.m_ForbiddenArea.myTransform.position, null, true);
			}
		}
	}

	void CalcWaveChangeMoveUnitSpeed()
	{
		// Does nothing unless SetWaveChangeMove changed state since the last recalculation; the
		// mark is cleared at the end so later calls skip the work.
		if (this.ࢁ)
		{
			// Move speed is a third of the camera speed scaled by (m_rampartRate - AutoCameraAddMoveSpeed);
			// for example 30 * (2 - 0.5) * 0.33 gives about 14.85.
			this.waveChangeMoveSpeed = this.AutoCameraMoveSpeed * (this.m_rampartRate - this.AutoCameraAddMoveSpeed) * 0.33f;
			// Unlike the cached filter in ChangeWave, dead soldiers are included here; units that
			// are not SwipeTeam are skipped by the as-cast check.
			List<UnitBase> unitList = this.GetUnitList((UnitBase unit) => unit.PlayerNumber == 0 && unit.IsSoldier());
			using (List<UnitBase>.Enumerator enumerator = unitList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					UnitBase current = enumerator.Current;
					SwipeTeam swipeTeam = current as SwipeTeam;
					if ((UnityEngine.Object)swipeTeam != (UnityEngine.Object)null)
					{
						swipeTeam.CalcMaxMoveSpeed();
						swipeTeam.CalcMoveSpeed();
					}
				}
			}
			this.ࢁ = false;
		}
	}

	/// <summary>
	/// Order matters: the rampart object is enabled and the wave switched before remainRampartList[0] is used,
	/// and the battle type set here overrides the one ChangeWave set.
	/// </summary>
	void ChangeInvasionBattleType(SwipeBattle.BATTLE_TYPE battleTyoe, bool skipStart = false)
	{
		this.SetRampartObjEnable(this.m_rampartIndex, true);
		this.ChangeWave(this.m_rampartIndex, skipStart);
		this.remainRampartList[0].SetStationUnitEnable(true);
		this.SetBattleType(battleTyoe, this.m_rampartIndex);
		// Only BOSS places the boss: it is enabled, its gauge shown, and it is put 30 units past
		// the rampart on z before its invasion action starts. A rampart at z 400 puts it at z 430.
		if (this.BattleType == SwipeBattle.BATTLE_TYPE.BOSS)
		{
			SwipeCharBase swipeCharBase = this.GetBoss(1, true);
			swipeCharBase.SetEnable(true);
			swipeCharBase.SetHPGauge();
			swipeCharBase.TransformComponent.position = this.remainRampartList[0].transform.position;
			swipeCharBase.TransformComponent.position += new Vector3(0f, 0f, 30f);
			swipeCharBase.InvasionBossActionStart();
		}
		else
		{
			// For other types the boss is hidden when GetBoss returns one, and the rampart's own
			// HP gauge is shown instead.
			SwipeCharBase boss = this.GetBoss(1, false);
			if ((UnityEngine.Object)boss != (UnityEngine.Object)null)
			{
				boss.SetEnable(false);
			}
			this.remainRampartList[0].SetHPGauge();
		}
	}

	/// <summary>
	/// Picks the forbidden area object forbiddenObjectPrev: the shared forbiddenObject area for non-boss battles and big-boss
	/// mode, or the boss's own area otherwise.
	/// </summary>
	void SetBattleType(SwipeBattle.BATTLE_TYPE battleType, int wave = 0)
	{
		// Copied to a local so the lambda below captures this call's value.
		int currentWave = wave;
		this.BattleType = battleType;
		if (battleType == SwipeBattle.BATTLE_TYPE.BOSS)
		{
			SwipeCharBase swipeCharBase = null;
			// With an empty m_BossList InitBoss is skipped, and GetBoss works with whatever boss
			// is already set.
			if (this.m_BossList.Count > 0)
			{
				this.m_CurrentBoss = null;
				// The boss is chosen by RampartNo equal to the wave passed in; the default 0
				// matches only a boss with RampartNo 0.
				this.InitBoss(this.m_BossList.FirstOrDefault((SwipeBossBase item) => item.RampartNo == currentWave), 0);
			}
			swipeCharBase = this.GetBoss(1, true);
			this.ࠃ = swipeCharBase.TransformComponent.position;
			if (this.isBigBossMode)
			{
				this.forbiddenObjectPrev = this.forbiddenObject;
				this.forbiddenObject.SetActive(true);
				this.m_ForbiddenArea.ChangeBigBossDefault();
			}
			else
			{
				this.forbiddenObjectPrev = swipeCharBase.ForbiddenObj;
				// In normal boss mode the shared area object is switched off, so only the boss's
				// own area stays active.
				this.forbiddenObject.SetActive(false);
			}
		}
		else
		{
			this.forbiddenObjectPrev = this.forbiddenObject;
			this.forbiddenObject.SetActive(true);
		}
	}

	void StartMovingToNextRampart()
	{
		// Guarded so a second call during a move does not restart the king's move.
		if (!this.ࢩ)
		{
			this.GetKing().StartMovePosition();
			this.ࢩ = true;
		}
	}

	void EndMovingToNextRampart()
	{
		// Only acts while a move started by StartMovingToNextRampart is in progress. Units whose
		// RampartNo equals hgi lose their targets and are removed, soldiers through DestroyTeam
		// and others through DestroyUnit.
		if (this.ࢩ)
		{
			List<UnitBase> unitList = this.GetUnitList((UnitBase ba) => ba.RampartNo == this.hgi);
			using (List<UnitBase>.Enumerator enumerator = unitList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					UnitBase current = enumerator.Current;
					this.CheckRemoveAllTarget(current);
					if (current.IsSoldier())
					{
						this.DestroyTeam(current, false);
					}
					else
					{
						this.DestroyUnit(current);
					}
				}
			}
			this.ࢩ = false;
			// Built on first use and then cached like livingPlayerSoldierFilter; this filter also
			// leaves out effect units.
			if (SwipeBattle.aliveAllySoldierMatch == null)
			{
				SwipeBattle.aliveAllySoldierMatch = new Predicate<UnitBase>(delegate(UnitBase unit)
				{
					return unit.PlayerNumber == 0 && unit.IsSoldier() && !unit.IsDead() && !unit.IsEffectUnit();
				});
			}
			List<UnitBase> unitList2 = this.GetUnitList(SwipeBattle.aliveAllySoldierMatch);
			using (List<UnitBase>.Enumerator enumerator2 = unitList2.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					SwipeTeam swipeTeam = enumerator2.Current as SwipeTeam;
					// Surviving soldiers get trap speed reset to 1 and marsh poison ended, so
					// effects from the passed area do not carry on.
					swipeTeam.SetTrapMulSpeed(1f);
					swipeTeam.EndMarshyPoison();
				}
			}
		}
	}

	int GetRampartVitality(int no)
	{
		int rampartNo = no;
		List<SwipeRampart> rampartList = this.GetRampartList();
		// Searches only the remaining ramparts; an unknown or already removed number returns 0.
		// Vitality is truncated to int.
		SwipeRampart swipeRampart = rampartList.Find((SwipeRampart rampart) => rampart.RampartNo == rampartNo);
		if (swipeRampart)
		{
			return (int)swipeRampart.GetVitality();
		}
		return 0;
	}

	public bool IsBossBattle()
	{
		return this.BattleType == SwipeBattle.BATTLE_TYPE.BOSS;
	}

	public bool IsTeamBattle()
	{
		return this.BattleType == SwipeBattle.BATTLE_TYPE.TEAM;
	}

	public bool IsInvasionBattle()
	{
		return this.isInvasion;
	}

	public bool IsPvP()
	{
		// A null stayProc counts as not PvP, and the same holds for IsRaid.
		return this.stayProc != null && this.stayProc.GetBattleMode() == TelretiaStayProc.TelretiaBattleMode.PvP;
	}

	public bool IsRaid()
	{
		return this.stayProc != null && this.stayProc.GetBattleMode() == TelretiaStayProc.TelretiaBattleMode.Quest_Boss;
	}

	public Color GetHPGaugeColor(int diff, Share.ELEMENT_TYPE elm)
	{
		// A nonzero diff with an element uses that element's colour by enum value; diff 0 is
		// yellow whatever the element; a nonzero diff with NONE uses entry 5, so HPGaugeColor
		// needs at least six entries.
		if (diff != 0 && elm != Share.ELEMENT_TYPE.NONE)
		{
			return this.HPGaugeColor[(int)elm];
		}
		Color result;
		if (diff == 0)
		{
			result = new Color(1f, 1f, 0f, 1f);
		}
		else
		{
			result = this.HPGaugeColor[5];
		}
		return result;
	}

	public void ShowBossLifeGauge(bool show, System.Action callBack)
	{
		// When showing, gScreen.ShowLifeGauge is called only if the previous call's show value was
		// true; otherwise callBack runs directly. The new value is stored last.
		if (show)
		{
			if (this.ࠉ)
			{
				this.gScreen.ShowLifeGauge(false, callBack);
			}
			else
			{
				callBack();
			}
		}
		else
		{
			this.gScreen.ShowLifeGauge(false, callBack);
		}
		this.ࠉ = show;
	}

	void AddGroundCollision()
	{
		// Created once per scene: an existing object named GroundCollision is reused unchanged.
		GameObject gameObject = GameObject.Find("GroundCollision");
		if (gameObject == null)
		{
			gameObject = new GameObject("GroundCollision");
			gameObject.layer = LayerMask.NameToLayer("Ground");
			BoxCollider boxCollider = (gameObject.AddComponent("BoxCollider") as BoxCollider);
			// Depth grows by 100 per wave: with 3 WaveManagers the size is (3+2)*100+100 = 600 and
			// the centre z is -(3+1)*100*0.5+100 = -100. A height of 0 makes the box flat.
			boxCollider.size = new Vector3(170f, 0f, (float)((this.m_WaveManagers.Length + 2) * 100) + 100f);
			gameObject.transform.position = new Vector3(0f, 0f, (float)(-(float)(this.m_WaveManagers.Length + 1) * 100) * 0.5f + 100f);
		}
	}

	void RefShieldEffect()
	{
		float num = 1f;
		float d = 0f;
		// buffResistor raises every rampart's max vitality by that percent and buffRecover is
		// taken off TimeLimit. For example, 20 gives 1.2 times the vitality, and 10 turns a limit
		// of 180 into 170.
		num = 1f + (float)GameDataHolder.Instance.buffResistor * 0.01f;
		d = (float)GameDataHolder.Instance.buffRecover;
		List<SwipeRampart> rampartList = this.GetRampartList();
		foreach (SwipeRampart swipeRampart in rampartList)
		{
			swipeRampart.InitVitality(swipeRampart.GetMaxVitality() * num);
		}
		this.TimeLimit -= (double)d;
		// remainingTime, hgs (milliseconds) and the screen timer are all reset from the new
		// TimeLimit, so ChangeWave's first time record starts from it.
		this.remainingTime = this.TimeLimit;
		this.hgs = (int)(this.TimeLimit * 1000.0);
		this.gScreen.leftTimeLimit = (float)this.remainingTime;
		this.gScreen.leftTimeColor = this.GetTimeLimitColor((float)this.remainingTime);
		this.UpdateRaidTime();
	}

	bool IsEnableShield()
	{
		return GameDataHolder.Instance.isBuffShield || this.hgq;
	}

	string GetStageFilePath()
	{
		string text = string.Empty;
		int stageNo = this.m_StayProc.stageIndex;
		// A positive stageIndex wins over the mode; an index of 0 or below outside PvP and
		// Quest_Boss returns an empty string.
		if (stageNo > 0)
		{
			text = StageManager.GetFilePath() + StageManager.ToFileName(stageNo);
		}
		else if (this.IsPvP())
		{
			text = StageManager.GetFilePath() + StageManager.GetPvPStageFileName();
		}
		else if (this.stayProc.GetBattleMode() == TelretiaStayProc.TelretiaBattleMode.Quest_Boss)
		{
			text = StageManager.GetFilePath() + StageManager.GetRaidStageFileName();
		}
		return text;
	}

	public void SetGuardianSkillSortieLimit(float limit)
	{
		// Stores 1 - limit; a limit of 0.25 gives 0.75.
		this.ࡌ = 1f - limit;
	}

	public List<UnitBase> GetTeamInBossForbiddenArea(int playerNumber)
	{
		// Copied to a local so the lambda captures this call's value.
		int pNum = playerNumber;
		List<UnitBase> unitList = this.GetUnitList((UnitBase unit) => unit.IsSoldier() && !unit.IsDead() && unit.PlayerNumber == pNum && this.CheckBossForbidden(unit.transform.position));
		return unitList;
	}

	void SetupGeneralButtons(out Share.TroopsData[] troops, out int helperIndex)
	{
		// Slot 0 is the party centre, then one slot per partyNotCenter entry, then the helper slot
		// right after them; troops always has ButtonParameters.Length entries and unset ones stay
		// null.
		troops = new Share.TroopsData[this.ButtonParameters.Length];
		helperIndex = -1;
		// Without stayProc the existing ButtonParameters are used as they are and converted to
		// troop data.
		if (this.stayProc != null)
		{
			int selectPartyNo = GameDataHolder.Instance.PartyNo;
			Share.TroopsData partyCenter;
			Share.TroopsData[] partyNotCenter;
			ShareTroopsDB.Instance.GetTroopsDataInParty(selectPartyNo, out partyCenter, out partyNotCenter);
			int num = 0;
			this.ButtonParameters[0].GeneralNo = partyCenter.TroopsNo;
			this.ButtonParameters[0].Level = partyCenter.Level;
			this.ButtonParameters[0].SPSkillLv = partyCenter.SkillLevel;
			this.ButtonParameters[0].LimitExceedCount = partyCenter.LimitExceedCount;
			if (partyCenter.WeaponPara != null)
			{
				this.ButtonParameters[0].WeaponNo = partyCenter.WeaponPara.WeaponId;
			}
			else
			{
				this.ButtonParameters[0].WeaponNo = 0;
			}
			troops[0] = partyCenter;
			num++;
			Share.TroopsData[] array = partyNotCenter;
			for (int i = 0; i < array.Length; i++)
			{
				Share.TroopsData troopsData = array[i];
				// A null member or TroopsNo 0 gets zeroed parameters and a null troop, so indices
				// stay aligned with the buttons.
				if (troopsData != null && troopsData.TroopsNo > 0)
				{
					this.ButtonParameters[num].GeneralNo = troopsData.TroopsNo;
					this.ButtonParameters[num].Level = troopsData.Level;
					this.ButtonParameters[num].SPSkillLv = troopsData.SkillLevel;
					this.ButtonParameters[num].LimitExceedCount = troopsData.LimitExceedCount;
					if (troopsData.WeaponPara != null)
					{
						this.ButtonParameters[num].WeaponNo = troopsData.WeaponPara.WeaponId;
					}
					else
					{
						this.ButtonParameters[num].WeaponNo = 0;
					}
					troops[num] = troopsData;
				}
				else
				{
					this.ButtonParameters[num].GeneralNo = 0;
					this.ButtonParameters[num].Level = 0;
					this.ButtonParameters[num].WeaponNo = 0;
					this.ButtonParameters[num].SPSkillLv = 0;
					this.ButtonParameters[num].LimitExceedCount = 0;
					troops[num] = null;
				}
				num++;
			}
			// The slot after the members is cleared first, so it stays empty when no helper is
			// picked.
			this.ButtonParameters[num].GeneralNo = 0;
			this.ButtonParameters[num].Level = 0;
			this.ButtonParameters[num].WeaponNo = 0;
			this.ButtonParameters[num].SPSkillLv = 0;
			Share.HelperTroopsData selectHelperData = null;
			// No helper is looked up in PvP or raid.
			if (!this.IsPvP() && !this.IsRaid())
			{
				selectHelperData = GameDataHolder.Instance.GetSelectedHelper();
			}
			if (selectHelperData != null)
			{
				Share.TroopsData helperTroops = selectHelperData.HelperTroops;
				// A helper without HelperTroops leaves the slot empty and helperIndex at -1.
				if (helperTroops != null)
				{
					this.ButtonParameters[num].GeneralNo = selectHelperData.TroopsId;
					this.ButtonParameters[num].Level = selectHelperData.Level;
					this.ButtonParameters[num].SPSkillLv = selectHelperData.SkillLevel;
					this.ButtonParameters[num].LimitExceedCount = selectHelperData.LimitExceed;
					if (helperTroops.WeaponPara != null)
					{
						this.ButtonParameters[num].WeaponNo = helperTroops.WeaponPara.WeaponId;
					}
					else
					{
						this.ButtonParameters[num].WeaponNo = 0;
					}
					troops[num] = helperTroops;
					helperIndex = num;
				}
			}
		}
		else
		{
			for (int j = 0; j < this.ButtonParameters.Length; j++)
			{
				troops[j] = this.ButtonParameters[j].ConvertTroopsData();
				if (troops[j] == null)
				{
					this.ButtonParameters[j].GeneralNo = 0;
					this.ButtonParameters[j].Level = 0;
					this.ButtonParameters[j].LimitExceedCount = 0;
				}
			}
		}
		// In PvP and raid the last button is cleared in both branches, and helperIndex is reset.
		if (this.IsPvP() || this.IsRaid())
		{
			int num2 = this.ButtonParameters.Length - 1;
			this.ButtonParameters[num2].GeneralNo = 0;
			this.ButtonParameters[num2].Level = 0;
			this.ButtonParameters[num2].LimitExceedCount = 0;
			troops[num2] = null;
			helperIndex = -1;
		}
	}

	void InitParty()
	{
		Share.TroopsData[] array;
		int helperAfterNo;
		// helperAfterNo is the helper's slot index, or -1 when there is none.
		this.SetupGeneralButtons(out array, out helperAfterNo);
		bool isSelectHelper = false;
		int num = this.ButtonParameters.Length;
		// An empty last slot (no helper) is left out of the GUI slot array, but PlayerGeneralDataList still gets an
		// entry for every button so indices match ButtonParameters.
		if (this.ButtonParameters[this.ButtonParameters.Length - 1].GeneralNo == 0)
		{
			num--;
		}
		GUI_BattleB_Properties.TroopsSetData[] array2 = new GUI_BattleB_Properties.TroopsSetData[num];
		// Starts high and is lowered to the smallest UsePopulation among filled slots in the loop.
		this.hdw = 100000f;
		this.PlayerGeneralDataList.Clear();
		for (int i = 0; i < this.ButtonParameters.Length; i++)
		{
			// True for slots 0 and 5, and passed to the offense and defense skill lookups.
			bool flag = (i == 0 || i == 5) && true;
			if (i < num)
			{
				array2[i] = new GUI_BattleB_Properties.TroopsSetData(array[i], Share.SKILL_STATUS_ICON_TYPE.NONE);
			}
			SwipeBattle.PlayerGeneralData playerGeneralData = new SwipeBattle.PlayerGeneralData();
			playerGeneralData.order = i;
			int generalNum = this.ButtonParameters[i].GeneralNo;
			int lv = this.ButtonParameters[i].Level;
			GameData.GeneralParameter generalParameter = this.gameData.GetGeneralParameter(generalNum);
			// A slot with no general still gets a bare entry, so PlayerGeneralDataList indices
			// stay equal to button indices.
			if (generalParameter == null)
			{
				this.PlayerGeneralDataList.Add(playerGeneralData);
			}
			else
			{
				GameData.GeneralLevelParameter parameter2 = default(GameData.GeneralLevelParameter);
				this.gameData.GetGeneralLevelParameter(generalParameter.LevelType, lv, out parameter2, true, generalParameter.LvTypeSubIndex);
				GameData.SoldierParameter soldierParameter = this.gameData.GetSoldierParameter(generalParameter.UnitType, 0, false, generalParameter.ModelType, generalParameter.SoldierParamSubIndex);
				playerGeneralData.General = generalParameter;
				playerGeneralData.GeneralLevel = parameter2;
				playerGeneralData.Soldier = soldierParameter;
				playerGeneralData.chargeSkill = this.GameDataTable.GetChargeSkillParameter(soldierParameter.ChargeSkillNo);
				playerGeneralData.OffenseSkill = this.GameDataTable.GetOffenseSkillParameter(generalParameter.OffenseSkillNo, flag);
				playerGeneralData.DefenseSkill = this.GameDataTable.GetDefenseSkillParameter(generalParameter.DefenseSkillNo, flag);
				playerGeneralData.enchantWeaponParam = ItemData.GetWeaponParam(this.ButtonParameters[i].WeaponNo);
				playerGeneralData.Id = array[i];
				// Only the slot SetupGeneralButtons reported as the helper gets i_helperData, and
				// its SelectedHelper flag goes to the GUI.
				if (i == helperAfterNo && !this.IsPvP() && !this.IsRaid())
				{
					playerGeneralData.i_helperData = GameDataHolder.Instance.GetSelectedHelper();
					isSelectHelper = playerGeneralData.i_helperData.SelectedHelper;
				}
				else
				{
					playerGeneralData.i_helperData = null;
				}
				SwipeBattle.WeaponCalcedParameter weaponCalcedParameter = new SwipeBattle.WeaponCalcedParameter();
				weaponCalcedParameter.Attack = (float)(generalParameter.Attack + parameter2.AttackAdd);
				weaponCalcedParameter.RangeAttack = (float)(generalParameter.RangeAttack + parameter2.RangeAttackAdd);
				weaponCalcedParameter.SortieGauge = (float)(generalParameter.SortieGauge + parameter2.SortieGaugeAdd);
				weaponCalcedParameter.MaxMoveSpeed = soldierParameter.MaxMoveSpeed;
				weaponCalcedParameter.MoveVelocity = soldierParameter.MoveVelocity;
				weaponCalcedParameter.UsePopulation = generalParameter.UsePopulation + parameter2.UsePopulationAdd;
				weaponCalcedParameter.ActionCount = soldierParameter.ActionCount;
				weaponCalcedParameter.SoldierCount = parameter2.SoldierCount;
				weaponCalcedParameter.AttackRadius = soldierParameter.AttackRadius;
				weaponCalcedParameter.RangeAttackRadius = soldierParameter.RangeAttackRadius;
				weaponCalcedParameter.BasePopulation = (float)(generalParameter.BasePopulation + parameter2.BasePopulationAdd);
				weaponCalcedParameter.MaxStamina = (float)(generalParameter.MaxVitality + parameter2.MaxVitalityAdd);
				weaponCalcedParameter.AttackDuration = soldierParameter.AttackDuration;
				// Five element entries, each cleared before CalcWeaponParam adds weapon values.
				weaponCalcedParameter.elements = new SwipeBattle.WeaponElementParameter[5];
				for (int j = 0; j < weaponCalcedParameter.elements.Length; j++)
				{
					weaponCalcedParameter.elements[j].Clear();
				}
				weaponCalcedParameter.BossDamageRatio = 1f;
				weaponCalcedParameter.StaminaRecoverPlusValue = 0f;
				weaponCalcedParameter.EfficaciousPowerList = new List<SwipeTeam.EfficaciousPower>();
				weaponCalcedParameter.refAttackEffects = new List<AttackEffect>();
				this.CalcWeaponParam(i, ref weaponCalcedParameter, playerGeneralData.enchantWeaponParam);
				// Attack values are rounded up after the weapon calculation; 120.2 becomes 121.
				weaponCalcedParameter.Attack = Mathf.Ceil(weaponCalcedParameter.Attack);
				weaponCalcedParameter.RangeAttack = Mathf.Ceil(weaponCalcedParameter.RangeAttack);
				playerGeneralData.cParam = weaponCalcedParameter;
				if (playerGeneralData.enchantWeaponParam != null)
				{
					playerGeneralData.calbedWeaponPram.elem = playerGeneralData.enchantWeaponParam.EfficaciousParam;
				}
				if (this.hdw > playerGeneralData.cParam.UsePopulation)
				{
					this.hdw = playerGeneralData.cParam.UsePopulation;
				}
				playerGeneralData.SpecialAttackParameter = this.gameData.GetSpecialAttackParameter(generalParameter.SpecialAttackNo);
				if (playerGeneralData.Id != null)
				{
					playerGeneralData.UseSPSkillLv = playerGeneralData.i_troopsData.SkillLevel;
					// hfc keeps the highest SP skill level among slots other than 5, and slot 5's
					// level goes to hfd alone.
					if (i != 5 && this.hfc < playerGeneralData.UseSPSkillLv)
					{
						this.hfc = playerGeneralData.UseSPSkillLv;
					}
					else if (i == 5)
					{
						this.hfd = playerGeneralData.UseSPSkillLv;
					}
				}
				if (playerGeneralData.SpecialAttackParameter != null)
				{
					playerGeneralData.chargeSkillList = new GameObject[playerGeneralData.SpecialAttack.EffectParameter.Length];
					playerGeneralData.strikeEffectList = new GameObject[playerGeneralData.SpecialAttack.EffectParameter.Length];
					for (int num3 = 0; num3 < playerGeneralData.SpecialAttackParameter.EffectParameter.Length; num3++)
					{
						GameData.SpecialAttackEffectParameter specialAttackEffectParameter = playerGeneralData.SpecialAttackParameter.EffectParameter[num3];
						// One effect object is instantiated per effect entry; an empty resource
						// name leaves null at that position.
						if (specialAttackEffectParameter.UnitEffectResourse != string.Empty)
						{
							playerGeneralData.chargeSkillList[num3] = (UnityEngine.Object.Instantiate(TelretiaAssetBundle.Load("Effects/State/" + specialAttackEffectParameter.UnitEffectResourse)) as GameObject);
						}
						else
						{
							playerGeneralData.chargeSkillList[num3] = null;
						}
						if (specialAttackEffectParameter.BossEffectResourse != string.Empty)
						{
							playerGeneralData.strikeEffectList[num3] = (UnityEngine.Object.Instantiate(TelretiaAssetBundle.Load("Effects/State/" + specialAttackEffectParameter.BossEffectResourse)) as GameObject);
						}
						else
						{
							playerGeneralData.strikeEffectList[num3] = null;
						}
					}
				}
				if (i < num)
				{
					array2[i].generalNo = generalParameter.GeneralNo;
					array2[i].type = generalParameter.ElementType;
					array2[i].skillStatusIconType = Share.SKILL_STATUS_ICON_TYPE.NONE;
					array2[i].nextAttackType = soldierParameter.GetAttackIconType();
				}
				this.PlayerGeneralDataList.Add(playerGeneralData);
			}
		}
		// If the targeted slot has no general, the screen's target goes back to slot 0.
		if (this.PlayerGeneralDataList[this.m_battle_properties.targetCharacterIndex].General == null)
		{
			this.gScreen.targetCharacterIndex = 0;
		}
		this.generalSlots = this.gScreen.SetTroopsData(array2, isSelectHelper);
		GUI_BattleB_UnitSlot[] slots = this.generalSlots;
		for (int k = 0; k < slots.Length; k++)
		{
			GUI_BattleB_UnitSlot gUI_BattleB_UnitSlot = slots[k];
			gUI_BattleB_UnitSlot.BmmSkillReuse = 0f;
			gUI_BattleB_UnitSlot.setCombatPowerEndBattle = false;
			gUI_BattleB_UnitSlot.SetBattleStart();
		}
		this.SetSpecialAttackRecastCount(0, 0);
		this.SetSpecialAttackRecastCount(5, 0);
		if (this.m_ShowSkillStatusIcons == null)
		{
			this.m_ShowSkillStatusIcons = new SwipeBattle.ShowSkillStatusIcon[this.generalSlots.Length];
		}
		// Runs over generalSlots, which can be one shorter than PlayerGeneralDataList when the
		// helper slot is empty.
		for (int l = 0; l < this.generalSlots.Length; l++)
		{
			this.m_ShowSkillStatusIcons[l] = new SwipeBattle.ShowSkillStatusIcon();
			if (GameDataHolder.Instance.isBuffAllUp && this.PlayerGeneralDataList[l].General != null)
			{
				this.AddSkillStatusIcon(l, Share.SKILL_STATUS_ICON_TYPE.UP, 1000f);
			}
		}
		this.MaxSortie = 0f;
		using (List<SwipeBattle.PlayerGeneralData>.Enumerator enumerator = this.PlayerGeneralDataList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				SwipeBattle.PlayerGeneralData current = enumerator.Current;
				if (current.General == null)
				{
					continue;
				}
				if (current.i_helperData != null)
				{
					continue;
				}
				// Sums SortieGauge over filled, non-helper slots; three members with 30, 40 and 50
				// give 120.
				this.MaxSortie += current.cParam.SortieGauge;
			}
		}
		this.hdy = this.MaxSortie;
		this.hdz = 0f;
		this.hea = 1f;
		this.CalcMaxSortie();
		this.hee = 0f;
		this.hef = 1f;
		this.CalcSortieRepair();
		using (List<SwipeBattle.PlayerGeneralData>.Enumerator enumerator2 = this.PlayerGeneralDataList.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				SwipeBattle.PlayerGeneralData current2 = enumerator2.Current;
				int num4 = (int)current2.cParam.ReuseSkillTime;
				if (current2.cParam.BossDamageRatio != 0f)
				{
					// The recast adds UseSPSkillLv * (BossDamageRatio - 1), truncated:
					// ReuseSkillTime 20, level 5 and ratio 1.4 give 20 + 2 = 22.
					num4 += (int)((float)current2.UseSPSkillLv * (current2.cParam.BossDamageRatio - 1f));
				}
				this.UpdateSpecialAttackRecast(num4, num4);
			}
		}
		this.CheckPassiveSkill();
		this.UpdateGeneralButton();
		this.SetEnableSPCharge(GameDataHolder.Instance.isBuffSPAll);
	}
}
