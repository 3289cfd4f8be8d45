/*
 * Lets the player change the account email. Start shows the stored email, or a localized fallback
 * when none longer than three characters exists. A field press opens the touch keyboard, and a
 * coroutine polls it every 0.1 seconds; when it closes, non-empty text goes into the new-email
 * label and is checked against the email pattern. Confirm shows one alert for the first failed
 * check, or hands the trimmed address to the player model.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System.Text.RegularExpressions;

public class AccountInfoEmailEdit : AccountsPanelScript 
{
	public tk2dButton confirmButton;
	public tk2dButton cancelButton;
	public tk2dButton closeButton;
	public tk2dButton emailEditButton;
	
	public SpriteText emailLabel;
	
	/// <summary>
	/// alreadyKeyboardPressed marks a live keyboard session, and isEmailPressed ties it to the
	/// email field. hasEmailChanged records that emailLabel holds typed text instead of the
	/// placeholder set in UpdateLanguage.
	/// </summary>
	private bool alreadyKeyboardPressed;
	
	private bool isEmailPressed;
	
	private bool hasEmailChanged;
	
	public SpriteText currentemailLabel;
	
	public tk2dSprite checkEmailSprite;
	
	public SpriteText errorMessageText;
    public SpriteText titleText;
    public SpriteText descriptionText;
    public SpriteText oldEmailLabelText;
    public SpriteText newEamilLabelText;
    public SpriteText confirmText;
    public SpriteText cancelText;

    private TouchScreenKeyboard keyboard;

	public Color normalColor = new Color(0.53f, 0.53f, 0.53f, 1f);

	protected override void Start()
	{
		base.Start();
		UpdateLanguage();
        PlayerModel.languageChangedDelegate += this.UpdateLanguage;
		
		this.closeButton.ButtonPressedEvent += this.CloseButtonPressedHandler;
		this.confirmButton.ButtonPressedEvent += this.ConfirmEmailEditHandler;
		this.cancelButton.ButtonPressedEvent += this.CancelButtonPressedInEditHandler;
		this.emailEditButton.ButtonPressedEvent += this.EmailEditPressedHandler;
		
		
		this.cancelButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.confirmButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.closeButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.emailEditButton.viewCamera = MenuHandler.instance.HUDCamera;
		
		
		
		// An address of three characters or fewer counts as absent. For example, "a@b" has length
		// 3 and shows the fallback caption.
		if(GameModel.instance.playerModel.account_email != null && GameModel.instance.playerModel.account_email.Length > 3)
        {
        	currentemailLabel.Text = GameModel.instance.playerModel.account_email;
        }
		else
		{
			currentemailLabel.Text = LocalizationModel.GetLocalizedString(144);
		}
		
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
        
		// The check runs as soon as text is taken, so the error line updates before Confirm is
		// pressed.
		if(keyboard.text.Length > 0 && isEmailPressed)
		{
			emailLabel.Text =  keyboard.text;
			emailLabel.Color = normalColor;
			
			hasEmailChanged = true;
        	CheckUserEmailInput();
		}
        
        alreadyKeyboardPressed = false;
        keyboard.active = false;
        ResetKeyboardVars();
    }
    
	public void ResetKeyboardVars()
    {
		isEmailPressed = false;
    }

	public void ConfirmEmailEditHandler(tk2dButton iButton)
	{
		string iEmail = emailLabel.Text.Trim();
		
		if(!hasEmailChanged)
		{
			AccountLoginModel.instance.ShowAlertPanel(74, 216);
		}
		else if(iEmail.Length < 1)
		{
			AccountLoginModel.instance.ShowAlertPanel(74, 208);
		}
		else if(!IsValidEmail(iEmail))
		{
			AccountLoginModel.instance.ShowAlertPanel(74, 215);	
		}
		else
		{
			GameModel.instance.playerModel.UpdateUserEmail(iEmail);
		}
		
	}
	
	public bool IsValidEmail(string iEmail)
    {
        return Regex.IsMatch(iEmail,@"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
    }

	public void EmailEditPressedHandler(tk2dButton iButton)
	{
        // A press during a live session clears the field flag and calls StopCoroutine by name
        // before reopening the keyboard.
        if (alreadyKeyboardPressed)
        {
            ResetKeyboardVars();
            StopCoroutine("CheckKeyboardInput");
        }
		
		alreadyKeyboardPressed = true;
		isEmailPressed = true;
        keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
		if(hasEmailChanged)
			keyboard.text = emailLabel.Text;
		StartCoroutine(CheckKeyboardInput());
	}


	public void CloseButtonPressedHandler(tk2dButton iButton)
    {
		StopCoroutine("CheckKeyboardInput");
		// keyboard stays null until the field is first pressed, hence the check before hiding it.
		if(keyboard!= null)
        	keyboard.active = false;
        AccountLoginModel.instance.ClosePanel(false);
    }
    
	public void CancelButtonPressedInEditHandler(tk2dButton iButton)
    {
    	StopCoroutine("CheckKeyboardInput");
		if(keyboard!= null)
        	keyboard.active = false;
        AccountLoginModel.instance.ShowPanel(AccountPanelType.AccountInfo);
    }
	/// <summary>
	/// Clears the error line, then refills it when the label fails the pattern, and returns true
	/// only on a match. Unlike Confirm, it checks the label untrimmed.
	/// </summary>
	public bool CheckUserEmailInput()
    {
    	errorMessageText.Text = string.Empty;
    	
    	if(!IsValidEmail(emailLabel.Text))
    	{
        	errorMessageText.Text = LocalizationModel.GetLocalizedString(125);
        }
        else
        {
        	return true;
        }
        
        return false;
    }

	private void UpdateLanguage()
    {
        FontModel fontModel = FontModel.instance;

        fontModel.SetDefaultMyraidFont(errorMessageText);

        fontModel.SetDefaultMyraidFont(titleText);
        titleText.Text = LocalizationModel.GetLocalizedString(139);

        fontModel.SetAccountLoginNameFont(descriptionText);
        descriptionText.Text = LocalizationModel.GetLocalizedString(140);

        fontModel.SetAccountLoginNameFont(oldEmailLabelText);
        oldEmailLabelText.Text = LocalizationModel.GetLocalizedString(141);

        fontModel.SetDefaultMyraidFont(currentemailLabel);
        currentemailLabel.Text = LocalizationModel.GetLocalizedString(114);

        fontModel.SetAccountLoginNameFont(newEamilLabelText);
        newEamilLabelText.Text = LocalizationModel.GetLocalizedString(142);

        fontModel.SetDefaultMyraidFont(emailLabel);
        emailLabel.Text = LocalizationModel.GetLocalizedString(115);

        fontModel.SetAccountCreateButtonFont(confirmText);
        confirmText.Text = LocalizationModel.GetLocalizedString(143);

        fontModel.SetAccountCreateButtonFont(cancelText);
        cancelText.Text = LocalizationModel.GetLocalizedString(119);
    }
}
