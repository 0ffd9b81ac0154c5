/*
 * Shared core of the battle-field units. It tracks vitality, timed status effects and an animation
 * state, picks a target, and each frame either attacks the target or walks toward it. A subclass
 * calls CharStart once when it starts (SwipeTeam does this in StartAfter), which fills vitality
 * and caches squared radii, and then calls CharUpdate every frame. CharUpdate ticks poison and
 * thorn damage, lets stun, sleep or blow take up the whole frame, and only after that runs
 * ProcUpdate and RotationUpdate. AddDamage is where hits come in: it lowers vitality, calls Dead
 * at zero and passes hits the unit survived to each AttackEffect. The status timers are private
 * fields shared by the Start*, Update* and End* methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of every unit of the swipe battle field above UnitBase: troops (SwipeTeam), bosses, kings,
/// walls, traps and obstacles. Holds what they share: the damage taken, the status effects (stun,
/// sleep, confusion, blow, poison), the animation state, the target search and the per-frame
/// move/attack step (CharUpdate) that the subclasses drive from their Update.
/// </summary>
public abstract class SwipeCharBase : UnitBase {

	// 吹き飛ばし中の減速率(毎秒).
	private const float BLOW_DECELERATION = 2f;
	// 毒のダメージ間隔(秒).
	private const float POISON_INTERVAL = 1f;

	/// <summary>
	/// Sets the comparison used in SearchTarget: NEAR keeps the smallest squared distance and FAR
	/// keeps the largest.
	/// </summary>
	public enum TARGET_TYPE {
		NEAR,		// 自分に近い敵.
		FAR,		// 自分から遠い敵.
	}

	public TARGET_TYPE TargetType = TARGET_TYPE.NEAR;		// 狙う相手のタイプ.
	public int RampartIndex;		// 防壁インデックス.
	public int troopsCost;		// 部隊コスト.
	public Share.TroopsData troopsData;		// 部隊データ.

	public float AttackPower;		// 攻撃力.
	public float baseAttackPower;		// 基礎攻撃力.
	public float RangeAttackPower;		// 範囲攻撃力.
	public float RangeAttackRadius;		// 範囲攻撃半径.
	public float AttackDuration;		// 攻撃間隔の残り時間.
	public float AttackTimer;		// 攻撃タイマー.
	public float MoveSpeed;		// 現在の移動速度.
	public float MaxMoveSpeed = 4f;		// 最大移動速度.
	public float MoveVelocity = 8f;		// 加速度.
	public float RotationSpeed = 4f;		// 回転速度.
	public Vector3 _TargetPosition;		// 移動先・攻撃先の座標.
	public GameObject ForbiddenObj;		// このユニット(ボス)の侵入禁止ライン(プレハブで設定).

	/// <summary>
	/// Last state passed to ChangeStat; this class only records it, and overrides of ChangeStat
	/// decide what it drives.
	/// </summary>
	private SwipeCharAnim.CharStat charStat = SwipeCharAnim.CharStat.Standby;
	/// <summary>
	/// Remaining seconds of each hold or effect; a value above zero means the effect is active, and
	/// CharUpdate counts these down.
	/// </summary>
	private float stunTime;
	private float sleepTime;
	private float confusionTime;
	private float confusionMovePower;
	private float blowTime;
	/// <summary>
	/// Current push speed, which UpdateBlow lowers by BLOW_DECELERATION per second.
	/// </summary>
	private float blowSpeed;
	private Vector3 blowDirection;
	private PoisonData poisonData;
	private float barbedDamage;
	private float barbedTime;
	/// <summary>
	/// Multiplier set by SetTrapMulSpeed and used inside GetCurrentMaxMoveSpeed; 1 means no
	/// slowdown.
	/// </summary>
	private float trapMulSpeed = 1f;
	private bool isCharStarted;

	/// <summary>バトルシーンのスクリプト.</summary>
	public SwipeBattle BattleParameter { get { return SwipeBattleScript; } }
	public SwipeBattle GameScript { get { return SwipeBattleScript; } }
	/// <summary>罠の索敵範囲.</summary>
	public float UnitShieldElement;

	/// <summary>アニメーションの制御(同じオブジェクトのSwipeCharAnim).</summary>
	public SwipeCharAnim AnimScript {
		// Looks the component up on first use and caches it; the search covers this object and its
		// children.
		get {
			if(animScript == null) {
				animScript = GetComponentInChildren<SwipeCharAnim>();
			}
			return animScript;
		}
	}
	private SwipeCharAnim animScript;

	/// <summary>出撃開始時の処理(Startから呼ぶ).</summary>
	protected void CharStart() {
		isCharStarted = true;
		// Only an unset vitality (zero or less) is filled, so a value given before start survives;
		// a unit whose MaxVitality is 0 keeps whatever it has.
		if(MaxVitality > 0f && vitality <= 0f) {
			vitality = MaxVitality;
		}
		// Range checks compare squared distances, so the squares are cached here; changing
		// AttackRadius later requires them to be computed again.
		AttackRadiusSqr = AttackRadius * AttackRadius;
		UnitRadiusSqr = UnitRadius * UnitRadius;
		MoveInertiaDistSqr = MoveInertiaDist * MoveInertiaDist;
		CalcMaxMoveSpeed();
		CalcMoveVelocity();
	}

	/// <summary>毎フレームの更新(Updateから呼ぶ): 状態異常の時間を進め、動ける時は移動か攻撃をする.</summary>
	protected void CharUpdate() {
		if(IsDead()) {
			return;
		}
		float dt = Time.deltaTime;
		// Poison and thorns tick before the hold checks, so they keep hurting a stunned, sleeping
		// or blown unit; the second death check ends the frame if they killed it.
		UpdatePoison(dt);
		UpdateBarbed(dt);
		if(IsDead()) {
			return;
		}
		// Only one hold runs per frame, in this order: while stunned, sleep and blow do not count
		// down, and while blown, confusion does not count down. Each return skips movement and
		// rotation.
		if(stunTime > 0f) {
			if((stunTime -= dt) <= 0f) {
				EndStun();
			}
			return;
		}
		if(sleepTime > 0f) {
			if((sleepTime -= dt) <= 0f) {
				EndSleep();
			}
			return;
		}
		if(blowTime > 0f) {
			UpdateBlow(dt);
			return;
		}
		// Confusion does not stop the unit; it only counts down here, while ProcUpdate,
		// SearchTarget and the speed ceiling read IsConfused.
		if(confusionTime > 0f) {
			if((confusionTime -= dt) <= 0f) {
				EndConfusion();
			}
		}
		ProcUpdate();
		RotationUpdate();
	}

	/// <summary>移動と攻撃の切り替え: 攻撃範囲にターゲットがいれば攻撃、いなければ移動.</summary>
	public virtual void ProcUpdate() {
		// A new search happens only when the target is missing or dead, so a living target is kept
		// even when a nearer enemy shows up.
		if(TargetScript == null || TargetScript.IsDead()) {
			SearchTarget();
		}
		if(TargetScript != null && IsTargetInAttackRange()) {
			_TargetPosition = TargetScript.TransformComponent.position;
			AttackProc();
		} else {
			MoveProc();
		}
	}

	/// <summary>ターゲットが攻撃範囲にいるか.</summary>
	protected bool IsTargetInAttackRange() {
		if(TargetScript == null) {
			return false;
		}
		Vector3 diff = TargetScript.TransformComponent.position - TransformComponent.position;
		// Height is dropped so only the horizontal distance counts.
		diff.y = 0f;
		return IsInAttackRadius(diff.sqrMagnitude, TargetScript.UnitRadius);
	}

	/// <summary>攻撃状態の更新.</summary>
	public virtual void AttackProc() {
		// The animation switches only from Walk or Standby, so a state set by something else, such
		// as Stun, is not replaced.
		MoveSpeed = 0f;
		if(GetStat() == SwipeCharAnim.CharStat.Walk || GetStat() == SwipeCharAnim.CharStat.Standby) {
			ChangeStat(SwipeCharAnim.CharStat.Attack, 0, 0f);
		}
	}

	/// <summary>移動状態の更新: ターゲット(いなければ_TargetPosition)へ向かう.</summary>
	public virtual void MoveProc() {
		if(TargetScript != null) {
			_TargetPosition = TargetScript.TransformComponent.position;
		}
		// A zero _TargetPosition with no target means there is no destination, so the unit stays
		// where it is; a destination at the world origin is treated the same way.
		if(IsFixPosition() || (TargetScript == null && _TargetPosition == Vector3.zero)) {
			return;
		}
		CalcMoveSpeed();
		Vector3 dir = _TargetPosition - TransformComponent.position;
		dir.y = 0f;
		float dist = dir.magnitude;
		if(dist <= 0.0001f) {
			return;
		}
		if(GetStat() != SwipeCharAnim.CharStat.Walk) {
			ChangeStat(SwipeCharAnim.CharStat.Walk, 0, 0f);
		}
		// The step is capped at the remaining distance so the unit stops on the point instead of
		// passing it; for example, speed 4, dt 0.5 and 1.2 left give a step of 1.2, not 2.
		float step = Mathf.Min(MoveSpeed * Time.deltaTime, dist);
		TransformComponent.position += dir / dist * step;
	}

	/// <summary>向きの更新: ターゲットの方へ回転する.</summary>
	public virtual void RotationUpdate() {
		Vector3 dir = _TargetPosition - TransformComponent.position;
		dir.y = 0f;
		if(_TargetPosition == Vector3.zero || dir.sqrMagnitude <= 0.0001f) {
			return;
		}
		Quaternion lookRot = Quaternion.LookRotation(dir);
		// Slerp by RotationSpeed*dt turns the unit through a share of the remaining angle each
		// frame: with 4 and dt 0.1 that is 40%, and the factor is clamped to 1 on long frames.
		TransformComponent.rotation = Quaternion.Slerp(TransformComponent.rotation, lookRot, Mathf.Clamp01(RotationSpeed * Time.deltaTime));
	}

	/// <summary>向いている方向(8方向)のインデックス.</summary>
	public virtual int CalcRotIndex(Transform PointD) {
		Vector3 dir = PointD.position - TransformComponent.position;
		// Atan2(x, z) measures the angle from +z toward +x. A relative target at (1,0,1) gives 45
		// degrees and index 1; (0,0,-1) gives 180 degrees and index 4; 350 degrees rounds to 8 and
		// wraps to 0.
		float angle = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
		if(angle < 0f) {
			angle += 360f;
		}
		return Mathf.RoundToInt(angle / 45f) % 8;
	}

	/// <summary>移動速度の計算(罠・状態異常による減速を含む).</summary>
	protected virtual void CalcMoveSpeed() {
		// Speed grows by MoveVelocity per second and is capped every frame; from rest with
		// MoveVelocity 8 and dt 0.1, it reaches 0.8 after one frame.
		float speed = MoveSpeed + MoveVelocity * Time.deltaTime;
		MoveSpeed = Mathf.Min(speed, GetCurrentMaxMoveSpeed());
	}

	/// <summary>最大移動速度の計算.</summary>
	protected virtual void CalcMaxMoveSpeed() {
		// Only lowers the current speed to the new ceiling and never raises it, so it is run
		// whenever the ceiling may have dropped.
		if(MoveSpeed > GetCurrentMaxMoveSpeed()) {
			MoveSpeed = GetCurrentMaxMoveSpeed();
		}
	}

	/// <summary>加速度の計算.</summary>
	protected virtual void CalcMoveVelocity() {
		if(MoveVelocity < 0f) {
			MoveVelocity = 0f;
		}
	}

	/// <summary>ペナルティと罠を考慮した最大速度.</summary>
	protected float GetCurrentMaxMoveSpeed() {
		// Example: MaxMoveSpeed 4, penalty 1 and trap multiplier 0.5 give 1.5, which is halved to
		// 0.75 while confused; a penalty above the maximum ends at 0 rather than a negative speed.
		float speed = (MaxMoveSpeed - MoveSpeedPenalty) * trapMulSpeed;
		if(IsConfused()) {
			speed *= 0.5f;
		}
		return Mathf.Max(speed, 0f);
	}

	public override void CalcMoveSpeedPenalty(float speed) {
		MoveSpeedPenalty = speed;
		CalcMaxMoveSpeed();
	}

	/// <summary>罠(沼・川)による速度倍率.</summary>
	public void SetTrapMulSpeed(float mul) {
		trapMulSpeed = mul;
		CalcMaxMoveSpeed();
	}

	/// <summary>侵略ボスの行動開始.</summary>
	public virtual void InvasionBossActionStart() {
	}

	/// <summary>最も近い(TargetTypeがFARなら遠い)生きている敵をターゲットにする.</summary>
	public virtual void SearchTarget() {
		if(SwipeBattleScript == null) {
			return;
		}
		// a confused unit targets its own side (StartConfusion)
		int enemy = IsConfused() ? PlayerNumber : GetEnemyPlayerNumber();
		Vector3 pos = TransformComponent.position;
		UnitBase best = null;
		float bestDist = 0f;
		foreach(UnitBase unit in SwipeBattleScript.GetUnitList()) {
			if(unit == null || unit == this || unit.PlayerNumber != enemy || unit.IsDead()) {
				continue;
			}
			if(IsCanAttackTargetUnit(unit) == false || unit.IsTrap()) {
				continue;
			}
			Vector3 diff = unit.TransformComponent.position - pos;
			diff.y = 0f;
			float dist = diff.sqrMagnitude;
			// bestDist starts at 0, so the first candidate is always taken through best == null;
			// later candidates replace it only when strictly nearer (or farther for FAR), and ties
			// keep the earlier unit.
			bool better = (TargetType == TARGET_TYPE.FAR) ? dist > bestDist : dist < bestDist;
			if(best == null || better) {
				best = unit;
				bestDist = dist;
			}
		}
		// If no candidate qualifies, best is null and the current target is cleared.
		if(best != TargetScript) {
			SetNewTarget(best);
		}
	}

	/// <summary>アニメーション状態の取得.</summary>
	public SwipeCharAnim.CharStat GetStat() {
		return charStat;
	}

	/// <summary>アニメーション状態の変更.</summary>
	public virtual void ChangeStat(SwipeCharAnim.CharStat stat, int index, float time) {
		charStat = stat;
	}

	/// <summary>
	/// States saved by PushCharStat; pushes and pops must nest, and a pop with nothing saved does
	/// nothing.
	/// </summary>
	private Stack<SwipeCharAnim.CharStat> charStatStack = new Stack<SwipeCharAnim.CharStat>();
	/// <summary>今の状態を覚えてから状態を変える(PopCharStatで戻す).</summary>
	public void PushCharStat(SwipeCharAnim.CharStat stat) {
		charStatStack.Push(charStat);
		ChangeStat(stat, 0, 0f);
	}
	/// <summary>PushCharStatの前の状態に戻す.</summary>
	public void PopCharStat() {
		if(charStatStack.Count > 0) {
			ChangeStat(charStatStack.Pop(), 0, 0f);
		}
	}

	/// <summary>今の移動速度を設定する.</summary>
	public void SetMoveSpeed(float speed) {
		MoveSpeed = speed;
	}

	/// <summary>攻撃を受けた時の処理: 体力を減らし、攻撃効果(スタン等)を判定し、残り体力を返す.</summary>
	public override float AddDamage(DamageData damageData) {
		if(IsDead()) {
			return 0f;
		}
		// Negative damage counts as zero, so a hit never heals.
		float damage = Mathf.Max(damageData.EDamage, 0f);
		// Writing zero back into damageData means AddDamagePop, which receives the same object,
		// sees the blocked value.
		if(damageData.EAttacker != null && IsDamageInvalidUnit(damageData.EAttacker.UnitType)) {
			damage = 0f;
			damageData.EDamage = 0f;
		}
		vitality = Mathf.Max(vitality - damage, 0f);
		if(damageData.EShowDamagePop && SwipeBattleScript != null && SwipeBattleScript.m_battle_properties != null) {
			AddDamagePop(damageData);
		}
		if(vitality <= 0f) {
			Dead();
			return 0f;
		}
		// Attack effects apply only when the unit survived and took real damage, so a blocked hit
		// carries no stun or blow.
		if(damage > 0f && damageData.EAttackEffectList != null) {
			foreach(AttackEffect attackEffect in damageData.EAttackEffectList) {
				if(attackEffect != null) {
					attackEffect.Check(this);
				}
			}
		}
		return vitality;
	}

	/// <summary>体力が尽きた時.</summary>
	protected virtual void Dead() {
		// Clearing these timers makes IsStun, IsSleeping, IsConfused, IsBlow and IsPoison all
		// report false after death.
		stunTime = 0f;
		sleepTime = 0f;
		confusionTime = 0f;
		blowTime = 0f;
		poisonData.ETime = 0f;
		DestroyHPGauge();
		DestroyBulletIcon();
		if(SwipeBattleScript != null) {
			SwipeBattleScript.CheckRemoveAllTarget(this);
		}
	}

	public override bool IsDead() {
		return vitality <= 0f;
	}

	public override void StartStun(float time) {
		StartHold(ref stunTime, time, SwipeCharAnim.CharStat.Stun);
	}
	protected override void EndStun(bool syncClear = true) {
		EndHold(ref stunTime, SwipeCharAnim.CharStat.Standby);
	}
	public override bool IsStun() {
		return stunTime > 0f;
	}
	public override float GetStunEffectTime() {
		return stunTime;
	}

	public override void StartSleep(float time) {
		StartHold(ref sleepTime, time, SwipeCharAnim.CharStat.Liedown);
	}
	protected override void EndSleep(bool syncClear = true) {
		EndHold(ref sleepTime, SwipeCharAnim.CharStat.Wakeup);
	}
	public override bool IsSleeping() {
		return sleepTime > 0f;
	}

	/// <summary>スタン・睡眠: 動けない時間(長い方を残す)を始め、その姿にする(倒れていれば何もしない).</summary>
	private void StartHold(ref float holdTime, float time, SwipeCharAnim.CharStat stat) {
		if(IsDead()) {
			return;
		}
		// Max keeps the longer remaining time: a 1 s stun with 2 s still left stays at 2 s, while
		// a 3 s stun extends it to 3 s.
		holdTime = Mathf.Max(holdTime, time);
		MoveSpeed = 0f;
		ChangeStat(stat, 0, 0f);
	}
	private void EndHold(ref float holdTime, SwipeCharAnim.CharStat stat) {
		holdTime = 0f;
		ChangeStat(stat, 0, 0f);
	}

	/// <summary>混乱: 時間中は味方を狙い、動きが鈍る.</summary>
	public override void StartConfusion(float time, float absoluteConfusionTime) {
		if(IsDead()) {
			return;
		}
		confusionTime = Mathf.Max(confusionTime, time);
		confusionMovePower = absoluteConfusionTime;
		CalcMaxMoveSpeed();
	}
	protected override void EndConfusion() {
		confusionTime = 0f;
		confusionMovePower = 0f;
		CalcMaxMoveSpeed();
	}
	public override bool IsConfused() {
		return confusionTime > 0f;
	}
	public override float GetConfusionEffectTime() {
		return confusionTime;
	}

	/// <summary>吹き飛ばし: timeの間、speedで攻撃された方向の逆(自陣側)へ押し戻される.</summary>
	public override void StartBlow(float time, float speed) {
		if(IsDead() || IsFixPosition()) {
			return;
		}
		blowTime = time;
		blowSpeed = speed;
		// プレイヤー0の自陣は奥(+z)、敵は手前(-z)から来る(ボスも-zへ吹き飛ぶ)ので、自陣側へ押し戻す.
		blowDirection = (PlayerNumber == 0) ? Vector3.forward : Vector3.back;
		MoveSpeed = 0f;
	}
	public override float GetBlowEffectTime() {
		return blowTime;
	}
	public bool IsBlow() {
		return blowTime > 0f;
	}
	private void UpdateBlow(float dt) {
		// The step is capped at the remaining blow time, so the last frame moves only for the time
		// that is left.
		float step = Mathf.Min(dt, blowTime);
		Vector3 pos = TransformComponent.position + blowDirection * blowSpeed * step;
		if(SwipeBattleScript != null && PlayerNumber == 1) {
			float limitZ = GetBlowLimitPos();
			// For PlayerNumber 1, the position is clamped to GetBlowLimitPos only when this frame
			// would cross it from above; a unit already below the limit moves on freely.
			if(pos.z < limitZ && TransformComponent.position.z >= limitZ) {
				pos.z = limitZ;
			}
		}
		TransformComponent.position = pos;
		// Example: a speed of 6 for 1 s loses 2 per second and is 4 when the blow ends.
		blowSpeed = Mathf.Max(blowSpeed - BLOW_DECELERATION * step, 0f);
		blowTime -= dt;
		if(blowTime <= 0f) {
			blowTime = 0f;
		}
	}

	/// <summary>毒: timeの間、interval秒ごとに最大体力のrateを減らす(最初の回はすぐ).</summary>
	public override void SetPoison(float rate, float time, float intervalTimer = -1f, bool limited = false) {
		if(IsDead()) {
			return;
		}
		// A new call replaces any poison already running; an interval of zero or less falls back
		// to POISON_INTERVAL, which is 1 s.
		poisonData = new PoisonData(rate, intervalTimer > 0f ? intervalTimer : POISON_INTERVAL, time, limited);
	}
	public bool IsPoison() {
		return poisonData.ETime > 0f;
	}
	private void UpdatePoison(float dt) {
		if(poisonData.ETime <= 0f) {
			return;
		}
		poisonData.ETimer -= dt;
		if(poisonData.ETimer <= 0f) {
			// Adding the interval instead of resetting the timer keeps ticks on schedule when a
			// frame overshoots. Example: rate 0.1 on max 500 takes 50 per tick; when limited with
			// 30 left, it takes 29.
			poisonData.ETimer += poisonData.EPoisonTime;
			float damage = GetMaxVitality() * poisonData.EEffectRate;
			if(poisonData.ELimited) {
				// 毒だけでは倒れない.
				damage = Mathf.Min(damage, vitality - 1f);
			}
			if(damage > 0f) {
				vitality = Mathf.Max(vitality - damage, 0f);
				if(vitality <= 0f) {
					Dead();
				}
			}
		}
		poisonData.ETime -= dt;
	}

	/// <summary>トゲ: timeの間、毎秒damageを受ける.</summary>
	public override void SetBarbedDamage(float damage, float time) {
		// A new call overwrites both damage and time instead of stacking them.
		barbedDamage = damage;
		barbedTime = time;
	}
	private void UpdateBarbed(float dt) {
		if(barbedTime <= 0f) {
			return;
		}
		// Damage is per second, scaled by the frame and capped at the remaining time: damage 10
		// with 0.05 s left and dt 0.1 deals 0.5.
		float step = Mathf.Min(dt, barbedTime);
		barbedTime -= dt;
		vitality = Mathf.Max(vitality - barbedDamage * step, 0f);
		if(vitality <= 0f) {
			Dead();
		}
	}

	public override void ResetForContinue() {
		base.ResetForContinue();
		// Unlike Dead, this also clears the thorn time, so a continued unit starts free of every
		// effect.
		stunTime = 0f;
		sleepTime = 0f;
		confusionTime = 0f;
		blowTime = 0f;
		poisonData.ETime = 0f;
		barbedTime = 0f;
	}
}
