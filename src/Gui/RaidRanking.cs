/*
 * Shows the raid ranking screen for one raid and boss, and lets the player page through it and
 * filter it. showRanking sends the first server request and stores the result in _rankingData.
 * showing and prepare then read that data, so both need showRanking to have succeeded first.
 * Filter selection and the high/low buttons go through onSearch, which replaces _rankingData and
 * scrolls the ring view. The SideContents and DataView helpers toggle the visible widgets between
 * the list, the "making up" message and the execute state.
 */
using UnityEngine;
using System.Collections;
using evrovel.unity.linq;

namespace Gui
{
	[GUI_TownB_ContentsAttribute("GUI/Contents/RaidRanking")]
	public class RaidRanking : GUI_TownB_Contents, IRequirePrepared
	{
		[SerializeField] private SideContents _side;
		[SerializeField] private DataView _ranking;

		/// <summary>
		/// The latest server reply. Every list redraw reads Rankings from here, so it is replaced
		/// as a whole on each successful fetch.
		/// </summary>
		private Share.RaidRankingData _rankingData;
		/// <summary>
		/// One request object is reused and changed in place by every search. Filter, fetch type
		/// and page therefore carry over from one request to the next.
		/// </summary>
		private Share.RaidGetRankingPostData _requestOption;
		private int _selectedIndex;
		/// <summary>
		/// Set once per showRanking call; showing picks the "making up" layout from it instead of
		/// the list.
		/// </summary>
		private bool _makingUp;
		private Share.RaidInfoData _raidInfo;
		// The contents this screen opened last ("raidRanking" once the ranking has arrived).
		private string lastContents;

		public RaidRanking () {}

		/// <summary>
		/// On RANKING_NOT_FOUND it goes straight back home. Any other non-OK code shows the common
		/// error alert and leaves earlier state untouched. Only a full success stores the data and
		/// opens this screen.
		/// </summary>
		public void showRanking (Share.RaidInfoData info) {
			SingletonBase<GUI_ServerCommunicate>.Instance.show = true;

			this._raidInfo = info;

			this._requestOption = new Share.RaidGetRankingPostData ();
			this._requestOption.RaidNo = info.Level;
			this._requestOption.BossNo = info.BossGuardianNo;

			ShareRaid.Instance.GetRaidRankingInfoAsync (this._requestOption, (Share.RaidRankingData ranking, Share.SERVER_RAID_CODE raid_code, Share.SERVER_CODE code) => {
				SingletonBase<GUI_ServerCommunicate>.Instance.show = false;

				if (raid_code == Share.SERVER_RAID_CODE.RANKING_NOT_FOUND) {
					SingletonBase<Raid>.Instance.backHome();
					return;
				}

				if (raid_code != Share.SERVER_RAID_CODE.OK || code != Share.SERVER_CODE.OK) {
					SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.showServerCommonError ((int)raid_code, code);
					return;
				}

				if (ranking == null) {
					this._side._typeLabel.text = "全国ランキング";
				} else {
					this._side._typeLabel.text = ranking.type_name;
				}

				this._rankingData = ranking;
				// Treated as "still being tallied" when the server sends no entries at all, either
				// null or an empty array.
				this._makingUp = ranking.Rankings == null || ranking.Rankings.Length == 0;

				// The list later scrolls to this index, so the player's own row is shown first.
				this._selectedIndex = kgLinq.kgIndexOf (this._rankingData.Rankings, x => x.IsSelf); // 自分の位置をセット


				lastContents = "raidRanking";
				controller.Open<RaidRanking> ();
			});
		}

		/// <summary>
		/// The side panel is anchored on all four edges to the side frame. The list is anchored on
		/// right, bottom and top only, so its left edge stays where the prefab puts it.
		/// </summary>
		public override void setupLayout (GUI_TownB_ContentsLayout layout, UIPanel panel) {

			this._side._layout.leftAnchor.target = layout.SideFrame;
			this._side._layout.rightAnchor.target = layout.SideFrame;
			this._side._layout.bottomAnchor.target = layout.SideFrame;
			this._side._layout.topAnchor.target = layout.SideFrame;

			this._ranking._layout.rightAnchor.target = layout.MainFrame;
			this._ranking._layout.bottomAnchor.target = layout.MainFrame;
			this._ranking._layout.topAnchor.target = layout.MainFrame;
		}

		private bool _finishInitial;
		public bool isCompleted {
			get { return this._finishInitial; }
			private set { this._finishInitial = value; }
		}

		/// <summary>
		/// Runs its body once; later calls end at once because _finishInitial is set. It waits
		/// several frames so the layout can settle, resizes the list to the final width, then
		/// scrolls to the player's row and forces the anchors to update. It reads _rankingData, so
		/// it must run after showRanking has stored a reply.
		/// </summary>
		public IEnumerator prepare () {
			if (this._finishInitial) {
				yield break;
			}

			yield return null;

			// ２重起動起立
			yield return null;

			// レイアウトを整えてもらうため
			yield return null;

			// レイアウト再描画
			this._ranking.resize();

			yield return null;

			// PvP 番号合わせ
			var index = kgLinq.kgIndexOf (this._rankingData.Rankings, x => x.IsSelf);

			// 今のやつを再反映（下へナビゲートした時おかしくなるため）
			this.updateData(index);

			// なぜか再描画されないので...
			kgNguiUtils.SetAnchorUpdate (this.transform, UIRect.AnchorUpdate.OnEnable);

			this._finishInitial = true;
		}

