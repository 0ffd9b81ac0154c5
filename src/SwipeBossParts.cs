/*
 * Makes a boss body part a unit of its own. It copies player number, element and rampart from hvw,
 * the SwipeBossBase on its root object, and registers itself with the battle. The part never
 * moves, and it hands every hit to hvw after setting the hit's transform to itself. Update only
 * keeps isPaused in step with the battle state.
 */
using UnityEngine;

public class SwipeBossParts : SwipeCharBase
{
  public SwipeBossBase hvw;
  public bool hvx;
  private bool isPaused;
  private float forbiddenRange = 2.9f;

  protected override void ChildAwake()
  {
    // hvw is read in Awake so that InitParameters, run from Start, can copy from it; SetBossBase
    // can replace it later.
    this.hvw = this.transform.root.gameObject.GetComponent<SwipeBossBase>();
    this.vitality = 1f;
    this.UnitType = Share.UNIT_TYPE.DRAGON;
    base.ChildAwake();
    this.ChildAwakeInhert();
  }

  protected virtual void ChildAwakeInhert()
  {
  }

  private void InitParameters()
  {
    this.InitVitality(1f);
    this.MoveSpeed = 0.0f;
    this.MaxMoveSpeed = 0.0f;
    this.MoveVelocity = 0.0f;
    this.UnitRadiusSqr = this.UnitRadius * this.UnitRadius;
    this.PlayerNumber = this.hvw.PlayerNumber;
    this.ElementType = this.hvw.ElementType;
    // AddUnit puts the part in the battle's unit list like any other unit.
    this.SwipeBattleScript.AddUnit((UnitBase) this);
    this.RampartNo = this.hvw.RampartNo;
  }

  public void SetBossBase(SwipeBossBase bossBase)
  {
    this.hvw = bossBase;
  }

  private void Start()
  {
    this.InitParameters();
    this.SetNewTarget((UnitBase) null);
    this.CharStart();
    // UnitRadiusSqr is set again after CharStart so it matches UnitRadius as it stands after that
    // call.
    this.UnitRadiusSqr = this.UnitRadius * this.UnitRadius;
  }

  private void Update()
  {
    // In the lose states the pause flag is left unchanged.
    if (this.SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.LoseSeq || this.SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.Lose)
      return;
    if (this.SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.Pause || this.SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.SpecialAttack || this.SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.TroopsCutIn || this.SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.WaitLoading || this.SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.TutorialExplain)
    {
      if (this.isPaused)
        return;
      this.isPaused = true;
    }
    else
    {
      if (!this.isPaused)
        return;
      this.isPaused = false;
    }
  }

  public bool IsDisableForbidden()
  {
    return true;
  }

  public override void MoveProc()
  {
  }

  public override float AddDamage(UnitBase.DamageData damage)
  {
    // The hit transform becomes this part, and the method returns whatever hvw.AddDamage returns
    // for the hit.
    damage.ETransform = this.transform;
    return this.hvw.AddDamage(damage);
  }

  protected override float GetDamagePopOffset()
  {
    return 10f;
  }

  protected override int GetDamagePopShowMax()
  {
    return this.SwipeBattleScript.DragonDamagePosShowMax;
  }

  public override float GetHitEffectOffset()
  {
    return 10f;
  }

  public float GetForbiddenRange()
  {
    return this.forbiddenRange;
  }
}
