/*
 * Hidden ambush unit that starts its summons once an object with a SwipeKing component lingers in
 * its trigger during the matching side's turn. AmbushNo selects an ambush row, and that row's
 * PositionNo selects a list of offsets. Each offset is added to this unit's world position to
 * place a new spawn point. Each spawn point is registered with the active wave manager and then
 * started. A flag and the disabled collider keep the summon to a single run, after which the
 * forbidden area is updated.
 */
using UnityEngine;

public partial class SwipeAmbush : SwipeCharBase {

    /// <summary>
    /// 伏兵スポーンポイント
    /// </summary>
    public const string SPAWN_POINT_OBJ_PATH = "GamePrefab/SpawnPoint/AmbushSpawnPoint_Obj";

    /// <summary>
    /// 伏兵スポーンポイント (箱タイプ)
    /// </summary>
    public const string SPAWN_POINT_BOX_OBJ_PATH = "GamePrefab/SpawnPoint/AmbushSpawnPointBox_Obj";

    // 伏兵テーブルの管理No
    public int AmbushNo;

    // 召喚設定
    public SwipeSpawnPoint.SpawnParameter SpawnTiming;

    /// <summary>
    /// Set only at the end of SpawnAmbush and checked at its start, so later calls return without
    /// creating more spawn points.
    /// </summary>
    bool spawned_flag = false;

    /// <summary>
    /// 初期設定
    /// </summary>
    protected override void ChildAwake()
    {
        base.ChildAwake();

        // The type is set after the base setup so this value is the one left in place.
        UnitType = Share.UNIT_TYPE.AMBUSH;
    }

    /// <summary>
    /// 開始時の初期設定
    /// </summary>
    protected override void StartAfter()
    {
        CharStart();
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    void Update()
    {
        CharUpdate();
    }

    /// <summary>
    /// 伏兵召喚処理
    /// </summary>
    /// <param name="_damage_rate">与ダメージ倍率</param>
    /// <param name="_element">属性</param>
    public void SpawnAmbush(float _damage_rate = 0.0f, Share.ELEMENT_TYPE _element = Share.ELEMENT_TYPE.NONE)
    {
        if(spawned_flag == true)
        {
            return;
        }

        WaveManager wave_state = SwipeBattleScript.GetEnableWaveManager();
        // Two lookups: AmbushNo gives the ambush row, and its PositionNo gives the offsets; one
        // spawn point is made per offset, so an empty list creates none but still marks the ambush
        // as spawned.
        GameData.AmbushParameter ambush_data = SwipeBattleScript.GameDataTable.GetAmbushParameter(AmbushNo);
        GameData.PositionParameter position_data = SwipeBattleScript.GameDataTable.GetPositionParameter(ambush_data.PositionNo);
        
        foreach (Vector3 it in position_data.Position)
        {
            // スポーンポイント生成
            GameObject spawn_point_obj = (GameObject)Instantiate(TelretiaAssetBundle.Load("GamePrefab/SpawnPoint/SpawnPoint_Obj"));
            // Offsets are relative: an offset of (2, 0, 0) with this unit at (5, 0, 3) puts the
            // spawn point at (7, 0, 3).
            spawn_point_obj.transform.position = it + TransformComponent.position;
            SwipeSpawnPoint spawn_point = spawn_point_obj.GetComponent<SwipeSpawnPoint>();
            spawn_point.rampartNo = RampartNo;
            // スポーンポイントをウェーブ管理に登録
            int timing = wave_state.AddSpawnPointList(spawn_point);
            // The SpawnTiming field is overwritten on every loop pass with the timing returned by
            // the wave manager, and must be filled before StationInit reads it.
            SpawnTiming.SpawnTiming = timing;
            SpawnTiming.AmbushNo = AmbushNo;
            spawn_point.StationInit(SpawnTiming);
            // 召喚開始処理呼び出し
            spawn_point.SpawnStart(timing, _damage_rate, _element);
            
            // 召喚開始SFX
            ParticleSystem effect_particle_system = SwipeBattleScript.AmbushEffect;
            effect_particle_system.Emit(spawn_point_obj.transform.position, Vector3.zero, effect_particle_system.startSize, effect_particle_system.startLifetime, effect_particle_system.startColor); //パーティクル位置 
            SoundPlayer.Instance.PlaySE("SE_155");
        }

        // 待機位置を待機不可能に変更
        if(null != SwipeBattleScript.forbiddenArea)
        {
            // Runs once after the loop, and only when a forbidden area exists; null is passed
            // where the barbed obstacle passes itself.
            SwipeBattleScript.forbiddenArea.ChangeForbiddenPosition(SwipeBattleScript.forbiddenArea.myTransform.position, null, true);
        }

        spawned_flag = true;
    }

    void OnTriggerStay(Collider collider)
    {
        SwipeKing player = collider.GetComponent<SwipeKing>();
        if(player != null)
        {
            if(SwipeBattleScript.IsTimeProgress() == true)
            {
                if(gameObject.layer == SwipeBattleScript.CurrentSideTime)
                {
                    // Called with default arguments, so a damage rate of 0.0 and element NONE
                    // reach every spawn point.
                    SpawnAmbush();
                    // 戦技の行動停止
                    player.AmbushMoveStop();
                    // Disabling the collider ends further OnTriggerStay calls, while the spawned
                    // flag still guards direct calls to SpawnAmbush.
                    this.GetComponent<Collider>().enabled = false;
                }
            }
        }
    }
}
