/*
 * Runs the exploration party setup screen, which shows one party at a time and lets the user page
 * through the parties and change their troops. Awake creates two ExploreParty views. On each page
 * change the views swap roles: SetPartyData fills the incoming view, and iTween drives
 * UpdateTween, which slides and fades the outgoing view out while the incoming one comes in. Show
 * must run before paging or SetPartyData, because it loads parties and exploreParty_IsUnlockLv,
 * which both read. The cancel button saves the arrangement through the server and closes the
 * screen only on success.
 */
using System;
using UnityEngine;
using Share;

//-----------------------------------------------
// 探索:編成画面
//-----------------------------------------------

namespace Gui {
	public class ExplorePartySelect : MonoBehaviour {
		[SerializeField] private UIPanel panel;
		[SerializeField] private UIButton prevButton;
		[SerializeField] private UIButton nextButton;
		[SerializeField] private UIToggle[] partyIconToggles;
		[SerializeField] private Transform partySlotIconBoxes;
		[SerializeField] private Transform partySlotRoot;
		[SerializeField] protected GameObject exploreParty;
		[SerializeField] protected UIButton cancelButton;

		/// <summary>
		/// partySlotFront is the view being shown and edited; partySlotSide is the hidden one.
		/// SwitchPartySlot swaps the two references on every animated page change.
		/// </summary>
		protected ExploreParty partySlotFront;
		protected ExploreParty partySlotSide;

		/// <summary>
		/// Outgoing and incoming views captured before the swap, so UpdateTween can move them while
		/// a tween is running.
		/// </summary>
		private ExploreParty partyRole;
		private ExploreParty partyRoleSub;
		private int partyCount;
		private Vector3 partySlotDefaultPosition;
		private Share.ExploreTroopsPartyInformation[] parties;
		private kgGesture gesture;

		public Action onClickCancelButton;
		private Transform myTrans;
		/// <summary>
		/// Set from Show's isShowup flag. While true, swipes are ignored, the prev/next colliders
		/// are disabled, and cancel requires a leader in slot 0.
		/// </summary>
		private bool keyEventActivable;
		private Share.ExploreListData exploreData;
		private int defaultPanelDepth;
		/// <summary>
		/// Castle level needed to unlock each party, indexed like parties and filled by
		/// GetAvailablePartySlot in Show.
		/// </summary>
		private int[] exploreParty_IsUnlockLv;

		//-----------------------------------------------
		// 外部から操作するもの
		//-----------------------------------------------
		private int _currentIndex = -1;
		public int currentIndex {
			get { return _currentIndex; }
			set {
				if( parties == null ) { return; }
				// NGUIMath.ClampIndex keeps the value within 0..Length-1, so pressing next on the
				// last party clamps back to the same index and returns below without animating.
				value = NGUIMath.ClampIndex( value, parties.Length );
				//自分自身をセットしたとき
				if( _currentIndex == value ) { return; }

				// True whenever an index was already set, so every change except one from -1
				// animates. Example: 2 to 3 gives rightSwipe, and the tween runs from 0 to -1,
				// sliding the old view left.
				bool bFirst = ( _currentIndex != -1 ); 
				bool rightSwipe = ( _currentIndex < value );  
				_currentIndex = value;
				if( bFirst ) {
					if( rightSwipe ) {
						StartTween( 0f, -1f, iTween.EaseType.easeOutQuad, false );
					} else {
						StartTween( 0f, 1f, iTween.EaseType.easeOutQuad, true );
					}
				} else {
					// First assignment from -1 only fills the front view, with no tween.
					SetPartyData( currentIndex );
				}
			}
		}

		//-----------------------------------------------
		// 初期化
		//-----------------------------------------------
		protected virtual void Awake() {
			this.myTrans = this.transform;
			this.gesture = this.GetComponent<kgGesture>();
			// 表示用パーティアイコン画像生成.
			this.partySlotFront = NGUITools.AddChild( this.partySlotRoot.gameObject, this.exploreParty ).GetComponent<ExploreParty>();
			this.partySlotFront.name = "partySlotA";
			this.partySlotFront.onClickUnitSimpleView = OnClickUnitSimpleView;
			this.partySlotSide = NGUITools.AddChild( this.partySlotRoot.gameObject, this.exploreParty ).GetComponent<ExploreParty>();
			this.partySlotSide.name = "partySlotB";
			// The side view starts invisible, and only UpdateTween raises its alpha.
			this.partySlotSide.widget.alpha = 0.0f;
			this.partySlotSide.onClickUnitSimpleView = OnClickUnitSimpleView;

			// Both views are positioned relative to this resting spot during tweens.
			this.partySlotDefaultPosition = this.partySlotFront.cacheTrans.localPosition;

			EventDelegate.Set( this.nextButton.onClick, OnClickNextButton );
			EventDelegate.Set( this.prevButton.onClick, OnClickPrevButton );
			EventDelegate.Set( this.cancelButton.onClick, OnClickCancelButton );

			//スワイプイベントを走らせる
			this.ObserveEvt();
			// Saved so OnDisable can undo the 4100 depth that Show sets for the tutorial.
			this.defaultPanelDepth = this.panel.depth;
		}

