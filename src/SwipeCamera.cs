/*
 * Moves and zooms a battle camera from touch input: one finger drags the view across the ground,
 * two fingers pinch to zoom by field of view or by moving along the view direction, and a released
 * drag coasts for 0.3 seconds. FixedUpdate drives this. GetTouchPos turns the finger into a ground
 * point, and UpdateLastHit applies each move, then pulls the camera back so the ground under the
 * screen centre stays inside MovableRect. Awake can load a developer pose from a persistent holder
 * object.
 */
using UnityEngine;

//
//  スワイプ移動のカメラ処理
//
public class SwipeCamera : MonoBehaviour {
	private const float ZOOM_DEGREE_SPEED_RADIO				= 29.94012f;	// ズーム速度（変えるとズームがおかしくなるので数値で開けてます）
	private const float ZOOM_DEGREE_SPEED_RADIO_K			= ZOOM_DEGREE_SPEED_RADIO * 1000.0f;
	private const float FOV_MIN								= 0.1f;	// 最小値（FOV値）
	private const float FOV_MAX								= 170f;	// 最大値（FOV値）
	public float MinZoomDist								= 20f;	// ズームの下限値
	public float MaxZoomDist								= 200f;	// ズームの上限値
	public float ZOOM_SPEED									= 5.988024f;	// ズーム速度
	public float MOUSE_ZOOM_SPEED							= 4191.6167f;	// マウスズーム速度

	public float MoveMinX									= -50.0f;	// 移動範囲（ｘ下限）
	public float MoveMaxX									= 50.0f;	// 移動範囲（ｘ上限）
	public float MoveMinZ									= -50.0f; // 移動範囲（ｚ下限）
	public float MoveMaxZ									= 50.0f; // 移動範囲（ｚ上限）
	// 移動範囲をまとめて(xがｘ、yがｚ)
	public Rect MovableRect {
		// The X bounds map to the rect's x and the Z bounds to its y; the defaults give Rect(-50,
		// -50, 100, 100).
		get { return new Rect(MoveMinX, MoveMinZ, MoveMaxX - MoveMinX, MoveMaxZ - MoveMinZ); }
		set { MoveMinX = value.xMin; MoveMaxX = value.xMax; MoveMinZ = value.yMin; MoveMaxZ = value.yMax; }
	}
	
	private int						_ground_layerMask;
	public bool isFOVZoom;

	private Transform				_mainCameraTransform;
	private Vector3					_curFirstTouchPos;
	private Vector3					_curFirstTouchPosPrev;
	private Vector3					_mouseMove;
	private Vector3					_mouseMovePrev;
	private bool					_firstTouchFlg;
	private bool					_mouseFlg;
	private bool					_oneTouch;
	private float					_touchOutedTime;
	private float					_zoomTime;
	private float					_zoomLastDistance;
	private bool					_isTouching;
	private Vector2					_zoomBackTouchPositions;// 未使用
	
	private bool					_is_hit_last;
	
	//範囲指定取ってきた
	private RaycastHit				_hit							= new RaycastHit();
	
	private GUI_Battle_Properties	_gui_battle;
	
	// 移動前のカメラ位置
	private Vector3					_camPosBase			= Vector3.zero;
	private Vector3					_basePosition		= Vector3.zero;
	private Vector3					_offsetPos			= Vector3.zero;
	private Quaternion				_offsetRot			= new Quaternion();//Can display the camera at the place which I want.

	public float					StartZoomOffs;
	public Camera					ForegroundRenderCamera;
	public bool DebugDisp;	// デバッグ用		表示/非表示 切替
	
	///////////////DevModeData////////////////
	
	private Vector3					devmodeWorPos	= new Vector3(0, 0, 0);
	private Vector3					devmodeRotPos	= new Vector3(27f, 216f, 0f);
	private float					devmodeSize		= 13f;
	private bool					_is_enabled;

	public bool						DevCameraSettingMenu;	// 開発用カメラパラメータ設定 有効/無効 切替

	private bool					_showModeMenu		= false;
	private TelretiaDataHolder			mData;

