/*
 * Places and drives the enemy-side spawns for one point on the battlefield: soldiers, bosses,
 * obstacles, batteries, terrain pieces and traps. One of the StationInit overloads or the
 * serialized SpawnParameters array describes what to spawn and when. SpawnStart, NextWaveStart or
 * SpawnStandbyUnit pick the entry whose SpawnTiming matches, switch to START and spawn the first
 * unit at once. Update then calls SpawnExecute every frame to spawn the rest at SpawnInterval
 * spacing until the entry's count is reached. Each unit is built by a per-type Spawn method from
 * the shared GameData tables, then registered with the SwipeBattle found in Awake. Bosses are the
 * exception: InitBoss must preload them before SpawnBoss can reveal them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static GameData;

public partial class SwipeSpawnPoint : MonoBehaviour {

	/// <summary>
	/// Lifecycle of the point. Only START does per-frame work in Update, and entering START from
	/// another state resets the spawn counter and wait timer.
	/// </summary>
	public enum STATE {
		STANDBY,					//待機状態
		START,						//ユニットの召喚が開始されている
		END,						//ユニットの召喚が終了している
	}

	/// <summary>
	/// Selects which Spawn method SpawnUnit calls and which prefab paths
	/// GetAllSpawnUnitPreloadAssetName reports. RIVER_L, RIVER_C and RIVER_R become model types 1,
	/// 2 and 3 of SpawnRiver.
	/// </summary>
	public enum SPAWN_UNIT_TYPE {
		SOLDIER,					//兵士
		BOSS,						//ボス
		MIDDLE_BOSS,				//中ボス
		OBSTACLE,					//障害物
		BATTERY,					//砲台
		MARSHY,						//沼地
		POISON_MARSHY,				//毒沼
		MINE,						//地雷
		CAPTURE,					//捕獲トラップ
		AMBUSH,						//伏兵
		RIVER_L,					//川 (左岸)
		RIVER_C,					//川 (中央)
		RIVER_R,					//川 (右岸)
		BARBED_OBSTACLE,			//有刺障害物
		CONFUSION,					//混乱トラップ
		MUD_TRAP,					//泥トラップ
		DECOY,						//おとり
		SP_DOWN,					//士気低下トラップ
		SELECT_TROOPS_TRAP,			//職種選択トラップ
		WALL,						//移動可能なバリケード
	};

	/// <summary>
	/// スポーンポイントから出現するユニット/エフェクトのプリハブパス
	/// </summary>
	public	const	string											SPAWN_POINT_PREFAB_PATH	= "GamePrefab/SpawnPoint/SpawnPoint_Obj";

	/// <summary>
	/// スポーンポイント番号
	/// </summary>
	public	int													SpawnPointNo;

	/// <summary>
	/// スポーンパラメータのクラス
	/// </summary>
	[System.Serializable]
	public class SpawnParameter {
		/// <summary>
		/// スポーンタイミングを見極めるタイミングの要素
		/// <para>０：　序盤</para>
		/// <para>１：　中盤</para>
		/// <para>２：　終盤</para>
		/// <para>３：　夜</para>
		/// <para>４−１３：　バトルポイント表示の第１引数からくるもの</para>
		/// </summary>
		public	int												SpawnTiming;

		/// <summary>
		/// スポーンするユニット
		/// </summary>
		public	SPAWN_UNIT_TYPE									UnitType;

		/// <summary>
		/// スポーンするユニットのパラメータ番号
		/// </summary>
		public	int												ParameterNo;

		/// <summary>
		/// ブースト上昇値リスト or スポーンするユニットのレベル
		/// </summary>
		public	int												Level;

		/// <summary>
		/// スポーンの間隔 (秒)
		/// </summary>
		public	float											SpawnInterval;

		/// <summary>
		/// スポーンの数
		/// </summary>
		public	int												SpawnCount;

		/// <summary>
		/// ターゲットタイプを持っているか
		/// </summary>
		public	bool											isHasTargetType;

		/// <summary>
		/// 兵士のときに使用。
		/// 敵兵固有のターゲットタイプ
		/// </summary>
		public	SwipeTeam.TARGET_TYPE							TargetType;

		/// <summary>
		/// 伏兵パラメータ番号
		/// </summary>
		public	int												AmbushNo;

		/// <summary>
		/// ブーストLv or 敵兵の部隊番号
		/// </summary>
		public	int												Change;

		/// <summary>
		/// 敵ユニットグループ番号 or 攻撃兵種
		/// </summary>
		public	int												GroupNo;

		/// <summary>
		/// 敵兵の部隊mapデータ
		/// </summary>
		public	Share.TroopsData								TroopsData;

		/// <summary>
		/// 所持シールド回復量大乗算値
		/// </summary>
		public	float											RepairShield;

		/// <summary>
		/// ユニット（シールド）属性
		/// </summary>
		public	Share.ELEMENT_TYPE								UnitShieldElement;

		/// <summary>
		/// 索敵範囲
		/// </summary>
		public	float		SearchRadius;




		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SpawnParameter(){
		}
	}

	/// <summary>
	/// スポーンパラメータ
	/// </summary>
	public	SpawnParameter[]			SpawnParameters;

	/// <summary>
	/// 戦況を管理するクラス
	/// </summary>
	protected	SwipeBattle					battle;

	/// <summary>
	/// スポーンポイントの状態
	/// </summary>
	private		STATE						eState;

	/// <summary>
	/// スポーンの待ち時間
	/// </summary>
	private		float						SpawnWaitTime;

	/// <summary>
	/// 召喚されたユニット数
	/// </summary>
	private		int							SpawnCount;

	/// <summary>
	/// 状態に関わる時間経過
	/// </summary>
	private		float						stateTimer;

	/// <summary>
	/// 現在実行中のスポーンパラメータのインデックス
	/// </summary>
	private		int							nowParameterIndex;

	/// <summary>
	/// ボス
	/// </summary>
	private		SwipeBossBase				boss;

	/// <summary>
	/// Rampart number given to this point. Every object the Spawn methods build copies it into both
	/// RampartNo and RampartIndex. The boss in InitBoss copies it too, and the trap spawners pass
	/// it to CalcDefenseEffectTime.
	/// </summary>
	private		int							_rampartNo;

	public		int							rampartNo {
		get {
			return _rampartNo;
		}
		set {
			_rampartNo	= value;
		}
	}




	/// <summary>
	/// Item to attach to one chosen spawned unit. It stays null until SetDropItemData is called,
	/// and while null no unit receives an item.
	/// </summary>
	private		Share.DropItemData			_dropItem;

	public		Share.DropItemData			dropItem {
		get {
			return _dropItem;
		}
		private set {
			_dropItem	= value;
		}
	}

	/// <summary>
	/// One-based spawn count at which the drop item is handed out. SpawnUnit compares it with
	/// SpawnCount after incrementing, so a value of 3 gives the item to the third unit spawned from
	/// the entry.
	/// </summary>
	private		int							_invokePanelPriority;

	public		int							invokePanelPriority {
		get {
			return _invokePanelPriority;
		}
		private set {
			_invokePanelPriority	= value;
		}
	}

	/// <summary>
	/// Index into SpawnParameters of the entry whose units may carry the drop item. SpawnUnit
	/// compares it with nowParameterIndex.
	/// </summary>
	private		int							_dropItemTargetUnitNumber;

	public		int							dropItemTargetUnitNumber {
		get {
			return _dropItemTargetUnitNumber;
		}
		private set {
			_dropItemTargetUnitNumber	= value;
		}
	}




	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake(){

		//SwipeBattleを探しておく
		this.battle	= GameObject.Find( "SwipeBattle" ).GetComponent<SwipeBattle>();

		// Child units marked as editor-only are destroyed at load, so placeholders kept in the
		// scene for layout never take part in battle. The search includes this object itself.
		UnitBase[]	units	= this.gameObject.GetComponentsInChildren<UnitBase>();

		foreach( UnitBase unit in units ) {
			if( unit.isEditorOnly == true) {
				GameObject.Destroy( unit.gameObject );
			}
		}
	}



	/// <summary>
	/// 開始時処理
	/// </summary>
	private void Start(){
		// The first spawn happens with no wait. Any leftover wait is cleared again when
		// ChangeState enters START.
		this.SpawnWaitTime	= 0f;
	}



	/// <summary>
	/// 更新
	/// </summary>
	private void Update(){

		/* バトルの時間が進行しているか */
		if( this.battle.IsTimeProgress() ){
			// stateTimer only advances while battle time runs, so pauses do not count toward it.
			// SpawnExecute applies the same rule to the spawn wait.
			this.stateTimer	+= Time.deltaTime;
		}

		/* 状態毎に実行 */
		switch( this.eState ){
			// STANDBY and END do nothing each frame. Only START runs the timed spawning.
			case STATE.STANDBY :	break;
			case STATE.START :	this.SpawnExecute();	break;
			case STATE.END :	break;
		}
	}



	/// <summary>
	/// 初期化。ステージギミックデータに入っている情報をもとにParameterを作る場合用
	/// </summary>
	/// <param name="Parameter">召喚のパラメータ</param>
	public void StationInit(SpawnParameter Parameter){
		// Replaces any inspector-set entries with the single given one, so the later timing
		// lookups can only find this entry.
		this.SpawnParameters	= new SpawnParameter[1];
		this.SpawnParameters[0]	= Parameter;
	}



	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="SpawnTiming">スポーンタイミングを見極めるタイミングの要素<para>０：　序盤</para><para>１：　中盤</para><para>２：　終盤</para><para>３：　夜</para><para>４−９：　バトルポイント表示の第１引数からくるもの</para></param>
	/// <param name="UnitType">スポーンするユニットの種類</param>
	/// <param name="ParameterNo">スポーンユニットのパラメーター</param>
	/// <param name="Level">スポーンユニットのレベル</param>
	/// <param name="GroupNo">敵ユニットグループ（上４桁）番号 or 攻撃兵種番号</param>
	/// <param name="Change">無効 or 敵兵の部隊番号</param>
	/// <param name="TroopsData">敵兵の部隊マップデータ</param>
	/// <param name="SearchRadius">索敵範囲</param>
	public void StationInit( int SpawnTiming, SPAWN_UNIT_TYPE UnitType, int ParameterNo, int Level, int GroupNo = 0, int Change = 0, Share.TroopsData TroopsData = null, float SearchRadius = 0f ){
		// Builds a one-unit entry from stage gimmick values. SpawnInterval and AmbushNo keep their
		// defaults of 0. The FAR target type is stored but ignored, because isHasTargetType is
		// false and SpawnSoldier only applies it when that flag is set.
		SpawnParameter	newParameter		= new SpawnParameter();
		newParameter.SpawnTiming			= SpawnTiming;
		newParameter.UnitType				= UnitType;
		newParameter.ParameterNo			= ParameterNo;
		newParameter.Level					= Level;
		newParameter.SpawnCount				= 1;
		newParameter.isHasTargetType		= false;
		newParameter.TargetType				= SwipeTeam.TARGET_TYPE.FAR;
		newParameter.GroupNo				= GroupNo;			//敵兵　ユニットグループ
		newParameter.Change					= Change;			//敵兵　ブーストLV
		newParameter.TroopsData				= TroopsData;		//敵兵　マップデータ
		newParameter.RepairShield			= 0f;				//敵兵　所持シールド回復量大乗算値
		newParameter.SearchRadius			= SearchRadius;		//索敵範囲
		// Replaces the whole array with just this entry, which makes it index 0 for every later
		// lookup.
		this.SpawnParameters	= new SpawnParameter[1];
		this.SpawnParameters[0]	= newParameter;
	}



	/// <summary>
	/// 召喚開始
	/// </summary>
	/// <param name="SpawnTiming">スポーンタイミングを見極めるタイミングの要素<para>０：　序盤</para><para>１：　中盤</para><para>２：　終盤</para><para>３：　夜</para><para>４−９：　バトルポイント表示の第１引数からくるもの</para></param>
	public void SpawnStart( int SpawnTiming, float lifeMulValue = 0f, Share.ELEMENT_TYPE giftElementType = Share.ELEMENT_TYPE.NONE ){
		// Finds the first entry whose timing matches and stamps the shield value and element on it
		// for SpawnSoldier to read. If none matches, nowParameterIndex keeps its previous value
		// and that entry is used instead.
		for( int i = 0; i < this.SpawnParameters.Length; ++i ){
			if( this.SpawnParameters[ i ].SpawnTiming == SpawnTiming ){
this.SpawnParameters[ i ].RepairShield					= lifeMulValue;				//敵兵　所持シールド回復量大乗算値
this.SpawnParameters[ i ].UnitShieldElement				= giftElementType;
this.nowParameterIndex									= i;
				break;
			}
		}
		// Entering START from another state zeroes SpawnCount and SpawnWaitTime. If the point is
		// already in START, the counters carry over from the previous run.
		this.ChangeState( STATE.START );


		// Spawns the first unit right away instead of waiting for Update. SpawnCount -1 means no
		// upper limit.
		SpawnParameter	ParaNow	= this.SpawnParameters[ this.nowParameterIndex ];
		if( this.SpawnCount < ParaNow.SpawnCount || ParaNow.SpawnCount == -1 ){
			// Entries with an ambush number spawn with isHeadHalf false, which makes nearby enemy
			// soldiers re-check their targets. Other entries pass true and skip that notification.
			if( ParaNow.AmbushNo != 0 ){
				this.SpawnUnit( ParaNow, false );
			}else{
				this.SpawnUnit( ParaNow, true );
			}
		}
	}



	/// <summary>
	/// 次のwaveをスタンバイさせる
	/// </summary>
	public void NextWaveStart( bool isHeadHalf ){

		// Always uses the first entry whose timing is 1. If no entry has timing 1, the index from
		// the previous call stays in use.
		for( int i = 0; i < this.SpawnParameters.Length; ++i ){
			if( this.SpawnParameters[ i ].SpawnTiming == 1 ){
				this.nowParameterIndex	= i;
				break;
			}
		}

		// The immediate spawn inverts the flag: a head-half wave passes false to SpawnUnit, so
		// enemy soldiers are told about the new unit, and the other case skips that.
		this.ChangeState( STATE.START );
		this.SpawnUnit( this.SpawnParameters[ this.nowParameterIndex ], !isHeadHalf );
	}



	/// <summary>
	/// 戦況突入時にスタンバイ状態のユニットを召喚させる
	/// </summary>
	public void SpawnStandbyUnit(){
		//スポーンパラメータ取得
		for( int i = 0; i < this.SpawnParameters.Length; ++i ){
			// Selects the first entry with timing 1, the same rule NextWaveStart uses. This method
			// does not change eState, so Update does not continue spawning from it.
			if( this.SpawnParameters[ i ].SpawnTiming == 1 ){
				this.nowParameterIndex	= i;
				break;
			}
		}
		//ユニット召喚
		this.SpawnUnit( this.SpawnParameters[ this.nowParameterIndex ] );

		//召喚された数を初期化
		this.SpawnWaitTime	= 0f;
		// Counters are cleared after the single standby spawn, so a later SpawnStart or
		// NextWaveStart counts from zero even if eState is already START and ChangeState skips its
		// own reset.
		this.SpawnCount		= 0;
		// The index is reset to 0 rather than kept, so IsSpawnAllUnit and IsPriorityType read
		// entry 0 until a start call picks another entry.
		this.nowParameterIndex	= 0;
	}



	/// <summary>
	/// プリロードするアセットパスを取得する
	/// </summary>
	/// <returns></returns>
	public string[] GetAllSpawnUnitPreloadAssetName() {

		// Collects the prefab and effect paths the Spawn methods will load, one or more per entry.
		// The list is not de-duplicated, so several trap entries can each add the same effect
		// path.
		List<string>	allSpawnUnitPreloadAssetName	= new List<string>();

		// An empty SpawnParameters array yields an empty result.
		for( int i = 0; i < this.SpawnParameters.Length; ++i ) {
			string	resourceName	= string.Empty;

			// These strings must stay in step with the paths hard-coded in the matching Spawn
			// methods. If they drift apart, a unit would be instantiated from an asset that was
			// never preloaded.
			switch( this.SpawnParameters[ i ].UnitType ) {
				// Soldiers and bosses add nothing here. Bosses load their own resources in
				// InitBoss.
				case SPAWN_UNIT_TYPE.SOLDIER :					break;
				case SPAWN_UNIT_TYPE.BOSS :						break;
				case SPAWN_UNIT_TYPE.MIDDLE_BOSS :				break;
				case SPAWN_UNIT_TYPE.OBSTACLE :					resourceName	= "GamePrefab/E_Fence01_Obj";		break;
				case SPAWN_UNIT_TYPE.BATTERY :
					// Uses the same three-way choice as SpawnBattery: the confusion effect wins
					// first, then an arched ballistic, otherwise the remaining cannon. The warning
					// effect is added for every battery.
					GameData.BatteryParameter	battery	= this.battle.CurrentGameData.GetBatteryParameter( this.SpawnParameters[ i ].ParameterNo );
					if( battery.IsEffective( SwipeBattery.BATTERY_EFFECT_TYPE.CONFUSION ) == true ) {
						resourceName	= "GamePrefab/E_Cannon03_Obj";
					}else if( battery.BallisticType == SwipeBattery.BALLISTIC_TYPE.ARCH ) {
						resourceName	= "GamePrefab/E_Cannon01_Obj";
					}else {
						resourceName	= "GamePrefab/E_Cannon02_Obj";
					}
					allSpawnUnitPreloadAssetName.Add( "Effects/Misc/E_Warning01" );
					break;
				case SPAWN_UNIT_TYPE.MARSHY :					resourceName	= "GamePrefab/E_Numa01_Obj";			break;
				case SPAWN_UNIT_TYPE.POISON_MARSHY :				resourceName	= "GamePrefab/E_Numa02_Obj";			break;
				case SPAWN_UNIT_TYPE.RIVER_L :					resourceName	= "GamePrefab/E_Bridge01_Obj";			break;
				case SPAWN_UNIT_TYPE.RIVER_C :					resourceName	= "GamePrefab/E_Bridge02_Obj";			break;
				case SPAWN_UNIT_TYPE.RIVER_R :					resourceName	= "GamePrefab/E_Bridge03_Obj";			break;
				case SPAWN_UNIT_TYPE.MINE :						resourceName	= "GamePrefab/Trap/SwipeMine_Obj";		allSpawnUnitPreloadAssetName.Add( "Effects/Misc/E_TrapBomb01" );	break;
				case SPAWN_UNIT_TYPE.CAPTURE :					resourceName	= "GamePrefab/Trap/SwipeCapture_Obj";	allSpawnUnitPreloadAssetName.Add( "Effects/Misc/E_TrapStun01" );	break;
				case SPAWN_UNIT_TYPE.AMBUSH :
					// Mirrors SpawnAmbush: ColliderType 1 picks the box-shaped trigger prefab, and
					// any other value picks the default one.
					GameData.AmbushParameter	ambush	= this.battle.CurrentGameData.GetAmbushParameter( this.SpawnParameters[ i ].ParameterNo );
					if( ambush.ColliderType == 1 ) {
						resourceName	= "GamePrefab/SpawnPoint/AmbushSpawnPointBox_Obj";
					}else {
						resourceName	= "GamePrefab/SpawnPoint/AmbushSpawnPoint_Obj";
					}
					break;
				case SPAWN_UNIT_TYPE.BARBED_OBSTACLE :			resourceName	= "GamePrefab/E_BarbedObstacle01_Obj";	break;
				case SPAWN_UNIT_TYPE.CONFUSION :					resourceName	= "GamePrefab/Trap/SwipeConfusion_Obj";	allSpawnUnitPreloadAssetName.Add( "Effects/Misc/E_TrapStun01" );	break;
				case SPAWN_UNIT_TYPE.MUD_TRAP :					resourceName	= "GamePrefab/Trap/SwipeMudTrap_Obj";	break;
				case SPAWN_UNIT_TYPE.DECOY :						resourceName	= "GamePrefab/E_Decoy_Obj";					break;
				case SPAWN_UNIT_TYPE.SP_DOWN :					resourceName	= "GamePrefab/Trap/SwipeSPDown_Obj";		allSpawnUnitPreloadAssetName.Add( "Effects/Misc/E_TrapBomb01" );	break;
				case SPAWN_UNIT_TYPE.SELECT_TROOPS_TRAP :		resourceName	= "GamePrefab/Trap/SwipeSelectTroopsTrap_Obj";		allSpawnUnitPreloadAssetName.Add( "Effects/Misc/E_TrapBomb01" );	break;
				case SPAWN_UNIT_TYPE.WALL :						resourceName	= "GamePrefab/E_Wall01_Obj";				break;
			}

			// Types that leave resourceName empty contribute no prefab path, although they may
			// still have added an effect path above.
			if( resourceName != string.Empty ) {
				allSpawnUnitPreloadAssetName.Add( resourceName );
			}
		}

		// Entries keep their array order, with each effect path listed before the prefab of the
		// same entry.
		return allSpawnUnitPreloadAssetName.ToArray();
	}



	/// <summary>
	/// スポーンタイミングに応じて、ユニットの召喚処理
	/// </summary>
	private void SpawnExecute(){
		// Reads the entry chosen by the last start call. Update only reaches this in START, so
		// SpawnParameters must hold at least one entry by then.
		SpawnParameter	parameter	= this.SpawnParameters[ this.nowParameterIndex ];

		/* バトルの時間経過が進行しているか */
		if( this.battle.IsTimeProgress() ){
			// The wait only drains while battle time runs, so spawning pauses with the battle.
			this.SpawnWaitTime	-= Time.deltaTime;
		}

		// Spawns at most one unit per frame. Even with SpawnInterval 0 the wait stays at or below
		// zero and one unit appears each frame until the count is reached. For example, with
		// SpawnCount 3 and interval 2, the first unit comes from SpawnStart, then one after about
		// 2 seconds and one after about 4.
		if( this.SpawnWaitTime <= 0f ){
			/* ユニットを召喚させる */
			if( this.SpawnCount < parameter.SpawnCount || parameter.SpawnCount == -1 ){
				// Timed spawns pass false, so living enemy soldiers are always told about each new
				// soldier or boss.
				this.SpawnUnit( parameter, false );

				/* 兵士召喚後は兵士の位置を再計算する */
				if( this.battle.forbiddenArea ){
					// After each spawn the forbidden area's position is recomputed from where it stands,
					// but only when a forbidden area exists.
					this.battle.forbiddenArea.ChangeForbiddenPosition( this.battle.forbiddenArea.myTransform.position, null, true );
				}
			}
		}
	}



	/// <summary>
	/// ユニットの召喚
	/// </summary>
	/// <param name="Parameter">召喚情報</param>
	private void SpawnUnit( SpawnParameter Parameter, bool isHeadHalf = false ){		//召喚するキャラのデータ

		UnitBase	create_unit	= null;
		// Each branch returns the new unit, or null when nothing was created. Only SpawnSoldier,
		// SpawnMiddleBoss and SpawnBoss can return null here. Values outside the enum leave
		// create_unit null.
		switch( Parameter.UnitType ){
			case SPAWN_UNIT_TYPE.SOLDIER :				create_unit	= this.SpawnSoldier( Parameter );					break;
			case SPAWN_UNIT_TYPE.BOSS :					create_unit	= this.SpawnBoss( Parameter );						break;
			case SPAWN_UNIT_TYPE.MIDDLE_BOSS :			create_unit	= this.SpawnMiddleBoss( Parameter );				break;
			case SPAWN_UNIT_TYPE.OBSTACLE :				create_unit	= this.SpawnObstacle( Parameter );					break;
			case SPAWN_UNIT_TYPE.BATTERY :				create_unit	= this.SpawnBattery( Parameter );					break;
			case SPAWN_UNIT_TYPE.MARSHY :				create_unit	= this.SpawnMarshy( Parameter );					break;
			case SPAWN_UNIT_TYPE.POISON_MARSHY :			create_unit	= this.SpawnPoisonMarshy( Parameter );				break;
			case SPAWN_UNIT_TYPE.RIVER_L :				create_unit	= this.SpawnRiver( Parameter, 1 );					break;
			case SPAWN_UNIT_TYPE.RIVER_C :				create_unit	= this.SpawnRiver( Parameter, 2 );					break;
			case SPAWN_UNIT_TYPE.RIVER_R :				create_unit	= this.SpawnRiver( Parameter, 3 );					break;
			case SPAWN_UNIT_TYPE.MINE :					create_unit	= this.SpawnMine( Parameter );						break;
			case SPAWN_UNIT_TYPE.CAPTURE :				create_unit	= this.SpawnCapture( Parameter );					break;
			case SPAWN_UNIT_TYPE.AMBUSH :				create_unit	= this.SpawnAmbush( Parameter );					break;
			case SPAWN_UNIT_TYPE.BARBED_OBSTACLE :		create_unit	= this.SpawnBarbedObstacle( Parameter );			break;
			case SPAWN_UNIT_TYPE.CONFUSION :				create_unit	= this.SpawnConfusion( Parameter );					break;
			case SPAWN_UNIT_TYPE.MUD_TRAP :				create_unit	= this.SpawnMudTrap( Parameter );					break;
			case SPAWN_UNIT_TYPE.DECOY :					create_unit	= this.SpawnDecoy( Parameter );						break;
			case SPAWN_UNIT_TYPE.SP_DOWN :				create_unit	= this.SpawnSPDown( Parameter );					break;
			case SPAWN_UNIT_TYPE.SELECT_TROOPS_TRAP :	create_unit	= this.SpawnSelectTroopsTrap( Parameter );			break;
			case SPAWN_UNIT_TYPE.WALL :					create_unit	= this.SpawnWall( Parameter );						break;
		}

		// A null result neither counts as a spawn nor extends the wait. SpawnExecute will
		// therefore retry on the next frame.
		if( create_unit != null ){
			// For soldiers and bosses, every living enemy soldier of the new unit's player number
			// gets SpawnEnemyTargetCheck with the new unit, so they can react to it. When
			// isHeadHalf is true this step is skipped.
			if( create_unit.IsSoldier() == true || create_unit.IsBoss() == true ){
				if( isHeadHalf == false ){
					List<UnitBase>	units	= this.battle.GetUnitList( ( UnitBase target ) => {
						return target.IsAliveEnemy( create_unit.PlayerNumber ) == true && target.IsSoldier() == true;
					} );

					foreach( UnitBase target in units ){
						target.SpawnEnemyTargetCheck( create_unit );
					}
				}
			}
			//召喚された数をカウント
			this.SpawnCount++;
			//次にスポーンする時間を増やす
			this.SpawnWaitTime	+= Parameter.SpawnInterval;

			// Adding the interval instead of assigning it keeps any overshoot. A wait that reached
			// -0.1 with interval 2 becomes 1.9, so the average spacing stays at the interval. The
			// drop test runs after the increment, so invokePanelPriority counts units from 1.
			if( this.dropItem != null && this.dropItemTargetUnitNumber == this.nowParameterIndex && this.invokePanelPriority == this.SpawnCount ){
				// ドロップさせる
				create_unit.DropItemData	= this.dropItem;
			}else{
				// Every other unit has DropItemData cleared explicitly, so a unit never keeps an
				// item value it already held.
				create_unit.DropItemData	= null;
			}
		}
	}



	/// <summary>
	/// 兵士召喚
	/// </summary>
	/// <param name="Parameter">召喚情報</param>
	/// <returns></returns>
	private UnitBase SpawnSoldier( SpawnParameter Parameter ){

		/* 中ボスかどうか */
		bool	isMiddleBoss	= false;
		// True only when SpawnMiddleBoss forwards a MIDDLE_BOSS entry. The flag is then passed to
		// CreateTeam.
		if( Parameter.UnitType == SPAWN_UNIT_TYPE.MIDDLE_BOSS ){
			isMiddleBoss	= true;
		}

		/* 召喚 */
		SwipeBattle.PlayerGeneralData	playerData	= new SwipeBattle.PlayerGeneralData();

		playerData.General	= this.battle.CurrentGameData.GetGeneralParameter( Parameter.ParameterNo );
		// Fills GeneralLevel through the out argument, using the general's level type, sub-index
		// and the entry's Level.
		this.battle.CurrentGameData.GetGeneralLevelParameter( playerData.General.LevelType, Parameter.Level, out playerData.GeneralLevel, true, playerData.General.LvTypeSubIndex );

		// Change is passed through as the last argument. It is the same value the other spawners
		// store as troopsCost.
		GameObject	create_unit	= this.battle.CreateTeam( 1, isMiddleBoss, playerData, gameObject.transform.position, false, this.rampartNo, Parameter.Change );

		// A failed CreateTeam makes this return null, and SpawnUnit then neither counts nor
		// delays.
		if( create_unit ){
			SwipeTeam	soldier	= create_unit.GetComponent<SwipeTeam>();

			/* ターゲットの種類 */
			if( Parameter.isHasTargetType ){
				soldier.TargetType	= Parameter.TargetType;
			}

			/* 伏兵ユニットの場合はパラメータを設定する */
			GameData.AmbushParameter	ambush	= this.battle.CurrentGameData.GetAmbushParameter( Parameter.AmbushNo );

			// When the entry has an ambush record, its modifiers apply on top of the general's
			// stats. Speed is added to before it is multiplied: a max speed of 4 with add 1 and
			// multiply 1.5 becomes 7.5. Both recalculations run only after all the raw values are
			// changed.
			if( ambush != null ){
				soldier.AttackPower		*= ambush.AttackMulValue;
				soldier.baseAttackPower	*= ambush.AttackMulValue;
				soldier.MaxMoveSpeed	+= ambush.SpeedAddValue;
				soldier.MaxMoveSpeed	*= ambush.SpeedMulValue;

				soldier.AttackRadius	*= ambush.AttackRadiusMulValue;
				soldier.MoveVelocity	*= ambush.MoveVelocityMulValue;
				soldier.CalcMaxMoveSpeed();
				soldier.CalcMoveVelocity();

				soldier.isAmbushUnit	= true;
				// Vitality is re-initialised from the already-built maximum, so the ambush
				// multiplier scales the general's normal value.
				soldier.InitVitality( soldier.MaxVitality * ambush.VitalityMulValue );
			}

			//戦況突入前かどうか
			if( this.battle.isBeforeCombat ){
				soldier.SpawnStat	= SwipeTeam.TeamStat.Standby;
				soldier.InitStat();
			}
			soldier.spawnTiming	= Parameter.SpawnTiming;

			// Only soldiers without an ambush record are registered as enemy troops units.
			if( ambush == null ){
				this.battle.AddEnemyTroopsUnit( soldier );
			}

			//戦況突入前に召喚された場合、SPダメージ
			if( this.battle.isBeforeCombat && Parameter.RepairShield > 0f ){
				float	revision	= soldier.GetElementRevision( Parameter.UnitShieldElement, soldier.GetDefenseElement(), false );	//属性補正

				soldier.DelayDamage( new UnitBase.DamageData( Parameter.RepairShield * revision, 0f, Vector3.zero, null, Parameter.UnitShieldElement, true, false, true, false, null ), 0.3f, true );		//ダメージ
			}

			return soldier;
		}
		return null;
	}



	/// <summary>
	/// ボスの初期化
	/// </summary>
	/// <param name="Parameter"></param>
	/// <returns></returns>
	private UnitBase SpawnBoss( SpawnParameter Parameter ){

		// Needs the boss created and hidden by InitBoss. Without it this returns null, so
		// SpawnUnit counts nothing and SpawnExecute retries on the next frame.
		if( this.boss ){

			//ボスの出現演出開始
			this.boss.SetEnable( true );


			//戦況に加える。
			this.battle.AddUnit( this.boss );

			//戦況終了でHP尽きてたら、HPを１にしてやる。
			if( this.boss.GetVitality() == 0f ){
				// A boss whose vitality is 0 is returned with 1, so it can reappear instead of
				// entering the battle already defeated.
				this.boss.InitVitality( 1f );
			}
			return this.boss;
		}

		return null;
	}



	/// <summary>
	/// ボス事前読み込み
	/// </summary>
	/// <param name="Parameter"></param>
	/// <returns></returns>
	public IEnumerator InitBoss( SpawnParameter Parameter ){
		// Loads the boss's asset bundle resources and waits for them before CreateBoss runs. This
		// coroutine has to finish before any BOSS entry is spawned.
		string[]		resource_name	= this.battle.GetBossResourceName( Parameter.ParameterNo );
		yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine( SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.LoadAsset( resource_name ) );


		// The boss is created at this point's position and tied to its rampart. It is hidden until
		// SpawnBoss enables it and adds it to the battle.
		GameObject	boss	= this.battle.CreateBoss( Parameter.ParameterNo, this.gameObject.transform.position, this.rampartNo );

		if( boss ){
			//ボスの基礎初期化
			this.boss				= boss.GetComponent<SwipeBossBase>();

			this.boss.PlayerNumber	= 1;
			this.boss.spawnTiming	= Parameter.SpawnTiming;
			this.boss.RampartNo		= this.rampartNo;
			this.boss.RampartIndex	= this.rampartNo;


			//無効化
			this.boss.SetEnable( false );
		}
	}



	/// <summary>
	/// 中ボス召喚
	/// </summary>
	/// <param name="Parameter">召喚情報</param>
	/// <returns></returns>
	private UnitBase SpawnMiddleBoss( SpawnParameter Parameter ){

		// Reuses the soldier path. The entry's MIDDLE_BOSS type sets the middle-boss flag inside
		// SpawnSoldier, and the extra setup runs only if a unit came back.
		SwipeTeam	mboss	= this.SpawnSoldier( Parameter ) as SwipeTeam;

		if( mboss ){
			//味方のみの中ボス
			mboss.MiddleBossInitStat();

			return mboss;
		}

		return null;
	}



	/// <summary>
	/// 障害物召喚
	/// </summary>
	/// <param name="Parameter">召喚情報</param>
	/// <returns></returns>
	private UnitBase SpawnObstacle( SpawnParameter Parameter ){

		// Same pattern as the other static spawners: instantiate the gameplay prefab at the point,
		// add the component's model as a child at local zero, then configure it from the GameData
		// table picked by ParameterNo.
		GameObject		create_unit		= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/E_Fence01_Obj" ) ) as GameObject;
		create_unit.transform.position	= this.gameObject.transform.position;
		SwipeObstacle	obstacle		= create_unit.GetComponent<SwipeObstacle>();

		GameObject	model_obj	= Instantiate( obstacle.ObstacleModel ) as GameObject;
		model_obj.transform.parent	= create_unit.transform;
		model_obj.transform.localPosition	= Vector3.zero;

		GameData.ObstacleParameter	parameter	= this.battle.CurrentGameData.GetObstacleParameter( Parameter.ParameterNo );

		obstacle.PlayerNumber	= 1;
		obstacle.RampartNo		= this.rampartNo;
		obstacle.RampartIndex	= this.rampartNo;
		obstacle.troopsCost		= Parameter.Change;
		obstacle.troopsData		= Parameter.TroopsData;

		// Obstacle health comes from the table, not from the entry's Level.
		obstacle.InitVitality( parameter.MaxVitality );

		this.battle.AddUnit( obstacle );

		obstacle.spawnTiming	= Parameter.SpawnTiming;

		return obstacle;
	}



	/// <summary>
	/// 砲台召喚
	/// </summary>
	/// <param name="Parameter">召喚情報</param>
	/// <returns></returns>
	private UnitBase SpawnBattery( SpawnParameter Parameter ){

		// The prefab choice has to match GetAllSpawnUnitPreloadAssetName, which repeats the same
		// order of tests.
		BatteryParameter	batteryParameter	= this.battle.CurrentGameData.GetBatteryParameter( Parameter.ParameterNo );

		GameObject	create_unit	= null;
		if( batteryParameter.IsEffective( SwipeBattery.BATTERY_EFFECT_TYPE.CONFUSION ) == true ) {
			create_unit	= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/E_Cannon03_Obj" ) ) as GameObject;
		}else if( batteryParameter.BallisticType == SwipeBattery.BALLISTIC_TYPE.ARCH ) {
			create_unit	= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/E_Cannon01_Obj" ) ) as GameObject;
		}else {
			create_unit	= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/E_Cannon02_Obj" ) ) as GameObject;
		}
		create_unit.transform.position		= this.gameObject.transform.position;
		SwipeBattery	battery				= create_unit.GetComponent<SwipeBattery>();

		GameObject	model_obj	= Instantiate( battery.ModelPref ) as GameObject;
		model_obj.transform.parent	= create_unit.transform;
		model_obj.transform.localPosition	= Vector3.zero;


		battery.PlayerNumber	= 1;
		battery.RampartNo		= this.rampartNo;
		battery.RampartIndex	= this.rampartNo;
		battery.troopsCost		= Parameter.Change;
		battery.troopsData		= Parameter.TroopsData;

		// All battery stats are passed through in one call instead of being copied field by field
		// as the other spawners do.
		battery.SetBatteryParameter( batteryParameter );


		this.battle.AddUnit( battery );
		// Unlike the other non-soldier spawners, a battery is also registered as an enemy troops
		// unit.
		this.battle.AddEnemyTroopsUnit( battery );

		battery.spawnTiming	= Parameter.SpawnTiming;

		return battery;
	}



	/// <summary>
	/// 沼地召喚
	/// </summary>
	/// <param name="Parameter">召喚情報</param>
	/// <returns></returns>
	private UnitBase SpawnMarshy( SpawnParameter Parameter ){

		GameObject	create_unit	= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/E_Numa01_Obj" ) ) as GameObject;
		create_unit.transform.position		= this.gameObject.transform.position;
		SwipeMarshy	marshy					= create_unit.GetComponent<SwipeMarshy>();

		GameObject	model_obj	= Instantiate( marshy.ChildBustResource ) as GameObject;
		model_obj.transform.parent	= create_unit.transform;
		// In big-boss mode the marsh model is moved 1.5 down and 1.5 back from the root, and
		// otherwise sits at the root.
		if( battle.isBigBossMode == true ) {
			model_obj.transform.localPosition	= new Vector3( 0f, -1.5f, -1.5f );
		}else {
			model_obj.transform.localPosition	= Vector3.zero;
		}


		GameData.MarshyParameter	parameter	= this.battle.CurrentGameData.GetMarshyParameter( Parameter.ParameterNo );

		marshy.PlayerNumber	= 1;
		marshy.RampartNo	= this.rampartNo;
		marshy.RampartIndex	= this.rampartNo;
		marshy.troopsCost	= Parameter.Change;
		marshy.troopsData	= Parameter.TroopsData;
		// The marsh speed factor comes from the table's MulSpeed.
		marshy.RateAddValue		= parameter.MulSpeed;


		this.battle.AddUnit( marshy );

		marshy.spawnTiming	= Parameter.SpawnTiming;

		return marshy;
	}



	/// <summary>
	/// 毒沼
	/// </summary>
	/// <param name="Parameter"></param>
	/// <returns></returns>
	private UnitBase SpawnPoisonMarshy( SpawnParameter Parameter ){

		GameObject	create_unit		= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/E_Numa02_Obj" ) ) as GameObject;
		create_unit.transform.position	= this.gameObject.transform.position;
		SwipePoisonMarshy	marshy		= create_unit.GetComponent<SwipePoisonMarshy>();

		GameObject	model_obj	= Instantiate( marshy.MarshyModel ) as GameObject;
		model_obj.transform.parent	= create_unit.transform;
		// Uses the same big-boss offset as the plain marsh.
		if( battle.isBigBossMode == true ) {
			model_obj.transform.localPosition	= new Vector3( 0f, -1.5f, -1.5f );
		}else {
			model_obj.transform.localPosition	= Vector3.zero;
		}

		GameData.PoisonMarshyParameter	parameter	= this.battle.CurrentGameData.GetPoisonMarshyParameter( Parameter.ParameterNo );

		marshy.PlayerNumber				= 1;
		marshy.RampartNo				= this.rampartNo;
		marshy.RampartIndex				= this.rampartNo;
		marshy.troopsCost				= Parameter.Change;
		marshy.troopsData				= Parameter.TroopsData;

		// The table's Damage and DamageInterval are copied straight into the marsh's two timing
		// fields.
		marshy.mSlipDownTime					= parameter.Damage;
		marshy.mSlipDownTimeADD			= parameter.DamageInterval;

		this.battle.AddUnit( marshy );

		marshy.spawnTiming	= Parameter.SpawnTiming;

		return marshy;
	}



	/// <summary>
	/// 川
	/// </summary>
	/// <param name="Parameter"></param>
	/// <param name="ModelType">1:左,2:中央,3:右</param>
	/// <returns></returns>
	private UnitBase SpawnRiver( SpawnParameter Parameter, int ModelType ){

		// Model types 1, 2 and 3 pick the three bridge prefabs. Any other value falls back to the
		// first.
		string	resourceName	= "";
		switch( ModelType ) {
			case 1 :	resourceName	= "GamePrefab/E_Bridge01_Obj";	break;
			case 2 :	resourceName	= "GamePrefab/E_Bridge02_Obj";	break;
			case 3 :	resourceName	= "GamePrefab/E_Bridge03_Obj";	break;
			default :	resourceName	= "GamePrefab/E_Bridge01_Obj";	break;
		}
		GameObject	create_unit			= Instantiate( TelretiaAssetBundle.Load( resourceName ) ) as GameObject;
		create_unit.transform.position	= this.gameObject.transform.position;
		SwipeRiver	swipeRiver			= create_unit.GetComponent<SwipeRiver>();

		GameObject	model_obj	= Instantiate( swipeRiver.GetModelPref() ) as GameObject;
		model_obj.transform.parent	= create_unit.transform;
		model_obj.transform.localPosition	= Vector3.zero;

		// Rivers read the marsh table, and the speed factor comes from its MulSpeed.
		GameData.MarshyParameter	parameter	= this.battle.CurrentGameData.GetMarshyParameter( Parameter.ParameterNo );

		swipeRiver.PlayerNumber			= 1;
		swipeRiver.RampartNo			= this.rampartNo;
		swipeRiver.RampartIndex			= this.rampartNo;
		swipeRiver.troopsCost			= Parameter.Change;
		swipeRiver.troopsData			= Parameter.TroopsData;

		swipeRiver.mFriendlySpeed	= parameter.MulSpeed;

		this.battle.AddUnit( swipeRiver );

		swipeRiver.spawnTiming	= Parameter.SpawnTiming;

		return swipeRiver;
	}



	/// <summary>
	/// 地雷
	/// </summary>
	/// <param name="Parameter">召喚情報</param>
	/// <returns></returns>
	private UnitBase SpawnMine( SpawnParameter Parameter ){

		GameObject	create_unit		= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/Trap/SwipeMine_Obj" ) ) as GameObject;
		create_unit.transform.position	= this.gameObject.transform.position;
		SwipeMine	mine				= create_unit.GetComponent<SwipeMine>();

		GameData.MineParameter	parameter	= this.battle.CurrentGameData.GetMineParameter( Parameter.ParameterNo );



		mine.PlayerNumber		= 1;
		mine.RampartNo			= this.rampartNo;
		mine.RampartIndex		= this.rampartNo;
		mine.troopsCost			= Parameter.Change;
		mine.troopsData			= Parameter.TroopsData;

		// Explosion damage and radius come from the mine table.
		mine.ExplosionDamage		= parameter.Damage;
		mine.ExplosionDamageRadius		= parameter.ExplosionRange;
		mine.UnitShieldElement	= Parameter.SearchRadius;

		this.battle.AddUnit( mine );

		mine.spawnTiming	= Parameter.SpawnTiming;

		return mine;
	}



	/// <summary>
	/// 捕獲トラップ
	/// </summary>
	/// <param name="Parameter">召喚情報</param>
	/// <returns></returns>
	private UnitBase SpawnCapture( SpawnParameter Parameter ){

		GameObject	create_unit		= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/Trap/SwipeCapture_Obj" ) ) as GameObject;
		create_unit.transform.position	= this.gameObject.transform.position;
		SwipeCapture	capture			= create_unit.GetComponent<SwipeCapture>();

		GameData.CaptureParameter	parameter	= this.battle.CurrentGameData.GetCaptureParameter( Parameter.ParameterNo );



		capture.PlayerNumber	= 1;
		capture.RampartNo		= this.rampartNo;
		capture.RampartIndex	= this.rampartNo;
		capture.troopsCost		= Parameter.Change;
		capture.troopsData		= Parameter.TroopsData;

		// The stun time is not copied directly. It is passed through CalcDefenseEffectTime with
		// this point's rampart, as the confusion and mud traps also do.
		capture.RIGIDITY_TIME		= this.battle.CalcDefenseEffectTime( this.rampartNo, parameter.EffectTime );
		capture.RANGE	= parameter.ExplosionRange;
		capture.UnitShieldElement	= Parameter.SearchRadius;


		this.battle.AddUnit( capture );

		capture.spawnTiming	= Parameter.SpawnTiming;

		return capture;
	}



	/// <summary>
	/// 伏兵召喚
	/// </summary>
	/// <param name="Parameter">召喚情報</param>
	/// <returns></returns>
	private UnitBase SpawnAmbush( SpawnParameter Parameter ){

		// ColliderType 1 selects the box-trigger prefab, and anything else the default trigger,
		// matching the preload list.
		GameData.AmbushParameter	ambushParameter	= this.battle.CurrentGameData.GetAmbushParameter( Parameter.ParameterNo );

		GameObject	create_unit			= null;
		if( ambushParameter.ColliderType == 1 ) {
			create_unit	= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/SpawnPoint/AmbushSpawnPointBox_Obj" ) ) as GameObject;
		}else {
			create_unit	= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/SpawnPoint/AmbushSpawnPoint_Obj" ) ) as GameObject;
		}
		create_unit.transform.position		= this.gameObject.transform.position;


		int						generalNo	= ambushParameter.GeneralNo;		//伏兵兵
		// An ambush record with general 0 falls back to the entry's GroupNo, so the general can
		// come from either source.
		if( generalNo == 0 ) {
			generalNo	= Parameter.GroupNo;
		}

		// Describes the single soldier the ambush object releases later. It keeps the entry's
		// level and timing, uses no interval, and forces the ambush record's target type.
		SpawnParameter	spawnParameter		= new SpawnParameter();
		spawnParameter.UnitType				= SPAWN_UNIT_TYPE.SOLDIER;
		spawnParameter.ParameterNo			= generalNo;
		spawnParameter.Level				= Parameter.Level;
		spawnParameter.SpawnInterval		= 0f;
		spawnParameter.SpawnCount			= 1;
		spawnParameter.isHasTargetType		= true;		//伏兵兵
		spawnParameter.TargetType			= ambushParameter.TargetType;
		spawnParameter.SpawnTiming			= Parameter.SpawnTiming;

		SwipeAmbush	ambush	= create_unit.GetComponent<SwipeAmbush>();

		ambush.PlayerNumber				= 1;
		ambush.RampartNo				= this.rampartNo;
		ambush.RampartIndex				= this.rampartNo;
		ambush.troopsCost				= Parameter.Change;
		ambush.troopsData				= Parameter.TroopsData;

		ambush.AmbushNo					= ambushParameter.AmbushNo;
		// The whole soldier description is handed to the ambush object through its SpawnTiming
		// member.
		ambush.SpawnTiming				= spawnParameter;

		// Unlike the other spawners, no spawnTiming is written onto the ambush object itself.
		this.battle.AddUnit( ambush );

		return ambush;
	}



	/// <summary>
	/// 有刺障害物
	/// </summary>
	/// <param name="Parameter"></param>
	/// <returns></returns>
	private UnitBase SpawnBarbedObstacle( SpawnParameter Parameter ){

		GameObject		create_unit		= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/E_BarbedObstacle01_Obj" ) ) as GameObject;
		create_unit.transform.position	= this.gameObject.transform.position;
		SwipeBarbedObstacle	obstacle	= create_unit.GetComponent<SwipeBarbedObstacle>();

		GameObject	model_obj	= Instantiate( obstacle.testModel1 ) as GameObject;
		model_obj.transform.parent	= create_unit.transform;
		model_obj.transform.localPosition	= Vector3.zero;

		GameData.BarbedObstacleParameter	parameter	= this.battle.CurrentGameData.GetBarbedObstacleParameter( Parameter.ParameterNo );

		obstacle.PlayerNumber	= 1;
		obstacle.RampartNo		= this.rampartNo;
		obstacle.RampartIndex	= this.rampartNo;
		obstacle.troopsCost		= Parameter.Change;
		obstacle.troopsData		= Parameter.TroopsData;

		// Contact damage and its interval come from the barbed-obstacle table, and health from its
		// MaxVitality.
		obstacle.TrapDamage			= parameter.Damage;
		obstacle.TrapInterval	= parameter.DamageInterval;

		obstacle.InitVitality( parameter.MaxVitality );

		this.battle.AddUnit( obstacle );

		obstacle.spawnTiming	= Parameter.SpawnTiming;

		return obstacle;
	}



	/// <summary>
	/// 混乱トラップ
	/// </summary>
	/// <param name="Parameter"></param>
	/// <returns></returns>
	private UnitBase SpawnConfusion( SpawnParameter Parameter ){

		GameObject		create_unit		= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/Trap/SwipeConfusion_Obj" ) ) as GameObject;
		create_unit.transform.position	= this.gameObject.transform.position;
		SwipeConfusion	confusion		= create_unit.GetComponent<SwipeConfusion>();

		GameData.ConfusionParameter	parameter	= this.battle.CurrentGameData.GetConfusionParameter( Parameter.ParameterNo );



		confusion.PlayerNumber			= 1;
		confusion.RampartNo				= this.rampartNo;
		confusion.RampartIndex			= this.rampartNo;
		confusion.troopsCost			= Parameter.Change;
		confusion.troopsData			= Parameter.TroopsData;

		// The confusion duration is scaled through CalcDefenseEffectTime for this rampart. Range
		// and attack reduction are copied unchanged.
		confusion.EffectTime			= this.battle.CalcDefenseEffectTime( this.rampartNo, parameter.EffectTime );
		confusion.ExplosionRange		= parameter.ExplosionRange;
		confusion.AttackReduction		= parameter.AttackReduction;
		confusion.UnitShieldElement		= Parameter.SearchRadius;

		this.battle.AddUnit( confusion );

		confusion.spawnTiming	= Parameter.SpawnTiming;

		return confusion;
	}



	/// <summary>
	/// 泥トラップ
	/// </summary>
	/// <param name="Parameter"></param>
	/// <returns></returns>
	private UnitBase SpawnMudTrap( SpawnParameter Parameter ){

		GameObject		create_unit		= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/Trap/SwipeMudTrap_Obj" ) ) as GameObject;
		create_unit.transform.position	= this.gameObject.transform.position;
		SwipeMudTrap	mudTrap			= create_unit.GetComponent<SwipeMudTrap>();

		GameData.MudTrapParameter	parameter	= this.battle.CurrentGameData.GetMudTrapParameter( Parameter.ParameterNo );



		mudTrap.PlayerNumber			= 1;
		mudTrap.RampartNo				= this.rampartNo;
		mudTrap.RampartIndex			= this.rampartNo;
		mudTrap.troopsCost				= Parameter.Change;
		mudTrap.troopsData				= Parameter.TroopsData;

		// The mud trap's active time is also passed through CalcDefenseEffectTime with this
		// rampart.
		mudTrap.enableTime				= this.battle.CalcDefenseEffectTime( this.rampartNo, parameter.EffectTime );

		this.battle.AddUnit( mudTrap );

		mudTrap.spawnTiming	= Parameter.SpawnTiming;

		return mudTrap;
	}



	/// <summary>
	/// おとり
	/// </summary>
	/// <param name="Parameter"></param>
	/// <returns></returns>
	private UnitBase SpawnDecoy( SpawnParameter Parameter ){

		GameObject		create_unit		= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/E_Decoy_Obj" ) ) as GameObject;
		create_unit.transform.position	= this.gameObject.transform.position;
		SwipeDecoy		decoy			= create_unit.GetComponent<SwipeDecoy>();

		GameObject	model_obj	= Instantiate( decoy.testModel ) as GameObject;
		model_obj.transform.parent	= create_unit.transform;
		model_obj.transform.localPosition	= Vector3.zero;

		GameData.DecoyParameter	parameter	= this.battle.CurrentGameData.GetDecoyParameter( Parameter.ParameterNo );



		decoy.PlayerNumber				= 1;
		decoy.RampartNo					= this.rampartNo;
		decoy.RampartIndex				= this.rampartNo;
		decoy.troopsCost				= Parameter.Change;
		decoy.troopsData				= Parameter.TroopsData;

		// Health is set before the decoy options, and UpdateCrystal runs only after all of them
		// are assigned.
		decoy.InitVitality( parameter.MaxVitality );

		decoy.Trouble					= parameter.DecoyType;
		decoy.TargetType				= parameter.TargetType;
		decoy.ReductionValue					= parameter.Reduction;
		decoy.EffectCount				= parameter.EffectCount;
		decoy.isCanAttackTarget			= parameter.isCanAttackTarget;

		decoy.UpdateCrystal();


		this.battle.AddUnit( decoy );

		decoy.spawnTiming	= Parameter.SpawnTiming;

		return decoy;
	}



	/// <summary>
	/// 士気低下トラップ
	/// </summary>
	/// <param name="Parameter"></param>
	/// <returns></returns>
	private UnitBase SpawnSPDown( SpawnParameter Parameter ){

		GameObject	create_unit		= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/Trap/SwipeSPDown_Obj" ) ) as GameObject;
		create_unit.transform.position	= this.gameObject.transform.position;
		SwipeSPDown	spDown				= create_unit.GetComponent<SwipeSPDown>();

		GameData.SPDownParameter	parameter	= this.battle.CurrentGameData.GetSPDownParameter( Parameter.ParameterNo );

		spDown.PlayerNumber				= 1;
		spDown.RampartNo				= this.rampartNo;
		spDown.RampartIndex				= this.rampartNo;
		spDown.troopsCost				= Parameter.Change;
		spDown.troopsData				= Parameter.TroopsData;

		// The amount lowered and the area come from the table's Down and ExplosionRange.
		spDown.mDownValue				= parameter.Down;
		spDown.mDownArea			= parameter.ExplosionRange;
		spDown.UnitShieldElement		= Parameter.SearchRadius;

		this.battle.AddUnit( spDown );

		spDown.spawnTiming	= Parameter.SpawnTiming;

		return spDown;
	}



	/// <summary>
	/// 職種選択トラップ
	/// </summary>
	/// <param name="Parameter"></param>
	/// <returns></returns>
	private UnitBase SpawnSelectTroopsTrap( SpawnParameter Parameter ){

		GameObject	create_unit		= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/Trap/SwipeSelectTroopsTrap_Obj" ) ) as GameObject;
		create_unit.transform.position	= this.gameObject.transform.position;
		SwipeSelectTroopsTrap	selectTroopsTrap		= create_unit.GetComponent<SwipeSelectTroopsTrap>();

		GameData.SelectTroopsTrapParameter	parameter	= this.battle.CurrentGameData.GetSelectTroopsTrapParameter( Parameter.ParameterNo );

		selectTroopsTrap.PlayerNumber				= 1;
		selectTroopsTrap.RampartNo					= this.rampartNo;
		selectTroopsTrap.RampartIndex				= this.rampartNo;
		selectTroopsTrap.troopsCost					= Parameter.Change;
		selectTroopsTrap.troopsData					= Parameter.TroopsData;

		// The duration here is the table's EffectTime as is, without going through
		// CalcDefenseEffectTime.
		selectTroopsTrap.mDurationTime					= parameter.EffectTime;
		selectTroopsTrap.mEffectArea				= parameter.ExplosionRange;
		selectTroopsTrap.UnitShieldElement			= Parameter.SearchRadius;


		this.battle.AddUnit( selectTroopsTrap );

		selectTroopsTrap.spawnTiming	= Parameter.SpawnTiming;

		return selectTroopsTrap;
	}


	/// <summary>
	/// 移動可能なバリケード
	/// </summary>
	/// <param name="Parameter"></param>
	/// <returns></returns>
	private UnitBase SpawnWall( SpawnParameter Parameter ){

		GameObject	create_unit		= Instantiate( TelretiaAssetBundle.Load( "GamePrefab/E_Wall01_Obj" ) ) as GameObject;
		create_unit.transform.position	= this.gameObject.transform.position;
		SwipeWall	wall				= create_unit.GetComponent<SwipeWall>();

		GameData.WallParameter	parameter	= this.battle.CurrentGameData.GetWallParameter( Parameter.ParameterNo );

		wall.PlayerNumber		= 1;
		wall.RampartNo			= this.rampartNo;
		wall.RampartIndex		= this.rampartNo;
		wall.troopsCost			= Parameter.Change;
		wall.troopsData			= Parameter.TroopsData;

		// Type, pass-attack rule and effect parameters are set before InitVitality and
		// InitResource. The model is instantiated only after all of those steps.
		wall.WallType			= parameter.WallType;
		wall.IsPassAttackForbidden	= parameter.isForbidPassAttack;
		wall.WallEffectParams	= parameter.EffectParameter;

		wall.InitVitality( parameter.MaxVitality );
		wall.InitResource();

		GameObject	model_obj	= Instantiate( wall.GetModelPref() ) as GameObject;
		model_obj.transform.parent	= create_unit.transform;
		model_obj.transform.localPosition	= Vector3.zero;

		this.battle.AddUnit( wall );

		wall.spawnTiming	= Parameter.SpawnTiming;

		return wall;
	}



	/// <summary>
	/// スポーンポイント終了
	/// </summary>
	public void SpawnEnd(){
		// Stops timed spawning, since Update only spawns in START. A later start call re-enters
		// START and resets the counters.
		this.ChangeState( STATE.END );
	}



	/// <summary>
	/// 状態の変更
	/// </summary>
	/// <param name="State">アクティビティ状態</param>
	private void ChangeState( STATE State ){
		// Setting the current state again has no effect, so neither the counters nor stateTimer
		// are reset.
		if( this.eState != State ){
			switch( State ){
				case STATE.STANDBY :	break;
				case STATE.START :
					this.SpawnCount		= 0;
					this.SpawnWaitTime	= 0f;
					break;
				case STATE.END :	break;
			}
			// stateTimer restarts on every real state change.
			this.stateTimer	= 0f;
			this.eState		= State;
		}
	}



	/// <summary>
	/// 全て召喚し終えたかどうか
	/// </summary>
	/// <returns>true:全て召喚されているか</returns>
	public bool IsSpawnAllUnit(){

		// Compares the counter with the entry chosen by the last start call. The counter only
		// reaches the entry's count through successful spawns.
		SpawnParameter	spawnPara	= this.SpawnParameters[ this.nowParameterIndex ];

		if( this.SpawnCount >= spawnPara.SpawnCount ){
			return true;
		}
		return false;
	}



	/// <summary>
	/// ポーズできるかどうかを判定
	/// </summary>
	/// <returns>true ポーズできる</returns>
	public bool IsPriorityType(){
		// True for soldier, middle-boss and battery entries, and false for all other types.
		switch( this.SpawnParameters[ this.nowParameterIndex ].UnitType ){
			case SPAWN_UNIT_TYPE.SOLDIER:
			case SPAWN_UNIT_TYPE.MIDDLE_BOSS:
			case SPAWN_UNIT_TYPE.BATTERY:
				return true;
 			default:
				break;
		}
		return false;
	}



	/// <summary>
	/// ドロップさせるアイテム情報を登録する
	/// </summary>
	public void SetDropItemData( Share.DropItemData dropItem, int dropItemTargetUnitNumber, int invokePanelPriority ) {
		// The three values together pick which spawn receives the item: the entry index, and the
		// one-based position of the unit within that entry.
		this.dropItem					= dropItem;
		this.dropItemTargetUnitNumber	= dropItemTargetUnitNumber;
		this.invokePanelPriority		= invokePanelPriority;

		// ボスに登録しておく
		if( this.boss != null ) {
			// If InitBoss has already created the boss, it gets the item now. SpawnUnit assigns
			// the boss's DropItemData again when it is revealed, using the index and count rule.
			this.boss.DropItemData	= dropItem;
		}
	}
}
