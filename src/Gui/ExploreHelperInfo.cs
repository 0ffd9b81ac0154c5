/*
 * Shows one selectable helper in the helper list. Awake builds a scaled unit view with button and
 * drag-scroll support and loads the area name table, so the data setter works only after Awake.
 * Setting the helper data fills the view and labels, and the select button hands this entry itself
 * to the list's callback.
 */
using UnityEngine;
using Share;

namespace Gui {
	/// <summary>
	/// 応援探索者選択ボタンの情報
	/// </summary>
	public class ExploreHelperInfo : MonoBehaviour {

		[SerializeField]
		private GameObject simpleViewPrefab;

		[SerializeField]
		private GameObject simpleViewParent;

		[SerializeField]
		private UILabel playerNameLabel;

		[SerializeField]
		private UILabel playerLvLabel;

		[SerializeField]
		private UILabel originAreaNameLabel;

		[SerializeField]
		private UILabel helpAreaNameLabel;

		[SerializeField]
		private UISprite factoryIcon;

		[SerializeField]
		private UILabel factoryLevelLabel;

		/// <summary>
		/// extraInfoを一意に取るためのコールバック
		/// </summary>
		public System.Action<ExploreHelperInfo> onClickSelectButton;

		/// <summary>
		/// Pick order of this helper in a multi-pick list (1 = first pick), 0 while not picked;
		/// ExploreHelperSelect keeps it.
		/// </summary>
		public int _SelectNo;

		private string[] areaNames;

		private ExploreHelperTroopsData exploreHelperTroopsData;

		private int factoryLv;

		private GUI_TownB_UnitSimpleView m_view;
		public GUI_TownB_UnitSimpleView unitSimpleView {
			get { return this.m_view; }
			set { this.m_view = value; }
		}

		private void Awake() {
			var createdSimpleView = NGUITools.AddChild(this.simpleViewParent, this.simpleViewPrefab);
			createdSimpleView.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
			unitSimpleView = createdSimpleView.GetComponent<GUI_TownB_UnitSimpleView>();
			unitSimpleView.addDepth(5);
			unitSimpleView.addButtonComponent();
			unitSimpleView.Type = GUIEnum.UnitSimpleViewType.helper;
			unitSimpleView.gameObject.AddComponent<UIDragScrollView>();
			// The long press reads the helper data at press time, so it shows the troops of
			// whichever helper was set last.
			unitSimpleView.onLongPressed += (view) => {
				ShareAction.Instance.GameAction (ACTION.LONG_PRESS, null);

				SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_TroopsStatus>().Show(exploreHelperTroopsData.HelperTroops, false, GUI_TownB_TroopsStatus.LeaderEffect.helper);
			};

			this.areaNames = ShareFactoryDB.GetAreaNames();
		}

		public ExploreHelperTroopsData exploreHelperTroopsDataForSet {
			get {
				return this.exploreHelperTroopsData;
			}
			set {
				this.exploreHelperTroopsData = value;
				this.unitSimpleView.setTroopsData (value.HelperTroops, false);
				this.playerNameLabel.text = value.HelperTroopsPlayerName;
				this.playerLvLabel.text = value.HelperTroopsPlayerLevel.ToString();
				// homeArea and livingArea serve as indexes into the area name table, so each must
				// lie within it.
				this.originAreaNameLabel.text = this.areaNames[(int)value.homeArea];
				this.helpAreaNameLabel.text = this.areaNames[(int)value.livingArea];
			}
		}

		/// <summary>
		/// 工房レベル
		/// </summary>
		public int factoryLevel {
			get {
				return this.factoryLv;
			}
			set {
				this.factoryLv = value;
				// A level of 0 or below hides both the icon and the level label.
				var hasFactory = this.factoryLv > 0;
				this.factoryLevelLabel.text = value.ToString();
				this.factoryLevelLabel.gameObject.SetActive(hasFactory);
				this.factoryIcon.gameObject.SetActive(hasFactory);
			}
		}
		
		/// <summary>
		/// 応援探索者を選択するボタンを押したとき
		/// </summary>
		public void OnClickSelectButton() {
			if(this.onClickSelectButton != null) {
				// The entry passes itself, so the list can read this entry's data from it.
				this.onClickSelectButton(this);
			}
		}
	}
}
