using System;

namespace Share
{
	/// <summary>
	/// One owned troop: its kind's master data (the TroopsInformation it extends) and what the
	/// player's copy has: uid, lock, receive date, limit exceeds, level, exp to the next level,
	/// special attack level and equipped weapon.
	/// A few values have a second name; each group below is one value.
	/// </summary>
	[Serializable]
	public partial class TroopsData : TroopsInformation
	{
		[UnityEngine.SerializeField]
		int m_uid;

		[UnityEngine.SerializeField]
		bool m_isLock;

		[UnityEngine.SerializeField]
		long m_receiveDateTicks;

		[UnityEngine.SerializeField]
		int m_limitExceedCount;

		[UnityEngine.SerializeField]
		int m_level = 1;

		[UnityEngine.SerializeField]
		int m_exp;

		[UnityEngine.SerializeField]
		int m_skillLevel;

		[UnityEngine.SerializeField]
		bool m_isEvolution;

		[UnityEngine.SerializeField]
		int m_weaponNo;

		[UnityEngine.SerializeField]
		WeaponParameterInformation m_weapon;

		public TroopsData()
		{
		}

		public TroopsData(TroopsInformation info) : base(info)
		{
		}

		/// <summary>A troop of the kind troopsId with blank master data.</summary>
		public TroopsData(int troopsId)
		{
			PLVMaster.TroopsID = troopsId;
		}

		// uid
		public int UID { get { return m_uid; } set { m_uid = value; } }

		// lock
		public bool IsLock { get { return m_isLock; } set { m_isLock = value; } }

		// date the troop was received
		public DateTime ReceiveDate { get { return new DateTime(m_receiveDateTicks); } set { m_receiveDateTicks = value.Ticks; } }

		// limit exceeds done
		public int LimitExceedCount { get { return m_limitExceedCount; } set { m_limitExceedCount = value; } }

		// level
		public int Level { get { return m_level; } set { m_level = value; } }

		// exp still needed for the next level
		public int Exp { get { return m_exp; } set { m_exp = value; } }
		public TroopsData LevelData { get { return this; } }

		// special attack level
		public int SkillLevel { get { return m_skillLevel; } set { m_skillLevel = value; } }

		// evolved
		public bool IsEvolution { get { return m_isEvolution; } set { m_isEvolution = value; } }

		// master data read through the troop

		/// <summary>the max level for the limit exceeds done</summary>
		public int MaxLevel { get { return PLVMaster.GetMaxLevelByLimitExceedCount(m_limitExceedCount); } }

		public bool IsMaxLevel { get { return m_level >= MaxLevel; } }

		// weapon
		/// <summary>the equipped weapon's number (0: none)</summary>
		public int WeaponNo { get { return m_weaponNo; } }

		/// <summary>the equipped weapon's data, when known</summary>
		public WeaponParameterInformation WeaponPara
		{
			get { return m_weapon; }
			set
			{
				m_weapon = value;
				m_weaponNo = (value != null) ? value.NoWeapon : 0;
			}
		}
		public WeaponParameterInformation weaponData { get { return WeaponPara; } set { WeaponPara = value; } }

		/// <summary>
		/// Equips the weapon numbered weaponNo (0 or less: none). The weapon's data is
		/// kept when it is the one already held, else looked up in the item master.
		/// </summary>
		public void EquipWeapon(WeaponParameterInformation weapon)
		{
			WeaponPara = weapon;
		}

		public void EquipWeapon(int weaponNo)
		{
			if (weaponNo <= 0)
			{
				m_weaponNo = 0;
				m_weapon = null;
				return;
			}
			if (m_weapon == null || m_weapon.NoWeapon != weaponNo)
			{
				m_weapon = ShareItemDB.Instance.GetWeaponParamInfoByNo(weaponNo);
			}
			m_weaponNo = weaponNo;
		}
		// the owned troop's stats as the server sends them (history, explore results)
		[UnityEngine.SerializeField]
		int m_attack;

		[UnityEngine.SerializeField]
		int m_defence;

		[UnityEngine.SerializeField]
		int m_hp;

		public int _atk { get { return m_attack; } set { m_attack = value; } }
		public int Attack { get { return m_attack; } set { m_attack = value; } }
		public int _def { get { return m_defence; } set { m_defence = value; } }
		public int Defense { get { return m_defence; } set { m_defence = value; } }
		public int _hp { get { return m_hp; } set { m_hp = value; } }
		public int Hp { get { return m_hp; } set { m_hp = value; } }

		// more names of the values above
		public TroopsInformation troopsInformation { get { return this; } }
		public ELEMENT_TYPE Element { get { return PLVMaster.ElementType; } }
		public int ConsumeDP { get { return PLVMaster.Cost; } }

		/// <summary>true while the troop can still gain levels</summary>
		public bool CanPowerUp()
		{
			return !IsMaxLevel;
		}

		/// <summary>a material of the kind troopsNo can raise the limit while exceeds remain</summary>
		public bool CanLimitExceed(int troopsNo)
		{
			return troopsNo == TroopsNo && m_limitExceedCount < PLVMaster.maxCornerCount;
		}
	}
}
