/*
 * Holds a full set of dummy game state (player, troops, guardians, items, shop, PvP, raid) as a
 * Unity ScriptableObject, and supplies the static generators that build those tables. Some
 * generators read master data through GameDataHolder, a few of them by calling its private methods
 * through reflection; the rest combine fixed tables with UnityEngine.Random draws. Generators feed
 * one another: troops information becomes troops data, which in turn fills parties and castle
 * walls, while weapon, material, ticket and guardian tables become recipes, store lists, messages
 * and reward items. Nested serializable classes group the item, store, factory, flag and PvP data.
 * The raid wrapper classes keep 64-bit numbers as strings and rebuild the Share raid types from
 * them each time they are read.
 */
using System;
using Share;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using evrovel.unity.linq;

/// <summary>
/// ダミーデータ構造体
/// 
/// 2013年8月9日
/// </summary>
public partial class ShareDummyData : ScriptableObject {

	public const int POWER_MATERIAL_COUNT = 30;
	public const int OFFENSE_MATERIAL_COUNT = 30;
	public const int DEFENSE_MATERIAL_COUNT = 33;
	/// <summary>
	/// Size of the evolution material array; the three blocks in
	/// GenDummyEvolutionMaterialParamInfos each write 5 attributes × 3 grades = 15 entries, at
	/// offsets 0, 15 and 30, so 45 slots are filled exactly.
	/// </summary>
	public const int EVOLUTION_MATERIAL_COUNT = 45;
	/// <summary>
	/// Caps every retry loop that searches for a troop that fits (party leaders, party subs, wall
	/// troops) at 100 tries. It is also the per-level step of the exp table for levels 2 to 10, so
	/// level 5 needs 5 × 100 = 500.
	/// </summary>
	private const int GENERATE_CONDITION_COUNT = 100;
	/// <summary>
	/// Number of guardian skills built by GenDummyGuardianSkillParamInfos; skill index i is cast
	/// straight to GUARDIAN_SKILL_TYPE and gets ID i + 1.
	/// </summary>
	public const int GENERATE_GUARDIAN_SKILL_COUNT = 10;
	
	[SerializeField]
	private Share.SpecialAttackParameterInfomation[] specialAttackParameterInfos;
	/// <summary>
	/// Like the other array accessors here, this returns the serialized array itself, so changes a
	/// caller makes to its elements change the asset's data.
	/// </summary>
	public Share.SpecialAttackParameterInfomation[] SpecialAttackParameterInfos { get { return this.specialAttackParameterInfos; } }
	
	[SerializeField]
	private Share.OffenseSkillParameterInfomation[] offenseSkillParameterInfos;
	public Share.OffenseSkillParameterInfomation[] OffenseSkillParameterInfos { get { return this.offenseSkillParameterInfos; } }
	
	[SerializeField]
	private Share.DefenseSkillParameterInfomation[] defenseSkillParameterInfos;
	public Share.DefenseSkillParameterInfomation[] DefenseSkillParameterInfos { get { return this.defenseSkillParameterInfos; } }
	
	[SerializeField]
	private Share.GuardianSkillParameterInformation[] guardianSkillParameterInfos;
	public Share.GuardianSkillParameterInformation[] GuardianSkillParameterInfos { get { return this.guardianSkillParameterInfos; } }
	
	[SerializeField]
	private ItemInfo itemInfo;
	/// <summary>
	/// Weapon, material, recipe and ticket tables are grouped in the nested ItemInfo class.
	/// </summary>
	public ItemInfo ItemInformation { get { return this.itemInfo; } }
	
	[SerializeField]
	private int[] troopsExpTable;
	public int[] TroopsExpTable { get { return this.troopsExpTable; } }
	
	[SerializeField]
	private Share.TroopsInformation[] troopsInfos;
	public Share.TroopsInformation[] TroopsInfos { get { return this.troopsInfos; } }
	
	[SerializeField]
	private Share.TroopsData[] troopsDataSet;
	public Share.TroopsData[] TroopsDataSet { get { return this.troopsDataSet; } }
	
	[SerializeField]
	private Share.TroopsPartyInformation[] troopsPartyInfos;
	public Share.TroopsPartyInformation[] TroopsPartyInfos { get { return this.troopsPartyInfos; } }
	
	[SerializeField]
	private Share.GuardianInformation[] guardianInfos;
	public Share.GuardianInformation[] GuardianInfos { get { return this.guardianInfos; } }
	
	[SerializeField]
	private Share.GuardianData[] guardianDataSet;
	public Share.GuardianData[] GuardianDataSet { get { return this.guardianDataSet; } }
	
	[SerializeField]
	private Share.DefenseInformation defenseInfo;
	public Share.DefenseInformation DefenseInfo { get { return this.defenseInfo; } }

	// ヘルパー武将情報(未生成ならダミー生成してキャッシュする)
	[SerializeField]
	private Share.HelperTroopsData[] helperTroopsInfos;
	/// <summary>
	/// Generated on the first read and cached in the serialized field; only a null field triggers
	/// generation, so an empty but non-null array is returned as it is.
	/// </summary>
	public Share.HelperTroopsData[] HelperTroopsInfos
	{
		get
		{
			if (this.helperTroopsInfos != null) return this.helperTroopsInfos;
			// Generation needs TroopsInfos and ItemInformation to be set already, because it draws
			// a random troop kind and a random weapon from them.
			this.helperTroopsInfos = GenDummyHelpers(this.TroopsInfos, this.ItemInformation.WeaponInfos);
			return this.helperTroopsInfos;
		}
	}

    [SerializeField]
    private int rouletteCoreItemCount = 500;
    /// <summary>
    /// Unlike most values here this one has a setter, so callers can change the count at runtime;
    /// it starts at 500.
    /// </summary>
    public int RouletteCoreItemCount { get { return this.rouletteCoreItemCount; } set { this.rouletteCoreItemCount = value; } }

    [SerializeField]
    private Share.GachaData[] gachaDatas = new Share.GachaData[3];
    public Share.GachaData[] GachaDatas { get { return this.gachaDatas; } }

    [SerializeField]
    private ItemStoreInfo itemStoreInfo;
    public ItemStoreInfo ItemStoreInformation { get { return this.itemStoreInfo; } }

    [SerializeField]
    private TownParameterData townParameterData;

    [SerializeField]
    private Factory factory;
    public Factory FactoryInformation { get { return this.factory; } }

    [SerializeField]
    private Share.SharePlayerData playerData;
    public Share.SharePlayerData PlayerData { get { return this.playerData; } }

    [SerializeField]
    private Share.MessageData[] messageDataSet;
    public Share.MessageData[] MessageDataSet { get { return this.messageDataSet; } }

    [SerializeField]
    private Share.BonusNpcData bonusNpcData;
    /// <summary>
    /// ボーナスデータ
    /// 期限切れならnullを返す
    /// </summary>
    public Share.BonusNpcData BonusNpcData
    {
        get
        {
            // A stored bonus whose endTime has passed reads as null, but it stays in the field. A
            // GOLD bonus from GenDummyBonusData ends at the moment it is created, so it reads as
            // null as soon as ShareTime.Now moves past that instant.
            if (this.bonusNpcData == null || this.bonusNpcData.endTime < ShareTime.Now) return null;
            return this.bonusNpcData;
        }
        set
        {
            // Stores the value with no expiry check; the check happens only on read.
            this.bonusNpcData = value;
        }
    }

    [SerializeField]
    private FlagsData flagsData;
    public FlagsData Flags { get { return this.flagsData; } }

    [SerializeField]
    private bool pvpTutorial;
    public bool PvpTutorial { get { return this.pvpTutorial; } }

    [SerializeField]
    private Share.PvpTutorialData pvpTutorialData;
    public Share.PvpTutorialData PvpTutorialData { get { return this.pvpTutorialData; } }

    // The callers read the dummy tables under these names too.
    public Share.TroopsData[] dataArray { get { return this.troopsDataSet; } }
    /// <summary>
    /// Reads go through the expiry-checked BonusNpcData getter, while writes set the field
    /// directly.
    /// </summary>
    public Share.BonusNpcData bonusNpc { get { return this.BonusNpcData; } set { this.bonusNpcData = value; } }
    public ItemStoreInfo StoreInfo { get { return this.itemStoreInfo; } }
    public ItemInfo DB { get { return this.itemInfo; } }
    public Factory serverDummyData { get { return this.factory; } }
    /// <summary>
    /// These aliases return fields declared further down; they return the same arrays as
    /// PvpRankingDataSet, PvpRankingInfo, HomeBannerInfos and HomeInfos.
    /// </summary>
    public Share.PvpRankingData[] DbRankingDatas { get { return this.pvpRankingDataSet; } }
    public Share.PvpRankingInformation RankingInformation { get { return this.pvpRankingInfo; } }
    public Share.HomeBannerInformation[] homeBannerInfoArray { get { return this.homeBannerInfos; } }
    public Share.HomeInformation[] homeInfoArray { get { return this.homeInfos; } }

    [SerializeField]
    private PvpData pvpData;
    public PvpData PvpInformation { get { return this.pvpData; } }

    [SerializeField]
    private Share.PvpRankingInformation pvpRankingInfo;
    public Share.PvpRankingInformation PvpRankingInfo { get { return this.pvpRankingInfo; } }

    [SerializeField]
    private Share.PvpRankingData[] pvpRankingDataSet;
    public Share.PvpRankingData[] PvpRankingDataSet { get { return this.pvpRankingDataSet; } }

    [SerializeField]
    private Share.HomeBannerInformation[] homeBannerInfos;
	public Share.HomeBannerInformation[] HomeBannerInfos { get { return this.homeBannerInfos; } }

    [SerializeField]
    private Share.HomeInformation[] homeInfos;
	public Share.HomeInformation[] HomeInfos { get { return this.homeInfos; } }

    [SerializeField]
    private Share.HomeInformation[] homeFriendVillageInfos;
    public Share.HomeInformation[] HomeFriendVillageInfos { get { return this.homeFriendVillageInfos; } }

    [SerializeField]
    private Share.LoginBonusInformation loginBonusInfo;
    public Share.LoginBonusInformation LoginBonusInfo { get { return this.loginBonusInfo; } }

    /// <summary>
    /// Public serialized field with no wrapping property, so callers read and write it directly.
    /// </summary>
    [SerializeField]
    public Share.ExploreInfoData exploreInfoData;		//!< 探索基本情報
		
	[SerializeField]
	public Share.ExploreEndResult exploreEndResult;	//!< 探索結果
	
    /// <summary>
    /// Groups the raid fields that follow under a heading in the inspector.
    /// </summary>
    [Header("Raid")]

    [SerializeField]
    private Share.RaidHomeInformation raidHomeInformationData;
    public Share.RaidHomeInformation RaidHomeInformation
    {
        get { return this.raidHomeInformationData; }
    }

    [SerializeField]
    public Share.RAID_MODE raidMode;
    public Share.RAID_MODE RaidMode { get { return this.raidMode; } }

    [SerializeField]
    private SerializableRaidInfoData raidInfoData;
    public Share.RaidInfoData RaidInfo
    {
        // Each read builds a new RaidInfoData from the serialized form, parsing its number strings
        // again, so repeated reads never return the same instance.
        get { return this.raidInfoData.toRaidInfoData(); }
    }

    [SerializeField]
    private SerializableRaidInfoData nextRaidInfoData;
    public Share.RaidInfoData NextRaidInfo
    {
        get { return this.nextRaidInfoData.toRaidInfoData(); }
    }

    [SerializeField]
    private SerializableRaidRewardData raidRewardData;
    public Share.RaidRewardData RaidReward
    {
        get { return this.raidRewardData.toRaidRewardData(); }
    }

    [SerializeField]
    private SerializableRaidRankingInfo[] raidRankingInfoData;
    public Share.RaidRankingInfo[] RaidRankingInfos
    {
        // The serializable subclass array is returned as an array of its base type
        // RaidRankingInfo, which C# array covariance allows without copying.
        get { return this.raidRankingInfoData; }
    }

    /// <summary>
    /// プレイヤーデータを生成する
    /// </summary>
    /// <returns></returns>
    public static Share.SharePlayerData GenDummyPlayerData()
    {
        // Exp is fixed at 35000. Rank is drawn from 100 to 300 and power from 0 to 3, because the
        // int overload of UnityEngine.Random.Range excludes its upper bound; every other player
        // value is a constant.
        int exp = 35000;
        int rank = UnityEngine.Random.Range(100, 301);
        int power = UnityEngine.Random.Range(0, 4);

        return new Share.SharePlayerData(1, exp, rank, power, 40, 30, 6, 10000, false, -1, -1, -1, 1000);
    }
	
	
    /// <summary>
    /// 特殊攻撃情報をダミー生成する
    /// RLのゲームデータから生成する。
    /// </summary>
    /// <returns></returns>
    public static Share.SpecialAttackParameterInfomation[] GenDummySpecialAttackParamInfo()
    {
		// GameDataHolderのInitを呼ぶことで、マスターデータからゲームデータを展開する。
		GameDataHolder holder = GameDataHolder.Instance;
		// Init must run first so that GameDataHolder has built its game data from master data
		// before the lookup below reads it.
		holder.Init ();
		
        // NonPublic is included so that GetMethod also finds private instance methods on
        // GameDataHolder.
        BindingFlags member_access_flags = BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;	
		// The method is found by its name as a string. If it is renamed, GetMethod returns null
		// and the Invoke call below throws a NullReferenceException.
		MethodInfo method = typeof(GameDataHolder).GetMethod("GetSpecialParamInfosFromMasterData", member_access_flags);
		
		// The "as" cast turns a result of any other type into null instead of throwing.
		return method.Invoke(holder, null) as Share.SpecialAttackParameterInfomation[];
	}
	
    /// <summary>
    /// オフェンス情報をダミー生成する
    /// RLのゲームデータから生成する。
    /// </summary>
    /// <returns></returns>
    public static Share.OffenseSkillParameterInfomation[] GenDummyOffenseSkillParamInfos()
    {
		// GameDataHolderのInitを呼ぶことで、マスターデータからゲームデータを展開する。
		GameDataHolder holder = GameDataHolder.Instance;
		// Same pattern as GenDummySpecialAttackParamInfo: initialize the holder, then invoke its
		// offense lookup by name through reflection.
		holder.Init ();
		
        BindingFlags member_access_flags = BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;	
		// Found by name, so renaming the target method breaks this lookup when it runs, not when
		// it compiles.
		MethodInfo method = typeof(GameDataHolder).GetMethod("GetOffenseParamInfosFromMasterData", member_access_flags);
		
		return method.Invoke(holder, null) as Share.OffenseSkillParameterInfomation[];
	}
		
    /// <summary>
    /// ディフェンス情報をダミー生成する
    /// RLのゲームデータから生成する。
    /// </summary>
    /// <returns></returns>
    public static Share.DefenseSkillParameterInfomation[] GenDummyDefenseSkillParamInfo()
    {
		// GameDataHolderのInitを呼ぶことで、マスターデータからゲームデータを展開する。
		GameDataHolder holder = GameDataHolder.Instance;
		// Same initialize-then-reflect pattern, here for the defense skill tables.
		holder.Init ();
		
        BindingFlags member_access_flags = BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;	
		MethodInfo method = typeof(GameDataHolder).GetMethod("GetDefenseParamInfosFromMasterData", member_access_flags);
		
		return method.Invoke(holder, null) as Share.DefenseSkillParameterInfomation[];
	}
	
