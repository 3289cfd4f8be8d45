using UnityEngine;

/// <summary>
/// One small notification made by SmallNotificationModel: a title and description with either
/// yes/no buttons or a single OK button. A button press calls its delegate, then the notification
/// destroys itself; onDestroyDelegate hears of every destruction.
/// </summary>
public class SmallNotificationScript : MonoBehaviour
{
	public delegate void YesButtonDelegate(SmallNotificationScript iSmallNotificationScript);
	public delegate void NoButtonDelegate(SmallNotificationScript iSmallNotificationScript);
	public delegate void OnDestroyDelegate(SmallNotificationScript iSmallNotificationScript);

	public tk2dButton yesButton;
	public tk2dButton noButton;
	public SpriteText title;
	public SpriteText description;
	public SpriteText bigDescription;
	public SpriteText yesButtonText;
	public SpriteText noButtonText;
	public tk2dSlicedSprite backgroundSprite;

	public YesButtonDelegate yesButtonDelegate;
	public NoButtonDelegate noButtonDelegate;
	public OnDestroyDelegate onDestroyDelegate;

	// What the notification is about (a login name, a room id); handlers read it back.
	public string senderID { get; private set; }
	public string senderID2 { get; set; }
	// Notifications sharing a signature replace each other.
	public string signature { get; set; }

	void Awake()
	{
		senderID = string.Empty;
		senderID2 = string.Empty;
		signature = string.Empty;
	}

	void Start()
	{
		yesButton.ButtonPressedEvent += YesButtonHandler;
		yesButton.viewCamera = MenuHandler.instance.HUDCamera;
		noButton.ButtonPressedEvent += NoButtonHandler;
		noButton.viewCamera = MenuHandler.instance.HUDCamera;
	}

	void OnDestroy()
	{
		if (onDestroyDelegate != null)
		{
			onDestroyDelegate(this);
		}
	}

	public void SetAsYesNoSmallNotification(YesButtonDelegate iYesButtonDelegate, NoButtonDelegate iNoButtonDelegate, string iTitle, string iDescription, string iYesText, string iNoText, string iBackgroundMessageType, string iSenderID)
	{
		SetAsAlertSmallNotification(iYesButtonDelegate, iTitle, iDescription, iYesText, iBackgroundMessageType, iSenderID);
		noButtonDelegate = iNoButtonDelegate;
		noButtonText.Text = iNoText;
		noButton.gameObject.SetActive(true);
	}

	public void SetAsAlertSmallNotification(YesButtonDelegate iOKButtonDelegate, string iTitle, string iDescription, string iOKText, string iBackgroundMessageType, string iSenderID)
	{
		yesButtonDelegate = iOKButtonDelegate;
		title.Text = GHConst.COLOR_SMALL_NOTIFICATION_TITLE + iTitle;
		description.Text = GHConst.COLOR_SMALL_NOTIFICATION_DESCRIPTION + iDescription;
		yesButtonText.Text = iOKText;
		noButton.gameObject.SetActive(false);
		senderID = iSenderID;
	}

	/// <summary>
	/// A longer text across the whole notification, for notifications without a title.
	/// </summary>
	public void SetBigDescription(string iDescription)
	{
		bigDescription.Text = GHConst.COLOR_SMALL_NOTIFICATION_DESCRIPTION + iDescription;
	}

	public void SetBackgroundColor(Color iColor)
	{
		backgroundSprite.color = iColor;
	}

	public void MoveAcceptButtonToCenter()
	{
		Vector3 position = yesButton.transform.localPosition;
		yesButton.transform.localPosition = new Vector3(0f, position.y, position.z);
	}

	public void DestroyNotificaiton()
	{
		Destroy(gameObject);
	}

	private void YesButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		if (yesButtonDelegate != null)
		{
			yesButtonDelegate(this);
		}
		DestroyNotificaiton();
	}

	private void NoButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		if (noButtonDelegate != null)
		{
			noButtonDelegate(this);
		}
		DestroyNotificaiton();
	}
}
