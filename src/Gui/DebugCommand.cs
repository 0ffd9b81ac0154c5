/*
 * Wraps one debug menu entry around a toggle: set copies the attribute's title to the label and
 * stores its command type and command, while Value reads and writes the toggle state.
 */
using UnityEngine;
using Gui.home;

namespace Gui
{
	public class DebugCommand : MonoBehaviour
	{
		public DebugMenu.CommandType type { get { return mType; } }
		public DebugMenu.Command command { get { return mCommand; } }

		[SerializeField] private DebugMenu.Command mCommand;
		[SerializeField] private UILabel mCommandClassLabel;
		[SerializeField] private DebugMenu.CommandType mType;

		/// <summary>
		/// Looked up on first access, then cached.
		/// </summary>
		public UIToggle toggle {
			get {
				if (m_toggle == null) {
					m_toggle = GetComponent<UIToggle>();
				}

				return m_toggle;
			}
		}
		public bool Value { get { return toggle.value; } set { toggle.value = value; } }

		public void set(DebugMenu.CommandAttribute attribTag, DebugMenu.Command command)
		{
			mCommandClassLabel.text = attribTag.title;
			mType = attribTag.command;
			mCommand = command;
		}

		private UIToggle m_toggle;
	}
}
