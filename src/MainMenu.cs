/*
 * Drives the main menu view: it shows and hides the menu panels, builds the lobby room from a
 * resource prefab on first use, and starts quick, hosted or invited friendly matches through the
 * client connection manager. Awake hooks the play button and language changes, Start hooks the
 * game-loaded event, and OnDestroy removes all three. When loading finishes, GameLoadedHandler
 * shows the menu and starts stage bundle downloads. A later play press does one of three things,
 * depending on the bundle, tutorial and lobby state: it downloads missing bundles, opens the
 * tutorial, or starts or joins a match.
 */
using UnityEngine;

public class MainMenu : MenuView
{
	public GameObject background;
	public GameObject backgroundSky;
	public GameObject backgroundTreeL;
	public GameObject backgroundTreeR;
	public CustomizationPanelScript customizationPanel;
	public LeagueAndFriendsModel leagueAndFriendsModel;
	private LobbyRoom lobbyRoom;
	public CharacterPanel characterPanel;
	
	public SpriteText testModeOnTextGO;
	
	public tk2dButton playButton;
	public tk2dSprite playButtonSprite1;
	public tk2dSprite playButtonSprite2;
	public GameObject playButtonPS;
	/// <summary>
	/// Static, so every MainMenu shares it; it is invoked, when a handler is attached, from the
	/// Hidden branch of each Play method before the lobby connection is made.
	/// </summary>
	public static PlayButtonPressedDelegate playButtonPressedDelegate;
	public delegate void PlayButtonPressedDelegate();

	/// <summary>
	/// Mirrors the button's input and look; EnablePlayButton compares against it, so a call with
	/// the current value changes nothing.
	/// </summary>
	public bool isPlayButtonEnabled { get; private set; }
	
	public override void Awake()
	{
		base.Awake();

		this.isPlayButtonEnabled = true;

		this.playButton.ButtonPressedEvent += this.PlayButtonHandler;
		PlayerModel.languageChangedDelegate += UpdateLanguage;
	}

	/// <summary>
	/// Method that is called by Unity when the menu starts.
	/// </summary>
	public override void Start()
	{
		// Presses on the play button are tested against the HUD camera held by MenuHandler.
		this.playButton.viewCamera = MenuHandler.instance.HUDCamera;
		// Removed again in OnDestroy; the handler shows the menu once loading completes.
		LoadingModel.gameLoadedDelegate += GameLoadedHandler;

		// The label is visible only in test mode; UpdateLanguage rewrites its text whenever the
		// language changes.
		this.testModeOnTextGO.gameObject.SetActive(GameModel.isTestMode);
		this.testModeOnTextGO.Text = "Test MOde: " + GameModel.instance.playerModel.optionLanguage;

		base.Start();

		MenuHandler.instance.statusBar.ShowStatusBar();

		// GetLobbyRoom instantiates the room on first use, so this both creates it under the menu
		// and leaves it hidden.
		this.GetLobbyRoom().HideLobbyRoom();

		this.UpdateLanguage();
	}

	/// <summary>
	/// The play button, game-loaded and language handlers are removed here, so the static delegates
	/// do not keep a destroyed menu.
	/// </summary>
	public void OnDestroy()
	{
		this.playButton.ButtonPressedEvent -= this.PlayButtonHandler;
		LoadingModel.gameLoadedDelegate -= GameLoadedHandler;
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}

	/// <summary>
	/// The first call loads the prefab, and every later call returns the cached component.
	/// </summary>
	public LobbyRoom GetLobbyRoom()
	{
		if (this.lobbyRoom == null)
		{
			LoadLobbyRoom();
		}
		return this.lobbyRoom;
	}

