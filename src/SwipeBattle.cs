using UnityEngine;
using System;
using System.Collections.Generic;

using TroopsData = Share.TroopsData;
using GuardianParameterInformation = Share.GuardianParameterInformation;
using DropItemData = Share.DropItemData;

/// <summary>
///
/// Swipe Battle Scene 
/// 
/// </summary>
public partial class SwipeBattle : MonoBehaviour
{
    // 地面との最小距離
    private const string GROUND_COLLISION = "GroundCollision";

    /// <summary>
    /// Side indices: 0 is the ally and 1 is the enemy. Paired A/D collections are assumed to follow
    /// this order.
    /// </summary>
    public const int SIDE_ALLY = 0;
    public const int SIDE_ENEMY = 1;

    public const float FIELD_LENGTH = 70f;

    // 衝突判定のズレを防ぐための倍率
    public const float COLLIDER_CORRECTION = 100f;
    // 攻城兵器用撤退範囲
    private const float UNIT_BREAK_RANGE = 3.0f;
    /// <summary>
    /// Used together with UNIT_BREAK_RANGE for the siege weapon retreat.
    /// </summary>
    private const float UNIT_BREAK_RATE = 1f;
    // 防衛水増し人数
    private const float DEF_UNIT_INCREASE = 10;
    // 駐屯地防衛水増し人数
    private const float DEF_UNIT_INCREASE_MAX_COIN_OUTPOST = 30;
    private const int DEFAULT_LEVEL = 1;
    private const float SHAKE_TIME = 0.2f;
    private const float SHAKE_POWER = 10f;
    private const float CHARGE_WAIT_TIME = 3f;
    private const float CHARGE_INTERVAL = 0.2f;
    // 特殊ゲージオブジェクト数
    private const int SP_MAX_OBJECT_NUM = 5;
    // 城砦召喚クラスターの限界数
    public const int RAMPART_MAX_CLUSTER = 5;
    // 召喚クラスター最大数
    public const int MAX_CLUSTER = 5;
    private const int DEFENSE_MAX_NUM = 6; // 防衛隊最大数
    private const int MAX_STAGE_VANGUARD = 5;
    private const int MAX_WAVE = 5;
    private const string HIERARCHY_NAME = "BossChargeInfo";
    // 現在所属する艦隊数
    private int NOT_FLEET_SET_COUNT;
    private int CONTAIN_NOT_FORMED_FLEET;
    // 現在、何組か隊が登録されているか？
    private int CURRENT_TROOPS_INDEX;
    private int m_troopsCount;

    /// <summary>
    /// 部隊名（味方、敵）
    /// </summary>
    public TroopsData PvPLeaderTroops;

    /// <summary>
    /// Six two-letter color codes. Lookups by group index must stay in the range 0 to 5.
    /// </summary>
    private static string[] groupNmToStrByColor = { "Mu", "Re", "Gr", "Bl", "Ye", "Pu"};

    public bool IsCommonDataEnabled { get { return CommonData.IsLoaded; } } 

    // バトルタイプ
    public BATTLE_TYPE BattleType;

    // 简易属性：侵攻
    public bool isInvasion;

    // 简易属性：大决战
    public bool isBigBossMode;

    // カウントのタイマー 
    private float m_count_timer = 0.0f;

    private UnityEngine.BoxCollider m_DragonButtonCollider;

    /// <summary>
    /// Resolved through the singleton each time it is read, so this gives null before the battle
    /// GUI is set up.
    /// </summary>
    public GUI_BattleB_Properties m_battle_properties { get { return SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance; } }

    public UnityEngine.BoxCollider DragonButtonCollider
    {
        get
        {
            // The collider is looked up once and cached. If the button object has no BoxCollider,
            // the `as` cast gives null, so the lookup is retried on every access.
            if (null == m_DragonButtonCollider) m_DragonButtonCollider = m_battle_properties.directRef.ࢲ.collider as BoxCollider;
            return m_DragonButtonCollider;
        }
    }

    /// <summary>
    /// Swipe car(plus dragon) move controll
    /// </summary>
    public SwipeCamera CameraScript;

    public GameObject DebugKnightPref;
    public GameObject DebugArcherPref;
    public GameObject DebugCavalryPref;
    public GameObject DebugTankPref;
    public GameObject DebugHeavyTankPref;
    public GameObject DebugBomberPref;
    public GameObject DebugWizardPref;
    public GameObject DebugGunnerPref;

    /// <summary>
    /// This value decide the limit of battle game time
    /// </summary>
    public double TimeLimit = 180;
    /// <summary>
    /// Raw elapsed game time; read it through m_gameTime to get the rounded value.
    /// </summary>
    private double m_GameTime;
    private double m_gameTime
    {
        get
        {
            // Readers always get the elapsed time rounded to two decimals, with halves rounded
            // away from zero. For example, a stored 12.345 reads as 12.35 and -0.005 reads as
            // -0.01. The unrounded value stays in m_GameTime, so no precision is lost across
            // updates.
            return Math.Round(m_GameTime, 2, System.MidpointRounding.AwayFromZero);
        }
        set
        {
            // Stores the value unrounded; rounding only happens on read.
            m_GameTime = value;
        }
    }

