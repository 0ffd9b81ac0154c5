/*
 * Drives one spot entry in the exploration list. Set switches the layout by the spot's status
 * (unexplored banner, exploring progress, finished reward) and by its event state. While the spot
 * is exploring or has an event, Set restarts a once-a-second coroutine. Each tick refreshes the
 * time UI and calls Set again when exploration finishes or the event ends. Open and Close grow and
 * shrink the info panel and fire the callbacks that Open stored. The force-complete button spends
 * jewels through a confirm popup, which a tick closes if exploration finishes first.
 */
using System.Collections;
using UnityEngine;

namespace Gui {
	/// <summary>
	/// 探索スポット選択画面の探索スポットのボタン
	/// </summary>
	public class ExploreButton : ExploreInfo {
		/// <summary>
		/// Heights of infoBg when closed and opened; Open and Close tween between the two.
		/// </summary>
		private const int InfoClosedHeight = 120;
		
		private const int InfoOpenedHeight = 542;
		
		[SerializeField]
		private UIWidget[] depthTargets;
		
		[SerializeField]
		private UISprite lockLayer;
		
		[SerializeField]
		private Transform bannerParent;
		
		[SerializeField]
		private Transform exploreParent;
		
		[SerializeField]
		private Transform rewardParent;
		
		[SerializeField]
		private UIProgressBar progressBar;
		
		[SerializeField]
		private UISprite progressBarMask;
		
		[SerializeField]
		private UILabel remainTimeLabel;
		
		[SerializeField]
		private Transform completeParent;
		
		[SerializeField]
		private UILabel totalLabel;
		
		[SerializeField]
		private UILabel eventLabel;
		
		[SerializeField]
		private UIButton acceptButton;
		
		[SerializeField]
		private UILabel completeTimeLabel;
		
		[SerializeField]
		private UIButton openInfoButton;
		
		[SerializeField]
		private UILabel acceptButtonLabel;
		
		[SerializeField]
		private UIButton forceCompleteButton;
		
		[SerializeField]
		private UILabel forceCompleteButtonLabel;
		
		[SerializeField]
		private UILabel friendNum;
		
		[SerializeField]
		private UILabel hanaMessage;
		
		[SerializeField]
		private Transform eventInfoParent;
		
		[SerializeField]
		private ParticleSystem forceAnim;
		
		[SerializeField]
		private BoxCollider buttonCollider;
		
		[SerializeField]
		private Transform helpCover;
		
		[SerializeField]
		private UISprite backgroundSprite;
		
		[SerializeField]
		private UISprite baseSprite;
		
		[SerializeField]
		private UIWidget infoBg;
		
		[SerializeField]
		private UIWidget[] infoBgRenderers;
		
		[SerializeField]
		private UILabel descriptionLabel;
		
		[SerializeField]
		private UILabel descriptionShadowLabel;
		
		[SerializeField]
		private UILabel exploreNameLabel;
		
		[SerializeField]
		private UILabel exploreInfoLabel;
		
		/// <summary>
		/// The spot this button shows (the one last given to Set).
		/// </summary>
		public Share.ExploreListData exploreData {
			get { return this.CurrentInfo; }
		}
		
		/// <summary>
		/// The whole exploring time of the spot, against which the progress bar is drawn.
		/// </summary>
		private System.TimeSpan dispExploreTime {
			get { return this.ConsumeTimeSpan; }
		}
		
		/// <summary>
		/// Both are given to Open and kept for the matching Close: the first runs when closing
		/// starts, the second when the closing tween ends.
		/// </summary>
		private System.Action infoWillHideCallback;
		
		private System.Action infoDidHideCallback;
		
		/// <summary>
		/// アイテムを受け取るボタンを押したときのコールバック
		/// </summary>
		public System.Action onClickRewardButton;
		
		/// <summary>
		/// 出撃ボタンを押したときのコールバック
		/// </summary>
		public System.Action<Share.ExploreListData> onClickAcceptButton;

		/// <summary>
		/// 短縮確認でYesボタンを押したときのコールバック
		/// </summary>
		public System.Action onConfirmSkip;
		
