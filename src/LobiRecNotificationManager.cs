/// <summary>The Lobi recording notice shown when recording is off.</summary>
public static class LobiRecNotificationManager
{
	/// <summary>The recording status sent while recording is off: 1 (0 is sent while it is on).</summary>
	public static int createDialogTimer()
	{
		return 1;
	}
}
