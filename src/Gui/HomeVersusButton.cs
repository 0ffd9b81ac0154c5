/*
 * Drives a versus button: it shows an optional info text, raises or lowers its body with the
 * recovery-time state and toggles a level-up icon. Start reads the PvP tutorial progress to set
 * the click scaling and an unlock-rank label, and Awake registers a long press that opens a detail
 * window.
 */
using Gui.home;
using System;
using UnityEngine;

namespace Gui
{
	public class HomeVersusButton : GUI_TownB_VSMedal, IHomeInformation, IHasLvUpIcon
	{
		[SerializeField] private GameObject infoLabelGroup;
		[SerializeField] private UILabel infoLabel;
		[SerializeField] private DetailWindow detailWindow;
		[SerializeField] private UILabel standbyInfoLabel;
		[SerializeField] private GameObject buttonBody;
		[SerializeField] private UISprite lvUpIcon;

		#region IHomeInformation
		public string infoText {
			get { return infoLabel.text; }
			// A null or empty text also hides the whole info group.
			set {
				infoLabel.text = value;
				infoLabelGroup.SetActive(!string.IsNullOrEmpty(value));
			}
		}

		public bool hasNewInformation {
			get { return false; }
		}

		public void setInfoLabel(string text)
		{
			infoText = text;
		}

		public void setTimeLeft(TimeSpan remainingTime)
		{
		}

		public bool isShowTimeLeft { get { return false; } }
		#endregion

		#region アクティブ状態
		public override bool isShowRecoveryTime {
			get { return base.isShowRecoveryTime; }
			protected set {
				base.isShowRecoveryTime = value;
				// Inactive lowers the body by 34 local units; the move is instant unless
				// isCounterStart.
				var y = (value)? 0 : 34;
				iTween.MoveTo(buttonBody, iTween.Hash("y", y, "time", (isCounterStart)? 0.5f : 0f, "isLocal", true, "easeType", iTween.EaseType.easeOutQuad));
			}
		}
		#endregion

		public void showLvUpIcon(bool a_isShow = true) { lvUpIcon.gameObject.SetActive(a_isShow); }
		public void hideLvUpIcon() { this.showLvUpIcon(false); }

		private void Awake()
		{
			observeEvt();
		}

		private void Start()
		{
			// Until the first tutorial battle has ended, scaleJustOnColliderClick is false and the
			// label shows the rank needed to unlock PvP.
			bool isFirstBattleEnded = ShareTutorial.Instance.GetPvpTutorialData().endTutorialFirstBattle;

			gameObject.GetComponent<GUI_BasicButtonAnimation>().scaleJustOnColliderClick = isFirstBattleEnded;

			standbyInfoLabel.gameObject.SetActive(!isFirstBattleEnded);
			if (!isFirstBattleEnded) {
				standbyInfoLabel.text = string.Format("国家ランク{0}\nで開放", SharePvp.GetAvailablePvpRank());
			}
		}

		private void observeEvt()
		{
			var listener = kgUIEventListener.Get(gameObject);
			// After 0.3 s of holding, the detail window stays shown while the press lasts; scale,
			// button state and color are reset, and the button and its animation stay disabled
			// until release.
			listener.addLongPressedEvt(0.3f, (go, isPressed) => {
				detailWindow.show(isPressed);
				transform.localScale = Vector3.one;
				var button = GetComponent<UIButton>();
				var buttonAnimation = GetComponent<GUI_BasicButtonAnimation>();
				button.SetState(UIButtonColor.State.Normal, true);
				buttonAnimation.RestoreColor();
				button.enabled = !isPressed;
				buttonAnimation.enabled = !isPressed;
			}, true);
		}
	}
}
