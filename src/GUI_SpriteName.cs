/*
 * Turns game enums and numeric ids into UI sprite names, through one lazily created shared
 * instance whose constructor is private. Most methods are fixed switch tables that return "none"
 * or an empty string for values they do not list, so callers must handle both. Guardian slot names
 * are built from a type prefix, a clamped level and an element code. Weapon material names come
 * first from ShareItemDB, then from fixed ids and then from id ranges. The guardian lookup by
 * number reads ShareDefenseDB.
 */
using System;

public class GUI_SpriteName
{
	/// <summary>
	/// Created on first access and then reused; no other instance can be made because the
	/// constructor is private.
	/// </summary>
	public static GUI_SpriteName Instance
	{
		get {
			if (_instance == null) {
				_instance = new GUI_SpriteName();
			}
			return _instance;
		}
	}

	static GUI_SpriteName _instance = null;
	GUI_SpriteName()
	{
	}

	/// <summary>
	/// Pairs a sprite prefix with a guardian type for the linear lookup in
	/// GetGuardianSlotImageByType.
	/// </summary>
	class GuardianSlotImageData
	{
		public string Name;
		public Share.GUARDIAN_TYPE Type;
	}

	/// <summary>
	/// The first entry sets no Type, so it holds the enum's default value and matches that type.
	/// Order matters because the scan returns the first match.
	/// </summary>
	static GuardianSlotImageData[] GuardianSlotImages = new GuardianSlotImageData[] {
		new GuardianSlotImageData {Name = "ico_01"},
		new GuardianSlotImageData {Name = "ico_02", Type = Share.GUARDIAN_TYPE.WYBURN},
		new GuardianSlotImageData {Name = "ico_03", Type = Share.GUARDIAN_TYPE.MINOTAUR},
		new GuardianSlotImageData {Name = "ico_04", Type = Share.GUARDIAN_TYPE.OCTOPUS},
		new GuardianSlotImageData {Name = "ico_05", Type = Share.GUARDIAN_TYPE.GP},
		new GuardianSlotImageData {Name = "ico_06", Type = Share.GUARDIAN_TYPE.KRAKEN}
	};

	/// <summary>
	/// Only positive numbers reach the database. Zero or a negative number, an unknown number, an
	/// entry whose No is 0, or a guardian type missing from the table all yield "Dummy_0001", so
	/// the result is never null or empty.
	/// </summary>
	public string GetGuardianSlotImage( int number )
	{
		ShareDefenseDB db = ShareDefenseDB.GetInstance();
		Share.GuardianInformation info = ( 0 < number ) ? db.GetGuardianInfoByNo( number ) : null;
		if ( info != null && info.No != 0 ) {
			string name = GetGuardianSlotImage( info.GuardianType , info.ElementType , info.LV );
			if ( !String.IsNullOrEmpty( name ) )
			{
				return name;
			}
		}
		return "Dummy_0001";
	}

	/// <summary>
	/// Builds prefix, then a two-digit level, then a three-digit element code. For example
	/// MINOTAUR, WATER and level 7 give "ico_03" + "07" + "100" = "ico_0307100". A level of 150 is
	/// clamped to 99 and -3 to 0. An unknown type returns null with nothing appended.
	/// </summary>
	public string GetGuardianSlotImage(Share.GUARDIAN_TYPE type, Share.ELEMENT_TYPE elementType, int charaLV = 0)
	{
		string result = GetGuardianSlotImageByType(type);

		if (String.IsNullOrEmpty(result) == false) {
			charaLV = UnityEngine.Mathf.Clamp(charaLV, 0 , 99);
			result += String.Format( "{0:D2}" , charaLV );
			int num = 0;

			switch (elementType) {
				case Share.ELEMENT_TYPE.FIRE:
					num = 0;
					break;
				case Share.ELEMENT_TYPE.WATER:
					num = 1;
					break;
				case Share.ELEMENT_TYPE.LEAF:
					num = 2;
					break;
				case Share.ELEMENT_TYPE.BRIGHT:
					num = 3;
					break;
				case Share.ELEMENT_TYPE.DARK:
					num = 4;
					break;
			}
			// Element index times 100, zero-padded: 000, 100, 200, 300 or 400. Elements other than
			// the five listed keep num 0 and so give 000.
			result += String.Format( "{0:D3}" , num * 100 );
		}
		return result;
	}

