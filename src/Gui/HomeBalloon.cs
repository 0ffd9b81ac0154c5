/*
 * A label wrapper whose text setter shows the balloon for non-empty text and hides it for null or
 * empty text.
 */
using UnityEngine;

namespace Gui
{
	public class HomeBalloon : MonoBehaviour
	{
		[SerializeField]
		private UILabel mLabel;

		public string text {
			get {
				return mLabel.text;
			}
			set {
				mLabel.text = value;
				gameObject.SetActive (! string.IsNullOrEmpty (value));
			}
		}

	}
}