    /// <summary>
    /// 経過時間の表示変動間隔
    /// </summary>
    private int m_timeViewFrequency;

    private float m_battleTimer;

    #region Battle Effect Objects/// <summary>
    /// Battle Effect Object
    /// </summary>
    public ParticleSystem TouchEffect;

    public ParticleSystem[] HitEffect;
    public ParticleSystem RopeBreakEffect;
    public GameObject RopeShotEffect;
    public GameObject SwipeEffect;
    public GameObject impossibleSpawnSwipeEffect;
    public ParticleSystem SPStateUpEffect;
    public GameObject SPStateUpBossEffect;
    public ParticleSystem SPStateDownEffect;
    public GameObject SPStateDownBossEffect;
    public ParticleSystem HealEffect;
    public GameObject HealBossEffect;
    public ParticleSystem SPStunEffect;
    public ParticleSystem SPPoisonEffect;
    public ParticleSystem SPPoisonBossEffect;
    public ParticleSystem SleepEffect;
    public ParticleSystem SleepBossEffect;
    public ParticleSystem ConfusionEffect;
    public ParticleSystem ShieldEffect;
    public GameObject WindEffect;
    public ParticleSystem UnitCharge01_01Effect;
    public ParticleSystem UnitCharge01_02Effect;
    public GameObject SwipeCharge01_01Effect;
    public GameObject SwipeCharge01_02Effect;
    public ParticleSystem TankFireEffect;
    public ParticleSystem Explosion01Effect;
    public ParticleSystem Explosion02Effect;
    public ParticleSystem Explosion03Effect;
    public ParticleSystem MagicHit01EffectSize1;
    public ParticleSystem MagicHit01EffectSize2;
    public ParticleSystem MagicHit01EffectSize3;
    public ParticleSystem FlashHit01EffectSize1;
    public ParticleSystem FlashHit01EffectSize2;
    public ParticleSystem FlashHit01EffectSize3;
    public ParticleSystem ThunderHit01Effect;
    public ParticleSystem SmokeRun01Effect;
    public ParticleSystem SmokeRun02Effect;
    public GameObject RangeBreak02Effect;
    public ParticleSystem PoisonEffect;

    // アークスのビームエフェクト
    public ParticleSystem ArrowEffect;
    // アークスの狙撃（貫通）エフェクト
    public ParticleSystem Arrow02Effect;
    // ボンバーの爆弾エフェクト
    public ParticleSystem BombEffect;
    // ガンナーの銃弾エフェクト
    public ParticleSystem BulletEffect;
    // ガンナーの貫通弾エフェクト
    public ParticleSystem ArchBulletEffect;
    // ガンナーの錯乱弾エフェクト
    public ParticleSystem ConfusionBulletEffect;
    // ウィザードの玉発射エフェクト
    public ParticleSystem GunEffect;
    // ウィザードの魔法陣
    public ParticleSystem Gun02Effect;
    // アサシンの投擲エフェクト
    public ParticleSystem RockEffect;
    // アサシンの投擲ヒット
    public ParticleSystem RockCrashEffect;
    //次元攻撃
    public ParticleSystem AmbushEffect;
    // 魔竜の玉発射エフェクト
    public ParticleSystem MagicEffect;
    // 魔竜の斬撃ヒット
    public ParticleSystem StraightCrashEffect;
    // 王の弓矢ヒットエフェクト
    public ParticleSystem ArchCrashEffect;
    public ParticleSystem ObstacleCrashEffect;
    public ParticleSystem Rock02CrashEffect;
    public ParticleSystem MatoCrashEffect;
    // 王の槍エフェクト
    public ParticleSystem SpearEffect;
    public ParticleSystem Spear02Effect;

    /// <summary>
    /// 騎士の道防御エフェクト
    /// </summary>
    public GameObject DefRange01Effect;
    /// <summary>
    /// 騎士の道防御エフェクト
    /// </summary>
    public GameObject DefRange02Effect;

    /// <summary>
    /// バトル終了演出演出
    /// </summary>
    public GameObject BattleWinSeq;

    /// <summary>
    /// バトル終了演出演出
    /// </summary>
    public GameObject BattleWinBossSeq;

    /// <summary>
    /// 囮デコイルアエフェクト
    /// </summary>
    public ParticleSystem Decoy01_BlEffect;

    /// <summary>
    /// 囮デコイルアエフェクト
    /// </summary>
    public ParticleSystem Decoy01_ReEffect;

    /// <summary>
    /// 囮デコイルアエフェクト
    /// </summary>
    public ParticleSystem Decoy01_Broken01Effect;

    /// <summary>
    /// 囮デコイルアエフェクト
    /// </summary>
    public ParticleSystem DecoyCrashEffect;

