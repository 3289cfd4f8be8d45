/*
 * Keeps an in-memory chat log per other player, keyed by login name, where each message is a small
 * dictionary of time, text and direction stored as strings. Incoming messages go through
 * ReceivedChatMessageHandler, which plays a sound, may raise a reply notification and then
 * appends. Every append through AddToChatHistory fires the static chatHistoryModifiedDelegate. One
 * second after Start the log is filled from the current save file's JSON, and GetSaveJSON trims
 * each log to its newest entries before serializing it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;

public class ChatModel : MonoBehaviour
{
	/// <summary>
	/// Count of newest messages per player that GetSaveJSON keeps; older ones are removed from the
	/// live history too, not just from the output.
	/// </summary>
	private const int MAX_SAVED_CHAT_NUM = 10;
	
	private static ChatModel sharedInstance;
	
	public delegate void ChatHistoryModifiedDelegate(string iLoginName);
	public static ChatHistoryModifiedDelegate chatHistoryModifiedDelegate;
		
	/// <summary>
	/// Login name to messages in arrival order, oldest first; each message holds
	/// ChatKey.ReceivedTime, Message and IsOutGoing ("1" or "0").
	/// </summary>
	private Dictionary<string, List<Dictionary<ChatKey, string>>> allChatHistory = new Dictionary<string, List<Dictionary<ChatKey, string>>>();
	
	public static ChatModel instance
	{
        get
        {
            return sharedInstance;
        }
    }
	
	void Awake()
	{
		sharedInstance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine(LoadChatsFromSaveSoon());		
	}
	
	private IEnumerator LoadChatsFromSaveSoon()
	{
		// Loaded login names replace, not merge with, any entries added for them during this wait.
		yield return new WaitForSeconds(1.0f);
		LoadChatsFromSave(GameModel.instance.GetCurrentSaveFile());
	}

	public void ReceivedChatMessageHandler(string iLoginName, Dictionary<string, object> iPayload)
	{
		print("iPayload:" + GHTool.PrintDictionary(iPayload));
		string messageString = iPayload["message"] + string.Empty;
		string nameString = iPayload[GHConst.field_display_name] + string.Empty;
		
		// Quiet sound only when that sender's player panel is the one open; otherwise a loud sound
		// plus a notification whose Reply action calls ReplayChatHandler.
		if(LeagueAndFriendsModel.instance.GetCurrentPlayerDataPanelLoginName() == iLoginName)
		{
			SoundManager.instance.PlaySound(SoundEnum.NotificationSoundQuiet);
		}
		else
		{
			SoundManager.instance.PlaySound(SoundEnum.NotificationSoundLoud);
			SmallNotificationModel.instance.CreateAlertNotification(ReplayChatHandler, nameString + ":", messageString, "Reply", "chat_message", iLoginName);
		}	
		
		AddToChatHistory(iLoginName, messageString, false);
	}
	
	public void ReplayChatHandler(SmallNotificationScript iSmallNotificationScript)
	{
		LeagueAndFriendsModel.instance.OpenPlayerInfoDialog(iSmallNotificationScript.senderID.ToString(), false);
	}

	public void AddToChatHistory(string iOtherPlayerLoginName, string iMessage, bool iIsOutGoing)
	{
		GetChatHistoryForOnePlayer(iOtherPlayerLoginName).Add(CreateNewChatDictionary(DateTime.Now, iMessage,  iIsOutGoing));		
		if(chatHistoryModifiedDelegate != null)
			chatHistoryModifiedDelegate(iOtherPlayerLoginName);
	}
	
	public List<Dictionary<ChatKey, string>> GetChatHistoryForOnePlayer(string iLoginName)
	{
		// Missing names get an empty list stored. The returned list is the live one, so adding to
		// it directly changes the history without firing the delegate.
		if(!allChatHistory.ContainsKey(iLoginName))
		{
			allChatHistory[iLoginName] = new List<Dictionary<ChatKey, string>>();	
		}
		return allChatHistory[iLoginName];
	}

	public static string GetChatMessageFromDictionary(Dictionary<ChatKey, string> iOneChatDict)
	{
		return iOneChatDict[ChatKey.Message];
	}
	
	public static bool GetChatIsOutGoingFromDictionary(Dictionary<ChatKey, string> iOneChatDict)
	{
		if(iOneChatDict[ChatKey.IsOutGoing] == "1")
			return true;
		else 
			return false;
	}
	
	public static DateTime GetChatTimeFromDictionary(Dictionary<ChatKey, string> iOneChatDict)
	{
		DateTime time = DateTime.MinValue;
		// Parses text written by DateTime.ToString() in the current culture; if parsing fails,
		// time stays DateTime.MinValue.
		DateTime.TryParse(iOneChatDict[ChatKey.ReceivedTime], out time);
		
		return time;
	}
	
	private Dictionary<ChatKey, string> CreateNewChatDictionary(DateTime iTime, string iMessage, bool iIsOutGoing)
	{
		Dictionary<ChatKey, string> ret = new Dictionary<ChatKey, string>();
		ret[ChatKey.ReceivedTime] = iTime.ToString();
		ret[ChatKey.Message] = iMessage;
		if(iIsOutGoing)
			ret[ChatKey.IsOutGoing] = "1";
		else
			ret[ChatKey.IsOutGoing] = "0";
		
		return ret;
	}
	
	private Dictionary<ChatKey, string> CreateNewChatDictionary(Dictionary<string, object> iSavedChatDictionary)
	{
		Dictionary<ChatKey, string> ret = new Dictionary<ChatKey, string>();
		// Reads saved fields by ChatKey member names; a missing key throws KeyNotFoundException,
		// and a null value becomes an empty string.
		ret[ChatKey.ReceivedTime] = iSavedChatDictionary[ChatKey.ReceivedTime.ToString()]+string.Empty;
		ret[ChatKey.Message] = iSavedChatDictionary[ChatKey.Message.ToString()]+string.Empty;
		ret[ChatKey.IsOutGoing] = iSavedChatDictionary[ChatKey.IsOutGoing.ToString()]+string.Empty;

		return ret;
	}

	public void LoadChatsFromSave(PlayerSaveFile iPlayerSaveFile)
	{
		if(iPlayerSaveFile == null)
		{
			return;	
		}
		
		if(iPlayerSaveFile.allChatHistoryJSON != string.Empty)
			LoadAllChatsFromJSON(iPlayerSaveFile.allChatHistoryJSON);

	}

	private void LoadAllChatsFromJSON(string iJSON)
	{
		Dictionary<string, object> allChatSaveDictionary = new Dictionary<string, object>();
		
		allChatSaveDictionary = Json.Deserialize(iJSON) as Dictionary<string, object>;
		
		foreach(string oneLoginName in allChatSaveDictionary.Keys)
		{
			List<object> oneUserChatHistoryList = new List<object>();
			
			oneUserChatHistoryList = allChatSaveDictionary[oneLoginName] as List<object>;
			
			List<Dictionary<ChatKey, string>> oneUserChatHistoryListToReplace = new List<Dictionary<ChatKey, string>>();
			for(int i=0; i<oneUserChatHistoryList.Count; i++)
			{
				oneUserChatHistoryListToReplace.Add(CreateNewChatDictionary(oneUserChatHistoryList[i] as Dictionary<string, object>));
			}
			
			// Login names absent from the save keep their current messages.
			allChatHistory[oneLoginName] = oneUserChatHistoryListToReplace;
		}		
	}
	
	public string GetSaveJSON()
	{
		foreach(string iLoginName in allChatHistory.Keys)
		{
			List<Dictionary<ChatKey, string>> oneChatHistory = allChatHistory[iLoginName];
			if(oneChatHistory.Count > MAX_SAVED_CHAT_NUM)
			{
				// Removes from the front so the newest entries stay: 13 messages give
				// RemoveRange(0, 3), leaving the last 10.
				oneChatHistory.RemoveRange(0, oneChatHistory.Count - MAX_SAVED_CHAT_NUM);	
			}
		}
		
		// MiniJSON writes dictionary keys with ToString(), so ChatKey keys become their member
		// names, the same names the loader reads back.
		return Json.Serialize(allChatHistory);	
	}
}