	private void LoadLobbyRoom()
	{
		// The copy is parented to the menu, so Unity destroys it along with the menu object.
		GameObject g = Resources.Load("HUD/LobbyRoom") as GameObject;
		GameObject h = GameObject.Instantiate(g) as GameObject;
		h.transform.parent = this.gameObject.transform;
		this.lobbyRoom = h.GetComponent<LobbyRoom>();
		// On iPad the four slots are scaled by 1.33 and spaced 7.68 apart from x = -11.48, giving
		// x values of -11.48, -3.80, 3.88 and 11.56 at y = -7.13.
		if (GameModel.IsIPad())
		{
			Vector3 playerScale = new Vector3(1.33f, 1.33f, 1.33f);
			this.lobbyRoom.player1.transform.localScale = playerScale;
			this.lobbyRoom.player2.transform.localScale = playerScale;
			this.lobbyRoom.player3.transform.localScale = playerScale;
			this.lobbyRoom.player4.transform.localScale = playerScale;

			float playerX = -11.48f;
			float interval = 7.68f;
			float playerY = -7.13f;

			this.lobbyRoom.player1.transform.localPosition = new Vector3(playerX, playerY, 0);
			this.lobbyRoom.player2.transform.localPosition = new Vector3(playerX + interval * 1f, playerY, 0);
			this.lobbyRoom.player3.transform.localPosition = new Vector3(playerX + interval * 2f, playerY, 0);
			this.lobbyRoom.player4.transform.localPosition = new Vector3(playerX + interval * 3f, playerY, 0);

			lobbyRoom.tipsPanel.transform.localPosition = new Vector3(0, -12.28f, 0);

			// Every character gets the same offset inside its slot, and the name tags shrink to
			// 0.8 so they fit the larger slots.
			Vector3 pos = new Vector3(-2.18f, 1.35f, 0);
			this.lobbyRoom.player1.SetCharacterPosition(pos);
			this.lobbyRoom.player2.SetCharacterPosition(pos);
			this.lobbyRoom.player3.SetCharacterPosition(pos);
			this.lobbyRoom.player4.SetCharacterPosition(pos);

			float nameTagScaleIPad = 0.8f;
			this.lobbyRoom.player1NameTag.transform.localScale = new Vector3(nameTagScaleIPad, nameTagScaleIPad, nameTagScaleIPad);
			this.lobbyRoom.player2NameTag.transform.localScale = new Vector3(nameTagScaleIPad, nameTagScaleIPad, nameTagScaleIPad);
			this.lobbyRoom.player3NameTag.transform.localScale = new Vector3(nameTagScaleIPad, nameTagScaleIPad, nameTagScaleIPad);
			this.lobbyRoom.player4NameTag.transform.localScale = new Vector3(nameTagScaleIPad, nameTagScaleIPad, nameTagScaleIPad);

		}
	}

	/// <summary>
	/// Unlike HideLobbyRoom, this creates the room if it does not exist yet.
	/// </summary>
	public void ShowLobbyRoom()
	{
		if (this.lobbyRoom == null)
		{
			LoadLobbyRoom();
		}
		this.lobbyRoom.ShowLobbyRoom();
	}

	/// <summary>
	/// Does nothing when the room was never created, so hiding never triggers a prefab load.
	/// </summary>
	public void HideLobbyRoom()
	{
		if (this.lobbyRoom == null)
		{
			return;
		}
		this.lobbyRoom.HideLobbyRoom();
	}

	/// <summary>
	/// Restores the menu after loading or a match: it switches the view, re-enables play, shows the
	/// panels, then handles background messages.
	/// </summary>
	public void ShowMainMenu()
	{
		MenuHandler.instance.SwitchView(MenuViewID.MainMenu);
		
		this.background.SetActive(true);
		this.EnablePlayButton(true);

		this.customizationPanel.ShowCustomizationPanel();

		LeagueAndFriendsModel.instance.ShowLeaguePanel();
		this.characterPanel.ShowPanel();
		MenuHandler.instance.statusBar.ShowStatusBar();

		// Caching is switched off before the held messages are processed, so new messages are no
		// longer queued while the backlog is handled.
		BackgroundUpdateManager.instance.NeedToCacheMessages(false);
		BackgroundUpdateManager.instance.ProcessCachedMessages();
	}

	/// <summary>
	/// Hides the main menu.
	/// </summary>
	public void HideMainMenu()
	{
		HideMainMenu(false, false);
	}

