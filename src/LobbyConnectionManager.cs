using UnityEngine;
using System.IO;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;
using uLink;
using MiniJSON;

public class LobbyConnectionManager : uLink.MonoBehaviour {
	
	// Here are what all these constants are for
	//  In the Configuration file(s):
	//		1. serverIP					- Necessary for lobby, is used for what IP clients connect to
	//		2. instance_id				- Name that is prefixed to logs
	//		3. minPort					- Internal ULINK variable to set what min port range we can use
	//		4. maxPort					- Internal ULINK variable to set what max port range we can use
	//		5. maxGamesPlayable			- The Max number of games this server can play before it shutsdown
	//		6. framesPerSeccond			- Target the server Frames Per second
	//		7. lobbyIP					- The URL of the lobby
	//		8. serverAliveTime			- The time it will wait to until the server shuts down if it doesn't receive an action
	//		9. serverRequestBufferTime	- The time before requesting the lobby to create a room again
	// In the Code:
	//		1. roomTimeoutDelay - The time to wait until checking to see if we have been abandoned
	//		2. wwwRequestTimeout - The time to give up when attempting to reach the lobby

	// The starting state of the room usually set at startup
	protected double serverStartTime                    = 0.0;

	protected int gamesPlayed                           = 0;
	protected bool dontDestroyOnLoad                    = false;
	protected int maxConnections                        = 4;

	public int minPortRange                             = 7000;
	public int maxPortRange                             = 10000;
	public int targetFrameRate                          = 60;

	protected float roomTimeoutDelay                    = 300;
	protected double serverAliveTime                    = 600;
	protected int maxGamesPlayable                      = 5;
	protected float wwwRequestTimeout                   = 30f;	// in seconds

	public int currentDedicatedPort                     = 7000;
	public string configFileName                        = "config.txt";
	private string instance_id                          = "default";
	private float serverRequestBufferTime               = 1f;
	public static System.Text.UTF8Encoding webEncode    = new System.Text.UTF8Encoding();	// For encoding call to server
	
	public string lobbyURL								= string.Empty;
	
	public bool useLobby								= true;	// By default it will read lobby info from the web
	public RoomState roomState							{ get; private set; }
	
	public bool hasConfigFile							{ get; set; }
	public string worldServerIP							{ get; set; }
	public string roomID								{ get; private set; }
	public string racePassword							{ get; private set; }	// A unique id given for this game (See RaceManager for more information)
	public string auth_token							{ get; private set; }	// A unique id for authenticating player relationships

	public bool isFriendlyMatch							{ get; private set; }	// All players are in the same room and already know what the password is

	protected string statusFilePath = string.Empty;
	
	private void Awake()
	{
		// Named by process id so several server processes on one machine keep separate status
		// files.
		statusFilePath = "battlerun." + System.Diagnostics.Process.GetCurrentProcess().Id + ".status";

		SetRoomState(RoomState.Idle);
		hasConfigFile = false;
		worldServerIP = string.Empty;
		lobbyURL = GameModel.GetLobbyURL();	
		
		uLinkTargetFrameRateFix.SetTargetFrameRate(targetFrameRate);
		
		if (dontDestroyOnLoad) 
		{
			DontDestroyOnLoad(this);
		}
	}
	
	// Use this for initialization
	private void Start () 
	{
		ReadConfigFile();
		// Taken after the config is read, so serverAliveTime in InitializeRoom is measured from
		// here.
		serverStartTime = uLink.Network.time;
		
		if (serverAliveTime > 0) 
		{
			StartCoroutine(CheckForKill());
		}
		
		InitializeRoom();

		if (useLobby)
		{
			// With the lobby the port is picked from the range and reported to the lobby as
			// udp_port; otherwise a fixed port with no password is used.
			print(uLink.Network.InitializeServer(maxConnections, minPortRange, maxPortRange));
		}
		else
		{
			print(uLink.Network.InitializeServer(maxConnections, currentDedicatedPort));
			uLink.Network.incomingPassword = string.Empty;
		}
		// Polls every second; CreateRoom only acts while Idle, so a failed lobby call that resets
		// to Idle is retried on the next tick.
		InvokeRepeating("CreatRoomEnum", 0f, 1f);
	}
	
