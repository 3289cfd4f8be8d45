using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//This class is a wrapper for the purchase and verification logic.
public class IAPModel : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it is null before any IAPModel has woken. With several instances, the last
	/// one to wake wins.
	/// </summary>
	public static IAPModel instance
	{
		get
		{
			return sharedInstance;
		}
	}
	
	public bool iAPModelInitialized
	{
		get;
		private set;
	}
	
	private void Awake()
	{
		// Assigned in Awake rather than Start so other objects can reach instance from their own
		// Start.
		sharedInstance = this;
	}
	
	private void Start()
	{
		// Becomes true only after the Google inventory query succeeds.
		iAPModelInitialized = false;
		StartCoroutine(InitIAPProductsSoon());
	}
	
	/// <summary>
	/// Hooks only the store chosen by GameModel.isAmazonAppStore. OnDisable must remove exactly the
	/// same set, so both methods branch on that flag.
	/// </summary>
	private void OnEnable()
	{
		if (!GameModel.isAmazonAppStore)
		{
			GoogleIABManager.billingSupportedEvent +=  billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent +=  billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent +=  queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent +=  queryInventoryFailedEvent;
			//In this case completed awaiting verification sets off the verification process
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent +=  purchaseCompleteAwaitingVerificationEvent;
			//Unused events in favor of the one above, only used for local verification
			GoogleIABManager.purchaseSucceededEvent +=  purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent +=  purchaseFailedEvent;
			//consumePurchaseEvents, we want to use them to verify that we're all working correctly.
			GoogleIABManager.consumePurchaseSucceededEvent +=  consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent +=  consumePurchaseFailedEvent;
		}
		else
		{
			AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedEventAmazon;
			AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEventAmazon;
			AmazonIAPManager.purchaseFailedEvent += purchaseFailedEventAmazon;
			AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEventAmazon;
			AmazonIAPManager.purchaseUpdatesRequestFailedEvent += purchaseUpdatesRequestFailedEventAmazon;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseUpdatesRequestSuccessfulEventAmazon;
			AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEventAmazon;
			AmazonIAPManager.onGetUserIdResponseEvent += onGetUserIdResponseEventAmazon;
		}
	}

	private void OnDisable()
	{
		if (!GameModel.isAmazonAppStore)
		{
			GoogleIABManager.billingSupportedEvent -=  billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -=  billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -=  queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -=  queryInventoryFailedEvent;
			//In this case completed awaiting verification sets off the verification process
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -=  purchaseCompleteAwaitingVerificationEvent;
			//Unused events in favor of the one above, only used for purchase when test mode is enabled should not trigger verification
			GoogleIABManager.purchaseSucceededEvent -=  purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -=  purchaseFailedEvent;
			//consumePurchaseEvents, we want to use them to verify that we're all working correctly.
			GoogleIABManager.consumePurchaseSucceededEvent -=  consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -=  consumePurchaseFailedEvent;
		}
		else
		{
			AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedEventAmazon;
			AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEventAmazon;
			AmazonIAPManager.purchaseFailedEvent -= purchaseFailedEventAmazon;
			AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEventAmazon;
			AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= purchaseUpdatesRequestFailedEventAmazon;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseUpdatesRequestSuccessfulEventAmazon;
			AmazonIAPManager.onSdkAvailableEvent -= onSdkAvailableEventAmazon;
			AmazonIAPManager.onGetUserIdResponseEvent -= onGetUserIdResponseEventAmazon;
		}
	}
	
	//We should get this call from start, but just in case I added a short delay
	IEnumerator InitIAPProductsSoon()
	{
		// Waits one second before touching the store plugins.
		yield return new WaitForSeconds(1f);
		InitIAPProducts();
	}
	
	//Initializes the IAPItemList and starts the request for products
	public void InitIAPProducts()
	{
		// Before this runs the dictionary is null, and the price and title getters throw.
		allIAPProducts = new Dictionary<IAPItem, IAPProduct>();
		
		// Every enum value from 0 to GHConst.IAP_COUNT - 1 gets an identifier and a default
		// product. The enum must therefore be contiguous from 0, and the getters never miss a key.
		for (int i = 0; i < GHConst.IAP_COUNT; i++)
		{
			//Init name list
			allIAPProductIdentifiers[i] = GetIAPIdentifier((IAPItem)i);
			
			//Init an empty iap product
			allIAPProducts[(IAPItem)i] = IAPProduct.CreateDefaultIAPProduct((IAPItem)i);
		}
		
		if (!GameModel.isAmazonAppStore)
		{
			// Google setup finishes asynchronously in billingSupportedEvent or
			// billingNotSupportedEvent.
			GoogleIAB.init(GameModel.instance.GetAndroidPubKey());
		}
		else
		{
			// Amazon only reports which SKUs exist after this request answers. PurchaseIAP refuses
			// any SKU not reported yet.
			StartCoroutine(AmazonIAPInit());
		}
	}
	
	//When we actually load information from the app store, this method is called
	void IAPProductInitializaedHandler()
	{
		// Runs after store products have replaced the defaults they matched, so those prices and
		// titles now come from the store.
		iAPModelInitialized = true;
		
		if (GameModel.isTestMode)
		{
			foreach (IAPItem iAPItem in allIAPProducts.Keys)
			{
				print("GH:" + iAPItem + ":" + allIAPProducts[iAPItem]);
			}
		}
	}

	//Main function for initializing and IAP purchase
	//Also remembers the convert type and note of the purchase.
	public string PurchaseIAP(IAPItem iIAPItem, IAPConvertType iIAPConvertType, string iConvertNote)
	{
		// The spinner is shown before any store check, so it appears even when the Amazon branch
		// declines to buy.
		LoadingModel.instance.ShowBusySpin(string.Empty, GHConst.BANK_CLICK_DARK_SCREEN_DUR);
		// Kept for the purchase in flight. A second call overwrites them before the first
		// completes.
		lastIAPConvertType = iIAPConvertType;
		lastConvertNote = iConvertNote;

		bool isTestingPurchase = false;
	
		if ( isTestingPurchase)
		{
			return "BUYING IN TEST MODE: iIAPItem";
		}

		string purchaseResult = string.Empty;
			
		if (!GameModel.isAmazonAppStore)
		{
			// Google reports back through purchaseCompleteAwaitingVerificationEvent. The second
			// argument sends the player's auth token along with the purchase.
			GoogleIAB.purchaseProduct(GetIAPIdentifier(iIAPItem), GameModel.instance.playerModel.auth_Token);
		}
		else
		{
			//Check if this SKU is available. Otherwise, AmazonIAP crashes the client.
			bool amzAvailable = false;
			string thisSKU = GetIAPIdentifier(iIAPItem);
			// Linear scan. The list may hold duplicates if item data arrives more than once, which
			// does not change the result.
			foreach (string dataString in amazonIAPAvailable)
			{
				if (dataString.Equals(thisSKU))
				{
					Debug.Log("GH: Amazon SKU available! Making purchase request for " + thisSKU);
					amzAvailable = true;
					break;
				}
			}

			// Needs both a listed SKU and a non-empty user ID from onGetUserIdResponseEventAmazon.
			// Otherwise the request is only logged.
			if (amzAvailable && amzUserIdentity != null && !amzUserIdentity.Equals(string.Empty))
			{
				AmazonIAP.initiatePurchaseRequest(GetIAPIdentifier(iIAPItem));
			}
			else
			{
				Debug.Log("GH: Amazon SKU not available or user ID missing - [SKU:" + thisSKU + "] User: " + amzUserIdentity);
			}
		}
		
		Debug.Log("GH: purchasing:" + iIAPItem);

		return purchaseResult;

	}
	
	//IAPItemIdentifier static helper class
	public static string GetIAPIdentifier(IAPItem iIAPItem)
	{
		string iapIdentifier = string.Empty;
		// Lower-cases the enum name after a fixed prefix, so Coins1 ends in "coins1". Store
		// product IDs must follow this form.
		iapIdentifier = "com.gartatro.bossrace." + iIAPItem.ToString().ToLower();
		return iapIdentifier;
	}
	
	public static IAPItem GetIAPItem(string iIdentifier)
	{
		//following camel naming convention
		string firstLetter = iIdentifier.Substring(26, 1).ToUpper();
		string theRest = iIdentifier.Substring(27);
		
		string iAPItemSTR = firstLetter + theRest;
		return (IAPItem)GHTool.GetEnum(typeof(IAPItem), iAPItemSTR);
	}
	
	//Helper methods to access valuable information from iAPProducts.
	//Pretty sure we wont need this information outside of the EditorDebugger
	public string GetLocalizedTitle(IAPItem iIAPItem)
	{
		return string.Empty;		
	}
	
	public string GetLocalizedDescription(IAPItem iIAPItem)
	{
		return string.Empty;		
	}

	/// <summary>
	/// Returns store values once inventory has loaded, otherwise the defaults. A default product's
	/// priceInUSD is 0.
	/// </summary>
	public float GetIAPPriceInUSD(IAPItem iIAPItem)
	{
		return allIAPProducts[iIAPItem].priceInUSD;
	}
	
	public string GetIAPFormattedPrice(IAPItem iIAPItem)
	{
		return allIAPProducts[iIAPItem].formattedPrice;
	}
	
	public string GetIAPTitle(IAPItem iIAPItem)
	{
		return allIAPProducts[iIAPItem].title;
	}
	
	/// <summary>
	/// These are the pack sizes, and unlisted items return 0. Coins1 gives 2400 coins for 1.99 USD
	/// (about 1206 per dollar), while Coins6 gives 240000 for 99.99 USD (about 2400 per dollar).
	/// </summary>
	public static int GetDefaultIAPAmount(IAPItem iIAPItem)
	{
		
		int baseValue = 0;
		if (iIAPItem == IAPItem.Coins1)
		{
			baseValue = 2400;
		}
		else if (iIAPItem == IAPItem.Coins2)
		{
			baseValue = 7200;
		}
		else if (iIAPItem == IAPItem.Coins3)
		{
			baseValue = 16800;
		}
		else if (iIAPItem == IAPItem.Coins4)
		{
			baseValue = 48000;
		}
		else if (iIAPItem == IAPItem.Coins5)
		{
			baseValue = 108000;
		}
		else if (iIAPItem == IAPItem.Coins6)
		{
			baseValue = 240000;
		}
		else if (iIAPItem == IAPItem.Diamonds1)
		{
			baseValue = 220;
		}
		else if (iIAPItem == IAPItem.Diamonds2)
		{
			baseValue = 580;
		}
		else if (iIAPItem == IAPItem.Diamonds3)
		{
			baseValue = 1210;
		}
		else if (iIAPItem == IAPItem.Diamonds4)
		{
			baseValue = 3160;
		}
		else if (iIAPItem == IAPItem.Diamonds5)
		{
			baseValue = 6600;
		}
		else if (iIAPItem == IAPItem.Diamonds6)
		{
			baseValue = 15500;
		}
		return baseValue;
	}

	/// <summary>
	/// Provides a value but big pack of coins or diamonds up to the needed amount
	/// </summary>
	public IAPItem GetValueItem(bool isCoins, int needAmount)
	{
		// Random.value lies in 0..1 inclusive. For a small need this picks pack 4 about 25% of the
		// time, pack 5 about 30% and pack 6 about 45%. It never returns a pack below pack 4.
		float randomGenerator = Random.value;
		if (isCoins)
		{
			// Example: a need of 60000 coins rules out Coins4 (48000). A roll of 0.4 then gives
			// Coins5, and a roll of 0.7 gives Coins6.
			if (randomGenerator < 0.25f && needAmount < GetDefaultIAPAmount(IAPItem.Coins4))
			{
				return IAPItem.Coins4;
			}
			else if (randomGenerator < 0.55f && needAmount < GetDefaultIAPAmount(IAPItem.Coins5))
			{
				return IAPItem.Coins5;
			}
			else
			{
				// Also the result when the need exceeds even this pack.
				return IAPItem.Coins6;
			}
		}
		else
		{
			if (randomGenerator < 0.25f && needAmount < GetDefaultIAPAmount(IAPItem.Diamonds4))
			{
				return IAPItem.Diamonds4;
			}
			else if (randomGenerator < 0.55f && needAmount < GetDefaultIAPAmount(IAPItem.Diamonds5))
			{
				return IAPItem.Diamonds5;
			}
			else
			{
				return IAPItem.Diamonds6;
			}
		}
	}
	
	/// <summary>
	/// Provides pack of coins or diamonds exactly the needed amount
	/// </summary>
	public IAPItem GetCheapItem(bool isCoins, int needAmount)
	{
		if (isCoins)
		{
			// The comparison is strict, so a need equal to a pack size moves up one: needing 2400
			// coins returns Coins2, not Coins1.
			if (needAmount < GetDefaultIAPAmount(IAPItem.Coins1))
			{
				return IAPItem.Coins1;
			}
			else if (needAmount < GetDefaultIAPAmount(IAPItem.Coins2))
			{
				return IAPItem.Coins2;
			}
			else if (needAmount < GetDefaultIAPAmount(IAPItem.Coins3))
			{
				return IAPItem.Coins3;
			}
			else if (needAmount < GetDefaultIAPAmount(IAPItem.Coins4))
			{
				return IAPItem.Coins4;
			}
			else if (needAmount < GetDefaultIAPAmount(IAPItem.Coins5))
			{
				return IAPItem.Coins5;
			}
			else
			{
				// Returned for any larger need, even one beyond 240000.
				return IAPItem.Coins6;
			}
		}
		else
		{
			if (needAmount < GetDefaultIAPAmount(IAPItem.Diamonds1))
			{
				return IAPItem.Diamonds1;
			}
			else if (needAmount < GetDefaultIAPAmount(IAPItem.Diamonds2))
			{
				return IAPItem.Diamonds2;
			}
			else if (needAmount < GetDefaultIAPAmount(IAPItem.Diamonds3))
			{
				return IAPItem.Diamonds3;
			}
			else if (needAmount < GetDefaultIAPAmount(IAPItem.Diamonds4))
			{
				return IAPItem.Diamonds4;
			}
			else if (needAmount < GetDefaultIAPAmount(IAPItem.Diamonds5))
			{
				return IAPItem.Diamonds5;
			}
			else
			{
				return IAPItem.Diamonds6;
			}
		}
	}	
	
	public static string GetDefaultIAPTitle(IAPItem iIAPItem)
	{
		string defaultITemTitle = string.Empty;
		
		// Items outside both families get an empty title.
		if (iIAPItem == IAPItem.Coins1 || iIAPItem == IAPItem.Coins2 || iIAPItem == IAPItem.Coins3 || iIAPItem == IAPItem.Coins4 || iIAPItem == IAPItem.Coins5 || iIAPItem == IAPItem.Coins6)
		{
			defaultITemTitle = GetDefaultIAPAmount(iIAPItem) + " " + LocalizationModel.GetLocalizedString("Coins");
		}
		else if (iIAPItem == IAPItem.Diamonds1 || iIAPItem == IAPItem.Diamonds2 || iIAPItem == IAPItem.Diamonds3 || iIAPItem == IAPItem.Diamonds4 || iIAPItem == IAPItem.Diamonds5 || iIAPItem == IAPItem.Diamonds6)
		{
			defaultITemTitle = GetDefaultIAPAmount(iIAPItem) + " " + LocalizationModel.GetLocalizedString("Diamonds");	
		}
		return defaultITemTitle;
	}

	public static string GetDefaultFormattedPrice(IAPItem iIAPItem)
	{
		// Built from the local price table, giving "$1.99" for Coins1. Unlisted items give "$0".
		string formattedPrice = "$" + GetDefaultIAPPriceInUSD(iIAPItem);
		return formattedPrice;
	}

	/// <summary>
	/// Local USD prices, also used for priceInUSD on store products. Coin and diamond tiers share
	/// the same price steps, and unlisted items give 0.
	/// </summary>
	public static float GetDefaultIAPPriceInUSD(IAPItem iIAPItem)
	{
		float priceInUSD = 0.0f;
		switch (iIAPItem)
		{
			case IAPItem.Coins1:
				priceInUSD = 1.99f;
				break;
			case IAPItem.Coins2:
				priceInUSD = 4.99f;
				break;
			case IAPItem.Coins3:
				priceInUSD = 9.99f;
				break;
			case IAPItem.Coins4:
				priceInUSD = 24.99f;
				break;
			case IAPItem.Coins5:
				priceInUSD = 49.99f;
				break;
			case IAPItem.Coins6:
				priceInUSD = 99.99f;
				break;
			case IAPItem.Diamonds1:
				priceInUSD = 1.99f;
				break;
			case IAPItem.Diamonds2:
				priceInUSD = 4.99f;
				break;
			case IAPItem.Diamonds3:
				priceInUSD = 9.99f;
				break;
			case IAPItem.Diamonds4:
				priceInUSD = 24.99f;
				break;
			case IAPItem.Diamonds5:
				priceInUSD = 49.99f;
				break;
			case IAPItem.Diamonds6:
				priceInUSD = 99.99f;
				break;
		}
		
		return priceInUSD;
	}

	////Validation code
	////Consume is a pretty destructive method, so we only want to call it after the item's been sucessfully verified.
	private void IAPPurchaseApproved(string iProductIdentifier)
	{
		// Reached only when the server returned verification result 1.
		GoogleIAB.consumeProduct(iProductIdentifier);
		
		MenuHandler.CreateAlertPanel(null, null, LocalizationModel.GetLocalizedString(LocID.PurchaseSuccessful_Title),
			LocalizationModel.GetLocalizedString(LocID.PurchaseSuccessful_Description));
		
		SoundManager.instance.PlaySound(SoundEnum.PurchaseSound);
		GameModel.instance.playerModel.SyncPlayerModel();
		
		AnalyticsModel.instance.LogIAPPurchase(iProductIdentifier);
	}
	
	//Verification callback method success
	private void VerifyReceiptSuccessfulHander(Dictionary<string, object> iResult, object iSenderID)
	{
		//Get the information from the response
		int iVerificationResult = WebModel.GetIntFromResponseData(GHConst.field_verification_result, iResult);
		// The product ID is read from the server response, and that ID is the one consumed.
		string iProductIdentifier = WebModel.GetStringFromResponseData(GHConst.field_product_id, iResult);
		string iVerificationLog = WebModel.GetStringFromResponseData(GHConst.field_log, iResult);
		
		Debug.Log("GH: iap verification log:" + iVerificationLog);
		
		//If the payment is intended for this user we want to consume the payment and present them with a purchase successful alert
		if (iVerificationResult == 1)
		{
			IAPPurchaseApproved(iProductIdentifier);
		}
		else
		{
			// A rejected receipt is not consumed, so on Google it stays in the inventory and
			// RestoreReceipts sends it again after the next inventory query.
			Debug.Log("GH: IAP verification failed:" + iVerificationLog);
		}
	}
	
	//Verification callback method failed
	private void VerifyReceiptFailedfulHander(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		// Only logs; the purchase stays unconsumed.
		Debug.Log("GH: IAP verification failed:" + iErrorCode);
	}
	
	private void VerifyIAPReceipt(string iData, string iSignature)
	{
		Debug.Log("GH: iData:" + iData);
		Debug.Log("GH: isignature:" + iSignature);
		
		//convert the JSON string representing the purchase data into a dictionary to get the data we need
		Dictionary<string, object> purchaseDictionary = Prime31.Json.jsonDecode(iData) as Dictionary<string, object>;
		
		//print out all the entries in the dictionary
		Debug.Log("GH:====Printing ordersHasTable====");
		// Throws if iData is not a JSON object, since the cast above then yields null.
		foreach (string key in purchaseDictionary.Keys)
		{
			Debug.Log("GH:" + key + ":" + purchaseDictionary[key].ToString());
		}
		Debug.Log("GH:===========");
		
		//Get the data we need for http send
		string iOrderID = purchaseDictionary["orderId"].ToString();
		// productId must be present, like orderId above, or the indexer throws before any request
		// is sent.
		string iProductIdentifier = purchaseDictionary["productId"].ToString();
		
		Debug.Log("GH: verifying:" + iProductIdentifier + "\n order id:" + iOrderID);
		
		// RestoreReceipts always sends 0 for this flag, whatever the test mode.
		int isTestingVerification = 0;
		if (GameModel.isTestMode)
		{
			isTestingVerification = 1;
		}
		
		// The product ID is passed as the sender ID and comes back to the handlers.
		WebModel.instance.VerifyReceiptAndroid(iOrderID, iProductIdentifier, GameModel.instance.playerModel.login_Name, iData, iSignature, isTestingVerification,
		                                       new WebModel.ConnectionSuccessfulDelegate(VerifyReceiptSuccessfulHander), new WebModel.ConnectionFailedDelegate(VerifyReceiptFailedfulHander), iProductIdentifier);
	}
	
	//EVENTS
	// Android billing was successfully setup and we are ready to accept events
	void billingSupportedEvent()
	{
		Debug.Log("GH:billingSupportedEvent");
		// Queries every configured identifier, so the store returns product info for each and also
		// any purchases still owned.
		GoogleIAB.queryInventory(allIAPProductIdentifiers);
		// Plugin-side signature checks are off. Receipts go to the server through
		// purchaseCompleteAwaitingVerificationEvent instead.
		GoogleIAB.setAutoVerifySignatures(false);
	}
	
	// Billing failed to init
	void billingNotSupportedEvent(string error)
	{
		Debug.Log("GH:billingNotSupportedEvent: " + error);
	}
	
	//Query inventory successful, query inventory is called on init by default
	void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> allProducts)
	{
		Debug.Log("GH:queryInventorySucceededEvent");
		
		//Grab all products that match our products dictionary
		for (int i = 0; i < allProducts.Count; i++)
		{
			// Matches by full identifier. Store products with no matching enum value are ignored,
			// and unmatched items keep their default product.
			for (int j = 0; j < GHConst.IAP_COUNT; j++)
			{
				if (allProducts[i].productId == GetIAPIdentifier((IAPItem)j))
				{
					allIAPProducts[(IAPItem)j] = IAPProduct.ProductFromGoogleSkuInfo(allProducts[i], (IAPItem)j);
					break;
				}
			}
		}
		
		// Marks the model initialized before restoring, even if the store returned no products.
		IAPProductInitializaedHandler();
		
		// Check for any purchases we currently own
		if (purchases.Count > 0)
		{
			// Purchases left unconsumed, such as ones whose verification failed, are sent to the
			// server again.
			StartCoroutine(RestoreReceipts(purchases));
		}
	}
	
	void queryInventoryFailedEvent(string error)
	{
		Debug.Log("GH:queryInventoryFailedEvent: " + error);
	}
	
	//Purchase events
	//Complete awaiting verification started a verification
	void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		Debug.Log("GH:purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
		VerifyIAPReceipt(purchaseData, signature);
	}
	
	void purchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("GH:purchaseSucceededEvent: " + purchase);
	}
	
	void purchaseFailedEvent(string error)
	{
		Debug.Log("GH:purchaseFailedEvent: " + error);
	}
	
	//Consume purchase events
	void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.Log("GH:=========consumePurchaseSucceededEvent: " + purchase);
	}
	
	void consumePurchaseFailedEvent(string error)
	{
		Debug.Log("GH:=========consumePurchaseFailedEvent: " + error);
	}

	/// <summary>
	/// Does a verify check on the data for each purchase found, if failed, will mark the IAP as used
	/// on our backend. As in, cannot be used again.
	/// </summary>
	IEnumerator RestoreReceipts(List<GooglePurchase> purchases)
	{
		// All requests go out in one frame; the coroutine never waits between them.
		foreach (GooglePurchase p in purchases)
		{
			Debug.Log("IAP: Attempting to process order " + p.orderId);
			// Always sends the test flag as 0 and no sender ID.
			WebModel.instance.VerifyReceiptAndroid(p.orderId, p.productId, GameModel.instance.playerModel.login_Name, p.originalJson, p.signature, 0,
				new WebModel.ConnectionSuccessfulDelegate(RestoreReceiptSuccessfulHandler), new WebModel.ConnectionFailedDelegate(VerifyReceiptFailedfulHander), null);
		}

		yield break;
	}
	
	//Verification callback method success
	private void RestoreReceiptSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		string productId = WebModel.GetStringFromResponseData(GHConst.field_product_id, iResult);
		int iVerificationResult = WebModel.GetIntFromResponseData(GHConst.field_verification_result, iResult);
		
		// Consumes whenever a product ID comes back, whatever the verification result, so a
		// restored purchase leaves the inventory either way. Unlike IAPPurchaseApproved, this
		// shows no alert and plays no sound.
		if (productId != null)
		{
			Debug.Log("IAP: Product " + productId + " consumed, result: " + iVerificationResult);
			GoogleIAB.consumeProduct(productId);
			GameModel.instance.playerModel.SyncPlayerModel();
		}
	}

	private void VerifyAmazonIAP(AmazonReceipt receipt)
	{
		Debug.Log("Verifying Amazon IAP Receipt...");

		int isTestingVerification = 0;
		if (GameModel.isTestMode)
		{
			isTestingVerification = 1;
		}

		// Amazon receipts carry a token instead of data and a signature, so those two are sent
		// empty, together with the user ID.
		WebModel.instance.VerifyReceiptAmazon(receipt.token, receipt.sku, amzUserIdentity, string.Empty, string.Empty, isTestingVerification,
											  new WebModel.ConnectionSuccessfulDelegate(VerifyReceiptSuccessfulHander), new WebModel.ConnectionFailedDelegate(VerifyReceiptFailedfulHander), receipt.sku);
	}

	//=== Amazon IAP Events
	void itemDataRequestFailedEventAmazon()
	{
		Debug.Log("Amazon data request failed");
	}
	
	void itemDataRequestFinishedEventAmazon(List<string> unavailableSKUs, List<AmazonItem> availableSKUs) 
	{
		Debug.Log("Amazon data request finished");
		Debug.Log("Amazon SKUs available: " + availableSKUs.Count);
		string skuString = "Available SKUs: ";
		foreach (AmazonItem item in availableSKUs)
		{
			skuString += item.sku + ", ";
			// The only source of amazonIAPAvailable; until this runs, every Amazon purchase
			// request is refused. On Amazon the products in allIAPProducts stay at their defaults.
			amazonIAPAvailable.Add(item.sku);
		}
		Debug.Log(skuString);
	}
	
	void purchaseFailedEventAmazon(string reason)
	{
		Debug.Log("Amazon purchase event failed: " + reason);
	}
	
	void purchaseSuccessfulEventAmazon(AmazonReceipt receipt) 
	{
		Debug.Log("Amazon purchase successful: " + receipt);
		VerifyAmazonIAP(receipt);
	}
	
	void purchaseUpdatesRequestFailedEventAmazon()
	{
		Debug.Log("Amazon update request failed");	
	}
	
	void purchaseUpdatesRequestSuccessfulEventAmazon(List<string> revokedSKUs, List<AmazonReceipt> receipts) 
	{
		Debug.Log("Amazon receipts available - " + receipts.Count);
	}
	
	void onSdkAvailableEventAmazon(bool available)
	{
		Debug.Log("Amazon debug mode: " + available);
	}

	void onGetUserIdResponseEventAmazon(string userId)
	{
		Debug.Log("Amazon get user id: " + userId);
		// A null or empty ID blocks Amazon purchases in PurchaseIAP.
		amzUserIdentity = userId;
	}

	IEnumerator AmazonIAPInit()
	{
		// Same one-second delay before asking Amazon for item data.
		yield return new WaitForSeconds(1f);

		Debug.Log("GH: Getting all Amazon SKU information...");
		AmazonIAP.initiateItemDataRequest(allIAPProductIdentifiers);
		
	}
	
	private static IAPModel sharedInstance;
	
	private Dictionary<IAPItem, IAPProduct> allIAPProducts;
	/// <summary>
	/// Sized once; InitIAPProducts fills every slot.
	/// </summary>
	private string[] allIAPProductIdentifiers = new string[GHConst.IAP_COUNT];
	
	private IAPConvertType lastIAPConvertType = IAPConvertType.Bank;
	private string lastConvertNote = string.Empty;

	/// <summary>
	/// Stays empty until Amazon reports the user ID.
	/// </summary>
	private string amzUserIdentity = string.Empty;
	
	private List<string> amazonIAPAvailable = new List<string>();
	private const int AMZ_MAX_ATTEMPTS = 10;
}
