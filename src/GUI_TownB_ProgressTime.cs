/*
 * Draws a progress bar and remaining-time label for a timed process from its end time and total
 * duration, through setTimeInfo, which can be called repeatedly.
 */
using System;
using Share;
using UnityEngine;


public class GUI_TownB_ProgressTime : MonoBehaviour {
	/// <summary>
	/// 進捗バー
	/// </summary>
	[SerializeField]
	UIProgressBar progressTimeSlider;
	/// <summary>
	/// 時間と％
	/// </summary>
	[SerializeField]
	UILabel percentLabel;
	/// <summary>
	/// 残り時間表示
	/// </summary>
	[SerializeField]
	UILabel remainTimeLabel;



	/// <summary>
	/// 施設ベース情報
	/// </summary>
	Share.FactoryBaseData			factoryBaseData;
	GUI_TownB_ProgressButton.ProgressType	progressType;


	bool isFirst = true;

	/// <summary>
	/// ShareUtils.ToTimeString receives all four formats; placeholders 0 to 3 are days, hours,
	/// minutes and seconds, and each entry pairs two neighbouring units.
	/// </summary>
	string[] timeToStringFormat = new string[]{ "{0} 日 {1} 時間", "{1} 時間 {2} 分", "{2} 分 {3} 秒", "{3} 秒" };	// 進捗バーの経過時間の表示形式



	// unity message ------<<

	void Awake(){
		progressTimeSlider.value = 0;
	}

	// -------------------<<


	/// <summary>
	/// 進捗値を更新する
	/// </summary>
	public void setTimeInfo( DateTime startTime, TimeSpan sumaryTime ) {
		// After the first call, updates are frozen while the new-game tutorial is incomplete, so
		// the bar keeps its first drawn value.
		if ( !isFirst  &&  !ShareTutorial.Instance.GetNewGameTutorialData().isCompleted ) {
			return;
		}
		DateTime	currentTime	= ShareTime.Now;
		// チュートリアル中は進捗なしの値を入れる
		if ( !ShareTutorial.Instance.GetNewGameTutorialData().isCompleted ) {
			// Pushing the end out by the full duration makes the bar read 0 and the label show the
			// whole duration.
			startTime = currentTime + sumaryTime;
		}

		// 施設レベルアップの残り時間
		DateTime	endTime		= startTime;
		TimeSpan	unlocktime	= endTime - currentTime;
		// 負の値は0にする
		if ( unlocktime < TimeSpan.Zero ) {
			unlocktime = TimeSpan.Zero;
		}

		remainTimeLabel.text = ShareUtils.ToTimeString(unlocktime, timeToStringFormat);

		// 進行度(％)
		DateTime	firstTime	= endTime - sumaryTime;
		// Elapsed over total: with 10 minutes total and the end 4 minutes away, firstTime is 6
		// minutes ago and the value is 0.6.
		progressTimeSlider.value = (float)((currentTime - firstTime).TotalSeconds / sumaryTime.TotalSeconds);


		isFirst = false;
	}
}
