/*
 * Shows a caution screen that calls onSkip either after a wait or when the player taps its next
 * button, whichever comes first. show starts a coroutine that counts frame time up to the wait and
 * then invokes the skip callback. The tap handler wired in Awake invokes the same callback and
 * stops that stored coroutine.
 */
using UnityEngine;
using System.Collections;
using System;

public class GUI_TitleB_Caution : GUI_TitleB_ContentBase
{
	/* ==============================================================
	 * [UnityEngine]
	 * ============================================================== */
	[SerializeField]
	private UISprite		_btNextWindow;	

	/* ==============================================================
	 * [Generic]
	 * ============================================================== */

	Action 					_callback_skip = ()=>{};
	/// <summary>
	/// The backing delegate starts as an empty lambda, so it can be invoked with no subscribers and
	/// without a null check.
	/// </summary>
	public event Action		onSkip { add { _callback_skip += value; } remove { _callback_skip -= value; } }

	//----------------------------------------------------------------
	public float		skipTime
	{
		get{ return 5.0f; }		// ひとまず固定
	}
	IEnumerator _coroutine	= null;

	//################################################################
	// Private/Protected Methods
	//################################################################
	//----------------------------------------------------------------
	void Awake()
	{
		observeEvt();
	}

	//################################################################
	// Public Methods
	//################################################################
	public void show()
	{
		show( skipTime );
	}

	public void show( float waitSec )
	{
		// The enumerator is stored before it starts so the tap handler can stop this exact run;
		// with the default 5 seconds at 60 frames per second the loop runs about 300 frames.
		_coroutine = waitCoroutine( waitSec, ()=>{ _callback_skip(); } );
		gameObject.SetActive( true );
		// Started after SetActive because Unity cannot start a coroutine on an inactive object.
		StartCoroutine( _coroutine );
	}

	//################################################################
	// Private/Protected Methods
	//################################################################
	//----------------------------------------------------------------
	void observeEvt()
	{
		UIEventListener.Get(_btNextWindow.gameObject).onClick += (_)=>{ 
			ShareAction.Instance.GameAction( Share.ACTION.TAP, null );
			_callback_skip();
			StopCoroutine( _coroutine );
		};
	}

	//----------------------------------------------------------------
	IEnumerator waitCoroutine( float pws, Action pwe )
	{
		float time = 0;
		// Time.deltaTime is scaled time, so the wait stalls while Time.timeScale is 0; a wait of 0
		// or less skips the loop and calls back before show returns.
		while( time<pws )
		{
			time+=Time.deltaTime;
			yield return null;
		}
		if( pwe != null ) pwe();
	}
}
