using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// State that the boss classes set and read under these names but that no file declared (attack
/// pattern, attack index, hit and fire flags, timers); each comment names the bosses that use it.
/// </summary>
public partial class SwipeBossBase : SwipeCharBase
{
	protected int patternNo;		// SwipeBossSachiko.cs
	protected int CurrentAttackIndex;		// SwipeBossDragon.cs,SwipeBossDragon2.cs
	protected int m_boss_action_no;		// SwipeBossWyvern.cs
	protected bool IsHitEnabled;		// SwipeBossDragon.cs,SwipeBossDragon2.cs,SwipeBossSachiko.cs
	protected bool IsFireOn;		// SwipeBossDragon.cs,SwipeBossDragon2.cs
	protected bool m_IsAtkEnable;		// SwipeBossWyvern.cs
	protected float hitElapsedTime;		// SwipeBossSachiko.cs
	protected EAttackStat SelfCurrentState;		// SwipeBossDragon.cs,SwipeBossDragon2.cs
	protected bool isShotEffectReq;		// SwipeBossSachiko.cs
	protected bool isTimeStopped;		// SwipeBossSachiko.cs
	protected bool m_bIsFireInit;		// SwipeBossWyvern.cs
	protected int m_atkEnemyNo;		// SwipeBossWyvern.cs
	protected int CurrentAttackSeqIndex;		// SwipeBossDragon.cs
	protected Share.UNIT_TYPE UnitClassType;		// SwipeBossBase.cs
	protected float sqrUnitRadius;		// SwipeBossBase.cs
	protected float MaximumMoveSpeed;		// SwipeBossBase.cs
	protected int AttackTimingAttackStarted;		// SwipeBossDragon2.cs
	protected int AttackTimingSkillIn;		// SwipeBossDragon2.cs
	protected int AttackTimingChargeOver;		// SwipeBossDragon2.cs
	protected int AttackTimingLoopEnded;		// SwipeBossDragon2.cs
	protected int AttackTimingHitStart;		// SwipeBossDragon2.cs
	protected int AttackTimingFireShot;		// SwipeBossDragon2.cs
	protected int AttackTimingHitEnd;		// SwipeBossDragon2.cs
	protected int AttackTimingAttackEnded;		// SwipeBossDragon2.cs
	protected int attackType;		// SwipeBossSachiko.cs
	protected int attackTime;		// SwipeBossSachiko.cs
	protected int waitTime;		// SwipeBossSachiko.cs
	protected int waitTime_minus;		// SwipeBossSachiko.cs
	protected int attackIndex;		// SwipeBossSachiko.cs
	protected int angleNo;		// SwipeBossSachiko.cs
	protected int CountNo;		// SwipeBossSachiko.cs
	protected EAttackStat attackStat;		// SwipeBossSachiko.cs
	protected float CalcMoveVelocityAct;		// SwipeBossBase.cs
	protected int bodyAttackStartTime;		// SwipeBossWyvern.cs
	protected int bodyAttackEndTime;		// SwipeBossWyvern.cs
	protected int tubeAttackStartTime1;		// SwipeBossWyvern.cs
	protected int tubeAttackEndTime1;		// SwipeBossWyvern.cs
	protected int tubeAttackStartTime2;		// SwipeBossWyvern.cs
	protected int tubeAttackEndTime2;		// SwipeBossWyvern.cs
	protected int fireAttackStartTime;		// SwipeBossWyvern.cs
	protected int fireAttackEndTime;		// SwipeBossWyvern.cs
}