	/// <summary>
    /// ガーディアンスキル情報を生成する
    /// </summary>
    /// <returns></returns>
    public static Share.GuardianSkillParameterInformation[] GenDummyGuardianSkillParamInfos()
    {
		// Indices 0 to 9 are each cast straight to GUARDIAN_SKILL_TYPE, so this relies on those
		// enum values being 0 through 9 in this order.
		IEnumerable<int> range = Enumerable.Range(0,GENERATE_GUARDIAN_SKILL_COUNT);

        return range.Select( (i) => 
        {
            // An index that matches no case below keeps these empty strings but still produces an
            // entry.
            string skillName                            = string.Empty;
            string explain                              = string.Empty;

            Share.GUARDIAN_SKILL_TYPE type          = (Share.GUARDIAN_SKILL_TYPE)i;
            
            // The explain strings contain {0} or {1} format placeholders; RECOVER and INTERCEPT
            // use two values (a period in seconds and an amount), the rest use one.
            switch(type)
            {
                case Share.GUARDIAN_SKILL_TYPE.HP:          { skillName = "体力上昇";    explain = "体力が{0}%アップします。";                              }break;
                case Share.GUARDIAN_SKILL_TYPE.ATTACK:      { skillName = "攻撃力上昇";  explain = "攻撃力が{0}%アップします。";                            }break;
                case Share.GUARDIAN_SKILL_TYPE.SPEED:       { skillName = "移動速度上昇";explain = "移動速度が{0}%アップします。";                           }break;
                case Share.GUARDIAN_SKILL_TYPE.BEARING:     { skillName = "我慢";        explain = "補足状態になるまでに必要なコンボ数が{0}%アップします。";}break;
                case Share.GUARDIAN_SKILL_TYPE.GUARD:       { skillName = "鉄壁";        explain = "受けるダメージを{0}%ダウンします。";                    }break;
                case Share.GUARDIAN_SKILL_TYPE.RECOVER:     { skillName = "自然回復";    explain = "{0}秒毎に{1}ポイントずつ体力を回復させます。";          }break;
                case Share.GUARDIAN_SKILL_TYPE.INTERCEPT:   { skillName = "迎撃";        explain = "{0}秒毎に{1}ポイントずつダメージを与えます。";          }break;
                case Share.GUARDIAN_SKILL_TYPE.LUCK:        { skillName = "幸運";        explain = "報酬の量が{0}%アップします。";                          }break;
                case Share.GUARDIAN_SKILL_TYPE.COERCION:    { skillName = "威圧";        explain = "相手の出力ゲージを{0}%ダウンします。";                  }break;
                case Share.GUARDIAN_SKILL_TYPE.ENHANCEMENT: { skillName = "城壁強化";    explain = "倒されたときに、城壁の体力を{0}ポイント加算します。";    }break;
            }

            // IDs run from 1 to 10, i.e. enum value + 1; GenDummyGuardianParamInfo uses the same
            // +1 rule when it picks skill IDs.
            return new Share.GuardianSkillParameterInformation(i + 1, type, skillName, explain);
        }).ToArray();
	}
    /// <summary>
    /// 武器（WeaponParamInformation）をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.WeaponParameterInformation[] GenDummyWeaponParamInfos()
    {	
		// Unlike the other reflection-based generators this one does not call Init, so its result
		// depends on whatever state the holder already has.
		GameDataHolder holder = GameDataHolder.Instance;
		
        BindingFlags member_access_flags = BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;	
		// The private GetWeaponInfos method is reached through reflection, using the same flags as
		// the other lookups.
		MethodInfo method = typeof(GameDataHolder).GetMethod("GetWeaponInfos", member_access_flags);
		
		return method.Invoke(holder, null) as Share.WeaponParameterInformation[];
    }
    /// <summary>
    /// 武器装備条件（WeaponEquipmentCondition）をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.WeaponEquipmentCondition[] GenDummyWeaponEquipmentConditions()
    {
        // Always produces exactly two conditions; a NONE draw becomes an empty condition built
        // with the parameterless constructor.
        List<Share.WeaponEquipmentCondition> conditionList = new List<Share.WeaponEquipmentCondition>();
        // Once the first draw is NONE, this flag makes the second slot empty as well. A NONE drawn
        // only for the second slot empties just that slot. For example, draws ELEMENT then NONE
        // give [element condition, empty].
        bool onNoneRoop = false;

        for (int i = 0; i < 2; ++i)
        {
            Share.WEAPON_CONDITION_TYPE conditionType = ShareUtils.GetEnumAny<Share.WEAPON_CONDITION_TYPE>();

            if (onNoneRoop || conditionType == Share.WEAPON_CONDITION_TYPE.NONE)
            {
                conditionList.Add(new Share.WeaponEquipmentCondition());

                if (i == 0)
                {
                    onNoneRoop = true;
                }

                continue;
            }
            
            switch (conditionType)
            {
                case Share.WEAPON_CONDITION_TYPE.ELEMENT:
                // ELEMENT and any unlisted type share this branch; the target element is drawn
                // with NONE and ALL excluded.
                default:
                {
                    Share.ELEMENT_TYPE targetElment = ShareUtils.GetEnumAny<Share.ELEMENT_TYPE>(new Share.ELEMENT_TYPE[]{ Share.ELEMENT_TYPE.NONE, Share.ELEMENT_TYPE.ALL });

                    conditionList.Add(new Share.WeaponEquipmentCondition(targetElment));

                    break;
                }
                case Share.WEAPON_CONDITION_TYPE.ATTACK_TYPE:
                {
                    // Attack type conditions exclude the NONE icon type; troop type conditions
                    // below allow any value.
                    Share.ATTACK_ICON_TYPE attackType = ShareUtils.GetEnumAny<Share.ATTACK_ICON_TYPE>(new Share.ATTACK_ICON_TYPE[]{ Share.ATTACK_ICON_TYPE.NONE });

                    conditionList.Add(new Share.WeaponEquipmentCondition(attackType));

                    break;

                }
                case Share.WEAPON_CONDITION_TYPE.TROOPS_TYPE:
                {
                    Share.TROOPS_TYPE targetType = ShareUtils.GetEnumAny<Share.TROOPS_TYPE>();

                    conditionList.Add(new Share.WeaponEquipmentCondition(targetType));

                    break;

                }
            }
        }

        return conditionList.ToArray();
    }
	/// <summary>
    /// 強化アイテム情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.ItemMaterialParameterInformation[] GenDummyWeaponMaterialParamInfos()
    {   
        // 33 slots = 5 base metals + 4 monster groups × 7 parts. Adding an entry without growing
        // the array throws IndexOutOfRangeException.
        Share.ItemMaterialParameterInformation[] materialInfos = new Share.ItemMaterialParameterInformation[33];


        // Each entry writes at index and then increments it, so the order of the blocks below
        // decides the array order. IDs are grouped as 1–5, 101–107, 151–157, 201–207 and 301–307.
        int index = 0;
        {
            { materialInfos[index] = new Share.ItemMaterialParameterInformation(1, "木材"               , "木材です"               , Share.RARITY.N         , string.Empty); ++index; }
            { materialInfos[index] = new Share.ItemMaterialParameterInformation(2, "鋼材"               , "鋼材です"               , Share.RARITY.HN        , string.Empty); ++index; }
            { materialInfos[index] = new Share.ItemMaterialParameterInformation(3, "玉鋼"               , "玉鋼です"                 , Share.RARITY.R         , string.Empty); ++index; }
            { materialInfos[index] = new Share.ItemMaterialParameterInformation(4, "ミスリル"         , "ミスリルです"             , Share.RARITY.SR        , string.Empty); ++index; }
            { materialInfos[index] = new Share.ItemMaterialParameterInformation(5, "オリハルコン"     , "オリハルコンです。"       , Share.RARITY.UR        , string.Empty); ++index; }
        }

        {
            { string itemName = "巨竜の爪"         ; materialInfos[index] = new Share.ItemMaterialParameterInformation(101, itemName, itemName + "です", Share.RARITY.HN, string.Empty); ++index; }
            { string itemName = "巨竜の鋭爪"       ; materialInfos[index] = new Share.ItemMaterialParameterInformation(102, itemName, itemName + "です", Share.RARITY.R , string.Empty); ++index; }
            { string itemName = "巨竜の翼"         ; materialInfos[index] = new Share.ItemMaterialParameterInformation(103, itemName, itemName + "です", Share.RARITY.HN, string.Empty); ++index; }
            { string itemName = "巨竜の暗翼"       ; materialInfos[index] = new Share.ItemMaterialParameterInformation(104, itemName, itemName + "です", Share.RARITY.R , string.Empty); ++index; }
            { string itemName = "巨竜の鱗"         ; materialInfos[index] = new Share.ItemMaterialParameterInformation(105, itemName, itemName + "です", Share.RARITY.R , string.Empty); ++index; }
            { string itemName = "巨竜の逆鱗"       ; materialInfos[index] = new Share.ItemMaterialParameterInformation(106, itemName, itemName + "です", Share.RARITY.SR, string.Empty); ++index; }
            { string itemName = "巨竜のハート"    ; materialInfos[index] = new Share.ItemMaterialParameterInformation(107, itemName, itemName + "です", Share.RARITY.UR, string.Empty); ++index; }
            
            { string itemName = "翼竜の牙"          ; materialInfos[index] = new Share.ItemMaterialParameterInformation(151, itemName, itemName + "です", Share.RARITY.HN, string.Empty); ++index; }
            { string itemName = "翼竜の鋭牙"       ; materialInfos[index] = new Share.ItemMaterialParameterInformation(152, itemName, itemName + "です", Share.RARITY.R , string.Empty); ++index; }
            { string itemName = "翼竜の翼"         ; materialInfos[index] = new Share.ItemMaterialParameterInformation(153, itemName, itemName + "です", Share.RARITY.HN, string.Empty); ++index; }
            { string itemName = "翼竜の光翼"       ; materialInfos[index] = new Share.ItemMaterialParameterInformation(154, itemName, itemName + "です", Share.RARITY.R , string.Empty); ++index; }
            { string itemName = "翼竜の鱗"         ; materialInfos[index] = new Share.ItemMaterialParameterInformation(155, itemName, itemName + "です", Share.RARITY.R , string.Empty); ++index; }
            { string itemName = "翼竜の逆鱗"       ; materialInfos[index] = new Share.ItemMaterialParameterInformation(156, itemName, itemName + "です", Share.RARITY.SR, string.Empty); ++index; }
            { string itemName = "翼竜のハート"    ; materialInfos[index] = new Share.ItemMaterialParameterInformation(157, itemName, itemName + "です", Share.RARITY.UR, string.Empty); ++index; }
            
            { string itemName = "化蛸の触腕"       ; materialInfos[index] = new Share.ItemMaterialParameterInformation(201, itemName, itemName + "です", Share.RARITY.HN, string.Empty); ++index; }
            { string itemName = "化蛸の柔触腕"    ; materialInfos[index] = new Share.ItemMaterialParameterInformation(202, itemName, itemName + "です", Share.RARITY.R , string.Empty); ++index; }
            { string itemName = "化蛸の角"         ; materialInfos[index] = new Share.ItemMaterialParameterInformation(203, itemName, itemName + "です", Share.RARITY.HN, string.Empty); ++index; }
            { string itemName = "化蛸の鎧角"       ; materialInfos[index] = new Share.ItemMaterialParameterInformation(204, itemName, itemName + "です", Share.RARITY.R , string.Empty); ++index; }
            { string itemName = "化蛸の墨"         ; materialInfos[index] = new Share.ItemMaterialParameterInformation(205, itemName, itemName + "です", Share.RARITY.R , string.Empty); ++index; }
            { string itemName = "化蛸の輝墨"       ; materialInfos[index] = new Share.ItemMaterialParameterInformation(206, itemName, itemName + "です", Share.RARITY.SR, string.Empty); ++index; }
            { string itemName = "化蛸のハート"    ; materialInfos[index] = new Share.ItemMaterialParameterInformation(207, itemName, itemName + "です", Share.RARITY.UR, string.Empty); ++index; }
            
            { string itemName = "魔牛の蹄"       ; materialInfos[index] = new Share.ItemMaterialParameterInformation(301, itemName, itemName + "です", Share.RARITY.HN, string.Empty); ++index; }
            { string itemName = "魔牛の硬蹄"    ; materialInfos[index] = new Share.ItemMaterialParameterInformation(302, itemName, itemName + "です", Share.RARITY.R , string.Empty); ++index; }
            { string itemName = "魔牛の尾"       ; materialInfos[index] = new Share.ItemMaterialParameterInformation(303, itemName, itemName + "です", Share.RARITY.HN, string.Empty); ++index; }
            { string itemName = "魔牛の熱尾"    ; materialInfos[index] = new Share.ItemMaterialParameterInformation(304, itemName, itemName + "です", Share.RARITY.R , string.Empty); ++index; }
            { string itemName = "魔牛の角"       ; materialInfos[index] = new Share.ItemMaterialParameterInformation(305, itemName, itemName + "です", Share.RARITY.R , string.Empty); ++index; }
            { string itemName = "魔牛の巨角"    ; materialInfos[index] = new Share.ItemMaterialParameterInformation(306, itemName, itemName + "です", Share.RARITY.SR, string.Empty); ++index; }
            { string itemName = "魔牛のハート"; materialInfos[index] = new Share.ItemMaterialParameterInformation(307, itemName, itemName + "です", Share.RARITY.UR, string.Empty); ++index; }
        }

        // The grade pattern inside each monster group is HN, R, HN, R, R, SR, UR.
        return materialInfos;
    }

    /// <summary>
    /// 進化素材情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.ItemMaterialParameterInformation[] GenDummyEvolutionMaterialParamInfos()
    {
        Share.ItemMaterialParameterInformation[] materialInfos = new Share.ItemMaterialParameterInformation[EVOLUTION_MATERIAL_COUNT];

        // Indexed by grade j, so the first, second and third prefix of each group get HN, R and
        // SR.
        Share.RARITY[] rarityTable = new Share.RARITY[]
            {
                Share.RARITY.HN,
                Share.RARITY.R,
                Share.RARITY.SR  
            };

        string[] attributeNameTable = new string[] 
            {
                "火",
                "水",
                "木",
                "光",
                "闇"
            };

        // ID = idOffset + attribute × 10 + grade + 1, while array index = block start + attribute
        // × 3 + grade. For example, the third attribute (i = 2) at grade j = 1 gets ID 22 in the
        // SPIRIT block, 122 in TECHNICAL and 222 in BODY, and array slots 7, 22 and 37.
        int idOffset = 0;
        {
            Share.EVOLUTION_MATERIAL_TYPE type = Share.EVOLUTION_MATERIAL_TYPE.SPIRIT;

            string[] itemPrefixs = new string[] { "心", "魂", "闘魂" };

            for (int i = 0; i < attributeNameTable.Length; ++i)
            {
                for (int j = 0; j < itemPrefixs.Length; ++j)
                {
                    // IDs in a block skip numbers: each attribute owns a decade (1–3, 11–13, …
                    // 41–43), while array indices are packed with no gaps.
                    int itemId                  = idOffset + (i * 10 + j) + 1;

                    string attributeString      = attributeNameTable[i];
                    string itempreFix           = itemPrefixs[j];

                    string itemName             = string.Format("{0}の{1}", attributeString, itempreFix);
                    
                    int materialArrayIndex      = (i * itemPrefixs.Length) + j;
                    materialInfos[materialArrayIndex] = new Share.ItemMaterialParameterInformation(itemId, itemName, itemName + "です。", rarityTable[j], type);
                }
            }
        }

        // TECHNICAL entries take IDs 101 to 143 and array slots 15 to 29.
        idOffset = 100;
        {
            Share.EVOLUTION_MATERIAL_TYPE type = Share.EVOLUTION_MATERIAL_TYPE.TECHNICAL;

            string[] itemPrefixs = new string[] { "書", "奥義書", "秘伝書" };

            for (int i = 0; i < attributeNameTable.Length; ++i)
            {
                for (int j = 0; j < itemPrefixs.Length; ++j)
                {
                    int itemId                  = idOffset + (i * 10 + j) + 1;

                    string attributeString      = attributeNameTable[i];
                    string itempreFix           = itemPrefixs[j];

                    string itemName             = string.Format("{0}の{1}", attributeString, itempreFix);

                    // The fixed 15 is the size of the SPIRIT block (5 × 3), so resizing a block
                    // means changing these offsets.
                    int materialArrayIndex      = 15 + (i * itemPrefixs.Length) + j;
                    materialInfos[materialArrayIndex] = new Share.ItemMaterialParameterInformation(itemId, itemName, itemName + "です。", rarityTable[j], type);
                }
            }
        }

        // BODY entries take IDs 201 to 243 and array slots 30 to 44.
        idOffset = 200;
        {
            Share.EVOLUTION_MATERIAL_TYPE type = Share.EVOLUTION_MATERIAL_TYPE.BODY;

            string[] itemPrefixs = new string[] { "石", "玉", "宝玉" };

            for (int i = 0; i < attributeNameTable.Length; ++i)
            {
                for (int j = 0; j < itemPrefixs.Length; ++j)
                {
                    int itemId                  = idOffset + (i * 10 + j) + 1;

                    string attributeString      = attributeNameTable[i];
                    string itempreFix           = itemPrefixs[j];

                    string itemName             = string.Format("{0}の{1}", attributeString, itempreFix);
                    // The fixed 30 skips the two previous 15-entry blocks.
                    int materialArrayIndex      = 30 + (i * itemPrefixs.Length) + j;
                    materialInfos[materialArrayIndex] = new Share.ItemMaterialParameterInformation(itemId, itemName, itemName + "です。", rarityTable[j], type);
                }
            }
        }

        return materialInfos;
    }

    /// <summary>
    /// 武器製作(WeaponRecipeParameterInformation)をダミー生成する
    /// </summary>
    /// <param name="weaponInfomations"></param>
    /// <param name="materialInfos"></param>
    /// <returns></returns>
    public static Share.WeaponRecipeParameterInformation[] GenDummyRecipeParamInfos(Share.WeaponParameterInformation[] weaponInfomations, Share.ItemMaterialParameterInformation[] materialInfos)
    {

        Share.ItemMaterialParameterInformation[] genRecipeMaterialTable = materialInfos;
        // Captured by the lambda below; because ToArray enumerates the query exactly once, recipe
        // IDs come out as 1, 2, 3 … in weapon order.
        int nextRecipeId = 1;

        // Only NORMAL-grade weapons get a recipe, one each, in the order of the input array.
        return weaponInfomations.Where((a) => a.SuccessGrade == Share.SUCCESS_GRADE.NORMAL).Select((a) =>
            {
                int targetWeaponID      = a.WeaponId;

                // Each recipe uses 2 to 6 materials, drawn from the given table by
                // ShareUtils.GetAnyRandom with its third argument set to true.
                int usedMaterialCount   = UnityEngine.Random.Range(2, 7);
                int[] usedMaterialIds   = ShareUtils.GetAnyRandom(genRecipeMaterialTable, usedMaterialCount, true).Select((m) => m.MaterialID).ToArray();

                // Gold cost is 10000 to 49999.
                int usedGoeld           = UnityEngine.Random.Range(10000, 50000);
                int recipeId            = nextRecipeId++;

                return new Share.WeaponRecipeParameterInformation(targetWeaponID, usedMaterialIds, usedGoeld, recipeId);
            }).ToArray();
    }