	// If a config file exists within the server (meaning this is a dedicated server)
	// We should assign the ip/port of the global lobby and the current port we are running
	private void ReadConfigFile()
	{
		FileReader file = new FileReader();
		Dictionary<string,object> dict = file.ReadFile(configFileName);
		
		if (dict != null)
		{
			print("Got config file:" + MiniJSON.Json.Serialize(dict));
			// Each key is read unchecked; a config file lacking any of them throws here before
			// hasConfigFile is set.
			lobbyURL       =  (string)dict["lobbyIP"];
			worldServerIP = (string)dict["serverIP"];
			// A value that fails to parse leaves the out field at zero, not at its default.
			int.TryParse((string)dict["framesPerSeccond"], out targetFrameRate);

			uLinkTargetFrameRateFix.SetTargetFrameRate(targetFrameRate);

			int.TryParse((string)dict["minPort"], out minPortRange);
			int.TryParse((string)dict["maxPort"], out maxPortRange);
			
			instance_id = (string)dict["instance_id"];
			
			float bufferTime = 0.0f;
			// Concatenation turns a number, string or missing value into text, so this key alone
			// tolerates a non-string entry.
			string bufferTimeString = dict["serverRequestBufferTime"] + string.Empty;
			float.TryParse(bufferTimeString, out bufferTime);
			
			serverRequestBufferTime = bufferTime;
			
			double.TryParse((string)dict["serverAliveTime"], out serverAliveTime);
			int.TryParse((string)dict["maxGamesPlayable"], out maxGamesPlayable);
			hasConfigFile = true;
		}
		else
		{
			UnityEngine.Debug.LogError("Failed to read config file");
			KillRoom();
		}
	}
	
	// Checks to see if we are alive enough, if not it kills the server
	protected IEnumerator CheckForKill()
	{
		yield return new WaitForSeconds((float)serverAliveTime);
		
		// A room that is creating, ready or mid-game is left running; the check happens once only.
		if (roomState == RoomState.Idle)
		{
			KillRoom();
		}
	}
	
	// KillRoom can only be called if the server is a dedicated server
	// otherwise quit the application since we don't want to kill our client
	protected void KillRoom()
	{
		// Only a lobby-registered dedicated server quits; with useLobby off this does nothing.
		if (useLobby)
		{
			UnityEngine.Debug.LogError("Killing room...");
			UnityEngine.Application.Quit();
		}
	}
	
	private void OnApplicationQuit()
	{
		if (File.Exists(statusFilePath))
		{
			File.Delete(statusFilePath);
		}
	}
	
	// Used to keep calling tthe lobby to check on a state, perhaps the state was busy and we couldn't create a room.
	// This will make sure we always try to create a room until we are able to
	private void CreatRoomEnum()
	{
		StartCoroutine(CreateRoom());
	}
	
