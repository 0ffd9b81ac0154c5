/*
 * Hosts the town's main content screens as a stack-based navigator whose screens are created on
 * demand. Content holds one reflected field per screen type; getContents instantiates a missing
 * screen from a resource path given by an attribute on its type. Open, Back and Close push and pop
 * screen types on openStack, fading around each change and driving the navigator title stack in
 * step. Open and ShowContents take and release openCloseLock around a show. Closing asks every
 * stacked screen whether it may close, first synchronously and then through async callbacks,
 * before tearing the whole screen down.
 */
using Gui;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Gui.PrefabPath("GUI/Contents/MainContentsController")]
public partial class GUI_TownB_MainContentController : Gui.SingletonBase<GUI_TownB_MainContentController>, Gui.IInitialize
{
    private const float FADE_TIME = 0.1f;

    /// <summary>
    /// Serialized holder for the back and home buttons; setupMinPrefab repoints both fields to the
    /// navigator's buttons.
    /// </summary>
    [System.Serializable]
    private class Buttons
    {
        public UIButton back;
        public UIButton town;
    }

    /// <summary>
    /// Each field whose type derives from GUI_TownB_Contents is one screen slot, reached through
    /// reflection by its field type, so no two slots may share a type.
    /// </summary>
    [System.Serializable]
    public class Content
    {
        //編成コンテンツ
        public GUI_TownB_EditParty _editParty;
        public GUI_TownB_TroopsList _troopsList;
        public GUI_TownB_TroopsStatus _troopsStatus;

        //隊伍配置コンテンツ
        public GUI_TownB_EditDefense _editDefense;

        //守護獣編成コンテンツ 
        public GUI_TownB_GuardianList _guardianList;
        public GUI_TownB_GuardianStatus _guardianStatus;

        //持ち物
        public GUI_TownB_ItemList _itemList;

        //武器配合
        public GUI_TownB_WeaponCombine _weaponCombine;
        public GUI_TownB_EquipmentWeapon _equipmentWeapon;
        public GUI_TownB_ProductWeapon _productWeapon;

        //部隊配合
        public GUI_TownB_TroopsCombine _troopsCombine;
        public GUI_TownB_ConfirmTroopsCombine _confirmTroopsCombine;
        public GUI_TownB_ConfirmTroopsEvolutionMaterial _confirmTroopsEvolutionMaterial;

        //守護獣配合
        public GUI_TownB_ProductGuardian _productGuardian;

        //武器製作
        public GUI_TownB_ProductWeaponMaterial _productWeaponMaterial;

        // 対戦履歴
        public GUI_TownB_Versus_History _versusHistory;
        public GUI_TownB_VersusHistoryDetail _versusHistoryDetail;

        // ランキング
        public GUI_TownB_Ranking _ranking;

        // 報酬
        public GUI_TownB_Reward _guerdon;

        // 宝珠チェック
        public GUI_TownB_JewelCheck _jewel;

        // インボックス
        public GUI_TownB_Inbox _inbox;

        // オプション
        public GUI_TownB_Option _option;
   
        public GUI_TownB_Shop _shop;

        public GUI_TownB_ShopList _shopList;

        public GUI_TownB_CashOut _cashOut;

        public GUI_TownB_Friend _friend;

        public GUI_TownB_KingdomInfo _kingdomInfo;

        public GUI_TownB_Gacha _gacha;

        public FactoryLvInfo _factoryLvInfo;

        public SelectPvpPlayer _selectPvpPlayer;

        public ConfirmPvp _confirmPvp;

        public RaidReward _raidReward;

        public RaidRanking _raidRanking;

        //リフレクションでアクセスするためのdictionary
        private Dictionary<Type, System.Reflection.FieldInfo> _contentFields = null;