    /// <summary>
    /// 味方撤退クリスタル
    /// </summary>
    public ParticleSystem DecoyCrystalCrashEffect;
    #endregion

    /// <summary>
    /// 隕石チェックフラグ
    /// </summary>
    private bool m_MeteoChecked;
    /// <summary>
    /// 前回の隕石効果確認時間
    /// </summary>
    private float previousMeteoCheckedTime;
    /// <summary>
    /// 隕石効果確認間隔
    /// </summary>
    private float meteoCheckIntervalTime;
    /// <summary>
    /// 前回の特殊兵種確認時間
    /// </summary>
    private float previousSpecialArmyTime;
    /// <summary>
    /// 特殊兵種確認間隔
    /// </summary>
    private float specialArmyIntervalTime;
    /// <summary>
    /// 特殊命令用コマンドステータス確認時間
    /// </summary>
    private float specialCommandStatusWaitTime;
    /// <summary>
    /// 特殊命令用コマンドステータス終了確認間隔
    /// </summary>
    private float specialCommandStatusIntervalTime;
    /// <summary>
    /// 前回の城砦チェック時間
    /// </summary>
    private float m_previousspawmnerTime;
    /// <summary>
    /// 城砦召喚間隔
    /// </summary>
    private float m_spawnerIntervalTime;
    /// <summary>
    /// 味方ゲート消失チェック待機時間
    /// </summary>
    private float checkGateSwipeWaitTime;
    /// <summary>
    /// ゲートスワイプ可否チェック待機時間
    /// </summary>
    private float checkGateBreakWaitTime;
    /// <summary>
    /// ゲートスワイプ可否チェック待機時間
    /// </summary>
    private float cannonGateBreakWaitTime;
    /// <summary>
    /// 騎士の道チェック時間
    /// </summary>
    private float previousKnightsWallTime;
    /// <summary>
    /// 盾展開チェック時間
    /// </summary>
    private float previousDefRangeTime;
    /// <summary>
    /// ゲートスワイプ可否チェック時間
    /// </summary>
    private float previousGetSwipeCheckTime;
    /// <summary>
    /// 囮撤退済みフラグ
    /// </summary>
    private bool decoyBreaked;

    /// <summary>
    /// 前回の出撃ゲージ回復時間
    /// </summary>
    private double previousRegenTime = 0.0f;
    private double m_battleStartTime;
    private double m_pauseStartTime;
    private double m_pausedTotalTime;

    private float SortieGaugeHP;
    /// <summary>
    /// The variant for gauge of SortieGauge
    /// </summary>
    private float SortieGaugeValue;
    /// <summary>
    /// The variant for gauge of Population
    /// </summary>
    private float PopulationGaugeValue;

    private int m_comboCount;
    private bool m_isComboActive;

    /// <summary>
    /// ターゲット生成位置
    /// </summary>
    private Vector3 StdSwipePos;

    /// <summary>
    /// ゲームステート
    /// </summary>
    private GameStat m_GameStat;
    private GameStat m_prevGameStat;
    private bool m_isPaused;
    private float m_pauseTimer;
    private int m_frameCount;
    private bool m_isGameSet;
    private bool m_isResultShown;

    public bool bPartsTouching;
    public bool bPartsTouchTrg;

    private int m_touchCount;
    private float m_touchTime;
    private SwipeKing m_King;
    private SwipeCharBase m_MainChar;
    private List<SwipeBossBase> m_BossList;
    private SwipeBossBase m_CurrentBoss;
    private WaveManager[] m_WaveManagers;
    private WaveManager m_CurrentWaveManager;
    private bool m_isWaveChanging;

    /// <summary>
    /// City City GUI Control Wrapper Class, Define only the buttons to be turned on here in order, and then ON !
    /// </summary>
    public ButtonParameter[] ButtonParameters;

    /// <summary>
    /// 敵分隊情報
    /// </summary>
    public PvPDefenseParameter[] PvPEnemyParameters;
    public PvPDefenseParameter[] TutorialEnemyParameters;
    public string PvPEnemyUserName;
    public int PvPEnemyRank;
    public int PvPEnemyRanking;
    public int PvpRanking;

    private float[] m_SkillCoolTimes;
    private float[] m_SkillCoolTimeMax;
    private ShowSkillStatusIcon[] m_ShowSkillStatusIcons;
    private int m_skillIndex;
    private int m_skillCount;
    private bool m_isSkillReady;
    private int m_skillTargetIndex;
    private int m_skillTargetCount;
    private bool m_isSkillExecuting;
    private List<HitEffectList> m_HitEffectLists;

    /// <summary>
    /// /// BrackKinngObject
    /// </summary>
    private GameObject m_BrackKingObject;

    private bool m_isCharging;
    private GameData.CHARGE_COLOR_TYPE m_ChargeColorType;
    private int m_chargeLevel;
    private int m_chargeIndex;
    private GUI_BattleB_ChargePopup m_ChargePopup;
    private float m_chargeValue;
    private GameData.ChargeSkillParameter m_ChargeSkillParameter;

