/*
 * Shows the signed-in player's account details and routes each button press to the account,
 * Facebook or player models that act on it. Start subscribes UpdateLanguage to the static
 * language-change delegate, wires the seven buttons to their handlers and gives each one the HUD
 * camera. It then fills in the name, email and display-name text. UpdateLanguage sets the font and
 * localized text of every label and runs again on each language change. OnDestroy removes that
 * subscription, so the static delegate stops calling into a destroyed panel.
 */
using UnityEngine;


public class AccountInfoScript : AccountsPanelScript
{
	/// <summary>
	/// Start uses each of these buttons and labels without a null check, so all of them must be set
	/// on the panel prefab.
	/// </summary>
	public tk2dButton userNameButton;
	public tk2dButton passwordButton;
	public tk2dButton passwordResetButton;
	public tk2dButton editButton;
	public tk2dButton logoutButton;
	public tk2dButton closeButton;
	public tk2dButton linkFacebookButton;
	public SpriteText userName;
	public SpriteText userEmail;
	public SpriteText displayNameLabel;
	public SpriteText passwordLabel;
	public SpriteText titleText;
	public SpriteText userNameLabal;
	public SpriteText emailLabel;
	public SpriteText facebookText;
	public SpriteText promoText;
	public SpriteText logoutText;
	public SpriteText usernameEditText;
	public SpriteText emailEditText;
	public SpriteText passwordEditText;
	public SpriteText passwordResetText;

	protected override void Start()
	{
		// The base setup runs before this panel fills in its own text and handlers.
		base.Start();
		UpdateLanguage();
		PlayerModel.languageChangedDelegate += UpdateLanguage;

		closeButton.ButtonPressedEvent += CloseButtonPressedHandler;
		userNameButton.ButtonPressedEvent += UserNameEditButtonPressedHandler;
		passwordButton.ButtonPressedEvent += PasswordEditButtonPressedHandler;
		passwordResetButton.ButtonPressedEvent += PasswordResetButtonPressedHandler;
		editButton.ButtonPressedEvent += AccountInfoEditButtonPressedHandler;
		logoutButton.ButtonPressedEvent += AccountLogOutButtonPressedHandler;
		linkFacebookButton.ButtonPressedEvent += AccountLinkToFacebookPressedHandler;
		// Each button gets the menu's HUD camera as its view camera, the same camera for all
		// seven.
		userNameButton.viewCamera = MenuHandler.instance.HUDCamera;
		passwordButton.viewCamera = MenuHandler.instance.HUDCamera;
		passwordResetButton.viewCamera = MenuHandler.instance.HUDCamera;
		editButton.viewCamera = MenuHandler.instance.HUDCamera;
		logoutButton.viewCamera = MenuHandler.instance.HUDCamera;
		closeButton.viewCamera = MenuHandler.instance.HUDCamera;
		linkFacebookButton.viewCamera = MenuHandler.instance.HUDCamera;
		userName.Text = GameModel.instance.playerModel.login_Name;

		// An email of three characters or fewer counts as absent. For example, "a@b" (length 3)
		// shows localized string 148 instead, and so does a null email.
		if (GameModel.instance.playerModel.account_email != null && GameModel.instance.playerModel.account_email.Length > 3)
		{
			userEmail.Text = GameModel.instance.playerModel.account_email;
		}
		else
		{
			userEmail.Text = LocalizationModel.GetLocalizedString(148);
		}

		// Localized string 147 is a template. Its "[name]" placeholder is replaced with the
		// player's display name.
		string tempDisplayName	= LocalizationModel.GetLocalizedString(147);
		tempDisplayName = GHTool.ReplaceStringInString(tempDisplayName, "[name]", GameModel.instance.playerModel.GetDisplayName());
		displayNameLabel.Text	= tempDisplayName;
	}

	protected override void OnDestroy () {
		// The handler is removed before base cleanup because the delegate is static and outlives
		// this panel.
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
		base.OnDestroy ();
	}

	public void PasswordEditButtonPressedHandler(tk2dButton iButton)
	{
		AccountLoginModel.instance.ShowPanel(AccountPanelType.EditPassword);
	}

