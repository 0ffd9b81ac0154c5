/*
 * Styles the power-up screen's source list. Troops that can no longer be powered up are found once
 * in the constructor, and each updateUi call blocks those and exploring troops while only
 * labelling used ones.
 */
using System.Linq;
using evrovel.unity.linq;
using Share;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// 強化画面用 対象の選択リスト
	/// </summary>
	public class SelectPowerUpTroopsSrcListView : GUI_TownB_TroopsListView
	{
		int[] limitTroopsUids;

		public SelectPowerUpTroopsSrcListView(TroopsData[] destTroops)
			: base(GUIEnum.UnitSimpleViewType.normal)
		{
			// Collects the UIDs of every given troop whose CanPowerUp returns false; an empty
			// input gives an empty array.
			limitTroopsUids = destTroops.Where(t => !t.CanPowerUp()).Select(a => a.UID).ToArray();
		}

		public override void updateUi(int page, TroopsData[] resource, GUI_TownB_UnitSimpleView[] display) 
		{
			base.updateUi(page, resource, display);

			int length = Mathf.Min(resource.Length, display.Length);
			for (int i = 0; i < length; i++) 
			{
				GUI_TownB_UnitSimpleView simpleView = display[i];
				TroopsData troopsData = resource[i];

				// First match wins: the limit check comes before exploring and used.
				if (limitTroopsUids.Any(uid => uid == troopsData.UID))
				{
					simpleView.DispLayer_ = 1;
					simpleView.showInfoLabel("強化限界");
					simpleView.CannotReason = Share.SELECT_ERROR.LIMIT_POWER_UP;
				}
				else if (exploringUids.Any(uid => uid == troopsData.UID))
				{
					simpleView.DispLayer_ = 1;
					simpleView.showInfoLabel("探索中");
					simpleView.CannotReason = Share.SELECT_ERROR.EXPLORING;
				}
				else if (usedUids.Any(uid => uid == troopsData.UID))
				{
					// Used troops stay undimmed with reason NONE, so they remain selectable and
					// the label is only a notice.
					simpleView.DispLayer_ = 0;
					simpleView.showInfoLabelWithFrame("使用中", Color.red, 92);
					simpleView.CannotReason = Share.SELECT_ERROR.NONE;
				}
				else
				{
					simpleView.DispLayer_ = 0;
					simpleView.hideInfoLabel();
					simpleView.CannotReason = Share.SELECT_ERROR.NONE;
				}
			}
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		public override bool checkSelectTroops(GUI_TownB_UnitSimpleView simpleView, out string message, out string trueMessage)
		{
			message = string.Empty;
			trueMessage = string.Empty;

			// Selection is allowed only for NONE, with both messages empty.
			return simpleView.CannotReason == Share.SELECT_ERROR.NONE;
		}
	}
}
