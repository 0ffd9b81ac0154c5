/*
 * Gives the boss a turn-and-fire pattern for attack 10. At each sub-attack, AttackCoreProc
 * searches with GetFarTarget and blends the rotation toward the result over HitStartTime.
 * CheckHitEnabled fires at farTargetPosition, opens and closes the hit, and starts the turn back.
 * The two methods share startRotation, targetRotation, turnTime and hasTarget, and
 * EndAttackResetTargetting clears the last two.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Boss that turns toward the farthest enemy within 35 units before each attack of type 10, and
/// turns back toward _TargetPosition after the last sub-attack.
/// </summary>
public class SwipeBossOctpus : SwipeBossBase
{
  private Quaternion startRotation = default (Quaternion);
  private Quaternion targetRotation = default (Quaternion);
  private const float SearchRange = 35f;
  private const int TargetAttackPhase = 2;
  /// <summary>
  /// Aim point for both the turn and the shot; it changes only when GetFarTarget finds a unit.
  /// </summary>
  private Vector3 farTargetPosition;
  private bool hasTarget;
  private float turnTime;

  protected override void CheckHitEnabled()
  {
    if ((double) this.BossAttackParam.AttackTime - (double) this.AttackTimer >= (double) this.BossAttackParam.HitEndTime)
    {
      // Hit end runs once per window, and later frames drive the turn back in the else branch.
      if (this.IsHitEnabled)
      {
        if ((UnityEngine.Object) this.AttackCollisionHit != (UnityEngine.Object) null)
        {
          this.AttackCollisionHit.SetAttackEnabled(false);
          this.AttackEffectSet(SwipeBossBase.EffectTimingType.HitEnd, true);
          this.AttackEffectSet(SwipeBossBase.EffectTimingType.HitEnd, false);
        }
        this.IsHitEnabled = false;
        this.IsFireOn = false;
        if (!this.hasTarget || this.BossAttackIndex + 1 < this.CurrentAttackParam.AttackBaseParam.Length)
          return;
        this.startRotation = this.transform.rotation;
        this.targetRotation = Quaternion.LookRotation(this._TargetPosition - this.transform.position);
        // The turn back spans the time left after HitEndTime; AttackTime 4 and HitEndTime 3 give
        // one second.
        this.turnTime = this.BossAttackParam.AttackTime - this.BossAttackParam.HitEndTime;
      }
      else
      {
        if (!this.hasTarget || (double) this.turnTime <= 0.0)
          return;
        // turnTime over the span falls from 1 to 0, and Lerp with the target first moves the
        // rotation from startRotation to targetRotation over that span.
        this.transform.rotation = Quaternion.Lerp(this.targetRotation, this.startRotation, this.turnTime / (this.BossAttackParam.AttackTime - this.BossAttackParam.HitEndTime));
        this.turnTime -= Time.deltaTime;
      }
    }
    else if ((double) this.BossAttackParam.AttackTime - (double) this.AttackTimer >= (double) this.BossAttackParam.HitStartTime)
    {
      if (this.IsHitEnabled)
        return;
      if ((UnityEngine.Object) this.AttackCollisionHit != (UnityEngine.Object) null)
      {
        this.AttackCollisionHit.SetAttackEnabled(true);
        this.AttackEffectSet(SwipeBossBase.EffectTimingType.HitStart, true);
        this.AttackEffectSet(SwipeBossBase.EffectTimingType.HitStart, false);
      }
      this.IsHitEnabled = true;
    }
    else
    {
      if (!this.BossAttackParam.UseFire || (double) this.BossAttackParam.AttackTime - (double) this.AttackTimer < (double) this.BossAttackParam.FireShotTime || this.IsFireOn || !((UnityEngine.Object) this.AttackCollisionHit != (UnityEngine.Object) null))
        return;
      // A flight time of HitStartTime minus FireShotTime lands the shot as the hit opens.
      this.IsFireOn = true;
      (this.AttackCollisionHit as SwipeBossFire).ShotToTarget(this.farTargetPosition, this.BossAttackParam.HitStartTime - this.BossAttackParam.FireShotTime);
      this.AttackEffectSet(SwipeBossBase.EffectTimingType.ShotFire, true);
      this.AttackEffectSet(SwipeBossBase.EffectTimingType.ShotFire, false);
    }
  }

  protected override void AttackCoreProc()
  {
    if (this.BossAttackID == 10)
    {
      if (this.AttackStep == SwipeBossBase.EAttackStat.AttackSeqLoop)
      {
        // hasTarget starts false, so a failed search leaves no stale aim.
        this.hasTarget = false;
        if (this.BossAttackID == 10)
          this.hasTarget = this.GetFarTarget(false, false);
        if (!this.hasTarget)
        {
          if (this.BossAttackIndex > 0)
          {
            // Setting AttackTimer to AttackTime minus HitEndTime makes the elapsed time equal
            // HitEndTime. With IsHitEnabled true and the index on the last sub-attack, the next
            // CheckHitEnabled closes the hit and begins the turn back at once.
            this.AttackTimer = this.BossAttackParam.AttackTime - this.BossAttackParam.HitEndTime;
            this.AttackStep = SwipeBossBase.EAttackStat.WaitAttack;
            this.IsHitEnabled = true;
            this.BossAttackIndex = this.CurrentAttackParam.AttackBaseParam.Length - 1;
            this.hasTarget = true;
            return;
          }
          // No target on the first sub-attack calls SetBossAttack(2) in place of this attack; both
          // returns skip base.AttackCoreProc this frame.
          this.SetBossAttack(2);
          return;
        }
        this.startRotation = this.transform.rotation;
        this.targetRotation = Quaternion.LookRotation(this.farTargetPosition - this.transform.position);
        this.SetBossSubAttack();
        // turnTime is set after SetBossSubAttack, so it uses the HitStartTime in force after that
        // call.
        this.turnTime = this.BossAttackParam.HitStartTime;
      }
      else if (this.AttackStep == SwipeBossBase.EAttackStat.WaitAttack && this.hasTarget && (double) this.turnTime > 0.0)
      {
        // With HitStartTime 2 and 0.5 seconds gone, the ratio is 0.75, so a quarter of the turn is
        // done.
        this.transform.rotation = Quaternion.Lerp(this.targetRotation, this.startRotation, this.turnTime / this.BossAttackParam.HitStartTime);
        this.turnTime -= Time.deltaTime;
      }
    }
    base.AttackCoreProc();
  }

  private bool GetFarTarget(bool kingOnly = false, bool noKingFallback = false)
  {
    // This start value is below any distance, so the first unit in the list always becomes the
    // candidate.
    float farDistance = -100000f;
    int farIndex = -1;
    Vector3 position = this.transform.position;
    UnitBase king = (UnitBase) null;
    List<UnitBase> unitList = this.SwipeBattleScript.GetUnitList((Predicate<UnitBase>) (unit => (unit.IsSoldier() || unit.IsKing()) && !unit.IsDead() && (unit.PlayerNumber == this.GetEnemyPlayerNumber() && (double) Vector3.Distance(unit.transform.position, position) < 35.0)));
    // The first king is taken out of the list, and breaking right after RemoveAt keeps the scan
    // from using shifted indices.
    for (int index = 0; index < unitList.Count; ++index)
    {
      if (unitList[index].IsKing())
      {
        king = unitList[index];
        if (kingOnly)
        {
          this.farTargetPosition = king.transform.position;
          return true;
        }
        unitList.RemoveAt(index);
        break;
      }
    }
    if (kingOnly)
      return false;
    for (int index = 0; index < unitList.Count; ++index)
    {
      float distance = Vector3.Distance(unitList[index].transform.position, position);
      // Strict > keeps the earlier unit on a tie.
      if ((double) distance > (double) farDistance)
      {
        farDistance = distance;
        farIndex = index;
      }
    }
    if (farIndex != -1)
    {
      this.farTargetPosition = unitList[farIndex].transform.position;
      return true;
    }
    // The king is used only when no other unit is in range and noKingFallback is false; otherwise
    // this returns false and farTargetPosition is left as it was.
    if (!((UnityEngine.Object) king != (UnityEngine.Object) null) || noKingFallback)
      return false;
    this.farTargetPosition = king.transform.position;
    return true;
  }

  protected override void EndAttackResetTargetting()
  {
    this.hasTarget = false;
    this.turnTime = 0.0f;
  }
}
