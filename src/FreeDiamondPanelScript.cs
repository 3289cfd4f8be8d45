/*
 * Panel offering three ways to get free diamonds: a Facebook invite, a Tapjoy video and a Tapjoy
 * offer wall. Start connects each button that is present to its handler and points it at the HUD
 * camera, then hides the video button when the server variable turns the video off. Each handler
 * plays the click sound if the inherited playClickSound flag is set, then calls into its model.
 * The handlers are protected virtual, so a subclass can replace any of them.
 */
using UnityEngine;

public class FreeDiamondPanelScript : PanelScript
{
	public tk2dButton facebookButton;
	public tk2dButton videoButton;
	public tk2dButton offerwallButton;
	public SpriteText facebookText;
	public SpriteText videoText;
	public SpriteText offerwallText;

	protected override void Start()
	{
		base.Start();
		if (facebookButton != null)
		{
			facebookButton.ButtonPressedEvent += FacebookButtonHandler;
			facebookButton.viewCamera = MenuHandler.instance.HUDCamera;
		}
		if (videoButton != null)
		{
			videoButton.ButtonPressedEvent += VideoButtonHandler;
			videoButton.viewCamera = MenuHandler.instance.HUDCamera;
		}
		if (offerwallButton != null)
		{
			offerwallButton.ButtonPressedEvent += OfferwallButtonHandler;
			offerwallButton.viewCamera = MenuHandler.instance.HUDCamera;
		}
		// This check runs after the handlers are connected, so the server flag changes only
		// whether the button is visible.
		if (!ServerVarsModel.showTapjoyVideo && videoButton != null)
		{
			videoButton.gameObject.SetActive(false);
		}
		LocalizationModel.GetLocalizedString("Set title and button texts!!");
	}

	protected virtual void FacebookButtonHandler(tk2dButton iButton)
	{
		if (playClickSound)
		{
			SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		}
		Debug.Log("Free diamond panel: Showing Facebook");
		FaceBookModel.instance.ShowFacebookInvitePanel(false);
	}

	protected virtual void VideoButtonHandler(tk2dButton iButton)
	{
		if (playClickSound)
		{
			SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		}
		Debug.Log("Free diamond panel: Showing video");
		// The spinner starts before the request, with an empty message and 4f, the same as on the
		// offer wall path.
		LoadingModel.instance.ShowBusySpin(string.Empty, 4f);
		AdsModel.instance.ShowTapjoyVideo();
	}

	protected virtual void OfferwallButtonHandler(tk2dButton iButton)
	{
		if (playClickSound)
		{
			SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		}
		Debug.Log("Free diamond panel: Showing offerwall");
		LoadingModel.instance.ShowBusySpin(string.Empty, 4f);
		AdsModel.instance.ShowTapjoyOfferWall();
	}
}
