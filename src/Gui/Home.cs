/*
 * Drives the town home screen as a singleton: it owns the header, main, sub and other menu panels,
 * builds the world map, PvP and raid screens on first use through Root.setupPrefab, and shows
 * report and error alerts through the shared alert window. Opening a content screen follows one
 * path. checkStoreOver refuses, and alerts, when troops or items are over capacity. An optional
 * server fetch then runs behind the GUI_ServerCommunicate overlay, with failures sent to
 * showServerCommonError. Finally a coroutine optionally fades out, shows the screen, waits for its
 * ready flag, fires the caller's callback and fades back in. Many properties simply store what
 * callers set, such as quest type, ticket counts, helper troops and the chosen category, stage and
 * party.
 */
using Gui;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Share;
using UnityEngine;

namespace Gui
{
	[PrefabPath("GUI/Home/Home")]
	public class Home : SingletonBase<Home>, IHome
	{
		[SerializeField]
		private HomeHeaderUI _homeHeaderUI;
		[SerializeField]
		private HomeMainUI _homeMainUI;
		[SerializeField]
		private HomeSubMenu _homeSubMenu;
		[SerializeField]
		private HomeOtherMenu _homeOtherMenu;

		/// <summary>
		/// Cached screens, filled on first access by the worldMap, pvp and raid properties and
		/// reused afterwards.
		/// </summary>
		private GUI_TownB_WorldMap cntWorldMap;
		private PvP cntPvp;
		private Raid cntRaid;

		/// <summary>
		/// Read through GetUrl, which turns a null dictionary or a missing key into an empty
		/// string.
		/// </summary>
		private Dictionary<HomeButtonType, string> _urlDict;
		private QUEST_TYPE QUEST_TYPE;
		private int Ticket;
		private int Ruby;
		private int ShopTicket;
		private Share.HelperTroopsData _HelperTroopsData;
		public HomeHeaderUI homeHeaderUI{ get { return _homeHeaderUI; } }
		public HomeMainUI homeMainUI { get { return _homeMainUI; } }
		public HomeSubMenu homeSubMenu { get { return _homeSubMenu; } }
		public HomeOtherMenu homeOtherMenu{ get { return _homeOtherMenu; } }
		/// <summary>The bar whose jewel and charge buttons a screen takes over (Raid), with the main menu it hides.</summary>
		public HomeHeaderUI footerView { get { return _homeHeaderUI; } }
		/// <summary>The header bar at the top; through it the raid screen hides the main menu's pop-up.</summary>
		public HomeHeaderUI topBarView { get { return _homeHeaderUI; } }

		public Dictionary<HomeButtonType, string> urlDict {
			get {
				return this._urlDict;
			}
			set {
				this._urlDict = value;
			}
		}

		/// <summary>
		/// A missing HomeBackContents singleton counts as not moving, so this is false rather than
		/// throwing.
		/// </summary>
		public bool isMoveWallpaper{
			get {
				HomeBackContents bc = SingletonBase<HomeBackContents>.Instance;
				if(bc != null && bc.isMoveWallpaper) return true;
				else return false;
			}
		}
		/// <summary>
		/// Pushes the same badge value to the sub menu, other menu and main UI so the three stay in
		/// agreement.
		/// </summary>
		public void setIconBatch(HomeButtonType type, int value)
		{
			this.homeSubMenu.setIconBatch (type, value);
			this.homeOtherMenu.setIconBatch (type, value);
			this.homeMainUI.setBatchIcon (type, value);

		}



		/// <summary>
		/// A missing dictionary, a missing key and a stored empty string all return string.Empty,
		/// so callers cannot tell them apart.
		/// </summary>
		public string GetUrl(HomeButtonType type)
		{
			if (this._urlDict == null)
			{
				return string.Empty;
			}
			string result;
			if (this._urlDict.TryGetValue(type, out result))
			{
				return result;
			}
			return string.Empty;
		}

