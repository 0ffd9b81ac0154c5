/*
 * Agreement screen: show stores a URL and activates the panel, and the handlers wired in Awake
 * route each button. The terms button opens a confirmation popup. The popup's OK hides it and
 * opens the stored URL, while cancel, close or a tap on the empty area only hide it. The agree
 * button raises onTappedBtAgree, and the parent-consent button shows a separate alert panel.
 */
using UnityEngine;
using System;

public class GUI_TitleB_ConfirmAgree : GUI_TitleB_ContentBase
{
	/* ==============================================================
	 * [UnityEngine]
	 * ============================================================== */

	// ボタン
	[SerializeField]
	private UIButton		_btAgreement;					// 利用規約ボタン
	[SerializeField]
	private UIButton		_btAgree;						// 上の同意表明ボタン
	[SerializeField]
	private UIButton		_btAgreeUnderForParent;			// 下の保護者に同意を依頼ボタン

	[SerializeField]
	private GUI_TitleB_ConfirmAgreeAlert		_confirmAgreeAlert;				// 同意案内描画

	/// <summary>
	/// Groups the popup's references so they are set as one block in the inspector; its show and
	/// hide toggle only the root object.
	/// </summary>
	[Serializable]
	private class Confirm
	{
		public GameObject		_root;
		public UIButton			_btOk;
		public UIButton			_btCancel;
		public UIButton			_btClose;
		public UISprite			_emptyArea;
		public void show( bool flag=true )
		{
			_root.gameObject.SetActive( flag );
		}

		public void hide()
		{
			show(false);
		}
	}
	[SerializeField]
	private Confirm			_confirm;						// 外部リンク確認描画
	//----------------------------------------------------------------

	/* ==============================================================
	 * [Generic]
	 * ============================================================== */

	string				_openUrl;

	Action				_callback_tappedBtAgreement	= ()=>{};
	public event Action	onTappedBtAgreement	{ add{ _callback_tappedBtAgreement	+= value; } remove{ _callback_tappedBtAgreement	-= value; } }

	Action				_callback_tappedBtAgree	= ()=>{};
	public event Action	onTappedBtAgree		{ add{ _callback_tappedBtAgree	+= value; } remove{ _callback_tappedBtAgree	-= value; } }

	//################################################################
	// Private/Protected Methods
	//################################################################
	//----------------------------------------------------------------
	void Awake()
	{
		observeEvt();
	}

	//----------------------------------------------------------------
	public void show( string openUrl )
	{
		// Kept for the popup's OK handler, which reads it at tap time, so a later show with
		// another URL changes where OK goes.
		_openUrl	= openUrl;
		gameObject.SetActive(true);
	}

	//----------------------------------------------------------------
	void observeEvt()
	{
		// 利用規約ボタン
		UIEventListener.Get(_btAgreement.gameObject).onClick += (obj)=>
		{
			_confirm.show();
		};

		// 確認ポップアップ
		UIEventListener.Get(_confirm._btOk.gameObject).onClick += (obj)=>
		{
			_confirm.hide();
			// The popup is hidden first, then the URL is handed to Application.OpenURL, which
			// passes it to the platform to open.
			Application.OpenURL( _openUrl );
		};
		UIEventListener.Get(_confirm._btCancel.gameObject).onClick += (obj)=>
		{
			_confirm.hide();
		};
		UIEventListener.Get(_confirm._btClose.gameObject).onClick += (_)=>
		{
			_confirm.hide();
		};
		UIEventListener.Get(_confirm._emptyArea.gameObject).onClick += (_)=>
		{
			_confirm.hide();
		};

		// 同意ボタン
		UIEventListener.Get(_btAgree.gameObject).onClick += (obj)=>
		{
			_callback_tappedBtAgree();
		};

		// 保護者の同意をお願いするボタン
		UIEventListener.Get(_btAgreeUnderForParent.gameObject).onClick += (_)=>{
			_confirmAgreeAlert.show();
		};
	}
}
