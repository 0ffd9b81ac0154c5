/*
 * Drives a ranged unit whose attack is a timed particle bullet. AttackProc opens an attack cycle
 * and records the target. Each animation event containing "Attack" reaches ShootBullet and then
 * EmitBullet, which sends the particle and starts a coroutine that waits out the computed flight
 * time before AttackDamage applies the hit. The fields _attackTarget and _isDamaged are shared by
 * these steps, so a cycle deals damage at most once, and none if the target changed in flight.
 * When firing at the base, the shot sound is skipped once the camera is far past the current
 * rampart.
 */
using System.Collections;
using UnityEngine;

public class SwipeTeam_Gunner : SwipeTeam
{
    private const int BulletIconMax = 10;
    private const float BulletSpeed = 80f;
    /// <summary>
    /// Distance along z beyond the current rampart's far edge past which the camera no longer hears
    /// shots at the base.
    /// </summary>
    private const float SEDistanceMax = 30f;

    private GUI_BattleB_BulletIcon _bulletIcon;
    private int _bulletIconCount;
    /// <summary>
    /// Set by the first bullet of the current cycle that resolves on landing; AttackProc clears it.
    /// </summary>
    private bool _isDamaged;
    /// <summary>
    /// Target captured when the cycle starts; emission and damage compare it with TargetScript to
    /// detect a switch.
    /// </summary>
    private UnitBase _attackTarget;
    /// <summary>
    /// Cached far z of the current rampart, computed on the first base shot; InitStatAfter clears
    /// it so the next stat init recomputes it.
    /// </summary>
    private bool _isRampartEndInit;
    private float _rampartEndZ;

    public override void InitStatAfter()
    {
        _isRampartEndInit = false;
        _rampartEndZ = 0f;
    }

