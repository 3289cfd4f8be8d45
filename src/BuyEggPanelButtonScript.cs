/*
 * Fills one pack button in the egg purchase panel with its cost, currency icon, amount, name, pack
 * sprite and an optional sale badge.
 */
using UnityEngine;

public class BuyEggPanelButtonScript : MonoBehaviour
{
	public SpriteText packCost;
	public SpriteText packAmount;
	public SpriteText packName;
	public tk2dSprite saleSprite;
	public SpriteText saleText;
	public tk2dSprite packSprite;
	public tk2dSprite costSprite;
	public tk2dButton button;

	public void InitButton (int iPackCost, bool iCostInDiamond, int iPackAmount, string iPackName, string iPackSpriteName, int iSaleAmount)
	{
		packCost.Text = iPackCost + string.Empty;
		if(iCostInDiamond)
		{
			// Only diamond costs change the sprite; coin costs keep the sprite the button already
			// has.
			costSprite.SetSprite("statusBarDiamond");
		}
		
		if(iSaleAmount > 0 )
		{
			saleSprite.gameObject.SetActive(true);
			FontModel.instance.SetDefaultMyraidFont(saleText);
			saleText.Text = iSaleAmount + "%\n" + LocalizationModel.GetLocalizedString(364);
		}
		else
		{
			saleSprite.gameObject.SetActive(false);
			saleText.gameObject.SetActive(false);
		}
		
		// Sales under 21 percent, including 0 where the badge is hidden, get a badge shrunk to 0.8
		// scale.
		if(iSaleAmount < 21)
		{
			float scale = 0.8f;
			Vector3 scaleV3 = new Vector3(scale, scale, scale);
			saleSprite.transform.localScale = scaleV3;
			saleText.transform.localScale = scaleV3;
		}
	
		packAmount.Text = "x" + iPackAmount;
		
		packSprite.SetSprite(iPackSpriteName);
		
		FontModel.instance.SetDefaultMyraidFont(packName);
		packName.Text = iPackName;
	}
	
	public tk2dButton GetButton()
	{
		return button;
	}
}
