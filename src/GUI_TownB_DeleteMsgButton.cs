/*
 * A side-contents panel type that adds nothing and inherits all its behavior.
 */
using Gui;

public class GUI_TownB_DeleteMsgButton : GUI_TownB_SideContents
{
}