	/// <summary>
	/// Returns the name of the first entry with the type, or null when no entry matches.
	/// </summary>
	string GetGuardianSlotImageByType(Share.GUARDIAN_TYPE type)
	{
		for (int i = 0; i < GuardianSlotImages.Length; ++i) {

			if (GuardianSlotImages[i].Type == type) {
				return GuardianSlotImages[i].Name;
			}
		}
		return null;
	}

	/// <summary>
	/// Inclusive at both ends: inRange(150, 101, 150) is true.
	/// </summary>
	bool inRange(int target, int low, int high)
	{
		return (low <= target && target <= high);
	}

	/// <summary>
	/// 属性名
	/// </summary>
	public string GetElementType(Share.ELEMENT_TYPE type)
	{
		// Types not listed return the empty string, while NONE returns the literal sprite name
		// "none".
		string elementName = String.Empty;

		switch (type) {
			case Share.ELEMENT_TYPE.ALL:
				elementName = "TypeIcon_All_01";
				break;
			case Share.ELEMENT_TYPE.NONE:
				elementName = "none";
				break;
			case Share.ELEMENT_TYPE.FIRE:
				elementName = "TypeIcon_Fire_01";
				break;
			case Share.ELEMENT_TYPE.WATER:
				elementName = "TypeIcon_Water_01";
				break;
			case Share.ELEMENT_TYPE.LEAF:
				elementName = "TypeIcon_Forest_01";
				break;
			case Share.ELEMENT_TYPE.BRIGHT:
				elementName = "TypeIcon_Light_01";
				break;
			case Share.ELEMENT_TYPE.DARK:
				elementName = "TypeIcon_Dark_01";
				break;
			case Share.ELEMENT_TYPE.FIRE_LEAF:
				elementName = "TypeIcon_FireLeaf";
				break;
			case Share.ELEMENT_TYPE.LEAF_WATER:
				elementName = "TypeIcon_LeafWater";
				break;
			case Share.ELEMENT_TYPE.WATER_FIRE:
				elementName = "TypeIcon_WaterFire";
				break;
			case Share.ELEMENT_TYPE.BRIGHT_DARK:
				elementName = "TypeIcon_BrightDark";
				break;
			case Share.ELEMENT_TYPE.DARK_BRIGHT:
				elementName = "TypeIcon_DarkBright";
				break;
		}
		return elementName;
	}

	/// <summary>
	/// 武器アイコンを取得する
	/// </summary>
	public string GetAttackType(Share.ATTACK_ICON_TYPE type)
	{
		// ARMS uses the "Tank" sprite; types not listed give an empty string.
		string name = string.Empty;
		switch (type) {
			case Share.ATTACK_ICON_TYPE.NONE:
				name = "none";
				break;
			case Share.ATTACK_ICON_TYPE.SWORD:
				name = "Sword";
				break;
			case Share.ATTACK_ICON_TYPE.CAVALRY:
				name = "Cavalry";
				break;
			case Share.ATTACK_ICON_TYPE.BOW:
				name = "Bow";
				break;
			case Share.ATTACK_ICON_TYPE.GUN:
				name = "Gun";
				break;
			case Share.ATTACK_ICON_TYPE.MAGIC:
				name = "Magic";
				break;
			case Share.ATTACK_ICON_TYPE.BOMB:
				name = "Bomb";
				break;
			case Share.ATTACK_ICON_TYPE.ARMS:
				name = "Tank";
				break;
		}
		return name;
	}

