/*
 * Drives the battle camera in two ways. First, a small auto-scroll state machine: StartAutoCamera
 * sets the target depth m_clampScrollFront and the speed multiplier m_rampartRate and arms
 * STANDBY. UpdateAutoCamera then moves NONE → STANDBY → MOVE → NONE one step per call and slides
 * the camera along z. Second, a scripted camera sequence: StartSequence instantiates a prefab and
 * parents the main camera under its animated bone, LateUpdate blends between the saved camera pose
 * and the bone pose, and FinishSequence restores everything. The rampart list set up here fixes
 * which rampart is the front and sets the initial hidden state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class SwipeBattle : MonoBehaviour
{
	/// <summary>
	/// Seconds spent in STANDBY so far. StartAutoCamera resets it to 0, or presets it to the full
	/// standby time so that the move starts on the next update.
	/// </summary>
	float AUTO_CAMERA_STANDBY_Time;

	/// <summary>
	/// The null check uses Unity's object bool, which is also false for a king that has been
	/// destroyed.
	/// </summary>
	public void WinSeqKingMove()
	{
		SwipeKing _king = GetKing();

		if( _king )
		{
			_king.StartMovePosition();
		}
	}

	bool IsAutoCamera()
	{
		// A team battle with no forbidden area never auto-scrolls, whatever isAutoCamera says.
		if( IsTeamBattle() && ( forbiddenArea == null ) ) return false;
		
		return isAutoCamera;
	}

	void UpdateAutoCamera()
	{
		if( !IsAutoCamera() ) return;

		// While idle in a boss battle, the camera tracks a living boss along z. SetPos and the
		// tutorial check run only on frames where the boss has moved since the last follow.
		if( m_autoCameraPhase == AUTO_CAMERA_PHASE.NONE )
		{
			// ボスが生きていたらそいつのいる拠点に対応
			if( IsBossBattle() )
			{
				UnitBase boss = GetBoss( 1, false );

				if( ( boss != null ) && ( !boss.IsDead() ) )
				{
					if( m_cameraBossFollowPos != boss.TransformComponent.position )
					{
						Vector3 cam_pos = CameraScript.GetBasePos();
						// Only depth follows the boss; x and y stay at the camera's base position.
						cam_pos.z = boss.TransformComponent.position.z;
						
						CameraScript.SetPos( cam_pos );

						if( tutorial != null ) tutorial.StartCheck_CameraMove( cam_pos );
						
						m_cameraBossFollowPos = boss.TransformComponent.position;
					}
				}
			}
		}
		else if( m_autoCameraPhase == AUTO_CAMERA_PHASE.STANDBY )
		{
			// 待ち時間消化後、移動へ
			AUTO_CAMERA_STANDBY_Time += Time.deltaTime;
			// The move itself begins on the next call, because the MOVE branch is an else-if.
			if( AUTO_CAMERA_STANDBY_Time >= AutoCameraStandbyTime )
			{
				m_autoCameraPhase = AUTO_CAMERA_PHASE.MOVE;
			}
		}
		else if( m_autoCameraPhase == AUTO_CAMERA_PHASE.MOVE )
		{	
			// 規定位置まで移動
			Vector3 cam_pos = CameraScript.GetBasePos();
			// m_clampScrollFront is relative to home, so home z and the offset are added back.
			// Example: front 20, home z -5, offset 3 gives a target z of 18.
			float _clampScrollFront = m_clampScrollFront + m_posHome.z + AutoCameraOffset;
			bool isEnd = false;
			
			// The camera steps toward the target at speed × multiplier per second and ends once a
			// step reaches or passes it. Example: cam 17, target 18, speed 10, rate 1, dt 0.2
			// gives 19, which is ≥ 18, so the move ends and is snapped back to 18.
			if( _clampScrollFront > cam_pos.z )
			{
				cam_pos.z += (AutoCameraMoveSpeed * m_rampartRate) * Time.deltaTime;
				if( _clampScrollFront <= cam_pos.z ) isEnd = true;
			}
			else
			{
				cam_pos.z -= (AutoCameraMoveSpeed * m_rampartRate) * Time.deltaTime;
				if( _clampScrollFront >= cam_pos.z ) isEnd = true;
			}

			if( isEnd )
			{
				// 調整して終わり
				cam_pos.z = _clampScrollFront;
				// The multiplier drops back to 1 so that the next StartAutoCamera compares its
				// addRate against the base speed.
				m_rampartRate = 1.0f;
				
				m_autoCameraPhase = AUTO_CAMERA_PHASE.NONE;

				// 終わった際の演出
				EndMovingToNextRampart();

		        // ウェーブ進行中の移動リストに入っているユニットの移動を終了する
				SetWaveChangeMove( false );

				if( tutorial != null ) tutorial.StartCheck_WaveMoveEnd( CurrentWaveNo );
			}
			
			// SetPos runs on every MOVE frame, including the final snapped one.
			CameraScript.SetPos( cam_pos );
			
			if( tutorial != null ) tutorial.StartCheck_CameraMove( cam_pos );
		}
	}
	
	/// <summary>
	/// Standby is armed only from NONE. A call during STANDBY or MOVE only raises the speed and
	/// recomputes the target, so a running move is retargeted rather than restarted.
	/// </summary>
	public void StartAutoCamera( int addRate )
	{
		// 待ち設定
		if( m_autoCameraPhase == AUTO_CAMERA_PHASE.NONE )
		{
			if( ( forbiddenArea != null ) && ( forbiddenArea.Type == 1 ) )
			{
				// Presetting the timer to its limit skips the wait entirely when the forbidden
				// area has Type 1.
				AUTO_CAMERA_STANDBY_Time = AutoCameraStandbyTime;
			}
			else
			{
				AUTO_CAMERA_STANDBY_Time = 0;
			}

			m_autoCameraPhase = AUTO_CAMERA_PHASE.STANDBY;
		}

		// 速度変更
		if( addRate > 0 )
		{
			float newRate = 1.0f + (AutoCameraAddMoveSpeed * addRate);
			// The multiplier only ever grows during a move. Example: add speed 0.5 and addRate 2
			// give 2.0; if the current rate is 2.5, it stays 2.5.
			if( m_rampartRate < newRate )
			{
				m_rampartRate = newRate;

				// 戦闘シーケンス移行中のユニットの移動速度を変更
				CalcWaveChangeMoveUnitSpeed();
			}
		}

		// 襲名戦のみ、起点になる拠点が違う
		m_clampScrollFront = 0;
		// Battle types not matched below keep a target of 0, that is, home plus offset.
		if( IsInvasionBattle() )
		{
			UnitBase boss = GetBoss( 1, false );

			if( ( boss != null ) && ( !boss.IsDead() ) && ( boss.RampartNo == m_rampartIndex ) )
			{
				// Home and offset are subtracted here because UpdateAutoCamera adds them back, so
				// the camera ends exactly at the boss's z.
				m_clampScrollFront = boss.TransformComponent.position.z - m_posHome.z - AutoCameraOffset;
			}
			else
			{
				if( forbiddenArea.IsEnable() )
				{
					m_clampScrollFront = forbiddenArea.GetBorderline();
				}
				else
				{
					// This is the starting value for a maximum search over the remaining ramparts'
					// z; with no ramparts it stays as is.
					m_clampScrollFront = -10000;
					foreach( SwipeRampart ra in remainRampartList )
					{
						if( m_clampScrollFront < ra.TransformComponent.position.z ) m_clampScrollFront = ra.TransformComponent.position.z;
					}
				}
			}

			// 生き残っている先頭の拠点
			List<SwipeRampart> list = GetRampartList();
			SwipeRampart castleFirst = null;
			foreach( SwipeRampart rampart in list )
			{
				// The target is the first rampart in GetRampartList order that still has vitality
				// above 0.
				if( rampart.GetVitality() <= 0 ) continue;
				castleFirst = rampart;
				break;
			}
			if( castleFirst )
			{
				float tmpFront = castleFirst.TransformComponent.position.z + forbiddenArea.Offset;
				// The target is raised so that the camera reaches at least this rampart's z plus
				// the area offset.
				if( m_clampScrollFront < tmpFront ) m_clampScrollFront = tmpFront;
			}
		}
		else if( IsTeamBattle() )
		{
			if( forbiddenArea != null ) m_clampScrollFront = forbiddenArea.GetBorderline();
		}
		else if( IsBossBattle() )
		{
			// ボス倒せば移動
			UnitBase boss = GetBoss( 1, true );
			if( boss != null )
			{
				// Here the boss z is used raw, without removing home and offset.
				m_clampScrollFront = boss.TransformComponent.position.z;
			}
		}
		
	}

    void StartSequence( string path, Vector3 pos, Quaternion rot )
    {
		// If the load fails or is not a GameObject, nothing changes and any previous
		// m_sequencePrefab is left as it was.
		GameObject ps = TelretiaAssetBundle.Load( path ) as GameObject;
		if( ps )
		{
			StartSequence( ps, pos, rot );
		}
		ps = null;
    }

	void StartSequence( GameObject ps, Vector3 pos, Quaternion rot )
	{
		if( ps )
		{
			// The bone holding "Main Camera" is searched anywhere under the instance, not only
			// among its direct children.
			m_sequencePrefab = ( Instantiate( ps, pos, rot ) as GameObject );
			
			Transform bone = GetChild( m_sequencePrefab.transform, "Bone_Camera" );
			mt_Bone = bone.FindChild( "Main Camera" );
			ct_Bone = bone.FindChild( "Main Camera/Camera Component" );

			// ToArray takes a snapshot first, because reparenting removes children from ct_Bone
			// while the loop is running. The local pose is reapplied because setting parent keeps
			// the world pose.
			foreach( Transform child in ct_Bone.Cast<Transform>().ToArray() ) 
			{
				Transform root	= child;
				
				if( root.name != "Foreground Render Camera" )
				{
					Vector3 pos1 		= root.localPosition;
					Quaternion rot1		= root.localRotation;
					root.parent			= mh_Camera;
					root.localPosition	= pos1;
					root.localRotation	= rot1;
				}
			}
			
			// The bone's own camera is switched off; its clip planes and field of view are read
			// only as blend endpoints.
			ct_Bone.gameObject.SetActive( false );
			m_l3dCamera_Bone	= ct_Bone.gameObject.GetComponent<Camera>();

			m_sequenceSpeed		= m_sequenceSetSpeed;

			orginal_near		= m_commonCamera.nearClipPlane;		//演出前移動用
			bone_near			= m_l3dCamera_Bone.nearClipPlane;		//演出中移動用
			orginal_far			= m_commonCamera.farClipPlane;		//演出前移動用
			bone_far			= m_l3dCamera_Bone.farClipPlane;		//演出中移動用
			orginal_fielfOfView	= m_commonCamera.fieldOfView;		//演出前移動用
			bone_fielfOfView	= m_l3dCamera_Bone.fieldOfView;		//演出中移動用
			
			// The pose is saved before reparenting under mt_Bone. Reparenting keeps the world
			// pose, so the camera does not jump until LateUpdate starts blending.
			trans				= mh_Camera.position;				//演出前移動用
			orginalRot			= mh_Camera.rotation;				//演出前移動用
			mh_Camera.parent	= mt_Bone;
			// From here on ct_Bone and m_l3dCamera_Bone point at the real camera, so LateUpdate
			// moves the main camera rather than the disabled bone camera.
			ct_Bone				= mh_Camera;
			m_l3dCamera_Bone	= m_commonCamera;
			
			m_FadeState = 0;
		}
		else
		{
			m_sequencePrefab = null;
		}
	}
	
	/// <summary>
	/// Depth-first search that checks the node itself first and returns the first match in
	/// pre-order, or null when no node matches.
	/// </summary>
	Transform GetChild( Transform parent, string s )
	{
		if( parent.name == s ) return parent;

		foreach( Transform child in parent )
		{
			Transform ret = GetChild( child, s );
			if( ret != null ) return ret;
		}
		return null;	// ない場合Null返す
		
	}
	
	void LateUpdate()
	{
		if( m_sequencePrefab )
		{
			switch( m_FadeState )
			{
			case 0:
			// 演出開始時間の計算
			if( m_sequencePrefab.animation[ m_sequencePrefab.animation.clip.name ].time >= SEQ_START_Time )
			{
				if( m_sequenceSpeed > 0 )
				{
					float _move_ratio = m_sequenceSpeed / m_sequenceSetSpeed;

					ct_Bone.position = Vector3.Lerp( mt_Bone.position, 		trans, 		 _move_ratio );
					ct_Bone.rotation = Quaternion.Lerp( mt_Bone.rotation,		orginalRot,	 _move_ratio );
					m_l3dCamera_Bone.fieldOfView = Mathf.Lerp( bone_fielfOfView,		orginal_fielfOfView,	_move_ratio );
					m_l3dCamera_Bone.nearClipPlane = Mathf.Lerp( bone_near,			orginal_near,		_move_ratio );
					m_l3dCamera_Bone.farClipPlane = Mathf.Lerp( bone_far,			orginal_far,			_move_ratio );

					m_sequenceSpeed -= Time.deltaTime;

					// リム光保護用にコピーしておくなどの措置を施す。
					m_MainCamera.fieldOfView = m_l3dCamera_Bone.fieldOfView;
					m_MainCamera.nearClipPlane = m_l3dCamera_Bone.nearClipPlane;
					m_MainCamera.farClipPlane = m_l3dCamera_Bone.farClipPlane;
				}
				else
				{
					m_FadeState ++;
					// The countdown is reloaded with the end duration for the blend back in state
					// 2.
					m_sequenceSpeed = m_sequenceEndSpeed;
				}
			}
			break;
			
			case 2:
			// 演出終了時間の計算
			if( m_sequencePrefab.animation[ m_sequencePrefab.animation.clip.name ].time >= SEQ_END_Time )
			{
				if( m_sequenceSpeed > 0 )
				{
					float _move_ratio = m_sequenceSpeed / m_sequenceEndSpeed;

					ct_Bone.position = Vector3.Lerp( trans, 		   mt_Bone.position, 		_move_ratio );
					ct_Bone.rotation = Quaternion.Lerp( orginalRot,      mt_Bone.rotation,	  _move_ratio );
					m_l3dCamera_Bone.fieldOfView = Mathf.Lerp( orginal_fielfOfView,   bone_fielfOfView,	   _move_ratio );
					m_l3dCamera_Bone.nearClipPlane = Mathf.Lerp( orginal_near,        bone_near,	 _move_ratio );
					m_l3dCamera_Bone.farClipPlane = Mathf.Lerp( orginal_far,		  bone_far,	_move_ratio );

					m_sequenceSpeed -= Time.deltaTime;

					// リム光保護用にコピーしておくなどの措置を施す。
					m_MainCamera.fieldOfView = m_l3dCamera_Bone.fieldOfView;
					m_MainCamera.nearClipPlane = m_l3dCamera_Bone.nearClipPlane;
					m_MainCamera.farClipPlane = m_l3dCamera_Bone.farClipPlane;
				}
				else
				{
					m_FadeState ++;
				}
			}
			break;
			}
		}
	}

	void FinishSequence()
	{
		if( m_sequencePrefab )
		{
			// Destroy is deferred to the end of the frame, so childCount and the indices stay
			// stable during this loop. Only the children moved in by StartSequence go away.
			mh_Camera.parent = mainCameraObj.transform;
			for( int i = 0; i < mh_Camera.childCount; i ++ )
			{
				if( mh_Camera.GetChild( i ).name != "Foreground Render Camera" )
				{
					Destroy( mh_Camera.GetChild( i ).gameObject );
				}
			}
			
			// Both cameras get their pre-sequence clip planes and field of view back, undoing the
			// per-frame copies made in LateUpdate.
			m_commonCamera.nearClipPlane = orginal_near;
			m_commonCamera.farClipPlane = orginal_far;
			m_commonCamera.fieldOfView = orginal_fielfOfView;

			m_MainCamera.nearClipPlane = orginal_near;
			m_MainCamera.farClipPlane = orginal_far;
			m_MainCamera.fieldOfView = orginal_fielfOfView;

			mh_Camera.position = trans;
			mh_Camera.rotation = orginalRot;
			
			m_sequencePrefab.SetActive( false );
			GameObject.Destroy( m_sequencePrefab );
			m_sequencePrefab = null;
		}
	}

	
	void EndTagSequence()
	{
	}
	
	public void TagEvent( GameObject go, string msg )
	{
		Debug.Log( "Call Tag Event " + go.name + ":" + msg );

		// +で分けて複数処理に対応
		string[] _msgs = msg.Split( '+' );
		// Splitting on '+' lets one tag carry several messages, for example "End+Hit".
		foreach( string __msg in _msgs )
		{
			if( __msg == "End" )
			{
				EndTagSequence();
			}
			else if( __msg == "Hit" )
			{
			}
		}
	}
	
	public void SetMapSize( float _nearSide )
	{
		m_mapNearSide = _nearSide;
	}
	
	public bool IsMapOut( Vector3 scrPos )
	{
		// The bounds are exclusive: a point lying exactly on an edge counts as out of the map.
		if( ( scrPos.x >= m_mapRight ) || ( scrPos.x <= m_mapLeft ) || ( scrPos.z >= m_mapBack ) || ( scrPos.z <= m_mapNearSide ) )
		{
			return true;
		}
		return false;
	}

	void InitRampartList()
	{
		SwipeRampart[] list = FindObjectsOfType( typeof( SwipeRampart ) ) as SwipeRampart[];

		remainRampartList.Clear();
		foreach( SwipeRampart ra in list )
		{
			remainRampartList.Add( ra );
		}

		// 必要に応じてソート
		List<SwipeRampart> sortList = remainRampartList;

		// 戦闘の配置に対応
		sortList.Sort( ( a, b ) =>
		{
			// The sort is by descending z with a rounded-up difference. Example: b.z - a.z of 0.3
			// gives 1, but -0.5 gives 0, so ramparts less than one unit apart may compare as
			// equal.
			return Mathf.CeilToInt( b.transform.position.z - a.transform.position.z );
		} );

		// sortList is the same list object, so after the in-place sort element 0 is the rampart
		// furthest along z.
		m_rampartIndex = remainRampartList[ 0 ].RampartNo;
		m_warnningStateCounter = remainRampartList.Count;
		m_CurrentBoss = null;

		// 襲名戦の場合、先頭城にボスを配置（先頭からオブジェクトが存在する位置を検索）
		InitBoss( m_BossList.FirstOrDefault( a => a.RampartNo == m_rampartIndex ), 0 );
	}

	void InitInvasion()
	{
		foreach( SwipeRampart ra in remainRampartList )
		{
			ra.InitDefenseSkill();

			if( IsPvP() )
			{
				// RampartNo is treated as 1-based here. Example: max vitality 1234.6 rounds to
				// 1235; with hp 1000 the extra hp is 235.
				problemData.source[ ra.RampartNo - 1 ].additionalHp = Mathf.RoundToInt( ra.GetMaxVitality() ) - problemData.source[ ra.RampartNo - 1 ].hp;
			}

			// 一時的に非表示にする
			SetRampartObjEnable( ra.RampartNo, false );
		}

		// 襲名戦の最初に指定があれば地形を切り替える
		ChangeInvasionBattleType( remainRampartList[ 0 ].mBattleType, true );
	}

	void SetRampartObjEnable( int rampartNo, bool flag )
	{
		// 地形含めてenable切り替えると見えなくなる
		int no = rampartNo;
		List<UnitBase> list = GetUnitList( ( l ) => 
		{
			// Only living side-1 units stationed at this rampart are toggled, and the ramparts
			// themselves are excluded.
			return ( l.PlayerNumber == 1 ) && ( !l.IsDead() ) && ( !l.IsRampart() ) && ( l.RampartNo == no );
		} );
		
		foreach( UnitBase u in list )
		{
			u.SetEnable( flag );
		}
		
		// 城の影とかSEとかを表示制御する（カメラ外のSEとかを切りたい）
		List<SwipeRampart> rampartList = GetRampartList();
		foreach( SwipeRampart ra in rampartList )
		{
			// Only the first rampart with a matching number is toggled.
			if( ra.RampartNo == no )
			{
				ra.SetStationUnitEnable( flag );
				break;
			}
		}
	}
	
	// [ 神 ]クラッシュした時に呼ばれる
	public void CrashedRampart()
	{
		// In a boss battle the rampart advances only when there is no boss or the boss is dead; in
		// other battles it always advances.
		if( IsBossBattle() )
		{
			// ボス倒していない場合は落ちない
			SwipeCharBase boss = GetBoss( 1, false );
			if( ( boss == null ) || ( boss.IsDead() ) )
			{
				NextRampart();
			}
		}
		else
		{
			NextRampart();
		}
	}
}
