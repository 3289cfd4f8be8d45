using UnityEngine;
using System;
using System.Collections;
using System.IO;
using MiniJSON;
using P31RestKit;

public class LoadingModel : MonoBehaviour 
{	
	public SpriteText statusText;
	public tk2dButton preventClickButton;	
	public GameObject splashGO;
	public tk2dSprite darkScreenSprite;	
	public GameObject showStatusGO;
	public tk2dButton showStatusButton;
	public GameObject downloadNewAppPanel;	
	
	public tk2dSprite barSprite;	
	public tk2dSprite barSpriteLeft;
	public tk2dSprite barSpriteRight;	
	protected Vector3 barSpriteScale;	
	
	public GameObject loadingBarGO;
	public GameObject loadingTextGO;

	protected static LoadingModel sharedInstance;
	public static LoadingModel instance
	{
		get
		{
			return sharedInstance;
		}
	}		
	
	protected Transform theTransform;
	
	protected bool isLoadingScene = true;
	
	public delegate void GameLoadedDelegate(bool iIsForcedStart);
	public static GameLoadedDelegate gameLoadedDelegate;
	
	protected GameState gameState = GameState.FirstLaunch;
	
	protected DateTime lastResyncTime = DateTime.MaxValue;
	protected float MIN_TO_RESYNC_EVERYTHING = 10.0f;
	
	protected float loadPercentage = 0.0f;
	protected float fakeLoadPercentage = 0.0f;
	protected float totalLoadPercentage = 0.0f;
	
	protected bool showStatus = true;
	
	protected Vector3 shownPos;
	protected Vector3 hiddenPos = GHConst.POS_OFF_SCREEN;
	
	public bool isShowingDownloadNewGamePanel = false;
	
	private bool pendingDownloadNewGamePanel = false;
	
	protected bool gameLoadedOnce = false;
	
	protected float waitTime = 0.2f;
	
	protected bool isReconnectPanelShowing = false;
	
	protected bool isSpinning = false;
	
	private PanelScript updatePanelScript;
	
	protected float currentZOffset = 0;

	// All the vars to be loaded BEFORE the game can start normaly
	public bool loadedPlayerModel {get; private set;}
	protected bool loadedServerTime = false;	
	protected bool loadedSaveFile = false;	
	protected bool loadedCustomizations = false;	

	protected bool loadedServerVars = false;
	protected bool checkedHaveOldAccount = false;
	
	protected static string clientSceneName = "clientScene";
	
	protected DateTime appStartUpTime;
	
	public bool needToPrintTimeLogs {get; private set;}
	
	void Awake()
	{
		appStartUpTime = DateTime.Now;
		
		loadedPlayerModel = false;
#if UNITY_EDITOR		
		needToPrintTimeLogs = true;	
#else
		needToPrintTimeLogs = false;

#endif
		if (!GameModel.isTestMode) 
		{
			needToPrintTimeLogs = false;
		}
		
		theTransform = transform;
		theTransform.position = new Vector3(0, 0, GHConst.LOADING_MODEL_Z);
				
		InitLoadingModel();
		
		SetGameState(GameState.Loading);
		
		loadedSaveFile = true;
	}
	
	void Start() 
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if (loadingBarGO != null) 
		{
			loadingBarGO.SetActive(false);
		}

		if (loadingTextGO != null) 
		{
			loadingTextGO.SetActive(true);
		}

