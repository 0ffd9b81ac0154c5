/*
 * Drives a boss attack whose main collision is joined by extra flame hit objects, picked by
 * m_boss_action_no: action 6 uses flame 0, action 11 flames 0 and 1, and action 12 all seven.
 * ChildAwakeInhert caches the flames. CheckHitEnabled then turns elapsed attack time into three
 * one-shot steps: launch at FireShotTime, hits on at HitStartTime and hits off at HitEndTime.
 * AttackEffectSet starts or ends the chosen flames' effects together with the attack's own,
 * EndAttackHitAndEffects tears everything down, and pause and hide requests reach the same flames.
 */
using UnityEngine;

public class SwipeBossWyvern : SwipeBossBase
{
	/// <summary>
	/// Index i here and in fireParam refer to the same child object, SYS_Hit05_i.
	/// </summary>
	private SwipeBossFire[] fireList;
	private SwipeBossEffect[] fireParam;

	protected override void ChildAwakeInhert()
	{
		//火炎
		fireList = new SwipeBossFire[7];
		fireParam = new SwipeBossEffect[7];
		
		// Each of the seven children must exist and carry both components, since nothing here
		// checks for null.
		for(int fire_no=0; fire_no<7; fire_no++) {
			GameObject fireobj = transform.FindChild("SYS_Hit05_"+fire_no).gameObject;
			fireList[fire_no] = fireobj.GetComponent<SwipeBossFire>();
			fireParam[fire_no] = fireobj.GetComponent<SwipeBossEffect>();
		}
	}
	
