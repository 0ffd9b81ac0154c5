/*
 * Drives enemy spawning for one wave of a swipe battle. Init groups the child SwipeSpawnPoint
 * components by spawn timing, preloads bosses and assigns drop items; it must finish before Update
 * or any spawn method indexes spawnPointLists. Each frame, while this wave is the battle's current
 * one, Update starts standby WaveParameters whose start condition is met and ends started ones
 * whose time is up, and SpawnEnd chains further starts and ends keyed by timing.
 * DestructionEndCheck ends parameters whose enemies are gone and, once every parameter has ended
 * outside an invasion battle, asks the battle to change to the next wave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Share;

public partial class WaveManager : MonoBehaviour
{
    //ウェーブ管理オブジェクトのプレハブパス
    public const string ObjectPath = "GamePrefab/System/WaveManager_Obj";


    //----------------------------------------
    //エディタで設定するパラメータ
    //
    //ウェーブのパラメータリスト
    public WaveParameter[] WaveParameters;
    //----------------------------------------


    //バトルクラス
    private SwipeBattle battle;
    //スポーンタイミングで管理するスポーンポイント
    private List<SwipeSpawnPoint>[] spawnPointLists;

    //スポーンポイントに設定する番号
    public int RampartNo;
    //自身の保持しているウェーブ番号
    public int WaveNo;
    //ウェーブの開始から現在までの経過時間
    private float waveTime;
    //初期化完了判別
    private bool isInitialized;
    //次ウェーブのスポーン開始中判別
    private bool isStartingNextWave;
    /// <summary>
    /// Both flags are read-only from outside; Init sets IsInitialized and SpawnNextWaveStart sets
    /// IsStartingNextWave.
    /// </summary>
    public bool IsInitialized { get { return isInitialized; } private set { isInitialized = value; } }
    public bool IsStartingNextWave { get { return isStartingNextWave; } private set { isStartingNextWave = value; } }

    // Use this for initialization
    void Awake ()
    {
        // Needs a scene object named SwipeBattle that carries a SwipeBattle component; if Find
        // returns null, the GetComponent call throws.
        battle = GameObject.Find("SwipeBattle").GetComponent<SwipeBattle>();
        IsStartingNextWave = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
        //ウェーブの確認
        if (WaveNo != battle.CurrentWaveNo)
            return;

        // Managers for other waves have already returned, so they neither count time nor spawn.
        // The clock only advances while the battle reports that time is progressing, so paused
        // time does not count toward TIME_PROGRESS starts.
        if (battle.IsTimeProgress())
            waveTime += Time.deltaTime;

        //次ウェーブのスポーン開始中は処理を中止する
        if (IsStartingNextWave)
            return;

        // Within this class a parameter only moves forward through STANDBY, START and END, and
        // ended parameters are never revisited here.
        foreach (WaveParameter parameter in WaveParameters)
        {
            //ウェーブが待機中か
            if (parameter.State == STATE.STANDBY)
            {
                //開始判定
                bool flag = false;
                switch (parameter.StartCondition)
                {
                    case START_CONDITION.BATTLE_START:
                        // BATTLE_START fires on the first frame in which the battle is in its
                        // start production or battle state.
                        if (battle.GetGameStat() == SwipeBattle.GameStat.Battle ||
                            battle.GetGameStat() == SwipeBattle.GameStat.StartProduction)
                            flag = true;
                        break;
                    case START_CONDITION.TIME_PROGRESS:
                        // For example, StartConditionValue 5 starts the parameter on the first
                        // frame waveTime reaches 5 seconds.
                        if (waveTime >= parameter.StartConditionValue)
                            flag = true;
                        break;
                }
                if (flag)
                {
                    SpawnStart(parameter.SpawnTiming);
                    // Elapsed time is reset at start so that the TIME_PROGRESS end timer counts
                    // from this moment.
                    parameter.ElapsedTime = 0.0f;
                    parameter.State = STATE.START;
                }
            }
            //ウェーブが開始済みなら
            else if (parameter.State == STATE.START)
            {
                //経過時間を計測
                if (battle.IsTimeProgress())
                    parameter.ElapsedTime += Time.deltaTime;

                //終了判定
                bool flag = false;
                // Only TIME_PROGRESS ends are checked every frame. SPAWN_TIMING_END is handled in
                // SpawnEnd and the destruction conditions in DestructionEndCheck, while ENDLESS is
                // never ended anywhere in this class.
                switch(parameter.EndCondition)
                {
                    case END_CONDITION.TIME_PROGRESS:
                        if (parameter.ElapsedTime >= parameter.EndConditionValue)
                            flag = true;
                        break;
                }
                if(flag)
                {
                    // Ending by time also runs the chained SPAWN_TIMING_END starts and ends inside
                    // SpawnEnd.
                    SpawnEnd(parameter.SpawnTiming);
                    parameter.State = STATE.END;
                }
            }
        }
    }
    
    /// <summary>
    /// Coroutine. IsInitialized stays false until the boss preloads and drop setup have finished.
    /// </summary>
    public IEnumerator Init()
    {
        // Slot i holds the points that have a parameter with timing i + 1. There is one slot per
        // WaveParameter, so a timing above the parameter count gets no list.
        spawnPointLists = new List<SwipeSpawnPoint>[WaveParameters.Length];
        IsInitialized = false;
        //子にあるスポーンスクリプトを取得してスポーンタイミング毎にセット
        SwipeSpawnPoint[] spawnPoints = gameObject.GetComponentsInChildren<SwipeSpawnPoint>();
        for(int i = 0; i < spawnPointLists.Length; ++i)
        {
            spawnPointLists[i] = new List<SwipeSpawnPoint>();
            foreach(SwipeSpawnPoint swipe in spawnPoints)
            {
                foreach (SwipeSpawnPoint.SpawnParameter s in swipe.SpawnParameters)
                {
                    // A point joins a timing's list only once, even if several of its parameters
                    // use that timing, and it takes this manager's RampartNo.
                    if(s.SpawnTiming == i + 1)
                    {
                        swipe.rampartNo = RampartNo;
                        spawnPointLists[i].Add(swipe);
                        break;
                    }
                }
            }
        }
        // Each point preloads at most one boss, for its first BOSS parameter, and Init waits for
        // each preload in turn before moving on.
        foreach (SwipeSpawnPoint swipe in spawnPoints)
        {
            foreach (SwipeSpawnPoint.SpawnParameter s in swipe.SpawnParameters)
            {
                if (s.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.BOSS)
                {
                    yield return SingletonMonoBehaviour<TelretiaAssetBundle>.instance.StartCoroutine(swipe.InitBoss(s));
                    break;
                }
            }
        }
        //ドロップデータの初期化
        InitDropItem(spawnPoints);

        //初期化終了
        IsInitialized = true;
        yield break;
    }

    //ドロップ関連の初期化
    private void InitDropItem(SwipeSpawnPoint[] spawnPoints)
    {
        //チュートリアルか
        if (battle.Tutorial != null && battle.Tutorial.IsInvalidItemDrop())
            return;

        //ドロップデータを取得
        if(battle.Tutorial != null)
        {
            // Tutorial drops are fixed. Each entry whose numS equals this wave goes to every point
            // whose first parameter's unit type and whose point number match the entry.
            List<BattleTutorial.TutorialDropItem> dropItemList = battle.Tutorial.GetTutorialDropItemList();
            foreach(BattleTutorial.TutorialDropItem item in dropItemList)
            {
                //マッチしているかチェック
                if (WaveNo != item.numS)
                    continue;

                //指定ユニットと湧きを設定
                foreach(SwipeSpawnPoint swipe in spawnPoints)
                {
                    if(swipe.SpawnParameters[0].UnitType == item.unitType && swipe.SpawnPointNo == item.numE)
                    {
                        Share.DropItemData sDrop = new Share.DropItemData(WaveNo, (int)item.unitType, item.poolType, item.itemNo, item.DropNum, false);
                        // Passes parameter index 0 and position 1, the same pair the lottery below
                        // computes as a parameter index and a 1-based unit number.
                        swipe.SetDropItemData(sDrop, 0, 1);
                    }
                }   
            }
        }
        else
        {
            //湧きリストをドロップ抽選用に振り分けする
            //ザコ、ボス、中ボスか障害物かで
            //繰り返し
            for (int k=0; k < 4; k++)
            {
                // The four passes handle SOLDIER, BOSS, MIDDLE_BOSS and OBSTACLE drops separately,
                // each with its own lottery.
                SwipeSpawnPoint.SPAWN_UNIT_TYPE TaregetType = SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER;
                switch (k)
                {
                    case 0:
                        TaregetType = SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER;
                        break;
                    case 1:
                        TaregetType = SwipeSpawnPoint.SPAWN_UNIT_TYPE.BOSS;
                        break;
                    case 2:
                        TaregetType = SwipeSpawnPoint.SPAWN_UNIT_TYPE.MIDDLE_BOSS;
                        break;
                    case 3:
                        TaregetType = SwipeSpawnPoint.SPAWN_UNIT_TYPE.OBSTACLE;
                        break;
                }

                //対象タイプのドロップリストを取得、無ければ次へ
                List<Share.DropItemData> item = GameDataHolder.Instance.GetDropList((WaveNo-1), TaregetType);
                // The drop list is looked up by a 0-based wave index (WaveNo - 1). A type with no
                // drops in this wave is skipped.
                if (item.Count == 0)
                    continue;

                //抽選用リスト
                List<DropLotteryData> dropLotteryList = new List<DropLotteryData>();

                //湧き数の合計
                int spawnCountSum = 0;
                //対象タイプのスポーンパラメータを抽選リストに登録
                foreach (SwipeSpawnPoint sp in spawnPoints)
                {
                    for (int i = 0; i < sp.SpawnParameters.Length; ++i)
                    {
                        SwipeSpawnPoint.SpawnParameter ds = sp.SpawnParameters[i];
                        SwipeSpawnPoint.SPAWN_UNIT_TYPE TargetType = SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER;
                        // Any unit type other than the three named ones counts as OBSTACLE for the
                        // lottery.
                        switch (ds.UnitType)
                        {
                            case SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER:
                                TargetType = SwipeSpawnPoint.SPAWN_UNIT_TYPE.SOLDIER;
                                break;
                            case SwipeSpawnPoint.SPAWN_UNIT_TYPE.BOSS:
                                TargetType = SwipeSpawnPoint.SPAWN_UNIT_TYPE.BOSS;
                                break;
                            case SwipeSpawnPoint.SPAWN_UNIT_TYPE.MIDDLE_BOSS:
                                TargetType = SwipeSpawnPoint.SPAWN_UNIT_TYPE.MIDDLE_BOSS;
                                break;
                            default:
                                TargetType = SwipeSpawnPoint.SPAWN_UNIT_TYPE.OBSTACLE;
                                break;
                        }

                        if (TaregetType == TargetType)
                        {
                            // Each entry stores the running spawn total through itself, so the
                            // entries form consecutive ranges. Counts 3 and 2 give totals 3 and 5,
                            // covering draws 0-2 and 3-4.
                            spawnCountSum += ds.SpawnCount;
                            DropLotteryData data = new DropLotteryData();
                            data.swipeSpawn = sp;
                            data.parameterIndex = i;
                            data.spawnCountSum = spawnCountSum;
                            dropLotteryList.Add(data);
                        }
                    }
                }

                //該当データからランダム
                foreach (Share.DropItemData I in item)
                {
                    // One draw per drop item, in the range 0 to spawnCountSum minus 1. With totals
                    // 3 and 5, a draw of 4 skips the first entry (prevSpawn becomes 3) and lands
                    // in the second entry as unit (4 - 3) + 1 = 2.
                    int randDrop = UnityEngine.Random.Range(0, spawnCountSum);
                    int prevSpawn = 0;
                    foreach (DropLotteryData data in dropLotteryList)
                    {
                        if (randDrop < data.spawnCountSum)
                        {
                            // A point that already holds drop data is skipped, and the draw goes
                            // to the first unit of the next range, so one point gets at most one
                            // item from this draw.
                            if (data.swipeSpawn.dropItem != null)
                            {
                                // For example, with totals 3 and 5 and a full first point, draw 1
                                // becomes 3 and lands as unit 1 of the second entry. If no later
                                // entry is free, this item is not placed.
                                randDrop = prevSpawn = data.spawnCountSum;
                                continue;
                            }
                            data.swipeSpawn.SetDropItemData(I, data.parameterIndex, (randDrop - prevSpawn) + 1);
                            break;
                        }
                        else
                            prevSpawn = data.spawnCountSum;
                    }
                }
            }
        }
    }
    //ドロップ抽選用
    struct DropLotteryData
    {
        /// <summary>
        /// One lottery entry: the spawn point, the index of its parameter, and the cumulative spawn
        /// count through this entry.
        /// </summary>
        public SwipeSpawnPoint swipeSpawn;
        public int parameterIndex;
        public int spawnCountSum;
    };
    
    //エディタで初期化
    public void EditorInit()
    {
        // Resets to a single parameter on timing 1 that ends when all enemies are destroyed. Its
        // start condition keeps the enum default, BATTLE_START.
        WaveParameters = new WaveParameter[1];
        WaveParameters[0] = new WaveParameter();
        WaveParameters[0].SpawnTiming = 1;
        WaveParameters[0].EndCondition = END_CONDITION.ALL_ENEMY_DESTRUCTION;
    }

    //指定スポーンタイミングのスポーンを開始する
    private void SpawnStart(int timing)
    {
        // Timings outside 1 to the list count are ignored; with three lists, timing 0 or 4 does
        // nothing.
        if (timing <= 0 || spawnPointLists.Length < timing)
            return;

        //指定タイミングのデータを起動
        foreach (SwipeSpawnPoint sl in spawnPointLists[timing-1])
            sl.SpawnStart(timing, 0f, Share.ELEMENT_TYPE.NONE);
    }

    //指定スポーンタイミングのスポーンを終了する
    private void SpawnEnd(int timing)
    {
        if (timing <= 0 || spawnPointLists.Length < timing)
            return;

        //スポーンポイント
        foreach (SwipeSpawnPoint swipeSpawn in spawnPointLists[timing-1])
            swipeSpawn.SpawnEnd();

        //ウェーブ間の開始を確認する
        //スポーンタイミング終了なら
        foreach(WaveParameter parameter in WaveParameters)
        {
            // Ending a timing starts the parameters waiting on SPAWN_TIMING_END of that timing and
            // ends the started ones tied to it. Those ends recurse into SpawnEnd, so a chain of
            // timings can close in a single call.
            if (parameter.State == STATE.STANDBY)
            {
                switch (parameter.StartCondition)
                {
                    case START_CONDITION.SPAWN_TIMING_END:
                        // The float condition value is compared with the int timing, so 2.0
                        // matches timing 2.
                        if (timing == parameter.StartConditionValue)
                        {
                            SpawnStart(parameter.SpawnTiming);
                            parameter.ElapsedTime = 0.0f;
                            parameter.State = STATE.START;
                        }
                        break;
                }
            }
            else if(parameter.State == STATE.START)
            {
                switch(parameter.EndCondition)
                {
                    case END_CONDITION.SPAWN_TIMING_END:
                        if(timing == parameter.EndConditionValue)
                        {
                            SpawnEnd(parameter.SpawnTiming);
                            parameter.State = STATE.END;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Checks only started parameters with a destruction end condition. Both conditions first
    /// require every point on the parameter's timing to have spawned all its units.
    /// </summary>
    public void DestructionEndCheck()
    {
        //開始中のウェーブの終了を確認する
        foreach (WaveParameter parameter in WaveParameters)
        {
            if (parameter.State == STATE.START)
            {
                //終了判定
                bool flag = false;
                switch (parameter.EndCondition)
                {
                    case END_CONDITION.SPAWN_TIMING_ENEMY_DESTRUCTION:
                        flag = true;
                        List<SwipeSpawnPoint> spawnPointList = GetSpawnPointList(parameter.SpawnTiming);
                        //すべての敵出現
                        foreach (SwipeSpawnPoint spawn in spawnPointList)
                        {
                            if (!spawn.IsSpawnAllUnit())
                            {
                                flag = false;
                                break;
                            }
                        }
                        if (flag)
                        {
                            //指定ウェーブで出現した敵兵の全滅した判定
                            List<UnitBase> aliveUnitList = battle.GetUnitList(
                               (UnitBase up) =>
                               {
                                   // Counts living enemy soldiers, bosses and defense equipment.
                                   return (up.IsAliveEnemy(0) && (up.IsSoldier() || up.IsBoss() || up.IsDefenseEquipment()));
                               });
                            foreach (UnitBase unit in aliveUnitList)
                            {
                                // Only a living enemy spawned on this parameter's timing keeps it
                                // open.
                                if (unit.spawnTiming == parameter.SpawnTiming)
                                {
                                    flag = false;
                                    break;
                                }
                            }
                        }
                        break;
                    case END_CONDITION.ALL_ENEMY_DESTRUCTION:
                        flag = true;
                        List<SwipeSpawnPoint> spawnPointList2 = GetSpawnPointList(parameter.SpawnTiming);
                        //すべての敵出現
                        foreach (SwipeSpawnPoint spawn in spawnPointList2)
                        {
                            if (!spawn.IsSpawnAllUnit())
                            {
                                flag = false;
                                break;
                            }
                        }
                        if (flag)
                        {
                            //敵兵の全滅した判定
                            List<UnitBase> aliveUnitList = battle.GetUnitList(
                               (UnitBase up) =>
                               {
                                   return (up.IsAliveEnemy(0) && (up.IsSoldier() || up.IsBoss() || up.IsDefenseEquipment()));
                               });
                            // Under ALL_ENEMY_DESTRUCTION, a living enemy from any timing keeps
                            // the parameter open.
                            if(aliveUnitList.Count > 0)
                                flag = false;

                            //ボスの消滅判定
                            SwipeBossBase boss = battle.GetBoss(1, false) as SwipeBossBase;
                            if(boss != null)
                            {
                                // However, a dead boss from the current wave ends the parameter
                                // even if other enemies are still alive.
                                if(boss.WaveNo == battle.CurrentWaveNo && boss.IsDead())
                                    flag = true;
                            }
                        }
                        break;
                }
                if (flag)
                {
                    SpawnEnd(parameter.SpawnTiming);
                    parameter.State = STATE.END;
                    // The battle changes wave only after every parameter has reached END, and
                    // never in an invasion battle.
                    if (IsWaveEnd())
                    {
                        //攻略道中なら
                        if (battle.IsInvasionBattle() == false)
                        {
                            //次のウェーブへ
                            battle.ChangeWave(battle.CurrentWaveNo + 1, false);
                        }
                    }
                }
            }
        }
    }

    //指定タイミングのスポーンポイントリストを返す
    public List<SwipeSpawnPoint> GetSpawnPointList(int timing)
    {
        // Returns null for a timing outside 1 to the list count.
        if (timing <= 0 || spawnPointLists.Length < timing)
            return null;
        return spawnPointLists[timing-1];
    }

    //スポーンポイントをウェーブに登録し、登録したスポーンタイミングを返す
    public int AddSpawnPointList(SwipeSpawnPoint spawnPoint)
    {
        // Stays 0 when time is running but no parameter has started, or when WaveParameters is
        // empty.
        int returnValue = 0;
        if (battle != null && battle.IsTimeProgress())
        {
            //開始中のウェーブタイミングへ登録する
            foreach (WaveParameter parameter in WaveParameters)
            {
                if (parameter.State == STATE.START)
                {
                    // While time runs, the point joins the list of the first started parameter's
                    // timing.
                    spawnPointLists[parameter.SpawnTiming - 1].Add(spawnPoint);
                    returnValue = parameter.SpawnTiming;
                    break;
                }
            }
        }
        else
        {
            //最初のウェーブパラメータの湧きタイミングのリストへ登録する
            foreach (WaveParameter parameter in WaveParameters)
            {
                // Otherwise the point joins the list of the first parameter's timing, whatever
                // state that parameter is in.
                spawnPointLists[parameter.SpawnTiming - 1].Add(spawnPoint);
                returnValue = parameter.SpawnTiming;
                break;
            }
        }
        //ボスユニットならアセットの先読みを行う
        foreach(SwipeSpawnPoint.SpawnParameter S in spawnPoint.SpawnParameters)
        {
            if(S.UnitType == SwipeSpawnPoint.SPAWN_UNIT_TYPE.BOSS)
            {
                // The boss preload here is started without waiting, unlike in Init.
                SingletonMonoBehaviour<TelretiaAssetBundle>.instance.StartCoroutine(spawnPoint.InitBoss(S));
                break;
            }
        }
        return returnValue;
    }

    //次のウェーブのスポーンを開始する
    public void NextWaveStart()
    {
        // Runs SpawnNextWaveStart on this component; Update skips its wave checks until that
        // coroutine clears IsStartingNextWave.
        StartCoroutine("SpawnNextWaveStart");
    }

    IEnumerator SpawnNextWaveStart()
    {
        IsStartingNextWave = true;
        if (battle.forbiddenArea != null)
            battle.forbiddenArea.InitNextWave();

        //スポーンからユニットが出撃するまで待機したいので
        //整列したスポーンポイントリスト
        List<SwipeSpawnPoint> st = GetArrangeSpawnPointList();

        //直前のスポーンが存在するか
        bool PrevSpawnExist = true;

        // The first run of points sharing a z value starts in one frame with true. Once two
        // neighbors differ in z, every later point waits 0.01 s and starts with false. For z
        // values 30, 30, 20, 10, the first two start at once and the other two each wait.
        for (int i = 0; i < st.Count; ++i)
        {
            SwipeSpawnPoint ss = st[i];

            if (PrevSpawnExist == false)
                yield return new WaitForSeconds(0.01f);

            ss.NextWaveStart(PrevSpawnExist);

            if (PrevSpawnExist && i+1 < st.Count)
            {
                SwipeSpawnPoint ss2 = st[i+1];
                if(ss.transform.position.z != ss2.transform.position.z)
                {
                    PrevSpawnExist = false;
                }
            }
        }
        IsStartingNextWave = false;
        yield break;
    }

    //全て出現済みのスポーンポイントを除いて整列したリストを返す
    public List<SwipeSpawnPoint> GetArrangeSpawnPointList()
    {
        // Works only on the timing 1 list.
        List<SwipeSpawnPoint> s = new List<SwipeSpawnPoint>();

        //全て出現済みのものを除く
        foreach (SwipeSpawnPoint spawn in spawnPointLists[0])
        {
            if (spawn.IsSpawnAllUnit() == false)
                s.Add(spawn);
        }

        //優先タイプを先にして、それぞれ奥から順に整列する
        List<SwipeSpawnPoint> st = s.FindAll((SwipeSpawnPoint point) => { return point.IsPriorityType(); });
        List<SwipeSpawnPoint> st2 = s.FindAll((SwipeSpawnPoint point) => { return (point.IsPriorityType() == false); });
        // Sorts by descending z, farthest first. CeilToInt makes near values tie: left 9.5 against
        // right 10 gives 1, but left 10 against right 9.5 gives Ceil(-0.5) = 0, which counts as
        // equal.
        st.Sort((SwipeSpawnPoint left, SwipeSpawnPoint right) => 
        {  return Mathf.CeilToInt(right.transform.position.z-left.transform.position.z); } );
        st2.Sort((SwipeSpawnPoint left, SwipeSpawnPoint right) =>
        { return Mathf.CeilToInt(right.transform.position.z-left.transform.position.z); });
        // Priority points come before all others, whatever their z.
        st.AddRange(st2);
        return st;
    }

    //スポーンポイントの待機ユニットを出現させる
    public void SpawnStandbyUnit()
    {
        // Only points on the timing 1 list are asked to spawn their standby units.
        foreach (SwipeSpawnPoint spawn in spawnPointLists[0])
            spawn.SpawnStandbyUnit();
    }

    public string[] GetAllSpawnUnitPreloadAssetName()
    {
        List<string> assetList = new List<string>();
        // Collects preload asset names from timing 1 points only; duplicate names are kept.
        foreach (SwipeSpawnPoint spawn in spawnPointLists[0])
        {
            string[] tmp = spawn.GetAllSpawnUnitPreloadAssetName();
            if(tmp.Length > 0)
                assetList.AddRange(tmp);
        }
        return assetList.ToArray();
    }

    //全てのウェーブが終了したか
    public bool IsWaveEnd()
    {
        // An empty WaveParameters array counts as ended.
        foreach (WaveParameter param in WaveParameters)
        {
            //1つでも終了してないなら終了できない
            if (param.State != STATE.END)
                return false;
        }
        return true;
    }


    //---------------------------------------
    //エディタで設定するウェーブのパラメータ
    [Serializable]
    public class WaveParameter
    {
        //スポーンタイミング。2で開始などの使い方
        public int SpawnTiming;

        //スポーン開始条件
        public START_CONDITION StartCondition;
        //開始条件に使う値
        public float StartConditionValue;

        //スポーン終了条件
        public END_CONDITION EndCondition;
        //終了条件に使う値
        public float EndConditionValue;

        //ウェーブの状態
        private STATE state;
        /// <summary>
        /// state and elapsedTime are private and not marked for serialization, so every instance
        /// starts at STANDBY with zero elapsed time.
        /// </summary>
        public STATE State { get { return state; } set { state = value; } }
        //ウェーブ開始からの経過時間
        private float elapsedTime;

        public float ElapsedTime { get { return elapsedTime; } set { elapsedTime = value; } }

        //ステージデータのコピー(StageManager.CopyWaveParameter)で引き継ぐ値
        public bool isFirstKillWave;
        public int spawnVote;
    }

    public enum STATE
    {
        STANDBY = 0,   //待機中
        START = 1,     //開始中
        END = 2,       //終了
    }

    public enum START_CONDITION
    {
        BATTLE_START = 0,
        TIME_PROGRESS = 1, //指定時間経過後
        /// <summary>
        /// StartConditionValue holds the timing whose end starts this parameter.
        /// </summary>
        SPAWN_TIMING_END = 2, //n波目終了後
    }

    public enum END_CONDITION
    {
        TIME_PROGRESS = 0,              //指定時間経過後
        SPAWN_TIMING_ENEMY_DESTRUCTION = 1,   //n波目に起動した敵のみ全滅した場合
        ALL_ENEMY_DESTRUCTION = 2,      //敵が全滅されたとき、ボスが倒れたとき
        /// <summary>
        /// EndConditionValue holds the timing whose end also ends this parameter.
        /// </summary>
        SPAWN_TIMING_END = 3,           //n波目終了時
        /// <summary>
        /// Nothing in this class ends a parameter with this condition, so once one is started
        /// IsWaveEnd never returns true.
        /// </summary>
        ENDLESS = 4,                    //エンドレス
    }
}
