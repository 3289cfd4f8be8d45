/*
 * Runs the bank screen: it wires twelve purchase entries, the free coin, free diamond and Facebook
 * invite buttons, and the close controls. Start binds every button to the HUD camera, fills
 * entries 0 to 5 with coin packs and 6 to 11 with diamond packs, and tells ClientLogic a panel is
 * open. Closing by button, by the dark background or by Escape destroys the object, and OnDestroy
 * reports the panel closed and drops the handlers.
 */
using UnityEngine;

public class BankPanelScript : MonoBehaviour
{
	public SpriteText title;
	public tk2dButton closeButton;
	public tk2dButton darkScreenButton;
	public tk2dButton freeCoinButton;
	public tk2dButton freeDiamondButton;
	public tk2dButton facebookInviteButton;
	
	public tk2dSlicedSprite freeCoinBgSprite;
	public SpriteText freeCoinText;
	
	public SpriteText freeDiamondText;
	public SpriteText facebookInviteText;
	
	public tk2dSprite freeCoinCoin1Sprite;
	public tk2dSprite freeCoinCoin2Sprite;
	public tk2dSprite freeCoinCoin3Sprite;
	
	public BankMenuItemScript[] bankMenuItemScript;
	
	private void Awake()
	{
	}
	
	// Use this for initialization
	private void Start ()
	{
		PlayerModel.languageChangedDelegate += UpdateLanguage;
		
		Camera hudCamera = MenuHandler.instance.HUDCamera;
		darkScreenButton.viewCamera = hudCamera;
		closeButton.viewCamera = hudCamera;
		freeCoinButton.viewCamera = hudCamera;
		freeDiamondButton.viewCamera = hudCamera;
		facebookInviteButton.viewCamera = hudCamera;
		
		darkScreenButton.ButtonPressedEvent += CloseButtonHandler;
		closeButton.ButtonPressedEvent += CloseButtonHandler;
		freeCoinButton.ButtonPressedEvent += FreeCoinButtonHandler;
		freeDiamondButton.ButtonPressedEvent += FreeDiamondButtonHandler;
		facebookInviteButton.ButtonPressedEvent += FacebookInviteButtonHandler;
		
		// The array must hold at least twelve entries, in this coin-then-diamond order.
		bankMenuItemScript[0].InitScript(IAPItem.Coins1, BankMenuItemClickedHandler);
		bankMenuItemScript[1].InitScript(IAPItem.Coins2, BankMenuItemClickedHandler);
		bankMenuItemScript[2].InitScript(IAPItem.Coins3, BankMenuItemClickedHandler);
		bankMenuItemScript[3].InitScript(IAPItem.Coins4, BankMenuItemClickedHandler);
		bankMenuItemScript[4].InitScript(IAPItem.Coins5, BankMenuItemClickedHandler);
		bankMenuItemScript[5].InitScript(IAPItem.Coins6, BankMenuItemClickedHandler);
		
		bankMenuItemScript[6].InitScript(IAPItem.Diamonds1, BankMenuItemClickedHandler);
		bankMenuItemScript[7].InitScript(IAPItem.Diamonds2, BankMenuItemClickedHandler);
		bankMenuItemScript[8].InitScript(IAPItem.Diamonds3, BankMenuItemClickedHandler);
		bankMenuItemScript[9].InitScript(IAPItem.Diamonds4, BankMenuItemClickedHandler);
		bankMenuItemScript[10].InitScript(IAPItem.Diamonds5, BankMenuItemClickedHandler);
		bankMenuItemScript[11].InitScript(IAPItem.Diamonds6, BankMenuItemClickedHandler);
		
		// Paired with SetPanelClosed in OnDestroy, so each destruction path reports the close.
		ClientLogic.instance.SetPanelOpen();
		
		CheckIfNeedToDisableFreeButtons();
		
		UpdateLanguage();
	}
	
	protected virtual void Update ()
	{
		
		// Escape, which is also the Android back key in Unity, closes the bank the same way the
		// close button does.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Destroy(gameObject);
		}
		
	}
	
	private void OnDestroy()
	{
		ClientLogic.instance.SetPanelClosed();
		
		darkScreenButton.ButtonPressedEvent -= CloseButtonHandler;
		closeButton.ButtonPressedEvent -= CloseButtonHandler;
		freeCoinButton.ButtonPressedEvent -= FreeCoinButtonHandler;
		freeDiamondButton.ButtonPressedEvent -= FreeDiamondButtonHandler;
		
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}
	
	public void ShowBankPanel()
	{
		UpdateLanguage();
		GHTool.MoveIn(gameObject);
		
		CheckIfNeedToDisableFreeButtons();
	}
	
	/// <summary>
	/// On the Amazon store, once both the Facebook-like and Twitter-follow ad actions are done at
	/// least once, the free coin button stops responding. Its art is greyed to 20% alpha and its
	/// coins hidden, but only if the background sprite is assigned.
	/// </summary>
	private void CheckIfNeedToDisableFreeButtons()
	{
		
		if(GameModel.isAmazonAppStore && AdsModel.instance.EvtaZoAdsDoneCount("like_facebook") > 0 && AdsModel.instance.EvtaZoAdsDoneCount("follow_twitter") > 0 )
		{
			freeCoinButton.enabled = false;
			
			if(freeCoinBgSprite != null)
			{
				float colorValue = 0.5f;
				Color disableColor = new Color(colorValue, colorValue, colorValue, 0.2f); 
				freeCoinBgSprite.color = disableColor;
				freeCoinText.color = disableColor;
				
				freeCoinCoin1Sprite.gameObject.SetActive(false);
				freeCoinCoin2Sprite.gameObject.SetActive(false);
				freeCoinCoin3Sprite.gameObject.SetActive(false);
			}
			
		}
	}
	
	
	public void HideBankPanel()
	{
		GHTool.MoveOut(gameObject);
	}
	
	private void BankMenuItemClickedHandler(IAPItem iIAPItem)
	{
		
		print ("IAPItem: " + iIAPItem);

		IAPModel.instance.PurchaseIAP(iIAPItem, IAPConvertType.Bank, string.Empty);
		
		// With the server flag on, Random.value lies between 0 and 1, so about 30% of purchases
		// also ask every entry to sync its amounts.
		if(ServerVarsModel.needToSyncBankItemAmounts && UnityEngine.Random.value > 0.7f)
		{
			for(int i = 0; i < bankMenuItemScript.Length; i++)
			{
				bankMenuItemScript[i].SyncBankItemAmounts();
			}
		}
	}
	
	private void FreeCoinButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		AdsModel.instance.DoNextFreeCoinAds();

	}
	
	private void FreeDiamondButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		AdsModel.instance.DoNextFreeDiamondAds();
	}
	
	private void FacebookInviteButtonHandler(tk2dButton iButton)
	{
		FaceBookModel.instance.ShowFacebookInvitePanel(false);
	}
	
	private void CloseButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		Destroy(gameObject);
	}
	
	private void UpdateLanguage()
	{
		FontModel fontModel = FontModel.instance;
		fontModel.SetBankTitleFont(title);
		fontModel.SetBankFreeCoinFont(freeCoinText);
		fontModel.SetBankFreeCoinFont(freeDiamondText);

		title.Text = LocalizationModel.GetLocalizedString(40);
		freeCoinText.Text = LocalizationModel.GetLocalizedString(42);
		freeDiamondText.Text = LocalizationModel.GetLocalizedString(43);
	}
}