    public override void AttackProc()
    {
        // A new cycle begins only after the wait has run out; EmitBullet zeroes the wait to force
        // an early restart.
        if (AttackWaitTime <= 0f)
        {
            AttackWaitTime = GetAttackDuration();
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

    public void EmitBullet(Vector3 from, Vector3 to)
    {
        if (vitality <= 0f) return;

        if (_attackTarget != TargetScript)
        {
            // Nothing is fired at a target switched mid-cycle; if this cycle has not dealt damage
            // yet, zeroing the wait lets the next AttackProc call start a fresh cycle against the
            // new target.
            if (!_isDamaged) AttackWaitTime = 0f;
            return;
        }

        float distance = Vector3.Distance(to, from);
        Vector3 velocity = (to - from).normalized * BulletSpeed;
        ParticleSystem effect = SwipeBattleScript.GunEffect;
        if (IsMiddleBoss()) effect = SwipeBattleScript.Gun02Effect;

        Vector2 planeVelocity = new Vector2(velocity.x, velocity.z);
        float radiusMargin = 1f;
        // Flight time uses only the horizontal speed and stops radius minus 1 short of the aim
        // point. Example: distance 20, target radius 3, horizontal speed 80 gives (20 - 2) / 80 =
        // 0.225 s.
        BulletFlightTime = (distance - (GetTargetUnitRadius() - radiusMargin)) / planeVelocity.magnitude;
        // A shooter closer than radius minus 1 gets a negative time, which is clamped so the hit
        // resolves with zero delay.
        if (BulletFlightTime < 0f) BulletFlightTime = 0f;

        effect.Emit(from, velocity, effect.startSize, BulletFlightTime, effect.startColor);

        // The landing point is the start advanced by the full velocity for the flight time, so its
        // horizontal travel equals distance minus (radius - 1).
        Vector3 hitPos = from;
        hitPos.x += velocity.x * BulletFlightTime;
        hitPos.y += velocity.y * BulletFlightTime;
        hitPos.z += velocity.z * BulletFlightTime;
        StartCoroutine(delayShowBulletHitEffect(BulletFlightTime, hitPos));

        bool playSE = true;
        if (IsAttackingBase)
        {
            // Runs once per stat init; if no rampart matches CurrentRampartNo, the flag is still
            // set and _rampartEndZ stays 0.
            if (!_isRampartEndInit)
            {
                SwipeRampart rampart = SwipeBattleScript.GetRampartList().Find(r => r.RampartNo == SwipeBattleScript.CurrentRampartNo);
                if (rampart)
                {
                    _rampartEndZ = rampart.TransformComponent.position.z + rampart.Depth;
                }
                _isRampartEndInit = true;
            }
            // Example: a rampart at z 100 with depth 10 ends at 110; a camera at z 145 is 35 past
            // it, which is over 30, so no sound plays.
            if (SwipeBattleScript.GetCameraPos().z - _rampartEndZ > SEDistanceMax) playSE = false;
        }

        if (playSE)
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_153", false, true, false);
        }
    }

    public IEnumerator delayShowBulletHitEffect(float delay, Vector3 hitPos)
    {
        yield return new WaitForSeconds(delay);

        // If GetTarget yields null or a dead unit when the bullet lands, this bullet shows no hit
        // effect and deals no damage.
        UnitBase target = GetTarget();
        if (target == null || target.IsDead()) yield break;

        Vector3 effectPos = hitPos;
        // For non-boss targets the effect is pulled back toward the shooter by 0.4 of the target
        // radius (radius 5 moves it 2 units) and set to a fixed height; bosses keep the raw
        // landing point.
        if (TargetScript != null && !TargetScript.IsBoss())
        {
            effectPos = (TransformComponent.position - hitPos).normalized;
            effectPos = effectPos * GetTargetUnitRadius() * 0.4f + hitPos;
            effectPos.y = 2f + TargetScript.GetDamageHitEffectOffset();
        }

        // Only the visual is skipped for a target immune to this unit type; the damage step below
        // still runs.
        if (TargetScript == null || !TargetScript.IsDamageInvalidUnit(UnitType))
        {
            SwipeBattleScript.ViewHitEffect(effectPos, 0f, HitEffectType);
        }

        // Several bullets can land in one cycle, and only the first one calls AttackDamage.
        if (!_isDamaged)
        {
            AttackDamage();
            _isDamaged = true;
        }
    }

    private void AttackDamage()
    {
        // Damage is dropped if the target changed while the bullet was in flight, or when there
        // is no target (a shot at the base).
        if (_attackTarget != TargetScript || TargetScript == null) return;

        Vector3 toTarget = TargetScript.TransformComponent.position - TransformComponent.position;
        // The hit check is repeated with current positions, so a target that fails it now takes no
        // damage.
        if (TargetHitCheck(toTarget))
        {
            TargetAddDamage(GetAttackPower(), true, false);
            SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(GetAttackSEName(), false, true, false);
            if (IsPeriodicalSearch())
            {
                SearchTarget();
            }
        }
    }

    public override float GetHitEffectOffset()
    {
        return -100f;
    }

    public override void AnimChangedAttack(Vector3 pos, float time, string animName)
    {
        // Every animation event whose name contains "Attack" fires a shot; this class has no
        // per-cycle shot limit.
        if (animName.IndexOf("Attack") != -1)
        {
            ShootBullet(pos);
        }
    }

    private void ShootBullet(Vector3 shotPos)
    {
        UnitBase target = GetTarget();
        if (target != null)
        {
            Vector3 toTarget = target.TransformComponent.position - TransformComponent.position;
            if (TargetHitCheck(toTarget))
            {
                Vector3 from = shotPos;
                from.y += GetShotPosOffset();
                Vector3 to = target.TransformComponent.position;
                // The aim is raised by the shot offset plus the target's own hit-effect offset; if
                // TargetHitCheck fails, no bullet is fired.
                to.y += GetShotPosOffset() + target.GetDamageHitEffectOffset();
                EmitBullet(from, to);
            }
        }
        else if (IsAttackingBase)
        {
            Vector3 from = shotPos;
            from.y += GetShotPosOffset();
            Vector3 to = BaseTargetPos;
            // With no target, the shot goes at the base: BaseTargetPos pulled back in z by a
            // random 0 to half of BaseTargetDepth, for example 0 to 4 for a depth of 8.
            to.z -= Random.Range(0f, BaseTargetDepth * 0.5f);
            EmitBullet(from, to);
        }
    }

    protected override void SetBulletIcon(Vector3 pos)
    {
        // The icon is created once; later calls do nothing until DestroyBulletIcon clears the
        // field.
        if (_bulletIcon == null)
        {
            _bulletIconCount = CalcBulletIconCount();
            // ActionCount is clamped to 0..10 and passed minus one, so the icon gets -1..9;
            // ActionCount 4 gives 3.
            int count = Mathf.Clamp(_bulletIconCount, 0, BulletIconMax);
            _bulletIcon = SwipeBattleScript.m_battle_properties.AddBulletIcon(pos, GetBulletIconOffset(), count - 1);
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
            // Clearing the field lets SetBulletIcon create a new icon later.
            _bulletIcon = null;
        }
    }

    private int CalcBulletIconCount()
    {
        return ActionCount;
    }
}
