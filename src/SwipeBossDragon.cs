/*
 * Turns the boss toward a chosen enemy before an aimed attack lands, then back toward
 * BossMainTrans after the last sequence's hit window closes. This applies to attack IDs 3, 7, 8
 * and 9. AttackCoreProc picks the target through GetFarTarget, which stores it in AttackPos, and
 * starts the first turn. CheckHitEnabled works from elapsed attack time: it switches the hit
 * collider and effects, launches the fire shot at AttackPos and runs the return turn. Both turns
 * share StartRot, DestRot and TargetMovingTime.
 */
using UnityEngine;
using System.Collections.Generic;

/////////////////////////////////////////////////////////////////////////
/// <summary>
/// ドラゴン　X字斬り
/// </summary>
public class SwipeBossDragon : SwipeBossBase
{
	const float TargetMinDistance = 35.0f;		//攻撃対象距離の最小値
	const int FarTargetMaxNum = 2;				//遠距離攻撃の対象数

	Vector3 AttackPos;
	bool IsAimingTarget;
	float TargetMovingTime;

	Quaternion StartRot = new Quaternion();
	Quaternion DestRot = new Quaternion();

	/// <summary>
	/// 攻撃有効判定処理
	/// </summary>
	protected override void CheckHitEnabled()
	{
		// Elapsed time is AttackTime minus the remaining AttackTimer. The latest phase is tested
		// first, so past HitEndTime only the end branch runs, and the fire branch can run only
		// before HitStartTime.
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
				IsHitEnabled = false;
				IsFireOn = false;
				// The return turn is set up on the first frame past HitEndTime of the last
				// sequence. It lasts the recovery span AttackTime - HitEndTime of BossParameter.
				if (IsAimingTarget && CurrentAttackSeqIndex + 1 >= CurrentAttackParam.AttackBaseParam.Length)
				{
					StartRot = this.transform.rotation;
					DestRot = Quaternion.LookRotation(BossMainTrans.position - this.transform.position);
					TargetMovingTime = BossParameter.AttackTime - BossParameter.HitEndTime;
				}
			}
			else if (IsAimingTarget && TargetMovingTime > 0.0f)
			{
				// The factor is remaining/total, so the turn runs from StartRot at 1 to DestRot at
				// 0. For example, with a 0.5 s span and 0.25 s left, the boss is halfway round.
				this.transform.rotation = Quaternion.Lerp(DestRot, StartRot, TargetMovingTime / (BossParameter.AttackTime - BossParameter.HitEndTime));
				TargetMovingTime -= Time.deltaTime;
			}
		}
		else if (BossAttackParam.AttackTime - AttackTimer >= BossAttackParam.HitStartTime)
		{
			//攻撃判定を有効化
			if (!IsHitEnabled)
			{
				if (AttackCollisionHit)
				{
					AttackCollisionHit.SetAttackEnabled(true);
					AttackEffectSet(EffectTimingType.HitStart, true);
					AttackEffectSet(EffectTimingType.HitStart, false);
				}
				IsHitEnabled = true;
			}
		}
		else if (BossAttackParam.UseFire && BossAttackParam.AttackTime - AttackTimer >= BossAttackParam.FireShotTime)
		{
			//攻撃判定出現前に火球を飛ばす
			if (!IsFireOn && AttackCollisionHit)
			{
				// The flight time HitStartTime - FireShotTime makes the fire arrive as the hit
				// opens. For example, a shot at 0.8 s with the hit at 1.2 s flies for 0.4 s.
				// IsFireOn limits this to one shot until the hit ends.
				IsFireOn = true;
				((SwipeBossFire)AttackCollisionHit).ShotToTarget(AttackPos, BossAttackParam.HitStartTime - BossAttackParam.FireShotTime);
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
		//		195:ドラゴン　回転斬り
		//		196:ドラゴン　交差斬り
		//		197:ドラゴン　ブレス(3方向)
		//		200:ドラゴン　足払い(向き固定)
		if (BossAttackID == 3 || BossAttackID == 7 || BossAttackID == 8 || BossAttackID == 9)
		{
			// The target is chosen once per sequence. IDs 3 and 9 take the farthest soldier with
			// the king as fallback, 8 takes only the king, and 7 takes only soldiers.
			if (AttackStep == EAttackStat.AttackSeqLoop)
			{
				IsAimingTarget = false;
				//攻撃最初の攻撃シーケンス時に、向きを決める
				if (BossAttackID == 3 /*回転斬り*/ || BossAttackID == 9 /*足払い*/)
				{
					IsAimingTarget = GetFarTarget(false, false);
				}
				else if (BossAttackID == 8 /*ブレス(3方向)*/)
				{
					IsAimingTarget = GetFarTarget(true, false);
				}
				else if (BossAttackID == 7 /*交差斬り*/)
				{
					IsAimingTarget = GetFarTarget(false, true);
				}

				// With no target after the first sequence, the timer is set so elapsed equals
				// HitEndTime and IsHitEnabled is raised. The next CheckHitEnabled then runs its
				// end branch, and since the index is now the last one, it starts the turn back.
				// Otherwise SetBossAttack(2) ends the attack. Both paths skip the base step.
				if (!IsAimingTarget)
				{
					//対象がない場合はとりあえず終了
					if (CurrentAttackSeqIndex > 0)
					{
						//攻撃終了シーケンスへ移行
						AttackTimer = BossAttackParam.AttackTime - BossAttackParam.HitEndTime;
						AttackStep = EAttackStat.WaitAttack;
						IsHitEnabled = true;
						CurrentAttackSeqIndex = CurrentAttackParam.AttackBaseParam.Length - 1;
						IsAimingTarget = true;
						//ここで打ち切るとアニメーションとの同期が崩れるので一旦返却
						return;
					}
					else
					{
						//攻撃せずに終了
						SetBossAttack(2);
						return;
					}
				}


				//攻撃サブ処理の開始
				StartRot = this.transform.rotation;
				// The turn lasts until the fire shot for breath attacks or until hit start
				// otherwise, so the boss faces AttackPos when the attack lands.
				DestRot = Quaternion.LookRotation(AttackPos - this.transform.position);
				SetBossSubAttack();

				//用途に応じた動き出し時間
				if (BossParameter.UseFire)
				{
					//火球ブレス系
					TargetMovingTime = BossParameter.FireShotTime;
				}
				else
				{
					//物理攻撃系
					TargetMovingTime = BossParameter.HitStartTime;
				}
			}
			else if (AttackStep == EAttackStat.WaitAttack && IsAimingTarget && TargetMovingTime > 0.0f)
			{
				if (BossParameter.UseFire)
				{
					this.transform.rotation = Quaternion.Lerp(DestRot, StartRot, TargetMovingTime / BossParameter.FireShotTime);
				}
				else
				{
					this.transform.rotation = Quaternion.Lerp(DestRot, StartRot, TargetMovingTime / BossParameter.HitStartTime);
				}
				TargetMovingTime -= Time.deltaTime;
			}
		}


		base.AttackCoreProc();
	}

	//最も遠くの対象
	bool GetFarTarget(bool forceKing = false, bool forceBoss = false)
	{
		float nMaxLength = -100000.0f;
		int nSelect = -1;
		Vector3 BasePos = this.transform.position;
		UnitBase uBoss = null;
		List<UnitBase> list = SwipeBattleScript.GetUnitList(delegate(UnitBase target) { return (target.IsSoldier() || target.IsKing()) && !target.IsDead() && (target.PlayerNumber == GetEnemyPlayerNumber()) && Vector3.Distance(target.transform.position, BasePos) < TargetMinDistance; });

		for (int i = 0; i < list.Count; i++)
		{
			// Only the first king counts. With forceKing it is the target at once. Otherwise it is
			// removed so the farthest search covers only soldiers, and it is kept in uBoss as the
			// fallback unless forceBoss is set.
			if (list[i].IsKing())
			{
				uBoss = list[i];
				//指定オプションによる取り扱い
				if (forceKing)
				{
					AttackPos = uBoss.transform.position;
					return true;
				}
				else
				{
					list.RemoveAt(i);
				}
				break;
			}
		}
		if (forceKing)
		{
			return false;
		}
		for (int i = 0; i < list.Count; i++)
		{
			float Len = Vector3.Distance(list[i].transform.position, BasePos);
			if (Len > nMaxLength)
			{
				nMaxLength = Len;
				nSelect = i;
			}
		}
		if (nSelect != -1)
		{
			AttackPos = list[nSelect].transform.position;
			return true;
		}
		else
		{
			if (uBoss != null && !forceBoss)
			{
				AttackPos = uBoss.transform.position;
				return true;
			}
			else
			{
				//ターゲットがいない
				return false;
			}
		}
	}


	/// <summary>
	/// 最終的な攻撃終了の処理
	/// </summary>
	protected override void EndAttackResetTargetting()
	{
		IsAimingTarget = false;
		TargetMovingTime = 0.0f;
	}



}
