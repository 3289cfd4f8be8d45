/*
 * Debug panel of eighteen tk2dButton and SpriteText pairs that fire test actions against the
 * game's singletons and ad plugins. Start first points every button at the HUD camera through
 * SetUpButtons, then subscribes a handler and writes a label for each button that has one. Each
 * handler makes a direct call into FaceBookModel, AdsModel, the ad plugins, the player model, the
 * status bar's announcement queue or the background update manager. All eighteen inspector fields
 * and MenuHandler.instance must be set before Start, or setup throws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//test buttons test the current state of the game.  So there shouldn't be any modifications to the stage in here, but there will be debug things to do.
public class TestButtonsScript : MonoBehaviour {

	public tk2dButton button1;
	public SpriteText button1Text;
	public tk2dButton button2;
	public SpriteText button2Text;
	public tk2dButton button3;
	public SpriteText button3Text;
	public tk2dButton button4;
	public SpriteText button4Text;
	public tk2dButton button5;
	public SpriteText button5Text;
	public tk2dButton button6;
	public SpriteText button6Text;
	public tk2dButton button7;
	public SpriteText button7Text;
	public tk2dButton button8;
	public SpriteText button8Text;
	public tk2dButton button9;
	public SpriteText button9Text;
	public tk2dButton button10;
	public SpriteText button10Text;
	public tk2dButton button11;
	public SpriteText button11Text;
	public tk2dButton button12;
	public SpriteText button12Text;
	public tk2dButton button13;
	public SpriteText button13Text;
	public tk2dButton button14;
	public SpriteText button14Text;
	public tk2dButton button15;
	public SpriteText button15Text;
	public tk2dButton button16;
	public SpriteText button16Text;
	public tk2dButton button17;
	public SpriteText button17Text;
	public tk2dButton button18;
	public SpriteText button18Text;

	void Start ()
  {
    // SetUpButtons sets the camera on all eighteen buttons, including the ones that get no handler
    // or label below.
    SetUpButtons();
    // Handlers are added with +=, and Start runs once per component; adding them again elsewhere
    // would run each action twice per press.
    button1.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button1Handler);
    button1Text.Text = "log out fb";
      
    button2.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button2Handler);
    button2Text.Text = "preload app lovin interstitial";

    button3.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button3Handler);
    button3Text.Text = "Test Tapjoy";

    button4.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button4Handler);
    button4Text.Text = "Test Chartboost";

    button5.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button5Handler);
    button5Text.Text = "load TJ video1";

    button6.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button6Handler);
    button6Text.Text = "load TJ video2";

    button9.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button9Handler);
    button9Text.Text = "Get coins/diamonds";

    button10.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button10Handler);
    button10Text.Text = "app lovin video";

    button11.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button11Handler);
    button11Text.Text = "show TJ video";

    button12.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button12Handler);
    button12Text.Text = "login TestUser2";

    button13.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button13Handler);
    button13Text.Text = "show race end ads";

    button14.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button14Handler);
    button14Text.Text = "login testuser unity2";

    button15.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button15Handler);
    button15Text.Text = "Open Facebook Invite Panel";

    button16.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button16Handler);
    button16Text.Text = "Item Info Tutorial";

    button17.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button17Handler);
    button17Text.Text = "shut down game";

    button18.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(Button18Handler);
    button18Text.Text = "BULK";
	}
	
	void Update () 
	{

	}

  private void SetUpButtons()
	{
		// A null MenuHandler.instance or an unassigned button throws here, ending Start before any
		// handler is attached.
		button1.viewCamera = MenuHandler.instance.HUDCamera;
		button2.viewCamera = MenuHandler.instance.HUDCamera;
		button3.viewCamera = MenuHandler.instance.HUDCamera;
		button4.viewCamera = MenuHandler.instance.HUDCamera;
		button5.viewCamera = MenuHandler.instance.HUDCamera;
		button6.viewCamera = MenuHandler.instance.HUDCamera;
		button7.viewCamera = MenuHandler.instance.HUDCamera;
		button8.viewCamera = MenuHandler.instance.HUDCamera;
		button9.viewCamera = MenuHandler.instance.HUDCamera;
		button10.viewCamera = MenuHandler.instance.HUDCamera;
		button11.viewCamera = MenuHandler.instance.HUDCamera;
		button12.viewCamera = MenuHandler.instance.HUDCamera;
		button13.viewCamera = MenuHandler.instance.HUDCamera;
		button14.viewCamera = MenuHandler.instance.HUDCamera;
		button15.viewCamera = MenuHandler.instance.HUDCamera;
		button16.viewCamera = MenuHandler.instance.HUDCamera;
		button17.viewCamera = MenuHandler.instance.HUDCamera;
		button18.viewCamera = MenuHandler.instance.HUDCamera;
	}

	private void Button1Handler(tk2dButton iSource)
	{
    // Handlers ignore their iSource argument; this one logs out of Facebook through FaceBookModel.
    FaceBookModel.instance.Logout();
	}

	private void Button2Handler(tk2dButton iSource)
	{ 
		// Preloads a plain interstitial; button 10 loads the rewarded variant.
		AppLovin.PreloadInterstitial();
	}

	private void Button3Handler(tk2dButton iSource)
	{
		AdsModel.instance.ShowTapjoyOfferWall();
	}

	private void Button4Handler(tk2dButton iSource)
	{
		// Requests Chartboost ads with AdsType.Unknown as the type.
		AdsModel.instance.ShowChartboostAds(AdsType.Unknown);
	}

	private void Button5Handler(tk2dButton iSource)
	{
		// Buttons 5 and 6 request different Tapjoy ad formats with the same diamond currency ID
		// taken from AdsModel; button 11 shows the display ad.
		TapjoyPlugin.GetFullScreenAdWithCurrencyID(AdsModel.instance.GetTapjoyVideoAdsDiamondCurrencyID());
	}
	
	private void Button6Handler(tk2dButton iSource)
	{
		TapjoyPlugin.GetDisplayAdWithCurrencyID(AdsModel.instance.GetTapjoyVideoAdsDiamondCurrencyID());
	}
	
	/// <summary>
	/// Runs only when started as a coroutine: logs the timed start-race event, waits two seconds of
	/// scaled time, then logs end-race.
	/// </summary>
	IEnumerator FlurrYTestLog()
	{
		StatsModel.instance.LogFlurryStartRace();
		yield return new WaitForSeconds(2.0f);
		StatsModel.instance.LogFlurryEndRace();
	}

	private void Button9Handler(tk2dButton iSource)
	{
		// Grants 200000 coins and 200000 diamonds in a single call to the player model.
		GameModel.instance.playerModel.RewardCoinsDiamonds(200000, 200000);
	}

	
	private void Button10Handler(tk2dButton iSource)
	{
		AppLovin.LoadRewardedInterstitial();
	}
	
	
	private void Button11Handler(tk2dButton iSource)
	{
		TapjoyPlugin.ShowDisplayAd();
	}
	
	private void Button12Handler(tk2dButton iSource)
	{
		// Logs in a fixed test account through the player model; the handler for button 14 differs
		// only in the account name.
		GameModel.instance.playerModel.LoginUser("TestUser2","PASSWORD_PLACEHOLDER");
	}

	private void Button13Handler(tk2dButton iSource)
	{
		// Uses the "race_end" placement name.
		AdsModel.instance.ShowEvtaZoAds("race_end");
	}

	private void Button14Handler(tk2dButton iSource)
	{
		GameModel.instance.playerModel.LoginUser("TestUserUnity2","PASSWORD_PLACEHOLDER");
	}

	private void Button15Handler(tk2dButton iSource)
	{
		FaceBookModel.instance.ShowFacebookInvitePanel(true);
	}

    private void Button16Handler(tk2dButton iSource)
    {
      // Adds the tutorial announcement to the status bar's queue rather than showing it directly.
      MenuHandler.instance.statusBar.GetAnnouncementQueue().Enqueue(AnnouncementID.ItemInfoTutorial);
    }

    private void Button17Handler(tk2dButton iSource)
    {
      // Builds a message bag with a title and a body under GHConst field keys and hands it, tagged
      // "shut_down_game", to the background update manager's test-only handler.
      Dictionary<string, object> messageBag = new Dictionary<string, object>();
      messageBag[GHConst.field_message_title] = "test title!";
      messageBag[GHConst.field_message_body] = "test body!";
      
      BackgroundUpdateManager.instance.HandleMessage_TEST_ONLY("shut_down_game", messageBag);
    }

    private void Button18Handler(tk2dButton iSource)
    {
    }
}