		protected virtual void OnDisable() {
			this.panel.depth = this.defaultPanelDepth;
		}

		public virtual void Show( int index = -1, Share.ExploreListData data = null, Action cancelCallbackWhenPressed = null, bool isShowup = false ) {
			bool blShowup = isShowup;
			this.gameObject.SetActive( true );

			this.exploreData = data;
			onClickCancelButton = cancelCallbackWhenPressed;
			keyEventActivable = blShowup;

			var pos = ShareExploreDB.Instance;
			this.parties = pos.GetParties();
			this.partyCount = this.parties.Length;
			int availablePartySlot = pos.GetAvailablePartySlot( out this.exploreParty_IsUnlockLv );

			// With no index given, the first idle (NONE) party among the unlocked slots is chosen,
			// otherwise 0. Example: statuses [busy, NONE, NONE] with 3 available slots gives 1;
			// with 1 slot and party 0 busy it stays 0.
			if( index == -1 ) {
				this._currentIndex = 0;
				for( int i = 0; i < this.parties.Length; i++ ) {
					if( i == availablePartySlot ) { break; }
					if( this.parties[ i ].status == Share.EXPLORE_STATUS.NONE ) {
						this._currentIndex = i;
						break;
					}
				}
			} else {
				// An explicit index is stored as-is, without clamping.
				this._currentIndex = index;
			}

			// ページコントローラ設定.
			for( int i = 0; i < this.partyIconToggles.Length; i++ ) {
				int eventReceiverKeyBackup = this.partyIconToggles[i].eventReceiverKey;
				this.partyIconToggles[ i ].eventReceiverKey = 0;	// 切り替わるときは GameObject.BroadcastMessage("OnChangeToggle") が走っては困るのでハードコードで対応.
				this.partyIconToggles[ i ].startsActive = ( i == this.currentIndex );
				this.partyIconToggles[i].eventReceiverKey = eventReceiverKeyBackup;
				// Icons beyond the party count are hidden.
				this.partyIconToggles[ i ].gameObject.SetActive( i < this.partyCount );
			}

			Vector3 pos2 = this.partySlotIconBoxes.localPosition;
			pos2.x = 0;
			this.partySlotIconBoxes.localPosition = pos2;
			// Centers the icon row at 32 units per icon, using integer math: 5 parties shift left
			// by 80 and 3 parties by 48.
			this.partySlotIconBoxes.localPosition -= Vector3.right * ( 32 * this.partyCount / 2 );
		
			// パーティー別の情報更新.
			this.SetPartyData( this.currentIndex );

			//タップイベントを一度殺しておく
			this.okEvent = false;
			// Kept off-screen until the framerate-stable callback moves it to the origin.
			this.myTrans.localPosition = Vector3.up * 4000f;
			// フレームレート回復とwait中なら待つ.
			SingletonBase<GUI_Wait>.Instance
				.WaitForFramerateStable( () => {
					if( blShowup ) {
						// Raises the panel so the tutorial layers correctly over it; OnDisable
						// restores the depth.
						this.panel.depth = 4100;
						SingletonMonoBehaviour<Explore>.Instance
							.ShowTutorial( EXPLORE_TUTORIAL.PARTY, null );
					}
					// この画面を表示.
					this.okEvent = true;
					this.myTrans.localPosition = Vector3.zero;
					this.myTrans.localScale = Vector3.one * 0.9f;
					TweenScale tween = TweenScale.Begin( this.gameObject, 0.2f, Vector3.one );
					tween.method = UITweener.Method.EaseOut;
				}, true );
		}

		/// <summary>
		/// 非表示にします.
		/// </summary>
		public void Hide() {
			this.gameObject.SetActive( false );
		}

