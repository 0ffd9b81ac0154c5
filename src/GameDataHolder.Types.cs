using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Share;

/// <summary>
/// The small holders that GameDataHolder.cs keeps in its fields and that no file declares,
/// written from how GameDataHolder uses them, and the other names its callers use for Instance, GameData and BossData.
/// </summary>
public partial class GameDataHolder
{
	/// <summary>The callers also write Instance as instance.</summary>
	public static GameDataHolder instance { get { return Instance; } }

	/// <summary>TelretiaStayProc reads GameData and BossData under these names.</summary>
	public GameData gameData { get { return GameData; } }
	public BossData bossData { get { return BossData; } }

	/// <summary>TelretiaStayProc asks these before it sets the recovery reminders: stamina is full
	/// (IsStaminaFull), and VS medals are full, at 3 as GetMaxMedalNumRemainingTime counts them.</summary>
	public bool isMaxStamina { get { return IsStaminaFull; } }
	public bool isMaxMedalNum { get { return VsMedal >= 3; } }

	/// <summary>The other GameDataHolder files name the shared DBs of GameDataHolder.cs's CommonData_* so.</summary>
	ShareTroopsDB troopsDB { get { return CommonData_Troops; } }
	ShareItemDB ItemDB { get { return CommonData_Item; } }
	ShareQuestDB shareQuestDB { get { return CommonData_Quest; } }
	/// <summary>GameDataHolder.2/.3/.5 name the data prefabs of GameDataHolder.cs and its shared DBs so.</summary>
	PlayerData ࡗ { get { return _PlayerData; } set { _PlayerData = value; } }
	GameData oua { get { return _GameData; } set { _GameData = value; } }
	BossData oub { get { return _BossData; } set { _BossData = value; } }
	ShareTroopsDB ouc { get { return CommonData_Troops; } }
	SharePlayerDB ࢎ { get { return CommonData_Player; } }
	ShareDefenseDB ࢲ { get { return CommonData_Defense; } }
	ShareFactoryDB ࡿ { get { return CommonData_Factory; } }
	ShareQuestDB ࢨ { get { return CommonData_Quest; } }
	ShareSkillDB ࡵ { get { return CommonData_Skill; } }
	ShareItemDB ࡾ { get { return CommonData_Item; } }
	ShareDefenseDB shareDefenseDB { get { return CommonData_Defense; } }
	ShareTroopsDB shareTroopsDB { get { return CommonData_Troops; } }
	ShareQuestDB STAGE_DB { get { return CommonData_Quest; } }
	ShareItemDB ITEM_MATERIAL_DB { get { return CommonData_Item; } }
	ShareShop SHOP_DB { get { return CommonData_Shop; } }
	PlayerData playerData { get { return _PlayerData; } }
	/// <summary>The player's rank and its cap, gold and total fame, as GameDataHolder.2/.3 name them.</summary>
	int ࡺ { get { return CastleRank; } set { CastleRank = value; } }
	int ࢩ { get { return MaxCastleRank; } }
	int ouj { get { return Gold; } set { Gold = value; } }
	int ࢧ { get { return BarrackLevel; } set { BarrackLevel = value; } }
	int ࢭ { get { return DefenseLevel; } set { DefenseLevel = value; } }
	int ࢫ { get { return PlantLevel; } set { PlantLevel = value; } }
	DevelopValuesStatus ࢳ { get { return _DevelopValuesStatus; } }
	/// <summary>The object the data prefabs hang under; whether the player data prefab holds saved progress and
	/// whether the game data is loaded (GameDataHolder.cs's TryPlayerData and TryLoadGameData); and the
	/// once-only flags of GameDataHolder.2.cs: the share data set up from the master data, the standalone set-up
	/// and the quest progress set-up.</summary>
	GameObject ࠨ { get { return DataRoot; } }
	bool otz { get { return TryPlayerData; } }
	bool DevelopProgressExists { get { return TryPlayerData; } }
	bool ࡇ { get { return TryLoadGameData; } }
	bool ࡕ;
	bool ࣂ;
	bool cks;
	/// <summary>The player's name, free jewels, VS medals and last-login time as GameDataHolder.2.cs sets them up
	/// before it builds the SharePlayerData.</summary>
	string ࡘ;
	int ouo;
	int oul;
	DateTime ࡓ;
	long ࢍ { get { return Exp; } set { Exp = value; } }
	DateTime ServerDateTime { get { return Share.ShareTime.Now; } }
	/// <summary>The stage selection of GameDataHolder.6.cs (InitSelectStage/SetSelectStage): the stage picked,
	/// the quest and select indices on the world map, the running bonus and whether the stage and the quest are cleared.</summary>
	int lastSelectStageNo { get { return _StageNo; } set { _StageNo = value; } }
	int quest;
	int select;
	QuestBonusData effectiveQuestBonusData { get { return QuestBonusDataCache; } set { QuestBonusDataCache = value; } }
	bool isClear { get { return _IsQuestCleared; } set { _IsQuestCleared = value; } }
	bool isAllClearQuest;
	/// <summary>The selected quest as the battle requests name it (TelretiaOnlineProc.16.cs).</summary>
	public int QuestGroupId { get { return QuestGroupNo; } }
	public int QuestId { get { return QuestNo; } }
	public int QuestIndex { get { return quest; } }
	/// <summary>The game data's skill tables and the factory DB, as GameDataHolder.4-.7 name them.</summary>
	GameData passiveSkillInfoDataTable { get { return _GameData; } }
	GameData SkillDB { get { return _GameData; } }
	GameData SkillDataLoader { get { return _GameData; } }
	ShareFactoryDB GAME_MST { get { return CommonData_Factory; } }

