/*
 * Offers three ways into an account, plus a close button: Facebook sign-up, creating a game
 * account, or logging in to an existing one. Start subscribes UpdateLanguage to the player model's
 * static language-changed delegate, and OnDestroy removes it. Captions therefore follow language
 * changes while the panel exists, and the delegate keeps no reference afterwards. The create and
 * login buttons ask the account login model to show the matching panel.
 */
using UnityEngine;

public class AccountFirstTimeShownPanelScript : AccountsPanelScript{
	public tk2dButton faceBookSignupButton;
	public tk2dButton battleRunSignupButton;

	public SpriteText promoText;
	
	public SpriteText haveAccountText;
	public tk2dButton closeButton;
	public tk2dButton loginButton;

	public SpriteText backupProgressText;
    public SpriteText panelTitleText;
    public SpriteText facebookButtonText;
    public SpriteText battleRunButtonText;
    public SpriteText loginButtonText;

	protected override void Start()
	{
		base.Start();
		UpdateLanguage();
        // Subscribed after the first UpdateLanguage call. The delegate is static, so the matching
        // removal in OnDestroy must stay paired with this line.
        PlayerModel.languageChangedDelegate += this.UpdateLanguage;
		
		this.faceBookSignupButton.ButtonPressedEvent += this.FaceBookSignupButtonHandler;
		this.battleRunSignupButton.ButtonPressedEvent += this.BattleRunSignupButtonHandler;
		this.loginButton.ButtonPressedEvent += this.LoginButtonHandler;
		this.closeButton.ButtonPressedEvent += this.ClosePanelButtonHandler;

		this.faceBookSignupButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.battleRunSignupButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.loginButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.closeButton.viewCamera = MenuHandler.instance.HUDCamera;
    }

    /// <summary>
    /// Unsubscribes before the base teardown so a later language change cannot call into a
    /// destroyed panel.
    /// </summary>
    protected override void OnDestroy()
    {
        PlayerModel.languageChangedDelegate -= this.UpdateLanguage;
        base.OnDestroy();
    }

	public void FaceBookSignupButtonHandler(tk2dButton iButton)
	{
		FaceBookModel.instance.Login(true);
	}

	public void BattleRunSignupButtonHandler(tk2dButton iButton)
    {
        AccountLoginModel.instance.ShowPanel(AccountPanelType.Create);
    }

	public void LoginButtonHandler(tk2dButton iButton)
    {
        AccountLoginModel.instance.ShowPanel(AccountPanelType.Login);
    }

	public void ClosePanelButtonHandler(tk2dButton iButton)
    {
        AccountLoginModel.instance.ClosePanel(false);
    }

	protected void UpdateLanguage()
	{
        FontModel fontModel = FontModel.instance;

        fontModel.SetDefaultMyraidFont(panelTitleText);
        panelTitleText.Text = LocalizationModel.GetLocalizedString(110);

        // The description, have-account and promo captions use their own font setters instead of
        // the default font.
        fontModel.SetAccountPanelDescriptionFont(backupProgressText);
        backupProgressText.Text = LocalizationModel.GetLocalizedString(133);

        fontModel.SetDefaultMyraidFont(facebookButtonText);
        facebookButtonText.Text = LocalizationModel.GetLocalizedString(134);

        fontModel.SetDefaultMyraidFont(battleRunButtonText);
        battleRunButtonText.Text = LocalizationModel.GetLocalizedString(135);

        fontModel.SetAccountHaveAccountFont(haveAccountText);
        haveAccountText.Text = LocalizationModel.GetLocalizedString(136);

        fontModel.SetDefaultMyraidFont(loginButtonText);
        loginButtonText.Text = LocalizationModel.GetLocalizedString(137);

        // After localization, the [amount] token is replaced with the fixed text 100. Every
        // language therefore shows the same number, provided its string contains the token.
        fontModel.SetAccountFacebookButtonFont(promoText);
        string promopanelText = LocalizationModel.GetLocalizedString(138);
        promopanelText = GHTool.ReplaceStringInString(promopanelText, "[amount]", "100");
        promoText.Text = promopanelText;
    }
	
}
