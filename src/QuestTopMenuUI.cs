/// <summary>
/// The quest list's top menu, as TelretiaOnlineProc.Proc_SetPvpResult uses it: IsCheckPvP asks
/// the menu to move its cursor to PvP when the player comes back to the quest list.
/// </summary>
public class QuestTopMenuUI
{
	/// <summary>On when the quest list should show PvP first on the next return to it.</summary>
	public static bool IsCheckPvP = false;
}
