/*
 * Styles the evolution screen's source list from two inputs: each troop's evolution state,
 * computed once in the constructor, and the base class's exploring and used uid lists. Only views
 * left with CannotReason NONE pass checkSelectTroops.
 */
using System.Collections.Generic;
using System.Linq;
using GUIEnum;
using evrovel.unity.linq;
using Share;

namespace Gui
{
	/// <summary>
	/// 進化画面用 対象の選択リスト
	/// </summary>
	public class SelectEvolutionTroopsSrcListView : GUI_TownB_TroopsListView
	{
		Dictionary<int, EVOLUTION_TROOPS_STATE> evolutionStates;

		public SelectEvolutionTroopsSrcListView(TroopsData[] destTroops)
			: base(UnitSimpleViewType.normal)
		{
			var combine = ShareCombine.Instance;
			// Keyed by UID. ToDictionary throws on a repeated UID, and the lookup in updateUi
			// throws for a shown troop that was not passed here.
			evolutionStates = destTroops.ToDictionary(d => d.UID, e => combine.CheckCanEvolutionTroops(e));
		}

		public override void updateUi(int page, TroopsData[] resource, GUI_TownB_UnitSimpleView[] display)
		{
			base.updateUi(page, resource, display);

			int length = UnityEngine.Mathf.Min(resource.Length, display.Length);

			for (int i = 0; i < length; i++)
			{
				GUI_TownB_UnitSimpleView simpleView = display[i];
				TroopsData troopsData = resource[i];

				EVOLUTION_TROOPS_STATE isLockCanTrained = evolutionStates[troopsData.UID];

				// Precedence is no further evolution, then exploring; both block selection, the
				// first with layer 2 and the second with layer 1.
				if (isLockCanTrained == EVOLUTION_TROOPS_STATE.NO_EVOLUTION)
				{
					simpleView.DispLayer_ = 2;
					simpleView.showInfoLabel("進化限界");
					simpleView.CannotReason = SELECT_ERROR.LIMIT_POWER_UP;
				}
				else if (exploringUids.Any(uid => uid == troopsData.UID))
				{
					simpleView.DispLayer_ = 1;
					simpleView.showInfoLabel("探索中");
					simpleView.CannotReason = SELECT_ERROR.EXPLORING;
				}
				else
				{
					simpleView.DispLayer_ = 0;
					simpleView.hideInfoLabel();
					simpleView.CannotReason = SELECT_ERROR.NONE;

					// Lacking material dims the view with DispLayer_ 1 but leaves CannotReason NONE, so it can
					// still be selected.
					if (isLockCanTrained == EVOLUTION_TROOPS_STATE.LACK_MATERIAL)
					{
						simpleView.DispLayer_ = 1;
					}

					// A used troop only gets a red framed label; its reason stays NONE.
					if (usedUids.Any(uid => uid == troopsData.UID))
					{
						simpleView.showInfoLabelWithFrame("使用中", UnityEngine.Color.red, 92);
					}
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

			// No messages are produced; both out strings stay empty.
			return simpleView.CannotReason == SELECT_ERROR.NONE;
		}
	}
}
