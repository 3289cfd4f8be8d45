using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Class to handle messages in the background.
// You can:
// - See when/if there are new messages.
// - Get an updated message list.
public class BackgroundUpdateManager : MonoBehaviour
{
	public enum BackgroundUpdateState
	{
		Disabled,
		Enabled,
	}
	/// <summary>
	/// Set in Awake, so other scripts reading instance before this object wakes get null; a second
	/// instance replaces the first.
	/// </summary>
	static BackgroundUpdateManager sharedInstance;
	
	// Waiting for message
	// The time to wait for gathering messages is increamented after a fail, up to a max.
	private const float MAX_WAIT_DELAY = 5f;
	public float waitTimeIncrement = 0.2f;
	public bool enableBackgroundUpdates;
	/// <summary>
	/// Seconds to wait before the next poll. It is reset to 0 on every successful reply and grows
	/// only on failures.
	/// </summary>
	private float waitDelay = 0; // Initial wait in case host will offline. To check network status.

	public static BackgroundUpdateManager instance
	{
		get
		{
			return sharedInstance;
		}
	}
	
	// Use this for initialization
	void Start()
	{
		// Created in Start, so ProcessAllMessages or ProcessCachedMessages running before Start
		// would find this queue null.
		cachedMessages = new Queue<CachedMessage>();
		// When the player model has synced it will update all stats and setup all the players objectives and mail messages needed to show in the client.
		PlayerModel.playerModelSyncedDelegate += PlayerModelSyncedHanlder;
		
		// The first poll is delayed by one second; all later polls chain from the success and
		// failure handlers.
		StartCoroutine(WaitAndAskForMessageSoon());
	}
	
	void Awake()
	{
		sharedInstance = this;
	}
	
	/// <summary>
	/// Wait for a very small time before asking if there are any messages.
	/// 
	/// This is a very simple workaround to make sure there no errors ocurr when the host is not ready yet.
	/// </summary>
	IEnumerator WaitAndAskForMessageSoon()
	{
		// Only this first poll gets the fixed one second delay; later polls use waitDelay.
		yield return new WaitForSeconds(1.0f); // Wait for the host to answer your first message, before saying you are ready, otherwise the host thinks you dead from the start.
		StartCoroutine(WaitAndAskForMessage());
	}
	
	/// <summary>
	/// Messages the received handler.
	/// </summary>
	/// <param name='iResult'>
	/// I result.
	/// </param>
	/// <param name='iSenderID'>
	/// I sender I.
	/// </param>
	protected void MessageReceivedHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		// Reset 
		waitDelay = 0;
		
		// Retrieve and process all messages.
		var messages = (List<object>)iResult["messages"];
		// Each message is handled or cached before the next poll starts, so a handler that throws
		// ends the polling loop.
		ProcessAllMessages(messages);

