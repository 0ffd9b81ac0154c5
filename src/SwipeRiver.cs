/*
 * A fixed river crossing that slows enemy teams. Teams of another player that do not ignore
 * marshes get their trap speed multiplier set to mFriendlySpeed when they enter, and are listed.
 * Leaving or StartObstacleInvalid restores a multiplier of 1 and removes them, while
 * CheckRemoveTarget only removes them from the list.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SwipeRiver : SwipeCharBase
{
    public const string PrefabPath1 = "GamePrefab/E_Bridge01_Obj";
    public const string PrefabPath2 = "GamePrefab/E_Bridge02_Obj";
    public const string PrefabPath3 = "GamePrefab/E_Bridge03_Obj";

    public GameObject ourPathModel;

    public float mFriendlySpeed = 0.3f;
    /// <summary>
    /// Picks the L, C or R unit type for 1, 2 or 3 and the bridge effect GetModelPref loads; other
    /// values use the centre type.
    /// </summary>
    public int mLRC = 1;

    // 自分以外の友軍リスト
    List<UnitBase> FriendlyList = new List<UnitBase>();

    protected override void ChildAwake()
    {
        base.ChildAwake();
        
        // 通常の初期化処理
        switch(mLRC)
        {
            case 1:
                UnitType = Share.UNIT_TYPE.RIVER_L;
                break;
            case 2:
                UnitType = Share.UNIT_TYPE.RIVER_C;
                break;
            case 3:
                UnitType = Share.UNIT_TYPE.RIVER_R;
                break;
            default:
                UnitType = Share.UNIT_TYPE.RIVER_C;
                break;
        }
    }

    public GameObject GetModelPref()
    {
        // The Resources path ends in mLRC, e.g. 2 loads E_Bridge02, and the result replaces
        // ourPathModel.
        ourPathModel = Resources.Load("Effects/Misc/E_Bridge0" + mLRC ) as GameObject;
        return ourPathModel;
    }

    protected override void StartAfter()
    {
        CharStart();
    }

    void Update()
    {
        CharUpdate();
    }

    /// <summary>
    /// ターゲットリストから外す。
    /// </summary>
    /// <param name="a">外す対象</param>
    public override void CheckRemoveTarget(UnitBase a)
    {
        // Only drops the unit from the list; its speed multiplier is left as it is.
        FriendlyList.Remove(a);
    }

    /// <summary>
    /// OverrideableIsFixPositionの実装
    /// </summary>
    /// <returns>trueならユニット配置値を移動させない</returns>
    public override bool IsFixPosition()
    {
        return true;
    }

    /// <summary>
    /// 障害物ではなくなる
    /// </summary>
    public override void StartObstacleInvalid()
    {
        // Units are pushed out first, then every listed team is restored to a multiplier of 1 and
        // the list is emptied.
        BattleParameter.MoveOutsideUnit(this,0.001f);
        foreach (var elem in FriendlyList)
        {
            var      team    = (SwipeTeam)elem;
            team.SetTrapMulSpeed(1.0f);
        }
        FriendlyList.Clear();
    }

    /// <summary>
    /// 自軍以外の友軍と触れた。
    /// </summary>
    /// <param name="team">友軍</param>
    public override void HitTeamTriggerEnter(SwipeTeam team)
    {
        if (PlayerNumber != team.PlayerNumber)
        {
            if (!team.IsIgnoreMarshy())
            {
                var      swipeteam    = team;
                // With the default 0.3 an entering enemy team's trap speed multiplier becomes 0.3
                // until it leaves.
                swipeteam.SetTrapMulSpeed(mFriendlySpeed);
                FriendlyList.Add(swipeteam);
            }
        }
    }

    public override void HitTeamTriggerExit(SwipeTeam team)
    {
        var      swipeteam    = team;
        if (PlayerNumber != swipeteam.PlayerNumber)
        {
            swipeteam.SetTrapMulSpeed(1.0f);
            FriendlyList.Remove(swipeteam);
        }
    }
}