		if (GameModel.IsIPad()) 
		{
			Camera.allCameras[0].orthographicSize = GHConst.IPAD_ASPECT_RATIO * Camera.allCameras[0].orthographicSize;			
			float loadingScale = 1;
			splashGO.transform.localScale = new Vector3(loadingScale, loadingScale, loadingScale);
		}
	}
	
	public GameState GetGameState()
	{
		return gameState;
	}
	
	public void SkipSyncing()
	{
		Debug.LogError("loading model skyp syincing!");
		loadedPlayerModel = true;
		loadedCustomizations = true;
		loadedServerTime = true;
		loadedServerVars = true;
	}
	
	public void SkipSyncingCustomization()
	{
		loadedCustomizations = true;
	}
	
	public void ResyncEverything()
	{
		print("Loading Model: Resyncing Everything");
		ReSyncServerTime();
		ReSyncPlayerModel(true);
		ReSyncServerVars();
	}
	
	
	public void ReSyncServerTime()
	{
		ServerVarsModel.instance.SyncServerTime();
		gameObject.SetActive(true);
		loadedServerTime = false;
		SetGameState(GameState.Loading);
	}
	
	public void ReSyncPlayerModel(bool iIsFirstTimeLogin)
	{
		gameObject.SetActive(true);
		ShowLoadingPanel(true);
		loadedPlayerModel = false;
		SetGameState(GameState.Loading);		
		GameModel.instance.playerModel.SyncPlayerModel(iIsFirstTimeLogin,"LoadingModel - resynch");
	}
	
	public void ReSyncCustomizations()
	{
		GameModel.instance.customizationModel.SyncPurchasedCustomizations();
		gameObject.SetActive(true);
		loadedCustomizations = false;
		SetGameState(GameState.Loading);		
	}
	
	public void ReSyncServerVars()
	{		
		ServerVarsModel.instance.SyncServerVars();
		gameObject.SetActive(true);
		loadedServerVars = false;
		SetGameState(GameState.Loading);		
	}
	
	public void ReSyncLeagueInfo()
	{
		MenuHandler.instance.mainMenu.leagueAndFriendsModel.UpdateLeagueInfo();
		gameObject.SetActive(true);
		ShowLoadingPanel(true);
		SetGameState(GameState.Loading);		
	}
	
	protected void InitLoadingModel()
	{
		shownPos = theTransform.position;
		sharedInstance = this;		
		DontDestroyOnLoad(gameObject);		
		//Misc button setups showStatusButton
		showStatusButton.ButtonPressedEvent += ShowStatusButtonHandler;
		showStatus = false;
					
		CheckIsLoadingScene();
		
		if (isLoadingScene)
		{
			StartCoroutine(LoadClientScene());
		}
		else
		{
			loadPercentage = 1;		
			CrossSceneBeforeAwakeMethods();
		}		
		
		InitProgressBar();
	}	
	
	protected void InitProgressBar()
	{
		barSpriteScale = barSprite.scale;
		Vector3 newScale = barSpriteScale;
		newScale.x = 0;
		barSprite.scale = newScale;
		
		barSpriteLeft.color = Vector4.zero;
		barSpriteRight.color = Vector4.zero;		
	}
	
	protected void UpdateTotalLoadingPercentage()
	{
		fakeLoadPercentage += waitTime * 0.05f;
		if (fakeLoadPercentage > 1 || loadedServerTime) 
		{
			fakeLoadPercentage = 1;
		}		
		float incLoaded = 0.04f;
		totalLoadPercentage = fakeLoadPercentage * 0.8f;
		
		if (loadedServerTime)
		{
			totalLoadPercentage += incLoaded;
		}		
		if (loadedSaveFile)
		{
			totalLoadPercentage += incLoaded;
		}		
		if (loadedPlayerModel)
		{
			totalLoadPercentage += incLoaded;
		}
		if (loadedCustomizations)
		{
			totalLoadPercentage += incLoaded;
		}
		if (loadedServerVars)
		{
			totalLoadPercentage += incLoaded;
		}
	}
	
	protected void UpdateProgressBar(float iPercentage)
	{
		if (gameState == GameState.Loading)
		{
			Vector3 newScale = barSpriteScale;
			newScale.x *= iPercentage;
			barSprite.scale = newScale;
			if (iPercentage > 0)
			{
				barSpriteLeft.color = Color.white;
			}
			else
			{
				barSpriteLeft.color = Vector4.zero;
			}
			
			if (iPercentage >= 1)
			{
				barSpriteRight.color = Color.white;
			}
			else
			{
				barSpriteRight.color = Vector4.zero;
			}
		}		
	}
	
	protected void CheckIsLoadingScene()
	{
		bool isLoadingSceneResult = false;
			
		// make sure this is the loading scene
		GameObject gameModelGO = GameObject.Find("GameModel");
		if (gameModelGO == null)
		{
			isLoadingSceneResult = true;
		}
		isLoadingScene = isLoadingSceneResult;
	}
	
	protected void CheckLoadingStatus()
	{				
		StopCoroutine("CheckLoadingStatusEnum");
		StartCoroutine("CheckLoadingStatusEnum");
	}
	
	
	private void BypassAccountSyncing()
	{
		loadedCustomizations = true;
		loadedPlayerModel = true;
	}
	
	protected IEnumerator CheckLoadingStatusEnum()
	{		
		float totalWaitedTime = 0.0f;
		float MAX_WAIT_TIME = 50.0f;
		
		while (gameState == GameState.Loading)
		{
			UpdateTotalLoadingPercentage();			
			UpdateProgressBar(totalLoadPercentage);
			if (gameState == GameState.Loading)
			{
				if (IsGameFullyLoaded())
				{
					yield return new WaitForSeconds(0.1f);
					GameLoadedActions(false);					
				}
				else
				{					
					totalWaitedTime = 0;
				}				
			}	
			if (GameModel.isTestMode)
			{
				if (showStatus) 
				{
					ShowCurrentStatus();
				}			
			}
			yield return new WaitForSeconds(waitTime);
			totalWaitedTime += waitTime;
			
			if (totalWaitedTime > MAX_WAIT_TIME)
			{
				SetGameState(GameState.FailedToLoad);	
			}
		}	
	}
	
	public void ShowReconnectPanel()
	{			
		if (!isReconnectPanelShowing)
		{
			isReconnectPanelShowing = true;					
			Transform panelTrans = MenuHandler.CreateDisconnectedPanel(ReconnectYesButtonHandler).transform;			
			SetPanelToFrontOfLoadingModel(panelTrans);		
		}
	}
	
	public void ShowLoginFromOldAccountPanel(string iLoginName, bool isFromFacebook)
	{		
		PanelScript panelScript = MenuHandler.CreateConfirmationPanel(LoginFromOldAccountPanelYesHandler,
				LoginFromOldAccountPanelNoHandler,
				null,
				"Existing Account Found",
				"Would you like to login as "+GHConst.COLOR_LIGHT_BLUE+iLoginName+GHConst.COLOR_ALERT_PANEL_DESCRIPTION+"?");
		
		if (GameModel.instance.playerModel.optionLanguage != Language.English)
		{
			FontModel.instance.SetDefaultMyraidFont(panelScript.title);
			FontModel.instance.SetDefaultMyraidFont(panelScript.description);		
		
			panelScript.SetTitle(LocalizationModel.GetLocalizedString(52));
			panelScript.SetDescription(
				GHTool.ReplaceStringInString(LocalizationModel.GetLocalizedString(53),
				"[name]",
				GHConst.COLOR_LIGHT_BLUE+iLoginName+GHConst.COLOR_ALERT_PANEL_DESCRIPTION+"?"));						
		}
		panelScript.parameter1 = iLoginName;
		panelScript.parameter2 = isFromFacebook;
		panelScript.pressButtonDestroyPanel = false;
		panelScript.smallCloseButtonNeedToDestroyPanel = false;		
		SetPanelToFrontOfLoadingModel(panelScript.transform);
	}
	
	private void LoginFromOldAccountPanelYesHandler(PanelScript iPanelScript)
	{
		Destroy(iPanelScript.gameObject);
		instance.SkipSyncing();		
		bool isFromFacebook = (bool)iPanelScript.parameter2;
		GameModel.instance.LogInFromOldAccount(iPanelScript.parameter1.ToString(),isFromFacebook);		
	}
	
	private void LoginFromOldAccountPanelNoHandler(PanelScript iPanelScript)	
	{
		Destroy(iPanelScript.gameObject);
		GameModel.instance.playerModel.CreateAccount();		
	}
	
	public void SetIsShowingDownloadNewGamePanel()
	{
		if (loadedPlayerModel)
		{
			PromptDownloadNewGamePanel();
		}
		else
		{
			pendingDownloadNewGamePanel = true;
		}
	}
	
	protected void PromptDownloadNewGamePanel()
	{
		if (!isShowingDownloadNewGamePanel)
		{
			isShowingDownloadNewGamePanel = true;			
			ShowLoadingPanel(true);		
			GameObject panelGo = MenuHandler.CreatePanel(downloadNewAppPanel);
			Transform panelTrans = panelGo.transform;			
			SetPanelToFrontOfLoadingModel(panelTrans);
		}
	}
			
	public void PromptToUpdateGame(string iNewVersion)
	{		
		ShowLoadingPanel(true);
		
		if (updatePanelScript == null)
		{
			string description = LocalizationModel.GetLocalizedString(169);
			if(iNewVersion != null && iNewVersion.Length > 0)
				description += " (" + iNewVersion + ")";
			updatePanelScript = MenuHandler.CreateAlertPanel(UpdateGameYesButtonHandler,
					UpdateGameYesButtonHandler,
					LocalizationModel.GetLocalizedString(169),
					description);
			updatePanelScript.pressButtonDestroyPanel = false;
			updatePanelScript.smallCloseButtonNeedToDestroyPanel = false;		
			Transform panelTrans = updatePanelScript.transform;			
			SetPanelToFrontOfLoadingModel(panelTrans);
		}
	}
	
	public void PromptStartUpMessage(string iTitle, string iDescription, bool iCanEnterGame)
	{		
		PanelScript promptServerUnderMaintenanceScript = MenuHandler.CreateAlertPanel(PromptServerUnderMaintenanceYesButtonHandler,
				PromptServerUnderMaintenanceYesButtonHandler,
				LocalizationModel.GetLocalizedString(iTitle),
				LocalizationModel.GetLocalizedString(iDescription));
		
		promptServerUnderMaintenanceScript.parameter1 = iCanEnterGame;
		Transform panelTrans = promptServerUnderMaintenanceScript.transform;						
		
		SetPanelToFrontOfLoadingModel(panelTrans);
	}
			
	private void UpdateGameYesButtonHandler(PanelScript iPanelScript)
	{					
		GameModel.instance.OpenAppInAppStore();		
	}
	
	private void PromptServerUnderMaintenanceYesButtonHandler(PanelScript iPanelScript)
	{							
		bool canEnterGame = (bool)iPanelScript.parameter1;		
		if (!canEnterGame)
		{			
			ResyncEverything();
		}
	}
	
	private void ReconnectYesButtonHandler(PanelScript iPanelScript)
	{
		isReconnectPanelShowing = false;
		Destroy(iPanelScript.gameObject);
		ResyncEverything();
	}		
	
	private bool IsGameFullyLoaded()
	{
		return (loadedServerTime && loadedSaveFile && loadedPlayerModel && loadedCustomizations && loadedServerVars);
	}
	
	private void ShowCurrentStatus()
	{
		string statusString = "Loading...";
		
		statusString = statusString + "\n Client Scene: \t("+(loadPercentage*100)+"%)"; 
		statusString = statusString + "\n Device UTC Time: \t"+DateTime.UtcNow.ToString();
		statusString = statusString + "\n Device Time: \t"+DateTime.Now.ToString();
		statusString = statusString + "\n Synced Server Time: \t"+loadedServerTime;
		statusString = statusString + "\n Save File Loaded: \t"+loadedSaveFile;
		statusString = statusString + "\n Player Info Synced: \t"+loadedPlayerModel;
		statusString = statusString + "\n Customizations Loaded: \t"+loadedCustomizations;
		statusString = statusString + "\n Server Vars Loaded: \t"+loadedServerVars;
		
		statusText.Text = statusString;
	}
	
	private void SetGameState(GameState iGameState)
	{
		if (gameState != GameState.Loading && iGameState == GameState.Loading)
		{
			gameState = GameState.Loading;
			CheckLoadingStatus();
		}
		gameState = iGameState;					
	}
	
	protected void GameLoadedActions(bool iIsForcedStart)
	{
		if (!gameLoadedOnce)
		{
			gameLoadedOnce = true;
			
			if (gameLoadedDelegate != null)
			{
				gameLoadedDelegate(iIsForcedStart);
			}
		}
		if (splashGO != null) 
		{
			Destroy(splashGO.gameObject);
			splashGO = null;
			GameModel.instance.UnloadUnusedAssetSoon(1.0f);
		}
		SetGameState(GameState.Normal);
		if (GameModel.instance.isNewGame)
		{
			GameModel.instance.SaveGame(true);
		}
		
		gameObject.SetActive(false);
		ShowLoadingPanel(false);
	}
	
	public void ShowBusySpin(string iDisplayString, float iDuration)
	{
		if (isSpinning)
		{
			return;
		}
		gameObject.SetActive(true);
		StartCoroutine(ShowBusySpinWithDuration(iDisplayString, iDuration));
	}
	
	public void ShowBusySpin()
	{
		ShowBusySpin(string.Empty);
	}
	
	IEnumerator ShowBusySpinWithDuration(string iDisplayString, float iDuration)
	{
		ShowBusySpin(iDisplayString);
		yield return new WaitForSeconds(iDuration);
		StopBusySpin();		
	}	
	
	public void ShowBusySpin(string iDisplayString)
	{
		ShowBusySpin(iDisplayString, true);
	}
	
	public void ShowBusySpin(string iDisplayString, bool iShowDarkScreen)
	{				
		if (gameState == GameState.Loading || isSpinning)
		{
			//lets not cover the sprite when loading, the other lobbyconnection manager stuff 
			return;
		}
		
		loadingBarGO.SetActive(false);
		
		gameObject.SetActive(true);
		ShowLoadingPanel(true);
		isSpinning = true;		
		darkScreenSprite.gameObject.SetActive(iShowDarkScreen);
		statusText.Text = iDisplayString;
	}
	
	public void StopBusySpin()
	{
		if (!isSpinning)
		{
			return;
		}
		gameObject.SetActive(false);
		ShowLoadingPanel(false);
		isSpinning = false;
		statusText.Text = string.Empty;		
	}


	IEnumerator LoadClientScene()
	{
		yield return new WaitForSeconds(0.05f);		
		CrossSceneBeforeAwakeMethods();			
		Application.LoadLevel(clientSceneName);
	}
	
	public string GetTimeSinceStartUp()
	{
		return (DateTime.Now - appStartUpTime).TotalSeconds+"=============";
	}
	
	protected void PlayButtonHandler(tk2dButton iButton)
	{		
		Debug.Log("Forcing to start the game");
		GameLoadedActions(true);
	}	
	
	protected void ShowStatusButtonHandler(tk2dButton iButton)	
	{
		Debug.Log("showstatus");
		showStatus = !showStatus;
	}
	
	protected void SaveFileLoadedHandler()
	{
		if (needToPrintTimeLogs) 
		{
			print("Loading Model: Save File Loaded:"+GetTimeSinceStartUp());
		}		
		loadedSaveFile = true;
	}
	
	protected void PlayerModelSyncedHandler(bool iIsFirstLogin)
	{		
		if (needToPrintTimeLogs) 
		{
			print("Loading Model: loaded player model:"+GetTimeSinceStartUp());
		}
		loadedPlayerModel = true;		
		lastResyncTime = ServerVarsModel.instance.GetCurrentServerTime();
		if (pendingDownloadNewGamePanel)
		{
			pendingDownloadNewGamePanel = false;
			PromptDownloadNewGamePanel();
		}
	}
	
	protected void CustomizationStateSyncedHandler()
	{
		if (needToPrintTimeLogs) 
		{
			print("Loading Model: customization states synced:"+GetTimeSinceStartUp());
		}		
		loadedCustomizations = true;
	}
	
	protected void ServerVarsSyncedHandler()
	{
		if (needToPrintTimeLogs) 
		{
			print("Loading Model: server vars synced:"+GetTimeSinceStartUp());
		}		
		loadedServerVars = true;
	}
	
	protected void SyncedServerTimeHandler()
	{
		
		if (needToPrintTimeLogs) 
		{
			print("Loading Model: connected to game server:"+GetTimeSinceStartUp());
		}		
		loadedServerTime = true;	
		CheckIfNeedToResyncEverything();
		lastResyncTime = ServerVarsModel.instance.GetCurrentServerTime();
	}
	
	protected void LeagueInfoSyncedHandler()
	{
		if (needToPrintTimeLogs) 
		{
			print("Loading Model: leagues states synced:"+GetTimeSinceStartUp());
		}		
	}	
	
	protected void CheckIfNeedToResyncEverything()
	{
		if (IsGameFullyLoaded())
		{					
			TimeSpan timeToLastResync = ServerVarsModel.instance.GetCurrentServerTime() - lastResyncTime;		
			if (timeToLastResync.TotalMinutes > MIN_TO_RESYNC_EVERYTHING)
			{
				//resync everythinmg
				Debug.LogError("need to resync everything:"+timeToLastResync.TotalMinutes);							
				ResyncEverything();
			}
		}		
	}
	
	
	void CrossSceneBeforeAwakeMethods()
	{
		GameModel.gameModelAwakeDelegate += CrossSceneAwakeHandler;
		GameModel.gameModelStartDelegate += CrossSceneStartHandler;

	}			
	
	void CrossSceneAwakeHandler()
	{
		GameModel.newSaveFileLoadedDelegate += SaveFileLoadedHandler;
	}
	
	void CrossSceneStartHandler()
	{
		theTransform.position = new Vector3(theTransform.position.x, MenuHandler.instance.transform.position.y, theTransform.position.z);
		shownPos = theTransform.position;
		
		PlayerModel.playerModelSyncedDelegate += PlayerModelSyncedHandler;
		GameModel.instance.customizationModel.customizationStateSyncedDelegate += CustomizationStateSyncedHandler;
		MenuHandler.instance.mainMenu.leagueAndFriendsModel.leagueInfoSyncedDelegate += LeagueInfoSyncedHandler;
		ServerVarsModel.instance.serverVarsSyncedDelegate += ServerVarsSyncedHandler;
		ServerVarsModel.instance.syncedServerTimeDelegate += SyncedServerTimeHandler;
		
		showStatusButton.viewCamera = MenuHandler.instance.HUDCamera;
		
		preventClickButton.gameObject.SetActive(true);
		preventClickButton.viewCamera = MenuHandler.instance.HUDCamera;
	}
	
	public void SetPanelToFrontOfLoadingModel(Transform iPanelTransform)
	{
		currentZOffset -= 5.0f;
		Vector3 tempPos = iPanelTransform.position;
		tempPos.z = (transform.position.z-4)+currentZOffset;
		iPanelTransform.position = tempPos;
	}
	
	private void ShowLoadingPanel(bool iShow)
	{
		if (iShow)
		{
			theTransform.position = shownPos;
		}
		else
		{
			theTransform.position = hiddenPos;
		}
	}	
}
