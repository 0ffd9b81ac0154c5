/*
 * Selection list for filling slot _mSlot2 of an explore party. The constructor keeps the party's
 * UIDs, the barracks space limit and the party cost from GetCost(_mSlot2). It sets m_isPartyLeader
 * when that slot holds UID 0. updateUi labels party members by slot and gives other troops a block
 * reason; checkSelectTroops turns that reason into dialog texts, and Dispose clears the member
 * views it tracked.
 */
using System.Linq;
using UnityEngine;
using Share;
using evrovel.unity.linq;

namespace Gui
{
	public class
	SelectExplorePartyTroopsListView : GUI_TownB_TroopsListView
	{
		private GUI_TownB_TroopsList.SelectPartyInfo m_info;
		private int[] m_troopsUids;
		private GUI_TownB_UnitSimpleView[] troops_view;
		private bool m_isPartyLeader;
		private Share.ExploreListData exploreListData;
		public int troopsLimitCost { get; private set;}
		public int currentPartyCost { get; private set;}

		public SelectExplorePartyTroopsListView(GUI_TownB_TroopsList.SelectPartyInfo info, Share.ExploreListData exploreListData)
			: base(GUIEnum.UnitSimpleViewType.party)
		{
			this.exploreListData = exploreListData;
			// Replaces the base columns. ATTACK, SORTIE_GAUGE and BASE_POPULATION are absent, so
			// the base updateUi shows a value only for TROOPS_TYPE, which is sortNo 6 here.
			sortType = new Share.SORT_TYPE[]	{
				Share.SORT_TYPE.RARITY,
				Share.SORT_TYPE.ELEMENT,
				Share.SORT_TYPE.UNIT,
				Share.SORT_TYPE.LEVEL,
				Share.SORT_TYPE.COST, 	
				Share.SORT_TYPE.AVAILABILITY,
				Share.SORT_TYPE.TROOPS_TYPE,
			};
			m_info = info;
			m_troopsUids = info._mTroopParty2.GetTroopsUids();
			// Parallel to m_troopsUids: the view now showing the member in each slot, or null.
			troops_view = new GUI_TownB_UnitSimpleView[m_troopsUids.Length];
			var castle = ShareFactoryDB.Instance.GetCastleData();
			troopsLimitCost = castle.BarracksMaxSpace;
			currentPartyCost = info._mTroopParty2.GetCost(info._mSlot2);
			m_isPartyLeader = info._mTroopParty2.GetTroopsUid(info._mSlot2) == 0;
		}

		/// <summary>
		/// Resets only the member views recorded in troops_view, then calls the base Dispose.
		/// </summary>
		public override void Dispose()
		{
			foreach (var i in troops_view) {
				if (i != null) {
					i.hideInfoLabel();
					i.DispLayer_ = 0;
				}
			}
			base.Dispose();
		}

		public override void updateUi(int sortNo, Share.TroopsData[] troopsList, GUI_TownB_UnitSimpleView[] viewItems)
		{
			base.updateUi(sortNo, troopsList, viewItems);

			for (int i = 0, max = System.Math.Min(troopsList.Length, viewItems.Length); i < max; i++) {
				var itemView = viewItems[i];
				var troops = troopsList[i];
				var index = m_troopsUids.kgIndexOf(id => id == troops.UID);
				if (0 <= index) {
					itemView.showInfoLabelWithFrame(infoText(index), Color.red, 120);
					itemView.DispLayer_ = 1;
					troops_view[index] = itemView;
					// A member in slot 0 is blocked as NO_LEADER when m_isPartyLeader is set.
					// Otherwise the explore requirement is checked only when slot 0 is being
					// edited and exploreListData is given.
					if (index == 0 && m_isPartyLeader) {
						itemView.CannotReason = Share.SELECT_ERROR.NO_LEADER;
					} else if (exploreListData != null
					           && m_info._mSlot2 == 0
					           && !ShareExploreDB.Instance.CheckRequirement(exploreListData, troops))
					{//条件チェック
						itemView.DispLayer_ = 1;
						itemView.CannotReason = Share.SELECT_ERROR.NOT_CONFITION;
					} else {
						itemView.CannotReason = Share.SELECT_ERROR.NONE;
					}
				} else {
					var currentIndex = troops_view.kgIndexOf(e => e == itemView);
					if (0 <= currentIndex) {
						itemView.DispLayer_ = 0;
						troops_view[currentIndex] = null;
						itemView.hideInfoLabel();
					}
					// The cost check comes first: with a limit of 100, a current cost of 90 and a
					// unit cost of 15 the result is -5, giving COST_OVER.
					if (troopsLimitCost - currentPartyCost - troops.PLVMaster.Cost < 0) {
						itemView.DispLayer_ = 1;
						itemView.CannotReason = Share.SELECT_ERROR.COST_OVER;
						itemView.showInfoLabel("コスト\nオーバー");
					} else if (usedUids.Any(a => a == troops.UID)) {
						itemView.DispLayer_ = 1;
						itemView.CannotReason = Share.SELECT_ERROR.USED;
						itemView.showInfoLabel("使用中");
					} else if (exploringUids.Any(a => a == troops.UID)) {//探索中
						itemView.DispLayer_ = 1;
						itemView.CannotReason = Share.SELECT_ERROR.USED;
						itemView.showInfoLabel("探索中");
					} else if (exploreListData != null
					           && m_info._mSlot2 == 0
					           && !ShareExploreDB.Instance.CheckRequirement(exploreListData, troops))
					{//条件チェック
						itemView.DispLayer_ = 1;
						itemView.CannotReason = Share.SELECT_ERROR.NOT_CONFITION;
						itemView.showInfoLabel("条件不足");
					} else {
						itemView.CannotReason = Share.SELECT_ERROR.NONE;
						itemView.DispLayer_ = 0;
						itemView.hideInfoLabel();
					}
				}
			}
		}

		/// <summary>
		/// Only NONE returns true. Any other reason returns false, and reasons without a case here
		/// leave both texts empty.
		/// </summary>
		public override bool checkSelectTroops(GUI_TownB_UnitSimpleView view, out string txt, out string dtxt)
		{
			txt = string.Empty;
			dtxt = string.Empty;

			switch (view.CannotReason)
			{
				case Share.SELECT_ERROR.NONE:
					return true;
				case Share.SELECT_ERROR.COST_OVER:
					txt = "コストオーバーです";
					dtxt = "上限コストをオーバーするため\nこの武将を入れることはできません。";
					break;
				case Share.SELECT_ERROR.NO_LEADER:
					txt = "リーダーをはずせません";
					dtxt = "リーダー武将をはずすことはできません。";
					break;
				case Share.SELECT_ERROR.SAME_TROOPS:
					txt = "編成済みの武将です";
					dtxt = "同じ武将を2体以上入れることはできません。";
					break;
				case Share.SELECT_ERROR.USED:
					txt = "使用中";
					dtxt = "他で使用されています。";
					break;
				case Share.SELECT_ERROR.NOT_CONFITION:
					txt = "条件を満たしていません";
					dtxt = "探索を行うための条件を満たしていません。";
					break;
			}
			return false;
		}

		/// <summary>
		/// The slot being edited gets the selected text, slot 0 the leader text, and any other slot
		/// a prefix plus its number, so i = 2 gives "サブ2".
		/// </summary>
		public string infoText(int i)
		{
			if (m_info._mSlot2 == i) {
				return "選択中";
			} else {
				if (i == 0) {
					return "リーダー";
				} else {
					return "サブ" + i;
				}
			}
		}
	}
}
