/*
 * Troop layer on top of SwipeCharBase. A team runs a TeamStat state machine in Update: Rise and
 * Fall hand over to Walk, the waiting states do nothing, and the active states count down
 * AttackDuration and run the shared CharUpdate. InitStat has to run at spawn (StartAfter runs it
 * when Stat is still None); it stores the attack cycle length taken from AttackDuration and moves
 * to SpawnStat. Attacks go through AttackProc and PlayAnimAgan to AnimChangedAttack, which
 * subclasses override to shoot or hit, while GetAttackPower adds rampart and obstacle bonuses and
 * StartExplosion deals area damage. Death switches the team to Vanish and leaves its removal to
 * the action count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the troops (SwipeTeam_Knight, _Archer, _Cavalry, _Tank, _HeavyTank, _Bomber, _Wizard,
/// _Gunner, _Flying): one team of soldiers that walks to its target, attacks it in cycles of
/// AttackDuration seconds and takes damage as one unit. The subclasses decide when a cycle's hit
/// lands (AttackProc, UpdateAttackDamageTime, AnimChangedAttack); this class runs the state machine
/// (spawn, walk, attack, vanish), the attack timer, the hit check and the area damage.
/// </summary>
public abstract class SwipeTeam : SwipeCharBase {

	// 範囲攻撃(爆発)のダメージエフェクト.
	private const int EXPLOSION_HIT_EFFECT = 3;
	// 拠点攻撃時の的の奥行き.
	private const float BASE_TARGET_DEPTH = 10f;

	/// <summary>チームの状態.</summary>
	public enum TeamStat {
		None,
		Standby,		// 戦闘開始待ち.
		Spawned,		// 出現直後.
		Walk,		// 移動.
		Attack,		// 攻撃.
		Wait,		// 待機.
		Rise,		// 上昇(飛行兵の登場).
		Fall,		// 下降.
		Vanish,		// 消滅.
	}

	/// <summary>有効攻撃の対象.</summary>
	public enum EFFICACIOUS_TARGET_TYPE {
		NONE,
		RAMPART,		// 防壁.
		OBSTACLE,		// 障害物.
	}

	/// <summary>特定の対象への攻撃力の加算と倍率.</summary>
	public class EfficaciousPower {
		public EFFICACIOUS_TARGET_TYPE TargetType;
		public int TargetNo;
		public float AddValue;
		public float MulValue;
		public EfficaciousPower(EFFICACIOUS_TARGET_TYPE targetType, int targetNo, float addValue, float mulValue) {
			TargetType = targetType;
			TargetNo = targetNo;
			AddValue = addValue;
			MulValue = mulValue;
		}
	}

	/// <summary>同じ対象の有効攻撃はまとめる(加算は足し、倍率は掛ける).</summary>
	public static void AddEfficaciousPower(ref List<EfficaciousPower> list, EfficaciousPower power) {
		// A null list is created here, which is why the list is passed by ref.
		if(list == null) {
			list = new List<EfficaciousPower>();
		}
		// Entries match on both TargetType and TargetNo; a new entry is stored as a copy, so later
		// merges never change the caller's object.
		EfficaciousPower same = list.Find(p => p.TargetType == power.TargetType && p.TargetNo == power.TargetNo);
		if(same == null) {
			list.Add(new EfficaciousPower(power.TargetType, power.TargetNo, power.AddValue, power.MulValue));
			return;
		}
		same.AddValue += power.AddValue;
		// A MulValue of 0 means no multiplier: an incoming 0 changes nothing, and the first real
		// value replaces a stored 0. Example: merging (add 10, mul 1.5) with (add 5, mul 2) gives
		// add 15, mul 3.
		if(power.MulValue != 0f) {
			same.MulValue = (same.MulValue == 0f) ? power.MulValue : same.MulValue * power.MulValue;
		}
	}

	public TeamStat Stat = TeamStat.None;		// 現在の状態.
	public TeamStat SpawnStat = TeamStat.Spawned;		// InitStatで入る状態.
	public bool IsAuto = true;		// 自動で動くか(ロープで引かれている間はfalse).
	public bool bOccupationMode;		// 占領モード(ターゲットなしで拠点の的を撃つ).
	public Vector3 OccupationMarkerPos;		// 占領の的.
	public float OccupationRandomRange = 4f;		// 占領の的のばらつき.
	public bool IsAttackingBase;		// 拠点を攻撃中か.
	public Vector3 BaseTargetPos;		// 拠点の的の位置.
	public float BaseTargetDepth = BASE_TARGET_DEPTH;		// 拠点の的の奥行き.
	public int HitEffectType = 1;		// ヒットエフェクトの種類.
	public float BulletFlightTime;		// 弾の飛行時間.
	public float ShotPosOffset = 1f;		// 発射位置の高さ.
	public float MuzzleOffset = 1f;		// 砲口の前方オフセット.
	public float RiseDuration;		// 上昇の残り時間.
	public int FlyingDeffenceType;		// 飛行兵の防御タイプ.
	public bool IsIgnoreObstacleData;		// 障害物を無視するか.
	public float _hPGaugeHeight;		// HPゲージの高さ(飛行兵).
	public SprAnimControl myAppearFlying;		// 飛行兵の登場アニメ.
	public Share.TroopsData TeamTroopsData;		// 部隊データ.
	public GameData.GeneralParameter generalParam;		// 武将パラメータ.
	public GameData.GeneralParameter mGeneralParameter;		// 防衛武将パラメータ.
	public int GeneralLevel;		// 武将レベル.
	public int SoldierCount = 1;		// 兵士数.
	public int spawnNum;		// スポーン番号.
	/// <summary>
	/// Falls back to 0 when no general parameter is set.
	/// </summary>
	public int originalId { get { return generalParam != null ? generalParam.GeneralNo : 0; } }		// 事前生成の元ID(武将番号).
	public bool isBoss;		// ボスとして出ているか.
	public bool hasMiner;		// 工兵を持つか.
	public bool isAmbushUnit;		// 伏兵か.
	public bool isPassObstacleAttack;		// 障害物を越えて攻撃できるか.
	public bool bPartsCollecting;		// パーツ回収中.
	public bool IsDefenseTeam;		// 防衛隊か.
	public Vector3 mFightPos;		// 防衛隊の戦闘位置.
	public float mDefenceLineDist;		// 防衛線の距離.
	public int TargetRampartNo;		// 目標の防壁番号.
	public TARGET_TYPE DefenseTargetType;		// 防衛時の狙う相手.
	public string AttackSEName;
	public string MoveSEName;
	public string ShoutSEName;
	public float WeaponElementRevisionGood;
	public float WeaponElementRevisionBad;
	public float WeaponDamageElementGood;
	public float WeaponDamageElementBad;
	public float WeaponMulLandEffectReduction;
	public List<EfficaciousPower> WeaponEfficaciousPowerList = new List<EfficaciousPower>();
	public SwipeBattle.WeaponElementParameter[] WeaponElementParams = new SwipeBattle.WeaponElementParameter[5];		// 強化武器の属性ごとの補正(武将から写す).
	public float attackSqrRadius;
	public float rangeAttackSqrRadius;
	public float unitRadiusSqr;

	public WeaponEffectData.WEParam WeaponEffParam;		// 武器のエフェクト(武将から写す、無ければnull).
	/// <summary>
	/// Effects carried by each hit; GetAttackEffectDataList returns null while this list is empty.
	/// </summary>
	private List<AttackEffect> attackEffectDataList = new List<AttackEffect>();
	private int memberCount = 1;
	private Transform member;
	private bool isMemberEnabled = true;
	private bool isCharge;
	private float knockBackTime;
	private Vector3 knockBackVelocity;
	private bool isMarshyPoison;
	private float hitTimeValue;
	/// <summary>
	/// Cycle length captured by InitStat; it stays at 1 until then.
	/// </summary>
	private float attackDurationBase = 1f;

	/// <summary>攻撃間隔の残り時間(AttackDurationの別名).</summary>
	public float AttackWaitTime { get { return AttackDuration; } set { AttackDuration = value; } }
	/// <summary>弾の命中までの時間.</summary>
	public float hitTime { get { return hitTimeValue; } set { hitTimeValue = value; BulletFlightTime = value; } }
	public Share.UNIT_TYPE unitType { get { return UnitType; } set { UnitType = value; } }
	/// <summary>兵士(チームのオブジェクトの下のモデル、SetMemberCountで入る). チーム自身はtransform_.</summary>
	public new Transform transform { get { return member; } }
	public Transform transform_ { get { return base.transform; } }

	protected override void ChildAwake() {
		base.ChildAwake();
	}

	protected override void StartAfter() {
		// CharStart runs first so vitality and the squared radii are ready; InitStat runs only
		// when no state was set earlier, so a state chosen before this point is kept.
		CharStart();
		if(Stat == TeamStat.None) {
			InitStat();
		}
		SetHPGauge();
	}

	protected virtual void Update() {
		// A dead team only checks its destroy countdown each frame; a disabled team simply stops.
		if(IsDead() || isMemberEnabled == false) {
			if(IsDead()) {
				CheckActionCountDestroy();
			}
			return;
		}
		// Knockback overrides everything, including the state machine and the HP gauge update,
		// until its time runs out; the velocity is in units per second.
		if(knockBackTime > 0f) {
			knockBackTime -= Time.deltaTime;
			TransformComponent.position += knockBackVelocity * Time.deltaTime;
			return;
		}
		switch(Stat) {
		case TeamStat.Standby:
		case TeamStat.Wait:
		case TeamStat.Vanish:
		case TeamStat.None:
			break;
		case TeamStat.Rise:
			// Rise lasts RiseDuration seconds and then the team walks; Fall switches to Walk on
			// its first frame.
			RiseDuration -= Time.deltaTime;
			if(RiseDuration <= 0f) {
				ChangeStat(TeamStat.Walk, false);
			}
			break;
		case TeamStat.Fall:
			ChangeStat(TeamStat.Walk, false);
			break;
		default:
			// Spawned, Walk and Attack end up here; with IsAuto false, the team neither acts nor
			// counts down its attack wait.
			if(IsAuto) {
				// 攻撃間隔は歩いている間も進む(攻撃の途中でターゲットが離れても、次に届いた時に攻撃できる).
				if(AttackDuration > 0f) {
					AttackDuration -= Time.deltaTime;
				}
				CharUpdate();
				// Checked after CharUpdate, so the hit timing also runs in the frame an attack
				// starts.
				if(Stat == TeamStat.Attack) {
					UpdateAttackDamageTime();
				}
			}
			break;
		}
		// The gauge and bullet icon follow the team in every state that reaches this line, Standby
		// and Vanish included.
		UpdateHPGauge();
		UpdateBulletIcon(TransformComponent.position + GetHPGaugeOffset());
	}

	/// <summary>出撃時の状態の初期化.</summary>
	public void InitStat() {
		// InitStat is public and can run outside StartAfter, so the squares are set here as well.
		AttackRadiusSqr = AttackRadius * AttackRadius;
		UnitRadiusSqr = UnitRadius * UnitRadius;
		ActionCountAtBeginning = ActionCount;
		if(vitality <= 0f && MaxVitality > 0f) {
			vitality = MaxVitality;
		}
		// AttackDuration holds the cycle length when the team is set up; it is copied to
		// attackDurationBase and then reused as the remaining wait, starting at 0. A second
		// InitStat finds 0 there and keeps the earlier length.
		if(AttackDuration > 0f) {
			attackDurationBase = AttackDuration;
		}
		AttackDuration = 0f;
		ChangeStat(SpawnStat, false);
		// Spawned goes straight on to Walk; any other SpawnStat, such as Wait for defence teams,
		// holds until TeamActivated.
		if(SpawnStat == TeamStat.Spawned) {
			StartWalk();
		}
		InitStatAfter();
	}

	/// <summary>サブクラスの初期化.</summary>
	public virtual void InitStatAfter() {
	}

	/// <summary>中ボスとしての初期化.</summary>
	public void MiddleBossInitStat() {
		IsMiddleBossFlag = true;
		isBoss = true;
		SetHPGauge();
	}

	/// <summary>防衛隊としての初期化.</summary>
	public void DefenseTeamInitStat() {
		IsDefenseTeam = true;
		SpawnStat = TeamStat.Wait;
		InitStat();
		// Set after InitStat so the defence team heads for mFightPos once it starts moving.
		_TargetPosition = mFightPos;
	}

	/// <summary>戦闘開始(待機から出撃).</summary>
	public void TeamActivated() {
		// Only the waiting states start the team, so a call on a walking or attacking team does
		// nothing.
		if(Stat == TeamStat.Standby || Stat == TeamStat.Wait || Stat == TeamStat.None) {
			ChangeStat(TeamStat.Spawned, false);
			StartWalk();
		}
	}

	/// <summary>戦闘から外す.</summary>
	public void TeamDisactivated() {
		ChangeStat(TeamStat.Wait, false);
		SetNewTarget(null);
	}

	/// <summary>歩き始める.</summary>
	protected virtual void StartWalk() {
		ChangeStat(TeamStat.Walk, false);
	}

	/// <summary>状態の変更.</summary>
	public void ChangeStat(TeamStat stat, bool force = false) {
		// Setting the same state again is ignored unless forced, so repeated calls leave the
		// animation state alone.
		if(Stat == stat && force == false) {
			return;
		}
		Stat = stat;
		// Every state other than Walk and Attack, Vanish included, shows the Standby animation
		// state.
		switch(stat) {
		case TeamStat.Walk:
			ChangeStat(SwipeCharAnim.CharStat.Walk, 0, 0f);
			break;
		case TeamStat.Attack:
			ChangeStat(SwipeCharAnim.CharStat.Attack, 0, 0f);
			break;
		default:
			ChangeStat(SwipeCharAnim.CharStat.Standby, 0, 0f);
			break;
		}
	}

	/// <summary>全兵士の状態の変更.</summary>
	public void ChangeMemberStat(TeamStat stat) {
		ChangeStat(stat, true);
		// Vanish also deactivates the whole GameObject through MemberSetEnabled.
		if(stat == TeamStat.Vanish) {
			MemberSetEnabled(false);
		}
	}

	/// <summary>攻撃の開始: 攻撃状態に入り、攻撃アニメを流す.</summary>
	public override void AttackProc() {
		// When called from the base ProcUpdate, this runs every frame the target stays in range,
		// so PlayAnimAgan and AnimChangedAttack run every frame too; any once-per-cycle limit has
		// to come from the overriding methods or from AttackDuration.
		MoveSpeed = 0f;
		ChangeStat(TeamStat.Attack, false);
		PlayAnimAgan();
	}

	/// <summary>移動: 攻撃状態を抜けて歩く.</summary>
	public override void MoveProc() {
		// Leaves Attack first, so a target that stepped out of range ends the attack state before
		// walking resumes.
		if(Stat == TeamStat.Attack) {
			ChangeStat(TeamStat.Walk, false);
		}
		base.MoveProc();
	}

	/// <summary>攻撃アニメをもう一度流す(攻撃の1サイクル). アニメの攻撃フレームでAnimChangedAttackが呼ばれる.</summary>
	public void PlayAnimAgan() {
		ChangeStat(SwipeCharAnim.CharStat.Attack, 0, 0f);
		// Passes the full cycle length, not the remaining wait.
		AnimChangedAttack(TransformComponent.position, GetAttackDuration(), "Attack");
	}

	/// <summary>攻撃サイクル中のダメージタイミングの更新.</summary>
	protected virtual void UpdateAttackDamageTime() {
	}

	/// <summary>攻撃中(このサイクルの攻撃が当たった)か.</summary>
	public virtual bool IsAttacking() {
		// True for the whole time the team is in the Attack state.
		return Stat == TeamStat.Attack;
	}

	/// <summary>
	/// アニメーション切り替わり時(攻撃アニメの攻撃フレーム). 弾を撃つ兵はここで撃つ;
	/// 近接兵(騎士・騎兵・戦車)はタイマーでダメージを与えるので、ここでは何もしない.
	/// </summary>
	public virtual void AnimChangedAttack(Vector3 pos, float time, string animName) {
	}

	/// <summary>ターゲットが攻撃の届く範囲か(ターゲットの大きさを含む).</summary>
	public bool TargetHitCheck(Vector3 toTarget) {
		// A dead or missing target counts as out of reach; the height of toTarget is ignored.
		if(TargetScript == null || TargetScript.IsDead()) {
			return false;
		}
		toTarget.y = 0f;
		return IsInAttackRadius(toTarget.sqrMagnitude, TargetScript.UnitRadius);
	}

	/// <summary>攻撃ごとにターゲットを探し直すか(遠い敵を狙う時).</summary>
	public bool IsPeriodicalSearch() {
		return TargetType == TARGET_TYPE.FAR;
	}

	/// <summary>攻撃SE名.</summary>
	public string GetAttackSEName() {
		return AttackSEName;
	}

	/// <summary>発射位置の高さ.</summary>
	protected virtual float GetShotPosOffset() {
		return ShotPosOffset;
	}

	/// <summary>攻撃力: 基本値に有効攻撃(防壁・障害物への加算と倍率)を掛ける.</summary>
	public override float GetAttackPower() {
		// Bonuses apply only against the current target, in list order, each adding before
		// multiplying: 100 with (add 20, mul 1.5) against a rampart gives 180; a MulValue of 0
		// leaves the sum unmultiplied.
		float power = AttackPower;
		if(TargetScript != null && WeaponEfficaciousPowerList != null) {
			foreach(EfficaciousPower efficacious in WeaponEfficaciousPowerList) {
				if(IsEfficaciousTarget(efficacious, TargetScript)) {
					power += efficacious.AddValue;
					if(efficacious.MulValue != 0f) {
						power *= efficacious.MulValue;
					}
				}
			}
		}
		return power;
	}

	private static bool IsEfficaciousTarget(EfficaciousPower efficacious, UnitBase target) {
		// Any other kind, NONE included, never matches.
		switch(efficacious.TargetType) {
		case EFFICACIOUS_TARGET_TYPE.RAMPART:
			return target.IsRampart();
		case EFFICACIOUS_TARGET_TYPE.OBSTACLE:
			return target.IsObstacle();
		}
		return false;
	}

	public override float GetRangeAttackPower(UnitBase enemy) {
		return RangeAttackPower;
	}

	/// <summary>攻撃間隔(1サイクルの長さ). 出撃時にAttackDurationへ入れられた値をInitStatで受け取る.</summary>
	public override float GetAttackDuration() {
		// Returns the length stored by InitStat, not the remaining AttackDuration.
		return attackDurationBase;
	}

	public override List<AttackEffect> GetAttackEffectDataList() {
		// An empty list comes back as null, so AddDamage skips the effect checks.
		return attackEffectDataList.Count > 0 ? attackEffectDataList : null;
	}

	/// <summary>攻撃効果(スタン・吹き飛ばし・混乱)を追加.</summary>
	public void AddAttackEffectDataList(AttackEffect attackEffect) {
		attackEffectDataList.Add(attackEffect);
	}

	/// <summary>岩を投げる(拠点・占領への攻撃): 的の位置で爆発.</summary>
	protected void ShootRock(Vector3 pos) {
		// The rock lands on OccupationMarkerPos in occupation mode and on BaseTargetPos otherwise.
		Vector3 to = bOccupationMode ? OccupationMarkerPos : BaseTargetPos;
		StartExplosion(to);
	}

	/// <summary>爆発: 範囲内の生きている敵全員に範囲攻撃力のダメージ(攻撃効果つき).</summary>
	protected void StartExplosion(Vector3 pos) {
		if(SwipeBattleScript == null) {
			return;
		}
		// Squared because CheckRangeAttackArea takes the radius squared.
		float radiusSqr = RangeAttackRadius * RangeAttackRadius;
		int enemy = GetEnemyPlayerNumber();
		// Only living units of the enemy side are collected, so this unit's own side is never hit
		// by the blast.
		List<UnitBase> units = SwipeBattleScript.GetUnitList(u => u != null && u.PlayerNumber == enemy && u.IsDead() == false);
		foreach(UnitBase unit in units) {
			// Units that ignore damage from this unit type, or for which IsCanAttackTargetUnit
			// with this unit fails, are skipped.
			if(unit.IsDamageInvalidUnit(UnitType) || unit.IsCanAttackTargetUnit(this) == false) {
				continue;
			}
			if(CheckRangeAttackArea(pos, radiusSqr, unit)) {
				float power = GetRangeAttackPower(unit);
				unit.AddDamage(new DamageData(power, RangeAttackRadius, pos, this, GetAttackElement(unit), true, false, unit.IsShowDamagePop(), false, GetAttackEffectDataList()));
			}
		}
		// The hit effect plays at pos even when no unit was in range.
		SwipeBattleScript.ViewHitEffect(pos, 0f, EXPLOSION_HIT_EFFECT);
	}

	/// <summary>移動速度・最大速度・加速度の計算(出現時の補正の後に呼ばれる).</summary>
	public new void CalcMoveSpeed() {
		// Each wrapper calls straight through; hiding with new makes these public, while calls
		// made through a SwipeCharBase reference still reach the virtual versions.
		base.CalcMoveSpeed();
	}
	public new void CalcMaxMoveSpeed() {
		base.CalcMaxMoveSpeed();
	}
	public new void CalcMoveVelocity() {
		base.CalcMoveVelocity();
	}

	/// <summary>倒された: 状態異常を解き、少し待ってから戦場から外す(SwipeBattle.DestroyTeam).</summary>
	protected override void Dead() {
		base.Dead();
		// After the base clears the effects, the team stops, switches to Vanish and starts the
		// destroy countdown that Update checks each frame.
		MoveSpeed = 0f;
		ChangeStat(TeamStat.Vanish, false);
		SetActionCountDestroy(true);
	}

	/// <summary>ウェーブが変わった時のターゲットの探し直し.</summary>
	public void SearchTargetChangeWave() {
		// Clearing first makes SearchTarget see a change, so even the same unit is set again as
		// the target.
		SetNewTarget(null);
		SearchTarget();
	}

	/// <summary>必殺中(チャージ)か.</summary>
	public bool IsCharge() {
		return isCharge;
	}

	/// <summary>出撃時の特殊能力(チャージ)の開始.</summary>
	public void StartCharge(bool playSE, bool uiInvalid) {
		isCharge = true;
		if(playSE && string.IsNullOrEmpty(ShoutSEName) == false) {
			SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(ShoutSEName, false, true, false);
		}
	}

	/// <summary>チャージの演出を消す.</summary>
	public void DeleteChargeParticle() {
		isCharge = false;
	}

	/// <summary>ノックバック: timeの間velocityで押される.</summary>
	public void SetKnockBack(float time, Vector3 velocity) {
		// Fixed or dead units ignore knockback, and a new call replaces a running one; for
		// example, time 0.5 with velocity (0,0,4) moves the team 2 units.
		if(IsDead() || IsFixPosition()) {
			return;
		}
		knockBackTime = time;
		knockBackVelocity = velocity;
	}

	/// <summary>毒沼の毒: 沼を出る(EndMarshyPoison)まで、interval秒ごとにdamageを受ける(最初の回はすぐ).</summary>
	public void SetMarshyPoison(float damage, float interval) {
		isMarshyPoison = true;
		// Flat damage becomes a share of max vitality, which UpdatePoison turns back into the same
		// amount: 20 on max 400 gives 0.05, and 400 x 0.05 = 20. float.MaxValue keeps it running
		// until EndMarshyPoison.
		SetPoison(damage / GetMaxVitality(), float.MaxValue, interval);
	}

	/// <summary>指定の位置へ向かわせる(ターゲットを外し、最大速度をspeedにする). ボスのロープを引く部隊が使う.</summary>
	public void SetMoveToPos(Vector3 pos, float speed) {
		SetNewTarget(null);
		_TargetPosition = pos;
		// MaxMoveSpeed is overwritten here and not restored.
		MaxMoveSpeed = speed;
		ChangeStat(TeamStat.Walk, false);
	}

	/// <summary>武器のエフェクトを作る: 各パラメータのエフェクトをobjsへ、パーティクルをparticleObjsへ
	/// (名前は「name_リソース名」、リソース名が空なら作らない).</summary>
	public static void MakeWeaponEffGO(string name, List<WeaponEffectData.WEParam> paramList, ref List<GameObject> objs, ref List<GameObject> particleObjs) {
		foreach(WeaponEffectData.WEParam param in paramList) {
			// objs and particleObjs must already exist; each WEParam can add one object to each
			// list, for example name Sword with resource Fire gives Sword_Fire.
			if(string.IsNullOrEmpty(param.EffectName) == false) {
				objs.Add(MakeWeaponEffObject(name, param.EffectName));
			}
			if(string.IsNullOrEmpty(param.ParticleName) == false) {
				particleObjs.Add(MakeWeaponEffObject(name, param.ParticleName));
			}
		}
	}
	private static GameObject MakeWeaponEffObject(string name, string resourceName) {
		// Resources are loaded from the Models/Effects/ path.
		GameObject go = Instantiate(TelretiaAssetBundle.Load("Models/Effects/" + resourceName)) as GameObject;
		go.name = name + "_" + resourceName;
		return go;
	}

	/// <summary>毒沼の毒の終了.</summary>
	public void EndMarshyPoison() {
		isMarshyPoison = false;
		// A time of 0 stops the poison at once; because there is a single poison slot, poison set
		// by any other source is cleared as well.
		SetPoison(0f, 0f);
	}

	/// <summary>兵士数の設定.</summary>
	public void SetMemberCount(int count) {
		// Negative counts become 0. The first child of the team object becomes the soldier
		// returned by transform, so the object needs at least one child.
		memberCount = Mathf.Max(count, 0);
		member = base.transform.GetChild(0);
	}

	/// <summary>兵士の位置の設定.</summary>
	public void SetMemberPosition(int index, Vector3 localPos) {
		// Only index 0 has any effect, and it moves TransformComponent.
		if(index == 0) {
			TransformComponent.localPosition = localPos;
		}
	}

	/// <summary>兵士の有効・無効.</summary>
	public void MemberSetEnabled(bool is_enable) {
		isMemberEnabled = is_enable;
		// Deactivating the GameObject stops Update entirely until the object is enabled again from
		// outside.
		gameObject.SetActive(is_enable);
	}
}