	/// <summary>
	/// The flags only affect the league panel. A quick match hides it. In a friendly match isLowRes
	/// is false, so the panel stays shown for host and guest alike. The player data, character and
	/// mount info panels are hidden in every case.
	/// </summary>
	public void HideMainMenu(bool iIsFriendlyMatch, bool iIsFriendlyMatchHost)
	{
		this.customizationPanel.HideCustomizationPanel();

		if (iIsFriendlyMatch)
		{
			bool isLowRes = false;

			if (!iIsFriendlyMatchHost && isLowRes)
			{
				LeagueAndFriendsModel.instance.HideLeaguePanel();
			}
		}
		else
		{
			LeagueAndFriendsModel.instance.HideLeaguePanel();
		}

		LeagueAndFriendsModel.instance.HidePlayerDataPanel();

		this.characterPanel.HidePanel();
		MountModel.instance.HideMountInfoPanel();
	}

	/// <summary>
	/// Goes further than HideMainMenu: it also turns off the background, hides the lobby room if
	/// one exists, and hides the league panel and its scroll list whatever the match type.
	/// </summary>
	public void HideAllMenus()
	{
		this.background.SetActive(false);
		this.HideMainMenu();
		this.HideLobbyRoom();
		LeagueAndFriendsModel.instance.HideLeaguePanelScrollList();
		LeagueAndFriendsModel.instance.HideLeaguePanel();
	}

	/// <summary>
	/// Plays the random race.
	/// </summary>
	public void PlayQuickMatch()
	{
		// Acts only when the lobby is Hidden, so presses made while connecting or in a room do
		// nothing here.
		ClientConnectionManager cm = ClientLogic.instance.clientConnectionManager;
		LobbyState lobbyState = cm.lobbyState;

		if (lobbyState == LobbyState.Hidden)
		{
			SoundManager.instance.PlaySound(SoundEnum.GoSound);
			if (playButtonPressedDelegate != null)
			{
				playButtonPressedDelegate();
			}
			// Connects with both flags false, then swaps the menu panels for the lobby room. The
			// play button stays enabled, and in the InRoom state PlayButtonHandler uses it to
			// start a friendly match.
			cm.ConnectToLobby(false, false);
			this.HideMainMenu(false, false);
				
			this.ShowLobbyRoom();
			this.EnablePlayButton(true);
		}
	}

