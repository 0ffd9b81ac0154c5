/*
 * Duel confirmation screen. It shows the chosen opponent and lets the player pick which of their
 * parties to send, by swiping or by page buttons. Two PvpSortieParty views are created from one
 * prefab and wrapped in edit views. Page changes load the newly selected party into the hidden
 * view, animate a swap, then flip Index so the roles of the two views trade places. The sortie
 * button ignores taps that come too quickly. It then starts the duel directly, or first goes
 * through the recording checks.
 */
using UnityEngine;
using Share;
using System;
using System.Text;

namespace Gui
{
	/// <summary>決闘確認コンテンツ</summary>
	[GUI_TownB_Contents("GUI/Contents/ConfirmPvp")]
	public class ConfirmPvp : GUI_TownB_Contents
	{
		#region 定数

		/// <summary>
		/// Number of party views used for page flipping. Index and UnchangedIndex wrap modulo this
		/// value, so with 2 they always name different views.
		/// </summary>
		private const int PARTY_NUM = 2;
		
		#endregion

		//---------- Editor アサイン

		[SerializeField]
		private UISprite spriteBoundary;

		// 対戦相手表示クラス
		[Serializable]
		private class Opponent
		{
			[SerializeField]
			private UISprite spriteFriend;
			[SerializeField]
			private Troops troops;
			[SerializeField]
			private UILabel labelLevel;
			[SerializeField]
			private UILabel labelName;
			[SerializeField]
			private UILabel labelLeagueRanking;
			[SerializeField]
			private UILabel labelPower;

			#region 公開メソッド

			/// <summary>
			/// Fills the opponent panel. A ranking or power of zero or less shows "--". Positive
			/// values get thousands separators, so a ranking of 12345 becomes "12,345位".
			/// </summary>
			public void set(PvpPlayer op)
			{
				this.labelLevel.text = op.lv.ToString();
				this.labelName.text = op.name;
				if (0 < op.ranking)
				{
					this.labelLeagueRanking.text = string.Format("{0:#,###}位", op.ranking) ;
				}
				else
				{
					this.labelLeagueRanking.text = "--" ;
				}
				
				if (0 < op.power)
				{
					this.labelPower.text = string.Format("{0:#,###0}", op.power);
				}
				else
				{
					this.labelPower.text = "--";
				}
				// The friend marker is visible only when the opponent's uuid is in the friend
				// list.
				this.spriteFriend.gameObject.SetActive(ShareFriendDB.Instance.IsFriend(op.uuid));
				// The leader troops number drives the icon and the attribute sprites in
				// Troops.set.
				this.troops.set(op.leaderTroopsId);
			}

			#endregion
		}
		[SerializeField]
		private Opponent opponent;
		
		// 部隊表示クラス
		[Serializable]
		private class Troops
		{
			[SerializeField]
			private UISprite spriteIcon;
			[SerializeField]
			private UISprite spriteRarity;
			[SerializeField]
			private UISprite spriteAttackType;
			[SerializeField]
			private UISprite spriteElement;

			#region 公開メソッド

			/// <summary>
			/// The icon is always set. When no troops info exists for the number, the rarity,
			/// attack type and element sprites are cleared instead of being left stale.
			/// </summary>
			public void set(int troopsNo)
			{
				// アイコン
				spriteIcon.setTroopsIcon(troopsNo);

				GUI_SpriteName spName = GUI_SpriteName.Instance;
				
				// 基礎データ参照
				TroopsInformation info = ShareTroopsDB.Instance.GetTroopsInfoByNo(troopsNo);
				if (null != info)
				{
					spriteRarity.spriteName = spName.GetUnitRarityNumber(info.PLVMaster.Rarity);
					this.spriteAttackType.spriteName = spName.GetAttackType(info.PLVMaster.AttackType);
					this.spriteElement.spriteName = spName.GetElementType(info.PLVMaster.ElementType);
				}
				else
				{
					// レアリティなしに
					spriteRarity.spriteName = string.Empty;
					this.spriteAttackType.spriteName = string.Empty;
					this.spriteElement.spriteName = string.Empty;
				}	
			}
			
			#endregion
		}

        // ページめくり
		[SerializeField]
		private GUI_TownB_PageIndicator pageIndicator;

		// 前の編成へ移動
		[SerializeField]
		private UIButton previousEditParty;
		
		// 次の編成へ移動
		[SerializeField]
		private UIButton nextEditParty;