	/// <summary>
	/// ユニットタイプ背景
	/// </summary>
	public string GetUnitType(Share.UNIT_TYPE type)
	{
		// Returns the same sprite names as GetAttackType, one per unit type; anything not listed
		// falls through to "none".
		switch (type) {
			case Share.UNIT_TYPE.KNIGHT:
				return "Sword";
			case Share.UNIT_TYPE.CAVALRY:
				return "Cavalry";
			case Share.UNIT_TYPE.ARCHER:
				return "Bow";
			case Share.UNIT_TYPE.GUNNER:
				return "Gun";
			case Share.UNIT_TYPE.WIZARD:
				return "Magic";
			case Share.UNIT_TYPE.BOMBER:
				return "Bomb";
			case Share.UNIT_TYPE.TANK:
				return "Tank";
		}
		return "none";
	}

	/// <summary>
	/// レアリティの表示 
	/// </summary>
	public string GetUnitRarityNumber( Share.RARITY rarity )
	{
		// Rarities not listed return an empty string rather than "none".
		string spriteName = string.Empty;
		switch ( rarity ) {
			case Share.RARITY.N:
				spriteName = "Star_02";
				break;
			case Share.RARITY.HN:
				spriteName = "Star_03";
				break;
			case Share.RARITY.R:
				spriteName = "Star_04";
				break;
			case Share.RARITY.SR:
				spriteName = "Star_05";
				break;
			case Share.RARITY.UR:
				spriteName = "Star_06";
				break;
		}
		return spriteName;
	}

	/// <summary>
	/// クエスト攻略部隊　クエストタイプ
	/// </summary>
	public string GetQuestIconType( Share.QUEST_TYPE type )
	{
		// Quest types not listed return an empty string.
		string name = string.Empty;
		switch ( type ) {
		case Share.QUEST_TYPE.NORMAL:
			name = "QuestNormal_01";
			break;
		case Share.QUEST_TYPE.SPECIAL:
			name = "QuestSpecial_01";
			break;
		case Share.QUEST_TYPE.TECHNICAL:
			name = "QuestTechnical_01";
			break;
		}

		return name;
	}

	/// <summary>
	/// 大陸種別
	/// </summary>
	public string GetWorldIconType( Share.WORLD_TYPE type )
	{
		// Each sprite number is set per case and not derived from the world value; worlds not
		// listed return an empty string.
		string name = string.Empty;
		switch ( type ) {
			case Share.WORLD_TYPE.JAPAN:
				name = "QuestIcon_04";
				break;
			case Share.WORLD_TYPE.WESTERN:
				name = "QuestIcon_01";
				break;
			case Share.WORLD_TYPE.CHINA:
				name = "QuestIcon_02";
				break;
			case Share.WORLD_TYPE.EVOLUTION:
				name = "QuestIcon_06";
				break;
			case Share.WORLD_TYPE.GOLD:
				name = "QuestIcon_05";
				break;
			case Share.WORLD_TYPE.TUTORIAL:
				name = "QuestIcon_07";
				break;
			case Share.WORLD_TYPE.EXPERIENCE_FIRE:
				name = "QuestIcon_08";
				break;
			case Share.WORLD_TYPE.EXPERIENCE_LEAF:
				name = "QuestIcon_09";
				break;
			case Share.WORLD_TYPE.EXPERIENCE_WATER:
				name = "QuestIcon_10";
				break;
			case Share.WORLD_TYPE.EXPERIENCE_BRIGHT:
				name = "QuestIcon_11";
				break;
			case Share.WORLD_TYPE.EXPERIENCE_DARK:
				name = "QuestIcon_12";
				break;
		}

		return name;
	}

	/// <summary>
	/// クエストステータス
	/// </summary>
	public string GetQuestStatus( int clearStatus  )
	{
		// The status is a raw int: only 1 and 2 have sprites, and every other value, including 0,
		// gives "none".
		switch ( clearStatus ) 
		{
		case 1:	// CLEAR_STATUS.NEW
			return "QuestNew_01";
		case 2:	// CLEAR_STATUS.CLEAR
			return "QuestClear_01";
		default:
			return "none";
		}
	}