	void Awake()
	{
		Component		cameraHight = gameObject.AddComponent<CameraAutoSize>();
		Destroy(cameraHight);
		cameraHight = null;
		
		// デバッグフラグは専用オブジェクトから貰ってくる
		{
			GameObject		stayproc = GameObject.Find("StayProc");
			if(stayproc != null) {
				TelretiaStayProc			telretia_stay_proc = stayproc.GetComponent<TelretiaStayProc>();
				if(telretia_stay_proc != null){
					DevCameraSettingMenu	= telretia_stay_proc.IsDevCamMenu();	//アプリケーション開始時に、debugでのみ有効になる機能を実行形式に渡す
				}
			}
		}
				
		// Bit mask with only the Ground layer set, so every raycast here hits only ground
		// colliders.
		_ground_layerMask		= 1 << LayerMask.NameToLayer("Ground");
		
		// Moves act on the object named Main Camera, while rays are cast from Camera.main; the Set
		// methods move this object's own transform instead.
		_mainCameraTransform	= GameObject.Find("Main Camera").transform;
		
		// ダミーオブジェクトを置く場所がないのでＺに加算
		if(DevCameraSettingMenu) {
			_mainCameraTransform.Translate(_mainCameraTransform.forward * StartZoomOffs, Space.World);
		}
		
		// 遷移前のカメラの情報を設定
		_basePosition				= transform.position;
		
		GameObject					guiObj = GameObject.Find("GUI_Battle_Prefab");
		if(guiObj != null) {
			_gui_battle				= guiObj.GetComponent<GUI_Battle_Properties>();
		}

		if(DevCameraSettingMenu) {
			GameObject		devparam = GameObject.Find("DevCamParam");
			if(devparam == null) {
				devparam			= new GameObject("DevCamParam");	// 空オブジェクトを生成
				DontDestroyOnLoad(devparam);							// シーンを遷移しても破棄されないようにする(実機では必要無い)
				
				mData				= devparam.AddComponent<TelretiaDataHolder>();
			}
			else {
				mData				= devparam.GetComponent<TelretiaDataHolder>();
			}
			
			// データは有った
			if(mData != null) {
				// Keys missing from the holder leave the defaults above in place; SetDevCamParam
				// applies the pose only when a holder was found or made.
				float		kakutei;
				
				if(mData.Get("DevCamPosX", out kakutei)){
					devmodeWorPos.x		= kakutei;
				}
				if(mData.Get("DevCamPosY", out kakutei)){
					devmodeWorPos.y		= kakutei;
				}
				if(mData.Get("DevCamPosZ", out kakutei)){
					devmodeWorPos.z		= kakutei;
				}
				
				if(mData.Get("DevCamRotX", out kakutei)){
					devmodeRotPos.x		= kakutei;
				}
				if(mData.Get("DevCamRotY", out kakutei)){
					devmodeRotPos.y		= kakutei;
				}
				if(mData.Get("DevCamRotZ", out kakutei)){
					devmodeRotPos.z		= kakutei;
				}
				
				if(mData.Get("DevCamSize", out kakutei)){
					devmodeSize			= kakutei;
				}
				
				SetDevCamParam();
			}
		}
	}
	
	void Start()
	{
		_firstTouchFlg		= false;
		_mouseFlg			= false;
		_zoomTime			= 0.0f;
		_oneTouch			= false;
	}
	