	/// <summary>
	/// チケット情報をダミー生成する
	/// </summary>
	/// <returns></returns>
	public static Share.TicketInformation[] GenDummyTicketInfos()
    {
		// 17 fixed tickets; each ticket number equals its array index + 1.
		Share.TicketInformation[] tickets = new Share.TicketInformation[17];
        
        // The two recovery tickets carry 0 in the last argument; the gacha tickets below carry
        // gacha IDs 1001 to 1015.
        tickets[0] = new Share.TicketInformation(1, "スタミナ回復チケット", 1, "スタミナを全回復するチケットです", Share.RARITY.UR, Share.TICKET_TYPE.RECOVER_POPULATION, 0);
        tickets[1] = new Share.TicketInformation(2, "VSメダル回復チケット", 2, "VSメダルを全回復するチケットです", Share.RARITY.UR, Share.TICKET_TYPE.RECOVER_VS_MEDAL, 0);
        // Gacha tickets repeat in groups of three with rarity UR, SR, R and star labels 5, 4, 3.
        tickets[2] = new Share.TicketInformation(3, "★5確定ガチャチケット", 3, "★5確定ガチャをまわすチケットです", Share.RARITY.UR, Share.TICKET_TYPE.GACHA, 1001);
        tickets[3] = new Share.TicketInformation(4, "★4確定ガチャチケット", 4, "★4確定ガチャをまわすチケットです", Share.RARITY.SR, Share.TICKET_TYPE.GACHA, 1002);
        tickets[4] = new Share.TicketInformation(5, "★3確定ガチャチケット", 5, "★3確定ガチャをまわすチケットです", Share.RARITY.R, Share.TICKET_TYPE.GACHA, 1003);
        tickets[5] = new Share.TicketInformation(6, "★5確定ガチャチケット", 6, "★5確定ガチャをまわすチケットです", Share.RARITY.UR, Share.TICKET_TYPE.GACHA, 1004);
        tickets[6] = new Share.TicketInformation(7, "★4確定ガチャチケット", 7, "★4確定ガチャをまわすチケットです", Share.RARITY.SR, Share.TICKET_TYPE.GACHA, 1005);
        tickets[7] = new Share.TicketInformation(8, "★3確定ガチャチケット", 8, "★3確定ガチャをまわすチケットです", Share.RARITY.R, Share.TICKET_TYPE.GACHA, 1006);
        tickets[8] = new Share.TicketInformation(9, "★5確定ガチャチケット", 9, "★5確定ガチャをまわすチケットです", Share.RARITY.UR, Share.TICKET_TYPE.GACHA, 1007);
        tickets[9] = new Share.TicketInformation(10, "★4確定ガチャチケット", 10, "★4確定ガチャをまわすチケットです", Share.RARITY.SR, Share.TICKET_TYPE.GACHA, 1008);
        tickets[10] = new Share.TicketInformation(11, "★3確定ガチャチケット", 11, "★3確定ガチャをまわすチケットです", Share.RARITY.R, Share.TICKET_TYPE.GACHA, 1009);
        tickets[11] = new Share.TicketInformation(12, "★5確定ガチャチケット", 12, "★5確定ガチャをまわすチケットです", Share.RARITY.UR, Share.TICKET_TYPE.GACHA, 1010);
        tickets[12] = new Share.TicketInformation(13, "★4確定ガチャチケット", 13, "★4確定ガチャをまわすチケットです", Share.RARITY.SR, Share.TICKET_TYPE.GACHA, 1011);
        tickets[13] = new Share.TicketInformation(14, "★3確定ガチャチケット", 14, "★3確定ガチャをまわすチケットです", Share.RARITY.R, Share.TICKET_TYPE.GACHA, 1012);
        tickets[14] = new Share.TicketInformation(15, "★5確定ガチャチケット", 15, "★5確定ガチャをまわすチケットです", Share.RARITY.UR, Share.TICKET_TYPE.GACHA, 1013);
        tickets[15] = new Share.TicketInformation(16, "★4確定ガチャチケット", 16, "★4確定ガチャをまわすチケットです", Share.RARITY.SR, Share.TICKET_TYPE.GACHA, 1014);
        tickets[16] = new Share.TicketInformation(17, "★3確定ガチャチケット", 17, "★3確定ガチャをまわすチケットです", Share.RARITY.R, Share.TICKET_TYPE.GACHA, 1015);
                                                                                                                                 
        return tickets;
    }

    /// <summary>
    /// 所持武器情報をダミー生成
    /// </summary>
    /// <param name="weaponInfos"></param>
    /// <returns></returns>
    public static List<Share.ItemStoreData> GenDummyWeaponStoreList(Share.WeaponParameterInformation[] weaponInfos)
    {
        // The number owned depends on the weapon's success grade: NORMAL 0–150, GREAT 0–4, SUPER
        // 0–1; any other grade stays at 0.
        IEnumerable<Share.ItemStoreData> itemList = weaponInfos.Select((weaponInfo) => 
        {
            int dummyCount = 0;

            switch (weaponInfo.SuccessGrade)
            {
                case Share.SUCCESS_GRADE.NORMAL: { dummyCount = (UnityEngine.Random.Range(0, 151)); } break;
                case Share.SUCCESS_GRADE.GREAT:  { dummyCount = (UnityEngine.Random.Range(0, 5));   } break;
                case Share.SUCCESS_GRADE.SUPER:  { dummyCount = (UnityEngine.Random.Range(0, 2));   } break;
            }

            Share.ItemStoreData itemData;

            // A count of 0 produces null here, and the Where below removes it, so weapons that are
            // not owned leave no entry.
            if (dummyCount == 0)
            {
                itemData = null;
            }
            else
            {
                itemData = new Share.ItemStoreData(weaponInfo.WeaponId, dummyCount, Share.ITEM_TYPE.WEAPON);
            }
            
            return itemData;
        });

        // ToList runs the lazy Select once, so each weapon gets exactly one random draw.
        return itemList.Where((item) => { return item != null; }).ToList();
    }

    /// <summary>
    /// 所持クリスタル情報をダミー生成
    /// </summary>
    /// <param name="guardialInfos"></param>
    /// <param name="materialSource"></param>
    /// <returns></returns>
    public static List<Share.CrystalParameterInformation> GenDummyCrystalStoreList(Share.GuardianInformation[] guardialInfos, Share.ItemMaterialParameterInformation[] materialSource)
    {
        List<Share.CrystalParameterInformation> returnValue = new List<Share.CrystalParameterInformation>();

        // A null guardian or material table gives an empty list instead of an exception.
        if (guardialInfos == null || materialSource == null)
        {
            return returnValue;
        }

        List<int> guard = new List<int>(); 

        // Always builds 12 crystals.
        IEnumerable<Share.CrystalParameterInformation> crystalParameterInformations = Enumerable.Range(0, 12).Select((a) =>
        {
            int crystalID = 0;

            // Draws an ID from 0 to int.MaxValue − 1 and draws again while it matches an entry in
            // guard.
            while (true)
            {
                crystalID = UnityEngine.Random.Range(0, int.MaxValue);

                if( ! guard.Any((c) => c == crystalID) )
                {
                    break;
                }
            }

            // productionCount is fixed at 1, so the times below work out to 10–20 minutes when
            // alone and 5–8 minutes with a friend.
            int productionCount = 1;
            int typeID          = ( ShareUtils.GetAny(guardialInfos).GuardianID );

            // Each crystal lists 3 to 7 material IDs, picked by GetAnyRandom with its third
            // argument false.
            int[] materialIDs = ShareUtils.GetAnyRandom(materialSource, UnityEngine.Random.Range(3, 8), false).Select((m) => m.MaterialID).ToArray();

            Share.PERSONALITY personality = ShareUtils.GetEnumAny<Share.PERSONALITY>();

            TimeSpan ownTimeMin             = new TimeSpan(0 , productionCount * 10, 0);
            TimeSpan ownTimeMax             = new TimeSpan(0 , productionCount * 20, 0);
            TimeSpan ownTimeMinWithFriend   = new TimeSpan(0 , productionCount * 5 , 0);
            TimeSpan ownTimeMaxWithFriend   = new TimeSpan(0 , productionCount * 8 , 0);

            Share.CrystalParameterInformation.ProductTime ownTime           = new Share.CrystalParameterInformation.ProductTime(ownTimeMin, ownTimeMax);
            Share.CrystalParameterInformation.ProductTime ownTimeWithFriend = new Share.CrystalParameterInformation.ProductTime(ownTimeMinWithFriend, ownTimeMaxWithFriend);

            return new Share.CrystalParameterInformation(crystalID, productionCount, typeID, personality, materialIDs, ownTime, ownTimeWithFriend);
        }
        );

        return crystalParameterInformations.ToList();
    }

    /// <summary>
    /// 所持強化アイテム情報をダミー生成
    /// </summary>
    /// <param name="weaponMaterialInfos"></param>
    /// <returns></returns>
    public static List<Share.ItemStoreData> GenDummyWeaponMaterialStoreList(Share.ItemMaterialParameterInformation[] weaponMaterialInfos)
    {
        List<Share.ItemStoreData> returnValue = new List<Share.ItemStoreData>();

        if (weaponMaterialInfos == null)
        {
            return returnValue;
        }

        // Every material gets an entry with a count of 10 to 19.
        foreach (Share.ItemMaterialParameterInformation info in weaponMaterialInfos)
        {
            int dummyCount = UnityEngine.Random.Range(10, 20);

            if (dummyCount == 0)
            {
                continue;
            }

            Share.ItemStoreData itemData = new Share.ItemStoreData(info.MaterialID, dummyCount, Share.ITEM_TYPE.WEAPON_MATERIAL);

            returnValue.Add(itemData);
        }

        return returnValue;
    }

    /// <summary>
    /// 所持進化素材情報をダミー生成
    /// </summary>
    /// <param name="evolutionMaterialInfos"></param>
    /// <returns></returns>
    public static List<Share.ItemStoreData> GenDummyEvolutionMaterialStoreList(Share.ItemMaterialParameterInformation[] evolutionMaterialInfos)
    {
        List<Share.ItemStoreData> returnValue = new List<Share.ItemStoreData>();

        if (evolutionMaterialInfos == null)
        {
            return returnValue;
        }

        foreach (Share.ItemMaterialParameterInformation info in evolutionMaterialInfos)
        {
            // Counts are 0 to 49; a 0 skips the material, so each material is listed with
            // probability 49 in 50.
            int dummyCount = UnityEngine.Random.Range(0, 50);

            if (dummyCount == 0)
            {
                continue;
            }

            Share.ItemStoreData itemData = new Share.ItemStoreData(info.MaterialID, dummyCount, Share.ITEM_TYPE.EVOLUTION_MATERIAL);

            returnValue.Add(itemData);
        }

        return returnValue;
    }

    /// <summary>
    /// 所持アイテム情報をダミー生成
    /// </summary>
    /// <param name="ticketInfos"></param>
    /// <returns></returns>
    public static List<Share.ItemStoreData> GenDummyTicketStoreList(Share.TicketInformation[] ticketInfos)
    {
        List<Share.ItemStoreData> returnValue = new List<Share.ItemStoreData>();

        // Unlike the two material lists above, there is no null check here; a null ticket array
        // makes the foreach throw NullReferenceException.
        foreach (Share.TicketInformation ticketInfo in ticketInfos)
        {
            // Counts are 0 to 99, and a 0 leaves the ticket out.
            int dummyCount = UnityEngine.Random.Range(0, 100);

            if (dummyCount == 0)
            {
                continue;
            }

            // Stored under the ticket number with ITEM_TYPE.TICKET.
            Share.ItemStoreData itemData = new Share.ItemStoreData(ticketInfo.NoTicket, dummyCount, Share.ITEM_TYPE.TICKET);

            returnValue.Add(itemData);
        }

        return returnValue;
    }

    /// <summary>
    /// 武将情報(TroopsInformation)をダミー生成する（ダブり有り）
    /// </summary>
    /// <returns></returns>
    public static Share.TroopsInformation[] GenDummyTroopsInfos(Share.ItemMaterialParameterInformation[] materialInfos = null)
    {
		//GameDataHolderのInitを呼ぶことで、マスターデータからゲームデータを展開する。
		GameDataHolder holder = GameDataHolder.Instance;
		// Init expands the master data before it is read.
		holder.Init ();

		Share.TroopsInformation[] troopsInfos = holder.GetTroopsInfosFromMasterData();

        // Only troop IDs below 10000 are kept; GenDummyPvpPlayers applies the same cut as TroopsID
        // <= 9999.
        return troopsInfos.Where((kv) => { return kv.PLVMaster.TroopsID < 10000; }).ToArray();
    }

    /// <summary>
    /// 武将データレベル1(TroopsInformation)をダミー生成する（ダブり有り）
    /// </summary>
    /// <returns></returns>
    public static Share.TroopsData[] GenDummyTroopsLevel1Data(Share.TroopsInformation[] troopsInfos, Share.SpecialAttackParameterInfomation[] specialAttackParameterInfos)
    {
        // An empty or missing troops table logs an error and returns null, not an empty array, so
        // callers must handle null.
        if (troopsInfos == null || troopsInfos.Length == 0)
        {
            Debug.LogError("武将情報が存在しないため、武将データの作成ができません。");
            return null;
        }

        int nextUTime = 0;

        // One level-1 entry per troops information, in input order; "duplicates" here means each
        // kind appears once for each time it occurs in the input.
        return troopsInfos.Select((i) => 
        {
            Share.TroopsInformation info = i;

            Share.TroopsData troopsData = new Share.TroopsData(info.PLVMaster.TroopsID);

            // All entries share UID 0, unlike the random-UID generators below.
            troopsData.UID                      = 0;
            troopsData.PLVMaster                = info.PLVMaster;

            troopsData.PLVMaster.MaxLevel       = info.PLVMaster.MaxLevel;

            troopsData.Level                    = 1;
            troopsData.Exp                      = 0;
            troopsData.SkillLevel               = 0;

            // The skill starts at 1 only when a special attack with the same no exists and can
            // level; otherwise it stays 0.
            if( specialAttackParameterInfos != null )
            {
                Share.SpecialAttackParameterInfomation specialAttackParamInfo = specialAttackParameterInfos.FirstOrDefault((p) => p.no == info.SpecialAttackParam.no);

                if( specialAttackParamInfo != null )
                {
                    if( specialAttackParamInfo.SkillMaxLevel > 0 )
                    {
                        troopsData.SkillLevel = 1;
                    }
                }
            }

            troopsData.WeaponPara           = null;
            troopsData.IsEvolution              = false;
            // nextUTime is captured by the lambda and incremented per entry, so the receive dates
            // are 0, 1, 2 … ticks and sort in input order.
            troopsData.ReceiveDate              = new DateTime(nextUTime);

            ++nextUTime;

            return troopsData;
        }).ToArray();
    }

