/*
 * Holds the left and right mount items of one row. Each side is initialised with its slot info and
 * the shared click delegate, or hidden when its slot info is null.
 */
using UnityEngine;

public class MenuMountSlotContainerScript : MonoBehaviour
{
    public MountMenuItemScript leftItem = null;
    public MountMenuItemScript rightItem = null;

    public void InitMenuItemContainer(MountSlotInfo iLeftMountSlotInfo, MountSlotInfo iRightMountSlotInfo,
        MountMenuItemScript.MenuItemClickedDelegate iMenuItemClickedDelegate)
    {
        if (iLeftMountSlotInfo != null)
        {
            leftItem.InitScript(iLeftMountSlotInfo, iMenuItemClickedDelegate);
        }
        else
        {
            // A hidden item stays referenced, so GetLeftItem still returns it.
            leftItem.gameObject.SetActive(false);
        }

        if (iRightMountSlotInfo != null)
        {
            rightItem.InitScript(iRightMountSlotInfo, iMenuItemClickedDelegate);
        }
        else
        {
            rightItem.gameObject.SetActive(false);
        }
    }

    public MountMenuItemScript GetLeftItem()
    {
        return leftItem;
    }

    public MountMenuItemScript GetRightItem()
    {
        return rightItem;
    }
}
