/*
 * StageManager builds an arena stage in the Unity scene from a StageData, captures the current
 * scene back into a StageData, and reads and writes that data as text with one value per line. On
 * load, Load parses the text into nested data objects and SetupStage places the result in Data.
 * SetupStage then sets the battle type on the scene's SwipeBattle and builds the background maps,
 * the gate ramparts, and the WaveManager objects with their spawn points. Save and
 * RefreshStageData go the other way: CreateStageData walks the active WaveManager and SwipeRampart
 * objects in the scene. Every wave segment sits 100 units further along negative z, so segment n
 * is at z = -(n-1)*100. Old pieces are hidden rather than destroyed, and Data and the cached
 * SwipeBattle are shared by all the build methods.
 */
using System.Security;
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// 闘技場のbaseとなるのステージ作成を行うクラス
/// </summary>
public class StageManager
{
	/// <summary>
	/// Map以下のオブジェクトの名前
	/// </summary>
	private const string _mapObjectName				= "Map";
	
	/// <summary>
	/// Name of the root object under which CreateRampart finds or creates the gate ramparts.
	/// </summary>
	private const string _rampartObjectName				= "Rampart";
	
	/// <summary>
	/// Wave以下のオブジェクトの名前
	/// </summary>
	private const string _waveObjectName			= "Wave";
	
	/// <summary>
	/// PvP通常背景マップインデックス
	/// </summary>
	private const int				_battleTypePvP	= 0;
	
	/// <summary>
	/// PvP侵入戦背景マップインデックス
	/// </summary>
	private const int				_battleTypePvPInvasion	= 1;
	
	/// <summary>
	/// ドラゴン戦背景マップインデックス
	/// </summary>
	private const int				_battleTypeDragon		= 2;
	
	/// <summary>
	/// BossBossモード背景マップインデックス
	/// </summary>
	private const int				_battleTypeDragonBossBoss		= 3;
	
	/// <summary>
	/// Stage の共通プレフィクス.
	/// </summary>
	private const string PREFIX_OF_STAGE_COMMON  = "Stage_";

	/// <summary>
	/// PvP通常背景マップ
	/// </summary>
	private const string _mapAssetNameNormal = "Maps/PM/BG_PM_002_01";
	
	/// <summary>
	/// PvP侵入戦戦背景マップ
	/// </summary>
	private const string _mapAssetNameInvasion = "Maps/PM/BG_PM_001_01";
	
	/// <summary>
	/// 闘技場背景外壁マップ
	/// </summary>
	private const string _mapAssetNameStadiumGate = "Maps/TM/BG_TM_001_01";
	
	/// <summary>
	/// 闘技場背景外壁マップ
	/// </summary>
	private const string _mapAssetNameGate = "Maps/PM/BG_PM_001_01";
	
	/// <summary>
	/// ドラゴン戦背景マップ
	/// </summary>
	private const string _mapAssetNameDragonDefense = "Maps/TM/BG_TM_Dfns_001_01";
	
	/// <summary>
	/// ドラゴン戦闘技場部分マップ
	/// </summary>
	private const string _mapAssetNameDragonFactor = "Maps/TM/BG_TM_Fctr_001_01";

	/// <summary>
	/// Cached battle component. ChangeBattleType, ChangeTimeLimit and CreateMap look it up by the
	/// name "SwipeBattle" when it is null. GetPreloadMapAssetName reads it without that lookup, so
	/// one of those three must have run first.
	/// </summary>
	private SwipeBattle				_swipeBattle;
	
	/// <summary>
	/// ステージのデータ
	/// </summary>
	public StageData				Data = new StageData();

	/// <summary>
	/// Asks QuestParameterData for the event info of the current raid's boss guardian, passing true
	/// when the raid level is above 1. An empty map name falls back to a fixed default path; any
	/// other name is prefixed with "Maps/BM/".
	/// </summary>
	private string mapAssetNameRaid
	{
		get
		{
			string mapName = QuestParameterData.GetRaidEventInfo( ShareRaid.Instance.GetRaidInfo().BossGuardianNo, ShareRaid.Instance.GetRaidInfo().Level > 1 ).Map;
			if ( string.IsNullOrEmpty( mapName ) == true )
				return "Maps/BM/BG_BM_002_01";
			else
				return "Maps/BM/" + mapName;
		}
	}

	/// <summary>
	/// ステージデータファイルルート
	/// </summary>
	/// <returns>ステージデータファイルルート</returns>
	public static string GetFilePath()
	{
		// Folder under Application.dataPath where the stage text files are kept.
		return	( Application.dataPath + "/Resources/StageData/" );
	}

	/// <summary>
	/// Builds the stage file name with at least four digits. For example, 7 becomes
	/// "Stage_0007.csv", and 12345 stays unpadded as "Stage_12345.csv".
	/// </summary>
	public static string ToFileName( int a_no )
	{
		return ( PREFIX_OF_STAGE_COMMON + string.Format( "{0:0000}", a_no ) + ".csv" );
	}

	/// <summary>
	/// 闘技場 stageファイル名
	/// </summary>
	public static string GetPvPStageFileName()
	{
		return "Stage_PvP.csv";
	}

	/// <summary>
	/// レイド stageファイル名
	/// </summary>
	public static string GetRaidStageFileName()
	{
		return "Stage_Raid.csv";
	}

	private void Update()
	{
	}
		