    /// <summary>
    /// 武将データ(TroopsInformation)をダミー生成する（ダブり有り）
    /// </summary>
    /// <returns></returns>
    public static Share.TroopsData[] GenDummyTroopsData(Share.TroopsInformation[] troopsInfos, Share.SpecialAttackParameterInfomation[] specialAttackParameterInfos, Share.WeaponParameterInformation[] weaponInfos)
    {
        if( troopsInfos == null || troopsInfos.Length == 0 )
        {
            Debug.LogError("武将情報が存在しないため、武将データの作成ができません。");
            return null;
        }

        List<int> uidGuard = new List<int>();

        // Builds 200 troops, each of a randomly chosen kind, so the same kind can appear many
        // times.
        return Enumerable.Range(0, 200).Select( (i) => 
        {
            Share.TroopsInformation info = ShareUtils.GetAny(troopsInfos);

            Share.TroopsData troopsData = new Share.TroopsData(info.PLVMaster.TroopsID);
            
            // Draws UIDs from 1 to int.MaxValue − 1 and draws again while the value matches an
            // entry in uidGuard.
            while (true)
            {
                int uid = UnityEngine.Random.Range(1, int.MaxValue);

                if( uidGuard.Any((u) => u == uid ) )
                {
                    continue;
                }

                troopsData.UID = uid;

                break;
            }

            troopsData.PLVMaster                = info.PLVMaster;

            troopsData.PLVMaster.MaxLevel       = info.PLVMaster.MaxLevel;

            // Exp is drawn from 1000 to 10000.
            troopsData.Exp                      = UnityEngine.Random.Range(1000, 10001);
            troopsData.SkillLevel               = 0;

            if( specialAttackParameterInfos != null )
            {
                Share.SpecialAttackParameterInfomation specialAttackParamInfo = specialAttackParameterInfos.FirstOrDefault((p) => p.no == info.SpecialAttackParam.no);

                if( specialAttackParamInfo != null )
                {
                    // One chance in three gives the maximum skill level. Otherwise the level is
                    // drawn with Range(1, max), which excludes max, so a max of 5 gives 1–4; a max
                    // of 1 gives Range(1, 1), which returns 1.
                    if( UnityEngine.Random.Range(0, 3) == 0 )
                    {
                        troopsData.SkillLevel = specialAttackParamInfo.SkillMaxLevel;
                    }
                    else
                    {
                        troopsData.SkillLevel = UnityEngine.Random.Range(1, specialAttackParamInfo.SkillMaxLevel);
                    }
                }
            }

            // Half of the troops get a random weapon, and only when a weapon table is given.
            if( weaponInfos != null && UnityEngine.Random.Range(0, 2) == 1 )
            {
                Share.WeaponParameterInformation weaponInfo = ShareUtils.GetAny(weaponInfos);

                troopsData.EquipWeapon(weaponInfo);
            }

            troopsData.IsEvolution              = false;
            // A random tick count from 1 to int.MaxValue − 1, so the receive dates fall within a
            // few minutes after DateTime's minimum value, in random order.
            troopsData.ReceiveDate              = new DateTime(UnityEngine.Random.Range(1, int.MaxValue));

            // 凸数
            if (0 < troopsData.PLVMaster.maxCornerCount)
            {
                int cornerPattern = UnityEngine.Random.Range(0, 3);
                switch (cornerPattern)
                {
                    case 0:
                        {
                            // なし
                            troopsData.LimitExceedCount = 0;
                        }
                        break;

                    case 1:
                        {
                            // 中途
                            troopsData.LimitExceedCount = UnityEngine.Random.Range(1, troopsData.PLVMaster.maxCornerCount);
                        }
                        break;

                    case 2:
                        {
                            // マックス
                            troopsData.LimitExceedCount = troopsData.PLVMaster.maxCornerCount;
                        }
                        break;
                }
            }

            // Half reach the maximum level; the rest get 1 to MaxLevel − 1 from Range's exclusive
            // upper bound.
            if( UnityEngine.Random.Range (0, 2) == 0 )
            {
            	troopsData.Level = troopsData.MaxLevel;
            }
            else
            {
            	troopsData.Level = UnityEngine.Random.Range(1, troopsData.MaxLevel);
            }
            
            return troopsData;
        }).ToArray();
    }

    /// <summary>
    /// 武将データ(TroopsData)を指定数ダミー生成する（ダブり有り）
    /// </summary>
    /// <returns></returns>
    public static Share.TroopsData[] GenDummyTroopsData(Share.TroopsInformation[] troopsInfos, int troopsCount, Share.SpecialAttackParameterInfomation[] specialAttackParameterInfos = null, Share.WeaponParameterInformation[] weaponInfos = null)
    {
        // A negative count gives an empty array; a count of 0 also gives an empty array, through
        // Range(0, 0).
        if (troopsCount < 0)
        {
            return new Share.TroopsData[0];
        }

        if (troopsInfos == null || troopsInfos.Length == 0)
        {
            Debug.LogError("武将情報が存在しないため、武将データの作成ができません。");
            return null;
        }

        List<int> uidGuard = new List<int>();

        return Enumerable.Range(0, troopsCount).Select((i) =>
        {
            Share.TroopsInformation info = ShareUtils.GetAny(troopsInfos);

            // This overload builds TroopsData from the whole information object, not just from its
            // troops ID as the other generators do.
            Share.TroopsData troopsData = new Share.TroopsData(info);

            while (true)
            {
                int uid = UnityEngine.Random.Range(1, int.MaxValue);

                if (uidGuard.Any((u) => u == uid))
                {
                    continue;
                }

                troopsData.UID = uid;

                break;
            }

            troopsData.PLVMaster                = info.PLVMaster;

            troopsData.PLVMaster.MaxLevel       = info.PLVMaster.MaxLevel;

            // The + 1 makes MaxLevel reachable: a MaxLevel of 60 gives levels 1 to 60.
            troopsData.Level                    = UnityEngine.Random.Range(1, troopsData.PLVMaster.MaxLevel + 1);
            troopsData.Exp                      = UnityEngine.Random.Range(0, 10001);
            troopsData.SkillLevel               = 0;

            if (specialAttackParameterInfos != null)
            {
                Share.SpecialAttackParameterInfomation specialAttackParamInfo = specialAttackParameterInfos.FirstOrDefault((p) => p.no == info.SpecialAttackParam.no);

                if (specialAttackParamInfo != null)
                {
                    // Here the skill level covers 1 to SkillMaxLevel inclusive, unlike the
                    // 200-troop overload.
                    troopsData.SkillLevel = UnityEngine.Random.Range(1, specialAttackParamInfo.SkillMaxLevel + 1);
                }
            }

            // Evolved state is a coin flip in this overload; the other generators always set
            // false.
            troopsData.IsEvolution              = UnityEngine.Random.Range(0, 2) != 0;
            troopsData.ReceiveDate              = new DateTime(UnityEngine.Random.Range(1, int.MaxValue));

            // 凸数
            if (ShareUtils.GetRandomBool(1, 1))
            {
                int maxLevel = troopsData.PLVMaster.MaxLevel;
                // The upper limit is (100 − MaxLevel) / 2 + 1 with integer division. For example,
                // MaxLevel 60 gives Range(1, 21), so 1 to 20; a MaxLevel of 99 or more gives
                // Range(1, 1), so 1.
                troopsData.LimitExceedCount = UnityEngine.Random.Range(1, (100 - maxLevel) / 2 + 1);
            }

            return troopsData;
        }).ToArray();
    }

    /// <summary>
    /// 武将パーティー情報(TroopsPartyInformation)をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.TroopsPartyInformation[] GenDummyTroopsParties(int troopsPartyCount, Share.CastleData castleData, Share.TroopsData[] troopsDataSet)
    {
        // A party's total population must not exceed the castle's RecoverPopulationMax; castleData
        // must not be null.
        int recoverPopulationMax = castleData.RecoverPopulationMax;
        // Holds the troop kinds already in the current party. It is shared across parties and
        // cleared at the start of each one, which works because ToArray evaluates the parties one
        // after another.
        List<int> collectTroopsIdGuard = new List<int>();

        return Enumerable.Range(0, troopsPartyCount).Select((partyIndex) => 
        {
            collectTroopsIdGuard.Clear();

            int dummyPopulationSum = 0;
            Share.TroopsPartyInformation returnValue = new Share.TroopsPartyInformation(partyIndex);

            int loopCount           = 0;

            // Up to 100 random picks to find a leader whose population fits by itself.
            while (loopCount < GENERATE_CONDITION_COUNT)
            {
                ++loopCount;

                Share.TroopsData leaderTroopsData = ShareUtils.GetAny(troopsDataSet);

                if (leaderTroopsData.PLVMaster.UsePopulation <= recoverPopulationMax)
                {
                    returnValue.SetLeaderTroopsUid(leaderTroopsData.UID);

                    collectTroopsIdGuard.Add(leaderTroopsData.PLVMaster.TroopsID);

                    dummyPopulationSum += leaderTroopsData.PLVMaster.UsePopulation;

                    break;
                }
            }

            // No fitting leader after 100 tries throws instead of returning a leaderless party.
            if (collectTroopsIdGuard.Count == 0)
            {
                throw new Exception("リーダーがセットできないため、パーティー作成できません。");
            }

            // Up to 4 sub slots are tried; a draw of 0 leaves a party with only its leader.
            int subCount = UnityEngine.Random.Range(0, 5);

            for (int j = 0; j < subCount; ++j)
            {
                loopCount = 0;

                while (loopCount < GENERATE_CONDITION_COUNT)
                {
                    ++loopCount;

                    Share.TroopsData subTroopsData      = ShareUtils.GetAny(troopsDataSet);

                    // 人口値
                    bool populationOver                 = recoverPopulationMax < dummyPopulationSum + subTroopsData.PLVMaster.UsePopulation;
                    bool existTroops                    = collectTroopsIdGuard.Any((c) => c == subTroopsData.PLVMaster.TroopsID);

                    if ( ! populationOver && ! existTroops )
                    {
                        returnValue.SetSubTroopsUid(j, subTroopsData.UID);

                        collectTroopsIdGuard.Add(subTroopsData.PLVMaster.TroopsID);

                        dummyPopulationSum += subTroopsData.PLVMaster.UsePopulation;

                        break;
                    }
                }

                // A slot still unset after 100 tries (UID ≤ 0) ends the sub list, so later slots
                // are not tried.
                if (returnValue.GetSubTroopsUid(j) <= 0)
                {
                    break;
                }
            }

            return returnValue;
        }).ToArray();
    }

    /// <summary>
    /// 武将命令用のダミー武将情報を生成する
    /// </summary>
    public static Share.HelperTroopsData[] GenDummyHelpers(Share.TroopsInformation[] troopsInfos, Share.WeaponParameterInformation[] weaponInfos)
    {
        // Creates 15 to 49 helpers.
        int helperCount = UnityEngine.Random.Range(15, 50);

        return Enumerable.Range(0, helperCount).Select((infoIndex) =>
        {
            // 武将情報(種類)をランダムに選択
            Share.TroopsInformation troopsInfo = ShareUtils.GetAny(troopsInfos);
            
            // Level ranges over 1 to MaxLevel of the chosen kind, inclusive.
            int randomLevel = UnityEngine.Random.Range (1, troopsInfo.PLVMaster.MaxLevel + 1);
            
            int randomSkillLevel = 0;
            // When GetRandomBool(1, 1) is true the skill level is 1 to 5; otherwise it stays 0.
            if(ShareUtils.GetRandomBool(1, 1)) randomSkillLevel = UnityEngine.Random.Range (1, 6);        
            
            int randomCostume = 1;

            int randomWepunId = 0;
            // When GetRandomBool(1, 1) is true the helper gets a random weapon ID; otherwise 0.
            if(ShareUtils.GetRandomBool (1, 1)) randomWepunId = ShareUtils.GetAny(weaponInfos).WeaponId;
            
			// The player name is a fixed prefix plus the helper's 1-based index. Player rank is 1
			// to 999, and the next value is drawn from 1 to 99.
			return new Share.HelperTroopsData(
				0, 								//!< マルチプレーは未実装のため0を指定	
	            0,                              //!< 同じく、こちらも未実装
				troopsInfo.PLVMaster.TroopsID,	//!< 種
				randomLevel,					//!< 出し武将レベル	
				randomSkillLevel,				//!< 出し武将のスキルレベル	
				randomCostume,					//!< 出し武将のコスチュームID	
				randomWepunId,					//!< 出し武将の武器ID	
				ShareUtils.GetRandomBool(1, 1),	//!< フレンドかどうか	
				"プレーヤー" + (infoIndex + 1),	//!< 出し武将プレイヤーの名前	
				UnityEngine.Random.Range(1, 1000),		//!< 出し武将プレイヤーのランク	
				UnityEngine.Random.Range(1, 100),
				DateTime.Now
			);
		}).ToArray();
	}

    /// <summary>
    /// 経験値テーブル情報をダミー生成する
    /// </summary>
    /// <param name="troopsLevelParameterCount"></param>
    /// <returns></returns>
    public static int[] GenDummyTroopsExpTable(int troopsLevelParameterCount = 100)
    {
        // A count below 1 is raised to 1, so the table always has at least the level-1 entry of 0.
        if (troopsLevelParameterCount < 1)
        {
            troopsLevelParameterCount = 1;
        }

        // Element i − 1 holds the exp for level i.
        IEnumerable<int> range = Enumerable.Range(1, troopsLevelParameterCount);

        return range.Select(i =>
        {
            if (i == 1)
            {
                return 0;
            }
            else if (i <= 10)
            {
                // Levels 2 to 10 need level × 100, so level 10 needs 1000.
                return i * GENERATE_CONDITION_COUNT;
            }
            else
            {
                // From level 11 on, each level adds 500: level 11 needs 1500, and level 100 needs
                // 1000 + 90 × 500 = 46000.
                return 1000 + ((i - 10) * 500);
            }
        }).ToArray();
    }

    /// <summary>
    /// 武将経験値情報（TroopsLevelParameterInformation）をダミー生成する
    /// </summary>
    /// <param name="troopsLevelParameterCount"></param>
    /// <returns></returns>
    public static Share.TroopsLevelParameterInformation[] GenDummyTroopsLevelParameterInfos(int troopsLevelParameterCount = 100)
    {
        List<Share.TroopsLevelParameterInformation> returnValue = new List<Share.TroopsLevelParameterInformation>();

        // One full set of levels is produced for every LEVEL_TYPE value, giving (number of types)
        // × (level count) entries.
        Share.LEVEL_TYPE[] attributeValues = ShareUtils.GetEnumValues<Share.LEVEL_TYPE>();
        int[] expTable = GenDummyTroopsExpTable(troopsLevelParameterCount);
        // Takes the count from the table so that a clamped input (0 becomes 1) still matches the
        // indexing below.
        troopsLevelParameterCount = expTable.Length;

        foreach (Share.LEVEL_TYPE type in attributeValues)
        {
            for (int i = 1; i <= troopsLevelParameterCount; ++i)
            {
                Share.TroopsLevelParameterInformation parameterInfo = new Share.TroopsLevelParameterInformation();

                parameterInfo.LevelType     = type;
                parameterInfo.Level         = i;
                parameterInfo.Exp           = expTable[i - 1];

                returnValue.Add(parameterInfo);
            }
        }

        return returnValue.ToArray();
    }

    /// <summary>
    /// ガーディアン情報をマスターデータから生成する
    /// </summary>
    /// <returns></returns>
    public static Share.GuardianInformation[] GenDummyGuardianInfos()
    {
        GameDataHolder holder = GameDataHolder.Instance;
        // Init expands the master data before the guardian table is read.
        holder.Init();

        return holder.GetGuardianInfosFromMasterData();
    }

    /// <summary>
    /// ガーディアンデータをダミー生成する
    /// </summary>
    /// <param name="guardianInfos"></param>
    /// <returns></returns>
    public static Share.GuardianData[] GenDummyGuardianDataSet(Share.GuardianInformation[] guardianInfos)
    {
        // Like the troops generators, a missing or empty table logs an error and returns null.
        if (guardianInfos == null || guardianInfos.Length == 0)
        {
            Debug.LogError("ガーディアン情報が存在しないため、ガーディアンデータの作成ができません。");
            return null;
        }

        // Creates 5 to 100 guardians with sequential UIDs starting at 1.
        return Enumerable.Range(0, UnityEngine.Random.Range(5, 101)).Select((i) =>
        {
            int uid = i + 1;
            Share.GuardianInformation info = ShareUtils.GetAny(guardianInfos);
            int guardianId = info.GuardianID;
            Share.GuardianParameterInformation paramInfo = GenDummyGuardianParamInfo(info);

            return new Share.GuardianData(uid, guardianId, paramInfo);
        }).ToArray();
    }

    /// <summary>
    /// ガーディアンのパラメータ情報をダミー生成する
    /// </summary>
    /// <param name="guardianInfo"></param>
    /// <returns></returns>
    public static Share.GuardianParameterInformation GenDummyGuardianParamInfo(Share.GuardianInformation guardianInfo)
    {
        // Enum values are collected as ints so that a skill ID can be picked as value + 1,
        // matching the IDs made by GenDummyGuardianSkillParamInfos.
        int[] skillTypes = ShareUtils.GetEnumValues<Share.GUARDIAN_SKILL_TYPE>().Select((type) => (int)type).ToArray();

        Share.ELEMENT_TYPE element = guardianInfo.ElementType;
        // HP 10000–500000, attack 1000–5000, level 1–10; the personality excludes the enum's
        // default value.
        int hp = UnityEngine.Random.Range(10000, 500001);
        int attack = UnityEngine.Random.Range(1000, 5001);
        int level = UnityEngine.Random.Range(1, 11);
        Share.PERSONALITY personality = ShareUtils.GetEnumAny<Share.PERSONALITY>(new Share.PERSONALITY[] { default(Share.PERSONALITY) });

        // Four skill slots; the first 1 to 4 are filled and the rest stay 0. The same skill can be
        // drawn more than once.
        int[] skillIds = new int[4];
        int skillCount = UnityEngine.Random.Range(1, 5);
        for (int i = 0; i < skillCount; ++i)
        {
            skillIds[i] = ShareUtils.GetAny(skillTypes) + 1;
        }

        bool isLocked = UnityEngine.Random.Range(0, 2) != 0;

        // Element comes from the guardian information; the adjustment comes from
        // GuardianAdjustmentInformation.NewRand.
        return new Share.GuardianParameterInformation(element, hp, attack, level, personality, isLocked, skillIds, Share.GuardianAdjustmentInformation.NewRand(), Share.GUARDIAN_TYPE.GP);
    }