	/// <summary>
	/// スキルステータスアイコン種別
	/// </summary>
	public string GetSkillStatusIconType( Share.SKILL_STATUS_ICON_TYPE type )
	{
		// Types not listed return an empty string.
		string name = string.Empty;
		switch ( type ) {
		case Share.SKILL_STATUS_ICON_TYPE.NONE:
			name = "none";
			break;
		case Share.SKILL_STATUS_ICON_TYPE.UP:
			name = "Status_Up";
			break;
		case Share.SKILL_STATUS_ICON_TYPE.OFFENSE:
			name = "Status_Offense";
			break;
		case Share.SKILL_STATUS_ICON_TYPE.SPEED:
			name = "Status_Speed";
			break;
		}

		return name;
	}

	/// <summary>
	/// 兵器ポップステータスアイコン種別
	/// </summary>
	public string GetChargeStatusIconType( Share.CHARGE_STATUS_ICON_TYPE type )
	{
		// Types not listed return an empty string; each stat has a normal sprite and a max sprite.
		string name = string.Empty;
		switch ( type ) {
		case Share.CHARGE_STATUS_ICON_TYPE.POWER_UP:
			name = "ChargePop_PowerUp_01";
			break;
		case Share.CHARGE_STATUS_ICON_TYPE.POWER_MAX_UP:
			name = "ChargePop_PowerUp_02";
			break;
		case Share.CHARGE_STATUS_ICON_TYPE.SPEED_UP:
			name = "ChargePop_SpeedUp_01";
			break;
		case Share.CHARGE_STATUS_ICON_TYPE.SPEED_MAX_UP:
			name = "ChargePop_SpeedUp_02";
			break;
		case Share.CHARGE_STATUS_ICON_TYPE.BOW_RANGE_UP:
			name = "ChargePop_LongBow_01";
			break;
		case Share.CHARGE_STATUS_ICON_TYPE.BOW_RANGE_MAX_UP:
			name = "ChargePop_LongBow_02";
			break;
		case Share.CHARGE_STATUS_ICON_TYPE.BULLET_UP:
			name = "ChargePop_BulletUp_01";
			break;
		case Share.CHARGE_STATUS_ICON_TYPE.BULLET_MAX_UP:
			name = "ChargePop_BulletUp_02";
			break;
		case Share.CHARGE_STATUS_ICON_TYPE.ATTACK_RANGE_UP:
			name = "ChargePop_AttackRangeUp_01";
			break;
		case Share.CHARGE_STATUS_ICON_TYPE.ATTACK_RANGE_MAX_UP:
			name = "ChargePop_AttackRangeUp_02";
			break;
		}
		return name;
	}
	
	/// <summary>
	/// ユニット簡易表示 ユニットスロットタイプ
	/// </summary>
	public string GetUnitSimpleViewSlotType( Share.UNIT_SLOT_TYPE type )
	{
		// LEADER and FRIEND share one background, and SUB shares its background with any value not
		// listed, so the result is never "none".
		switch ( type ) {
			case Share.UNIT_SLOT_TYPE.NONE:
				return "UnitSimpleViewBackground_Empty_01";
			case Share.UNIT_SLOT_TYPE.LEADER:
				return "UnitSimpleViewBackground_Leader_01";
			case Share.UNIT_SLOT_TYPE.FRIEND:
				return "UnitSimpleViewBackground_Leader_01";
			case Share.UNIT_SLOT_TYPE.SUB:
			default:
				return "UnitSimpleViewBackground_Sub_01";
		}
	}

	/// <summary>
	/// 武器や装飾品のアイコン
	/// </summary>
	public string GetWeaponIcon( Share.WEAPON_TYPE type , Share.ELEMENT_TYPE element )
	{
		// Each inner case returns, so control never reaches the outer cases. An attack weapon
		// whose element is not one of the five gets the generic weapon icon, and weapon types not
		// listed give "none".
		switch ( type ) {
			case Share.WEAPON_TYPE.ATTACK:
				switch ( element ) {
					case Share.ELEMENT_TYPE.FIRE:
						return "Sword_Re";
					case Share.ELEMENT_TYPE.LEAF:
						return "Sword_Gr";
					case Share.ELEMENT_TYPE.WATER:
						return "Sword_Bl";
					case Share.ELEMENT_TYPE.BRIGHT:
						return "Sword_Ye";
					case Share.ELEMENT_TYPE.DARK:
						return "Sword_Pu";
					default :
						return "ItemIcon_Weapon_01";
				}
			case Share.WEAPON_TYPE.DEFENSE:
				return "ItemIcon_Guarder_01";
			case Share.WEAPON_TYPE.ACCESSORY:
				return "ItemIcon_Amulet_01";
		}
		return "none";
	}

