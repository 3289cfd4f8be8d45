// Stand-in for the Chartboost ads plug-in (Chartboost; ad service not rebuilt): no ad is ever available, calls only log.
using UnityEngine;

public class Chartboost
{
	public static void showInterstitial(string location)
	{
		Debug.Log("Chartboost.showInterstitial(" + location + "): no ad available");
	}
}
