/*
 * Shows a raid entry on the home screen only while the raid period is active, opening and closing
 * its widget by scaling it vertically. Start makes the first decision instantly. check then polls
 * once a second until the available time and shows the widget, and keeps polling until the period
 * ends, when it hides the widget.
 */
using UnityEngine;
using System.Collections;
using Share;

namespace Gui
{
	public class HomeRaidButton : MonoBehaviour
	{
		[SerializeField]
		private UIWidget widget;

		[SerializeField]
		private UIButton goBtn;

		private bool checkPanel;

		#region open/close method

		public void show(bool b = true)
		{
			var value = b ? 1 : 0.01f;
			// Until Start sets checkPanel, changes apply instantly with no tween.
			if (!checkPanel) {
				widget.transform.localScale = new Vector3(1, value, 1);
				widget.gameObject.SetActive(b);
				return;
			}
			if (widget.gameObject.activeSelf == b) {
				return;
			}
			if (b) {
				widget.gameObject.SetActive(true);
				widget.transform.localScale = new Vector3(1, 0.01f, 1);
			}
			// The target flag is passed to showTweenComplete, which deactivates the widget only
			// after a hide tween, since scale stops at 0.01 rather than zero.
			iTween.ScaleTo(widget.gameObject, iTween.Hash("y", value, "time", 0.5f, "oncompletetarget", this.gameObject, "oncomplete", "showTweenComplete", "oncompleteparams", b));
		}

		public void hide()
		{
			show(false);
		}

		private void showTweenComplete(bool result)
		{
			if (!result) {
				widget.gameObject.SetActive(false);
			}
		}

		#endregion

		#region MonoBehaviour method

		private void Start()
		{
			RaidHomeInformation getIf = ShareRaid.Instance.GetHomeInfo();
			if (getIf == null || getIf.isAfterTime) {
				hide();
				checkPanel = true;
				return;
			}
			if (getIf.isInPeriodTime) {
				show();
			}
			checkPanel = true;

			StartCoroutine(check());
		}

		private IEnumerator check()
		{
			RaidHomeInformation ri = ShareRaid.Instance.GetHomeInfo();
			WaitForSeconds wait = new WaitForSeconds(1.0f);
			while (ShareTime.Now < ri.AvailableTime) {
				yield return wait;
			}
			show(true);
			while (ri.isInPeriodTime) {
				yield return wait;
			}
			hide();
		}

		#endregion
	}
}