	/// <summary>
	/// クリスタル
	/// </summary>
	public string GetCrystalIcon( Share.ELEMENT_TYPE element )
	{
		switch ( element ) {
			case Share.ELEMENT_TYPE.BRIGHT:
				return "ItemIcon_Crystal_Bright";
			case Share.ELEMENT_TYPE.DARK:
				return "ItemIcon_Crystal_Dark";
			case Share.ELEMENT_TYPE.FIRE:
				return "ItemIcon_Crystal_Fire";
			case Share.ELEMENT_TYPE.LEAF:
				return "ItemIcon_Crystal_Leaf";
			case Share.ELEMENT_TYPE.WATER:
				return "ItemIcon_Crystal_Water";
		}

		return "none";
	}

	/// <summary>
	/// 武器素材アイコン
	/// </summary>
	public string GetWeaponMaterialIcon( int id )
	{
		// アイテム強化素材パラメータデータ
		Share.ItemMaterialParameterInformation materialInfo 
			= ShareItemDB.Instance.GetWeaponMaterialInfoByNo( id );
		// アイテム強化素材の表示名があれば、そちらを優先して使用する
		if ( materialInfo != null ) {
			// A name from the database overrides every fixed mapping below, including the id
			// ranges.
			if ( !String.IsNullOrEmpty( materialInfo.Name ) ) {
				return materialInfo.Name;
			}
		}

		// Fixed ids are checked before the ranges. Ids 6 to 10, 13 to 20 and 46 to 100, plus zero
		// and negatives, have no case here and end in "none" unless the database names them.
		switch ( id )
		{
		case 1:
			return "ItemIcon_WeaponMaterial_Wood";
		case 2:
			return "ItemIcon_WeaponMaterial_NormalSteel";
		case 3:
			return "ItemIcon_WeaponMaterial_HighSteel";
		case 4:
			return "ItemIcon_WeaponMaterial_Mithril";
		case 5:
			return "ItemIcon_WeaponMaterial_Orichalcum";
		case 26:
			return "ItemIcon_WeaponMaterial_HighSteel_Re";
		case 27:
			return "ItemIcon_WeaponMaterial_HighSteel_Bl";
		case 28:
			return "ItemIcon_WeaponMaterial_HighSteel_Gr";
		case 29:
			return "ItemIcon_WeaponMaterial_HighSteel_Ye";
		case 30:
			return "ItemIcon_WeaponMaterial_HighSteel_Pu";
		case 31:
			return "ItemIcon_WeaponMaterial_Mithril_Re";
		case 32:
			return "ItemIcon_WeaponMaterial_Mithril_Bl";
		case 33:
			return "ItemIcon_WeaponMaterial_Mithril_Gr";
		case 34:
			return "ItemIcon_WeaponMaterial_Mithril_Ye";
		case 35:
			return "ItemIcon_WeaponMaterial_Mithril_Pu";
		case 22:
			return "ItemIcon_WeaponMaterial_NormalSteel_Bl";
		case 23:
			return "ItemIcon_WeaponMaterial_NormalSteel_Gr";
		case 25:
			return "ItemIcon_WeaponMaterial_NormalSteel_Pu";
		case 21:
			return "ItemIcon_WeaponMaterial_NormalSteel_Re";
		case 24:
			return "ItemIcon_WeaponMaterial_NormalSteel_Ye";
		case 36:
			return "ItemIcon_Diamond_Re";
		case 37:
			return "ItemIcon_Diamond_Bl";
		case 38:
			return "ItemIcon_Diamond_Gr";
		case 39:
			return "ItemIcon_Diamond_Ye";
		case 40:
			return "ItemIcon_Diamond_Pu";
		case 42:
			return "ItemIcon_Magadama_Bl";
		case 43:
			return "ItemIcon_Magadama_Gr";
		case 45:
			return "ItemIcon_Magadama_Pu";
		case 41:
			return "ItemIcon_Magadama_Re";
		case 44:
			return "ItemIcon_Magadama_Ye";
		case 11:
			return "ItemIcon_WeaponMaterial_Mithril_Cr";
		case 12:
			return "ItemIcon_Crystal_01_Cr";
		}

		// Each range spans 50 ids; for example, id 175 falls in 151 to 150... 200 and gives the
		// Wyvern icon. Ids above 400 give "none".
		if ( inRange( id, 101, 150 ) ) {
			// 神器 - GreatDragon
			return "ItemIcon_GD_GreatDragon_01";
		} else if ( inRange( id, 151, 200 ) ) {
			// 神器 - Wyvern
			return "ItemIcon_GD_Wyvern_01";
		} else if ( inRange( id, 201, 250 ) ) {
			// 神器 - Octopus
			return "ItemIcon_GD_Octopus_01";
		} else if ( inRange( id, 251, 300 ) ) {
			// 神器 - Minotaurus
			return "ItemIcon_GD_Minotaurus_01";
		} else if ( inRange( id, 301, 350 ) ) {
			// 神器 - BasicDragon
			return "ItemIcon_GD_BasicDragon_01";
		} else if ( inRange( id, 351, 400 ) ) {
			// 神器 - Kraken
			return "ItemIcon_GD_Kraken_01";
		}
		return "none";
	}

