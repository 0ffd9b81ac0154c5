/*
 * Extends the ribbon button with a stamina readout for the quest entry, showing current over
 * maximum stamina. While stamina is below maximum, it reveals a recovery countdown panel that a
 * coroutine keeps refreshing. updateStaminaInfo runs on enable and on every player update event,
 * and starts or stops that coroutine as the panel appears or disappears. A long press shows a
 * detail window and suspends the button's normal press visuals until release.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using evrovel.unity;
using UnityEngine;
using Gui;
using Gui.home;
using Share;

namespace Gui
{
	public class HomeQuestButton : HomeButtonWithRibbon
	{
		/// <summary>
		/// False during OnEnable's first refresh so the ribbon jumps into place instantly, and true
		/// afterwards so later changes animate over 0.5 seconds.
		/// </summary>
		private bool checkPanel = false;

		[SerializeField]
		private GameObject ribbonObj2;

		[SerializeField]
		private UILabel recoverTimeText;
		[SerializeField]
		private UILabel staminaText;

		[SerializeField]
		private DetailWindow detailWindow;

		private IEnumerator counter = null;
		private WaitForSeconds wait;
		private float detailWaitTime = 0.3f;

		#region overwrite property

		public new bool IsRemaining24 {
			get {
				// The countdown panel's active state is the flag itself, so the getter and setter
				// cannot disagree.
				return recoverTimeText.transform.parent.gameObject.activeSelf;
			}
			private set {
				recoverTimeText.transform.parent.gameObject.SetActive(value);
				// With the panel shown, the second ribbon moves to local y 3.3, otherwise to 35;
				// any tween already running on it is stopped first.
				float top = value ? 3.3f : 35;
					
				iTween.Stop(ribbonObj2);
				iTween.MoveTo(ribbonObj2, iTween.Hash("y", top, "time", this.checkPanel ? 0.5f : 0, "isLocal", true, "easetype", iTween.EaseType.easeOutQuad));
			}
		}

		#endregion

		#region MonoBehaviour method

		private void Awake()
		{
			observeEvt();
		}

		private void OnEnable()
		{
			this.checkPanel = false;
			SharePlayerDB.Instance.PlayerUpdateEvt += updateStaminaInfo;
			updateStaminaInfo();
			this.checkPanel = true;
		}

		private void OnDisable()
		{
			SharePlayerDB.Instance.PlayerUpdateEvt -= updateStaminaInfo;
			counter = null;
		}

		#endregion

		#region private method

		private void observeEvt()
		{
			kgUIEventListener ctrl = kgUIEventListener.Get(this.gameObject);
			ctrl.addLongPressedEvt(detailWaitTime, (sender, down) => {
				detailWindow.show(down);
				// wait is shared with recoverObserve: it is null while the press is held, so the
				// countdown yields every frame during the press, and it is 0.3 seconds again after
				// release.
				wait = (down) ? null : new WaitForSeconds(detailWaitTime);
				transform.localScale = Vector3.one;
				UIButton bt = GetComponent<UIButton>();
				GUI_BasicButtonAnimation anim = GetComponent<GUI_BasicButtonAnimation>();
				bt.SetState(UIButtonColor.State.Normal, true);
				anim.RestoreColor();
				bt.enabled = !down;
				anim.enabled = !down;
			}, true);
		}

		private void updateStaminaInfo()
		{
			SharePlayerData player = SharePlayerDB.Instance.GetPlayerData();
			int staminaMax = ShareFactoryDB.INSTANCE.GetCastleData().MaxStamina;
			// Stamina above maximum is drawn cyan, otherwise white; the [-] closes the colour tag.
			Color col = (player.Stamina <= staminaMax) ? Color.white : Color.cyan;
			staminaText.text = string.Format("{0}{1}[-]/{2}", evrovel.unity.Utils.UILabelColorText(col), player.Stamina, staminaMax);
			
			IsRemaining24 = (player.Stamina < staminaMax);
			
			if (counter != null && !IsRemaining24) {
				StopCoroutine(counter);
				counter = null;
			} else if (IsRemaining24 && counter == null) {
				counter = recoverObserve();
				StartCoroutine(counter);
			}
		}

		private IEnumerator recoverObserve()
		{
			SharePlayerData data = SharePlayerDB.Instance.GetPlayerData();
			wait = new WaitForSeconds(detailWaitTime);
			do {
				TimeSpan ts = data.LastStaminaRecoverDate - ShareTime.Now;

				// Days are dropped and minutes are capped to fit two digits: 1 h 45 m 10 s gives
				// 105 minutes, which is shown as 99:59, while 12 m 5 s shows as 12:05.
				int totalMin = ts.Hours * 60 + ts.Minutes;
				int sec = ts.Seconds;
				if (100 <= totalMin) {
					totalMin = 99;
					sec = 59;
				}
				recoverTimeText.text = string.Format("{0:D2}:{1:D2}", totalMin, sec);
				yield return wait;
			} while(true);
		}

		#endregion
	}
}
