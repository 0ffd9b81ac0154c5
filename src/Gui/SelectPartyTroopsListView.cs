/*
 * Drives the troop list of the party screen for one party slot. The constructor reads the party's
 * troop uids, the barracks cost limit from the castle data, and the cost the party reports for the
 * edited slot. updateUi then restyles the page's reused views from those values. Slot index 0 is
 * treated as the leader: it is shown with Handle set and labelled by infoText. checkSelectTroops
 * converts the CannotReason left on a view into a yes or no plus a short and a long message.
 */
using System;
using System.Linq;
using GUIEnum;
using evrovel.unity.linq;
using Share;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// 編成画面用 武将選択リスト
	/// </summary>
	public class SelectPartyTroopsListView : GUI_TownB_TroopsListView
	{
		private GUI_TownB_TroopsList.SelectPartyInfo selectInfo;
		/// <summary>
		/// Party uids in slot order; index 0 is the slot updateUi treats as the leader.
		/// </summary>
		private int[] _partyTroopsUids;
		/// <summary>
		/// View currently showing each party slot's troop, or null, kept so it can be reset when
		/// reused or disposed.
		/// </summary>
		private GUI_TownB_UnitSimpleView[] _placedViews;
		/// <summary>
		/// True when the uid at the edited slot is 0.
		/// </summary>
		private bool _isLeaderEmpty;
		private int _maxCost;

		private int _usedCost;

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

		public SelectPartyTroopsListView(GUI_TownB_TroopsList.SelectPartyInfo info) :
			base(UnitSimpleViewType.party)
		{
			sortType = new[] { Share.SORT_TYPE.RARITY, Share.SORT_TYPE.ELEMENT, Share.SORT_TYPE.UNIT, Share.SORT_TYPE.LEVEL, Share.SORT_TYPE.COST, Share.SORT_TYPE.ATTACK, Share.SORT_TYPE.BASE_POPULATION, Share.SORT_TYPE.SORTIE_GAUGE, Share.SORT_TYPE.OFFENSE_SKILL, Share.SORT_TYPE.AVAILABILITY, Share.SORT_TYPE.TROOPS_TYPE };

			selectInfo = info;
			_partyTroopsUids = info._mTroopParty2.GetTroopsUids();
			_placedViews = new GUI_TownB_UnitSimpleView[_partyTroopsUids.Length];
			CastleData castleData = ShareFactoryDB.INSTANCE.GetCastleData();
			// The limit comes from the castle's barracks space, not from the party.
			MaxCost = castleData.BarracksMaxSpace;
			UsedCost = info._mTroopParty2.GetCost(info._mSlot2);
			_isLeaderEmpty = info._mTroopParty2.GetTroopsUid(info._mSlot2) == 0;
		}

		/// <summary>
		/// この武将リストをmDispose.
		/// UI側の後処理も解除する
		/// </summary>
		public override void Dispose()
		{
			// Reused views that still show a party slot get their label and dimming removed before
			// the base class disposes.
			foreach (var unit in _placedViews)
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

			int length = Math.Min(resource.Length, display.Length);
			for (int i = 0; i < length; ++i)
			{
				GUI_TownB_UnitSimpleView simpleView = display[i];
				TroopsData troopsData = resource[i];
				int index = _partyTroopsUids.kgIndexOf(uid => uid == troopsData.UID);
				if (0 <= index)
				{
					//編成情報を配置した
					simpleView.showInfoLabelWithFrame(infoText(index), Color.red, 120);
					// Handle marks only the leader slot.
					simpleView.Handle = (index == 0);
					simpleView.DispLayer_ = 1;

					_placedViews[index] = simpleView;

					// When the edited slot holds uid 0, the troop in slot 0 gets NO_LEADER, so
					// tapping it fails with the leader message in checkSelectTroops.
					if (index == 0 && _isLeaderEmpty)
					{
						simpleView.CannotReason = SELECT_ERROR.NO_LEADER;
					}
					else
					{
						simpleView.CannotReason = SELECT_ERROR.NONE;
					}
				}
				else
				{
					simpleView.Handle = false;

					//編成画面から解除
					int removeIndex = _placedViews.kgIndexOf(view => view == simpleView);
					// The view was showing a party troop earlier but now holds another one, so its
					// slot entry and marking are cleared.
					if (0 <= removeIndex)
					{
						simpleView.DispLayer_ = 0;
						_placedViews[removeIndex] = null;
						simpleView.hideInfoLabel();
					}

					//拠点で使用しているかどうか
					if (usedWallUids.Any(uid => uid == troopsData.UID))
					{
						// Only the first matching check applies: used on a wall, then exploring,
						// then cost; unlike the defense list there is no other-line check.
						simpleView.DispLayer_ = 1;
						simpleView.showInfoLabel("使用中");
						simpleView.CannotReason = SELECT_ERROR.USED;
					}
					//探検隊に配置してるかどうか
					else if (exploringUids.Any(uid => uid == troopsData.UID))
					{
						simpleView.DispLayer_ = 1;
						simpleView.showInfoLabel("探索中");
						simpleView.CannotReason = SELECT_ERROR.EXPLORING;
					}
					//足りているかどうか
					else if (MaxCost - UsedCost - troopsData.PLVMaster.Cost < 0)
					{
						// Example: a limit of 50 with 45 used rejects a troop of cost 6 (-1) and
						// accepts one of cost 5 (0).
						simpleView.DispLayer_ = 1;
						simpleView.CannotReason = SELECT_ERROR.COST_OVER;
						simpleView.showInfoLabel("コスト\nオーバー");
					}
					else//武将選択可能
					{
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

			// NO_LEADER is handled here; OTHER_LINE and any other reason not listed return false
			// with empty messages.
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
				case SELECT_ERROR.NO_LEADER:
					message = "リーダーをはずせません";
					trueMessage = "リーダー武将をはずすことはできません。";
					break;
				case SELECT_ERROR.SAME_TROOPS:
					message = "編成済みの武将です";
					trueMessage = "同じ武将を2体以上入れることはできません。";
					break;
			}

			return false;
		}
		
		public string infoText(int uid)
		{
			// The argument is a slot index: the edited slot reads as selected, slot 0 as the
			// leader, and any other slot as サブ followed by its index, so slot 2 gives サブ2.
			if (selectInfo._mSlot2 == uid)
			{
				return "選択中";
			}
			if (uid == 0)
			{
				return "リーダー";
			}
			return "サブ" + uid;
		}
	}
}