    public bool isSpawnBattleStart;

    private bool m_isSpawnWaiting;
    private bool m_isSpawnFinished;
    private bool m_isBossAppear;
    private bool m_isBossDefeated;

    /// <summary>
    /// バトル画面ローディング完了(SetupBattle) のフラグ
    /// </summary>
    public bool isBattleSetup;

    /// <summary>
    /// The variant for NewCameraAngleMode
    /// </summary>
    public bool NewCameraAngleMode = false;

    public bool isStraightAI = false;

    /// <summary>
    /// The variant for isNewCameraControllDisable
    /// </summary>
    public bool isNewCameraControlDisable = false;

    /// <summary>
    /// The variant for isEnableWipeEffect
    /// </summary>
    private bool isEnableSwipeEffect = false;

    public Vector3 NewCameraPos;
    public Vector3 NewCameraRot;
    public float NewCameraFOV;

    /// <summary>
    /// The variant for isAutoCameraMode
    /// </summary>
    public bool isAutoCamera = false;

    private float m_autoCameraTimer;
    private AUTO_CAMERA_PHASE m_autoCameraPhase;
    private Vector3 m_autoCameraTarget;
    private float m_autoCameraSpeed;
    private float m_autoCameraDistance;
    private Vector3 m_touchStartPos;
    private RaycastHit m_touchHit;
    private bool m_isTouchHit;
    private float m_dragDistance;
    private Vector3 m_dragStartPos;
    private Vector3 m_dragEndPos;
    private GameObject m_touchObject;
    private GameObject m_dragObject;
    private Vector3 m_cameraStartPos;
    private Vector3 m_cameraTargetPos;
    private Quaternion m_cameraStartRot;
    private float m_cameraMoveTime;
    private float m_cameraMoveTimeMax;
    private float m_cameraFovStart;
    private float m_cameraFovEnd;
    private float m_cameraZoomTime;
    private float m_cameraZoomTimeMax;
    private float m_cameraShakeTime;
    private float m_cameraShakePower;
    private Transform m_CameraRoot;
    private Transform m_CameraPivot;
    private Camera m_MainCamera;
    private Transform m_UICameraRoot;
    private Camera m_UICamera;
    private Camera m_EffectCamera;
    private int m_cameraMode;
    private bool m_isCameraLocked;
    private int m_rampartIndex;
    private SwipeRampart m_SelectedRampart;
    private Vector3 m_rampartPos;
    private float m_rampartTimer;
    private float m_rampartInterval;
    private bool m_isRampartSelected;
    private bool m_isRampartMoving;
    private int m_shakeCount;
    private SwipeBossBase.CameraShakeParamData m_CameraShakeParam;
    private float m_shakeTimer;
    private GameObject m_ResultObject;
    private GameObject m_ResultEffectObject;
    private bool m_isResultEffect;

    public int DebugResultTextID1;
    public int DebugResultTextID2;

    //プレゼント
    public GuardianParameterInformation guardianInfo;
    int itemId;

    private float m_stageTimer;
    private bool m_isStageLoaded;
    private Share.StageInformation m_StageInformation;

    [SerializeField]
    [Tooltip("ダメージ無効時に必ずMissを表示するか")]
    [Header("飛空兵 テスト用")]
    public bool isForceViewMissPop;
    [Tooltip("範囲攻撃にするか")]
    [SerializeField]
    public bool isFlyingRangeAttack;
    [Tooltip("トラップ系の爆発を受けるか")]
    [SerializeField]
    public bool isFlyingBombedTrap;
    [Tooltip("砲台からのダメージを無効化するか")]
    [SerializeField]
    public bool isFlyingBatteryDamageInvalid;

    private int m_resultScore;
    private int m_resultRank;

    /// <summary>
    /// 戦闘終了情報
    /// </summary>
    private BattleEndParam m_BattleEndParam;

    private PvPEndParam m_EndTimeWork;

    /// <summary>
    /// バトル終了情報
    /// </summary>
    private BattleEndResult m_BattleEndResult;

    /// <summary>
    /// PvP終了情報
    /// </summary>
    private PvpEndResult m_PvpEndResult;

    private int m_getCoin;
    private int m_getExp;

    /// <summary>
    /// レイドバトルのエンドコード
    /// </summary>
    private Share.SERVER_RAID_CODE m_eRaidBattleResultcode;

    /// <summary>
    /// ブロックステートワーク
    /// </summary>
    private GameStat BlockStatWork;

    /// <summary>
    /// チュートリアルに必要情報
    /// </summary>
    GUI_Tutorial_Properties m_TutorialProperties;

    private bool m_isTutorialMode;

    Share.VersusDefenseTeamData m_versusDefenseTeamData ;
    bool IsRaidBattle;

