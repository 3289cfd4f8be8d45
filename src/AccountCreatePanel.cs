/*
 * Reads the sign-up fields when Create is pressed and validates the name, then the password. On an
 * error it shows only the first error in an alert. Otherwise it stores the name and password with
 * AccountLoginModel and asks PlayerModel to register or recreate the account. Localized labels are
 * refreshed at Start and on each language change.
 */
using UnityEngine;

/// <summary>
/// Sign-up panel (AccountPanelType.Create): login name, password typed twice and an optional email.
/// A guest's account is registered under the new name; without an account a new one is made.
/// </summary>
public class AccountCreatePanel : AccountsPanelScript
{
    public tk2dButton createButton;
    public tk2dButton closeButton;

    public InputField loginNameInputField;
    public InputField passwordInputField;
    public InputField retypePasswordInputField;
    public InputField emailInputField;

    public SpriteText titleText;
    public SpriteText createText;

    //-----------------------------------
    // Start
    //-----------------------------------
    protected override void Start()
    {
        base.Start();

        UpdateLanguage();
        // This subscribes to a static delegate, so OnDestroy must unsubscribe, or the destroyed
        // panel would still be called on a language change.
        PlayerModel.languageChangedDelegate += UpdateLanguage;

        createButton.ButtonPressedEvent += CreateButtonPressedHandler;
        closeButton.ButtonPressedEvent += CloseButtonPressedHandler;

        createButton.viewCamera = MenuHandler.instance.HUDCamera;
        closeButton.viewCamera = MenuHandler.instance.HUDCamera;
    }

    protected override void OnDestroy()
    {
        PlayerModel.languageChangedDelegate -= UpdateLanguage;
        base.OnDestroy();
    }

    //-----------------------------------
    // CreateButtonPressedHandler
    //-----------------------------------
    public void CreateButtonPressedHandler(tk2dButton iButton)
    {
        string loginName = loginNameInputField.GetCurrentText().Trim();
        string password = passwordInputField.GetCurrentText();
        string email = emailInputField.GetCurrentText().Trim();

        // An empty error string means valid. The password check runs only if the name passed, so
        // at most one error is shown.
        string inputError = AccountLoginModel.GetUserNameInputError(loginName);
        if (inputError.Length < 1)
        {
            inputError = AccountLoginModel.GetPasswordInputError(password, retypePasswordInputField.GetCurrentText());
        }
        if (inputError.Length > 0)
        {
            AccountLoginModel.instance.ShowAlertPanel(LocalizationModel.GetLocalizedString(74), inputError);
            return;
        }

        // Validation saw the raw password and the raw retyped copy; the trim comes after. For
        // example, " abc " typed twice is checked as " abc " but stored and sent as "abc".
        password = password.Trim();
        // No email is sent when none was typed.
        if (email.Length < 1)
        {
            email = null;
        }
        // Stored before the server call, which is given the same trimmed name and password.
        AccountLoginModel.instance.SetTempLoginAndPassword(loginName, password);
        PlayerModel playerModel = GameModel.instance.playerModel;
        if (playerModel.auth_Token != null && playerModel.auth_Token.Length > 0)
        {
            playerModel.RegisterUser(loginName, password, email);
        }
        else
        {
            playerModel.PlayerRecreateAccount(loginName, password, email);
        }
    }

    //-----------------------------------
    // CloseButtonPressedHandler
    //-----------------------------------
    public void CloseButtonPressedHandler(tk2dButton iButton)
    {
        // Closes with false, unlike the alert handlers, which pass true.
        AccountLoginModel.instance.ClosePanel(false);
    }

    //-----------------------------------
    // UpdateLanguage
    //-----------------------------------
    protected void UpdateLanguage()
    {
        // Runs at Start and on every language change, and sets the fonts again before each text.
        FontModel fontModel = FontModel.instance;
        fontModel.SetDefaultMyraidFont(titleText);
        titleText.Text = LocalizationModel.GetLocalizedString("Create Account");
        fontModel.SetAccountCreateButtonFont(createText);
        createText.Text = LocalizationModel.GetLocalizedString("Create");
    }
}
