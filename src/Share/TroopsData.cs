using System;

namespace Share
{
	/// <summary>
	/// One owned troop: its kind's master data (the TroopsInformation it extends) and what the
	/// player's copy has: uid, lock, receive date, limit exceeds, level, exp to the next level,
	/// special attack level and equipped weapon.
	/// The callers read these under several names each (uid: UID, Uid, TroopsUid, qbs...;
	/// level: Level, ࣇ, level, lv...); each group below is one value.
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
		public int Uid { get { return m_uid; } set { m_uid = value; } }
		public int uid { get { return m_uid; } set { m_uid = value; } }
		public int qbs { get { return m_uid; } set { m_uid = value; } }
		public int TroopsUid { get { return m_uid; } set { m_uid = value; } }
		public int troops_uid { get { return m_uid; } set { m_uid = value; } }
		public int uIdx { get { return m_uid; } }
		public int gid { get { return m_uid; } }
		public int dataNo { get { return m_uid; } }
		public int Index { get { return m_uid; } }

		// lock
		public bool IsLock { get { return m_isLock; } set { m_isLock = value; } }
		public bool ࡇ { get { return m_isLock; } set { m_isLock = value; } }
		public bool Protect { get { return m_isLock; } set { m_isLock = value; } }

		// date the troop was received
		public DateTime ReceiveDate { get { return new DateTime(m_receiveDateTicks); } set { m_receiveDateTicks = value.Ticks; } }
		public DateTime ࠚ { get { return ReceiveDate; } set { ReceiveDate = value; } }
		public DateTime AvailabilityTime { get { return ReceiveDate; } set { ReceiveDate = value; } }

		// limit exceeds done
		public int LimitExceedCount { get { return m_limitExceedCount; } set { m_limitExceedCount = value; } }
		public int CornerCount { get { return m_limitExceedCount; } set { m_limitExceedCount = value; } }
		public int ࠋ { get { return m_limitExceedCount; } set { m_limitExceedCount = value; } }
		public int limitExceedCount { get { return m_limitExceedCount; } set { m_limitExceedCount = value; } }
		public int limitBreak { get { return m_limitExceedCount; } }

		// level
		public int Level { get { return m_level; } set { m_level = value; } }
		public int ࣇ { get { return m_level; } set { m_level = value; } }
		public int level { get { return m_level; } set { m_level = value; } }
		public int lv { get { return m_level; } set { m_level = value; } }
		public int Lv { get { return m_level; } set { m_level = value; } }

		// exp still needed for the next level
		public int Exp { get { return m_exp; } set { m_exp = value; } }
		public int ࣉ { get { return m_exp; } set { m_exp = value; } }
		public int exp { get { return m_exp; } set { m_exp = value; } }
		public int nextLevelExp { get { return m_exp; } set { m_exp = value; } }
		public int CurrentExp { get { return m_exp; } set { m_exp = value; } }
		public TroopsData LevelData { get { return this; } }

		// special attack level
		public int SkillLevel { get { return m_skillLevel; } set { m_skillLevel = value; } }
		public int SpecialAttackLevel { get { return m_skillLevel; } set { m_skillLevel = value; } }
		public int ࢇ { get { return m_skillLevel; } set { m_skillLevel = value; } }
		public int skillLevel { get { return m_skillLevel; } set { m_skillLevel = value; } }

		// evolved
		public bool IsEvolution { get { return m_isEvolution; } set { m_isEvolution = value; } }
		public bool IsEvolved { get { return m_isEvolution; } set { m_isEvolution = value; } }

		// master data read through the troop
		public TroopsInformation qbt { get { return this; } }
		public TroopsInformation Info { get { return this; } }
		public TroopsInformation info { get { return this; } }
		public TroopsInformation TroopsPara { get { return this; } }
		public int no { get { return TroopsNo; } }
		public int generalId { get { return TroopsNo; } }
		public int Cost { get { return PLVMaster.Cost; } }
		public int unitCost { get { return PLVMaster.Cost; } }

		/// <summary>the max level for the limit exceeds done</summary>
		public int MaxLevel { get { return PLVMaster.GetMaxLevelByLimitExceedCount(m_limitExceedCount); } }
		public int levelMax { get { return MaxLevel; } }
		public int servermaxlevel { get { return MaxLevel; } }