        /// <summary>
        /// 型を渡して、それ用のフィールドへのアクセサを構築するメソッド
        /// </summary>
        private Dictionary<Type, System.Reflection.FieldInfo> CONTENT_FIELDS {
            get {
                // The map is built once and cached; the slot fields themselves are read live on
                // every lookup.
                if (_contentFields != null)
                    return _contentFields;

                // Keys are field types, so ToDictionary throws if two slots share a content type.
                _contentFields = getContentFields().ToDictionary(a => a.FieldType, ab => ab);
                return _contentFields;
            }
        }


        /// <summary>
        /// コンテンツの一覧を取得するメソッド
        /// </summary>
        /// <returns>全てのコンテンツの配列</returns>
        public GUI_TownB_Contents[] getAllContents()
        {
            // Only slots already filled are returned, so screens never opened are left out of
            // execContent and of the dirty marking.
            return CONTENT_FIELDS.Select(a => a.Value.GetValue(this) as GUI_TownB_Contents)
                                 .Where(a => a != null)
                                 .ToArray();
        }

        /// <summary>
        /// 初期化時に全コンテンツに処理を回す為のメソッド
        /// </summary>
        /// <param name="action">初期化処理</param>
        public void execContent(Action<GUI_TownB_Contents> action)
        {
            // getAllContents has already dropped nulls, so the null check below never skips
            // anything.
            foreach (GUI_TownB_Contents content in getAllContents())
            {
                if (content == null)
                    continue;

                action(content);
            }
        }

        /// <summary>
        /// コンテンツ取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public GUI_TownB_Contents getContents(Type type)
        {
            //リフレクションを使ってフィールドを取得し、GetValueを呼ぶ
            System.Reflection.FieldInfo content = CONTENT_FIELDS[type];
            // An empty slot is filled on first request, so every screen is created lazily the
            // first time it is asked for.
            if (content.GetValue(this) == null)
            {
                // Without a GUI_TownB_ContentsAttribute on the type nothing is loaded and the
                // method returns null, which ShowContents turns into an exception.
                GUI_TownB_ContentsAttribute attribute = Attribute.GetCustomAttribute(type, typeof(GUI_TownB_ContentsAttribute)) as GUI_TownB_ContentsAttribute;
                if (attribute != null)
                {
                    // The attribute's typeName is used as the Resources path, loaded as the
                    // requested type.
                    MonoBehaviour prefab = Resources.Load(attribute.typeName, type) as MonoBehaviour;
                    GUI_TownB_MainContentController contentsController = SingletonBase<GUI_TownB_MainContentController>.Instance;
                    // The new instance is parented under the controller singleton's GameObject
                    // rather than under this holder.
                    GameObject g = NGUITools.AddChild(contentsController.gameObject, prefab.gameObject);
                    GUI_TownB_Contents obj = g.GetComponent(type) as GUI_TownB_Contents;
                    // The slot is filled before setup runs, so a second lookup made during setup
                    // finds the instance instead of loading another.
                    content.SetValue(this, obj);
                    obj.setup(contentsController);
                }
            }
            return content.GetValue(this) as GUI_TownB_Contents;
        }

        /// <summary>
        /// コンテンツ取得
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T getContents<T>() where T : GUI_TownB_Contents
        {
            // A type with no slot throws KeyNotFoundException from the dictionary lookup rather
            // than returning null.
            return getContents(typeof(T)) as T;
        }

        /// <summary>
        /// コンテンツフィールドを取得
        /// </summary>
        /// <returns></returns>
        public IEnumerable<System.Reflection.FieldInfo> getContentFields()
        {
            // Public and non-public instance fields are both scanned, so private slots would also
            // be picked up.
            System.Reflection.BindingFlags flags = 0
                            //インスタンスフィールドも取りたいならこのフラグ
                            | System.Reflection.BindingFlags.Instance
                            //publicなフィールドを取りたいならこのフラグ
                            | System.Reflection.BindingFlags.Public
                            //privateなフィールドも取りたいならこのフラグ
                            | System.Reflection.BindingFlags.NonPublic
                            //フィールドの取得
                            | System.Reflection.BindingFlags.GetField
                            //フィールドの設定
                            | System.Reflection.BindingFlags.SetField
                            ;

            // IsSubclassOf excludes the base type itself, so a field declared exactly as
            // GUI_TownB_Contents is not a slot.
            return this.GetType().GetFields(flags).Where(a => a.FieldType.IsSubclassOf(typeof(GUI_TownB_Contents)));
        }
    }