	/// <summary>
	/// Joins a friend match as host.
	/// </summary>
	public void PlayFriendMatchAsHost()
	{
		ClientConnectionManager cm = ClientLogic.instance.clientConnectionManager;
		LobbyState lobbyState = cm.lobbyState;

		if (lobbyState == LobbyState.Hidden)
		{
			SoundManager.instance.PlaySound(SoundEnum.GoSound);
			if (playButtonPressedDelegate != null)
			{
				playButtonPressedDelegate();
			}
			// Both flags are true, matching the host call to HideMainMenu(true, true); unlike the
			// quick match, the attribute panel is also turned off.
			cm.ConnectToLobby(true, true);
			this.HideMainMenu(true, true);

			this.ShowLobbyRoom();
			this.EnablePlayButton(true);
			MenuHandler.instance.attributePanel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The first branch covers a fresh join from the main menu (Hidden). The else branch redirects a player who is
	/// already in or waiting for a room, without replaying the sound or resetting the menu.
	/// </summary>
	public void PlayFriendMatchInvited(string iRoomID)
	{
		ClientConnectionManager cm = ClientLogic.instance.clientConnectionManager;
		LobbyState lobbyState = cm.lobbyState;

		if (lobbyState == LobbyState.Hidden)
		{
			SoundManager.instance.PlaySound(SoundEnum.GoSound);			
			if (playButtonPressedDelegate != null)
			{
				playButtonPressedDelegate();
			}
			this.HideMainMenu(true, false);
			MenuHandler.instance.attributePanel.gameObject.SetActive(false);
			// Unlike the host path, the invited player's play button is disabled, and the
			// connection targets the given room id instead of a general lobby.
			this.EnablePlayButton(false);
			cm.ConnectToFriendlyMatch(iRoomID);

			this.ShowLobbyRoom();
		}
		else if (cm.lobbyState == LobbyState.Idle ||
				 cm.lobbyState == LobbyState.InRoom ||
				 cm.lobbyState == LobbyState.JoiningFriendlyMatchRoom ||
				 cm.lobbyState == LobbyState.RequestingForRoom ||
				 cm.lobbyState == LobbyState.WaitingForFriendlyMatchRoom)
		{
			MenuHandler.instance.attributePanel.gameObject.SetActive(false);

			// Marks the connection as not hosting before joining the room by id.
			cm.SetIsFriendlyMatchHost(false);
			cm.ConnectToFriendlyMatch(iRoomID);
		}
	}

	/// <summary>
	/// Input, the playButtonPS object and sprite alpha change together: enabled is opaque white,
	/// and disabled is white at 0.5 alpha.
	/// </summary>
	public void EnablePlayButton(bool isEnable)
	{
		if (this.isPlayButtonEnabled != isEnable)
		{
			this.isPlayButtonEnabled = isEnable;
			this.playButton.enabled = isEnable;
			this.playButtonPS.SetActive(isEnable);

			Color playButtonColor = Color.white;
			if (!isEnable)
			{
				playButtonColor = new Color(1, 1, 1, 0.5f);
			}
			this.playButtonSprite1.color = playButtonColor;
			this.playButtonSprite2.color = playButtonColor;
		}
	}

	private void ShowPlayButtonPS()
	{
	}

	/// <summary>
	/// Handles the play button being pressed.
	/// </summary>
	private void PlayButtonHandler(tk2dButton button)
	{
		// Missing stage bundles take priority: the press only starts their download and returns,
		// which also skips the mount tutorial cleanup at the end.
		if (BundleHandler.instance.NeedToDownloadStages())
		{
			BundleHandler.instance.DownloadAllStageBundles();
			return;
		}
		else if (LeagueAndFriendsModel.instance.isLeagueAndFriendPanelShowing)
		{
			int numOfGamesPlayed = GameModel.instance.playerModel.numOfGamesPlayed;
			// Outside test mode, a player with 0 or 1 games played gets the tutorial instead of a
			// match, unless this is a friendly match; isFirstGame is true only for 0 games.
			if (!GameModel.isTestMode &&
				numOfGamesPlayed <= 1 &&
				!ClientLogic.instance.clientConnectionManager.isFriendlyMatch)
			{
				GameObject g = MonoBehaviour.Instantiate(MenuHandler.instance.prefabTutorial) as GameObject;
				TutorialScript tutorial = g.GetComponent<TutorialScript>();
				tutorial.transform.parent = MenuHandler.instance.transform;
				tutorial.transform.localPosition = new Vector3(0, 0, -30);
				bool isFirstGame = numOfGamesPlayed <= 0;
				tutorial.InitTutorial(isFirstGame);
			}
			else
			{
				// Hidden starts a quick match. InRoom starts the friendly match and hides the
				// league panel through the assigned reference. Any other state does nothing.
				ClientConnectionManager cm = ClientLogic.instance.clientConnectionManager;
				if (cm.lobbyState == LobbyState.Hidden)
				{
					this.PlayQuickMatch();
				}
				else if (cm.lobbyState == LobbyState.InRoom)
				{
					SoundManager.instance.PlaySound(SoundEnum.GoSound);

					cm.StartFriendlyMatch();

					leagueAndFriendsModel.HideLeaguePanel();
				}
			}
		}
		// Reached on every path except the bundle download, so a press clears any mount tutorial
		// objects still open.
		if (MountModel.instance.mountTutorial1GO != null)
		{
			MonoBehaviour.DestroyObject(MountModel.instance.mountTutorial1GO);
		}
		if (MountModel.instance.mountTutorial3GO != null)
		{
			MonoBehaviour.DestroyObject(MountModel.instance.mountTutorial3GO);
		}
	}

	/// <summary>
	/// Called once the game has been fully loaded.
	/// </summary>
	private void GameLoadedHandler(bool iIsForcedStart)
	{
		// Every load shows the menu first. On iPad the main camera's orthographic size is then set
		// to 10, and stage bundle downloads start straight after.
		this.ShowMainMenu();
		if (GameModel.IsIPad())
		{
			// Sets the camera tagged as the main camera.
			Camera.main.orthographicSize = 10;
		}
		BundleHandler.instance.DownloadAllStageBundles();
	}

	/// <summary>
	/// Called from Start and whenever PlayerModel raises languageChangedDelegate.
	/// </summary>
	private void UpdateLanguage()
	{
		this.testModeOnTextGO.Text = "Test MOde: " + GameModel.instance.playerModel.optionLanguage;
	}
}