	/// <summary>The quest ids the server listed, the stages to open in the next pass, the helper picked for
	/// the sortie, and the PvP shield that a preset defense sets for a debug battle.</summary>
	List<int> serverQuestList;
	List<int> openStageNos = new List<int>();
	HelperTroopsData mSelectedHelper;
	/// <summary>The troop numbers of the first party (GameDataHolder.2.cs fills it on first read).</summary>
	int[] ࠓ;
	/// <summary>The player data prefab's path and the game data prefab's, as GameDataHolder.2.cs names them.</summary>
	const string ࢁ = PlayerPrefabPath;
	const string ࡉ = GamePrefabPath;
	static GameDataHolder ࢰ { get { return Instance; } }
	int partyID_battleNow { get { return PartyNo; } }

	/// <summary>The battle result's rank-up state (GameDataHolder.7.cs) and the PvP battle count.</summary>
	bool isRankUp;
	bool dontSaveRankUpFlag;
	bool dummyPlayerRankAdditionalFlag;
	int dummyPlayerRankAdditionalValue;
	public int pvpBattleNo;
	ShieldParameter debugShieldParameter { get { return _ShieldInfo; } set { _ShieldInfo = value; } }

	/// <summary>The PvP debug settings of GameDataHolder.6.cs: the preset teams and the round-robin over them
	/// (GameDataHolder.cs's DebugPvPEnemyTeam*), the VIP protection, the shield, the enemy's rank and level and the wall.</summary>
	int debugVersusBattleDefenseTeamIndex { get { return DebugPvPEnemyTeam; } set { DebugPvPEnemyTeam = value; } }
	int debugVersusBattleDefenseTeamLen { get { return DebugPvPEnemyTeamCount; } }
	VersusDefenseTeamData[] debugVersusBattlePvPEnemyTeamData { get { return DebugPvPEnemyTeams; } set { DebugPvPEnemyTeams = value; } }
	int debugVersusBattlePvPEnemyTeamCount { get { return DebugPvPEnemyTeamsCount; } }
	bool debugVersusVIPProtect;
	int debugVersusBattleShieldTimeVitalityUpValue;
	int debugVersusBattleShieldTimeCutValue;
	int debugVersusEnemyRank = 1;
	int debugVersusEnemyLevel = 1;
	int debugVersusCastleWallIndex;
	ref ShareBattleResult ࢠ { get { return ref _ShareBattleResult; } }

	/// <summary>The drop lists of GameDataHolder.7.cs: the battle's drops, the server's, the dummy ones,
	/// and the troop uIds left out of the result.</summary>
	List<DropItemData> ࠀ;
	List<DropItemData> ckt;
	List<DropItemData> cku;
	List<int> ckv;

	/// <summary>The names the other files read the player's state by.</summary>
	public int playerRank { get { return CastleRank; } set { CastleRank = value; } }
	public int userRank { get { return CastleRank; } }
	public int playerRankMax { get { return MaxCastleRank; } }
	public int playerGold { get { return Gold; } set { Gold = value; } }
	public int playerGoldLimit { get { return MaxGold; } }
	public int goldMax { get { return MaxGold; } }
	public int playerStamina { get { return Stamina; } set { Stamina = value; } }
	public int playerStaminaMax { get { return MaxStamina; } }
	public QUEST_TYPE questType { get { return QuestType; } set { QuestType = value; } }
	ShareItemDB StoreData { get { return CommonData_Item; } }
	SharePlayerDB ShareData { get { return CommonData_Player; } }
	public int receiveMaxPlayerRank { get { return MaxCastleRank; } }
	public int maximumSaveGold { get { return MaxGold; } }
	public QuestBonusData questGetBonusData { get { return QuestBonusDataCache; } }
	public int nPartyIdx { get { return PartyNo; } set { PartyNo = value; } }
	public int partyIndex { get { return PartyNo; } }
	public int questNo { get { return _QuestNo; } set { _QuestNo = value; } }

