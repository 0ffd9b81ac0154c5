/*
 * A home-menu button whose info text also drives its ribbon: setting any non-empty text shows the
 * ribbon, and empty or null text hides it.
 */
using UnityEngine;

namespace Gui
{
	public class HomeButtonWithRibbon : MonoBehaviour, Gui.home.IHomeInformation
	{
		[SerializeField]
		private GameObject ribbonObj;
		[SerializeField]
		private UILabel infoText;

		public string info {
			get {
				return infoText.text;
			}
			set {
				infoText.text = value;
				ribbonObj.SetActive(!string.IsNullOrEmpty(value));
			}
		}

		public bool isShowTimeLeft {
			get {
				return false;
			}
		}

		public void setInfoLabel(string s)
		{
			this.info = s;
		}

		public void setTimeLeft(System.TimeSpan ts)
		{

		}
	}
}
