// UnixTimeToSystemDate and GetLastTime, as TelretiaOnlineProc.2.cs writes them. That file cannot be
// built (it goes through an API layer that no file holds), while the other TelretiaOnlineProc files
// call these two 83 times; so the two stand here, and are the copy that is built.
public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	// 日時を戻す
	public static System.DateTime UnixTimeToSystemDate( long unixTime )
	{
		// The seconds count from the UTC epoch and are then converted to local time. For example,
		// 86400 is exactly one day after the epoch, shifted by the local offset.
		return
				( new System.DateTime( 1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc ) )
						.AddSeconds( unixTime )
						.ToLocalTime();
	}

	public static System.DateTime GetLastTime( System.DateTime nextTime )
	{
		System.DateTime lastNowTimeInt = Share.ShareTime.qbn;
		// Returns the earlier of ShareTime.qbn and nextTime. When the two are equal, nextTime is
		// returned.
		if ( lastNowTimeInt.CompareTo( nextTime ) < 0 )
		{
			return lastNowTimeInt;
		}
		else
		{
			return nextTime;
		}
	}
}
