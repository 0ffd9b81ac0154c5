/*
 * Serializable groups of town-building values, each tied to an optional
 * GUI_TownB_ContentEventCount display. Each property setter stores the value and copies it to its
 * display when one is assigned. Unity serializes the backing fields directly, bypassing the
 * setters. UpdateAll assigns each property to itself, which pushes the stored values out to every
 * linked display. The three inner groups must be non-null before UpdateAll is called.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GUI_FactoryProperties {

    public GUI_KingCastleProperties kingCastle;
    public GUI_BarracksProperties barracks;
    public GUI_PlantProperties plant;

    public GUI_FactoryProperties() { }

    public void UpdateAll()
    {
        // Self-assignment is there for its side effect: the setter copies the stored value to the
        // linked counter.
        kingCastle.KingCastleLevel = kingCastle.KingCastleLevel;
        kingCastle.MaxRecruitPoint = kingCastle.MaxRecruitPoint;
        kingCastle.MaxEnemyCorpsNum = kingCastle.MaxEnemyCorpsNum;
        kingCastle.UnitMaxNum = kingCastle.UnitMaxNum;
        barracks.MaxRecuritPoint = barracks.MaxRecuritPoint;
        plant.MaxPlantEventNum = plant.MaxPlantEventNum;
    }
}

[System.Serializable]
public class GUI_KingCastleProperties{
    /// <summary>
    /// Backing fields are serialized so they can be edited in the inspector; those edits reach the
    /// displays only after UpdateAll.
    /// </summary>
    [SerializeField]
    private int kingCastleLevel;
    [SerializeField]
    private int maxRecruitPoint;
    [SerializeField]
    private int maxEnemyCorpsNum;
    [SerializeField]
    private int unitMaxNum;

    [SerializeField]
    private GUI_TownB_ContentEventCount kingCastleCount;
    [SerializeField]
    private GUI_TownB_ContentEventCount recuritCount;
    [SerializeField]
    private GUI_TownB_ContentEventCount battleCount;
    [SerializeField]
    private GUI_TownB_ContentEventCount unitCount;

    // Badge counts the town and the server calls set (CityMain reads FriendCallCount for the castle balloon).
    public int FriendCallCount, exclamation_count, exclamation_quest_count, protectFacilityCount;
    public int troopsUpdate, itemUpdate, defenseUpdate, badgeCount, approveWaitingListCount;

    public GUI_KingCastleProperties() {}

    /// <summary>
    /// The value is stored even when no counter display is assigned.
    /// </summary>
    public int KingCastleLevel
    {
        get { return this.kingCastleLevel; }
        set
        {
            this.kingCastleLevel = value;
            if (kingCastleCount != null)
            {
                kingCastleCount.value = value;
            }
        }
    }

    public int MaxRecruitPoint
    {
        get { return this.maxRecruitPoint; }
        set
        {
            this.maxRecruitPoint = value;
            if (recuritCount != null)
            {
                recuritCount.value = value;
            }
        }
    }

    public int MaxEnemyCorpsNum
    {
        get { return this.maxEnemyCorpsNum; }
        set
        {
            this.maxEnemyCorpsNum = value;
            if (battleCount != null)
            {
                battleCount.value = value;
            }
        }
    }

    public int UnitMaxNum
    {
        get { return this.unitMaxNum; }
        set
        {
            this.unitMaxNum = value;
            if (unitCount != null)
            {
                unitCount.value = value;
            }
        }
    }
}

[System.Serializable]
public class GUI_BarracksProperties{
    [SerializeField]
    private int maxRecuritPoint;
    [SerializeField]
    private GUI_TownB_ContentEventCount barracksCount;
    /// <summary>
    /// Plain public field; UpdateAll neither reads nor writes it.
    /// </summary>
    public int count;
    public GUI_BarracksProperties() {}

    /// <summary>
    /// Same store-then-push setter as the castle values, feeding the barracks counter.
    /// </summary>
    public int MaxRecuritPoint
    {
        get { return this.maxRecuritPoint; }
        set
        {
            this.maxRecuritPoint = value;
            if (barracksCount != null)
            {
                barracksCount.value = value;
            }
        }
    }
}

[System.Serializable]
public class GUI_PlantProperties{
    [SerializeField]
    private int maxPlantEventNum;
    [SerializeField]
    private GUI_TownB_ContentEventCount plantCount;
    public int count;
    public GUI_PlantProperties() {}

    /// <summary>
    /// Stores the plant event limit and shows it on the plant counter when one is assigned.
    /// </summary>
    public int MaxPlantEventNum
    {
        get { return this.maxPlantEventNum; }
        set
        {
            this.maxPlantEventNum = value;
            if (plantCount != null)
            {
                plantCount.value = value;
            }
        }
    }
}
