/*
 * Runs the server side of a uLink race room: it admits players, fetches room info from the lobby,
 * waits for customization and level-generation reports, spawns player and bot characters, times
 * the race and submits each player's results before resetting the room. Progress is tracked in
 * serverState, which moves from isConnectable through isReadyForRace, isStartingRace and isRacing
 * to isEndingRace, and back to isConnectable in RestartGameRoom. The first connection starts
 * StartRaceLoadingLogic, which calls InitializeServerGame to load the stage and send the same
 * parameters to clients. The first client level report starts WaitForClientsToGenerateLevel, which
 * calls GeneratePlayers. Update starts the race at the countdown timestamp; PlayerFinish,
 * AutoCloseRace and SlowUpdate end it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class ServerLogic : uLink.MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the most recently awakened instance is the one returned by instance.
	/// </summary>
	private static ServerLogic sharedInstance;

	/// <summary>
	/// When true, EndRace starts a new race through InitializeServerGame instead of sending clients
	/// to the post-race screen.
	/// </summary>
	private bool autoRestartFlag;

	/// <summary>
	/// When true, GeneratePlayers fills the slots left up to GHConst.MAX_PLAYERS with AI characters
	/// owned by the first entry in playerList.
	/// </summary>
	public bool createBots = true;
	/// <summary>
	/// Players accepted while the room is connectable; entries are removed on disconnect, and the
	/// count is checked against maxConnections and the lobby's expected player count.
	/// </summary>
	public List<uLink.NetworkPlayer> playerList;
	/// <summary>
	/// Players whose login data carried a true flag after the login name; while this list is
	/// non-empty their levels are capped and results are reported as a friendly race.
	/// </summary>
	public List<uLink.NetworkPlayer> friendlyPlayerList { get; private set; }
	/// <summary>
	/// Every spawned character, players first and then bots; finished characters stay in it after a
	/// disconnect, so the finish count can still reach its count.
	/// </summary>
	public List<GameObject> characterList;
	/// <summary>
	/// Maps each player character's view ID to its owner; bots are not added, and ReportRaceResults
	/// uses it to reject results for a view the sender does not own.
	/// </summary>
	public Dictionary<uLink.NetworkViewID, uLink.NetworkPlayer> ViewIDList { get; private set; }
	/// <summary>
	/// Kill, death and per-kill weapon tallies are keyed by character view ID, set to zero for
	/// players in GeneratePlayers and read together by ReportRaceResultsEnum.
	/// </summary>
	public Dictionary<uLink.NetworkViewID, int> playerKills { get; private set; }
	public Dictionary<uLink.NetworkViewID, int> playerDeaths { get; private set; }
	/// <summary>
	/// Holds one WeaponID entry per kill, so a list's length equals that character's kill count
	/// when both go through IncrementPlayerKillCount.
	/// </summary>
	public Dictionary<uLink.NetworkViewID, List<WeaponID>> weaponKills { get; private set; }
	public Dictionary<uLink.NetworkPlayer, CharacterLookInfo> characterLookList;
	/// <summary>
	/// Mount per character, filled for both players and bots during GeneratePlayers.
	/// </summary>
	public Dictionary<uLink.NetworkViewID, MountID> characterMountList { get; private set; }

	public ItemHandler itemHandler;										// Logic for item spawning.
	/// <summary>
	/// Set by ServerLoadStage; GeneratePlayers takes the start position from it and Update hands
	/// its camera transforms to the camera.
	/// </summary>
	public Stage currentStage { get; private set; }
	public StageLoader stageLoader;

	public LobbyConnectionManager connectionManager;
	/// <summary>
	/// The proxy, owner and server prefabs are passed together to uLink.Network.Instantiate for
	/// each human player's character.
	/// </summary>
	public GameObject serverCharacterPrefab;
	public GameObject ownerCharacterPrefab;
	public GameObject proxyCharacterPrefab;

	/// <summary>
	/// AI counterparts of the three player prefabs, used for bots.
	/// </summary>
	public GameObject serverAICharacterPrefab;
	public GameObject ownerAICharacterPrefab;
	public GameObject proxyAICharacterPrefab;

	/// <summary>
	/// When true, uLink.Network.loginData is passed as initial data to every Instantiate call;
	/// otherwise an empty array is passed.
	/// </summary>
	public bool appendLoginData = false;


	/// <summary>
	/// View IDs in finishing order, so a character's position is the list count right after it is
	/// added.
	/// </summary>
	private List<uLink.NetworkViewID> playersHaveFinished;
	/// <summary>
	/// Players whose clients reported a generated level; cleared per race in InitializeServerGame.
	/// </summary>
	private List<uLink.NetworkPlayer> playersReportedGeneratedLevel;
	/// <summary>
	/// Login names already submitted, so SubmitPostRaceScore sends at most one result per login per
	/// race.
	/// </summary>
	private List<string> playersReportedRaceResult;

	public ServerState serverState { get; private set; }

	/// <summary>
	/// Level applied to every bot: the friendly cap in friendly races, otherwise the integer mean
	/// of all known player levels.
	/// </summary>
	public int AverageAILevel { get; private set; }

	/// <summary>
	/// Overwritten by the stage start position in GeneratePlayers, then moved by
	/// startPositionOffset before each player spawn.
	/// </summary>
	public Vector3 startPosition = new Vector3(-15.0f, -3.0f, 0.0f);
	public Vector3 startRotation = new Vector3(0.0f, 0.0f, 0.0f);
	/// <summary>
	/// With (-3,0,0) the first player spawns 3 units behind the stage start, the second 6 units,
	/// and so on.
	/// </summary>
	public Vector3 startPositionOffset = new Vector3(-3.0f, 0.0f, 0.0f);

	protected int maxConnections = 4;				// The max number of connections for the server.
	protected float timeBetweenPings = 1.0f;		// The time between "pings" (checking connection) of the client.
	protected float timeoutDelay = 10.0f;			// The time before disconnecting the client if he/she is unresponsive.
	/// <summary>
	/// Set when SlowUpdate hits maxRaceTime; it stops repeated AutoCloseRace starts and makes that
	/// coroutine skip its first wait. Reset in InitializeServerGame.
	/// </summary>
	private bool isRaceForceEnded = false;
	protected double timeStampToBeginRace = 0.0f;		// This is the amount of time that must pass before the race client/server side logic loads.
	protected double timeStampFinishedRace = 0.0f;		// Time that the last person was retired
	/// <summary>
	/// For a race that begins at network time 100, SlowUpdate force-ends it on its first tick after
	/// time 280.
	/// </summary>
	protected double maxRaceTime = 180.0f;			// Time before the race force ends. Changes with variable player race times.
	protected double maxPodiumTime = 120.0f;			// Time before the game actually closes
	protected float autoEndRaceTime = 5.0f;		// Amount of time required before the server tells the clients to end the race.
	protected float timeBeforeAutoEndCalled = 7.0f;	// Amount of time before Auto Close Race is called finishing race players

	/// <summary>
	/// Seconds StartRaceLoadingLogic waits for players when the lobby is used; without the lobby
	/// the wait is 3 seconds.
	/// </summary>
	protected float timeBeforeClosingRoom = 10.0f;

	public static ServerLogic instance
	{
		get
		{
			return sharedInstance;
		}
	}

	/// <summary>
	/// Collections are created here, before any connection callback can touch them, and the ping
	/// interval and timeout are applied to uLink's config.
	/// </summary>
	private void Awake()
	{
		sharedInstance = this;

		playerList = new List<uLink.NetworkPlayer>();
		friendlyPlayerList = new List<uLink.NetworkPlayer>();
		playersHaveFinished = new List<uLink.NetworkViewID>();
		playersReportedGeneratedLevel = new List<uLink.NetworkPlayer>();
		playersReportedRaceResult = new List<string>();
		ViewIDList = new Dictionary<uLink.NetworkViewID, uLink.NetworkPlayer>();
		playerKills = new Dictionary<uLink.NetworkViewID, int>();
		weaponKills = new Dictionary<uLink.NetworkViewID, List<WeaponID>>();
		playerDeaths = new Dictionary<uLink.NetworkViewID, int>();
		characterMountList = new Dictionary<uLink.NetworkViewID, MountID>();
		serverState = ServerState.isConnectable;

		uLink.Network.config.timeBetweenPings = timeBetweenPings;
		uLink.Network.config.timeoutDelay = timeoutDelay;
		PlayerModelServer.Reset();
	}

	/// <summary>
	/// SlowUpdate runs once a second, starting one second after Start.
	/// </summary>
	private void Start()
	{
		characterLookList = new Dictionary<uLink.NetworkPlayer, CharacterLookInfo>();
		if (itemHandler == null)
		{
			itemHandler = gameObject.GetComponent<ItemHandler>();
			if (itemHandler == null)
			{
				Debug.LogError("Item Handler has no Weapon Handler");
			}
		}
		InvokeRepeating("SlowUpdate", 1.0f, 1.0f); // this will update every slow update
	}

	/// <summary>
	/// The first frame whose network time reaches timeStampToBeginRace while starting starts every
	/// character racing; switching to isRacing keeps this block to one run per race.
	/// </summary>
	private void Update()
	{
		if (serverState == ServerState.isStartingRace && uLink.Network.time >= timeStampToBeginRace)
		{
			foreach (GameObject go in characterList)
			{
				go.GetComponent<CharacterStateOPS>().StartRacing();
			}
			serverState = ServerState.isRacing;

			// we will use camera to follow either the character we set to follow the finish line or the character we control (if not using the AI)
			Camera.mainCamera.GetComponent<CameraScript>().SetFollowTarget(characterList[0]);
			Camera.mainCamera.GetComponent<CameraScript>().SetMoveTransforms(currentStage.cameraMoveTransforms);
		}

		if (Input.GetKeyDown("5"))
		{
		}
	}

	/// <summary>
	/// Checks the two slow timeouts once a second: force-ending a race that ran past maxRaceTime,
	/// and resetting the room once the podium time after EndRace is over.
	/// </summary>
	private void SlowUpdate()
	{
		// isRaceForceEnded keeps this branch from starting another AutoCloseRace on every later
		// tick.
		if (!isRaceForceEnded && serverState == ServerState.isRacing && uLink.Network.time > timeStampToBeginRace + maxRaceTime)
		{
			isRaceForceEnded = true;
			StartCoroutine(AutoCloseRace());
		}
		else if (serverState == ServerState.isEndingRace && uLink.Network.time > timeStampFinishedRace + maxPodiumTime)
		{
			RestartGameRoom();
		}
	}

	/// <summary>
	/// Called when a character crosses the finish; unknown view IDs and repeat calls are ignored,
	/// so each character gets exactly one position, such as 3 for the third distinct finisher.
	/// </summary>
	public void PlayerFinish(uLink.NetworkViewID viewID)
	{
		if (instance.GetCharacterFromViewID(viewID) == null)
		{
			return;
		}

		if (playersHaveFinished.Contains(viewID))
		{
			return;
		}

		print("Player Finish Called :" + viewID);

		playersHaveFinished.Add(viewID);
		// The first finisher starts the auto-close countdown for everyone else.
		if (playersHaveFinished.Count == 1)
		{
			StartCoroutine(AutoCloseRace());
		}

		foreach (GameObject go in characterList)
		{
			if (go.uLinkNetworkView().viewID == viewID)
			{
				print("Server: <" + viewID + "> finished in position: " + playersHaveFinished.Count);
				// Sent to all, including the server's own copy, which is where
				// ReportRaceResultsEnum later reads serverFinishingPosition.
				go.uLinkNetworkView().RPC("GetFinishingPositionFromServer", uLink.RPCMode.All, playersHaveFinished.Count);
				break;
			}
		}
		// Ends the race at once when this finish makes every character in characterList finished.
		CheckEndRaceConditions();
	}

	/// <summary>
	/// Waits timeBeforeAutoEndCalled seconds unless the race was force-ended, tells clients to
	/// count down autoEndRaceTime, then ranks whoever has not finished and ends the race.
	/// </summary>
	protected IEnumerator AutoCloseRace()
	{
		if (!isRaceForceEnded)
		{
			yield return new WaitForSeconds(timeBeforeAutoEndCalled);
		}

		if (serverState == ServerState.isRacing)
		{
			networkView.RPC("CountdownToEndRace", uLink.RPCMode.Others, autoEndRaceTime);
			yield return new WaitForSeconds(autoEndRaceTime);
		}

		// State is checked again after each wait because CheckEndRaceConditions may already have
		// ended the race in the meantime.
		if (serverState == ServerState.isRacing)
		{
			List<GameObject> unfinishedPlayers = new List<GameObject>();
			foreach (GameObject player in characterList)
			{
				CharacterStateOPS playerState = player.GetComponent<CharacterStateOPS>();
				if (playerState.characterState != CharacterState.finishedRace)
				{
					unfinishedPlayers.Add(player);
				}
			}

			int playersLeft = unfinishedPlayers.Count;

			// Each pass picks the unfinished character with the largest x and appends it, so
			// characters farther along get better positions: x values 50, 20 and 35 are ranked 50,
			// 35, 20. Only characters with x above zero can be picked, since distance starts at 0.
			for (int i = 0; i < playersLeft; i++)
			{
				GameObject playerToRemove = null;
				float distance = 0;
				for (int j = 0; j < unfinishedPlayers.Count; j++)
				{
					if (unfinishedPlayers[j].transform.position.x > distance)
					{
						playerToRemove = unfinishedPlayers[j];
						distance = unfinishedPlayers[j].transform.position.x;
					}
				}
				if (playerToRemove != null)
				{
					playersHaveFinished.Add(playerToRemove.uLinkNetworkView().viewID);
					playerToRemove.uLinkNetworkView().RPC("GetFinishingPositionFromServer", uLink.RPCMode.All, playersHaveFinished.Count);
					unfinishedPlayers.Remove(playerToRemove);
				}
			}
			// Called even when some characters were left unranked by the loop above.
			EndRace(); // server version
		}
	}

	/// <summary>
	/// Forwards a client's item use to the ItemHandler with the sender's character view ID.
	/// </summary>
	[RPC]
	public void ServerLogicUseItem(ItemID itemID, uLink.NetworkViewID sendingCharacterViewID)
	{
		itemHandler.UseItem(itemID, sendingCharacterViewID);
	}

	/// <summary>
	/// The first report of a race starts WaitForClientsToGenerateLevel by name; later reports only
	/// add to the list it polls.
	/// </summary>
	[RPC]
	public void RPCReportLevelGenerationComplete(uLink.NetworkMessageInfo info)
	{
		playersReportedGeneratedLevel.Add(info.sender);
		print("Player <" + info.sender + "> finished generating level.");

		if (playersReportedGeneratedLevel.Count == 1)
		{
			StartCoroutine("WaitForClientsToGenerateLevel");
		}
	}

    /// <summary>
    /// Results are accepted only for an assigned view ID that maps to the sending player in
    /// ViewIDList, and only if the sender has a known login name, which is then taken from the
    /// server's table rather than from the client.
    /// </summary>
    [RPC]
	public void ReportRaceResults(uLink.NetworkViewID viewID, int coins, int diamonds, uLink.NetworkMessageInfo info)
	{
		if (viewID == uLink.NetworkViewID.unassigned)
		{
			return;
		}

		uLink.NetworkPlayer viewOwner;
		if (!ViewIDList.TryGetValue(viewID, out viewOwner) || viewOwner != info.sender)
		{
			return;
		}

		if (!PlayerModelServer.instance.loginName.ContainsKey(info.sender))
		{
			return;
		}

		string senderLoginName = PlayerModelServer.instance.loginName[info.sender];

		StartCoroutine(ReportRaceResultsEnum(viewID, senderLoginName, coins, diamonds));
	}

	/// <summary>
	/// Requires the character and all three tallies, then polls once a second for up to 10 seconds
	/// for a server-side finishing position. For example, a position that arrives after 3 seconds
	/// is used; if retries reach zero, position 4 is submitted.
	/// </summary>
	private IEnumerator ReportRaceResultsEnum(uLink.NetworkViewID viewID, string loginName, int coins, int diamonds)
	{
		GameObject character = GetCharacterFromViewID(viewID);
		if (character == null || !playerKills.ContainsKey(viewID) || !playerDeaths.ContainsKey(viewID) || !weaponKills.ContainsKey(viewID))
		{
			Debug.LogError("Unable to grab K/D info");
			yield break;
		}

		// give server a couple of seconds to correct if he/she managed to cross the finish line
		CharacterStateOPS csOPS = character.GetComponent<CharacterStateOPS>();
		int retry = 10;

		while (retry > 0 && csOPS.serverFinishingPosition == 0) // 0 is not place ranked
		{
			yield return new WaitForSeconds(1.0f);
			retry--;
		}

		int finishingPosition = csOPS.serverFinishingPosition;
		if (retry == 0)
		{
			finishingPosition = 4; // not ranked
		}

		int kills = playerKills[viewID];
		int deaths = playerDeaths[viewID];

		List<WeaponID> weapons = weaponKills[viewID];

		// Reported as a normal, not disconnected, result.
		SubmitPostRaceScore(loginName, finishingPosition, coins, diamonds, kills, weapons, deaths, false);
	}

	/// <summary>
	/// Test players are only added when the room is not lobby-managed; the look is built from the
	/// iCLI string.
	/// </summary>
	[RPC]
	public void AddTestPlayer(string iLoginName, string iDisplayName, string iLeagueName, int iPlayerLevel, string iCLI)
	{
		// test players are only accepted when the room is not managed by the lobby
		if (connectionManager.useLobby)
		{
			return;
		}

		CharacterLookInfo cli = new CharacterLookInfo(iCLI);
		PlayerModelServer.instance.AddTestPlayer(iLoginName, iDisplayName, iLeagueName, iPlayerLevel, cli);
	}

	private void uLink_OnPlayerApproval(uLink.NetworkPlayerApproval approval)
	{
		// player approval should be automatic because it is handled by lobby
		if (playerList.Count < maxConnections && connectionManager.roomState == RoomState.RoomReady || !connectionManager.useLobby)
		{
			approval.Approve();
		}
		else
		{
			approval.Deny(uLink.NetworkConnectionError.TooManyConnectedPlayers);
		}
	}

	private void uLink_OnPlayerConnected(uLink.NetworkPlayer player)
	{
		// Login data is read in order: login name string first, then the friendly boolean below,
		// so clients must write it in that order.
		string loginName = player.loginData.ReadString();
		print("Player <" + loginName + "> connected from <" + player.ipAddress + ">.");

		// hack-out: server is already full (this will be over network lag)
		if (playerList.Count > maxConnections || serverState != ServerState.isConnectable)
		{
			Debug.Log("Player <" + loginName + "> tried to connect but room is full or already started");
			uLink.Network.CloseConnection(player, true);
			return;
		}

		// check to see if the player is in the same league as the host
		bool isFriendly = player.loginData.ReadBoolean();

		if (isFriendly)
		{
			friendlyPlayerList.Add(player);
		}

		playerList.Add(player);

		// get login name and add it into playerList
		PlayerModelServer.instance.AddPlayer(loginName);

		// we need to enter approved NETWORK PLAYERS, approved ASAP so that we can send a login data through: connect variable
		PlayerModelServer.instance.AssociateNetworkPlayerToLoginName(loginName, player);
		// The first player restarts the loading coroutine by name, replacing any instance still
		// running.
		if (playerList.Count == 1)
		{
			StopCoroutine("StartRaceLoadingLogic");
			StartCoroutine("StartRaceLoadingLogic");
		}
	}

	/// <summary>
	/// With the lobby, fetches race info to learn the room ID and expected player count, and
	/// restarts the room on any error. It then waits for players, locks the room, gives
	/// customization data up to three more seconds, drops players still lacking it, and initializes
	/// the game if anyone remains.
	/// </summary>
	private IEnumerator StartRaceLoadingLogic()
	{
		int playerCount = GHConst.MAX_PLAYERS;

		//retriving roomID from the server
		if (connectionManager.useLobby)
		{
			//make sure that you check out playersCustomization Info. Send data if you have them.
			string actionRequestURL = connectionManager.lobbyURL + GHConst.lobby_Race_Info;
			Hashtable headers = new Hashtable();
			headers.Add("Authorization", "token " + connectionManager.auth_token);
			headers.Add("X-HTTP-Method-Override", ConnectionType.GET);
			headers.Add("Accept", "application/vnd.evtazo.battlerun-v" + GameModel.appVersion + "+json");
			// A one-byte body makes WWW send a POST; the override header asks the server to treat
			// it as GET.
			WWW request = new WWW(actionRequestURL, new byte[1], headers);

			yield return request;

			bool errorFound = false;
			string errorCode = string.Empty;
			string errorMessage = string.Empty;
			Dictionary<string, object> responseData = null;

			if (request.error != null)
			{
				errorMessage = request.error;
				errorFound = true;
			}
			else
			{
				responseData = Json.Deserialize(request.text) as Dictionary<string, object>;

				// An error object inside a successful response is handled like a transport error.
				if (responseData.ContainsKey(GHConst.field_error_response))
				{
					Dictionary<string, object> errorDict = responseData[GHConst.field_error_response] as Dictionary<string, object>;
					errorCode = WebModel.GetStringFromResponseData(GHConst.field_http_code, errorDict);
					errorMessage = WebModel.GetStringFromResponseData(GHConst.field_error_message, errorDict);
					errorFound = true;
				}
			}

			if (errorFound)
			{
				Debug.Log("Retrieving room info failed: (" + errorCode + ") " + errorMessage);
				RestartGameRoom();
				yield break;
			}

			if (responseData.ContainsKey("race_id"))
			{
				connectionManager.SetRoomID((string)responseData["race_id"]);
			}

			if (responseData.ContainsKey("players"))
			{
				List<object> loginNames = (responseData["players"]) as List<object>;
				// The lobby's player list sets how many connections to wait for; without the lobby
				// it stays GHConst.MAX_PLAYERS.
				playerCount = loginNames.Count;
			}
		}

		// First, let players wait a few seconds.
		// This is to allow players to load their own stuff and determine if a level has/has not loaded.
		// Once level has been determined loaded OR not, start the race (lock the room up)
		// Kick people who have not finished loading and/or are still in the room.
		// NOTE: 10 second timer is approved by the group
		float timer = timeBeforeClosingRoom;
		if (!connectionManager.useLobby)
		{
			timer = 3.0f;
		}

		// Counts down in one-second steps and exits early once the expected number of players has
		// joined; with two expected, the loop ends on the tick after the second one connects.
		while (timer > 0)
		{
			yield return new WaitForSeconds(1.0f);
			timer--;

			// if all the players have joined in the first 10 secs, we can then move on so we don't have to wait anymore
			if (playerList.Count >= playerCount)
			{
				break;
			}
		}

		// locking room up
		serverState = ServerState.isReadyForRace;

		// check to see if each player has sent their customization data. By this point they should have.
		// This is a robust retry/grace period in the event a client doesn't
		int retryCount = 3;
		// Up to three checks one second apart; each login still missing customization is requested
		// again through AddPlayer.
		while (playerList.Count > 0 && retryCount > 0)
		{
			bool finishLoading = true;
			foreach (string loginName in PlayerModelServer.instance.loginNames)
			{
				if (!PlayerModelServer.instance.playerCustomization.ContainsKey(loginName))
				{
					finishLoading = false;
					PlayerModelServer.instance.AddPlayer(loginName);
				}
			}

			if (finishLoading)
			{
				break;
			}

			yield return new WaitForSeconds(1.0f);
			retryCount--;
		}

		for (int i = playerList.Count - 1; i >= 0; i--)
		{
			string loginName = string.Empty;
			// A player with no login name is looked up under an empty string and dropped like one
			// without customization.
			if (PlayerModelServer.instance.loginName.ContainsKey(playerList[i]))
			{
				loginName = PlayerModelServer.instance.loginName[playerList[i]];
			}

			if (!PlayerModelServer.instance.playerCustomization.ContainsKey(loginName))
			{
				print("Player <" + playerList[i] + "> dropped: customization not loaded.");
				uLink.Network.CloseConnection(playerList[i], true);
			}
		}

		if (playerList.Count > 0)
		{
			print("Player customizations loaded. Initializing room...");
			InitializeServerGame();
		}
	}

	/// <summary>
	/// Removes the player and destroys only their unfinished characters, so finished characters
	/// keep counting toward CheckEndRaceConditions.
	/// </summary>
	private void uLink_OnPlayerDisconnected(uLink.NetworkPlayer player)
	{
		print("Player <" + player + "> has disconnected.");

		playerList.Remove(player);
		for (int i = characterList.Count - 1; i >= 0; i--)
		{
			if (characterList[i].uLinkNetworkView().owner == player && characterList[i].GetComponent<CharacterStateOPS>().characterState != CharacterState.finishedRace) //don't remove all the players!
			{
				Destroy(characterList[i]);
				characterList.RemoveAt(i);
			}
		}
		
		if (serverState != ServerState.isEndingRace)
		{
			networkView.RPC("RemovePlayer", uLink.RPCMode.Others, player);

			// only the disconnected player needs to report. The percentage is 0 and there are no items
			if (serverState == ServerState.isRacing)
			{
				List<WeaponID> weapons = new List<WeaponID>();
				weapons.Add(WeaponID.none);

				SubmitPostRaceScore(PlayerModelServer.instance.loginName[player], 4, 0, 0, 0, weapons, 0, true);
			}
			else
			{
				Debug.Log("Don't submit disconnect scores to database because server state is at:" + serverState);
			}
		}
		
		// Removing a character can make the finished count reach the character count and end the
		// race.
		CheckEndRaceConditions();

		// An empty room is reset so it can accept a new group.
		if (playerList.Count == 0)
		{
			RestartGameRoom();
		}
	}

	/// <summary>
	/// Polls once a second, up to 10 times, for every player to report a generated level, drops
	/// those who have not, then spawns characters.
	/// </summary>
	private IEnumerator WaitForClientsToGenerateLevel()
	{
		int retry = 10;

		while (retry > 0)
		{
			bool allPlayersLoaded = true;

			foreach (uLink.NetworkPlayer player in playerList)
			{
				if (!playersReportedGeneratedLevel.Contains(player))
				{
					allPlayersLoaded = false;
					break;
				}
			}

			if (allPlayersLoaded)
			{
				break;
			}
			
			yield return new WaitForSeconds(1.0f);
			retry--;
		}

		for (int i = playerList.Count - 1; i >= 0; i--)
		{
			if (!playersReportedGeneratedLevel.Contains(playerList[i]))
			{
				uLink.Network.CloseConnection(playerList[i], true);
				print("Player <" + playerList[i] + "> dropped: stage not loaded in time.");
			}
		}

		GeneratePlayers();
	}

	/// <summary>
	/// Spawns one character per connected player with look, attributes and names sent to clients,
	/// then adds bots for empty slots and starts the countdown to the race.
	/// </summary>
	private void GeneratePlayers()
	{
		print("Generating players...");

		Quaternion rot = Quaternion.Euler(startRotation);
		object[] loginData = appendLoginData ? (object[])uLink.Network.loginData : new object[0];

		// mass-generate players
		startPosition = currentStage.startPosition.position;
		int maxLevelCap = PlayerModel.GetMaxLevelCap();

		// In a friendly race every friendly player is spawned at the lowest level found among the
		// connected friendly players, bounded by PlayerModel.GetMaxLevelCap.
		if (friendlyPlayerList.Count > 0)
		{
			foreach (uLink.NetworkPlayer player in friendlyPlayerList)
			{
				if (player.isConnected)
				{
					string loginName = PlayerModelServer.instance.loginName[player];
					int tempLevel = PlayerModelServer.instance.playerLevel[loginName];
					if (tempLevel < maxLevelCap)
					{
						maxLevelCap = tempLevel;
					}
				}
			}
		}

		foreach (uLink.NetworkPlayer player in playerList)
		{
			if (player.isConnected)
			{
				startPosition += startPositionOffset;
				// z is forced to 0 so characters stay on the race plane whatever the stage start's
				// depth.
				startPosition.z = 0.0f;

				GameObject characterChosen = uLink.Network.Instantiate(player, proxyCharacterPrefab, ownerCharacterPrefab, serverCharacterPrefab, startPosition, rot, 0, loginData);
				characterList.Add(characterChosen);
				// Mapping the view ID to its owner here is what lets ReportRaceResults verify the
				// sender later.
				ViewIDList.Add(characterChosen.uLinkNetworkView().viewID, player);

				string loginName = PlayerModelServer.instance.loginName[player];
				string displayName = PlayerModelServer.instance.displayName[loginName];

				CharacterLookInfo tempLookInfo = PlayerModelServer.instance.playerCustomization[loginName];
				// send everyone else the updated current player's character selection and accessories
				characterList[characterList.Count - 1].uLinkNetworkView().RPC(
					"LoadCharacterLook",
					uLink.RPCMode.Others,
					tempLookInfo.baseCharacterID,
					tempLookInfo.clothID,
					tempLookInfo.headAccessoryID,
					tempLookInfo.faceAccessoryId,
					tempLookInfo.trailID,
					tempLookInfo.balloonAccessoryID,
					tempLookInfo.mountInfo.GetMountID());

				// update all the other characters to current player's stat (will need to be moved to different location)
				characterList[characterList.Count - 1].uLinkNetworkView().RPC(
					"InitializeCharacterAttributes",
					uLink.RPCMode.All,
					tempLookInfo.baseCharacterID,
					friendlyPlayerList.Contains(player) ? maxLevelCap : PlayerModelServer.instance.playerLevel[loginName]);

				// sending display name to client side
				characterList[characterList.Count - 1].uLinkNetworkView().RPC("SetDisplayAndLoginName", uLink.RPCMode.Others, displayName, loginName);

				// Tallies start at zero so kills and deaths count from this race.
				playerKills[characterChosen.uLinkNetworkView().viewID] = 0;
				weaponKills[characterChosen.uLinkNetworkView().viewID] = new List<WeaponID>();
				playerDeaths[characterChosen.uLinkNetworkView().viewID] = 0;
				characterMountList[characterChosen.uLinkNetworkView().viewID] = tempLookInfo.mountInfo.GetMountID();
			}
		}

		// Fill in the rest of the player spots with bots
		if (createBots && playerList.Count < GHConst.MAX_PLAYERS)
		{
			int emptySpots = GHConst.MAX_PLAYERS - playerList.Count;

			AverageAILevel = 0;

			if (friendlyPlayerList.Count > 0)
			{
				AverageAILevel = maxLevelCap;
			}
			else
			{
				foreach (string key in PlayerModelServer.instance.playerLevel.Keys)
				{
					AverageAILevel += PlayerModelServer.instance.playerLevel[key];
				}
				// Integer division truncates: levels 3 and 4 give an AI level of 3.
				AverageAILevel = AverageAILevel / PlayerModelServer.instance.playerLevel.Count;
				print("AI average level: " + AverageAILevel);
			}

			for (int i = 0; i < emptySpots; i++)
			{
				// Bot i spawns 3 + 3i units behind the last player's position: with that at x=4,
				// bots sit at 1, -2 and -5. All bots are owned by the first player.
				GameObject characterChosen = uLink.Network.Instantiate(playerList[0], proxyAICharacterPrefab, ownerAICharacterPrefab, serverAICharacterPrefab, startPosition + new Vector3(-3.0f - 3.0f * i, 0.0f, 0.0f), rot, 0, loginData);
				characterList.Add(characterChosen);

				CharacterLookInfo tempLookInfo;
				characterLookList.TryGetValue(playerList[0], out tempLookInfo);

				// Bot look and name are both derived from the room ID and the bot index.
				CharacterLookInfo botCLI = CustomizationModel.GetBotCharacterLookInfo(connectionManager.roomID, i);

				characterList[characterList.Count - 1].uLinkNetworkView().RPC(
					"LoadCharacterLook",
					uLink.RPCMode.Others,
					botCLI.baseCharacterID,
					botCLI.clothID,
					botCLI.headAccessoryID,
					botCLI.faceAccessoryId,
					botCLI.trailID,
					botCLI.balloonAccessoryID,
					botCLI.mountInfo.GetMountID());

				// update all the other characters to current player's stat (will need to be moved to different location)
				characterList[characterList.Count - 1].uLinkNetworkView().RPC("InitializeCharacterAttributes", uLink.RPCMode.All, botCLI.baseCharacterID, AverageAILevel);

				characterList[characterList.Count - 1].uLinkNetworkView().RPC("SetDisplayAndLoginName", uLink.RPCMode.Others, CustomizationModel.GetRandomBotName(connectionManager.roomID, i), string.Empty);
				characterMountList[characterList[characterList.Count - 1].uLinkNetworkView().viewID] = botCLI.mountInfo.GetMountID();

			}
		}

		// Network time lets server and clients share one start timestamp; Update starts racing
		// when it is reached.
		timeStampToBeginRace = uLink.Network.time + GHConst.RACE_COUNTDOWN_TIMER;   // client

		serverState = ServerState.isStartingRace;

		// Tells the lobby connection manager that the room is now racing.
		connectionManager.SetRoomState(RoomState.Racing);

		// HUD is the client side
		// If all players are now in the game.
		networkView.RPC("CountdownToRace", uLink.RPCMode.Others, timeStampToBeginRace);

		print("Race has started!");
	}

	public void RestartRace()
	{
		InitializeServerGame();
	}

	/// <summary>
	/// Clears per-race lists, picks a difficulty from the mean league value and a stage from the
	/// league mix, loads it on the server and sends the same stage, seed, length and difficulty to
	/// clients.
	/// </summary>
	public void InitializeServerGame()
	{
		playersReportedGeneratedLevel.Clear();
		playersHaveFinished.Clear();
		playersReportedRaceResult.Clear();
		isRaceForceEnded = false;

		int a = 0; // qty bronze1
		int b = 0; // qty bronze2 + 3
		int c = 0;
		float avgLeagueWeight = 0;
		LeagueID leagueID;


		foreach (KeyValuePair<string, string> kvp in PlayerModelServer.instance.leagueName)
		{
			leagueID = LeagueAndFriendsModel.GetLeagueID(kvp.Value);
			avgLeagueWeight += (int)leagueID;
			c++;

			if (leagueID == LeagueID.Bronze1)
			{
				a++;
			}

			if (leagueID == LeagueID.Bronze2 || leagueID == LeagueID.Bronze3)
			{
				b++;
			}
		}

		// With no league entries the mean stays 0 and difficulty becomes VeryEasy.
		if (c > 0)
		{
			avgLeagueWeight = avgLeagueWeight / (float)c;
		}

		StageDifficulty randomStageDifficulty = StageDifficulty.Medium;

		// Thresholds apply to the mean integer value of LeagueID: league values 2 and 6 average 4,
		// which gives Easy.
		if (avgLeagueWeight < 3)
		{
			randomStageDifficulty = StageDifficulty.VeryEasy;
		}
		else if (avgLeagueWeight < 5)
		{
			randomStageDifficulty = StageDifficulty.Easy;
		}
		else if (avgLeagueWeight < 7)
		{
			randomStageDifficulty = StageDifficulty.Medium;
		}
		else if (avgLeagueWeight < 10)
		{
			randomStageDifficulty = StageDifficulty.Hard;
		}
		else
		{
			randomStageDifficulty = StageDifficulty.VeryHard;
		}

		StageID randomStageID = StageID.MysticLand;
		float stageValue = UnityEngine.Random.value;

		// Any Bronze1 player forces MysticLand; otherwise any Bronze2 or Bronze3 player draws from
		// three stages at 35/35/30 percent, and the rest draw from six stages at about one sixth
		// each.
		if (a > 0)
		{
			randomStageID = StageID.MysticLand;
		}
		else if (b > 0)
		{
			if (stageValue <= 0.35f)
			{
				randomStageID = StageID.MagicForest;
			}
			else if (stageValue <= 0.70f)
			{
				randomStageID = StageID.SnowyMountain;
			}
			else
			{
				randomStageID = StageID.MysticLand;
			}
		}
		else
		{
			if (stageValue <= 0.1666f)
			{
				randomStageID = StageID.MysticLand;
			}
			else if (stageValue <= 0.3333f)
			{
				randomStageID = StageID.MagicForest;
			}
			else if (stageValue <= 0.5f)
			{
				randomStageID = StageID.SnowyMountain;
			}
			else if (stageValue <= 0.6666f)
			{
				randomStageID = StageID.PirateBay;
			}
            else if (stageValue <= 0.8333f)
            {
                randomStageID = StageID.ParadiceFalls;
            }
            else
            {
                randomStageID = StageID.CandyLand;
            }

            
		}

		int maxStageLength = stageLoader.GetStageLength();

		// The seed is sent to clients so every machine generates the same stage from the same
		// inputs; Range excludes Int32.MaxValue.
		int randomSeed = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);

		ServerLoadStage(
			randomStageID,
			randomSeed,
			maxStageLength,
			randomStageDifficulty);

		networkView.RPC(
			"ClientLoadRace",
			uLink.RPCMode.Others,
			randomStageID,
			randomSeed,
			maxStageLength,
			randomStageDifficulty);
	}

	/// <summary>
	/// Closes every remaining connection, releases all race resources and returns the room to
	/// connectable before re-initializing the lobby room.
	/// </summary>
	protected void RestartGameRoom()
	{
		for (int i = playerList.Count - 1; i >= 0; i--)
		{
			uLink.Network.CloseConnection(playerList[i], true);
		}
		CleanResources();

		PlayerModelServer playerModel = new PlayerModelServer();
		serverState = ServerState.isConnectable;

		connectionManager.InitializeRoom();
	}

	protected void ServerLoadStage(StageID iStageID, int iSeed, int iStageLength, StageDifficulty iStageDiff)
	{
		currentStage = stageLoader.LoadStage(iStageID, iSeed, iStageLength, iStageDiff, null);
		Debug.LogError(iStageID);
	}

	/// <summary>
	/// Ends the race once the number of finished characters reaches the number of characters; the
	/// state check keeps EndRace from running twice.
	/// </summary>
	public void CheckEndRaceConditions()
	{
		// don't want to end race twice
		if (serverState == ServerState.isEndingRace)
		{
			return;
		}

		if (playersHaveFinished.Count >= characterList.Count)
		{
			EndRace();
		}
	}

	/// <summary>
	/// Stamps timeStampFinishedRace, which SlowUpdate uses to reset the room after maxPodiumTime.
	/// </summary>
	public void EndRace()
	{
		serverState = ServerState.isEndingRace;
		timeStampFinishedRace = uLink.Network.time;

		networkView.RPC("ClientEndRace", uLink.RPCMode.Others);

		if (autoRestartFlag)
		{
			RestartRace();
		}
		else
		{
			networkView.RPC("SetClientToPostRace", uLink.RPCMode.Others);
		}
	}

	/// <summary>
	/// Destroys all network-instantiated objects and the stage, resets items and weapons, clears
	/// every player and tally collection and resets PlayerModelServer, then forces a collection and
	/// unloads unused assets.
	/// </summary>
	public void CleanResources()
	{
		uLink.Network.DestroyAll();

		if (currentStage != null)
		{
			Destroy(currentStage.gameObject);
		}

		itemHandler.ResetItems();
		WeaponHandler.ClearWeapons();

		playerList.Clear();
		friendlyPlayerList.Clear();
		characterList.Clear();
		characterLookList.Clear();
		ViewIDList.Clear();

		playerKills.Clear();
		weaponKills.Clear();
		playerDeaths.Clear();
		characterMountList.Clear();
		PlayerModelServer.Reset();

		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	public List<GameObject> GetPlayerCharacterList()
	{
		return characterList;
	}

	/// <summary>
	/// Linear search of characterList; returns null when no character has that view ID.
	/// </summary>
	public GameObject GetCharacterFromViewID(uLink.NetworkViewID characterViewID)
	{
		foreach (GameObject go in characterList)
		{
			if (go.uLinkNetworkView().viewID == characterViewID)
			{
				return go;
			}
		}
		return null;
	}

	public GameObject GetTargetCharacter(GameObject fromCharacter, bool targetCanBeBehind)
	{
		return GetTargetCharacter(fromCharacter, targetCanBeBehind, false);
	}

	/// <summary>
	/// Returns the nearest character ahead on x, skipping respawning ones unless
	/// targetRespawningCharacters is set; if none is ahead and targetCanBeBehind is set, the
	/// nearest one behind. From x=10 with others at 15 and 30 it returns 15; with others only at 2
	/// and 8 it returns 8. Characters 9000 or more units away are never chosen.
	/// </summary>
	public GameObject GetTargetCharacter(GameObject fromCharacter, bool targetCanBeBehind, bool targetRespawningCharacters)
	{
		GameObject targetCharacter = null;
		float distanceBehind = 9000f;
		bool noHitsInFront = true;

		// find everyone in from here to end
		foreach (GameObject go in characterList)
		{
			float distanceToCheck = go.transform.position.x;
			float distanceFromRayHit = fromCharacter.transform.position.x - distanceToCheck;

			// Strict comparisons exclude characters at the same x, including fromCharacter itself.
			if (distanceFromRayHit < 0.0f && distanceFromRayHit * (-1.0f) < distanceBehind)
			{
				if (targetRespawningCharacters || go.GetComponent<CharacterStateOPS>().characterState != CharacterState.respawning)
				{
					targetCharacter = go;
					distanceBehind = distanceFromRayHit * (-1.0f);
					noHitsInFront = false;
				}
			}
		}

		//if there are no good position targets in front of the character (they will target other people)
		if (noHitsInFront && targetCanBeBehind)
		{
			foreach (GameObject go in characterList)
			{
				float distanceToCheck = go.gameObject.transform.position.x;
				float distanceFromRayHit = fromCharacter.transform.position.x - distanceToCheck;

				if (distanceFromRayHit > 0 && distanceFromRayHit < distanceBehind)
				{
					if (targetRespawningCharacters || go.GetComponent<CharacterStateOPS>().characterState != CharacterState.respawning)
					{
						targetCharacter = go;
						distanceBehind = distanceFromRayHit;
						noHitsInFront = false;
					}
				}
			}
		}

		return targetCharacter;
	}

	/// <summary>
	/// Relays a camera item effect to every client, with the owner so each can tell whether it is
	/// affected.
	/// </summary>
	public void UseCameraItem(ItemID itemID, bool useOnOwner, uLink.NetworkPlayer owner)
	{
		networkView.RPC("UseItemOnCamera", uLink.RPCMode.Others, itemID, useOnOwner, owner);
	}

    /// <summary>
    /// Submits one result per login: caps coins at 40, diamonds at 5 and kills and deaths at 50,
    /// then adds the position bonus scaled by the level multiplier. For 55 coins, a bonus of 10 and
    /// a multiplier of 1.5 the total is 40 + 15 = 55.
    /// </summary>
    public void SubmitPostRaceScore(string iLoginName, int iPosition, int iCoins, int iDiamonds, int iKills, List<WeaponID> iWeapons, int iDeaths, bool iIsDisconnected)
	{
		if (playersReportedRaceResult.Contains(iLoginName))
		{
			return;
		}

		playersReportedRaceResult.Add(iLoginName);
		print("submitting score:" + iLoginName + "," + iPosition + "/" + iCoins + "/" + iKills + "/" + iDeaths);

		int playerLevel = PlayerModelServer.instance.playerLevel[iLoginName];

		// Determine bonus for position, coins, kills
		int positionBonus = PlayerModel.GetBonusCoinsAmount(iPosition);
		int coinsBonus = iCoins;							// NOTE: maximum cap to prevent hack abuse
		if (coinsBonus > 40) coinsBonus = 40;
		int diamondsBonus = iDiamonds;                      // NOTE: maximum cap to prevent hack abuse
		if (diamondsBonus > 5) diamondsBonus = 5;
		int killBonus = iKills;
		if (killBonus > 50) killBonus = 50;
		int deathCount = iDeaths;
		if (deathCount > 50) deathCount = 50;

		// Calculate final stat values
		int gameCoinAmount = coinsBonus + (int)(positionBonus * PlayerModel.GetCoinMultiplier(playerLevel));
		string roomID = connectionManager.roomID;
		bool isFriendlyRace = friendlyPlayerList.Count > 0;

		//Send objectives message to all clients.
		string weaponsString = string.Empty;
		if (iWeapons == null)
		{
			weaponsString = "0,";
		}
		else
		{
			for (int i = 0; i < iWeapons.Count; i++)
			{
				weaponsString += ((int)iWeapons[i]).ToString() + ",";
			}
		}
		networkView.RPC("ReportToObjectives", uLink.RPCMode.Others, iLoginName, iPosition, coinsBonus, gameCoinAmount, killBonus, weaponsString, isFriendlyRace);

		//send results to post race score section (we still have to do it on the server for security reasons)
		WebModel.instance.SubmitPostRaceScore(iLoginName, iPosition, gameCoinAmount, diamondsBonus, killBonus, deathCount, roomID, iIsDisconnected, null, null);
	}

    /// <summary>
    /// Creates a character's entries on first use, so kills for characters without a seeded tally
    /// are still counted.
    /// </summary>
    public void IncrementPlayerKillCount(uLink.NetworkViewID viewID, WeaponID iWeapon)
	{
		if (!playerKills.ContainsKey(viewID))
		{
			playerKills[viewID] = 0;
		}
		playerKills[viewID]++;

		if (!weaponKills.ContainsKey(viewID))
		{
			weaponKills[viewID] = new List<WeaponID>();
		}
		weaponKills[viewID].Add(iWeapon);
	}

	public void IncrementPlayerDeathCount(uLink.NetworkViewID viewID)
	{
		if (!playerDeaths.ContainsKey(viewID))
		{
			playerDeaths[viewID] = 0;
		}
		playerDeaths[viewID]++;
	}

	/// <summary>
	/// Returns the parsed enum value, or null when value1 is not a defined name, letting callers
	/// test for null instead of catching a parse exception.
	/// </summary>
	public System.Object GetEnum(Type enumType, string value1)
	{
		if (System.Enum.IsDefined(enumType, value1))
		{
			return System.Enum.Parse(enumType, value1);
		}
		else
		{
			return null;
		}
	}
}
