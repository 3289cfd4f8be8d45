//Holds information regarding a character and which items he uses. Useful for setting
//initial values
public class CharacterItemInfo
{
	/// <summary>
	/// Stores one item ID per slot, then copies the slot that matches iUniqueItemCategory into
	/// uniqueItemID. When the category names one of the six slots, uniqueItemID duplicates that
	/// slot's value.
	/// </summary>
	public CharacterItemInfo(BaseCharacterID baseCharacterID, ItemID weakProjectileItemID, ItemID strongProjectileItemID, 
			ItemID closeCombatItemID, ItemID speedBoostItemID, ItemID trapItemID, ItemID overPowerItemID,
			ItemCategory iUniqueItemCategory)
	{
		this.baseCharacterID = baseCharacterID;
		
		this.weakProjectileItemID = weakProjectileItemID;
		this.strongProjectileItemID = strongProjectileItemID;
		
		this.closeCombatItemID = closeCombatItemID;
		
		this.speedBoostItemID = speedBoostItemID;
		
		this.trapItemID = trapItemID;
		
		this.overPowerItemID = overPowerItemID;
		
		//If an item is a unique item, there are special things we'll want to do with it
		uniqueItemCategory = iUniqueItemCategory;
		// The categories are tested one at a time; for example, ItemCategory.Trap copies
		// trapItemID. A category that matches none of the six branches leaves uniqueItemID at its
		// default value, while uniqueItemCategory still records the category.
		if (iUniqueItemCategory == ItemCategory.WeakProjectile)
		{
			uniqueItemID = weakProjectileItemID;
		}
		else if (iUniqueItemCategory == ItemCategory.StrongProjectile)
		{
			uniqueItemID = strongProjectileItemID;
		}
		else if (iUniqueItemCategory == ItemCategory.CloseCombat)
		{
			uniqueItemID = closeCombatItemID;
		}
		else if (iUniqueItemCategory == ItemCategory.Trap)
		{
			uniqueItemID = trapItemID;
		}
		else if (iUniqueItemCategory == ItemCategory.SpeedBoost)
		{
			uniqueItemID = speedBoostItemID;
		}
		else if (iUniqueItemCategory == ItemCategory.OverPower)
		{
			uniqueItemID = overPowerItemID;
		}
	}
	
	public BaseCharacterID baseCharacterID
	{
		get;
		private set;
	}
	
	public ItemID weakProjectileItemID
	{
		get;
		private set;
	}
	
	public ItemID strongProjectileItemID
	{
		get;
		private set;
	}
	
	public ItemID closeCombatItemID
	{
		get;
		private set;
	}
	
	public ItemID speedBoostItemID
	{
		get;
		private set;
	}
	public ItemID trapItemID
	{
		get;
		private set;
	}
	
	public ItemID overPowerItemID
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Has no value of its own: it mirrors whichever slot uniqueItemCategory selected during
	/// construction.
	/// </summary>
	public ItemID uniqueItemID
	{
		get;
		private set;
	}
	
	public ItemCategory uniqueItemCategory
	{
		get;
		private set;
	}
}