		/// <summary>
		/// 情報が開いているか
		/// </summary>
		private bool isOpenedInfo;
		
		/// <summary>
		/// True while the force-complete confirm popup is open, so a tick that finds the spot
		/// finished can close it.
		/// </summary>
		private bool isOpenForcePopup = false;

		private IEnumerator exploreRemainTimeCorotine;
		
		private void Awake() {
			// The current coroutine instance is kept so Set can stop it and start a fresh one without
			// ever running two tick loops at once.
			this.exploreRemainTimeCorotine = this.UpdateExploringRemainingTimeCoroutine();
		}
		
		public override void Set(Share.ExploreListData data) {
			base.Set(data);
			
			// Status picks at most one of the banner, progress and reward parents; any other
			// status shows none of them.
			bool isUnexplored = data.status == Share.EXPLORE_STATUS.NONE;
			bool isExploring = data.status == Share.EXPLORE_STATUS.EXPLORING;
			bool isSupporting = data.exploreType == Share.EXPLORE_TYPE.HELP;
			bool isExplored = data.status == Share.EXPLORE_STATUS.FINISHED;
			bool isEvent = data.isEvent;
			bool isEventFinished = data.isEventFinished;
			
			// 探索状態とイベント状態でUIを切り替える
			this.bannerParent.gameObject.SetActive(isUnexplored);
			this.exploreParent.gameObject.SetActive(isExploring);
			this.rewardParent.gameObject.SetActive(isExplored);
			
			// Stopping first keeps a single tick loop alive even when Set is called again,
			// including from the tick itself.
			if(this.exploreRemainTimeCorotine != null)
				StopCoroutine(this.exploreRemainTimeCorotine);
			
			// The ticker runs only for spots that are exploring or have an event; for any other
			// spot it stays stopped.
			if(isExploring || isEvent) {
				if(isExploring)
					this.SetExploringUI();
				
				if(isEvent)
					this.SetEventUI();
				
				this.exploreRemainTimeCorotine = this.UpdateExploringRemainingTimeCoroutine();
				StartCoroutine(this.exploreRemainTimeCorotine);
			}
			
			this.acceptButtonLabel.text = isSupporting ? "応援する" : "探索する";
			this.openInfoButton.gameObject.SetActive(!isExploring);
			// Force complete is offered only for NORMAL spots that are still exploring.
			this.forceCompleteButton.gameObject.SetActive(isExploring && data.exploreType == Share.EXPLORE_TYPE.NORMAL);
			this.hanaMessage.gameObject.SetActive(isExploring);
			this.hanaMessage.text = ShareExploreDB.Instance.GetHanaMessage(data.idx);
			this.friendNum.gameObject.SetActive(false);
			this.friendNum.text = "0人";
			this.completeTimeLabel.isSecretArea = data.exploreType == Share.EXPLORE_TYPE.SECRET;
			this.helpCover.gameObject.SetActive(false); // false以外はありえない
			
			// While an event is running and not yet finished, the complete block moves up 18 units
			// and the total and event labels appear.
			this.completeParent.localPosition = isEvent && !isEventFinished ? (Vector3.up * 18f) : Vector3.zero;
			this.totalLabel.gameObject.SetActive(isEvent && !isEventFinished);
			this.eventLabel.gameObject.SetActive(isEvent && !isEventFinished);
			
			if(isEvent) {
				this.eventLabel.text = data.eventMessage;
			}
			
			// 新しく獲得したアイテムを見せるパーティクル
			this.eventInfoParent.gameObject.SetActive(data.isEventFinished);
			
			// protocolバージョンアップ時にいきなり切り替わった際にコンプリート状態だったならば閉じておく
			if(isExplored && this.isOpenedInfo) {
				this.Close();
			}
		}
		
