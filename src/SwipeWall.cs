/*
 * Models a destructible wall unit on a rampart. Incoming damage is scaled down by the
 * WallEffectParams that match the attacker's unit type or the attack's element. When vitality
 * reaches zero, Crash emits a crash effect, moves a pre-built crash object onto the wall, and then
 * calls the battle script to update the forbidden area, clear targets on the wall, move it outside
 * and show its drops. InitResource must run before any Crash, because it picks the rock or MATO
 * visuals and instantiates the crash object. The same parameters also answer whether a unit is
 * reduced and which combo reduction applies.
 */
using UnityEngine;

public partial class SwipeWall : SwipeCharBase
{
    /// <summary>
    /// Visual set chosen by InitResource for the model and crash effects.
    /// </summary>
    public enum RESOURCE_TYPE
    {
        ROCK = 0,
        MATO = 1,
    }

    public enum WALL_EFFECT_TYPE
    {
        UNIT_REDUCTION = 0,
        ELEMENT_REDUCTION = 1,
    }

    public enum WALL_TYPE
    {
        ANTI_UNIT = 0,
        ANTI_ELEMENT = 1,
    }

    public const string PrefabPath = "GamePrefab/E_Wall01_Obj";

    public GameObject RockModelPrefab;
    public GameObject MatoModelPrefab;
    public GameObject RockCrashPrefab;
    public GameObject MatoCrashPrefab;

    [Tooltip("防壁タイプ")]
    [SerializeField]
    public WALL_TYPE WallType;

    [Tooltip("障害物すり抜け攻撃を禁止するか")]
    [SerializeField]
    public bool IsPassAttackForbidden;

    [SerializeField]
    [Tooltip("防壁効果指定用パラメータ")]
    public GameData.WallEffectParameter[] WallEffectParams;

    private GameObject _crashObject;
    private RESOURCE_TYPE _resourceType;

    protected override void ChildAwake()
    {
        base.ChildAwake();
        // Marks this unit as a wall so other code can tell it apart by UnitType.
        UnitType = Share.UNIT_TYPE.WALL;
    }

    protected override void StartAfter()
    {
        CharStart();
        SetHPGauge();
    }

    private void Update()
    {
        CharUpdate();
        UpdateHPGauge();
    }

    public override float AddDamage(UnitBase.DamageData data)
    {
        // After the battle ends, the current vitality is returned with no damage; an inactive
        // rampart or a dead wall returns 0.
        if (SwipeBattleScript.IsBattleEnded()) return GetVitality();
        if (!IsActiveRampartNo(SwipeBattleScript.CurrentRampartNo) || IsDead()) return 0f;

        // Damage is scaled before the base class applies it; vitality at 0 or below removes the
        // gauge and crashes the wall.
        float vitality = base.AddDamage(CalcDamageEffect(data));
        if (vitality <= 0f)
        {
            DestroyHPGauge();
            Crash();
        }
        return vitality;
    }

    private UnitBase.DamageData CalcDamageEffect(UnitBase.DamageData data)
    {
        // Reductions from every matching param add up and are then clamped to 0..1. For example,
        // 0.3 + 0.5 multiplies damage by 0.2, a sum of 1.2 blocks all damage, and a negative sum
        // never raises it.
        float reduction = 0f;
        foreach (GameData.WallEffectParameter param in WallEffectParams)
        {
            switch (param.EffectType)
            {
                case WALL_EFFECT_TYPE.UNIT_REDUCTION:
                    // TargetNo is one-based against the enum's int value: TargetNo 3 matches value
                    // 2. Unit reduction needs a non-null attacker.
                    if (data.EAttacker != null && (int)data.EAttacker.UnitType == param.TargetNo - 1)
                    {
                        reduction += param.Value1;
                    }
                    break;
                case WALL_EFFECT_TYPE.ELEMENT_REDUCTION:
                    // Element reduction matches the element of this attack, not the attacker's own
                    // element.
                    if ((int)data.EAttackElement == param.TargetNo - 1)
                    {
                        reduction += param.Value1;
                    }
                    break;
            }
        }
        data.EDamage *= Mathf.Clamp(1f - reduction, 0f, 1f);
        return data;
    }

