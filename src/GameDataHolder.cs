/*
 * Holds the game's shared state as a lazily created singleton whose constructor runs LoadDataAll
 * through Awake. Most properties are thin wrappers that read and write the Share* database
 * singletons, and several setters clamp values before storing them. Init must run after
 * construction: it loads again, pushes share data only once until RemoveShareInstances clears the
 * flag, and resets the development town mode. Rental troops work as a pair of calls:
 * SetRentalTroopsData backs up the player's troop data and parties before swapping in rental ones,
 * and ClearRentalTroopsData restores and discards that backup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using Share;

public partial class GameDataHolder
{
	/// <summary>
	/// Name used by DataRoot both to find an existing root object in the scene and to name a newly
	/// created one.
	/// </summary>
	const string PrefabName = "GameData";
	const string PlayerPrefabPath = "GameData/PlayerDataPrefab";
	const string GamePrefabPath = "GameData/GameDataPrefab";
	const string BossPrefabPath = "GameData/BossDataPrefab";

	/// <summary>
	/// Assigned only by the Instance getter; IsInstanced tests it without triggering creation.
	/// </summary>
	static GameDataHolder __GDH;
	GameObject _GameDataRoot;

	//-----

	//データ全体からの変化の検出
	public ChangedValuesStatus _ChangedValuesStatus;
	/// <summary>
	/// Exp reads and writes go straight through this object, so it must be assigned before Exp is
	/// touched.
	/// </summary>
	DummyPlayerDB _DummyPlayerDB;
	//開発モードの値
	DevelopValuesStatus _DevelopValuesStatus;
	//経験値上限のキャッシュ
	long _MaxExp;
	//増分値
	int _AddPvpFriendPointValue;

	//----
	//盾
	ShieldParameter _ShieldInfo;

	/// <summary>
	/// Both _QuestNo and _StageNo treat 0 as "not set": QuestNo derives itself from StageNo, and
	/// StageNo falls back to 1.
	/// </summary>
	int _QuestNo;
	int _StageNo;
	QuestBonusData _QuestBonusDataCache;

	/// <summary>
	/// DevelopTownNameCache writes both of these fields, while DebugTownMode writes only the
	/// second, so the first keeps the start mode that NextDevelopTownMode wraps back to.
	/// </summary>
	CityMain.DEVELOP_TOWN_MODE __DebugTownMode;			//モードごとの依存データロードのため使用
	CityMain.DEVELOP_TOWN_MODE _NextDevelopTownMode;	//次に開発モードで行われる処理モード

	//レンタル用のデータをバックアップする
	BackupTroopsPropeties _CacheOfPlayerTroopsInfos;

	//ステージ進行リスト
	int[] m_StageProgressIDList;

	bool m_IsFirstCastleRank;
	bool _IsPersistedLastBattle;

	List<int> _GetItemIds;

	List<DropItemData> _GetItemDropProbabilityUpDatas;

	List<DropItemData> _GetItemDropProbabilityUpDatasFriendOnly;

	ShareBattleResult _ShareBattleResult;

	//
	// ログインによるアイテムの追加報酬
	//
	//ログインによる贈呈アイテムの配列
	List<DropItemData> _LoginItems;
	List<int> _ChangeLoginItemUids;

	//
	// 初期化フラグ
	//
	bool _IsInitData;

	/// <summary>
	/// Exposed only through IsDataDirty with a private setter; RemoveShareInstances resets it to
	/// false.
	/// </summary>
	bool _IsDataDirty;

	//プレイヤーデータ
	PlayerData _PlayerData;

	//ゲームデータ
	GameData _GameData;

	//BOSSデータ
	BossData _BossData;

	//今回の戦闘の勝利
	bool _win;

	int _ReatuRunTutorial;

	bool _Lock_GetZenno;

	int _FirstStartBPNo;

	int _CrownDayKills;

	int _CrownDaySkip;

	bool _IsMvpBattleEnd;

	//戦闘シーンでのレンタルフラグ
	bool _IsRentalBattle;

	//初回起動
	bool _IsFirstBoot;

	QUEST_TYPE _QuestType;

	int _QuestGroupNo;

	int _QuestLevel;

	bool _IsQuestRetry;

	bool _IsQuestCleared;

	int _PartyNo;

	//レンタル時のヘルパー情報の差し替え
	HelperTroopsData _ChangedHelperTroopsData;

	// PVP新仕様実装により追加内容
	int _DebugPvPEnemyTeam;
	int _DebugPvPEnemyTeamCount;
	/// <summary>
	/// Its length feeds DebugPvPEnemyTeamsCount, which SetDebugPvPEnemyTeam uses for its default
	/// team count.
	/// </summary>
	VersusDefenseTeamData[] _DebugPvPEnemyTeams;

	/// <summary>
	/// Public field that is also written by SetCityRestart and reset to None by RestartInit.
	/// </summary>
	public CityMain.RestartPoints _CityRestart = CityMain.RestartPoints.None;

	/// <summary>
	/// Private so that Instance is the only way to build the holder; building it loads all data
	/// through Awake.
	/// </summary>
	private GameDataHolder() { Awake(); }

	//
	// インスタンス
	//
	public static GameDataHolder Instance
	{
		get
		{
			// The first access constructs the holder, so that first read also pays for
			// LoadDataAll.
			if (__GDH == null) __GDH = new GameDataHolder();
			return __GDH;
		}
	}
	/// <summary>
	/// インスタンスを持っているか否かを返します.
	/// 毎回のアクセスでインスタンスの生成がかかるのを避けたいとき使用します.
	/// </summary>
	public static bool IsInstanced()
	{
		return __GDH != null;
	}


	void Awake()
	{
		LoadDataAll();
	}

	/// <summary>
	/// Truncates a*100 toward zero, divides by 100, then rounds up: 2.345 becomes 234, then 2.34,
	/// then 3; -1.5 becomes -150, then -1.5, then -1.
	/// </summary>
	float CeilFloor(float a){ return Mathf.Ceil((int)(a * 100f) / 100f); }

	//
	// 初期化済みか否かを返します
	//
	public bool IsSavedGameData
	{
		// Set to true by Init after its first UpdataShareData(true) and cleared by
		// RemoveShareInstances, which makes the next Init push share data again.
		get { return this._IsInitData; }
		private set { this._IsInitData = value; }
	}

	public bool IsDataDirty
	{
		get { return this._IsDataDirty; }
		private set { this._IsDataDirty = value; }
	}

	public GameObject DataRoot
	{
		get
		{
			// Unity's null check is also true for a destroyed object, so the lookup reruns after
			// the root is destroyed. Only an object created here is marked DontDestroyOnLoad; a
			// found object keeps its own lifetime.
			if (_GameDataRoot == null)
			{
				_GameDataRoot = GameObject.Find(PrefabName);
				if(_GameDataRoot == null)
				{
					_GameDataRoot = new GameObject(PrefabName);
					GameObject.DontDestroyOnLoad(_GameDataRoot);
				}
			}

			return _GameDataRoot;
		}
	}

	//
	// プレイヤーのデータの参照を返します
	//
	public PlayerData PlayerData
	{
		get { return this._PlayerData; }
		private set { this._PlayerData = value; }
	}

	bool TryPlayerData
	{
		get
		{
			// True only when the player data exists and reports itself as saved.
			if (this.PlayerData != null
				&& this.PlayerData.IsSavedData)
				return true;
			else
				return false;
		}
	}

	bool TryLoadGameData
	{
		get
		{
			// Both GameData and BossData must be present; either one being null counts as not
			// loaded.
			if (this.GameData == null || this.BossData == null)
				return false;

			return true;
		}
	}

	//
	// ゲーム中のデータの参照を返します
	//
	public GameData GameData
	{
		get { return this._GameData; }
		private set { this._GameData = value; }
	}

	//
	// BOSSデータデータの参照を返します
	//
	public BossData BossData
	{
		get { return this._BossData; }
		private set { this._BossData = value; }
	}

	/// <summary>
	/// Each accessor fetches the current singleton on every call instead of caching it, so after
	/// RemoveShareInstances the next call gets whatever Instance returns at that time.
	/// </summary>
	private ShareFactoryDB CommonData_Factory { get { return ShareFactoryDB.Instance; } }
	private SharePlayerDB CommonData_Player { get { return SharePlayerDB.Instance; } }
	private ShareTroopsDB CommonData_Troops { get { return ShareTroopsDB.Instance; } }
	private ShareDefenseDB CommonData_Defense { get { return ShareDefenseDB.Instance; } }
	private ShareSkillDB CommonData_Skill { get { return ShareSkillDB.Instance; } }
	private ShareItemDB CommonData_Item { get { return CommonData_Item_; } }
	private ShareItemDB CommonData_Item_ { get { return ShareItemDB.Instance; } }
	private ShareQuestDB CommonData_Quest { get { return ShareQuestDB.Instance; } }
	public ShareShop CommonData_Shop { get { return ShareShop.Instance; } }

	public static long ClampLong(long value, long min, long max)
	{
		// Reversed bounds are swapped first: ClampLong(5, 10, 0) clamps to [0, 10] and gives 5,
		// and ClampLong(-3, 0, 100) gives 0.
		if(max < min){ long tmp = max; max = min; min = tmp; }
		return Math.Min(Math.Max(value, min), max);
	}

	//
	// ゲーム名を返します
	public string GameName
	{
		get { return this.CommonData_Factory.GetCastleData().Name; }
		private set
		{
			// A null or empty name is replaced by DefaultGameName, so a name can't be set to empty
			// through this setter.
			if(string.IsNullOrEmpty(value)) value = DefaultGameName;
			this.CommonData_Factory.GetCastleData().Name = value;
		}
	}

	//
	// 城多ゲーム名を返します
	//
	public string GameNameOfCastle
	{
		get { return this.CommonData_Factory.GetCastleData().PlayerName; }
	}

	//
	// デフォルトゲーム名を返します
	//
	public string DefaultGameName { get { return CommonData.DEFALUT_CASTLE_NAME; } }

	//
	// 城のランクを返します
	//
	public int CastleRank
	{
		get { return this.CommonData_Factory.GetCastleData().Rank; }
		// Assigning the rank goes through ChangeRank instead of writing the castle data directly.
		private set { ChangeRank(value); }
	}

	//
	// 今回の戦闘に勝利したかを返します
	//
	public bool win
	{
		get { return this._win; }
		set { this._win = value; }
	}

	//
	// 今回の戦闘が負けありチュートリアルだったかを返します
	//
	public int ReatuRunTutorial
	{
		get { return this._ReatuRunTutorial; }
		set { this._ReatuRunTutorial = value; }
	}

	public int MaxCastleRank
	{
		get { return this.CommonData_Factory.GetMaxCastleRank(); }
	}

	//
	// 蓄積経験値を返します
	//
	public long Exp
	{
		get { return this._DummyPlayerDB.Exp; }
		// Stored experience is kept within [0, MaxExp]; values beyond the total needed for the
		// maximum castle rank are cut off.
		private set { this._DummyPlayerDB.Exp = ClampLong(value, 0L, this.MaxExp); }
	}

	//
	// 蓄積経験値の上限値を返します
	//
	public long MaxExp
	{
		get
		{
			// 0 marks "not yet computed", so if CalcTotalNextExp returns 0 the value is recomputed
			// on every read.
			if (this._MaxExp == 0L)
			{
				this._MaxExp = CalcTotalNextExp(this.MaxCastleRank, 1);
			}

			return this._MaxExp;
		}
	}

	//
	// 戦力
	//
	public int Strength
	{
		get { return this.CommonData_Factory.GetCastleData().ForceValue; }
		private set { this.CommonData_Factory.GetCastleData().ForceValue = value; }
	}

	/// <summary>
	/// 倉庫容量.
	/// </summary>
	public long StrageMaxItemDataCount
	{
		get { return SharePlayerDB.Instance.GetPlayerData().MaxItemStoreNum; }
	}

	/// <summary>
	/// 倉庫の現在の容量
	/// </summary>
	public int StrageCurrentItemCount
	{
		get { return this.CommonData_Item.GetAllStoresFrameNum(); }
	}

	//
	// スタミナ
	//
	public int Stamina
	{
		get { return this.CommonData_Player.GetPlayerData().Stamina; }
		private set
		{
			// Clamped to 0..999 regardless of MaxStamina: 1200 becomes 999 and -5 becomes 0.
			int clamped = value <= 999 ? value : 999;
			clamped = clamped < 0 ? 0 : clamped;

			this.CommonData_Player.GetPlayerData().SetStamina(clamped);
		}
	}

	public int MaxStamina
	{
		get { return this.CommonData_Factory.GetCastleData().MaxStamina; }
	}

	/// <summary> スタミナ満タンかどうか </summary>
	public bool IsStaminaFull
	{
		get { return this.CommonData_Player.GetPlayerData().IsMaxStamina; }
	}

	//
	// 所持金
	//
	public int Gold
	{
		get { return this.CommonData_Player.GetPlayerData().Gold; }
		set
		{
			// Clamped to 0..MaxGold (999999999) before storing, so negative results of a
			// subtraction are stored as 0.
			value = Mathf.Clamp(value, 0, this.MaxGold);
			this.CommonData_Player.GetPlayerData().SetGold(value);
		}
	}

	//
	// 通貨の最大値
	//
	public int MaxGold
	{
		get { return 999999999; }
	}

	/// <summary>
	/// VS勝利数.
	/// </summary>
	public int VsMedal
	{
		// Reads the VS win count, while AmendVsMedal below reads and writes the separate VsMedal
		// field.
		get { return this.CommonData_Player.GetPlayerData().VsWinCount; }
	}

	public int AmendVsMedal
	{
		get { return this.CommonData_Player.GetPlayerData().VsMedal; }
		set
		{
			// Stored medals stay within 0..999.
			value = Mathf.Clamp(value, 0, 999);
			this.CommonData_Player.GetPlayerData().SetVsMedal(value);
		}
	}

	/// <summary>
	/// リセットマラソンカウトダウンを見たかどうかを返します.
	/// </summary>
	/// <returns><c>true</c>, if res countdown watched,
	/// <c>false</c> otherwise.</returns>
	public bool IsWatchedReturnCountdown
	{
		get { return this.CommonData_Player.GetPlayerData().IsReturnCountdown; }
	}

	/// <summary>
	/// 先日設定した報酬を受取済みかどうかを返します.
	/// </summary>
	/// <returns><c>true</c>, if is reward not yet,
	/// <c>false</c> otherwise.</returns>
	public bool IsRewardNotYet
	{
		get { return this.CommonData_Player.GetPlayerData().IsMarathonReward; }
	}

	/// <summary>
	/// フレンドポイントを返します.
	/// </summary>
	public int FriendPoint
	{
		get { return this.CommonData_Player.GetPlayerData().FriendPoint; }
		private set { this.CommonData_Player.GetPlayerData().SetFriendPoint(value); }
	}

	/// <summary>
	/// フレンドポイントを操作します.
	/// 加算と設定値を両方返すときは次のプロパティを使用してください.
	/// FriendPoint
	/// </summary>
	public int AddFriendPoint
	{
		set
		{
			// Write-only adder: only positive values are added, and the buffer is reset to 0
			// afterwards. Assigning 50 raises FriendPoint by 50, while assigning -10 changes
			// nothing.
			_AddPvpFriendPointValue = value;
			if (_AddPvpFriendPointValue > 0) this.FriendPoint += _AddPvpFriendPointValue;
			_AddPvpFriendPointValue = 0;
		}
	}

	//
	// バトルで使えるZENNO
	//
	public bool Lock_GetZenno
	{
		get { return this._Lock_GetZenno; }
		set { this._Lock_GetZenno = value; }
	}

	/// <summary>
	/// 兵舎のデータを返します.
	/// </summary>
	public int BarrackLevel
	{
		get { return this.CommonData_Factory.GetBarracksData().CurrentLevel; }
		// The level is converted to its level information record, which is then applied to the
		// barracks data; the other facility setters below follow the same pattern.
		private set { this.CommonData_Factory.GetBarracksData().setData((FactoryLevelInformation)this.CommonData_Factory.GetBarracksLevelInfoByLevel(value)); }
	}

	/// <summary>
	/// 兵舎のスペース最大値を返します.
	/// </summary>
	public int BarracksMaxSpace
	{
		get { return this.CommonData_Factory.GetCastleData().BarracksMaxSpace; }
		set
		{
			// The ClampMaxCost result is always kept in the development status, but the castle's
			// space is overwritten only when that result is positive; otherwise the old castle
			// value stays.
			this._DevelopValuesStatus.BarracksMaxSpace = ClampMaxCost(value);
			if (this._DevelopValuesStatus.BarracksMaxSpace > 0)
				this.CommonData_Factory.GetCastleData().BarracksMaxSpace = this._DevelopValuesStatus.BarracksMaxSpace;
			}
	}

	/// <summary>
	/// 兵舎の建設コストを返します.
	/// </summary>
	public int BarracksCost
	{
		get { return this.CommonData_Factory.GetCastleData().BarracksMaxSpace; }
	}

	public int BarracksCostGold
	{
		get { return this.CommonData_Factory.GetBarracksData().NeedGold; }
	}

	/// <summary>
	/// 工房のデータを返します.
	/// </summary>
	public int PlantLevel
	{
		get { return this.CommonData_Factory.GetPlantData().CurrentLevel; }
		private set { this.CommonData_Factory.GetPlantData().setData((FactoryLevelInformation)this.CommonData_Factory.GetPlantLevelInfoByLevel(value)); }
	}

	/// <summary>
	/// 防衛施設のデータを返します.
	/// </summary>
	public int DefenseLevel
	{
		get { return this.CommonData_Factory.GetDefenseData().CurrentLevel; }
		private set { this.CommonData_Factory.GetDefenseData().setData((FactoryLevelInformation)this.CommonData_Factory.GetDefenseLevelInfoByLevel(value)); }
	}

	/// <summary>
	/// 守備隊のスペース最大値を返します.
	/// </summary>
	public int DefenseMaxSpace
	{
		get { return this.CommonData_Factory.GetCastleData().DefenseMaxSpace; }
		set
		{
			// Same rule as BarracksMaxSpace: the development status always takes the clamped
			// value, and the castle takes it only when it is positive.
			this._DevelopValuesStatus.DefenseMaxSpace = ClampMaxCost(value);
			if (this._DevelopValuesStatus.DefenseMaxSpace > 0)
			   	this.CommonData_Factory.GetCastleData().DefenseMaxSpace = this._DevelopValuesStatus.DefenseMaxSpace;
			}
	}

	//
	// スタートのバトルポイント番号
	//
	public int FirstStartBPNo
	{
		get { return this._FirstStartBPNo; }
		set { this._FirstStartBPNo = value; }
	}

	//
	// スタートのバトルポイント番号（0始まり）
	//
	public int FirstBP { get { return this.FirstStartBPNo - 1; } }

	//
	// 戦績の「百人斬り」の値
	//
	public int CrownDayKills
	{
		get { return this._CrownDayKills; }
		set { this._CrownDayKills = value;}
	}

	//
	// 戦績の「連勝」の値
	//
	public int CrownDaySkip
	{
		get { return this._CrownDaySkip; }
		set { this._CrownDaySkip = value; }
	}

	//
	// MVP演出を行うか行わないかのフラグ
	//
	public bool IsMvpBattleEnd
	{
		get { return this._IsMvpBattleEnd;}
		set { this._IsMvpBattleEnd = value; }
	}

	public bool IsRentalBattle
	{
		get { return this._IsRentalBattle; }
		set { this._IsRentalBattle = value; }
	}

	public bool IsFirstBoot
	{
		get { return this._IsFirstBoot; }
		set { this._IsFirstBoot = value; }
	}

	public QUEST_TYPE QuestType
	{
		get { return this._QuestType; }
		private set { this._QuestType = value; }
	}

	public int QuestGroupNo
	{
		get { return this._QuestGroupNo; }
		private set { this._QuestGroupNo = value; }
	}

	public int QuestLevel
	{
		get { return this._QuestLevel; }
		private set { this._QuestLevel = value; }
	}

	public bool IsQuestRetry
	{
		get { return this._IsQuestRetry; }
		set { this._IsQuestRetry = value; }
	}

	public bool IsQuestCleared
	{
		get { return this._IsQuestCleared; }
		private set { this._IsQuestCleared = value; }
	}

	private static DateTime DateTimeNow
	{
		get { return ShareTime.Now; }
	}

	/// <summary>
	/// 選択中ステージのクエスト番号.
	/// </summary>
	public int QuestNo
	{
		get
		{
			// Derived lazily from the stage information of StageNo, which is 1 when no stage is
			// set. If the lookup returns null the value stays 0 and is looked up again on the next
			// read.
			if (this._QuestNo == 0)
			{
				StageInformation stageInfo_ = this.CommonData_Quest.GetStageInfoByNo(this.StageNo);
				if (stageInfo_ != null)
				{
					this._QuestNo = stageInfo_.QuestNo;
				}
			}
			return this._QuestNo;
		}
		private set
		{
			this._QuestNo = value;
		}
	}

	/// <summary>
	/// 選択中のステージ番号.
	/// </summary>
	public int StageNo
	{
		get
		{
			// A stored 0 is replaced by 1 for good, so assigning 0 reads back as 1.
			if (this._StageNo == 0)
			{
				this._StageNo = 1;
			}
			return this._StageNo;
		}
		private set
		{
			this._StageNo = value;
		}
	}

	public QuestBonusData QuestBonusDataCache
	{
		get
		{
			return this._QuestBonusDataCache;
		}

		set
		{
			// Keeps a clone, so later changes to the caller's object don't reach the cache; null
			// simply clears it.
			if ( value != null )
			{
				this._QuestBonusDataCache = value.Clone();
			}
			else
			{
				this._QuestBonusDataCache = value;
			}
		}
	}

	public int PartyNo
	{
		get { return this._PartyNo; }
		set { this._PartyNo = value; }
	}

	public HelperTroopsData ChangedHelperTroopsData
	{
		get { return this._ChangedHelperTroopsData; }
		set { this._ChangedHelperTroopsData = value; }
	}

	/// <summary>
	/// 街の再開地点を設定します.
	/// </summary>
	/// <param name="point">再開地点.</param>
	public void SetCityRestart(CityMain.RestartPoints point)
	{
		this._CityRestart = point;
	}
	
	/// <summary>
	/// ShareData経由のDB以下を主体的に使用するインスタンスを削除する関数.
	/// </summary>
	public void RemoveShareInstances()
	{
		// The flags are cleared before the singletons are removed, so the next Init runs
		// UpdataShareData(true) again.
		this.IsSavedGameData = false;
		this.IsDataDirty = false;

		ShareFactoryDB.RemoveInstance();
		SharePlayerDB.RemoveInstance();
		ShareTroopsDB.RemoveInstance();
		ShareDefenseDB.RemoveInstance();
		ShareSkillDB.RemoveInstance();
		ShareItemDB.RemoveInstance();
		ShareQuestDB.RemoveInstance();
		ShareShop.RemoveInstance();
		ShareTutorial.RemoveInstance();
		ShareCombine.RemoveInstance();
		ShareFriendDB.RemoveInstance();
		ShareGacha.RemoveInstance();
		ShareInfoTextSet.RemoveInstance();
		ShareMessageBox.RemoveInstance();
		ShareProduction.RemoveInstance();
		SharePvp.RemoveInstance();
		ShareExploreDB.RemoveInstance();
	}

	public void RestartInit()
	{
		this._CityRestart = CityMain.RestartPoints.None;
	}

	public int DebugPvPEnemyTeam
	{
		get { return this._DebugPvPEnemyTeam; }
		set { this._DebugPvPEnemyTeam = value; }
	}

	public int DebugPvPEnemyTeamCount
	{
		get { return this._DebugPvPEnemyTeamCount; }
		set { this._DebugPvPEnemyTeamCount = value; }
	}

	VersusDefenseTeamData[] DebugPvPEnemyTeams
	{
		get { return this._DebugPvPEnemyTeams; }
		set { this._DebugPvPEnemyTeams = value; }
	}

	public int DebugPvPEnemyTeamsCount
	{
		get
		{
			// Returns 0 for both a null array and an empty one.
			if (this.DebugPvPEnemyTeams != null && this.DebugPvPEnemyTeams.Length > 0)
				return this.DebugPvPEnemyTeams.Length;
			return 0;
		}
	}

	/// <summary>
	/// Sets the debug pv p target team index.
	/// 動作テスト用に使用してください.
	/// </summary>
	/// <param name="index">Index.</param>
	public void SetDebugPvPEnemyTeam( int index, int count = -1 )
	{
		this.DebugPvPEnemyTeam = index;	//チーム番号

		// A negative count defaults to 1 plus the number of debug teams: with 2 teams loaded and
		// count -1 the result is 3. An explicit 0 is kept as 0.
		if ( count < 0 )
		{
			count = 1;	//基本は１で対戦チーム数をあと足しにする
			if ( this.DebugPvPEnemyTeamsCount > 0 ) count += this.DebugPvPEnemyTeamsCount;
		}
		this.DebugPvPEnemyTeamCount = count;	//対戦チーム数
	}

	public CityMain.DEVELOP_TOWN_MODE DevelopTownNameCache
	{
		get
		{
			return this.__DebugTownMode;
		}
	
		set
		{
			this.__DebugTownMode = value;
			this._NextDevelopTownMode = value;
		}
	}

	public bool bIsDevelopMode
	{
		get
		{
			// Checks the start mode, not the current one, so cycling through modes with
			// NextDevelopTownMode never turns development mode off.
			return ( this.DevelopTownNameCache != CityMain.DEVELOP_TOWN_MODE.NONE );
		}
	}

	public CityMain.DEVELOP_TOWN_MODE DebugTownMode
	{
		get
		{
			return this._NextDevelopTownMode;
		}

		set
		{
			this._NextDevelopTownMode = value;
		}
	}

	/// <summary>
	/// 開発モードの処理モードを次に進めます.
	/// 末尾を越えたときは開始時のモードに戻ります.
	/// </summary>
	public void NextDevelopTownMode()
	{
		if (!this.bIsDevelopMode) return;

		// The next value is used only if the enum defines it, and otherwise the mode wraps to the
		// start mode. If the enum defined 0 to 3, starting at 1, the order is 2, 3, then back to
		// 1. A gap in the enum values ends the cycle early.
		int next_ = (int)this.DebugTownMode + 1;
		if (Enum.IsDefined(typeof(CityMain.DEVELOP_TOWN_MODE), next_))
		{
			this.DebugTownMode = (CityMain.DEVELOP_TOWN_MODE)next_;
		}
		else
		{
			this.DebugTownMode = this.DevelopTownNameCache;
		}
	}

	/// <summary>
	/// 初期化処理を行います.
	/// </summary>
	public void Init()
	{
		// Loads again even though construction already did; the share data push happens only while
		// IsSavedGameData is false, and development mode always ends up as NONE.
		LoadDataAll();

		if (this.IsSavedGameData == false)
		{
			UpdataShareData(true);

			this.IsSavedGameData = true;
		}

		this.DevelopTownNameCache = CityMain.DEVELOP_TOWN_MODE.NONE;
	}

	public void SetupNewGameData( bool IsTestPlay = false, int step = 1 )
	{
		// Test play forces step -1 and skips all tutorial, currency and rental setup.
		if(IsTestPlay)
		{
			step = -1;
		}
		else
		{
			var td_ = ShareTutorial.Instance.GetNewGameTutorialData();
			var tr_ = ShareTutorial.Instance.GetPvpTutorialData();

			//ワンサイクルだけ使用可能な値を取る
			if(step >= 7)
			{
				step = 7;
			}
			else if(step >= 5)
			{
				step = 5;
			}
			else if(step >= 3)
			{
				step = 3;
			}
			else
			{
				step = 1;
			}

			// Without a user name the castle name is cleared directly, bypassing the setter's
			// default. With one, reassigning through GameName replaces an empty name with the
			// default.
			if(!TelretiaOnlineProc.bSetUserName)
			{
				this.CommonData_Factory.GetCastleData().Name = string.Empty;
			}
			else
			{
				this.GameName = this.GameName;
			}
			
			int jewel_ = CommonData.JEWEL;
			// A negative configured jewel count is stored as 0.
			if(jewel_ < 0)
			{
				jewel_ = 0;
			}
			this.CommonData_Player.GetPlayerData().SetJewel(jewel_);
			//			　コインの初期値
			if(!this.IsRewardNotYet)
			{
				this.AmendVsMedal = 3;
				this.CommonData_Player.GetPlayerData().UpdateRecoverDate();
			}
			
			td_.isCompleted = false;

			//再開出来るチュートリアルステップを作る
			if(step >= 3 && step <= 7)
			{
				td_.StepFirstNo = step;
			}
			else
			{
				td_.StepFirstNo = 0;
			}
			tr_.IsClear = false;
			tr_.IsClearFirst = false;
		}
		
		//						ステップに関する残りのデータをロードする。
		this.SetupNewGameDataByStep(step, false);

		if(!IsTestPlay)
		{
			// Rental troops are set only for steps 1 and 3 after snapping, so steps 5 and 7 keep
			// the player's own troops.
			if(step <= 3)
			{
				this.SetRentalTroopsData();
			}
		}
	}

	/// <summary>
	/// 現在のパーティ設定を全て空にします
	/// </summary>
	public void ResetTroopsPartyInfosTutorialLimited()
	{
		TroopsPartyInformation[] partys_ = this.CommonData_Troops.GetParties();
		foreach(TroopsPartyInformation party_ in partys_)
		{
			// Clears the main slot and the four sub slots (0 to 3) of every party.
			party_.SetTroopsUid(0, 0);
			for(int subPos=0; subPos<4; ++subPos)
			{
				party_.SetSubTroopsUid(subPos, 0);
			}
		}
	}
	
	/// <summary>
	/// レンタルにしたパーティ設定の1体以外を復活させます.
	/// </summary>
	public void RestoreTroopsPartyInfosTutorialLimited()
	{
		this.SetDefaultTroopsParty(true);

		// After the default party is restored, sub slot 3 of the first party is emptied.
		this.CommonData_Troops.GetPartyByIndex(0).SetSubTroopsUid(3, 0);
	}

	public void SetRentalTroopsData(bool IsCompleteTutorials=false)
	{
		//バックアップ
		ShareTroopsDB troopsDB_ = this.CommonData_Troops;
		// The backup must be taken before SetRentalTroopsParty overwrites the data. Calling this
		// twice without ClearRentalTroopsData in between backs up whatever the troop database
		// holds at the second call.
		this._CacheOfPlayerTroopsInfos = new BackupTroopsPropeties(troopsDB_.GetDataSet(),troopsDB_.GetParties());
		
		//レンタル部隊にリセット
		this.SetRentalTroopsParty(IsCompleteTutorials);

		if(!IsCompleteTutorials)
		{
			// The tutorial helper replaces the helper only while tutorials aren't complete;
			// otherwise the replacement is cleared.
			this._ChangedHelperTroopsData = this.GetToturialHelper(true);
		}
		else
		{
			this._ChangedHelperTroopsData = null;
		}
	}

	public void ClearRentalTroopsData(bool IsCompleteTutorials=false)
	{
		// Restores the backed-up data set, empties the parties, then fills them from the backup.
		// Dropping the backup afterwards sends any second call down the branch below.
		if(this._CacheOfPlayerTroopsInfos != null)
		{
			ShareTroopsDB troopsDB_ = this.CommonData_Troops;
			troopsDB_.TroopsDataSet = this._CacheOfPlayerTroopsInfos.m_Propeties;
			this.ResetTroopsPartyInfos();
			this.ExchangeTroopsPartyInfos(this._CacheOfPlayerTroopsInfos.m_Parties);
		
			this._CacheOfPlayerTroopsInfos = null;
		}
		else
		{
			//読み込めなかったらレンタルにしているのだから、ここに来るのはまずい
			if(!TelretiaOnlineProc.IsEnabled())
			{
				if(!IsCompleteTutorials)
				{
					this.SetupTroopsAndDefenseByStep(3, false, 0L);
				}
				else
				{
					this.SetupTroopsAndDefenseByStep(10, false, 0L);
				}
			}
		}
	}

	public void SetupTownTutorialEnd(int step)
	{
		// Passes true as the second argument, whereas SetupNewGameData passes false for the same
		// step setup.
		this.SetupNewGameDataByStep( step, true );
	}
}
