// Stand-in for the game server: its in-memory state (devices, native sessions, players) and master data in its
// plainest form (a few entries).
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>A refusal of a call: the errno the client's error table names (e.g. 110701).</summary>
	public sealed class ApiError : Exception
	{
		public readonly int Errno;

		public ApiError(int errno, string detail) : base(detail)
		{
			Errno = errno;
		}
	}

	/// <summary>One player of the server.</summary>
	public sealed class PlayerData
	{
		public int PublicUserId;
		public string Uuid;
		public string AccessToken = string.Empty;
		public string NativeToken = string.Empty;
		public string PushToken = string.Empty;
		public string UserName = string.Empty;
		public int HomeTownAreaNo;
		public int LivingAreaNo;
		public int IsNgRecUserName;
		public int GachaTroopsNo;
		public int IsMakeUserInit;
		public int IsBridgeReg;
		public int TutorialStepNo;
		public int LobirecStatus;
		public int Rank = 1;
		public long Population = 100;
		public int VsMedal = 5;
		/// <summary>When the next VS medal comes back (unix seconds); 0 until the player is first looked at.</summary>
		public long VsMedalRecoverDate;
		public int Gold = 1000;
		public int FameExp;
		public int FriendPt;
		public int BarracksLvl = 1;
		public int PlantLvl = 1;
		public int DefenseLvl = 1;
		/// <summary>When the level-up under way ends (unix seconds), by facility ("barracks", "plant", "defense"); absent when none is.</summary>
		public readonly Dictionary<string, long> LvlUpCompTime = new Dictionary<string, long>();
		public int Stamina = 10;
		/// <summary>When the next stamina point comes back (unix seconds); 0 until the player is first looked at.</summary>
		public long StaminaRecoverDate;
		public int Jewel;
		/// <summary>Of Jewel, those bought with money.</summary>
		public int PaidJewel;
		public long LastPlayDate;
		public int FriendStatus;
		public readonly HashSet<int> Friends = new HashSet<int>();
		/// <summary>Players this one asked to be friends, not yet answered.</summary>
		public readonly HashSet<int> Applying = new HashSet<int>();
		/// <summary>Players who asked this one, by id: true while the request is new to it.</summary>
		public readonly Dictionary<int, bool> Requests = new Dictionary<int, bool>();
		public readonly List<MessageData> Messages = new List<MessageData>();
		public readonly List<TroopsData> Troops = new List<TroopsData>();
		/// <summary>Cleared quest stages, as questNo * 1000 + stageNo.</summary>
		public readonly HashSet<int> ClearedStages = new HashSet<int>();
		/// <summary>The quest battle under way (null when none).</summary>
		public QuestBattle Battle;
		/// <summary>The offense parties by partyId: leader, then the four subs (0, or -1 as the client sends it: empty).</summary>
		public readonly SortedDictionary<int, long[]> Parties = new SortedDictionary<int, long[]>();
		public int MainPartyNo = 1;
		/// <summary>The explorations under way or finished and not yet ended, by exploreIdx.</summary>
		public readonly Dictionary<long, ExploreData> Explores = new Dictionary<long, ExploreData>();
		/// <summary>Cleared explorations by spot (exploreId * 1000 + exploreSpotId).</summary>
		public readonly Dictionary<int, int> ExploreClearCnt = new Dictionary<int, int>();
		public int ExploreTutorialStatus;
		public readonly SortedDictionary<int, long[]> ExploreParties = new SortedDictionary<int, long[]>();
		/// <summary>The plant's production by productType (1 weapon material, 2 guardian).</summary>
		public readonly Dictionary<int, ProductData> Products = new Dictionary<int, ProductData>();
		/// <summary>The crystals held (a quest's drop, an attachment), each of them until the plant produces from it.</summary>
		public readonly List<ProductData> Crystals = new List<ProductData>();
		/// <summary>The items held, by number: weapons, weapon materials, evolution materials.</summary>
		public readonly Dictionary<int, int> Weapons = new Dictionary<int, int>();
		public readonly Dictionary<int, int> WeaponMaterials = new Dictionary<int, int>();
		public readonly Dictionary<int, int> EvolutionMaterials = new Dictionary<int, int>();
		public readonly List<GuardianData> Guardians = new List<GuardianData>();
		/// <summary>The castle's three defense walls as setDefenseParty set them (empty at the start).</summary>
		public readonly List<DefenseWall> DefenseWalls = new List<DefenseWall> { new DefenseWall(), new DefenseWall(), new DefenseWall() };
		public int Ticket;
		/// <summary>Store sizes (widened by buyBox) and the jewels paid for so far (none: the store stays unpaid).</summary>
		public int TroopsMax = 100;
		public int GuardianMax = 50;
		public int ItemMax = 100;
		public int PurchasedAmount;
		/// <summary>The paid buys begun (chargeBegin's tranIds) and the birth year and month given for their rating.</summary>
		public readonly HashSet<int> ChargeTrans = new HashSet<int>();
		public int BirthYear;
		public int BirthMonth;
		/// <summary>PvP: the status the PvP screen set, whether its tutorial is done, the strategies bought and not used yet.</summary>
		public int PvpStatus;
		public int PvpTutorialDone;
		public readonly HashSet<int> Strategies = new HashSet<int>();
		public readonly List<BonusNpc> BonusNpcs = new List<BonusNpc>();
		/// <summary>PvP: the VS battle under way (null when none), the ranking points and the wins and losses.</summary>
		public PvpBattle Pvp;
		/// <summary>Raid: the boss battle under way (null when none), the damage dealt (in all, in the best battle) and the rewards not yet taken.</summary>
		public RaidBattle Raid;
		public long RaidDamage;
		public long RaidBestDamage;
		public int RaidAttackCount;
		public int PvpPoint;
		public int PvpWin;
		public int PvpLose;
		public readonly List<int> RaidRewards = new List<int>();

		/// <summary>The "user" object of the account answers (read by SELDANOR.User).</summary>
		public Dictionary<string, object> UserJson()
		{
			return new Dictionary<string, object>
			{
				{ "publicUserId", PublicUserId },
				{ "userName", UserName },
				{ "homeTownAreaNo", HomeTownAreaNo },
				{ "livingAreaNo", LivingAreaNo },
				{ "isNgRecUserName", IsNgRecUserName },
				{ "gachaTroopsNo", GachaTroopsNo },
				{ "isMakeUserInit", IsMakeUserInit },
				{ "isBridgeReg", IsBridgeReg },
				{ "tutorialStepNo", TutorialStepNo }
			};
		}
	}

	/// <summary>A message of a player's inbox, with its one attachment (none when AppendDataType is 0).</summary>
	public sealed class MessageData
	{
		public long MessageNo;
		public string Title;
		public string TextBody;
		public int IsNew = 1;
		public int IsRead;
		public long ReceiveDate;
		public int MessageType;
		public int AppendDataType;
		public int AppendDataValue1;
		public int AppendDataValue2;
		public int AppendDataCnt;
		public bool Received;
	}

	/// <summary>A troops unit a player holds.</summary>
	public sealed class TroopsData
	{
		public long UTroopsIdx;
		public int TroopsNo;
		public int Rarity;
		public int Lvl = 1;
		public int Exp;
		public int WeaponNo;
		public int IsProtect;
		public long Date;
		/// <summary>Drawn by the tutorial gacha (replaced when that gacha is turned again).</summary>
		public bool Tutorial;
	}

	/// <summary>A guardian a player holds (No: the guardian kind, bossNo of the plant's production).</summary>
	public sealed class GuardianData
	{
		public long UGuardianIdx;
		public int No;
		public int Attack;
		public int Hp;
		public double Speed = 1.0;
		public int SkillNo;
		public int IsProtect;
		public long Date;
	}

	/// <summary>A defense wall: Type 0 empty, 1 a guardian (Idx[0]), 2 troops (Idx, 0 for an empty slot).</summary>
	public sealed class DefenseWall
	{
		public int Type;
		public long[] Idx = new long[5];
	}

	/// <summary>Master data: what a troop kind evolves into, at the highest level, for gold and evolution materials.</summary>
	public sealed class EvolutionMaster
	{
		public int TroopsNo;
		public int EvolvedNo;
		public int Gold;
		public int MaterialNo;
		public int MaterialCnt;
	}

	/// <summary>Master data: a weapon's recipe (its gold and weapon materials, the barracks level it needs); as the client's
	/// recipes (GameDataHolder.ConvertRecipeParameterInfos) it goes by the weapon's number.</summary>
	public sealed class RecipeMaster
	{
		public int WeaponNo;
		public int Gold;
		public int BarracksLvl = 1;
		public Dictionary<int, int> Materials = new Dictionary<int, int>();
	}

	/// <summary>A quest battle under way.</summary>
	public sealed class QuestBattle
	{
		public int QuestNo;
		public int StageNo;
		public int HelperPublicUserId;
		/// <summary>The helper's troop index the battle's end sent (helperTroopsIdx).</summary>
		public long HelperTroopsIdx;
		public int Continued;
		/// <summary>The troops sent: the main party as the battle started.</summary>
		public List<TroopsData> Party = new List<TroopsData>();
	}

	/// <summary>An exploration a player sent a party on.</summary>
	public sealed class ExploreData
	{
		public long ExploreIdx;
		public int ExploreId;
		public int ExploreSpotId;
		public int PartyNo;
		/// <summary>Unix seconds.</summary>
		public long FinishTime;
		/// <summary>The players who supported it (setExploreSupport); each adds ExploreSupportJewel at its end.</summary>
		public readonly HashSet<int> Supporters = new HashSet<int>();
	}

	/// <summary>A crystal (its number and level), and the production of the plant from it.</summary>
	public sealed class ProductData
	{
		public long UCrystalIdx;
		public int CrystalNo;
		public int CrystalLvl;
		/// <summary>Unix seconds.</summary>
		public long CompTime;
	}

	/// <summary>Master data: a quest (QuestType 0 normal, 1 special, 2 technical) and its stages.</summary>
	public sealed class QuestMaster
	{
		public int QuestType;
		public int QuestNo;
		public int StageCnt;
		/// <summary>The quest that must be cleared first (0: none).</summary>
		public int AfterQuestNo;
		/// <summary>The quest's clear bonus: the troop kind its clearing win puts in the inbox (the client's quest
		/// clear bonus CLEAR_BONUS_TYPE.GENERAL of this number; 0: none).</summary>
		public int ClearTroopsNo;
		/// <summary>The stages' crystal drops by stageNo: {crystalNo, crystalLvl}, dropped by a soldier of the stage's first
		/// wave (the client's DROP_TYPE.CRYSTAL) and held by the player on the win.</summary>
		public readonly Dictionary<int, int[]> DropCrystals = new Dictionary<int, int[]>();
	}

	/// <summary>Master data: a gacha (GACHA_TYPE, GACHA_CONSUME_PT_TYPE) and the troops it gives.</summary>
	public sealed class GachaMaster
	{
		public int GachaNo;
		public int GachaType;
		public int ConsumePtType;
		public int Turn1Cost;
		public int Turn11Cost;
		public int[][] Troops;
	}

	/// <summary>Master data: a shop product (its value: stamina, VS medals or store slots; FrameType for store frames; a
	/// jewel pack's price in yen, at which the store lists it).</summary>
	public sealed class ShopProduct
	{
		public long ProductId;
		public string Name;
		public int Jewel;
		public int Value;
		public int FrameType;
		public int Price;
	}

	/// <summary>A bonus NPC in a player's town: BonusType 0 gives Value gold once, until EndTime (unix seconds).</summary>
	public sealed class BonusNpc
	{
		public int BonusType;
		public int Value;
		public int Level = 1;
		public long EndTime;
		public bool Taken;
	}

	/// <summary>A VS battle: the attacker, the defender, and its result once ended (1-6, as PvPHistListItem reads it).</summary>
	public sealed class PvpBattle
	{
		public long PvpId;
		public int AttackerId;
		public int DefenderId;
		public long StartTime;
		public int AttackResult;
		public int MedalGot;
		/// <summary>The attacker's troops sent (his main party as the battle started) and the ranking points the battle moved.</summary>
		public List<TroopsData> Party = new List<TroopsData>();
		public int PointChange;
	}

	/// <summary>A raid boss battle under way.</summary>
	public sealed class RaidBattle
	{
		public int BossEventId;
		public long UBossId;
		public int PartyNo;
	}

	/// <summary>Master data: the raid boss (times in unix seconds; Attack/Defence as Share.RaidInfoData shows them).</summary>
	public sealed class RaidMaster
	{
		public int BossEventId = 1;
		public long UBossId = 1;
		public string Name = "Raid boss";
		public string Icon = "raid_boss_1";
		public long MaxHp = 10000;
		public long Attack = 100;
		public long Defence = 100;
		public long OpenDate;
		public long CloseDate;
		public long ExpiredDate;
		public int RewardGold = 1000;
	}

	/// <summary>A native session: the device UUID and the native token it was opened with.</summary>
	public sealed class NativeSession
	{
		public string Uuid;
		public string NativeToken;
	}

	public sealed class World
	{
		/// <summary>The application version the server asks for; an older client is told to update (result 2).</summary>
		public string AppVersion = "1.4.0";

		/// <summary>The resource version the server holds; a client with an older one is told to download (result 3).</summary>
		public int ResVersion = 1;

		/// <summary>While set, every API call answers result 1 with this text.</summary>
		public string Maintenance;

		public readonly HashSet<string> Uuids = new HashSet<string>();
		public readonly Dictionary<string, string> NativeTokens = new Dictionary<string, string>();
		public readonly Dictionary<string, NativeSession> Sessions = new Dictionary<string, NativeSession>();
		public readonly Dictionary<string, PlayerData> PlayersByUuid = new Dictionary<string, PlayerData>();
		public readonly Dictionary<string, PlayerData> PlayersByToken = new Dictionary<string, PlayerData>();
		public readonly Dictionary<int, PlayerData> PlayersById = new Dictionary<int, PlayerData>();

		/// <summary>Master data: how many friends a player may have, FriendLimitBase and FriendLimitPerRank a castle rank
		/// (the rank's friendMax in the client's master data).</summary>
		public int FriendLimitBase = 10;
		public int FriendLimitPerRank = 5;

		/// <summary>The appVerStatus and resVerStatus last answered to a device (by its psession), which its next
		/// TYPE1 hash carries.</summary>
		public readonly Dictionary<string, string[]> LastStatus = new Dictionary<string, string[]>();

		public int NextPublicUserId = 100001;
		public long NextMessageNo = 1;
		public long NextUTroopsIdx = 1;

		/// <summary>Draws of the gachas: seeded, so a run draws the same troops each time.</summary>
		public readonly Random Random = new Random(20141);

		/// <summary>Master data of the facility level-ups: highest level; level L to L+1 needs rank L, costs
		/// L * LvlUpGold gold and takes L * LvlUpSeconds; a skip costs one jewel a started minute left.</summary>
		public int FacilityMaxLvl = 10;
		public int LvlUpGold = 500;
		public int LvlUpSeconds = 60;

		/// <summary>Master data of the quests: stamina a stage takes, waves, population, rewards of a won battle
		/// (gold, fame, friend points, troops exp), jewels a continue costs.</summary>
		public readonly List<QuestMaster> Quests = new List<QuestMaster>
		{
			new QuestMaster { QuestType = 0, QuestNo = 1, StageCnt = 3, ClearTroopsNo = 2001 },
			new QuestMaster { QuestType = 0, QuestNo = 2, StageCnt = 3, AfterQuestNo = 1, ClearTroopsNo = 2001, DropCrystals = { { 1, new[] { 1, 1 } } } },
			new QuestMaster { QuestType = 0, QuestNo = 3, StageCnt = 1, AfterQuestNo = 2, ClearTroopsNo = 2001 },
			new QuestMaster { QuestType = 1, QuestNo = 101, StageCnt = 1, AfterQuestNo = 1 }
		};
		public int StageStamina = 2;
		/// <summary>A stamina point comes back every StaminaRecoverSeconds, up to StaminaMax (as the client's player data counts it).</summary>
		public int StaminaRecoverSeconds = 180;
		public int StageWaves = 3;
		public long StagePopulation = 100;
		public int WinGold = 200;
		public int WinFame = 10;
		public int WinFriendPt = 5;
		public int WinTroopsExp = 50;
		public int TroopsExpPerLvl = 100;
		public int ContinueJewel = 5;
		/// <summary>Master data of the castle ranks (the client's castle rank table): rank r needs RankFame * r fame more than
		/// rank r - 1, up to MaxRank.</summary>
		public int RankFame = 100;
		public int MaxRank = 10;

		/// <summary>Master data of the explorations: exploreId 1 has spots 1..ExploreSpots, spot n of difficulty n takes
		/// n * ExploreSeconds; success rate up costs ExploreRateUpFriendPt; a skip one jewel a started minute left.</summary>
		public int ExploreSpots = 3;
		public int ExploreSeconds = 600;
		public int ExploreRateUpFriendPt = 10;
		public int ExploreGold = 300;
		public long NextExploreIdx = 1;

		/// <summary>Master data of the plant's production: crystals 1..CrystalCount, a crystal n of level L needs
		/// plant level L and takes L * ProductSeconds; it gives the guardian n at level L or weapon material n (L of it).</summary>
		public int CrystalCount = 3;
		public int ProductSeconds = 120;
		public long NextUCrystalIdx = 1;

		/// <summary>Master data: how many offense parties a player may set (partyId 1..this).</summary>
		public int PartyLimit = 5;

		/// <summary>Master data of the troops: the highest level; a synth material gives SynthExp exp times its rarity
		/// plus one and costs SynthGoldPerLvl gold a level of the target (as ShareCombine's COMBINE_GOLD_PER_LEVEL);
		/// the defense walls hold together a troop kind's cost (the client's master data: 3 plus its number mod 4) for each of
		/// their troops, up to DefenseCostBase plus DefenseCostPerRank a castle rank (the rank's costUnitHoldDef).</summary>
		public int TroopsMaxLvl = 20;
		public int SynthExp = 100;
		public int SynthGoldPerLvl = 100;
		public int DefenseCostBase = 20;
		public int DefenseCostPerRank = 5;

		public int TroopsCost(int troopsNo)
		{
			return 3 + troopsNo % 4;
		}
		public readonly List<EvolutionMaster> Evolutions = new List<EvolutionMaster>
		{
			new EvolutionMaster { TroopsNo = 2009, EvolvedNo = 2010, Gold = 1000, MaterialNo = 201, MaterialCnt = 2 }
		};

		/// <summary>Master data of the weapons: the recipes (weapons 101.., from the plant's weapon materials 1..).</summary>
		public readonly List<RecipeMaster> Recipes = new List<RecipeMaster>
		{
			new RecipeMaster { WeaponNo = 101, Gold = 300, Materials = { { 1, 2 } } },
			new RecipeMaster { WeaponNo = 102, Gold = 600, BarracksLvl = 2, Materials = { { 1, 2 }, { 2, 1 } } }
		};

		/// <summary>Master data of the sale (gold a piece): troops TroopsSellGold times rarity plus one, a guardian,
		/// a weapon, a material, a crystal. Item numbers are unique over weapons, weapon and evolution materials, as the sale
		/// names an item by its number alone.</summary>
		public int TroopsSellGold = 100;
		public int GuardianSellGold = 500;
		public int WeaponSellGold = 200;
		public int MaterialSellGold = 20;
		public int CrystalSellGold = 100;

		public long NextUGuardianIdx = 1;

		/// <summary>Master data: the PvP ranking (its id, the page size) and the jewels an exploration's support gives.</summary>
		public int PvpRankingId = 1;
		public int PvpRankingPage = 20;
		public int ExploreSupportJewel = 1;

		/// <summary>Master data: how many troops a player may hold.</summary>
		public int TroopsLimit = 100;

		/// <summary>Master data: the first troops a new user is handed (the client's first party's subs).</summary>
		public int[] FirstTroopsNos = { 2001, 2002, 2003, 2004 };

		/// <summary>Master data: the crystal whose guardian a new user is handed first (the client's tutorial guardian).</summary>
		public int FirstGuardianNo = 1;

		/// <summary>Master data: the gachas (troops as {troopsNo, rarity}, the rarity the client's master data gives the kind); 1003
		/// is the rare gacha the tutorial turns.</summary>
		public readonly List<GachaMaster> Gachas = new List<GachaMaster>
		{
			new GachaMaster { GachaNo = 1001, GachaType = 0, ConsumePtType = 0, Turn1Cost = 200, Turn11Cost = 2000, Troops = new[] { new[] { 2001, 0 }, new[] { 2002, 0 }, new[] { 2003, 0 }, new[] { 2004, 0 } } },
			new GachaMaster { GachaNo = 1003, GachaType = 1, ConsumePtType = 1, Turn1Cost = 50, Turn11Cost = 500, Troops = new[] { new[] { 2007, 0 }, new[] { 2008, 2 }, new[] { 2009, 3 }, new[] { 2010, 4 } } }
		};

		/// <summary>Master data of the shop: stamina and VS medal limits (the castle's stamina of the Player's town master
		/// data; the client's 999 medals a buy may reach), the products (jewel products are listed but never sold here; a
		/// stamina product's value its rate of the stamina, in percent), the ticket a ticket buy uses and how large a store
		/// may grow.</summary>
		public int StaminaMax = 20;
		public int VsMedalMax = 999;
		/// <summary>A VS medal comes back every VsMedalRecoverSeconds, up to VsMedalRecoverMax (the client's 30 minutes of
		/// CommonData.playerParameterRecoveryJewelInterval, its 3 of isMaxMedalNum).</summary>
		public int VsMedalRecoverSeconds = 1800;
		public int VsMedalRecoverMax = 3;
		public int TicketNo = 1;
		public int StoreFrameLimit = 300;
		public int NextTranId = 1;
		public int StrategyJewel = 5;
		public readonly List<ShopProduct> JewelProducts = new List<ShopProduct>
		{
			new ShopProduct { ProductId = 1, Name = "Jewel x10", Value = 10, Price = 120 },
			new ShopProduct { ProductId = 2, Name = "Jewel x60", Value = 60, Price = 600 }
		};
		public readonly List<ShopProduct> StaminaProducts = new List<ShopProduct> { new ShopProduct { ProductId = 11, Name = "Stamina refill", Jewel = 5, Value = 100 } };
		public readonly List<ShopProduct> VsMedalProducts = new List<ShopProduct> { new ShopProduct { ProductId = 21, Name = "VS medal x5", Jewel = 5, Value = 5 } };
		public readonly List<ShopProduct> BoxProducts = new List<ShopProduct>
		{
			new ShopProduct { ProductId = 31, Name = "Troops store +10", Jewel = 10, Value = 10, FrameType = 1 },
			new ShopProduct { ProductId = 32, Name = "Guardian store +10", Jewel = 10, Value = 10, FrameType = 2 },
			new ShopProduct { ProductId = 33, Name = "Item store +10", Jewel = 10, Value = 10, FrameType = 3 }
		};

		/// <summary>Master data: the raid boss out now (null: none), open from the server's start for a week, and the
		/// damage all players dealt it.</summary>
		public RaidMaster RaidBoss = new RaidMaster
		{
			OpenDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 3600,
			CloseDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 7 * 86400,
			ExpiredDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 8 * 86400
		};
		public long RaidDamageTotal;

		/// <summary>Master data of PvP: how long a battle may take, what a win gives and a loss takes; the battles
		/// fought so far (both sides' history).</summary>
		public int PvpSeconds = 180;
		public int PvpWinGold = 300;
		public int PvpWinPoint = 10;
		public int PvpLosePoint = 5;
		public long NextPvpId = 1;
		public long PvpEndDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 7 * 86400;
		public readonly List<PvpBattle> PvpBattles = new List<PvpBattle>();

		/// <summary>Master data: a crystal's drop type, as the client's Share.DropItemData.DROP_TYPE numbers it.</summary>
		public const int DropCrystal = 5;

		/// <summary>Master data: the attachment types of troops (AppendDataCnt of the kind AppendDataValue1) and of
		/// currencies (AppendDataCnt of it), as the client's RECEIVED_ITEM_TYPE numbers them.</summary>
		public const int AppendTroops = 1;
		public const int AppendJewel = 7;
		public const int AppendGold = 8;
		public const int AppendFriendPt = 9;

		/// <summary>Master data: the area numbers that exist (home town and living area).</summary>
		public int AreaCount = 47;

		/// <summary>Master data: words a user name may not hold (110705, 111001).</summary>
		public readonly List<string> NgWords = new List<string> { "ngword", "badname" };

		/// <summary>Master data: letters a user name may not hold (110704, 111002).</summary>
		public string NgLetters = "<>&\"'\\/%";

		/// <summary>Adds exp to a troop, up to the highest level (TroopsExpPerLvl exp a level); the levels it rose.</summary>
		public int GainExp(TroopsData t, int exp)
		{
			int before = t.Lvl;
			t.Exp = Math.Min(t.Exp + exp, (TroopsMaxLvl - 1) * TroopsExpPerLvl);
			t.Lvl = 1 + t.Exp / TroopsExpPerLvl;
			return t.Lvl - before;
		}

		/// <summary>Gives the player the guardian of the crystal crystalNo at level lvl: the crystal's kind (as the
		/// client's guardian table, numbered by crystal), 100 attack and 1000 HP a level, the crystal's skill.</summary>
		public GuardianData AddGuardian(PlayerData p, int crystalNo, int lvl)
		{
			GuardianData g = new GuardianData
			{
				UGuardianIdx = NextUGuardianIdx++, No = crystalNo, Attack = 100 * lvl, Hp = 1000 * lvl, SkillNo = crystalNo,
				Date = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
			};
			p.Guardians.Add(g);
			return g;
		}

		/// <summary>The player's first guardian (makeUserInit, makeInitGuardian): FirstGuardianNo's at level 1, stood on the
		/// first wall as the client's default defense holds it (GameDataHolder.GetDefaultDefenseInformation), made once:
		/// a player whose walls hold a guardian has his.</summary>
		public GuardianData InitGuardian(PlayerData p)
		{
			DefenseWall wall = p.DefenseWalls.Find(w => w.Type == 1 && w.Idx[0] != 0);
			if (wall != null)
			{
				return p.Guardians.Find(g => g.UGuardianIdx == wall.Idx[0]);
			}
			GuardianData first = AddGuardian(p, FirstGuardianNo, 1);
			p.DefenseWalls[0] = new DefenseWall { Type = 1, Idx = { [0] = first.UGuardianIdx } };
			return first;
		}

		public bool HasNgWord(string text)
		{
			foreach (string w in NgWords)
			{
				if (text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					return true;
				}
			}
			return false;
		}

		public bool HasNgLetter(string text)
		{
			foreach (char c in text)
			{
				if (char.IsControl(c) || NgLetters.IndexOf(c) >= 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
