/*
 * Declares shared enum types for PvP, rarity, items, troops, units, quests, shops, tickets,
 * sorting and weapon effects, and they hold only named numbers. Several give NONE -1, so
 * default(T) yields a real member, and several have no 0 member. A few give two names one number,
 * which then compare equal and cannot both be switch cases.
 */
using System;
namespace Share
{
	/// <summary>
	/// DEFENSE, ATTACK and ALL take 0, 1 and 2. AVOID is set to DEFENSE's 0, and PVP_RANKING, as
	/// the next member, takes 1, the same number as ATTACK, so the two compare equal.
	/// </summary>
	[Serializable]
	public enum PVP_TYPE
	{
		DEFENSE,
		ATTACK,
		ALL,
		// a defense record (PvpHistoryData's avoidOrAttack)
		AVOID = DEFENSE,
		// a ranking battle (the player's pvp status while one is fought)
		PVP_RANKING
	}
	[Serializable]
	public enum SORTIE_MODE
	{
		NORMAL,
		ALERT,
		LIMIT
	}
	[Serializable]
	public enum PERSONALITY
	{
		NONE,
		AGGRESSIVE,
		CAREFUL,
		COWARDICE,
		ROUGH
	}
	/// <summary>
	/// N to UR run 0 to 4, and NONE is -1 though listed last, so default(RARITY) is N, not NONE.
	/// </summary>
	[Serializable]
	public enum RARITY
	{
		N,
		HN,
		R,
		SR,
		UR,
		NONE = -1
	}
	[Serializable]
	public enum RECEIVED_ITEM_TYPE
	{
		NONE,
		TROOPS,
		TICKET,
		WEAPON,
		CRYSTAL,
		WEAPON_MATERIAL,
		EVOLUTION_MATERIAL,
		JEWEL,
		GOLD,
		FRIEND_POINT
	}
	[Serializable]
	public enum RECEIVED_ITEM_VIEW_TYPE
	{
		NONE,
		INBOX,
		GACHA,
		CAMPAIGN,
		INBOX_ALL_ITEMS,
		JEWEL_SHOP
	}
	public enum MESSAGE_DATA_TYPE
	{
		TEXT_ONLY,
		ATTACHMENT,
		GOT_ATTACHMENT
	}
	[Serializable]
	public enum QUEST_TYPE
	{
		NORMAL,
		TECHNICAL,
		SPECIAL
	}
	/// <summary>
	/// NONE is -1 and the bonuses run 0 to 6, so default(QUEST_BONUS_TYPE) is
	/// DROP_RATE_EVOLUTION_MATERIAL.
	/// </summary>
	[Serializable]
	public enum QUEST_BONUS_TYPE
	{
		NONE = -1,
		DROP_RATE_EVOLUTION_MATERIAL,
		DROP_RATE_WEAPON,
		DROP_RATE_TROOPS,
		GET_GOLD,
		GET_EXP,
		DROP_RATE_WEAPON_MATERIAL,
		DROP_RATE_CRYSTAL
	}
	/// <summary>
	/// NONE is 0, so default(SELECT_ERROR) is NONE, and the other values run 1 to 14.
	/// </summary>
	[Serializable]
	public enum SELECT_ERROR
	{
		NONE,
		COST_OVER,
		NO_LEADER,
		SAME_TROOPS,
		OTHER_LINE,
		UNSET,
		SELLOUT,
		COMPOSITION,
		LIMIT_POWER_UP,
		USED,
		LOCKED,
		LACK_PLANT_LV,
		CANT_EQUIP,
		NOT_CONFITION,
		EXPLORING
	}
	[Serializable]
	public enum UNIT_SLOT_TYPE
	{
		NONE = -1,
		LEADER,
		SUB,
		FRIEND
	}
	[Serializable]
	public enum TROOPS_TYPE
	{
		JAPAN,
		CHINA,
		WEST,
		TALES,
		COMBINE,
		LIMITBREAK,
		SPLEVELUP,
		NONE = -1
	}
	/// <summary>
	/// Each key carries a label text through SortNameAttribute, and the keys run 0 to 16 in the
	/// order listed.
	/// </summary>
	[Serializable]
	public enum SORT_TYPE
	{
		[SortNameAttribute("レア度")]
		RARITY,
		[SortNameAttribute("属\u3000性")]
		ELEMENT,
		[SortNameAttribute("兵\u3000種")]
		UNIT,
		[SortNameAttribute("レベル")]
		LEVEL,
		[SortNameAttribute("コスト")]
		COST,
		[SortNameAttribute("攻撃力")]
		ATTACK,
		[SortNameAttribute("兵力")]
		BASE_POPULATION,
		[SortNameAttribute("出撃ゲージ量")]
		SORTIE_GAUGE,
		[SortNameAttribute("攻撃特性")]
		OFFENSE_SKILL,
		[SortNameAttribute("防衛特性")]
		DEFENSE_SKILL,
		[SortNameAttribute("入手")]
		AVAILABILITY,
		[SortNameAttribute("タイプ")]
		TROOPS_TYPE,
		[SortNameAttribute("国家ランク")]
		RANK,
		[SortNameAttribute("最終プレイ")]
		LAST_PLAY_DATE,
		[SortNameAttribute("ランキング")]
		PVP_RANKING,
		[SortNameAttribute("ユーザーID")]
		PVP_USER_ID,
		[SortNameAttribute("獲得ポイント")]
		EARN_POINTS
	}
	/// <summary>
	/// RECOVER_POPULATION and RECOVER_STAMINA are both 1, RECOVER_VS_MEDAL is 2 and GACHA is 3, and
	/// no member is 0. Since two names share 1, Enum.ToString on 1 may give either.
	/// </summary>
	[Serializable]
	public enum TICKET_TYPE
	{
		RECOVER_POPULATION = 1,
		RECOVER_STAMINA = 1,
		RECOVER_VS_MEDAL,
		GACHA = 3
	}
	/// <summary>
	/// NONE is 4, after JEWEL to STAMINA at 0 to 3, so default(SHOP_TYPE) is JEWEL.
	/// </summary>
	[Serializable]
	public enum SHOP_TYPE
	{
		JEWEL,
		VS_MEDAL,
		EXPANSION_STORE_FRAME,
		STAMINA,
		// no shop (GetShopItemListAsync answers NOT_FOUND)
		NONE
	}
	public enum ProductType
	{
		NONE,
		WEAPON_MATERIAL,
		GURDIAN
	}
	[Serializable]
	public enum WORLD_TYPE
	{
		JAPAN,
		CHINA,
		WESTERN,
		EVOLUTION,
		GOLD,
		TUTORIAL,
		EXPERIENCE_FIRE,
		EXPERIENCE_LEAF,
		EXPERIENCE_WATER,
		EXPERIENCE_BRIGHT,
		EXPERIENCE_DARK
	}
	/// <summary>
	/// NONE is -1, and KNIGHT to WALL run 0 to 28, with KING at 10 and OBSTACLE at 11.
	/// </summary>
	[Serializable]
	public enum UNIT_TYPE
	{
		NONE = -1,
		KNIGHT,
		ARCHER,
		CAVALRY,
		TANK,
		HEAVY_TANK,
		BOMBER,
		WIZARD,
		GUNNER,
		FLYING,
		DRAGON,
		KING,
		OBSTACLE,
		BATTERY,
		RAMPART,
		MARSHY,
		POISON_MARSHY,
		MINE,
		CAPTURE,
		AMBUSH,
		RIVER_L,
		RIVER_C,
		RIVER_R,
		BARBED_OBSTACLE,
		CONFUSION,
		MUD_TRAP,
		DECOY,
		SP_DOWN,
		SELECT_TROOPS_TRAP,
		WALL
	}
	[Serializable]
	public enum ITEM_TYPE
	{
		WEAPON,
		CRYSTAL,
		WEAPON_MATERIAL,
		EVOLUTION_MATERIAL,
		TICKET
	}
	/// <summary>
	/// Seven blocks of eight, one for each prefix N, HN, R, SR, UR, E and MB, then TRAINING_GENERAL
	/// at 56. A value is the block times 8 plus the unit's place, so R_GUNNER is 2 x 8 + 3 = 19.
	/// The unit order KNIGHT, CAVALRY, ARCHER differs from UNIT_TYPE's, so a UNIT_TYPE number is
	/// not a place here.
	/// </summary>
	public enum LEVEL_TYPE
	{
		N_KNIGHT,
		N_CAVALRY,
		N_ARCHER,
		N_GUNNER,
		N_WIZARD,
		N_BOMBER,
		N_HEAVY_TANK,
		N_FLYING,
		HN_KNIGHT,
		HN_CAVALRY,
		HN_ARCHER,
		HN_GUNNER,
		HN_WIZARD,
		HN_BOMBER,
		HN_HEAVY_TANK,
		HN_FLYING,
		R_KNIGHT,
		R_CAVALRY,
		R_ARCHER,
		R_GUNNER,
		R_WIZARD,
		R_BOMBER,
		R_HEAVY_TANK,
		R_FLYING,
		SR_KNIGHT,
		SR_CAVALRY,
		SR_ARCHER,
		SR_GUNNER,
		SR_WIZARD,
		SR_BOMBER,
		SR_HEAVY_TANK,
		SR_FLYING,
		UR_KNIGHT,
		UR_CAVALRY,
		UR_ARCHER,
		UR_GUNNER,
		UR_WIZARD,
		UR_BOMBER,
		UR_HEAVY_TANK,
		UR_FLYING,
		E_KNIGHT,
		E_CAVALRY,
		E_ARCHER,
		E_GUNNER,
		E_WIZARD,
		E_BOMBER,
		E_HEAVY_TANK,
		E_FLYING,
		MB_KNIGHT,
		MB_CAVALRY,
		MB_ARCHER,
		MB_GUNNER,
		MB_WIZARD,
		MB_BOMBER,
		MB_HEAVY_TANK,
		MB_FLYING,
		TRAINING_GENERAL
	}
	[Serializable]
	public enum RANKING_FETCH_TYPE
	{
		SELF,
		FREE,
		RANK_TOP
	}
	public enum SOLDIER_MODEL_TYPE
	{
		JAPAN,
		CHINA,
		WEST
	}
	/// <summary>
	/// The six listed codes run 1 to 6, and the later names reuse them: WIN is IMPREGNABLE's 1,
	/// WIN_GUARDIAN DEFENDER's 2, PEACE BARELY's 3, LOSE_GUARDIAN SOME_MORE's 5 and LOSE
	/// BAD_BETTER's 6. No member is 0.
	/// </summary>
	public enum PVP_DEFENSE_RESULT
	{
		IMPREGNABLE = 1,
		DEFENDER,
		BARELY,
		ONE_STEP,
		SOME_MORE,
		BAD_BETTER,
		// the results PvpHistoryData.GetResultColor gives a colour of its own, on the codes above as
		// the row's own side sees them (an attack code read as the same number): 1 a win, 6 a loss
		// (the other side's code is 7 less), 2 and 5 the same by the guardian, 3 a draw; 4 is left
		// to its default colour
		PEACE = 3,
		LOSE_GUARDIAN = 5,
		LOSE = 6,
		WIN_GUARDIAN = 2,
		WIN = 1
	}
	public enum PVP_ATTACK_RESULT
	{
		SOLID_VICTORY = 1,
		RUNAWAY_VICTORY,
		WINNING,
		LOSING,
		BEATING,
		DRUBBING
	}
	public enum PVP_EXEC_STATE
	{
		NORMAL,
		RANKING,
		REWARD,
		// set when the ranking is no longer held (PvpRankingInformation's isRanking false)
		DEADLINE,
		// between seasons: the ranking answer holds no rankings, rewards or dates
		PERIOD
	}
	/// <summary>
	/// Runs 1 to 7 with no 0 member. Only TROOPS 1, WEAPON 3 and JEWEL 7 match the numbers of their
	/// namesakes in RECEIVED_ITEM_TYPE, so CRYSTAL is 2 here but 4 there.
	/// </summary>
	public enum PVP_REWARD_TYPE
	{
		TROOPS = 1,
		CRYSTAL,
		WEAPON,
		GOLD,
		FRIENDPOINT,
		TICKET,
		JEWEL
	}
	[Serializable]
	public enum WEAPON_TYPE
	{
		ATTACK = 1,
		DEFENSE,
		ACCESSORY
	}
	public enum WeaponOffsetType
	{
		ATTAK,
		SORTIE_GAUGE,
		POPULATION_LOST,
		BASE_POPULATION,
		SP_COMBO
	}
	/// <summary>
	/// NONE is -1, and ATTACK to SPSKILL_EFFECT_TIME_MUL run 0 to 66. A _MUL name with a plain twin
	/// sits just after it, but no odd or even rule holds: ATTACK_MUL is 1, yet COMBO_MUL is 8,
	/// since ACTION at 6 has no twin.
	/// </summary>
	[Serializable]
	public enum WEAPON_ADVANTAGE_TYPE
	{
		NONE = -1,
		ATTACK,
		ATTACK_MUL,
		SORTIE_GAUGE,
		SORTIE_GAUGE_MUL,
		SPEED,
		SPEED_MUL,
		ACTION,
		COMBO,
		COMBO_MUL,
		EXP,
		EXP_MUL,
		GOLD,
		GOLD_MUL,
		MOVEVELOCITY,
		MOVEVELOCITY_MUL,
		USE_POPULATION,
		USE_POPULATION_MUL,
		ATTACK_RANGE,
		ATTACK_RANGE_MUL,
		RANGE_ATTACK_RANGE,
		RANGE_ATTACK_RANGE_MUL,
		BASE_POPULATION,
		BASE_POPULATION_MUL,
		VITALITY,
		VITALITY_MUL,
		ATTACK_INTERVAL,
		ATTACK_INTERVAL_MUL,
		ELEMENT_REVISION_GOOD,
		ELEMENT_REVISION_BAD,
		DAMAGE_ELEMENT_GOOD,
		DAMAGE_ELEMENT_BAD,
		ATTACK_TO_FIRE,
		ATTACK_TO_FIRE_MUL,
		ATTACK_TO_LEAF,
		ATTACK_TO_LEAF_MUL,
		ATTACK_TO_WATER,
		ATTACK_TO_WATER_MUL,
		ATTACK_TO_BRIGHT,
		ATTACK_TO_BRIGHT_MUL,
		ATTACK_TO_DARK,
		ATTACK_TO_DARK_MUL,
		DAMAGE_CUT_FIRE,
		DAMAGE_CUT_FIRE_MUL,
		DAMAGE_CUT_LEAF,
		DAMAGE_CUT_LEAF_MUL,
		DAMAGE_CUT_WATER,
		DAMAGE_CUT_WATER_MUL,
		DAMAGE_CUT_BRIGHT,
		DAMAGE_CUT_BRIGHT_MUL,
		DAMAGE_CUT_DARK,
		DAMAGE_CUT_DARK_MUL,
		CHARGE_TIME,
		SPGAUGE,
		SPGAUGE_MUL,
		KING_REPAIR,
		KING_REPAIR_MUL,
		LAND_EFFECT_REDUCTION_MUL,
		RAMPART_EFFICACIOUS_POWER,
		RAMPART_EFFICACIOUS_POWER_MUL,
		OBSTACLE_EFFICACIOUS_POWER,
		OBSTACLE_EFFICACIOUS_POWER_MUL,
		STUN,
		RAMPART_VITALITY,
		RAMPART_VITALITY_MUL,
		BLOWN,
		SPSKILL_EFFECT_TIME,
		SPSKILL_EFFECT_TIME_MUL
	}
	[Serializable]
	public enum WEAPON_CONDITION_TYPE
	{
		NONE,
		ELEMENT,
		ATTACK_TYPE,
		TROOPS_TYPE
	}
	[Serializable]
	public enum WEAPON_EFFICACIOUS_TYPE
	{
		NONE = -1,
		ATTACK_TO_BOSS
	}
	[Serializable]
	public enum SORT_GUARDIAN_TYPE
	{
		ELEMENT,
		TYPE,
		NO,
		HP,
		ATTACK,
		SPEED,
		PERSONALITY,
		AVAILABILITY
	}
	/// <summary>
	/// ALL is 99, apart from the kinds at 0 to 2, so it is not their count.
	/// </summary>
	public enum TACTICS_TYPE
	{
		SCOUT,
		POWER_UP,
		SP_CHARGE,
		ALL = 99
	}
	public enum RECORD_STATE
	{
		OPEN,
		CLOSE,
		NEW_RECORD
	}
}
