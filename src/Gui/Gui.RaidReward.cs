/*
 * Shows the raid reward screen with three tabs: cumulative reward tiers, mission rewards and
 * ranking rewards. showReward asks the server for reward data for the raid's level and boss. On a
 * missing result it returns home, on an error or a suspended event it shows an alert, and
 * otherwise it stores the data and opens this contents. showing() then fills in the period,
 * damage, rank and list count and opens the requested tab. prepare stretches the layout to the
 * screen width over several frames and sets isLayouted, which the mission and ranking HTML
 * coroutines wait for before they render.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// EMP レイド報酬一覧
	/// </summary>
	[GUI_TownB_ContentsAttribute("GUI/Contents/RaidReward")]
	public class RaidReward : GUI_TownB_Contents, IRequirePrepared
	{
		/// <summary>
		/// Pairs a tab button with its highlight sprite. isOn reads and writes that sprite's active
		/// flag, and the show methods use it as the marker for the current tab.
		/// </summary>
		[Serializable]
		class ButtonInfo
		{
			[SerializeField]
			GUI_BasicButtonAnimation btnButton;

			[SerializeField]
			UISprite onSprite;

			public GUI_BasicButtonAnimation button
			{
				get { return btnButton; }
			}

			public bool isOn
			{
				get { return onSprite.gameObject.activeSelf; }
				set { onSprite.gameObject.SetActive(value); }
			}
		}

		[SerializeField]
		UISprite scl01;

		[SerializeField]
		UIWidget upperUI;

		[SerializeField]
		UISprite btn_userTotalReward_bg;

		[SerializeField]
		ButtonInfo btn_userTotalReward;

		[SerializeField]
		ButtonInfo btn_missionComplete;

		[SerializeField]
		ButtonInfo btn_ranking;

		[SerializeField]
		UILabel lbl_title;

		[SerializeField]
		UILabel lbl_period;

		[SerializeField]
		UIWidget userTotalRewardUI;

		[SerializeField]
		UILabel lbl_mydata;

		[SerializeField]
		UILabel lbl_ranking;

		[SerializeField]
		UISprite userTotalReward_Under;

		[SerializeField]
		UILabel lbl_myitems_bottom;

		[SerializeField]
		kgRingScrollView rewardList;

		[SerializeField]
		UIScrollBar scl_reward;

		[SerializeField]
		kgHtmlView kghtml_missioncomp;

		[SerializeField]
		kgHtmlView kghtml_rank;

		[Header("見出し")]
		[SerializeField]
		UILabel lbl_heading;

		/// <summary>
		/// raidInfo is set on every request, but rewardData and currentShowType change only when
		/// the response succeeds.
		/// </summary>
		Share.RaidInfoData raidInfo;
		Share.RaidRewardData rewardData;
		RewardType currentShowType;

		/// <summary>
		/// 画面幅に合わせた拡大が済んだかどうか
		/// </summary>
		bool isLayouted;

		/// <summary>
		/// 配置位置調整
		/// </summary>
		public bool isCompleted { get; protected set; }

		/// <summary>
		/// 有効かどうか
		/// </summary>
		bool valid = true;

		/// <summary>
		/// 現在の報酬段階
		/// </summary>
		int currentRewardIndex;

		/// <summary>
		/// 画面幅に合わせた横方向の拡大率
		/// </summary>
		float widthScale;

		/// <summary>
		/// Either the defeat-count or the cumulative-damage wording, passed to every list row.
		/// </summary>
		string rewardName;

		/// <summary>
		/// 報酬表示
		/// </summary>
		public void showReward(Share.RaidInfoData info, RewardType type)
		{
			RewardType typeChange = type;

			raidInfo = info;

			// The busy indicator is hidden first thing in the callback, so it is cleared on every
			// return path.
			GUI_ServerCommunicate.Instance.show = true;
			ShareRaid.Instance.GetRaidRewardInfoAsync(info.Level, info.BossGuardianNo, (data, ret_code, ret) =>
			{
				GUI_ServerCommunicate.Instance.show = false;

				if (ret_code == Share.SERVER_RAID_CODE.REWARD_NOT_FOUND)
				{
					// 結果が存在しない場合は、レイド画面に
					Raid.Instance.backHome();
					return;
				}
				else if (ret_code != Share.SERVER_RAID_CODE.OK || ret != Share.SERVER_CODE.Success)
				{
					GUI_TownB_AlertBasic win = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
					win.showServerCommonError((int)ret_code, ret);
					return;
				}

				// まだイベント休止期間中の場合はダメ
				if (data.resultStatus == Share.RESULT_STATUS.YET)
				{
					GUI_TownB_AlertBasic win = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
					win.show("イベント休止期間中です", "イベントが休止期間中のため\n報酬画面は表示出来ません。", null);
					return;
				}

				rewardData = data;
				currentShowType = typeChange;

				// NORMAL mode counts defeats; every other mode shows cumulative damage.
				lbl_heading.text = data.RaidMode == Share.RAID_MODE.NORMAL ? "あなたの討伐数" : "あなたの累計ダメージ";
				rewardName = data.RaidMode == Share.RAID_MODE.NORMAL ? "討伐数" : "累計ダメージ";

				controller.Open<RaidReward>();
			});
		}

		public override void setupLayout(GUI_TownB_ContentsLayout canvasScreen, UIPanel alertPanel)
		{
			scl01.leftAnchor.target = canvasScreen.MainFrame;
			scl01.bottomAnchor.target = alertPanel.transform;
			scl01.topAnchor.target = canvasScreen.MainFrame;

			upperUI.leftAnchor.target = canvasScreen.MainFrame;
			upperUI.rightAnchor.target = canvasScreen.MainFrame;
			upperUI.bottomAnchor.target = alertPanel.transform;
			upperUI.topAnchor.target = canvasScreen.MainFrame;
		}

		public IEnumerator prepare()
		{
			if (isCompleted)
				yield break;

			// Waits two frames so the anchors set in setupLayout have resolved before any width is
			// read.
			yield return null;
			yield return null;

			// 画面幅に合わせて横に伸ばす
			int screenWidth = controller.layout.background.width;
			// For example, a background 1280 wide and scl01 1024 wide give a horizontal scale of
			// 1.25.
			widthScale = (float)screenWidth / (float)scl01.width;
			scl01.transform.localScale = new Vector3(widthScale, 1f, 1f);
			isLayouted = true;
			yield return null;

			// 一覧のパネル幅に合わせて項目を拡大
			UIPanel panel = rewardList.GetComponent<UIPanel>();
			float scale = panel.width / rewardList.WidgetSize.x;
			rewardList.TargetScale = new Vector3(scale, scale, 1f);
			yield return null;
			yield return null;

			// 位置が決まったのでアンカーを外す
			panel.leftAnchor.target = null;
			panel.rightAnchor.target = null;
			panel.bottomAnchor.target = null;
			panel.topAnchor.target = null;
			isCompleted = true;
		}

		void Awake()
		{
			rewardList.wrapPool.wrapIndex = rewardList.VerticalDrawCount + 1;
			observeEvt();
		}

		void OnDisable()
		{
			// The show methods return early when their button is already on. Clearing all three
			// here lets the next showing run the chosen tab again.
			btn_userTotalReward.isOn = false;
			btn_missionComplete.isOn = false;
			btn_ranking.isOn = false;
		}

		protected override void showing()
		{
			// 期間の更新
			DateTime before = rewardData.StartDate;
			DateTime after = rewardData.EndDate;
			lbl_period.text = string.Format("　{0}\n～{1}", periodString(before), periodString(after));

			// 報酬情報の取得
			Share.RaidUserRewardInfo[] rewardInfo = rewardData.List;

			// ボスダメージ
			lbl_mydata.text = rewardData.TotalDamage.ToString("#,###0");

			// 現在の報酬段階
			currentRewardIndex = 0;

			// Stops at the first tier whose threshold is at or below the total damage. With
			// thresholds [1000, 500, 100] and a damage of 600, the index is 1; if no tier
			// qualifies, it ends equal to the list length.
			while (currentRewardIndex < rewardInfo.Length)
			{
				// 現在の達成値を超えていたら現在の報酬段階として設定
				if (rewardInfo[currentRewardIndex].DamageRank <= rewardData.TotalDamage)
					break;

				++currentRewardIndex;
			}

			// ランキング
			if (rewardData.TotalDamageRank <= 0)
			{
				lbl_ranking.text = "--";
			}
			else
			{
				lbl_ranking.text = rewardData.TotalDamageRank.ToString("#,###0");
			}

			// レイド報酬一覧の初期表示位置
			valid = true;
			{
				rewardList.ItemCount = rewardData.List.Length;
			}

			// 表示
			switch (currentShowType)
			{
				case RewardType.userTotal:
					showUserTotalReward();
					break;
				case RewardType.missionComplete:
					showMissionCompleteReward();
					break;
				case RewardType.ranking:
					showRankingReward();
					break;
			}

			// 総討伐数
			if (0 < raidInfo.totalDefeatCount)
			{
				lbl_myitems_bottom.text = raidInfo.totalDefeatCount.ToString("#,###0");
			}
			else
			{
				lbl_myitems_bottom.text = "--";
			}
		}

		/// <summary>
		/// 累計報酬を表示
		/// </summary>
		void showUserTotalReward()
		{
			if (btn_userTotalReward.isOn)
				return;

			btn_userTotalReward.isOn = true;
			btn_missionComplete.isOn = false;
			btn_ranking.isOn = false;
			userTotalRewardUI.gameObject.SetActive(true);
			userTotalReward_Under.gameObject.SetActive(false);
			rewardList.gameObject.SetActive(true);
			scl_reward.gameObject.SetActive(true);
			kghtml_missioncomp.hide();
			kghtml_rank.hide();

			if (valid)
			{
				// Passes the tier index minus two, so index 5 gives 3. Because valid is then
				// cleared, this scroll happens only once per showing.
				rewardList.updatePosition(currentRewardIndex - 2);
				valid = false;
			}
		}

		/// <summary>
		/// ミッション報酬を表示
		/// </summary>
		void showMissionCompleteReward()
		{
			if (btn_missionComplete.isOn)
				return;

			btn_userTotalReward.isOn = false;
			btn_missionComplete.isOn = true;
			btn_ranking.isOn = false;
			userTotalRewardUI.gameObject.SetActive(false);
			userTotalReward_Under.gameObject.SetActive(false);
			rewardList.gameObject.SetActive(false);
			scl_reward.gameObject.SetActive(false);
			kghtml_rank.hide();
			
			// The HTML is shown by a coroutine because it must wait for prepare to finish the
			// layout.
			StartCoroutine(showMissionCompleteRewardCoroutine());
		}

		/// <summary>
		/// ランキング報酬を表示
		/// </summary>
		void showRankingReward()
		{
			if (btn_ranking.isOn)
				return;

			btn_userTotalReward.isOn = false;
			btn_missionComplete.isOn = false;
			btn_ranking.isOn = true;
			userTotalRewardUI.gameObject.SetActive(false);
			userTotalReward_Under.gameObject.SetActive(true);
			rewardList.gameObject.SetActive(false);
			scl_reward.gameObject.SetActive(false);
			kghtml_missioncomp.hide();

			StartCoroutine(showRankingRewardCoroutine());
		}

		/// <summary>
		/// イベント
		/// </summary>
		void observeEvt()
		{
			UIEventListener.Get(btn_userTotalReward.button.gameObject).onClick += delegate (GameObject go)
			{
				showUserTotalReward();
			};

			UIEventListener.Get(btn_missionComplete.button.gameObject).onClick += delegate (GameObject go)
			{
				showMissionCompleteReward();
			};

			UIEventListener.Get(btn_ranking.button.gameObject).onClick += delegate (GameObject go)
			{
				showRankingReward();
			};

			// Row i maps to rewardData.List[startIndex + i]. A row is marked active when its
			// threshold is at or below the total damage, which is the same test showing() uses.
			rewardList.updateWidgetsEvt += delegate (int startIndex, UIWidget[] ui){

				for (int i = 0; i < ui.Length; ++i)
				{
					// ユーザー報酬情報
					Share.RaidUserRewardInfo info = rewardData.List[startIndex + i];

					GUI_TownB_RewardListView widget = ui[i].GetComponent<GUI_TownB_RewardListView>();
					widget.point = info.DamageRank;
					widget.set(info.Range, rewardName);
					widget.active = info.DamageRank <= rewardData.TotalDamage;
				}
			};
		}

		/// <summary>
		/// ミッション報酬表示コルーチン
		/// </summary>
		/// <returns></returns>
		IEnumerator showMissionCompleteRewardCoroutine()
		{
			while (!isLayouted)
				yield return null;
			
			kghtml_missioncomp.show(rewardData.missionComp, null);
		}

		/// <summary>
		/// ランキング報酬表示コルーチン
		/// </summary>
		/// <returns></returns>
		IEnumerator showRankingRewardCoroutine()
		{
			while (!isLayouted)
				yield return null;
			
			kghtml_rank.show(rewardData.showRankingReward, null);
		}

		/// <summary>
		/// 表示する報酬種類
		/// </summary>
		public enum RewardType
		{
			/// <summary>
			/// 累計報酬
			/// </summary>
			userTotal,

			/// <summary>
			/// ミッション報酬
			/// </summary>
			missionComplete,

			/// <summary>
			/// 順位報酬
			/// </summary>
			ranking
		}

		/// <summary>
		/// 表示文字列生成
		/// </summary>
		string periodString(DateTime date)
		{
			// The minute is zero-padded to two digits, but the month, day and hour are not padded.
			return string.Format("{0}/{1}（{2}）{3}:{4:D2}", 
				new object[]
				{
					date.Month,
					date.Day,
					ShareUtils.DayObWeekString(date.DayOfWeek),
					date.Hour,
					date.Minute 
				});
		}
	}
}
