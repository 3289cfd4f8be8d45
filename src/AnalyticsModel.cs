/*
 * Keeps the last login name given by LoginNameChanged and adds it to every event sent to Flurry.
 * Until the first call, that name is an empty string.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene singleton that logs account and purchase events to Flurry, each with the player's login
/// name.
/// </summary>
public class AnalyticsModel : MonoBehaviour
{
	private static AnalyticsModel sharedInstance;

	public static AnalyticsModel instance
	{
		get
		{
			return sharedInstance;
		}
	}

	//Flurry Parameters
	private string FLURRY_PARAM_LOGIN_NAME = "LOGIN_NAME";
	private string FLURRY_PARAM_PRODUCT_ID = "PRODUCT_ID";

	//Flurry Events
	private string FLURRY_EVENT_IAP_PURCHASE = "IAP_PURCHASE";
	private string FLURRY_EVENT_NEW_ACCOUNT = "NEW_ACCOUNT";

	private string loginName = string.Empty;

	private void Awake()
	{
		sharedInstance = this;
	}

	public void LoginNameChanged(string iLoginName)
	{
		loginName = iLoginName;
	}

	public void LogIAPPurchase(string iProductID)
	{
		// Uses a fresh dictionary per purchase, since LogFlurryEvent adds the login key to it.
		Dictionary<string, string> eventInfo = new Dictionary<string, string>();
		eventInfo.Add(FLURRY_PARAM_PRODUCT_ID, iProductID);
		LogFlurryEvent(FLURRY_EVENT_IAP_PURCHASE, eventInfo);
	}

	public void PlayerCreatedNewAccount()
	{
		LogFlurryEvent(FLURRY_EVENT_NEW_ACCOUNT, new Dictionary<string, string>());
	}

	private void LogFlurryEvent(string iEvent, Dictionary<string, string> iEventInfo)
	{
		// Adds to the caller's dictionary. Add throws if the dictionary already holds the login
		// key, so each call needs a new dictionary.
		iEventInfo.Add(FLURRY_PARAM_LOGIN_NAME, loginName);
		FlurryAndroid.logEvent(iEvent, iEventInfo, false);
	}
}