    /// <summary>
    /// 防衛情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.DefenseInformation GenDummyDefenseInfo(Share.CastleData castleData, Share.TroopsData[] troopsDataSet, Share.GuardianData[] guardianDataSet)
    {
        // Wall 0 holds a random guardian's UID with five empty troop slots and no troops.
        Share.CastleWallInformation guardianWall = new Share.CastleWallInformation(0, ShareUtils.GetAny(guardianDataSet).UID, new int[5], -1);
        // Walls 1 and 2 are filled separately, each with its own duplicate guard, so one troop
        // kind can appear in both walls.
        Share.CastleWallInformation firstWall = GenDummyCastleWallInfo(1, castleData, troopsDataSet);
        Share.CastleWallInformation secondWall = GenDummyCastleWallInfo(2, castleData, troopsDataSet);
        // Defense power ranges from 1,000,000 to 9,999,998.
        int defensePower = UnityEngine.Random.Range(1000000, 9999999);

        return new Share.DefenseInformation(guardianWall, firstWall, secondWall, defensePower);
    }

    /// <summary>
    /// 城壁情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.CastleWallInformation GenDummyCastleWallInfo(int wallIndex, Share.CastleData castleData, Share.TroopsData[] troopsDataSet)
    {
        int populationSum = 0;
        List<int> collectTroopsIdGuard = new List<int>();
        List<int> troopsUids = new List<int>();
        // Each wall gets half of the castle's defense population.
        int populationMax = castleData.DefensePopulationMax / 2;

        // Tries to fill 3 to 5 slots.
        int troopsCount = UnityEngine.Random.Range(3, 6);
        for (int i = 0; i < troopsCount; ++i)
        {
            int loopCount = 0;

            while (loopCount < GENERATE_CONDITION_COUNT)
            {
                ++loopCount;

                Share.TroopsData troopsData = ShareUtils.GetAny(troopsDataSet);

                // A candidate that would pass the population limit, or whose troop kind is already
                // on this wall, is skipped, and the loop tries again up to 100 times.
                bool populationOver = populationMax < populationSum + troopsData.PLVMaster.UsePopulation;

                if (populationOver || collectTroopsIdGuard.Any((c) => c == troopsData.PLVMaster.TroopsID))
                {
                    continue;
                }

                collectTroopsIdGuard.Add(troopsData.PLVMaster.TroopsID);
                troopsUids.Add(troopsData.UID);
                populationSum += troopsData.PLVMaster.UsePopulation;

                break;
            }

            // When the guard count still equals i, this slot found nothing, so filling stops. For
            // example, with 4 planned slots, a failed third slot (i = 2) leaves the count at 2 and
            // the wall ends with 2 troops.
            if (collectTroopsIdGuard.Count == i)
            {
                break;
            }
        }

        // 0 in the second argument marks a troops wall with no guardian.
        return new Share.CastleWallInformation(wallIndex, 0, troopsUids.ToArray(), -1);
    }

    /// <summary>
    /// ショップの聖霊石情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.ShopItemData[] GetDummyShopJewelInfos()
    {
        // Seven fixed jewel packs. The bracketed hex codes with a closing [-] are colour markup in
        // the display text.
        return new Share.ShopJewelItemData[]
        {
            new Share.ShopJewelItemData("1", "聖霊石\u3000100個", 100, 0, 100, "初回購入キャンペーンでさらに[FFFF00]100[-]個プレゼント", "初回だけ", "FFFF00", 100, 1, 0),
            new Share.ShopJewelItemData("2", "聖霊石\u3000500個 + おまけ 100個", 500, 100, 500, string.Empty, string.Empty, string.Empty, 0, 0, 0),
            new Share.ShopJewelItemData("3", "聖霊石\u30001000個 + おまけ 250個", 1000, 250, 1000, string.Empty, string.Empty, string.Empty, 0, 0, 0),
            new Share.ShopJewelItemData("4", "聖霊石\u30001500個 + おまけ 400個", 1500, 400, 1500, string.Empty, string.Empty, string.Empty, 0, 0, 0),
            new Share.ShopJewelItemData("5", "聖霊石\u30003000個 + おまけ 1000個", 3000, 1000, 3000, string.Empty, string.Empty, string.Empty, 0, 0, 0),
            new Share.ShopJewelItemData("6", "聖霊石\u30005000個 + おまけ 1900個", 5000, 1900, 5000, string.Empty, string.Empty, string.Empty, 0, 0, 0),
            new Share.ShopJewelItemData("7", "聖霊石\u30009800個 + おまけ 4200個", 9800, 4200, 9800, "キャンペーンでさらに[FFFF00]1000個[-]プレゼント", "[FFFF00]残り\n{0}回[-]!", "FFFF00", 1000, 3, 0),
        };
    }

    /// <summary>
    /// ショップの人口回復情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.ShopItemData[] GetDummyShopPopulationInfos()
    {
        // Two fixed population recovery options, at 50% and 100%.
        return new Share.ShopItemData[]
        {
            new Share.ShopItemData("5", "人口\u300050%", 50, 50, -1, 0),
            new Share.ShopItemData("10", "人口\u3000100%", 100, 100, 1, 1),
        };
    }

    /// <summary>
    /// ショップのスタミナ情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.ShopItemData[] GetDummyShopStaminaInfos()
    {
        // Two fixed stamina options.
        return new Share.ShopItemData[]
        {
            new Share.ShopItemData("1", "スタミナ", 10, 10, -1, 0),
            new Share.ShopItemData("10", "スタミナ", 100, 100, 1, 1),
        };
    }

    /// <summary>
    /// ショップのゴールド情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.ShopItemData[] GetDummyShopGoldInfos()
    {
        // Twelve gold tiers. Every entry uses the same ID string "1", so only their position and
        // values tell them apart.
        return new Share.ShopItemData[]
        {
            new Share.ShopItemData("1", "ゴールド\u3000100", 100, 10, 0, 0),
            new Share.ShopItemData("1", "ゴールド\u3000200", 200, 20, 0, 0),
            new Share.ShopItemData("1", "ゴールド\u3000500", 500, 50, 0, 0),
            new Share.ShopItemData("1", "ゴールド\u30001,000", 1000, 100, 0, 0),
            new Share.ShopItemData("1", "ゴールド\u30005,000", 5000, 500, 0, 0),
            new Share.ShopItemData("1", "ゴールド\u300010,000", 10000, 1000, 0, 0),
            new Share.ShopItemData("1", "ゴールド\u300050,000", 50000, 5000, 0, 0),
            new Share.ShopItemData("1", "ゴールド\u3000100,000", 100000, 10000, 0, 0),
            new Share.ShopItemData("1", "ゴールド\u30001,000,000", 1000000, 100000, 0, 0),
            new Share.ShopItemData("1", "ゴールド\u300010,000,000", 10000000, 200000, 0, 0),
            new Share.ShopItemData("1", "ゴールド\u3000100,000,000", 100000000, 300000, 0, 0),
            new Share.ShopItemData("1", "ゴールド\u3000500,000,000", 500000000, 400000, 0, 0),
        };
    }

    /// <summary>
    /// ショップのVSメダル情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.ShopItemData[] GetDummyShopVsMedalInfos()
    {
        // Three VS medal packs, priced at 50 per medal.
        return new Share.ShopItemData[]
        {
            new Share.ShopItemData("1", "VSメダル\u30001枚", 1, 50, -1, 1),
            new Share.ShopItemData("2", "VSメダル\u30002枚", 2, 100, -1, 0),
            new Share.ShopItemData("3", "VSメダル\u30003枚", 3, 150, 2, 1),
        };
    }

    /// <summary>
    /// ショップの所持枠拡張情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.ShopStoreFrameData[] GetDummyShopExpansionStoreInfos()
    {
        // Storage expansion for troops (+5), items (+10) and guardians (+3), each at 100.
        return new Share.ShopStoreFrameData[]
        {
            new Share.ShopStoreFrameData("1", "武将 所持枠 +5", Share.ShopStoreFrameData.FRAME_TYPE.TROOPS, 5, 100),
            new Share.ShopStoreFrameData("2", "アイテム 所持枠 +10", Share.ShopStoreFrameData.FRAME_TYPE.ITEM, 10, 100),
            new Share.ShopStoreFrameData("3", "ガーディアン 所持枠 +3", Share.ShopStoreFrameData.FRAME_TYPE.GUARDIAN, 3, 100),
        };
    }

    /// <summary>
    /// ボーナスデータをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.BonusNpcData GenDummyBonusData()
    {
        Share.BONUS_TYPE bonusType;

        // A draw of 0 goes to default, so GOLD, CUT_PLANT_TIME and PRODUCTION_GRADE_RATE_UP each
        // have one chance in three.
        switch (UnityEngine.Random.Range(0, 3))
        {
            case 1:
                bonusType = Share.BONUS_TYPE.CUT_PLANT_TIME;
                break;
            case 2:
                bonusType = Share.BONUS_TYPE.PRODUCTION_GRADE_RATE_UP;
                break;
            default:
                bonusType = Share.BONUS_TYPE.GOLD;
                break;
        }

        // The value is 100 to 9999, except for CUT_PLANT_TIME, where it is 1 to 98.
        int bonusValue = UnityEngine.Random.Range(100, 10000);
        if (bonusType == Share.BONUS_TYPE.CUT_PLANT_TIME)
        {
            bonusValue = UnityEngine.Random.Range(1, 99);
        }

        // GOLD ends at creation time while the other two last 60 minutes; through the BonusNpcData
        // getter a stored GOLD bonus therefore reads as null once time moves on.
        DateTime endTime = ShareTime.NowTime;
        if (bonusType == Share.BONUS_TYPE.CUT_PLANT_TIME || bonusType == Share.BONUS_TYPE.PRODUCTION_GRADE_RATE_UP)
        {
            endTime = ShareTime.NowTime.AddMinutes(60);
        }

        // The rate is a float from 1.1 to 9.9, inclusive for the float Range overload, widened to
        // double.
        return new Share.BonusNpcData(bonusType, bonusValue, (double)UnityEngine.Random.Range(1.1f, 9.9f), endTime);
    }

    /// <summary>
    /// ボーナスNPC情報をダミー生成する
    /// オンライン時は空を返す
    /// </summary>
    /// <returns></returns>
    public static Share.BonusNpcData[] GenDummyBonusNpcInfos()
    {
        List<Share.BonusNpcData> bonusList = new List<Share.BonusNpcData>();

        // In online mode no dummy bonus is made and an empty array is returned.
        if (TelretiaOnlineProc.IsEnabled())
        {
            return bonusList.ToArray();
        }

        DateTime now = ShareTime.NowTime;
        // One untaken CUT_PLANT_TIME bonus with value 0 and rate 0.1, valid for 60 minutes.
        Share.BonusNpcData bonusData = new Share.BonusNpcData(Share.BONUS_TYPE.CUT_PLANT_TIME, 0, 0.1, now.AddMinutes(60));
        bonusData.status = Share.BONUS_STATUS.UNTAKEN;
        bonusList.Add(bonusData);

        return bonusList.ToArray();
    }

    /// <summary>
    /// フレンドデータをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.FriendData GenDummyFriendData(Share.TroopsInformation[] troopsInfos, Share.WeaponParameterInformation[] weaponInfos = null)
    {
        string[] names = new string[] { "TELRETIA", "レックス", "DALTALOR", "RS", "Brimenix" };

        DateTime today = DateTime.Today;
        // The last login falls between January 1 of the current year and the day before today, by
        // the rules of GenDummyDateTime.
        DateTime lastLoginDate = GenDummyDateTime(today.Year, 1, 1, today.Year, today.Month, today.Day - 1);

        Share.TroopsInformation troopsInfo = ShareUtils.GetAny(troopsInfos);

        int skillLevel = 0;
        int level = UnityEngine.Random.Range(1, troopsInfo.PLVMaster.MaxLevel + 1);
        // The skill level (1–4) is drawn only when a weapon table is given and the coin flip
        // passes; otherwise it stays 0.
        if (weaponInfos != null && ShareUtils.GetRandomBool(1, 1))
        {
            skillLevel = UnityEngine.Random.Range(1, 5);
        }

        int costumeId = 1;

        int weaponId = 0;
        if (weaponInfos != null && ShareUtils.GetRandomBool(1, 1))
        {
            weaponId = ShareUtils.GetAny(weaponInfos).WeaponId;
        }

        // The friend gets a random ID from 1 to int.MaxValue − 1, a name from the fixed list and a
        // rank from 1 to 998.
        return new Share.FriendData(UnityEngine.Random.Range(1, int.MaxValue), ShareUtils.GetAny(names), UnityEngine.Random.Range(1, 999), lastLoginDate, troopsInfo.PLVMaster.TroopsID, level, skillLevel, costumeId, ShareUtils.GetRandomBool(1, 1), weaponId);
    }

    /// <summary>
    /// メッセージデータをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.MessageData[] GenDummyMessageDataSet(Share.TroopsInformation[] troopsInfos, Share.GuardianInformation[] guardianInfos, Share.WeaponParameterInformation[] weaponInfos, Share.ItemMaterialParameterInformation[] weaponMaterialInfos, Share.ItemMaterialParameterInformation[] evolutionMaterialInfos, Share.TicketInformation[] ticketInfos)
    {
        bool[] boolTable = new bool[] { true, false };
        DateTime today = DateTime.Today;

        List<Share.MessageData> messageList = new List<Share.MessageData>();

        // Creates 0 to 59 messages, numbered by their index.
        foreach (int index in Enumerable.Range(0, UnityEngine.Random.Range(0, 60)))
        {
            bool isNew = ShareUtils.GetAny(boolTable);
            bool isReceived = ShareUtils.GetAny(boolTable);
            // A new message is never marked as received.
            if (isNew)
            {
                isReceived = false;
            }

            Share.MESSAGE_DATA_TYPE messageType = ShareUtils.GetEnumAny<Share.MESSAGE_DATA_TYPE>();

            // The message type then overrides the received flag: an attachment is always
            // unreceived and an already collected attachment is always received, whatever the
            // random draw said.
            switch (messageType)
            {
                case Share.MESSAGE_DATA_TYPE.TEXT_ONLY:
                    break;
                case Share.MESSAGE_DATA_TYPE.ATTACHMENT:
                    isReceived = false;
                    break;
                case Share.MESSAGE_DATA_TYPE.GOT_ATTACHMENT:
                    isReceived = true;
                    break;
            }

            string title = string.Empty;
            Share.ReceivedItemInformation receivedItem = null;

            // Only ATTACHMENT messages carry an item, and their title names its kind; every other
            // type gets a NONE title.
            if (messageType == Share.MESSAGE_DATA_TYPE.ATTACHMENT)
            {
                receivedItem = GenDummyReceivedItemInfo(troopsInfos, guardianInfos, weaponInfos, weaponMaterialInfos, evolutionMaterialInfos, ticketInfos);
                title = index + " メッセージタイトル: " + receivedItem.Kind.ToString();
            }
            else
            {
                title = index + " メッセージタイトル: NONE";
            }

            // Dates range from four months before today up to today, by the rules of
            // GenDummyDateTime.
            DateTime fromDate = today.AddMonths(-4);

            messageList.Add(new Share.MessageData(index, title, "testMsgBody.html", isNew, isReceived, GenDummyDateTime(fromDate.Year, fromDate.Month, fromDate.Day, today.Year, today.Month, today.Day), messageType, receivedItem));
        }

        return messageList.ToArray();
    }

