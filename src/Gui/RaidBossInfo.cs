/*
 * Write-only properties push a boss's element and name into the display; the element becomes a
 * sprite name through GUI_SpriteName.
 */
using UnityEngine;

namespace Gui
{
	public class RaidBossInfo : MonoBehaviour
	{
		[SerializeField]
		private UISprite _elementIcon;

		[SerializeField]
		private UILabel _bossName;

		public Share.ELEMENT_TYPE element
		{
			set
			{
				this._elementIcon.spriteName = GUI_SpriteName.Instance.GetElementType(value);
			}
		}

		public string bossName
		{
			set
			{
				this._bossName.text = value;
			}
		}
	}
}
