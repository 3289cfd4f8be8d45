/*
 * Runs the top status bar, showing coins, diamonds, points, league, level and XP, and animates
 * those values when the static PlayerModel delegates report changes. Start subscribes to the model
 * and wires each button to a handler that opens or toggles a panel, and OnDestroy removes the
 * model subscriptions. Level-ups, league changes and some completed objectives go into a first-in,
 * first-out queue of announcements. That queue is emptied only while the client is in the main
 * menu, either as events arrive or when the bar is shown. After a race, a coroutine waits and then
 * adds the race rewards to the model, and the model's delegates then drive the counting text.
 */
using UnityEngine;
using System.Collections;

public class StatusBar : MonoBehaviour
{
	public tk2dButton coinButton;
	public tk2dButton diamondButton;
	public SpriteTextAnimated coinText;
	public SpriteTextAnimated diamondText;
	
	public GameObject topBlackBox;
	public GameObject bottomBlackBox;
	public GameObject blockButtonArea;
	
	public tk2dButton pointButton;
	public LeagueIconScript playerLeagueIcon;
	public SpriteTextAnimated playerPointText;
	
	public GameObject xpGroup;
	public tk2dButton levelButton;
	public tk2dButton attributePanelLevelButton;
	public SpriteText playerLevelText;
	public SpriteTextAnimated playerXPText;
	public SpriteText playerTotalXPRequired;
	public SpriteText playerLevelSlashText;
	public tk2dSprite levelProgressBarSprite;
	
	protected bool playPostRaceAnimation = false;
	
	public tk2dButton accountButton;
	public tk2dButton bankButton;
	public tk2dButton objectiveButton;
	public tk2dButton optionButton;
	
	public tk2dButton homeButtonScript;
	
	public tk2dSprite accountSprite;
	public tk2dSprite bankSprite;
	public tk2dSprite objectiveSprite;
	public tk2dSprite optionSprite;
	public tk2dSprite coinPlusSprite;
	public tk2dSprite diamondPlusSprite;
	
	public GameObject objectiveCompleteIcon;
	
	/// <summary>
	/// First-in, first-out queue of AnnouncementID values. It is created in Awake, so events that
	/// arrive before Start still have a queue. The model handlers, ObjectiveCompleteHandler and
	/// QueueAnAnniuncement fill it, and each ShowAnnouncements call removes one entry.
	/// </summary>
	private Queue queueAnnouncements;
	
	private GameObject bankPanelGO;
	
	/// <summary>
	/// Scale x of the level progress bar sprite when it is full. Progress is a fraction of this
	/// value, so half the needed XP gives 0.5 times 21, which is 10.5.
	/// </summary>
	private float MAX_PROGRSS_BAR_SCALE_X = 21.0f;
	
	/// <summary>
	/// Tints that EnableStatusBarButtons applies to the button sprites: fully opaque when the
	/// buttons are enabled, half alpha when they are disabled.
	/// </summary>
	private Color COLOR_WHITE = new Color(1f,1f,1f,1f);
	private Color COLOR_SEMI_TRANSPARENT = new Color(1f,1f,1f,0.5f);
	
	protected void Awake()
	{
		queueAnnouncements = new Queue();
	}
	
