/*
 * Obsolete serializable pair of bonus text and time limit text for a quest.
 */
using System;
using UnityEngine;

[System.Serializable]
[System.Obsolete("Use Share.QuestBonus instead.")]
public class GUI_QuestBonus{
	public string info;
	public string timeLimit;

    public GUI_QuestBonus(string _info, string _timeLimit){
        info = _info;
        timeLimit = _timeLimit;
    }

    public bool isMasssageValid
    {
        get {
            // Only empty strings count as missing: a null info or timeLimit is not equal to
            // string.Empty, so it still passes.
            return (info != string.Empty && timeLimit != string.Empty) ? true : false;
        }
    }
}
