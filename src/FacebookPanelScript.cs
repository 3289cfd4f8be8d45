using UnityEngine;
using System.Collections.Generic;
using EvtaZoNetworking;
using Prime31;

/// <summary>
/// This class manages the Facebook panel
/// </summary>
public class FacebookPanelScript : PanelScript
{
    public UIScrollList friendsScrollList;
    
    public GameObject facebookContainer;

    public SpriteText diamondCount;

    public SpriteText loadingText;
    
    // variables used by the confirmation shown before connecting to facebook
    public GameObject confirmationGO;           // panel asking to show request panel
    public tk2dButton confirmationYesButton;    // Yes button to show request panel
    public tk2dButton confirmationNoButton;     // No button to show request panel
    public tk2dButton neverShowAgainButton;     // Never show again button to show request panel
    public tk2dButton uncheckButton;            // Button that uncheck all boxes

    private FacebookFriendsResult allFriendsResult;
    private List<string> friendIds = new List<string>();

    // List of menu facebook invite container script
    // this field is used when uncheck button is pressed
    private List<MenuFacebookInviteContainerScript> allMenuFacebookInviteContainerScript = new List<MenuFacebookInviteContainerScript>();

    /// <summary>
    /// Caps how many friends are offered in the list; a random subset is picked when there are
    /// more.
    /// </summary>
    private int maxNumFriendsToInivte = 30;
    /// <summary>
    /// The first entries of the random order start checked, so up to this many invites are
    /// preselected.
    /// </summary>
    private int numFriendsAutoSelected = 10;
    
    private int DiamondsPerInvite = 1;
    
    /// <summary>
    /// The start function.
    /// </summary>
    protected override void Start ()
    {
        base.Start();

        // Send and close only hide or act, not destroy, so the panel and its friend list can be
        // reused.
        yesButtonDelegate += SendButtonHandler;
        closeButtonDelegate += CloseButtonHandler;
        backgroundCloseButtonDelegate += CloseButtonHandler;
        smallCloseButtonNeedToDestroyPanel = false;
        pressButtonDestroyPanel = false;

        if (confirmationYesButton != null)
        {
            confirmationYesButton.ButtonPressedEvent += ConfirmationYesButtonHandler;
            confirmationYesButton.viewCamera = MenuHandler.instance.HUDCamera;
        }
        
        if (confirmationNoButton != null)
        {
            confirmationNoButton.ButtonPressedEvent += ConfirmationNoButtonHandler;
            confirmationNoButton.viewCamera = MenuHandler.instance.HUDCamera;
        }

        if (neverShowAgainButton != null)
        {
            neverShowAgainButton.ButtonPressedEvent += NeverShowAgainButtonHandler;
            neverShowAgainButton.viewCamera = MenuHandler.instance.HUDCamera;
        }

        if (uncheckButton != null)
        {
            uncheckButton.ButtonPressedEvent += UncheckButtonHandler;
            uncheckButton.viewCamera = MenuHandler.instance.HUDCamera;
        }
    }
    
    /*
	 * Check Session Validity for session
	 * void 
	 */
	protected void CheckSessionValidityHandler( bool isValid )
    {
        if( isValid )
        {
            FaceBookModel.instance.GetFriends(FriendsListCompletionHandler);
        }
        else
        {
            // This Function will open new session
            FaceBookModel.instance.Login(false);
            // Login here attaches no session handlers, and GetFriends is called right away without
            // waiting for the session to open.
            FaceBookModel.instance.GetFriends(FriendsListCompletionHandler);
        }
    }
       
    /*
     * Friends List CompletionHandler
     */ 
    protected void FriendsListCompletionHandler( string error, FacebookFriendsResult result )
    {
        if (result == null)
        {
            MenuHandler.CreateAlertPanel(160, 161);
            Destroy(gameObject);
            return;
        }

        // Unlike the null case there is no return, so PopulateList still runs on the empty result
        // after Destroy is queued.
        if (result.data.Count <= 0)
        {
            MenuHandler.CreateAlertPanel(160, 161);
            Destroy(gameObject);
        }
        allFriendsResult = result;
        PopulateList();
    }

    /// <summary>
    /// Resets the list.
    /// </summary>
    private void ResetList()
    {
        diamondCount.Text = string.Empty;
        friendsScrollList.ClearList(true);
        friendIds.Clear();
    }

    /// <summary>
    /// Sets whether the panel is loading or not. If the panel is loading some buttons are not activated.
    /// </summary>
    private void SetIsLoading(bool iIsLoading)
    {
        // uncheckButton is used without the null check Start applies to it.
        yesButton.gameObject.SetActive(!iIsLoading);
        uncheckButton.gameObject.SetActive(!iIsLoading);
        loadingText.gameObject.SetActive(iIsLoading);
    }