	// Use this for initialization
	protected void Start () 
	{
		// Each button is pointed at the HUD camera from MenuHandler, so MenuHandler.instance must
		// already exist when Start runs.
		Camera ui_camera = MenuHandler.instance.HUDCamera;
		
		coinButton.viewCamera = ui_camera;
		diamondButton.viewCamera = ui_camera;
		pointButton.viewCamera = ui_camera;
		levelButton.viewCamera = ui_camera;
		
		accountButton.viewCamera = ui_camera;
		bankButton.viewCamera = ui_camera;
		objectiveButton.viewCamera = ui_camera;
		optionButton.viewCamera = ui_camera;
		
		homeButtonScript.viewCamera = ui_camera;
		attributePanelLevelButton.viewCamera = ui_camera;
		
		// Static delegates keep a reference to this instance. They are removed in OnDestroy so a
		// destroyed status bar no longer receives model updates.
		PlayerModel.updateCoinDelegate += UpdateCoinHandler;
		PlayerModel.updateDiamondDelegate += UpdateDiamondHandler;
		PlayerModel.updatePointDelegate += UpdatePointHandler;
		PlayerModel.updateXPDelegate += UpdateXPHandler;
		PlayerModel.playerModelSyncedDelegate += PlayerModelSyncedHandler;
		
		ObjectiveInfo.completeObjectiveDelegate += ObjectiveCompleteHandler;
		
		// coinButton, diamondButton and bankButton share BankButtonHandler, and levelButton and
		// attributePanelLevelButton share LevelButtonHandler, so the buttons in each group act the
		// same way.
		accountButton.ButtonPressedEvent += AccountButtonHandler;
		coinButton.ButtonPressedEvent += BankButtonHandler;
		diamondButton.ButtonPressedEvent += BankButtonHandler;
		pointButton.ButtonPressedEvent += PointButtonHandler;
		bankButton.ButtonPressedEvent += BankButtonHandler;
		objectiveButton.ButtonPressedEvent += ObjectiveButtonHandler;
		optionButton.ButtonPressedEvent += OptionButtonHandler;
		levelButton.ButtonPressedEvent += LevelButtonHandler;
		attributePanelLevelButton.ButtonPressedEvent += LevelButtonHandler;
	}
	
	protected void OnDestroy()
	{
		PlayerModel.updateCoinDelegate -= UpdateCoinHandler;
		PlayerModel.updateDiamondDelegate -= UpdateDiamondHandler;
		PlayerModel.updatePointDelegate -= UpdatePointHandler;
		PlayerModel.updateXPDelegate -= UpdateXPHandler;
		PlayerModel.playerModelSyncedDelegate -= PlayerModelSyncedHandler;
		
		ObjectiveInfo.completeObjectiveDelegate -= ObjectiveCompleteHandler;
	}
	
	/// <summary>
	/// Shows the completion badge and starts the pulse by name. The string form is needed because
	/// StopObjectiveAnimation stops the coroutine by the same name, and Unity stops a coroutine by
	/// name only if it was started with a string.
	/// </summary>
	public void StartObjectiveAnimation()
	{
		objectiveCompleteIcon.SetActive(true);
		StartCoroutine("ObjectiveAnimEnum");
	}
	
	/// <summary>
	/// Resets the button scale to 1 because the pulse may be stopped in the middle of a scale step.
	/// </summary>
	public void StopObjectiveAnimation()
	{
		objectiveCompleteIcon.SetActive(false);
		objectiveButton.gameObject.transform.localScale = Vector3.one;
		StopCoroutine("ObjectiveAnimEnum");
	}
	