	public void PasswordResetButtonPressedHandler(tk2dButton iButton)
	{
		// The panel stays open here. The reset request goes through AccountLoginModel to the
		// player model.
		AccountLoginModel.instance.ResetPassword();
	}


	public void UserNameEditButtonPressedHandler(tk2dButton iButton)
	{
		AccountLoginModel.instance.ShowPanel(AccountPanelType.EditUserName);
	}

	public void AccountInfoEditButtonPressedHandler(tk2dButton iButton)
	{
		// The general edit button opens the login-email editor, not a combined editor.
		AccountLoginModel.instance.ShowPanel(AccountPanelType.EditLoginEmail);
	}


	public void AccountLinkToFacebookPressedHandler(tk2dButton iButton)
	{
		FaceBookModel.instance.Login (true);
	}

	public void AccountLogOutButtonPressedHandler(tk2dButton iButton)
	{
		// The Facebook logout runs first, then the player logout. Both run whether or not the
		// account was signed in through Facebook.
		FaceBookModel.instance.Logout ();
		GameModel.instance.playerModel.LogoutUser();
	}

	public void CloseButtonPressedHandler(tk2dButton iButton)
	{
			// This closes the main account layer. While that layer is locked, ClosePanel may show
			// another panel or an alert instead.
			AccountLoginModel.instance.ClosePanel(false);				
	}

	
	/// <summary>
	/// Called from Start and on every language change. Each label's font is set before its text,
	/// and any text set earlier is overwritten.
	/// </summary>
	protected void UpdateLanguage()
	{
		FontModel fonts = FontModel.instance;

		fonts.SetDefaultMyraidFont(titleText);
		titleText.Text = LocalizationModel.GetLocalizedString(126);

		fonts.SetAccountInfoDisplayNameFont(displayNameLabel);
		string tempDisplayName	= LocalizationModel.GetLocalizedString(147);
		tempDisplayName			= GHTool.ReplaceStringInString(tempDisplayName, "[name]", GameModel.instance.playerModel.GetDisplayName());
		displayNameLabel.Text	= tempDisplayName;

		fonts.SetAccountLoginNameFont(userEmail);			
		userName.Text = GameModel.instance.playerModel.login_Name;
		if (GameModel.instance.playerModel.account_email != null && GameModel.instance.playerModel.account_email.Length > 3) {
			userEmail.Text = GameModel.instance.playerModel.account_email;
		}
		else {
			userEmail.Text = LocalizationModel.GetLocalizedString(148);
		}
			
		fonts.SetAccountLoginNameFont(userNameLabal);
		userNameLabal.Text = LocalizationModel.GetLocalizedString(111) + ":";
		
		fonts.SetAccountLoginNameFont(emailLabel);
		emailLabel.Text = LocalizationModel.GetLocalizedString(114) + ":";
		
		fonts.SetAccountLoginNameFont(passwordLabel);
		passwordLabel.Text = LocalizationModel.GetLocalizedString(112) + ":";
		
		fonts.SetAccountInfoLinkFBFont(facebookText);
		facebookText.Text = LocalizationModel.GetLocalizedString(145);
		
		fonts.SetAccountInfoPromoFont(promoText);
		string tempString = LocalizationModel.GetLocalizedString(138);
		// The "[amount]" placeholder is always filled with the fixed value "100".
		tempString = GHTool.ReplaceStringInString(tempString, "[amount]", "100");
		promoText.Text = tempString;
		
		// The three edit-button labels share localized string 127.
		fonts.SetAccountInfoEditButtonFont(usernameEditText);
		usernameEditText.Text = LocalizationModel.GetLocalizedString(127);
		
		fonts.SetAccountInfoEditButtonFont(emailEditText);
		emailEditText.Text = LocalizationModel.GetLocalizedString(127);
		
		fonts.SetAccountInfoEditButtonFont(passwordEditText);
		passwordEditText.Text = LocalizationModel.GetLocalizedString(127);
		
		fonts.SetAccountInfoEditButtonFont(passwordResetText);
		passwordResetText.Text = LocalizationModel.GetLocalizedString(146);
		
		fonts.SetAccountCreateButtonFont(logoutText);
		logoutText.Text = LocalizationModel.GetLocalizedString(128);
	}
	
}
