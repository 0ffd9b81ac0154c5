/*
 * Shows the home bonus button and the panel for a running bonus. Start fetches the current bonus
 * through ShareHome, and a button click executes the bonus and applies the returned data.
 * setBonusData opens the alert window for a bonus whose status is NONE and marks it DOING. For the
 * two time-limited types it runs a countdown coroutine that refreshes the remaining-time label
 * every 0.3 s and calls timeOut once the end time passes. The button shows and hides with an
 * iTween scale animation.
 */
using UnityEngine;
using System.Collections;
using Gui;
using System;
using Share;

namespace Gui
{
public class HomeBonus : MonoBehaviour {

	[SerializeField]
    Transform button;

    [SerializeField]
    UIButton bttn;

	[Header("ボーナス情報")]

	[SerializeField]
	GameObject infoRoot;

	[SerializeField]
	UILabel infoLabel;

	[SerializeField]
	UILabel timeLabel;

	BonusNpcData bonus;

	/// <summary>
	/// 残り時間表示用コルーチン
	/// </summary>
	IEnumerator observeCoroutine;

    #region Property


	public bool isShow {
		get {
			return button.gameObject.activeSelf;
		}
	}

	public bool isShowInfo {
		get {
			return infoRoot.gameObject.activeSelf;
		}
	}

    #endregion

    #region Method

    public void showBonusButton ( bool show = true ) {

		// While the info panel is visible, the button is neither shown nor hidden.
		if ( isShowInfo ) {
			return;
		}

		Vector3 scale = ( show ) ? Vector3.one : Vector3.zero;

		bttn.collider.enabled = show;

		var ht = iTween.Hash ( 
		         	"scale", scale, 
		         	"time", 0.5f, 
		         	"easetype",iTween.EaseType.easeOutQuad );

		// Showing starts from scale zero so the button grows in. Hiding deactivates the object
		// only after the shrink tween finishes, through the oncomplete method that iTween calls by
		// name.
		if ( show ) {
			button.localScale = Vector3.zero;
			button.gameObject.SetActive ( true );
		} else {
			ht["oncomplete"] = "hideBonusButtonCompleteTween";
		}

		iTween.ScaleTo ( button.gameObject, ht );
	}

	public void hideBonusButton () {
		showBonusButton ( false );
	}

	/// <summary>
	/// ボーナスデータを反映
	/// </summary>
	public void setBonusData ( BonusNpcData bonus, System.Action onCompOpen = null ) {
		
		if ( bonus == null ) {
			return;
		}

		this.bonus = bonus;

		// Only a NONE bonus opens the alert. The status then becomes DOING, so a later call with
		// the same object skips the alert.
		if ( bonus.status == BONUS_STATUS.NONE ) {

			GUI_TownB_AlertBonus b = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBonus;
			b.showBonusInfo ( bonus, onCompOpen );
		}

		bonus.status = BONUS_STATUS.DOING;

		if ( !isTimeLimitBonus() ) {
			infoRoot.SetActive ( false );
			return;
		}

		// Any running countdown is stopped before a new one starts, so only one coroutine writes
		// the labels.
		if ( null != observeCoroutine ) {
			StopCoroutine ( observeCoroutine );
		}

		observeCoroutine = observeTimeLeftCoroutine ();

		StartCoroutine ( observeCoroutine );
	}

   
	/// <summary>
	/// 残り時間が尽たときに呼ぶ
	/// </summary>
	public void timeOut () {

		infoRoot.SetActive ( false );

		// 何もTweenせずにバナー消去

		StopCoroutine ( observeCoroutine );
		observeCoroutine = null;
	}

	
	/// <summary>
	/// HomeBonusでedit 即時で変化反映させたい時
	/// </summary>
	public void observeTimeLeft () {

		// Restarts the countdown only if one exists, and does nothing when no time-limited bonus
		// is running.
		if ( null != observeCoroutine ) {
			StopCoroutine ( observeCoroutine );
			observeCoroutine = observeTimeLeftCoroutine ();
			StartCoroutine ( observeCoroutine );
		}
	}

	public bool isTimeLimitBonus () {
		return bonus.type == BONUS_TYPE.CUT_PLANT_TIME 
			|| bonus.type == BONUS_TYPE.PRODUCTION_GRADE_RATE_UP;
	}


	#endregion

	#region Coroutine

	void Awake () {
		observeEvt ();
	}

	void Start () {
		ShareHome.instance.GetBonusAsync ( b => setBonusData ( b ) );
	}


	void OnEnable () {
		// Deactivating the object stops its coroutines, so the stored countdown enumerator is
		// resumed here from where it paused.
		if ( null != observeCoroutine ) {
			StartCoroutine ( observeCoroutine );
		}
	}

	void observeEvt () {

		UIEventListener.Get ( bttn.gameObject ).onClick += ( obj ) => {

			GUI_ServerCommunicate.Instance.show = false;
			
			ShareHome.instance.ExecBonusAsync ( bw => {
				GUI_ServerCommunicate.Instance.show = false;
				button.gameObject.SetActive ( false );
				setBonusData ( bw );
			});
		};
	}

	private void hideBonusButtonCompleteTween () {
		button.gameObject.SetActive ( false );
	}

	#endregion

	#region Coroutine

	IEnumerator observeTimeLeftCoroutine () {

		// Any type other than the two time-limited ones ends the coroutine without showing the
		// panel.
		switch ( bonus.type ) {
			case BONUS_TYPE.CUT_PLANT_TIME :
				infoLabel.text = String.Format ( "錬成時間 -{0}%", bonus.param3 );
				break;
            case BONUS_TYPE.PRODUCTION_GRADE_RATE_UP:
				infoLabel.text = String.Format ( "生産成功率 {0:0.#}倍", bonus.param4 );
				break;
			default:
				yield break;
		}

		infoRoot.SetActive ( true );

		WaitForSeconds wait = new WaitForSeconds ( 0.3f );
		

		while ( true ) {

			// Once endTime has passed, timeOut hides the panel and the loop ends.
			if ( bonus.endTime < ShareTime.Now ) {
				timeOut ();
				break;
			}

			var left = bonus.endTime - ShareTime.Now;
			// Hours are folded into minutes, and anything from 100 minutes up is pinned to 99:59.
			// For example, 1h45m20s gives 105 and shows 99:59, while 0h12m05s shows 12:05.
			var min = left.Hours * 60 + left.Minutes;
			var sec = left.Seconds;

			if ( 100 <= min ) {
				min = 99;
				sec = 59;
			}
			
			timeLabel.text = String.Format ( "{0:D2}:{1:D2}", min, sec );

			yield return wait;
		}

		yield break;
	}

	#endregion

}
}
