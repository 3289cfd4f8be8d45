/*
 * Drives the pre-race lobby screen: four fixed player slots, a status line, a rotating tip and a
 * home button, all kept in step with the lobby state held by ClientLogic's connection manager.
 * Each frame Update reads that state, rewrites the status text when the state changes, and locks
 * the screen once a countdown or game connection starts. Server room updates arrive through
 * UpdateUIByServer, which stores the room id and start time and reconciles the slots against the
 * server's player list, filling empty slots with bots once counting down. ShowLobbyRoom must run
 * before use, since it resets every flag, slot and timer.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class LobbyRoom : MonoBehaviour
{
	//===MONO BEHAVIOUR FUNCTION===
	void Awake()
	{
		// Slot i of the array is playerN+1; all slot loops and bot filling walk it in this order.
		allPlayerIcons = new LobbyPlayerIcon[MAX_PLAYER_COUNT];
		allPlayerIcons[0] = player1;
		allPlayerIcons[1] = player2;
		allPlayerIcons[2] = player3;
		allPlayerIcons[3] = player4;
		// Saved scene positions are the layout restored by UpdateUIForHost for non-friendly
		// matches on non-iPad devices.
		player1OriginalPos = player1.transform.localPosition;
		player2OriginalPos = player2.transform.localPosition;
		player3OriginalPos = player3.transform.localPosition;
		player4OriginalPos = player4.transform.localPosition;
		debugText.gameObject.SetActive(GameModel.isTestMode);
		roomID = string.Empty;
	}
	
	void Start()
	{
		player1Button.ButtonPressedEvent += Player1Pressed;
		player2Button.ButtonPressedEvent += Player2Pressed;
		player3Button.ButtonPressedEvent += Player3Pressed;
		player4Button.ButtonPressedEvent += Player4Pressed;

		lobbyHomeButton.viewCamera = MenuHandler.instance.HUDCamera;
		player1Button.viewCamera = MenuHandler.instance.HUDCamera;
		player2Button.viewCamera = MenuHandler.instance.HUDCamera;
		player3Button.viewCamera = MenuHandler.instance.HUDCamera;
		player4Button.viewCamera = MenuHandler.instance.HUDCamera;

		loadingString = LocalizationModel.GetLocalizedString(341);
		infoText.Text = loadingString;

		// Removed again in OnDestroy so the language callback never reaches a destroyed lobby.
		PlayerModel.languageChangedDelegate += UpdateLanguage;
	}

	void OnDestroy()
	{
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}
	
	void Update()
	{
		LobbyState state = GetLobbyState();
		if(state == LobbyState.Idle)
		{
			// Recording Idle here means the first non-Idle frame differs from lastLobbyState and
			// triggers a label update.
			lastLobbyState = state;
			return;
		}
		
		ClientConnectionManager manager = ClientLogic.instance.clientConnectionManager;
		// The label is rebuilt only on a state change, so the dot animation is not restarted every
		// frame.
		if(state != lastLobbyState)
		{
			UpdatePreCountDownInfoLabel();
		}
		
		if(state == LobbyState.InRoom)
		{
			CheckIfHostNeedsToPressGo();
		}
		
		// Once counting down or connecting, the lobby can no longer be left: the home button is
		// hidden and Android back is refused.
		if(GetLobbyState() == LobbyState.CountingDown || GetLobbyState() == LobbyState.ConnectingToGame ||
		   GetLobbyState() == LobbyState.ConnectedToGame)
		{
			StopInfoText();
			
			// The flag stops the hide and timer from re-arming every frame; it is cleared only by
			// ResetLobbyRoom.
			if(lobbyHomeButton.gameObject.activeSelf && !homeButtonSetToFalseAlready)
			{
				homeButtonSetToFalseAlready = true;
				lobbyHomeButton.gameObject.SetActive(false);
				// Coroutines are stopped and started by the same string name, so this cancels an
				// earlier 20 second timer first.
				StopCoroutine("ShowHomeButtonAgainSoon");
				StartCoroutine("ShowHomeButtonAgainSoon");
			}
			
			canExitByAndroidBackButton = false;
			// StopInfoText has just emptied the label, so the loading string is written back here
			// on each such frame.
			if(infoText.text != loadingString)
			{
				infoText.Text = loadingString;
			}
		}
		
		bool debugLog = false;
		if(GameModel.isTestMode && debugLog)
		{
			string display = string.Empty;
			DateTime currentTime = ServerVarsModel.instance.GetCurrentServerTime();
			
			display += "State: " + GetLobbyState();
			display += "\nRoom ID: " + roomID;
			display += "\nCurrent Time: " + currentTime.Minute + ":" + currentTime.Second;
			display += "\nStart Time: " + startRaceTime.Minute + ":" + startRaceTime.Second;
			display += "\nactual time left: " + timeLeft;
			display += "\njoinRoomTotalWait: " + ClientLogic.instance.clientConnectionManager.GetJoinRoomTotalWait();	
			// Rounds the seconds left up for display, e.g. 4.3 seconds left shows as 5.
			display += "\nshow time: " + ((int)(timeLeft+1));
			display += "\nPlayers: (";
			for(int i=0;i<MAX_PLAYER_COUNT;++i)
			{
				display += allPlayerIcons[i].playerLoginName;
				
				if(i != MAX_PLAYER_COUNT-1)
				{
					display += ",";
				}
				else
				{
					display += ")";
				}
			}
			debugText.Text = display;
		}
		lastLobbyState = state;
	}
	
	IEnumerator ShowHomeButtonAgainSoon()
	{
		yield return new WaitForSeconds(20);
		lobbyHomeButton.gameObject.SetActive(true);
	}
	
	void CheckIfHostNeedsToPressGo()
	{
		// Runs once per room: hostShouldPressGoNow stays true until ResetLobbyRoom clears it, so
		// the prompt and pulse are not restarted.
		if(ClientLogic.instance.clientConnectionManager.IsFriendlyMatchHost() && !hostShouldPressGoNow)
		{
			int playerCounts = allCurrentPlayers.Count;
			if(playerCounts >= 2)
			{
				hostShouldPressGoNow = true;
				StopInfoText();
				// A static prompt replaces any cycling dots; StopInfoText above has already
				// stopped them.
				infoText.Text = LocalizationModel.GetLocalizedString(334);
				AnimateInfoText();
			}
		}
	}

	
	//===PUBLIC FUNCTIONS===
	public void UpdatePreCountDownInfoLabel()
	{
		ClientConnectionManager manager = ClientLogic.instance.clientConnectionManager;
		// Chooses the status message from the lobby state and, for friendly matches, from whether
		// this client hosts and whether the host has started.
		if(GetLobbyState() == LobbyState.Idle)
		{
			StartInfoText(LocalizationModel.GetLocalizedString(335));
		}
		else if(GetLobbyState() == LobbyState.InRoom)
		{
			if(ClientLogic.instance.clientConnectionManager.isFriendlyMatch)
			{
				if(ClientLogic.instance.clientConnectionManager.IsFriendlyMatchHost())
				{
					if(manager.hasHostStarted)
					{
						StartInfoText(LocalizationModel.GetLocalizedString(336));
					}
					else
					{
						// The host waiting to start gets fixed text without dots, so the cycling
						// coroutine is stopped first.
						StopInfoText();
						infoText.Text = LocalizationModel.GetLocalizedString(337);
					}
				}
				else if(manager.hasHostStarted)
				{
					StopInfoText();
					StartInfoText(LocalizationModel.GetLocalizedString(338));
				}
				else
				{
					StopInfoText();
					StartInfoText(LocalizationModel.GetLocalizedString(339));
				}
			}
			else
			{
				StartInfoText(LocalizationModel.GetLocalizedString(336));
			}
		}
		else if(GetLobbyState() == LobbyState.JoiningFriendlyMatchRoom)
		{
			StartInfoText(LocalizationModel.GetLocalizedString(340));
		}
		else if(GetLobbyState() == LobbyState.RequestingForRoom)
		{
			StartInfoText(LocalizationModel.GetLocalizedString(340));
		}
		else if(GetLobbyState() == LobbyState.WaitingForFriendlyMatchRoom)
		{
			StartInfoText(LocalizationModel.GetLocalizedString(340));
		}
	}
	
	public void ShowLobbyRoom()
	{
		// Showing and hiding the lobby is done only by moving it between on-screen and off-screen
		// positions.
		gameObject.transform.localPosition = POS_LOBBY_IN;
		foreach(LobbyPlayerIcon icon in allPlayerIcons)
		{
			icon.HideCharacter();
		}
		
		ClientLogic.instance.SetClientLobbyState();
		
		// Resetting after SetClientLobbyState lets the friendly-match and host checks in
		// ResetLobbyRoom see this session's flags.
		ResetLobbyRoom();
		
		tipsText.Text = TutorialModel.instance.GetNextTip();
		
		// The layout is chosen by match type: friendly matches use a tighter row of four.
		if(ClientLogic.instance.clientConnectionManager.isFriendlyMatch)
		{
			UpdateUIForHost(true);
		}
		else
		{
			UpdateUIForHost(false);
		}
		
		MenuHandler.instance.statusBar.ShowStatusBarInLobby();
		
		if(MountModel.instance.mountTutorial1GO != null)
		{
			Destroy(MountModel.instance.mountTutorial1GO);
		}
		
		if(MountModel.instance.mountTutorial3GO != null)
		{
			Destroy(MountModel.instance.mountTutorial3GO);
		}
	}
	
	public void ResetLobbyRoom()
	{
		botCount = 0;
		botsCreated = false;
		homeButtonSetToFalseAlready = false;
		// MaxValue leaves the start time unset until the server sends race_start_time.
		startRaceTime = DateTime.MaxValue;
		
		timeLeft = 0;

		ResetPlayerList();
		
		lobbyHomeButton.gameObject.SetActive(enableLobbyHomeButton);
		if(enableLobbyHomeButton)
		{
			GHTool.MoveIn(lobbyHomeButton.gameObject);
		}

		canExitByAndroidBackButton = true;
		StopInfoText();
		
		hostShouldPressGoNow = false;
		
		ClientConnectionManager clientConnectionManager = ClientLogic.instance.clientConnectionManager;
		if(clientConnectionManager.isFriendlyMatch)
		{
			LeagueAndFriendsModel.instance.ShowLeaguePanel();
			// In friendly matches the home button asks for confirmation before leaving.
			lobbyHomeButton.gameObject.GetComponent<HomeButtonScript>().SetNeedToDoConfirmation(true);
		}
		else
		{
			lobbyHomeButton.gameObject.GetComponent<HomeButtonScript>().SetNeedToDoConfirmation(false);
		}
		
		if(clientConnectionManager.IsFriendlyMatchHost())
		{
			// Only the friendly-match host gets the play button turned on, which is how they start
			// the race.
			MenuHandler.instance.mainMenu.EnablePlayButton(true);
		}
	}
	
	public void HideLobbyRoom()
	{
		gameObject.transform.localPosition = POS_LOBBY_OUT;
	}
	
	public void UpdateUIByServer(Dictionary<string,object> iResult)
	{
		// The server result must hold "id" and "players"; a missing key throws before the slots
		// are touched.
		roomID = iResult["id"].ToString();
		
		if(iResult.ContainsKey(GHConst.field_race_start_time))
		{
			// On a failed parse TryParse writes DateTime.MinValue, which makes timeLeft hugely
			// negative.
			DateTime.TryParse((string)iResult[GHConst.field_race_start_time], out startRaceTime);
			// Seconds from server now to race start, e.g. start 12:00:30 and server time 12:00:10
			// give 20.0.
			timeLeft = (startRaceTime - ServerVarsModel.instance.GetCurrentServerTime() ).TotalSeconds;
		}
		
		
		UpdatePlayerList((List<object>)iResult["players"]);	
	}
	
	public void UpdatePlayerList(List<object> iLobbyPlayers)
	{
		// The slots change only while in a room or counting down; other states leave them
		// untouched apart from the bot step below.
		if(GetLobbyState() == LobbyState.InRoom ||
			GetLobbyState() == LobbyState.CountingDown)
		{
			if(botsCreated)
			{
				// Bots are cleared first so the comparison below sees only real players; if still
				// counting down they are added again below.
				RemoveAllBots();
			}
			
			//===Check for player logout===
			Dictionary<string,bool> newPlayers = new Dictionary<string, bool>();
			for(int i=0;i<iLobbyPlayers.Count;++i)
			{
				// Used as a set: each entry of the server list becomes a key by its ToString
				// value, and duplicates collapse.
				newPlayers[iLobbyPlayers[i].ToString()] = true;
			}
			
			//===This is actually used for remove player because the server is out of sync sometimes=
			foreach(string playerLoginName in allCurrentPlayers.Keys)
			{
				// Clears the slot of anyone no longer on the server list, even if the server
				// dropped them without a logout.
				if(!newPlayers.ContainsKey(playerLoginName))
				{
					RemovePlayerIcon(playerLoginName);
				}
			}
			
			
			//===Check for new players login===
			foreach(string playerLoginName in newPlayers.Keys)
			{
				if(!allCurrentPlayers.ContainsKey(playerLoginName))
				{
					AddPlayerIcon(playerLoginName);
				}
			}
			
			// The server list replaces the local one, so it is the source of truth after each
			// update.
			allCurrentPlayers = newPlayers;
		}
		
		// Bots are tried once per countdown; botsCreated is set even when no bot was added, so a
		// full or empty room is not rechecked every update.
		if(GetLobbyState() == LobbyState.CountingDown && !botsCreated)
		{
			// Only rooms with one to three real players get bots; e.g. two players give bots
			// numbered 0 and 1 in the two empty slots.
			if(allCurrentPlayers.Count < MAX_PLAYER_COUNT && allCurrentPlayers.Count > 0)
			{
				AddBotIcons();
			}
			
			botsCreated = true;
		}
	}
	
	
	//===PRIVATE FUNCTIONS===
	void AddBotIcons()
	{
		for(int i=0; i<MAX_PLAYER_COUNT; ++i)
		{
			if(allPlayerIcons[i].playerLoginName == string.Empty)
			{
				allPlayerIcons[i].ShowBotIcon(botCount, roomID);
				// The bot is keyed by whatever login name its icon holds after ShowBotIcon, so
				// RemoveAllBots can find it again.
				allCurrentPlayers[allPlayerIcons[i].playerLoginName] = true;
				botCount++;
			}
		}
	}
	
	void RemoveAllBots()
	{
		for(int i=0; i<MAX_PLAYER_COUNT; ++i)
		{
			if(allPlayerIcons[i].isBot)
			{
				allCurrentPlayers.Remove(allPlayerIcons[i].playerLoginName);
				allPlayerIcons[i].ClearPlayerIcon();
			}
		}
		
		botsCreated = false;
		botCount = 0;
	}
	
	void AddPlayerIcon(string iPlayerLoginName)
	{
		// Bots are cleared before adding a real player, so the newcomer takes the first empty slot
		// rather than the bots' slots.
		if(botsCreated)
		{
			RemoveAllBots();
		}
		
		for(int i=0;i<MAX_PLAYER_COUNT;++i)
		{
			// Takes the first empty slot only; with all four filled the name gets no icon.
			if(allPlayerIcons[i].playerLoginName == string.Empty)
			{
				allPlayerIcons[i].RequestLobbyPlayerCustomization(iPlayerLoginName);
				break;
			}
		}
	}
	
	void RemovePlayerIcon(string iPlayerLoginName)
	{
		for(int i=0;i<MAX_PLAYER_COUNT;++i)
		{
			// Clears every slot holding that name, not just the first.
			if(allPlayerIcons[i].playerLoginName == iPlayerLoginName)
			{
				allPlayerIcons[i].ClearPlayerIcon();
			}
		}
	}
	
	public void ResetPlayerList()
	{
		allCurrentPlayers.Clear();
		
		// Guards the case where the icon array has not yet been built in Awake.
		if(allPlayerIcons != null)
		{
			for(int i=0;i<allPlayerIcons.Length;++i)
			{
				allPlayerIcons[i].ClearPlayerIcon();
			}
		}
	}
	
	LobbyState GetLobbyState()
	{
		return ClientLogic.instance.clientConnectionManager.lobbyState;
	}
	
	void StartInfoText(string message)
	{
		// A running animation restarts only when the message changes, so repeated calls with the
		// same text keep its dots in phase.
		if(infoTextCycling == false)
		{
			StartCoroutine("ShowLoadingDots", message);
			infoTextCycling = true;
		}
		else if(lastInfoTextMessage != message)
		{
			StopInfoText();
			StartCoroutine("ShowLoadingDots", message);
			infoTextCycling = true;
		}
		lastInfoTextMessage = message;
	}
	
	void StopInfoText()
	{
		StopCoroutine("ShowLoadingDots");
		StopCoroutine("AnimateInfoTextEnum");
		infoText.Text = string.Empty;
		
		infoTextCycling = false;
	}
	
	/// <summary>
	/// Loops until stopped, one frame per 0.4 seconds, with leading spaces equal in number to the
	/// trailing dots: "msg", " msg.", "  msg..", "   msg...", then back to "msg", a 1.6 second
	/// cycle.
	/// </summary>
	IEnumerator ShowLoadingDots(string message)
	{
		string dotAppend = string.Empty;
		string spaceAppend = string.Empty;
		while(true)
		{
			yield return new WaitForSeconds(0.4f);
			infoText.Text = spaceAppend + message + dotAppend;
			dotAppend += ".";
			spaceAppend += " ";
			
			if(dotAppend.Length > 3)
			{
				dotAppend = string.Empty;
				spaceAppend = string.Empty;
			}
		}
	}
	
	void AnimateInfoText()
	{
		StopCoroutine("AnimateInfoTextEnum");
		StartCoroutine("AnimateInfoTextEnum");
	}
	
	/// <summary>
	/// Loops until stopped: two quick pulses to 1.2 scale, 0.1 seconds each way, then a 0.6 second
	/// rest, 0.9 seconds per cycle.
	/// </summary>
	IEnumerator AnimateInfoTextEnum()
	{
		float moveDur = 0.1f;
		float moveDurLong = 0.6f;
		float biggerSize = 1.2f;
		Vector3 bigScale = new Vector3(biggerSize, biggerSize, biggerSize);
		
		while(true)
		{
			GHTool.ScaleTo(infoText.gameObject, bigScale, moveDur);
			yield return new WaitForSeconds(moveDur);
			GHTool.ScaleTo(infoText.gameObject, Vector3.one, moveDur);
			yield return new WaitForSeconds(moveDur);
			GHTool.ScaleTo(infoText.gameObject, bigScale, moveDur);
			yield return new WaitForSeconds(moveDur);
			GHTool.ScaleTo(infoText.gameObject, Vector3.one, moveDur);
			yield return new WaitForSeconds(moveDurLong);
		}
	}

	void UpdateUIForHost(bool iIsFriendlyMatch)
	{
		if(iIsFriendlyMatch)
		{
			// Friendly row is evenly spaced by gapX, e.g. x = -12.65, -7.55, -2.45, 2.65 at y
			// -4.1.
			float startX = -12.65f;
			float gapX = 5.1f;
			float posY = -4.1f;
			Vector3 charScale = new Vector3(0.9f, 0.9f, 0.9f);
			if(GameModel.IsIPad())
			{
				startX = -14f;
				gapX = 6.0f;
				posY = -6.54f;
				charScale = new Vector3(1.2f, 1.2f, 1.2f);

				Vector3 tagScale = new Vector3(0.8f, 0.8f, 0.8f);
				player1NameTag.transform.localScale = tagScale;
				player2NameTag.transform.localScale = tagScale;
				player3NameTag.transform.localScale = tagScale;
				player4NameTag.transform.localScale = tagScale;
			}
			player1.transform.localPosition = new Vector3(startX, posY, 0);
			player2.transform.localPosition = new Vector3(startX+(1*gapX), posY, 0);
			player3.transform.localPosition = new Vector3(startX+(2*gapX), posY, 0);
			player4.transform.localPosition = new Vector3(startX+(3*gapX), posY, 0);
			player1.transform.localScale = charScale;
			player2.transform.localScale = charScale;
			player3.transform.localScale = charScale;
			player4.transform.localScale = charScale;
		}
		else
		{
			Vector3 charScale = new Vector3(1f, 1f, 1f);
			if(GameModel.IsIPad())
			{
				float startX = -11.48f;
				float gapX = 7.68f;
				float posY = -6.14f;
				// Non-friendly iPad layout enlarges characters by a third and places them at x =
				// -11.48, -3.80, 3.88, 11.56.
				charScale = new Vector3(1 * 1.33f, 1 * 1.33f, 1 * 1.33f);
				Vector3 nameTagScale = new Vector3(1f, 1f, 1f);
				player1NameTag.transform.localScale = nameTagScale;
				player2NameTag.transform.localScale = nameTagScale;
				player3NameTag.transform.localScale = nameTagScale;
				player4NameTag.transform.localScale = nameTagScale;
				player1.transform.localScale = charScale;
				player2.transform.localScale = charScale;
				player3.transform.localScale = charScale;
				player4.transform.localScale = charScale;
				player1.transform.localPosition = new Vector3(startX, posY, 0);
				player2.transform.localPosition = new Vector3(startX + (1 * gapX), posY, 0);
				player3.transform.localPosition = new Vector3(startX + (2 * gapX), posY, 0);
				player4.transform.localPosition = new Vector3(startX + (3 * gapX), posY, 0);
			}
			else
			{
				player1.transform.localScale = charScale;
				player2.transform.localScale = charScale;
				player3.transform.localScale = charScale;
				player4.transform.localScale = charScale;

				player1.transform.localPosition  = player1OriginalPos;
				player2.transform.localPosition = player2OriginalPos;
				player3.transform.localPosition = player3OriginalPos;
				player4.transform.localPosition = player4OriginalPos;
			}
		}
	}
	
	void HandlePlayerPressed(string iLoginName)
	{
		LeagueAndFriendsModel.instance.OpenPlayerInfoDialog(iLoginName, false);
	}
	
	void Player1Pressed(tk2dButton sender)
	{
		// Bot slots ignore presses, so only real players open an info dialog.
		if(!player1.isBot)
		{
			HandlePlayerPressed(player1.playerLoginName);
		}
	}
	
	void Player2Pressed(tk2dButton sender)
	{
		if(!player2.isBot)
		{
			HandlePlayerPressed(player2.playerLoginName);
		}
	}
	
	void Player3Pressed(tk2dButton sender)
	{
		if(!player3.isBot)
		{
			HandlePlayerPressed(player3.playerLoginName);
		}
	}
	
	void Player4Pressed(tk2dButton sender)
	{
		if(!player4.isBot)
		{
			HandlePlayerPressed(player4.playerLoginName);
		}
	}
	
	void UpdateLanguage()
	{
		FontModel fontModel = FontModel.instance;
		fontModel.SetLobbyTipsFont(tipsText);
		tipsText.Text = TutorialModel.instance.GetCurrentTip();
		fontModel.SetLobbyLoadingTextFont(infoText);
		
		// Only the cached loading string is refreshed; a status message already on screen keeps
		// its old text until it is next set.
		loadingString = LocalizationModel.GetLocalizedString(341);
	}
	
	
	//===PUBLIC & PRIVATE VARIABLES===
	LobbyPlayerIcon[] allPlayerIcons;
	/// <summary>
	/// Used as a set of login names in the room, bots included; values are always true.
	/// </summary>
	Dictionary<string, bool> allCurrentPlayers = new Dictionary<string, bool>();
	
	/// <summary>
	/// Must match the four icons wired in Awake, since every slot loop indexes allPlayerIcons up to
	/// it.
	/// </summary>
	static int MAX_PLAYER_COUNT = 4;
	
	/// <summary>
	/// Seconds until race start as of the last server update; not counted down locally.
	/// </summary>
	double timeLeft;
	int botCount;
	bool botsCreated = false;
	bool infoTextCycling = false;
	DateTime startRaceTime = DateTime.MinValue;
	bool hostShouldPressGoNow = false;
	
	bool homeButtonSetToFalseAlready = false;
	
	//TK2D Components, want to keep it that way for speed.
	public LobbyPlayerIcon player1;
	public LobbyPlayerIcon player2;
	public LobbyPlayerIcon player3;
	public LobbyPlayerIcon player4;
	public tk2dButton player1Button;
	public tk2dButton player2Button;
	public tk2dButton player3Button;
	public tk2dButton player4Button;
	public GameObject player1NameTag;
	public GameObject player2NameTag;
	public GameObject player3NameTag;
	public GameObject player4NameTag;
	public SpriteText debugText;
	public SpriteText infoText;
	public tk2dButton lobbyHomeButton;
	public GameObject tipsPanel;
	public SpriteText tipsText;	
	
	
	public string roomID {get; private set;}
	public bool canExitByAndroidBackButton {get; private set;}
	
	Vector3 player1OriginalPos;
	Vector3 player2OriginalPos;
	Vector3 player3OriginalPos;
	Vector3 player4OriginalPos;
	
	LobbyState lastLobbyState;
	
	Vector3 POS_LOBBY_IN = new Vector3(0f, 0f, 0f);
	Vector3 POS_LOBBY_OUT = GHConst.POS_OFF_SCREEN;
	
	string loadingString = string.Empty;
	bool enableLobbyHomeButton = true;
	
	string lastInfoTextMessage = string.Empty;
}
