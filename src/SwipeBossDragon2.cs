/*
 * Strikes several ground points at once for attack IDs 4, 8, 9 and 10. At WaitInit, AttackCoreProc
 * fills TargetPosition with random enemy positions or a fixed square around the boss, then
 * StartTargetEffect spawns a warning marker on each point in turn. When the hit window opens,
 * CheckHitEnabled moves one child hit volume and effect onto each point, enables them and destroys
 * the markers; at hit end it disables them. EndAttackHitAndEffects stops the markers and area hits
 * when the attack finishes. The pause and hide handlers also reach the area hits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/////////////////////////////////////////////////////////////////////////
/// <summary>
/// ドラゴン　猛焼つ波状災槽＆降球皆破
/// </summary>
public class SwipeBossDragon2 : SwipeBossBase
{
	/// <summary>
	/// This is the offset of each fixed target point from the boss along the x and z axes.
	/// </summary>
	const float EffectRadian = 15.0f;	//ターゲットエフェクトの配置半径
	const float EffectRadius = 5.0f;	//ターゲットエフェクトの規模
	const float TargetMinDistance = 35.0f;		//攻撃対象距離の最小値

	/// <summary>
	/// The slot arrays hold RandomTargetSetMaxNum + 1 entries, which is four. This matches the four
	/// points of each fixed layout and the four SYS_Hit05_ children.
	/// </summary>
	const int RandomTargetSetMaxNum = 3;		//ランダム対象の選択数

	//凡攻撃判定
	SwipeBossHit[] EffectHit;
	//凡エフェクト
	SwipeBossEffect[] EffectSet;

	//ターゲット表示エフェクト
	GameObject TargetEffectObject;

	//ターゲット表示エフェクトに当たるプレハブ
	GameObject[] TargetEffectInstObject;

	//決められたターゲットの位置
	Vector3[] TargetPosition;

	//決められたターゲットの数
	int CurrentTargetNum;




	//固定ターゲットの配置リスト
	static Vector3[] ScatteringTargetPosList = {
		new Vector3(-EffectRadian, 0 , -EffectRadian),
		new Vector3(EffectRadian, 0 ,-EffectRadian),
		new Vector3(-EffectRadian, 0 , EffectRadian),
		new Vector3(EffectRadian, 0 , EffectRadian)
	};

	//疎な配置リスト
	static Vector3[] ScatteringTargetPosList2 = {
		new Vector3(EffectRadian, 0 , 0),
		new Vector3(-EffectRadian, 0 , 0),
		new Vector3(0, 0 , -EffectRadian),
		new Vector3(0, 0 , EffectRadian)
	};




	/// <summary>
	/// 行動Awake時点で呼ばれる
	/// </summary>
	protected override void ChildAwakeInhert()
	{
		// Slot i is bound to the hit and effect components on child SYS_Hit05_i, so
		// TargetPosition[i] places that child.
		EffectHit = new SwipeBossHit[RandomTargetSetMaxNum + 1];
		EffectSet = new SwipeBossEffect[RandomTargetSetMaxNum + 1];
		TargetEffectInstObject = new GameObject[RandomTargetSetMaxNum + 1];
		TargetPosition = new Vector3[RandomTargetSetMaxNum + 1];
		for (int i = 0; i < RandomTargetSetMaxNum + 1; i++)
		{
			//凡攻撃判定
			GameObject ATKObj = transform.FindChild("SYS_Hit05_" + i.ToString()).gameObject;
			EffectHit[i] = ATKObj.GetComponent<SwipeBossHit>();
			EffectSet[i] = ATKObj.GetComponent<SwipeBossEffect>();
		}
		//ターゲットプレハブはリソースから動的ロードするため、ここからのGetComponentは出来ない
		TargetEffectObject = (GameObject)TelretiaAssetBundle.Load("Effects/Misc/E_Warning01");
	}

	/// <summary>
	/// 攻撃有効判定処理
	/// </summary>
	protected override void CheckHitEnabled()
	{
		// The elapsed-time phases match the single-target version. The area hits are switched only
		// for the first CurrentTargetNum slots, which are set at WaitInit.
		if (BossAttackParam.AttackTime - AttackTimer >= BossAttackParam.HitEndTime)
		{
			//攻撃判定を停止
			if (IsHitEnabled)
			{
				if (AttackCollisionHit)
				{
					AttackCollisionHit.SetAttackEnabled(false);
					AttackEffectSet(EffectTimingType.HitEnd, true);
					AttackEffectSet(EffectTimingType.HitEnd, false);
				}

				//複数機能に対応
				if (BossAttackID == 4 || BossAttackID == 8 || BossAttackID == 9 || BossAttackID == 10)
				{
					for (int i = 0; i < CurrentTargetNum; i++)
					{
						// EndEffect with its default argument puts each effect into its lingering
						// state, so it fades over each slot's StopDelay.
						EffectHit[i].SetAttackEnabled(false);
						EffectSet[i].EndEffect();
					}
				}
				IsHitEnabled = false;
				IsFireOn = false;
			}
		}
		else if (BossAttackParam.AttackTime - AttackTimer >= BossAttackParam.HitStartTime)
		{
			if (!IsHitEnabled)
			{
				if (AttackCollisionHit)
				{
					AttackCollisionHit.SetAttackEnabled(true);
					AttackEffectSet(EffectTimingType.HitStart, true);
					AttackEffectSet(EffectTimingType.HitStart, false);
				}

				//複数機能に対応
				if (BossAttackID == 4 || BossAttackID == 8 || BossAttackID == 9 || BossAttackID == 10)
				{
					for (int i = 0; i < CurrentTargetNum; i++)
					{
						// Each area hit takes the current attack's parameters and is placed only
						// now. The positions were captured at WaitInit, so units that moved since
						// are not followed.
						EffectHit[i].SetAttackParam(BossParameter);
						EffectHit[i].transform.position = TargetPosition[i];
						EffectSet[i].transform.position = TargetPosition[i];
						EffectHit[i].SetAttackEnabled(true);
						EffectSet[i].StartEffect();
						// Stopping the marker coroutine here keeps it from spawning another marker
						// after the area hits have taken over.
						StopCoroutine("StartTargetEffect");
						Destroy(TargetEffectInstObject[i]);
						TargetEffectInstObject[i] = null;
					}
				}
				IsHitEnabled = true;
			}
		}
		else if (BossAttackParam.UseFire && BossAttackParam.AttackTime - AttackTimer >= BossAttackParam.FireShotTime)
		{
			//攻撃判定出現前に火球を飛ばす
			if (!IsFireOn && AttackCollisionHit)
			{
				// The breath shot aims at the base's current target, not at the area points.
				IsFireOn = true;
				((SwipeBossFire)AttackCollisionHit).ShotToTarget(GetTarget().TransformComponent.position, BossAttackParam.HitStartTime - BossAttackParam.FireShotTime);
				AttackEffectSet(EffectTimingType.ShotFire, true);
				AttackEffectSet(EffectTimingType.ShotFire, false);
			}
		}
	}

	/// <summary>
	/// 行動コア処理の基底
	/// </summary>
	protected override void AttackCoreProc()
	{
		// 行動対象
		//		244:ドラゴン　猛焼つ波状災槽＆ディプレイ
		//		252:ドラゴン　降球皆破＆ディプレイ
		//		253:ドラゴン　降球皆破２＆ディプレイ
		//		254:ドラゴン　降球皆破３ー１＆ディプレイ

		if (BossAttackID == 4 || BossAttackID == 8 || BossAttackID == 9 || BossAttackID == 10)
		{
			// Points are chosen once. ID 4 takes one random enemy and ID 8 up to three. ID 9 takes
			// the four diagonal points and ID 10 the four axis points, each 15 units from the boss
			// on each offset axis.
			if (AttackStep == EAttackStat.WaitInit)
			{

				//機能ごとに、攻撃ターゲットをセットする
				if (BossAttackID == 4 /*猛焼つ波状災槽*/)
				{
					CurrentTargetNum = GetRandomTarget(1);
				}
				else if (BossAttackID == 8 /*降球皆破*/)
				{
					CurrentTargetNum = GetRandomTarget(RandomTargetSetMaxNum);
				}
				else if (BossAttackID == 9 /*降球皆破2*/)
				{
					CurrentTargetNum = RandomTargetSetMaxNum+1;
					for (int i = 0; i < RandomTargetSetMaxNum+1; i++)
					{
						TargetPosition[i] = ScatteringTargetPosList[i] + this.transform.position;
					}
				}
				else if (BossAttackID == 10 /*降球皆破3*/)
				{
					CurrentTargetNum = RandomTargetSetMaxNum + 1;
					for (int i = 0; i < RandomTargetSetMaxNum + 1; i++)
					{
						TargetPosition[i] = ScatteringTargetPosList2[i] + this.transform.position;
					}
				}
				else
				{
					CurrentTargetNum = 0;
				}


				//仮ターゲットが不足した場合は動作しない
				if (CurrentTargetNum == 0)
				{
					//打ち切る可能性があるため、攻撃登録終了処理を呼ぶ
					SetBossAttack(3);
					// SetBossAttack(3) runs when no point was found, and the base step is skipped.
					return;
				}

				//攻撃サブ処理の開始
				SetBossSubAttack();
				// The coroutine is started by name so that StopCoroutine("StartTargetEffect") in
				// the other methods can stop it.
				StartCoroutine("StartTargetEffect");
			}
		}


		base.AttackCoreProc();
	}

	//仮ターゲットの生成
	IEnumerator StartTargetEffect()
	{
		// One marker appears per interval of WaitIntroTime / CurrentTargetNum.
		for (int i = 0; i < CurrentTargetNum; i++)
		{
			TargetEffectInstObject[i] = (GameObject)Instantiate(TargetEffectObject, TargetPosition[i], Quaternion.identity);

			//水平方向にのみ拡大
			ParticleDynamicScaler ParScaler = TargetEffectInstObject[i].GetComponent<ParticleDynamicScaler>();
			ParScaler.particleScale = 1.0f;

			//_ContactDistが発射時間と同じになるように調整
			ParticleSystem part = TargetEffectInstObject[i].transform.FindChild("ES_01").GetComponent<ParticleSystem>();
			// Lifetime shrinks by one interval per marker, so spawn time plus lifetime equals
			// WaitIntroTime + HitStartTime for every marker. With WaitIntroTime 1.2, HitStartTime
			// 0.6 and three targets, markers spawned at 0, 0.4 and 0.8 s live 1.8, 1.4 and 1.0 s,
			// so all end at 1.8 s.
			part.startLifetime = CurrentAttackParam.WaitIntroTime + BossAttackParam.HitStartTime - (CurrentAttackParam.WaitIntroTime / CurrentTargetNum) * i;	
			
			yield return new WaitForSeconds(CurrentAttackParam.WaitIntroTime / CurrentTargetNum);
		}
	}

	/// <summary>
	/// 最終的な攻撃終了の処理(攻撃判定やエフェクトがまだ残っている場合はこちら)
	/// </summary>
	protected override void EndAttackHitAndEffects()
	{
		//ここから例外処理
		//攻撃判定のみ停止
		if (IsHitEnabled)
		{
			if (AttackCollisionHit)
			{
				AttackCollisionHit.SetAttackEnabled(false);
			}
			IsHitEnabled = false;
		}
		IsFireOn = false;

		//ターゲット演出を解除
		if (BossAttackID == 4 || BossAttackID == 8 || BossAttackID == 9 || BossAttackID == 10)
		{
			// The coroutine is stopped before the loop so no marker spawns after cleanup. Markers
			// may not all exist yet, hence the null check.
			StopCoroutine("StartTargetEffect");
			for (int i = 0; i < CurrentTargetNum; i++)
			{
				EffectHit[i].SetAttackEnabled(false);
				if (TargetEffectInstObject[i] != null)
				{
					Destroy(TargetEffectInstObject[i]);
					TargetEffectInstObject[i] = null;
				}
			}
		}
		AttackEffectSet(EffectTimingType.Force, false);
		//例外処理はここまで


		AttackTimingAttackStarted = 0;
		// All attack timing counters are zeroed for the next attack.
		AttackTimingSkillIn = 0;
		AttackTimingChargeOver = 0;
		AttackTimingLoopEnded = 0;
		AttackTimingHitStart = 0;
		AttackTimingFireShot = 0;
		AttackTimingHitEnd = 0;
		AttackTimingAttackEnded = 0;
	}

	/// <summary>
	/// ポーズ処理
	/// </summary>
	public override void SetPauseParticles(bool bPause)
	{
		//自分のエフェクト
		Component[] components = GetComponentsInChildren<Component>();
		for (int i = 0; i < components.Length; i++)
		{
			// SendMessage with DontRequireReceiver reaches every component that defines
			// SetPauseParticle, such as SwipeBossEffect and SwipeBossHit, and the rest ignore it.
			components[i].SendMessage("SetPauseParticle", bPause, SendMessageOptions.DontRequireReceiver);
		}
		//発射火球のエフェクト
		if (AttackCollisionHit)
		{
			components = AttackCollisionHit.GetComponentsInChildren<Component>();
			for (int i = 0; i < components.Length; i++)
			{
				components[i].SendMessage("SetPauseParticle", bPause, SendMessageOptions.DontRequireReceiver);
			}
		}

		//降球皆破
		if (BossAttackID == 4 || BossAttackID == 8 || BossAttackID == 9 || BossAttackID == 10)
		{
			// The area hits in use also receive the pause flag, which SwipeBossHit stores.
			for (int i = 0; i < CurrentTargetNum; i++)
			{
				EffectHit[i].SendMessage("SetPauseParticle", bPause, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// 立て続けの死亡処理を参照できないので応急処置
	/// 战斗重新开始时粒子叠加backup
	/// </summary>
	public override void HideParticles()
	{
		// The base HideParticle is applied to every component of the boss, of the fired object and
		// of the area hits in use.
		Component[] components = GetComponentsInChildren<Component>();
		foreach (Component cp in components)
		{
			HideParticle(cp);
		}
		if (AttackCollisionHit)
		{
			components = AttackCollisionHit.GetComponentsInChildren<Component>();
			foreach (Component cp in components)
			{
				HideParticle(cp);
			}
		}

		//降球皆破
		if (BossAttackID == 4 || BossAttackID == 8 || BossAttackID == 9 || BossAttackID == 10)
		{
			for (int i = 0; i < CurrentTargetNum; i++)
			{
				HideParticle(EffectHit[i]);
			}
		}
	}

	/// <summary>
	/// ランダムでターゲットをつける
	/// </summary>
	int GetRandomTarget(int targetMaxNum)
	{
		int num = 0;
		UnitBase uBoss = null;
		// This uses the same filter as the farthest-target search: living enemy soldiers and kings
		// within TargetMinDistance of the boss.
		List<UnitBase> list = SwipeBattleScript.GetUnitList(delegate(UnitBase target) { return (target.IsSoldier() || target.IsKing()) && !target.IsDead() && (target.PlayerNumber == GetEnemyPlayerNumber()) && Vector3.Distance(target.transform.position, this.transform.position) < TargetMinDistance; });

		for (int i = 0; i < list.Count; i++)
		{
			// The first king is set aside so soldiers are chosen first.
			if (list[i].IsKing())
			{
				uBoss = list[i];
				list.RemoveAt(i);
				break;
			}
		}

		// Soldiers are drawn at random without repeats until targetMaxNum is reached or none
		// remain. The int Random.Range excludes its upper bound, so the index is always in the
		// list.
		while (list.Count > 0 && num < targetMaxNum)
		{
			int nSelect = Random.Range(0, list.Count);
			TargetPosition[num++] = list[nSelect].transform.position;
			list.RemoveAt(nSelect);
		}
		// One king slot fills a shortfall. With targetMaxNum 3, two soldiers and a king in range
		// give three points, with the king last. With no soldiers and no king the result is 0.
		if (num < targetMaxNum && uBoss != null)
		{
			TargetPosition[num++] = uBoss.transform.position;
		}

		//n体の生存した兵士を得る。足りない場合は王を入れる。
		return num;
	}



}//クラス定義終わり
