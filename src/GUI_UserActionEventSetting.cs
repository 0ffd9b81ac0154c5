using UnityEngine;

/// <summary>
/// Says whether the screen takes the player's input now. SetUseAction switches it for the whole
/// game (the callers turn it off while something runs that a tap must not disturb, and back on
/// after); each GUI root holds one of these components, whose own switch the server-wait
/// indicator turns off while it shows. IsUseAction is true only while both allow input.
/// </summary>
public class GUI_UserActionEventSetting : MonoBehaviour
{
	private static bool useAction = true;
	private static GUI_UserActionEventSetting current;

	/// <summary>Off while the server-wait indicator blocks input.</summary>
	public bool isActiveUserActionEventSetting = true;
	/// <summary>On while an event notice is up.</summary>
	public bool isNoticeEvent;
	/// <summary>On while the tutorial runs the quest by itself.</summary>
	public bool isAutoQuest;
	/// <summary>On while a town action event runs.</summary>
	public bool IsActionEvent;

	private void Awake()
	{
		current = this;
	}

	public static bool IsUseAction(GameObject obj)
	{
		return useAction && (current == null || current.isActiveUserActionEventSetting);
	}

	public static void SetUseAction(bool use, GameObject obj = null)
	{
		useAction = use;
	}
}
