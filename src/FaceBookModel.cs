/*
 * Wraps the Prime31 Android Facebook plugin in one scene object that callers reach through the
 * static instance set in Awake. Login opens a session with read permissions. When asked to log
 * into the game account, it attaches one-shot handlers, so a successful session runs a "me" graph
 * request. That reply's name, email, id and access token go to the player model to link or log in.
 * While enabled, the object listens to plugin dialog, graph and share events. It also builds and
 * reuses the invite panel, destroying it on a first-login sync.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using Prime31;
using MiniJSON;

public class FaceBookModel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance; callers of instance before any Awake
    /// has run get null.
    /// </summary>
    private static FaceBookModel sharedInstance;
	
	// Facebook
    public string facebook_firstname { get; private set; }
    public string facebook_lastname { get; private set; }
    public string facebook_accessToken { get; private set; }
    public string facebook_email { get; private set; }
    public string _userId { get; private set; }
	
	/// <summary>
	/// True only while the pair attached by Login(true) is still attached; whichever of success or
	/// failure arrives first detaches both and clears it, so the other path finds it false and
	/// removes nothing.
	/// </summary>
	private bool removeSessionHandlers = false;  // Remove Session Events once login succeeds or fails

    // Reference to the FaceBook Panel.  This allows the panel to be destroyed when the player model is synced on first login
    private FacebookPanelScript facebookPanelScript;
    
    void Awake()
    {
        sharedInstance = this;
        
        // Subscribed in Awake rather than OnEnable, so the sync notification still reaches
        // PlayerModelSyncedHandler while this object is disabled.
        PlayerModel.playerModelSyncedDelegate += PlayerModelSyncedHandler;
    }
    
    public static FaceBookModel instance
    {
        get
        {
            return sharedInstance;
        }
    }
    
    //*****************************EventListeners***********************//
    private void completionHandler( string error, object result )
    {
        // Callback for PostImage: an error string is logged as an error, otherwise the result
        // object is dumped through Utils.logObject.
        if( error != null )
        {
            Debug.LogError( error );
        }
        else
        {
            Utils.logObject( result );
        }
    }

    private void completionHandlerFriends( string error, FacebookFriendsResult result )
    {
        if( error != null )
        {
            Debug.LogError( error );
        }
        else
        {
            Utils.logObject( result );
        }
    }
	
	// Use this for initialization
	void Start ()
    {
        Init();
    }
	
	// Update is called once per frame
	void Update ()
    {	
	}
    
    public void Init()
    {
        FacebookAndroid.init(true);
    }
    
    public void Login( bool loginToAccount = true)
    {
    Debug.LogError("Logging into Facebook");
    // With loginToAccount false, as the invite panel passes, no handlers are attached, so a
    // successful session triggers neither the "me" request nor any game-account login.
    if( loginToAccount )
    {
        FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
        FacebookManager.loginFailedEvent += LoginFailedEvent;
        // Marks the pair just attached so the first success or failure callback knows to detach
        // them.
        removeSessionHandlers = true;
    }
    // "email" covers the email field read from the "me" reply and "user_friends" the friends
    // requests; Reauthorize asks for the same pair.
    FacebookAndroid.loginWithReadPermissions(new string[] { "email", "user_friends" });
    }
    
    public void Reauthorize()
    {
        FacebookAndroid.reauthorizeWithReadPermissions( new string[] { "email", "user_friends" } );
    }
    
    public void GetPublishPermissions()
    {
        // Publish permissions are requested with the default audience limited to the user alone.
        FacebookAndroid.reauthorizeWithPublishPermissions(new string[] { "publish_actions","publish_stream" }, FacebookSessionDefaultAudience.OnlyMe);
    }
    
    public void Logout()
    {
        FacebookAndroid.logout();
    }
    
    public void GraphRequest( string requestPath, Action<string, object> completionHandler )
    {
        // Thin pass-through used by the "me" and friend-picture requests; the callback gets an
        // error string and a result object.
        Facebook.instance.graphRequest(requestPath, completionHandler);
    }
    
    /// 
    /// FACEBOOK ACTIONS
    /// 
    public void GetMeFacebookAction()
    {
        print("GH:GetMeFacebookAction");
        // use GET to request the authenticated user's info (https://developers.facebook.com/docs/reference/api/user)
        GraphRequest( "me", MeGraphRequestCompletedEvent );
    }
    
    public void GetFriends( Action<string, FacebookFriendsResult> completionHandler )
    {
        Facebook.instance.getFriends( completionHandler );
    }
    
    public void GetAllFriendsImage(Action<string, object> completionHandler)
    {
        // Asks only for each friend's id and picture fields.
        GraphRequest( "me/friends?fields=id,picture", completionHandler );
    }
    
    public bool IsFacebookSessionValid()
    {
        // Synchronous local check; the overload taking a callback asks the server instead and
        // answers later.
        return FacebookAndroid.isSessionValid();
    }
    
    public void IsFacebookSessionValid(Action<bool> completionHandler)
    {
        Facebook.instance.checkSessionValidityOnServer( completionHandler );
    }
    
    //This function return EMPTY String when not logged in
    public string GetAccessToken()
    {
        return FacebookAndroid.getAccessToken();
    }
    
    public void PostImage( string pathToImage, string imageComment )
    {
        // A missing file is logged and the post is skipped, and no callback runs in that case.
        if( !File.Exists( pathToImage ) )
        {
            Debug.LogError( "there is no screenshot avaialable at path: " + pathToImage );
            return;
        }
        // The whole image is read into memory before it is handed to the upload.
        byte[] bytes = System.IO.File.ReadAllBytes( pathToImage );
        
        // The outcome only reaches completionHandler, which logs it; the caller is not told.
        Facebook.instance.postImage( bytes, imageComment, completionHandler );
    }
    
    public void PostCustomImageAndMessage( string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler )
    {
        Facebook.instance.postMessageWithLinkAndLinkToImage( message, link, linkName, linkToImage, caption, completionHandler );
    }
    
    public void ShowPostCustomMessageDialog( string link, string linkname, string pictureURL, string caption )
    {
        var dict = new Dictionary<string,string>
        {
            { "link", link },
            { "name", linkname },
            { "picture", pictureURL },
            { "caption", caption }
        };
        // Calls the plugin directly with the "stream.publish" type; ShowDialog would end in the
        // same FacebookAndroid.showDialog call.
        FacebookAndroid.showDialog( "stream.publish", dict );
    }
    
    public void ShowAppRequestDialog( List<string> to, string title, string message )
    {
        var dict = new Dictionary<string,string>
        {
            { "title", title },
            { "message", message }
        };
        
        // turn our friend list into a comma delimited, then put that into the dict
        var friendIds = string.Empty;
        foreach( var friend in to )
        {
            // A separator is added only once something is already collected: ["11","22","33"]
            // gives "11,22,33", and an empty list leaves "to" as an empty string.
            if( friendIds.Trim() != string.Empty )
                friendIds += ",";
            
            friendIds += friend;
        }
        dict["to"] = friendIds;
        
        ShowDialog("apprequests", dict);
    }
    
    public void ShowDialog( string dialogType, Dictionary<string, string> options )
    {
        FacebookAndroid.showDialog(dialogType, options);
    }
    
    public void ShowShareDialog( string link, string name, string caption, string description, string picture, List<string> friendIds )
    {
        // Values are typed object so the friend id list goes in as a list, not as a joined string
        // as in ShowAppRequestDialog.
        var dict = new Dictionary<string,object>
        {
            { "link", link },
            { "name", name },
            { "caption", caption },
            { "description", description },
            { "picture", picture },
            { "friends", friendIds }       // list of friend ids
        };
        FacebookAndroid.showFacebookShareDialog(dict);
    }
    
    //*****************************EventListeners***********************//
    private void LoginFailedEvent(P31Error iP31Error)
    {
        Debug.LogError("Failed to login to facebook");
        FacebookAndroid.logout();
        AccountLoginModel.instance.ShowAlertPanel(224, 225);
        
        // Detaches only if Login(true) attached the pair; a failure after Login(false) just logs
        // out and alerts.
        if (removeSessionHandlers)
        {
            FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
            FacebookManager.loginFailedEvent -= LoginFailedEvent;
            removeSessionHandlers = false;
        }
    }
    
    private void MeGraphRequestCompletedEvent( string error, object result )
    {
        Debug.Log("MeGraphRequestCompletedEvent");
        if( error != null )
        {
            // Errors reach the player as an alert, unlike the other listeners here, which only
            // log.
            AccountLoginModel.instance.ShowAlertPanel("Facebook", "Facebook Error: " + error);
        }
        else
        {
            // When the player already logged in through Facebook, the reply is ignored and the
            // cached fields keep their old values.
            if (GameModel.instance.playerModel.isLoginThroughFaceBook) return;

            
            if (result == null)
            {
                Debug.LogError("GH: Facebook MeGraphRequestCompletedEvent returned null. Doing nothing...");
            }
            else
            {
                // The cast throws if the reply is not a string-keyed dictionary.
                var dict = (Dictionary<string, object>) result;
            
                facebook_firstname = WebModel.GetStringFromResponseData("first_name", dict);
                facebook_lastname = WebModel.GetStringFromResponseData("last_name", dict);
                facebook_email = WebModel.GetStringFromResponseData("email", dict);
                _userId  = WebModel.GetStringFromResponseData("id", dict);
                        
                // A registered player has the Facebook id linked to the existing account;
                // otherwise the id and token log the player in. Both branches cache the current
                // token first.
                if (GameModel.instance.playerModel.isRegistered)
                {
                    facebook_accessToken = GetAccessToken();
                    GameModel.instance.playerModel.FacebookLinkUser(_userId, GetAccessToken());
                }
                else
                {
                    facebook_accessToken = GetAccessToken();
                    GameModel.instance.playerModel.FacebookLoginUser(_userId, GetAccessToken());    
                }
            }
        }
    }

    private void OnEnable()
    {
        // These eight subscriptions match the eight removals in OnDisable one for one, so toggling
        // the object never leaves duplicate listeners.
        FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedEvent;
        FacebookManager.dialogFailedEvent += dialogFailedEvent;

        FacebookManager.graphRequestCompletedEvent += graphRequestCompletedEvent;
        FacebookManager.graphRequestFailedEvent += facebookCustomRequestFailed;

        FacebookManager.facebookComposerCompletedEvent += facebookComposerCompletedEvent;
        FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
        FacebookManager.shareDialogFailedEvent += shareDialogFailedEvent;
        FacebookManager.shareDialogSucceededEvent += shareDialogSucceededEvent;
    }

    private void OnDisable()
    {
        FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedEvent;
        FacebookManager.dialogFailedEvent -= dialogFailedEvent;

        FacebookManager.graphRequestCompletedEvent -= graphRequestCompletedEvent;
        FacebookManager.graphRequestFailedEvent -= facebookCustomRequestFailed;

        FacebookManager.facebookComposerCompletedEvent -= facebookComposerCompletedEvent;
        FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
        FacebookManager.shareDialogFailedEvent -= shareDialogFailedEvent;
        FacebookManager.shareDialogSucceededEvent -= shareDialogSucceededEvent;
    }
    
    public void sessionOpenedEvent()
    {
        Debug.Log("Successfully logged in to Facebook");
        // The "me" request carries the login on into the player model; the one-shot handlers are
        // detached only after it has been issued.
        GetMeFacebookAction();

        if (removeSessionHandlers)
        {
            FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
            FacebookManager.loginFailedEvent -= LoginFailedEvent;
            removeSessionHandlers = false;
        }
    }
        
    void dialogCompletedEvent( string url )
    {
        Debug.Log( "dialogCompletedEvent: " + url );
    }
    
    void dialogFailedEvent( P31Error error )
    {
        Debug.Log( "dialogFailedEvent: " + error );
    }

    void facebokDialogCompleted()
    {
        Debug.Log( "facebokDialogCompleted" );
    }
    
    void graphRequestCompletedEvent(object obj)
    {
        Debug.Log("graphRequestCompletedEvent");
        Utils.logObject(obj);
    }
    
    void facebookCustomRequestFailed( P31Error error )
    {
        Debug.Log( "facebookCustomRequestFailed failed: " + error );
    }
    
    void restRequestCompletedEvent(object obj)
    {
        Debug.Log("restRequestCompletedEvent");
        Utils.logObject(obj);
    }
    
    void restRequestFailedEvent(string error)
    {
        Debug.Log("restRequestFailedEvent failed: " + error);
    }
    
    void facebookComposerCompletedEvent(bool didSucceed)
    {
        Debug.Log("facebookComposerCompletedEvent did succeed: " + didSucceed);
    }
    
    void reauthorizationSucceededEvent()
    {
        Debug.Log("reauthorizationSucceededEvent");
    }
    
    void reauthorizationFailedEvent(string error)
    {
        Debug.Log("reauthorizationFailedEvent: " + error);
    }
    
    void shareDialogFailedEvent( P31Error error )
    {
        Debug.Log( "shareDialogFailedEvent: " + error );
    }
    
    void shareDialogSucceededEvent( Dictionary<string,object> dict )
    {
        Debug.Log( "shareDialogSucceededEvent" );
        Utils.logObject( dict );
    }
    
    public void ShowFacebookInvitePanel(bool iNeedToConfirm)
    {
        if (facebookPanelScript == null)
        {
            // Loads the "HUD/FacebookInvitePanel" resource through MenuHandler the first time, or
            // again after the previous panel was destroyed.
            facebookPanelScript = MenuHandler.CreatePanel(Resources.Load("HUD/FacebookInvitePanel") as GameObject).GetComponent<FacebookPanelScript>();
        }

        // iNeedToConfirm is passed on unchanged; the panel itself decides whether to ask before
        // connecting.
        facebookPanelScript.ShowPanel(iNeedToConfirm);
    }
    
    private void PlayerModelSyncedHandler(bool iIsFirstLogin)
    {
        // Only a first-login sync removes the panel; later syncs leave it in place.
        if (iIsFirstLogin && facebookPanelScript != null)
        {
            Destroy(facebookPanelScript.gameObject);
        }
    }
}
