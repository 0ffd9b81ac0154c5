using System;

namespace Share
{
	/// <summary>
	/// A point in time or a length of time kept in a serializable field (its ticks), and the
	/// game's clock: the server's current time, taken as the device clock plus the offset that
	/// SetSvTimeSpan records from the last server timestamp.
	/// The callers read the server's current time under many names (Now, NowTime, current, serverTime,
	/// CurrentTime, CurrentUtcTime, DateTimeFromUtc, UTCNow, Server, dateTime, systemTime,
	/// instance, clt_now, minimumTime, DAYTIME00, EndTime): all are that one clock.
	/// </summary>
	[Serializable]
	public class ShareTime
	{
		[UnityEngine.SerializeField]
		long m_ticks;

		[UnityEngine.SerializeField]
		DateTimeKind m_kind;

		/// <summary>server time minus device time, set from each server answer</summary>
		static TimeSpan s_svTimeSpan = TimeSpan.Zero;

		public ShareTime()
		{
		}

		public ShareTime(DateTime dateTime)
		{
			setDateTime(dateTime);
		}

		public ShareTime(TimeSpan timeSpan)
		{
			setTimeSpan(timeSpan);
		}

		/// <summary>A copy of time; a null time gives the zero value.</summary>
		public ShareTime(ShareTime time)
		{
			copy(time);
		}

		public DateTime ToDateTime()
		{
			return new DateTime(m_ticks, m_kind);
		}

		public TimeSpan ToTimeSpan()
		{
			return new TimeSpan(m_ticks);
		}

		public void setDateTime(DateTime dateTime)
		{
			m_ticks = dateTime.Ticks;
			m_kind = dateTime.Kind;
		}

		/// <summary>Sets the time from the server's unix time (seconds since 1970 UTC), as local time.</summary>
		public void setDateTime(long unixTime)
		{
			setDateTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime).ToLocalTime());
		}

		public void setTimeSpan(TimeSpan timeSpan)
		{
			m_ticks = timeSpan.Ticks;
			m_kind = DateTimeKind.Unspecified;
		}

		public void copy(ShareTime time)
		{
			m_ticks = (time != null) ? time.m_ticks : 0;
			m_kind = (time != null) ? time.m_kind : DateTimeKind.Unspecified;
		}

		/// <summary>Records the server's current time: later reads of Now are shifted by the
		/// difference between it and the device clock.</summary>
		public static void SetSvTimeSpan(DateTime serverNow)
		{
			s_svTimeSpan = serverNow - DateTime.Now;
		}

		public static TimeSpan GetSvTimeSpan()
		{
			return s_svTimeSpan;
		}

		/// <summary>The server's current time (device clock plus the recorded offset).</summary>
		public static DateTime Now { get { return DateTime.Now + s_svTimeSpan; } }

		public static DateTime NowTime { get { return Now; } }
		public static DateTime current { get { return Now; } }
		public static DateTime instance { get { return Now; } }
		public static DateTime minimumTime { get { return Now; } }
		public static DateTime DAYTIME00 { get { return Now; } }

		/// <summary>The server's current date at midnight.</summary>
		public static DateTime Today { get { return Now.Date; } }

		/// <summary>No date set: the earliest DateTime.</summary>
		public static DateTime defaultValue { get { return DateTime.MinValue; } }
		public static DateTime limitDate { get { return DateTime.MinValue; } }
	}
}
