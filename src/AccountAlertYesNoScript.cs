/*
 * Shows a two-button account prompt. SetupPrompt fills the four texts and stores one delegate per
 * button. Start wires both buttons to handlers that close the alert layer and then call the stored
 * delegate.
 */
using UnityEngine;

/// <summary>
/// The account yes/no prompt: either button closes the alert layer, then calls its delegate.
/// </summary>
public class AccountAlertYesNoScript : AccountsPanelScript
{
	public delegate void YesButtonPressedDelegate();
	public delegate void NoButtonPressedDelegate();

	public SpriteText titleText;
	public SpriteText messageText;
	public SpriteText yesText;
	public SpriteText noText;
	public tk2dButton yesButton;
	public tk2dButton noButton;

	/// <summary>
	/// Set only by SetupPrompt. Either may be null, and then the matching button just closes the
	/// alert.
	/// </summary>
	private YesButtonPressedDelegate yesButtonPressedDelegate;
	private NoButtonPressedDelegate noButtonPressedDelegate;

	protected override void Start()
	{
		base.Start();
		yesButton.ButtonPressedEvent += YesButtonPressedHandler;
		noButton.ButtonPressedEvent += NoButtonPressedHandler;
		yesButton.viewCamera = MenuHandler.instance.HUDCamera;
		noButton.viewCamera = MenuHandler.instance.HUDCamera;
	}

	/// <summary>
	/// Must be called before a button can be pressed. A second call replaces both texts and both
	/// delegates.
	/// </summary>
	public void SetupPrompt(string iTitle, string iMessage, string iYesLabel, string iNoLabel, YesButtonPressedDelegate iYesDelegate, NoButtonPressedDelegate iNoDelegate)
	{
		FontModel fontModel = FontModel.instance;
		fontModel.SetDefaultMyraidFont(titleText);
		fontModel.SetDefaultMyraidFont(messageText);
		fontModel.SetAccountCreateButtonFont(yesText);
		fontModel.SetAccountCreateButtonFont(noText);
		titleText.Text = iTitle;
		messageText.Text = iMessage;
		yesText.Text = iYesLabel;
		noText.Text = iNoLabel;
		yesButtonPressedDelegate = iYesDelegate;
		noButtonPressedDelegate = iNoDelegate;
	}

	// The alert is closed first, so an alert the delegate shows stays up.
	private void YesButtonPressedHandler(tk2dButton iButton)
	{
		AccountLoginModel.instance.ClosePanel(true);
		if (yesButtonPressedDelegate != null)
		{
			yesButtonPressedDelegate();
		}
	}

	/// <summary>
	/// Uses the same order as the Yes handler: close first, then call the optional No delegate.
	/// </summary>
	private void NoButtonPressedHandler(tk2dButton iButton)
	{
		AccountLoginModel.instance.ClosePanel(true);
		if (noButtonPressedDelegate != null)
		{
			noButtonPressedDelegate();
		}
	}
}
