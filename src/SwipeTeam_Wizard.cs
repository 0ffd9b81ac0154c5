/*
 * Drives a caster that fires a magic projectile at speed 40. AttackProc opens a cycle, resets the
 * shot counter and records the target. The first "Attack" event per cycle fires at a unit through
 * ShootBullet and EmitMagic, and a coroutine waits out the flight time before AttackDamage
 * resolves the landing with StartExplosion at the landing point. A target change before firing
 * cancels the shot and, if nothing has landed, zeroes the wait so the next AttackProc restarts the
 * cycle. The icon mirrors ActionCount, clamped to ten.
 */
using System.Collections;
using UnityEngine;

public class SwipeTeam_Wizard : SwipeTeam
{
    private const float MagicSpeed = 40f;
    private const int MagicIconMax = 10;

    private int _shotCount;
    private GUI_BattleB_BulletIcon _magicIcon;
    private int _magicIconCount;
    private bool _isDamaged;
    private UnitBase _attackTarget;

    public override void AttackProc()
    {
        if (AttackWaitTime <= 0f)
        {
            AttackWaitTime = GetAttackDuration();
            // _shotCount limits shots at a unit to one per cycle; EmitMagic increments it.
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

    public void EmitMagic(Vector3 from, Vector3 to)
    {
        if (vitality <= 0f) return;

        if (_attackTarget != TargetScript)
        {
            // If this cycle has not landed yet, zeroing the wait lets the next AttackProc start
            // over against the new target.
            if (!_isDamaged) AttackWaitTime = 0f;
            return;
        }

        _shotCount++;

        float distance = Vector3.Distance(to, from);
        Vector3 velocity = (to - from).normalized * MagicSpeed;
        ParticleSystem effect = SwipeBattleScript.MagicEffect;

        Vector2 planeVelocity = new Vector2(velocity.x, velocity.z);
        float radiusMargin = 1f;
        // Flight time covers the horizontal distance less radius minus 1. Example: distance 20,
        // radius 3 gives (20 - 2) / 40 = 0.45 s; negative results clamp to 0.
        BulletFlightTime = (distance - (GetTargetUnitRadius() - radiusMargin)) / planeVelocity.magnitude;
        if (BulletFlightTime < 0f) BulletFlightTime = 0f;

        effect.Emit(from, velocity, effect.startSize, BulletFlightTime, effect.startColor);

        Vector3 hitPos = from;
        hitPos.x += velocity.x * BulletFlightTime;
        hitPos.y += velocity.y * BulletFlightTime;
        hitPos.z += velocity.z * BulletFlightTime;
        StartCoroutine(delayShowBulletHitEffect(BulletFlightTime, hitPos));
    }

    private IEnumerator delayShowBulletHitEffect(float delay, Vector3 hitPos)
    {
        yield return new WaitForSeconds(delay);

        UnitBase target = GetTarget();
        // A null or dead target at landing skips the explosion, the sound and the action-count
        // step.
        if (target == null || target.IsDead()) yield break;

        // Only the first landing per cycle proceeds; base shots can be emitted more than once per
        // cycle, but only one resolves.
        if (!_isDamaged)
        {
            AttackDamage(hitPos);
            _isDamaged = true;
        }
    }

    private void AttackDamage(Vector3 hitPos)
    {
        ReductionActionCount();
        // The landing is resolved by position through StartExplosion, with no TargetHitCheck and
        // no comparison against _attackTarget.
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
        // When a target exists but a shot was already fired, control falls to the base branch and
        // fires only if IsAttackingBase.
        if (target != null && _shotCount == 0)
        {
            Vector3 toTarget = target.TransformComponent.position - TransformComponent.position;
            if (TargetHitCheck(toTarget))
            {
                Vector3 from = shotPos;
                from.y += GetShotPosOffset();
                Vector3 to = target.TransformComponent.position;
                to.y += GetShotPosOffset();
                EmitMagic(from, to);
            }
        }
        else if (IsAttackingBase)
        {
            Vector3 from = shotPos;
            from.y += GetShotPosOffset();
            Vector3 to = BaseTargetPos;
            // A random pull-back of 0 to half of BaseTargetDepth spreads base hits along z.
            to.z -= Random.Range(0f, BaseTargetDepth * 0.5f);
            EmitMagic(from, to);
        }
    }

    protected override void SetBulletIcon(Vector3 pos)
    {
        if (_magicIcon == null)
        {
            _magicIconCount = CalcMagicIconCount();
            // ActionCount is clamped to 0..10 and passed minus one, so the icon shows -1..9.
            int count = Mathf.Clamp(_magicIconCount, 0, MagicIconMax);
            _magicIcon = SwipeBattleScript.m_battle_properties.AddBulletIcon(pos, GetBulletIconOffset(), count - 1);
        }
    }

    protected override void UpdateBulletIcon(Vector3 pos)
    {
        if (_magicIcon)
        {
            _magicIconCount = CalcMagicIconCount();
            int count = Mathf.Clamp(_magicIconCount, 0, MagicIconMax);
            _magicIcon.bulletCount = count - 1;
            SwipeBattleScript.m_battle_properties.UpdateBulletIcon(_magicIcon, pos);
        }
    }

    public override void DestroyBulletIcon()
    {
        if (_magicIcon)
        {
            _magicIcon.Remove();
            // Clearing the field lets SetBulletIcon create a new icon later.
            _magicIcon = null;
        }
    }

    private int CalcMagicIconCount()
    {
        return ActionCount;
    }
}
