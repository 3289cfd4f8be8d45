/*
 * Panel that offers to trade the player's selected mount for a featured mount that the server
 * supplies. ShowPanel loads the selected mount and requests the featured one when the panel is not
 * synced or the sale has ended. The success handler fills in the labels and the sale end time, and
 * decides whether expiry should trigger another fetch. A once-per-second coroutine updates the
 * countdown only while the panel is synced. Yes opens a confirmation whose handler sends the
 * selected unique ID and the server trade ID to MountModel, while No and the small close button
 * hide the panel through MountModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using MiniJSON;

public class TradeMountPanel : PanelScript
{
	public GameObject contentContainer;
	public SpriteText tradeMountLabel;
	public tk2dSprite tradeMountSprite;
	public tk2dSprite tradeMountSpriteSmall;
	public tk2dSprite myMountSpriteSmall;
	public SpriteText costTextLabel;
	public SpriteText costLabel;
	public SpriteText loadingLabel;
	public SpriteText timeLabel;

	/// <summary>
	/// Set to Syncing while a request is outstanding and to Synced by the success handler. The
	/// failure handler leaves it unchanged, so the countdown stays paused after a failed request.
	/// </summary>
	SyncState syncState;
	DateTime featuredMountSaleEndTime;
	/// <summary>
	/// These starting values are what UpdateLanguage and UpdateDescription show until a server
	/// response replaces them.
	/// </summary>
	int featuredMountCustomizationID = 406;
	/// <summary>
	/// Stays -1 until the server supplies a trade ID, and TradeMountYesHandler passes it on as it
	/// is.
	/// </summary>
	int featuredMountTradeID = -1;
	int featuredMountCost = 320;

	int selectedMountCustomizationID = 406;
	string selectedMountUniqueID = string.Empty;
	/// <summary>
	/// True only when the fetched end time was at least the buffer ahead of server time. A sale
	/// that the server returns already expired therefore shows zero instead of being refetched
	/// every second.
	/// </summary>
	bool refetchWhenExpired = false;

	/// <summary>
	/// Subtracted from the remaining time, so the countdown reaches zero and triggers a refetch 10
	/// s before the server's end time.
	/// </summary>
	TimeSpan TIME_SPAM_BUFFER = TimeSpan.FromSeconds(10);

	protected override void Awake()
	{
		base.Awake();

		// The content stays hidden until the featured mount arrives, and the label starts at a
		// zero countdown.
		contentContainer.gameObject.SetActive(false);
		timeLabel.Text = GHConst.COLOR_LIGHT_BLUE + "Offer Expires: " + GHConst.COLOR_DARK_BLUE + GHTool.ShowTimeSpan(TimeSpan.FromSeconds(0));
		// Started by name so that ShowPanel can stop and restart it by the same name.
		StartCoroutine("UpdateTimeCoroutine");
	}


	// Use this for initialization
	protected override void Start()
	{
		base.Start();

		// Matched by the removal in OnDestroy, so a destroyed panel is not called on language
		// change.
		PlayerModel.languageChangedDelegate += UpdateLanguage;
		UpdateLanguage();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}

	IEnumerator UpdateTimeCoroutine()
	{
		while (true)
		{
			// Skipped while syncing, so a refetch started in UpdateTimeLeft is not started again
			// every second.
			if (syncState == SyncState.Synced)
			{
				UpdateTimeLeft();
			}

			yield return new WaitForSeconds(1);
		}
	}

	void UpdateTimeLeft()
	{
		// Worked example: the end is 12:00:30 and server time is 12:00:00. That leaves 30 s minus
		// the 10 s buffer, so 20 s is shown.
		TimeSpan timeLeft = featuredMountSaleEndTime - ServerVarsModel.instance.GetCurrentServerTime() - TIME_SPAM_BUFFER;
		if (timeLeft.TotalSeconds < 0)
		{
			// Refetch here moves syncState to Syncing, which stops further calls until the
			// response arrives.
			if (refetchWhenExpired)
			{
				LoadFeaturedMountFromServer();
			}
			else
			{
				timeLabel.Text = GHConst.COLOR_LIGHT_BLUE + LocalizationModel.GetLocalizedString(LocID.Timeleft_Label) + " " + GHConst.COLOR_DARK_BLUE + GHTool.ShowTimeSpan(TimeSpan.FromSeconds(0));
			}
		}
		else
		{
			timeLabel.Text = GHConst.COLOR_LIGHT_BLUE + LocalizationModel.GetLocalizedString(LocID.Timeleft_Label) + " " + GHConst.COLOR_DARK_BLUE + GHTool.ShowTimeSpan(timeLeft);
		}
	}
	#region Panel UI Action
	public void ShowPanel(string iSelectedMountUniqueID)
	{
		// Stopping by name before starting keeps a single countdown loop running when ShowPanel is
		// called repeatedly.
		StopCoroutine("UpdateTimeCoroutine");
		StartCoroutine("UpdateTimeCoroutine");

		// With no info for the unique ID there is nothing to trade, so the panel removes itself.
		if (MountModel.instance.GetMountInfo(iSelectedMountUniqueID) == null)
		{
			Debug.LogError("cannot find mount info:" + iSelectedMountUniqueID + ". Destroying Trade Panel.");
			Destroy(this.gameObject);
		}
		else
		{
			LoadSelectedMountToPanel(iSelectedMountUniqueID);

			// Unlike UpdateTimeLeft, this check uses no buffer. It refetches when the panel was
			// never synced, when a request is still pending, or when the server clock has passed
			// the end time.
			if (syncState != SyncState.Synced || (featuredMountSaleEndTime - ServerVarsModel.instance.GetCurrentServerTime()).TotalSeconds <= 0)
			{//we need to get an update on the featured mount
				LoadFeaturedMountFromServer(); 
			}
		}
	}

	void LoadSelectedMountToPanel(string iSelectedMountUniqueID)
	{
		selectedMountUniqueID = iSelectedMountUniqueID;
		MountInfo thisMountInfo = MountModel.instance.GetMountInfo(selectedMountUniqueID);
		selectedMountCustomizationID = thisMountInfo.customizationID;


		myMountSpriteSmall.SetSprite(MountModel.instance.GetMountMenuSpriteName(selectedMountCustomizationID));
		UpdateDescription();
	}

	void UpdateDescription()
	{
		string theDescription = GHConst.COLOR_ALERT_PANEL_DESCRIPTION + LocalizationModel.GetLocalizedString(LocID.TradePetPanel_Description); 
		// The placeholders are replaced with mount names in dark blue, and the description colour
		// is restored after each name.
		theDescription = GHTool.ReplaceStringInString(theDescription, "[currentMount]", GHConst.COLOR_DARK_BLUE + MountModel.instance.GetMountName(selectedMountCustomizationID) + GHConst.COLOR_ALERT_PANEL_DESCRIPTION);
		theDescription = GHTool.ReplaceStringInString(theDescription, "[featuredMount]", GHConst.COLOR_DARK_BLUE + MountModel.instance.GetMountName(featuredMountCustomizationID) + GHConst.COLOR_ALERT_PANEL_DESCRIPTION);

		// description is the label inherited from PanelScript.
		description.Text = theDescription;

	}

	public void LoadFeaturedMountFromServer()
	{
		// Shows the loading state until the success handler swaps the content back in.
		loadingLabel.gameObject.SetActive(true);
		contentContainer.gameObject.SetActive(false);
		syncState = SyncState.Syncing;

		WebModel.instance.RequestFeaturedMount(RequestFeaturedMountSuccessfulHandler, RequestFeaturedMountFailedHandler);
	}

	void RequestFeaturedMountSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		Debug.Log("GH: RequestFeaturedMountSuccessfulHandler:" + Json.Serialize(iResult));

		syncState = SyncState.Synced;
		bool isValid = true;

		featuredMountCustomizationID = WebModel.GetIntFromResponseData(GHConst.field_customization_id, iResult);

		if (iResult.ContainsKey("end_time"))
		{
			string dateStr = WebModel.GetStringFromResponseData("end_time", iResult);
			// When end_time is missing, the previous end time is kept. When parsing fails,
			// TryParse sets DateTime.MinValue, so the sale counts as expired and
			// refetchWhenExpired becomes false.
			DateTime.TryParse(dateStr, out featuredMountSaleEndTime);
		}

		featuredMountCost = WebModel.GetIntFromResponseData("price", iResult);
		featuredMountTradeID = WebModel.GetIntFromResponseData(GHConst.field_trade_id, iResult);


		loadingLabel.gameObject.SetActive(false);
		contentContainer.gameObject.SetActive(true);
		tradeMountLabel.Text = MountModel.instance.GetMountName(featuredMountCustomizationID);
		tradeMountSprite.SetSprite(MountModel.instance.GetMountMenuSpriteName(featuredMountCustomizationID));
		tradeMountSpriteSmall.SetSprite(MountModel.instance.GetMountMenuSpriteName(featuredMountCustomizationID));

		// Concatenating with an empty string turns the int into display text.
		costLabel.Text = featuredMountCost + string.Empty;
		// Uses the same buffered formula as UpdateTimeLeft, so a sale that is already inside the
		// buffer is never refetched automatically.
		refetchWhenExpired = (featuredMountSaleEndTime - ServerVarsModel.instance.GetCurrentServerTime() - TIME_SPAM_BUFFER).TotalSeconds >= 0;
		UpdateTimeLeft();
		UpdateDescription();
	}

	void RequestFeaturedMountFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		Debug.LogError("GH: RequestFeaturedMountFailedHandler:(" + iErrorCode +")" + iErrorMessage+".");
	}
	#endregion

	#region Button Handler
	protected override void YesButtonHandler(tk2dButton iButton)
	{
		if (playClickSound)
		{
			SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		}

		// The confirmation opens only when this check returns true.
		if (CustomizationModel.CheckIfHaveEnoughToPurchase(false, featuredMountCost, IAPConvertType.MountTrading, featuredMountCustomizationID.ToString()))
		{	
			PanelScript alert;
			// English builds the sentence inline. Other languages fill the placeholders of a
			// localized template after the panel is created.
			if (GameModel.instance.playerModel.optionLanguage == Language.English)
			{
				alert  = MenuHandler.CreateConfirmationPanel(TradeMountYesHandler, null, null, "Trade Pet", "Are you sure you would like to trade in " + GHConst.COLOR_BRIGHT_RED + MountModel.instance.GetMountName(selectedMountCustomizationID) + GHConst.COLOR_ALERT_PANEL_DESCRIPTION + " for " + GHConst.COLOR_BRIGHT_RED + MountModel.instance.GetMountName(featuredMountCustomizationID) + GHConst.COLOR_ALERT_PANEL_DESCRIPTION + "? Warning: This can NOT be undone!");
			}
			else
			{
				// The panel is created with empty text and gets its title and description set
				// immediately afterwards.
				alert  = MenuHandler.CreateConfirmationPanel(TradeMountYesHandler, null ,null, LocID.Empty, LocID.Empty);
				
				string theDescription = GHConst.COLOR_ALERT_PANEL_DESCRIPTION + LocalizationModel.GetLocalizedString(LocID.TradePet_Description); 
				theDescription = GHTool.ReplaceStringInString(theDescription, "[currentMount]", GHConst.COLOR_BRIGHT_RED + MountModel.instance.GetMountName(selectedMountCustomizationID) + GHConst.COLOR_ALERT_PANEL_DESCRIPTION);
				theDescription = GHTool.ReplaceStringInString(theDescription, "[featuredMount]", GHConst.COLOR_BRIGHT_RED + MountModel.instance.GetMountName(featuredMountCustomizationID) + GHConst.COLOR_ALERT_PANEL_DESCRIPTION);
				
				alert.SetTitle(LocalizationModel.GetLocalizedString(LocID.TradePet_TitleLabel));
				alert.SetDescription(theDescription);
			}
		}
	}

	void TradeMountYesHandler(PanelScript iPanelScript)
	{
		// Trades the selected mount by its unique ID against the featured offer's server trade ID.
		MountModel.instance.TradeMount(selectedMountUniqueID, featuredMountTradeID);
	}


	protected override void NoButtonHandler(tk2dButton iButton)
	{
		if (playClickSound)
		{
			SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		}

		// Hiding goes through MountModel, not through this panel.
		MountModel.instance.HideTradeMountPanel();
	}

	protected override void SmallCloseButtonHandler(tk2dButton iButton)
	{
		if (playClickSound)
		{
			SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		}

		MountModel.instance.HideTradeMountPanel();
	}

	/// <summary>
	/// The empty body overrides the base handler, so the big close button runs nothing here.
	/// </summary>
	protected override void BigCloseButtonHandler(tk2dButton iButton)
	{
	}

	#endregion
	
	/// <summary>
	/// Runs once from Start and again on every language change. It resets fonts and every localized
	/// text, including the featured mount's name.
	/// </summary>
	void UpdateLanguage()
	{
		FontModel fontModel = FontModel.instance;
		fontModel.SetDefaultMyraidFont(title);
		fontModel.SetDefaultMyraidFont(description);
		fontModel.SetDefaultMyraidFont(yesButtonText);
		fontModel.SetDefaultMyraidFont(noButtonText);
		fontModel.SetDefaultMyraidFont(timeLabel);
		fontModel.SetDefaultMyraidFont(loadingLabel);
		fontModel.SetDefaultMyraidFont(costTextLabel);
		fontModel.SetTradeMountNameFont(tradeMountLabel);
		SetTitle(LocalizationModel.GetLocalizedString(LocID.TradePet_TitleLabel));
		UpdateDescription();
		SetYesButtonText(LocalizationModel.GetLocalizedString(LocID.Yes_Label));
		SetNoButtonText(LocalizationModel.GetLocalizedString(LocID.No_Label));
		loadingLabel.Text = LocalizationModel.GetLocalizedString(LocID.Loading_Label);
		costTextLabel.Text = LocalizationModel.GetLocalizedString(LocID.TradePriceHeader_Label);
		tradeMountLabel.Text = MountModel.instance.GetMountName(featuredMountCustomizationID);
	}
	
}
