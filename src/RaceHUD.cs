/*
 * Controls the in-race HUD and its post-race screen. It moves widgets in and out through GHTool,
 * opens and closes a pause panel from its button or the Escape key, and forwards item, mount and
 * countdown requests to the child scripts it references. Start hides both race and post-race UI,
 * points the home, pause and pause-panel buttons at the HUD camera, and subscribes the button and
 * language handlers that OnDestroy later removes. ShowRaceUI and ShowPostRaceUI each hide the
 * other's widgets first.
 */
using UnityEngine;

public class RaceHUD : MenuView
{
    public UICountText countDownTimerText;
    public CountdownAnimationHelper countdownAnimation;
    public tk2dButton pauseButton;

    public GameObject pausePanelGO;
    public tk2dButton pausePanelQuitButton;
    public tk2dButton pausePanelResumeButton;
    public SpriteText pausePanelQuitText;
    public SpriteText pausePanelResumeText;


    public tk2dSprite mountButtonSprite;

    public ItemButtonScript itemButtonScript;
    public JumpButtonScript jumpButtonScript;
    public MountBarScript mountBarScript;
	public MountButtonScript mountButtonScript;
    public PositionIndicatorScript positionIndicatorScript;
    public ObjectiveHintScript objectiveHintScript;

    public RematchButtonScript postRaceRematchButtonScript;
    public HomeButtonScript homeButtonScript;
    public SummaryPanelScript summaryPanelScript;

    /// <summary>
    /// True while the pause panel is shown; Escape uses it to choose between pausing and resuming.
    /// </summary>
    private bool pausePanelOut = false;
    /// <summary>
    /// Holds the last state applied by ToggleButtonsUseState, so repeated calls with the same value
    /// can be skipped.
    /// </summary>
    private bool buttonUseState = true;


    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();

        this.HideRaceUI();
        this.HidePostRaceUI();

        Camera hudCam = MenuHandler.instance.HUDCamera;

        this.homeButtonScript.homeButton.viewCamera = hudCam;
        this.pauseButton.viewCamera = hudCam;

        this.pausePanelQuitButton.viewCamera = hudCam;
        this.pausePanelResumeButton.viewCamera = hudCam;

		// This is a static event, so it is removed again in OnDestroy to keep a destroyed HUD from
		// being called. The pause-panel labels are only written when it fires, because Start does
		// not call UpdateLanguage.
		PlayerModel.languageChangedDelegate += this.UpdateLanguage;

