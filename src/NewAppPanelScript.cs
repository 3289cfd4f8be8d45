/*
 * Fills an invitation panel, shows the player's login name and handles its password step. For
 * unregistered players it generates a six-digit password, sends it to the server through WebModel,
 * hides the No button and shows the password once the update succeeds. Registered players instead
 * see a reset hint, and their No button triggers a password reset. The Yes button opens the stored
 * newAppLink.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
public class NewAppPanelScript : PanelScript
{
	public SpriteText accountDescriptionText;
	public SpriteText accountNameText;
	public SpriteText passwordResetText;

	private string newAppLink = "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=726652430&pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8";

	protected override void Awake()
	{
		base.Awake();

		// Each GHConst color constant is placed before the words it colors, so one string carries
		// several colors.
		description.Text = GHConst.COLOR_ALERT_PANEL_DESCRIPTION + ("Thank you for playing Battle Run Season 1. This is a private invitation for FREE early access to " + GHConst.COLOR_LIGHT_BLUE + "Battle Run Season 2" + GHConst.COLOR_ALERT_PANEL_DESCRIPTION + ", which allow you to ride new " + GHConst.COLOR_BRIGHT_RED + "Pets" + GHConst.COLOR_ALERT_PANEL_DESCRIPTION + "!");

		accountDescriptionText.Text = "Please login with Account Name: ";

		accountNameText.Text = GameModel.instance.playerModel.login_Name;

        if (!GameModel.instance.playerModel.isRegistered) {
            byte[] randomBytes = new byte[4];
            // The using block disposes the random generator as soon as the four bytes are filled.
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider()) {
                rng.GetBytes(randomBytes);
            }
            // The modulo gives 0..899998, and adding 100000 gives 100000..999998, always six
            // digits. For example, a raw value of 1000000 gives 100001 + 100000 = 200001.
            string userPassword = (100000 + System.BitConverter.ToUInt32(randomBytes, 0) % 899999).ToString();

			// The label stays empty at a smaller size until the success handler fills it; a
			// failure only logs, so the label then stays blank.
			passwordResetText.Text = string.Empty;
			passwordResetText.SetCharacterSize(0.7f);

			// The password is passed as the sender ID so the success handler can display it
			// without storing it in a field.
			WebModel.instance.UpdateUserPassword(0, userPassword, UpdatePasswordSuccessHandler, UpdatePasswordFailedHandler, userPassword);

			// Unregistered players get no No button, so the reset handler is reachable only by
			// registered players.
			noButton.gameObject.SetActive(false);
		} else {
			passwordResetText.Text = GHConst.COLOR_ALERT_PANEL_DESCRIPTION + "If you lost your password, please use the button below to reset your password.";
		}
	}

	public void UpdatePasswordSuccessHandler(Dictionary<string, object> iResult, System.Object iSenderID)
	{
		// The sender ID here is the generated password passed in Awake.
		string password = iSenderID.ToString();

		passwordResetText.Text = GHConst.COLOR_ALERT_PANEL_DESCRIPTION + "Temporary Password: " + GHConst.COLOR_BRIGHT_RED + password;
	}

	public void UpdatePasswordFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, System.Object iSenderID)
	{
		Debug.LogError("UpdatePasswordFailedHandler:" + iErrorCode);
	}

	protected override void YesButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);

		Application.OpenURL(newAppLink);
	}

	protected override void NoButtonHandler(tk2dButton iButton)
	{
		GameModel.instance.playerModel.ResetPassword();
    }
}
