using UnityEngine;

/// <summary>
/// The account alert: a title, a message and an OK button that closes the alert layer.
/// </summary>
public class AccountAlertWarningScript : AccountsPanelScript
{
	public SpriteText titleText;
	public SpriteText messageText;
	public tk2dButton okButton;

	protected override void Start()
	{
		base.Start();
		okButton.ButtonPressedEvent += OkButtonPressedHandler;
		okButton.viewCamera = MenuHandler.instance.HUDCamera;
	}

	public void SetAlertText(string iTitle, string iMessage)
	{
		FontModel.instance.SetDefaultMyraidFont(titleText);
		FontModel.instance.SetDefaultMyraidFont(messageText);
		titleText.Text = iTitle;
		messageText.Text = iMessage;
	}

	private void OkButtonPressedHandler(tk2dButton iButton)
	{
		AccountLoginModel.instance.ClosePanel(true);
	}
}
