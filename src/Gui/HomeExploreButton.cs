/*
 * A home explore button that refreshes its exploration status from ShareExploreDB in a loop
 * started on each enable, and opens a detail window on long press. While a party explores, it
 * shows the time left until ExploringPartyFinishTime; otherwise it shows a finished or ready
 * message. The long-press handler passes its flag to the window and switches the loop's wait
 * between 0.3 s and one frame.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Gui	{

public class HomeExploreButton : HomeButtonWithRibbon {

	[SerializeField]
	UISprite _readyMarkSprite;

	[SerializeField]
	UILabel _exploringLabel;

	[SerializeField]
	UILabel _timeLabel;

	[SerializeField]
	UILabel _statusLabel;

	[SerializeField]
	home.DetailWindow _detailWin;

	WaitForSeconds _wait;

	float _longPressedSpan = 0.3f;

	string[] _timeStr = new string[] {
		"{0} 日 {1} 時間",
		"{1:D2}:{2:D2}:{3:D2}",
		"00:{2:D2}:{3:D2}",
		"00:00:{3:D2}",
	};



	void Awake () {
		_wait = new WaitForSeconds ( _longPressedSpan );
		observeEvt ();
	}

	void OnEnable () {
		StartCoroutine ( homingObserve () );
	}


	#region Event

	void observeEvt () {
		
		kgUIEventListener longPressEvt = kgUIEventListener.Get ( gameObject );
		longPressEvt.addLongPressedEvt ( 0.3f, ( go, _ ) => {

			_detailWin.show ( _ );

			// With the flag true the loop yields null and refreshes every frame; false restores
			// the 0.3 s wait.
			_wait = _ ? null : new WaitForSeconds ( _longPressedSpan );

			transform.localScale = Vector3.one;

			UIButton btn = GetComponent <UIButton> ();
			GUI_BasicButtonAnimation anim = GetComponent <GUI_BasicButtonAnimation> ();

			// Returns the button to its normal look. The button and its animation are then
			// disabled while the flag is true and enabled again when it is false.
			btn.SetState ( UIButtonColor.State.Normal, true );
			anim.RestoreColor ();

			btn.enabled = !_;
			anim.enabled = !_;
		}, true );
	}

	#endregion






	#region Coroutine

	IEnumerator homingObserve () {

		ShareExploreDB db = ShareExploreDB.Instance;

		while ( true ) {

			bool isnExploring = db.IsExploringParty ();

			if ( isnExploring ) {
				_exploringLabel.gameObject.SetActive ( true );
				_statusLabel.gameObject.SetActive ( false );

				TimeSpan timeLeft = db.ExploringPartyFinishTime - Share.ShareTime.Now;

				_timeLabel.text = ShareUtils.ToTimeString( timeLeft, _timeStr );
			} else {
				_exploringLabel.gameObject.SetActive ( false );
				_statusLabel.gameObject.SetActive ( true );
				_statusLabel.text = db.IsExistFinishedExploreParty () ? "探索完了！" : "準備OK！";
			}

			// The ready mark needs both an exploring party and a finished party at once.
			_readyMarkSprite.gameObject.SetActive ( isnExploring && db.IsExistFinishedExploreParty () );

			yield return _wait;
		}
	}

	#endregion

}


}