		/// <summary>
		/// 世界地図を表示する.
		/// </summary>
		public void showWorldMap()
		{
			// The capacity check runs before any server call, so an over-capacity player gets the
			// alert without a network round trip.
			if( !checkStoreOver() ) return;

			// The communication overlay is cleared first thing in the callback, before the result
			// is examined, so it is hidden on failure as well as success.
			SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
			ShareQuestDB.Instance.GetHelperAsync((Share.HelperTroopsData[] result, SERVER_CODE code) => {
				SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
				if (code != SERVER_CODE.SUCCESS)
				{
					GUI_TownB_AlertBasic basicAlert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
					basicAlert.showServerCommonError(0,code);
					return;
				}
				// The capacity check already passed above, so false skips repeating it, and no
				// completion callback is wanted here.
				ShowWorldMap(true,result,null,false);
			});
		}
		

		/// <summary>
		/// 探索画面を表示する.
		/// </summary>
		public void showExplore()
		{
			SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
			// Both codes must be good. A non-OK explore code is passed to the error alert as its
			// int value alongside the server code.
			ShareExploreDB.Instance.GetExloreListAsync((ExploreInfoData result,SERVER_EXPLORE_CODE codeExplore, SERVER_CODE code) => {
				SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
				if (codeExplore != SERVER_EXPLORE_CODE.OK || code != SERVER_CODE.SUCCESS)
				{
					GUI_TownB_AlertBasic basicAlert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
					basicAlert.showServerCommonError((int)codeExplore,code);
					return;
				}
				// The explore screen is created only on its first use; later calls reuse the
				// existing instance.
				if(Explore.Instance == null) Root.Instance.setupPrefab<Explore>();
				Explore.Instance.Show(result);
			});
		}

		/// <summary>
		/// Returns true at the first active screen found. The world map counts only once it has
		/// been created, and PvP, Raid and Explore count only when their instance exists.
		/// </summary>
		public bool isAnyContentOpen{
			get{
				if(this.mainContentController.gameObject.activeSelf) return true;
				if(this.homeSubMenu.gameObject.activeSelf) return true;
				if(this.homeOtherMenu.gameObject.activeSelf) return true;
				if(cntWorldMap != null && cntWorldMap.gameObject.activeSelf) return true;
				if(SingletonBase<GUI_TownB_AlertWindowEx>.Instance.gameObject.activeSelf) return true;
				if(SingletonBase<GUI_TownB_FullHtmlWindow>.Instance.gameObject.activeSelf) return true;
				if(SingletonBase<PvP>.Instance != null && SingletonBase<PvP>.Instance.gameObject.activeSelf) return true;
				if(Explore.Instance != null && Explore.Instance.isSelectScreen) return true;
				return SingletonBase<Raid>.Instance != null && SingletonBase<Raid>.Instance.gameObject.activeSelf;
			}
		}

		public string[] oldShopTexBgNameList {
			get { return null; }
			set{
			}
		}

		/// <summary>
		/// Maps straight onto the global user-action setting; openWorldMap sets it false to block
		/// taps during the transition and true again at the end.
		/// </summary>
		public bool isMainScreenInputable {
			get {
				return GUI_UserActionEventSetting.IsUseAction(null);
			}
			set {
				GUI_UserActionEventSetting.SetUseAction(value);
			}
		}
		/// <summary>
		/// Reads and writes the same header castleName as userName.
		/// </summary>
		public string country{
			get{
				return this.homeHeaderUI.castleName;
			}
			set{
				this.homeHeaderUI.castleName = value;
			}
		}

