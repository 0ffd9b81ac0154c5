/*
 * Runs a boss whose attacks 4, 11 and 12 grant a 5-second buff when their hit window opens: 4 and
 * 12 halve incoming damage, and 11 and 12 multiply move speed by 1.5. CheckHitEnabled sets
 * damageReduced, speedUp and buffTimer, and UpdateInhert counts the timer down and clears both
 * flags together. CalcMaxMoveSpeed and AddDamage read those flags. AddDamage scales each hit,
 * MinotaurAddDamage applies it to vitality, and AddDamage then turns the result into combo stun,
 * raid tallies and the down state.
 */
using System;
using UnityEngine;

public class SwipeBossMinotaur : SwipeBossBase
{
  private bool damageReduced;
  private bool speedUp;
  private float buffTimer;
  private const float DamageReduceRate = 0.5f;
  private const float BuffDuration = 5f;
  private const float SpeedUpRate = 1.5f;

  protected override void UpdateInhert()
  {
    // Nothing counts down unless a buff is on, and one shared timer covers both flags.
    if (!this.damageReduced && !this.speedUp)
      return;
    this.buffTimer -= Time.deltaTime;
    if ((double) this.buffTimer > 0.0)
      return;
    this.damageReduced = false;
    this.speedUp = false;
    // Move speed is recalculated here and when speedUp is granted; changes to damageReduced need
    // no recalculation.
    this.CalcMaxMoveSpeed();
  }

  protected override void CheckHitEnabled()
  {
    if ((double) this.BossAttackParam.AttackTime - (double) this.AttackTimer >= (double) this.BossAttackParam.HitEndTime)
    {
      // IsHitEnabled makes the hit-end work run once per window.
      if (!this.IsHitEnabled)
        return;
      if ((UnityEngine.Object) this.AttackCollisionHit != (UnityEngine.Object) null)
      {
        this.AttackCollisionHit.SetAttackEnabled(false);
        this.AttackEffectSet(SwipeBossBase.EffectTimingType.HitEnd, true);
        this.AttackEffectSet(SwipeBossBase.EffectTimingType.HitEnd, false);
      }
      this.IsHitEnabled = false;
      this.IsFireOn = false;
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
      // The buff is granted once per hit window, because later frames return at the IsHitEnabled
      // check above.
      if (this.BossAttackID != 4 && this.BossAttackID != 11 && this.BossAttackID != 12)
        return;
      if (this.BossAttackID == 4 || this.BossAttackID == 12)
        this.damageReduced = true;
      if (this.BossAttackID == 11 || this.BossAttackID == 12)
      {
        this.speedUp = true;
        this.CalcMaxMoveSpeed();
      }
      // A new grant restarts the timer at 5 seconds even while an earlier buff is running, and
      // both flags then expire together.
      this.buffTimer = 5f;
    }
    else
    {
      if (!this.BossAttackParam.UseFire || (double) this.BossAttackParam.AttackTime - (double) this.AttackTimer < (double) this.BossAttackParam.FireShotTime || this.IsFireOn || !((UnityEngine.Object) this.AttackCollisionHit != (UnityEngine.Object) null))
        return;
      // The shot aims at the current target's position and flies for HitStartTime minus
      // FireShotTime seconds, landing as the hit window opens.
      this.IsFireOn = true;
      (this.AttackCollisionHit as SwipeBossFire).ShotToTarget(this.GetTarget().TransformComponent.position, this.BossAttackParam.HitStartTime - this.BossAttackParam.FireShotTime);
      this.AttackEffectSet(SwipeBossBase.EffectTimingType.ShotFire, true);
      this.AttackEffectSet(SwipeBossBase.EffectTimingType.ShotFire, false);
    }
  }