    /// <summary>
    /// 受け取りアイテム情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.ReceivedItemInformation GenDummyReceivedItemInfo(Share.TroopsInformation[] troopsInfos, Share.GuardianInformation[] guardianInfos, Share.WeaponParameterInformation[] weaponInfos, Share.ItemMaterialParameterInformation[] weaponMaterialInfos, Share.ItemMaterialParameterInformation[] evolutionMaterialInfos, Share.TicketInformation[] ticketInfos)
    {
        int itemId = 0;
        int level = 0;
        int count = 0;

        // The item type never takes the enum's default value.
        Share.RECEIVED_ITEM_TYPE itemType = ShareUtils.GetEnumAny<Share.RECEIVED_ITEM_TYPE>(new Share.RECEIVED_ITEM_TYPE[] { default(Share.RECEIVED_ITEM_TYPE) });

        // Each type fills only the fields it uses, with level left at 0 except for troops and
        // crystals; a type not listed keeps ID, level and count at 0.
        switch (itemType)
        {
            case Share.RECEIVED_ITEM_TYPE.TROOPS:
                {
                    Share.TroopsInformation troopsInfo = ShareUtils.GetAny(troopsInfos);
                    itemId = troopsInfo.PLVMaster.TroopsID;
                    level = UnityEngine.Random.Range(1, troopsInfo.PLVMaster.MaxLevel + 1);
                    count = UnityEngine.Random.Range(1, 6);
                }
                break;
            case Share.RECEIVED_ITEM_TYPE.TICKET:
                {
                    Share.TicketInformation ticketInfo = ShareUtils.GetAny(ticketInfos);
                    itemId = ticketInfo.NoTicket;
                    count = UnityEngine.Random.Range(1, 10);
                }
                break;
            case Share.RECEIVED_ITEM_TYPE.WEAPON:
                {
                    Share.WeaponParameterInformation weaponInfo = ShareUtils.GetAny(weaponInfos);
                    itemId = weaponInfo.WeaponId;
                    count = UnityEngine.Random.Range(1, 6);
                }
                break;
            case Share.RECEIVED_ITEM_TYPE.CRYSTAL:
                {
                    Share.GuardianInformation guardianInfo = ShareUtils.GetAny(guardianInfos);
                    itemId = guardianInfo.GuardianID;
                    level = UnityEngine.Random.Range(1, 11);
                    count = UnityEngine.Random.Range(1, 3);
                }
                break;
            case Share.RECEIVED_ITEM_TYPE.WEAPON_MATERIAL:
                {
                    Share.ItemMaterialParameterInformation materialInfo = ShareUtils.GetAny(weaponMaterialInfos);
                    itemId = materialInfo.MaterialID;
                    count = UnityEngine.Random.Range(1, 5);
                }
                break;
            case Share.RECEIVED_ITEM_TYPE.EVOLUTION_MATERIAL:
                {
                    Share.ItemMaterialParameterInformation materialInfo = ShareUtils.GetAny(evolutionMaterialInfos);
                    itemId = materialInfo.MaterialID;
                    count = UnityEngine.Random.Range(1, 5);
                }
                break;
            case Share.RECEIVED_ITEM_TYPE.JEWEL:
            case Share.RECEIVED_ITEM_TYPE.GOLD:
            case Share.RECEIVED_ITEM_TYPE.FRIEND_POINT:
                // Currency types carry no ID, only a count of 1 to 999998.
                count = UnityEngine.Random.Range(1, 999999);
                break;
        }

        return new Share.ReceivedItemInformation(itemType, itemId, level, count);
    }

    /// <summary>
    /// ガチャデータをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static List<Share.GachaData> GenDummyGachaDataList(Share.TicketInformation[] ticketInfos)
    {
        // Eleven fixed gacha entries. The first two use the constructor that takes exec
        // information objects (a single pull at 500 and 11 pulls at 5000); the rest pass the pull
        // count and prices as numbers.
        return new List<Share.GachaData>()
        {
            new Share.GachaData(Share.GACHA_TYPE.EVENT, 1001, Share.GACHA_CONSUME_PT_TYPE.JEWEL, string.Empty, string.Empty, GenDummyGachaExecInfo(1, 500), GenDummyGachaExecInfo(11, 5000)),
            new Share.GachaData(Share.GACHA_TYPE.EVENT, 1002, Share.GACHA_CONSUME_PT_TYPE.JEWEL, "http://www.studio.example", string.Empty, GenDummyGachaExecInfo(1, 500), GenDummyGachaExecInfo(11, 5000)),
            new Share.GachaData(Share.GACHA_TYPE.EVENT, 1009, Share.GACHA_CONSUME_PT_TYPE.JEWEL, 11, 500, 5000, "http://www.studio.example", string.Empty),
            new Share.GachaData(Share.GACHA_TYPE.EVENT, 9999, Share.GACHA_CONSUME_PT_TYPE.JEWEL, 11, 300, 3000, "http://www.studio.example", string.Empty),
            new Share.GachaData(Share.GACHA_TYPE.RARE, 1010, Share.GACHA_CONSUME_PT_TYPE.JEWEL, 11, 100, 1000, string.Empty, string.Empty),
            new Share.GachaData(Share.GACHA_TYPE.RARE, 1003, Share.GACHA_CONSUME_PT_TYPE.JEWEL, 11, 500, 5000, string.Empty, string.Empty),
            new Share.GachaData(Share.GACHA_TYPE.RARE, 1004, Share.GACHA_CONSUME_PT_TYPE.JEWEL, 11, 500, 5000, string.Empty, string.Empty),
            new Share.GachaData(Share.GACHA_TYPE.TICKET, 1005, Share.GACHA_CONSUME_PT_TYPE.TICKET, 10, 1, 10, string.Empty, string.Empty),
            new Share.GachaData(Share.GACHA_TYPE.TICKET, 1006, Share.GACHA_CONSUME_PT_TYPE.TICKET, 10, 1, 10, string.Empty, string.Empty),
            new Share.GachaData(Share.GACHA_TYPE.FRIEND, 1007, Share.GACHA_CONSUME_PT_TYPE.FRIEND_POINT, 11, 200, 2200, string.Empty, string.Empty),
            new Share.GachaData(Share.GACHA_TYPE.FRIEND, 1008, Share.GACHA_CONSUME_PT_TYPE.FRIEND_POINT, 11, 200, 2000, string.Empty, string.Empty),
        };
    }

    /// <summary>
    /// ガチャ実行情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.GachaExecInformation GenDummyGachaExecInfo(int execCount, int price)
    {
        string description = string.Empty;

        // The loop bound is drawn again on every check, so the number of lines is not one uniform
        // draw: a second line appears only if a fresh draw in 0–4 is above 1. The bound never
        // exceeds 4, so the four cases cover every line.
        for (int i = 0; i < UnityEngine.Random.Range(0, 5); ++i)
        {
            // Lines after the first are separated by a newline.
            if (i != 0)
            {
                description += "\n";
            }

            // When GetRandomBool(1, 1) is true, the line is wrapped in a red colour tag that the
            // [-] below closes.
            bool isColored = ShareUtils.GetRandomBool(1, 1);
            if (isColored)
            {
                description += "[ff0000]";
            }

            switch (i)
            {
                case 0: description += "iiあいう\u3000\u3000\u3000\u3000\u3000\u3000\u3000"; break;
                case 1: description += "iiiiあいう"; break;
                case 2: description += "iiiiiiあいうあいう\u3000\u3000"; break;
                case 3: description += "iiiiiiiiいうあいうあい"; break;
            }

            if (isColored)
            {
                description += "[-]";
            }
        }

        // Only the pull count, the price and the description vary; the other values are fixed.
        return new Share.GachaExecInformation(execCount, price, -1, 0f, 0f, 0, description, 0L);
    }

    /// <summary>
    /// ホームバナー情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.HomeBannerInformation[] GenDummyHomeBannerInfos()
    {
        // Banner IDs run from 1 to 14.
        int[] bannerIds = Enumerable.Range(1, 14).Select((id) => id).ToArray();
        // Picks 1 to 14 of those IDs through GetAnyRandom with its third argument false.
        int[] selectedIds = ShareUtils.GetAnyRandom(bannerIds, UnityEngine.Random.Range(1, 15), false);

        return selectedIds.Select((bannerId, index) =>
        {
            // The banner's position in the result becomes its index. It starts now and ends 1000
            // years later, and its type excludes the enum's default value.
            return new Share.HomeBannerInformation(index, ShareUtils.GetEnumAny<Share.HomeBannerType>(new Share.HomeBannerType[] { default(Share.HomeBannerType) }), ShareTime.NowTime, ShareTime.NowTime.AddYears(1000), UnityEngine.Random.Range(1, 1000), string.Empty, bannerId);
        }).ToArray();
    }

    /// <summary>
    /// ホーム情報をダミー生成する
    /// </summary>
    /// <param name="isFriendVillage"></param>
    /// <returns></returns>
    public static Share.HomeInformation[] GenDummyHomeInfos(bool isFriendVillage)
    {
        // A friend's village uses info types 10 to 14 and the player's own home uses 1 to 4; each
        // int is cast straight to HomeInfoType.
        int firstType = isFriendVillage ? 10 : 1;
        int lastType = isFriendVillage ? 14 : 4;
        int typeCount = lastType - firstType + 1;

        return Enumerable.Range(firstType, typeCount).Select((type) =>
        {
            Share.HomeInfoType infoType = (Share.HomeInfoType)type;
            DateTime now = ShareTime.NowTime;

            // The type name doubles as the label, and each entry ends 10 to 60 minutes from now.
            return new Share.HomeInformation(infoType, infoType.ToString(), now, now.AddMinutes(UnityEngine.Random.Range(10, 61)));
        }).ToArray();
    }

    /// <summary>
    /// 指定期間内の日時をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static DateTime GenDummyDateTime(int fromYear, int fromMonth, int fromDay, int toYear, int toMonth, int toDay)
    {
        // Narrows the range from the outside in: year, then month within that year's bounds, then
        // day within that month's bounds.
        int year = UnityEngine.Random.Range(fromYear, toYear + 1);

        int minMonth = (year == fromYear) ? fromMonth : 1;
        // Range's upper bound is exclusive, hence 13 and toMonth + 1. For example, 2014-08-01 to
        // 2014-08-31 gives year 2014 and month Range(8, 9) = 8.
        int maxMonth = (year < toYear) ? 13 : toMonth + 1;
        int month = UnityEngine.Random.Range(minMonth, maxMonth);

        int daysInMonth = DateTime.DaysInMonth(year, month);

        // The start day applies only in the start year's start month; every other month starts at
        // day 1.
        int minDay = (year == fromYear && fromMonth == month) ? fromDay : 1;
        // The end day is capped at the length of the month, so an end date of September 31 becomes
        // 30, as in the call from GenDummyPvpRankingInfo.
        int maxDay = (year == toYear && month == toMonth) ? Mathf.Min(toDay, daysInMonth) : daysInMonth;
        int day = UnityEngine.Random.Range(minDay, maxDay);

        int hour = UnityEngine.Random.Range(0, 24);
        int minute = UnityEngine.Random.Range(0, 60);
        int second = UnityEngine.Random.Range(0, 60);

        return new DateTime(year, month, day, hour, minute, second);
    }

    /// <summary>
    /// ログインボーナス情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.LoginBonusInformation GenDummyLoginBonusInfo(Share.TroopsInformation[] troopsInfos, Share.TicketInformation[] ticketInfos, Share.WeaponParameterInformation[] weaponInfos, Share.GuardianInformation[] guardianInfos, Share.ItemMaterialParameterInformation[] weaponMaterialInfos, Share.ItemMaterialParameterInformation[] evolutionMaterialInfos)
    {
        // Ten fixed bonus slots, one for each reward kind plus a second troops slot; the last
        // argument runs 1 to 10.
        Share.LoginBonusItemInformation[] items = new Share.LoginBonusItemInformation[10];

        items[0] = new Share.LoginBonusItemInformation(Share.RECEIVED_ITEM_TYPE.TROOPS, ShareUtils.GetAny(troopsInfos).PLVMaster.TroopsID, 0, 1, 1);
        items[1] = new Share.LoginBonusItemInformation(Share.RECEIVED_ITEM_TYPE.TICKET, ShareUtils.GetAny(ticketInfos).NoTicket, 0, 1, 2);
        items[2] = new Share.LoginBonusItemInformation(Share.RECEIVED_ITEM_TYPE.WEAPON, ShareUtils.GetAny(weaponInfos).WeaponId, 0, 1, 3);
        // The crystal slot uses a fixed level of 5; the other item slots use 0.
        items[3] = new Share.LoginBonusItemInformation(Share.RECEIVED_ITEM_TYPE.CRYSTAL, ShareUtils.GetAny(guardianInfos).GuardianID, 5, 1, 4);
        items[4] = new Share.LoginBonusItemInformation(Share.RECEIVED_ITEM_TYPE.WEAPON_MATERIAL, ShareUtils.GetAny(weaponMaterialInfos).MaterialID, 0, 1, 5);
        items[5] = new Share.LoginBonusItemInformation(Share.RECEIVED_ITEM_TYPE.EVOLUTION_MATERIAL, ShareUtils.GetAny(evolutionMaterialInfos).MaterialID, 0, 1, 6);
        // Currency slots carry no ID and an amount of 1 to 999999.
        items[6] = new Share.LoginBonusItemInformation(Share.RECEIVED_ITEM_TYPE.JEWEL, 0, 0, UnityEngine.Random.Range(1, 1000000), 7);
        items[7] = new Share.LoginBonusItemInformation(Share.RECEIVED_ITEM_TYPE.GOLD, 0, 0, UnityEngine.Random.Range(1, 1000000), 8);
        items[8] = new Share.LoginBonusItemInformation(Share.RECEIVED_ITEM_TYPE.FRIEND_POINT, 0, 0, UnityEngine.Random.Range(1, 1000000), 9);
        items[9] = new Share.LoginBonusItemInformation(Share.RECEIVED_ITEM_TYPE.TROOPS, ShareUtils.GetAny(troopsInfos).PLVMaster.TroopsID, 0, 1, 10);

        // Ends with two separate draws from 1 to 10.
        return new Share.LoginBonusInformation(false, UnityEngine.Random.Range(1, 11), UnityEngine.Random.Range(1, 11), items);
    }

    /// <summary>
    /// 武将データの新着フラグをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static int[] GenDummyTroopsDataNewFlag(Share.TroopsData[] troopsDataSet)
    {
        // Marks every troop as new by listing all of their UIDs.
        return troopsDataSet.Select((troopsData) => troopsData.UID).ToArray();
    }

    /// <summary>
    /// ガーディアンデータの新着フラグをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static int[] GenDummyGuardianDataNewFlag(Share.GuardianData[] guardianDataSet)
    {
        // Marks every guardian as new in the same way.
        return guardianDataSet.Select((guardianData) => guardianData.UID).ToArray();
    }

    /// <summary>
    /// PVP履歴データをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.PvpHistoryData[] GenDummyPvpHistoryData(Share.PVP_TYPE pvpType, int historyCount, Share.TroopsInformation[] troopsInfos, Share.GuardianInformation[] guardianInfos, Share.WeaponParameterInformation[] weaponInfos)
    {
        return Enumerable.Range(0, historyCount).Select((i) =>
        {
            bool isAttacker = ShareUtils.GetRandomBool(1, 1);
            bool isRead = ShareUtils.GetRandomBool(1, 1);
            string rivalName = ShareUtils.GetAny(new string[] { "ライバル１", "ライバル２", "ライバル3", "ライバル4" });
            Share.PVP_DEFENSE_RESULT defenseResult = ShareUtils.GetEnumAny<Share.PVP_DEFENSE_RESULT>();
            // The attack result is derived as 7 − defense result: a defense result of 1 gives 6,
            // and 3 gives 4. This relies on the numeric layout of both enums.
            Share.PVP_ATTACK_RESULT attackResult = (Share.PVP_ATTACK_RESULT)(6 - ((int)defenseResult - 1));
            // Rank points range from −9999 to 9999.
            int rankPoint = UnityEngine.Random.Range(-9999, 10000);
            DateTime battleDate = GenDummyDateTime(2013, 1, 31, 2014, 12, 31);
            int rivalRank = UnityEngine.Random.Range(1, 1000);
            int rivalLevel = UnityEngine.Random.Range(1, 1000);

            bool isStolen = ShareUtils.GetRandomBool(1, 1);
            // Gold and resources are stolen only when isStolen is true; otherwise both are 0.
            int stolenGold = isStolen ? UnityEngine.Random.Range(1, 10000000) : 0;
            int stolenResource = isStolen ? UnityEngine.Random.Range(1, 10000000) : 0;

            bool isRevenged = ShareUtils.GetRandomBool(1, 1);
            bool isRevengeable = ShareUtils.GetRandomBool(1, 1);
            bool isFriend = ShareUtils.GetRandomBool(1, 1);
            int battlePower = UnityEngine.Random.Range(10000, 1000000);
            int attackRate = UnityEngine.Random.Range(0, 101);
            int defenseRate = UnityEngine.Random.Range(0, 101);
            // Five attacking troops and three defense walls are generated for each entry.
            Share.TroopsData[] attackTroopsDataSet = GenDummyTroopsDataSetOfPvpHistoryData(troopsInfos, weaponInfos);
            int breakCount = UnityEngine.Random.Range(0, 4);
            Share.PvpHistoryData.DefenseData[] defenseDataSet = GenDummyDefenseOfPvpHistoryData(troopsInfos, guardianInfos, weaponInfos);

            return new Share.PvpHistoryData(pvpType, isAttacker, isRead, rivalName, defenseResult, attackResult, rankPoint, battleDate, rivalRank, rivalLevel, stolenGold, stolenResource, isRevenged, isRevengeable, isFriend, battlePower, attackRate, defenseRate, attackTroopsDataSet, breakCount, defenseDataSet);
        }).ToArray();
    }

    /// <summary>
    /// PVP履歴用の武将データをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.TroopsData[] GenDummyTroopsDataSetOfPvpHistoryData(Share.TroopsInformation[] troopsInfos, Share.WeaponParameterInformation[] weaponInfos)
    {
        // Always five troops, each of a random kind with a level from 1 to MaxLevel.
        return Enumerable.Range(1, 5).Select((i) =>
        {
            Share.TroopsInformation troopsInfo = ShareUtils.GetAny(troopsInfos);
            Share.TroopsData troopsData = new Share.TroopsData(troopsInfo.PLVMaster.TroopsID);

            troopsData.Level = UnityEngine.Random.Range(1, troopsInfo.PLVMaster.MaxLevel + 1);

            // When a weapon table is given and the coin flip passes, a random weapon is equipped.
            if (weaponInfos != null && ShareUtils.GetRandomBool(1, 1))
            {
                troopsData.EquipWeapon(ShareUtils.GetAny(weaponInfos));
            }

            return troopsData;
        }).ToArray();
    }

