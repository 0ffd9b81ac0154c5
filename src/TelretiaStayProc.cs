/*
 * Keeps one persistent object alive across scenes and drives scene changes through a small state
 * machine. ChangeScene records the target state, may start a server exchange for city or
 * quest-battle entry, and pushes a wait state. Update then polls: once the exchange is done it
 * shows the loading overlay, tears down the old GUI and troops in the overlay's fade callback, and
 * loads the scene. For city and battle targets it waits until CityMain or SwipeBattle reports
 * initialized before removing the overlay. Only one previous state is kept, so each wait state
 * pops back to the target set by ChangeScene. The class also swaps sound players, runs Lobi screen
 * recording, and schedules or cancels local notifications on pause and resume.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using Ionic.Zlib;
using System.Reflection;
using UnityEngine;
using Share;
using Kayac.Lobi.SDK;

public partial class TelretiaStayProc : SingletonMonoBehaviour<TelretiaStayProc> {

	public enum TelretiaBattleMode {
		Quest,
		Quest_Boss,
		PvP,
	};

	public enum SceneType {
		City,
		Battle,
		Prologue,
		Download,
		Title,
	};

	/// <summary>
	/// Internal state read by Update. The Wait* values are transient: they are entered with
	/// PushStat or set directly and left with PopStat. The other values are targets set by
	/// ChangeScene, and Update leaves them alone.
	/// </summary>
	enum TelretiaStat {
		None,
		Title,
		City,
		Battle,
		WaitFade,
		WaitLoadCoroutine,
		WaitLoad,
		WaitLoadBattle,
		WaitLoadCity,
		Prologue,
		Download,

		DevTitle,
	};

	TelretiaStat curStat = TelretiaStat.None;

	int devIndex = -1;
	SceneType curSceneType = SceneType.Title;

	string[] citySceneNames = {
		"City_RS",
	};

	string[] devGuardianModels = {
		"Wyvern",
	};

	int[] devGuardianHp = {
		3000,
	};

	/// <summary>
	/// Development unit ids. devDefenseSlots holds indexes into this table, with -1 meaning an
	/// empty slot.
	/// </summary>
	int[] devUnits = {
		0,2,4,6,
		18,19,21,23,24,25,26,27,28,29,30,31,
	};

	int[] devDefenseSlots = new int[] { -1, -1, -1, -1, -1 };



	/// <summary>
	/// The state restored by PopStat. It holds a single entry, so a second PushStat before a
	/// PopStat overwrites the first saved state.
	/// </summary>
	TelretiaStat prevStat;
	bool sysPaused = false;
	/// <summary>
	/// With sysPausePending, SetSysPause needs two calls before sysPaused turns on.
	/// </summary>
	bool sysPausePending = false;

	int counter0 = 0;
	int counter1 = 0;
	int counter2 = 0;
	bool newViewMode = false;

	bool developmentMode = false;

	bool developmentMenu = false;
	float waitTimer = 0;

	public TelretiaDataHolder dataHolder;

	TelretiaSceneLoader sceneLoader;

	public GameObject LoadGUI;
	public UIAtlas iconAtlas;
	bool devCamMenu = false;
	public string DevelopBoss;

	BossData bossData { get { return GameDataHolder.Instance.BossData; } }
	GameData gameData { get { return GameDataHolder.Instance.GameData; } }
	GameData data { get { return gameData; } }

	int stepCount = 0;
	/// <summary>
	/// Gates read by the WaitLoadCoroutine case. Loading begins once serverCommDone and atlasReady
	/// are both true, and loadStarted keeps it from starting twice while the overlay fades in.
	/// </summary>
	bool serverCommDone = false;
	bool atlasReady = false;
	bool loadStarted = false;
	/// <summary>
	/// Scene name chosen by ChangeScene and loaded later from the overlay's fade callback.
	/// </summary>
	string nextSceneName;

	public GameObject loadProgressObject = null;
	LoadProgress loadProgress;

	public int paramValue;
	public SwipeBattle.ButtonParameter[] buttonParameters;

	int devSelectA = -1;
	int devSelectB = -1;

	bool guardianLoaded = false;
	Share.GuardianData[] guardianDatas;

	public int paramA = 0;
	public int paramB = 0;
	public int stageIndex = 0;
	public int paramC = 0;
	int paramD = 0;
	public int paramE = 0;

	TelretiaBattleMode battleMode = TelretiaBattleMode.Quest;
	public TelretiaBattleMode GetBattleMode() { return battleMode; }
	public void SetBattleMode( TelretiaBattleMode mode ) { this.battleMode = mode; }

	public DebugCommands debugCommands;

	public int adminValue0 = 0;
	public int adminValue1 = 0;
	public int adminValue2 = 0;
	public int adminValue3 = 0;
	public int adminValue4 = 0;
	public string assemblyVersion = "";

	public bool initialized = false;

	GUI_TroopsIconAtlasMgr troopsIconAtlasMgr;

	public bool lobiRecordingEnabled = false;
	public bool isLobiRecording = false;
	public bool lobiRecordingStopped = false;
	bool isShowLoadingProgress = false;
	GUIStyle guiStyle;

	bool hideLoadingNote = false;
	bool skipServerComm = false;
	bool isForceDownload = false;
	bool optionFlag = false;

	/// <summary>
	/// Passed to LoadProgress.SetVisibleNote when the overlay is created. ChangeScene resets it to
	/// true and then clears it for most targets.
	/// </summary>
	bool visibleNote = true;

	public int pvpTargetIndex = -1;

	public List<SwipeBattle.PvPDefenseParameter> pvpDefenseParameters = new List<SwipeBattle.PvPDefenseParameter>();
	public int pvpDefenseIndex = -1;
	int pvpSelectA = -1;
	int pvpSelectB = -1;

	string adminInput0 = "99999999";
	string adminInput1 = "1000000";
	string adminInput2 = "60";
	string adminInput3 = "1000";
	string adminInput4 = "10000";

	public bool debugGuiVisible = true;
	Color debugTextColor = Color.black;

	public static bool globalFlag = false;

	public bool HideLoadingNote {
		get { return hideLoadingNote; }
		set { hideLoadingNote = value; }
	}

	public bool SkipServerComm {
		get { return skipServerComm; }
		set { skipServerComm = value; }
	}

	/// <summary>
	/// Stored in PlayerPrefs so it survives restarts. Unity's GetInt returns 0 while the key is
	/// absent, and each set writes to disk at once with Save.
	/// </summary>
	public int TutorialStep {
		get { return PlayerPrefs.GetInt("TutorialStep"); }
		set {
			PlayerPrefs.SetInt("TutorialStep", value);
			PlayerPrefs.Save();
		}
	}

	public bool IsForceDownload {
		get { return isForceDownload; }
		set { isForceDownload = value; }
	}

	public bool OptionFlag {
		get { return optionFlag; }
		set { optionFlag = value; }
	}

	/// <summary>
	/// Drops all asset bundle objects and then loads the Default scene directly, bypassing
	/// ChangeScene and the state machine.
	/// </summary>
	public void Restart() {
		SingletonMonoBehaviour<TelretiaAssetBundle>.instance.RemoveObjAll(false);
		StartLoadScene("Default");
	}

	protected override void ChildAwake() {
		// A second copy finds the existing instance already initialized and destroys itself, so
		// the helper objects below are created only once.
		if (SingletonMonoBehaviour<TelretiaStayProc>.instance.initialized) {
			Destroy(gameObject);
			return;
		}
		initialized = true;

		FrameRate.Set(FPS.BASIC);

		// The loader and online helper objects are marked DontDestroyOnLoad so they persist
		// through every scene change this class performs.
		GameObject go = new GameObject("AssetBundleLoader");
		go.AddComponent<TelretiaAssetBundle>();
		DontDestroyOnLoad(go);

		go = new GameObject("TelretiaOnlineProc");
		go.AddComponent<TelretiaOnlineProc>();
		DontDestroyOnLoad(go);

		// Uses the atlas manager on the GUI root when one exists; otherwise it adds its own copy
		// to this object.
		if (Gui.Root.Instance == null) {
			troopsIconAtlasMgr = gameObject.AddComponent<GUI_TroopsIconAtlasMgr>();
		} else {
			troopsIconAtlasMgr = Gui.Root.Instance.GetComponent<GUI_TroopsIconAtlasMgr>();
		}

		gameObject.AddComponent<BackObserver>();
	}

	void Start() {

		Input.multiTouchEnabled = false;

		Camera.main.GetComponent<Fade>().Standby();

		GameObject soundplayer = Instantiate(TelretiaAssetBundle.Load("Sound/SoundPlayerPrefabTitle")) as GameObject;

		OptionData.Init();

		assemblyVersion = DispAssembly();

		DontDestroyOnLoad(this);
		sysPaused = true;
		HideLoadingNote = false;
		SkipServerComm = false;
	
		// Starts in DevTitle, which Update treats as idle until ChangeScene is called.
		curStat = TelretiaStat.DevTitle;

		Camera.main.GetComponent<Fade>().Standby();
		Camera.main.GetComponent<Fade>().FadeOut(2.0f);

		dataHolder = GetComponent<TelretiaDataHolder>();

		SoundPlayer.instance.SetBGMMasterVolume(OptionData.GetBGMVol());
		SoundPlayer.instance.SetSEMasterVolume(OptionData.GetSEVol());
		SoundPlayer.instance.Init(SoundPlayer.VOLUME_TYPE.TITLE);

		GUI_Title_Properties gt = UnityEngine.GameObject.FindObjectOfType<GUI_Title_Properties>();
		if (gt != null) {
			gt.bStarted = true;
		}

		// Local notifications left from an earlier session are cancelled by the ids stored under
		// each key, and the keys are cleared.
		if (SELDANOR.Save.chkKV("NotificationSpan")) {
			string push = SELDANOR.Save.getKV("NotificationSpan");
			SELDANOR.Notification.cancelLocalNotification(push);
			SELDANOR.Save.clrKV("NotificationSpan");
		}
		if (SELDANOR.Save.chkKV("NotificationPopulationMax")) {
			string push = SELDANOR.Save.getKV("NotificationPopulationMax");
			SELDANOR.Notification.cancelLocalNotification(push);
			SELDANOR.Save.clrKV("NotificationPopulationMax");
		}
		if (SELDANOR.Save.chkKV("NotificationVsMedalMax")) {
			string push = SELDANOR.Save.getKV("NotificationVsMedalMax");
			SELDANOR.Notification.cancelLocalNotification(push);
			SELDANOR.Save.clrKV("NotificationVsMedalMax");
		}
		if (SELDANOR.Save.chkKV("NotificationStaminaMax")) {
			string push = SELDANOR.Save.getKV("NotificationStaminaMax");
			SELDANOR.Notification.cancelLocalNotification(push);
			SELDANOR.Save.clrKV("NotificationStaminaMax");
		}

		if (SELDANOR.Save.chkKV("PlanProductStartTime")) {
			string push = SELDANOR.Save.getKV("PlanProductStartTime");
			SELDANOR.Notification.cancelLocalNotification(push);
			SELDANOR.Save.clrKV("PlanProductStartTime");
		}
		if (SELDANOR.Save.chkKV("PlantProduct")) {
			string push = SELDANOR.Save.getKV("PlantProduct");
			SELDANOR.Notification.cancelLocalNotification(push);
			SELDANOR.Save.clrKV("PlantProduct");
		}
	}

	void Update() {

		// Only the wait states do work here. The target states and the idle states pass through.
		switch (curStat) {

		case TelretiaStat.None:
			break;

		case TelretiaStat.DevTitle:
			break;

		case TelretiaStat.City:
			break;

		case TelretiaStat.Battle:
			break;

		// WaitFade returns to the saved state on its next frame.
		case TelretiaStat.WaitFade:
			PopStat();
			break;

		case TelretiaStat.WaitLoadCoroutine:
			// Example: when entering the city, serverCommDone turns true once
			// SetupPlayerProperties reports OK. On that frame the overlay is created, and
			// loadStarted blocks a second overlay while the fade runs.
			if (serverCommDone && atlasReady && !loadStarted) {
				loadStarted = true;
				// The teardown runs in the overlay's fade callback, so old troops, GUI prefabs,
				// shared textures and the city are destroyed behind the overlay. curStat is set
				// directly rather than pushed, so prevStat still holds the target from
				// ChangeScene.
				StartLoadingProgress(()=>{
					TroopsPool.Single.destroyTroops();
					TroopsPool.Single.SwipeBattle = null;

					Gui.Root.Instance.destroyPrefab<Gui.Title>();

					CityEnd();
					Gui.Root.Instance.destroyHome();
					Gui.Root.Instance.destroyBattle();
					Gui.Root.Instance.destroyTutorial();
					Gui.Root.Instance.destroyNovel();
					Gui.Root.Instance.destroyExcludingCommon();

					Gui.SingletonBase<Gui.SharedTexture>.Instance.release();

					Gui.SingletonBase<GUI_Wait>.Instance.ClearList();

					StartLoadScene(nextSceneName);
					curStat = TelretiaStat.WaitLoad;
				});
			}
			break;

		case TelretiaStat.WaitLoad:
			// PopStat restores the ChangeScene target. City and Battle then push a further wait
			// state, saving that target again. Any other target removes the overlay here.
			if (sceneLoader && !sceneLoader.IsLoading()) {
				Destroy(sceneLoader);
				sceneLoader = null;

				PopStat();

				if (curStat == TelretiaStat.Battle) {
					PushStat(TelretiaStat.WaitLoadBattle);
				} else if (curStat == TelretiaStat.City) {
					PushStat(TelretiaStat.WaitLoadCity);
				} else {
					EndLoadingProgress();
				}
			}
			break;

		// The overlay stays until a SwipeBattle object exists and its component reports
		// initialized; this is polled every frame.
		case TelretiaStat.WaitLoadBattle:
			GameObject gg = GameObject.Find("SwipeBattle");
			if (gg != null) {
				SwipeBattle sb = gg.GetComponent<SwipeBattle>();
				if (sb != null) {
					if (sb.IsInitialized) {
						PopStat();
						EndLoadingProgress();
					}
				}


			}
			break;

		case TelretiaStat.WaitLoadCity:
			GameObject g2 = GameObject.Find("CityMain");
			if (g2 != null) {
				CityMain cm = g2.GetComponent<CityMain>();
				if (cm != null) {
					if (cm.isInitialized) {
						PopStat();
						// User action on the overlay is disabled before it finishes.
						loadProgress.DisableUserAction();
						EndLoadingProgress();
					}
				}


			}
			break;

			case TelretiaStat.Prologue:
			break;

			case TelretiaStat.Download:
			break;

		case TelretiaStat.Title:
			break;
		}
	}

	/// <summary>
	/// Lets the city scene's CityMain shut down before its GUI is destroyed. Does nothing if no
	/// CityMain object is present.
	/// </summary>
	void CityEnd() {

		GameObject g = GameObject.Find("CityMain");
		if (g != null) {
			CityMain cm = g.GetComponent<CityMain>();
			if (cm != null) {
				cm.CityEnd();
			}
		}
	}

	/// <summary>
	/// Forwards the pause flag to the SwipeBattle component. Has no effect when no such object
	/// exists.
	/// </summary>
	public void BattlePause( bool argc ) {

		GameObject gg = GameObject.Find("SwipeBattle");
		if (gg != null) {
			SwipeBattle sb = gg.GetComponent<SwipeBattle>();
			if (sb != null) {
				sb.SetPause( argc );
			}
		}
	}

	/// <summary>
	/// Toggles a system pause with a one-call delay. From unpaused, the first call only sets
	/// pending and the second sets paused. A call while paused clears both flags.
	/// </summary>
	void SetSysPause() {

		if (!sysPaused) {
			if (!sysPausePending) {
				sysPausePending = true;
			} else {
				sysPaused = true;
			}
		} else {
			sysPausePending = false;
			sysPaused = false;
		}
	}

	public void SetOnlineMode() {

		developmentMode = false;
		developmentMenu = false;

		TelretiaOnlineProc.EnableOnlineProc();
	}

	/// <summary>
	/// Replaces curStat without touching prevStat. It is used for target states so that the
	/// PushStat that follows saves them.
	/// </summary>
	void ChangeStat(TelretiaStat stat) {
		if (curStat != stat) {
			curStat = stat;
		}
	}

	/// <summary>
	/// Saves the current state before switching. Pushing the state that is already current changes
	/// nothing, and prevStat is kept.
	/// </summary>
	void PushStat(TelretiaStat stat) {
		if (curStat != stat) {
			prevStat = curStat;
			curStat = stat;
		}
	}

	void PopStat() {
		curStat = prevStat;
	}

	void StartLoadScene( string sceneName ) {
		sceneLoader = gameObject.AddComponent<TelretiaSceneLoader>();
		sceneLoader.SetLoadSceneName(sceneName);
	}
		
	void AddLoadScene( string sceneName ) {
		if (sceneLoader) {
			sceneLoader.AddLoadSceneName(sceneName);
		}
	}

	/// <summary>
	/// argParam does different jobs by scene: it indexes citySceneNames for City, gives the stage
	/// for a non-PvP Battle, and forces a download when it is 1 for Download. argc receives the
	/// result codes passed on by ServerCommProc.
	/// </summary>
	public void ChangeScene( SceneType argType, int argParam = 0, Action< Share.SERVER_BATTLE_CODE, Share.SERVER_CODE > argc = null ) {

		if ( curSceneType == SceneType.Battle && SingletonMonoBehaviour<GUI_BattleB_Properties>.instance != null ) {
			SingletonMonoBehaviour<GUI_BattleB_Properties>.instance.Dispose();
		}
	
		// Leaving for any non-battle scene calls StopLobiRecording and clears both recording
		// flags.
		if (argType != SceneType.Battle) {
			StopLobiRecording();
			isLobiRecording = false;
			lobiRecordingStopped = false;
		}

		BackObserver.config.Clear();
		curSceneType = argType;
		SingletonMonoBehaviour<TelretiaAssetBundle>.instance.RemoveObjAll(false);

		serverCommDone = false;
		loadStarted = false;

		// ServerCommProc runs before the target state is set. It may set serverCommDone at once or
		// later from a coroutine callback. atlasReady is set true right after it, so only
		// serverCommDone holds up loading.
		ServerCommProc( argc );
		atlasReady = true;
		visibleNote = true;

		switch (argType)
		{
		case SceneType.City:
			ChangeStat(TelretiaStat.City);
			// citySceneNames has one entry, so only an argParam of 0 selects a scene.
			nextSceneName = citySceneNames[argParam];

			// The loading note is hidden when HideLoadingNote is set or stageIndex is still 0.
			if (HideLoadingNote || stageIndex==0) {
				visibleNote = false;
			}

			break;

		case SceneType.Battle:
			ChangeStat(TelretiaStat.Battle);
			nextSceneName = "BattleBase";
			// PvP always uses stage 0; quests take their stage from argParam.
			if (battleMode == TelretiaBattleMode.PvP) {
				stageIndex = 0;
			} else {
				stageIndex = argParam;
			}

			visibleNote = false;
			break;

		case SceneType.Prologue:
			visibleNote = false;
			// Each entry to the Prologue increments the persisted tutorial step.
			TutorialStep++;

			ChangeStat(TelretiaStat.Prologue);
			nextSceneName = "Prologue";
			break;

		case SceneType.Download:
			visibleNote = false; 

			ChangeStat(TelretiaStat.Download);
			nextSceneName = "DataDownload";

			if (argParam == 1) {
				IsForceDownload = true;
			} else {
				IsForceDownload = false;
			}
			break;

		case SceneType.Title:
			visibleNote = false;
			ChangeStat(TelretiaStat.Title);
			nextSceneName = "Title";
			break;

		}

		// Order matters here. The target state set above becomes prevStat, which the wait states
		// later restore.
		loadStarted = false;
		PushStat(TelretiaStat.WaitLoadCoroutine);
	}

	/// <summary>
	/// Chooses how the scene change waits on the server. An online quest battle without
	/// SkipServerComm starts BattleStart, except Quest_Boss, which completes at once with OK codes.
	/// An online city entry starts SetupPlayerProperties. Every other case, including PvP and
	/// offline play, completes at once with OK codes.
	/// </summary>
	void ServerCommProc( Action< Share.SERVER_BATTLE_CODE, Share.SERVER_CODE > argc ) {

		Share.SERVER_BATTLE_CODE code1 = SERVER_BATTLE_CODE.OK;
		Share.SERVER_CODE code2 = SERVER_CODE.OK;

		if (TelretiaOnlineProc.IsEnabled() && curSceneType == SceneType.Battle &&
			(battleMode == TelretiaBattleMode.Quest || battleMode == TelretiaBattleMode.Quest_Boss) && !SkipServerComm) {

			// bNoSkip is set on the server communication GUI while a request runs.
			if (Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null) {
				Gui.SingletonBase<GUI_ServerCommunicate>.Instance.bNoSkip = true;
			}
			if (battleMode == TelretiaBattleMode.Quest_Boss) {
				serverCommDone = true;
				loadStarted = false;

				if( argc != null ) {
					argc.Invoke( SERVER_BATTLE_CODE.OK,SERVER_CODE.OK);
				}
			} else {
				SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(TelretiaOnlineProc.BattleStart(ServerCommProcResult, argc));
			}

		} else if (TelretiaOnlineProc.IsEnabled() && curSceneType == SceneType.City && !SkipServerComm) {
			if (Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null) {
				Gui.SingletonBase<GUI_ServerCommunicate>.Instance.bNoSkip = true;
			}
			SingletonMonoBehaviour<TelretiaOnlineProc>.instance.StartCoroutine(TelretiaOnlineProc.SetupPlayerProperties(ServerCommProcResultGeneric));

		} else {
			serverCommDone = true;
			loadStarted = false;

			if( argc != null ) {
				argc.Invoke( code1, code2);
			}
		}
	}

	/// <summary>
	/// Callback from BattleStart. On a non-OK SERVER_CODE, PopStat leaves WaitLoadCoroutine for the
	/// saved target, so Update never starts the load even though serverCommDone is true. The
	/// caller's argc still receives both codes.
	/// </summary>
	void ServerCommProcResult( Share.SERVER_BATTLE_CODE code1, Share.SERVER_CODE code2, Action< Share.SERVER_BATTLE_CODE, Share.SERVER_CODE > argc ) {

		serverCommDone = true;
		loadStarted = false;

		if (code2 != SERVER_CODE.OK) {
			PopStat();
		}

		if( argc != null ) {
			argc.Invoke( code1, code2);
		}
	}

	/// <summary>
	/// Callback for city entry. Only an OK result sets serverCommDone and refreshes player and
	/// tutorial data from the server. Any other result is logged, and WaitLoadCoroutine keeps
	/// waiting.
	/// </summary>
	void ServerCommProcResultGeneric( Share.SERVER_CODE res ) {

		if( Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null ) {
			Gui.SingletonBase<GUI_ServerCommunicate>.Instance.bNoSkip = false;
		}

		if (res != SERVER_CODE.OK) {
			Debug.Log( "city chk generic err " + res );
		} else {
			serverCommDone = true;
			loadStarted = false;

			GameDataHolder.Instance.SetupSharePlayerDataFromServer();
			GameDataHolder.Instance.SetupTutorialStatus();

		}
	}

	/// <summary>
	/// Closes the battle alert window and clears its shown flag. A GUI_BattleB_Properties object is
	/// expected to exist.
	/// </summary>
	void OnPushErrDialogB() {
		GUI_BattleB_Properties bp = FindObjectOfType<GUI_BattleB_Properties>();
		bp.HideAlertWindow();
		bp.bAlertShown = false;
	}

	void AtlasOK() {
		atlasReady = true;
	}
	void AtlasErr( string result ) {
		Debug.Log("Icon Atlas Update Err : " + result );
	}


	/// <summary>
	/// Returns false when no loader is active, for example after WaitLoad has destroyed it.
	/// </summary>
	public bool IsLoading() {
		if (sceneLoader) {
			return sceneLoader.IsLoading();
		} else {
			return false;
		}
	}

	public void LoaderDummyNext() {
		if (sceneLoader) {
			sceneLoader.DummyNext();
		}
	}

	/// <summary>
	/// Collects garbage, waits for finalizers, then collects again so objects freed by finalizers
	/// are reclaimed before a new scene loads. An overlay that is already showing is finished
	/// first, then a new LoadProgress is created. argc is attached to its onFadeEvtAtOnce event.
	/// </summary>
	public void StartLoadingProgress( System.Action argc = null ) {

			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();

			if (loadProgressObject != null) {
				EndLoadingProgress();
			}

		loadProgressObject = new GameObject();
		loadProgress = loadProgressObject.AddComponent<LoadProgress>();
		loadProgress.LoadGUI = LoadGUI;
		loadProgress.SetVisibleNote(visibleNote);
		isShowLoadingProgress = true;

		if (argc != null) {
			loadProgress.onFadeEvtAtOnce += argc;
		}
	}

	public bool IsShowLoadingProgress() {
		return isShowLoadingProgress;
	}

	/// <summary>
	/// loadProgress must be set when this is called. The references are dropped at once so another
	/// overlay can start, while isShowLoadingProgress stays true until Finish invokes its callback.
	/// </summary>
	public void EndLoadingProgress() {


		loadProgress.Finish(()=> {
			isShowLoadingProgress = false;
		});

		loadProgress = null;
		loadProgressObject = null;
	}

	public bool IsDevCamMenu() {
		return devCamMenu;
	}

	public bool IsNewViewMode() {
		return newViewMode;
	}

	public bool IsDevelopmentMode() {
		return developmentMode;
	}

	public bool IsDevelopmentMenu() {
		return developmentMenu;
	}

	/// <summary>
	/// argIdx must be 0 to 4. Example: if devDefenseSlots[argIdx] were 4, this would return
	/// devUnits[4], which is 18. The initial slots are all -1, so calls return -1 until a slot is
	/// set.
	/// </summary>
	public int GetDevDefenseSetting( int argIdx ) {
		if (devDefenseSlots[argIdx] == -1) {
			return -1;
		}
		return devUnits[devDefenseSlots[argIdx]];
	}


	/// <summary>
	/// Reads the build time from the assembly version. Build counts days from the start date below,
	/// and Revision counts seconds divided by two. Example: a Revision of 1800 adds 3600 seconds,
	/// so the time shown is 01:00:00 on the day that Build gives.
	/// </summary>
	string DispAssembly() {

		Assembly assembly = Assembly.GetExecutingAssembly();
		System.Version ver = assembly.GetName().Version;
		int days = ver.Build;
		int secs = ver.Revision * 2;
		System.DateTime startDate = new System.DateTime(2000,1,1);
		System.DateTime buildDate = startDate.AddDays(days);
		System.DateTime resultDate = buildDate.AddSeconds(secs);
		string ass = "Assembly Ver. " + ver.ToString() + " [ " + resultDate.ToString("yyyy'-'MM'-'dd' 'HH':'mm':'ss ]");
		Debug.Log(ass);
		return ass;
	}

	/// <summary>
	/// Each asset load finishes before the next begins. The atlas update, GameDataHolder.Init and
	/// the troop hash update run only after all of them.
	/// </summary>
	public IEnumerator LoadGameDataAsset() {
		yield return StartCoroutine(TelretiaAssetBundle.instance.LoadAsset("GameData/GameDataPrefab", "GameData" ));
		yield return StartCoroutine(TelretiaAssetBundle.instance.LoadAsset("GameData/BossDataPrefab", "GameData" ));
		yield return StartCoroutine(TelretiaAssetBundle.instance.LoadAsset("GameData/CommonDataAsset", "GameData" ));
		
		yield return StartCoroutine(TelretiaAssetBundle.instance.LoadAsset("Information/AvailableLetters", "Information" ));
		
		yield return StartCoroutine(TelretiaAssetBundle.instance.LoadAsset("StageData/Stage_0001", "StageData" ));
		yield return StartCoroutine(TelretiaAssetBundle.instance.LoadAsset("Models/2D/0102_King_Mu", "2D" ));

		troopsIconAtlasMgr.updateTexture(null);
		GameDataHolder.Instance.Init();

		ShareTroopsDB.instance.UpdateInfoHash();
	}


	/// <summary>
	/// If the current player is not the title prefab and argEnableInvoke is false, the player is
	/// reused; city mode restarts BGM_002 only when that clip is not already playing. Otherwise the
	/// BGM fades, the main sound prefab is loaded from its bundle, the old player is destroyed, and
	/// a new one is created with the saved volumes.
	/// </summary>
	public IEnumerator SoundPlayerChangeCo( bool argIsCity = true, bool argEnableInvoke = false ) {

		SoundPlayer s = GameObject.FindObjectOfType<SoundPlayer>();
		// IndexOf returns 0 only when the name starts with the title prefab name, so an
		// instantiated clone also matches.
		if (s.name.IndexOf("SoundPlayerPrefabTitle") != 0 && !argEnableInvoke) {
			if (argIsCity) {
				if (SoundPlayer.instance.GetPlayingBGMClip() != "BGM_002") {
					SoundPlayer.instance.Init(SoundPlayer.VOLUME_TYPE.CITY);
					SoundPlayer.instance.PlayBGM("BGM_002", true);
				}
			} else {
				SoundPlayer.instance.Init(SoundPlayer.VOLUME_TYPE.TITLE);
			}
		} else {
			SoundPlayer.instance.FadeOutBGM(1.0f);

			yield return StartCoroutine(TelretiaAssetBundle.instance.LoadAsset("Sound/SoundPlayerPrefab", "Sound" ));

			SoundPlayer.instance.StopAllSE();
			SoundPlayer.instance.StopBGM();

			DestroyImmediate(s.gameObject,true);
			s = null;

			Instantiate(TelretiaAssetBundle.Load("Sound/SoundPlayerPrefab", "Sound", false));
			SoundPlayer.instance.SetBGMMasterVolume(OptionData.GetBGMVol());
			SoundPlayer.instance.SetSEMasterVolume(OptionData.GetSEVol());

			if (argIsCity) {
				SoundPlayer.instance.Init(SoundPlayer.VOLUME_TYPE.CITY);
				SoundPlayer.instance.PlayBGM("BGM_002", true);
			} else {
				SoundPlayer.instance.Init(SoundPlayer.VOLUME_TYPE.TITLE);
			}

		}
	}

	/// <summary>
	/// Recording starts only when this object, both option settings and the device allow it and no
	/// capture is running. The commentary option decides how the microphone is set up.
	/// </summary>
	public void StartLobiRecording() {
		if (lobiRecordingEnabled &&
			OptionData.IsLobiRecEnabled() &&
			OptionData.IsLobiRecordingEnabled() &&
			LobiRecBridge.IsSupported() &&
			!LobiRecBridge.IsCapturing()) {

			LobiRecBridge.SetCapturePerFrame(CommonData.capturePerFrame);

			if (OptionData.IsLobiCommentaryEnabled()) {
				LobiRecBridge.SetMicEnable(true);
				LobiRecBridge.SetMicVolume(CommonData.micVolume);
				LobiRecBridge.SetGameSoundVolume(CommonData.gameSoundVolume);
			} else {
				LobiRecBridge.SetMicEnable(false);
			}
			LobiRecBridge.StartCapturing();

			isLobiRecording = true;

			Gui.Root.Instance.showRecordingMark();
		}
	}

	/// <summary>
	/// lobiRecordingEnabled is cleared on every call, even when nothing was capturing, so
	/// StartLobiRecording does nothing until the flag is set again.
	/// </summary>
	public void StopLobiRecording() {
		if (lobiRecordingEnabled &&
			OptionData.IsLobiRecEnabled() &&
			OptionData.IsLobiRecordingEnabled()) {

			if (LobiRecBridge.IsSupported() &&
				LobiRecBridge.IsCapturing()) {
				LobiRecBridge.StopCapturing();
			}

			Gui.Root.Instance.hideRecordingMark();
		}

		lobiRecordingEnabled = false;
	}

	public void StartLobiMicBeforeRecording() {
		if (lobiRecordingEnabled &&
			OptionData.IsLobiRecEnabled() &&
			OptionData.IsLobiRecordingEnabled() &&
			LobiRecBridge.IsSupported() &&
			!LobiRecBridge.IsCapturing() &&
			OptionData.IsLobiCommentaryEnabled()) {


			LobiRecBridge.SetMicEnable(true);
			LobiRecBridge.SetMicVolume(CommonData.micVolume);
			LobiRecBridge.SetMicEnable(false);
		}
	}
	/// <summary>
	/// When isLobiRecording is set, recording is stopped on both pause and resume.
	/// SetApplicationPaused is forwarded only on resume, only in the Battle state without
	/// SkipServerComm, and only while the battle is running.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {

		if (isLobiRecording) {
			lobiRecordingStopped = true;
			TelretiaStayProc.instance.StopLobiRecording();
		}
		if (curStat == TelretiaStat.Battle && !SkipServerComm && !pauseStatus) {

			GameObject gg = GameObject.Find("SwipeBattle");
			if (gg != null) {
				SwipeBattle sb = gg.GetComponent<SwipeBattle>();
				if (sb != null) {
					if (sb.IsInitialized && sb.bStart && sb.GetGameStat() == SwipeBattle.GameStat.Battle) {
						sb.SetApplicationPaused(pauseStatus);
					}
				}
			}
		}

		SELDANOR.Notification.onApplicationPause(pauseStatus);

		if (pauseStatus) {
			// Reminders are scheduled only outside Title, Download and Prologue, after tutorial
			// step 8, and when notifications are enabled. Each id is saved so that a resume or the
			// next launch can cancel it.
			if (curStat != TelretiaStat.Title && curStat != TelretiaStat.Download && curStat != TelretiaStat.Prologue && TutorialStep > 8 && SELDANOR.Notification.getEnabled()) {
				// Four days in milliseconds is 1000 * 60 * 60 * 24 * 4 = 345,600,000, added to the
				// current time.
				long t = SELDANOR.Common.GetUnixTimeMSecNow() + 1000L * 60 * 60 * 24 * 4;
				string title = "無限∞ナイツ";
				string contents = "国民が王の帰還を心待ちにしています！";
				string pushId = SELDANOR.Notification.setLocalNotification(t, title, contents, contents);
				SELDANOR.Save.setKV("NotificationSpan", pushId);

				// Medal and stamina reminders are added only when firstCheckGeneric is 0.
				if (TelretiaOnlineProc.firstCheckGeneric == 0) {
					GameDataHolder dh = GameDataHolder.Instance;
					
					if (dh.isMaxMedalNum == false) {
						// The reminder fires five minutes before the medals are full, and only if
						// that moment is more than ten minutes away. Example: 20 minutes left
						// gives 1,200,000 - 300,000 = 900,000 ms, which passes, so it fires 15
						// minutes from now. With 12 minutes left the result is 420,000, and no
						// reminder is scheduled.
						t = (long)dh.GetMaxMedalNumRemainingTime().TotalMilliseconds - (long)(5 * 60 * 1000);

						if (t > (long)(1000 * 10 * 60)) {
							t += SELDANOR.Common.GetUnixTimeMSecNow();

							contents = "VSメダルが回復して対戦の準備が整いました！";
							pushId = SELDANOR.Notification.setLocalNotification(t, title, contents, contents);
							SELDANOR.Save.setKV("NotificationVsMedalMax", pushId);
						}
						Debug.Log("VsMedalMax:" + dh.GetMaxMedalNumRemainingTime());
					} else {
						Debug.Log("IsMaxVsMedal");
					}
					
					if (dh.IsStaminaFull == false) {
						// Same timing rule as the medal reminder, using the stamina refill time.
						t = (long)dh.GetMaxStaminaRemainingTime().TotalMilliseconds - (long)(5 * 60 * 1000);

						if (t > (long)(1000 * 10 * 60)) {
							t += SELDANOR.Common.GetUnixTimeMSecNow();

							contents = "スタミナが回復してバトルの準備が整いました！";
							pushId = SELDANOR.Notification.setLocalNotification(t, title, contents, contents);
							SELDANOR.Save.setKV("NotificationStaminaMax", pushId);
						}
						Debug.Log("StaminaMax:" + dh.GetMaxStaminaRemainingTime());
					} else {
						Debug.Log("IsMaxStamina");
					}
				} else {
					Debug.Log("IsFirstChkGeneri=1");
				}
			}
		} else {

			// On resume, each reminder scheduled above is cancelled by its saved id and its key
			// cleared.
			if (SELDANOR.Save.chkKV("NotificationSpan")) {
				string push = SELDANOR.Save.getKV("NotificationSpan");
				SELDANOR.Notification.cancelLocalNotification(push);
				SELDANOR.Save.clrKV("NotificationSpan");
			}
			if (SELDANOR.Save.chkKV("NotificationPopulationMax")) {
				string push = SELDANOR.Save.getKV("NotificationPopulationMax");
				SELDANOR.Notification.cancelLocalNotification(push);
				SELDANOR.Save.clrKV("NotificationPopulationMax");
			}
			if (SELDANOR.Save.chkKV("NotificationVsMedalMax")) {
				string push = SELDANOR.Save.getKV("NotificationVsMedalMax");
				SELDANOR.Notification.cancelLocalNotification(push);
				SELDANOR.Save.clrKV("NotificationVsMedalMax");
			}
			if (SELDANOR.Save.chkKV("NotificationStaminaMax")) {
				string push = SELDANOR.Save.getKV("NotificationStaminaMax");
				SELDANOR.Notification.cancelLocalNotification(push);
				SELDANOR.Save.clrKV("NotificationStaminaMax");
			}
		}
	}


}
