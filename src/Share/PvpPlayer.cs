using System;

namespace Share
{
	/// <summary>A PvP opponent offered by matching: who it is, level, leader troop, power and clan.</summary>
	[Serializable]
	public class PvpPlayer
	{
		[UnityEngine.SerializeField] int m_userId;
		[UnityEngine.SerializeField] int m_uuid;
		[UnityEngine.SerializeField] string m_name;
		[UnityEngine.SerializeField] int m_level;
		[UnityEngine.SerializeField] int m_leaderTroopsId;
		[UnityEngine.SerializeField] int m_power;
		[UnityEngine.SerializeField] int m_clanUid;
		[UnityEngine.SerializeField] bool m_isMyRoom;
		[UnityEngine.SerializeField] bool m_isNgUnit;

		public PvpPlayer(int userId, int uuid, string name, int level, int leaderTroopsId, int power, int clanUid, bool isMyRoom, bool isNgUnit)
		{
			m_userId = userId;
			m_uuid = uuid;
			m_name = name;
			m_level = level;
			m_leaderTroopsId = leaderTroopsId;
			m_power = power;
			m_clanUid = clanUid;
			m_isMyRoom = isMyRoom;
			m_isNgUnit = isNgUnit;
		}

		/// <summary>An opponent as the matching answer holds it: its public id, level, league ranking, leader troop,
		/// power, clan, name, whether the server fights it (CPU) and whether its troops may not be recorded.</summary>
		public PvpPlayer(int userId, int level, int ranking, int leaderTroopsId, int power, int clanUid, string name, bool isMyRoom, bool isNgUnit)
			: this(userId, userId, name, level, leaderTroopsId, power, clanUid, isMyRoom, isNgUnit)
		{
			this.ranking = ranking;
		}

		public int userId { get { return m_userId; } }
		public int uuid { get { return m_uuid; } }
		public string name { get { return m_name; } }
		public int lv { get { return m_level; } }
		public int leaderTroopsId { get { return m_leaderTroopsId; } }
		public int power { get { return m_power; } }
		public bool isMyRoom { get { return m_isMyRoom; } }
		public bool isNgUnit { get { return m_isNgUnit; } }
		public int ranking { get; set; }
		public int rankingInPeriod { get; set; }
		public int reward { get; set; }

		/// <summary>the opponent's leader as a level-1 troop of its kind (null for an unknown kind)</summary>
		public TroopsData attacker { get { return ShareTroopsDB.Instance.GetTroopsLevel1DataByNo(m_leaderTroopsId); } }
	}
}
