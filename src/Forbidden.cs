/*
 * Keeps a placement-blocking zone, built from a box collider and its visuals, just ahead of the
 * frontmost live enemy-side unit, and queues break effects whenever the zone moves back.
 * ChangeForbiddenPosition finds the front line from units, boss walls or boss-wave spawn points,
 * applies the offset, optional Stages snapping and the king limit, and queues effect points every
 * 8 units along the distance moved. Update consumes that queue one point every 0.1 seconds during
 * a started battle, spawning the effect and sound. SetEnable hides the zone by moving it to y -100
 * and disabling its collider. The big-boss methods place the zone at raid-configured depths
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class Forbidden : MonoBehaviour {
    /// <summary>
    /// Seconds Update waits between spawning one queued break effect and the next.
    /// </summary>
    const float EFFECT_ADD_DELAY = 0.1f;
    /// <summary>
    /// Spacing along z between queued break-effect points; a 20-unit retreat queues points at 0, 8
    /// and 16 units behind the old position.
    /// </summary>
    const float OFFSET = 8f;

    /// <summary>
    /// With Type 1 or 2, Update repositions the zone every battle frame by reusing the last unit
    /// list; Type 2 also snaps the front line to an entry of Stages.
    /// </summary>
    public int Type;

    /// <summary>
    /// Default distance added to the front line z; for boss walls it is replaced when isBossOffset
    /// is set.
    /// </summary>
    public float Offset = 10f;
    /// <summary>
    /// The zone's z is capped at the king's z minus this value once the battle has started.
    /// </summary>
    public float LimitOffset = 5f;

    /// <summary>
    /// Read only when Type is 2, as snap targets for the front line.
    /// </summary>
    public float[] Stages =new[] {  10f,   0f, -10f, -20f, -30f };

    public bool isBossOffset = true;
    public bool isCheckObstacle;
    [Tooltip("防壁を最前列判定に含めるか")]
    [SerializeField]
    public bool isCheckWall = true;

    [Tooltip("超巨大ボス戦の配置位置")]
    [SerializeField]
    private float BigBossZ = 15f;

    [Tooltip("超巨大ボス戦の通常時の配置位置")]
    [SerializeField]
    private float BigBossNormalZ = 20f;

    [Tooltip("超巨大ボス戦のY軸の配置位置")]
    [SerializeField]
    private float BigBossY = -1.7f;

    [Tooltip("超巨大ボス用の配置不可範囲")]
    [SerializeField]
    private GameObject ForbiddenBigBoss = null;
    private GameObject ForbiddenNormal = null;
    private GameObject goForbiddenBigBoss = null;

    public Transform myTransform { get; private set; }
    public BoxCollider myBoxCollider { get; private set; }


    /// <summary>
    /// Queue of break-effect positions that Update consumes from index 0; ChangeForbiddenPosition
    /// appends to it.
    /// </summary>
    List<Vector3> checkPositions = new List<Vector3>();
    /// <summary>
    /// Captured on the first started battle frame after InitForbidden; used as the start of the
    /// effect run when the zone is disabled by a unit.
    /// </summary>
    Vector3 initialPosition;

    bool isInitial;
    /// <summary>
    /// Counts down once per spawned effect, so the sound plays on the 1st, 4th, 7th and later
    /// effects of a run.
    /// </summary>
    float effectInterval;
    /// <summary>
    /// Offset added to the front line; recomputed only on calls with initial set to true.
    /// </summary>
    float effectDrawCount;
    float StartDelay;

    /// <summary>
    /// Units used to find the front line; rebuilt only on calls with initial set to true, so the
    /// per-frame calls from Update reuse it.
    /// </summary>
    List<UnitBase> rampartList = new List<UnitBase>();
    SwipeBattle battle;

    /// <summary>
    /// Needs a scene object named SwipeBattle and a first child on this object that acts as the
    /// normal zone visual.
    /// </summary>
    void Awake()
    {
        battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
        myTransform = this.transform;
        myBoxCollider = GetComponent<BoxCollider>();
        ForbiddenNormal = myTransform.GetChild(0).gameObject;
    }

    void Update()
    {
        if (battle.GetGameStat() == SwipeBattle.GameStat.Battle && battle.bStart)
        {
            if (!isInitial)
            {
                // Recorded once per InitForbidden cycle because isInitial is only cleared there.
                this.initialPosition = myTransform.position;
                isInitial = true;
            }

            if (Type == 1 || Type == 2)
            {
                // initial false keeps the cached unit list and effectDrawCount and queues no
                // effects unless the zone moved back.
                ChangeForbiddenPosition(myTransform.position, null, false);
            }

            if (StartDelay > 0)
            {
                StartDelay -= Time.deltaTime;
                if (StartDelay < 0)
                {
                    StartDelay = 0;
                }
            }

            // Spawns one queued effect per pass, rotated to the zone's yaw, and then waits
            // EFFECT_ADD_DELAY before the next.
            if (StartDelay <= 0 && checkPositions.Count > 0)
            {
                GameObject obj = Instantiate(battle.RangeBreak02Effect, checkPositions[0], Quaternion.identity) as GameObject;
                obj.transform.Rotate(new Vector3(0f, myTransform.rotation.eulerAngles.y, 0f));
                battle.DestroyEffectObject(obj, 3f);

                if (battle.tutorial != null)
                {
                    battle.tutorial.StartCheck_ChangeForbiddenPosition();
                }

                effectInterval--;
                if (effectInterval <= 0)
                {
                    SingletonMonoBehaviour<SoundPlayer>.Instance.PlaySE("SE_110", false);
                    effectInterval = 3f;
                }

                checkPositions.RemoveAt(0);
                StartDelay = EFFECT_ADD_DELAY;
            }
        }
    }

    /// <summary>
    /// Shows the zone again, re-arms the initial-position capture, clears queued effects and drops
    /// the cached boss-wave spawn line.
    /// </summary>
    public void InitForbidden()
    {
        SetEnable(true);
        isInitial = false;
        InitBreak();
        isCheckWallBackup = false;
    }

    ///<summary>
    /// リスタート時に実施
    ///</summary>
    public void InitBreak()
    {
        checkPositions.Clear();
        StartDelay = 0;
        effectInterval = 0f;
    }

    public void InitNextWave()
    {
        isCheckWallBackup = false;
    }

    /// <summary>
    /// Creates the big-boss zone object once and hides the normal visual. A raid-configured z of 0
    /// falls back to the inspector values.
    /// </summary>
    public void ChangeBigBossDefault()
    {
        if (goForbiddenBigBoss == null)
        {
            ForbiddenNormal.SetActive(false);
            goForbiddenBigBoss = Instantiate(ForbiddenBigBoss) as GameObject;
            goForbiddenBigBoss.transform.SetParent(myTransform);
            goForbiddenBigBoss.transform.localPosition = new Vector3(0f, BigBossY, 0f);
        }

        float z = 0f;

        if (battle.isBigBossNormalMode)
        {
            goForbiddenBigBoss.SetActive(true);
            z = QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level > 1).ForbiddenNormalZ;
            if (z == 0f) { z = BigBossNormalZ; }
        }
        else
        {
            goForbiddenBigBoss.SetActive(false);
            z = QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level > 1).ForbiddenZ;
            if (z == 0f) { z = BigBossZ; }
        }

        myTransform.position = new Vector3(0f, 0f, z);
    }

    /// <summary>
    /// Uses goForbiddenBigBoss, so it relies on ChangeBigBossDefault having created it; outside
    /// normal mode it does nothing.
    /// </summary>
    public void ChangeBigBossStun()
    {
        if (battle.isBigBossNormalMode)
        {
            goForbiddenBigBoss.SetActive(false);
            float z = QuestParameterData.GetRaidEventInfo(ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level > 1).ForbiddenZ;
            if (z == 0f) { z = BigBossZ; }
            myTransform.position = new Vector3(0f, 0f, z);
        }
    }

    /// <summary>
    /// Moves the zone to position, finds the front line and moves the zone there. If unit is given,
    /// queues break effects for the distance retreated. ChangeForbiddenPosition in battle is then
    /// told how many effects are queued.
    /// </summary>
    public void ChangeForbiddenPosition(Vector3 position, UnitBase unit = null, bool initial = true)
    {
        if (battle.isBigBossMode)
        {
            return;
        }

        //unit : かぶったユニットを探す

        if (initial)
        {
            effectDrawCount = Offset;
            rampartList.Clear();

            if (battle.IsInvasionBattle())
            {
                if (battle.IsBossBattle())
                {
                    // ボス戦はボスの壁前　をチェックするので壁を取得
                    List<SwipeRampart> wallList = battle.GetRampartList();
                    foreach (UnitBase wall in wallList)
                    {
                        rampartList.Add(wall);
                    }
                    if (rampartList.Count > 0 && isBossOffset)
                    {
                        // Offset becomes minus the distance from the first wall's position to the
                        // far z face of its collider; bounds center z 5, size z 4 and wall z 3
                        // give -(7 - 3) = -4.
                        Bounds rectangle = rampartList[0].collider.bounds;
                        effectDrawCount = -((rectangle.size.z * 0.5f + rectangle.center.z) - rampartList[0].TransformComponent.position.z);
                    }
                }
                else
                {
                    //防衛戦
                    rampartList = battle.GetUnitList((mb) =>
                    {
                        return mb.IsAliveEnemy(0) 
                            && (mb.IsSoldier()
                                || (isCheckObstacle && mb.IsObstacle())
                                || (isCheckWall && mb.IsWall())
                                || mb.IsDefenseEquipment()
                                || mb.IsRampart()
                            );
                    });
                }
            }
            else
            {
                // 通常戦闘
                rampartList = battle.GetUnitList((character) =>
                {
                    return character.IsAliveEnemy(0) 
                        && (character.IsSoldier()
                            || (isCheckObstacle && character.IsObstacle())
                            || (isCheckWall && character.IsWall())
                            || character.IsDefenseEquipment()
                            || character.IsRampart()
                        );
                });
            }
        }

        float effectCount = 0f;
        myTransform.position = position;
        Vector3 now = myTransform.position;
        bool isChanged = false;
        bool isFoundUnit = false;
        float front = -100000f;
        UnitBase frontUnit = null;
        // Front line is the largest z + UnitRadius; frontUnit is the unit that produced it.
        foreach (UnitBase ramparts in rampartList)
        {
            float value = ramparts.TransformComponent.position.z + ramparts.UnitRadius;
            if ((frontUnit == null) || (front < value))
            {
                front = value;
                frontUnit = ramparts;
                isFoundUnit = true;
            }
        }

        WaveManager waveManager = battle.GetEnableWaveManager();
        // In a boss wave that is not yet a boss battle, the first spawn point plus a soldier
        // radius acts as a minimum front line, so the zone cannot advance past where the boss wave
        // spawns.
        if ((waveManager != null) && (waveManager.IsBossWave || battle.isPossibleBossStart))
        {
            if (!battle.IsBossBattle())
            {
                List<SwipeSpawnPoint> spawnList = waveManager.GetArrangeSpawnPointList();
                if (spawnList.Count > 0)
                {
                    // 配置スポットの位置から配置不可判定の位置を決める

                    if (!isCheckWallBackup)
                    {
                        float radius = 0f;        //配置スポットの幅
                        // Only the first parameter of the first spawn point is read; other unit
                        // types keep radius 0.
                        SwipeSpawnPoint.SpawnParameter checkSpawnData = spawnList[0].SpawnParameters[0];
                        if ((checkSpawnData.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER) ||
                            (checkSpawnData.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.MIDDLE_BOSS))
                        {
                            bool isMiddleBoss = (checkSpawnData.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.MIDDLE_BOSS);
                            GameData.GeneralParameter param = battle.GameDataTable.GetGeneralParameter(checkSpawnData.ParameterNo);
                            GameData.SoldierParameter mstParameterS = battle.GameDataTable.GetSoldierParameter(param.UnitType, 1, isMiddleBoss, param.ModelType, param.SoldierParamSubIndex);
                            radius = mstParameterS.UnitRadius; //兵士の幅ぐらい
                        }

                        wallBackupPosZ = spawnList[0].transform.position.z + radius;
                        isCheckWallBackup = true;
                    }

                    isFoundUnit = true;
                }
                if (isCheckWallBackup && wallBackupPosZ > front)
                {
                    front = wallBackupPosZ;
                }
            }
            else
            {
                isCheckWallBackup = false;
            }
        }
        else
        {
            isCheckWallBackup = false;
        }

        if (isFoundUnit)
        {
            Vector3 setting = this.myTransform.position;
            // With the default Stages, front -4 snaps to 0, the smallest entry not below it, and
            // front 15 matches none and uses the largest, 10.
            if (Type == 2 && Stages.Length > 0)
            {
                bool isCheck = false;
                float snapped = front;
                // Type 2 snaps front to the smallest entry that is greater than or equal to it.
                // If no entry qualifies, the largest entry is used.
                for (int i = 0; i < Stages.Length; i++)
                {
                    if (front <= Stages[i] && (!isCheck || Stages[i] < snapped))
                    {
                        snapped = Stages[i];
                        isCheck = true;
                    }
                }

                if (!isCheck)
                {
                    front = Mathf.Max(Stages);
                }
                else
                {
                    front = snapped;
                }
            }

            setting.z = front + effectDrawCount;

            if (battle.bStart)
            {
                // キング位置まで出さないように抑止
                SwipeKing king = battle.GetKing();
                float max = king.TransformComponent.position.z - LimitOffset;
                if (setting.z > max)
                {
                    setting.z = max;
                }
            }

            // Re-enables a hidden zone whenever it actually moves.
            if (myTransform.position != setting)
            {
                myTransform.position = setting;
                SetEnable(true);
                isChanged = true;
            }
            if ((unit != null) && battle.bStart)
            {
                // Effects are queued only when the zone moved back and the unit stands beyond the
                // front unit, or during a boss wave.
                if ((now.z > setting.z) &&
                    ((frontUnit != null && unit.TransformComponent.position.z > frontUnit.TransformComponent.position.z) ||
                        (waveManager != null && waveManager.IsBossWave)))
                {
                    effectCount = now.z - setting.z;
                }
            }
        }
        else
        {
            // With no front line, a boss battle moves the zone onto the boss and hides it;
            // elsewhere it is hidden only outside boss waves.
            if (battle.IsBossBattle())
            {
                if (this.gameObject.collider.enabled)
                {
                    SwipeCharBase boss = battle.GetBoss(1);
                    if (boss)
                    {
                        myTransform.position = boss.TransformComponent.position;
                        effectCount = now.z - boss.TransformComponent.position.z;
                    }
                    SetEnable(false);
                    isChanged = true;
                }
            }
            else if (waveManager == null || !waveManager.IsBossWave)
            {
                if (!battle.isPossibleBossStart)
                {
                    if (this.gameObject.collider.enabled)
                    {
                        if (unit != null)
                        {
                            effectCount = now.z - initialPosition.z;
                        }
                        SetEnable(false);
                        isChanged = true;
                    }
                }
            }
        }

        int count = 0;
        float num = effectCount;
        // effectCount 20 queues points at now.z, now.z - 8 and now.z - 16, since each pass
        // consumes at most OFFSET.
        while (effectCount > 0)
        {
            Vector3 pos = now;

            pos.z = pos.z - (num - effectCount);
            // A point is added only if no queued point lies further back, so overlapping runs do
            // not add points ahead of those already waiting.
            if (!checkPositions.Exists(check => check.z < pos.z))
            {
                checkPositions.Add(pos);
            }

            // Resetting the counter makes the first effect of the new run play the sound.
            this.effectInterval = 0f;
            float add = Mathf.Clamp(OFFSET, 0, effectCount);
            effectCount -= add;
            count++;
        }

        if (isChanged)
        {
            battle.ChangedForbiddenPosition(checkPositions.Count);
        }
    }

    private bool isCheckWallBackup = false;
    private float wallBackupPosZ = 0f;

    /// <summary>
    /// Acts only on a state change; hiding moves the zone to y -100 as well as disabling its
    /// collider.
    /// </summary>
    public void SetEnable(bool isEnable)
    {
        if (this.gameObject.collider.enabled != isEnable)
        {
            Vector3 position = myTransform.position;
            if (isEnable == true)
            {
                position.y = 0f;
            }
            else
            {
                position.y = -100f;
            }
            myTransform.position = position;
        
            this.gameObject.collider.enabled = isEnable;
        }
    }

    public bool IsEnable()
    {
        return this.gameObject.collider.enabled;
    }

    public float GetBorderline()
    {
        return myTransform.position.z;
    }

    public int GetBreakEffectCount()
    {
        return checkPositions.Count;
    }
}
