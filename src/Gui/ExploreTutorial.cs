/*
 * Shows one of four tutorial pages chosen by EXPLORE_TUTORIAL. Show fades the background to half
 * alpha and slides the page down from one screen height above to the origin. OnClickAcceptButton
 * fades the background out and slides the page back up. User actions stay blocked for the length
 * of each tween.
 */
using UnityEngine;
using Share;

namespace Gui {
	public class ExploreTutorial : MonoBehaviour {
		[SerializeField] UISprite 	_background = null;
		[SerializeField] Transform 	_exploreContent = null;
		[SerializeField] Transform 	_partyContent = null;
		[SerializeField] Transform 	_spotContent = null;
		[SerializeField] Transform	_secretContent = null;
		/// <summary>
		/// Replaced on every Show, so it belongs to the page shown last.
		/// </summary>
		System.Action 	_onClickOk = null;
		Transform 		_nowContent = null;





		/// <summary>
		/// Looks only at the pages, not the background; a closing page counts as showing until its
		/// tween finishes.
		/// </summary>
		public bool isShowing{
			get {
				return _exploreContent.gameObject.activeSelf ||
					_partyContent.gameObject.activeSelf ||
						_spotContent.gameObject.activeSelf ||
						_secretContent.gameObject.activeSelf;
			}
		}

		public void Show( EXPLORE_TUTORIAL type, System.Action okCallback ){
			_onClickOk = okCallback;
			GUI_UserActionEventSetting.SetUseAction(false);

			_background.gameObject.SetActive (true);

			TweenAlpha.Begin (
				_background.gameObject,
				0.5f,
				0.5f
			);


			_nowContent = GetContent ( type );
			// Starts one screen height above the origin, e.g. (0, 1080, 0) on a 1080-pixel-high
			// screen, and tweens down to zero over 0.5 s.
			_nowContent.localPosition = Vector3.up * Screen.height;
			_nowContent.gameObject.SetActive (true);

			TweenPosition tp = TweenPosition.Begin (
				_nowContent.gameObject,
				0.5f,
				Vector3.zero
			);

			tp.method = UITweener.Method.EaseOutCubic;
			tp.SetOnFinished (
				delegate{
					GUI_UserActionEventSetting.SetUseAction(true);
				}
			);
		}


		Transform GetContent( EXPLORE_TUTORIAL type ){
			switch (type) {
			case EXPLORE_TUTORIAL.EXPLORE:
				return _exploreContent;
			case EXPLORE_TUTORIAL.PARTY:
				return _partyContent;
			case EXPLORE_TUTORIAL.SPOT:
				return _spotContent;
			case EXPLORE_TUTORIAL.SECRET:
				return _secretContent;
			default:
				// A type not listed here yields no page.
				return null;
			}
		}
		
		
		public void OnClickAcceptButton(){
			GUI_UserActionEventSetting.SetUseAction(false);

			TweenAlpha.Begin (
				_background.gameObject,
				0.5f,
				0f
			);


			// Uses _nowContent from the last Show, so Show must have been called first. The closing
			// page is kept, as the OK callback may show the next one.
			Transform closingContent = _nowContent;
			TweenPosition tp = TweenPosition.Begin (
				_nowContent.gameObject,
				0.5f,
				Vector3.up * Screen.height
			);


			tp.method = UITweener.Method.EaseInCubic;
			tp.SetOnFinished (
				delegate{
					_background.gameObject.SetActive( false );
					GUI_UserActionEventSetting.SetUseAction(true);



					// The callback runs before the closing page is hidden; a page it shows stays
					// shown.
					if( _onClickOk != null ){
						_onClickOk();
					}
					
					
					
					closingContent.gameObject.SetActive( false );
				}
			);
		}
	}
}