	/// <summary>
	/// Elapsed time is AttackTime minus AttackTimer; m_IsAtkEnable and m_bIsFireInit make each step
	/// act once per attack, however often this runs.
	/// </summary>
	protected override void CheckHitEnabled()
	{
		//開始時間
		if(BossAttackParam.AttackTime - AttackTimer >= BossAttackParam.HitEndTime) {
			if(m_IsAtkEnable) {
				if(AttackCollisionHit) {
					//当たり判定オフ
					AttackCollisionHit.SetAttackEnabled(false);
					
					//エフェクトも消す
					AttackEffectSet(EffectTimingType.HitEnd, true);
					// Called with true then false so effects set to start at HitEnd begin and
					// those set to end there stop.
					AttackEffectSet(EffectTimingType.HitEnd, false);
					
					//火炎終了
					if(m_boss_action_no == 6) {
						fireList[0].SetAttackEnabled(false);
					}
					else if(m_boss_action_no == 11) {
						for(int i = 0; i < 2; i++) {
							fireList[i].SetAttackEnabled(false);
						}
					}
					else if(m_boss_action_no == 12) {
						for(int i = 0; i < 7; i++) {
							fireList[i].SetAttackEnabled(false);
						}
					}
				}
				
				//当たり判定オフ
				m_IsAtkEnable = false;
				m_bIsFireInit = false;
			}
		}
		else {
			// The launch needs UseFire and runs at most once until m_bIsFireInit is cleared, at
			// HitEnd or by the teardown.
			if(BossAttackParam.UseFire && BossAttackParam.AttackTime - AttackTimer >= BossAttackParam.FireShotTime && !m_bIsFireInit) {
				if(AttackCollisionHit) {//発射
					m_bIsFireInit = true;
					
					//炎のポジション、飛ばす先の位置をここで調整してください
					Vector3 startpos = TransformComponent.position;
					// Both ends start at the boss position; the lane branches below shift x, the
					// start is then pushed 50 further along z, and the main flame flies for
					// HitEndTime minus FireShotTime, e.g. a shot at 1 with the end at 3 gives 2
					// seconds.
					Vector3 endpos = TransformComponent.position;
					
					//左右方向を-15を加えて表面に出す
					if(m_boss_action_no == 4 || ((m_boss_action_no == 9 && m_atkEnemyNo == 0) || (m_boss_action_no ==10 && m_atkEnemyNo == 1))) {
						// Left lane: action 4, or action 9 against enemy 0, or action 10 against
						// enemy 1; the target comes 15 nearer in z. The next branch mirrors this
						// at x = 7.
						startpos.x = -7.0f;
						endpos.x = -7.0f;
						endpos.z -= 15.0f;
					}
					else if(m_boss_action_no == 5 || ((m_boss_action_no == 9 && m_atkEnemyNo == 1) || (m_boss_action_no ==10 && m_atkEnemyNo == 0))) {
						startpos.x = 7.0f;
						endpos.x = 7.0f;
						endpos.z -= 15.0f;
					}
					else if(m_boss_action_no == 6) {
						startpos.x = 3.0f;
						endpos.x = 3.0f;
					}
					
					//改修★（パーティクルの向き・位置調整）
					startpos.z += 50.0f;//距離をかなり離す。整合性考慮なので例外対応しないので注意！
					
					(AttackCollisionHit as SwipeBossFire).ShotFromToTarget(startpos, BossAttackParam.HitEndTime - BossAttackParam.FireShotTime, endpos);
					
					//エフェクトも出す
					AttackEffectSet(EffectTimingType.ShotFire, true);
					AttackEffectSet(EffectTimingType.ShotFire, false);
					
					//火炎開始
					if(m_boss_action_no == 6) {
						// The flames take the main collision's attack parameters, so they hit with
						// the same values.
						fireList[0].SetAttackParam(AttackCollisionHit.GetAttackParam());
					}
					else if(m_boss_action_no == 11) {
						for(int i = 0; i < 2; i++) {
							fireList[i].SetAttackParam(AttackCollisionHit.GetAttackParam());
						}
					}
					else if(m_boss_action_no == 12) {
						for(int i = 0; i < 7; i++) {
							fireList[i].SetAttackParam(AttackCollisionHit.GetAttackParam());
						}
					}
					
					// 火炎位置
					if(m_boss_action_no == 6) {
						startpos.x = -3.0f;endpos.x = -3.0f;
						fireList[0].ShotFromToTarget(startpos, BossAttackParam.HitEndTime - BossAttackParam.FireShotTime, endpos);
					}
					else if(m_boss_action_no == 11) {
						// The flames start at x = -50 and 50 and both fly to the unshifted boss
						// position.
						startpos.x = -50.0f;
						fireList[0].ShotFromToTarget(startpos, BossAttackParam.HitEndTime - BossAttackParam.FireShotTime, endpos);
						startpos.x = 50.0f;
						fireList[1].ShotFromToTarget(startpos, BossAttackParam.HitEndTime - BossAttackParam.FireShotTime, endpos);
					}
					else if(m_boss_action_no == 12) {
						// Undoes the 50 added earlier, so the seven start points sit around the
						// boss itself.
						startpos.z -= 50.0f;
						
						Vector3 vec;
						for(int i = 0; i < 7; i++) {
							// FIREPOS rows are (x, z) offsets: row 0 starts flame 0 at boss x +
							// 50, z + 50, and row 6 starts at boss x, z - 50; y stays at the boss
							// height and every flame targets the boss position.
							vec.x = startpos.x + FIREPOS[i,0];
							vec.z = startpos.z + FIREPOS[i,1];
							vec.y = startpos.y;
							fireList[i].ShotFromToTarget(vec, BossAttackParam.HitEndTime - BossAttackParam.FireShotTime, endpos);
						}
					}
				}
			}
			
			//攻撃開始
			if(BossAttackParam.AttackTime - AttackTimer >= BossAttackParam.HitStartTime) {
				// m_IsAtkEnable is set even without a collision, so the HitEnd step still clears
				// it once.
				if(!m_IsAtkEnable) {
					if(AttackCollisionHit) {
						//当たり判定オン
						AttackCollisionHit.SetAttackEnabled(true);
						
						//火炎開始
						if(m_boss_action_no == 6) {
							fireList[0].SetAttackEnabled(true);
						}
						else if(m_boss_action_no == 11) {
							for(int i = 0; i < 2; i++) {
								fireList[i].SetAttackEnabled(true);
							}
						}
						else if(m_boss_action_no == 12) {
							for(int i = 0; i < 7; i++) {
								fireList[i].SetAttackEnabled(true);
							}
						}
						
						//エフェクトも出す
						AttackEffectSet(EffectTimingType.HitStart, true);
						AttackEffectSet(EffectTimingType.HitStart, false);
					}
					m_IsAtkEnable = true;
				}
			}
		}
	}