	// Creates a new room that is set public for anyone to see
	// Used from the client, this will try and create a room
	private IEnumerator CreateRoom()
	{
		if (roomState == RoomState.Idle)
		{
			// Not using the lobby,
			// lets just start the room/dedicated server
			if (!useLobby)
			{
				SetRoomState(RoomState.RoomReady);
				yield break;
			}

			SetRoomState(RoomState.CreatingRoom);
			
			Hashtable requestInfo = new Hashtable();
			requestInfo["udp_port"] = uLink.Network.listenPort;
			requestInfo["version"]  = GameModel.appVersion;
			
			// Load up the configuration file to read what ip/port we are using
			if (!hasConfigFile)
			{
				// Without a config file the local address is reported; a dedicated server reports
				// the configured public serverIP.
				requestInfo["public_ip"]   = UnityEngine.Network.player.ipAddress;
			}
			else
			{
				requestInfo["public_ip"]   = worldServerIP;
			}
			
			// Set up our request and use a WWW call, we will wait for a response inside this method
			string actionRequestURL = lobbyURL+GHConst.lobby_Create;
			
			string JSONdata = string.Empty;
			if (requestInfo != null) 
			{
				JSONdata = MiniJSON.Json.Serialize(requestInfo);
				print("sending JSON: "+JSONdata);			
			}
			
			// A one-byte body keeps WWW sending a POST even if there is no JSON.
			byte[] rawData = new byte[1];
			if (JSONdata != null)
			{
				rawData = webEncode.GetBytes(JSONdata);
			}
						
			Hashtable headers = new Hashtable();
			headers.Add("Content-Type", "application/json");
			headers.Add("Accept", "application/vnd.evtazo.battlerun-v" + GameModel.appVersion + "+json");
			
			// Started before the request so a lobby that never answers quits the server after
			// wwwRequestTimeout (30 s); stopped by name once the request returns.
			StartCoroutine("DoWWWTimeout");

			WWW www = new WWW(actionRequestURL, rawData, headers);		
			yield return www;

			StopCoroutine("DoWWWTimeout");
			
			bool errorFound = false;
			string errorCode = string.Empty;
			string errorMessage = string.Empty;

			Dictionary<string, object> responseData = null;
			
			// An error of any kind occurred     
			if (www.error != null)
			{
				errorMessage = www.error;
				errorFound = true;
			}
			else 
			{				
				// Deserialize the information sent back from request
				responseData = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
				if (responseData == null)
				{
					errorMessage = "Invalid response";
					errorFound = true;
				}
				else if (responseData.ContainsKey(GHConst.field_error_response)) 
				{
					Dictionary<string, object> errorDict =  responseData[GHConst.field_error_response] as Dictionary<string, object>; 
					errorCode = WebModel.GetStringFromResponseData(GHConst.field_http_code, errorDict); 
					errorMessage = WebModel.GetStringFromResponseData(GHConst.field_error_message, errorDict); 
					errorFound = true;                    
				}
			}

			if (errorFound)
			{
				// The state goes back to Idle so the one-second poll retries.
				UnityEngine.Debug.Log("Creating room failed:(" + errorCode + ")" + errorMessage);                                
				SetRoomState(RoomState.Idle);
				yield break;
			}
			
			// Parse the data for a 'race_password' and 'auth_token' - the server will only be created and connect to the lobby if it has both
			if (responseData.ContainsKey("race_password") && responseData.ContainsKey("auth_token"))
			{
				racePassword = (string)responseData["race_password"];
				auth_token = (string)responseData["auth_token"];
				// Clients must present the lobby-issued race password to connect to this room.
				uLink.Network.incomingPassword = racePassword;
				UnityEngine.Debug.Log("racePassword received");  
			}
			else
			{
				SetRoomState(RoomState.Idle);
				UnityEngine.Debug.Log("Server didnt return ID");
				yield break;
			}
			
			SetRoomState(RoomState.RoomReady);
			
			// Checked once after roomTimeoutDelay (300 s); an empty player list then resets the
			// room to Idle.
			StartCoroutine("CheckRoomEmpty");
		}
	}
	
	// The beginning state, this setups the server for new games.
	// If the server hits its max playable games or hits the serverAliveTime value we should kill the server
	public void InitializeRoom()
	{
		print("RoomState reset to idle.");
		SetRoomState(RoomState.Idle);
		// InitializeRoom also runs once from Start, so gamesPlayed is 1 before any game; with
		// maxGamesPlayable 5 the kill happens on the sixth reset.
		gamesPlayed++;

		double activeTime = (uLink.Network.time - serverStartTime);
		// A serverAliveTime of zero or less turns off this age limit, and also the CheckForKill
		// coroutine in Start.
		if (serverAliveTime > 0 && activeTime > serverAliveTime)
		{
			KillRoom();
		}

		if (maxGamesPlayable > 0 && gamesPlayed > maxGamesPlayable)
		{
			KillRoom();
		}
		
		// Stopped so a pending empty-room check from the previous room cannot reset the new one.
		StopCoroutine("CheckRoomEmpty");
	}
	
	// Set the state, along with it record it in a file
	public void SetRoomState(RoomState iRoomState)
	{
	   roomState = iRoomState;
	   // The whole status file is rewritten on every state change, so it always holds just the
	   // current state for outside processes to read.
	   StreamWriter tw = new StreamWriter(statusFilePath, false);
	   if (tw != null)
	   {
			tw.WriteLine(roomState);
			tw.Close();
	   }
	}
	
	public void SetRoomID(string roomID)
	{
		this.roomID = roomID;
	}
	
	// Iterate every so often and check to see if there are no people in the ServerLogic
	// we have been abandoned!
	private IEnumerator CheckRoomEmpty()
	{
		yield return new WaitForSeconds(roomTimeoutDelay);
		if (ServerLogic.instance.playerList.Count == 0)
		{
			InitializeRoom();
		}
	}	
	
	//====================< UTILITY FUNCTIONS >====================
	
	// Kills the room if the lobby doesn't answer in time
	private IEnumerator DoWWWTimeout()
	{
		yield return new WaitForSeconds(wwwRequestTimeout);						
		KillRoom();
	}	
	
}
