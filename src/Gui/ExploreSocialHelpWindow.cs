/*
 * Shows a small share-or-cancel window. Show points all three button actions at the one completion
 * callback, so any choice ends with it. While active, the window is on top of the back-key stack,
 * and a back press is passed to the back button as a click.
 */
using System;
using UnityEngine;

namespace Gui
{
	public class ExploreSocialHelpWindow : MonoBehaviour {

		[SerializeField] UIButton backButton;

		public System.Action onClickLineButton;
		public System.Action onClickTwitterButton;
		public System.Action onClickCancelButton;

		System.Action onComplete;

		BackNotifier backNotifier;

		void Awake()
		{
			backNotifier = new BackNotifier( OnTapBackKey, false, 0.5f );
		}

		void OnEnable()
		{
			BackObserver.config.Push( backNotifier );
		}
		void OnDisable()
		{
			BackObserver.config.Pop();
		}

		public void Show( System.Action onComplete )
		{
			// The three actions are assigned here and are not checked for null before being
			// invoked.
			this.onClickLineButton = onComplete;
			this.onClickTwitterButton = onComplete;
			this.onClickCancelButton = onComplete;

			gameObject.SetActive( true );
		}

		public void OnClickLineButton()
		{
			onClickLineButton();
		}

		public void OnClickTwitterButton()
		{
			onClickTwitterButton();
		}

		public void OnClickCancelButton()
		{
			// Cancel hides the window first, and OnDisable pops the back notifier, before the
			// callback runs.
			gameObject.SetActive( false );
			onClickCancelButton();
		}

		void OnTapBackKey()
		{
			backButton.SendMessage( "OnClick" );
		}
	}
}