		private void Awake () {
			// Depths stack upwards from sortingOrder: list +1, selection panel +2, the selection's
			// inner list +3. The filter popup is drawn above the ranking rows.
			this._ranking._itemRoot.Panel.depth = sortingOrder + 1;
			this._side.selection.panel.depth = sortingOrder + 2;
			this._side.selection.selection.dataList.Panel.depth = sortingOrder + 3;

			this.observeEvt ();
		}

		/// <summary>
		/// In the non-making-up branch, setExecute(true) followed by setMakeUpState(false) leaves
		/// the buttons, background and ring view visible and the message hidden.
		/// </summary>
		protected override void showing () {
			// ランキング集計中
			if (this._makingUp) {
				this._side.setMakeUpState(true);
				this._ranking.setMakeUpState(true);

			} else {
				this._side.setExecuteState(Share.PVP_EXEC_STATE.RANKING);
				this._ranking.setExecute(true);
				this._side.setMakeUpState(false);
				this._ranking.setMakeUpState(false);

				// ランキング期間
				this._side.setPeriod(this._rankingData.StartTime, this._rankingData.EndTime);

				this._side._selection.set(this._rankingData, this._requestOption.FilterValue);

				this.updateData (this._selectedIndex);
			}
		}

		/// <summary>
		/// ItemCount must be set before updatePosition, so the ring view knows the range it scrolls
		/// within.
		/// </summary>
		private void updateData (int index = 0) {
			this._ranking._ringView.ItemCount = this._rankingData.Rankings.Length;
			this._ranking._ringView.updatePosition (index);
		}

		private void observeEvt () {
			// index is the data position of the first visible widget. Widget i shows
			// Rankings[index + i].
			this._ranking._ringView.updateWidgetsEvt += (index, widgets) => {
				for (var i = 0; i < widgets.Length; i++) {
					var data = this._rankingData.Rankings[index + i];

					var script = widgets[i].GetComponent<GUI_TownB_PvpRankingData>();
					script.set (data, this._raidInfo.RaidMode);
				}
			};

			// Here index is a position in Filters. Its fetch type and value go into the shared
			// request, and Page is reset to 0. The popup marks the new filter only inside the
			// success callback, so a failed request keeps the old mark.
			this._side._selection.selection.selectedEvt += (index) => {
				var _index = index;
				this._requestOption.FetchType = this._rankingData.Filters[_index].FetchType;
				this._requestOption.FilterValue = this._rankingData.Filters[_index].Value;
				this._requestOption.Page = 0;

				this.onSearch(this._requestOption, true, () => {
					this._side._selection.changeRanking(_index);
				});
			};

			// 上位・下位ランキング
			UIEventListener.Get (this._ranking._btHighOrder.gameObject).onClick += (go) => {
				// High and low order differ only in Page, 1 or 2, both sent with fetch type FREE.
				this._requestOption.FetchType = Share.RANKING_FETCH_TYPE.FREE;
				this._requestOption.Page = 1;
				this.onSearch (this._requestOption, true);
			};

			UIEventListener.Get (this._ranking._btLowOrder.gameObject).onClick += (go) => {
				this._requestOption.FetchType = Share.RANKING_FETCH_TYPE.FREE;
				this._requestOption.Page = 2;
				this.onSearch (this._requestOption, true);
			};

			// 報酬確認
			UIEventListener.Get (this._side._btReward.gameObject).onClick += (go) => {
				var gui = SingletonBase<GUI_TownB_MainContentController>.Instance;

				gui.getContents<RaidReward>().showReward(this._raidInfo, RaidReward.RewardType.ranking);
			};
		}

		private void onSearch (Share.RaidGetRankingPostData option, bool needHidePanel, System.Action callback = null) {
			// Offset is taken from the param of the reply currently held, so each request depends
			// on the previous one.
			option.Offset = this._rankingData.param;

			SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
			ShareRaid.Instance.GetRaidRankingInfoAsync (option, (Share.RaidRankingData ranking, Share.SERVER_RAID_CODE raid_code, Share.SERVER_CODE code) => {
				SingletonBase<GUI_ServerCommunicate>.Instance.show = false;

				// On failure nothing is replaced and the callback is not run.
				if (raid_code != Share.SERVER_RAID_CODE.OK || code != Share.SERVER_CODE.OK) {
					ShareAction.Instance.GameAction (Share.ACTION.TAP);
					SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.showServerCommonError ((int)raid_code, code);
					return;
				}

				ShareAction.Instance.GameAction (Share.ACTION.SELECT);

				this._rankingData = ranking;

				// Only a SELF search jumps to the player's own row; every other search starts at
				// the top.
				this._selectedIndex = option.FetchType == Share.RANKING_FETCH_TYPE.SELF ? kgLinq.kgIndexOf (this._rankingData.Rankings, x => x.IsSelf) : 0;

				if (needHidePanel) {
					this._side._selection.hide();
				}

				// An empty reply means different things by fetch type. For SELF it means the
				// player is out of range, so an alert is shown and the list is left as is. For
				// other searches it shows the "making up" message.
				if (this._rankingData.Rankings.Length == 0) {

					// 自分のランキング検索して出てこない場合
					if (option.FetchType == Share.RANKING_FETCH_TYPE.SELF) {
						this.showRankingSearchError ();

					// ランキング外のため
					} else {
						this._ranking.setMakeUpState (true);
					}

				// リストが出せる
				} else {
					this._ranking.setMakeUpState (false);
					this.updateData (this._selectedIndex);
				}

				if (callback != null) {
					callback ();
				}
			});
		}