		/// <summary>
		/// True only when the current contents equals the shop or shop-list type; no current
		/// contents gives false.
		/// </summary>
		public bool isOnShop {
			get{
				GUI_TownB_MainContentController mainContents = SingletonBase<GUI_TownB_MainContentController>.Instance;
				if(mainContents.currentContents == null )
				{
					return false;
				}
				if(mainContents.currentContents.Equals( typeof(GUI_TownB_Shop) ) || 
				   mainContents.currentContents.Equals( typeof(GUI_TownB_ShopList) ))
				{
					return true;
				}
				return false;
			}
		}
		public QUEST_TYPE challengeQuestType
		{
			get
			{
				return QUEST_TYPE;
			}
			set
			{
				QUEST_TYPE = value;
			}
		}
		public int getTicketNum
		{
			get
			{
				return Ticket;
			}
			set
			{
				Ticket = value;
			}
		}
		public int getRubyNum
		{
			get
			{
				return Ruby;
			}
			set
			{
				Ruby = value;
			}
		}
		public int getShopTicket
		{
			get
			{
				return ShopTicket;
			}
			set
			{
				ShopTicket = value;
			}
		}
		public Share.HelperTroopsData helperTroopsData
		{
			get
			{
				return _HelperTroopsData;
			}
			set
			{
				_HelperTroopsData = value;
			}
		}
		/// <summary>The world map's quest category and stage, and the party the sortie confirm picks (read by CityMain to start the battle).</summary>
		public int categoryIndex { get; set; }
		public int selectedIndex { get; set; }
		public int troopsIndex { get; set; }
		/// <summary>False while the sortie confirm waits for the battle result screen to finish starting up.</summary>
		public bool isStartupCompleteBattleResult { get; set; }
		/// <summary>The queue of windows waiting to open, registered by CityMain (GameDataHolder.mQueue).</summary>
		public Queue<Action> WindowStocker { get; set; }
		/// <summary>The news lines set by CityMain (this home screen shows none).</summary>
		public string[] headline { get; set; }
		/// <summary>Same as isAnyContentOpen (the name CityMain asks by).</summary>
		public bool IsDisplayedSomething { get { return isAnyContentOpen; } }
		/// <summary>Set by the town tutorial while the screen must not sleep; the stand-in screen never sleeps.</summary>
		public bool bScreenSleepLock { get; set; }
		/// <summary>The castle (player) name in the header; the town tutorial sets it once named.</summary>
		public string userName { get { return homeHeaderUI.castleName; } set { homeHeaderUI.castleName = value; } }


		public GUI_TownB_MainContentController mainContentController {
			get {
				return SingletonBase<GUI_TownB_MainContentController>.Instance;
			}
		}

		/// <summary>
		/// The first access instantiates and caches the map, so even HideWorldMap on a map never
		/// opened creates it first.
		/// </summary>
		public GUI_TownB_WorldMap worldMap {
			get {
				if( cntWorldMap != null ) return cntWorldMap;
				cntWorldMap = Root.Instance.setupPrefab<GUI_TownB_WorldMap>();
				return cntWorldMap;
			}
		}

		public PvP pvp {
			get {
				if( cntPvp != null ) return cntPvp;
				cntPvp = Root.Instance.setupPrefab<PvP>();
				return cntPvp;
			}
		}

		public Raid raid {
			get {
				if( cntRaid != null ) return cntRaid;
				cntRaid = Root.Instance.setupPrefab<Raid>();
				return cntRaid;
			}
		}

		/// <summary>
		/// When the check is on and fails, the callback gets false and nothing opens. The helper
		/// list is set before the coroutine starts, so the map already has it when it appears.
		/// </summary>
		public void ShowWorldMap( bool _isShowMap, Share.HelperTroopsData[] _HelperTroopsData, System.Action <bool> callback = null,bool isCheckStoreOverTroopsData=true)
		{
			if(isCheckStoreOverTroopsData && !checkStoreOver() ){
				if( callback != null ) callback(false);
				return;
			}

			worldMap.HelperSelect.list = _HelperTroopsData;
			StartCoroutine( openWorldMap( _isShowMap, callback ) );
		}

		public void HideWorldMap()
		{
			worldMap.OnClickCloseBox();
		}

