/*
 * Drives a boss with two targeted attacks. For attack 10, AttackCoreProc picks the farthest enemy
 * soldier within 35 units at each sub-attack, turns the boss toward it while waiting and aims the
 * shot there. CheckHitEnabled then turns the boss back toward _TargetPosition once the last
 * sub-attack's hit ends. For attack 13 at sub-attack 2, it chooses up to four ground points,
 * either random enemy positions or fixed offsets around the boss. StartTargetEffect spawns
 * staggered warnings at those points, and CheckHitEnabled replaces them with live hits when the
 * hit window opens. hasTarget, turnTime, attackPositions and attackCount carry this state between
 * the methods, and EndAttackHitAndEffects and EndAttackResetTargetting clear it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwipeBossKraken : SwipeBossBase
{
  /// <summary>
  /// startRotation and targetRotation bound the current turn; both are set together when a turn
  /// begins and are blended each frame while turnTime runs down.
  /// </summary>
  private Quaternion startRotation = default (Quaternion);
  private Quaternion targetRotation = default (Quaternion);
  private const float SearchRange = 35f;
  private const int MultiAttackPhase = 2;
  private Vector3 farTargetPosition;
  private bool hasTarget;
  /// <summary>
  /// Seconds left in the current turn; it drops by Time.deltaTime each frame, and the turn stops
  /// once it is 0 or less.
  /// </summary>
  private float turnTime;
  /// <summary>
  /// attackHits and attackEffects hold the four hit child objects found by index in
  /// ChildAwakeInhert, and slot i of each comes from the same object.
  /// </summary>
  private SwipeBossHit[] attackHits;
  private SwipeBossEffect[] attackEffects;
  private const float DefaultAttackOffset = 10f;
  private GameObject warningEffectPrefab;
  /// <summary>
  /// Warning instances per attack point, created by StartTargetEffect and destroyed when the hit
  /// opens or the attack ends; a null slot means no warning is live there.
  /// </summary>
  private GameObject[] warningEffects;
  /// <summary>
  /// Ground points for attack 13, filled by GetRandomTarget or from defaultAttackOffsets; only the
  /// first attackCount entries are valid.
  /// </summary>
  private Vector3[] attackPositions;
  /// <summary>
  /// Number of used slots in attackPositions, from 0 to 4; every hit, effect and warning loop for
  /// attack 13 stops at this count.
  /// </summary>
  private int attackCount;
  private const float WarningTime = 5f;
  /// <summary>
  /// Four corners 10 units out on X and Z around the boss, used when no random targets were chosen.
  /// </summary>
  private static Vector3[] defaultAttackOffsets = new Vector3[]
  {
    new Vector3(-10f, 0.0f, -10f),
    new Vector3(10f, 0.0f, -10f),
    new Vector3(-10f, 0.0f, 10f),
    new Vector3(10f, 0.0f, 10f)
  };

  protected override void ChildAwakeInhert()
  {
    // All four arrays have four slots and are indexed together, so GetRandomTarget's maxCount and
    // every loop must stay within four.
    this.attackHits = new SwipeBossHit[4];
    this.attackEffects = new SwipeBossEffect[4];
    this.warningEffects = new GameObject[4];
    this.attackPositions = new Vector3[4];
    for (int index = 0; index < 4; ++index)
    {
      // Each hit object is found by name with the index appended, so a child must exist for every
      // index from 0 to 3.
      GameObject gameObject = this.transform.FindChild("SYS_Hit06_" + (object) index).gameObject;
      this.attackHits[index] = gameObject.GetComponent<SwipeBossHit>();
      this.attackEffects[index] = gameObject.GetComponent<SwipeBossEffect>();
    }
    // The prefab is loaded once here and instantiated per attack point in StartTargetEffect.
    this.warningEffectPrefab = TelretiaAssetBundle.Load("Effects/Misc/E_Warning01") as GameObject;
  }

  protected override void CheckHitEnabled()
  {
    // Elapsed attack time is AttackTime minus the remaining time AttackTimer; the branches below run hit
    // end, then hit start, then the shot window.
    if ((double) this.BossAttackParam.AttackTime - (double) this.AttackTimer >= (double) this.BossAttackParam.HitEndTime)
    {
      // IsHitEnabled makes the hit-end work run once: this frame turns it off, and later frames
      // fall through to the else branch that animates the turn.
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
        // Attack 13's extra hits are shut at every sub-attack's hit end, up to attackCount, which
        // keeps its last value until sub-attack 2 sets it again.
        if (this.BossAttackID == 13)
        {
          for (int index = 0; index < this.attackCount; ++index)
          {
            this.attackHits[index].SetAttackEnabled(false);
            this.attackEffects[index].EndEffect(0);
          }
        }
        // The turn back toward _TargetPosition runs only after the last sub-attack, when BossAttackIndex + 1 reaches the
        // AttackBaseParam length.
        if (!this.hasTarget || this.BossAttackIndex + 1 < this.CurrentAttackParam.AttackBaseParam.Length)
          return;
        // The turn back lasts the rest of the sub-attack, from HitEndTime to AttackTime;
        // AttackTime 3 and HitEndTime 2 give a one-second turn.
        this.startRotation = this.transform.rotation;
        this.targetRotation = Quaternion.LookRotation(this._TargetPosition - this.transform.position);
        this.turnTime = this.BossAttackParam.AttackTime - this.BossAttackParam.HitEndTime;
      }
      else
      {
        if (!this.hasTarget || (double) this.turnTime <= 0.0)
          return;
        // Lerp gives targetRotation at 0 and startRotation at 1, so as turnTime falls from the
        // full span to 0 the boss swings from where it started to the target; halfway through, the
        // ratio is 0.5 and it faces midway.
        this.transform.rotation = Quaternion.Lerp(this.targetRotation, this.startRotation, this.turnTime / (this.BossAttackParam.AttackTime - this.BossAttackParam.HitEndTime));
        this.turnTime -= Time.deltaTime;
      }
    }
    else if ((double) this.BossAttackParam.AttackTime - (double) this.AttackTimer >= (double) this.BossAttackParam.HitStartTime)
    {
      if (!this.IsHitEnabled)
      {
        if ((UnityEngine.Object) this.AttackCollisionHit != (UnityEngine.Object) null)
        {
          this.AttackCollisionHit.SetAttackEnabled(true);
          this.AttackEffectSet(SwipeBossBase.EffectTimingType.HitStart, true);
          this.AttackEffectSet(SwipeBossBase.EffectTimingType.HitStart, false);
        }
        // Only sub-attack 2 of attack 13 uses the spread hits; each one takes the current attack
        // parameters, moves to its point and replaces its warning.
        if (this.BossAttackID == 13 && this.BossAttackIndex == 2)
        {
          for (int index = 0; index < this.attackCount; ++index)
          {
            this.attackHits[index].SetAttackParam(this.BossAttackParam);
            this.attackHits[index].transform.position = this.attackPositions[index];
            this.attackEffects[index].transform.position = this.attackPositions[index];
            this.attackHits[index].SetAttackEnabled(true);
            this.attackEffects[index].StartEffect();
            if ((UnityEngine.Object) this.warningEffects[index] != (UnityEngine.Object) null)
              UnityEngine.Object.Destroy((UnityEngine.Object) this.warningEffects[index]);
            this.warningEffects[index] = (GameObject) null;
          }
        }
        // This is set whether or not AttackCollisionHit exists, so the hit-start work runs once
        // per window.
        this.IsHitEnabled = true;
      }
    }
    else
    {
      // The shot fires once per attack: IsFireOn latches it until the hit ends, and it needs UseFire, a
      // launcher, and the FireShotTime point to have passed.
      if (!this.BossAttackParam.UseFire || (double) this.BossAttackParam.AttackTime - (double) this.AttackTimer < (double) this.BossAttackParam.FireShotTime || this.IsFireOn || !((UnityEngine.Object) this.AttackCollisionHit != (UnityEngine.Object) null))
        return;
      // The flight time, HitStartTime minus FireShotTime, makes the shot reach farTargetPosition
      // as the hit window opens; HitStartTime 1.5 and FireShotTime 1 give a flight of 0.5 seconds.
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
        // hasTarget is cleared before each search, so a failed search leaves no earlier target in
        // force.
        this.hasTarget = false;
        // This repeats the outer BossAttackID == 10 check and is always true here.
        if (this.BossAttackID == 10)
          this.hasTarget = this.GetFarTarget(false, false);
        if (!this.hasTarget)
        {
          if (this.BossAttackIndex > 0)
          {
            // With no target after the first sub-attack, the code skips to the last one.
            // AttackTimer is set so that the elapsed time equals HitEndTime. With IsHitEnabled and
            // hasTarget true, the next CheckHitEnabled runs the hit-end branch and starts the turn
            // back to _TargetPosition.
            this.AttackTimer = this.BossAttackParam.AttackTime - this.BossAttackParam.HitEndTime;
            this.AttackStep = SwipeBossBase.EAttackStat.WaitAttack;
            this.IsHitEnabled = true;
            this.BossAttackIndex = this.CurrentAttackParam.AttackBaseParam.Length - 1;
            this.hasTarget = true;
            return;
          }
          // No target at the first sub-attack calls SetBossAttack(2) in place of this attack; both
          // early returns skip base.AttackCoreProc for this frame.
          this.SetBossAttack(2);
          return;
        }
        // The rotations are taken before SetBossSubAttack. turnTime is read after that call, so it
        // uses the HitStartTime then in force, and the boss faces the target as the hit window
        // opens.
        this.startRotation = this.transform.rotation;
        this.targetRotation = Quaternion.LookRotation(this.farTargetPosition - this.transform.position);
        this.SetBossSubAttack();
        this.turnTime = this.BossAttackParam.HitStartTime;
      }
      else if (this.AttackStep == SwipeBossBase.EAttackStat.WaitAttack && this.hasTarget && (double) this.turnTime > 0.0)
      {
        // This is the same blend as the turn back, but over HitStartTime: with HitStartTime 2 and
        // 0.5 seconds gone, the ratio is 0.75, so the boss is a quarter of the way to the target.
        this.transform.rotation = Quaternion.Lerp(this.targetRotation, this.startRotation, this.turnTime / this.BossAttackParam.HitStartTime);
        this.turnTime -= Time.deltaTime;
      }
    }
    else if (this.BossAttackID == 13 && this.BossAttackIndex == 2 && this.AttackStep == SwipeBossBase.EAttackStat.AttackSeqLoop)
    {
      // Resetting attackCount lets a failed roll or an empty random pick fall through to the fixed
      // square.
      this.attackCount = 0;
      // A 50 percent roll chooses random enemy positions; if the roll fails or finds no one, the
      // four fixed offsets around the boss are used.
      if (UnityEngine.Random.Range(0, 100) < 50)
        this.attackCount = this.GetRandomTarget(4);
      if (this.attackCount == 0)
      {
        this.attackCount = 4;
        for (int index = 0; index < 4; ++index)
          this.attackPositions[index] = SwipeBossKraken.defaultAttackOffsets[index] + this.transform.position;
      }
      this.SetBossSubAttack();
      // The coroutine is started by name so EndAttackHitAndEffects can stop it by the same name.
      this.StartCoroutine("StartTargetEffect");
    }
        base.AttackCoreProc();
    }

  private bool GetFarTarget(bool kingOnly = false, bool noKingFallback = false)
  {
    // Every real distance is above this start value, so the first non-king unit always becomes the
    // candidate.
    float farDistance = -100000f;
    int farIndex = -1;
    Vector3 position = this.transform.position;
    UnitBase king = (UnitBase) null;
    // Candidates are living soldiers and kings of the enemy player that are strictly closer than
    // 35 units to the boss position captured above.
    List<UnitBase> unitList = this.SwipeBattleScript.GetUnitList((Predicate<UnitBase>) (unit => (unit.IsSoldier() || unit.IsKing()) && !unit.IsDead() && (unit.PlayerNumber == this.GetEnemyPlayerNumber() && (double) Vector3.Distance(unit.transform.position, position) < 35.0)));
    for (int index = 0; index < unitList.Count; ++index)
    {
      // Only the first king found is set aside and removed; the loop breaks right after RemoveAt,
      // so no shifted index is used.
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
    // Strict > keeps the earliest unit when distances are equal; units at 10, 20 and 20 give index
    // 1.
    for (int index = 0; index < unitList.Count; ++index)
    {
      float distance = Vector3.Distance(unitList[index].transform.position, position);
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
    // The king is the fallback only when no other unit is in range, and noKingFallback turns that
    // fallback off. With no units at all this returns false, and farTargetPosition keeps its old
    // value.
    if (!((UnityEngine.Object) king != (UnityEngine.Object) null) || noKingFallback)
      return false;
    this.farTargetPosition = king.transform.position;
    return true;
  }

  protected override void EndAttackResetTargetting()
  {
    // Clearing hasTarget stops both turn branches and the turn back, and turnTime 0 ends any blend
    // in progress.
    this.hasTarget = false;
    this.turnTime = 0.0f;
  }

  /// <summary>
  /// Spawns one warning per attack point, spaced WaitIntroTime / attackCount apart, and shortens
  /// each lifetime by its delay so all warnings end together. With WaitIntroTime 2, HitStartTime 1
  /// and 4 points, the spacing is 0.5 and the lifetimes are 3, 2.5, 2 and 1.5, so every warning
  /// ends 3 seconds after the start.
  /// </summary>
  private IEnumerator StartTargetEffect()
  {
    for (int index = 0; index < this.attackCount; ++index)
    {
      this.warningEffects[index] = UnityEngine.Object.Instantiate((UnityEngine.Object) this.warningEffectPrefab, this.attackPositions[index], Quaternion.identity) as GameObject;
      // The prefab must carry ParticleDynamicScaler and a child named ES_01 with a ParticleSystem
      // for these lookups to succeed.
      ParticleDynamicScaler scaler = this.warningEffects[index].GetComponent<ParticleDynamicScaler>();
      scaler.particleScale = 1f;
      ParticleSystem particle = this.warningEffects[index].transform.FindChild("ES_01").GetComponent<ParticleSystem>();
      particle.startLifetime = this.CurrentAttackParam.WaitIntroTime + this.BossAttackParam.HitStartTime - this.CurrentAttackParam.WaitIntroTime / (float) this.attackCount * (float) index;
      yield return (object) new WaitForSeconds(this.CurrentAttackParam.WaitIntroTime / (float) this.attackCount);
    }
  }

  protected override void EndAttackHitAndEffects()
  {
    // Unlike the hit-end branch of CheckHitEnabled, this plays no HitEnd effect and starts no turn
    // back.
    if (this.IsHitEnabled)
    {
      if ((UnityEngine.Object) this.AttackCollisionHit != (UnityEngine.Object) null)
      {
        this.AttackCollisionHit.SetAttackEnabled(false);
      }
      this.IsHitEnabled = false;
    }
    this.IsFireOn = false;
    if (this.BossAttackID == 13)
    {
      // StopCoroutine with a string stops only coroutines started by that same string, which
      // matches the call in AttackCoreProc.
      this.StopCoroutine("StartTargetEffect");
      for (int index = 0; index < this.attackCount; ++index)
      {
        this.attackHits[index].SetAttackEnabled(false);
        // Warnings not yet removed at hit start are destroyed here, and their slots are set to
        // null.
        if ((UnityEngine.Object) this.warningEffects[index] != (UnityEngine.Object) null)
        {
          UnityEngine.Object.Destroy((UnityEngine.Object) this.warningEffects[index]);
          this.warningEffects[index] = (GameObject) null;
        }
      }
    }
    this.AttackEffectSet(SwipeBossBase.EffectTimingType.Force, false);
    // All AttackTiming counters return to 0 so the next attack starts from a clean count.
    this.AttackTimingAttackStarted = 0;
    this.AttackTimingSkillIn = 0;
    this.AttackTimingChargeOver = 0;
    this.AttackTimingLoopEnded = 0;
    this.AttackTimingHitStart = 0;
    this.AttackTimingFireShot = 0;
    this.AttackTimingHitEnd = 0;
    this.AttackTimingAttackEnded = 0;
  }

  public override void SetPauseParticles(bool pause)
  {
    foreach (Component componentsInChild in this.GetComponentsInChildren<Component>())
      componentsInChild.SendMessage("SetPauseParticle", (object) pause, SendMessageOptions.DontRequireReceiver);
    if ((UnityEngine.Object) this.AttackCollisionHit != (UnityEngine.Object) null)
    {
      foreach (Component componentsInChild in this.AttackCollisionHit.GetComponentsInChildren<Component>())
        componentsInChild.SendMessage("SetPauseParticle", (object) pause, SendMessageOptions.DontRequireReceiver);
    }
    // The spread hits get the message only during attack 13, and only up to attackCount.
    if (this.BossAttackID != 13)
      return;
    for (int index = 0; index < this.attackCount; ++index)
      this.attackHits[index].SendMessage("SetPauseParticle", (object) pause, SendMessageOptions.DontRequireReceiver);
  }

  public override void HideParticles()
  {
    foreach (Component componentsInChild in this.GetComponentsInChildren<Component>())
      this.HideParticle(componentsInChild);
    if ((UnityEngine.Object) this.AttackCollisionHit != (UnityEngine.Object) null)
    {
      foreach (Component componentsInChild in this.AttackCollisionHit.GetComponentsInChildren<Component>())
        this.HideParticle(componentsInChild);
    }
    // As in SetPauseParticles, the spread hits are included only for attack 13.
    if (this.BossAttackID != 13)
      return;
    for (int index = 0; index < this.attackCount; ++index)
      this.HideParticle((Component) this.attackHits[index]);
  }

  /// <summary>
  /// Fills attackPositions from index 0 with up to maxCount enemy positions in random order, never
  /// picking the same unit twice, and returns how many it wrote. The king is kept out of the draw
  /// and takes one slot only if fewer than maxCount others were found. With two soldiers and a king
  /// in range and maxCount 4, it returns 3 with the king last.
  /// </summary>
  private int GetRandomTarget(int maxCount)
  {
    int count = 0;
    UnitBase king = (UnitBase) null;
    // This uses the same filter as GetFarTarget, but it reads the boss position for each unit
    // instead of a captured copy.
    List<UnitBase> unitList = this.SwipeBattleScript.GetUnitList((Predicate<UnitBase>) (unit => (unit.IsSoldier() || unit.IsKing()) && !unit.IsDead() && (unit.PlayerNumber == this.GetEnemyPlayerNumber() && (double) Vector3.Distance(unit.transform.position, this.transform.position) < 35.0)));
    for (int index = 0; index < unitList.Count; ++index)
    {
      if (unitList[index].IsKing())
      {
        king = unitList[index];
        unitList.RemoveAt(index);
        break;
      }
    }
    while (unitList.Count > 0 && count < maxCount)
    {
      // Random.Range with int bounds excludes the upper bound, so the index stays inside the list.
      int index = UnityEngine.Random.Range(0, unitList.Count);
      this.attackPositions[count++] = unitList[index].transform.position;
      unitList.RemoveAt(index);
    }
    if (count < maxCount && (UnityEngine.Object) king != (UnityEngine.Object) null)
      this.attackPositions[count++] = king.transform.position;
    return count;
  }

  public override string GetAuraName(string name)
  {
    // Any name containing Aura maps to this fixed code, and every other name gives null.
    if (name.IndexOf("Aura") != -1)
      return "0503";
    return (string) null;
  }
}