		//-----------------------------------------------
		// 内部
		//-----------------------------------------------
		private void ObserveEvt() {

			if( this.gesture != null ) {
				this.gesture.swipeEvt += ( kgGesture.Direction Direction ) => {
					// While keyEventActivable is set, swipes do nothing, matching the disabled
					// buttons.
					if( keyEventActivable ) { return; }

					// AlertMessageボックス表示中はスワイプさせない.
					GUI_TownB_AlertWindowEx alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance;
					if( alert.gameObject.activeSelf ) { return; }
				
					//表示が終わっていなければスワイプさせない
					if( !this.okEvent ) { return; }

					if( Direction == kgGesture.Direction.left ) {
						// The tap action plays only if a next party exists by MaxPartyCount. The
						// index change runs regardless, and the setter clamps it.
						if( this.currentIndex + 1 < ShareExploreDB.Instance.MaxPartyCount ) {
							ShareAction.Instance.GameAction( Share.ACTION.TAP, null );
						}
						OnClickNextButton();
					} else if( Direction == kgGesture.Direction.right ) {
						if( 0 <= ( this.currentIndex - 1 ) ) {
							ShareAction.Instance.GameAction( Share.ACTION.TAP, null );
						}
						OnClickPrevButton();
					}
				};
			}

			var group = SingletonBase<GUI_TownB_MainContentController>.Instance;
			if( group == null ) { return; }
			// While the main content group is enabled, swipes on this screen are turned off, and
			// they come back when the group disables. Both handlers apply only while this screen
			// is active.
			group.onEnableEvt += () => {
				if( !this.gameObject.activeSelf ) { return; }
				this.gesture.enabled = false;
			};
			group.onDisableEvt += () => {
				if( !this.gameObject.activeSelf ) { return; }
				this.gesture.enabled = true;
			};
		}
	
		/// <summary>
		/// パーティーデータを反映(描画とイベントをセット)
		/// </summary>
		/// <param name="partyIndex">インデックス.</param>
		protected virtual void SetPartyData( int partyIndex ) {
			var troopsDB = ShareTroopsDB.Instance;
			// A party has five troop slots; each stored uid is resolved to troop data.
			Share.ExploreTroopsPartyInformation party = ShareExploreDB.Instance.GetPartyByIndex( partyIndex );
			Share.TroopsData[] troopses = new Share.TroopsData[ 5 ];
			for( int i = 0; i < 5; i++ ) {
				int u = party.GetTroopsUid( i );
				troopses[ i ] = troopsDB.GetTroopsDataByUid( u );
			}

			int castleLv = ShareFactoryDB.Instance.GetCastleData().level;
			int u2 = exploreParty_IsUnlockLv[partyIndex];
			// Passes the unlock level only while the castle is below it, otherwise 0. Example:
			// need 10 with castle 8 gives 10; with castle 12 it gives 0.
			int partySlotUnlockLevel = u2 <= castleLv ? 0 : u2;
			this.partySlotFront.SetPartyData( troopses );
			this.partySlotFront.setMILimit = partySlotUnlockLevel;

			this.prevButton.gameObject.SetActive( partyIndex > 0 );
			// Prev is hidden on the first party and next on the last.
			this.nextButton.gameObject.SetActive( partyIndex < this.partyCount - 1 );

			//押下出来なくする設定
			this.prevButton.collider.enabled = !keyEventActivable;
			this.nextButton.collider.enabled = !keyEventActivable;
			this.partyIconToggles[ this.currentIndex ].startsActive = true;

			//パーティ状態によって変更していかないといけないデータ
			this.partySlotFront.setMINum = party.GetCost();
			this.partySlotFront.setAreaName = "パーティー" + ( partyIndex + 1 );
			// The party label is shown only for parties that are not idle.
			this.partySlotFront.setAreaNameActive = ( party.status != Share.EXPLORE_STATUS.NONE );
		}

		private void SwitchPartySlot() {
			var temp = this.partySlotFront;
			this.partySlotFront = this.partySlotSide;
			this.partySlotSide = temp;
		}

		//-----------------------------------------------
		// アニメーション
		//-----------------------------------------------
		private void StartTween( float from, float to, iTween.EaseType ease, bool opposit ) {
			// Captured before the swap, so partyRole is the view leaving and partyRoleSub the one
			// arriving.
			this.partyRole = this.partySlotFront;
			this.partyRoleSub = this.partySlotSide;
			SwitchPartySlot();

			// Fills the new front, which is the previously hidden view.
			SetPartyData( currentIndex );

			// Over 0.15 s, iTween sends UpdateTween the eased value between from and to.
			iTween.ValueTo( this.gameObject, iTween.Hash( "from", from, "to", to, "time", 0.15f, "onupdate", "UpdateTween", "easetype", ease ) );
		}
	
