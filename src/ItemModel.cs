/*
 * Holds the item tables loaded from three text assets and answers lookups on them.
 * InitializeItemModel fills three dictionaries keyed by item category, item ID and base character;
 * until then every lookup misses and returns its fallback. Names and descriptions are picked by
 * the player's language option, and item levels by category and player level. An item-box roll
 * uses per-position category weights, then takes the character's item for the chosen category.
 * Item IDs and weapon IDs convert by enum value and are accepted only when both enums give that
 * value the same name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemModel {
	// ===========================================================
	// Fields
	// ===========================================================
    
    private Dictionary<ItemCategory, ItemCategoryInfo> allItemCategoryInfo = new Dictionary<ItemCategory, ItemCategoryInfo>();
    /// <summary>
    /// Each character's item ID for every category, plus its unique category.
    /// </summary>
    private Dictionary<BaseCharacterID, CharacterItemInfo> allCharacterItemInfo = new Dictionary<BaseCharacterID, CharacterItemInfo>();
    /// <summary>
    /// Item category and localized names and descriptions for each item ID.
    /// </summary>
    private Dictionary<ItemID, ItemInfo> allItemInfo = new Dictionary<ItemID, ItemInfo>();

	// ===========================================================
	// Constructors
	// ===========================================================

	public ItemModel() {
		
	}

	// ===========================================================
	// Getter & Setter
	// ===========================================================
    
    public string GetItemName(ItemID iItemID) {
        ItemInfo itemInfo = null;
        allItemInfo.TryGetValue(iItemID, out itemInfo);
        if (itemInfo != null) {
            // The language option's int value indexes the per-language arrays filled by
            // LoadItemInfo, so it must be below GHConst.LANGUAGE_COUNT.
            return itemInfo.itemName[(int)GameModel.instance.playerModel.optionLanguage];
        } else {
            // An unknown ID logs a warning and shows "-" in place of a name.
            Debug.LogWarning(iItemID + " does not exist!");
            return "-";
        }
    }
    
    public string GetItemDescription(ItemID iItemID) {
        ItemInfo itemInfo = null;
        allItemInfo.TryGetValue(iItemID, out itemInfo);
        if (itemInfo != null) {
            return itemInfo.itemDescription[(int)GameModel.instance.playerModel.optionLanguage];
        } else {
            Debug.LogWarning(iItemID + " does not exist!");
            return "-";
        }
    }
    
    public ItemCategory GetItemCategory(ItemID itemID) {
        // Items missing from the table report ItemCategory.none.
        ItemCategory itemCategory = ItemCategory.none;
        ItemInfo itemInfo = null;
        allItemInfo.TryGetValue(itemID, out itemInfo);
        if (itemInfo != null) {
            itemCategory = itemInfo.itemCategory;
        }
        return itemCategory;
    }
    
    public ItemCategory GetUniqueItemCategory(BaseCharacterID iCharacterID) {
        ItemCategory uniqueItemCategory = ItemCategory.none;
        CharacterItemInfo characterItemInfo = null;
        allCharacterItemInfo.TryGetValue(iCharacterID, out characterItemInfo);
        if (characterItemInfo != null) {
            uniqueItemCategory = characterItemInfo.uniqueItemCategory;
        }
        return uniqueItemCategory;
    }
    
    public ItemID GetCharacterItemID(BaseCharacterID baseCharacterID, ItemCategory itemCategory) {
        CharacterItemInfo characterItemInfo = null;
        allCharacterItemInfo.TryGetValue(baseCharacterID, out characterItemInfo);
        // Only an exact CharacterItemInfo is accepted; a subclass instance, like a missing
        // character, yields ItemID.none.
        if (characterItemInfo != null && characterItemInfo.GetType() == typeof(CharacterItemInfo)) {
            if (itemCategory == ItemCategory.CloseCombat) {
                return characterItemInfo.closeCombatItemID;
            } else if (itemCategory == ItemCategory.SpeedBoost) {
                return characterItemInfo.speedBoostItemID;
            } else if (itemCategory == ItemCategory.StrongProjectile) {
                return characterItemInfo.strongProjectileItemID;
            } else if (itemCategory == ItemCategory.Trap) {
                return characterItemInfo.trapItemID;
            } else if (itemCategory == ItemCategory.WeakProjectile) {
                return characterItemInfo.weakProjectileItemID;
            } else if (itemCategory == ItemCategory.OverPower) {
                return characterItemInfo.overPowerItemID;
            }
            // Categories without a slot, such as none, give ItemID.none.
            return ItemID.none;
        }
        return ItemID.none;
    }

    
    public WeaponID GetWeaponIDFromItemID(ItemID itemID) {
        // The cast keeps the numeric value. ToString gives the member name or, for a value the
        // enum lacks, the number as text. The ID therefore converts only if both enums name that
        // value identically: a value named the same in both comes back, while a value WeaponID
        // lacks prints as digits, the names differ, and WeaponID.none is returned.
        WeaponID weaponID = (WeaponID)itemID; 
        if (weaponID.ToString().Equals(itemID.ToString())) { // Check whether both exists and valid
            return weaponID;
        }
        return WeaponID.none;
    }
    
    public ItemID GetItemIDFromWeaponID(WeaponID weaponID) {
        // Mirrors GetWeaponIDFromItemID in the other direction.
        ItemID itemID = (ItemID)weaponID; 
        if (itemID.ToString().Equals(weaponID.ToString())) { // Check whether both exists and valid
            return itemID;
        }
        return ItemID.none;
    }
    
    public int GetItemLevel(ItemID iItemID) {
        // Uses the local player's level, so the result is the level of this player's own items.
        return GetItemLevelFromItemCategory(GetItemCategory(iItemID), GameModel.instance.playerModel.level);
    }
    
    public int GetItemLevelFromItemCategory(ItemCategory itemCategory, int playerLevel) {
        if (itemCategory == ItemCategory.CloseCombat) {
            return PlayerModel.GetCloseCombatItemLevel(playerLevel);
        } else if (itemCategory == ItemCategory.SpeedBoost) {
            return PlayerModel.GetSpeedBoostItemLevel(playerLevel);
        } else if (itemCategory == ItemCategory.StrongProjectile) {
            return PlayerModel.GetStrongProjectileItemLevel(playerLevel);
        } else if (itemCategory == ItemCategory.WeakProjectile) {
            return PlayerModel.GetWeakProjectileItemLevel(playerLevel);
        } else if (itemCategory == ItemCategory.Trap) {
            return PlayerModel.GetTrapItemLevel(playerLevel);
        } else if (itemCategory == ItemCategory.OverPower) {
            // OverPower items, like unknown categories, are always level 0.
            return 0;
        } else {
            return 0;
        } 
    }
    
    public ItemID GetRandomItemID(BaseCharacterID iBaseCharacterID) {
        // The odds are fixed regardless of race position: WeakProjectile 15%, StrongProjectile
        // 15%, CloseCombat 20%, SpeedBoost 15%, OverPower 15%, Trap 20%. For example, rand 0.55 is
        // past 0.5 but below 0.65, so it picks SpeedBoost.
        float rand = UnityEngine.Random.value;
        ItemCategory itemCategory = ItemCategory.WeakProjectile;
        
        if (rand < 0.15f) {
            itemCategory = ItemCategory.WeakProjectile;
        } else if (rand < 0.3f) {
            itemCategory = ItemCategory.StrongProjectile;
        } else if (rand < 0.5f) {
            itemCategory = ItemCategory.CloseCombat;
        } else if (rand < 0.65f) {
            itemCategory = ItemCategory.SpeedBoost;
        } else if (rand < 0.8f) {
            itemCategory = ItemCategory.OverPower;
        } else {
            itemCategory = ItemCategory.Trap;
        }
        return GetCharacterItemID(iBaseCharacterID, itemCategory);
    }
    
    public ItemCategory ConvertLevelUpRewardTypeToCategory(LevelUpRewardType iLevelUpRewardType) {
        ItemCategory itemCategory = ItemCategory.none;
        // OverPower has no reward type here, and any type not listed maps to ItemCategory.none.
        if (iLevelUpRewardType == LevelUpRewardType.speedBoost) {
            itemCategory = ItemCategory.SpeedBoost;
        } else if (iLevelUpRewardType == LevelUpRewardType.closeCombat) {
            itemCategory = ItemCategory.CloseCombat;
        } else if (iLevelUpRewardType == LevelUpRewardType.weakProjectile) {
            itemCategory = ItemCategory.WeakProjectile;
        } else if (iLevelUpRewardType == LevelUpRewardType.strongProjectile) {
            itemCategory = ItemCategory.StrongProjectile;
        } else if (iLevelUpRewardType == LevelUpRewardType.trap) {
            itemCategory = ItemCategory.Trap;
        }
        return itemCategory;
    }

    public ItemID GetItemBoxItemID(int positionInRace, BaseCharacterID characterID) {
        // Unlike GetRandomItemID, the odds here depend on positionInRace, which counts from 1.
        ItemCategory itemCategory = GetRandomItemCategoryFromWeights(positionInRace);
        
        return GetCharacterItemID(characterID, itemCategory);
    }
    
    protected ItemCategory GetRandomItemCategoryFromWeights(int positionInRace) {
        // Walks category values 1 through 6 in order, adding each one's weight for this position
        // until the running total reaches rand. With weights 0.2 and 0.3 for the first two and
        // rand 0.35, the total is 0.2 and then 0.5, so the second category is returned.
        float rand = UnityEngine.Random.value;
        float totalPercent = 0.0f; 
        for (int i=1; i<=6; ++i) {
            ItemCategoryInfo itemCategoryInfo;
            allItemCategoryInfo.TryGetValue((ItemCategory)i, out itemCategoryInfo);
            
            // positionInRace 1 reads weights[0]; the loader stores four weights per category.
            totalPercent += itemCategoryInfo.weights[positionInRace-1];    
            if (rand <= totalPercent) {
                return itemCategoryInfo.itemCategory;
            }
        }
        
        // If the weights sum below rand, the roll falls through to Trap.
        return ItemCategory.Trap;   
    }
    
    // ===========================================================
	// Methods
	// ===========================================================
    
    public void InitializeItemModel() {
        // Must run before any getter. Each load adds to its own dictionary, so this can run only
        // once, because Dictionary.Add throws on a key already present.
        LoadItemCategoryInfo();
        LoadItemInfo();
        LoadCharacterItemInfo();
    }
    
    private void LoadItemCategoryInfo() {
        string filePath = "Documents/ItemCategoryInfo";
        // Resources.Load takes the path under a Resources folder, without the file extension.
        TextAsset ta = (TextAsset)Resources.Load(filePath, typeof(TextAsset));    
        if (ta == null) {
            Debug.LogError("Can't load ItemCategoryInfo.txt");
        }
        string text = ta.text;    
        
        string[] lines = text.Split('\n');    
        
        // Starting at 1 skips the first line; any later line whose first token is the header name
        // is skipped by the check below.
        for (int i=1; i<lines.Length; ++i) {
            string line = lines[i];    
            
            if (line.Trim() == String.Empty) {
                continue;
            }   
            
            string[] tokens = GHTool.ParseRow(line);
            if (tokens[0].Trim() == "ItemCategory" || tokens[0].Trim() == String.Empty) // Skip header and empty rows
                continue;

            string itemCategoryStr = (tokens[0].Trim());
            // Rows whose category name is not an ItemCategory member are logged and skipped.
            object itemCategoryEnum = GHTool.GetEnum(typeof(ItemCategory), itemCategoryStr);
            if (itemCategoryEnum == null) {
                Debug.LogWarning(itemCategoryStr + " is not found in GHConst.ItemCategory");
                continue;
            }
            ItemCategory itemCategory = (ItemCategory)(int)itemCategoryEnum;    
            
            float weightFirst = (float) System.Convert.ToDouble(tokens[1]);
            
            float weightSecond = (float) System.Convert.ToDouble(tokens[2]);
            float weightThird = (float) System.Convert.ToDouble(tokens[3]);
            float weightFourth = (float) System.Convert.ToDouble(tokens[4]);
            
            ItemCategoryInfo itemCategoryInfo = new ItemCategoryInfo(itemCategory, weightFirst, weightSecond, weightThird, weightFourth);
            
            // A category listed twice makes Dictionary.Add throw.
            allItemCategoryInfo.Add(itemCategory, itemCategoryInfo);
        }  
    }
    
    private void LoadItemInfo() {
        string filePath = "Documents/ItemInfo";
        TextAsset ta = (TextAsset)Resources.Load(filePath, typeof(TextAsset));    
        if (ta == null) {
            Debug.LogError("Can't load ItemInfo.txt");
        }
        string text = ta.text;    
        
        string[] lines = text.Split('\n');    
        for (int i=1; i<lines.Length; ++i) {
            string line = lines[i];    
            
            if (line.Trim() == String.Empty) {
                continue;
            }   
            
            string[] tokens = GHTool.ParseRow(line);
            if (tokens[0].Trim() == "ItemID" || tokens[0].Trim() == String.Empty) // Skip header and empty rows
                continue;

            // Row layout: ID, category, then the name and description in language 0, then a name
            // and description pair for each further language.
            string itemIDStr = (tokens[0].Trim());
            object itemIDEnum = GHTool.GetEnum(typeof(ItemID), itemIDStr);
            if (itemIDEnum == null) {
                Debug.LogWarning(itemIDStr + " is not found in GHConst.ItemID");
                continue;
            }
            ItemID itemID = (ItemID)(int)itemIDEnum;    

            string itemCategoryStr = (tokens[1].Trim());
            // itemIDEnum is reused here to hold the parsed category.
            itemIDEnum = GHTool.GetEnum(typeof(ItemCategory), itemCategoryStr);
            if (itemIDEnum == null) {
                Debug.LogWarning(itemCategoryStr + " is not found in GHConst.ItemCategory");
                continue;
            }
            ItemCategory itemCategory = (ItemCategory)(int)itemIDEnum;    
            
            string[] itemNames = new string[GHConst.LANGUAGE_COUNT];
            string[] itemDescriptions = new string[GHConst.LANGUAGE_COUNT];
            itemNames[0] = tokens[2].Trim();                           
            itemDescriptions[0] = tokens[3].Trim();
            for (int j=1; j<GHConst.LANGUAGE_COUNT; ++j) {
                // Language j reads its name from column (j-1)*2+4 and its description from
                // (j-1)*2+5. Language 1 uses columns 4 and 5, language 2 uses columns 6 and 7, so
                // a row needs 2 * LANGUAGE_COUNT + 2 columns.
                itemNames[j] = tokens[(j-1)*2+4].Trim();  
            }
          
            for (int j=1; j<GHConst.LANGUAGE_COUNT; ++j) {
                itemDescriptions[j] = tokens[(j-1)*2+5].Trim();    
            }        
            ItemInfo itemInfo = new ItemInfo(itemID, itemCategory, itemNames, itemDescriptions);        
                
            allItemInfo.Add(itemID, itemInfo);
        }      
    }
    
    private void LoadCharacterItemInfo() {
        string filePath = "Documents/CharacterItemInfo";
        TextAsset ta = (TextAsset)Resources.Load(filePath, typeof(TextAsset));    
        if (ta == null) {
            Debug.LogError("Can't load CharacterItemInfo.txt");
        }
        string text = ta.text;    
        
        string[] lines = text.Split('\n');    
        
        for (int i=1; i<lines.Length; ++i) {
            string line = lines[i];            
            if (line.Trim() == String.Empty) {
                continue;
            }   
            
            string[] tokens = GHTool.ParseRow(line);
            if (tokens[0].Trim() == "BaseCharacterID" || tokens[0].Trim() == String.Empty) // Skip header and empty rows
                continue;

            string baseCharacterIDStr = (tokens[0].Trim());
            object baseCharacterIDEnum = GHTool.GetEnum(typeof(BaseCharacterID), baseCharacterIDStr);
            if (baseCharacterIDEnum == null) {
                Debug.LogWarning(baseCharacterIDStr + " is not found in GHConst.BaseCharacterID");
                continue;
            }
            BaseCharacterID baseCharacterID = (BaseCharacterID)(int)baseCharacterIDEnum;    
            
            // Columns 1 to 6 hold six item IDs, passed in this order to the CharacterItemInfo
            // constructor.
            ItemID[] itemIDs = new ItemID[6];            
            for (int j=0; j<6; ++j) {
                string itemIDStr = (tokens[1+j].Trim());
                object itemIDEnum = GHTool.GetEnum(typeof(ItemID), itemIDStr);
                if (itemIDEnum == null) {
                    Debug.LogWarning(itemIDStr + " is not found in GHConst.ItemID");
                    // An unknown name is logged and its slot keeps the enum's default value 0; the
                    // row is still stored.
                    continue;
                }
                itemIDs[j] = (ItemID)(int)itemIDEnum;   
            }
            
            string uniqueItemCategoryStr = tokens[7].Trim();
            object itemCategoryEnum = GHTool.GetEnum(typeof(ItemCategory), uniqueItemCategoryStr);
            // Column 7 is the unique category; an unknown name falls back to WeakProjectile.
            ItemCategory uniqueItemCategory = ItemCategory.WeakProjectile;
            if (itemCategoryEnum == null) {
                Debug.LogWarning(uniqueItemCategoryStr + " is not found in GHConst.ItemCategory");
            } else {
                uniqueItemCategory = (ItemCategory)(int)itemCategoryEnum;    
            }
            
            CharacterItemInfo characterItemInfo = new CharacterItemInfo(baseCharacterID, itemIDs[0], itemIDs[1], itemIDs[2], itemIDs[3], itemIDs[4], itemIDs[5], uniqueItemCategory);
            // A character listed twice makes Dictionary.Add throw.
            allCharacterItemInfo.Add(baseCharacterID, characterItemInfo);
        }   
    }
}
