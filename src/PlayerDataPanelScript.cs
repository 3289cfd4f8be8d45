/*
 * Shows another player's profile in a sliding HUD panel. LoadPlayerInfo parks the character and
 * asks AllPlayerInfoModel for the player's data, and DoneLoadingPlayerInfoHandler then fills the
 * stats list, league, chat history and friend buttons from the answer. The character preview is
 * built once by LoadCharacterLWFs and InitializeMenuCharacter, then dressed for each player
 * through the Set methods on a later frame. UpdateUI chooses the visible buttons, chat panel and
 * status text from friendState, the shown player's online state and the client state, and it
 * reruns when any of these change. Chat messages, friend requests and friend removal go through
 * web and background managers, whose callbacks update ChatModel or open alert panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlayerDataPanelScript: PanelScript
{
    public GameObject character;
    public SpriteText playerName;
    public SpriteText leagueLabel;
    public SpriteText statusLabel;
    
    public GameObject leagueIcon;
    public GameObject infoContainer;
    public UIScrollList infoScrollList;
    public UIScrollList chatScrollList;
    public tk2dButton inviteGameButton;
    public tk2dButton friendsButton;
    public tk2dButton sendMessageButton;
    public tk2dButton removeFriendButton;
    public InputField messageInputField;
    public GameObject chatContainerPrefab;
    
    public GameObject leftChatPanel;

    public tk2dSprite mountSprite;
    public SpriteText mountName;
    public SpriteText lifeLabel;
    public SpriteText speedLabel;
    public SpriteText attackTimeLabel;
    public SpriteText damageLabel;
    public SpriteText stats1Label;
    public SpriteText stats2Label;
    public SpriteText stats3Label;
    public SpriteText stats4Label;
    public SpriteText stats1Text;
    public SpriteText stats2Text;
    public SpriteText stats3Text;
    public SpriteText stats4Text;
    public GameObject mountStatsGO;
    
    public SpriteText statsLabel;
    public SpriteText inviteGameButtonText;
    public SpriteText inviteGameButtonDisabledText;
    public SpriteText addFriendText;
    /// <summary>
    /// Local positions of the accessory sprites, captured in InitializeMenuCharacter after
    /// parenting; SetFaceAccessory and SetHeadAccessory use them to restore an accessory after
    /// hiding it.
    /// </summary>
    protected Vector3 faceAccessoryPosition;
    protected Vector3 headAccessoryPosition;
    /// <summary>
    /// Resting local position of the character, restored once loading finishes; LoadPlayerInfo
    /// writes it only when the character is not already parked.
    /// </summary>
    protected Vector3 characterPosition;
    
    /// <summary>
    /// Sprite prefabs loaded once by LoadCharacterLWFs, which sets loadedPrefabs;
    /// InitializeMenuCharacter instantiates them into the GO fields below.
    /// </summary>
    protected GameObject animationFaceAccessorySpritePrefab;
    protected GameObject animationHeadAccessorySpritePrefab;
    protected GameObject animationClothesSpritePrefab;
    protected GameObject animationHeadSpritePrefab;
    protected GameObject animationBodySpritePrefab;
    protected bool loadedPrefabs;
    
    
    protected GameObject animationFaceAccessorySpriteGO;
    protected GameObject animationHeadAccessorySpriteGO;
    protected GameObject animationClothesSpriteGO;
    protected GameObject animationHeadSpriteGO;
    protected GameObject animationBodySpriteGO;
    protected GameObject trailPSGO;
    /// <summary>
    /// Set at the end of InitializeMenuCharacter; SetCustomizationByID refuses to act until it is
    /// true, because the accessory GO fields are null before then.
    /// </summary>
    protected bool characterInitialized;

    /// <summary>
    /// Login name of the player currently shown; every callback compares its incoming name with
    /// this one to drop answers and events that belong to another player.
    /// </summary>
    protected string loginName = string.Empty;
    protected bool isPlayerDataPanelShowing;
    /// <summary>
    /// True between a LoadPlayerInfo call and its answer; DoneLoadingPlayerInfoHandler hides the
    /// panel on a null or mismatched answer only while this is set.
    /// </summary>
    protected bool isLoadingPlayerInfo;
    /// <summary>
    /// Upper bound used by the LoadChatHistory loop; the loop's strict comparison makes the shown
    /// count one less than this value.
    /// </summary>
    protected int MAX_CHATS_SHOWN = 20;

    protected string friendState = string.Empty;
    /// <summary>
    /// Colour markup prefixes placed in front of the status label text; the first is used for plain
    /// text and the second for names.
    /// </summary>
    private string STATUS_TEXT_COLOR = "[#DDDDDD]";
    private string STATUS_TEXT_NAME_COLOR = "[#E89947]";
    /// <summary>
    /// Online state of the shown player. It starts as Offline and is replaced from the loaded
    /// PlayerInfo and from online status events.
    /// </summary>
    private PlayerOnlineState iPlayerOnlineState = PlayerOnlineState.Offline;

    /// <summary>
    /// Per-login throttle for FriendsButtonHandler: the time of the last sent request and the
    /// number sent. Both live only as long as this component and are never cleared.
    /// </summary>
    private Dictionary<string, DateTime> friendRequestSentTime = new Dictionary<string, DateTime>();
    private Dictionary<string, int> friendRequestAmount = new Dictionary<string, int>();

    protected override void Awake()
    {
        base.Awake();
    }
    
	/// <summary>
	/// Loads the character prefabs first so InitializeMenuCharacter can use them later, and points
	/// each button at the HUD camera so its presses are detected through that camera.
	/// </summary>
	protected override void Start()
    {
        base.Start();
        LoadCharacterLWFs();
        
        Camera hudCamera = MenuHandler.instance.HUDCamera;
        this.sendMessageButton.viewCamera = hudCamera;
        this.inviteGameButton.viewCamera = hudCamera;
        this.friendsButton.viewCamera = hudCamera;
        this.removeFriendButton.viewCamera = hudCamera;

        this.sendMessageButton.ButtonPressedEvent += this.SendMessageHandler;
        this.inviteGameButton.ButtonPressedEvent += this.InviteGameButtonHandler;
        this.friendsButton.ButtonPressedEvent += FriendsButtonHandler;
        this.removeFriendButton.ButtonPressedEvent += RemoveFriendButtonHandler;

        this.messageInputField.inputFieldOnDoneDelegate += this.MessageClosedHandler;
        this.messageInputField.enterPressedDelegate += EnterPressedHandler;
        // ChatModel and PlayerModel expose static delegates, so these subscriptions outlive the
        // panel unless OnDestroy removes them.
        ChatModel.chatHistoryModifiedDelegate += ChatHistoryModifiedHandler;
        AllPlayerInfoModel.instance.RegisterToOnlineStatusListener(loginName, OnlineStatusChangedHandler);
        
        PlayerModel.languageChangedDelegate += UpdateLanguage;

		FontModel.instance.SetPlayerDataStatsLabelFont(this.statsLabel);
        this.addFriendText.Text = LocalizationModel.GetLocalizedString(367);
    }

    /// <summary>
    /// Removes the online-status listener and the static delegate subscriptions added in Start, so
    /// no handler runs on this panel after it is destroyed.
    /// </summary>
    public void OnDestroy()
    {
        base.OnDestroy();
        AllPlayerInfoModel.instance.UnregisterToOnlineStatusListener(loginName, OnlineStatusChangedHandler);
        PlayerModel.languageChangedDelegate -= UpdateLanguage;
        ChatModel.chatHistoryModifiedDelegate -= ChatHistoryModifiedHandler;
    }
    
    public string GetCurrentLoginName()
    {
        return this.loginName;
    }
    
    public bool IsPlayerDataPanelShowing()
    {
        return this.isPlayerDataPanelShowing;
    }

    /// <summary>
    /// Slides the panel in only when it goes from hidden to shown; the click sound plays in both
    /// cases, so a repeated show still gives feedback.
    /// </summary>
    public void ShowPlayerDataPanel()
    {
        print("----SHowing player data panel");
        if (!this.isPlayerDataPanelShowing)
        {
            this.isPlayerDataPanelShowing = true;
            GHTool.MoveIn(this.gameObject);
            SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        }
        else
        {
            SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        }
    }
    
    /// <summary>
    /// Counterpart of ShowPlayerDataPanel; calling it while hidden does nothing and plays no sound.
    /// </summary>
    public void HidePlayerDataPanel()
    {
        if (this.isPlayerDataPanelShowing)
        {
            this.isPlayerDataPanelShowing = false;
            GHTool.MoveOut(this.gameObject);
            SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        }
    }
            
    /// <summary>
    /// Starts loading a player's profile. A repeat request for the player already on screen returns
    /// at once. Otherwise the panel shows a loading state, hides the league and friend widgets,
    /// parks the character off-screen and hands DoneLoadingPlayerInfoHandler to AllPlayerInfoModel
    /// as the callback.
    /// </summary>
    public void LoadPlayerInfo(string iLoginName, bool iForceToLoadFromServer)
    {
        if (this.isPlayerDataPanelShowing && iLoginName == this.loginName)
        {
            return;
        }
        
        // When an earlier load is still pending, its handler is removed from the static delegate
        // before the new request is made.
        if (isLoadingPlayerInfo)
        {
            AllPlayerInfoModel.doneLoadingPlayerInfoDelegate -= DoneLoadingPlayerInfoHandler;
        }
        this.ShowPlayerDataPanel();
        
        this.loginName = iLoginName;
        this.leagueLabel.gameObject.SetActive(false);
        this.leagueIcon.SetActive(false);
        this.playerName.Text = "Loading...";
        
        isLoadingPlayerInfo = true;

        this.friendsButton.gameObject.SetActive(false);
        this.statusLabel.gameObject.SetActive(false);

        // The position is saved before the character is moved away. While the character is still
        // parked, the earlier saved position is kept.
        Vector3 parkedPosition = new Vector3(2000000f, 0f, 0f);
        // Example: at rest at (10, 5, 0) the position is saved and the character moves to x
        // 2000000; a second call made during loading sees the parked position and keeps (10, 5,
        // 0).
        if (character.transform.localPosition != parkedPosition)
        {
            this.characterPosition = character.transform.localPosition;
        }
        character.transform.localPosition = parkedPosition;
        // iForceToLoadFromServer is passed through unchanged, and AllPlayerInfoModel decides
        // whether to use its cache or the server.
        AllPlayerInfoModel.instance.LoadPlayerInfo(iLoginName, DoneLoadingPlayerInfoHandler, iForceToLoadFromServer);
    }
    
    /// <summary>
    /// Rebuilds the chat list from the end of ChatModel's history, newest message first. Outgoing
    /// lines are labelled with the local player's display name and incoming lines with the name in
    /// playerName, so the panel's name must be filled in before this runs.
    /// </summary>
    private void LoadChatHistory(string iLoginName)
    {
        this.chatScrollList.ClearList(true);
        List<Dictionary<ChatKey, string>> iChatHistories = ChatModel.instance.GetChatHistoryForOnePlayer(iLoginName);
        string displayName = GameModel.instance.playerModel.GetDisplayName();
        string otherPlayerName = playerName.Text;

        // Example with 25 entries and a limit of 20: i runs from 24 down to 6, which adds 19
        // items. With 5 entries, i runs from 4 to 0 because the i >= 0 test stops it, which adds
        // all 5. With none, the loop does not run.
        for (int i = iChatHistories.Count - 1; i > iChatHistories.Count - MAX_CHATS_SHOWN && i < iChatHistories.Count && i >= 0; i --)
        {
            string chat = ChatModel.GetChatMessageFromDictionary(iChatHistories[i]);
            DateTime chatTime = ChatModel.GetChatTimeFromDictionary(iChatHistories[i]);
            bool isOutGoing = ChatModel.GetChatIsOutGoingFromDictionary(iChatHistories[i]);
            GameObject chatObject = Instantiate(this.chatContainerPrefab) as GameObject;
            if (isOutGoing == true)
            {
                chatObject.GetComponent<ChatContainerScript>().SetText(displayName, chat, chatTime, isOutGoing);

            }
            else
            {
                chatObject.GetComponent<ChatContainerScript>().SetText(otherPlayerName, chat, chatTime, isOutGoing);
            }
            chatScrollList.AddItem(chatObject.GetComponent<UIListItemContainer>());
        }
    }

    /// <summary>
    /// Callback for player info, reached from AllPlayerInfoModel and from UpdateLanguage. It fills
    /// the league, stats list, character look, chat history and friend state for the current login.
    /// A null answer or one for another login ends the loading state and hides the panel, but only
    /// if a load is pending.
    /// </summary>
    private void DoneLoadingPlayerInfoHandler(PlayerInfo playerInfo)
    {
        if (this == null)  //playerdata panel not in an active scene anymore
            return;
        
        if (playerInfo == null)
        {
            if (isLoadingPlayerInfo)
            {
                isLoadingPlayerInfo = false;
                this.HidePlayerDataPanel();
            }
            return;
        }
        // The comparison ignores case, so an answer whose login differs from the requested one
        // only in letter case is still accepted.
        if (playerInfo.loginName.ToLower() != this.loginName.ToLower())
        {
            if (isLoadingPlayerInfo)
            {
                isLoadingPlayerInfo = false;
                this.HidePlayerDataPanel();
            }
            return;
        }
        
        isLoadingPlayerInfo = false;
        AllPlayerInfoModel.doneLoadingPlayerInfoDelegate -= DoneLoadingPlayerInfoHandler;
        
        // Clearing first makes a rerun from UpdateLanguage replace the rows instead of appending a
        // second set.
        this.ResetInfoList();
        this.playerName.Text = playerInfo.displayName;
        iPlayerOnlineState = playerInfo.onlineState;
        
        LeagueID leagueId = playerInfo.leagueID;
        string leagueTitle = GameModel.instance.GetLeagueTitle(leagueId);
        this.leagueLabel.Text = leagueTitle;
        this.leagueIcon.GetComponent<LeagueIconScript>().UpdateIcon(leagueId);
        this.leagueLabel.gameObject.SetActive(true);
        this.leagueIcon.SetActive(true);
        
        string title = LocalizationModel.GetLocalizedString(30);
        this.AddValueToList(title, playerInfo.level);

        title = LocalizationModel.GetLocalizedString(31);
        this.AddValueToList(title, playerInfo.points);

        title = LocalizationModel.GetLocalizedString(32);
        this.AddValueToList(title, playerInfo.kills);

        title = LocalizationModel.GetLocalizedString(33);
        this.AddValueToList(title, playerInfo.deaths);

		// A player with no deaths gets the kill count as the ratio. Example: 7 kills and 2 deaths
		// give 3.5, shown as "3.5"; 4 kills and 0 deaths give 4, shown as "4.0" by the "n1"
		// format.
		float killsPerDeath = playerInfo.deaths > 0 ? 1.0f * playerInfo.kills / playerInfo.deaths : playerInfo.kills;
		title = LocalizationModel.GetLocalizedString(34);
		this.AddValueToList(title, killsPerDeath.ToString("n1"));

        title = LocalizationModel.GetLocalizedString(35);
        this.AddValueToList(title, playerInfo.gamesPlayed);

        title = LocalizationModel.GetLocalizedString(36);
        this.AddValueToList(title, playerInfo.firstPlaces);

        title = LocalizationModel.GetLocalizedString(37);
        this.AddValueToList(title, playerInfo.secondPlaces);

        title = LocalizationModel.GetLocalizedString(38);
        this.AddValueToList(title, playerInfo.thirdPlaces);

        title = LocalizationModel.GetLocalizedString(39);
        this.AddValueToList(title, playerInfo.fourthPlaces);

        this.character.gameObject.SetActive(true);
        // The character's sprite objects are built only on the first load; later loads only
        // restyle them through the coroutine below.
        if (!this.characterInitialized)
        {
            InitializeMenuCharacter();
        }
        // The look is applied from a coroutine, so it lands on a later frame than this handler.
        // That later call also moves the character back from its parked position.
        StartCoroutine(InitializeLookAfterLoaded(playerInfo.characterLookInfo, this.character.GetComponent<CharacterSpriteAnimationHelper>()));

        
        // Runs after playerName is set, because LoadChatHistory reads the name from that label.
        LoadChatHistory(playerInfo.loginName);
        UpdateFriendState(playerInfo.friendState);
        // For the "acc" state the online status is refreshed with false;
        // ChatHistoryModifiedHandler makes the same call with true.
        if (friendState == "acc")
        {
            AllPlayerInfoModel.instance.UpdateFriendOnlineStatus(playerInfo.loginName, false);
        }
    }
    
    /// <summary>
    /// Stores the state string and redraws the controls; besides this class's own handler, other
    /// callers may push a new state in.
    /// </summary>
    public void UpdateFriendState(string iFriendState)
    {
        friendState = iFriendState;
        UpdateUI();
    }
    
    /// <summary>
    /// Sets the visible controls. The local player's own profile hides the chat panel and all
    /// action buttons and shows their login name. "acc" shows the remove button, and shows chat and
    /// invite only when the player is online. "rej", "str" and "ign" show only the friends button.
    /// "req" shows a waiting message. Any other state leaves the controls as they were.
    /// </summary>
    private void UpdateUI()
    {
        if (loginName.ToLower() == GameModel.instance.playerModel.login_Name.ToLower())
        {
            leftChatPanel.SetActive(false);
            friendsButton.gameObject.SetActive(false);
            statusLabel.gameObject.SetActive(true);
            statusLabel.Text = LocalizationModel.GetLocalizedString(27) + ": " + STATUS_TEXT_NAME_COLOR + GameModel.instance.playerModel.login_Name;
            removeFriendButton.gameObject.SetActive(false);
            inviteGameButton.gameObject.SetActive(false);
        }
        else if (friendState == "acc")
        {
            removeFriendButton.gameObject.SetActive(true);
            friendsButton.gameObject.SetActive(false);
            // Both Disabled and Offline count as unreachable. Invite is offered only from the main
            // menu or lobby, while chat opens whenever the player is online.
            if (iPlayerOnlineState != PlayerOnlineState.Disabled && iPlayerOnlineState != PlayerOnlineState.Offline)
            {
                if (ClientLogic.instance.clientState == ClientState.MainMenu || ClientLogic.instance.clientState == ClientState.Lobby)
                {
                    inviteGameButton.gameObject.SetActive(true);
                }
                else
                {
                    inviteGameButton.gameObject.SetActive(false);
                }
                leftChatPanel.SetActive(true);
                statusLabel.gameObject.SetActive(false);
            }
            else
            {
                inviteGameButton.gameObject.SetActive(false);
                leftChatPanel.SetActive(false);
                statusLabel.gameObject.SetActive(true);
                // English builds the sentence from the colour prefixes; other languages substitute
                // the name into the localized template at its "[name]" marker.
                if (GameModel.instance.playerModel.optionLanguage == Language.English)
                {
                    statusLabel.Text = this.STATUS_TEXT_NAME_COLOR + this.playerName.Text + this.STATUS_TEXT_COLOR + " is offline.";
                }
                else
                {
                    statusLabel.Text = GHTool.ReplaceStringInString(LocalizationModel.GetLocalizedString(28), "[name]", playerName.Text);
                }
            }
        }
        else if (friendState == "rej" || friendState == "str" || friendState == "ign")
        {
            leftChatPanel.SetActive(false);
            inviteGameButton.gameObject.SetActive(false);
            friendsButton.gameObject.SetActive(true);
            statusLabel.gameObject.SetActive(false);
            removeFriendButton.gameObject.SetActive(false);
        }
        else if (friendState == "req")
        {
            leftChatPanel.SetActive(false);
            inviteGameButton.gameObject.SetActive(false);
            friendsButton.gameObject.SetActive(false);
            statusLabel.gameObject.SetActive(true);
            if (GameModel.instance.playerModel.optionLanguage == Language.English)
            {
                statusLabel.Text = this.STATUS_TEXT_COLOR + "Waiting for " + this.STATUS_TEXT_NAME_COLOR + this.playerName.Text + this.STATUS_TEXT_COLOR + " to accept your friend request.";
            }
            else
            {
                statusLabel.Text = GHTool.ReplaceStringInString(LocalizationModel.GetLocalizedString(29), "[name]", playerName.Text);
            }
            removeFriendButton.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Filters online status events by login name before applying them, so events for other players
    /// do not redraw this panel.
    /// </summary>
    private void OnlineStatusChangedHandler(string iLoginName, PlayerOnlineState iOnlineState)
    {
        if (iLoginName == this.loginName)
        {
            this.UpdateOnlineStatus(iOnlineState);
        }
    }
    
    /// <summary>
    /// Redraws only on a real change, so repeated identical status events do not rebuild the
    /// controls.
    /// </summary>
    private void UpdateOnlineStatus(PlayerOnlineState iOnlineState)
    {
        if (this.iPlayerOnlineState != iOnlineState)
        {
            this.iPlayerOnlineState = iOnlineState;
            this.UpdateUI();
        }
    }

    private void ResetInfoList()
    {
        this.infoScrollList.ClearList(true);
    }
    
    /// <summary>
    /// Instantiates one row from the infoContainer template and appends it. The value is passed as
    /// object, so ints and the formatted ratio string share this method.
    /// </summary>
    private void AddValueToList(string iName, object iValue)
    {
        GameObject infoObject = Instantiate(this.infoContainer) as GameObject;
        MenuPlayerInfoContainerScript infoController = infoObject.GetComponent<MenuPlayerInfoContainerScript>();
        infoController.InitMenuPlayerInfoContainer(iName, iValue);
        infoScrollList.AddItem(infoObject.GetComponent<UIListItemContainer>());
    }

    private void ClearList()
    {
		this.infoScrollList.ClearList(true);
    }
    
    private void PlayerInfoConnectionFailedDelegate(string iErrorMessage)
    {
        this.playerName.Text = "Could not load player";
    }
    //Character Customization
    
    private void LoadCharacterLWFs()
    {
        if (loadedPrefabs)
        {
            return;
        }
        
        // DestroyImmediate removes the old helper at once, so GetComponent calls made after
        // AddComponent find only the new one.
        if (character.GetComponent<CharacterSpriteAnimationHelperLWF>()!= null)
        {
            DestroyImmediate(character.GetComponent<CharacterSpriteAnimationHelperLWF>());
        }
        CharacterSpriteAnimationHelper cash = (CharacterSpriteAnimationHelper)character.AddComponent(typeof(CharacterSpriteAnimationHelperLWF));
        animationBodySpritePrefab = cash.LoadCharacterBodySpritePrefab(BaseCharacterID.Dust);
        animationHeadSpritePrefab = cash.LoadCharacterHeadSpritePrefab(BaseCharacterID.Dust);
        animationFaceAccessorySpritePrefab = cash.LoadCharacterFaceAccessorySpritePrefab(FaceAccessoryID.Beak);
        animationHeadAccessorySpritePrefab = cash.LoadCharacterHeadAccessorySpritePrefab(HeadAccessoryID.BeeCap);
        loadedPrefabs = true;
    }

    private void SetBaseCharacter(BaseCharacterID baseCharacterID)
    {
        this.character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterBase(baseCharacterID);
    }
    
    private void SetClothes(ClothID clothID)
    {
        this.character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterClothes(clothID);
    }

    /// <summary>
    /// Hiding moves the accessory to local z 100 at the same x and y instead of swapping its
    /// sprite; any other ID restores the saved position and replaces the sprite. This needs
    /// InitializeMenuCharacter to have run, because it reads animationFaceAccessorySpriteGO.
    /// </summary>
    private void SetFaceAccessory(FaceAccessoryID faceAccessoryID)
    {
        if (faceAccessoryID == FaceAccessoryID.none)
        {
            animationFaceAccessorySpriteGO.transform.localPosition = new Vector3(faceAccessoryPosition.x, faceAccessoryPosition.y, 100f);
        }
        else
        {
            animationFaceAccessorySpriteGO.transform.localPosition = faceAccessoryPosition;
            this.character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterFaceAccessory(faceAccessoryID);
        }
    }
    
    /// <summary>
    /// Same pattern as SetFaceAccessory, using the head accessory GO and the position captured for
    /// it.
    /// </summary>
    private void SetHeadAccessory(HeadAccessoryID headAccessoryID)
    {
        if (headAccessoryID == HeadAccessoryID.none)
        {
            animationHeadAccessorySpriteGO.transform.localPosition = new Vector3(headAccessoryPosition.x, headAccessoryPosition.y, 100f);
        }
        else
        {
            animationHeadAccessorySpriteGO.transform.localPosition = headAccessoryPosition;
            this.character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterHeadAccessory(headAccessoryID);
        }
    }
    
    /// <summary>
    /// Splits a combined customization ID into its type and specific ID through CustomizationModel
    /// and sends it to the matching setter. The Mount type has no action here, and any call made
    /// before the character is built only logs a warning.
    /// </summary>
    public void SetCustomizationByID(int iCustomizationID)
    {
        if (characterInitialized)
        {
            CustomizationType type = CustomizationModel.GetCustomizationType(iCustomizationID);
            if (type == CustomizationType.BaseCharacter)
            {
                this.SetBaseCharacter((BaseCharacterID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
            }
            else if (type == CustomizationType.Clothes)
            {
                this.SetClothes((ClothID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
            }
            else if (type == CustomizationType.FaceAccessory)
            {
                this.SetFaceAccessory((FaceAccessoryID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
            }
            else if (type == CustomizationType.HeadAccessory)
            {
                this.SetHeadAccessory((HeadAccessoryID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
            }
            else if (type == CustomizationType.Mount)
            {
                
            }
            else if (type == CustomizationType.Trail)
            {
                this.SetTrail((TrailID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
            }
        }
        else
        {
            Debug.LogWarning("Character Panel not initializaed yet");
        }
    }
    
    /// <summary>
    /// Builds the preview from the loaded prefabs. It clears existing children, restores the saved
    /// position, creates body, head, head accessory and face accessory sprites at fixed z offsets
    /// from the character's world position, puts them on the Hud layer, then hides both
    /// accessories. The z offsets are 0.089, 0.085, 0 and 0.04, so each sprite sits at its own
    /// depth.
    /// </summary>
    protected void InitializeMenuCharacter()
    {
        if (!loadedPrefabs)
        {
            this.LoadCharacterLWFs();
        }
        
        //destroy all children first
        for (int i = this.character.transform.childCount - 1; i >= 0; i--)
        {
            // Iterates backwards because destroying children while counting up would shift the
            // indexes. Destroy takes effect later in the frame, not at this call.
            Destroy(this.character.transform.GetChild(i).gameObject);
        }
        
        character.transform.localPosition = characterPosition;
        
        CharacterSpriteAnimationHelper cash = character.GetComponent<CharacterSpriteAnimationHelperLWF>();
        if (cash == null)
        {
            Debug.LogError("null sprite aniamtion helper");
            return;
        }
        // The world position is read after the character is moved back to characterPosition, so
        // the sprites are created around its resting place.
        Vector3 pos = character.transform.position;
        
        cash.DestroySpriteGameObject();   
        
        Vector3 newPos = pos + new Vector3(0f, 0f, 0.089f);
        animationBodySpriteGO = cash.LoadCharacterBodySprite(this.animationBodySpritePrefab, BaseCharacterID.Dust, ClothID.DustBase, newPos, this.transform.rotation);
        animationBodySpriteGO.transform.parent = character.transform;
        cash.InitializeCharacterBodySprite(animationBodySpriteGO);
        
        newPos = pos + new Vector3(0f, 0f, 0.085f);
        animationHeadSpriteGO = cash.LoadCharacterHeadSprite(this.animationHeadSpritePrefab, BaseCharacterID.Dust, newPos, this.transform.rotation);
        animationHeadSpriteGO.transform.parent = character.transform;
        cash.InitializeCharacterHeadSprite(animationHeadSpriteGO);

        newPos = pos + new Vector3(0f, 0f, 0.0f);
        animationHeadAccessorySpriteGO = cash.LoadCharacterHeadAccessorySprite(this.animationHeadAccessorySpritePrefab, HeadAccessoryID.BeeCap, newPos, this.transform.rotation);
        animationHeadAccessorySpriteGO.transform.parent = character.transform;
        // The local position is read only after parenting; before parenting it would be relative
        // to the old parent rather than the character.
        this.headAccessoryPosition = animationHeadAccessorySpriteGO.transform.localPosition;
        cash.InitializeCharacterHeadAccessorySprite(animationHeadAccessorySpriteGO);
        
        newPos = pos + new Vector3(0f, 0f, 0.04f);
        animationFaceAccessorySpriteGO = cash.LoadCharacterFaceAccessorySprite(this.animationFaceAccessorySpritePrefab, FaceAccessoryID.Mustache, newPos, this.transform.rotation);
        animationFaceAccessorySpriteGO.transform.parent = character.transform;
        this.faceAccessoryPosition = animationFaceAccessorySpriteGO.transform.localPosition;
        cash.InitializeCharacterFaceAccessorySprite(animationFaceAccessorySpriteGO);

        // GetComponentsInChildren includes the character's own transform, so the root and every
        // sprite move to the Hud layer.
        foreach (Transform t in character.GetComponentsInChildren<Transform>())
        {
            t.gameObject.layer = LayerMask.NameToLayer("Hud");
        }
        
        this.SetFaceAccessory(FaceAccessoryID.none);
        this.SetHeadAccessory(HeadAccessoryID.none);
        cash.GetComponent<CharacterSpriteAnimationHelperLWF>().HideThenSetToStandOnStart();
       
        this.characterInitialized = true;
    }
    /// <summary>
    /// A zero-second wait still suspends the coroutine until a later frame, so InitializeCharacter
    /// runs after the frame in which the load handler and InitializeMenuCharacter ran.
    /// </summary>
    protected IEnumerator InitializeLookAfterLoaded(CharacterLookInfo cli, CharacterSpriteAnimationHelper cash)
    {
        yield return new WaitForSeconds(0f);
        InitializeCharacter(cli);
    }
    
    /// <summary>
    /// Applies the loaded look through the same setters used by SetCustomizationByID, fills the
    /// mount block unless mounts are flagged as coming soon, and finally returns the character from
    /// the parked position that LoadPlayerInfo set.
    /// </summary>
    private void InitializeCharacter(CharacterLookInfo characterLookInfo)
    {
        this.SetBaseCharacter(characterLookInfo.baseCharacterID);
        this.SetClothes(characterLookInfo.clothID);
        this.SetFaceAccessory(characterLookInfo.faceAccessoryId);
        this.SetHeadAccessory(characterLookInfo.headAccessoryID);

        if (MountModel.isMountComingSoon)
        {
            mountStatsGO.SetActive(false);
        }
        else
        {
            MountInfo mountInfo = characterLookInfo.mountInfo;
            mountSprite.SetSprite(MountModel.instance.GetMountButtonSpriteName(mountInfo.customizationID));
            mountName.Text = MountModel.instance.GetMountName(mountInfo.customizationID) + string.Empty;

            // Appending string.Empty turns each numeric mount stat into its default string form.
            stats1Text.Text = mountInfo.mountTotalDuration + string.Empty;
            stats2Text.Text = mountInfo.mountBoostAmount + string.Empty;
            stats3Text.Text = mountInfo.mountAttackDuration + string.Empty;
            stats4Text.Text = mountInfo.respawnTime + string.Empty;
        }
        
        character.transform.localPosition = characterPosition;
    }
    
    /// <summary>
    /// Destroys any trail shown before, then instantiates the trail prefab for the new ID under the
    /// character. The ID's enum name is inserted into "Prefabs/TrailPS" + name + "Shop". When none
    /// is chosen, or no prefab exists at that path, the field is left holding the destroyed object
    /// or null.
    /// </summary>
    private void SetTrail(TrailID trailID)
    {
        if (this.trailPSGO != null)
        {
            Destroy(this.trailPSGO);
        }
        
        if (trailID == TrailID.none)
        {
            return;
        }
        else
        {
            this.trailPSGO = Resources.Load("Prefabs/TrailPS" + trailID.ToString() + "Shop") as GameObject;
            if (this.trailPSGO != null)
            {
                this.trailPSGO = Instantiate(this.trailPSGO, Vector3.zero, Quaternion.identity) as GameObject;
                this.trailPSGO.transform.parent = character.transform;
                // The trail sits at a fixed local offset from the character and uses the Hud layer
                // like the character's sprites. Its children keep their own layers.
                this.trailPSGO.transform.localPosition = new Vector3(2, -2.5f, 2.75f);
                this.trailPSGO.layer = LayerMask.NameToLayer("Hud");
            }
        }
    }
    
    /// <summary>
    /// Reloads the whole chat list when the shown player's history changes while the panel is open;
    /// changes for other players, or while the panel is hidden, are ignored.
    /// </summary>
    private void ChatHistoryModifiedHandler(string iLoginName)
    {
        if (iLoginName == this.loginName && this.isPlayerDataPanelShowing)
        {
            LoadChatHistory(iLoginName);
            // When the model still reports the player as Offline, their status is refreshed with
            // true; DoneLoadingPlayerInfoHandler makes the same call with false.
            if (AllPlayerInfoModel.instance.GetOnlineStatus(iLoginName) == PlayerOnlineState.Offline)
            {
                AllPlayerInfoModel.instance.UpdateFriendOnlineStatus(iLoginName, true);
            }
        }
    }
    
    private void SendMessageHandler(tk2dButton iButton)
    {
    }
    
    /// <summary>
    /// Sends the invite to the login currently shown; UpdateUI shows this button only for online
    /// friends while in the main menu or lobby.
    /// </summary>
    private void InviteGameButtonHandler(tk2dButton iButton)
    {
        print("invite game pressed");
        ClientLogic.instance.clientConnectionManager.SendGameInvite(this.loginName);
        SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
    }
    
    /// <summary>
    /// Sends a friend request after three checks. The friend count must be below 50, at least 15
    /// seconds must have passed since the last request to this login, and fewer than 3 requests may
    /// have gone to it so far. The friend state becomes "req" as soon as the request is sent,
    /// before the server answers.
    /// </summary>
    private void FriendsButtonHandler(tk2dButton iButton)
    {
        int MAX_FRIENDS_ALLOWED = 50;

        if (LeagueAndFriendsModel.instance.GetFriendCount() >= MAX_FRIENDS_ALLOWED)
        {
            string alertText = LocalizationModel.GetLocalizedString(198);
            alertText = GHTool.ReplaceStringInString(alertText, "<amount>", MAX_FRIENDS_ALLOWED+string.Empty);
            MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(197), alertText);
            return;
        }

        DateTime now = DateTime.UtcNow;
        bool canSendRequest = true;
        
        // Example: a request at t=0 is sent with count 1; t=10 is blocked; t=20 is sent with count
        // 2; t=40 is sent with count 3; every click after that is blocked. Blocked clicks do not
        // reset the timer.
        if (friendRequestSentTime.ContainsKey(loginName))
        {
            TimeSpan span = now - friendRequestSentTime[loginName];
            if (span.TotalSeconds < 15)
            {
                canSendRequest = false;
			}
        }
        if (friendRequestAmount.ContainsKey(loginName) && friendRequestAmount[loginName] >= 3)
        {
            canSendRequest = false;
        }
		
        if (canSendRequest)
        {
            this.friendRequestSentTime[loginName] = now;
            //Send Request
            WebModel.instance.SendFriendRequest(loginName, FriendRequestSuccessfulHandler, FriendRequestFailedHandler);
            LeagueAndFriendsModel.instance.UpdateFriendState(loginName, "req");
            if (friendRequestAmount.ContainsKey(loginName))
            {
                friendRequestAmount[loginName]++;
            }
            else
            {
                friendRequestAmount[loginName] = 1;
            }
        }
    }
    
    /// <summary>
    /// Opens a confirmation panel whose text is built from the English strings or from the
    /// localized template for other languages. The login name is stored on the panel so the
    /// confirmation can read it back.
    /// </summary>
    private void RemoveFriendButtonHandler(tk2dButton iButton)
    {
         PanelScript panel; 
        
        if (GameModel.instance.playerModel.optionLanguage == Language.English)        
        {
            string removeFriend = LocalizationModel.GetLocalizedString(199);
            string removalText = LocalizationModel.GetLocalizedString(200);
            removalText = GHTool.ReplaceStringInString(removalText, "<name>", " " + GHConst.COLOR_ALERT_PANEL_TITLE + playerName.Text + GHConst.COLOR_ALERT_PANEL_DESCRIPTION);
            panel = MenuHandler.CreateConfirmationPanel(RemoveFriendConfirmedHandler, null, null, removeFriend, removalText);
        }
        else
        {
            panel = MenuHandler.CreateConfirmationPanel(RemoveFriendConfirmedHandler, null, null, 1, 1);
            string content = LocalizationModel.GetLocalizedString(64);
            content = GHTool.ReplaceStringInString(content, "[name]", GHConst.COLOR_ALERT_PANEL_TITLE + playerName.Text + GHConst.COLOR_ALERT_PANEL_DESCRIPTION );
            panel.SetTitle(LocalizationModel.GetLocalizedString(63));
            panel.SetDescription(content);
        }
               
        panel.parameter1 = loginName;
    }
    
    /// <summary>
    /// The local state is set to "ign" from the current loginName, while the server call uses the
    /// name stored on the panel at click time.
    /// </summary>
    void RemoveFriendConfirmedHandler(PanelScript iPanelScript)
    {
        LeagueAndFriendsModel.instance.UpdateFriendState(loginName, "ign");
        WebModel.instance.IgnorePlayer(iPanelScript.parameter1.ToString(), RemoveFriendRequestSuccessfulHandler, RemoveFriendRequestFailedHandler);
    }
    
    void RemoveFriendRequestSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        print("ignore reqesut success!!");
    }
    
    void RemoveFriendRequestFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        Debug.LogError("GH:RemoveFriendRequestFailedHandler("+iErrorCode+")"+iErrorMessage);
    }
    
    void FriendRequestSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        print("friend reqesut success!!, updating list...");
    }
    
    void FriendRequestFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        Debug.LogError("GH:FriendRequestFailedHandler("+iErrorCode+")"+iErrorMessage);
    }
    
    private void EnterPressedHandler()
    {
        MessageClosedHandler(false);
    }

    /// <summary>
    /// Sends the trimmed text only when the input was not cancelled, the field has been clicked,
    /// and the text is not empty. The param dictionary travels as the sender ID, so the success
    /// handler can recover the recipient and the text after the field has been cleared.
    /// </summary>
    private void MessageClosedHandler(bool iWasCanceled)
    {
        if (!iWasCanceled)
        {
            string text = this.messageInputField.GetCurrentText().Trim();
            if (this.messageInputField.hasClickedOnce && text != string.Empty)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param[GHConst.field_login_name] = this.loginName;
                param[GHConst.field_message] = text;
                BackgroundUpdateManager.instance.SendChatMessage(this.loginName, text, SendMessageSuccessfulHandler, SendMessageFailedHandler, param);
                
                this.messageInputField.ClearText();
            }
        }
    }
    
    /// <summary>
    /// Adds the message to chat history only when the server reports it delivered. Otherwise it
    /// opens an alert that names the recipient. The login name and message both come from the param
    /// dictionary sent by MessageClosedHandler, not from the server's reply.
    /// </summary>
    private void SendMessageSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        bool isMessageDelivered = WebModel.GetBoolFromResponseData(GHConst.field_chatDelivered, iResult);
        Dictionary<string, object> param = iSenderID as Dictionary<string, object>;
        string otherPlayerLoginName = WebModel.GetStringFromResponseData(GHConst.field_login_name, param);
        if (isMessageDelivered)
        {
            string message = WebModel.GetStringFromResponseData(GHConst.field_message, param);
            ChatModel.instance.AddToChatHistory(otherPlayerLoginName, message, true);
        }
        else
        {
            string iContent = LocalizationModel.GetLocalizedString(202);
            iContent = GHTool.ReplaceStringInString(iContent, "<name>", GHConst.COLOR_ALERT_PANEL_NAME+ AllPlayerInfoModel.instance.GetPlayerDisplayName(otherPlayerLoginName) + GHConst.COLOR_ALERT_PANEL_DESCRIPTION);
            PanelScript panel = MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(201), iContent);
        }
    }
    
    private void SendMessageFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        Debug.LogError("SendMessageFailedHandler failed:" + iErrorCode);
    }
    
    /// <summary>
    /// Both close buttons hide the panel and play the click sound; when the panel was already
    /// showing, HidePlayerDataPanel plays it too, so the sound plays twice.
    /// </summary>
    protected override void SmallCloseButtonHandler(tk2dButton iButton)
    {
        this.HidePlayerDataPanel();
        SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
    }
    
    protected override void BigCloseButtonHandler(tk2dButton iButton)
    {
        this.HidePlayerDataPanel();
        SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
    }

    /// <summary>
    /// Reapplies fonts and localized labels after a language change. It reruns
    /// DoneLoadingPlayerInfoHandler with cached info to rebuild the localized stats list, clears
    /// the status text, and lets UpdateUI write it again for the states that show it.
    /// </summary>
    private void UpdateLanguage()
    {
        FontModel iFontModel = FontModel.instance;
        iFontModel.SetPlayerDataLeagueNameFont(leagueLabel);
        iFontModel.SetDefaultMyraidFont(statusLabel);
        iFontModel.SetDefaultMyraidFont(mountName);
        iFontModel.SetPlayerDataMountStatsLabelFont(lifeLabel);
        iFontModel.SetPlayerDataMountStatsLabelFont(speedLabel);
        iFontModel.SetPlayerDataMountStatsLabelFont(attackTimeLabel);
        iFontModel.SetPlayerDataMountStatsLabelFont(damageLabel);
        iFontModel.SetPlayerDataStatsLabelFont(statsLabel);
        iFontModel.SetDefaultMyraidFont(addFriendText);
        iFontModel.SetPlayerDataPlayButtonFont(inviteGameButtonText);


        // With no cached info, the handler gets null and returns, hiding the panel only if a load
        // is still pending.
        DoneLoadingPlayerInfoHandler(AllPlayerInfoModel.instance.GetCachedPlayerInfo(loginName));
        leagueLabel.Text = GameModel.instance.GetLeagueTitle(GameModel.instance.playerModel.league);

        mountName.Text = LocalizationModel.GetLocalizedString(3);
        lifeLabel.Text = LocalizationModel.GetLocalizedString(14);
        speedLabel.Text = LocalizationModel.GetLocalizedString(15);
        attackTimeLabel.Text = LocalizationModel.GetLocalizedString(16);
        damageLabel.Text = LocalizationModel.GetLocalizedString(17);
        inviteGameButtonText.Text = LocalizationModel.GetLocalizedString(18);
        statsLabel.Text = LocalizationModel.GetLocalizedString(19);
        iFontModel.SetPlayerDataPlayButtonFont(inviteGameButtonDisabledText);
        inviteGameButtonDisabledText.Text = LocalizationModel.GetLocalizedString(18);
        addFriendText.Text = LocalizationModel.GetLocalizedString(367);
        statusLabel.Text = string.Empty;

        UpdateUI();
    }
}
