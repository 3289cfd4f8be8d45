/*
 * Takes the client from the main menu into a networked race. It asks WebModel for a room, polls
 * that room's info every RE_PING_WAIT seconds, and connects to the game server through uLink once
 * the info carries a public IP. lobbyState is the shared state machine: each web callback and
 * retry coroutine checks it first, so a late reply after the state has moved on is dropped. Failed
 * steps retry on a timer until a wait budget or fail count runs out, and then ClientLogic sends
 * the player to the main menu. Friendly matches add a host who starts the race, plus player
 * invites that are queued until a room ID exists.
 */
using UnityEngine;
using uLink;
using System;
using System.Collections;
using System.Collections.Generic;

public class ClientConnectionManager : uLink.MonoBehaviour {
	/// <summary>
	/// Start time last reported by the room info; DateTime.MaxValue until a countdown has been
	/// seen.
	/// </summary>
	private DateTime currentStartTime = DateTime.MaxValue;
	private string currentRoomID = string.Empty;
	private string currentRacePassword = string.Empty;
	private string currentRaceIP = string.Empty;
	private int currentRacePort = 0;
	
	/// <summary>
	/// Simulated seconds spent retrying room requests, RE_PING_WAIT added per failure. It is shared
	/// by the matchmaking, friendly-room and friendly-join retries and cleared by ResetLobbyVars.
	/// </summary>
	private float joinRoomTotalWait = 0;
	
	/// <summary>
	/// Target used when useLobby is false: ConnectToLobby skips the web lobby and connects straight
	/// here with no password.
	/// </summary>
	public string testHost = string.Empty;
	public int testPort = 7100;
	
	private const float RE_PING_WAIT = 1.6f;
	private const float JOIN_ROOM_TIME_OUT_DURATION = 25;
	
	/// <summary>
	/// Consecutive room-info failures; it resets to 0 after any response that updates the lobby UI.
	/// </summary>
	private int getGameRoomInfoFailCount = 0;
	private const int MAX_GET_ROOM_INFO_COUNT = 5;
	
	/// <summary>
	/// Allows MAX_JOIN_ULINK_GAME_COUNT - 1 retries: with 2, the first failure retries once and the
	/// second goes to the main menu.
	/// </summary>
	private const int MAX_JOIN_ULINK_GAME_COUNT = 2;
	private int joinULinkGameFailCount = 0;
	
	private LobbyRoom lobbyRoom;
	
	public static double LOBBY_COUNT_DOWN_SECONDS = 5;
	
	public bool useLobby = false;

    public LobbyState lobbyState { get; private set; }
    public bool isFriendlyMatch { get; private set; }
    public bool hasHostStarted { get; private set; }

	private bool isFriendlyMatchHost = false;
	
	/// <summary>
	/// Login names to invite once a friendly room ID arrives; entries are deduplicated on add.
	/// </summary>
	private List<string> allGameInvites = new List<string>();
	
	/// <summary>
	/// Sent with each matchmaking request; stays empty until DownloadServerValidator succeeds.
	/// </summary>
	private string currentVerificationCode = string.Empty;

    #region UnityHooks

    void Start() {	
		// The string-started validator download runs alongside the menu, so a JoinRoom issued
		// before it finishes sends an empty code.
		SetLobbyState(LobbyState.Hidden);
		StartCoroutine("DownloadServerValidator");
	}

    #endregion

