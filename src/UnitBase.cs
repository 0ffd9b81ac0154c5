/*
 * Provides shared behaviour for battle units. In Awake it finds the SwipeBattle scene object and
 * takes that battle's GameData, then offers health, action-count, targeting, collision, element
 * and damage-pop helpers that SwipeBattle and subclasses call. Most combat hooks are virtual stubs
 * that return neutral values, so a subclass decides real damage, status effects and death, while
 * this class supplies the common flow. Damage arrives either through TargetAddDamage on the
 * attacker, which builds a DamageData and calls the target's AddDamage, or through DelayDamage on
 * the receiver. Each regular attack spends one action, and at zero actions the unit is queued for
 * removal, which CheckActionCountDestroy completes after a countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class UnitBase : MonoBehaviour {

	// ダメージポップのフォントサイズ.
	private const float VALID_DAMAGE_FONT_SIZE = 1f;
	private const float INVALID_DAMAGE_FONT_SIZE = 0.78f;
	private const float NORMAL_DAMAGE_FONT_SIZE = 0.78f;

	public enum RANGE_TYPE {		// 敵の検索方式.
		NEAR,		// 自分に近い敵.
		FAR,		// 自分から遠い敵.
	}

	public Share.ELEMENT_TYPE ElementType;		// 属性タイプ.
	public int PlayerNumber;		// プレイヤー番号.
	public float AttackRadius = 3.2f;		// 攻撃リーチ.

  /// <summary>
  /// Current health, read through GetVitality. InitVitality and RepairVitality set it here, and
  /// ReductionActionCount forces it to 0 when the last action is spent.
  /// </summary>
  protected float vitality;		// 体力.
	public float MaxVitality;		// 最大体力
	public float UnitRadius;		// ユニットの衝突半径.
  protected Vector3 targetPos = Vector3.zero;		// 単体攻撃のターゲットの位置.

	/// <summary>
	/// Cached in Awake. On an object without a BoxCollider it stays null, and IsBoxCollider,
	/// BoxHitCheck and LineSegmentAndBoxHitCheck then all return false.
	/// </summary>
	private BoxCollider unitCollider;		// ユニットのボックスコライダー.

	public UnitBase TargetScript;		// 現在のターゲットのスクリプター.
	
	/// <summary>
	/// Incremented by this unit's own TargetAddDamage calls, whether or not a target exists.
	/// GetHate reads it and ClrHate resets it.
	/// </summary>
	private int hitCount;		// ヘイト用攻撃を食らった回数.

	public float MoveSpeedPenalty;		// 移動速度のペナルティ.

	/// <summary>
	/// Added as fixed slack to the squared-distance limits in IsInAttackRadius and
	/// CheckRangeAttackArea.
	/// </summary>
	public float MoveInertiaDist = 4f;		// 攻撃獲得するための距離の慣性数値[ m ].
  /// <summary>
  /// ReductionActionCount lowers this and never takes it below zero; reaching zero starts the
  /// removal countdown.
  /// </summary>
  public int ActionCount;		// 行動可能回数.
	public float MoveInertiaDistSqr;		// 攻撃獲得するための距離の慣性数値[ m ]二乗.
	public int RampartNo;		// 防壁番号.
	public bool isEditorOnly;		// エディターのみで出現させるか.
  /// <summary>
  /// Seconds left before CheckActionCountDestroy removes the unit. A positive value means removal
  /// is pending and 0 means none.
  /// </summary>
  private float actionCountDestroyRemain;		// 行動回数終了時の待ち時間.

	public Vector3 EnterPos;		// 入室座標.

	public SwipeBattle SwipeBattleScript {		// バトルシーンのスクリプト
		get {
			return _swipeBattleScript;
		}
		private set {
			_swipeBattleScript = value;
		}
	}
	private SwipeBattle _swipeBattleScript;		// バトルシーンのスクリプト.

	public GameData GameDataScript {		// ゲームデータ.
		get {
			return _gameDataScript;
		}
		protected set {
			_gameDataScript = value;
		}
	}
	private GameData _gameDataScript;
	public Share.UNIT_TYPE UnitType {		// ユニットタイプ.
		get {
			return _unitType;
		}
		set {
			_unitType = value;
		}
	}
	private Share.UNIT_TYPE _unitType;
	public bool IsMiddleBossFlag {		// ミドルボスフラグ.
		get {
			return _isMiddleBoss;
		}
		set {
			_isMiddleBoss = value;
		}
	}
	private bool _isMiddleBoss;
	public float AttackRadiusSqr {		// 攻撃リーチの二乗.
		get {
			return _attackRadiusSqr;
		}
		set {
			_attackRadiusSqr = value;
		}
	}
	private float _attackRadiusSqr;
	public float UnitRadiusSqr {		// ユニットの衝突半径の二乗.
		get {
			return _unitRadiusSqr;
		}
		set {
			_unitRadiusSqr = value;
		}
	}
	private float _unitRadiusSqr;
	public Transform TransformComponent {		// Transform.
		get {
			return _transformComponent;
		}
		protected set {
			_transformComponent = value;
		}
	}
	private Transform _transformComponent;
	public Vector3 SpawnPosition {		// スポーン位置.
		get {
			return _spawnPosition;
		}
		protected set {
			_spawnPosition = value;
		}
	}
	private Vector3 _spawnPosition;
	/// <summary>
	/// Stays null for middle bosses, which use the battle-wide boss gauge. SetHPGauge creates it
	/// once and DestroyHPGauge clears it.
	/// </summary>
	public GUI_BattleB_HPGauge HPGauge {		// HPゲージ
		get {
			return _hpGauge;
		}
		protected set {
			_hpGauge = value;
		}
	}
	private GUI_BattleB_HPGauge _hpGauge;
	public int ActionCountAtBeginning {		// バトル開始時に読み込んだ行動回数.
		get {
			return _actionCountAtBeginning;
		}
		protected set {
			_actionCountAtBeginning = value;
		}
	}
	private int _actionCountAtBeginning;
	public int UnitNo {		// ユニットの番号.
		get {
			return _unitNo;
		}
		set {
			_unitNo = value;
		}
	}
	private int _unitNo;
	public int ArticleNo {		// アイテム等の配置番号.
		get {
			return _articleNo;
		}
		set {
			_articleNo = value;
		}
	}
	private int _articleNo;
	public Share.DropItemData DropItemData {		// ドロップアイテム情報.
		get {
			return _dropItemData;
		}
		set {
			_dropItemData = value;
		}
	}
	private Share.DropItemData _dropItemData;
	public int DamagePopUnitKey {		// ダメージポップのユニットキー.
		get {
			return _damagePopUnitKey;
		}
		set {
			_damagePopUnitKey = value;
		}
	}
	private int _damagePopUnitKey;
	public Share.TroopsData TroopsDataScript {		// 部隊データ.
		get {
			return _troopsDataScript;
		}
		set {
			_troopsDataScript = value;
		}
	}
	private Share.TroopsData _troopsDataScript;

	/// <summary>切り捨て.</summary>
	public float CeilFloor(float num) {

		// Truncates toward zero at two decimals, then rounds up to a whole number: 3.456 gives
		// 345, then 3.45, then 4; -3.456 gives -345, then -3.45, then -3.
		return Mathf.Ceil((int)(num * 100f) / 100f);
	}

	/// <summary>Awake().</summary>
	protected void Awake() {

		// Looks the battle controller up by object name. If no object named SwipeBattle exists,
		// SwipeBattleScript and GameDataScript stay unset.
		GameObject battle = GameObject.Find("SwipeBattle");
		if(battle != null) {
			SwipeBattleScript = battle.GetComponent<SwipeBattle>();
			GameDataScript = SwipeBattleScript.CurrentGameData;
		}
		TransformComponent = transform;
		unitCollider = GetComponent<BoxCollider>();
		IsMiddleBossFlag = false;
		// Runs after the cached references are set, so a subclass's ChildAwake can already use
		// TransformComponent, SwipeBattleScript and the collider.
		ChildAwake();
	}

	/// <summary>Awake()後の子クラス用.</summary>
	protected virtual void ChildAwake() {
	}

	/// <summary>Start().</summary>
	private void Start () {

		// Reads CurrentGameData again, so the GameData the battle holds at Start time replaces
		// whatever Awake saw.
		GameDataScript = SwipeBattleScript.CurrentGameData;
		StartAfter();
	}

	/// <summary>Startの後.</summary>
	protected virtual void StartAfter() {
	}

	/// <summary>攻撃力取得.</summary>
	public virtual float GetAttackPower() {
		return 0f;
	}

	/// <summary>範囲攻撃力取得.</summary>
	public virtual float GetRangeAttackPower(UnitBase enemy) {
		return 0f;
	}

	/// <summary>攻撃アニメーションの時間取得.</summary>
	public virtual float GetAttackDuration() {
		return 0f;
	}

	/// <summary>攻撃エフェクトデータ取得.</summary>
	public virtual List<AttackEffect> GetAttackEffectDataList() {
		// Returns null rather than an empty list; TargetAddDamage passes this value straight into
		// the DamageData it builds.
		return null;
	}

	/// <summary>攻撃を受けた時の処理.</summary>
	public virtual float AddDamage(DamageData damageData) {
		// Base units take no damage and report 0. TargetAddDamage and DelayDamageProc both rely on
		// a subclass's override for the real result.
		return 0f;
	}

	/// <summary>単体攻撃のターゲットにダメージを与える.</summary>
	public float TargetAddDamage(float damage, bool startImpact = true, bool killAttackDamage = false) {
		// No step below assigns this, so the method returns 0 to its caller.
		float targetActionCount = 0f;
		// Counts the attack on this attacker even when TargetScript is missing, which is what
		// GetHate reports.
		hitCount++;

		if(TargetScript) {
      DamageData damageData;
			float targetBeforeVitality;
			float targetActionCountAfter;
			List<AttackEffect> attackEffectDataList = GetAttackEffectDataList();
			// Builds a single-target hit with range 0 and a zero centre position. The element is
			// chosen against this target, a damage pop is requested only when the target is not
			// player 0, and the hit carries this unit's attack effect list.
			damageData = new DamageData(damage, 0f, Vector3.zero, this, GetAttackElement(TargetScript), startImpact, killAttackDamage, TargetScript.IsShowDamagePop(), false, attackEffectDataList);
			// Vitality is sampled before AddDamage so the PvP report below can send the difference
			// between it and AddDamage's return value, cast to int with the fraction dropped.
			targetBeforeVitality = TargetScript.GetVitality();
			targetActionCountAfter = TargetScript.AddDamage(damageData);
			// Only player 0's attacks in PvP are reported to SwipeBattle, keyed by
			// DamagePopUnitKey.
			if(PlayerNumber == 0 && SwipeBattleScript.IsPvP()) {
				// PvPの時はプレイヤーはダメージを共有する。
				SwipeBattleScript.SetUnitDamage(DamagePopUnitKey, (int)(targetBeforeVitality - targetActionCountAfter));
			}
		}
		// Runs even without a target, so a regular attack spends an action whether or not it
		// landed. Finishing-move damage spends none.
		if(killAttackDamage == false) {
			// 必殺技攻撃の時は行動回数が減らない.
		  ReductionActionCount();
		}
		return targetActionCount;
	}

	/// <summary>指定時間後にダメージを与える.</summary>
	public void DelayDamage(DamageData damageData, float delay, bool startImpact = true) {
		// The coroutine runs on this receiving unit, so deactivating or destroying its GameObject
		// stops the pending damage.
		StartCoroutine(DelayDamageProc(damageData, delay, startImpact));
	}
	private IEnumerator DelayDamageProc(DamageData damageData, float delay, bool startImpact = true) {
		// Waits frame by frame, adding each frame's deltaTime, and stops early once the unit is
		// dead. A delay of 0 or less skips the loop, so the damage lands inside the StartCoroutine
		// call itself.
		for(float elapsed = 0f; elapsed < delay; elapsed += Time.deltaTime) {
			yield return null;
			if(IsDead()) {
				break;
			}
		}
		if(IsDead() == false) {
			// The damage is applied to this unit, not to damageData.EAttacker; the attacker is
			// only carried inside the data.
			float damage = AddDamage(damageData);
			if(startImpact) {
				// The hit effect shows when the hit killed the unit or AddDamage reported positive
				// damage. For example, a non-lethal hit reporting 0 shows nothing.
				if(IsDead() || damage > 0f) {
					// ヒットエフェクト.
					Vector3 pos = TransformComponent.position;
					pos.y += GetDamageHitEffectOffset();
					// The element enum value is shifted up by one before being passed as the
					// effect index.
					SwipeBattleScript.ViewHitEffect(pos, 0f, (int)damageData.EAttackElement + 1);
				}
			}
		}
	}

	/// <summary>ダメージ無効のユニットタイプか.</summary>
	public virtual bool IsDamageInvalidUnit(Share.UNIT_TYPE unitType) {
		return false;
	}

	/// <summary>コンボ減少率.</summary>
	public virtual float GetComboReduction(UnitBase enemy) {
		return 0f;
	}

	/// <summary>行動回数を1減らす.</summary>
	protected int ReductionActionCount() {
    // This guard keeps ActionCount from going negative. A unit already at 0 is left untouched and
    // no second removal is scheduled.
    if (ActionCount > 0) {
      ActionCount--;
      // 初心者チュートリアル用：防壁を減らさないように.
      if (SwipeBattleScript.BattleShortcutController != null
                             && SwipeBattleScript.BattleShortcutController.m_KingRampart != null
                             && SwipeBattleScript.BattleShortcutController.m_KingRampart.IsFirstTutorialStatus) {
        // Restores the decrement while the king rampart is in its first-tutorial status. The count
        // stays unchanged, but the zero check below still runs on the current value.
        ActionCount++;
      }
			// On the last action, health is zeroed and the gauge and bullet icon are removed.
			// Other units then drop this one as a target before the 0.7 second removal wait is
			// set.
			if(ActionCount <= 0) {
				vitality = 0f;
				DestroyHPGauge();
				DestroyBulletIcon();
				SwipeBattleScript.CheckRemoveAllTarget(this);
        // 破棄待ちをセット.
        SetActionCountDestroy(true);
			}
		}
		return ActionCount;
	}

	/// <summary>移動速度のペナルティ計算.</summary>
	public virtual void CalcMoveSpeedPenalty(float speed) {
	}

	/// <summary>ダメージポップを表示しているか.</summary>
	public bool IsShowDamagePop() {
		// Hits on player 0's units produce no pop; every other player number does.
		if(PlayerNumber == 0) {		// 味方だったときは出さない.
			return false;
		}
		return true;
	}

	/// <summary>スタン開始.</summary>
	public virtual void StartStun(float time) {
	}
	/// <summary>スタン終了.</summary>
	protected virtual void EndStun(bool syncClear = true) {
	}
	/// <summary>スタン中かどうか.</summary>
	public virtual bool IsStun() {
		return false;
	}
	/// <summary>スタン表示時間取得</summary>	
	public virtual float GetStunEffectTime(){
		return 0f;
	}

	/// <summary>睡眠開始.</summary>
	public virtual void StartSleep(float time) {
	}
	/// <summary>睡眠終了.</summary>
	protected virtual void EndSleep(bool syncClear = true) {
	}
	/// <summary>睡眠中かどうか.</summary>
	public virtual bool IsSleeping() {
		return false;
	}

	/// <summary>毒.</summary>
	public virtual void SetPoison(float rate, float time, float intervalTimer = -1f, bool limited = false) {
	}

	/// <summary>トゲ.</summary>
	public virtual void SetBarbedDamage(float damage, float time) {
	}

	/// <summary>吹き飛ばし開始.</summary>
	public virtual void StartBlow(float distance, float time) {
	}
	/// <summary>吹き飛ばし発生時間の取得.</summary>
	public virtual float GetBlowEffectTime(){
		return 0f;
	}
	/// <summary>吹き飛ばしの止められる位置を取得.</summary>
	public float GetBlowLimitPos() {
		float limitZ = 0f;
		// The limit is a world Z coordinate, and how it is chosen depends on the battle mode.
		if(SwipeBattleScript.IsInvasionBattle()) {
			// 侵略バトルは防壁に止められる.
			List<SwipeRampart> list = SwipeBattleScript.GetRampartList();
			if(list.Count > 0) {
				// Uses only the first rampart in the list: center.z plus half of size.z is the
				// collider's far Z face. With no ramparts the limit stays 0.
				Collider col = list[0].collider;
				limitZ = col.bounds.center.z;
				limitZ += col.bounds.size.z * 0.5f;
			}
		} else if(SwipeBattleScript.IsTeamBattle()) {
			// リーグバトルはプレイヤーウェーブの位置.
			WaveManager wave = SwipeBattleScript.GetEnableWaveManager();
			// Team battles stop at the enabled wave manager's Z position; other non-invasion modes
			// allow 10 units beyond it.
			limitZ = wave.transform.position.z;
		} else {
			WaveManager wave = SwipeBattleScript.GetEnableWaveManager();
			limitZ = wave.transform.position.z + 10f;
		}
		return limitZ;
	}

	/// <summary>混乱させる開始.</summary>
	public virtual void StartConfusion(float time, float absoluteConfusionTime) {
	}
	/// <summary>混乱解除.</summary>
	protected virtual void EndConfusion() {
	}
	/// <summary>混乱中かどうか.</summary>
	public virtual bool IsConfused() {
		return false;
	}
	/// <summary>混乱表示時間取得</summary>	
	public virtual float GetConfusionEffectTime(){
		return 0f;
	}

	/// <summary>ヘイト.</summary>
	public int GetHate() {
		// Hate is the number of TargetAddDamage calls since the last clear, not the damage dealt.
		return hitCount;
	}

	/// <summary>ヘイトのクリア.</summary>
	public void ClrHate() {
		hitCount = 0;
	}

	/// <summary>パーツを落とす.</summary>
	public virtual bool PartsCollect(int collectType) {
		return false;
	}
	/// <summary>パーツプレイ座標取得.</summary>
	public virtual Transform[] GetPartsCollectPosition(int playMax) {
		return null;
	}

	/// <summary>アタックリストからターゲットを消す.</summary>
	public virtual void CheckRemoveTarget(UnitBase targetScript) {
	}

	/// <summary>ターゲットが死んでいた場合の処理.</summary>
	protected virtual void TargetDead() {
	}

	/// <summary>死んでいるか.</summary>
	public virtual bool IsDead() {
		return false;
	}
	/// <summary>生きている敵か.</summary>
	public bool IsAliveEnemy(int playerNumber) {
		// A unit counts as a live enemy of playerNumber only when it belongs to another player, is
		// not dead and has its component enabled. SetEnable(false) clears that last flag.
		if(PlayerNumber != playerNumber &&
			IsDead() == false &&
			enabled == true) {
			return true;
		}
		return false;
	}

	/// <summary>新しいターゲットを登録.</summary>
	protected void SetNewTarget(UnitBase newScript) {

		// Re-assigning the same target returns early, so targetPos keeps the position captured
		// when that target was first set.
		if(TargetScript == newScript) {
			return;
		}
		TargetScript = newScript;
		if(TargetScript) {
			// targetPos is a snapshot of the target's position at selection time; a null target
			// resets it to the origin.
			targetPos = TargetScript.TransformComponent.position;
		} else {
			targetPos = Vector3.zero;
		}
	}

	/// <summary>スポーン時の敵ターゲット調査.</summary>
	public virtual void SpawnEnemyTargetCheck(UnitBase enemy) {
	}

	/// <summary>ターゲット取得.</summary>
	public UnitBase GetTarget() {
		return TargetScript;
	}

	/// <summary>ターゲットのサイズ取得.</summary>
	public float GetTargetUnitRadius() {
		// With no target these return 0, so callers can add the result to distances without a null
		// check.
		if(TargetScript) {
			return TargetScript.UnitRadius;
		}
		return 0f;
	}

	/// <summary>ターゲットのサイズの二乗取得.</summary>
	public float GetTargetUnitRadiusSqr() {
		if(TargetScript) {
			return TargetScript.UnitRadiusSqr;
		}
		return 0f;
	}

	/// <summary>攻撃を受けた時のダメージポップ表示.</summary>
	protected void AddDamagePop(DamageData damageData, bool actionCountShow = false) {
		// Shows a pop for positive damage, or for zero damage when an action-count display or red
		// pop is requested. Negative damage without those flags shows nothing.
		if(damageData.EDamage > 0f || actionCountShow || damageData.EPopColorRed) {
			float fontSize;
			Vector3 position;
			// ETransform, when given, replaces this unit as the pop anchor.
			if(damageData.ETransform == null) {
				position = TransformComponent.position;
			} else {
				position = damageData.ETransform.position;
			}
			// With a living attacker, the pop moves from the anchor toward the attacker by 0.7 of
			// this unit's radius and rises 2. For example, radius 2 shifts it 1.4 toward the
			// attacker.
			if(damageData.EAttacker && damageData.EAttacker.IsDead() == false) {
				Vector3 attackVec = damageData.EAttacker.TransformComponent.position - position;
				attackVec = attackVec.normalized * UnitRadius * 0.7f + position;
				attackVec.y += 2f;
				position = attackVec;
			}
			fontSize = NORMAL_DAMAGE_FONT_SIZE;
			Color fontColor = Color.white;
			float attackRivision = 1f;
			// This is the element multiplier of the hit against this unit's defence element; only
			// the last two colour branches below use it.
			attackRivision = GetElementRevision(damageData.EAttackElement, GetDefenseElement());
			// Colour branches are tried in order and the first match wins: flagged zero-damage
			// pops (red or white), eagle eye (green, larger, 4 higher), attacks from player 1
			// (red), favourable element (yellow, larger), then unfavourable element (white). A
			// neutral hit keeps the white, normal-size defaults.
			if((actionCountShow || damageData.EPopColorRed) && damageData.EDamage == 0f) {
				fontSize = NORMAL_DAMAGE_FONT_SIZE;
				if(damageData.EPopColorRed) {
					fontColor = Color.red;
				} else {
					fontColor = Color.white;
				}
			} else if(damageData.EEagleEye) {
				fontSize = VALID_DAMAGE_FONT_SIZE;
				fontColor = Color.green;
				position.y += 4f;
			} else if(damageData.EAttacker && damageData.EAttacker.PlayerNumber == 1) {
				fontSize = NORMAL_DAMAGE_FONT_SIZE;
				fontColor = Color.red;
			} else if(attackRivision > 1f) {
				fontSize = VALID_DAMAGE_FONT_SIZE;
				fontColor = Color.yellow;
			} else if(attackRivision < 1f) {
				fontSize = NORMAL_DAMAGE_FONT_SIZE;
				fontColor = Color.white;
			}
			float damage = damageData.EDamage;
			// Truncates to hundredths before rounding up: 12.345 becomes 1234, then 12.34, and
			// CeilToInt shows 13.
			int damageInt = (int)(damage * 100f);
			damage = damageInt * 0.01f;
			SwipeBattleScript.m_battle_properties.AddDamagePop(Mathf.CeilToInt(damage), position, fontSize, fontColor);
		}
	}

	/// <summary>ダメージポップのオフセット値.</summary>
	protected virtual float GetDamagePopOffset() {
		return 2f;
	}

	/// <summary>ダメージポップの最大表示数.</summary>
	protected virtual int GetDamagePopShowMax() {
		return SwipeBattleScript.DamagePosShowMax;
	}

	/// <summary>ヒットエフェクト表示位置の高さオフセット取得.</summary>
	public virtual float GetHitEffectOffset() {
		return 2f;
	}

	/// <summary>ダメージを与えたときのヒットエフェクトのオフセット.</summary>
	public virtual float GetDamageHitEffectOffset() {
		return 0f;
	}

	/// <summary>ヘッドエフェクト表示位置の高さオフセット取得.</summary>
	public virtual float GetHeadEffectOffset() {
		return 1.5f;
	}

	/// <summary>ボックスコライダーか.</summary>
	public bool IsBoxCollider() {
		if(unitCollider) {
			return true;
		}
		return false;
	}
	/// <summary>ボックスとの当たり判定.</summary>
	public bool BoxHitCheck(Vector3 sPosition, float radiusSqr) {
		if(unitCollider) {
			// Works on the XZ plane only. The point is rotated around the box centre by the unit's
			// Y angle so the box can be tested as axis-aligned, then clamped to the box to find
			// the nearest box point.
			Vector3 center = TransformComponent.position + unitCollider.center;
			float rX = unitCollider.size.x * 0.5f;
			float rZ = unitCollider.size.z * 0.5f;
			float rotRad = TransformComponent.rotation.eulerAngles.y * Mathf.Deg2Rad;
			float cos = Mathf.Cos(rotRad);
			float sin = Mathf.Sin(rotRad);
			float mx = cos * (sPosition.x - center.x) - sin * (sPosition.z - center.z) + center.x;
			float mz = sin * (sPosition.x - center.x) + cos * (sPosition.z - center.z) + center.z;
			float cx = Mathf.Clamp(mx, center.x - rX, center.x + rX);
			float cz = Mathf.Clamp(mz, center.z - rZ, center.z + rZ);
			float dx = Mathf.Abs(mx - cx);
			float dz = Mathf.Abs(mz - cz);
			// Compares the squared distance from the rotated point to that nearest point. For
			// example, an unrotated box 2 wide and 4 deep at the origin with point (3,0,0) gives
			// mx 3, cx 1 and dx 2, so it hits only if radiusSqr is at least 4. A radiusSqr of 0
			// tests for a point inside or on the box.
			if(radiusSqr >= (dx * dx) + (dz * dz)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>ボックスとの衝突判定.</summary>
	public bool LineSegmentAndBoxHitCheck(Vector3 lineStart, Vector3 lineEnd) {
		if(unitCollider) {
      float rX = unitCollider.size.x * 0.5f;
      float rZ = unitCollider.size.z * 0.5f;
      // Corners are built from the collider's half sizes rotated by the unit's Y angle, in the
      // order back-left, back-right, front-right, front-left, so consecutive pairs form the four
      // sides.
      Quaternion rot = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
      Vector3 position0 = transform.position + unitCollider.center + rot * new Vector3(-rX, 0, rZ);      // 左奥.
      Vector3 position1 = transform.position + unitCollider.center + rot * new Vector3(rX, 0, rZ);      // 右奥.
      Vector3 position2 = transform.position + unitCollider.center + rot * new Vector3(rX, 0, -rZ);      // 右手前.
      Vector3 position3 = transform.position + unitCollider.center + rot * new Vector3(-rX, 0, -rZ);      // 左手前.
			if(LineSegmentCrossCheck(lineStart, lineEnd, position0, position1)) {		// 奥側面.
				return true;
			}
			if(LineSegmentCrossCheck(lineStart, lineEnd, position1, position2)) {		// 右側面.
				return true;
			}
			if(LineSegmentCrossCheck(lineStart, lineEnd, position2, position3)) {		// 手前側面.
				return true;
			}
			if(LineSegmentCrossCheck(lineStart, lineEnd, position3, position0)) {		// 左側面.
				return true;
			}
			// Edge tests miss a segment lying wholly inside the box, so the start point is also
			// checked for containment.
			if(BoxHitCheck(lineStart, 0f)) {		// 全体判定.
				return true;
			}
    }
		return false;
	}

	/// <summary>線分交差判定.</summary>
	private bool LineSegmentCrossCheck(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2) {
		// Solves a1 + s·(a2−a1) = b1 + t·(b2−b1) in the XZ plane using 2D cross products; y is
		// ignored.
		Vector3 ac = a2 - a1;
		Vector3 cd = b2 - b1;
		float area = ac.x * cd.z - ac.z * cd.x;
		// Parallel, collinear or zero-length segments give a zero cross product and count as not
		// crossing.
		if(area == 0f) {
			return false;
		}
		Vector3 ab = b1 - a1;
		float p = ab.x * ac.z - ab.z * ac.x;
		float q = ab.x * cd.z - ab.z * cd.x;
		// s is the fraction along a1→a2 and t the fraction along b1→b2. Example: a from (0,0,0) to
		// (2,0,0) and b from (1,0,-1) to (1,0,1) give area 4, p 2 and q 2, so s = t = 0.5 and they
		// cross at (1,0,0).
		float s = q / area;
		float t = p / area;
		// The tolerance lets crossings that land just past an endpoint through rounding error,
		// such as touching at a corner, still count.
		float linePointEPSILON = 0.00001f;
		if(s + linePointEPSILON < 0f ||
			s - linePointEPSILON > 1f ||
			t + linePointEPSILON < 0f ||
			t - linePointEPSILON > 1f) {
			return false;
		}
		return true;
	}

	/// <summary>攻撃範囲内にいるか.</summary>
	protected bool IsInAttackRadius(float targetDistSqr, float targetRadius) {

		// Compares a squared distance with AttackRadiusSqr plus the target radius as given plus
		// MoveInertiaDist. For example, 10.24 + 1 + 4 gives a limit of 15.24.
		if(targetDistSqr <= AttackRadiusSqr + targetRadius + MoveInertiaDist) {
			return true;
		}
		return false;
	}
	/// <summary>範囲攻撃の範囲判定.</summary>
	public bool CheckRangeAttackArea(Vector3 effectPos, float effectRangeSqr, UnitBase enemy) {
		Vector3 posVec = enemy.TransformComponent.position - effectPos;
		// Height is dropped so only ground distance counts.
		posVec.y = 0f;
		// The limit is the effect's squared range plus the enemy's squared radius plus
		// MoveInertiaDist, for example 9 + 1 + 4 = 14.
		if(posVec.sqrMagnitude <= effectRangeSqr + enemy.UnitRadiusSqr + MoveInertiaDist) {
			return true;
		}
		return false;
	}

	/// <summary>チーム判定エリアに入った.</summary>
	public virtual void HitTeamTriggerEnter(SwipeTeam team) {
	}

	/// <summary>チーム判定エリアから出た.</summary>
	public virtual void HitTeamTriggerExit(SwipeTeam team) {
	}

	/// <summary>効果発生中は移動しない.</summary>
	public virtual bool IsFixPosition() {
		return false;
	}
		
	/// <summary>必殺技の効果発生開始.</summary>
	public virtual void StartSpecialAttackEffect(GameData.SpecialAttackEffectParameter specialAttackEffectParameter) {
	}
	/// <summary>必殺技の効果終了.</summary>
	public virtual void EndSpecialAttackEffect(SwipeBattle.UseSpecialAttack useSpecialAttack, GameData.SpecialAttackEffectParameter specialAttackEffectParameter) {
	}

	/// <summary>必殺技の効果対象ユニットか判定.</summary>
	public bool IsSpecialAttackTargetUnit(int playerNumber, GameData.SpecialAttackEffectParameter specialAttackEffectParameter) {
		// Dead units, effect units, and enemies tied to a rampart other than the current one are
		// excluded before any target-type check.
		if(IsDead() ||
			IsEffectUnit() ||
			IsActiveRampartNo(SwipeBattleScript.CurrentRampartNo) == false) {
			return false;
		}
		// A decoy that its own IsEffectTarget accepts for this effect is excluded here.
		if(IsDecoy()) {
			SwipeDecoy decoy = (SwipeDecoy)this;
			if(decoy.IsEffectTarget(specialAttackEffectParameter)) {
				return false;
			}
		}
		if(specialAttackEffectParameter.Target == GameData.SPECIAL_ATTACK_TARGET.NONE) {
			return false;
		}
		// Side filter: the PLAYER targets require player 0, the ENEMY targets require player 1,
		// and any other non-NONE target applies no side filter.
		if(specialAttackEffectParameter.Target == GameData.SPECIAL_ATTACK_TARGET.PLAYER_ALL ||
			specialAttackEffectParameter.Target == GameData.SPECIAL_ATTACK_TARGET.PLAYER_NEAR_KING) {
			if(PlayerNumber != 0) {
				return false;
			}
		} else if(specialAttackEffectParameter.Target == GameData.SPECIAL_ATTACK_TARGET.ENEMY_ALL ||
			specialAttackEffectParameter.Target == GameData.SPECIAL_ATTACK_TARGET.ENEMY_NEAR_KING) {
			if(PlayerNumber != 1) {
				return false;
			}
		}
		// Unit-type filter, first match wins. ALL_UNIT matches everything except decoys, which
		// only the DECOY type can hit, and only while their EffectCount is above 0.
		if(specialAttackEffectParameter.TargetUnitType == GameData.TARGET_UNIT_TYPE.ALL_UNIT &&
			IsDecoy() == false) {
			return true;
		} else if(specialAttackEffectParameter.TargetUnitType == GameData.TARGET_UNIT_TYPE.SOLDIER &&
			IsSoldier()) {
			return true;
		} else if(specialAttackEffectParameter.TargetUnitType == GameData.TARGET_UNIT_TYPE.BATTERY &&
			IsBattery()) {
			return true;
		} else if(specialAttackEffectParameter.TargetUnitType == GameData.TARGET_UNIT_TYPE.BOSS &&
			IsBoss()) {
			return true;
		} else if(specialAttackEffectParameter.TargetUnitType == GameData.TARGET_UNIT_TYPE.RAMPART &&
			IsRampart()) {
			return true;
		} else if(specialAttackEffectParameter.TargetUnitType == GameData.TARGET_UNIT_TYPE.OBSTACLE &&
			IsObstacle()) {
			return true;
		} else if(specialAttackEffectParameter.TargetUnitType == GameData.TARGET_UNIT_TYPE.KING &&
			IsKing()) {
			return true;
		} else if(specialAttackEffectParameter.TargetUnitType == GameData.TARGET_UNIT_TYPE.SOLDIER_BOSS &&
			(IsSoldier() || IsBoss() || IsMiddleBoss())) {
			return true;
		} else if(specialAttackEffectParameter.TargetUnitType == GameData.TARGET_UNIT_TYPE.SOLDIER_BOSS_BATTERY &&
			(IsSoldier() || IsBoss() || IsMiddleBoss() || IsBattery())) {
			return true;
		} else if(specialAttackEffectParameter.TargetUnitType == GameData.TARGET_UNIT_TYPE.USE_GENERAL_SOLDIER &&
			DamagePopUnitKey == playerNumber &&
			IsSoldier()) {
			// USE_GENERAL_SOLDIER picks soldiers whose DamagePopUnitKey equals the playerNumber
			// argument, so that argument is compared with a pop key, not with PlayerNumber.
			return true;
		} else if(specialAttackEffectParameter.TargetUnitType == GameData.TARGET_UNIT_TYPE.DECOY &&
			IsDecoy()) {
			SwipeDecoy decoy = (SwipeDecoy)this;
			if(decoy.EffectCount > 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>コンティニュー時のリセット.</summary>
	public virtual void ResetForContinue() {
		// Dead units other than traps are removed after a short wait, and living player-1 units
		// return to SpawnPosition. Living player-0 units and dead traps are left as they are.
		if(IsDead() && IsTrap() == false) {
			// The coroutine is started by method name, so renaming DelayDestroyTeam breaks this
			// call at runtime without a compile error.
			StartCoroutine("DelayDestroyTeam");
		} else if(PlayerNumber == 1) {
			// 敵をスポーン位置にもどす.
			TransformComponent.position = SpawnPosition;
		}
	}
	protected IEnumerator DelayDestroyTeam() {
		// Defers DestroyTeam by 0.01 scaled seconds rather than removing the unit during the
		// ResetForContinue call.
		yield return new WaitForSeconds(0.01f);
		SwipeBattleScript.DestroyTeam(this, false);
	}

	/// <summary>兵士か.</summary>
	public bool IsSoldier() {
		// Nine soldier types. DRAGON counts as a boss, and middle bosses are marked by
		// IsMiddleBossFlag rather than by type.
		switch (UnitType) {
		case Share.UNIT_TYPE.KNIGHT:
		case Share.UNIT_TYPE.ARCHER:
		case Share.UNIT_TYPE.CAVALRY:
		case Share.UNIT_TYPE.TANK:
		case Share.UNIT_TYPE.HEAVY_TANK:
		case Share.UNIT_TYPE.BOMBER:
		case Share.UNIT_TYPE.WIZARD:
		case Share.UNIT_TYPE.GUNNER:
		case Share.UNIT_TYPE.FLYING:
			return true;
		}
		return false;
	}

	/// <summary>ドラゴンか.</summary>
	public bool IsDragon() {
		switch (UnitType) {
		case Share.UNIT_TYPE.DRAGON:
			return true;
		}
		return false;
	}

	/// <summary>ボスか.</summary>
	public bool IsBoss() {
		switch (UnitType) {
		case Share.UNIT_TYPE.DRAGON:
			return true;
		}
		return false;
	}

	/// <summary>ミドルボスか.</summary>
	public bool IsMiddleBoss() {
		return IsMiddleBossFlag;
	}

	/// <summary>キングか.</summary>
	public bool IsKing() {
		switch (UnitType) {
		case Share.UNIT_TYPE.KING:
			return true;
		}
		return false;
	}

	/// <summary>障害物か.</summary>
	public bool IsObstacle() {
		switch (UnitType) {
		case Share.UNIT_TYPE.OBSTACLE:
		case Share.UNIT_TYPE.BARBED_OBSTACLE:
			return true;
		}
		return false;
	}

	/// <summary>砲台か.</summary>
	public bool IsBattery() {
		switch (UnitType) {
		case Share.UNIT_TYPE.BATTERY:
			return true;
		}
		return false;
	}

	/// <summary>ランパートか.</summary>
	public bool IsRampart() {
		switch (UnitType) {
		case Share.UNIT_TYPE.RAMPART:
			return true;
		}
		return false;
	}

	/// <summary>沼地か.</summary>
	public bool IsMarshy() {
		switch (UnitType) {
		case Share.UNIT_TYPE.MARSHY:
			return true;
		}
		return false;
	}

	/// <summary>毒沼か.</summary>
	public bool IsPoisonMarshy() {
		switch (UnitType) {
		case Share.UNIT_TYPE.POISON_MARSHY:
			return true;
		}
		return false;
	}

	/// <summary>地雷か.</summary>
	public bool IsMine() {
		switch (UnitType) {
		case Share.UNIT_TYPE.MINE:
			return true;
		}
		return false;
	}

	/// <summary>捕獲か.</summary>
	public bool IsCapture() {
		switch (UnitType) {
		case Share.UNIT_TYPE.CAPTURE:
			return true;
		}
		return false;
	}

	/// <summary>伏兵か.</summary>
	public bool IsAmbush() {
		switch (UnitType) {
		case Share.UNIT_TYPE.AMBUSH:
			return true;
		}
		return false;
	}

	/// <summary>茨か.</summary>
	public bool IsBarbedObstacle() {
		switch (UnitType) {
		case Share.UNIT_TYPE.BARBED_OBSTACLE:
			return true;
		}
		return false;
	}

	/// <summary>混乱か.</summary>
	public bool IsConfusion() {
		switch (UnitType) {
		case Share.UNIT_TYPE.CONFUSION:
			return true;
		}
		return false;
	}

	/// <summary>泥スネアか.</summary>
	public bool IsMudTrap() {
		switch (UnitType) {
		case Share.UNIT_TYPE.MUD_TRAP:
			return true;
		}
		return false;
	}

	/// <summary>囮か.</summary>
	public bool IsDecoy() {
		switch (UnitType) {
		case Share.UNIT_TYPE.DECOY:
			return true;
		}
		return false;
	}

	/// <summary>SPダウン地雷か.</summary>
	public bool IsSPDown() {
		switch (UnitType) {
		case Share.UNIT_TYPE.SP_DOWN:
			return true;
		}
		return false;
	}

    /// <summary>リクルート不可地雷か.</summary>
    public bool IsSelectTroopsTrap()
    {
        switch (UnitType)
        {
            case Share.UNIT_TYPE.SELECT_TROOPS_TRAP:
                return true;
        }
        return false;
    }

    /// <summary>壁か.</summary>
    public bool IsWall() {
		switch (UnitType) {
		case Share.UNIT_TYPE.WALL:
			return true;
		}
		return false;
	}
	/// <summary>防衛施設か.</summary>
	public bool IsDefenseEquipment() {
		switch (UnitType) {
		case Share.UNIT_TYPE.BATTERY:
			return true;
		}
		return false;
	}

	/// <summary>トラップか.</summary>
	public bool IsTrap() {
		// This trap set is what ResetForContinue checks. Walls, obstacles, barbed obstacles and
		// decoys are not traps.
		switch (UnitType) {
		case Share.UNIT_TYPE.MARSHY:
		case Share.UNIT_TYPE.POISON_MARSHY:
		case Share.UNIT_TYPE.MINE:
		case Share.UNIT_TYPE.CAPTURE:
		case Share.UNIT_TYPE.AMBUSH:
		case Share.UNIT_TYPE.CONFUSION:
		case Share.UNIT_TYPE.MUD_TRAP:
		case Share.UNIT_TYPE.SP_DOWN:
      case Share.UNIT_TYPE.SELECT_TROOPS_TRAP:
        return true;
		}
		return false;
	}

	/// <summary>爆発系トラップか.</summary>
	public bool IsBombTrap() {
		// A subset of the traps; marsh types, mud traps and ambush are traps but not bomb traps.
		switch (UnitType) {
		case Share.UNIT_TYPE.CONFUSION:
		case Share.UNIT_TYPE.SP_DOWN:
		case Share.UNIT_TYPE.SELECT_TROOPS_TRAP:
		case Share.UNIT_TYPE.MINE:
		case Share.UNIT_TYPE.CAPTURE:
			return true;
		}
		return false;
	}

	/// <summary>ステージの効果か.</summary>
	public bool IsLandEffect() {
		switch (UnitType) {
		case Share.UNIT_TYPE.MARSHY:
		case Share.UNIT_TYPE.POISON_MARSHY:
			return true;
		}
		return false;
	}

	/// <summary>今はターゲットとして攻撃できるか.</summary>
	public virtual bool IsCanAttackTargetUnit(UnitBase enemy = null) {
		return true;
	}

	/// <summary>通過型攻撃か.</summary>
	public virtual bool IsPassAttackUnit() {
		return true;
	}

	/// <summary>沼システムを無視する.</summary>
	public virtual bool IsIgnoreMarshy() {
		return false;
	}

	/// <summary>障害物システムを無視する.</summary>
	public virtual bool IsIgnoreObstacle() {
		return false;
	}

	/// <summary>爆発系トラップを無視する.</summary>
	public virtual bool IsIgnoreBombTrap() {
		return false;
	}

	/// <summary>ダメージ無効となる効果ユニットか.</summary>
	public virtual bool IsEffectUnit() {
		return false;
	}

	/// <summary>指定の防壁番号が有効か.</summary>
	public bool IsActiveRampartNo(int rampartNo) {
		// A rampart number filters units only in invasion battles, and only enemy units. For
		// example, an enemy with RampartNo 2 is inactive while rampart 1 is current.
		if(SwipeBattleScript.IsInvasionBattle()&&
			PlayerNumber == 1 &&
			RampartNo != rampartNo) {
			return false;
		}
		return true;
	}

	/// <summary>HPゲージ管理.</summary>
	public virtual void SetHPGauge() {
		// Middle bosses use the battle's shared boss gauge, filled through HPGaugeCallBack,
		// instead of a gauge of their own.
		if(IsMiddleBoss()) {		// ミドルボスは特殊.
			SwipeBattleScript.ShowBossLifeGauge(true, HPGaugeCallBack);
		} else if(HPGauge == null) {
			// Created only while HPGauge is null, so repeated calls keep the first gauge.
			HPGauge = SwipeBattleScript.m_battle_properties.AddHPGauge(GetVitality() / GetMaxVitality(), TransformComponent.position, ElementType, SwipeBattleScript.GetHPGaugeColor(PlayerNumber, ElementType), null);
			// Enemy gauges are switched on here except in one-hit battles; other gauges keep the
			// state AddHPGauge gave them.
			if(PlayerNumber == 1 && SwipeBattleScript.IsOneHitBattle == false) {
				HPGauge.SetActive(true);
			}
		}
	}
	/// <summary>HPゲージをすぐ出す場合.</summary>
	private void HPGaugeCallBack() {
		// Treats this unit as a SwipeTeam and fills the boss gauge with its vitality ratio, troop
		// name, element and boss type before showing it.
		SwipeTeam teamScript = (SwipeTeam)this;
		if(teamScript) {
			SwipeBattleScript.m_battle_properties.bossGaugeLerp = (GetVitality() / MaxVitality);
			SwipeBattleScript.m_battle_properties.bossGaugeType = GUI_BattleB_Properties.LifeGaugeType.BOSS;
			SwipeBattleScript.m_battle_properties.bossName = teamScript.TeamTroopsData.Detail.Name;
			SwipeBattleScript.m_battle_properties.bossElement = ElementType;
			SwipeBattleScript.m_battle_properties.ShowLifeGauge(true, () => {
				;
			});
		}
	}

	/// <summary>HPゲージのオフセット値.</summary>
	public virtual Vector3 GetHPGaugeOffset() {
		return new Vector3(0f, 1f, 0f);
	}

	/// <summary>HPゲージを更新.</summary>
	public virtual void UpdateHPGauge() {
		// Units that cannot currently be targeted keep their gauge as it is.
		if(IsCanAttackTargetUnit() == false) {
			return;
		}

		if(IsMiddleBoss()) {		// ミドルボスは特殊.
			float vitalityRate = GetVitality() / MaxVitality;
			// In invasion battles a middle boss's gauge is not lowered to 0 or below; other modes
			// always take the new ratio.
			if(SwipeBattleScript.IsInvasionBattle() == false || vitalityRate > 0f) {
				SwipeBattleScript.m_battle_properties.bossGaugeLerp = vitalityRate;
			}
		} else if(HPGauge != null) {
			HPGauge.targetHPPara = GetVitality() / GetMaxVitality();
			// The fill target updates on every call, but the gauge is repositioned only while it
			// reports being in range.
			if(HPGauge.isInRange) {
				Vector3 gaugePos = TransformComponent.position + GetHPGaugeOffset();
				SwipeBattleScript.m_battle_properties.UpdateHPGauge(HPGauge, gaugePos);
			}
		}
	}

	/// <summary>HPゲージを削除.</summary>
	public virtual void DestroyHPGauge() {
		if(HPGauge != null) {
			HPGauge.Remove();
			// Cleared after removal so a later SetHPGauge can create a fresh gauge.
			HPGauge = null;
		}
	}

	/// <summary>体力を取得.</summary>
	public float GetVitality() {
		return vitality;
	}
	/// <summary>最大体力を取得.</summary>
	public virtual float GetMaxVitality() {
		return MaxVitality;
	}

	/// <summary>初期体力を設定.</summary>
	public void InitVitality(float initVitality) {
		// Sets both values so the unit starts at full health.
		MaxVitality = initVitality;
		vitality = initVitality;
	}

	/// <summary>体力回復関数.</summary>
	public virtual void RepairVitality(float cureValue) {
		// Clamps to 0..max, so a negative cureValue can also lower health, but never below 0. For
		// example, 80 + 50 with max 100 gives 100.
		vitality = Mathf.Clamp(vitality + cureValue, 0f, GetMaxVitality());
	}

	/// <summary>弾のアイコン表示.</summary>
	protected virtual void SetBulletIcon(Vector3 pos) {
	}

	/// <summary>弾のアイコン更新.</summary>
	protected virtual void UpdateBulletIcon(Vector3 pos) {
	}

	/// <summary>弾のアイコン削除.</summary>
	public virtual void DestroyBulletIcon() {
	}
	/// <summary>弾のアイコンの位置調整値.</summary>
	protected virtual Vector2 GetBulletIconOffset() {
		return new Vector3(0f, 30f);
	}

	/// <summary>対戦相手の取得[ 0 or 1 ].</summary>
	public int GetEnemyPlayerNumber() {
		// Maps 0 to 1 and 1 to 0; any other number also yields 0.
		switch (PlayerNumber) {
      case 0: return 1;
      case 1: return 0;
		}
		return 0;
	}

	/// <summary>攻撃の属性タイプ.</summary>
	public virtual Share.ELEMENT_TYPE GetAttackElement(UnitBase Target = null) {
		return ElementType;
	}
	/// <summary>防御の属性タイプ.</summary>
	public virtual Share.ELEMENT_TYPE GetDefenseElement() {
		return ElementType;
	}

	/// <summary>攻撃時の属性補正値取得.</summary>
	public virtual float GetElementRevision(Share.ELEMENT_TYPE attackElement, Share.ELEMENT_TYPE defenseElement, bool useRevision = true) {
		// NONE attacks get the normal multiplier. Otherwise the attack element is compared with
		// the element that beats the defender and the element the defender beats.
		if(attackElement != Share.ELEMENT_TYPE.NONE) {
			if(attackElement == GetGoodElement(defenseElement)) {
				// Example: WATER attacking FIRE matches GetGoodElement(FIRE) and gets
				// ElementRevisionGood, while LEAF attacking FIRE matches GetBadElement(FIRE) and
				// gets ElementRevisionBad.
				return GameDataScript.ElementRevisionGood;
			} else if(attackElement == GetBadElement(defenseElement)) {
				return GameDataScript.ElementRevisionBad;
			}
		}
		return GameDataScript.ElementRevisionNormal;
	}
	/// <summary>攻撃時の属性補正値取得.</summary>
	public float GetElementRevision(Share.ELEMENT_TYPE attackElement, Share.ELEMENT_TYPE defenseElement, SwipeBattle.PlayerGeneralData playerGeneralData, bool useRevision = true) {
		// Same rules, except that a player's BattleCorrection value replaces the GameData
		// multiplier when useRevision is true and that value is non-zero.
		if(attackElement != Share.ELEMENT_TYPE.NONE) {
			if(attackElement == GetGoodElement(defenseElement)) {
				if(useRevision &&
					playerGeneralData.BattleCorrection.ElementRevisionGood != 0) {
					return playerGeneralData.BattleCorrection.ElementRevisionGood;
				}
				return GameDataScript.ElementRevisionGood;
			} else if(attackElement == GetBadElement(defenseElement)) {
				if(useRevision &&
					playerGeneralData.BattleCorrection.ElementRevisionBad != 0) {
					return playerGeneralData.BattleCorrection.ElementRevisionBad;
				}
				return GameDataScript.ElementRevisionBad;
			}
		}
		return GameDataScript.ElementRevisionNormal;
	}

	/// <summary>攻撃する属性から有利な属性を取得.</summary>
	public Share.ELEMENT_TYPE GetGoodElement(Share.ELEMENT_TYPE element) {
		// Returns the element that beats the given one: WATER beats FIRE, FIRE beats LEAF, LEAF
		// beats WATER, and BRIGHT and DARK beat each other.
		switch (element) {
		case Share.ELEMENT_TYPE.FIRE:
			return Share.ELEMENT_TYPE.WATER;
		case Share.ELEMENT_TYPE.LEAF:
			return Share.ELEMENT_TYPE.FIRE;
		case Share.ELEMENT_TYPE.WATER:
			return Share.ELEMENT_TYPE.LEAF;
		case Share.ELEMENT_TYPE.BRIGHT:
			return Share.ELEMENT_TYPE.DARK;
		case Share.ELEMENT_TYPE.DARK:
			return Share.ELEMENT_TYPE.BRIGHT;
		}
		return Share.ELEMENT_TYPE.NONE;
	}

	/// <summary>攻撃する属性から不利な属性を取得.</summary>
	public Share.ELEMENT_TYPE GetBadElement(Share.ELEMENT_TYPE element) {
		// Returns the element the given one beats in the three-way cycle. BRIGHT, DARK and NONE
		// have none, so their pairings fall back to the good or normal multiplier.
		switch (element) {
		case Share.ELEMENT_TYPE.FIRE:
			return Share.ELEMENT_TYPE.LEAF;
		case Share.ELEMENT_TYPE.LEAF:
			return Share.ELEMENT_TYPE.WATER;
		case Share.ELEMENT_TYPE.WATER:
			return Share.ELEMENT_TYPE.FIRE;
		}
		return Share.ELEMENT_TYPE.NONE;
	}

	/// <summary>属性補正のボーナス値を計算.</summary>
	public float CalcSPElementRevision(float attackRevision, float revisionPlus, float revisionProduct) {
		// Bonuses push the multiplier further from 1: 1.5 with plus 0.2 and product 1.1 gives
		// 1.87, while 0.5 gives 0.3 and then about 0.273. Exactly 1 is returned unchanged, and a
		// product of 0 is skipped.
		if(attackRevision > 1f) {
			attackRevision += revisionPlus;
			if(revisionProduct != 0f) {
				attackRevision *= revisionProduct;
			}
		} else if(attackRevision < 1f) {
			attackRevision -= revisionPlus;
			if(revisionProduct != 0f) {
				attackRevision /= revisionProduct;
			}
		}
		return attackRevision;
	}

	/// <summary>出現.</summary>
	public void SetEnable(bool flag) {
		// Toggles the component and the whole GameObject together, then resets the BoneSet scale.
		enabled = flag;
		gameObject.SetActive(flag);
		ResetMiddleBossTransforms();
	}

	/// <summary>ミドルボスのリセット.</summary>
	public void ResetMiddleBossTransforms() {
		// Finds only a direct child named BoneSet; a unit without one is unaffected.
		Transform key = transform.Find("BoneSet");
		if(key != null) {
			key.localScale = Vector3.one;
		}
	}

	/// <summary>行動回数による破棄までの待ち時間をセット.</summary>
	public virtual void SetActionCountDestroy(bool waitDestory) {
		if(waitDestory) {
			// A fixed 0.7 second wait; passing false cancels a pending removal.
			actionCountDestroyRemain = 0.7f;
		} else {
			actionCountDestroyRemain = 0f;
		}
	}

	/// <summary>削除までの待ち時間をセット.</summary>
	public void SetWaitForDestroyTime(float time) {
		actionCountDestroyRemain = time;
	}

	/// <summary>行動回数による破棄以上が必要かのチェック.</summary>
	public bool CheckActionCountDestroy() {
		// Each call subtracts this frame's deltaTime. When the time runs out, confusion, stun and
		// sleep end before DestroyTeam. Returns true while removal is pending, including the call
		// that performs it; later calls return false.
		if(actionCountDestroyRemain > 0f) {
			if((actionCountDestroyRemain -= Time.deltaTime) <= 0f) {
        if (IsConfused()) {
          EndConfusion();
        }
        if (IsStun()) {
					EndStun();
				}
				if(IsSleeping()) {
					EndSleep();
				}
				SwipeBattleScript.DestroyTeam(this, false);
			}
			return true;
		}
		return false;
	}

	/// <summary>障害物無効の開始.</summary>
	public virtual void StartObstacleInvalid() {
	}

  /// <summary>攻撃データ構造体.</summary>
  public partial struct DamageData {
    public float EDamage;		// ダメージ量.
    public float EDamageRange;		// ダメージの射程.
    public Vector3 ETargetPos;		// ダメージの中心座標.
    public UnitBase EAttacker;		// 攻撃したユニット.
		public Share.ELEMENT_TYPE EAttackElement;		// 攻撃属性.
		public bool EStartImpact;		// ひるむか.
		/// <summary>
		/// Set from TargetAddDamage's killAttackDamage flag, which also decides whether the
		/// attacker spends an action.
		/// </summary>
		public bool EKillAttackDamage;		// 必殺技での追加ダメージ.
		public bool EShowDamagePop;		// ダメージポップを表示するか.
		public bool EEagleEye;		// 鷹の目スキルによる表示.
		public List<AttackEffect> EAttackEffectList;		// 攻撃エフェクトデータリスト.
		/// <summary>
		/// When set, AddDamagePop anchors the pop here instead of at the receiving unit.
		/// </summary>
		public Transform ETransform;		// ダメージポップの位置.
		/// <summary>
		/// Turns a zero-damage pop red and lets AddDamagePop show a pop even when EDamage is 0.
		/// </summary>
		public bool EPopColorRed;		// ダメージポップを赤で表示するか.
		/// <summary>
		/// Only damage, range, centre, attacker and element are required. The rest default to a
		/// staggering, non-finishing hit with a pop, no eagle eye, no effect list and no anchor.
		/// </summary>
		public DamageData(float damage, float damageRange, Vector3 targetPos, UnitBase attacker, Share.ELEMENT_TYPE attackElement, bool startImpact = true, bool killAttackDamage = false, bool showDamagePop = true, bool eagleEye = false, List<AttackEffect> attackEffectDataList = null, Transform transform = null, bool popColorRed = false) {
      EDamage = damage;
      EDamageRange = damageRange;
      ETargetPos = targetPos;
      EAttacker = attacker;
			EAttackElement = attackElement;
			EStartImpact = startImpact;
			EKillAttackDamage = killAttackDamage;
			EShowDamagePop = showDamagePop;
			EEagleEye = eagleEye;
			EAttackEffectList = attackEffectDataList;
			ETransform = transform;
			EPopColorRed = popColorRed;
		}
	}

  /// <summary>ダメージ上昇減少用構造体.</summary>
  public struct DamageReductionData {
    public float EReductionValue;		// 減少値(乗算).
    public float EReductionSpeed;		// 減少速度.
    /// <summary>
    /// NONE in EUnitType or EElementType acts as a wildcard in IsTarget.
    /// </summary>
    public Share.UNIT_TYPE EUnitType;		// 減少対象のユニットタイプ.
    public Share.ELEMENT_TYPE EElementType;		// 減少対象の属性タイプ.
		public DamageReductionData(float reductionValue, float reductionSpeed, Share.UNIT_TYPE unitType = Share.UNIT_TYPE.NONE, Share.ELEMENT_TYPE elementType = Share.ELEMENT_TYPE.NONE) {
			EReductionValue = reductionValue;
			EReductionSpeed = reductionSpeed;
			EUnitType = unitType;
			EElementType = elementType;
		}
		public DamageReductionData(float reductionValue, float reductionSpeed, int unitType, Share.ELEMENT_TYPE elementType) {
			EReductionValue = reductionValue;
			EReductionSpeed = reductionSpeed;
			// This integer form is one-based: n maps to the enum member with value n-1, so 1
			// becomes the member with value 0.
			EUnitType = (Share.UNIT_TYPE)(unitType - 1);
			EElementType = elementType;
		}
		public DamageReductionData(float reductionValue, float reductionSpeed, Share.UNIT_TYPE unitType, int elementType) {
			EReductionValue = reductionValue;
			EReductionSpeed = reductionSpeed;
			EUnitType = unitType;
			EElementType = (Share.ELEMENT_TYPE)(elementType - 1);
		}
		public bool IsSameTarget(UnitBase.DamageReductionData damageReductionData) {
			// Two entries match only when both filters are equal, including both being NONE.
			if(EUnitType == damageReductionData.EUnitType &&
			   EElementType == damageReductionData.EElementType) {
				return true;
			}
			return false;
		}
		public bool IsTarget(UnitBase.DamageData damageData) {
			// A unit-type filter rejects hits that have no attacker; an element filter compares
			// against the hit's attack element.
			if(EUnitType != Share.UNIT_TYPE.NONE) {
				if(damageData.EAttacker == null ||
					EUnitType != damageData.EAttacker.UnitType) {
					return false;
				}
			}
			if(EElementType != Share.ELEMENT_TYPE.NONE &&
				EElementType != damageData.EAttackElement) {
				return false;
			}
			return true;
		}
	};

	/// <summary>継続ダメージ用構造体.</summary>
	public partial struct PoisonData {
    public float EEffectRate;		// 効果の強さ.
    public float ETimer;		// 次の効果までの時間.
    public float EPoisonTime;		// 効果時間.
    public float ETime;		// 効果の終了時間.
    public bool ELimited;				// 制限ダメージ値で止まるか.
		public PoisonData(float effectRate, float poisonTime, float time, bool limited = false) {
			EEffectRate = effectRate;
			// The timer starts at 0, while the strength, interval, end time and limit flag come
			// from the caller.
			ETimer = 0f;
			EPoisonTime = poisonTime;
			ETime = time;
			ELimited = limited;
		}
	}
}