    /// <summary>
    /// PVP履歴用の防衛データをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.PvpHistoryData.DefenseData[] GenDummyDefenseOfPvpHistoryData(Share.TroopsInformation[] troopsInfos, Share.GuardianInformation[] guardianInfos, Share.WeaponParameterInformation[] weaponInfos)
    {
        // One of three walls holds the guardian and a different one gets the bonus; the bonus wall
        // is drawn again until it differs from the guardian wall.
        int guardianIndex = UnityEngine.Random.Range(0, 3);
        int bonusIndex = -1;

        while (true)
        {
            bonusIndex = UnityEngine.Random.Range(0, 3);

            if (bonusIndex != guardianIndex)
            {
                break;
            }
        }

        return Enumerable.Range(0, 3).Select((index) =>
        {
            Share.TroopsData[] troopsDataSet = null;
            Share.GuardianData guardianData = null;

            // For example, guardianIndex 1 with bonusIndex 0 gives wall 0 with troops and a bonus,
            // wall 1 with a guardian (UID 0) and wall 2 with troops only.
            if (guardianIndex == index)
            {
                Share.GuardianInformation guardianInfo = ShareUtils.GetAny(guardianInfos);
                guardianData = new Share.GuardianData(0, guardianInfo.GuardianID, GenDummyGuardianParamInfo(guardianInfo));
            }
            else
            {
                troopsDataSet = GenDummyTroopsDataSetOfPvpHistoryData(troopsInfos, weaponInfos);
            }

            int maxHp = UnityEngine.Random.Range(1000000, 10000000);

            int damage = 0;
            // Damage is 0 half the time, else 1,000,000 to 9,999,999.
            if (ShareUtils.GetRandomBool(1, 1))
            {
                damage = UnityEngine.Random.Range(1000000, 10000000);
            }

            int power = UnityEngine.Random.Range(10000, 1000000);

            // Damage rate is 0 half the time, else 0 to 99.
            int damageRate = ShareUtils.GetRandomBool(1, 1) ? 0 : UnityEngine.Random.Range(0, 100);

            Share.PvpHistoryData.AttackRate attackRate = GenDummyAttackRateOfPvpHistoryData();

            // Five flags of 0 or 1, one for each slot of the wall.
            int[] liveFlags = Enumerable.Range(0, 5).Select((i) => ShareUtils.GetRandomBool(1, 1) ? 1 : 0).ToArray();

            // Only the bonus wall gets a value, from 0 to 5; the others get −1.
            int bonusValue = (bonusIndex == index) ? UnityEngine.Random.Range(0, 6) : -1;

            return new Share.PvpHistoryData.DefenseData(troopsDataSet, guardianData, maxHp, damage, power, damageRate, attackRate, bonusValue, liveFlags);
        }).ToArray();
    }

    /// <summary>
    /// PVP履歴用の攻撃割合をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.PvpHistoryData.AttackRate GenDummyAttackRateOfPvpHistoryData()
    {
        // Seven independent rates, each from 0 to 1 inclusive under the float Range overload.
        return new Share.PvpHistoryData.AttackRate(
            UnityEngine.Random.Range(0f, 1f),
            UnityEngine.Random.Range(0f, 1f),
            UnityEngine.Random.Range(0f, 1f),
            UnityEngine.Random.Range(0f, 1f),
            UnityEngine.Random.Range(0f, 1f),
            UnityEngine.Random.Range(0f, 1f),
            UnityEngine.Random.Range(0f, 1f));
    }

    /// <summary>
    /// PVPランキング情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.PvpRankingInformation GenDummyPvpRankingInfo(Share.TroopsInformation[] troopsInfos, Share.GuardianInformation[] guardianInfos, Share.WeaponParameterInformation[] weaponInfos, Share.TicketInformation[] ticketInfos)
    {
        string[] rankingNames = new string[] { "都道府県", "東京", "北海道", "京都" };

        // Ranking type i + 1 gets filter depth i, so the first type has no area filters and the
        // fourth has three levels.
        Share.PvpRankingType[] rankingTypes = Enumerable.Range(0, rankingNames.Length).Select((i) => GenDummyPvpRankingType(i + 1, rankingNames[i], i)).ToArray();

        return new Share.PvpRankingInformation(
            UnityEngine.Random.Range(1, 100),
            Share.PVP_EXEC_STATE.RANKING,
            GenDummyDateTime(2014, 8, 1, 2014, 8, 31),
            GenDummyDateTime(2014, 9, 1, 2014, 9, 31),
            UnityEngine.Random.Range(1000, 10000),
            string.Empty,
            GenDummyRewardInfo(troopsInfos, guardianInfos, weaponInfos, ticketInfos),
            rankingTypes,
            30, 1, 1, 0);
    }

    /// <summary>
    /// PVPランキング種別をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.PvpRankingType GenDummyPvpRankingType(int rankingTypeId, string rankingName, int filterDepth)
    {
        Share.PvpFilter[] firstFilters = new Share.PvpFilter[0];
        Share.PvpFilter[] secondFilters = new Share.PvpFilter[0];
        Share.PvpFilter[] thirdFilters = new Share.PvpFilter[0];

        // Each level of depth adds another filter level; its labels are the area names with "_1",
        // "_2" or "_3" appended.
        if (1 <= filterDepth)
        {
            firstFilters = GenCityPvpFilter("_1");
        }
        if (2 <= filterDepth)
        {
            secondFilters = GenCityPvpFilter("_2");
        }
        if (3 <= filterDepth)
        {
            thirdFilters = GenCityPvpFilter("_3");
        }

        // Each ranking type offers 6 to 12 rank filters.
        return new Share.PvpRankingType(rankingTypeId, rankingName, UnityEngine.Random.Range(1, 100), GenDummyPvpRankingFilter(UnityEngine.Random.Range(6, 13)), firstFilters, secondFilters, thirdFilters, 0, 0);
    }

    /// <summary>
    /// PVPランキングの絞り込みをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.PvpRankingFilter[] GenDummyPvpRankingFilter(int filterCount = 6)
    {
        List<Share.PvpRankingFilter> filters = new List<Share.PvpRankingFilter>();

        // Slot 0 is always the player's own rank and slot 1 starts at rank 1.
        filters.Add(new Share.PvpRankingFilter(Share.RANKING_FETCH_TYPE.SELF, 0, "自分の順位"));
        filters.Add(new Share.PvpRankingFilter(Share.RANKING_FETCH_TYPE.FREE, 1, "1位～"));

        // Slots from 2 on start at (i − 1) × 100: a filterCount of 6 adds 100, 200, 300 and 400. A
        // count of 2 or less leaves only the two fixed slots.
        for (int i = 2; i < filterCount; ++i)
        {
            int rank = (i - 1) * 100;
            filters.Add(new Share.PvpRankingFilter(Share.RANKING_FETCH_TYPE.FREE, i, rank + "位～"));
        }

        return filters.ToArray();
    }

    /// <summary>
    /// 地域別のPVP絞り込みを生成する
    /// </summary>
    /// <returns></returns>
    public static Share.PvpFilter[] GenCityPvpFilter(string suffix = "")
    {
        // Filter IDs are 1-based positions in the area name list from ShareFactoryDB.
        return ShareFactoryDB.GetAreaNames().Select((areaName, index) => new Share.PvpFilter(index + 1, areaName + suffix)).ToArray();
    }

    /// <summary>
    /// PVPランキングデータをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.PvpRankingData[] GenDummyPvpRankingData(Share.TroopsInformation[] troopsInfos)
    {
        string[] rivalNames = new string[] { "ライバル1", "ライバル2", "ライバル3", "ライバル4", "ライバル5" };

        // Ranks 1 to 500, with the player always at rank 70.
        return Enumerable.Range(1, 500).Select((rank) =>
        {
            bool isSelf = rank == 70;
            string playerName = isSelf ? "自分自身" : ShareUtils.GetAny(rivalNames);

            return new Share.PvpRankingData(rank, UnityEngine.Random.Range(0, 10000), UnityEngine.Random.Range(1, 10000), playerName, UnityEngine.Random.Range(1, 1000), ShareUtils.GetAny(troopsInfos).PLVMaster.TroopsID, rank == 70);
        }).ToArray();
    }

    /// <summary>
    /// PVP報酬情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.PvpRewardInformation GenDummyRewardInfo(Share.TroopsInformation[] troopsInfos, Share.GuardianInformation[] guardianInfos, Share.WeaponParameterInformation[] weaponInfos, Share.TicketInformation[] ticketInfos)
    {
        // Fifteen tiers at 1000 to 15000 points, each with 1 to 6 items; Reverse puts the 15000
        // tier first.
        Share.PvpRewardData[] rewards = Enumerable.Range(1, 15).Select((i) =>
        {
            Share.PvpRewardItem[] items = Enumerable.Range(0, UnityEngine.Random.Range(1, 7)).Select((j) => GenDummyPvpRewardItem(troopsInfos, guardianInfos, weaponInfos, ticketInfos)).ToArray();

            return new Share.PvpRewardData(i * 1000, items);
        }).Reverse().ToArray();

        return new Share.PvpRewardInformation("testReward.html", rewards);
    }

    /// <summary>
    /// PVP報酬アイテムをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.PvpRewardItem GenDummyPvpRewardItem(Share.TroopsInformation[] troopsInfos, Share.GuardianInformation[] guardianInfos, Share.WeaponParameterInformation[] weaponInfos, Share.TicketInformation[] ticketInfos)
    {
        // Any value of the reward type can be drawn, and each case fills only the fields it uses.
        Share.PVP_REWARD_TYPE rewardType = ShareUtils.GetEnumAny<Share.PVP_REWARD_TYPE>();

        int itemId = 0;
        int level = 0;
        int count = 0;

        switch (rewardType)
        {
            case Share.PVP_REWARD_TYPE.TROOPS:
                {
                    Share.TroopsInformation troopsInfo = ShareUtils.GetAny(troopsInfos);
                    itemId = troopsInfo.PLVMaster.TroopsID;
                    level = UnityEngine.Random.Range(1, troopsInfo.PLVMaster.MaxLevel + 1);
                    count = UnityEngine.Random.Range(1, 100);
                }
                break;
            case Share.PVP_REWARD_TYPE.CRYSTAL:
                itemId = ShareUtils.GetAny(guardianInfos).GuardianID;
                // Crystal levels are 1 to 9 here, while the received-item generator allows 1 to
                // 10.
                level = UnityEngine.Random.Range(1, 10);
                count = UnityEngine.Random.Range(1, 10);
                break;
            case Share.PVP_REWARD_TYPE.WEAPON:
                itemId = ShareUtils.GetAny(weaponInfos).WeaponId;
                count = UnityEngine.Random.Range(1, 10);
                break;
            case Share.PVP_REWARD_TYPE.GOLD:
            case Share.PVP_REWARD_TYPE.JEWEL:
                count = UnityEngine.Random.Range(1, 1000000);
                break;
            case Share.PVP_REWARD_TYPE.FRIENDPOINT:
                count = UnityEngine.Random.Range(1, 10000);
                break;
            case Share.PVP_REWARD_TYPE.TICKET:
                itemId = ShareUtils.GetAny(ticketInfos).NoTicket;
                count = UnityEngine.Random.Range(1, 100);
                break;
        }

        return new Share.PvpRewardItem(rewardType, itemId, level, count);
    }

    /// <summary>
    /// PVP対戦相手をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.PvpPlayer[] GenDummyPvpPlayers()
    {
        // Reads troop kinds straight from ShareTroopsDB rather than through GameDataHolder.
        Share.TroopsInformation[] allTroopsInfos = ShareTroopsDB.Instance.GetInfos();
        Share.TroopsInformation[] usableTroopsInfos = allTroopsInfos.Where((info) => info.PLVMaster.TroopsID <= 9999).ToArray();

        string[] names = new string[] { "TELRETIA", "れっくす", "レックス", "ムゲンナイツ", "むげんないつ" };

        // Creates 10 to 99 opponents; half of them have no clan (−1), the rest a clan UID from 1
        // to 9999.
        return Enumerable.Range(0, UnityEngine.Random.Range(10, 100)).Select((i) =>
        {
            int dummyClanUID = ShareUtils.GetRandomBool(1, 1) ? -1 : UnityEngine.Random.Range(1, 10000);

            return new Share.PvpPlayer(UnityEngine.Random.Range(1, int.MaxValue), UnityEngine.Random.Range(1, int.MaxValue), ShareUtils.GetAny(names), UnityEngine.Random.Range(10, 999), ShareUtils.GetAny(usableTroopsInfos).PLVMaster.TroopsID, UnityEngine.Random.Range(500, 1001), dummyClanUID, false, false);
        }).ToArray();
    }

    /// <summary>
    /// レイド情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.RaidInfoData GenDummyRaidInfoData(Share.RAID_MODE raidMode, Share.RAID_STATUS raidStatus = Share.RAID_STATUS.APPEARING)
    {
        // Only the NORMAL and RAID modes produce data; any other mode returns null.
        if (raidMode == Share.RAID_MODE.NORMAL)
        {
            // Times are now, now + 1 day and now + 2 days for both the event and the boss; the
            // long values are fixed, and the boss level is 1 here.
            return new Share.RaidInfoData(raidStatus, Share.RAID_MODE.NORMAL, false, 1, 100000, 0,
                DateTime.Now, DateTime.Now + TimeSpan.FromDays(1), DateTime.Now + TimeSpan.FromDays(2), string.Empty,
                DateTime.Now, DateTime.Now + TimeSpan.FromDays(1), DateTime.Now + TimeSpan.FromDays(2), 3,
                100000L, 61439L, 127L, 97L, 39051L, 1, ShareUtils.GetRandomBool(1, 1),
                "ドレイク討伐", "ステージ名", "イベント終了まで", "ボスを全て討伐しました！", "ボスが再襲来しています！", false);
        }

        if (raidMode == Share.RAID_MODE.RAID)
        {
            // Raid mode uses larger fixed HP values and a boss level from 1 to 109.
            return new Share.RaidInfoData(raidStatus, Share.RAID_MODE.RAID, false, 1, 700000, 0,
                DateTime.Now, DateTime.Now + TimeSpan.FromDays(1), DateTime.Now + TimeSpan.FromDays(2), string.Empty,
                DateTime.Now, DateTime.Now + TimeSpan.FromDays(1), DateTime.Now + TimeSpan.FromDays(2), 3,
                315000000000000L, 150000000000000L, 32453600L, 123456L, 39051L, UnityEngine.Random.Range(1, 110), ShareUtils.GetRandomBool(1, 1),
                "メカ幸子登場", "ステージ名", "イベント終了まで", "ボスを全て討伐しました！", "ボスが再襲来しています！", false);
        }

        return null;
    }

    /// <summary>
    /// レイド報酬データをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.RaidRewardData GenDummyRaidRewardData(Share.TroopsInformation[] troopsInfos, Share.GuardianInformation[] guardianInfos, Share.WeaponParameterInformation[] weaponInfos, Share.TicketInformation[] ticketInfos)
    {
        // Builds the serializable form first and converts it, so the values pass through the same
        // string-and-parse path as data read from the asset.
        return GenDummySerializableRaidRewardData(troopsInfos, guardianInfos, weaponInfos, ticketInfos).toRaidRewardData();
    }

    /// <summary>
    /// シリアライズ可能なレイド報酬データをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static SerializableRaidRewardData GenDummySerializableRaidRewardData(Share.TroopsInformation[] troopsInfos, Share.GuardianInformation[] guardianInfos, Share.WeaponParameterInformation[] weaponInfos, Share.TicketInformation[] ticketInfos)
    {
        // Fifteen reward tiers at 10 to 150 points, each with 1 to 6 PvP reward items; Reverse
        // puts the 150 tier first.
        SerializableRaidUserRewardInfo[] userRewards = Enumerable.Range(1, 15).Select((i) =>
        {
            Share.PvpRewardItem[] items = Enumerable.Range(0, UnityEngine.Random.Range(1, 7)).Select((j) => GenDummyPvpRewardItem(troopsInfos, guardianInfos, weaponInfos, ticketInfos)).ToArray();

            return new SerializableRaidUserRewardInfo(i * 10L, items);
        }).Reverse().ToArray();

        return new SerializableRaidRewardData(Share.RAID_STATUS.APPEARING, Share.RAID_MODE.NORMAL, 0, 0, 0, DateTime.Now, DateTime.Now + TimeSpan.FromDays(1), 0, 127L, 39L, userRewards, "http://www.yahoo.co.jp", "http://google.com");
    }

    /// <summary>
    /// レイドランキングデータをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.RaidRankingData GenDummyRaidRankingData(Share.RaidRankingInfo[] rankingInfos, int offset)
    {
        // The page size stays at 70 and the rank filters at 6; only the entries and offset vary.
        return new Share.RaidRankingData(Share.RAID_STATUS.APPEARING, Share.RAID_MODE.NORMAL, 0, 0, 0, ShareTime.NowTime, ShareTime.NowTime + TimeSpan.FromDays(1), "http://www.google.com", 1, "全国ランキング", 70, GenDummyRaidRankingFilter(6), rankingInfos, offset);
    }