    #region ServerValidator
    IEnumerator DownloadServerValidator(){
		// The time query value makes each URL different, so an HTTP cache doesn't hand back an
		// earlier copy.
		string url = GameModel.GetLobbyURL() + "/static/ServerValidator.dll" + "?dummy=" + Time.time;
		WWW www = new WWW(url);
        yield return www;
        if (www.error == null){
            try{
                // Loads the downloaded bytes as an assembly and calls the public static,
                // parameterless GetCode on its first type. Any exception is swallowed and the
                // previous code is kept.
                System.Reflection.Assembly asm = System.Reflection.Assembly.Load(www.bytes);
                System.Type ServerValidatorClass = asm.GetTypes()[0];
                System.Reflection.MethodInfo GetCodeMethod = ServerValidatorClass.GetMethod("GetCode", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                currentVerificationCode = (string)GetCodeMethod.Invoke(null, null);                
            } catch {
            }
		}
        
        yield return null;
    }
    #endregion
    
	public LobbyRoom GetLobbyRoom(){
		return lobbyRoom;
	}

    #region lobbyState
    private void SetLobbyState(LobbyState iLobbyState) {
		lobbyState = iLobbyState;
		// Hiding stops the JoinRoomSoon retry by name; the other retry coroutines re-enter methods
		// that reject a Hidden state.
		if (iLobbyState == LobbyState.Hidden) {
			this.StopCoroutine("JoinRoomSoon");
		}
	}
	#endregion
	
	#region IsFriendlyMatchHost
	public bool IsFriendlyMatchHost() {
		return isFriendlyMatchHost;
	}
	
	public void SetIsFriendlyMatchHost(bool iIsHost) {
		isFriendlyMatchHost = iIsHost;
	}
	#endregion
	
	#region ConnectToLobby
	public void ConnectToLobby(bool iIsFriendlyMatch, bool iIsHost) {
		// The reset clears isFriendlyMatch and isFriendlyMatchHost, so the arguments must be
		// stored after it.
		ResetLobbyVars();
		isFriendlyMatch = iIsFriendlyMatch;
		isFriendlyMatchHost = iIsHost;
        if (useLobby) {
			SetLobbyState(LobbyState.Idle);
			if (isFriendlyMatch) {
				// On the lobby path a friendly match always makes this client the host, whatever
				// iIsHost was, and asks for a fresh room.
				isFriendlyMatchHost = true;
				RequestForFriendlyMatchRoom();
			} else {
				JoinRoom();
			}
		}else {
			// Test path: ConnectingToGame is one of the states ConnectToGameServer accepts.
			SetLobbyState(LobbyState.ConnectingToGame);
			ConnectToGameServer(testHost, testPort, string.Empty);				
		}
		
	}

	public void ConnectToFriendlyMatch(string iRoomID) {
		// Idle is set first because JoinFriendlyMatch refuses most other states; the reset below
		// leaves lobbyState alone.
		SetLobbyState(LobbyState.Idle);
		ResetLobbyVars();
		isFriendlyMatch = true;

		JoinFriendlyMatch(iRoomID);		
	}

	public void ResetLobbyVars() {
		joinRoomTotalWait = 0;
		getGameRoomInfoFailCount = 0;
		joinULinkGameFailCount = 0;
		
		currentRoomID = string.Empty;
		currentRacePassword = string.Empty;
		currentRaceIP = string.Empty;
		currentRacePort = 0;
		isFriendlyMatchHost = false;
		isFriendlyMatch = false;
		allGameInvites.Clear();
        
        // Runs before lobbyRoom is fetched below; this works because only the true branch of
        // SetHasHostStarted touches lobbyRoom.
        SetHasHostStarted(false);
		
		// lobbyRoom is fetched from the main menu on first use and cached after that.
		if (lobbyRoom == null) {
			lobbyRoom = MenuHandler.instance.mainMenu.GetLobbyRoom();
		}
		lobbyRoom.ResetLobbyRoom();
	}
	#endregion
	
	#region JoinRoom
	public float GetJoinRoomTotalWait() {
		return joinRoomTotalWait;
	}
	
	private void JoinRoom() {
		print("joining room...");
		
		// RequestingForRoom is allowed so that the JoinRoomSoon retry can call back in.
		if (lobbyState != LobbyState.Idle && lobbyState != LobbyState.RequestingForRoom) {
			Debug.LogError("Cannot join room at state:" + lobbyState);
			return;
		}
		
		SetLobbyState(LobbyState.RequestingForRoom);
        WebModel.instance.JoinRoom(currentVerificationCode, JoinRoomSuccessfulHandler, JoinRoomFailedHandler);

    }

    private void JoinRoomSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID) {
		// A reply that arrives after the player left or the state moved on is dropped.
		if (lobbyState != LobbyState.RequestingForRoom) {
			Debug.LogError("Don'Can't join game at state:" + lobbyState);
			return;
		}
		SetLobbyState(LobbyState.InRoom);
		currentRoomID = WebModel.GetStringFromResponseData(GHConst.field_race_id, iResult);

        StartUpdatingGameRoomInfo();
    }

