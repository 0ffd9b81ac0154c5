/*
 * Drives a unit that fires at most one shell per cycle at a unit target. AttackProc resets the
 * shot counter and records the target, the first "Attack" animation event fires through
 * ShootBullet and EmitBullet, and a coroutine resolves the landing after the flight time through
 * StartExplosion. The shell and a muzzle flash are emitted ahead of the unit along its facing, and
 * a shot sound plays on every emission. _isDamaged limits the landing step to one per cycle. A
 * target change before firing cancels the shot and lets a new cycle start.
 */
using System.Collections;
using UnityEngine;

public class SwipeTeam_HeavyTank : SwipeTeam
{
    private const float ShotPosOffset = 1f;
    private const float MuzzleOffset = 5f;
    private const float BulletSpeed = 60f;
    private const int BulletIconMax = 10;
    private const float BulletIconHeight = 3f;

    private GUI_BattleB_BulletIcon _bulletIcon;
    private int _bulletIconCount;
    private int _shotCount;
    private bool _isDamaged;
    private UnitBase _attackTarget;

    public override void AttackProc()
    {
        if (AttackWaitTime <= 0f)
        {
            AttackWaitTime = GetAttackDuration();
            // _shotCount limits shots at a unit to one per cycle; EmitBullet increments it.
            _shotCount = 0;
            _isDamaged = false;
            _attackTarget = TargetScript;
            if (Stat != SwipeTeam.TeamStat.Attack)
            {
                base.AttackProc();
            }
            else
            {
                PlayAnimAgan();
            }
        }
    }

    protected override float GetShotPosOffset()
    {
        return ShotPosOffset;
    }

    public void EmitBullet(Vector3 from, Vector3 to)
    {
        if (vitality <= 0f) return;

        if (_attackTarget != TargetScript)
        {
            // The shot is dropped for a target switched mid-cycle; if nothing has landed yet,
            // zeroing the wait lets the next AttackProc restart the cycle.
            if (!_isDamaged) AttackWaitTime = 0f;
            return;
        }

        _shotCount++;

        float distance = Vector3.Distance(to, from);
        Vector3 velocity = (to - from).normalized * BulletSpeed;
        // The shell starts MuzzleOffset (5) units ahead along the unit's facing instead of at the
        // raw shot position.
        Vector3 muzzle = TransformComponent.forward * MuzzleOffset;
        ParticleSystem effect = SwipeBattleScript.BulletEffect;

        Vector2 planeVelocity = new Vector2(velocity.x, velocity.z);
        float radiusMargin = 1f;
        // Example: distance 20, radius 3, horizontal speed 60 gives (20 - 2) / 60 = 0.3 s;
        // negative results clamp to 0.
        BulletFlightTime = (distance - (GetTargetUnitRadius() - radiusMargin)) / planeVelocity.magnitude;
        if (BulletFlightTime < 0f) BulletFlightTime = 0f;

        effect.Emit(from + muzzle, velocity, effect.startSize, BulletFlightTime, effect.startColor);

        float fireSize = SwipeBattleScript.TankFireEffect.startSize;
        Color fireColor = SwipeBattleScript.TankFireEffect.startColor;
        // The flash sits half a shell size behind the shell's start (5 - 2 * 0.5 = 4 units ahead
        // for startSize 2) and lives as long as the flight.
        muzzle = TransformComponent.forward * (MuzzleOffset - effect.startSize * 0.5f);
        // The flash position is computed before the facing is swapped, and the original forward is
        // restored right after the emission, so the unit's facing is unchanged afterward.
        Vector3 savedForward = TransformComponent.forward;
        TransformComponent.forward = SwipeBattleScript.TankFireEffect.transform.forward;
        SwipeBattleScript.TankFireEffect.Emit(from + muzzle, Vector3.zero, fireSize, BulletFlightTime, fireColor);
        TransformComponent.forward = savedForward;

        // The landing point is computed from the raw start, not from the muzzle-shifted one.
        Vector3 hitPos = from;
        hitPos.x += velocity.x * BulletFlightTime;
        hitPos.y += velocity.y * BulletFlightTime;
        hitPos.z += velocity.z * BulletFlightTime;
        StartCoroutine(delayShowBulletHitEffect(BulletFlightTime, hitPos));

        SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_154", false, true, false);
    }

