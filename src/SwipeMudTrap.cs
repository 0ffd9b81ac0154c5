/*
 * A mud trap that switches itself on the first time a SwipeKing stays inside its trigger while
 * battle time is running, then disables its own collider so that contact is handled only once.
 */
using UnityEngine;

/// <summary>バトルキャラ沼トラップ</summary>
public partial class SwipeMudTrap : SwipeCharBase
{
    /// <summary>モデルのPrefabファイルへのパス。相対パスでResource以下</summary>
    public const string         PrefabPath = "GamePrefab/Trap/SwipeMudTrap_Obj";
    bool mOn;

    /// <summary>
    /// In the code shown the ratio is only written to the log by StartMud.
    /// </summary>
    public float mSpeedDownRatio = 5.0f;

    /// <summary>
    /// 子クラスの初期化後処理。
    /// </summary>
    protected override void ChildAwake()
    {
        base.ChildAwake();
        
        // 通常の初期化処理
        UnitType = Share.UNIT_TYPE.MUD_TRAP;
    }

    /// <summary>
    /// 子クラスの初期化後処理
    /// </summary>
    protected override void StartAfter()
    {
        CharStart();
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        CharUpdate();
    }

    // -------------------------------------------------------------------
    
    public void StartMud()
    {
        // Once mOn is set, later calls return at once.
        if (mOn) return;
        
        Debug.Log( "StartMud " + mSpeedDownRatio );
        
        mOn = true;
    }

    void OnTriggerStay(Collider other)
    {
        SwipeKing  chara = other.GetComponent<SwipeKing>();
        if (chara)
        {
             if (BattleParameter.IsTimeProgress())
             {
                StartMud();
                collider.enabled = false;
             }
        }
    }
}