        this.pauseButton.ButtonPressedEvent += this.PauseButtonButtonPressedHandler;
        this.pausePanelResumeButton.ButtonPressedEvent += this.ResumeButtonButtonPressedHandler;
        this.pausePanelQuitButton.ButtonPressedEvent += this.QuitButtonButtonPressedHandler;
    }

    public override void Update()
    {
        base.Update();

        // Escape only acts while the client is racing. It reuses the button handlers, so the key
        // and the buttons leave pausePanelOut in the same state.
        if (Input.GetKeyDown(KeyCode.Escape) && ClientLogic.instance.clientState == ClientState.Racing)
        {
            if (this.pausePanelOut)
            {
                this.ResumeButtonButtonPressedHandler(this.pausePanelResumeButton);
            }
            else
            {
                this.PauseButtonButtonPressedHandler(this.pauseButton);
            }
        }
    }

    public void OnDestroy()
    {
        this.pauseButton.ButtonPressedEvent -= this.PauseButtonButtonPressedHandler;
        this.pausePanelResumeButton.ButtonPressedEvent -= this.ResumeButtonButtonPressedHandler;
        this.pausePanelQuitButton.ButtonPressedEvent -= this.QuitButtonButtonPressedHandler;
        PlayerModel.languageChangedDelegate -= this.UpdateLanguage;
    }

    public void StartCountDown(float time, bool raceStartCounter)
    {
        // The race-start count uses the animated countdown. Any other count goes to the text
        // timer, which in this branch always receives false.
        if (raceStartCounter)
        {
            this.countdownAnimation.SetCountDownTimer(time);
        }
        else
        {
            this.countDownTimerText.SetTimerCountDown(time, raceStartCounter);
        }
    }

    public void HidePauseButton() {
        GHTool.MoveOut(this.pauseButton.gameObject);
    }
    public void ShowPauseButton() {
        GHTool.MoveIn(this.pauseButton.gameObject);
    }

    public void ShowRaceUI()
    {
        // Post-race widgets are cleared first, so calling this after a race returns the HUD to its
        // race layout.
        this.HidePostRaceUI();

        GHTool.MoveIn(this.mountBarScript.gameObject);
        GHTool.MoveIn(this.itemButtonScript.gameObject);
        GHTool.MoveIn(this.positionIndicatorScript.gameObject);
        GHTool.MoveIn(this.pauseButton.gameObject);

        this.positionIndicatorScript.InitializeHudPosition();

		// Unity's object test treats an unassigned or destroyed hint as false, so the hint is
		// optional.
		if (this.objectiveHintScript)
		{
			this.objectiveHintScript.ShowObjectiveHint();
		}
    }

    public void HideRaceUI()
    {
        GHTool.MoveOut(this.mountBarScript.gameObject);
        GHTool.MoveOut(this.itemButtonScript.gameObject);
        GHTool.MoveOut(this.pausePanelGO);
        GHTool.MoveOut(this.pauseButton.gameObject);
        GHTool.MoveOut(this.mountButtonScript.gameObject);
        GHTool.MoveOut(this.homeButtonScript.gameObject);
        this.itemButtonScript.StopShakeAnimation();
    }

    public void HideMiniMap() {
        GHTool.MoveOut(this.positionIndicatorScript.gameObject);
    }

    public void ShiftMiniMap() {
        GHTool.MoveBy(this.positionIndicatorScript.gameObject, Vector3.left * 10, 1f);
    }

    public void GotItem(ItemID itemID)
    {
        this.itemButtonScript.GotItem(itemID);
    }

    public void PlayRandomizeItemAniamtion()
    {
        this.itemButtonScript.PlayRandomizeAnimation();
    }

    public void ShowMountButton()
    {
        this.mountButtonScript.MoveMountButtonIn();
    }

    public void HideMountButton()
    {
        this.mountButtonScript.MoveMountButtonOut();
    }

    public void MakeItemIconShake()
    {
        this.itemButtonScript.DoShakeAnimation();
    }

    public void StopItemIconShake()
    {
        this.itemButtonScript.StopShakeAnimation();
    }

    public void ToggleButtonsUseState(bool isUsable)
    {
        // Returns early when the requested state is already applied, so both buttons are toggled
        // only on a change.
        if (isUsable == this.buttonUseState)
        {
            return;
        }

        this.buttonUseState = isUsable;
        this.mountButtonScript.ToggleButtonUseState(isUsable);
        this.itemButtonScript.ToggleButtonUseState(isUsable);
    }

    public void ToggleHiddenPathButtonState(bool isUsable)
    {
        // Touches only the mount button and leaves buttonUseState unchanged. A later
        // ToggleButtonsUseState with the cached value is therefore skipped even if the mount
        // button was changed here.
        this.mountButtonScript.ToggleButtonUseState(isUsable);
    }

    public void ShowPostRaceUI(int iWinningPos, int iStarCount, int iStarToCoinCount, int iCoin, int iDiamond, int iPoint, int iXP, LeagueID iLeagueID)
    {

        // Race widgets go out, but the minimap is not moved out here; it is shifted left instead.
        this.HideRaceUI();
        this.ShiftMiniMap();

        this.summaryPanelScript.ShowSummaryPanel(iWinningPos, iStarCount, iStarToCoinCount, iCoin, iDiamond, iPoint, iXP, iLeagueID);
        // The home button is activated before MoveIn because HidePostRaceUI deactivates it.
        this.homeButtonScript.gameObject.SetActive(true);
        GHTool.MoveIn(this.homeButtonScript.gameObject);
    }

    public void HidePostRaceUI()
    {
        this.homeButtonScript.gameObject.SetActive(false);
        this.summaryPanelScript.HideSummaryPanel();
        GHTool.MoveOut(this.homeButtonScript.gameObject);
    }

    private void PauseButtonButtonPressedHandler(tk2dButton iButton)
    {
        GHTool.MoveIn(this.pausePanelGO);
        this.pausePanelOut = true;
    }

    private void ResumeButtonButtonPressedHandler(tk2dButton iButton)
    {
        GHTool.MoveOut(this.pausePanelGO);
        this.pausePanelOut = false;
    }

    private void QuitButtonButtonPressedHandler(tk2dButton iButton)
    {
        // Closes the panel and hands control to ClientLogic for the main menu; pausePanelOut is
        // not changed here.
        GHTool.MoveOut(this.pausePanelGO);
        ClientLogic.instance.GoToMainMenu();
    }

	private void UpdateLanguage()
	{
		// Fonts are applied before the texts are replaced. Both labels take localized strings
		// looked up by numeric key.
		FontModel fontModel = FontModel.instance;
		fontModel.SetContinueQuitFont(this.pausePanelQuitText);
		fontModel.SetContinueQuitFont(this.pausePanelResumeText);
		
		this.pausePanelQuitText.Text = LocalizationModel.GetLocalizedString(2);
		this.pausePanelResumeText.Text = LocalizationModel.GetLocalizedString(3);
	}
}
