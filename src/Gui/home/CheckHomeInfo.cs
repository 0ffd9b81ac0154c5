/*
 * Drives an IHomeInformation component on the same object through the lifetime of a sale or home
 * notice. The notice is hidden before its start date, labelled with a live time-left while active,
 * and cleared once it expires. The script removes itself when there is no notice, when the notice
 * has already expired, or when no IHomeInformation component exists.
 */
using UnityEngine;
using System.Collections;
using Gui;
using evrovel.unity;
using System;
using Share;

namespace Gui.home
{
	public class CheckHomeInfo : MonoBehaviour
	{
		[SerializeField]
		private Share.HomeInfoType type;

		public Share.HomeInfoType Type {
			get {
				return type;
			}
			set {
				type = value;
			}
		}

		private IHomeInformation component;
		private HomeInformation info;
		private IEnumerator coroutine;


		private void Awake ()
		{
			// Type values below 10 are read as shop sales, and higher values come from home
			// information.
			if ((int)this.type < 10) {
				this.info = ShareShop.Instance.GetSaleInfo (this.type);
			} else {
				this.info = ShareHome.instance.GetHomeInfo (this.type);
			}
			if (this.info == null || this.info.isExpired) {
				Destroy (this);
			} else {
				this.component = base.GetComponent (typeof(IHomeInformation)) as IHomeInformation;
				if (this.component == null) {
					Destroy (this);
				} else {
					// The enumerator is created once and restarted on each enable, so after a
					// disable it continues from where it stopped rather than starting over.
					this.coroutine = this.check ();
				}
			}
		}

		private void OnEnable ()
		{
			if (this.coroutine != null) {
				base.StartCoroutine (this.coroutine);
			}
		}

		private IEnumerator check ()
		{
			bool isVisible = info.isStarted;

			this.component.setInfoLabel (isVisible ? this.info.informationText : null);
			if (!isVisible) {
				this.component.setTimeLeft (TimeSpan.Zero);
			}
			if (!isVisible) {
				WaitForSeconds waitLong = new WaitForSeconds (1f);
				while (ShareTime.Now < this.info.startDate) {
					yield return waitLong;
				}
			}
			this.component.setInfoLabel (this.info.informationText);
			// Refreshing every 0.3s keeps a visible countdown's seconds current; otherwise, one
			// check a second is enough to notice expiry.
			var waitShort = new WaitForSeconds (this.component.isShowTimeLeft ? 0.3f : 1f);
			while (!this.info.isExpired) {
				if (this.component.isShowTimeLeft) {
					this.component.setTimeLeft (this.info.endDate - ShareTime.Now);
				}
				yield return waitShort;
			}
			this.component.setInfoLabel (null);
			if (this.component.isShowTimeLeft) {
				this.component.setTimeLeft (TimeSpan.Zero);
			}
			this.coroutine = null;
			// Only this component is destroyed, and the GameObject and its IHomeInformation
			// remain.
			Destroy (this);
		}
	}
}
