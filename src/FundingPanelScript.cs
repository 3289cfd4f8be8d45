/*
 * Drives a purchase prompt for a shortfall of either coins or diamonds. InitFundingPanel records
 * the currency and the missing amount, asks IAPModel for a best-value item and a cheapest item,
 * and fills in their prices and rewards. Start attaches the close, buy and free buttons to the HUD
 * camera, and OnDestroy removes those handlers along with the language listener added in Awake.
 * Either buy button starts a purchase and destroys the panel, while the free button plays an ad
 * and leaves the panel open. UpdateLanguage rewrites every localized label, both at init and on
 * each language change.
 */
using UnityEngine;
public class FundingPanelScript : MonoBehaviour
{
    public tk2dButton bigCloseButton;
    public tk2dButton smallCloseButton;
    // Value buttons
    public tk2dButton valueButton;
    public tk2dButton cheapestButton;
    public tk2dButton freeButton;
    public tk2dSprite freeButtonSprite;
    public SpriteText freeButtonText;
    // Title and description
    public SpriteText title;
    public SpriteText description;
    // Cheapest item
    public GameObject cheapestCoinIcon;
    public GameObject cheapestDiamondIcon;
    public SpriteText cheapestPrice;
    public SpriteText cheapestReward;
    public SpriteText cheapestBuyString;
    public SpriteText cheapestDescription;
    // best value
    public GameObject valueCoinIcon;
    public GameObject valueDiamondIcon;
    public SpriteText valuePrice;
    public SpriteText valueReward;
    public SpriteText valueBuyString;
    public SpriteText valueDescription;
    /// <summary>
    /// isCoin is false until InitFundingPanel sets it, so a language refresh that runs before init
    /// shows the diamond title.
    /// </summary>
    private bool isCoin;
    /// <summary>
    /// Starts at 1 so the description has a number to insert if UpdateLanguage runs before
    /// InitFundingPanel.
    /// </summary>
    private int amountNeeded = 1;
    /// <summary>
    /// The convert type and its note are not read here; both buy handlers pass them unchanged to
    /// PurchaseIAP.
    /// </summary>
    private IAPConvertType iAPConvertType;
    private string iAPConvertTypeNote;
    private IAPItem valueItem;
    private IAPItem cheapItem;
    private void Awake()
    {
        // Subscribing in Awake means a language change at any point after creation reaches
        // UpdateLanguage. OnDestroy removes the handler so the static delegate stops calling into
        // a destroyed panel.
        PlayerModel.languageChangedDelegate += UpdateLanguage;
    }
    // Use this for initialization
    private void Start()
    {
        // Each button gets the HUD camera as its view camera before its press handler is attached.
        var HUDCamera = MenuHandler.instance.HUDCamera;
        bigCloseButton.viewCamera = HUDCamera;
        smallCloseButton.viewCamera = HUDCamera;
        bigCloseButton.ButtonPressedEvent += CloseOptionButtonHandler;
        smallCloseButton.ButtonPressedEvent += CloseOptionButtonHandler;
        cheapestButton.viewCamera = HUDCamera;
        cheapestButton.ButtonPressedEvent += CheapestButtonHandler;
        valueButton.viewCamera = HUDCamera;
        valueButton.ButtonPressedEvent += ValueButtonHandler;
        freeButton.viewCamera = HUDCamera;
        freeButton.ButtonPressedEvent += FreeButtonHandler;
    }
    private void OnDestroy()
    {
        bigCloseButton.ButtonPressedEvent -= CloseOptionButtonHandler;
        smallCloseButton.ButtonPressedEvent -= CloseOptionButtonHandler;
        cheapestButton.ButtonPressedEvent -= CheapestButtonHandler;
        valueButton.ButtonPressedEvent -= ValueButtonHandler;
        freeButton.ButtonPressedEvent -= FreeButtonHandler;
        PlayerModel.languageChangedDelegate -= UpdateLanguage;
    }
    /// <summary>
    /// Must run after the panel exists and before the player uses it, because the buy handlers read
    /// valueItem and cheapItem from here. Destroying the other currency's icons cannot be undone,
    /// so a second call with the opposite currency leaves both icon pairs gone.
    /// </summary>
    public void InitFundingPanel(bool iIsCoin, int iAmountNeeded, IAPConvertType iIAPConvertType, string iIAPConvertTypeNote)
    {
        isCoin = iIsCoin;
        amountNeeded = iAmountNeeded;
        iAPConvertType = iIAPConvertType;
        iAPConvertTypeNote = iIAPConvertTypeNote;
        if (isCoin)
        {
            Destroy(cheapestDiamondIcon);
            Destroy(valueDiamondIcon);
            valueItem = IAPModel.instance.GetValueItem(true, amountNeeded);
            cheapItem = IAPModel.instance.GetCheapItem(true, amountNeeded);
            // The free-button sprite and its scale depend on the currency: the coin sprite uses a
            // scale of 10 and the diamond sprite a scale of 7.
            freeButtonSprite.SetSprite("statusBarCoinDisplay");
            freeButtonSprite.scale = new Vector3(10, 10, 10);
        }
        else
        {
            Destroy(cheapestCoinIcon);
            Destroy(valueCoinIcon);
            valueItem = IAPModel.instance.GetValueItem(false, amountNeeded);
            cheapItem = IAPModel.instance.GetCheapItem(false, amountNeeded);
            freeButtonSprite.SetSprite("statusBarDiamond");
            freeButtonSprite.scale = new Vector3(7, 7, 7);
        }
        // Prices and rewards are set only here, not in UpdateLanguage, so a later language change
        // leaves these labels as first formatted.
        valuePrice.Text = IAPModel.instance.GetIAPFormattedPrice(valueItem);
        cheapestPrice.Text = IAPModel.instance.GetIAPFormattedPrice(cheapItem);
        valueReward.Text = IAPModel.GetDefaultIAPAmount(valueItem).ToString();
        cheapestReward.Text = IAPModel.GetDefaultIAPAmount(cheapItem).ToString();
        // Runs last so that the title and the "<amount>" text use the isCoin and amountNeeded
        // values just stored.
        UpdateLanguage();
    }
    private void CheapestButtonHandler(tk2dButton iSender)
    {
        print("IAPItem: "+cheapItem);
        // The panel is destroyed as soon as the purchase starts; it does not wait for the purchase
        // result.
        IAPModel.instance.PurchaseIAP(cheapItem, iAPConvertType, iAPConvertTypeNote);
        Destroy(gameObject);
    }
    private void ValueButtonHandler(tk2dButton iSender)
    {
        print("IAPItem: "+valueItem);
        IAPModel.instance.PurchaseIAP(valueItem, iAPConvertType, iAPConvertTypeNote);
        Destroy(gameObject);
    }
    /// <summary>
    /// Chooses the coin or diamond ad by isCoin. Unlike the buy handlers, it does not close the
    /// panel.
    /// </summary>
    private void FreeButtonHandler(tk2dButton iSender)
    {
        if (isCoin)
        {
            AdsModel.instance.DoNextFreeCoinAds();
        }
        else
        {
            AdsModel.instance.DoNextFreeDiamondAds();
        }
    }
    private void ButtonPack1Handler(tk2dButton source)
    {
        Destroy(gameObject);
    }
    private void CloseOptionButtonHandler(tk2dButton iButton)
    {
        Destroy(gameObject);
    }
    // Need this func to update when language change as well
    private void UpdateLanguage()
    {
        FontModel fontModel = FontModel.instance;
        fontModel.SetDefaultMyraidFont(title);
        if (isCoin)
        {
            title.Text = LocalizationModel.GetLocalizedString(LocalizedStringType.CoinFundingTitle);
        }
        else
        {
            title.Text = LocalizationModel.GetLocalizedString(LocalizedStringType.DiamondFundingTitle);
        }
        fontModel.SetDefaultMyraidFont(description);
        string text = LocalizationModel.GetLocalizedString(LocalizedStringType.FundingDescription);
        // With amountNeeded 250, the "<amount>" placeholder in the localized description becomes
        // "250".
        text = GHTool.ReplaceStringInString(text, "<amount>", amountNeeded.ToString());
        description.Text = text;
        fontModel.SetDefaultMyraidFont(valueBuyString);
        valueBuyString.Text = LocalizationModel.GetLocalizedString(LocalizedStringType.Buy);
        fontModel.SetDefaultMyraidFont(cheapestBuyString);
        cheapestBuyString.Text = LocalizationModel.GetLocalizedString(LocalizedStringType.Buy);
        fontModel.SetDefaultMyraidFont(valueDescription);
        valueDescription.Text = LocalizationModel.GetLocalizedString(LocalizedStringType.FundingLots);
        fontModel.SetDefaultMyraidFont(cheapestDescription);
        cheapestDescription.Text = LocalizationModel.GetLocalizedString(LocalizedStringType.FundingAverage);
        fontModel.SetDefaultMyraidFont(freeButtonText);
        freeButtonText.Text = LocalizationModel.GetLocalizedString(LocalizedStringType.Watch);
    }
}