    private void JoinRoomFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID) {
		print("Join room failed:" + iErrorCode);
		
		// 403, 406 and 409 get their own handling first; the retry below still runs only if the
		// state is unchanged.
		HandleJoinGameErrorCode(iErrorCode);

		// fallback case
		if (lobbyState == LobbyState.RequestingForRoom) {
			joinRoomTotalWait += RE_PING_WAIT;
			// With 1.6 added per failure, 15 failures give 24.0 and keep retrying; the 16th gives
			// about 25.6 and gives up.
			if (joinRoomTotalWait > JOIN_ROOM_TIME_OUT_DURATION) {
				string message = "Failed to join room: Timed out at: " + joinRoomTotalWait + " seconds";
				Debug.LogError(message);

				ClientLogic.instance.GoToMainMenu(message);
			} else {
				StartCoroutine(JoinRoomSoon());
			}
		}
	}
	
	private IEnumerator JoinRoomSoon() {
		yield return new WaitForSeconds(RE_PING_WAIT);
		JoinRoom();
	}
	#endregion

	#region RequestForFriendlyMatchRoom
	private void RequestForFriendlyMatchRoom() {
		print("waiting for server to return room info...");

		if (lobbyState != LobbyState.Idle && lobbyState != LobbyState.RequestingForRoom && lobbyState != LobbyState.WaitingForFriendlyMatchRoom) {
			Debug.LogError("Cannot join room at state:" + lobbyState);
			return;
		}

		SetLobbyState(LobbyState.WaitingForFriendlyMatchRoom);
		WebModel.instance.RequestForFriendlyMatch(RequestForFriendlyMatchSuccessfulHandler, RequestForFriendlyMatchFailedHandler);
    }
	
	private IEnumerator RequestForFriendlyMatchRoomSoon() {
		yield return new WaitForSeconds(RE_PING_WAIT);
		RequestForFriendlyMatchRoom();
	}

    void RequestForFriendlyMatchSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        if (lobbyState != LobbyState.WaitingForFriendlyMatchRoom) {
			return;
		}
        currentRoomID = WebModel.GetStringFromResponseData(GHConst.field_race_id, iResult);

        // A room ID shorter than two characters is treated as a failure and passed, with the
        // server's message, to the failure handler.
        if (currentRoomID.Length > 1) {
			SetLobbyState(LobbyState.InRoom);
			StartUpdatingGameRoomInfo();
			// Sends invites queued by SendGameInvite before this room existed.
			ProcessGameInvites();
		} else {
			RequestForFriendlyMatchFailedHandler(GHConst.ERROR_CODE_UNKNOWN, WebModel.GetStringFromResponseData(GHConst.field_message, iResult), iResult, iSenderID);
		}
	}
	
	void RequestForFriendlyMatchFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID) {
		Debug.LogError("GH:RequestForFriendlyMatchFailedHandler(" + iErrorCode + ")" + iErrorMessage);
		
		HandleJoinGameErrorCode(iErrorCode);

		// fallback case
		if (lobbyState == LobbyState.WaitingForFriendlyMatchRoom) {
			joinRoomTotalWait += RE_PING_WAIT;
			if (joinRoomTotalWait > JOIN_ROOM_TIME_OUT_DURATION) {
				string message = "Failed to request for friendly match. Timed out at: " + joinRoomTotalWait + " seconds";
				Debug.LogError(message);

				ClientLogic.instance.GoToMainMenu(message);
			} else {
				StartCoroutine(RequestForFriendlyMatchRoomSoon());
			}
		}
	}
	#endregion
	
	#region JoinFriendlyMatch
	private void JoinFriendlyMatch(string iRoomID) {
		// JoiningFriendlyMatchRoom is allowed so that JoinFriendlyMatchSoon can retry with the
		// stored currentRoomID.
		if (lobbyState != LobbyState.Idle && lobbyState != LobbyState.WaitingForFriendlyMatchRoom && lobbyState != LobbyState.JoiningFriendlyMatchRoom) {
			Debug.LogError("Cannot join friendly match at state:" + lobbyState);
			return;
		}
		SetLobbyState(LobbyState.JoiningFriendlyMatchRoom);
		
		currentRoomID = iRoomID;
		WebModel.instance.JoinFriendlyMatch(iRoomID, JoinFriendlyMatchSuccessfulHandler, JoinFriendlyMatchFailedHandler);
	}

	void JoinFriendlyMatchSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID) {
		if (lobbyState != LobbyState.JoiningFriendlyMatchRoom) {
			Debug.LogError("Don'Can't join game at state:" + lobbyState);
			return;
		}
		SetLobbyState(LobbyState.InRoom);
		StartUpdatingGameRoomInfo();
	}
	
	void JoinFriendlyMatchFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID) {
		print("JoinFriendlyMatchFailedHandler failed:(" + iErrorCode + ")" + iErrorMessage);
		
		HandleJoinGameErrorCode(iErrorCode);
		
		// fallback case
		if (lobbyState == LobbyState.JoiningFriendlyMatchRoom) {
			// A 404 sends the player to the main menu with an alert. The timeout and retry below
			// run only if lobbyState is still JoiningFriendlyMatchRoom afterwards.
			if (iErrorCode == GHConst.ERROR_CODE_404) {
				string message = "Failed to join friendly match. Race is no longer available.";
				Debug.LogError(message);

				ClientLogic.instance.GoToMainMenu();
				MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(LocConst.BLUETOOTH_ERROR_ALERT_TITLE), 
					LocalizationModel.GetLocalizedString(LocConst.BLUETOOTH_ERROR_ALERT_BODY));
			}
			
			joinRoomTotalWait += RE_PING_WAIT;
			if (joinRoomTotalWait > JOIN_ROOM_TIME_OUT_DURATION) {
				string message = "Failed to join friendly match. Timed out at: " + joinRoomTotalWait + " seconds";
				Debug.LogError(message);

				ClientLogic.instance.GoToMainMenu(message);
			} else {
				StartCoroutine(JoinFriendlyMatchSoon());
			}
		}
	}
	
	private IEnumerator JoinFriendlyMatchSoon() {
		yield return new WaitForSeconds(RE_PING_WAIT);
		JoinFriendlyMatch(currentRoomID);
	}
	#endregion
	
	#region friendlyMatch
	public void StartFriendlyMatch() {
		// Only the host may start the race; a guest learns of the start from the room info's start
		// time.
		if (isFriendlyMatchHost) {
			WebModel.instance.StartFriendlyMatch(currentRoomID, StartFriendlyMatchSuccessfulHandler, StartFriendlyMatchFailedHandler);
		}
	}
	
	void StartFriendlyMatchSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID) {
		print("StartFriendlyMatchSuccessfulHandler success:" + MiniJSON.Json.Serialize(iResult));

        SetHasHostStarted(true);
		lobbyRoom.UpdatePreCountDownInfoLabel();
	}
	
	void StartFriendlyMatchFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID) {
		print("StartFriendlyMatchFailedHandler failed:" + iErrorCode);
		HandleJoinGameErrorCode(iErrorCode);
		// The play button is shown again so the host can retry the start.
		MenuHandler.instance.mainMenu.playButton.gameObject.SetActive(true);
	}
	#endregion
	
	#region LeaveRace
	public void DisconnectFromLobby() {
		// LeaveRace is sent before ResetLobbyVars clears currentRoomID; with no room ID only local
		// state is reset.
		if (currentRoomID != null && currentRoomID != string.Empty) {
			WebModel.instance.LeaveRace(currentRoomID, DisconnectFromLobbySuccessfulHandler, DisconnectFromLobbyFailedHandler);
		}
		
		MenuHandler.instance.mainMenu.HideLobbyRoom();
		SetLobbyState(LobbyState.Hidden);
		ResetLobbyVars();
	}
	
	void DisconnectFromLobbySuccessfulHandler(Dictionary<string, object> iResult, object iSenderID) {
        if (GameModel.isTestMode) {
			Debug.Log("DisconnectFromLobbySuccessfulHandler:" + MiniJSON.Json.Serialize(iResult));
		}
	}
	
	void DisconnectFromLobbyFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID) {
        if (GameModel.isTestMode) {
			Debug.Log("DisconnectFromLobbyFailedHandler:" + iErrorCode);
		}
	}
	#endregion

	#region GetRoomInfo
	private void StartUpdatingGameRoomInfo() {
		if (lobbyState != LobbyState.InRoom) {
			Debug.LogError("Cannot update game room info at state:" + lobbyState);
			return;
		}
		UpdateGameRoomInfo();
	}
	
	private void UpdateGameRoomInfo() {
		// ConnectingToGame is accepted here, but the success handler schedules no next poll in
		// that state, so polling stops once a connect begins.
		if (lobbyState == LobbyState.RequestingForRoom || lobbyState == LobbyState.InRoom || 
			lobbyState == LobbyState.CountingDown || lobbyState == LobbyState.ConnectingToGame) {
			WebModel.instance.GetGameRoomInfo(currentRoomID, GetGameRoomInfoSuccessfulHandler, GetGameRoomInfoFailedHandler);
		}
		
	}
	
	private IEnumerator UpdateGameRoomInfoSoonEnum() {
		yield return new WaitForSeconds(RE_PING_WAIT);
		UpdateGameRoomInfo();
	}
	
	void GetGameRoomInfoSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID) {
		bool updateLobbyRoomUI = false;
		bool connectToGame = false;
		if (lobbyState == LobbyState.InRoom) {
			// Enables the play button for the player the server names as host, if it is still
			// disabled and the race hasn't started.
			if (!MenuHandler.instance.mainMenu.isPlayButtonEnabled && !hasHostStarted && iResult.ContainsKey(GHConst.field_hosted_by_player)) {
				string hostLoginName = iResult[GHConst.field_hosted_by_player].ToString();
				if (hostLoginName == GameModel.instance.playerModel.login_Name) {
					MenuHandler.instance.mainMenu.EnablePlayButton(true);
				}
			}
			if (iResult.ContainsKey(GHConst.field_race_start_time)) {
				SetHasHostStarted(true);
				DateTime time = DateTime.MaxValue;
				// TryParse overwrites time; an unparseable value gives DateTime.MinValue.
				DateTime.TryParse((string)iResult[GHConst.field_race_start_time], out time);
				currentStartTime = time;
				SetLobbyState(LobbyState.CountingDown);
			} 
			if (iResult.ContainsKey(GHConst.field_public_ip)) {
				connectToGame = true;
			}
			updateLobbyRoomUI = true;
		} else if (lobbyState == LobbyState.CountingDown || lobbyState == LobbyState.ConnectingToGame) {
			DateTime time = DateTime.MaxValue;
			if (iResult.ContainsKey(GHConst.field_race_start_time)) {
				DateTime.TryParse((string)iResult[GHConst.field_race_start_time], out time);
			}
			if (iResult.ContainsKey(GHConst.field_public_ip)) {
				connectToGame = true;
			} else if (!time.Equals(currentStartTime)) {
				SetLobbyState(LobbyState.InRoom);
			}
			updateLobbyRoomUI = true;
		}
		

		if (updateLobbyRoomUI) {
			lobbyRoom.UpdateUIByServer(iResult);
			getGameRoomInfoFailCount = 0;
		}
		
		// The state check keeps a repeated IP in later responses from starting a second connect.
		if (connectToGame && lobbyState != LobbyState.ConnectingToGame) {
			currentRacePassword = WebModel.GetStringFromResponseData(GHConst.field_race_password, iResult);
			currentRaceIP = WebModel.GetStringFromResponseData(GHConst.field_public_ip, iResult);
			currentRacePort = WebModel.GetIntFromResponseData(GHConst.field_udp_port, iResult);
			MenuHandler.instance.statusBar.HideStatusBar();
            SetLobbyState(LobbyState.ConnectingToGame);
			
			// A zero wait still defers the connect to a coroutine step.
			ConnectingToGameServerSoon(0f);
		}
		
		// Rescheduling the poll from the success handler keeps one request in flight at a time.
		if (lobbyState == LobbyState.RequestingForRoom || lobbyState == LobbyState.InRoom || lobbyState == LobbyState.CountingDown) {
			StartCoroutine(UpdateGameRoomInfoSoonEnum());
		}
	}	

	private void SetHasHostStarted(bool iStarted) {
		// Acts only on a change, so repeated true reports from polling hide the league panel and
		// refresh the label once.
		if (hasHostStarted != iStarted) {
			hasHostStarted = iStarted;
			if (iStarted) {
				LeagueAndFriendsModel.instance.HideLeaguePanel();
				lobbyRoom.UpdatePreCountDownInfoLabel();
			}
		}
	}
	
	/// <summary>
	/// Reads currentRaceIP, currentRacePort and currentRacePassword when the wait ends, not when it
	/// is scheduled.
	/// </summary>
	private void ConnectingToGameServerSoon(float iWaitTime) {
		StartCoroutine(ConnectingToGameServerSoonEnum(iWaitTime));
	}
	
	private IEnumerator ConnectingToGameServerSoonEnum(float iWaitTime) {
		yield return new WaitForSeconds(iWaitTime);
		ConnectToGameServer(currentRaceIP, currentRacePort, currentRacePassword);
	}
	
	
	void GetGameRoomInfoFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID) {
		Debug.LogError("GetGameRoomInfoFailedHandler:(" + iErrorCode + ")" + iErrorMessage);
		// Once hidden, failures are only logged; no retry is scheduled.
		if (lobbyState == LobbyState.Hidden) {
			
		} else {
			getGameRoomInfoFailCount++;
			// The sixth consecutive failure gives up, since the check is greater than 5.
			if (getGameRoomInfoFailCount > MAX_GET_ROOM_INFO_COUNT) {
				string message = "Failed to get room info:" + iErrorCode + ", State:" + lobbyState
                    + ", try count:" + getGameRoomInfoFailCount + "/" + MAX_GET_ROOM_INFO_COUNT;
                ClientLogic.instance.GoToMainMenu(message);
                Debug.LogError(message);
			} else if (iErrorCode.Contains("404") || iErrorCode.Contains("401")) {
				Debug.LogError("Got kicked outta the room, trying to join a new one if not friendly match.");
				if (isFriendlyMatch) {
                    ClientLogic.instance.GoToMainMenu();
                } else {
					ConnectToLobby(isFriendlyMatch, isFriendlyMatchHost);
				}
			} else {
				StartCoroutine(UpdateGameRoomInfoSoonEnum());
			}
		}
	}
	#endregion
	
	#region ULink
	protected virtual void ConnectToGameServer(string host, int port, string racePassword) {
		Debug.Log("trying to connect to uLink Game. lobbyState:" + lobbyState);
		// These are the states from which a race connection may start; any other state only logs.
		if (lobbyState == LobbyState.InRoom || lobbyState == LobbyState.CountingDown || lobbyState == LobbyState.ConnectingToGame) {
            // Sent with the connect request as uLink login data: the login name, then the
            // friendly-match flag.
            var additionalInfo = new object[2];

            additionalInfo[0] = GameModel.instance.playerModel.login_Name;
            additionalInfo[1] = isFriendlyMatch;

            uLink.Network.Connect(host, port, racePassword, additionalInfo);
		} else {
			Debug.LogError("Trying to connect to game server at wrong state:" + lobbyState);
			if (lobbyState != LobbyState.ConnectedToGame && GameModel.isTestMode) {
				MenuHandler.CreateAlertPanel("Alert", "Tell Sam if now you would like to go back to main menu");
			}
		}
	}
	
	public void uLink_OnConnectedToServer() {
		Debug.Log("connected to uLink Game" + lobbyState);
		SetLobbyState(LobbyState.ConnectedToGame);
		BackgroundUpdateManager.instance.NeedToCacheMessages(true); // cache messages so that uLink messages will be processed in order
	}
	
	void uLink_OnFailedToConnect(uLink.NetworkConnectionError error) {
		string message = "Failed to connect to uLink server: " + error + ". lobby state:" + lobbyState;
		Debug.LogError(message);
		if (joinULinkGameFailCount < MAX_JOIN_ULINK_GAME_COUNT - 1) {
			joinULinkGameFailCount++;
			Debug.Log("Trying to join uLink again:" + joinULinkGameFailCount + "/" + (MAX_JOIN_ULINK_GAME_COUNT - 1));
			// This error is cleared with a disconnect before the delayed retry.
			if (error == uLink.NetworkConnectionError.AlreadyConnectedToAnotherServer) {
				Debug.LogError("For some reason, uLink thinks you're already connected to another uLink server. Disconnecting for it...");
				uLink.Network.Disconnect();
			}
			ConnectingToGameServerSoon(RE_PING_WAIT);
		} else {
            ClientLogic.instance.GoToMainMenu(message + ", count:" + joinULinkGameFailCount + "/" + MAX_JOIN_ULINK_GAME_COUNT);
        }
	}
	
	// server side disconnected
	void uLink_OnDisconnectedFromServer(uLink.NetworkDisconnection reason) {
		string message = "uLink_OnDisconnectedFromServer:" + reason.ToString();
		Debug.Log(message);
		// A disconnect while a connection is still pending is ignored, so a pending retry keeps
		// its state.
		if (lobbyState == LobbyState.ConnectingToGame) {
			
		} else {
			SetLobbyState(LobbyState.Hidden);
			ClientLogic.instance.HandleULinkDisconnectedFromServer(message, reason);
		}
	}
	#endregion

	public void RaceStarting() {
		SetLobbyState(LobbyState.Hidden);
	}
	
	public bool IsClientConnectedToRace() {
		return lobbyState == LobbyState.ConnectedToGame;
	}
	#region game invite
	public void SendGameInvite(string iLoginName) {

        // If stage bundles are missing, the download starts and this invite is dropped; the player
        // has to invite again.
        if (BundleHandler.instance.NeedToDownloadStages())
        {
        	BundleHandler.instance.DownloadAllStageBundles();

        	return;
        }

        List<SmallNotificationScript> allNotifications = SmallNotificationModel.instance.GetAllNotifications();
        // If that player already invited us, their invite is accepted instead of sending a new
        // one. The sender is matched case-insensitively on senderID2, which
        // ReceivedGameInviteHandler sets.
        for (int i = 0; i < allNotifications.Count; i++) {
        	if (allNotifications[i].senderID2.ToString().ToLower().Equals(iLoginName.ToLower())) {
        		Debug.LogError("joinging " + iLoginName + "'s game!");
        		AcceptGameInviteHandler(allNotifications[i]);
        		Destroy(allNotifications[i].gameObject);
        		return;
        	}
        }
		
        // no current game invite message is found
        if (ClientLogic.instance.clientConnectionManager.lobbyState == LobbyState.Hidden) {
        	MenuHandler.instance.mainMenu.PlayFriendMatchAsHost();
        }
        // Without a room ID the name is queued; ProcessGameInvites sends it once the friendly room
        // is created.
        if (currentRoomID == null || currentRoomID == string.Empty) {
        	if (!allGameInvites.Contains(iLoginName)) {
        		allGameInvites.Add(iLoginName);
        		Debug.Log("queuing game invite:" + iLoginName);
        	} else {
        		Debug.Log(iLoginName + " already in invited queue");
        	}
        } else {
        	Debug.Log("sending game invite:" + iLoginName + " room id:" + currentRoomID);
        	if (currentRoomID == null || currentRoomID.Length < 2) {
        		Debug.LogError("trying to send a game invite with no room id!");
        		return;
        	}
        	WebModel.instance.GameInvite(iLoginName, currentRoomID, GameInviteSuccessfulHandler, GameInviteFailedHandler, iLoginName);
        }
    }
	
	private void ProcessGameInvites() {
		// The queue is left as is here; ResetLobbyVars empties it.
		for (int i = 0; i < allGameInvites.Count; i++) {
			if (currentRoomID == null || currentRoomID.Length < 2) {
				Debug.LogError("trying to invite " + allGameInvites[i] + "without room id");
			} else {
				Debug.Log("processing game invite:" + allGameInvites[i] + " room id:" + currentRoomID);
				WebModel.instance.GameInvite(allGameInvites[i], currentRoomID, GameInviteSuccessfulHandler, GameInviteFailedHandler, allGameInvites[i]);
			}
        }
	}
	
	private void GameInviteSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID) {
		print("game invite successful:" + iSenderID + ", " + MiniJSON.Json.Serialize(iResult));
	}
	
	private void GameInviteFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID) {
		print("game invite failed (" + iErrorCode + ")" + iErrorMessage);
		HandleJoinGameErrorCode(iErrorCode);
	}
	/// <summary>
	/// Shared by all join, start and invite failures. 406 returns to the menu, 409 shows an
	/// obsolete-version alert, and 403 downloads the validator again to renew
	/// currentVerificationCode.
	/// </summary>
	private void HandleJoinGameErrorCode(string iErrorCode) {
		if (iErrorCode == "406") {
            ClientLogic.instance.GoToMainMenu();
        } else if (iErrorCode == "409") {
			MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(LocConst.OBSOLETE_VERSION_ALERT_TITLE), 
				LocalizationModel.GetLocalizedString(LocConst.OBSOLETE_VERSION_ALERT_BODY));

        } else if (iErrorCode == "403") {
			// download validator
			StartCoroutine("DownloadServerValidator");
		}
	}

    public void ReceivedGameInviteHandler(string iLoginName, string iRoomID)
    {
        Debug.Log("received game invite. State:" + lobbyState);

        // Invites are ignored once a race connect or countdown is under way, and when they come
        // from the room this client is already in.
        if ((lobbyState != LobbyState.ConnectedToGame) && (lobbyState != LobbyState.ConnectingToGame) && (lobbyState != LobbyState.CountingDown))
        {
            if (iRoomID != currentRoomID)
            {
                SoundManager.instance.PlaySound(SoundEnum.Beep1Sound);
                SmallNotificationScript smallNotificationScript = SmallNotificationModel.instance.CreateYesNoNotification(
                	AcceptGameInviteHandler, RejectGameInivteHandler, 
                	AllPlayerInfoModel.instance.GetPlayerDisplayName(iLoginName) + ":",
                	"Let's play!",
                	"game_invite",
                	iRoomID, 
                	iLoginName + "_game_invite");
                // Stores the inviter's login name so SendGameInvite can match it later.
                smallNotificationScript.senderID2 = iLoginName;
            }
            else
            {
                Debug.Log("Not accepting game invite because already in the same room");
            }
        }
        else
        {
            Debug.Log("Not accepting game invite because lobby state:" + lobbyState);
        }
    }

    private void AcceptGameInviteHandler(SmallNotificationScript iSmallNotificationScript) {
        if (BundleHandler.instance.NeedToDownloadStages())
        {
        	BundleHandler.instance.DownloadAllStageBundles();

        	return;
        }
        string loginName = iSmallNotificationScript.senderID.ToString();
        print("accepting game invite to join game:" + loginName);

        // Outside the main menu the client first returns there. PlayFriendMatchInvited then runs
        // after a 0.5 s busy spinner.
        if (ClientLogic.instance.clientState != ClientState.MainMenu) {
        	ClientLogic.instance.GoToMainMenu();
        	StartCoroutine(PlayFriendMatchInvitedSoon(loginName));
        } else {
        	MenuHandler.instance.mainMenu.PlayFriendMatchInvited(loginName);
        }
    }

	/// <summary>
	/// The parameter receives the notification's senderID string from AcceptGameInviteHandler.
	/// </summary>
	IEnumerator PlayFriendMatchInvitedSoon(string iRoomID) {

		LoadingModel.instance.ShowBusySpin(string.Empty);
		yield return new WaitForSeconds(.5f);
		LoadingModel.instance.StopBusySpin();
		MenuHandler.instance.mainMenu.PlayFriendMatchInvited(iRoomID);
	}

    private void RejectGameInivteHandler(SmallNotificationScript iSmallNotificationScript) {
		print("rejecting game invite from room id:" + iSmallNotificationScript.senderID);
	}
	#endregion
}
