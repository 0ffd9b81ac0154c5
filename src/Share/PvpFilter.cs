using System;

namespace Share
{
	/// <summary>One PvP ranking narrowing choice (an area, a leader skill, a level band).</summary>
	[Serializable]
	public class PvpFilter
	{
		[UnityEngine.SerializeField] int m_id;
		[UnityEngine.SerializeField] string m_text;

		public PvpFilter(int id, string text)
		{
			m_id = id;
			m_text = text;
		}

		public int id { get { return m_id; } }
		public string text { get { return m_text; } }
	}
}
