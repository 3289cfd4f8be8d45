/*
 * Holds three dictionaries about other players: profiles, downloaded pictures and online-status
 * listeners. Profiles come from the save file at Start, from server answers to LoadPlayerInfo, or
 * from AddFriendInfo. GetAllPLayerInfoJSON turns them back into JSON for saving. Load results go
 * out through one static delegate, status changes through per-player listener delegates, and
 * pictures straight to the caller's handlers. Lookups lower-case the login name, so they find only
 * entries stored under a lower-case key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Scene singleton caching other players' profiles, online states and pictures, keyed by lower-case
/// login name. The profiles are saved with the player and read back at start.
/// </summary>
public class AllPlayerInfoModel : MonoBehaviour
{
	public delegate void DoneLoadingPlayerInfoDelegate(PlayerInfo iPlayerInfo);
	// Each LoadPlayerInfo adds its handler; every handler hears every load and removes itself.
	public static DoneLoadingPlayerInfoDelegate doneLoadingPlayerInfoDelegate;

#region singleton

	private static AllPlayerInfoModel sharedInstance;
	public static AllPlayerInfoModel instance { get { return sharedInstance; } }

#endregion

	// An online state asked for within this time is not asked for again unless forced.
	private TimeSpan ONLINE_STATUS_REFRESH_TIME = TimeSpan.FromMinutes(1);

	private Dictionary<string, PlayerInfo> allPlayerInfo = new Dictionary<string, PlayerInfo>();
	/// <summary>
	/// Filled by SavePlayerImage. These pictures are kept in memory only and are not part of
	/// GetAllPLayerInfoJSON.
	/// </summary>
	private Dictionary<string, Texture2D> allPlayerImages = new Dictionary<string, Texture2D>();
	/// <summary>
	/// Holds one multicast delegate per lower-case login name. A key whose last listener was
	/// removed stays in the dictionary with a null value.
	/// </summary>
	private Dictionary<string, PlayerInfo.OnlineStatusChangedDelegate> onlineStatusListeners = new Dictionary<string, PlayerInfo.OnlineStatusChangedDelegate>();

	void Awake()
	{
		sharedInstance = this;
	}

	void Start()
	{
		PlayerSaveFile saveFile = GameModel.instance.GetCurrentSaveFile();
		// With no save file, or when the saved string doesn't deserialize to a JSON object, the
		// cache starts empty.
		Dictionary<string, object> saved = saveFile == null ? null : Json.Deserialize(saveFile.allPlayerInfoString) as Dictionary<string, object>;
		if (saved != null)
		{
			foreach (object playerInfoJSON in saved.Values)
			{
				// Each value is turned into a string by concatenation, which gives an empty string
				// for a null value, and is parsed by PlayerInfo's string constructor. The outer
				// keys are ignored, and the entry is keyed by the parsed loginName.
				AddFriendInfo(new PlayerInfo(playerInfoJSON + string.Empty));
			}
		}
	}

#region cache

	public string GetAllPLayerInfoJSON()
	{
		Dictionary<string, object> playerInfoJSONs = new Dictionary<string, object>();
		foreach (KeyValuePair<string, PlayerInfo> playerInfo in allPlayerInfo)
		{
			// Stores each profile's GetPlayerInfoJSON value under its key. Start reads those
			// values back through PlayerInfo's string constructor.
			playerInfoJSONs[playerInfo.Key] = playerInfo.Value.GetPlayerInfoJSON();
		}
		return Json.Serialize(playerInfoJSONs);
	}

	public void AddFriendInfo(PlayerInfo iPlayerInfo)
	{
		// Overwrites any earlier entry with the same loginName, so the newest profile wins.
		allPlayerInfo[iPlayerInfo.loginName] = iPlayerInfo;
	}

	public PlayerInfo GetCachedPlayerInfo(string iLoginName)
	{
		PlayerInfo playerInfo;
		allPlayerInfo.TryGetValue(iLoginName.ToLower(), out playerInfo);
		return playerInfo;
	}

	public string GetPlayerDisplayName(string iLoginName)
	{
		PlayerInfo playerInfo = GetCachedPlayerInfo(iLoginName);
		if (playerInfo != null && playerInfo.displayName != null && playerInfo.displayName.Length > 0)
		{
			return playerInfo.displayName;
		}
		// Falls back to the login name as passed when there is no profile or its display name is
		// null or empty.
		return iLoginName;
	}

	public void UpdateFriendState(string iLoginName, string iFriendState)
	{
		PlayerInfo playerInfo = GetCachedPlayerInfo(iLoginName);
		if (playerInfo != null)
		{
			playerInfo.SetFriendState(iFriendState);
		}
	}

#endregion

#region loading profiles

	/// <summary>
	/// Answers from the cache when it holds the detailed profile, else asks the server
	/// (GET /resources/player/&lt;login&gt;); a failed load answers null.
	/// </summary>
	public void LoadPlayerInfo(string iLoginName, DoneLoadingPlayerInfoDelegate iDoneLoadingPlayerInfoHandler, bool iForceToLoadFromServer)
	{
		// The handler is added to a static multicast delegate before the load.
		// DoneLoadingPlayerInfo therefore calls every handler still registered, including ones
		// from earlier calls, not only this one.
		doneLoadingPlayerInfoDelegate += iDoneLoadingPlayerInfoHandler;
		PlayerInfo playerInfo = GetCachedPlayerInfo(iLoginName);
		// A forced load goes to the server, and so does a cached entry without detailedInfoLoaded.
		if (!iForceToLoadFromServer && playerInfo != null && playerInfo.detailedInfoLoaded)
		{
			DoneLoadingPlayerInfo(playerInfo);
		}
		else
		{
			WebModel.instance.GetOtherPlayerInfo(iLoginName, LoadPlayerInfoSuccessfulHandler, LoadPlayerInfoFailedHandler);
		}
	}

	private void LoadPlayerInfoSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		// The sender ID is taken as the login name and becomes the new profile's key.
		string loginName = iSenderID.ToString();
		PlayerInfo cachedPlayerInfo = GetCachedPlayerInfo(loginName);
		// Friend state is not in this answer, so the cached one is kept, or a fixed default for a
		// new player.
		string friendState = cachedPlayerInfo != null ? cachedPlayerInfo.friendState : "str";
		string facebookName = WebModel.GetStringFromResponseData(GHConst.field_facebook_name, iResult, false);
		PlayerInfo playerInfo = new PlayerInfo(loginName,
			WebModel.GetStringFromResponseData(GHConst.field_display_name, iResult),
			WebModel.GetIntFromResponseData(GHConst.field_points, iResult),
			friendState,
			WebModel.GetStringFromResponseData(GHConst.field_facebook_id, iResult, false),
			LeagueAndFriendsModel.GetLeagueID(WebModel.GetStringFromResponseData(GHConst.field_player_league_name, iResult)),
			facebookName);

		Dictionary<string, object> lookDictionary = iResult.ContainsKey("current_customization") ? iResult["current_customization"] as Dictionary<string, object> : null;
		playerInfo.SetDetailedInfo(WebModel.GetIntFromResponseData(GHConst.field_level, iResult),
			WebModel.GetIntFromResponseData("kills_lifetime", iResult),
			WebModel.GetIntFromResponseData("deaths_lifetime", iResult),
			WebModel.GetIntFromResponseData(GHConst.field_games_played, iResult),
			WebModel.GetIntFromResponseData("wins_lifetime", iResult),
			WebModel.GetIntFromResponseData("second_places_lifetime", iResult),
			WebModel.GetIntFromResponseData("third_places_lifetime", iResult),
			WebModel.GetIntFromResponseData("fourth_places_lifetime", iResult),
			lookDictionary != null ? new CharacterLookInfo(lookDictionary) : null,
			WebModel.GetStringFromResponseData(GHConst.field_player_league_name, iResult),
			facebookName);
		// Sets the status with false as its second argument. No online-status listeners are called
		// from here.
		playerInfo.SetPlayerOnlineStatus(GetOnlineState(WebModel.GetStringFromResponseData(GHConst.field_online_status, iResult)), false);
		// The new object replaces any cached one, so earlier references to the old PlayerInfo do
		// not see this data.
		AddFriendInfo(playerInfo);
		DoneLoadingPlayerInfo(playerInfo);
	}

	private void LoadPlayerInfoFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		Debug.LogError("GH: LoadPlayerInfoFailedHandler(" + iSenderID + "):(" + iErrorCode + ")" + iErrorMessage);
		// Handlers hear null on failure, so each must check before use.
		DoneLoadingPlayerInfo(null);
	}

	private void DoneLoadingPlayerInfo(PlayerInfo iPlayerInfo)
	{
		if (doneLoadingPlayerInfoDelegate != null)
		{
			doneLoadingPlayerInfoDelegate(iPlayerInfo);
		}
	}

#endregion

#region online status

	public void RegisterToOnlineStatusListener(string iLoginName, PlayerInfo.OnlineStatusChangedDelegate iOnlineStatusChangedHandler)
	{
		string key = iLoginName.ToLower();
		PlayerInfo.OnlineStatusChangedDelegate listeners;
		onlineStatusListeners.TryGetValue(key, out listeners);
		// Combining a null delegate with a handler yields the handler itself, so the first
		// registration needs no special case.
		onlineStatusListeners[key] = listeners + iOnlineStatusChangedHandler;
	}

	public void UnregisterToOnlineStatusListener(string iLoginName, PlayerInfo.OnlineStatusChangedDelegate iOnlineStatusChangedHandler)
	{
		string key = iLoginName.ToLower();
		PlayerInfo.OnlineStatusChangedDelegate listeners;
		if (onlineStatusListeners.TryGetValue(key, out listeners))
		{
			onlineStatusListeners[key] = listeners - iOnlineStatusChangedHandler;
		}
	}

	public PlayerOnlineState GetOnlineStatus(string iLoginName)
	{
		PlayerInfo playerInfo = GetCachedPlayerInfo(iLoginName);
		return playerInfo != null ? playerInfo.onlineState : PlayerOnlineState.Offline;
	}

	/// <summary>
	/// Asks the server for the player's online state (GET /resources/player/&lt;login&gt;/status)
	/// when forced or when the cached one is old; listeners hear of a change.
	/// </summary>
	public void UpdateFriendOnlineStatus(string iLoginName, bool iForceToRefresh)
	{
		PlayerInfo playerInfo = GetCachedPlayerInfo(iLoginName);
		// Skips the request when not forced and the cached status is under a minute old. For
		// example, a status updated 40 seconds ago returns here, while one updated 90 seconds ago
		// sends a request. An uncached player is always requested.
		if (!iForceToRefresh && playerInfo != null && ServerVarsModel.instance.GetCurrentServerTime() - playerInfo.lastStatusUpdatedTime < ONLINE_STATUS_REFRESH_TIME)
		{
			return;
		}
		WebModel.instance.GetPlayerOnlineStatus(iLoginName, OnlineStatusSuccessfulHandler, OnlineStatusFailedHandler, iLoginName);
	}

	private void OnlineStatusSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		string key = iSenderID.ToString().ToLower();
		PlayerOnlineState onlineState = GetOnlineState(WebModel.GetStringFromResponseData(GHConst.field_online_status, iResult));
		PlayerInfo playerInfo = GetCachedPlayerInfo(key);
		// A player not in the cache counts as changed, so its listeners always hear the answer.
		bool hasChanged = playerInfo == null || playerInfo.onlineState != onlineState;
		if (playerInfo != null)
		{
			playerInfo.SetPlayerOnlineStatus(onlineState, false);
		}
		PlayerInfo.OnlineStatusChangedDelegate listeners;
		// Listeners get the lower-case key, not the name as first passed.
		if (hasChanged && onlineStatusListeners.TryGetValue(key, out listeners) && listeners != null)
		{
			listeners(key, onlineState);
		}
	}

	private void OnlineStatusFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		Debug.LogError("GH: OnlineStatusFailedHandler(" + iSenderID + "):(" + iErrorCode + ")" + iErrorMessage);
	}

	// The server's online_status: "online", "in_game", anything else is offline.
	private static PlayerOnlineState GetOnlineState(string iOnlineStatus)
	{
		if (iOnlineStatus == "online")
		{
			return PlayerOnlineState.Online;
		}
		if (iOnlineStatus == "in_game")
		{
			return PlayerOnlineState.InGame;
		}
		return PlayerOnlineState.Offline;
	}

#endregion

#region pictures

	/// <summary>
	/// The player's Facebook picture: the cached one when iUseCachedImage allows, else downloaded.
	/// The answer carries field_image and field_needToCache; a player without Facebook fails.
	/// </summary>
	public void GetPlayerImage(string iLoginName, WebModel.ConnectionSuccessfulDelegate iSuccessfulHandler, WebModel.ConnectionFailedDelegate iFailedHandler, bool iUseCachedImage)
	{
		Texture2D image;
		// Answers synchronously with the stored texture and needToCache false, without any
		// request.
		if (iUseCachedImage && allPlayerImages.TryGetValue(iLoginName.ToLower(), out image))
		{
			Dictionary<string, object> imageData = new Dictionary<string, object>();
			imageData[GHConst.field_image] = image;
			imageData[GHConst.field_needToCache] = false;
			iSuccessfulHandler(imageData, iLoginName);
			return;
		}
		PlayerInfo playerInfo = GetCachedPlayerInfo(iLoginName);
		// Reports failure through iFailedHandler synchronously, with no result dictionary.
		if (playerInfo == null || playerInfo.facebookID == null || playerInfo.facebookID.Length < 1)
		{
			iFailedHandler(GHConst.ERROR_CODE_UNKNOWN, "no picture for " + iLoginName, null, iLoginName);
			return;
		}
		// Requests the square Facebook Graph picture for the player's facebookID, with the login
		// name as the sender ID.
		WebModel.instance.GetWebImage("http://graph.facebook.com/" + playerInfo.facebookID + "/picture?type=square", iSuccessfulHandler, iFailedHandler, iLoginName);
	}

	public void SavePlayerImage(string iLoginName, Texture2D iImage)
	{
		// Stored under the lower-case name that GetPlayerImage looks up. The profile's picture
		// time is stamped only if the player is cached.
		allPlayerImages[iLoginName.ToLower()] = iImage;
		PlayerInfo playerInfo = GetCachedPlayerInfo(iLoginName);
		if (playerInfo != null)
		{
			playerInfo.SetLastPlayerImageUpdatedTime();
		}
	}

#endregion
}
