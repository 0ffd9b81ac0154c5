/*
 * Sets up the town screen to run on its own with dummy data. Awake points every shared data
 * singleton at one inspector-assigned ShareDummyData, copies item stock lists out of it, fixes
 * castle stock caps and only then builds the home UI. Start is a coroutine that waits, registers a
 * back-key handler asking to quit, applies saved volumes, wires the debug menu to the header
 * label, fills badges and URLs, and swaps proxy events for logging stubs. It then launches
 * serverSimulation, which ticks every 0.1 s forever, regenerating stamina and VS medals and
 * reporting finished upgrades and production jobs. The back handler pushed in Start is popped in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Share;
using Gui.home;

namespace Gui {

	/// <summary>
	/// タウン画面デバッグ用スクリプト
	/// </summary>
	public class HomeSampleScript : SingletonBase<HomeSampleScript>
	{
		// 工場LvUpした時に、時間短縮するか
		[System.Serializable]
		private class FactoryLvup {
			public bool END_BARRACK_FEW_LATER = false;
			public bool END_BARRACK_IMMEDIATE = false;
			public bool END_PLANT_FEW_LATER = false;
			public bool END_PLANT_IMMEDIATE = false;
			public bool END_DEFENSE_FEW_LATER = false;
			public bool END_DEFENSE_IMMEDIATE = false;
			/// <summary>
			/// serverSimulation reports a finished upgrade as level + 1 when true and as the
			/// unchanged level when false, e.g. level 4 completes as 5 or as 4.
			/// </summary>
			public bool addLvUpValue = true;
		}

		[System.Serializable]
		private class ProductSate {
			public bool END_G_FEW_LATER = false;
			public bool END_G_IMMEDIATE = false;
			public bool END_W_FEW_LATER = false;
			public bool END_W_IMMEDIATE = false;
		}

		/// <summary>
		/// Seconds added per stamina point; LastStaminaRecoverDate is used as the next due time, so
		/// with 30 a point arrives on the first tick at least 30 s after the previous one.
		/// </summary>
		[SerializeField, Range(1, 3600)] private float staminaHealIntervalSecDef = 30;
		/// <summary>
		/// 15 * 60 = 900 seconds between VS medal points.
		/// </summary>
		[SerializeField, Range(1, 3600)] private float vsMedalHealIntervalSecDef = 15 * 60;
		/// <summary>
		/// Shared by all Share* singletons from Awake and read by DebugMenu through dummyData, so
		/// it must be assigned before the scene starts.
		/// </summary>
		[SerializeField] private ShareDummyData _dummyData;
		/// <summary>
		/// Instantiated under the header only when no DebugMenu already exists there.
		/// </summary>
		[SerializeField] private DebugMenu debugMenuOrg;

		[SerializeField] private FactoryLvup factoryLvup;
		[SerializeField] private ProductSate productSate;

		[System.Serializable]
		private class LoginBonus {
			public bool SHOW_LOGIN_BONUS = false;
		};
		[SerializeField] private LoginBonus loginBonus;

		[SerializeField, Header("他画面で使うスクリプトを先に動かす場合ON にしてください")]
		private bool isInstantiatePrefabFirst = false;
		[SerializeField] private UserActionEventCheck userActionEventCheck;

		private DebugMenu debugMenu;
		/// <summary>
		/// Assigned in Awake after setupHome; setRibbonText and setBalloonText use it, so they must
		/// not run before Awake.
		/// </summary>
		private Home home;
		private BackNotifier backNotifier;

		public ShareDummyData dummyData { get { return _dummyData; } }
		/// <summary>
		/// Each access re-fetches from ShareFactoryDB.current, so every simulation tick sees the
		/// current data objects.
		/// </summary>
		private BarracksData barracksData { get { return ShareFactoryDB.current.GetBarracksData(); } }
		private PlantData	plantData { get { return ShareFactoryDB.current.GetPlantData(); } }
		private DefenseData defenseData { get { return ShareFactoryDB.current.GetDefenseData(); } }

// --- UNITY FUNCTION ---
		protected override void Awake() {
			base.Awake();

			// 各プロキシの初期化で、セットできなかった種類を、ここでまとめて初期化（いったん）
			ShareExploreDB.Instance.GetParties();
			ShareDefenseDB.Instance.DummyData = dummyData;
			ShareItemDB.Instance.dummyData = dummyData;
			ShareSkillDB.Instance.dummyData = dummyData;
			ShareTroopsDB.Instance.dummyData = dummyData;
			ShareFactoryDB.INSTANCE.shareDummyData = dummyData;
			SharePlayerDB.Instance.DummyData = dummyData;
			ShareGacha.instance.dummyData = dummyData;
			ShareFlagDB.Instance.dummyData = dummyData;
			ShareMessageBox.Instance.DummyData = dummyData;
			ShareTutorial.Instance.dummyData = dummyData;
			SharePvp.Instance.DummyData = dummyData;
			ShareHome.instance.dummyData = dummyData;
			ShareShop.Instance.dummyData = dummyData;
			ShareRaid.Instance.DummyData = dummyData;

			// テスト用武器データを格納した配列を初期化
			GameDataHolder.Instance.Init();

			// アイテム・素材在庫情報を初期化
			ShareItemDB sharedItem = ShareItemDB.Instance;
			// Store lists are taken directly from the dummy store info, so ShareItemDB holds
			// exactly the dummy contents.
			var itemStore = dummyData.StoreInfo;
			sharedItem.weaponStoreList = itemStore.WeaponStoreList;
			sharedItem.ticketStoreList = itemStore.TicketStoreList;
			sharedItem.crystalList = itemStore.CrystalStoreList;
			sharedItem.weaponMaterialStoreList = itemStore.WeaponMaterialStoreList;
			sharedItem.evolutionMaterialStoreList = itemStore.EvolutionMaterialStoreList;
			sharedItem.evolutionMaterialParamInfos = dummyData.DB.EvolutionMaterialParamInfos;

			// ダミーデータで初期化
			// 城レベスで上限に達しないように、上限値を決めうち
			ShareFactoryDB.current.GetCastleData().workGuildMaxStock = 200;
			ShareFactoryDB.current.GetCastleData().colosseumMaxStock = 400;

			// Runs after every data source points at dummy data, so the home UI is built from it;
			// the Home instance is read only afterwards.
			Root.Instance.setupHome();
			home = SingletonBase<Home>.Instance;

			if( isInstantiatePrefabFirst && userActionEventCheck != null ) {
				Root.InstantiatePrefab( userActionEventCheck.gameObject, null );
			}
		}

		private IEnumerator Start() {
			// The two one-second waits put back-key registration about 1 s, and sound and debug
			// setup about 2 s, after Start begins.
			yield return new WaitForSeconds(1.0f);

			// The back key only opens a confirmation alert; Application.Quit runs only from its ok
			// callback.
			backNotifier = new BackNotifier(
				funcPointer : () => {
					SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBasic.show(
						"アプリ終了の確認", "アプリを終了します。\nよろしいですか？",
						ok : () => {
							Debug.Log("Application quit.");
							Application.Quit();
						}
					);
				},
				isNeedTutorial_ : false
				);
			// Push here pairs with the Pop in OnDestroy.
			BackObserver.config.Push(backNotifier);

			yield return new WaitForSeconds(1.0f);
			// 設定（BGM,SE)の読み込みと反映
			SingletonMonoBehaviour<SoundPlayer>.instance.Init(SoundPlayer.VOLUME_TYPE.CITY);
			SingletonMonoBehaviour<SoundPlayer>.instance.SetBGMMasterVolume(OptionData.GetBGMVol());	// BGMボリュームの反映
			SingletonMonoBehaviour<SoundPlayer>.instance.SetSEMasterVolume(OptionData.GetSEVol());		// SEボリュームの反映

			// デバッグ用UIセットアップ
			setupDebugMenu();

			// ミニキャラボタンダミーデータを渡す
			this.gameObject.AddComponent<HomeBonusSampleScript>();

			// ミニゲーム報酬取得のためRootを直接参照
			IHome home = Root.home;
			home.userName = "レックス";

			// プロキシをモックに置き換え
			setupProxy();

			// アイコンバッジのセットアップ
			setIconBatch();

			// urlHashのセットアップ
			setupUrlHash();

			// Started last, so the simulation begins only after all setup above has finished.
			StartCoroutine( serverSimulation() );
		}

		private void OnDestroy() {
			BackObserver.config.Pop();
		}

		// デバッグメニューをセットアップ
		private void setupDebugMenu() {
			HomeHeaderUI header = SingletonBase<Home>.Instance.homeHeaderUI;

			// デバッグメニューをセットアップ
			debugMenu		= Root.FindComponentInChildren<DebugMenu>(header.transform);
			// Reuses a DebugMenu already under the header and instantiates debugMenuOrg only when
			// none is found, so repeated setup does not add duplicates.
			if( debugMenu == null ){
				// プレハブをインスタンス化 → シーンツリーに追加
				var obj			= Root.InstantiatePrefab( debugMenuOrg.gameObject, header.transform );
				debugMenu		= obj.GetComponent<DebugMenu>();
			}

			// Starts hidden; DebugMenu pushes and pops its own back handler in OnEnable/OnDisable,
			// so hiding here keeps it off the back stack.
			debugMenu.hide();

			// デバッグメニュー起動ボタンをセットアップ
			var systemInfo	= header.labelSystemInformation;	// システム情報ゾーンをデバッグメニュー起動ボタンにする
			// A trigger BoxCollider sized to the label's UIWidget makes the label clickable
			// through UIEventListener, e.g. a 200x40 widget gets a 200x40 collider with zero
			// depth.
			var coll		= systemInfo.gameObject.AddComponent<BoxCollider>();
			coll.isTrigger	= true;
			var widget		= systemInfo.GetComponent<UIWidget>();
			coll.size		= new Vector2(widget.width, widget.height);
			UIEventListener.Get( systemInfo.gameObject ).onClick += (a) => {
				debugMenu.show();
			};
		}

		// 工場Lvを指定した時間後に到達させる
		private void setFactoryLvTime(FactoryBaseData factory, int seconds) {
			// Does nothing unless the facility is producing; otherwise serverSimulation completes
			// it on the first tick after now + seconds, e.g. 5 s completes within about 5.1 s.
			if( !factory.isProducting) { return; }
			factory.endTime = ShareTime.current.AddSeconds( seconds );
		}

		// 記事見出しのセットアップ
		public void setHeadline() {
			var home = SingletonBase<Home>.Instance;
			home.headline = new string[]{
				"test1",
				"test2",
				"test3",
			};
		}

		// リボンテキストにテストデータをセット
		public void setRibbonText(){
			// Uses the home field, so this needs Awake to have run.
			home.homeMainUI.setRibbonText( HomeButtonType.quest , "ブタクエ開催！");
			home.homeMainUI.setRibbonText( HomeButtonType.versus , "ランキング開催中！");
			home.homeMainUI.setRibbonText( HomeButtonType.explore , "秘宝出現中！");
		}

		// 指定した秒数後にアクションを起こす
		public void delay(float seconds, System.Action action) {
			// The coroutine belongs to this component, so destroying or disabling it drops the
			// pending action.
			StartCoroutine( delayCo(seconds, action) );
		}

		// バルーンテキストにテストデータをセット
		private IEnumerator setBalloonText() {
			// Balloons appear about 3 s, 4 s and 5 s after the coroutine starts; one
			// WaitForSeconds instance serves both 1 s gaps.
			yield return new WaitForSeconds( 3f );
			var rt = new WaitForSeconds(1.0f);
			home.homeMainUI.setBalloonText( HomeButtonType.crystalPlant , "[FFFF00]錬成中[-]");
			yield return rt;
			home.homeMainUI.setBalloonText( HomeButtonType.gacha ,         "[FFFF00]イベント中[-]");
			yield return rt;
			home.homeMainUI.setBalloonText( HomeButtonType.shop ,         "[FFFF00]セール中！[-]");
		}

		// アイコンバッジにランダム数値をセット
		private void setIconBatch(){
			var home = SingletonBase<Home>.Instance;
			// Integer Random.Range excludes its maximum, so the troops badge is 0 to 9.
			home.setIconBatch( HomeButtonType.troopsView , Random.Range(0, 10));
			home.setIconBatch( HomeButtonType.itemView , 12);
			home.setIconBatch( HomeButtonType.friend , 999);
			// C# has no octal literals, so 056 is plain decimal 56.
			home.setIconBatch( HomeButtonType.inbox , 056);
		}

		private void setupUrlHash() {
			var home = SingletonBase<Home>.Instance;
			home.urlDict = new Dictionary<HomeButtonType, string> {
				{ HomeButtonType.information ,	TelretiaOnlineProc.URL_HOWTO_NEWS		},		// お知らせ
				{ HomeButtonType.contact ,		TelretiaOnlineProc.supportUrl	},		// お問い合わせ
				{ HomeButtonType.help ,			"Help.html"				},		// ヘルプ
				{ HomeButtonType.backup ,		TelretiaOnlineProc.BRIDGE_URL	},		// データバックアップ・引継ぎ
				{ HomeButtonType.terms ,		TelretiaOnlineProc.legalUrl		},		// 利用規約・プライバシーポリシー確認
				{ HomeButtonType.credit ,		"Credits.html"			},		// クレジット
				{ HomeButtonType.copyright ,	"Copyright.html"		},		// 著作権
				{ HomeButtonType.recommend ,	"http://recommend.example/?utm_source=game-app&utm_medium=app"	},	// おすすめ
			};
		}

		/// <summary>
		/// プロキシの実装をモックに置き換える
		/// </summary>
		private void setupProxy() {
			var proxy = SingletonBase<GUI_TownB_Proxy>.Instance;
			// Instead of starting a match, the stub fades out over 0.5 s, logs the party index and
			// opponent uuid, then fades back in over 0.5 s.
			proxy.pvpStartEvt += (partyIndex, opponent) => {
				var party_index = partyIndex;
				var _opponent = opponent;
				var fade = SingletonBase<GUI_TownB_Fade>.Instance;
				fade.fadeout( 0.5f, () => {
					Debug.Log( string.Format("Pvp Start : party index is {0}, opponent public user id is {1} ",
					                         party_index , _opponent.uuid ) );
					fade.fadeIn( 0.5f , null );
				});
			};
			proxy.viewPostedMoviesEvt += ()=> {
				Debug.Log("正式実装後、投稿動画を閲覧する画面に遷移します。");
			};
		}

		IEnumerator delayCo(float seconds, System.Action action) {
			yield return new WaitForSeconds( seconds );
			// action is called without a null check, so delay needs a non-null action.
			action();
		}

		// サーバーシミュレーション用
		private IEnumerator serverSimulation() {
			// 以下、シミュレーション用
			var rt = new WaitForSeconds(0.1f);

			// Fetched once before the loop, unlike barracksData, plantData and defenseData, which
			// are re-fetched each tick.
			var playerData = SharePlayerDB.current.GetPlayerData();
			var castleData = ShareFactoryDB.current.GetCastleData();

			while (true) {
				var now = ShareTime.current;

				// 自然回復
				if (playerData.Stamina < castleData.MaxStamina && playerData.LastStaminaRecoverDate <= now) {
					playerData.SetStamina(playerData.Stamina + 1);
					playerData.LastStaminaRecoverDate = now.AddSeconds(staminaHealIntervalSecDef);
				}
				// 自然回復
				if (playerData.VsMedal < 3 && playerData.LastVsMedalRecoverDate <= now) {
					playerData.SetVsMedal(playerData.VsMedal + 1);
					playerData.LastVsMedalRecoverDate = now.AddSeconds(vsMedalHealIntervalSecDef);
				}

				var sharedFactory = ShareFactoryDB.current;

				// 兵舎建設完了テスト
				if (barracksData.isProducting && barracksData.endTime < now) {
					sharedFactory.NotifyCompleteBarracksLevelUp(barracksData.level
					                                            + (factoryLvup.addLvUpValue ? 1 : 0));
				}

				// 工房建設完了テスト
				if (plantData.isProducting && plantData.endTime < now) {
					sharedFactory.NotifyCompletePlantLevelUp(plantData.level
					                                         + (factoryLvup.addLvUpValue ? 1 : 0));
				}

				// 生産室 ウェポン製造完了テスト
				if (plantData.WeaponMaterial.State == PlantData.ProductionState.PRODUCING
				    && plantData.WeaponMaterial.endTime < now) {
					// false reports the weapon material job; the gadget job below passes true.
					sharedFactory.NotifyCompletePlantResearch(false);
				}

				// 生産室 ガジェット製造完了テスト
				if (plantData.NormalProductInfo.State == PlantData.ProductionState.PRODUCING
				    && plantData.NormalProductInfo.endTime < now) {
					sharedFactory.NotifyCompletePlantResearch(true);
				}

				// 公共施設建設完了テスト
				if (defenseData.isProducting && defenseData.endTime < now) {
					sharedFactory.NotifyCompleteDefenseLevelUp(defenseData.level
					                                           + (factoryLvup.addLvUpValue ? 1 : 0));
				}

				// Yields once per pass, so each check runs at most once per 0.1 s.
				yield return rt;
			}
		}
	}
}
