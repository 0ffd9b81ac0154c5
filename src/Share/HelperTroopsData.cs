using System;

namespace Share
{
	/// <summary>
	/// A troop another player lends for a quest, with who lends it: the lender's index, the
	/// troop's reference index, kind, level, skill level, outfit, weapon, whether the lender is a
	/// friend, the lender's name and rank, the leader skill and the lender's last logout.
	/// </summary>
	[Serializable]
	public partial class HelperTroopsData
	{
		[UnityEngine.SerializeField] int m_helperIndex;
		[UnityEngine.SerializeField] int m_refIndex;
		[UnityEngine.SerializeField] int m_troopsId;
		[UnityEngine.SerializeField] int m_level;
		[UnityEngine.SerializeField] int m_skillLevel;
		[UnityEngine.SerializeField] int m_outfitId;
		[UnityEngine.SerializeField] int m_weaponId;
		[UnityEngine.SerializeField] bool m_isFriend;
		[UnityEngine.SerializeField] string m_playerName;
		[UnityEngine.SerializeField] int m_playerRank;
		[UnityEngine.SerializeField] int m_leaderSkillId;
		[UnityEngine.SerializeField] long m_logoutTimeTicks;
		[UnityEngine.SerializeField] long m_lastUseTimeTicks;
		[UnityEngine.SerializeField] int m_limitExceed;

		public HelperTroopsData(int helperIndex, int refIndex, int troopsId, int level, int skillLevel, int outfitId, int weaponId, bool isFriend, string playerName, int playerRank, int leaderSkillId, DateTime logoutTime)
		{
			m_helperIndex = helperIndex;
			m_refIndex = refIndex;
			m_troopsId = troopsId;
			m_level = level;
			m_skillLevel = skillLevel;
			m_outfitId = outfitId;
			m_weaponId = weaponId;
			m_isFriend = isFriend;
			m_playerName = playerName;
			m_playerRank = playerRank;
			m_leaderSkillId = leaderSkillId;
			m_logoutTimeTicks = logoutTime.Ticks;
		}

		/// <summary>
		/// A helper as the server's helper list sends it: no weapon; the rarity is the one the
		/// troop's kind holds (HelperTroops.PLVMaster.Rarity).
		/// </summary>
		public HelperTroopsData(int helperIndex, int refIndex, int troopsId, string playerName, int level, int rarity, int skillLevel, bool isFriend, int outfitId, int playerRank, int leaderSkillId, DateTime logoutTime)
			: this(helperIndex, refIndex, troopsId, level, skillLevel, outfitId, 0, isFriend, playerName, playerRank, leaderSkillId, logoutTime)
		{
		}

		public int HelperIndex { get { return m_helperIndex; } }
		public int RefIndex { get { return m_refIndex; } }
		public int TroopsId { get { return m_troopsId; } }
		public int Level { get { return m_level; } }
		public int SkillLevel { get { return m_skillLevel; } }
		public int OutfitId { get { return m_outfitId; } }
		public int WeaponId { get { return m_weaponId; } }
		public bool isFriend { get { return m_isFriend; } }
		public string HelperTroopsPlayerName { get { return m_playerName; } }
		public int HelperTroopsPlayerLevel { get { return m_playerRank; } }
		public int LeaderSkillId { get { return m_leaderSkillId; } }
		public DateTime LogoutTime { get { return new DateTime(m_logoutTimeTicks); } }
		/// <summary>limit exceeds of the lent troop</summary>
		public int LimitExceed { get { return m_limitExceed; } set { m_limitExceed = value; } }
		/// <summary>when the helper was last used</summary>
		public DateTime lastDay { get { return new DateTime(m_lastUseTimeTicks); } set { m_lastUseTimeTicks = value.Ticks; } }

		/// <summary>the lent troop as an owned-troop record of its kind (null for an unknown kind)</summary>
		public TroopsData HelperTroops
		{
			get
			{
				TroopsInformation info = ShareTroopsDB.Instance.GetTroopsInfoByNo(m_troopsId);
				if (info == null)
				{
					return null;
				}
				TroopsData data = new TroopsData(info);
				data.UID = m_refIndex;
				data.Level = m_level;
				data.SkillLevel = m_skillLevel;
				data.LimitExceedCount = m_limitExceed;
				data.EquipWeapon(m_weaponId);
				return data;
			}
		}
	}
}
