using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The other names under which the units and the SwipeBattle partial files read the battle's GUI,
/// game data and current rampart; each one is the same value as the member it forwards to.
/// </summary>
public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>初心者チュートリアルの進行(チュートリアル外ではnull).</summary>
	public class ShortcutController {
		public ShortcutKingRampart m_KingRampart;
	}
	/// <summary>初心者チュートリアルの王の防壁.</summary>
	public class ShortcutKingRampart {
		public bool IsFirstTutorialStatus;		// 最初のチュートリアル中か(防壁を減らさない).
	}

	/// <summary>初心者チュートリアルの進行(チュートリアル外ではnull).</summary>
	public ShortcutController BattleShortcutController { get; set; }

	/// <summary>一撃バトルか(敵のHPゲージを出さない).</summary>
	public bool IsOneHitBattle;

	/// <summary>バトルGUI(m_battle_properties).</summary>
	public GUI_BattleB_Properties BattleGUI { get { return m_battle_properties; } }
	public GUI_BattleB_Properties uibattle { get { return m_battle_properties; } }
	public GUI_BattleB_Properties BulletIconLayer { get { return m_battle_properties; } }

	/// <summary>ゲームデータ(CurrentGameData).</summary>
	public GameData GameDataScript { get { return CurrentGameData; } }
	public GameData gdManager { get { return CurrentGameData; } }

	/// <summary>今戦っている防壁の番号(m_rampartIndex).</summary>
	public int CurrentRampartNo { get { return m_rampartIndex; } }
	public int SelectedRampartNo { get { return m_rampartIndex; } }
	public int mRampartNo { get { return m_rampartIndex; } }
	public int InvasionPartNo { get { return m_rampartIndex; } }
	/// <summary>次に戦う防壁の番号: 移動を始めた時から今の防壁になる.</summary>
	private int nextRampartNo { get { return m_rampartIndex; } set { m_rampartIndex = value; } }

	public partial struct PlayerGeneralData {
		/// <summary>この武将だけの属性補正(0は未設定で全体の値を使う).</summary>
		public BattleCorrectionData BattleCorrection;
	}

	/// <summary>武将ごとの属性補正.</summary>
	public struct BattleCorrectionData {
		public float ElementRevisionGood;		// 有利属性への補正.
		public float ElementRevisionBad;		// 不利属性への補正.
	}

	/// <summary>戦場にいる全ユニット(GetUnitList/AddUnitが使う).</summary>
	private List<UnitBase> mUnitList = new List<UnitBase>();
	private List<UnitBase> _unitList { get { return mUnitList; } }

	/// <summary>出撃する武将の一覧(スロット順).</summary>
	private List<PlayerGeneralData> mGeneralDataList = new List<PlayerGeneralData>();
	private List<PlayerGeneralData> hfa { get { return mGeneralDataList; } }
	private List<PlayerGeneralData> swipeTroops { get { return mGeneralDataList; } }
	private List<PlayerGeneralData> _playerGeneralDataList { get { return mGeneralDataList; } }
	private List<PlayerGeneralData> playerGeneralDatas { get { return mGeneralDataList; } }

	/// <summary>バトルGUI(m_battle_properties).</summary>
	private GUI_BattleB_Properties battleGui { get { return m_battle_properties; } }
	private GUI_BattleB_Properties gui { get { return m_battle_properties; } }
	private GUI_BattleB_Properties guiBattle { get { return m_battle_properties; } }
	private GUI_BattleB_Properties swipeUI { get { return m_battle_properties; } }
	private GUI_BattleB_Properties battleUI { get { return m_battle_properties; } }
	private GUI_BattleB_Properties mBattleUI { get { return m_battle_properties; } }
	private GUI_BattleB_Properties m_GUI_BattleB { get { return m_battle_properties; } }
	private GUI_BattleB_Properties battleBase { get { return m_battle_properties; } }
	public GUI_BattleB_Properties battleB_properties { get { return m_battle_properties; } }
	public GUI_BattleB_Properties SwipeBattleUIScript { get { return m_battle_properties; } }

	/// <summary>ゲームデータ(m_GameData).</summary>
	private GameData gameData { get { return m_GameData; } set { m_GameData = value; } }
	private GameData generalData { get { return m_GameData; } set { m_GameData = value; } }
	private GameData GameDataTable { get { return m_GameData; } }
	private GameData mGameData { get { return m_GameData; } }

	/// <summary>ウェーブ(m_WaveManagers, m_CurrentWaveManager).</summary>
	private WaveManager[] hev { get { return m_WaveManagers; } set { m_WaveManagers = value; } }
	private WaveManager[] waveManagers { get { return m_WaveManagers; } set { m_WaveManagers = value; } }
	private WaveManager hew { get { return m_CurrentWaveManager; } set { m_CurrentWaveManager = value; } }
	private WaveManager mCurrentWave { get { return m_CurrentWaveManager; } set { m_CurrentWaveManager = value; } }
	/// <summary>今のウェーブ番号(有効なウェーブが無ければ0).</summary>
	public int CurrentWaveNo { get { return (m_CurrentWaveManager != null) ? m_CurrentWaveManager.WaveNo : 0; } }

	/// <summary>進入禁止エリア(m_ForbiddenArea).</summary>
	private Forbidden forbiddenArea { get { return m_ForbiddenArea; } set { m_ForbiddenArea = value; } }
	private Forbidden BossFForbidden { get { return m_ForbiddenArea; } set { m_ForbiddenArea = value; } }
	private Forbidden BossObjTacker { get { return m_ForbiddenArea; } }
	public Forbidden NextWaveDirector { get { return m_ForbiddenArea; } }
	public Forbidden mForbiddenField { get { return m_ForbiddenArea; } }

	/// <summary>ステイプロセス(m_StayProc).</summary>
	private TelretiaStayProc stayProc { get { return m_StayProc; } set { m_StayProc = value; } }
	/// <summary>チュートリアル(m_Tutorial).</summary>
	private BattleTutorial tutorial { get { return m_Tutorial; } set { m_Tutorial = value; } }
	private BattleTutorial mTutorial { get { return m_Tutorial; } set { m_Tutorial = value; } }
	/// <summary>王(m_King).</summary>
	private SwipeKing king { get { return m_King; } set { m_King = value; } }
	private SwipeKing kingScript { get { return m_King; } set { m_King = value; } }
	/// <summary>今のボス(m_CurrentBoss).</summary>
	private SwipeBossBase mBoss { get { return m_CurrentBoss; } set { m_CurrentBoss = value; } }
	private SwipeBossBase bossUnit { get { return m_CurrentBoss; } set { m_CurrentBoss = value; } }

	/// <summary>終了リクエストに渡す結果(m_BattleEndParam, m_EndTimeWork).</summary>
	private BattleEndParam battleEndParam { get { return m_BattleEndParam; } set { m_BattleEndParam = value; } }
	private PvPEndParam pvPEndParam { get { return m_EndTimeWork; } set { m_EndTimeWork = value; } }
	private PvPEndParam pvpEndParam { get { return m_EndTimeWork; } set { m_EndTimeWork = value; } }

	/// <summary>ゲームの状態(m_GameStat, m_prevGameStat).</summary>
	private GameStat gameState { get { return m_GameStat; } set { m_GameStat = value; } }
	private GameStat gameStat { get { return m_GameStat; } set { m_GameStat = value; } }
	private GameStat _gameStat { get { return m_GameStat; } set { m_GameStat = value; } }
	private GameStat lastgamestate { get { return m_prevGameStat; } set { m_prevGameStat = value; } }
	private GameStat _preGameStat { get { return m_prevGameStat; } set { m_prevGameStat = value; } }
	/// <summary>一時停止の前の状態.</summary>
	private GameStat savedGameStat;

	/// <summary>バトルの残り時間(秒).</summary>
	private double remainTime;
	private double remainingTime { get { return remainTime; } set { remainTime = value; } }
	private double TotalTime { get { return remainTime; } set { remainTime = value; } }
	private double mLeftTime { get { return remainTime; } set { remainTime = value; } }
	/// <summary>バトルの経過時間(秒).</summary>
	private float elapsedTime;
	/// <summary>時間が進んでいるか.</summary>
	public bool InTimeProgress;

	/// <summary>PvP: 倒した敵部隊の消滅アニメ待ち(KillAnimList).</summary>
	private List<KillAnimData> _killAnimData { get { return KillAnimList; } }
	/// <summary>武将ごとのスキル状態アイコン(m_ShowSkillStatusIcons).</summary>
	private ShowSkillStatusIcon[] ࡳ { get { return m_ShowSkillStatusIcons; } set { m_ShowSkillStatusIcons = value; } }
	private ShowSkillStatusIcon[] skillStatusIcons { get { return m_ShowSkillStatusIcons; } set { m_ShowSkillStatusIcons = value; } }
	/// <summary>ヒットエフェクト(m_HitEffectLists).</summary>
	private List<HitEffectList> _hitEffectList { get { return m_HitEffectLists; } set { m_HitEffectLists = value; } }
	private List<HitEffectList> BaseHitEffectList { get { return m_HitEffectLists; } set { m_HitEffectLists = value; } }

	/// <summary>使用中の必殺技.</summary>
	private List<UseSpecialAttack> mUseSpecialAttackList = new List<UseSpecialAttack>();
	private List<UseSpecialAttack> useSpecialAttackList { get { return mUseSpecialAttackList; } set { mUseSpecialAttackList = value; } }
	private List<UseSpecialAttack> hez { get { return mUseSpecialAttackList; } set { mUseSpecialAttackList = value; } }
	private List<UseSpecialAttack> specialAttackEffectArray { get { return mUseSpecialAttackList; } }
	/// <summary>一定時間選べない部隊.</summary>
	private List<CantSelectTroopsData> cantSelectTroopsList = new List<CantSelectTroopsData>();
	private List<CantSelectTroopsData> cantSelectTroopeDataList { get { return cantSelectTroopsList; } }
	/// <summary>事前に生成しておく部隊.</summary>
	private List<PreInstancedObjectList> preInstancedObjectList = new List<PreInstancedObjectList>();
	private List<PreInstancedObjectList> preInstancedObjects { get { return preInstancedObjectList; } set { preInstancedObjectList = value; } }
	/// <summary>表示待ちのドロップ.</summary>
	private List<Share.DropItemData> _dropItemData = new List<Share.DropItemData>();

	/// <summary>進入禁止エリアのオブジェクト.</summary>
	private GameObject forbiddenObject;
	private GameObject forbiddenObjectPrev;
}
