/*
 * Fills a two-choice purchase panel for buying a slot with diamonds or coins. InitScript stores
 * the costs and flags, attaches the caller's handlers to the yes and no buttons, and builds the
 * text. The text is built again whenever the player's language changes, through a subscription
 * held from Start until OnDestroy.
 */
using UnityEngine;

public class BuySlotPanelScript : PanelScript 
{
	public tk2dSprite coinSprite;
	bool isNoMoreSlots;
	bool isFree;
	int diamondCost;
	int coinCost;
	protected override void Start()
	{
        PlayerModel.languageChangedDelegate += UpdateLanguage;
		base.Start();
	}
	
	protected override void OnDestroy()
	{
        base.OnDestroy();
        PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}
	
	public void InitScript(int iDiamondCost, 
                           int iCoinCost, 
                           YesButtonDelegate iDiamondButtonDelegate, 
						   NoButtonDelegate iCoinButtonDelegate, 
						   bool iIsNoMoreSlots)
	{
		isFree = false;
		// A cost below 1 on either side makes the panel free. It then shows only one centered
		// button, which is wired to the coin handler.
		if(iCoinCost < 1 || iDiamondCost < 1) // To prevent sending of dollar values.
		{
			isFree = true;
		}
		isNoMoreSlots = iIsNoMoreSlots;
		coinCost = iCoinCost;
		diamondCost = iDiamondCost;
		UpdateTitleAndDescription();
		
		// The diamond choice is on the yes button and the coin choice on the no button.
		this.yesButtonDelegate += iDiamondButtonDelegate;
		this.noButtonDelegate += iCoinButtonDelegate;
	}
	
	private void UpdateTitleAndDescription()
	{
        FontModel fontModel = FontModel.instance;
        fontModel.SetDefaultMyraidFont(title);
        fontModel.SetDefaultMyraidFont(description);
		if(isFree == true)
		{
			coinSprite.gameObject.SetActive(false);
			yesButton.gameObject.SetActive(false);

			// Free mode centers the remaining button. Paid mode moves it left so it sits beside
			// the diamond button.
			noButton.transform.localPosition = new Vector3(0, -4.584183f, -0.1f);
			noButtonText.SetAlignment(SpriteText.Alignment_Type.Center);
			noButtonText.Text = LocalizationModel.GetLocalizedString(12);
		}
		else
		{
			coinSprite.gameObject.SetActive(true);
			yesButton.gameObject.SetActive(true);

			noButton.transform.localPosition = new Vector3(-2.94f, -4.584183f, -0.001f);
			noButtonText.Text = coinCost + "";
			yesButtonText.Text = diamondCost + "";
		}
				
		// The title depends on isNoMoreSlots and the description on both flags. For example, no
		// more slots with a paid offer selects strings 344 and 346.
		if(isNoMoreSlots == true)
		{
			title.Text = LocalizationModel.GetLocalizedString(344);
			if(isFree == true)
                description.Text = LocalizationModel.GetLocalizedString(345);
			else
				description.Text = LocalizationModel.GetLocalizedString(346);
		}
		else
		{
			title.Text = LocalizationModel.GetLocalizedString(347);
			if(isFree == true)
                description.Text = LocalizationModel.GetLocalizedString(348);
			else
				description.Text = LocalizationModel.GetLocalizedString(349);
		}

	}

    private void UpdateLanguage()
    {
        UpdateTitleAndDescription();
    }


}
