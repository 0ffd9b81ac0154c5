/*
 * Boss-charge tutorial window whose close button asks for confirmation first; only an accepted
 * confirmation reports the close through callbackHide.
 */
using UnityEngine;

public class GUI_Tutorial_BossChargeWindow : GUI_Tutorial_BaseWindow
{
	//=========================================================================
	// [SerializeField]
	//=========================================================================
	
	[SerializeField] GUI_Tutorial_ReplyWindow m_closeWindow;
	
	public System.Action callbackHide;
	
	
	//=========================================================================
	// UI callbacks
	//=========================================================================
	
	public void
	OnClickClose()
	{
		// Cancel on the confirmation just hides it and leaves this window open.
		m_closeWindow.callbackReply = delegate()
		{ m_closeWindow.Hide(); };
		m_closeWindow.callbackAccept = OnClickCloseConfirmButton;
		m_closeWindow.Show();
	}
	
	public void
	OnClickCloseConfirmButton()
	{
		// Accept hides the confirmation and hands the rest of the close to callbackHide.
		m_closeWindow.Hide();
		if (callbackHide != null)
			callbackHide();
	}
	

}