    [SerializeField]
    private GUI_TownB_ContentsLayout _layout;

    [SerializeField]
    private GUI_TownB_MainContentController.Content _contents;

    [SerializeField]
    private GUI_TownB_MainContentSide _mainContentSide;

    [SerializeField]
    private GUI_TownB_Info _info;

    [SerializeField]
    private GUI_TownB_Navigate _navigate;

    [SerializeField]
    private GUI_TownB_Fade _fade;

    [SerializeField]
    private GUI_TownB_MainContentController.Buttons _buttons;

    [SerializeField]
    private GUI_TownB_CreateAnimation _createAnimation;

    // 表示中のコンテンツ
    private GUI_TownB_Contents openedContents;

    // 開いたコンテンツの履歴
    private Stack<Type> openStack = new Stack<Type>();

    /// <summary>
    /// Created in init and pushed onto BackObserver.config when the first screen opens; its
    /// callback goes back only while the back button is enabled.
    /// </summary>
    private BackNotifier backTimer;

    // ホームに戻るかのフラグ
    private bool backHomeFlag;

    /// <summary>
    /// Makes init run once; NonSerialized keeps the value out of serialized data.
    /// </summary>
    [System.NonSerialized]
    private bool initFlag;

    /// <summary>
    /// One-shot subscribers: OnDisable invokes them once and then drops them all.
    /// </summary>
    public event System.Action onDisableAtOnce;

    public GUI_TownB_CreateAnimation createAnimation {
        get {
            // Falls back to the singleton instance when no reference was assigned in the
            // inspector.
            if (_createAnimation == null) {
                _createAnimation = GUI_TownB_CreateAnimation.Instance;
            }
            return _createAnimation;
        }
    }

#region Property
    UIPanel _panel;


    /// <summary>
    /// UIPanel
    /// </summary>
    public UIPanel panel
    {
        get
        {
            // Cached after the first lookup; this object's own UIPanel is preferred, then the
            // nearest one among its parents.
            if (_panel == null)
            {
                _panel = GetComponent<UIPanel>();
                if (_panel == null)
                {
                    _panel = GetComponentInParent<UIPanel>();
                }
            }
            return _panel;
        }
    }

    /// <summary>
    /// Starts with an empty handler so OnEnable can invoke it without a null check.
    /// </summary>
    private event System.Action _onEnableEvt = () => { };

    /// <summary>
    /// OnEnableEvt
    /// </summary>
    public event System.Action onEnableEvt
    {
        add
        {
            _onEnableEvt += value;
        }
        remove
        {
            _onEnableEvt -= value;
        }
    }

    /// <summary>
    /// Starts with an empty handler for the same reason, and unlike onDisableAtOnce it keeps its
    /// subscribers.
    /// </summary>
    private event System.Action _onDisableEvt = () => { };

    /// <summary>
    /// OnDisableEvt
    /// </summary>
    public event System.Action onDisableEvt
    {
        add
        {
            _onDisableEvt += value;
        }
        remove
        {
            _onDisableEvt -= value;
        }
    }

    public GUI_TownB_ContentsLayout layout
    {
        get
        {
            return _layout;
        }
    }

    public GUI_TownB_MainContentSide mainContentSide {
        get
        {
            return _mainContentSide;
        }
    }

    /// <summary>
    /// メインコンテンツ用インフォ
    /// </summary>
    public GUI_TownB_Info info
    {
        get
        {
            return _info;
        }
    }

