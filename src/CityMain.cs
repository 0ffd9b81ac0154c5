/*
 * Runs the town (home) scene. Start releases the battle's assets, builds the facility objects and
 * the home GUI, settles the tutorial state and reopens the screen named by the stored restart
 * point. Update then drives a small state machine in _stat: it waits out loading, plays any
 * stage-clear story text and turns presses on facilities into clicks. GUI buttons for quests,
 * versus, raid and defense preview all end in StartBattle, which records where to come back to and
 * asks TelretiaStayProc to change scene. The story steps are chained through ScenarioScene
 * callbacks and the IsScenarioSceneStandby flag: select text leads to battle, and clear text leads
 * to the clear scenario and then back to the town. Tutorial progress is read from
 * TelretiaStayProc.TutorialStep and the ShareTutorial flags. Static exit handlers added by
 * setExitEvent run once when this component is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System;
using SELDANOR;
using Gui;
using Share;

/// <summary>
/// Several members here are handed to GUI singletons, the GUI proxy and ShareFactoryDB as
/// callbacks. They can therefore run from GUI events at any time, not only from Update.
/// </summary>
public class CityMain : MonoBehaviour
{
    // Editor シーンから復帰後に設定されているシーンの列挙
    public enum RestartPoints
    {
        /// <summary>
        /// None (-1) means there is no screen to reopen. InitGUI forces the world map to the stored
        /// quest type only when the point is not None.
        /// </summary>
        None = -1,
        Town = 0,
        QuestList,
        Versus,
        Defense,
        Tutorial,
        PvpTutorial,
        Raid,
    }

    // 街更新系のステート
    public enum CityStat
    {
        /// <summary>
        /// Start is the only state in which Update processes taps. PlayingStory keeps GUI updates
        /// running but blocks taps. End makes the quest, versus and raid handlers return at once,
        /// and the preview handler accepts presses only in Start.
        /// </summary>
        None = 0,
        WaitLoad,           // ロード画面
        PlayingStory,       // 街の演出中(バトルから帰ってきた時など)
        Start,              // ロード終了
        End,                // 街が終了
    }
    /// <summary>
    /// Start sets DEVELOP_TOWN_STANBY when no StayProc object exists and DEVELOP_TOWN when StayProc
    /// reports development mode. In any other case it keeps whatever GameDataHolder already holds.
    /// </summary>
    public enum DEVELOP_TOWN_MODE
    {
        NONE = 0,
        DEVELOP_TOWN_STANBY,
        DEVELOP_TOWN,
        NPC_TEST,
    }
    /// <summary>
    /// Named aliases for ScenarioScene fade values. Some aliases share a value; for example, both
    /// SF_STAGE_WORLD_MAP_FROM and SF_TO_BLACK_FADE_OUT are PartyEdit. So the alias a caller picks,
    /// not the value, records which case it is.
    /// </summary>
    private const ScenarioScene.ScenarioFade SF_STAGE_WORLD_MAP_FROM = ScenarioScene.ScenarioFade.PartyEdit;
    private const ScenarioScene.ScenarioFade SF_TO_BLACK_FADE_OUT = ScenarioScene.ScenarioFade.PartyEdit;
    private const ScenarioScene.ScenarioFade SF_CLEAR_STAGE = ScenarioScene.ScenarioFade.Title;
    private const ScenarioScene.ScenarioFade SF_STALE_WORLD_MAP = ScenarioScene.ScenarioFade.WorldMap;
    private const ScenarioScene.ScenarioFade SF_GACHA = ScenarioScene.ScenarioFade.Battle_Boss;
    private const ScenarioScene.ScenarioFade SF_FADE_OUT_FIRST_CLEAR = ScenarioScene.ScenarioFade.CostGauge;

    /// <summary>
    /// デバッグ用の設定
    /// </summary>
    [System.Serializable]
    public struct DebugSettingsProperties
    {
        /// <summary>
        /// These two fields take effect only when isDevelopTown is true. InitCityObjects then
        /// forces the test mode on and replaces a time of 0 or less with 5 seconds.
        /// </summary>
        public bool     LEVEL_UP_TEST_MODE;//建物レベルアップ時間短縮テストモード
        public float    LEVEL_UP_TEST_TIME;

        /// <summary>
        /// Sets the same values as a default-constructed struct. InitCityObjects calls it on a
        /// fresh copy before it decides whether to replace the copy with the Inspector values.
        /// </summary>
        public void Init()
        {
            LEVEL_UP_TEST_MODE = false;
            LEVEL_UP_TEST_TIME = 0.0f;
        }
    };

    /// <summary>
    /// 生成するPrefabの設定
    /// </summary>
    [System.Serializable]
    struct PrefabSettingsProperties
    {
        public const string DYNAMIC_OBJECTS     = "DynamicObjects";
        public const string GROUND_COLLISION    = "GroundCollision";
        public const string FACTORY_ROOT        = "FactoryRoot";
        public const string NPC_ROOT            = "NpcRoot";
        public const string TUTORIAL_NPC_PREFAB = "Maps/TM/BG_TM_001_01";
        public const string BARRACKS_NPC_PREFAB = "Maps/TM/BG_TM_001_02";
        public const string CASTLE_NPC_PREFAB   = "Maps/PM/BG_PM_Gate_001_01";
        public const string WORLD               = "World";
        /// <summary>
        /// The four object fields are filled lazily by the public *Object properties below. Because
        /// Unity reports a destroyed object as equal to null, a destroyed root is searched for or
        /// created again on the next read.
        /// </summary>
        public GameObject   DynamicObjectsParentObject;     //生成したオブジェクトたちの親オブジェクト
        public GameObject   GroundCollision;                //地面のCollision
        public GameObject   FactoryRoot;                    //施設たちの親オブジェクト
        public GameObject   NpcRoot;                        //施設NPCたちの親オブジェクト
    };

    // 街画面用のチュートリアルタッチタイプ
    public enum TutorialTouchType
    {
        None = -1,
        SendMessege,                // ターゲットのメソッドをそのまま送信する
        HelperSelectButton,         // パーティ編集時、助っ人街の移動
        FactoryButton,              // 施設が見つからなかった場合のタッチ処理用
        PartyEdit_Subs,             // パーティ編集時、サブキャラを選択する
        TroopsList,                 // ステータス画面の遷移用,.MethodNameは指定しない
    }

    // 街画面用のチュートリアルタッチ設定
    [System.Serializable]
    public class TutorialTouchParam
    {
        /// <summary>
        /// For FactoryButton, TargetValue holds the FACTORY_TYPE cast to int. For other types it is
        /// 0 unless a caller passes a value.
        /// </summary>
        public TutorialTouchType TouchType;
        public GameObject Obj;
        public string MethodName;
        public int TargetValue;
        public TutorialTouchParam(TutorialTouchType touchType, int targetValue = 0, GameObject obj = null, string methodName = "OnClick")
        {
            TouchType = touchType;
            Obj = obj;
            MethodName = methodName;
            TargetValue = targetValue;
        }
        /// <summary>
        /// Shorthand for a SendMessege touch: MethodName is sent to Obj, with "OnClick" used when
        /// no method name is given.
        /// </summary>
        public TutorialTouchParam(GameObject obj, string methodName = "OnClick")
            : this(TutorialTouchType.SendMessege, 0, obj, methodName)
        { }
        /// <summary>
        /// Shorthand for a facility touch. The factory type goes into TargetValue, and there is no
        /// object and an empty method name.
        /// </summary>
        public TutorialTouchParam(Share.FACTORY_TYPE factoryType)
            : this(TutorialTouchType.FactoryButton, (int)factoryType, null, string.Empty)
        { }
    };

    /// <summary>
    /// OnEndTouch clicks a facility only if the press lasted at least TouchTime. mPressTime grows
    /// only on frames after the first pressed frame. So with 0.01 a press must stay down for at
    /// least one more frame (about 0.016 s at 60 fps) to count.
    /// </summary>
    public float            TouchTime = 0.01f;                  // タッチ判定する時間
    /// <summary>
    /// Used by IsLongTouch. A press on the town that reaches this time is ended early by
    /// TouchUpdate while the finger is still down, and the facility receives Click(true).
    /// </summary>
    public float            LongTouchTime = 0.2f;               // ロングタッチ判定する時間
    public int              DragThresholdPixel = 10;            // ドラッグと判定する移動量(画素数)


    [SerializeField]
    private DebugSettingsProperties debugsettings;
    /// <summary>
    /// Each mLayer* field is a layer index, compared with gameObject.layer. Each mLayerTarget*
    /// field is the matching bit mask (1 &lt;&lt; index) passed to Physics.Raycast. For example,
    /// layer 8 gives the mask 256.
    /// </summary>
    int                             mLayerGround;                       // 地面用レイヤー
    int                             mLayerTargetGround;                 // 触っても良い地面
    int                             mLayerGui;                          // GUI用レイヤー
    int                             mLayerTargetGui;                    // 触っても良いGUI
    int                             mLayerFactory;                      // 施設用レイヤー
    int                             mLayerTargetFactory;                // 触っても良い施設
    PrefabSettingsProperties        mPrefabSettings;                    // 生成するPrefabのアドレスなど
    IHome                           mTownGui;                           // 街画面GUI
    [SerializeField]
    private Camera                  mCache_TownGuiCamera;               // 街画面GUI用カメラ
    private GUI_Novel_Properties    mPropNovel;                         // ノベルGUI
    /// <summary>
    /// Read through _factoryList, which creates an empty list on first access. Code that only
    /// queries factories before InitFactoryList runs therefore sees an empty list instead of null.
    /// </summary>
    List<CityFactoryBase>           mFactoryList = null;                // 施設のインスタンス一覧

    /// <summary>
    /// Every raycast in this class writes into this one struct. Its contents are only meaningful
    /// right after the call that filled it.
    /// </summary>
    RaycastHit  mHit;                   // レイキャストにヒットした場合の情報(使い回し)
    bool        mIsPress = false;       // マウスを押しているか
    /// <summary>
    /// Reset to zero in OnBeganTouch and increased by Time.deltaTime only while the press stays
    /// down and did not start on the GUI.
    /// </summary>
    float       mPressTime;             //押し続けた時間
    /// <summary>
    /// Set when a press starts on the GUI or while input is locked. It stops the press-time count
    /// and stays set until the finger is released.
    /// </summary>
    bool        mIsTouchGUI;            //GUIをタッチしたかどうか
    bool        mIsPressTown;           //街をタッチしたかどうか
    /// <summary>
    /// Kept so that PvpMatchingDataCallback can stop the matching coroutine when the server reports
    /// an error.
    /// </summary>
    IEnumerator mPvpWaitCorutine        = null;                     //PvP対戦相手受付コルーチン
    CityStat    _stat = CityStat.None;              //今のステート
    /// <summary>Whether Start has set the town up; TelretiaStayProc ends the loading screen then.</summary>
    public bool isInitialized { get { return _stat != CityStat.None; } }
    /// <summary>
    /// Found by the object name "StayProc" in Start and may be null. Many branches treat a missing
    /// StayProc like development mode and skip scene changes.
    /// </summary>
    TelretiaStayProc mStayProc;                          // 常駐プロセス
    /// <summary>
    /// While true, CheckTouchGUI reports every touch as a GUI touch, so no facility can be pressed
    /// while the start-up announcements run.
    /// </summary>
    bool        mIsPlayingScenario;                 // お知らせ表示中かどうか
    /// <summary>
    /// Set in Start when the tutorial GUI is in use, and cleared again in the identify part of
    /// CheckTutorialMode after one use.
    /// </summary>
    bool        fIsNewGameTutorial;                 // 街チュートリアルを新規に生成したかどうか
    bool        fVersusContentBattleResultWaitView = false;
    bool        fVersusBattleTryFlag = false;
    Share.SERVER_CODE NetworkResultCode;            // 通信結果
    /// <summary>
    /// Handshake with InfoCallback. Each announcement dialog sets it to true before showing, its
    /// close callback sets it to false, and AnnouncementCo polls it each frame.
    /// </summary>
    bool        mIsWaitingInfo;                     // お知らせダイアログの終了待ち
    /// <summary>
    /// Set by AnnouncementCo when it opened an inbox or warning popup. Start passes it to
    /// UpdateBonusNPC, which then waits 0.5 s before checking.
    /// </summary>
    bool        fShowStartPopup;                    // 起動時のポップアップを表示したかどうか
    CityCharBase    charInfo;               //マップ上のキャラクタ
    bool        fFirstGameTutorialEnd;
    /// <summary>
    /// Created by UpdateCastleBalloonAlert when the castle's friend count becomes positive, and
    /// hidden and cleared when the count drops to zero.
    /// </summary>
    GUI_TownB_Balloon mBalloonIcon;                 // 王城の吹出し
    /// <summary>
    /// Set to false before a PvP match request and to true by PvpMatchingDataCallback on success.
    /// PvPMachingCo waits for it.
    /// </summary>
    bool        isDataModified;                     // 対戦相手が決まったかどうか
    /// <summary>
    /// The facility under the finger when the press began. OnEndTouch clicks only a facility of the
    /// same type and always releases this one.
    /// </summary>
    CityFactoryBase   _pressFactory;      // 押した施設
    GameObject      mPressObj = null;       // つかんだ時のオブジェクト
    /// <summary>
    /// Set when a ScenarioScene reports ready, when a world map or raid screen opened after battle
    /// closes, or directly in Start. EndScenarioTextCo and UpdateBonusNPC wait for it.
    /// </summary>
    private bool fScenarioSceneStandby = false;
    TownTutorial    mTutorialDialog;        // チュートリアル

    /// <summary>
    /// Also used by CheckTouchToutorialContents. Tutorial taps are therefore tested at the position
    /// where the press began, not where it ended.
    /// </summary>
    Vector3                 mCachedMousePosition = Vector3.zero;    // タップし始めた位置
    /// <summary>
    /// Starts at -1 so that the first UpdateCastleBalloonAlert call, even with a count of 0, counts
    /// as a change.
    /// </summary>
    int                     mCache_ExclamationCount = -1;
    /// <summary>
    /// Last seen value of mTownGui.IsDisplayedSomething. UpdateCastleBalloonAlertCo refreshes the
    /// balloon only when this value flips to false.
    /// </summary>
    bool                    _isTownTutorialViewLatest = true;

    /// <summary>
    /// Static, so it outlives any one CityMain. OnDestroy invokes the handlers once and then drops
    /// them all, so handlers added during one town visit do not carry over.
    /// </summary>
    private static event Action _ExiEvent;

    private string DynamicObjectsName   { get { return "DynamicObjects"; } }
    private string FactoryRootName      { get { return "FactoryRoot"; } }
    private string NpcRootName          { get { return "NpcRoot"; } }
    private string GroundCollisionName  { get { return "GroundCollision"; } }
    private string TutorialNpcPrefabName { get { return "Maps/TM/BG_TM_001_01"; } }
    private string BarracksNpcPrefabName { get { return "Maps/TM/BG_TM_001_02"; } }
    private string CastleNpcPrefabName  { get { return "Maps/PM/BG_PM_Gate_001_01"; } }
    private string WorldName            { get { return "World"; } }

    /// <summary>
    /// Only searched for by name and never created. If no object named DynamicObjects exists, this
    /// returns null, and the child roots below are created with a null parent.
    /// </summary>
    public GameObject DynamicObjectsParent
    {
        get
        {
            if (mPrefabSettings.DynamicObjectsParentObject == null)
            {
                mPrefabSettings.DynamicObjectsParentObject = GameObject.Find(DynamicObjectsName);
            }
            return mPrefabSettings.DynamicObjectsParentObject;
        }
    }

    /// <summary>
    /// FindOrCreateObject first searches the whole scene by name. An active object named
    /// GroundCollision anywhere is reused; otherwise one is created under DynamicObjectsParent.
    /// </summary>
    public GameObject GroundCollisionObject
    {
        get
        {
            if (mPrefabSettings.GroundCollision == null)
            {
                mPrefabSettings.GroundCollision = FindOrCreateObject(GroundCollisionName, DynamicObjectsParent);
            }
            return mPrefabSettings.GroundCollision;
        }
    }

    public GameObject FactoryRootObject
    {
        get
        {
            if (mPrefabSettings.FactoryRoot == null)
            {
                mPrefabSettings.FactoryRoot = FindOrCreateObject(FactoryRootName, DynamicObjectsParent);
            }
            return mPrefabSettings.FactoryRoot;
        }
    }

    public GameObject NpcRootObject
    {
        get
        {
            if (mPrefabSettings.NpcRoot == null)
            {
                mPrefabSettings.NpcRoot = FindOrCreateObject(NpcRootName, DynamicObjectsParent);
            }
            return mPrefabSettings.NpcRoot;
        }
    }

    /// <summary>
    /// An Inspector value in the serialized field is kept. Otherwise the camera comes from
    /// Gui.Root's cameraForUi, and if there is no root, from a search under the home GUI cast to
    /// GUI_TownB_Properties. The result is cached.
    /// </summary>
    public Camera TownGuiCamera
    {
        get
        {
            if (mCache_TownGuiCamera == null)
            {
                Gui.Root root = Gui.Root.Instance;
                if (root != null)
                {
                    mCache_TownGuiCamera = root.cameraForUi.GetComponent<Camera>();
                }
                else
                {
                    mCache_TownGuiCamera = Gui.Root.FindComponentInChildren<Camera>((mTownGui as GUI_TownB_Properties).transform);
                }
            }
            return mCache_TownGuiCamera;
        }
    }

    private List<CityFactoryBase> _factoryList
    {
        get
        {
            if (mFactoryList == null)
            {
                mFactoryList = new List<CityFactoryBase>();
            }
            return mFactoryList;
        }
        set { mFactoryList = value; }
    }

    /// <summary>
    /// Counts only facilities that InitFactoryList finished initializing.
    /// </summary>
    private int FactoryCount { get { return _factoryList.Count; } }

    private CityFactoryBase PressFactory { get { return _pressFactory; } set { _pressFactory = value; } }

    private GameObject PressObj { get { return mPressObj; } set { mPressObj = value; } }

    // ロングタッチかどうか
    private bool IsLongTouch { get { return mIsPress && mPressTime >= LongTouchTime; } }

    /// <summary>
    /// Read from GameDataHolder, where StartBattle stores it with SetCityRestart before leaving for
    /// battle.
    /// </summary>
    RestartPoints  restartPoint          { get { return GameDataHolder.Instance._CityRestart; } }    // 復帰後に再開すべきシーンの選択
    public CityStat GetStat()               { return this._stat; }
    public DEVELOP_TOWN_MODE      developMode           { get { return GameDataHolder.Instance.developMode; } set { GameDataHolder.Instance.developMode = value; } }     //開発版街設定(街でパーティ編集とか実装見合わせるとか)
    public bool           isDevelopTown         { get { return GameDataHolder.Instance.bIsDevelopMode; } }//開発版街設定(街でパーティ編集とか実装見合わせるとか)
    public bool IsScenarioSceneStandby    { get { return fScenarioSceneStandby; } private set { fScenarioSceneStandby = value; } }//演出ロード終わった判定

    /// <summary>
    /// Handlers are combined into the static event and invoked once by OnDestroy. InitGUI and
    /// NewScenarioScene use this to tear down GUI they set up.
    /// </summary>
    public static void setExitEvent(Action a)
    {
        _ExiEvent += a;
    }
    public static void removeExitEvent(Action a)
    {
        _ExiEvent -= a;
    }
    /// <summary>
    /// Handlers are invoked first, so GUI they clean up is released before the collection. The
    /// event is then cleared so the next town starts with none.
    /// </summary>
    void OnDestroy()
    {
        if (_ExiEvent != null)
        {
            _ExiEvent();
            _ExiEvent = null;
        }
        // 街メモリ開放
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
        System.GC.Collect();
    }

	/// <summary>
	/// Awake
	/// </summary>
    void Awake()
    {
        IsScenarioSceneStandby = false;
        mIsPlayingScenario = false;
    }

	/// <summary>
	/// Start
	/// </summary>
    IEnumerator Start()
    {
        // 不要なオブジェクトを削除
        ShareHome.instance.ClearBonusCache();

        // ロビレコを開始していたら止める
        SingletonMonoBehaviour<TelretiaStayProc>.Instance.StopLobiRecording();
        // Cleared on every town entry so that later code does not see a stale request from an
        // earlier app switch.
        SingletonMonoBehaviour<TelretiaStayProc>.Instance.CalledFromOtherApplication = false;

        // バトル中はリソースを開放する
        SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.RemoveObjAll(false);
        yield return null;

        TelretiaAssetBundle.RemoveAllAssets(false);
        yield return Resources.UnloadUnusedAssets();

        System.GC.Collect();
        yield return null;
        System.GC.WaitForPendingFinalizers();
        yield return null;
        System.GC.Collect();
        yield return null;

		// Layers are resolved by name at run time. A name missing from the project's layer
		// settings gives -1.
		mLayerGround = LayerMask.NameToLayer("Ground");
		mLayerTargetGround = 1 << mLayerGround;
		mLayerGui      = LayerMask.NameToLayer("GUI");
        mLayerTargetGui = 1 << mLayerGui;
		mLayerFactory  = LayerMask.NameToLayer("CityObject");
        mLayerTargetFactory = 1 << mLayerFactory;

        // Must run before the first touch, because every town raycast needs the ground layer
        // collider.
        AddGroundCollision();

        // Instantiated only when no object tagged SoundPlayer exists, so a player kept from an
        // earlier scene is reused.
        if (GameObject.FindWithTag("SoundPlayer") == null) {                // SoundPlayerをインスタンス化 
            GameObject.Instantiate(TelretiaAssetBundle.Load("Sound/SoundPlayerPrefab", "Sound", false));
        }
        GameObject StayObj = GameObject.Find("StayProc");
        if (StayObj) {
            mStayProc = StayObj.GetComponent<TelretiaStayProc>();
        }

        // setupHome and showHome must come first, because Gui.Root.home is read right after and
        // becomes mTownGui.
        Gui.Root.Instance.setupHome();
        Gui.Root.Instance.showHome(true);

        GUI_TownB_Properties prop = Gui.Root.home as GUI_TownB_Properties;
        mTownGui = Gui.Root.home;

        // 街チュートリアル生成
        if(IsUseTutorialGUI() && !lock_PvpTutorial)
        {
            Share.NewGameTutorialData tutData = ShareTutorial.Instance.GetNewGameTutorialData();
            Share.PvpTutorialData pvpData = ShareTutorial.Instance.GetPvpTutorialData();
            bool isTutorial = SingletonMonoBehaviour<TelretiaStayProc>.Instance.TutorialStep >= 9;
            tutData.isInProgress = !isTutorial;
            pvpData.isStart = isTutorial;
            Gui.SingletonBase<Gui.Home>.Instance.isMainScreenInputable = false;
            fIsNewGameTutorial = true;
        }
        // Runs after mTownGui is set, because it may call updateCastleInfoUI and lock main-screen
        // input.
        CheckTutorialMode();

        GameDataHolder instanceHolder = GameDataHolder.Instance;
        instanceHolder.Init();
        // 復帰後の再開モードをチェック
        if (!mStayProc)
        {
            instanceHolder.mDevelopMode = DEVELOP_TOWN_MODE.DEVELOP_TOWN_STANBY;
        }
        else if (mStayProc && mStayProc.IsDevelopmentMode())
        {
            instanceHolder.mDevelopMode = DEVELOP_TOWN_MODE.DEVELOP_TOWN;
        }
        instanceHolder.ClearBattleResult();
        // IsResetting stays true until loading ends. Update clears it on leaving WaitLoad, and the
        // development branch below clears it at once.
        instanceHolder.IsResetting = true;
        // Starts as OK so that only a failing quest or helper request below can change it. A
        // non-OK value shows the error dialog later in Start.
        NetworkResultCode = Share.SERVER_CODE.OK;

        // Run as a coroutine on the asset bundle loader's object, so it lives as long as that
        // object, while Start waits for it to finish.
        yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(InitCityObjects());

        // クエストの場合、サーバから情報をとる。
        if (restartPoint == RestartPoints.QuestList && TelretiaOnlineProc.IsEnabled() &&
            (!mStayProc.IsPlayingTutorial || (mStayProc.IsPlayingTutorial && isAlreadyOpen_PvpMode && TutorialProcess == 9)))
        {
            Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
            yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.GetQuestData(LoadQuestCallback));
            yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(TelretiaOnlineProc.GetHelpers((helpers, code) =>
            {
                if (code == Share.SERVER_CODE.OK)
                {
                    if (helpers.Length > 0)
                    {
                        ShareTroopsDB.Instance.Helpers = helpers;
                    }
                    else
                    {
                        NetworkResultCode = Share.SERVER_CODE.CANT_CONNECTION;
                    }
                }
                else
                {
                    NetworkResultCode = code;
                }
            }));
            Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
        }

        InitGUI();
        // Sound is re-initialised for the town only when the town BGM is not already playing, so
        // music kept from the last visit is not restarted.
        if (SingletonMonoBehaviour<SoundPlayer>.Instance.GetPlayingBGMClip() != "BGM_002")
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.Init(SoundPlayer.VOLUME_TYPE.CITY, false);
        }

        // In a normal build the state becomes WaitLoad and Update finishes the start-up once
        // loading ends. During the tutorial the restart point is forced to Town, or to PvpTutorial
        // at step 11. For example, step 11 opens the PvP screen.
        if (mStayProc && !mStayProc.IsDevelopmentMode())
        {
            _stat = CityStat.WaitLoad;
            RestartPoints point = restartPoint;
            if (isDoingTutorial)
            {
                point = RestartPoints.Town;
                if (TutorialProcess == 11)
                {
                    point = RestartPoints.PvpTutorial;
                }
                IsScenarioSceneStandby = true;
            }

            // 復帰ポイントに応じた画面を開く
            if (point == RestartPoints.Versus || point == RestartPoints.PvpTutorial)
            {
                ShowAfterBattleVersusContent();
            }
            else if (point == RestartPoints.Defense)
            {
                ShowAfterPreviewDefenense();
            }
            else if (point == RestartPoints.Raid)
            {
                ShowAfterBattleRaidContent();
            }
        }
        else
        {
            SingletonMonoBehaviour<SoundPlayer>.Instance.PlayBGM("BGM_002", true);
            _stat = CityStat.Start;
            GameDataHolder.Instance.IsResetting = false;
        }

        SetLobiHomeButton();
        // For Raid and QuestList returns, standby stays false until the raid screen or the
        // after-battle world map or story reports back. Every other return point is ready now.
        if (restartPoint != RestartPoints.Raid && restartPoint != RestartPoints.QuestList)
        {
            IsScenarioSceneStandby = true;
        }

        // The dialog's OK handler reloads the City scene, which runs this whole start-up again.
        if (NetworkResultCode != Share.SERVER_CODE.OK)
        {
            GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
            alert.showServerCommonError((int)NetworkResultCode, NetworkResultCode, OnPushNetworkLoadQuestErrDialog);
        }

        // Online and outside the tutorial, counts, badges and the castle balloon are refreshed
        // before the announcements. mIsPlayingScenario stays true while AnnouncementCo runs, so
        // CheckTouchGUI reports every tap as a GUI tap until the announcements end.
        if (TelretiaOnlineProc.IsEnabled() && !mStayProc.IsPlayingTutorial)
        {
            if (SELDANOR.Generic.dialog.listCnt > 0)
            {
                mTownGui.isMainScreenInputable = false;
            }
            TelretiaOnlineProc.UpdateTownCountProperties();
            UpdateCastleFriendEventCount(TelretiaOnlineProc.friendRequestCount + TelretiaOnlineProc.FriendCallCount);
            UpdateCastleBalloonAlert();
            UpdateIconBatch();

            // お知らせ表示
            mIsPlayingScenario = true;
            fShowStartPopup = false;
            yield return StartCoroutine(AnnouncementCo());
            mIsPlayingScenario = false;

            //ホームのとき，ボーナスアイコンとか
            if (mTownGui as Gui.Home)
            {
                StartCoroutine(UpdateIconBatchCo());
                StartCoroutine(UpdateBonusNPC(fShowStartPopup));
            }
        }
        else
        {
            // In the tutorial or offline, headlines come from the feed when one was received
            // online, and otherwise from TutorialData.
            if (TelretiaOnlineProc.IsEnabled() && SELDANOR.Generic.feed.listCnt > 0)
            {
                // Each item's orderNo is used as its array slot. It must be a distinct value below
                // listCnt: a larger one throws, and a repeated one leaves another slot null.
                string[] headlines = new string[SELDANOR.Generic.feed.listCnt];
                for (int i = 0; i < SELDANOR.Generic.feed.listCnt; i++)
                {
                    headlines[SELDANOR.Generic.feed.list(i).orderNo] = SELDANOR.Generic.feed.list(i).info;
                }
                mTownGui.headline = headlines;
            }
            else
            {
                mTownGui.headline = TutorialData.GetHeadlines();
            }
        }

        // Input is unlocked last, after announcements and the restart screen have been queued.
        if (mTownGui != null)
        {
            mTownGui.isMainScreenInputable = true;
        }
    }

    /// <summary>
    /// ボーナスの更新
    /// </summary>
    IEnumerator UpdateBonusNPC(bool isWait)
    {
        if (isWait)
        {
            yield return new WaitForSeconds(0.5f);
        }

        // オフラインやチュートリアル中はボーナスを表示しない
        if (!TelretiaOnlineProc.IsEnabled() ||
            (mStayProc.IsPlayingTutorial && !(isAlreadyOpen_PvpMode && TutorialProcess == 9)))
        {
            ShareHome.instance.IsBonusDisabled = true;
            Gui.SingletonBase<Gui.Home>.Instance.homeMainUI.baBonus.showBonusButton(false);
            yield break;
        }

        // 演出中は待つ
        while (mTownGui != null &&
            (mTownGui.IsDisplayedSomething || !IsScenarioSceneStandby || _stat == CityStat.PlayingStory))
        {
            yield return null;
        }
        if (mTownGui == null) yield break;

        yield return StartCoroutine(ShareHome.instance.UpdateBonus());

        // ボーナスボタンのアイコン表示
        Gui.SingletonBase<Gui.Home>.Instance.homeMainUI.baBonus.showBonusButton(ShareHome.instance.GetBonusDataOfStatus(Share.BONUS_STATUS.UNTAKEN) != null);
    }

    /// <summary>
    /// Only the result code is kept; the world map data is not read here. A later failing helper
    /// request can overwrite this code.
    /// </summary>
    void LoadQuestCallback(Share.WorldMapData data, Share.SERVER_CODE code)
    {
        NetworkResultCode = code;
    }

    /// <summary>
    /// Reloads the City scene, which runs Start again and retries the requests.
    /// </summary>
    void OnPushNetworkLoadQuestErrDialog()
    {
        mStayProc.ChangeScene(TelretiaStayProc.SceneType.City, 0, null);
    }

	/// <summary>
	/// お知らせ読み込み
	/// </summary>
    IEnumerator AnnouncementCo()
    {
        mIsWaitingInfo = false;
        yield return new WaitForSeconds(1.0f);

        mTownGui.isMainScreenInputable = true;

        // 編成コストオーバーのパーティを探す
        int costOverIndex = -1;
        for (int i = 0; i < SELDANOR.Generic.offenseParty.listCnt; i++)
        {
            if (SELDANOR.Generic.offenseParty.list(i).isCostOver != 0)
            {
                costOverIndex = i;
                break;
            }
        }

        // 探索協力リストの表示要求
        bool isExploreSupport = false;
        // The explore-support flag is taken and cleared only when no party is over cost. Otherwise
        // it stays set for a later visit.
        if (costOverIndex == -1)
        {
            isExploreSupport = ShareExploreDB.Instance.hasSupportList;
            ShareExploreDB.Instance.hasSupportList = false;
        }

        // ヘッドライン
        if (SELDANOR.Generic.feed.listCnt > 0)
        {
            string[] headlines = new string[SELDANOR.Generic.feed.listCnt];
            for (int i = 0; i < SELDANOR.Generic.feed.listCnt; i++)
            {
                headlines[SELDANOR.Generic.feed.list(i).orderNo] = SELDANOR.Generic.feed.list(i).info;
            }
            mTownGui.headline = headlines;
        }

        // ページ受信していたらそのダイアログでお知らせ
		if (SELDANOR.Generic.dialog.listCnt > 0)
        {
			Share.DialogInformation[] DIs = new Share.DialogInformation[SELDANOR.Generic.dialog.listCnt];
			for (int count = 0; count < SELDANOR.Generic.dialog.listCnt; count++)
            {
				SELDANOR.GenericDialogListItem item = SELDANOR.Generic.dialog.list(count);
				string link = TelretiaOnlineProc.MakeMessageBoxHtmlFileName(item.messageNo.ToString());
				TelretiaOnlineProc.CreateMessageBoxHtmlFile(link, item.body);
				DIs[count] = new Share.DialogInformation((int)item.messageNo, item.title, link);
			}

            mIsWaitingInfo = true;
            if (_stat != CityStat.PlayingStory)
            {
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                // 演出が終わるまで待つ
                while (_stat == CityStat.PlayingStory)
                    yield return null;
            }

            // Auto-close is turned off so the web view stays until the user closes it, which calls
            // InfoCallback.
            Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.isAutoClose = false;
            Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertWebView.show(DIs, InfoCallback);
            while (mIsWaitingInfo)
                yield return null;
		}

        // Lobiレコード
        if (Kayac.Lobi.SDK.LobiRecBridge.IsSupported() && !OptionData.IsLobiTermsShow())
        {
            bool shownAlert = true;
            Gui.AlertConfirmLobiRecPermission lobiAlert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmPermissionForLobiRec;
            lobiAlert.show(TelretiaOnlineProc.legalUrl, (isOn) =>
            {
                OptionData.SetLobiRecEnabled(isOn);
                OptionData.SetLobiTermsShow(true);
                shownAlert = false;
            });

            while (shownAlert)
                yield return null;
        }

		// バージョンが上がったら最後に開いてから24時間経過するまでは表示しない
		if(TelretiaOnlineProc.forceShowMessageThisVersion)
		{
			// 現在時刻
			DateTime nowTime = ShareTime.Now;
			// The flag set below is cleared when 24 hours have passed since the last showing, or
			// when the saved URL differs from the current news URL. It is also cleared whenever
			// the current hour of day is smaller than the last shown hour. For example, last shown
			// at 22:00 and now 08:00 the next day clears it after 10 hours.
			int lastHour = TelretiaOnlineProc.lastShowMessageTimestamp.Hour;
			int nowHour = nowTime.Hour;
			bool isDiffrentInfo = false;

			// URLを比較
			if (SELDANOR.Save.chkKV("InfoURL") && SELDANOR.Save.getKV("InfoURL") != TelretiaOnlineProc.URL_HOWTO_NEWS) {
				// 現在のお知らせと違う場合は更新をしとく
				isDiffrentInfo = true;
			}

			// 24時間以上たってるか、URL違う場合はフラグを折る
			if (lastHour > nowHour || (nowTime - TelretiaOnlineProc.lastShowMessageTimestamp).TotalHours >= 24 || isDiffrentInfo)
			{
				// フラグを折って保存してるURLと時間をクリア
				TelretiaOnlineProc.forceShowMessageThisVersion = false;
				SELDANOR.Save.clrKV("InfoURL");
				SELDANOR.Save.clrKV("InfoTime");
			}
		}

        // Setting the flag and timestamp here means this block runs again only after the check
        // above clears the flag. When returning from a battle or preview, it first waits until
        // nothing else is on screen and the story is done, and it aborts the whole coroutine if
        // the GUI is gone.
        if(!TelretiaOnlineProc.forceShowMessageThisVersion)
        {
            TelretiaOnlineProc.forceShowMessageThisVersion = true;
            TelretiaOnlineProc.lastShowMessageTimestamp = ShareTime.Now;
            if (restartPoint == RestartPoints.QuestList ||
                restartPoint == RestartPoints.Versus ||
                restartPoint == RestartPoints.Defense ||
                restartPoint == RestartPoints.Raid)
            {
                // 演出が終わるまで待つ
                while (mTownGui != null &&
                    (mTownGui.IsDisplayedSomething || !IsScenarioSceneStandby || _stat == CityStat.PlayingStory))
                    yield return null;
                if (mTownGui == null) yield break;
                mTownGui.isMainScreenInputable = false;
            }

            // 保存したURLと時刻があれば、その時刻から24時間経過するまではお知らせ強制表示しない
            bool forceViewMessageBox = true;
            // The window is skipped when the same URL was shown less than 24 hours ago and the
            // saved hour is not later than the current hour. For example, saved at 09:00 and now
            // 15:00 the same day skips it, while saved at 20:00 and now 15:00 the next day shows
            // it.
            if (SELDANOR.Save.chkKV("InfoURL") && SELDANOR.Save.getKV("InfoURL") == TelretiaOnlineProc.URL_HOWTO_NEWS &&
                SELDANOR.Save.chkKV("InfoTime"))
            {
                // 現在時刻
                DateTime timeInfo = DateTime.FromBinary(System.Convert.ToInt64(SELDANOR.Save.getKV("InfoTime")));
                DateTime nowDateTime = ShareTime.Now;
                int timeInfoHour = timeInfo.Hour;
                int nowDateTimeHour = nowDateTime.Hour;
                // フラグ状態算出
                if (timeInfoHour <= nowDateTimeHour)
                {
                    TimeSpan timeSpan = nowDateTime - timeInfo;
                    if (timeSpan.TotalHours < 24)
                    {
                        forceViewMessageBox = false;
                    }
                }
            }

            mTownGui.isMainScreenInputable = true;
            // The URL and time are saved as the news window opens. The time is saved as the string
            // of DateTime.ToBinary, which the check above reads back with FromBinary.
            if (forceViewMessageBox)
            {
                mTownGui.isMainScreenInputable = false;
                mIsWaitingInfo = true;
                yield return new WaitForSeconds(1.0f);

                mTownGui.isMainScreenInputable = true;
                mTownGui.showFullHtmlWindow("おしらせ", TelretiaOnlineProc.URL_HOWTO_NEWS, InfoCallback);
                SELDANOR.Save.setKV("InfoURL", TelretiaOnlineProc.URL_HOWTO_NEWS);
                SELDANOR.Save.setKV("InfoTime", ShareTime.Now.ToBinary().ToString());
                while (mIsWaitingInfo)
                    yield return null;
            }

            // ログインボーナス
            if (SELDANOR.Generic.loginBonus.continuousType != 0)
            {
                // 配信データの作成
                mIsWaitingInfo = true;
                Share.LoginBonusItemInformation[] item_data = new Share.LoginBonusItemInformation[SELDANOR.Generic.loginBonus.itemCount];
                for (int list_count = 0; list_count < SELDANOR.Generic.loginBonus.itemCount; list_count++)
				{
                    SELDANOR.GenericConsecutiveListItem pair = SELDANOR.Generic.loginBonus.consecutiveList(list_count);
					item_data[list_count] = new Share.LoginBonusItemInformation(
						(Share.RECEIVED_ITEM_TYPE)pair.type,
                        pair.no,
                        pair.itemLevel,
                        pair.count,
                        pair.remarks);
				}

                Share.LoginBonusInformation data = new Share.LoginBonusInformation(
                    true,
                    SELDANOR.Generic.loginBonus.frameType,
                    SELDANOR.Generic.loginBonus.consecutiveDays,
                    item_data
                );

                // ログインボーナス表示
                GUI_TownB_AlertLoginBonus mGui = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertLoginBonus;
                mGui.show(data, InfoCallback);

                while (mIsWaitingInfo)
                    yield return null;
            }

            // キャラお迎えヘルパー
            if (SELDANOR.Generic.helper.friendPt > 0)
            {
                mIsWaitingInfo = true;
                mTownGui.ShowHelperInfo(SELDANOR.Generic.helper.friendsUsedHelperNum, SELDANOR.Generic.helper.nonFriendsUsedHelperNum, SELDANOR.Generic.helper.friendPt, InfoCallback);

                while (mIsWaitingInfo)
                    yield return null;
            }

            // 防衛ガーディアンビースト受け取り
            if (SELDANOR.Generic.basic.beastNo > 0)
            {
                mIsWaitingInfo = true;
                mTownGui.ShowDefenseInfo(SELDANOR.Generic.basic.beastNo, SELDANOR.Generic.basic.beastLevel, InfoCallback);

                while (mIsWaitingInfo)
                    yield return null;
            }

			// 成功した探索の協力報告
			if (SELDANOR.Generic.exploreHelper.friendsUsedHelperNum > 0)
			{
				mIsWaitingInfo = true;
				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				// The report names the number of friends helped. It adds the friend points line
				// when points were earned and the discovery-rate line otherwise.
				builder.AppendFormat("{0}人のフレンドの探索に協力しました。", SELDANOR.Generic.exploreHelper.friendsUsedHelperNum);
				if (SELDANOR.Generic.exploreHelper.friendPt > 0)
				{
					builder.AppendLine();
					builder.AppendLine("協力のお礼に");
					builder.AppendFormat("フレンドポイントを{0}獲得しました。", SELDANOR.Generic.exploreHelper.friendPt);
				}
				else
				{
					builder.AppendLine("秘境発見率が上昇しました。");
				}
				GUI_TownB_AlertBasic alert = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
				alert.show("探索の協力報告", builder.ToString(), InfoCallback);

				while (mIsWaitingInfo)
					yield return null;
            }

            // メッセージポップアップ表示
            if (SELDANOR.Generic.message.newMessageCnt > 0)
            {
                mIsWaitingInfo = true;
                mTownGui.ShowMessageInfo(SELDANOR.Generic.message.newMessageCnt, InfoCallback);

                while (mIsWaitingInfo)
                    yield return null;

                // 受信箱を開く
                if (costOverIndex == -1 && !isExploreSupport)
                {
                    Gui.SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_Inbox>().showInbox();
                    fShowStartPopup = true;
                }
            }
        }

        // Runs last, so the cost-over warning shows after all other popups. Both branches mark a
        // start popup as shown, which delays the bonus check by 0.5 s.
        if (costOverIndex >= 0)
        {
            mTownGui.ShowPartyCostOverAlert(costOverIndex);
            fShowStartPopup = true;
        }
        else if (isExploreSupport)
        {
            fShowStartPopup = true;
            Debug.Log("VIEW EXPLORE SUPPORT LIST");
        }
    }

    /// <summary>
    /// Shared close callback for every popup in AnnouncementCo. It only ends the current wait.
    /// </summary>
    void InfoCallback()
    {
        mIsWaitingInfo = false;
    }

	/// <summary>
	/// Update
	/// </summary>
    void Update()
    {
        switch (_stat)
        {
        // ロード画面の間
        case CityStat.WaitLoad:
            // Loading is still in progress, so nothing is done this frame.
            if (mStayProc && mStayProc.IsLoading())
                return;

            if (SingletonMonoBehaviour<SoundPlayer>.Instance.GetPlayingBGMClip() != "BGM_002")
            {
                SingletonMonoBehaviour<SoundPlayer>.Instance.PlayBGM("BGM_002", true);
            }
            // ロード終了
            GameDataHolder.Instance.IsResetting = false;
            bool isEvent = false;
            // QuestListから始まる用のイベント
            if (restartPoint == RestartPoints.QuestList)
            {
                isEvent = true;
            }
            // バトルから帰ってきた直後のチュートリアル
            else if (isDoingTutorial && !isClearFactoryTutorial)
            {
                Share.NewGameTutorialData data = ShareTutorial.Instance.GetNewGameTutorialData();
                if (data.tutCode != TutorialProcess)
                    isEvent = true;
            }

            // 再開開始演出
            if(isEvent){
                PlayClearStageText();
            }else{
                StartTown();
            }

            UpdateGUI();

            break;

        case CityStat.PlayingStory:
        case CityStat.Start:
            // 演出再生中は街をタップできないように
            if (_stat != CityStat.PlayingStory)
            {
                TouchUpdate();
            }

            // タイトルに戻るゴール通知
            if (ShareExploreDB.Instance.hasSupportList && ShareExploreDB.Instance.isReturnTitle)
            {
                ShareExploreDB.Instance.isReturnTitle = false;
                mStayProc.ChangeScene(TelretiaStayProc.SceneType.Title, 0, null);
                return;
            }

            UpdateGUI();
            break;
        }
    }

    /// <summary>
    /// タップ時のアップデート
    /// </summary>
    void TouchUpdate()
    {
        //画面が押されたかどうか
        if (Input.GetButton("Fire1") || Input.touchCount == 1)
        {
            // First pressed frame: only the start of the press is recorded. Time counting begins
            // on the next frame.
            if (mIsPress == false)
            {
                //このフレームが初めてのタップ
                OnBeganTouch();
                mIsPress = true;
            }
            else if (!mIsTouchGUI)
            {
                //指が触れている時間をはかる
                mPressTime += Time.deltaTime;
                //ロングタッチになったらタップ処理
                if (mIsPressTown && IsLongTouch)
                {
                    OnEndTouch();
                }
            }
        }
        else
        {
            // On release, the press is finished once and the GUI and town flags are reset for the
            // next press.
            if (mIsPress)
            {
                OnEndTouch();
                mIsPress = false;
            }
            mIsTouchGUI = false;
            mIsPressTown = false;
        }
    }

    /// <summary>
    /// タップ開始時の処理
    /// </summary>
    void OnBeganTouch()
    {
        mCachedMousePosition = Input.mousePosition;
        mPressTime = 0.0f;

        // GUIをクリックした
        if (CheckTouchGUI(mCachedMousePosition))
        {
            mIsTouchGUI = true;
            return;
        }

        // タップされた場所のオブジェクトを取得
        Ray ray = Camera.main.ScreenPointToRay(mCachedMousePosition);
        if (Physics.Raycast(ray, out mHit, Mathf.Infinity, mLayerTargetGround | mLayerTargetFactory))//Ground or CityObject
        {
            PressObj = mHit.collider.gameObject;
            CityFactoryBase targetFactory;
            if (PressObj.layer == mLayerFactory && CheckToutchFactory(PressObj, out targetFactory))
            {
                PressFactory = targetFactory;
                PressFactory.OnPress(true);
            }
        }

        // Set even when the ray hit nothing, so the long-press check in TouchUpdate also runs for
        // presses on empty ground.
        mIsPressTown = true;
    }

    /// <summary>
    /// タップされた時の処理
    /// </summary>
    void OnEndTouch()
    {
        if (isDoingTutorial)
        {
            // ここで次の画面に遷移とか
            if (CheckTouchToutorialContents(false))
            {
                mTutorial.StartCheck_ClickContents();
            }

            return;
        }

        // なにをタッチしてたっけ
        if (PressObj == null) return;

        Vector3 mouse_pos = Input.mousePosition;
        if (mIsPressTown && mPressTime >= TouchTime && !CheckTouchGUI(mouse_pos))
        {
            // タップされた場所のオブジェクトを取得
            Ray ray = Camera.main.ScreenPointToRay(mouse_pos);
            if (Physics.Raycast(ray, out mHit, Mathf.Infinity, mLayerTargetGround | mLayerTargetFactory))//Ground or City
            {
                GameObject obj = mHit.collider.gameObject;
                CityFactoryBase targetFactory;
                if (obj.layer == mLayerFactory && PressFactory != null && CheckToutchFactory(obj, out targetFactory) && targetFactory.CityFactoryType == PressFactory.CityFactoryType) {
                    ShareAction.Instance.GameAction(Share.ACTION.TAP, null);
                    // Passes whether this was a long press, so the facility can react to a short
                    // and a long tap differently.
                    targetFactory.Click(IsLongTouch);
                }
            }
        }

        if (PressFactory != null) {
            PressFactory.OnPress(false);
            PressFactory = null;
        }
        if (this.charInfo != null)
        {
            this.charInfo = null;
        }
        PressObj = null;
    }

    /// <summary>
    /// タップした位置がGUIの上かどうか
    /// </summary>
    /// <param name="hitpos"></param>
    /// <returns></returns>
    bool CheckTouchGUI(Vector3 hitpos)
    {
        if (!mTownGui.isMainScreenInputable || mIsPlayingScenario) return true;
        // With no GUI camera found, every touch counts as a town touch.
        if (TownGuiCamera == null) return false;
        Ray ray = TownGuiCamera.ScreenPointToRay(hitpos);
        return Physics.Raycast(ray, 100f, mLayerTargetGui);
    }

    /// <summary>
    /// 街画面で建造物をタップしたか検知
    /// </summary>
    /// <param name="objName">タップしたオブジェクト</param>
    /// <param name="findObj">タップした建造物(見つからない場合null)</param>
    /// <returns></returns>
    bool CheckToutchFactory(GameObject objName, out CityFactoryBase findObj)
    {
        findObj = this._factoryList.Find(factory => factory.IsButtonParts(objName));
        return findObj != null;
    }

    /// <summary>
    /// 地面にCollisionを張る
    /// </summary>
    void AddGroundCollision()
    {
        GameObject ground = GroundCollisionObject;
        if (ground)
        {
            // 強制的に変更
            ground.layer = LayerMask.NameToLayer("Ground");
            BoxCollider col = ground.AddComponent("BoxCollider") as BoxCollider;
            col.size = new Vector3(1000f, 0f, 1000f);
        }
    }

    /// <summary>
    /// 王城, 兵舎, 守備施設を設置する
    /// </summary>
    IEnumerator InitCityObjects()
    {
        // 施設一覧を生成
        yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(this.InitFactoryList());

        // ステータスを初期化
        DebugSettingsProperties settings = new DebugSettingsProperties();
        settings.Init();
        // デバッグモードのステータスを代入
        if (isDevelopTown)
        {
            settings = this.debugsettings;
            // 施設レベルアップテストモードを有効にする
            if (isDevelopTown)
            {
                settings.LEVEL_UP_TEST_MODE = true;
                // 補正値補正
                if (settings.LEVEL_UP_TEST_TIME <= 0.0f)
                {
                    settings.LEVEL_UP_TEST_TIME = 5.0f;
                }
            }
        }

        //全施設初期化
        foreach (CityFactoryBase cfObj in this._factoryList)
        {
            //デバッグ用補正値代入
            if (isDevelopTown)
            {
                cfObj.SetDebugLevelUpTime(settings.LEVEL_UP_TEST_TIME);
            }
            // Setup runs after SetDebugLevelUpTime, so a development town's facilities see the
            // test time while they set up.
            cfObj.Setup(0);
        }

        // 初回はデフォルト状態
        if (!isClearPvpTutorial || isDoingTutorial)
            ChangeDefensStanbyMode(true);

        ObserveEvt();
    }

    /// <summary>
    /// 守備施設の待機状態を切り替える
    /// </summary>
    public void ChangeDefensStanbyMode(bool isStandby)
    {
        CityDefense defense = GetFactoryInstanse(Share.FACTORY_TYPE.DEFENSE) as CityDefense;
        if (defense)
        {
            defense.ChangeStandbyMode(isStandby);
        }
    }

    /// <summary>
    /// When the home GUI is a Gui.Home, this fills the URLs for its info buttons and pushes a
    /// back-key handler. The back key asks to quit the app, except while the tutorial shows its
    /// text window. The level-up events of ShareFactoryDB are forwarded to the matching facility,
    /// which is looked up again each time an event fires.
    /// </summary>
    void ObserveEvt()
    {
        var factoryEvt = ShareFactoryDB.Instance;
        if (mTownGui as Gui.Home)
        {
            Gui.SingletonBase<Gui.Home>.Instance.urlDict = new Dictionary<HomeButtonType, string>
            {
                { HomeButtonType.information   ,  TelretiaOnlineProc.URL_HOWTO_NEWS },
                { HomeButtonType.contact       ,  TelretiaOnlineProc.supportUrl },
                { HomeButtonType.help          ,  "Help.html" },
                { HomeButtonType.backup        ,  TelretiaOnlineProc.BRIDGE_URL },
                { HomeButtonType.terms         ,  TelretiaOnlineProc.legalUrl },
                { HomeButtonType.credit        ,  "Credits.html" },
                { HomeButtonType.copyright     ,  "Copyright.html" },
                { HomeButtonType.recommend     ,  "http://recommend.example/?utm_source=app&utm_medium=app" }
            };
            // ネイティブの戻るキー処理実装
            var back = new BackNotifier(() =>
            {
                if ((mTutorial != null) && (mTutorial.IsShowTextWindow)) return;
                GUI_TownB_AlertConfirmBasic w = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBasic;
                w.show("アプリ終了の確認", "アプリを終了します。\nよろしいですか？", () => Application.Quit(), null);
            }, false, 0.5f);
            BackObserver.config.Push(back);
        }
        factoryEvt.StartLevelUpBarracksEvt += () =>
        {
            // 兵舎演出スタート
            StartLevelUp(FACTORY_TYPE.BARRACKS);
        };
        factoryEvt.LevelUpBarracksEvt += () =>
        {
            // 兵舎演出終了
            CompleteLevelUp(FACTORY_TYPE.BARRACKS);
        };
        factoryEvt.StartLevelUpPlantEvt += () =>
        {
            // 研究施設演出スタート
            StartLevelUp(FACTORY_TYPE.PLANT);
        };
        factoryEvt.LevelUpPlantEvt += () =>
        {
            // 研究施設演出終了
            CompleteLevelUp(FACTORY_TYPE.PLANT);
        };
        factoryEvt.StartLevelUpDefenseEvt += () =>
        {
            // 守備施設演出スタート
            StartLevelUp(FACTORY_TYPE.DEFENSE);
        };
        factoryEvt.LevelUpDefenseEvt += () =>
        {
            // 守備施設演出終了
            CompleteLevelUp(FACTORY_TYPE.DEFENSE);
        };
    }

    /// <summary>
    /// Skips silently when the facility type is not in the list.
    /// </summary>
    void StartLevelUp(FACTORY_TYPE type)
    {
        var factory = GetFactoryInstanse(type);
        if (factory)
        {
            factory.StartLevelUp();
        }
    }
    void CompleteLevelUp(FACTORY_TYPE type)
    {
        var factory = GetFactoryInstanse(type);
        if (factory)
        {
            factory.CompleteLevelUp();
        }
    }

    /// <summary>
    /// 施設のリストを初期化し、施設のインスタンスを生成する
    /// </summary>
    /// <returns></returns>
    IEnumerator InitFactoryList()
    {
        // 施設のインスタンス化
        _factoryList = new List<CityFactoryBase>();
        GameObject factoryRootObj = FactoryRootObject;

		FACTORY_TYPE[] types = ShareUtils.GetEnumValues<FACTORY_TYPE>();

		foreach (FACTORY_TYPE t in types)
		{
			CityFactoryBase cfb = CreateFactory(t, factoryRootObj);
			// 初期化(Awake的な
			if (cfb)
			{
				yield return SingletonMonoBehaviour<TelretiaAssetBundle>.Instance.StartCoroutine(cfb.FactoryInit(null));
				_factoryList.Add(cfb);
			}
		}
    }

    /// <summary>
    /// 指定した施設のインスタンスを渡す
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public CityFactoryBase GetFactoryInstanse(FACTORY_TYPE type)
    {
        FACTORY_TYPE type_buf = type;
        return _factoryList.Where(factory => factory.CityFactoryType == type_buf).FirstOrDefault();
    }

    /// <summary>
	/// 種類ごとに施設クラスを作ってPrefabを指定
    /// </summary>
    /// <param name="t"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    CityFactoryBase CreateFactory(FACTORY_TYPE t, GameObject parent)
    {
        GameObject obj = CityCharBase.CreateObject(t.ToString(), parent);
        if (obj)
        {
            switch (t)
            {
                case FACTORY_TYPE.KING_CASTLE: return obj.AddComponent<CityKingCastle>();
                case FACTORY_TYPE.BARRACKS:    return obj.AddComponent<CityBarracks>();
                case FACTORY_TYPE.PLANT:       return obj.AddComponent<CityPlant>();
                case FACTORY_TYPE.DEFENSE:     return obj.AddComponent<CityDefense>();
                default:
                    CityFactoryBase cfb = obj.AddComponent<CityFactoryBase>();
                    cfb.CityFactoryType = t;
                    return cfb;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns at once without a home GUI. Otherwise it subscribes the battle-start and preview
    /// handlers and the tutorial hooks to the GUI proxy. The proxy's removeAllEvt is registered as
    /// an exit handler so these subscriptions are dropped when the town is destroyed. It then
    /// resets the castle counters and selects the world map quest.
    /// </summary>
    void InitGUI()
    {
        if (mTownGui == null) return;

        GameDataHolder instanceHolder = GameDataHolder.Instance;

        GUI_TownB_Proxy guiInstance = Gui.SingletonBase<GUI_TownB_Proxy>.Instance;
        setExitEvent(guiInstance.removeAllEvt);
        guiInstance.questStartEvt += OnClickQuestBattleStartConfirmButton;
        guiInstance.pvpStartEvt += OnClickVersusBattleStartConfirmButton;
        guiInstance.showPvpContentsEvt += OnClickVersusWhenNotCompleteTutorialEvents;
        guiInstance.defensePreviewEvt += OnClickPreviewButton;
        ShareRaid.Instance.SetRaidStartEvt(OnClickRaidBattleStartConfirmButton);

		// 対戦相手表示完了後のイベント
		guiInstance.showSelectPvpPlayerEvt += () =>
		{
			// Each tutorial hook only passes the GUI event on while a tutorial runs and its object
			// exists.
			if(isDoingTutorial && mTutorial != null)
			{
				mTutorial.StartCheck_SelectPvpPlayer();
			}
		};

		// ガチャ表示完了後のイベント
		guiInstance.gachaOpenEvt += () => 
		{
			if(isDoingTutorial && mTutorial != null)
			{
				mTutorial.StartCheck_OpenGacha();
			}
		};

		// ガチャ開始のイベント
		guiInstance.gachaStartGachaEvt += () =>
		{
			if(isDoingTutorial && mTutorial != null)
			{
				mTutorial.StartCheck_GachaStart();
			}
		};

		// ガチャ結果確認後閉じるイベント
		guiInstance.gachaResultCloseEvt += () =>
		{
			if(isDoingTutorial && mTutorial != null)
			{
				mTutorial.StartCheck_GachaResultClose();
			}
		};

		// 兵士強化完了後閉じるイベント
		guiInstance.troopsCombineCompleteEvt += () =>
		{
			if(isDoingTutorial && mTutorial != null)
			{
				mTutorial.StartCheck_TroopsCombineComplete();
			}
		};

		// 武器製造完了後閉じるイベント
		guiInstance.productWeaponCompleteEvt += () =>
		{
			if(isDoingTutorial && mTutorial != null)
			{
				mTutorial.StartCheck_WeaponProductCombineComplete();
			}
		};

        // All status flags are raised and then lowered at once by UpdateStatusLable, which also
        // applies any stamina or medal recovery due.
        instanceHolder.statusUpdateFlags.SetAll(true);
        UpdateStatusLable();

        // ウィンドウストッカーを登録
        mTownGui.WindowStocker = instanceHolder.mQueue;

        GUI_TownB_Properties target_gui = mTownGui as GUI_TownB_Properties;
        if (target_gui != null)
        {
            GUI_FactoryProperties factoryInfo = target_gui.factoryProperties;

            // Counters start at zero. The balloon update that follows therefore sees 0 against the
            // cached -1, records 0 and creates no icon.
            factoryInfo.kingCastle.FriendCallCount = 0;
            factoryInfo.kingCastle.exclamation_count = 0;
            // 日課クエストの初期化
            factoryInfo.kingCastle.exclamation_quest_count = 0;
            // 防衛施設建設可能数の初期化
            factoryInfo.kingCastle.protectFacilityCount = 0;
            factoryInfo.barracks.count = 0;
            factoryInfo.plant.count = 0;
            UpdateCastleBalloonAlert();
        }

        // After a battle in a normal build, the world map jumps to the stored quest type.
        // Otherwise the stage selection is reset and the current quest type is kept.
        bool forceJump = false;
        if (mStayProc && !mStayProc.IsDevelopmentMode() &&
           restartPoint != RestartPoints.None) {
            forceJump = true;
        } else {
            instanceHolder.InitSelectStage(true);
        }
        UpdateWorldMap(forceJump);
    }

    /// <summary>
    /// Polls every 0.1 s and, each time the GUI goes from showing something to showing nothing,
    /// refreshes the castle balloon. It never ends by itself and stops only with its host.
    /// </summary>
    IEnumerator UpdateCastleBalloonAlertCo()
    {
        GUI_TownB_Properties foreground = mTownGui as GUI_TownB_Properties;
        if (foreground == null) yield break;

        while (true)
        {
            if (mTownGui != null && mTownGui.IsDisplayedSomething != _isTownTutorialViewLatest)
            {
                _isTownTutorialViewLatest = mTownGui.IsDisplayedSomething;
                if (!_isTownTutorialViewLatest)
                {
                    // 吹出し更新
                    UpdateCastleBalloonAlert();
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// 王城パネルのフレンド受け取り吹出し表示
    /// </summary>
    void UpdateCastleBalloonAlert()
    {
        GUI_TownB_Properties foreground = mTownGui as GUI_TownB_Properties;
        int callCount = 0;
        if (foreground != null)
        {
            GUI_FactoryProperties factoryInfo = foreground.factoryProperties;
            callCount = factoryInfo.kingCastle.FriendCallCount;
            // 通信完了した時か、フラグ立ってたときのみ作成
            if (mCache_ExclamationCount != callCount)
            {
                mCache_ExclamationCount = callCount;
                if (callCount > 0)
                {
                    // 既に作成してたら無視
                    if (mBalloonIcon == null)
                    {
                        mBalloonIcon = foreground.AddBalloonIcon(new Vector3(-3.0f, 6.25f, -35.0f), Share.BALLOON_ICON_TYPE.EXCLAMATION, 0);
                        mBalloonIcon.collider.enabled = false;
                    }
                }
                else if (mBalloonIcon != null)
                {
                    mBalloonIcon.Hide();
                    mBalloonIcon = null;
                }
            }
        }
    }

    /// <summary>
    /// ボタンバッチ更新・ショートカット的な
    /// </summary>
    IEnumerator UpdateIconBatchCo()
    {
        var tp = mTownGui as Gui.Home;
        var mIconCnt = 0;
        var flgDB = ShareFlagDB.Instance;
        if (tp == null) yield break;

        while (mTownGui != null)
        {
            // 通知数合計
            var cnt = TelretiaOnlineProc.friendRequestCount + TelretiaOnlineProc.FriendCallCount +
                flgDB.GetTroopsNewCount() + flgDB.GetCrystalNewCount() + flgDB.GetEvolutionMaterialNewCount() + flgDB.GetWeaponNewCount() +
                flgDB.GetGuardianNewCount() + flgDB.GetNewTicketCount() + TelretiaOnlineProc.GetUnReadMessages();
            if (cnt != mIconCnt)
            {
                UpdateIconBatch();
                mIconCnt = cnt;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// The friend and other buttons both show friend requests plus friend calls. The item button
    /// adds five separate new-item counts.
    /// </summary>
    void UpdateIconBatch()
    {
        var tp = mTownGui as Gui.Home;
        if (tp != null)
        {
            var flgDB = ShareFlagDB.Instance;
            var cnt = TelretiaOnlineProc.friendRequestCount + TelretiaOnlineProc.FriendCallCount;
            tp.setIconBatch(HomeButtonType.friend, cnt);
            tp.setIconBatch(HomeButtonType.other, cnt);
            tp.setIconBatch(HomeButtonType.troopsView, flgDB.GetTroopsNewCount());
            tp.setIconBatch(HomeButtonType.itemView, flgDB.GetCrystalNewCount() + flgDB.GetEvolutionMaterialNewCount() + flgDB.GetWeaponMaterialNewCount() + flgDB.GetWeaponNewCount() + flgDB.GetNewTicketCount());
            tp.setIconBatch(HomeButtonType.guardianView, flgDB.GetGuardianNewCount());
            tp.setIconBatch(HomeButtonType.inbox, TelretiaOnlineProc.GetUnReadMessages());
        }
    }

    /// <summary>
    /// 王城のフレンドイベント数を更新
    /// </summary>
    /// <param name="count"></param>
    public void UpdateCastleFriendEventCount(int count)
    {
        GUI_TownB_Properties foreground = mTownGui as GUI_TownB_Properties;
        if (foreground != null)
        {
            GUI_FactoryProperties factoryInfo = foreground.factoryProperties;
			factoryInfo.kingCastle.FriendCallCount = count;
        }
    }

    /// <summary>
    /// 街のGUIのアップデート
    /// </summary>
    void UpdateGUI()
    {
        UpdateStatusLable();
    }

    /// <summary>
    /// スタミナや対戦メダルの回復を反映する
    /// </summary>
    void UpdateStatusLable()
    {
        if (mTownGui == null) return;
        if (!mTownGui.isMainScreenInputable) return;

        GameDataHolder instanceHolder = GameDataHolder.Instance;
        Share.SharePlayerData player = SharePlayerDB.Instance.GetPlayerData();
        if (!instanceHolder.isStopVsMedalRecover && player.LastVsMedalRecoverDate <= ShareTime.Now)
        {
            player.RecoverVsMedal();
        }
        if (!instanceHolder.isStopStaminaRecover && player.LastStaminaRecoverDate <= ShareTime.Now)
        {
            player.RecoverStamina();
        }
        instanceHolder.statusUpdateFlags.SetAll(false);
    }

    /// <summary>
    /// クエスト開始ボタンを押したら
    /// </summary>
    public void OnClickQuestBattleStartConfirmButton()
    {
        if (this._stat == CityStat.End)
        {
            return;
        }

        GameDataHolder instanceHolder = GameDataHolder.Instance;
        instanceHolder.SetSelectStage(mTownGui.challengeQuestType, mTownGui.categoryIndex, mTownGui.selectedIndex, true);
        instanceHolder.PartyNo = mTownGui.troopsIndex;

        Share.HelperTroopsData selectedHelper = mTownGui.helperTroopsData;
        if (selectedHelper == null) { selectedHelper = instanceHolder.GetSelectedHelper(); }
        instanceHolder.ChangedHelperTroopsData = selectedHelper;

        // Offline or in the tutorial there is no server to record helper use, so the helper's
        // last-help time is updated locally.
        if (!TelretiaOnlineProc.IsEnabled() || isDoingTutorial)
        {
            instanceHolder.UpdateSelectedHelperLasetHelpTime();
        }
        CheckStartLobiRecording(false, false);

        PlaySelectStageText();
    }

    private int SelectStageNo
    {
        get { return GameDataHolder.Instance.StageNo; }
    }

    /// <summary>
    /// 対戦を開始する
    /// </summary>
    public void OnClickVersusBattleStartConfirmButton(int partyNo, Share.PvpPlayer targetPlayer)
    {
        if (this._stat == CityStat.End)
        {
            return;
        }

        GameDataHolder instanceHolder = GameDataHolder.Instance;
        instanceHolder.InitSelectStage(false);
        instanceHolder.PartyNo = partyNo;
        instanceHolder.ChangedHelperTroopsData = null;
        _stat = CityStat.End;

        // 決まるまでwait
        if (!SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial &&
            TelretiaOnlineProc.IsEnabled())
        {
            mPvpWaitCorutine = PvPMachingCo(0, targetPlayer.userId);
        }
        else
        {
            mPvpWaitCorutine = PvPMachingCo(1, targetPlayer.userId);
        }
        CheckStartLobiRecording(true, targetPlayer.isMyRoom);
        StartCoroutine(mPvpWaitCorutine);
    }

    /// <summary>
    /// 編成プレビューボタンを押したら
    /// </summary>
    public void OnClickPreviewButton()
    {
        if (this._stat != CityStat.Start)
        {
            return;
        }

        GameDataHolder instanceHolder = GameDataHolder.Instance;
        instanceHolder.InitSelectStage(false);
        instanceHolder.PartyNo = GameDataHolder.Instance.PartyNo;
        instanceHolder.ChangedHelperTroopsData = null;
        _stat = CityStat.End;
        // ダイヤの消費を行わない場合があるので、チェックしてから実行
        if (ShareDefenseDB.Instance.IsUpdate && TelretiaOnlineProc.IsEnabled())
        {
            mTownGui.isMainScreenInputable = false;
            StartCoroutine(PreviewApplyCo());
        }
        else
        {
            // プレビュー
            StartBattle(-2);
        }
    }

    /// <summary>
    /// 編成プレビューにダイヤ使用する場合に呼ぶコルーチン
    /// </summary>
    /// <returns></returns>
    IEnumerator PreviewApplyCo()
    {
        Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
        yield return StartCoroutine(TelretiaOnlineProc.Defense_ApplyDefense(PreviewCB, 0L));
    }

    /// <summary>
    /// プレビューのコールバック
    /// </summary>
    /// <param name="def_code"></param>
    /// <param name="server_code"></param>
    void PreviewCB(Share.SERVER_DEFENSE_CODE def_code, Share.SERVER_CODE server_code)
    {
        Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
        if (server_code != Share.SERVER_CODE.OK)
        {
            // On a server error the preview is dropped: the input locked before the request is
            // given back, and the Start state makes the town tappable again.
            mTownGui.isMainScreenInputable = true;
            _stat = CityStat.Start;
            return;
        }

        // On success, input stays locked while the scene changes to the preview battle.
        mTownGui.isMainScreenInputable = false;
        // プレビュー開始
        StartBattle(-2);
    }

    /// <summary>
    /// 対戦相手が見つかるまで待つ
    /// </summary>
    /// <returns></returns>
    IEnumerator PvPMachingCo(int request_code, int request_code_subnumber)
    {
        if (request_code == 0)
        {
            isDataModified = false;

            // Cleared before the request, as that code expects before each new match request.
            TelretiaOnlineProc.PvP_IsWaitMachingThread = false;
            Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
            SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(
                TelretiaOnlineProc._StartPvpBattle(request_code_subnumber, PvpMatchingDataCallback));

            // This waits until PvpMatchingDataCallback reports success. On an error it reports,
            // the callback stops this coroutine.
            while (isDataModified == false)
            {
                yield return null;
            }
        }

        // マッチングサーバ通信ダイアログを閉じる
        Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
        mTownGui.isMainScreenInputable = false;
        yield return new WaitForSeconds(0.2f);

        // 対戦開始
        StartBattle(-1);
    }

    /// <summary>
    /// 対戦相手取得のコールバック
    /// </summary>
    void PvpMatchingDataCallback(Share.VersusDefenseTeamData versusDefenseTeamData, Share.SERVER_BATTLE_CODE server_battle_code, Share.SERVER_CODE server_code)
    {
        if (server_code == Share.SERVER_CODE.OK)
        {
            isDataModified = true;
        }
        else
        {
            // マッチングサーバ通信ダイアログを閉じる
            Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
            if (server_battle_code == Share.SERVER_BATTLE_CODE.MATCH_PVP_NONE)
            {
                GUI_TownB_AlertBasic mGui = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
                mGui.show("対戦相手が見つかりませんでした", "対戦相手が見つかりませんでした。\nしばらく時間をあけてから再度お試しください。", OnPushPvPNone);
                StopCoroutine(mPvpWaitCorutine);
            }
            else
            {
                // フェードアウトの通知
                GUI_TownB_Fade fade = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance.fade;
                fade.fadeout(0.1f, () => fade.fadeIn(0.1f, null));
                StopCoroutine(mPvpWaitCorutine);
                _stat = CityStat.Start;
            }
        }
    }

    void OnPushPvPNone()
    {
        _stat = CityStat.Start;
    }

    /// <summary>
    /// レイド開始
    /// </summary>
    /// <param name="partyNo"></param>
    public void OnClickRaidBattleStartConfirmButton(int partyNo)
    {
        if (this._stat == CityStat.End)
        {
            return;
        }

        GameDataHolder instanceHolder = GameDataHolder.Instance;
        instanceHolder.InitSelectStage(false);
        instanceHolder.PartyNo = partyNo;
        instanceHolder.ChangedHelperTroopsData = null;
        _stat = CityStat.End;
        CheckStartLobiRecording(true, ShareRaid.Instance.GetRaidInfo().isMember);

        // レイド
        StartBattle(-3);
    }

    /// <summary>
    /// 戦開始!
    /// </summary>
    /// <param name="request_code">-3:レイド -2:プレビュー -1:対戦 0:チュートリアル それ以外:クエストのステージ番号</param>
    void StartBattle(int request_code)
    {
        _stat = CityStat.End;

        GameDataHolder.Instance.IsResetting = true;

        if (mStayProc && !mStayProc.IsDevelopmentMode())
        {
            // These defaults describe a quest; the branches below replace them for other codes.
            TelretiaStayProc.TelretiaBattleMode btlType = TelretiaStayProc.TelretiaBattleMode.Quest;       // バトル種別
            int stageTypeID = 0;                        // バトルステージ種別
            RestartPoints restartPoint = RestartPoints.QuestList;   // 再開カテゴリ
            bool isPVP = false;                         // プレビューかどうか
            int apCost = 0;
            if (request_code < 0)
            {
                if (request_code == -3)
                {
                    restartPoint = RestartPoints.Raid;
                    btlType = TelretiaStayProc.TelretiaBattleMode.Quest_Boss;
                    int raid_boss_no = ShareRaid.Instance.GetRaidInfo().BossGuardianNo;
                    BossData.BossParam bossParam = GameDataHolder.Instance.BossData.GetBossParam(raid_boss_no);
                    // An XL raid boss uses stage type 9997; any other raid boss uses 3.
                    if (bossParam.BossSize == BossData.BossParam.BOSS_SIZE.XL) stageTypeID = 9997;
                    else stageTypeID = 3;
                }
                else
                {
                    restartPoint = RestartPoints.Versus;
                    btlType = TelretiaStayProc.TelretiaBattleMode.PvP;
                    // -2 is the defense preview: the town comes back to the defense screen, and
                    // the selected wall index is kept for it.
                    if (request_code == -2)
                    {
                        isPVP = true;
                        restartPoint = RestartPoints.Defense;
                        GUI_TownB_MainContentController mcc = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;
                        GUI_TownB_EditDefense target = mcc.getContents<GUI_TownB_EditDefense>();
                        GameDataHolder.Instance.DefenseHelperNum = target.wallIndex;
                    }
                    stageTypeID = 3;
                    GameDataHolder.Instance.battleStageIndex = 0;
                }
            }
            else if (request_code == 0)
            {
                restartPoint = RestartPoints.Tutorial;
                // The tutorial battle gets a non-positive stage type, so it goes through the
                // Download scene below instead of the battle scene.
                stageTypeID = -1;
            }
            else
            {
                Share.StageInformation info = ShareQuestDB.Instance.GetStageInfoByNo(this.SelectStageNo);
                // A missing stage record or a data number below 1 falls back to stage type 1. A
                // missing record also costs no stamina.
                stageTypeID = info != null ? info.StageDataNo : 1;
                if (stageTypeID < 1) stageTypeID = 1;
                GameDataHolder.Instance.ClearNewStageNo(request_code);
                apCost = info != null ? info.Stamina : 0;
            }

            if (!isPVP && TelretiaOnlineProc.IsEnabled())
            {
                TelretiaOnlineProc.isMasterDataMatched = false;
            }

            // バトルシーンのロード前にコマンド
            mStayProc.IsSecondBattleTime = isPVP;
            mStayProc.SetBattleMode(btlType);

            // チュートリアル中
            if (isDoingTutorial)
            {
                if (mTutorial != null) mTutorial.SetTownTutorialMode(false, false);

                if (TutorialProcess >= 9)
                {
                    restartPoint = RestartPoints.PvpTutorial;
                }
                else
                {
                    restartPoint = RestartPoints.Tutorial;
                }

                TutorialProcess += 1;
            }

            mTownGui.isMainScreenInputable = false;
            if (stageTypeID > 0)
            {
                GameDataHolder.Instance.IsQuestRetry = false;
                GameDataHolder.Instance.isBattleContinue = false;
                // NetworkCommCallback handles a failed request that happens while the battle is
                // being entered.
                mStayProc.ChangeScene(TelretiaStayProc.SceneType.Battle, stageTypeID, NetworkCommCallback);
            }
            else
            {
                mStayProc.ChangeScene(TelretiaStayProc.SceneType.Download, 0, null);
            }

            // バトルに遷移する時に街の復帰ポイントを登録する
            GameDataHolder.Instance.SetCityRestart(restartPoint);
            // APを消費する
            SharePlayerDB.Instance.GetPlayerData().UseStamina(apCost);
        }
        else
        {
            _stat = CityStat.Start;
            GameDataHolder.Instance.IsResetting = false;

            // 開発街から復帰した時にシナリオが見れるように
            if (!fFirstGameTutorialEnd && request_code > 0)
            {
                bool isNew = GameDataHolder.Instance.SetClearStageNo(request_code);
                int[] isReleaseNormalStages = GameDataHolder.Instance.GetNormalStageNosByClearStageNo(request_code);
                if (isReleaseNormalStages.Length > 0 || isNew)
                {
                    if (isReleaseNormalStages.Length > 0)
                    {
                        GameDataHolder.Instance.SetOpenStageNos(isReleaseNormalStages);
                    }
                    UpdateWorldMap(false);
                }
            }

            if (request_code > 0)
            {
                PlayClearStageText();
            }
        }
    }

    /// <summary>
    /// Story timing data for the stage currently selected in GameDataHolder. It may be null, and
    /// each text getter below treats null as no text.
    /// </summary>
    QuestParameterData.MessegeTimingParam GetStageScenarioData
    {
        get
        {
            return QuestParameterData.GetMessegeTimingParamByStageNo(SelectStageNo);
        }
    }

    /// <summary>
    /// Returns the pre-battle text number only before the stage is first cleared, or always in a
    /// development town, and only if StoryTextData has lines for it. Otherwise it returns 0.
    /// </summary>
    int GetSelectStageScenarioTextNo
    {
        get
        {
            int retNo = 0;
            QuestParameterData.MessegeTimingParam scenario = GetStageScenarioData;
            if (scenario != null)
            {
                if (isDevelopTown ||
                    !GameDataHolder.Instance.IsClearStage(SelectStageNo))
                {
                    retNo = scenario.GetStegeTextNo(false);
                }
            }

            // テキストを表示できるか
			var param = (retNo > 0) ? StoryTextData.GetStageTextParamsByTextNo(retNo) : null;
			if (param != null && param.Length > 0)
			{
                return retNo;
            }

            return 0;
        }
    }

    /// <summary>
    /// Returns the clear text number only right after a first clear, or always in a development
    /// town, and only if lines exist for it. Otherwise it returns 0.
    /// </summary>
    int GetClearStageScenarioTextNo
    {
        get
        {
            int retNo = 0;

            QuestParameterData.MessegeTimingParam scenario = GetStageScenarioData;
            if (scenario != null)
            {
                if (isDevelopTown || IsClearedFirstTime)
                {
                    retNo = scenario.GetStegeTextNo(true);
                }
            }

            // テキストを表示できるか
			var param = (retNo > 0) ? StoryTextData.GetStageTextParamsByTextNo(retNo) : null;
			if (param != null && param.Length > 0)
            {
                return retNo;
            }

            return 0;
        }
    }

    /// <summary>
    /// Same rule as the clear text, but for the clear scenario, checked against the scenario
    /// tables.
    /// </summary>
    int GetClearScenarioNo
    {
        get
        {
            int retNo = 0;

            QuestParameterData.MessegeTimingParam scenario = GetStageScenarioData;
            if (scenario != null)
            {
                if (isDevelopTown || IsClearedFirstTime)
                {
                    retNo = scenario.GetScenarioNo();
                }
            }

            // テキストを表示できるか
			var param = (retNo > 0) ? StoryTextData.GetScenarioTextParamsByTextNo(retNo) : null;
			if (param != null && param.Length > 0)
            {
                return retNo;
            }

            return 0;
        }
    }

    /// <summary>
    /// Always false while the tutorial object reports a tutorial. Otherwise the stage must be
    /// recorded as cleared while IsQuestCleared is false.
    /// </summary>
    bool IsClearedFirstTime
    {
        get
        {
            if (mTutorial != null && mTutorial.IsTutorial) return false;
            return GameDataHolder.Instance.IsClearStage(SelectStageNo) &&
                   !GameDataHolder.Instance.IsQuestCleared;
        }
    }

    /// <summary>
    /// Sets up the novel GUI on first use and registers an exit handler that destroys it. Unity
    /// reports a destroyed novel GUI as null, so after EndScenarioScene has destroyed it, the next
    /// call sets it up again. It removes any existing ScenarioScene and creates a new one next to
    /// the novel GUI. Its ready callback sets standby.
    /// </summary>
    ScenarioScene NewScenarioScene()
    {
        if (mPropNovel == null)
        {
            Gui.Root.Instance.setupNovel();
            mPropNovel = SingletonMonoBehaviour<GUI_Novel_Properties>.Instance;
            setExitEvent(() =>
            {
                // The root may already be gone when the town is torn down, so the handler does
                // nothing then.
                if (Gui.Root.Instance == null) return;// 冪等性
                Gui.Root.Instance.destroyNovel();
                mPropNovel = null;
            });
        }

        DestoryScenarioSceneObject();
        // 演出シーン再生中しか出さない
        if (!mPropNovel.gameObject.activeSelf)
        {
            mPropNovel.gameObject.SetActive(true);
        }
        GameObject obj = CityCharBase.CreateObject("_ScenarioScene", mPropNovel.gameObject.transform.parent);
        ScenarioScene sc = obj.AddComponent<ScenarioScene>();
        sc.SetReady(() => { ScenarioSceneStandby(); });
        return sc;
    }

    void ScenarioSceneStandby()
    {
        IsScenarioSceneStandby = true;
    }

    /// <summary>
    /// Removes the scenario object. Unless told to keep it, it also hides and destroys the novel
    /// GUI.
    /// </summary>
    void EndScenarioScene(bool isForceViewNovelGUI = false)
    {
        if (mPropNovel == null) return;

        DestoryScenarioSceneObject();
        if (!isForceViewNovelGUI && mPropNovel.gameObject.activeSelf)
        {
            mPropNovel.gameObject.SetActive(false);
            Gui.Root.Instance.destroyNovel();
        }
    }

    /// <summary>
    /// Removes only the first ScenarioScene found.
    /// </summary>
    void DestoryScenarioSceneObject()
    {
        ScenarioScene s = GameObject.FindObjectOfType<ScenarioScene>();
        if (s != null)
        {
            GameObject.Destroy(s.gameObject);
        }
    }

    /// <summary>
    /// クエスト開始時の演出テキスト再生
    /// </summary>
    void PlaySelectStageText()
    {
        // ステートが設定されていない
        if (this._stat != CityStat.PlayingStory)
        {
            this._stat = CityStat.PlayingStory;
        }

        int TextNo = this.GetSelectStageScenarioTextNo;
        if (TextNo > 0)
        {
            ScenarioScene sc = this.NewScenarioScene();
            if (sc != null)
            {
                bool isAutoSkip = false;
                if (mStayProc && !mStayProc.IsDevelopmentMode())
                {
                    isAutoSkip = true;
                }

                var tgtFade = isAutoSkip ? SF_TO_BLACK_FADE_OUT : SF_STALE_WORLD_MAP;

                sc.SetStageTextNumber(TextNo, SelectStageTextCallback, true, tgtFade,
                    GUI_Novel_Properties.NOVEL_BACKGROUND.WORLD_MAP, Color.clear, isAutoSkip);
                return;
            }
            else
            {
                // A text that exists but has no scene to play in is only dumped, and the battle
                // still starts.
                StoryTextData.DampStageText(TextNo);
            }
        }

        // テキストがなければスルーしてバトルへ
        EndSelectStageText();
    }

    /// <summary>
    /// ロビレコ開始前にチェック
    /// </summary>
    void CheckStartLobiRecording(bool isPVP = false, bool isMyRoomPVP = false)
    {
        // ゲーム設定値を上書きしない場合はつけない
        bool isLobirec = OptionData.IsLobiRecEnabled() && OptionData.IsLobiRecordingEnabled();
        if (isLobirec)
        {
            if (isPVP) isLobirec = !isMyRoomPVP;
            else
            {
                // 録画できないステージか
                Share.StageInformation stageInfo = ShareQuestDB.Instance.GetStageInfoByNo(SelectStageNo);
                if (stageInfo != null && stageInfo.NoRecording)
                {
                    isLobirec = false;
                }

                // ヘルパーキャラいるかチェック
                Share.HelperTroopsData helperTroops = GameDataHolder.Instance.GetSelectedHelper();
                if (helperTroops != null && helperTroops.HelperTroops.PLVMaster.isBossType)
                {
                    isLobirec = false;
                }
            }

            // メンバーキャラ判定
            if (ShareTroopsDB.Instance.CheckNoRecordingTroopsInParty(GameDataHolder.Instance.PartyNo))
            {
                isLobirec = false;
            }
        }

        // ここでロビレコ状態を設定
        SingletonMonoBehaviour<TelretiaStayProc>.Instance.isRecEnabled = isLobirec;
    }

    /// <summary>
    /// Adds a handler that opens the posted-videos screen. It is added again on each Start.
    /// </summary>
    void SetLobiHomeButton()
    {
        GUI_TownB_Proxy guiPro = Gui.SingletonBase<GUI_TownB_Proxy>.Instance;
        guiPro.viewPostedMoviesEvt += () =>
        {
            Kayac.Lobi.SDK.LobiRecBridge.PresentLobiPlay(string.Empty, string.Empty, false, string.Empty);
        };
    }

    /// <summary>
    /// クエスト開始時の演出テキスト再生コールバック
    /// </summary>
    /// <param name="stat"></param>
    /// <param name="f"></param>
    void SelectStageTextCallback(ScenarioScene.ScenarioStat stat, Action f)
    {
        if (stat == ScenarioScene.ScenarioStat.E_End)
        {
            // 演出終わった
            EndSelectStageText();
        }
        if (f != null) f();
    }

    /// <summary>
    /// In a normal build the novel GUI stays visible, so it covers the screen until the battle
    /// scene loads.
    /// </summary>
    void EndSelectStageText()
    {
        bool isForceViewNovelGUI = false;
        if (mStayProc && !mStayProc.IsDevelopmentMode())
        {
            isForceViewNovelGUI = true;
        }

        EndScenarioScene(isForceViewNovelGUI);
        StartBattle(SelectStageNo);
    }

    /// <summary>
    /// クエストクリア時の演出テキスト再生
    /// </summary>
    void PlayClearStageText()
    {
        if (this._stat == CityStat.WaitLoad)
        {
            this._stat = CityStat.PlayingStory;
        }
        int TextNo = GetClearStageScenarioTextNo;
        if (TextNo > 0)
        {
            ScenarioScene sc = this.NewScenarioScene();
            if (sc != null)
            {
                if (isDoingTutorial)
                {
                    mTutorial.SetTownTutorialMode(false, false);
                }

                ScenarioScene.ScenarioFade f = ScenarioScene.ScenarioFade.WorldMap;
                if(GetClearScenarioNo > 0){
                    // 続けてシナリオを再生する
                    f = ScenarioScene.ScenarioFade.Battle_Boss;
                }

                sc.SetStageTextNumber(TextNo, this.ClearStageTextCallback, true, f,
                    GUI_Novel_Properties.NOVEL_BACKGROUND.WORLD_MAP, Color.clear, false);
                return;
            }
            else
            {
                StoryTextData.DampStageText(TextNo);
            }
        }
        else if (GetClearScenarioNo == 0)
        {
            if (!isDoingTutorial && restartPoint == RestartPoints.QuestList)
            {
                ShowAfterBattleWorldMap(() =>
                {
                    // ここで普通に終わることにする
                    IsScenarioSceneStandby = true;
                });
            }
            // どちらでもないならスルー
            else
            {
                IsScenarioSceneStandby = true;
            }
        }

        EndClearStageText();
    }

    /// <summary>
    /// クエストクリア時の演出テキスト再生コールバック
    /// </summary>
    /// <param name="stat"></param>
    /// <param name="f"></param>
    void ClearStageTextCallback(ScenarioScene.ScenarioStat stat, Action f)
    {
        Action AdditionAction = f;

        if (stat == ScenarioScene.ScenarioStat.E_Finished || (stat == ScenarioScene.ScenarioStat.E_Skipped && GetClearScenarioNo == 0))
        {
            // チュートリアル表示にする
            if (isDoingTutorial)
            {
                mTutorial.SetTownTutorialMode(true, mTutorial.isSkillTutorial);
                // ユーザ操作ブロック消す
                GUI_UserActionEventSetting.SetUseAction(false, null);
            }
        }

        if (stat == ScenarioScene.ScenarioStat.E_End)
        {
            // 続けてクリアシナリオを再生する
            EndClearStageText();
        }
        else if (stat == ScenarioScene.ScenarioStat.E_Finished)
        {
            if(GetClearScenarioNo == 0){
                if (!isDoingTutorial && restartPoint == RestartPoints.QuestList)
                {
                    ShowAfterBattleWorldMap(() =>
                    {
                        IsScenarioSceneStandby = true;
                        if (AdditionAction != null) AdditionAction();
                    });
                }
                else
                {
                    IsScenarioSceneStandby = true;
                    if (AdditionAction != null) AdditionAction();
                }
            }else{
                if (AdditionAction != null) AdditionAction();
            }
        }
    }

    /// <summary>
    /// クエストクリア時の演出テキスト終了
    /// </summary>
    void EndClearStageText()
    {
        PlayScenarioText();
    }

    /// <summary>
    /// クリアシナリオの演出テキスト再生
    /// </summary>
    void PlayScenarioText()
    {
        int TextNo = this.GetClearScenarioNo;
        if (TextNo > 0)
        {
            ScenarioScene sc = this.NewScenarioScene();
            if (sc != null)
            {
                if (isDoingTutorial)
                {
                    mTutorial.SetTownTutorialMode(false, false);
                    // シナリオ再生時はタップ出来ないようにする
                    if (this.GetClearStageScenarioTextNo > 0)
                    {
                        // ユーザ操作ブロック
                        GUI_UserActionEventSetting.SetUseAction(true, null);
                    }
                }
                ScenarioScene.ScenarioFade f = ScenarioScene.ScenarioFade.WorldMap;
                if (this.GetClearStageScenarioTextNo > 0)
                {
                    f = ScenarioScene.ScenarioFade.CostGauge;
                }

                sc.SetScenarioNumber(TextNo, this.ScenarioTextCallback, true, f,
                    GUI_Novel_Properties.NOVEL_BACKGROUND.GACHA_HOLE, Color.clear);
                return;
            }
            else
            {
                StoryTextData.DampScenarioText(TextNo);
            }
        }

        // テキストがなければスルーして街へ
        EndScenarioText();
    }

    /// <summary>
    /// クリアシナリオの演出テキスト再生コールバック
    /// </summary>
    /// <param name="stat"></param>
    /// <param name="f"></param>
    void ScenarioTextCallback(ScenarioScene.ScenarioStat stat, Action f)
    {
        Action AdditionAction = f;
        if (stat == ScenarioScene.ScenarioStat.E_Finished || stat == ScenarioScene.ScenarioStat.E_Skipped)
        {
            // チュートリアル表示にする
            if (isDoingTutorial)
            {
                mTutorial.SetTownTutorialMode(true, mTutorial.isSkillTutorial);
                mTownGui.isMainScreenInputable = false;
                // ユーザ操作ブロック消す
                GUI_UserActionEventSetting.SetUseAction(false, null);
            }
        }

        if (stat == ScenarioScene.ScenarioStat.E_End)
        {
            EndScenarioText();
        }
        else if (stat == ScenarioScene.ScenarioStat.E_Finished)
        {
            if (!isDoingTutorial && restartPoint == RestartPoints.QuestList)
            {
                ShowAfterBattleWorldMap(() =>
                {
                    IsScenarioSceneStandby = true;
                    if (AdditionAction != null) AdditionAction();
                });
            }
            else
            {
                IsScenarioSceneStandby = true;
                if (AdditionAction != null) AdditionAction();
            }
        }
    }

    /// <summary>
    /// クリアシナリオの演出テキスト終了
    /// </summary>
    void EndScenarioText()
    {
        StartCoroutine(EndScenarioTextCo());
    }

    /// <summary>
    /// Waits for standby, which a world map closing or a scene becoming ready provides, then
    /// removes the scenario and the novel GUI. If the town was in PlayingStory it now starts.
    /// Otherwise, in a development town, it presses the back-to-town button by name.
    /// </summary>
    IEnumerator EndScenarioTextCo()
    {
        while (!IsScenarioSceneStandby)
        {
            yield return null;
        }
        // シナリオ演出を完全に終了する
        EndScenarioScene(false);
        if (_stat != CityStat.PlayingStory)
        {
            if (isDevelopTown)
            {
                // 来た道をたどる
                GameObject btS = GameObject.Find("BackTownButton");
                if (btS != null)
                    btS.SendMessage("OnClick", UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            // 再生していた場合は終わったので街に画面復帰
            StartTown();
        }
    }

    /// <summary>
    /// 街の正規起動
    /// </summary>
    void StartTown()
    {
        this._stat = CityStat.Start;

        if (isDoingTutorial) mTutorial.StartCheck_TownStart();
    }

    /// <summary>
    /// 街を動かなくする
    /// </summary>
    public void CityEnd()
    {
        this._stat = CityStat.End;
        mTownGui = null;
    }

    /// <summary>
    /// サーバとの通信のコールバック(バトル移動時に失敗した場合)
    /// </summary>
    /// <param name="bc"></param>
    /// <param name="code"></param>
    void NetworkCommCallback(Share.SERVER_BATTLE_CODE bc, Share.SERVER_CODE code)
    {
        if (Gui.SingletonBase<GUI_ServerCommunicate>.Instance != null)
        {
            Gui.SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
            mTownGui.isMainScreenInputable = false;
        }

        if (code != Share.SERVER_CODE.OK)
        {
            GUI_TownB_AlertBasic mGui = Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
            mGui.showServerCommonError((int)bc, code, OnPushNetworkErrDialog);
            mTownGui.isMainScreenInputable = true;
        }
    }

    void OnPushNetworkErrDialog()
    {
        _stat = CityStat.Start;
    }

    /// <summary>
    /// バトル後にワールドマップを出す
    /// </summary>
    void ShowAfterBattleWorldMap(Action func)
    {
        Action callback = func;
        if (mTownGui == null) return;

        Share.HelperTroopsData[] helpers = ShareTroopsDB.Instance.GetHelpers();
        if (!TelretiaOnlineProc.IsEnabled() || isDoingTutorial)
        {
            helpers = ShareTroopsDB.Instance.GetAnyHelpers(10);
        }

        mTownGui.ShowWorldMap(false, helpers, (d) => { callback(); }, true);
    }

    /// <summary>
    /// ワールドマップの選択クエストを更新
    /// </summary>
    /// <param name="forceJump">復帰時のクエスト種別に強制ジャンプ</param>
    void UpdateWorldMap(bool forceJump)
    {
        Share.WorldMapData wmd = ShareQuestDB.Instance.GetWorldMapData();
        if (forceJump)
        {
            // 強制移動するときはクエストがなければノーマルへ移動
            Share.QUEST_TYPE qtype = GameDataHolder.Instance.QuestType;
            Share.QuestData[] qd = wmd.GetQuests(qtype);
            // 該当クエストがない -> ノーマルに移動させる
            if (qd == null || qd.Length == 0)
            {
                qtype = Share.QUEST_TYPE.NORMAL;
            }
            mTownGui.challengeQuestType = qtype;
        }
        Share.QuestData[] targetqd = wmd.GetQuests(mTownGui.challengeQuestType);
        int questindex = 0;
        if (targetqd != null && targetqd.Length > 0)
        {
            questindex = targetqd.Length - 1;
        }
        mTownGui.categoryIndex = questindex;
    }

    void ShowAfterBattleVersusContent()
    {
        Gui.SingletonBase<Gui.Home>.Instance.showPvp(false);
    }

    /// <summary>
    /// Reopens the defense editor with the helper number saved when the preview started.
    /// </summary>
    void ShowAfterPreviewDefenense()
    {
        // 編成中に受け取ったヘルパー番号
        int helperNumber = GameDataHolder.Instance.DefenseHelperNum;
        mTownGui.ShowDefenseContent(helperNumber);
    }

    void ShowAfterBattleRaidContent()
    {
        Gui.SingletonBase<Gui.Home>.Instance.showRaid(false, null, showRaidReadyCallback);
    }
    /// <summary>
    /// The flag argument is ignored. Any reply from the raid screen counts as standby.
    /// </summary>
    private void showRaidReadyCallback(bool flg)
    {
        IsScenarioSceneStandby = true;
    }

    /// <summary>
    /// 指定したPrefabを生成して街に降臨させる(生成したPrefabのインスタンスを指定することもできる)
    /// </summary>
    /// <param name="prefabName">"TopTown"など"Assets/Resources/"以下のパスからかく</param>
    /// <param name="targetGameObject">配置する親オブジェクト</param>
    /// <returns></returns>
    public static GameObject FindOrCreateObject(string prefabName, GameObject targetGameObject = null)
    {
        GameObject returnGameObject = null;
        FindOrCreateObject(ref returnGameObject, prefabName, targetGameObject);
        return returnGameObject;
    }

    /// <summary>
    /// オブジェクト名指定での検索＆作成
    /// </summary>
    /// <param name="retFindObj">作成したインスタンスを受け取る変数</param>
    /// <param name="prefabName"></param>
    /// <param name="parent"></param>
    /// <returns>-1:error 0:give find instance　1:give create instance</returns>
    public static int FindOrCreateObject(ref GameObject retFindObj, string prefabName, GameObject parent = null)
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            retFindObj = null;
        }
        else
        {
            // isntantiateする前に探す
            retFindObj = GameObject.Find(prefabName);
            if (retFindObj)
            {
                return 0;
            }
            retFindObj = CityCharBase.CreateObject(prefabName, parent);
            if (retFindObj)
            {
                return 1;
            }
        }
        return -1;
    }

    ////////////////////////////////////////// ここからチュートリアル関連 //////////////////////////////////////////
    /// <summary>
    ///  チュートリアル用プロパティ
    /// </summary>
    TownTutorial mTutorial { get { return mTutorialDialog; } set { mTutorialDialog = value; } }

    /// <summary>
    /// Stored on TelretiaStayProc, so the step survives scene changes. It reads 0 without StayProc,
    /// and the setter does nothing then.
    /// </summary>
    public int TutorialProcess
    {
        get { return (mStayProc != null) ? mStayProc.TutorialStep : 0; }
        private set
        {
            if (mStayProc != null)
            {
                mStayProc.TutorialStep = value;
            }
        }
    }

    bool isDoingTutorial
    {
        get { return mStayProc && mStayProc.IsPlayingTutorial; }
        set
        {
            if (mStayProc != null)
            {
                mStayProc.IsPlayingTutorial = value;
            }
        }
    }

    /// <summary>
    /// Each of these flags reads and writes the shared tutorial data directly, so changes are
    /// visible to every user of ShareTutorial.
    /// </summary>
    bool isClearFactoryTutorial
    {
        get { return ShareTutorial.Instance.GetNewGameTutorialData().isCompleted; }
        set { ShareTutorial.Instance.GetNewGameTutorialData().isCompleted = value; }
    }

    bool isAlreadyOpen_PvpMode
    {
        get { return ShareTutorial.Instance.GetPvpTutorialData().isOpen; }
        set { ShareTutorial.Instance.GetPvpTutorialData().isOpen = value; }
    }

    bool isClearPvpTutorial
    {
        get { return ShareTutorial.Instance.GetPvpTutorialData().isClear; }
        set { ShareTutorial.Instance.GetPvpTutorialData().isClear = value; }
    }

    bool lock_PvpTutorial
    {
        get { return ShareTutorial.Instance.GetPvpTutorialData().isLocked; }
        set { ShareTutorial.Instance.GetPvpTutorialData().isLocked = value; }
    }
    
    /// <summary>
    /// Turns the stored step into a valid resume point and decides whether a tutorial is active. It
    /// creates the tutorial object when one is active or the PvP tutorial is locked, and applies
    /// the tutorial display. Offline, a debug setting may first replace the step.
    /// </summary>
    void CheckTutorialMode()
    {
        GameDataHolder instanceHolder = GameDataHolder.Instance;
        #region debug
        if (!TelretiaOnlineProc.IsEnabled() && TutorialProcess > 0)
        {
            int disp_tutorial = this.TutorialProcess;
            // ここでチュートリアル番号を信用する
            if (instanceHolder.CheckTutorialDebugSetting(ref disp_tutorial))
            {
                if (TutorialProcess != disp_tutorial)
                {
                    mTownGui.updateCastleInfoUI();
                }
                TutorialProcess = disp_tutorial;
            }
        }
        #endregion debug

        #region main
        // Steps below 9 resume the new-game tutorial at 7, 5 or 3. For example, step 6 becomes 5,
        // step 8 becomes 7 and step 2 becomes 3. Step 9 or above marks that tutorial cleared. It
        // opens PvP at once when offline and leaves it closed online for the check below.
        if (mStayProc && TutorialProcess > 0)
        {
            // チュートリアルを表示するか
            bool isActive = false;
            // 編成チュートリアル
            if (!isActive && !isClearFactoryTutorial)
            {
                // チュートリアル終了以外(9未満)だったら再開処理を
                if (TutorialProcess < 9)
                {
                    // 万一変な値が入ってた場合の為に切り捨て
                    if (TutorialProcess >= 7) TutorialProcess = 7;
                    else if (TutorialProcess >= 5) TutorialProcess = 5;
                    else TutorialProcess = 3;

                    isActive = true;
                    UpdatePlayteDataInTutorial();
                }
                else
                {
                    // 編成チュートリアルクリアと分かったのでフラグたてる
                    isClearFactoryTutorial = true;
                    if (TelretiaOnlineProc.IsEnabled())
                    {
                        isAlreadyOpen_PvpMode = false;
                    }
                    else
                    {
                        isAlreadyOpen_PvpMode = true;
                    }
                    isClearPvpTutorial = false;
                }
            }

            // 対戦チュートリアル
            if (!isActive && !isClearPvpTutorial)
            {
                // 11以上になったらクリア
                if (TutorialProcess < 11)
                {
                    TutorialProcess = 9;
                }
                else
                {
                    TutorialProcess = 11;
                }

                if (!isAlreadyOpen_PvpMode && instanceHolder.BuildingLevelLow >= 10)
                {
                    isAlreadyOpen_PvpMode = true;
                }
                if (TutorialProcess <= 11)
                {
                    // 対戦が開放される前はダメだよ
                    if (isAlreadyOpen_PvpMode)
                    {
                        if (!lock_PvpTutorial || TutorialProcess != 9)
                        {
                            isActive = true;
                            UpdatePlayteDataInTutorial();
                        }
                    }
                }
                else
                {
                    isClearPvpTutorial = true;
                }
            }

            // 更新する
            if (isDoingTutorial != isActive)
            {
                isDoingTutorial = isActive;
            }
        }

        // リクエストがあったとき生成
        if (isDoingTutorial || lock_PvpTutorial)
        {
            CreateTownTutorial();
        }
        else
        {
            mTutorial = null;
        }
        #endregion main

        #region identify
        // A freshly started tutorial with no object only updates the progress flags from the step.
        // An existing tutorial instead shows its town display and locks the main screen.
        if (fIsNewGameTutorial)
        {
            // 新規生成時のチュートリアル再生処理
            if (mTutorial == null)
            {
                Share.NewGameTutorialData tutData = ShareTutorial.Instance.GetNewGameTutorialData();
                Share.PvpTutorialData pvpData = ShareTutorial.Instance.GetPvpTutorialData();
                bool isPvpTutorial = SingletonMonoBehaviour<TelretiaStayProc>.Instance.TutorialStep >= 9;
                tutData.isInProgress = !isPvpTutorial;
                pvpData.isStart = isPvpTutorial;
            }
            fIsNewGameTutorial = false;
        }
        else if (isDoingTutorial)
        {
            mTutorial.SetTownTutorialMode(true, mTutorial.isSkillTutorial);
            mTownGui.isMainScreenInputable = false;
        }
        #endregion identify
    }

    /// <summary>
    /// Prepares player data so that a tutorial resumed at this step has what the earlier steps
    /// would have given. Step 3 resets rental troops and parties. Step 5 adds the gold for five
    /// combines of the tutorial troop to tutorialCost. Step 7 supplies a crystal, weapon materials
    /// and a weapon, and adds costs. Step 11 adds the tutorial guardian. Jewels gathered along the
    /// way are added to the player last.
    /// </summary>
    void UpdatePlayteDataInTutorial()
    {
        GameDataHolder instanceHolder = GameDataHolder.Instance;
        Share.NewGameTutorialData tutData = ShareTutorial.Instance.GetNewGameTutorialData();
        int jewel = 0;
        switch (TutorialProcess)
        {
            case 3:
                instanceHolder.ClearRentalTroopsData(false);
                instanceHolder.ResetTroopsPartyInfosTutorialLimited();
                if (tutData.isGetPresetTroops == 0)
                {
                    jewel += CommonData.JEWEL;
                }
                break;
            case 5:
                ShareTroopsDB troopsDB = ShareTroopsDB.Instance;
                instanceHolder.CheckTutorialQuestGetTroopUids();
                int tutorial_cmb = tutData.TutorialQuestGetTroops;
                Share.TroopsData cmbTroop = troopsDB.GetTroopsDataByUid(tutorial_cmb);

                // 素体の強化(5回)
                for (int t = 0; t < 5; t++)
                {
                    instanceHolder.tutorialCost += ShareCombine.Instance.GetCombineRequireGold(cmbTroop);
                }
                break;
            case 7:
                ShareItemDB itemDB = ShareItemDB.Instance;
                ShareShop jewelConvertDB = ShareShop.Instance;
                List<Share.CrystalParameterInformation> crystalList = itemDB.GetCrystalList();
                // Uses the first owned crystal. If none is owned, a new one is created from the
                // tutorial crystal number at level 2 and added.
                Share.CrystalParameterInformation target_crystal = (crystalList.Count > 0) ? crystalList[0] : null;
                if (target_crystal == null)
                {
                    int no = TutorialData.GetTutorialGetCrystalNo();
                    int level = 2;
                    target_crystal = itemDB.CreateNewCrystalStoreInfo(1, no, level);
                    itemDB.AddCrystal(target_crystal);
                }

                //!!武器素材入手(選択クリスタより)
                CrystalData.WeaponMaterialSelectCountParam prm = CrystalData.SafeGetWeaponMaterialCountParam(target_crystal.NoPlant);
                if (prm != null)
                {
                    // The crystal's DefenseGuardianNo and NoPlant are passed as the exp and level
                    // arguments of the rate lookup. Each material number returned adds one
                    // material.
                    int exp = target_crystal.DefenseGuardianNo;
                    int level = target_crystal.NoPlant;
                    int count = prm.Count;
                    int[] weaponmt_nos = itemDB.GetWeaponMaterialNosInRateParamList(exp, level, count, false);
                    foreach (int id in weaponmt_nos)
                    {
                        Share.ItemMaterialParameterInformation mt = itemDB.GetWeaponMaterialInfoByNo(id);
                        itemDB.IncrementItemMaterialStore(mt, 1);
                    }
                }

                //!!工場レベルアップ(LV2まで)
                Share.PlantLevelInformation plantLevel = ShareFactoryDB.Instance.GetPlantLevelInfoByLevel(2);
                // The gold for plant level 2 is added to tutorialCost. Jewels for speeding up its
                // build time and the crystal's weapon production time are added to the jewel
                // total.
                instanceHolder.tutorialCost += plantLevel.NeedGold;

                System.TimeSpan req_time = plantLevel.NeedTime.ToTimeSpan();
                jewel += jewelConvertDB.GetFactoryLevelUpRequireJewel(req_time);

                //!!武器製造完了(レシピの武器をこれでつくる)
                System.TimeSpan required_time = target_crystal.productWeapon.ProductTime;
                jewel += jewelConvertDB.GetProductCompleteRequireJewel(required_time);

                int recipeNo;
                int weaponNo = TutorialData.GetTutorialWeaponNo(out recipeNo);

                instanceHolder.tutorialCost += itemDB.GetWeaponRecipeInfoByNo(recipeNo).Gold;

                Share.WeaponParameterInformation weapon = itemDB.GetWeaponParamInfoByNo(weaponNo);
                itemDB.IncrementWeaponStore(weapon, 1);
                break;
            case 9:
                break;
            case 11:
                instanceHolder.ClearRentalTroopsData(true);
                instanceHolder.AddTutorialGetGaurdian();
                isClearPvpTutorial = true;
                break;
        }

        // Jewels are granted only when this step added some. The new total is the current jewels
        // plus the sum.
        if (TutorialProcess > 0 && jewel > 0)
        {
            Share.SharePlayerData data = SharePlayerDB.Instance.GetPlayerData();
            int nowJewel = data.jewel;
            data.SetJewel(nowJewel + jewel);
        }
    }

    /// <summary>
    /// Created once as a child of this object, so it is destroyed together with the town.
    /// </summary>
    void CreateTownTutorial()
    {
        if (mTutorial == null)
        {
            // チュートリアル用オブジェクト生成
            GameObject obj = new GameObject("TownTutorial");
            obj.transform.parent = gameObject.transform;
            mTutorial = obj.AddComponent<TownTutorial>();
        }
    }

    /// <summary>
    /// True while StayProc reports a tutorial, or while PvP is open but its tutorial is not
    /// cleared.
    /// </summary>
    bool IsUseTutorialGUI()
    {
        if ((SingletonMonoBehaviour<TelretiaStayProc>.Instance && SingletonMonoBehaviour<TelretiaStayProc>.Instance.IsPlayingTutorial)
            || (!isClearPvpTutorial && isAlreadyOpen_PvpMode))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// チュートリアルの終了処理
    /// </summary>
    /// <param name="tutorialIndex"></param>
    public void EndTutorial(int tutorialIndex)
    {
        if(!isDoingTutorial)
        {
            return;
        }

        // 完了したチュートリアルのプレイデータ変更
        UpdatePlayerData_TutorialEnd(tutorialIndex);

        switch(tutorialIndex)
        {
            case 0:
                break;

            case 3:
            case 5:
                break;
            
            case 7:
                // 武器製造が終わったらバトルに行く
                StartBattle(0);
                break;

            case 8:
                TelretiaOnlineProc.SendTutorialCheckPoint(703);
                mStayProc.IsPlayingTutorial = false;

                // NewGameチュートリアルクリアと分かったのでフラグたてる
                isClearFactoryTutorial = true;
                break;

            case 9:
                break;

            case 11:
                // 対戦報酬受取、すべてが終わったらチュートリアルを終了
                mStayProc.IsPlayingTutorial = false;
                isClearPvpTutorial = true;
                break;

            default:
                // それ以外はクエスト
                OnClickQuestBattleStartConfirmButton();
                break;
        }
    }

    /// <summary>
    /// 完了したチュートリアルのセッティング
    /// </summary>
    /// <param name="doneTutorial"></param>
    void UpdatePlayerData_TutorialEnd(int doneTutorial)
    {
        switch (doneTutorial)
        {
            case 9:
                // 9はここで初期化をしない
                break;
            default:
                // 終わったチュートリアルの進行状態を更新する
                if (0 < doneTutorial && doneTutorial < 11)
                {
                    GameDataHolder.Instance.SetupTownTutorialEnd(doneTutorial);
                }
                break;
        }
    }

    /// <summary>
    /// チュートリアルを終了する
    /// 主にスキップボタンが押された時に
    /// </summary>
    public void CancelTutorial()
    {
        if (!lock_PvpTutorial)
        {
            lock_PvpTutorial = true;
            GameDataHolder.Instance.PvpTutorialCanceled();
        }

        this.isDoingTutorial = false;
    }

    /// <summary>
    /// Resumes only a locked PvP tutorial; otherwise it does nothing.
    /// </summary>
    public void RestartTutorial()
    {
        if (lock_PvpTutorial) isDoingTutorial = true;
    }

    /// <summary>
    /// 対戦ボタンを選択したときにチュートリアルが済んでいないか判定する
    /// </summary>
    void OnClickVersusWhenNotCompleteTutorialEvents(bool bTutorialEnd)
    {
        // 途中ならチュートリアル再生してとぶ
        if (bTutorialEnd) return;
        if (TutorialProcess == 9 && mTutorial != null)
        {
            if (isDoingTutorial)
            {
                Gui.SingletonBase<Gui.Home>.Instance.startPvpTutorial(true);
            }
            else if (lock_PvpTutorial)
            {
                mTutorial.StartCheck_PvpTutorial();
            }
        }
    }

    /// <summary>
    /// 施設の基準位置を渡す。いないときはVector3.zero
    /// </summary>
    /// <param name="factory_type"></param>
    /// <returns></returns>
    public Vector3 GetFactoryPivotPosition(FACTORY_TYPE factory_type)
    {
        CityFactoryBase factory = GetFactoryInstanse(factory_type);
        CityFactoryPivot factory_pivot = factory.GetComponentInChildren<CityFactoryPivot>();
        if (factory_pivot != null)
        {
            return factory_pivot.gameObject.transform.position;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// チュートリアルのアイコン位置を合わせる対象のオブジェクトを渡す。
    /// ない場合はnull
    /// </summary>
    /// <param name="target"></param>
    /// <param name="is_get_for_guicomopnent"></param>
    /// <returns></returns>
    public GameObject GetTutorialIconPositionObject(TownTutorial.TARGET_LIST target, bool is_get_for_guicomopnent)
    {
        GameObject ret_obj = GetTownGUIContentObject(target);
        if (ret_obj == null)
        {
            GUI_TownB_MainContentController mcc = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;
            switch (target)
            {
                case TownTutorial.TARGET_LIST.SELECT_GAHA_MENU:
                    // 中央のSゲットさん
                    return mTownGui.mainContentController.getContents<GUI_TownB_Gacha>().ListWidgets[0].rdBtObject.gameObject;
                    
                case TownTutorial.TARGET_LIST.BARRACKS:
                    // Home画面の兵士管理ボタン
                    return Gui.SingletonBase<Gui.Home>.Instance.homeMainUI.getButton(HomeButtonType.troops).gameObject;

                case TownTutorial.TARGET_LIST.SUB4_SLOT:
                case TownTutorial.TARGET_LIST.COMBLINE_TROOPS_UNIT_SINPLE_VIEW1:
                case TownTutorial.TARGET_LIST.TROOPS1_SLOT_IN_WALL:
                    // 編成部隊は複数なので名前で探しとこ
                    GUI_TownB_UnitSimpleView[] gTUSVs = GameObject.FindObjectsOfType<GUI_TownB_UnitSimpleView>();
                    if (gTUSVs != null && gTUSVs.Length > 0)
                    {
                        // タグないので名前でさがす
                        string find_name;
                        find_name = "UnitSimpleView 3";
                        if (target == TownTutorial.TARGET_LIST.COMBLINE_TROOPS_UNIT_SINPLE_VIEW1)
                        {
                            find_name = "UnitSimpleView1";
                        }
                        else if (target == TownTutorial.TARGET_LIST.TROOPS1_SLOT_IN_WALL)
                        {
                            find_name = "UnitSimpleView0";
                        }

                        // マルチレイアウトで他のUnitSimpleViewが見つかるのを除外する
                        foreach (var gTUSV in gTUSVs)
                        {
                            if (gTUSV.gameObject.name == find_name)
                            {
                                // 追加条件に応じてそれ以外のやつを除去
                                if (target == TownTutorial.TARGET_LIST.SUB4_SLOT)
                                {
                                    if (gTUSV.GetComponentInParent<GUI_TownB_EditPartyProperties>() == null) continue;
                                }
                                else if(target ==TownTutorial.TARGET_LIST.COMBLINE_TROOPS_UNIT_SINPLE_VIEW1)
                                {
                                    if (gTUSV.GetComponentInParent<GUI_TownB_ConfirmTroopsCombine>() == null) continue;
                                }
                                else if (target == TownTutorial.TARGET_LIST.TROOPS1_SLOT_IN_WALL)
                                {
                                    if (gTUSV.GetComponentInParent<GUI_TownB_EditDefenseProperties>() == null) continue;
                                }
                                return gTUSV.gameObject;
                            }
                        }
                    }
                    break;

                case TownTutorial.TARGET_LIST.PARTY_COST:
                    return mTownGui.mainContentController.getContents<GUI_TownB_EditParty>().current.costLabel_.gameObject;

                case TownTutorial.TARGET_LIST.SORTIE_GAUGE:
                    return mTownGui.mainContentController.getContents<GUI_TownB_EditParty>().current.sortieGaugeLabel.gameObject;

                case TownTutorial.TARGET_LIST.BASE_POPULATION:
                    return mTownGui.mainContentController.getContents<GUI_TownB_EditParty>().current.populationLabel.gameObject;

                case TownTutorial.TARGET_LIST.SP_SKILL:
                    return mTownGui.mainContentController.getContents<GUI_TownB_EditParty>().current.spIcon.gameObject;

                case TownTutorial.TARGET_LIST.DEFAULT_TROOPS4:
                case TownTutorial.TARGET_LIST.GACHA_GET_TROOPS:
                case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_1:
                case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_2:
                case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_3:
                case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_4:
                case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_5:
                case TownTutorial.TARGET_LIST.TROOPS_LIST_TOP:
                    // 兵士一覧UIは複数操作できるのでstat足さないと拾えない
                    {
                        GUI_TownB_TroopsList gTTL = mcc.getContents<GUI_TownB_TroopsList>();
                        Share.TroopsData[] tdList = ((gTTL != null) ? gTTL._troops : null);
                        if (tdList != null && tdList.Length > 0)
                        {
                            // 特定行を返すときは RingScrollView 必要
                            kgRingScrollView gRsV = ((gTTL != null) ? gTTL.GetComponentInChildren<kgRingScrollView>() : null);
                            int rangeIndex = 0;
                            int troopsUid = 0;
                            // Starts at the list index of the troop the tutorial asks for, or 0
                            // when it names none or the troop is not listed.
                            if (mTutorial != null)
                            {
                                troopsUid = mTutorial.GetTroopsUid(target);
                                // 0 == Not Exist
                                if (troopsUid != 0)
                                {
                                    for (var n = 0; n < tdList.Length; n++)
                                    {
                                        if (tdList[n].UID == troopsUid)
                                        {
                                            rangeIndex = n;
                                            break;
                                        }
                                    }
                                }
                            }

                            GUI_TownB_UnitSimpleView hRet = null;

                            // Scans forward from that index and stops at the first view whose Type
                            // is NONE. It returns the last view examined, which is the one at the
                            // highest index when no NONE view comes up.
                            for (int n = rangeIndex; n <= gRsV.maxIndex; ++n)
                            {
                                UIWidget tpWidget = gRsV.getWidgetByItemIndex(n);
                                hRet = (tpWidget != null) ? tpWidget.GetComponent<GUI_TownB_UnitSimpleView>() : null;
                                if (hRet == null) continue;

                                if (hRet.Type == GUIEnum.UnitSimpleViewType.NONE)
                                {
                                    break;
                                }
                            }

                            return (hRet != null) ? hRet.gameObject : null;
                        }
                    }
                    break;
                // ヘルパーリスト
                case TownTutorial.TARGET_LIST.HELPER_LIST_TOP:
                    GUI_TownB_HelperInfo[] gTHIs = GameObject.FindObjectsOfType<GUI_TownB_HelperInfo>();
                    if (gTHIs != null && gTHIs.Length > 0)
                    {
                        // The helper entry with HumanNumber 0 is used, and its first button is
                        // returned.
                        GUI_TownB_HelperInfo findHInfo = gTHIs.FirstOrDefault(info => info.HumanNumber == 0);
                        UIButton findButt = (findHInfo != null) ? findHInfo.GetComponentInChildren<UIButton>() : null;
                        if (findButt != null)
                        {
                            return findButt.gameObject;
                        }
                    }
                    return null;

                case TownTutorial.TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_RANK:
                    return mTownGui.mainContentController.getContents<Gui.FactoryLvInfo>().requiredAcademyLvSprite.gameObject;

                case TownTutorial.TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_GOLD:
                    return mTownGui.mainContentController.getContents<Gui.FactoryLvInfo>().requiredGoldLabel.gameObject;

                case TownTutorial.TARGET_LIST.PLANT_NEXT_LEVEL_EFFECT:
                    // 次のレベルのアップ情報をまとめている部分を見つける方法がない
                    return null;

                case TownTutorial.TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_TIME:
                    return mTownGui.mainContentController.getContents<Gui.FactoryLvInfo>().requiredTimeLabel.gameObject;

                case TownTutorial.TARGET_LIST.CRYSTAL_LIST_TOP:  //クリスタスロット
                case TownTutorial.TARGET_LIST.WEAPON_RECIPE_TOP: //武器レシピ欄
                case TownTutorial.TARGET_LIST.WEAPON_LIST_TOP:	 //武器欄
                    {
                        GUI_TownB_ItemList gGTILs = mcc.getContents<GUI_TownB_ItemList>();
                        object[] li = ((gGTILs != null) ? gGTILs.itemListView.cachedObjects : null);
                        if (li != null && li.Length > 0)
                        {
                            kgRingScrollView gRsV = ((gGTILs != null) ? gGTILs.GetComponentInChildren<kgRingScrollView>() : null);
                            int start_index = 0;
                            // Always the widget at item index 0, whichever of the three lists is
                            // open.
                            UIWidget widget = gRsV.getWidgetByItemIndex(start_index);
                            GUI_TownB_ItemSimpleView gTISV = (widget != null) ? widget.GetComponent<GUI_TownB_ItemSimpleView>() : null;
                            if (gTISV != null)
                            {
                                return gTISV.gameObject;
                            }
                        }
                    }
                    break;

                case TownTutorial.TARGET_LIST.PRODUCT_TIME:
                    return mTownGui.mainContentController.getContents<GUI_TownB_ProductWeaponMaterial>().mTimer.gameObject;

                case TownTutorial.TARGET_LIST.GET_MATERIALS:
                    return mTownGui.mainContentController.getContents<GUI_TownB_ProductWeaponMaterial>().mMaterialList.gameObject;

                // 対戦メダル
                case TownTutorial.TARGET_LIST.VS_MEDAL:
                    return Gui.SingletonBase<Gui.Home>.Instance.homeHeaderUI.vsMedalUI.gameObject;
                //防衛施設設定も
                case TownTutorial.TARGET_LIST.GAURDIAN_SLOT:
                    // 防衛施設ガーディアン部隊は複数なので親で探しとこ
                    GUI_TownB_GuardianSimpleView[] gTGSVs = GameObject.FindObjectsOfType<GUI_TownB_GuardianSimpleView>();
                    if (gTGSVs != null && gTGSVs.Length > 0)
                    {
                        // The first guardian view under the defense editor is returned.
                        foreach (var gTGSV in gTGSVs)
                        {
                            // 防衛編成以外のやつを除去
                            if (gTGSV.GetComponentInParent<GUI_TownB_EditDefenseProperties>() == null) continue;
                            return gTGSV.gameObject;
                        }
                    }
                    break;
                case TownTutorial.TARGET_LIST.CASTLE_WALL_COST:
                    return mTownGui.mainContentController.mainContentSide.wallCostInfo.gameObject;
                case TownTutorial.TARGET_LIST.DEFENSE_LEADER:
                    return mTownGui.mainContentController.getContents<GUI_TownB_EditDefense>().property.buttonLeaderSetting.gameObject;
            }
        }

        // Town系は返す
        return ret_obj;
    }

    /// <summary>
    /// チュートリアル画面でUIボタンを動かす場合
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    public GameObject GetTownGUIContentObject(TownTutorial.TARGET_LIST target)
    {
        // キャスティング
        Gui.Home mCasted_TownGui = mTownGui as Gui.Home;
        switch (target)
        {
            // 拠点
            case TownTutorial.TARGET_LIST.KING_CATLE:
                // 拠点は3Dオブジェクト
                return null;
            case TownTutorial.TARGET_LIST.BARRACKS:
                // Home画面の兵士管理ボタン
                return mCasted_TownGui.homeMainUI.getButton(HomeButtonType.troops).gameObject;

            // 養成所
            case TownTutorial.TARGET_LIST.DEFENSE:
                // 養成所のボタンもObject
                return null;

            // 工房
            case TownTutorial.TARGET_LIST.PLANT:
                // 工房のボタン
                return mCasted_TownGui.homeMainUI.getButton(HomeButtonType.crystalPlant).gameObject;

            // 戻るボタン
            case TownTutorial.TARGET_LIST.BACK_BUTTON:
                return mTownGui.mainContentController.navigatContents.backButton.gameObject;
            // 街に戻るボタン
            case TownTutorial.TARGET_LIST.TOWN_BUTTON:
                return mTownGui.mainContentController.navigatContents.topMenuButton.gameObject;

            case TownTutorial.TARGET_LIST.HEADER_RANK://ヘッダータブ - ランク
                return mCasted_TownGui.homeHeaderUI.rankLevel.frameTarget.gameObject;

            case TownTutorial.TARGET_LIST.HEADER_POPULATION://ヘッダータブ - 人口
                return null;

            case TownTutorial.TARGET_LIST.HEADER_GOLD://ヘッダータブ - 金
                return mCasted_TownGui.homeHeaderUI.mGold.gameObject;

            case TownTutorial.TARGET_LIST.HEADER_JEWEL://ヘッダータブ - 宝石
                return mCasted_TownGui.homeHeaderUI.mJewel.gameObject;

            case TownTutorial.TARGET_LIST.GACHA_MENU:
                // Gacha画面を開くボタン
                return mCasted_TownGui.homeMainUI.getButton(HomeButtonType.gacha).gameObject;

            // 購入ダイアログ(ジェム不足時)表示
            case TownTutorial.TARGET_LIST.ALEART_BASIC_OK_BUTTON:
                return Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.OkButton.gameObject;

            // ショップ画面を開くボタン
            case TownTutorial.TARGET_LIST.SHOP_MENU:
                return null;

            // おまけボタン
            case TownTutorial.TARGET_LIST.OTER_MENU:
                return null;

            // ベース画面を開くボタン
            case TownTutorial.TARGET_LIST.BATTLE_MENU:
                return null;

            // ガチャ種別選択画面を開くボタン
            case TownTutorial.TARGET_LIST.SELECT_GAHA_MENU:
                return null;

            // Sガチャを開くボタン
            case TownTutorial.TARGET_LIST.SINGLE_GAHA_BUTTON:
                // ガチャの最初のSガチャさん
                return mTownGui.mainContentController.getContents<GUI_TownB_Gacha>().ListWidgets[0].rdBtObject.gameObject;

            // ガチャを開くボタン
            case TownTutorial.TARGET_LIST.GACHA_OK_BUTTON:
                // ガチャ開く前の確認ダイアログのOKボタン
                return Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmGacha.ConfirmButton.gameObject;

            // パーティ編成画面を開く
            case TownTutorial.TARGET_LIST.EDIT_PARTY_BUTTON:
                // パーティ編成ボタン
                return mCasted_TownGui.homeSubMenu.getButtons(HomeButtonType.editParty)[0].gameObject;

            // パーティ編成画面内のパーティコスト
            case TownTutorial.TARGET_LIST.PARTY_COST:
                return null;

            // パーティ編成画面内の出撃ゲージ
            case TownTutorial.TARGET_LIST.SORTIE_GAUGE:
                return null;

            // パーティ編成画面内の基本人口
            case TownTutorial.TARGET_LIST.BASE_POPULATION:
                return null;

            // パーティ編成画面内のスキルボタン
            case TownTutorial.TARGET_LIST.SP_SKILL:
                return null;

            // パーティ編成画面のSUB4キャラスロット
            case TownTutorial.TARGET_LIST.SUB4_SLOT:
                // マルチレイアウトだと兵士管理にも出てくるのでこの方法は使用できない
                return null;

            // パーティ編成画面のSUB4キャラスロットの初期登録されているキャラ
            case TownTutorial.TARGET_LIST.DEFAULT_TROOPS4:
                return null;

            // クエスト受け取りタブを開く
            case TownTutorial.TARGET_LIST.QUEST_MENU:
                return mCasted_TownGui.homeMainUI.getButton(HomeButtonType.quest).gameObject;

            // クエストワールドマップの先頭クエストを選択する
            case TownTutorial.TARGET_LIST.QUEST_LIST_TOP:
                return mTownGui.worldMap.GetQuestButton(0);

            // 最上位のステージ部分（チュートリアルでは1-1)
            case TownTutorial.TARGET_LIST.STAGE_LIST_TOP:
                return mTownGui.worldMap.GetStageButton(0);

            // 助っ人一覧
            case TownTutorial.TARGET_LIST.HELPER_LIST_TOP:
                return null;

            case TownTutorial.TARGET_LIST.SORTIE_MENU:
                // 出撃ボタン
                return mTownGui.worldMap.SortieConfirm.buttonSortie.gameObject;

            // 兵士強化のタブを開く
            case TownTutorial.TARGET_LIST.TROOPS_COMBLINE_MENU:
                return mCasted_TownGui.homeSubMenu.getButtons(HomeButtonType.troopsCombine)[0].gameObject;

            // 兵士強化の UnitSimpleView
            case TownTutorial.TARGET_LIST.COMBLINE_TROOPS_UNIT_SINPLE_VIEW1:
                // マルチレイアウトだと兵士管理にも出てくるのでこの方法は使用できない
                return null;

            // 兵士強化ボタン　兵士強化タブの「強化」ボタン
            case TownTutorial.TARGET_LIST.TROOPS_COMBLINE_POWERUP_BUTTON:
                return mTownGui.mainContentController.getContents<GUI_TownB_TroopsCombine>().PowerUpButton.gameObject;

            case TownTutorial.TARGET_LIST.GACHA_GET_TROOPS:
                return null;

            case TownTutorial.TARGET_LIST.COMBLINE_TROOPS_SELECT_BUTTON:
                return mTownGui.mainContentController.getContents<GUI_TownB_ConfirmTroopsCombine>().tabSub.gameObject;

            case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_1:
            case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_2:
            case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_3:
            case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_4:
            case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_5:
                return null;

            // 兵士強化説明の「次へ」ボタン
            case TownTutorial.TARGET_LIST.COMBLINE_INFO_OK_BUTTON:
                return mTownGui.mainContentController.mainContentSide.combineInfo.backButtonScale.gameObject;

            // 「合成 次へ」ボタン
            case TownTutorial.TARGET_LIST.START_COMBLINE_BUTTON:
                return mTownGui.mainContentController.getContents<GUI_TownB_ConfirmTroopsCombine>().tabWeapon.gameObject;

            // 兵士合成確認画面のOKボタン
            case TownTutorial.TARGET_LIST.COMBLINE_CONFIRM_OK_BUTTON:
                return mTownGui.mainContentController.getContents<GUI_TownB_ConfirmTroopsCombine>().kReinforcement.gameObject;

            // 工房のレベルアップ状況確認を開く
            case TownTutorial.TARGET_LIST.PLANT_LEVEL_UP_MENU:
                return mCasted_TownGui.homeSubMenu.getButtons(HomeButtonType.plantInfo)[0].gameObject;

            // レベルアップに必要な研究レベルの表示
            case TownTutorial.TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_RANK:
            // レベルアップに必要なジェムの表示
            case TownTutorial.TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_GOLD:
            // 段階演出：レベルアップ後の効果
            case TownTutorial.TARGET_LIST.PLANT_NEXT_LEVEL_EFFECT:
            // 段階演出：レベルアップ終了までの時間
            case TownTutorial.TARGET_LIST.PLANT_LEVEL_UP_REQUIRE_TIME:
                return null;

            // レベルアップボタン
            case TownTutorial.TARGET_LIST.LEVEL_UP_WINDOW_LEVEL_UP_BUTTON:
                return mTownGui.mainContentController.getContents<Gui.FactoryLvInfo>().levelUpBtn.gameObject;

            // レベルアップを加速ボタン
            case TownTutorial.TARGET_LIST.PLANT_LEVEL_UPPING_BUY_BUTTON:
                {
                    Gui.HomeBtSub bt = mCasted_TownGui.homeSubMenu.getButtons(HomeButtonType.plantInfo)[0];
                    return (bt as Gui.HomeBtSubWithTimeProc).shopBtn.gameObject;
                }

            // 加速の確認ダイアログの「加速」ボタン
            case TownTutorial.TARGET_LIST.BUY_WINDOW_BUY_BUTTON:
                return Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy.ConfirmButton.gameObject;

            // 武器製造タブを開く
            case TownTutorial.TARGET_LIST.DISMANTLE_MENU:
                return null;

            // 素材を作るボタンを押す
            case TownTutorial.TARGET_LIST.DISMANTLE_PRODUCT_MATERIALS_BUTTON:
                return mCasted_TownGui.homeSubMenu.getButtons(HomeButtonType.productWeaponMaterial)[0].gameObject;

            // クリスタスロット
            case TownTutorial.TARGET_LIST.CRYSTAL_LIST_TOP:
                return null;

            // 製造時間
            case TownTutorial.TARGET_LIST.PRODUCT_TIME:
                return null;

            // 素材枠
            case TownTutorial.TARGET_LIST.GET_MATERIALS:
                return null;

            // 素材を作る確認画面の製造ボタン
            case TownTutorial.TARGET_LIST.PRODUCT_MATERIALS_PRODUCT_BUTTON:
                return mTownGui.mainContentController.getContents<GUI_TownB_ProductWeaponMaterial>().productButton.gameObject;

            // 製造を加速させるボタン
            case TownTutorial.TARGET_LIST.DISMANTLING_BUY_BUTTON:
                {
                    Gui.HomeBtSub bt = mCasted_TownGui.homeSubMenu.getButtons(HomeButtonType.productWeaponMaterial)[0];
                    return (bt as Gui.HomeBtSubWithTimeProc).shopBtn.gameObject;
                }

            // 武器製造の完了ボタン
            case TownTutorial.TARGET_LIST.DISMANTLE_COMPLETION_MENU:
                return mCasted_TownGui.homeSubMenu.getButtons(HomeButtonType.productWeaponMaterial)[0].gameObject;

            // 「入手アイテム」ダイアログの「OK」ボタン
            case TownTutorial.TARGET_LIST.GET_ITEM_WINDOW_OK_BUTTON:
                return Gui.SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertGatItem.okBtn.gameObject;

            // 施設系の状態表示ダイアログの閉じるボタン
            case TownTutorial.TARGET_LIST.FACTORY_SUB_MENU_CLOSE_BUTTON:
                return mCasted_TownGui.homeSubMenu.CloseButton.gameObject;

            // 武器合成を開く
            case TownTutorial.TARGET_LIST.WEAPON_COMBLINE_MENU:
                return mCasted_TownGui.homeSubMenu.getButtons(HomeButtonType.weaponCombine)[0].gameObject;

            // 武器を合成ボタン
            case TownTutorial.TARGET_LIST.WEAPON_COMBLINE_PRODUCTION_BUTTON:
                return mTownGui.mainContentController.getContents<GUI_TownB_WeaponCombine>().ListButton.gameObject;

            // レシピ欄部分
            case TownTutorial.TARGET_LIST.WEAPON_RECIPE_TOP:
                return null;

            // レシピ確認ダイアログの「製造」ボタン
            case TownTutorial.TARGET_LIST.PRODUCT_WEAPON_PRODUCTION_BUTTON:
                return mTownGui.mainContentController.getContents<GUI_TownB_ProductWeapon>().button_produce.gameObject;

            //チュートリアル時カプセル背景
            case TownTutorial.TARGET_LIST.ANIMAITON_BACKGROUND:
                return mTownGui.mainContentController.createAnimation.TouchPanel.gameObject;

            // 武器の装備ボタン
            case TownTutorial.TARGET_LIST.WEAPON_COMBLINE_EQUIPMENT_BUTTON:
                return mTownGui.mainContentController.getContents<GUI_TownB_WeaponCombine>().DevelopmentButton.gameObject;

            // 装備中武器部分
            case TownTutorial.TARGET_LIST.EQUIPMENT_WEAPON_PANEL:
                return mTownGui.mainContentController.getContents<GUI_TownB_EquipmentWeapon>().EquipWeaponRoot.gameObject;

            // 武器一覧部分
            case TownTutorial.TARGET_LIST.WEAPON_LIST_TOP:
                return null;

            // 武器の装備決定ダイアログの「装備」ボタン
            case TownTutorial.TARGET_LIST.EQUIPMENT_WEAPON_EQUIPMENT_BUTTON:
                return mTownGui.mainContentController.getContents<GUI_TownB_EquipmentWeapon>().EquipWeaponButton.gameObject;

            // 対戦画面を開く
            case TownTutorial.TARGET_LIST.VERSUS_MENU:
                return mCasted_TownGui.homeMainUI.getButton(HomeButtonType.versus).gameObject;

            // 対戦メニュー - 対戦履歴ボタン
            case TownTutorial.TARGET_LIST.HISTORY_BUTTON:
                return Gui.SingletonBase<Gui.PvP>.Instance.getButton(HomeButtonType.pvpHistory).gameObject;

            // 対戦メニュー - ランキングボタン
            case TownTutorial.TARGET_LIST.RANKING_BUTTON:
                return Gui.SingletonBase<Gui.PvP>.Instance.getButton(HomeButtonType.pvpRanking).gameObject;

            // 対戦メニュー - 報酬受取ボタン
            case TownTutorial.TARGET_LIST.GUERDON_BUTTON:
                return Gui.SingletonBase<Gui.PvP>.Instance.getButton(HomeButtonType.pvpReward).gameObject;

            // 対戦メニュー - プレイヤー検索ボタン
            case TownTutorial.TARGET_LIST.SEARCH_BUTTON:
                return Gui.SingletonBase<Gui.PvP>.Instance.mBtnSearchPlayer.gameObject;

            // 対戦リスト最上段
            case TownTutorial.TARGET_LIST.MEMBER_LIST_TOP:
                {
                    Gui.SelectPvpPlayer target1 = mCasted_TownGui.mainContentController.getContents<Gui.SelectPvpPlayer>();
                    kgRingScrollView rScrolView = target1.GetComponentInChildren<kgRingScrollView>();
                    return rScrolView.getWidgetByItemIndex(0).GetComponent<Gui.PvpPlayerView>().mConfirmBtn.gameObject;
                }

            // 対戦確認画面の「対戦する」
            case TownTutorial.TARGET_LIST.VS_START_BUTTON:
                return mTownGui.mainContentController.getContents<Gui.ConfirmPvp>().mEntryButton.gameObject;

            // 編成画面を開く
            case TownTutorial.TARGET_LIST.EDIT_DEFENSE:
                return Gui.SingletonBase<Gui.PvP>.Instance.getButton(HomeButtonType.defenseEdit).gameObject;

            // 城壁
            case TownTutorial.TARGET_LIST.CATLE_WALLS:
                return null;

            // 城壁1
            case TownTutorial.TARGET_LIST.CATLE_WALL1:
                return mTownGui.mainContentController.getContents<GUI_TownB_EditDefense>().getMinMapView(0).gameObject;

            // 城壁2
            case TownTutorial.TARGET_LIST.CATLE_WALL2:
                return mTownGui.mainContentController.getContents<GUI_TownB_EditDefense>().getMinMapView(1).gameObject;

            // 城壁3
            case TownTutorial.TARGET_LIST.CATLE_WALL3:
                return mTownGui.mainContentController.getContents<GUI_TownB_EditDefense>().getMinMapView(2).gameObject;

            // 防衛施設ガーディアン部隊タブ
            case TownTutorial.TARGET_LIST.GAURDIAN_SLOT:
                // マルチレイアウトだと兵士管理にも出てくるのでこの方法は使用できない
                return null;

            // 次の城壁へ矢印ボタン
            case TownTutorial.TARGET_LIST.NEXT_WALL_NAVI:
                return mTownGui.mainContentController.getContents<GUI_TownB_EditDefense>().buttons.btNext.gameObject;

            // 防衛施設の兵士部門
            case TownTutorial.TARGET_LIST.TROOPS1_SLOT_IN_WALL:
                // マルチレイアウトだと兵士管理にも出てくるのでこの方法は使用できない
                return null;

            // 防衛施設の兵士部門一覧
            case TownTutorial.TARGET_LIST.TROOPS_LIST_TOP:
                return null;

            // 城壁編成パーティ編成の自動編成ボタン
            case TownTutorial.TARGET_LIST.EDIT_DEFENSE_AUTOSETTING_BUTTON:
                return mTownGui.mainContentController.getContents<GUI_TownB_EditDefense>().buttons.btRandom.gameObject;

            // 城壁1の切替ボタン
            case TownTutorial.TARGET_LIST.EXCHANGE_CATLE_WALL_BUTTON1:
                return mTownGui.mainContentController.getContents<GUI_TownB_EditDefense>().getMinMapView(0).gameObject;

            // プレビューボタン
            case TownTutorial.TARGET_LIST.PREVIEW_BUTTON:
                return mTownGui.mainContentController.getContents<GUI_TownB_EditDefense>().buttons.btConfirm.gameObject;

            default:
                return null;
        }
    }

    /// <summary>
    /// チュートリアルのタッチエリアをタップしたかどうか
    /// </summary>
    /// <returns></returns>
    public bool CheckTouchToutorialContents(bool isAuto)
    {
        if (!isDoingTutorial || mTutorial == null || !mTutorial.isAutoTapNext)
        {
            return false;
        }

        // ここで引っかかったらチュートリアルを進める
        return CheckTouchToutorialContents(mTutorial.currentTap, isAuto);
    }

    /// <summary>
    /// The tap's IsAuto must match the caller, so a tap meant for automatic use is not fired by a
    /// real touch and the other way round. Facility targets are raycast in the world from the press
    /// position and clicked as a long tap. GUI targets are raycast from the GUI camera and receive
    /// the tap's method by SendMessage or a list selection.
    /// </summary>
    bool CheckTouchToutorialContents(TownTutorial.TapParam param, bool isAutoFunc)
    {
        if (param == null)
        {
            return false;
        }

        // 呼んで欲しくない条件だったらリターン
        if (param.IsAuto != isAutoFunc)
        {
            return false;
        }

        if (TownGuiCamera == null)
        {
            return false;
        }

        // 施設は最初にチェック
        if (param.IsFactory)
        {
            Ray ray = Camera.main.ScreenPointToRay(mCachedMousePosition);
            if (Physics.Raycast(ray, out mHit, Mathf.Infinity, mLayerTargetGround | mLayerTargetFactory))//Ground or City
            {
                GameObject obj = mHit.collider.gameObject;
                if (obj.layer == mLayerFactory)
                {
                    // The tap's TargetValue holds the facility type. That facility must exist,
                    // because its IsButtonParts is called without a null check.
                    FACTORY_TYPE targetType = (FACTORY_TYPE)param.TargetValue;
                    // 施設に対応させる
                    CityFactoryBase targetObject = GetFactoryInstanse(targetType);

                    if (targetObject.IsButtonParts(obj))
                    {
                        ShareAction.Instance.GameAction(Share.ACTION.TAP, null);
                        targetObject.Click(true);
                        return true;
                    }
                }
            }
        }
        else
        {
            // ターゲットのオブジェクトを取り出すよ
            GameObject target = param.Obj;
            if (target == null)
            {
                target = GetTownGUIContentObject(param.TapTarget);
            }

            string funcName = param.MethodName;
            int stateIndex = 0;

            GUI_TownB_MainContentController mcc = Gui.SingletonBase<GUI_TownB_MainContentController>.Instance;
            Ray ray = TownGuiCamera.ScreenPointToRay(mCachedMousePosition);
            switch (param.TapTarget)
            {
                // 特になしは無視だね
                case TownTutorial.TARGET_LIST.NONE:
                    return true;

                // 兵士管理にも出るキャラの場合は名前で探す必要があるので
                case TownTutorial.TARGET_LIST.SUB4_SLOT:
				case TownTutorial.TARGET_LIST.TROOPS1_SLOT_IN_WALL:
                    // These slots are found by name and parent screen, and only an active one with
                    // an enabled collider the ray hits receives the method.
                    target = GetTutorialIconPositionObject(param.TapTarget, true);
                    if (target != null && !string.IsNullOrEmpty(funcName))
                    {
                        // まずは当たり判定取れるかだね
                        Collider slotCollider = (target.activeSelf) ? target.collider : null;
                        if (slotCollider == null || !slotCollider.enabled) return false;
                        if (slotCollider.Raycast(ray, out mHit, Mathf.Infinity))
                        {
                            target.SendMessage(funcName, UnityEngine.SendMessageOptions.DontRequireReceiver);
                            return true;
                        }
                    }
                    break;

                // スクロールビュー　の中の場合
                case TownTutorial.TARGET_LIST.DEFAULT_TROOPS4:
                case TownTutorial.TARGET_LIST.GACHA_GET_TROOPS:
                case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_1:
                case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_2:
                case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_3:
                case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_4:
                case TownTutorial.TARGET_LIST.QUEST_GET_TROOPS_5:
                case TownTutorial.TARGET_LIST.TROOPS_LIST_TOP:
                    // 兵士一覧UIは複数操作できるのでstat足さないと拾えない
                    {
                        GUI_TownB_TroopsList gTTL = mcc.getContents<GUI_TownB_TroopsList>();
                        Share.TroopsData[] tdList = ((gTTL != null) ? gTTL._troops : null);
                        if (tdList != null && tdList.Length > 0)
                        {
                            // TOP の場合は表示中のひとつめにHitするかで判断したい
                            GameObject tpObj = null;
                            if (param.TapTarget == TownTutorial.TARGET_LIST.TROOPS_LIST_TOP)
                            {
                                tpObj = GetTutorialIconPositionObject(TownTutorial.TARGET_LIST.TROOPS_LIST_TOP, false);
                            }
                            else
                            {
                                // For list targets other than TOP, TargetValue is the troop UID to
                                // accept. 0 accepts any troop.
                                stateIndex = param.TargetValue;
                            }
                            kgRingScrollView gRsV = ((gTTL != null) ? gTTL.GetComponentInChildren<kgRingScrollView>() : null);
                            BoxCollider col = ((gRsV != null) ? gRsV.Camouflage : null);
                            if (col == null || !col.enabled) return false;
                            if (col.Raycast(ray, out mHit, Mathf.Infinity))
                            {
                                // ヒット位置からitemを探す
                                Vector3 multipleDir = gRsV.Targets.transform.InverseTransformPoint(mHit.point);
                                int g_index;
                                UIWidget findWidget = gRsV.getWidgetOnHit(new Vector2(multipleDir.x, -multipleDir.y), out g_index);
                                if (findWidget == null) return false;

                                var findTroops = findWidget.GetComponent<GUI_TownB_UnitSimpleView>();
                                Share.TroopsData t_data = findTroops.userdata as Share.TroopsData;
                                if (t_data != null)
                                {
                                    if (tpObj != null)
                                    {
                                        if (tpObj != findWidget.gameObject)
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        // それ以外の場合は指定UIDで判定
                                        if (stateIndex != 0 && t_data.UID != stateIndex) return false;
                                    }
                                    ShareAction.Instance.GameAction(Share.ACTION.SELECT, null);
                                    gTTL.selectTroops(t_data, findTroops);
                                    return true;
                                }
                            }
                        }
                    }
                    break;

                case TownTutorial.TARGET_LIST.CRYSTAL_LIST_TOP:  //クリスタスロット
                case TownTutorial.TARGET_LIST.WEAPON_RECIPE_TOP: //武器レシピ欄
                case TownTutorial.TARGET_LIST.WEAPON_LIST_TOP:	 //武器欄
                    {
                        GUI_TownB_ItemList gGTILs = mcc.getContents<GUI_TownB_ItemList>();
                        object[] li = ((gGTILs != null) ? gGTILs.itemListView.cachedObjects : null);
                        if (li != null && li.Length > 0)
                        {
                            kgRingScrollView gRsV = ((gGTILs != null) ? gGTILs.GetComponentInChildren<kgRingScrollView>() : null);
                            BoxCollider col = ((gRsV != null) ? gRsV.Camouflage : null);
                            if (col == null || !col.enabled) return false;
                            if (col.Raycast(ray, out mHit, Mathf.Infinity))
                            {
                                // ヒット位置からitemを探す
                                Vector3 multipleDir = gRsV.Targets.transform.InverseTransformPoint(mHit.point);
                                int g_index;
                                UIWidget findWidget = gRsV.getWidgetOnHit(new Vector2(multipleDir.x, -multipleDir.y), out g_index);
                                if (findWidget == null) return false;
                                GUI_TownB_ItemSimpleView findItemView = findWidget.GetComponent<GUI_TownB_ItemSimpleView>();
                                // Each of the three lists accepts only its first item, index 0,
                                // and only when that item holds data of the expected kind.
                                if (param.TapTarget == TownTutorial.TARGET_LIST.CRYSTAL_LIST_TOP)
                                {
                                    // 最初のクリスタだけ捕まえる
                                    if (g_index != 0) return false;
                                    Share.CrystalParameterInformation t_data = findItemView.userdata as Share.CrystalParameterInformation;
                                    if (t_data != null)
                                    {
                                        gGTILs.selectItem(findItemView);
                                        return true;
                                    }
                                }
                                else if (param.TapTarget == TownTutorial.TARGET_LIST.WEAPON_RECIPE_TOP)
                                {
                                    Share.WeaponRecipeParameterInformation t_data = findItemView.userdata as Share.WeaponRecipeParameterInformation;
                                    if (t_data != null)
                                    {
                                        // 最初のレシピだけ捕まえる
                                        if (g_index != 0) return false;
                                        gGTILs.selectItem(findItemView);
                                        return true;
                                    }
                                }
                                else if (param.TapTarget == TownTutorial.TARGET_LIST.WEAPON_LIST_TOP)
                                {
                                    Share.WeaponParameterInformation t_data = findItemView.userdata as Share.WeaponParameterInformation;
                                    if (t_data != null)
                                    {
                                        // 最初の武器だけ捕まえる
                                        if (g_index != 0) return false;
                                        gGTILs.selectItem(findItemView);
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    break;

                // 助っ人一覧
                case TownTutorial.TARGET_LIST.HELPER_LIST_TOP:
                    if (!string.IsNullOrEmpty(funcName))
                    {
                        GUI_TownB_HelperInfo[] gTHIs = GameObject.FindObjectsOfType<GUI_TownB_HelperInfo>();
                        if (gTHIs != null && gTHIs.Length > 0)
                        {
                            GUI_TownB_HelperInfo findHInfo = gTHIs.FirstOrDefault(info => info.HumanNumber == 0);
                            UIButton[] findButts = (findHInfo != null) ? findHInfo.GetComponentsInChildren<UIButton>() : null;
                            if (findButts != null)
                            {
                                // A hit on any button of the helper entry with HumanNumber 0 sends
                                // the method to the object hit.
                                foreach (var fButt in findButts)
                                {
                                    if (fButt.collider.Raycast(ray, out mHit, Mathf.Infinity))
                                    {
                                        GameObject gos = mHit.collider.gameObject;
                                        gos.SendMessage(funcName, UnityEngine.SendMessageOptions.DontRequireReceiver);
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    break;

                // 対戦用リスト所属時限定
                case TownTutorial.TARGET_LIST.MEMBER_LIST_TOP:
                    if (!string.IsNullOrEmpty(funcName))
                    {
                        // Contents取得
                        Gui.SelectPvpPlayer selpvp = mcc.getContents<Gui.SelectPvpPlayer>();

                        // 対戦リストは毎回InitDataを行うのでVisibleになるのを待つ
                        if (!selpvp.isActiveAndEnabled) return false;
                        kgRingScrollView memberScrollView = selpvp.GetComponentInChildren<kgRingScrollView>();
                        UIWidget widget = memberScrollView.getWidgetByItemIndex(0);
                        UIButton butt = widget.GetComponentInChildren<UIButton>();
                        if (butt.collider.Raycast(ray, out mHit, Mathf.Infinity))
                        {
                            GameObject hitObj = mHit.collider.gameObject;
                            hitObj.SendMessage(funcName, UnityEngine.SendMessageOptions.DontRequireReceiver);
                            return true;
                        }
                    }
                    break;
                // この下は定番
                default:
                    if (target != null && !string.IsNullOrEmpty(funcName))
                    {
                        // 押せるかどうかチェック
                        Collider targetCollider = (target.activeSelf) ? target.collider : null;
                        if (targetCollider == null || !targetCollider.enabled) return false;
                        // A real touch must hit the target's collider. An automatic tap sends the
                        // method without a hit test, but still needs an active target with an
                        // enabled collider.
                        if ((targetCollider.Raycast(ray, out mHit, Mathf.Infinity) && !isAutoFunc) || isAutoFunc)
                        {
                            target.SendMessage(funcName, UnityEngine.SendMessageOptions.DontRequireReceiver);
                            return true;
                        }
                    }
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// 画面を32x24に分割した矩形を返す
    /// </summary>
    /// <param name="_x"></param>
    /// <param name="_y"></param>
    /// <param name="_w"></param>
    /// <param name="_h"></param>
    /// <returns></returns>
    Rect GUITableRect(int _x, int _y, int _w, int _h)
    {
        Rect tmp;
        tmp = new Rect();
        float u = Screen.width / 32;
        float v = Screen.height / 24;
        tmp.x = u * _x;
        tmp.y = v * _y;
        tmp.width = u * _w;
        tmp.height = v * _h;
        return tmp;
    }
}
