/*
 * Obsolete container for a world map's normal, technical and special quest lists. The constructor
 * keeps the arrays it is given, not copies, so changes made through the caller's arrays show up
 * here.
 */
using System;
using UnityEngine;

[System.Serializable]
[System.Obsolete("Use Share.WorldMapProperties instead.")]
public class GUI_WorldMapProperties {

    public GUI_QuestInfo[] normalQuests;
    public GUI_QuestInfo[] technicalQuests;
    public GUI_QuestInfo[] specialQuests;

    public GUI_WorldMapProperties(GUI_QuestInfo[] nq, GUI_QuestInfo[] tq, GUI_QuestInfo[] sq)
    {
        normalQuests = nq;
        technicalQuests = tq;
        specialQuests = sq;
    }
}
