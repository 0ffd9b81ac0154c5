/*
 * Show stores accept and cancel callbacks and activates the window, and each click handler calls
 * its callback if one is set.
 */
using UnityEngine;

public class GUI_BattleB_EscapePvPWindow : GUI_BattleB_BaseWindow
{
	public System.Action OnCancelCallback;
	public System.Action OnAcceptCallback;

	protected override void Awake()
	{
		base.Awake();
		backAction = delegate
		{
			// Back is routed by sending OnClick to the child named CancelButton, so it acts like
			// that button.
			transform.FindChild("CancelButton").SendMessage("OnClick");
		};
	}

	public void OnClickCancel()
	{
		if (OnCancelCallback != null)
		{
			OnCancelCallback();
		}
	}

	public void OnClickAccept()
	{
		if (OnAcceptCallback != null)
		{
			OnAcceptCallback();
		}
	}

	public void Show(System.Action OnAccept = null, System.Action OnCancel = null)
	{
		OnCancelCallback = OnCancel;
		OnAcceptCallback = OnAccept;
		gameObject.SetActive(true);
	}

	public override void Hide()
	{
		gameObject.SetActive(false);
	}
}
