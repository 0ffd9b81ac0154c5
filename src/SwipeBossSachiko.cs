/*
 * Drives a boss's note attacks. For attack patterns 4 and above, it marks target spots with
 * warning auras, fires projectiles from the head joint to those spots, and turns each arrival into
 * a timed hit zone. AttackCoreProc picks the targets when an attack enters WaitInit and starts
 * StartTargetEffect. Once the fire-shot time passes, CheckHitEnabled starts ShotNote to launch the
 * projectiles one by one, and NoteHitProc to move them and run their hits. The per-note arrays
 * share indices 0 to numEffects-1, and noteStatus marks each slot as 0 (idle), 1 (flying) or 2
 * (hitting). For pattern 8, NoteHitProc resolves only slot 0, through the separate final hit.
 */
using UnityEngine;
using System.Collections;
using System;

public class SwipeBossSachiko : SwipeBossBase {
	/// <summary>
	/// Nine target spots in a 3x3 grid: indices 0-2 sit at z 10, 3-5 at z 20 and 6-8 at z 30, each
	/// row running x 14, 0, -14, all with zero offset and radius 5. Being public and serializable,
	/// the Inspector values replace these initial ones. The count must cover MAX_NUM, because
	/// random selection indexes up to 8.
	/// </summary>
	public NoteParam[] NoteParams = new NoteParam[]
		{
			new NoteParam(new Vector3(14.0f, 0.0f, 10.0f), new Vector3(0.0f, 0.0f, 0.0f), 5.0f),
			new NoteParam(new Vector3(0.0f, 0.0f, 10.0f), new Vector3(0.0f, 0.0f, 0.0f), 5.0f),
			new NoteParam(new Vector3(-14.0f, 0.0f, 10.0f), new Vector3(0.0f, 0.0f, 0.0f), 5.0f),
			new NoteParam(new Vector3(14.0f, 0.0f, 20.0f), new Vector3(0.0f, 0.0f, 0.0f), 5.0f),
			new NoteParam(new Vector3(0.0f, 0.0f, 20.0f), new Vector3(0.0f, 0.0f, 0.0f), 5.0f),
			new NoteParam(new Vector3(-14.0f, 0.0f, 20.0f), new Vector3(0.0f, 0.0f, 0.0f), 5.0f),
			new NoteParam(new Vector3(14.0f, 0.0f, 30.0f), new Vector3(0.0f, 0.0f, 0.0f), 5.0f),
			new NoteParam(new Vector3(0.0f, 0.0f, 30.0f), new Vector3(0.0f, 0.0f, 0.0f), 5.0f),
			new NoteParam(new Vector3(-14.0f, 0.0f, 30.0f), new Vector3(0.0f, 0.0f, 0.0f), 5.0f)
		};
	/// <summary>
	/// One target spot: where the hit and its effect are placed, the collider center offset, and
	/// the collider radius.
	/// </summary>
	[Serializable]
	public class NoteParam {
		public Vector3 AttackPos;
		public Vector3 OffsetPos;
		public float Radius;
		public NoteParam(Vector3 attackPos, Vector3 offsetPos, float radius) {
			AttackPos = attackPos;
			OffsetPos = offsetPos;
			Radius = radius;
		}
	}
	/// <summary>
	/// A preset group of NoteParams indices, used when the sub-attack type is 1.
	/// </summary>
	[Serializable]
	public class posIdxList {
		public int[] posIdx;
	}
	/// <summary>
	/// Selected by SubParam.Value1 for sub-attack type 1; each posIdx array must hold at most
	/// MAX_NUM entries.
	/// </summary>
	public posIdxList[] PosIndexList;
	const float POS_X_RANGE					= 10.0f;
	const float POS_Z_RANGE					= 14.0f;
	const float POS_Z_MIN					= 10.0f;
	const float START_OFFSET_ZPOS			= 5.0f;
	const float NOTE_SPEED					= 35.0f;
	const int		BodyAppearNum			= 3;
	const int		MAX_NUM					= 9;

	SwipeBossHit[]		hit;
	SwipeBossEffect[]	effect;

	SwipeBossHit		hFinalHit;
	SwipeBossEffect		hFinalEffect;

