/*
 * Lets a player who signed in through Facebook choose a display name for the new game account: the
 * Facebook first and last name, or a name typed on the touch keyboard. Start hides the
 * Facebook-name option when that name has unsupported characters and moves the login-name section
 * up. A field press opens the keyboard, and a coroutine polls it until it is done or cancelled,
 * then copies the text into the input label. The create button validates that label before asking
 * the player model to create the user.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class AccountFacebookNamePanel : AccountsPanelScript
{
	
	public tk2dButton useDefaultScreenNameButton;
	public tk2dButton useUserTypedScreenNameButton;
	public tk2dButton userInputScreenNameButton;
	public tk2dButton closePanelButton;

	public Transform loginNameSection;
	
	public SpriteText defaultDisplaynameText;
	public SpriteText userInputDisplayname;
	
    public SpriteText titleText;
	public SpriteText orText;
	public SpriteText displayNameText;
	public SpriteText createText;
    public tk2dSprite checkUsernameSprite;

	/// <summary>
	/// isDisplayNamePressed ties the running keyboard session to the name field.
	/// isDisplayNameChanged records that the label now holds typed text instead of its placeholder
	/// caption.
	/// </summary>
	private bool isDisplayNamePressed;
	private bool isDisplayNameChanged;
	private bool isDisplayNameValid;
	
	/// <summary>
	/// True from a field press until the coroutine finishes, so a second press can first reset the
	/// flag and stop the earlier coroutine.
	/// </summary>
	private bool alreadyKeyboardPressed;

	public SpriteText errorMessageIncorrectFormat;

    private TouchScreenKeyboard keyboard;

	public Color normalColor = new Color(0.53f, 0.53f, 0.53f, 1f);


	protected override void Start()
	{
		base.Start();
		UpdateLanguage();
		
		this.useDefaultScreenNameButton.ButtonPressedEvent += this.UseDefaultScreenNameButtonHandler;
		this.useUserTypedScreenNameButton.ButtonPressedEvent += this.UseUserTypedScreenNameButtonHandler;
		this.userInputScreenNameButton.ButtonPressedEvent += this.UserInputScreenNameButtonHandler;
		this.closePanelButton.ButtonPressedEvent += this.ClosePanelButtonHandler;
		
	
		this.useDefaultScreenNameButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.useUserTypedScreenNameButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.userInputScreenNameButton.viewCamera = MenuHandler.instance.HUDCamera;
		this.closePanelButton.viewCamera = MenuHandler.instance.HUDCamera;


        // Hide default option if name contains not supported characters
        string iDefaultDisplayName = FaceBookModel.instance.facebook_firstname + " " + FaceBookModel.instance.facebook_lastname;
        // The true flag goes to the check unchanged. When the option is hidden, only the section's
        // local y changes, to 1; x and z are kept.
        if (AccountLoginModel.ContainsUnsupportedCharacters(iDefaultDisplayName,true))
        {
            useDefaultScreenNameButton.gameObject.SetActive(false);
            Vector3 temp = loginNameSection.localPosition;
            temp.y = 1f;
            loginNameSection.localPosition = temp;
        }
        else
        {
		    defaultDisplaynameText.Text = iDefaultDisplayName;
        }
	}
	
	
	
	public void UseDefaultScreenNameButtonHandler(tk2dButton iButton)
    {
       // Passes null instead of a typed name. The player model decides what name that produces.
       GameModel.instance.playerModel.FacebookCreateUser(null);  
    }

	public void UseUserTypedScreenNameButtonHandler(tk2dButton iButton)
    {
        string iErrorString = AccountLoginModel.GetUserNameInputError(userInputDisplayname.Text);
        // An empty error string means the typed name passed validation. Any other string becomes
        // the body of the alert.
        if (iErrorString == string.Empty)
        {
            GameModel.instance.playerModel.FacebookCreateUser(userInputDisplayname.Text);
        }
        else
        {
            MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(67), iErrorString);
        }
	}

	public void UserInputScreenNameButtonHandler(tk2dButton iButton)
	{
        // A press during a live session clears the field flag and calls StopCoroutine by name
        // before a new keyboard is opened.
        if (alreadyKeyboardPressed)
        {
            ResetKeyboardVars();
            StopCoroutine("CheckKeyboardInput");
        }
		
		alreadyKeyboardPressed = true;
		isDisplayNamePressed = true;
        keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false, string.Empty);
		// Only text the player typed earlier is put back into the keyboard, so the placeholder
		// caption is never offered for editing.
		if(isDisplayNameChanged)
            keyboard.text = userInputDisplayname.Text;
		StartCoroutine(CheckKeyboardInput());
	}

    
	IEnumerator CheckKeyboardInput()
	{
        while (!keyboard.done && !keyboard.wasCanceled)
             {
            yield return new WaitForSeconds(0.1f);
            }
        
			// Empty text, or a cleared field flag, leaves the label as it was. Otherwise the text
			// is copied and drawn in normalColor.
			if(keyboard.text.Length > 0 && isDisplayNamePressed)
        	{
	        	userInputDisplayname.Text =  keyboard.text;
	        	userInputDisplayname.Color = normalColor;
	        	isDisplayNameChanged =true;
        	}
        
        // Hides the keyboard and clears the flags so the next press starts a fresh session.
        alreadyKeyboardPressed = false;
        keyboard.active = false;
        ResetKeyboardVars();
    }
	
	private void ResetKeyboardVars()
    {
		isDisplayNamePressed = false;
    }

	public void ClosePanelButtonHandler(tk2dButton iButton)
    {
        AccountLoginModel.instance.ClosePanel(false);
    }
	
	protected void UpdateLanguage()
	{
		FontModel fontModel = FontModel.instance;

        fontModel.SetDefaultMyraidFont(titleText);
        titleText.Text = LocalizationModel.GetLocalizedString(129);

        fontModel.SetDefaultMyraidFont(orText);
        orText.Text = LocalizationModel.GetLocalizedString(131);

        fontModel.SetDefaultMyraidFont(displayNameText);
        displayNameText.Text = LocalizationModel.GetLocalizedString(132);


        fontModel.SetDefaultMyraidFont(createText);
        createText.Text = LocalizationModel.GetLocalizedString(118);

        // The input label gets its placeholder caption here, which is why isDisplayNameChanged,
        // not the label text, marks typed input.
        fontModel.SetDefaultMyraidFont(userInputDisplayname);
        userInputDisplayname.Text = LocalizationModel.GetLocalizedString(130);
    }
}
