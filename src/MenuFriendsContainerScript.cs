/*
 * Shows one friend's row in the friends and league list: names, score, league icon and picture. It
 * also holds a PLAY button whose label, colour and depth follow the friend's online state and
 * friend state. The row can be reused: the first InitMenuFriendsContainer call caches colours and
 * hooks input, and each call moves the online-status listener to the new login name. Status
 * changes from AllPlayerInfoModel refresh the button and ask LeagueAndFriendsModel to resort the
 * row. Tapping PLAY on an Online friend sends a game invite and shows the button as Disabled for
 * one second.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class MenuFriendsContainerScript : MonoBehaviour 
{
	public tk2dSlicedSprite baseSprite;
	public LeagueIconScript playerLeagueIconSprite;
	public SpriteText playerDisplayName;
	public SpriteText playerRealName;
	public SpriteText playerScore;
	public UIButton playerButton;
	public GameObject playerButtonGO;
	public UIButton playButton;
	public SpriteText playerButtonText;
	public FacebookImageScript facebookImageScript;
	public tk2dSprite playButtonBackgroundSprite;
	/// <summary>
	/// Set only on the first initialisation; UpdateFriendState uses it to remove the row.
	/// </summary>
	private UIScrollList parentScrollList;
    private string loginName = string.Empty;
    /// <summary>
    /// Only acc brings the button forward to z -0.25. Any other value pushes it to z 100, and ign,
    /// rej or str remove the row.
    /// </summary>
    private string currentFriendState;
    /// <summary>
    /// True when the login matches the local player's, compared without case; UpdatePlayButtonState
    /// then pushes the button back and stops early.
    /// </summary>
    private bool isPlayerOwnRow;

	private bool isOnline;
    
	private Color baseSpriteOriginalColor;
	private Color playerDisplayNameOriginalColor;
	private Color playerScoreOriginalColor;

	private Color COLOR_HIGHLIGHT_NAME = new Color(69/255f, 94/255f, 6/255f);
	private Color COLOR_HIGHLIGHT_BASE = new Color(138/255f, 213/255f, 44/255f);
	private Color COLOR_PLAY_BUTTON_ENABLED = new Color(129/255f, 255/255f, 86/255f);
	private Color COLOR_PLAY_BUTTON_IN_GAME = new Color(233/255f, 201/255f, 0.4f);
	private Color COLOR_PLAY_BUTTON_DISABLED = new Color(1f, 1f, 1f);
	/// <summary>
	/// The last state shown on the button; UpdateOnlineStatus() reapplies it, and only Online lets
	/// a tap send an invite.
	/// </summary>
	private PlayerOnlineState playButtonState = PlayerOnlineState.Offline;

	private bool isHighlightOn = false;

	private bool hasBeenInitializedBefore = false;

	/// <summary>
	/// Seconds the button shows Disabled after an invite tap.
	/// </summary>
	private float PLAY_BUTTON_DISABLE_DUR = 1.0f;

	float endingLength = 12.0f;
	/// <summary>
	/// The disable coroutine clears this right after showing Disabled. Any SetPlayButtonState call
	/// during the wait sets it again, so the coroutine then skips restoring its saved state.
	/// </summary>
	private bool playButtonStateNotSetByPlayerButtonDisabledEnumerator = true;
	
	/// <summary>
	/// Removes the listener registered for the last login name, so the model no longer calls back
	/// into this row.
	/// </summary>
	public void OnDestroy()
	{
		AllPlayerInfoModel.instance.UnregisterToOnlineStatusListener(this.loginName,
														this.OnlineStatusChangedHandler);
	}
	
	/// <summary>
	/// Refills the row for one friend. It resets the own-row flag and online state, then lets
	/// UpdateFriendState place the button.
	/// </summary>
	public void InitMenuFriendsContainer(string iName, string iLoginName, int iScore, string iFriendState,
		LeagueID iLeagueID, UIScrollList iParentScrollList, PlayerOnlineState iOnlineState, string iFacebookName)
    {
		this.isPlayerOwnRow = false;

        // The colours are cached only once, so a row reused while highlighted still restores the
        // true originals.
        if (!this.hasBeenInitializedBefore)
        {
            this.hasBeenInitializedBefore = true;

            // caching the original colors..
            this.baseSpriteOriginalColor = this.baseSprite.color;
            this.playerDisplayNameOriginalColor = this.playerDisplayName.Color;
            this.playerScoreOriginalColor = this.playerScore.Color;

            // Later calls ignore iParentScrollList and keep the first list.
            this.parentScrollList = iParentScrollList;
            this.playerButton.AddInputDelegate(this.MenuFriendsContainerClickedHandler);
            this.playButton.AddInputDelegate(this.PlayButtonPressedHandler);
        }

		if (this.hasBeenInitializedBefore)
		{
			// Unregisters the previous login name before registering again, so the row holds one
			// listener, not two.
			AllPlayerInfoModel.instance.UnregisterToOnlineStatusListener(this.loginName,
				this.OnlineStatusChangedHandler);
		}

		AllPlayerInfoModel.instance.RegisterToOnlineStatusListener(iLoginName, 
			this.OnlineStatusChangedHandler);

		string newName = iName;

		this.loginName = iLoginName;

		this.playerDisplayName.Text = newName;

		this.playerRealName.Text = GetRealNameString(iName, iFacebookName);
		this.playerScore.Text = iScore.ToString();
		this.playerLeagueIconSprite.UpdateIcon(iLeagueID);

		// Both logins are lower-cased, so "Ab" and "aB" count as the same player.
		if (this.loginName.ToLower() == GameModel.instance.playerModel.login_Name.ToLower())
		{
			this.isPlayerOwnRow = true;
		}

		// The picture is requested on every init; the success handler may save the texture under
		// the sender id.
		AllPlayerInfoModel.instance.GetPlayerImage(this.loginName, this.LoadPlayerImageSuccesfullHandler,
			this.LoadPlayerImageFailedHandler, true);

		// playButtonState is set directly, without SetPlayButtonState. Its label and colour are
		// applied later by UpdateFriendState, through UpdatePlayButtonState and
		// UpdateOnlineStatus, unless this is the player's own row.
		this.isOnline = iOnlineState == PlayerOnlineState.Online || iOnlineState == PlayerOnlineState.InGame;
		playButtonState = iOnlineState;

		this.UpdateFriendState(iFriendState);
	}

	public string GetLoginName()
	{
		if (this.loginName != null)
		{
			return this.loginName;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Keeps the first word plus the first letter after the first space. "First Middle Last" gives
	/// "First M", "First " gives "First" because nothing follows the space, and a name with no
	/// space is returned whole. A null or empty name gives an empty string.
	/// </summary>
	private string GetRealNameString(string iDisplayName, string iFacebookName)
	{
		string realNameString = string.Empty;

		if (iFacebookName != null && iFacebookName.Length > 0)
		{
			realNameString = iFacebookName;

			if (iFacebookName.Contains(" "))
			{
				int splitIndex = iFacebookName.IndexOf(" "); 
				string firstName = iFacebookName.Substring(0, splitIndex);
				realNameString = firstName;

				if (iFacebookName.Length > splitIndex + 1)
				{
					realNameString += ( " " + iFacebookName.Substring(splitIndex + 1, 1) );
				}
			}
		}
		
		return realNameString;
	}

	/// <summary>
	/// The login name passed in is not used; the status update always resorts the row.
	/// </summary>
	private void OnlineStatusChangedHandler(string iLoginName, PlayerOnlineState iOnlineState)
	{
		this.UpdateOnlineStatus(iOnlineState, true);
	}

	private void LoadPlayerImageSuccesfullHandler(Dictionary<string, object> iDict, object iSenderID)
	{
		if (iDict != null)
		{
			if (iDict.ContainsKey(GHConst.field_image))
			{
				Texture2D tex = iDict[GHConst.field_image] as Texture2D;
				if (tex != null)
				{
					// needToCache decides whether the texture is saved under the sender id before
					// it is shown.
					bool needCache = (bool)iDict[GHConst.field_needToCache];

					if (needCache)
					{
						AllPlayerInfoModel.instance.SavePlayerImage(iSenderID.ToString(), tex);
					}
					
					this.facebookImageScript.LoadImage(tex);
				}
				else
				{
					print ("texture error...:" + iSenderID);
					this.ShowDefaultAvatar();
				}
			}
			else
			{
				print ("image error...");
				this.ShowDefaultAvatar();
			}
		}
		else
		{
			this.ShowDefaultAvatar();
		}
	}
	
	private void ShowDefaultAvatar()
	{
		this.facebookImageScript.ShowDefaultImage();
	}
	
	/// <summary>
	/// Any load failure falls back to the default avatar.
	/// </summary>
	private void LoadPlayerImageFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		print("LoadPlayerImageFailedHandler failed:" + iErrorCode);
		this.ShowDefaultAvatar();
	}
	
	public void UpdatePoints(int iPoints)
	{
		this.playerScore.Text = iPoints.ToString();
	}

	public void UpdateImage()
	{
		AllPlayerInfoModel.instance.GetPlayerImage(this.loginName, this.LoadPlayerImageSuccesfullHandler,
			this.LoadPlayerImageFailedHandler, true);
	}
	
	/// <summary>
	/// For ign, rej or str, the row is removed from its scroll list with RemoveItem(..., true), but
	/// the state is still stored and the button is still updated afterwards.
	/// </summary>
	public void UpdateFriendState(string iFriendState)
	{
        if (iFriendState == "ign" ||
            iFriendState == "rej" ||
            iFriendState == "str")
        {
			this.parentScrollList.RemoveItem(gameObject.GetComponent<UIListItemContainer>(), true);
        }

		this.currentFriendState = iFriendState;
		this.UpdatePlayButtonState();
	}

	/// <summary>
	/// Turns the row into a message row: the base sprite height doubles (40 becomes 80), and only
	/// the real-name text shows the localised message.
	/// </summary>
	public void InitNeedInternetContainer()
	{
		string needInternetText = LocalizationModel.GetLocalizedString("Failed To Load");

		Vector2 sizeResized = this.baseSprite.GetComponent<tk2dSlicedSprite>().dimensions;
        sizeResized.y *= 2.0f;
        this.baseSprite.GetComponent<tk2dSlicedSprite>().dimensions = sizeResized;
		
		this.playerRealName.Text = needInternetText;
		this.playerDisplayName.Text = string.Empty;
		this.playerScore.Text = string.Empty;
    }

    /// <summary>
    /// Switches to the highlight colours once; repeated calls change nothing until
    /// TurnHighlightOff.
    /// </summary>
    public void Highlight()
    {
        if (!this.isHighlightOn)
        {
            this.isHighlightOn = true;
            this.baseSprite.color = this.COLOR_HIGHLIGHT_BASE;
            this.playerDisplayName.Color = this.COLOR_HIGHLIGHT_NAME;
            this.playerScore.Color = this.COLOR_HIGHLIGHT_NAME;
        }
    }

    /// <summary>
    /// Restores the colours cached on the first initialisation.
    /// </summary>
    public void TurnHighlightOff()
    {
        if (this.isHighlightOn)
        {
            this.isHighlightOn = false;
            this.baseSprite.color = this.baseSpriteOriginalColor;
            this.playerDisplayName.Color = this.playerDisplayNameOriginalColor;
            this.playerScore.Color = this.playerScoreOriginalColor;
        }
    }

	/// <summary>
	/// Reapplies the stored state without resorting the row.
	/// </summary>
	public void UpdateOnlineStatus()
	{
		this.UpdateOnlineStatus(this.playButtonState, false);
	}

	/// <summary>
	/// Online means Online or InGame. A resort moves the row to its new place in the list after
	/// the status changes.
	/// </summary>
	public void UpdateOnlineStatus(PlayerOnlineState iOnlineState, bool iNeedToResortItem)
	{
        this.isOnline = iOnlineState == PlayerOnlineState.Online || iOnlineState == PlayerOnlineState.InGame;
        this.SetPlayButtonState(iOnlineState);

        if (iNeedToResortItem)
        {
            LeagueAndFriendsModel.instance.ResortOneFriendItem(this.loginName);
        }
	}

    /// <summary>
    /// The own row is pushed to z 100 and returns before the online state is reapplied. For other
    /// rows the z choice is made here and again inside SetPlayButtonState.
    /// </summary>
    private void UpdatePlayButtonState()
	{
		// hide your own play button..but still want it clickable for pulling up menu?..
		Vector3 pos = playerButtonGO.transform.localPosition;
		if (this.isPlayerOwnRow)
		{
			playerButtonGO.transform.localPosition = new Vector3(pos.x, pos.y, 100f);
			return;
		}

		if (this.currentFriendState == "acc")
        { 
			playerButtonGO.transform.localPosition = new Vector3(pos.x, pos.y, -0.25f);
        }
        else
        {
			playerButtonGO.transform.localPosition = new Vector3(pos.x, pos.y, 100f);
        }

		this.UpdateOnlineStatus();
	}

	private void MenuFriendsContainerClickedHandler(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			LeagueAndFriendsModel.instance.MenuFriendsContainerClickedHandler(this.loginName);
		}
	}
	
	public void SetPlayButtonState(PlayerOnlineState iPlayButtonState)
	{
		// Marks this as a direct state change, so a running disable coroutine will not overwrite
		// it.
		playButtonStateNotSetByPlayerButtonDisabledEnumerator = true;
		Vector3 pos = playerButtonGO.transform.localPosition;
		this.playButtonState = iPlayButtonState;

		if (iPlayButtonState == PlayerOnlineState.Online)
		{
			playerButtonText.Text = "PLAY";
			playButtonBackgroundSprite.color = COLOR_PLAY_BUTTON_ENABLED;
		}
		else if (iPlayButtonState == PlayerOnlineState.Disabled)
		{
			playerButtonText.Text = "PLAY";
			playButtonBackgroundSprite.color = COLOR_PLAY_BUTTON_DISABLED;
		}
		else if (iPlayButtonState == PlayerOnlineState.Offline)
		{
			playerButtonText.Text = "Offline";
			playButtonBackgroundSprite.color = COLOR_PLAY_BUTTON_DISABLED;
		}
		else if (iPlayButtonState == PlayerOnlineState.InGame)
		{
			playerButtonText.Text = "Racing";
			playButtonBackgroundSprite.color = COLOR_PLAY_BUTTON_IN_GAME;
		}
		
		// Repeats the depth rule, so a status change alone keeps the button pushed back for
		// friends that are not acc.
		if (currentFriendState == "acc")
        {
			playerButtonGO.transform.localPosition = new Vector3(pos.x, pos.y, -0.25f);
        }
        else
        {
			playerButtonGO.transform.localPosition = new Vector3(pos.x, pos.y, 100f);
        }
	}
	
	/// <summary>
	/// Saves the current state, shows Disabled for PLAY_BUTTON_DISABLE_DUR seconds, then restores
	/// the saved state if nothing else set one. For example, Online, then a tap, then Disabled; if
	/// InGame arrives during that second, the button stays InGame.
	/// </summary>
	private IEnumerator SetPlayButtonDisabledForDuration()
	{
		PlayerOnlineState currentPlayButtonState = this.playButtonState;
		this.SetPlayButtonState(PlayerOnlineState.Disabled);
		this.playButtonStateNotSetByPlayerButtonDisabledEnumerator = false;

	    yield return new WaitForSeconds(this.PLAY_BUTTON_DISABLE_DUR);

		if (this.playButtonStateNotSetByPlayerButtonDisabledEnumerator == false)
		{
			this.SetPlayButtonState(currentPlayButtonState);
			this.UpdateOnlineStatus();
		}
	}

    /// <summary>
    /// Invites only friends shown as Online. Restarting the coroutine by name means only the
    /// latest tap's timer runs.
    /// </summary>
    private void PlayButtonPressedHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && this.playButtonState == PlayerOnlineState.Online)
		{
			this.StopCoroutine("SetPlayButtonDisabledForDuration");
			this.StartCoroutine("SetPlayButtonDisabledForDuration");
			// The invite goes out after the button has switched to Disabled, so a second tap
			// inside the second finds a state that is not Online and sends nothing.
			ClientLogic.instance.clientConnectionManager.SendGameInvite(this.loginName);
		}
    }
}
