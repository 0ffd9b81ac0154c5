using System;

namespace Share
{
	/// <summary>
	/// One PvP ranking kind: its id (InitType), name, icon, page choices, the three levels of
	/// narrowing choices (1: population, 2: leader skill, 3: level), the point label and the
	/// default page; and what the ranking screen has chosen in it.
	/// </summary>
	[Serializable]
	public class PvpRankingType
	{
		public const int FILTER_DEPTH = 3;

		[UnityEngine.SerializeField] int m_id;
		[UnityEngine.SerializeField] string m_name;
		[UnityEngine.SerializeField] int m_icon;
		[UnityEngine.SerializeField] PvpRankingFilter[] m_rankingFilters;
		[UnityEngine.SerializeField] PvpFilter[][] m_filters;
		[UnityEngine.SerializeField] int m_pointType;
		[UnityEngine.SerializeField] int m_defaultRankPage;

		int[] m_selectedFilterIndex = new int[FILTER_DEPTH];
		float[] m_filterScrollValue = new float[FILTER_DEPTH];

		public PvpRankingType(int id, string name, int icon, PvpRankingFilter[] rankingFilters, PvpFilter[] filters1, PvpFilter[] filters2, PvpFilter[] filters3, int pointType, int defaultRankPage)
		{
			m_id = id;
			m_name = name;
			m_icon = icon;
			m_rankingFilters = rankingFilters ?? new PvpRankingFilter[0];
			m_filters = new PvpFilter[][] { filters1 ?? new PvpFilter[0], filters2 ?? new PvpFilter[0], filters3 ?? new PvpFilter[0] };
			m_pointType = pointType;
			m_defaultRankPage = defaultRankPage;
			ResetParameter();
		}

		public int InitType { get { return m_id; } }
		public string text { get { return m_name; } }
		public PvpRankingFilter[] rankingFilters { get { return m_rankingFilters; } }

		/// <summary>the chosen page choice</summary>
		public int selectionRankingIndex { get; set; }
		public PvpRankingFilter selectionRanking
		{
			get { return (0 <= selectionRankingIndex && selectionRankingIndex < m_rankingFilters.Length) ? m_rankingFilters[selectionRankingIndex] : null; }
		}
		public float pvpRankingScrollValue { get; set; }
		/// <summary>the chosen population narrowing</summary>
		public int popFilterId { get; set; }

		/// <summary>the narrowing kind chosen: the first depth (1 to 3) with a choice; -1 for none</summary>
		public int statusSelectType
		{
			get
			{
				for (int depth = 1; depth <= FILTER_DEPTH; depth++)
				{
					if (GetSelectedFilterIndex(depth) >= 0) return depth;
				}
				return -1;
			}
		}

		/// <summary>the narrowing choices of level depth (1 to 3); none for another depth</summary>
		public PvpFilter[] GetFilters(int depth)
		{
			return (1 <= depth && depth <= FILTER_DEPTH) ? m_filters[depth - 1] : new PvpFilter[0];
		}

		public PvpFilter GetFilter(int depth, int index)
		{
			PvpFilter[] filters = GetFilters(depth);
			return (0 <= index && index < filters.Length) ? filters[index] : null;
		}

		public int GetSelectedFilterIndex(int depth)
		{
			return (1 <= depth && depth <= FILTER_DEPTH) ? m_selectedFilterIndex[depth - 1] : -1;
		}

		public void SetSelectedFilterIndex(int depth, int index)
		{
			if (1 <= depth && depth <= FILTER_DEPTH)
			{
				m_selectedFilterIndex[depth - 1] = index;
			}
		}

		public float GetFilterScrollValue(int depth)
		{
			return (1 <= depth && depth <= FILTER_DEPTH) ? m_filterScrollValue[depth - 1] : 0f;
		}

		public void SetFilterScrollValue(int depth, float value)
		{
			if (1 <= depth && depth <= FILTER_DEPTH)
			{
				m_filterScrollValue[depth - 1] = value;
			}
		}

		/// <summary>Clears every choice: no narrowing, first page choice, lists scrolled to the top.</summary>
		public void ResetParameter()
		{
			for (int i = 0; i < FILTER_DEPTH; i++)
			{
				m_selectedFilterIndex[i] = -1;
				m_filterScrollValue[i] = 0f;
			}
			selectionRankingIndex = 0;
			pvpRankingScrollValue = 0f;
			popFilterId = 0;
		}

		/// <summary>Chooses the server's default page.</summary>
		public void SetDefaultFilter()
		{
			selectionRankingIndex = (0 <= m_defaultRankPage && m_defaultRankPage < m_rankingFilters.Length) ? m_defaultRankPage : 0;
		}
	}
}
