/*
 * Selection list for combine materials, using withWeapon views and allowing up to five picks. The
 * picks live in ShareCombine.Instance.list, and that same list object is changed here. Picked
 * troops show their 1-based pick order; others show why they can't be picked or what they would
 * give soutei. viewList maps each pick position to the view showing it, so the later picks'
 * numbers can be redrawn after a removal.
 */
using System.Collections.Generic;
using Share;
using UnityEngine;
using System.Linq;
using evrovel.unity.linq;

namespace Gui
{
	public class SelectCombineTroopsListView : GUI_TownB_TroopsListView
	{
		private Share.TroopsData soutei;
		private List<Share.TroopsData> selectedTroopsInfo;
		private GUI_TownB_UnitSimpleView[] viewList;

		public SelectCombineTroopsListView(Share.TroopsData pSoutei)
		: base(GUIEnum.UnitSimpleViewType.withWeapon)
		{
			soutei = pSoutei;
			selectedTroopsInfo = ShareCombine.Instance.list;
			viewList = new GUI_TownB_UnitSimpleView[5];
		}

		public override void updateUi(int sortNo, Share.TroopsData[] troopsList, GUI_TownB_UnitSimpleView[] viewItems)
		{
			base.updateUi(sortNo, troopsList, viewItems);
			// base sets the general data first; the private overload then overwrites the labels
			// and reasons with combine state.
			updateUi(troopsList, viewItems);
		}

		/// <summary>
		/// Toggles f in the pick list. An add returns false, and so does a full list with five
		/// picks, which changes nothing; only a removal returns true. With picks [A,B,C], removing
		/// B moves C to index 1, and the loop redraws C's view as "2" when viewList holds it.
		/// </summary>
		public bool selectTroopsUid(Share.TroopsData f, GUI_TownB_UnitSimpleView view)
		{
			var result = selectedTroopsInfo.IndexOf(f);
			if (result < 0) {
				if (selectedTroopsInfo.Count < 5) {
					selectedTroopsInfo.Add(f);
					updateUi(new Share.TroopsData[]{ f }, new GUI_TownB_UnitSimpleView[]{ view });
				}
			} else {
				view.DispLayer_ = 0;
				selectedTroopsInfo.RemoveAt(result);
				updateUi(new Share.TroopsData[]{ f }, new GUI_TownB_UnitSimpleView[]{ view });
				for (var i = result; i < selectedTroopsInfo.Count; i++) {
					var troops = selectedTroopsInfo[i];
					// Finds the view for a pick by comparing its userdata with the pick as a
					// reference.
					var v = viewList.FirstOrDefault(a => a != null
					                                && a.userdata as Share.TroopsData != null
					                                && a.userdata as Share.TroopsData == troops);
					if (troops != null && v != null) {
						updateUi(new Share.TroopsData[]{ troops }, new GUI_TownB_UnitSimpleView[]{ v });
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// A picked troop gets its order number and layer 1 with reason NONE, and its view is
		/// stored at viewList[index]. A troop that is not picked first frees any viewList slot its
		/// view held, then is checked in order: exploring, used, locked, limit exceed, skill up,
		/// then the soutei blocks.
		/// </summary>
		private void updateUi(Share.TroopsData[] troops, GUI_TownB_UnitSimpleView[] views)
		{
			for (int i = 0, max = Mathf.Min(troops.Length, views.Length); i < max; i++) {
				var item = views[i];
				var troopsdata = troops[i];
				var index = selectedTroopsInfo.IndexOf(troopsdata);
				if (0 <= index) {
					item.showInfoLabelWithFrame((index + 1).ToString(), 46);
					item.DispLayer_ = 1;//合流中
					item.CannotReason = Share.SELECT_ERROR.NONE;//OK
					viewList[index] = item;
				} else {
					var possion = viewList.kgIndexOf(x => x == item);
					if (0 <= possion) {
						item.DispLayer_ = 0;
						item.hideInfoLabel();
						viewList[possion] = null;
					}
					item.hideInfoLabel();
					item.DispLayer_ = 0;
					item.CannotReason = Share.SELECT_ERROR.NONE;
					if (exploringUids.Any(a => a == troopsdata.UID)) {//探索中
						item.DispLayer_ = 1;
						item.showInfoLabelWithFrame("探索中", Color.red, 92);
						item.CannotReason = Share.SELECT_ERROR.EXPLORING;
					} else if (usedUids.Any(a => a == troopsdata.UID)) {
						item.DispLayer_ = 1;
						item.showInfoLabelWithFrame("使用中", Color.red, 92);
						item.CannotReason = Share.SELECT_ERROR.USED;
					} else if (troopsdata.IsLock) {
						item.DispLayer_ = 1;
						item.showInfoLabel("保護");
						item.CannotReason = Share.SELECT_ERROR.USED;
					} else if (soutei.CanLimitExceed(troopsdata.UID)) {
						if (soutei.CanSkillLevelUp(troopsdata.troopsInformation)) {
							var skillString = soutei.IsSkillLevelUpCertainly(troopsdata.troopsInformation)
									? "SPアップ！"
									: "SPアップ？";
							var limitString = soutei.IsLimitExceedCertainly(troopsdata.troopsInformation)
									? "限界突破！"
									: "限界突破？";
							item.showInfoLabel(
								string.Format("{0}{1}[-]\n{2}{3}[-]",
								              evrovel.unity.Utils.UILabelColorText(Color.green),
								              skillString,
								              evrovel.unity.Utils.UILabelColorText(Color.cyan),
								              limitString),
								Color.white);
							var labelPosition = item.InfoLabel.transform.localPosition;
							labelPosition.y = -7.5f;
							item.InfoLabel.transform.localPosition = labelPosition;
							item.InfoLabel.depth = -10;
						} else {
							var limitString = soutei.IsLimitExceedCertainly(troopsdata.troopsInformation)
									? "限界突破！"
									: "限界突破？";
							item.showInfoLabel(limitString, Color.cyan);
						}
					} else if (soutei.CanSkillLevelUp(troopsdata.troopsInformation)) {
						var skillString = soutei.IsSkillLevelUpCertainly(troopsdata.troopsInformation)
								? "SPアップ！"
								: "SPアップ？";
						item.showInfoLabel(skillString, Color.green);
					} else if (soutei.IsEvolution || soutei.IsEspeciallylLimitExceedTroops(troopsdata.UID)
					           || soutei.IsEspeciallySpecialUpTroops(troopsdata.UID)) {
						item.DispLayer_ = 1;
						item.showInfoLabel("選択不可");
						item.CannotReason = Share.SELECT_ERROR.COMPOSITION;
					}
				}
			}
		}
	}
}
