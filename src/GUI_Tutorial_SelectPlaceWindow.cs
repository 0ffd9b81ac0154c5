using UnityEngine;

/// <summary>
/// Tutorial window that asks for an area (birthplace or where the player lives) with the area
/// picker under it; OK hands the picked area to callback.
/// </summary>
public class GUI_Tutorial_SelectPlaceWindow : GUI_Tutorial_BaseWindow
{
	public System.Action<Share.AREA> callback;

	[SerializeField] GUI_TownB_AreaSelection m_selection;	// エリア選択

	public void OnClickAccept()
	{
		if (callback != null)
			callback(m_selection.CurrentArea);
	}
}
