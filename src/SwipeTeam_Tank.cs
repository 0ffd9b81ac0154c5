/*
 * A melee unit whose AttackProc, while attacking, also runs the cycle clock: each call subtracts
 * Time.deltaTime, and the blow lands once 30% of the duration has passed. At zero, the state is
 * set to None and then Attack to restart.
 */
using UnityEngine;

public class SwipeTeam_Tank : SwipeTeam
{
    private bool _isDamaged;

    public override void AttackProc()
    {
        if (Stat != SwipeTeam.TeamStat.Attack)
        {
            AttackWaitTime = GetAttackDuration();
            _isDamaged = false;
            base.AttackProc();
        }
        else
        {
            AttackWaitTime -= Time.deltaTime;
            // Example: a 1 s duration lands at 0.7 s remaining, 0.3 s in; the reset branch runs
            // only on a call that did not strike.
            if (!_isDamaged && AttackWaitTime <= GetAttackDuration() * 0.7f)
            {
                _isDamaged = true;
                TargetAddDamage(GetAttackPower(), true, false);
                if (IsPeriodicalSearch())
                {
                    SearchTarget();
                }
                SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(GetAttackSEName(), false, true, false);
            }
            else if (AttackWaitTime <= 0f)
            {
                AttackWaitTime = GetAttackDuration();
                ChangeStat(SwipeTeam.TeamStat.None, false);
                ChangeStat(SwipeTeam.TeamStat.Attack, false);
                _isDamaged = false;
            }
        }
    }

    public override bool IsAttacking()
    {
        return _isDamaged;
    }

    public override float GetHitEffectOffset()
    {
        return Random.Range(0f, 2f);
    }
}
