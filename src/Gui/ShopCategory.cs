/*
 * Home-screen entry that leads to a shop, exposing its icon sprite and top text; as an
 * IHomeInformation it shows an info label whose background appears only for non-empty text, and it
 * never shows a time left.
 */
using UnityEngine;
using Gui.home;

namespace Gui
{
	// ショップへ行くカテゴリ
	public class ShopCategory : MonoBehaviour, IHomeInformation
	{
		[SerializeField]
		private UISprite _icon;

		[SerializeField]
		private UILabel _topLabel;

		[SerializeField]
		private UISprite _bottomBg;

		[SerializeField]
		private UILabel _bottomLabel;

		#region property
		public string iconSpriteName{
			get {
				return _icon.spriteName;
			}
			set {
				_icon.spriteName = value;
			}
		}

		public string topText{
			get {
				return _topLabel.text;
			}
			set {
				_topLabel.text = value;
			}
		}

		public bool isShowTimeLeft{ get { return false; }}

		#endregion

		#region IHomeInformation
		public void setInfoLabel(string text)
		{			
			_bottomLabel.text = text;
			_bottomBg.gameObject.SetActive(!string.IsNullOrEmpty(text));
		}

		public void setTimeLeft(System.TimeSpan timeLeft){}

		#endregion
	}
}
