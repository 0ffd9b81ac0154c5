/*
 * Friend row that adds nothing to the shared base behaviour.
 */
using Share;
using UnityEngine;

public class GUI_TownB_FriendInfoSimple : GUI_TownB_FriendInfoViewBase
{
}
