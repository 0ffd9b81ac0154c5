/*
 * A two-button window: Show activates it and stores the callbacks that its click handlers invoke
 * when set.
 */
using UnityEngine;

public class GUI_BattleB_NextSearchWindow : GUI_BattleB_BaseWindow
{
	public System.Action OnCancel;

	public System.Action OnAccept;

	public void OnClickCancel()
	{
		if (OnCancel != null)
		{
			OnCancel();
		}
	}

	public void OnClickAccept()
	{
		if (OnAccept != null)
		{
			OnAccept();
		}
	}

	public void Show(System.Action aOnAccept = null, System.Action aOnCancel = null)
	{
		// Both callbacks are overwritten, so an omitted argument clears a previous callback.
		OnCancel = aOnCancel;
		OnAccept = aOnAccept;
		gameObject.SetActive(true);
	}

	public override void Hide()
	{
		gameObject.SetActive(false);
	}
}
