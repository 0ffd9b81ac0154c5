/*
 * Backs the storage-expansion part of the shop list. It keeps only the frame entries from the shop
 * items and caches how many entries each storage kind has registered. It fills visible rows with
 * frame data plus registered and capacity counts, and runs the confirm-then-buy flow.
 * refreshParameter must run before updateUi, because updateUi reads the cached counts.
 */
using Gui;
using Share;
using System.Collections.Generic;
using System.Linq;

public class GUI_TownB_ShopExpansionFrameStoreList : IGUI_TownB_ShopList {
    private ShopStoreFrameData[] _shopStoreFrameDataList;
    //アイテム登録数
    private Dictionary<ShopStoreFrameData.FRAME_TYPE, int> _regAllList;

    public GUI_TownB_ShopExpansionFrameStoreList(ShopItemData[] list) {
        // The as-cast turns non-frame items into null and the filter drops them, so the indices
        // used by updateUi and selectedItem refer to this filtered array, not to the incoming
        // list.
        _shopStoreFrameDataList = list.Select(r => r as ShopStoreFrameData).Where(a => a != null).ToArray();
    }

    public ShopItemData[] shopItemTable {
        get { return _shopStoreFrameDataList; }
    }

    public void refreshParameter() {
        // Rebuilt on every call so the counts reflect the current databases, with one entry per
        // storage kind.
        _regAllList = new Dictionary<ShopStoreFrameData.FRAME_TYPE, int>();
        _regAllList[ShopStoreFrameData.FRAME_TYPE.TROOPS] = ShareTroopsDB.instance.GetDataSetNum();
        _regAllList[ShopStoreFrameData.FRAME_TYPE.ITEM] = ShareItemDB.instance.GetAllStoresFrameNum();
        _regAllList[ShopStoreFrameData.FRAME_TYPE.GUARDIAN] = ShareDefenseDB.Instance.GetGuardianDataSetNum();
    }

    public void unload() {
        _shopStoreFrameDataList = null;
    }

    public void updateUi(int index, GUI_TownB_ShopItemData[] items) {
        SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
        for (int i = 0; i < items.Length; i++) {
            // Rows are a window starting at index: with index 4 and three rows, entries 4, 5 and 6
            // are shown, so index plus items.Length must stay within the filtered array.
            int itemIndex = index + i;
            ShopStoreFrameData frameData = _shopStoreFrameDataList[itemIndex];
            int regAllNum = _regAllList[frameData.frameType];
            int posessedNum = 0;
            // Capacity comes from the player field that matches the frame kind.
            switch (frameData.frameType) {
                case ShopStoreFrameData.FRAME_TYPE.TROOPS:
                    posessedNum = playerData.MaxTroopsStoreNum;
                    break;
                case ShopStoreFrameData.FRAME_TYPE.ITEM:
                    posessedNum = playerData.MaxItemStoreNum;
                    break;
                case ShopStoreFrameData.FRAME_TYPE.GUARDIAN:
                    posessedNum = playerData.MaxGuardianStoreNum;
                    break;
            }
            items[i].setExpansionStoreFrameData(_shopStoreFrameDataList[itemIndex], regAllNum, posessedNum);
        }
    }

    public void selectedItem(int index, System.Action purchaseCompleteAction) {
        System.Action invokeAction = purchaseCompleteAction;
        ShopStoreFrameData buyFrameData = _shopStoreFrameDataList[index];
        GUI_TownB_AlertConfirmBuy ConfirmWindow = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertConfirmBuy;
        ConfirmWindow.show(buyFrameData, delegate {
            //通信開始
            SingletonBase<GUI_ServerCommunicate>.Instance.active = true;
            ShareShop.Instance.BuyExpansionStoreAsync(buyFrameData, delegate(SERVER_SHOP_CODE serverRetVal, SERVER_CODE server2RetVal) {
                //通信終了
                SingletonBase<GUI_ServerCommunicate>.Instance.active = false;
                // A failure in either code counts as failure. The completion action then goes to
                // the error alert and runs from its callback instead of right away; on success it
                // runs immediately, so it runs in both outcomes.
                if (serverRetVal != Share.SERVER_SHOP_CODE.SUCCESS || server2RetVal != Share.SERVER_CODE.SUCCESS) {
                    ShareAction.instance.GameAction(ACTION.TAP, null);
                    GUI_TownB_AlertBasic alertWindow = SingletonBase<GUI_TownB_AlertWindowEx>.Instance.realContents.alertBasicC;
                    alertWindow.showServerCommonError((int)serverRetVal, server2RetVal, delegate { invokeAction(); });
                } else {
                    ShareAction.instance.GameAction(ACTION.BUY, null);
                    invokeAction();
                }
            });
        }, null);
    }
}
