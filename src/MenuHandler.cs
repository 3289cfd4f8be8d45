/*
 * Sets up the HUD camera, switches between the race HUD and main menu views, and offers static
 * factories that build pop-up panels from prefabs assigned in the inspector. Awake stores the
 * component in a static field that the factories read through instance, so they depend on this
 * component having awoken. Each panel made through CreatePanel is parented under the handler and
 * given a depth from its place in a shared static list, which is compacted once it grows past a
 * threshold. Most factories then set fonts, texts and button delegates on the panel's PanelScript
 * and return it to the caller. Tutorial markers bypass that list and are instantiated at world
 * positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuHandler : MonoBehaviour
{
    public Camera HUDCamera;
    public RaceHUD raceHud;
    public MainMenu mainMenu;
    public StatusBar statusBar;
    public PlayerInfoPanelScript playerInfoPanel;
    public AttributePanel attributePanel;

    public GameObject blackBoxTop;
    public GameObject blackBoxBottom;
    public GameObject fundingPanelPrefab;
    public GameObject alertPanelPrefab;
    public GameObject resetPointsPanelPrefab;
    public GameObject confirmationPanelPrefab;
    public GameObject prefabLeagueUpPanel;
    public GameObject prefabLevelUpPanel;
    public GameObject prefabOptionPanel;
    public GameObject prefabObjectivePanel;
    public GameObject prefabBankPanel;
    public GameObject prefabExitPanel;
    public GameObject prefabPlayerDataPanel;
    public GameObject prefabTutorial;
    public GameObject prefabDownloadStagePanel;
    public GameObject prefabItemInfoPanel;
    public GameObject prefabLeagueInfoPanel;
    public GameObject prefabLeagueTutorial;
    public GameObject prefabItemInfoTutorial;
    public GameObject prefabMountTutorialFinger;

    /// <summary>
    /// Set in Awake. Some factories return null while it is unset, and others read it without a
    /// check.
    /// </summary>
    private static MenuHandler sharedInstance = null;

    /// <summary>
    /// Once the list holds more than this many entries, CreatePanel drops destroyed entries and
    /// respaces the depths.
    /// </summary>
    private const int PANEL_REMOVE_THRESHOLD = 12;
    /// <summary>
    /// Holds every panel made by CreatePanel, in creation order. Destroyed panels stay as entries
    /// that compare equal to null until the next compaction. Because the list is static, it is not
    /// reset when a new handler awakes.
    /// </summary>
    private static List<GameObject> allPanels = new List<GameObject>();

    public static MenuHandler instance
    {
        get { return sharedInstance; }
    }

    /// <summary>
    /// Only SwitchView assigns it, so it stays null until Awake makes the first call.
    /// </summary>
    public MenuView currentWindow { get; private set; }

    private void Awake()
    {
        // Set first so the static factories can reach this handler once Awake has run.
        sharedInstance = this;
        // The main menu is initialised here. currentWindow is still null, so nothing is hidden
        // first.
        SwitchView(MenuViewID.MainMenu);

        // Picks one of three camera setups. The iPad branch uses a fixed size and moves menu
        // parts, screens narrower than the minimum ratio get a larger size and the black boxes,
        // and all others use size 10.
        if (GameModel.IsIPad())
        {
            HUDCamera.orthographicSize = 13.333334f;
            MakeIPadLayout();
        }
        else if (HUDCamera.aspect < GHConst.MIN_ASPECT_RATIO)
        {
            // Orthographic size is half the visible height, so visible width is size × aspect × 2.
            // Scaling by minimum ÷ aspect keeps the width equal to what the old size showed at the
            // minimum ratio. For example, with a minimum of 1.5, an aspect of 1.25 and a size of
            // 10, the size becomes 12: width stays 30 and height grows from 20 to 24.
            HUDCamera.orthographicSize *= GHConst.MIN_ASPECT_RATIO / HUDCamera.aspect;

            // Only this narrow-screen branch passes the black boxes to GHTool.MoveIn.
            GHTool.MoveIn(blackBoxTop);
            GHTool.MoveIn(blackBoxBottom);
        }
        else
        {
            HUDCamera.orthographicSize = 10f;
        }
    }

    /// <summary>
    /// Runs after Awake, so the main menu initialised there is hidden again before the first frame.
    /// </summary>
    private void Start()
    {
        // make the main menu disappear
        mainMenu.HideMainMenu();
    }

    /// <summary>
    /// Hides the current view, then initialises and records the view for the given ID. Only RaceHUD
    /// and MainMenu are handled, so any other ID hides the current view but leaves currentWindow
    /// pointing at it, and that hidden view is returned.
    /// </summary>
    public MenuView SwitchView(MenuViewID iWindow)
    {
        if (currentWindow != null)
        {
            // Skipped while no view has been set, as on the first call from Awake.
            HidePreviosUI();
        }

        if (iWindow == MenuViewID.RaceHUD)
        {
            raceHud.InitWindow();
            currentWindow = raceHud;
        }
        if (iWindow == MenuViewID.MainMenu)
        {
            mainMenu.InitWindow();
            currentWindow = mainMenu;
        }

        return currentWindow;
    }

    /// <summary>
    /// Forwards to the active view. It needs Awake to have run, because currentWindow is null
    /// before that.
    /// </summary>
    public void ResetUI()
    {
        currentWindow.ResetUI();
    }

    /// <summary>
    /// SwitchView also calls this before every switch.
    /// </summary>
    public void HidePreviosUI()
    {
        currentWindow.HideUI();
    }

    /// <summary>
    /// Places the panel at the handler's local origin in x and y.
    /// </summary>
    public static GameObject CreatePanel(GameObject iPanelPrefab)
    {
        return CreatePanel(iPanelPrefab, Vector2.zero);
    }

    /// <summary>
    /// Instantiates the prefab under the handler and sets its depth to MAIN_MENU_PANEL_Z minus 4
    /// for each entry already listed. For example, with three entries listed, the new panel gets
    /// MAIN_MENU_PANEL_Z - 12. Destroyed panels keep counting until compaction, so depths keep
    /// falling until the threshold is passed.
    /// </summary>
    public static GameObject CreatePanel(GameObject iPanelPrefab, Vector2 iPosition)
    {
        GameObject newPanel = Instantiate(iPanelPrefab) as GameObject;
        newPanel.transform.parent = instance.transform;
        // Count is read before the Add below, so the first panel gets exactly MAIN_MENU_PANEL_Z.
        newPanel.transform.localPosition = new Vector3(iPosition.x, iPosition.y, GHConst.MAIN_MENU_PANEL_Z - (allPanels.Count * 4f));

        allPanels.Add(newPanel);
        // Runs on the add that brings the list to 13 entries, and on every later add while 13 or
        // more entries remain after earlier removals.
        if (allPanels.Count > PANEL_REMOVE_THRESHOLD)
        {
            // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
            // The == null test also catches panels Unity has already destroyed.
            for (int i = allPanels.Count - 1; i >= 0; i--)
            {
                if (allPanels[i] == null)
                {
                    allPanels.RemoveAt(i);
                }
            }

            // Respaces the surviving panels by their new index, oldest first. For example, if only
            // 2 of 13 entries are live, they get MAIN_MENU_PANEL_Z and MAIN_MENU_PANEL_Z - 4, and
            // the new panel is among them.
            for (int i = 0; i < allPanels.Count; i++)
            {
                Vector3 temp = allPanels[i].transform.localPosition;
                temp.z = GHConst.MAIN_MENU_PANEL_Z - (i * 4f);
                allPanels[i].transform.localPosition = temp;
            }
        }

        return newPanel;
    }

    /// <summary>
    /// Needs instance to be set, because it reads the prefab through it directly. It places the
    /// panel at the origin and passes all four arguments to InitFundingPanel.
    /// </summary>
    public static FundingPanelScript CreateFundingPanel(bool iIsCoins, int iAmountNeeded, IAPConvertType iIAPConvertType, string iIAPConvertTypeNote)
    {
        GameObject fundingPanelGO = CreatePanel(instance.fundingPanelPrefab, new Vector2(0f, 0f));
        FundingPanelScript fundingPanelScript = fundingPanelGO.GetComponent<FundingPanelScript>();

        fundingPanelScript.InitFundingPanel(iIsCoins, iAmountNeeded, iIAPConvertType, iIAPConvertTypeNote);
        return fundingPanelGO.GetComponent<FundingPanelScript>();
    }

    //some message need to give reward every reboot.
    public static PanelScript CreateRewardPanelScript(string iRewardType, string iSeasonNum, string iPoints, LeagueID iLeagueID, string iDiamondReward)
    {
        // Returns null instead of building a panel when no handler has awoken.
        if (instance == null)
        {
            return null;
        }

        GameObject resetPointsPanelGO = CreatePanel(instance.resetPointsPanelPrefab, Vector2.zero);
        ResetPointPanelScript resetPointPanelScript = resetPointsPanelGO.GetComponent<ResetPointPanelScript>();
        resetPointPanelScript.Init(iSeasonNum, iPoints, iLeagueID, iDiamondReward);

        // The yes and close buttons both report the message as read with the same reward type, so
        // either way of leaving the panel counts.
        resetPointPanelScript.yesButtonDelegate += delegate(PanelScript iPanelScript)
        {
            //if the player close this panel. that mean he already read this message.
            WebModel.instance.RewardMessageRead(iRewardType, null, null, null);
        };

        resetPointPanelScript.closeButtonDelegate += delegate(PanelScript iPanelScript)
        {
            //if the player close this panel. that mean he already read this message.
            WebModel.instance.RewardMessageRead(iRewardType, null, null, null);
        };

        // Runs as soon as the panel is built, not when it is dismissed.
        GameModel.instance.playerModel.SyncPlayerModel();
        return resetPointPanelScript;
    }

    /// <summary>
    /// String overloads use the text as given, while int overloads look each value up with
    /// LocalizationModel.GetLocalizedString.
    /// </summary>
    public static PanelScript CreateAlertPanel(string iTitle, string iDescription)
    {
        return CreateAlertPanel(null, null, iTitle, iDescription);
    }

    public static PanelScript CreateAlertPanel(int iTitle, int iDescription)
    {
        return CreateAlertPanel(null, null, iTitle, iDescription);
    }

    /// <summary>
    /// The inner result is used without a null check, so this overload needs instance to be set.
    /// </summary>
    public static PanelScript CreateAlertPanel(string iTitle, string iDescription, Vector2 iPanelSize)
    {
        PanelScript panelScript = CreateAlertPanel(null, null, iTitle, iDescription);

        panelScript.SetPanelSize(iPanelSize);

        return panelScript;
    }

    /// <summary>
    /// Same as the string-and-size overload, but with localized title and description; it also
    /// needs instance.
    /// </summary>
    public static PanelScript CreateAlertPanel(int iTitle, int iDescription, Vector2 iPanelSize)
    {
        PanelScript panelScript = CreateAlertPanel(null, null, iTitle, iDescription);
        panelScript.SetPanelSize(iPanelSize);
        return panelScript;
    }

    public static PanelScript CreateAlertPanel(PanelScript.YesButtonDelegate iYesButtonDelegate, string iTitle, string iDescription)
    {
        return CreateAlertPanel(iYesButtonDelegate, null, iTitle, iDescription);
    }

    /// <summary>
    /// Builds the panel, sets the default font on the button, title and description, then sets the
    /// texts. Null delegates may be passed, since adding null to a delegate leaves it unchanged.
    /// </summary>
    public static PanelScript CreateAlertPanel(PanelScript.YesButtonDelegate iYesButtonDelegate, PanelScript.CloseButtonDelegate iCloseButtonDelegate, string iTitle, string iDescription)
    {
        if (instance == null)
        {
            return null;
        }

        GameObject panelGO = CreatePanel(instance.alertPanelPrefab, Vector2.zero);
        PanelScript panelScript = panelGO.GetComponent<PanelScript>();

        FontModel fontModel = FontModel.instance;
        fontModel.SetDefaultMyraidFont(panelScript.yesButtonText);
        fontModel.SetDefaultMyraidFont(panelScript.title);
        fontModel.SetDefaultMyraidFont(panelScript.description);

        panelScript.SetTitle(iTitle);
        panelScript.SetDescription(iDescription);
        panelScript.yesButtonDelegate += iYesButtonDelegate;
        panelScript.closeButtonDelegate += iCloseButtonDelegate;
        // The button label is a fixed string here, while the int overload localizes it.
        panelScript.yesButtonText.Text = "OKAY";

        return panelScript;
    }

    /// <summary>
    /// Same flow as the string overload, except the delegates are attached before the texts and all
    /// three texts come from LocalizationModel.
    /// </summary>
    public static PanelScript CreateAlertPanel(PanelScript.YesButtonDelegate iYesButtonDelegate, PanelScript.CloseButtonDelegate iCloseButtonDelegate, int iTitle, int iDescription)
    {
        if (instance == null)
        {
            return null;
        }

        GameObject panelGO = CreatePanel(instance.alertPanelPrefab, Vector2.zero);
        PanelScript panelScript = panelGO.GetComponent<PanelScript>();

        panelScript.yesButtonDelegate += iYesButtonDelegate;
        panelScript.closeButtonDelegate += iCloseButtonDelegate;

        FontModel fontModel = FontModel.instance;
        fontModel.SetDefaultMyraidFont(panelScript.yesButtonText);
        fontModel.SetDefaultMyraidFont(panelScript.title);
        fontModel.SetDefaultMyraidFont(panelScript.description);

        panelScript.yesButtonText.Text = LocalizationModel.GetLocalizedString(12);
        panelScript.SetTitle(LocalizationModel.GetLocalizedString(iTitle));
        panelScript.SetDescription(LocalizationModel.GetLocalizedString(iDescription));

        return panelScript;
    }

    /// <summary>
    /// The yes, no and close delegates are attached as given, and null ones leave the panel's
    /// delegates unchanged.
    /// </summary>
    public static PanelScript CreateConfirmationPanel(PanelScript.YesButtonDelegate iYesButtonDelegate,
        PanelScript.NoButtonDelegate iNoButtonDelegate,
        PanelScript.CloseButtonDelegate iCloseButtonDelegate,
        string iTitle, string iDescription)
    {
        if (instance == null)
        {
            return null;
        }

        GameObject panelGO = CreatePanel(instance.confirmationPanelPrefab, Vector2.zero);
        PanelScript panelScript = panelGO.GetComponent<PanelScript>();

        FontModel fontModel = FontModel.instance;
        fontModel.SetDefaultMyraidFont(panelScript.title);
        fontModel.SetDefaultMyraidFont(panelScript.description);
        panelScript.SetTitle(iTitle);
        panelScript.SetDescription(iDescription);

        panelScript.yesButtonDelegate += iYesButtonDelegate;
        panelScript.noButtonDelegate += iNoButtonDelegate;
        panelScript.closeButtonDelegate += iCloseButtonDelegate;

        // Button labels are set only when the prefab has those text fields. The int overload below
        // sets them without this check.
        if (panelScript.yesButtonText != null)
        {
            fontModel.SetDefaultMyraidFont(panelScript.yesButtonText);
            panelScript.yesButtonText.Text = LocalizationModel.GetLocalizedString(48);
        }
        if (panelScript.noButtonText != null)
        {
            fontModel.SetDefaultMyraidFont(panelScript.noButtonText);
            panelScript.noButtonText.Text = LocalizationModel.GetLocalizedString(49);
        }

        return panelScript;
    }

    /// <summary>
    /// Expects the confirmation prefab to have both button texts, because it sets fonts and labels
    /// on them directly.
    /// </summary>
    public static PanelScript CreateConfirmationPanel(PanelScript.YesButtonDelegate iYesButtonDelegate,
        PanelScript.NoButtonDelegate iNoButtonDelegate,
        PanelScript.CloseButtonDelegate iCloseButtonDelegate,
        int iTitle, int iDescription)
    {
        if (instance == null)
        {
            return null;
        }

        GameObject panelGO = CreatePanel(instance.confirmationPanelPrefab, Vector2.zero);
        PanelScript panelScript = panelGO.GetComponent<PanelScript>();

        panelScript.yesButtonDelegate += iYesButtonDelegate;
        panelScript.noButtonDelegate += iNoButtonDelegate;
        panelScript.closeButtonDelegate += iCloseButtonDelegate;

        FontModel fontModel = FontModel.instance;
        fontModel.SetDefaultMyraidFont(panelScript.yesButtonText);
        fontModel.SetDefaultMyraidFont(panelScript.noButtonText);
        fontModel.SetDefaultMyraidFont(panelScript.title);
        fontModel.SetDefaultMyraidFont(panelScript.description);

        panelScript.yesButtonText.Text = LocalizationModel.GetLocalizedString(48);
        panelScript.noButtonText.Text = LocalizationModel.GetLocalizedString(49);
        panelScript.SetTitle(LocalizationModel.GetLocalizedString(iTitle));
        panelScript.SetDescription(LocalizationModel.GetLocalizedString(iDescription));

        return panelScript;
    }

    /// <summary>
    /// Built as a string alert from two localized strings. Both destroy flags are then cleared, the
    /// small close button is hidden, and the yes label is set again through SetYesButtonText.
    /// </summary>
    public static PanelScript CreateDisconnectedPanel(PanelScript.YesButtonDelegate iYesButtonDelegate)
    {
        PanelScript panelScript = CreateAlertPanel(iYesButtonDelegate, null, LocalizationModel.GetLocalizedString(158), LocalizationModel.GetLocalizedString(159));
        panelScript.pressButtonDestroyPanel = false;
        panelScript.smallCloseButtonNeedToDestroyPanel = false;
        panelScript.smallCloseButton.gameObject.SetActive(false);
        panelScript.SetYesButtonText(LocalizationModel.GetLocalizedString(12));
        return panelScript;
    }

    /// <summary>
    /// LeagueUpPanelScript initialises the panel, and the PanelScript found on the same object is
    /// returned.
    /// </summary>
    public static PanelScript CreateLeagueUpPanel(bool iGoingUp, LeagueID iLeagueID)
    {
        GameObject panelGO = CreatePanel(instance.prefabLeagueUpPanel, Vector2.zero);
        LeagueUpPanelScript leagueUpPanelScript = panelGO.GetComponent<LeagueUpPanelScript>();
        leagueUpPanelScript.InitPanel(iGoingUp, iLeagueID);

        PanelScript panelScript = panelGO.GetComponent<PanelScript>();

        return panelScript;
    }

    /// <summary>
    /// Returns null when no download prefab is assigned.
    /// </summary>
    public static PanelScript CreateDownloadStagePanel()
    {
        if (instance.prefabDownloadStagePanel == null)
        {
            return null;
        }
        GameObject panelGO = CreatePanel(instance.prefabDownloadStagePanel, Vector2.zero);
        PanelScript panelScript = panelGO.GetComponent<PanelScript>();

        panelScript.SetTitle("Downloading new stages");
        // The description starts as a zero percentage.
        panelScript.SetDescription("0.00%");

        // Unparenting after CreatePanel makes the local position a world position. The panel stays
        // in allPanels, and its position is then taken from GHTool.GetBakedPosition.
        panelGO.transform.parent = null;
        Vector3 bakedPos = GHTool.GetBakedPosition(panelGO, false);
        panelGO.transform.localPosition = bakedPos;
        GHTool.MoveIn(panelGO);

        return panelScript;
    }

    /// <summary>
    /// Same setup as CreateExitPanel, but returns the GameObject instead of its PanelScript.
    /// </summary>
    public static GameObject CreateExitPanelGO()
    {
        GameObject panelGO = CreatePanel(instance.prefabExitPanel, Vector2.zero);
        PanelScript panelScript = panelGO.GetComponent<PanelScript>();

        FontModel fontModel = FontModel.instance;
        fontModel.SetDefaultMyraidFont(panelScript.title);
        fontModel.SetDefaultMyraidFont(panelScript.description);
        fontModel.SetDefaultMyraidFont(panelScript.yesButtonText);
        fontModel.SetDefaultMyraidFont(panelScript.noButtonText);

        // The title is a localized string with a question mark appended.
        panelScript.SetTitle(LocalizationModel.GetLocalizedString(2) + "?");
        panelScript.SetDescription(LocalizationModel.GetLocalizedString(47));
        panelScript.yesButtonText.Text = LocalizationModel.GetLocalizedString(48);
        panelScript.noButtonText.Text = LocalizationModel.GetLocalizedString(49);

        return panelGO;
    }

    /// <summary>
    /// Sets no delegates, so any button handling must be attached to the returned script.
    /// </summary>
    public static PanelScript CreateExitPanel()
    {
        GameObject panelGO = CreatePanel(instance.prefabExitPanel, Vector2.zero);
        PanelScript panelScript = panelGO.GetComponent<PanelScript>();

        FontModel fontModel = FontModel.instance;
        fontModel.SetDefaultMyraidFont(panelScript.title);
        fontModel.SetDefaultMyraidFont(panelScript.description);
        fontModel.SetDefaultMyraidFont(panelScript.yesButtonText);
        fontModel.SetDefaultMyraidFont(panelScript.noButtonText);

        panelScript.SetTitle(LocalizationModel.GetLocalizedString(2) + "?");
        panelScript.SetDescription(LocalizationModel.GetLocalizedString(47));
        panelScript.yesButtonText.Text = LocalizationModel.GetLocalizedString(48);
        panelScript.noButtonText.Text = LocalizationModel.GetLocalizedString(49);

        return panelScript;
    }

    /// <summary>
    /// LevelUpPanelScript does the level-specific setup, and the generic PanelScript is returned.
    /// </summary>
    public static PanelScript CreateLevelUpPanel(int iLevel)
    {
        GameObject panelGO = CreatePanel(instance.prefabLevelUpPanel, Vector2.zero);
        LevelUpPanelScript levelUpPanelScript = panelGO.GetComponent<LevelUpPanelScript>();

        levelUpPanelScript.InitializeLevelUpPanel(iLevel);

        PanelScript panelScript = panelGO.GetComponent<PanelScript>();


        return panelScript;
    }

    /// <summary>
    /// Returns the ItemInfoPanelScript itself, typed as PanelScript.
    /// </summary>
    public static PanelScript CreateItemInfoPanel(ItemID iItemID)
    {
        GameObject panelGO = CreatePanel(instance.prefabItemInfoPanel, Vector2.zero);
        ItemInfoPanelScript itemInfoPanelScript = panelGO.GetComponent<ItemInfoPanelScript>();

        itemInfoPanelScript.InitializeItemInfoPanel(iItemID);
        return itemInfoPanelScript;
    }

    public static PanelScript CreateLeagueInfoPanel()
    {
        GameObject panelGO = CreatePanel(instance.prefabLeagueInfoPanel, Vector2.zero);
        // Despite its name, the local holds the LeagueInfoPanelScript, which is returned as
        // PanelScript.
        LeagueInfoPanelScript itemInfoPanelScript = panelGO.GetComponent<LeagueInfoPanelScript>();

        itemInfoPanelScript.InitializeLeagueInfoPanel();
        return itemInfoPanelScript;
    }

    /// <summary>
    /// Loads the prefab from Resources on every call instead of using an inspector field. Returns
    /// null when the resource is missing.
    /// </summary>
    public static PanelScript CreateFreeDiamondPanel()
    {
        GameObject panelGO = Resources.Load("HUD/FreeDiamondPanel") as GameObject;

        PanelScript panelScript = null;
        if (panelGO != null)
        {
            GameObject newPanel = CreatePanel(panelGO, Vector2.zero);
            panelScript = newPanel.GetComponent<PanelScript>();
        }

        return panelScript;
    }

    public static void ShowLeagueTutorial()
    {
        // Instantiated at a fixed world position outside CreatePanel, so it is neither parented
        // nor tracked in allPanels.
        GameObject leagueTutorialGO = Instantiate(instance.prefabLeagueTutorial, new Vector3(0, 43, -145), Quaternion.identity) as GameObject;
    }

    public static void ShowItemInfoTutorial()
    {
        GameObject itemInfoTutorialGO = Instantiate(instance.prefabItemInfoTutorial, new Vector3(0, 43, -145), Quaternion.identity) as GameObject;
    }

    /// <summary>
    /// Places the marker at the trail tab's world position plus a fixed offset. For example, a tab
    /// at (0, 0, 0) gives (1.2, -3, -8).
    /// </summary>
    public static GameObject ShowMountTutorial1()
    {
        Vector3 gearsPos = instance.mainMenu.customizationPanel.tabTrail.transform.position;
        gearsPos.x += 1.2f;
        gearsPos.y += -3f;
        gearsPos.z += -8f;

        GameObject newTutorial = Instantiate(instance.prefabMountTutorialFinger, new Vector3(gearsPos.x, gearsPos.y, gearsPos.z), Quaternion.identity) as GameObject;
        MountTutorial mountTutorial = newTutorial.GetComponent<MountTutorial>();
        FontModel.instance.SetMountTutorial1Font(mountTutorial.frontText);
        mountTutorial.frontText.Text = LocalizationModel.GetLocalizedString(45);
        // The background size here is the same for every language.
        mountTutorial.frontTextBG.dimensions = new Vector2(490, 50);

        return newTutorial;
    }

    /// <summary>
    /// The offset is applied to the caller's position instead of a menu element. For example, (5,
    /// 2, 0) becomes (1.8, 0.69, -1).
    /// </summary>
    public static GameObject ShowMountTutorial2(Vector3 iPos)
    {
        Vector3 gearsPos = iPos;
        gearsPos.x += -3.2f;
        gearsPos.y += -1.31f;
        gearsPos.z += -1f;

        GameObject newTutorial = Instantiate(instance.prefabMountTutorialFinger, new Vector3(gearsPos.x, gearsPos.y, gearsPos.z), Quaternion.identity) as GameObject;
        MountTutorial mountTutorial = newTutorial.GetComponent<MountTutorial>();
        FontModel.instance.SetDefaultMyraidFont(mountTutorial.frontText);
        mountTutorial.frontText.Text = LocalizationModel.GetLocalizedString(46);

        Language optionLanguage = GameModel.instance.playerModel.optionLanguage;
        // The listed languages get a wider background of 500; all others get 300, and both are 70
        // high.
        if (optionLanguage == Language.Korean ||
            optionLanguage == Language.Dutch ||
            optionLanguage == Language.Russian ||
            optionLanguage == Language.Spanish ||
            optionLanguage == Language.Turkish ||
            optionLanguage == Language.French)
        {
            mountTutorial.frontTextBG.dimensions = new Vector2(500, 70);
        }
        else
        {
            mountTutorial.frontTextBG.dimensions = new Vector2(300, 70);
        }

        return newTutorial;
    }

    public static GameObject ShowMountTutorial3()
    {
        Vector3 gearsPos = instance.mainMenu.customizationPanel.tabTrail.transform.position;
        gearsPos.x += 2;
        gearsPos.y += -7.4f;
        gearsPos.z += -8f;

        GameObject newTutorial = Instantiate(instance.prefabMountTutorialFinger, new Vector3(gearsPos.x, gearsPos.y, gearsPos.z), Quaternion.identity) as GameObject;
        MountTutorial mountTutorial = newTutorial.GetComponent<MountTutorial>();
        // This marker shows no text: the label is emptied and its background is hidden.
        string text = string.Empty;
        mountTutorial.frontText.Text = text;
        mountTutorial.frontTextBG.gameObject.SetActive(false);

        // Unlike the other two tutorial markers, this one gets an AutoDestroyObject with its timer
        // reset to 5.
        AutoDestroyObject autoDestroyObject = newTutorial.AddComponent<AutoDestroyObject>();
        autoDestroyObject.ResetDestroyTimer(5);

        return newTutorial;
    }

    /// <summary>
    /// Called only from Awake's iPad branch, after SwitchView has initialised the main menu. It
    /// overwrites hard-coded local positions and scales of main menu parts.
    /// </summary>
    private void MakeIPadLayout()
    {
        // Main Menu
        mainMenu.background.transform.localPosition = new Vector3(1.32f, -3.45f, 1f);
        mainMenu.backgroundSky.transform.localPosition = new Vector3(0.81f, 5.07f, 1f);
        mainMenu.backgroundSky.transform.localScale = new Vector3(1f, 1.3f, 1f);
        mainMenu.backgroundTreeL.transform.localPosition = new Vector3(-16f, -5.24f, 0f);
        // The right tree keeps its current x; only y and z are replaced.
        mainMenu.backgroundTreeR.transform.localPosition = new Vector3(mainMenu.backgroundTreeR.transform.localPosition.x, -3.73f, 0f);

        // Left Panel
        mainMenu.characterPanel.transform.localPosition = new Vector3(0, -6.1f, 0);

        // Customization
        mainMenu.customizationPanel.panelLeftGO.transform.localScale = new Vector3(1f, 1.93f, 1f);
        mainMenu.customizationPanel.panelRightGO.transform.localScale = new Vector3(1f, 1.93f, 1f);
        // The centre piece keeps its current x scale. The league centre piece below does the same.
        mainMenu.customizationPanel.panelCenterGO.transform.localScale = new Vector3(mainMenu.customizationPanel.panelCenterGO.transform.localScale.x, 340f, 1f);
        mainMenu.customizationPanel.panelBottomGO.transform.localPosition = new Vector3(0, -15.6f, -2f);

        // All six customization scroll lists get the same viewable height and the same position.
        mainMenu.customizationPanel.scrollListHeadAccessory.viewableArea.y = 20;
        mainMenu.customizationPanel.scrollListFaceAccessory.viewableArea.y = 20;
        mainMenu.customizationPanel.scrollListClothes.viewableArea.y = 20;
        mainMenu.customizationPanel.scrollListTrail.viewableArea.y = 20;
        mainMenu.customizationPanel.scrollListCharacter.viewableArea.y = 20;
        mainMenu.customizationPanel.scrollListMount.viewableArea.y = 20;
        mainMenu.customizationPanel.scrollListHeadAccessory.transform.localPosition = new Vector3(0, -5.11f, -0.5f);
        mainMenu.customizationPanel.scrollListFaceAccessory.transform.localPosition = new Vector3(0, -5.11f, -0.5f);
        mainMenu.customizationPanel.scrollListClothes.transform.localPosition = new Vector3(0, -5.11f, -0.5f);
        mainMenu.customizationPanel.scrollListTrail.transform.localPosition = new Vector3(0, -5.11f, -0.5f);
        mainMenu.customizationPanel.scrollListCharacter.transform.localPosition = new Vector3(0, -5.11f, -0.5f);
        mainMenu.customizationPanel.scrollListMount.transform.localPosition = new Vector3(0, -5.11f, -0.5f);

        // League
        mainMenu.leagueAndFriendsModel.panelLeftGO.transform.localScale = new Vector3(1, 1.8f, 1f);
        mainMenu.leagueAndFriendsModel.panelRightGO.transform.localScale = new Vector3(1, 1.8f, 1);
        mainMenu.leagueAndFriendsModel.panelCenterGO.transform.localScale = new Vector3(mainMenu.leagueAndFriendsModel.panelCenterGO.transform.localScale.x, 308, 1.45f);
        mainMenu.leagueAndFriendsModel.panelBottomGO.transform.localPosition = new Vector3(1.32f, -14.78f, -2f);

        // The league and friends lists share one viewable height and one position.
        mainMenu.leagueAndFriendsModel.leagueScrollList.viewableArea.y = 17.2f;
        mainMenu.leagueAndFriendsModel.leagueScrollList.transform.localPosition = new Vector3(1.35f, -4.35f, 0);
        mainMenu.leagueAndFriendsModel.friendsScrollList.viewableArea.y = 17.2f;
        mainMenu.leagueAndFriendsModel.friendsScrollList.transform.localPosition = new Vector3(1.35f, -4.35f, 0);

        mainMenu.leagueAndFriendsModel.friendsPanelFacebookButton.transform.localPosition = new Vector3(-0.02f, -7.8f, -5f);
        mainMenu.playButton.transform.localPosition = new Vector3(1.31f, -14.89f, -3f);
    }
}
