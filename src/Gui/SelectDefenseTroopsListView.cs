/*
 * Drives the troop list used to pick a defender for one castle-wall slot. The constructor
 * snapshots three things: the wall's troop uids, the uids held by the defense for this wall and
 * chara, and the cost figures. Each updateUi call restyles the page's reused views from that
 * snapshot. The CannotReason that updateUi leaves on a view is what checkSelectTroops later turns
 * into a yes or no plus two messages. Views showing a wall troop are remembered per slot, so their
 * label and dimming can be cleared when the view is reused for another troop or the list is
 * disposed.
 */
using System;
using System.Linq;
using evrovel.unity.linq;
using UnityEngine;
using Share;
using GUIEnum;

namespace Gui
{
	public class SelectDefenseTroopsListView : GUI_TownB_TroopsListView
	{
		GUI_TownB_TroopsList.SelectDefenseInfo selectInfo;

		CastleWallInformation wallInfo;

		/// <summary>
		/// Uids on the selected wall, in slot order; a troop's position here is the slot index that
		/// infoText labels and that placedViews is keyed by.
		/// </summary>
		int[] wallTroopsUids;

		/// <summary>
		/// View currently showing each wall slot's troop, or null; it has the same length as
		/// wallTroopsUids.
		/// </summary>
		GUI_TownB_UnitSimpleView[] placedViews;

		/// <summary>
		/// Uids the defense reports for this wall index and chara; updateUi marks them OTHER_LINE.
		/// </summary>
		int[] otherLineUids;

		int _maxCost;

		int _usedCost;

		int _wallCost;

		// コスト関係
		public int MaxCost
		{
			get { return _maxCost; }
			private set { _maxCost = value; }
		}
		
		public int UsedCost
		{
			get { return _usedCost; }
			private set { _usedCost = value; }
		}
		
		public int WallCost
		{
			get { return _wallCost; }
			private set { _wallCost = value; }
		}
		
		public SelectDefenseTroopsListView(GUI_TownB_TroopsList.SelectDefenseInfo info)
			: base(UnitSimpleViewType.defense)
		{
			sortType = new[] { Share.SORT_TYPE.RARITY, Share.SORT_TYPE.ELEMENT, Share.SORT_TYPE.UNIT, Share.SORT_TYPE.LEVEL, Share.SORT_TYPE.COST, Share.SORT_TYPE.DEFENSE_SKILL, Share.SORT_TYPE.AVAILABILITY, Share.SORT_TYPE.TROOPS_TYPE };

			selectInfo = info;
			wallInfo = selectInfo.defense.GetCastelWallInfo(info.wallIndex);
			wallTroopsUids = wallInfo.GetTroopsUids();
			placedViews = new GUI_TownB_UnitSimpleView[wallTroopsUids.Length];
			otherLineUids = info.defense.TroopsUids(info.wallIndex, info.chara);
			MaxCost = info.defense.DefenseCostMax;
			WallCost = wallInfo.GetCost(info.chara);
			// UsedCost is the cost the defense reports for this wall and chara; updateUi measures
			// every candidate's cost against MaxCost minus this value.
			UsedCost = info.defense.GetCost(info.wallIndex, info.chara);
		}

		/// <summary>
		/// この武将リストをmDispose.
		/// UI側の後処理も解除する
		/// </summary>
		public override void Dispose()
		{
			// Views are reused by the list, so any still marked as placed get their label removed
			// and layer reset before the base class disposes.
			foreach (var unit in placedViews)
			{
				if (unit != null)
				{
					unit.hideInfoLabel();
					unit.DispLayer_ = 0;
				}
			}

			base.Dispose();
		}

