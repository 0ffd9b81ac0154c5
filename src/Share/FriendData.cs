using System;

namespace Share
{
	/// <summary>A friend (or a friend request): the player, last login and the leader troop shown for them.</summary>
	[Serializable]
	public class FriendData
	{
		[UnityEngine.SerializeField] int m_userId;
		[UnityEngine.SerializeField] string m_name;
		[UnityEngine.SerializeField] int m_level;
		[UnityEngine.SerializeField] long m_loginTimeTicks;
		[UnityEngine.SerializeField] int m_troopsId;
		[UnityEngine.SerializeField] int m_troopsLevel;
		[UnityEngine.SerializeField] int m_skillLevel;
		[UnityEngine.SerializeField] int m_costumeId;
		[UnityEngine.SerializeField] bool m_isNew;
		[UnityEngine.SerializeField] int m_weaponId;

		public FriendData(int userId, string name, int level, DateTime loginTime, int troopsId, int troopsLevel, int skillLevel, int costumeId, bool isNew, int weaponId)
		{
			m_userId = userId;
			m_name = name;
			m_level = level;
			m_loginTimeTicks = loginTime.Ticks;
			m_troopsId = troopsId;
			m_troopsLevel = troopsLevel;
			m_skillLevel = skillLevel;
			m_costumeId = costumeId;
			m_isNew = isNew;
			m_weaponId = weaponId;
		}

		/// <summary>
		/// A friend as the server's friend list sends it: the player's level, the leader troop's
		/// kind and level (the screens show no comment, ranking or favourite mark).
		/// </summary>
		public FriendData(int userId, string name, int level, DateTime loginTime, int leaderNo, int leaderLevel, string comment, int rank, bool isNew, int isFavorite)
			: this(userId, name, level, loginTime, leaderNo, leaderLevel, 0, 0, isNew, 0)
		{
		}

		public int userId { get { return m_userId; } }
		public string Name { get { return m_name; } }
		public int Level { get { return m_level; } }
		public DateTime LogInTime { get { return new DateTime(m_loginTimeTicks); } }
		public bool IsNew { get { return m_isNew; } set { m_isNew = value; } }
		// The friend screens' values (GUI_TownB_Friend, FriendInfoViewBase): the title, the
		// leader's kind, evolved or not.
		/// <summary>A title a player may wear (its name and first text line).</summary>
		public class FriendTitle
		{
			public string Name;
			public string Text1;
		}
		/// <summary>The friend's title; friends' titles are not sent, so none (null).</summary>
		public FriendTitle Title { get { return null; } }
		/// <summary>The leader troop's kind as the friend list sorts it: rarity, element, role.</summary>
		public class LeaderKind
		{
			public RARITY _rarity;
			public ELEMENT_TYPE _element;
			public UNIT_TYPE _role;
		}
		public class LeaderData
		{
			public LeaderKind _mDataPart = new LeaderKind();
		}
		public LeaderData _leaderData
		{
			get
			{
				LeaderData leader = new LeaderData();
				TroopsInformation info = ShareTroopsDB.Instance.GetTroopsInfoByNo(m_troopsId);
				if (info != null)
				{
					leader._mDataPart._rarity = info.rarity;
					leader._mDataPart._element = info.PLVMaster.ElementType;
					leader._mDataPart._role = info.PLVMaster.UnitType;
				}
				return leader;
			}
		}
		public bool IsEvolved
		{
			get
			{
				TroopsData data = FriendTroops;
				return data != null && data.evoLv > 0;
			}
		}

		/// <summary>the friend's leader troop (null for an unknown kind)</summary>
		public TroopsData FriendTroops
		{
			get
			{
				TroopsData data = ShareTroopsDB.Instance.GetTroopsLevel1DataByNo(m_troopsId);
				if (data != null)
				{
					data.Level = m_troopsLevel;
					data.SkillLevel = m_skillLevel;
					data.EquipWeapon(m_weaponId);
				}
				return data;
			}
		}
	}
}
