/*
 * Tints a debug texture every frame: cyan when the event notice is on, magenta otherwise.
 */
using UnityEngine;

namespace Gui
{
	public class UserActionEventCheck : MonoBehaviour
	{
		[UnityEngine.SerializeField] private GUITexture debug_check;

		private GUI_UserActionEventSetting setting;

		private void Awake()
		{
			setting = Root.Instance.userActionEventSetting;
		}

		private void Update()
		{
			debug_check.color = setting.isNoticeEvent ? Color.cyan : Color.magenta;
		}
	}
}
