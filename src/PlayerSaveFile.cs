/*
 * Holds the player's locally saved account details, options and serialized side data, and converts
 * them to and from a string-keyed dictionary. GetSaveDict writes fields under keys that the
 * dictionary constructor reads back under the same names, so the two must change together when a
 * field is added. The parameterless constructor keeps the field defaults. The Serializable
 * attribute also lets the whole object go through binary serialization.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerSaveFile 
{
	public PlayerSaveFile()
	{
		
	}

	public PlayerSaveFile(Dictionary<string, object> iSavedDict)
	{
		login_Name 							= 			WebModel.GetStringFromResponseData		("login_Name"								,iSavedDict);			
		auth_Token 							= 			WebModel.GetStringFromResponseData		("auth_Token"								,iSavedDict);			
		account_email 						= 			WebModel.GetStringFromResponseData		("account_email"							,iSavedDict);			
		allCharacterCustomizationsJSON 		= 			WebModel.GetStringFromResponseData		("allCharacterCustomizationsJSON"			,iSavedDict);			
		lastUsedBaseCharacterID				= (BaseCharacterID) WebModel.GetIntFromResponseData		("lastUsedBaseCharacterID"					,iSavedDict);						
		isRegistered 						= 			WebModel.GetBoolFromResponseData		("isRegistered"								,iSavedDict);
		isLoginThroughFaceBook 				= 			WebModel.GetBoolFromResponseData		("isLoginThroughFaceBook"					,iSavedDict);		
		option_sound_on 					= 			WebModel.GetBoolFromResponseData		("option_sound_on"							,iSavedDict);					
		option_music_on 					= 			WebModel.GetBoolFromResponseData		("option_music_on"							,iSavedDict);					
		
		// English is used when the key is absent. Enum.Parse accepts a member name or its number
		// as text; text that matches neither makes it throw.
		option_language						= Language.English;
		if(iSavedDict.ContainsKey("option_language"))
		{
			string langStr = WebModel.GetStringFromResponseData("option_language",iSavedDict);
			object tmp = Enum.Parse(typeof(Language),langStr);
			if(tmp != null)
			{
				option_language = (Language)tmp;
			}
		}
			 
		allChatHistoryJSON					= 			WebModel.GetStringFromResponseData		("allChatHistoryJSON"						,iSavedDict);	
		objectiveJSON						= 			WebModel.GetStringFromResponseData		("objectiveJSON"							,iSavedDict);	
		
		// Without this key the field keeps its Friends default, and a stored None is also turned
		// into Friends.
		if(iSavedDict.ContainsKey("leaguePanelState"))
		{
			leaguePanelState					=	WebModel.GetIntFromResponseData		("leaguePanelState"							,iSavedDict);		
			if(leaguePanelState == (int)LeaguePanelState.None)			leaguePanelState = (int)LeaguePanelState.Friends; // 1 would do fine.
		}
		
		if(iSavedDict.ContainsKey("lastSavedTime"))
		{
			// If TryParse cannot read the text, it sets lastSavedTime to DateTime.MinValue rather
			// than throwing.
			DateTime.TryParse(iSavedDict["lastSavedTime"].ToString (), out lastSavedTime);		
		}
		
		// lastLeagueIDValue and lastReadLobbyHint stay 0 when their keys are absent; a value that
		// is present but not a number makes int.Parse throw.
		if(iSavedDict.ContainsKey("lastLeagueIDValue"))
		{
			lastLeagueIDValue = int.Parse(iSavedDict["lastLeagueIDValue"].ToString());
		}
		
		if(iSavedDict.ContainsKey("lastReadLobbyHint"))
		{
			lastReadLobbyHint = int.Parse(iSavedDict["lastReadLobbyHint"].ToString());
		}
		
		allPlayerInfoString					= 			WebModel.GetStringFromResponseData		("allPlayerInfoString"						,iSavedDict);	
		adsModelSaveString					=			WebModel.GetStringFromResponseData		("adsModelSaveString"						,iSavedDict);
	}	
	public string 		login_Name									= string.Empty;
	public string 		auth_Token 									= string.Empty;
	public string 		account_email 								= string.Empty;
	public string 		account_registered 							= string.Empty;
	public string 		allCharacterCustomizationsJSON 				= string.Empty;
	
	public bool   		isRegistered;
	public bool   		isLoginThroughFaceBook;
	public bool   		option_sound_on 							= true;
	public bool   		option_music_on 							= true;
	public Language 	option_language;
	public int 			lastLeagueIDValue;
	public int			lastReadLobbyHint;
	
	public string 		allChatHistoryJSON							= string.Empty;
	/// <summary>
	/// This default holds when the loaded dictionary has no leaguePanelState key.
	/// </summary>
	public int 			leaguePanelState							= (int)LeaguePanelState.Friends;	
	
	public DateTime 	lastSavedTime							 	= DateTime.MinValue;
	
	public BaseCharacterID lastUsedBaseCharacterID					= BaseCharacterID.Dust;
	
	public string 		objectiveJSON								= string.Empty;
	public string 		allPlayerInfoString							= string.Empty;
	public string 		adsModelSaveString							= string.Empty;
	
		
	/// <summary>
	/// Builds a new dictionary on every call, so changing the result does not touch this object.
	/// </summary>
	public Dictionary<string, object> GetSaveDict()
	{
		Dictionary<string, object> returnMe = new Dictionary<string, object>();
		
		returnMe["login_Name"] 								= login_Name;
		returnMe["auth_Token"] 								= auth_Token;
		returnMe["account_email"] 							= account_email;
		returnMe["allCharacterCustomizationsJSON"] 			= allCharacterCustomizationsJSON;
		// Saved as an int so it matches the constructor, which reads it through
		// GetIntFromResponseData and casts it back.
		returnMe["lastUsedBaseCharacterID"]					= (int)lastUsedBaseCharacterID;
		returnMe["option_sound_on"] 						= option_sound_on;
		returnMe["option_music_on"] 						= option_music_on;
		// Stored as the enum value itself, while the constructor reads it back as a string and
		// parses it.
		returnMe["option_language"] 						= option_language;
		returnMe["isRegistered"] 							= isRegistered;
		returnMe["isLoginThroughFaceBook"] 					= isLoginThroughFaceBook;
		returnMe["allChatHistoryJSON"] 						= allChatHistoryJSON;	
		
		returnMe["leaguePanelState"] 						= leaguePanelState;
		// Stored as a DateTime; the constructor reads it back through ToString and
		// DateTime.TryParse.
		returnMe["lastSavedTime"] 							= lastSavedTime;
				
		returnMe["allPlayerInfoString"] 					= allPlayerInfoString;
		returnMe["adsModelSaveString"] 						= adsModelSaveString;	
		returnMe["objectiveJSON"] 							= objectiveJSON;		
		returnMe["lastLeagueIDValue"]						= lastLeagueIDValue;				
		returnMe["lastReadLobbyHint"]						= lastReadLobbyHint;				
	
		
		return returnMe;
	}
}
