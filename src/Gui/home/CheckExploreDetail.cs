/*
 * Fills a three-row detail window with the state of each exploration party. A row shows the rank
 * needed to unlock the party, a dash when it is idle, a return countdown while it is exploring, or
 * a yellow finished message. The rank and unlock thresholds are read once per enable, while the
 * rows are rewritten every frame.
 */
using UnityEngine;
using System;
using Gui;
using evrovel.unity;
using Share;

namespace Gui.home
{
	public class CheckExploreDetail : MonoBehaviour
	{

		protected const string COUNT_FORMAT = "帰還まで{0:D2}:{1:D2}:{2:D2}";

		private DetailWindow _detailWindow;

		private int[] availablePartySlots;
		private int currentRank;

		private DetailWindow detailWindow {
			get {
				if (_detailWindow == null) {
					_detailWindow = GetComponent<DetailWindow> ();
				}
				return _detailWindow;
			}
		}

		void Awake ()
		{
			detailWindow.setHeading (0, "パーティー1");
			detailWindow.setHeading (1, "パーティー2");
			detailWindow.setHeading (2, "パーティー3");
		}

		void OnEnable ()
		{
			currentRank = ShareFactoryDB.INSTANCE.GetCastleData ().rank;
			ShareExploreDB.Instance.GetAvailablePartySlot (out availablePartySlots);
			// Update is called directly so that the rows are filled as soon as the window is
			// enabled.
			Update ();
		}

		void Update ()
		{
			for (int i = 0; i < ShareExploreDB.Instance.MaxPartyCount; i++) {
				// availablePartySlots holds the rank required for each party index and must have
				// at least MaxPartyCount entries.
				if (currentRank < availablePartySlots [i]) {
					detailWindow.setValue (i, string.Format ("国家ランク{0}で開放", availablePartySlots [i]));
				} else {
					Share.ExploreTroopsPartyInformation info = ShareExploreDB.Instance.GetPartyByIndex (i); 
					switch (info.status) {
					case EXPLORE_STATUS.NONE:
						detailWindow.setValue (i, "--");
						break;
					case EXPLORE_STATUS.EXPLORING:
						TimeSpan delta = info.compTime - ShareTime.Now;
						// Only the Hours component is shown, so days are dropped. For example, 1h
						// 5m 3s left prints 帰還まで01:05:03.
						detailWindow.setValue (i, string.Format (COUNT_FORMAT, delta.Hours, delta.Minutes, delta.Seconds));
						break;
					case EXPLORE_STATUS.FINISHED:

						string color = Utils.UILabelColorText (Color.yellow);
						// The [-] closes the NGUI color tag opened by the prefix.
						detailWindow.setValue (i, string.Format ("{0}探索完了[-]", color));
						break;
					}
				}
			}
		}
	}
}
