/*
 * Plays a named Animator state and reports completion, either hiding the object or freezing it on
 * its last frame. Each play runs a coroutine that waits for the state to start and then to end,
 * bounded by a timeout. It then runs the caller's callback and notifies the shared properties with
 * this animation type.
 */
using UnityEngine;
using System;
using System.Collections;

public class GUI_BattleB_Animation : MonoBehaviour {

	private string aniName;
	private GUI_BattleB_Properties objectProperties;

	public Animator anim;

	[SerializeField]
	private GUI_BattleB_Properties.AnimationType animType;

	private Action callBack;

	private GUI_BattleB_Properties battleProperties {
		get {
			if ( objectProperties == null ) {
				objectProperties = GUI_BattleB_Properties.Instance;
			}
			return objectProperties;
		}
	}

	private void Awake() {
		anim.enabled = false;
	}

	private void Start() {
		gameObject.SetActive( false );
	}

	public void Play( string animationName, Action onComplete = null ) {

		gameObject.SetActive( true );
		callBack = onComplete;

		// A 3-second cap means completion fires even if the state never starts or never ends.
		StartCoroutine( PlayAnim( animationName, () => { OnCompleteAnimation(); }, 3.0f ) );

	}

	public void PlayToPause( string animationName, float completeTime, Action onComplete = null ) {

		gameObject.SetActive( true );
		this.callBack = onComplete;
		this.StartCoroutine( PlayAnim( animationName, this.OnCompleteAndPauseAnimation, completeTime ) );

	}

	public void Hide() {
		gameObject.SetActive( false );
	}

	private IEnumerator PlayAnim( string animationName, Action onComplete, float timeOut = 3.0f ) {

		aniName = animationName;
		anim.enabled = true;
		anim.Play( aniName );

		if ( anim.speed == 0 ) {
			anim.speed = 1;
		}

		var nowTime = 0.0f;
		var completeTime = timeOut;

		// Both waits share nowTime, so the timeout bounds the total: with 3 s, a 1 s delay before
		// start leaves 2 s for playback.
		while ( IsPlaying( aniName ) == false && nowTime <= completeTime ) {
			nowTime += Time.deltaTime;
			yield return null;
		}

		while ( IsPlaying( aniName ) == true && nowTime <= completeTime ) {
			nowTime += Time.deltaTime;
			yield return null;
		}

		onComplete();

	}

	private void OnCompleteAnimation( bool isActive = false ) {

		gameObject.SetActive( isActive );

		if ( callBack != null ) {
			callBack();
		}

		anim.enabled = false;
		battleProperties.OnCompleteAnimation( animType );

	}

	private void OnCompleteAndPauseAnimation() {

		// Speed 0 marks an already paused animation, so a skip followed by the natural end
		// completes only once.
		if ( anim.speed == 0 ) {
			return;
		}

		anim.speed = 0;
		OnCompleteAnimation( true );

	}

	private bool IsPlaying( string name ) {
		return anim.GetCurrentAnimatorStateInfo( 0 ).IsName( name );
	}

	public void SkipAndPause() {
		if ( gameObject.activeSelf == true ) {
			StartCoroutine( SkipAndPauseCoroutine() );
		}
	}

	private IEnumerator SkipAndPauseCoroutine() {

		// Jumps to normalized time 1, the end of the last-played state; the one-frame wait lets
		// the Animator apply it before pausing.
		anim.Play( aniName, -1, 1 );
		yield return null;

		OnCompleteAndPauseAnimation();

	}

}
