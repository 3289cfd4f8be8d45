/*
 * Holds one player's profile, match stats and online status on the client. The first constructor
 * fills only the basic fields; SetDetailedInfo later adds the stats, sets detailedInfoLoaded and
 * stamps lastUpdatedTime. GetPlayerInfoJSON writes the fields under the same keys the JSON
 * constructor reads, so an instance can be saved and rebuilt, except for onlineState and
 * lastStatusUpdatedTime, which are not stored. All timestamps come from ServerVarsModel's server
 * time, not the device clock.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInfo
{	
	public string loginName{get; private set;}
	public string displayName{get; private set;}
	public int points{get; private set;}
	public string friendState{get; private set;}
	public string facebookID{get; private set;}

	public bool detailedInfoLoaded{get; private set;}
	public int level{get; private set;}
	public int kills{get; private set;}
	public int deaths{get; private set;}
	public int gamesPlayed{get; private set;}
	public int firstPlaces{get; private set;}
	public int secondPlaces{get; private set;}
	public int thirdPlaces{get; private set;}
	public int fourthPlaces{get; private set;}
	public CharacterLookInfo characterLookInfo{get; private set;}
	public LeagueID leagueID{get; private set;}
	public string facebookName{get; private set;}

	public System.DateTime lastUpdatedTime{get; private set;}
	public System.DateTime lastPlayerImageUpdatedTime{get; private set;}

	public PlayerOnlineState onlineState{get; private set;}
	public System.DateTime lastStatusUpdatedTime{get; private set;}

	public delegate void OnlineStatusChangedDelegate(string iLoginName, PlayerOnlineState iOnlineState);

	/// <summary>
	/// A single delegate field that SetPlayerOnlineStatus invokes when the status actually changes;
	/// it may be null.
	/// </summary>
	public OnlineStatusChangedDelegate onlineStatusChangedDelegate;
	
	public PlayerInfo(string iLoginName, string iDisplayName, int iPoints, string iFriendState, string iFacebookID, LeagueID iLeagueID, string iFacebookName)
	{
		leagueID = iLeagueID;
		// Only this constructor lowercases the login name; the JSON constructor keeps it exactly
		// as stored.
		loginName = iLoginName.ToLower();
		displayName = iDisplayName;
		points = iPoints;
		friendState = iFriendState;
		facebookID = iFacebookID;
		facebookName = iFacebookName;
		
		// Stats stay at zero and characterLookInfo stays null until SetDetailedInfo is called.
		detailedInfoLoaded = false;
		lastUpdatedTime = ServerVarsModel.instance.GetCurrentServerTime();
	}

	public PlayerInfo(string iJSONString)
	{
		// The as cast gives null if the JSON text is not an object.
		Dictionary<string, object> playerInfoDictionary = MiniJSON.Json.Deserialize(iJSONString) as Dictionary<string, object>;
		
		loginName = WebModel.GetStringFromResponseData("loginName", playerInfoDictionary);
		displayName = WebModel.GetStringFromResponseData("displayName", playerInfoDictionary);
		points = WebModel.GetIntFromResponseData("points", playerInfoDictionary);
		friendState = WebModel.GetStringFromResponseData("friendState", playerInfoDictionary);
		facebookID = WebModel.GetStringFromResponseData("facebookID", playerInfoDictionary);
		detailedInfoLoaded = WebModel.GetBoolFromResponseData("detailedInfoLoaded", playerInfoDictionary);
		level = WebModel.GetIntFromResponseData("level", playerInfoDictionary);
		kills = WebModel.GetIntFromResponseData("kills", playerInfoDictionary);
		deaths = WebModel.GetIntFromResponseData("deaths", playerInfoDictionary);
		gamesPlayed = WebModel.GetIntFromResponseData("gamesPlayed", playerInfoDictionary);
		firstPlaces = WebModel.GetIntFromResponseData("firstPlaces", playerInfoDictionary);
		secondPlaces = WebModel.GetIntFromResponseData("secondPlaces", playerInfoDictionary);
		thirdPlaces = WebModel.GetIntFromResponseData("thirdPlaces", playerInfoDictionary);
		fourthPlaces = WebModel.GetIntFromResponseData("fourthPlaces", playerInfoDictionary);
		leagueID = (LeagueID)WebModel.GetIntFromResponseData("leagueID", playerInfoDictionary);
		
		string characterLookInfoJSONString = WebModel.GetStringFromResponseData("characterLookInfoJSON", playerInfoDictionary);
		// An empty string leaves characterLookInfo null, the same state GetPlayerInfoJSON writes
		// by leaving the key out.
		if (characterLookInfoJSONString.Length > 0)
			characterLookInfo = new CharacterLookInfo(characterLookInfoJSONString);
		
		facebookName = WebModel.GetStringFromResponseData("facebookName", playerInfoDictionary, false);
		
		if( playerInfoDictionary.ContainsKey("lastUpdatedTime") )
		{
			System.DateTime storedLastUpdatedTime = System.DateTime.MinValue;					
			// If parsing fails, TryParse sets the out value to DateTime.MinValue. If the key is
			// absent, the property keeps its default, which is also MinValue.
			System.DateTime.TryParse(playerInfoDictionary["lastUpdatedTime"].ToString(), out storedLastUpdatedTime);
			lastUpdatedTime = storedLastUpdatedTime;
		}
		
		if( playerInfoDictionary.ContainsKey("lastPlayerImageUpdatedTime") )
		{
			System.DateTime storedLastPlayerImageUpdatedTime = System.DateTime.MinValue;					
			System.DateTime.TryParse(playerInfoDictionary["lastPlayerImageUpdatedTime"].ToString(), out storedLastPlayerImageUpdatedTime);
			lastPlayerImageUpdatedTime = storedLastPlayerImageUpdatedTime;
		}
	}
	
	/// <summary>
	/// Points, league, names and friend state are not changed here; only the stats, look and
	/// Facebook name are replaced.
	/// </summary>
	public void SetDetailedInfo(int iLevel, int iKills, int iDeaths, int iGamesPlayed, int iFirstPlaces, int iSecondPlaces, int iThirdPlaces, int iFourthPlaces, CharacterLookInfo iCharacterLookInfo, string iLeagueName, string iFacebookName)
	{
		detailedInfoLoaded = true;
		lastUpdatedTime = ServerVarsModel.instance.GetCurrentServerTime();
		level = iLevel;
		kills = iKills;
		deaths = iDeaths;
		gamesPlayed = iGamesPlayed;
		firstPlaces = iFirstPlaces;
		secondPlaces = iSecondPlaces;
		thirdPlaces = iThirdPlaces;
		fourthPlaces = iFourthPlaces;
		characterLookInfo = iCharacterLookInfo;
		facebookName = iFacebookName;
	}
	
	public void SetPlayerOnlineStatus(PlayerOnlineState iOnlineState, bool iNeedToCallDelegate)
	{
		// Worked cases: the state goes from Offline to Online with iNeedToCallDelegate true, so
		// the delegate fires. The state goes from Online to Online, so it does not fire, but the
		// timestamp is still refreshed. This comparison must run before the assignment below, or
		// the states would always be equal.
		bool needToCallDelegate = true;
		if( iNeedToCallDelegate == false || onlineState == iOnlineState )
		{
			needToCallDelegate = false;
		}
		
		onlineState = iOnlineState;
		lastStatusUpdatedTime = ServerVarsModel.instance.GetCurrentServerTime();
		
		if( needToCallDelegate && onlineStatusChangedDelegate != null )
		{
			// The login name is passed so that one handler shared by many players can tell which
			// one changed.
			onlineStatusChangedDelegate(loginName, iOnlineState);
		}
	}
	
	public void SetFriendState(string iFriendState)
	{
		friendState = iFriendState;
	}
	
	public void SetLastPlayerImageUpdatedTime()
	{
		// Stamps the current server time rather than taking a value, so callers call it right
		// after the image is refreshed.
		lastPlayerImageUpdatedTime = ServerVarsModel.instance.GetCurrentServerTime();
	}
	
	public string GetPlayerInfoJSON()
	{
		Dictionary<string, object> playerInfoDictionary = new Dictionary<string, object>();
		
		playerInfoDictionary["loginName"] = loginName;
		playerInfoDictionary["displayName"] = displayName;
		playerInfoDictionary["points"] = points;
		playerInfoDictionary["friendState"] = friendState;
		playerInfoDictionary["facebookID"] = facebookID;
		playerInfoDictionary["detailedInfoLoaded"] = detailedInfoLoaded;
		playerInfoDictionary["level"] = level;
		playerInfoDictionary["kills"] = kills;
		playerInfoDictionary["deaths"] = deaths;
		playerInfoDictionary["gamesPlayed"] = gamesPlayed;
		playerInfoDictionary["firstPlaces"] = firstPlaces;
		playerInfoDictionary["secondPlaces"] = secondPlaces;
		playerInfoDictionary["thirdPlaces"] = thirdPlaces;
		playerInfoDictionary["fourthPlaces"] = fourthPlaces;
		// The league is stored as its int value; the JSON constructor casts it back to LeagueID.
		playerInfoDictionary["leagueID"] = (int)leagueID;
		
		if( characterLookInfo != null )
		{
			// The look is nested as its own JSON string, which the constructor reads back from
			// characterLookInfoJSON.
			playerInfoDictionary["characterLookInfoJSON"] = MiniJSON.Json.Serialize(characterLookInfo.ConvertToSaveDictionary());
		}

		playerInfoDictionary["facebookName"] = facebookName;
		// DateTime values are handed to MiniJSON as is; on load they are read back with ToString
		// and TryParse.
		playerInfoDictionary["lastUpdatedTime"] = lastUpdatedTime;
		playerInfoDictionary["lastPlayerImageUpdatedTime"] = lastPlayerImageUpdatedTime;
		return MiniJSON.Json.Serialize(playerInfoDictionary);
	}
	
}
