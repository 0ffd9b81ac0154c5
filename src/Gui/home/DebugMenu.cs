/*
 * Builds a toggle-driven debug panel for the town screen. Each DebugCommand carries a Command;
 * cmdMap indexes them by command on first use, and onToggle, registered on every toggle in Start,
 * runs per-command effects such as moving the bonus NPC's end time or setting VS medals. Action
 * commands switch themselves back off after 0.2 s while home buttons are locked. While active, the
 * panel keeps a back-key handler that hides it; on disable it pops that handler, shows the login
 * bonus if ticked plus at most one ticked dialog preview, then clears those toggles.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ShareTime = Share.ShareTime;

namespace Gui.home
{
	/// <summary>
	/// タウンのデバッグメニュー.
	/// </summary>
	public class DebugMenu : MonoBehaviour
	{
		/// <summary>
		/// action entries fire once when switched on and then reset themselves; toggle entries keep
		/// their on or off state.
		/// </summary>
		public enum CommandType {
			action,
			toggle,
		}

		public enum Command {
			[CommandAttribute("WebSocketを使う", CommandType.toggle)] webSocket,
			[CommandAttribute("ボーナスボタンを表示", CommandType.toggle)] showBtBonus,
			[CommandAttribute("5秒後にボーナスを終わらす", CommandType.action)] endBonusFewLater,
			[CommandAttribute("ボーナスをすぐに終わらす", CommandType.action)] endBonusImmediate,
			[CommandAttribute("ログインボーナスを表示", CommandType.toggle)] showLoginBonus,
			[CommandAttribute("VSメダルの所持数を0枚にする", CommandType.action)] setVsMedalStoreZero,
			[CommandAttribute("VSメダルの所持数を1枚にする", CommandType.action)] setVsMedalStoreOne,
			[CommandAttribute("VSメダルの所持数を2枚にする", CommandType.action)] setVsMedalStoreTwo,
			[CommandAttribute("VSメダルの所持数を3枚にする", CommandType.action)] setVsMedalStoreThree,
			[CommandAttribute("動画撮影設定ダイアログを表示", CommandType.toggle)] showConfirmLobiRecPremission,
			[CommandAttribute("動画投稿ダイアログを表示", CommandType.toggle)] showConfirmPostMovie,
			[CommandAttribute("動画閲覧確認ダイアログを表示", CommandType.toggle)] showConfirmViewMoviews,
		}

		/// <summary>
		/// デバッグ項目の表示名と種類を指定する属性
		/// </summary>
		public class CommandAttribute : System.Attribute {
			public CommandAttribute(string title, CommandType command) {
				this.title = title;
				this.command = command;
			}
			public string title { get; private set; }
			public CommandType command { get; private set; }
			/// <summary>
			/// Finds the enum field by name through reflection and returns its CommandAttribute, or
			/// null when the field has none; an undefined value gives a null name, which GetField
			/// rejects.
			/// </summary>
			public static CommandAttribute GetAttr(Command key) {
				System.Type type = key.GetType();
				string name = System.Enum.GetName(type, key);
				return System.Attribute.GetCustomAttribute( type.GetField(name), typeof(CommandAttribute) ) as CommandAttribute;
			}
		}

		[SerializeField] private UIGrid			layoutObj;
		[SerializeField] private DebugCommand[]	commands;
		[SerializeField] private UISprite		closeButton;
		[SerializeField] private UIButton		enterButton;

		private BackNotifier backBackNotifier;

		/// <summary>
		/// Built lazily on first access; ToDictionary throws on two DebugCommands with the same
		/// command, and indexing a command that has no DebugCommand throws KeyNotFoundException.
		/// </summary>
		private Dictionary<Command, DebugCommand> cmdMap {
			get {
				if (_cmdMap == null)
					_cmdMap = commands.ToDictionary(	key => key.command, 
					                         			value => value);
				return _cmdMap;
			}
		}
		private Dictionary<Command, DebugCommand> _cmdMap;

		/// <summary>
		/// Only changes activation, which drives OnEnable/OnDisable and so the back-handler push,
		/// pop and dialog launches.
		/// </summary>
		public void show(bool isFlag = true) {
			gameObject.SetActive(isFlag);
		}

		public void hide() {
			show(false);
		}

// --- UNITY FUNCTION ---
		private void Awake() {
			// Created once and reused for every push in OnEnable.
			backBackNotifier = new BackNotifier(
				() => hide(),
				false
			);
		}
		private void Start() {
			observeEvt();
		}

		private void OnEnable() {
			// Resyncs the bonus toggle with the bonus button's visibility each time the menu
			// opens.
			cmdMap[Command.showBtBonus].Value = SingletonBase<Home>.Instance.homeMainUI.baBonus.isShow;
			BackObserver.config.Push( backBackNotifier );
		}

		/// <summary>
		/// Every way of closing (close, enter, back key) ends here, matching the Push in OnEnable.
		/// </summary>
		private void OnDisable() {
			BackObserver.config.Pop();
			// Cleared before showing, so the login bonus appears once per close.
			if( cmdMap[Command.showLoginBonus].Value ){
				cmdMap[Command.showLoginBonus].Value = false;
				SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertLoginBonus.show(
					SingletonBase<HomeSampleScript>.Instance.dummyData.LoginBonusInfo,
					onClosed : () => {
						Debug.Log("Close");
					}
				);
			}
			// Only the first ticked of these three dialogs is shown, but all three are reset
			// below.
			if( cmdMap[Command.showConfirmLobiRecPremission].Value ){
				SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmPermissionForLobiRec.show(
					callBack : (a) => {
						Debug.Log("isOn is " + a);
					}
				);
			}
			else if( cmdMap[Command.showConfirmPostMovie].Value ){
				SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmMini.postPlayMovie(
					completion : (isPost) => {
						Debug.Log("isPost is " + isPost);
					}
				);
			}
			else if( cmdMap[Command.showConfirmViewMoviews].Value ){
				SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmMini.showPlayMovies(
					completion : (isView) => {
						Debug.Log("isView is " + isView);
					}
				);
			}
			cmdMap[Command.showConfirmLobiRecPremission].Value = false;
			cmdMap[Command.showConfirmPostMovie].Value = false;
			cmdMap[Command.showConfirmViewMoviews].Value = false;
		}

// --- PRIVATE FUNCTION ---
		private void observeEvt(){
			// メニューを閉じる
			UIEventListener.Get( closeButton.gameObject ).onClick += (a) => {
				// Closing only deactivates; toggle effects were applied as they changed, and
				// dialogs wait for OnDisable.
				gameObject.SetActive( false );
			};
			UIEventListener.Get( enterButton.gameObject ).onClick += (a) => {
				gameObject.SetActive( false );
			};
			// すべてのトグルボタンの押下時イベントをまとめて登録
			foreach( var button in commands ){
				// Each DebugCommand needs a UIToggle on its own GameObject, or this line throws.
				button.GetComponent<UIToggle>().onChange.Add( new EventDelegate(onToggle) );
			}
		}

		/// <summary>
		/// トグルが変更された時の処理
		/// </summary>
		private void onToggle() {
			// UIToggle.current tells the shared handler which toggle changed.
			UIToggle toggle = UIToggle.current;
			var cmd = toggle.GetComponent<DebugCommand>();

			// ボタンが押された時だけ行う処理
			if( cmd.type == CommandType.action ){
				// The delayed reset to false re-enters onToggle, and this check makes that call
				// return at once.
				if( !toggle.value ){ return; } // オンになった時だけ行う処理
				// The delayed block turns the toggle off after 0.2 s. The lock flag is set true
				// here and false after the delay, so it does not go back to any earlier value.
				Root.Instance.homeUI.isLockHomeButtons = true;
				SingletonBase<GUI_Wait>.Instance.WaitForSeconds( a : () => {
					Root.Instance.homeUI.isLockHomeButtons = false;
					toggle.value = false;
				}, t : 0.2f);
			}

			// コマンドごとの処理
			Share.BonusNpcData bonusNpcData = null;
			// Action commands run here on switch-on, before the delayed reset; toggle commands not
			// listed only store their state for OnDisable.
			switch( cmd.command ){
				case Command.showBtBonus:
					// While the bonus info is open, the toggle is forced off and the button is
					// left as is.
					if( SingletonBase<Home>.Instance.homeMainUI.baBonus.isShowInfo ) {
						toggle.value = false;
						return;
					}
					SingletonBase<Home>.Instance.homeMainUI.baBonus.showBonusButton(toggle.value);
					break;

				case Command.endBonusFewLater:
					// Requires a HomeSampleScript instance; with no dummy bonus data nothing
					// changes.
					bonusNpcData = SingletonBase<HomeSampleScript>.Instance.dummyData.BonusNpcData;
					if( bonusNpcData != null ){
						bonusNpcData.endTime = ShareTime.current.AddSeconds(5);
					}
					break;
				case Command.endBonusImmediate:
					bonusNpcData = SingletonBase<HomeSampleScript>.Instance.dummyData.BonusNpcData;
					if( bonusNpcData != null ){
						bonusNpcData.endTime = ShareTime.current;
					}
					break;

				case Command.setVsMedalStoreZero:
					SharePlayerDB.current.GetPlayerData().SetVsMedal(0);
					break;
				case Command.setVsMedalStoreOne:
					SharePlayerDB.current.GetPlayerData().SetVsMedal(1);
					break;
				case Command.setVsMedalStoreTwo:
					SharePlayerDB.current.GetPlayerData().SetVsMedal(2);
					break;
				case Command.setVsMedalStoreThree:
					SharePlayerDB.current.GetPlayerData().SetVsMedal(3);
					break;
			}
		}
	}
}
