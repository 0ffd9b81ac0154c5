/*
 * Lists the helper troops available for an exploration so the player can pick who to bring, in a
 * ring scroll view that can be re-sorted. Awake builds the sort list and sort control and hooks
 * the scroll view's refresh to UpdateRingScrollView. Show loads the helper list asynchronously and
 * fills the view. Each refresh binds the visible widgets to their data and selection number.
 * Clicks then build _SelectData: up to MAX_SELECT toggled entries in multi mode, or one pick that
 * is accepted at once otherwise. The selection goes out through onClickAcceptButton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Share;
using UnityEngine;

namespace Gui
{
	public class ExploreHelperSelect : MonoBehaviour
	{
		/// <summary>
		/// Cap on entries in multi mode; a click on an unselected helper once this many are picked
		/// is ignored.
		/// </summary>
		private const int MAX_SELECT = 5;

		[SerializeField]
		private kgRingScrollView	_ScrollView;

		[SerializeField]
		private UIScrollView		_kgScrollView;
		
		[SerializeField]
		private GameObject			_SortInfoPrefab;

		[SerializeField]
		private UIDragScrollView	_DragScrollView;

		[SerializeField]
		private UIButton			_OkButton;
		
		
		private Share.ExploreHelperTroopsData[]	helperTroopsData;

		private GUI_TownB_SortInfo				sortInfo;

		private Share.SORT_TYPE[]				sortTypes;
		/// <summary>
		/// Index into sortTypes, not a SORT_TYPE value; it starts at 0 (RARITY), matching the
		/// initial index passed to setSortTypes.
		/// </summary>
		private int								currentSortType;

		/// <summary>
		/// Pick order matters: an entry's position plus one is the number shown on its widget, and
		/// 0 means unselected.
		/// </summary>
		private List<Share.ExploreHelperTroopsData> _SelectData;

		public Action	onClickBackButton;
		public Action<Share.ExploreHelperTroopsData[]>	onClickAcceptButton;

		private bool										_Multi;


		void Awake()
		{
			sortTypes = new Share.SORT_TYPE[]{
				Share.SORT_TYPE.RARITY,
				Share.SORT_TYPE.ELEMENT,
				Share.SORT_TYPE.UNIT,
				Share.SORT_TYPE.LEVEL,
				Share.SORT_TYPE.ATTACK,
				Share.SORT_TYPE.TROOPS_TYPE
			};
			
			// The ring view calls back with the data index of its first widget, so widget i shows
			// item number + i.
			this._ScrollView.updateWidgetsEvt += this.UpdateRingScrollView;

			{
				GameObject kgGo = NGUITools.AddChild(
					base.gameObject,
					this._SortInfoPrefab
				);
				
				kgGo.SetActive(true);
				
				this.sortInfo = kgGo.GetComponent<GUI_TownB_SortInfo>();
				this.sortInfo.transform.localPosition = new Vector3(-351f, 255f, 0f);
				this.sortInfo.sortButton.transform.localPosition = new Vector3(0f, -55, 0f);
				this.sortInfo.onSelected += this.OnSelectedSort;
				this.sortInfo.setSortTypes(this.sortTypes, 0);
			}

			var townMainContentController = GUI_TownB_MainContentController.Instance;
			// While this panel is active, its own scroll view is turned off whenever the main
			// content controller is enabled and back on when it is disabled.
			townMainContentController.onEnableEvt  += () => {
				if (!gameObject.activeSelf) return;

				_kgScrollView.enabled = false;
			};
			townMainContentController.onDisableEvt += () => {
				if (!gameObject.activeSelf) return;

				_kgScrollView.enabled = true;
			};
		}

		public void Show(bool active = true, bool multi = false)				// ← multiでnot _Multi(通常選出)対応
		{
			var multiTmp = multi;

			this.gameObject.SetActive(true);
			_Multi = multiTmp;
			
			this._OkButton.gameObject.SetActive(multiTmp);

			// Without fetching, single mode still clears the old pick, but multi mode keeps the
			// previous selection.
			if (!multiTmp && !active)
			{
				_SelectData = new List<Share.ExploreHelperTroopsData>();
			}

			if (!active) return;										// ← データ取得が不要な場合はここで終了


			_SelectData = new List<Share.ExploreHelperTroopsData>();		// ← 選択バッファの確保

			ShareExploreDB.Instance.GetExploreHelperListAsync(
				(hirBefList, err, code) =>
				{
					// On failure the callback returns early, so helperTroopsData and the view keep
					// their previous contents.
					if (err != Share.SERVER_EXPLORE_CODE.Success || code != Share.SERVER_CODE.SUCCESS) return;		// ← 通信エラーは何にもしない
					this.helperTroopsData = hirBefList ?? new Share.ExploreHelperTroopsData[0];

					this._ScrollView.ItemCount = this.helperTroopsData.Length;
					this._ScrollView.notifyUpdate();

					// An empty list shows a shortage alert that is given OnClickAcceptButton as
					// its action; with nothing selected, that path leads to the empty-selection
					// confirmation.
					if (hirBefList == null || hirBefList.Length == 0)		// ← フレンドがいなければ条件不足でダメっていう処理をやる
					{
						// 検索条件に合致するが不足しています。
						var titleMsgTmp = "フレンド不足";
						var bodyMsgTmp = "協力を依頼できるフレンドが\n不足しています。\n\n※再選出には1時間の時間経過が\n必要です";
						GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC.show(titleMsgTmp, bodyMsgTmp, this.OnClickAcceptButton);
						return;
					}

					// The caution notice is shown only in multi mode.
					if (!multiTmp) return;

					var titleMsg = "秘境の応援依頼";
					var bodyMsg = "※注意\nフレンドの状況によっては\n応援できない場合があります。";
					GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC.show(titleMsg, bodyMsg, null);

				}
			);
		}
		
		public void Hide()
		{
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// 伝播情報更新
		/// </summary>
		void UpdateRingScrollView(int number, UIWidget[] eventers)
		{
			for (var i = 0; i < eventers.Length; ++i)
			{
				var current_number = number + i;
				var exploreHelperInfo = eventers[i].GetComponent<ExploreHelperInfo>();

				var hirEvt = this.helperTroopsData[current_number];

				exploreHelperInfo.exploreHelperTroopsDataForSet = hirEvt;
				// IndexOf gives -1 for an unselected entry, so the number becomes 0; the second
				// pick shows 2.
				exploreHelperInfo._SelectNo = _SelectData.IndexOf(exploreHelperInfo.exploreHelperTroopsDataForSet) + 1;

				exploreHelperInfo.onClickSelectButton = this.OnClickHelperSelectButton;
				

				// The value shown on each unit follows the active sort: troop type text, attack,
				// or rarity for every other sort.
				if (this.sortTypes[this.currentSortType] == Share.SORT_TYPE.TROOPS_TYPE)
				{
					exploreHelperInfo.unitSimpleView.showParameter(ShareTroopsDB.Instance.TroopsTypeStr(hirEvt.unitInfo.troopsUnitInfo.cost_up_cat));
				}
				else if (this.sortTypes[this.currentSortType] == Share.SORT_TYPE.ATTACK)
				{
					exploreHelperInfo.unitSimpleView.showParameter(hirEvt.unitBtlPrmInfo.attack);
				}
				else
				{
					exploreHelperInfo.unitSimpleView.showRarity();
				}
			}
		}

		void OnClickHelperSelectButton(ExploreHelperInfo info)
		{
			var current_order = info._SelectNo;
			var hirEvt = info.exploreHelperTroopsDataForSet;

			if (_Multi)
			{
				// Removing shifts later picks down. With A, B and C picked, removing B renumbers C
				// from 3 to 2, so every widget is refreshed.
				if (current_order > 0)
				{
					_SelectData.Remove(hirEvt);
					_ScrollView.notifyUpdate();
				}
				else if (_SelectData.Count < MAX_SELECT)
				{
					_SelectData.Add(hirEvt);
					info._SelectNo = _SelectData.Count;
				}
			}
			else
			{
				// Single mode accepts right after the click, passing the list with this pick
				// added.
				_SelectData.Add(hirEvt);
				OnClickAcceptButton();
			}
		}

		public void OnClickAcceptButton()
		{
			if (_SelectData.Count == 0)
			{
				var titleMsg = "フレンドが選択されていません";
				var bodyMsg = "協力を依頼するフレンドが\n選択されていませんが\nよろしいですか？";
				// The accept callback runs only if the player confirms; it then receives an empty
				// array.
				GUI_TownB_AlertWindowEx.Instance.realContents.alertConfirmBasic.show(titleMsg,
															  bodyMsg, 
															  () => { this.onClickAcceptButton(_SelectData.ToArray()); },
															  null
															  );
			}
			else
			{
				onClickAcceptButton(_SelectData.ToArray());
			}
		}
		
		private void OnSelectedSort(int order)
		{
			this.currentSortType = order;
			
			this.Sort();
		}
		
		public void OnClickBackButton()
		{
			if (onClickBackButton != null) onClickBackButton();
		}

		void Sort()
		{
			// The chosen type moves to the front as the primary key, and the others keep their
			// order as tie-breakers. Choosing LEVEL (index 3) gives LEVEL, RARITY, ELEMENT, UNIT,
			// ATTACK, TROOPS_TYPE.
			var tLists = this.sortTypes.ToList();

			var tType = tLists[this.currentSortType];
			tLists.RemoveAt(this.currentSortType);
			tLists.Insert(0, tType);									// ← 連想配列にすると順番を守れないので一回の取り出しでやってしまおう
			var oInfo = tLists.Select(a => this.OrderInfo(a)).ToArray();

			this.helperTroopsData = this.helperTroopsData
				.OrdersBy(oInfo).ToArray();
			
			this._ScrollView.ItemCount = this.helperTroopsData.Length;
			this._ScrollView.notifyUpdate();

			// After the data order changes, the scroll position and scrollbars are recomputed.
			this._kgScrollView.UpdatePosition();
			this._kgScrollView.UpdateScrollbars(true);
		}

		ShareUtils.OrderInfo<Share.ExploreHelperTroopsData> OrderInfo(Share.SORT_TYPE sortType)
		{
			Func<Share.ExploreHelperTroopsData, object> keySelector = null;
			// Keys sort ascending by default; ELEMENT, UNIT and TROOPS_TYPE switch to descending.
			bool isAscending = true;
			
			switch (sortType)
			{
			case Share.SORT_TYPE.RARITY:
				keySelector = (hirEvt) => hirEvt.unitInfo.unitBaseInfoClient.rarity;
				break;
			case Share.SORT_TYPE.ELEMENT:
				keySelector = (hirEvt) => hirEvt.unitInfo.unitBaseInfoClient.element;
				isAscending = false;
				break;
			case Share.SORT_TYPE.UNIT:
				keySelector = (hirEvt) => OrderVal.ToInt(hirEvt.unitBtlPrmInfo.baseInfo.unit_type);
				isAscending = false;
				break;
			case Share.SORT_TYPE.LEVEL:
				keySelector = (hirEvt) => hirEvt.unitBtlPrmInfo.lv;
				break;
			case Share.SORT_TYPE.ATTACK:
				keySelector = (hirEvt) => hirEvt.unitBtlPrmInfo.attack;
				break;
			case Share.SORT_TYPE.TROOPS_TYPE:
				keySelector = (hirEvt) => hirEvt.unitInfo.troopsUnitInfo.cost_up_cat;
				isAscending = false;
				break;
			}
			return new ShareUtils.OrderInfo<Share.ExploreHelperTroopsData>(keySelector, isAscending);
		}
	}
}
