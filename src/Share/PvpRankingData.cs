using System;

namespace Share
{
	/// <summary>One row of a PvP ranking page: rank, score, the player and whether it is the own row.</summary>
	[Serializable]
	public class PvpRankingData
	{
		[UnityEngine.SerializeField] int m_deckNo;
		[UnityEngine.SerializeField] int m_rank;
		[UnityEngine.SerializeField] int m_score;
		[UnityEngine.SerializeField] int m_userId;
		[UnityEngine.SerializeField] string m_name;
		[UnityEngine.SerializeField] int m_level;
		[UnityEngine.SerializeField] int m_troopsId;
		[UnityEngine.SerializeField] bool m_isOwn;

		/// <summary>a row as the server's ranking detail gives it</summary>
		public PvpRankingData(int deckNo, int rank, int score, int userId, string name, int level, bool isOwn)
		{
			m_deckNo = deckNo;
			m_rank = rank;
			m_score = score;
			m_userId = userId;
			m_name = name;
			m_level = level;
			m_isOwn = isOwn;
		}

		/// <summary>a row with the player's leader troop (the offline data's form)</summary>
		public PvpRankingData(int rank, int score, int userId, string name, int level, int troopsId, bool isOwn)
			: this(0, rank, score, userId, name, level, isOwn)
		{
			m_troopsId = troopsId;
		}

		public int ranking { get { return m_rank; } }
		public int score { get { return m_score; } }
		public string battleRating1 { get { return m_score.ToString("#,##0"); } }
		public int userId { get { return m_userId; } }
		public string name { get { return m_name; } }
		public int level { get { return m_level; } }
		public bool IsOwn { get { return m_isOwn; } }
		/// <summary>The player's shown troop (GUI_TownB_PvpRankingData), looked up by its number.</summary>
		public TroopsInformation pvp { get { return ShareTroopsDB.Instance.GetTroopsInfoByNo(m_troopsId); } }
	}
}