    /// <summary>
    /// Populates the list with friends.
    /// </summary>
    protected void PopulateList ()
    {
        if (allFriendsResult == null)
        {
            return;            
        }

        SetIsLoading(false);

        // getting the random indices of friends to invite
        int[] randomIndices = GHTool.GetRandomIndices(maxNumFriendsToInivte, allFriendsResult.data.Count);

        // clear the list of menu conatiner if it's not empty
        allMenuFacebookInviteContainerScript.Clear();

        for (int i = 0; i < randomIndices.Length; i ++)
        {
            FacebookFriend facebookFriend = allFriendsResult.data[randomIndices[i]];
            string facebookId = facebookFriend.id;
            string name = facebookFriend.name;

            GameObject facebookObject = Instantiate(facebookContainer) as GameObject;
            
            MenuFacebookInviteContainerScript menuFacebookInviteContainerScript =  facebookObject.GetComponent<MenuFacebookInviteContainerScript>();
            menuFacebookInviteContainerScript.InitContainer(name, facebookId);
            menuFacebookInviteContainerScript.friendPickedStatusDelegate += FriendSelectedListener;

            friendsScrollList.AddItem(facebookObject.GetComponent<UIListItemContainer>());

            allMenuFacebookInviteContainerScript.Add(menuFacebookInviteContainerScript);

            // auto select some of friends invites
            if (i < numFriendsAutoSelected)
            {
                // Selecting fires friendPickedStatusDelegate, so preselected friends go into
                // friendIds through FriendSelectedListener.
                menuFacebookInviteContainerScript.SelectItem();
            }
        }
    }
        
    /// <summary>
    /// Shows the app request dialog for the selected friends.
    /// </summary>
    /// <param name="iPanelScript">The panel whose button was clicked.</param>
    protected void SendButtonHandler(PanelScript iPanelScript)
    {
        // do nothing if friend has not been selected
        if (friendIds.Count < 1)
        {
            return;
        } 
        
        // Added per send and removed in DialogCompleted; any handler left by an earlier dialog
        // that never completed with a URL is removed first so it is attached only once.
        Prime31.FacebookManager.dialogCompletedWithUrlEvent -= DialogCompleted;
        Prime31.FacebookManager.dialogCompletedWithUrlEvent += DialogCompleted;
        
        FaceBookModel.instance.ShowAppRequestDialog(friendIds, "Let's Battle!", "Come play Battle Run with me!");         
	}
    
    private void ConnectToFacebook()
    {
        confirmationGO.gameObject.SetActive(false);
        
        SetIsLoading(true);
        
        FaceBookModel.instance.IsFacebookSessionValid(CheckSessionValidityHandler);
    }
    
    /// <summary>
    /// Closes the panel.
    /// </summary>
    /// <param name="iPanelScript">The panel whose button was clicked.</param>
    protected void CloseButtonHandler(PanelScript iPanelScript)
    {
        if (playClickSound)
        {
            SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        }
        
        HidePanel();
    }

    /// <summary>
    /// Shows the panel. If iNeedToConfirm is true ask if user want to proceed with the panel
    /// </summary>
    public void ShowPanel(bool iNeedToConfirm)
    {
        gameObject.SetActive(true);
        
        // The confirmation is shown only before friends have been loaded; once a friend list
        // exists the panel goes straight to connecting.
        if (iNeedToConfirm && allFriendsResult == null)
        {
            confirmationGO.gameObject.SetActive(true);
            
            yesButton.gameObject.SetActive(false);
            uncheckButton.gameObject.SetActive(false);
            loadingText.gameObject.SetActive(false);

            // disable never show again button if that menu item has been shown
            if (AdsModel.instance.EvtaZoAdsDoneCount("facebook_invite") > 0)
            {
                neverShowAgainButton.gameObject.SetActive(false);
            }
            else
            {
                neverShowAgainButton.gameObject.SetActive(true);                
            }
        }
        else
        {
            ConnectToFacebook();
        }
    }
    
    public void HidePanel()
    {
        ResetList();
        
        gameObject.SetActive(false);
    }
    
    public void DialogCompleted(string url)
    {        
        string unescapedURL = WWW.UnEscapeURL(url);
        // The count is the number of "to[n]" parameters: "request=12&to[0]=a&to[1]=b" gives count
        // 2 and requestID "12".
        string[] tokens = unescapedURL.Split(new char[] { '&' });

        int count = 0;
        string requestID = string.Empty;
        foreach (string token in tokens)
        {
            //Its a friendID parameter (should match "to[2]" or "to[57]" etc)
            if (System.Text.RegularExpressions.Regex.IsMatch(token, @"to\[\d*\]"))
            {
                count++;
            }
            else if (System.Text.RegularExpressions.Regex.IsMatch(token, "request"))
            {
                string[] parts = token.Split(new char[] { '=' });
                requestID = parts[1];
            }
        }
        WebModel.instance.FaceBookInviteFriends(count, requestID, InvitesSuccessfulHandler, InvitesFailedHandler);
        // Removed after the server call so only one completed dialog is reported per send.
        Prime31.FacebookManager.dialogCompletedWithUrlEvent -= DialogCompleted;
    }
    
