/*
 * Builds a fixed pool of item rows once, then on each Set fills them from a battle result's
 * materials, weapons, crystals and tickets, in that order, and hides unused rows. The returned
 * flag tells the caller whether anything was gained, so it can decide whether to show this panel
 * at all.
 */
using UnityEngine;

namespace Gui
{
	/// <summary>
	/// バトル結果表示の、アイテム獲得情報を管理するスクリプト
	/// </summary>
	public class ResultItemGet : MonoBehaviour
	{
		// ■参照物
		
		/// <summary>
		/// 親オブジェクト
		/// </summary>
		[SerializeField]
		private Transform _parent;
		
		/// <summary>
		/// アイテムリストのプレハブ
		/// </summary>
		[SerializeField]
		private GameObject _itemListPrefab;

		/// <summary>
		/// 素材アイテム表示欄
		/// </summary>
		private GUI_TownB_ItemInfoViewS[] _itemsView;

		void Awake()
		{
			// Ten views are built once up front; Set fills at most that many rows, so items beyond
			// the tenth are not shown.
			_itemsView = new GUI_TownB_ItemInfoViewS[10]; //上限人数分生成しておく

			for (int i = 0; i < _itemsView.Length; i++) {
				GameObject obj = NGUITools.AddChild(_parent.gameObject, _itemListPrefab);
				_itemsView[i] = obj.GetComponentInChildren<GUI_TownB_ItemInfoViewS>();
				_itemsView[i].setStoreTitle("獲得数");
			}
		}
		
		/// <summary>
		/// 獲得アイテムを表示させる
		/// </summary>
		/// <param name="shareBattleResult">Share バトルした結果</param>
		public bool Set(ShareBattleResult shareBattleResult)
		{
			// Null arrays become empty arrays, so the count and the loops below need no null
			// checks.
			ShareBattleResult.GetEvolutionMaterials[] getMaterials = shareBattleResult.getEvolutionMaterials ?? new ShareBattleResult.GetEvolutionMaterials[0];
			ShareBattleResult.GetWeapons[] getWeapons = shareBattleResult.getWeapons ?? new ShareBattleResult.GetWeapons[0];
			ShareBattleResult.GetCrystal[] getCrystals = shareBattleResult.getCrystal ?? new ShareBattleResult.GetCrystal[0];
			ShareBattleResult.GetTicket[] getTickets =  shareBattleResult.getTickets ?? new ShareBattleResult.GetTicket[0];

			int items_max = getWeapons.Length + getMaterials.Length + getCrystals.Length + getTickets.Length;
			bool isActive = items_max > 0;
			// With nothing gained, return false early and leave the rows as the previous Set left
			// them.
			if (!isActive) {
				return isActive;
			}
			
			for (int i = 0; i < _itemsView.Length; i++) {
				// Each row is toggled through its parent, because the view component sits on a
				// child of the spawned prefab. For example, items_max 3 shows rows 0–2 and hides
				// rows 3–9, while items_max 12 shows all ten.
				_itemsView[i].transform.parent.gameObject.SetActive(i < items_max);
			}
			
			// idx is shared by all four loops, so each category continues from where the previous
			// one stopped, and every loop halts once idx reaches the pool size. For example, 4
			// materials and 2 weapons fill rows 0–3, then rows 4–5.
			int idx = 0;
			for (int cur = 0; cur < getMaterials.Length && idx < _itemsView.Length; cur++) {
				var item = _itemsView[idx];
				item.setItemMaterial(getMaterials[cur].itemMaterialParameterInformation, getMaterials[cur].length, true);
				idx++;
			}

			for( int cur = 0; cur < getWeapons.Length && idx < _itemsView.Length; cur++ ) {
				var item = _itemsView[idx];
				item.setWeapon(getWeapons[cur].weaponParameterInformation, getWeapons[cur].successGrade, getWeapons[cur].length, true);
				idx++;
			}

			for(int cur = 0;  cur < getCrystals.Length && idx < _itemsView.Length; cur++ ) {
				var item = _itemsView[idx];
				item.setCrystal(getCrystals[cur]);
				idx++;
			}

			for(int cur = 0;  cur < getTickets.Length && idx < _itemsView.Length; cur++ ) {
				var item = _itemsView[idx];
				item.setItemTicket(getTickets[cur].ticketInformation, getTickets[cur].length, true);
				idx++;
			}
			return isActive;
		}
	}
}
