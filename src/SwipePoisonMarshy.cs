/*
 * A fixed poison marsh. Enemy teams that enter are poisoned through SetMarshyPoison and, if that
 * leaves them poisoned, filed under the nearest of five x offsets. Update emits a poison particle
 * and sound at each offset holding at least one team, repeating every particle lifetime. Leaving,
 * target removal or StartObstacleInvalid end the poison or drop teams from those lists.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SwipePoisonMarshy : SwipeCharBase
{
    public const string PrefabPath = "GamePrefab/E_Numa02_Obj";

    const int RANGE_NUM = 5;
    
    public GameObject MarshyModel;
    public float mSlipDownTime    = 10.0f;
    public float mSlipDownTimeADD = 1.0f;

    /// <summary>
    /// Five effect points 7 apart along x, added to the marsh position when emitting.
    /// </summary>
    Vector3[]             mRangeList = new[]
    {
        new Vector3(-14f, 0, 0),
        new Vector3(-7f, 0, 0),
        new Vector3(0, 0, 0),
        new Vector3(7f, 0, 0),
        new Vector3(14f, 0, 0)
    };
    /// <summary>
    /// One list per effect point, filled only by HitTeamTriggerEnter with SwipeTeam instances,
    /// which the cast in StartObstacleInvalid depends on.
    /// </summary>
    List<UnitBase>[] mUnitList  = new List<UnitBase>[5];
    /// <summary>
    /// Seconds until the next emission per point; since it starts at zero, the first occupied frame
    /// emits at once.
    /// </summary>
    float[]          mEffecIntv = new float[5];
    
    protected override void ChildAwake()
    {
        base.ChildAwake();

        for (int i = 0; i < mUnitList.Length; ++i)
        {
            mUnitList[i] = new List<UnitBase>();
        }
 
        UnitType = Share.UNIT_TYPE.POISON_MARSHY;
    }

    protected override void StartAfter()
    {
        CharStart();
    }

    void Update()
    {
        CharUpdate();
        for (int i = 0; i < RANGE_NUM; ++i)
        {
            if (mUnitList[i].Count == 0)
            {
                continue;
            }

            mEffecIntv[i] -= Time.deltaTime;
            if (mEffecIntv[i] <= 0f)
            {
                // After the battle ends the countdown keeps falling but nothing is emitted.
                if (BattleParameter.IsBattleEnded() == false)
                {
                    ParticleSystem ps = BattleParameter.PoisonEffect;
                    ps.Emit(Position + mRangeList[i], Vector3.zero, ps.startSize, ps.startLifetime, ps.startColor);
                    mEffecIntv[i] = ps.startLifetime;
                    SoundPlayer.Instance.PlaySE("SE_158", false, true);
                }
            }
        }
    }

    /// <summary>
    /// ターゲットリストから外す。
    /// </summary>
    /// <param name="a">外す対象</param>
    public override void CheckRemoveTarget(UnitBase a)
    {
        var      target     = a;
        foreach (var effectTargetList in mUnitList)
        {
            // A team is filed under one point, so the search stops at the first list holding it.
            if (effectTargetList.Exists(elem => elem.Equals(target)))
            {
                effectTargetList.Remove(target);
                break;
            }
        }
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
    /// エフェクトを出すレンジの番号を取得する。
    /// </summary>
    /// <param name="team">検査友軍</param>
    /// <returns>エフェクトを出すレンジの番号</returns>
    int GetEffectIndex(SwipeTeam team)
    {
        int Index = 0;
        float MinDist = 100000f;
        float Dist = team.Position.x;
        for (int i = 0; i < mRangeList.Length; ++i)
        {
            // Example: a team at x 9 is 23, 16, 9, 2 and 5 from the offsets, so point 3 wins; on a
            // tie the lower index stays because the test is strict.
            float d = Mathf.Abs(mRangeList[i].x - Dist);
            if (MinDist > d)
            {
                Index = i;
                MinDist = d;
            }
        }

        return Index;
    }

    /// <summary>
    /// 障害物ではなくなる
    /// </summary>
    public override void StartObstacleInvalid()
    {
        // Units are pushed out first, then every listed team has its marsh poison ended.
        BattleParameter.MoveOutsideUnit(this,0.001f);

        foreach (var effectTargetList in mUnitList)
        {
            foreach (var elem in effectTargetList)
            {
                var      team    = (SwipeTeam)elem;
                team.EndMarshyPoison();
            }
        }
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
                swipeteam.SetMarshyPoison(mSlipDownTime, mSlipDownTimeADD);
                // Teams whose poison did not take hold are not tracked and draw no effect.
                if (swipeteam.IsPoison())
                {
                    int ri = GetEffectIndex(swipeteam);
                    mUnitList[ri].Add(swipeteam);
                }
            }
        }
    }

    public override void HitTeamTriggerExit(SwipeTeam team)
    {
        var      swipeteam    = team;
        if (PlayerNumber != swipeteam.PlayerNumber)
        {
            // Poison ends for every leaving enemy team, whether it was tracked or not.
            swipeteam.EndMarshyPoison();
            foreach (var effectTargetList in mUnitList)
            {
                if (effectTargetList.Exists(elem => elem.Equals(swipeteam)))
                {
                    effectTargetList.Remove(swipeteam);
                    break;
                }
            }
        }
    }
}
