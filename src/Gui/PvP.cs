/*
 * Swaps the PvP screen in for the home main UI: showing it turns on the header background, hides
 * the menu button and the home main UI, and reloads the event banner. Awake starts the async
 * background load, anchors the panel to the UI root, hides the banner and attaches every click
 * handler once through observeEvt. The back notifier is pushed while the object is enabled and
 * popped when it is disabled, and banner data is released on disable and on destroy. The defense
 * button checks the player's VS medals before opening opponent search, and offers the shop or a
 * ticket when none remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Gui
{
	/// <summary>
	/// Pvpメイン画面
	/// </summary>
	[PrefabPath("GUI/PvP/Pvp")]
	public class PvP : SingletonBase<PvP>
	{
		[SerializeField]
		private UITexture bgTex;
		[SerializeField]
		private UISprite bannerSp;
		[SerializeField]
		private HomeBtSub[] homeBtSubs;
		[SerializeField]
		private UIButton defenseBt;
		[SerializeField]
		private UIButton backBt;

		public UIButton DefenseButton{ get { return defenseBt;}}
		/// <summary>The player search button (its click searches the opponents), that CityMain's tutorial points at.</summary>
		public UIButton mBtnSearchPlayer { get { return defenseBt; } }
		/// <summary>show() sets the screen up at once, so Home's wait after it ends at once.</summary>
		public bool _isFinishInitialize { get { return true; } }

		private Share.BannerData bannerInfo;
		private BackNotifier backNotifier;

		private bool pendingState;
		public bool IsPendingState {get{return pendingState;}private set{pendingState = value;}}

		/// <summary>
		/// 表示/非表示
		/// </summary>
		public void show(bool isShow = true)
		{
			this.gameObject.SetActive(isShow);

			// Each header part is switched opposite to the PvP screen, so hiding the screen
			// restores the home menu button and main UI.
			var header = SingletonBase<Home>.Instance.homeHeaderUI;
			header.headerBg.SetActive(isShow);
			header.menuButtonObj.gameObject.SetActive(!isShow);

			SingletonBase<Home>.Instance.homeMainUI.gameObject.SetActive(!isShow);

			if(isShow)
			{
				updateBanner();
			}
		}

		public void hide()
		{
			show(false);
		}

		/// <summary>
		/// ボタン取得
		/// </summary>
		public HomeBtSub getButton(HomeButtonType type)
		{
			return homeBtSubs.FirstOrDefault(ba=>ba.HomeButtonType == type);
		}

		/// <summary>
		/// 告知表示更新
		/// </summary>
		public void updateBanner()
		{
			// StartCoroutine cannot run on an inactive object, so the refresh is skipped until
			// show makes the screen active.
			if(!this.gameObject.activeInHierarchy)
			{
				return;
			}

			// The old banner is released and hidden before the new request, and the callback also
			// stores a null result, so a failed fetch leaves no banner at all.
			if(bannerInfo != null ) { bannerInfo.Dispose(); }
			bannerSp.gameObject.SetActive(false);

			var task = SharePvp.Instance.GetBannerAsync((data) =>
			                                      {
				bannerInfo = data;
				if(data == null) { return; }
				bannerSp.gameObject.SetActive(true);
				// A banner with no HTML body is shown but its button is disabled, since the click
				// handler opens that body.
				bannerSp.GetComponent<UIButton>().isEnabled = !string.IsNullOrEmpty(data.htmlBody);
				bannerSp.atlas.spriteMaterial.mainTexture = data.texture;
			});
			
			StartCoroutine(task);
		}

		// 初期化
		protected override void Awake()
		{
			StartCoroutine(initBg());

			// Anchoring all four sides to the UI root stretches the panel to the full UI area.
			var ui = Root.Instance.uiRoot.GetComponent<UIPanel>().transform;
			var panel = this.GetComponent<UIPanel>();
			panel.leftAnchor.target = ui;
			panel.rightAnchor.target = ui;
			panel.bottomAnchor.target = ui;
			panel.topAnchor.target = ui;
			
			Root.CopyAtlas(bannerSp);
			bannerSp.gameObject.SetActive(false);
			
			observeEvt();
		}

		void OnEnable()
		{
			BackObserver.config.Push(backNotifier);
		}
		
		void OnDisable()
		{
			// This pop pairs with the push in OnEnable, so every enable and disable must stay
			// balanced.
			BackObserver.config.Pop();

			disposeBanner();
		}

		void OnDestroy()
		{
			disposeBanner();
			bgTex.material.mainTexture = null;
		}
		
		/// <summary>
		/// 背景の初期化
		/// </summary>
		IEnumerator initBg()
		{
			var url = "GUI/Pvp/img_bg";
			var req = Resources.LoadAsync(url, typeof(Texture));
			{
				yield return req;

				// The background is sized to the screen in pixels only after the load finishes.
				bgTex.width = Screen.width;
				bgTex.height = Screen.height;
				bgTex.mainTexture = req.asset as Texture;
			}
		}
		
		/// <summary>
		/// イベントの観測開始
		/// </summary>
		void observeEvt()
		{
			backNotifier = new BackNotifier(()=>{
				ShareAction.Instance.GameAction(Share.ACTION.BACK_TOWN, null);
				hide();
			}, false, 0.5f);

			//告知
			UIEventListener.Get(bannerSp.gameObject).onClick += delegate(GameObject go)
			{
				SingletonBase<GUI_TownB_FullHtmlWindow>.Instance.show("イベント情報", bannerInfo.htmlBody, null);
			};
			
			//閉じる
			UIEventListener.Get(backBt.gameObject).onClick += delegate(GameObject go)
			{
				hide();
			};
			
			//ディフェンスパーティ編成
			UIEventListener.Get(defenseBt.gameObject).onClick += delegate (GameObject go)
			{
				var root = SingletonBase<GUI_TownB_MainContentController>.Instance;
				var svData = SharePlayerDB.Instance.GetPlayerData();
				// Medals at zero or below lead to the purchase or ticket flow instead of the
				// search.
				if(svData.VsMedal <= 0)
				{
					var vsTicket = ShareItemDB.Instance.GetVsMedalTicketStore();
					if(vsTicket.count == 0)//見つからない
					{
						var alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBasic;
						// The alert does not close itself on a press, so each callback closes it:
						// cancel at once, the shop choice when the fade-out ends.
						alert.IsCloseWhenButtonDown = false;
						alert.show("VSメダルが足りません","対戦相手を探すにはVSメダルが必要です。\nVSメダルを購入しますか？",
						           "ショップで購入","やめる",
						           () => { 
							root.getContents<GUI_TownB_ShopList>().showList(Share.SHOP_TYPE.VS_MEDAL);
							root.fade.fadeoutEvtAtOnce += ()=>{ alert.hide(); }; 
						},
						           () => { alert.hide(); });
					}
					else
					{
						var ticketInfo = ShareItemDB.Instance.GetTicketInfoByNo(vsTicket.ItemNo);
						var alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
						// Once the ticket has restored medals, the callback opens opponent
						// selection.
						alert.showRecoverVsMedal(ticketInfo, () => {
							root.getContents<SelectPvpPlayer>().showPvpPlayer();
						});
					}
				}
				else
				{
					root.getContents<SelectPvpPlayer>().showPvpPlayer();
				}
			};

			//PVP対戦設定
			foreach(var ho in homeBtSubs)
			{
				// The loop value is copied into a local, so each handler keeps its own button
				// rather than a shared loop variable.
				var btn = ho;
				var root = SingletonBase<GUI_TownB_MainContentController>.Instance;
				UIEventListener.Get(btn.gameObject).onClick += delegate (GameObject go) 
				{
					// Button types not listed here do nothing when clicked.
					switch(btn.HomeButtonType)
					{
					case HomeButtonType.pvpHistory://対戦履歴
						root.getContents<GUI_TownB_Versus_History>().showHistory();
						break;
					case HomeButtonType.pvpRanking://ランキング
						root.getContents<GUI_TownB_Ranking>().showRanking();
						break;
					case HomeButtonType.pvpReward://報酬
						root.getContents<GUI_TownB_Reward>().showReward(GUI_TownB_Reward.RewardType.vsPoint);
						break;
					case HomeButtonType.editParty://編成
						root.Open<GUI_TownB_EditParty>();
						break;
					case HomeButtonType.defenseEdit://ディフェンスパーティ
						root.Open<GUI_TownB_EditDefense>();
						break;
					}
				};
			}
		}

		/// <summary>
		/// Banner情報を破棄
		/// </summary>
		void disposeBanner()
		{
			if(bannerInfo != null)
			{
				bannerInfo.Dispose();
			}
			// Unused assets are unloaded after the banner is disposed, and the field is cleared so
			// a second call does not dispose it again.
			Resources.UnloadUnusedAssets();
			bannerInfo = null;
		}
	}
}
