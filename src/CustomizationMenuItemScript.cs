/*
 * Drives one tile of the customization menu: icon, name, cost or lock label, a "new" badge, and a
 * tap that reports the item's customization ID to the delegate given to InitScript. InitScript
 * sets the fixed parts from CustomizationModel, and UpdateUI reapplies the parts that depend on
 * whether the item is Locked, InStore or Purchased. SetToInStoreFromLocked and
 * PlayPurchaseAnimation handle the unlock and purchase moments. UpdateLanguage, hooked to
 * PlayerModel.languageChangedDelegate from Start until OnDestroy, rewrites the texts in the
 * current language. The purchase particle prefab is shared by all tiles and loaded once through
 * LoadBuyItemPS.
 */
using UnityEngine;

public class CustomizationMenuItemScript : MonoBehaviour 
{
	public tk2dSprite itemIcon;
	public SpriteText displayName;
	public tk2dSprite costSprite;
	public SpriteText costText;
	public UIButton itemButton;
	public tk2dSlicedSprite lockedSprite;
	public SpriteText lockedText;
	public tk2dSprite newIcon;
	
	/// <summary>
	/// Full colour marks purchased items; the dark tint marks locked and in-store ones.
	/// </summary>
	private Color COLOR_ORIGINAL = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	private Color COLOR_SEMI_BLACK = new Color(0.2f, 0.2f, 0.2f, 1.0f);
	/// <summary>
	/// Set by InitScript and read by UpdateUI, the click handlers, UpdateLanguage and
	/// PlayPurchaseAnimation, so InitScript must run before any of them.
	/// </summary>
	private int customizationID;
	private GameObject newIconGO;
	public delegate void MenuItemClickedDelegate(int iCustomizationID);
	public MenuItemClickedDelegate menuItemClickedDelegate;
	
	protected static GameObject buyItemPS;
	
	/// <summary>
	/// Prefixes put in front of parts of lockedText: one before the word "LOCKED", another before
	/// the level or objective count.
	/// </summary>
	public static string LOCKED_COLOR = "[#d32f0e]";
	public static string OBJ_LOCKED_COLOR = "[#73b320]";
	public static string LVL_LOCKED_COLOR = "[#51a5d5]";
	
	protected static bool initialized = false;
	
	/// <summary>
	/// Loads the prefab on the first call only; later calls do nothing even if that load gave null,
	/// and PlayPurchaseAnimation skips the effect while it is null.
	/// </summary>
	public static void LoadBuyItemPS()
	{
		if(initialized)
		{
			return;	
		}
		buyItemPS = Resources.Load("Prefabs/BuyItemPS") as GameObject;
		initialized = true;
	}

	void Awake () 
	{
	}
	
	/// <summary>
	/// SetToInStoreFromLocked may run Start before Unity does; this flag stops Unity's later call
	/// from registering the button and language handlers a second time and from hiding the badge
	/// again.
	/// </summary>
	protected bool startCalled = false;
	// Use this for initialization
	void Start () 
	{
		if(startCalled)
		{
			return;
		}
		
		itemButton.AddInputDelegate( ButtonClickHandler );

		newIcon.gameObject.SetActive(false);
		
		startCalled = true;
		
		PlayerModel.languageChangedDelegate += UpdateLanguage;
	}

	/// <summary>
	/// Builds "icon" + category name + type name, for example category "Hat" and type "Red" give
	/// "iconHatRed"; type "none" gives "iconNone".
	/// </summary>
	public static string GetCustomizationSpriteName(int iCustomizationID)
	{
		string spriteName = "iconNone";
		string typeName = CustomizationModel.GetCustomizationEnumName(iCustomizationID);
		string categoryName = CustomizationModel.GetCustomizationTypeName(iCustomizationID);
		
		if(typeName != "none")
		{
			spriteName = "icon" + categoryName + typeName;
		}
		return spriteName;
	}
		
	void OnDestroy()
	{
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
	}
		
