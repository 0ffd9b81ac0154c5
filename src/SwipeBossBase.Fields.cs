using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// State of the boss classes (attack pattern, attack index, hit and fire flags, timers); each
/// comment names the bosses that use it.
/// </summary>
public partial class SwipeBossBase : SwipeCharBase
{
	protected int patternNo { get { return BossAttackID; } set { BossAttackID = value; } }		// SwipeBossSachiko.cs: 今の攻撃の種類(BossAttackID)
	protected int m_boss_action_no { get { return BossAttackID; } set { BossAttackID = value; } }		// SwipeBossWyvern.cs: 今の攻撃の種類(BossAttackID)
	protected bool IsHitEnabled;		// SwipeBossDragon.cs,SwipeBossDragon2.cs,SwipeBossSachiko.cs
	protected bool IsFireOn;		// SwipeBossDragon.cs,SwipeBossDragon2.cs
	protected bool m_IsAtkEnable;		// SwipeBossWyvern.cs
	protected float hitElapsedTime;		// SwipeBossSachiko.cs
	protected bool isShotEffectReq;		// SwipeBossSachiko.cs
	protected bool isTimeStopped;		// SwipeBossSachiko.cs
	protected bool m_bIsFireInit;		// SwipeBossWyvern.cs
	protected int m_atkEnemyNo;		// SwipeBossWyvern.cs
	protected int CurrentAttackSeqIndex;		// SwipeBossDragon.cs
	protected int MyTeamNo;		// SwipeBossBase.cs: 自分のチーム番号(Startで PlayerNumber)
	protected bool IsRouteMove;		// SwipeBossBase.cs: ルーチン(BossRoutine)に沿って動くか(Startで true)
	protected void SetRouteMove(bool isRouteMove) { IsRouteMove = isRouteMove; }
	protected Transform BossMainTrans { get { return SwipeBattleScript.GetBoss(GetEnemyPlayerNumber(), false).TransformComponent; } }		// SwipeBossDragon.cs: 攻撃の後に向き直る相手(Startの既定のターゲット、敵側のボス)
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
	/// <summary>今の攻撃の基本パラメータ(BossAttackParam).</summary>
	protected BossData.BossParam.AttackBaseParamStruct BossParameter { get { return BossAttackParam; } set { BossAttackParam = value; } }

	/// <summary>ボスの攻撃(SwipeBossHit)に掛かる補正: 加算値と倍率、クエストの加算値、バフの倍率、
	/// クリティカル時の属性補正の加算値と倍率(0は掛けない). 補正が無い時は攻撃力そのまま.</summary>
	public float BonusPower;
	public float BonusRate = 1f;
	public float QuestBonusPower;
	public float AttackRateFromBuff = 1f;
	public float CriticalSPElement;
	public float CriticalSPFactor;
}