    public bool IsReductionUnit(UnitBase unit)
    {
        // Matches the unit's own element instead of an attack element and returns on the first
        // match; the unit must be non-null.
        foreach (GameData.WallEffectParameter param in WallEffectParams)
        {
            switch (param.EffectType)
            {
                case WALL_EFFECT_TYPE.UNIT_REDUCTION:
                    if ((int)unit.UnitType == param.TargetNo - 1) return true;
                    break;
                case WALL_EFFECT_TYPE.ELEMENT_REDUCTION:
                    if ((int)unit.ElementType == param.TargetNo - 1) return true;
                    break;
            }
        }
        return false;
    }

    public override float GetComboReduction(UnitBase unit)
    {
        // Returns Value2 of the first matching param in array order, so later matches are ignored.
        if (unit == null) return 0f;

        foreach (GameData.WallEffectParameter param in WallEffectParams)
        {
            switch (param.EffectType)
            {
                case WALL_EFFECT_TYPE.UNIT_REDUCTION:
                    if ((int)unit.UnitType == param.TargetNo - 1) return param.Value2;
                    break;
                case WALL_EFFECT_TYPE.ELEMENT_REDUCTION:
                    if ((int)unit.ElementType == param.TargetNo - 1) return param.Value2;
                    break;
            }
        }
        return 0f;
    }

    private void Crash()
    {
        ParticleSystem effect = SwipeBattleScript.Rock02CrashEffect;
        // The MATO effect is used only when InitResource chose MATO; any other case uses the rock
        // effect.
        if (_resourceType == RESOURCE_TYPE.MATO) effect = SwipeBattleScript.MatoCrashEffect;

        effect.Emit(TransformComponent.position, Vector3.zero, effect.startSize, effect.startLifetime, effect.startColor);

        // The crash object was parked by InitResource; here it takes the wall's position and
        // rotation.
        _crashObject.transform.position = TransformComponent.position;
        _crashObject.transform.rotation = TransformComponent.rotation;

        SwipeBattleScript.forbiddenArea.ChangeForbiddenPosition(SwipeBattleScript.forbiddenArea.myTransform.position, this, true);
        SwipeBattleScript.CheckRemoveAllTarget(this);
        SwipeBattleScript.MoveOutsideUnit(this, 0f);
        SwipeBattleScript.ShowDropItem(DropItemData, TransformComponent.position, this);
    }

    public override Vector3 GetHPGaugeOffset()
    {
        return new Vector3(0f, 3.5f, 0f);
    }

    public override bool IsFixPosition()
    {
        return true;
    }

    public override bool IsPassAttackUnit()
    {
        // Pass attacks are allowed unless the serialized flag forbids them.
        if (IsPassAttackForbidden) return false;
        return true;
    }

    public override void StartObstacleInvalid()
    {
        // Removes the wall through the same crash path as destruction, without applying damage.
        SwipeBattleScript.CheckRemoveAllTarget(this);
        DestroyHPGauge();
        Crash();
    }

    public void InitResource()
    {
        _resourceType = RESOURCE_TYPE.ROCK;
        // MATO is chosen only when exactly one param exists, it is a unit reduction, and TargetNo
        // is 2; any other setup, including no params, keeps ROCK.
        if (WallEffectParams.Length == 1
            && WallEffectParams[0].EffectType == WALL_EFFECT_TYPE.UNIT_REDUCTION
            && WallEffectParams[0].TargetNo - 1 == 1)
        {
            _resourceType = RESOURCE_TYPE.MATO;
        }

        if (_resourceType == RESOURCE_TYPE.MATO)
        {
            _crashObject = Instantiate(MatoCrashPrefab) as GameObject;
        }
        else
        {
            _crashObject = Instantiate(RockCrashPrefab) as GameObject;
        }
        // Parked at y = 10000 until Crash moves it onto the wall.
        _crashObject.transform.position = new Vector3(0f, 10000f, 0f);
    }

    public GameObject GetModelPref()
    {
        // Before InitResource runs, the field's default value ROCK applies.
        if (_resourceType == RESOURCE_TYPE.MATO) return MatoModelPrefab;
        return RockModelPrefab;
    }
}