    /// <summary>
    /// Fade
    /// </summary>
    public GUI_TownB_Fade fade {
        get {
            if (_fade == null) {
                _fade = GUI_TownB_Fade.Instance;
            }
            return _fade;
        }
    }

    // コンテンツを入れる変数
    /// <summary>
    /// コンテンツ
    /// </summary>
    public GUI_TownB_MainContentController.Content contents
    {
        get
        {
            return _contents;
        }
    }

    /// <summary>
    /// ナビゲータのコンテンツ
    /// </summary>
    public GUI_TownB_Navigate navigatContents
    {
        get 
        { 
            return _navigate;
        }
    }

    /// <summary>
    /// The type of the screen on top of the history, or null when nothing is open.
    /// </summary>
    public Type currentContents
    {
        get
        {
            if(openStack.Count==0)
            {
                return null;
            }
            return openStack.Peek();
        }
    }

    /// <summary>
    /// True while an Open is in progress; a second Open during that time is ignored.
    /// </summary>
    private bool _openCloseLock;

    /// <summary>
    /// 開閉処理中のロック
    /// </summary>
    public bool openCloseLock
    {
        get
        {
            return _openCloseLock;
        }
        private set
        {
            _openCloseLock = value;
        }
    }

    /// <summary>
    /// Defaults to true; while false, Open does nothing at all.
    /// </summary>
    private bool preload=true;

    /// <summary>
    /// コンテンツをOpenタグを発行する前から用意するかのフラグ
    /// </summary>
    public bool preloadFlag {
        get
        {
            return preload;
        }
        set
        {
            preload = value;
        }
    }

    /// <summary>
    /// ナビゲータの操作可否
    /// </summary>
    public bool naviInteractable
    {
        get
        {
            // Proxies the navigator's back-button flag, which the back timer also checks before
            // going back.
            return navigatContents.enableBackButton;
        }
        set
        {
            navigatContents.enableBackButton = value;
        }
    }

    /// <summary>
    /// Read and then reset to false by ShowContents, so it affects only the next show.
    /// </summary>
    private bool _skipFade;

    /// <summary>
    /// 次の表示でフェードを行わないかのフラグ
    /// </summary>
    public bool skipFade
    {
        get
        {
            return _skipFade;
        }
        set
        {
            _skipFade = value;
        }
    }

    /// <summary>Set by the sortie confirm (false while the party editor is open over it); nothing reads it.</summary>
    public bool isModal { get; set; }

    /// <summary>
    /// Each check receives a callback taking a bool; the list is created in init and emptied when
    /// the screen closes.
    /// </summary>
    private List<Action<Action<bool>>> _backHomeChecks;

    /// <summary>
    /// ホームに戻る前の確認処理
    /// </summary>
    public List<Action<Action<bool>>> backHomeChecks
    {
        get
        {
            return _backHomeChecks;
        }
        private set
        {
            _backHomeChecks = value;
        }
    }

#endregion

    /// <summary>
    /// アクティブ時
    /// </summary>
	private void OnEnable()
	{
		this._onEnableEvt();
	}

