/*
 * Drives the player attribute panel: it shows the top speed, acceleration and coin bonus levels
 * with progress bars, previews the reward for the next level, and offers a paid instant level-up.
 * Data comes from GameModel's player and item models, and updates are pushed in through
 * PlayerModel's synced, XP and language delegates, which are subscribed in Start.
 * RefreshPlayerStats and SetNextLevelRewardsInfo both switch the next-level section on or off
 * through a shared flag, so the layout is only rebuilt when its state really changes. Instant
 * level-up goes through a confirmation panel, and after a purchase further presses within ten
 * seconds skip the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttributePanel : MonoBehaviour
{
	/// <summary>
	/// Local x scale of a progress bar at 100 percent, and the value every bar gets once the player
	/// reaches the level cap.
	/// </summary>
	const float PROGRESS_BAR_FULL_SCALE_X = 700f;
	public tk2dButton 	levelUpButton;
	public SpriteText	levelUpNowText;
	public SpriteText 	levelUpDiamondAmountText;
	public SpriteText 	accelerationText;
	public SpriteText	topSpeedText;
	public SpriteText	coinBonus;
	public SpriteText 	nextLevelLabelText;
	public SpriteText 	nextLevelRewardText;
	public tk2dSprite	itemIconBGSprite;
	public tk2dSprite	itemCategorySprite;
	public tk2dSprite	itemSprite;
	public tk2dSprite	accelerationProgressBarLeft;
	public tk2dSprite	topSpeedProgressBarLeft;
	public tk2dSprite	coinBonusProgressBarLeft;
	public tk2dSprite	accelerationProgressBar;
	public tk2dSprite	topSpeedProgressBar;
	public tk2dSprite	coinBonusProgressBar;
	public GameObject	nextLevelLabelGO;
	public GameObject	coinIconGroup;
	public GameObject	diamondIconGroup;
		
	/// <summary>
	/// Set after a successful diamond level-up and cleared by ExpireQuickLevelUpSoon, so repeat
	/// presses buy immediately only for a short window.
	/// </summary>
	private bool levelUpConfirmed = false;
	
	public bool isAttributePanelOpened  { get; private set; }
	
	/// <summary>
	/// Makes the first PlayerModel sync always write the diamond cost text, even when that sync is
	/// not a first login.
	/// </summary>
	private bool firstTimeUpdateDiamondsToLevel = true;
	
	/// <summary>
	/// Starts true, so the first DisableNextLevelSection call applies the max-level layout, while
	/// an early EnableNextLevelSection call does nothing.
	/// </summary>
	private bool nextLevelSectionEnabled = true;
	
	
	protected void Awake()
	{
	}
	
	// Use this for initialization
	protected void Start ()
	{
		levelUpButton.viewCamera = MenuHandler.instance.HUDCamera;
		
		// Starts the panel moved out, with the status bar's XP group hidden, before any model
		// events arrive.
		HideAttributePanel();
		
		// These subscriptions are undone in OnDestroy; the static delegates would otherwise keep
		// calling a destroyed panel.
		PlayerModel.playerModelSyncedDelegate += PlayerModelSyncedHandler;
		PlayerModel.updateXPDelegate += UpdateXPHandler;
				
		levelUpButton.ButtonPressedEvent += LevelUpButtonHandler;
		
		PlayerModel.languageChangedDelegate += UpdateLanguage;
	}
	
	private void OnDestroy()
	{
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
		PlayerModel.playerModelSyncedDelegate -= PlayerModelSyncedHandler;
		PlayerModel.updateXPDelegate -= UpdateXPHandler;
	}

	/// <summary>
	/// Each of Show and Hide also moves the status bar's level text, so the text sits beside the XP
	/// group while the panel is open and in its other spot while it is closed.
	/// </summary>
	public void ShowAttributePanel()
	{
		GHTool.MoveIn(gameObject);
		isAttributePanelOpened = true;
		
		MenuHandler.instance.statusBar.xpGroup.SetActive(true);
		MenuHandler.instance.statusBar.playerLevelText.transform.localPosition = new Vector3(-0.7f, 0.72f, -0.28f);
	}
	
	public void HideAttributePanel()
	{
		GHTool.MoveOut(gameObject);
		isAttributePanelOpened = false;
		
		MenuHandler.instance.statusBar.xpGroup.SetActive(false);
		MenuHandler.instance.statusBar.playerLevelText.transform.localPosition = new Vector3(0.52f, 0.72f, -0.28f);
	}
	
	public void HideLevelUpPanel()
	{
		print ("HideLevelUpPanel");
		// Shifts the panel up by 4 units from wherever it is; calling this twice shifts it 8.
		gameObject.transform.localPosition += Vector3.up*4;
	}
	
	public void ShowLevelUpPanel()
	{
		print ("ShowLevelUpPanel");
		// Showing the level-up panel only moves this attribute panel out.
		HideAttributePanel();
	}

	/// <summary>
	/// Rebuilds the stat labels and bars from the current player level; it is called on every model
	/// sync and on every level-up.
	/// </summary>
	private void RefreshPlayerStats()
	{
		PlayerModel playerModel = GameModel.instance.playerModel;
				
		if(playerModel.level < PlayerModel.GetMaxLevelCap())
		{
			EnableNextLevelSection();
			SetNextLevelRewardsInfo(playerModel.level);
		}
		else
		{
			DisableNextLevelSection();			
		}
		
		int playerLevel = GameModel.instance.playerModel.level;
		
		// The left end caps are first re-enabled, then hidden for any attribute whose level is 0,
		// so a bar with no fill shows no cap.
		topSpeedProgressBarLeft.gameObject.SetActive(true);
		accelerationProgressBarLeft.gameObject.SetActive(true);
		coinBonusProgressBarLeft.gameObject.SetActive(true);

		if(PlayerModel.GetTopSpeedLevel(playerLevel) == 0)
		{
			topSpeedProgressBarLeft.gameObject.SetActive(false);
		}
		
		if(PlayerModel.GetAccelerationLevel(playerLevel) == 0)
		{
			accelerationProgressBarLeft.gameObject.SetActive(false);
		}

		if(playerModel.GetCoinBonusLevel() == 0)
		{
			coinBonusProgressBarLeft.gameObject.SetActive(false);
		}
		
		topSpeedText.Text = LocalizationModel.GetLocalizedString(292) + ": " + PlayerModel.GetTopSpeedLevel(playerLevel);
		accelerationText.Text = LocalizationModel.GetLocalizedString(291) + ": " + PlayerModel.GetAccelerationLevel(playerLevel);
		coinBonus.Text = LocalizationModel.GetLocalizedString(293) + ": " + playerModel.GetCoinBonusLevel();
		
		//update progress bar
		float newTopSpeedScaleX = PlayerModel.GetTopSpeedLevel(playerLevel) / PlayerModel.TOTAL_LEVEL_TOPSPEED * PROGRESS_BAR_FULL_SCALE_X;
		// Each bar's x scale is the attribute level divided by that attribute's total level count,
		// multiplied by the full-bar scale.
		float newAccelScaleX = PlayerModel.GetAccelerationLevel(playerLevel) / PlayerModel.TOTAL_LEVEL_ACCELERATION * PROGRESS_BAR_FULL_SCALE_X;
		float newCoinBonusScaleX = playerModel.GetCoinBonusLevel() / PlayerModel.TOTAL_LEVEL_COINBONUS * PROGRESS_BAR_FULL_SCALE_X;
		// At or above the level cap, all three bars are forced full, whatever the computed values
		// were.
		if(playerModel.level >= PlayerModel.GetMaxLevelCap())
		{
			newTopSpeedScaleX = PROGRESS_BAR_FULL_SCALE_X;
			newAccelScaleX = PROGRESS_BAR_FULL_SCALE_X;
			newCoinBonusScaleX = PROGRESS_BAR_FULL_SCALE_X;
		}
		
		// Only the x scale changes; y and z are copied from the current scale.
		topSpeedProgressBar.scale = new Vector3(newTopSpeedScaleX, topSpeedProgressBar.scale.y, topSpeedProgressBar.scale.z);
		accelerationProgressBar.scale = new Vector3(newAccelScaleX, accelerationProgressBar.scale.y, accelerationProgressBar.scale.z);
		coinBonusProgressBar.scale = new Vector3(newCoinBonusScaleX, coinBonusProgressBar.scale.y, coinBonusProgressBar.scale.z);
	}
	
	public void RefreshAttributePanel ()
	{
		// Refreshes only the reward preview, not the stat bars.
		SetNextLevelRewardsInfo(GameModel.instance.playerModel.level);
	}
	
	/// <summary>
	/// Shows the reward the player gets on reaching the level after the given one, in one of three
	/// layouts: currency, attribute or item.
	/// </summary>
	private void SetNextLevelRewardsInfo(int level)
	{
		// At the cap there is no next level, so the section is replaced by the max-level message
		// and nothing more is set.
		if(level >= PlayerModel.GetMaxLevelCap())
		{
			DisableNextLevelSection();
			return;
		}
		else
		{
			EnableNextLevelSection();
		}
		
		LevelUpRewardType rewardType = GameModel.instance.playerModel.GetLevelUpRewardType(level);
		
		// Both currency icons are hidden first, so at most the one that matches the reward stays
		// visible.
		diamondIconGroup.SetActive(false);
		coinIconGroup.SetActive(false);
		
		if(rewardType == LevelUpRewardType.rewardCoins || rewardType == LevelUpRewardType.rewardDiamonds)
		{
			itemIconBGSprite.spriteId = itemIconBGSprite.GetSpriteIdByName("menuItemButtonBG");
			// An all-zero color has zero alpha, which hides the item icon for currency rewards;
			// the attribute branch does the same.
			itemSprite.color = Vector4.zero;
			int amount;
			string currencyName;
			if(rewardType == LevelUpRewardType.rewardCoins)
			{
				itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGTrap");
				currencyName = LocalizationModel.GetLocalizedString(296);
				// The amount comes from level + 1, because the preview shows what the next level
				// grants; for example, at level 4 it reads level 5's rewardCoin.
				amount = GameModel.instance.playerModel.GetLevelInfo(level+1).rewardCoin;
				coinIconGroup.SetActive(true);
			}
			else
			{
				itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGSpeedBoost");
				currencyName = LocalizationModel.GetLocalizedString(297);
				amount = GameModel.instance.playerModel.GetLevelInfo(level+1).rewardDiamonds;
				diamondIconGroup.SetActive(true);
			}
	
			nextLevelRewardText.Text = amount + " " + currencyName;
		}
		else if(rewardType == LevelUpRewardType.acceleration 
			|| rewardType == LevelUpRewardType.topSpeed 
			|| rewardType == LevelUpRewardType.coin)
		{
			// Attribute rewards use a different background and show the attribute's new level, for
			// example "Lv.3" followed by the localized attribute name.
			itemIconBGSprite.spriteId = itemIconBGSprite.GetSpriteIdByName("menuAttributeButtonBG");
			itemSprite.color = Vector4.zero;
			
			string attributeName;
			if(rewardType == LevelUpRewardType.acceleration)
			{
				itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("menuAttributeAcceleration");
				attributeName = LocalizationModel.GetLocalizedString(291);
			}
			else if(rewardType == LevelUpRewardType.topSpeed)
			{
				itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("menuAttributeTopSpeed");
				attributeName = LocalizationModel.GetLocalizedString(292);
			}
			else
			{
				itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("menuAttributeCoinBonus");
				attributeName = LocalizationModel.GetLocalizedString(293);
			}
			
			nextLevelRewardText.Text = "Lv." + GameModel.instance.playerModel.GetLevelUpRewardLevel(level) + " " + attributeName;
			
			
		}
		else
		{
			itemIconBGSprite.spriteId = itemIconBGSprite.GetSpriteIdByName("menuItemButtonBG");
			itemSprite.color = Color.white;
			
			// The item shown depends on the character chosen in the customization panel; if it has
			// no temporary look info, Dust is used.
			CharacterLookInfo characterLookInfo = MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo;
			BaseCharacterID baseCharacterID = BaseCharacterID.Dust;
			if(characterLookInfo != null)
			{
				baseCharacterID = characterLookInfo.baseCharacterID;
			}
			
			ItemCategory itemCategory = GameModel.instance.itemModel.ConvertLevelUpRewardTypeToCategory(rewardType);
			ItemID itemId = GameModel.instance.itemModel.GetCharacterItemID(baseCharacterID, itemCategory);
			string itemName = GameModel.instance.itemModel.GetItemName(itemId);
			nextLevelRewardText.Text = "Lv." + GameModel.instance.playerModel.GetLevelUpRewardLevel(level) + " " + itemName;

			if(rewardType == LevelUpRewardType.speedBoost)
			{
				itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGSpeedBoost");
			}
			else if(rewardType == LevelUpRewardType.closeCombat)
			{
				itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGCloseCombat");
			}
			else if(rewardType == LevelUpRewardType.weakProjectile)
			{
				itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGWeakProjectile");
			}
			else if(rewardType == LevelUpRewardType.strongProjectile)
			{
				itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGStrongProjectile");
			}
			else if(rewardType == LevelUpRewardType.trap)
			{
				itemCategorySprite.spriteId = itemCategorySprite.GetSpriteIdByName("itemBGTrap");
			}
			
			// The icon sprite name is "itemIcon" followed by the ItemID's string form, so sprite
			// names must match the enum names.
			itemSprite.spriteId = itemSprite.GetSpriteIdByName("itemIcon"+itemId);

		}
		
	}

	/// <summary>
	/// Switches to the max-level layout: the level-up button and the label are hidden, and the
	/// reward text is enlarged and centered to hold the localized message.
	/// </summary>
	private void DisableNextLevelSection()
	{
		if(nextLevelSectionEnabled)
		{
			nextLevelSectionEnabled = false;
			FontModel.instance.SetDefaultMyraidFont(nextLevelRewardText);
			levelUpButton.gameObject.SetActive(false);
			nextLevelLabelGO.gameObject.SetActive(false);
			nextLevelRewardText.Text = LocalizationModel.GetLocalizedString(298);
			nextLevelRewardText.maxWidth = 10;
			nextLevelRewardText.SetCharacterSize(1.2f);
			nextLevelRewardText.transform.localPosition = new Vector3(0.0f, -2.3f, -1.0f);
			diamondIconGroup.SetActive(false);
			coinIconGroup.SetActive(false);
		}
	}
	
	/// <summary>
	/// Restores the normal layout and clears the reward text; callers such as
	/// SetNextLevelRewardsInfo then fill it in.
	/// </summary>
	private void EnableNextLevelSection()
	{
		if(!nextLevelSectionEnabled)
		{
			nextLevelSectionEnabled = true;
			levelUpButton.gameObject.SetActive(true);
			nextLevelLabelGO.gameObject.SetActive(true);
			nextLevelRewardText.Text = string.Empty;
			nextLevelRewardText.maxWidth = 4;
			nextLevelRewardText.SetCharacterSize(0.4f);
			nextLevelRewardText.transform.localPosition = new Vector3(2.386517f, -3.292561f, -1.0f);
			diamondIconGroup.SetActive(false);
			coinIconGroup.SetActive(false);
		}
	}
	
	public void PlayerModelSyncedHandler(bool iIsFirstLogin)
	{
		RefreshPlayerStats();
		
		// After the first update, the cost text changes only on a first login or through
		// UpdateXPHandler on a level-up.
		if(firstTimeUpdateDiamondsToLevel || iIsFirstLogin)
		{
			firstTimeUpdateDiamondsToLevel = false;
			levelUpDiamondAmountText.Text = GameModel.instance.playerModel.diamondsToLevel + string.Empty;
		}
	}	
	
	/// <summary>
	/// Only level-ups are handled; plain XP gains leave the panel as it is.
	/// </summary>
	private void UpdateXPHandler(float iCurrentAmount, float iAmountToBeAdded, bool iHasLevelUp, int iNewLevel, int iTotalXPRequired, int iDiamondsToLevel)
	{
		if(iHasLevelUp)
		{
			levelUpDiamondAmountText.Text = iDiamondsToLevel + string.Empty;
			RefreshPlayerStats();
			
			// The section is set again from iNewLevel, the level reported by the event, after
			// RefreshPlayerStats has set it from the model's level.
			if(iNewLevel >= PlayerModel.GetMaxLevelCap())
			{
				DisableNextLevelSection();
			}
			else
			{
				EnableNextLevelSection();
			}
		}
	}
	
	public void LevelUpButtonHandler(tk2dButton iButton)
	{
		// Within the quick level-up window, the purchase skips the confirmation panel.
		if(levelUpConfirmed)
		{
			LevelUpNow();
		}
		else
		{
			SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
			int diamondCost = GameModel.instance.playerModel.diamondsToLevel;
			string descriptionText = LocalizationModel.GetLocalizedString(332);
			// The "[num]" placeholder in the localized text becomes the diamond cost, wrapped in
			// color codes that switch to diamond blue and then back to the description color.
			descriptionText = GHTool.ReplaceStringInString(descriptionText, "[num]", GHConst.COLOR_DIAMOND_BLUE + diamondCost + GHConst.COLOR_ALERT_PANEL_DESCRIPTION);
			
			
			MenuHandler.CreateConfirmationPanel(LevelUpYesHandler,
														null,
														null,
														LocalizationModel.GetLocalizedString(275),
														descriptionText);
		}
	}
	
	/// <summary>
	/// Closes the quick level-up window ten seconds after the most recent purchase.
	/// </summary>
	IEnumerator ExpireQuickLevelUpSoon()
	{
		yield return new WaitForSeconds(10);
		levelUpConfirmed = false;
	}
	
	private void LevelUpYesHandler (PanelScript iPanelScript)
	{
		LevelUpNow();
	}
	
	private void LevelUpNow()
	{
		
		SoundManager.instance.PlaySound(SoundEnum.PurchaseSound);
		int diamondCost = GameModel.instance.playerModel.diamondsToLevel;
		
		PlayerModel playerModel = GameModel.instance.playerModel;
		// If diamonds fall short, the funding panel asks for the difference; for example, a cost
		// of 30 with 12 diamonds asks for 18.
		if(playerModel.diamonds < diamondCost)
		{
			MenuHandler.CreateFundingPanel(false, diamondCost - (int) playerModel.diamonds, IAPConvertType.LevelUp, string.Empty);
		}
		else
		{
			GameModel.instance.playerModel.LevelUpPlayer();
			levelUpConfirmed = true;
			
			// Stopping by name first restarts the ten-second window, so each purchase extends it
			// rather than running two timers.
			StopCoroutine("ExpireQuickLevelUpSoon");
			StartCoroutine("ExpireQuickLevelUpSoon");

		}
	}
	
	/// <summary>
	/// The fonts are set before the texts, so new glyphs render in the font for the language. The
	/// stat labels receive the name only, and their levels return at the next RefreshPlayerStats.
	/// </summary>
	private void UpdateLanguage()
	{
		FontModel fontModel = FontModel.instance;
		fontModel.SetAttributeLevelUpNowFont(levelUpNowText);
		fontModel.SetDefaultMyraidFont(accelerationText);
		fontModel.SetDefaultMyraidFont(topSpeedText);
		fontModel.SetDefaultMyraidFont(coinBonus);
		fontModel.SetDefaultMyraidFont(nextLevelLabelText);
		fontModel.SetDefaultMyraidFont(nextLevelRewardText);
		
		levelUpNowText.Text = LocalizationModel.GetLocalizedString(294);
		accelerationText.Text = LocalizationModel.GetLocalizedString(291);
		topSpeedText.Text = LocalizationModel.GetLocalizedString(292);
		coinBonus.Text = LocalizationModel.GetLocalizedString(293);
		nextLevelLabelText.Text = LocalizationModel.GetLocalizedString(295);
		SetNextLevelRewardsInfo(GameModel.instance.playerModel.level);
	}
}
