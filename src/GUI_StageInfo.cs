/*
 * Obsolete serializable record of one quest stage, with status, index, element type, name, battle
 * count and population. Every constructor argument has a default, so new GUI_StageInfo() gives
 * FIRE, "noname" and zeros.
 */
using System;
using UnityEngine;

[System.Serializable]
[System.Obsolete("Use Share.StageInformation instead.")]
public class GUI_StageInfo
{
    public int status;
    public int stageIndex;
    public Share.ELEMENT_TYPE elementType;
    public string name;
    public int battle;
    public long population;

    public GUI_StageInfo(int _status = 0, int _stageIndex = 0, Share.ELEMENT_TYPE _elementType = Share.ELEMENT_TYPE.FIRE, string _name = "noname", int _battle = 0, long _population = 0)
    {
        status = _status;
        stageIndex = _stageIndex;
        elementType = _elementType;
        name = _name;
        battle = _battle;
        population = _population;
    }
}
