/*
 * Drives a melee unit whose blow lands on a timer instead of an animation event. AttackProc opens
 * a cycle and records the target, then UpdateAttackDamageTime counts AttackDamageDelay (0.4 s)
 * before AttackDamage strikes once. If the target changed during the delay, the wait is zeroed so
 * the next AttackProc starts a new cycle. On the base, Attack events throw a rock instead.
 */
using UnityEngine;

public class SwipeTeam_Knight : SwipeTeam
{
    private const float AttackDamageDelay = 0.4f;

    private bool _isDamaged;
    private float _damageTimer;
    private UnitBase _attackTarget;

    public override void AttackProc()
    {
        if (AttackWaitTime <= 0f)
        {
            // The cycle lasts at least the damage delay, so it cannot restart before the blow; a
            // 0.3 s duration becomes 0.4 s.
            AttackWaitTime = Mathf.Max(GetAttackDuration(), AttackDamageDelay);
            _isDamaged = false;
            _damageTimer = 0f;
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

    protected override void UpdateAttackDamageTime()
    {
        if (!_isDamaged)
        {
            _damageTimer += Time.deltaTime;
            if (_damageTimer >= AttackDamageDelay)
            {
                // The flag is set before the strike, so the blow is attempted once per cycle
                // however many frames keep calling.
                _isDamaged = true;
                AttackDamage();
            }
        }
    }

    private void AttackDamage()
    {
        if (_attackTarget != TargetScript)
        {
            AttackWaitTime = 0f;
            return;
        }
        // A cycle with no target (on the base, hit by the rock at the cycle's start) lands no
        // blow here.
        if (TargetScript == null)
        {
            return;
        }

        Vector3 toTarget = TargetScript.TransformComponent.position - TransformComponent.position;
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

    public override bool IsAttacking()
    {
        // True from the blow until AttackProc starts the next cycle.
        return _isDamaged;
    }

    public override float GetHitEffectOffset()
    {
        return Random.Range(0f, 2f);
    }

    public override void AnimChangedAttack(Vector3 pos, float time, string animName)
    {
        if (animName.IndexOf("Attack") != -1)
        {
            if (IsAttackingBase)
            {
                ShootRock(pos);
            }
            else
            {
                base.AnimChangedAttack(pos, time, animName);
            }
        }
    }
}
