/*
 * Shows the mSell object only while the VS medal sale is running. It polls the sale dates once a
 * second and removes itself after the sale ends or when there is no sale.
 */
using UnityEngine;
using System.Collections;
using Gui;
using evrovel.unity;
using Share;

namespace Gui.home
{
	public class CheckSimpleVsMedalSell : MonoBehaviour
	{
		[SerializeField]
		private GameObject mSell;

		private HomeInformation info;
		private IEnumerator coroutine;


		void Awake ()
		{
			this.info = ShareShop.Instance.GetSaleInfo (HomeInfoType.VS_MEDAL);
			if (this.info == null || this.info.isExpired) {
				Destroy (this);
			} else {
				// Reusing this enumerator from OnEnable resumes the wait after a disable instead
				// of starting it again.
				this.coroutine = this.check ();
			}
		}

		void OnEnable ()
		{
			if (this.coroutine != null) {
				base.StartCoroutine (this.coroutine);
			}
		}

		private IEnumerator check ()
		{
			bool isComeOut = this.info.isStarted;
			var waitLong = new WaitForSeconds (1f);
			if (!isComeOut) {
				while (ShareTime.Now < this.info.startDate) {
					yield return waitLong;
				}
			}
			this.mSell.SetActive (true);
			while (!this.info.isExpired) {
				yield return waitLong;
			}
			this.mSell.SetActive (false);
			this.coroutine = null;
			Destroy (this);
		}
	}
}
