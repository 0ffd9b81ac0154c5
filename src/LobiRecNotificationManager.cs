/// <summary>The Lobi recording notice shown when recording is off.</summary>
public static class LobiRecNotificationManager
{
	/// <summary>The recording status sent while recording is off: 0, no notice pending.</summary>
	public static int createDialogTimer()
	{
		return 0;
	}
}
