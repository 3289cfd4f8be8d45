/*
 * Coordinates the account UI as a scene singleton. It maps panel types to prefabs and keeps at
 * most one main panel and one alert panel alive, each over its own background that is created once
 * and reused. ShowPanel records the requested type and passes its prefab to DisplayPanel, which
 * replaces the current panel. ClosePanel either clears the alert layer, clears the main layer, or
 * redirects when ShowLockedLoginPanel has locked the UI. In this class only
 * GameModelUnlockUIBadAuthClosePanels clears that lock. Static helpers check user names and
 * passwords and filter input to printable ASCII.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class AccountLoginModel : MonoBehaviour 
{
	private static AccountLoginModel sharedInstance;
	/// <summary>
	/// Prefabs assigned on this component. Nine of them are registered in accountPanels by Awake;
	/// the background and the two alert prefabs are used directly.
	/// </summary>
	public GameObject createAccountPanel, accountInfoPanel, editPassWordPanel, editLoginEmailPanel, loginPanel, backGround, alertMessagePanel, alertYesNoPrompt, facebookAccountInfoPanel, facebookNameChoicePanel, firstTimeSignupPanel, editUserNamePanel;
	/// <summary>
	/// Live instances. The main panel and its background are separate from the alert panel and its
	/// background, so an alert can be closed without touching the panel beneath it.
	/// </summary>
	private GameObject currentPanel, currentBackGround, currentAlertPanel, currentAlertBackGround;
	/// <summary>
	/// Keys are boxed AccountPanelType values. A type with no entry returns null from the
	/// Hashtable, so ShowPanel would receive no prefab for it.
	/// </summary>
	private Hashtable accountPanels = new Hashtable();
	/// <summary>
	/// Set on every ShowPanel call. ClosePanel reads it to decide what to do while the UI is
	/// locked.
	/// </summary>
	AccountPanelType currentPanelType;

	public static AccountLoginModel instance {
		get {
			return sharedInstance;
		}
	}


	public bool mainAccountUILocked {
		get;
		private set;
	}

	public string tempLoginName
	{
		get;
		private set;
	}
	
	public string tempPassword
	{
		get;
		private set;
	}

	/// <summary>
	/// Other scripts reach this object only through instance, so this Awake must run before they
	/// use it. If several instances exist, the last one to wake wins.
	/// </summary>
	void Awake() {		
		sharedInstance = this;		
		mainAccountUILocked = false;
		accountPanels[AccountPanelType.Create] = createAccountPanel;
		accountPanels[AccountPanelType.AccountInfo] = accountInfoPanel;
		accountPanels[AccountPanelType.EditPassword] = editPassWordPanel;
		accountPanels[AccountPanelType.EditLoginEmail] = editLoginEmailPanel;
		accountPanels[AccountPanelType.Login] = loginPanel;
		accountPanels[AccountPanelType.FaceBookAccountInfo] = facebookAccountInfoPanel;
		accountPanels[AccountPanelType.FaceBookName] = facebookNameChoicePanel;
		accountPanels[AccountPanelType.FirstTimeSignup] = firstTimeSignupPanel;
		accountPanels[AccountPanelType.EditUserName] = editUserNamePanel;
		tempLoginName = string.Empty;
		tempPassword = string.Empty;

	}

	public void GameModelUnlockUIBadAuthClosePanels()
	{
		mainAccountUILocked = false;
		// The lock is cleared first, so this ClosePanel call takes the normal path and destroys
		// the main panel and its background.
		ClosePanel(false);
	}

	public void SetTempLoginAndPassword(string loginName, string password)
	{
		tempLoginName = loginName;
		tempPassword = password;
	}

	public void ClosePanel(bool isAlertLayer)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);	
		// The alert layer is handled on its own and returns early, so the lock never affects
		// closing an alert.
		if (isAlertLayer)
		{
			if (currentAlertPanel != null)
			{
				Destroy(currentAlertPanel);			
			}
			
			if (currentAlertBackGround != null)
			{
				Destroy(currentAlertBackGround);			
			}
			return;
		}

		if ( !mainAccountUILocked )
		{	
			// The fields are not set to null after Destroy. Unity's null check reports them as
			// null once the objects are actually destroyed, which lets DisplayPanel build a fresh
			// background later.
			if (currentPanel != null)
			{
				Destroy(currentPanel);			
			}
			
			if (currentBackGround != null)
			{			
				Destroy(currentBackGround);
			}	
		}
		else
		{
			// While locked, closing the login panel switches to the first-time signup panel.
			// Closing any other panel shows an alert from strings 74 and 220 and leaves the panel
			// in place.
			if (currentPanelType == AccountPanelType.Login)
			{
				ShowPanel(AccountPanelType.FirstTimeSignup);
			}
			else //it is a locked panel
			{
				ShowAlertPanel(74, 220);
			}
			
		}
	}

	public void ResetPassword()
	{
		GameModel.instance.playerModel.ResetPassword();
	}

	public GameObject ShowLockedLoginPanel(string irequester)
	{
		Debug.Log("Login Panel has been locked by: " + irequester);
		mainAccountUILocked = true;
		// The lock is set before the panel is shown. From then on, ClosePanel cannot dismiss the
		// main layer until GameModelUnlockUIBadAuthClosePanels runs.
		return ShowPanel(AccountPanelType.Login);
	}

	public void ShowAccountPanel()
	{
		// Unregistered players get the signup panel. Registered players get the Facebook or
		// regular account-info panel, depending on how they signed in.
		if ( GameModel.instance.playerModel.isRegistered )
		{
			if (GameModel.instance.playerModel.isLoginThroughFaceBook)
			{
					ShowPanel(AccountPanelType.FaceBookAccountInfo);
			}
			else
			{
					ShowPanel(AccountPanelType.AccountInfo);		
			}
		}
		else
		{
			ShowPanel(AccountPanelType.FirstTimeSignup);		
		}
	}

	public void ShowAlertPanel(int iTitle, int iMessage)
	{
		ShowAlertPanel(LocalizationModel.GetLocalizedString(iTitle), LocalizationModel.GetLocalizedString(iMessage));
	}

	public void ShowAlertPanel(string iTitle, string iMessage)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);

		// Only one alert exists at a time. A new alert replaces the old one but keeps the existing
		// alert background.
		if (currentAlertPanel != null)
		{
			Destroy(currentAlertPanel);			
		}
		
		currentAlertPanel = Instantiate(alertMessagePanel) as GameObject;
		AccountAlertWarningScript currentAlertWarningScript = currentAlertPanel.GetComponent<AccountAlertWarningScript>();
		currentAlertWarningScript.SetAlertText(iTitle, iMessage);
		currentAlertPanel.transform.parent = MenuHandler.instance.gameObject.transform;
		// The alert uses the same local z offset as the main panel (-45), then moves a further 10
		// units in world z. This keeps the alert layer apart from the main layer.
		currentAlertPanel.transform.localPosition = new Vector3(0, 0, transform.localPosition.z - 45);
		Vector3 tempPosition = currentAlertPanel.gameObject.transform.position;
		tempPosition.z -= 10;
		currentAlertPanel.transform.position = tempPosition;
		
		if (currentAlertBackGround == null)
		{
			currentAlertBackGround = Instantiate(backGround) as GameObject;
			AccountsPanelScript backgroundScript = currentAlertBackGround.GetComponent<AccountsPanelScript>();
			currentAlertBackGround.transform.parent = MenuHandler.instance.gameObject.transform;
			currentAlertBackGround.transform.localPosition = new Vector3(0, 0, transform.localPosition.z - 40);	
			Vector3 tempPosition2 = currentAlertBackGround.gameObject.transform.position;
			tempPosition2.z -= 10;
			currentAlertBackGround.transform.position = tempPosition2;
			// Marks this background as part of the alert layer rather than the main panel layer.
			backgroundScript.isAlertPanelLayer = true;
		}
	}


	public void ShowYesNoPromptPanel(string iTitle, string iMessage, string yesLabel, string noLabel, AccountAlertYesNoScript.YesButtonPressedDelegate yesDelegate, AccountAlertYesNoScript.NoButtonPressedDelegate noDelegate)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		if (currentAlertPanel != null)
		{
			Destroy(currentAlertPanel);			
		}
		
		// Follows the same replace-and-position steps as ShowAlertPanel, with a yes/no prefab
		// whose delegates are passed straight through.
		currentAlertPanel = Instantiate(alertYesNoPrompt) as GameObject;
		AccountAlertYesNoScript currentAlertWarningScript = currentAlertPanel.GetComponent<AccountAlertYesNoScript>();
		currentAlertWarningScript.SetupPrompt(iTitle, iMessage, yesLabel, noLabel, yesDelegate, noDelegate);
		currentAlertPanel.transform.parent = MenuHandler.instance.gameObject.transform;
		currentAlertPanel.transform.localPosition = new Vector3(0, 0, transform.localPosition.z - 45);
		Vector3 tempPosition = currentAlertPanel.gameObject.transform.position;
		tempPosition.z -= 10;
		currentAlertPanel.transform.position = tempPosition;
		
		if (currentAlertBackGround == null)
		{
			currentAlertBackGround = Instantiate(backGround) as GameObject;
			currentAlertBackGround.transform.parent = MenuHandler.instance.gameObject.transform;
			currentAlertBackGround.transform.localPosition = new Vector3(0, 0, transform.localPosition.z - 40);	
			Vector3 tempPosition2 = currentAlertBackGround.gameObject.transform.position;
			tempPosition2.z -= 10;
			currentAlertBackGround.transform.position = tempPosition2;
			AccountsPanelScript backgroundScript = currentAlertBackGround.GetComponent<AccountsPanelScript>();
			backgroundScript.isAlertPanelLayer = true;
		}	
	}

	
	public GameObject ShowPanel(AccountPanelType iType)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		currentPanelType = iType;
		// The type is recorded before the panel is built, so ClosePanel sees the type of the
		// newest panel.
		return DisplayPanel((GameObject)accountPanels[iType]);
	}

	private GameObject DisplayPanel(GameObject iPanel)
	{
		if (currentPanel != null)
		{
			Destroy(currentPanel);			
		}

		// The new panel is parented under MenuHandler and placed 5 units lower in z than its
		// background, which sits at -40. The background is built only when none exists, so it
		// persists across panel swaps.
		currentPanel = Instantiate(iPanel) as GameObject;
		currentPanel.transform.parent = MenuHandler.instance.gameObject.transform;
		currentPanel.transform.localPosition = new Vector3(0, 0, transform.localPosition.z - 45);
		if (currentBackGround == null)
		{
			currentBackGround = Instantiate(backGround) as GameObject;
			currentBackGround.transform.parent = MenuHandler.instance.gameObject.transform;
			currentBackGround.transform.localPosition = new Vector3(0, 0, transform.localPosition.z - 40);
		}

		return currentPanel;
	}

	public static string GetUserNameInputError(string iInput)
	{
		string tempError			= string.Empty;
		// Only the trimmed text is measured, so leading or trailing spaces are neither counted nor
		// rejected.
		string tempResult			= iInput.Trim();			//trim the white spaces
		// Each non-word character becomes two characters, so any such character makes the length
		// differ. For example, "ab-c" (4) becomes "ab99c" (5) and is rejected with string 71. In
		// .NET, \W does not match non-ASCII letters, so those pass this check.
		string tempSpecialRemoved	= Regex.Replace(tempResult, @"[\W]", "99");		// replace special characters (non word [a-zA-Z_0-9]) so the length changes
		int tempLength				= tempResult.Length;

		// The rules are checked in order: empty, too short, too long, then special characters.
		// Only the first failure is returned.
		if (tempLength < 1)
		{
			tempError = LocalizationModel.GetLocalizedString(68);
		}		
		else if (tempLength < GHConst.MIN_LOGIN_NAME_LENGTH)
		{
			tempError = LocalizationModel.GetLocalizedString(69);
			tempError = GHTool.ReplaceStringInString(tempError, "[min]", GHConst.MIN_LOGIN_NAME_LENGTH + string.Empty);
		}
		else if (tempLength > GHConst.MAX_LOGIN_NAME_LENGTH)
		{
			tempError = LocalizationModel.GetLocalizedString(70);
			tempError = GHTool.ReplaceStringInString(tempError, "[max]", GHConst.MAX_LOGIN_NAME_LENGTH + string.Empty);
		}
		else if (tempSpecialRemoved.Length != tempLength)
		{
			tempError = LocalizationModel.GetLocalizedString(71);			
		}
		
		return tempError;
	}
	

	public static string GetPasswordInputError(string iNewPassword1, string iNewPassword2)
	{
		string tempError				= string.Empty;

		string trimmedNewPassword1		= iNewPassword1.Trim();
		// replace special characters (non word [a-zA-Z_0-9]) so the length changes
		string tempSpecialRemoved		= Regex.Replace(trimmedNewPassword1, @"[\W]", "99");

		// The minimum password length is a fixed 6 characters after trimming. For example, "
		// abc12  " trims to 5 characters and fails here.
		if (trimmedNewPassword1.Length < 6)
		{
			tempError	= LocalizationModel.GetLocalizedString(72);
		}
		else if (tempSpecialRemoved.Length != trimmedNewPassword1.Length)
		{
			tempError	= LocalizationModel.GetLocalizedString(71);			
		}
		else if(trimmedNewPassword1 != iNewPassword2)
		{
			tempError	= LocalizationModel.GetLocalizedString(73);			
		}

		return tempError;
	}

	/// <summary>
	/// Keeps only printable ASCII. With spaces allowed the range is 0x20 (space) through 0x7E
	/// (tilde); without them it starts at 0x21. For example, "a b\t" becomes "a b" or "ab".
	/// </summary>
	public static string StripNonSupportedCharacters(string iInput, bool iCanContainSpace)
	{
		string tempResult = string.Empty;
		if (iCanContainSpace)
		{
			tempResult = Regex.Replace(iInput, @"[^\u0020-\u007E]", string.Empty);
		}
		else
		{
			tempResult = Regex.Replace(iInput, @"[^\u0021-\u007E]", string.Empty);
		}
		return tempResult;

	}

	public static bool ContainsUnsupportedCharacters(string iInput, bool iCanHaveSpace)
	{
		// Input counts as unsupported if stripping changes it at all. An empty string therefore
		// never counts as unsupported.
		string tempStripped = AccountLoginModel.StripNonSupportedCharacters(iInput, iCanHaveSpace);
		bool tempResult = false;
		if (tempStripped != iInput)
		{
			tempResult = true;
		}

		return tempResult;

	}
}