		/// <summary>
		/// UIの更新
		/// </summary>
		public override void updateUi(int page, TroopsData[] resource, GUI_TownB_UnitSimpleView[] display)
		{
			base.updateUi(page, resource, display);

			// Only pairs present in both arrays are styled; extra entries on either side are
			// ignored.
			int length = Math.Min(resource.Length, display.Length);
			for (int i = 0; i < length; i++)
			{
				GUI_TownB_UnitSimpleView simpleView = display[i];
				TroopsData troopsData = resource[i];

				// A troop already on this wall keeps CannotReason NONE even though DispLayer_ is 1, so it can
				// still be tapped to swap or remove.
				int index = wallTroopsUids.kgIndexOf(uid => uid == troopsData.UID);
				// A negative kgIndexOf result is treated as not on the wall.
				if (0 <= index)
				{
					// 確定で配置する武将
					simpleView.Handle = selectInfo.defense.IsLeader(troopsData);
					simpleView.showInfoLabelWithFrame(infoText(index), Color.red, 120);
					simpleView.DispLayer_ = 1;
					// Recording the view lets a later page that reuses it for another troop clear
					// the placed marking.
					placedViews[index] = simpleView;
					simpleView.CannotReason = SELECT_ERROR.NONE;
				}
				else
				{
					// 代表は変更できない
					simpleView.Handle = selectInfo.defense.IsLeader(troopsData);

					// 外したら解除する
					int removeIndex = placedViews.kgIndexOf(view => view == simpleView);
					// This view showed a wall troop before but now holds a different one, so its
					// slot entry, label and dimming are cleared first.
					if (0 <= removeIndex)
					{
						simpleView.DispLayer_ = 0;
						simpleView.hideInfoLabel();
						placedViews[removeIndex] = null;
					}

					// 探索で使用しているだったら選べない
					if (exploringUids.Any(uid => uid == troopsData.UID))
					{
						// Checks run in a fixed order and only the first match sets the reason:
						// exploring, then used on a wall, then in another line, then cost.
						simpleView.DispLayer_ = 1;
						simpleView.CannotReason = SELECT_ERROR.EXPLORING;
						simpleView.showInfoLabel("探索中");
					}
					// 拠点で使用しているかどうか
					else if (usedWallUids.Any(uid => uid == troopsData.UID))
					{
						simpleView.DispLayer_ = 1;
						simpleView.CannotReason = SELECT_ERROR.USED;
						simpleView.showInfoLabel("使用中");
					}
					// 出撃に含まれているかどうか
					else if (otherLineUids.Any(uid => uid == troopsData.UID))
					{
						simpleView.DispLayer_ = 1;
						simpleView.CannotReason = SELECT_ERROR.OTHER_LINE;
						simpleView.showInfoLabel("選択不可");
					}
					// コストが足りているか
					else if (MaxCost - UsedCost - troopsData.PLVMaster.Cost < 0)
					{
						// Example: MaxCost 100 and UsedCost 90 reject a cost of 15 (100 - 90 - 15
						// = -5) but accept 10, which leaves exactly 0.
						simpleView.DispLayer_ = 1;
						simpleView.CannotReason = SELECT_ERROR.COST_OVER;
						simpleView.showInfoLabel("コスト\nオーバー");
					}
					else
					{
						// Every field is reset here because the view may still carry a label and
						// layer from the troop it showed on an earlier page.
						simpleView.CannotReason = SELECT_ERROR.NONE;
						simpleView.DispLayer_ = 0;
						simpleView.hideInfoLabel();
					}
				}
			}
		}

		/// <summary>
		/// 選べるかどうかのフラグと、エラーメッセージ表記のための前のめりデータ
		/// </summary>
		public override bool checkSelectTroops(GUI_TownB_UnitSimpleView simpleView, out string message, out string trueMessage)
		{
			message = string.Empty;
			trueMessage = string.Empty;

			// NONE returns true with empty strings; each listed reason fills a short message and a
			// longer explanation and returns false; any reason not listed returns false with both
			// strings empty.
			switch (simpleView.CannotReason)
			{
				case SELECT_ERROR.NONE:
					return true;
				case SELECT_ERROR.USED:
					message = "使用中です";
					trueMessage = "他で使用しているため\nこの武将を入れることはできません。";
					break;
				case SELECT_ERROR.EXPLORING:
					message = "探索中です";
					trueMessage = "探索中のため\nこの武将を入れることはできません。";
					break;
				case SELECT_ERROR.COST_OVER:
					message = "コストオーバーです";
					trueMessage = "上限コストをオーバーするため\nこの武将を入れることはできません。";
					break;
				case SELECT_ERROR.SAME_TROOPS:
					message = "編成済みの武将です";
					trueMessage = "同じ武将を2体以上入れることはできません。";
					break;
				case SELECT_ERROR.OTHER_LINE:
					message = "別ラインで編成済みの武将です";
					trueMessage = "別のラインで編成済みのため\nこの武将を入れることはできません。";
					break;
			}

			return false;
		}

		private string infoText(int idx)
		{
			string rstring;
			// The slot being edited is labelled as selected; other slots get a 1-based number, so
			// slot index 2 shows 3.
			if (selectInfo.chara == idx)
			{
				rstring = "選択中";
			}
			else
			{
				rstring = (idx + 1).ToString();
			}

			return rstring;
		}
	}
}