	GameObject[]	gNote;
	GameObject	gWarning;
	GameObject[]	gWhiteAura;
	Vector3[]		noteTargetPos;
	Vector3[]		offsetPos;
	float[]			notehitRange;
	/// <summary>
	/// Per slot: 0 idle, 1 projectile in flight, 2 hit zone active; NoteHitProc ends once every
	/// slot below numEffects is 0.
	/// </summary>
	int[]			noteStatus;
	/// <summary>
	/// While flying, the elapsed attack time at which the projectile lands; while hitting, the
	/// elapsed time at which the hit ends.
	/// </summary>
	float[]			startTime;
	/// <summary>
	/// World-space velocity for each projectile, set so it covers the head-to-target distance in
	/// exactly WaitNoteStartWaitTime.
	/// </summary>
	Vector3[]		moveDelta;

	/// <summary>
	/// Number of active slots in the current attack; it is also used to clean up the previous
	/// attack's slots before being recomputed.
	/// </summary>
	int numEffects;

	GameObject	gSongBeam;
	GameObject	gSongBomb;
	GameObject		gHead;
	Transform	tHeadTransform;
	int		subAttckType;
	int		attackNoteIndex;

	int		startCount;
	/// <summary>
	/// Delay between successive launches: the fire-to-hit window divided by numEffects.
	/// </summary>
	float		AddStartTime;
	float		WaitNoteStartWaitTime;
	float		startNoteStartWaitTime;

	float	WaitNoteStartTimeWave;
	/// <summary>
	/// Copy of hitElapsedTime that NoteHitProc decrements each unpaused frame, so AttackTime minus
	/// it gives the elapsed attack time.
	/// </summary>
	float	noteElapsedTime;
	
	int	hitCount;

	/// <summary>
	/// Allocates every per-slot array at MAX_NUM, binds the pooled child hits, and loads the effect
	/// prefabs that the attack coroutines instantiate.
	/// </summary>
	protected override void ChildAwakeInhert() {
		hit = new SwipeBossHit[MAX_NUM];
		effect = new SwipeBossEffect[MAX_NUM];

		gWhiteAura = new GameObject[MAX_NUM];

		noteTargetPos = new Vector3[MAX_NUM];
		offsetPos = new Vector3[MAX_NUM];

		notehitRange = new float[MAX_NUM];

		noteStatus = new int[MAX_NUM];

		startTime = new float[MAX_NUM];

		gNote = new GameObject[MAX_NUM];

		moveDelta = new Vector3[MAX_NUM];

		// Expects children named SYS_Hit05_0 to SYS_Hit05_8, each carrying both a SwipeBossHit and
		// a SwipeBossEffect.
		for(int i = 0; i < MAX_NUM; i++) {
			GameObject gTmpObj = (GameObject)transform.FindChild("SYS_Hit05_" + i.ToString()).gameObject;
			hit[i] = gTmpObj.GetComponent<SwipeBossHit>();
			effect[i] = gTmpObj.GetComponent<SwipeBossEffect>();
		}
		GameObject gTmpObj2 = ((GameObject)transform.FindChild("SYS_Hit06").gameObject);
		hFinalHit = gTmpObj2.GetComponent<SwipeBossHit>();
		hFinalEffect = gTmpObj2.GetComponent<SwipeBossEffect>();

		gWarning = (GameObject)TelretiaAssetBundle.Load("Effects/Misc/E_Warning02") as GameObject;
		// The jaw joint is the launch point for projectiles, offset upward in ShotNote.
		gHead = ((GameObject)transform.FindChild("Pos01/Hips/Spine/Neck/Head/Jaw").gameObject);
		tHeadTransform = gHead.transform;
		gSongBeam = (GameObject)TelretiaAssetBundle.Load("Effects/Guardian/E_0702_SongBomb01") as GameObject;
		gSongBomb = (GameObject)TelretiaAssetBundle.Load("Effects/Guardian/E_0702_SongBomb02") as GameObject;
	}

