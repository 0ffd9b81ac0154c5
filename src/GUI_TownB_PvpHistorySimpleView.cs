/*
 * Fills one row of the PvP history list from a history record: the room name, the signed point
 * change, the play time and the result text wrapped in its color. Rows whose IsGoEvent flag is
 * false are tinted gray, and the background sprite is left out of that tint.
 */
using System;
using evrovel.unity;
using UnityEngine;

public class GUI_TownB_PvpHistorySimpleView : MonoBehaviour
{
	[SerializeField] UISprite _bg;
	[SerializeField] UILabel _rankLabel;
	[SerializeField] UILabel _resultLabel;
	[SerializeField] UILabel _ratingLabel;
	[SerializeField] UILabel _timeLabel;

	public Share.PvpHistoryData historyData;
	bool m_PvpHistory;
	/// <summary>
	/// The tint covers inactive child widgets too, because GetComponentsInChildren is passed true.
	/// </summary>
	public bool history { get { return m_PvpHistory; } set { m_PvpHistory = value; Color c = (m_PvpHistory) ? (Color.white) : (Color.gray); foreach (UIWidget w in this.GetComponentsInChildren<UIWidget>(true)) { if (_bg == w) { continue; } w.color = c; } } }

	public void set(Share.PvpHistoryData info) {
		historyData		= info;
		// The background appears only for records with a nonzero Rank.
		_bg.gameObject.SetActive(info.Rank != 0);
		history			= info.IsGoEvent;
		_rankLabel.text	= info.RoomName;

		//「+」はマイナスの場合は付かない。
		string plus		= ((0 <= info.Dp) ? ("+") : (string.Empty));
		// Example: Dp 1234 gives "+1,234", 0 gives "+0" and -50 gives "-50".
		_ratingLabel.text	= plus + info.Dp.ToString("#,###0");
		DateTime d		= info.PlayDate;
		// Example: March 5 at 9:07 gives "03/05 09：07", with a full-width colon.
		_timeLabel.text	= string.Format("{0:D2}/{1:D2} {2:D2}：{3:D2}", d.Month, d.Day, d.Hour, d.Minute);

		_resultLabel.text	= resultStr();
	}

	string resultStr()
	{
		string s = historyData.GetResultString(true);
		// The trailing "[-]" closes the label color markup opened by the prefix, so only the
		// result text is colored.
		return string.Format("{0}{1}[-]", Utils.UILabelColorText(historyData.GetResultColor(true)), s);
	}
}