	/// <summary>
	/// ドロップアイテム
	/// </summary>
	public string GetDropItemIcon( Share.DROP_ITEM item )
	{
		switch ( item ) {
			case Share.DROP_ITEM.GOLD:
				return "DropItem_Gold_01";
			case Share.DROP_ITEM.MATERIAL_NORMAL:
				return "DropItem_Material_01";
			case Share.DROP_ITEM.MATERIAL_SILVER:
				return "DropItem_Material_02";
			case Share.DROP_ITEM.MATERIAL_GORL:
				return "DropItem_Material_03";
			case Share.DROP_ITEM.WEAPON_NOAMAL:
				return "DropItem_Weapon_01";
			case Share.DROP_ITEM.WEAPON_SILVER:
				return "DropItem_Weapon_02";
			case Share.DROP_ITEM.WEAPON_GOLD:
				return "DropItem_Weapon_03";
			case Share.DROP_ITEM.TROOPS_NORMAL:
				return "DropItem_Troops_01";
			case Share.DROP_ITEM.TROOPS_SILVER:
				return "DropItem_Troops_02";
			case Share.DROP_ITEM.TROOPS_GOLD:
				return "DropItem_Troops_03";
			case Share.DROP_ITEM.TROOPS_RAINBOW:
				return "DropItem_Troops_04";
			case Share.DROP_ITEM.CRYSTAL:
				return "DropItem_Crystal_01";
		}

		return "none";
	}
	
	/// <summary>
	/// 武器進化素材アイコン
	/// </summary>
	public string GetEvolutionMaterialIcon( int id )
	{
		// The type comes from three 50-id bands, and the element from the position within each
		// hundred, in bands of ten. For example, id 113 is in 101 to 150, giving "EvoTC", and
		// (113-1)%100 = 12 gives "Water", so the result is "ItemIcon_EvoTC_Water". Ids outside the
		// bands leave the type empty: id 60 gives index 59, no element, and "ItemIcon__".
		string type = string.Empty;
		string element = string.Empty;
		if ( inRange( id, 1, 50) )
		{
			type = "EvoSP";
		}
		if ( inRange( id, 101, 150) )
		{
			type = "EvoTC";
		}
		if ( inRange( id, 201, 250 ) )
		{
			type = "EvoBD";
		}
		// For an id of zero or below, the C# remainder is zero or negative, so the index is below
		// 10 and the element is Fire.
		int index = (id - 1) % 100;
		if ( index < 10 )
		{
			element = "Fire";
		}
		else if ( index < 20 )
		{
			element = "Water";
		}
		else if ( index < 30 )
		{
			element = "Leaf";
		}
		else if ( index < 40 )
		{
			element = "Bright";
		}
		else if ( index < 50 )
		{
			element = "Dark";
		}

		return "ItemIcon_" + type + "_" + element;
	}

