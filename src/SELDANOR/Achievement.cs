namespace SELDANOR
{
	/// <summary>
	/// The game's achievements as TelretiaOnlineProc starts them (Init when the online proc wakes).
	/// The platform achievement service is not part of this program, so there is nothing to set up.
	/// </summary>
	public static class Achievement
	{
		public static void Init()
		{
		}

		/// <summary>Whether InitSync has run (HomeOtherMenu initialises before showing the UI).</summary>
		public static bool Initialized { get; private set; }

		/// <summary>Sets up at once on the caller's behalf; without the service there is nothing more to do.</summary>
		public static void InitSync(UnityEngine.MonoBehaviour caller)
		{
			Init();
			Initialized = true;
		}

		/// <summary>Opens the service's achievement screen (none here: nothing to show).</summary>
		public static void ShowUI()
		{
		}

		/// <summary>false: without the service no achievement is reported</summary>
		public static bool isActive
		{
			get { return false; }
		}

		/// <summary>Reports the achievement id to the service (none here: nothing to do).</summary>
		public static void Report(string achievementId, System.Action<bool> onFinished)
		{
		}
	}
}
