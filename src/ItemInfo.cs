/*
 * Immutable item record holding its ID, its category, and per-language arrays of name and
 * description text.
 */
using UnityEngine;

public class ItemInfo
{
	public ItemInfo(ItemID iItemID, ItemCategory iItemCategory, string[] iItemName, string[] iItemDescription) {
		itemID = iItemID;
		itemCategory = iItemCategory;
		itemName = iItemName;
		itemDescription = iItemDescription;
	}
	
	public ItemID itemID { get; private set; }
	public ItemCategory itemCategory { get; private set; }
	public string[] itemName { get; private set; }
	public string[] itemDescription { get; private set; }
}
