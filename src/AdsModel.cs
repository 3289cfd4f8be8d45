using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Scene singleton in front of the ad networks: Tapjoy (video and offer wall, for diamonds),
/// Chartboost (interstitials by AdsType), and the game's own EvtaZo offers (like, follow, rate...),
/// whose reward the server grants. How often each EvtaZo offer was done is saved with the player.
/// </summary>
public class AdsModel : MonoBehaviour
{
#region singleton

	private static AdsModel sharedInstance;
	public static AdsModel instance { get { return sharedInstance; } }

#endregion

	private const string TAPJOY_VIDEO_DIAMOND_CURRENCY_ID = "YOUR_TAPJOY_DIAMOND_CURRENCY_ID";
	private const string FACEBOOK_PAGE_URL = "https://www.facebook.com/YOUR_FACEBOOK_PAGE";
	private const string TWITTER_PAGE_URL = "https://twitter.com/YOUR_TWITTER_NAME";

	// The EvtaZo offers free coins go through, in order, before the ad networks.
	private static readonly string[] FREE_COIN_EVTAZO_ADS = new string[]{EvtaZoAdsType.LikeFacebook, EvtaZoAdsType.FollowTwitter};

	private Dictionary<string, int> evtaZoAdsDoneCount = new Dictionary<string, int>();
	// Set while a rewarded Tapjoy ad is out; its reward arrives as a server system message.
	private bool isWaitingForAdsReward = false;

	void Awake()
	{
		sharedInstance = this;
	}

	void Start()
	{
		PlayerSaveFile saveFile = GameModel.instance.GetCurrentSaveFile();
		Dictionary<string, object> saved = saveFile == null ? null : Json.Deserialize(saveFile.adsModelSaveString) as Dictionary<string, object>;
		if (saved != null)
		{
			foreach (KeyValuePair<string, object> doneCount in saved)
			{
				evtaZoAdsDoneCount[doneCount.Key] = Convert.ToInt32(doneCount.Value);
			}
		}
	}

#region saving

	public string GetSavedString()
	{
		return Json.Serialize(evtaZoAdsDoneCount);
	}

	public void NewGameInstalled()
	{
		WebModel.instance.PingNewAppInstalled(SystemInfo.deviceUniqueIdentifier);
	}

	/// <summary>
	/// After an update the player may rate the new version.
	/// </summary>
	public void ResetRateGameCount()
	{
		evtaZoAdsDoneCount[EvtaZoAdsType.RateGame] = 0;
	}

#endregion

#region EvtaZo ads

	public int EvtaZoAdsDoneCount(string iEvtaZoAdsType)
	{
		int doneCount;
		evtaZoAdsDoneCount.TryGetValue(iEvtaZoAdsType, out doneCount);
		return doneCount;
	}

	public void IncrementEvtaZoAdsDoneCount(string iEvtaZoAdsType)
	{
		evtaZoAdsDoneCount[iEvtaZoAdsType] = EvtaZoAdsDoneCount(iEvtaZoAdsType) + 1;
	}

	/// <summary>
	/// Opens the offer's page, counts it as done and asks the server for its reward.
	/// </summary>
	public void ShowEvtaZoAds(string iEvtaZoAdsType)
	{
		string url = GetEvtaZoAdsURL(iEvtaZoAdsType);
		if (url.Length > 0)
		{
			Application.OpenURL(url);
		}
		IncrementEvtaZoAdsDoneCount(iEvtaZoAdsType);
		WebModel.instance.EvtaZoAdsAccepted(iEvtaZoAdsType, EvtaZoAdsAcceptedSuccessfulHandler, EvtaZoAdsAcceptedFailedHandler, iEvtaZoAdsType);
	}

	private string GetEvtaZoAdsURL(string iEvtaZoAdsType)
	{
		switch (iEvtaZoAdsType)
		{
			case EvtaZoAdsType.LikeFacebook:
				return FACEBOOK_PAGE_URL;
			case EvtaZoAdsType.FollowTwitter:
				return TWITTER_PAGE_URL;
			case EvtaZoAdsType.RateGame:
				return GameModel.instance.GetRateGameURL();
		}
		return string.Empty;
	}

	private void EvtaZoAdsAcceptedSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		GameModel.instance.playerModel.SyncPlayerModel();
	}

	private void EvtaZoAdsAcceptedFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		Debug.LogError("GH: EvtaZoAdsAcceptedFailedHandler(" + iSenderID + "):(" + iErrorCode + ")" + iErrorMessage);
	}

	public void ShowFacebookPage()
	{
		Application.OpenURL(FACEBOOK_PAGE_URL);
	}

#endregion

#region free coins and diamonds

	public void DoNextFreeCoinAds()
	{
		foreach (string evtaZoAdsType in FREE_COIN_EVTAZO_ADS)
		{
			if (EvtaZoAdsDoneCount(evtaZoAdsType) == 0)
			{
				ShowEvtaZoAds(evtaZoAdsType);
				return;
			}
		}
		ShowChartboostAds(AdsType.FreeCoinAds);
	}

	public void DoNextFreeDiamondAds()
	{
		if (ServerVarsModel.showTapjoyVideo)
		{
			ShowTapjoyVideo();
		}
		else
		{
			ShowTapjoyOfferWall();
		}
	}

	public string GetTapjoyVideoAdsDiamondCurrencyID()
	{
		return TAPJOY_VIDEO_DIAMOND_CURRENCY_ID;
	}

	public void ShowTapjoyVideo()
	{
		isWaitingForAdsReward = true;
		TapjoyPlugin.GetFullScreenAdWithCurrencyID(GetTapjoyVideoAdsDiamondCurrencyID());
	}

	public void ShowTapjoyOfferWall()
	{
		isWaitingForAdsReward = true;
		TapjoyPlugin.ShowOffers();
	}

	/// <summary>
	/// A system message that arrives while a rewarded ad is out confirms its reward, so the player's
	/// balance is synced from the server.
	/// </summary>
	public void CheckIfIsRewardMesage(string iMessage)
	{
		if (isWaitingForAdsReward)
		{
			isWaitingForAdsReward = false;
			GameModel.instance.playerModel.SyncPlayerModel();
		}
	}

#endregion

#region interstitials

	public void ShowChartboostAds(AdsType iAdsType)
	{
		Chartboost.showInterstitial(iAdsType.ToString());
	}

	public void ShowPostRaceAds()
	{
		ShowChartboostAds(AdsType.RaceEndAds);
	}

#endregion
}