	/// <summary>
	/// Called each frame to step the attack through its phases by elapsed time. The checks run from
	/// the latest threshold (HitEndTime) to the earliest, so the most advanced phase wins, and each
	/// branch returns early once its state is already set.
	/// </summary>
	protected override void CheckHitEnabled () {
		if(BossAttackParam.AttackTime - hitElapsedTime >= BossAttackParam.HitEndTime) {
			if (IsHitEnabled == false)
			return;

			if (AttackCollisionHit) {
				AttackCollisionHit.SetAttackEnabled(false);
				for (int i = 0; i < AttackCollisionHit.transform.childCount; i++) {
					Transform child = AttackCollisionHit.transform.GetChild(i);
					SwipeBossHit childBossHit = child.gameObject.GetComponent<SwipeBossHit>();
					if (childBossHit != null) {
						childBossHit.SetAttackEnabled(false);
					}
				}
			}
			// Starting and then ending with the same timing fires effects that begin at HitEnd and
			// stops those that end at it.
			AttackEffectSet(EffectTimingType.HitEnd, isEnabled: true);
			AttackEffectSet(EffectTimingType.HitEnd, isEnabled: false);
			IsHitEnabled = false;
			isShotEffectReq = false;

		} else if(BossAttackParam.AttackTime - hitElapsedTime >= BossAttackParam.HitStartTime) {
			if (IsHitEnabled == true)
			return;

			if (AttackCollisionHit) {
				AttackCollisionHit.SetAttackEnabled(true);
				for (int i = 0; i < AttackCollisionHit.transform.childCount; i++) {
					Transform child = AttackCollisionHit.transform.GetChild(i);
					SwipeBossHit childBossHit = child.gameObject.GetComponent<SwipeBossHit>();
					if (childBossHit != null) {
						childBossHit.SetAttackEnabled(true);
						childBossHit.SetAttackParam(BossAttackParam);
					}
				}
			}

			IsHitEnabled = true;

			AttackEffectSet(EffectTimingType.HitStart, isEnabled: true);
			AttackEffectSet(EffectTimingType.HitStart, isEnabled: false);

		} else if(BossAttackParam.UseFire == true) {

			// Runs once per attack, guarded by isShotEffectReq, which is reset at hit end and in
			// EndAttackHitAndEffects.
			if (BossAttackParam.AttackTime - hitElapsedTime >= BossAttackParam.FireShotTime) {
				if (isShotEffectReq == true)
					return;

				isShotEffectReq = true;

				AttackEffectSet(EffectTimingType.ShotFire, isEnabled: true);
				AttackEffectSet(EffectTimingType.ShotFire, isEnabled: false);

				if ((patternNo == 4) || (patternNo == 5) || (patternNo == 6) || (patternNo == 7) || (patternNo == 8) || (9 <= patternNo)) {
					// ShotNote must start first. StartCoroutine runs it until its first yield, so
					// note 0 is already flying when NoteHitProc first checks whether any slot is
					// busy.
					StartCoroutine("ShotNote");
					StartCoroutine("NoteHitProc");
				}
			}
		}
	}

