/*
 * Drives a menu panel with two tabs, League and Friends, that fetches player lists from WebModel,
 * turns the returned dictionaries into PlayerInfo rows and shows them in two scroll lists. A tab
 * switch, a repeating timer, a player-model sync or a friend-state change starts a request. The
 * success handlers then rebuild the matching list and set a per-tab "created" flag. That flag
 * decides whether later refreshes run at once or after a delay, and whether a loading label is
 * shown. Friend rows are sorted so that online players and the local player come first. They are
 * reused in place on each refresh, and a single row can be moved when its sort value changes. A
 * static instance set in Awake lets other scripts reach the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeagueAndFriendsModel : MonoBehaviour
{
	/// <summary>
	/// Signature of the callback fired when a league fetch succeeds, and also when either update
	/// method finds no auth token and makes no request.
	/// </summary>
	public delegate void LeagueInfoSyncedDelegate();

	/// <summary>
	/// Set in Awake and never cleared, so it points at the most recently awakened panel.
	/// </summary>
	private static LeagueAndFriendsModel sharedInstance = null;
	public LeagueAndFriendsModel.LeagueInfoSyncedDelegate leagueInfoSyncedDelegate;
	public GameObject panelLeftGO;
	public GameObject panelRightGO;
	public GameObject panelBottomGO;
	public GameObject panelCenterGO;
	public GameObject menuLeagueContainer;
	public GameObject menuFriendsContainer;
	public GameObject LeagueBarContainerPrefab;
	public UIScrollList leagueScrollList;
	public UIScrollList friendsScrollList;

	private List<MenuFriendsContainerScript> allMenuFriendsContainerScript;
	private List<MenuLeagueContainerScript> allMenuLeagueContainerScript;
	public tk2dButton leagueButton;
	public tk2dButton friendsButton;
	public tk2dButton friendsPanelFacebookButton;
	public tk2dSlicedSprite leagueButtonSprite;
	public tk2dSlicedSprite friendsButtonSprite;
	public GameObject playerSearchContainer;
	public SpriteText loadingText;
	public SpriteText leagueText;
	public SpriteText friendsText;
	public SpriteText addFriendsText1;
	public SpriteText addFriendsText2;

	/// <summary>
	/// Scroll lists are hidden by moving them to this position, not by deactivating them, so their
	/// items stay alive between tab switches.
	/// </summary>
	private Vector3 SCROLL_LIST_OUT_POS = GHConst.POS_OFF_SCREEN;
	/// <summary>
	/// Captured in Awake from the scene positions, so both lists must sit at their visible
	/// positions when the scene loads.
	/// </summary>
	private Vector3 SCROLL_LIST_LEAGUE_IN_POS;
	private Vector3 SCROLL_LIST_FRIENDS_IN_POS;

	private List<PlayerInfo> leagueInfo = new List<PlayerInfo>();
	private List<PlayerInfo> friendsInfo = new List<PlayerInfo>();
	/// <summary>
	/// Cap on friend rows that UpdateAllFriendsItems builds. Entries past the first 100 stay in
	/// friendsInfo but get no row.
	/// </summary>
	private int MAX_FRIENDS_TO_DISPLAY = 100;

	private PlayerDataPanelScript playerDataPanel;

	/// <summary>
	/// True once a friends fetch has succeeded since the last reset in PlayerModelSyncedHandler. A
	/// failed fetch leaves it false, so the next Friends tab press tries again.
	/// </summary>
	private bool friendScrollListCreated;
	private bool leagueScrollListCreated;

	/// <summary>
	/// Busy flag that keeps UpdateFriendsListEnum and UpdateFriendsInfo from starting a second
	/// friends request while one is running. Both completion handlers clear it.
	/// </summary>
	private bool isDownloadingFriendsList = false;
	private bool isDownloadingLeagueList = false;

	public static LeagueAndFriendsModel instance
	{
		get
		{
			return sharedInstance;
		}
	}

	public LeaguePanelState leaguePanelState { get; private set; }

	public bool isLeagueAndFriendPanelShowing { get; private set; }

	/// <summary>
	/// Publishes the singleton and records the on-screen scroll positions before Start runs
	/// GoToTab, which moves the lists.
	/// </summary>
	private void Awake()
	{
		isLeagueAndFriendPanelShowing = false;
		sharedInstance = this;
		SCROLL_LIST_LEAGUE_IN_POS = leagueScrollList.transform.localPosition;
		SCROLL_LIST_FRIENDS_IN_POS = friendsScrollList.transform.localPosition;

		allMenuFriendsContainerScript = new List<MenuFriendsContainerScript>();
		allMenuLeagueContainerScript = new List<MenuLeagueContainerScript>();
	}

	/// <summary>
	/// Uses MenuHandler and GameModel instances, so those must exist by the time Start runs. It
	/// restores the last saved tab without fetching, because GoToTab gets false; the sync handler
	/// or a tab press fetches later.
	/// </summary>
	private void Start()
	{
		Camera camera = MenuHandler.instance.HUDCamera;
		leagueButton.viewCamera = camera;
		friendsButton.viewCamera = camera;
		friendsPanelFacebookButton.viewCamera = camera;
		leagueButton.ButtonPressedEvent += LeagueButtonPressedHandler;
		friendsButton.ButtonPressedEvent += FriendsButtonPressedHandler;
		friendsPanelFacebookButton.ButtonPressedEvent += FriendsPanelFacebookButtonHandler;
		PlayerModel.languageChangedDelegate += UpdateLanguage;
		PlayerModel.playerModelSyncedDelegate += PlayerModelSyncedHandler;

		if (GameModel.instance.GetCurrentSaveFile() == null)
		{
			GoToTab(LeaguePanelState.Friends, false);
		}
		else
		{
			GoToTab((LeaguePanelState)GameModel.instance.GetCurrentSaveFile().leaguePanelState, false);
		}
		// InvokeRepeating finds the method by its string name, so renaming UpdateFriendsListEnum
		// would silently stop the periodic refresh.
		InvokeRepeating("UpdateFriendsListEnum", ServerVarsModel.friendsListAutoRefreshRate, ServerVarsModel.friendsListAutoRefreshRate);
	}

	/// <summary>
	/// The delegates are static, so without these removals they would keep calling into a destroyed
	/// panel.
	/// </summary>
	private void OnDestroy()
	{
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
		PlayerModel.playerModelSyncedDelegate -= PlayerModelSyncedHandler;
	}

	public void UpdateFriendsListEnum()
	{
		// Timer entry started by InvokeRepeating. It fetches only while no friends download is
		// running, the client is in MainMenu or Lobby, and the Friends tab is active. It sets the
		// busy flag that the success and failure handlers clear.
		if (!isDownloadingFriendsList)
		{
			if (ClientLogic.instance.clientState == ClientState.MainMenu ||
			    ClientLogic.instance.clientState == ClientState.Lobby)
			{
				// Reads the state through the static instance rather than this. The two are the
				// same object only while this panel is the latest one awakened.
				if (instance.leaguePanelState == LeaguePanelState.Friends)
				{
					isDownloadingFriendsList = true;
					WebModel.instance.GetFriendsList(
															 false,
															 GetFriendsInfoSuccessfulHandler,
															 GetFriendsInfoFailedHandler);
				}
			}
		}
	}

	/// <summary>
	/// Subtracts the local player's own entry, which UpdateFriendsPanel always appends. Example: 4
	/// entries are shown as 3 friends.
	/// </summary>
	public int GetTotalFriendCount()
	{
		if (friendsInfo == null)
		{
			return 0;
		}

		return friendsInfo.Count - 1; //don't show count of me
	}

	public void FriendInviteAcceptedHandler(string iLoginName)
	{
		UpdateFriendState(iLoginName, "acc");
	}

	public void FriendInviteRejectedHandler(string iLoginName)
	{
		UpdateFriendState(iLoginName, "str");
	}

	/// <summary>
	/// Plays a sound and opens a yes/no notice whose sender id is the inviter's login name. The
	/// accept and reject handlers below read that id back.
	/// </summary>
	public void ReceivedFriendInviteHandler(string iLoginName)
	{
		SoundManager.instance.PlaySound(SoundEnum.Beep1Sound);
		SmallNotificationModel.instance.CreateYesNoNotification(AcceptBeFriendsHandler, RejectBeFriendsHandler, iLoginName + ":", "Let's be friends!", "friend_invite", iLoginName, string.Empty);
	}

	/// <summary>
	/// Only failures get a handler. A successful accept updates the list through
	/// FriendInviteAcceptedHandler, or through a later refresh.
	/// </summary>
	private void AcceptBeFriendsHandler(SmallNotificationScript iSmallNotificationScript)
	{
		WebModel.instance.ModifyFriendRequest((string)iSmallNotificationScript.senderID, "acc", null, ModifyFriendRequestFailedHandler, (string)iSmallNotificationScript.senderID);
	}

	private void RejectBeFriendsHandler(SmallNotificationScript iSmallNotificationScript)
	{
		WebModel.instance.ModifyFriendRequest((string)iSmallNotificationScript.senderID, "rej", null, ModifyFriendRequestFailedHandler, (string)iSmallNotificationScript.senderID);
	}

	private void ModifyFriendRequestFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		Debug.LogError("GH:ModifyFriendRequestFailedHandler(" + iErrorCode + ")" + iErrorMessage);
	}

	/// <summary>
	/// Returns an empty string when the panel has never been created or is hidden.
	/// </summary>
	public string GetCurrentPlayerDataPanelLoginName()
	{
		if (playerDataPanel != null && playerDataPanel.IsPlayerDataPanelShowing())
		{
			return playerDataPanel.GetCurrentLoginName();
		}
		return string.Empty;
	}

	public void HidePlayerDataPanel()
	{
		if (playerDataPanel != null && playerDataPanel.IsPlayerDataPanelShowing())
		{
			playerDataPanel.HidePlayerDataPanel();
		}
	}

	/// <summary>
	/// Creates the player data panel on first use, parents it under MenuHandler and puts it at its
	/// baked position. Later calls reuse that instance and only load new data into it.
	/// </summary>
	public void OpenPlayerInfoDialog(string iLoginName, bool iForceToLoadFromServer = false)
	{
		if (playerDataPanel == null)
		{
			playerDataPanel = ((GameObject)Instantiate(MenuHandler.instance.prefabPlayerDataPanel)).GetComponent<PlayerDataPanelScript>();
			playerDataPanel.transform.parent = MenuHandler.instance.transform;
			Vector3 bakedPos = GHTool.GetBakedPosition(playerDataPanel.gameObject, false);
			playerDataPanel.transform.localPosition = new Vector3(bakedPos.x, bakedPos.y, bakedPos.z);
		}
		playerDataPanel.LoadPlayerInfo(iLoginName, iForceToLoadFromServer);
	}

	/// <summary>
	/// Acts as a toggle: a second click on the player whose details are open closes the panel, and
	/// any other click opens or switches it.
	/// </summary>
	public void MenuFriendsContainerClickedHandler(string iLoginName)
	{
		if (playerDataPanel != null &&
		    playerDataPanel.IsPlayerDataPanelShowing() &&
		    playerDataPanel.GetCurrentLoginName() == iLoginName)
		{
			playerDataPanel.HidePlayerDataPanel();
		}
		else
		{
			OpenPlayerInfoDialog(iLoginName);
		}
	}

	/// <summary>
	/// Sets the active tab, shows or hides the loading label based on whether that tab's list has
	/// loaded, and fetches only if asked to and not loaded yet. It swaps the two lists between
	/// their on-screen and off-screen positions and tints the buttons: the active one opaque white,
	/// the inactive one grey at 0.2 alpha.
	/// </summary>
	private void GoToTab(LeaguePanelState iLeaguePanelState, bool iNeedToGetInfoIfNotLoaded)
	{
		leaguePanelState = iLeaguePanelState;
		float halfTransparent = 0.5f;

		if (leaguePanelState == LeaguePanelState.Friends)
		{
			if (!friendScrollListCreated)
			{
				ShowLoadingText();
			}
			else
			{
				loadingText.gameObject.SetActive(false);
			}

			if ((!friendScrollListCreated) && iNeedToGetInfoIfNotLoaded)
			{
				UpdateFriendsInfo();
			}

			//Move in friends panel, move out league panel
			leagueScrollList.transform.localPosition = SCROLL_LIST_OUT_POS;
			friendsScrollList.transform.localPosition = SCROLL_LIST_FRIENDS_IN_POS;
			friendsButtonSprite.color = new Color(1,1,1,1);
			leagueButtonSprite.color = new Color(halfTransparent,halfTransparent,halfTransparent,0.2f);
		}
		else
		{
			if (!leagueScrollListCreated)
			{
				ShowLoadingText();
			}
			else
			{
				loadingText.gameObject.SetActive(false);
			}

			if ((!leagueScrollListCreated) && iNeedToGetInfoIfNotLoaded)
			{
				ShowLoadingText();
				UpdateLeagueInfo();
			}


			//Move in league panel, move out friends panel
			leagueScrollList.transform.localPosition = SCROLL_LIST_LEAGUE_IN_POS;
			friendsScrollList.transform.localPosition = SCROLL_LIST_OUT_POS;
			friendsButtonSprite.color = new Color(halfTransparent,halfTransparent,halfTransparent,0.2f);
			leagueButtonSprite.color = new Color(1,1,1,1);
		}
	}

	/// <summary>
	/// Delayed league refresh. It is skipped if the panel was hidden during the wait.
	/// </summary>
	IEnumerator UpdateLeagueInfoSoon(float iWaitTime)
	{
		yield return new WaitForSeconds(iWaitTime);
		if (isLeagueAndFriendPanelShowing)
		{
			UpdateLeagueInfo();
		}
	}

	//the website can handle multiple downloads, so show regardless of what panel we are in
	public void UpdateLeagueInfo()
	{
		// With no auth token, no request is made, but listeners of leagueInfoSyncedDelegate are
		// still called.
		if (GameModel.instance.playerModel.auth_Token == null ||
		    GameModel.instance.playerModel.auth_Token == string.Empty)
		{
			if (leagueInfoSyncedDelegate != null)
			{
				leagueInfoSyncedDelegate();
			}
		}
		else
		{
			if (isDownloadingLeagueList)
			{
				Debug.LogWarning("Already downloading league list, don't try again");
				return;
			}
			WebModel.instance.GetLeagueInfo(GetLeagueInfoSuccessfulHandler,
			                                                    GetLeagueInfoFailedHandler);
		}
	}

	/// <summary>
	/// Shows the label with the given text. The failure handlers use it to show a localized failure
	/// message in the same spot.
	/// </summary>
	private void ShowLoadingText(string iText)
	{
		loadingText.Text = iText;
		loadingText.gameObject.SetActive(true);
	}

	private void ShowLoadingText() 	{	ShowLoadingText("LOADING...");	}

	/// <summary>
	/// Sets the flag that the delayed refresh coroutines check, so refreshes only run while the
	/// panel is in view.
	/// </summary>
	public void ShowLeaguePanel()
	{
		isLeagueAndFriendPanelShowing = true;
		leagueScrollList.gameObject.SetActive(true);
		friendsScrollList.gameObject.SetActive(true);
		GHTool.MoveIn(gameObject);
	}

	/// <summary>
	/// Clearing the flag makes pending UpdateFriendsInfoSoon and UpdateLeagueInfoSoon calls do
	/// nothing.
	/// </summary>
	public void HideLeaguePanel()
	{
		isLeagueAndFriendPanelShowing = false;
		GHTool.MoveOut(gameObject);
		if (playerDataPanel != null)
		{
			playerDataPanel.HidePlayerDataPanel();
		}
	}
	/// <summary>
	/// Deactivates both lists without changing the showing flag or the panel position.
	/// ShowLeaguePanel turns them back on.
	/// </summary>
	public void HideLeaguePanelScrollList()
	{
		leagueScrollList.gameObject.SetActive(false);
		friendsScrollList.gameObject.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the league list from scratch on every fetch. The league tab has no row reuse like
	/// the friends tab.
	/// </summary>
	private void UpdateLeaguePanel(List<object> iList)
	{
		if (leaguePanelState == LeaguePanelState.League)
		{
			loadingText.gameObject.SetActive(false);
		}
		leagueInfo.Clear();

		//clear the list
		leagueScrollList.ClearList(true);
		for (int j = leagueScrollList.Count; j >= 1; j--)
		{
			leagueScrollList.RemoveItem(j, true);
		}

		if (iList != null && iList.Count > 0)
		{
			int myNumOfGamesPlayed = GameModel.instance.playerModel.numOfGamesPlayed;
			LeagueID myLeague = GameModel.instance.playerModel.league;

			// Below the games threshold, the list holds one row that shows the games still needed.
			// Example: with a threshold of N and 1 game played, the row shows N - 1.
			if (myNumOfGamesPlayed >= GHConst.NUM_GAMES_SHOW_LEAGUE)
			{
				for (int j = 0; j < iList.Count; j++)
				{
					Dictionary<string, object> playerInfoDictionary = iList[j] as Dictionary<string, object>;
					string login_name = (string) playerInfoDictionary["login_name"];
					// Entries with a null login name or one shorter than 3 characters are skipped.
					if (login_name == null || login_name.Length < 3)
					{
						continue;
					}
					PlayerInfo info = new PlayerInfo(
							(string) playerInfoDictionary["login_name"],
							(string) playerInfoDictionary["display_name"],
							Convert.ToInt32(playerInfoDictionary["points"]),
							"str",
							string.Empty,
							GameModel.instance.playerModel.league,
							string.Empty
							);
					// Inserting each entry into the sorted list as it is read gives descending
					// points without a separate sort pass.
					AddToSortedList(info, leagueInfo);
				}
				CreateAllLeagueItems(myLeague, true);
			}
			else
			{
				CreatePlayMoreGamesItem(GHConst.NUM_GAMES_SHOW_LEAGUE - myNumOfGamesPlayed);
			}
		}
		else
		{
			//tried to get league info after we played 3 games but don't have internet
			CreateNeedInternetItem();
		}
	}

	/// <summary>
	/// If the player has a league, a bar item goes into the list first. Each entry then becomes a
	/// row numbered from 1. The row whose display name matches the local player is highlighted and
	/// may be scrolled to.
	/// </summary>
	private void CreateAllLeagueItems(LeagueID iLeagueID, bool iNeedToScrollToMe)
	{
		allMenuLeagueContainerScript.Clear();

		if (iLeagueID != LeagueID.None)
		{
			LeagueBarContainerScript leagueBarContainer = ((GameObject)Instantiate(LeagueBarContainerPrefab)).GetComponent<LeagueBarContainerScript>();
			leagueScrollList.AddItem(leagueBarContainer.gameObject);
			//change it to a bar
			string leagueBarSpriteName = "menuLeagueBar"+iLeagueID.ToString().Substring(0, iLeagueID.ToString().Length-1);
			if (iLeagueID == LeagueID.BigBoss)
			{
				leagueBarSpriteName = "menuLeagueBarBoss";
			}
			GHTool.ChangeSprite(leagueBarContainer.leagueBarSprite, leagueBarSpriteName);
		}
		int foundMeAt = -1;

		string myDisplayName = GameModel.instance.playerModel.GetDisplayName();

		for (int j = 0; j < leagueInfo.Count; j++)
		{
			GameObject leagueContainerGO = ((GameObject) Instantiate(menuLeagueContainer));
			MenuLeagueContainerScript menuLeagueContainerScript = leagueContainerGO.GetComponent<MenuLeagueContainerScript>();
			menuLeagueContainerScript.InitMenuLeagueContainer(j + 1, leagueInfo[j].displayName, leagueInfo[j].loginName, leagueInfo[j].points);
			if (leagueInfo[j].displayName == myDisplayName)
			{
				menuLeagueContainerScript.Highlight();
				foundMeAt = j;
			}
			leagueScrollList.AddItem(leagueContainerGO.GetComponent<UIListItemContainer>());
			allMenuLeagueContainerScript.Add(menuLeagueContainerScript);
		}
		// Rows at index 6 or lower need no scrolling, so the view only moves when the player's row
		// is farther down.
		if (iNeedToScrollToMe && foundMeAt > 6)
		{
			leagueScrollList.ScrollToItem(foundMeAt, 1f);
		}
	}

	private void CreatePlayMoreGamesItem(int numOfGamesLeft)
	{
		GameObject meContainerGO = ((GameObject) Instantiate(menuLeagueContainer));
		MenuLeagueContainerScript menuLeagueContainerScript = meContainerGO.GetComponent<MenuLeagueContainerScript>();
		menuLeagueContainerScript.InitPlayMoreContainer(numOfGamesLeft);
		leagueScrollList.AddItem(meContainerGO.GetComponent<UIListItemContainer>());
	}

	private void CreateNeedInternetItem()
	{
		GameObject meContainerGO = ((GameObject)Instantiate(menuLeagueContainer));
		MenuLeagueContainerScript menuLeagueContainerScript = meContainerGO.GetComponent<MenuLeagueContainerScript>();
		menuLeagueContainerScript.InitNeedInternetContainer();
		leagueScrollList.AddItem(meContainerGO.GetComponent<UIListItemContainer>());
	}

	/// <summary>
	/// Inserts before the first entry with strictly fewer points, which keeps the list in
	/// descending order and puts ties in arrival order. Example: [50,40,30] plus 40 gives
	/// [50,40,40,30], with the new 40 second among the 40s.
	/// </summary>
	private void AddToSortedList(PlayerInfo nextPlayer, List<PlayerInfo> iList)
	{
		if (iList.Count == 0)
		{
			iList.Add(nextPlayer);
		}
		else
		{
			bool needToAdd = true ;
			for (int j = 0; needToAdd && j < iList.Count;j++) 
			{
				if (nextPlayer.points > iList[j].points) {
					iList.Insert(j,nextPlayer);
					needToAdd = false;
				}
			}
			if (needToAdd)
			{
				iList.Add(nextPlayer);
			}
		}
	}

	/// <summary>
	/// Sorts the list of PlayerInfo
	/// </summary>
	/// <returns>The sorted list.</returns>
	/// <param name="iList">List.</param>
	/// <param name="iIsAccending">If set to <c>true</c> sort from lowest to highest</param>
	private List<PlayerInfo> QuickSort(List<PlayerInfo> iList, bool iIsAccending)
	{
		if (iList.Count <= 1)
		{
			return iList; //an empty list is already sorted
		}

		//pick pivot element P
		int median = iList.Count / 2;
		PlayerInfo pivot = iList[median];
		iList.RemoveAt(median);

		//convert the player's info into a comparable value
		int pivotValue = GetPlayerInfoValue(pivot);

		// move elements to the left or right of P according to the sort order
		List<PlayerInfo> leftList = new List<PlayerInfo>();
		List<PlayerInfo> rightList = new List<PlayerInfo>();
		
		for (int j = 0; j < iList.Count; j++)
		{
			int nextPlayerInfoValue = GetPlayerInfoValue(iList[j]);
			if (nextPlayerInfoValue < pivotValue)
			{
				if (iIsAccending)
				{
					leftList.Add(iList[j]);
				}
				else
				{
					rightList.Add(iList[j]);
				}
			}
			else
			{
				if (iIsAccending)
				{
					rightList.Add(iList[j]);
				}
				else
				{
					leftList.Add(iList[j]);
				}
			}
		}

		//recursively sort and combine lists
		List<PlayerInfo> sortedList = new List<PlayerInfo>();
		sortedList.AddRange(QuickSort(leftList, iIsAccending));
		sortedList.Add(pivot);
		sortedList.AddRange(QuickSort(rightList, iIsAccending));
		return sortedList;
	}

	/// <summary>
	/// Adds 100000 to the points of online players, in-game players and the local player. An online
	/// player with 50 points scores 100050 and so ranks above an offline player with 900. A null
	/// entry scores 0.
	/// </summary>
	private int GetPlayerInfoValue(PlayerInfo iPlayerInfo)
	{
		//this puts online players on top
		if (iPlayerInfo == null)
		{
			return 0;
		}

		//player in lobby || player in game || Me 
		if (iPlayerInfo.onlineState == PlayerOnlineState.Online || iPlayerInfo.onlineState == PlayerOnlineState.InGame || iPlayerInfo.loginName == GameModel.instance.playerModel.login_Name)
		{
			return iPlayerInfo.points + 100000;
		}

		return iPlayerInfo.points;
	}

	/// <summary>
	/// Writes the points as a comma-separated line at error log level.
	/// </summary>
	private void PrintList(List<PlayerInfo> iList)
	{
		string testString = string.Empty;
		for (int j = 0; j < iList.Count; j++)
		{
			testString = testString + iList[j].points + ",";
		}
		
		Debug.LogError(testString);
	}

	/// <summary>
	/// Updates the shared cache, schedules a friends refresh after one second, and updates the open
	/// detail panel if it shows this player. For an accept, it also shows a notice using the cached
	/// display name, or the login name if none is cached, and marks the player online.
	/// </summary>
	public void UpdateFriendState(string iLoginName, string iFriendState)
	{
		AllPlayerInfoModel.instance.UpdateFriendState(iLoginName, iFriendState);
		StartCoroutine(UpdateFriendsInfoSoon(1f));

		if ((playerDataPanel != null) &&
		    (playerDataPanel.GetCurrentLoginName() == iLoginName))
		{
			playerDataPanel.UpdateFriendState(iFriendState);
		}

		if (iFriendState == "acc")
		{
			string displayName = iLoginName;
			PlayerInfo playerInfo = AllPlayerInfoModel.instance.GetCachedPlayerInfo(iLoginName);
			if (playerInfo != null)
			{
				string pd = playerInfo.displayName;
				if (pd != null && pd != string.Empty)
				{
					displayName = pd;
				}
			}

			SmallNotificationScript smallNotification = SmallNotificationModel.instance.CreateAlertNotification(string.Empty, string.Empty);
			smallNotification.SetBigDescription(LocalizationModel.GetLocalizedString("You and ") + GHConst.COLOR_OTHER_NAME + displayName + GHConst.COLOR_SMALL_NOTIFICATION_DESCRIPTION + " are now friends!");
			smallNotification.MoveAcceptButtonToCenter();
			AllPlayerInfoModel.instance.UpdateFriendOnlineStatus(iLoginName, true);
		}
	}

	/// <summary>
	/// Delayed friends refresh. Like the league version, it does nothing if the panel was hidden
	/// during the wait.
	/// </summary>
	IEnumerator UpdateFriendsInfoSoon(float iWaitTime)
	{
		yield return new WaitForSeconds(iWaitTime);
		if (isLeagueAndFriendPanelShowing)
		{
			UpdateFriendsInfo();
		}
	}

	public void UpdateFriendsInfo()
	{
		UpdateFriendsInfo(false);
	}

	//the website can handle multiple downloads, so show regardless of what panel we are in
	public void UpdateFriendsInfo(bool iForceRefresh)
	{
		if (GameModel.instance.playerModel.auth_Token == null ||
		    GameModel.instance.playerModel.auth_Token == string.Empty)
		{
			if (leagueInfoSyncedDelegate != null)
			{
				leagueInfoSyncedDelegate();
			}
		}
		else
		{
			if (!isDownloadingFriendsList)
			{
				WebModel.instance.GetFriendsList(
								iForceRefresh,
				                 GetFriendsInfoSuccessfulHandler,
				                 GetFriendsInfoFailedHandler
				                 );
			}
			else
			{
				Debug.LogWarning("already downloading friends list, don't try again");
			}
		}
	}

	/// <summary>
	/// Counts rows in the scroll list rather than entries in friendsInfo, so this value is at most
	/// MAX_FRIENDS_TO_DISPLAY - 1, unlike GetFriendsCount.
	/// </summary>
	public int GetFriendCount()
	{
		int friendCount = 0;
		if (friendsScrollList != null)
		{
			friendCount = friendsScrollList.Count - 1; //subtract 1 for the me account
		}
		return friendCount;
	}

	/// <summary>
	/// Only entries with status "acc" or "req" become rows. The local player is added as an
	/// accepted, online entry, and everything is sorted by GetPlayerInfoValue so online players
	/// come first before the rows are refreshed. A null list shows a single "need internet" row
	/// instead.
	/// </summary>
	public void UpdateFriendsPanel(List<object> iList)
	{
		if (leaguePanelState == LeaguePanelState.Friends)
		{
			loadingText.gameObject.SetActive(false);
		}

		friendsInfo.Clear();

		if (iList != null)
		{
			for (int j = 0; j < iList.Count; j++)
			{
				Dictionary<string, object> playerInfoDictionary = iList[j] as Dictionary<string, object>;
				string login_name = (string) playerInfoDictionary[GHConst.field_login_name];
				if (login_name == null || login_name.Length < 3)
				{
					continue;
				}

				string currentState = (string)playerInfoDictionary[GHConst.field_status];

				//req = request   acc = accepted
				//no need to show friends if we are not connected), but do add their accounts to the cache
				if (currentState == "acc" || currentState == "req")
				{
					string facebookID = string.Empty;
					if (playerInfoDictionary.ContainsKey(GHConst.field_facebook_id))
					{
						facebookID = (string)playerInfoDictionary[GHConst.field_facebook_id];
					}

					string fbName = string.Empty;
					if (playerInfoDictionary.ContainsKey(GHConst.field_facebook_name))
					{
						fbName = (string)playerInfoDictionary[GHConst.field_facebook_name];
					}

					// An empty or unknown league string still maps to a LeagueID through
					// GetLeagueID below: Bronze1 or None.
					string leagueString = WebModel.GetStringFromResponseData(GHConst.field_player_league_name, playerInfoDictionary);

					PlayerOnlineState onlineState = PlayerOnlineState.Offline;
					// A missing status field, or any value other than "online" or "in_game",
					// leaves the friend offline.
					if (playerInfoDictionary.ContainsKey(GHConst.field_online_status))
					{
						if ((string)playerInfoDictionary[GHConst.field_online_status] == "online")
						{
							onlineState = PlayerOnlineState.Online;
						}
						else if ((string)playerInfoDictionary[GHConst.field_online_status] == "in_game")
						{
							onlineState = PlayerOnlineState.InGame;
						}
					}
					PlayerInfo info = new PlayerInfo(
						(string)playerInfoDictionary[GHConst.field_login_name],
						(string)playerInfoDictionary[GHConst.field_display_name],
						WebModel.GetIntFromResponseData(GHConst.field_points, playerInfoDictionary),
						currentState,
						facebookID,
						GetLeagueID(leagueString),
						fbName
						);
					info.SetPlayerOnlineStatus(onlineState, false);
					friendsInfo.Add(info);
					AllPlayerInfoModel.instance.AddFriendInfo(info);
				}
			}

			//create my account and add it in also
			PlayerInfo playerInfo = new PlayerInfo(GameModel.instance.playerModel.login_Name, GameModel.instance.playerModel.GetDisplayName(), GameModel.instance.playerModel.points, "acc", GameModel.instance.playerModel.facebookID, GameModel.instance.playerModel.league, GameModel.instance.playerModel.facebookName);
			playerInfo.SetPlayerOnlineStatus(PlayerOnlineState.Online, false);
			friendsInfo.Add(playerInfo);
			friendsInfo = QuickSort(friendsInfo, false);
			UpdateAllFriendsItems(false);
			
		}
		else
		{
			CreateNeedInternetItemFriends();
		}

		//show the facebook button if we have less than 3 friends and we are login with UDID
		CheckNeedToShowFriendsPanelFacebookButton();
	}

	/// <summary>
	/// The count includes the local player's own entry, so fewer than 4 entries means fewer than 3
	/// friends. The button only appears for players not logged in through Facebook.
	/// </summary>
	private void CheckNeedToShowFriendsPanelFacebookButton()
	{
		bool showFacebookButton = false;
		if (friendsInfo.Count < 4 &&
		    GameModel.instance.playerModel.isLoginThroughFaceBook == false)
		{
			showFacebookButton = true;
		}
		friendsPanelFacebookButton.gameObject.SetActive(showFacebookButton);
	}

	/// <summary>
	/// Null or empty gives Bronze1, and "bigboss" gives BigBoss. Any other string gets its first
	/// letter capitalized and is looked up by name, so "gold1" becomes "Gold1" if LeagueID has such
	/// a member. A failed lookup gives None.
	/// </summary>
	public static LeagueID GetLeagueID(string iLeagueString)
	{
		if (iLeagueString == null || iLeagueString.Length < 1)
		{
			return LeagueID.Bronze1;
		}
		if (iLeagueString == "bigboss") //BlueBoss, BigBoss are leagues but don't have java enum
		{
			return LeagueID.BigBoss;
		}
		string capitalFirstChar = iLeagueString.Substring(0, 1).ToUpper() + iLeagueString.Substring(1);
		object league = GHTool.GetEnum(typeof(LeagueID), capitalFirstChar);
		LeagueID leagueID = LeagueID.None;
		if (league != null)
		{
			leagueID = (LeagueID) league;
		}
		return leagueID;
	}

	/// <summary>
	/// Includes the local player's entry and any entries past the display cap.
	/// </summary>
	public int GetFriendsCount()
	{
		return friendsInfo.Count;
	}

	/// <summary>
	/// Moves one friend's row after its sort value changes, without rebuilding the list. It assumes
	/// friendsInfo and the row list are in the same order, so the row index also indexes
	/// friendsInfo. The new slot is the first entry whose value is lower. Moving up,
	/// [500,300,200,100] with the last entry now at 400 gives new index 1. Moving down,
	/// [150,300,200,100] with the first entry at 150 finds j=3 and uses 2.
	/// </summary>
	public void ResortOneFriendItem(string iLoginName)
	{
		int oldIndex = -1;
		int newIndex = allMenuFriendsContainerScript.Count - 1;
		for (int j = 0; j < allMenuFriendsContainerScript.Count; j++)
		{
			if (allMenuFriendsContainerScript[j].GetLoginName() == iLoginName)
			{
				oldIndex = j;
				break;
			}
		}

		if (oldIndex != -1 && oldIndex < friendsInfo.Count)
		{
			PlayerInfo playerInfo = friendsInfo[oldIndex];
			//find where the new index should be
			bool needToGoToEnd = false;
			for (int j = 0; j < allMenuFriendsContainerScript.Count; j++)
			{
				// If the scan runs past the end of friendsInfo before finding a lower value,
				// nothing is moved.
				if (j >= friendsInfo.Count)
				{
					needToGoToEnd = true;
					break;
				}
				if (GetPlayerInfoValue(friendsInfo[j]) < GetPlayerInfoValue(playerInfo)) // start of list at 0
				{
					newIndex = (j > oldIndex) ? j - 1 : j;
					break;
				}
			}

			if (needToGoToEnd == false)
			{
				// Removing first shifts later indices down one, so a newIndex past oldIndex was
				// already taken one slot earlier than the scan found.
				friendsInfo.RemoveAt(oldIndex);
				friendsInfo.Insert(newIndex, playerInfo);
				ChangeFriendItemPosition(oldIndex, newIndex);
		
				//scroll to item so that the player in the dialog box can see where the move happened
				if (playerDataPanel != null && playerDataPanel.IsPlayerDataPanelShowing() && playerDataPanel.GetCurrentLoginName() == iLoginName)
				{
					// Only scrolls when the detail panel shows this same player, so other moves
					// leave the view where it is.
					friendsScrollList.ScrollToItem(newIndex, 0.5f);  //just moved you so the scroll will animate slower
				}
			}
		}
	}

	/// <summary>
	/// Applies the same move to both the row script list and the scroll list, each checked on its
	/// own. After the removal, a target index at or past the end appends instead of inserting.
	/// </summary>
	private void ChangeFriendItemPosition(int iOldIndex, int iNewIndex)
	{
		if (iOldIndex < allMenuFriendsContainerScript.Count)
		{
			MenuFriendsContainerScript menuFriendContainerScript = allMenuFriendsContainerScript[iOldIndex];
			allMenuFriendsContainerScript.RemoveAt(iOldIndex);
			if (iNewIndex >= allMenuFriendsContainerScript.Count)
			{
				allMenuFriendsContainerScript.Add(menuFriendContainerScript);
			}
			else
			{
				allMenuFriendsContainerScript.Insert(iNewIndex, menuFriendContainerScript);
			}
		}

		if (iOldIndex < friendsScrollList.Count)
		{
			IUIListObject listObject = friendsScrollList.GetItem(iOldIndex);
			friendsScrollList.RemoveItem(iOldIndex, false);
			if (iNewIndex >= friendsScrollList.Count)
			{
				friendsScrollList.AddItem(listObject);
			}
			else
			{
				friendsScrollList.InsertItem(listObject, iNewIndex);
			}
		}
	}

	/// <summary>
	/// Reuses existing rows by position, creating new ones only when friendsInfo has more entries
	/// than there are rows. It stops at MAX_FRIENDS_TO_DISPLAY. Rows left over past the last filled
	/// index are removed from the end. The local player is matched without regard to case, and
	/// every other row has its highlight turned off, because a reused row may have been highlighted
	/// before.
	/// </summary>
	private void UpdateAllFriendsItems(bool iNeedToScrollToMe)
	{
		int foundMeAt = -1;
		int friendIndex = 0;
		for (int j = 0; j < friendsInfo.Count; j++) {
			if (allMenuFriendsContainerScript.Count <= friendIndex)
			{
				GameObject friendContainerGO = ((GameObject) Instantiate(menuFriendsContainer));
				MenuFriendsContainerScript menuFriendContainerScript = friendContainerGO.GetComponent<MenuFriendsContainerScript>();
				allMenuFriendsContainerScript.Add(menuFriendContainerScript);
				friendsScrollList.AddItem(friendContainerGO.GetComponent<UIListItemContainer>());
			}
			MenuFriendsContainerScript freindContainer = allMenuFriendsContainerScript[friendIndex];
			freindContainer.InitMenuFriendsContainer(friendsInfo[j].displayName, friendsInfo[j].loginName, friendsInfo[j].points, friendsInfo[j].friendState, friendsInfo[j].leagueID, friendsScrollList, friendsInfo[j].onlineState, friendsInfo[j].facebookName);
			friendIndex++;

			if (friendsInfo[j].loginName.ToLower() == GameModel.instance.playerModel.login_Name.ToLower())
			{
				freindContainer.Highlight();
				foundMeAt = j;
			}
			else
			{
				freindContainer.TurnHighlightOff();
			}

			if (friendIndex >= MAX_FRIENDS_TO_DISPLAY)
			{
				break;
			}
		}
		if (iNeedToScrollToMe && foundMeAt > 6)
		{
			friendsScrollList.ScrollToItem(foundMeAt, 1f);
		}
	
		// Goes backwards so that removing a row does not shift the indices still to be removed.
		for (int j = allMenuFriendsContainerScript.Count - 1; j >= friendIndex; j--)
		{
			friendsScrollList.RemoveItem(j, true);
			allMenuFriendsContainerScript.Remove(allMenuFriendsContainerScript[j]);
		}

		friendsScrollList.UpdateCamera(); //Update the camera so I can click again
	}

	private void CreateNeedInternetItemFriends()
	{
		GameObject meContainerGO = ((GameObject) Instantiate(menuFriendsContainer));
		MenuFriendsContainerScript menuFriendContainerScript = meContainerGO.GetComponent<MenuFriendsContainerScript>();
		menuFriendContainerScript.InitNeedInternetContainer();
		friendsScrollList.AddItem(meContainerGO.GetComponent<UIListItemContainer>());
	}

	/// <summary>
	/// On first login, both lists, their rows and their created flags are wiped and the loading
	/// label is shown, so the refresh below fetches at once. Otherwise, an already loaded active
	/// tab is refreshed after 5 seconds, and a tab not yet loaded is fetched at once. Only the
	/// active tab is refreshed.
	/// </summary>
	private void PlayerModelSyncedHandler(bool iIsFirstLogin)
	{
		if (iIsFirstLogin)
		{
			//coming from offline mode, account exchange, or new player
			//clear the list as a save guard
			friendsInfo.Clear();
			friendsScrollList.ClearList(true);
			allMenuFriendsContainerScript.Clear();
			leagueInfo.Clear();
			leagueScrollList.ClearList(true);
			allMenuLeagueContainerScript.Clear();

			//show the loading text
			ShowLoadingText();

			//make the scroll list update when panel is showing
			friendScrollListCreated = false;
			leagueScrollListCreated = false;
		}

		float updateDelay = 5.0f;

		UpdateMyInfo(iIsFirstLogin);

		if (leaguePanelState == LeaguePanelState.Friends)
		{
			if (friendScrollListCreated)
			{
				StartCoroutine(UpdateFriendsInfoSoon(updateDelay));
			}
			else
			{
				UpdateFriendsInfo(); 
			}
		}
		else if (leaguePanelState == LeaguePanelState.League)
		{
			if (leagueScrollListCreated)
			{
				StartCoroutine(UpdateLeagueInfoSoon(updateDelay));
			}
			else
			{
				UpdateLeagueInfo();
			}
		}
	}

	/// <summary>
	/// Updates my account in the League and Friends tab.
	/// this is used when coming from offline mode into online mode
	/// </summary>
	/// <param name="iIsFirstLogin">If set to <c>true</c> i is first login.</param>
	public void UpdateMyInfo(bool iIsFirstLogin)
	{
		if (leaguePanelState == LeaguePanelState.Friends)
		{
			if (friendScrollListCreated)
			{
				for (int j = 0; j < allMenuFriendsContainerScript.Count;j++)
				{
					MenuFriendsContainerScript menuFriendsContainerScript = allMenuFriendsContainerScript[j];
					if (menuFriendsContainerScript.GetLoginName() == GameModel.instance.playerModel.login_Name)
					{
						menuFriendsContainerScript.UpdatePoints(GameModel.instance.playerModel.points);
						if (iIsFirstLogin)
						{
							menuFriendsContainerScript.UpdateImage();
						}
						break;
					}
				}
			}
		}
		else if (leaguePanelState == LeaguePanelState.League)
		{
			if (leagueScrollListCreated)
			{
				for (int j = 0; j < allMenuLeagueContainerScript.Count;j++)
				{
					MenuLeagueContainerScript menuLeagueContainerScript = allMenuLeagueContainerScript[j];
					if (menuLeagueContainerScript.GetLoginName() == GameModel.instance.playerModel.login_Name)
					{
						menuLeagueContainerScript.UpdatePoints(GameModel.instance.playerModel.points);
						break;
					}
				}
			}
		}
		
	}


	#region Event Handlers
	/// <summary>
	/// Marks the league list as loaded, rebuilds it from the listing field and then notifies
	/// listeners. A missing or wrongly typed listing becomes null, which shows the "need internet"
	/// row.
	/// </summary>
	private void GetLeagueInfoSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		leagueScrollListCreated = true;
		isDownloadingLeagueList = false;
		List<object> networkList = new List<object>();
		if (networkList != null)
		{
			networkList.Clear();
		}
		networkList = iResult[GHConst.field_league_listing] as List<object>;

		UpdateLeaguePanel(networkList);
		if (leagueInfoSyncedDelegate != null)
		{
			leagueInfoSyncedDelegate();
		}
	}

	/// <summary>
	/// Leaves leagueScrollListCreated unchanged, so the next League tab press fetches again.
	/// </summary>
	private void GetLeagueInfoFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		print("Get League Info failed:" + iErrorCode);
		isDownloadingLeagueList = false;
		ShowLoadingText(LocalizationModel.GetLocalizedString("Failed to Load"));
	}

	/// <summary>
	/// Clearing the busy flag here lets the repeating timer fetch again. A missing friends field
	/// gives null, which UpdateFriendsPanel shows as a "need internet" row.
	/// </summary>
	private void GetFriendsInfoSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		friendScrollListCreated = true;
		isDownloadingFriendsList = false;
		List<object> networkList = new List<object>();
		networkList = iResult[GHConst.field_friends] as List<object>;
		
		UpdateFriendsPanel(networkList);
	}
	
	private void GetFriendsInfoFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		print("Get friends Info failed:" + iErrorCode);
		isDownloadingFriendsList = false;
		ShowLoadingText(LocalizationModel.GetLocalizedString("Failed to Load"));
	}

	/// <summary>
	/// Passes true so that the first visit to a tab starts its fetch. Later visits only swap the
	/// lists.
	/// </summary>
	private void LeagueButtonPressedHandler(tk2dButton source)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		GoToTab(LeaguePanelState.League, true);
	}

	private void FriendsButtonPressedHandler(tk2dButton source)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		GoToTab(LeaguePanelState.Friends, true);
	}

	/// <summary>
	/// Starts a Facebook login. The button is only visible when
	/// CheckNeedToShowFriendsPanelFacebookButton allows it.
	/// </summary>
	private void FriendsPanelFacebookButtonHandler(tk2dButton source)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		FaceBookModel.instance.Login(true);
	}
	#endregion

	/// <summary>
	/// Called through PlayerModel.languageChangedDelegate. It reapplies fonts before setting the
	/// localized texts. It also resets the loading label, overwriting any failure message shown on
	/// it.
	/// </summary>
	private void UpdateLanguage()
	{
		FontModel fontModel = FontModel.instance;
		fontModel.SetDefaultMyraidFont(loadingText);
		fontModel.SetDefaultMyraidFont(leagueText);
		fontModel.SetDefaultMyraidFont(friendsText);
		fontModel.SetLeagueAddFriendButtonFont(addFriendsText1);
		fontModel.SetLeagueAddFriendButtonFont(addFriendsText2);
		loadingText.Text = LocalizationModel.GetLocalizedString(LocalizedStringName.LOADING) + "...";
		leagueText.Text = LocalizationModel.GetLocalizedString(LocalizedStringName.LEAGUE);
		friendsText.Text = LocalizationModel.GetLocalizedString(LocalizedStringName.FRIENDS);
		addFriendsText1.Text = LocalizationModel.GetLocalizedString(LocalizedStringName.ADD_FRIENDS);
		addFriendsText2.Text = LocalizationModel.GetLocalizedString(LocalizedStringName.FRIENDS);
	}
}