	/// <summary>
	/// Stores the pre-move position in _camPosBase so zoom can roll back, and leaves _hit and
	/// _is_hit_last for the caller to read.
	/// </summary>
	private void UpdateLastHit(Vector3 moveVec)
	{
		// 移動前の位置を退避してから移動
		_camPosBase			= _mainCameraTransform.position;
		_mainCameraTransform.Translate(moveVec, Space.World);
		
		// 移動後に画面中央が範囲外に出ていれば範囲内に戻す
		Ray		_tmp_ray	= Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));
		_is_hit_last		= Physics.Raycast(_tmp_ray, out _hit, float.PositiveInfinity, _ground_layerMask);
		if(_is_hit_last) {
			bool	is_translate	= false;
			Vector3	calc_bound		= Vector3.zero;
			
			// 最小値と最大値の計算
			if(_hit.point.x < MoveMinX) {
				// Shifts by the overshoot: a hit at x = 55 with MoveMaxX 50 gives -5, moving the
				// camera 5 back so the centre lands on the edge; y is never changed.
				calc_bound.x	= MoveMinX - _hit.point.x;
				is_translate	= true;
			}
			else if(_hit.point.x > MoveMaxX) {
				calc_bound.x	= MoveMaxX - _hit.point.x;
				is_translate	= true;
			}
			
			if(_hit.point.z < MoveMinZ) {
				calc_bound.z	= MoveMinZ - _hit.point.z;
				is_translate	= true;
			}
			else if(_hit.point.z > MoveMaxZ) {
				calc_bound.z	= MoveMaxZ - _hit.point.z;
				is_translate	= true;
			}
			
			// ヒットコライダー内に範囲があるか
			if(is_translate) {
				_mainCameraTransform.Translate(calc_bound, Space.World);
			}
		}
	}
	
	void FixedUpdate ()
	{
		// Branch order matters: live touches first, then the 0.1 s grace after a pinch, then the
		// one-frame release, then coasting; the last three also run when disabled.
		if(_is_enabled == true && 0 < Input.touchCount) {
			/////////// CalculatePostion //////////
			
			GetTouchPos();
			
			////////// For Last bound hit ////////////
			
			UpdateLastHit(_mouseMove);
			
			/////////// CalculateZoom ///////////
			
			if(Input.touchCount >= 2) {
				
				Touch	touch0		= Input.GetTouch(0);
				Touch	touch1		= Input.GetTouch(1);
				
				if(touch0.phase != TouchPhase.Ended &&
				   touch0.phase != TouchPhase.Canceled &&
				   touch1.phase != TouchPhase.Ended &&
				   touch1.phase != TouchPhase.Canceled)
				{
					float	Distance	= (touch0.position - touch1.position).magnitude;
					
					// A zero distance marks the first pinch frame, which only records the span.
					if(_zoomLastDistance != 0.0f){
						if(touch0.phase == TouchPhase.Moved 
						   || touch1.phase == TouchPhase.Moved) {
							if(isFOVZoom) {
								// Spreading the fingers narrows the view: 10 pixels wider over
								// 0.02 s lowers FOV by about 6 degrees, clamped to 0.1 to 170.
								Camera.main.fieldOfView = Mathf.Clamp ( Camera.main.fieldOfView - (Distance-_zoomLastDistance)*ZOOM_DEGREE_SPEED_RADIO*Time.deltaTime, FOV_MIN, FOV_MAX );
							}
							else {
								// Positive when spreading, so the camera moves forward: 10 pixels
								// over 0.02 s gives about 1.2 units.
								float ratio				= (Distance - _zoomLastDistance) * ZOOM_SPEED * Time.deltaTime;
								UpdateLastHit(_mainCameraTransform.forward * ratio);
								
								if(_is_hit_last) {
									// ズーム距離の制限
									if(_hit.distance < MinZoomDist) {
										// Too close: the camera backs off by the shortfall, e.g.
										// 15 from the ground with MinZoomDist 20 moves 5 back; the
										// far case moves forward by the excess.
										ratio	= -(MinZoomDist-_hit.distance);
										UpdateLastHit(_mainCameraTransform.forward*ratio);
									}
									else if(_hit.distance > MaxZoomDist) {
										ratio	= (_hit.distance - MaxZoomDist);
										UpdateLastHit(_mainCameraTransform.forward*ratio);
									}
								}
								else {
									// A zoom that leaves no ground under the centre is undone by
									// restoring the pre-move position.
									_mainCameraTransform.position	= _camPosBase;// 移動前の位置に戻す
								}
							}
						}
					}
					
					_zoomLastDistance			= Distance;
				}
				
				// Pinching zeroes the drag step and stops coasting; _oneTouch with _zoomTime 0.1
				// keeps _zoomLastDistance for 0.1 s after all fingers lift before clearing it.
				_mouseMove						= Vector3.zero;
				_mouseFlg						= false;
				_oneTouch						= true;
				_touchOutedTime					= 0.0f;
				_zoomTime						= 0.1f;
			}
			else {
				// A single finger ends any pinch at once, so the next pinch starts with a fresh
				// span.
				_oneTouch						= false;
				_zoomLastDistance				= 0.0f;
			}
			
			UpdateGUI();
		}
		else if(_oneTouch){
			_zoomTime							-= Time.deltaTime;
			
			if(_zoomTime <= 0.0f) {
				_oneTouch						= false;
				_zoomLastDistance				= 0.0f;
			}
		}
		else if(_firstTouchFlg) {
			// On the first frame with no touches after a drag, applies the last step once more and
			// arms a 0.3 s coast.
			_firstTouchFlg						= false;
			_mouseFlg							= true;
			_touchOutedTime						= 0.3f;
			UpdateLastHit(_mouseMove);
		}
		else if(_mouseFlg) {
			_touchOutedTime						-= Time.deltaTime;
			
			if(_touchOutedTime <= 0.0f) {
				_mouseFlg						= false;
			}
			else {
				// The step is the averaged speed times frame time, scaled by the time left: at
				// 0.15 s it moves at half speed, and the speed also decays by its own frame
				// fraction.
				UpdateLastHit(_mouseMovePrev * (_touchOutedTime/0.3f) * Time.deltaTime);
				_mouseMovePrev					-= _mouseMovePrev * Time.deltaTime;
			}
		}
	}
	//Update First Touch Point
	
	private void GetTouchPos()
	{
		Vector3		pos					= Input.mousePosition;
		
		// マウスは別の処理を経由する
		Ray _tmp_ray = Camera.main.ScreenPointToRay(pos);
		RaycastHit	hit;
		////////// 接地判定取れず
		if(!Physics.Raycast(_tmp_ray, out hit, float.PositiveInfinity, _ground_layerMask)) {
			// Over no ground, nothing updates and _mouseMove keeps the previous step.
			return;
		}
		
		////////// マウスの再開地点を指定
		_curFirstTouchPos					= hit.point;
		
		bool prevIsTouchTwice				= _isTouching;
		
		if(1 < Input.touchCount) {
			_isTouching						= true;
		}
		else {
			_isTouching						= false;
		}
		
		////////// マウスの座標を取ってくる
		if(!_firstTouchFlg || prevIsTouchTwice != _isTouching) {
			// The anchor resets on the first touch and whenever the touch count crosses between
			// one and several, so adding or lifting a finger does not jump the camera.
			_curFirstTouchPosPrev			= _curFirstTouchPos;
			_firstTouchFlg					= true;
		}
		
		////////// 移動量
		_mouseMove							= _curFirstTouchPosPrev - _curFirstTouchPos;
		// Height is dropped so drags stay horizontal; the speed that follows averages this frame's
		// step per second with the previous value, e.g. 0.2 over 0.02 s is 10, and with 6 before
		// it gives 8.
		_mouseMove.y						= 0.0f;
		
		////////// 移動速度（前回との平均）
		_mouseMovePrev						= (_mouseMove / Time.deltaTime + _mouseMovePrev) * 0.5f;
	}
	
	public	void SetEnabled(bool newState)
	{
		_is_enabled			= newState;
	}
	
	public	void ToggleEnabled()
	{
		_is_enabled			= !_is_enabled;
	}
	
	public	bool GetEnabled()
	{
		return _is_enabled;
	}
	
	/// <summary>
	/// This object's position is always rebuilt as base plus offset, so SetOffsetPos, SetPos and
	/// TranslatePos each change one part and keep the other.
	/// </summary>
	public void SetOffsetPos(Vector3 offsetPos)
	{
		this._offsetPos		= offsetPos;
		this.transform.position			= _basePosition + _offsetPos;
	}
	
	public void SetPos(Vector3 initPos)
	{
		this._basePosition	= initPos;
		this.transform.position			= _basePosition + _offsetPos;
	}
	
	public Vector3 GetOffsetPos()
	{
		return _offsetPos; 
	}
	
	public Vector3 GetBasePos()
	{
		return _basePosition;
	}
	
	public	void SetOffsetRot(Vector3 rot)
	{
		_offsetRot.eulerAngles	= rot;
		transform.rotation	= _offsetRot;
	}
	
	public void TranslatePos(Vector3 vect)
	{
		_basePosition					+= vect;
		this.transform.position			= _basePosition + _offsetPos;
	}
	
	void AddLog(string str)
	{
	}
	
	/////////// debugで初めて呼ばれる
	void SetDevCamParam(){
		// サイズとポジションを設定する
		Camera.main.orthographic		= true;
		// Both cameras become orthographic with one shared size.
		Camera.main.orthographicSize	= devmodeSize;
		ForegroundRenderCamera.orthographic		= true;
		ForegroundRenderCamera.orthographicSize	= devmodeSize;
		SetOffsetPos(devmodeWorPos);
		SetOffsetRot(devmodeRotPos);
	}
	
	private void UpdateGUI()
	{
		if(_gui_battle != null) {
			_gui_battle.UpdateDamagePop();
		}
	}
	
	// タッチ状態を強制終了
	public void ForceTouchEnd()
	{
		// Clears the release frame and the coast time, so a running coast stops on its next frame.
		_firstTouchFlg		= false;
		_touchOutedTime		= 0.0f;
	}
}
