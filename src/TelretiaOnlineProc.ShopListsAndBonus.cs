/*
 * Fetches shop product lists (jewels, stamina, versus medals and storage frame expansions) and
 * bonus NPC state, claims a bonus NPC reward and registers a birthday with the shop server, all as
 * coroutines. Each one waits for the shared static isConnecting flag to clear, sets it, sends a
 * request through Shop or BonusNpc, polls the manager's isDone each frame, then clears the flag.
 * Failures are sorted into a domain code plus a SERVER_CODE the same way in every method.
 * Successful results are copied into ShareShop, ShareHome or SharePlayerData and then reported
 * through a callback. Shop_SetRatingInfo runs Shop_UpdateJewelInfos after a successful birthday
 * registration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using Ionic.Zlib;
using UnityEngine;
using SELDANOR;
using Share;

public partial class TelretiaOnlineProc : SingletonMonoBehaviour<TelretiaOnlineProc>
{
	/// <summary>
	/// Repeats the request after a retry dialog for CANT_CONNECTION or TIMEOUT. NOT_SUPPORTED_ERROR
	/// shows an Ok dialog and reports null items. A fatal error of any other kind ends the
	/// coroutine without calling action. A non-fatal one leaves the loop and reports its code with
	/// an empty item array. action is invoked without a null check.
	/// </summary>
	public static IEnumerator Shop_UpdateJewelInfos(Action<ShopItemData[], SERVER_CHARGE_CODE, SERVER_CODE> action)
	{
		// Declared outside the retry loop, but only a successful pass adds to it, and that pass
		// also ends the loop, so it holds at most one batch.
		List<ShopJewelItemData> jewelItems = new List<ShopJewelItemData>();
		SERVER_CHARGE_CODE chargeCode;
		SERVER_CODE serverCode;
		bool retry;
		do
		{
			// The codes are reset on each pass, so a success after a retried failure reports OK
			// and OK, not the earlier error.
			retry = false;
			chargeCode = SERVER_CHARGE_CODE.OK;
			serverCode = SERVER_CODE.OK;
			// isConnecting lets only one of these requests run at a time across all coroutines.
			// Waiting one frame per check, then setting the flag, makes others queue behind this
			// request.
			while (isConnecting)
			{
				yield return null;
			}
			isConnecting = true;
			Shop.getJewelList(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
			while (!ManagerBase<Shop>.isDone())
			{
				yield return null;
			}
			// The flag is cleared before error handling, so other queued requests can run while an
			// error dialog is open.
			isConnecting = false;
			if (IsServerError() || ManagerBase<Shop>.isError())
			{
				// A server result error reuses the server's numeric code as the charge code and
				// reports PROC_ERROR. A web error maps both codes to CANT_CONNECTION. Anything
				// else takes the Shop manager's own error code. For example, a server result code
				// of 7 becomes chargeCode 7 with serverCode PROC_ERROR.
				if (IsServerResultError(out serverCode))
				{
					chargeCode = (SERVER_CHARGE_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError())
				{
					chargeCode = SERVER_CHARGE_CODE.CANT_CONNECTION;
					serverCode = SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					chargeCode = (SERVER_CHARGE_CODE)ManagerBase<Shop>.getErrorCode();
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				// This case never retries and passes SERVER_CODE.OK as the server code even though
				// the request failed.
				if (chargeCode == SERVER_CHARGE_CODE.NOT_SUPPORTED_ERROR)
				{
					yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)chargeCode, serverCode, ErrorType.Ok, false, false, false, false, 0f, false));
					action(null, SERVER_CHARGE_CODE.NOT_SUPPORTED_ERROR, SERVER_CODE.OK);
					yield break;
				}
				yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)chargeCode, serverCode, ErrorType.Retry, false, false, false, false, 0f, false));
				// The dialog is awaited first, so the request is only sent again after the player
				// closes it.
				retry = chargeCode == SERVER_CHARGE_CODE.CANT_CONNECTION || chargeCode == SERVER_CHARGE_CODE.TIMEOUT;
				if (!retry && IsFatalError((int)chargeCode))
				{
					yield break;
				}
			}
			else
			{
				ShareShop shareShop = ShareShop.Instance;
				ProductList productList = Shop.getProductListResult();
				int index = 0;
				while (index < productList.productListCnt)
				{
					// The price comes from Shop.getPrice as a string and goes through int.Parse,
					// so a non-numeric price throws FormatException and ends the coroutine there.
					jewelItems.Add(new ShopJewelItemData(productList.productList(index).productId, productList.productList(index).productName, productList.productList(index).productDetail, productList.productList(index).dispOrder, int.Parse(Shop.getPrice(productList.productList(index).productId)), productList.productList(index).isNew, productList.productList(index).pieces, productList.productList(index).battlePoint, productList.productList(index).vilLvup, productList.productList(index).isCampaign, productList.productList(index).googlePlayProductId));
					index++;
				}
				SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
				// The purchased amount from the same response is stored on the player before the
				// jewel list is pushed to ShareShop.
				playerData.SetPurchasedAmount(productList.purchasedAmount);
				shareShop.UpdateJewelInfos(jewelItems.ToArray());
			}
		}
		while (retry);
		action(jewelItems.ToArray(), chargeCode, serverCode);
	}

	/// <summary>
	/// Follows the jewel flow but has no NOT_SUPPORTED_ERROR branch, and it skips the callback when
	/// action is null.
	/// </summary>
	public static IEnumerator Shop_UpdateStaminaInfos(Action<ShopItemData[], SERVER_SHOP_CODE, SERVER_CODE> action)
	{
		List<ShopItemData> staminaItems = new List<ShopItemData>();
		SERVER_SHOP_CODE shopCode;
		SERVER_CODE serverCode;
		bool retry;
		do
		{
			retry = false;
			shopCode = SERVER_SHOP_CODE.OK;
			serverCode = SERVER_CODE.OK;
			while (isConnecting)
			{
				yield return null;
			}
			isConnecting = true;
			Shop.getStaminaList(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
			while (!ManagerBase<Shop>.isDone())
			{
				yield return null;
			}
			isConnecting = false;
			if (IsServerError() || ManagerBase<Shop>.isError())
			{
				if (IsServerResultError(out serverCode))
				{
					shopCode = (SERVER_SHOP_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError())
				{
					shopCode = SERVER_SHOP_CODE.CANT_CONNECTION;
					serverCode = SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					shopCode = (SERVER_SHOP_CODE)ManagerBase<Shop>.getErrorCode();
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)shopCode, serverCode, ErrorType.Retry, false, false, false, false, 0f, false));
				retry = shopCode == SERVER_SHOP_CODE.CANT_CONNECTION || shopCode == SERVER_SHOP_CODE.TIMEOUT;
				if (!retry && IsFatalError((int)shopCode))
				{
					yield break;
				}
			}
			else
			{
				ShareShop shareShop = ShareShop.Instance;
				ProductList productList = Shop.getProductListResult();
				int index = 0;
				while (index < productList.productListCnt)
				{
					// Stamina items carry the product's value field instead of a parsed price, and
					// the numeric id becomes a string.
					staminaItems.Add(new ShopItemData(productList.productList(index).productId.ToString(), productList.productList(index).productName, productList.productList(index).value, productList.productList(index).isNew, productList.productList(index).dispOrder, productList.productList(index).isCampaign));
					index++;
				}
				shareShop.UpdateStaminaInfos(staminaItems.ToArray());
			}
		}
		while (retry);
		if (action != null)
		{
			action(staminaItems.ToArray(), shopCode, serverCode);
		}
	}

	/// <summary>
	/// Same flow as stamina for versus medal products, but action is invoked without a null check.
	/// </summary>
	public static IEnumerator Shop_UpdateVsMedalInfos(Action<ShopItemData[], SERVER_SHOP_CODE, SERVER_CODE> action)
	{
		List<ShopItemData> medalItems = new List<ShopItemData>();
		SERVER_SHOP_CODE shopCode;
		SERVER_CODE serverCode;
		bool retry;
		do
		{
			retry = false;
			shopCode = SERVER_SHOP_CODE.OK;
			serverCode = SERVER_CODE.OK;
			while (isConnecting)
			{
				yield return null;
			}
			isConnecting = true;
			Shop.getVsMedalList(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
			while (!ManagerBase<Shop>.isDone())
			{
				yield return null;
			}
			isConnecting = false;
			if (IsServerError() || ManagerBase<Shop>.isError())
			{
				if (IsServerResultError(out serverCode))
				{
					shopCode = (SERVER_SHOP_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError())
				{
					shopCode = SERVER_SHOP_CODE.CANT_CONNECTION;
					serverCode = SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					shopCode = (SERVER_SHOP_CODE)ManagerBase<Shop>.getErrorCode();
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)shopCode, serverCode, ErrorType.Retry, false, false, false, false, 0f, false));
				retry = shopCode == SERVER_SHOP_CODE.CANT_CONNECTION || shopCode == SERVER_SHOP_CODE.TIMEOUT;
				if (!retry && IsFatalError((int)shopCode))
				{
					yield break;
				}
			}
			else
			{
				ShareShop shareShop = ShareShop.Instance;
				ProductList productList = Shop.getProductListResult();
				int index = 0;
				while (index < productList.productListCnt)
				{
					medalItems.Add(new ShopItemData(productList.productList(index).productId.ToString(), productList.productList(index).productName, productList.productList(index).value, productList.productList(index).isNew, productList.productList(index).dispOrder, productList.productList(index).isCampaign));
					index++;
				}
				shareShop.UpdateVsMedalInfos(medalItems.ToArray());
			}
		}
		while (retry);
		action(medalItems.ToArray(), shopCode, serverCode);
	}

	/// <summary>
	/// Same flow for storage frame expansions, built as ShopStoreFrameData entries from the
	/// response of Shop.getBoxList.
	/// </summary>
	public static IEnumerator Shop_UpdateExpansionStoreFrameInfos(Action<ShopItemData[], SERVER_SHOP_CODE, SERVER_CODE> action)
	{
		List<ShopStoreFrameData> frameItems = new List<ShopStoreFrameData>();
		SERVER_SHOP_CODE shopCode;
		SERVER_CODE serverCode;
		bool retry;
		do
		{
			retry = false;
			shopCode = SERVER_SHOP_CODE.OK;
			serverCode = SERVER_CODE.OK;
			while (isConnecting)
			{
				yield return null;
			}
			isConnecting = true;
			Shop.getBoxList(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
			while (!ManagerBase<Shop>.isDone())
			{
				yield return null;
			}
			isConnecting = false;
			if (IsServerError() || ManagerBase<Shop>.isError())
			{
				if (IsServerResultError(out serverCode))
				{
					shopCode = (SERVER_SHOP_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError())
				{
					shopCode = SERVER_SHOP_CODE.CANT_CONNECTION;
					serverCode = SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					shopCode = (SERVER_SHOP_CODE)ManagerBase<Shop>.getErrorCode();
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)shopCode, serverCode, ErrorType.Retry, false, false, false, false, 0f, false));
				retry = shopCode == SERVER_SHOP_CODE.CANT_CONNECTION || shopCode == SERVER_SHOP_CODE.TIMEOUT;
				if (!retry && IsFatalError((int)shopCode))
				{
					yield break;
				}
			}
			else
			{
				ShareShop shareShop = ShareShop.Instance;
				ProductList productList = Shop.getProductListResult();
				int index = 0;
				while (index < productList.productListCnt)
				{
					// pfType is cast straight to FRAME_TYPE, so its numeric values must match the
					// enum's.
					frameItems.Add(new ShopStoreFrameData(productList.productList(index).productId.ToString(), productList.productList(index).productName, (ShopStoreFrameData.FRAME_TYPE)productList.productList(index).pfType, productList.productList(index).value, productList.productList(index).isNew));
					index++;
				}
				shareShop.UpdateExpansionStoreFrameInfos(frameItems.ToArray());
			}
		}
		while (retry);
		// The frame array is passed where ShopItemData[] is expected through an array reference
		// conversion.
		action((ShopItemData[])frameItems.ToArray(), shopCode, serverCode);
	}

	/// <summary>
	/// Makes a single attempt, with no retry and no error dialog. Errors only reach the caller
	/// through the codes, and on error ShareHome is left untouched.
	/// </summary>
	public static IEnumerator Bonus_UpdateBonusNPC(Action<SERVER_CASTLE_CODE, SERVER_CODE> action)
	{
		List<BonusNpcData> bonusNpcs = new List<BonusNpcData>();
		SERVER_CASTLE_CODE castleCode = SERVER_CASTLE_CODE.OK;
		SERVER_CODE serverCode = SERVER_CODE.OK;
		while (isConnecting)
		{
			yield return null;
		}
		isConnecting = true;
		BonusNpc.checkBounusNpc(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance);
		while (!ManagerBase<BonusNpc>.isDone())
		{
			yield return null;
		}
		isConnecting = false;
		if (IsServerError() || ManagerBase<BonusNpc>.isError())
		{
			if (IsServerResultError(out serverCode))
			{
				castleCode = (SERVER_CASTLE_CODE)serverCode;
				serverCode = SERVER_CODE.PROC_ERROR;
			}
			else if (IsWebError())
			{
				castleCode = SERVER_CASTLE_CODE.CANT_CONNECTION;
				serverCode = SERVER_CODE.CANT_CONNECTION;
			}
			else
			{
				castleCode = (SERVER_CASTLE_CODE)ManagerBase<BonusNpc>.getErrorCode();
				serverCode = SERVER_CODE.PROC_ERROR;
			}
		}
		else
		{
			BonusNpcList bonusNpcList = BonusNpc.checkBonusNpResult();
			int index = 0;
			while (index < bonusNpcList.bonusNpcListNum)
			{
				BonusNpcListItem item = bonusNpcList.bonusNpcList(index);
				// Entries with a negative bonus type are dropped. index must be advanced before
				// continue, or the loop would read the same entry forever.
				if (item.bonusType < 0)
				{
					index++;
					continue;
				}
				BONUS_TYPE bonusType;
				// Server types 0, 1 and 2 map to gold, production grade rate up and plant time
				// cut. Any other non-negative value falls back to GOLD, so type 5 yields GOLD.
				switch (item.bonusType)
				{
				case 0:
					bonusType = BONUS_TYPE.GOLD;
					break;
				case 1:
					bonusType = BONUS_TYPE.PRODUCTION_GRADE_RATE_UP;
					break;
				case 2:
					bonusType = BONUS_TYPE.CUT_PLANT_TIME;
					break;
				default:
					bonusType = BONUS_TYPE.GOLD;
					break;
				}
				// endTime arrives as Unix time and is converted with UnixTimeToSystemDate before
				// it is stored.
				BonusNpcData bonusNpcData = new BonusNpcData(bonusType, item.npcId, item.level, UnixTimeToSystemDate(item.endTime));
				// Any non-zero status counts as not yet taken; only 0 means stopped.
				bonusNpcData.status = ((item.status != 0) ? BONUS_STATUS.UNTAKEN : BONUS_STATUS.STOP);
				bonusNpcs.Add(bonusNpcData);
				index++;
			}
			// The list passed to ShareHome holds only the entries that survived the negative-type
			// filter, in server order.
			ShareHome.instance.UpdateBonusNPCList(bonusNpcs.ToArray());
		}
		if (action != null)
		{
			action(castleCode, serverCode);
		}
	}

	/// <summary>
	/// Claims the bonus of the given NPC with the same retry rules as the shop lists. Only a GOLD
	/// bonus changes local state, adding bonusNpc.value to the player's gold. callback receives
	/// action so it can pass the continuation on. A fatal error ends the coroutine without calling
	/// callback.
	/// </summary>
	public static IEnumerator Bonus_CompleteBonusNPC(BonusNpcData bonusNpc, Action<SERVER_CASTLE_CODE, SERVER_CODE, Action> callback, Action action)
	{
		// The server's bonus type of the NPC, as Bonus_UpdateBonusNPC reads it: 0 gold, 1 production
		// grade rate up, 2 plant time cut.
		int npcType = (bonusNpc.type == BONUS_TYPE.PRODUCTION_GRADE_RATE_UP) ? 1 : ((bonusNpc.type == BONUS_TYPE.CUT_PLANT_TIME) ? 2 : 0);
		SERVER_CASTLE_CODE castleCode;
		SERVER_CODE serverCode;
		bool retry;
		do
		{
			retry = false;
			castleCode = SERVER_CASTLE_CODE.OK;
			serverCode = SERVER_CODE.OK;
			while (isConnecting)
			{
				yield return null;
			}
			isConnecting = true;
			// The same type is sent on every attempt because npcType never changes inside the
			// loop.
			BonusNpc.getBounusNpc(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, npcType);
			while (!ManagerBase<BonusNpc>.isDone())
			{
				yield return null;
			}
			isConnecting = false;
			if (IsServerError() || ManagerBase<BonusNpc>.isError())
			{
				if (IsServerResultError(out serverCode))
				{
					castleCode = (SERVER_CASTLE_CODE)serverCode;
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				else if (IsWebError())
				{
					castleCode = SERVER_CASTLE_CODE.CANT_CONNECTION;
					serverCode = SERVER_CODE.CANT_CONNECTION;
				}
				else
				{
					castleCode = (SERVER_CASTLE_CODE)ManagerBase<BonusNpc>.getErrorCode();
					serverCode = SERVER_CODE.PROC_ERROR;
				}
				yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)castleCode, serverCode, ErrorType.Retry, false, false, false, false, 0f, false));
				retry = castleCode == SERVER_CASTLE_CODE.CANT_CONNECTION || castleCode == SERVER_CASTLE_CODE.TIMEOUT;
				if (!retry && IsFatalError((int)castleCode))
				{
					yield break;
				}
			}
			else
			{
				// The success branch also ends the loop, so the gold is added once per claim. For
				// example, 300 gold plus a value of 50 becomes 350.
				SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
				if (bonusNpc.type == BONUS_TYPE.GOLD)
				{
					playerData.SetGold(playerData.gold + bonusNpc.value);
				}
			}
		}
		while (retry);
		if (callback != null)
		{
			callback(castleCode, serverCode, action);
		}
	}

	/// <summary>
	/// Registers the birthday. On error ISNEWSERVICE is set to false. A fatal code then shows an Ok
	/// dialog without calling action, and any other code calls action with null items and no retry.
	/// On success the month and day are stored in the static fields and on the player, and then the
	/// jewel list is fetched with the same action.
	/// </summary>
	public static IEnumerator Shop_SetRatingInfo(Action<ShopItemData[], SERVER_CHARGE_CODE, SERVER_CODE> action, int month, int day)
	{
		SERVER_CHARGE_CODE chargeCode = SERVER_CHARGE_CODE.OK;
		SERVER_CODE serverCode = SERVER_CODE.OK;
		while (isConnecting)
		{
			yield return null;
		}
		isConnecting = true;
		Shop.setRatingInfo(SingletonMonoBehaviour<TelretiaOnlineProc>.Instance, month, day);
		while (!ManagerBase<Shop>.isDone())
		{
			yield return null;
		}
		isConnecting = false;
		if (IsServerError() || ManagerBase<Shop>.isError())
		{
			if (IsServerResultError(out serverCode))
			{
				chargeCode = (SERVER_CHARGE_CODE)serverCode;
				serverCode = SERVER_CODE.PROC_ERROR;
			}
			else if (IsWebError())
			{
				chargeCode = SERVER_CHARGE_CODE.CANT_CONNECTION;
				serverCode = SERVER_CODE.CANT_CONNECTION;
			}
			else
			{
				chargeCode = (SERVER_CHARGE_CODE)ManagerBase<Shop>.getErrorCode();
				serverCode = SERVER_CODE.PROC_ERROR;
			}
			ISNEWSERVICE = false;
			if (IsFatalError((int)chargeCode))
			{
				yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(ShareErrorDialog((int)chargeCode, serverCode, ErrorType.Ok, false, false, false, false, 0f, false));
			}
			else
			{
				// Unlike the fatal branch, no dialog is shown here, so the caller is responsible
				// for reporting the error.
				action(null, chargeCode, serverCode);
			}
		}
		else
		{
			birthday_completed = true;
			birthMonth = month;
			birthDay = day;
			SharePlayerData playerData = SharePlayerDB.Instance.GetPlayerData();
			playerData.RegistBirth(month, day);
			// yield return on the started coroutine waits until the jewel fetch finishes, so
			// action is called by Shop_UpdateJewelInfos with the jewel items and that fetch's
			// codes.
			yield return SingletonMonoBehaviour<TelretiaOnlineProc>.Instance.StartCoroutine(Shop_UpdateJewelInfos(action));
		}
	}
}
