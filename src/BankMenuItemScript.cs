/*
 * A single bank entry: it shows an in-app item's formatted price and its reward amount, and when
 * tapped passes its IAPItem to the callback given in InitScript.
 */
using UnityEngine;

public class BankMenuItemScript : MonoBehaviour
{
	public delegate void MenuItemClickedDelegate(IAPItem iIAPItem);
	
	public SpriteText costText;
	public SpriteText rewardAmount;
	public UIButton itemButton;
	
	private IAPItem iapItem;
	
	public MenuItemClickedDelegate menuItemClickedDelegate;
	
	// Use this for initialization
	void Start ()
	{
		itemButton.AddInputDelegate(ButtonClickHandler);
	}
	
	public void InitScript(IAPItem iIAPItem, MenuItemClickedDelegate iMenuItemClickedDelegate)
	{
		iapItem = iIAPItem;
		menuItemClickedDelegate = iMenuItemClickedDelegate;
		
		costText.Text = IAPModel.instance.GetIAPFormattedPrice(iapItem);
		
		
		string title = IAPModel.instance.GetIAPTitle(iapItem);
		
		// The amount is the title's first word with an "x" in front, for example "500 Coins" gives
		// "x500". A title that is null, empty, has no space, or starts with a space leaves just
		// "x".
		rewardAmount.Text = "x";
		
		if( title != null && title != string.Empty)
		{
			int position = title.IndexOf(" ");
			if(position > 0)
			{
				rewardAmount.Text = "x" + title.Substring(0, position);
			}
		}
	}
	
	
	
	public void SyncBankItemAmounts()
	{
		Debug.Log("will be implemented soon");
	}
	
	private void ButtonClickHandler(ref POINTER_INFO ptr)
	{
		// Only taps count, and with no callback set the sound is skipped as well.
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(menuItemClickedDelegate != null)
			{
				menuItemClickedDelegate(iapItem);
				SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
			}
		}
	}
}
