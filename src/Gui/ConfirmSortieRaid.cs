/*
 * Shows a raid boss's details with a live countdown and lets the player page through their parties
 * and launch a raid battle with the one on screen. Two RaidParty views take turns: the current one
 * shows the selected party, and the other is loaded with the target party and slid in on each page
 * change, after which the two swap roles. When screen recording is enabled, pressing the sortie
 * button first checks recording limits and asks for confirmation; then startRaid sends the request
 * and handles the server's reply. show must run before the object is enabled, because enabling
 * starts the countdown, which reads the raid data.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

namespace Gui
{
	/// <summary>
	/// レイドパーティ確認画面.
	/// </summary>
	[PrefabPath("GUI/Raid/ConfirmSortieRaid")]
	public class ConfirmSortieRaid : SingletonBase<ConfirmSortieRaid>
	{
	
		/// <summary>
		/// Fills one troop slot: the portrait comes from the troop number, and the rarity,
		/// attack-type and element badges come from the troop's level master data.
		/// </summary>
		[Serializable]
		private class Troops
		{
			[SerializeField] private UISprite dummy_icon = null;
			[SerializeField] private UISprite raritySprite = null;
			[SerializeField] private UISprite typeSprite = null;
			[SerializeField] private UISprite elementSprite = null;
			
			public void set(int troopsNo)
			{
				// 武将アイコン表示.
				GUI_UISpriteExtension.setTroopsIcon(dummy_icon, troopsNo);
				// 武将のスプライト設定.
				GUI_SpriteName spriteName = GUI_SpriteName.Instance;
				Share.TroopsInformation tInfo = ShareTroopsDB.instance.GetTroopsInfoByNo(troopsNo);
				// When no info exists for the number, the badge sprites are cleared so a previous
				// troop's badges do not stay visible.
				if (tInfo != null)
				{
					raritySprite.spriteName = spriteName.GetUnitRarityNumber(tInfo.PLVMaster.Rarity);
					typeSprite.spriteName = spriteName.GetAttackType(tInfo.PLVMaster.AttackType);
					elementSprite.spriteName = spriteName.GetElementType(tInfo.PLVMaster.ElementType);
				}
				else
				{
					raritySprite.spriteName = string.Empty;
					typeSprite.spriteName = string.Empty;
					elementSprite.spriteName = string.Empty;
				}
			}
		}
		
		[SerializeField] private UISprite _sprEventFrame;

		// イベント情報.
		[Header("イベント情報")]
		[SerializeField] private UISprite elementFrame = null;
		[SerializeField] private UILabel bossName = null;
		[SerializeField] private UILabel timeLeft;

		// ページインジケーター.
		[SerializeField] private GUI_TownB_PageIndicator pageIndicator;
		// 閉じるボタン.
		[SerializeField] private UIButton btnClose;
		// 前ページ移動ボタン.
		[SerializeField] private UIButton btnLeftArrow;
		// 次ページ移動ボタン.
		[SerializeField] private UIButton btnRightArrow;

		// 編成画面ページのベースウィジェット.
		[SerializeField] private UIWidget _uiWidgetBasePage;
		
		// パーティ表示画面.
		[SerializeField] private RaidParty dummy_sortieParty;
		// 出撃ボタン.
		[SerializeField] private UIButton btnSorite;
		
		// 編成パーティ表示画面（パーティインデックス分）.
		[System.NonSerialized]
		private RaidParty[] _raidParties;

		/// <summary>
		/// Two slots, each wrapping one RaidParty instance; they are filled in Awake after
		/// setupSortiePartyView has created the instances.
		/// </summary>
		private GUI_TownB_EditView<RaidParty>[] m_EditViews =
			new GUI_TownB_EditView<RaidParty>[2];

		// 複層ページ渡り実装.
		private int _activeViewIndex;

		public int _currentEditPartyIndex
		{
			get
			{
				return _activeViewIndex;
			}
			set
			{
				// The modulo keeps the index at 0 or 1, so the increment after a swap flips slots,
				// for example 1 + 1 = 2 becomes 0.
				_activeViewIndex = value % 2;
			}
		}
		
		public int _animeViewIndex
		{
			// Always the slot other than the current one: current 0 gives 1 and current 1 gives 0.
			get { return (_currentEditPartyIndex + 1) % 2; }
		}
		
		public RaidParty _currentViewRaidParty { get { return m_EditViews[_currentEditPartyIndex].editView; } }
		public RaidParty _animeViewRaidParty { get { return m_EditViews[_animeViewIndex].editView; } }
			
		/// <summary>
		/// 初回時処理をコールするかどうか.
		/// SetCreatedBitをするとParty編集側からこの画面に戻ってきたときに初回時処理が再び呼べなくなるため必要.
		/// </summary>
		private bool _isFirstCall = false;

		/// バックボタン制御用.
		private BackNotifier _backNotifier;

		// RaidInfo.
		private Share.RaidInfoData m_RaidInfo;


		private Share.GuardianInformation boss = null;

		/// <summary>
		/// The setter needs a non-null value; it caches the guardian and refreshes the boss name.
		/// The element frame changes only when a guardian exists, otherwise it keeps its previous
		/// sprite.
		/// </summary>
		private Share.RaidInfoData raidInfo
		{
			get { return m_RaidInfo; }
			set {
				m_RaidInfo = value;
				boss = m_RaidInfo.Guardian;
				if (boss != null)
				{
					elementFrame.spriteName = GUI_SpriteName.Instance.GetElementType(boss.ElementType);
				}
				bossName.text = m_RaidInfo.Name;
			}
		}

		private GUI_TownB_MainContentController mainContentController
		{
			get { return SingletonBase<GUI_TownB_MainContentController>.Instance; }
		}
		
		/// <summary>
		/// Time formats handed to ShareUtils.ToTimeString by the countdown, with day, two-digit and
		/// fixed-text variants.
		/// </summary>
		private string[] _militaryCircleFormat = new string[] { "{0}日と{1:d2}:{2:d2}", "{1:d2}:{2:d2}", "00:{2:d2}", "00:01" };

		/// <summary>ページ選択インデックス.</summary>
		private int _pageIndex;
		public int pageIndex
		{
			get { return _pageIndex; }
			private set { _pageIndex = value; }
		}

		/// <summary>
		/// The indicator counts pages from 1 and parties from 0, so page 1 maps to party 0.
		/// </summary>
		public int partyIndex
		{
			get
			{
				return pageIndicator.currentIndex - 1;
			}
		}
		
		/// <summary>レイド情報をワンセット表示する.</summary>
		public void show( Share.RaidInfoData data )
		{
			// Assigned before SetActive because OnEnable starts checkTimeLeft, which reads
			// raidInfo straight away.
			raidInfo = data;

			gameObject.SetActive(true);

			// 城情報.
			Share.CastleData castle = ShareFactoryDB.INSTANCE.GetCastleData();

			// The reset makes the next page event bind the current view directly instead of
			// animating a swap.
			_isFirstCall = false;

			// Pages run from 1 to partyNum, and the camp party's zero-based index is shifted by
			// one, so camp index 2 opens on page 3.
			pageIndicator.setup((int)castle.partyNum, castle.campPartyIndex +1);
				
			_currentViewRaidParty.setPartyIndex(pageIndicator.currentIndex - 1);
		}
		
		public void hide()
		{
			gameObject.SetActive(false);
		}
		
		#region SingletonMonoBehaviour
		protected override void Awake()
		{
			base.Awake();
			// The back key sends the BACK action and then hides the screen.
			_backNotifier = new BackNotifier(() => {
				ShareAction.instance.GameAction(Share.ACTION.BACK);
				hide();
			},
			false, 0.5f);
			
			// 編成/パーティ初期化.
			setupSortiePartyView();

			// Depends on setupSortiePartyView having created _raidParties, so the order of these
			// two steps matters.
			for (int i = 0; i < m_EditViews.Length; i++)
			{
				m_EditViews[i] = new GUI_TownB_EditView<RaidParty>(_raidParties[i]);
			}
			
			observeEvt();
		}

		private void OnEnable()
		{
			// GuiMain.Backkeyリストに登録.
			BackObserver.config.Push(_backNotifier);

			// Each enable starts a new countdown loop; Unity stops the coroutine when the object
			// is deactivated.
			StartCoroutine(checkTimeLeft());
		}
		
		private void OnDisable()
		{
			// BackKeyリストから抹殺.
			BackObserver.config.Pop();
		}
		// Evt登録.
		private void observeEvt()
		{
			UIEventListener.Get(btnClose.gameObject).onClick += delegate(GameObject obj) {
				hide ();
			};
			
			// スワイプ設定.
			gameObject.AddComponent<kgGesture>().swipeEvt += delegate(kgGesture.Direction dir) {
				// Horizontal swipes are ignored while the alert window or the main content panel
				// is open.
				var ETPs = SingletonBase<GUI_TownB_AlertWindowEx>.Instance;
				if ( ETPs.gameObject.activeSelf || mainContentController.gameObject.activeSelf )
				{
					// アラートウィンドウあるいはコンテンツ部分がアクティブ時は、
					// よこスワイプ処理は行わない.
					return;
				}

				// ページ遷移操作が許可されていないなら処理を抜ける.
				if (GUI_UserActionEventSetting.IsUseAction(null) == false) return;

				// A left swipe moves to the next page (+1) and a right swipe to the previous one
				// (-1). bTap only controls the tap sound, and the index is still adjusted either
				// way.
				int pageop = 0;
				bool bTap = true;
				
				//カレントビューにスワイプ方向に描画すべきパーティが存在しない場合はタップSE鳴らさない.
				if (dir == kgGesture.Direction.left){
					pageop = 1;
					Share.CastleData castle = ShareFactoryDB.INSTANCE.GetCastleData();
					// For example, with 4 parties on page 4 there is no next party, so no sound
					// plays.
					if (castle.partyNum <= pageIndicator.currentIndex){
						bTap = false;
					}
				} 
				else if (dir == kgGesture.Direction.right){
					pageop = -1;
					if (pageIndicator.currentIndex <= 1){
						bTap = false;
					}
				}
				
				if (bTap == true)
				{
					ShareAction.instance.GameAction(Share.ACTION.TAP);
				}
				
				pageIndicator.currentIndex += pageop;
			};

			// ページ変更イベント登録.
			pageIndicator.updatePageEvt += delegate(int prevIndex, int nextIndex) {
				// ページ進む方向に応じてボタン表示/非表示切り替える.
				btnLeftArrow.gameObject.SetActive(1 < nextIndex);
				btnRightArrow.gameObject.SetActive(nextIndex < pageIndicator.length);

				// The first event after show loads the party into the current view without
				// animation.
				if ( !_isFirstCall )
				{
					this._currentViewRaidParty.setPartyIndex(nextIndex - 1);
					_isFirstCall = true;
				}
				else
				{
					// 開始からのページ遷移量が０つまりスワイプ操作に失敗したりしてページがそもそも遷移を始めていなかった場合、
					// ページ遷移の処理を何も行わずに処理を抜ける.
					if( prevIndex == nextIndex ) return;
					// The target party is loaded into the hidden view before it slides in; moving
					// forward slides it from the left direction.
					this._animeViewRaidParty.setPartyIndex(nextIndex - 1);

					GUI_TownB_EditView.Direction operateViewAnimeStratDir;
					
					if ( prevIndex < nextIndex )
					{
						operateViewAnimeStratDir = GUI_TownB_EditView.Direction.left;
					}
					else
					{
						operateViewAnimeStratDir = GUI_TownB_EditView.Direction.right;
					}

					GUI_TownB_EditView.Swap(m_EditViews[_currentEditPartyIndex],
					                        m_EditViews[_animeViewIndex], operateViewAnimeStratDir, true
					                        ,null);

					// After the swap the animated view becomes the current one.
					_currentEditPartyIndex++;
				}
			};

			foreach (GUI_TownB_EditView<RaidParty> EView in m_EditViews)
			{
				// Both flows started by checkTermEvent open the party editor for the clicked party
				// and add a one-time refresh of the current view, run when the main content
				// closes, so edits show on return. pivotAction just hides this screen.
				EView.editView.onClickEditParty += delegate(int i){
					int intendedPartyNo = i;
					// 編成ワーキング中.
					SingletonBase<Raid>.Instance.checkTermEvent(
						action: () => {
							var EP = mainContentController.getContents<GUI_TownB_EditParty>();
							EP.show(intendedPartyNo, false);
							
							mainContentController.onDisableAtOnce +=  delegate() {
								this._currentViewRaidParty.setPartyIndex( pageIndicator.currentIndex - 1 );
							};
						},
						aftHomeAction: () => {
							var EP = mainContentController.getContents<GUI_TownB_EditParty>();
							EP.show(intendedPartyNo, false);
							
							mainContentController.onDisableAtOnce +=  delegate() {
								this._currentViewRaidParty.setPartyIndex( pageIndicator.currentIndex - 1);
							};
						},pivotAction: () => {
							this.hide();
						});
				};
				
				EView.editView.onClickConfirmSp += this.showSpSkillInfo;
			}
			
			// 前へ移動
			UIEventListener.Get(btnLeftArrow.gameObject).onClick += delegate(GameObject obj) {
				pageIndicator.currentIndex--;
			};
			
			// 次へ移動.
			UIEventListener.Get(btnRightArrow.gameObject).onClick += delegate (GameObject go) {
				pageIndicator.currentIndex++;
			};
			
			// SORITE BUTTON.
			UIEventListener.Get(btnSorite.gameObject).onClick += (GameObject go) => {
				// The recording check applies only when recording is enabled; otherwise the raid
				// starts at once.
				if ( !OptionData.IsLobiRecEnabled() )
				{
					// 録画機能が有効でない.
					startRaid();
				}
				else
				{
					// 録画機能が有効なときは録画設定を確認する.
					confirmLobiRecSetting();
				}
			};
		}

		/// <summary>編成画面・パーティ画面を初期化する.</summary>
		private void setupSortiePartyView()
		{
			// Clones two party views from the template under the page widget, named with suffix 0
			// or 1; the second starts inactive until it is swapped in.
			_raidParties = new RaidParty[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject go = Root.InstantiatePrefab(dummy_sortieParty.gameObject, _uiWidgetBasePage.transform);
				go.name = dummy_sortieParty.name + i;
				_raidParties[i] = go.GetComponent<RaidParty>();

				if (i == 1)
				{
					go.SetActive(false);
				}
			}
		}
		
		private void showSpSkillInfo(int iPartyIndex)
		{
			// Opens the special-skill alert for the party at iPartyIndex, passing its troop data
			// set and 0.
			Share.TroopsPartyInformation TroopsParty = ShareTroopsDB.instance.GetPartyByIndex(iPartyIndex);
			Share.TroopsData[] TroopsDArr = TroopsParty.GetTroopsDataSet();

			var ETPs = SingletonBase<GUI_TownB_AlertWindowEx>.Instance;
			ETPs.realContents.spAlert.show(TroopsDArr, 0);
		}
		private IEnumerator checkTimeLeft()
		{
			WaitForSeconds intervalEvt = new WaitForSeconds(1.0f);
			
			while ( true )
			{
				// A positive remaining time is shown with one minute added, and anything else is
				// shown as zero. For example, 30 seconds left becomes 1:30, and an expired raid
				// becomes 0.
				TimeSpan timeRemaining = raidInfo.AvailableTime.ToDateTime() - Share.ShareTime.Now;
				TimeSpan sendTime = TimeSpan.Zero;

				// もし残り時間が0以上だったら
				if (TimeSpan.Zero.CompareTo(timeRemaining) == -1)
				{
					// 1分を足しています
					sendTime = timeRemaining.Add(new TimeSpan(0, 1, 0));
				}
				
				timeLeft.text = ShareUtils.ToTimeString(sendTime, _militaryCircleFormat);
				
				yield return intervalEvt;
			}
		}

		private void startRaid()
		{
			GUI_ServerCommunicate shareServerCommunicate = SingletonBase<GUI_ServerCommunicate>.Instance;
			// Hides the communication indicator before the request and again in the callback.
			shareServerCommunicate.show = false;
			
			ShareRaid.Instance.StartRaidBattleAsync (
				this.raidInfo.Level,this.raidInfo.BossGuardianNo,partyIndex,
				(Share.RaidInfoData res,Share.SERVER_RAID_CODE errno,Share.SERVER_CODE http) => {
					shareServerCommunicate.show = false;
				// A successful reply needs no further handling here.
				if( errno == Share.SERVER_RAID_CODE.OK && http == Share.SERVER_CODE.SUCCESS )
				{
					return;
				}
				Raid raid = SingletonBase<Raid>.Instance;
				// A missing boss sends the player home and hides this screen afterwards.
				if( errno == Share.SERVER_RAID_CODE.BOSSINFO_NOT_FOUND )
				{
					raid.backHome(() =>
					{
						hide();
					});
					return;
				}
				GUI_TownB_AlertBasic activeView = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
				if( res != null )
				{
					// Fresh raid data replaces the copies here and on Raid. A defeated or returned
					// boss, or a failed raid, gets an explanatory alert that closes the screen;
					// any other status falls through to the common error.
					raidInfo = res;
					raid.raidInfoData = res;
					raid.raidInfo.refresh(res,true);
					if(m_RaidInfo.Status == Share.RAID_STATUS.DEFEATED
						||m_RaidInfo.Status == Share.RAID_STATUS.COMBACK
						||m_RaidInfo.Status == Share.RAID_STATUS.FAILED)
					{
						StringBuilder sb = new StringBuilder();
						string title;
						if( m_RaidInfo.Status == Share.RAID_STATUS.DEFEATED
						   || m_RaidInfo.Status == Share.RAID_STATUS.COMBACK )
						{
							title = "討伐完了しました";
							sb.AppendLine( "数多の国王の協力によって" );
							sb.Append( "討伐は完了しました。" );
						}
						else
						{
							title = "開催期間外です";
							sb.AppendLine( "討伐イベントは終了しました。" );
							sb.Append( "たくさんのご参加ありがとうございました！" );
						}
						activeView.show(title,sb.ToString(),()=>{
							hide();
							raid.notifyActiveView();
						});
						return;
					}
				}
				// Reached for any failure not handled above, with the raid code cast to int.
				activeView.showServerCommonError( (int)errno, http);
			});
		}
		#endregion
		
		/// <summary>
		/// ロビ録画設定を確認して出撃する.
		/// </summary>
		private void confirmLobiRecSetting()
		{
			// A false result means the no-recording confirmation is already on screen, so this
			// flow stops here.
			if ( !checkRecNg() )
			{
				return;
			}
			
			// アラート表示.
			GUI_TownB_AlertWindowEx ETPs = SingletonBase<GUI_TownB_AlertWindowEx>.Instance;
			AlertSettingLobiRecBeforeBattle abAlert = ETPs.realContents.alertLobirecSettingBeforeBattle;
			
			// The battle starts only when the alert reports true.
			abAlert.show(
				(isStartBattle) => {
				if (isStartBattle)
				{
					startRaid();
				}
			});
		}
		/// <summary>
		/// 録画設定で戦闘を開始しても良いかどうかをチェクする.
		/// </summary>
		private bool checkRecNg()
		{
			// Either the stage pauses recording or the party has troops that may not be recorded;
			// the stage reason decides which message is shown.
			if( this.raidInfo.pause_recorded_quest == true ||
				ShareTroopsDB.instance.CheckNoRecordingTroopsInParty(partyIndex) )
			{
				// NGの理由を説明しつつ開始するかどうかをユーザーに確かめる.
				confirmBattleStartWithoutRec(pause_rec: this.raidInfo.pause_recorded_quest);
				return false;
			}
			// チェックに合格.
			return true;
		}
		/// <summary>録画設定で戦闘を開始しても良いかどうかの確認用アラートを出す.</summary>
		private void confirmBattleStartWithoutRec(bool pause_rec)
		{
			string title = "動画を撮影できません";
			StringBuilder contexts = new StringBuilder();
			if (pause_rec)
			{
				contexts.AppendLine("撮影が許可されていないステージのため");
			}
			else
			{
				contexts.AppendLine("撮影が許可されていない武将が");
				contexts.AppendLine("含まれているため");
			}
			contexts.Append("動画を撮影することができません。");
			
			GUI_TownB_AlertWindowEx ETPs = SingletonBase<GUI_TownB_AlertWindowEx>.Instance;
			GUI_TownB_AlertConfirmBasic abConfirm = ETPs.realContents.alertConfirmBasic;
			
			// Only the first button starts the raid; the second has no action.
			abConfirm.show(title, contexts.ToString(), "はじめる", "やめる", () => {	
				startRaid();
			},null);
		}
	
	}
}
