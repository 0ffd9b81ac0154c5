/*
 * Runs the shop's server and in-app billing flows as Unity coroutines and exposes their results.
 * Each public entry point starts a coroutine on the caller's MonoBehaviour. Each coroutine issues
 * a WebAPI or Billing request and yields once per frame until that manager reports done. Callers
 * then read the outcome through the ManagerBase<Shop> flags (mDone, mError, mErrorCode) and
 * through the get*Result methods. The jewel purchase paths pass a charge through chargeBegin, the
 * store purchase, chargeEnd and consumeProduct, in that order. These paths share the static tranId
 * and consumeFinished and persist pending charges through Save, so an interrupted charge can be
 * replayed by initPurchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELDANOR.SelvaTec;

namespace SELDANOR
{
	public class Shop : ManagerBase<Shop>
	{
		/// <summary>
		/// Maps store product IDs to price strings with commas and the yen sign stripped. It is
		/// rebuilt only by getJewelListCoroutine and only when the store returns at least one SKU;
		/// otherwise the previous table is kept.
		/// </summary>
		private static Dictionary<string, string> priceTable;
		/// <summary>
		/// Transaction ID of the charge in progress. The consume and init flows call chargeBegin
		/// only while it is 0, and a chargeEnd result of 200301 sets it back to 0 to force a new
		/// chargeBegin.
		/// </summary>
		public static int tranId;
		/// <summary>
		/// Key stored by initPurchaseCoroutine; the other jewel coroutines reuse it when Billing
		/// has to be initialised again.
		/// </summary>
		public static string publicKey = String.Empty;
		/// <summary>
		/// Filled only after a successful chargeEnd inside buyJewelConsumeCoroutine.
		/// </summary>
		public static Shop.ChargeEndResult chargeEndResult;
		/// <summary>
		/// Handshake flag: buyJewelConsumeCoroutine clears it on entry and sets it when it ends.
		/// Callers that start that coroutine poll this flag instead of the ManagerBase&lt;Shop&gt;
		/// flags.
		/// </summary>
		public static bool consumeFinished;
		/// <summary>
		/// These result getters wrap WebAPI.RootJson at the moment they are called and keep no
		/// copy, so read them once the matching request has completed.
		/// </summary>
		public static ProductList getProductListResult()
		{
			return new ProductList(WebAPI.RootJson);
		}
		public static BuyResult getBuyResult()
		{
			return new BuyResult(WebAPI.RootJson);
		}
		/// <summary>
		/// Indexing the dictionary throws when priceTable has never been built or has no entry for
		/// productId; getJewelListCoroutine must have succeeded first.
		/// </summary>
		public static string getPrice(string productId)
		{
			return priceTable[productId];
		}
		/// <summary>
		/// Each public request method only starts its coroutine on owner. If owner is disabled or
		/// destroyed, Unity stops that coroutine.
		/// </summary>
		public static void getStaminaList(MonoBehaviour owner)
		{
			owner.StartCoroutine(getStaminaListCoroutine(owner));
		}
		public static void getVsMedalList(MonoBehaviour owner)
		{
			owner.StartCoroutine(getVsMedalListCoroutine(owner));
		}
		public static void getBoxList(MonoBehaviour owner)
		{
			owner.StartCoroutine(getBoxListCoroutine(owner));
		}
		public static void buyStamina(MonoBehaviour owner, int productType, long productId, int count)
		{
			owner.StartCoroutine(buyStaminaCoroutine(owner, productType, productId, count));
		}
		public static void buyVsMedal(MonoBehaviour owner, long productId, int count)
		{
			owner.StartCoroutine(buyVsMedalCoroutine(owner, productId, count));
		}
		public static void buyBox(MonoBehaviour owner, long productId)
		{
			owner.StartCoroutine(buyBoxCoroutine(owner, productId));
		}
		public static void buyStrategy(MonoBehaviour owner, int strategyId, int count)
		{
			owner.StartCoroutine(buyStrategyCoroutine(owner, strategyId, count));
		}
		/// <summary>
		/// The simple request coroutines share one shape: PreCoroutine, the WebAPI call, a
		/// per-frame wait on WebAPI.isDone, then PostCoroutine.
		/// </summary>
		private static IEnumerator getStaminaListCoroutine(MonoBehaviour owner)
		{
			PreCoroutine(null);
			WebAPI.getStaminaProductList(owner);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			PostCoroutine(null, null);
		}
		private static IEnumerator getVsMedalListCoroutine(MonoBehaviour owner)
		{
			PreCoroutine(null);
			WebAPI.getVsMedalProductList(owner);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			PostCoroutine(null, null);
		}
		private static IEnumerator getBoxListCoroutine(MonoBehaviour owner)
		{
			PreCoroutine(null);
			WebAPI.getBoxProductList(owner);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			PostCoroutine(null, null);
		}
		private static IEnumerator buyStaminaCoroutine(MonoBehaviour owner, int productType, long productId, int count)
		{
			PreCoroutine(null);
			WebAPI.buyStamina(owner, productType, productId, count);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			PostCoroutine(null, null);
		}
		private static IEnumerator buyVsMedalCoroutine(MonoBehaviour owner, long productId, int count)
		{
			PreCoroutine(null);
			WebAPI.buyVsMedal(owner, productId, count);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			PostCoroutine(null, null);
		}
		private static IEnumerator buyBoxCoroutine(MonoBehaviour owner, long productId)
		{
			PreCoroutine(null);
			WebAPI.buyBox(owner, productId);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			PostCoroutine(null, null);
		}
		private static IEnumerator buyStrategyCoroutine(MonoBehaviour owner, int strategyId, int count)
		{
			PreCoroutine(null);
			WebAPI.buyStrategy(owner, strategyId, count);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			PostCoroutine(null, null);
		}
		public static RatingInfo getRatingInfoResult()
		{
			return new RatingInfo(WebAPI.RootJson);
		}
		/// <summary>
		/// Returns the static tranId rather than parsing RootJson; chargeBeginCoroutine's callback
		/// sets it.
		/// </summary>
		public static int getChargeBeginResult()
		{
			return tranId;
		}
		public static ChargeInfo getChargeInfoResult()
		{
			return new ChargeInfo(WebAPI.RootJson);
		}
		public static Shop.ChargeEndResult getChargeEndResult()
		{
			return new Shop.ChargeEndResult(WebAPI.RootJson);
		}
		public static void getProductList(MonoBehaviour owner)
		{
			owner.StartCoroutine(getProductListCoroutine(owner));
		}
		public static void getJewelList(MonoBehaviour owner)
		{
			owner.StartCoroutine(getJewelListCoroutine(owner));
		}
		public static void setRatingInfo(MonoBehaviour owner, int ratingType, int ratingValue)
		{
			owner.StartCoroutine(setRatingInfoCoroutine(owner, ratingType, ratingValue));
		}
		public static void getRatingInfo(MonoBehaviour owner)
		{
			owner.StartCoroutine(getRatingInfoCoroutine(owner));
		}
		public static void getChargeInfo(MonoBehaviour owner)
		{
			owner.StartCoroutine(getChargeInfoCoroutine(owner));
		}
		public static void chargeBegin(MonoBehaviour owner, string productId, int orderNo)
		{
			owner.StartCoroutine(chargeBeginCoroutine(owner, productId, orderNo));
		}
		public static void chargeEnd(MonoBehaviour owner, int chargeTranId, string receiptData, string purchaseData, string dataSignature, string transactionId)
		{
			owner.StartCoroutine(chargeEndCoroutine(owner, chargeTranId, receiptData, purchaseData, dataSignature, transactionId));
		}
		public static void buyJewel(MonoBehaviour owner, string productId, int orderNo)
		{
			owner.StartCoroutine(buyJewelCoroutine(owner, productId, orderNo));
		}
		public static void buyJewelConsume(MonoBehaviour owner, string productId, int orderNo)
		{
			owner.StartCoroutine(buyJewelConsumeCoroutine2(owner, productId, orderNo));
		}
		public static void initPurchase(MonoBehaviour owner, string key)
		{
			owner.StartCoroutine(initPurchaseCoroutine(owner, key));
		}
		/// <summary>
		/// Public so that a caller can also yield on it directly instead of going through
		/// getProductList.
		/// </summary>
		public static IEnumerator getProductListCoroutine(MonoBehaviour owner)
		{
			PreCoroutine(null);
			WebAPI.getProductList(owner);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			PostCoroutine(null, null);
		}
		private static IEnumerator getJewelListCoroutine(MonoBehaviour owner)
		{
			PreCoroutine(null);
			// Billing is initialised lazily with the stored publicKey. Failure sets code 200002
			// and the Shop flags directly, then stops without calling PostCoroutine.
			if (!Billing.m_billing_init)
			{
				Billing.init(publicKey);
				while (!ManagerBase<Billing>.isDone())
				{
					yield return (object)null;
				}
				if (ManagerBase<Billing>.isError())
				{
					ManagerBase<Shop>.mErrorCode = 200002;
					ManagerBase<Shop>.mError = true;
					ManagerBase<Shop>.mDone = true;
					Debug.Log((object)"Billing.getJewelListCoroutine:NOT_SUPPORTED_ERROR");
					Debug.Log((object)"Billing.reinit:err");
					yield break;
				}
				Debug.Log((object)"Billing.reinit:ok");
			}
			WebAPI.getProductList(owner);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			// getProductListResult builds a new wrapper over RootJson on every call, so the loop
			// re-reads it on each pass. The IDs collected here become the query sent to the store.
			string[] array = new string[getProductListResult().productListCnt];
			for (int i = 0; i < getProductListResult().productListCnt; i++)
			{
				array[i] = getProductListResult().productList(i).productId;
			}
			// Billing.queryInventory runs only after the server list is loaded, because it needs
			// the IDs gathered above.
			Billing.queryInventory(array);
			while (!ManagerBase<Billing>.isDone())
			{
				yield return (object)null;
			}
			if (ManagerBase<Billing>.isError())
			{
				ManagerBase<Shop>.mErrorCode = ManagerBase<Billing>.getErrorCode();
				ManagerBase<Shop>.mError = true;
				ManagerBase<Shop>.mDone = true;
				string log = Billing.callInfo;
				Billing.callInfo = log + "Billing.queryInventory:err[" + ManagerBase<Shop>.mErrorCode + "]\n";
				Debug.Log((object)"Billing.queryInventory:err");
			}
			else
			{
				List<GoogleSkuInfo> skuInfo = Billing.getSkuInfo();
				// With zero SKUs the table is neither cleared nor replaced, but PostCoroutine
				// still runs.
				if (skuInfo.Count > 0)
				{
					priceTable = new Dictionary<string, string>();
					// Each SKU is matched against the requested IDs and stops at its first match.
					// Dictionary.Add throws if the store returns the same product ID twice.
					for (int j = 0; j < skuInfo.Count; j++)
					{
						for (int k = 0; k < array.Length; k++)
						{
							if (skuInfo[j].productId == array[k])
							{
								string text = skuInfo[j].price;
								// Example: a price of "￥1,200" becomes "1200" after the two
								// Replace calls.
								text = text.Replace(",", String.Empty);
								text = text.Replace("￥", String.Empty);
								priceTable.Add(skuInfo[j].productId, text);
								break;
							}
						}
					}
				}
				PostCoroutine(null, null);
			}
		}
		private static IEnumerator setRatingInfoCoroutine(MonoBehaviour owner, int ratingType, int ratingValue)
		{
			PreCoroutine(null);
			WebAPI.setChargeRatingInfo(owner, ratingType, ratingValue);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			PostCoroutine(null, null);
		}
		private static IEnumerator getRatingInfoCoroutine(MonoBehaviour owner)
		{
			PreCoroutine(null);
			WebAPI.getChargeRatingInfo(owner);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			PostCoroutine(null, null);
		}
		private static IEnumerator getChargeInfoCoroutine(MonoBehaviour owner)
		{
			PreCoroutine(null);
			WebAPI.getChargeInfo(owner);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			PostCoroutine(null, null);
		}
		private static IEnumerator chargeBeginCoroutine(MonoBehaviour owner, string productId, int orderNo)
		{
			PreCoroutine(null);
			WebAPI.chargeBegin(owner, productId, orderNo);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			// The callback passed to PostCoroutine copies the "tranId" key of the response into
			// the static tranId, which getChargeBeginResult later returns.
			PostCoroutine(delegate
			{
				int responseKeyInt = WebAPI.getResponseKeyInt("tranId");
				Shop.tranId = responseKeyInt;
			}, null);
		}

		/// <summary>
		/// Typed view over a chargeEnd response: bonusListCnt gives the entry count, and
		/// bonusList(index) wraps one entry of the "bonusList" array.
		/// </summary>
		public class ChargeEndResult : JSONSupport
		{
			public ChargeEndResult(Dictionary<string, object> data)
			{
				jsonData = data;
			}
			public int bonusListCnt
			{
				get
				{
					return getInt("bonusListCnt");
				}
			}
			public Shop.ChargeEndListItem bonusList(int index)
			{
				return new Shop.ChargeEndListItem(getListItem("bonusList", index));
			}
		}
		/// <summary>
		/// One bonus entry. Each property reads an int key from the wrapped dictionary through
		/// JSONSupport.getInt.
		/// </summary>
		public class ChargeEndListItem : JSONSupport
		{
			public ChargeEndListItem(Dictionary<string, object> data)
			{
				jsonData = data;
			}
			public int bonusDataType
			{
				get
				{
					return getInt("bonusDataType");
				}
			}
			public int bonusDataValue1
			{
				get
				{
					return getInt("bonusDataValue1");
				}
			}
			public int bonusDataValue2
			{
				get
				{
					return getInt("bonusDataValue2");
				}
			}
			public int bonusDataCnt
			{
				get
				{
					return getInt("bonusDataCnt");
				}
			}
		}
		private static IEnumerator chargeEndCoroutine(MonoBehaviour owner, int chargeTranId, string receiptData, string purchaseData, string dataSignature, string transactionId)
		{
			PreCoroutine(null);
			WebAPI.chargeEnd(owner, chargeTranId, receiptData, purchaseData, dataSignature, transactionId);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			PostCoroutine(null, null);
		}
		/// <summary>
		/// Persists tranId through Save so that a charge begun before an interruption can be
		/// resumed by initPurchaseCoroutine or buyJewelConsumeCoroutine.
		/// </summary>
		public static void SavePurchasesTransactionId(int id)
		{
			Save.setPurchasesTransactionId(id);
			Debug.Log((object)("SavePurchasesTransactionId:\ntranid:" + id + "\n"));
		}
		public static void SavePurchasesInfo(string productId, string transactionId, string receipt, string purchaseData, string signature, int orderNo = 0)
		{
			// Purchase info is saved only when both purchaseData and signature are non-null and
			// non-empty; otherwise only a warning is logged.
			if (purchaseData != String.Empty && signature != String.Empty && purchaseData != null && signature != null)
			{
				Save.setPurchasesInfo(productId, transactionId, receipt, purchaseData, signature, orderNo);
				Debug.Log((object)("SavePurchasesInfo:\nproductId:" + productId + "\ntransactionId:" + transactionId + "\nreceipt:" + receipt + "\npurchaseData:" + purchaseData + "\nsignature:" + signature + "\norderNo:" + orderNo + "\n"));
			}
			else
			{
				Debug.LogWarning((object)"SavePurchasesInfo:err");
			}
		}
		/// <summary>
		/// Full jewel purchase: optional Billing init, server chargeBegin, then the store purchase
		/// with retries. An "already owned" result is resolved by consuming owned items.
		/// PostCoroutine is never called; the method sets mDone itself on every exit.
		/// </summary>
		private static IEnumerator buyJewelCoroutine(MonoBehaviour owner, string productId, int orderNo)
		{
			PreCoroutine(null);
			if (!Billing.m_billing_init)
			{
				Billing.init(publicKey);
				while (!ManagerBase<Billing>.isDone())
				{
					yield return (object)null;
				}
				if (ManagerBase<Billing>.isError())
				{
					ManagerBase<Shop>.mErrorCode = 200002;
					ManagerBase<Shop>.mError = true;
					ManagerBase<Shop>.mDone = true;
					Debug.Log((object)"Billing.buyJewelCoroutine:NOT_SUPPORTED_ERROR");
					Debug.Log((object)"Billing.reinit:err");
					yield break;
				}
				Debug.Log((object)"Billing.reinit:ok");
			}
			// mErrorCode is reset here so that a code left by an earlier request is not mistaken
			// for this purchase's result.
			ManagerBase<Shop>.mErrorCode = 0;
			WebAPI.chargeBegin(owner, productId, orderNo);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			string log;
			if (ManagerBase<WebAPI>.isError())
			{
				ManagerBase<Shop>.mErrorCode = WebAPI.ErrorResult;
				ManagerBase<Shop>.mError = true;
				log = Billing.callInfo;
				Billing.callInfo = log + "chargeBegin:err[" + ManagerBase<Shop>.mErrorCode + "]\n";
				Debug.Log((object)"chargeBegin:err");
				ManagerBase<Shop>.mDone = true;
				yield break;
			}
			// tranId is saved before the store purchase starts, so an interrupted purchase still
			// leaves the server transaction on record.
			tranId = WebAPI.getResponseKeyInt("tranId");
			SavePurchasesTransactionId(tranId);
			log = Billing.callInfo;
			Billing.callInfo = log + "chargeBegin:ok[" + tranId + "]\n";
			Debug.Log((object)("chargeBegin:ok " + tranId));
			// Purchase loop: any Billing error code of 200009 starts purchaseProduct again, and
			// any other code leaves the loop for the branches below.
			while (true)
			{
				Billing.purchaseProduct(productId, String.Empty);
				float startTime = Time.time;
				while (!ManagerBase<Billing>.isDone())
				{
					// Elapsed time is measured with Time.time. After 20 seconds the wait ends and
					// records 200003, but the next step still decides the result from
					// Billing.isError.
					if (Time.time - startTime >= 20f)
					{
						ManagerBase<Shop>.mErrorCode = 200003;
						Debug.LogWarning((object)"purchaseProduct:TimeOut");
						break;
					}
					yield return (object)null;
				}
				// Success returns at once with mDone set. Charge completion is left to a later
				// buyJewelConsume call.
				if (!ManagerBase<Billing>.isError())
				{
					ManagerBase<Shop>.mDone = true;
					yield break;
				}
				ManagerBase<Shop>.mErrorCode = ManagerBase<Billing>.getErrorCode();
				if (ManagerBase<Shop>.mErrorCode == 200009)
				{
					log = Billing.callInfo;
					Billing.callInfo = log + "purchaseProduct:retry[" + ManagerBase<Shop>.mErrorCode + "]\n";
					Debug.Log((object)"purchaseProduct:retry");
					continue;
				}
				break;
			}
			// Codes 200001 and 200008 clear mError so the caller does not treat them as failures.
			// 200008 also triggers the owned-item recovery below, and every other code marks an
			// error.
			if (ManagerBase<Shop>.mErrorCode == 200001)
			{
				ManagerBase<Shop>.mError = false;
				log = Billing.callInfo;
				Billing.callInfo = log + "purchaseProduct:calcel[" + ManagerBase<Shop>.mErrorCode + "]\n";
				Debug.Log((object)"purchaseProduct:calcel");
			}
			else if (ManagerBase<Shop>.mErrorCode == 200008)
			{
				ManagerBase<Shop>.mError = false;
				log = Billing.callInfo;
				Billing.callInfo = log + "purchaseProduct:item already owned[" + ManagerBase<Shop>.mErrorCode + "]\n";
				Debug.Log((object)"purchaseProduct:item already owned");
				// The product list is reloaded so that the inventory query covers every server
				// product ID and finds items the store reports as owned.
				WebAPI.getProductList(owner);
				while (!ManagerBase<WebAPI>.isDone())
				{
					yield return (object)null;
				}
				if (ManagerBase<WebAPI>.isError())
				{
					ManagerBase<Shop>.mErrorCode = WebAPI.ErrorResult;
					ManagerBase<Shop>.mError = true;
					ManagerBase<Shop>.mDone = true;
					log = Billing.callInfo;
					Billing.callInfo = log + "WebAPI.getProductList:err[" + ManagerBase<Shop>.mErrorCode + "]\n";
					Debug.Log((object)"WebAPI.getProductList:err");
					yield break;
				}
				Billing.callInfo += "WebAPI.getProductList:ok\n";
				Debug.Log((object)"WebAPI.getProductList:ok");
				string[] array = new string[getProductListResult().productListCnt];
				for (int i = 0; i < getProductListResult().productListCnt; i++)
				{
					array[i] = getProductListResult().productList(i).productId;
				}
				Billing.queryInventory(array);
				while (!ManagerBase<Billing>.isDone())
				{
					yield return (object)null;
				}
				if (ManagerBase<Billing>.isError())
				{
					ManagerBase<Shop>.mErrorCode = ManagerBase<Billing>.getErrorCode();
					ManagerBase<Shop>.mError = true;
					ManagerBase<Shop>.mDone = true;
					log = Billing.callInfo;
					Billing.callInfo = log + "Billing.queryInventory:err[" + ManagerBase<Shop>.mErrorCode + "]\n";
					Debug.Log((object)"Billing.queryInventory:err");
					yield break;
				}
				List<GooglePurchase> purchases = Billing.getPurchases();
				if (purchases.Count > 0)
				{
					Billing.callInfo += "purchase[";
					for (int j = 0; j < purchases.Count; j++)
					{
						string ownedProductId = purchases[j].productId;
						Billing.callInfo = Billing.callInfo + purchases[j].productId + ", ";
						// Owned items are consumed one at a time: buyJewelConsumeCoroutine clears
						// consumeFinished before its first yield, so this wait cannot pass early.
						// Each item uses the orderNo of the current purchase.
						owner.StartCoroutine(buyJewelConsumeCoroutine(owner, ownedProductId, String.Empty, String.Empty, purchases[j].originalJson, purchases[j].signature, orderNo));
						while (!consumeFinished)
						{
							yield return (object)null;
						}
					}
				}
			}
			else
			{
				// Any other purchase error is reported through mError while keeping the Billing
				// code in mErrorCode.
				ManagerBase<Shop>.mError = true;
				log = Billing.callInfo;
				Billing.callInfo = log + "purchaseProduct:err[" + ManagerBase<Shop>.mErrorCode + "]\n";
				Debug.Log((object)"purchaseProduct:err");
			}
			// Reached after the 200001 and 200008 branches and the generic error branch, so mDone
			// is always set on these paths.
			ManagerBase<Shop>.mDone = true;
		}

		/// <summary>
		/// Completes one charge for one product: chargeBegin when tranId is 0, then chargeEnd with
		/// the receipt, then Billing.consumeProduct. Completion is signalled only through
		/// consumeFinished, and the ManagerBase&lt;Shop&gt; error flags are set on failure.
		/// </summary>
		public static IEnumerator buyJewelConsumeCoroutine(MonoBehaviour owner, string productId, string transactionId, string receiptData, string purchaseData, string dataSignature, int orderNo)
		{
			// Cleared synchronously, before the first yield, because callers begin polling the
			// flag as soon as StartCoroutine returns.
			consumeFinished = false;
			if (!Billing.m_billing_init)
			{
				Billing.init(publicKey);
				while (!ManagerBase<Billing>.isDone())
				{
					yield return (object)null;
				}
				if (ManagerBase<Billing>.isError())
				{
					ManagerBase<Shop>.mErrorCode = 200002;
					ManagerBase<Shop>.mError = true;
					ManagerBase<Shop>.mDone = true;
					Debug.Log((object)"Billing.buyJewelConsumeCoroutine:NOT_SUPPORTED_ERROR");
					Debug.Log((object)"Billing.reinit:err");
					yield break;
				}
				Debug.Log((object)"Billing.reinit:ok");
			}
			string log;
			while (true)
			{
				// chargeBegin runs only without a current tranId. The new ID and the purchase data
				// are then saved together, so a later run can replay the charge from Save.
				if (tranId == 0)
				{
					WebAPI.chargeBegin(owner, productId, orderNo);
					while (!ManagerBase<WebAPI>.isDone())
					{
						yield return (object)null;
					}
					if (ManagerBase<WebAPI>.isError())
					{
						ManagerBase<Shop>.mErrorCode = WebAPI.ErrorResult;
						ManagerBase<Shop>.mError = true;
						log = Billing.callInfo;
						Billing.callInfo = log + "chargeBegin:err[" + ManagerBase<Shop>.mErrorCode + "]\n";
						Debug.Log((object)"chargeBegin:err");
						consumeFinished = true;
						yield break;
					}
					int responseKeyInt = WebAPI.getResponseKeyInt("tranId");
					tranId = responseKeyInt;
					SavePurchasesTransactionId(tranId);
					SavePurchasesInfo(productId, transactionId, receiptData, purchaseData, dataSignature, orderNo);
					log = Billing.callInfo;
					Billing.callInfo = log + "chargeBegin:ok[" + tranId + "]\n";
					Debug.Log((object)("chargeBegin:ok " + tranId));
				}
				// When the caller supplied no purchase data or signature, every argument, tranId
				// included, is replaced with the saved record if one exists. If there is none,
				// chargeEnd is sent with the empty values.
				if (purchaseData == String.Empty || dataSignature == String.Empty || purchaseData == null || dataSignature == null)
				{
					Debug.LogWarning((object)"receipt data:err");
					if (Save.chkPurchasesInfo())
					{
						Debug.Log((object)"checkPurchasesInfo:true");
						Dictionary<string, object> purchasesInfo = Save.getPurchasesInfo();
						tranId = (int)purchasesInfo["tranId"];
						productId = (string)purchasesInfo["productId"];
						transactionId = (string)purchasesInfo["transactionId"];
						receiptData = (string)purchasesInfo["receiptData"];
						purchaseData = (string)purchasesInfo["purchaseData"];
						dataSignature = (string)purchasesInfo["dataSignature"];
						orderNo = (int)purchasesInfo["orderNo"];
						Debug.Log((object)("LoadPurchasesInfo:\ntranid:" + tranId + "\nproductId:" + productId + "\ntransactionId:" + transactionId + "\nreceiptData:" + receiptData + "\npurchaseData:" + purchaseData + "\ndataSignature:" + dataSignature + "\norderNo:" + orderNo + "\n"));
					}
				}
				// chargeEnd sends the receipt under tranId. Its outcome decides whether the loop
				// retries, gives up, or continues to consumption.
				WebAPI.chargeEnd(owner, tranId, receiptData, purchaseData, dataSignature, transactionId);
				while (!ManagerBase<WebAPI>.isDone())
				{
					yield return (object)null;
				}
				if (ManagerBase<WebAPI>.isError())
				{
					// Codes 200305 and 200308 clear the saved record and still fall through to
					// consumeProduct, the same as success.
					if (WebAPI.ErrorResult == 200305 || WebAPI.ErrorResult == 200308)
					{
						Save.clrPurchasesInfo();
						Debug.Log((object)("chargeEnd:" + WebAPI.ErrorResult));
					}
					else
					{
						// Code 200301 discards tranId, saves 0, and loops back so that chargeBegin
						// issues a new transaction before chargeEnd is retried.
						if (WebAPI.ErrorResult == 200301)
						{
							tranId = 0;
							SavePurchasesTransactionId(tranId);
							Debug.Log((object)("chargeEnd:" + WebAPI.ErrorResult));
							continue;
						}
						// Code 200303 also clears the saved record but is then reported as an
						// error. Any other code keeps the record for a later replay.
						if (WebAPI.ErrorResult == 200303)
						{
							Save.clrPurchasesInfo();
							Debug.Log((object)"chargeEnd:clrPurchasesInfo");
						}
						ManagerBase<Shop>.mErrorCode = WebAPI.ErrorResult;
						ManagerBase<Shop>.mError = true;
						Debug.Log((object)"chargeEnd:err");
						consumeFinished = true;
						yield break;
					}
				}
				else
				{
					// A successful chargeEnd clears the saved record, and its bonus data is kept
					// in chargeEndResult.
					Save.clrPurchasesInfo();
					Billing.callInfo += "chargeEnd:ok\n";
					Debug.Log((object)"chargeEnd:ok");
					chargeEndResult = getChargeEndResult();
				}
				break;
			}
			// The item is consumed only after the server side has ended the charge through
			// success, 200305 or 200308.
			Billing.consumeProduct(productId);
			while (!ManagerBase<Billing>.isDone())
			{
				yield return (object)null;
			}
			if (ManagerBase<Billing>.isError())
			{
				// An error already recorded by the charge keeps its code; the consume error fills
				// mErrorCode only when none is set.
				if (!ManagerBase<Shop>.mError)
				{
					ManagerBase<Shop>.mErrorCode = ManagerBase<Billing>.getErrorCode();
					ManagerBase<Shop>.mError = true;
				}
				log = Billing.callInfo;
				Billing.callInfo = log + "consumeProduct:err[" + ManagerBase<Shop>.mErrorCode + "]\n";
				Debug.Log((object)"consumeProduct:err");
				consumeFinished = true;
			}
			else
			{
				consumeFinished = true;
			}
		}

		/// <summary>
		/// Consumes the purchase that Billing currently holds, using its stored purchase data and
		/// signature, with transactionId and receipt left empty. It waits on consumeFinished, then
		/// clears that data and sets mDone without calling PostCoroutine.
		/// </summary>
		private static IEnumerator buyJewelConsumeCoroutine2(MonoBehaviour owner, string productId, int orderNo)
		{
			PreCoroutine(null);
			ManagerBase<Shop>.mErrorCode = 0;
			owner.StartCoroutine(buyJewelConsumeCoroutine(owner, productId, String.Empty, String.Empty, Billing.getPurchaseData(), Billing.getSignature(), orderNo));
			while (!consumeFinished)
			{
				yield return (object)null;
			}
			Billing.clrPurchaseData();
			ManagerBase<Shop>.mDone = true;
		}
		/// <summary>
		/// Initial setup that resets the call log and tranId and stores the key before
		/// Billing.init. It then replays any saved unfinished charge, reloads the product list, and
		/// consumes items the store still reports as owned.
		/// </summary>
		private static IEnumerator initPurchaseCoroutine(MonoBehaviour owner, string key)
		{
			Billing.callInfo = String.Empty;
			tranId = 0;
			publicKey = key;
			PreCoroutine(null);
			Billing.init(key);
			while (!ManagerBase<Billing>.isDone())
			{
				yield return (object)null;
			}
			string log;
			if (ManagerBase<Billing>.isError())
			{
				ManagerBase<Shop>.mErrorCode = ManagerBase<Billing>.getErrorCode();
				ManagerBase<Shop>.mError = true;
				ManagerBase<Shop>.mDone = true;
				log = Billing.callInfo;
				Billing.callInfo = log + "Billing.init:err[" + ManagerBase<Shop>.mErrorCode + "]\n";
				Debug.Log((object)"Billing.init:err");
				yield break;
			}
			Billing.callInfo += "Billing.init:ok\n";
			Debug.Log((object)"Billing.init:ok");
			// A saved record means an earlier charge never finished. Its fields drive the same
			// chargeBegin and chargeEnd sequence used by buyJewelConsumeCoroutine, but without
			// consuming the item here.
			if (Save.chkPurchasesInfo())
			{
				Billing.callInfo += "checkPurchasesInfo2:true\n";
				Debug.Log((object)"checkPurchasesInfo2:true");
				Dictionary<string, object> purchasesInfo = Save.getPurchasesInfo();
				tranId = (int)purchasesInfo["tranId"];
				string text = (string)purchasesInfo["productId"];
				string text2 = (string)purchasesInfo["transactionId"];
				string text3 = (string)purchasesInfo["receiptData"];
				string text4 = (string)purchasesInfo["purchaseData"];
				string text5 = (string)purchasesInfo["dataSignature"];
				int num = (int)purchasesInfo["orderNo"];
				Debug.Log((object)("checkPurchasesInfo2:true\ntranid:" + tranId + "\nproductId:" + text + "\ntransactionId:" + text2 + "\nreceiptData:" + text3 + "\npurchaseData:" + text4 + "\ndataSignature:" + text5 + "\norderNo:" + num + "\n"));
				// The flag marks a chargeBegin rejected with 200201 or 200206. The saved record is
				// then dropped and chargeEnd is skipped.
				bool flag = false;
				while (true)
				{
					if (tranId == 0)
					{
						WebAPI.chargeBegin(owner, text, num);
						while (!ManagerBase<WebAPI>.isDone())
						{
							yield return (object)null;
						}
						if (ManagerBase<WebAPI>.isError())
						{
							// Any other chargeBegin error ends initialisation with mDone set,
							// before the product list is loaded.
							if (WebAPI.ErrorResult != 200201 && WebAPI.ErrorResult != 200206)
							{
								ManagerBase<Shop>.mErrorCode = WebAPI.ErrorResult;
								ManagerBase<Shop>.mError = true;
								log = Billing.callInfo;
								Billing.callInfo = log + "chargeBegin:err[" + ManagerBase<Shop>.mErrorCode + "]\n";
								Debug.Log((object)"chargeBegin:err");
								ManagerBase<Shop>.mDone = true;
								yield break;
							}
							flag = true;
							Save.clrPurchasesInfo();
							Debug.Log((object)("chargeBegin:" + WebAPI.ErrorResult));
						}
						else
						{
							int responseKeyInt = WebAPI.getResponseKeyInt("tranId");
							tranId = responseKeyInt;
							SavePurchasesTransactionId(tranId);
							log = Billing.callInfo;
							Billing.callInfo = log + "chargeBegin:ok[" + tranId + "]\n";
							Debug.Log((object)("chargeBegin:ok " + tranId));
						}
					}
					if (flag)
					{
						break;
					}
					WebAPI.chargeEnd(owner, tranId, text3, text4, text5, text2);
					while (!ManagerBase<WebAPI>.isDone())
					{
						yield return (object)null;
					}
					if (ManagerBase<WebAPI>.isError())
					{
						// chargeEnd codes have the same effects as in buyJewelConsumeCoroutine.
						// Here, though, a non-retry error is only recorded, and initialisation
						// continues to the product list.
						if (WebAPI.ErrorResult != 200305 && WebAPI.ErrorResult != 200308)
						{
							if (WebAPI.ErrorResult == 200301)
							{
								tranId = 0;
								SavePurchasesTransactionId(tranId);
								Debug.Log((object)("chargeEnd:" + WebAPI.ErrorResult));
								continue;
							}
							if (WebAPI.ErrorResult == 200303)
							{
								Save.clrPurchasesInfo();
								Debug.Log((object)"chargeEnd:clrPurchasesInfo");
							}
							ManagerBase<Shop>.mErrorCode = WebAPI.ErrorResult;
							ManagerBase<Shop>.mError = true;
							log = Billing.callInfo;
							Billing.callInfo = log + "chargeEnd:err[" + ManagerBase<Shop>.mErrorCode + "]\n";
							Debug.Log((object)"chargeEnd:err");
						}
						else
						{
							Save.clrPurchasesInfo();
							Debug.Log((object)("chargeEnd:" + WebAPI.ErrorResult));
						}
					}
					else
					{
						Billing.callInfo += "chargeEnd:ok\n";
						Debug.Log((object)"chargeEnd:ok");
					}
					break;
				}
			}
			else
			{
				Billing.callInfo += "chargeEnd:none\n";
			}
			// The product list is loaded even after a chargeEnd error, so both the price lookups
			// and the inventory query below have product IDs.
			WebAPI.getProductList(owner);
			while (!ManagerBase<WebAPI>.isDone())
			{
				yield return (object)null;
			}
			if (ManagerBase<WebAPI>.isError())
			{
				ManagerBase<Shop>.mErrorCode = WebAPI.ErrorResult;
				ManagerBase<Shop>.mError = true;
				ManagerBase<Shop>.mDone = true;
				log = Billing.callInfo;
				Billing.callInfo = log + "WebAPI.getProductList:err[" + ManagerBase<Shop>.mErrorCode + "]\n";
				Debug.Log((object)"WebAPI.getProductList:err");
				yield break;
			}
			Billing.callInfo += "WebAPI.getProductList:ok\n";
			Debug.Log((object)"WebAPI.getProductList:ok");
			string[] array = new string[getProductListResult().productListCnt];
			for (int i = 0; i < getProductListResult().productListCnt; i++)
			{
				array[i] = getProductListResult().productList(i).productId;
			}
			// Counter for empty inventory results. With no owned purchases, queries run at counts
			// 0, 1, 2 and 3: four queries with three one-second waits between them.
			int num2 = 0;
			while (true)
			{
				Billing.queryInventory(array);
				while (!ManagerBase<Billing>.isDone())
				{
					yield return (object)null;
				}
				if (ManagerBase<Billing>.isError())
				{
					ManagerBase<Shop>.mErrorCode = ManagerBase<Billing>.getErrorCode();
					ManagerBase<Shop>.mError = true;
					ManagerBase<Shop>.mDone = true;
					Debug.Log((object)("Billing.queryInventory:err " + ManagerBase<Shop>.mErrorCode));
					yield break;
				}
				List<GooglePurchase> purchases = Billing.getPurchases();
				if (purchases.Count > 0)
				{
					for (int j = 0; j < purchases.Count; j++)
					{
						string productId = purchases[j].productId;
						Billing.callInfo = Billing.callInfo + purchases[j].productId + ", ";
						// The jewel value of the matching server product is passed as orderNo, and
						// stays 0 when the product is not in the list.
						int num3 = 0;
						for (int k = 0; k < getProductListResult().productListCnt; k++)
						{
							if (getProductListResult().productList(k).productId == productId)
							{
								num3 = getProductListResult().productList(k).jewel;
								break;
							}
						}
						// Each owned purchase is consumed in turn with its own purchase JSON and
						// signature. A single pass that finds purchases ends the retry loop.
						owner.StartCoroutine(buyJewelConsumeCoroutine(owner, productId, String.Empty, String.Empty, purchases[j].originalJson, purchases[j].signature, num3));
						while (!consumeFinished)
						{
							yield return (object)null;
						}
					}
					break;
				}
				if (num2 >= 3)
				{
					break;
				}
				num2++;
				yield return (object)new WaitForSeconds(1f);
			}
			// Reached after owned purchases are consumed or the retries run out. A failing consume
			// still ends with mDone set, with the error left in the ManagerBase<Shop> flags.
			ManagerBase<Shop>.mDone = true;
		}
	}
}
