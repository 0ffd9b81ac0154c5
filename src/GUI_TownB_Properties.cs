/*
 * Runs the town screen as a single scene-wide object whose inspector-wired set of references
 * (header labels, sub-menus, alert windows, balloon pools, facility anchors) the rest of the class
 * reads. Button clicks arrive through NGUI's UIButton.current and are routed by GameObject name to
 * the content controller, the sub-menus or the world map. The world map is loaded from Resources
 * only on first access, and every property that passes through to it (helper select, sortie
 * confirm, map point arrays) triggers that load. ChildAwake hides all contents and captures the
 * default empty-area color, Start initialises the controller and hooks showTown to close events,
 * and OnEnable/OnDisable pair the player-update subscription. It also holds values other screens
 * hand to each other, and converts 3D world positions into UI coordinates for facility labels and
 * balloons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// マップシーンのプロパティ.
/// </summary>
public class GUI_TownB_Properties : SingletonMonoBehaviour<GUI_TownB_Properties>
                                            , Gui.IHome
{
    /// <summary>
    /// プロパティ構造体.
    /// </summary>
    [Serializable]
    private class PrefabSettingProperties
    {
        /// <summary>カメラ.</summary>
        public UICamera GUICamera;

        /// <summary>GUIルート.</summary>
        public UIRoot GUIRoot;

        /// <summary>ユーザー操作通知設定.</summary>
        public GUI_UserActionEventSetting userActionEventSetting;

        /// <summary>部隊アイコンのAtlas.</summary>
        public UIAtlas troopsIconAtlas;

        /// <summary>王国ランクのUILabel.</summary>
        public UILabel kingdomRankLabel;

        /// <summary>王国ランクのUISprite.</summary>
        public UISprite kingdomRankProgressSprite;

        /// <summary>プレイヤー名のUILabel.</summary>
        public UILabel playerNameLabel;

        /// <summary>人口.</summary>
        public UILabel populationLengthLabel;

        /// <summary>人口のUIProgressBar.</summary>
        public UIProgressBar populationLengthProgressBar;

        /// <summary>ゴールド.</summary>
        public UILabel goldLengthLabel;

        /// <summary>ジュエル.</summary>
        public UILabel jewelLengthLabel;

        /// <summary>ヘッダー.</summary>
        public GUI_TownB_Header header;

        /// <summary>
        /// サブメニュー画面　空きエリア.
        /// サブメニューを広げると、カーソルがサブメニュー上にある状態でTile上のイベントが動作するのでその回避も兼ねています.
        /// </summary>
        public UISprite subMenuEmptyArea;

        /// <summary>バトルサブメニュー.</summary>
        public GUI_TownB_BattleSubMenu battleMenu;

        /// <summary>その他サブメニュー.</summary>
        public GUI_TownB_OtherSubMenu otherMenu;

        /// <summary>工場サブメニュー.</summary>
        public GUI_TownB_FactorySubMenu factorySubMenu;

        /// <summary>アラートウィンドウ.</summary>
        public GUI_TownB_AlertWindowEx alertWindowEx;

        /// <summary>工場レベルアップウィンドウ.</summary>
        public GUI_TownB_FactoryLevelUpWindow factoryLevelUpWindow;

        /// <summary>HTMLウィンドウ.</summary>
        public GUI_TownB_FullHtmlWindow fullHtmlWindow;

        /// <summary>エフェクト画像.</summary>
        public UISprite effectSprite;

        /// <summary>史実マップのルート.</summary>
        public GameObject townMapRoot;

        /// <summary>キングキャッスルの名称アンカー.</summary>
        public Transform kingCastleNameTrans;

        /// <summary>兵舎の名称アンカー.</summary>
        public Transform barracksNameTrans;

        /// <summary>防衛施設の名称アンカー.</summary>
        public Transform defenseNameTrans;

        /// <summary>生産施設の名称アンカー.</summary>
        public Transform plantNameTrans;

        /// <summary>兵舎のレベルアップ表示アンカー.</summary>
        public Transform barracksLevelUpTrans;

        /// <summary>防衛施設のレベルアップ表示アンカー.</summary>
        public Transform defenseLevelUpTrans;

        /// <summary>生産施設のレベルアップ表示アンカー.</summary>
        public Transform plantLevelUpTrans;

        /// <summary>生産施設の解体表示アンカー.</summary>
        public Transform plantDismantlingTrans;

        /// <summary>兵舎のレベルアップ表示調整オフセット.</summary>
        public Vector3 barracksLevelUpOffset;

        /// <summary>防衛施設のレベルアップ表示調整オフセット.</summary>
        public Vector3 defenseLevelUpOffset;

        /// <summary>生産施設のレベルアップ表示調整オフセット.</summary>
        public Vector3 plantLevelUpOffset;

        /// <summary>生産施設の解体表示調整オフセット.</summary>
        public Vector3 plantDismantlingOffset;

        /// <summary>吹き出しテキストのオブジェクトプール.</summary>
        public GUI_BattleB_ObjectPoolManager balloonTextObjectPool;

        /// <summary>吹き出しアイコンのオブジェクトプール.</summary>
        public GUI_BattleB_ObjectPoolManager balloonIconObjectPool;

        /// <summary>NEWSライン.</summary>
        public GUI_TownB_Info headline;

        /// <summary>ボーナス情報.</summary>
        public GUI_TownB_BonusInfo bonusInfo;
    }

    //===============================================
    // ページデータキャッシュインスタンス参照(Static参照)
    //===============================================

    /// <summary>画面プロパティ.</summary>
    [SerializeField]
    private PrefabSettingProperties m_pref;

    /// <summary>史実マップ等のルートGameObject.</summary>
    [SerializeField]
    private GameObject[] m_townRootGameObjects;

    /// <summary>メインメニュー.</summary>
    [SerializeField]
    private GUI_TownB_MainMenu m_mainMenu;

    /// <summary>メインコンテンツ.</summary>
    [SerializeField]
    private GUI_TownB_MainContentController m_mainContents;

    //===============================================
    // ワールドマップ参照（遅延読込）
    //===============================================

    /// <summary>プレートRoot.</summary>
    [SerializeField]
    private UIPanel m_mainMapParent;

    /// <summary>ワールドマップ参照.</summary>
    [SerializeField]
    private GUI_TownB_WorldMap m_worldMap;

    //===============================================

    /// <summary>共通ヘッダー.</summary>
    [SerializeField]
    private GUI_TownB_Header m_header;

    /// <summary>ロゴアニメーション.</summary>
    [SerializeField]
    private GUI_TownB_CreateAnimation m_logoAnimation;

    /// <summary>初期装備処理一部共通化テスト.</summary>
    [SerializeField]
    private bool m_isInitShareCache;

    /// <summary>テストデータ用共通処理.</summary>
    [SerializeField]
    private ShareDummyData m_shareCache;

    /// <summary>工場プロパティ.</summary>
    [SerializeField]
    public GUI_FactoryProperties factoryProperties;

    /// <summary>2D背景を開いていたらTrue.</summary>
    private GameObject m_background2DObject;

    /// <summary>サブメニュー空きエリアのデフォルトカラー.</summary>
    public Color defaultSubMenuEmptyAreaColor;


    //===============================================
    // 援軍選択画面参照
    //===============================================

    /// <summary>クエストタイプ.</summary>
    private Share.QUEST_TYPE m_questType;

    /// <summary>カテゴリーインデックス.</summary>
    private int m_categoryIndex;

    /// <summary>フィルター表示インデックス.</summary>
    private int m_filterViewIndex;

    /// <summary>援軍選択画面スクロールリスト選択インデックス.</summary>
    private int m_selectedIndex;
    
    /// <summary>援軍部隊.</summary>
    private Share.HelperTroopsData m_helperTroops;

    //================================================
    // ワールドマップ参照
    //================================================

    /// <summary>資料セットでDLしたデータ.(ワールドマップデータ)</summary>
    private Share.WorldMapData m_worldMapData;

    //===============================================
    // コンテンツ共通メソッド
    //===============================================

    private static System.Action<GUI_TownB_Contents> _InitContent;

    //===============================================
    // 場所　参照メソッド
    //===============================================

    /// <summary>メインメニュー.</summary>
    public GUI_TownB_MainMenu mainMenu
    {
        get { return m_mainMenu; }
    }

    /// <summary>メインコンテンツ.</summary>
    public GUI_TownB_MainContentController mainContentController
    {
        get { return m_mainContents; }
    }

    /// <summary>ワールドマップ取得.</summary>
    public GUI_TownB_WorldMap worldMap
    {
        // Lazy load: the first read instantiates the WorldMap prefab from Resources under
        // m_mainMapParent and caches its component, so each later read returns that same instance.
        get
        {
            // Once cached, no further Resources.Load or instantiation happens, so only one world
            // map exists under m_mainMapParent.
            if ( m_worldMap != null )
                return m_worldMap;

            // 遅延読込
            var obj = Resources.Load("GUI/WorldMap/WorldMap", typeof(GUI_TownB_WorldMap)) as MonoBehaviour;
            // NGUITools.AddChild instantiates a copy of the loaded prefab as a child of the map
            // parent's GameObject.
            var go = NGUITools.AddChild(m_mainMapParent.gameObject, obj.gameObject);
            m_worldMap = go.GetComponent< GUI_TownB_WorldMap >();

            return m_worldMap;
        }
    }

    /// <summary>援軍選択.</summary>
    public GUI_TownB_HelperSelect helperSelect
    {
        // Reading this forces the world map to load if nothing has read worldMap yet.
        get { return worldMap.HelperSelect; }
    }

    /// <summary>出撃確認.</summary>
    public GUI_TownB_SortieConfirm sortieConfirm
    {
        // Like helperSelect, this goes through worldMap and so loads the map on first use.
        get { return worldMap.SortieConfirm; }
    }

    /// <summary>ヘッダー.</summary>
    public GUI_TownB_Header header
    {
        get { return m_header; }
    }

    /// <summary>ロゴアニメーション.</summary>
    public GUI_TownB_CreateAnimation logoAnimation
    {
        get { return m_logoAnimation; }
    }

    /// <summary>テスト.データスレッド.</summary>
    public ShareDummyData dummyData
    {
        get { return m_shareCache; }
    }

    //===============================================
    // インナー用構造体設定.
    //===============================================

    /// <summary>クエストレベルタイプ参照.</summary>
    public Share.QUEST_TYPE challengeQuestType
    {
        // These five values are only stored here so screens can hand them to each other; nothing
        // else in this class reads or writes the backing fields.
        get { return m_questType; }
        set { m_questType = value; }
    }

    /// <summary>カテゴリーインデックス取得.</summary>
    public int categoryIndex
    {
        get { return m_categoryIndex; }
        set { m_categoryIndex = value; }
    }

    /// <summary>フィルター表示インデックス取得.</summary>
    public int filterViewIndex
    {
        get { return m_filterViewIndex; }
        set { m_filterViewIndex = value; }
    }

    /// <summary>スクロールリスト選択インデックス取得.</summary>
    public int selectedIndex
    {
        get { return m_selectedIndex; }
        set { m_selectedIndex = value; }
    }

    /// <summary>出撃するパーティ番号 (the sortie confirm sets it, CityMain starts the battle with it).</summary>
    public int troopsIndex { get; set; }

    /// <summary>False while the sortie confirm waits for the battle result screen to finish starting up.</summary>
    public bool isStartupCompleteBattleResult { get; set; }

    /// <summary>Sample values that GUI_TownB_SampleScript sets; nothing here shows them.</summary>
    public string QuestName { get; set; }
    public int LpHealSecondLeft { get; set; }

    /// <summary>Cleared by GachaAnimation when it hides this screen to play.</summary>
    public bool isGacha00 { get; set; }

    /// <summary>The queue of windows waiting to open, registered by CityMain (GameDataHolder.mQueue).</summary>
    public Queue<Action> WindowStocker { get; set; }

    /// <summary>Whether the event icons' messages may show; GUI_TownB_FullHtmlWindow turns it off while it is open. Nothing reads it yet.</summary>
    public bool isVisibleAtEventIconMessage { get; set; } = true;

    /// <summary>援軍部隊設定.</summary>
    public Share.HelperTroopsData helperTroopsData
    {
        get { return m_helperTroops; }
        set { m_helperTroops = value; }
    }

    /// <summary>資料セットにあるワールドマップのポイントを通常マップ用に一時保持.</summary>
    public Transform[] normalMapPoints
    {
        // The three map point arrays live on the world map, not here, so both getting and setting
        // load the map first.
        get { return worldMap.normalMapPoints; }
        set { worldMap.normalMapPoints = value; }
    }

    /// <summary>資料セットにあるワールドマップのポイントをエリート用に一時保持.</summary>
    public Transform[] specialMapPoints
    {
        get { return worldMap.specialMapPoints; }
        set { worldMap.specialMapPoints = value; }
    }

    /// <summary>資料セットにあるワールドマップのポイントをテクニカル用に一時保持.</summary>
    public Transform[] technicalMapPoints
    {
        get { return worldMap.technicalMapPoints; }
        set { worldMap.technicalMapPoints = value; }
    }

    /// <summary>城プレイヤー名設定.</summary>
    public string playerName
    {
        // The label text is the only store of the name; userName reads and writes the same label.
        get { return m_pref.playerNameLabel.text; }
        set { m_pref.playerNameLabel.text = value; }
    }

    /// <summary>Gui.IHome's name for playerName.</summary>
    public string userName { get { return playerName; } set { playerName = value; } }

    /// <summary>ワールドマップのデータ取得(資料セットDL時にセットしている)
    ///          ※使用しないでください.</summary>
    [Obsolete("Don't used")]
    public Share.WorldMapData worldMapData
    {
        get { return m_worldMapData; }
        set { m_worldMapData = value; }
    }

    /// <summary>ニュースライン設定.</summary>
    public string[] headline
    {
        // Forwards to the headline component's texts array, so setting it replaces the array it
        // shows.
        get { return m_pref.headline.texts; }
        set { m_pref.headline.texts = value; }
    }

    /// <summary>開いているコンテンツ(UI)があれば真.</summary>
    public bool isOpenContents
    {
        get
        {
            var contents = mainContentController;
            // True only for Shop and ShopList; any other open content reports false here, even
            // though it is on screen.
            return contents.currentContents == typeof(GUI_TownB_Shop) || contents.currentContents == typeof(GUI_TownB_ShopList);
        }
    }

    /// <summary>画面上に何かしら出ていたらTrue.</summary>
    public bool IsDisplayedSomething
    {
        get
        {
            // The operands are checked left to right and stop at the first active one, so worldMap
            // is read, and loaded if never loaded, only when every earlier panel is inactive.
            return mainContentController.gameObject.activeSelf
                || m_pref.factorySubMenu.gameObject.activeSelf
                || m_pref.otherMenu.gameObject.activeSelf
                || m_pref.battleMenu.gameObject.activeSelf
                || m_pref.effectSprite.gameObject.activeSelf
                || worldMap.gameObject.activeSelf
                || m_pref.alertWindowEx.gameObject.activeSelf;
        }
    }

    //============================================================
    //============================================================
    // Unity関数
    //============================================================
    //============================================================

    /// <summary>起動.</summary>
    protected override void ChildAwake()
    {
        // シェアキャッシュにテストデータ一定数セットしておく
        if ( m_isInitShareCache )
        {
            // Runs before the other steps of ChildAwake, so each Share singleton already holds
            // m_shareCache when the later steps run; with the flag off the Share singletons are
            // left as they are.
            initShareCache();
        }

        // リスト内のコンテンツを初期化
        mainContentController.contents.execContent(
            (GUI_TownB_Contents content) =>
            {
                // Every content starts inactive; they become visible later through the
                // controller's Open or their own show methods.
                content.gameObject.SetActive(false);
            });

        // 初期色を記憶しておく
        defaultSubMenuEmptyAreaColor = m_pref.subMenuEmptyArea.color;

        // 工場パネルの更新(順番にこだわります)
        factoryProperties.UpdateAll();

        //「ガチャコースリスト」画像読込
        this.gameObject.AddComponent< GUI_TownB_GachaBannerPool >();
    }


    /// <summary> 開始. </summary>
    void Start()
    {
        //--------------------
        // コンテンツを生成
        //--------------------
        mainContentController.init();
        // showTown refreshes the unread-message mark; it is hooked to both content close and world
        // map disable, so the mark is recounted whenever the player gets back to the town view.
        mainContentController.onDisableEvt += this.showTown;

        // ワールドマップ非活性時イベント
        Gui.SingletonBase< GUI_TownB_Proxy >.Instance.worldMapDisableEvt += this.showTown;

        // アラートウィンドウ初期化
        m_pref.alertWindowEx.init();

        // 砦更新
        updateCastleInfoUI();
    } // func.


    /// <summary>有効時処理.</summary>
    void OnEnable()
    {
        // プレイヤー情報UI更新（イベント登録）
        SharePlayerDB.Instance.PlayerUpdateEvt += updatePlayerInfoUI;

        // 初回の情報更新
        updatePlayerInfoUI();

        // Also recounts on every enable, so the mark is correct even before any content or map has
        // been closed.
        showTown();
    } // func.


    /// <summary>無効時処理.</summary>
    void OnDisable()
    {
        // プレイヤー情報UI更新（イベント解除）
        SharePlayerDB.Instance.PlayerUpdateEvt -= updatePlayerInfoUI;
    } // func.

    /// <summary>
    /// テストデータ用共通処理のキャッシュセット.
    /// </summary>
    public void initShareCache()
    {
        // 防衛SDB
        ShareDefenseDB.Instance.DummyData = m_shareCache;

        // 武器SDB
        ShareItemDB.Instance.dummyData = m_shareCache;

        // スキルSDB
        ShareSkillDB.Instance.dummyData = m_shareCache;

        // 部隊SDB
        ShareTroopsDB.Instance.dummyData = m_shareCache;

        // 工場SDB
        ShareFactoryDB.INSTANCE.shareDummyData = m_shareCache;

        // プレイヤーSDB
        SharePlayerDB.Instance.DummyData = m_shareCache;

        // ガチャ
        ShareGacha.instance.dummyData = m_shareCache;

        // フラグ
        ShareFlagDB.Instance.dummyData = m_shareCache;

        // メッセージ
        ShareMessageBox.Instance.DummyData = m_shareCache;

        // チュートリアル情報
        ShareTutorial.Instance.dummyData = m_shareCache;

        // Pvp情報
        SharePvp.Instance.DummyData = m_shareCache;
    } // func.

    /// <summary>
    /// サブメニュー空きエリアを非表示にする.
    /// 　空きエリアはサブメニュー以外でクリックすることで
    /// 　サブメニューを下げるために見えない場所に配置している.
    /// </summary>
    public void invisibleSubMenuEmptyArea()
    {
        // １ドットの黒
        m_pref.subMenuEmptyArea.color = new Color32(0, 0, 0, 1);
    } // func.

    /// <summary>
    /// サブメニュー空きエリアのデフォルトカラーにする.
    /// 　空きエリアはサブメニュー以外でクリックすることで
    /// 　サブメニューを下げるために見えない場所に配置している.
    /// </summary>
    public void setDefaultSubMenuEmptyAreaColor()
    {
        // Restores the color captured in ChildAwake; it is the close callback of both store-over
        // alerts in checkStoreOverBeforeShowWorldMap.
        m_pref.subMenuEmptyArea.color = defaultSubMenuEmptyAreaColor;
    } // func.

    //============================================================
    //============================================================
    // ワールドマップ表示共通メソッド
    //============================================================
    //============================================================

    /// <summary>
    /// 史実マップ表示
    /// </summary>
    /// <param name="isOpenQuest">封印された地を進む画面を開く.</param>
    [Obsolete("Don't use")]
    public void ShowWorldMap( bool isOpenQuest )
    {
        // 任意のヘルパー取得.
        var helpers = ShareTroopsDB.Instance.GetAnyHelpers( 10 );

        // Forwards with ten helpers from GetAnyHelpers, no completion callback and the store-over
        // check left on.
        ShowWorldMap( isOpenQuest, helpers );
    } // Method.

    /// <summary>
    /// 史実マップ表示
    /// </summary>
    /// <param name="isOpenQuest">封印された地を進む画面を開く.</param>
    /// <param name="callOnComplete">画面切り替え完了時呼び出し.</param>
    /// <param name="helpers">援軍リスト.</param>
    /// <param name="bCheckStoreOver">データオーバーチェックを行うか.</param>
    public void ShowWorldMap( bool isOpenQuest, Share.HelperTroopsData[] helpers, System.Action< bool > callOnComplete = null, bool bCheckStoreOver = true )
    {
        // The Quest button already ran the check before its server request, so it passes false
        // here to avoid running it twice.
        if(bCheckStoreOver )
        {
            if(!checkStoreOverBeforeShowWorldMap())
            {
                // The check has already shown its own alert, so the map is simply not opened and
                // the helpers are not assigned.
                return;
            }
        }

        // （援軍）選択で代入
        worldMap.HelperSelect.list = helpers;

        // The helper list is assigned before the coroutine starts, so it is in place by the time
        // StartSelect runs at the end of OpenWorldMap.
        StartCoroutine( OpenWorldMap( isOpenQuest ) );
    } // Method.

    /// <summary>
    /// マップから史実画面を閉じて出られるので
    /// 出る時の処理群.
    /// </summary>
    public void HideWorldMap()
    {
        // Delegates to the world map's own close box handler; reading worldMap here loads the map
        // if it was never opened.
        worldMap.OnClickCloseBox();
    } // func.

    //============================================================
    //============================================================

    /// <summary>
    /// 砦を選択した時の防衛施設系の操作
    /// </summary>
    public void ShowDefenseContent( int factoryIndex )
    {
        // 防衛施設の移動
        // バックグラウンドに防衛施設を開く
        OnClickBackground3D( Share.FACTORY_TYPE.DEFENSE );

        // 防衛施設メニューを表示
        var gui = this.mainContentController.getContents<GUI_TownB_EditDefense>();
        // The defense factory sub-menu is opened first, then the defense edit content is shown for
        // the given facility index.
        gui.show( factoryIndex );
    } // func.

    /// <summary>
    /// 王のバトルメニューを開く.
    /// </summary>
    public void ShowVersusContent()
    {
        // Only activates the menu; it is closed by BackHome, by OpenWorldMap, or toggled off from
        // OnClickOpenMenuButton.
        m_pref.battleMenu.gameObject.SetActive( true );
    } // func.
        
        
    //============================================================
    //============================================================
    // 表示補助系メソッド
    //============================================================
    //============================================================

    /// <summary>
    /// 部隊編成数オーバー通知？
    /// =========
    /// 決定処理の部隊数が足りてなかったら
    /// 王のバトルメニューが開くのを止めて
    /// エラー表示後に部隊編成を開く処理.
    /// =========
    /// </summary>
    /// <param name="needPartyNum"></param>
    public void ShowPartyCostOverAlert( int needPartyNum )
    {
        // 部隊画面が開いたら処理を続けられるように一部を保存しておく
        int _needPartyNum = needPartyNum;
        
        // 部隊編成見つかりませんメッセージ.
        GUI_TownB_AlertBasic _alert 
            = Gui.SingletonBase< GUI_TownB_AlertWindowEx >.Instance.realContents.alertBasicC;
            
        // The callback runs when the alert is confirmed: it opens the party editor with the needed
        // count, then adds a one-shot fadeout handler, so the alert stays up behind the editor
        // until the next content switch fades out and hides it.
        _alert.showPartyCostOver(delegate()
        {
            // 部隊画面を開く
            mainContentController.getContents<GUI_TownB_EditParty>().show( _needPartyNum, true );
            
            // 次の同じメニュー切り替え時のみに　一度だけ実行するイベント登録
            mainContentController.fade.fadeoutEvtAtOnce += delegate()
            {
                // 部隊編成数オーバーアラートを閉じる
                _alert.hide();
            };
        });
    } // func.

    //============================================================
    //============================================================
    // 道具小屋の子メニュー
    //============================================================
    //============================================================

    /// <summary>
    /// 設定されているメニュー以外開けなくする処理.
    /// </summary>
    /// <param name="uiObject">メニューのGameObject参照.</param>
    /// <returns></returns>
    public bool CanOpenMenu( GameObject uiObject )
    {
        // 何も開いていない時
        if ( m_background2DObject == null )
        {
            // Nothing has been granted yet, so this menu becomes the tracked one. Example: first
            // press of OtherButton tracks the other menu and allows the toggle.
            m_background2DObject = uiObject;
            return true;
        }

        // 同じメニューの場合
        else if ( m_background2DObject == uiObject )
        {
            // Same menu as before: always allowed, which lets the second press of a button toggle
            // its own menu closed.
            return true;
        }

        // 違うメニューが開いている場合
        else if ( m_background2DObject.activeSelf )
        {
            // A different menu is tracked and still active, so this one is refused; at most one of
            // these sub-menus is open at a time.
            return false;
        }
        else
        {
            // The tracked menu has been closed, so the new menu takes over the slot. Example:
            // battle menu closed, OtherButton pressed, other menu becomes tracked.
            m_background2DObject = uiObject;
            return true;
        }
    } // func.
        
        
    /// <summary>
    /// 施設メニューを開閉する操作を行う.
    /// </summary>
    public void OnClickOpenMenuButton()
    {
        // UIButton.current is set by NGUI only while a button's click is being dispatched, so this
        // method is meant to be wired as a UIButton onClick handler.
        var self = UIButton.current;
        GameObject targetObject = null;

        // The pressed button's GameObject name picks the menu; only BattleButton and OtherButton
        // are mapped.
        switch ( self.name )
        {
        // 王の挑戦ボタン.
        case "BattleButton":
            targetObject = m_pref.battleMenu.gameObject;
            break;

        // その他ボタン.
        case "OtherButton":
            targetObject = m_pref.otherMenu.gameObject;
            break;
        }

        // The toggle happens only when CanOpenMenu allows it; pressing the same button again
        // passes its same-object branch and flips the menu back off.
        if ( CanOpenMenu( targetObject ) )
        {
            targetObject.SetActive( ! targetObject.activeSelf );
        }
    } // func.

    /// <summary>
    /// 3d背景のボタンタッチ押下時処理.
    /// </summary>
    /// <param name="type">GUI_FactoryButton.FactoryTypeを参照するのが良い</param>
    public void OnClickBackground3D( Share.FACTORY_TYPE type )
    {
        // Shows the factory sub-menu for the given type, passing this screen's factoryProperties
        // along with it.
        m_pref.factorySubMenu.Show( type, factoryProperties );
    }

    /// <summary>
    /// コンテンツを開く操作を行う.
    /// </summary>
    public void OnClickOpenContentButton()
    {
        // Same NGUI click context as OnClickOpenMenuButton: only valid while a UIButton click is
        // being handled.
        var self = UIButton.current;

        // その他のメニュー判定
        var otherInfo = self.GetComponent< GUI_TownB_OtherMenuInfo >();
        // A GUI_TownB_OtherMenuInfo on the button takes priority, so such buttons never reach the
        // name switch below.
        if ( otherInfo != null )
        {
            OpenOtherContents( otherInfo );
            return;
        }

        GUI_TownB_MainContentController _mainContents = mainContentController;

        // Button GameObject names pick the content; some open through the controller's Open<T>,
        // others through the content's own show method, and an unlisted name does nothing.
        switch ( self.name )
        {
            // ガチャ.
        case "Gacha":
            _mainContents.getContents< GUI_TownB_Gacha >().showGacha();
            break;

            // ショップ.
        case "Shop":
            _mainContents.Open< GUI_TownB_Shop >();
            break;

            // 王国情報.
        case "KingdomInfo":
            _mainContents.Open< GUI_TownB_KingdomInfo >();
            break;
                
            // フレンド.
        case "Friend":
            _mainContents.getContents< GUI_TownB_Friend >().showFriend();
            break;

            // 部隊一覧.
        case "Troops":
            _mainContents.getContents< GUI_TownB_TroopsList >().showView();
            break;

            // アイテムBOX (所持しているアイテム).
        case "Items":
            _mainContents.getContents< GUI_TownB_ItemList >().showItemView();
            break;

            // 守護獣一覧.
        case "Guardians":
            _mainContents.getContents< GUI_TownB_GuardianList >().showView();
            break;

            // 売却.
        case "Sale":
            _mainContents.Open< GUI_TownB_CashOut >();
            break;


            // 部隊編成.
        case "TroopsOrganize":
            _mainContents.Open< GUI_TownB_EditParty >();
            break;

            // 合成(部隊).
        case "TroopsMix":
            _mainContents.Open< GUI_TownB_TroopsCombine >();
            break;

            // 武器作成(合成).
        case "WeaponCreate":
            _mainContents.Open< GUI_TownB_WeaponCombine >();
            break;

            // クリスタル合成(解体).
        case "Dismantle":
            _mainContents.getContents< GUI_TownB_ItemList >().showSelectCrystal( false );
            break;

            // 防衛編成.
        case "DefenseOrganize":
            _mainContents.Open< GUI_TownB_EditDefense >();
            break;

            // ジュエルを購入する.
        case "BuyJewel":
            _mainContents.OpenShop( Share.SHOP_TYPE.JEWEL );
            break;

            // 「守護勲章」を購入する.
        case "BuyShield":
            break;

        // Quest path: the store-over check runs first, then a communication indicator is shown
        // while helpers are fetched asynchronously, and the map opens only from the callback on
        // success.
        case "Quest":
            // 史実［冒険する所］を開く

            if (!checkStoreOverBeforeShowWorldMap())
                return;

            // サーバー通信中表示.
            Gui.SingletonBase< GUI_ServerCommunicate >.Instance.show = true;

            // ヘルパーの取得.
            // 史実マップを開く.
            ShareQuestDB.Instance.GetHelperAsync(
                (Share.HelperTroopsData[] helpers, Share.SERVER_CODE result ) => 
                    {
                        // サーバー通信中非表示.
                        Gui.SingletonBase< GUI_ServerCommunicate >.Instance.show = false;
                        
                        // サーバー通信エラー.
                        if ( result != Share.SERVER_CODE.SUCCESS )
                        {
                            // On any result other than SUCCESS the indicator is already hidden, a
                            // common error alert is shown and the map stays closed.
                            var alert = 
                                Gui.SingletonBase< GUI_TownB_AlertWindowEx >.Instance.realContents.alertBasicC;
                            alert.showServerCommonError( 0, result, null );

                            return;
                        }

                        // 史実マップ表示.
                        ShowWorldMap( true, helpers, null, false );
                    } );

            // The switch ends here, but the map opens later from the async callback, not during
            // this click.
            break;

        // 「VSコイン」を購入する.
        case "BuySoul":
            // Same route as BuyJewel, with the VS_MEDAL shop type.
            _mainContents.OpenShop( Share.SHOP_TYPE.VS_MEDAL );
            break;
        } // switch.
    } // func.

    /// <summary>
    /// 王の間,お知らせ,ゲーム設定,私の宝物庫,マップの館 の操作
    /// オープンコンテンツ情報参照.
    /// </summary>
    /// <param name="inInfo"></param>
    public void OpenOtherContents( GUI_TownB_OtherMenuInfo inInfo )
    {
        // 利用可能判定.
        if (inInfo.isUnavailable )
        {
			// Entries flagged unavailable are ignored silently, with no alert.
			return;
        }

        //==============================
        // 指定コンテンツ名呼び出し.
        //==============================
        if (inInfo.timeLimitContent != GUIEnum.MainContents.None)
        {
            // 参照.
            var _mainContents = mainContentController;

            // 分岐.
            switch (inInfo.timeLimitContent)
            {
			// Only Option, JewelCheck and Inbox are handled; any other non-None value does
			// nothing.
			case GUIEnum.MainContents.Option			: _mainContents.Open< GUI_TownB_Option >();                break;	// オプション.
            case GUIEnum.MainContents.JewelCheck        : _mainContents.getContents<GUI_TownB_JewelCheck>().showDisplay(); break;                // ジュエルチェック
            case GUIEnum.MainContents.Inbox             : _mainContents.getContents<GUI_TownB_Inbox>().showInbox();   break;
			}
        }else
        {
            // Past this check the url is non-empty; it is offered to the browser through a confirm
            // dialog when isNotExternalSite is true, and loaded in the full HTML window otherwise.
            if( string.IsNullOrEmpty(inInfo.url))
            {
                return;
            }

			//===============================
            // ページ横断してリンクさせる.
			//===============================
            if( inInfo.isNotExternalSite )
            {
                // アラート取得.
                var _alert = Gui.SingletonBase< GUI_TownB_AlertWindowEx >.Instance.realContents.alertConfirmBasic;

                // トップを表示
                _alert.TYPE_RIGHTBUTTON = GUIEnum.ButtonColor.yellow;

                // 本文
                var inUrlText = inInfo.url;

                // ダイアログ用メッセージ.
                var messageContent = new StringBuilder();

                // default(string) is null, so this is the same test as string.IsNullOrEmpty; a
                // missing keyword gives the generic one-line message.
                if( inInfo.siteKeywordText == default(string) || inInfo.siteKeywordText == string.Empty )
                {
                    messageContent.AppendLine("外部サイトを表示します");
                }
                else 
                {
                    // Unknown keywords add no line, so the dialog then shows only the closing
                    // question.
                    switch( inInfo.siteKeywordText )
                    {
                    case "inquiry":
                        // The support URL from TelretiaOnlineProc replaces inInfo.url only when
                        // that proc is enabled and the URL is non-empty; otherwise the menu's own
                        // URL is opened.
                        if ( TelretiaOnlineProc.IsEnabled() && !string.IsNullOrEmpty( TelretiaOnlineProc.supportUrl ) )
                            inUrlText = TelretiaOnlineProc.supportUrl;

                        messageContent.AppendLine("サンプルソフト " + "サポートページを" + "\n" + "ブラウザで開きます。" );
                        break;
                    // This keyword never changes the URL; inInfo.url is opened as given.
                    case "recommend":
                        messageContent.AppendLine("サンプルソフトのおすすめアプリ" + "\n" + "紹介ページをブラウザで開きます。" );
                        break;
                    case "agreement":
                        // Same rule as inquiry, using legalUrl instead of supportUrl.
                        if ( TelretiaOnlineProc.IsEnabled() && !string.IsNullOrEmpty( TelretiaOnlineProc.legalUrl ) )
                            inUrlText = TelretiaOnlineProc.legalUrl;

                        messageContent.AppendLine(  "利用規約のページをブラウザで開きます。" );
                        break;
                    }
                }

                // Always appended last. Example: keyword recommend gives its two-line
                // introduction, then this question on the next line.
                messageContent.Append(  "よろしいですか？"  );

                // サブメニュー更新.
                var subMenu = m_pref.otherMenu;
				// Dims the empty area the same way invisibleSubMenuEmptyArea does, for as long as
				// the dialog is up.
				m_pref.subMenuEmptyArea.color = new Color32(0, 0, 0, 1);
                // Declared null first so the lambda below can refer to itself when it
                // unsubscribes.
                System.Action hideAlert = null;
                hideAlert = () => {
                    // Restores the color captured in ChildAwake and removes itself from onClose;
                    // it may run from both a button and onClose, and removing a delegate that is
                    // no longer subscribed does nothing.
                    m_pref.subMenuEmptyArea.color = defaultSubMenuEmptyAreaColor;
                    _alert.basicWindow.onClose -= hideAlert;
                };
                
                // 終了アラート非表示化イベントコールバック更新.
                _alert.basicWindow.onClose += hideAlert;

                _alert.show(
                    "外部サイトの表示",
                    messageContent.ToString(),
                    "表示する",
                    "表示しない",
                    () =>
                    {
                        // inUrlText is the possibly replaced URL chosen in the keyword switch
                        // above.
                        Application.OpenURL(inUrlText);
                        hideAlert();
                    },
                    () =>
                    {
                        hideAlert();
                    }
                    );

                _alert.isSimplifyHideAawayOnTouched = true;
                _alert.basicWindow.enableInput = false;

            }else{
                // HTMLウィンドウを表示.
                showFullHtmlWindow((inInfo.message),inInfo.url);
            }
        }
    }

    #region Open World Map
    /// <summary> ワールドマップを開く. </summary>
    private IEnumerator OpenWorldMap( bool isOpenQuest )
    {
        // Reading worldMap here loads the map on the first open.
        var mapBaseTrans = worldMap.transform;
        // Each fade takes 0.3 seconds; a quest opening therefore waits 0.3 s, then until the frame
        // rate is stable, then another 0.3 s.
        float animationDuration = 0.3f;
        var castleInfoSprite = m_pref.effectSprite;

        // 操作イベントを受け取らない
        isMainScreenInputable = false;
        
        // Quest openings fade the effect sprite in to alpha 1 and wait, so the map is activated
        // only after the overlay is fully opaque.
        if (isOpenQuest)
        {
            // ブラックボックス貫通エフェクト開始.
            castleInfoSprite.gameObject.SetActive( true );
            TweenAlpha.Begin( castleInfoSprite.gameObject, animationDuration, 1 );
            yield return new WaitForSeconds(animationDuration);
        }

        // ワールドマップの入力操作初期化.
        worldMap.IsMapZoomed = isOpenQuest;
        // IsMapZoomed is set before the map's GameObject is activated, so the map already holds
        // the zoom state when it becomes active.
        mapBaseTrans.gameObject.SetActive( true );

        // Only quest openings wait for a stable frame rate, which keeps the following fade-out
        // from stuttering behind the overlay.
        if ( isOpenQuest )
        {
            // フレームレートが安定するまで待機
            yield return StartCoroutine( GUI_Wait.WaitForFramerateStable() );
        }

        // このメニューを開く時は王のバトルメニューを閉じる.
        this.m_pref.battleMenu.gameObject.SetActive( false );

        // The overlay fades back to alpha 0 and is deactivated only after the wait, so it stays on
        // screen for the whole fade.
        if( isOpenQuest )
        {
            // ブラックボックス貫通エフェクト完了.
            TweenAlpha.Begin(castleInfoSprite.gameObject, animationDuration, 0);
            yield return new WaitForSeconds(animationDuration);
            castleInfoSprite.gameObject.SetActive( false );
        } // if.

        // 史実マップのルートを隠す.
        townMapRootActive = false;

        // ここのタッチイベントを受け取るようにする.
        isMainScreenInputable = true;
        // Runs last, after the town root is hidden and input is enabled again.
        worldMap.StartSelect();
    } // Coroutine.
    #endregion

    /// <summary> ゲームスタートした後に最初に開かれる画面 </summary>
    public void OnBackTown()
    {
        // The BACK_TOWN action is reported first, then BackHome closes the three side menus.
        ShareAction.Instance.GameAction(Share.ACTION.BACK_TOWN, null);
        BackHome();
    } // func.


    //============================================================
    //============================================================
    // MapSceneをいったん閉じる
    //============================================================
    //============================================================

    /// <summary>
    /// メニューを閉じる.
    /// </summary>
    public void BackHome( bool isClose = true )
    {
        // サイドメニュー
        if ( isClose )
        {
            // All three side menus are closed; BackHome(false) leaves them as they are and does
            // nothing else.
            m_pref.factorySubMenu.Close();
            m_pref.battleMenu.Close();
            m_pref.otherMenu.Close();
        }
    } // func.


    //============================================================
    //============================================================
    // マップシーン → トウンシーンへの変更部分
    //============================================================
    //============================================================

    /// <summary>
    /// 史実の部分が見えているかどうか参照.
    /// </summary>
    public bool townMapRootActive
    {
        get
        {
            // With no town root assigned, the map is reported as hidden.
            if ( m_pref.townMapRoot == null )
                return false;

            return m_pref.townMapRoot.activeSelf;
        }
        set
        {
            // Setting is ignored when no town root is assigned.
            if ( m_pref.townMapRoot == null )
                return;

            m_pref.townMapRoot.SetActive( value );
        }
    } // Method.

    /// <summary>
    /// ゲーム開始時の施設名称の場所を変更する.
    /// </summary>
    /// <param name="type">施設の種類.</param>
    /// <param name="pos">ワールド座標.</param>
    public void SetFactoryNamePosition( Share.FACTORY_TYPE type, Vector3 pos )
    {
        // Stays null for types other than the four listed, so only the progress anchors below may
        // move.
        Transform trans = null;

        // 対象種類に応じて参照を切り替える.
        switch ( type )
        {
        case Share.FACTORY_TYPE.KING_CASTLE:    trans = m_pref.kingCastleNameTrans;    break;
        case Share.FACTORY_TYPE.BARRACKS:       trans = m_pref.barracksNameTrans;      break;
        case Share.FACTORY_TYPE.DEFENSE:        trans = m_pref.defenseNameTrans;       break;
        case Share.FACTORY_TYPE.PLANT:          trans = m_pref.plantNameTrans;         break;
        } // switch.

        // 位置変更.
        if ( trans != null )
        {
            // The name anchor's local position takes the UI-scaled screen position from
            // GetPixelSizeAdjustmentScreenPosition.
            trans.localPosition = GetPixelSizeAdjustmentScreenPosition( pos );
        }

        // Runs for every type; KING_CASTLE has no progress case there, so only its name anchor
        // moves.
        SetFactoryProgressPosition( type, pos );
    } // method.

    /// <summary>
    /// 施設進捗(レベルアップ,解体)の場所を変更する.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="pos"></param>
    void SetFactoryProgressPosition( Share.FACTORY_TYPE type, Vector3 pos )
    {
        // Converted once and shared by every anchor of this type, each adding its own offset.
        var adjust = GetPixelSizeAdjustmentScreenPosition( pos );

        // 対象種類に応じて参照を切り替える.
        switch ( type )
        {
        case Share.FACTORY_TYPE.BARRACKS:
            // Example: adjusted position (200, 150, 0) plus an offset of (0, 40, 0) puts the
            // level-up anchor at (200, 190, 0).
            m_pref.barracksLevelUpTrans.localPosition = adjust + m_pref.barracksLevelUpOffset;
            break;

        case Share.FACTORY_TYPE.DEFENSE:
            m_pref.defenseLevelUpTrans.localPosition = adjust + m_pref.defenseLevelUpOffset;
            break;

        case Share.FACTORY_TYPE.PLANT:
            m_pref.plantLevelUpTrans.localPosition = adjust + m_pref.plantLevelUpOffset;
            // Plants are the only type with two progress anchors, level-up and dismantling, each
            // with its own offset.
            m_pref.plantDismantlingTrans.localPosition = adjust + m_pref.plantDismantlingOffset;
            break;
        }
    } // func.

#region Factory

        /// <summary>アイコンの吹き出しを追加.</summary>
        public GUI_TownB_Balloon AddBalloonIcon(Vector3 pei, Share.BALLOON_ICON_TYPE type, int depth)
    {
        // オブジェクト取得.
        var go = m_pref.balloonIconObjectPool.GetInstance( false );

        // 取得.
        var balloon = go.GetComponent< GUI_TownB_BalloonIcon >();

        // バルーンを設定.
        balloon.IconType = type;
        // The depth is multiplied by three. Example: depth 4 gives SetDepth(12); text balloons use
        // the same factor, so both kinds at depth 4 get 12.
        balloon.SetDepth( depth * 3 );

        // アタッチしている位置.
        balloon.position = pei;

        // バルーンを返す.
        return balloon;
    } // mehthod.

    /// <summary>テキストの吹き出しを追加.</summary>
    public GUI_TownB_Balloon AddBalloonText(Vector3 pei, string str, int depth)
    {
        // オブジェクト取得.
        var go = m_pref.balloonTextObjectPool.GetInstance( false );

        // 取得.
        var balloon = go.GetComponent< GUI_TownB_BalloonText >();

        // バルーンを設定.
        balloon.Text = str;
        // Same scaling as AddBalloonIcon: depth 2 gives SetDepth(6).
        balloon.SetDepth( depth * 3 );

        // アタッチしている位置.
        balloon.position = pei;

        // バルーンを返す.
        return balloon;
    } // mehthod.

    /// <summary>
    /// 3DCameraが向いているワールド座標を
    /// UICameraで使用するスクリーン座標に変換する
    /// </summary>
    /// <param name="worldPosition">Worldpoint position.</param>
    /// <returns>スクリーン座標.</returns>
    private Vector3 GetPixelSizeAdjustmentScreenPosition( Vector3 worldPosition )
    {
        // カメラが取得するスクリーン座標
        if ( Camera.main == null ) return Vector3.one * 100f;

        // Reached only when a main camera exists; otherwise the method has already returned (100,
        // 100, 100), unscaled and with z kept. WorldToScreenPoint gives pixels from the
        // bottom-left corner, with z as the distance from the camera.
        Vector3 screenPosition = Camera.main.WorldToScreenPoint( worldPosition );

        // Rootの調整値
        float adjustmentValue = m_pref.GUIRoot.pixelSizeAdjustment;

        // 調整後のスクリーン座標 (Widthは画面左辺からの座標、Heightは下辺からの座標となる)
        screenPosition.x *= adjustmentValue;
        // Example: screen point (640, 360) with pixelSizeAdjustment 1.5 becomes (960, 540).
        screenPosition.y *= adjustmentValue;

        // The camera distance is dropped so the anchors stay on the UI plane.
        screenPosition.z = 0;

        return screenPosition;
    } // func.

#endregion


    /// <summary>
    /// ユーザー操作イベントを受け付けるか.
    /// </summary>
    public bool isMainScreenInputable
    {
        // 参照...
        get { return m_pref.userActionEventSetting.IsActionEvent; }
        // OpenWorldMap turns this off while the map opens and back on at the end.
        set { m_pref.userActionEventSetting.IsActionEvent = value; }

    } // func.
    //============================================================
    //============================================================
    // 表示補助系メソッド
    //============================================================
    //============================================================

    /// <summary>ログインボーナスのアラートを表示.</summary>
    [Obsolete("Use GUI_TownB_AlertLoginBonus.show( LoginBonusInformation, System.Action ) instead.")]
    private void ShowLoginBonus( GUI_TownB_AlertLoginBonus.LoginBonusType[] loginType, int time, int num, int loginCount, int dungeonClearCount, System.Action onClose = null )
    {
        var ab = Gui.SingletonBase< GUI_TownB_AlertWindowEx >.Instance.realContents.alertLoginBonus;

        ab.show(loginType, time, num, loginCount, dungeonClearCount, onClose);
    }

    /// <summary>ログインボーナスのアラートを閉じる.</summary>
    public void HideLoginBonus()
    {
        // Hides the same login bonus alert the obsolete ShowLoginBonus opened.
        var alert = Gui.SingletonBase< GUI_TownB_AlertWindowEx >.Instance.realContents.alertLoginBonus;

        alert.hide();
    }

    /// <summary>
    /// 援軍を呼んだ時に
    /// 画像で通知する処理.
    /// =================
    /// 援軍報告.
    /// </summary>
    /// <param name="members">フレンドの人数</param>
    /// <param name="leaders">王の人数</param>
    /// <param name="plusFriendPoint">フレンドポイント増減値</param>
    public void ShowHelperInfo( int members, int leaders, int plusFriendPoint, System.Action onClose )
    {
        var msgs = new StringBuilder();
        
        // Cases: friends and kings gives one joined sentence; friends only gives a standalone
        // line; kings only gives just the king line; neither gives only the point line.
        if ( members > 0 )
        {           
            if ( leaders > 0 )
            {
                // Example: 3 friends and 2 kings gives this partial line, finished by the king
                // line below as one sentence.
                msgs.AppendFormat( "{0}人のフレンドと\n", members );
            }
            else
            {
                // No kings, so the friend line is a full sentence with a blank line after it.
                msgs.AppendFormat( "{0}人のフレンドの援軍をしました。\n\n", members );
            }
        }

        if ( leaders > 0 )
        {
            msgs.AppendFormat( "{0}人の王の援軍をしました。\n\n", leaders );
        }

        // Format #,###0 groups thousands and always keeps a digit. Example: 12345 shows as 12,345
        // and 0 shows as 0.
        msgs.AppendFormat( "援軍のお礼に\nフレンドポイントを{0:#,###0}獲得しました。", plusFriendPoint );

        var alert = Gui.SingletonBase< GUI_TownB_AlertWindowEx >.Instance.realContents.alertBasicC;

        alert.show( "援軍報告", msgs.ToString(), onClose );

        // The background is resized after show, to 750 by 520 at the origin.
        alert.basicWindow.setBackgorundPosSize( new Rect( 0f,0f, 750, 520f ) );
    }

    /// <summary>
    /// 防衛施設が攻められた時に
    /// 画像で通知する処理.
    /// =================
    /// 防衛報告.
    /// </summary>
    /// <param name="attackCount"></param>
    /// <param name="plusScore"></param>
    public void ShowDefenseInfo( int attackCount, int plusScore, System.Action onClose )
    {
        // Both branches below overwrite this initial value.
        string _plusScore = "0";

        // Only positive scores get an explicit plus sign. Example: 15 shows +15, 0 shows 0, and -8
        // keeps its own minus as -8.
        if ( plusScore > 0 )
        {
            _plusScore = "+" + plusScore.ToString();
        }
        else
        {
            _plusScore = plusScore.ToString();
        }

        string msg = string.Format( "{0}人から攻め込まれました！\n対戦ポイント {1}\n" + "\n" + "くわしくは対戦結果履歴を確認してください。", attackCount, _plusScore );

        var alert = Gui.SingletonBase< GUI_TownB_AlertWindowEx >.Instance.realContents.alertBasicC;
        alert.show( "防衛報告", msg, onClose );
    }

    /// <summary>
    /// メッセージを受け取った時に通知する処理.
    /// ================
    /// メッセージ報告.
    /// </summary>
    public void ShowMessageInfo( int count, System.Action onClose ) 
    {
        // The count is shown as given, including zero.
        string msg = string.Format( "{0}件のメッセージを受信しました。", count );

        var alert = Gui.SingletonBase< GUI_TownB_AlertWindowEx >.Instance.realContents.alertBasicC;
        alert.show( "メッセージ報告", msg, onClose );
    }

    /// <summary>
    /// 基本アラートウィンドウを非表示にします.
    /// </summary>
    public void HideBasicAlert()
    {
        // Hides the shared basic alert used by the helper, defense and message reports and by
        // ShowPartyCostOverAlert.
        var alert = Gui.SingletonBase< GUI_TownB_AlertWindowEx >.Instance.realContents.alertBasicC;
        alert.hide();
    }

    /// <summary>
    /// 仕入れ商人ウィンドウを取得します.
    /// </summary>
    [Obsolete("Don't Use.")]
    public GUI_TownB_Peddler GetPeddlerWindow()
    {
        return null;
    } // method end.
        
    //========================================
    // ゲッターメソッド郡
    //========================================

    /// <summary>
    /// UIルートを取得します.
    /// </summary>
    public UIRoot GetUIRoot()
    {
        return m_pref.GUIRoot;
    }

    /// <summary>
    /// その他サブメニューを取得します.
    /// </summary>
    public GUI_TownB_OtherSubMenu GetOtherSubMenu()
    {
        return m_pref.otherMenu;
    } // method end.
        
    /// <summary>
    /// フルHTMLウィンドウを開きます.
    /// </summary>
    public void showFullHtmlWindow( string titleString, string url, System.Action onClose = null )
    {
        // Forwards to the HTML window; onClose is passed through unchanged, null by default.
        m_pref.fullHtmlWindow.show( titleString, url, onClose );
    }
        
    /// <summary>
    /// フルHTMLウィンドウを閉じます.
    /// </summary>
    public void hideFullHtmlWindow()
    {
        m_pref.fullHtmlWindow.hide();
    }

    /// <summary>
    /// プレイヤー情報UI更新.
    /// </summary>
	private void updatePlayerInfoUI()
    {
    }

    /// <summary>
    /// 砦レベルUI更新.
    /// </summary>
    public void updateCastleInfoUI()
    {
        // Reads the castle data again on each call; Start calls it once, and other callers can
        // refresh it after a level change.
        Share.CastleData castleData = ShareFactoryDB.Instance.GetCastleData();

        m_pref.kingdomRankLabel.text = castleData.CastleLevel.ToString();
        // FameRate is used directly as the sprite's fill amount, which NGUI reads on a 0 to 1
        // scale.
        m_pref.kingdomRankProgressSprite.fillAmount = castleData.FameRate;
    } // method end.

    /// <summary>
    /// ボーナスウィンドウを非表示にします.
    /// </summary>
    public void hideBonusWindow(){
        m_pref.alertWindowEx.realContents.alertBonus.hide();
    }
        
    /// <summary>
    /// ゴールドボーナスウィンドウを表示します.
    /// </summary>
    public void showGoldBonusWindow(int getCount, System.Action AdjustTimeOverCallback = null)
    {
        // The bonus windows share one alertBonus; each show method passes its value and optional
        // callback through unchanged.
        m_pref.alertWindowEx.realContents.alertBonus.showGold( getCount, AdjustTimeOverCallback );
    }
        
    /// <summary>
    /// 生産施設レート増加ボーナスウィンドウを表示します.
    /// </summary>
    public void showProductionGradeRateUpBonusWindow(float rate, System.Action AdjustTimeOverCallback = null)
    {
        m_pref.alertWindowEx.realContents.alertBonus.showProductionGradeRateUp( rate, AdjustTimeOverCallback );
    }

    /// <summary>
    /// 生産時間短縮ボーナスウィンドウを表示します.
    /// </summary>
    public void showCutPlantTimeBonusWindow(int plantLevel, System.Action AdjustTimeOverCallback = null)
    {
        m_pref.alertWindowEx.realContents.alertBonus.showCutPlantTime(plantLevel, AdjustTimeOverCallback);
    }

    /// <summary>
    /// ボーナス情報ウィンドウを非表示にします.
    /// </summary>
    public void hideBonusInfo(){
        // The bonus info panel is separate from the alertBonus windows above; this only hides the
        // info panel.
        m_pref.bonusInfo.hide();
    }

    /// <summary>
    /// 生産施設レート増加ボーナス情報ウィンドウを表示.
    /// </summary>
    public void showProductionGradeRateInfo(float rate, System.TimeSpan remainingTime)
    {
        // The rate and remaining time are passed through unchanged to the info panel.
        m_pref.bonusInfo.showProductionGradeRate( rate, remainingTime );
    }

    /// <summary>
    /// 生産時間短縮ウィンドウ情報を表示.
    /// </summary>
    public void showCutPlantTime(int plantLevel, System.TimeSpan remainingTime)
    {
        m_pref.bonusInfo.showCutPlantTime( plantLevel, remainingTime );
    }

    /// <summary>
    /// 史実マップ表示前のデータ所持数オーバーチェック.
    /// </summary>
    private bool checkStoreOverBeforeShowWorldMap()
    {
        // 部隊データ
        if(ShareTroopsDB.Instance.IsStoreOverTroopsData())
        {
            // Troops are checked before items, so when both are over only the troops alert
            // appears.
            invisibleSubMenuEmptyArea();

            var troopsDataOverAlert = 
                Gui.SingletonBase< GUI_TownB_AlertWindowEx >.Instance.realContents.alertTroopsDataOver;

            // The dimmed empty area is restored by setDefaultSubMenuEmptyAreaColor when this alert
            // closes.
            troopsDataOverAlert.showAlert(true, setDefaultSubMenuEmptyAreaColor);

            // Returning false tells ShowWorldMap and the Quest button not to open the map.
            return false;
        }

        // 武器データ
        if(ShareItemDB.Instance.IsStoreOverItemData())
        {
            invisibleSubMenuEmptyArea();

            var itemDataOverAlert =
                Gui.SingletonBase< GUI_TownB_AlertWindowEx >.Instance.realContents.alertItemDataOver;

            // Same pattern as the troops alert, for item storage.
            itemDataOverAlert.showAlert(true, setDefaultSubMenuEmptyAreaColor);

            return false;
        }
        
        // Neither storage is over, so the caller may open the map.
        return true;
    }

	/// <summary>展開時更新.</summary>
    private void showTown()
    {
        // Recounted on every call, from OnEnable, content close and world map disable.
        int num = ShareMessageBox.Instance.GetUnreadMessageCount();
        
        // The event mark shows for any non-zero unread count.
        m_pref.otherMenu.showEventMark(num != 0);
        // The count is stored even when zero, so the menu's count always matches the latest check.
        m_pref.otherMenu.eventCount = num;
    }
} // class.
