using Share;

/// <summary>
/// The tutorial data base: where the player stands in the new-game and the PvP tutorials.
/// </summary>
public partial class ShareTutorial
{
	static ShareTutorial s_instance;

	public static ShareTutorial Instance { get { if (s_instance == null) { s_instance = new ShareTutorial(); } return s_instance; } }
	public static ShareTutorial getInstance() { return Instance; }

	/// <summary>Drops the data base; the next Instance starts with no tutorial done.</summary>
	public static void RemoveInstance() { s_instance = null; }

	NewGameTutorialData m_newGame = new NewGameTutorialData();
	PvpTutorialData m_pvp = new PvpTutorialData();

	public NewGameTutorialData GetNewGameTutorialData() { return m_newGame; }
	public PvpTutorialData GetPvpTutorialData() { return m_pvp; }

	/// <summary>true while the new-game tutorial runs</summary>
	public bool IsTutorialMode() { return !m_newGame.isCompleted; }

	/// <summary>true while the town part of a tutorial runs</summary>
	public bool IsTownTutorialMode() { return m_newGame._townTutorialMode || m_pvp._townTutorialMode; }
}