		// 出撃情報の保持
		[SerializeField]
		private UIWidget sortieMergin;

		// 出撃情報
		[SerializeField]
		private PvpSortieParty sortieParty;

		/// <summary>
		/// Filled in Awake by setupSortiePartyView, then wrapped one-to-one by partyView.
		/// </summary>
		[NonSerialized]
		private PvpSortieParty[] sortiedpartyList = null;

		// 決闘する編成
		private int index;

		// 編成ボタンを押したとき
		// 決闘する一方を差し替え
		public int Index
		{
			get{
				return this.index;
			}
			
			set{
				// Wrapping modulo PARTY_NUM makes Index += 1 toggle between 0 and 1.
				this.index = value % PARTY_NUM;
			}
		}
		
		private GUI_TownB_EditView<PvpSortieParty>[] partyView = new GUI_TownB_EditView<PvpSortieParty>[PARTY_NUM];

		// 差し替えないほう
		public int UnchangedIndex { get{ return (this.Index + 1) % PARTY_NUM; } }
			
		// 差し替えるほうの編成
		public PvpSortieParty ChangeParty { get{ return this.partyView[this.Index].editView; } }
			
		// 差し替えないほうの編成
		public PvpSortieParty BasicParty { get{ return this.partyView[this.UnchangedIndex].editView; } }

		// 出撃ボタン
		[SerializeField]
		private UIButton btSortie;

		public UIButton BtSortie { get { return this.btSortie; } }
		public UIButton mEntryButton { get { return this.btSortie; } }	// CityMain's tutorial pointer

		// 表示している対戦相手のランキング
		private int rank;

		public int Rank
		{
			get { return this.rank; }
			private set { this.rank = value; }
		}
			
		/// <summary>
		/// pageIndicator.currentIndex is 1-based. This converts it to the 0-based party index that
		/// notifyPvpStart receives.
		/// </summary>
		public int CurPartyIndex
		{
			get { return this.pageIndicator.currentIndex - 1; }
		}
			
		private Share.PvpPlayer opParty;

		#region 公開メソッド

		/// <summary>
		/// Caches the opponent for the sortie callbacks and fills the opponent panel before opening
		/// this content.
		/// </summary>
		public void show(int rank, Share.PvpPlayer opParty)
		{
			this.opParty = opParty;

			this.Rank = rank;
			this.opponent.set(opParty);
			this.controller.Open<ConfirmPvp>();
		}

		#endregion

		public override void setupLayout(GUI_TownB_ContentsLayout layout, UIPanel panel)
		{
			this.spriteBoundary.leftAnchor.target = panel.transform;
			this.spriteBoundary.rightAnchor.target = panel.transform;
			this.spriteBoundary.bottomAnchor.target = panel.transform;
			this.spriteBoundary.topAnchor.target = panel.transform;
		}

		/// <summary>
		/// Order matters: the party views must exist before partyView wraps them, and partyView
		/// must be filled before observeEvt subscribes to their events.
		/// </summary>
		private void Awake()
		{
			this.setupSortiePartyView();

			for( int i = 0; i < PARTY_NUM; ++i )
			{
				this.partyView[i] = new GUI_TownB_EditView<PvpSortieParty>( this.sortiedpartyList[i] );
			}

			this.observeEvt();
		}

		protected override void showing()
		{
			CastleData castle = ShareFactoryDB.Instance.GetCastleData();
			// 変更直後はパーティからの上書きを行わせない
			this.pageUpdated_ = false;
			// The page indicator is 1-based, so the castle's saved camp party index is shifted by
			// one. pageUpdated_ is cleared first so that the next page update loads ChangeParty
			// directly instead of animating a swap.
			this.pageIndicator.setup(castle.partyNum, castle.campPartyIndex + 1);
			this.ChangeParty.setRanking(this.Rank);
			this.BasicParty.setRanking(this.Rank);
		}

		public override void onShow()
		{
			base.onShow();
			// Loads the party for the current page into the view currently in front.
			this.ChangeParty.setPartyIndex(this.pageIndicator.currentIndex - 1);
		}
        
