/*
 * Shows a level-up reward. InitializeLevelUpPanel reads the reward for the level just left and
 * sets fonts, colored texts and icons for one of three reward kinds. For coin or diamond rewards
 * it also stores the amount and a flag. The okay button, wired in Start, refreshes the character
 * panel, credits the stored amount and destroys the panel.
 */
using UnityEngine;

public class LevelUpPanelScript : PanelScript 
{
    public SpriteText titleText;
    public SpriteText subtitleText;
    public SpriteText descriptionText;
    public SpriteText rewardText;

    public tk2dButton okayButton;
    public SpriteText okayButtonText;

    public tk2dSprite itemIconBGSprite;
    public tk2dSprite itemCategorySprite;
    public tk2dSprite itemSprite;
    
    public GameObject coinIconGroup;
    public GameObject diamondIconGroup;

    public Color greyCol;
    public Color orangeCol;
    public Color blueCol;
	
    /// <summary>
    /// Set by InitializeLevelUpPanel and read by OkayButtonHandler. Each init call sets at most one
    /// of the two flags, and that flag picks which currency is credited.
    /// </summary>
    private bool needToAddCoins = false;
    private bool needToAddDiamonds = false;
    private int amountToAdd = 0;

    protected override void Start()
    {
        base.Start();
        
        okayButton.viewCamera = MenuHandler.instance.HUDCamera;
        okayButton.ButtonPressedEvent += OkayButtonHandler;
    }

