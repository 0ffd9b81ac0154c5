/*
 * Barbed fence obstacle with an HP gauge that sets trap damage on opposing teams inside its
 * trigger. Teams of another player receive damage settings on entry and are recorded in a list; on
 * exit their settings are cleared and they are removed. When damage brings HP to zero or below, or
 * the obstacle is invalidated, it removes its gauge and plays crash effects. It then updates the
 * forbidden area, clears targets, drops items and resets every recorded team's barbed damage.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SwipeBarbedObstacle : SwipeCharBase
{

    /// <summary>
    /// 有刺柵
    /// </summary>
    public const string BARBED_OBSTACLE_OBJ_PATH = "GamePrefab/E_BarbedObstacle01_Obj";

    public GameObject HP_Gauge;
    public GameObject DieEffect;
    /// <summary>
    /// Instantiated once in ChildAwake and held at y = 10000 until Crash moves it onto the
    /// obstacle's position and rotation.
    /// </summary>
    GameObject DieObject;

    /// <summary>
    /// Passed with TrapInterval to SetBarbedDamage on entry; with the defaults an opposing team
    /// receives (10.0, 1.0), and (0, 0) on exit or crash.
    /// </summary>
    [SerializeField,Tooltip("トラップ効果 ダメージ量")]
    public float TrapDamage = 10.0f;
    [SerializeField, Tooltip("トラップ効果 ダメージ間隔")]
    public float TrapInterval = 1.0f;

    /// <summary>
    /// Opposing teams currently inside the trigger; only SwipeTeam instances are added, which the
    /// casts in AddDamage and StartObstacleInvalid rely on.
    /// </summary>
    List<UnitBase> EnterList = new List<UnitBase>();

    /// <summary>
    /// 初期設定
    /// </summary>
    protected override void ChildAwake()
    {
        base.ChildAwake();

        DieObject = GameObject.Instantiate(DieEffect) as GameObject;
        DieObject.transform.position = new Vector3(0.0f, 10000.0f, 0.0f);

        // キャラの種類
        UnitType = Share.UNIT_TYPE.BARBED_OBSTACLE;
    }

    /// <summary>
    /// 開始時の初期設定
    /// </summary>
    protected override void StartAfter()
    {
        CharStart();
        // The gauge is set up after CharStart, and Update refreshes it after CharUpdate each
        // frame.
        SetHPGauge();
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    void Update()
    {
        CharUpdate();
        UpdateHPGauge();
    }

    /// <summary>
    /// ダメージを加算
    /// </summary>
    /// <param name="_damage_data">ダメージ情報</param>
    /// <returns>HP残量、HPが0を下回ったらマイナスの値で返す</returns>
    public override float AddDamage(DamageData _damage_data)
    {
        // After the battle ends, damage is ignored and current vitality is returned; on an
        // inactive rampart or when already dead, 0 is returned without applying damage.
        if (SwipeBattleScript.IsBattleEnded())
            return GetVitality();

        if (!IsActiveRampartNo(SwipeBattleScript.CurrentRampartNo) || IsDead())
            return 0.0f;

        float ret_hp = base.AddDamage(_damage_data);
        // A returned 0.0 counts as destroyed, not only negative values.
        if (ret_hp <= 0.0f)
        {
            DestroyHPGauge();
            Crash();

            // Each recorded team has its barbed damage reset to (0, 0), the same values a trigger
            // exit passes.
            foreach (var item in EnterList)
            {
                SwipeTeam target = (SwipeTeam)item;
                target.SetBarbedDamage(0, 0);
            }
        }

        return ret_hp;
    }

    void Crash()
    {
        ParticleSystem effect_particle_system = SwipeBattleScript.ObstacleCrashEffect;
        effect_particle_system.Emit(TransformComponent.position, Vector3.zero, effect_particle_system.startSize, effect_particle_system.startLifetime, effect_particle_system.startColor); //パーティクル位置 
        DieObject.transform.position = TransformComponent.position;
        DieObject.transform.rotation = TransformComponent.rotation;

        // This obstacle is passed to the forbidden area update at the area's own transform
        // position.
        SwipeBattleScript.forbiddenArea.ChangeForbiddenPosition(SwipeBattleScript.forbiddenArea.myTransform.position, this, true);
        SwipeBattleScript.CheckRemoveAllTarget(this);

        //味方メインエリアでの処理
        SwipeBattleScript.MoveOutsideUnit(this, 0.0f);

        // ドロップアイテム
        SwipeBattleScript.ShowDropItem(DropItemData, TransformComponent.position, this);
    }

    public override void CheckRemoveTarget(UnitBase _unit)
    {
        UnitBase unit = _unit;
        // Exists with Equals checks for a matching entry before Remove, so a unit that never
        // entered leaves the list unchanged.
        if (EnterList.Exists(unit1 => unit1.Equals(unit)) == true)
        {
            EnterList.Remove(unit);
        }
    }

    /// <summary>
    /// HPゲージの高さを取得する
    /// </summary>
    /// <returns></returns>
    public override Vector3 GetHPGaugeOffset()
    {
        return new Vector3(0.0f, 3.5f, 0.0f);
    }

    public override bool IsFixPosition()
    {
        return true;
    }

    public override void StartObstacleInvalid()
    {
        // Same teardown as a lethal hit in AddDamage without going through base damage;
        // CheckRemoveAllTarget runs here and again inside Crash.
        SwipeBattleScript.CheckRemoveAllTarget(this);
        DestroyHPGauge();
        Crash();

        foreach (var item in EnterList)
        {
            SwipeTeam target = (SwipeTeam)item;
            target.SetBarbedDamage(0, 0);
        }
    }

    // 衝突開始
    public override void HitTeamTriggerEnter(SwipeTeam _target)
    {
        // Only units with a different player number are affected or recorded; teams of the same
        // player pass through untouched.
        if (PlayerNumber != _target.PlayerNumber)
        {
            _target.SetBarbedDamage(TrapDamage, TrapInterval);
            EnterList.Add(_target);
        }
    }

    // 衝突終了
    public override void HitTeamTriggerExit(SwipeTeam _target)
    {
        SwipeTeam target = _target;
        if (PlayerNumber != target.PlayerNumber)
        {
            target.SetBarbedDamage(0, 0);

            // An exiting team that is not recorded still has its barbed damage reset; only the
            // removal is skipped.
            if (EnterList.Exists(unit => unit.Equals(target)) == true)
            {
                EnterList.Remove(target);
            }
        }
    }
}
