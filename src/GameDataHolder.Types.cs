using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Share;

/// <summary>
/// The small holders that GameDataHolder keeps in its fields, and the state the GameDataHolder
/// files, the battle and the town keep here.
/// </summary>
public partial class GameDataHolder
{
	/// <summary>TelretiaStayProc asks this before it sets the recovery reminders: VS medals are full, at 3 as
	/// GetMaxMedalNumRemainingTime counts them.</summary>
	public bool isMaxMedalNum { get { return VsMedal >= 3; } }

	/// <summary>The once-only flags of GameDataHolder.Setup.cs: the share data set up from the master data, the
	/// standalone set-up and the tutorial data's debug step (CheckTutorialDebugSetting).</summary>
	bool isShareDataUpdated;
	bool isStandaloneSetUp;
	bool isTutorialDebugSettingChecked;
	/// <summary>The player's name (the battle and the town show it), free jewels, VS medals and last-login time
	/// as GameDataHolder.Setup.cs sets them up before it builds the SharePlayerData.</summary>
	public string userName;
	int storedFreeJewel;
	int storedVsMedal;
	DateTime lastLoginTime;
	/// <summary>The stage selection of GameDataHolder.DefenseAndStages.cs (InitSelectStage/SetSelectStage): the quest and select
	/// indices on the world map and whether the quest was all cleared as its stage was chosen (its clear bonus shown).</summary>
	int quest;
	int select;
	bool isAllClearQuest;
	/// <summary>The selected quest as the battle requests name it (TelretiaOnlineProc.QuestBattle.cs).</summary>
	public int QuestIndex { get { return quest; } }

	/// <summary>The quest ids the server listed, the stages to open in the next pass and the PvP shield
	/// that a preset defense sets for a debug battle.</summary>
	List<int> serverQuestList;
	List<int> openStageNos = new List<int>();
	/// <summary>The troop numbers of the first party (GameDataHolder.Setup.cs fills it on first read).</summary>
	int[] defaultPartyTroopsNos;

	/// <summary>The battle result's rank-up state (GameDataHolder.BattleResult.cs) and the PvP battle count.</summary>
	bool isRankUp;
	bool dontSaveRankUpFlag;
	bool dummyPlayerRankAdditionalFlag;
	int dummyPlayerRankAdditionalValue;
	public int pvpBattleNo;

	/// <summary>The PvP debug settings of GameDataHolder.DefenseAndStages.cs: the preset teams and the round-robin over them
	/// (GameDataHolder.cs's DebugPvPEnemyTeam*), the VIP protection, the shield, the enemy's rank and level and the wall.</summary>
	bool debugVersusVIPProtect;
	int debugVersusBattleShieldTimeVitalityUpValue;
	int debugVersusBattleShieldTimeCutValue;
	int debugVersusEnemyRank = 1;
	int debugVersusEnemyLevel = 1;
	int debugVersusCastleWallIndex;

	/// <summary>The drop lists of GameDataHolder.BattleResult.cs: the battle's drops, the server's, the dummy ones,
	/// and the troop uIds left out of the result.</summary>
	List<DropItemData> dropItemList;
	List<DropItemData> serverDropList;
	List<DropItemData> dummyDropItemDataList;
	List<int> excludeTroopsUniqueIDList;

	/// <summary>On while the town resets the player's data (CityMain).</summary>
	public bool IsResetting;
	/// <summary>Flags the battle and the town set and read: a continued battle, a story win, a wiped-out party, the
	/// all-clear notice shown, the first level-up, recovery paused, and the battle's stage index.</summary>
	public bool isBattleContinue;
	public bool isWinFromStoryQuest;
	public bool isQuestWipeout;
	public bool isAllStageClearShown { get { return isAllClearQuest; } }
	public bool isFirstLevelUpFlag;
	public bool isStopVsMedalRecover;
	public bool isStopStaminaRecover;
	public int battleStageIndex;
	/// <summary>The town's develop mode set as it is, without restarting the next-mode cycle that
	/// DevelopTownNameCache's setter restarts (CityMain).</summary>
	public CityMain.DEVELOP_TOWN_MODE mDevelopMode { get { return __DebugTownMode; } set { __DebugTownMode = value; } }
	public CityMain.DEVELOP_TOWN_MODE developMode { get { return __DebugTownMode; } set { __DebugTownMode = value; } }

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

	/// <summary>Quest helpers, the saved item stores and the defense passive skills are always on.</summary>
	bool IsEnabledHelper { get { return true; } }
	bool isItemStoreEnabled { get { return true; } }
	bool isEnablePassiveSkill { get { return true; } }
	/// <summary>The stamina the server sent, kept until the SharePlayerData is built from it (GameDataHolder.Setup.cs).</summary>
	int storedStamina;
	/// <summary>The population a party gets for defeats on top of its troops' (GameDataHolder.DefenseAndStages.cs); nothing adds any.</summary>
	int DefeatBonusPopulation;
	/// <summary>The player's troops, which a debug PvP enemy team takes its wall troops from in turn (GameDataHolder.DefenseAndStages.cs).</summary>
	List<TroopsData> troopsData { get { return new List<TroopsData>(CommonData_Troops.GetDataSet()); } }

