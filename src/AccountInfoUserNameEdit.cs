/*
 * Lets the player choose a new login name. It validates the input locally before sending it to the
 * server. Start localizes the text, then shows the diamond cost only when nameChangeCount is above
 * zero. When the count is zero or less, it pops up an alert instead. Confirm checks the input with
 * AccountLoginModel.GetUserNameInputError and sends a valid name through WebModel.UpdateLoginName
 * while a busy spinner runs. The success and failure callbacks stop the spinner and report the
 * result. Close and Cancel both go back to the account-info panel that matches how the player
 * signed in.
 */
using System.Collections.Generic;
using UnityEngine;

public class AccountInfoUserNameEdit : AccountsPanelScript
{
	public tk2dButton confirmButton;
	public tk2dButton cancelButton;
	public tk2dButton closeButton;
	public InputField userNameInputField;	
	public SpriteText oldUserNameLabel;	
	public SpriteText diamondCostLabel;
	public SpriteText titleText;
	public SpriteText descriptionText;
	public SpriteText newUserNameLabel;
	public SpriteText confirmText;
	public SpriteText cancelText;
	public tk2dSprite diamondCostSprite;
	private bool isEmailPressed		= false;
	private bool hasEmailChanged	= false;
	public SpriteText errorMessageText;
	public Color normalColor      = new Color (0.53f, 0.53f, 0.53f, 1.0f);


	protected override void Start()
	{
		// UpdateLanguage already calls UpdateDiamondCostLabel, and it runs here before the base
		// Start.
		UpdateLanguage();
		UpdateDiamondCostLabel();
		base.Start();
		PlayerModel.languageChangedDelegate += UpdateLanguage;
		
		closeButton.ButtonPressedEvent += CloseButtonPressedHandler;
		confirmButton.ButtonPressedEvent += ConfirmButtonHandler;
		cancelButton.ButtonPressedEvent += CancelButtonPressedInEditHandler;
		cancelButton.viewCamera = MenuHandler.instance.HUDCamera;
		confirmButton.viewCamera = MenuHandler.instance.HUDCamera;
		closeButton.viewCamera = MenuHandler.instance.HUDCamera;

		// This overwrites the old-name label text that UpdateLanguage set just before.
		oldUserNameLabel.Text = LocalizationModel.GetLocalizedString(153) + ": " + GameModel.instance.playerModel.GetDisplayName();

		// This check is the complement of the cost check. With a count of 0 the alert appears and
		// the cost stays hidden; with a count of 2 the cost shows and no alert appears. The
		// alert's small close button is hidden.
		if (GameModel.instance.playerModel.nameChangeCount <= 0)
		{
			PanelScript userNameChangeAlert = MenuHandler.CreateAlertPanel(74, 75);
			userNameChangeAlert.HideSmallCloseButton();
		}
	}

	protected override void OnDestroy () {
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
		base.OnDestroy ();
	}


	/// <summary>
	/// Shows the cost label and diamond icon together, or hides both, depending only on
	/// nameChangeCount being above zero.
	/// </summary>
	private void UpdateDiamondCostLabel()
	{
		bool shouldShowCost = false;

		if (GameModel.instance.playerModel.nameChangeCount > 0)
		{
			shouldShowCost = true;
		}

		if (shouldShowCost)
		{
			diamondCostLabel.gameObject.SetActive(true);
			diamondCostSprite.gameObject.SetActive(true);
			// The cost is the server-provided diamonds_to_change_login_name, appended after
			// localized string 155.
			diamondCostLabel.Text = LocalizationModel.GetLocalizedString(155) + ": " + ServerVarsModel.diamonds_to_change_login_name;
		}
		else
		{
			diamondCostLabel.gameObject.SetActive(false);
			diamondCostSprite.gameObject.SetActive(false);
		}
	}


