/*
 * Play-selection panel that forwards taps on its new-game and continue buttons to two separate
 * events, and what each choice does is left to the subscribers.
 */
using UnityEngine;
using System;

public class GUI_TitleB_SelectPlay : GUI_TitleB_ContentBase
{
	/* ==============================================================
	 * [UnityEngine]
	 * ============================================================== */
	[SerializeField]
	private UIButton	_btNewGame;
	[SerializeField]
	private UIButton	_btContinue;


	/* ==============================================================
	 * [Generic]
	 * ============================================================== */
	Action				_callback_tappedBtNewGame	= ()=>{};
	public event Action	onTappedBtNewGame	{ add{ _callback_tappedBtNewGame	+= value; } remove{ _callback_tappedBtNewGame	-= value; } }

	Action				_callback_tappedBtContinue	= ()=>{};
	public event Action	onTappedBtContinue	{ add{ _callback_tappedBtContinue	+= value; } remove{ _callback_tappedBtContinue	-= value; } }

	
	//################################################################
	// Private/Protected Methods
	//################################################################
	//----------------------------------------------------------------
	void Awake()
	{
		// Wiring in Awake means it happens once per object, the first time the object becomes
		// active, not on each show.
		observeEvt();
	}

	
	//----------------------------------------------------------------
	void observeEvt()
	{
		// Each button gets its own handler; the empty default delegates let a tap with no
		// subscribers pass silently.
		UIEventListener.Get(_btNewGame.gameObject).onClick += (_=>{ _callback_tappedBtNewGame(); });
		UIEventListener.Get(_btContinue.gameObject).onClick += (_=>{ _callback_tappedBtContinue(); });
	}
}