	/// <summary>
	/// ステージデータ保存
	/// </summary>
	/// <param name="a_filePath">保存ファイルパス</param>
	/// <param name="a_stageNo">ステージ No.</param>
	/// <param name="a_batleIdx">戦闘タイプインデックス</param>
	/// <param name="a_timeLimit">タイムリミット(秒)</param>
	public void Save( string a_filePath, int a_stageNo, int a_batleIdx, float a_timeLimit )
	{
		// The data comes from the live scene, not from the Data field. Every WriteLine below must
		// stay in the same order as the matching Parse in Load, because the file has no keys.
		StageData data = CreateStageData( a_stageNo, a_batleIdx, a_timeLimit );
		FileInfo info = new FileInfo(a_filePath);
		// CreateText creates the file or overwrites an existing one.
		StreamWriter writer = info.CreateText();
		writer.WriteLine( data.StageNo );
		writer.WriteLine( data.BattleTypeIndex );
		writer.WriteLine( data.TimeLimit );
		// There is no separate wave-record count: Load uses this Wave value as the number of wave
		// records that follow the ramparts.
		writer.WriteLine( data.Wave );
		// Each array is preceded by its length so Load knows how many records to read. Floats are
		// written with the current culture and read back with Single.Parse, so both sides must use
		// the same culture.
		writer.WriteLine( data.StageRampartDataList.Length );
		foreach ( StageRampartData rampartData in data.StageRampartDataList )
		{
			writer.WriteLine( rampartData.RampartNo );
			writer.WriteLine( rampartData.MaxVitality );
			// Enums are stored as their integer values and cast back in Load.
			writer.WriteLine( (int)rampartData.BattleType );
			writer.WriteLine( rampartData.DefenseSkillNo );
		}
		
		// Only WaveParameter's first five fields are written. isFirstKillWave and spawnVote, which
		// CopyWaveParameter copies, are not part of the file.
		foreach ( StageWaveData waveData in data.StageWaveDataList )
		{
			writer.WriteLine( waveData.RampartNo );
			writer.WriteLine( waveData.WaveParamList.Length );
			foreach ( WaveManager.WaveParameter wParam in waveData.WaveParamList )
			{
				writer.WriteLine( wParam.SpawnTiming );
				writer.WriteLine( (int)wParam.StartCondition );
				writer.WriteLine( wParam.StartConditionValue );
				writer.WriteLine( (int)wParam.EndCondition );
				writer.WriteLine( wParam.EndConditionValue );
			}
			writer.WriteLine( waveData.SpawnPointDataList.Length );
			foreach ( StageSpawnPointData spawnPointData in waveData.SpawnPointDataList )
			{
				writer.WriteLine( spawnPointData.SpawnPointNo );
				// This position is local to the spawn point's direct parent, which is the last
				// entry of ParentData or the WaveManager itself.
				writer.WriteLine( spawnPointData.Position.x );
				writer.WriteLine( spawnPointData.Position.y );
				writer.WriteLine( spawnPointData.Position.z );
				// The parent chain runs from just below the WaveManager down to the spawn point's
				// direct parent, which lets CreateWaveManager rebuild the hierarchy.
				writer.WriteLine( spawnPointData.ParentData.Length );
				foreach ( ParentObjectData parentData in spawnPointData.ParentData )
				{
					writer.WriteLine( parentData.Name );
					writer.WriteLine( parentData.Position.x );
					writer.WriteLine( parentData.Position.y );
					writer.WriteLine( parentData.Position.z );
				}
				writer.WriteLine( spawnPointData.SpawnPointParamList.Length );
				foreach ( SwipeSpawnPoint.SpawnParameter sParam in spawnPointData.SpawnPointParamList )
				{
					writer.WriteLine( sParam.SpawnTiming );
					writer.WriteLine( (int)sParam.UnitType );
					writer.WriteLine( sParam.ParameterNo );
					writer.WriteLine( sParam.Level );
					writer.WriteLine( sParam.SpawnInterval );
					writer.WriteLine( sParam.SpawnCount );
				}
			}
		}
		// Flush and Close must run for the text to reach the file.
		writer.Flush();
		writer.Close();
	}
	