		/// <summary>
		/// Opens PvP without a white-out, flags the main contents as opened from home, and then
		/// shows the defense editor on the requested page. showPvp may skip opening PvP; the
		/// defense editor is shown either way.
		/// </summary>
		public void ShowDefenseContent( int _pageSelectType )
		{
			showPvp( false );

			GUI_TownB_MainContentController _mainContents = SingletonBase<GUI_TownB_MainContentController>.Instance;
			_mainContents._isHomeOpenContent = true;
			
			GUI_TownB_EditDefense _defense = _mainContents.getContents<GUI_TownB_EditDefense>();
			_defense.show( _pageSelectType );
		}
		
		public void ShowPartyCostOverAlert( int partyEditIndex )
		{
			// The index is copied into a local that the confirm lambda captures.
			int _partyEditIndex = partyEditIndex;
			GUI_TownB_AlertBasic _windowBasic = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			// On confirm, the party editor opens on the given index. The alert is hidden only when
			// the main contents fade-out event fires, so it stays up until the transition covers
			// it.
			_windowBasic.showPartyCostOver( () => {
				mainContentController.getContents<GUI_TownB_EditParty>().show( _partyEditIndex, true );

				mainContentController.fade.fadeoutEvtAtOnce += () => {
					_windowBasic.hide();
				};
			});
		}
		
		public void ShowHelperInfo( int _countFriendHelper, int _countEmperorHelper, int _givePoint, System.Action callback)
		{
			// Example: 2 friends, 3 kings and 1500 points give "2人のフレンドと", then the king line,
			// then the thanks line. "{0:#,###0}" prints 1500 as 1,500 and 0 as 0. With both counts
			// zero, only the points line remains.
			StringBuilder _text = new StringBuilder();
			if ( 0<_countFriendHelper )
			{
				if(0<_countEmperorHelper){
					_text.AppendFormat("{0}人のフレンドと\n", _countFriendHelper);
				}else{
					_text.AppendFormat("{0}人のフレンドの援軍をしました。\n\n", _countFriendHelper);
				}
			}
			if (0<_countEmperorHelper)
			{
				_text.AppendFormat("{0}人の王の援軍をしました。\n\n", _countEmperorHelper);
			}
			_text.AppendFormat("援軍のお礼に\nフレンドポイントを{0:#,###0}獲得しました。", _givePoint);

			GUI_TownB_AlertBasic _windowBasic = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			_windowBasic.show( "援軍報告", _text.ToString(), callback );
			// The background is resized after show, presumably because show would reset it, and
			// enlarged to 750 by 520 so the longer report fits.
			_windowBasic.basicWindow.setBackgorundPosSize( new Rect(0, 0, 750f, 520f) );
		}

		public void ShowDefenseInfo( int _countAttack, int _countDefenseResult, System.Action callback )
		{
			// A positive result gets an explicit plus sign (5 becomes "+5"), while negatives keep
			// their own minus ("-3"). A result of 0 drops the points line entirely.
			string _result = ( 0<_countDefenseResult ) ?"+"+_countDefenseResult.ToString() :_countDefenseResult.ToString();

			string _text;
			if( _countDefenseResult != 0 ) _text = string.Format( "{0}人から攻め込まれました！\n対戦ポイント {1}\n\nくわしくは対戦結果履歴を確認してください。", _countAttack, _result );
			else _text = string.Format( "{0}人から攻め込まれました！\n\nくわしくは対戦結果履歴を確認してください。", _countAttack );

			GUI_TownB_AlertBasic _windowBasic = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			_windowBasic.show( "防衛報告", _text, callback );
		}
	
		public void ShowMessageInfo( int _count, System.Action callback )
		{
			string _text = string.Format( "{0}件のメッセージを受信しました。", _count );

			GUI_TownB_AlertBasic _windowBasic = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			_windowBasic.show( "メッセージ報告", _text, callback );
		}
		
		public void HideBasicAlert()
		{
			GUI_TownB_AlertBasic _windowBasic = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
			_windowBasic.hide();
		}
		
		public void showFullHtmlWindow( string url, string title, Action callback = null )
		{
			SingletonBase<GUI_TownB_FullHtmlWindow>.Instance.show( url, title, callback );
		}
		
