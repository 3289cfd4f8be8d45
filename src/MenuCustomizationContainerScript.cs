/*
 * Holds one row of two customization items, each set up from an id with a shared click callback;
 * the getters hand both items to callers.
 */
using UnityEngine;

public class MenuCustomizationContainerScript : MonoBehaviour 
{
	public CustomizationMenuItemScript leftItem;
	public CustomizationMenuItemScript rightItem;

	private void Start()
	{
	}


	private void Update()
	{
	}

	public void InitMenuItemContainer(int iLeftCustomizationID, int iRightCustomizationID, CustomizationMenuItemScript.MenuItemClickedDelegate iMenuItemClickedDelegate)
	{
		this.leftItem.InitScript(iLeftCustomizationID, iMenuItemClickedDelegate);
		// A right id of 0 deactivates the right slot instead of initialising it.
		if (iRightCustomizationID != 0)
		{
			this.rightItem.InitScript(iRightCustomizationID, iMenuItemClickedDelegate);
		}
		else
		{
			this.rightItem.gameObject.SetActive(false);
		}
	}

	public CustomizationMenuItemScript GetLeftItem()
	{
		return this.leftItem;
	}

	public CustomizationMenuItemScript GetRightItem()
	{
		return this.rightItem;
	}
}
