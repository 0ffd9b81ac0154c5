/*
 * Title screen panel: a tap anywhere on it sends a TAP action and raises onTappedTitle, and a data
 * repair button opens a confirmation window. Opening that window pushes a back-key notifier onto
 * BackObserver.config. The window's cancel button hides it and pops that notifier, so the back key
 * and cancel share one path. Its repair button raises onTappedBtDataRepair.
 */
using UnityEngine;
using System;

public class GUI_TitleB_Title : GUI_TitleB_ContentBase
{
	/* ==============================================================
	 * [UnityEngine]
	 * ============================================================== */

	[SerializeField]
	private UIButton	_btDataRepair;

	[Serializable]
	class DataRepairConfirmWindow
	{
		public UISprite	_window;
		public UIButton	_btCancel;
		public UIButton	_btRepair;
		public void show( bool flag=true )
		{
			_window.gameObject.SetActive( flag );
		}
		public void hide()
		{
			show(false);
		}
	}
	[SerializeField]
	private DataRepairConfirmWindow	_dataRepairConfirmWindow;

	/* ==============================================================
	 * [Generic]
	 * ============================================================== */
	Action				_callback_tappedTitle	= ()=>{};
	public event Action	onTappedTitle	{ add{ _callback_tappedTitle	+= value; } remove{ _callback_tappedTitle	-= value; } }

	Action				_callback_tappedBtDataRepair	= ()=>{};
	public event Action	onTappedBtDataRepair	{ add{ _callback_tappedBtDataRepair	+= value; } remove{ _callback_tappedBtDataRepair	-= value; } }

	BackNotifier		_backNotifier;

	//################################################################
	// Private/Protected Methods
	//################################################################
	//----------------------------------------------------------------
	void Awake()
	{
		observEvt();
		// Built once here and pushed each time the confirm window opens; its callback routes the
		// back key to the cancel button.
		_backNotifier	= new BackNotifier( OnTapBackKey, false, 0.5f );
	}

	//----------------------------------------------------------------
	public override void show( bool flag=true )
	{
		// Because the base hide calls show(false), both showing and hiding the title also close
		// the confirm window.
		base.show( flag );
		_dataRepairConfirmWindow.hide();
	}

	//----------------------------------------------------------------
	public void hideDataRepairButton()
	{
		_btDataRepair.gameObject.SetActive(false);
	}
	public void hideDataRepairConfirmWindow()
	{
		_dataRepairConfirmWindow.hide();
	}

	//----------------------------------------------------------------
	void observEvt()
	{
		// タイトル画面のタップ
		UIEventListener.Get(gameObject).onClick += ( obj => {
			ShareAction.Instance.GameAction( Share.ACTION.TAP, null );
			_callback_tappedTitle();
		} );

		// データ復元ボタン
		UIEventListener.Get(_btDataRepair.gameObject).onClick += ( _ => {
			// 確認画面を出す
			_dataRepairConfirmWindow.show();
			// Pushed so the back key reaches OnTapBackKey while the window is open; the cancel
			// handler pops it again.
			BackObserver.config.Push( _backNotifier );
		});

		// データ復元キャンセルボタン
		UIEventListener.Get(_dataRepairConfirmWindow._btCancel.gameObject).onClick += ( _ => {
			_dataRepairConfirmWindow.hide();
			BackObserver.config.Pop();
		});

		// データ復元ボタン
		UIEventListener.Get(_dataRepairConfirmWindow._btRepair.gameObject).onClick += ( _ => {
			_callback_tappedBtDataRepair();
		});
	}

	//----------------------------------------------------------------
	void OnTapBackKey()
	{
		// Sends OnClick to the cancel button's object, where the UIEventListener added in
		// observEvt receives it and runs the cancel handler.
		_dataRepairConfirmWindow._btCancel.SendMessage( "OnClick" );
	}


}
