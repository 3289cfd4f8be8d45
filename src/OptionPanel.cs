/*
 * Runs the options panel. Start gives every child button the HUD camera and wires the handlers for
 * sound, music, rating, the privacy link, the language and help sub-panels and closing. The
 * language and help sub-panels are shown or hidden by moving them between a near and a far local
 * position, not by enabling them. The panel closes by destroying its own object. Start tells
 * ClientLogic the panel is open, and OnDestroy tells it the panel is closed and removes the static
 * language handler, so every close path goes through one place.
 */
using UnityEngine;
public class OptionPanel : MonoBehaviour
{
	private const float GHID_HOLD_TIME = 2f;

	public SpriteText panelTitle;

	public tk2dButton soundOnOffButton;
	public tk2dButton musicOnOffButton;
	public tk2dButton pushNotificationOnOffButton;
	public tk2dButton rateButton;
	public tk2dButton evtaZoButton;
	public tk2dButton languageButton;
	public tk2dButton HelpButton;
	public tk2dButton closeOptionButton;
    public tk2dButton privacyButton;

    public tk2dButton darkScreen;

    public GameObject testButtonsPrefab;

	public tk2dSprite soundOffSprite;
	public tk2dSprite musicOffSprite;
	public tk2dSprite pushNotificationOffSprite;
	public SpriteText rateButtonText;
	public SpriteText rateButtonText2;
	public SpriteText versionText;

	
	public GameObject languagePanel;
	public tk2dButton closeLanguageButton;
	public tk2dButton flagUSAButton;
	public tk2dButton flagChinaButton;
	public tk2dButton flagHongKongButton;
	public tk2dButton flagFranceButton;
	public tk2dButton flagJapanButton;
	public tk2dButton flagKoreaButton;
	public tk2dButton flagSpainButton;
	public tk2dButton flagGermanyButton;
	public tk2dButton flagSwedenButton;
	public tk2dButton flagTurkeyButton;
	public tk2dButton flagRussiaButton;
	public tk2dButton flagDutchButton;
	public tk2dButton flagItalyButton;
	public tk2dButton flagNorwayButton;
	public tk2dButton flagDenmarkButton;
	public tk2dButton flagPortugalButton;

	public GameObject helpPanel;
    public tk2dButton helpPanelBigCloseButton;
	public tk2dButton helpPanelSmallCloseButton;

    public HelpChapterScript[] chapters;
	public UIScrollList chapterScrollList;

	private float heldDownTimer;
	private bool isHeldDown;
	private bool isShowingGHIDPanel;

	/// <summary>
	/// A z of -3 shows a sub-panel and a z of 100 puts it out of view; the help panel reuses these
	/// same two positions.
	/// </summary>
	private static Vector3 LANGUAGE_PANEL_IN_POS = new Vector3(0, 0, -3);
	private static Vector3 LANGUAGE_PANEL_OUT_POS = new Vector3(0, 0, 100);

	private void Awake()
	{
	}