	public void ConfirmButtonHandler(tk2dButton iButton)
	{
		// An empty error string means the name passed every rule. Any other value is the message
		// for the first rule that failed.
		string tempInputError = AccountLoginModel.GetUserNameInputError(userNameInputField.GetCurrentText());
		if (tempInputError.Length < 1)
		{
			// The spinner starts right after the request is sent. Both callbacks stop it.
			WebModel.instance.UpdateLoginName(userNameInputField.GetCurrentText(), EditLoginNameSuccessfulHandler, EditLoginNameFailedHandler);
			LoadingModel.instance.ShowBusySpin(string.Empty);
		}
		else
		{
			MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(76), tempInputError);
		}

	}

	private void EditLoginNameSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
		Debug.Log("EditLoginNameSuccessfulHandler:" + MiniJSON.Json.Serialize(iResult));
		// On success the panel closes and the player model is synced, then a confirmation alert
		// appears.
		AccountLoginModel.instance.ClosePanel(false);
		GameModel.instance.playerModel.SyncPlayerModel();
		string tempMessage = LocalizationModel.GetLocalizedString(78);
		// The name shown in the message is iSenderID converted to text and prefixed with
		// COLOR_MY_NAME.
		tempMessage = GHTool.ReplaceStringInString(tempMessage, "[name]", GHConst.COLOR_MY_NAME + iSenderID);
		MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(77), tempMessage);
	}

	private void EditLoginNameFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
		// On failure this panel stays open so the player can try again. The server's message is
		// shown under localized title 67.
		MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(67), iErrorMessage);
		Debug.LogError("EditLoginNameFailedHandler:(" + iErrorCode + ")" + iErrorMessage);
	}

	/// <summary>
	/// Close returns to the Facebook or regular account-info panel, chosen the same way
	/// ShowAccountPanel does for registered players.
	/// </summary>
	public void CloseButtonPressedHandler(tk2dButton iButton)
	{
		if (GameModel.instance.playerModel.isLoginThroughFaceBook) 
		{
			AccountLoginModel.instance.ShowPanel(AccountPanelType.FaceBookAccountInfo);	
		}
		else
		{
			AccountLoginModel.instance.ShowPanel(AccountPanelType.AccountInfo);	
		}			
	}

	/// <summary>
	/// Cancel behaves the same as Close. It discards the typed name and returns to the matching
	/// account-info panel.
	/// </summary>
	public void CancelButtonPressedInEditHandler(tk2dButton iButton)
	{
		if (GameModel.instance.playerModel.isLoginThroughFaceBook) 
		{
			AccountLoginModel.instance.ShowPanel(AccountPanelType.FaceBookAccountInfo);	
		}
		else
		{
			AccountLoginModel.instance.ShowPanel(AccountPanelType.AccountInfo);	
		}			

	}

	/// <summary>
	/// Called from Start and on every language change. The diamond-cost text is refreshed through
	/// UpdateDiamondCostLabel rather than set here.
	/// </summary>
	protected void UpdateLanguage()
	{
		FontModel fonts = FontModel.instance;

		fonts.SetDefaultMyraidFont(errorMessageText);
		
		fonts.SetDefaultMyraidFont(titleText);
		titleText.Text = LocalizationModel.GetLocalizedString(151);
		
		fonts.SetDefaultMyraidFont(descriptionText);
		descriptionText.Text = LocalizationModel.GetLocalizedString(152);
		
		fonts.SetAccountLoginNameFont(oldUserNameLabel);			
		oldUserNameLabel.Text = LocalizationModel.GetLocalizedString(153) + ":  " + GameModel.instance.playerModel.GetDisplayName();
		
		fonts.SetAccountLoginNameFont(newUserNameLabel);			
		newUserNameLabel.Text = LocalizationModel.GetLocalizedString(154) + ":";
		
		fonts.SetDefaultMyraidFont(diamondCostLabel);
		UpdateDiamondCostLabel();
		
		fonts.SetAccountCreateButtonFont(confirmText);
		confirmText.Text = LocalizationModel.GetLocalizedString(143);
		
		fonts.SetAccountCreateButtonFont(cancelText);
		cancelText.Text = LocalizationModel.GetLocalizedString(119);
	}
	
}