		public bool IsMaxLevel { get { return m_level >= MaxLevel; } }
		public bool isMaxLevel { get { return IsMaxLevel; } }
		public bool is_max_level { get { return IsMaxLevel; } }
		public bool isLevelMax { get { return IsMaxLevel; } }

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
		public WeaponParameterInformation WeaponInfo { get { return WeaponPara; } set { WeaponPara = value; } }
		public WeaponParameterInformation EquippedWeapon { get { return WeaponPara; } set { WeaponPara = value; } }
		public WeaponParameterInformation weapon { get { return WeaponPara; } set { WeaponPara = value; } }
		public WeaponParameterInformation weaponData { get { return WeaponPara; } set { WeaponPara = value; } }
		public WeaponParameterInformation Weapon { get { return WeaponPara; } set { WeaponPara = value; } }
		public WeaponParameterInformation weaponParam { get { return WeaponPara; } set { WeaponPara = value; } }

		/// <summary>
		/// Equips the weapon numbered weaponNo (0 or less: none). The weapon's data is
		/// kept when it is the one already held, else cleared until set through WeaponPara.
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
				m_weapon = null;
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

		public int attack { get { return m_attack; } set { m_attack = value; } }
		public int _atk { get { return m_attack; } set { m_attack = value; } }
		public int Attack { get { return m_attack; } set { m_attack = value; } }
		public int att { get { return m_attack; } }
		public int value_atk { get { return m_attack; } }
		public int _mCurrentAttack { get { return m_attack; } }
		public int cachedTroopsAtk { get { return m_attack; } }
		public int defence { get { return m_defence; } set { m_defence = value; } }
		public int _def { get { return m_defence; } set { m_defence = value; } }
		public int Defense { get { return m_defence; } set { m_defence = value; } }
		public int hp { get { return m_hp; } set { m_hp = value; } }
		public int _hp { get { return m_hp; } set { m_hp = value; } }
		public int Hp { get { return m_hp; } set { m_hp = value; } }

		// more names of the values above
		public int _mTroopsUniqId { get { return m_uid; } }
		public int troops_server_id { get { return m_uid; } }
		public int troopsDataNo { get { return m_uid; } }
		public int deckNo { get { return m_uid; } set { m_uid = value; } }
		public int _mLevel { get { return m_level; } }
		public int characterLevel { get { return m_level; } }
		public int characterSPSkillLevel { get { return m_skillLevel; } }
		public int useSPSkillLevel { get { return m_skillLevel; } }
		public int mSkillLv { get { return m_skillLevel; } }
		public int nextLvPoint { get { return m_exp; } }
		public bool evolved { get { return m_isEvolution; } }
		public bool m_isMaxLevel { get { return IsMaxLevel; } }
		public DateTime availablityTime { get { return ReceiveDate; } set { ReceiveDate = value; } }
		public WeaponParameterInformation m_Weapon { get { return WeaponPara; } }
		public WeaponParameterInformation Equipment { get { return WeaponPara; } }
		public int m_keyWeapon { get { return m_weaponNo; } }
		public TroopsInformation troopsInformation { get { return this; } }
		public TroopsInformation defaultTroopsData { get { return this; } }
		public TroopsParameterInformation unitData { get { return PLVMaster; } }
		public TroopsParameterInformation masterInfo { get { return PLVMaster; } }
		public TroopsParameterInformation kindInfo { get { return PLVMaster; } }
		public TroopsParameterInformation baseInfo { get { return PLVMaster; } }
		public TroopsParameterInformation Unit { get { return PLVMaster; } }
		public TroopsParameterInformation party_data { get { return PLVMaster; } }
		public TroopsParameterInformation BaseData { get { return PLVMaster; } }
		public TroopsParameterInformation cardParameter { get { return PLVMaster; } }
		public int baseId { get { return TroopsNo; } }
		public int No { get { return TroopsNo; } }
		public int GeneralNo { get { return TroopsNo; } }
		public int id { get { return TroopsNo; } }
		public int Icon { get { return TroopsNo; } }
		public int cardID { get { return TroopsNo; } }
		public int graphicID { get { return TroopsNo; } }
		public int uniqueNo { get { return TroopsNo; } }
		public RARITY troopRarity { get { return PLVMaster.Rarity; } }
		public ELEMENT_TYPE Element { get { return PLVMaster.ElementType; } }
		public int cost { get { return PLVMaster.Cost; } }
		public int ConsumeDP { get { return PLVMaster.Cost; } }
		public int basePopulation { get { return PLVMaster.BasePopulation; } }
		public int BasePopulation { get { return PLVMaster.BasePopulation; } }
		public int _mBasePopulationCost { get { return PLVMaster.BasePopulation; } }
		public int sortieGauge { get { return PLVMaster.SortieGauge; } }
		public int sortie_gauge { get { return PLVMaster.SortieGauge; } }
		public int populationLost { get { return PLVMaster.UsePopulation; } }
		public string name_text { get { return ࢢ.Name; } }
		public string GeneralName { get { return ࢢ.Name; } }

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
