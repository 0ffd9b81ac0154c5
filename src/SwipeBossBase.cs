/*
 * Runs one boss unit in the swipe battle. Start calls InitParameters, which loads BossParam,
 * BossRoutine and AttackParam from the shared game data. After that, each Update reads the
 * battle's game state and advances a state machine held in DStat (cool time, move, standby,
 * attack, hold-on-target, jump back, chance time, appear, down). RoutineProc, TargetAttackProc or
 * BurstAttackProc choose an action, SetBossAttack loads that attack's parameters, and
 * AttackCoreProc steps it through intro, sub motion, hit window and end by way of AttackStep.
 * AddDamage feeds raid vitality, the jump-back damage counter, the combo stun count and the
 * weak-point charge. A stun then leads into chance time, where rope teams spawn and ropes break as
 * StunEffectTime runs down. Special-attack effects change additive and multiplicative rate pairs
 * that EndSpecialAttackEffect undoes in reverse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ボス基底
/// </summary>
public partial class SwipeBossBase : SwipeCharBase
{
	//以下エディタから設定するデータ-------------------------------------

    /// <summary>
	/// 攻撃１当たりオブジェクト
    /// </summary>
	public SwipeBossHit Attack01HitObj;
    /// <summary>
	/// 攻撃２当たりオブジェクト
    /// </summary>
	public SwipeBossHit Attack02HitObj;
    /// <summary>
	/// 攻撃３当たりオブジェクト
    /// </summary>
	public SwipeBossHit Attack03HitObj;
    /// <summary>
	/// 攻撃４当たりオブジェクト
    /// </summary>
	public SwipeBossHit Attack04HitObj;
    /// <summary>
	/// 攻撃５当たりオブジェクト
    /// </summary>
	public SwipeBossHit Attack05HitObj;
    /// <summary>
	/// 攻撃６当たりオブジェクト
    /// </summary>
	public SwipeBossHit Attack06HitObj;
    /// <summary>
	/// 攻撃７当たりオブジェクト
    /// </summary>
	public SwipeBossHit Attack07HitObj;
    /// <summary>
	/// 攻撃８当たりオブジェクト
    /// </summary>
	public SwipeBossHit Attack08HitObj;

    /// <summary>
	/// 攻撃１モーション構え時のＳＥ
    /// </summary>
	public string Attack01IntroSE;
    /// <summary>
	/// 攻撃２モーション構え時のＳＥ
    /// </summary>
	public string Attack02IntroSE;
    /// <summary>
	/// 攻撃３モーション構え時のＳＥ
    /// </summary>
	public string Attack03IntroSE;
    /// <summary>
	/// 攻撃４モーション構え時のＳＥ
    /// </summary>
	public string Attack04IntroSE;
    /// <summary>
	/// 攻撃５モーション構え時のＳＥ
    /// </summary>
	public string Attack05IntroSE;
    /// <summary>
	/// 攻撃６モーション構え時のＳＥ
    /// </summary>
	public string Attack06IntroSE;
    /// <summary>
	/// 攻撃７モーション構え時のＳＥ
    /// </summary>
	public string Attack07IntroSE;
    /// <summary>
	/// 攻撃８モーション構え時のＳＥ
    /// </summary>
	public string Attack08IntroSE;

    /// <summary>
	/// 攻撃１モーション時のＳＥ
    /// </summary>
	public string Attack01SE;
    /// <summary>
	/// 攻撃２モーション時のＳＥ
    /// </summary>
	public string Attack02SE;
    /// <summary>
	/// 攻撃３モーション時のＳＥ
    /// </summary>
	public string Attack03SE;
    /// <summary>
	/// 攻撃４モーション時のＳＥ
    /// </summary>
	public string Attack04SE;
    /// <summary>
	/// 攻撃５モーション時のＳＥ
    /// </summary>
	public string Attack05SE;
    /// <summary>
	/// 攻撃６モーション時のＳＥ
    /// </summary>
	public string Attack06SE;
    /// <summary>
	/// 攻撃７モーション時のＳＥ
    /// </summary>
	public string Attack07SE;
    /// <summary>
	/// 攻撃８モーション時のＳＥ
    /// </summary>
	public string Attack08SE;

    /// <summary>
    /// 攻撃１モーション時の演出リスト
    /// </summary>
	public AttackEffectParam[] Attack01Effect;
    /// <summary>
    /// 攻撃２モーション時の演出リスト
    /// </summary>
	public AttackEffectParam[] Attack02Effect;
    /// <summary>
    /// 攻撃３モーション時の演出リスト
    /// </summary>
	public AttackEffectParam[] Attack03Effect;
    /// <summary>
    /// 攻撃４モーション時の演出リスト
    /// </summary>
	public AttackEffectParam[] Attack04Effect;
    /// <summary>
    /// 攻撃５モーション時の演出リスト
    /// </summary>
	public AttackEffectParam[] Attack05Effect;
    /// <summary>
    /// 攻撃６モーション時の演出リスト
    /// </summary>
	public AttackEffectParam[] Attack06Effect;
    /// <summary>
    /// 攻撃７モーション時の演出リスト
    /// </summary>
	public AttackEffectParam[] Attack07Effect;
    /// <summary>
    /// 攻撃８モーション時の演出リスト
    /// </summary>
	public AttackEffectParam[] Attack08Effect;

	/// <summary>
	/// 実行中の攻撃の当たりオブジェクト
	/// </summary>
	protected SwipeBossHit AttackCollisionHit;
	/// <summary>
	/// 構えモーションの状態
	/// </summary>
	private SwipeCharAnim.CharStat AttackIntroStat;
	/// <summary>
	/// 攻撃モーション名
	/// </summary>
	private string AttackMotionAnimStr;
	/// <summary>
	/// 実行中の攻撃の演出リスト
	/// </summary>
	protected AttackEffectParam[] CurrentAttackEffect;
	/// <summary>
	/// 実行中の攻撃パラメータ
	/// </summary>
	protected BossData.BossParam.AttackParamStruct CurrentAttackParam;
	/// <summary>
	/// 攻撃判定構造体
	/// </summary>
	protected BossData.BossParam.AttackBaseParamStruct BossAttackParam;
	/// <summary>
	/// 実行中の攻撃ＩＤ
	/// </summary>
	protected int BossAttackID;
	/// <summary>
	/// 攻撃ＳＥ名
	/// </summary>
	private string AttackSEName;
	/// <summary>
	/// 実行中の攻撃回数
	/// </summary>
	protected int BossAttackIndex;
	/// <summary>
	/// 攻撃モーションで行われる回転・移動の開始値
	/// </summary>
	private Vector3 SubAttackRotStart;
	/// <summary>
	/// 攻撃モーションで行われる回転・移動の終了値
	/// </summary>
	private Vector3 SubAttackRotEnd;
	/// <summary>
	/// 攻撃時間・クールタイム
	/// </summary>
	protected float AttackTimer;
	/// <summary>
	/// 構え時間
	/// </summary>
	protected float AttackIntroTime;
	/// <summary>
	/// 先行モーション時間
	/// </summary>
	protected float SubActionTime;
	/// <summary>
	/// 先行モーション開始までの待ち時間
	/// </summary>
	protected float SubActionDelay;
	/// <summary>
	/// ダウン後の経過時間
	/// </summary>
	private float DevelopEndCounter;
	/// <summary>
	/// 登場演出の経過時間
	/// </summary>
	private float AppearActionCounter;
	/// <summary>
	/// 登場演出終了までの時間
	/// </summary>
	private float AppearEndCounter;
	/// <summary>
	/// 登場演出終了要求
	/// </summary>
	private bool bRequestAppearEnd;
	/// <summary>
	/// チャンスタイムの内部状態
	/// </summary>
	private ChanceTimeStat ChanceTimeStep;

	//----------------------------------------------------------------------
	// パラメータ
	//----------------------------------------------------------------------
	/// <summary>
	/// ボスパラメータ
	/// </summary>
	protected BossData.BossParam BossParam;
	/// <summary>
	/// ボスルーチンステートアレイ
	/// </summary>
	protected BossData.BossParam.BossRoutineStruct[] BossRoutine;
	/// <summary>
	/// ボス攻撃パラメータ
	/// </summary>
	protected BossData.AttackParamList AttackParam;

	/// <summary>
	/// ボスＩＤ(Inspectorから数値を見る用)
	/// </summary>
	public int BossIndex;

	/// <summary>
	/// 行動優先度
	/// </summary>
	private BossActPrio ActionPriority;
	/// <summary>
	/// 最終アクションから何秒経過したか
	/// </summary>
	private float LastActionTime;
	/// <summary>
	/// スタンに必要なコンボ数
	/// </summary>
	public int StunComboCount;
	/// <summary>
	/// スタン判定用のコンボ数
	/// </summary>
	protected int ComboJumpbackCount;
	/// <summary>
	/// ジャンプバック移動量
	/// </summary>
	private Vector3 JumpBackAddPos;
	/// <summary>
	/// 初期位置
	/// </summary>
	private Vector3 JumpBackDefaultPosition;
	/// <summary>
	/// ジャンプバック残り時間
	/// </summary>
	private float JumpBackTimeRemain;
	/// <summary>
	/// 待ち受け攻撃のクールタイム
	/// </summary>
	private float TargetAttackCoolTime;
	/// <summary>
	/// 移動残り時間
	/// </summary>
	private float BossMoveTimeRemain;
	/// <summary>
	/// ジャンプバック判定用の累積ダメージ
	/// </summary>
	protected float JumpBackCounter;

	/// <summary>
	/// スタン時のエフェクト
	/// </summary>
	public GameObject StunEffect;
	/// <summary>
	/// スタン時のエフェクト
	/// </summary>
	private GameObject StunEffectObject;
	/// <summary>
	/// コンボジャンプバックのエフェクト
	/// </summary>
	public GameObject JumpbackEffect0;
	/// <summary>
	/// ジャンプバック直前のエフェクト
	/// </summary>
	public GameObject JumpbackEffect1;
	/// <summary>
	/// ジャンプバックのエフェクト
	/// </summary>
	private GameObject JumpbackEffectObject;
	/// <summary>
	/// ジャンプバック直前のエフェクト
	/// </summary>
	private GameObject JumpbackEffectObject1;
	/// <summary>
	/// ボスの演出用ダウンエフェクト
	/// </summary>
	public GameObject BossDeadEff;
	/// <summary>
	/// ボスの範囲エフェクト
	/// </summary>
	public GameObject BossRangeEff;
	/// <summary>
	/// ボスの範囲ブレイクエフェクト
	/// </summary>
	public GameObject BossRangeBreakEff;
	/// <summary>
	/// スキル持ちボスの範囲エフェクト
	/// </summary>
	public GameObject BossSkillRangeEff;
	/// <summary>
	/// ボスの範囲エフェクトの生成先
	/// </summary>
	private GameObject RangeEffect;
	/// <summary>
	/// ボスの範囲ブレイクエフェクトの生成先
	/// </summary>
	private GameObject RangeBreakEffect;
	/// <summary>
	/// ボスの範囲ブレイクエフェクト再生フラグ
	/// </summary>
	private bool bRangeBreakEffect;
	/// <summary>
	/// ボスの回復エフェクト
	/// </summary>
	public GameObject BossRecoverEff;

	/// <summary>
	/// 攻撃ごとのカウンタ
	/// </summary>
	protected int AttackCounter01;
	/// <summary>
	/// This class only ever sets AttackCounter01 to AttackCounter08 to zero: in Start, when a cool
	/// time ends, on every moving frame, and in EndAttackHitAndEffects. Because they are protected,
	/// a derived class can read or raise them between those resets.
	/// </summary>
	protected int AttackCounter02;
	protected int AttackCounter03;
	protected int AttackCounter04;
	protected int AttackCounter05;
	protected int AttackCounter06;
	protected int AttackCounter07;
	protected int AttackCounter08;

	/// <summary>
	/// 前回の状態
	/// </summary>
	private SwipeCharAnim.CharStat PreCharStat;
	/// <summary>
	/// スタン時間
	/// </summary>
	public float StunEffectTime;
	/// <summary>
	/// チャンスタイムの各段階の時間
	/// </summary>
	private float ChanceTime;
	/// <summary>
	/// チャンスタイム開始済み
	/// </summary>
	private bool bReserveBreakChance;
	/// <summary>
	/// ロープ切断の残り回数
	/// </summary>
	private int BreakTimingIndex;
	/// <summary>
	/// ロープチームを消去済み
	/// </summary>
	private bool bTeamVanished;
	/// <summary>
	/// 最初の行動を済ませたか
	/// </summary>
	private bool bFirstActionDone;
	/// <summary>
	/// 最初の行動中か
	/// </summary>
	private bool bFirstAction;
	/// <summary>
	/// 最初に行う攻撃
	/// </summary>
	public int FirstAction;

	//----------------------------------------------------------------------
	// STANパラメータ
	//----------------------------------------------------------------------
	/// <summary>
	/// スタンエフェクトを付ける頭のオブジェクト
	/// </summary>
	public GameObject HeadForStun;
	/// <summary>
	/// 右ロープの接続先
	/// </summary>
	public GameObject[] RopeRight;
	/// <summary>
	/// 左ロープの接続先
	/// </summary>
	public GameObject[] RopeLeft;
	/// <summary>
	/// 属性マテリアルのパス
	/// </summary>
	public string ElementMaterialPath;
	/// <summary>
	/// 歩行ＳＥ
	/// </summary>
	public string WalkSE;
	/// <summary>
	/// 歩行ＳＥ再生までの時間
	/// </summary>
	public float WalkSEDelay;
	/// <summary>
	/// 見ての通りの値
	/// </summary>
	public bool DebugMenu;
	/// <summary>
	/// AIを止めるかどうか
	/// </summary>
	public bool DevelopStopAI;
	/// <summary>
	/// ギズモ表示
	/// </summary>
	public bool EnableGizmos;

	/// <summary>
	/// ターゲットをされた状態の攻撃中か
	/// </summary>
	private bool bHoldOnTargetMode;
	/// <summary>
	/// アニメーション一時停止中か
	/// </summary>
	protected bool IsPauseAnime;
	/// <summary>
	/// 攻撃STEP管理変数
	/// </summary>
	protected EAttackStat AttackStep;
	/// <summary>
	/// 攻撃開始時の体力
	/// </summary>
	private float StartVitality;
	/// <summary>
	/// 攻撃開始時のレイド体力
	/// </summary>
	private long StartRaidVitality;
	/// <summary>
	/// 攻撃開始時のコンボ数
	/// </summary>
	private int StartCombo;
	/// <summary>
	/// 当たり判定有効中か
	/// </summary>
	protected bool bHitEnabled;
	/// <summary>
	/// 射撃済みか
	/// </summary>
	protected bool bFireShot;
	/// <summary>
	/// 吹き飛ばし時間
	/// </summary>
	private float BlowTime;
	/// <summary>
	/// 吹き飛ばし速度
	/// </summary>
	private float BlowSpeed;
	/// <summary>
	/// 目線を正面に戻す時間
	/// </summary>
	private float RotTimeBack;
	/// <summary>
	/// 見ての通りの値
	/// </summary>
	private Vector3 RotOldBack;
	/// <summary>
	/// 見ての通りの値
	/// </summary>
	private Vector3 RotNowBack;
	/// <summary>
	/// 見ての通りの値
	/// </summary>
	private bool bRotBack;
	/// <summary>
	/// 眠り時間
	/// </summary>
	private float SleepEffectTime;
	/// <summary>
	/// 眠りエフェクト
	/// </summary>
	private ParticleSystem SleepEffectObject;
	/// <summary>
	/// 眠りエフェクトのコルーチン
	/// </summary>
	private IEnumerator _SleepEffectCo = null;
	/// <summary>
	/// ルーチンの待ち時間
	/// </summary>
	private float RoutineWaitTime;
	/// <summary>
	/// 回復スキルのタイマー
	/// </summary>
	private float RecoverHPTimer;
	/// <summary>
	/// 範囲スキルのタイマー
	/// </summary>
	private float RangeDamageTimer;
	/// <summary>
	/// ガーディアンスキル情報
	/// </summary>
	private Share.GuardianAdjustmentInformation GuardianInfo;
	/// <summary>
	/// 属性マテリアルのバリエーション
	/// </summary>
	private int ElementVariation;
	/// <summary>
	/// 見ての通りの値
	/// </summary>
	private bool bDeadActionEnd;
	/// <summary>
	/// 見ての通りの値
	/// </summary>
	private bool bDeadActionSkipped;
	/// <summary>
	/// 歩行ＳＥのコルーチン
	/// </summary>
	private IEnumerator _PlayWalkSE;

	//----------------------------------------------------------------------
	// 弱点武器
	//----------------------------------------------------------------------
	/// <summary>
	/// 弱点攻撃の蓄積量
	/// </summary>
	private float WeaknessBreakCharge;
	/// <summary>
	/// パワーアップ残り時間
	/// </summary>
	private float WeaknessPowerUpTime;
	/// <summary>
	/// 弱点攻撃の入力待ち中か
	/// </summary>
	[System.NonSerialized]
	public bool bWeakCharging;
	/// <summary>
	/// 弱点攻撃成功によるブレイク中か
	/// </summary>
	private bool bWeaknessBreakChance;
	/// <summary>
	/// パワーアップの種類
	/// </summary>
	private BossData.BossParam.BossPowerUpType WeaknessPowerUpType;
	/// <summary>
	/// ダメージフィールドの残り間隔
	/// </summary>
	private float WeaknessPowerAddDamageInterval;
	/// <summary>
	/// 弱点攻撃ゲージ
	/// </summary>
	private Gui.BreakGauge WeakGaugeObject;
	/// <summary>
	/// 弱点武器の構え演出用にエフェクトの参照を確保しておく
	/// </summary>
	private GameObject WeaknessWindow;
	/// <summary>
	/// WeaknessObject holds the charge effect while a weak-point intro runs. When the intro times
	/// out unbroken, it is replaced by the power-up effect for ATTACK_UP or DAMAGE_REDUCTION.
	/// </summary>
	private GameObject WeaknessObject;
	/// <summary>
	/// Spawned when a weak-point intro times out without being broken. Only
	/// DestroyWeakEffects(true) removes it, so it outlives the attack.
	/// </summary>
	private GameObject WeaknessChargeCompEffect;
	/// <summary>
	/// Aura spawned only for the DAMAGE_FIELD power-up. VisibleWeakEffects hides it during stuns,
	/// and DestroyWeakEffects(true) removes it when the power-up ends.
	/// </summary>
	private GameObject WeaknessAuraEffect;
	/// <summary>
	/// 弱点攻撃ゲージの表示演出中か
	/// </summary>
	private bool WeakGaugeChangingByEffect;
	/// <summary>
	/// ルーチン切り替え用の被ダメージ量
	/// </summary>
	[System.NonSerialized]
	public int RoutineDamaged;
	/// <summary>
	/// レイド登場エフェクト
	/// </summary>
	private GameObject RaidInBossEff;
	/// <summary>
	/// Instance of RaidInBossEff, created inactive in InitParameters for raid XL bosses and
	/// switched on by BossAppear.
	/// </summary>
	private GameObject RaidInBossEffect;

	/// <summary>
	/// ボスの状態
	/// </summary>
	public BossStat DStat = BossStat.CoolTime;
	/// <summary>
	/// 実行中のルーチン番号
	/// </summary>
	private int RoutineRouteIndex = -1;
	/// <summary>
	/// 実行した行動の順番
	/// </summary>
	private int ExecutedRouteIndex = -1;
	/// <summary>
	/// 行動が出来るかどうか
	/// </summary>
	private bool bEnableAction = true;
	/// <summary>
	/// 見ての通りの値
	/// </summary>
	public float AttackPower = 500.0f;
	/// <summary>
	/// バースト攻撃クールタイム
	/// </summary>
	private float BurstAttackCoolTime = 0.5f;
	/// <summary>
	/// ジャンプバックダメージ量
	/// </summary>
	private float JumpBackDamage = 4000.0f;
	/// <summary>
	/// 移動禁止範囲
	/// </summary>
	private float ForbiddenRange = 2.9f;
	/// <summary>
	/// チャンスタイムのロープチーム
	/// </summary>
	private SwipeTeam[] ChanceTimeTeams = new SwipeTeam[2];
	/// <summary>
	/// チャンスタイムのロープ
	/// </summary>
	private SwipeRope[] ChanceTimeRopes = new SwipeRope[2];
	/// <summary>
	/// ボス名
	/// </summary>
	private string BossName = "グレートワイバーン";
	/// <summary>
	/// 見ての通りの値
	/// </summary>
	public float FirstWaitTime = 0.5f;

	/// <summary>
	/// 見ての通り
	/// </summary>
	public Vector3 StunOffsetPos = Vector3.zero;
	/// <summary>
	/// 見ての通り
	/// </summary>
	public Vector3 StunOffsetRot = Vector3.zero;

	/// <summary>
	/// 見ての通り
	/// </summary>
	public CameraShakeParamData[] CameraShakeParam = { new CameraShakeParamData(2.233f, 1.0f, 1.0f, 1.0f), new CameraShakeParamData(0.0f, 1.0f, 1.0f, 1.0f),
											 new CameraShakeParamData(2.1f, 0.5f, 0.5f, 2.23f), new CameraShakeParamData(0.0f, 0.5f, 0.5f, 2.0f),
											 new CameraShakeParamData(0.0f, 0.5f, 0.5f, 2.0f), new CameraShakeParamData(0.0f, 0.5f, 0.5f, 2.0f),
											 new CameraShakeParamData(0.0f, 0.5f, 0.5f ,2.0f), new CameraShakeParamData(0.0f, 0.5f, 0.5f, 2.0f) };
	/// <summary>
	/// 弱点攻撃構え時のカメラ演出
	/// </summary>
	CameraShakeParamData CameraShakeParamCharge	= new CameraShakeParamData(0.0f, 0.5f, 0.5f, 0.5f);
	/// <summary>
	/// 弱点攻撃の成否時のカメラ演出
	/// </summary>
	CameraShakeParamData CameraShakeParamBreak		= new CameraShakeParamData(0.0f, 0.5f, 0.5f, 0.5f);

	/// <summary>
	/// ジャンプバックモーションからの後ろ下がり移動開始時間
	/// </summary>
	public float JumpBackMoveDelay = 0.5f;
	/// <summary>
	/// ジャンプバックモーションから着地の時間(硬直時間)
	/// </summary>
	public float JumpBackLandingDelay = 1.0f;
	/// <summary>
	/// 後ろ下がり時間
	/// </summary>
	public float JumpBackTime = 1.3f;

	/// <summary>
	/// 毒リスト
	/// </summary>
	private List<UnitBase.PoisonData> Poison = new List<UnitBase.PoisonData>();

	/// <summary>
	/// 見ての通りの値
	/// </summary>
	private List<GameData.SpecialAttackEffectParameter> SpecialAttackEffectList
		= new List<GameData.SpecialAttackEffectParameter>();

	/// <summary>
	/// 登場モーション
	/// </summary>
	private string AppearAnim = "Appear01";

	/// <summary>
	/// 各攻撃の構えモーション
	/// </summary>
	private SwipeCharAnim.CharStat[] AttackIntroMotionType = { SwipeCharAnim.CharStat.Attack, SwipeCharAnim.CharStat.Attack02, SwipeCharAnim.CharStat.Attack03,
										   SwipeCharAnim.CharStat.Attack04, SwipeCharAnim.CharStat.Attack05, SwipeCharAnim.CharStat.Attack06,
										   SwipeCharAnim.CharStat.Attack07, SwipeCharAnim.CharStat.Attack08 };

	/// <summary>
	/// 登場演出音
	/// </summary>
	private string AppearSE = "SE_209";

	/// <summary>
	/// 属性ごとのマテリアル名キー
	/// </summary>
	private static string[] MaterialNameKey = new string[] { "Mu", "Re", "Gr", "Bl", "Ye", "Pu" };

	//----------------------------------------------------------------------
	// 補正値
	//----------------------------------------------------------------------
	public float AttackPowerRate { get; private set; }
	/// <summary>
	/// Each Rate/MulRate pair starts at 0 and 1 in InitParameters. StartSpecialAttackEffect adds to
	/// the Rate and multiplies the MulRate; EndSpecialAttackEffect subtracts and divides. A matched
	/// start and end therefore returns the pair to its previous values: for example, add 3 with
	/// multiplier 2 moves 0/1 to 3/2, and the end moves it back to 0/1.
	/// </summary>
	public float AttackPowerMulRate { get; private set; }
	public float MoveSpeedRate { get; private set; }
	public float MoveSpeedMulRate { get; private set; }
	public float ElementRevisionRate { get; private set; }
	public float ElementRevisionMulRate { get; private set; }
	public float MoveVelocityRate { get; private set; }
	public float MoveVelocityMulRate { get; private set; }
	public float MoveAttackDistRate { get; private set; }
	public float MoveAttackDistMulRate { get; private set; }
	public float AttackIntervalRate { get; private set; }
	public float AttackIntervalMulRate { get; private set; }
	/// <summary>
	/// The weakness power-up values are neutral (add 0, rate 1) until a weak-point intro times out.
	/// They are then filled from BossParam.PowerUpValue1 and PowerUpValue2, and WeakPowerUpProc,
	/// ResetForContinue and InitParameters put them back to neutral.
	/// </summary>
	public float WeaknessPowerAddAttack { get; private set; }
	public float WeaknessPowerAttackRate { get; private set; }
	/// <summary>
	/// Outside chance time, AddDamage first subtracts WeaknessPowerDamageReduct (never going below
	/// zero) and then multiplies by WeaknessPowerReductRate. For example, 100 damage with reduct 20
	/// and rate 0.5 becomes (100 − 20) × 0.5 = 40.
	/// </summary>
	public float WeaknessPowerDamageReduct { get; private set; }
	public float WeaknessPowerReductRate { get; private set; }
	/// <summary>
	/// WeaknessPowerFieldInterval is the number of seconds between DAMAGE_FIELD pulses;
	/// WeaknessPowerFieldDamage is the damage each pulse deals to every enemy team inside the
	/// forbidden area.
	/// </summary>
	public float WeaknessPowerFieldInterval { get; private set; }
	public float WeaknessPowerFieldDamage { get; private set; }
	/// <summary>
	/// レイドのボス体力
	/// </summary>
	public long RaidVitality { get; set; }
	/// <summary>
	/// レイドのボス最大体力
	/// </summary>
	public long RaidMaxVitality { get; set; }

	/// <summary>
	/// ボス実行ルーチンクラス
	/// </summary>
	public enum BossStat
	{
		None = 0x00,			///<なし
		Standby,				///<待機
		CoolTime,				///<クールタイム
		/// <summary>
		/// Attack01 to Attack16 must stay consecutive and in this order. SetBossAttack computes
		/// DStat as Attack01 + index, and AttackProc and IsAttacking test these exact members.
		/// </summary>
		Attack01,				///<攻撃１
		Attack02,				///<攻撃２
		Attack03,				///<攻撃３
		Attack04,				///<攻撃４
		Attack05,				///<攻撃５
		Attack06,				///<攻撃６
		Attack07,				///<攻撃７
		Attack08,				///<攻撃８
		Attack09,				///<攻撃９
		Attack10,				///<攻撃１０
		Attack11,				///<攻撃１１
		Attack12,				///<攻撃１２
		Attack13,				///<攻撃１３
		Attack14,				///<攻撃１４
		Attack15,				///<攻撃１５
		Attack16,				///<攻撃１６
		Move,					///<移動
		Down,					///<ダウン
		ChanceTime,				///<チャンスタイム
		WakeUp,					///<チャンスタイム終了後、起き上がり判定
		HoldOnTarget,			///<プレイヤー待ち受け攻撃開始
		JumpBack,				///<後ろにジャンプ
		Appear,					///<登場演出
		WeaknessWait,			///<弱点攻撃を入力待ち
		WeaknessSuccess,		///<弱点攻撃成功
		WeaknessFail,			///<弱点攻撃失敗
	}

	//----------------------------------------------------------------------
	// 攻撃の行動優先度
	//----------------------------------------------------------------------
	/// <summary>
	/// 攻撃の行動優先度
	/// </summary>
	enum BossActPrio
	{
		/// <summary>
		/// Declaration order is the priority order. CheckActionPriority only accepts a new value
		/// that compares greater than the current one, so a later member outranks every earlier
		/// member.
		/// </summary>
		None = 0x00,	///<なし
		Routine,		///<ルーチン(デフォルト)
		IgnoreRoutine,	///<ルーチンを無視して攻撃を行う
		SpecialAttack,	///<必殺技
		ComboJumpback,	///<コンボ回数による後ろ下がり
		StripParts,		///<パーツはく奪
	}

	//----------------------------------------------------------------------
	// チャンスタイム
	//----------------------------------------------------------------------
	/// <summary>
	/// チャンスタイム時の内部処理クラス
	/// </summary>
	enum ChanceTimeStat
	{
		/// <summary>
		/// ChanceTimeProc walks these steps in order. WeakBreakStunProc jumps from WaitDownMotion
		/// straight to WaitChance and never uses WaitSpawnTeam.
		/// </summary>
		WaitDownMotion,		///<ダウンモーション終了待ち
		WaitSpawnTeam,		///<ロープチームを生成するまで待つ
		WaitChance,			///<チャンスタイム継続時間待ち
		WaitWakeupMotion,	///<起き上がりモーションが終わるまで待つ
	};

	/// <summary>
	/// 攻撃の内部状態
	/// </summary>
	protected enum EAttackStat
	{
		/// <summary>
		/// AttackCoreProc moves WaitInit → WaitIntroTime (only when intro animations are used) →
		/// AttackSeqLoop → optional WaitReaction → WaitAttack. WaitAttack loops back to
		/// AttackSeqLoop once per attack event and finishes in WaitEndMotion, or in
		/// WaitEndMotionToBreak after a weak-point break.
		/// </summary>
		None,					///<攻撃なし
		WaitInit,				///<攻撃開始
		WaitIntroTime,			///<構え時間待ち
		AttackSeqLoop,			///<攻撃イベントの設定
		WaitReaction,			///<先行モーション待ち
		WaitAttack,				///<攻撃時間待ち
		WaitEndMotion,			///<攻撃終了
		WaitEndMotionToBreak,	///<攻撃終了後ブレイク
	}

	//----------------------------------------------------------------------
	// カメラ演出
	//----------------------------------------------------------------------
	/// <summary>
	/// カメラ演出用構造体
	/// </summary>
	[System.Serializable]
	public class CameraShakeParamData{
		/// <summary>
		/// カメラ演出タイミング
		/// </summary>
		public float	startdelay;		///<震え始め
		/// <summary>
		/// カメラ演出横揺れ距離
		/// </summary>
		public float	x;				///<横揺れ距離
		/// <summary>
		/// カメラ演出縦揺れ距離
		/// </summary>
		public float	y;				///<縦揺れ距離
		/// <summary>
		/// カメラ演出継続時間
		/// </summary>
		public float	time;			///<時間
		/// <summary>
		/// カメラ演出コンストラクタ
		/// </summary>
		public CameraShakeParamData(float inSHakeStart,float inSHakeX,float inSHakeY,float inSHakeTime){
			// The arguments run start delay, horizontal distance, vertical distance, time, which
			// is the order used by the CameraShakeParam initializer. Its first entry therefore
			// waits 2.233 s and then shakes 1.0 by 1.0 for 1.0 s.
			startdelay		=	inSHakeStart;
			x				=	inSHakeX;
			y				=	inSHakeY;
			time			=	inSHakeTime;
		}
	}

	/// <summary>
	/// エフェクト再生タイミング
	/// </summary>
	[System.Serializable]
	public enum EffectTimingType
	{
		/// <summary>
		/// AttackEffectSet compares these values with each effect's StartTiming and EndTiming.
		/// Force is passed only as an end timing, and it ends every listed effect whatever its own
		/// EndTiming is.
		/// </summary>
		Anim1st = 0,	//一回目のモーション
		Anim2nd,		//二回目のモーション
		HitStart,		//当たり判定開始時
		HitEnd,			//当たり判定終了時
		AttackEnd,		//モーション攻撃完了時
		ShotFire,		//射撃時
		Force,			//強制消滅時
	}

	/// <summary>
	/// 攻撃モーション中のエフェクトパラメータ
	/// </summary>
	[System.Serializable]
	public class AttackEffectParam
	{
		/// <summary>
		/// One entry of a per-attack effect list. Effect is started when AttackEffectSet is called
		/// with StartTiming and stopped when it is called with EndTiming or Force.
		/// </summary>
		public SwipeBossEffect Effect;
		public EffectTimingType StartTiming;
		public EffectTimingType EndTiming;
	}

	/// <summary>
	/// ボスＩＤの設定
	/// </summary>
	public void SetBossID(int id)
	{
		// InitParameters reads BossIndex to look up the boss data, so this must run before Start.
		BossIndex = id;
	}

	/// <summary>
	/// 攻撃エフェクトの再生
	/// </summary>
	protected virtual void AttackEffectSet(EffectTimingType inType, bool inStart=true)
	{
		// A null list does nothing. With inStart true, every entry whose StartTiming matches is
		// started; with inStart false, every entry whose EndTiming matches, or every entry for
		// Force, is ended. Callers often pass the same timing twice, once to start and once to
		// end, so a single event can both open and close effects.
		if(CurrentAttackEffect != null)
		{
			for(int i=0; i<CurrentAttackEffect.Length; ++i)
			{
				if(inStart)
				{
					if(CurrentAttackEffect[i].StartTiming == inType)
					{
						CurrentAttackEffect[i].Effect.StartEffect();
					}
				}
				else
				{
					if(inType == EffectTimingType.Force || CurrentAttackEffect[i].EndTiming == inType)
					{
						CurrentAttackEffect[i].Effect.EndEffect(0);
					}
				}
			}
		}
	}

	/// <summary>
	/// クラス開始
	/// </summary>
	protected override void ChildAwake()
	{
		// The placeholder vitality of 1 and the unit type are set before base.ChildAwake runs.
		// ChildAwakeInhert then lets a derived class add its own awake work after the base setup.
		vitality = 1.0f;
		UnitType = Share.UNIT_TYPE.DRAGON;

		base.ChildAwake();
		ChildAwakeInhert();
	}

	/// <summary>
	/// クラス開始時に呼び出される
	/// </summary>
	protected virtual void ChildAwakeInhert()
	{
	}

	/// <summary>
	/// 属性に合わせて再配色
	/// </summary>
	/// <param name="element"></param>
	public void ChangeElementMaterials(Share.ELEMENT_TYPE element, int variation=0)
	{
		// An empty ElementMaterialPath, a missing body child or a missing SkinnedMeshRenderer
		// leaves the materials untouched.
		if(ElementMaterialPath != string.Empty)
		{
            Transform transform = this.transform.Find("Pos01/Mesh_Body");
			if(transform != null)
			{
                SkinnedMeshRenderer smr = transform.GetComponent<SkinnedMeshRenderer>();
				if (smr != null)
				{
					// The key table is indexed at the element value plus one, and the variation is
					// written 1-based with two digits. For element value 0 and variation 0 the
					// prefix is ElementMaterialPath + "Re01_".
					string path = this.ElementMaterialPath + MaterialNameKey[(int)element + 1] + (variation + 1).ToString("D2") + "_";
                    // Starts from the shared materials so that any slot whose asset fails to load
                    // keeps its current material.
                    Material[] mtList = smr.sharedMaterials;
					for (int i = 0; i < mtList.Length; ++i)
					{
						// Slot i loads prefix + (i + 1) in two digits; slot 0 with the prefix
						// above gives "...Re01_01".
						string matName = path + (i + 1).ToString("D2");
						Material mt = TelretiaAssetBundle.Load(matName) as Material;
						if(mt == null)
						{
							Debug.Log("can not load mat "+ matName);
							continue;
						}
						else
						{
							mtList[i] = mt;
						}
					}

                    // Assigning the whole array back through materials is what makes the renderer
                    // use the replaced entries.
                    smr.materials = mtList;
				}
			}
		}
	}

	/// <summary>
	/// エレメントマテリアルアセット名リスト取得
	/// </summary>
	public string[] GetElementMaterialAssetNameList(Share.ELEMENT_TYPE element, int variation=0)
	{
		// Builds the same names ChangeElementMaterials would try to load, in slot order, without
		// loading anything. The array is empty when the path is empty or the body child or
		// renderer is missing.
		var list = new List<string>();
		if( ElementMaterialPath != string.Empty)
		{
			Transform transform = this.transform.Find("Pos01/Mesh_Body");
			if(transform != null)
			{
				SkinnedMeshRenderer smr = transform.GetComponent<SkinnedMeshRenderer>();
				if (smr != null)
				{
					string path = this.ElementMaterialPath + MaterialNameKey[(int)element + 1] + (variation + 1).ToString("D2") + "_";
					Material[] mtList = smr.sharedMaterials;
					for (int i = 0; i < mtList.Length; ++i)
					{
						string matName = path + (i + 1).ToString("D2");
						list.Add(matName);
					}
				}
			}
		}
		return list.ToArray();
	}

    /// <summary>
    /// エレメントを反映させる
    /// </summary>
    public void SetElmentMaterial()
    {
        // Reapplies the current element together with the variation stored from BossParam in
        // InitParameters.
        ChangeElementMaterials(ElementType, ElementVariation);
    }

    ////////////////////////////////////////////////////////////////

	/// <summary>
 	/// パラメータ初期化
 	/// </summary>
	private void InitParameters()
	{
		// Init runs before the lookups. The routine table and attack list are then found through
		// IDs held in the boss record selected by BossIndex.
		GameDataHolder.Instance.Init();
		BossParam = GameDataHolder.Instance.BossData.GetBossParam(this.BossIndex);
		BossRoutine = GameDataHolder.Instance.BossData.GetRoutine(this.BossParam.RoutineID);
		AttackParam = GameDataHolder.Instance.BossData.GetAttacParam(this.BossParam.AttackParamID);
		if (this.BossParam != null)
		{
			ElementType = this.BossParam.ElementType;
			AttackPower = this.BossParam.AttackPower;
			MaxVitality = this.BossParam.MaxVitality;
			AttackRadius = this.BossParam.AttackRadius;
			UnitRadius = this.BossParam.UnitRadius;
			MoveSpeedPenalty = this.BossParam.MoveSpeedPenalty;
			MoveVelocity = this.BossParam.MoveVelocity;
			MaxMoveSpeed = this.BossParam.MaxMoveSpeed;
			RotationSpeed = this.BossParam.RotationSpeed;
			BossName = this.BossParam.BossName;
			ForbiddenRange = this.BossParam.ForbiddenRange;
			StunComboCount = this.BossParam.StunComboCount;
			ElementVariation = this.BossParam.Variation;

			// In PvP, attack, vitality and MaxMoveSpeed come from guardian data instead of
			// BossParam. The player's own team builds a guardian from a fixed skill list; the
			// other side copies the battle's guardianInfo. Attack is attack plus WeaponP, vitality
			// is HP plus ArmorP, and MaxMoveSpeed is CurrentSkillCoolTime plus LegP.
			if (SwipeBattleScript.IsPvP())
			{
				if ((SwipeBattleScript.HomeTeam != null) && SwipeBattleScript.HomeTeam.bIsPlayerTeam)
				{
					int[] skillIds = new int[] { 70 };
					GuardianInfo = GameDataHolder.Instance.BossData.GetGuardianAdjustmentInfoFromSkills(skillIds);
					Share.GuardianData myGuardian = GameDataHolder.Instance.MakeGuardianData(0, BossParam.BossID, 0, 0, 0.0f, skillIds);
					Share.GuardianParameterInformation param = myGuardian.GuardianParameter;
					AttackPower = (float)(param.CurrenAttack + param.WeaponP);
					this.InitVitality(param.CurrentHp + param.ArmorP);
					MaxMoveSpeed = (float)(param.CurrentSkillCoolTime + param.LegP);
				}
				else
				{
					GuardianInfo = SwipeBattleScript.guardianInfo.AdjustInfo;
					AttackPower = (float)(SwipeBattleScript.guardianInfo.CurrenAttack + SwipeBattleScript.guardianInfo.WeaponP);
					this.InitVitality(SwipeBattleScript.guardianInfo.CurrentHp + SwipeBattleScript.guardianInfo.ArmorP);
					MaxMoveSpeed = (float)(SwipeBattleScript.guardianInfo.CurrentSkillCoolTime + SwipeBattleScript.guardianInfo.LegP);
				}

				// Raises the stun threshold by a percentage with the fraction truncated. For
				// example, 20 combos with a boost of 50 becomes 20 + (int)(20 × 0.5) = 30.
				if (GuardianInfo.AtkPercentageBoost > 0)
				{
					StunComboCount += (int)(StunComboCount * (GuardianInfo.AtkPercentageBoost / 100.0f));
				}

				SetGuardianSkillSortieLimit();
			}
		}
		// Runs after ElementType has its final value so that child effects and materials use the
		// same element key.
		SetEffectElementKey();
		ChangeElementMaterials(ElementType, ElementVariation);

		// Each additive rate starts at 0 and each multiplier at 1, so a fresh boss has no
		// special-attack adjustment.
		AttackPowerRate = 0.0f;
		AttackPowerMulRate = 1.0f;

		MoveSpeedRate = 0.0f;
		MoveSpeedMulRate = 1.0f;

		ElementRevisionRate = 0.0f;
		ElementRevisionMulRate = 1.0f;

		MoveVelocityRate = 0.0f;
		MoveVelocityMulRate = 1.0f;

		BlowTime = 0.0f;
		BlowSpeed = 0.0f;

		MoveAttackDistRate = 0.0f;
		MoveAttackDistMulRate = 1.0f;

		AttackIntervalRate = 0.0f;
		AttackIntervalMulRate = 1.0f;

		RoutineWaitTime = 0.0f;

		SpecialAttackEffectList.Clear();

		UnitType = Share.UNIT_TYPE.DRAGON;

		//移動禁止範囲エフェクトの生成
		if (BossParam.BossSize != BossData.BossParam.BOSS_SIZE.XL)
		{
			if (GuardianInfo != null && GuardianInfo.EffectFieldRange > 0)
			{
				RangeEffect = Instantiate(BossSkillRangeEff, this.transform.position, this.transform.rotation) as GameObject;
			}
			else
			{
				RangeEffect = Instantiate(BossRangeEff, this.transform.position, this.transform.rotation) as GameObject;
			}
			RangeEffect.transform.parent = this.transform;

			var para = RangeEffect.GetComponent<ParticleDynamicScaler>();
			if (para != null)
			{
				para.particleScale = ForbiddenRange * 0.1f;
			}
		}
		else
		{
			// XL bosses create no range effect and count their first action as done, so the
			// FirstAction attack in Update never fires for them.
			bFirstActionDone = true;

			// For raids, the appear effect, appear animation and appear sound are taken from the
			// raid event data. Each one replaces the default only when the data holds a non-empty
			// value, and the effect instance stays inactive until BossAppear.
			if (SwipeBattleScript.IsRaid())
			{
				Share.RaidInfoData raidInfo = ShareRaid.Instance.GetRaidInfo();

				string assetPath = QuestParameterData.GetRaidEventInfo(raidInfo.BossGuardianNo, (raidInfo.Level > 1)).AppearEff;
				if (!string.IsNullOrEmpty(assetPath))
				{
					RaidInBossEff = TelretiaAssetBundle.Load("Effects/Guardian/" + assetPath) as GameObject;
				}

				string anim = QuestParameterData.GetRaidEventInfo(raidInfo.BossGuardianNo, (raidInfo.Level > 1)).AppearAnim;
				if (!string.IsNullOrEmpty(anim))
				{
					AppearAnim = anim;
				}

				if (RaidInBossEff != null)
				{
					RaidInBossEffect = Instantiate(RaidInBossEff, this.transform.position, this.transform.rotation) as GameObject;
					RaidInBossEffect.SetActive(false);
				}

				string seName = QuestParameterData.GetRaidEventInfo(raidInfo.BossGuardianNo, (raidInfo.Level > 1)).AppearSE;
				if (!string.IsNullOrEmpty(seName))
				{
					AppearSE = seName;
				}
			}
		}
		bRangeBreakEffect = false;
		bDeadActionEnd = false;
		bDeadActionSkipped = false;

		// && binds tighter than ||, so this reads as IsConstructEnd || (IsRaid() &&
		// isBigBossMode).
		if (SwipeBattleScript.IsConstructEnd || SwipeBattleScript.IsRaid() && SwipeBattleScript.isBigBossMode)
		{
			SetHPGauge();
		}

		// Weak-point state and power-up modifiers start neutral, matching the reset in
		// WeakPowerUpProc.
		WeaknessBreakCharge = 0.0f;
		WeaknessPowerUpTime = 0.0f;
		bWeakCharging = false;
		bWeaknessBreakChance = false;

		WeaknessPowerAddAttack = 0.0f;
		WeaknessPowerAttackRate = 1.0f;
		WeaknessPowerDamageReduct = 0.0f;
		WeaknessPowerReductRate = 1.0f;
		WeaknessPowerFieldInterval = 0.0f;
		WeaknessPowerFieldDamage = 1.0f;
		WeaknessPowerAddDamageInterval = 0.0f;

		WeakGaugeObject = null;
		RoutineDamaged = 0;

		// Zero raid maxima mean "not a raid HP boss". AddDamage, IsAttackCanceled and the gauge
		// use RaidMaxVitality > 0 to choose the long-integer raid path.
		RaidVitality = 0;
		RaidMaxVitality = 0;
		StartRaidVitality = 0;
	}

	private void Start()
	{
		// The order matters: the team number must be set before InitParameters and the target
		// lookup, and CharStart runs after the first target is chosen.
		MyTeamNo = PlayerNumber;
		InitParameters();
		AnimScript.SetAnimationCrossFade(true);

		UnitBase DefaultBossTarget = SwipeBattleScript.GetBoss(GetEnemyPlayerNumber(), false);
		SetNewTarget(DefaultBossTarget);

		CharStart();

		if (SwipeBattleScript.IsRaid())
		{
			Share.RaidInfoData raidInfo = ShareRaid.Instance.GetRaidInfo();
			Share.RaidBattleStartInfo startInfo = ShareRaid.Instance.GetRaidBattleInfo();

			if( raidInfo.RaidMode == Share.RAID_MODE.RAID)
			{
				// In raid mode the boss starts with damage already taken subtracted. For example,
				// hpValue 1,000,000 and atkValue 250,000 give RaidVitality 750,000 against a
				// maximum of 1,000,000, and a gauge of 0.75.
				RaidVitality = startInfo.hpValue - startInfo.atkValue;
				RaidMaxVitality = startInfo.hpValue;

				InitVitality(RaidVitality);
				MaxVitality = RaidMaxVitality;

				UpdateHPGauge();
			}
		}

		AttackCounter01 = 0;
		AttackCounter02 = 0;
		AttackCounter03 = 0;
		AttackCounter04 = 0;
		AttackCounter05 = 0;
		AttackCounter06 = 0;
		AttackCounter07 = 0;
		AttackCounter08 = 0;

		// SetCoolTime puts the boss in CoolTime with a 3 s AttackTimer. Update counts that timer
		// down before the first action.
		SetCoolTime();

		AnimScript.AnimPlay("Standby01", false, 0.3f);

		SetRouteMove(true);
		bEnableAction = true;

		// The routine indexes start at -1 because RoutineProc always inspects index + 1, so the
		// first check looks at entry 0.
		RoutineRouteIndex = -1;
		ExecutedRouteIndex = -1;
		LastActionTime = 0.0f;

		ActionPriority = BossActPrio.Routine;

		// Picks the jump-back damage threshold from routine 0's weighted list before any routine
		// has been entered.
		SetJumpbackDamage(0);

		// The spawn position serves as a back limit: jump back moves toward it, and blow and
		// sub-move never push the boss behind its z.
		JumpBackDefaultPosition = this.transform.position;

		// A lone boss in a boss battle, other than an invasion battle, starts disabled here.
		if (!SwipeBattleScript.IsInvasionBattle() && SwipeBattleScript.BossCount == 1 && SwipeBattleScript.IsBossBattle())
		{
			SetEnable(false);
		}
		// Cached squared radius for the push-out check Update runs while the boss walks.
		UnitRadiusSqr = UnitRadius * UnitRadius;

		// A walk sound is always set, so the walk-sound coroutine and the fade calls have a name
		// to use.
		if (WalkSE == string.Empty)	WalkSE = "SE_210";
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		// During a loss the boss ends any attack, blocks new actions and is kept in cool time on
		// every frame.
		if (SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.LoseSeq || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.Lose)
		{
			EndAttack();
			bEnableAction = false;
			SetCoolTime();
			return;
		}

		// ポーズ中は、アニメーション停止
		if (SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.Pause || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.SpecialAttack || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.TroopsCutIn || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.WaitLoading || SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.TutorialExplain)
		{
			// IsPauseAnime makes this run once per pause: every animation state is frozen,
			// particles receive the pause message and the camera shake is paused.
			if (!IsPauseAnime)
			{
				IsPauseAnime = true;
				foreach (AnimationState animstate in AnimScript.GetComponent<Animation>())
				{
					animstate.speed = 0.0f;
				}
				SetPauseParticles(true);
				SwipeBattleScript.CameraShakePause(true);
			}

			return;
		}

		// First frame after a pause: restores the animation speed, particles and camera shake that
		// the pause branch froze.
		if (IsPauseAnime)
		{
			IsPauseAnime = false;
			foreach (AnimationState animstate in AnimScript.GetComponent<Animation>())
			{
				animstate.speed = 1.0f;
			}
			SetPauseParticles(false);
			SwipeBattleScript.CameraShakePause(false);
		}

		// Picks a new target whenever the current one is gone, because later code calls GetTarget
		// without a null check.
		if (TargetScript == null)
		{
			UnitBase DefaultBossTarget = SwipeBattleScript.GetBoss(GetEnemyPlayerNumber(), false);
			SetNewTarget(DefaultBossTarget);
		}

		// バトル中でなければゲージ更新のみ
		if (SwipeBattleScript.GetGameStat() != SwipeBattle.GameStat.Battle && DStat != BossStat.Down)
		{
			// Outside Battle only the gauge updates, except in Down so that the death handling
			// still runs.
			UpdateHPGauge();
			return;
		}

		// 状態が変わったら歩行ＳＥを切り替える
		if (PreCharStat != GetStat())
		{
			// PreCharStat makes the walk sound change only when the animation state changes.
			// Entering Walk on a non-XL boss stops and fades any running walk sound before
			// starting a new delayed one; any other state stops the coroutine and fades the sound
			// out.
			if (GetStat() == SwipeCharAnim.CharStat.Walk)
			{
                if (BossParam.BossSize != BossData.BossParam.BOSS_SIZE.XL)
                {
					if (_PlayWalkSE != null)
					{
						StopCoroutine(_PlayWalkSE);
						SingletonMonoBehaviour<SoundPlayer>.Instance.FadeOutSE(WalkSE, 0.3f, true);
					}
                    _PlayWalkSE = PlayWalkSE(WalkSE, WalkSEDelay);
                    StartCoroutine(_PlayWalkSE);
                }
			}
			else
			{
				if (_PlayWalkSE != null)
				{
					StopCoroutine(_PlayWalkSE);
				}
				_PlayWalkSE = null;
				SingletonMonoBehaviour<SoundPlayer>.Instance.FadeOutSE(WalkSE, 0.3f, true);
			}

			PreCharStat = GetStat();
		}

		// Runs every battle frame so that damage from any source shows on the gauge.
		UpdateHPGauge();

		if (GetStat() == SwipeCharAnim.CharStat.Walk || GetStat() == SwipeCharAnim.CharStat.Stun)
		{
			// The base character update runs only while walking or stunned.
			CharUpdate();
		}

		// スタンしたらチャンスタイムへ
		if (CheckStripChance() && DStat != BossStat.ChanceTime && !bReserveBreakChance)
		{
			// First stun frame: a stunned boss that is not already in ChanceTime and has no
			// reservation enters ChanceTime with a 2.5 s wait for the down motion.
			// bReserveBreakChance blocks re-entry until the chance-time processing clears it.
			EndAttack();
			bReserveBreakChance = true;
			ChanceTime = 2.5f;
			DStat = BossStat.ChanceTime;
			ChanceTimeStep = ChanceTimeStat.WaitDownMotion;

			ChangeStat(SwipeCharAnim.CharStat.Liedown, 0, 0.0f);

			// A plain combo stun on a non-XL boss shows the stun effect, resets the combo counter
			// and spawns two rope teams with three ropes to break. A weak-point break or an XL
			// boss shows only the range-break effect; XL also adds the stun effect and switches
			// the big-boss forbidden area.
			if (!bWeaknessBreakChance && BossParam.BossSize != BossData.BossParam.BOSS_SIZE.XL)
			{
				SetStunEffect(true);
				ComboJumpbackCount = 0;
				BreakTimingIndex = 3;
				SpawnRopeTeam();
			}
			else
			{
				SetBreakEffect(true);
				if (BossParam.BossSize == BossData.BossParam.BOSS_SIZE.XL)
				{
					SetStunEffect(true);
					ComboJumpbackCount = 0;
					SwipeBattleScript.forbiddenArea.ChangeBigBossStun();
				}
			}
		}

		// Down runs its own timer and returns before any other state logic.
		if (DStat == BossStat.Down)
		{
			DevelopEndCounter += Time.deltaTime;

			// An invasion boss is disabled 2.5 s after DevelopEndCounter starts, whether or not
			// the Down01 animation has finished.
			if(SwipeBattleScript.IsInvasionBattle())
			{
				if(DevelopEndCounter > 2.5f)
				{
					SetEnable(false);
				}

				if( !AnimScript.GetComponent<Animation>().IsPlaying("Down01"))
				{
					bDeadActionEnd = true;
				}
			}
			else
			{
				// Other bosses mark the death action done when Down01 stops. A boss that is not
				// the last one is disabled once 2.5 s have also passed. A Fire1 press while Down01
				// still plays marks the action as skipped.
				if(!AnimScript.GetComponent<Animation>().IsPlaying("Down01"))
				{
					bDeadActionEnd = true;
					if (!SwipeBattleScript.IsLastBoss(RampartNo) && DevelopEndCounter > 2.5f)
					{
						SetEnable(false);
					}
				}
				else if( Input.GetButtonDown("Fire1") )
				{
					bDeadActionSkipped = true;
				}
			}

			// Drop items are shown once, when the death action ends or is skipped, and then
			// cleared so OnDestroy will not show them again.
			if (DropItemData != null && !SwipeBattleScript.IsPvP())
			{
				if (IsDeadActionEnd() || bDeadActionSkipped)
				{
					SwipeBattleScript.ShowDropItem(DropItemData, TransformComponent.position, this);
					DropItemData = null;
				}
			}
			return;
		}

		// Appear ends when the appear animation stops or, once an end has been requested, when
		// AppearEndCounter (0.1 s from BossAppear) runs out. No other logic runs during Appear.
		if (DStat == BossStat.Appear)
		{
			//登場演出が終わっていたらバトル動作へ
			bool IsAppearEnd = false;
			if( bRequestAppearEnd )
			{
				AppearEndCounter -= Time.deltaTime;
				if(AppearEndCounter <= 0.0f)
				{
					IsAppearEnd = true;
				}
			}

			AppearActionCounter += Time.deltaTime;
			if (!AnimScript.GetComponent<Animation>().IsPlaying(AppearAnim) || IsAppearEnd)
			{
				BossAppearEnd();
			}

			return;
		}

		//吹き飛ばし時間を経過させる
		UpdateBlow();
		//毒時間を経過させる
		UpdatePoison();
		//眠り時間を経過させる
		UpdateSleep();

		//スタンしているかダウン中はスキップ
		if (GetStat() != SwipeCharAnim.CharStat.Stun && DStat != BossStat.Down && !IsSleeping())
		{
			// Guardian recovery is skipped during chance time and the range knockback is skipped
			// while the range is broken. The power-up timer ticks only while it is positive.
			if (DStat != BossStat.ChanceTime)
			{
				GuardianSkillRecoverProc();
			}

			if (!bRangeBreakEffect)
			{
				GuardianSkillRangeDamageProc();
			}

			if (WeaknessPowerUpTime > 0.0f)
			{
				WeakPowerUpProc();
			}

			// New actions are chosen only in Move or Standby with actions enabled. IgnoreRoutine
			// priority switches selection from the routine table to random burst attacks.
			if (DStat == BossStat.Move || DStat == BossStat.Standby)
			{
				if (bEnableAction)
				{
					if( ActionPriority == BossActPrio.IgnoreRoutine)
					{
						BurstAttackProc();
					}
					else
					{
						RoutineProc();
					}
				}
			}

			// Jump back fires when the impact damage gathered since the last jump back reaches
			// JumpBackDamage. For example, MaxVitality 100,000 with a chosen Damage of 10 gives a
			// threshold of 10,000. The counter and the hold and interval-delay states are reset so
			// the boss moves freely after landing.
			if (BossParam.BossSize != BossData.BossParam.BOSS_SIZE.XL && JumpBackCounter >= JumpBackDamage &&
				(DStat == BossStat.Move || DStat == BossStat.HoldOnTarget || DStat == BossStat.Standby))
			{
				SetJumpbackAction();

				JumpBackCounter = 0.0f;

				bHoldOnTargetMode = false;
				RoutineWaitTime = 0.0f;
			}
			else if (DStat == BossStat.CoolTime)
			{
				if (SwipeBattleScript.IsConstructEnd && !DevelopStopAI)
				{
					// The first cool time after construction counts down AttackTimer (3 s from
					// SetCoolTime, or FirstWaitTime after Appear) and then fires FirstAction once.
					if (!bFirstActionDone)
					{
						AttackTimer -= Time.deltaTime;
						if (AttackTimer <= 0)
						{
							bFirstActionDone = true;
							SetBossAttack(FirstAction);
							bFirstAction = true;
						}
					}
					else
					{
						// Later cool times switch to Move for BossParam.MoveTime and clear the
						// attack counters. When hold mode was set, the boss goes to HoldOnTarget
						// instead.
						AttackTimer -= Time.deltaTime;
						if (AttackTimer <= 0)
						{
							DStat = BossStat.Move;
							BossMoveTimeRemain = BossParam.MoveTime;
							AttackCounter01 = 0;
							AttackCounter02 = 0;
							AttackCounter03 = 0;
							AttackCounter04 = 0;
							AttackCounter05 = 0;
							AttackCounter06 = 0;
							AttackCounter07 = 0;
							AttackCounter08 = 0;

							if (bHoldOnTargetMode)
							{
								DStat = BossStat.HoldOnTarget;
							}
						}
					}
				}
			}
			else if (DStat == BossStat.ChanceTime)
			{
				//弱点攻撃成功時とXLボスはブレイク処理
				if (bWeaknessBreakChance || BossParam.BossSize == BossData.BossParam.BOSS_SIZE.XL)
				{
					// A weak-point break or an XL boss uses the shorter break flow; otherwise the
					// rope chance time runs.
					WeakBreakStunProc();
				}
				else
				{
					//チャンスタイム処理を行う
					ChanceTimeProc();
				}
			}
			else if (DStat == BossStat.JumpBack)
			{
				// With JumpBackTime 1.3, JumpBackMoveDelay 0.5 and JumpBackLandingDelay 1.0, the
				// remaining time falls from 1.3. The boss slides while the remaining time is
				// between 0.8 and 0.3, the landing effect appears below 0.3, and at 0 the boss
				// stands and returns to Move. Branch order matters because the landing test must
				// win once both thresholds are passed.
				if ((JumpBackTimeRemain -= Time.deltaTime) <= 0.0f)
				{
					//後ろにジャンプして着地したら立ち状態に戻して移動に戻す
					ChangeStat(SwipeCharAnim.CharStat.Standby, 0, 0.0f);
					DStat = BossStat.Move;

					if (JumpbackEffectObject)
					{
						SwipeBattleScript.DestroyEffectObject(JumpbackEffectObject, 1.0f);
						JumpbackEffectObject = null;
					}
					if (JumpbackEffectObject1)
					{
						SwipeBattleScript.DestroyEffectObject(JumpbackEffectObject1, 1.0f);
						JumpbackEffectObject1 = null;
					}

					// Landing puts the priority back to Routine and re-enables the actions
					// SetJumpbackAction blocked.
					ActionPriority = BossActPrio.Routine;
					bEnableAction = true;
				}
				else if (JumpBackTimeRemain < JumpBackTime - JumpBackLandingDelay)
				{
					if (!JumpbackEffectObject1)
					{
						JumpbackEffectObject1 = Instantiate(JumpbackEffect1, Vector3.zero, Quaternion.identity) as GameObject;
						JumpbackEffectObject1.transform.parent = this.transform;
						JumpbackEffectObject1.transform.localPosition = Vector3.zero;
						JumpbackEffectObject1.transform.localRotation = Quaternion.identity;
					}
				}
				else if (JumpBackTimeRemain < JumpBackTime - JumpBackMoveDelay)
				{
					if (!JumpbackEffectObject)
					{
						JumpbackEffectObject = Instantiate(JumpbackEffect0, Vector3.zero, Quaternion.identity) as GameObject;
						JumpbackEffectObject.transform.parent = this.transform;
						JumpbackEffectObject.transform.localPosition = Vector3.zero;
						JumpbackEffectObject.transform.localRotation = Quaternion.identity;
					}

					// Moves at JumpBackDist per second toward the spawn position. Once the boss
					// sits exactly there, the normalized zero vector is zero and it stops.
					Vector3 pos = JumpBackDefaultPosition;
					pos = (pos - this.transform.position).normalized * BossParam.JumpBackDist;

					JumpBackAddPos = pos;
					this.transform.Translate(JumpBackAddPos * Time.deltaTime, Space.World);
				}
			}
			else
			{
				// ボスの移動
				if (DStat == BossStat.Move && GetStat() == SwipeCharAnim.CharStat.Walk && BossMoveTimeRemain > 0 && !CheckStripChance())
				{
					// Walking spends BossMoveTimeRemain and clears the attack counters on each
					// frame.
					BossMoveTimeRemain -= Time.deltaTime;

					base.MoveProc();

					AttackCounter01 = 0;
					AttackCounter02 = 0;
					AttackCounter03 = 0;
					AttackCounter04 = 0;
					AttackCounter05 = 0;
					AttackCounter06 = 0;
					AttackCounter07 = 0;
					AttackCounter08 = 0;

					// 近くにいるチームを押し出す
					float dist;
					// 0.49 is 0.7 squared, which matches the squared radius this distance is
					// compared with. A team that close is given a 10,000,000 damage hit pushing it
					// 5 units away from the boss.
					UnitBase nt = SwipeBattleScript.GetNearestTeam(TransformComponent.position, GetEnemyPlayerNumber(), out dist);
					if (nt && dist <= UnitRadiusSqr * 0.49f)
					{
						nt.AddDamage(new UnitBase.DamageData(10000000.0f, 0.0f, (nt.TransformComponent.position - TransformComponent.position).normalized * 5.0f, this, GetAttackElement(null), false, false, false, false, null, null, false));
					}

					// Reaching the target's attack distance switches to hold mode through
					// SetStandby. The early return skips the rotation and UpdateInhert calls for
					// this frame.
					CheckTargetAttackMode();
					return;
				}

				if (GetStat() == SwipeCharAnim.CharStat.Attack || GetStat() == SwipeCharAnim.CharStat.Attack02 || GetStat() == SwipeCharAnim.CharStat.Attack03
					 || GetStat() == SwipeCharAnim.CharStat.Attack04 || GetStat() == SwipeCharAnim.CharStat.Attack05 || GetStat() == SwipeCharAnim.CharStat.Attack06
					 || GetStat() == SwipeCharAnim.CharStat.Attack07 || GetStat() == SwipeCharAnim.CharStat.Attack08)
				{
					// An attack runs while the animation is one of the attack states, which is the
					// intro state that SetBossAttack pushes.
					AttackProc();
				}
				else if (DStat == BossStat.HoldOnTarget)
				{
					TargetAttackProc();
				}
				else if (DStat != BossStat.Standby && !IsPauseAnime)
				{
					// Any other non-standby state keeps the base movement going while animation is
					// not paused.
					base.MoveProc();
				}
			}
		}

		// The face-front rotation and the derived-class hook run on every battle frame that
		// reaches this point.
		UpdateRotation();

		UpdateInhert();
	}

	private IEnumerator PlayWalkSE(string inSEName, float inDelay)
	{
		// The delay counts only while the boss animation is unpaused. After it runs out, playback
		// also waits for any pause to end before the walk sound is requested.
		while (inDelay > 0.0f)
		{
			if (IsPauseAnime == false)
			{
				inDelay -= Time.deltaTime;
			}
			yield return null;
		}
		while (IsPauseAnime)
		{
			yield return null;
		}
		SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(inSEName, true, true, false);
	}

	protected virtual void UpdateInhert()
	{
	}

    //////////////////////////////////////////////////////////////////////

	/// <summary>
	/// スタン時エフェクト及びスタン音
	/// </summary>
	/// <param type="bool" name="bCreate"></param>
	private void SetStunEffect(bool bCreate)
	{
		// The create path builds visuals only when no stun object exists, so repeated calls during
		// one stun add nothing.
		if (bCreate)
		{
			RoutineWaitTime = 0.0f;

			SetPauseParticles(false);
			if (!StunEffectObject)
			{
				StunEffectObject = Instantiate(StunEffect, Vector3.zero, Quaternion.identity) as GameObject;

				//頭に当たる子オブジェクトにジョイントする
				StunEffectObject.transform.parent = HeadForStun.transform;
				// The effect is parented to HeadForStun with StunOffsetPos and StunOffsetRot, so
				// it follows the head bone.
				StunEffectObject.transform.localPosition = StunOffsetPos;
				Quaternion quat = new Quaternion();
				quat.eulerAngles = StunOffsetRot;
				StunEffectObject.transform.localRotation = quat;

				AudioSource bossStunSE = SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_211", false, true, false);
				// Started by name so the destroy branch can stop it with
				// StopCoroutine("PlayStunSE"). It waits for the stun sound's clip length before
				// playing the follow-up sound.
				StartCoroutine("PlayStunSE", bossStunSE.clip.length);

				// Marks the forbidden range as broken, which also stops
				// GuardianSkillRangeDamageProc in Update, and swaps the range effect for a break
				// effect at the same scale.
				bRangeBreakEffect = true;

				if (RangeEffect)
				{
					RangeEffect.gameObject.SetActive(false);

					RangeBreakEffect = Instantiate(BossRangeBreakEff, this.transform.position, this.transform.rotation) as GameObject;

					var para = RangeBreakEffect.GetComponent<ParticleDynamicScaler>();
					if (para != null)
					{
						para.particleScale = ForbiddenRange * 0.1f;
					}
				}
			}
		}
		else
		{
			if (StunEffectObject)
			{
				// Particles are stopped and cleared before the object is destroyed so that no
				// emitted particles linger.
				ParticleSystem[] parts = StunEffectObject.GetComponentsInChildren<ParticleSystem>();
				for (int i = 0; i < parts.Length; ++i)
				{
					parts[i].Stop( true );
					parts[i].Clear( true );
				}
				Destroy(StunEffectObject);
				StunEffectObject = null;

				StopCoroutine("PlayStunSE");
                // Stops the sound PlayStunSE starts after its delay.
                SingletonMonoBehaviour<SoundPlayer>.Instance.StopSE("SE_159", true);

				bRangeBreakEffect = false;

				// Restores the normal range effect and removes the break effect created on stun.
				if (RangeEffect)
				{
					RangeEffect.gameObject.SetActive(true);

					Destroy(RangeBreakEffect);
					RangeBreakEffect = null;
				}
			}
		}
	}

	/// <summary>
	/// ブレイク時エフェクト
	/// </summary>
	/// <param type="bool" name="bCreate"></param>
	private void SetBreakEffect(bool bCreate)
	{
		// Does the range-break swap without any stun visuals. It runs only while no break effect
		// exists, so a break already started by the stun is kept.
		if(bCreate)
		{
			RoutineWaitTime = 0.0f;

			if (!RangeBreakEffect)
			{
				bRangeBreakEffect = true;

				if (RangeEffect)
				{
					RangeEffect.gameObject.SetActive(false);

					RangeBreakEffect = Instantiate(BossRangeBreakEff, this.transform.position, this.transform.rotation) as GameObject;

					var para = RangeBreakEffect.GetComponent<ParticleDynamicScaler>();
					if (para != null)
					{
						para.particleScale = ForbiddenRange * 0.1f;
					}
				}
			}
		}
		else
		{
			// The reverse swap runs only when a break effect exists; the flag and the range effect
			// are restored together.
			if (RangeBreakEffect)
			{
				bRangeBreakEffect = false;

				if (RangeEffect)
				{
					RangeEffect.gameObject.SetActive(true);

					Destroy(RangeBreakEffect);
					RangeBreakEffect = null;
				}
			}
		}
	}

	IEnumerator PlayStunSE(float _setTime)
	{
		// Counts only frames in which battle time progresses, so a pause extends the wait.
		float _playTime = 0f;

		while (_playTime < _setTime)
		{
			if(SwipeBattleScript.IsTimeProgress()) _playTime += Time.deltaTime;

			yield return 0;
		}

		SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_159", true, true, false);
	}

	//移動禁止範囲が無効になっているか？
	public bool IsDisableForbidden()
	{
		// True while the range effect is in its broken state: during stun or break, and from the
		// moment BossDown runs.
		return bRangeBreakEffect;
	}

	void CheckTargetAttackMode()
	{
		// Uses the straight-line distance to the target. Within TargetAttack.Distance the boss
		// enters hold mode, and SetStandby then starts the hold cooldown.
		float dist = Vector3.Distance(GetTarget().TransformComponent.position, this.transform.position);

		if (dist <= BossParam.TargetAttack.Distance)
		{
			bHoldOnTargetMode = true;
			SetStandby();
		}
		else
		{
			bHoldOnTargetMode = false;
		}
	}

	void TargetAttackProc()
	{
		// Below the burst HP percentage, for example 30,000 of 100,000 is 30 % against a threshold
		// of 40, the first successful priority raise leaves hold mode. Burst attacks take over
		// after that.
		if ((GetVitality() / MaxVitality) * 100 < BossParam.BurstAttack.BurstAttackHPPercent && CheckActionPriority(BossActPrio.IgnoreRoutine))
		{
			bHoldOnTargetMode = false;
			SetStandby();
			return;
		}

		if ((TargetAttackCoolTime -= Time.deltaTime) <= 0)
		{
			// The cooldown is a random value between WaitMin and WaitMax. An interval penalty
			// applies only when the additive rate is positive: the rate is added, then the result
			// is multiplied by MulRate.
			TargetAttackCoolTime = Random.Range(BossParam.TargetAttack.WaitMin, BossParam.TargetAttack.WaitMax);
			if (AttackIntervalRate > 0)
			{
				TargetAttackCoolTime += AttackIntervalRate;
				if (AttackIntervalMulRate > 0)
					TargetAttackCoolTime *= AttackIntervalMulRate;
			}

			// The attack is picked from cumulative rates. With Attack01Rate 30 and Attack02Rate
			// 50, a roll of 45 passes 30, falls under 80 and picks index 1. A roll above the total
			// picks nothing this cycle, but the cooldown has already been reset.
			float RandValue = Random.Range(0.0f, 100.0f);
			float MinValue = BossParam.TargetAttack.Attack01Rate;

			if (RandValue <= MinValue)
			{
				SetBossAttack(0);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack02Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(1);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack03Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(2);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack04Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(3);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack05Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(4);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack06Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(5);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack07Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(6);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack08Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(7);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack09Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(8);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack10Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(9);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack11Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(10);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack12Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(11);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack13Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(12);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack14Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(13);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack15Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(14);
				return;
			}

			MinValue += BossParam.TargetAttack.Attack16Rate;
			if (RandValue <= MinValue)
			{
				SetBossAttack(15);
				return;
			}
		}
	}

	/// <summary>
	/// スタン中か
	/// </summary>
	/// <returns></returns>
	private bool CheckStripChance()
	{
		// Only the Stun animation state counts; chance time itself is tracked separately through
		// DStat.
		if (GetStat() == SwipeCharAnim.CharStat.Stun )
		{
			return true;
		}
		return false;
	}

	private void ChanceTimeProc()
	{
		switch (ChanceTimeStep)
		{
			case ChanceTimeStat.WaitDownMotion:
				// Waits out the 2.5 s set when chance time began, which covers the lie-down
				// motion.
				if ((ChanceTime -= Time.deltaTime) <= 0)
				{
					ChanceTimeStep = ChanceTimeStat.WaitSpawnTeam;
					ChanceTime = 0.0f;
				}
				break;
			case ChanceTimeStat.WaitSpawnTeam:
				// Lasts one frame and then starts a 1 s grace period before the stun timer begins
				// to count.
				ChanceTimeStep = ChanceTimeStat.WaitChance;
				ChanceTime = 1.0f;
				break;
			case ChanceTimeStat.WaitChance:
				if (ChanceTime > 0.0f)
				{
					ChanceTime -= Time.deltaTime;
					break;
				}

				// After the grace period, StunEffectTime (set by StartStun) drives both the rope
				// breaks and the end of chance time.
				StunEffectTime -= Time.deltaTime;

				//残り時間に合わせてロープを切る
				int breakIndex = (int)StunEffectTime / 2 + 1;
				// The cast runs before the integer division. Starting from BreakTimingIndex 3,
				// StunEffectTime 5.9 gives 5 / 2 + 1 = 3 (no break); 3.9 gives 2, so rope 2
				// breaks; 1.9 gives 1, so rope 1 breaks. At most one rope breaks per frame.
				if (BreakTimingIndex > breakIndex)
				{
					BreakTimingIndex--;
					RopeBreak(BreakTimingIndex);
				}

				// When the stun runs out, the stun and break visuals are removed, the stun ends
				// and the boss turns to face front. A 3.5 s wake-up wait starts, and the wake-up
				// motion plays only if the boss is alive.
				if (StunEffectTime <= 0.0f)
				{
					//スタン用エフェクトの破棄
					SetStunEffect(false);
					SetBreakEffect(false);
					//スタン状態解除
					EndStun(true);
					//起き上がるときに正面を向く
					StartRotationForFront();
					bReserveBreakChance = false;
					ChanceTimeStep = ChanceTimeStat.WaitWakeupMotion;
					ChanceTime = 3.5f;

					if (GetVitality() > 0)
					{
						ChangeStat(SwipeCharAnim.CharStat.Wakeup, 0, 0.0f);
					}

					// A DAMAGE_FIELD power-up shows its visuals again at wake-up; the other
					// power-up types wait until ChanceTimeEnd.
					if (WeaknessPowerUpTime > 0.0f && BossParam.PowerUpType == BossData.BossParam.BossPowerUpType.DAMAGE_FIELD)
					{
						VisibleWeakEffects(true);
					}
				}
				break;
			case ChanceTimeStat.WaitWakeupMotion:
				// After the 3.5 s the chance time ends. In the last second, once and only while
				// the boss is alive, both rope teams are told to vanish; bTeamVanished prevents a
				// second request.
				if ((ChanceTime -= Time.deltaTime) <= 0)
				{
					ChanceTimeStep = ChanceTimeStat.WaitWakeupMotion;
					ChanceTimeEnd();
					if (WeaknessPowerUpTime > 0.0f && BossParam.PowerUpType != BossData.BossParam.BossPowerUpType.DAMAGE_FIELD)
					{
						VisibleWeakEffects(true);
					}
				}
				else if (ChanceTime < 1.0f && GetVitality() > 0 && !bTeamVanished)
				{
					bTeamVanished = true;
					for (int i = 0; i < 2; ++i)
					{
						if (ChanceTimeTeams[i])
						{
							ChanceTimeTeams[i].ChangeMemberStat(SwipeTeam.TeamStat.Vanish);
						}
					}
				}
				break;
		}
	}

	void SpawnRopeTeam()
	{
		// Each of the two slots spawns only if empty. The teams appear 30 units left of and 50
		// ahead of the boss, 15 apart; each gets a rope effect and a SwipeRope.
		bTeamVanished = false;

        Vector3 pos = transform.position;
		pos.x -= 30.0f;
		pos.z += 50.0f;

		for (int i = 0; i < 2; ++i)
		{
			if (!ChanceTimeTeams[i])
			{
				GameObject _chanceTimeTeamOBJ = SwipeBattleScript.SpawnStripTeam(new Vector3(pos.x + i * 15.0f, pos.y, pos.z), 0);
                GameObject ropeEffect = Instantiate(TelretiaAssetBundle.Load("Models/Effects/Eff_Rope01")) as GameObject;
				ropeEffect.name = "Eff_Rope01";

				SwipeRope rope = _chanceTimeTeamOBJ.AddComponent<SwipeRope>();

				ropeEffect.transform.parent = _chanceTimeTeamOBJ.transform;
				ropeEffect.transform.localPosition = Vector3.zero;
				ropeEffect.transform.localRotation = Quaternion.identity;

				if (_chanceTimeTeamOBJ)
				{
					ChanceTimeTeams[i] = _chanceTimeTeamOBJ.GetComponent<SwipeTeam>();
					ChanceTimeTeams[i].bPartsCollecting = true;
					ChanceTimeRopes[i] = rope;

					Vector3 PointD;
					if (i == 0)
					{
						// Team 0 ties to the three RopeRight points and walks to 8 left and 10
						// ahead of the boss; team 1 uses RopeLeft and 8 right. Each rope array
						// must hold at least three entries.
						PointD = new Vector3(transform.position.x - 8, transform.position.y, transform.position.z + 10);
						ChanceTimeRopes[i].SetRope(RopeRight[0].transform, RopeRight[1].transform, RopeRight[2].transform);
					}
					else
					{
						PointD = new Vector3(transform.position.x + 8, transform.position.y, transform.position.z + 10);
						ChanceTimeRopes[i].SetRope(RopeLeft[0].transform, RopeLeft[1].transform, RopeLeft[2].transform);
					}

					// Both teams move to their stand point at speed 80.
					ChanceTimeTeams[i].SetMoveToPos(PointD, 80.0f);
				}
			}
		}
	}

	void RopeBreak(int BreakId)
	{
		// Breaks the same rope index on both sides; an empty slot is skipped.
		for (int i = 0; i < 2; ++i)
		{
			if (ChanceTimeRopes[i])
			{
				ChanceTimeRopes[i].RopeBreak(BreakId);
			}
		}
	}

	private void ChanceTimeEnd()
	{
		// Returns to CoolTime with actions enabled. AttackTimer is not reset here, so the cool
		// time lasts whatever the timer still holds.
		StunEffectTime = 0.0f;

		//ダウン状態解除
		DStat = BossStat.CoolTime;

		bEnableAction = true;

		//ロープの破棄+チームの破棄
		for (int i = 0; i < 2; ++i)
		{
			// Each rope is stopped and its team destroyed before both slots are cleared, so the
			// next stun spawns fresh teams.
			if (ChanceTimeRopes[i])
			{
				ChanceTimeRopes[i].StopRope();
				SwipeBattleScript.DestroyTeam(ChanceTimeTeams[i], true);
				ChanceTimeTeams[i] = null;
				ChanceTimeRopes[i] = null;
			}
		}

		// Re-checks the target distance so the boss can resume hold mode at once.
		CheckTargetAttackMode();

		// A boss whose vitality reached zero during chance time goes down here; otherwise team
		// control is unlocked.
		if (GetVitality() <= 0)
		{
			BossDown();
		}
		else
		{
			SwipeBattleScript.SetLockTeamControl(false);
		}
	}

	/// <summary>
	/// 弱点武器ヒット後の処理
	/// </summary>
	void WeakBreakStunProc()
	{
		switch (ChanceTimeStep)
		{
			case ChanceTimeStat.WaitDownMotion:
				// XL bosses skip the down wait; other bosses wait out the 2.5 s. Both then wait
				// BreakTime in WaitChance.
				if ((ChanceTime -= Time.deltaTime) <= 0 || BossParam.BossSize == BossData.BossParam.BOSS_SIZE.XL)
				{
					//次の状態に移行
					ChanceTimeStep = ChanceTimeStat.WaitChance;
					ChanceTime = BossParam.BreakTime;
				}
				break;
			case ChanceTimeStat.WaitChance:
				// XL bosses wait on StunEffectTime and then drop the stun effect. Others wait on
				// ChanceTime, which holds BreakTime. Both paths then fall through to the shared
				// wake-up code.
				if (BossParam.BossSize == BossData.BossParam.BOSS_SIZE.XL)
				{
					if (StunEffectTime > 0.0f)
					{
						StunEffectTime -= Time.deltaTime;
						break;
					}
					SetStunEffect(false);
				}
				else if (ChanceTime > 0.0f)
				{
					ChanceTime -= Time.deltaTime;
					break;
				}

				SetBreakEffect(false);
				//スタン状態解除
				EndStun(true);
				bWeaknessBreakChance = false;
				//起き上がるときに正面を向く
				StartRotationForFront();
				bReserveBreakChance = false;
				ChanceTimeStep = ChanceTimeStat.WaitWakeupMotion;
				ChanceTime = 3.5f;
				if (GetVitality() > 0)
				{
					ChangeStat(SwipeCharAnim.CharStat.Wakeup, 0, 0.0f);
				}

				// Gives the big-boss forbidden area back its normal shape after the XL stun.
				if( BossParam.BossSize == BossData.BossParam.BOSS_SIZE.XL )
				{
					SwipeBattleScript.forbiddenArea.ChangeBigBossDefault();
				}
				break;
			case ChanceTimeStat.WaitWakeupMotion:
				// XL bosses end chance time on the first wake-up frame; others wait 3.5 s.
				if ((ChanceTime -= Time.deltaTime) <= 0 || BossParam.BossSize == BossData.BossParam.BOSS_SIZE.XL)
				{
					ChanceTimeStep = ChanceTimeStat.WaitWakeupMotion;
					ChanceTimeEnd();
				}
				break;
		}
	}

	void SetCoolTime()
	{
		// A dead boss keeps its down state; otherwise it stands and waits the standard 3 s cool
		// time.
		if (!IsDead())
		{
			ChangeStat(SwipeCharAnim.CharStat.Standby, 0, 0.0f);
			DStat = BossStat.CoolTime;
			AttackTimer = 3.0f;
		}
	}

	//プレイヤー方向に向く
	private void StartRotationForFront()
	{
		// Turns the boss back to yaw 0 over one second. The target is 0 or 360, whichever is
		// nearer: yaw 300 aims at 360 and turns +60, while yaw 40 aims at 0.
		RotTimeBack = 1.0f;
		Vector3 vec = TransformComponent.rotation.eulerAngles;

		RotOldBack = new Vector3(0.0f, vec.y, 0.0f);

		if (vec.y < 180)	RotNowBack = new Vector3(0, 0, 0);
		else RotNowBack = new Vector3(0, 360, 0);

		bRotBack = true;
	}

	private void UpdateRotation()
	{
		if (bRotBack)
		{
			RotTimeBack -= Time.deltaTime;
			if (RotTimeBack <= 0.0f)
			{
				RotTimeBack = 0.0f;
				bRotBack = false;
			}

			// The time runs from 1 to 0, so the lerp from RotNowBack to RotOldBack starts at the
			// old yaw and ends on the target. Pitch and roll are kept from the current rotation.
			Vector3 PointD = Vector3.Lerp(RotNowBack, RotOldBack, RotTimeBack / 1.0f);
			Quaternion quat = new Quaternion();

			PointD.x = TransformComponent.rotation.eulerAngles.x;
			PointD.z = TransformComponent.rotation.eulerAngles.z;

			quat.eulerAngles = PointD;
			TransformComponent.rotation = quat;
		}
	}

	//攻撃できない待機時間
	protected void SetStandby()
	{
		// Hold mode becomes HoldOnTarget with a fresh random cooldown, using the same interval
		// penalty as TargetAttackProc.
		ChangeStat(SwipeCharAnim.CharStat.Standby, 0, 0.0f);

		if (bHoldOnTargetMode)
		{
			DStat = BossStat.HoldOnTarget;

			TargetAttackCoolTime = Random.Range(BossParam.TargetAttack.WaitMin, BossParam.TargetAttack.WaitMax);
			if (AttackIntervalRate > 0)
			{
				TargetAttackCoolTime += AttackIntervalRate;
				if (AttackIntervalMulRate > 0)
					TargetAttackCoolTime *= AttackIntervalMulRate;
			}
		}
		else
		{
            // With the AI stopped, the boss loops in cool time instead of entering Standby, where
            // RoutineProc would pick actions.
            if (DevelopStopAI)
            {
                SetCoolTime();
            }
            else
            {
                DStat = BossStat.Standby;
            }
		}
	}

	/// <summary>
	/// ボス攻撃処理
	/// </summary>
	public override void AttackProc()
	{
		// Dispatches by DStat to the per-attack handlers. CoolTime and every non-attack state do
		// nothing here.
		switch (DStat)
		{
			case BossStat.CoolTime:
				break;
			case BossStat.Attack01:
				Attack01Proc();
				break;
			case BossStat.Attack02:
				Attack02Proc();
				break;
			case BossStat.Attack03:
				Attack03Proc();
				break;
			case BossStat.Attack04:
				Attack04Proc();
				break;
			case BossStat.Attack05:
				Attack05Proc();
				break;
			case BossStat.Attack06:
				Attack06Proc();
				break;
			case BossStat.Attack07:
				Attack07Proc();
				break;
			case BossStat.Attack08:
				Attack08Proc();
				break;
			case BossStat.Attack09:
				Attack09Proc();
				break;
			case BossStat.Attack10:
				Attack10Proc();
				break;
			case BossStat.Attack11:
				Attack11Proc();
				break;
			case BossStat.Attack12:
				Attack12Proc();
				break;
			case BossStat.Attack13:
				Attack13Proc();
				break;
			case BossStat.Attack14:
				Attack14Proc();
				break;
			case BossStat.Attack15:
				Attack15Proc();
				break;
			case BossStat.Attack16:
				Attack16Proc();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Compares what happened since SetBossAttack took its snapshot. For Damage, 50,000 at start
	/// and 44,000 now is 6,000 against a Value of 5,000, so the attack is cancelled. Raid bosses
	/// compare the long raid vitality instead. Combo counts combos gained, WeakPoint needs the
	/// charge to reach WeakDamage, and any other type never cancels.
	/// </summary>
	bool IsAttackCanceled()
	{
		//キャンセルタイプの判定
		switch (CurrentAttackParam.Cancel.Type)
		{
			case BossData.BossParam.AttackCancelType.Damage:
                if (RaidMaxVitality > 0)
                {
                    if (StartRaidVitality - RaidVitality < CurrentAttackParam.Cancel.Value) return false;
                }
                else if (StartVitality - GetVitality() < CurrentAttackParam.Cancel.Value) return false;
                break;
			case BossData.BossParam.AttackCancelType.Combo:
				if (SwipeBattleScript.Combo - StartCombo < CurrentAttackParam.Cancel.Value) return false;
				break;
			case BossData.BossParam.AttackCancelType.WeakPoint:
				if (WeaknessBreakCharge < BossParam.WeakDamage) return false;
				break;
			default:
				return false;
		}
		return true;
	}

	//当たり判定の有効・無効と射撃の処理
	protected virtual void CheckHitEnabled()
	{
		// The elapsed time is AttackTime − AttackTimer. With AttackTime 2, FireShotTime 0.5,
		// HitStartTime 0.8 and HitEndTime 1.4, the shot fires at 0.5 with a flight time of 0.3,
		// the hit box opens at 0.8 and closes at 1.4. The end test comes first so a late frame
		// still closes the box.
		if (BossAttackParam.AttackTime - AttackTimer >= BossAttackParam.HitEndTime)
		{
			//当たり判定無効
			if (bHitEnabled)
			{
				if (AttackCollisionHit)
				{
					AttackCollisionHit.SetAttackEnabled(false);
					AttackEffectSet(EffectTimingType.HitEnd, true);
					AttackEffectSet(EffectTimingType.HitEnd, false);
				}
				bHitEnabled = false;
				bFireShot = false;
			}
		}
		else if (BossAttackParam.AttackTime - AttackTimer >= BossAttackParam.HitStartTime)
		{
            if (!bHitEnabled)
			{
				//当たり判定有効
				if (AttackCollisionHit)
				{
					AttackCollisionHit.SetAttackEnabled(true);
					AttackEffectSet(EffectTimingType.HitStart, true);
					AttackEffectSet(EffectTimingType.HitStart, false);
				}
				bHitEnabled = true;
			}
		}
		//遠距離攻撃の処理
		else if (BossAttackParam.UseFire && BossAttackParam.AttackTime - AttackTimer >= BossAttackParam.FireShotTime && !bFireShot && AttackCollisionHit)
		{
			// Firing requires UseFire and a hit object that is a SwipeBossFire. The shot is aimed
			// at the target's current position and timed to arrive when the hit window opens.
			bFireShot = true;
			(AttackCollisionHit as SwipeBossFire).ShotToTarget(GetTarget().TransformComponent.position, BossAttackParam.HitStartTime - BossAttackParam.FireShotTime);
			AttackEffectSet(EffectTimingType.ShotFire, true);
			AttackEffectSet(EffectTimingType.ShotFire, false);
		}
	}

	//全ボス共通の攻撃処理。個別に処理したい場合はオーバーライドする
	protected virtual void Attack01Proc()
	{
		// Each AttackNNProc defaults to the shared step machine; a derived class can override one
		// attack without touching the others.
		AttackCoreProc();
	}

	protected virtual void Attack02Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack03Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack04Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack05Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack06Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack07Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack08Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack09Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack10Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack11Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack12Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack13Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack14Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack15Proc()
	{
		AttackCoreProc();
	}

	protected virtual void Attack16Proc()
	{
		AttackCoreProc();
	}

	protected virtual void AttackCoreProc()
	{
		// Runs once per attacking frame. Each case sets AttackStep for the next frame, so most
		// transitions take effect one frame later.
		switch (AttackStep)
		{
			//攻撃が設定されていない
			case EAttackStat.None:
				break;
			//攻撃開始
			case EAttackStat.WaitInit:
			{
				//当たり判定無効
				bHitEnabled = false;
				// Every attack starts with the hit box closed and no shot fired.
				bFireShot = false;

				if( CurrentAttackParam.UseIntroAnimations )
				{
					//最初のモーションイベント
					AttackEffectSet(EffectTimingType.Anim1st, true);

					// A weak-point attack uses BossParam.WeakTime as its intro, shows the break
					// gauge, forces time progress and spawns the direction window and charge
					// effect. The normal forbidden range is swapped for a break effect during the
					// charge.
					if( CurrentAttackParam.Cancel.Type == BossData.BossParam.AttackCancelType.WeakPoint )
					{
						AttackIntroTime = BossParam.WeakTime;

						bWeakCharging = true;

						WeaknessBreakCharge = 0.0f;

						ShowBreakGauge();

						SwipeBattleScript.InTimeProgress = true;

						string[] sName = new string[] { "04", "01", "02", "03", };

						// The window asset is chosen by WeakDir − 1, so WeakDir must lie between 1
						// and 4.
						WeaknessWindow = Instantiate(Resources.Load("Effects/System/E_Range03_" + sName[(int)BossParam.WeakDir-1])) as GameObject;
						WeaknessWindow.transform.parent = TransformComponent;
						WeaknessWindow.transform.localPosition = Vector3.zero;

						WeaknessObject = Instantiate(Resources.Load("Effects/Guardian/E_Com_Charge01")) as GameObject;
						WeaknessObject.transform.parent = TransformComponent;
						WeaknessObject.transform.localPosition = Vector3.zero;

						if(RangeEffect)
						{
							RangeEffect.gameObject.SetActive(false);

							RangeBreakEffect = Instantiate(BossRangeBreakEff, this.transform.position, this.transform.rotation) as GameObject;
							RangeBreakEffect.transform.parent = TransformComponent;
							RangeBreakEffect.transform.localPosition = Vector3.zero;

							var para = RangeBreakEffect.GetComponent<ParticleDynamicScaler>();
							if (para != null)
							{
								para.particleScale = ForbiddenRange * 0.1f;
							}
						}

						SwipeBattleScript.CameraShake(CameraShakeParamCharge);
						SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_108", false, true, false);
					}
					else
					{
						//モーション構え時間
						AttackIntroTime = CurrentAttackParam.WaitIntroTime;

						// A normal intro clears any leftover weak-point state so that AddDamage
						// lowers vitality as usual.
						bWeakCharging = false;

						WeaknessBreakCharge = 0.0f;

						DestroyWeakEffects(false);
						HideBreakGauge();

						SwipeBattleScript.InTimeProgress = false;
					}

					AttackStep = EAttackStat.WaitIntroTime;
				}
				else
				{
					// Without intro animations the step goes straight to the event loop, and the
					// weak-point state is cleared the same way.
					AttackStep = EAttackStat.AttackSeqLoop;

					bWeakCharging = false;

					WeaknessBreakCharge = 0.0f;

					DestroyWeakEffects(false);
					HideBreakGauge();

					SwipeBattleScript.InTimeProgress = false;
				}
			}
			break;
			//構え中の攻撃キャンセル判定
			case EAttackStat.WaitIntroTime:
			{
				// The intro ran out without a cancel. A weak-point charge that was not broken
				// makes the boss power up; then the attack events start.
				if (AttackIntroTime <= 0)
				{
					//攻撃キャンセル判定が出なかった場合
					AttackStep = EAttackStat.AttackSeqLoop;

					if( bWeakCharging )
					{
						// The power-up lasts BossParam.PowerUpTime. PowerUpValue1 and
						// PowerUpValue2 mean an additive amount and a rate for ATTACK_UP and
						// DAMAGE_REDUCTION, and an interval and per-pulse damage for DAMAGE_FIELD.
						WeaknessPowerUpTime = BossParam.PowerUpTime;
						WeaknessPowerUpType = BossParam.PowerUpType;

						string effectField = string.Empty;
						string effectPath = string.Empty;
						switch( WeaknessPowerUpType )
						{
							case BossData.BossParam.BossPowerUpType.ATTACK_UP:
								WeaknessPowerAddAttack = BossParam.PowerUpValue1;
								WeaknessPowerAttackRate = BossParam.PowerUpValue2;
								effectPath = "E_Com_PowerUp01";
								effectField = string.Empty;
								break;
							case BossData.BossParam.BossPowerUpType.DAMAGE_REDUCTION:
								WeaknessPowerDamageReduct = BossParam.PowerUpValue1;
								WeaknessPowerReductRate = BossParam.PowerUpValue2;
								effectPath = "E_Com_Reduction01";
								effectField = string.Empty;
								break;
							case BossData.BossParam.BossPowerUpType.DAMAGE_FIELD:
								WeaknessPowerFieldInterval = BossParam.PowerUpValue1;
								WeaknessPowerFieldDamage = BossParam.PowerUpValue2;
								// Arms the first field pulse one full interval from now.
								WeaknessPowerAddDamageInterval = WeaknessPowerFieldInterval;
								effectPath = string.Empty;
								effectField = "_Aura01";
								break;
						}

						// The charge effect is replaced by the power-up effect, if that type has
						// one.
						Destroy(WeaknessObject);

						if( effectPath != string.Empty )
						{
							WeaknessObject = Instantiate(Resources.Load("Effects/Guardian/" + effectPath)) as GameObject;
							WeaknessObject.transform.parent = TransformComponent;
							WeaknessObject.transform.localPosition = Vector3.zero;
						}

						if( effectField != string.Empty )
						{
							// Without an element-specific name from GetAuraName, the aura asset
							// name uses the first four characters of the object name: an object
							// named "ABCD_x" gives "E_ABCD_Aura01". The object name must be at
							// least four characters long.
							string elementName = GetAuraName( effectField );

	                        if (elementName == null)
	                        {
		                        effectField = "E_" + this.name.Substring(0, 4) + effectField;
	                        }
	                        else
							{
								effectField = "E_" + elementName + effectField;
							}

							WeaknessAuraEffect = Instantiate(Resources.Load("Effects/Guardian/" + effectField)) as GameObject;
							WeaknessAuraEffect.transform.parent = TransformComponent;
							WeaknessAuraEffect.transform.localPosition = Vector3.zero;
						}

						WeaknessChargeCompEffect = Instantiate(Resources.Load("Effects/Guardian/E_Com_ChargeComp01")) as GameObject;
						WeaknessChargeCompEffect.transform.parent = TransformComponent;
						WeaknessChargeCompEffect.transform.localPosition = Vector3.zero;

						// Plays the break-failed animation and the break camera shake to signal
						// that the charge was not stopped.
						SwipeBattleScript.m_battle_properties.PlayBreakFailedAnimation(TransformComponent.position, null);
						SwipeBattleScript.CameraShake(CameraShakeParamBreak);
						SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_203", false, true, false);
					}

					// Clears the weak-point state in both cases; DestroyWeakEffects(false) keeps
					// the power-up visuals just spawned.
					bWeakCharging = false;

					WeaknessBreakCharge = 0.0f;

					DestroyWeakEffects(false);
					HideBreakGauge();
					SwipeBattleScript.InTimeProgress = false;
				}
				else if (IsAttackCanceled())
				{
					// A weak-point cancel sets bWeaknessBreakChance and ends in a stun; any other
					// cancel just ends the attack.
					if( CurrentAttackParam.Cancel.Type == BossData.BossParam.AttackCancelType.WeakPoint )
					{
						AttackStep = EAttackStat.WaitEndMotionToBreak;

						bWeaknessBreakChance = true;

						SwipeBattleScript.m_battle_properties.PlayBreakSuccessAnimation(TransformComponent.position, null);
						SwipeBattleScript.CameraShake(CameraShakeParamBreak);
						SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_211", false, true, false);
					}
					else
					{
						AttackStep = EAttackStat.WaitEndMotion;
					}

					// Every effect of the current attack is forced off and all weak-point visuals
					// are removed, so the break leaves no charge effects behind.
					AttackEffectSet(EffectTimingType.Force, false);

					bWeakCharging = false;

					WeaknessBreakCharge = 0.0f;

                    DestroyWeakEffects (true);
					HideBreakGauge();
					SwipeBattleScript.InTimeProgress = false;
				}
				// Decrements after the checks, so the intro timeout is seen on the following
				// frame. The gauge refreshes on every intro frame.
				AttackIntroTime -= Time.deltaTime;
				UpdateBreakGauge();
			}
			break;
			//登録された攻撃イベントを順次処理していく
			case EAttackStat.AttackSeqLoop:
			{
				//イベントをセットする
				SetBossSubAttack();

				// SetBossSubAttack has loaded event BossAttackIndex. next stays true when the
				// attack motion should start this frame.
				bool next = true;

				//先行モーションが要求されている場合
				if (BossAttackParam.SubParam.SubActionType != BossData.BossParam.ESubActionType.None)
				{
					switch (BossAttackParam.SubParam.SubActionType)
					{
						case BossData.BossParam.ESubActionType.Rotation:
							// Rotation turns the yaw by Value0 degrees from the current heading.
							Vector3 vec = transform.rotation.eulerAngles;
							SubAttackRotStart = new Vector3(0, vec.y, 0);
							SubAttackRotEnd = new Vector3(0, vec.y + BossAttackParam.SubParam.Value0, 0);
							break;
						case BossData.BossParam.ESubActionType.Move:
							Vector3 pos = transform.position;
							SubAttackRotStart = new Vector3(pos.x, pos.y, pos.z);

							// Move shifts x by Value0 and z by Value1 after the distance
							// modifiers: Value1 10 with rate −4 and multiplier 1.5 gives (10 − 4)
							// × 1.5 = 9, and a rate of −15 clamps to 0 before the multiply.
							float moveZ = BossAttackParam.SubParam.Value1;
							if( MoveAttackDistRate != 0.0f || MoveAttackDistMulRate != 1.0f )
							{
								moveZ += MoveAttackDistRate;
								if( moveZ < 0.0f )
								{
									moveZ = 0.0f;
								}
								moveZ *= MoveAttackDistMulRate;
							}
							SubAttackRotEnd = new Vector3(pos.x + BossAttackParam.SubParam.Value0, pos.y, pos.z + moveZ);
							break;
					}

					// SubActionProc consumes these two values in WaitReaction or WaitAttack.
					SubActionTime = BossAttackParam.SubParam.Time;
					SubActionDelay = BossAttackParam.SubParam.Delay;

					//攻撃と同時でなければ先行モーションを先に行う
					if( !BossAttackParam.SubParam.WithAttack )
					{
						// A sub action that does not run with the attack takes up this event on
						// its own: the boss cross-fades to standby over the sub-action time and no
						// attack motion plays.
						next = false;

						AnimScript.AnimPlay("Standby01", false, SubActionTime);
					}
				}

				if( next )
				{
					// Starts the event: the timer gets AttackTime, the motion plays and Anim2nd
					// effects start and stop. The camera shake indexes CameraShakeParam by
					// ActionIndex, so ActionIndex must stay within its eight entries.
					AttackTimer = BossAttackParam.AttackTime;
					AnimScript.AnimPlay(AttackMotionAnimStr, false, 0.3f);
					AttackStep = EAttackStat.WaitAttack;

					//攻撃演出
					AttackEffectSet(EffectTimingType.Anim2nd, true);
					AttackEffectSet(EffectTimingType.Anim2nd, false);

					SwipeBattleScript.CameraShake(CameraShakeParam[BossAttackParam.ActionIndex]);
					if( AttackSEName.Length > 0 )
					{
						SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(AttackSEName, false, true, false);
					}
				}
				else
				{
					AttackStep = EAttackStat.WaitReaction;
				}
			}
			break;
			//先行モーションが終わるまで待つ
			case EAttackStat.WaitReaction:
			{
				// When the sub action finishes, WaitAttack starts with a zero timer and moves to
				// the next event on its next frame, so a sub-action-only event never opens a hit
				// window.
				SubActionProc();

				if (SubActionTime <= 0)
				{
					AttackStep = EAttackStat.WaitAttack;
					AttackTimer = 0;
				}
			}
			break;
			//攻撃時間を待つ
			case EAttackStat.WaitAttack:
			{
				// The sub action keeps running during the attack, which is how WithAttack moves
				// happen while hitting.
				SubActionProc();
				CheckHitEnabled();
				if (AttackTimer <= 0)
				{
					// After the last event the attack ends and AttackEnd effects stop; otherwise
					// the hit box and forced effects are cleared before the next event loads.
					BossAttackIndex++;
					if (BossAttackIndex >= CurrentAttackParam.AttackBaseParam.Length)
					{
						AttackStep = EAttackStat.WaitEndMotion;

						AttackEffectSet(EffectTimingType.AttackEnd, false);
					}
					else
					{
						//次の攻撃イベントへ
						AttackStep = EAttackStat.AttackSeqLoop;
						EndAttackHitAndEffects();
					}
				}
				else
				{
					AttackTimer -= Time.deltaTime;
				}
			}
			break;
			//攻撃モーション終了
			case EAttackStat.WaitEndMotion:
			{
				// EndAttack pops the pushed intro state, puts the boss in standby and sets
				// AttackStep to None, which makes this run once.
				EndAttack();
			}
			break;
			//攻撃モーション終了後ブレイク
			case EAttackStat.WaitEndMotionToBreak:
			{
                // bWeakCharging was already cleared, so StartStun goes ahead. Update then sees the
                // stun with bWeaknessBreakChance set and runs WeakBreakStunProc for BreakTime.
                EndAttack();
                StartStun(BossParam.BreakTime);
			}
			break;
		}
	}

	public virtual string GetAuraName(string effectField)
	{
		// Returning null makes AttackCoreProc build the aura name from the object name; a derived
		// class can return an element prefix instead.
		return null;
	}

    /// <summary>
    /// 弱点攻撃エフェクトの削除
    /// </summary>
    /// <param name="isAll"></param>
	void DestroyWeakEffects(bool isAll=false)
	{
		// Removing the direction window also restores the forbidden range that the weak-point
		// intro hid. With isAll, the charge or power-up, charge-complete and aura effects go too,
		// so callers pass false when a running power-up must keep its visuals.
		if( WeaknessWindow != null )
		{
			Destroy(WeaknessWindow);
			WeaknessWindow = null;

			if(RangeEffect)
			{
				RangeEffect.gameObject.SetActive(true);

				if(RangeBreakEffect != null)
				{
					Destroy(RangeBreakEffect);
					RangeBreakEffect = null;
				}
			}
		}
		if(isAll)
		{
			if( WeaknessObject != null )
			{
				Destroy(WeaknessObject);
				WeaknessObject = null;
			}
			if( WeaknessChargeCompEffect != null )
			{
				Destroy(WeaknessChargeCompEffect);
				WeaknessChargeCompEffect = null;
			}
			if( WeaknessAuraEffect != null )
			{
				Destroy(WeaknessAuraEffect);
				WeaknessAuraEffect = null;
			}
		}
	}

    /// <summary>
    /// 弱点エフェクトの可視性を設定する
    /// </summary>
    /// <param name="isEnable"></param>
	void VisibleWeakEffects(bool isEnable)
	{
		// Toggles every weak-point object that exists, so power-up visuals can be hidden during a
		// stun and shown at wake-up without being rebuilt.
		if ( WeaknessWindow != null )
		{
			WeaknessWindow.SetActive(isEnable);
			if(RangeEffect)
			{
				RangeEffect.gameObject.SetActive(isEnable);

				if(RangeBreakEffect != null)
				{
					RangeBreakEffect.SetActive(isEnable);
				}
			}
		}
		if ( WeaknessObject != null )
		{
			WeaknessObject.SetActive(isEnable);
		}
		if( WeaknessAuraEffect != null )
		{
			WeaknessAuraEffect.SetActive(isEnable);
		}
	}

	/// <summary>
 	/// 先行モーションの処理
 	/// </summary>
	void SubActionProc()
	{
		// Nothing moves while SubActionDelay remains, and SubActionTime only starts falling after
		// the delay.
		if (SubActionDelay > 0)
		{
			SubActionDelay -= Time.deltaTime;
		}
		else
		{
			switch (BossAttackParam.SubParam.SubActionType)
			{
				case BossData.BossParam.ESubActionType.None:
					break;
				case BossData.BossParam.ESubActionType.Rotation:
					// SubActionTime / SubParam.Time falls from 1 to 0, so the lerp from end to
					// start begins at the start value. Vector3.Lerp clamps t, so overshooting
					// frames land exactly on the end: with Time 1 and 0.25 remaining the boss is
					// 75 % of the way.
					Vector3 point = Vector3.Lerp(SubAttackRotEnd, SubAttackRotStart, SubActionTime / BossAttackParam.SubParam.Time);
					Quaternion quat = new Quaternion();
					point.x = transform.rotation.eulerAngles.x;
					point.z = transform.rotation.eulerAngles.z;
					quat.eulerAngles = point;
					transform.rotation = quat;
					break;
				case BossData.BossParam.ESubActionType.Move:
					Vector3 point2 = Vector3.Lerp(SubAttackRotEnd, SubAttackRotStart, SubActionTime / BossAttackParam.SubParam.Time);
					point2.y = transform.position.y;

					// The move never brings the boss closer in z than TargetAttack.Distance to the
					// target and never pushes it behind its spawn z.
					if(GetTarget().TransformComponent.position.z - point2.z < BossParam.TargetAttack.Distance)
					{
						point2.z = GetTarget().TransformComponent.position.z - BossParam.TargetAttack.Distance;
					}

					//初期位置より後ろには下がらない
					if(point2.z < JumpBackDefaultPosition.z)
					{
						point2.z = JumpBackDefaultPosition.z;
					}

					transform.position = point2;
					break;
			}

			SubActionTime -= Time.deltaTime;
		}
	}

	/// <summary>
 	/// 攻撃終了の共通処理
 	/// </summary>
	void EndAttack()
	{
		// Weak-point state is cleared on every call. Hit, effect and state cleanup run only when
		// an attack step is active, which makes repeated calls harmless.
		bFirstAction = false;

		bWeakCharging = false;

		WeaknessBreakCharge = 0.0f;

		DestroyWeakEffects(false);
		HideBreakGauge();
		SwipeBattleScript.InTimeProgress = false;

		if (AttackStep != EAttackStat.None)
		{
            EndAttackHitAndEffects();
            EndAttackResetTargetting();

			//ステップ初期化
			AttackStep = EAttackStat.None;

			if (!IsDead())
			{
				// Pops the intro state pushed by SetBossAttack and then stands the boss, or puts
				// it in hold mode or cool time.
				PopCharStat();
				SetStandby();
			}
		}
	}

    /// <summary>
    /// Empty by default; a derived class can reset its own targeting when an attack ends.
    /// </summary>
    protected virtual void EndAttackResetTargetting()
    {
    }

	/// <summary>
	/// 攻撃の当たりとエフェクトの消去
	/// </summary>
    protected virtual void EndAttackHitAndEffects()
    {
		// Closes the hit box if it is open, forces every current effect off and clears the attack
		// counters.
		if (bHitEnabled)
		{
			if (AttackCollisionHit)
			{
				AttackCollisionHit.SetAttackEnabled(false);
				bFireShot = false;
			}
			bHitEnabled = false;
		}
		IsFireOn = false;

		AttackEffectSet(EffectTimingType.Force, false);

		AttackCounter01 = 0;
		AttackCounter02 = 0;
		AttackCounter03 = 0;
		AttackCounter04 = 0;
		AttackCounter05 = 0;
		AttackCounter06 = 0;
		AttackCounter07 = 0;
		AttackCounter08 = 0;
    }

	/// <summary>
	/// パワーアップ時間の処理
	/// </summary>
	/// <returns></returns>
	private bool WeakPowerUpProc()
	{
		// Counts the power-up down. On the expiry frame it resets every modifier to neutral,
		// removes all weak-point visuals and returns true.
		if( WeaknessPowerUpTime > 0.0f )
		{
			WeaknessPowerUpTime -= Time.deltaTime;

			if( WeaknessPowerUpTime <= 0.0f )
			{
				WeaknessPowerUpTime = 0.0f;
				WeaknessPowerAddAttack = 0.0f;
				WeaknessPowerAttackRate = 1.0f;
				WeaknessPowerDamageReduct = 0.0f;
				WeaknessPowerReductRate = 1.0f;
				WeaknessPowerFieldInterval = 0.0f;
				WeaknessPowerFieldDamage = 1.0f;
				WeaknessPowerAddDamageInterval = 0.0f;

				DestroyWeakEffects(true);
				return true;
			}

			// DAMAGE_FIELD pulses every interval while the boss is alive; with an interval of 2,
			// teams in range are hit every 2 s.
			if( WeaknessPowerAddDamageInterval > 0.0f )
			{
				WeaknessPowerAddDamageInterval -= Time.deltaTime;
				if( WeaknessPowerAddDamageInterval <= 0.0f )
				{
					if( !IsDead() )
					{
						WeakPowerUpRangeDamageProc();
					}
					WeaknessPowerAddDamageInterval = WeaknessPowerFieldInterval;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 移動処理
	/// </summary>
	public override void MoveProc()
	{
	}

	/// <summary>
	/// 目標の方向を４方向のインデックスで求める
	/// </summary>
	/// <returns></returns>
	public override int CalcRotIndex(Transform PointD)
	{
		// Turns the direction to PointD into a quadrant relative to facing. deg = target yaw − own
		// yaw + 45 + 360, wrapped below 360, then divided by 90: straight ahead gives 45 → 0,
		// right 90° gives 135 → 1, behind gives 225 → 2, left gives 315 → 3. Both yaws lie in
		// 0–360, so deg is always positive.
		Vector3 v;
		float deg = 0.0f;
		v = (PointD.position - transform.position).normalized;

		Quaternion toRotation = Quaternion.LookRotation(v);
		deg = toRotation.eulerAngles.y - transform.rotation.eulerAngles.y + 45 + 360;
		while (deg >= 360) deg = deg - 360;
		int _rotType = (int)(deg / 90);
		return _rotType;
	}

	/// <summary>
	/// ボスがダメージを受けた時
	/// </summary>
	public override float AddDamage( DamageData data )
	{
        // Once the battle has ended, the current vitality is returned untouched; a boss outside
        // the active rampart takes nothing.
        if (SwipeBattleScript.IsBattleEnded())
        {
            return GetVitality();
        }

		if (!IsActiveRampartNo(SwipeBattleScript.CurrentRampartNo))
		{
			return 0;
		}

        var optimizedData = data;
		// The PvP guardian reduction comes first, then the power-up reduction outside chance time.
		// 1,000 damage with DamageRate 20 becomes 800, then 350 with reduct 100 and rate 0.5.
		optimizedData.EDamage = CalcGuardianSkillReducedDamage(optimizedData.EDamage);
		if (!IsChanceTime())
		{
			optimizedData.EDamage = Mathf.Max(0.0f, optimizedData.EDamage - WeaknessPowerDamageReduct);
			optimizedData.EDamage = optimizedData.EDamage * WeaknessPowerReductRate;
		}

		// A tutorial that keeps the boss alive caps the hit at vitality − 1.
		if (SwipeBattleScript.tutorial != null && SwipeBattleScript.tutorial.IsBossNotDie() && optimizedData.EDamage >= GetVitality()) optimizedData.EDamage = GetVitality() - 1.0f;

		// Impact hits add to the jump-back counter unless a weak-point charge is running. A combo
		// of zero first resets the jump-back and combo-stun counters. The counter takes the damage
		// before the avoid flags below can zero it.
		if (optimizedData.EStartImpact && bWeakCharging == false)
		{
			if (SwipeBattleScript.Combo == 0)
			{
				JumpBackCounter = 0;
				ComboJumpbackCount = 0;
			}
			JumpBackCounter += optimizedData.EDamage;
		}

		if( SwipeBattleScript.HomeTeam != null && SwipeBattleScript.HomeTeam.ChocoManager != null )
		{
			if( PlayerNumber == 0 && SwipeBattleScript.HomeTeam.ChocoManager.IsAvoidBossAttack2 ||
			    PlayerNumber == 1 && SwipeBattleScript.HomeTeam.ChocoManager.IsAvoidBossAttack1 )
			{
				optimizedData.EDamage = 0.0f;
			}
		}

		// During a weak-point charge the hit only builds charge; vitality is untouched and the
		// stun and routine counters are skipped.
		if (bWeakCharging)
		{
			optimizedData.EDamage = Mathf.Ceil(optimizedData.EDamage);
			return WeakAddDamage(optimizedData);
		}

        int dmg = 0;
        int combo = SwipeBattleScript.Combo;
        float vitality = GetVitality();
        float ret;
        // Raid HP bosses use LongAddDamage and measure the damage on the long raid vitality; other
        // bosses use the base damage path and measure the vitality drop.
        if (RaidMaxVitality > 0)
        {
            long vitalityRaid = RaidVitality;

            ret = LongAddDamage(optimizedData);
            dmg = (int)(vitalityRaid - RaidVitality);
        }
        else
        {
		    ret = base.AddDamage(optimizedData);
        }

        if (SwipeBattleScript.IsRaid())
        {
            if (RaidMaxVitality > 0)
            {
                SwipeBattleScript.SetUnitDamage(0, dmg);
            }
            else
            {
                SwipeBattleScript.SetUnitDamage(0, (int)(vitality - ret));
            }
        }

		// The damage dealt counts toward the Damaged routine condition that RoutineProc checks.
		if (RaidMaxVitality > 0)
		{
			RoutineDamaged += dmg;
		}
		else
		{
			RoutineDamaged += (int)(vitality - ret);
		}

		// The combos gained during this hit count toward the stun. With StunComboCount 30, a count
		// of 28 and the combo going from 10 to 13 give 31, which starts a stun lasting
		// BossParam.ChanceTime. Hits during chance time reset the count.
		if (optimizedData.EStartImpact && bWeakCharging == false && ret > 0 && DStat != BossStat.Down)
		{
			if( DStat != BossStat.ChanceTime )
			{
				ComboJumpbackCount += SwipeBattleScript.Combo - combo;
				if( ComboJumpbackCount >= StunComboCount )
				{
					StartStun(BossParam.ChanceTime);

					if( SwipeBattleScript.tutorial != null )
					{
						SwipeBattleScript.tutorial.StartCheck_StunCombo();
					}
				}
			}
			else
			{
				ComboJumpbackCount = 0;
			}
		}

		// A surviving boss wakes from sleep, clears the attacker's hate and runs the hit's attack
		// effects; a hit that empties vitality calls BossDown.
		if (DStat != BossStat.Down)
		{
			if (IsSleeping())
			{
				EndSleep(true);
			}

			if (ret > 0)
			{
				//攻撃者がいた場合は相手のヘイトを切る
				if (optimizedData.EAttacker != null)
				{
					optimizedData.EAttacker.ClrHate();
				}

				if (optimizedData.EAttackEffectList != null)
				{
					foreach (AttackEffect ch in optimizedData.EAttackEffectList) {
						ch.Check (this);
					}
				}
			}
			else
			{
				BossDown();
			}

			if( SwipeBattleScript.tutorial != null )
			{
				SwipeBattleScript.tutorial.StartCheck_BossVitality( GetVitality() / GetMaxVitality() );
			}
		}

		return ret;
	}

    private float LongAddDamage( DamageData data )
    {
		// Raid counterpart of the base damage path: down, inactive or dead bosses take nothing,
		// and player number 1 reports impact hits to the combo counter.
		if (SwipeBattleScript.IsBattleEnded())
		{
			return GetVitality();
		}
		if (GetStat() == SwipeCharAnim.CharStat.Down || !IsActiveRampartNo(SwipeBattleScript.CurrentRampartNo) || IsDead())
		{
			return 0;
		}

		float _Vitality = GetVitality();

		if (PlayerNumber == 1 && data.EStartImpact)
		{
			SwipeBattleScript.AddCombo(this, _Vitality, vitality <= 0.0f, data.EAttacker);
		}

		if (vitality > 0)
		{
			// Damage is rounded up before it is applied.
			data.EDamage = Mathf.Ceil(data.EDamage);

			if ( data.EShowDamagePop ) AddDamagePop(data, false);

			if (RaidMaxVitality > 0)
			{
				// The integer damage is taken from the long raid vitality, which floors at 0, and
				// the float vitality mirrors it so GetVitality and IsDead agree.
				RaidVitality -= (int)data.EDamage;

				if (RaidVitality < 0) RaidVitality = 0;

				vitality = RaidVitality;
			}
			else
			{
				vitality -= data.EDamage;
			}

			//体力０以下だったら・・・
			if (vitality <= 0)
			{
				// At zero the boss enters the Down animation and any stun ends; the caller's
				// BossDown does the rest.
				vitality = 0;
				ChangeStat(SwipeCharAnim.CharStat.Down, 0, 0.0f);
				EndStun(true);
			}
			else if (IsDragon() && data.EAttacker != null)
			{
				//ダメージをくらう度に減速する
				CalcMoveSpeedPenalty( data.EAttacker.MoveSpeedPenalty );
			}
		}
		return vitality;
	}

	public float WeakAddDamage(DamageData data)
	{
		if (SwipeBattleScript.IsBattleEnded())
		{
			return GetVitality();
		}
		if (GetStat() == SwipeCharAnim.CharStat.Down || !IsActiveRampartNo(SwipeBattleScript.CurrentRampartNo) || IsDead())
		{
			return 0;
		}

		//弱点方向と弱点ユニットの判定を行う
		if( data.EAttacker != null )
		{
			// CalcRotIndex returns 0 to 3 and the + 1 puts it in WeakDir's 1 to 4 range. Charge
			// grows only when the attacker stands on the weak side and is one of the two weak unit
			// types; any other hit, or one with no attacker, shows as zero.
			int WeakDirIndex = CalcRotIndex( data.EAttacker.TransformComponent ) + 1;
			if( WeakDirIndex == (int)BossParam.WeakDir &&
				( BossParam.WeakUnit1 == data.EAttacker.UnitType || BossParam.WeakUnit2 == data.EAttacker.UnitType ) )
			{
				WeaknessBreakCharge += data.EDamage;
			}
			else
			{
				data.EDamage = 0.0f;
			}
		}
		else
		{
			data.EDamage = 0.0f;
		}

		if( data.EShowDamagePop ) AddDamagePop(data, true);

		// Vitality never changes here, so AddDamage's return reports no loss.
		return GetVitality();
	}

	/// <summary>
	/// Raises damage pops 10 units above the boss; the Miss pops in this class use the same offset.
	/// </summary>
	protected override float GetDamagePopOffset()
	{
		return 10.0f;
	}

	/// <summary>
	/// The cap on simultaneous damage pops comes from the battle's dragon setting.
	/// </summary>
	protected override int GetDamagePopShowMax()
	{
		return SwipeBattleScript.DragonDamagePosShowMax;
	}

	/// <summary>
	/// Hit effects are raised by the same 10 units as the damage pops.
	/// </summary>
	public override float GetHitEffectOffset()
	{
		return 10.0f;
	}

	//ボスの登場演出
	public void BossAppear()
	{
		//演出開始時間をリセットする
		AppearActionCounter = 0.0f;
		// AppearEndCounter gives a 0.1 s grace once an end is requested; Update watches these
		// values while DStat is Appear.
		AppearEndCounter = 0.1f;
		bRequestAppearEnd = false;
		DStat = BossStat.Appear;

		// Plays the appear motion and then the standby loop to follow it.
		AnimScript.AnimPlay(AppearAnim, false, 0.0f);
		AnimScript.AnimPlay("Standby01", true, 0.3f);

		if (SwipeBattleScript.IsRaid() && RaidInBossEff != null && RaidInBossEffect != null)
		{
			RaidInBossEffect.SetActive(true);
		}

		// The forbidden range stays hidden until BossAppearEnd.
		if(RangeEffect)
		{
			RangeEffect.SetActive(false);
		}

        // Team control, the GUI, the camera and the buttons are all locked until BossAppearEnd
        // releases them.
        SwipeBattleScript.SetLockTeamControl(true);
		SwipeBattleScript.GUIPause();
		SwipeBattleScript.SetCameraControlLock(true);
        SwipeBattleScript.CameraScript.SetEnabled(false);
		SwipeBattleScript.SetButtonActive(false);

		SingletonMonoBehaviour<SoundPlayer>.Instance.Init(SoundPlayer.VOLUME_TYPE.BATTLE, false);

		// The appear sound's clip length tells the tutorial how long to wait.
		AudioSource bossAppearSE = SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(this.GetAppearSEName(), false, true, false);

		if (SwipeBattleScript.tutorial != null)
		{
			SwipeBattleScript.tutorial.StartCheck_BossAppearEnd(bossAppearSE.clip.length);
		}

		// Raid big bosses already showed their gauge in InitParameters.
		if (!SwipeBattleScript.IsRaid() || !SwipeBattleScript.isBigBossMode)
		{
			SetHPGauge();
		}
	}

	private void BossAppearEnd()
	{
		// Cross-fade is off only around the standby play, so it starts without blending, and on
		// again for later motions.
		AnimScript.SetAnimationCrossFade(false);
		AnimScript.AnimPlay("Standby01", false, 0.3f);

		// The normal 3 s cool time is replaced by FirstWaitTime so the first action comes sooner
		// after the entrance.
		SetCoolTime();
		AttackTimer = FirstWaitTime;

		AnimScript.SetAnimationCrossFade(true);

		if(RangeEffect)
		{
			RangeEffect.SetActive(true);
		}

		SwipeBattleScript.SetLockTeamControl(false);
		SwipeBattleScript.GUIResume();
		SwipeBattleScript.SetCameraControlLock(false);
		SwipeBattleScript.SetButtonActive(true);
	}

	protected void BossDown()
	{
		//ダウンした時
		WeaknessPowerUpTime = 0.0f;
		bWeakCharging = false;
		DestroyWeakEffects(true);
		SwipeBattleScript.InTimeProgress = false;

        // パーティクルを非表示にしないと残ることがある
        HideParticles();

		//チャンスタイム演出中にダウンしたら
		if( StunEffectTime > 0.0f)
		{
			// Dying during a stun breaks every rope still standing, from BreakTimingIndex − 1 down
			// to 0, and destroys the rope teams.
			while( BreakTimingIndex > 0 ){
				BreakTimingIndex--;
				RopeBreak(BreakTimingIndex);
			}
			for (int i = 0; i < ChanceTimeTeams.Length; ++i)
			{
				if (ChanceTimeTeams[i])
				{
					ChanceTimeRopes[i].StopRope();
					SwipeBattleScript.DestroyTeam(ChanceTimeTeams[i], false);
					ChanceTimeTeams[i] = null;
				}
			}
			StunEffectTime = 0.0f;
		}

		// Closes any open hit box and forces attack effects off in both branches.
		EndAttackHitAndEffects();

		// An invasion boss, a boss that is not the last, or a boss not in the last wave goes down
		// without ending the battle; the else branch handles the final defeat.
		if (SwipeBattleScript.IsInvasionBattle() || !SwipeBattleScript.IsLastBoss( this.RampartNo ) || !SwipeBattleScript.IsLastWave( WaveNo ) )
		{
			AttackStep = EAttackStat.None;

			SwipeBattleScript.CameraShake(null);

			//エフェクト消去
			SetStunEffect(false);
			SetBreakEffect(false);

			EndStun(true);

			DStat = BossStat.Down;

			// Marks the range as broken so range knockback stops for the dead boss.
			bRangeBreakEffect = true;

			if(RangeEffect)
			{
				RangeEffect.gameObject.SetActive(false);
			}

			// Invasion defeat relaxes the sortie limit and can raise the wall's HP through the
			// guardian skill. Other battles let the wave manager check for the end and hide the
			// life gauge when the next wave has no boss.
			if (SwipeBattleScript.IsInvasionBattle())
			{
				SwipeBattleScript.DefeatInvasionBoss( this );
				SwipeBattleScript.SetGuardianSkillSortieLimit( 1.0f );

				SetGuardianSkillWallVitalityUp();
			}
			else
			{
				//ウェーブのボス撃破チェックを行う
				WaveManager wm = SwipeBattleScript.GetEnableWaveManager();
				if (wm)
				{
					wm.DestructionEndCheck();
				}

				if (!SwipeBattleScript.IsWaveBossBattle(WaveNo + 1))
				{
                    SwipeBattleScript.m_battle_properties.ShowLifeGauge(false, () => { });
				}
			}
			// For player number 1 the battle's forbidden area is enabled, reset and moved to this
			// boss's position.
			if (!SwipeBattleScript.IsInvasionBattle() && SwipeBattleScript.forbiddenArea && PlayerNumber == 1)
			{
				SwipeBattleScript.forbiddenArea.SetEnable(true);

				SwipeBattleScript.forbiddenArea.InitBreak();

				SwipeBattleScript.forbiddenArea.ChangeForbiddenPosition(TransformComponent.position, this, true);
			}
		}
		else
		{
			// The final defeat removes all teams and gauges, locks controls and camera, plays the
			// death motion and sound, stops the music and starts the win sequence.
			SwipeBattleScript.EndCharge(0);

			AnimScript.SetAnimationCrossFade(false);
			AnimScript.AnimPlay("Standby01", false, 0.3f);
			AnimScript.SetAnimationCrossFade(true);

			if( BossParam.BossSize == BossData.BossParam.BOSS_SIZE.XL )
			{
				// XL bosses play the vanish and strip motions; others play down and down-idle.
				AnimScript.AnimPlay(AnimScript.AnimVanish, false, 0.3f);
				AnimScript.AnimPlay(AnimScript.AnimStrip, true, 0.3f);
			}
			else
			{
				AnimScript.AnimPlay(AnimScript.AnimDown, false, 0.3f);
				AnimScript.AnimPlay(AnimScript.AnimDownIdle, true, 0.3f);
			}

			DestroyHPGauge();

			DevelopEndCounter	= 0;

			DStat = BossStat.Down;

			if (!string.IsNullOrEmpty(GetDieSEName())) { SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(GetDieSEName(), false, true, true); }

			SwipeBattleScript.CameraShake(null);

			//スタン用、ブレイクチャンス用エフェクト消去
			SetStunEffect(false);
			SetBreakEffect(false);

			EndStun(true);

			//範囲エフェクトの消去
			if(RangeEffect)
			{
				RangeEffect.SetActive(false);
			}

			SwipeBattleScript.m_battle_properties.ChargeGaugeValue = 0.0f;

			SwipeBattleScript.DestroyTeamAll();
			TargetScript.DestroyHPGauge();

            SwipeBattleScript.SetLockTeamControl(true);
			SwipeBattleScript.GUIPause();
			SwipeBattleScript.SetCameraControlLock(true);
            SwipeBattleScript.CameraScript.SetEnabled(false);
            SwipeBattleScript.CameraScript.enabled = false;
			SwipeBattleScript.SetButtonActive(false);

			SwipeBattleScript.m_battle_properties.bShowBossWindow = false;

			Instantiate(BossDeadEff, this.transform.position, this.transform.rotation);

            SingletonMonoBehaviour<SoundPlayer>.Instance.StopBGM();

			SwipeBattleScript.GameSet(SwipeBattle.GameStat.WinSeq);

			// Passes 1 in PvP and 0 otherwise.
			SwipeBattleScript.BattleEndSetEndParam(SwipeBattleScript.IsPvP() ? 1 : 0);

            SwipeBattleScript.WinSeqKingMove();

            // Normal-mode raids also record the raid time and show the end effect.
            if (SwipeBattleScript.IsRaid() && ShareRaid.Instance.GetRaidInfo().RaidMode == Share.RAID_MODE.NORMAL)
            {
                SwipeBattleScript.UpdateRaidTime();
                SwipeBattleScript.m_battle_properties.ShowEndEffect();
            }
		}
		// Reset in both branches so Update's Down handling starts fresh.
		bDeadActionEnd = false;
		bDeadActionSkipped = false;

        SingletonMonoBehaviour<SoundPlayer>.Instance.FadeOutSE(WalkSE, 1.0f, true);
    }

	public override void SetHPGauge()
	{
		// The gauge is filled by HPGaugeCallBack when the show request calls back.
		SwipeBattleScript.ShowBossLifeGauge(true, HPGaugeCallBack);
	}

	void HPGaugeCallBack()
	{
		// Raid bosses compute the ratio in double from the long values: 750,000 of 1,000,000 gives
		// 0.75.
		float vitality = GetVitality() / MaxVitality;
        if (SwipeBattleScript.IsRaid() && RaidMaxVitality > 0) vitality = (float)((double)RaidVitality / (double)RaidMaxVitality);
		SwipeBattleScript.m_battle_properties.GaugeValue = vitality;
		SwipeBattleScript.m_battle_properties.bossGaugeType = GUI_BattleB_Properties.LifeGaugeType.BOSS;
        SwipeBattleScript.m_battle_properties.GaugeName = BossName;
        SwipeBattleScript.m_battle_properties.GaugeElement = ElementType;
		SwipeBattleScript.m_battle_properties.ShowLifeGauge(true, () => { });
	}

	public override void UpdateHPGauge()
	{
        // A dead invasion boss stops writing the gauge, so the value it last wrote stays.
        if (!SwipeBattleScript.IsInvasionBattle() || !IsDead())
        {
			float vitality = GetVitality() / MaxVitality;
            if (SwipeBattleScript.IsRaid() && RaidMaxVitality > 0) vitality = (float)((double)RaidVitality / (double)RaidMaxVitality);
            SwipeBattleScript.m_battle_properties.GaugeValue = vitality;
        }
	}

	/// <summary>
	/// 破棄時
	/// </summary>
	public override void DestroyHPGauge()
	{
	}

	//破棄時に死亡していたらドロップアイテムを表示する
	private void OnDestroy()
	{
		// Destroying a dead boss shows any drop items still held. The data is cleared either way,
		// and Update's own display also clears it, so the items appear once.
		DestroyHPGauge();

		if (DropItemData != null && !SwipeBattleScript.IsPvP())
		{
			if (IsDead())
			{
				SwipeBattleScript.ShowDropItem(DropItemData, TransformComponent.position, this);
			}
			DropItemData = null;
		}
	}

	public void SetJumpbackDamage(int index)
	{
		// Picks the jump-back threshold from weighted entries. With Percent {50, 50}, Damage {10,
		// 30} and a roll of 62, the second entry wins and the threshold is 30 % of MaxVitality.
		// Damage is capped at 100 %. A roll above the percent total, or a negative index, keeps
		// the old threshold.
		if (index >= 0)
		{
			float value = Random.Range(0.0f, 100.0f);
			float MinValue = 0;
			for (int i = 0; i < BossRoutine[index].JumpbackDamageList.Length; ++i)
			{
				MinValue += BossRoutine[index].JumpbackDamageList[i].Percent;

				if(MinValue >= value)
				{
					float pde = BossRoutine[index].JumpbackDamageList[i].Damage / 100.0f;
					if( pde > 1.0f )
					{
						pde = 1.0f;
					}
					JumpBackDamage = pde * MaxVitality;
					break;
				}
			}
		}
	}

	public void RoutineProc()
	{
		// Below the burst HP percentage the first priority raise stops routine actions; Update
		// then runs BurstAttackProc.
		if ((GetVitality() / MaxVitality) * 100 < BossParam.BurstAttack.BurstAttackHPPercent && CheckActionPriority(BossActPrio.IgnoreRoutine))
		{
			return;
		}

		// RoutineWaitTime is the interval penalty delay. When it ends, bSkipReserve stops the same
		// action from being delayed again.
		bool bSkipReserve = false;
		//攻撃間隔補正による待ち時間
		if (RoutineWaitTime > 0)
		{
			if ((RoutineWaitTime -= Time.deltaTime) > 0.0f)
			{
				return;
			}
			RoutineWaitTime = 0.0f;
			bSkipReserve = true;
		}

		//ルーチン更新
		if (RoutineRouteIndex + 1 < BossRoutine.Length)
		{
			//条件を確認
			int SatisfyIt = 0;
			// The next routine starts only when every one of its conditions holds, since the count
			// must reach the condition count; a routine with no conditions starts at once. HP 45 %
			// against a TypeValue of 50 passes the HP condition.
			for (int i = 0; i < BossRoutine[RoutineRouteIndex + 1].RoutineType.Length; ++i)
			{
				BossData.BossParam.BossRoutineTypeParam RoutineType = BossRoutine[RoutineRouteIndex + 1].RoutineType[i];
				switch (RoutineType.Type)
				{
					case BossData.BossParam.BossRoutineType.HP_Percent:
						float Pcent = (GetVitality() / MaxVitality) * 100;
						if (Pcent <= RoutineType.TypeValue)
							SatisfyIt++;
						break;
					case BossData.BossParam.BossRoutineType.TimeLimitRemain:
						if (SwipeBattleScript.GetTimeRemain() <= RoutineType.TypeValue)
							SatisfyIt++;
						break;
					case BossData.BossParam.BossRoutineType.Damaged:
                        if (RoutineDamaged >= RoutineType.TypeValue)
							SatisfyIt++;
						break;
				}
			}

			if (SatisfyIt >= BossRoutine[RoutineRouteIndex + 1].RoutineType.Length)
			{
				// Entering a routine restarts its action list, its cycle clock and the damage
				// counter.
				RoutineRouteIndex++;
				ExecutedRouteIndex = -1;
				LastActionTime = 0.0f;
                RoutineDamaged = 0;
			}
		}

		//順番実行の判定
		if (ExecutedRouteIndex + 1 < BossRoutine[RoutineRouteIndex].ActionList.Length)      //次の実行項目が設定されていたら
		{
			// LastActionTime runs from the start of the cycle and is not reset after each action,
			// so ActionTime is an offset from the cycle start.
			if (LastActionTime >= BossRoutine[RoutineRouteIndex].ActionList[ExecutedRouteIndex + 1].ActionTime)
			{
				bool bRetry;
				do
				{
					bRetry = false;
					ExecutedRouteIndex++;
					//複数可能性がある場合は調べる
					BossData.BossParam.BossActionStructItem[] Actions = BossRoutine[RoutineRouteIndex].ActionList[ExecutedRouteIndex].ActionPattern;

					// Random.Range(0, 101) gives 0 to 100 inclusive. With Percent {30, 70}, a roll
					// of 30 picks the first entry and 31 picks the second; a roll above the total
					// keeps index 0.
					int TargetIndex = 0;
					if (Actions.Length > 1)
					{
						int Value = Random.Range(0, 101);
						int MinValue = 0;
						for (int i = 0; i < Actions.Length; ++i)
						{
							MinValue += Actions[i].Percent;
							if (MinValue >= Value)
							{
								TargetIndex = i;
								break;
							}
						}
					}

					switch (Actions[TargetIndex].AttackType)
					{
						//何もしない
						case BossData.BossParam.BossActionType.None:
							break;
						//ボス移動
						case BossData.BossParam.BossActionType.Move:
							// Move walks for the routine's CycleTime.
							ChangeStat(SwipeCharAnim.CharStat.Walk, 0, 0.0f);
							BossMoveTimeRemain = BossRoutine[RoutineRouteIndex].CycleTime;
							DStat = BossStat.Move;
							break;
						//ボス待機
						case BossData.BossParam.BossActionType.Standby:
							ChangeStat(SwipeCharAnim.CharStat.Standby, 0, 0.0f);
							DStat = BossStat.Standby;
							break;
						//後ろ下がる
						case BossData.BossParam.BossActionType.JumpBack:
							SetJumpbackAction();
							break;
						//攻撃する
						case BossData.BossParam.BossActionType.Attack01:
							SetBossAttack(0);
							break;
						case BossData.BossParam.BossActionType.Attack02:
							SetBossAttack(1);
							break;
						case BossData.BossParam.BossActionType.Attack03:
							SetBossAttack(2);
							break;
						case BossData.BossParam.BossActionType.Attack04:
							SetBossAttack(3);
							break;
						case BossData.BossParam.BossActionType.Attack05:
							SetBossAttack(4);
							break;
						case BossData.BossParam.BossActionType.Attack06:
							SetBossAttack(5);
							break;
						case BossData.BossParam.BossActionType.Attack07:
							SetBossAttack(6);
							break;
						case BossData.BossParam.BossActionType.Attack08:
							SetBossAttack(7);
							break;
						case BossData.BossParam.BossActionType.Attack09:
							SetBossAttack(8);
							break;
						case BossData.BossParam.BossActionType.Attack10:
							SetBossAttack(9);
							break;
						case BossData.BossParam.BossActionType.Attack11:
							SetBossAttack(10);
							break;
						case BossData.BossParam.BossActionType.Attack12:
							SetBossAttack(11);
							break;
						case BossData.BossParam.BossActionType.Attack13:
							SetBossAttack(12);
							break;
						case BossData.BossParam.BossActionType.Attack14:
							SetBossAttack(13);
							break;
						case BossData.BossParam.BossActionType.Attack15:
							SetBossAttack(14);
							break;
						case BossData.BossParam.BossActionType.Attack16:
							SetBossAttack(15);
							break;
					}

					// During a power-up, a weak-point attack is skipped: the clock is moved to
					// this entry's time and the loop retries with the next entry.
					if( WeaknessPowerUpTime > 0.0f && DStat != BossStat.JumpBack && DStat != BossStat.Move && DStat != BossStat.Standby )
					{
						//パワーアップ中は弱点攻撃を飛ばして次の行動へ
						if( CurrentAttackParam.Cancel.Type == BossData.BossParam.AttackCancelType.WeakPoint )
						{
							LastActionTime = BossRoutine[RoutineRouteIndex].ActionList[ExecutedRouteIndex].ActionTime;
							bRetry = true;
						}
					}
					else if(DStat != BossStat.JumpBack && DStat != BossStat.Move && DStat != BossStat.Standby && !bSkipReserve && AttackIntervalRate > 0)
					{
						// With a positive interval penalty the chosen attack is dropped for
						// standby and the index is stepped back, so the same entry runs after the
						// delay. Rate 2 with multiplier 1.5 waits 3 s.
						ChangeStat(SwipeCharAnim.CharStat.Standby, 0, 0.0f);
						DStat = BossStat.Standby;
						ExecutedRouteIndex--;
						RoutineWaitTime = AttackIntervalRate;
						if( AttackIntervalMulRate > 0 ) RoutineWaitTime *= AttackIntervalMulRate;
					}
				} while (bRetry);
			}
		}
		else
		{
			//設定配列数に達したら最初に戻る
			if (LastActionTime >= BossRoutine[RoutineRouteIndex].CycleTime)
			{
				// After the last entry the list restarts once the cycle's CycleTime has passed.
				LastActionTime = 0.0f;
				ExecutedRouteIndex = -1;
			}
		}
		//最終攻撃からの経過時間を記録する
		LastActionTime += Time.deltaTime;
	}

	//ルーチンを無視したバースト攻撃
	void BurstAttackProc()
	{
		// Burst attacks fire only from Move or Standby, and only after a cooldown that starts at
		// 0.5 s and is then refilled from BurstAttackWaitTime with the interval penalty.
		if ( DStat == BossStat.Move || DStat == BossStat.Standby )
		{
			if( (BurstAttackCoolTime -= Time.deltaTime) > 0.0f )
			{
				return;
			}
			BurstAttackCoolTime = BossParam.BurstAttack.BurstAttackWaitTime;
			if (AttackIntervalRate > 0)
			{
				BurstAttackCoolTime += AttackIntervalRate;
				if ( AttackIntervalMulRate > 0 )
					BurstAttackCoolTime *= AttackIntervalMulRate;
			}

			int attack = -1;
			while( attack == -1 )
			{
				for( int i=0; i < 10; ++ i )
				{
					// Random.Range(0, 16) gives 0 to 15. Up to ten draws per pass look for an
					// enabled attack, and the outer loop repeats until one is found.
					attack = Random.Range( 0, 16 );

					if( attack == 0 && BossParam.BurstAttack.EnableAttack01 ) break;
					if( attack == 1 && BossParam.BurstAttack.EnableAttack02 ) break;
					if( attack == 2 && BossParam.BurstAttack.EnableAttack03 ) break;
					if( attack == 3 && BossParam.BurstAttack.EnableAttack04 ) break;
					if( attack == 4 && BossParam.BurstAttack.EnableAttack05 ) break;
					if( attack == 5 && BossParam.BurstAttack.EnableAttack06 ) break;
					if( attack == 6 && BossParam.BurstAttack.EnableAttack07 ) break;
					if( attack == 7 && BossParam.BurstAttack.EnableAttack08 ) break;
					if( attack == 8 && BossParam.BurstAttack.EnableAttack09 ) break;
					if( attack == 9 && BossParam.BurstAttack.EnableAttack10 ) break;
					if( attack == 10 && BossParam.BurstAttack.EnableAttack11 ) break;
					if( attack == 11 && BossParam.BurstAttack.EnableAttack12 ) break;
					if( attack == 12 && BossParam.BurstAttack.EnableAttack13 ) break;
					if( attack == 13 && BossParam.BurstAttack.EnableAttack14 ) break;
					if( attack == 14 && BossParam.BurstAttack.EnableAttack15 ) break;
					if( attack == 15 && BossParam.BurstAttack.EnableAttack16 ) break;

					attack = -1;
				}
			}

			SetBossAttack( attack );
		}
	}

	//攻撃イベントの設定
	protected virtual void SetBossSubAttack()
	{
		// Loads event BossAttackIndex. Its ActionIndex of 0 to 7 chooses the hit object, the
		// second-stage motion, the effect list and the attack sound; other values keep the
		// previous choices.
		BossAttackParam = CurrentAttackParam.AttackBaseParam[BossAttackIndex];

		switch( BossAttackParam.ActionIndex )
		{
			case 0:
				AttackCollisionHit = Attack01HitObj;
				if( Attack01HitObj ) Attack01HitObj.SetAttackParam( BossAttackParam );
				AttackMotionAnimStr = AnimScript.AnimAttack01_02;
				CurrentAttackEffect = Attack01Effect;
				AttackSEName = Attack01SE;
				break;
			case 1:
				AttackCollisionHit = Attack02HitObj;
				if( Attack02HitObj ) Attack02HitObj.SetAttackParam( BossAttackParam );
				AttackMotionAnimStr = AnimScript.AnimAttack02_02;
				CurrentAttackEffect = Attack02Effect;
				AttackSEName = Attack02SE;
				break;
			case 2:
				AttackCollisionHit = Attack03HitObj;
				if( Attack03HitObj ) Attack03HitObj.SetAttackParam( BossAttackParam );
				AttackMotionAnimStr = AnimScript.AnimAttack03_02;
				CurrentAttackEffect = Attack03Effect;
				AttackSEName = Attack03SE;
				break;
			case 3:
				AttackCollisionHit = Attack04HitObj;
				if( Attack04HitObj ) Attack04HitObj.SetAttackParam( BossAttackParam );
				AttackMotionAnimStr = AnimScript.AnimAttack04_02;
				CurrentAttackEffect = Attack04Effect;
				AttackSEName = Attack04SE;
				break;
			case 4:
				AttackCollisionHit = Attack05HitObj;
				if( Attack05HitObj ) Attack05HitObj.SetAttackParam( BossAttackParam );
				AttackMotionAnimStr = AnimScript.AnimAttack05_02;
				CurrentAttackEffect = Attack05Effect;
				AttackSEName = Attack05SE;
				break;
			case 5:
				AttackCollisionHit = Attack06HitObj;
				if( Attack06HitObj ) Attack06HitObj.SetAttackParam( BossAttackParam );
				AttackMotionAnimStr = AnimScript.AnimAttack06_02;
				CurrentAttackEffect = Attack06Effect;
				AttackSEName = Attack06SE;
				break;
			case 6:
				AttackCollisionHit = Attack07HitObj;
				if( Attack07HitObj ) Attack07HitObj.SetAttackParam( BossAttackParam );
				AttackMotionAnimStr = AnimScript.AnimAttack07_02;
				CurrentAttackEffect = Attack07Effect;
				AttackSEName = Attack07SE;
				break;
			case 7:
				AttackCollisionHit = Attack08HitObj;
				if( Attack08HitObj ) Attack08HitObj.SetAttackParam( BossAttackParam );
				AttackMotionAnimStr = AnimScript.AnimAttack08_02;
				CurrentAttackEffect = Attack08Effect;
				AttackSEName = Attack08SE;
				break;
		}
	}

	//攻撃モードに設定する
	protected virtual void SetBossAttack(int index)
	{
		// The cancel snapshot is taken before EndAttack, so IsAttackCanceled measures from the
		// start of this attack.
		StartVitality = GetVitality();
		StartRaidVitality = RaidVitality;
		StartCombo = SwipeBattleScript.Combo;

		EndAttack();

		BossAttackID = index;
		BossAttackIndex = 0;
		AttackStep = EAttackStat.WaitInit;

		// Relies on the consecutive Attack01 to Attack16 members, so an index of 0 to 15 maps
		// straight onto DStat.
		DStat = BossStat.Attack01 + BossAttackID;

		bWeakCharging = false;
		WeaknessBreakCharge = 0.0f;
		DestroyWeakEffects(false);
		HideBreakGauge();
		SwipeBattleScript.InTimeProgress = false;

		// Each of the 16 attack slots has its own parameter set; other indexes keep the previous
		// CurrentAttackParam.
		switch (BossAttackID)
		{
			case 0:
				CurrentAttackParam = AttackParam.Attack01Param;
				break;
			case 1:
				CurrentAttackParam = AttackParam.Attack02Param;
				break;
			case 2:
				CurrentAttackParam = AttackParam.Attack03Param;
				break;
			case 3:
				CurrentAttackParam = AttackParam.Attack04Param;
				break;
			case 4:
				CurrentAttackParam = AttackParam.Attack05Param;
				break;
			case 5:
				CurrentAttackParam = AttackParam.Attack06Param;
				break;
			case 6:
				CurrentAttackParam = AttackParam.Attack07Param;
				break;
			case 7:
				CurrentAttackParam = AttackParam.Attack08Param;
				break;
			case 8:
				CurrentAttackParam = AttackParam.Attack09Param;
				break;
			case 9:
				CurrentAttackParam = AttackParam.Attack10Param;
				break;
			case 10:
				CurrentAttackParam = AttackParam.Attack11Param;
				break;
			case 11:
				CurrentAttackParam = AttackParam.Attack12Param;
				break;
			case 12:
				CurrentAttackParam = AttackParam.Attack13Param;
				break;
			case 13:
				CurrentAttackParam = AttackParam.Attack14Param;
				break;
			case 14:
				CurrentAttackParam = AttackParam.Attack15Param;
				break;
			case 15:
				CurrentAttackParam = AttackParam.Attack16Param;
				break;
		}

		//指定したＩＤのモーションを構えに設定する
		AttackIntroStat = AttackIntroMotionType[CurrentAttackParam.IntroActionIndex];

		// The intro effect list and intro sound follow the intro motion; SetBossSubAttack later
		// replaces both with the first event's own values.
		switch( CurrentAttackParam.IntroActionIndex )
		{
			case 0:
				CurrentAttackEffect = Attack01Effect;
				AttackSEName = Attack01IntroSE;
				break;
			case 1:
				CurrentAttackEffect = Attack02Effect;
				AttackSEName = Attack02IntroSE;
				break;
			case 2:
				CurrentAttackEffect = Attack03Effect;
				AttackSEName = Attack03IntroSE;
				break;
			case 3:
				CurrentAttackEffect = Attack04Effect;
				AttackSEName = Attack04IntroSE;
				break;
			case 4:
				CurrentAttackEffect = Attack05Effect;
				AttackSEName = Attack05IntroSE;
				break;
			case 5:
				CurrentAttackEffect = Attack06Effect;
				AttackSEName = Attack06IntroSE;
				break;
			case 6:
				CurrentAttackEffect = Attack07Effect;
				AttackSEName = Attack07IntroSE;
				break;
			case 7:
				CurrentAttackEffect = Attack08Effect;
				AttackSEName = Attack08IntroSE;
				break;
		}

		// Pushed here and popped by EndAttack, which is why Update sees an attack state while the
		// attack runs.
		PushCharStat(AttackIntroStat);
	}

	//後ろジャンプ
	private void SetJumpbackAction()
	{
		// Stops movement, plays the strip motion, clears the damage counter, draws a new threshold
		// from the current routine and blocks actions until the landing in Update re-enables them.
		DStat = BossStat.JumpBack;
		JumpBackTimeRemain = JumpBackTime;
		SetMoveSpeed(0.0f);
		ChangeStat(SwipeCharAnim.CharStat.Strip, 0, 0.0f);
		JumpBackCounter = 0;
		SetJumpbackDamage(RoutineRouteIndex);
		bEnableAction = false;
	}

	/// <summary>
	/// 指定した行動がその時の行動より優先度が高かったらTrue,低かったらFalse
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	private bool CheckActionPriority(BossActPrio type)
	{
		// Only a higher priority is accepted. Routine and IgnoreRoutine keep actions enabled; any
		// higher priority blocks routine actions. The priority stays raised until a jump-back
		// landing puts it back to Routine.
		if (ActionPriority < type)
		{
			//ルーチン以外の強制割り込みだったらルーチンのアクションを行なわなくする
			if (type != BossActPrio.Routine && type != BossActPrio.IgnoreRoutine)
			{
				bEnableAction = false;
			}

			ActionPriority = type;
			return true;
		}
		return false;
	}

	//全てのパーティクルを一時停止させる
	public virtual void SetPauseParticles(bool inPause)
	{
		// Sends the pause message to every component under the boss and under the current hit
		// object, which can sit outside the boss hierarchy. Components without a handler are
		// skipped.
		Component[] parts = GetComponentsInChildren<Component>();
		for (int i = 0; i < parts.Length; ++i)
		{
			parts[i].SendMessage("SetPauseParticle", inPause, SendMessageOptions.DontRequireReceiver);
		}
		if( AttackCollisionHit )
		{
			parts = AttackCollisionHit.GetComponentsInChildren<Component>();
			for (int i = 0; i < parts.Length; ++i)
			{
				parts[i].SendMessage("SetPauseParticle", inPause, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

    //パーティクルをゲームオブジェクトごと非表示にする
    public virtual void HideParticles()
    {
        // Deactivates every object carrying a ParticleSystem under the boss and the hit object;
        // HideParticle spares the range effect's root.
        Component[] parts = GetComponentsInChildren<Component>();
        for (int i = 0; i < parts.Length; ++i)
        {
            HideParticle(parts[i]);
        }
        if (AttackCollisionHit)
        {
            parts = AttackCollisionHit.GetComponentsInChildren<Component>();
            for (int i = 0; i < parts.Length; ++i)
            {
                HideParticle(parts[i]);
            }
        }
    }

    protected void HideParticle(Component inParticle)
    {
        // Only the range effect's own root object is spared, so the forbidden area stays visible
        // after a defeat.
        ParticleSystem particle = inParticle.GetComponent<ParticleSystem>();
        if (particle != null)
        {
            // 範囲エフェクトは残す
            if (RangeEffect == inParticle.gameObject) return;

            inParticle.gameObject.SetActive(false);
        }
    }

	private void SetEffectElementKey()
	{
		// Uses the same element key table as the materials, so effects and body colours match.
		string ElementKey = MaterialNameKey[(int)ElementType + 1];

		SwipeBossEffect[] Effects = GetComponentsInChildren<SwipeBossEffect>();
		for(int i = 0; i < Effects.Length; ++i)
		{
			Effects[i].SendMessage("SetElementKey", ElementKey, SendMessageOptions.DontRequireReceiver);
		}
	}

	public override void StartStun(float _setTime)
	{
		// Stun is refused with a Miss pop during a weak-point charge, and ignored while already
		// stunned, in chance time or dead. Starting a stun records its length and hides power-up
		// visuals until wake-up.
		if(bWeakCharging)
		{
			SwipeBattleScript.m_battle_properties.ShowMiss( TransformComponent.position + new Vector3(0.0f, GetDamagePopOffset()) );
			return;
		}

		if(GetStat() != SwipeCharAnim.CharStat.Stun && DStat != BossStat.ChanceTime && !IsDead())
		{
			base.StartStun(_setTime);

			StunEffectTime = _setTime;

			if(WeaknessPowerUpTime > 0.0f)
			{
				VisibleWeakEffects(false);
			}
		}
	}

    /// <summary>
    /// Reports the remaining stun time that ChanceTimeProc counts down.
    /// </summary>
    public override float GetStunEffectTime()
    {
        return StunEffectTime;
    }

	public override bool IsStun()
	{
		// Follows the animation state, as CheckStripChance does.
		return (GetStat() == SwipeCharAnim.CharStat.Stun);
	}

	public override void StartSleep(float _setTime)
	{
		// Sleep follows the same refusal rules as stun. It pushes the Standby state, shows the
		// sleep effect and ends any attack.
		if(bWeakCharging)
		{
			SwipeBattleScript.m_battle_properties.ShowMiss( TransformComponent.position + new Vector3(0.0f, GetDamagePopOffset()) );
			return;
		}

		if (GetStat() != SwipeCharAnim.CharStat.Stun && DStat != BossStat.ChanceTime && !IsDead())
		{
			SleepEffectTime = _setTime;
			PushCharStat(SwipeCharAnim.CharStat.Standby);
			SetSleepEffect(true);
			EndAttack();
		}
	}

    private void UpdateSleep()
    {
        // Counts down the sleep and ends it on expiry; AddDamage also ends it on any hit.
        if (SleepEffectTime > 0.0f)
        {
            SleepEffectTime -= Time.deltaTime;
            if (SleepEffectTime <= 0.0f)
            {
                EndSleep(true);
            }
        }
    }

	protected override void EndSleep(bool bRotation = true)
	{
		// A living boss leaves hold mode, enters cool time and turns to face front when it wakes.
		if (!IsDead())
		{
			StopHoldOnTargetMode(true);
			StartRotationForFront();
		}
		SetSleepEffect(false);
		SleepEffectTime = 0.0f;
	}

	//スリープしているかどうか
	public override bool IsSleeping()
	{
		// Sleeping is purely timer-based; no animation state is checked.
		if (SleepEffectTime > 0.0f) return true;
		return false;
	}

	/// <summary>
 	/// スリープ時のエフェクト
 	/// </summary>
	private void SetSleepEffect( bool Flag )
	{
		// Creates the sleep effect once, parented at the boss origin with the stun rotation
		// offset, and starts the coroutine that replays it.
		if( Flag )
		{
			SetPauseParticles(false);
			if (!SleepEffectObject)
			{
				SleepEffectObject = Instantiate(SwipeBattleScript.SleepBossEffect, Vector3.zero, Quaternion.identity) as ParticleSystem;
				SleepEffectObject.transform.parent = TransformComponent;
				SleepEffectObject.transform.localPosition = Vector3.zero;
				Quaternion quat = new Quaternion();
				quat.eulerAngles = StunOffsetRot;
				SleepEffectObject.transform.localRotation = quat;

				_SleepEffectCo = SleepEffectCo();
				StartCoroutine( _SleepEffectCo );
			}
		}
		else
		{
			if (SleepEffectObject)
			{
				// Particles are stopped and cleared before the effect is destroyed, and the replay
				// coroutine is stopped with it.
				ParticleSystem[] parts = SleepEffectObject.GetComponentsInChildren<ParticleSystem>();
				for(int i=0;i<parts.Length;++i)
				{
					parts[i].Stop( true );
					parts[i].Clear( true );
				}
				Destroy(SleepEffectObject);
				SleepEffectObject = null;
			}

			if (_SleepEffectCo != null)
			{
				StopCoroutine( _SleepEffectCo );
				_SleepEffectCo = null;
			}
		}
	}

	IEnumerator SleepEffectCo(){

		// Replays the effect every particle lifetime. WaitForSeconds uses scaled time, and the
		// loop ends only when the coroutine is stopped.
		if( SleepEffectObject == null )
		{
			yield break;
		}

		//パーティクルの寿命ごとに再生し直す
		float starttime = SleepEffectObject.startLifetime;
		while( true ){
			yield return( new WaitForSeconds( starttime ) );
			if( SleepEffectObject != null )
			{
				SleepEffectObject.Play();
			}
		}
	}

	public override void SetPoison(float rec, float time, float span = -1, bool view = false)
	{
		// A weak-point charge refuses any poison with a non-zero rate and shows Miss.
		if(bWeakCharging && rec != 0 )
		{
			SwipeBattleScript.m_battle_properties.ShowMiss( TransformComponent.position + new Vector3(0.0f, GetDamagePopOffset()) );
			return;
		}

		Poison.Add(new UnitBase.PoisonData(rec, time, span, view));
	}

	private void UpdatePoison()
	{
		// Each entry ticks every ETime seconds and adds EEffectRate to one combined hit, so three
		// entries of 50 per 1 s tick give a single 150 hit. Entries with a positive EPoisonTime
		// expire; the rest stay until removed some other way.
		if(Poison.Count == 0) return;

		List<UnitBase.PoisonData> MaintainList = new List<UnitBase.PoisonData>();
		float damage = 0.0f;

		for(int i=0; i<Poison.Count; ++i)
		{
			UnitBase.PoisonData dat = Poison[i];

			dat.ETimer += Time.deltaTime;
			if(dat.ETimer >= dat.ETime)
			{
				damage += dat.EEffectRate;
				dat.ETimer -= dat.ETime;
			}

			bool flg = false;
			if(dat.EPoisonTime > 0.0f)
			{
				dat.EPoisonTime -= Time.deltaTime;
				if(dat.EPoisonTime <= 0.0f)
				{
					flg = true;
				}
			}
			if(!flg)
			{
				MaintainList.Add(dat);
			}
		}
		Poison = MaintainList;

		if(damage > 0.0f)
		{
			SwipeBossBase BossTarget = this;
			List<AttackEffect> effectList = GetAttackEffectDataList();

			// The combined poison damage goes through AddDamage with no attacker and no element,
			// so all the normal reductions and down checks apply.
			BossTarget.AddDamage( new UnitBase.DamageData( damage, 0.0f, Vector3.zero, null, Share.ELEMENT_TYPE.NONE, false, false, IsShowDamagePop(), false, effectList, null, false) );

			ParticleSystem parti = SwipeBattleScript.SPPoisonBossEffect;
			// Emits one poison particle at the boss each time damage ticks.
			parti.Emit( TransformComponent.position, Vector3.zero, parti.startSize, parti.startLifetime, (Color32)parti.startColor );
		}
	}

	public bool IsChanceTime()
	{
		// True only while DStat is ChanceTime, which covers the whole rope or break sequence
		// including wake-up.
		if( DStat == BossStat.ChanceTime )
		{
			return true;
		}
		return false;
	}

	public override void StartBlow(float time, float speed)
	{
		// Blow is refused with Miss during a weak-point charge. Otherwise it leaves hold mode
		// without forcing a cool time.
		if(bWeakCharging)
		{
			SwipeBattleScript.m_battle_properties.ShowMiss( TransformComponent.position + new Vector3(0.0f, GetDamagePopOffset()) );
			return;
		}

		BlowTime	= time;
		BlowSpeed	= speed;

		StopHoldOnTargetMode( false );
	}

	private void UpdateBlow()
	{
		// Pushes the boss back along −z at BlowSpeed while battle time progresses, never behind
		// its spawn z. Speed 10 at a frame time of 0.02 moves it 0.2.
		if (BlowTime > 0 && SwipeBattleScript.IsTimeProgress() )
		{
			BlowTime -= Time.deltaTime;
			if (TransformComponent.position.z > JumpBackDefaultPosition.z)
			{
				Vector3 vec = new Vector3(0, 0, -1);
				TransformComponent.Translate(vec * BlowSpeed * Time.deltaTime, Space.World);

				if (TransformComponent.position.z < JumpBackDefaultPosition.z)
				{
					TransformComponent.position = new Vector3(TransformComponent.position.x, TransformComponent.position.y, JumpBackDefaultPosition.z);
				}
			}
			if (BlowTime <= 0.0f)
			{
				BlowTime = 0.0f;
			}
		}
	}

    /// <summary>
    /// Exposes the remaining blow time counted down by UpdateBlow.
    /// </summary>
    public override float GetBlowEffectTime()
    {
        return BlowTime;
    }

	protected override void CalcMoveSpeed()
	{
		// Keeps the current speed between 0 and the current maximum.
		float sp = MoveSpeed;

		sp = Mathf.Clamp(sp, 0, GetCurrentMaxMoveSpeed());

		MoveSpeed = sp;
	}

	protected override void CalcMaxMoveSpeed()
	{
		// The rate is applied to the value MaxMoveSpeed holds at the time of the call and written
		// back, so a second call works on the adjusted value. Max 10 with rate 2 and multiplier
		// 1.5 gives 18; another call gives 30.
		float sp = MaxMoveSpeed;

		sp += MoveSpeedRate;
		sp *= MoveSpeedMulRate;

		if(sp < 0.0f) sp = 0.0f;

		MaxMoveSpeed = sp;
		MoveSpeed = Mathf.Clamp(MoveSpeed, 0, MaxMoveSpeed);
	}

	protected override void CalcMoveVelocity()
	{
		// Starts from the unmodified MoveVelocity and writes a separate result, so repeated calls
		// give the same value: 5 with rate 1 and multiplier 2 gives 12, floored at 0.
		float mv = MoveVelocity;

		mv += MoveVelocityRate;
		mv *= MoveVelocityMulRate;

		if(mv < 0.0f) mv = 0.0f;

		CalcMoveVelocityAct = mv;
	}

	protected void CalcMoveAttackDist()
	{
	}

	//必殺技効果の開始
	public override void StartSpecialAttackEffect(GameData.SpecialAttackEffectParameter prm)
	{
		// Refused with Miss during a weak-point charge. A MulValue of 0 means no multiplier. SPEED
		// changes both the movement-speed and the velocity pairs, and the distance pair is applied
		// later in AttackCoreProc's Move sub action.
		if(bWeakCharging)
		{
			SwipeBattleScript.m_battle_properties.ShowMiss( TransformComponent.position + new Vector3(0.0f, GetDamagePopOffset()) );
			return;
		}

		switch (prm.Type)
		{
			case GameData.SPECIAL_ATTACK_TYPE.POWER:	//攻撃力
				AttackPowerRate += prm.AddValue;
				if(prm.MulValue != 0) AttackPowerMulRate *= prm.MulValue;
				break;
			case GameData.SPECIAL_ATTACK_TYPE.SPEED:	//移動力
				MoveSpeedRate += prm.AddValue;
				if(prm.MulValue != 0) MoveSpeedMulRate *= prm.MulValue;
				CalcMaxMoveSpeed();
				MoveVelocityRate += prm.AddValue;
				if(prm.MulValue != 0) MoveVelocityMulRate *= prm.MulValue;
				CalcMoveVelocity();
				break;
			case GameData.SPECIAL_ATTACK_TYPE.ELEMENT_REVISION:	//相性補正
				ElementRevisionRate += prm.AddValue;
				if(prm.MulValue != 0) ElementRevisionMulRate *= prm.MulValue;
				break;
			case GameData.SPECIAL_ATTACK_TYPE.MOVEVELOCITY:	//進行速度
				MoveVelocityRate += prm.AddValue;
				if(prm.MulValue != 0) MoveVelocityMulRate *= prm.MulValue;
				CalcMoveVelocity();
				break;
			case GameData.SPECIAL_ATTACK_TYPE.MOVEATTACK_DISTANCE:
				MoveAttackDistRate += prm.AddValue;
				if(prm.MulValue != 0) MoveAttackDistMulRate *= prm.MulValue;
				CalcMoveAttackDist();
				break;
			case GameData.SPECIAL_ATTACK_TYPE.ATTACK_INTERVAL:
				AttackIntervalRate += prm.AddValue;
				if(prm.MulValue != 0) AttackIntervalMulRate *= prm.MulValue;
				break;
		}
		// Recorded so that EndSpecialAttackEffect only undoes effects that really started.
		SpecialAttackEffectList.Add(prm);
	}

	public override void EndSpecialAttackEffect( SwipeBattle.UseSpecialAttack inType, GameData.SpecialAttackEffectParameter prm )
	{
		// Undoes exactly what StartSpecialAttackEffect added: it subtracts AddValue and divides by
		// a non-zero MulValue, then removes one matching entry.
		if(!SpecialAttackEffectList.Contains(prm)) return;

		switch (prm.Type)
		{
			case GameData.SPECIAL_ATTACK_TYPE.POWER:	//攻撃力
				AttackPowerRate -= prm.AddValue;
				if(prm.MulValue != 0) AttackPowerMulRate /= prm.MulValue;
				break;
			case GameData.SPECIAL_ATTACK_TYPE.SPEED:	//移動力
				MoveSpeedRate -= prm.AddValue;
				if(prm.MulValue != 0) MoveSpeedMulRate /= prm.MulValue;
				CalcMaxMoveSpeed();
				MoveVelocityRate -= prm.AddValue;
				if(prm.MulValue != 0) MoveVelocityMulRate /= prm.MulValue;
				CalcMoveVelocity();
				break;
			case GameData.SPECIAL_ATTACK_TYPE.ELEMENT_REVISION:	//相性補正
				ElementRevisionRate -= prm.AddValue;
				if(prm.MulValue != 0) ElementRevisionMulRate /= prm.MulValue;
				break;
			case GameData.SPECIAL_ATTACK_TYPE.MOVEVELOCITY:	//進行速度
				MoveVelocityRate -= prm.AddValue;
				if(prm.MulValue != 0) MoveVelocityMulRate /= prm.MulValue;
				CalcMoveVelocity();
				break;
			case GameData.SPECIAL_ATTACK_TYPE.MOVEATTACK_DISTANCE:
				MoveAttackDistRate -= prm.AddValue;
				if(prm.MulValue != 0) MoveAttackDistMulRate /= prm.MulValue;
				CalcMoveAttackDist();
				break;
			case GameData.SPECIAL_ATTACK_TYPE.ATTACK_INTERVAL:
				AttackIntervalRate -= prm.AddValue;
				if(prm.MulValue != 0) AttackIntervalMulRate /= prm.MulValue;
				break;
		}

		SpecialAttackEffectList.Remove(prm);
	}

	public override void InvasionBossActionStart()
	{
		// Starts an invasion boss with the shorter FirstWaitTime cool time.
		SetCoolTime();
		AttackTimer = FirstWaitTime;
	}

	public bool IsAttacking()
	{
		// True for any of the 16 attack states; the intro and event steps all run under these
		// states.
		if (DStat == BossStat.Attack01 || DStat == BossStat.Attack02 || DStat == BossStat.Attack03 ||
			DStat == BossStat.Attack04 || DStat == BossStat.Attack05 || DStat == BossStat.Attack06 ||
			DStat == BossStat.Attack07 || DStat == BossStat.Attack08 || DStat == BossStat.Attack09 ||
			DStat == BossStat.Attack10 || DStat == BossStat.Attack11 || DStat == BossStat.Attack12 ||
			DStat == BossStat.Attack13 || DStat == BossStat.Attack14 || DStat == BossStat.Attack15 ||
			DStat == BossStat.Attack16)
			return true;
		return false;
	}

	/// <summary>
	/// 移動禁止エリアの取得
	/// </summary>
	/// <returns></returns>
	public float GetForbiddenRange()
	{
		// ForbiddenRange is the value from BossParam, also used as the range-effect scale.
		return ForbiddenRange;
	}

	/// <summary>
    /// ガーディアンスキルによるボスへのダメージ減少(PvP)
    /// </summary>
    /// <param name="dmg"></param>
    /// <returns></returns>
    public float CalcGuardianSkillReducedDamage(float dmg)
    {
        // PvP only. The reduction is truncated to a whole number: 1,234.5 with DamageRate 15
        // removes (int)185.175 = 185 and leaves 1,049.5.
        if (SwipeBattleScript.IsPvP() && GuardianInfo.DamageRate > 0)  return dmg - (int)(dmg * (GuardianInfo.DamageRate / 100.0f));
        return dmg;
    }

    /// <summary>
    /// ガーディアンスキルで城壁のHP増加(PvP)
    /// </summary>
    private void SetGuardianSkillWallVitalityUp()
    {
		// Raises the maximum HP of the wall on this boss's rampart by the boost percentage: 10,000
		// with 25 becomes 12,500.
		if (SwipeBattleScript.IsPvP() && GuardianInfo.HpPercentageBoost > 0)
		{
			List<SwipeRampart> allWalls = SwipeBattleScript.GetRampartList();
			for (int i = 0; i < allWalls.Count; ++i)
			{
				if (allWalls[i].RampartNo == RampartNo)
				{
					allWalls[i].InitVitality(allWalls[i].GetMaxVitality() + (int)(allWalls[i].GetMaxVitality() * (GuardianInfo.HpPercentageBoost / 100.0f)));
					break;
				}
			}
		}
    }

    /// <summary>
    /// ガーディアンスキルで出撃チームの制限を緩和する(PvP)
    /// </summary>
    public void SetGuardianSkillSortieLimit()
    {
        // Passes EffectCount as a fraction, so 50 becomes 0.5.
        if (SwipeBattleScript.IsPvP() && GuardianInfo.EffectCount > 0)
        {
            SwipeBattleScript.SetGuardianSkillSortieLimit(GuardianInfo.EffectCount / 100.0f);
        }
    }

	//ガーディアンスキルによる一定時間ごとの回復
	void GuardianSkillRecoverProc()
	{
		// Every EffectDuration seconds a living PvP boss heals EffectValue % of its maximum
		// (values over 100 % give 0), so 5 % of 200,000 heals 10,000. The pop shows the amount
		// actually restored.
		if ( SwipeBattleScript.IsPvP() && GuardianInfo.EffectDuration > 0 )
		{
			RecoverHPTimer += Time.deltaTime;
			if (RecoverHPTimer >= GuardianInfo.EffectDuration)
			{
				RecoverHPTimer = 0.0f;

				if (!IsDead())
				{
					float prevVitality = GetVitality();

					float per = (GuardianInfo.EffectValue / 100.0f);
					if( per > 1.0f ) per = 0.0f;
					RepairVitality(per * MaxVitality);

					float recover = GetVitality() - prevVitality;

					DamageData damage = new DamageData(recover, 0.0f, Vector3.zero, null, ElementType, false, false, true, true, null, null, false);
			        AddDamagePop(damage, false);

					if( recover > 0 )
					{
						SwipeBattleScript.m_battle_properties.RecoverLife = true;

						// Lights the gauge's recovery state for 0.4 s of battle time.
						StartCoroutine( "StopHPGaugeRecoveryEffect", 0.4f );

						GameObject effect = Instantiate(BossRecoverEff, Vector3.zero, Quaternion.identity) as GameObject;
						effect.transform.parent = this.transform;
						effect.transform.localPosition = Vector3.zero;
						effect.transform.localRotation = Quaternion.identity;

						SwipeBattleScript.DestroyEffectObject( effect, 2.0f );
					}
				}
			}
		}
	}

	IEnumerator StopHPGaugeRecoveryEffect( float OnTime )
	{
		// Counts only progressing battle time, so a pause extends the highlight.
		float timer = 0.0f;
		while( timer < OnTime )
		{
            if (SwipeBattleScript.IsTimeProgress())
            {
                timer += Time.deltaTime;
            }
			yield return 0;
		}

		SwipeBattleScript.m_battle_properties.RecoverLife = false;

		yield return 0;
	}

	//一定範囲の中にいるチームを吹き飛ばす
	void GuardianSkillRangeDamageProc()
	{
		// Here EffectFieldRange serves as the pulse interval in seconds. Each pulse emits one
		// range particle and knocks enemy teams inside the forbidden area away from the boss by
		// EffectRange. The range effect needs a child named ES_01.
		if (SwipeBattleScript.IsPvP() && GuardianInfo.EffectFieldRange > 0)
		{
			RangeDamageTimer += Time.deltaTime;

			if (RangeDamageTimer >= GuardianInfo.EffectFieldRange)
			{
				ParticleSystem ps = RangeEffect.transform.FindChild("ES_01").GetComponent<ParticleSystem>();
				ps.Emit(1);

				RangeDamageTimer = 0.0f;

				if (!IsDead())
				{
					List<UnitBase> AttackDamage = SwipeBattleScript.GetTeamInBossForbiddenArea(GetEnemyPlayerNumber());
					for (int i = 0; i < AttackDamage.Count; ++i)
					{
						AttackDamage[i].GetComponent<SwipeTeam>().SetKnockBack(SwipeBattleScript.KnockbackTime, (AttackDamage[i].transform.position - transform.position).normalized * (float)GuardianInfo.EffectRange );
					}
				}
			}
		}
	}

	void WeakPowerUpRangeDamageProc()
	{
		// One DAMAGE_FIELD pulse: it emits a range particle if one is found, then deals
		// WeaknessPowerFieldDamage to each enemy team in the forbidden area and knocks it 10 units
		// away.
		Transform particle = RangeEffect.transform.FindChild("ES_01");
		if( particle != null )
		{
			ParticleSystem ps = particle.GetComponent<ParticleSystem>();
			if( ps != null )
			{
				ps.Emit(1);
			}
		}

		List<UnitBase> AttackDamage = SwipeBattleScript.GetTeamInBossForbiddenArea(GetEnemyPlayerNumber());
		for (int i = 0; i < AttackDamage.Count; ++i)
		{
			AttackDamage[i].AddDamage(new UnitBase.DamageData(WeaknessPowerFieldDamage, 0.0f, Vector3.zero, this, ElementType, false, true, true, false, null, null, true));
			AttackDamage[i].GetComponent<SwipeTeam>().SetKnockBack(SwipeBattleScript.KnockbackTime, (AttackDamage[i].transform.position - transform.position).normalized * 10.0f);
		}
	}

	public float GetStunComboPercent()
    {
        // Progress toward the combo stun: 12 of 30 gives 0.4.
        float per = 0;
        per = ((float)ComboJumpbackCount / (float)StunComboCount);
        return per;
    }

	public override void ResetForContinue()
	{
		// A dead boss is simply disabled. Otherwise every rope is broken, the rope teams and stun
		// are cleared, actions are re-enabled and the range is shown again.
		if(IsDead())
		{
			SetEnable( false );
			return;
        }

        base.ResetForContinue();

        while (BreakTimingIndex > 0)
        {
            BreakTimingIndex--;
            RopeBreak(BreakTimingIndex);
        }
        for (int i = 0; i < ChanceTimeTeams.Length; ++i)
        {
            if (ChanceTimeTeams[i])
            {
                ChanceTimeRopes[i].StopRope();
                SwipeBattleScript.DestroyTeam(ChanceTimeTeams[i], false);
                ChanceTimeTeams[i] = null;
            }
        }

        StunEffectTime = 0.0f;

        //エフェクト消去
        SetStunEffect(false);

        //スタン状態解除
        EndStun(true);

        bReserveBreakChance = false;

        //ホールドオンターゲットの状態を解除
        StopHoldOnTargetMode( true );
        //行動を許可
        bEnableAction = true;

		if ( RangeEffect ) RangeEffect.SetActive(true);

		// Resets the yaw to 0 while keeping pitch and roll.
		Vector3 pos = new Vector3( TransformComponent.rotation.eulerAngles.x, 0, TransformComponent.rotation.eulerAngles.z );
		Quaternion quat = new Quaternion();
		quat.eulerAngles = pos;
		TransformComponent.rotation = quat;

        // All weak-point state, break visuals and power-up modifiers go back to neutral, as on a
        // fresh start.
        WeaknessBreakCharge = 0;
        WeaknessPowerUpTime = 0;
        bWeakCharging = false;
        bWeaknessBreakChance = false;
        SetBreakEffect(false);
        DestroyWeakEffects(true);

		// 設定解除
		WeaknessPowerAddAttack = 0.0f;
		WeaknessPowerAttackRate = 1.0f;
		WeaknessPowerDamageReduct = 0.0f;
		WeaknessPowerReductRate = 1.0f;
		WeaknessPowerFieldInterval = 0.0f;
		WeaknessPowerFieldDamage = 1.0f;
		WeaknessPowerAddDamageInterval = 0.0f;
		WeaknessPowerUpType = BossData.BossParam.BossPowerUpType.NONE;

		HideBreakGauge();
	}

	// ホールドオンターゲット状態の攻撃終了
	public void StopHoldOnTargetMode( bool bSetCoolTime=true )
	{
		// Clears hold mode. With bSetCoolTime the boss also enters a 3 s cool time; StartBlow
		// passes false to skip it.
		bHoldOnTargetMode = false;
		if(bSetCoolTime)
		{
			SetCoolTime();
		}
	}

	public bool IsFirstAction()
	{
		// True from the FirstAction attack until the next EndAttack.
		return bFirstAction;
	}

	public void SetPause(bool IsPause)
	{
		// Externally driven version of Update's pause handling. It acts only when the requested
		// state differs, so repeated calls change nothing.
		if (IsPauseAnime != IsPause)
		{
			if (IsPause)
			{
				IsPauseAnime = true;
				foreach (AnimationState animstate in AnimScript.GetComponent<Animation>())
				{
					animstate.speed = 0.0f;
				}
				SetPauseParticles(true);
				SwipeBattleScript.CameraShakePause(true);
			}
			else
			{
				IsPauseAnime = false;
				foreach (AnimationState animstate in AnimScript.GetComponent<Animation>())
				{
					animstate.speed = 1.0f;
				}
				SetPauseParticles(false);
				SwipeBattleScript.CameraShakePause(false);
			}
		}
	}

	public void StopBattle()
	{
		// Stops shaking, unpauses and hides particles, ends any attack and power-up, and parks the
		// boss in cool time with actions blocked.
		SwipeBattleScript.CameraShake(null);
		SetPauseParticles(false);
        HideParticles();

        EndAttack();

		DestroyWeakEffects(true);

		StopHoldOnTargetMode(true);
		bEnableAction = false;
		SetCoolTime();

		// Raid XL bosses leave with the time-over vanish motion, or with the other vanish motion
		// when still alive, and both play the death sound.
		if(SwipeBattleScript.IsRaid() && BossParam.BossSize == BossData.BossParam.BOSS_SIZE.XL)
		{
			if(SwipeBattleScript.GetGameStat() == SwipeBattle.GameStat.TimeOver)
			{
				AnimScript.AnimPlay(AnimScript.AnimVanish02, false, 0.3f);
				if (!string.IsNullOrEmpty(GetDieSEName())) { SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(GetDieSEName(), false, true, true); }
			}
			else if(this.GetVitality() > 0.0f)
			{
				AnimScript.AnimPlay(AnimScript.AnimVanish03, false, 0.3f);
				if (!string.IsNullOrEmpty(GetDieSEName())) { SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE(GetDieSEName(), false, true, true); }
			}
		}
	}

	/// <summary>
	/// Exposes the death-animation flags that Update's Down handling sets.
	/// </summary>
	public bool IsDeadActionEnd()	{ return this.bDeadActionEnd; }
	public bool IsDeadActionSkipped()	{ return this.bDeadActionSkipped; }

	/// <summary>
 	/// 弱点攻撃ゲージ表示
 	/// </summary>
	void ShowBreakGauge()
	{
		// The icons follow the two weak unit types, in the order WeakUnit2 then WeakUnit1. The
		// battle is paused and WeakGaugeChangingByEffect is set until hideCallback reports that
		// the show animation is done.
		Share.ATTACK_ICON_TYPE[] types = new Share.ATTACK_ICON_TYPE[] { UnitTypeToAttackIconType( BossParam.WeakUnit2 ), UnitTypeToAttackIconType(BossParam.WeakUnit1)};
		WeakGaugeChangingByEffect = true;
		SwipeBattleScript.SetPause(true);
		WeakGaugeObject = SwipeBattleScript.m_battle_properties.ShowBreakGauge(1.0f, BossParam.WeakTime, types, TransformComponent.position, hideCallback);
	}

	void UpdateBreakGauge()
	{
		if( WeakGaugeObject != null && !WeakGaugeChangingByEffect )
		{
			// The gauge drains as charge builds: 300 of a WeakDamage of 1,200 leaves 0.75. The
			// time shown never goes below 0. No updates are made while the show animation is
			// running.
			WeakGaugeObject.breakgaugeRate = 1.0f - WeaknessBreakCharge / BossParam.WeakDamage;
			WeakGaugeObject.refreshTime = Mathf.Max( AttackIntroTime, 0.0f );
		}
	}

	void hideCallback()
	{
		// Runs when the gauge's show animation finishes: it unpauses the battle and opens the boss
		// charge window.
		WeakGaugeChangingByEffect = false;
		SwipeBattleScript.SetPause(false);
		SwipeBattleScript.ShowBossChargeWindow();
	}

	void HideBreakGauge()
	{
		// Only acts while a gauge exists, which makes it safe to call from the many cleanup paths.
		if( WeakGaugeObject != null )
		{
			SwipeBattleScript.m_battle_properties.HideBreakGauge();
			WeakGaugeObject = null;
		}
	}

	Share.ATTACK_ICON_TYPE UnitTypeToAttackIconType(Share.UNIT_TYPE type)
	{
		// Unit types without an icon map to NONE.
		switch( type )
		{
			case Share.UNIT_TYPE.KNIGHT:
				return Share.ATTACK_ICON_TYPE.SWORD;
			case Share.UNIT_TYPE.CAVALRY:
				return Share.ATTACK_ICON_TYPE.CAVALRY;
			case Share.UNIT_TYPE.ARCHER:
				return Share.ATTACK_ICON_TYPE.BOW;
			case Share.UNIT_TYPE.GUNNER:
				return Share.ATTACK_ICON_TYPE.GUN;
			case Share.UNIT_TYPE.WIZARD:
				return Share.ATTACK_ICON_TYPE.MAGIC;
			case Share.UNIT_TYPE.BOMBER:
				return Share.ATTACK_ICON_TYPE.BOMB;
			case Share.UNIT_TYPE.HEAVY_TANK:
				return Share.ATTACK_ICON_TYPE.ARMS;
			case Share.UNIT_TYPE.FLYING:
				return Share.ATTACK_ICON_TYPE.FLYING;
		}
		return Share.ATTACK_ICON_TYPE.NONE;
	}

	public virtual string GetDieSEName()
	{
		// Derived classes can override this to change the death sound; an empty result plays
		// nothing.
		return "SE_202";
	}

	public virtual string GetAppearSEName()
	{
		// Returns the raid override when InitParameters found one, or the default appear sound
		// otherwise.
		return AppearSE;
	}
}
