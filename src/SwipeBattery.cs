/*
 * A stationary turret unit that, during battle, repeatedly picks a target according to TargetType,
 * fires a shell particle along a straight or arched path, and after the computed flight time
 * applies direct damage to the current target and area damage around the landing point. Update
 * runs the timers and calls CharUpdate; ProcUpdate decides each frame between AttackProc, which
 * fires once AttackTimer has run out and then resets it, and MoveProc, which only re-runs
 * SearchTarget. EmitBullet starts delayShowBulletHitEffect, which calls StartExplosion. Buffs from
 * special attacks change the attack power, and the confusion and stun effects built in
 * InitAttackEffect are applied per explosion according to EffectUseType. On death, Crash swaps in
 * the wreck and moves the unit off the field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwipeBattery : SwipeCharBase
{
    /// <summary>
    /// Selects how SearchTarget picks TargetScript and which branch of ProcUpdate decides to fire.
    /// NEAR may fire whenever its target is in range and in front; the other types first wait for
    /// AttackTimer.
    /// </summary>
    public enum TARGET_TYPE
    {
        NEAR,           // 最も近い敵が対象
        NEAR_POS,       // 最も近い敵を発見したらその位置をターゲットエリアに設定しそこに攻撃する
        POS,            // 設定されたターゲットエリアに攻撃
        NEAR_MAINUNIT,  // 大将ユニットが近くにいたら大将ユニットを対象に、いなかったら最も近い敵を対象に攻撃
        MAINUNIT_ONLY,  // 大将ユニット固定
    }
    public enum BALLISTIC_TYPE
    {
        STRAIGHT,   // 直線
        ARCH,       // 放物線
    }
    /// <summary>
    /// Each EffectParameter entry names one of these types, and InitAttackEffect turns it into an
    /// AttackEffect object.
    /// </summary>
    public enum BATTERY_EFFECT_TYPE
    {
        CONFUSION,
        STUN,
    }
    /// <summary>
    /// Read by GetAttackEffectDataList at every explosion and by UpdateAttackEffectIndex after it.
    /// </summary>
    public enum BATTERY_EFFECT_USE_TYPE
    {
        ALL,		// 攻撃ごとにすべての効果が発動する
        ROTATION,	// 攻撃ごとに順番に１つずつ効果が発動する
        RANDOM,     // 攻撃ごとに１つずつランダムに効果が発動する
    }
    public const string BATTERY_SHELL_PREFAB_FILE      = "GamePrefab/E_Cannon01_Obj";
	public const string BATTERY_CANNON_PREFAB_FILE     = "GamePrefab/E_Cannon02_Obj";
	public const string BATTERY_ANTIAIRCRAFT_PREFAB_FILE = "GamePrefab/E_Cannon03_Obj";
    public const string TARGET_AREA_EFFECT_FILE        = "Effects/Misc/E_Warning01";   // 着弾予定地点表示
    private const string BATTERY_ROTATION_NODE_NAME    = "Rot1";
    private const string BILLBOARD_NODE_NAME    = "Billboard1";
    private const string EFFE_NODE_NAME      = "Eff1";
    public GameObject ModelPref;
    public GameObject CrashedPref;

    public float AttackDuration = 5.0f;		// 攻撃間隔時間
    public float Attack = 50;				// 攻撃力
    public float ExplosionRadius = 10;		// 爆発半径
    public float RangeAttack = 25;			// 範囲攻撃力
    public float BulletSpeed = 60;			// 弾速度
    public bool  isBulletHitCheck   = true;	// 弾ダメージチェックを行う
    public bool isGroundHitCheck    = true; // 着弾地点にダメージを与える
    public float ArchArrivalTime = 1;		// 放物線着弾遅延時間
    public TARGET_TYPE  TargetType;         // 攻撃対象パターン
    public Vector3[]    TargetAreaList;     // 着弾予定地点リスト
    public bool isTargetAreaRandom;         // 着弾予定地点をランダムに選択するか
    public BALLISTIC_TYPE BallisticType;    // 弾道タイプ
    public BATTERY_EFFECT_USE_TYPE EffectUseType = BATTERY_EFFECT_USE_TYPE.ALL;
    public GameData.BatteryEffectParameter[] EffectParameter;
    /// <summary>
    /// Upward offset for the firing point, used when no muzzle node was found (ARCH turrets, or
    /// STRAIGHT models lacking that node).
    /// </summary>
    const float SHELL_ROTATION_PER_DEGREE       = 5.5f; // 砲弾の発射される位置
    /// <summary>
    /// Numerator of the arch gravity modifier in EmitBullet: an ArchArrivalTime of 1 gives a
    /// modifier of 8, and 2 gives 2.
    /// </summary>
    const float CANNON_BALLISTIC_CORRECTION_Y   = 8f;
    private GameObject ShellRotationNode = null;    // 砲弾ターゲット角度を設定するオブジェクト
    private GameObject BillboardScalingNode = null; // 砲弾攻撃時に拡大するオブジェクト
    private GameObject TankFireUpPosNode = null;	// 砲塔の炎の位置
    private GameObject CrashedObject = null;        // 破壊後に表示するオブジェクト

    /// <summary>
    /// Period of the target re-search in Update, not the firing period; firing is paced by
    /// AttackDuration.
    /// </summary>
    private const float AttackInterval = 0.5f;	// 索敵間隔
    /// <summary>
    /// Counts down every battle frame. A shot is allowed once it is zero or below, and AttackProc
    /// then resets it to AttackDuration. Starting at 0 lets the first shot go as soon as a firing
    /// condition holds.
    /// </summary>
    private float AttackTimer = 0;			// 攻撃間隔計測
    private float SearchTimer = 0;			// 索敵間隔計測
    /// <summary>
    /// The four buff fields are added to or multiplied in StartSpecialAttackEffect and undone in
    /// EndSpecialAttackEffect; StartAfter resets them to 0 and 1.
    /// </summary>
    private float inBuffAttack = 0;			// Effect補正アタックパワー
    private float inBuffAttackMul;			// Effect補正アタックパワー
    private float inBuffRevision = 0;		// Effect補正属性補正
    private float inBuffRevisionMul;		// Effect補正属性補正
    /// <summary>
    /// Set only in SetBatteryParameter and stays 0 otherwise. GetNearEnemy skips units whose
    /// distance value plus radius does not exceed the squared value, which forms a dead zone around
    /// the turret.
    /// </summary>
    private float AttackInvalidRadius;		// 攻撃無効半径
    private float AttackInvalidRadiusSqr;	// 攻撃無効半径２乗

    /// <summary>
    /// Landing point used for the warning marker and for the impact of arched shells.
    /// </summary>
    private Vector3 TargetArea = Vector3.zero;		// 着弾予定地点
    private int TargetAreaIndex = 0;				// TargetAreaListのインデックス
    /// <summary>
    /// Set when any confusion effect is configured. It switches the shell particle system to the
    /// confusion one whatever the ballistic type.
    /// </summary>
    private bool isConfusionEffect = false;			// 行動阻害効果あり
    private List<AttackEffect> EffectDataList = new List<AttackEffect>();
    /// <summary>
    /// Picks the single effect used by ROTATION and RANDOM.
    /// </summary>
    private int EffectIndex = 0;
    /// <summary>
    /// Raised by StartExplosion and handled in the next Update, so the index moves only after the
    /// explosion has used the current one.
    /// </summary>
    private bool isEffectIndexRefresh = false;

    protected SampleAttackSprite mSpriteAttack;

    protected override void 
    ChildAwake () {
        base.ChildAwake();
        // The wreck is created up front and parked high above the field (y = 10000), so Crash only
        // has to move it into place.
        CrashedObject = (GameObject)Instantiate(CrashedPref);
        CrashedObject.transform.position = new Vector3(0,10000,0);
        UnitType = Share.UNIT_TYPE.BATTERY;
    }

    protected override void 
    StartAfter () {

        // Only STRAIGHT models are searched for the barrel, billboard and muzzle nodes; ARCH
        // models use a SampleAttackSprite for their attack animation instead.
        if (BallisticType == BALLISTIC_TYPE.STRAIGHT)
        {
            // モデルのNodeを取得
            Transform[] allChildren = gameObject.GetComponentsInChildren<Transform>();
            foreach (Transform child in allChildren)
            {
                if (child.name.Equals(BATTERY_ROTATION_NODE_NAME))
                {
                    ShellRotationNode = child.gameObject;
                    break;
                }
            }
            // モデルのNodeを取得
            Transform[] allChildren2 = gameObject.GetComponentsInChildren<Transform>();
            foreach (Transform child in allChildren2)
            {
                if (child.name.Equals(BILLBOARD_NODE_NAME))
                {
                    BillboardScalingNode = child.gameObject;
                    break;
                }
            }

            // The muzzle is searched under the barrel node so it follows the barrel's turn, which
            // means STRAIGHT models must contain the node named by BATTERY_ROTATION_NODE_NAME.
            Transform[] allChildren3 = ShellRotationNode.GetComponentsInChildren<Transform>();
            foreach (Transform child in allChildren3)
            {
                if (child.name.Equals(EFFE_NODE_NAME))
                {
                    TankFireUpPosNode = child.gameObject;
                    break;
                }
            }
        }
        else
        {
            mSpriteAttack = gameObject.GetComponentInChildren<SampleAttackSprite>();
        }
        // キャラ共通部分のスタート処理
        CharStart();


        // HPバー生成
        SetHPGauge();

        // 時間計測初期化
        SearchTimer = AttackInterval;
        
        // 攻撃範囲の半径２乗を作る（距離判定時に毎回演算しないようにするため）
        AttackRadiusSqr = AttackRadius * AttackRadius;

        // Buffs start neutral: 0 added and a factor of 1.
        inBuffAttack = 0;
        inBuffAttackMul = 1;
        inBuffRevision = 0;
        inBuffRevisionMul = 1;

        // 敵ユニット生成時には指定座表位置に着弾させる
        if (TargetType == TARGET_TYPE.POS) {
            // ランダムの場合は最初だけリセットする
            if (isTargetAreaRandom) {
                // With a random list the starting index is drawn once here; later shots advance it
                // in AttackProc.
                NextTargetAreaIndex();
            }
            // TargetAreaList entries are offsets from the turret, not world positions. A turret at
            // (10,0,0) with entry (0,0,-20) gives TargetArea (10,0,-20). POS turrets need a
            // non-empty list.
            TargetArea = TransformComponent.position + TargetAreaList[TargetAreaIndex];
            _TargetPosition = TargetArea;
        }
        // 攻撃効果初期化
        InitAttackEffect();
    }

    void 
    Update () {
        // Outside battle only the HP bar is refreshed, and the timers stand still.
        if (!SwipeBattleScript.IsBattle) {
            UpdateHPGauge();
            return;
        }

        AttackTimer -= Time.deltaTime;
        // Every AttackInterval seconds the current target is dropped and searched again, so a NEAR
        // turret switches to whichever enemy is nearest now.
        if(SearchTimer > 0)
        {
            SearchTimer -= Time.deltaTime;
            if(SearchTimer <= 0)
            {
                SetNewTarget(null);
                SearchTarget();
                SearchTimer = AttackInterval;
            }
        }
        // 基底クラスのアップデート
        CharUpdate();

        // 弾との当たり判定（未実装）
        UpdateBullet();

        UpdateHPGauge();
        // Effect設定更新
        if(isEffectIndexRefresh) {
            // The explosion coroutine raises the flag, and the index moves here in the following
            // Update.
            UpdateAttackEffectIndex();
            isEffectIndexRefresh = false;
        }
    }

    public override void 
    RotationUpdate () {
        // Turrets without a barrel node, such as ARCH ones, use the base rotation.
        if(ShellRotationNode == null) {      // 回転オブジェクトなし
            // 基底クラスの関数実行
            base.RotationUpdate();
        } else {
            // ターゲットの方向ベクトルを作る
            Vector3 dir = _TargetPosition - TransformComponent.position;

            // ターゲットを向くQuaternionを作成
            if(_TargetPosition != Vector3.zero) {
                Quaternion lookRot = Quaternion.LookRotation(dir);
                Vector3 v = ShellRotationNode.transform.localEulerAngles;           // 現在
                // The local z angle serves as the barrel yaw. Values from 90 to 270 are clamped to
                // the nearer side limit, so 150 becomes 90 and 200 becomes 270 before
                // interpolating.
                if(90 <= v.z && v.z <=270) {
                    if(v.z < 180) {
                        v.z = 90;
                    } else {
                        v.z = 270;
                    }
                }
                // The z angle is rebuilt as a y-axis rotation so it can be blended with
                // LookRotation, and the blended y is written back into local z.
                Quaternion r = Quaternion.Euler(new Vector3(0,v.z,0));
                // Each frame moves a fraction RotationSpeed * deltaTime of the way toward the
                // target; with RotationSpeed 5 at 60 fps that is about 8% of the remaining turn.
                Quaternion rot = Quaternion.Lerp(r, lookRot, RotationSpeed * Time.deltaTime);

                Vector3 eu = rot.eulerAngles;
                ShellRotationNode.transform.localEulerAngles = new Vector3(v.x, v.y, eu.y); // LocalAngle更新
            }
        }
    }

    // オブジェクト移動状態の更新
    public override void ProcUpdate()
    {
        bool bAttack = false;
        // 常に敵を狙う
        if (TargetType == TARGET_TYPE.NEAR)        // 常に最も近い敵にターゲット移動して攻撃
        {
            // NEAR fires only with a target whose squared distance is within AttackRadiusSqr plus
            // the target's squared radius, and whose world yaw lies within 90° of +z. AttackProc
            // still waits for AttackTimer.
            Vector3 dir = _TargetPosition - TransformComponent.position;
            if (TargetScript != null && dir.sqrMagnitude <= AttackRadiusSqr + GetTargetUnitRadiusSqr())
            {
                Quaternion lookRot = Quaternion.LookRotation(dir);
                Vector3 euler = lookRot.eulerAngles;
                if (euler.y <= 90 || 270 <= euler.y)
                {
                    bAttack = true;
                }
            }
        }
        else if (TargetType == TARGET_TYPE.NEAR_POS)    // 一定間隔で最も近い敵にターゲットを移動して攻撃（着弾地点一旦固定）
        {
            if (AttackTimer <= 0)
            {
                // GetNearEnemy overwrites f, so this starting value is not used.
                float f = 1000000f;
                UnitBase nearTarget = GetNearEnemy(out f);
                // NEAR_POS fixes the enemy's position as TargetArea at decision time, so the
                // marker and any arched impact stay there if the enemy moves. GetNearEnemy's
                // distance value is compared with AttackRadiusSqr plus UnitRadius.
                if (nearTarget != null && f <= AttackRadiusSqr + nearTarget.UnitRadius)
                {
                    TargetArea = nearTarget.TransformComponent.position;
                    _TargetPosition = TargetArea;
                    bAttack = true;
                }
            }
        }
        else if (TargetType == TARGET_TYPE.POS)         // 一定間隔で指定地点にターゲットを移動して攻撃
        {
            if (AttackTimer <= 0)
            {
                // POS fires whenever the timer runs out, without checking for enemies.
                bAttack = true;
            }
        }
        else if (TargetType == TARGET_TYPE.MAINUNIT_ONLY
              || TargetType == TARGET_TYPE.NEAR_MAINUNIT)     // 大将が出現したら大将を狙う
        {
            if (AttackTimer <= 0)
            {
                // The target is refreshed before each possible shot; SearchTarget only acts while
                // TargetScript is null.
                SearchTarget();
                // The CalcDist2D value between target and turret is compared with AttackRadiusSqr
                // plus UnitRadius, as in the NEAR_POS branch.
                if (TargetScript != null && SwipeBattleScript.CalcDist2D( TargetScript.TransformComponent.position, TransformComponent.position) <= AttackRadiusSqr + TargetScript.UnitRadius )
                {
                    TargetArea = TargetScript.TransformComponent.position;
                    _TargetPosition = TargetArea;

                    bAttack = true;
                }
            }
        }

        // When not firing, MoveProc runs SearchTarget so a null target gets replaced; the turret
        // itself never moves.
        if (bAttack == true)
        {
            AttackProc();
        }
        else
        {
            MoveProc();
        }
    }

    // 攻撃状態更新
    public override void AttackProc()
    {
        // The base attack update runs on every frame this path is chosen, but a shell leaves only
        // when the timer has expired.
        base.AttackProc();
        if (AttackTimer <= 0)
        {
            AttackTimer = AttackDuration;
            // POS uses the current index and then advances it. With three sequential entries,
            // StartAfter sets index 0, shot one uses 0 and moves to 1, and shot two uses 1.
            if (TargetType == TARGET_TYPE.POS)
            {
                TargetArea = TransformComponent.position + TargetAreaList[TargetAreaIndex];
                _TargetPosition = TargetArea;
                NextTargetAreaIndex();
            }
            Vector3 targetPos = TargetArea;
            // When GetTarget returns a unit, its current position replaces TargetArea as the
            // aiming point.
            UnitBase targetUnit = GetTarget();
            if (targetUnit != null)
            {
                targetPos = targetUnit.TransformComponent.position;
            }
            Vector3 startPos = TransformComponent.position;
            // Fires from the muzzle node when there is one, otherwise 5.5 units above the turret's
            // origin.
            if (TankFireUpPosNode) {
                startPos = TankFireUpPosNode.transform.position;
            } else {
                startPos.y += SHELL_ROTATION_PER_DEGREE;
            }
            EmitBullet(startPos, targetPos);
            SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_154", false, true, false);
            
            // Attack演出
            if(BillboardScalingNode){
                // Pops the billboard node to 1.4 times its size and shrinks it back over 0.1 s.
                StartCoroutine("AttackScaling", BillboardScalingNode);
            }
            if (mSpriteAttack) {
                mSpriteAttack.attack();
            }
        }
    }

    // Attack演出
    private IEnumerator
    AttackScaling(GameObject obj) {
        // Scale falls linearly from 1.4 to 1 over 0.1 s of battle time. Time accumulates only
        // while IsTimeProgress is true, so a pause holds the enlarged scale. The assignment after
        // the loop sets exactly 1 once c overshoots.
        float t = 0.1f;
        float c = 0;
        while(c < t) {
            obj.transform.localScale = Vector3.Lerp(new Vector3(1.4f,1.4f,1.4f), new Vector3(1,1,1), c/t);
            if(SwipeBattleScript.IsTimeProgress()) {
                c += Time.deltaTime;
            }
            yield return 0;
        }
        obj.transform.localScale = new Vector3(1,1,1);
        yield return 0;
    }
    
    // 移動・攻撃行動を考慮しない移動処理（搬入用）
    public override void MoveProc()
    {
        // Turrets do not move; in this state they only look for a new target.
        SearchTarget();
    }

    public void 
    EmitBullet(Vector3 startPos, Vector3 targetPos) {
        // The shell systems are shared ones owned by SwipeBattleScript, so gravityModifier is set
        // on them right before each emission.
        ParticleSystem bulletEffect = null;
        float l = 0;
        Vector3 v = Vector3.zero;
        Vector3 hitPos = Vector3.zero;
        if(isConfusionEffect) {
            bulletEffect = SwipeBattleScript.ConfusionBulletEffect;
        } else {
            if(BallisticType == BALLISTIC_TYPE.ARCH) {
                bulletEffect = SwipeBattleScript.ArchBulletEffect;
            } else {
                bulletEffect = SwipeBattleScript.BulletEffect;
            }
        }

        // 弾速度計算
        if(BallisticType == BALLISTIC_TYPE.ARCH) 
        {
            // ARCH flight time is ArchArrivalTime whatever the distance. With time 1 and distance
            // 30, the modifier is 8, the speed along the aim line is 30, and the upward addition
            // is 5·8·1 = 40. Under Unity's default gravity of 9.81, the fall of 0.5·9.81·8·1² ≈
            // 39.2 nearly cancels that addition, so the shell ends close to targetPos.
            bulletEffect.gravityModifier = CANNON_BALLISTIC_CORRECTION_Y / (ArchArrivalTime * ArchArrivalTime); // 重力
            float dist = Vector3.Distance(targetPos, startPos);
            float speed = dist / ArchArrivalTime;
            v = (targetPos - startPos).normalized * speed;
            
            // 重力に合わせて上方向の初速を加える
            v.y += 5f * bulletEffect.gravityModifier * ArchArrivalTime;
            
            // The particle lifetime equals the flight time, so the shell vanishes on arrival, and
            // the same l delays the hit coroutine and the marker.
            l = ArchArrivalTime;

            // Arched impacts and explosions happen at TargetArea rather than at targetPos.
            hitPos = TargetArea;
        }
        else
        {
            // STRAIGHT shells move at a constant BulletSpeed with lifetime distance / speed; 30
            // units at speed 60 gives 0.5 s. hitPos = startPos + v·l equals targetPos up to
            // rounding, and if the two points coincide, v and l are zero.
            bulletEffect.gravityModifier = 0;
            float dist = Vector3.Distance(targetPos, startPos);
            v = (targetPos - startPos).normalized * BulletSpeed;
            l = dist / BulletSpeed;
            hitPos = startPos;
            hitPos.x += v.x * l;
            hitPos.y += v.y * l;
            hitPos.z += v.z * l;
        }
        bulletEffect.transform.forward = TransformComponent.forward;
        bulletEffect.Emit(startPos, v, bulletEffect.startSize, l, bulletEffect.startColor);

        
        // The muzzle flash is emitted with the system's own start values, read just before the
        // call.
        float oldTankFireEffectStartSize = SwipeBattleScript.TankFireEffect.startSize;
        float oldTankFireEffectStartLifetime = SwipeBattleScript.TankFireEffect.startLifetime;
        Color oldTankFireEffectStartColor = SwipeBattleScript.TankFireEffect.startColor;
        
        // The turret's forward is set to the flash effect's forward for the emit and restored
        // right after.
        Vector3 nowForward = TransformComponent.forward;
        TransformComponent.forward = SwipeBattleScript.TankFireEffect.transform.forward;
        SwipeBattleScript.TankFireEffect.Emit(startPos, Vector3.zero, oldTankFireEffectStartSize, oldTankFireEffectStartLifetime, oldTankFireEffectStartColor);
        TransformComponent.forward = nowForward;
        
        // Every type except NEAR shows a warning marker at TargetArea. It is scaled by
        // ExplosionRadius / 5 (radius 10 gives 2), its inner particle lives l seconds, and it is
        // destroyed after l.
        if (TargetType == TARGET_TYPE.NEAR_POS ||
            TargetType == TARGET_TYPE.POS ||
            TargetType == TARGET_TYPE.MAINUNIT_ONLY || 
            TargetType == TARGET_TYPE.NEAR_MAINUNIT) {
            // ターゲット位置表示
            var effectObj = (GameObject)Instantiate(TelretiaAssetBundle.Load(TARGET_AREA_EFFECT_FILE));
            effectObj.transform.parent = TransformComponent;
            effectObj.transform.position = TargetArea;
            ParticleDynamicScaler b = effectObj.GetComponent<ParticleDynamicScaler>();
            b.particleScale = ExplosionRadius / 5;
            // The loaded prefab must contain a child named "ES_01" with a ParticleSystem.
            ParticleSystem child = effectObj.transform.FindChild("ES_01").GetComponent<ParticleSystem>();
            child.startLifetime = l;
            StartCoroutine(delayTargetAreaDestroy(l, effectObj));
        }
        StartCoroutine(delayShowBulletHitEffect(l, hitPos));
    }

    public IEnumerator
    delayShowBulletHitEffect(float t, Vector3 pos) {
        yield return new WaitForSeconds(t);
        // Direct damage is applied when the shell lands, if the turret checks bullet hits, to
        // whatever TargetScript is at that moment. This may differ from the unit aimed at when
        // firing.
        if(isBulletHitCheck) {
            TargetAddDamage(GetAttackPower(), true, false);
        }
        // Hit effect and explosion use hitPos as captured when the shell was fired.
        SwipeBattleScript.ViewHitEffect(pos, 0f, 0);
        StartExplosion(pos);
        SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_157", false, true, false);
    }
    
    public IEnumerator
    delayTargetAreaDestroy(float t, GameObject obj) {
        // The marker lives exactly as long as the flight.
        yield return new WaitForSeconds(t);
        Destroy(obj);
    }

    private void UpdateBullet()
    {
    }

    private void StartExplosion(Vector3 Pos)
    {
        float f = ExplosionRadius;
        // Squared blast radius passed to the range checks; a radius of 10 gives 100.
        float fs = f * f;
        // Candidates are living enemies of this turret's player that are allowed to be attacked by
        // this turret.
        List<UnitBase> unitList = SwipeBattleScript.GetUnitList( (UnitBase check) => check.IsAliveEnemy(PlayerNumber) && check.IsCanAttackTargetUnit(this) );
        
        // Fetched once per explosion, so every unit in the blast gets the same effects; for
        // ROTATION and RANDOM that is the single current effect.
        List<AttackEffect> hitdataList = GetAttackEffectDataList();
        bool isRange = false;
        foreach (UnitBase o in unitList)
        {
            isRange = false;
            // Units with a box collider use their own box test, the others a radius test, and both
            // take the squared radius.
            if (o.IsBoxCollider()) {
                isRange = o.BoxHitCheck(Pos, fs);
            } else {
                isRange = o.CheckRangeAttackArea(Pos, fs, o);
            }
            
            // Units in the blast are damaged only if the turret deals damage where its shell lands.
            if (isRange && isGroundHitCheck)
            {
                float rangePower = GetRangeAttackPower(o);
                
                // A call is still made with zero range power when effects exist, so stun or
                // confusion can land without damage.
                if (rangePower > 0 || hitdataList.Count > 0) 
                {
                    o.AddDamage(new UnitBase.DamageData(rangePower, 0, Vector3.zero, this, GetAttackElement(null), true, true,
                                                        o.IsShowDamagePop(),false, hitdataList, null, false));
                }
            }
        }

        ParticleSystem effect = SwipeBattleScript.Explosion01Effect;
        effect.Emit(Pos, Vector3.zero, effect.startSize, effect.startLifetime, effect.startColor);
        // Lets the next Update advance the effect index for the following explosion.
        isEffectIndexRefresh = true;
    }


    // 攻撃力取得
    // 属性補正と乗算補正
    /// <summary>
    /// 砲台固有値、Attack値を返す
    /// 属性補正、バフ補正、誓いの印補正を考慮
    /// 最終的な対象へのダメージ値は反映されていない
    /// </summary>
    /// <returns>The attack power revision.</returns>
    public override float GetAttackPower()
    {
        // Result is (Attack + inBuffAttack) * inBuffAttackMul, times the element factor when there
        // is a target. Attack 50, buff +10 and ×1.5 give 90, and a factor of 1.2 makes 108.
        float f = Attack;
        // buff補正
        f += inBuffAttack;
        f *= inBuffAttackMul;
        
        // Without TargetScript the element factor is skipped and the buffed base value is
        // returned.
        if(TargetScript) {
            // 属性補正
            float e = GetElementRevision(GetAttackElement(null), TargetScript.GetDefenseElement(), true);
            // 誓いの印補正
            e = CalcSPElementRevision(e, inBuffRevision, inBuffRevisionMul);
            
            f *= e;
        }
        return f;
    }
    /// <summary>
    /// 砲台固有値、RangeAttack値を返す
    /// 属性補正、バフ補正、誓いの印補正を考慮
    /// 最終的な対象へのダメージ値は反映されていない
    /// </summary>
    /// <returns>The range attack power.</returns>
    public override float GetRangeAttackPower(UnitBase opponent)
    {
        // Same formula as GetAttackPower with RangeAttack and the given opponent, so the flat buff
        // also raises blast damage: 25 + 10 = 35, ×1.5 = 52.5.
        float f = RangeAttack;
        // buff補正
        f += inBuffAttack;
        f *= inBuffAttackMul;
        
        if(opponent) {
            // 属性補正
            float e = GetElementRevision(GetAttackElement(null), opponent.GetDefenseElement(), true);
            // 誓いの印補正
            e = CalcSPElementRevision(e, inBuffRevision, inBuffRevisionMul);
            
            f *= e;
        }
        return f;
    }

    // オブジェクト破壊
    public override float AddDamage(UnitBase.DamageData data)
    {
        // キングが倒された後はキング以外にダメージが入ってはいけない
        if (SwipeBattleScript.IsBattleEnded())
        {
            // After the battle has ended, no damage is taken and the current vitality is reported
            // unchanged.
            return GetVitality();
        }
        // A turret not active for the current rampart number, or already dead, takes no damage and
        // returns 0.
        if (IsActiveRampartNo(SwipeBattleScript.CurrentRampartNo) == false || IsDead() == true)
        {
            return 0;
        }

        float f = base.AddDamage(data);
        SwipeBattleScript.AnimLineDamage(this);
        // A result of zero or below from the base call removes the HP bar and crashes the turret.
        if (f <= 0)
        {
            DestroyHPGauge();
            Crash();
        }
        return f;
    }
    
    // 壊れたときの処理 
    private void Crash()
    {
        ParticleSystem effect = null;
        // The crash burst matches the ballistic type.
        if (BallisticType == BALLISTIC_TYPE.STRAIGHT) {
            effect = SwipeBattleScript.StraightCrashEffect;
        } else {
            effect = SwipeBattleScript.ArchCrashEffect;
        }
        effect.Emit(TransformComponent.position, Vector3.zero, effect.startSize, effect.startLifetime, effect.startColor);
        // The parked wreck takes the turret's place and facing.
        CrashedObject.transform.position = TransformComponent.position;
        CrashedObject.transform.rotation = TransformComponent.rotation;
        
        // Notifies the active wave manager, if any, that a destruction happened.
        WaveManager wm = SwipeBattleScript.GetEnableWaveManager();
        if(wm) {
            wm.DestructionEndCheck();
        }
        SwipeBattleScript.forbiddenArea.ChangeForbiddenPosition(SwipeBattleScript.forbiddenArea.myTransform.position, this, true);
        // Other units' targets and kill animations that refer to this turret are updated before it
        // is moved off the field.
        SwipeBattleScript.CheckRemoveAllTarget(this);
        SwipeBattleScript.CheckKillAnimation(this);
        Vector3 position = TransformComponent.position;
        SwipeBattleScript.MoveOutsideUnit(this, 0f);
        // Drops appear at the turret's position, which is read before MoveOutsideUnit moves it
        // off the field.
        SwipeBattleScript.ShowDropItem(DropItemData, position, this);
    }

    public override void 
    CheckRemoveTarget(UnitBase tg) {
        // Only a living turret reacts to the removal of its target.
        if(TargetScript == tg && IsDead() == false) {
            TargetDead();
        }
    }

    protected override void 
    TargetDead() {
        // Cleared first because SearchTarget only searches while TargetScript is null.
        SetNewTarget(null);
        SearchTarget();
    }

    // 攻撃ターゲット探知
    private void SearchTarget()
    {
        // POS and NEAR_POS have no branch here and leave the target null.
        if (TargetScript == null)
        {
            // 最も近い目標にするモード
            if (TargetType == TARGET_TYPE.NEAR)
            {
                float fMinLength = 1000000f;
                UnitBase o = GetNearEnemy(out fMinLength);
                // Sets null when no enemy qualifies.
                SetNewTarget(o);
            }
            else if (TargetType == TARGET_TYPE.MAINUNIT_ONLY)     // 大将ユニットのみを狙うモード
            {
                if (SwipeBattleScript != null)
                {
                    // If there is no king, the target stays null.
                    UnitBase king = SwipeBattleScript.GetKing();
                    if (king != null)
                    {
                        SetNewTarget(king);
                    }
                }
            }
            else if (TargetType == TARGET_TYPE.NEAR_MAINUNIT)     // 大将ユニットに近い場合は大将ユニットを狙うモード
            {
                float fMinLength = 1000000f;
                UnitBase enemy = GetNearEnemy(out fMinLength);
                UnitBase king = SwipeBattleScript.GetKing();
                Vector3 battery = TransformComponent.position;
                if (king)
                {
                    if (enemy)
                    {
                        // The king wins when its CalcDist2D value is no larger than the nearest
                        // enemy's, so ties go to the king. With no other enemy the king is chosen,
                        // and with no king the nearest enemy is.
                        if (SwipeBattleScript.CalcDist2D(battery, king.TransformComponent.position) <= fMinLength)
                        {
                            enemy = king;
                        }
                    } else 
                    {
                        enemy = king;
                    }
                }
                SetNewTarget(enemy);
            }
        }
    }

    /// <summary>
    /// 最も近い一体の敵ユニットを取得する
    /// いなければnullが戻る
    /// </summary>
    /// <returns>The near enemy.</returns>
    /// <param name="mResultMaxLength">Mresult max length.</param>
    private UnitBase GetNearEnemy(out float mResultMaxLength)
    {
        // Candidates are living soldiers of the enemy player that are allowed to be attacked by
        // this turret.
        List<UnitBase> unitlist = SwipeBattleScript.GetUnitList((UnitBase check) => { return check.IsSoldier() && !check.IsDead() && check.PlayerNumber == GetEnemyPlayerNumber() && check.IsCanAttackTargetUnit(this); });
        // Stays 1000000 when nothing is found, and the method then returns null.
        mResultMaxLength = 1000000f;
        if (unitlist.Count > 0)
        {
            int Index = -1;
            for (int i = 0; i < unitlist.Count; i++)
            {
                if (unitlist[i] == null)
                {
                    continue;
                }
                Vector3 Dir = unitlist[i].TransformComponent.position - TransformComponent.position;
                Quaternion lookRot = Quaternion.LookRotation(Dir);
                Vector3 euler = lookRot.eulerAngles;

                // Only units whose world yaw from the turret is within 90° of +z count.
                if (euler.y <= 90 || 270 <= euler.y)
                {
                    
                    float distSqr = SwipeBattleScript.CalcDist2D(TransformComponent.position, unitlist[i].TransformComponent.position);
                    // Only a strictly nearer unit replaces the best, so the earliest of equal
                    // distances is kept; it must also lie outside the dead zone.
                    if (distSqr < mResultMaxLength && AttackInvalidRadiusSqr < distSqr + unitlist[i].UnitRadius)
                    {
                        Index = i;
                        mResultMaxLength = distSqr;
                    }
                }
            }
            if (Index != -1)
            {
                return unitlist[Index];
            }
        }
        return null;
    }
    
    // ターゲットエリアのインデックスを更新（次へ）
    private int NextTargetAreaIndex()
    {
        // A list of length 0 or 1 gives index 0. The random pick may repeat the last one, and the
        // sequential one wraps, e.g. 0→1→2→0 for three entries.
        if (TargetAreaList.Length > 1)
        {
            if (isTargetAreaRandom) {
                TargetAreaIndex = Random.Range(0, TargetAreaList.Length);
            } else {
                TargetAreaIndex++;
                if (TargetAreaList.Length <= TargetAreaIndex)
                {
                    TargetAreaIndex = 0;
                }
            }
        }
        else
        {
            TargetAreaIndex = 0;
        }
        return TargetAreaIndex;
    }

    /// <summary>
    /// 砲台のパラメータを設定する
    /// </summary>
    /// <param name="param">砲台パラメータ</param>
    public void SetBatteryParameter(GameData.BatteryParameter param)
    {
        //攻撃属性
        ElementType = param.ElementType;

        MaxVitality = param.MaxVitality;
        // Vitality is refilled to the new maximum.
        vitality = MaxVitality;
        AttackRadius = param.AttackRadius;
        // Squared radii are recomputed here; the invalid radius is set only in this method.
        AttackRadiusSqr = AttackRadius * AttackRadius;
        AttackInvalidRadius = param.AttackInvalidRadius;
        AttackInvalidRadiusSqr = AttackInvalidRadius * AttackInvalidRadius;
        AttackDuration = param.AttackDuration;
        Attack          = param.Attack;
        ExplosionRadius = param.ExplosionRadius;
        RangeAttack     = param.RangeAttack;
        BulletSpeed = param.BulletSpeed;
        TargetType = param.TargetType;
        TargetAreaList = new Vector3[param.TargetAreaList.Length];
        // The array from param is now shared, so later changes to it are seen by both.
        TargetAreaList = param.TargetAreaList;
        isTargetAreaRandom = param.isTargetAreaRandom;
        isBulletHitCheck = param.isBulletHitCheck;
        isGroundHitCheck = param.isGroundHitCheck;
        BallisticType = param.BallisticType;
        ArchArrivalTime = param.ArchArrivalTime;
        EffectUseType = param.EffectUseType;
        EffectParameter = param.EffectParameter;
    }

    // HPバーの表示位置を調整するため
    public override Vector3 GetHPGaugeOffset(){
        // Raises the HP bar 6 units for ARCH turrets and 5 otherwise.
        if(BallisticType == BALLISTIC_TYPE.ARCH) {
            return new Vector3(0,6.0f,0);
        }
        return new Vector3(0,5.0f,0);
    }
    /// <summary>
    /// 移動速度固定にするかどうか
    /// </summary>
    /// <returns>Yes：移動しない（砲台等用）</returns>
    public override bool IsFixPosition() {
        // Marks turrets as units that never move.
        return true;
    }

    /// <summary>
    /// 特殊攻撃効果を開始する
    /// </summary>
    /// <param name="effectParam">特殊攻撃効果データ補正量</param>
    public override void StartSpecialAttackEffect(GameData.SpecialAttackEffectParameter effectParam)
    {
        // The additive part is added, and the multiplier applies only when non-zero, so 0 means no
        // multiplier. EndSpecialAttackEffect mirrors this, and a ×1.5 here is undone by /1.5
        // there.
        switch(effectParam.Type) {
            case GameData.SPECIAL_ATTACK_TYPE.POWER:
                inBuffAttack += effectParam.AddValue;
                if(effectParam.MulValue != 0) {
                    inBuffAttackMul *= effectParam.MulValue;
                }
                break;
            case GameData.SPECIAL_ATTACK_TYPE.ELEMENT_REVISION:
                inBuffRevision += effectParam.AddValue;
                if(effectParam.MulValue != 0) {
                    inBuffRevisionMul *= effectParam.MulValue;
                }
                break;
        }
    }
    
    /// <summary>
    /// 特殊攻撃の効果を戻す
    /// </summary>
    /// <param name="effectParam">特殊攻撃効果データ補正量</param>
    public override void EndSpecialAttackEffect(SwipeBattle.UseSpecialAttack sp, GameData.SpecialAttackEffectParameter effectParam)
    {
        // Reverses StartSpecialAttackEffect for the same parameter: subtracts the addend and
        // divides by any non-zero multiplier.
        switch(effectParam.Type) {
            case GameData.SPECIAL_ATTACK_TYPE.POWER:
                inBuffAttack -= effectParam.AddValue;
                if(effectParam.MulValue != 0) {
                    inBuffAttackMul /= effectParam.MulValue;
                }
                break;
            case GameData.SPECIAL_ATTACK_TYPE.ELEMENT_REVISION:
                inBuffRevision -= effectParam.AddValue;
                if(effectParam.MulValue != 0) {
                    inBuffRevisionMul /= effectParam.MulValue;
                }
                break;
        }
    }

    /// <summary>
    /// 砲台Effectの初期化
    /// </summary>
    private void
    InitAttackEffect() {
        isConfusionEffect = false;
        // Each configured entry adds one AttackEffect, with Value1 scaled by 100 and truncated to
        // int, so 0.35 becomes 35.
        foreach(GameData.BatteryEffectParameter param in EffectParameter) {

            switch(param.EffectType) {
                case BATTERY_EFFECT_TYPE.CONFUSION: 
                    EffectDataList.Add(new AttackEffectConfusion((int)(param.Value1 * 100),param.EffectTime,param.Value2));
                    isConfusionEffect = true;
                    break;
                case BATTERY_EFFECT_TYPE.STUN: 
                    EffectDataList.Add(new AttackEffectStun((int)(param.Value1 * 100),param.EffectTime));
                    break;
            }
        }
        // For ROTATION this advances from 0, so with three effects the first explosion uses index
        // 1, then 2, then 0; with one effect it wraps to 0.
        UpdateAttackEffectIndex();
        isEffectIndexRefresh = false;
    }
    
    /// <summary>
    /// 現在設定中の攻撃効果リストを返す
    /// </summary>
    /// <returns>攻撃効果データ</returns>
    public override List<AttackEffect> GetAttackEffectDataList()
    {
        // ALL returns the live list itself, while ROTATION and RANDOM return a new one-element
        // list on each call.
        if(EffectUseType == BATTERY_EFFECT_USE_TYPE.ALL) {
            return EffectDataList;
        } else if(EffectUseType == BATTERY_EFFECT_USE_TYPE.ROTATION) {
            return new List<AttackEffect>{ EffectDataList[EffectIndex] };
        } else if(EffectUseType == BATTERY_EFFECT_USE_TYPE.RANDOM) {
            return new List<AttackEffect>{ EffectDataList[EffectIndex] };
        } else {
            return null;
        }
    }

    /// <summary>
    /// 攻撃効果表示用インデックスを更新する
    /// </summary>
    private void 
    UpdateAttackEffectIndex() {
        // ROTATION cycles through the list in order, RANDOM draws any index and may repeat, and
        // ALL leaves the index alone.
        if(EffectUseType == BATTERY_EFFECT_USE_TYPE.ROTATION) {
            EffectIndex ++;
            if(EffectIndex >= EffectDataList.Count) {
                EffectIndex = 0;
            }
        } else if(EffectUseType == BATTERY_EFFECT_USE_TYPE.RANDOM) {
            EffectIndex = Random.Range(0, EffectDataList.Count);
        }
    }
}
