/*
 * Login-bridge confirmation panel with login and back buttons. Each tap is forwarded to its own
 * event, and the panel does not hide itself or change state, which leaves that to the subscribers.
 */
using UnityEngine;
using System;

public class GUI_TitleB_ConfirmLoginBridge : GUI_TitleB_ContentBase
{
	/* ==============================================================
	 * [UnityEngine]
	 * ============================================================== */
	[SerializeField]
	private UIButton		_btLogin;
	[SerializeField]
	private UIButton		_btBack;


	/* ==============================================================
	 * [Generic]
	 * ============================================================== */
	Action				_callback_tappedBtLogin	= ()=>{};
	/// <summary>
	/// Both events start with an empty default delegate, so the click handlers can invoke them
	/// unconditionally.
	/// </summary>
	public event Action	onTappedBtLogin	{ add{ _callback_tappedBtLogin	+= value; } remove{ _callback_tappedBtLogin	-= value; } }

	Action				_callback_tappedBtBack	= ()=>{};
	public event Action	onTappedBtBack	{ add{ _callback_tappedBtBack	+= value; } remove{ _callback_tappedBtBack	-= value; } }

	//################################################################
	// Private/Protected Methods
	//################################################################
	//----------------------------------------------------------------
	void Awake()
	{
		observeEvt();
	}

	//----------------------------------------------------------------
	void observeEvt()
	{
		// Subscribed once in Awake; adding these again elsewhere would make one tap raise the
		// event twice.
		UIEventListener.Get(_btLogin.gameObject).onClick	+= (obj)=>{ _callback_tappedBtLogin();};
		UIEventListener.Get(_btBack.gameObject).onClick		+= (obj)=>{ _callback_tappedBtBack();};
	}
}