	private void Start()
	{
		PlayerModel.languageChangedDelegate += UpdateLanguage;

		Camera mainCamera = MenuHandler.instance.HUDCamera;

		// GetComponentsInChildren also reaches the language and help sub-panel buttons, because
		// they are children of this object.
		tk2dButton[] buttons = gameObject.GetComponentsInChildren<tk2dButton>();
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].viewCamera = mainCamera;
		}

		soundOnOffButton.ButtonPressedEvent += SoundOnOffHandler;
		musicOnOffButton.ButtonPressedEvent += MusicOnOffHandler;
		pushNotificationOnOffButton.ButtonPressedEvent += PushNotificationOnOffHandler;
		rateButton.ButtonPressedEvent += RateButtonHandler;
		evtaZoButton.ButtonPressedEvent += EvtaZoButtonHandler;
		evtaZoButton.ButtonDownEvent += EvtaZoButtonDownHandler;
		evtaZoButton.ButtonUpEvent += EvtaZoButtonUpHandler;
		languageButton.ButtonPressedEvent += LanguageButtonHandler;
		HelpButton.ButtonPressedEvent += HelpButtonHandler;

		// The privacy button opens the URL from ServerVarsModel as it is at click time.
		privacyButton.ButtonPressedEvent += delegate (tk2dButton source) {
			Application.OpenURL(ServerVarsModel.privacyURL);
		};

		closeOptionButton.ButtonPressedEvent += CloseOptionButtonHandler;
		closeLanguageButton.ButtonPressedEvent += CloseLanguageButtonHandler;

        darkScreen.ButtonPressedEvent += CloseOptionDarkScreenHandler;

		helpPanelBigCloseButton.ButtonPressedEvent += CloseHelpPanelButtonHandler;
		helpPanelSmallCloseButton.ButtonPressedEvent += CloseHelpPanelButtonHandler;

		flagUSAButton.ButtonPressedEvent += FlagButtonHandler;
		flagChinaButton.ButtonPressedEvent += FlagButtonHandler;
		flagHongKongButton.ButtonPressedEvent += FlagButtonHandler;
		flagFranceButton.ButtonPressedEvent += FlagButtonHandler;
		flagJapanButton.ButtonPressedEvent += FlagButtonHandler;
		flagKoreaButton.ButtonPressedEvent += FlagButtonHandler;
		flagSpainButton.ButtonPressedEvent += FlagButtonHandler;
		flagGermanyButton.ButtonPressedEvent += FlagButtonHandler;
		flagSwedenButton.ButtonPressedEvent += FlagButtonHandler;
		flagTurkeyButton.ButtonPressedEvent += FlagButtonHandler;
		flagRussiaButton.ButtonPressedEvent += FlagButtonHandler;
		flagDenmarkButton.ButtonPressedEvent += FlagButtonHandler;
		flagNorwayButton.ButtonPressedEvent += FlagButtonHandler;
		flagItalyButton.ButtonPressedEvent += FlagButtonHandler;
		flagDutchButton.ButtonPressedEvent += FlagButtonHandler;
		flagPortugalButton.ButtonPressedEvent += FlagButtonHandler;

		UpdateLanguage();

		// The off overlays start in step with SoundManager's current mute state.
		if (SoundManager.instance.IsAllSoundMuted())
		{
			soundOffSprite.gameObject.SetActive(true);
		}
		else
		{
			soundOffSprite.gameObject.SetActive(false);
		}

		if (SoundManager.instance.IsAllMusicMuted())
		{
			musicOffSprite.gameObject.SetActive(true);
		}
		else
		{
			musicOffSprite.gameObject.SetActive(false);
		}

		languagePanel.transform.localPosition = LANGUAGE_PANEL_OUT_POS;

        if (GameModel.isTestMode)
        {
            // Test-mode buttons are added as a child at the panel's origin, so they are destroyed
            // with the panel.
            GameObject testButtons = Instantiate(testButtonsPrefab) as GameObject;
            testButtons.transform.parent = transform;
            testButtons.transform.localPosition = Vector3.zero;
        }

		// This is paired with SetPanelClosed in OnDestroy.
		ClientLogic.instance.SetPanelOpen();
			
		// With version "1.2" and 5 friends, the label reads "v1.2(5)".
		versionText.Text = "v" + GameModel.appVersion + "(" + LeagueAndFriendsModel.instance.GetFriendsCount() + ")";

		GameModel gameModel = GameModel.instance;
        // Title and content are filled by chapter index, and the chapters are added to the scroll
        // list in array order.
        for (int i = 0; i < chapters.Length; i++) {
            chapters[i].title.Text = gameModel.GetHelpTitle(i);
            chapters[i].content.Text = gameModel.GetHelpContent(i);
            chapterScrollList.AddItem(chapters[i].gameObject);
        }

		helpPanel.transform.localPosition = LANGUAGE_PANEL_OUT_POS;
		// The list is scrolled back to the first chapter after it is filled.
		chapterScrollList.ScrollToItem(0, 0);

		if(GameModel.IsIPad()) {
			chapterScrollList.viewableArea.y = 27;
		}
	}

	private void Update()
	{
		// The countdown only runs while the button is held and time remains; releasing it sets the
		// timer to -1, which stops it.
		if (isHeldDown && heldDownTimer > 0f)
		{
			heldDownTimer -= Time.deltaTime;
		}

		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape closes the panel through the same Destroy path as the close buttons.
			Destroy(gameObject);
		}
	}

	private void OnDestroy()
	{
		ClientLogic.instance.SetPanelClosed();
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}

	private void SoundOnOffHandler(tk2dButton iButton)
	{
		// The sound state is toggled and the overlay updated before the click plays, so unmuting
		// is immediately audible.
		if (SoundManager.instance.IsAllSoundMuted())
		{
			SoundManager.instance.UnmuteAllSounds();
			soundOffSprite.gameObject.SetActive(false);
		}
		else
		{
			SoundManager.instance.MuteAllSounds();
			soundOffSprite.gameObject.SetActive(true);
		}

		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
	}

	private void MusicOnOffHandler(tk2dButton iButton)
	{
		if (SoundManager.instance.IsAllMusicMuted())
		{
			SoundManager.instance.UnmuteAllMusic();
			musicOffSprite.gameObject.SetActive(false);
		}
		else
		{
			SoundManager.instance.MuteAllMusic();
			musicOffSprite.gameObject.SetActive(true);
		}

		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
	}

	private void PushNotificationOnOffHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
	}

	private void RateButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);

		string rateGameURL = GameModel.instance.GetRateGameURL();
		MonoBehaviour.print("--------------- " + rateGameURL);
		Application.OpenURL(rateGameURL);
	}

	private void EvtaZoButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		AdsModel.instance.ShowFacebookPage();
	}

	private void EvtaZoButtonDownHandler(tk2dButton iButton)
	{
		isShowingGHIDPanel = false;
		isHeldDown = true;
		// Pressing starts a 2-second hold countdown that Update advances.
		heldDownTimer = 2f;
	}

	private void EvtaZoButtonUpHandler(tk2dButton iButton)
	{
		isHeldDown = false;
		heldDownTimer = -1f;
	}

	private void CloseOptionButtonHandler(tk2dButton iButton)
	{
		Destroy(gameObject);
	}

    private void CloseOptionDarkScreenHandler(tk2dButton iButton)
    {
        Destroy(gameObject);
    }

	private void LanguageButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		languagePanel.transform.localPosition = LANGUAGE_PANEL_IN_POS;
	}

	private void HelpButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		helpPanel.transform.localPosition = LANGUAGE_PANEL_IN_POS;
	}

	private void CloseHelpPanelButtonHandler(tk2dButton iButton)
	{
		helpPanel.transform.localPosition = LANGUAGE_PANEL_OUT_POS;
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
	}

	private void CloseLanguageButtonHandler(tk2dButton iButton)
	{
		languagePanel.transform.localPosition = LANGUAGE_PANEL_OUT_POS;
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
	}

	private void FlagButtonHandler(tk2dButton iButton)
	{
		// Each flag button must carry an EnumLanguage component naming its language.
		EnumLanguage enumLanguage = iButton.GetComponent<EnumLanguage>();
		GameModel.instance.playerModel.SetOptionLanguage(enumLanguage.language);
		// Destroy runs at the end of the frame, so the following line still runs on this object.
		CloseOptionButtonHandler(null);
		languagePanel.transform.localPosition = LANGUAGE_PANEL_OUT_POS;
	}

	private void UpdateLanguage()
	{
		// Fonts are reapplied before the text is set, because the language change may need a
		// different font.
		FontModel instance = FontModel.instance;
		instance.SetDefaultMyraidFont(panelTitle);
		instance.SetDefaultCalibriFont(rateButtonText);
		instance.SetDefaultCalibriFont(rateButtonText2);
		panelTitle.Text = LocalizationModel.GetLocalizedString(40);
		rateButtonText.Text = LocalizationModel.GetLocalizedString(41);
		rateButtonText2.Text = LocalizationModel.GetLocalizedString(41);
	}
}
