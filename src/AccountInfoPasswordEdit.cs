/*
 * Lets the player change the account password through three fields, old, new and retype, each
 * filled from the touch keyboard. The fields share one keyboard and one polling coroutine. Each
 * press handler sets the flag naming its field, and when the keyboard closes the coroutine writes
 * the text into that field's label, masks it and checks it. Confirm trims and strips the new and
 * retyped text, shows alerts for missing, short or mismatched input, and calls the player model
 * only from the last else of the retype checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AccountInfoPasswordEdit : AccountsPanelScript 
{
	public tk2dButton confirmButton;
	public tk2dButton cancelButton;
	public tk2dButton  closeButton;
	public tk2dButton oldPasswordButton;
	public tk2dButton newPasswordButton;
	public tk2dButton retypePasswordButton;
	
	public SpriteText oldPasswordLabel;
	public SpriteText newPasswordLabel;
	public SpriteText retypePasswordLabel;
	
    public SpriteText titleText;
    public SpriteText newPassLabelText;
    public SpriteText verifyPasswordLabel;
    public SpriteText confirmText;
    public SpriteText cancelText;
		
		
    /// <summary>
    /// At most one of these is true at a time. Each press clears all three through
    /// ResetKeyboardVars when a session is live, then sets its own, and the coroutine clears them
    /// when it ends.
    /// </summary>
    private bool isOldPasswordPressed;
    private bool isNewPasswordPressed;
    private bool isRetypePasswordPressed;
    
    /// <summary>
    /// Each is set once the matching label holds typed text instead of its placeholder caption.
    /// Confirm reads the new and retype flags.
    /// </summary>
    private bool hasOldPasswordChanged;
	private bool hasNewPasswordChanged;
	private bool hasRetypePasswordChange;
    
    /// <summary>
    /// True from a field press until the coroutine ends, so a press on another field first resets
    /// the flags and stops the old coroutine.
    /// </summary>
    private bool alreadyKeyboardPressed;
    
    public tk2dSprite checkOldPasswordSprite;
    public tk2dSprite checkNewPasswordSprite;
    public tk2dSprite checkRetypePasswordSprite;
    
    public SpriteText errorMessageText;

    private TouchScreenKeyboard keyboard;

	public Color normalColor = new Color(0.53f, 0.53f, 0.53f, 1f);
	// Use this for initialization
	
	protected override void Start()
	{
		base.Start();
		UpdateLanguage();
        PlayerModel.languageChangedDelegate += this.UpdateLanguage;
		
		this.closeButton.ButtonPressedEvent += this.CloseButtonPressedHandler;
		this.confirmButton.ButtonPressedEvent += this.ConfirmPasswordEditHandler;
		this.cancelButton.ButtonPressedEvent += this.CancelButtonPressedInEditHandler;
		
		this.oldPasswordButton.ButtonPressedEvent += this.OldPassWordPressedHandler;
		this.newPasswordButton.ButtonPressedEvent += this.NewPassWordPressedHandler;
		this.retypePasswordButton.ButtonPressedEvent += this.RetypePasswordPressedHandler;
		
		this.cancelButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.confirmButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.closeButton.viewCamera = MenuHandler.instance.HUDCamera;
		
		this.oldPasswordButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.newPasswordButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.retypePasswordButton.viewCamera = MenuHandler.instance.HUDCamera;
		
	}

    protected override void OnDestroy()
    {
        PlayerModel.languageChangedDelegate -= this.UpdateLanguage;
        base.OnDestroy();
    }


    IEnumerator CheckKeyboardInput()
	{
        while (!keyboard.done && !keyboard.wasCanceled)
             {
            yield return new WaitForSeconds(0.1f);
            }
        
		// Empty keyboard text leaves the label and its placeholder untouched. The chain writes
		// only to the field whose flag is set; if no flag is set, nothing is written.
		if(keyboard.text.Length >0)
		{
			if(isOldPasswordPressed)
			{
				oldPasswordLabel.Text = keyboard.text;
				oldPasswordLabel.Color = normalColor;
				
				hasOldPasswordChanged = true;
				// Masking is switched on only once real text is in the label, so the placeholder
				// caption stays readable.
				oldPasswordLabel.Password = true;
				CheckUserPasswordInput(oldPasswordLabel.Text,checkOldPasswordSprite);
			}
			else if(isNewPasswordPressed)
			{
				newPasswordLabel.Text = keyboard.text;
				newPasswordLabel.Color = normalColor;
				
				hasNewPasswordChanged = true;
				newPasswordLabel.Password = true;
				CheckUserPasswordInput(newPasswordLabel.Text,checkNewPasswordSprite);
			}
			else if(isRetypePasswordPressed)
			{
				retypePasswordLabel.Text = keyboard.text;
				retypePasswordLabel.Color = normalColor;
				
				hasRetypePasswordChange = true;
				retypePasswordLabel.Password = true;
				// The retype field is not checked on its own; it is compared with the new field
				// after both are stripped.
				CheckUserRetypePasswordInput();
			}
		}
        
        alreadyKeyboardPressed = false;
        keyboard.active = false;
        ResetKeyboardVars();
    }
    
	/// <summary>
	/// Clears only the field flags. Hiding the keyboard and clearing alreadyKeyboardPressed are
	/// left to the coroutine.
	/// </summary>
	public void ResetKeyboardVars()
    {
		isOldPasswordPressed = false;
		isNewPasswordPressed = false;
		isRetypePasswordPressed = false;
    }

	public void OldPassWordPressedHandler(tk2dButton iButton)
    {
		if (alreadyKeyboardPressed)
        {
            ResetKeyboardVars();
            StopCoroutine("CheckKeyboardInput");
        }
		
		alreadyKeyboardPressed = true;
		
		Debug.Log("password panel - old password pressed");
		
		isOldPasswordPressed = true;
		
		
        // The fifth argument, true, is UnityEngine's secure flag, so typed characters are hidden
        // while the keyboard is open.
        keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, true, false, string.Empty);
		StartCoroutine(CheckKeyboardInput());
    }
    
	public void NewPassWordPressedHandler(tk2dButton iButton)
    {
		if (alreadyKeyboardPressed)
        {
            ResetKeyboardVars();
            StopCoroutine("CheckKeyboardInput");
        }
		
		alreadyKeyboardPressed = true;
		
		Debug.Log("password panel - new password pressed");
		
		isNewPasswordPressed = true;
		keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, true, false, string.Empty);
		StartCoroutine(CheckKeyboardInput());
    }
    
	public void RetypePasswordPressedHandler(tk2dButton iButton)
    {
		if (alreadyKeyboardPressed)
        {
            ResetKeyboardVars();
            StopCoroutine("CheckKeyboardInput");
        }
		
		alreadyKeyboardPressed = true;
		
		Debug.Log("password panel - retype password pressed");
		
		isRetypePasswordPressed = true;
		
		keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, true, false, string.Empty);
        StartCoroutine(CheckKeyboardInput());
    }
    
	public void ConfirmPasswordEditHandler(tk2dButton iButton)
    {
		// Both inputs are trimmed and stripped of unsupported characters before the empty checks,
		// so input made only of such characters counts as empty. The six-character checks below
		// read the raw label text instead.
		string iNewPassword = AccountLoginModel.StripNonSupportedCharacters(newPasswordLabel.Text.Trim(),false);
		string iRetypePassword = AccountLoginModel.StripNonSupportedCharacters(retypePasswordLabel.Text.Trim(),false);
		
		if(!hasNewPasswordChanged)
		{
			AccountLoginModel.instance.ShowAlertPanel(74, 217);
		}
		else if(!hasRetypePasswordChange)
		{
			AccountLoginModel.instance.ShowAlertPanel(74, 218);
		}
		
		// The new-password and retype blocks run whatever the block above showed, so one press can
		// raise several alerts.
		if(iNewPassword.Length <1)
		{
			AccountLoginModel.instance.ShowAlertPanel(74, 209);
		}
		else if (newPasswordLabel.Text.Length <6)
		{
			AccountLoginModel.instance.ShowAlertPanel(74, 212);	
		}
		
		if(iRetypePassword.Length <1)
		{
			AccountLoginModel.instance.ShowAlertPanel(74, 209);
		}
		else if (retypePasswordLabel.Text.Length <6)
		{
			AccountLoginModel.instance.ShowAlertPanel(74, 212);	
		}
		else if(retypePasswordLabel.Text != newPasswordLabel.Text)
		{
			AccountLoginModel.instance.ShowAlertPanel(74, 219);
		}
		else
		{
			// Sends the stripped, trimmed new password, not the raw label text.
			GameModel.instance.playerModel.UpdatePassword(iNewPassword);
		}

	}
	

	public void CancelButtonPressedInEditHandler(tk2dButton iButton)
    {
    	StopCoroutine("CheckKeyboardInput");
		// keyboard stays null until some field is pressed, hence the check before hiding it.
		if(keyboard!= null)
        	keyboard.active = false;
        AccountLoginModel.instance.ShowPanel(AccountPanelType.AccountInfo);
    }
	
	public void CloseButtonPressedHandler(tk2dButton iButton)
    {
    	StopCoroutine("CheckKeyboardInput");
		if(keyboard!= null)
        	keyboard.active = false;
        AccountLoginModel.instance.ClosePanel(false);
    }
    
	/// <summary>
	/// Trimming decides only emptiness; the six-character minimum counts the untrimmed text, so "
	/// abc" passes as six long. On success the sprite becomes accountCheck and the method returns
	/// true. Every failure sets accountCross and writes an error line.
	/// </summary>
	public bool CheckUserPasswordInput(string ipassword,tk2dSprite iErrorSprite)
    {
    	string iPasswordStripped = ipassword.Trim();
    	errorMessageText.Text = string.Empty;
    	
    	if(iPasswordStripped.Length < 1)
    	{
        	errorMessageText.Text = "Login password cannot be empty";
        }
    	else if(ipassword.Length <6)
        {
        	errorMessageText.Text = "Password must be at least 6 characters long";
        }
        else
        {
        	GHTool.ChangeSprite(iErrorSprite, "accountCheck");
        	return true;
        }
        
        GHTool.ChangeSprite(iErrorSprite, "accountCross");
        return false;
    }

	/// <summary>
	/// Clears the error line, then fails when the stripped new password is under six characters or
	/// differs from the stripped retype. Unlike CheckUserPasswordInput, it changes no sprite.
	/// </summary>
	public bool CheckUserRetypePasswordInput()
	{
		errorMessageText.Text = string.Empty;
    	
    	string iNewPasswordStrippped = AccountLoginModel.StripNonSupportedCharacters(newPasswordLabel.Text.Trim(),false);
    	string iRetypedPasswordStrippped = AccountLoginModel.StripNonSupportedCharacters(retypePasswordLabel.Text.Trim(),false);
    	
    	if(iNewPasswordStrippped.Length < 6)
    	{
        	errorMessageText.Text = "Password must be at least 6 characters long";
        }
    	else if(iNewPasswordStrippped != iRetypedPasswordStrippped)
        {
        	errorMessageText.Text = "Passwords don't match!";
        }
        else
        {
        	return true;
        }
        
        return false;
	}

	protected void UpdateLanguage()
	{
        FontModel fontModel = FontModel.instance;

        fontModel.SetDefaultMyraidFont(titleText);
        titleText.Text = LocalizationModel.GetLocalizedString(149);

        fontModel.SetAccountLoginNameFont(newPassLabelText);
        newPassLabelText.Text = LocalizationModel.GetLocalizedString(150)+":";

        fontModel.SetAccountLoginNameFont(verifyPasswordLabel);
        verifyPasswordLabel.Text = LocalizationModel.GetLocalizedString(113)+":";

        // The two input labels get placeholder captions here. The has-changed flags, not the text,
        // mark real input.
        fontModel.SetDefaultMyraidFont(newPasswordLabel);
        newPasswordLabel.Text = LocalizationModel.GetLocalizedString(115);

        fontModel.SetDefaultMyraidFont(retypePasswordLabel);
        retypePasswordLabel.Text = LocalizationModel.GetLocalizedString(116);

        fontModel.SetAccountCreateButtonFont(confirmText);
        confirmText.Text = LocalizationModel.GetLocalizedString(143);

        fontModel.SetAccountCreateButtonFont(cancelText);
        cancelText.Text = LocalizationModel.GetLocalizedString(119);
    }
}
