/*
 * Fills one bank row of two items, giving each its in-app purchase item and the same click
 * callback.
 */
using UnityEngine;

public class MenuBankContainerScript : MonoBehaviour 
{
	public BankMenuItemScript leftItem;
	public BankMenuItemScript rightItem;

	public MenuBankContainerScript() { }

	public void InitMenuItemContainer(IAPItem iLeftIAPItem, IAPItem iRightIAPItem, BankMenuItemScript.MenuItemClickedDelegate iMenuItemClickedDelegate)
	{
		this.leftItem.InitScript(iLeftIAPItem, iMenuItemClickedDelegate);
		this.rightItem.InitScript(iRightIAPItem, iMenuItemClickedDelegate);
	}
}
