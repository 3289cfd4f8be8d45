// Stand-in for the Amazon Appstore in-app purchasing plug-in (AmazonIAP, AmazonIAPManager, AmazonItem, AmazonReceipt; billing service not rebuilt): answers as the store would for a user who has not signed in and has not paid.
using System;
using System.Collections.Generic;

public static class AmazonIAP
{
	private static bool payNextPurchase;

	// Test hook: an Amazon user signs in (onGetUserIdResponseEvent reports userId) and the next initiatePurchaseRequest is paid.
	public static void testPayNextPurchase(string userId)
	{
		payNextPurchase = true;
		AmazonIAPManager.raiseGetUserIdResponse(userId);
	}

	public static void initiateItemDataRequest(string[] skus)
	{
		List<AmazonItem> items = new List<AmazonItem>();
		foreach (string sku in skus)
		{
			items.Add(new AmazonItem { sku = sku });
		}
		AmazonIAPManager.raiseItemDataRequestFinished(new List<string>(), items);
	}

	public static void initiatePurchaseRequest(string sku)
	{
		if (!payNextPurchase)
		{
			AmazonIAPManager.raisePurchaseFailed("purchase of " + sku + " not completed: the user did not pay");
			return;
		}
		payNextPurchase = false;
		AmazonIAPManager.raisePurchaseSuccessful(new AmazonReceipt { sku = sku, token = "standin." + Guid.NewGuid().ToString("N") });
	}
}

// The answers of the store; the stand-in fires them inside the call that asked.
public static class AmazonIAPManager
{
	// Some events are never sent to a user who has not paid or signed in; src still subscribes to them.
	#pragma warning disable CS0067
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> onGetUserIdResponseEvent;

	internal static void raiseItemDataRequestFinished(List<string> unavailableSkus, List<AmazonItem> items) { itemDataRequestFinishedEvent?.Invoke(unavailableSkus, items); }
	internal static void raisePurchaseFailed(string reason) { purchaseFailedEvent?.Invoke(reason); }
	internal static void raisePurchaseSuccessful(AmazonReceipt receipt) { purchaseSuccessfulEvent?.Invoke(receipt); }
	internal static void raiseGetUserIdResponse(string userId) { onGetUserIdResponseEvent?.Invoke(userId); }
}

public class AmazonItem
{
	public string sku { get; set; }
}

public class AmazonReceipt
{
	public string sku { get; set; }
	public string token { get; set; }
}
