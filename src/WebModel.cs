/*
 * Sends the game's HTTP requests to the lobby server from one MonoBehaviour that other code
 * reaches through the static instance set in Awake. Each public request method builds a URL from
 * GameModel.GetLobbyURL() plus a path, may fill a Hashtable body, and passes both with a verb and
 * a sender id to an OpenGHURL overload. The overloads start the OpenGHURLEnum coroutine, either at
 * once or after a delay. That coroutine adds query parameters and headers, serializes the body to
 * JSON, waits for the WWW request and parses the reply. It then calls the caller's success or
 * failure handler, or prompts for a game update instead. The static Get...FromResponseData helpers
 * read typed values out of the parsed dictionaries and fall back to defaults when a key is
 * missing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using System;
using MiniJSON;
using System.Net;
using System.Text;
using LitJson;

public class WebModel : MonoBehaviour
{
	/// <summary>
	/// Shared UTF-8 encoder that OpenGHURLEnum uses to turn each serialized JSON body into the byte
	/// array handed to WWW; being public and static, other code can encode with the same settings.
	/// </summary>
	public static System.Text.UTF8Encoding webEncode = new System.Text.UTF8Encoding();
	
	/// <summary>
	/// Backing field for instance; it stays null until some WebModel's Awake runs.
	/// </summary>
	private static WebModel sharedInstance;
		
	/// <summary>
	/// Callers reach the request methods through this property, so calling it before any Awake has
	/// run gives null; if several WebModel components wake, the last one to do so is returned.
	/// </summary>
	public static WebModel instance
	{
		get
		{
			return sharedInstance;
		}
	}
	
	void Awake()
	{
		// Set in Awake rather than Start so other components can use instance from their own
		// Start, since every Awake in a loaded scene runs before any Start.
		sharedInstance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Signature of every success callback: iResult is the JSON object parsed from the reply (or
	/// the image dictionary from GetWebImage), and iSenderID is whatever value the request method
	/// was given or chose, returned unchanged so one handler can tell concurrent requests apart.
	/// </summary>
	public delegate void ConnectionSuccessfulDelegate(Dictionary<string, object> iResult, object iSenderID);
	public ConnectionSuccessfulDelegate connectionSuccessfulDelegate;
	/// <summary>
	/// Signature of every failure callback: iErrorCode is either a transport error string, the
	/// server's http code field, or GHConst.ERROR_CODE_UNKNOWN; the calls made in this class pass
	/// null for iResult.
	/// </summary>
	public delegate void ConnectionFailedDelegate(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID);
	public ConnectionFailedDelegate connectionFailedDelegate;
	
	//Reward Coins/Diamonds
	public void TestRewardCoinsDiamonds(int iCoins, int iDiamonds, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, string iSender)
	{
		// Coins and diamonds go into the JSON body under their GHConst field names, and iSender
		// comes back to the handler as the sender id.
		Hashtable rewardCoinsDiamondsRequest = new Hashtable();
		rewardCoinsDiamondsRequest[GHConst.field_coins] =iCoins;
		rewardCoinsDiamondsRequest[GHConst.field_diamonds] = iDiamonds;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_reward_coins_diamonds;	
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			rewardCoinsDiamondsRequest, 
			ConnectionType.POST,
			iSender);
	}
	
	#region localPlayerRequests
	
	/// <summary>
	/// GET with no body and a null sender id; with no request data, OpenGHURLEnum still sends a
	/// one-byte body and states the GET verb in the method override header.
	/// </summary>
	public void GetPurchasedCustomizations(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_purchased_customizations;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null, 
			ConnectionType.GET,
			null);
	}
	
	/// <summary>
	/// Unlike QuickPurchaseCustomization, the caller picks the sender id here, so it need not be
	/// the customization id.
	/// </summary>
	public void PurchaseCustomization(int iCustomizationID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{
		Hashtable purchaseRequest = new Hashtable();
		purchaseRequest[GHConst.field_customization_id] =iCustomizationID;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_purchase_new_customization;	
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			purchaseRequest, 
			ConnectionType.POST,
			iSenderID);
	}
	
	public void SyncMountModel(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_sync_mount_model;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null, 
			ConnectionType.GET,
			null);
	}
	
	/// <summary>
	/// The customization id is also used as the sender id, so the handlers receive the purchased
	/// item's id as iSenderID without the caller tracking it.
	/// </summary>
	public void QuickPurchaseCustomization(int iCustomizationID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable purchaseRequest = new Hashtable();
		purchaseRequest[GHConst.field_customization_id] =iCustomizationID;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_quick_purchase_customization;

		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			purchaseRequest, 
			ConnectionType.POST,
			iCustomizationID);
	}
	
	/// <summary>
	/// The egg pack id string is both the body field and the sender id handed back to the handlers.
	/// </summary>
	public void BuyEgg(string iEggPackID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable buyEggRequest = new Hashtable();
		buyEggRequest[GHConst.field_egg_pack_id] =iEggPackID;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_buy_egg;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			buyEggRequest, 
			ConnectionType.POST,
			iEggPackID);
	}
	
	/// <summary>
	/// The payment type is sent as the literal text "diamonds" or "coins", and the bool itself
	/// becomes the sender id, so a handler can see which currency was requested.
	/// </summary>
	public void BuySlot(bool iWithDiamond, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable buySlotRequest = new Hashtable();
		
		// true selects "diamonds"; false, the default branch, selects "coins".
		if (iWithDiamond)
		{
			buySlotRequest[GHConst.field_payment_type] ="diamonds";
		}
		else
		{
			buySlotRequest[GHConst.field_payment_type] = "coins";
		}
		
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_buy_slot;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			buySlotRequest, 
			ConnectionType.POST,
			iWithDiamond);
	}	
	
	/// <summary>
	/// The unique mount id is sent in the body and returned as the sender id.
	/// </summary>
	public void CollectMount(string iUniqueMountID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable moutCollectRequest = new Hashtable();
		moutCollectRequest[GHConst.field_unique_mount_id] =iUniqueMountID;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_collect_mount;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			moutCollectRequest, 
			ConnectionType.POST,
			iUniqueMountID);
	}
	
	/// <summary>
	/// The egg type string is both the body field and the sender id.
	/// </summary>
	public void HatchEgg(string iEggType, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable hatchEggRequest = new Hashtable();
		hatchEggRequest[GHConst.field_egg_type] =iEggType;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_hatch_egg;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			hatchEggRequest, 
			ConnectionType.POST,
			iEggType);
	}
	
	/// <summary>
	/// Uses the same unique mount id field as CollectMount and SellMount, but posts to the quick
	/// hatch action.
	/// </summary>
	public void FastHatchMount(string iMountUniqueID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable fastHatchRequest = new Hashtable();
		fastHatchRequest[GHConst.field_unique_mount_id] =iMountUniqueID;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_quick_hatch;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			fastHatchRequest, 
			ConnectionType.POST,
			iMountUniqueID);
	}	
	
	/// <summary>
	/// Posts the mount's unique id to the sell action; the id doubles as the sender id.
	/// </summary>
	public void SellMount(string iMountUniqueID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable sellMountRequest = new Hashtable();
		sellMountRequest[GHConst.field_unique_mount_id] =iMountUniqueID;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_sell_mount;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			sellMountRequest, 
			ConnectionType.POST,
			iMountUniqueID);
	}
	
	/// <summary>
	/// Sends both the mount's unique id and the trade id, but only the mount id is handed back as
	/// the sender id.
	/// </summary>
	public void TradeMount(string iMountUniqueID, int iTradeID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable tradeMountRequest = new Hashtable();
		tradeMountRequest[GHConst.field_unique_mount_id] =iMountUniqueID;
		tradeMountRequest[GHConst.field_trade_id] =iTradeID;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_trade_mount;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			tradeMountRequest, 
			ConnectionType.POST,
			iMountUniqueID);
	}
	
	/// <summary>
	/// Plain GET with no body and a null sender id.
	/// </summary>
	public void RequestFeaturedMount(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_featured_mount;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null, 
			ConnectionType.GET,
			null);
	}
	
	/// <summary>
	/// An empty Hashtable, not null, is passed here, so MiniJSON serializes it as "{}" and that
	/// text is the body, instead of the one-byte body OpenGHURLEnum uses when the request data is
	/// null.
	/// </summary>
	public void LevelUpPlayer(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable requestLevelUp = new Hashtable();
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_player_purchase_level;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			requestLevelUp, 
			ConnectionType.POST,
			null);
	}
	
	/// <summary>
	/// Builds one body entry per customization slot, keyed by the CustomizationType enum member's
	/// name as produced by ToString(), then posts it to the equip action.
	/// </summary>
	public void SaveCurrentPlayerLookInfoToServer(CharacterLookInfo iCurrentCharacterLookInfo, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable updateLookDict = new Hashtable();
		// For these slots the stored look ids are converted through
		// CustomizationModel.GetCustomizationID before sending.
		updateLookDict[CustomizationType.BaseCharacter.ToString()] = CustomizationModel.GetCustomizationID(iCurrentCharacterLookInfo.baseCharacterID);
		updateLookDict[CustomizationType.Clothes.ToString()] = CustomizationModel.GetCustomizationID(iCurrentCharacterLookInfo.clothID);
		updateLookDict[CustomizationType.FaceAccessory.ToString()] = CustomizationModel.GetCustomizationID(iCurrentCharacterLookInfo.faceAccessoryId);
		updateLookDict[CustomizationType.HeadAccessory.ToString()] = CustomizationModel.GetCustomizationID(iCurrentCharacterLookInfo.headAccessoryID);
		// The mount slot is different: it sends mountInfo.mountUniqueID directly with no
		// conversion, so the server receives the mount's unique id rather than a customization id.
		updateLookDict[CustomizationType.Mount.ToString()] = iCurrentCharacterLookInfo.mountInfo.mountUniqueID;
		updateLookDict[CustomizationType.Trail.ToString()] = CustomizationModel.GetCustomizationID(iCurrentCharacterLookInfo.trailID);
			
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_equip;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			updateLookDict, 
			ConnectionType.POST,
			null);
	}
	
	/// <summary>
	/// Same get-player-info path as GetOtherPlayerInfo but without a login name appended, and with
	/// a caller-chosen sender id.
	/// </summary>
	public void SyncPlayerModel(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_get_player_info;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null, 
			ConnectionType.GET,
			iSenderID);
	}
	
	/// <summary>
	/// The advertising id is sent under the literal key "id" rather than a GHConst field name.
	/// </summary>
	public void CheckIfPlayerExists(string iAdvertisingID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{
		Hashtable requestForIfPlayerExists = new Hashtable();
		requestForIfPlayerExists["id"] = iAdvertisingID;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_if_player_exists;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			requestForIfPlayerExists, 
			ConnectionType.POST,
			iSenderID);
	}
	
	public void GetOtherPlayerInfo(string iLoginName, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// The login name is appended as a path segment after a "/", so a name such as "bob" yields
		// lobby URL + player info path + "/bob"; the login name also becomes the sender id.
		string actionRequestURL = GameModel.GetLobbyURL() +  GHConst.action_get_player_info + "/"  + iLoginName;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null, 
			ConnectionType.GET,
			iLoginName);
	}
	
	public void CheckUserNameTaken(string iLoginName, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		string actionRequestURL = GameModel.GetLobbyURL() +  GHConst.action_get_player_info + "/"  + iLoginName;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null, 
			ConnectionType.HEAD, 
			null);
	}
	
	public void GetPlayerOnlineStatus(string iLoginName, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{
		// Adds "/status" after the login name segment, for example lobby URL + player info path +
		// "/bob/status".
		string actionRequestURL = GameModel.GetLobbyURL() +  GHConst.action_get_player_info + "/"  + iLoginName + "/status";
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null, 
			ConnectionType.GET,
			 iSenderID);
	}	
	
	/// <summary>
	/// GET with no body; the parsed reply is handed straight to the success handler.
	/// </summary>
	public void SyncServerVars(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_get_server_vars;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null,
			ConnectionType.GET, 
			null);
	}
	
	/// <summary>
	/// Like CheckIfPlayerExists, the new id goes under the literal key "id".
	/// </summary>
	public void SendNewAdvertisingID(string iNewID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{
		Hashtable requestToUpdateAdvID = new Hashtable();
		requestToUpdateAdvID["id"] = iNewID;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_update_advertising_id;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL,
			requestToUpdateAdvID, 
			ConnectionType.POST,
			iSenderID);
	}
	
	/// <summary>
	/// The ad type string is sent under GHConst.field_evtazo_ad_type to the ad reward action.
	/// </summary>
	public void EvtaZoAdsAccepted(string iAdsType, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{	
        Hashtable adRewardRequest = new Hashtable();
		adRewardRequest[GHConst.field_evtazo_ad_type] = iAdsType;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_ad_reward;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL,
			adRewardRequest, 
			ConnectionType.POST,
			iSenderID);
	}
	
	public void RewardMessageRead(string iRewardType, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{	
        Hashtable rewardReadRequest = new Hashtable();
		// Reuses the same ad type field key as the ad reward request, but posts to the reward read
		// action with the reward type as its value.
		rewardReadRequest[GHConst.field_evtazo_ad_type] = iRewardType;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_reward_read;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL,
			rewardReadRequest, 
			ConnectionType.POST,
			iSenderID);
	}
	
	#endregion
	
	/// <summary>
	/// Shorthand for the query string with force refresh turned off.
	/// </summary>
	private string GetUrlParamString()
	{
		return GetUrlParamString(false);	
	}
	
	/// <summary>
	/// Builds the query string that OpenGHURLEnum appends to every URL unless told not to; the
	/// result starts with "?", so it assumes the URL has no query of its own.
	/// </summary>
	private string GetUrlParamString(bool iNeedToForceRefresh)
	{
		// Each value is lower-cased, so true becomes "true" rather than "True". The dummy
		// parameter carries Time.time, which changes from frame to frame, so repeated requests for
		// one path differ in URL.
		return "?" + GHConst.link_param_device_type + GameModel.deviceType.ToString().ToLower() + "&" + GHConst.link_param_version + GameModel.appVersion.ToLower()  + "&" + GHConst.link_param_force_refresh + iNeedToForceRefresh.ToString().ToLower() + "&dummy=" + Time.time;
	}	
	
	#region shared server actions
	
	public void GetServerTime(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{	
		// GET to the server time action with no body and a null sender id.
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_get_server_time;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null,
			ConnectionType.GET, 
			null);
	}
	#endregion
	
	#region daily actions
	
	public void GetLeagueInfo(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{	
		// GET to the league info action, with no body and a null sender id.
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_get_league_info;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null,
			ConnectionType.GET, 
			null);
	}
	
	
	#endregion
	
	#region objectives
	
	/// <summary>
	/// The objective id goes under the objective id field and is posted to the collect action; the
	/// caller chooses the sender id.
	/// </summary>
	public void CollectCurrentObjective(int iCollectObjective, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{	
		Hashtable collectObjRequest = new Hashtable();
		collectObjRequest[GHConst.field_objective_id] = iCollectObjective;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_collect_current_objective;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			collectObjRequest,
			ConnectionType.POST,
			iSenderID);
	}
	
	/// <summary>
	/// Same body shape as CollectCurrentObjective, posted to the skip action instead.
	/// </summary>
	public void SkipCurrentObjective(int iSkipObjective, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{	
		Hashtable skipObjRequest = new Hashtable();
		skipObjRequest[GHConst.field_objective_id] = iSkipObjective;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_skip_current_objective;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			skipObjRequest,
			ConnectionType.POST,
			iSenderID);
	}
	
	/// <summary>
	/// GET with no body and a null sender id.
	/// </summary>
	public void GetCurrentObjectives(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{	
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_get_current_objectives;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null,
			ConnectionType.GET, 
			null);
	}
	
	/// <summary>
	/// Same objective id field as the current-objective calls, posted to the daily collect action.
	/// </summary>
	public void CollectDailyObjective(int iObjective, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{	
		Hashtable collectDailyRequest = new Hashtable();
		collectDailyRequest[GHConst.field_objective_id] = iObjective;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_collect_daily_objective;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			collectDailyRequest,
			ConnectionType.POST,
			iSenderID);
	}
	
	public void CollectADailyDiamond(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable collectDailyDiamondRequest = new Hashtable();
		// The amount is fixed at 1 and no caller value is used.
		collectDailyDiamondRequest[GHConst.field_diamonds] = 1;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_collect_daily_diamond;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			collectDailyDiamondRequest,
			ConnectionType.POST,
			null);
	}
	
	#endregion
	
	#region race actions
	
	public void NotifyLobbyRaceStart(string roomID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{	
		// The URL is lobby URL + lobby_Status + "/" + room id + "/start", so room "42" gives
		// ".../42/start"; the request is a GET with no body.
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.lobby_Status + "/" + roomID + "/start";
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null,
			ConnectionType.GET, 
			null);
	}
	
	public void NotifyLobbyRaceEnd(string roomID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{	
		// Same path shape as NotifyLobbyRaceStart but ending in "/finish".
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.lobby_Status + "/" + roomID + "/finish";
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null,
			ConnectionType.GET, 
			null);
	}
	
	#endregion
	
	#region iap receipt validation
	
	/// <summary>
	/// The receipt, product id, user id, data, signature and testing flag are posted as one JSON
	/// object; the Android and Amazon methods build the same body and differ only in the action
	/// path.
	/// </summary>
	public void VerifyReceiptIOS(string iRecipt, string iProductID, string iUserID, string iData, string iSignature, int iTesting, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{	
		Hashtable  verifyReceiptRequest = new Hashtable();
		verifyReceiptRequest[GHConst.field_receipt] = iRecipt;		
		verifyReceiptRequest[GHConst.field_product_id] = iProductID;
		verifyReceiptRequest[GHConst.field_user_id] = iUserID;
		verifyReceiptRequest[GHConst.field_data] = iData;
		verifyReceiptRequest[GHConst.field_signature] = iSignature;
		// iTesting is an int, so it is serialized as a JSON number rather than a JSON boolean.
		verifyReceiptRequest[GHConst.field_testing] = iTesting;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_verify_iap_ios;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			verifyReceiptRequest,
			ConnectionType.POST, 
			iSenderID);
	}
	
	/// <summary>
	/// Same body as VerifyReceiptIOS, posted to the Android verification action.
	/// </summary>
	public void VerifyReceiptAndroid(string iRecipt, string iProductID, string iUserID, string iData, string iSignature, int iTesting, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{	
		Hashtable  verifyReceiptRequest = new Hashtable();
		verifyReceiptRequest[GHConst.field_receipt] = iRecipt;		
		verifyReceiptRequest[GHConst.field_product_id] = iProductID;
		verifyReceiptRequest[GHConst.field_user_id] = iUserID;
        verifyReceiptRequest[GHConst.field_data] = iData;
		verifyReceiptRequest[GHConst.field_signature] = iSignature;
		verifyReceiptRequest[GHConst.field_testing] = iTesting;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_verify_iap_android;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			verifyReceiptRequest,
			ConnectionType.POST, 
			iSenderID);
	}
	
	/// <summary>
	/// Same body as VerifyReceiptIOS, posted to the Amazon verification action.
	/// </summary>
	public void VerifyReceiptAmazon(string iRecipt, string iProductID, string iUserID, string iData, string iSignature, int iTesting, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{	
		Hashtable  verifyReceiptRequest = new Hashtable();
		verifyReceiptRequest[GHConst.field_receipt] = iRecipt;		
		verifyReceiptRequest[GHConst.field_product_id] = iProductID;
		verifyReceiptRequest[GHConst.field_user_id] = iUserID;
		verifyReceiptRequest[GHConst.field_data] = iData;
		verifyReceiptRequest[GHConst.field_signature] = iSignature;
		verifyReceiptRequest[GHConst.field_testing] = iTesting;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_verify_iap_amazon;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			verifyReceiptRequest, 
			ConnectionType.POST, 
			iSenderID);
	}
	
	#endregion
	
	#region coop

	public void JoinRoom(string verificationCode, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable requestJoinData = new Hashtable();
		// The verification code is the only body field; the sender id is null.
		requestJoinData[GHConst.field_verification_code] = verificationCode;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_join_race;
		
		// Writes the full action URL to the Unity console before the request starts.
		print ("actionRequestURL:" + actionRequestURL);
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			requestJoinData,
			ConnectionType.POST,
			null);
	}
	
	public void LeaveRace(string iRoomID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// action_race, the room id and action_leave_race are joined with no separator added here,
		// so any "/" between them has to come from the GHConst values.
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_race + iRoomID + GHConst.action_leave_race;
	
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null, 
			ConnectionType.POST,
			null);
	}
	
	public void GetGameRoomInfo(string iGameID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// Shares the lobby_Status prefix with the race start and finish notices but adds nothing
		// after the game id, and reads with GET.
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.lobby_Status + "/" + iGameID;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null, 
			ConnectionType.GET,
			null);
	}
	
	#region VS actions
	
	public void GameInvite(string iLoginName, string iRaceID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{
		string senderId = iSenderID.ToString();
		Hashtable inviteFormData = new Hashtable();
		inviteFormData[GHConst.field_login_name] = iLoginName;
		inviteFormData[GHConst.field_race_id] = iRaceID;
		// The path is written inline rather than taken from GHConst; the body carries the
		// invitee's login name and the race id.
		string actionRequestURL = GameModel.GetLobbyURL() + "/actions/race_invite";
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			inviteFormData, 
			ConnectionType.POST, 
			iSenderID);
	}
	
	public void RequestForFriendlyMatch(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// POST with no request data, so the body sent is the one-byte array from OpenGHURLEnum.
		string actionRequestURL = GameModel.GetLobbyURL() + "/actions/host_race";
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null,
			ConnectionType.POST, 
			null);
	}

	public void JoinFriendlyMatch(string iRoomID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// The room id becomes the last path segment, for example ".../actions/join_race/42".
		string actionRequestURL = GameModel.GetLobbyURL() + "/actions/join_race/" + iRoomID;
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null,
			ConnectionType.POST, 
			null);
	}	
	
	public void StartFriendlyMatch(string iRoomID, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// Inline path with the room id in the middle and "/start" after it, sent as POST with no
		// body.
		string actionRequestURL = GameModel.GetLobbyURL() + "/resources/race/" + iRoomID + "/start";
		
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			null,
			ConnectionType.POST, 
			null);
	}
	
	public void SubmitPostRaceScore(string iLoginName, int iPosition, int iTotalCoins, int iTotalDiamonds, int iKills, int iDeaths, string iRaceID, bool iIsDisconnected, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable submitPostRaceScore = new Hashtable();
		// Eight fields are posted in one body, among them the login name, finishing position,
		// coin, diamond, kill and death totals, the disconnect flag and the race id.
		submitPostRaceScore[GHConst.field_login_name] = iLoginName;
		submitPostRaceScore[GHConst.field_position] = iPosition;
		submitPostRaceScore[GHConst.field_coins] = iTotalCoins;
		submitPostRaceScore[GHConst.field_diamonds] = iTotalDiamonds;
		submitPostRaceScore[GHConst.field_kills] = iKills;
		submitPostRaceScore[GHConst.field_deaths] = iDeaths;
		submitPostRaceScore[GHConst.field_isDisconnected] = iIsDisconnected;
		submitPostRaceScore[GHConst.field_race_id] = iRaceID;
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_submit_post_race_score;
		
		// Sent as PUT through the override header, although WWW itself still performs a POST.
		OpenGHURL(
			iConnectionSuccessfulHandler, 
			iConnectionFailedHandler, 
			actionRequestURL, 
			submitPostRaceScore,
			ConnectionType.PUT,
			null);	
	}
	#endregion VS actions
	
	#endregion
	
	#region player account actions
	
	/// <summary>
	/// Creates an account from the device alone: the only body field is the device identifier,
	/// posted to the same player info path that other methods read with GET.
	/// </summary>
	public void CreatePlayerAccount(float bufferRetryDelay, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_get_player_info;
		Hashtable createAccountFormData = new Hashtable();
		// Dashes are removed from the device identifier, so "ab-cd-12" is sent as "abcd12".
		createAccountFormData[GHConst.field_device] = SystemInfo.deviceUniqueIdentifier.Replace("-",string.Empty);
		
		// A positive delay routes through OpenGHURL_Delayed; zero or a negative value sends at
		// once.
		if(bufferRetryDelay>0)
		{
			OpenGHURL_Delayed(bufferRetryDelay, iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.POST,null);	
		}
		else
		{
			OpenGHURL(iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.POST,null);	
		}
	}
	
	public void CreateNewPlayerAccount(float bufferRetryDelay, string password, string email, string username, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// Posts device, password and login name together to the email/password update action.
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.client_Update_Email_Password;
		Hashtable createAccountFormData = new Hashtable();
		createAccountFormData[GHConst.field_device] = SystemInfo.deviceUniqueIdentifier.Replace("-",string.Empty);
		createAccountFormData[GHConst.field_password] = password;
		createAccountFormData[GHConst.field_login_name] = username;
		// A null email leaves the email key out of the body entirely, while an empty string is
		// still sent as "".
		if (email != null)
		{
			createAccountFormData[GHConst.field_email] = email;
		}
		if(bufferRetryDelay>0)
		{
			OpenGHURL_Delayed(bufferRetryDelay, iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.POST,null);	
		}
		else
		{
			OpenGHURL(iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.POST,null);	
		}
	}
	
	public void RegisterUserAccount(float bufferRetryDelay, string password, string email, string username, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// Unlike CreateNewPlayerAccount, no device field is added, so only password, login name
		// and the optional email are sent.
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.client_Register;
		Hashtable createAccountFormData = new Hashtable();		
		createAccountFormData[GHConst.field_password] = password;
		createAccountFormData[GHConst.field_login_name] = username;
		if (email != null)
		{
			createAccountFormData[GHConst.field_email] = email;
		}
		if(bufferRetryDelay>0)
		{
			OpenGHURL_Delayed(bufferRetryDelay, iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.POST,null);	
		}
		else
		{
			OpenGHURL(iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.POST,null);	
		}
		
		// This log line runs as soon as the request has been started or scheduled, before any
		// reply arrives.
		Debug.Log("Calling register end point");
	}
	
	public void LoginUserAccount(float bufferRetryDelay, string password, string username, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.client_Relogin;
		Hashtable relogFormData = new Hashtable();		
		// The login name and password use the literal keys "login_name" and "password" instead of
		// GHConst fields.
		relogFormData["login_name"] = username;
		relogFormData["password"] = password;
		
		if(bufferRetryDelay>0)
		{
			OpenGHURL_Delayed(bufferRetryDelay, iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, relogFormData, ConnectionType.POST,null);	
		}
		else
		{
			OpenGHURL(iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, relogFormData, ConnectionType.POST,null);	
		}
	}
	
	public void UpdateUserPassword(float bufferRetryDelay, string newPassword, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSender)
	{
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.client_Update_Password;
		Hashtable createAccountFormData = new Hashtable();		
		createAccountFormData["new_password"] = newPassword;
		// Sends the new password as PUT with the caller's sender id; it is always sent
		// immediately.
		OpenGHURL(iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.PUT, iSender);	
	}
	
	public void UpdateUserEmail(float bufferRetryDelay, string email, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.client_Update_Email;
		Hashtable createAccountFormData = new Hashtable();		
		createAccountFormData["email"] = email;
		// Sends the email under the literal key "email" as PUT, with a null sender id.
		OpenGHURL(iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.PUT,null);	
	}
	
	public void UpdateLoginName(string iLoginName, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.client_Update_LoginName;
		Hashtable createAccountFormData = new Hashtable();
		createAccountFormData[GHConst.field_login_name] = iLoginName;
		// The new login name is both the body field and the sender id returned to the handlers.
		OpenGHURL(iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.PUT, iLoginName);	
	}
	
	#endregion	
	
	#region in game message/ friends action
	
	public void WaitForMessages(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// The coroutine yields until WWW finishes, however long the server takes to answer;
		// nothing here issues the request again after a reply, so receiving further messages takes
		// another call.
		string actionRequestURL = GameModel.GetLobbyURL() +  "/longpoll/resources/message";
	
		OpenGHURL(iConnectionSuccessfulHandler, 
				iConnectionFailedHandler, 
				actionRequestURL, 
				null, 
				ConnectionType.GET,
				null);
	}
	
	public void SendChatMessage(string to, string iMessage, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{
		Hashtable chatMessageData = new Hashtable();
		// Hashtable.Add is used here instead of the indexer, so it throws if the two GHConst keys
		// are equal.
		chatMessageData.Add(GHConst.field_message, iMessage);
		chatMessageData.Add(GHConst.field_login_name, to);
		string actionRequestURL = GameModel.GetLobbyURL() + "/actions/send_chat_message";
	
		OpenGHURL(iConnectionSuccessfulHandler, 
				iConnectionFailedHandler, 
				actionRequestURL, 
				chatMessageData, 
				ConnectionType.POST,
				iSenderID);
	}

	public void SendFriendRequest(string iLoginName, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable friendRequestData = new Hashtable();
		// The recipient goes under the literal "login_name" key.
		friendRequestData.Add("login_name", iLoginName);
		string actionRequestURL = GameModel.GetLobbyURL() + "/actions/friend_request";
		OpenGHURL(iConnectionSuccessfulHandler, 
				iConnectionFailedHandler, 
				actionRequestURL, 
				friendRequestData, 
				ConnectionType.POST,
				null);		
	}	
	
	public void ModifyFriendRequest(string iLoginName, string action, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{
		Hashtable friendRequestData = new Hashtable();
		friendRequestData.Add("login_name", iLoginName);
		// The action string is passed through as given under the literal key "action"; its allowed
		// values are not checked here.
		friendRequestData.Add("action", action);
		string actionRequestURL = GameModel.GetLobbyURL() + "/actions/modify_friend_request";
		OpenGHURL(iConnectionSuccessfulHandler, 
				iConnectionFailedHandler, 
				actionRequestURL, 
				friendRequestData, 
				ConnectionType.POST,
				iSenderID);		
	}
	
	/// <summary>
	/// Only this request lets the caller set the force-refresh query value; all other requests send
	/// it as false.
	/// </summary>
	public void GetFriendsList(bool iForceRefresh, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{	
		string actionRequestURL = GameModel.GetLobbyURL() + "/resources/friends";		
		OpenGHURL(iForceRefresh, iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, null, ConnectionType.GET, null);
	}
	
	public void GetUnreadNotifications(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{	
            // Starts from the current server time and uses the save file's lastSavedTime instead
            // whenever a save file exists.
            DateTime lastSavedTime = ServerVarsModel.instance.GetCurrentServerTime();
            PlayerSaveFile saveFile = GameModel.instance.GetCurrentSaveFile();
            if (saveFile != null)
            {
                lastSavedTime = saveFile.lastSavedTime;
            }
            // Converts the time to whole seconds since 1970-01-01; for example 1970-01-02 00:00:00
            // gives 86400, and the cast to int drops any fractional second.
            int unixShifted = (int)(lastSavedTime - new DateTime(1970, 1, 1)).TotalSeconds;
            
		// The timestamp goes into the URL as a since query parameter, so this URL already holds a
		// query string.
		string actionRequestURL = GameModel.GetLobbyURL() + "/resources/unread_notifications?since=" + unixShifted;		
		// The first argument false stops OpenGHURLEnum from appending the usual query string,
		// which would otherwise add a second "?" after the since parameter.
		OpenGHURL(false, false, iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, null, ConnectionType.GET, null);
	}
		
	public void IgnorePlayer(string iLoginName, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		Hashtable ignorePlayerData = new Hashtable();
		ignorePlayerData.Add("login_name", iLoginName);
		// Posts the login name under the literal "login_name" key to the ignore action, with a
		// null sender id.
		string actionRequestURL = GameModel.GetLobbyURL() + "/actions/ignore_friend";
		OpenGHURL(iConnectionSuccessfulHandler, 
				iConnectionFailedHandler, 
				actionRequestURL, 
				ignorePlayerData, 
				ConnectionType.POST,
				null);		
	}
	
	#endregion
	
	#region facebook
	
	public void FaceBookLogin(float bufferRetryDelay, string facebook_id, string facebook_token, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// A null token or one of at most one character fails at once: the failure handler is
		// invoked synchronously with code "unknown", and no request is sent.
		if (facebook_token == null || facebook_token.Length <= 1)
		{
			iConnectionFailedHandler("unknown",
				"Facebook session is invalid",
				null,
				null
				);
		}
		else
		{
			// Only the Facebook id and token are sent; the delay rule is the same as for the other
			// login calls.
			string actionRequestURL = GameModel.GetLobbyURL() + GHConst.client_Facebook_Relogin;
			Hashtable relogFormData = new Hashtable();		
			relogFormData[GHConst.field_facebook_id] = facebook_id;
			relogFormData[GHConst.field_facebook_token] = facebook_token;
			
			if(bufferRetryDelay>0)
			{
				OpenGHURL_Delayed(bufferRetryDelay, iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, relogFormData, ConnectionType.POST,null);	
			}
			else
			{
				OpenGHURL(iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, relogFormData, ConnectionType.POST,null);	
			}
		}
	}
	
	public void FaceBookRegister(float bufferRetryDelay, string facebook_id, string username, string facebook_token, 
	                             ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// Sends the device identifier, Facebook id and token, and adds a login name only when one
		// is given.
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_player_facebook;
		Hashtable createAccountFormData = new Hashtable();
		createAccountFormData[GHConst.field_device] = SystemInfo.deviceUniqueIdentifier.Replace("-",string.Empty);
		createAccountFormData[GHConst.field_facebook_id] = facebook_id;
		createAccountFormData[GHConst.field_facebook_token] = facebook_token;
		// A null username omits the login name key, leaving the server to handle an account
		// without one.
		if (username != null)
		{
			createAccountFormData[GHConst.field_login_name] = username;
		}
		if(bufferRetryDelay>0)
		{
			OpenGHURL_Delayed(bufferRetryDelay, iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.POST,null);	
		}
		else
		{
			OpenGHURL(iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.POST,null);	
		}		
	}
	
	public void FaceBookLinkAccount(float bufferRetryDelay, string facebook_id, string username, string facebook_token, 
	                                ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// Same fields as FaceBookRegister except the device identifier, posted to the link action.
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_player_facebook_link;
		Hashtable createAccountFormData = new Hashtable();		
		createAccountFormData[GHConst.field_facebook_id] = facebook_id;
		createAccountFormData[GHConst.field_facebook_token] = facebook_token;
		if (username != null)
		{
			createAccountFormData[GHConst.field_login_name] = username;
		}
		if(bufferRetryDelay>0)
		{
			OpenGHURL_Delayed(bufferRetryDelay, iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.POST,null);	
		}
		else
		{
			OpenGHURL(iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.POST,null);	
		}		
	}
	
	public void FaceBookInviteFriends(int invites, string requestId, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
	{
		// Posts the invite count and the request id to the Facebook invites action.
		string actionRequestURL = GameModel.GetLobbyURL() + GHConst.action_facebook_invites;
		Hashtable createAccountFormData = new Hashtable();		
		createAccountFormData[GHConst.field_invites] = invites;
		createAccountFormData[GHConst.field_request_id] = requestId;
		OpenGHURL(iConnectionSuccessfulHandler, iConnectionFailedHandler, actionRequestURL, createAccountFormData, ConnectionType.POST,null);	
	}
	
	#endregion
	
	public void PingNewAppInstalled(string iMacAddress)
    {
    }
	
	#region HTTP Actions
	
	#region Open request private methods
			
	/// <summary>
	/// Default entry point used by most request methods: query parameters are appended and force
	/// refresh is false.
	/// </summary>
	private void OpenGHURL(ConnectionSuccessfulDelegate iConnectionSuccessfulHandler,
			ConnectionFailedDelegate iConnectionFailedHandler,
			string iURL,
			Hashtable iRequestData,
			ConnectionType iConnectionType,
			object iSenderID)
	{			
		OpenGHURL(true, false, iConnectionSuccessfulHandler, iConnectionFailedHandler, iURL, iRequestData, iConnectionType, iSenderID);
	}

	/// <summary>
	/// Variant that keeps the query parameters but lets the caller choose the force-refresh value.
	/// </summary>
	private void OpenGHURL(bool iForceRefresh, 
			ConnectionSuccessfulDelegate iConnectionSuccessfulHandler,
			ConnectionFailedDelegate iConnectionFailedHandler,
			string iURL,
			Hashtable iRequestData,
			ConnectionType iConnectionType,
			object iSenderID)
	{			
		OpenGHURL(true, iForceRefresh, iConnectionSuccessfulHandler, iConnectionFailedHandler, iURL, iRequestData, iConnectionType, iSenderID);
	}

    /// <summary>
    /// All overloads end here; the request runs as a coroutine on this component, so it stops if
    /// the component is destroyed or its GameObject deactivated, and then neither handler is
    /// called.
    /// </summary>
    private void OpenGHURL(
        bool iAppendUrlParam,
        bool iForceRefresh,
        ConnectionSuccessfulDelegate iConnectionSuccessfulHandler,
        ConnectionFailedDelegate iConnectionFailedHandler,
        string iURL,
        Hashtable iRequestData,
        ConnectionType iConnectionType,
        object iSenderID)
    {
        StartCoroutine(OpenGHURLEnum(
            iAppendUrlParam,
            iForceRefresh,
            iConnectionSuccessfulHandler,
            iConnectionFailedHandler,
            iURL,
            iRequestData,
            iConnectionType,
            iSenderID));
    }
	
	/// <summary>
	/// Schedules the same request after iDelay seconds; the caller's method returns before anything
	/// is sent.
	/// </summary>
	private void OpenGHURL_Delayed(float iDelay, 
			ConnectionSuccessfulDelegate iConnectionSuccessfulHandler,
			ConnectionFailedDelegate iConnectionFailedHandler,
			string iURL,
			Hashtable iRequestData,
			ConnectionType iConnectionType,
			object iSenderID)
	{			
		StartCoroutine(DelayOpenGHURL(iDelay,iConnectionSuccessfulHandler, iConnectionFailedHandler, iURL, iRequestData, iConnectionType, iSenderID));
	}
	
	/// <summary>
	/// Waits and then takes the default path, so delayed requests always get the query parameters
	/// and force refresh false.
	/// </summary>
	private IEnumerator DelayOpenGHURL(float iDelay,
			ConnectionSuccessfulDelegate iConnectionSuccessfulHandler,
			ConnectionFailedDelegate iConnectionFailedHandler,
			string iURL,
			Hashtable iRequestData,
			ConnectionType iConnectionType,
			object iSenderID)
	{
		// WaitForSeconds follows scaled time, so a Time.timeScale of 0 holds the request back
		// indefinitely.
		yield return new WaitForSeconds(iDelay);
		OpenGHURL(iConnectionSuccessfulHandler, iConnectionFailedHandler, iURL, iRequestData, iConnectionType, iSenderID);
	}
	#endregion

	/// <summary>
	/// Performs one request and reports its result. A reply counts as success only when WWW reports
	/// no error, the body is non-empty, it parses to a JSON object, and that object has no error
	/// key; every other path ends in the failure branch.
	/// </summary>
	private IEnumerator OpenGHURLEnum(
            bool iAppendUrlParam,
            bool iNeedToForceRefresh,
            ConnectionSuccessfulDelegate iConnectionSuccessfulHandler,
            ConnectionFailedDelegate iConnectionFailedHandler,
            string iURL,
			Hashtable iRequestData,
			ConnectionType iConnectionType,
			object iSenderID)
	{
		string newURL = iURL;

        if (iAppendUrlParam)
        {
            // Appends the device, version and force-refresh query string built by
            // GetUrlParamString.
            newURL += GetUrlParamString(iNeedToForceRefresh);
        }

		bool connectionFailed = false;
		string errorMessage = "No Error Message";
		// Default error values used when the reply arrives but its body is empty or cannot be
		// parsed.
		string errorCode = GHConst.ERROR_CODE_UNKNOWN;
		
		Dictionary<string, object> responseData = null;
		
		//begin headers
		Hashtable headers = new Hashtable();
        headers.Add("Content-Type", "application/json");

        string auth_token = string.Empty;

        // A process acting as the server authenticates with its connection manager's token;
        // otherwise the local player model's token is used when a player model exists.
        if (GameModel.instance.isThisServer)
        {
            auth_token = ServerLogic.instance.connectionManager.auth_token;
        }
        else if (GameModel.instance.playerModel != null)
        {
            auth_token = GameModel.instance.playerModel.auth_Token;
        }

		// The Authorization header is only added when the token has at least two characters, so an
		// empty or one-character token sends no Authorization header.
		if(auth_token!=null && auth_token.Length>1)
        {
            headers.Add("Authorization", "token " + auth_token);
        }

		// Carries the intended verb (GET, POST, PUT or HEAD) as text, because WWW performs a POST
		// whenever it is given a body.
		headers.Add("X-HTTP-Method-Override", iConnectionType.ToString());
        // The Accept header embeds GameModel.appVersion, so the version is sent both here and in
        // the query string.
        headers.Add("Accept", "application/vnd.evtazo.battlerun-v" + GameModel.appVersion + "+json");
		//end headers

        string JSONdata = string.Empty;
        if (iRequestData != null)
        {
            // MiniJSON turns the Hashtable into a JSON object string, for example {"coins":5} for
            // a single coins entry.
            JSONdata = Json.Serialize(iRequestData);
        }

        // With no request data a one-byte array holding a zero is sent, so WWW always receives a
        // body and issues a POST.
        byte[] rawData = new byte[1];
        if (iRequestData != null)
        {
            rawData = webEncode.GetBytes(JSONdata);
        }

        WWW www = new WWW(newURL, rawData, headers);	
		
        // Suspends the coroutine until the transfer finishes or fails; the handlers run later on
        // the main thread.
        yield return www;

        if (www.error == null)
        {
            // An empty body with no transport error is still treated as failure, keeping the
            // unknown error code.
            if (www.text == string.Empty)
            {
                connectionFailed = true;
				errorMessage = "www.text is empty";
            }
            else
            {
                // Deserialize yields a dictionary only for a JSON object; a top-level array or
                // invalid text yields null here, which the next check treats as failure.
                responseData = Json.Deserialize(www.text) as Dictionary<string, object>; ;
                if(responseData==null)
                {
					connectionFailed = true;
					errorMessage = "www.text cannot be parsed";
                }
				else
				{
					connectionFailed=false;
				}
            } 
        }
        else
        {
			// Transport failures log the error with the full URL and use WWW's error text as both
			// the code and the message.
			print("Server Call Failed:" + www.error + "(" + newURL + ")");
            connectionFailed = true;
			errorCode = www.error;
			errorMessage = www.error;
		}
	
		// responseData is non-null here because connectionFailed is false only after a successful
		// parse. A reply carrying the error key is failure even when the HTTP exchange succeeded.
		if (!connectionFailed && responseData.ContainsKey(GHConst.field_error_response))
		{
			// If the error entry is not a JSON object, errorDict is null and both reads below log
			// an error and return empty strings.
			Dictionary<string, object> errorDict = responseData[GHConst.field_error_response] as Dictionary<string, object>;
			errorCode = GetStringFromResponseData(GHConst.field_http_code, errorDict);
			errorMessage = GetStringFromResponseData(GHConst.field_error_message, errorDict);
			connectionFailed = true;
		}
		
		if (connectionFailed)
		{
			if (iConnectionFailedHandler!=null)
			{
				// A need-to-update code does not reach the failure handler; the update prompt is
				// shown instead. This check runs only when a failure handler was supplied.
				if(errorCode.Equals(GHConst.ERROR_CODE_NEED_TO_UPDATE))
				{
					// responseData can be null here after a transport error; the helper then
					// returns an empty string and no prompt appears, since a version needs at
					// least two characters.
					string newVersion  =  GetStringFromResponseData("latest_version",responseData);					
					if(newVersion.Length>1)
					{
						LoadingModel.instance.PromptToUpdateGame(newVersion);
					}
				}
				else
				{
					// The parsed reply is not forwarded; iResult is always null in this call.
					iConnectionFailedHandler(errorCode,errorMessage,null,iSenderID);
				}
			}
		}
		else
		{
			if (iConnectionSuccessfulHandler!=null)
			{
				// Receives the same dictionary that was parsed from the body, so the handler can
				// read it with the static helpers below.
				iConnectionSuccessfulHandler(responseData, iSenderID);
			}
		}

		// Runs after either handler has returned, since handlers are called synchronously inside
		// this coroutine.
		www.Dispose();
	}
	
	/// <summary>
	/// Fetches an image without the lobby headers, query string or JSON handling used by
	/// OpenGHURLEnum.
	/// </summary>
	public void GetWebImage(string imageURL, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{
		StartCoroutine(OpenGHWebImageURL(imageURL, iConnectionSuccessfulHandler, iConnectionFailedHandler, iSenderID));
	}
	/// <summary>
	/// On success the handler's dictionary holds the downloaded texture under the image field and
	/// true under the need-to-cache field.
	/// </summary>
	private IEnumerator OpenGHWebImageURL(string url, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler, object iSenderID)
	{		
		string newURL = url;
		Texture2D imageTexture = new Texture2D(4, 4, TextureFormat.DXT1, false);
		Dictionary<string, object> imageData = new Dictionary<string, object>();
		string errorMessage = string.Empty;
		
        WWW www = new WWW(newURL);	 
        yield return www;
		
		bool connectionFailed = false;
        // Only WWW's error is checked; the downloaded data is not inspected before the texture is
        // read from it.
        if (www.error == null)
        {
			imageTexture = www.texture;
			imageData[GHConst.field_image] = imageTexture;
			imageData[GHConst.field_needToCache] = true;
        }
		else
		{
			connectionFailed = true;
		}
		
		// Failures always report ERROR_CODE_UNKNOWN with an empty message, and WWW's error text is
		// not passed on.
		if (connectionFailed)
		{
			if (iConnectionFailedHandler!=null)
			{
				iConnectionFailedHandler(GHConst.ERROR_CODE_UNKNOWN, errorMessage, null, iSenderID);
			}
		}
		else
		{
			if (iConnectionSuccessfulHandler!=null)
			{
				iConnectionSuccessfulHandler(imageData, iSenderID);
			}
		}
	}
	
	#endregion
	
	#region Reading Response Data
	
	/// <summary>
	/// Returns false when the data is null, the key is missing, or the value does not parse; a null
	/// dictionary logs an error and then a missing-key warning.
	/// </summary>
	public static bool GetBoolFromResponseData(string iKey, Dictionary<string, object> iResponseData)
	{
        if (iResponseData == null)
        {
            Debug.LogError("response data is null for " + iKey);
        }

		bool valueToReturn = false;
		if (iResponseData!=null && iResponseData.ContainsKey(iKey))
		{
			// The value is turned into text first, so a JSON boolean true becomes "True" and the
			// string "true" stays "true"; bool.TryParse accepts both, ignoring case.
			bool.TryParse(iResponseData[iKey]+string.Empty, out valueToReturn);
		}
		else
		{
			Debug.LogWarning("Key does not exist in response data:" + iKey);
		}
		return valueToReturn;		
	}
	
	/// <summary>
	/// Returns 0 for null data, a missing key, or text that is not a whole number.
	/// </summary>
	public static int GetIntFromResponseData(string iKey, Dictionary<string, object> iResponseData)
	{
        if (iResponseData == null)
        {
            Debug.LogError("response data is null for " + iKey);
        }

		int valueToReturn = 0;
		if (iResponseData!=null && iResponseData.ContainsKey(iKey))
		{
			// MiniJSON hands numbers back as long or double; 12 becomes "12" and parses, but 3.5
			// becomes "3.5", fails int.TryParse and yields 0.
			int.TryParse(iResponseData[iKey]+string.Empty, out valueToReturn);
		}
		else
		{
			Debug.LogWarning("Key does not exist in response data:" + iKey);
		}
		return valueToReturn;		
	}
	
	/// <summary>
	/// Returns 0 for null data, a missing key, or unparseable text.
	/// </summary>
	public static float GetFloatFromResponseData(string iKey, Dictionary<string, object> iResponseData)
	{
        if (iResponseData == null)
        {
            Debug.LogError("response data is null for " + iKey);
        }

		float valueToReturn = 0;
		if (iResponseData!=null && iResponseData.ContainsKey(iKey))
		{
			// Parsing goes through the value's text form, so both a JSON number 1.5 and the string
			// "1.5" go through the same float.TryParse call, which follows the current culture.
			float.TryParse(iResponseData[iKey]+string.Empty, out valueToReturn);
		}
		else
		{
			Debug.LogWarning("Key does not exist in response data:" + iKey);
		}
		return valueToReturn;		
	}
	
	#region GetStringFromResponseData
	
	/// <summary>
	/// Shorthand that always logs a warning when the key is missing.
	/// </summary>
	public static string GetStringFromResponseData(string iKey, Dictionary<string, object> iResponseData)
	{
		return WebModel.GetStringFromResponseData(iKey, iResponseData, true);
	}
	
	/// <summary>
	/// Returns an empty string, not null, whenever the data is null or the key is missing, so
	/// callers can test Length without a null check.
	/// </summary>
	public static string GetStringFromResponseData(string iKey, Dictionary<string, object> iResponseData, bool iShowWarning)
	{
        if (iResponseData == null)
        {
            Debug.LogError("response data is null for " + iKey);
        }

		string valueToReturn = string.Empty;
		if (iResponseData != null && iResponseData.ContainsKey(iKey))
		{
			// Appending string.Empty turns a null value into "" and any other value into its
			// ToString() text, for example the long 7 into "7".
			valueToReturn = iResponseData[iKey] + string.Empty;
		}
		else
        {
			// The missing-key warning can be turned off, but a null dictionary is still logged as
			// an error above.
			if (iShowWarning)
				Debug.LogWarning("Key does not exist in response data:" + iKey);
        }
		return valueToReturn;		
	}
	
	#endregion
	
	#endregion
}