    private GameObject m_RaidBossObject;
    private GameObject m_RaidGaugeObject;
    private bool m_isRaidStarted;
    private bool m_isRaidFinished;
    private bool m_isRaidTimeOver;
    private bool m_isRaidEscape;
    private bool m_isRaidRetry;
    private int m_teamIndex;
    private bool m_isAutoMode;
    private int m_selectedSlotIndex;
    private bool m_isSlotSelected;
    private int m_selectedUnitIndex;
    private bool m_isUnitSelected;
    private float m_slotCoolTime;
    private GUI_BattleB_UnitSlot[] m_UnitSlots;
    private Forbidden m_ForbiddenArea;
    private TelretiaStayProc m_StayProc;
    private GameData m_GameData;
    private BossData m_BossData;
    private int m_bossIndex;
    private int m_waveCount;
    private bool m_isBossBattle;
    private BattleTutorial m_Tutorial;

    /// <summary>
    /// チュートリアル実施フラグ true :した / false : まだ
    /// </summary>
    private bool m_isTutorialExecute;

    /// <summary>
    /// / ComboTime [ sec ]
    /// </summary>
    public float ComboTime = 3f;

    /// <summary>
    /// SwipeBattle KnockbackTime [ sec ]
    /// </summary>
    public float KnockbackTime = 0.2f;

    /// <summary>
    /// The variant for max number of TicTok
    /// </summary>
    public float MaxPopulation = 1000000f;

    /// <summary>
    /// TimeToDistance
    /// </summary>
    public float MaxSortie = 10000f;

    /// <summary>
    /// 出撃ゲージ回復量
    /// </summary>
    public float SortieRepair = 5000f;

    /// <summary>
    /// 出撃最大可能距離、これを下回る距離では対象を選択できない
    /// </summary>
    public float SortieDistance = 5;

    /// <summary>
    /// There are six passive flags, matching the six entries in each SP skill effect time array
    /// below.
    /// </summary>
    private bool[] m_PassiveUseFlag = new bool [6] ;

    private List<KingRepairData> KingRepairDataA = new List<KingRepairData>() ;
    private List<KingRepairData> KingRepairDataD = new List<KingRepairData>() ;

    private SPSkillEffectTimeData[] m_SPSkillEffectTimesA = new SPSkillEffectTimeData[6];
    private SPSkillEffectTimeData[] m_SPSkillEffectTimesD = new SPSkillEffectTimeData[6];

    private float m_hpRate = 100f;

    /// <summary>
    /// Battle Asset Checking Do not change at runtime
    /// </summary>
    public bool isUsePreInstancedObject = true;

    /// <summary>
    /// Long This can be determined as a "long press" by wearing this second
    /// </summary>
    public float LongTouchTime = 0.2f;

    /// <summary>
    /// If the finger moves the touch manages to leave the long press range, you can call the drag start timing marker with this value set.
    /// Set in Inspector.
    /// </summary>
    public int DragThresholdPixel = 10;

    /// <summary>
    /// The variable for DamagePos
    /// </summary>
    private Vector3 m_V3DamagePos = Vector3.zero;

    /// <summary>
    /// The variable for BreakPos
    /// </summary>
    private Vector3 m_V3BreakPos = Vector3.zero;

    /// <summary>
    /// Judge timing for the next search target
    /// </summary>
    public float NextTargetSearchIntervalTime = 1f;

    /// <summary>
    /// 拠点の攻撃個所
    /// </summary>
    private List<UseSpecialAttack> UseSpecialAttackList = new List<UseSpecialAttack>();

    private List<PlayerGeneralData> PlayerGeneralDataList = new List<PlayerGeneralData>();

    /// <summary>
    /// 編成枠のターゲットの禁止設定リスト
    /// </summary>
    private List<CantSelectTroopsData> CantSelectTarget = new List<CantSelectTroopsData>();

    /// <summary>
    /// Pre-generated Instanced Object List
    /// </summary>
    private List<PreInstancedObjectList> PreInstancedObjects = new List<PreInstancedObjectList>();

    private float m_timeScaleRate = 1f;

    private List<PassiveSkillEffect> m_PassiveSkillEffects = new List<PassiveSkillEffect>();
    /// <summary>
    /// The array holds three lists, and none of them are created in the code shown here.
    /// </summary>
    private List<DefenseSkillEffect>[] m_DefenseSkillEffects = new List<DefenseSkillEffect>[3];

    /// <summary>
    /// The variant for maximum number of DamagePos
    /// </summary>
    public int DamagePosShowMax = 10;

    public int DragonDamagePosShowMax = 20;

    /// <summary>
    /// time required for in standby camera is working before camera AutoTouch semi-automatic mode 
    /// </summary>
    public float AutoCameraStandbyTime = 1.0f;

    /// <summary>
    /// Maximum speed of camera movement during automated
    /// </summary>
    public float AutoCameraMoveSpeed = 15f;

    /// <summary>
    /// Amount of increase per second to acceleration Camera movement speed during automated, camera at the time of automatic mode that is up to the maximum speed
    /// </summary>
    public float AutoCameraAddMoveSpeed = 0.2f;

