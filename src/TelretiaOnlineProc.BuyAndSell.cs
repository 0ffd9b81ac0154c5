/*
 * Runs the shop's purchase and sell requests as Unity coroutines that talk to the SELDANOR
 * managers and then copy the server's results into the local player, item, troop, guardian and
 * flag databases. Each method loops on one request. It waits on the shared isConnecting flag,
 * sends, polls isDone, maps any failure to a domain code and a SERVER_CODE, shows
 * ShareErrorDialog, and either retries, stops or reports through the caller's callback. BuyJewel
 * chains three such loops in order: purchase, consume, then a jewel check. The local jewel total
 * is only rewritten after the check succeeds.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using Share;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
    // 再試行する通信エラーのコード
    private const int ERROR_CANT_CONNECTION = 2;
    /// <summary>
    /// These two values are compared with the int value of whatever domain code a method produced,
    /// so a code of 2 or 4 in any of the three code enums re-sends the same request after its
    /// dialog closes. ERROR_CANT_CONNECTION is also the code given to every transport failure that
    /// IsWebError reports.
    /// </summary>
    private const int ERROR_RETRY = 4;

    // おまけの可能性があるジェムを引く
    public static IEnumerator BuyJewel(
        ShopItemData shop_item_data,
        Action<ReceivedItemInformation[], SERVER_CHARGE_CODE, SERVER_CODE> action)
    {
        // good means the server-side jewel balance must be re-read and written locally. consume
        // means the purchase still has to be confirmed with buyJewelConsume before that happens.
        bool good = false;
        bool consume = false;
        // Stays empty unless the final phase finds bonus items, so every early report before that
        // phase hands the caller an empty array or null.
        List<ReceivedItemInformation> received_item_list = new List<ReceivedItemInformation>();

        SERVER_CHARGE_CODE server_code;
        SERVER_CODE r_code;
        // Assigned on each purchase attempt and reused unchanged by the consume request, so both
        // requests carry the same addValue.
        int extra;

        // Purchase phase. Every error branch below ends in continue, yield break or break, so the
        // code after the error block runs only when the request itself succeeded.
        while (true)
        {
            // 成功したかどうかを初期化する
            server_code = SERVER_CHARGE_CODE.OK;
            // Reset on every attempt so a retried request does not report the codes of the
            // previous failure.
            r_code = SERVER_CODE.OK;

            // isConnecting is one flag shared by every request in this class, so each step waits
            // for any other request to finish before it sends. It must be cleared once isDone()
            // turns true, or every later request would wait forever.
            while (isConnecting)
                yield return 0;
            isConnecting = true;
            ShopJewelItemData jewel_data = shop_item_data as ShopJewelItemData;
            // Items that are not ShopJewelItemData send an extra value of 0.
            extra = 0;
            if (jewel_data != null)
                extra = jewel_data.addValue;
            SELDANOR.Shop.buyJewel(Instance, shop_item_data.inappId, extra);
            while (!SELDANOR.ManagerBase<SELDANOR.Shop>.isDone())
                yield return 0;
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Shop>.isError())
            {
                // When the server returned a result code, that code becomes the domain code and
                // r_code is downgraded to PROC_ERROR. A transport failure becomes code 2 with
                // CANT_CONNECTION. Otherwise the manager's own error code is used.
                if (IsServerResultError(out r_code))
                {
                    server_code = (SERVER_CHARGE_CODE)r_code;
                    r_code = SERVER_CODE.PROC_ERROR;
                }
                else if (IsWebError())
                {
                    server_code = (SERVER_CHARGE_CODE)ERROR_CANT_CONNECTION;
                    r_code = SERVER_CODE.CANT_CONNECTION;
                }
                else
                {
                    server_code = (SERVER_CHARGE_CODE)SELDANOR.ManagerBase<SELDANOR.Shop>.getErrorCode();
                    r_code = SERVER_CODE.PROC_ERROR;
                }
                // For this code and PURCHASE_ERROR the dialog is shown and the caller receives
                // null with both codes OK. Callers must treat a null array as a finished but
                // unsuccessful purchase rather than as an error code.
                if (server_code == SERVER_CHARGE_CODE.NOT_SUPPORTED_ERROR)
                {
                    yield return Instance.StartCoroutine(ShareErrorDialog((int)server_code, r_code, 0, false, false, false, false, 0.0f, false));
                    action(null, SERVER_CHARGE_CODE.OK, SERVER_CODE.OK);
                    yield break;
                }
                else if (server_code == SERVER_CHARGE_CODE.PURCHASE_ERROR)
                {
                    yield return Instance.StartCoroutine(ShareErrorDialog((int)server_code, r_code, 0, false, false, false, false, 0.0f, false));
                    action(null, SERVER_CHARGE_CODE.OK, SERVER_CODE.OK);
                    yield break;
                }
                else if (server_code == SERVER_CHARGE_CODE.CHARGE_START_JEWEL_EXTRA_TIMEOVER)
                {
                    // This code is reported to the caller with an empty array and no dialog, so
                    // the caller decides how to present it.
                    action(received_item_list.ToArray(), server_code, r_code);
                    yield break;
                }
                else
                {
                    // On 2 or 4 the whole purchase is re-sent. On a fatal code the coroutine ends
                    // without calling action at all. Any other code leaves the loop with consume
                    // and good both false, so action gets an empty array with the error codes.
                    yield return Instance.StartCoroutine(ShareErrorDialog((int)server_code, r_code, 2, false, false, false, false, 0.0f, false));
                    if ((int)server_code == ERROR_CANT_CONNECTION || (int)server_code == ERROR_RETRY)
                        continue;
                    if (IsFatalError((int)server_code))
                        yield break;
                    break;
                }
            }

            // Reached only on success. The manager's error code is then used as a status: this
            // value re-sends the purchase.
            if (SELDANOR.ManagerBase<SELDANOR.Shop>.getErrorCode() == 200003)
            {
                continue;
            }

            // This value skips the consume request and goes straight to re-reading the jewel
            // balance.
            if (SELDANOR.ManagerBase<SELDANOR.Shop>.getErrorCode() == 200008)
            {
                good = true;
                break;
            }

            // This value ends the purchase with an empty array and OK codes, and no consume or
            // balance update follows.
            if (SELDANOR.ManagerBase<SELDANOR.Shop>.getErrorCode() == 200001)
            {
                break;
            }

            // Any other status confirms the purchase through the consume phase.
            consume = true;
            break;
        }

        // Consume phase, with the same wait, retry and fatal rules as the purchase. A non-retry,
        // non-fatal error shows its dialog and still reaches the break below, so good is set and
        // the payment report is sent as well.
        if (consume)
        {
            while (true)
            {
                while (isConnecting)
                    yield return 0;
                isConnecting = true;
                SELDANOR.Shop.buyJewelConsume(Instance, shop_item_data.inappId, extra);
                while (!SELDANOR.ManagerBase<SELDANOR.Shop>.isDone())
                    yield return 0;
                isConnecting = false;
                if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Shop>.isError())
                {
                    if (IsServerResultError(out r_code))
                    {
                        server_code = (SERVER_CHARGE_CODE)r_code;
                        r_code = SERVER_CODE.PROC_ERROR;
                    }
                    else if (IsWebError())
                    {
                        server_code = (SERVER_CHARGE_CODE)ERROR_CANT_CONNECTION;
                        r_code = SERVER_CODE.CANT_CONNECTION;
                    }
                    else
                    {
                        server_code = (SERVER_CHARGE_CODE)SELDANOR.ManagerBase<SELDANOR.Shop>.getErrorCode();
                        r_code = SERVER_CODE.PROC_ERROR;
                    }
                    // The error codes set here survive only until the balance phase; if that phase
                    // succeeds they are overwritten with OK.
                    yield return Instance.StartCoroutine(ShareErrorDialog((int)server_code, r_code, 2, false, false, false, false, 0.0f, false));
                    if ((int)server_code == ERROR_CANT_CONNECTION || (int)server_code == ERROR_RETRY)
                        continue;
                    if (IsFatalError((int)server_code))
                        yield break;
                }
                break;
            }
            good = true;
            // Reports one payment of buyValue for the item's inappId, with the currency given as
            // the fixed string shown.
            Partytrack.sendPayment(shop_item_data.inappId, 1, "JPY", shop_item_data.buyValue);
        }

        // Balance phase. It asks the Generic manager for the "jewel" value and only after success
        // writes the new total, the purchased amount and the bonus items locally.
        if (good)
        {
            // Fetched once before the loop; the same object is updated after any number of
            // retries.
            Share.SharePlayerData player_data = SharePlayerDB.Instance.GetPlayerData();

            while (true)
            {
                while (isConnecting)
                    yield return 0;
                isConnecting = true;
                SELDANOR.Generic.check(Instance, "jewel", 0);
                while (!SELDANOR.ManagerBase<SELDANOR.Generic>.isDone())
                    yield return 0;
                isConnecting = false;
                if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Generic>.isError())
                {
                    if (IsServerResultError(out r_code))
                    {
                        server_code = (SERVER_CHARGE_CODE)r_code;
                        r_code = SERVER_CODE.PROC_ERROR;
                    }
                    else if (IsWebError())
                    {
                        server_code = (SERVER_CHARGE_CODE)ERROR_CANT_CONNECTION;
                        r_code = SERVER_CODE.CANT_CONNECTION;
                    }
                    else
                    {
                        server_code = (SERVER_CHARGE_CODE)SELDANOR.ManagerBase<SELDANOR.Generic>.getErrorCode();
                        r_code = SERVER_CODE.PROC_ERROR;
                    }
                    yield return Instance.StartCoroutine(ShareErrorDialog((int)server_code, r_code, 2, false, false, false, false, 0.0f, false));
                    if ((int)server_code == ERROR_CANT_CONNECTION || (int)server_code == ERROR_RETRY)
                        continue;
                    if (IsFatalError((int)server_code))
                        yield break;
                    // A non-retry, non-fatal error here reports its codes with the empty list and
                    // ends the coroutine, skipping the local jewel update.
                    action(received_item_list.ToArray(), server_code, r_code);
                    yield break;
                }
                break;
            }

            // Fires the BUY game action before the player data changes below.
            ShareAction.Instance.GameAction(Share.ACTION.BUY, null);

            // The running purchased amount grows by this item's price. For example, 1200 already
            // purchased plus a buyValue of 480 stores 1680 in charge_total, and that value is
            // passed to SetJewel together with the server's leftOverJewel.
            charge_total = player_data.PurchasedAmount + shop_item_data.buyValue;
            player_data.SetJewel(SELDANOR.Generic.jewel.leftOverJewel, charge_total);

            {   // 1度のみしか御購入できないタイプのアイテム
                ShopJewelItemData jewel_shop_item_data = shop_item_data as ShopJewelItemData;
                if (jewel_shop_item_data != null)
                {
                    // Lowers the remaining purchase count on the item, and only for jewel items.
                    // Bonus results are read from chargeEndResult, which the Shop manager holds
                    // from the earlier requests.
                    jewel_shop_item_data.decrementRest();
                    SELDANOR.Shop.ChargeEndResult shop_result = SELDANOR.Shop.chargeEndResult;
                    if (shop_result != null)
                    {
                        if (shop_result.bonusListCnt > 0)
                        {
                            for (int i = 0; i < shop_result.bonusListCnt; i++)
                            {
                                SELDANOR.Shop.ChargeEndListItem item_info = shop_result.bonusList(i);
                                // bonusDataType is cast straight to RECEIVED_ITEM_TYPE, so the two
                                // must share numbering for every type the server sends.
                                if (item_info.bonusDataType != 7) //7の時はガチャジェムなので入手リストに入れない
                                    received_item_list.Add(new ReceivedItemInformation((RECEIVED_ITEM_TYPE)item_info.bonusDataType, item_info.bonusDataValue1, item_info.bonusDataCnt, item_info.bonusDataValue2));
                            }
                        }
                    }
                }
            }
            // Marks the whole chain as successful even if the consume phase had set error codes.
            server_code = Share.SERVER_CHARGE_CODE.OK;
            r_code = SERVER_CODE.OK;
        }

        // 保存してある情報を使って作成する
        action(received_item_list.ToArray(), server_code, r_code);
    }

    // スタミナを購入する
    public static IEnumerator BuyStamina(
        ShopItemData shop_item_data,
        ShareShop.ShopCallback on_callback)
    {
        // Buys stamina with either jewels or a ticket, retrying on codes 2 and 4, then reports one
        // shop code and one SERVER_CODE through on_callback. On a fatal code the callback is never
        // called.
        SERVER_SHOP_CODE shop_code;
        SERVER_CODE r_code;

        while (true)
        {
            // 成功したかどうかを初期化する
            shop_code = SERVER_SHOP_CODE.OK;
            r_code = SERVER_CODE.OK;

            while (isConnecting)
                yield return 0;
            isConnecting = true;
            int buy_type;
            // JEWEL purchases are type 0. Every other purchaseType is sent as type 1 and handled
            // below as a ticket purchase.
            if (shop_item_data.purchaseType == ShopPurchaseType.JEWEL)
                buy_type = 0;
            else
                buy_type = 1;
            // PurchaseIndex is widened with Convert.ToInt64, which throws if the value cannot be
            // converted to a long.
            SELDANOR.Shop.buyStamina(Instance, 0, System.Convert.ToInt64(shop_item_data.PurchaseIndex), buy_type);
            while (!SELDANOR.ManagerBase<SELDANOR.Shop>.isDone())
                yield return 0;
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Shop>.isError())
            {
                if (IsServerResultError(out r_code))
                {
                    shop_code = (SERVER_SHOP_CODE)r_code;
                    r_code = SERVER_CODE.PROC_ERROR;
                }
                else if (IsWebError())
                {
                    shop_code = (SERVER_SHOP_CODE)ERROR_CANT_CONNECTION;
                    r_code = SERVER_CODE.CANT_CONNECTION;
                }
                else
                {
                    shop_code = (SERVER_SHOP_CODE)SELDANOR.ManagerBase<SELDANOR.Shop>.getErrorCode();
                    r_code = SERVER_CODE.PROC_ERROR;
                }
                // BUY_STAMINA_OVER skips the dialog and falls through to the break, so the caller
                // alone handles it. Other non-retry, non-fatal codes show the dialog, then also
                // reach the callback.
                if (shop_code != SERVER_SHOP_CODE.BUY_STAMINA_OVER)
                {
                    yield return Instance.StartCoroutine(ShareErrorDialog((int)shop_code, r_code, 2, false, false, false, false, 0.0f, false));
                    if ((int)shop_code == ERROR_CANT_CONNECTION || (int)shop_code == ERROR_RETRY)
                        continue;
                    if (IsFatalError((int)shop_code))
                        yield break;
                }
            }
            else
            {
                // アプリ保存データを更新する処理
                Share.SharePlayerData player_data = SharePlayerDB.Instance.GetPlayerData();

                // The jewel balance is taken from the server result only for jewel purchases.
                // Stamina below is set from the server result for both types.
                if (buy_type == 0)
                {
                    // ジェムの数を設定
                    player_data.SetJewel((int)SELDANOR.Shop.getBuyResult().jewel);
                }
                else if (buy_type == 1)
                {
                    ShareItemDB item_db = ShareItemDB.Instance;

                    // The ticket to remove and the amount come from the local shop item data
                    // (itemId and num), not from the server result.
                    item_db.DecrementTicketStore(
                        item_db.GetTicketInfoByNo(shop_item_data.itemId), shop_item_data.num);
                }

                // プレイヤーのスタミナ取得
                player_data.SetStamina((int)SELDANOR.Shop.getBuyResult().stamina);
            }
            break;
        }
        // Runs after the loop for success and for every non-retry, non-fatal error, with the codes
        // left by the last attempt.
        on_callback(shop_code, r_code);
    }

    // VSメダルを購入する
    public static IEnumerator BuyVsMedal(
        ShopItemData shop_item_data,
        ShareShop.ShopCallback on_callback)
    {
        // Buys VS medals with jewels or a ticket, following the same request, retry and callback
        // rules as stamina. On a fatal code the callback is skipped.
        SERVER_SHOP_CODE shop_code;
        SERVER_CODE r_code;

        while (true)
        {
            // 成功したかどうかを初期化する
            shop_code = SERVER_SHOP_CODE.OK;
            r_code = SERVER_CODE.OK;

            while (isConnecting)
                yield return 0;
            isConnecting = true;
            int buy_type;
            if (shop_item_data.purchaseType == ShopPurchaseType.JEWEL)
                buy_type = 0;
            else
                buy_type = 1;
            // The request carries only the purchase index and the buy type; the medal count comes
            // back in the buy result.
            SELDANOR.Shop.buyVsMedal(Instance, System.Convert.ToInt64(shop_item_data.PurchaseIndex), buy_type);
            while (!SELDANOR.ManagerBase<SELDANOR.Shop>.isDone())
                yield return 0;
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Shop>.isError())
            {
                if (IsServerResultError(out r_code))
                {
                    shop_code = (SERVER_SHOP_CODE)r_code;
                    r_code = SERVER_CODE.PROC_ERROR;
                }
                else if (IsWebError())
                {
                    shop_code = (SERVER_SHOP_CODE)ERROR_CANT_CONNECTION;
                    r_code = SERVER_CODE.CANT_CONNECTION;
                }
                else
                {
                    shop_code = (SERVER_SHOP_CODE)SELDANOR.ManagerBase<SELDANOR.Shop>.getErrorCode();
                    r_code = SERVER_CODE.PROC_ERROR;
                }
                // BUY_VS_MEDAL_OVER is passed to the callback without a dialog; other error codes
                // get the dialog first.
                if (shop_code != SERVER_SHOP_CODE.BUY_VS_MEDAL_OVER)
                {
                    yield return Instance.StartCoroutine(ShareErrorDialog((int)shop_code, r_code, 2, false, false, false, false, 0.0f, false));
                    if ((int)shop_code == ERROR_CANT_CONNECTION || (int)shop_code == ERROR_RETRY)
                        continue;
                    if (IsFatalError((int)shop_code))
                        yield break;
                }
            }
            else
            {
                // アプリ保存データを更新する処理
                Share.SharePlayerData player_data = SharePlayerDB.Instance.GetPlayerData();
                // Read once and reused, so all updates below come from the same result object.
                SELDANOR.BuyResult pResult = SELDANOR.Shop.getBuyResult();

                if (buy_type == 0)
                {
                    // ジェムの数を設定
                    player_data.SetJewel((int)pResult.jewel);
                }
                else if (buy_type == 1)
                {
                    ShareItemDB item_db = ShareItemDB.Instance;

                    // Unlike stamina, the ticket number and count come from the server result,
                    // cast to int.
                    item_db.DecrementTicketStore(
                        item_db.GetTicketInfoByNo((int)pResult.ticketNo), pResult.ticketNum);
                }

                player_data.SetVsMedal((int)pResult.vsMedal);
                // After the new medal count is stored, the recovery timer is moved forward by one
                // interval when the player is below the maximum, the interval is positive and the
                // last recovery time is not in the future. For example, with a 30 minute interval,
                // a last recovery at T and the current time T plus 5 minutes, the stored time
                // becomes T plus 30 minutes. Only one interval is added per purchase.
                if (!player_data.IsMaxVsMedal && player_data.VsMedalRecoverInterval > System.TimeSpan.Zero && player_data.LastVsMedalRecoverDate <= ShareTime.Now)
                {
                    player_data.LastVsMedalRecoverDate += player_data.VsMedalRecoverInterval;
                }
            }
            break;
        }
        on_callback(shop_code, r_code);
    }

    // ボックスの数を増やす
    public static IEnumerator BuyBox(
        ShopStoreFrameData shop_store_frame_data,
        ShareShop.ShopCallback on_callback)
    {
        // Buys more storage slots for one frame type with jewels and stores the new limit locally.
        // Every error shows the dialog, and the callback is skipped only on fatal codes.
        SERVER_SHOP_CODE shop_code;
        SERVER_CODE r_code;

        while (true)
        {
            // 成功したかどうかを初期化する
            shop_code = SERVER_SHOP_CODE.OK;
            r_code = SERVER_CODE.OK;

            while (isConnecting)
                yield return 0;
            isConnecting = true;
            // Only the purchase index is sent; which storage grows is taken from the result's
            // frameType.
            SELDANOR.Shop.buyBox(Instance, System.Convert.ToInt64(shop_store_frame_data.PurchaseIndex));
            while (!SELDANOR.ManagerBase<SELDANOR.Shop>.isDone())
                yield return 0;
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Shop>.isError())
            {
                if (IsServerResultError(out r_code))
                {
                    shop_code = (SERVER_SHOP_CODE)r_code;
                    r_code = SERVER_CODE.PROC_ERROR;
                }
                else if (IsWebError())
                {
                    shop_code = (SERVER_SHOP_CODE)ERROR_CANT_CONNECTION;
                    r_code = SERVER_CODE.CANT_CONNECTION;
                }
                else
                {
                    shop_code = (SERVER_SHOP_CODE)SELDANOR.ManagerBase<SELDANOR.Shop>.getErrorCode();
                    r_code = SERVER_CODE.PROC_ERROR;
                }
                // There is no special over-limit code here, so every failure shows the dialog
                // before retry, stop or report.
                yield return Instance.StartCoroutine(ShareErrorDialog((int)shop_code, r_code, 2, false, false, false, false, 0.0f, false));
                if ((int)shop_code == ERROR_CANT_CONNECTION || (int)shop_code == ERROR_RETRY)
                    continue;
                if (IsFatalError((int)shop_code))
                    yield break;
            }
            else
            {
                // アプリ保存データを更新する処理
                Share.SharePlayerData player_data = SharePlayerDB.Instance.GetPlayerData();

                // getBuyResult is read three times in this branch; all reads must come from the
                // same completed request.
                player_data.SetJewel((int)SELDANOR.Shop.getBuyResult().jewel);

                // データ取得
                int _num = SELDANOR.Shop.getBuyResult().storeNum;

                // 格納数を保存
                switch ((ShopStoreFrameData.FRAME_TYPE)SELDANOR.Shop.getBuyResult().frameType)
                {
                    // storeNum is the new maximum, not an increment. A frameType outside the three
                    // cases updates only the jewel count.
                    case ShopStoreFrameData.FRAME_TYPE.TROOPS:
                        player_data.SetMaxTroopsStoreNum(_num);
                        break;
                    case ShopStoreFrameData.FRAME_TYPE.GUARDIAN:
                        player_data.SetMaxGuardianStoreNum(_num);
                        break;
                    case ShopStoreFrameData.FRAME_TYPE.ITEM:
                        player_data.SetMaxItemStoreNum(_num);
                        break;
                }
            }
            break;
        }
        on_callback(shop_code, r_code);
    }

    // 部隊を倉庫に売る
    public static IEnumerator SellTroops(TroopsData[] troops, ShareShop.SellCallback on_callback)
    {
        // Sells troops for gold, then deletes them from the local troop database and clears their
        // new-item flags. It reports a castle code and a SERVER_CODE through on_callback, except
        // after a fatal error.
        SERVER_CASTLE_CODE castle_code;
        SERVER_CODE r_code;

        while (true)
        {
            // 成功したかどうかを初期化する
            castle_code = SERVER_CASTLE_CODE.OK;
            r_code = SERVER_CODE.OK;

            // The sell list is cleared and rebuilt at the start of every attempt, so a retry sends
            // the same troops once rather than appending them again.
            SELDANOR.Sell.ClearSellList();
            for (int i = 0; i < troops.Length; i++)
            {
                // Each local troop UID is converted to the server's index with GetuIdx before it
                // is queued.
                SELDANOR.Sell.AddSellListTroops(GetuIdx(troops[i].UID, uIdxType.TROOPS));
            }

            while (isConnecting)
                yield return 0;
            isConnecting = true;
            SELDANOR.Sell.sell(Instance);
            while (!SELDANOR.ManagerBase<SELDANOR.Sell>.isDone())
                yield return 0;
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Sell>.isError())
            {
                if (IsServerResultError(out r_code))
                {
                    castle_code = (SERVER_CASTLE_CODE)r_code;
                    r_code = SERVER_CODE.PROC_ERROR;
                }
                else if (IsWebError())
                {
                    castle_code = (SERVER_CASTLE_CODE)ERROR_CANT_CONNECTION;
                    r_code = SERVER_CODE.CANT_CONNECTION;
                }
                else
                {
                    castle_code = (SERVER_CASTLE_CODE)SELDANOR.ManagerBase<SELDANOR.Sell>.getErrorCode();
                    r_code = SERVER_CODE.PROC_ERROR;
                }
                yield return Instance.StartCoroutine(ShareErrorDialog((int)castle_code, r_code, 2, false, false, false, false, 0.0f, false));
                if ((int)castle_code == ERROR_CANT_CONNECTION || (int)castle_code == ERROR_RETRY)
                    continue;
                if (IsFatalError((int)castle_code))
                    yield break;
            }
            else
            {
                // アプリ保存データを更新する処理

                Share.SharePlayerData player_data = SharePlayerDB.Instance.GetPlayerData();

                // ゴールドを設定
                player_data.SetGold(SELDANOR.Sell.getGoldResult());

                // DB内の指定された部隊を削除する
                ShareTroopsDB troops_db = ShareTroopsDB.Instance;
                // The local data is removed only after the server confirmed the sale, and the gold
                // total is set from the server's value rather than added locally.
                troops_db.DeleteTroopsData(troops);

                // 削除したデータをアプリ保存データからも消しておく
                for (int i = 0; i < troops.Length; i++)
                {
                    ShareFlagDB flag_db = ShareFlagDB.Instance;
                    flag_db.RemoveTroosDataNewFlag(troops[i].UID);
                }
                // Recomputes the town count values after the troops were removed.
                UpdateTownCountProperties();
            }
            break;
        }
        // Runs for success and for every non-retry, non-fatal error, with the codes from the last
        // attempt.
        on_callback(castle_code, r_code);
    }

    // ガーディアンを倉庫に売る
    public static IEnumerator SellGuardian(GuardianData[] _guardians, ShareShop.SellCallback on_callback)
    {
        // Sells guardians for gold, following the same request, retry and callback rules as
        // SellTroops, then deletes them locally and clears their new-item flags.
        SERVER_CASTLE_CODE castle_code;
        SERVER_CODE r_code;

        while (true)
        {
            // 成功したかどうかを初期化する
            castle_code = SERVER_CASTLE_CODE.OK;
            r_code = SERVER_CODE.OK;

            // Rebuilt on each attempt, so a retry does not queue the same guardians twice.
            SELDANOR.Sell.ClearSellList();
            for (int i = 0; i < _guardians.Length; i++)
            {
                SELDANOR.Sell.AddSellListGuardian(GetuIdx(_guardians[i].UID, uIdxType.GUARDIAN));
            }

            while (isConnecting)
                yield return 0;
            isConnecting = true;
            SELDANOR.Sell.sell(Instance);
            while (!SELDANOR.ManagerBase<SELDANOR.Sell>.isDone())
                yield return 0;
            isConnecting = false;
            if (IsServerError() || SELDANOR.ManagerBase<SELDANOR.Sell>.isError())
            {
                if (IsServerResultError(out r_code))
                {
                    castle_code = (SERVER_CASTLE_CODE)r_code;
                    r_code = SERVER_CODE.PROC_ERROR;
                }
                else if (IsWebError())
                {
                    castle_code = (SERVER_CASTLE_CODE)ERROR_CANT_CONNECTION;
                    r_code = SERVER_CODE.CANT_CONNECTION;
                }
                else
                {
                    castle_code = (SERVER_CASTLE_CODE)SELDANOR.ManagerBase<SELDANOR.Sell>.getErrorCode();
                    r_code = SERVER_CODE.PROC_ERROR;
                }
                yield return Instance.StartCoroutine(ShareErrorDialog((int)castle_code, r_code, 2, false, false, false, false, 0.0f, false));
                if ((int)castle_code == ERROR_CANT_CONNECTION || (int)castle_code == ERROR_RETRY)
                    continue;
                if (IsFatalError((int)castle_code))
                    yield break;
            }
            else
            {
                // アプリ保存データを更新する処理
                Share.SharePlayerData player_data = SharePlayerDB.Instance.GetPlayerData();

                // ゴールドを設定
                player_data.SetGold(SELDANOR.Sell.getGoldResult());

                // DB内の指定されたガーディアンを削除する
                ShareDefenseDB guardian_db = ShareDefenseDB.Instance;
                // The guardians are deleted through the defense database, and only after the
                // server reported success.
                guardian_db.DeleteGuardianData(_guardians);

                // 削除したデータをアプリ保存データからも消しておく
                for (int i = 0; i < _guardians.Length; i++)
                {
                    // ガーディアンの未読削除
                    ShareFlagDB share_flag_db = ShareFlagDB.Instance;
                    share_flag_db.RemoveGuardianDataNewFlag(_guardians[i].UID);
                }
            }
            break;
        }
        // Not reached after a fatal error; in that case the caller receives no callback.
        on_callback(castle_code, r_code);
    }
}