    public void InitializeLevelUpPanel(int newLevel)
    {
        FontModel fontModel = FontModel.instance;
        fontModel.SetLevelUpTitleFont(titleText);
        fontModel.SetLevelUpDescriptionFont(subtitleText);
        fontModel.SetLevelUpDescriptionFont(descriptionText);
        fontModel.SetDefaultMyraidFont(okayButtonText);
        fontModel.SetDefaultMyraidFont(rewardText);
        
        // Reward type and level are looked up by the previous level, so reaching level 5 reads the
        // entry for 4. GetLevelInfo below adds one back to get level 5's info.
        int prevLevel = newLevel - 1;

        // Adding a Color to a string puts the color's string form in front of the text, so each
        // segment is led by its own color value.
        titleText.Text = orangeCol + LocalizationModel.GetLocalizedString(275);
        subtitleText.Text = greyCol + LocalizationModel.GetLocalizedString(276);
        descriptionText.Text = greyCol + GHTool.ReplaceStringInString(LocalizationModel.GetLocalizedString(277), "<level>", (orangeCol + "" + newLevel + "!"));
        string rewardString = blueCol + LocalizationModel.GetLocalizedString(278) + " " + greyCol + "Lv."+
            GameModel.instance.playerModel.GetLevelUpRewardLevel(prevLevel) + " ";
        
        LevelUpRewardType rewardType = GameModel.instance.playerModel.GetLevelUpRewardType(prevLevel);

        okayButtonText.Text = LocalizationModel.GetLocalizedString(12);

		// Both currency groups start hidden, and only the coin or diamond branch turns one back
		// on.
		diamondIconGroup.SetActive(false);
		coinIconGroup.SetActive(false);

        if (rewardType == LevelUpRewardType.rewardCoins || rewardType == LevelUpRewardType.rewardDiamonds)
        {
            itemIconBGSprite.spriteId = itemIconBGSprite.GetSpriteIdByName("menuItemButtonBG");
            // A zero color makes the item sprite transparent, since these rewards show only a
            // background and a category sprite.
            itemSprite.color = Vector4.zero;

            int reward;
            string rewardTypeString;
            
            if (rewardType == LevelUpRewardType.rewardCoins)
            {
                itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGTrap");
                rewardTypeString = LocalizationModel.GetLocalizedString(296);
                reward = GameModel.instance.playerModel.GetLevelInfo(prevLevel + 1).rewardCoin;
				coinIconGroup.SetActive(true);
                needToAddCoins = true;
            }

            else 
            {
                itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGSpeedBoost");
                rewardTypeString = LocalizationModel.GetLocalizedString(297);
                reward = GameModel.instance.playerModel.GetLevelInfo(prevLevel + 1).rewardDiamonds;
				diamondIconGroup.SetActive(true);
                needToAddDiamonds = true;
            }                              
            // Rebuilds the prefix without the "Lv." part, so the text reads as an amount followed
            // by the currency label.
            rewardString = blueCol + LocalizationModel.GetLocalizedString(278) + " " + greyCol;
            rewardText.Text = rewardString + reward + " " + rewardTypeString;
            amountToAdd = reward;
        }       
        else if (rewardType == LevelUpRewardType.acceleration || rewardType == LevelUpRewardType.topSpeed || rewardType ==  LevelUpRewardType.coin)
        {
            itemIconBGSprite.spriteId = itemIconBGSprite.GetSpriteIdByName("menuAttributeButtonBG");
            itemSprite.color = Vector4.zero;
            
            string rewardTypeString;
            
            if (rewardType == LevelUpRewardType.acceleration)
            {
                itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("menuAttributeAcceleration");
                rewardTypeString = LocalizationModel.GetLocalizedString(291);
            }
            else if (rewardType == LevelUpRewardType.topSpeed)
            {
                itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("menuAttributeTopSpeed");
                rewardTypeString = LocalizationModel.GetLocalizedString(292);
            }
            else
            {
                itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("menuAttributeCoinBonus");
                rewardTypeString = LocalizationModel.GetLocalizedString(293);
            }
            rewardText.Text = rewardString + " " + rewardTypeString;
        }
        else //iconbg and itemicon
        {
            itemIconBGSprite.spriteId = itemIconBGSprite.GetSpriteIdByName("menuItemButtonBG");
            itemSprite.color = Color.white;

            //get character info
            CharacterLookInfo characterLookInfo = MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo;
            // Falls back to Dust when the customization panel holds no temporary look, so an item
            // can still be resolved.
            BaseCharacterID baseCharacterID = BaseCharacterID.Dust;

            if (characterLookInfo != null)
            {
                baseCharacterID = characterLookInfo.baseCharacterID;
            }

            //get item info
            ItemCategory itemCategory = GameModel.instance.itemModel.ConvertLevelUpRewardTypeToCategory(rewardType);
            // The item comes from the reward's category for that character, so the same reward
            // type can name different items for different characters.
            ItemID itemID = GameModel.instance.itemModel.GetCharacterItemID(baseCharacterID, itemCategory);
            string itemName = GameModel.instance.itemModel.GetItemName(itemID);

            rewardText.Text = rewardString + " " + itemName;
            
            // A reward type that matches none of these leaves the category sprite as it was.
            if (rewardType == LevelUpRewardType.speedBoost)
            {
                itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGSpeedBoost");
            }
            else if (rewardType == LevelUpRewardType.closeCombat)
            {
                itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGCloseCombat");
            }
            else if (rewardType == LevelUpRewardType.weakProjectile)
            {
                itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGWeakProjectile");
            }
            else if (rewardType == LevelUpRewardType.strongProjectile)
            {
                itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGStrongProjectile");
            }
            else if (rewardType == LevelUpRewardType.trap)
            {
                itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGTrap");
            }
            
            // Icon sprite names must be "itemIcon" followed by the ItemID member name.
            itemSprite.spriteId = itemSprite.GetSpriteIdByName("itemIcon" + itemID.ToString());
        }
    }

    private void OkayButtonHandler(tk2dButton iButton)
    {
        //update the ui to make sure things are updated correctly
        MenuHandler.instance.mainMenu.characterPanel.RefreshItemUI();

        if (needToAddCoins)
        {
			GameModel.instance.playerModel.AddCoins(amountToAdd);
        }

        else if (needToAddDiamonds)
		{
			GameModel.instance.playerModel.AddDiamonds(amountToAdd);
        }
        // Clearing the state means that a second call before the deferred Destroy credits nothing
        // more.
        needToAddCoins = false;
        needToAddDiamonds = false;
		amountToAdd = 0;

        Destroy(gameObject);
    }
}
