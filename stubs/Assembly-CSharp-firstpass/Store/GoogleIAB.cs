// Stand-in for the store plug-in (in-app billing: GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo).
// No store is reached and nothing is ever paid: init reports billing supported, queryInventory reports the SKUs
// in StandInSkus and no owned purchases, and every purchaseProduct fails unpaid. Only a test's own call to
// StandInSetPaid(true) makes a purchase go through (it is then owned until consumed). Events fire at once,
// inside the call.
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
	internal static void BillingNotSupported(string e) { if (billingNotSupportedEvent != null) billingNotSupportedEvent(e); }
	internal static void QueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
	internal static void QueryInventoryFailed(string e) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(e); }
	internal static void PurchaseCompleteAwaitingVerification(string data, string sig) { if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(data, sig); }
	internal static void PurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
	internal static void PurchaseFailed(string e) { if (purchaseFailedEvent != null) purchaseFailedEvent(e); }
	internal static void ConsumePurchaseSucceeded(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void ConsumePurchaseFailed(string e) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(e); }
}

public static class GoogleIAB
{
	private static bool s_Bound;
	private static bool s_Paid;
	private static readonly List<GooglePurchase> s_Owned = new List<GooglePurchase>();

	/// <summary>The products the stand-in store lists (a test may fill it).</summary>
	public static readonly List<GoogleSkuInfo> StandInSkus = new List<GoogleSkuInfo>();

	/// <summary>For a test only: whether purchases go through (false, unpaid, unless a test sets it).</summary>
	public static void StandInSetPaid(bool paid) { s_Paid = paid; }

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
		foreach (GoogleSkuInfo sku in StandInSkus)
		{
			if (skus == null || Array.IndexOf(skus, sku.productId) >= 0) found.Add(sku);
		}
		GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(s_Owned), found);
	}

	public static void purchaseProduct(string sku) { purchaseProduct(sku, string.Empty); }

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!s_Bound || !s_Paid)
		{
			GoogleIABManager.PurchaseFailed("Unable to buy item, not paid (stand-in store) (response: 6:Error)");
			return;
		}
		GooglePurchase p = new GooglePurchase();
		p.productId = sku;
		p.signature = string.Empty;
		string orderId = "standin." + Guid.NewGuid().ToString("N");
		p.originalJson = MiniJSON.Json.Serialize(new Dictionary<string, object>
		{
			{ "orderId", orderId },
			{ "productId", sku },
			{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
			{ "purchaseState", 0 },
			{ "developerPayload", developerPayload ?? string.Empty },
			{ "purchaseToken", orderId },
		});
		s_Owned.Add(p);
		GoogleIABManager.PurchaseCompleteAwaitingVerification(p.originalJson, p.signature);
		GoogleIABManager.PurchaseSucceeded(p);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase owned = s_Owned.Find(p => p.productId == sku);
		if (owned == null)
		{
			GoogleIABManager.ConsumePurchaseFailed("Item not owned (response: 8:Item not owned)");
			return;
		}
		s_Owned.Remove(owned);
		GoogleIABManager.ConsumePurchaseSucceeded(owned);
	}

	public static void consumeProducts(string[] skus)
	{
		if (skus == null) return;
		foreach (string sku in skus) consumeProduct(sku);
	}
}
