// Stand-in for the store plug-in (in-app billing: GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo).
// No store is reached and nothing is ever paid: init reports billing supported, queryInventory lists each product
// the client asks for (at the price StandInSkus gives it, the store's prices not being here: else at ￥0) and no
// owned purchases, and every purchaseProduct fails unpaid. Events fire at once, inside the call.
using System;
using System.Collections.Generic;

public class GooglePurchase
{
	public string productId;
	public string signature;
	public string originalJson;

	public override string ToString()
	{
		return string.Format("<GooglePurchase> productId: {0}, signature: {1}, json: {2}", productId, signature, originalJson);
	}
}

public class GoogleSkuInfo
{
	public string productId;
	public string price;

	public override string ToString()
	{
		return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}", productId, price);
	}
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void QueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
	internal static void QueryInventoryFailed(string e) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(e); }
	internal static void PurchaseFailed(string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(e); }
	internal static void ConsumePurchaseFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }
}

public static class GoogleIAB
{
	private static bool s_Bound;

	/// <summary>The prices the stand-in store lists its products at (a test may fill it).</summary>
	public static readonly List<GoogleSkuInfo> StandInSkus = new List<GoogleSkuInfo>();

	public static void init(string publicKey)
	{
		s_Bound = true;
		GoogleIABManager.BillingSupported();
	}

	public static void unbindService() { s_Bound = false; }

	public static void enableLogging(bool shouldEnable) { }

	public static bool areSubscriptionsSupported() { return false; }

	public static void setAutoVerifySignatures(bool shouldVerify) { }

	public static void queryInventory(string[] skus)
	{
		if (!s_Bound)
		{
			GoogleIABManager.QueryInventoryFailed("Billing service is not bound");
			return;
		}
		List<GoogleSkuInfo> found = new List<GoogleSkuInfo>();
		foreach (string id in skus ?? new string[0])
		{
			GoogleSkuInfo priced = StandInSkus.Find(sku => sku.productId == id);
			found.Add(priced ?? new GoogleSkuInfo { productId = id, price = "￥0" });
		}
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(), found);
	}

	public static void purchaseProduct(string sku) { purchaseProduct(sku, string.Empty); }

	public static void purchaseProduct(string sku, string developerPayload)
	{
		GoogleIABManager.PurchaseFailed("Unable to buy item, not paid (stand-in store) (response: 6:Error)");
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.ConsumePurchaseFailed("Item not owned (response: 8:Item not owned)");
	}

	public static void consumeProducts(string[] skus)
	{
		if (skus == null) return;
		foreach (string sku in skus) consumeProduct(sku);
	}
}
