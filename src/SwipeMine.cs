/*
 * A ground mine set off by enemy teams entering its trigger. HitTeamTriggerEnter arms it and sets
 * IsMineReBoot. While battle time runs, UpdateExplosion counts down the MineAttackInterval fuse,
 * then damages the qualifying enemies inside ExplosionDamageRadius and starts the stop timer.
 * UpdateReboot clears the flag when that timer runs out, so the mine can fire again. Update runs
 * the three steps in that order every frame, and the fuse effect object is destroyed on detonation
 * or in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SwipeMine : SwipeCharBase
{
    public const string PrefabPath = "GamePrefab/Trap/SwipeMine_Obj";
    public const string EffectPathMine = "Effects/Misc/E_TrapBomb01";

    public float ExplosionDamage = 50f;                  // 爆発ダメージ
    public float ExplosionDamageRadius = 10.0f;          // 爆発ダメージの判定範囲
    /// <summary>
    /// Fuse countdown in seconds; it is positive only between StartExplosion and detonation, and
    /// UpdateExplosion does nothing while it is zero.
    /// </summary>
    float mExplosionTimer = 0f;                     // 爆発までの時間
    public float MineAttackInterval = 1f;           // 攻撃間隔
    GameObject mEffectObjectMine = null;            // 爆発アニメ

    /// <summary>
    /// Seconds the mine stays triggered after detonating; with zero the stop timer never starts, so
    /// IsMineReBoot stays true and the mine fires only once.
    /// </summary>
    public float mMineReBootTime = 0f;             // 地雷が再起動するまでの時間
    float mMineStopTimer = 0f;                      // 地雷が停止する時間
    bool mIsMineReBoot = false;                     // 地雷が再起動したかどうか

    /// <summary>
    /// 地雷の機能が止まっているかを返す。
    /// </summary>
    public bool IsMineReBoot
    {
        // True from the moment an enemy team arms the mine until UpdateReboot runs the stop timer
        // out; while true, HitTeamTriggerEnter ignores contacts and StartObstacleInvalid keeps the
        // unit.
        get { return mIsMineReBoot; }
        private set { mIsMineReBoot = value; }
    }

    // -------------------------------------------------------------------
    // 移動や攻撃しない

    /// <summary>
    /// SwipeCharBase 共通の初期化処理。
    /// </summary>
    protected override void ChildAwake()
    {
        base.ChildAwake();

        // 通常の初期化処理
        IsMineReBoot = false;
        UnitType     = Share.UNIT_TYPE.MINE;
    }

    /// <summary>
    /// SwipeCharBase 共通の開始処理。
    /// </summary>
    protected override void StartAfter()
    {
        CharStart();
    }

    private void Update()
    {
        CharUpdate();
        UpdateExplosion();
        UpdateReboot();
    }

    /// <summary>爆発開始</summary>
    private void StartExplosion()
    {
        // A MineAttackInterval of zero or less leaves the timer non-positive, so UpdateExplosion
        // never detonates.
        mExplosionTimer = MineAttackInterval;
    }

    /// <summary>爆発</summary>
    private void UpdateExplosion()
    {
        // Paused battle time freezes the fuse, the effect spawn and the detonation.
        if (BattleParameter.IsTimeProgress() == false)
        {
            return;
        }

        if (mExplosionTimer > 0f)
        {
            // 爆発エフェクト
            if (mEffectObjectMine == null)
            {
                // The fuse effect is created on the first running frame after arming, once per
                // fuse, and placed on the mine.
                mEffectObjectMine = Instantiate(TelretiaAssetBundle.Load(EffectPathMine)) as GameObject;
                mEffectObjectMine.transform.position = Position;
            }

            mExplosionTimer -= Time.deltaTime;

            // ダメージ
            if (mExplosionTimer <= 0f)
            {
                // 敵。生存確認
                float   radius   = ExplosionDamageRadius;

                // Targets are living enemies of this mine's player; units that ignore bomb traps
                // are spared unless the battle-wide isFlyingBombedTrap flag is set.
                List<UnitBase> list = BattleParameter.GetUnitList(a => a.IsAliveEnemy(PlayerNumber)
                    && (BattleParameter.isFlyingBombedTrap || !a.IsIgnoreBombTrap()));
                foreach (var unit in list)
                {
                    // 範囲内にいるか
                    bool hit = false;
                    // Box-collider units use their box test and others their range test; both are
                    // given the squared radius, so the default 10 is passed as 100.
                    if (unit.IsBoxCollider())
                    {
                        hit = unit.BoxHitCheck(Position, radius*radius);
                    }
                    else
                    {
                        hit = unit.CheckRangeAttackArea(Position, radius*radius, unit);
                    }

                    // ダメージ
                    if (hit)
                    {
                        // Every hit unit takes the same flat ExplosionDamage, with the mine as
                        // source and its attack element, whatever its distance.
                        unit.AddDamage(new UnitBase.DamageData(ExplosionDamage, 0, Vector3.zero, this, GetAttackElement(null), false, true, unit.IsShowDamagePop(), false));
                    }
                }

                // 爆発エフェクト
                ParticleSystem ps = BattleParameter.Explosion01Effect;
                ps.Emit(Position, Vector3.zero, ps.startSize, ps.startLifetime, ps.startColor);

                // Destroying the effect and zeroing the timer close this fuse, so the damage block
                // runs once per arming.
                Destroy(mEffectObjectMine);
                mEffectObjectMine = null;
                mExplosionTimer   = 0f;

                // SE
                SoundPlayer.Instance.PlaySE("SE_156", false, true);

                if (SwipeBattleScript.tutorial != null)
                {
                    SwipeBattleScript.tutorial.StartCheck_ExplosionMine();
                }

                // 再起動までの時間
                mMineStopTimer = mMineReBootTime;
            }
        }
    }

    /// <summary>地雷の再起動</summary>
    private void UpdateReboot()
    {
        // Nothing runs while no stop timer is set, which includes every detonation with
        // mMineReBootTime of zero.
        if (mMineStopTimer <= 0f)
        {
            return;
        }

        mMineStopTimer -= Time.deltaTime;
        // Example: with mMineReBootTime 3 the flag clears about three seconds after detonation;
        // unlike the fuse, this countdown does not check battle time.
        if (mMineStopTimer <= 0f)
        {
            IsMineReBoot   = false;
            mMineStopTimer = 0f;
        }
    }

    /// <summary>
    /// OverrideableIsFixPositionの実装
    /// </summary>
    /// <returns>trueならユニット配置値を移動させない</returns>
    public override bool IsFixPosition()
    {
        return true;
    }

    /// <summary>
    /// 障害物ではなくなる
    /// </summary>
    public override void StartObstacleInvalid()
    {
        // Zeroing both timers cancels any pending reboot, so an armed mine stays armed; only an
        // unarmed mine is removed at once.
        mMineReBootTime = 0f;
        mMineStopTimer  = 0f;

        if (!IsMineReBoot)
        {
            BattleParameter.DestroyUnit(this);
        }
    }

    /// <summary>
    /// 自軍以外の友軍と触れた。
    /// </summary>
    /// <param name="team">友軍</param>
    public override void HitTeamTriggerEnter(SwipeTeam team)
    {
        if (IsMineReBoot == false)
        {   // チームに侵入で爆発
            // Only teams of another player that do not ignore bomb traps arm the mine; the flag is
            // set in the same step, so contacts during the fuse are ignored.
            if ((PlayerNumber != team.PlayerNumber) && (!team.IsIgnoreBombTrap()))
            {
                StartExplosion();
                IsMineReBoot = true;
            }
        }
    }

    private void OnDestroy()
    {
        // Removes a fuse effect still alive when the mine is destroyed mid-countdown.
        if (mEffectObjectMine != null)
        {
            Destroy(mEffectObjectMine);
            mEffectObjectMine = null;
        }
    }
}
