/*
 * Activates the window with a title and message and keeps a callback; OK runs that callback, then
 * reports an OK game action.
 */
using UnityEngine;
using System;

public class GUI_BattleB_AlertWindow : GUI_BattleB_BaseWindow {

	[SerializeField]
	private UILabel TitleLabel;
	[SerializeField]
	private UILabel InformationLabel;

	[SerializeField]
	private UIButton OKButton;

	private Action onComplete;

	public void Show( string title, string information, Action onComplete ) {

		this.gameObject.SetActive( true );
		backAction = this.OnBack;

		TitleLabel.text = title;
		InformationLabel.text = information;

		this.onComplete = onComplete;

	}

	public override void Hide() {
		gameObject.SetActive( false );
	}

	public void OnClickOKButton() {
		// A notice shown with no onComplete stays open until its caller hides it.
		if ( onComplete != null ) onComplete();
		ShareAction.Instance.GameAction( Share.ACTION.OK );
	}

	private void OnBack() {
		// Back simulates an OK click, so it runs the same callback and game action.
		OKButton.SendMessage( "OnClick" );
	}

}