		public void hideFullHtmlWindow()
		{
			SingletonBase<GUI_TownB_FullHtmlWindow>.Instance.hide();
		}
		
		public void updateCastleInfoUI()
		{
			homeHeaderUI.rankLevel.updateRank();
		}
		
		/// <summary>
		/// With activejp false, the sub and other menus stay up. PvP, Raid and the raid sortie
		/// confirm are each hidden only when they exist and are active.
		/// </summary>
		public void BackHome(bool activejp = true){
			// サブバナーを下方向に隠す
			if(activejp)
			{
				homeSubMenu.hide();
				homeOtherMenu.hide();
			}
						
			if( SingletonBase<PvP>.Instance != null && SingletonBase<PvP>.Instance.gameObject.activeSelf ) 
				SingletonBase<PvP>.Instance.hide();
			
			if( SingletonBase<Raid>.Instance != null && SingletonBase<Raid>.Instance.gameObject.activeSelf ) 
				SingletonBase<Raid>.Instance.hide();

			if( SingletonBase<ConfirmSortieRaid>.Instance != null && SingletonBase<ConfirmSortieRaid>.Instance.gameObject.activeSelf ) 
				SingletonBase<ConfirmSortieRaid>.Instance.hide();
		}
		
		public void invisibleSubMenuEmptyArea()
		{
		}
		
		public void setDefaultSubMenuEmptyAreaColor()
		{
		}
			