	/// <summary>
    /// 非アクティブ時
    /// </summary>
	private void OnDisable()
	{
        // Subscribers are cleared after firing, so each one runs on the first disable only.
        if (this.onDisableAtOnce != null) {
            this.onDisableAtOnce();
            this.onDisableAtOnce = null;
        }

		this._onDisableEvt();
	}

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        // Only screens already filled in the slots are marked dirty here; ones created later are
        // not touched.
        observeEvt();
        // 全コンテンツをプリロード済みにする
        _contents.execContent((a) => a.dirty=true);
    }

    #region unity callback

    /// <summary>
    /// イベント登録
    /// </summary>
    void observeEvt()
    {
        // バック
        UIEventListener.Get(_buttons.back.gameObject).onClick += (a) => Back();

        // ホーム
        UIEventListener.Get(_buttons.town.gameObject).onClick += (a) =>
        {
            // 確認処理がなければそのまま閉じる
            if (backHomeChecks.Count == 0)
            {
                // The home button closes straight away when no checks are registered; otherwise
                // checkBackHomeCoroutine runs them first. The flag tells CloseComplete to return
                // to the home view.
                backHomeFlag = true;
                Close();
                return;
            }
            else
            {
                // 確認処理を行ってからホームに戻る
                StartCoroutine(checkBackHomeCoroutine());
                return;
            }
        };
    }

    #endregion

    #region External

    /// <summary>
    /// 初期化
    /// </summary>
    public void init()
    {
        // Repeated calls return at once, so the setup below happens a single time per instance.
        if (initFlag)
            return;
        initFlag = true;

        // backTimer
        backTimer = new BackNotifier(()=>{
            // The back timer goes back only while the back button is enabled, so disabling it also
            // blocks this path.
            if(_buttons.back.enabled) {
                Back();
            }
        }, false, .5f);

        // MainContentController用のプレハブセッティング
        setupMinPrefab();

        // 初期化処理
        _layout.setupLayout(panel);

        // The navigator and info are laid out against the same panel and layout as the rest of the
        // screen.
        _navigate.setupLayout(panel);
        _mainContentSide.setupLayout();
        _info.setupLayout(layout);
        
        // Only screens already instantiated get their layout here; getContents calls setup on ones
        // created later.
        _contents.execContent(
            (a) => { a.setupLayout(layout, panel); }
        );

        // The check list exists only after init, and the home button reads its Count.
        backHomeChecks = new List<Action<Action<bool>>>();
    }

    /// <summary>
    /// ファーストイベントの表示
    /// </summary>
    /// <param name="type">生成するコンテンツのタイプ</param>
    public void Open(System.Type type)
    {
        // The preload check comes before the lock, so an Open with preload off leaves the lock
        // free for the next one; ShowContents clears the lock it sets.
        if (openCloseLock)
            return;
        // Returning here before the lock is taken keeps later Opens possible.
        if (!preload)
            return;
        openCloseLock = true;

        gameObject.SetActive(true);
        // ShowContents releases the lock, either when the show is done or just before it throws
        // for an unknown screen.
        ShowContents(type);
    }

    /// <summary>
    /// ファーストイベントの表示
    /// </summary>
    /// <typeparam name="T">生成するコンテンツのタイプ</typeparam>
    public void Open<T>() where T : GUI_TownB_Contents
    {
        Open(typeof(T));
    }

    /// <summary>
    /// 画面を閉じてホームに戻る
    /// </summary>
    public void Close(bool isFade = true)
    {
        // Stack.ToArray yields the top first, so the current screen is asked first and a refusal
        // stops the close with that screen's message.
        foreach (var content in openStack.ToArray()) {
            string title, text;
            var check = getContents(content).checkClose(out title, out text);
            if (check == false) {
                var alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;

                // 表示
                alert.show(title, text, null);
                // The first screen that refuses aborts the close; none of the later screens are
                // asked.
                return;
            }
        }

        // The async checks and the actual teardown continue across frames.
        StartCoroutine(checkCloseCoroutine(isFade));
    }

    IEnumerator checkCloseCoroutine(bool isFade) {
        // Set only from async callbacks that answer false, and it ends the close once the current
        // screen's wait is done.
        var anySelecting = false;
        var types = openStack.ToArray();

        foreach (var type in types) {
            var selecting = false;
            // checkCloseAsync returns false when it will not call back, in which case the screen
            // counts as answered at once.
            var async = getContents(type).checkCloseAsync((b)=>{
                if (!b) {
                    anySelecting = true;
                }
                selecting = true;
            });

            if (!async) {
                selecting = true;
            }

            // Waits a frame at a time until the callback has answered; a callback that never fires
            // leaves the coroutine waiting.
            while (!selecting) {
                yield return null;
            }

            // A refusal from any screen so far ends the coroutine without closing.
            if (anySelecting) {
                yield break;
            }
        }


        CloseComplete(isFade);
    }

    // ホームへの復帰処理を行い、必要ならフェードを挟んで閉じる
    void CloseComplete(bool isFade) {
        // The flag is true only after the home button; Back always clears it before closing.
        if (backHomeFlag) {
            Gui.Root.home.HideWorldMap();
            Gui.Root.home.BackHome(true);

            // The explore screen is hidden only when it exists and is on its select screen.
            if (SingletonMonoBehaviour<Gui.Explore>.Instance != null && SingletonMonoBehaviour<Gui.Explore>.Instance.isSelectScreen)
            {
                SingletonMonoBehaviour<Gui.Explore>.Instance.Hide();
            }
        }else{
            // 王国PvP復旧
            var pvp = SingletonBase<PvP>.Instance;
            // On a plain close the PvP banner is refreshed, but only when that object is active.
            if (pvp != null && pvp.gameObject.activeInHierarchy)
            {
                pvp.updateBanner();
            }
        }

        // With fading, the teardown happens while the screen is faded out, and the fade-in follows
        // it.
        if (isFade) {
            fade.fadeout(0.1f, () => {
                CloseComplete();
                fade.fadeIn(0.1f, null);
            });
        } else {
            CloseComplete();
        }
    }

    void CloseComplete() {
        // ホームに戻る前の確認処理を初期化する
        backHomeChecks.Clear();

        // Balances the backTimer push made when the first screen was shown onto an empty stack.
        BackObserver.config.Pop();
        _info.gameObject.SetActive(false);
        _navigate.gameObject.SetActive(false);
        _layout.gameObject.SetActive(false);

        // The shown screen is hidden before the history is dropped, so the next Open starts with
        // an empty stack and pushes the back timer again.
        if (openedContents != null) {
            openedContents.hide();
        }
        openedContents = null;
        
        // openStackをクリアします。
        openStack.Clear();
        _navigate.Clear();

        // Marks every screen already instantiated as dirty again after the close.
        _contents.execContent((a) => a.dirty = true);

        // Deactivating fires OnDisable, which runs and clears the one-shot onDisableAtOnce
        // subscribers.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// ショップを開く
    /// </summary>
    /// <param name="type"></param>
    public void OpenShop(Share.SHOP_TYPE type)
    {
        // Creates the shop list on first use and shows it filtered by type, without going through
        // Open or the history stack.
        getContents<GUI_TownB_ShopList>().showList(type);
    }

    /// <summary>
    /// 戻る
    /// 今居るコンテンツの一つ前のコンテンツを展開する
    /// 前のコンテンツがなければ閉じる
    /// </summary>
    public void Back(bool playSe = true)
    {
        // Any back press cancels a pending home return, so a close reached from here only
        // refreshes the PvP banner.
        backHomeFlag = false;

        //openStackの最後の一つしかコンテンツがないなら閉じて良い
        if (openStack.Count <= 1)
        {
            // With one or no screen in the history there is nothing to go back to, so the whole
            // screen closes with the close sound.
            if(playSe)
                ShareAction.Instance.GameAction(Share.ACTION.CLOSE, null);
            
            Close();
            return;
        }
        else
        {
            //閉じる時のpop()
            if (playSe)
                ShareAction.Instance.GameAction(Share.ACTION.BACK, null);

            // The screen being left is asked first; a synchronous refusal shows its message and
            // keeps it open.
            var current = openStack.Peek();
            string title, text;
            var check = getContents(current).checkClose(out title, out text);
            if (check == false) {
                var alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;

                // 表示
                alert.show(title, text, null);
                return;
            }

            // When the screen answers asynchronously the pop happens only in the callback, and
            // only if it agrees to close.
            if (getContents(current).checkCloseAsync((b) => {

                if (b) {
                    openStack.Pop();
                    ShowContents(openStack.Peek(), true);
                }
            })) {
                return;
            }

            // The screen below becomes the top, and ShowContents is told it is a back step so it
            // neither pushes it again nor calls preShow.
            openStack.Pop();
            ShowContents(openStack.Peek(), true);
        }

    }

    /// <summary>
    /// コンテンツ取得
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public T getContents<T>() where T : GUI_TownB_Contents
    {
        // Delegates to the slot holder, so this too creates the screen on first request.
        return _contents.getContents<T>();
    }

    /// <summary>
    /// コンテンツ取得
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public GUI_TownB_Contents getContents( Type type )
    {
        return _contents.getContents(type);
    }

    #endregion

    /// <summary>
    /// 指定したコンテンツとTagに従ってShowする
    /// null登録時の判断もここで行う
    /// </summary>
    /// <param name="type">コンテンツタイプ</param>
    private void ShowContents(System.Type type, bool isBackOrOpen = false)
    {
        //もし存在しないコンテンツを指定されたら例外。
        var target = getContents(type);
        // A missing screen means its slot is empty and its type has no contents attribute.
        if (target != null)
        {
            // フェードアウトが終わったらフェードインで取り出す処理を呼ぶ
            Action action = () => ShowContents(target, type, isBackOrOpen);
            // With fading, the real show runs as the fade-out callback; skipFade shows it at once.
            if (!skipFade) {
                fade.fadeout(0.1f, action);
            } else {
                ShowContents(target, type, isBackOrOpen);
            }
        }
        else
        {

            // The lock and skip flag are reset before throwing so a failed open does not block
            // later ones.
            openCloseLock = false;
            skipFade = false;
            throw new System.Exception("存在しないコンテンツが指定されました。");
        }

        
    }

    /// <summary>
    /// 指定したコンテンツとTagに従ってShowする
    /// </summary>
    /// <param name="target">コンテンツ</param>
    /// <param name="type"></param>
    private void ShowContents(GUI_TownB_Contents target, System.Type type, bool isBackOrOpen = false)
    {
        // The frame pieces are shown again here because CloseComplete hid them.
        gameObject.SetActive(true);
        _layout.gameObject.SetActive(true);
        _navigate.gameObject.SetActive(true);
        _info.gameObject.SetActive(true);

        // The previous screen is hidden before the new one takes its place.
        if (openedContents != null) {
            openedContents.hide();
        }
        openedContents = target;

        // Screens implementing IRequirePrepared supply an enumerator that must finish before the
        // bookkeeping below runs.
        var preparable = target as Gui.IRequirePrepared;

        IEnumerator preparing = null;
        if(preparable != null)
        {
            preparing = preparable.prepare();
        }
        // The first delegate does the stack and title bookkeeping and the show; the second is the
        // readiness check driven by GUI_Wait.
        Gui.SingletonBase<GUI_Wait>.Instance.WaitForCondition(() =>
        {
            // The back timer is registered only when the history goes from empty to one entry,
            // matching the single Pop in CloseComplete.
            if (openStack.Count == 0) {
                BackObserver.config.Push(backTimer);
            }
            // A type already on top is not pushed again; after Back popped to A the stack is [A],
            // so showing A leaves it as is.
            if (openStack.Count == 0 || type != openStack.Peek()) {
                openStack.Push(type);
                _navigate.Push(openedContents.contentsTitle);
            }

            // isBackOrOpen is true only on the Back path.
            openedContents.prepare(isBackOrOpen);
            openedContents.show(true);
            // A new open runs preShow; a back step pops the navigator title instead, so navigator
            // titles stay in step with openStack.
            if (!isBackOrOpen) {
                openedContents.preShow();
            } else {
                _navigate.Pop();
            }
            // Info texts are reset for every screen by its topicID, undoing any texts the previous
            // screen set.
            openedContents.onShow();

            // 一画面ごとに情報テキストを固定に変更する
            _info.texts = ShareInfoTextSet.Instance[openedContents.topicID];

            // フェードインで展開
            if (!skipFade) {
                // The fade-in pairs with the fade-out started in the other ShowContents overload;
                // with skipFade neither runs.
                fade.fadeIn(0.1f, null);
            }
            // Clearing both flags last ends the open; from here on the next Open is accepted.
            skipFade = false;
            openCloseLock = false;
        },
        () =>
        {
            // Ready at once when there is nothing to prepare; otherwise the screen stays visible
            // while it prepares.
            if (preparing == null || preparable.isCompleted)
            {
                return true;
            }
            else
            {
                // 準備中もコンテンツを表示しておく
                openedContents.gameObject.SetActive(true);
                // Each readiness check advances the enumerator one step, so preparation proceeds
                // at the rate the check is polled.
                preparing.MoveNext();
                return preparable.isCompleted;
            }

        });
    }
    /// <summary>
    /// openStackのコンテンツの一つ前がtypeですか？
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    bool isBeforeContent(Type type) {
        // ToArray puts the top at index 0, so index 1 is the screen Back would return to.
        var localStack = openStack.ToArray();
        // With fewer than two entries there is no previous screen.
        if(localStack.Length<2)
        {
            return false;
        }
        return (localStack[1]== type);
    }

    /// <summary>
    /// openStackの一部に指定したコンテンツがあるか
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    bool hasContentsStack(Type type)
    {
        var listedType = type;
        // Checks the whole history, the current screen included.
        return openStack.ToArray().Any((t) => (t == listedType));        
    }
    
    /// <summary>
    /// ナビゲータを使用して表示されているタイトル
    /// サブサブカテゴリなどの比較的小さなメニューに切り替わった時有効
    /// </summary>
    /// <param name="title">置換する文字列</param>
    public void setNaviTitle(string title)
    {
        // Replaces the navigator's shown title without touching its title stack.
        _navigate.SetTitle(title);
    }

    /// <summary>
    /// 置き換えナシでMainContentController用のプレハブを割り当てます
    /// </summary>
    public void setupMinPrefab()
    {
        // Each piece already under this object is reused; otherwise it is created from its
        // PrefabPath resource.
        _layout = setupPrefab<GUI_TownB_ContentsLayout>();
        _layout.setupLayout(panel);

        _navigate = setupPrefab<GUI_TownB_Navigate>();
        // Repointing these fields also changes which button the back timer checks through
        // _buttons.back.enabled.
        _buttons.town = _navigate.topMenuButton;
        _buttons.back = _navigate.backButton;
        _navigate.setupLayout(panel);

        // Info is laid out against the layout property, which now returns the _layout set above.
        _info = setupPrefab<GUI_TownB_Info>();
        _info.setupLayout(layout);
    }

    /// <summary>
    /// プレハブを取得したり読み込んだり生成したりします
    /// </summary>
    /// <typeparam name="T">取得したい付随コンポーネント</typeparam>
    /// <returns></returns>
    private T setupPrefab<T>() where T : UnityEngine.Component {
        // An instance found anywhere below this transform is returned as is, so nothing is
        // instantiated twice.
        var layout = Root.FindComponentInChildren<T>(transform);
        if(layout != null) {
            //見つけましたー
            return layout;
        }

        //付けてある属性でロードしてきて...
        var attr = Attribute.GetCustomAttribute(typeof(T), typeof(PrefabPathAttribute)) as PrefabPathAttribute;
        // A type without a PrefabPath attribute yields null instead of a new object.
        if(attr == null) {
            return null ;
        }
        var prefab = Root.LoadPrefabFromResources<T>(attr.Path);
        // The prefab is instantiated under this object's transform and the requested component is
        // taken from the new instance.
        var target = Root.InstantiatePrefab(prefab, this.transform);

        //生成したものからコンポーネントを返却
        return target.GetComponent<T>();
    }
}