	/// <summary>
	/// ステージデータ作成
	/// </summary>
	/// <param name="stageNo">ステージ No.</param>
	/// <param name="batleIdx">戦闘タイプインデックス</param>
	/// <param name="timeLimit">タイムリミット(秒)</param>
	/// <returns>ステージデータ</returns>
	private StageData CreateStageData( int stageNo, int batleIdx, float timeLimit )
	{
		StageData stageData = new StageData();
		stageData.StageNo = stageNo;
		stageData.BattleTypeIndex = batleIdx;
		stageData.TimeLimit = timeLimit;
		
		// FindObjectsOfType returns only active objects. Waves and ramparts hidden by
		// CreateWaveManager or CreateRampart are therefore left out, and Wave becomes the count of
		// visible WaveManagers.
		WaveManager[] waveManagers = UnityEngine.Object.FindObjectsOfType( typeof( WaveManager ) ) as WaveManager[];
		stageData.Wave = waveManagers.Length;
		
		// Rampart records are stored in the order FindObjectsOfType returns them. CreateRampart
		// later applies them by array index, not by RampartNo.
		SwipeRampart[] swipeRampart = UnityEngine.Object.FindObjectsOfType( typeof( SwipeRampart ) ) as SwipeRampart[];
		stageData.StageRampartDataList = new StageRampartData[ swipeRampart.Length ];
		for ( int idx = 0; idx < swipeRampart.Length; ++idx )
		{
			stageData.StageRampartDataList[idx] = new StageRampartData();
			stageData.StageRampartDataList[idx].RampartNo = swipeRampart[idx].RampartNo;
			stageData.StageRampartDataList[idx].MaxVitality = swipeRampart[idx].MaxVitality;
			stageData.StageRampartDataList[idx].BattleType = swipeRampart[idx].mBattleType;
			stageData.StageRampartDataList[idx].DefenseSkillNo = swipeRampart[idx].DefenseSkillID;
		}
		
		stageData.StageWaveDataList = new StageWaveData[stageData.Wave];
		for( int idxDataList = 0; idxDataList < stageData.Wave; ++idxDataList )
		{
			stageData.StageWaveDataList[idxDataList] = new StageWaveData();
			// The wave's number is taken from its WaveManager. CreateWaveManager later uses it for
			// the object's name, WaveNo, RampartNo and z position.
			stageData.StageWaveDataList[idxDataList].RampartNo = waveManagers[ idxDataList].RampartNo;		
			// Copying into a fresh array keeps the saved data from sharing parameter arrays with
			// the scene component.
			CopyWaveParameter( ref stageData.StageWaveDataList[idxDataList].WaveParamList, waveManagers[ idxDataList].WaveParameters );
			
			
			// Collects active spawn points at any depth below this WaveManager.
			// GetComponentsInChildren skips inactive ones by default.
			SwipeSpawnPoint[] swipeSpawnPoints = waveManagers[ idxDataList].gameObject.GetComponentsInChildren<SwipeSpawnPoint>();			
			stageData.StageWaveDataList[idxDataList].SpawnPointDataList = new StageSpawnPointData[swipeSpawnPoints.Length];
			
			for( int idxSpawnPoinList = 0; idxSpawnPoinList < swipeSpawnPoints.Length; ++idxSpawnPoinList )
			{
				SwipeSpawnPoint point = swipeSpawnPoints[idxSpawnPoinList];
				stageData.StageWaveDataList[idxDataList].SpawnPointDataList[idxSpawnPoinList] = new StageSpawnPointData();
				stageData.StageWaveDataList[idxDataList].SpawnPointDataList[idxSpawnPoinList].SpawnPointNo = point.SpawnPointNo;
				stageData.StageWaveDataList[idxDataList].SpawnPointDataList[idxSpawnPoinList].Position = point.transform.localPosition;
				
				// Walks upward from the spawn point and stops at the first transform with a
				// WaveManager, or at the scene root. For example, WaveManager > A > B > point
				// gives parentList [B, A].
				Transform parent = point.transform.parent;
				//WaveManager配下までの親Transform
				List<Transform> parentList = new List<Transform>();
				while( parent )
				{
					WaveManager epm= parent.GetComponent<WaveManager>();
					if( epm != null )
					{
						break;
					}
					parentList.Add( parent );
					parent = parent.parent;
				}
			
				stageData.StageWaveDataList[idxDataList].SpawnPointDataList[idxSpawnPoinList].ParentData = new ParentObjectData[parentList.Count];
				int index = 0;
				// Reverses the list so ParentData runs from the outermost object down. [B, A] is
				// stored as [A, B], the order in which CreateWaveManager recreates them.
				for( int idx = parentList.Count - 1; 0 <= idx; idx-- )
				{
					stageData.StageWaveDataList[idxDataList].SpawnPointDataList[idxSpawnPoinList].ParentData[index] = new ParentObjectData();
					stageData.StageWaveDataList[idxDataList].SpawnPointDataList[idxSpawnPoinList].ParentData[index].Name = parentList[ idx ].name;
					stageData.StageWaveDataList[idxDataList].SpawnPointDataList[idxSpawnPoinList].ParentData[index].Position = parentList[ idx ].localPosition;
					++index;
				}
				CopySpawnParameter( ref stageData.StageWaveDataList[idxDataList].SpawnPointDataList[idxSpawnPoinList].SpawnPointParamList, point.SpawnParameters );
			}
		}
		return stageData;
	}

	/// <summary>
	/// ステージデータのリフレッシュ
	/// </summary>
	public void RefreshStageData()
	{
		// Re-reads the scene but keeps the stage number, battle type and time limit already in
		// Data.
		Data = CreateStageData( Data.StageNo, Data.BattleTypeIndex, Data.TimeLimit );
	}
		
	/// <summary>
	/// ステージデータのセットアップ
	/// </summary>
	/// <param name="stageData">ステージデータ</param>
	public void SetupStage( StageData stageData )
	{
		// Data must be assigned first, because CreateRampart and CreateWaveManager read its
		// rampart and wave lists. ChangeBattleType is called with false so the map and ramparts
		// are built only once, by the following calls.
		Data = stageData;
		ChangeBattleType( stageData.BattleTypeIndex, false );
		CreateMap( stageData.Wave, stageData.BattleTypeIndex );
		// With flag true, every existing rampart is hidden and the ramparts are rebuilt from index
		// 0 using Data.StageRampartDataList.
		CreateRampart( stageData.Wave , stageData.BattleTypeIndex, true );
		// With a_withClear true, every existing wave is hidden and all waves are rebuilt from
		// Data.StageWaveDataList, including their spawn points.
		CreateWaveManager( stageData.Wave, true );
	}
	
	/// <summary>
	/// 戦闘タイプの切り替え
	/// </summary>
	/// <param name="idx">戦闘タイプインデックス</param>
	public void ChangeBattleType( int idx, bool a_isCreateRampart )
	{
		if( _swipeBattle == null )
		{
			_swipeBattle = GameObject.Find( "SwipeBattle" ).GetComponent<SwipeBattle>();
		}
		// Indices 0 and 1 both set TEAM, and 1 also sets invasion. Index 2 sets DRAGON. Index 3
		// sets DRAGON and turns on isBigBossMode. Any other index leaves SwipeBattle unchanged but
		// is still stored in Data.
		if( idx == _battleTypePvP )
		{
			_swipeBattle.BattleType		= SwipeBattle.BATTLE_TYPE.TEAM;
			_swipeBattle.isInvasion		= false;
		}
		else if( idx == _battleTypePvPInvasion )
		{
			_swipeBattle.BattleType		= SwipeBattle.BATTLE_TYPE.TEAM;
			_swipeBattle.isInvasion		= true;
		}
		else if( idx == _battleTypeDragon )
		{
			_swipeBattle.BattleType		= SwipeBattle.BATTLE_TYPE.DRAGON;
			_swipeBattle.isInvasion		= false;
		}
		else if( idx == _battleTypeDragonBossBoss )
		{
			_swipeBattle.BattleType		= SwipeBattle.BATTLE_TYPE.DRAGON;
			_swipeBattle.isInvasion		= false;
			_swipeBattle.isBigBossMode	= true;
		}
		Data.BattleTypeIndex = idx;
		// Rebuilds the map and ramparts for the current Data.Wave. CreateRampart gets false, so
		// active ramparts within the wave count are kept and only the missing ones are added.
		if( a_isCreateRampart )
		{
			CreateMap( Data.Wave, Data.BattleTypeIndex );
			CreateRampart( Data.Wave, Data.BattleTypeIndex , false );
		}
	}

