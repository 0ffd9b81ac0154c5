/*
 * Holds the VS medal rows for GUI_TownB_ShopList. The constructor only keeps the fetched array,
 * and refreshParameter builds the displayed table, which is null before that and again after
 * unload. updateUi draws rows from that table, and selectedItem starts a confirmed BuyVsMedalAsync
 * purchase.
 */
using UnityEngine;
using System.Linq;
using Gui;
using Share;
using System;

/// <summary>
/// ミニ用VSメダルリスト
/// </summary>
public class GUI_TownB_ShopVsMedalList : IGUI_TownB_ShopList
{
	Share.ShopItemData[] m_VsMedalDataSet;
	Share.ShopItemData[] _itemDataSetCache;

	public GUI_TownB_ShopVsMedalList(Share.ShopItemData[] itemDataSet)
	{
		_itemDataSetCache = itemDataSet;			// データが遅く来る事を考慮するため、データをキャッシュする
	}

	public Share.ShopItemData[] shopItemTable
	{
		get { return m_VsMedalDataSet; }
	}

	/// <summary>
	/// Example: cached [A with itemId 5, B with itemId -1] and a held ticket 5 give [A cloned as
	/// TICKET, A, B]; ticket clones come first, and itemId -1 never matches.
	/// </summary>
	public void refreshParameter()
	{
		// 変換アイテムを作る
		var ticketItems = _itemDataSetCache
			.Where(item => ((item.itemId != -1) && ShareItemDB.Instance.HasTicketByTicketNo(item.itemId)))		// チケットNoアイテムを持っているか確認
			.Select(item => item.clone(Share.BUY_TYPE.TICKET));
		
		// アイテムを連結する
		m_VsMedalDataSet = ticketItems.Concat(_itemDataSetCache).ToArray();
	}
	
	public void unload()
	{
		m_VsMedalDataSet = null;
	}

	public void updateUi(int startIndex, GUI_TownB_ShopItemData[] itemDataList)
	{
		for (int i=0; i<itemDataList.Length; i++) {
			// startIndex + i must stay inside the table; the caller keeps the scroll view's
			// ItemCount equal to its length.
			itemDataList[i].setVsMedalData(m_VsMedalDataSet[startIndex + i]);
		}
	}

	public void selectedItem(int index, Action onComplete)
	{
		var callback = onComplete;
		var itemData = m_VsMedalDataSet[index];

		// 再度購入確認する
		GUI_TownB_AlertConfirmBuy confirm = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
		confirm.show(itemData, Share.SHOP_TYPE.VS_MEDAL, () =>
		{
			SingletonBase<GUI_ServerCommunicate>.Instance.show = true;
			ShareShop.Instance.BuyVsMedalAsync(itemData, (shopCode, serverCode) =>
			{
				SingletonBase<GUI_ServerCommunicate>.Instance.show = false;

				// エラーがあったら表示
				if (shopCode != Share.SERVER_SHOP_CODE.NONE || serverCode != Share.SERVER_CODE.NONE) {
					ShareAction.Instance.GameAction(Share.ACTION.TAP);

					GUI_TownB_AlertBasic alert = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
					// An over-limit reply refreshes the list at once; other errors pass the
					// refresh to showServerCommonError, and a success refreshes after the BUY
					// action.
					if (shopCode == Share.SERVER_SHOP_CODE.BUY_VS_MEDAL_OVER) {
						alert.showShopError(Share.SERVER_SHOP_CODE.BUY_VS_MEDAL_OVER);
						callback.Invoke();
					} else {
						alert.showServerCommonError((int)shopCode, serverCode, () =>
						{
							// リストを更新し、表示リフレッシュ
							callback.Invoke();
						});
					}
					return;
				}
				ShareAction.Instance.GameAction(Share.ACTION.BUY);

				// アイテム購入後、サーバとのやり取りで、リストの表示更新
				callback.Invoke();
			});
		}, null);
	}
}
