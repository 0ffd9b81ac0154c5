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
	}
}