		#region 非公開メソッド
		// 出撃部隊用のビューを用意
		private void setupSortiePartyView()
		{
			this.sortiedpartyList = new PvpSortieParty[PARTY_NUM];
			for (int i = 0; i < PARTY_NUM; ++i)
			{
				// Both views are instantiated under sortieMergin from the same prefab and are told
				// apart by the index suffix on their names.
				GameObject obj = Root.InstantiatePrefab(this.sortieParty.gameObject, this.sortieMergin.transform);
				obj.name = this.sortieParty.name + i.ToString();
				this.sortiedpartyList[i] = obj.GetComponent<PvpSortieParty>();
				
				// 色々機能を切る
				if (i == 1)
				{
					// The second view starts inactive.
					obj.SetActive(false);
				}			
			}
		}

		private bool pageUpdated_;   // ページめくり後はスワイプページ更新によりパーティ情報を更新
		
		/// <summary>ゲジェット登録</summary>
		private void observeEvt()
		{
			// swipe gesture
			kgGesture gesture = base.gameObject.AddComponent<kgGesture>();
			// Swipes are ignored while an alert window is open or when user actions are not
			// allowed.
			gesture.swipeEvt += (kgGesture.Direction direction) => {
				if (GUI_TownB_AlertWindowEx.Instance.gameObject.activeSelf)
				{
                    return;
				}

                if (!GUI_UserActionEventSetting.IsUseAction(null))
                {
                    return;
                }

                int step = 0;

				bool succeedSelectingParty = true;
				// A left swipe steps forward and a right swipe steps back. The tap sound plays
				// only when the target page lies within 1 to partyNum; applying the step is left
				// to pageIndicator.
				if (direction == kgGesture.Direction.left)
				{
					step = 1;

					CastleData castle = ShareFactoryDB.Instance.GetCastleData();
					if (castle.partyNum <= this.pageIndicator.currentIndex)
					{
						succeedSelectingParty = false;
					}
				}
				else if (direction == kgGesture.Direction.right)
				{
					step = -1;
					if (this.pageIndicator.currentIndex <= 1)
					{
						succeedSelectingParty = false;
					}
				}

				//編成を変更できた時のみ音を鳴らす
				if (succeedSelectingParty)
				{
					ShareAction.Instance.GameAction(ACTION.TAP);
				}

				this.pageIndicator.currentIndex += step;
			};

			this.pageIndicator.updatePageEvt += (int lastdex, int current) =>
			{
				// 前の編成へ移動ボタン
				this.previousEditParty.gameObject.SetActive(1 < current);

				// 次の編成へ移動ボタン
				this.nextEditParty.gameObject.SetActive(current < this.pageIndicator.length);

				// This is the first page update since showing. The party is written straight into
				// ChangeParty without a swap, and the flag is set so that later updates animate.
				if (this.pageUpdated_ == false)
				{
					// 変更直後なので上書き防止
					this.ChangeParty.setPartyIndex(current - 1);
					this.pageUpdated_ = true;
					return;
				}
				
				// ページが同じなら何もしない
				if (lastdex == current)
				{
					return;
				}
				
				// ページ以下のパーティを読んで差し替えない方を更新
				this.BasicParty.setPartyIndex(current - 1);

				// Moving to a higher page slides left. For example, going from page 2 to 3 gives a
				// difference of 1, which means left.
				GUI_TownB_EditView.Direction direction = (0 < current - lastdex) ? GUI_TownB_EditView.Direction.left : GUI_TownB_EditView.Direction.right;
				// BasicParty was just loaded with the new page's party. After the swap, the
				// following Index += 1 makes that view the ChangeParty, and the old one becomes
				// the hidden view for the next flip.
				GUI_TownB_EditView.Swap( this.partyView[this.Index], this.partyView[this.UnchangedIndex], direction, true, null);

				// 差し替えた方と差し替えない方を入れ替え
				this.Index += 1;
			};

			foreach (GUI_TownB_EditView<PvpSortieParty> partyView in this.partyView)
			{
				// Every party view opens the party editor for the party index it reports.
				partyView.editView.onClickEditParty += (int partyIndex) => {
					var contents = this.controller.getContents<GUI_TownB_EditParty>();
					contents.show(partyIndex, false);
				};
				
				partyView.editView.onClickConfirmSp += this.showSpSkillInfo;
			}


			// 前の編成へ移動ボタン
			UIEventListener.Get(this.previousEditParty.gameObject).onClick += (GameObject obj) => {
				// Lowers the page by one and relies on updatePageEvt for the swap. The button
				// itself is hidden on page 1.
				this.pageIndicator.currentIndex -= 1;
			};

			// 次の編成へ移動ボタン
			UIEventListener.Get(this.nextEditParty.gameObject).onClick += (GameObject obj) => {
				this.pageIndicator.currentIndex += 1;
			};

			#region 出撃ボタン

			// 連打防止処理用に最終のタップ時刻を記録しておく
			DateTime lastTapTime = ShareTime.Now.AddSeconds(-10);

			// goを押した時
			UIEventListener.Get(this.btSortie.gameObject).onClick += (GameObject go) =>
			{
				// lastTapTime lives in this closure and starts 10 seconds in the past, so the
				// first tap passes. Every tap resets it, even an ignored one, so taps keep being
				// dropped while they arrive less than a second apart.
				DateTime measurementTime = ShareTime.Now; // 計測しておく
				TimeSpan timeSpan = measurementTime - lastTapTime;
				lastTapTime = measurementTime; // 記録しておく
				if (timeSpan.TotalSeconds < 1)
				{
					// 前回のタップから1秒以内なら無視
					return;
				}
				
				// 録画設定の確認
				if (ShareTutorial.Instance.IsTutorialMode() || OptionData.IsLobiRecEnabled() == false)
				{
					// チュートリアル中も確認なしで開始
					GUI_TownB_Proxy.Instance.notifyPvpStart(
						this.CurPartyIndex,
						this.opParty
						);
					// In tutorial mode, or with recording disabled, the duel starts with no
					// further dialog.
					return;
				}

				// Otherwise the recording checks run first, and they start the duel only after
				// confirmation.
				this.confirmLobiRecSetting();
			};

			#endregion

		}

