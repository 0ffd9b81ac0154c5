/*
 * Two-button window that forwards cancel and accept clicks to optional callbacks; a null callback
 * makes that click do nothing.
 */
using UnityEngine;

public class GUI_Tutorial_ReplyWindow : GUI_Tutorial_BaseWindow
{
	public System.Action callbackReply;
	public System.Action callbackAccept;
	public void OnClickCancel()
	{
		if (callbackReply != null)
			callbackReply();
	}
	public void OnClickAccept()
	{
		if (callbackAccept != null)
			callbackAccept();
	}
}
