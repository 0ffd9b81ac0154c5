using System;

namespace Share
{
	/// <summary>One PvP ranking page choice: where the page starts (own rank, or a given rank) and its label.</summary>
	[Serializable]
	public class PvpRankingFilter
	{
		[UnityEngine.SerializeField] RANKING_FETCH_TYPE m_fetchType;
		[UnityEngine.SerializeField] int m_id;
		[UnityEngine.SerializeField] string m_text;

		public PvpRankingFilter(RANKING_FETCH_TYPE fetchType, int id, string text)
		{
			m_fetchType = fetchType;
			m_id = id;
			m_text = text;
		}

		public RANKING_FETCH_TYPE fetchType { get { return m_fetchType; } }
		public int id { get { return m_id; } }
		public string text { get { return m_text; } }
	}
}
