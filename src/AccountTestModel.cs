/*
 * Simulates account server replies locally, reporting success to the supplied handler either at
 * once or after a coroutine delay. The instance registers itself as the shared instance in Awake,
 * and the delayed replies run as coroutines on it, so it must be active when the Test methods are
 * called. None of the three Test methods calls its failure handler. The name check fakes a
 * rejection by adding an http_code of 403 to an otherwise empty result, and the Facebook login
 * returns a fixed starting profile.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AccountTestModel : MonoBehaviour
{
    //Singleton
    private static AccountTestModel sharedInstance;
    /// <summary>
    /// Returns whichever instance ran Awake last, or null before any has.
    /// </summary>
    public static AccountTestModel instance
    {
        get { return sharedInstance; }
    }

    public delegate void ConnectionSuccessfulDelegate(Dictionary<string, object> iResult, object iSenderID);
    public delegate void ConnectionFailedDelegate(string iErrorMessage);

    public ConnectionSuccessfulDelegate connectionSuccessfulDelegate;
    public ConnectionFailedDelegate connectionFailedDelegate;
    /// <summary>
    /// Set true in Start and read-only from outside.
    /// </summary>
    public bool isFaceBookLogin { get; private set; }
    private bool hasCreateAccount;

    //-----------------------------------
    // Awake
    //-----------------------------------
    void Awake()
    {
        sharedInstance = this;
    }
    //-----------------------------------
    // Start
    //-----------------------------------	
    void Start()
    {
        isFaceBookLogin = true;
    }

    //-----------------------------------
    // Update
    //-----------------------------------	
    void Update()
    {
    }
    //-----------------------------------
    // TestSetUserDisplayName
    //-----------------------------------	
    public bool TestSetUserDisplayName(string facebookID, string displayName, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
    {

        // Success is reported synchronously, with an empty result and sender id "1111", before the
        // method returns true.
        Dictionary<string, object> iReturn = new Dictionary<string, object>();
        string senderID = "1111";

        iConnectionSuccessfulHandler(iReturn, senderID);
        return true;
    }
    //-----------------------------------
    // TestValidateUserName
    //-----------------------------------	
    public bool TestValidateUserName(string username, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
    {
        // Returns true at once; the handler runs about two seconds later.
        StartCoroutine(TestWaitValidateNameReply(2, iConnectionSuccessfulHandler));
        return true;
    }
    //-----------------------------------
    // TestWaitValidateNameReply
    //-----------------------------------
	private IEnumerator TestWaitValidateNameReply(float itime, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler)
    {
        yield return new WaitForSeconds(itime);
        Dictionary<string, object> iResult = new Dictionary<string, object>();
        string iSenderID = "1111";

        // Integer Random.Range excludes 100, so values 51 to 99 add the 403 code, 49 chances in
        // 100.
        if (UnityEngine.Random.Range(0, 100) > 50)
        {
            iResult["http_code"] = 403;
        }

        iConnectionSuccessfulHandler(iResult, iSenderID);
    }
    //-----------------------------------
    // TestFaceBookLogin
    //-----------------------------------	
    public bool TestFaceBookLogin(string id, string authToken, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler, ConnectionFailedDelegate iConnectionFailedHandler)
    {
        StartCoroutine(TestWaitLoginReply(1, iConnectionSuccessfulHandler));
        return true;
    }
    //-----------------------------------
    // TestWaitLoginReply
    //-----------------------------------
    private IEnumerator TestWaitLoginReply(float itime, ConnectionSuccessfulDelegate iConnectionSuccessfulHandler)
    {
        yield return new WaitForSeconds(itime);
        Dictionary<string, object> iResult = new Dictionary<string, object>();
        string iSenderID = "1111";
		// Fixed profile of a new level 1 player, with nested customization item ids under
		// current_customization.
		iResult["diamonds_to_level"] = 12.0;
		iResult["auth_token"] = "AUTH_TOKEN_PLACEHOLDER";
        iResult["deaths_lifetime"] = 0;
        iResult["kills_lifetime"] = 0;
        iResult["games_played"] = 0;
		iResult["xp_to_level"] = 60;
        iResult["wins_lifetime"] = 0;
        iResult["wins_consecutive"] = 0;
        iResult["xp"] = 0;
        iResult["xp_to_level_next"] = 75;
        iResult["level"] = 1;
        iResult["coins"] = 0;
        Dictionary<string, object> customizationData = new Dictionary<string, object>();
        customizationData["Mount"] = 406;
        customizationData["BaseCharacter"] = 201;
        customizationData["Clothes"] = 202;
        iResult["current_customization"] = customizationData;
        iResult["disconnects"] = 0;
        iResult["points"] = 0;
        iResult["league_name"] = "bronze1";
        iResult["diamonds"] = 0;
        iResult["league_division"] = 0;
        iResult["login_name"] = "testFBLoginName123";
        iConnectionSuccessfulHandler(iResult, iSenderID);

    }
}
