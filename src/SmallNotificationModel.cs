/*
 * Creates small notification panels from a prefab, stacks them under this object and exposes
 * itself through a static instance set in Awake. Each Create method instantiates the prefab,
 * configures it as a yes/no or alert panel, subscribes to its destroy event, adds it to
 * allNotifications and parents it here. Every add or removal re-runs the layout, which animates
 * the panels into a vertical column with the newest on top. Yes/no panels can carry a signature
 * that destroys existing panels with the same signature.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SmallNotificationModel : MonoBehaviour {

    /// <summary>
    /// Panel size and spacing are in local units. PANEL_GAP is both the vertical gap between panels
    /// and the delay used by UpdateAllPanelLocationsSoon.
    /// </summary>
    private const float PANEL_HEIGHT        = 3f;
    private const float PANEL_WIDTH         = 9f;
    private const float PANEL_GAP           = 0.1f;  // delay

    private const float PANEL_TOP_X     = 0f;
    private const float PANEL_TOP_Y     = 0f;

    private const float PANEL_MOVE_DURATION = 0.2f;

    /// <summary>
    /// Holds the last instance to run Awake and is read through the instance property.
    /// </summary>
    private static SmallNotificationModel sharedInstance;

    public GameObject smallNotificationPrefab;

    private Transform theTransform;
    private Color defaultPanelColor     = new Color(0.23f, 0.23f, 0.21f);

    // Each of the panels
    List<SmallNotificationScript> allNotifications = new List<SmallNotificationScript>();

    public static SmallNotificationModel instance
    {
        get
        {
            return sharedInstance;
        }
    }

    private void Awake() {
        // Setting the instance in Awake lets other scripts reach the model from their own Start,
        // which runs later.
        sharedInstance = this;
        this.theTransform = this.transform;
    }

	private void Start () {
        GHTool.MoveIn(this.gameObject);
        this.theTransform = this.transform;
    }
	
	private void Update () {
    }

	public SmallNotificationScript CreateYesNoNotification(SmallNotificationScript.YesButtonDelegate iYesButtonDelegate, SmallNotificationScript.NoButtonDelegate iNoButtonDelegate, string iTitle, string iDescription, string iBackgroundMessageType, string iSenderID, string iRemoveSignature)
	{
		// In this short form the yes button uses the localized "Accept" text and the no button
		// text is empty.
		return this.CreateYesNoNotification(
			iYesButtonDelegate, iNoButtonDelegate, iTitle, iDescription,
			LocalizationModel.GetLocalizedString("Accept"), string.Empty,
			iBackgroundMessageType, iSenderID, iRemoveSignature);
	}
	
	public SmallNotificationScript CreateYesNoNotification(
		SmallNotificationScript.YesButtonDelegate iYesButtonDelegate,
		SmallNotificationScript.NoButtonDelegate iNoButtonDelegate,
		string iTitle, string iDescription,
		string iYesText, string iNoText,
		string iBackgroundMessageType, string iSenderID, string iRemoveSignature)
	{
		SmallNotificationScript script = ((GameObject)Instantiate(this.smallNotificationPrefab)).GetComponent<SmallNotificationScript>();
		script.SetAsYesNoSmallNotification (iYesButtonDelegate, iNoButtonDelegate, iTitle, iDescription, iYesText, iNoText, iBackgroundMessageType, iSenderID);
		script.onDestroyDelegate += this.SmallNotificationOnDestroyHandler;

        // A non-empty signature replaces older panels. Matches are collected into a separate list
        // before any is destroyed, so removals made through SmallNotificationOnDestroyHandler
        // cannot shift allNotifications while it is being scanned. The new panel is not in the
        // list yet, so it is never among the matches.
        if (iRemoveSignature != null && iRemoveSignature != string.Empty)
        {
            script.signature = iRemoveSignature;
            List<SmallNotificationScript> queriedNotifications = new List<SmallNotificationScript>();

            for (int i = 0; i < this.allNotifications.Count; i++)
            {
                if(this.allNotifications[i].signature == script.signature)
                {
                    queriedNotifications.Add(this.allNotifications[i]);
                }
            }

            for (int i = 0; i < queriedNotifications.Count; i++)
            {
                queriedNotifications[i].DestroyNotificaiton();
            }
        }
		script.SetBackgroundColor(this.defaultPanelColor);
        this.AddSmallNotificationToList(script);

		Transform trans = script.transform;
		// Parenting here makes the layout positions local to the notification area.
		trans.parent = this.theTransform;
		trans.localPosition = new Vector3(PANEL_TOP_X, PANEL_TOP_Y, 0f);
		
		return script;
	}
	
    // This method returns an alert panel, with optional OK function callback
	public SmallNotificationScript CreateAlertNotification(string iTitle, string iDescription)
	{
        // Builds an alert with no callback, the localized "OK" text, and an empty type and sender.
        return this.CreateAlertNotification(null, iTitle, iDescription, LocalizationModel.GetLocalizedString("OK"), string.Empty, string.Empty);
    }

    public SmallNotificationScript CreateAlertNotification(SmallNotificationScript.YesButtonDelegate iOKButtonDelegate, string iTitle, string iDescription, string iBackgroundMessageType, string iSenderID)
    {
        // Unlike the two-argument form, this passes the literal text "OK" rather than a localized
        // lookup.
        return this.CreateAlertNotification(iOKButtonDelegate, iTitle, iDescription, "OK", iBackgroundMessageType, iSenderID);
    }

    public SmallNotificationScript CreateAlertNotification(SmallNotificationScript.YesButtonDelegate iOKButtonDelegate, string iTitle, string iDescription, string iOkButtonText, string iBackgroundMessageType, string iSenderID)
    {
        SmallNotificationScript script = ((GameObject)Instantiate(this.smallNotificationPrefab)).GetComponent<SmallNotificationScript>();
        script.SetAsAlertSmallNotification(iOKButtonDelegate, iTitle, iDescription, iOkButtonText, iBackgroundMessageType, iSenderID);
        script.onDestroyDelegate += this.SmallNotificationOnDestroyHandler;
        // Alerts skip the signature check, so existing panels are kept.
        this.AddSmallNotificationToList(script);

        Transform trans = script.transform;
        trans.parent = this.theTransform;
        trans.localPosition = new Vector3(PANEL_TOP_X, PANEL_TOP_Y, 0f);


        script.SetBackgroundColor(this.defaultPanelColor);

        return script;
    }

	private void AddSmallNotificationToList(SmallNotificationScript iSmallNotificationScript)
	{
        // Puts the panel at (4.5, 1.5), half a panel right of and above the top origin, before the
        // relayout starts.
        iSmallNotificationScript.transform.localPosition = new Vector3(PANEL_TOP_X + (PANEL_WIDTH / 2), PANEL_TOP_Y + (PANEL_HEIGHT / 2), 0);
        this.allNotifications.Add(iSmallNotificationScript);
        this.UpdateAllPanelLocations();
	}

	/// <summary>
	/// Re-runs the layout after PANEL_GAP seconds, and must be started as a coroutine to wait.
	/// </summary>
	IEnumerator UpdateAllPanelLocationsSoon() {
		yield return new WaitForSeconds(PANEL_GAP);
		UpdateAllPanelLocations();
	}

	private void UpdateAllPanelLocations()
	{
		// Walks from the newest panel, last in the list, to the oldest, so the newest sits at the
		// top. With three panels they move to y -1.5, -4.6 and -7.7, each over 0.2 seconds.
		float posY = PANEL_TOP_Y - (PANEL_HEIGHT / 2);
		for (int i = this.allNotifications.Count - 1; i >= 0; i--)
		{
            GHTool.MoveTo(this.allNotifications[i].gameObject, new Vector3(PANEL_TOP_X + (PANEL_WIDTH / 2), posY, 0), EZAnimation.EASING_TYPE.Linear, PANEL_MOVE_DURATION, 0f);
			posY -= (PANEL_HEIGHT + PANEL_GAP);
		}
	}
	
	private void SmallNotificationOnDestroyHandler(SmallNotificationScript iSmallNotificationScript)
	{
        // After a removal, the remaining panels close the gap on the next layout.
        this.allNotifications.Remove(iSmallNotificationScript);
        this.UpdateAllPanelLocations();
	}

    public List<SmallNotificationScript> GetAllNotifications()
    {
        // Returns the live list rather than a copy, so callers see later additions and removals.
        return this.allNotifications;
    }
}
