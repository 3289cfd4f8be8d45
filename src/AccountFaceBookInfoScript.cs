/*
 * Shows the current account's login name, display name and email, and wires three buttons: edit
 * name, log out and close. Start runs the base setup, applies fonts and localized captions, hooks
 * the handlers, and points each button at the HUD camera so touches on it register. It then fills
 * the labels from the player model.
 */
using UnityEngine;

public class AccountFaceBookInfoScript : AccountsPanelScript 
{
	public tk2dButton userNameButton;
	public tk2dButton logoutButton;
    public tk2dButton closeButton;
	
	public SpriteText userName;
    public SpriteText userDisplayName;
	public SpriteText emailLabel; 
	
	public SpriteText titleText;
	public SpriteText usernameLabelText;
	public SpriteText emailLabelText;
	public SpriteText editText;
	public SpriteText logoutText;

	protected override void Start()
	{
		base.Start();
		UpdateLanguage();
		
		this.userNameButton.ButtonPressedEvent += this.UserNameEditButtonPressedHandler;
		this.closeButton.ButtonPressedEvent += this.CloseButtonPressedHandler;
		this.logoutButton.ButtonPressedEvent += this.AccountLogOutButtonPressedHandler;

        this.userNameButton.viewCamera = MenuHandler.instance.HUDCamera;
        this.logoutButton.viewCamera = MenuHandler.instance.HUDCamera;
        this.closeButton.viewCamera = MenuHandler.instance.HUDCamera;

        userName.Text = GameModel.instance.playerModel.login_Name;
        userDisplayName.Text = GameModel.instance.playerModel.GetDisplayName();

        string account_email = GameModel.instance.playerModel.account_email;

        // An account email that is null or empty falls back to the Facebook model's email. Any
        // non-empty value is shown unchanged, even a single space, because only Length below 1
        // counts as empty.
        if (account_email == null || account_email.Length<1)
        {
            emailLabel.Text = FaceBookModel.instance.facebook_email;
        }
        else
        {
            emailLabel.Text = account_email;   
        }

	}
	
	public void UserNameEditButtonPressedHandler(tk2dButton iButton)
    {
        AccountLoginModel.instance.ShowPanel(AccountPanelType.EditUserName);
    }
	
	/// <summary>
	/// Logs out of Facebook first, then logs the player out of the game account. The handler itself
	/// does not close the panel.
	/// </summary>
	public void AccountLogOutButtonPressedHandler(tk2dButton iButton)
	{
		FaceBookModel.instance.Logout();
        GameModel.instance.playerModel.LogoutUser();
	}

    public void CloseButtonPressedHandler(tk2dButton iButton)
    {
        AccountLoginModel.instance.ClosePanel(false);
    }

	/// <summary>
	/// Each caption gets its font before its text. This runs only from Start and is not subscribed
	/// to the language-changed delegate, so captions are set once.
	/// </summary>
	protected void UpdateLanguage()
	{
		FontModel fontModel = FontModel.instance;

        fontModel.SetDefaultMyraidFont(titleText);
        titleText.Text = LocalizationModel.GetLocalizedString(126);

        fontModel.SetDefaultMyraidFont(usernameLabelText);
        usernameLabelText.Text = LocalizationModel.GetLocalizedString(111);

        fontModel.SetDefaultMyraidFont(emailLabelText);
        emailLabelText.Text = LocalizationModel.GetLocalizedString(114);

        fontModel.SetDefaultMyraidFont(editText);
        editText.Text = LocalizationModel.GetLocalizedString(127);

        fontModel.SetDefaultMyraidFont(logoutText);
        logoutText.Text = LocalizationModel.GetLocalizedString(128);
    }
}