    //Server responded back with facebookinvite confirmation
    public void InvitesSuccessfulHandler(Dictionary<string, object> iResult, object iSender)
    {
        string message = LocalizationModel.GetLocalizedString(162);
        
        if (iResult.ContainsKey(GHConst.field_diamonds))
        {
            int newDiamonds = WebModel.GetIntFromResponseData(GHConst.field_diamonds, iResult);
            GameModel.instance.playerModel.UpdateDiamondsByServer(newDiamonds);
        }
        
        if (iResult.ContainsKey(GHConst.field_invites_left))
        {
            int invitesLeft = WebModel.GetIntFromResponseData(GHConst.field_invites_left, iResult);
            GameModel.instance.playerModel.SetFacebookInvitesLeft(invitesLeft);

            // Both 0 and 1 use string 163, and only the 1 case replaces "[amount]".
            if (invitesLeft == 0)
            {
                message += LocalizationModel.GetLocalizedString(163);
            }
            else if (invitesLeft == 1)
            {
                message += GHTool.ReplaceStringInString(LocalizationModel.GetLocalizedString(163), "[amount]", invitesLeft + string.Empty);
            }
            else
            {
                message += GHTool.ReplaceStringInString(LocalizationModel.GetLocalizedString(164), "[amount]", invitesLeft + string.Empty);
            }
        }
        
        PanelScript alertPanel = MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(166), message);
        FontModel.instance.SetDefaultMyraidFont(alertPanel.yesButtonText);
        alertPanel.SetYesButtonText(LocalizationModel.GetLocalizedString(12));
        
        // Destroys the panel instead of hiding it, so the next invite builds a new one.
        Destroy(gameObject);
    }
    
    public void InvitesFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {        
    }

    /// <summary>
    /// Adds a friend ID to the friend ID list.
    /// </summary>
    /// <param name="facebookId">The friend ID.</param>
    private void AddFriendID(string facebookId)
    {
        // Duplicates are ignored so each friend counts once toward the diamond total.
        if (friendIds.Contains(facebookId))
        {
            return;
        }
        
        friendIds.Add(facebookId);

        // The label updates only while the selection fits within invites left; past that it keeps
        // the last value within the limit.
        if (diamondCount != null && friendIds.Count <= GameModel.instance.playerModel.facebookInvitesLeft)
        {
            // Shows earned over possible diamonds: 3 selected with 10 invites left and 1 per
            // invite gives "3/10".
            diamondCount.Text = string.Empty + (friendIds.Count * DiamondsPerInvite) + "/" + (GameModel.instance.playerModel.facebookInvitesLeft * DiamondsPerInvite);
        }
    }

    /// <summary>
    /// Removes a friend ID from the friend ID list.
    /// </summary>
    /// <param name="facebookId">The friend ID.</param>
    private void RemoveFriendID(string facebookId)
    {
        if (!friendIds.Contains(facebookId))
        {
            return;
        }

        friendIds.Remove(facebookId);

        if (diamondCount != null && friendIds.Count <= GameModel.instance.playerModel.facebookInvitesLeft)
        {
            diamondCount.Text = string.Empty + (friendIds.Count * DiamondsPerInvite) + "/" + (GameModel.instance.playerModel.facebookInvitesLeft * DiamondsPerInvite);
        }
    }
    
    /// <summary>
    /// Event listener that is called when facebook friend ids is being added or removed from the friend ids list
    /// </summary>
    /// <param name="facebookId">The facebook id</param>
    /// <param name="selected">boolean that defines what to do with the facebook id. True - Add, False - Remove</param>
    public void FriendSelectedListener(string facebookId, bool selected)
    {
        if (selected)
        {
            AddFriendID(facebookId);
        }
        else
        {
            RemoveFriendID(facebookId);
        }
    }

    /// <summary>
    /// Yes button to ask for permission to use facebook panel has been clicked.
    /// </summary>
    protected virtual void ConfirmationYesButtonHandler(tk2dButton iButton)
    {
        if (playClickSound)
        {
            SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        }

        // continue with the flow
        ConnectToFacebook();
    }

    /// <summary>
    /// No button to ask for permission to use facebook panel has been clicked.
    /// </summary>
    protected virtual void ConfirmationNoButtonHandler(tk2dButton iButton)
    {
        if (playClickSound)
        {
            SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        }

        // Close this panel
        HidePanel();
    }  
    
    /// <summary>
    /// Event listener for never show again button.
    /// </summary>
    protected virtual void NeverShowAgainButtonHandler(tk2dButton iButton)
    {
        if (playClickSound)
        {
            SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        }

        MenuHandler.CreateConfirmationPanel(NeverShowAgainYesHandler, null, null, 50, 51);
    }
    
    /// <summary>
    /// Event listener for uncheck button.
    /// </summary>
    protected void UncheckButtonHandler(tk2dButton iButton)
    {
        for (int i = 0; i < allMenuFacebookInviteContainerScript.Count; i ++)
        {
            allMenuFacebookInviteContainerScript[i].UnselectItem();
        }
    }
    
    private void NeverShowAgainYesHandler(PanelScript iPanelScript)
    {
        AdsModel.instance.IncrementEvtaZoAdsDoneCount("facebook_invite");
        HidePanel();
    }
}
