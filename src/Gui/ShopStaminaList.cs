/*
 * スタミナリストの表示
 */
using UnityEngine;
using System;
using System.Linq;
using Share;

namespace Gui
{
	/// <summary>
	/// ミニ用スタミナリスト
	/// </summary>
	public class ShopStaminaList : IGUI_TownB_ShopList
	{
		/// <summary>
		/// Displayed rows, with ticket clones first and then the cached items; null before
		/// refreshParameter runs and after unload.
		/// </summary>
		Share.ShopItemData[]	m_StaminaDataSet;
		Share.ShopItemData[]	_itemDataSetCache;

		/// スタミナ数(ソート用)
		private int	m_Stamina	= 0;
		/// スタミナ最大値
		private int m_StaminaMax	= 0;

		public ShopStaminaList(Share.ShopItemData[] itemDataSet)
		{
			// データが遅く来る事を考慮するため、データをキャッシュする
			_itemDataSetCache = itemDataSet;
		}

		public Share.ShopItemData[] shopItemTable
		{
			get { return m_StaminaDataSet; }
		}

		/// <summary>
		/// Rebuilt from the cached array on every call, so the ticket clones match the tickets the
		/// player holds now.
		/// </summary>
		public void refreshParameter()
		{
			// 変換アイテムを作る
			var ticketItems = _itemDataSetCache
				// チケットNoアイテムを持っているか確認
				.Where(item => ((item.itemId != -1) && ShareItemDB.Instance.HasTicketByTicketNo(item.itemId)))
				// チケット変換後のクローン作成
				.Select(item => item.clone(Share.BUY_TYPE.TICKET));

			// アイテムを連結する
			m_StaminaDataSet = ticketItems.Concat(_itemDataSetCache).ToArray();

			// スタミナ数
			SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
			// Current stamina and the cap are read on each refresh and passed to every row in
			// updateUi; the cap is fixed at 999, the same bound that selectedItem checks.
			m_Stamina		= playerData.Stamina;
			m_StaminaMax	= 999;
		}

		public void unload()
		{
			m_StaminaDataSet = null;
		}

		public void updateUi(int startIndex, GUI_TownB_ShopItemData[] itemDataList)
		{
			for (int i=0; i<itemDataList.Length; i++) {
				itemDataList[i].setStaminaData(m_StaminaDataSet[startIndex + i], m_Stamina, m_StaminaMax);
			}
		}

		public void selectedItem(int index, Action onComplete)
		{
			var staminaData = m_StaminaDataSet[index];

			SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
			// Example: stamina 990 and an item worth 10 by rate give 1000, which is over 999, so
			// the over-limit alert shows before any confirmation and onComplete refreshes the
			// list.
			int rateStamina = ShareShop.Instance.GetStaminaNumByRate(staminaData.v);
			if (999 < (playerData.Stamina + rateStamina)) {
				// スタミナ最大値を超えた場合
				GUI_TownB_AlertBasic alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
				alert.showShopError(Share.SERVER_SHOP_CODE.BUY_STAMINA_OVER);
				onComplete.Invoke();
				return;
			}

			// 再度購入確認する
			GUI_TownB_AlertConfirmBuy confirm = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
			// Nothing is sent to the server unless the confirmation's callback runs.
			confirm.show(staminaData, Share.SHOP_TYPE.STAMINA, () =>
			{
				SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
				ShareShop.Instance.BuyStaminaAsync(staminaData, (shopCode, serverCode) =>
				{
					SingletonBase<GUI_ServerCommunicate>.Instance.show = false;

					// エラーがあったら表示
					if (shopCode != Share.SERVER_SHOP_CODE.OK || serverCode != Share.SERVER_CODE.OK) {
						ShareAction.Instance.GameAction(Share.ACTION.TAP);

						GUI_TownB_AlertBasic alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
						// An over-limit reply refreshes the list at once; other errors hand the
						// refresh to the callback given to showServerCommonError.
						if (shopCode == Share.SERVER_SHOP_CODE.BUY_STAMINA_OVER) {
							alert.showShopError(Share.SERVER_SHOP_CODE.BUY_STAMINA_OVER);
							onComplete.Invoke();
						} else {
							alert.showServerCommonError((int)shopCode, serverCode, () =>
							{
								// リストを更新し、表示リフレッシュ
								onComplete.Invoke();
							});
						}
						return;
					}

					ShareAction.Instance.GameAction(Share.ACTION.BUY);

					// アイテム購入後、サーバとのやり取りで、リストの表示更新
					onComplete.Invoke();
				});
			}, null);
		}
	}
}
