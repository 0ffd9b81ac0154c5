/*
 * Runs the exploration screen as a singleton that owns its sub-screens. ChildAwake creates the
 * spot list, party select, helper select, party confirm, start animation and clear-bonus window
 * once, as children, and wires their buttons back into this class, so ChildAwake must run before
 * any Show. Show fades the town out, hides the home UI and starts the spot list, and Hide reverses
 * that. Global input is switched off while a sub-screen or server request is pending and back on
 * when it ends. The back key goes to whichever sub-screen is open on top.
 */
namespace Gui {
	using UnityEngine;
	using Share;
	
	/// <summary>
	/// 探索本体
	/// </summary>
	[PrefabPath("GUI/Explore/Explore")]
	public class Explore : SingletonMonoBehaviour<Explore> {
		public const bool DebugLogMode = false;
		
		/// <summary>
		/// Each prefab below is instantiated once, as a child of this object, in ChildAwake; the
		/// component fields that follow come from those instances.
		/// </summary>
		[SerializeField]
		private GameObject explorePrefab;
		
		[SerializeField]
		private GameObject explorePartySelectPrefab;
		
		[SerializeField]
		private GameObject exploreHelperSelectPrefab;
		
		[SerializeField]
		private GameObject explorePartySelectConfirmPrefab;
		
		[SerializeField]
		private GameObject exploreStartAnimationPrefab;
		
		[SerializeField]
		private GameObject exploreClearBonusWindowPrefab;
		
		private ExploreSelect exploreSelect;
		
		private ExplorePartySelect explorePartySelect;
		
		private ExploreHelperSelect exploreHelperSelect;
		
		private ExplorePartySelectConfirm explorePartySelectConfirm;
		
		private ExploreStartAnimation exploreStartAnimation;
		
		private ExploreClearBonusWindow exploreClearBonusWindow;
		
		/// <summary>
		/// Loaded again on every Show and reused when the spot list is rebuilt after the tutorial
		/// request.
		/// </summary>
		private ExploreData exploreData;
		
		/// <summary>
		/// Replaced after a successful tutorial-done request, so its tutorial flag is read again
		/// the next time the party select closes.
		/// </summary>
		private Share.ExploreInfoData exploreInfoData;
		
		/// <summary>
		/// The spot last chosen in the list; the party confirm and helper select screens are fed
		/// from this field rather than from an argument.
		/// </summary>
		private Share.ExploreListData selectedExploreListData;
		
		/// <summary>
		/// The last accepted helper picks, passed along with the spot whenever the party confirm
		/// screen opens.
		/// </summary>
		private Share.ExploreHelperTroopsData[] selectedExploreHelperTroopsData;
		
		/// <summary>
		/// Pushed onto the back-key stack by Show and popped by Hide, so the two calls must stay
		/// paired.
		/// </summary>
		private BackNotifier backNotifier;
		
		/// <summary>
		/// 選択画面が開いているか
		/// </summary>
		/// <value><c>true</c> if this instance is select screen; otherwise, <c>false</c>.</value>

		public bool isSelectScreen {
			get {
				// activeInHierarchy is also false when this object or a parent is inactive, not
				// only when the list itself is hidden.
				return this.exploreSelect.gameObject.activeInHierarchy;
			}
		}
		
