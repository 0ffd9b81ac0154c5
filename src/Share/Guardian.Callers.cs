using System;
using System.Linq;
using UnityEngine;

namespace Share
{
	/// <summary>
	/// More of an owned guardian, as its callers read it: its parameters under the names of the
	/// list, status, battle and report screens, and the lock it is kept under.
	/// </summary>
	public partial class GuardianData
	{
		// the guardian's parameters under more names
		public GuardianParameterInformation State { get { return m_params; } }
		public GuardianParameterInformation Status { get { return m_params; } }
		public GuardianParameterInformation status { get { return m_params; } }
		public GuardianParameterInformation property { get { return m_params; } }
		public GuardianParameterInformation param { get { return m_params; } }
		public GuardianParameterInformation gGuardian { get { return m_params; } }
		public GuardianParameterInformation skillData { get { return m_params; } }
		public GuardianParameterInformation m_GuardianParameter { get { return m_params; } }

		public int m_TempID { get { return m_uid; } }
		/// <summary>the guardian's number (the sale price table reads it as the level)</summary>
		public int level { get { return m_no; } }
		public GUARDIAN_TYPE Type { get { return m_params.GuardianType; } }
		public DateTime mAvailability { get { return AvailabilityTime; } }
		/// <summary>the guardian's master data</summary>
		public GuardianInformation Data { get { return GuardianDBData; } }
	}

	public partial class GuardianParameterInformation
	{
		[SerializeField] private bool m_isLock;         //!< ロック (protected from sale)
		[SerializeField] private bool m_isSpeedUp;      //!< 今日の速度アップ
		[SerializeField] private RARITY m_rarity = RARITY.UR;

		/// <summary>
		/// A guardian's parameters from its master data (baseStatus) and the server's ratios:
		/// hp and attack in percent of the base values, the speed (skill cool time) as a factor.
		/// </summary>
		public GuardianParameterInformation(GuardianInformation baseStatus, int hpRatio, int attackRatio, float speedRatio, ELEMENT_TYPE elementType, bool enablePassiveSkill1, int[] skillNos, GuardianAdjustmentInformation adjustInfo, RARITY rarity)
			: this(elementType, baseStatus.BaseHp * hpRatio / 100, baseStatus.BaseAttack * attackRatio / 100, baseStatus.BaseSkillCoolTime * speedRatio, baseStatus.Personality, enablePassiveSkill1, skillNos, adjustInfo, baseStatus.GuardianType)
		{
			m_rarity = rarity;
		}

		/// <summary>locked: kept from sale</summary>
		public bool IsLock { get { return m_isLock; } set { m_isLock = value; } }
		public bool isLock { get { return m_isLock; } }
		public bool m_IsLock { get { return m_isLock; } }
		public bool isProtected { get { return m_isLock; } set { m_isLock = value; } }

		/// <summary>the server's speed-up of the day</summary>
		public bool IsSpeedUp { get { return m_isSpeedUp; } set { m_isSpeedUp = value; } }

		public GuardianAdjustmentInformation Adjustment { get { return m_adjustInfo; } }
		public GuardianAdjustmentInformation Info { get { return m_adjustInfo; } }
		public ELEMENT_TYPE element { get { return m_elementType; } }

		// hp, attack and speed (the skill cool time) under more names
		public int DefenseHp { get { return Hp; } }
		public int Vitarity { get { return Hp; } }
		public int m_Hp { get { return Hp; } }
		public int AttackPower { get { return Attack; } }
		public int AtackP { get { return Attack; } }
		public int m_Attack { get { return Attack; } }
		public float Speed { get { return CurrentSkillCoolTime; } }
		public float FieldSpeed { get { return CurrentSkillCoolTime; } }
		public float MoveSpeed { get { return CurrentSkillCoolTime; } }
		public float MoveS { get { return CurrentSkillCoolTime; } }
		public float m_Speed { get { return CurrentSkillCoolTime; } }
		public float mSpeed { get { return CurrentSkillCoolTime; } }

		/// <summary>a guardian carries no equipment: no weapon, armor or leg bonus</summary>
		public int WeaponP { get { return 0; } }
		public int ArmorP { get { return 0; } }
		public float LegP { get { return 0f; } }

		/// <summary>the battle report's level, grade (the rarity) and limit break</summary>
		public int level = 1;
		public int grade { get { return (int)m_rarity; } }
		public int limitBreak;

		/// <summary>how many skill slots hold a skill</summary>
		public int skillLv { get { return m_skillNames.Count(no => no != 0); } }

		/// <summary>the bonus the skill texts show (the adjustment's effect value)</summary>
		public int m_SkillRateBonus { get { return m_adjustInfo != null ? m_adjustInfo.EffectValue : 0; } }
	}

	public partial class GuardianAdjustmentInformation
	{
		// the boss effects a PvP guardian has, read from the adjustment values
		public int HpUpRatio { get { return m_hpPerctageBoost; } }
		public int BossVitalityUpRate { get { return m_hpPerctageBoost; } }
		public int AttackBossLost { get { return m_atkPerctageBoost; } }
		public int BossDamageRate { get { return m_atkDamRate; } }
		public int SortieRepair { get { return m_effectCount; } }
		public int RecoverHPTime { get { return m_effectDuration; } }
		public int RecoverHPValue { get { return m_effectValue; } }
		public int RangeDamage { get { return m_effectFieldRange; } }
		public int RangeDamageValue { get { return m_effectRange; } }
	}

	public partial class GuardianInformation
	{
		/// <summary>the ratios a guardian with none from the server takes: 100 % hp and attack, speed factor 1</summary>
		public int HpApRatio { get { return 100; } }
		public int GpAdjustmentRatio { get { return 100; } }
		public float TotalSpeedRatio { get { return 1f; } }

		public GuardianInformation BaseStatus { get { return this; } }
		public int ࠇ { get { return m_no; } }
		/// <summary>a guardian kind starts at level 1</summary>
		public int LV { get { return 1; } }

		// the base values under the names the production code passes them by
		public ELEMENT_TYPE baseLevel { get { return m_elementType; } }
		public ELEMENT_TYPE element_id { get { return m_elementType; } }
		public ELEMENT_TYPE m_ElementType { get { return m_elementType; } }
		public float baseMoveSpeed { get { return m_baseSkillCoolTime; } }
		public float Speed { get { return m_baseSkillCoolTime; } }
		public PERSONALITY basePriceRatio { get { return m_personality; } }

		public GuardianData m_GuardianData { get { return GuardianData; } }
		public GuardianWeakData m_GuardianPermanence { get { return WeakData; } }
	}

	public partial class GuardianWeakData
	{
		public POWERUP_TYPE m_PowerUpType { get { return m_powerup; } }
		public string m_ChargeEffect { get { return powerupStr; } }
	}

	public partial class GuardianSkillParameterInformation
	{
		public string visibleName { get { return Name; } }

		/// <summary>the skill's text with its value put in</summary>
		public string FormattedText(int value)
		{
			return string.Format(Format ?? string.Empty, value);
		}
	}
}
