// Stand-in for the Tapjoy ads plug-in (TapjoyPlugin; ad service not rebuilt): no ad is ever available, calls only log.
using UnityEngine;

public class TapjoyPlugin
{
	public static void GetFullScreenAdWithCurrencyID(string currencyID)
	{
		Debug.Log("TapjoyPlugin.GetFullScreenAdWithCurrencyID(" + currencyID + "): no ad available");
	}

	public static void GetDisplayAdWithCurrencyID(string currencyID)
	{
		Debug.Log("TapjoyPlugin.GetDisplayAdWithCurrencyID(" + currencyID + "): no ad available");
	}

	public static void ShowDisplayAd()
	{
		Debug.Log("TapjoyPlugin.ShowDisplayAd: no ad available");
	}

	public static void ShowOffers()
	{
		Debug.Log("TapjoyPlugin.ShowOffers: no offers available");
	}
}
