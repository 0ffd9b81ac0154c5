/*
 * Runs the home screen's secondary menu, a grid of buttons that are each tagged with a
 * HomeButtonType and opened or closed by toggling this object. Awake builds the type-to-button
 * lookup and wires the background sprite, the close button and the device back key to the close
 * action. It also wires every button to onBtClick, which dispatches by type to in-game screens, an
 * HTML window, an external-browser confirmation or a backup prompt. The back handler is pushed
 * onto BackObserver's stack in OnEnable and popped in OnDisable, so those two must stay paired.
 */
using UnityEngine;
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using Gui;
using Gui.home;
using Share;

namespace Gui
{
	public class HomeOtherMenu : MonoBehaviour
	{
		public const int LARGE_HEIGHT = 1130;
		public const int SMALL_HEIGHT = 860;

		[SerializeField]
		private UISprite backSprite;
		[SerializeField]
		private UISprite menuSprite;
		[SerializeField]
		private UIButton closeBt;
		[SerializeField]
		private UIGrid grid;

		/// <summary>
		/// Built lazily on the first getButton call and never rebuilt, so buttons added to the grid
		/// later are not found.
		/// </summary>
		private Dictionary<HomeButtonType, HomeBtSub> keyToButtons;

		private BackNotifier backNotifier;

		private GameObject alertObj;

		public HomeBtSub getButton(HomeButtonType type)
		{
			if (keyToButtons == null) {
				// Includes inactive children, so hidden buttons are still found; ToDictionary
				// throws if two children share a HomeButtonType, so each type must appear at most
				// once.
				keyToButtons = grid.GetComponentsInChildren<HomeBtSub>(true).ToDictionary(a => a.HomeButtonType, a => a);
			}
			HomeBtSub btsub;
			// A type with no button leaves btsub null, which callers check for.
			keyToButtons.TryGetValue(type, out btsub);
			return btsub;
		}

		public void setIconBatch(HomeButtonType key, int value)
		{
			HomeBtSub button = getButton(key);
			if (button != null) {
				button.ReceivedNum = value;
			}
		}

		public void show(bool b = true)
		{
			this.gameObject.SetActive(b);
		}

		public void hide()
		{
			show(false);
		}
			
		#region Unity method

		private void Awake()
		{
			// Cached so that Update can test each frame whether the alert window is open.
			alertObj = SingletonBase<GUI_TownB_AlertWindowEx> .Instance.gameObject;
			observeEvt();
			// Outside Android the achievement button is hidden, and the grid is re-laid out so the
			// panel height reflects one fewer visible button.
			if (Application.platform != RuntimePlatform.Android) {
				getButton(HomeButtonType.achievement).gameObject.SetActive(false);
				repositionGrid();
			}
		}
			
		private void Update()
		{
			// The background sprite, which also closes the menu when clicked, is hidden while an
			// alert window is showing.
			backSprite.gameObject.SetActive(!alertObj.activeSelf);
		}

		private void OnEnable()
		{
			repositionGrid();
			BackObserver.config.Push(backNotifier);
		}

		private void OnDisable()
		{
			BackObserver.config.Pop();
		}

		#endregion

		#region private method

		private void observeEvt()
		{
			backNotifier = new BackNotifier(() => {
				ShareAction.instance.GameAction(Share.ACTION.CLOSE, null);
				this.hide();
			}, false, 0.5f);
			UIEventListener.Get(backSprite.gameObject).onClick += a => {
				ShareAction.instance.GameAction(Share.ACTION.CLOSE, null);
				this.hide();
			};
			UIEventListener.Get(closeBt.gameObject).onClick += goBtn => {
				ShareAction.instance.GameAction(Share.ACTION.CLOSE, null);
				this.hide();
			};


			Array array = Enum.GetValues(typeof(HomeButtonType));
			for (int i = 0; i < array.Length; i++) {
				HomeButtonType key = (HomeButtonType)array.GetValue(i);
				HomeBtSub button = getButton(key);
				if (button == null) {
					continue;
				}
				// button is declared inside the loop, so each handler captures its own button
				// rather than the last one.
				UIEventListener.Get(button.gameObject).onClick += sender => {
					onBtClick(button);
				};
			}
		}