		protected override void ChildAwake() {
			this.backNotifier = new BackNotifier(new System.Action(this.OnTapBackKey), false);
			
			// The spot list's accept, party and back-home buttons lead to the party confirm, the
			// party select and Hide.
			var exploreSelectObj = NGUITools.AddChild(this.gameObject, this.explorePrefab);
			this.exploreSelect = exploreSelectObj.GetComponent<ExploreSelect>();
			this.exploreSelect.onClickAcceptButton = this.OnSelectExploreSpot;
			this.exploreSelect.onClickPartyButton = this.ShowExplorePartySelect;
			this.exploreSelect.onClickBackHomeButton = this.OnClickBackHomeButton;
			
			var selectExplorePartyObj = NGUITools.AddChild(this.gameObject, this.explorePartySelectPrefab);
			this.explorePartySelect = selectExplorePartyObj.GetComponent<ExplorePartySelect>();
			
			// Helper select's back button only restores input; its accept stores the picks and
			// reopens the confirm screen.
			var exploreHelperSelectObj = NGUITools.AddChild(this.gameObject, this.exploreHelperSelectPrefab);
			this.exploreHelperSelect = exploreHelperSelectObj.GetComponent<ExploreHelperSelect>();
			this.exploreHelperSelect.onClickBackButton = this.OnClickExploreHelperSelectBackButton;
			this.exploreHelperSelect.onClickAcceptButton = this.OnClickExploreHelperSelectAcceptButton;
			
			var selectExplorePartyConfirmObj = NGUITools.AddChild(this.gameObject, this.explorePartySelectConfirmPrefab);
			this.explorePartySelectConfirm = selectExplorePartyConfirmObj.GetComponent<ExplorePartySelectConfirm>();
			// The confirm screen's next-party button lands in OnSelectExploreParty, which
			// re-enables input and rebuilds the lists.
			this.explorePartySelectConfirm.onClickNextPartyButton = this.OnSelectExploreParty;
			this.explorePartySelectConfirm.onClickCancelButton = this.OnClickExplorePartySelectConfirmCancelButton;
			
			var exploreStartAnimationObj = NGUITools.AddChild(this.gameObject, this.exploreStartAnimationPrefab);
			this.exploreStartAnimation = exploreStartAnimationObj.GetComponent<ExploreStartAnimation>();
			
			var clearBonusObj = NGUITools.AddChild(this.gameObject, this.exploreClearBonusWindowPrefab);
			this.exploreClearBonusWindow = clearBonusObj.GetComponent<ExploreClearBonusWindow>();
		}
		
		/// <summary>
		/// 探索開始画面を表示する
		/// </summary>
		/// <param name="exploreInfoData">探索情報</param>
		public void Show(Share.ExploreInfoData exploreInfoData = null) {
			BackObserver.config.Push(this.backNotifier);
			
			// Data is read again on every open, so a reopened screen shows the database's current
			// state.
			this.exploreData = ShareExploreDB.Instance.GetExploreData();
			this.exploreInfoData = ShareExploreDB.Instance.GetExploreInfo();
			
			var townBFade = SingletonBase<GUI_TownB_Fade>.Instance;
			// The home UI is swapped out only after the 0.2 s fade-out has covered the screen.
			townBFade.fadeout(0.2f, () => {
				// ホームのUIを非表示
				SingletonBase<Home>.Instance.homeMainUI.gameObject.SetActive(false);
				SingletonBase<Home>.Instance.homeSubMenu.gameObject.SetActive(false);
				
				this.exploreSelect.StartSelect(this.exploreInfoData, exploreData);
				
				// Fade-in waits in two stages: first until the spot list reports ready, then until
				// the frame rate settles; only then does it take 0.2 s to reveal the list.
				SingletonBase<GUI_Wait>.Instance.WaitForCondition(() => {
					SingletonBase<GUI_Wait>.Instance.WaitForFramerateStable(() => {
						townBFade.fadeIn(0.2f, null);
					}, true);
				}, () => this.exploreSelect.ready);
			});
		}
		
		/// <summary>
		/// 探索開始画面を非表示にする
		/// </summary>
		public void Hide() {
			// ホームのUIを表示
			SingletonBase<Home>.Instance.homeMainUI.gameObject.SetActive(true);
			SingletonBase<Home>.Instance.homeSubMenu.gameObject.SetActive(true);
			
			// Balances the Push made in Show.
			BackObserver.config.Pop();
			
			this.exploreSelect.gameObject.SetActive(false);
			// Input is turned back on here because spot selection or a sub-screen may have left it
			// blocked.
			GUI_UserActionEventSetting.SetUseAction(true);
			
			this.explorePartySelect.gameObject.SetActive(false);
			
			this.HideExplorePartySelectConfirm();
		}
		
		/// <summary>
		/// スポット選択を完了した
		/// </summary>
		/// <param name="selectedExploreSpotData">スポットの探索情報</param>
		public void OnSelectExploreSpot(Share.ExploreListData selectedExploreSpotData) {
			this.selectedExploreListData = selectedExploreSpotData;
			this.ShowExplorePartySelectConfirm();
			
			// Input stays blocked until the confirm screen's cancel or OnSelectExploreParty turns
			// it back on.
			GUI_UserActionEventSetting.SetUseAction(false);
		}
		
