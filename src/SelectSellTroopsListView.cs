/*
 * Keeps a sell selection of up to ten troops in the list handed to the constructor, and numbers
 * each selected troop's view by its place in that list. selectTroops adds or removes a troop and
 * re-labels the affected views. The private updateUi overload does the styling for both page
 * refreshes and single toggles. selectedViews maps each list position to the view currently
 * showing it.
 */
using System.Collections.Generic;
using System.Linq;
using GUIEnum;
using evrovel.unity.linq;
using Share;
using UnityEngine;

/// <summary>
/// 売却画面用 売却対象の選択リスト
/// </summary>
public class SelectSellTroopsListView : GUI_TownB_TroopsListView
{
	/// <summary>
	/// The constructor keeps the caller's list object, so adds and removals made here are seen by
	/// the caller too.
	/// </summary>
	List<TroopsData> sellTroops;

	/// <summary>
	/// 売却部隊管理のため優先ユニットビュー配列
	/// </summary>
	GUI_TownB_UnitSimpleView[] selectedViews;

	public SelectSellTroopsListView(List<TroopsData> troops) :
		base(UnitSimpleViewType.withWeapon)
	{
		sellTroops = troops;
		// Ten entries, matching the ten-troop cap in selectTroops, because positions in sellTroops
		// index this array.
		selectedViews = new GUI_TownB_UnitSimpleView[10];
	}

	public override void updateUi(int page, TroopsData[] resource, GUI_TownB_UnitSimpleView[] display)
	{
		base.updateUi(page, resource, display);
		updateUi(resource, display);
	}

	/// <summary>
	/// 武将の選択
	/// </summary>
	public bool selectTroops(TroopsData troops, GUI_TownB_UnitSimpleView display) 
	{
		// Returns true only when a troop was removed; adding, or failing to add because ten are
		// already chosen, returns false.
		int troopsIndex = sellTroops.IndexOf(troops);

		if (troopsIndex < 0)
		{
			//配列にない場合は追加に挑戦してみる
			if (sellTroops.Count < 10)
			{
				sellTroops.Add(troops);
				updateUi(new TroopsData[] { troops }, new GUI_TownB_UnitSimpleView[] { display });
			}
		}//引数にある場合は削除に挑戦してみる
		else
		{
			display.DispLayer_ = 0;
			sellTroops.RemoveAt(troopsIndex);

			updateUi(new TroopsData[] { troops }, new GUI_TownB_UnitSimpleView[] { display });
			// Later troops shift down one place after RemoveAt, so their views are found by
			// userdata and re-labelled: removing position 2 moves the troop that was at 3 into
			// position 2, now labelled 3.
			for (int i = troopsIndex; i < sellTroops.Count; i++)
			{
				TroopsData nextTroops = sellTroops[i];
				GUI_TownB_UnitSimpleView nextView = selectedViews.FirstOrDefault(g => g != null && g.userdata != null && g.userdata == nextTroops);
				if (nextTroops != null && nextView != null)
				{
					updateUi(new TroopsData[] { nextTroops }, new GUI_TownB_UnitSimpleView[] { nextView });
				}
			}
			return true;
		}

		return false;
	}

	void updateUi(TroopsData[] troops, GUI_TownB_UnitSimpleView[] displays)
	{
		for (int i = 0, loopMax = Mathf.Min(troops.Length, displays.Length); i < loopMax; ++i)
		{
			GUI_TownB_UnitSimpleView display = displays[i];
			TroopsData willCheckTroops = troops[i];

			int troopsIndex = sellTroops.IndexOf(willCheckTroops);
			//同じに含まれている
			if (0 <= troopsIndex)
			{
				//一旦表示しちゃう
				display.showInfoLabelWithFrame((troopsIndex + 1).ToString(), 46);
				// Selected troops show their 1-based position and are dimmed, but their reason
				// stays NONE so they can be tapped again to deselect.
				display.DispLayer_ = 1;
				display.CannotReason = SELECT_ERROR.NONE;

				selectedViews[troopsIndex] = display;
			}
			//同じでないならbg変更
			else
			{
				//同じビュー同士のチェック
				int removeIndex = selectedViews.kgIndexOf(view => view == display);
				if (0 <= removeIndex)
				{
					display.DispLayer_ = 0;
					display.hideInfoLabel();

					selectedViews[removeIndex] = null;
				}

				//不変関係のチェック

				display.hideInfoLabel();
				// Defaults are restored before the checks, so a troop matching none of them is
				// shown plain and selectable.
				display.CannotReason = SELECT_ERROR.NONE;
				display.DispLayer_ = 0;

				//探索で使用されているので不許可
				if (exploringUids.Any(uid => uid == willCheckTroops.UID))
				{
					// Checks run in order (exploring, then used, then locked), and the first match
					// sets the reason.
					display.DispLayer_ = 1;
					display.showInfoLabelWithFrame("探索中", Color.red, 92);
					display.CannotReason = SELECT_ERROR.EXPLORING;
				}
				//拠点でしようされちゃってるので不許可
				else if (usedUids.Any(uid => uid == willCheckTroops.UID))
				{
					display.DispLayer_ = 1;
					display.showInfoLabelWithFrame("使用中", Color.red, 92);
					display.CannotReason = SELECT_ERROR.USED;
				}
				//売却をロックされてるので不許可
				else if (willCheckTroops.IsLock)
				{
					display.DispLayer_ = 1;
					display.showInfoLabel("保護");
					display.CannotReason = SELECT_ERROR.LOCKED;
				}
			}
		}
	}
}
