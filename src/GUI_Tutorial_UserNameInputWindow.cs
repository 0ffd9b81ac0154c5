using UnityEngine;

/// <summary>
/// Tutorial window where the player types the commander's name; OK hands the typed text to
/// callback (the caller checks it and sends it to the server).
/// </summary>
public class GUI_Tutorial_UserNameInputWindow : GUI_Tutorial_BaseWindow
{
	[SerializeField] UIInput m_input;

	public System.Action<string> callback;

	public void OnClickAccept()
	{
		if (callback != null)
			callback(m_input.text);
	}
}