		/// <summary>
		/// Updates the tween.
		/// </summary>
		/// <param name="val">Value.</param>
		private void UpdateTween( float val ) {
			// Example next at val -0.5: the outgoing view sits 40 left with alpha 0.5, and the
			// incoming one is at +80 from it (40 right), alpha 0.5. At -1 the incoming view rests
			// at the default position with alpha 1.
			float absVal = Mathf.Abs( val );
			Vector3 pos = Vector3.right * 80;

			this.partyRole.widget.alpha = 1.0f - absVal;
			this.partyRole.cacheTrans.localPosition = this.partySlotDefaultPosition + pos * val;

			Vector3 rs = pos * ( val < 0 ? 1 : -1 );
			this.partyRoleSub.widget.alpha = absVal;
			this.partyRoleSub.cacheTrans.localPosition = this.partyRole.cacheTrans.localPosition + rs;
		}

		private void OnClickNextButton() {
			this.currentIndex++;
		}

		private void OnClickPrevButton() {
			this.currentIndex--;
		}

		//キャンセルボタン
		/// <summary>
		/// Raises the click cancel button event.
		/// </summary>
		public virtual void OnClickCancelButton() {
			// In tutorial mode the party cannot be saved without a leader in slot 0.
			if( keyEventActivable ) {
				var troop = this.partySlotFront.GetPartyData();
				if( troop[0] == null ) {
					SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.show(
						"リーダー武将が必要です",
						"リーダー武将を設定してください",
						null
						);
					return;
				}
			}

			var communicator = SingletonBase<GUI_ServerCommunicate>.Instance;
			communicator.show = true;

			// The progress indicator is hidden for any result, but the screen closes and the
			// callback runs only when both codes report success.
			ShareExploreDB.Instance.ApplyExplorePartyAsync( delegate( Share.SERVER_EXPLORE_CODE code1, Share.SERVER_CODE code2 ) {
				SingletonBase<GUI_ServerCommunicate>.Instance.show = false;

				// 正常終了.
				if( code1 == Share.SERVER_EXPLORE_CODE.OK && code2 == Share.SERVER_CODE.SUCCESS ) {
					// 画面を閉じます.
					this.Hide();

					// 探索画面のリストに戻ります.
					if( this.onClickCancelButton != null ) {
						this.onClickCancelButton();
					}
				}
			} );
		}

		public void OnTapBackKeyToCancel() {
			// The back key goes through the cancel button, so the same leader check and save
			// apply.
			this.cancelButton.SendMessage( "OnClick" );
		}

		protected virtual void OnClickUnitSimpleView( GUI_TownB_SimpleView simpleView, int slotIndex ) {
			int si = slotIndex;
			ExplorePartySelect self = this;
			GUI_TownB_MainContentController target = SingletonBase<GUI_TownB_MainContentController>.Instance;
			// Registers the explore screen's close check with home navigation while the troop list
			// is open.
			target.backHomeChecks.Add( SingletonMonoBehaviour<Explore>.Instance.checkCloseAsync );
			// Swiping stays off while the troop list is open and is re-enabled in the selection
			// callback.
			this.gesture.enabled = false;
			ShareAction.Instance.GameAction( Share.ACTION.TAP, null );

			Share.ExploreTroopsPartyInformation p = ShareExploreDB.Instance.GetPartyByIndex( this._currentIndex );

			target.getContents<GUI_TownB_TroopsList>().showSelectExploreParty(
				p, this.exploreData, si,
				delegate( Share.TroopsData selectedTroops ) {
					self.gesture.enabled = true;

					// A null selection passes uid 0 to the slot, and the view is then redrawn from
					// the updated party.
					ShareExploreDB.Instance.ExchangeTroopsInParty( self._currentIndex, si, selectedTroops != null ? selectedTroops.UID : 0, true );

					self.SetPartyData( self._currentIndex );
				}
			);
		}

		//受付可能フラグをプロパティで
		private bool okEvent {
			// Backed by the global GUI_UserActionEventSetting rather than a field, so setting it
			// affects user-action acceptance beyond this screen.
			get { return GUI_UserActionEventSetting.IsUseAction(null); }
			set { GUI_UserActionEventSetting.SetUseAction(value); }
		}
	}
}