	/// <summary>On while the town resets the player's data (CityMain).</summary>
	public bool IsResetting;
	/// <summary>The stage and party of the battle, the player's name, and the battle's retry flag, as the battle and
	/// the town name them.</summary>
	public int stageNo { get { return StageNo; } }
	public int questStageNo { get { return StageNo; } }
	public int currentStageNo { get { return StageNo; } }
	public int questPartyNo { get { return PartyNo; } }
	public string userName { get { return ࡘ; } }
	public bool isRetry { get { return _IsQuestRetry; } set { _IsQuestRetry = value; } }
	public bool isBattleRetry { get { return _IsQuestRetry; } set { _IsQuestRetry = value; } }
	/// <summary>Flags the battle and the town set and read: a continued battle, a story win, a wiped-out party, a stage
	/// cleared before, the all-clear notice shown, the first level-up, recovery paused, and the battle's stage index.</summary>
	public bool isBattleContinue;
	public bool isWinFromStoryQuest;
	public bool isQuestWipeout;
	public bool isAlreadyCleared;
	public bool isAllStageClearShown;
	public bool isFirstLevelUpFlag;
	public bool isStopVsMedalRecover;
	public bool isStopStaminaRecover;
	public int battleStageIndex;
	public int _playerRank { get { return CastleRank; } }
	public long playerFameExp { get { return Exp; } set { Exp = value; } }
	public GameData gameDataTable { get { return GameData; } }
	static ShareTroopsDB TROOPS_SERVER_DB { get { return ShareTroopsDB.Instance; } }
	/// <summary>The town's develop mode (GameDataHolder.cs keeps it for the town's data loads).</summary>
	public CityMain.DEVELOP_TOWN_MODE developMode { get { return __DebugTownMode; } set { __DebugTownMode = value; } }
	public CityMain.DEVELOP_TOWN_MODE mDevelopMode { get { return __DebugTownMode; } set { __DebugTownMode = value; } }

	/// <summary>State the battle and the town keep here: the network set-up flag, the tactics switches, the
	/// castle level before a level-up and whether the town still has to show it, the gold the tutorial spent,
	/// the rank before the last result and the fame left to the next rank.</summary>
	public bool initNetwork;
	public bool enableTacticsPowerUp;
	public bool enableTacticsSPCharge;
	public int prevCastleLevel;
	public bool cityLvupFlag;
	public int tutorialCost;
	public int playerRankPrevBefore;
	public int playerFameNext;

	/// <summary>The PvP shield: how much vitality it adds and how much time it cuts.</summary>
	[Serializable]
	public class ShieldParameter
	{
		public int VitalityUp;
		public int CutTime;
	}

	/// <summary>Values the player data has changed to since the data was set up.</summary>
	public class ChangedValuesStatus
	{
	}

	/// <summary>The player values GameDataHolder keeps itself (experience). A struct: nothing makes one.</summary>
	struct DummyPlayerDB
	{
		public long Exp;
	}

	/// <summary>Development-mode overrides; 0 or less means none. A struct: nothing makes one.</summary>
	struct DevelopValuesStatus
	{
		public int BarracksMaxSpace;
		public int DefenseMaxSpace;
		/// <summary>GameDataHolder.3.cs's ChangeRank: on, the rank takes the develop values below; a castle rank
		/// value to use, and the two spaces as it names them.</summary>
		public bool ovi;
		public int ࡵ;
		public int cok { get { return BarracksMaxSpace; } }
		public int ࢍ { get { return DefenseMaxSpace; } }
	}

	/// <summary>The player's own troops and parties, kept while rental troops stand in for them.</summary>
	class BackupTroopsPropeties
	{
		public Share.TroopsData[] m_Propeties;
		public Share.TroopsPartyInformation[] m_Parties;

		public BackupTroopsPropeties(Share.TroopsData[] propeties, Share.TroopsPartyInformation[] parties)
		{
			m_Propeties = propeties;
			m_Parties = parties;
		}
	}
	/// <summary>The rest of GameDataHolder.7.cs's HelperSelectData, as GameDataHolder.4.cs's SetupQuestHelperList
	/// uses it: one entry per helper the server sent, ranked by requestType (1 first), then picked.</summary>
	public partial class HelperSelectData
	{
		public int requestType;
		public HelperTroopsData helperData { get { return helperTroopsData; } }

		/// <summary>One entry per helper, in the server's order; isFriends (or null: none) marks the friends.</summary>
		public static HelperSelectData[] CreateArray(HelperTroopsData[] src, bool[] isFriends)
		{
			if (src == null)
				return null;
			HelperSelectData[] result = new HelperSelectData[src.Length];
			for (int i = 0; i < src.Length; i++)
			{
				result[i] = new HelperSelectData(src[i], isFriends != null && i < isFriends.Length && isFriends[i]);
				result[i].index = i;
			}
			return result;
		}

		/// <summary>Adds up to limit helpers to helperList: the preselected indices first, then the rest by
		/// requestType (lower first, the server's order within one type) when byRequestType is set.</summary>
		public static void SelectHelper(ref List<HelperTroopsData> helperList, ref HelperSelectData[] helpers, int limit, List<int> preSelectNo, bool byRequestType)
		{
			if (helperList == null)
				helperList = new List<HelperTroopsData>();
			List<HelperSelectData> order = new List<HelperSelectData>();
			foreach (int no in preSelectNo)
				if (no >= 0 && no < helpers.Length)
					order.Add(helpers[no]);
			IEnumerable<HelperSelectData> rest = helpers.Where(h => !order.Contains(h));
			if (byRequestType)
				rest = rest.OrderBy(h => h.requestType);
			order.AddRange(rest);
			foreach (HelperSelectData h in order.Take(limit))
				helperList.Add(h.helperTroopsData);
		}
	}
}