	/// <summary>
	/// 召喚用のアイコン
	/// </summary>
	public string GetRarityOrbIcon( Share.RARITY rarity ) 
	{
		// N and HN share the first orb sprite; rarities not listed give "none".
		switch ( rarity ) {
		case Share.RARITY.N:
			return "DropItem_Troops_01";
		case Share.RARITY.HN:
			return "DropItem_Troops_01";
		case Share.RARITY.R:
			return "DropItem_Troops_02";
		case Share.RARITY.SR:
			return "DropItem_Troops_03";
		case Share.RARITY.UR:
			return "DropItem_Troops_04";
		}
		return "none";
	}

	/// <summary>
	/// 対人戦メダルアイコン
	/// </summary>
	public string GetVsMedalIcon( bool isWin )
	{
		string name;

		if ( isWin ) {
			name = "VersusMedal_01";
		}
		else {
			name = "VersusMedal_02";
		}

		return name;
	}

	/// <summary>
	/// ゴールドアイコン
	/// </summary>
	public string GetGoldIcon( )
	{
		return "Gold_01";
	}

	/// <summary>
	/// 宝石
	/// </summary>
	public string GetJewelIcon( )
	{
		return "Jewel_01";
	}

	/// <summary>
	/// 人口
	/// </summary>
	public string GetPopulationIcon()
	{
		return "Population_01";
	}

	public string GetFriendPoint()
	{
		return "LoginReward_01";
	}

	public string GetButtonIcon(GUIEnum.ButtonSize size, GUIEnum.ButtonColor color)
	{
		// Prefix plus suffix. Sizes not listed, colours not listed, and combinations that set an
		// empty suffix all return the bare prefix "ButtonBackground_". For example, M with deepRed
		// gives "ButtonBackground_19".
		string result = "ButtonBackground_";

		string suffix = string.Empty;

		switch (size) {
			case GUIEnum.ButtonSize.L:
				switch (color) {
					case GUIEnum.ButtonColor.blue:
						suffix = "01";
						break;
					case GUIEnum.ButtonColor.red:
						suffix = "02";
						break;
					case GUIEnum.ButtonColor.yellow:
						suffix = "03";
						break;
					case GUIEnum.ButtonColor.green:
						suffix = "04";
						break;

					case GUIEnum.ButtonColor.deepRed:
						suffix = string.Empty;
						break;
				}
				break;
			case GUIEnum.ButtonSize.M:
				switch (color) {
					case GUIEnum.ButtonColor.blue:
						suffix = "10";
						break;
					case GUIEnum.ButtonColor.red:
						suffix = "06";
						break;
					case GUIEnum.ButtonColor.yellow:
						suffix = "05";
						break;
					case GUIEnum.ButtonColor.green:
						suffix = "04";
						break;
					case GUIEnum.ButtonColor.deepRed:
						suffix = "19";
						break;
				}
				break;
			case GUIEnum.ButtonSize.S:
				switch (color) {
					case GUIEnum.ButtonColor.blue:
						suffix = "10";
						break;
					case GUIEnum.ButtonColor.red:
						suffix = "09";
						break;
					case GUIEnum.ButtonColor.yellow:
						suffix = "08";
						break;
					case GUIEnum.ButtonColor.green:
						suffix = string.Empty;
						break;
					case GUIEnum.ButtonColor.deepRed:
						suffix = string.Empty;
						break;
				}
				break;
		}

		return result + suffix;
	}

