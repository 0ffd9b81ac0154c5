/*
 * Forwards taps on its next button to onTappedBtNext subscribers, with visibility coming from the
 * inherited show and hide.
 */
using UnityEngine;
using System;

public class GUI_TitleB_CompleteLoginBridge : GUI_TitleB_ContentBase
{
	/* ==============================================================
	 * [UnityEngine]
	 * ============================================================== */
	[SerializeField]
	private UIButton	_btNext;


	/* ==============================================================
	 * [Generic]
	 * ============================================================== */
	Action				_callback_tappedBtNext	= ()=>{};
	public event Action	onTappedBtNext	{ add{ _callback_tappedBtNext	+= value; } remove{ _callback_tappedBtNext	-= value; } }

	
	//################################################################
	// Private/Protected Methods
	//################################################################
	//----------------------------------------------------------------
	void Awake()
	{
		// Registered once in Awake, so the handler is in place from the first activation; the
		// empty default delegate lets the tap go through even with no subscribers.
		UIEventListener.Get(_btNext.gameObject).onClick += (obj)=>{ _callback_tappedBtNext(); };
	}
}