    /// <summary>
    /// Auto offset amount of the camera work during the camera where the X axis
    /// </summary>
    public float AutoCameraOffset = -3f;

    /// <summary>
    /// Camera offset amount relative to the target unit that is auto-set
    /// </summary>
    public float AutoCameraMainUnitOffset = -5f; 

    /// <summary>
    /// The spawned list
    /// </summary>
    private List<UnitBase> TroopsArrayList = new List<UnitBase>();

    /// <summary>
    /// Indexed by unit type; there are five slots, and each is filled with an empty list in Awake.
    /// </summary>
    private List<UnitBase>[] m_UnitListsByType = new List<UnitBase>[5];

    /// <summary>
    ///  Production waiting time of the overall start
    /// </summary>
    public float StartProductionTime = 2f;

    /// <summary>
    /// Maximum waiting time of team when starting production (Random)
    /// </summary>
    public float TeamStartProductionMaxTime = 2f;

    /// <summary>
    /// Minimum wait time of team at the start of manufacture (random)
    /// </summary>
    public float TeamStartProductionMinTime = 1f;

    /// <summary>
    /// Normal speed gauge speed of team (speed per second until departure)
    /// </summary>
    public float TeamStartProductionSpeed = 30f;
    
    /// <summary>
    /// Forbidden range of Dragon zone setting
    /// </summary>
    public float ForbiddenRange = 8f;

    /// <summary>
    /// Colors that can be changed by the HP gauge for troops through 隨 game
    /// </summary>
    public Color[] HPGaugeColor = 
    { new Color(0.949f,0f,0f,1f)
    , new Color(0.118f,0.749f,0f,1f)
    , new Color(0.016f,0.631f,0.957f,1f) };

    /// <summary>
    /// The range of team kills as well increased exhaustion
    /// </summary>
    public int SortieLimitMax = 50;

    /// <summary>
    /// 疲労度ゲージがこの値以上の割合になったら警告を入れる
    /// </summary>
    public float SortieLimitAlert = 0.6f;

    /// <summary>
    /// An object that is attached to the camera glare With this variable value
    /// </summary>
    private float FlareShiftRate = 0.5f;

    /// <summary>
    /// The variant for 0.5f
    /// </summary>
    private float FlareShiftRateWork = 0.5f;

    /// <summary>
    /// The variant for 1000f
    /// </summary>
    private float CameraMoveRange = 1000f;

    /// <summary>
    /// The variant for -35f
    /// </summary>
    private float CameraMoveRangeMInX = -35f;

    /// <summary>
    /// The variant for 35f
    /// </summary>
    private float CameraMoveRangeMaxX = 35f;

    /// <summary>
    /// The variant for -250f
    /// </summary>
    private float CameraMoveRangeMInY = -250f;

    /// <summary>
    /// The variant for 150f
    /// </summary>
    private float CameraMoveRangeMaxY = 150f;

    /// <summary>
    /// The variable for One day of the team base list
    /// </summary>
    private List<SwipeRampart> TeamBaseList = new List<SwipeRampart>();

    /// <summary>
    /// The variable for Team ScoutParams of parameters
    /// </summary>
    private GUI_BattleB_ScoutParamView[] TeamScoutParams = new GUI_BattleB_ScoutParamView[DEFENSE_MAX_NUM-1];

    /// <summary>
    /// Sized DEFENSE_MAX_NUM - 1, which is five, so valid indices are 0 to 4. The same size is used
    /// for the scout views and rampart mode arrays.
    /// </summary>
    private GUI_BattleB_PreviewProtectionInfo[] TeamPreviewProtectionInfos = new GUI_BattleB_PreviewProtectionInfo[DEFENSE_MAX_NUM - 1];

    private GUI_BattleB_PreviewWallInfo PreviewBattleWaveInfos = new GUI_BattleB_PreviewWallInfo() ;

    /// <summary>
    ///  戦闘マスクに乗算する値
    /// </summary>
    public float TacticsMulPower = 1.1f ;

    /// <summary>
    /// Five entries (DEFENSE_MAX_NUM - 1), in line with the other per-defense-slot arrays.
    /// </summary>
    private GameObject[] m_RampartMode = new GameObject[DEFENSE_MAX_NUM - 1];

    private GameObject[] m_RampartModeDirectMode = new GameObject[DEFENSE_MAX_NUM - 1] ;

    private bool m_isRampartCardMode = true;
    private List<GameObject[]> m_RampartDirectMode = new List<GameObject[]>();

    /// <summary>
    /// Kill the appearance of a run smoke interval
    /// </summary>
    public float runSmokeIntervals = 0.3f;

    /// <summary>
    /// The variable for SpecialForbiddenMin
    /// </summary>
    public float SideForbiddenMin = -20f;

    /// <summary>
    /// The variable for SpecialForbiddenMax
    /// </summary>
    public float SideForbiddenMax = 20f;