		/// <summary>
		/// 深度を設定
		/// </summary>
		/// <param name="depth">深度</param>
		public void SetDepth(int depth) {
			// depthTargets stack downward from depth, and the other widgets sit above it. Example:
			// depth 100 with three targets gives 100, 99, 98; background 101, base 121, info
			// backgrounds 101, 102 and so on, progress bar 101 to 103, and labels 106.
			for(var i = 0; i < this.depthTargets.Length; i++) {
				this.depthTargets[i].depth = depth - i;
			}
			this.backgroundSprite.depth = depth + 1;
			this.baseSprite.depth = depth + 21;
			
			for(var i = 0; i < infoBgRenderers.Length; i++) {
				this.infoBgRenderers[i].depth = depth + 1 + i;
			}
			this.remainTimeLabel.depth = depth + 6;
			this.progressBar.background.depth = depth + 1;
			this.progressBar.foreground.depth = depth + 2;
			this.progressBarMask.depth = depth + 3;
			this.descriptionLabel.depth = depth + 6;
			this.descriptionShadowLabel.depth = depth + 6;
			this.exploreNameLabel.depth = depth + 6;
			this.exploreInfoLabel.depth = depth + 6;
			this.eventLabel.depth = depth + 6;
			this.totalLabel.depth = depth + 6;
		}
		
		public void Open(System.Action openStartCallback, System.Action closeStartCallback, System.Action closedCallback) {
			// A second Open while the info is open is ignored and keeps the callbacks from the
			// first Open.
			if(this.isOpenedInfo) {
				return;
			}
			this.isOpenedInfo = true;
			
			this.infoWillHideCallback = closeStartCallback;
			this.infoDidHideCallback = closedCallback;
			
			var t = TweenHeight.Begin(this.infoBg, 0.2f, ExploreButton.InfoOpenedHeight);
			System.Action callback = openStartCallback;
			t.method = UITweener.Method.EaseOut;
			// openStartCallback is called without a null check once the 0.2 s opening tween ends,
			// so it must not be null.
			t.SetOnFinished(new EventDelegate.Callback(() => {
				callback();
			}));
			
			// The collider and the lock layer are on only while the info is open; Close turns both
			// off.
			buttonCollider.enabled = true;
			ShowInfo();
		}
		
		public void Close(bool isForce = false) {
			if(!this.isOpenedInfo) return;
			
			this.isOpenedInfo = false;
			
			// The will-hide callback runs before the height starts to change.
			if(infoWillHideCallback != null)
				infoWillHideCallback();
			
			// A forced close snaps straight to the closed height and fires the did-hide callback
			// at once instead of after a tween.
			if(isForce) {
				this.infoBg.height = ExploreButton.InfoClosedHeight;
				OnFinishClose();
			} else {
				var t = TweenHeight.Begin(this.infoBg, 0.2f, ExploreButton.InfoClosedHeight);
				t.method = UITweener.Method.EaseOut;
				t.SetOnFinished(new EventDelegate.Callback(this.OnFinishClose));
			}
			buttonCollider.enabled = false;
			HideInfo();
		}

		void OnDisable() {
			// Disabling the button closes any open info immediately, so its callbacks still fire.
			Close(true);
		}
		
		private void OnFinishClose() {
			if(this.infoDidHideCallback != null) {
				this.infoDidHideCallback();
			}
			
		}

		private void ShowInfo() {
			lockLayer.gameObject.SetActive(true);
			// The lock layer fades in to full alpha over 0.2 s; HideInfo resets alpha to 0 so the
			// next fade starts from transparent.
			TweenAlpha.Begin(lockLayer.gameObject, 0.2f, 1);
		}

		private void HideInfo() {
			lockLayer.gameObject.SetActive(false);
			lockLayer.alpha = 0;
		}
		
		/// <summary>
		/// 報酬を受け取るボタンを押したとき
		/// </summary>
		public void OnClickRewardButton() {
			if(this.onClickRewardButton != null) {
				this.onClickRewardButton();
			}
		}
		
		/// <summary>
		/// 出撃ボタンを押したとき
		/// </summary>
		public void OnClickAcceptButton() {
			if(this.onClickAcceptButton != null) {
				this.onClickAcceptButton(exploreData);
			}
		}
		
