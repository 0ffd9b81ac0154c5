/*
 * Pairs an icon ID with its display text for an obtained material in a result list.
 */
using UnityEngine;

public class GUI_ResultGetMaterial
{
    public int iconID;
    public string dispString;
    public GUI_ResultGetMaterial(int _iconID,string _dispString)
    {
        iconID = _iconID;
        dispString = _dispString;
    }
}