  public override float AddDamage(UnitBase.DamageData damage)
  {
    // After the battle ends, no damage is applied and the current vitality is returned as the
    // remainder.
    if (this.SwipeBattleScript.IsBattleEnded())
      return this.GetVitality();
    // Damage on an inactive rampart is ignored and reported as 0 remaining.
    if (!this.IsActiveRampartNo(this.SwipeBattleScript.CurrentRampartNo))
      return 0.0f;
    UnitBase.DamageData damageData = damage;
    damageData.EDamage = this.CalcGuardianSkillReducedDamage(damageData.EDamage);
    if (!this.IsChanceTime())
    {
      // Subtracting before multiplying: 20 damage with WeaknessPowerDamageReduct 5 and WeaknessPowerReductRate 0.8 gives 12, and the buff
      // makes it 6.
      damageData.EDamage = Mathf.Max(0.0f, damageData.EDamage - this.WeaknessPowerDamageReduct);
      damageData.EDamage *= this.WeaknessPowerReductRate;
    }
    // The buff halves the damage after the weakness step, so it also applies during chance time.
    if (this.damageReduced)
      damageData.EDamage *= 0.5f;
    // The jump-back tally gets the scaled damage before rounding, and it starts over whenever the
    // combo is 0.
    if (damageData.EStartImpact && !this.bWeakCharging)
    {
      if (this.SwipeBattleScript.Combo == 0)
      {
        this.JumpBackCounter = 0.0f;
        this.ComboJumpbackCount = 0;
      }
      this.JumpBackCounter += damageData.EDamage;
    }
    // Rounding up turns 6.2 into 7, so any positive hit deals at least 1.
    damageData.EDamage = Mathf.Ceil(damageData.EDamage);
    if (this.bWeakCharging)
      return this.WeakAddDamage(damageData);
    // Combo and vitality are read before the hit, so the combo gained and the damage dealt come
    // out as differences.
    int comboBefore = this.SwipeBattleScript.Combo;
    float vitality = this.GetVitality();
    float remaining = this.MinotaurAddDamage(damageData);
    if (this.SwipeBattleScript.IsRaid())
      this.SwipeBattleScript.SetUnitDamage(0, (int) ((double) vitality - (double) remaining));
    // Damage dealt is vitality before minus vitality after; 100 before and 93 left add 7.
    this.RoutineDamaged += (int) ((double) vitality - (double) remaining);
    if (damageData.EStartImpact && !this.bWeakCharging && ((double) remaining > 0.0 && this.DStat != SwipeBossBase.BossStat.Down))
    {
      // Outside chance time, combo gained by this hit adds to the stun count, and reaching
      // StunComboCount starts a stun; during chance time the count restarts.
      if (this.DStat != SwipeBossBase.BossStat.ChanceTime)
      {
        this.ComboJumpbackCount += this.SwipeBattleScript.Combo - comboBefore;
        if (this.ComboJumpbackCount >= this.StunComboCount)
          this.StartStun(BossParam.ChanceTime);
      }
      else
        this.ComboJumpbackCount = 0;
    }
    if (this.DStat != SwipeBossBase.BossStat.Down)
    {
      if (this.IsSleeping())
        this.EndSleep(true);
      // A surviving boss clears the attacker's hate and runs the hit's attack effects; at 0
      // remaining the boss goes down.
      if ((double) remaining > 0.0)
      {
        if ((UnityEngine.Object) damageData.EAttacker != (UnityEngine.Object) null)
          damageData.EAttacker.ClrHate();
        if (damageData.EAttackEffectList != null)
        {
          foreach (AttackEffect attackEffect in damageData.EAttackEffectList)
            attackEffect.Check((UnitBase) this);
        }
      }
      else
        this.BossDown();
    }
    return remaining;
  }

  /// <summary>
  /// Subtracts damage from vitality, floors it at 0 and knocks the boss down at 0. Returns 0 without
  /// applying damage when the boss is already down, dead, or on an inactive rampart.
  /// </summary>
  private float MinotaurAddDamage(UnitBase.DamageData damage)
  {
    if (this.GetStat() == SwipeCharAnim.CharStat.Down || !this.IsActiveRampartNo(this.SwipeBattleScript.CurrentRampartNo) || this.IsDead())
      return 0.0f;
    float vitality = this.GetVitality();
    // The combo is credited before vitality drops, using the value from before the hit.
    if (this.PlayerNumber == 1 && damage.EStartImpact)
      this.SwipeBattleScript.AddCombo((UnitBase) this, vitality, (double) this.vitality <= 0.0, damage.EAttacker);
    if ((double) this.vitality > 0.0)
    {
      if (damage.EShowDamagePop)
        this.AddDamagePop(damage, false);
      // Vitality 5 and damage 7 give -2, which is floored to 0, so the boss goes down and leaves
      // any stun.
      this.vitality -= damage.EDamage;
      if ((double) this.vitality <= 0.0)
      {
        this.vitality = 0.0f;
        this.ChangeStat(SwipeCharAnim.CharStat.Down, 0, 0.0f);
        this.EndStun(true);
      }
      else if (this.IsDragon() && (UnityEngine.Object) damage.EAttacker != (UnityEngine.Object) null)
        this.CalcMoveSpeedPenalty(damage.EAttacker.MoveSpeedPenalty);
    }
    return this.vitality;
  }

  protected override void CalcMaxMoveSpeed()
  {
    // The base is the current MaxMoveSpeed, and the result is written back into it: MaxMoveSpeed
    // 4, MoveSpeedRate 1 and MoveSpeedMulRate 1 give 5, or 7.5 under speedUp.
    float baseSpeed = this.MaxMoveSpeed;
    float addedSpeed = baseSpeed + this.MoveSpeedRate;
    float speed = addedSpeed * this.MoveSpeedMulRate;
    if ((double) speed < 0.0)
      speed = 0.0f;
    if (this.speedUp)
      speed *= 1.5f;
    this.MaxMoveSpeed = speed;
    // MoveSpeed is clamped so it never exceeds the new maximum.
    this.MoveSpeed = Mathf.Clamp(this.MoveSpeed, 0.0f, this.MaxMoveSpeed);
  }
}
