/*
 * Shows a three-line tutorial. InitTutorial either schedules three timed DoClick calls or reveals
 * all lines at once. Each DoClick shows the next line with a sound, and the fourth call destroys
 * the tutorial and starts a quick match. A button press cancels the pending timed calls and
 * advances one step right away.
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
	public GameObject line1GO;
	public GameObject line2GO;
	public GameObject line3GO;
	public tk2dButton nextLineButton;
	
	public SpriteText titleText;	
	public SpriteText line1Text;
	public SpriteText line2Text;
	public SpriteText line3Text;
	
	/// <summary>
	/// The next step for DoClick: 0 to 2 reveal a line, 3 ends the tutorial, and any later value
	/// does nothing.
	/// </summary>
	int currentLine;


	void Awake()
	{
		line1GO.SetActive(false);
		line2GO.SetActive(false);
		line3GO.SetActive(false);
	}

	// Use this for initialization
	void Start () 
	{
		line1Text.Text = LocalizationModel.GetLocalizedString(LocID.Tutorial_TextStep1);
		line2Text.Text = LocalizationModel.GetLocalizedString(LocID.Tutorial_TextStep2);
		line3Text.Text = LocalizationModel.GetLocalizedString(LocID.Tutorial_TextStep3);
		
		titleText.Text = LocalizationModel.GetLocalizedString(LocID.Tutorial_Title);

		//connecting next line buttons click handler
		nextLineButton.viewCamera = MenuHandler.instance.HUDCamera;
		nextLineButton.ButtonPressedEvent += handleButtonPressedEvent;

		PlayerModel.languageChangedDelegate += UpdateLanguage;
		UpdateLanguage();
	}

	void OnDestroy()
	{
		//release next line buttons handler
		nextLineButton.ButtonPressedEvent -= handleButtonPressedEvent;

		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}

	public void InitTutorial(bool isFullTutorial)
	{
		if (isFullTutorial)
		{
			currentLine = 0;
			float firstInterval = 0.6f;
			// Each delay is measured from now, so the lines appear at 0.6 s, 1.9 s and 3.2 s.
			float secondInterval = firstInterval + 1.3f;
			float thirdInterval = secondInterval + 1.3f;
	
			Invoke("DoClick", firstInterval);
			Invoke("DoClick", secondInterval);
			Invoke("DoClick", thirdInterval);
		}
		else
		{
			// Starting at 3 means the first button press ends the tutorial.
			currentLine = 3;
			line1GO.SetActive(true);
			line2GO.SetActive(true);
			line3GO.SetActive(true);
		}
	}

	void DoClick()
	{
		if (currentLine == 0)
		{
			line1GO.SetActive(true);
			SoundManager.instance.PlaySound(SoundEnum.NotificationSoundLoud);
		}
		else if (currentLine == 1)
		{
			line2GO.SetActive(true);
			SoundManager.instance.PlaySound(SoundEnum.NotificationSoundLoud);
		}
		else if (currentLine == 2)
		{
			line3GO.SetActive(true);
			SoundManager.instance.PlaySound(SoundEnum.NotificationSoundLoud);
		}
		else if (currentLine == 3)
		{
			// Destroy takes effect at the end of the frame, so the quick match call and the
			// increment below still run.
			Destroy(gameObject);
			MenuHandler.instance.mainMenu.PlayQuickMatch();
		}
		
		currentLine ++; 
	}
	
	void handleButtonPressedEvent(tk2dButton source)
	{
		// This cancels every pending timed call, so after one press the remaining lines appear
		// only through further presses.
		CancelInvoke("DoClick");
		DoClick();
	}

	/// <summary>
	/// Called once from Start and again on each language change. It resets the fonts and all four
	/// texts.
	/// </summary>
	void UpdateLanguage()
	{
		FontModel fontModel = FontModel.instance;
		fontModel.SetDefaultMyraidFont(titleText);
		fontModel.SetDefaultMyraidFont(line1Text);
		fontModel.SetDefaultMyraidFont(line2Text);
		fontModel.SetDefaultMyraidFont(line3Text);
		
		titleText.Text = LocalizationModel.GetLocalizedString(LocID.Tutorial_Title);
		line1Text.Text = LocalizationModel.GetLocalizedString(LocID.Tutorial_TextStep1);
		line2Text.Text = LocalizationModel.GetLocalizedString(LocID.Tutorial_TextStep2);
		line3Text.Text = LocalizationModel.GetLocalizedString(LocID.Tutorial_TextStep3);
	}
}