    /// <summary>
    /// リクエスト内容に応じたレイドランキングデータをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.RaidRankingData GenDummyRaidRankingData(Share.RaidGetRankingPostData postData, Share.RaidRankingInfo[] rankingInfos)
    {
        int offset = postData.Offset;

        // SELF requests centre the page on the player: the offset becomes the player's index − 70,
        // clamped at 0. With the player at index 59 (rank 60 from GenDummyRaidRankingInfo), the
        // offset is 0.
        if (postData.FetchType == Share.RANKING_FETCH_TYPE.SELF)
        {
            int selfIndex = kgLinq.kgIndexOf(rankingInfos, (info) => info.IsSelf);

            // With no player entry, an empty page at offset 0 is returned.
            if (selfIndex == -1)
            {
                return GenDummyRaidRankingData(new Share.RaidRankingInfo[0], 0);
            }

            offset = Mathf.Clamp(selfIndex - 70, 0, int.MaxValue);
        }
        else
        {
            // For FREE requests, page 0 jumps to the entry of rank (FilterValue − 1) × 100, page 1
            // moves back 100 and page 2 moves forward 100. Any other page keeps the requested
            // offset.
            switch (postData.Page)
            {
                case 0:
                    // FilterValue 3 looks for rank 200. FilterValue 1 looks for rank 0, which no
                    // entry has, so the index is −1 and the clamp below turns it into 0.
                    offset = kgLinq.kgIndexOf(rankingInfos, (info) => info.Rank == (postData.FilterValue - 1) * 100);
                    break;
                case 1:
                    offset = postData.Offset - 100;
                    break;
                case 2:
                    {
                        int nextOffset = postData.Offset + 100;
                        // Moving forward happens only while the new offset is still inside the
                        // list; otherwise the offset stays where the request put it.
                        if (nextOffset < rankingInfos.Length)
                        {
                            offset = nextOffset;
                        }
                    }
                    break;
            }
        }

        // The clamp covers both a failed lookup and moving back past the start.
        if (offset < 0)
        {
            offset = 0;
        }

        // Returns up to 100 entries from the offset on; the last page can be shorter.
        Share.RaidRankingInfo[] pageInfos = rankingInfos.Skip(offset).Take(100).ToArray();

        return GenDummyRaidRankingData(pageInfos, offset);
    }

    /// <summary>
    /// レイドランキングの絞り込みをダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.RaidRankingFilter[] GenDummyRaidRankingFilter(int filterCount)
    {
        List<Share.RaidRankingFilter> filters = new List<Share.RaidRankingFilter>();

        // Same layout as GenDummyPvpRankingFilter: the player's own rank, rank 1, then steps of
        // 100.
        filters.Add(new Share.RaidRankingFilter(Share.RANKING_FETCH_TYPE.SELF, 0, "自分の順位"));
        filters.Add(new Share.RaidRankingFilter(Share.RANKING_FETCH_TYPE.FREE, 1, "1位～"));

        for (int i = 2; i < filterCount; ++i)
        {
            int rank = (i - 1) * 100;
            filters.Add(new Share.RaidRankingFilter(Share.RANKING_FETCH_TYPE.FREE, i, rank + "位～"));
        }

        return filters.ToArray();
    }

    /// <summary>
    /// レイドランキング情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static Share.RaidRankingInfo[] GenDummyRaidRankingInfo(Share.TroopsInformation[] troopsInfos)
    {
        // 458 entries, with the player at rank 60 and rivals named by their rank.
        return Enumerable.Range(1, 458).Select((rank) =>
        {
            bool isSelf = rank == 60;
            string playerName = isSelf ? "自分自身" : "ライバル" + rank;

            return new Share.RaidRankingInfo(rank, UnityEngine.Random.Range(0, 1000000), UnityEngine.Random.Range(1, 10000), playerName, UnityEngine.Random.Range(1, 1000), ShareUtils.GetAny(troopsInfos).PLVMaster.TroopsID, isSelf);
        }).ToArray();
    }

    /// <summary>
    /// シリアライズ可能なレイドランキング情報をダミー生成する
    /// </summary>
    /// <returns></returns>
    public static SerializableRaidRankingInfo[] GenDummyRaidRankingInfo(Share.TroopsInformation[] troopsInfos, int rankingCount, int selfRank = 70)
    {
        // Serializable version with a given count; the player sits at selfRank, 70 unless given.
        return Enumerable.Range(1, rankingCount).Select((rank) =>
        {
            bool isSelf = rank == selfRank;
            string playerName = isSelf ? "自分自身" : "ライバル" + rank;

            return new SerializableRaidRankingInfo(rank, UnityEngine.Random.Range(0, 1000000), UnityEngine.Random.Range(1, 10000), playerName, UnityEngine.Random.Range(1, 1000), ShareUtils.GetAny(troopsInfos).PLVMaster.TroopsID, isSelf);
        }).ToArray();
    }

    [Serializable]
    public class ItemInfo
    {
        [SerializeField]
        private Share.WeaponParameterInformation[] weaponInfos;
        /// <summary>
        /// WeaponParamInfos and the other ...ParamInfos names below are read-only aliases of the
        /// same fields.
        /// </summary>
        public Share.WeaponParameterInformation[] WeaponInfos { get { return this.weaponInfos; } set { this.weaponInfos = value; } }
        public Share.WeaponParameterInformation[] WeaponParamInfos { get { return this.weaponInfos; } }

        [SerializeField]
        private Share.ItemMaterialParameterInformation[] weaponMaterialInfos;
        public Share.ItemMaterialParameterInformation[] WeaponMaterialInfos { get { return this.weaponMaterialInfos; } set { this.weaponMaterialInfos = value; } }

        [SerializeField]
        private Share.ItemMaterialParameterInformation[] evolutionMaterialInfos;
        public Share.ItemMaterialParameterInformation[] EvolutionMaterialInfos { get { return this.evolutionMaterialInfos; } set { this.evolutionMaterialInfos = value; } }

        [SerializeField]
        private Share.WeaponRecipeParameterInformation[] recipeInfos;
        public Share.WeaponRecipeParameterInformation[] RecipeInfos { get { return this.recipeInfos; } set { this.recipeInfos = value; } }

        [SerializeField]
        private Share.TicketInformation[] ticketInfos;
        public Share.TicketInformation[] TicketInfos { get { return this.ticketInfos; } set { this.ticketInfos = value; } }
        public Share.TicketInformation[] TicketParamInfos { get { return this.ticketInfos; } }
        public Share.ItemMaterialParameterInformation[] WeaponMaterialParamInfos { get { return this.weaponMaterialInfos; } }
        public Share.ItemMaterialParameterInformation[] EvolutionMaterialParamInfos { get { return this.evolutionMaterialInfos; } }
        public Share.WeaponRecipeParameterInformation[] WeaponRecipeParamInfos { get { return this.recipeInfos; } }
    }

    [Serializable]
    public class ItemStoreInfo
    {
        [SerializeField]
        private List<Share.ItemStoreData> weaponStoreList;
        public List<Share.ItemStoreData> WeaponStoreList { get { return this.weaponStoreList; } set { this.weaponStoreList = value; } }
        /// <summary>
        /// itemStoreList is another name for the weapon store list, not a separate list.
        /// </summary>
        public List<Share.ItemStoreData> itemStoreList { get { return this.weaponStoreList; } set { this.weaponStoreList = value; } }

        [SerializeField]
        private List<Share.CrystalParameterInformation> crystalStoreList;
        public List<Share.CrystalParameterInformation> CrystalStoreList { get { return this.crystalStoreList; } set { this.crystalStoreList = value; } }
        /// <summary>
        /// crystalList is another name for crystalStoreList.
        /// </summary>
        public List<Share.CrystalParameterInformation> crystalList { get { return this.crystalStoreList; } set { this.crystalStoreList = value; } }

        [SerializeField]
        public List<Share.ItemStoreData> weaponMaterialStoreList;
        public List<Share.ItemStoreData> WeaponMaterialStoreList { get { return this.weaponMaterialStoreList; } set { this.weaponMaterialStoreList = value; } }

        [SerializeField]
        public List<Share.ItemStoreData> evolutionMaterialStoreList;
        public List<Share.ItemStoreData> EvolutionMaterialStoreList { get { return this.evolutionMaterialStoreList; } set { this.evolutionMaterialStoreList = value; } }

        [SerializeField]
        public List<Share.ItemStoreData> ticketStoreList;
        public List<Share.ItemStoreData> TicketStoreList { get { return this.ticketStoreList; } set { this.ticketStoreList = value; } }
    }

    [Serializable]
    public class Factory
    {
        [SerializeField]
        public Share.CastleData castleData;
        /// <summary>
        /// castleData is a public field and also has a read-only property.
        /// </summary>
        public Share.CastleData CastleData { get { return this.castleData; } }

        [SerializeField]
        private Share.BarracksData barracksData;
        public Share.BarracksData BarracksData { get { return this.barracksData; } set { this.barracksData = value; } }

        [SerializeField]
        private Share.PlantData plantData;
        public Share.PlantData PlantData { get { return this.plantData; } set { this.plantData = value; } }

        [SerializeField]
        private Share.DefenseData defenseData;
        public Share.DefenseData DefenseData { get { return this.defenseData; } set { this.defenseData = value; } }
    }

    [Serializable]
    public class FlagsData
    {
        [SerializeField]
        private List<int> newTroopsUids;
        /// <summary>
        /// NewTroopsUids and NewWeaponIds have no setter; callers change those lists in place.
        /// </summary>
        public List<int> NewTroopsUids { get { return this.newTroopsUids; } }

        [SerializeField]
        private List<int> newGuardianUids;
        public List<int> NewGuardianUids { get { return this.newGuardianUids; } set { this.newGuardianUids = value; } }

        [SerializeField]
        private List<int> newWeaponIds;
        public List<int> NewWeaponIds { get { return this.newWeaponIds; } }

        [SerializeField]
        private List<int> newItemIds;
        public List<int> NewItemIds { get { return this.newItemIds; } set { this.newItemIds = value; } }
    }

    [Serializable]
    public class PvpData
    {
        [SerializeField]
        private Share.PvpHistoryData[] attackHistories;
        /// <summary>
        /// Attack and defense histories are kept apart.
        /// </summary>
        public Share.PvpHistoryData[] AttackHistories { get { return this.attackHistories; } set { this.attackHistories = value; } }

        [SerializeField]
        private Share.PvpHistoryData[] defenseHistories;
        public Share.PvpHistoryData[] DefenseHistories { get { return this.defenseHistories; } set { this.defenseHistories = value; } }
    }

    [Serializable]
    public class SerializableRaidInfoData
    {
        [SerializeField] private Share.RAID_STATUS status;
        [SerializeField] private Share.RAID_MODE mode;
        [SerializeField] private bool isFinished;
        [SerializeField] private int eventId;
        [SerializeField] private int maxHp;
        [SerializeField] private int damage;
        /// <summary>
        /// Times are kept as ShareTime and turned into DateTime on conversion.
        /// </summary>
        [SerializeField] private ShareTime startTime;
        [SerializeField] private ShareTime endTime;
        [SerializeField] private ShareTime closeTime;
        [SerializeField] private string bannerUrl;
        [SerializeField] private ShareTime bossStartTime;
        [SerializeField] private ShareTime bossEndTime;
        [SerializeField] private ShareTime bossCloseTime;
        [SerializeField] private int bossCount;
        /// <summary>
        /// These 64-bit values are kept as strings and parsed by toLong when converted.
        /// </summary>
        [SerializeField] private string bossMaxHp;
        [SerializeField] private string bossHp;
        [SerializeField] private string totalDamage;
        [SerializeField] private string myDamage;
        [SerializeField] private string rewardPoint;
        [SerializeField] private int bossLevel;
        [SerializeField] private bool isRescue;
        [SerializeField] private string eventName;
        [SerializeField] private string stageName;
        [SerializeField] private string remainLabel;
        [SerializeField] private string allDefeatedMessage;
        [SerializeField] private string reappearMessage;
        [SerializeField] private bool isRevival;

        public long toLong(string value)
        {
            // Commas are stripped before parsing, so "1,000,000" becomes 1000000. An empty or
            // non-numeric string makes long.Parse throw.
            return long.Parse(Regex.Replace(value, ",", string.Empty));
        }

        public Share.RaidInfoData toRaidInfoData()
        {
            // Builds a new RaidInfoData on every call; the argument order must match the
            // RaidInfoData constructor used in GenDummyRaidInfoData.
            return new Share.RaidInfoData(this.status, this.mode, this.isFinished, this.eventId, this.maxHp, this.damage,
                this.startTime.ToDateTime(), this.endTime.ToDateTime(), this.closeTime.ToDateTime(), this.bannerUrl,
                this.bossStartTime.ToDateTime(), this.bossEndTime.ToDateTime(), this.bossCloseTime.ToDateTime(), this.bossCount,
                toLong(this.bossMaxHp), toLong(this.bossHp), toLong(this.totalDamage), toLong(this.myDamage), toLong(this.rewardPoint),
                this.bossLevel, this.isRescue, this.eventName, this.stageName, this.remainLabel, this.allDefeatedMessage, this.reappearMessage, this.isRevival);
        }
    }

    [Serializable]
    public class SerializableRaidUserRewardInfo
    {
        [SerializeField]
        private string point;

        [SerializeField]
        private Share.PvpRewardItem[] rewardItems;

        public SerializableRaidUserRewardInfo(long point, Share.PvpRewardItem[] rewardItems)
        {
            // The point value is stored as a string and parsed back, with commas stripped, in
            // toRaidUserRewardInfo.
            this.point = point.ToString();
            this.rewardItems = rewardItems;
        }

        public Share.RaidUserRewardInfo toRaidUserRewardInfo()
        {
            return new Share.RaidUserRewardInfo(long.Parse(Regex.Replace(this.point, ",", string.Empty)), this.rewardItems);
        }
    }

    [Serializable]
    public class SerializableRaidRewardData
    {
        [SerializeField] private Share.RAID_STATUS status;
        [SerializeField] private Share.RAID_MODE mode;
        [SerializeField] private int eventId;
        [SerializeField] private int stageId;
        [SerializeField] private int bossId;
        [SerializeField] private ShareTime startTime;
        [SerializeField] private ShareTime endTime;
        [SerializeField] private int rank;
        [SerializeField] private string totalDamage;
        [SerializeField] private string myDamage;
        [SerializeField] private SerializableRaidUserRewardInfo[] userRewards;
        [SerializeField] private string rewardUrl;
        [SerializeField] private string rankingUrl;

        public SerializableRaidRewardData(Share.RAID_STATUS status, Share.RAID_MODE mode, int eventId, int stageId, int bossId, DateTime startTime, DateTime endTime, int rank, long totalDamage, long myDamage, SerializableRaidUserRewardInfo[] userRewards, string rewardUrl, string rankingUrl)
        {
            this.status = status;
            this.mode = mode;
            this.eventId = eventId;
            this.stageId = stageId;
            this.bossId = bossId;
            // DateTimes are wrapped as ShareTime and longs turned into strings, the reverse of
            // what toRaidRewardData does.
            this.startTime = new ShareTime(startTime);
            this.endTime = new ShareTime(endTime);
            this.rank = rank;
            this.totalDamage = totalDamage.ToString();
            this.myDamage = myDamage.ToString();
            this.userRewards = userRewards;
            this.rewardUrl = rewardUrl;
            this.rankingUrl = rankingUrl;
        }

        public Share.RaidRewardData toRaidRewardData()
        {
            // Parses the two damage strings with commas stripped and converts every user reward
            // through its own toRaidUserRewardInfo.
            return new Share.RaidRewardData(this.status, this.mode, this.eventId, this.stageId, this.bossId,
                this.startTime.ToDateTime(), this.endTime.ToDateTime(), this.rank,
                long.Parse(Regex.Replace(this.totalDamage, ",", string.Empty)),
                long.Parse(Regex.Replace(this.myDamage, ",", string.Empty)),
                this.userRewards.Select((reward) => reward.toRaidUserRewardInfo()).ToArray(),
                this.rewardUrl, this.rankingUrl);
        }
    }

    [Serializable]
    public class SerializableRaidRankingInfo : Share.RaidRankingInfo
    {
        [SerializeField]
        private string score;

        public SerializableRaidRankingInfo(int rank, long score, int level, string playerName, int playerRank, int troopsId, bool isSelf)
            : base(rank, score, level, playerName, playerRank, troopsId, isSelf)
        {
            // Keeps the score as a string as well, next to the value passed to the base
            // constructor.
            this.score = score.ToString();
        }

        /// <summary>
        /// "new" hides the base Score instead of overriding it, so this string-parsed value is used
        /// only through a SerializableRaidRankingInfo reference; a base-type reference, such as the
        /// RaidRankingInfos array, reads the base value. Unlike the other parsers here, commas are
        /// not stripped.
        /// </summary>
        public new long Score
        {
            get { return long.Parse(this.score); }
        }
    }
}