		/// <summary>
		/// 探索を即時終了させるボタンを押したとき
		/// </summary>
		public void OnClickForceCompleteButton() {
			if(this.exploreData.status != Share.EXPLORE_STATUS.EXPLORING) {
				return;
			}
			
			int needJewel = ShareExploreDB.Instance.GetRequireJewelByReduceTime(exploreData.idx);
			int currentJewel = SharePlayerDB.Instance.GetPlayerData().jewel;
			
			// The balance is checked when the button is pressed, not when the popup is confirmed.
			// Example: needJewel 30 with 25 held sends Yes to the jewel shop instead of the skip
			// request.
			bool isSuccess = needJewel <= currentJewel;

			var confirmBuy = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
			isOpenForcePopup = true;
			confirmBuy.showExploreForceComplete(needJewel, () => {
				isOpenForcePopup = false;
				if(isSuccess) {
					SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
					// On success the particles play, the info closes and onConfirmSkip runs; on
					// failure only the indicator is hidden.
					ShareExploreDB.Instance.SkipExploreAsync(exploreData.idx, (retExploreServerResultCode, retServerResultCode) => {
						SingletonBase<GUI_ServerCommunicate>.Instance.show = false;
						if(retExploreServerResultCode == Share.SERVER_EXPLORE_CODE.SUCCESS && retServerResultCode == Share.SERVER_CODE.OK) {
							forceAnim.Play();
							Close();
							if (onConfirmSkip != null) onConfirmSkip();
						}
					});
				} else {
					SingletonBase<GUI_TownB_MainContentController>.Instance.OpenShop(Share.SHOP_TYPE.JEWEL);
				}
			}, () => {
				// Dismissing the popup only clears the open flag.
				isOpenForcePopup = false;
			});
		}
		
		/// <summary>
		/// LINEボタンを押したとき
		/// </summary>
		public void OnClickLineButton() {
		}
		
		/// <summary>
		/// Twitterボタンを押したとき
		/// </summary>
		public void OnClickTwitterButton() {
		}
		
		private void SetExploringUI() {
			var remainTimeString = exploreData.scheduleText;
			this.remainTimeLabel.text = remainTimeString;
			
			// returnTime minus now is the time still left, so the bar runs from 1 down toward 0.
			// Example: a 60-minute spot with 15 minutes left gives 900 / 3600 = 0.25.
			var passedTime = exploreData.returnTime.ToDateTime() - Share.ShareTime.Now;
			var passedRate = passedTime.TotalSeconds / this.dispExploreTime.TotalSeconds;
			this.progressBar.value = (float)passedRate;
			
			// The cost label is refreshed on every tick along with the time.
			this.forceCompleteButtonLabel.text = "×" + ShareExploreDB.Instance.GetRequireJewelByReduceTime(this.exploreData.idx);
		}
		
		private void SetEventUI() {
			this.eventLabel.text = this.exploreData.eventMessage;
		}

		[System.Diagnostics.DebuggerHidden]
		private IEnumerator UpdateExploringRemainingTimeCoroutine() {
			// One WaitForSeconds is reused for every tick; the loop ends only when the coroutine
			// is stopped.
			var waitSeconds = new WaitForSeconds(1f);
			for(; ; ) {
				yield return waitSeconds;
				this.UpdateStatus();
			}
		}

		
		private void UpdateStatus() {
			var status = this.exploreData.status;
			if(status == Share.EXPLORE_STATUS.EXPLORING) {
				this.SetExploringUI();
			}

			// A finished spot first closes any pending force-complete popup; then Set swaps to the
			// reward layout.
			if(status == Share.EXPLORE_STATUS.FINISHED) {
				if(isOpenForcePopup) {
					var confirmBuy = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
					confirmBuy.hide();
				}
				this.Set(this.exploreData);
			}
			
			if(this.exploreData.isEvent) {
				this.SetEventUI();
				
				// Once the event end time has passed, Set runs again so the layout follows the
				// event's new state.
				if(this.exploreData.eventEndDate.ToTimeSpan() <= System.TimeSpan.Zero) {
					this.Set(this.exploreData);
				}
			}
		}
	}
}
