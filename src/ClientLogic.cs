/*
 * Runs the client side of a networked race and keeps one shared instance in a static reference
 * that Awake sets. It tracks the local player's character, the other characters, ragdolls and the
 * loaded stage. Server RPCs drive each race: load a stage, count down, start, end and clear.
 * Update starts every character once the shared network clock reaches the start stamp.
 * GoToMainMenu is the one teardown path: it disconnects, restores the UI for the state being left,
 * destroys the stage and characters, and sets the state back to MainMenu. The character and
 * ragdoll lists exist only after the one-second delayed setup has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uLink;
using GH_RacingClientEvents;
using GH_ClientObjectives;
using Network = uLink.Network;
using NetworkViewID = uLink.NetworkViewID;
using NetworkPlayer = uLink.NetworkPlayer;
using NetworkDisconnection = uLink.NetworkDisconnection;
using RPCMode = uLink.RPCMode;
using RPC = UnityEngine.RPC;

public class ClientLogic : uLink.MonoBehaviour
{
    /// <summary>
    /// Callback type used to announce the local player's character once RegisterCharacter
    /// identifies it.
    /// </summary>
    public delegate void GotOwnerCharacterDelegate(GameObject iCharacter);
    /// <summary>
    /// Static, so any object can subscribe before the character exists; RegisterCharacter invokes
    /// it only when it is non-null.
    /// </summary>
    public static GotOwnerCharacterDelegate gotOwnerCharacterDelegate=null;

    public ClientConnectionManager clientConnectionManager;
    public StageLoader stageLoader;
    
    /// <summary>
    /// Backing field for instance; each Awake overwrites it, so the last ClientLogic to wake is the
    /// one returned.
    /// </summary>
    private static ClientLogic sharedInstance;
    
    public int TestPlayerLevel;
    public bool wantAllAIPlayers;
	

	/// <summary>
	/// Set by CountdownToRace; cleared by Update once Network.time reaches timeStampToBeginRace, or
	/// by GoToMainMenu when leaving a race.
	/// </summary>
	protected bool isWaitingToStartRace=false;
	protected double timeStampToBeginRace;

    /// <summary>
    /// These two values are copied into the uLink network config during delayed setup;
    /// clientMinimizedTimeout is the number of seconds the app may stay unfocused during a race
    /// before it disconnects.
    /// </summary>
    public float timeBetweenPings=1;
    public float timeoutDelay=10;
    public float clientMinimizedTimeout=10;

    /// <summary>
    /// Counter for the z order of non-owner characters, handed out by GetCharacterZOrder and reset
    /// to 0 by LocalClearCharacterList.
    /// </summary>
    protected float zOrder;
    public GameObject ownerCharacter { get; private set; }
    public List<GameObject> proxyCharacterList { get; private set; }
    public List<GameObject> ragDollList { get; private set; }
    
    /// <summary>
    /// Default place until FinishRace or SetOwnerCharacterFinishingPosition stores one;
    /// ShowPostRaceUISoon reads it when its delay ends.
    /// </summary>
    protected int ownerCharacterFinishingPosition=4;
    
    public Stage currentStage{get; private set;}
    
    protected GameObject exitPanel=null;
    private int panelsOpen=0;
    /// <summary>
    /// Set and cleared through SetPanelOpen and SetPanelClosed; while true, Escape is ignored in
    /// MainMenu and PostRace; GoToMainMenu resets it.
    /// </summary>
    protected bool panelIsOpen=false;
    /// <summary>
    /// True while a disconnect requested by this client is in progress, so the disconnect handler
    /// does not treat it as a lost connection.
    /// </summary>
    protected bool isSafeDisconnect=false;
    
    public static ClientLogic instance 
	{
		get 
		{
			return sharedInstance;
		}
	}

    /// <summary>
    /// Moves to Lobby, Racing and PostRace through the setter methods and RPCs, and back to
    /// MainMenu only inside GoToMainMenu.
    /// </summary>
    public ClientState clientState {get; private set;}

    void Awake()
    {
		sharedInstance=this;
    }
    
    // Use this for initialization
    void Start()
    {
        StartCoroutine(InitClientLogicSoon());

    }

    /// <summary>
    /// Creates the lists one second after Start, so any call that touches proxyCharacterList or
    /// ragDollList before then finds them null.
    /// </summary>
    IEnumerator InitClientLogicSoon()
    {
        yield return new WaitForSeconds(1);

        proxyCharacterList = new List<GameObject>();
        ragDollList = new List<GameObject>();

        // Ranks characters by x once per second, starting one second from now.
        InvokeRepeating("CheckPlayerPositions", 1, 1);
        Network.config.timeBetweenPings = timeBetweenPings;
        Network.config.timeoutDelay = timeoutDelay;
        // Lets EndOfMusicClip switch to the looping stage music when the stage's opening clip
        // ends.
        SoundManager.endOfMusicClipDelegate += EndOfMusicClip;
    }

    // Update is called once per frame
    void Update()
    {
        // Network.time is the uLink clock shared with the server, so every client starts at the
        // same server-sent stamp. The owner character is dereferenced without a check, so it must
        // already be registered.
        if (isWaitingToStartRace && Network.time >= timeStampToBeginRace)
        {
            ownerCharacter.GetComponent<CharacterStateOPS>().StartRacing();

            if (proxyCharacterList != null && proxyCharacterList.Count > 0)
            {
                foreach (GameObject proxyCharacter in proxyCharacterList)
                {
                    // Destroyed proxies stay in the list as null Unity references, so they are
                    // skipped.
                    if (proxyCharacter == null)
                    {
                        continue;
                    }

                    proxyCharacter.GetComponent<CharacterStateOPS>().StartRacing();
                }
            }

            // Clearing the flag makes the start run once; the position indicator is set up only
            // after every character is racing.
            isWaitingToStartRace = false;
            MenuHandler.instance.raceHud.positionIndicatorScript.InitializePlayers();
        }

        // Unity reports the Android back button as Escape; the effect depends on the client state,
        // and it is ignored while racing.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            switch(clientState)
            {
                case ClientState.MainMenu:
                    if(!panelIsOpen)
                    {
                        ToggleExitPanel();
                    }
                    break;

                case ClientState.Lobby:
                    // The lobby room decides whether back may leave it.
                    if(ClientLogic.instance.clientConnectionManager.GetLobbyRoom().canExitByAndroidBackButton)
                    {
                        GoToMainMenu();
                    }
                    break;
                    
                case ClientState.PostRace:
                    if(!panelIsOpen)
                    {
                        GoToMainMenu();
                    }
                    
                    break;
                    
                case ClientState.Racing:                    
                    break;
            }
        }

    }

    /// <summary>
    /// Losing focus while racing starts the timer by name; any other focus change stops it by that
    /// same name, so returning within clientMinimizedTimeout seconds cancels the disconnect.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if(!focusStatus && clientState == ClientState.Racing)
        {
            StartCoroutine("minimizedTimeout");
        }
        else
        {
            StopCoroutine("minimizedTimeout");
        }
    }

    /// <summary>
    /// Disconnects without setting isSafeDisconnect.
    /// </summary>
    IEnumerator minimizedTimeout()
    {
        yield return new WaitForSeconds(clientMinimizedTimeout);
        Debug.LogWarning("Game minimized, returning to main menu");
        Network.Disconnect();
    }

    #region GENERAL
    /// <summary>
    /// Only asks the server to use the item; the effect arrives later through RPCs such as
    /// UseItemOnCamera.
    /// </summary>
    public void UseItem(ItemID itemID, NetworkViewID characterViewID)
	{
		networkView.RPC("ServerLogicUseItem", RPCMode.Server, itemID, characterViewID);
	}
	
    /// <summary>
    /// The flag is set before the disconnect so the disconnect handler can see the request came
    /// from here.
    /// </summary>
    public void DisconnectFromGame()
    {
        isSafeDisconnect=true;
        Network.Disconnect();
    }
    
    public void HandleULinkDisconnectedFromServer(string iErrorMSG, NetworkDisconnection reason)
    {
        // The flag is copied first because GoToMainMenu calls DisconnectFromGame, which sets it to
        // true; without the copy every disconnect would read as requested.
        bool wasSafeDisconnect=isSafeDisconnect;
        GoToMainMenu(iErrorMSG);
        // A full resync runs only for a lost connection this client did not ask for.
        if(reason == NetworkDisconnection.LostConnection && !wasSafeDisconnect)
        {
            UnityEngine.Debug.Log("Lost connection to ulink server unexpectedly. Resyncing...");
            LoadingModel.instance.ResyncEverything();
        }
        // Reset so the next disconnect is judged on its own.
        isSafeDisconnect=false;
    }
    
    /// <summary>
    /// In test mode an alert explains the forced return; a client already on the main menu only
    /// logs the message; leaving the lobby also shows an alert built from two numeric ids.
    /// </summary>
    public void GoToMainMenu(string iErrorMessage)
    {
        if(clientState != ClientState.MainMenu)
        {
            if (GameModel.isTestMode)
            {
                MenuHandler.CreateAlertPanel("Forced to main menu", iErrorMessage);
            }
        }
        else
        {
            UnityEngine.Debug.LogWarning( iErrorMessage);
        }

        if (clientState == ClientState.Lobby)
        {
            MenuHandler.CreateAlertPanel(158, 159);
        }


        GoToMainMenu();
    }
    
    /// <summary>
    /// Returns at once when already on the main menu, so repeated calls do nothing.
    /// </summary>
    public void GoToMainMenu()
    {
        if (clientState == ClientState.MainMenu)
        {
            return;
        }
        
        // Leaves the game server first, then the lobby.
        DisconnectFromGame();
        
        clientConnectionManager.DisconnectFromLobby();

        // UI cleanup depends on the state being left, so it must run before clientState is set to
        // MainMenu below.
        if (clientState == ClientState.Racing)
        {
            isWaitingToStartRace = false;
            MenuHandler.instance.raceHud.HideRaceUI();
            GameModel.instance.playerModel.SyncPlayerModel();
            MenuHandler.instance.mainMenu.leagueAndFriendsModel.UpdateLeagueInfo();
            AdsModel.instance.ShowPostRaceAds();
            MenuHandler.instance.mainMenu.HideLobbyRoom();
        }
        else if (clientState == ClientState.PostRace)
        {
            MenuHandler.instance.raceHud.HidePostRaceUI();
            GameModel.instance.playerModel.SyncPlayerModel();
            MenuHandler.instance.mainMenu.leagueAndFriendsModel.UpdateLeagueInfo();            
            AdsModel.instance.ShowPostRaceAds();
        }

        // From here the cleanup is the same for every state.
        clientState = ClientState.MainMenu;
        
        if(SoundManager.instance.currentStageMusic != null)
        {
            SoundManager.instance.currentStageMusic.Stop();
        }
        // Removes the stage, then ragdolls, then characters.
        LocalClearStageObject();
        LocalClearRagdollList();
        LocalClearCharacterList();

        // Collecting first drops managed references, so UnloadUnusedAssets can release the assets
        // those objects held.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        MenuHandler.instance.mainMenu.ShowMainMenu();
        MenuHandler.instance.statusBar.ShowStatusBar();
        panelIsOpen=false;
    }
    
    /// <summary>
    /// Creates the exit panel only while no panel reference is held; otherwise it does nothing.
    /// </summary>
    public void ToggleExitPanel()
    {
        if(exitPanel == null)
        {
            exitPanel = MenuHandler.CreateExitPanelGO();
        }
    }
    
    #endregion
    
    #region LOCAL
    /// <summary>
    /// Destroys the owner and every live proxy, empties the proxy list and restarts z ordering at
    /// 0; Unity's Destroy takes effect at the end of the frame.
    /// </summary>
    public void LocalClearCharacterList()
    {
        
        if (ownerCharacter != null)
        {
            // Clear out the owner character as well
            Destroy(ownerCharacter);
        }
       
        if (proxyCharacterList != null && proxyCharacterList.Count > 0)
        {
            foreach (GameObject proxyCharacter in proxyCharacterList)
            {
                if (proxyCharacter != null)
                {
                    Destroy(proxyCharacter);
                }
               
            }
        }
        proxyCharacterList.Clear();

        zOrder=0;
    } 
    
    /// <summary>
    /// Destroys every live ragdoll and empties the list.
    /// </summary>
    public void LocalClearRagdollList()
    {
        if (ragDollList != null && ragDollList.Count>0)
        {

            foreach (GameObject character in ragDollList)
            {
                if (character != null)
                {
                    Destroy(character);
                }
                
            }

        }
        ragDollList.Clear();

    }

    /// <summary>
    /// Returns when there is no stage; currentStage is cleared before the destroy, so later callers
    /// see no stage.
    /// </summary>
    private void LocalClearStageObject()
    {
        if(currentStage == null || currentStage.gameObject == null)
        {
            return;
        }
        
        GameObject stageGO=currentStage.gameObject;
        currentStage=null;
        Destroy(stageGO.gameObject);
    }
    #endregion

    #region RPC 
    void uLink_OnConnectedToServer()
    {
    }

    

    #endregion
    #region Finish Race Methods
    /// <summary>
    /// Uses the server's place when it already has one. Otherwise the place is 1 plus the number of
    /// characters with strictly greater x, and the character moves to the podium. Example: the
    /// owner is at x 50 and the proxies are at x 80 and x 30; the proxy at 30 finishes third.
    /// </summary>
    public int FinishRace(GameObject characterGO)
    {
        CharacterStateOPS charStateOPS = (CharacterStateOPS)characterGO.GetComponent(typeof(CharacterStateOPS));

        int finishPosition = charStateOPS.serverFinishingPosition;
        
        // Only calculate the finish position if the server has not calculated it already...
        if (!charStateOPS.gotFinalPositionFromServer)
        {
            finishPosition = 1;

            if (ownerCharacter != characterGO)
            {
                // Only a strictly greater x counts, so tied characters share the better place.
                if (ownerCharacter.transform.position.x > characterGO.transform.position.x)
                {
                    finishPosition++;
                }
            }

            foreach (GameObject proxyCharacter in proxyCharacterList)
            {
                if (proxyCharacter != characterGO)
                {
                    if (proxyCharacter.transform.position.x > characterGO.transform.position.x)
                    {
                        finishPosition++;
                    }
                }
            }

            charStateOPS.MoveToPodium( finishPosition); 
        }

        // Only the local player's finish schedules the results screen and reports rewards to the
        // server.
        if (characterGO == ownerCharacter)
        {
            // Add some time before the completion UI appears.
            StartCoroutine(ShowPostRaceUISoon(2.5f));

            ownerCharacterFinishingPosition=finishPosition;
            CharacterDirectorO charDirectorO = (CharacterDirectorO)ownerCharacter.GetComponent(typeof(CharacterDirectorO));
            // The reward is 10% of collected coins, truncated, so 57 coins gives 5; all diamonds
            // are reported.
            int coinReward = (int)((float)charDirectorO.coinCount * 0.1f);
            int diamondReward=charDirectorO.diamondCount;
            
            networkView.RPC("ReportRaceResults", RPCMode.Server, ownerCharacter.uLinkNetworkView().viewID, coinReward, diamondReward);
        }

        return finishPosition;
    }

    /// <summary>
    /// Stores the place only when the given object is the current owner, and returns whether it
    /// did.
    /// </summary>
    public bool SetOwnerCharacterFinishingPosition(int position, GameObject ownerCharacter)
    {
        if(this.ownerCharacter != ownerCharacter)
        {
            return false;
        }
        
        ownerCharacterFinishingPosition=position;

        return true;
    }

    /// <summary>
    /// Reads the stored place when the delay ends, so an update that arrives during the delay is
    /// shown.
    /// </summary>
    protected IEnumerator ShowPostRaceUISoon(float delay)
    {
        yield return new WaitForSeconds(delay);
        ShowPostRaceUI(ownerCharacterFinishingPosition);
    }
    #endregion

    #region Register Methods

    /// <summary>
    /// A character counts as the local player's only if it has no AI input script and its network
    /// view is owned here; an owned AI character goes to the proxy list. The owner gets the camera,
    /// the mount bar and the delegate call.
    /// </summary>
    public void RegisterCharacter(GameObject character)
    {
        if (character.GetComponent<CharacterInputAIScript>() == null &&
            character.uLinkNetworkView().isOwner)
        {
            ownerCharacter = character;
            
            Camera.mainCamera.GetComponent<CameraScript>().SetFollowTarget(ownerCharacter);
            
            MenuHandler.instance.raceHud.mountBarScript.SetPlayerCharacterDirector(ownerCharacter.GetComponent<CharacterDirectorO>());

            if(gotOwnerCharacterDelegate != null)
            {
                gotOwnerCharacterDelegate(ownerCharacter);
            }
        }
        else
        {
            proxyCharacterList.Add(character);
        }
    }

    /// <summary>
    /// Uses the same owner test as RegisterCharacter: the owner gets 0 and the others get 1, 2, 3
    /// and so on in call order until the list is cleared.
    /// </summary>
    public float GetCharacterZOrder(GameObject whichCharacter)
    {
        if (whichCharacter.GetComponent<CharacterInputAIScript>() == null &&
            whichCharacter.uLinkNetworkView().isOwner)
        {
            return 0;
        }
        zOrder++;
        return zOrder;
    }

    /// <summary>
    /// Searches the owner first, then live proxies; returns null when the view id matches none.
    /// </summary>
    public GameObject GetCharacterFromViewID(NetworkViewID characterViewID)
    {
        if (ownerCharacter != null && ownerCharacter.uLinkNetworkView().viewID == characterViewID)
        {
            return ownerCharacter;
        }

        foreach (GameObject proxyCharacter in proxyCharacterList)
        {
            if (proxyCharacter == null)
            {
                continue;
            }

            if (proxyCharacter.uLinkNetworkView().viewID == characterViewID)
            {
                return proxyCharacter;
            }
        }

        return null;
    }

    public void RegisterRagDoll(GameObject ragdoll)
    {
        ragDollList.Add(ragdoll);
    }
    #endregion
    
    #region status calls
    public void SetClientLobbyState()
    {
        clientState=ClientState.Lobby;
    }
    
    public void SetRaceState()
    {
        clientState=ClientState.Racing;
    }
    
    public void SetPanelOpen()
    {
        panelIsOpen=true;
    }
    
    public void SetPanelClosed()
    {
        panelIsOpen=false;
    }
    #endregion
    
    #region RPC methods
    /// <summary>
    /// Server RPC that switches the UI to the race HUD, sets the Racing state and arms the start
    /// time that Update waits for.
    /// </summary>
    [RPC]
    public void CountdownToRace(double timestampToBeginRace)
    {
        MainMenu mainMenu=MenuHandler.instance.mainMenu;
        RaceHUD raceHUD=MenuHandler.instance.raceHud;
        StatusBar statusBar=MenuHandler.instance.statusBar;
        
        mainMenu.HideAllMenus();
        statusBar.HideStatusBar();
        MenuHandler.instance.SwitchView(MenuViewID.RaceHUD);

        SetRaceState();
        raceHUD.ShowRaceUI();
        raceHUD.ShowPauseButton();
        raceHUD.GotItem(ItemID.none);
        raceHUD.HideMountButton();

        clientConnectionManager.RaceStarting();
        // Update compares this stamp with Network.time to start every character.
        this.timeStampToBeginRace = timestampToBeginRace;
		isWaitingToStartRace=true;

        // The HUD is cast only when it is the current window.
        if (MenuHandler.instance.currentWindow.window_ID == MenuViewID.RaceHUD)
			{
				RaceHUD local_raceHUD = (RaceHUD)MenuHandler.instance.currentWindow;
				// The countdown length is the time left on the shared clock: a stamp of 105.0 at
				// Network.time 102.5 counts 2.5 seconds.
				local_raceHUD.StartCountDown((float)(timestampToBeginRace-Network.time),true);
			}
	}

    /// <summary>
    /// Ignored when there is no local character or it has already finished; the value is passed
    /// directly to the HUD countdown with the start flag false.
    /// </summary>
    [RPC]
    public void CountdownToEndRace(float timestampToEndRace)
    {
        if (ownerCharacter == null || ownerCharacter.GetComponent<CharacterStateOPS>().characterState == CharacterState.finishedRace)
        {
            return;
        }
        if (MenuHandler.instance.currentWindow.window_ID == MenuViewID.RaceHUD)
        {
            RaceHUD local_raceHUD = MenuHandler.instance.raceHud;
            local_raceHUD.StartCountDown(timestampToEndRace, false);
        }
    }

    /// <summary>
    /// Frees unused assets before loading the new stage; loading runs as a coroutine because
    /// bundles load over several frames.
    /// </summary>
    [RPC]
    public void ClientLoadRace(StageID iStageID, int iSeed, int iStageLength, StageDifficulty iStageDiff)
    {
        Resources.UnloadUnusedAssets();

        StartCoroutine(ClientLoadRaceEnum(iStageID, iSeed, iStageLength, iStageDiff));

    }

    /// <summary>
    /// Bundled stages pass the loaded prefab to the stage loader; other stages pass null.
    /// </summary>
    private IEnumerator ClientLoadRaceEnum(StageID iStageID, int iSeed, int iStageLength, StageDifficulty iStageDiff)
    {
        BundleHandler bundleHandler = BundleHandler.instance;
        if (bundleHandler.IsStageBundled(iStageID))
        {
            yield return StartCoroutine(bundleHandler.LoadStageFromBundle(iStageID));

            // load the stage
            GameObject stageBasePrefab = BundleHandler.instance.GetResultStage();

            // Occasionally the stage fails to load.  DIsconnect if it does.
            if (stageBasePrefab == null)
            {
                // When the bundle yields no prefab, the client disconnects and stops before
                // telling the server.
                UnityEngine.Debug.LogError("Unable to load stage");
                Network.Disconnect();
                yield break;
            }

            currentStage = stageLoader.LoadStage(iStageID, iSeed, iStageLength, iStageDiff, stageBasePrefab);
        }
        else // The stage is built in using resources.load.  don't pass the stage base prefab
        {   
            // The camera is configured from the built stage, then the server is told the stage is
            // ready, so that report always follows a finished build.
            currentStage = stageLoader.LoadStage(iStageID, iSeed, iStageLength, iStageDiff, null);
        }

        Camera.mainCamera.GetComponent<CameraScript>().ResetCameraToIntitialPosition();
        Camera.mainCamera.GetComponent<CameraScript>().SetMoveTransforms(currentStage.cameraMoveTransforms);
        Camera.mainCamera.GetComponent<CameraScript>().SetZoomTransforms(currentStage.cameraZoomTransforms);
        Camera.mainCamera.GetComponent<CameraScript>().SetParallaxObjects(currentStage.parallaxObjects);

        
        networkView.RPC("RPCReportLevelGenerationComplete", RPCMode.Server);

        yield return null;
    }

    /// <summary>
    /// Runs when any music clip ends; it starts the looping stage music only if the ended clip is
    /// the stage's opening clip, music is not muted and the client is racing.
    /// </summary>
    private void EndOfMusicClip(string clipName)
    {
        // if ending clip name == stage's begin music clip name
        // start looping stage music
        if ( (!SoundManager.instance.IsAllMusicMuted()) &&
             (currentStage != null) && (currentStage.stageMusic != null) &&
             (clipName == currentStage.stageStartMusic.name) && 
             (clientState==ClientState.Racing) )
        {
           SoundManager.instance.currentStageMusic = SoundManager.instance.PlayMusic(
               currentStage.stageMusic,
               MusicChannel.Background);
        }
    }
    
    /// <summary>
    /// RPC that only changes state; Escape then returns to the main menu.
    /// </summary>
    [RPC]
    public void SetClientToPostRace()
    {
        clientState=ClientState.PostRace;
    }

    /// <summary>
    /// Does nothing without a local character. The coin total shown is 10% of coins on hand plus a
    /// bonus for the place, scaled by a level multiplier and truncated: a bonus of 100 with a
    /// multiplier of 1.5 gives 150.
    /// </summary>
    public void ShowPostRaceUI(int racePosition)
    {
        if (ownerCharacter == null)
        {
            return;
        }
        PlayerModel playerModel=GameModel.instance.playerModel;
        
        int coinsOnHand = ownerCharacter.GetComponent<CharacterDirectorO>().coinCount;
        int diamondReward=ownerCharacter.GetComponent<CharacterDirectorO>().diamondCount;
        int coinReward=(int)((float)coinsOnHand*0.1f);
        
        int coinsFromPosition=(int)((float)PlayerModel.GetBonusCoinsAmount(racePosition)*PlayerModel.GetCoinMultiplier(playerModel.level));
        
        int ppGain=ServerVarsModel.instance.GetLeaguePointsChange(racePosition, playerModel.league);
        int xpGain=GameModel.instance.GetPerRaceXP();
        
        LeagueID currentLeague=playerModel.league;
        
        MenuHandler.instance.statusBar.ShowPostRaceStatusBar(coinReward+coinsFromPosition, diamondReward, ppGain, xpGain);
        MenuHandler.instance.raceHud.ShowPostRaceUI(racePosition, coinsOnHand, coinReward, coinsFromPosition, diamondReward, ppGain, xpGain, currentLeague);

        // Stops caching background messages and handles those already cached once the results are
        // shown.
        BackgroundUpdateManager.instance.NeedToCacheMessages(false);
        BackgroundUpdateManager.instance.ProcessCachedMessages();

    }

    /// <summary>
    /// In Racing or PostRace this hides the minimap and pause button and spawns fireworks at the
    /// podium.
    /// </summary>
    [RPC]
    public void ClientEndRace()
    {
        if (instance.clientState == ClientState.PostRace || instance.clientState == ClientState.Racing)
        {
            MenuHandler.instance.raceHud.HideMiniMap();
            MenuHandler.instance.raceHud.HidePauseButton();

            GameObject fireworkEffect = null;
            
            GameObject fireworksPrefab = Resources.Load("Prefabs/FireworksPS") as GameObject;
            Vector3 fireworksPosition = currentStage.podium.transform.position;

            // Depth is fixed at 1.85 and the effect is parented to the stage, so
            // LocalClearStageObject destroys it with the stage.
            fireworksPosition.z = 1.85f;
            if (fireworksPrefab != null)
            {
                fireworkEffect = Instantiate(fireworksPrefab, fireworksPosition, Quaternion.identity) as GameObject;
            }

            if (fireworkEffect != null)
            {
                fireworkEffect.transform.parent = currentStage.transform;
            }

        }
        else
        {
            print("GH: if this gets called kim just solved the failed to join crashing bug!!!");
        }
    }

    /// <summary>
    /// RPC wrappers that let the server trigger the local clears.
    /// </summary>
    [RPC]
    public void ClearStageObject()
    {
        LocalClearStageObject();
    }
    
    [RPC]
    public void ClearCharacterList()
    {
        LocalClearCharacterList();
    }

    [RPC]
    public void ClearRagdollList()
    {
        LocalClearRagdollList();
    }
    
    /// <summary>
    /// The player who used the item skips the camera effect unless useItemOnOwner is set.
    /// </summary>
    [RPC]
    public void UseItemOnCamera(ItemID itemID, bool useItemOnOwner, NetworkPlayer owner)
    {
        if (owner.id == Network.player.id && !useItemOnOwner)
        {
            return;
        }

        Camera.mainCamera.gameObject.GetComponent<CameraScript>().UseItem(itemID);

    }

    /// <summary>
    /// Removes the leaving player's proxies; a proxy that has already finished the race stays in
    /// the list.
    /// </summary>
    [RPC]
	public void RemovePlayer(NetworkPlayer player)
	{
		print("Removing player: "+player);
		// Walks backward so RemoveAt does not shift entries that are still to be checked.
		for(int i=proxyCharacterList.Count-1; i>=0; --i)
		{
			if(proxyCharacterList[i].uLinkNetworkView().owner == player)
			{
                if (proxyCharacterList[i].GetComponent<CharacterStateOPS>().characterState != CharacterState.finishedRace)
                {
                    Destroy(proxyCharacterList[i]);
                    proxyCharacterList.RemoveAt(i);
                }
			}
		}
	}

    /// <summary>
    /// Each client receives the report, but only the one whose login name matches applies it to its
    /// objectives.
    /// </summary>
    [RPC]
    public void ReportToObjectives(string iLoginName, int iPosition, int iBaseCoins, int iCoins, int iKills, string iWeapons, bool iFriendly)
    {
        if (GameModel.instance.playerModel.login_Name==iLoginName)
        {
            GameModel.instance.objectiveModel.ReportToObjectives(iPosition, iBaseCoins, iCoins, iKills, iWeapons, iFriendly);
        }
    }
    #endregion

    #region InGame Button and Items Handlers
    /// <summary>
    /// Button handlers forward to the local character and do nothing while none is registered.
    /// </summary>
    public void MakeCharacterJump()
    {
        if (ownerCharacter != null)
        {
            ownerCharacter.GetComponent<CharacterDirectorO>().MakeCharacterJump();
        }
    }

    public void TellCharacterItemButtonPressed()
    {
        if (ownerCharacter != null)
        {
            ownerCharacter.GetComponent<CharacterDirectorO>().ItemButtonPressed();
        }
    }

    public void TellCharacterItemButtonHeld()
    {
        if (ownerCharacter != null)
        {
            ownerCharacter.GetComponent<CharacterDirectorO>().ItemButtonHeld();
        }
    }

    public void TellCharacterItemButtonReleased(ItemButtonState bttnState)
    {
        if (ownerCharacter != null)
        {
            ownerCharacter.GetComponent<CharacterDirectorO>().ItemButtonReleased(bttnState);
        }
    }

    public void MakeCharacterUseMount()
    {
        if (ownerCharacter != null)
        {
            ownerCharacter.GetComponent<CharacterDirectorO>().MountButtonPressed();
        }
    }

    /// <summary>
    /// These HUD updates apply only while the race HUD is the current window.
    /// </summary>
    public void GotItem(ItemID itemID)
    {
        if (MenuHandler.instance.currentWindow.window_ID == MenuViewID.RaceHUD)
        {
            RaceHUD local_raceHUD = MenuHandler.instance.raceHud;
            local_raceHUD.GotItem(itemID);
        }
    }

    public void PlayRandomizeItemAnimation()
    {
        if (MenuHandler.instance.currentWindow.window_ID == MenuViewID.RaceHUD)
        {
            RaceHUD local_raceHUD = MenuHandler.instance.raceHud;
            SoundManager.instance.PlaySound(SoundEnum.ItemBoxRandomSound);
            local_raceHUD.PlayRandomizeItemAniamtion();
        }
    }


    public void HideMountButton()
    {
        if (MenuHandler.instance.currentWindow.window_ID == MenuViewID.RaceHUD)
        {
            RaceHUD local_raceHUD = MenuHandler.instance.raceHud;
            local_raceHUD.HideMountButton();
        }
    }

    public void ShowMountButton()
    {
        if (MenuHandler.instance.currentWindow.window_ID == MenuViewID.RaceHUD)
        {
            RaceHUD local_raceHUD = MenuHandler.instance.raceHud;
            local_raceHUD.ShowMountButton();
        }
    }

    public void MakeItemIconShake()
    {
        if (MenuHandler.instance.currentWindow.window_ID == MenuViewID.RaceHUD)
        {
            RaceHUD local_raceHUD = MenuHandler.instance.raceHud;
            local_raceHUD.MakeItemIconShake();
        }
    }

    public void StopItemIconShake()
    {
        if (MenuHandler.instance.currentWindow.window_ID == MenuViewID.RaceHUD)
        {
            RaceHUD local_raceHUD = MenuHandler.instance.raceHud;
            local_raceHUD.StopItemIconShake();
        }
    }
    #endregion
    
    #region misc methods
    /// <summary>
    /// Ranks all characters by x, descending, using repeated selection of the largest remaining x.
    /// Example: the owner is at x 40 and the proxies are at x 70 and x 20; the owner's camera gets
    /// index 1 and its director gets place 2.
    /// </summary>
    protected void CheckPlayerPositions()
    {
        if (ownerCharacter != null && proxyCharacterList != null && proxyCharacterList.Count > 0)
        {
            // One slot per player; with fewer characters the extra slots stay null, and characters
            // beyond GHConst.MAX_PLAYERS are left unranked.
            GameObject[] sortedCharacters = new GameObject[GHConst.MAX_PLAYERS];

            List<GameObject> remainingCharacters = new List<GameObject>();
            remainingCharacters.AddRange(proxyCharacterList);
            remainingCharacters.Add(ownerCharacter);
            // Iterate once per sortedPosition...  to build the array.
            for (int j = 0; j < sortedCharacters.Length; ++j)
            {
                // Iterate through the list of remaining proxycharacters, looking for the one with the highest x...
                // Add that to the sorted char list.  Remove that one from the remainingchar list.
                GameObject bestOne = null;
                for (int i = 0; i < remainingCharacters.Count; ++i)
                {
                    // Equal x keeps the earlier candidate, so ties go to list order.
                    if (bestOne != null && remainingCharacters[i].transform.position.x <= bestOne.transform.position.x)
                    {
                        continue;
                    }

                    bestOne = remainingCharacters[i];
                }

                // When nothing remains, bestOne is null and removing it changes nothing.
                remainingCharacters.Remove(bestOne);
                sortedCharacters[j] = bestOne;
            }

            for (int i = 0; i < sortedCharacters.Length; ++i)
            {
                if (sortedCharacters[i] == null)
                {
                    continue;
                }

                // The camera gets a zero-based index, while directors get the one-based place.
                if (sortedCharacters[i] == ownerCharacter)
                {
                    Camera.mainCamera.GetComponent<CameraScript>().SetPositionInRace(i);
                }

                CharacterDirectorO charDir = sortedCharacters[i].GetComponent<CharacterDirectorO>();
                if (charDir != null)
                {
                    charDir.SetPositionInRace(i + 1);
                }
            }
        }
    }

    /// <summary>
    /// Asks the connection manager whether the client is in a race.
    /// </summary>
    public bool IsClientConnectedToRace()
    {
        return clientConnectionManager.IsClientConnectedToRace();
    }
	#endregion
}
