/*
 * Fills a five-slot party view. Awake instantiates one leader slot and four member slots and hooks
 * the buttons. setPartyIndex then loads a party from ShareTroopsDB into those slots and shows its
 * population and sortie gauge. The edit and sortie buttons raise onClickEditParty and
 * onClickConfirmSp with the index last set, and a long press on a filled slot opens that unit's
 * status screen.
 */
using Share;
using System;
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// レイドのパーティー更新を担当。
	/// </summary>
	public class RaidParty : MonoBehaviour
	{
		#region Inspector

		/// <summary>
		/// 5枠で使用されるユニットスロットのプレハブ
		/// </summary>
		[SerializeField]
		private GUI_TownB_UnitSimpleView m_infoViewPrefab;

		/// <summary>
		/// 編成ボタン
		/// </summary>
		[SerializeField]
		private UIButton m_editPartyButton;

		/// <summary>
		/// パーティー名
		/// </summary>
		[SerializeField]
		private UILabel m_partyLabel;

		/// <summary>
		/// 出撃するボタン
		/// </summary>
		[SerializeField]
		private UIButton m_sortieButton;

		/// <summary>
		/// リーダーを追加する親 transform
		/// </summary>
		[SerializeField]
		private Transform m_leaderSlot;

		/// <summary>
		/// メンバーを追加する親 transform
		/// </summary>
		[SerializeField]
		private Transform m_childSlot;

		/// <summary>
		/// パーティーの兵数
		/// </summary>
		[SerializeField]
		private UILabel m_basePopulation;

		/// <summary>
		/// 出撃ゲージ
		/// </summary>
		[SerializeField]
		private UILabel m_sortieGauge;

		#endregion // Inspector

		[NonSerializedAttribute]
		private GUI_TownB_UnitSimpleView[] troops;
		/// <summary>
		/// Party data shown in the slots, with index 0 as the leader. Null entries are empty slots.
		/// </summary>
		private Share.TroopsData[] troopsArray;
		/// <summary>
		/// The index passed by both button events. It is 0 until setPartyIndex is called.
		/// </summary>
		private int _partyIndex;

		/// <summary>
		/// パーティーを編成するボタンイベント
		/// </summary>
		public event Action<int> onClickEditParty;

		/// <summary>
		/// 出撃するボタンイベント
		/// </summary>
		public event Action<int> onClickConfirmSp;

		/// <summary>
		/// Party メニューを更新する
		/// </summary>
		public void setPartyIndex(int partyIndex)
		{
			this._partyIndex = partyIndex;
			// The label is one-based, so index 0 shows パーティー1.
			this.m_partyLabel.text = "パーティー" + (partyIndex + 1).ToString();

			// パーティーを更新
			Share.TroopsPartyInformation party = ShareTroopsDB.Instance.GetPartyByIndex(partyIndex);
			this.troopsArray = party.GetTroopsDataSet();
			// Each entry fills the slot with the same index, so the party data may hold at most
			// five entries.
			for (var i = 0; i < this.troopsArray.Length; i++)
			{
				this.troops[i].setDataFromTroopsInfo(this.troopsArray[i], i == 0 ?
					Share.UNIT_SLOT_TYPE.LEADER : Share.UNIT_SLOT_TYPE.SUB);
				// The collider is on only for filled slots, so empty slots take no taps or long
				// presses.
				this.troops[i].GetComponent<Collider>().enabled = this.troopsArray[i] != null == true;
			}


			// パーティーの兵士数を更新
			int canPopulation;
			bool canAffordActionPoint;

			// Both queries write into the same two out variables, and each flag picks the default
			// or disabled color for its label.
			GameDataHolder.Instance.GetBasePopulationInParty(party, out canPopulation, out canAffordActionPoint);

			Color populationTextColor = canAffordActionPoint ? Pallet.COLOR_DEFAULT : Pallet.COLOR_DISABLE;
			this.m_basePopulation.text = canPopulation.ToString();
			this.m_basePopulation.color = populationTextColor;

			// パーティーの出撃ゲージを更新
			GameDataHolder.Instance.GetSortieGaugeInParty(party, out canPopulation, out canAffordActionPoint);

			Color sortieGaugeTextColor = canAffordActionPoint ? Pallet.COLOR_DEFAULT : Pallet.COLOR_DISABLE;
			this.m_sortieGauge.text = canPopulation.ToString();
			this.m_sortieGauge.color = sortieGaugeTextColor;

		}

		#region UnityMethod

		/// <summary>
		/// プレハブを生成したり、Observe を行う
		/// </summary>
		private void Awake()
		{
			this.setupTroops();
			this.observeEvt();
		}

		#endregion // UnityMethod

		/// <summary>
		/// 5枠のプレハブを生成してリストに登録し、位置調整。
		/// </summary>
		private void setupTroops()
		{

			// Slot 0 goes under m_leaderSlot and the rest under m_childSlot. This must run before
			// observeEvt, which hooks long presses on this array.
			this.troops = new GUI_TownB_UnitSimpleView[5];
			for (var i = 0; i < this.troops.Length; i++)
			{
				Transform slot = (i == 0) ? this.m_leaderSlot : this.m_childSlot;
				GameObject newObject = Root.InstantiatePrefab(this.m_infoViewPrefab.gameObject, slot);
				var target = newObject.GetComponent<GUI_TownB_UnitSimpleView>();
				target.setDepth(4);
				// Every slot starts as SUB, and only slot 0 switches to LEADER afterwards.
				target.AddDispOfficerIcon = UNIT_SLOT_TYPE.SUB;
				target.addButtonComponent();
				if (i == 0)
				{
					target.AddDispOfficerIcon = UNIT_SLOT_TYPE.LEADER;
				}

				this.troops[i] = target;
			}
			// Repositioned once after all the children exist so the grid lays out the four member
			// slots.
			this.m_childSlot.GetComponent<UIGrid>().Reposition();
		}

		#region Evt

		/// <summary>
		/// イベントを監視する
		/// </summary>
		private void observeEvt()
		{
			// ボタンイベント登録
			UIEventListener.Get(this.m_editPartyButton.gameObject).onClick += _ =>
			{
				// Raised without a null check, so a handler must be subscribed before the button
				// can be clicked.
				this.onClickEditParty(this._partyIndex);
			};
			UIEventListener.Get(this.m_sortieButton.gameObject).onClick += _ =>
			{
				this.onClickConfirmSp(this._partyIndex);
			};


			// 各スロットの長押しを監視
			for (var i = 0; i < this.troops.Length; i++)
			{
				RaidParty self = this;
				// Copied on each iteration so every handler keeps its own slot index rather than
				// sharing the loop variable.
				int unitAreaIndex = i;
				this.troops[i].onLongPressed += _ =>
				{
					// A long press on an empty slot does nothing.
					if (self.troopsArray[unitAreaIndex] == null)
					{
						return;
					}
					ShareAction.Instance.GameAction(Share.ACTION.LONG_PRESS, null);
					GUI_TownB_TroopsStatus status = SingletonBase<GUI_TownB_MainContentController>.Instance.getContents<GUI_TownB_TroopsStatus>();
					// Only the leader slot shows the offense leader effect, and member slots show
					// none.
					GUI_TownB_TroopsStatus.LeaderEffect effect = unitAreaIndex == 0 ?
						GUI_TownB_TroopsStatus.LeaderEffect.offense : GUI_TownB_TroopsStatus.LeaderEffect.none;
					status.Show(self.troopsArray[unitAreaIndex], true, effect);
				};
			}
		}

		#endregion  // Evt

	}
}