		/// <summary>
		/// When Home starts while the explore select screen or an active PvP screen is up, the
		/// challenge button and rank frame are hidden. PvP also shows the versus medal. PvP is
		/// tested with activeInHierarchy here, unlike the activeSelf checks elsewhere.
		/// </summary>
		private void Start()
		{
			if (Explore.Instance != null && Explore.Instance.isSelectScreen) 
			{
				this.homeMainUI.challengeCommand.gameObject.SetActive (false);
				this.homeHeaderUI.rankLevel.frameTarget.gameObject.SetActive (false);
			} 
			if(SingletonBase<PvP>.Instance != null && SingletonBase<PvP>.Instance.gameObject.activeInHierarchy)
			{
				this.homeMainUI.challengeCommand.gameObject.SetActive (false);
				this.homeHeaderUI.rankLevel.frameTarget.gameObject.SetActive (false);
				this.homeHeaderUI.vsMedalUI.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// Input stays blocked from the start of the transition until after the fade-in is started.
		/// The fade-in itself is not awaited, so input returns while the screen is still
		/// brightening.
		/// </summary>
		IEnumerator openWorldMap( bool _isShowMap, Action <bool> callback )
		{
			Action <bool> _callback = callback;

			isMainScreenInputable = false;

			// 遷移先の画像の表示位置を初期化
			Transform _trfmContent = worldMap.transform;

			//スライドアニメーションのスピードチューニング用
			float _fadeAnime = 0.3f;

			// フェードアウト開始( 画面を白飛びさせてしながら遷移前の画像を非表示に )
			var _uiFade = SingletonBase<GUI_TownB_Fade>.Instance;
			if( _isShowMap ){
				_uiFade.fadeout( _fadeAnime, Color.white );
				while( _uiFade.busy ) yield return null;
			}

			// 遷移元のコンテンツを非表示に
			homeHeaderUI.rankLevel.frameTarget.gameObject.SetActive (false);
			SingletonBase<Home>.Instance.homeMainUI.challengeCommand.gameObject.SetActive (false);
			// Without _isShowMap, there is no fade and no framerate wait. The map is still
			// activated with zoom off, and its texture load is still awaited.
			worldMap.IsMapZoomed = _isShowMap;

			_trfmContent.gameObject.SetActive (true);
			// フェード後、ブロック解除
			if( _isShowMap ) {
				yield return StartCoroutine( GUI_Wait.WaitForFramerateStable() );
			}
			// 遷移先の画像初期化完了時
			while( worldMap.IsLoadTextureEnd == false ) yield return null;

			// The callback fires once the textures are loaded and before the fade-in, so callers
			// can adjust the map while it is still white.
			if( _callback != null ) _callback( true );

			// 背景消去
			if( _isShowMap ) {
				_uiFade.fadeIn( _fadeAnime, null );
			}
			isMainScreenInputable = true;
			// 世界地図画面の背景移動を開始させる
			worldMap.StartSelect();
		}


		/// <summary>
		/// Troops are checked before items, so when both are over only the troops alert appears.
		/// Either case returns false at once, even if the alert is deferred.
		/// </summary>
		public bool checkStoreOver()
		{
			if( ShareTroopsDB.Instance.IsStoreOverTroopsData() ){
				invisibleSubMenuEmptyArea();

				GUI_TownB_AlertTroopsDataOver troopsOverAlert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertTroopsDataOver;
				if( SingletonBase<Load>.Instance == null || ! SingletonBase<Load>.Instance.IsShow ){
					troopsOverAlert.showAlert( true, setDefaultSubMenuEmptyAreaColor );
				}else{
					// While the loading screen is up, input is blocked and the alert waits until
					// loading hides. Input is re-enabled just before the alert opens.
					GUI_UserActionEventSetting.SetUseAction(false);
					SingletonBase<GUI_Wait>.Instance.WaitForCondition( () => {
						GUI_UserActionEventSetting.SetUseAction(true);
						troopsOverAlert.showAlert( true, setDefaultSubMenuEmptyAreaColor );
						}, () => {
						return SingletonBase<Load>.Instance.IsShow == false;
					});
				}

				return false;
			}
			if( ShareItemDB.Instance.IsStoreOverItemData() ){
				invisibleSubMenuEmptyArea();

				GUI_TownB_AlertItemDataOver itemOverAlert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertItemDataOver;
				if( SingletonBase<Load>.Instance == null || ! SingletonBase<Load>.Instance.IsShow ){
					itemOverAlert.showAlert( true, setDefaultSubMenuEmptyAreaColor );
				}else{
					GUI_UserActionEventSetting.SetUseAction(false);
					SingletonBase<GUI_Wait>.Instance.WaitForCondition( () => {
						GUI_UserActionEventSetting.SetUseAction(true);
						itemOverAlert.showAlert( true, setDefaultSubMenuEmptyAreaColor );
					}, () => {
						return SingletonBase<Load>.Instance.IsShow == false;
					});
				}
				
				return false;
			}

			return true;
		}
		/// <summary>
		/// Opens PvP directly, without the tutorial-state test that showPvp makes.
		/// </summary>
		public void startPvpTutorial(bool afterWhiteout=false){
			StartCoroutine( openPvp( afterWhiteout ) );
		}

		public void showPvp( bool afterWhiteout = false )
		{
			PvpTutorialData data = ShareTutorial.Instance.GetPvpTutorialData();
			// When the tutorial data is all clear but not started, only a false notification is
			// sent and PvP does not open. Every other state notifies true and opens it.
			if(data.isAllClear && !data.isStarted)
			{
				SingletonBase<GUI_TownB_Proxy>.Instance.notifyShowPvpContentsEvt(false);
				return;
			}else{
				SingletonBase<GUI_TownB_Proxy>.Instance.notifyShowPvpContentsEvt(true);

				StartCoroutine( openPvp(afterWhiteout) );
			}
		}
		/// <summary>
		/// Unlike the raid and world map openers, this takes no callback. With afterWhiteout false,
		/// it just shows PvP and waits for initialization.
		/// </summary>
		IEnumerator openPvp( bool afterWhiteout )
		{
			bool _afterWhiteout = afterWhiteout;
			Home _home = this;

			//スライドアニメーションのスピードチューニング用
			float _fadeAnime = 0.3f;
			
			// フェードアウト開始( 画面を白飛びさせてしながら遷移前の画像を非表示に )
			GUI_TownB_Fade _uiFade = SingletonBase<GUI_TownB_Fade>.Instance;
			if( _afterWhiteout )
			{
				_uiFade.fadeout( _fadeAnime );
				while( _uiFade.busy ) yield return null;
			}


			// 遷移先の画像初期化完了時
			pvp.show( true );
			while( pvp._isFinishInitialize == false ) yield return null;

			// フェード後、ブロック解除
			if( _afterWhiteout )
			{
				yield return _home.StartCoroutine( GUI_Wait.WaitForFramerateStable() );
			}

			// 背景消去
			if( _afterWhiteout ) _uiFade.fadeIn( _fadeAnime );
		}
		/// <summary>
		/// Passing raid data skips the server fetch. Otherwise the data is fetched and stored on
		/// the raid screen before it opens.
		/// </summary>
		public void showRaid(bool _afterWhiteout =false, Share.RaidInfoData _RaidInfoData = null,System.Action <bool> callback = null){
			if( !checkStoreOver() ){
				if( callback != null ) callback(false);
				return;
			}

			if(_RaidInfoData != null)
			{
				raid.raidInfoData = _RaidInfoData;
				StartCoroutine( openRaid( _afterWhiteout, callback ) );
			}else{
				SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
				ShareRaid.Instance.GetRaidInfoAsync((Share.RaidInfoData result,Share.SERVER_RAID_CODE  rawCodef, SERVER_CODE serverCode) => {
					SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
					// A missing boss means the event is over. The callback gets false before the
					// alert, and closing the alert hides the raid button on the main UI.
					if(rawCodef == Share.SERVER_RAID_CODE.BOSSINFO_NOT_FOUND){
						if( callback != null ) callback(false);
						GUI_TownB_AlertBasic basicAlert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
						basicAlert.show("開催期間外です","討伐イベントは終了しました。\nたくさんのご参加ありがとうございました！",() =>
						                {
											SingletonBase<Home>.Instance.homeMainUI.baMainButtons.bRaid.hide();
										});
					}
					else if (rawCodef != SERVER_RAID_CODE.OK || serverCode != SERVER_CODE.SUCCESS)
					{
						GUI_TownB_AlertBasic basicAlert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
						basicAlert.showServerCommonError((int)rawCodef,serverCode);
					}else{
						raid.raidInfoData = result;
						StartCoroutine( openRaid( _afterWhiteout, callback ) );
					}
				});
			}



		}

		/// <summary>
		/// The callback gets true once the raid screen reports initializeComplete, before any
		/// fade-in starts.
		/// </summary>
		IEnumerator openRaid( bool _afterWhiteout, Action <bool> callback )
		{
			Action <bool> _callback = callback;

			//スライドアニメーションのスピードチューニング用
			float _fadeAnime = 0.3f;
			
			// フェードアウト開始( 画面を白飛びさせてしながら遷移前の画像を非表示に )
			GUI_TownB_Fade _uiFade = SingletonBase<GUI_TownB_Fade>.Instance;
			if( _afterWhiteout ){
				_uiFade.fadeout( _fadeAnime );
				while( _uiFade.busy ) yield return null;
			}

			// 遷移先の画像初期化完了時
			raid.show( true );
			while( raid.initializeComplete == false ) yield return null;

			if( _callback != null ) _callback( true );

			// フェード後、ブロック解除
			if( _afterWhiteout ) {
				yield return this.StartCoroutine( GUI_Wait.WaitForFramerateStable() );
			}

			// 背景消去
			if( _afterWhiteout ) _uiFade.fadeIn( _fadeAnime );
		}

		#region life cycle
		/// <summary>
		/// base.Awake runs first, then the panel sorting orders are set so the header (4011) draws
		/// above the sub menu (4001), which draws above the main UI (4000).
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			_homeMainUI.GetComponent<UIPanel> ().sortingOrder = 4000;
			_homeSubMenu.GetComponent<UIPanel> ().sortingOrder = 4001;
			_homeHeaderUI.GetComponent<UIPanel> ().sortingOrder = 4011;
		}
		#endregion
	}
}