	public void InitScript(int iCustomizationID, MenuItemClickedDelegate iMenuItemClickedDelegate)
	{
		customizationID = iCustomizationID;
		string spriteName = "iconNone";
		string typeName = CustomizationModel.GetCustomizationEnumName(iCustomizationID);
		string categoryName = CustomizationModel.GetCustomizationTypeName(iCustomizationID);
		
		// Same naming rule as GetCustomizationSpriteName.
		if(typeName != "none")
		{	
			spriteName = "icon" + categoryName + typeName;
		}
		GHTool.ChangeSprite(itemIcon.gameObject, spriteName);
		itemIcon.color = COLOR_ORIGINAL;
		
		bool cheatingMode = false;
		
		if(GameModel.isTestMode && cheatingMode)
		{
			if(typeName == "BabyLoo")
			{
				displayName.Text = string.Empty;	
			}
			else if(typeName == "none")
			{
				displayName.Text = "DEFAULT";
				displayName.transform.localPosition = new Vector3(0.0f, -0.22f, -0.1f);	
				displayName.Color = new Color(174.0f/255, 172.0f/255, 160.0f/255);
			}
			else
			{
				displayName.Text = GameModel.instance.customizationModel.GetCustomizationName(iCustomizationID) + "_" + iCustomizationID;	
			}
		}
		else
		{
			if(typeName == "BabyLoo")
			{
				displayName.Text = string.Empty;	
			}
			else if(typeName == "none")
			{
				// The default item gets a fixed label, grey colour and position; UpdateUI leaves
				// it there because it skips "none" types.
				displayName.Text = "DEFAULT";
				displayName.transform.localPosition = new Vector3(0.0f, -0.22f, -0.1f);	
				displayName.Color = new Color(174.0f/255, 172.0f/255, 160.0f/255);
			}
			else
			{
				displayName.Text = GameModel.instance.customizationModel.GetCustomizationName(iCustomizationID);	
			}
		}
		
		bool inCoin = GameModel.instance.customizationModel.GetCustomizationIsCostInCoins(iCustomizationID);
		
		CustomizationInfo info = GameModel.instance.customizationModel.GetCustomizationInfo(iCustomizationID);
		
		// A level requirement wins over objectives; with neither, lockedText keeps its existing
		// text.
		if(info.levelToUnlock > 0)
		{
			lockedText.Text = LOCKED_COLOR + "LOCKED " + LVL_LOCKED_COLOR + info.levelToUnlock + string.Empty;
		}
		else if(info.objectivesToUnlock > 0)
		{
			lockedText.Text = LOCKED_COLOR + "LOCKED " + OBJ_LOCKED_COLOR + info.objectivesToUnlock + string.Empty;
		}
		
		// Coin items keep the cost sprite set on the prefab; other items switch to the diamond
		// icon.
		if(!inCoin)
		{
			GHTool.ChangeSprite(costSprite, "menuCustomizationDiamondIcon");
		}
		
		menuItemClickedDelegate = iMenuItemClickedDelegate;
	}
	
	public void UpdateUI()
	{
		CustomizationModel model = GameModel.instance.customizationModel;
		CustomizationState state = model.GetCustomizationState(customizationID);
		
		// Locked and InStore both dim the icon; only Purchased shows it at full colour.
		if(state == CustomizationState.Locked)
		{
			itemIcon.color = COLOR_SEMI_BLACK;
		}
		else if(state == CustomizationState.InStore)
		{
			itemIcon.color = COLOR_SEMI_BLACK;
		}
		else if(state == CustomizationState.Purchased)
		{
			itemIcon.color = COLOR_ORIGINAL;
		}
		
		if(state == CustomizationState.Locked)
		{
			costSprite.gameObject.SetActive(false);
			costText.gameObject.SetActive(false);
			lockedSprite.gameObject.SetActive(true);
		}
		else if(state == CustomizationState.InStore)
		{
			costSprite.gameObject.SetActive(true);
			costText.gameObject.SetActive(true);
			costText.Text = GameModel.instance.customizationModel.GetCustomizationCost(customizationID) + string.Empty;
			lockedSprite.gameObject.SetActive(false);
		}
		else if(state == CustomizationState.Purchased)
		{
			costSprite.gameObject.SetActive(false);
			costText.gameObject.SetActive(false);
			lockedSprite.gameObject.SetActive(false);
		}
		
		string typeName = CustomizationModel.GetCustomizationEnumName(customizationID);
		{
			if(typeName != "none")
			{	
				if(state == CustomizationState.Purchased)
				{
					displayName.SetAnchor(SpriteText.Anchor_Pos.Middle_Center);
					displayName.transform.localPosition = new Vector3(0f, -1.56f, -0.0001f);
				}
				else
				{
					displayName.SetAnchor(SpriteText.Anchor_Pos.Lower_Center);
					// The last two digits of the ID pick the label height for unpurchased items:
					// ID 301 gives 1 and sits at -1.67, while ID 302 gives 2 and sits at -1.58.
					int id = customizationID % 100;
					if(id == 1)
					{
						displayName.transform.localPosition = new Vector3(0f, -1.67f, -0.0001f);
					}
					else
					{
						displayName.transform.localPosition = new Vector3(0f, -1.58f, -0.0001f);	
					}
				}
			}
		}
	}
	
