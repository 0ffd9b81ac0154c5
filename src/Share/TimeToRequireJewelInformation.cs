using System;

namespace Share
{
	/// <summary>
	/// One band of the "finish now for jewels" table: for a remaining time of MinMinutes up to
	/// MaxMinutes, one jewel shortens the wait by ShortenMinutes.
	/// </summary>
	[Serializable]
	public class TimeToRequireJewelInformation
	{
		[UnityEngine.SerializeField]
		int m_minMinutes;

		[UnityEngine.SerializeField]
		int m_maxMinutes;

		[UnityEngine.SerializeField]
		int m_shortenMinutes;

		public TimeToRequireJewelInformation(int minMinutes, int maxMinutes, int shortenMinutes)
		{
			m_minMinutes = minMinutes;
			m_maxMinutes = maxMinutes;
			m_shortenMinutes = shortenMinutes;
		}


		/// <summary>
		/// Jewels needed to finish a wait of ts at once: the remaining minutes (a started minute
		/// counts whole) divided by the ShortenMinutes of the band that holds them, rounded up.
		/// Nothing left costs 0; a time past every band uses the last band; no table costs 0.
		/// </summary>
		public static int GetRequireJewel(TimeToRequireJewelInformation[] infos, TimeSpan ts)
		{
			if (infos == null || infos.Length == 0 || ts <= TimeSpan.Zero)
			{
				return 0;
			}
			int minutes = (int)Math.Ceiling(ts.TotalMinutes);
			TimeToRequireJewelInformation band = null;
			foreach (TimeToRequireJewelInformation info in infos)
			{
				if (info == null)
				{
					continue;
				}
				band = info;
				if (info.m_minMinutes <= minutes && minutes <= info.m_maxMinutes)
				{
					break;
				}
			}
			if (band == null || band.m_shortenMinutes <= 0)
			{
				return 0;
			}
			return (minutes + band.m_shortenMinutes - 1) / band.m_shortenMinutes;
		}
	}
}