		private void onBtClick(HomeBtSub sender)
		{
			GUI_TownB_MainContentController contetnCtrl = SingletonBase<GUI_TownB_MainContentController>.Instance;
			GUI_TownB_AlertBasic basicAlert = SingletonBase<GUI_TownB_AlertWindowEx> .Instance.realContents.alertBasicC;
			// Types without a case fall to default and show a not-implemented alert.
			switch (sender.HomeButtonType) {
			default:
				basicAlert.show("未実装", "まだ実装されていない機能です。", null);
				break;
			case HomeButtonType.option:
				contetnCtrl.Open<GUI_TownB_Option>();
				break;
			case HomeButtonType.confirmJewel:
				contetnCtrl.getContents<GUI_TownB_JewelCheck>().showDisplay();
				break;
			case HomeButtonType.castleInfo:
				contetnCtrl.Open<GUI_TownB_KingdomInfo>();
				break;
			case HomeButtonType.friend:
				contetnCtrl.getContents<GUI_TownB_Friend>().showFriend();
				break;
			case HomeButtonType.copyright:
			case HomeButtonType.credit:
			case HomeButtonType.help:
				HomeButtonAttribute attr = HomeButtonAttribute.GetAttr(sender.HomeButtonType);
				string url = SingletonBase<Home>.Instance.GetUrl(sender.HomeButtonType);
				SingletonBase<GUI_TownB_FullHtmlWindow> .Instance.show(attr.Name, url, null);
				break;
			case HomeButtonType.terms:
			case HomeButtonType.contact:
			case HomeButtonType.recommend:
				externalBrowser(sender.HomeButtonType);
				break;
			case HomeButtonType.achievement:
				if (!SELDANOR.Achievement.Initialized) {
					SELDANOR.Achievement.InitSync(this);
				}
				SELDANOR.Achievement.ShowUI();
				break;
			case HomeButtonType.backup:
				confirmBackup();
				break;
			}
		}

		private void externalBrowser(HomeButtonType type)
		{
			string url = SingletonBase<Home>.Instance.GetUrl(type);

			// The message is a fixed header, then one type-specific line for contact, recommend or
			// terms, then a closing question.
			StringBuilder sb = new StringBuilder("外部サイトを表示します。\n");
			switch (type) {
			case HomeButtonType.contact:
				sb.AppendLine("velmeren サポートページを\nブラウザで開きます。");
				break;
			case HomeButtonType.recommend:
				sb.AppendLine("velmerenのおすすめアプリ\n紹介ページをブラウザで開きます。");
				break;
			case HomeButtonType.terms:
				sb.AppendLine("利用規約のページをブラウザで開きます。");
				break;
			}
			sb.Append("よろしいですか？");

			GUI_TownB_AlertConfirmBasic ac = SingletonBase<GUI_TownB_AlertWindowEx> .Instance.realContents.alertConfirmBasic;
			ac.show("外部サイトの表示", sb.ToString(), "表示する", "表示しない", 
			        () => {
				if (!string.IsNullOrEmpty(url)) {
					Application.OpenURL(url);
					// User actions are disabled around leaving the app and re-enabled 0.2 seconds
					// later through GUI_Wait.
					GUI_UserActionEventSetting.SetUseAction(false);
					SingletonBase<GUI_Wait>.Instance.WaitForSeconds(() => GUI_UserActionEventSetting.SetUseAction(true), 0.2f);
				}
			}, null);
		}

		private void confirmBackup()
		{
			string url = SingletonBase<Home>.Instance.GetUrl(HomeButtonType.backup);
			// Registered players only get an informational alert with the positive and back
			// buttons turned off; others get the backup confirmation, which opens the URL only on
			// a positive result and a non-empty URL.
			if (SharePlayerDB.Instance.IsRegisted_BRIDGE()) {
				var basic = SingletonBase<GUI_TownB_AlertWindowEx> .Instance.realContents.alertBasicC;
				basic.isVisiblePositive = false;
				basic.basicWindow.isActiveBackButton = false;
				basic.show("BRIDGEに登録済み", "BRIDGEに登録済みです。データはバックアップされています。", null);
			}
			else {
				AlertConfirmBackup ac = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBackup;
				ac.show(result => {
					if (result) {
						if (!string.IsNullOrEmpty(url)) {
							Application.OpenURL(url);
						}
					}
				});
			}
		}

		private void repositionGrid()
		{
			Transform t = grid.transform;
			int count = t.childCount;
			int activeCount = 0;
			for (int i = 0; i < count; i++) {
				if (t.GetChild(i).gameObject.activeSelf) {
					activeCount++;
				}
			}
			// Three full rows is the threshold: with maxPerLine 4, up to 12 visible buttons keep
			// SMALL_HEIGHT 860, and 13 switch to LARGE_HEIGHT 1130.
			if ((grid.maxPerLine * 3) < activeCount) {
				menuSprite.height = LARGE_HEIGHT;
			} else {
				menuSprite.height = SMALL_HEIGHT;
			}
			// Called from Awake and OnEnable, so the height and layout follow whichever children
			// are active at that moment.
			grid.Reposition();

		}
		#endregion
	}
}
