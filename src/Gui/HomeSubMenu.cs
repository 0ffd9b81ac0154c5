/*
 * Shows a pop-up menu of home buttons in one of two layouts, a troops grid or a crystal grid, and
 * sends each button's click to a screen on the main content controller. Buttons from both grids
 * are gathered lazily into one table keyed by HomeButtonType, which the click wiring and the badge
 * updates share. Closing by the close button, the background or the back notifier sends a close
 * action and deactivates the menu. The menu's enable and disable pair the push and pop of its back
 * notifier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gui
{
	public class HomeSubMenu : MonoBehaviour
	{
		public UIButton CloseButton { get { return closeButton; } }

		[SerializeField, Space(10)]
		private UISprite bgButton;
		[SerializeField]
		private UISprite bgParts;
		[SerializeField]
		private UIButton closeButton;
		[SerializeField]
		private UIGrid TroopsGrid;
		[SerializeField]
		private UIGrid CrystalGrid;

		public const int stdWidth = 500;
		public const int crystalHeight = 350;

		private Dictionary<HomeButtonType, HomeBtSub[]> _buttons;
		private BackNotifier _backNtf;
		private GameObject alertWindowObj;

		/// <summary>
		/// Built on first use from both grids, inactive children included. Distinct drops a
		/// component found twice, and grouping lets one type map to several buttons: an editParty
		/// button in each grid gives an array of two. Awake reaches this through observeEvt, so
		/// both grids must be assigned by then.
		/// </summary>
		private Dictionary<HomeButtonType, HomeBtSub[]> buttonTable
		{
			get
			{
				if (_buttons == null)
				{
					_buttons = Enumerable
						.Concat(
						TroopsGrid.GetComponentsInChildren<HomeBtSub>(true),
						CrystalGrid.GetComponentsInChildren<HomeBtSub>(true)
						)
						.Distinct()
						.GroupBy(sub => sub.HomeButtonType)
						.ToDictionary(
							group => group.Key,
							group => group.ToArray()
						);
				}
				return _buttons;
			}
		}

		/// <summary>
		/// Sizes the background before activating, then leaves only the troops grid visible;
		/// showCrystalPlant mirrors this with the shorter height.
		/// </summary>
		public void showTroops()
		{
			bgParts.height = stdWidth;
			gameObject.SetActive(true);

			TroopsGrid.gameObject.SetActive(true);
			CrystalGrid.gameObject.SetActive(false);
		}

		public void showCrystalPlant()
		{
			bgParts.height = crystalHeight;
			gameObject.SetActive(true);

			CrystalGrid.gameObject.SetActive(true);
			TroopsGrid.gameObject.SetActive(false);
		}

		public void hide()
		{
			TroopsGrid.gameObject.SetActive(false);
			CrystalGrid.gameObject.SetActive(false);
			// Deactivating the menu runs OnDisable, which pops the back notifier.
			gameObject.SetActive(false);
		}

		public HomeBtSub[] getButtons(HomeButtonType type)
		{
			HomeBtSub[] output;
			if (buttonTable.TryGetValue(type, out output))
			{
				return output;
			}
			// An unknown type yields an empty array, so setIconBatch does nothing for it.
			return new HomeBtSub[0];
		}

		public void setIconBatch(HomeButtonType type, int value)
		{
			var target = getButtons(type);

			foreach (var item in target)
			{
				item.ReceivedNum = value;
			}
		}

		private void Awake()
		{
			alertWindowObj = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.gameObject;
			observeEvt();
		}

		private void Update()
		{
			// The background button is hidden while the alert window is showing, so a tap there
			// cannot close the menu behind it.
			bgButton.gameObject.SetActive(!alertWindowObj.activeSelf);
		}

		private void OnEnable()
		{
			BackObserver.config.Push(_backNtf);
		}

		private void OnDisable()
		{
			BackObserver.config.Pop();
		}

		private void observeEvt()
		{
			_backNtf = new BackNotifier(() =>
			{
				ShareAction.Instance.GameAction(Share.ACTION.CLOSE, null);
				hide();
			},
			false,
			0.5f);

			UIEventListener.Get(closeButton.gameObject).onClick += (go) =>
			{
				ShareAction.Instance.GameAction(Share.ACTION.CLOSE, null);
				hide();
			};

			UIEventListener.Get(bgButton.gameObject).onClick += (go) =>
			{
				ShareAction.Instance.GameAction(Share.ACTION.CLOSE, null);
				hide();
			};

			foreach (var item in buttonTable.Values)
			{
				foreach (var sub in item)
				{
					var obj = sub;
					UIEventListener.Get(obj.gameObject).onClick += onBtClick;
				}
			}
		}

		/// <summary>
		/// Reads the type from the clicked object's HomeBtSub; types without a case are ignored.
		/// </summary>
		private void onBtClick(GameObject go)
		{
			var sub = go.GetComponent<HomeBtSub>();
			var mainCtrl = SingletonBase<GUI_TownB_MainContentController>.Instance;
			switch (sub.HomeButtonType)
			{
				case HomeButtonType.editParty:
					{
						var editParty = mainCtrl.getContents<GUI_TownB_EditParty>();
						editParty.show(ShareFactoryDB.INSTANCE.GetCastleData().campPartyIndex, false);
					}
					break;

				case HomeButtonType.troopsCombine:
					{
						mainCtrl.Open<GUI_TownB_TroopsCombine>();
					}
					break;

				case HomeButtonType.weaponCombine:
					{
						mainCtrl.Open<GUI_TownB_WeaponCombine>();
					}
					break;

				case HomeButtonType.troopsView:
					{
						var list = mainCtrl.getContents<GUI_TownB_TroopsList>();
						// The list's mode is set before Open so the list opens in view mode.
						list._mType2 = GUI_TownB_TroopsList.ListType.view;
						mainCtrl.Open<GUI_TownB_TroopsList>();
					}
					break;

				case HomeButtonType.sell:
					{
						mainCtrl.Open<GUI_TownB_CashOut>();
					}
					break;

				case HomeButtonType.itemView:
					{
						var list = mainCtrl.getContents<GUI_TownB_ItemList>();
						list.showItemView();
					}
					break;

				case HomeButtonType.guardianView:
					{
						var guardValue = mainCtrl.getContents<GUI_TownB_GuardianList>();
						guardValue.showView();
					}
					break;
			}
		}
	}
}
