/*
 * A fixed, breakable obstacle with its own HP gauge. AddDamage lets hits through only for the
 * active rampart group, and when vitality reaches zero Crash plays the break effects, frees its
 * place in the forbidden area, drops it from every target list, pushes units out and shows its
 * drop items. StartObstacleInvalid runs the same crash without any damage.
 */
using UnityEngine;

public partial class SwipeObstacle : SwipeCharBase
{
    public const string PrefabPath = "GamePrefab/E_Fence01_Obj";

    public GameObject ObstacleModel;
    public GameObject ObstacleCrashModel;
    private GameObject mObstacleCrashObject = null;

    protected override void ChildAwake()
    {
        base.ChildAwake();

        // 崩壊パーティクルの初期化
        mObstacleCrashObject = Instantiate(ObstacleCrashModel) as GameObject;
        // The crash model is created up front and parked far above the field until Crash moves it
        // onto the obstacle.
        mObstacleCrashObject.transform.position = new Vector3(0f,10000f,0f);

        UnitType = Share.UNIT_TYPE.OBSTACLE;
    }

    protected override void StartAfter()
    {
        CharStart();
        SetHPGauge();
    }
    
    void Update()
    {
        CharUpdate();
        UpdateHPGauge();
    }

    public override float AddDamage(UnitBase.DamageData atk)
    {
        // After the battle ends hits are ignored and the current vitality is returned; outside the
        // active rampart group, or once dead, 0 is returned without damage.
        if (BattleParameter.IsBattleEnded())
        {
            return GetVitality();
        }

        if (!(IsActiveRampartNo(BattleParameter.mRampartNo)) || IsDead())
        {
            return 0f;
        }

        float restVit = base.AddDamage(atk);
        if (restVit <= 0f)
        {
            DestroyHPGauge();
            Crash();
        }
        return restVit;
    }

    private void Crash()
    {
        // パーティクル
        ParticleSystem ps = BattleParameter.ObstacleCrashEffect;
        ps.Emit(Position, Vector3.zero, ps.startSize, ps.startLifetime, ps.startColor);
        mObstacleCrashObject.transform.position = Position;
        mObstacleCrashObject.transform.rotation = transform.rotation;

        // 配置
        SwipeBattleScript.forbiddenArea.ChangeForbiddenPosition(SwipeBattleScript.forbiddenArea.myTransform.position, this, true);
        // ターゲットから外す
        BattleParameter.CheckRemoveAllTarget(this);

        // 押し出し
        BattleParameter.MoveOutsideUnit(this, 0f);

        SwipeBattleScript.ShowDropItem(DropItemData, Position, this);
    }

    public override Vector3 GetHPGaugeOffset()
    {
        return new Vector3(0f, 3.5f, 0f);
    }

    /// <summary>
    /// OverrideableIsFixPositionの実装
    /// </summary>
    /// <returns>trueならユニット配置値を移動させない</returns>
    public override bool IsFixPosition()
    {
        return true;
    }

    /// <summary>
    /// 障害物ではなくなる
    /// </summary>
    public override void StartObstacleInvalid()
    {
        BattleParameter.CheckRemoveAllTarget(this);
        DestroyHPGauge();
        Crash();
    }
}
