/*
 * Drives the account login panel: Start wires its buttons to handlers, the panel gathers a user
 * name and password through the touch-screen keyboard, and it validates them before handing them
 * to the player model's LoginUser. Each field button opens a keyboard and starts the
 * CheckKeyboardInput coroutine. That coroutine waits for the keyboard to finish and copies its
 * text into the label named by the pressed flag, so the labels themselves hold the entered values.
 * SetAsFromFacebookLogin switches the layout between a Facebook-first view and the regular form.
 * UpdateLanguage refreshes text and fonts on start and on each language change.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class AccountLoginPanel : AccountsPanelScript
{
    public tk2dButton loginAccountButton;
    public tk2dButton closeButton;
    public tk2dButton enterLoginNameButton;
    public tk2dButton enterPasswordButton;
    public tk2dButton facebookLoginButton;
    public tk2dButton accountCreateButton;

    public GameObject regularLoginGO;
    public tk2dButton loginAsSomeoneElseButton;

    public SpriteText facebookButtonLabel;
    public SpriteText loginNameLabel;
    public SpriteText loginPasswordLabel;
    public SpriteText titleText;
    public SpriteText usernameLabel;
    public SpriteText passwordLabel;
    public SpriteText createText;
    public SpriteText loginText;

    /// <summary>
    /// These flags record which field the open keyboard belongs to, so CheckKeyboardInput knows
    /// which label receives its text; ResetKeyboardVars clears both.
    /// </summary>
    private bool isLoginNamePressed = false;
    private bool isPasswordPressed = false;
    /// <summary>
    /// True while a keyboard opened by this panel is still being read; if either field is pressed
    /// while it is set, the field flags are cleared before the new one is set.
    /// </summary>
    private bool alreadyKeyboardPressed = false;
    /// <summary>
    /// Set once a non-empty value has been entered or a default name supplied;
    /// LoginButtonPressedHandler refuses to log in while either flag is false, so prompt text in a
    /// label is not sent as a credential.
    /// </summary>
    private bool hasLoginChanged = false;
    private bool hasPasswordChanged = false;
    /// <summary>
    /// Null until the first field press, which is why the close and create handlers check it before
    /// deactivating.
    /// </summary>
    private TouchScreenKeyboard keyboard;

    public tk2dSprite checkUsernameSprite;
    public tk2dSprite checkPasswordSprite;
    public SpriteText errorMessageText;

    /// <summary>
    /// Grey applied to a label once the user has entered text into it.
    /// </summary>
    public Color normalColor = new Color(0.53f, 0.53f, 0.53f, 1.0f);

    private bool isFacebookLogin;
    /// <summary>
    /// Name given through SetDefaultLoginNameLabel; Start reapplies it after UpdateLanguage,
    /// because UpdateLanguage replaces the label text with the tap prompt.
    /// </summary>
    private string defaultLoginNameLabel;

    /// <summary>
    /// Local positions of the Facebook button: FB_POS_DOWN for the Facebook-first layout and
    /// FB_POS_UP for the regular form.
    /// </summary>
    private Vector3 FB_POS_UP = new Vector3(0.0f, 1.760f, -1.374f);
    private Vector3 FB_POS_DOWN = new Vector3(0.0f, -0.62f, -1.374f);
    //-----------------------------------
    // Start
    //-----------------------------------	
    protected override void Start()
    {
        base.Start();

        UpdateLanguage();
        if (defaultLoginNameLabel != null)
        {
            loginNameLabel.Text = defaultLoginNameLabel;
        }
        // Subscribed here and removed in OnDestroy, so language changes retext this panel only
        // while it exists.
        PlayerModel.languageChangedDelegate += UpdateLanguage;

        closeButton.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(CloseButtonPressedHandler);
        loginAccountButton.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(LoginButtonPressedHandler);

        enterLoginNameButton.ButtonPressedEvent += EnterLoginNameButtonPressedHandler;
        enterPasswordButton.ButtonPressedEvent += EnterLoginPasswordButtonPressedHandler;
        facebookLoginButton.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(FaceBookLoginPressedHandler);
        loginAsSomeoneElseButton.ButtonPressedEvent += LoginAsSomeoneElseButtonHandler;
        accountCreateButton.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(CreateButtonPressedHandler);

        // Every button uses the menu HUD camera as its view camera.
        accountCreateButton.viewCamera = MenuHandler.instance.HUDCamera;
        loginAccountButton.viewCamera = MenuHandler.instance.HUDCamera;
        closeButton.viewCamera = MenuHandler.instance.HUDCamera;
        enterLoginNameButton.viewCamera = MenuHandler.instance.HUDCamera;
        enterPasswordButton.viewCamera = MenuHandler.instance.HUDCamera;
        facebookLoginButton.viewCamera = MenuHandler.instance.HUDCamera;
        loginAsSomeoneElseButton.viewCamera = MenuHandler.instance.HUDCamera;

    }

    protected override void OnDestroy()
    {
        // Unsubscribes before the base OnDestroy; otherwise the static delegate would keep calling
        // UpdateLanguage on a destroyed panel.
        PlayerModel.languageChangedDelegate -= UpdateLanguage;
        base.OnDestroy();
    }

    //-----------------------------------
    // CheckKeyboardInput
    //-----------------------------------	
    private IEnumerator CheckKeyboardInput()
    {
        // Polls every 0.1 seconds until the keyboard reports done or cancelled.
        while (!keyboard.done && !keyboard.wasCanceled)
        {
            yield return new WaitForSeconds(.1f);
        }

        // Empty input leaves the label and its changed flag as they were. Otherwise the text goes
        // to whichever field flag is set, and that field is validated at once, with any error
        // shown in errorMessageText.
        if (keyboard.text.Length > 0)
        {
            if (isLoginNamePressed)
            {
                loginNameLabel.Text = keyboard.text;
                hasLoginChanged = true;
                loginNameLabel.Color = normalColor;
                CheckUserInput();
            }
            else if (isPasswordPressed)
            {
                loginPasswordLabel.Text = keyboard.text;
                hasPasswordChanged = true;
                loginPasswordLabel.Password = true;
                loginPasswordLabel.Color = normalColor;
                CheckUserPasswordInput();
            }
        }
        // Cleanup runs after a cancel as well: it closes the keyboard and clears the field flags
        // so the next press starts fresh.
        alreadyKeyboardPressed = false;
        keyboard.active = false;
        ResetKeyboardVars();
    }

    public void SetAsFromFacebookLogin(bool iAsFacebookLogin)
    {
        // True hides the regular form, moves the Facebook button down and shows the someone-else
        // button. The label greets the default name only if it has at least two characters; for
        // example "Al" gives "Login as Al".
        if (iAsFacebookLogin)
        {
            isFacebookLogin = true;
            regularLoginGO.SetActive(false);
            facebookLoginButton.transform.localPosition = FB_POS_DOWN;
            loginAsSomeoneElseButton.gameObject.SetActive(true);

            if (defaultLoginNameLabel != null && defaultLoginNameLabel.Length > 1)
            {
                facebookButtonLabel.Text = "Login as " + defaultLoginNameLabel;
            }
            else
            {
                facebookButtonLabel.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.NEW_DISPLAY_NAME);
            }

        }
        else
        {
            // False restores the regular form; LoginAsSomeoneElseButtonHandler takes this path.
            isFacebookLogin = false;
            regularLoginGO.SetActive(true);
            facebookLoginButton.transform.localPosition = FB_POS_UP;
            loginAsSomeoneElseButton.gameObject.SetActive(false);
            facebookButtonLabel.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.NEW_DISPLAY_NAME);
        }
    }
    //-----------------------------------
    // ResetKeyboardVars
    //-----------------------------------	
    public void ResetKeyboardVars()
    {
        isPasswordPressed = false;
        isLoginNamePressed = false;
    }

    //-----------------------------------
    // EnterLoginNameButtonPressedHandler
    //-----------------------------------	
    public void EnterLoginNameButtonPressedHandler(tk2dButton iButton)
    {
        // A press during another keyboard session clears both field flags before this field's flag
        // is set, so only one field is targeted.
        if (alreadyKeyboardPressed)
        {
            ResetKeyboardVars();
            StopCoroutine("CheckKeyboardInput");
        }

        alreadyKeyboardPressed = true;
        isLoginNamePressed = true;

        keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);

        // The keyboard is prefilled with the current name only once a name exists (entered or
        // default) or the account UI is locked, and not when the label reads "Required".
        if (hasLoginChanged || AccountLoginModel.instance.mainAccountUILocked)
        {
            if (loginNameLabel.Text != "Required")
            {
                keyboard.text = loginNameLabel.Text;
            }
        }
        StartCoroutine(CheckKeyboardInput());
    }
    //-----------------------------------
    // EnterLoginPasswordButtonPressedHandler
    //-----------------------------------	
    public void EnterLoginPasswordButtonPressedHandler(tk2dButton iButton)
    {
        if (alreadyKeyboardPressed)
        {
            ResetKeyboardVars();
            StopCoroutine("CheckKeyboardInput");
        }

        alreadyKeyboardPressed = true;
        isPasswordPressed = true;

        // The extra arguments turn off autocorrection and multiline and turn on secure entry for
        // the password.
        keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default, false, false, true);
        StartCoroutine(CheckKeyboardInput());
    }
    //-----------------------------------
    // SetDefaultLoginNameLabel
    //-----------------------------------	
    public void SetDefaultLoginNameLabel(string iDefaultName)
    {
        // Marks the name as changed, so login accepts the supplied name without retyping.
        hasLoginChanged = true;
        loginNameLabel.Text = iDefaultName;
        defaultLoginNameLabel = iDefaultName;
    }
    //-----------------------------------
    // LoginAsSomeoneElseButtonHandler
    //-----------------------------------	
    private void LoginAsSomeoneElseButtonHandler(tk2dButton iButton)
    {
        SetAsFromFacebookLogin(false);
    }
    //-----------------------------------
    // LoginButtonPressedHandler
    //-----------------------------------	
    public void LoginButtonPressedHandler(tk2dButton iButton)
    {
        // trim spaces off names
        string strippedLoginName = AccountLoginModel.StripNonSupportedCharacters(loginNameLabel.Text.Trim(), false);
        // Both values are trimmed and passed through StripNonSupportedCharacters for the emptiness
        // checks; the minimum-length checks below strip the untrimmed label text instead.
        string strippedPassword = AccountLoginModel.StripNonSupportedCharacters(loginPasswordLabel.Text.Trim(), false);
        // Replacing each non-word character (anything but letters, digits and underscore) with two
        // characters lengthens the string once per such character; a check below compares this
        // length with the stripped name's.
        string loginNameNonAlpha = Regex.Replace(loginNameLabel.Text, @"[\W]", "99");

        // Checks run in order and only the first failure is shown: unchanged name, unchanged
        // password, empty name, empty password, password under 6 characters, name under 3, then
        // special characters.
        if (hasLoginChanged == false)
        {
            AccountLoginModel.instance.ShowAlertPanel(FH.TRANSLATION.ACCT_LOGIN_ERROR, FH.TRANSLATION.ENTER_USERNAME);
        }
        else if (hasPasswordChanged == false)
        {
            AccountLoginModel.instance.ShowAlertPanel(FH.TRANSLATION.ACCT_LOGIN_ERROR, FH.TRANSLATION.ENTER_PASSWORD);
        }
        else if (strippedLoginName.Length < 1)
        {
            AccountLoginModel.instance.ShowAlertPanel(FH.TRANSLATION.ACCT_LOGIN_ERROR, FH.TRANSLATION.USERNAME_REQUIRED);
        }
        else if (strippedPassword.Length < 1)
        {
            AccountLoginModel.instance.ShowAlertPanel(FH.TRANSLATION.ACCT_LOGIN_ERROR, FH.TRANSLATION.PASSWORD_REQUIRED);
        }
        else if (AccountLoginModel.StripNonSupportedCharacters(loginPasswordLabel.Text, false).Length < 6)
        {
            AccountLoginModel.instance.ShowAlertPanel(FH.TRANSLATION.ACCT_LOGIN_ERROR, FH.TRANSLATION.PASSWORD_MIN_LENGTH);
        }
        else if (AccountLoginModel.StripNonSupportedCharacters(loginNameLabel.Text, false).Length < 3)
        {
            AccountLoginModel.instance.ShowAlertPanel(FH.TRANSLATION.ACCT_LOGIN_ERROR, FH.TRANSLATION.USERNAME_MIN_LENGTH);
        }
        else if (loginNameNonAlpha.Length != AccountLoginModel.StripNonSupportedCharacters(loginNameLabel.Text, false).Length)
        {
            AccountLoginModel.instance.ShowAlertPanel(FH.TRANSLATION.ACCT_LOGIN_ERROR, FH.TRANSLATION.USERNAME_SPECIAL_CHARS);
		}
		else if (GameModel.instance.playerModel.isRegistered == false && GameModel.instance.playerModel.login_Name.Length > 1 && GameModel.instance.playerModel.level >= GHConst.LOGOUT_WARNING_MIN_LEVEL)
		{
			//if you are a guest at or above the warning level show a warning.
			AccountLoginModel.instance.ShowYesNoPromptPanel(LocalizationModel.GetLocalizedString(FH.TRANSLATION.ACCT_LOGIN_ERROR),
				LocalizationModel.GetLocalizedString(FH.TRANSLATION.LOGOUT_WARNING), 
				LocalizationModel.GetLocalizedString(FH.TRANSLATION.YES), 
				LocalizationModel.GetLocalizedString(FH.TRANSLATION.NO),
				LoginConfirmYesPressedHander, LoginConfirmNoPressedHandler);
		}
		else
		{
			// Reached when every check passes and the guest warning does not apply. A guest whose
			// login name has more than one character and who is at or above
			// GHConst.LOGOUT_WARNING_MIN_LEVEL gets the yes/no prompt instead, and its handlers
			// either log in or close the panel.
			GameModel.instance.playerModel.LoginUser(AccountLoginModel.StripNonSupportedCharacters(loginNameLabel.Text.Trim(), false), AccountLoginModel.StripNonSupportedCharacters(loginPasswordLabel.Text.Trim(), false));
        }
    }
    //-----------------------------------
    // FaceBookLoginPressedHandler
    //-----------------------------------	
    public void FaceBookLoginPressedHandler(tk2dButton iButton)
    {
        // Hands login to FaceBookModel without checking the form fields.
        FaceBookModel.instance.Login(true);
    }
	//-----------------------------------
	// LoginConfirmYesPressedHander
	//-----------------------------------
	public void LoginConfirmYesPressedHander()
	{
		// Yes on the guest warning performs the same login, with the same trimmed and stripped
		// values, as the final branch of LoginButtonPressedHandler.
		GameModel.instance.playerModel.LoginUser(AccountLoginModel.StripNonSupportedCharacters(loginNameLabel.Text.Trim(), false), AccountLoginModel.StripNonSupportedCharacters(loginPasswordLabel.Text.Trim(), false));
	}
	//-----------------------------------
	// LoginConfirmNoPressedHandler
	//-----------------------------------
	public void LoginConfirmNoPressedHandler()
	{
		// No closes the panel, passing true where the close and create buttons pass false.
		AccountLoginModel.instance.ClosePanel(true);
	}
    //-----------------------------------
    // CloseButtonPressedHandler
    //-----------------------------------	
    public void CloseButtonPressedHandler(tk2dButton iButton)
    {
        // Any open keyboard is deactivated before the panel closes.
        StopCoroutine("CheckKeyboardInput");
        if (keyboard != null)
        {
            keyboard.active = false;
        }
        AccountLoginModel.instance.ClosePanel(false);
    }
    //-----------------------------------
    // CreateButtonPressedHandler
    //-----------------------------------	
    public void CreateButtonPressedHandler(tk2dButton iButton)
    {
        StopCoroutine("CheckKeyboardInput");
        if (keyboard != null)
        {
            keyboard.active = false;
        }
        // With the account UI unlocked the signup panel is shown; when it is locked the panel just
        // closes.
        if (AccountLoginModel.instance.mainAccountUILocked == false)
        {
            AccountLoginModel.instance.ShowPanel(AccountPanelType.FirstTimeSignup);
        }
        else
        {
            AccountLoginModel.instance.ClosePanel(false);
        }
    }
    //-----------------------------------
    // CheckUserInput
    //-----------------------------------	
    public bool CheckUserInput()
    {
        // trim spaces off names
        string strippedLoginName = AccountLoginModel.StripNonSupportedCharacters(loginNameLabel.Text.Trim(), false);
        // Clears any previous error before validating, so a valid name leaves the message empty.
        errorMessageText.Text = string.Empty;
        // The empty check uses the trimmed, stripped name, but the later checks use the raw label.
        // "ab" fails the minimum length, and "bob!" becomes "bob99", five characters against four,
        // so it gets the special-characters error.
        string loginNameNonAlpha = Regex.Replace(loginNameLabel.Text, @"[\W]", "99");

        if (strippedLoginName.Length < 1)
        {
            errorMessageText.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.ERROR_USERNAME_REQUIRED);
        }
        else if (loginNameLabel.Text.Length < 3)
        {
            errorMessageText.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.ERROR_USERNAME_MIN_LENGTH);
        }
        else if(loginNameNonAlpha.Length != loginNameLabel.Text.Length)
        {
            errorMessageText.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.ERROR_USERNAME_SPECIAL_CHARS);
        }
        else
        {
            return true;
        }
        return false;
    }
    //-----------------------------------
    // CheckUserPasswordInput
    //-----------------------------------	
    public bool CheckUserPasswordInput()
    {
        // trim spaces off the password
        string strippedPassword = AccountLoginModel.StripNonSupportedCharacters(loginPasswordLabel.Text.Trim(), false);
        // A password with at least one supported character but fewer than 6 raw characters, such
        // as "abc12", gets the weak-password message; the result is true only when no message is
        // set.
        errorMessageText.Text = string.Empty;
        if (strippedPassword.Length < 1)
        {
            errorMessageText.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.ERROR_PASSWORD_REQUIRED);
        }
        else if (loginPasswordLabel.Text.Length < 6)
        {
            errorMessageText.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.PASSWORD_POP_WEAK);
        }
        else
        {
            return true;
        }
        return false;
    }
    //-----------------------------------
    // UpdateLanguage
    //-----------------------------------		
    protected void UpdateLanguage()
    {
		// Sets the font and localized text for every label, which also replaces any entered name
		// and password with the tap prompt.
		FontModel fontModel = FontModel.instance;
		fontModel.SetDefaultMyraidFont(errorMessageText);
		fontModel.SetDefaultMyraidFont(titleText);
		titleText.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.LOGIN_TITLE);
		fontModel.SetAccountFacebookButtonFont(facebookButtonLabel);
        facebookButtonLabel.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.NEW_DISPLAY_NAME);
		fontModel.SetDefaultMyraidFont(usernameLabel);
		usernameLabel.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.USER_NAME) + ": ";
		fontModel.SetDefaultMyraidFont(loginNameLabel);
        // Shows the tap prompt in the login name label.
        loginNameLabel.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.TAP_WHERE_REQUIRED);
		fontModel.SetDefaultMyraidFont(passwordLabel);
		passwordLabel.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.PASSWORD) + ": ";
		fontModel.SetDefaultMyraidFont(loginPasswordLabel);
		loginPasswordLabel.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.TAP_WHERE_REQUIRED);
		fontModel.SetAccountCreateButtonFont(createText);
		createText.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.CREATE);
		fontModel.SetAccountCreateButtonFont(loginText);
		loginText.Text = LocalizationModel.GetLocalizedString(FH.TRANSLATION.LOGIN);
    }
}