	/// <summary>Makes the dummy helpers of one kind (friends, others, NPCs) for GEN_DUMMY_HELPER_DATA: each of a troop
	/// kind drawn from TroopsNos, at a level from MinLv to the kind's max, half of them with a weapon from WeaponNos,
	/// lent by a player whose rank is within 10 of the player's.</summary>
	class Create_Helper_Data
	{
		public HELPER_TYPE Type;
		public GameDataHolder gDataHolder;
		public int[] TroopsNos;
		public int[] WeaponNos;
		public bool isHelperFriend;
		public int MinLv;

		public HelperTroopsData Create_Helper_Info_Data(int index)
		{
			int troopsNo = (TroopsNos != null && TroopsNos.Length > 0) ? ShareUtils.GetAny(TroopsNos) : 0;
			TroopsInformation info = ShareTroopsDB.Instance.GetTroopsInfoByNo(troopsNo);
			int maxLv = (info != null) ? Mathf.Max(MinLv, info.PLVMaster.MaxLevel) : MinLv;
			int level = UnityEngine.Random.Range(MinLv, maxLv + 1);
			int weaponNo = (WeaponNos != null && WeaponNos.Length > 0 && ShareUtils.GetRandomBool(1, 1)) ? ShareUtils.GetAny(WeaponNos) : 0;
			int playerRank = gDataHolder.CastleRank;
			int rank = UnityEngine.Random.Range(Mathf.Max(1, playerRank - 10), playerRank + 11);
			string name = ((Type == HELPER_TYPE.NPC) ? "NPC" : "プレーヤー") + (index + 1);
			DateTime logout = ShareTime.Now.AddMinutes(-UnityEngine.Random.Range(1, 60 * 24 * 3));
			return new HelperTroopsData(index, 0, troopsNo, level, 0, 1, weaponNo, isHelperFriend, name, rank, 0, logout);
		}
	}

	/// <summary>What the battle and the town read and set here: the effect assets the battle's troops use, the helpers'
	/// troops of the battle (the helper picked), the friend points this battle got, the friend code last registered,
	/// the wall whose defense is previewed (the town reads it back as the helper number), the player's icon, the PvP
	/// helper (the one picked, not made when none is), the auto-restart and forced-win flags, the window queue and the
	/// status labels to refresh.</summary>
	List<string> usedEffectAssets = new List<string>();
	public void ClearEffectAsset() { usedEffectAssets.Clear(); }
	public void AddEffectAsset(string assetName) { usedEffectAssets.Add(assetName); }
	public List<TroopsData> GetHelperTroopsList()
	{
		List<TroopsData> result = new List<TroopsData>();
		HelperTroopsData helper = GetSelectedHelper();
		if (helper != null && helper.HelperTroops != null)
			result.Add(helper.HelperTroops);
		return result;
	}
	public int GetFriendshipPoint;
	public int lastRegistFriendCode;
	public int DefenseHelperNum;
	/// <summary>The player's icon in the battle (nothing sets one: 0, the default).</summary>
	public int iconID;
	public HelperTroopsData arenaMemberHelper { get { return _ChangedHelperTroopsData; } }
	public bool IsAutoRestart;
	public bool IsForcibleToWin;
	public Queue<Action> mQueue = new Queue<Action>();
	public System.Collections.BitArray statusUpdateFlags = new System.Collections.BitArray(8);
	/// <summary>The lowest level of the town's buildings (barracks, defense, plant).</summary>
	public int BuildingLevelLow { get { return Mathf.Min(BarrackLevel, Mathf.Min(DefenseLevel, PlantLevel)); } }
	/// <summary>The battle's item buffs (SwipeBattle.WavesAndParty): the ramparts' vitality up in percent, the seconds taken off
	/// the time limit, the shield, all-up and SP-charge buffs; nothing in the files sets them.</summary>
	public int buffResistor;
	public int buffRecover;
	public bool isBuffShield;
	public bool isBuffAllUp;
	public bool isBuffSPAll;
	/// <summary>The server's error texts by error number (TelretiaOnlineProc's error dialog).</summary>
	static Share.PlayerStoreDB playerStoreDB = new Share.PlayerStoreDB();
	public static Share.PlayerStoreDB GetPlayerStoreDB() { return playerStoreDB; }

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
		/// <summary>GameDataHolder.Troops.cs's ChangeRank: on, the rank takes the develop values; a castle rank
		/// value to use.</summary>
		public bool isDevelopRank;
		public int castleRank;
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
	/// <summary>The rest of GameDataHolder.BattleResult.cs's HelperSelectData, as GameDataHolder.HelpersAndItems.cs's SetupQuestHelperList
	/// uses it: one entry per helper the server sent, ranked by requestType (1 first), then picked.</summary>
	public partial class HelperSelectData
	{
		public int requestType;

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