		/*
		ランキング圏外の場合
		 */
		private void showRankingSearchError () {
			SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC.show (
				"ランキング圏外です",
				"ランキング圏外のため\n順位サーチできません。",
				(System.Action)null
			);
		}

		[System.Serializable]
		private class SideContents {
			[SerializeField] public UIWidget _layout;

			// 種別表示
			public UILabel _typeLabel;

			// 期間ラベル
			public UILabel _period;
			public UILabel _periodValue;

			// 報酬確認ボタン
			public UIButton _btReward;

			[SerializeField] public RaidRankingSelection _selection;
			public RaidRankingSelection selection {
				get { return this._selection; }
			}


			[SerializeField] public GameObject[] _hideNotExecute;
			/// <summary>
			/// Objects are shown only for the RANKING state and hidden for every other state. Null
			/// slots are skipped.
			/// </summary>
			public void setExecuteState (Share.PVP_EXEC_STATE state) {
				foreach (var obj in this._hideNotExecute) {
					if (obj == null) {
						continue;
					}

					obj.SetActive (state == Share.PVP_EXEC_STATE.RANKING);
				}
			}

			[SerializeField] public GameObject[] _hideMakingUp;
			/// <summary>
			/// The reverse of the flag: true hides every listed object.
			/// </summary>
			public void setMakeUpState (bool state) {
				foreach (var obj in this._hideMakingUp) {
					if (obj == null) {
						continue;
					}

					obj.SetActive (!state);
				}
			}

			public void setPeriod (System.DateTime begin, System.DateTime end) {
				// The end line starts with "～" and the start line with a full-width space, so the
				// two dates line up.
				this._periodValue.text = string.Format ("　{0}\n～{1}", this.periodString (begin), this.periodString (end));
			}

			private string periodString (System.DateTime time) {
				// The minute is padded to two digits and the hour is not. For example, 9:05 on 3
				// March gives "3/3（…）9:05".
				return string.Format ("{0}/{1}（{2}）{3}:{4:D2}", time.Month, time.Day, ShareUtils.DayObWeekString (time.DayOfWeek), time.Hour, time.Minute);
			}

			[System.Serializable]
			public class Filter {
				public UILabel _name;
				public UIButton _btShowSelection;
			}
		}

		[System.Serializable]
		private class DataView {
			[SerializeField] public UIWidget _layout;
			public UIButton _btHighOrder;
			public UIButton _btLowOrder;
			public UISprite _background;
			public kgRingScrollView _ringView;

			public UILabel _message;

			public kgRingScrollView _itemRoot {
				get { return this._ringView; }
			}

			/// <summary>
			/// The background is stretched horizontally to the layout width, and the rows are
			/// scaled evenly by the same factor. For example, a layout 1200 wide over a background
			/// 800 wide gives scale 1.5.
			/// </summary>
			public void resize () {
				var scale = (float)this._layout.width / (float)this._background.width;
				this._background.transform.localScale = new Vector3 (scale, 1, 1);
				this._ringView.TargetScale = new Vector3 (scale, scale, 1);
			}

			/// <summary>
			/// This and setMakeUpState toggle the same widgets and both overwrite _message.text.
			/// Whichever runs last decides the text.
			/// </summary>
			public void setExecute (bool isExecute) {
				this._btHighOrder.gameObject.SetActive (isExecute);
				this._btLowOrder.gameObject.SetActive (isExecute);
				this._background.gameObject.SetActive (isExecute);
				this._ringView.gameObject.SetActive (isExecute);

				this._message.gameObject.SetActive (!isExecute);
				this._message.text = "ただいまランキング休止期間中です。";
			}

			public void setMakeUpState (bool makingUp) {
				this._btHighOrder.gameObject.SetActive (!makingUp);
				this._btLowOrder.gameObject.SetActive (!makingUp);
				this._background.gameObject.SetActive (!makingUp);
				this._ringView.gameObject.SetActive (!makingUp);

				this._message.gameObject.SetActive (makingUp);
				this._message.text = "ただいまランキング集計中です。";
			}
		}
	}
}