		// The next long poll is started only after a reply, so only one request is ever in flight
		// from this loop.
		StartCoroutine(WaitAndAskForMessage());
	}
	
	/// <summary>
	/// Unread Message Received Handler.
	/// </summary>
	/// <param name='iResult'>
	/// This passes on the returned json object received, regarding the messages.
	/// </param>
	/// <param name='iSenderID'>
	/// This is an optional parameter, at present it is not being used, but its kept to keep the signature the same. 
	/// </param>
	protected void UnreadMessageReceivedHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		// An empty reply means nothing is unread; without this check the indexer would throw on
		// the missing key.
		if (iResult.ContainsKey("messages")) // Unread message will return empty object if nothing unread.
		{
			// Retrieve and process all messages.
			var messages = (List<object>)iResult["messages"];
			// Unlike MessageReceivedHandler, this starts no further poll. It is a one-off fetch.
			ProcessAllMessages(messages);
		}
	}
	
	/// <summary>
	/// Unread Message Receive Failed Handler.
	/// </summary>
	/// <param name='iErrorCode'>
	/// This is the errorCode the the webservice gives if it knows why it fails. Look at the webservices documentation for error codes.
	/// </param>
	/// <param name='iErrorMessage'>
	/// This passes on the error message to this information and can be shown in a label or the console.
	/// </param>
	/// <param name='iResult'>
	/// This parameter contains the data that the service from the webservice that can give more information of why it fails. 
	/// </param>
	/// <param name='iSenderID'>
	/// This is an optional parameter, at present it is not being used, but its kept to keep the signature the same. 
	/// </param>
	protected void UnreadMessageReceiveFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		Debug.LogError("GH:UnreadMessageReceiveFailedHandler(" + iErrorCode + ")" + iErrorMessage);
	}
	
	/// <summary>
	/// Processes the all messages.
	/// </summary>
	/// <param name='messages'>
	/// A list of unpacked (as far as possible) messages.
	/// </param>
	private void ProcessAllMessages(List<object> messages)
	{
		foreach(object messageObject in messages)
		{
			// Each message must be a dictionary holding "payload"; a missing key or the wrong type
			// throws and drops the rest of the batch.
			Dictionary<string, object> message = (Dictionary<string, object>)messageObject;
			
			string messageType = WebModel.GetStringFromResponseData("type", message);
			var payload = (Dictionary<string, object>)message["payload"];
			
			// While caching is on, nothing is handled, not even "shut_down_game"; those messages
			// wait for ProcessCachedMessages.
			if(cacheMessages == true)
			{
				// Cache the mail message for later usage.
				CachedMessage cachedMessage;
				cachedMessage.type = messageType;
				cachedMessage.payload = payload;
				cachedMessages.Enqueue(cachedMessage);
			}
			else
			{
				HandleMessage(messageType, payload);
			}
		}
	}
	
	/// <summary>
	/// A struct, so the payload dictionary is shared by reference but the type string and reference
	/// are copied on enqueue.
	/// </summary>
	public struct CachedMessage
	{
		public string type;
		public Dictionary<string, object> payload;
	}
	
	/// <summary>
	/// Message Receive Failed Handler.
	/// </summary>
	/// <param name='iErrorCode'>
	/// This is the errorCode the the webservice gives if it knows why it fails. Look at the webservices documentation for error codes.
	/// </param>
	/// <param name='iErrorMessage'>
	/// This passes on the error message to this information and can be shown in a label or the console.
	/// </param>
	/// <param name='iResult'>
	/// This parameter contains the data that the service from the webservice that can give more information of why it fails. 
	/// </param>
	/// <param name='iSenderID'>
	/// This is an optional parameter, at present it is not being used, but its kept to keep the signature the same. 
	/// </param>
	protected void MessageReceiveFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		// Backoff after a failed poll: 0, 0.2, 0.4 ... seconds between retries, capped near
		// MAX_WAIT_DELAY. Polling never stops on failure.
		if(waitDelay < MAX_WAIT_DELAY)
		{
			waitDelay += waitTimeIncrement;
		}
		StartCoroutine(WaitAndAskForMessage());
	}
	
	#region Unread notifications.
	
	/// <summary>
	/// Gets the unread notifications.
	/// </summary>
	public void GetUnreadNotifications()
	{
		WebModel.instance.GetUnreadNotifications(
			UnreadMessageReceivedHandler,
			UnreadMessageReceiveFailedHandler);
	}
	
	#endregion
	
	// --------------
	// Messages
	// --------------
	
	public void HandleMessage_TEST_ONLY(string iType, Dictionary<string, object> payload)
	{
		HandleMessage(iType, payload);
	}
	
	private void HandleMessage(string iType, Dictionary<string, object> payload)
	{
		Debug.Log("Received " + iType + ":" + GHTool.PrintDictionary(payload));
		
		string loginName = string.Empty;
		// loginName stays empty when the sender field is absent. The two friend request cases
		// overwrite it from "player" instead.
		if(payload.ContainsKey(GHConst.field_from_login_name) == true)
		{
			// Lower-cased so names match however the server cases them; the friend request cases
			// below are not lower-cased.
			loginName = WebModel.GetStringFromResponseData("from", payload).ToLower();
		}
		switch(iType)
		{
			case "friend_invite":
				SoundManager.instance.PlaySound(SoundEnum.NotificationSoundLoud);
				LeagueAndFriendsModel.instance.ReceivedFriendInviteHandler(loginName);
				break;

			case "game_invite":
				SoundManager.instance.PlaySound(SoundEnum.NotificationSoundLoud);
				string RaceID = WebModel.GetStringFromResponseData(GHConst.field_race_id, payload);
				ClientLogic.instance.clientConnectionManager.ReceivedGameInviteHandler(loginName, RaceID);
				break;
				
			case "chat_message":
				ChatModel.instance.ReceivedChatMessageHandler(loginName, payload);
				break;

			case "accept_friend_request":
				GameModel.instance.objectiveModel.CheckNewFriendObjectives();
				SoundManager.instance.PlaySound(SoundEnum.NotificationSoundLoud);
				loginName = WebModel.GetStringFromResponseData("player", payload);
				LeagueAndFriendsModel.instance.FriendInviteAcceptedHandler(loginName);
				break;

			case "reject_friend_request":
				loginName = WebModel.GetStringFromResponseData("player", payload);
				LeagueAndFriendsModel.instance.FriendInviteRejectedHandler(loginName);
				break;

			case "system_message":
				SoundManager.instance.PlaySound(SoundEnum.NotificationSoundLoud);
				string title = WebModel.GetStringFromResponseData(GHConst.field_message_title, payload);
				string message = WebModel.GetStringFromResponseData(GHConst.field_message_body, payload);
				
				MenuHandler.CreateAlertPanel(title, message);
				// The alert is shown before the reward check, so the text is shown even when it is
				// a reward message.
				AdsModel.instance.CheckIfIsRewardMesage(message); // If this is a rewarded ad, call UpdateModel for verification and adding of reward
				break;

			case "reward_message":
				SoundManager.instance.PlaySound(SoundEnum.NotificationSoundLoud);
				string type = WebModel.GetStringFromResponseData(GHConst.field_reward_type, payload);
				string season = WebModel.GetStringFromResponseData("season", payload);
				string points = WebModel.GetStringFromResponseData(GHConst.field_points, payload);
				string leagueName = WebModel.GetStringFromResponseData("league_name", payload);
				string diamonds = WebModel.GetStringFromResponseData(GHConst.field_diamonds, payload);
				LeagueID leagueID = LeagueAndFriendsModel.GetLeagueID(leagueName);
				
				MenuHandler.CreateRewardPanelScript(type, season, points, leagueID, diamonds);
				break;
			// Quits at once, even mid-race, once this message is handled.
			case "shut_down_game":
				Application.Quit();
				break;
		}
	}
	
	public void SendChatMessage(string iSendToLoginName, string message, WebModel.ConnectionSuccessfulDelegate iConnectionSuccessfulDelegate, WebModel.ConnectionFailedDelegate iConnectionFailedDelegate, System.Object iSender)
	{
		WebModel.instance.SendChatMessage(iSendToLoginName, message, iConnectionSuccessfulDelegate, iConnectionFailedDelegate, iSender);
	}
	
	#region Message caching..
	private bool cacheMessages;
	private Queue<CachedMessage> cachedMessages;
	/// <summary>
	/// Needs the type of the to cache messages.
	/// </summary>
	/// <param name='iCache'>
	/// If set to <c>true</c> incoming messages are cached.
	/// </param>
	public void NeedToCacheMessages(bool iCache)
	{
		this.cacheMessages = iCache;
	}
	
	/// <summary>
	/// Returns the live queue, not a copy; callers that dequeue change what ProcessCachedMessages
	/// will handle.
	/// </summary>
	public Queue<CachedMessage> GetCachedMessages()
	{
		return cachedMessages;
	}
	
	/// <summary>
	/// This does not turn caching off; call NeedToCacheMessages(false) first, or new messages keep
	/// queuing.
	/// </summary>
	public void ProcessCachedMessages()
	{
		// Process all cached messages.
		while(cachedMessages.Count > 0)
		{
			CachedMessage cachedMessage = cachedMessages.Dequeue();
			HandleMessage(cachedMessage.type, cachedMessage.payload);
		}
	}
	
	#endregion
	
	/// <summary>
	/// Wait and ask for messages.
	/// </summary>
	IEnumerator WaitAndAskForMessage()
	{
		// Disabling stops the chain. Setting the flag back on does not restart polling until
		// something calls this coroutine again.
		if(enableBackgroundUpdates == false)
			yield break;
		
		yield return new WaitForSeconds(waitDelay);
		WebModel.instance.WaitForMessages(
			MessageReceivedHandler,
			MessageReceiveFailedHandler);
	}
	#region events..
	/// <summary>
	/// Plaers the model synced hanlder.
	/// </summary>
	/// <param name='iIsFirstLogin'>
	/// If set to <c>true</c> i is first login.
	/// </param>
	private void PlayerModelSyncedHanlder(bool iIsFirstLogin)
	{

	}
	#endregion

}
