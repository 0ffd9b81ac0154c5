/*
 * Creates five experience slots in a row at startup, then on each Set hands each slot the troop
 * result with the same index.
 */
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// 戦利品画面の、部隊の経験値UIを管理するクラス
	/// </summary>
	public class ResultTroopsExp : MonoBehaviour
	{
		/// <summary>
		/// 親オブジェクト。
		/// </summary>
		[SerializeField]
		private Transform _parent;

		/// <summary>
		/// 部隊の分だけ作る、腰から上が光って上がるスロット
		/// </summary>
		[SerializeField]
		private GameObject _TroopsExpSlot;

		/// <summary>
		/// 部隊の分だけ作る、腰から上が光って上がるスロット
		/// </summary>
		private GUI_BattleB_TroopsExpSlot[] _slots;

		void Awake()
		{
			_slots = new GUI_BattleB_TroopsExpSlot[5];
			for (int i = 0; i < 5; i++) {
				GameObject go = NGUITools.AddChild(_parent.gameObject, _TroopsExpSlot);
				go.name = "TroopsExpSlot_" + i;
				// Slots sit 150 units apart, so slot 3 is placed at x = 450.
				go.transform.localPosition = Vector3.right * 150.0f * i;
				GUI_BattleB_TroopsExpSlot slot = go.GetComponent<GUI_BattleB_TroopsExpSlot>();
				slot.slotIndex = i;
				_slots[i] = slot;
			}
		}

		/// <summary>
		/// セットする。
		/// </summary>
		/// <param name="shareBattleResult">Share バトルした結果</param>
		public void Set(ShareBattleResult shareBattleResult)
		{
			// troopsResult needs at least as many entries as there are slots, and slot i always
			// takes entry i.
			for (int i = 0; i < _slots.Length; i++) {
				_slots[i].troopsResult = shareBattleResult.troopsResult[i];
			}
		}
	}
}