	/// <summary>
	/// 施設アイコン
	/// </summary>
	public string GetFactoryIcon( Share.FACTORY_TYPE type, int level )
	{
		// Three tiers per facility: the castle changes at levels 25 and 50, the others at 5 and
		// 10. For example, a castle at level 30 gives "FactoryCastle_02". Facility types not
		// listed return the empty string.
		switch (type) {
			case Share.FACTORY_TYPE.KING_CASTLE:
				if (level < 25) {
					return "FactoryCastle_01";
				} else if (level < 50) {
					return "FactoryCastle_02";
				} else if (level >= 50) {
					return "FactoryCastle_03";
				}
				break;
			case Share.FACTORY_TYPE.BARRACKS:
				if (level < 5) {
					return "FactoryBarracks_01";
				} else if (level < 10) {
					return "FactoryBarracks_02";
				} else if (level >= 10) {
					return "FactoryBarracks_03";
				}
				break;
			case Share.FACTORY_TYPE.PLANT:
				if (level < 5) {
					return "FactoryPlant_01";
				} else if (level < 10) {
					return "FactoryPlant_02";
				} else if (level >= 10) {
					return "FactoryPlant_03";
				}
				break;
			case Share.FACTORY_TYPE.DEFENSE:
				if (level < 5) {
					return "FactoryDefense_01";
				} else if (level < 10) {
					return "FactoryDefense_02";
				} else if (level >= 10) {
					return "FactoryDefense_03";
				}
				break;
		}
		return String.Empty;
	}

	/// <summary>
	/// ガチャ消費アイコン
	/// </summary>
	public string GetGachaIcon( Share.GACHA_CONSUME_PT_TYPE type, int num = 0 )
	{
		// Types not listed fall back to the jewel icon, the same as JEWEL; num only matters for
		// TICKET.
		switch ( type )
		{
		case Share.GACHA_CONSUME_PT_TYPE.JEWEL:
			return GetJewelIcon();
		case Share.GACHA_CONSUME_PT_TYPE.FRIEND_POINT:
			return "FriendPoint_01";
		case Share.GACHA_CONSUME_PT_TYPE.TICKET:
			return GetTicketIcon( num );
		}

		return GetJewelIcon();
	}

	/// <summary>
	/// チケットアイコン
	/// </summary>
	public string GetTicketIcon( int num )
	{
		// Ticket numbers 1 to 17 each have a sprite; any other number gives "none".
		switch ( num ) 
		{
		case 1:
			return "Ticket_Population";
		case 2:
			return "Ticket_VSMedal";
		case 3:
			return "Ticket_Troops_Rainbow";
		case 4:
			return "Ticket_Troops_Gold";
		case 5:
			return "Ticket_Troops_Silver";
		case 6:
			return "Ticket_Troops_Red";
		case 7:
			return "Ticket_Troops_Blue";
		case 8:
			return "Ticket_Troops_Green";
		case 9:
			return "Ticket_Troops_Yellow";
		case 10:
			return "Ticket_Troops_Purple";
		case 11:
			return "Ticket_Troops_Bronze";
		case 12:
			return "Ticket_Pig_Red";
		case 13:
			return "Ticket_Pig_Blue";
		case 14:
			return "Ticket_Pig_Green";
		case 15:
			return "Ticket_Pig_Yellow";
		case 16:
			return "Ticket_Pig_Purple";
		case 17:
			return "Ticket_Pig_Bronze";
		}
		return "none";
	}

	public string GetNetworkIcon( int type )
	{
		// 通信状態
		switch ( type ) {
			// Any value not listed shares the sprite of case 0.
			case 0:
			default:
				return "Network_Outside";
			case 1:
				return "Network_3G4G";
			case 2:
				// WIFI
				return "Network_WiFi";
		}
	}

	/// <summary>
	/// 探索ポイント
	/// </summary>
	public string GetExploreIcon( Share.ELEMENT_TYPE element )
	{
		// Elements not listed, including the combined ones, give "none".
		switch ( element ) {
			case Share.ELEMENT_TYPE.FIRE:
				return "ExplorePoint_Fire";
			case Share.ELEMENT_TYPE.LEAF:
				return "ExplorePoint_Leaf";
			case Share.ELEMENT_TYPE.WATER:
				return "ExplorePoint_Water";
			case Share.ELEMENT_TYPE.BRIGHT:
				return "ExplorePoint_Blight";
			case Share.ELEMENT_TYPE.DARK:
				return "ExplorePoint_Dark";
		}
		return "none";
	}
}
