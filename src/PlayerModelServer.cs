/*
 * Keeps profile data for other players on the server, keyed by login name, plus a map from each
 * network connection to its login name. AddPlayer records the name and asks WebModel for that
 * player's profile. When the request succeeds, GetOtherPlayerInfoSuccess fills in the display
 * name, league, level, look and five mount stats. AddTestPlayer fills the same tables directly,
 * with no web call. One shared object is reached through instance, and building a new one, as
 * Reset does, replaces it with empty tables.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerModelServer 
{
	/// <summary>
	/// Every constructor call sets this, so instance returns the most recently built object. It is
	/// null until the first one is built.
	/// </summary>
	private static PlayerModelServer      	sharedInstance = null;

	public PlayerModelServer()
	{
		sharedInstance = this;
		
		loginNames 				= new List<string>();
		loginName 				= new Dictionary<uLink.NetworkPlayer, string>();
		displayName 			= new Dictionary<string, string>();	
		leagueName				= new Dictionary<string, string>();	
		playerLevel				= new Dictionary<string, int>();		
		playerCustomization		= new Dictionary<string, CharacterLookInfo>();		
		mountParameters 		= new Dictionary<string, int[]>();
	}

	public static PlayerModelServer instance
	{
	  get 
	  {
		return sharedInstance;
	  }
	}

	public List<string>                     loginNames              {get; private set;}
	public Dictionary<uLink.NetworkPlayer, string> 	loginName	  			{get; private set;}
	public Dictionary<string, string> 		displayName 			{get; private set;}
	public Dictionary<string, string>		leagueName       		{get; private set;}
	public Dictionary<string, int> 			playerLevel 			{get; private set;}
	public Dictionary<string, CharacterLookInfo> playerCustomization {get; private set;}
	public Dictionary<string, int[]>		mountParameters 		{get; private set;}
	
	public static void Reset()
	{
		sharedInstance = new PlayerModelServer();
	}

    public void AddPlayer(string iLoginName)
    {
		// Skipping duplicates keeps each name in loginNames once, but the profile is still
		// requested again on every call.
		if(!loginNames.Contains(iLoginName))
		{
			loginNames.Add(iLoginName);
		}		
		
		Debug.Log("Retrieving information on player <"+iLoginName+">.");
		
		// The tables are filled only when the success reply arrives, so just after this call the
		// dictionaries may not hold this player yet.
		WebModel.instance.GetOtherPlayerInfo(iLoginName, GetOtherPlayerInfoSuccess, null);
    }
	
	public void AddTestPlayer(string iLoginName, string iDisplayName, string iLeagueName, int iPlayerLevel, CharacterLookInfo CLI)
	{
		if(!loginNames.Contains(iLoginName))
		{
			loginNames.Add(iLoginName);
		}
		
		displayName[iLoginName] = iDisplayName;
		leagueName[iLoginName] = iLeagueName;
		playerLevel[iLoginName] = iPlayerLevel;
		playerCustomization[iLoginName] = CLI;
		
		Debug.Log("Added test player <"+iLoginName+"> to PMS.");
		
	}
	
	public void AssociateNetworkPlayerToLoginName(string iLoginName, uLink.NetworkPlayer networkPlayer)
	{
		// This uses indexer assignment, so a connection already mapped is overwritten instead of
		// throwing.
		loginName[networkPlayer] = iLoginName;
		Debug.Log("Associating NetworkPlayer <"+networkPlayer+"> with loginName <"+loginName[networkPlayer]+">.");
	}

	/// <summary>
	/// The entries are keyed by the reply's login_name field, not by the name that was passed to
	/// AddPlayer.
	/// </summary>
	private void GetOtherPlayerInfoSuccess(Dictionary<string, object> result, object senderID)
	{


		string 		playerLoginName      = string.Empty;
		if(result.ContainsKey("login_name"))
			playerLoginName      = (string)result["login_name"];

		string 		playerDisplayName   = string.Empty;
		if(result.ContainsKey( "display_name"))
			playerDisplayName   = (string)result[ "display_name"];

		// A missing or empty display name falls back to the login name.
		if(playerDisplayName == string.Empty)
			playerDisplayName = playerLoginName;

		string 		playersLeagueName   = string.Empty;
		if(result.ContainsKey(GHConst.field_player_league_name))
			playersLeagueName   = (string)result[GHConst.field_player_league_name];

		int 		thePlayerLevel      = WebModel.GetIntFromResponseData(GHConst.field_level,result);		
		// A level of 0 is stored as 1.
		if(thePlayerLevel == 0)
			thePlayerLevel = 1;

		Dictionary<string, object> theCustomizationDict = null;
		if(result.ContainsKey("current_customization"))
			theCustomizationDict = result["current_customization"] as Dictionary<string, object>;

		displayName[playerLoginName] = playerDisplayName;
		leagueName[playerLoginName] = playersLeagueName;
		playerLevel[playerLoginName] = thePlayerLevel;	
		// The look is built even when the reply has no current_customization; null is passed in
		// that case.
		playerCustomization[playerLoginName] = new CharacterLookInfo(theCustomizationDict);
		
		//////////////////////////
		// Mount Customizations //
		//////////////////////////
		
		Dictionary<string, object> 	theMountDict 		= null;
		if(theCustomizationDict != null && theCustomizationDict.ContainsKey("Mount"))
			theMountDict = theCustomizationDict["Mount"] as Dictionary<string, object>;
		
		List<object> 				theMountParameterList = new List<object>();
		if(theMountDict != null && theMountDict.ContainsKey("stats"))
			theMountParameterList = theMountDict["stats"] as List<object>;
		
		if(theMountDict != null && theMountDict.ContainsKey("customization_id"))
			playerCustomization[playerLoginName].SetCustomization(int.Parse(theMountDict["customization_id"]+""));
		
		int i;
		// There are always five slots. Stats past five are ignored and missing ones stay 0, so a
		// stats list of [3, 7] gives {3, 7, 0, 0, 0}. If stats is not a list, as yields null and
		// the loop stops at once.
		mountParameters[playerLoginName] = new int[5];
		for(i = 0; i < 5 && theMountParameterList != null && i < theMountParameterList.Count; ++i)
		{
			int mountStat = int.Parse(theMountParameterList[i]+"");			
			
			mountParameters[playerLoginName][i] = mountStat;
		}
	}
}