	public void SetToInStoreFromLocked()
	{
		// Start hides the badge, so it must run before ShowNewIcon; otherwise Unity's later Start
		// would hide the badge just shown.
		if(!startCalled)
			Start();
		
		ShowNewIcon();
		
		lockedSprite.gameObject.SetActive(false);
		
		costSprite.gameObject.SetActive(true);
		costText.gameObject.SetActive(true);
		
		costText.Text = GameModel.instance.customizationModel.GetCustomizationCost(customizationID) + string.Empty;
		
		itemIcon.color = COLOR_SEMI_BLACK;
	}
	
	public void ShowNewIcon()
	{
		newIcon.gameObject.SetActive(true);
	}
	
	public void HideNewIcon()
	{
		newIcon.gameObject.SetActive(false);	
	}
	
	public void PlayPurchaseAnimation()
	{
		// Does nothing unless the model already records the item as Purchased, so call it after
		// the purchase is applied.
		CustomizationState state = GameModel.instance.customizationModel.GetCustomizationState(customizationID);
		
		if(state != CustomizationState.Purchased)
		{
			return;	
		}
		
		if(buyItemPS != null)
		{
			// Spawns the effect 2 units along negative z and 2 units below the tile.
			Instantiate(buyItemPS, transform.position + Vector3.forward*-2 + Vector3.down*2, Quaternion.identity);
		}
		
		MenuHandler.instance.mainMenu.characterPanel.PlayPurchasePS();
		SoundManager.instance.PlaySound(SoundEnum.PurchaseSound);
		SoundManager.instance.PlaySound(SoundEnum.PurchaseParticleSystemSound);
	}
	
	private void ButtonClickHandler(ref POINTER_INFO ptr)
	{
		// Only taps report a click; other pointer events are ignored.
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(menuItemClickedDelegate != null)
				menuItemClickedDelegate(customizationID);
		}
	}
	
	private void IconPressedHandler(tk2dButton iButton)
	{
		if(menuItemClickedDelegate != null)
			menuItemClickedDelegate(customizationID);
	}
	
	private void UpdateLanguage()
	{
		FontModel.instance.SetDefaultMyraidFont(displayName);
		FontModel.instance.SetDefaultMyraidFont(lockedText);

		CustomizationInfo info = GameModel.instance.customizationModel.GetCustomizationInfo(customizationID);
		
		string lockedString = LocalizationModel.GetLocalizedString(24); //locked
		
		// Same precedence as InitScript, with the localized word in place of "LOCKED".
		if(info.levelToUnlock > 0)
		{
			lockedText.Text = LOCKED_COLOR + lockedString + " " + LVL_LOCKED_COLOR + info.levelToUnlock;
		}
		else if(info.objectivesToUnlock > 0)
		{
			lockedText.Text = LOCKED_COLOR + lockedString + " " + OBJ_LOCKED_COLOR + info.objectivesToUnlock;
		}		
			
		string typeName = CustomizationModel.GetCustomizationEnumName(customizationID);
		// The "none" type gets the localized default label instead of a customization name.
		if(typeName == "none")
		{
			displayName.Text = LocalizationModel.GetLocalizedString(25); //default
		}
		else
		{
			displayName.Text = GameModel.instance.customizationModel.GetCustomizationName(customizationID);
		}
	}
}
