/*
 * An empty Gui-namespace subclass of GUI_BattleB_UnitSlot that inherits all its behaviour
 * unchanged.
 */
using Share;
using UnityEngine;

namespace Gui
{
	public class UnitSlot : GUI_BattleB_UnitSlot
	{
	}
}
