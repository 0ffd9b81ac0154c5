/*
 * Keeps hidden, pre-built troop GameObjects for each general, so a battle can show them without
 * instantiating them on demand. createTroops registers a list for a general and queues an
 * InstantiateInfo. A coroutine then fills the queued lists one object per frame, round-robin,
 * while ValidCreateAll reports whether every queued list has reached SimultaneousClippingTroopNum.
 * Objects live in two dictionaries keyed by general number: side 0 is the player and any other
 * value is the enemy, and each side's objects are parented under a Player or Enemy child. reset
 * hides objects for reuse, and destroyTroops removes them either at once or spread over frames
 * through a stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// A queued creation request holding the side, the general, the parameters passed to
/// CreateTeamInstance and the target count; its values are set only through the constructor.
/// </summary>
public class InstantiateInfo
{
    public int TroopType { get; private set; }
    public GameData.GeneralParameter GeneralParam { get; private set; }
    public GameData.SoldierParameter SoldierParam { get; private set; }
    public int NumInstances { get; private set; }

    public InstantiateInfo(int troopType, GameData.GeneralParameter generalParam, GameData.SoldierParameter soldierParam, int numInstances)
    {
        TroopType = troopType;
        GeneralParam = generalParam;
        SoldierParam = soldierParam;
        NumInstances = numInstances;
    }
}

public class TroopsPool : MonoBehaviour
{
    /// <summary>
    /// Per-list threshold: during a creation pass, ValidCreateAll stays true only while every
    /// queued list checked so far holds at least this many objects.
    /// </summary>
    public const int SimultaneousClippingTroopNum = 10;     // 同時に表示クリッピングする数

    /// <summary>
    /// Singleton backing field, filled lazily by Single.
    /// </summary>
    static TroopsPool instance;
    /// <summary>
    /// Maps a general number to that general's pooled player objects. createTroops adds the key
    /// before any object exists, so a present key means the list was requested, not that it is
    /// complete.
    /// </summary>
    Dictionary<int, List<PreInstancedObject>> playerPreObjList;
    Dictionary<int, List<PreInstancedObject>> enemyPreObjList;
    /// <summary>
    /// Handle of the creation coroutine; isValideCreateCoroutine reads its Current to decide
    /// whether it is still active.
    /// </summary>
    IEnumerator createTroopsCo;
    IEnumerator destroyTroopsCo;
    Transform playerTransform;
    Transform enemyTransform;
    /// <summary>
    /// Pending creation requests; the coroutine drops an entry once its list is full or its general
    /// has left the dictionary.
    /// </summary>
    List<InstantiateInfo> instantiateInfoList;
    /// <summary>
    /// Objects waiting for Destroy, drained one per frame by destroyTroopsCoroutine, last pushed
    /// first.
    /// </summary>
    Stack<PreInstancedObject> destroyStack;
    SwipeBattle swipeBattle;
    bool validCreateAll;

    public static TroopsPool Single {
        get {
            if (instance != null) {
                return instance;
            }
            // AddComponent runs Awake immediately, so the dictionaries and side roots exist before
            // the instance is returned.
            GameObject obj = new GameObject("TroopsPool");
            instance = obj.AddComponent<TroopsPool>();

            return instance;
        }
    }

    public SwipeBattle SwipeBattle {
        get {
            return swipeBattle;
        }
        set {
            swipeBattle = value;
        }
    }

    public bool ValidCreateAll {
        get {
            return validCreateAll;
        }
        private set {
            validCreateAll = value;
        }
    }

    /// <summary>
    /// argData1の勢力のすべてのPreInstancedObjectを取得する
    /// </summary>
    public List<PreInstancedObject> getPreObjList(int generalNo, int argData1)
    {
        // Throws KeyNotFoundException when no list is registered for generalNo on that side; the
        // coroutine checks ContainsKey before calling this.
        Dictionary<int, List<PreInstancedObject>> dic;
        if (argData1 == 0) {
            dic = playerPreObjList;
        } else {
            dic = enemyPreObjList;
        }
        return dic[generalNo];
    }

    /// <summary>
    /// 指定したパラメータをテーブルにもつ部隊の生成をスタートする
    /// </summary>
    public void createTroops(int troopType, GameData.GeneralParameter generalParam, GameData.SoldierParameter soldParam,int numInstances)
    {
        // Without a battle there is nothing to build instances with, so the request is dropped and
        // nothing is queued.
        if (SwipeBattle == null) {
            return;
        }

        // 味方・敵どちらか
        Dictionary<int, List<PreInstancedObject>> preObjList;
        if (troopType == 0) {
            preObjList = playerPreObjList;
        } else {
            preObjList = enemyPreObjList;
        }
        Transform trans;
        if (troopType == 0) {
            trans = playerTransform;
        } else {
            trans = enemyTransform;
        }

        // 生成済みなら何もしない
        if (preObjList.ContainsKey(generalParam.GeneralNo)) {
            return;
        }

        // 生成スタート
        List<PreInstancedObject> objList = new List<PreInstancedObject>();
        // Registering the empty list first makes a repeat call for the same general return early,
        // even while its objects are still being built.
        preObjList[generalParam.GeneralNo] = objList;

        // 必要なぶんだけ生成
        if(troopType == 1){//敵兵してい
            // Enemy lists (troopType 1) are filled here in one frame, so when the coroutine
            // reaches their request the count already matches and the entry is simply dropped.
            // Player lists, and lists for other non-zero types, are filled gradually.
            for (int i = 0; i < numInstances; i++) {
                objList.Add(createPreObj(trans, generalParam, soldParam));
            }
        }
        instantiateInfoList.Add(new InstantiateInfo(troopType: troopType, generalParam: generalParam, soldierParam: soldParam, numInstances: numInstances));

        // Only one creation coroutine runs at a time; a request added while it runs is picked up
        // on its next pass, because each pass snapshots the queue.
        if (!isValideCreateCoroutine()) {
            createTroopsCo = createTroopsCoroutine();
            StartCoroutine(createTroopsCo);
        }
    }

    // 生成の待ち行列がすべて生成し終わったか
    public bool isCreateFinished { get { return !isValideCreateCoroutine(); } }

    /// <summary>
    /// Counts as running while the last yielded value was true or a WaitForSeconds; a null handle
    /// or the final yield false counts as stopped.
    /// </summary>
    private bool isValideCreateCoroutine() {
        bool kValidCreateCo = true;
        if (createTroopsCo == null) {
            return false;
        }
        if (createTroopsCo.Current is WaitForSeconds) {
            return true;
        }
        return (createTroopsCo.Current as bool?) == kValidCreateCo;
    }

    private IEnumerator createTroopsCoroutine()
    {
        // Each pass walks a snapshot of the queue and builds at most one object per request,
        // yielding after each one, which spreads the work across frames.
        do {
            // 生成に入るときValidCreateAllをします
            ValidCreateAll = true;
            // index follows the matching entry in the live list. Removing at index shifts the next
            // entry into that slot, so index advances only when an entry stays. Example: with
            // queue [A,B,C], if A is full, RemoveAt(0) runs, B moves to slot 0 and index stays 0.
            int index = 0;
            InstantiateInfo[] instantiateInfoArray = instantiateInfoList.ToArray();
            for (int i = 0; i < instantiateInfoArray.Length; i++) {
                InstantiateInfo instantiateInfo = instantiateInfoArray[i];
                Dictionary<int, List<PreInstancedObject>> dic;
                if (instantiateInfo.TroopType == 0) {
                    dic = playerPreObjList;
                } else {
                    dic = enemyPreObjList;
                }
                // The general was destroyed after its request was queued, so the request is
                // dropped.
                if (!dic.ContainsKey(instantiateInfo.GeneralParam.GeneralNo) == true) {
                    instantiateInfoList.RemoveAt(index);
                    continue;
                }
                List<PreInstancedObject> objList = getPreObjList(instantiateInfo.GeneralParam.GeneralNo, instantiateInfo.TroopType);
                // Example: a request for 30 whose list holds 4 makes this false for the rest of
                // the pass. The flag is set back to true when each pass begins, so it always
                // reflects the pass in progress.
                ValidCreateAll &= SimultaneousClippingTroopNum <= objList.Count;
                // Full lists leave the queue without building anything.
                if (instantiateInfo.NumInstances <= objList.Count) {
                    instantiateInfoList.RemoveAt(index);

                    continue;
                }
                index++;
                Transform trans;
                if (instantiateInfo.TroopType == 0) {
                    trans = playerTransform;
                } else {
                    trans = enemyTransform;
                }
                objList.Add(createPreObj(trans, generalParam: instantiateInfo.GeneralParam, soldParam: instantiateInfo.SoldierParam));
                // Yielding true is what isValideCreateCoroutine reads as still running.
                yield return true;
            }
        } while (instantiateInfoList.Count != 0);
        // Once the queue is empty, the flag is raised regardless of list sizes, and yield false
        // marks the coroutine finished.
        ValidCreateAll = true;

        yield return false;
    }

    private PreInstancedObject createPreObj(Transform rootTransform, GameData.GeneralParameter generalParam, GameData.SoldierParameter soldParam)
    {
        PreInstancedObject preObj = new PreInstancedObject();
        // Built far above the scene and then hidden by reset, so it stays unseen until it is used.
        preObj.obj = SwipeBattle.CreateTeamInstance(generalParam, soldParam, vPos: new Vector3(0.0f, 100000.0f, 0.0f));
        reset(preObj);
        preObj.obj.transform.parent = rootTransform;

        return preObj;
    }

    public void reset()
    {
        // Runs over several frames, so returning from this call does not mean the reset is done.
        StartCoroutine(resetCoroutine());
    }

    private IEnumerator resetCoroutine()
    {
        // 新しいバトルが始まったので、resetします！
        if (isValideCreateCoroutine()) {
            // Lists still short of their target are destroyed, because their requests are being
            // discarded. Removing their keys lets a later createTroops for that general build a
            // full list.
            if (createTroopsCo != null) {
                StopCoroutine(createTroopsCo);
                createTroopsCo = null;
                ValidCreateAll = true;
                foreach (InstantiateInfo info in instantiateInfoList) {
                    Dictionary<int, List<PreInstancedObject>> pendingDic = info.TroopType == 0 ? playerPreObjList : enemyPreObjList;
                    List<PreInstancedObject> pendingList;
                    if (pendingDic.TryGetValue(info.GeneralParam.GeneralNo, out pendingList) && pendingList.Count < info.NumInstances) {
                        destroyTroops(info.GeneralParam.GeneralNo, info.TroopType);
                    }
                }
                instantiateInfoList.Clear();
            }
        }
        // 今生成しているすべてのデータを削除する
        Dictionary<int, List<PreInstancedObject>> clone = new Dictionary<int, List<PreInstancedObject>>(playerPreObjList);
        foreach (KeyValuePair<int, List<PreInstancedObject>> pair in clone) {
            PreInstancedObject[] preObjArray = pair.Value.ToArray();
            foreach (PreInstancedObject preObj in preObjArray) {
                reset(preObj);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Does the same as reset but within one call, without yielding. Pending requests are dropped,
    /// while partly built lists stay in the dictionaries at their current size.
    /// </summary>
    public void resetbeforeall()
    {
        if (isValideCreateCoroutine()) {
            if (createTroopsCo != null) {
                StopCoroutine(createTroopsCo);
                createTroopsCo = null;
                ValidCreateAll = true;
                instantiateInfoList.Clear();
            }
        }
        // 今生成しているすべてのデータを削除する
        Dictionary<int, List<PreInstancedObject>> clone = new Dictionary<int, List<PreInstancedObject>>(playerPreObjList);
        foreach (KeyValuePair<int, List<PreInstancedObject>> pair in clone)
        {
            PreInstancedObject[] preObjArray = pair.Value.ToArray();
            foreach (PreInstancedObject preObj in preObjArray)
            {
                reset(preObj);
            }
        }
    }

    private void reset(PreInstancedObject preObj)
    {
        // The object is marked free before the null check, so a destroyed object's entry is still
        // flagged as unused.
        preObj.isUsed = false;

        GameObject obj = preObj.obj;
        // Unity's == also treats a destroyed GameObject as null.
        if (obj == null) {
            return;
        }
        SkinnedMeshRenderer[] smrArray = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < smrArray.Length; i++) {
            smrArray[i].enabled = false;
        }
        MeshRenderer[] mrArray = obj.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < mrArray.Length; i++) {
            mrArray[i].enabled = false;
        }
        // Expects the instance to carry a SphereCollider and a SwipeTeam. Turning off renderers,
        // collider and members keeps the pooled object invisible and out of collisions.
        Collider collider = obj.GetComponent<SphereCollider>();
        collider.enabled = false;
        SwipeTeam team = obj.GetComponent<SwipeTeam>();
        team.MemberSetEnabled(false);
    }

    /// <summary>
    /// すべて削除
    /// </summary>
    public void destroyTroops()
    {
        // Everything is destroyed within this frame, unlike the per-general overload. Queued
        // requests remain, but the next creation coroutine drops them through its ContainsKey
        // check, because both dictionaries end up empty.
        if (isValideCreateCoroutine()) {
            if (createTroopsCo != null) {
                StopCoroutine(createTroopsCo);
                createTroopsCo = null;
            }
        }
        ValidCreateAll = false;

        foreach (KeyValuePair<int, List<PreInstancedObject>> captureList in playerPreObjList) {
            foreach (PreInstancedObject preObj in captureList.Value) {
                Destroy(preObj.obj);
            }
        }
        foreach (KeyValuePair<int, List<PreInstancedObject>> captureList in enemyPreObjList) {
            foreach (PreInstancedObject preObj in captureList.Value) {
                Destroy(preObj.obj);
            }
        }
        playerPreObjList.Clear();
        enemyPreObjList.Clear();
    }

    public void destroyTroops(int generalNo, int troopType)
    {
        Dictionary<int, List<PreInstancedObject>> dic;
        if (troopType == 0) {
            dic = playerPreObjList;
        } else {
            dic = enemyPreObjList;
        }

        List<PreInstancedObject> deletedPreObj;
        // An unknown general does nothing. Objects go to the destroy stack for gradual removal,
        // while the key is removed immediately so the general no longer counts as created.
        if (dic.TryGetValue(generalNo, value: out deletedPreObj)) {
            pushDestroyObj(deletedPreObj);
            dic.Remove(generalNo);
        }
    }

    public void destroyExclusionTroops(int[] exclusionGeneralNoArray, int troopType)
    {
        Dictionary<int, List<PreInstancedObject>> dic;
        if (troopType == 0) {
            dic = playerPreObjList;
        } else {
            dic = enemyPreObjList;
        }

        // Keys are copied because destroyTroops removes entries from dic inside the loop.
        int[] keyArray = dic.Keys.ToArray();
        foreach (int key in keyArray) {
            int data = key;
            // Excluded generals are kept. For example, keys {1,2,3} with exclusion {2} destroy
            // generals 1 and 3.
            if (System.Array.Exists(exclusionGeneralNoArray,
                                    no => no == data)) {
                continue;
            }

            destroyTroops(key, troopType);
            dic.Remove(key);
        }
    }

    private void pushDestroyObj(IEnumerable<PreInstancedObject> deletedObjList)
    {
        foreach (PreInstancedObject deletedObj in deletedObjList) {
            destroyStack.Push(deletedObj);
        }
        // 削除をラグにならないようになるべくFPSを落とさないように削除を行う
        if (!isValidDestroyTroopsCoroutine()) {
            destroyTroopsCo = destroyTroopsCoroutine();
            StartCoroutine(destroyTroopsCo);
        }
    }

    /// <summary>
    /// Uses the same rule as isValideCreateCoroutine: the coroutine is running while its last yield
    /// was true.
    /// </summary>
    private bool isValidDestroyTroopsCoroutine() {
        bool kValidDestroyCo = true;
        if (destroyTroopsCo == null) {
            return false;
        }
        if (destroyTroopsCo.Current is WaitForSeconds) {
            return true;
        }
        return (destroyTroopsCo.Current as bool?) == kValidDestroyCo;
    }

    private IEnumerator destroyTroopsCoroutine()
    {
        // Destroying one object per frame keeps the frame rate steady during large removals.
        while (0 < destroyStack.Count) {
            PreInstancedObject deletedObj = destroyStack.Pop();
            Destroy(deletedObj.obj);
            yield return true;
        }
        yield return false;
    }

    void Awake()
    {
        playerPreObjList = new Dictionary<int, List<PreInstancedObject>>();
        enemyPreObjList = new Dictionary<int, List<PreInstancedObject>>();
        instantiateInfoList = new List<InstantiateInfo>();
        destroyStack = new Stack<PreInstancedObject>();
        GameObject obj = new GameObject("Player");
        playerTransform = obj.transform;
        obj.transform.parent = transform;
        obj = new GameObject("Enemy");
        enemyTransform = obj.transform;
        obj.transform.parent = transform;
        // Keeps the pool and its objects across scene loads, so troops built for one battle can be
        // reused in the next.
        DontDestroyOnLoad(gameObject);
    }
}
