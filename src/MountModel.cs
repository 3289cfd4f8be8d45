/*
 * Keeps the client-side state of the player's mounts and drives the mount tab of the customization
 * menu. The server is the source of truth: actions such as hatching, buying eggs or slots,
 * collecting, selling, trading and fast-hatching each send a WebModel request and show a busy
 * spinner. Their success handlers update coins, diamonds or egg counts and usually call
 * SyncMountModel. A sync clears the cached mounts and slots, rebuilds them from the server
 * response plus a built-in default mount, sorts them into slots, and rebuilds the scroll list two
 * slots per row. A once-per-second coroutine ticks the egg timers of hatching slots, and the
 * selection index ties the scroll list to the character's current look.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

/// <summary>
/// Singleton component; Awake stores the last created instance in sharedInstance, which every
/// static-style access through instance relies on.
/// </summary>
public class MountModel : MonoBehaviour
{
	/// <summary>
	/// Fired from SyncMountModelSuccessfulHandler right after the syncing flags change, before the
	/// mount list from the response is parsed into the caches.
	/// </summary>
	public delegate void MountModelSyncedDelegate();
	public static MountModelSyncedDelegate mountModelSyncedDelegate;
	public GameObject menuMountSlotContainerPrefab;
	
	public GameObject fastHatchPanelPrefab;
	
	public GameObject buySlotPanelPrefab;
	
	public GameObject hatchEggPanelPrefab;
	public GameObject buyEggPanelPrefab;
	
	public UIListItemContainer hatchButtonContainer;
	public UIButton hatchButton;
	
	public UIListItemContainer mountComingSoon;

	public SpriteText timerText;
	
	/// <summary>
	/// Set in Awake, so it is null until the scene object has awoken.
	/// </summary>
	private static MountModel sharedInstance = null;
	
	public static MountModel instance
	{
        get
		{
			return sharedInstance;
		}
    }

	/// <summary>
	/// Number of slots the player owns, as reported by the server on sync or on egg purchase; the
	/// next slot to buy is numMountSlots + 1.
	/// </summary>
	public int numMountSlots { get; private set;}
	
	/// <summary>
	/// Keyed by mount unique ID, including the built-in default mount that every sync adds, which
	/// is why GetMountCount subtracts one.
	/// </summary>
	private Dictionary<string, MountInfo> allMountInfo = new Dictionary<string, MountInfo>();
	
	public GameObject mountTutorial1GO	{get; private set;}
	public GameObject mountTutorial3GO	{get; private set;}
	
	/// <summary>
	/// Egg type ("white", "golden", "legendary") to owned count, overwritten from the server after
	/// a sync or an egg purchase.
	/// </summary>
	private Dictionary<string, int> eggCount = new Dictionary<string, int>();
	
	public GameObject eggHatchingPanelPrefab;
	
	public GameObject tradeMountPanelPrefab;
	private TradeMountPanel tradeMountPanel;
	public SpriteText mountLockedText;

	/// <summary>
	/// True while a sync request is outstanding; it blocks a second sync and makes
	/// MountSlotSelectedHandler ignore taps while the slot list is being rebuilt.
	/// </summary>
	private bool isSyncing;
	/// <summary>
	/// Set only by a successful sync and cleared by ResetMountModel; when false, opening the mount
	/// tab or the info panel starts a sync.
	/// </summary>
	private bool isSynced;
	/// <summary>
	/// Sorted by slot weight after each sync; a slot whose MountSlotInfo has a null mountInfo is an
	/// owned but empty nest.
	/// </summary>
	private List<MountSlotInfo> allMountSlots;
	/// <summary>
	/// Index into allMountSlots, not into the scroll list; each scroll list row holds two slots.
	/// </summary>
	private int currentSelectedSlotIndex;
	private HatchEggPanelScript hatchEggPanel;
	private BuyEggPanelScript buyEggPanelScript;
	private FastHatchScript fastHatchingPanel;
	/// <summary>
	/// Static and only ever set to true in Awake; when true, no mount data is loaded and the tab
	/// shows the coming-soon item instead.
	/// </summary>
	public static bool isMountComingSoon;
	private BuySlotPanelScript buySlotPanel;
	/// <summary>
	/// Scroll position captured before the list is cleared in ResetMountModel and restored after
	/// LoadSyncedData rebuilds it.
	/// </summary>
	private float currentMounstScrollPosition;
	/// <summary>
	/// Set when a hatch fails because there is no free slot, so that buying a slot afterwards
	/// hatches eggTypeToAutoHatch straight away.
	/// </summary>
	private bool needToAutoHatchEgg;
	public GameObject MountInfoPanelPrefab;
	public MountInfoPanel mountInfoPanel;
	private UIScrollList mountScrollList;
	/// <summary>
	/// Lazily filled price table indexed by EggPack.GetEggPackIndex.
	/// </summary>
	private static int[] allEggPackCosts;
	private EggHatchingPanelScript eggHatchingPanelScript;
	/// <summary>
	/// Slot items whose egg timers still need ticking; UpdateAllEggTimers removes entries once they
	/// stop needing updates or are destroyed.
	/// </summary>
	private List<MountMenuItemScript> allEggMenuItems;
	/// <summary>
	/// Keyed by slot index, so its keys match positions in allMountSlots.
	/// </summary>
	private Dictionary<int, MountMenuItemScript> allMountMenuItemScript = new Dictionary<int, MountMenuItemScript>();
	/// <summary>
	/// Mount unique ID to slot index, rebuilt after each sort so the selection can be restored from
	/// the character's look.
	/// </summary>
	private Dictionary<string, int> mountSlotIndexLookUp = new Dictionary<string, int>();
	private string eggTypeToAutoHatch = string.Empty;
	/// <summary>
	/// Customization ID to names in every language, loaded once from the MountInfo text resource.
	/// </summary>
	private Dictionary<int, string[]> allMountNames = new Dictionary<int, string[]>();

	private void Awake()
	{
		sharedInstance = this;
		// When mounts are coming soon, none of the data loading or player event subscriptions
		// happen, and the other handlers in this class stay idle.
		if(GameModel.appVersion == "1.4.1")//our app is set to be released first on 1.4.1, no mounts.
		{
			isMountComingSoon = true;
		}
		//initialize all relevant data if mount is not coming soon
		if(!isMountComingSoon)
		{
			LoadMountInfo();
			PlayerModel.playerModelSyncedDelegate += PlayerModelSyncedHandler;
			PlayerModel.newAccountLoggedInDelegate += NewAccountLoggedHandler;
			PlayerModel.updateXPDelegate += NewLevelHandler;
		}
	}
	
	private void Start()
	{
		//init mount model if mounts are not coming soon
		if(!isMountComingSoon)	InitMountModel();	
		// Must run after InitMountModel starts its coroutine. That coroutine waits one second
		// before touching allEggMenuItems, and this call creates that list. It also puts the hatch
		// button container into the scroll list.
		ResetMountModel();
	}
	
	public void ShowHatchEggPanel()
	{
		// The panel is created once and then only toggled active; RefreshPanel runs either way so
		// egg counts shown are current.
		if(hatchEggPanel == null)
		{
			GameObject hatchEggPanelGO = MenuHandler.CreatePanel(hatchEggPanelPrefab, new Vector2(0, 0));	
			hatchEggPanel = hatchEggPanelGO.GetComponent<HatchEggPanelScript>();
			hatchEggPanel.RefreshPanel();
		}
		else
		{
			hatchEggPanel.gameObject.SetActive(true);
			hatchEggPanel.RefreshPanel();
		}
	}
	
    public int GetMountCount()
	{
	    int count = 0;
	    if(allMountInfo != null)
		{
	        // Excludes the default mount that every sync adds. For example, the server returns two
	        // mounts, the cache holds three entries, and this returns 2. Before any sync the cache
	        // is empty and this returns -1.
	        count = allMountInfo.Count - 1;
   		}
	    return count;
	}
	public void HideHatchEggPanel()
	{
		if(hatchEggPanel != null)
		{
			hatchEggPanel.gameObject.SetActive(false);
		}
	}
	
	public void LinkMountScrollList(UIScrollList iMountScrollList)
	{
		mountScrollList = iMountScrollList;
	}
	
	/// <summary>
	/// Called when the mount tab is shown; with mounts enabled it wires the hatch button and either
	/// restores the selection from cached data or starts a sync that will do so when it completes.
	/// </summary>
	public void ShowMountsToCustomizationPanel()
	{
		if(!isMountComingSoon)
		{
			hatchButton.AddInputDelegate(HatchButtonDelegate);
			if(isSynced)
			{
				instance.UpdateCurrentSelectedSlotIndexByCharacterInfo(MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo);
				ShowMountInfoPanel();
			}
			else
			{
				Debug.Log("syncing mount panel");
				SyncMountModel();
			}
			UpdateMountScrollListByPlayerLevel();
			CheckIfNeedToShowTutorial1();
		}
		else
		{
			mountScrollList.gameObject.SetActive(true);
			// Adds the coming-soon item only once, so repeated visits do not stack duplicates.
			if(mountScrollList.Count<1)
			{
				mountScrollList.AddItem(mountComingSoon);
			}
		}
	}
	private void CheckIfNeedToShowTutorial1()
	{
		// Shows the first tutorial only for a player at or above the unlock level who owns no
		// mount besides the default, is looking at the mount tab, and is not already seeing it.
		if(GameModel.instance.playerModel.level >=GHConst.LEVEL_TO_UNLOCK_MOUNT && GetMountCount()<=0 && mountTutorial1GO == null
			&& MenuHandler.instance.mainMenu.customizationPanel.GetCurrentSelectedTab() == CustomizationType.Mount)
		{
			mountTutorial1GO = MenuHandler.ShowMountTutorial1();
		}
	}
	
	
	
	public int GetEggCount(string iEggType)
	{
		// Unknown egg types count as zero.
		if(eggCount.ContainsKey(iEggType))
		{
			return eggCount[iEggType];	
		}
		return 0;
	}
	
	public void SetEggCountByServer(string iEggType, int iCount)
	{
		eggCount[iEggType] = iCount;
	}
	
	public MountInfo GetMountInfo(string iMountUniqueID)
	{
		if(allMountInfo.ContainsKey(iMountUniqueID))
		{
			return allMountInfo[iMountUniqueID];	
		}
		return null;
	}
	
	public void HatchEgg(string iEggType)
	{
		// With eggs in stock the server hatches one; with none the egg shop opens for that type
		// along with an alert.
		int count = GetEggCount(iEggType);
		if(count > 0)
		{
			WebModel.instance.HatchEgg(iEggType, HatchEggSuccessfulHandler, HatchEggFailedHandler);
			LoadingModel.instance.ShowBusySpin();
		}
		else
		{
			ShowEggShop(iEggType);
			PanelScript alert = MenuHandler.CreateAlertPanel(173, 174);
		}
	}
	
	public void ShowEggShop(string iEggType)
	{
		GameObject go = MenuHandler.CreatePanel(buyEggPanelPrefab, new Vector2(0,0));
		buyEggPanelScript = go.GetComponent<BuyEggPanelScript>();
		buyEggPanelScript.InitPanel(iEggType);
	}
	
	public void HideEggShop()
	{
		if(buyEggPanelScript != null)	Destroy(buyEggPanelScript.gameObject);
	}
	
	public void BuyEggPack(string iEggPackID)
	{
		// Pack price and currency both come from the pack ID; the purchase request is sent only
		// when the balance check passes.
		int costAmt = GetEggPackCost(iEggPackID);
		bool iCostUsesCoins = !GetIsEggPackCostInDiamond(iEggPackID);
		//show the pop up ONLY IF AMOUNT IS NOT ENOUGH
		if(CustomizationModel.CheckIfHaveEnoughToPurchase(iCostUsesCoins, costAmt, IAPConvertType.Egg, iEggPackID))
		{
			WebModel.instance.BuyEgg(iEggPackID, BuyEggSuccessfulHandler, BuyEggFailedHandler);
			LoadingModel.instance.ShowBusySpin();
		}
	}
	
	public void CollectMount(string iUniqueMountID)
	{
		WebModel.instance.CollectMount(iUniqueMountID, CollectMountSuccessfulHandler, CollectMountFailedHandler);
		LoadingModel.instance.ShowBusySpin();
	}
	
	public static int GetEggPackCost(string iEggPackID)
	{
		// Built on first use and shared by all callers since the field is static.
		if(allEggPackCosts == null)
		{
			allEggPackCosts = new int[]{2000, 8000, 12000, 5000, 20000, 30000, 350, 1400, 2100};
		}
		return allEggPackCosts[EggPack.GetEggPackIndex(iEggPackID)];
	}
	
	public static int GetEggPackAmount(string iEggPackID)
	{
		int amount = 1;
		// Packs ending in 1 hold 5 eggs, packs ending in 2 hold 10, and any other pack ID holds 1.
		if(iEggPackID == EggPack.White1 || iEggPackID == EggPack.Golden1 || iEggPackID == EggPack.Legendary1)
		{
			amount = 5;
		}
		else if(iEggPackID == EggPack.White2 || iEggPackID == EggPack.Golden2 || iEggPackID == EggPack.Legendary2)
		{
			amount = 10;
		}
		return amount;
	}
	
	public static bool GetIsEggPackCostInDiamond(string iEggPackID)
	{
		string eggType = EggPack.GetEggPackEggType(iEggPackID);
		bool isInDiamond = true;
		// White and golden packs are priced in coins; every other egg type, legendary included, is
		// priced in diamonds.
		if(eggType == "white" || eggType == "golden")
		{
			isInDiamond = false;
		}
		return isInDiamond;
	}
	
	private void HatchEggSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
		// Syncs so the new hatching egg appears in its slot, then reads the egg type back from the
		// response to pick the alert text.
		SyncMountModel();
		Debug.Log("GH: HatchEggSuccessfulHandler:"+Json.Serialize(iResult));
		if(hatchEggPanel!=null)	HideHatchEggPanel();
        string eggType = WebModel.GetStringFromResponseData(GHConst.field_egg_type, iResult);
		ShowNowHatchingAlert(eggType);
	}
	private void ShowNowHatchingAlert(string iEggType)
	{
		PanelScript alert = null;
		
		//the default timer for each egg is in the eggTimerText in mountMenuItem prefab. the decision of which time to show is in MountMenuItemScript.AnimateEggTimerText()
		if(iEggType == "legendary")
		{
			alert = MenuHandler.CreateAlertPanel(
				null,
                LocalizationModel.GetLocalizedString(175),
                LocalizationModel.GetLocalizedString(176));
			FontModel.instance.SetDefaultMyraidFont(alert.yesButtonText);
			alert.SetYesButtonText(LocalizationModel.GetLocalizedString(12));
		}
		else if(iEggType == "white" || iEggType == "golden")
		{
			string eggTypeString = LocalizationModel.GetLocalizedString(361);
			if(iEggType == "golden")	eggTypeString = LocalizationModel.GetLocalizedString(362);
            string messageString = LocalizationModel.GetLocalizedString(178);
			messageString = GHTool.ReplaceStringInString(messageString,"[type]",eggTypeString);
			
			alert = MenuHandler.CreateAlertPanel(
				null,
                LocalizationModel.GetLocalizedString(177),
				messageString);
			FontModel.instance.SetDefaultMyraidFont(alert.yesButtonText);
			alert.SetYesButtonText(LocalizationModel.GetLocalizedString(12));
		}
		//show magic no mount trial in case of this is their first time
		if(instance.GetMountCount() <=1 && mountTutorial3GO ==null)
		{
			mountTutorial3GO = MenuHandler.ShowMountTutorial3();
		}
	}
	private void ScrollToBottomHandler(PanelScript iPanelScript)
	{
		mountScrollList.ScrollListTo(1f);
		AnimateAllToBeCollectedEggs();
	}
	
	private void HatchEggFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
		// The request's sender ID is the egg type, so it can be remembered for an automatic retry.
		string eggType = (string)iSenderID;
		Debug.Log("GH: HatchEggFailedHandler:("+iErrorCode+")"+iErrorMessage + ". egg type:"+eggType);
		// A 403 from the server is handled as having no free slot: the buy-slot panel opens in its
		// no-more-slots form and the egg is queued to hatch once a slot is bought.
		if(iErrorCode == GHConst.ERROR_CODE_403)
		{
			PromptBuySlotPanel(true);
			eggTypeToAutoHatch = eggType;
			needToAutoHatchEgg = true;
		}
		else
		{
            PanelScript alert = MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(179), iErrorMessage);
		}
	}
	
	private void BuyEggSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
		instance.HideEggShop();
		PanelScript alert = MenuHandler.CreateAlertPanel(180, 181);
		FontModel.instance.SetDefaultMyraidFont(alert.yesButtonText);
		alert.SetYesButtonText(LocalizationModel.GetLocalizedString(12));	
		//update egg count
		Debug.Log("GH: BuyEggSuccessfulHandler:"+Json.Serialize(iResult));
        // The purchase response carries fresh egg counts, slot count and balances, so they are
        // applied here without a full sync.
        Dictionary<string, object> egg_count_result = iResult[GHConst.field_egg_counts] as Dictionary<string, object>;
        eggCount["white"] = WebModel.GetIntFromResponseData("white", egg_count_result);
		eggCount["golden"] = WebModel.GetIntFromResponseData("golden", egg_count_result);
		eggCount["legendary"] = WebModel.GetIntFromResponseData("legendary", egg_count_result);
		
		numMountSlots = WebModel.GetIntFromResponseData(GHConst.field_mount_slots, iResult);
		
		int currentCoins = WebModel.GetIntFromResponseData(GHConst.field_coins, iResult);
		int currentDiamonds = WebModel.GetIntFromResponseData(GHConst.field_diamonds, iResult);
        GameModel.instance.playerModel.UpdateCoinsByServer(currentCoins);
		GameModel.instance.playerModel.UpdateDiamondsByServer(currentDiamonds);
		if(hatchEggPanel!=null)	hatchEggPanel.RefreshPanel();
	}
	private void BuyEggFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
        string eggPackID = (string)iSenderID;
		Debug.LogError("GH: BuyEggFailedHandler:(" +iErrorCode  + ")" +iErrorMessage + ". pack id:"+eggPackID);
		PanelScript alert = MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(189), iErrorMessage);
	}
	private void AnnounceNewMount(int iCustomizationID, String iMountUniqueID)
	{
		// ID 0 is skipped, so no alert appears for it; the mount ID is kept on the panel so its OK
		// button can select and pulse that mount.
		if(iCustomizationID != 0)
		{
			string mountName = LocalizationModel.GetLocalizedString(191);
			mountName = GHTool.ReplaceStringInString(mountName, "<mount>",GetMountName(iCustomizationID)+string.Empty);
			PanelScript panel = MenuHandler.CreateAlertPanel(GotNewMountOkayButtonHandler, LocalizationModel.GetLocalizedString(190), mountName + "!");
			panel.parameter1 = iMountUniqueID;
		}
	}
	
	private void CollectMountSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		Debug.Log("GH: CollectMountSuccessfulHandler:"+Json.Serialize(iResult));
        int customizationID = WebModel.GetIntFromResponseData(GHConst.field_customization_id, iResult);
		// The half-second delay gives the server time to finish collecting before the cache is
		// refreshed; the animation below waits for that refresh.
		SyncMountModelSoon(0.5f);
		string mountUniqueID = (string)iSenderID;
		//show hatching animation
		PlayCollectMountAnimation(mountUniqueID);
	}
	public void PlayCollectMountAnimation(string iMountUniqueID)
	{
		if(eggHatchingPanelScript == null)
		{
			eggHatchingPanelScript = MenuHandler.CreatePanel(eggHatchingPanelPrefab).GetComponent<EggHatchingPanelScript>();
		}
		// An animation already initialized is left alone. Otherwise it plays only once the cached
		// mount shows as Collected, and until then the recheck coroutine polls.
		if(eggHatchingPanelScript.isInitializaed == false)
		{
			
			if(allMountInfo.ContainsKey(iMountUniqueID) && allMountInfo[iMountUniqueID].mountStatus == MountStatus.Collected)
			{
				MountInfo mountInfo = allMountInfo[iMountUniqueID];
				
				eggHatchingPanelScript.InitWithEggType(mountInfo);
			}
			//delayed hatching animation means egg has not been hatched yet. so we will call check back on it later
			else	//we need to check back on it later since the sever has not finish collecting it yet
			{	
				StartCoroutine(PlayCollectMountAnimationReCheck(iMountUniqueID));
			}
		}
	}
	/// <summary>
	/// Polls the cache every 0.2 seconds until a sync marks the mount Collected, then calls
	/// PlayCollectMountAnimation again, which now takes the playing branch.
	/// </summary>
	private IEnumerator PlayCollectMountAnimationReCheck(string iMountUniqueID)
	{
		while(true)
		{
			yield return new WaitForSeconds(0.2f);
			if(allMountInfo.ContainsKey(iMountUniqueID) && allMountInfo[iMountUniqueID].mountStatus == MountStatus.Collected)
			{
				break;
			}
		}
		//recall this function
		PlayCollectMountAnimation(iMountUniqueID);
	}
	private void GotNewMountOkayButtonHandler(PanelScript iPanelScript)
	{
		SelectMount(iPanelScript.parameter1.ToString(),true);
	}
	
	private void CollectMountFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
		string mountUniqueID = (string)iSenderID;
		Debug.LogError("GH: CollectMountFailedHandler:(" +iErrorCode  + ")" +iErrorMessage + ". mount unique id:"+mountUniqueID);
		// A 400 here still plays the collect animation, relying on the delayed sync to mark the
		// mount Collected; any other error shows an alert and resyncs.
		if(iErrorCode == "400")
		{
			PlayCollectMountAnimation(mountUniqueID);
		}
		else 
		{
			PanelScript alert = MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(192),iErrorMessage);
			SyncMountModel();
		}
	}
	
	//play pulse animation for those that can be collected so that user can notice
	public void AnimateAllToBeCollectedEggs()
	{
		// Slot indexes run from 0 upward without gaps after a sync, so the loop counter doubles as
		// the dictionary key.
		for(int i = 0; i < allMountMenuItemScript.Count; i++)
		{
			if(allMountMenuItemScript[i].toBeCollected == true)
			{
				allMountMenuItemScript[i].PlayPulsatingAnimation();	
			}	
		}
	}
	public void PulsateMountSlot(string iMountUniqueID)
	{
		for(int i = 0; i < allMountMenuItemScript.Count; i++)
		{
			if(allMountSlots[i].mountInfo.mountUniqueID == iMountUniqueID)
			{
				allMountMenuItemScript[i].PlayPulsatingAnimation();
				break;
			}
		}
	}
	private void BuySlotSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
		// After an auto-hatch, the alert and sync below are skipped. The hatch result triggers its
		// own sync. The remembered egg type falls back to white.
		if(needToAutoHatchEgg)
		{
			// The remembered egg type is hatched now, and the flag is cleared so a later slot
			// purchase behaves normally.
			HatchEgg(eggTypeToAutoHatch);
			needToAutoHatchEgg = false;
			eggTypeToAutoHatch = "white";		
		}
		else
		{
			Debug.Log("GH: BuySlotSuccessfulHandler:"+Json.Serialize(iResult));
			PanelScript alert = MenuHandler.CreateAlertPanel(193, 194);
			SyncMountModel();
		}
		// Both balances are refreshed whichever branch ran, since the slot may have been paid with
		// either currency.
		int currentCoins = WebModel.GetIntFromResponseData(GHConst.field_coins, iResult);
		int currentDiamonds = WebModel.GetIntFromResponseData(GHConst.field_diamonds, iResult);
		GameModel.instance.playerModel.UpdateCoinsByServer(currentCoins);
		GameModel.instance.playerModel.UpdateDiamondsByServer(currentDiamonds);
		if(buySlotPanel != null)	Destroy(buySlotPanel.gameObject);
	}
	
	private void BuySlotFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
		Debug.LogError("GH: BuySlotFailedHandler:(" +iErrorCode  + ")" +iErrorMessage + ".");
	}
	
	public int GetMountSellPrice(MountInfo iMountInfo)
	{
		// Sale value by egg type: golden 400, legendary 600, and 200 for white, any other type, or
		// a null mount.
		int sellPrice = 200;//default to 200 for mounts
		if(iMountInfo != null)
		{
			//gold egg
			if(iMountInfo.eggType == "golden")
			{
				sellPrice = 400;
			}
			//diamond egg
			else if(iMountInfo.eggType == "legendary")
			{
				sellPrice = 600;
			}
		}
		return sellPrice;
	}
	public void SellMount(string iMountUniqueID)
	{
		LoadingModel.instance.ShowBusySpin();
		WebModel.instance.SellMount(iMountUniqueID, SellMountSuccessfulHandler, SellMountFailedHandler);
	}
	private void SellMountSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		Debug.Log("GH: SellMountSuccessfulHandler:"+Json.Serialize(iResult));
		int currentCoins = WebModel.GetIntFromResponseData(GHConst.field_coins, iResult);
        GameModel.instance.playerModel.UpdateCoinsByServer(currentCoins);
		SyncMountModel();
	}
	private void SellMountFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		string mountUniqueID = (string)iSenderID;
		Debug.LogError("GH: SellMountFailedHandler:(" +iErrorCode  + ")" +iErrorMessage + ". Mount Unique ID:"+mountUniqueID);
		LoadingModel.instance.StopBusySpin();
	}
	
	public void ShowTradeMountPanel(string iMountUniqueID)
	{
		// The panel is created on first use and reactivated afterwards; ShowPanel sets the mount
		// being traded each time.
		if(tradeMountPanel==null)
		{
			//if this is the first time the panel show up, instead init in prefab, so that we could load the featured mount
			tradeMountPanel = MenuHandler.CreatePanel(tradeMountPanelPrefab).GetComponent<TradeMountPanel>();
		}
		else
		{
			tradeMountPanel.gameObject.SetActive(true);
		}
		tradeMountPanel.ShowPanel(iMountUniqueID);
	}
	
	public void HideTradeMountPanel()
	{
		tradeMountPanel.gameObject.SetActive(false);
	}
	
	public void TradeMount(string iMountUniqueID, int iFeaturedMountTradeID)
	{
		LoadingModel.instance.ShowBusySpin();
		WebModel.instance.TradeMount(iMountUniqueID, iFeaturedMountTradeID, TradeMountSuccessfulHandler, TradeMountFailedHandler);
	}
	private void TradeMountSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		//show message
		string mountUniqueID = iSenderID.ToString();
		
		// Only diamonds are refreshed from the trade response; the mount list itself is updated by
		// the sync at the end.
		int currentDiamonds = WebModel.GetIntFromResponseData(GHConst.field_diamonds, iResult);
		GameModel.instance.playerModel.UpdateDiamondsByServer(currentDiamonds);
		
		HideTradeMountPanel();
		PanelScript alert = MenuHandler.CreateAlertPanel(TradeMountSuccessfulYesHandler,LocalizationModel.GetLocalizedString(190),LocalizationModel.GetLocalizedString(195));
		FontModel.instance.SetDefaultMyraidFont(alert.yesButtonText);
		alert.SetYesButtonText(LocalizationModel.GetLocalizedString(12));
		// Stored so the OK handler can pulse the slot of the traded mount after the resync has
		// rebuilt the list.
		alert.parameter1 = mountUniqueID;
		SyncMountModel();
	}
	
	private void TradeMountSuccessfulYesHandler(PanelScript iPanelScript)
	{
		PulsateMountSlot(iPanelScript.parameter1.ToString());
	}
	
	private void TradeMountFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
		string mountUniqueID = (string)iSenderID;
		Debug.LogError("GH: TradeMountFailedHandler:(" +iErrorCode  + ")" +iErrorMessage + ". Mount Unique ID:"+mountUniqueID);
		MenuHandler.CreateAlertPanel(LocalizationModel.GetLocalizedString(196),"Reason: "+iErrorMessage);
		//update featured mount again if failed
		if(tradeMountPanel!=null)	tradeMountPanel.LoadFeaturedMountFromServer();
	}
	
	private void FastHatchSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
		Destroy(fastHatchingPanel.gameObject);
		Debug.Log("GH: FastHatchSuccessfulHandler:"+Json.Serialize(iResult));
		int customizationID = WebModel.GetIntFromResponseData(GHConst.field_customization_id, iResult);
		string mountUniqueID = WebModel.GetStringFromResponseData("id", iResult);
		//update the ui
		for(int i = 0; i < allMountSlots.Count; ++i)
		{
			MountInfo mountInfo = allMountSlots[i].mountInfo;
			if(mountInfo.mountUniqueID == mountUniqueID)
			{
				allMountMenuItemScript[i].SetToReadyToCollect();
				break;
			}
		}
		//minus diamond count
		int currentDiamonds = WebModel.GetIntFromResponseData(GHConst.field_diamonds, iResult);
		GameModel.instance.playerModel.UpdateDiamondsByServer(currentDiamonds);
		
		
	}
	
	private void FastHatchFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
	}

	private void InitMountModel()
	{
		StartCoroutine(UpdateAllEggTimers());
	}	
	private IEnumerator UpdateAllEggTimers()
	{
		while(true)
		{
			yield return new WaitForSeconds(1f);
			// Walks backward so RemoveAt does not shift entries that have not been visited yet;
			// destroyed items or items whose timer no longer needs updating are dropped.
			for(int i = allEggMenuItems.Count - 1; i >= 0; --i)
			{
				MountMenuItemScript oneMountMenuItemScript = allEggMenuItems[i];
				if(oneMountMenuItemScript == null || oneMountMenuItemScript.NeedToUpdateEggTimer() == false)
				{
					allEggMenuItems.RemoveAt(i);
				}
				else
				{
					allEggMenuItems[i].UpdateEggTimer();		
				}
			}
		}
	}
	private void ResetMountModel()
	{
		// Replaces the slot list, egg timer list and lookup, and clears the caches, leaving the
		// model unsynced until a sync success fills it again.
		allMountSlots = new List<MountSlotInfo>();
		allEggMenuItems = new List<MountMenuItemScript>();
		mountSlotIndexLookUp = new Dictionary<string, int>();
		isSynced = false;
		allMountInfo.Clear();
		allMountMenuItemScript.Clear();
		MenuHandler.instance.mainMenu.customizationPanel.ReturnSelectedIconTransform();
		//reset scroll list UI
		if(mountScrollList != null)
		{	
			// Saved before clearing so LoadSyncedData can return the list to where the player left
			// it.
			currentMounstScrollPosition = mountScrollList.ScrollPosition;
			if(mountScrollList.Count>0)
			{
				// The first item is removed without destroying it, since it is the hatch button
				// container that is added back below; the remaining items are cleared with destroy
				// set to true.
				mountScrollList.RemoveItem(0, false);
				mountScrollList.ClearList(true);
			}
			if(isMountComingSoon == false)
			{
				mountScrollList.AddItem(hatchButtonContainer);
			}
			else
			{
				
			}
		}
	}
	
	public void SyncMountModelSoon(float iDur)
	{
		StartCoroutine(SyncMountModelSoonCoroutine(iDur));
	}
	
	private IEnumerator SyncMountModelSoonCoroutine(float iDur)
	{
		yield return new WaitForSeconds(iDur);
		SyncMountModel();
	}
	
	public void SyncMountModel()
	{
		// Only one sync request runs at a time; a call while syncing is dropped, and the reply to
		// the running request refreshes everything.
		if(!isSyncing)
		{
			isSyncing = true;
			WebModel.instance.SyncMountModel(SyncMountModelSuccessfulHandler, SyncMountModelFailedHandler);
			if(MenuHandler.instance.mainMenu.customizationPanel.currentScrollList == MenuHandler.instance.mainMenu.customizationPanel.scrollListMount)
			{
				MenuHandler.instance.mainMenu.customizationPanel.ShowLoadingText(true);
			}
		}
	}
	
	private void SyncMountModelSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		// Everything is cleared first, so the caches, slots and scroll list below are rebuilt from
		// this response alone.
		ResetMountModel();
		LoadingModel.instance.StopBusySpin();
		MenuHandler.instance.mainMenu.customizationPanel.ShowLoadingText(false);
		isSyncing = false;
		isSynced = true;
		if(mountModelSyncedDelegate!=null)	mountModelSyncedDelegate();
		List<object> mount_list = new List<object>();
        mount_list = iResult[GHConst.field_mounts] as List<object>;

        // Counts the mounts and hatching eggs returned, which each occupy a slot; the default
        // mount added later is not included.
        int syncedNestCount = mount_list.Count;

        for(int i = 0; i < mount_list.Count; ++i)
		{
            Dictionary<string, object> mount_container = mount_list[i] as Dictionary<string, object>;
            string uniqueID = WebModel.GetStringFromResponseData("id",mount_container);
            DateTime hatchEndTime;
            string _hatch_time = WebModel.GetStringFromResponseData("hatch_time",mount_container);
			//allow foreign language to be used as DateTime
			DateTime.TryParse(_hatch_time, out hatchEndTime);
            string eggType = WebModel.GetStringFromResponseData(GHConst.field_egg_type, mount_container);
			
            // Entries with a customization ID are finished mounts with stats; entries without one
            // are eggs still hatching, stored with the "none" mount ID, zero stats and Hatching
            // status.
            if(mount_container.ContainsKey(GHConst.field_customization_id))
			{
                int customizationID = WebModel.GetIntFromResponseData(GHConst.field_customization_id, mount_container);
          
                List<object> mountStats = new List<object>();
                mountStats = mount_container["stats"] as List<object>;
				
				allMountInfo[uniqueID] = new MountInfo(customizationID, GetMountNames(customizationID), uniqueID,
					(float.Parse(mountStats[MountStats.MountBoostAmount].ToString())),(float.Parse(mountStats[MountStats.MountAttackDuration].ToString())),(float.Parse(mountStats[MountStats.RespawnTime].ToString())),
					(float.Parse(mountStats[MountStats.MountTotalDuration].ToString())), (float.Parse(mountStats[MountStats.Special].ToString())),
					eggType,
					hatchEndTime,
					MountStatus.Collected);
			}
			else
			{
				allMountInfo[uniqueID] = new MountInfo(CustomizationModel.GetCustomizationID(MountID.none), LocalizationModel.GetLocalizedStrings(20),
					uniqueID, 0, 0,0,0,0,
					eggType,
					hatchEndTime,
					MountStatus.Hatching);
			}
			allMountSlots.Add(new MountSlotInfo(allMountInfo[uniqueID]));
		}
		/*******************************************************************
		ADD DEFAULT MOUNT
		******************************************************************/
		string defaultMountUniqueID = GHConst.DEFAULT_MOUNT_UNIQUE_ID;
		// The default mount is rebuilt locally on every sync under a fixed ID, so it always exists
		// after a sync.
		allMountInfo[defaultMountUniqueID] = GetDefaultMountInfo();
		allMountSlots.Add(new MountSlotInfo(allMountInfo[defaultMountUniqueID]));
		//sync dual egg count
		Dictionary<string, object> eggCountResult = iResult[GHConst.field_egg_counts] as Dictionary<string, object>;
		eggCount["white"] = WebModel.GetIntFromResponseData("white", eggCountResult);
		eggCount["golden"] = WebModel.GetIntFromResponseData("golden", eggCountResult);
		eggCount["legendary"] = WebModel.GetIntFromResponseData("legendary", eggCountResult);
		
		numMountSlots = WebModel.GetIntFromResponseData(GHConst.field_mount_slots, iResult);
		// Fills owned slots that hold nothing with null entries. For example, 2 synced mounts and
		// 4 owned slots add 2 empty slots, giving 5 entries with the default mount.
		for(int i = syncedNestCount; i < numMountSlots; ++i)
        {
			allMountSlots.Add(new MountSlotInfo(null));	
		}		
		
		// Orders slots by their slot weight; indexes are only valid after this sort, so they are
		// assigned in the loop below.
		allMountSlots.Sort(
		delegate(MountSlotInfo x, MountSlotInfo y)
		{
			return x.GetSlotWeight().CompareTo(y.GetSlotWeight());
		}
		);
		
		//loop through mount slots to set its slot index again
		//loop again to refresh the mount slot look up
		for(int i = 0; i < allMountSlots.Count; i++)
		{
			allMountSlots[i].SetSlotIndex(i);
			if(allMountSlots[i].mountInfo != null)
			{
			    // Empty slots have no mount, so they get no lookup entry.
			    mountSlotIndexLookUp[allMountSlots[i].mountInfo.mountUniqueID] = i;
			}
		}
					
		//Sync to rest of UI
		LoadSyncedData();
		//close details panel
		if(mountInfoPanel != null)	mountInfoPanel.ShowLoading(false);
	}
	public MountInfo GetDefaultMountInfo()
	{
		string defaultMountUniqueID = GHConst.DEFAULT_MOUNT_UNIQUE_ID;
		int defaultMountCustomizationID = CustomizationModel.GetCustomizationID(MountID.BabyLoo);
		// The default mount is BabyLoo with all five stats at 40, a white egg type, no hatch time
		// and Collected status.
		MountInfo ret = new MountInfo(defaultMountCustomizationID,GetMountNames(defaultMountCustomizationID),defaultMountUniqueID, 40, 40, 40, 40, 40, "white",DateTime.MinValue,MountStatus.Collected);
		return ret;
	}
	private void SyncMountModelFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		LoadingModel.instance.StopBusySpin();
		MenuHandler.instance.mainMenu.customizationPanel.ShowLoadingText(false);
		// Only isSyncing is cleared on failure; isSynced keeps its previous value, so the info
		// panel can trigger a retry later.
		isSyncing = false;
		Debug.LogError("GH: SyncMountModelFailedHandler:(" +iErrorCode  + ")" +iErrorMessage + ".");
	}
	
	public void ScrollToSlot(int newIndex)
	{
		// Clamps to the scroll list range; the first two rows scroll to the top instead of
		// animating to an item.
		if(newIndex < 0)
		{
			newIndex = 0;
		}
		if(newIndex >= mountScrollList.Count)
		{
			newIndex = mountScrollList.Count - 1;	
		}
		if(newIndex <= 1)	mountScrollList.ScrollListTo(0);
		else mountScrollList.ScrollToItem(newIndex, 0.5f, EZAnimation.EASING_TYPE.ElasticOut);
	}
	
	public void ScrollToCurrentMount()
	{
		// Each scroll list row holds two slots, so the slot index is halved. For example, slot 5
		// is in row 2.
		ScrollToSlot(currentSelectedSlotIndex / 2);
	}
	
	public string GetMountName(MountID iMountID)
	{
		return GetMountName(CustomizationModel.GetCustomizationID(iMountID));
	}
	
	public string GetMountName(int iCustomizationID)
	{
		string name = string.Empty;
		if(allMountNames.ContainsKey(iCustomizationID))
		{
			string[] names = allMountNames[iCustomizationID];
			// The player's language option is cast to an index into the per-language name array.
			name = names[(int)GameModel.instance.playerModel.optionLanguage];
		}
		else if(iCustomizationID!=1606)
        {
			//since slot adding emojis dynamically are not bundle,, we need a place holder to uses the previous names
		}
		return name;
	}
	
	public string[] GetMountNames(int iCustomizationID)
	{
		// For an ID not in the table, this returns an array of nulls sized to the language count,
		// and logs an error unless the ID is 1606.
		string[] name = new string[GHConst.LANGUAGE_COUNT];
		if(allMountNames.ContainsKey(iCustomizationID))
		{
			name = allMountNames[iCustomizationID];
		}else if(iCustomizationID!=1606)
		{
			//since slot adding emojis dynamically are not bundle,, we need a place holder to uses the previous names
			Debug.LogError(iCustomizationID + " does not exist in mountInfo.txt."); 
		}
		return name;
	}
	
	public string GetMountMenuSpriteName(int iCustomizationID)
	{
		// The sprite name is the prefix followed by the MountID enum name obtained from the
		// specific customization ID.
		return "MenuMount" + ((MountID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID)).ToString();
	}
	
	public string GetMountButtonSpriteName(int iCustomizationID)
	{
		return "mountButton" +  ((MountID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID)).ToString();
	}
	private void UpdateMountScrollListByPlayerLevel()
	{
		
		// Only changes UI while the mount list is the current tab; below the unlock level it shows
		// the locked text and hides the hatch button, list and info panel, and at or above the
		// level it reverses that.
		if(MenuHandler.instance.mainMenu.customizationPanel.currentScrollList == mountScrollList)
		{			
			if(GameModel.instance.playerModel.level < GHConst.LEVEL_TO_UNLOCK_MOUNT)
			{
				if (mountLockedText.gameObject.activeSelf == false )
				{
					// The locked text is moved under the scroll list's parent so it stays visible
					// while the list itself is deactivated.
					mountLockedText.transform.parent = mountScrollList.transform.parent;
					mountLockedText.gameObject.SetActive(true);
					FontModel.instance.SetDefaultMyraidFont(mountLockedText);
					mountLockedText.Text = LocalizationModel.GetLocalizedString(342);
				}
				//turn off contents
				if(hatchButton.gameObject.activeSelf)
				{
					hatchButton.gameObject.SetActive(false);
				}
				if(mountScrollList.gameObject.activeSelf)
				{
					mountScrollList.gameObject.SetActive(false);
				}
                if (mountInfoPanel != null && mountInfoPanel.gameObject.activeSelf)
                {
					mountInfoPanel.gameObject.SetActive(false);
                }
			}
			else
			{
				if (mountLockedText.gameObject.activeSelf)
				{
					mountLockedText.gameObject.SetActive(false);
				}
				if(hatchButton.gameObject.activeSelf == false)
				{
					hatchButton.gameObject.SetActive(true);
				}
				if(mountScrollList.gameObject.activeSelf == false)
				{
					mountScrollList.gameObject.SetActive(true);
				}
                if (mountInfoPanel != null && mountInfoPanel.gameObject.activeSelf == false)
                {
					mountInfoPanel.gameObject.SetActive(true);
                }
			}
		}
	}
	//we cannot read it from server since the data comes from txt file. we need to store this in a array inorder for client paint pool to work
	void LoadMountInfo()
	{
		string url = "Documents/MountInfo";
		TextAsset loadedEmojiText = (TextAsset)Resources.Load(url, typeof(TextAsset));			
		// Logs when the resource is missing, then reads its text regardless.
		if(loadedEmojiText == null)
		{
			Debug.LogError("Can't load " + url);
		}
		string text = loadedEmojiText.text;

		string[] rows = text.Split('\n');
		// Starts at row 1 so the header row is skipped; column 0 is the customization ID and the
		// next LANGUAGE_COUNT columns are that mount's names in each language.
		for(int i = 1; i < rows.Length; i++)
		{
			string row = rows[i];
			if(row.Trim() == string.Empty)	continue;//skip blank line
			string[] cols = GHTool.ParseRow(row);
			if(cols[0].Trim() == string.Empty)	continue;
			int mountID = int.Parse(cols[0].Trim());
			string[] names =  new string[GHConst.LANGUAGE_COUNT];
			for(int j = 0; j <GHConst.LANGUAGE_COUNT; ++j)
			{
				names[j] = cols[1+j].Trim();
			}
			allMountNames[mountID] = names;
		}
	}
	
	
	/// <summary>
	/// Builds one scroll list row per pair of slots and turns the first empty position after the
	/// last slot into an "add nest" button.
	/// </summary>
	void LoadSyncedData()
	{		
		//mount nest container
		for(int i = 0; i <= allMountSlots.Count; i+=2)
		{
			MountSlotInfo leftMountSlotInfo = null;
			if(i < allMountSlots.Count)
			{
				leftMountSlotInfo = allMountSlots[i];
			}
			MountSlotInfo rightMountSlotInfo = null;
			if(i+1 < allMountSlots.Count)
			{
				rightMountSlotInfo = allMountSlots[i+1];
			}
			
			GameObject menuMountSlotContainerGO = (GameObject)UnityEngine.Object.Instantiate(menuMountSlotContainerPrefab);		
			MenuMountSlotContainerScript menuMounterSlotContainerScript = menuMountSlotContainerGO.GetComponent<MenuMountSlotContainerScript>();
			menuMounterSlotContainerScript.InitMenuItemContainer(leftMountSlotInfo, rightMountSlotInfo, MountSlotSelectedHandler);
			mountScrollList.AddItem(menuMounterSlotContainerScript.GetComponent<UIListItemContainer>());
			
			if(leftMountSlotInfo == null)
			{
				//special condition for the first new nest
				menuMounterSlotContainerScript.GetLeftItem().InitScriptAsAddNest(MountSlotSelectedHandler);
			}
			else 
			{
				allMountMenuItemScript[leftMountSlotInfo.slotIndex] = menuMounterSlotContainerScript.GetLeftItem();
				// Left items join the egg timer list only when they need timer updates; right
				// items below are always added and later dropped by UpdateAllEggTimers if they do
				// not need ticking.
				if(allMountMenuItemScript[leftMountSlotInfo.slotIndex].NeedToUpdateEggTimer())
				{
					allEggMenuItems.Add(allMountMenuItemScript[leftMountSlotInfo.slotIndex]);
				}
			}
			
			if(rightMountSlotInfo == null)
			{
				//special condition for the first new nest
				if(leftMountSlotInfo != null)//if right nest is new but the left nest is not new, then we add new nest
				menuMounterSlotContainerScript.GetRightItem().InitScriptAsAddNest(MountSlotSelectedHandler);
			}
			else 
			{
				allMountMenuItemScript[rightMountSlotInfo.slotIndex] = menuMounterSlotContainerScript.GetRightItem();
				allEggMenuItems.Add(allMountMenuItemScript[rightMountSlotInfo.slotIndex]);
			}
		}
		
        // The selected index is only restored from the character look when its mount is collected;
        // otherwise the previous index stays.
        if (MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo.mountInfo.mountStatus == MountStatus.Collected)
		{
			instance.UpdateCurrentSelectedSlotIndexByCharacterInfo(MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo);
		}
		mountScrollList.ScrollListTo(currentMounstScrollPosition);
		//force dragging select mount
		string selectedMountUniqueID = GetCurrentSelectedMountUniqueID();
		// Before a sync the selected ID is a sentinel string that is not a key, so no selection
		// happens then.
		if(allMountInfo.ContainsKey(selectedMountUniqueID))
		{
			// On the mount tab the slot is fully selected; elsewhere only the customization look
			// and mount button sprites are updated.
			if(MenuHandler.instance.mainMenu.customizationPanel.currentScrollList == mountScrollList)
			{
				SelectMount(selectedMountUniqueID);
			}
			else
			{
				MountInfo selectedMountInfo = allMountInfo[selectedMountUniqueID];
				MenuHandler.instance.mainMenu.customizationPanel.UpdateMountSelection(selectedMountInfo);
				UpdateMountButtonsSprite(selectedMountInfo.customizationID);
			}
		}
		UpdateMountTabNewSprite();
	}
	
	void PlayerModelSyncedHandler(bool iIsFirstLogin)
	{
		// Only the first login after start resets and resyncs; later player syncs leave the mount
		// data alone.
		if(iIsFirstLogin)
		{
			ResetMountModel();
			SyncMountModel();
		}
	}
	void NewAccountLoggedHandler()
	{
		ResetMountModel();
	}
	void NewLevelHandler(float iCurrentAmount, float iAmountToBeAdded,bool iHasLevelUp, int iNewLevel, int iTotalXPRequired, int iDiamondsToLevel)
	{
		if(iHasLevelUp)
		{
			UpdateMountScrollListByPlayerLevel();
			UpdateMountTabNewSprite();
			CheckIfNeedToShowTutorial1();
		}
	}
	
	public void SelectMount(string iMountUniqueID)
	{
		SelectMount(iMountUniqueID, false);
	}
	public void SelectMount(string iMountUniqueID, bool iNeedToAnimate)
	{
		for(int i = 0; i < allMountSlots.Count; i++)
		{
			// Matches by unique ID and selects the first matching slot.
			if(allMountSlots[i].mountInfo.mountUniqueID == iMountUniqueID)
			{
				MountSlotSelectedHandler(i, iNeedToAnimate);
				break;
			}
		}
	}
	
	public void MountSlotSelectedHandler(int iSlotID)
	{
		MountSlotSelectedHandler(iSlotID, false);
	}
	
	public void UpdateMountTabNewSprite()
	{
		bool isNew = false;

		// The tab's "new" marker shows when an unlocked player owns no mount besides the default,
		// or when any egg's hatch time passed more than five seconds ago so it can be collected.
		if(GetMountCount() <=0 && GameModel.instance.playerModel.level >=GHConst.LEVEL_TO_UNLOCK_MOUNT)
		{
			isNew = true;	
		}
		else if(allMountInfo != null)
		{
			foreach(string key in allMountInfo.Keys)
			{
				MountInfo mountInfo = allMountInfo[key];
				if(mountInfo.mountStatus == MountStatus.Hatching)
				{
					//if mount is hatching and the server has finish hatching, we have to minus the predictive time gap
					if(GetHatchTimeLeft(mountInfo)<TimeSpan.FromSeconds(-5))
					{
						isNew = true;	
						break;
					}
				}
			}
		}
		MenuHandler.instance.mainMenu.customizationPanel.categoryMountNewSprite.gameObject.SetActive(isNew);
	}
	
	public void MountSlotSelectedHandler(int iSlotID, bool iNeedToAnimate)
	{
		// Taps are ignored during a sync because allMountSlots is being replaced.
		if(isSyncing)
		{
			return;	
		}
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		MountSlotInfo mountSlotInfo = allMountSlots[iSlotID];
		if(mountSlotInfo != null)
		{
			MountInfo mountInfo = mountSlotInfo.mountInfo;
			// A slot with no mount is an empty owned nest, and tapping it opens the hatch panel.
			if(mountInfo == null)//chick on add new mount nest
			{
				ShowHatchEggPanel();
			}
			else if(mountInfo.mountStatus == MountStatus.Collected)
			{
				if(iNeedToAnimate)
				{
					allMountMenuItemScript[iSlotID].PlayPulsatingAnimation();
				}
				currentSelectedSlotIndex = iSlotID;
				if(GameModel.isTestMode)
				{
					Debug.Log("Need to select the mount:"+mountInfo.ToString());
				}
				
				MenuHandler.instance.mainMenu.customizationPanel.UpdateMountSelection(mountInfo);
				
				ShowMountInfoPanel(mountInfo);
				UpdateMountButtonsSprite(mountInfo.customizationID);
			}
			else if(mountInfo.mountStatus == MountStatus.Hatching)
			{
				// A negative time left collects the egg. With 20 seconds or more left the
				// fast-hatch offer opens. Between 0 and 20 seconds nothing happens, so the timer
				// can finish.
				TimeSpan difference = GetHatchTimeLeft(mountInfo);

				if(difference < TimeSpan.FromMinutes(0))
				{
					CollectMount(mountInfo.mountUniqueID);
					currentSelectedSlotIndex = iSlotID;
				}
				else if(difference >= TimeSpan.FromSeconds(20))
				{
					PromptFastHatchingPanel(mountInfo);
					Debug.Log("Still need: " +difference.TotalSeconds+" seconds to finish hatching. Show Fast Hatching panel");
				}
			}
		}
		MenuHandler.instance.mainMenu.customizationPanel.UpdateSelectedIconPos();
	}
	
	public void AddNestButtonPressedHandler()
	{
		PromptBuySlotPanel(false);
		// Buying a nest from the add-nest button must not trigger a queued automatic hatch.
		needToAutoHatchEgg = false;
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
	}
		
	public void HideMountInfoPanel()
	{
		if (mountInfoPanel != null) mountInfoPanel.HideMountInfoPanel();
		if(mountLockedText.gameObject.activeSelf)
        {
			mountLockedText.gameObject.SetActive(false);
        }
	}
	
	public void ShowMountInfoPanel()
	{
		ShowMountInfoPanel(MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo.mountInfo);
	}
	private void ShowMountInfoPanel(MountInfo iMountInfo)
	{
		if(mountInfoPanel == null)
		{
			// Created once under the menu handler, with a different vertical position on iPad.
			if(GameModel.IsIPad())
            {
				mountInfoPanel = ((GameObject)Instantiate(MountInfoPanelPrefab,new Vector3(0.02069569f,52.22001f,-26),Quaternion.identity)).GetComponent<MountInfoPanel>();
			}
			else 
            {
				mountInfoPanel = ((GameObject)Instantiate(MountInfoPanelPrefab,new Vector3(0.02069569f,48.83853f,-26),Quaternion.identity)).GetComponent<MountInfoPanel>();
			}
			mountInfoPanel.transform.parent = MenuHandler.instance.transform;
		}
		mountInfoPanel.ShowMountInfoPanel(iMountInfo);
		// An unsynced model triggers a sync and shows a loading state; the sync success handler
		// clears that state.
		if(!isSynced && !isSyncing)
		{
			SyncMountModel();
			mountInfoPanel.ShowLoading(true);
		}
	}
	public void PromptBuySlotPanel(bool iIsNoMoreSlots)
	{
		buySlotPanel = MenuHandler.CreatePanel(buySlotPanelPrefab).GetComponent<BuySlotPanelScript>();
		// Prices the next slot. For example, owning 4 slots prices slot 5 at 10000 coins or 200
		// diamonds.
		int slotNumber = instance.numMountSlots+1;
		int coinCost = GetCoinCostForSlot(slotNumber);
		int diamondCost =  GetDiamondCostForSlot(slotNumber);
		buySlotPanel.InitScript(diamondCost,coinCost, BuySlotDiamondButtonHandler, BuySlotCoinButtonHandler, iIsNoMoreSlots);
		// The panel stays open after a button press; the buy-slot success handler destroys it.
		buySlotPanel.pressButtonDestroyPanel = false;
		buySlotPanel.parameter1 = diamondCost;
		buySlotPanel.parameter2 = coinCost;
	}
	private void BuySlotDiamondButtonHandler(PanelScript iPanelScript)
	{
		int diamondCost = (int)iPanelScript.parameter1;
		print("buying slot wiht diamond:"+diamondCost);
		//show the pop up ONLY IF AMOUNT IS NOT ENOUGH
		if(CustomizationModel.CheckIfHaveEnoughToPurchase(false, diamondCost, IAPConvertType.Slot, (numMountSlots+1)+string.Empty))
		{
			LoadingModel.instance.ShowBusySpin();
			WebModel.instance.BuySlot(true, BuySlotSuccessfulHandler, BuySlotFailedHandler);
		}
	}
	private void BuySlotCoinButtonHandler(PanelScript iPanelScript)
	{
		int coinCost = (int)iPanelScript.parameter2;
		print("buying slot wiht coins:"+coinCost);
		//show the pop up ONLY IF AMOUNT IS NOT ENOUGH
		if(CustomizationModel.CheckIfHaveEnoughToPurchase(true, coinCost, IAPConvertType.Slot, (numMountSlots+1)+string.Empty))
		{
			LoadingModel.instance.ShowBusySpin();
			WebModel.instance.BuySlot(false, BuySlotSuccessfulHandler, BuySlotFailedHandler);
		}
	}
	
	public static int GetCoinCostForSlot(int iSlotNum)
	{
		int costAmt = 0;
		// Slot 1 is free, slot 2 costs 200, slot 3 costs 1000, and from slot 4 the price grows by
		// 5000 per slot, so slot 6 costs 15000.
		if(iSlotNum == 1)	costAmt = 0;
		else if(iSlotNum == 2)	costAmt = 200;
		else if(iSlotNum == 3)	costAmt = 1000;
		else costAmt = (iSlotNum-3)*5000;
		return costAmt;
	}
	public static int GetDiamondCostForSlot(int iSlotNum)
	{
		int costAmt = 0;
		// Slot 1 is free, slot 2 costs 10, slot 3 costs 50, and from slot 4 the price grows by 100
		// per slot, so slot 6 costs 300.
		if(iSlotNum == 1)	costAmt = 0;
		else if(iSlotNum == 2)	costAmt = 10;
		else if(iSlotNum == 3)	costAmt = 50;
		else costAmt = (iSlotNum-3)*100;
		return costAmt;
	}
	private void PromptFastHatchingPanel(MountInfo iMountInfo)
	{
		fastHatchingPanel = MenuHandler.CreatePanel(fastHatchPanelPrefab).GetComponent<FastHatchScript>();
		int diamondCostAmount = GetFastHatchCost(iMountInfo);
		fastHatchingPanel.Init(LocalizationModel.GetLocalizedString(155)+":"+diamondCostAmount,FastHatchingYesButtonHandler);
		// The mount ID and price travel on the panel so the yes handler can send the request
		// without recomputing.
		fastHatchingPanel.parameter1 = iMountInfo.mountUniqueID;
		fastHatchingPanel.parameter2 = diamondCostAmount;
		
		//destroy fast hatch tutorial
		if(mountTutorial3GO!=null)
		{
			Destroy(mountTutorial3GO);
		}
	}
	private void FastHatchingYesButtonHandler(PanelScript iPanelScript)
	{
		int diamondCost = (int)iPanelScript.parameter2;
		string mountUniqueID = iPanelScript.parameter1.ToString();
		//show the pop up ONLY IF AMOUNT IS NOT ENOUGH
		if(CustomizationModel.CheckIfHaveEnoughToPurchase(false, diamondCost, IAPConvertType.FastHatching, mountUniqueID))
		{
			WebModel.instance.FastHatchMount(mountUniqueID, FastHatchSuccessfulHandler, FastHatchFailedHandler);
			LoadingModel.instance.ShowBusySpin();
		}
	}
	
	private int GetFastHatchCost(MountInfo iMountInfo)
	{
		double mtime = GetHatchTimeLeft(iMountInfo).TotalMinutes;
		//round it up to nearest hour
		int diamondCost = Mathf.CeilToInt((float)(mtime/60)) * ServerVarsModel.fastHatchDiamondRatio;
		return diamondCost;
	}
	
	private void FacebookLoginHandler(PanelScript iPanelScript)
	{
		FaceBookModel.instance.Login(true);
	}
	private TimeSpan GetHatchRequiredTime(string iEggType)
	{
		// Legendary eggs need no time; any unrecognized type falls back to the regular egg
		// duration.
		if(iEggType == "white")
			return TimeSpan.FromMinutes(ServerVarsModel.regularEggHatchMinutes);
		else if(iEggType == "golden")
			return TimeSpan.FromMinutes(ServerVarsModel.goldenEggHatchMinutes);
		else if(iEggType == "legendary")
			return TimeSpan.FromMinutes(0);	
		return TimeSpan.FromMinutes(ServerVarsModel.regularEggHatchMinutes);
	}
	public void UpdateMountButtonsSprite(int iCustomizationID)
	{
		MenuHandler.instance.mainMenu.characterPanel.mountAvatarSprite.SetSprite(instance.GetMountButtonSpriteName( iCustomizationID));
		MenuHandler.instance.raceHud.mountButtonSprite.SetSprite(instance.GetMountButtonSpriteName( iCustomizationID));
	}
	public TimeSpan GetHatchTimeLeft(MountInfo iMountInfo)
	{
		// Measured against server time, so the result is negative once the egg has finished.
		return (iMountInfo.hatchEndTime- ServerVarsModel.instance.GetCurrentServerTime());
	}
	
	public Transform GetCurrentSelectedSlotTransform()
	{
		if(allMountMenuItemScript.ContainsKey(currentSelectedSlotIndex))
        {
		    return allMountMenuItemScript[currentSelectedSlotIndex].transform;
        }
        else
        {
			return null;
        }
	}
	
	public string GetCurrentSelectedMountUniqueID()
	{
		// Before a sync the slot list can be shorter than the index, so a sentinel ID is returned
		// that never matches a cached mount.
		if(currentSelectedSlotIndex >= allMountSlots.Count)
		{
			Debug.LogError("GH: ERROR: TRYING TO GET SELECTED MOUNT BEFORE MOUNT IS SYNCED");
			return "GH:MOUNT_NOT_SYNCED_YET";
		}
		return allMountSlots[currentSelectedSlotIndex].mountInfo.mountUniqueID;
	}
	/*
	call this only when the mount collected
	*/
	public void UpdateCurrentSelectedSlotIndexByCharacterInfo(CharacterLookInfo iCharacterLookInfo)
	{
		bool hasMount = false;
		string mountID = string.Empty;
		if(iCharacterLookInfo.mountInfo!=null)
		{
			mountID = iCharacterLookInfo.mountInfo.mountUniqueID;
			// Only IDs longer than two characters count as a mount; an unknown ID selects slot 0,
			// and no mount sets the index to 0 without selecting.
			if(mountID!=null && mountID.Length>2)
			{
				hasMount = true;
			}
		}
		if(hasMount)
		{
			if(mountSlotIndexLookUp.ContainsKey(mountID))
			{
				currentSelectedSlotIndex = mountSlotIndexLookUp[mountID];
			}
			else
			{
				MountSlotSelectedHandler(0);
			}
		}
		else // has no mount
		{
			currentSelectedSlotIndex = 0;
		}
		MenuHandler.instance.mainMenu.customizationPanel.UpdateSelectedIconPos();
	}
	
	void HatchButtonDelegate(ref POINTER_INFO ptr)
	{
		// Only a tap opens the hatch panel; it also removes the first tutorial if it is showing.
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			ShowHatchEggPanel();
			SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
			//destroy mount tutorial 1
			if(mountTutorial1GO!=null)
			{
				DestroyObject(mountTutorial1GO);
			}
		}
	}
}