	/// <summary>
	/// 戦闘時間の変更
	/// </summary>
	/// <param name="timeLimit">タイムリミット(秒)</param>
	public void ChangeTimeLimit( float timeLimit )
	{
		if( _swipeBattle == null )
		{
			_swipeBattle = GameObject.Find( "SwipeBattle" ).GetComponent<SwipeBattle>();
		}
		// The limit is stored on both the battle component and Data, so a later Save or Refresh
		// keeps it.
		_swipeBattle.TimeLimit = timeLimit;
		Data.TimeLimit = timeLimit;
	}

	/// <summary>
	/// Waveの変更
	/// </summary>
	/// <param name="wave">ステージ内のWaveの総数</param>
	public void ChangeWave( int wave )
	{
		// Waves and ramparts numbered above the new count are hidden, and missing ones are
		// appended. Data.Wave is updated only at the end; the three calls take the new count as an
		// argument.
		CreateWaveManager( wave, false );
		CreateRampart( wave, Data.BattleTypeIndex, false);
		//背景とゲートの作成も行う
		CreateMap( wave, Data.BattleTypeIndex );
		Data.Wave = wave;
	}

	/// <summary>
	/// Every existing child of "Map" is hidden, never destroyed, and a fresh set of segments is
	/// instantiated. The layout depends on the battle type and the wave count, with one segment per
	/// 100 units of negative z.
	/// </summary>
	private void CreateMap( int wave, int battleType )
	{
		if( _swipeBattle == null )
		{
			_swipeBattle = GameObject.Find( "SwipeBattle" ).GetComponent<SwipeBattle>();
		}
		GameObject mapParent = GameObject.Find( _mapObjectName );
		if( mapParent )
		{
			//リフレッシュのための非表示
			for( int i = 0; i < mapParent.transform.childCount; ++i )
			{
				GameObject map = mapParent.transform.GetChild( i ).gameObject;
				map.SetActive( false );
			}
		}
		else
		{
			mapParent = new GameObject( _mapObjectName );
		}

		GameObject instMap = null;
		
		// Dragon layout: two gate maps at z=100 and z=0, then the stadium gate, defense and factor
		// maps stacked on the last wave segment. For wave 3 that last segment is at z=-200.
		if( battleType == _battleTypeDragon )
		{
			instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( _mapAssetNameGate) ) as GameObject;
			instMap.transform.parent = mapParent.transform;
			instMap.transform.position = new Vector3( 0.0f, 0.0f, 100.0f );

			instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( _mapAssetNameGate ) ) as GameObject;
			instMap.transform.parent = mapParent.transform;
			instMap.transform.position = new Vector3( 0.0f, 0.0f, 0.0f );

			instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load(	_mapAssetNameStadiumGate) ) as GameObject;
			instMap.transform.parent = mapParent.transform;
			instMap.transform.position = new Vector3( 0.0f, 0.0f, -(wave - 1 ) * 100.0f );
			
			instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( _mapAssetNameDragonDefense ) ) as GameObject;
			instMap.transform.parent = mapParent.transform;
			instMap.transform.position = new Vector3( 0.0f, 0.0f, -(wave - 1 ) * 100.0f );
			
			instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( _mapAssetNameDragonFactor ) ) as GameObject;
			instMap.transform.parent = mapParent.transform;
			instMap.transform.position = new Vector3( 0.0f, 0.0f, -( wave - 1 ) * 100.0f );
		}
		else if( battleType == _battleTypeDragonBossBoss )
		{
			// Boss-boss layout is a single raid map, placed at the last wave segment.
			instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( mapAssetNameRaid) ) as GameObject;
			instMap.transform.parent = mapParent.transform;
			instMap.transform.position = new Vector3( 0.0f, 0.0f, -(wave - 1 ) * 100.0f );
		}
		else
		{
			// Default layout starts with one normal segment ahead at z=100, then one segment per
			// wave at z=0, -100, -200 and so on.
			instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( _mapAssetNameNormal ) ) as GameObject;
			instMap.transform.parent = mapParent.transform;
			instMap.transform.position = new Vector3( 0.0f, 0.0f, 100.0f );

			for( int i = 0; i < wave; ++i )
			{
				// In invasion battles the last two wave segments use the invasion map. For wave 4
				// that is i=2 and i=3; for wave 1 only i=0 matches.
				if( battleType == _battleTypePvPInvasion && ( i+1 == wave || i+1 == wave-1))
				{
					instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( _mapAssetNameInvasion ) ) as GameObject;
				}
				else
				{
					instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( _mapAssetNameNormal ) ) as GameObject;
				}
				instMap.transform.parent = mapParent.transform;
				instMap.transform.position = new Vector3( 0.0f, 0.0f, -i * 100.0f );
			}

			// When SwipeBattle reports PvP, the stadium gate, defense and factor maps close off
			// the last wave segment. Otherwise one more segment is added one step past it, at
			// z=-wave*100.
			if( _swipeBattle.IsPvP() )
			{
				instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( _mapAssetNameStadiumGate ) ) as GameObject;
				instMap.transform.parent = mapParent.transform;
				instMap.transform.position = new Vector3( 0.0f, 0.0f, -( wave - 1 ) * 100.0f );

				instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( _mapAssetNameDragonDefense ) ) as GameObject;
				instMap.transform.parent = mapParent.transform;
				instMap.transform.position = new Vector3( 0.0f, 0.0f, -( wave - 1 ) * 100.0f );

				instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( _mapAssetNameDragonFactor ) ) as GameObject;
				instMap.transform.parent = mapParent.transform;
				instMap.transform.position = new Vector3( 0.0f, 0.0f, -( wave - 1 ) * 100.0f );
			}
			else if( battleType == _battleTypePvPInvasion )
			{
				instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( _mapAssetNameInvasion ) ) as GameObject;
				instMap.transform.parent = mapParent.transform;
				instMap.transform.position = new Vector3( 0.0f, 0.0f, -wave * 100.0f );
			}
			else
			{
				instMap = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( _mapAssetNameNormal ) ) as GameObject;
				instMap.transform.parent = mapParent.transform;
				instMap.transform.position = new Vector3( 0.0f, 0.0f, -wave * 100.0f );
			}
		}
		// For example, wave 3 gives a map size of -250, which is 50 units beyond the last wave
		// segment at -200.
		_swipeBattle.SetMapSize( -wave * 100.0f + 50.0f );
	}

	/// <summary>
	/// Follows CreateMap's choice of assets for each battle type so they can be loaded ahead of
	/// time. The list keeps one entry per instance, except in the dragon case, which lists each
	/// asset once. The dragon entry _mapAssetNameInvasion holds the same path as the
	/// _mapAssetNameGate used in CreateMap.
	/// </summary>
	public string[] GetPreloadMapAssetName( StageData a_stageData )
	{
		List<string> mapNames = new List<string>();
		if( a_stageData.BattleTypeIndex == _battleTypeDragon )
		{
			mapNames.Add( _mapAssetNameInvasion );
			mapNames.Add( _mapAssetNameStadiumGate );
			mapNames.Add( _mapAssetNameDragonDefense );
			mapNames.Add( _mapAssetNameDragonFactor );
		}
		else if( a_stageData.BattleTypeIndex == _battleTypeDragonBossBoss )
		{
			mapNames.Add( mapAssetNameRaid );
		}
		else
		{
			mapNames.Add( _mapAssetNameNormal );
			for( int i = 0; i < a_stageData.Wave; ++i )
			{
				if( a_stageData.BattleTypeIndex == _battleTypePvPInvasion && ( i+1 == a_stageData.Wave || i+1 == a_stageData.Wave-1))
				{
					mapNames.Add( _mapAssetNameInvasion );
				}
				else
				{
					mapNames.Add( _mapAssetNameNormal );
				}
			}

			if( _swipeBattle.IsPvP() )
			{
				mapNames.Add( _mapAssetNameStadiumGate );
				mapNames.Add( _mapAssetNameDragonDefense );
				mapNames.Add( _mapAssetNameDragonFactor );
			}
			else if( a_stageData.BattleTypeIndex == _battleTypePvPInvasion )
			{
				mapNames.Add( _mapAssetNameInvasion );
			}
			else
			{
				mapNames.Add( _mapAssetNameNormal );
			}
		}

		return mapNames.ToArray();
	}

	/// <summary>
	/// ランパートとWaveで事前に読み込むアセット名
	/// </summary>
	/// <param name="a_stageData">ステージデータ</param>
	/// <returns>アセット名の配列</returns>
	public string[] GetPreloadRampartAssetName( StageData a_stageData )
	{
		List<string> assetNames = new List<string>();
		// The two gate prefabs are listed for every battle index except 0. The WaveManager and
		// spawn-point prefabs are always listed.
		if( a_stageData.BattleTypeIndex != _battleTypePvP )
		{
			assetNames.Add( "GamePrefab/BG_PvP_Gate_0002_01_Obj" );
			assetNames.Add( "GamePrefab/BG_PvP_Gate_0001_01_Obj" );
		}
		assetNames.Add( "GamePrefab/System/WaveManager_Obj" );
		assetNames.Add( "GamePrefab/SpawnPoint/SpawnPoint_Obj" );
		return assetNames.ToArray();
	}
	
	/// <summary>
	/// ランパートの作成
	/// </summary>
	/// <param name="wave">ステージ内のWaveの総数</param>
	/// <param name="battleType">戦闘タイプインデックス</param>
	/// <param name="flag">true:全てのランパートの削除</param>
	private void CreateRampart( int wave, int battleType, bool flag )
	{
		// PvP通常戦とBossBossモードの場合、ゲートは作成しない
		if( battleType == _battleTypePvP || battleType == _battleTypeDragonBossBoss )
		{
			// With a count of zero, every rampart numbered 1 or higher is hidden and the creation
			// loop does not run.
			wave = 0;
		}
		// Counts active ramparts that are kept, and creation resumes at that index. For example,
		// if active ramparts 1 and 2 remain and the wave count becomes 4, ramparts 3 and 4 are
		// created. This relies on the kept ramparts being numbered from 1 without gaps.
		int destroyIdx = 0;
		GameObject objParent = GameObject.Find( _rampartObjectName );
		if( objParent )
		{
			for( int i = 0; i < objParent.transform.childCount; ++i )
			{
				GameObject gobj = objParent.transform.GetChild( i ).gameObject;
				SwipeRampart swipeRampart=gobj.GetComponent<SwipeRampart>();
				// Hidden ramparts stay as children, so they still count toward childCount. They
				// are skipped by destroyIdx and by FindObjectsOfType.
				if( flag == true || swipeRampart.RampartNo  > wave)
				{
					//リフレッシュのための非表示
					gobj.SetActive( false );
				}
				else if( gobj.activeSelf )
				{
					++destroyIdx;
				}
			}
		}
		else
		{
			objParent = new GameObject( _rampartObjectName );
		}
		
		for( int i = destroyIdx; i < wave;++i )
		{
			GameObject gobj = null;
			GameObject baseGobj = null;
			// Only the last rampart in the count uses the Gate_0002 prefab; all earlier ones use
			// Gate_0001.
			if( i+1 == wave  )
			{
				gobj = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( "GamePrefab/BG_PvP_Gate_0002_01_Obj" ) ) as GameObject;
			}
			else
			{
				gobj = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( "GamePrefab/BG_PvP_Gate_0001_01_Obj" ) ) as GameObject;
			}
			SwipeRampart swipeRampart = gobj.GetComponent<SwipeRampart>();
			swipeRampart.RampartNo = i + 1;
			swipeRampart.RampartNo = i + 1;
			// Instantiates the rampart's m_originalBattleUnitBase as a child placed at the
			// rampart's origin.
			baseGobj = UnityEngine.Object.Instantiate( swipeRampart.m_originalBattleUnitBase ) as GameObject;
			baseGobj.transform.parent = gobj.transform;
			baseGobj.transform.localPosition = Vector3.zero;
			
			// Saved values are matched by list position i, not by RampartNo. A saved RampartNo can
			// therefore override the default i+1 and change where the rampart is placed.
			if( Data.StageRampartDataList != null && i < Data.StageRampartDataList.Length )
			{
				StageRampartData rD = Data.StageRampartDataList[ i ];
				if( rD != null )
				{
					swipeRampart.RampartNo = rD.RampartNo;
					swipeRampart.RampartNo = rD.RampartNo;
					swipeRampart.InitVitality( rD.MaxVitality );
					swipeRampart.mBattleType = rD.BattleType;
					swipeRampart.DefenseSkillID = rD.DefenseSkillNo;
				}
			}
			
			// The name suffix and z position both follow the final RampartNo. Rampart 3 gets "_3"
			// and z=-200.
			gobj.name = gobj.name + "_" + swipeRampart.RampartNo;
			gobj.transform.parent = objParent.transform;
			gobj.transform.position = new Vector3( 0.0f, 0.0f, -( swipeRampart.RampartNo - 1 ) * 100.0f );
		}
	}

	/// <summary>
	/// Wave配置
	/// </summary>
	/// <param name="a_waveNum">ステージ内のWaveの総数</param>
	/// <param name="a_withClear">true:以前のWaveのピースをすべて削除(読み込んだときRampartNoが欠番にならないための対処)</param>
	private void CreateWaveManager( int a_waveNum, bool a_withClear )
	{
		// Works the same way as CreateRampart's keep-and-append logic, but checks WaveNo against
		// the new wave count.
		int destroyIdx = 0;
		GameObject objParent = GameObject.Find( _waveObjectName );
		if( objParent )
		{
			for( int i = 0; i < objParent.transform.childCount; ++i )
			{
				GameObject gobj = objParent.transform.GetChild( i ).gameObject;
				WaveManager epm=gobj.GetComponent<WaveManager>();

				if( a_withClear == true || epm.WaveNo > a_waveNum )
				{
					//リフレッシュのための非表示
					gobj.SetActive( false );
				}
				else if( gobj.activeSelf )
				{
					++destroyIdx;
				}
			}
		}
		else
		{
			objParent = new GameObject( _waveObjectName );
		}
		
		for( int i = destroyIdx; i < a_waveNum; ++i )
		{
			GameObject waveManager = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( "GamePrefab/System/WaveManager_Obj" ) ) as GameObject;
			waveManager.transform.parent = objParent.transform;
			WaveManager epm = waveManager.GetComponent<WaveManager>();
			int ramNo = i + 1;
			// On a full rebuild, Data.StageWaveDataList must have at least a_waveNum entries,
			// because it is indexed by i. The saved RampartNo replaces the default number i+1.
			if( a_withClear == true )
			{
				StageWaveData sWaveData = Data.StageWaveDataList[i];
				CopyWaveParameter( ref epm.WaveParameters, sWaveData.WaveParamList );
				ramNo = sWaveData.RampartNo;
				for( int idxPointList = 0; idxPointList < sWaveData.SpawnPointDataList.Length; ++idxPointList )
				{
					StageSpawnPointData spData = sWaveData.SpawnPointDataList[idxPointList];
					GameObject parent = waveManager;
					if( spData.ParentData != null )
					{
						foreach ( ParentObjectData pData in spData.ParentData )
						{
							GameObject pObj = null;
							// FindChild searches only the direct children of the current parent.
							// Spawn points that share a saved parent path reuse the same
							// intermediate objects instead of creating duplicates.
							Transform pTr = parent.transform.FindChild( pData.Name );
							if( pTr != null )
							{
								pObj = pTr.gameObject;
							}
							else
							{
								pObj = new GameObject( pData.Name );
							}
							pObj.transform.parent = parent.transform;
							// Each intermediate object takes its saved local position, and the
							// walk moves one level down before handling the next name.
							pObj.transform.localPosition = pData.Position;
							parent = pObj;
						}
					}
					
					GameObject spwanPointObj = UnityEngine.Object.Instantiate( TelretiaAssetBundle.Load( "GamePrefab/SpawnPoint/SpawnPoint_Obj" ) ) as GameObject;
					spwanPointObj.transform.parent = parent.transform;
					spwanPointObj.transform.localPosition = spData.Position;
					SwipeSpawnPoint point = spwanPointObj.GetComponent<SwipeSpawnPoint>();
					point.SpawnPointNo = spData.SpawnPointNo;
					CopySpawnParameter( ref point.SpawnParameters, spData.SpawnPointParamList );
				}
			}
			else
			{
				// A newly appended wave has no saved data and is initialised through EditorInit
				// instead.
				epm.EditorInit();
			}	
			// The same number becomes the name suffix, RampartNo and WaveNo, and sets z =
			// -(ramNo-1)*100.
			waveManager.name = waveManager.name + "_" + ramNo;
			epm.RampartNo = ramNo;
			epm.WaveNo = ramNo;
			waveManager.transform.position = new Vector3( 0.0f, 0.0f, -( ramNo - 1 ) * 100.0f );
		}
	}
	
	/// <summary>
	/// ステージデータ読み込み
	/// </summary>
	/// <param name="a_filePath">ファイルパス</param>
	/// <returns>ステージデータ</returns>
	public StageData Load( string a_filePath )
	{
		StageData stageData = new StageData();
		// Keeps the part of the path after "Resources/". For example,
		// ".../Resources/StageData/Stage_0007.csv" becomes "StageData/Stage_0007". If "Resources/"
		// is absent, IndexOf returns -1 and the cut starts at index 9.
		int resourcesPosition = a_filePath.IndexOf("Resources/") + "Resources/".Length;
		string path =  a_filePath.Substring( resourcesPosition );
		// When ".csv" appears anywhere in the path, the last four characters are removed. This
		// removes the extension when the path ends in ".csv".
		if ( 0 <= path.IndexOf( ".csv" ) )
		{
			path = path.Substring( 0, path.Length - ".csv".Length );
		}
		TextAsset tArray =  TelretiaAssetBundle.Load( path, "StageData", true ) as TextAsset;
		
		// Splits the text into one value per line. The reads below must follow Save's write order
		// exactly.
		string[] stringArray = tArray.text.Split( new string[]{Environment.NewLine}, StringSplitOptions.None );

		// idx is a single cursor that every read advances. One missing or extra field shifts every
		// value read after it.
		int idx = 0;
		stageData.StageNo = Int32.Parse( stringArray[ idx++ ] );
		stageData.BattleTypeIndex	= Int32.Parse( stringArray[ idx++ ] );
		stageData.TimeLimit= Single.Parse( stringArray[ idx++ ] );
		
		stageData.Wave = Int32.Parse( stringArray[ idx++ ] );
		
		
		int rampartCnt			= Int32.Parse( stringArray[ idx++ ] );
		stageData.StageRampartDataList = new StageRampartData[rampartCnt];
		for( int i = 0; i < rampartCnt; ++i )
		{
			stageData.StageRampartDataList[i] = new StageRampartData();
			stageData.StageRampartDataList[i].RampartNo = Int32.Parse( stringArray[ idx++ ] );
			stageData.StageRampartDataList[i].MaxVitality = Single.Parse( stringArray[ idx++ ] );
			stageData.StageRampartDataList[i].BattleType = (SwipeBattle.BATTLE_TYPE)Int32.Parse( stringArray[ idx++ ] );
			stageData.StageRampartDataList[i].DefenseSkillNo = Int32.Parse( stringArray[ idx++ ] );
		}
		
		// The Wave value read earlier doubles as the number of wave records to read.
		stageData.StageWaveDataList = new StageWaveData[ stageData.Wave ];
		for( int i = 0; i < stageData.Wave; ++i )
		{
			stageData.StageWaveDataList[i] = new StageWaveData();
			stageData.StageWaveDataList[i].RampartNo = Int32.Parse( stringArray[ idx++ ] );
			int waveParamCnt = Int32.Parse( stringArray[ idx++ ] );
			WaveManager.WaveParameter[] wParam = new WaveManager.WaveParameter[waveParamCnt];
			for( int j = 0; j < waveParamCnt; ++j )
			{
				wParam[j] = new WaveManager.WaveParameter();
				wParam[j].SpawnTiming = Int32.Parse( stringArray[ idx++ ] );
				wParam[j].StartCondition = (WaveManager.START_CONDITION)Int32.Parse( stringArray[ idx++ ] );
				wParam[j].StartConditionValue = Single.Parse( stringArray[ idx++ ] );
				wParam[j].EndCondition = (WaveManager.END_CONDITION)Int32.Parse( stringArray[ idx++ ] );
				wParam[j].EndConditionValue = Single.Parse( stringArray[ idx++ ] );
			}
			stageData.StageWaveDataList[i].WaveParamList = wParam;
			int pointCnt = Int32.Parse( stringArray[ idx++ ] );
			StageSpawnPointData[] sSpawnData = new StageSpawnPointData[ pointCnt ];
			for( int j = 0; j < pointCnt; ++j )
			{
				sSpawnData[j] = new StageSpawnPointData();
				sSpawnData[j].SpawnPointNo = Int32.Parse( stringArray[ idx++ ] );
				sSpawnData[j].Position.x = Single.Parse( stringArray[ idx++ ] );
				sSpawnData[j].Position.y = Single.Parse( stringArray[ idx++ ] );
				sSpawnData[j].Position.z = Single.Parse( stringArray[ idx++ ] );
				int parentCnt = Int32.Parse( stringArray[ idx++ ] );
								
				ParentObjectData[] pData = new ParentObjectData[ parentCnt ];
				for( int k = 0; k < parentCnt; ++k )
				{
					pData[k] = new ParentObjectData();
					// Names are taken as raw lines without parsing. CreateWaveManager uses them to
					// find or create the intermediate objects.
					pData[k].Name = stringArray[ idx++ ];
					pData[k].Position.x = Single.Parse( stringArray[ idx++ ] );
					pData[k].Position.y = Single.Parse( stringArray[ idx++ ] );
					pData[k].Position.z = Single.Parse( stringArray[ idx++ ] );
				}
				sSpawnData[j].ParentData = pData;
				
				int sPointCnt = Int32.Parse( stringArray[ idx++ ] );
				SwipeSpawnPoint.SpawnParameter[] sPoint = new SwipeSpawnPoint.SpawnParameter[ sPointCnt ];
				for( int k = 0; k < sPointCnt; ++k )
				{
					sPoint[k] = new SwipeSpawnPoint.SpawnParameter();
					sPoint[k].SpawnTiming = Int32.Parse( stringArray[ idx++ ] );
					sPoint[k].UnitType = (SwipeSpawnPoint.SPAWN_UNIT_TYPE)Int32.Parse( stringArray[ idx++ ] );
					sPoint[k].ParameterNo = Int32.Parse( stringArray[ idx++ ] );
					sPoint[k].Level = Int32.Parse( stringArray[ idx++ ] );
					sPoint[k].SpawnInterval = Single.Parse( stringArray[ idx++ ] );
					sPoint[k].SpawnCount = Int32.Parse( stringArray[ idx++ ] );
				}
				sSpawnData[j].SpawnPointParamList = sPoint;
			}
			stageData.StageWaveDataList[i].SpawnPointDataList = sSpawnData;
		}
		return stageData;
	}

	/// <summary>
	/// WaveParameterのコピー
	/// </summary>
	/// <param name="copyTo">コピー先のWaveParameter</param>
	/// <param name="copyFrom">コピー元のWaveParameter</param>
	public void CopyWaveParameter( ref WaveManager.WaveParameter[] copyTo, WaveManager.WaveParameter[] copyFrom )
	{
		// Replaces copyTo with a new array of new elements instead of filling the existing one. An
		// empty source gives an empty array. All seven fields are copied, including two that the
		// text format does not store.
		int len = copyFrom.Length;
		copyTo = new WaveManager.WaveParameter[len];
		for( int i = 0; i < len; ++i )
		{
			copyTo[i] = new WaveManager.WaveParameter();
			copyTo[i].SpawnTiming = copyFrom[i].SpawnTiming;
			copyTo[i].StartCondition = copyFrom[i].StartCondition;
			copyTo[i].StartConditionValue = copyFrom[i].StartConditionValue;
			copyTo[i].EndCondition = copyFrom[i].EndCondition;
			copyTo[i].EndConditionValue = copyFrom[i].EndConditionValue;
			copyTo[i].isFirstKillWave = copyFrom[i].isFirstKillWave;
			copyTo[i].spawnVote = copyFrom[i].spawnVote;
		}
	}

	/// <summary>
	/// SpawnParameterのコピー
	/// </summary>
	/// <param name="copyTo">コピー先のSpawnParameter</param>
	/// <param name="copyFrom">コピー元のSpawnParameter</param>
	public void CopySpawnParameter( ref SwipeSpawnPoint.SpawnParameter[] copyTo, SwipeSpawnPoint.SpawnParameter[] copyFrom )
	{
		// Like CopyWaveParameter, this allocates a new array and new elements. It copies the same
		// six fields that Save writes for each spawn parameter.
		int len = copyFrom.Length;
		copyTo = new SwipeSpawnPoint.SpawnParameter[len];
		for( int i = 0; i < len; ++i )
		{
			copyTo[i] = new SwipeSpawnPoint.SpawnParameter();
			copyTo[i].SpawnTiming = copyFrom[i].SpawnTiming;
			copyTo[i].UnitType = copyFrom[i].UnitType;
			copyTo[i].ParameterNo = copyFrom[i].ParameterNo;
			copyTo[i].Level = copyFrom[i].Level;
			copyTo[i].SpawnInterval = copyFrom[i].SpawnInterval;
			copyTo[i].SpawnCount = copyFrom[i].SpawnCount;
		}
	}
	
	
	/// <summary>
	/// ステージで使用するデータ構造
	/// </summary>
	[Serializable]
	public class StageData
	{
		/// <summary>
		/// ステージ No.
		/// </summary>
		public int			StageNo			= 1;
		
		/// <summary>
		/// 戦闘タイプ
		/// </summary>
		public int			BattleTypeIndex		= 0;
		
		/// <summary>
		/// 戦闘時間(秒)
		/// </summary>
		public float		TimeLimit		= 180.0f;
		/// <summary>
		/// ステージ内のWaveの総数
		/// </summary>
		public int			Wave			= 0;
		
		/// <summary>
		/// RampartのDataリスト
		/// </summary>
		public StageRampartData[]	StageRampartDataList = null;
		
		/// <summary>
		/// WaveのDataリスト
		/// </summary>
		public StageWaveData[]		StageWaveDataList		= null;
	}
	
	/// <summary>
	/// ランパートのデータ
	/// </summary>
	[Serializable]
	public class StageRampartData
	{
		/// <summary>
		/// Drives the rampart's z position, -(RampartNo-1)*100, and the hide check against the wave
		/// count in CreateRampart.
		/// </summary>
		public int			RampartNo			= 0;
		
		/// <summary>
		/// Passed to SwipeRampart.InitVitality when the rampart is rebuilt.
		/// </summary>
		public float		MaxVitality			= 0.0f;
		
		/// <summary>
		/// ゲート戦闘タイプ
		/// </summary>
		public SwipeBattle.BATTLE_TYPE		BattleType			= SwipeBattle.BATTLE_TYPE.TEAM;
		
		/// <summary>
		/// ゲートスキル
		/// </summary>
		public int			DefenseSkillNo		= 0;
	}
	
	/// <summary>
	/// Waveのデータ
	/// </summary>
	[Serializable]
	public class StageWaveData
	{
		/// <summary>
		/// Wave No
		/// </summary>
		public int			RampartNo		= 0;

		/// <summary>
		/// 1 Waveのパラメータ
		/// </summary>
		public WaveManager.WaveParameter[]					WaveParamList		= null;
		
		/// <summary>
		/// Spawn points found below this wave's WaveManager, each with its parent chain and spawn
		/// parameters.
		/// </summary>
		public StageSpawnPointData[]	SpawnPointDataList		= null;
	}

	/// <summary>
	/// One transform between a WaveManager and a spawn point, ordered from the outermost down in
	/// StageSpawnPointData.ParentData.
	/// </summary>
	[Serializable]
	public class ParentObjectData
	{
		/// <summary>
		/// Child name used to find or create the object under the previous level. Position is local
		/// to that level.
		/// </summary>
		public string Name;
		public Vector3 Position;
	}
	
	/// <summary>
	/// スポーンポイントオブジェクトのデータ
	/// </summary>
	[Serializable]
	public class StageSpawnPointData
	{
		/// <summary>
		/// Spawnpoint NO
		/// </summary>
		public int										SpawnPointNo;

		/// <summary>
		/// スポーンポイント座標
		/// </summary>
		public Vector3									Position;

		/// <summary>
		/// 親オブジェクトのデータ
		/// </summary>
		public ParentObjectData[]						ParentData;

		/// <summary>
		/// スポーンポイントパラメータ
		/// </summary>
		public SwipeSpawnPoint.SpawnParameter[]			SpawnPointParamList;
	}
}