		/// <summary>部隊SP画面を表示</summary>
		private void showSpSkillInfo(int index)
		{
			// Here index is the party index from the view's event. Its troops are shown starting
			// at position 0.
			TroopsPartyInformation party = ShareTroopsDB.Instance.GetPartyByIndex(index);
			TroopsData[] troops = party.GetTroopsDataSet();

			GUI_TownB_AlertWindowEx.Instance.realContents.spAlert.show(troops, 0);
		}
		#region ロビ連確認用

		/// <summary> ロブイベントの表示確認 </summary>
		private void confirmLobiRecSetting()
		{
			// 録画NG武将が選択されている場合のエラーを先に表示
			if (this.checkRecNgInTroops() == false)
			{
				// checkRecNgInTroops has already opened the "start without recording" dialog, so
				// nothing more happens here.
				return;
			}
			// 撮影設定が有効な場合は出撃確認表示
			AlertSettingLobiRecBeforeBattle alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertLobirecSettingBeforeBattle;
			// A false answer cancels. True starts the duel with the current page's party and the
			// cached opponent.
			alert.show((bool IsConfirmed) =>
			{
				if (IsConfirmed == false)
				{
					// キャンセル
					return;
				}
				
				// 出撃
				GUI_TownB_Proxy.Instance.notifyPvpStart(
					this.CurPartyIndex,
					this.opParty
					);
			});
			return;
		}

		/// <summary>出撃隊に詠唱録画NG武将が含まれているか確認</summary>
		private bool checkRecNgInTroops()
		{
			// 部隊の中に録画NG武将が含まれる場合は撮影なしを確認
			if (ShareTroopsDB.Instance.CheckNoRecordingTroopsInParty(this.CurPartyIndex) ||
				this.opParty.isNgUnit)
			{
				// This fires when either the player's current party or the opponent contains a
				// unit that may not be recorded.
				this.confirmBattleStartWithoutRec();
				return false;
			}
			return true;
		}

		#endregion ロビ連確認用

		#region 出撃時

		/// <summary> 録画無しで出撃確認 </summary>
		private void confirmBattleStartWithoutRec()
		{
			string title = "動画を撮影できません";
			StringBuilder sb = new StringBuilder("撮影が許可されていない武将が\n");
			sb.AppendLine("含まれているため");
			sb.Append("動画を撮影することができません。");

			GUI_TownB_AlertConfirmBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertConfirmBasic;
			// Confirming starts the same duel as the other paths. The cancel action is null.
			alert.show(title, sb.ToString(), "はじめる", "やめる",
				() => {
					// 出撃
					GUI_TownB_Proxy.Instance.notifyPvpStart(
						this.CurPartyIndex,
						this.opParty
						);
				}, null);
		}

		#endregion 出撃時

		#endregion

	}
}
