/*
 * Sends the player to the main menu when the home button is pressed, first asking for confirmation
 * if SetNeedToDoConfirmation(true) was called. Yes on the confirmation panel goes to the menu. The
 * No handler, which is passed for two of the panel's callbacks, does nothing.
 */
using UnityEngine;

public class HomeButtonScript : MonoBehaviour
{
	public tk2dButton homeButton;
	private bool needToConfirm;

	private void Start()
	{
		homeButton.ButtonPressedEvent += HomeButtonHandler;
	}

	private void OnDestroy()
	{
		homeButton.ButtonPressedEvent -= HomeButtonHandler;
	}

	private void HomeButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		if (needToConfirm)
		{
			// English uses literal title and message strings; every other language passes
			// localization IDs instead.
			if (GameModel.instance.playerModel.optionLanguage == Language.English)
			{
				MenuHandler.CreateConfirmationPanel(YesButtonHandler, NoButtonHandler, NoButtonHandler, "Back to Menu", "It's a match with your friends.\nAre you sure you want to quit?");
			}
			else
			{
				MenuHandler.CreateConfirmationPanel(YesButtonHandler, NoButtonHandler, NoButtonHandler, 57, 58);
			}
		}
		else
		{
			ClientLogic.instance.GoToMainMenu();
		}
	}

	public void SetNeedToDoConfirmation(bool iNeedToConfirm)
	{
		needToConfirm = iNeedToConfirm;
	}

	private void YesButtonHandler(PanelScript iPanelScript)
	{
		ClientLogic.instance.GoToMainMenu();
	}

	private void NoButtonHandler(PanelScript iPanelScript)
	{
	}
}