    public IEnumerator delayShowBulletHitEffect(float delay, Vector3 hitPos)
    {
        yield return new WaitForSeconds(delay);

        UnitBase target = GetTarget();
        // A null or dead target at landing skips the explosion, the sound and the action-count
        // step for this shell.
        if (target == null || target.IsDead()) yield break;

        if (!_isDamaged)
        {
            AttackDamage(hitPos);
            _isDamaged = true;
        }
    }

    /// <summary>
    /// The landing is resolved by position alone: StartExplosion runs at hitPos, with no
    /// TargetHitCheck and no comparison against _attackTarget.
    /// </summary>
    private void AttackDamage(Vector3 hitPos)
    {
        ReductionActionCount();
        StartExplosion(hitPos);
        SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(GetAttackSEName(), false, true, false);
        if (IsPeriodicalSearch())
        {
            SearchTarget();
        }
    }

    public override float GetHitEffectOffset()
    {
        return -100f;
    }

    public override void AnimChangedAttack(Vector3 pos, float time, string animName)
    {
        if (animName.IndexOf("Attack") != -1)
        {
            ShootBullet(pos);
        }
    }

    private void ShootBullet(Vector3 shotPos)
    {
        UnitBase target = GetTarget();
        // Only the first shot of the cycle goes at a unit. When a target exists but a shot was
        // already fired, control falls to the base branch and fires only if IsAttackingBase.
        if (target != null && _shotCount == 0)
        {
            Vector3 toTarget = target.TransformComponent.position - TransformComponent.position;
            if (TargetHitCheck(toTarget))
            {
                Vector3 from = shotPos;
                from.y += GetShotPosOffset();
                Vector3 to = target.TransformComponent.position;
                // Both ends are raised by the same offset (1), so the aim is level when the
                // shooter and the target share a height.
                to.y += GetShotPosOffset();
                EmitBullet(from, to);
            }
        }
        else if (IsAttackingBase)
        {
            Vector3 from = shotPos;
            from.y += GetShotPosOffset();
            Vector3 to = BaseTargetPos;
            // A random pull-back of 0 to half of BaseTargetDepth spreads base hits along z.
            to.z -= Random.Range(0f, BaseTargetDepth * 0.5f);
            EmitBullet(from, to);
        }
    }

    public override Vector3 GetHPGaugeOffset()
    {
        return new Vector3(0f, 5f, 0f);
    }

    protected override void SetBulletIcon(Vector3 pos)
    {
        if (_bulletIcon == null)
        {
            _bulletIconCount = CalcBulletIconCount();
            int count = Mathf.Clamp(_bulletIconCount, 0, BulletIconMax);
            // The icon count is ActionCount clamped to 0..10 minus one, and the icon is placed
            // BulletIconHeight (3) above pos.
            _bulletIcon = SwipeBattleScript.m_battle_properties.AddBulletIcon(pos + new Vector3(0f, BulletIconHeight, 0f), GetBulletIconOffset(), count - 1);
        }
    }

    protected override void UpdateBulletIcon(Vector3 pos)
    {
        if (_bulletIcon)
        {
            _bulletIconCount = CalcBulletIconCount();
            int count = Mathf.Clamp(_bulletIconCount, 0, BulletIconMax);
            _bulletIcon.bulletCount = count - 1;
            SwipeBattleScript.m_battle_properties.UpdateBulletIcon(_bulletIcon, pos);
        }
    }

    public override void DestroyBulletIcon()
    {
        if (_bulletIcon)
        {
            _bulletIcon.Remove();
            // Clearing the field lets SetBulletIcon build a new icon later.
            _bulletIcon = null;
        }
    }

    private int CalcBulletIconCount()
    {
        return ActionCount;
    }
}
