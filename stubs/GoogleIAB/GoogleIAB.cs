// Stand-in for the Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo; billing service not rebuilt): answers as the store would for a user who has not paid.
using System;
using System.Collections.Generic;
using System.Text.Json;

public static class GoogleIAB
{
	// Purchases made through testPayNextPurchase and not yet consumed, by product id.
	private static readonly Dictionary<string, GooglePurchase> ownedPurchases = new Dictionary<string, GooglePurchase>();
	private static bool payNextPurchase;

	// Test hook: the next purchaseProduct is paid (it ends in the purchase events instead of purchaseFailedEvent).
	public static void testPayNextPurchase()
	{
		payNextPurchase = true;
	}

	public static void init(string publicKey)
	{
		GoogleIABManager.raiseBillingSupported();
	}

	// The stand-in has no product details to give, so it answers with the user's owned purchases only and the
	// game keeps its own default products.
	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (string sku in skus)
		{
			if (ownedPurchases.ContainsKey(sku))
			{
				purchases.Add(ownedPurchases[sku]);
			}
		}
		GoogleIABManager.raiseQueryInventorySucceeded(purchases, new List<GoogleSkuInfo>());
	}

	// The stand-in never checks signatures itself (it signs nothing), so there is nothing to switch.
	public static void setAutoVerifySignatures(bool shouldVerify)
	{
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!payNextPurchase)
		{
			GoogleIABManager.raisePurchaseFailed("purchase of " + sku + " not completed: the user did not pay");
			return;
		}
		payNextPurchase = false;

		string orderId = "standin." + Guid.NewGuid().ToString("N");
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "orderId", orderId },
			{ "productId", sku },
			{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
			{ "developerPayload", developerPayload ?? string.Empty },
		};
		GooglePurchase purchase = new GooglePurchase { orderId = orderId, productId = sku, originalJson = JsonSerializer.Serialize(data), signature = string.Empty };
		ownedPurchases[sku] = purchase;
		GoogleIABManager.raisePurchaseCompleteAwaitingVerification(purchase.originalJson, purchase.signature);
		GoogleIABManager.raisePurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase;
		if (ownedPurchases.TryGetValue(sku, out purchase))
		{
			ownedPurchases.Remove(sku);
			GoogleIABManager.raiseConsumePurchaseSucceeded(purchase);
		}
		else
		{
			GoogleIABManager.raiseConsumePurchaseFailed("item " + sku + " is not owned");
		}
	}
}

// The answers of the billing service; the stand-in fires them inside the call that asked.
public static class GoogleIABManager
{
	// Some events are never sent to a user who has not paid or signed in; src still subscribes to them.
	#pragma warning disable CS0067
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void raiseBillingSupported() { billingSupportedEvent?.Invoke(); }
	internal static void raiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
	internal static void raisePurchaseCompleteAwaitingVerification(string purchaseData, string signature) { purchaseCompleteAwaitingVerificationEvent?.Invoke(purchaseData, signature); }
	internal static void raisePurchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
	internal static void raisePurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
	internal static void raiseConsumePurchaseSucceeded(GooglePurchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }
	internal static void raiseConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}

public class GooglePurchase
{
	public string orderId { get; set; }
	public string productId { get; set; }
	public string originalJson { get; set; }
	public string signature { get; set; }
}

public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string title { get; set; }
	public string price { get; set; }
	public string description { get; set; }
}