	/// <summary>
	/// Per-frame driver for the notes. It moves flying projectiles, swaps each one for its hit zone
	/// on arrival, switches the zone off after the hit duration, and loops until every slot is
	/// idle. After that it waits one more hit duration of unpaused time.
	/// </summary>
	IEnumerator NoteHitProc() {
		noteElapsedTime = hitElapsedTime;

		while(true) {
			if(IsDead() || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.LoseSeq || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.Lose) {
				DestroySongEffects();
				yield break;
			}

			// Paused frames skip both movement and the time step, so arrival times shift with the
			// pause.
			if (isTimeStopped || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.Pause || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.SpecialAttack || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.TroopsCutIn) {
				yield return null;
				continue;
			}


			if ((patternNo == 4) || (patternNo == 5) || (patternNo == 6) || (patternNo == 7) || (9 <= patternNo)) {
				for (int i = 0; i < numEffects; i++) {
					if (noteStatus[i] == 1) {
						// For example, with HitStartTime 3, FireShotTime 1 and four notes, note 2
						// launches at elapsed 1 + 2*0.5 = 2 and lands here at elapsed 4.
						if (startTime[i] <= BossAttackParam.AttackTime - noteElapsedTime) {
							Destroy(gNote[i]);
							gNote[i] = null;

							hit[i].SetAttackParam(BossAttackParam);
							hit[i].transform.position = noteTargetPos[i];
							effect[i].transform.position = noteTargetPos[i];

							// Only sphere colliders are resized to the spot's offset and radius;
							// other collider types keep their own shape.
							SphereCollider collider = hit[i].collider as SphereCollider;
							if(collider != null) {
								collider.center = offsetPos[i];
								collider.radius = notehitRange[i];
							}
							hit[i].SetAttackEnabled(true);
							effect[i].StartEffect();

							Destroy(gWhiteAura[i]);
							gWhiteAura[i] = null;

							noteStatus[i] = 2;
							// Reuses startTime as the hit-end time: the current elapsed time plus
							// HitEndTime - HitStartTime.
							startTime[i] = BossAttackParam.AttackTime - noteElapsedTime + (BossAttackParam.HitEndTime - BossAttackParam.HitStartTime);

							// Index 0 gets no camera shake; the other slots call CameraShake with
							// null, then with this action's shake parameters.
							if (i != 0) {
								SwipeBattleScript.CameraShake(null);
								CameraShakeParamData cameraShakeParam = new CameraShakeParamData(0.0f, CameraShakeParam[BossAttackParam.ActionIndex].x, CameraShakeParam[BossAttackParam.ActionIndex].y, CameraShakeParam[BossAttackParam.ActionIndex].time);
								SwipeBattleScript.CameraShake(cameraShakeParam);
							}
						} else {
							gNote[i].transform.Translate(moveDelta[i] * Time.deltaTime, Space.World);
						}
					}
					else if (noteStatus[i] == 2) {
						if (startTime[i] <= BossAttackParam.AttackTime - noteElapsedTime) {
							hit[i].SetAttackEnabled(false);
							effect[i].EndEffect();
							noteStatus[i] = 0;
						}
					}
				}
			}
			else if (patternNo == 8) {
				// Pattern 8 resolves only slot 0, using hFinalHit and hFinalEffect, with no
				// collider resizing and no camera shake.
				if (noteStatus[0] == 1) {
					if (startTime[0] <= BossAttackParam.AttackTime - noteElapsedTime) {
						Destroy(gNote[0]);
						gNote[0] = null;

						hFinalHit.SetAttackParam(BossAttackParam);
						hFinalHit.transform.position = noteTargetPos[0];
						hFinalEffect.transform.position = noteTargetPos[0];

						hFinalHit.SetAttackEnabled(true);	
						hFinalEffect.StartEffect();

						Destroy(gWhiteAura[0]);
						gWhiteAura[0] = null;

						noteStatus[0] = 2;
						startTime[0] = BossAttackParam.AttackTime - noteElapsedTime + (BossAttackParam.HitEndTime - BossAttackParam.HitStartTime);
					}
					else {
						gNote[0].transform.Translate(moveDelta[0] * Time.deltaTime, Space.World);
					}
				}
				else if (noteStatus[0] == 2) {
					if (startTime[0] <= BossAttackParam.AttackTime - noteElapsedTime) {
						hFinalHit.SetAttackEnabled(false);
						hFinalEffect.EndEffect();
						noteStatus[0] = 0;
					}
				}
			}

			// Decrementing here, after the checks, means a note lands on the first frame its time
			// is reached.
			noteElapsedTime -= Time.deltaTime;

			bool isFinished = false;

			for (int i = 0; i < numEffects; i++) {

				if(noteStatus[i] != 0) {
					isFinished = true;
					break;
				}
			}

			if(isFinished == false)
				break;

			yield return null;
		}

		// Keeps the coroutine alive for one more hit duration, counting only unpaused frames.
		float shotTargetTime = BossAttackParam.HitEndTime - BossAttackParam.HitStartTime;

		while(shotTargetTime > 0.0f) {
			if (!isTimeStopped && SwipeBattleScript.GetGameStat() != SwipeBattle.GameStat.Pause && SwipeBattleScript.GetGameStat() != SwipeBattle.GameStat.SpecialAttack && SwipeBattleScript.GetGameStat() != SwipeBattle.GameStat.TroopsCutIn) {
				shotTargetTime -= Time.deltaTime;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Launches one projectile per slot from just above the jaw, then waits AddStartTime of
	/// unpaused time before the next launch. It stops and cleans up if the boss dies or the battle
	/// is being lost.
	/// </summary>
	IEnumerator ShotNote() {
		for(int i = 0; i < numEffects; i++) {
			if(IsDead() || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.LoseSeq || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.Lose) {
				DestroySongEffects();
				yield break;
			}

			Vector3 tmpHeadPos = tHeadTransform.position + new Vector3(0.0f, 2.1f, 0.0f);

			float beamCount = Vector3.Distance(noteTargetPos[i], tmpHeadPos);
			float beamTime = WaitNoteStartWaitTime;
			// Speed is chosen so every projectile takes the same time, for example 20 units over a
			// 2-second window gives 10 units per second.
			float beamSpeed = beamCount / beamTime;

			Vector3 beamDelta = ((noteTargetPos[i] - tmpHeadPos).normalized * beamSpeed);
			moveDelta[i] = beamDelta;

			if (patternNo == 8) {
				gNote[i] = (GameObject)Instantiate(gSongBomb, tmpHeadPos, Quaternion.identity);
			}
			else {
				gNote[i] = (GameObject)Instantiate(gSongBeam, tmpHeadPos, Quaternion.identity);
			}

			noteStatus[i] = 1;
			// Landing time is measured on the hitElapsedTime clock, which NoteHitProc's copy
			// tracks.
			startTime[i] = BossAttackParam.AttackTime - hitElapsedTime + WaitNoteStartWaitTime;

			float tmpTime = AddStartTime;

			while(tmpTime > 0.0f) {
				if (!isTimeStopped && SwipeBattleScript.GetGameStat() != SwipeBattle.GameStat.Pause && SwipeBattleScript.GetGameStat() != SwipeBattle.GameStat.SpecialAttack && SwipeBattleScript.GetGameStat() != SwipeBattle.GameStat.TroopsCutIn) {
					tmpTime -= Time.deltaTime;
				}

				yield return null;
			}
		}
	}

	/// <summary>
	/// Switches off the collision hit and its children, stops the target and launch coroutines, and
	/// resets the attack counters. NoteHitProc is not stopped here, so projectiles already launched
	/// still resolve.
	/// </summary>
	protected override void EndAttackHitAndEffects () {
		if (IsHitEnabled == true && AttackCollisionHit) {
			AttackCollisionHit.SetAttackEnabled(false);
			for (int i = 0; i < AttackCollisionHit.transform.childCount; i++) {
				Transform child = AttackCollisionHit.transform.GetChild(i);
				SwipeBossHit childBossHit = child.gameObject.GetComponent<SwipeBossHit>();
				if (childBossHit != null) {
					childBossHit.SetAttackEnabled(false);
				}
			}
		}		

		if ((patternNo == 4) || (patternNo == 5) || (patternNo == 6) || (patternNo == 7) || (patternNo == 8) || (9 <= patternNo)) {
			StopCoroutine("StartTargetEffect");
			StopCoroutine("ShotNote");
		}

		// Warning cleanup runs only when the boss is stunned or dead.
		if(GetStat() == SwipeCharAnim.CharStat.Stun || IsDead() == true)
			DestroyWarningEffects();

		isShotEffectReq = false;
		IsHitEnabled = false;

		AttackEffectSet(EffectTimingType.Force, isEnabled: false);

		attackType = 0;
		attackTime = 0;
		waitTime = 0;
		waitTime_minus = 0;
		subAttckType = 0;
		attackIndex = 0;
		angleNo = 0;
		CountNo = 0;
	}

	/// <summary>
	/// When enabling, starts the current effects whose StartTiming matches. When disabling, ends
	/// those whose EndTiming matches, or all of them for Force. Patterns 1-3 end effects that
	/// started at HitStart with 0 and the rest with 1; every other pattern passes 0.
	/// </summary>
	protected override void AttackEffectSet(EffectTimingType timingType, bool isEnabled = true) {
		if (CurrentAttackEffect == null)
			return;

		for (int i = 0; i < CurrentAttackEffect.Length; i++) {
			if (isEnabled == true) {
				if (CurrentAttackEffect[i].StartTiming == timingType)
					CurrentAttackEffect[i].Effect.StartEffect();
			}
			else if (timingType == EffectTimingType.Force || CurrentAttackEffect[i].EndTiming == timingType) {
				if ((patternNo == 1) || (patternNo == 2) || (patternNo == 3)) {
					if (CurrentAttackEffect[i].StartTiming == EffectTimingType.HitStart)
						CurrentAttackEffect[i].Effect.EndEffect(0);
					else
						CurrentAttackEffect[i].Effect.EndEffect(1);
				}
				else {
					CurrentAttackEffect[i].Effect.EndEffect(0);
				}
			}
		}
	}

	/// <summary>
	/// Disables every active pooled hit and the final hit, and destroys any projectiles and auras
	/// still alive. numEffects at this point still describes the last attack.
	/// </summary>
	void DestroySongEffects() {
		for(int i = 0; i < numEffects; i++) {
			hit[i].SetAttackEnabled(false);

			if (gNote[i] != null) {
				Destroy(gNote[i]);
				gNote[i] = null;
			}

			if (gWhiteAura[i] != null) {
				Destroy(gWhiteAura[i]);
				gWhiteAura[i] = null;
			}
		}

		hFinalHit.SetAttackEnabled(false);
	}

	/// <summary>
	/// In the note patterns, resets only slots whose aura is already null and keeps the camera
	/// shake while any aura remains. Pattern 8 checks slot 0 only, and other patterns just stop the
	/// shake.
	/// </summary>
	void DestroyWarningEffects() {
		if ((patternNo == 4) || (patternNo == 5) || (patternNo == 6) || (patternNo == 7) || (9 <= patternNo)) {
			bool isEnd = true;
			for (int i = 0; i < numEffects; i++) {
				if (gWhiteAura[i] == null) {
					hit[i].SetAttackEnabled(false);
					if (gNote[i] != null) {
						Destroy(gNote[i]);
						gNote[i] = null;
					}
					effect[i].EndEffect(1);
					noteStatus[i] = 0;
				}
				else {
					isEnd = false;
				}
			}

			if (isEnd == true)
				SwipeBattleScript.CameraShake(null);
		}
		else if(patternNo == 8) {
			if(gWhiteAura[0] == null) {
				hFinalHit.SetAttackEnabled(false);
				if (gNote[0] != null) {
					Destroy(gNote[0]);
					gNote[0] = null;
				}
				hFinalEffect.EndEffect(1);
				noteStatus[0] = 0;
				SwipeBattleScript.CameraShake(null);
			}
		}
		else {
			SwipeBattleScript.CameraShake(null);
		}
	}

	/// <summary>
	/// On WaitInit in the note patterns, clears the previous attack, picks this attack's targets
	/// from the sub-parameters, derives the launch timing and starts the aura coroutine. The base
	/// processing runs afterward for every state.
	/// </summary>
	protected override void AttackCoreProc () {
		if(attackStat == EAttackStat.WaitInit) {
			if ((patternNo == 4) || (patternNo == 5) || (patternNo == 6) || (patternNo == 7) || (patternNo == 8) || (9 <= patternNo)) {
				DestroySongEffects();

				SetBossSubAttack();

				startCount = 0;
				hitCount = 0;

				// Value0 selects how targets are chosen; Value1 is a NoteParams index, a
				// PosIndexList index or a note count, depending on that choice.
				subAttckType = (int)BossAttackParam.SubParam.Value0;
				attackNoteIndex = (int)BossAttackParam.SubParam.Value1;

				switch (subAttckType) {
					case 0:
						numEffects = 1;
						noteTargetPos[0] = NoteParams[attackNoteIndex].AttackPos;
						offsetPos[0] = NoteParams[attackNoteIndex].OffsetPos;
						notehitRange[0] = NoteParams[attackNoteIndex].Radius;
						break;
					case 1:
						numEffects = PosIndexList[attackNoteIndex].posIdx.Length;
						for (int i = 0; i < numEffects; i++) {
							noteTargetPos[i] = NoteParams[PosIndexList[attackNoteIndex].posIdx[i]].AttackPos;
							offsetPos[i] = NoteParams[PosIndexList[attackNoteIndex].posIdx[i]].OffsetPos;
							notehitRange[i] = NoteParams[PosIndexList[attackNoteIndex].posIdx[i]].Radius;
						}
						break;
					// Type 2 picks Value1 distinct spots at random by redrawing repeats from 0 to
					// 8, so Value1 must be at most MAX_NUM for the loop to finish.
					case 2:
						numEffects = attackNoteIndex;
						ArrayList wkArray = new ArrayList();

						while (wkArray.Count < numEffects) {
							int index = UnityEngine.Random.Range(0, MAX_NUM); ;

							if (!wkArray.Contains(index)) {
								noteTargetPos[wkArray.Count] = NoteParams[index].AttackPos;
								offsetPos[wkArray.Count] = NoteParams[index].OffsetPos;
								notehitRange[wkArray.Count] = NoteParams[index].Radius;
								wkArray.Add(index);
							}
						}
						wkArray = null;
						break;
				}

				// With HitStartTime 3, FireShotTime 1 and 4 notes, each projectile flies for 2
				// seconds and launches 0.5 seconds after the previous one, so the last launches as
				// the hit window opens.
				AddStartTime = (BossAttackParam.HitStartTime - BossAttackParam.FireShotTime) / numEffects;
				WaitNoteStartWaitTime = BossAttackParam.HitStartTime - BossAttackParam.FireShotTime;

				startNoteStartWaitTime = AddStartTime;
				WaitNoteStartTimeWave = startNoteStartWaitTime;

				// Clears all MAX_NUM slots, since startTime has that length, not just the
				// numEffects in use.
				for (int i = 0; i < startTime.Length; i++) {
					noteStatus[i] = 0;
				}

				StartCoroutine("StartTargetEffect");
			}
		}

		base.AttackCoreProc();
	}

	/// <summary>
	/// Spawns one warning aura per target, spaced by WaitIntroTime divided by numEffects of
	/// unpaused time. Each aura's particle lifetime is set so that later auras last longer.
	/// </summary>
	IEnumerator StartTargetEffect() {
		for(int i = 0; i < numEffects; i++) {
			if(IsDead() || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.LoseSeq || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.Lose) {
				DestroySongEffects();
				yield break;
			}

			// Drops the aura 1.4 units below the target point.
			Vector3 effectPos = noteTargetPos[i] + new Vector3(0.0f, -1.4f, 0.0f);

			gWhiteAura[i] = (GameObject)Instantiate(gWarning, effectPos, Quaternion.identity);
			ParticleDynamicScaler scaler = gWhiteAura[i].GetComponent<ParticleDynamicScaler>();
			// Pattern 8 scales the aura particles by 18/5 = 3.6, all others by 1.
			float baseSphereScale = 5.0f;
			if (patternNo == 8) {
				baseSphereScale = 18.0f;
			}
			else {
				baseSphereScale = 5.0f;
			}

			scaler.particleScale = baseSphereScale / 5.0f;

			ParticleSystem pSystem = gWhiteAura[i].transform.FindChild("ES_01").GetComponent<ParticleSystem>();

			// These locals hide the fields named startTime, AddStartTime and waitTime; the fields
			// are left unchanged here.
			float startTime = BossAttackParam.HitStartTime;
			float waitIntroTime = CurrentAttackParam.WaitIntroTime;

			float AddStartTime = numEffects;
			float WaitNote = BossAttackParam.FireShotTime;

			float noteInterval;
			if (BossAttackParam.UseFire == true)
				noteInterval = startTime - WaitNote;
			else
				noteInterval = startTime;

			float updateStartTime = noteInterval / AddStartTime;
			float waitUpdateTime = waitIntroTime / AddStartTime;

			// With WaitIntroTime 1, HitStartTime 3, FireShotTime 1, fire enabled and 4 notes, the
			// steps are 0.5 and 0.25, so aura 3 lives 1 + 3 - 0.75 + 1.5 = 4.75 seconds.
			float particleStartTime = waitIntroTime + startTime - (waitUpdateTime * i) + (updateStartTime * i);
			pSystem.startLifetime = particleStartTime;

			float waitTime = waitUpdateTime;

			while(waitTime > 0.0f) {
				if(!isTimeStopped && SwipeBattleScript.GetGameStat() != SwipeBattle.GameStat.Pause && SwipeBattleScript.GetGameStat() != SwipeBattle.GameStat.SpecialAttack && SwipeBattleScript.GetGameStat() != SwipeBattle.GameStat.TroopsCutIn) {
					waitTime -= Time.deltaTime;
				}

				yield return null;
			}
		}
	}

	/// <summary>
	/// Broadcasts the pause to every component under the boss and the collision hit. Projectiles
	/// and auras are instantiated without a parent, so they are paused separately through their own
	/// particle systems.
	/// </summary>
	public override void SetPauseParticles(bool isPause) {
		Component[] components = GetComponentsInChildren<Component>();
		for (int i = 0; i < components.Length; i++) {
			components[i].SendMessage("SetPauseParticle", isPause, SendMessageOptions.DontRequireReceiver);
		}

		if (AttackCollisionHit) {
			components = AttackCollisionHit.GetComponentsInChildren<Component>();
			for (int i = 0; i < components.Length; i++) {
				components[i].SendMessage("SetPauseParticle", isPause, SendMessageOptions.DontRequireReceiver);
			}
		}

		if ((patternNo == 4) || (patternNo == 5) || (patternNo == 6) || (patternNo == 7) || (9 <= patternNo)) {
			for (int i = 0; i < numEffects; i++) {
				hit[i].SendMessage("SetPauseParticle", isPause, SendMessageOptions.DontRequireReceiver);
				if (gNote[i] != null) {
					SetPauseParticleSystem(isPause, gNote[i]);
				}

				if (gWhiteAura[i] != null) {
					SetPauseParticleSystem(isPause, gWhiteAura[i]);
				}
			}
		}
		else if (patternNo == 8) {
			hFinalHit.SendMessage("SetPauseParticle", isPause, SendMessageOptions.DontRequireReceiver);
			for (int i = 0; i < numEffects; i++) {
				if (gNote[i] != null) {
					SetPauseParticleSystem(isPause, gNote[i]);
				}

				if (gWhiteAura[i] != null) {
					SetPauseParticleSystem(isPause, gWhiteAura[i]);
				}
			}
		}
	}

	/// <summary>
	/// Hides the particles, deactivates the spawned projectiles and auras, stops the launch and hit
	/// coroutines, and then destroys every spawned object.
	/// </summary>
	public override void HideParticles() {
		Component[] components = GetComponentsInChildren<Component>();
		for (int i = 0; i < components.Length; i++) {
			HideParticle(components[i]);
		}

		if (AttackCollisionHit) {
			components = AttackCollisionHit.GetComponentsInChildren<Component>();
			for (int i = 0; i < components.Length; i++) {
				HideParticle(components[i]);
			}
		}

		if ((patternNo == 4) || (patternNo == 5) || (patternNo == 6) || (patternNo == 7) || (9 <= patternNo)) {
			for (int i = 0; i < numEffects; i++) {
				HideParticle(hit[i]);
				if (gNote[i] != null) {
					gNote[i].SetActive(false);
				}

				if (gWhiteAura[i] != null) {
					gWhiteAura[i].SetActive(false);
				}
			}
		}
		else if (patternNo == 8) {
			HideParticle(hFinalHit);
			for (int i = 0; i < numEffects; i++) {
				if (gNote[i] != null) {
					gNote[i].SetActive(false);
				}

				if (gWhiteAura[i] != null) {
					gWhiteAura[i].SetActive(false);
				}
			}
		}

		StopCoroutine("ShotNote");
		StopCoroutine("NoteHitProc");

		DestroySongEffects();
	}

	/// <summary>
	/// Pauses or resumes the particle systems under the given system, then the ones on its own
	/// object, including their children.
	/// </summary>
	public void SetPauseParticleSystem(bool isPause, ParticleSystem ps) {
		ParticleSystem[] childSystems = ps.GetComponentsInChildren<ParticleSystem>();
		ParticleSystem[] systems = ps.GetComponents<ParticleSystem>();

		for (int i = 0; i < childSystems.Length; i++) {
			if (isPause == true)
				childSystems[i].Pause(true);
			else
				childSystems[i].Play(true);
		}

		for (int i = 0; i < systems.Length; i++) {
			if (isPause == true)
				systems[i].Pause(true);
			else
				systems[i].Play(true);
		}
	}

	/// <summary>
	/// Pauses or resumes every particle system found under the spawned object.
	/// </summary>
	public void SetPauseParticleSystem(bool isPause, GameObject go) {
		ParticleSystem[] childSystems = go.GetComponentsInChildren<ParticleSystem>();

		for (int i = 0; i < childSystems.Length; i++) {
			if (isPause == true)
				childSystems[i].Pause(true);
			else
				childSystems[i].Play(true);
		}
	}

	/// <summary>
	/// Time-over is checked before death, so a time-over returns its own name even if the boss is
	/// also dead.
	/// </summary>
	public override string GetDieSEName() {
		if(SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.TimeOver) {
			return "SE_225";

		} else if(IsDead() == true) {
			return "SE_221";

		} else {
			return "SE_226";
		}
	}
}
