/// <summary>
/// The player's PvP state that the UI shows the PvP icon from, as TelretiaOnlineProc.Proc_SetPvpResult
/// sets it after a PvP battle (the latest battle result's values).
/// </summary>
public class UserData
{
	private static UserData current = new UserData();

	/// <summary>The player's data.</summary>
	public static UserData Current { get { return current; } }

	/// <summary>The PvP state (Share.PVP_TYPE).</summary>
	public int pvpStatus;
	/// <summary>The deck the PvP ranking was played with, and the page of it shown.</summary>
	public int pvpDeckNoGid;
	public int pvpDeckNo;
}
