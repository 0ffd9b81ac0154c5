/*
 * Forwards taps on its update button to onTappedBtUpdate subscribers.
 */
using UnityEngine;
using System;

/// <summary>
/// Derives from MonoBehaviour directly, not the panel base, so it has no show or hide of its own
/// and callers toggle its GameObject.
/// </summary>
public class GUI_TitleB_NewVersion : MonoBehaviour
{

	/* ==============================================================
	 * [UnityEngine]
	 * ============================================================== */
	[SerializeField]
	private UIButton		_btUpdate;


	/* ==============================================================
	 * [Generic]
	 * ============================================================== */
	Action				_callback_tappedBtUpdate	= ()=>{};
	public event Action	onTappedBtUpdate	{ add{ _callback_tappedBtUpdate	+= value; } remove{ _callback_tappedBtUpdate	-= value; } }

	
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
		// Because of the empty default delegate, a tap with no subscribers does nothing instead of
		// throwing.
		UIEventListener.Get(_btUpdate.gameObject).onClick += (_=>{ _callback_tappedBtUpdate(); });
	}
}