		private void StartSupportExplore(Share.ExploreListData exploreListData) {
			ShareExploreDB.Instance.StartExploreAsync(exploreListData, exploreListData.idx, (execTime, retExploreServerResultCode, retServerResultCode) => {
				SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
				// Both the explore code and the server code must report success; otherwise only
				// the communicating indicator is hidden and no animation plays.
				if(retExploreServerResultCode == Share.SERVER_EXPLORE_CODE.SUCCESS && retServerResultCode == Share.SERVER_CODE.OK) {
					GUI_UserActionEventSetting.SetUseAction(false);
					PlayExplroeAnimation(() => this.OnSelectExploreParty());
				}
			});
		}
		
		/// <summary>
		/// 戻るボタンを押した
		/// </summary>
		public void OnClickBackHomeButton() {
			this.Hide();
		}
		
		private void ShowExploreHelperSelect(bool isFirst = true) {
			// The second argument tells the helper select whether the chosen spot is a SECRET one.
			this.exploreHelperSelect.Show(isFirst, this.selectedExploreListData.exploreType == Share.EXPLORE_TYPE.SECRET);
		}
		
		private void OnClickExploreHelperSelectBackButton() {
			this.exploreHelperSelect.Hide();
			GUI_UserActionEventSetting.SetUseAction(true);
		}
		
		private void OnClickExploreHelperSelectAcceptButton(Share.ExploreHelperTroopsData[] troopsData) {
			this.selectedExploreHelperTroopsData = troopsData;
			this.exploreHelperSelect.Hide();
			this.ShowExplorePartySelectConfirm();
		}
		
		private void ShowExplorePartySelect() {
			GUI_UserActionEventSetting.SetUseAction(false);
			
			// Opened with troopType -1 and no spot. The last argument is true only while the
			// secret tutorial is unread, which is the same flag that decides below whether the
			// SPOT tutorial runs after closing.
			this.explorePartySelect.Show(-1, null, () => {
				GUI_UserActionEventSetting.SetUseAction(true);
				
				if(!this.exploreInfoData.isReadSecretTutorial) {
					this.ShowTutorial(EXPLORE_TUTORIAL.SPOT, () => {
						// Input stays blocked during the tutorial-done request and is re-enabled
						// when it answers; the list is rebuilt only on success.
						GUI_UserActionEventSetting.SetUseAction(false);
						SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
						ShareExploreDB.Instance.SetExploreTutorialDoneAsync(Share.EXPLORE_TYPE.NORMAL, (retServerResultCode, retServerDataCode) => {
							SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
							GUI_UserActionEventSetting.SetUseAction(true);
							if (retServerResultCode == Share.SERVER_EXPLORE_CODE.SUCCESS && retServerDataCode == Share.SERVER_CODE.OK) {
								// On success the info is reloaded and the spot list restarted with
								// it. On failure the old info stays, so the tutorial runs again on
								// the next close.
								exploreInfoData = ShareExploreDB.Instance.GetExploreInfo();
								this.exploreSelect.StartSelect(exploreInfoData, exploreData);
							}
						});
					});
				}
			}, !this.exploreInfoData.isReadSecretTutorial);
		}
		
		/// <summary>
		/// 編成チーム画面を表示する（他のシーンから呼ぶ用）
		/// </summary>
		/// <param name="troopType">推薦チームの番号</param>
		/// <param name="exploreListData">探索情報</param>
		/// <param name="onHideCallback">非表示にしたときのコールバック</param>
		public void ShowExplorePartySelect(int troopType, Share.ExploreListData exploreListData, System.Action onHideCallback = null) {
			// Unlike the private overload, this one leaves input blocking and the tutorial to the
			// caller.
			this.explorePartySelect.Show(troopType, exploreListData, onHideCallback);
		}
		
		private void ShowExplorePartySelectConfirm() {
			this.explorePartySelectConfirm.Show(this.selectedExploreListData, this.selectedExploreHelperTroopsData);
		}
		
		private void OnClickExplorePartySelectConfirmCancelButton() {
			GUI_UserActionEventSetting.SetUseAction(true);
		}
		
		private void HideExplorePartySelectConfirm() {
			this.explorePartySelectConfirm.Hide();
		}
		
