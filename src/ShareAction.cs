using Share;

/// <summary>
/// Where the screens report what the player did (a tap, a close, a purchase...), with the
/// name of what it was done on. It keeps the last report.
/// </summary>
public class ShareAction
{
	static ShareAction s_instance;

	public static ShareAction Instance { get { if (s_instance == null) { s_instance = new ShareAction(); } return s_instance; } }
	public static ShareAction instance { get { return Instance; } }
	public static ShareAction getInstance { get { return Instance; } }
	public static ShareAction Action { get { return Instance; } }

	public ACTION LastAction { get; private set; }
	public string LastName { get; private set; }

	public void GameAction(ACTION action, string name = null)
	{
		LastAction = action;
		LastName = name;
	}
}