	/// <summary>
	/// Pulses the objective button until it is stopped. Each oscillation grows to 1.05 over 0.23 s,
	/// shrinks to 0.93 over 0.06 s and returns to 1 over 0.01 s. Three oscillations take 0.9 s, and
	/// with the 0.3 s pause the cycle repeats every 1.2 s.
	/// </summary>
	private IEnumerator ObjectiveAnimEnum()
	{
		Vector3 SCALE_UP = new Vector3(1.05f, 1.05f, 1.05f);
		Vector3 SCALE_DOWN = new Vector3(0.93f, 0.93f, 0.93f);
		Vector3 SCALE_ORIGINAL = new Vector3(1f, 1f, 1f);
		
		float DUR_UP = 0.23f;
		float DUR_DOWN = 0.06f;
		float DUR_ORIGINAL = 0.01f;
		float WAIT_NEXT_OSCIL = 0.3f;
		int OSCIL = 3;
		
		while (true)
		{
			for (int i = 0; i < OSCIL;  i ++)
			{
				GHTool.ScaleTo(objectiveButton.gameObject, SCALE_UP, DUR_UP);
				GHTool.ScaleTo(objectiveButton.gameObject, SCALE_UP, DUR_UP);
				GHTool.ScaleTo(objectiveButton.gameObject, SCALE_UP, DUR_UP);
				yield return new WaitForSeconds(DUR_UP);
				
				GHTool.ScaleTo(objectiveButton.gameObject, SCALE_DOWN, DUR_DOWN);
				GHTool.ScaleTo(objectiveButton.gameObject, SCALE_DOWN, DUR_DOWN);
				GHTool.ScaleTo(objectiveButton.gameObject, SCALE_DOWN, DUR_DOWN);
				yield return new WaitForSeconds(DUR_DOWN);
				
				GHTool.ScaleTo(objectiveButton.gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
				GHTool.ScaleTo(objectiveButton.gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
				GHTool.ScaleTo(objectiveButton.gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
				yield return new WaitForSeconds(DUR_ORIGINAL);
			}
			yield return new WaitForSeconds(WAIT_NEXT_OSCIL);
		}
	}
	
	/// <summary>
	/// Slides the bar and the player info panel in, shows the attribute panel and enables the
	/// buttons. In the main menu it shows every queued announcement. Each ShowAnnouncements call
	/// removes one entry whenever the queue is not empty, so the loop always ends.
	/// </summary>
	public void ShowStatusBar ()
	{
		MenuHandler.instance.attributePanel.gameObject.SetActive (true);
		GHTool.MoveIn(gameObject);
		GHTool.MoveIn(MenuHandler.instance.playerInfoPanel.gameObject);
		
		if (ClientLogic.instance.clientState == ClientState.MainMenu)
		{
			while (queueAnnouncements.Count > 0)
			{
				ShowAnnouncements();
			}
		}
		
		EnableStatusBarButtons(true);
    }

	/// <summary>
	/// Same as ShowStatusBar, except that the attribute panel is hidden and the buttons are dimmed
	/// and disabled.
	/// </summary>
	public void ShowStatusBarInLobby () 
	{ 
		MenuHandler.instance.attributePanel.gameObject.SetActive (false);
		GHTool.MoveIn(gameObject);
		GHTool.MoveIn(MenuHandler.instance.playerInfoPanel.gameObject);
		
		if (ClientLogic.instance.clientState == ClientState.MainMenu)
		{
			while (queueAnnouncements.Count > 0)
			{
				ShowAnnouncements();
			}
		}
		
		EnableStatusBarButtons(false);
    }
	
	/// <summary>
	/// Shows the bar after a race and starts the delayed reward update. HideStatusBar cancels that
	/// update by clearing the flag set here.
	/// </summary>
	public void ShowPostRaceStatusBar (int iCoin, int iDiamond, int iPoint, int iXP)
	{
		GHTool.MoveIn(gameObject);
		GHTool.MoveIn(MenuHandler.instance.playerInfoPanel.gameObject);
		
		
		MenuHandler.instance.attributePanel.gameObject.SetActive(false);
		
		playPostRaceAnimation = true;
		StartCoroutine(PlayPostRaceAnimation(iCoin,iDiamond,iPoint,iXP));
		
		EnableStatusBarButtons(true);
	}
	
	/// <summary>
	/// Clearing playPostRaceAnimation means a PlayPostRaceAnimation still in its delay adds nothing
	/// once the bar is hidden.
	/// </summary>
	public void HideStatusBar ()
	{
		GHTool.MoveOut(gameObject);
		
		GHTool.MoveOut(MenuHandler.instance.playerInfoPanel.gameObject);
		
		MenuHandler.instance.attributePanel.gameObject.SetActive(false);
		
		playPostRaceAnimation = false;
		EnableStatusBarButtons(false);
	}
	
	/// <summary>
	/// Waits 2.2 s, then adds the race rewards to the player model in the order coins, points,
	/// diamonds, XP. It does this only if the client is still in PostRace and the bar was not
	/// hidden in the meantime. The model's update delegates then call this class's handlers, which
	/// animate the texts and may queue announcements.
	/// </summary>
	protected IEnumerator PlayPostRaceAnimation (int iCoin, int iDiamond, int iPoint, int iXP)
	{
		PlayerModel playerModel = GameModel.instance.playerModel;
		
		yield return new WaitForSeconds(2.2f);
		
		if (ClientLogic.instance.clientState != ClientState.PostRace)
		{
			yield break;
		}
		
		if (playPostRaceAnimation == true)
		{
			playerModel.AddCoins(iCoin);
			playerModel.AddPoints(iPoint);
			playerModel.AddDiamonds(iDiamond);
			playerModel.AddXP(iXP);
		}
	}
	
	/// <summary>
	/// Moves the rewards held by the player info panel into the model in steps: XP first, then
	/// points, then coins. Each step takes one chunk from the panel's Reduce method every 0.05 s
	/// with a beep, until the method returns nothing or playPostRaceAnimation is cleared. At the
	/// level cap, XP chunks are still drained but not added. The points loop checks for non-zero
	/// rather than positive, so negative point chunks are applied too.
	/// </summary>
	protected IEnumerator PlayPostRaceAnimation2 ()
	{
		playPostRaceAnimation = true;
		
		yield return new WaitForSeconds(3f);
		
		float reduction = MenuHandler.instance.playerInfoPanel.ReduceXP();
		
		while (reduction > 0 && playPostRaceAnimation == true)
		{
			if (GameModel.instance.playerModel.level < PlayerModel.GetMaxLevelCap())
			{
				GameModel.instance.playerModel.AddXP((int)reduction);
			}
			
			SoundManager.instance.PlaySound(SoundEnum.Beep2Sound);
			
			yield return new WaitForSeconds(0.05f);
			
			reduction = MenuHandler.instance.playerInfoPanel.ReduceXP();
		}
		
		yield return new WaitForSeconds(0.3f);
		
		reduction = MenuHandler.instance.playerInfoPanel.ReducePoints();
		while (reduction != 0 && playPostRaceAnimation == true)
		{
			GameModel.instance.playerModel.AddPoints((int)reduction);
			
			SoundManager.instance.PlaySound(SoundEnum.Beep2Sound);
			
			yield return new WaitForSeconds(0.05f);
			
			reduction = MenuHandler.instance.playerInfoPanel.ReducePoints();
		}
		
		yield return new WaitForSeconds(0.3f);
		
		reduction = MenuHandler.instance.playerInfoPanel.ReduceCoins();
		while (reduction > 0 && playPostRaceAnimation == true)
		{
			GameModel.instance.playerModel.AddCoins((int)reduction);
			
			SoundManager.instance.PlaySound(SoundEnum.Beep2Sound);
			
			yield return new WaitForSeconds(0.05f);
			
			reduction = MenuHandler.instance.playerInfoPanel.ReduceCoins();
		}
		
		// The flag is still set here only when all three transfers ran to the end, so the skip
		// handler on the race HUD home button is no longer needed.
		if (playPostRaceAnimation == true)
		{
			MenuHandler.instance.raceHud.homeButtonScript.homeButton.ButtonDownEvent -= FinishPostRaceAnimation;
		}
	}
	
	/// <summary>
	/// Skips the stepped transfer. Clearing the flag ends the PlayPostRaceAnimation2 loops at their
	/// next check. This method then moves all remaining coins, points and XP at once, slides each
	/// tab out and unsubscribes itself from the button that called it.
	/// </summary>
	public void FinishPostRaceAnimation(tk2dButton sender)
	{
		playPostRaceAnimation = false;
		
		float reductionDump = 0;
		
		reductionDump = MenuHandler.instance.playerInfoPanel.ReduceCoins();
		while(reductionDump > 0)
		{
			GameModel.instance.playerModel.AddCoins((int)reductionDump);
			
			reductionDump = MenuHandler.instance.playerInfoPanel.ReduceCoins();
		}
		MenuHandler.instance.playerInfoPanel.SlideOutCoinTab();
		
		
		reductionDump = MenuHandler.instance.playerInfoPanel.ReducePoints();
		while(reductionDump != 0)
		{
			GameModel.instance.playerModel.AddPoints((int)reductionDump);
			
			reductionDump = MenuHandler.instance.playerInfoPanel.ReducePoints();
		}
		MenuHandler.instance.playerInfoPanel.SlideOutPointsTab();
		
		
		reductionDump = MenuHandler.instance.playerInfoPanel.ReduceXP();
		while(reductionDump > 0)
		{
			if (GameModel.instance.playerModel.level < PlayerModel.GetMaxLevelCap())
			{
				GameModel.instance.playerModel.AddXP((int)reductionDump);
			}
			
			reductionDump = MenuHandler.instance.playerInfoPanel.ReduceXP();
		}
		MenuHandler.instance.playerInfoPanel.SlideOutXPTab();
		
		
		sender.ButtonDownEvent -= FinishPostRaceAnimation;
	}
	
	/// <summary>
	/// Sets every display straight from the model, without animation, and runs when the model
	/// reports a sync. At or above the level cap the XP numbers are blanked and the bar is full.
	/// Otherwise, 150 of 300 XP gives 0.5, times 21, a bar scale of 10.5, and ratios above 1 are
	/// clamped to full.
	/// </summary>
	void RefreshStatusBar() 
	{
		PlayerModel playerModel = GameModel.instance.playerModel;
		
		coinText.Text = playerModel.coins.ToString();
		diamondText.Text = playerModel.diamonds.ToString();
		playerPointText.Text = playerModel.points.ToString();
		playerLevelText.Text = "Lv." + playerModel.level;
		playerLeagueIcon.UpdateIcon(playerModel.league);
		
		if (playerModel.level >= PlayerModel.GetMaxLevelCap())
		{
			playerXPText.Text = string.Empty;
			playerTotalXPRequired.Text = string.Empty;
			
			// Full level progress bar
			levelProgressBarSprite.scale = new Vector3(MAX_PROGRSS_BAR_SCALE_X, levelProgressBarSprite.scale.y, levelProgressBarSprite.scale.z);
		}
		else
		{
			float progressBarValue = (float)playerModel.xp / (float)playerModel.totalXPRequired;
			if (progressBarValue > 1.0f)
				progressBarValue = 1.0f;
			Vector3 progressBarScale = new Vector3(progressBarValue * MAX_PROGRSS_BAR_SCALE_X , levelProgressBarSprite.scale.y, levelProgressBarSprite.scale.z);
			levelProgressBarSprite.scale = progressBarScale;
			
			playerXPText.Text = playerModel.xp.ToString();
			playerTotalXPRequired.Text = playerModel.totalXPRequired.ToString();
		}
	}

	/// <summary>
	/// Removes and shows exactly one announcement. If the queue is empty it logs an error and does
	/// nothing, and an ID with no matching branch is removed without being shown.
	/// </summary>
	void ShowAnnouncements ()
	{
		if (queueAnnouncements == null || queueAnnouncements.Count <= 0)
		{
			Debug.LogError("GH: queue is null or has 0 elements");
			return;
		}

		object objAnnouncement = queueAnnouncements.Dequeue();
		
		if (objAnnouncement == null)
		{
			Debug.LogError("GH: Announcements.Dequeue is null");
			return;
		}
		
		AnnouncementID announcement = (AnnouncementID) (int) objAnnouncement;
		PlayerModel playerModel = GameModel.instance.playerModel;
		
		if (announcement == AnnouncementID.LeagueUp)
		{
			MonoBehaviour.print("show League UP panel");
			MenuHandler.CreateLeagueUpPanel(true,playerModel.league);
			
			// A league-up that reaches Bronze2 also starts downloading all stage bundles.
			if (playerModel.league == LeagueID.Bronze2)
			{
				BundleHandler.instance.DownloadAllStageBundles();
			}	
		} 
		else 
		if (announcement == AnnouncementID.LevelUp)
		{
			MonoBehaviour.print("show Level UP panel");
			MenuHandler.CreateLevelUpPanel(playerModel.level);
		} 
		else
		if (announcement == AnnouncementID.LeagueDown)
		{
			MonoBehaviour.print("show League DOWN panel");
			MenuHandler.CreateLeagueUpPanel(false,playerModel.league);
		}
		else
		if (announcement == AnnouncementID.LeagueTutorial) 
		{
			MenuHandler.ShowLeagueTutorial();
		}
		else
		if (announcement == AnnouncementID.ItemInfoTutorial) 
		{
			MenuHandler.ShowItemInfoTutorial();
		}
		else
		if (announcement == AnnouncementID.CompletedObjective)
		{
			StartObjectiveAnimation();
		}
		
	}
	
	/// <summary>
	/// Only queues the announcement; it is shown the next time the queue is emptied in the main
	/// menu.
	/// </summary>
	public void QueueAnAnniuncement(AnnouncementID iAnnouncement)
	{
		queueAnnouncements.Enqueue(iAnnouncement);
	}

	/// <summary>
	/// Returns the queue itself, not a copy, so callers see the pending announcements and can
	/// change them.
	/// </summary>
	public Queue GetAnnouncementQueue()
	{
		return queueAnnouncements;
	}

	/// <summary>
	/// Enabled means opaque sprites and blockButtonArea inactive; disabled means half-alpha sprites
	/// and blockButtonArea active.
	/// </summary>
	private void EnableStatusBarButtons (bool iEnable)
	{
			
		Color COLOR = COLOR_WHITE;
		if (!iEnable)
		{
			COLOR = COLOR_SEMI_TRANSPARENT;
		}
		
		accountSprite.color = COLOR;
		bankSprite.color = COLOR;
		objectiveSprite.color = COLOR;
		optionSprite.color = COLOR;
		coinPlusSprite.color = COLOR;
		diamondPlusSprite.color = COLOR;
		
		blockButtonArea.SetActive(!iEnable);
	}
	
	// Event Handler
	private void PlayerModelSyncedHandler (bool iIsFirstLogin)
	{
		// A model sync, whether or not it is the first login, redraws the whole bar from the
		// current values.
		RefreshStatusBar();
	}
	
	/// <summary>
	/// The coin and diamond handlers pass the old amount and the amount to add to the animated
	/// text, which counts between the two.
	/// </summary>
	private void UpdateCoinHandler (float iCurrentAmount, float iAmountToBeAdded)
	{
		coinText.UpdateText(iCurrentAmount, iAmountToBeAdded);
	}
	
	private void UpdateDiamondHandler (float iCurrentAmount, float iAmountToBeAdded)
	{
		diamondText.UpdateText(iCurrentAmount, iAmountToBeAdded);
	}
		
	/// <summary>
	/// iHasLeagueUp is 1 for a promotion and -1 for a demotion, and any non-zero value updates the
	/// icon. In the main menu one announcement is shown right away: the oldest in the queue, which
	/// may not be the one just added.
	/// </summary>
	private void UpdatePointHandler (int iCurrentAmount, int iAmountToBeAdded, int iHasLeagueUp, LeagueID iNewLeague)
	{
		playerPointText.UpdateText(iCurrentAmount, iAmountToBeAdded);
	
		if (iHasLeagueUp != 0)
		{
			playerLeagueIcon.UpdateIcon(iNewLeague);
			
			if (iHasLeagueUp == 1)
			{
				queueAnnouncements.Enqueue(AnnouncementID.LeagueUp);
			}
			else if (iHasLeagueUp == -1)
			{
				queueAnnouncements.Enqueue(AnnouncementID.LeagueDown);
			}
			
			if (ClientLogic.instance.clientState == ClientState.MainMenu)
				ShowAnnouncements();
		}
	}
	
	private void UpdateXPHandler (float iCurrentAmount, float iAmountToBeAdded, bool iHasLevelUp, int iNewLevel, int iTotalXPRequired, int iDiamondsToLevel)
	{
		if (playerXPText.gameObject.activeInHierarchy == true)
		{
			playerXPText.UpdateText(iCurrentAmount, iAmountToBeAdded);
		}
		
		// The bar follows the current amount over the total passed with the event, so 450 of 600
		// gives 0.75 times 21, a scale of 15.75, and ratios above 1 are clamped to full.
		float progressBarValue = (iCurrentAmount) / iTotalXPRequired;
		if (progressBarValue > 1.0f)
			progressBarValue = 1.0f;
		Vector3 progressBarScale = new Vector3(progressBarValue * MAX_PROGRSS_BAR_SCALE_X , levelProgressBarSprite.scale.y, levelProgressBarSprite.scale.z);
		levelProgressBarSprite.scale = progressBarScale;

		// A level-up to level 1 still moves the bar, but it changes no level text and queues no
		// announcement.
		if (iHasLevelUp && iNewLevel != 1)
		{
			playerTotalXPRequired.Text = iTotalXPRequired.ToString();
			playerLevelText.Text = "Lv." + iNewLevel;
			
			queueAnnouncements.Enqueue(AnnouncementID.LevelUp);
			
			// Max level achived, display the Max level text
			if (GameModel.instance.playerModel.level >= PlayerModel.GetMaxLevelCap())
			{
				MonoBehaviour.print("Max leveL");
				playerXPText.Text = string.Empty;
				playerLevelSlashText.Text = LocalizationModel.GetLocalizedString("MAX LEVEL");
				playerTotalXPRequired.Text = string.Empty;
				
				// Full level progress bar
				progressBarScale = new Vector3(1f * MAX_PROGRSS_BAR_SCALE_X , levelProgressBarSprite.scale.y, levelProgressBarSprite.scale.z);
				levelProgressBarSprite.scale = progressBarScale;
			}
			
			if (ClientLogic.instance.clientState == ClientState.MainMenu)
				ShowAnnouncements();
		}
		
	}
	
	/// <summary>
	/// Objective11 and Objective20 queue tutorials without showing them; this handler ignores every
	/// other objective.
	/// </summary>
	private void ObjectiveCompleteHandler (ObjectiveID iObjectiveID)
	{
		if (iObjectiveID == ObjectiveID.Objective11)
		{
			queueAnnouncements.Enqueue(AnnouncementID.LeagueTutorial);
		}
		else if (iObjectiveID == ObjectiveID.Objective20)
		{
			queueAnnouncements.Enqueue(AnnouncementID.ItemInfoTutorial);
		}
	}
	
	// Button Event Handler
	private void AccountButtonHandler (tk2dButton iButton)
	{
		AccountLoginModel.instance.ShowAccountPanel();
	}
	
	/// <summary>
	/// Each press creates a new bank panel under MenuHandler, centred, with a local z 10 units
	/// lower than this bar's. If the prefab is missing, it only logs a warning.
	/// </summary>
	private void BankButtonHandler (tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		if (MenuHandler.instance.prefabBankPanel != null)
		{
			GameObject createdPrefab = Instantiate (MenuHandler.instance.prefabBankPanel) as GameObject;
			
			createdPrefab.transform.parent = MenuHandler.instance.gameObject.transform;
			
			createdPrefab.transform.localPosition = new Vector3(0f, 0f, this.transform.localPosition.z - 10f);
		}
		else
		{
			Debug.LogWarning ("MenuHandler.prefabBankPanel is NULL! Go link it");
		}
	}
	
	private void PointButtonHandler (tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		MenuHandler.CreateLeagueInfoPanel();
	}
	
	private void ObjectiveButtonHandler (tk2dButton iButton)
	{
		// Opening the objectives panel also stops the completion pulse. The panel is placed with a
		// local z 2 units lower than this bar's.
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		StopObjectiveAnimation();
		
		if (MenuHandler.instance.prefabObjectivePanel != null)
		{
			GameObject createdPrefab = Instantiate (MenuHandler.instance.prefabObjectivePanel) as GameObject;
			
			createdPrefab.transform.parent = MenuHandler.instance.gameObject.transform;
			
			createdPrefab.transform.localPosition = new Vector3(0f, 0f, this.transform.localPosition.z - 2f);
		}
		else
		{
			Debug.LogWarning ("MenuHandler.prefabObjctivePanel is NULL! Go link it");
		}
	}
	
	private void OptionButtonHandler (tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		// Uses the same creation pattern as the objective panel, but stops no animation.
		if (MenuHandler.instance.prefabOptionPanel != null)
		{
			GameObject createdPrefab = Instantiate (MenuHandler.instance.prefabOptionPanel) as GameObject;
			
			createdPrefab.transform.parent = MenuHandler.instance.gameObject.transform;
			
			createdPrefab.transform.localPosition = new Vector3(0f, 0f, this.transform.localPosition.z - 2f);
		}
		else
		{
			Debug.LogWarning ("MenuHandler.prefabOptionPanel is NULL! Go link it");
		}
	}

	private void LevelButtonHandler (tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		// Both level buttons toggle the attribute panel open or closed, depending on its current
		// state.
		if(MenuHandler.instance.attributePanel.isAttributePanelOpened)
			MenuHandler.instance.attributePanel.HideAttributePanel();
		else
			MenuHandler.instance.attributePanel.ShowAttributePanel();
				
	}
}