		/// <summary>
		/// 探索リザルトを表示
		/// </summary>
		/// <param name="clearAreaId">クリアしたエリアID</param>
		/// <param name="exploreEndResult">リザルト情報</param>
		/// <param name="onFinishedCallback">終了時のコールバック</param>
		public void ShowExploreResult(int clearAreaId, Share.ExploreEndResult exploreEndResult, System.Action onFinishedCallback) {
			// The back key is off for the whole result screen and is switched back on in its
			// finish callback.
			BackObserver.config.enabled = false;
			
			// The result screen is created on demand the first time one is needed.
			if(Result.Instance == null) {
				Root.Instance.setupResult();
			}
			
			Result.Instance.StartExploreResult(exploreEndResult.battleResult, exploreEndResult.resultGrade, exploreEndResult.isExploreMode, exploreEndResult.resultComment, () => {
				BackObserver.config.enabled = true;
				
				// These checks run after any bonus window. Troop overflow is checked first, then
				// items, and either alert closes this screen through Hide. onFinishedCallback is
				// called only when neither store is over, and on that path it must be non-null.
				System.Action onCompleteCallback = () => {
					if(ShareTroopsDB.Instance.IsStoreOverTroopsData()) {
						var anchor = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertTroopsDataOver;
						anchor.showAlert(true, this.Hide);
					} else if(ShareItemDB.Instance.IsStoreOverItemData()) {
						var anchor = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertItemDataOver;
						anchor.showAlert(true, this.Hide);
					} else {
						onFinishedCallback();
					}
				};
				
				// Example: bonusJewel 0 skips the bonus window and goes straight to the storage
				// checks; bonusJewel 5 shows the window, and the checks run once it is accepted.
				if(exploreEndResult.bonusJewel > 0) {
					exploreClearBonusWindow.Show(clearAreaId, exploreEndResult.bonusJewel, exploreEndResult.totalHas, onCompleteCallback);
				} else {
					onCompleteCallback();
				}
			});
		}
		
		/// <summary>
		/// 選択チーム保存通信が終わってUIを更新できるか
		/// </summary>
		public void OnSelectExploreParty() {
			GUI_UserActionEventSetting.SetUseAction(true);
			this.exploreSelect.UpdateExploreCategoryList();
			this.exploreSelect.UpdateExploreList();
		}
		
		private void OnTapBackKey() {
			// The field is read instead of the tutorial property so that a back press never
			// creates the tutorial; while the tutorial is showing, the key does nothing.
			if(this.exploreTutorial != null && this.exploreTutorial.isShowing) {
				return;
			}
			
			// Only the topmost open sub-screen handles the key: party select first, then the
			// confirm screen, then the spot list closing an opened spot. When that last call
			// returns false, the key leads back home.
			if(this.explorePartySelect.gameObject.activeSelf) {
				this.explorePartySelect.OnTapBackKeyToCancel();
			}
			else if(this.explorePartySelectConfirm.gameObject.activeSelf) {
				this.explorePartySelectConfirm.OnTapBackKeyToCancel();
			}
			else if(this.exploreSelect.OnTapCloseExploreButton()) {
			}
			else {
				this.exploreSelect.OnTapBackKeyToBackHome();
			}
		}
		
		public void PlayExplroeAnimation(System.Action callback) {
			// Input is off for the whole start animation; the optional callback runs after input
			// is restored.
			GUI_UserActionEventSetting.SetUseAction(false);
			exploreStartAnimation.Play(() => {
				GUI_UserActionEventSetting.SetUseAction(true);
				if(null != callback) 
					callback();
			});
		}
		
		/// <summary>
		/// Saves the party to the server behind the communicating indicator and reports true only
		/// when both result codes are success; onClose may be null.
		/// </summary>
		public void checkCloseAsync(System.Action<bool> onClose) {
			SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
			ShareExploreDB.Instance.ApplyExplorePartyAsync((retExploreServerResultCode, retServerResultCode) => {
				SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
				if(null != onClose)
					onClose(retExploreServerResultCode == Share.SERVER_EXPLORE_CODE.SUCCESS && retServerResultCode == Share.SERVER_CODE.OK);
			});
		}
		
		#region Tutorial
		private ExploreTutorial exploreTutorial;
		[SerializeField]
		private GameObject exploreTutorialPrefab;
		
		public ExploreTutorial tutorial {
			get {
				// Created on first access and kept; later accesses reuse the same instance.
				if(this.exploreTutorial == null) {
					var newObj = NGUITools.AddChild(this.gameObject, this.exploreTutorialPrefab);
					this.exploreTutorial = newObj.GetComponent<ExploreTutorial>();
				}
				return this.exploreTutorial;
			}
		}
		
		public void ShowTutorial(EXPLORE_TUTORIAL type, System.Action callback = null) {
			tutorial.Show(type, callback);
		}
		#endregion
	}
}
