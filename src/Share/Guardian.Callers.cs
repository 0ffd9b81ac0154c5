using System;
using System.Linq;
using UnityEngine;

namespace Share
{
	/// <summary>
	/// More of an owned guardian: its parameters under the names of the
	/// list, status, battle and report screens, and the lock it is kept under.
	/// </summary>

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

		/// <summary>the server's speed-up of the day</summary>
		public bool IsSpeedUp { get { return m_isSpeedUp; } set { m_isSpeedUp = value; } }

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

	public partial class GuardianInformation
	{
		/// <summary>the ratios a guardian with none from the server takes: 100 % hp and attack, speed factor 1</summary>
		public int HpApRatio { get { return 100; } }
		public int GpAdjustmentRatio { get { return 100; } }
		public float TotalSpeedRatio { get { return 1f; } }

		/// <summary>a guardian kind starts at level 1</summary>
		public int LV { get { return 1; } }
	}

	public partial class GuardianSkillParameterInformation
	{
		/// <summary>the skill's text with its value put in</summary>
		public string FormattedText(int value)
		{
			return string.Format(m_format ?? string.Empty, value);
		}
	}
}
