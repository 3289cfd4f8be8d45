/*
 * Boots and owns the client's game state: on Awake it builds the item, customization and stage
 * models, then on clients only it loads the CSV-like resource tables, picks the newest rotating
 * master save file and builds the PlayerModel from the last login's entry. Start registers network
 * prefabs, then on clients runs first-run or post-update steps and decides between checking the
 * device's advertising id with the web service, resyncing an existing login, or showing the locked
 * login panel. Later sync callbacks, app pause and quit route back into SaveGame, which rebuilds
 * one player's entry in allPlayerSaveFiles and rewrites the master save file holding every login's
 * entry. When a ServerLogic instance exists, nearly all of this is skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

public class GameModel : MonoBehaviour
{
	/// <summary>
	/// Static delegates, so subscribers attach before or without the instance and stay attached
	/// across scene loads; each is null-checked before it is invoked.
	/// </summary>
	public delegate void GameModelAwakeDelegate();
	public delegate void GameModelStartDelegate();
	public delegate void NewSaveFileLoadedDelegate();
	public delegate void SyncPlayerModelFailedDelegate();
	
#region singleton
	
	/// <summary>
	/// Assigned in Awake, so GameModel.instance is null until this component's Awake has run.
	/// </summary>
	private static GameModel sharedInstance;
	public static GameModel instance { get { return sharedInstance; } }
	
#endregion
	
	
#region subscribing to handlers
	
	public static string appVersion = "2.7.3";
	
	public static bool useProductionURL = true;
	public static bool isTestMode = false;
	public static bool isAmazonAppStore = false;
	public static bool isPre1_5Build = false;
	
	public static NewSaveFileLoadedDelegate newSaveFileLoadedDelegate;
	public static GameModelAwakeDelegate gameModelAwakeDelegate;
	public static GameModelStartDelegate gameModelStartDelegate;
	public static SyncPlayerModelFailedDelegate syncPlayerModelFailedDelegate;
	
#endregion
	
	
#region properties
	
	public PlayerModel playerModel { get; private set; }
	
	public ItemModel itemModel;
	public StageChunkModel stageChunkModel;
	public ObjectiveModel objectiveModel;
	public CustomizationModel customizationModel;
		
	public bool isNewGame { get; private set; }
	// determine whether the current server is a game server
	public bool isThisServer { get; private set; }
	public bool isSaveFileLoaded { get; private set; }
	
	/// <summary>
	/// Static and defaulting to android; GetRateGameURL and IsIPad branch on it.
	/// </summary>
	public static DeviceType deviceType = DeviceType.android;
	
#endregion
	
	
#region file locations
	
	/// <summary>
	/// Login name read from the master save file in Awake; SaveToSaveFile falls back to it as
	/// lastLoginName when the player model has no login name.
	/// </summary>
	private string lastSaveFileLoginName = string.Empty;
	
#endregion
	
#region saving save file

	/// <summary>
	/// Minimum spacing between unforced saves in SaveGame; forced saves ignore it.
	/// </summary>
	private TimeSpan MIN_SAVE_DURATION = TimeSpan.FromMinutes(1);
	/// <summary>
	/// Starts at DateTime.MinValue so the first unforced save always passes the one-minute check.
	/// </summary>
	private DateTime lastSavedTime = DateTime.MinValue;
	
#endregion
	
#region save file variables
		
	public Dictionary<BaseCharacterID, CharacterAnimationInfo> allCharacterAnimationInfo;
	/// <summary>
	/// Save data for every login that has saved on this device, keyed by login name; the whole map
	/// is serialized into one master save file.
	/// </summary>
	public Dictionary<string, Dictionary<string, object>> allPlayerSaveFiles;
	private Dictionary<LeagueID, LeagueIconInfo> allLeagueIconInfo;
	private Dictionary<int, HelpInfo> allHelpInfo;
	
#endregion
	
	
#region player account/login states
	
	/// <summary>
	/// Lets PlayerModelSyncedHanlder run the extra resync of a new game only once.
	/// </summary>
	bool newGameSyncedDone = false;
	/// <summary>
	/// Set in Awake when the saved version differs from appVersion, read once in Start.
	/// </summary>
	bool playerJustUpdated = false;
	
	public GameObject loginAssignedPanelPrefab;
	/// <summary>
	/// Guards against stacking more than one temporary-account panel per session.
	/// </summary>
	bool loginAssignedPanelCreated = false;
	
#endregion
	
#region backgrounding
	
	DateTime enterBackgroundTime;
	
#endregion

#region setting backgrounds

	/// <summary>
	/// Treats the screen as an iPad when the first camera's aspect is at or below
	/// GHConst.IPAD_ASPECT_RATIO; with a MenuHandler present it also requires deviceType iOS,
	/// otherwise aspect alone decides. Camera.allCameras must hold at least one camera.
	/// </summary>
	public static bool IsIPad(){
		if( MenuHandler.instance != null ){
			bool isiPad = (Camera.allCameras[0].aspect <= GHConst.IPAD_ASPECT_RATIO) && (deviceType == DeviceType.iOS);
			return isiPad;
		} else {
			//only used when uLink server  design resolution is not set
			bool isiPad = (Camera.allCameras[0].aspect <= GHConst.IPAD_ASPECT_RATIO);
			return isiPad;
		}
		
		
	}
	
#endregion
	
#region test variables

	public GameObject TEST_LWFCharFromScratchPrefab;
	public GameObject TEST_LWFCharFromDuplicate;
	public float TEST_LERP_AMOUNT = 10;

	/// <summary>
	/// Language index cycled by the test key in Update.
	/// </summary>
	private int test_currentLanguage = 0;
	
#endregion
	
#region initializations
	
	/// <summary>
	/// Order matters here: sharedInstance is set first so the models built below can reach
	/// GameModel.instance, and the player model is only built after a save file has been chosen.
	/// </summary>
	void Awake()
	{
		isSaveFileLoaded = false;
		sharedInstance = this;
		
		isNewGame = false;
		itemModel = new ItemModel();
		itemModel.InitializeItemModel();
		
		customizationModel = new CustomizationModel();
		customizationModel.InitCustomizationModel();
		
		stageChunkModel = new StageChunkModel();
		stageChunkModel.InitializeStageChunkModel();
		
		// A ServerLogic instance marks this process as the server; the whole client branch below,
		// including save loading, is skipped there and playerModel stays null.
		if( ServerLogic.instance != null ){
			isThisServer = true;
		}
		if( !isThisServer ){//we are on local client
			// Subscribed only on clients; the handler drives the new-game resync and the
			// first-login save.
			PlayerModel.playerModelSyncedDelegate += PlayerModelSyncedHanlder;
			
			GameObject loadingModel = GameObject.Find( "LoadingModel");
			
			// Reuses a LoadingModel already in the scene and only instantiates the prefab when
			// none is found, so only one is created.
			if (loadingModel == null) {
				GameObject loadingModelPrefab = Resources.Load( "HUD/LoadingModel") as GameObject;
				Instantiate( loadingModelPrefab, new Vector3(0,0,GHConst.LOADING_MODEL_Z), Quaternion.identity);
			}

			LoadAllCharacterAnimationInfo();
			LoadAllLeagueIconInfo();
			LoadAllHelpInfo();
			CharacterSpriteAnimationHelperLWF.LoadAllAnimationInfo();
			MountScriptLWF.LoadAllAnimationInfos();
			
			// A null result means no slot had a save count above zero, which is what marks a new
			// game.
			MasterSaveFile masterSaveFile = GetLatestMasterSaveFile();
			
			PlayerSaveFile playerSaveFile = new PlayerSaveFile();
			allPlayerSaveFiles = new Dictionary<string, Dictionary<string, object>>();
			// Three outcomes: no master file gives a new game with a default PlayerSaveFile; a
			// master file with an empty player-files string keeps the default PlayerSaveFile;
			// otherwise every entry is copied into allPlayerSaveFiles and the entry for
			// lastLoginName is loaded.
			if (masterSaveFile == null) {
				isNewGame = true;
				Debug.Log("GH: New Game Loaded");
				masterSaveFile = new MasterSaveFile();
			} else if (masterSaveFile.allPlayerSaveFilesString != string.Empty){
				
				Dictionary<string, object> tempDic = Json.Deserialize(masterSaveFile.allPlayerSaveFilesString) as Dictionary<string, object>;
				foreach (string key in tempDic.Keys){
					allPlayerSaveFiles[key] = tempDic[key] as Dictionary<string, object>;
				}
				if( isTestMode )
				    print("masterSaveFile.allPlayerSaveFilesString length:" + masterSaveFile.allPlayerSaveFilesString.Length);
				
				if( allPlayerSaveFiles == null ){
				    Debug.LogError ("allPlayerSaveFiles is null!");
				}
				// The indexer throws KeyNotFoundException if lastLoginName has no entry in the
				// deserialized map.
				playerSaveFile = new PlayerSaveFile( allPlayerSaveFiles[masterSaveFile.lastLoginName]);
				lastSaveFileLoginName = masterSaveFile.lastLoginName;
			}
			
			// Any version mismatch, downgrade included, counts as an update and schedules the
			// what's-new panel.
			if( masterSaveFile.lastSavedVersion != appVersion ){
				playerJustUpdated = true;
				StartCoroutine( PromptUpdateMessageSoon() );
			}
			
			playerModel = new PlayerModel( playerSaveFile, masterSaveFile.saveCount );
			customizationModel.LoadSavedData(playerSaveFile);
			
			//stuff that only matters for a new game or after playerModel is loaded from file
			if( GameModel.gameModelAwakeDelegate != null ){
				GameModel.gameModelAwakeDelegate();
			}
			
			isSaveFileLoaded = true;
			objectiveModel = new ObjectiveModel();
			objectiveModel.LoadAllObjectiveInfo(playerSaveFile);
			
			CustomizationMenuItemScript.LoadBuyItemPS();
		}
	}
	
	/// <summary>
	/// Returns a fresh PlayerSaveFile built from the stored dictionary, or null when the current
	/// login has never saved.
	/// </summary>
	public PlayerSaveFile GetCurrentSaveFile(){
		return GetPlayerSaveFile( playerModel.login_Name );
	}
		
	PlayerSaveFile GetPlayerSaveFile( string iLoginName ){
		if( allPlayerSaveFiles.ContainsKey( iLoginName ) ){
			return new PlayerSaveFile( allPlayerSaveFiles[iLoginName] );
		} else {
			Debug.LogWarning("Cannot find save file:" + iLoginName );
			return null;
		}
	}
	
	public void GameModelUnlockPlayerAccountUI(){
		AccountLoginModel.instance.GameModelUnlockUIBadAuthClosePanels();
	}
	
	/// <summary>
	/// Waits 0.1 s in test mode or 2 s otherwise, then shows the what's-new panel. Each
	/// SetDescription call replaces the previous text, so the panel ends up showing the English
	/// literal or localized string 366 depending on the player's language.
	/// </summary>
	IEnumerator PromptUpdateMessageSoon(){
		if( isTestMode ){
			yield return new WaitForSeconds(0.1f);
		} else {
			yield return new WaitForSeconds(2);
		}
		WhatsNewPanelScript whatsNewPanel = MenuHandler.CreatePanel( Resources.Load( "HUD/WhatsNewPanel") as GameObject).GetComponent<WhatsNewPanelScript>();
		whatsNewPanel.SetDescription( LocalizationModel.GetLocalizedString(365) );
		if( playerModel.optionLanguage == Language.English ){
			whatsNewPanel.SetDescription ("Monkey King, Panda, and New Stage: Bamboo Forest!");
		} else {
			whatsNewPanel.SetDescription ( LocalizationModel.GetLocalizedString(366) );
		}
		whatsNewPanel.AddNewItem( CustomizationModel.GetCustomizationID(BaseCharacterID.Monk) );
		whatsNewPanel.AddNewItem( CustomizationModel.GetCustomizationID(MountID.Panda) );
		whatsNewPanel.UpdateItemsPosition();
	}
	
	/// <summary>
	/// RegisterNetworkPrefabs runs on server and client alike; everything else here is client only
	/// and relies on Awake having built playerModel.
	/// </summary>
	void Start () {
		RegisterNetworkPrefabs();
		
		if (!isThisServer) {
			if (LoadingModel.instance.needToPrintTimeLogs) {
				Debug.Log("Loading Model: game model start:" + LoadingModel.instance.GetTimeSinceStartUp());
			}
			
			Application.targetFrameRate = 60;
			
			//Loading new game
			if (isNewGame) {
				LoadingModel.instance.SkipSyncingCustomization();
				SaveGame(true);
				AdsModel.instance.NewGameInstalled();
				playerModel.SetOptionLanguage(playerModel.optionLanguage);
			} else {
				// After an update the rate-game counter is reset and the cached character textures
				// are cleared.
				if (playerJustUpdated) {
					Debug.Log("Player just updated to:" + appVersion);
					AdsModel.instance.ResetRateGameCount();
					CharacterSpriteAnimationHelperLWF.ClearTextureCache();
				}
				playerModel.SetOptionLanguage(playerModel.optionLanguage);
			}

			// Fires before the login check, so listeners run before any network request from
			// CheckAndLoginPlayer.
			if (gameModelStartDelegate != null) {
				gameModelStartDelegate();
			}
			
			CheckAndLoginPlayer();
			playerModel.CreateDailyObjectives();
		}
	}
	
#endregion
	
#region server server check
	
	/// <summary>
	/// Checks the and login player.
	/// </summary>
	void CheckAndLoginPlayer() {
		// Three paths: a new game asks the web service whether this advertising id already has an
		// account; a saved login with a non-empty auth token resyncs everything; anything else
		// shows the locked login panel and skips syncing.
		if (isNewGame) {
			//Build the params dictionary
			string advertisingID = GHPlugin.GetAdvertisingID();
			
			WebModel.instance.CheckIfPlayerExists(advertisingID, CheckIfPlayerExistsSuccessfulHandler, CheckIfPlayerExistsFailedHandler, advertisingID );
		}
		else if (instance.playerModel.auth_Token != null && instance.playerModel.login_Name != null && instance.playerModel.auth_Token.Length > 0) {
			if (LoadingModel.instance.needToPrintTimeLogs) {
				Debug.Log("Loading Model: start syncing player model:" + LoadingModel.instance.GetTimeSinceStartUp());
			}
			
			LoadingModel.instance.ResyncEverything();
			
		}
		else {
			AccountLoginModel.instance.ShowLockedLoginPanel("GameModel-start");
			LoadingModel.instance.SkipSyncing();
		}
	}
	
	/// <summary>
	/// Treats the id as an existing account when registered_password or registered_facebook is true
	/// and the returned login name is longer than one character. Example: registered_password true
	/// with name "ab" opens the old-account panel; the same flags with name "a" create a new
	/// account.
	/// </summary>
	public void CheckIfPlayerExistsSuccessfulHandler(Dictionary<string, object> iResult, object iSender) {
		Debug.Log("CheckIfPlayerExistsSuccessfulHandler:" + Json.Serialize(iResult));
		string login_name = WebModel.GetStringFromResponseData(GHConst.field_login_name, iResult );
		bool from_facebook = WebModel.GetBoolFromResponseData("registered_facebook", iResult);
		bool registered = WebModel.GetBoolFromResponseData("registered_password", iResult);
		bool isLoginFromOldAccount = registered;
		if (from_facebook) {
			isLoginFromOldAccount = true;
		}
		//if this is a new game, but it is login from old account
		if (isLoginFromOldAccount && login_name != null && login_name.Length > 1) {
			//load login or create new account panel with the info
			LoadingModel.instance.ShowLoginFromOldAccountPanel(login_name, from_facebook);
		}
		else {//create new account with device id
			playerModel.CreateAccount();
		}
	}
	
	/// <summary>
	/// Any failure of the existence check falls through to creating a new device account, so a
	/// network error never blocks a new game.
	/// </summary>
	public void CheckIfPlayerExistsFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID) {
		Debug.LogError("CheckIfPlayerExistsFailedHandler(" + iErrorCode + ")" + iErrorMessage);
		playerModel.CreateAccount();
	}
	
	/// <summary>
	/// Opens the locked login panel and, for a name longer than one character, prefills it and
	/// marks the panel as a social login when isFromFacebook is set.
	/// </summary>
	public void LogInFromOldAccount(string iOldAccountName, bool isFromFacebook) {
		GameObject loginNamePanel = AccountLoginModel.instance.ShowLockedLoginPanel("GameModel-login from old account");
		
		if (iOldAccountName != null && iOldAccountName.Length > 1) {
			AccountLoginPanel accountLoginPanelScript = loginNamePanel.GetComponent<AccountLoginPanel>();
			if (accountLoginPanelScript != null) {
				accountLoginPanelScript.SetDefaultLoginNameLabel(iOldAccountName);
				if (isFromFacebook) {
					accountLoginPanelScript.SetAsFromFacebookLogin(true);
				}
			}
		}
	}
	
	// this is call back when we call send invites successfully
	public void InvitesSuccessfulHandler( Dictionary<string, object> iResult, object iSender ){
		Debug.LogError("InvitesSuccessfulHandler:" + Json.Serialize(iResult));
	}
	
	// this is the call back when we fail to call the send invites function
	public void InvitesFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID) {
		Debug.LogError("InvitesFailedHandler(" + iErrorCode + ")" + iErrorMessage);
	}
	
#endregion
	
	/// <summary>
	/// Debug keys work only in test mode on a client; the server and release builds ignore all
	/// input here.
	/// </summary>
	void Update () {
		bool isAllowed = false;
		
		if (isTestMode && !isThisServer) {
			isAllowed = true;
		}
		
		if (isAllowed) {
			if( Input.GetKeyDown("5")){
				StartCoroutine( PromptUpdateMessageSoon() );
			}
			if( Input.GetKeyDown("6")){
				StartCoroutine( PromptUpdateMessageSoon() );
			}
			if( Input.GetKeyDown("8")){
				StartCoroutine( PromptUpdateMessageSoon() );
			}
			
			if( Input.GetKeyDown("9")){
				playerModel.LoginUser( "testuser1", "qqqqqq" );
			}
			
			// Applies the current index, then advances it; after applying 15 the index goes to 16,
			// fails the bound and resets to 0, so 16 languages are cycled.
			if( Input.GetKeyDown("1")){
				playerModel.SetOptionLanguage( (Language)test_currentLanguage );
				test_currentLanguage++;
				if( test_currentLanguage > 15){
					test_currentLanguage = 0;
				}
			}
			
			if( Input.GetKeyDown("0")){
				playerModel.LoginUser( "blahblah12345", "123456");
			}
			
			if ( Input.GetKeyDown("b")) {
				instance.playerModel.AddToCurrentDailyObjective(1);
			}
		
		}
	}
	
	bool willUnloadUnusedAssetSoon = false;
	/// <summary>
	/// Collapses repeated requests into one pending unload; further calls are ignored until the
	/// coroutine clears the flag.
	/// </summary>
	public void UnloadUnusedAssetSoon(float iDur){
		if( !willUnloadUnusedAssetSoon ){
			willUnloadUnusedAssetSoon = true;
			StartCoroutine( UnloadUnusedAssetSoonAction(iDur) );
		}
	}
	
	/// <summary>
	/// Waits one second, forces a garbage collection, then unloads unreferenced assets, and only
	/// then allows a new request.
	/// </summary>
	IEnumerator UnloadUnusedAssetSoonAction( float iDur){
		yield return new WaitForSeconds(1);
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		willUnloadUnusedAssetSoon = false;
	}
	
	//save file writing/reading
	public string GetSaveFileName(){
		if( isTestMode ){
			return GHConst.SAVE_FILE_NAME + 0 + GHConst.SAVE_FILE_NAME_EXTENSION;
		} else {
			return GHConst.SAVE_FILE_NAME + (playerModel.saveCount % GHConst.SAVE_FILE_COUNT) + GHConst.SAVE_FILE_NAME_EXTENSION;
		}
	}
	
	void FriendListSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID ) {
		print( GHTool.PrintDictionary(iResult) );
	}
	
	void FriendListFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID) {
		print ("request friend failed:" + iErrorCode );
	}
	
	public static bool IsLowEndDevice(){
		bool isLow = false;
		return isLow;
	}
	
	void LeagueSuccess( Dictionary< string, object> iResult ){
		print( Json.Serialize(iResult));
	}
	
#region app quit
	
	/// <summary>
	/// Quitting forces a save, bypassing the one-minute throttle but not SaveGame's other guards.
	/// </summary>
	void OnApplicationQuit () {
		if( !isThisServer ){
			SaveGame( true );
		}
	}
	
	/// <summary>
	/// Pausing records the server time and tries an unforced save, which the one-minute throttle
	/// can skip; resuming resyncs server time and notifications only in the Normal game state.
	/// </summary>
	void OnApplicationPause(bool iPause){
		if( isThisServer ){
			return;
		}
		if (iPause) {
			OnEnterBackgroundAction();
		} else {
			OnEnterForegroundAction();
		}
	}
	
	void OnEnterForegroundAction(){
		if (LoadingModel.instance.GetGameState() == GameState.Normal) {
			ServerVarsModel.instance.SyncServerTime();
			BackgroundUpdateManager.instance.GetUnreadNotifications();
		}
	}
	
	void OnEnterBackgroundAction(){
		enterBackgroundTime = ServerVarsModel.instance.GetCurrentServerTime();
		SaveGame( false );
	}
	
#endregion
	

#region connecting to a login server

	bool isConnectedToEvtaZoServer;
	
	public bool IsConnectedToEvtaZoServer() {
		return isConnectedToEvtaZoServer;
	}
	
#endregion
	
	
	public bool VerifyFreshInstall() {
		return this.isNewGame;
	}
	
	public int GetPerRaceXP() {
		return ServerVarsModel.xpPerRace;
	}
	
	/// <summary>
	/// Waits two seconds, then opens the temporary-account panel with the login name in quotes
	/// inside the localized description.
	/// </summary>
	IEnumerator CreateLoginAssignedPanelSoon(){
		yield return new WaitForSeconds(2);
		LoginAssignedPanelScript loginAssignedPanelScript = MenuHandler.CreatePanel(instance.loginAssignedPanelPrefab).GetComponent<LoginAssignedPanelScript>();
		string title = LocalizationModel.GetLocalizedString("Temporary Account");
		string description1 = "\"" + instance.playerModel.login_Name + LocalizationModel.GetLocalizedString("\" is your temporary name. Tap");
		string description2 = LocalizationModel.GetLocalizedString("to create a new account.");
		loginAssignedPanelScript.SetTitleDescription( title, description1, description2);
	}
	
#region loading info

	/// <summary>
	/// Row 0 and blank rows are skipped, as are rows whose first column is empty or the header
	/// label; unknown ids log a warning and are skipped. Columns 1 to 8 must be integers, as
	/// Convert.ToInt32 throws on anything else. A repeated id keeps its first row.
	/// </summary>
	protected void LoadAllCharacterAnimationInfo() {
		allCharacterAnimationInfo = new Dictionary<BaseCharacterID, CharacterAnimationInfo>();
		
		string filename = "Documents/CharacterAnimationInfo";
		TextAsset file = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		
		if (file == null) {
			Debug.LogError("Can't load CharacterItemInfo.txt");
		}
		string allText = file.text;
		
		string[] rows = allText.Split(new char[]{'\n'});
		for (int i = 1; i < rows.Length; ++i) {
			string rowText = rows[i];
			if (rowText.Trim() == string.Empty) {
				continue;
			}
			
			string[] columns = GHTool.ParseRow(rowText);
			
			// Skip this info row
			if (columns[0].Trim() == "BaseCharacterID" || columns[0].Trim() == string.Empty) {
				continue;
			}
			
			string baseCharacterIDString = columns[0].Trim();
			object baseCharacterID = GHTool.GetEnum(typeof(BaseCharacterID), baseCharacterIDString);
			
			if (baseCharacterID == null) {
				Debug.LogWarning( baseCharacterIDString + " is not found in GHConst.BaseCharacterID");
				continue;					
			}
			BaseCharacterID iBCID = (BaseCharacterID)baseCharacterID;
			
			int[] animationInfos = new int[8];
			//column 1 - 8 are animation infos
			for( int j=0; j<8; j++ ) {
				animationInfos[j] = System.Convert.ToInt32( columns[1+j].Trim() );
			}
			
			CharacterAnimationInfo thisCAI = new CharacterAnimationInfo( iBCID, animationInfos[0], animationInfos[1], animationInfos[2], animationInfos[3], animationInfos[4], animationInfos[5], animationInfos[6], animationInfos[7] );
			
			if ( !allCharacterAnimationInfo.ContainsKey(iBCID) ) {
				allCharacterAnimationInfo.Add( iBCID, thisCAI );
			}
		}
	}
	
	/// <summary>
	/// Same row rules as the character table. Column 1 is the image name and column 2 onward holds
	/// one title per language, so each row needs at least 2 + GHConst.LANGUAGE_COUNT columns or the
	/// indexing throws.
	/// </summary>
	protected void LoadAllLeagueIconInfo() {
		allLeagueIconInfo = new Dictionary<LeagueID, LeagueIconInfo>();
		
		string filename = "Documents/LeagueIconInfo";
		TextAsset file = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		
		if (file == null) {
			Debug.LogError("Can't load LeagueIconInfo.txt");
		}
		string allText = file.text;
		
		string[] rows = allText.Split(new char[]{'\n'});
		for (int i = 1; i < rows.Length; ++i) {
			string rowText = rows[i];
			if (rowText.Trim() == string.Empty) {
				continue;
			}
			
			string[] columns = GHTool.ParseRow(rowText);
			
			// Skip this info row
			if (columns[0].Trim() == "LeagueID" || columns[0].Trim() == string.Empty) {
				continue;
			}
			
			string leagueIDString = columns[0].Trim();
			object leagueID = GHTool.GetEnum(typeof(LeagueID), leagueIDString);
			
			if (leagueID == null) {
				Debug.LogWarning( leagueIDString + " is not found in GHConst.LeagueID");
				continue;					
			}
			
			LeagueID iLID = (LeagueID)leagueID;
			string iImageName = columns[1].Trim();
			string[] iLeagueTitle = new string[GHConst.LANGUAGE_COUNT];
			// English takes column 2; the loop below then writes index j from column 2 + j, which
			// lines up when English is language 0.
			iLeagueTitle[ (int)Language.English] = columns[2].Trim();
			for( int j=1; j<GHConst.LANGUAGE_COUNT; j++ ) {
				iLeagueTitle[j] = columns[2+j].Trim();
			}
			
			LeagueIconInfo thisLII = new LeagueIconInfo( iLID, iImageName, iLeagueTitle );
			
			if ( !allLeagueIconInfo.ContainsKey(iLID) ) {
				allLeagueIconInfo.Add( iLID, thisLII );
			}
		}
	}
	
	/// <summary>
	/// Indexes the title by the player's current language; an unknown league logs an error and
	/// falls back to the Bronze1 entry, which must exist.
	/// </summary>
	public string GetLeagueTitle( LeagueID iLeagueID ){
		if( allLeagueIconInfo.ContainsKey( iLeagueID ) ){
			return allLeagueIconInfo[iLeagueID].leagueTitle[(int)instance.playerModel.optionLanguage];
		} else {
			
			Debug.LogError("GH: Error: Cannot find league id for:" + iLeagueID);
			return allLeagueIconInfo[LeagueID.Bronze1].leagueTitle[(int)instance.playerModel.optionLanguage];
		}
	}
	
	public string GetLeagueIconName( LeagueID iLeagueID ){
		if( allLeagueIconInfo.ContainsKey( iLeagueID ) ){
			return allLeagueIconInfo[iLeagueID].imageName;
		} else {
			Debug.LogError("GH: Error: Cannot find league image for:" + iLeagueID);
			return allLeagueIconInfo[LeagueID.Bronze1].imageName;
		}
	}
	
	/// <summary>
	/// Chapter ids must parse as integers; "||" in title and content becomes a line break. Unlike
	/// the other two loaders it uses Add directly, so a repeated chapter id throws
	/// ArgumentException.
	/// </summary>
	protected void LoadAllHelpInfo() {
		allHelpInfo = new Dictionary<int, HelpInfo>();
		
		string filename = "Documents/HelpInfo";
		TextAsset file = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		
		if (file == null) {
			Debug.LogError("Can't load HelpInfo.txt");
		}
		string allText = file.text;
		
		string[] rows = allText.Split(new char[]{'\n'});
		for (int i = 1; i < rows.Length; ++i) {
			string rowText = rows[i];
			if (rowText.Trim() == string.Empty) {
				continue;
			}
			
			string[] columns = GHTool.ParseRow(rowText);
			
			// Skip this info row
			if (columns[0].Trim() == "ChapterID" || columns[0].Trim() == string.Empty) {
				continue;
			}
			
			string chapterIDString = columns[0].Trim();
			int cID = -1;
			if( !int.TryParse(chapterIDString, out cID) ){
				Debug.LogWarning( chapterIDString + " is messed up!");
				continue;
			}
			string iTitleLocalized = columns[1];
			string iContentLocalized = columns[2];
			
			iTitleLocalized = iTitleLocalized.Replace("||","\n");
			iContentLocalized = iContentLocalized.Replace("||","\n");
			
			HelpInfo thisHI = new HelpInfo( cID, iTitleLocalized, iContentLocalized );
			
			allHelpInfo.Add( cID, thisHI );
		}
	}
	
	/// <summary>
	/// Missing chapters return an empty string after logging, so callers get no null.
	/// </summary>
	public string GetHelpTitle( int iChapterID ){
		if( allHelpInfo.ContainsKey( iChapterID ) ){
			return allHelpInfo[iChapterID].title;
		} else {
			Debug.LogError("GH: Error: Cannot find chapter id for:" + iChapterID);
			return string.Empty;
		}
	}
	
	public string GetHelpContent( int iChapterID ){
		if( allHelpInfo.ContainsKey( iChapterID ) ){
			return allHelpInfo[iChapterID].content;
		} else {
			Debug.LogError("GH: Error: Cannot find chapter id for:" + iChapterID);
			return string.Empty;
		}
	}
	
#endregion
	
#region saving/loading savefile
	
	/// <summary>
	/// Saves the game to the local save file.
	/// </summary>
	/// 
	/// <param name="iForceToSave">
	/// If this is a forced save.  (If false, the save may not happen because of various conditions in this function.)
	/// </param>
	public void SaveGame(bool iForceToSave) {
		if (isThisServer) {
			return;
		}
		
		if (LoadingModel.instance.GetGameState() != GameState.Normal) {
			return;
		}
		
		//only save after a minute
		if (!iForceToSave && ServerVarsModel.instance.GetCurrentServerTime() - lastSavedTime < MIN_SAVE_DURATION) {
			return;
		}
		
		if( playerModel.login_Name == null || playerModel.login_Name.Length < 1 ){
			Debug.LogError("not saving cause player model isn't syned");
			return;
		}
		
		SaveToSaveFile();
	}
	
	/// <summary>
	/// The save count is incremented before the master file is built, so the new file carries the
	/// highest count and wins in GetLatestMasterSaveFile. Only the current login's entry is
	/// rebuilt; the other accounts' entries are re-serialized unchanged.
	/// </summary>
	void SaveToSaveFile() {
		lastSavedTime = ServerVarsModel.instance.GetCurrentServerTime();
		// Pending customizations are saved first so the JSON gathered below includes them.
		MenuHandler.instance.mainMenu.customizationPanel.SaveCustomizations(true);
		playerModel.IncrementSaveCount();
		
		PlayerSaveFile saveFile = new PlayerSaveFile();
		saveFile.auth_Token = playerModel.auth_Token;
		saveFile.login_Name = playerModel.login_Name;
		saveFile.account_email = playerModel.account_email;
		saveFile.isRegistered = playerModel.isRegistered;
		saveFile.isLoginThroughFaceBook = playerModel.isLoginThroughFaceBook;
		saveFile.lastLeagueIDValue = (int)playerModel.league;
		saveFile.option_sound_on = playerModel.optionSoundOn;
		saveFile.option_music_on = playerModel.optionMusicOn;
		saveFile.option_language = playerModel.optionLanguage;
		saveFile.lastReadLobbyHint = playerModel.lastReadLobbyHint;
		saveFile.allCharacterCustomizationsJSON = instance.customizationModel.GetAllCharacterCustomizationsJSON();
		saveFile.lastUsedBaseCharacterID = instance.customizationModel.currentCharacter;
		saveFile.allChatHistoryJSON = ChatModel.instance.GetSaveJSON();
		saveFile.adsModelSaveString = AdsModel.instance.GetSavedString();
		saveFile.objectiveJSON = instance.objectiveModel.GetJSONObjectives();
		saveFile.leaguePanelState = (int)LeagueAndFriendsModel.instance.leaguePanelState;
		saveFile.allPlayerInfoString = AllPlayerInfoModel.instance.GetAllPLayerInfoJSON();
		saveFile.lastSavedTime = ServerVarsModel.instance.GetCurrentServerTime();
		
		allPlayerSaveFiles[playerModel.login_Name] = saveFile.GetSaveDict();
		//save stuff into master save file and save file
		MasterSaveFile masterSaveFile = new MasterSaveFile();
		masterSaveFile.saveCount = playerModel.saveCount;
		if (playerModel.login_Name == null || playerModel.login_Name == string.Empty) {
			masterSaveFile.lastLoginName = lastSaveFileLoginName;
		} else {
			masterSaveFile.lastLoginName = playerModel.login_Name;
		}
		
		masterSaveFile.lastSavedVersion = appVersion;
			
		masterSaveFile.allPlayerSaveFilesString = Json.Serialize(allPlayerSaveFiles);
		if( isTestMode )
			Debug.Log ("saving player save file, length:" + masterSaveFile.allPlayerSaveFilesString.Length);
		masterSaveFile.Save();
	}
	
	/// <summary>
	/// Reads every slot and keeps the strictly highest save count; ties keep the lower slot, and a
	/// file with count 0 is never chosen. Example: counts 4, 6, 5 select slot 1; all missing
	/// returns null, which Awake treats as a new game.
	/// </summary>
	MasterSaveFile GetLatestMasterSaveFile() {
		
		MasterSaveFile latestMasterSaveFile = null;
		
		int maxSaveCount = 0;
		int saveFileBestIndex = 0;
		
		for( int i=0; i < GHConst.SAVE_FILE_COUNT ; i ++){
			MasterSaveFile masterSaveFile = SaveLoad.ReadSaveFile( GHConst.SAVE_FILE_NAME + (i) + GHConst.SAVE_FILE_NAME_EXTENSION, typeof(MasterSaveFile)) as MasterSaveFile;
			
			if ( masterSaveFile != null && masterSaveFile.saveCount > maxSaveCount) {
				saveFileBestIndex = i;
				maxSaveCount = masterSaveFile.saveCount;
				latestMasterSaveFile = masterSaveFile;
			}
		}
		if (latestMasterSaveFile == null) {
			print("No master save file founded, creating a new master save file. It's a new game! ");
		} else {
			print("Loading save file:" + GHConst.SAVE_FILE_NAME + saveFileBestIndex + GHConst.SAVE_FILE_NAME_EXTENSION);
		}
		return latestMasterSaveFile;
	}
	
#endregion
	
	#region toggle backgrounds

	/// <summary>
	/// For a new game, the first sync triggers one extra full resync and skips the notification
	/// fetch in that call; an unregistered player without a social id gets the temporary-account
	/// panel once. On a first login it fetches notifications unless skipped, fires
	/// newSaveFileLoadedDelegate and forces a save. The language is reapplied on every sync.
	/// </summary>
	void PlayerModelSyncedHanlder( bool iIsFirstLogin ) {
		bool syncNewsMessage = true;
		if (isNewGame) {
			if (!newGameSyncedDone) {
				newGameSyncedDone = true;
				//we need to resync
				LoadingModel.instance.ResyncEverything();
				syncNewsMessage = false;
			}
			
			if( !loginAssignedPanelCreated && !playerModel.isRegistered ){
				loginAssignedPanelCreated = true;
				if( playerModel.facebookID == null || playerModel.facebookID.Length < 1){
					StartCoroutine(CreateLoginAssignedPanelSoon());
				}
			}
		}
		
		
		if (iIsFirstLogin) {
			if (syncNewsMessage) {
				BackgroundUpdateManager.instance.GetUnreadNotifications();
			}
			
			if (newSaveFileLoadedDelegate != null) {
				newSaveFileLoadedDelegate();
			}
			SaveGame(true);
		}
		
		playerModel.SetOptionLanguage(playerModel.optionLanguage);
	}
	#endregion
	
	
#region url related
	
	// The web server this game talks to when a start or a test names one on this machine.
	public static string lobbyURL = null;
	
	/// <summary>
	/// An explicitly set lobbyURL overrides the choice between the production and alternate address
	/// made by useProductionURL.
	/// </summary>
	public static string GetLobbyURL(){
		if( lobbyURL != null ){
			return lobbyURL;
		}
		if( useProductionURL ){
			return "http://api.racegame.example";
		} else {
			return "http://203.0.113.10:80";
		}
	}
	
	public string GetAndroidPubKey(){
		return "YOUR_ANDROID_PUBLIC_KEY";
	}
	
	public string GetAndroidAppID(){
		string appID = "YOUR_ANDROID_APP_ID";
		return appID;
	}
	
	public string GetAppleID(){
		return "YOUR_APPLE_APP_ID";
	}
	
	/// <summary>
	/// Chooses the store link from deviceType, with isAmazonAppStore selecting the alternate
	/// Android store; other device types get an empty string.
	/// </summary>
	public string GetRateGameURL(){
		
		string url = string.Empty;
		if( deviceType == DeviceType.iOS ){
			string appID = GetAppleID();
			url = "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id="+appID+"&pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8";
		} else if( deviceType == DeviceType.android ){
			string appID = GetAndroidAppID();
			if( !isAmazonAppStore ){
				url = "market://details?id=" + appID;
			} else {
				url = "http://www.amazon.com/gp/mas/dl/android?p=" + appID;
			}
		}
		return url;
	}
	
	public void OpenAppInAppStore(){
		
		string url = string.Empty;
		string appID = GetAndroidAppID();
		url = "market://details?id=" + appID;
		Application.OpenURL( url );
	}
	
#endregion
	
	/// <summary>
	/// Forwards a failed player sync to any subscribers of syncPlayerModelFailedDelegate.
	/// </summary>
	public void PlayerModelCallWhenFailToSync() {
		if (syncPlayerModelFailedDelegate != null) {
			syncPlayerModelFailedDelegate();
        }
	}
	
	/// <summary>
	/// Loads every GameObject under the three resource folders and registers with uLink only those
	/// carrying a uLink network view, so only those can be network-instantiated.
	/// </summary>
	public void RegisterNetworkPrefabs() {
		
		List<object> allPrefabs = new List<object>();
		allPrefabs.AddRange( Resources.LoadAll("PrefabsItems", typeof(GameObject)) );
		
		allPrefabs.AddRange( Resources.LoadAll("PrefabsWeapons", typeof(GameObject)) );
		
		allPrefabs.AddRange( Resources.LoadAll("PrefabsMount", typeof(GameObject)) );
		
		foreach(GameObject iPrefab in allPrefabs){
			//only add for those that have a network view
			if( iPrefab.uLinkNetworkView() != null ){
				uLink.NetworkInstantiator.AddPrefab(iPrefab);
			}
		}
	}
	
}