    /// <summary>
    /// A variable that holds the Mission ID
    /// </summary>
    private string MissionID = string.Empty;

    /// <summary>
    /// drop
    /// </summary>
    private List<DropItemData> m_dropItemList = new List<DropItemData>();

    /// <summary>
    /// The variant of the drop Gem Multiplying
    /// </summary>
    private float DropGemRate = 1.0f;

    /// <summary>
    /// The variable is changed by the key
    /// </summary>
    private List<int> m_MissionKeys = new List<int>();

    /// <summary>
    /// For each pre-generation instance amount per unit primarily
    /// </summary>
    public int PreInstanceCreateCount = 2;

    public bool isSendServerReportFinish = true;
    private List<KillAnimData> KillAnimList = new List<KillAnimData>();

    /// <summary>
    /// Kill the appearance of a number is the 6 or more, set in the code So that number of rattling Omitting Leave
    /// </summary>
    private int[] TroopsEffectRun = { 10, 20, 30, 60, 90, 120 };

    private List<string> dummyBundleName = new List<string>();

    public int TeamIndex
    {
        get { return m_teamIndex; }
        private set { m_teamIndex = value; }
    }

    public bool IsAutoMode
    {
        get { return m_isAutoMode; }
        set { m_isAutoMode = value; }
    }

    /// <summary>
    /// These getters read directRef each time, so they depend on the battle properties singleton
    /// existing.
    /// </summary>
    public GameObject DragonButtonObject { get { return m_battle_properties.directRef.ࢲ; } }
    public GameObject SkillButtonObject { get { return m_battle_properties.directRef.ࡖ; } }
    public GameObject PauseButtonObject { get { return m_battle_properties.directRef.ࡆ; } }
    public GameObject TimerObject { get { return m_battle_properties.directRef.ࠓ; } }
    public GameObject ScoreObject { get { return m_battle_properties.directRef.qko; } }
    public GameObject ComboObject { get { return m_battle_properties.directRef.ࢌ; } }

    /// <summary>
    /// 駐屯地全部隊管理オブジェクト
    /// </summary>
    public GameObject MainTeam { get { return null == m_battle_properties.directRef.qkp ?  null : m_battle_properties.directRef.qkp ; } }
    public GameObject TeamRepr { get { return null == m_battle_properties.directRef.qkq ? null : m_battle_properties.directRef.qkq; } }
    public GameObject SortListRepr { get { return null == m_battle_properties.directRef.qkr ? null : m_battle_properties.directRef.qkr ; } }
    public GameObject TeamStatusObject { get { return m_battle_properties.directRef.qks; } }
    public GameObject EnemyStatusObject { get { return m_battle_properties.directRef.qkt; } }
    public GameObject StupidFormationEditor { get { return null == m_battle_properties.directRef.qku ? null : m_battle_properties.directRef.qku ; } }
    public GUI_BasicButtonAnimation ChargeButtonAnimation { get { return m_battle_properties.directRef.ࢽ; } }
    public GameObject ChargeGaugeObject { get { return m_battle_properties.directRef.ࣃ; } }
    public GameObject BossGaugeObject { get { return m_battle_properties.directRef.qkw; } }
    public GameObject WarningObject { get { return m_battle_properties.directRef.qkx; } }
    public GameObject ResultObject { get { return m_battle_properties.directRef.ࠏ; } }

    public int SelectedSlotIndex
    {
        get { return m_selectedSlotIndex; }
        private set { m_selectedSlotIndex = value; }
    }

    public bool IsSlotSelected
    {
        get { return m_isSlotSelected; }
        private set { m_isSlotSelected = value; }
    }

    public int SelectedUnitIndex
    {
        get { return m_selectedUnitIndex; }
        private set { m_selectedUnitIndex = value; }
    }

    public bool IsUnitSelected
    {
        get { return m_isUnitSelected; }
        private set { m_isUnitSelected = value; }
    }

    public float SlotCoolTime
    {
        get { return m_slotCoolTime; }
        private set { m_slotCoolTime = value; }
    }

    public GUI_BattleB_UnitSlot[] UnitSlots
    {
        get { return m_UnitSlots; }
        private set { m_UnitSlots = value; }
    }

    public Forbidden ForbiddenArea
    {
        get { return m_ForbiddenArea; }
        private set { m_ForbiddenArea = value; }
    }

    public float ChargeValue
    {
        get
        {
            // At full charge this reports a fixed 1000 instead of the stored value, so callers see
            // the full value even if m_chargeValue was never raised to it.
            if (IsChargeMax(m_chargeIndex))
            {
                // 1000 is the value reported as a full charge.
                return 1000f;
            }
            return m_chargeValue;
        }
        private set { m_chargeValue = value; }
    }

    public TelretiaStayProc StayProc
    {
        get { return m_StayProc; }
        private set { m_StayProc = value; }
    }

    public Camera BattleCamera
    {
        get { return cameraComponent; }
        private set { cameraComponent = value; }
    }

