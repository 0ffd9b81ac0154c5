/*
 * Panel with only the inherited show and hide behaviour.
 */
using UnityEngine;

public class GUI_TitleB_Signature : GUI_TitleB_ContentBase
{
}
