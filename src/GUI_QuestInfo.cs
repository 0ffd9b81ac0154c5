/*
 * Obsolete serializable record of a quest: its index, name, stamina cost, world type, status,
 * stages and bonus.
 */
using System;
using UnityEngine;

[System.Serializable]
[System.Obsolete("Use Share.QuestInformation instead.")]
public class GUI_QuestInfo
{
    public int status;
    public GUI_StageInfo[] stages;
    public int questIndex;
    public string name;
    public int lostStamina;
    public Share.WORLD_TYPE worldType;
    public GUI_QuestBonus bonus;

    /// <summary>
    /// Leaves stages and bonus null.
    /// </summary>
    public GUI_QuestInfo(int _questIndex = 0, string _name = "noname", int _lostStamina = 0, Share.WORLD_TYPE _worldType = Share.WORLD_TYPE.JAPAN, int _status = 0)
    {
        questIndex = _questIndex;
        name = _name;
        lostStamina = _lostStamina;
        worldType = _worldType;
        status = _status;
    }

    /// <summary>
    /// Leaves bonus null and does not set worldType or status, so they keep the enum's default
    /// value and 0.
    /// </summary>
    public GUI_QuestInfo(GUI_StageInfo[] _stages, int _questIndex = 0, string _name = "noname", int _lostStamina = 0)
    {
        stages = _stages;
        questIndex = _questIndex;
        name = _name;
        lostStamina = _lostStamina;
    }
}
