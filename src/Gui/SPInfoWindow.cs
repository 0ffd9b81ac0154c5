/*
 * A modal window of per-unit SP info cards. Awake builds six cards in the content grid, giving
 * slot type 0 to the first and sixth and 1 to the rest. The public Show overloads fill a
 * TroopsData array, from the battle's troop slots or from a party, set the panel depths, and pass
 * the array to the private Show, which binds each entry to its card. Accepting hides the window
 * and runs the stored callback. The back key goes through the OK button.
 */
using System;
using UnityEngine;

namespace Gui
{
	public class SPInfoWindow : MonoBehaviour
	{
		[SerializeField]
		private Transform _content;

		[SerializeField]
		private GameObject _cardPrefab;

		[SerializeField]
		private UIGrid _uiGrid;

		[SerializeField]
		private UIScrollView _scrollView;

		[SerializeField]
		private UIPanel _backPanel;

		[SerializeField]
		private UIPanel _rectPanel;

		[SerializeField]
		private UIButton _okIcon;

		private Action _onAccept;

		private BattleSPInfo[] battleUnitInfos;

		private BackNotifier _backNotifier;

		private void Awake()
		{
			// The notifier is pushed on enable and popped on disable, so it sits on the back-key
			// stack only while the window is open.
			this._backNotifier = new BackNotifier(delegate
			{
				this.OnTapBackKey();
			}, false, 0.5f);
			this.battleUnitInfos = new BattleSPInfo[6];
			for (int i = 0; i < 6; i++)
			{
				GameObject gameObject = NGUITools.AddChild(this._content.gameObject, this._cardPrefab);
				BattleSPInfo component = gameObject.GetComponent<BattleSPInfo>();
				BattleSPInfo battleSPInfo = component;
				int unitSlot;
				if (i == 0 || i == 5)
				{
					unitSlot = 0;
				}
				else
				{
					unitSlot = 1;
				}
				battleSPInfo.setUnitViewState = (Share.UNIT_SLOT_TYPE)unitSlot;
				this.battleUnitInfos[i] = component;
			}
			// Lays the six new children out in the grid once.
			this._uiGrid.Reposition();
		}

		private void OnEnable()
		{
			BackObserver.config.Push(this._backNotifier);
		}

		private void OnDisable()
		{
			BackObserver.config.Pop();
		}

		public void Show(Action onAccept)
		{
			// Fixed depths keep the content panel one step above its backdrop.
			this._backPanel.depth = 2200;
			this._rectPanel.depth = 2201;
			GUI_BattleB_UnitSlot[] unitSlot = SingletonMonoBehaviour<GUI_BattleB_Properties>.Instance.troopsSlots;
			Share.TroopsData[] array = new Share.TroopsData[this.battleUnitInfos.Length];
			for (int i = 0; i < this.battleUnitInfos.Length; i++)
			{
				Share.TroopsData troopsData;
				// Indices past the end of the troop slot array become null.
				if (i < unitSlot.Length)
				{
					GUI_BattleB_UnitSlot gui_BattleB_UnitSlot = unitSlot[i];
					troopsData = gui_BattleB_UnitSlot.troopData;
				}
				else
				{
					troopsData = null;
				}
				Share.TroopsData troopsData2 = troopsData;
				array[i] = troopsData2;
				// Only the sixth card is toggled, shown when its slot has troop data. Cards 0–4
				// are left as they are.
				if (i >= 5)
				{
					this.battleUnitInfos[i].gameObject.SetActive(troopsData2 != null);
				}
			}
			this.Show(array, onAccept);
		}

		public void Show(Share.TroopsPartyInformation troopsPartyInformation, int depth, Action onAccept = null)
		{
			this._backPanel.depth = depth;
			this._rectPanel.depth = depth + 1;
			Share.TroopsData[] array = new Share.TroopsData[5];
			for (int i = 0; i < 5; i++)
			{
				array[i] = troopsPartyInformation.GetTroopsData(i);
			}
			// Party data covers five entries, so the sixth card is hidden and only cards 0–4 are
			// filled.
			this.battleUnitInfos[5].gameObject.SetActive(false);
			this.Show(array, onAccept);
		}

		private void Show(Share.TroopsData[] troops, Action onAccept = null)
		{
			base.gameObject.SetActive(true);
			this._onAccept = onAccept;
			// Loops over the troops array, not the cards, so a five-entry array leaves the sixth
			// card's earlier data in place.
			for (int i = 0; i < troops.Length; i++)
			{
				BattleSPInfo battleSPInfo = this.battleUnitInfos[i];
				battleSPInfo.SPInfo = troops[i];
			}
			// Returns the scroll view to its starting position on each open.
			this._scrollView.ResetPosition();
		}

		public void OnClickAcceptButton()
		{
			base.gameObject.SetActive(false);
			if (this._onAccept != null)
			{
				this._onAccept();
			}
		}

		private void OnTapBackKey()
		{
			// Sends OnClick to the OK button, so the back key takes the same path as a tap on it.
			this._okIcon.SendMessage("OnClick");
		}
	}
}
