/*
 * Shows a five-slot exploration party. Awake builds one leader view and four sub views from a
 * prefab, and SetPartyData fills them. The TroopsData array given to the views is kept for
 * GetPartyData and for the long-press handler, which opens a troop status screen only for filled
 * slots. Clicks are forwarded to onClickUnitSimpleView with the slot index. The other setters
 * write the area name, formation count and unlock rank labels.
 */
using System;
using Share;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// 探索に持ち込む臨時部隊構成UIView.
	/// </summary>
	public class ExploreParty : MonoBehaviour
	{
		/// <summary>
		/// ボタンコライダーが付いているWidgetをセットする
		/// </summary>
		public UIWidget widget;

		/// <summary>
		/// このViewのTransformをセットする
		/// </summary>
		public Transform cacheTrans;

		/// <summary>
		/// 武将の簡易ステータスビューがクリックされた時のイベント.
		/// </summary>
		public Action<GUI_TownB_SimpleView, int> onClickUnitSimpleView;

		/// <summary>
		/// 簡易ビューのプレハブ
		/// </summary>
		[SerializeField]
		private GameObject prefab;

		/// <summary>
		/// 関所名
		/// </summary>
		[SerializeField]
		private UILabel uxAreaName;

		/// <summary>
		/// リーダースロットのルート
		/// </summary>
		[SerializeField]
		private Transform uxLeaderSlot;

		/// <summary>
		/// サブ武将スロットのルート
		/// </summary>
		[SerializeField]
		private Transform uxSubSlot;

		/// <summary>
		/// 陣の編成人数
		/// </summary>
		[SerializeField]
		private UILabel uxNumberOfMISearch;

		/// <summary>
		/// 関所名のルート
		/// </summary>
		[SerializeField]
		private Transform uxAreaNameRoot;

		/// <summary>
		/// 陣の枚数制限UI
		/// </summary>
		[SerializeField]
		private Transform uxMILimitRoot;

		/// <summary>
		/// 陣の枚数制限
		/// </summary>
		[SerializeField]
		private UILabel uxMILimit;

		/// <summary>
		/// 編成した武将
		/// </summary>
		private GUI_TownB_UnitSimpleView[] unitViews;

		/// <summary>
		/// 編成データ.
		/// </summary>
		private TroopsData[] troopsData = new TroopsData[5];

		private void Awake()
		{
			// Slot 0 goes under the leader root and slots 1 to 4 under the sub root. SetPartyData
			// and the click index rely on this order.
			this.unitViews = new GUI_TownB_UnitSimpleView[5];
			this.unitViews[0] = NGUITools.AddChild(this.uxLeaderSlot.gameObject, this.prefab).GetComponent<GUI_TownB_UnitSimpleView>();
			this.unitViews[1] = NGUITools.AddChild(this.uxSubSlot.gameObject, this.prefab).GetComponent<GUI_TownB_UnitSimpleView>();
			this.unitViews[2] = NGUITools.AddChild(this.uxSubSlot.gameObject, this.prefab).GetComponent<GUI_TownB_UnitSimpleView>();
			this.unitViews[3] = NGUITools.AddChild(this.uxSubSlot.gameObject, this.prefab).GetComponent<GUI_TownB_UnitSimpleView>();
			this.unitViews[4] = NGUITools.AddChild(this.uxSubSlot.gameObject, this.prefab).GetComponent<GUI_TownB_UnitSimpleView>();
			// Sub slots sit 124 units apart, centred on the sub root, at -186, -62, 62 and 186.
			this.unitViews[1].transform.localPosition = Vector3.right * (-186f);
			this.unitViews[2].transform.localPosition = Vector3.right * (-62f);
			this.unitViews[3].transform.localPosition = Vector3.right * 62f;
			this.unitViews[4].transform.localPosition = Vector3.right * 186f;
			this.unitViews[0].AddDispOfficerIcon = UNIT_SLOT_TYPE.LEADER;
			this.unitViews[1].AddDispOfficerIcon = UNIT_SLOT_TYPE.SUB;
			this.unitViews[2].AddDispOfficerIcon = UNIT_SLOT_TYPE.SUB;
			this.unitViews[3].AddDispOfficerIcon = UNIT_SLOT_TYPE.SUB;
			this.unitViews[4].AddDispOfficerIcon = UNIT_SLOT_TYPE.SUB;
			for (int i = 0; i < this.unitViews.Length; i++)
			{
				GUI_TownB_UnitSimpleView simpleView = this.unitViews[i];
				simpleView.Type = GUIEnum.UnitSimpleViewType.helper;
				simpleView.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				simpleView.addDepth(4);
				simpleView.addButtonComponent();
				// The loop index is copied so each handler keeps its own slot number. A for loop
				// variable is shared by every closure created inside the loop.
				int num = i;
				simpleView.onLongPressed += delegate(GUI_TownB_SimpleView _)
				{
					TroopsData troopsData = this.troopsData[num];
					// Empty slots ignore long presses.
					if (troopsData == null)
					{
						return;
					}
					ShareAction.instance.GameAction(Share.ACTION.LONG_PRESS, null);
					GUI_TownB_MainContentController guitown_B_MainContentController = SingletonBase<GUI_TownB_MainContentController>.Instance;
					// Registers the explore screen's close check before the troop status screen is
					// shown.
					guitown_B_MainContentController.backHomeChecks.Add(new Action<Action<bool>>(SingletonMonoBehaviour<Explore>.instance.checkCloseAsync));
					guitown_B_MainContentController.getContents<GUI_TownB_TroopsStatus>().Show(troopsData, true, GUI_TownB_TroopsStatus.LeaderEffect.none);
				};
				simpleView.onClick += delegate(GUI_TownB_SimpleView element)
				{
					if (this.onClickUnitSimpleView != null)
					{
						this.onClickUnitSimpleView(element, num);
					}
				};
			}
		}

		/// <summary>
		/// Expects at least five entries; fewer throws. Entries are stored by reference, and a null
		/// entry makes that slot ignore long presses.
		/// </summary>
		public void SetPartyData(TroopsData[] datas)
		{
			for (int i = 0; i < 5; i++)
			{
				this.troopsData[i] = datas[i];
				TroopsData data = datas[i];
				this.unitViews[i].setTroopsData(data, false);
			}
		}

		public int setMILimit
		{
			set
			{
				// A value of zero or below hides the whole limit group and leaves the previous
				// text unchanged.
				bool flag = value <= 0;
				this.uxMILimitRoot.gameObject.SetActive(!flag);
				if (flag)
				{
					return;
				}
				this.uxMILimit.text = "国家ランク" + value.ToString() + "で解放";
			}
		}

		/// <summary>
		/// Returns the stored array itself, so any change the caller makes is also seen by the
		/// long-press handler.
		/// </summary>
		public TroopsData[] GetPartyData()
		{
			return this.troopsData;
		}

		public string setAreaName
		{
			set
			{
				this.uxAreaName.text = value;
			}
		}

		public int setMINum
		{
			set
			{
				// Shows the count against the castle's barracks capacity; for example, 3 and 10
				// give "3/10".
				this.uxNumberOfMISearch.text = value.ToString() + "/" + ShareFactoryDB.Instance.GetCastleData().BarracksMaxSpace;
			}
		}

		public bool setAreaNameActive
		{
			set
			{
				this.uxAreaNameRoot.gameObject.SetActive(value);
			}
		}
	}
}
