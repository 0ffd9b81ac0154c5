using GameDefine;
using Message;
using Share;
using Shared.Definition;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// Adds no members to GUI_BattleB_UnitSlot.
	/// </summary>
	public class UnitSlot : GUI_BattleB_UnitSlot
	{
	}
}