    public GameData CurrentGameData
    {
        get { return m_GameData; }
        private set { m_GameData = value; }
    }

    public BossData CurrentBossData
    {
        get { return m_BossData; }
        private set { m_BossData = value; }
    }

    public int BossIndex
    {
        get { return m_bossIndex; }
        private set { m_bossIndex = value; }
    }

    public int WaveCount
    {
        get { return m_waveCount; }
        private set { m_waveCount = value; }
    }

    public BattleTutorial Tutorial
    {
        get { return m_Tutorial; }
        private set { m_Tutorial = value; }
    }

    public bool IsTutorialExecute
    {
        get { return m_isTutorialExecute; }
        private set { m_isTutorialExecute = value; }
    }

    private void BattleEndResultCallback(BattleEndResult result, Share.SERVER_BATTLE_CODE battleCode, Share.SERVER_CODE serverCode)
    {
        m_BattleEndResult = result;
        // All three server callbacks set this flag back to true after storing their result.
        isSendServerReportFinish = true;
    }

    private void PvpEndResultCallback(PvpEndResult result, Share.SERVER_BATTLE_CODE battleCode, Share.SERVER_CODE serverCode)
    {
        m_PvpEndResult = result;
        isSendServerReportFinish = true;
    }

    private void RaidEndResultCallback(BattleEndResult result, Share.SERVER_RAID_CODE raidCode, Share.SERVER_CODE serverCode)
    {
        // The raid code is stored first, so it is already readable while GameSet runs below.
        m_eRaidBattleResultcode = raidCode;
        m_BattleEndResult = result;
        isSendServerReportFinish = true;
        // Any raid code other than SUCCESS ends the battle at once as an escape. The result object
        // is still stored above, so later code can read it even when the raid failed.
        if (raidCode != Share.SERVER_RAID_CODE.SUCCESS)
        {
            // This must be written before GameSet(GameStat.Escape) so the end parameters hold it
            // when the escape is processed.
            m_BattleEndParam.escape = 1;
            // Marks the battle as set up before calling GameSet. This lets the escape path run
            // even if the server answer arrives while the battle screen is still loading.
            isBattleSetup = true;
            GameSet(GameStat.Escape);
        }
    }

    private float CeilFloor(float value)
    {
        // Truncates to two decimal places before rounding up, so the Ceil acts on the already
        // truncated value. Example: 3.14159 * 100 = 314.159, cast to int gives 314, and 314 / 100f
        // = 3.14, so the result is 3.14 only if Mathf.Ceil leaves it unchanged; any value with a
        // fractional part rounds up to the next whole number, for example 3.14 becomes 4. The int
        // cast truncates toward zero, so for negative input -2.567 the steps give -256, then
        // -2.56, then -2.
        return Mathf.Ceil((int)(value * COLLIDER_CORRECTION) / COLLIDER_CORRECTION);
    }

    /// <summary>
    /// Wake up
    /// </summary>
    void Awake()
    {
        // The battle GUI properties singleton must exist before SetGUIEvent and the
        // directRef-based properties are used, so the battle GUI is set up here when it is
        // missing.
        if (null == SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance)
        {
            Gui.Root.Instance.setupBattle();
        }

        // Runs after the GUI setup above, because the events depend on the battle properties
        // object.
        SetGUIEvent();

        IsTutorialExecute = false;

        // Set the asset bundle loader GameObject If you do not exist create a / active
        if (null == GameObject.Find("AssetBundleLoader"))
        {
            GameObject AssetBundleLoaderObject = new GameObject("AssetBundleLoader");
            AssetBundleLoaderObject.AddComponent<TelretiaAssetBundle>();
            // It survives scene changes, which is why it is created only when none already exists.
            DontDestroyOnLoad(AssetBundleLoaderObject);
        }

        //SoundPlayer Set / is valid if NULL
        if (null == GameObject.FindWithTag("SoundPlayer"))
        {
            // Uses TelretiaAssetBundle, so this depends on the loader created above already existing.
            Instantiate(TelretiaAssetBundle.Load("Sound/SoundPlayerPrefab", "Sound", false));
        }

		//GUI_TroopsIconAtlasMgr
        if ( null == Gui.SingletonBase<GUI_TroopsIconAtlasMgr>.Instance)
		{
			// When no atlas manager instance exists, one is attached to this scene object, so it
			// lives only as long as this object.
			this.gameObject.AddComponent<GUI_TroopsIconAtlasMgr>() ;
		}

        TroopsPool tInstancePool = TroopsPool.Single;
        // Gives the troop pool a reference back to this battle so pooled units can reach the scene
        // controller.
        tInstancePool.SwipeBattle = this; // SwipeBattle をセット

        // Fills every per-type slot with an empty list. The array is created with five null
        // entries, so reading any slot before Awake runs would give null instead of a list.
        for (int fs = 0; fs < m_UnitListsByType.Length; fs++) { m_UnitListsByType[fs] = new List<UnitBase>() ; }
    }
}
