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

	/// <summary>戦況突入前か(出現した敵は待機する).</summary>
	public bool isBeforeCombat;

	/// <summary>一撃バトルか(敵のHPゲージを出さない).</summary>
	public bool IsOneHitBattle;

	/// <summary>今戦っている防壁の番号(m_rampartIndex).</summary>
	public int mRampartNo { get { return m_rampartIndex; } }
	public int CurrentRampartNo { get { return m_rampartIndex; } }
	/// <summary>自動カメラか(isAutoCamera).</summary>
	public bool m_autoCamera { get { return isAutoCamera; } }
	/// <summary>最後の防壁の番号(InitRampartListのm_warnningStateCounter、防壁の数: 防壁は先頭から1、2…).</summary>
	public int mLastRampartNo { get { return m_warnningStateCounter; } }
	public int lastRampID { get { return m_warnningStateCounter; } }

	public partial struct PlayerGeneralData {
		/// <summary>この武将だけの属性補正(0は未設定で全体の値を使う).</summary>
		public BattleCorrectionData BattleCorrection;
		/// <summary>武将データ(General).</summary>
		public GameData.GeneralParameter generalParam { get { return General; } set { General = value; } }
		/// <summary>スキルデータ(chargeSkill, OffenseSkill, DefenseSkill, SpecialAttack).</summary>
		public GameData.SpecialAttackParameter SpecialAttackParameter { get { return SpecialAttack; } set { SpecialAttack = value; } }
		/// <summary>強化武器の計算済みパラメータ(calbedWeaponPram).</summary>
		public WeaponCalcedParameter cParam { get { return calbedWeaponPram; } set { calbedWeaponPram = value; } }
		public WeaponCalcedParameter playerGeneralData { get { return calbedWeaponPram; } set { calbedWeaponPram = value; } }
		/// <summary>参加武将データ(i_troopsData).</summary>
		public Share.TroopsData Id { get { return i_troopsData; } set { i_troopsData = value; } }
		public Share.TroopsData sortieUnitInfo { get { return i_troopsData; } set { i_troopsData = value; } }
		/// <summary>使う必殺技のレベル.</summary>
		public int UseSPSkillLv;
	}

	/// <summary>
	/// The general's battle values after level and weapon (filled in SwipeBattle.WavesAndParty when the party is
	/// set up, read when a team is created): the fields are the ones the set-up writes, the
	/// properties the names the team creation reads them under.
	/// </summary>
	public partial struct WeaponCalcedParameter {
		public float Attack;		// 攻撃力.
		public float RangeAttack;		// 範囲攻撃力.
		public float MaxMoveSpeed;		// 最大移動速度.
		public float MoveVelocity;		// 加速度.
		public int ActionCount;		// 行動回数.
		public int SoldierCount;		// 兵士数.
		public float AttackRadius;		// 攻撃範囲.
		public float RangeAttackRadius;		// 範囲攻撃の範囲.
		public float AttackDuration;		// 攻撃間隔.
		public float MoveInertiaDist;		// 惰性の距離.
		public float UsePopulation;		// 消費人口.
		public float BasePopulation;		// 基本人口.
		public float SortieGauge;		// 出撃ゲージ.
		public float MaxStamina { get { return maxhp; } set { maxhp = value; } }		// 体力(maxhp).
		public float StaminaRecoverPlusValue;
		public float BossDamageRatio;		// ボスへのダメージ倍率.
		public float CoolTime;		// 再出撃までの時間.
		public float elementRevisionGood;		// 有利属性の補正.
		public float elementRevisionBad;		// 不利属性の補正.
		public float damageElementGood;		// 有利属性へのダメージ補正.
		public float damageElementBad;		// 不利属性へのダメージ補正.
		public float landEffectReduction;		// 地形効果の軽減.
		public float expRate;		// 経験値倍率.
		public int comboCount;
		public int basePopulation;
		public float chargeTime;		// 必殺スキルのチャージ時間短縮(割合).
		public int spGaugeAdd;		// 必殺ゲージ加算.
		public float spGaugeRate;		// 必殺ゲージ倍率.
		public int expAdd;		// 経験値加算.
		public float ReuseSkillTime;		// 開始時の必殺ゲージ.

		public WeaponElementParameter[] elementParams { get { return elements; } set { elements = value; } }
		public float moveVelocity { get { return MoveVelocity; } set { MoveVelocity = value; } }
	}

	public partial struct PassiveSkillEffect {
		public int SkillParamIndex;		// 持っている武将の番号.
		public float EffectTargetValue;		// 対象の値(属性・兵種などの番号+1).
		public float SkillAddValue;		// 効果の加算値.
		public float SkillMultipleValue;		// 効果の倍率.
	}

	public partial struct DefenseSkillEffect {
		/// <summary>合計の加算値と乗算値(0は乗算なし). SwipeBattle.DefenseAndBonusesが防御スキルから集計し、城壁が読む.</summary>
		public float AddValue;
		public float MulValue;
	}

	/// <summary>武将ごとの属性補正.</summary>
	public struct BattleCorrectionData {
		public float ElementRevisionGood;		// 有利属性への補正.
		public float ElementRevisionBad;		// 不利属性への補正.
	}

	/// <summary>戦場にいる全ユニット(GetUnitList/AddUnitが使う).</summary>
	private List<UnitBase> mUnitList = new List<UnitBase>();

	/// <summary>出撃する武将の一覧(スロット順).</summary>
	private List<PlayerGeneralData> mGeneralDataList { get { return PlayerGeneralDataList; } }
	public List<PlayerGeneralData> swipeTroops { get { return mGeneralDataList; } }
	public List<PlayerGeneralData> playerGeneralDatas { get { return mGeneralDataList; } }

	/// <summary>バトルGUI(m_battle_properties).</summary>
	public GUI_BattleB_Properties battleGui { get { return m_battle_properties; } }
	public GUI_BattleB_Properties gui { get { return m_battle_properties; } }
	public GUI_BattleB_Properties guiBattle { get { return m_battle_properties; } }
	public GUI_BattleB_Properties swipeUI { get { return m_battle_properties; } }
	public GUI_BattleB_Properties battleUI { get { return m_battle_properties; } }
	public GUI_BattleB_Properties mBattleUI { get { return m_battle_properties; } }
	public GUI_BattleB_Properties battleBase { get { return m_battle_properties; } }

	/// <summary>ゲームデータ(m_GameData).</summary>
	public GameData gameData { get { return m_GameData; } set { m_GameData = value; } }
	public GameData generalData { get { return m_GameData; } set { m_GameData = value; } }
	public GameData GameDataTable { get { return m_GameData; } }

	/// <summary>ウェーブ(m_WaveManagers, m_CurrentWaveManager).</summary>
	public WaveManager[] waveManagers { get { return m_WaveManagers; } set { m_WaveManagers = value; } }
	/// <summary>今のウェーブ番号(有効なウェーブが無ければ0).</summary>
	public int CurrentWaveNo { get { return (m_CurrentWaveManager != null) ? m_CurrentWaveManager.WaveNo : 0; } }

	/// <summary>進入禁止エリア(m_ForbiddenArea).</summary>
	public Forbidden forbiddenArea { get { return m_ForbiddenArea; } set { m_ForbiddenArea = value; } }

	/// <summary>ステイプロセス(m_StayProc).</summary>
	public TelretiaStayProc stayProc { get { return m_StayProc; } set { m_StayProc = value; } }
	/// <summary>PvPの状態(PvPの戦闘でだけ).</summary>
	public PVPController pvpController { get { return IsPvP() ? PVPController.Instance : null; } }
	/// <summary>チュートリアル(m_Tutorial).</summary>
	public BattleTutorial tutorial { get { return m_Tutorial; } set { m_Tutorial = value; } }
	/// <summary>チュートリアルバトルの設定(チュートリアルの番号).</summary>
	public TutorialBattleSetting tutorialBS = new TutorialBattleSetting();
	/// <summary>王(m_King).</summary>
	public SwipeKing king { get { return m_King; } set { m_King = value; } }

	/// <summary>終了リクエストに渡す結果(m_BattleEndParam, m_EndTimeWork).</summary>
	public BattleEndParam battleEndParam { get { return m_BattleEndParam; } set { m_BattleEndParam = value; } }
	public PvPEndParam pvPEndParam { get { return m_EndTimeWork; } set { m_EndTimeWork = value; } }

	/// <summary>ゲームの状態(m_GameStat, m_prevGameStat).</summary>
	public GameStat gameStat { get { return m_GameStat; } set { m_GameStat = value; } }
	/// <summary>一時停止の前の状態.</summary>
	private GameStat savedGameStat;

	/// <summary>バトルの残り時間(秒).</summary>
	private double remainTime;
	public double remainingTime { get { return remainTime; } set { remainTime = value; } }
	/// <summary>バトルの経過時間(秒).</summary>
	private float elapsedTime;
	/// <summary>時間が進んでいるか.</summary>
	public bool InTimeProgress;

	/// <summary>使用中の必殺技.</summary>
	private List<UseSpecialAttack> mUseSpecialAttackList = new List<UseSpecialAttack>();
	/// <summary>一定時間選べない部隊.</summary>
	private List<CantSelectTroopsData> cantSelectTroopsList = new List<CantSelectTroopsData>();
	/// <summary>事前に生成しておく部隊.</summary>
	private List<PreInstancedObjectList> preInstancedObjectList = new List<PreInstancedObjectList>();
	/// <summary>表示待ちのドロップ.</summary>
	private List<Share.DropItemData> _dropItemData = new List<Share.DropItemData>();

	/// <summary>進入禁止エリアのオブジェクト.</summary>
	private GameObject forbiddenObject;
	private GameObject forbiddenObjectPrev;

	/// <summary>残り時間(remainTime)と、経過時間に足す一時停止の時間(ミリ秒): 経過時間 = 制限時間 - 残り時間 + 一時停止.</summary>
	private int mPauseTime;
}
