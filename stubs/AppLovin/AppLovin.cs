// Stand-in for the AppLovin ads plug-in (AppLovin; ad service not rebuilt): no ad is ever available, calls only log.
using UnityEngine;

public class AppLovin
{
	public static void PreloadInterstitial()
	{
		Debug.Log("AppLovin.PreloadInterstitial: no ad available");
	}

	public static void LoadRewardedInterstitial()
	{
		Debug.Log("AppLovin.LoadRewardedInterstitial: no ad available");
	}
}
