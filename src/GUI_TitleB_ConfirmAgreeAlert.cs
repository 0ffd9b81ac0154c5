/*
 * Alert panel that any of its three buttons closes; the side close button also sends a CLOSE game
 * action first.
 */
using UnityEngine;

public class GUI_TitleB_ConfirmAgreeAlert : GUI_TitleB_ContentBase
{
	/* ==============================================================
	 * [UnityEngine]
	 * ============================================================== */

	// ボタン
	[SerializeField]
	private UISprite		_btCancel;						// コンテンツ外キャンセルボタン
	[SerializeField]
	private UISprite		_btOK;							// OKボタン
	[SerializeField]
	private UISprite		_btClose;						// 横のクローズボタン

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
		// One handler is attached to all three objects, so it tells them apart by comparing the
		// clicked object with the close button's.
		GameObject[] btnList = new GameObject[] {
			_btCancel.gameObject,
			_btOK.gameObject,
			_btClose.gameObject
		};

		foreach( var obj in btnList )
		{
			UIEventListener.Get(obj).onClick += (_obj)=>
			{ 
				if( _btClose.gameObject == _obj )
				{
					ShareAction.Instance.GameAction( Share.ACTION.CLOSE, null );
				}
				// The inherited hide, which deactivates the whole panel.
				hide();
			};

		}
	}
}
