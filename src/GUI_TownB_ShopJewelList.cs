/*
 * Serves the paid-jewel shop list: it holds the jewel item array, can filter it by the purchase
 * limit, fills view rows from it and runs the purchase flow. A purchase first checks the
 * held-jewel cap and the purchase limit locally, then buys asynchronously through `ShareShop`,
 * showing the communication indicator while the request runs. Every path ends by calling the
 * supplied continuation, after any alert has been dismissed.
 */
using System;
using System.Linq;
using evrovel.unity;

//! 有償宝石のショップリスト.
public class GUI_TownB_ShopJewelList : IGUI_TownB_ShopList {
	Share.ShopItemData[] mJewelItemDataSet;	//!< 有償宝石の商品データセット.

	public Share.ShopItemData[] shopItemTable { get { return mJewelItemDataSet; } }
	
	//! 有償宝石の商品データセットをセットする.
	public void setJewelDataSet(Share.ShopItemData[] dataSet) {
		mJewelItemDataSet = dataSet;
	}

	public GUI_TownB_ShopJewelList(Share.ShopItemData[] dataSet){
		setJewelDataSet(dataSet);
	}

	public void refreshParameter()
	{
		var originalPlayerData = SharePlayerDB.Instance.GetPlayerData();
		
		ShareShop	_inst	= ShareShop.Instance;
	
		// A negative limit skips filtering. Otherwise only items whose price, added to the amount
		// already purchased, stays within the limit are kept. For example, with a limit of 10000
		// and 9000 already purchased, a 1200 item is dropped.
		int limitedJewel = _inst.GetLimitPurchasedAmount();
		if(0 <= limitedJewel)
		{
			mJewelItemDataSet = mJewelItemDataSet.Where(data => originalPlayerData.PurchasedAmount + data.buyValue <= limitedJewel).ToArray();
		}
	}

	//! 宝石情報を解除する.
	public void unload() {
		mJewelItemDataSet = null;
	}
	
	//! ビューの表示情報を更新する.
	public void updateUi(int startIndex, GUI_TownB_ShopItemData[] viewItemData) {
		if (mJewelItemDataSet.Length == 0) {
			return;
		}
		// Row i shows item `startIndex + i`, so the caller must keep `startIndex` plus the number
		// of rows within the array.
		for (int i = 0; i < viewItemData.Length; i++) {
			viewItemData[i].setJewelData(mJewelItemDataSet[startIndex + i]);
		}
	}
	
	//! 項目を選択したとき.
	public void selectedItem(int index, Action nextProcess) {
		Action retAction = nextProcess;

		ShareAction.instance.GameAction(Share.ACTION.SELECT, null);
		ShareShop _inst	= ShareShop.Instance;
		Share.ShopItemData _sid = mJewelItemDataSet[index];
		
		int limitedJewel = _inst.GetLimitPurchasedAmount();
		Share.SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
		GUI_TownB_AlertBasic alert = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
		// Checked locally before any server call. Exceeding 999999 held jewels or a positive
		// purchase limit shows the matching error and returns through the continuation.
		if(999999 < playerData.jewel + _sid.v)
		{
			alert.showShopError(Share.SERVER_CHARGE_CODE.CHARGE_START_JEWEL_OVER);
			retAction();
			return;
		}
		else if(0 < limitedJewel
			&& limitedJewel < playerData.PurchasedAmount + _sid.buyValue)
		{
			alert.showShopError(Share.SERVER_CHARGE_CODE.CHARGE_START_PUARCHASED_AMOUNT_OVER);
			retAction();
			return;
		}
		
		GUI_ServerCommunicate.Instance.show = true;
		_inst.BuyJewelAsync( _sid, (itemInfo, chargeCode, serverCode)=>{
			GUI_ServerCommunicate.Instance.show = false;
			if (chargeCode != 0 || serverCode != 0) {
				ShareAction.instance.GameAction(Share.ACTION.TAP, null);

				// When the server reports that the item's extra offer has expired, the list is
				// reloaded from the server before returning.
				if(chargeCode == Share.SERVER_CHARGE_CODE.CHARGE_START_JEWEL_EXTRA_TIMEOVER)
				{
					alert.show("商品の内容が更新されました", "商品の内容が更新されています。\n聖霊石の購入を中止して\n購入する聖霊石の選択へ戻ります。"
						, ()=>{
						getJewelList(retAction);
					});
				}
				else 
				{
					alert.showServerCommonError((int)chargeCode, serverCode, ()=>{
						retAction();
					});
				}
				return;
			}
			if (itemInfo != null && 0 < itemInfo.Length) {
                GUI_TownB_GetItem rGetItemWindow = GUI_TownB_AlertWindowEx.Instance.realContents.alertGatItem;

                // Received bonus items are sorted before the reward window shows them, and closing
                // it runs the continuation.
                itemInfo = Share.ReceivedItemInformation.Sort(itemInfo);

                // 表示処理
                rGetItemWindow.show(Share.RECEIVED_ITEM_VIEW_TYPE.JEWEL_SHOP, "特典獲得", itemInfo, () =>
                {
                    retAction();
                });
			} else {
				retAction();
			}
		});
	}

	private void getJewelList(Action nextProcess){
		Action retAction = nextProcess;
		GUI_ServerCommunicate.Instance.show = true;
		ShareShop.Instance.GetJewelItemListAsync( (data, chargeCode, serverCode) => {
			GUI_ServerCommunicate.Instance.show = false;

			if (chargeCode != 0 || serverCode != 0) {
				GUI_TownB_AlertBasic basic = GUI_TownB_AlertWindowEx.Instance.realContents.alertBasicC;
				basic.showServerCommonError((int)chargeCode, serverCode, ()=>{
					retAction();
				});
				return;
			}
			// The server's list replaces the array as received; the limit filter in
			// `refreshParameter` is not applied here.
			mJewelItemDataSet = data;
			retAction();
		});
	}

}
