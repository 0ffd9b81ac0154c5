using System;
using System.Linq;

namespace Share
{
	/// <summary>
	/// More of an owned troop: the weapon-adjusted stats, the special
	/// attack gauge, the combine checks, the battle and PvP values set on it, and further names of
	/// the values of TroopsData.cs.
	/// </summary>
	public partial class TroopsData
	{
		// values the battle, PvP and result screens set on a troop
		[UnityEngine.SerializeField]
		int m_speed;

		[UnityEngine.SerializeField]
		int m_gauge;

		public int Speed { get { return m_speed; } set { m_speed = value; } }

		/// <summary>true once a battle or combine raised the troop's level</summary>
		public bool isLevelUpOccured;

		/// <summary>true once a combine changed the troop (level, skill level or limit)</summary>
		public bool isChange;

		/// <summary>true while the troop leads its party</summary>
		public bool Lead;

		/// <summary>the booster (orb) level and the evolution step of a PvP wall troop</summary>
		public int BoosterLv;
		public int Step;

		/// <summary>the evolution level of a gacha result</summary>
		public int evoLv;

		/// <summary>the base level a tutorial troop shows, and the discs it carries</summary>
		public int BasicLv;
		public int DiscCount;
		public int[] DiscList = new int[0];

		/// <summary>the exp bonus of a sortie troop</summary>
		public int ExpAddition;

		/// <summary>the special attack gauge filled in battle</summary>
		public int Gauge { get { return m_gauge; } set { m_gauge = value; } }

		/// <summary>the gauge the special attack needs (0: none)</summary>
		public int max_sp_cost { get { return (SpecialAttackParam != null) ? SpecialAttackParam.consumeCount : 0; } }

		public bool isSpFullGauge { get { return SpecialAttackParam != null && m_gauge >= SpecialAttackParam.consumeCount; } }

		/// <summary>the special attack's time, whole seconds</summary>
		public int CoolTime { get { return (SpecialAttackParam != null) ? (int)SpecialAttackParam.attackTime : 0; } }

		/// <summary>the combo count that sets the special attack off</summary>
		public int comboCount { get { return (SpecialAttackParam != null) ? SpecialAttackParam.consumeCount : 0; } }

		/// <summary>the special attack's max level</summary>
		public int mMaxSkillLv { get { return (SpecialAttackParam != null) ? SpecialAttackParam.SkillMaxLevel : 0; } }

		/// <summary>the special attack is open (level 1 or more)</summary>
		public bool isAwake { get { return SpecialAttackParam != null && SkillLevel > 0; } }

		public bool isLevelMaxSkill { get { return SpecialAttackParam != null && SkillLevel >= SpecialAttackParam.SkillMaxLevel; } }

		/// <summary>the exp the next level needs from this level, or null at the max level</summary>
		public TroopsLevelParameterInformation nextLevelData
		{
			get { return IsMaxLevel ? null : ShareTroopsDB.Instance.GetLevelInfo(this, Level + 1); }
		}

		/// <summary>how many of the troop a PvP wall holds (one troop a slot)</summary>
		public int troopsNum { get { return 1; } }

		// the rarity line
		/// <summary>the rarity of the last kind of the troop's evolution line</summary>
		public RARITY maxTroopRarity { get { return ShareTroopsDB.Instance.GetEvolutionTroopsFinalRarity(TroopsNo); } }
		/// <summary>true when the troop has reached the top rarity of its line</summary>
		public bool isDecideRarity { get { return PLVMaster.Rarity >= maxTroopRarity; } }
		public bool isRareRarity { get { return PLVMaster.Rarity >= RARITY.SR; } }
		/// <summary>an evolved troop at the end of its line</summary>
		public bool isGenerationAlphabet { get { return IsEvolution && Detail.EvolutionTroopsNo <= 0; } }

		// the stats with a weapon: the weapon master data holds no stat values, so a weapon adds
		// nothing to them (the offsets are 0)
		public int GetAttackWeaponOffset(WeaponParameterInformation weapon) { return 0; }
		public int GetBasePopulationWeaponOffset(WeaponParameterInformation weapon) { return 0; }
		public int GetPopulationLostWeaponOffset(WeaponParameterInformation weapon) { return 0; }
		public int GetSortieGaugeWeaponOffset(WeaponParameterInformation weapon) { return 0; }
		public int GetAttackWithWeapon(WeaponParameterInformation weapon) { return Attack + GetAttackWeaponOffset(weapon); }
		public int GetBasePopulationWithWeapon(WeaponParameterInformation weapon) { return PLVMaster.BasePopulation + GetBasePopulationWeaponOffset(weapon); }
		public int GetPopulationLostWithWeapon(WeaponParameterInformation weapon) { return PLVMaster.UsePopulation + GetPopulationLostWeaponOffset(weapon); }
		public int GetSortieGaugeWithWeapon(WeaponParameterInformation weapon) { return PLVMaster.SortieGauge + GetSortieGaugeWeaponOffset(weapon); }

		// the equipped weapon's bonus on each stat
		public int bonusLevel { get { return GetAttackWeaponOffset(WeaponPara); } }
		public int bonusPopulation { get { return GetBasePopulationWeaponOffset(WeaponPara); } }
		public int bonusPopulationLost { get { return GetPopulationLostWeaponOffset(WeaponPara); } }
		public int bonusSortieGauge { get { return GetSortieGaugeWeaponOffset(WeaponPara); } }

		/// <summary>the material shares this troop's special attack and the skill level can still rise</summary>
		public bool CanSkillLevelUp(TroopsInformation material)
		{
			return material != null && SpecialAttackParam != null && material.SpecialAttackParam != null && material.SpecialAttackParam.no == SpecialAttackParam.no && !isLevelMaxSkill;
		}

		/// <summary>a material of the same kind raises the skill level for sure</summary>
		public bool IsSkillLevelUpCertainly(TroopsInformation material)
		{
			return CanSkillLevelUp(material) && material.TroopsNo == TroopsNo;
		}

		/// <summary>a material of the same kind raises the limit for sure while exceeds remain</summary>
		public bool IsLimitExceedCertainly(TroopsInformation material)
		{
			return material != null && CanLimitExceed(material.TroopsNo);
		}

		/// <summary>the troop uid is a training troop, which raises any troop's limit</summary>
		public bool IsEspeciallylLimitExceedTroops(int uid)
		{
			TroopsData material = ShareTroopsDB.Instance.GetTroopsDataByUid(uid);
			return material != null && material.PLVMaster.Training == 1 && LimitExceedCount < PLVMaster.maxCornerCount;
		}

		/// <summary>the troop uid is a training troop, which raises any troop's skill level</summary>
		public bool IsEspeciallySpecialUpTroops(int uid)
		{
			TroopsData material = ShareTroopsDB.Instance.GetTroopsDataByUid(uid);
			return material != null && material.PLVMaster.Training == 1 && SpecialAttackParam != null && !isLevelMaxSkill;
		}
		// the status screen: level line, exp to the next level, and (value, weapon bonus) pairs
		public bool canLevelup { get { return CanPowerUp(); } }
		public int DeltaEfffect { get { return 0; } }
		public int DeltaAttack { get { return GetAttackWeaponOffset(WeaponPara); } }
		public int DeltaKeep { get { return GetBasePopulationWeaponOffset(WeaponPara); } }
		public int DeltaAttackIconValue { get { return 0; } }

		/// <summary>the plus value a PvP leader has</summary>
		public int plusValue;
	}
}
