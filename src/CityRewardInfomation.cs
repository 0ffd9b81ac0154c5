/*
 * Holds reward data: a dictionary mapping integers to integers, plus a parameter and a world
 * position. Count gives the number of dictionary entries.
 */
using System.Collections.Generic;
using UnityEngine;

//----------------------------------------
//! ---- 報酬情報クラス ----
//----------------------------------------
public class CityRewardInfomation
{
    public Dictionary<int, int> Rewards;    //!< 情報
    public int Param;
    public Vector3 Position;

    //----------------------------------------
    //! ---- 数を返す ----
    //----------------------------------------
    public int Count
    {
        get { return Rewards.Count; }
    }

    public CityRewardInfomation() {
        // Starts with an empty dictionary, so Count returns 0 until entries are added.
        Rewards = new Dictionary<int,int>();
        Position = Vector3.zero;
    }
}