	//エフェクトON/OFFコントロール
	protected override void AttackEffectSet(EffectTimingType timingtype, bool flag=true)
	{
		// Without an effect list nothing starts or stops, including the flame effects, which are
		// only touched alongside a matching entry.
		if(CurrentAttackEffect != null) {
			for(int i = 0; i < CurrentAttackEffect.Length; i++) {
				if(flag) {
					if(CurrentAttackEffect[i].StartTiming == timingtype) {
						CurrentAttackEffect[i].Effect.StartEffect();
						if(m_boss_action_no == 6) {
							fireParam[0].StartEffect();
						}
						else if(m_boss_action_no == 11) {
							for(int j = 0; j < 2; j++) {
								fireParam[j].StartEffect();
							}
						}
						else if(m_boss_action_no == 12) {
							for(int j = 0; j < 7; j++) {
								fireParam[j].StartEffect();
							}
						}
					}
				}
				else {
					// Force ends every entry regardless of its EndTiming, which is how the
					// teardown stops all effects.
					if(timingtype == EffectTimingType.Force || CurrentAttackEffect[i].EndTiming == timingtype) {
						CurrentAttackEffect[i].Effect.EndEffect();
						if(m_boss_action_no == 6) {
							fireParam[0].EndEffect();
						}
						else if(m_boss_action_no == 11) {
							for(int j = 0; j < 2; j++) {
								fireParam[j].EndEffect();
							}
						}
						else if(m_boss_action_no == 12) {
							for(int j = 0; j < 7; j++) {
								fireParam[j].EndEffect();
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Turns off the hit and the action's flames only if the hit was on, then force-ends all
	/// effects and zeros the base class's attack window times.
	/// </summary>
	protected override void EndAttackHitAndEffects()
	{
		if(m_IsAtkEnable) {
			if(AttackCollisionHit) {
				AttackCollisionHit.SetAttackEnabled(false);
				
				//火炎
				if(m_boss_action_no == 6) {
					fireList[0].SetAttackEnabled(false);
				}
				else if(m_boss_action_no == 11) {
					for(int i = 0; i < 2; i++) {
						fireList[i].SetAttackEnabled(false);
					}
				}
				else if(m_boss_action_no == 12) {
					for(int i = 0; i < 7; i++) {
						fireList[i].SetAttackEnabled(false);
					}
				}
			}
			m_IsAtkEnable = false;
		}

		// Reset even when the hit never started, so an attack interrupted after its shot can
		// shoot again next time.
		m_bIsFireInit = false;

		//エフェクトも終了
		AttackEffectSet(EffectTimingType.Force, false);
		
		// 攻撃開始終了時間（リセット）
		bodyAttackStartTime  = 0;
		bodyAttackEndTime    = 0;
		tubeAttackStartTime1 = 0;
		tubeAttackEndTime1   = 0;
		tubeAttackStartTime2 = 0;
		tubeAttackEndTime2   = 0;
		fireAttackStartTime  = 0;
		fireAttackEndTime    = 0;
	}
	
	public override void SetPauseParticles(bool is_pause)
	{
		Component[] comps = this.GetComponentsInChildren<Component>();
		foreach(Component comp in comps){
			// DontRequireReceiver lets the message pass components with no SetPauseParticle method
			// without an error.
			comp.SendMessage("SetPauseParticle", is_pause, SendMessageOptions.DontRequireReceiver);
		}
		if(AttackCollisionHit) {
			comps = AttackCollisionHit.GetComponentsInChildren<Component>();
			foreach(Component comp in comps){
				comp.SendMessage("SetPauseParticle", is_pause, SendMessageOptions.DontRequireReceiver);
			}
			// 火炎
			if(m_boss_action_no == 6) {
				fireList[0].SendMessage("SetPauseParticle", is_pause, SendMessageOptions.DontRequireReceiver);
			}
			else if(m_boss_action_no == 11) {
				for(int i = 0; i < 2; i++) {
					fireList[i].SendMessage("SetPauseParticle", is_pause, SendMessageOptions.DontRequireReceiver);
				}
			}
			else if(m_boss_action_no == 12) {
				for(int i = 0; i < 7; i++) {
					fireList[i].SendMessage("SetPauseParticle", is_pause, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	//パーティクル発火をすべて止める
	public override void HideParticles()
	{
		Component[] comps = this.GetComponentsInChildren<Component>();
		foreach(Component comp in comps){
			// HideParticle runs for every component of the boss hierarchy, then for those of the
			// attack collision, then for the action's flames.
			HideParticle(comp);
		}
		if(AttackCollisionHit) {
			comps = AttackCollisionHit.GetComponentsInChildren<Component>();
			foreach(Component comp in comps){
				HideParticle(comp);
			}
			// 火炎
			if(m_boss_action_no == 6) {//火炎吹き３発
				HideParticle(fireList[0]);
			}
			else if(m_boss_action_no == 11) {
				for(int i = 0; i < 2; i++) {
					HideParticle(fireList[i]);
				}
			}
			else if(m_boss_action_no == 12) {
				for(int i = 0; i < 7; i++) {
					HideParticle(fireList[i]);
				}
			}
		}
	}
	
	// 火炎位置オフセット
	private static float[,] FIREPOS = new float[7,2] {
		{ 50.0f, 50.0f},
		{-50.0f, 50.0f},
		{ 50.0f,  0.0f},
		{-50.0f,  0.0f},
		{ 50.0f,-50.0f},
		{-50.0f,-50.0f},
		{  0.0f,-50.0f},
	};
}
