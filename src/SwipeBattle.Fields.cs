/*
 * Declares most of SwipeBattle's per-battle state as fields. A few properties here hold no state
 * and forward to other members: gScreen, playerCastle, m_stateGame, Combo, FallDownObjectList,
 * bossData and the camera shake parameters. Arrays sized by DEFENSE_MAX_NUM and MAX_WAVE are
 * allocated when the object is made, so those constants fix their lengths for the whole battle.
 * m_DefenseSkillEffect has MAX_WAVE + 1 slots whose lists start null, while every mEnemyTroops
 * slot already holds an empty list. KingVitality reads m_King on every access, so it throws when
 * no king is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Battle state: timers, flags, counters of the battle flow, the camera and the GUI links.
/// </summary>
public partial class SwipeBattle : MonoBehaviour
{
	public int skipWaveResultCount;
	public bool goodWin;
	public GameObject m_sequencePrefab;
	public float nSortie;
	public float m_clampScrollFront;
	public GUI_BattleB_PreviewWallInfo previewWallInfo;
	public int spawnCost;
	public Transform ct_Bone;
	public float BattleStartCount;
	public bool stateTouch;
	public float comboRemainTime;
	public float waitTime;
	public GameObject mainCameraObj;
	public Transform mt_Bone;
	public GUI_Tutorial_Properties tutorialWindow;
	/// <summary>
	/// Private alias of m_CameraShakeParam; both names hold one value.
	/// </summary>
	private SwipeBossBase.CameraShakeParamData cameraShakeParam { get { return m_CameraShakeParam; } set { m_CameraShakeParam = value; } }
	public int rhythmCount;
	public float raidBattleStartWait;
	public float m_rampartRate;
	public float heg;
	public float ࡽ;
	/// <summary>チャージを進める選択中の部隊の番号と、チャージの進む速さ(1秒あたり).</summary>
	public int hfg;
	public float hfh;
	public int rampartDamage;
	public int hgs;
	public float[] m_EffectTime;
	public float m_TrapTargetTime;
	public bool isTimeCountStarted;
	public bool charge;
	public bool scouting;
	public int m_FadeState;
	public bool _escapeWindowWait;
	public bool isSortieLimit;
	public int deathPoint;
	public int ࡑ;
	public bool ࢩ;
	public float[] m_EffectTime_Mul;
	public int human;
	public bool isEscaped;
	public bool swipeEffectSwichOn;
	public Vector3 DefaultCameraTargetPos;
	public int mBossRecastCount;
	public int mGeneralRecastCount;
	public GameObject _swipeEffect;
	public GameObject _swipeImpossibleEffect;
	public bool _isApplicationPaused;
	public bool ࡉ;
	public int ࡅ;
	public bool ࢁ;
	public float hdw;
	public bool isTouchCanceled;
	public Vector3 oldPoint;
	public int standbySpawnedFlag;
	public bool flagNoTouch;
	public Vector3 v3T;
	public Vector3 StartProductionCameraPosition;
	public bool mIsSortieCapped;
	public Vector3 m_cameraBossFollowPos;
	public float m_mapNearSide;
	public bool isExitGuide;
	public Share.VersusDefenseTeamData onlineDefenseTeamData;
	public bool isPvPEnemyNpc;
	public bool _isEnableEffectCharge;
	/// <summary>表示中のチャージエフェクト(一回分ずつの組).</summary>
	private List<GameObject[]> _SwipeEffectCharge = new List<GameObject[]>();
	public bool _isLockTeamControl;
	public bool isBattleStartCounted;
	public int continueScore;
	public float hdz;
	public float hea;
	public float hee;
	public float hef;
	public bool isPauseByGUI;
	public bool debugViewMode;
	public bool hLobiRecOut;
	public bool hLobiRecPostFlg;
	public int hgi;
	public bool ࢀ;
	public bool ࠉ;
	public float m_SortieRepairRate;
	public bool isOpenDamageEffect;
	public bool specialAttack;
	public int comboHit;
	public bool cameraControlLock;
	public bool gameStartFlg;
	public float winTime;
	public Vector3 v3TEnd;
	public bool shieldDrag;
	public int nStatTouch;
	public Vector3 cameraPos;
	public float cameraZMax;
	public float cameraZMin;
	public bool scoutEnabled;
	public float StartProductionTimeCount;
	public string BattleBGMName;
	public float mComboTimer;
	public float mLastPopulation;
	public bool mIsAttackControl;
	public bool inMenu;
	public bool inLoupe;
	public bool isPreInstancing;
	public bool isPlanTroopsCantSelect;
	public bool _isTimeUp;
	public bool isCreatingTroops;
	public int elapsedFrame;
	public bool isGameOver;
	public bool isTimeUp;
	public bool canOperate;
	public float chargeGaugeRate;
	public int chargeTime;
	public int healScroolNum;
	public bool lobiPostMovieFinish;
	public Vector3 ࠃ;
	public float ࡌ;
	public float hdy;
	public bool cantDepart;
	public bool partyChanging;
	public bool repop;
	public int ReviveTimeCounter;
	public int FrameTime;
	public int BattleScore;
	public int DefeatCharacterID;
	/// <summary>
	/// Alias of m_BossList; both names refer to the same list.
	/// </summary>
	public System.Collections.Generic.List<SwipeBossBase> FallDownObjectList { get { return m_BossList; } set { m_BossList = value; } }
	public int CheckGroundLayer;
	public int CheckGUILayer;
	public int CheckForbiddenLayer;
	public int CheckPartsTouchLayer;
	/// <summary>GetTouchParsPosで最後に当たった部位.</summary>
	private RaycastHit hitParts;
	public int RampartBarrierCount;
	public float PlayerDamage;
	public float PlayerDamageTime;
	public float EnemyDamageTime;
	public float EnemyDamage;
	public float SkillBoost;
	public float SupportSPChargeRate;
	public float SupportSPChargeTime;
	public float EnemyAddGageRate;
	public bool EnemyAddGageEnable;
	public bool IsFronted;
	public bool IsSkipStart;
	public bool IsSkipEnd;
	public bool IsTouchDown;
	public bool IsDragging;
	public bool IsSkillTouch;
	public bool IsGameEnd;
	public bool IsInitialized;
	public bool BattleStartReady;
	public int mBattleTimeForSporadicEvent;
	public bool lockTimeUp;
	public int RemainingVitality;
	public double curDistance;
	public double StayTotalTime;
	public float StayDamageTimeCount;
	public float SqrSortieDistance;
	public int SortieChangeCount;
	public bool unloadProcessed;
	public int pauseWaitWave;
	public int pauseWaitType;
	public bool pausePassed;
	public float CameraModeTimeCount;
	public float CameraUpdateMode;
	public bool IsBossCameraModeSkip;
	public float PartSyncRate;
	public bool needReloadPreInstanced;
	public SwipeBossBase mBossBase;
	public GameObject mForbiddenObj;
	public bool mChargeMax;
	public GameObject _swipeEffectPtr;
	public Camera m_l3dCamera_Bone;
	public Transform cameraTransform;
	public float cameraShakeDelay;
	public int LimitPopulationMax;
	public Vector3 defaultCameraPosition;
	public float bone_near;
	public float bone_far;
	public float bone_fielfOfView;
	public Camera cameraComponent;
	public Camera foregroundCamera;
	public Vector3 defaultCameraLocalPosition;
	/// <summary>
	/// Read-only alias of m_battle_properties, the same object SetGUIEvent binds handlers on.
	/// </summary>
	public GUI_BattleB_Properties gScreen { get { return m_battle_properties; } }
	/// <summary>プレイヤーの城(王, m_King).</summary>
	public SwipeKing playerCastle { get { return m_King; } set { m_King = value; } }
	public GUI_BattleB_PreviewProtectionInfo[] previewProtectionInfos;
	public GUI_BattleB_ScoutParamView[] scoutParamViews;
	/// <summary>PvPの何戦目か(1から).</summary>
	public int PvP_battleIndex = 1;
	public float m_sequenceSpeed;
	public float m_sequenceSetSpeed;
	public float m_sequenceEndSpeed;
	/// <summary>残っている防壁(今の防壁が先頭).</summary>
	private List<SwipeRampart> remainRampartList = new List<SwipeRampart>();
	public GUI_BattleB_UnitSlot[] generalSlots;
	public int m_warnningStateCounter;
	public Transform mh_Camera;
	public double nPopulation;
	public Camera m_commonCamera;
	/// <summary>
	/// Alias of m_GameStat; mGameStat further down is a separate field, so writing one does not
	/// change the other.
	/// </summary>
	public GameStat m_stateGame { get { return m_GameStat; } set { m_GameStat = value; } }
	public float UpdateGameOverTime;
	/// <summary>
	/// Alias of m_comboCount; comboHit and mTotalCombo are separate counters that it does not
	/// touch.
	/// </summary>
	public int Combo { get { return m_comboCount; } set { m_comboCount = value; } }
	public bool isSuccess;
	public bool isSequenceReady = true;		// nothing in the tree lowers it: the end states wait on it before a tap
	public int _slowTime;
	public int PartyTargetTime;
	public bool isBigBossNormalMode;
	public bool isPossibleBossStart;
	/// <summary>必殺技の出撃ゲージ回復量の加算と倍率(nSortieRepairAdd, nSortieRepairMul).</summary>
	public long m_EnemyPopulationNum;
	public bool isMapDrag;
	public bool isInputLocked;
	public bool IsConstructEnd;
	public bool SoundEnable;
	public float fRatioMax;
	public GameObject pauseBackPointer;
	public GameObject CardButton;
	public bool isEnemySkillExplaining;
	public int SwipeCount;
	public bool IsLostPopulationEnd;
	public float SEQ_START_Time;
	public float SEQ_END_Time;
	public float m_mapRight = 20f;		// マップの右端(x).
	public float m_mapLeft = -20f;		// マップの左端(x).
	public float m_mapBack = 100f;		// マップの奥(z、手前はm_mapNearSide): ボス戦で王の立つ所(SwipeKing.KingZPosition)より奥.
	public bool IsHighDifficulty;
	public int planTroopsRemain;
	public Vector3 cameraDefaultLocalPosition;
	public bool _TutorialIsForceScout;
	public bool _reservedMenuTransition;
	public bool isPlayerEditing;
	public bool isSkipBattleUIShow;
	public int raidBossHP;
	public bool isReturnToCityDecided;
	public bool bStart;
	public bool isVictory;
	public bool m_waveStarted;
	public bool hgq;
	public float PartyTargetTime_Decimal_SE_Timing;
	public bool isComboTimeMax;
	public bool isComboLocked;
	public float ViewSperectionRang;
	public int stageNum;
	public int BossCount;
	public bool useMode;
	public float RaidBossCnt;
	public int subStageNo;
	public bool touchTimeDisabled;
	public bool isTacticsTutorial;
	public bool isCommunicateEnd;
	public bool isUnloadingAsset;
	public float mTimeLimitAlert;
	/// <summary>
	/// Not the value that m_stateGame reads or writes.
	/// </summary>
	public SwipeBattle.GameStat mGameStat;
	public bool IsBattle;
	public float orginal_near;
	public float orginal_far;
	public float orginal_fielfOfView;
	public Vector3 trans;
	public Quaternion orginalRot;
	/// <summary>ボスデータ(m_BossData).</summary>
	public BossData bossData { get { return m_BossData; } set { m_BossData = value; } }
	/// <summary>防衛スキルの効果(防衛隊ごと).</summary>
	private SPSkillEffectTimeData[] DefenseSPChargeRateData = new SPSkillEffectTimeData[DEFENSE_MAX_NUM];
	/// <summary>
	/// Indexed by defense team, from 0 to DEFENSE_MAX_NUM - 1, like DefenseSPChargeRateData above.
	/// </summary>
	private SPSkillEffectTimeData[] DefenseWeaponEffectRateData = new SPSkillEffectTimeData[DEFENSE_MAX_NUM];
	/// <summary>
	/// Every team's entry starts false.
	/// </summary>
	private bool[] DefenseWeaponEffectRateUpdated = new bool[DEFENSE_MAX_NUM];
	/// <summary>防壁ごとの防御スキル効果.</summary>
	public List<DefenseSkillEffect>[] m_DefenseSkillEffect = new List<DefenseSkillEffect>[MAX_WAVE + 1];
	/// <summary>パッシブスキル効果.</summary>
	public List<PassiveSkillEffect> ࢳ = new List<PassiveSkillEffect>();
	/// <summary>カメラの基準位置.</summary>
	public Vector3 m_posHome;
	public Vector3 hTeamFrontPos;
	/// <summary>開放したステージ.</summary>
	public List<int> m_OpenList = new List<int>();
	/// <summary>PvPの敵の部隊ごとのユニット.</summary>
	public List<UnitBase>[] mEnemyTroops = Array.ConvertAll(new int[DEFENSE_MAX_NUM], i => new List<UnitBase>());
	/// <summary>コスト(コンティニュー用の控えつき).</summary>
	public double cost;
	public double backupCost;
	public double debugTimeLimit;
	/// <summary>
	/// Starts at 0 while nSortieRepairMul starts at 1, so with no skill an amount x stays x * 1 + 0
	/// = x.
	/// </summary>
	public float nSortieRepairAdd;
	public float nSortieRepairMul = 1f;
	/// <summary>マップの大きさ.</summary>
	public Vector2 playMapSize;

	/// <summary>必殺技ゲージ(武将ごと).</summary>
	public class SpecialAttackGauge {
		public bool enable;		// 使えるか.
		public float rate;		// たまり具合(0〜1).
		public Share.SKILL_STATUS_ICON_TYPE qle;		// 表示中のスキル状態アイコン.
	}
	/// <summary>
	/// Starts as an empty array, not null, so Length reads 0 before any gauges are made.
	/// </summary>
	public SpecialAttackGauge[] mSpecialAttackGauge = new SpecialAttackGauge[0];
	/// <summary>強化武器の金貨ボーナス(バトル全体で加算と倍率).</summary>
	public int goldAddValue;
	/// <summary>
	/// goldRate starts at 1 and goldAddValue at 0, so with no bonus the gold amount is unchanged.
	/// </summary>
	public float goldRate = 1f;
	/// <summary>PvPの作戦(購入した作戦の値と作戦の部隊の番号).</summary>
	public class PvPPlan {
		public int planProduct1;
		public int planProduct2;
		public int planProduct3;
		public int planProduct4;
		public int planTroopsNo;
	}
	/// <summary>
	/// Created with the battle, so it is not null from the start, and its fields are 0 until a plan
	/// is set.
	/// </summary>
	public PvPPlan pvpPlan = new PvPPlan();
	/// <summary>出撃する武将の必殺技レベルの最大(助っ人以外)と助っ人の必殺技レベル.</summary>
	public int hfc;
	public int hfd;
	/// <summary>
	/// Static, so every SwipeBattle shares this one predicate; it is null until assigned.
	/// </summary>
	private static Predicate<UnitBase> aliveAllySoldierMatch;
	/// <summary>出撃させた人口の合計(満足度)とスワイプで動いた距離の合計.</summary>
	public double SumSatisfaction;
	public float addistance;
	/// <summary>防壁の守りと駐留部隊の目印(防壁ごと)と地形のコライダー(タッチ判定).</summary>
	public GameObject[] protectionIndicator = new GameObject[0];
	/// <summary>
	/// Starts as an empty array, not null, like protectionIndicator above.
	/// </summary>
	public GameObject[] stationUnitIndicator = new GameObject[0];
	public Collider terrainCollider;
	/// <summary>出撃ゲージ最大値の基礎値(hdy)とパッシブスキルの加算(hdz)・倍率(hea), 回復量のパッシブスキルの加算(hee)・倍率(hef)と追加倍率.</summary>
	private float fSortieRepairExMulSkill = 1f;
	/// <summary>バトル全体のコンボ数の合計.</summary>
	public int mTotalCombo;
	/// <summary>プレビューで置く射程範囲エフェクト(部隊ごと).</summary>
	public GameObject[] DefRange01Objects = new GameObject[5];
	/// <summary>
	/// Five slots that start null, indexed the same way as DefRange01Objects.
	/// </summary>
	public GameObject[] DefRange02Objects = new GameObject[5];
	/// <summary>王の体力.</summary>
	public float KingVitality { get { return m_King.GetVitality(); } }
}
