/*
 * Drives a menu panel where the player browses customization items in six tabbed scroll lists,
 * tries on store items, buys them and saves the chosen look. Start builds paired menu items for
 * base characters, clothes, face and head accessories and trails, and records each one by
 * customization ID in a dictionary that later drives icon placement and UI refreshes. The mount
 * list is handed to MountModel instead. Tab presses go through CustomizationTabSelected to
 * SetCurrentScrollList, and item taps go through MenuItemSelected, which branches on the item's
 * Locked, InStore or Purchased state. The working look lives in tempCharacterLookInfo, is
 * snapshotted into previousCharacterLookInfo during try-on, and is pushed to the model by
 * SaveCustomizations. Item changes and state updates are ignored until
 * CustomizationStateSyncedHandler sets customizationSynced.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CustomizationPanelScript : MonoBehaviour {
	
	/// <summary>
	/// Marks both an empty right slot in a container and "nothing tried on" in
	/// currentTriedOnCustomization, so any item whose ID is 0 would be treated as absent by those
	/// checks.
	/// </summary>
	private const int CUSTOMIZATION_NONE 	= 0;
	
	/// <summary>
	/// Instantiated once per pair of items; each container holds a left and an optional right menu
	/// item.
	/// </summary>
	public GameObject customizationMenuItemContainerPrefab;
	public SpriteText loadingText;
	
	public SpriteText buyIconText;
	
	public GameObject panelLeftGO, panelRightGO, panelBottomGO, panelCenterGO;
	
	// tab and panels
	public UIScrollList scrollListCharacter;
	public UIScrollList scrollListClothes;
	public UIScrollList scrollListFaceAccessory;
	public UIScrollList scrollListHeadAccessory;
	public UIScrollList scrollListMount;
	public UIScrollList scrollListTrail;
	/// <summary>
	/// The one list placed at SCROLL_LIST_IN_POS; every other list is parked at
	/// GHConst.POS_OFF_SCREEN.
	/// </summary>
	public UIScrollList currentScrollList { get; private set; }
	
	// tabs
	public tk2dButton tabBaseCharacter, tabClothes, tabFaceAccessory, tabHeadAccessory, tabMount, tabTrail;
	public tk2dSprite categoryBaseCharacterSprite, categoryHeadSprite, categoryFaceSprite, categoryClothesSprite, categoryMountSprite, categoryTrailSprite;
	/// <summary>
	/// Badges shown on a tab when an item of that type becomes InStore while another tab is open; a
	/// tab press hides its own badge.
	/// </summary>
	public tk2dSprite categoryBaseCharacterNewSprite, categoryHeadNewSprite, categoryFaceNewSprite, categoryClothesNewSprite, categoryMountNewSprite, categoryTrailNewSprite;
	
	public SpriteText mountLockedText;
	
	// icons
	public Transform buyIconTransform;
	public Transform selectedIconTransform;
	
	/// <summary>
	/// Local position of the visible scroll list; Start replaces it on iPad before any list is
	/// shown.
	/// </summary>
	Vector3 SCROLL_LIST_IN_POS = new Vector3(0, -2.012f, -0.5f);
	
	/// <summary>
	/// Customization ID to menu item, filled by CreateAllMenuItems for every category except
	/// mounts; writing through the indexer means a duplicate ID replaces the earlier entry.
	/// </summary>
	Dictionary<int, CustomizationMenuItemScript> allCustomizationMenuItems = new Dictionary<int, CustomizationMenuItemScript>();
	
	public GameObject lockedItemPanelPrefab;
	
	/// <summary>
	/// Created lazily by GetLockedItemPanel; read directly only while isShowingLockedPanel is true,
	/// which implies it already exists.
	/// </summary>
	protected LockedItemPanelScript lockedItemPanel;
	/// <summary>
	/// Tracks the logical state: it turns false as soon as an animated move-out starts, although
	/// the object stays active until the move-out completes.
	/// </summary>
	protected bool isShowingLockedPanel;
	
	CustomizationType currentSelectedTab;
	/// <summary>
	/// Look captured when try-on starts, used by TryOnModeOff to restore the look.
	/// </summary>
	CharacterLookInfo previousCharacterLookInfo;
	
	/// <summary>
	/// ID of the item being tried on, or CUSTOMIZATION_NONE; a second tap on this same InStore item
	/// turns into a purchase request.
	/// </summary>
	int currentTriedOnCustomization;
	
	/// <summary>
	/// Set when a non-base-character change is made outside try-on, after a purchase, or on play;
	/// cleared by SaveCustomizations.
	/// </summary>
	bool needToSaveCustomization;
	
	/// <summary>
	/// Working look drawn on the character panel; loaded from the save file, replaced wholesale
	/// when a base character is picked, otherwise edited slot by slot.
	/// </summary>
	public CharacterLookInfo tempCharacterLookInfo { get; private set; }
	
	int timesSwitchedCustomizations;
	/// <summary>
	/// Unused assets are unloaded after this many item switches, or on every switch on low-end
	/// devices.
	/// </summary>
	int timesToClearTextures = 10;
	
	bool isTryOnModeOn;
	
	/// <summary>
	/// Set on a new account login and consumed by the next sync, which then selects the default
	/// base character.
	/// </summary>
	bool resetToDefaultSelection;
	/// <summary>
	/// False until the model reports a sync; UpdateTempCharacterLookInfo and
	/// CustomizationStateChangedHandler do nothing before that.
	/// </summary>
	bool customizationSynced;
	
	/// <summary>
	/// Offsets inside a menu item's transform at which the buy and selected icons are placed after
	/// reparenting.
	/// </summary>
	static Vector3 buyIconLocalPos = new Vector3(0, 0, -0.1f);
	static Vector3 selectedIconLocalPos = new Vector3(0, -0.17f, -0.1f);
	
	/// <summary>
	/// Subscribes to the static save-load and play delegates here rather than in Start, so events
	/// fired before Start still reach the panel.
	/// </summary>
	void  Awake() {		
		buyIconTransform.gameObject.SetActive(false);
		
		GameModel.newSaveFileLoadedDelegate += SaveFileLoadedHandler;
		MainMenu.playButtonPressedDelegate += PlayButtonPressedHandler;
	}
	
	void Start () {
		// These subscriptions are removed again in OnDestroy.
		GameModel.instance.customizationModel.customizationStateChangedDelegate += CustomizationStateChangedHandler;
		GameModel.instance.customizationModel.customizationStateSyncedDelegate += CustomizationStateSyncedHandler;
		GameModel.instance.customizationModel.purchaseCustomizationResultDelegate += PurchaseCustomizationResultHandler;
		
		PlayerModel.newAccountLoggedInDelegate += NewAccountLoggedInHandler;
		
		// Menu items must exist before any selection runs, since icon placement and state updates
		// look them up in allCustomizationMenuItems.
		CreateAllMenuItems();
		
		Camera cam = MenuHandler.instance.HUDCamera;
		tabBaseCharacter.viewCamera = cam;
		tabClothes.viewCamera = cam;
		tabFaceAccessory.viewCamera = cam;
		tabHeadAccessory.viewCamera = cam;
		tabMount.viewCamera = cam;
		tabTrail.viewCamera = cam;
		
		tabBaseCharacter.ButtonPressedEvent += BaseCharacterButtonPressedHandler;
		tabClothes.ButtonPressedEvent += ClothesButtonPressedHandler;
		tabFaceAccessory.ButtonPressedEvent += FaceButtonPressedHandler;
		tabHeadAccessory.ButtonPressedEvent += HeadButtonPressedHandler;
		tabMount.ButtonPressedEvent += MountButtonPressedHandler;
		tabTrail.ButtonPressedEvent += TrailButtonPressedHandler;
		
		// hide new indicator signs
		categoryBaseCharacterNewSprite.gameObject.SetActive(false);
		categoryHeadNewSprite.gameObject.SetActive(false);
		categoryFaceNewSprite.gameObject.SetActive(false);
		categoryClothesNewSprite.gameObject.SetActive(false);		
		categoryMountNewSprite.gameObject.SetActive(false);
		categoryTrailNewSprite.gameObject.SetActive(false);
		
		// SCROLL_LIST_IN_POS is read every time a tab is shown, so this override applies to every
		// list shown afterwards.
		if (GameModel.IsIPad()) {
			SCROLL_LIST_IN_POS = new Vector3(0, -5.11f, -0.5f);
		}
		
		PlayerModel.languageChangedDelegate += UpdateLanguage;
		// Called once directly so the current language is applied without waiting for a change
		// event.
		UpdateLanguage();
	}
	
	/// <summary>
	/// Removes every subscription made in Awake and Start; the static delegates would otherwise
	/// keep calling into the destroyed panel.
	/// </summary>
	void OnDestroy() {
		PlayerModel.languageChangedDelegate -= UpdateLanguage;
		GameModel.newSaveFileLoadedDelegate -= SaveFileLoadedHandler;
		MainMenu.playButtonPressedDelegate -= PlayButtonPressedHandler;
		GameModel.instance.customizationModel.customizationStateChangedDelegate -= CustomizationStateChangedHandler;
		GameModel.instance.customizationModel.customizationStateSyncedDelegate -= CustomizationStateSyncedHandler;
		GameModel.instance.customizationModel.purchaseCustomizationResultDelegate -= PurchaseCustomizationResultHandler;
		PlayerModel.newAccountLoggedInDelegate -= NewAccountLoggedInHandler;
	}
	
	public CustomizationType GetCurrentSelectedTab()
	{
		return currentSelectedTab;
	}
	
	/// <summary>
	/// Creates the panel on first use, parents it under this panel at a fixed local position, wires
	/// its buy, close and move-out-complete callbacks, and hides it instantly. The nested
	/// HideLockedItemPanel call comes back here, but the field is already set, so nothing is
	/// created twice.
	/// </summary>
	public LockedItemPanelScript GetLockedItemPanel() {
		if (lockedItemPanel == null) {
			lockedItemPanel = (Instantiate(lockedItemPanelPrefab) as GameObject).GetComponent<LockedItemPanelScript>();
			
			lockedItemPanel.transform.parent = transform;
			lockedItemPanel.transform.localPosition = new Vector3(9.165731f, 3.086655f, 0.75f);
				
			lockedItemPanel.InitializePanel(new LockedItemPanelScript.LockedBuyButtonDelegate(LockedItemPanelBuyButtonHandler), 
				new tk2dButton.ButtonHandlerDelegate(LockedItemPanelCloseButtonHandler), 
				new LockedItemPanelScript.MoveOutCompleteDelegate(LockedItemPanelMoveOutCompleteHandler));
			
			HideLockedItemPanel(false);
		}
		return lockedItemPanel;
	}
	
	public void ShowCustomizationPanel() {
		GHTool.MoveIn(gameObject);
	}
	
	/// <summary>
	/// Also drops the locked-item panel instantly, so it does not remain visible after the
	/// customization panel leaves.
	/// </summary>
	public void HideCustomizationPanel() {
		GHTool.MoveOut(gameObject);
		HideLockedItemPanel(false);
	}
	
	public void ShowLoadingText(bool iShow) {
		if (loadingText == null) {
			Debug.LogError("TELL MORGAN TO ADD LOADING TEXT AND LINK TO CUSTOMIZATION PANEL");
		}
		else {
			loadingText.gameObject.SetActive(iShow);
		}
	}
	
	/// <summary>
	/// Parks the previous list off screen, dims all six category icons, then lights the chosen one
	/// and moves its list in; the mount tab also asks MountModel to show its mounts, and every
	/// other tab hides the mount info panel. A type outside the six branches leaves
	/// currentScrollList unchanged, so the previous list is moved back in.
	/// </summary>
	void SetCurrentScrollList(CustomizationType iCustomizationType) {
		currentSelectedTab = iCustomizationType;
		
		if (currentScrollList != null) {
			currentScrollList.transform.localPosition = GHConst.POS_OFF_SCREEN;
		}
		
		GHTool.ChangeSprite(categoryBaseCharacterSprite, "menuCustomizationBaseCharacterDimmed");
		GHTool.ChangeSprite(categoryFaceSprite, "menuCustomizationFaceDimmed");
		GHTool.ChangeSprite(categoryHeadSprite, "menuCustomizationHeadDimmed");
		GHTool.ChangeSprite(categoryTrailSprite, "menuCustomizationTrailDimmed");
		GHTool.ChangeSprite(categoryClothesSprite, "menuCustomizationBodyDimmed");
		GHTool.ChangeSprite(categoryMountSprite, "menuCustomizationMountDimmed");
		
		bool needToShowMount = false;
		
		if (iCustomizationType == CustomizationType.BaseCharacter) {
			currentScrollList = scrollListCharacter;
			GHTool.ChangeSprite(categoryBaseCharacterSprite, "menuCustomizationBaseCharacter");
		}
		else if (iCustomizationType == CustomizationType.Clothes) {
			currentScrollList = scrollListClothes;
			GHTool.ChangeSprite(categoryClothesSprite, "menuCustomizationBody");
		}
		else if (iCustomizationType == CustomizationType.FaceAccessory) {
			currentScrollList = scrollListFaceAccessory;
			GHTool.ChangeSprite(categoryFaceSprite, "menuCustomizationFace");
		}
		else if (iCustomizationType == CustomizationType.HeadAccessory) {
			currentScrollList = scrollListHeadAccessory;
			GHTool.ChangeSprite(categoryHeadSprite, "menuCustomizationHead");
		}
		else if (iCustomizationType == CustomizationType.Mount) {
			currentScrollList = scrollListMount;
			
			GHTool.ChangeSprite(categoryMountSprite, "menuCustomizationMount");
			needToShowMount = true;
		}
		else if (iCustomizationType == CustomizationType.Trail) {
			currentScrollList = scrollListTrail;
			GHTool.ChangeSprite(categoryTrailSprite, "menuCustomizationTrail");
		}
		
		if (currentScrollList != null) {
			currentScrollList.transform.localPosition = SCROLL_LIST_IN_POS;
		}
		
		if (needToShowMount) {
			MountModel.instance.ShowMountsToCustomizationPanel();
		}
		else {
			MountModel.instance.HideMountInfoPanel();
		}
	}
	
	/// <summary>
	/// Each category array is walked two at a time, one container per pair. For example, 5 IDs give
	/// containers at i = 0, 2 and 4, and the last gets rightID = CUSTOMIZATION_NONE, so only its
	/// left item is registered. Timing logs bracket the work when enabled.
	/// </summary>
	void CreateAllMenuItems() {
		
		if (LoadingModel.instance.needToPrintTimeLogs) {
			Debug.Log("Loading Model: start creating customization panel menu items:" + LoadingModel.instance.GetTimeSinceStartUp());
		}
		
		// create base chars
		BaseCharacterID[] allBaseCharacterIDs = GameModel.instance.customizationModel.GetAllBaseCharacterIDsForScrollList();
		
		for (int i = 0; i < allBaseCharacterIDs.Length; i += 2) {
			GameObject go = Instantiate(customizationMenuItemContainerPrefab) as GameObject;
			
			MenuCustomizationContainerScript containerScript = go.GetComponent<MenuCustomizationContainerScript>();
			
			int leftID = CustomizationModel.GetCustomizationID(allBaseCharacterIDs[i]);
			int rightID = CUSTOMIZATION_NONE;
			
			if (i + 1 < allBaseCharacterIDs.Length) {
				rightID = CustomizationModel.GetCustomizationID(allBaseCharacterIDs[i + 1]);
			}
			
			containerScript.InitMenuItemContainer(leftID, rightID, MenuItemSelectedHandler);
			
			scrollListCharacter.AddItem(go.GetComponent<UIListItemContainer>());
			
			allCustomizationMenuItems[leftID] = containerScript.GetLeftItem();
			
			if (rightID != CUSTOMIZATION_NONE) {
				allCustomizationMenuItems[rightID] = containerScript.GetRightItem();
			}
		}
		
		ClothID[] allClothIDs 		= GameModel.instance.customizationModel.GetAllClothIDsForScrollList();
		List<ClothID> allClothIDsForScrollList = new List<ClothID>();
		
		// Only clothes with no default character are listed; a character's default outfit has no
		// menu item, which is why UpdateSelectedIconPos maps it to ClothID.none.
		for (int i = 0; i < allClothIDs.Length; i++) {
			if (((ClothesInfo)GameModel.instance.customizationModel.GetCustomizationInfo(CustomizationModel.GetCustomizationID(allClothIDs[i]))).defaultToCharacter == BaseCharacterID.none) 
			{
				allClothIDsForScrollList.Add(allClothIDs[i]);
			}
		}
		
		for (int i = 0; i < allClothIDsForScrollList.Count; i += 2) {
			GameObject go = Instantiate(customizationMenuItemContainerPrefab) as GameObject;
			
			MenuCustomizationContainerScript containerScript = go.GetComponent<MenuCustomizationContainerScript>();
			
			int leftID = CustomizationModel.GetCustomizationID(allClothIDsForScrollList[i]);
			int rightID = CUSTOMIZATION_NONE;
			
			if (i + 1 < allClothIDsForScrollList.Count) {
				rightID = CustomizationModel.GetCustomizationID(allClothIDsForScrollList[i + 1]);
			}
			
			containerScript.InitMenuItemContainer(leftID, rightID, MenuItemSelectedHandler);
			scrollListClothes.AddItem(go.GetComponent<UIListItemContainer>());
			
			allCustomizationMenuItems[leftID] = containerScript.GetLeftItem();
			
			if (rightID != CUSTOMIZATION_NONE) {
				allCustomizationMenuItems[rightID] = containerScript.GetRightItem();
			}
		}
		
		// create face accessories
		FaceAccessoryID[] allFaceAccessoryIDs = GameModel.instance.customizationModel.GetAllFaceAccessoryIDsForScrollList();
		for (int i = 0; i < allFaceAccessoryIDs.Length; i += 2) {
			GameObject go = Instantiate(customizationMenuItemContainerPrefab) as GameObject;
			
			MenuCustomizationContainerScript containerScript = go.GetComponent<MenuCustomizationContainerScript>();
			
			int leftID = CustomizationModel.GetCustomizationID(allFaceAccessoryIDs[i]);
			int rightID = CUSTOMIZATION_NONE;
			
			if (i + 1 < allFaceAccessoryIDs.Length) {
				rightID = CustomizationModel.GetCustomizationID(allFaceAccessoryIDs[i + 1]);
			}
			
			containerScript.InitMenuItemContainer(leftID, rightID, MenuItemSelectedHandler);
			
			scrollListFaceAccessory.AddItem(go.GetComponent<UIListItemContainer>());
			
			allCustomizationMenuItems[leftID] = containerScript.GetLeftItem();
			
			if (rightID != CUSTOMIZATION_NONE) {
				allCustomizationMenuItems[rightID] = containerScript.GetRightItem();
			}
		}
		
		// create head accessories
		HeadAccessoryID[] allHeadAccessoryIDs = GameModel.instance.customizationModel.GetAllHeadAccessoryIDsForScrollList();
		for (int i = 0; i < allHeadAccessoryIDs.Length; i += 2) {
			GameObject go = Instantiate(customizationMenuItemContainerPrefab) as GameObject;
			
			MenuCustomizationContainerScript containerScript = go.GetComponent<MenuCustomizationContainerScript>();
			
			int leftID = CustomizationModel.GetCustomizationID(allHeadAccessoryIDs[i]);
			int rightID = CUSTOMIZATION_NONE;
			
			if (i + 1 < allHeadAccessoryIDs.Length) {
				rightID = CustomizationModel.GetCustomizationID(allHeadAccessoryIDs[i + 1]);
			}
			
			containerScript.InitMenuItemContainer(leftID, rightID, MenuItemSelectedHandler);
			
			scrollListHeadAccessory.AddItem(go.GetComponent<UIListItemContainer>());
			
			allCustomizationMenuItems[leftID] = containerScript.GetLeftItem();
			
			if (rightID != CUSTOMIZATION_NONE) {
				allCustomizationMenuItems[rightID] = containerScript.GetRightItem();
			}
		}
		
		// create trails
		TrailID[] allTrailIDs = GameModel.instance.customizationModel.GetAllTrailIDsForScrollList();
		for (int i = 0; i < allTrailIDs.Length; i += 2) {
			GameObject go = Instantiate(customizationMenuItemContainerPrefab) as GameObject;
			
			MenuCustomizationContainerScript containerScript = go.GetComponent<MenuCustomizationContainerScript>();
			
			int leftID = CustomizationModel.GetCustomizationID(allTrailIDs[i]);
			int rightID = CUSTOMIZATION_NONE;
			
			if (i + 1 < allTrailIDs.Length) {
				rightID = CustomizationModel.GetCustomizationID(allTrailIDs[i + 1]);
			}
			
			containerScript.InitMenuItemContainer(leftID, rightID, MenuItemSelectedHandler);
			
			scrollListTrail.AddItem(go.GetComponent<UIListItemContainer>());
			
			allCustomizationMenuItems[leftID] = containerScript.GetLeftItem();
			
			if (rightID != CUSTOMIZATION_NONE) {
				allCustomizationMenuItems[rightID] = containerScript.GetRightItem();
			}
		}
		
		// Mount items are filled and managed by MountModel, so they never enter
		// allCustomizationMenuItems.
		MountModel.instance.LinkMountScrollList(scrollListMount);
		
		// All lists start off screen until SetCurrentScrollList brings one in.
		scrollListCharacter.transform.localPosition = GHConst.POS_OFF_SCREEN;
		scrollListClothes.transform.localPosition = GHConst.POS_OFF_SCREEN;
		scrollListFaceAccessory.transform.localPosition = GHConst.POS_OFF_SCREEN;
		scrollListHeadAccessory.transform.localPosition = GHConst.POS_OFF_SCREEN;
		scrollListMount.transform.localPosition = GHConst.POS_OFF_SCREEN;
        scrollListTrail.transform.localPosition = GHConst.POS_OFF_SCREEN;
		
		if (LoadingModel.instance.needToPrintTimeLogs) {
			Debug.Log("Loading Model: done creating customization panel menu items:" +
				LoadingModel.instance.GetTimeSinceStartUp());
		}
	}
	
	/// <summary>
	/// Returns to the base-character tab and, once a look is loaded, reselects the current
	/// character through MenuItemSelected, so the usual Locked, InStore or Purchased handling
	/// applies.
	/// </summary>
	public void ResetCustomizationSelection() {		
		SetCurrentScrollList(CustomizationType.BaseCharacter);
		
		if (tempCharacterLookInfo != null) {
			MenuItemSelected(CustomizationModel.GetCustomizationID(GameModel.instance.customizationModel.currentCharacter));
		}
	}
	
	public void SaveCustomizations() {
		SaveCustomizations(false);
	}
	
	/// <summary>
	/// The force flag bypasses needToSaveCustomization. Try-on is left first, with a panel redraw,
	/// so the restored look is what gets written rather than the tried-on item;
	/// tempCharacterLookInfo must be non-null here.
	/// </summary>
	public void SaveCustomizations(bool iForeceSave) {
		if (needToSaveCustomization || iForeceSave) {
			if (isTryOnModeOn) {
				TryOnModeOff(true);
			}
			
			GameModel.instance.customizationModel.UpdateCharacterLookInfo(tempCharacterLookInfo);
			GameModel.instance.customizationModel.SetCurrentCharacter(tempCharacterLookInfo.baseCharacterID);
			
			needToSaveCustomization = false;
		}
	}
	
	void UpdateMenuItemByItemState(int iCustomizationID) {
	}
	
	/// <summary>
	/// Try-on is ended or pending changes saved before switching lists, because TryOnModeOff
	/// restores the slot of currentSelectedTab and must run while the old tab is still current.
	/// </summary>
	public void CustomizationTabSelected(CustomizationType iCustomizationType) {
		
		if (isTryOnModeOn) {
			// selecting new tab while try on mode is on, load selected character
			TryOnModeOff(true);
		}
		else {
			// leaving tab, need to save temp customization to server
			SaveCustomizations();
		}
		
		SetCurrentScrollList(iCustomizationType);
		UpdateSelectedIconPos();
		
		// Leaving for any non-mount tab destroys whichever mount tutorial objects still exist.
		if (iCustomizationType != CustomizationType.Mount) {
			if (MountModel.instance.mountTutorial1GO != null) {
				DestroyObject(MountModel.instance.mountTutorial1GO);
			}
			
			if (MountModel.instance.mountTutorial3GO != null) {
				DestroyObject(MountModel.instance.mountTutorial3GO);
			}
		}
	}
	
	/// <summary>
	/// Locked items end try-on and show, or retarget, the locked-item panel. InStore items are
	/// tried on, or bought on a second tap of the same tried-on item. Purchased items end try-on
	/// and are applied to the working look. In every case the selected icon is then repositioned.
	/// </summary>
	void MenuItemSelected(int iCustomizationID) {
		CustomizationState customizationState = GameModel.instance.customizationModel.GetCustomizationState(iCustomizationID);
		
		if (customizationState == CustomizationState.Locked) {
			// Reverts the working look without redrawing the character panel.
			TryOnModeOff(false);
			
			if (isShowingLockedPanel) {
				GetLockedItemPanel().InitScript(iCustomizationID);
			}
			else {
				ShowLockedItemPanel(iCustomizationID, true);
			}			
			
			print(GameModel.instance.customizationModel.GetCustomizationName(iCustomizationID) + " is locked");
		}
		else if (customizationState == CustomizationState.InStore) {
			if (isTryOnModeOn == true && currentTriedOnCustomization == iCustomizationID) {
				GameModel.instance.customizationModel.PurchaseCustomizationRequest(iCustomizationID);
			}
			else {
				TryOnItem(iCustomizationID);
			}
			// Selecting an InStore or Purchased item slides away a locked panel left open by an
			// earlier tap.
			if (isShowingLockedPanel) {
				HideLockedItemPanel(true);
			}
		}
		else if (customizationState == CustomizationState.Purchased) {
			TryOnModeOff(false);
			
			UpdateTempCharacterLookInfo(iCustomizationID);
			
			if (isShowingLockedPanel) {
				HideLockedItemPanel(true);
			}
		}
		
		UpdateSelectedIconPos();
	}
	
	/// <summary>
	/// The panel is activated first because a hidden panel is inactive; the flag is set last and is
	/// then read by UpdateSelectedIconPos.
	/// </summary>
	public void ShowLockedItemPanel(int iCustomizationID, bool animate) {
		GetLockedItemPanel().gameObject.SetActive(true);
		GetLockedItemPanel().InitScript(iCustomizationID);
		
		if (animate) {
			GetLockedItemPanel().MoveIn();
		}
		else {
			GetLockedItemPanel().SetIn();
		}
		isShowingLockedPanel = true;
	}
	
	/// <summary>
	/// An animated hide leaves the object active until LockedItemPanelMoveOutCompleteHandler
	/// deactivates it; an instant hide deactivates it here.
	/// </summary>
	public void HideLockedItemPanel(bool animate) {
		if (animate) {
			GetLockedItemPanel().MoveOut();
		}
		else {
			GetLockedItemPanel().SetOut();
			GetLockedItemPanel().gameObject.SetActive(false);
		}
		isShowingLockedPanel = false;
	}
	
	/// <summary>
	/// The snapshot is taken only on the first try-on, so a chain of try-ons reverts to the look
	/// from before the first. For example, wearing hat A, trying on B and then C, and then leaving
	/// try-on restores A. The ID must be registered in allCustomizationMenuItems, or the indexer
	/// throws.
	/// </summary>
	void TryOnItem(int iCustomizationID) {
		if (isTryOnModeOn == false) {
			previousCharacterLookInfo = new CharacterLookInfo(tempCharacterLookInfo);
		}
		
		isTryOnModeOn = true;
		
		buyIconTransform.gameObject.SetActive(true);
		
		buyIconTransform.parent = allCustomizationMenuItems[iCustomizationID].transform;
		
		buyIconTransform.localPosition = buyIconLocalPos;
		selectedIconTransform.localPosition = selectedIconLocalPos;

		currentTriedOnCustomization = iCustomizationID;
		
		UpdateTempCharacterLookInfo(iCustomizationID);
		
	}
	
	/// <summary>
	/// Chooses the icon's parent by priority: the locked panel's item, then the mount slot on the
	/// mount tab, then the working look's item for the current tab. An ID with no menu item leaves
	/// the icon where it is.
	/// </summary>
	public void UpdateSelectedIconPos() {
		if (isShowingLockedPanel) {
			int lockedIconID = lockedItemPanel.CurrentCustomizationID();
			if (allCustomizationMenuItems.ContainsKey(lockedIconID)) {
				selectedIconTransform.parent = allCustomizationMenuItems[lockedIconID].transform;
				
				selectedIconTransform.localPosition = selectedIconLocalPos;
			}
		}
		else if (currentSelectedTab == CustomizationType.Mount) {
			Transform newParent = MountModel.instance.GetCurrentSelectedSlotTransform();
			
			if (newParent == null) {
				return;
			}
			
			selectedIconTransform.parent = MountModel.instance.GetCurrentSelectedSlotTransform();
			
			selectedIconTransform.localPosition = selectedIconLocalPos;
		}
		else {
			int tempCustomizationID = tempCharacterLookInfo.GetCustomizationIDByType(currentSelectedTab);
			
			// A character's default cloth has no menu item, so its ID is swapped for
			// ClothID.none's item. For example, a character whose default is cloth X shows the
			// icon on the "none" entry while wearing X.
			if (currentSelectedTab == CustomizationType.Clothes) {
				// should be cloth is set to default
				
				ClothID defaultClothID = GameModel.instance.customizationModel.GetDefaultCloth(tempCharacterLookInfo.baseCharacterID);
				
				if(defaultClothID != ClothID.none && 
					tempCustomizationID == CustomizationModel.GetCustomizationID(defaultClothID))
				{
					tempCustomizationID = CustomizationModel.GetCustomizationID(ClothID.none);
				}
			}
			
			if (allCustomizationMenuItems.ContainsKey(tempCustomizationID)) {
				selectedIconTransform.parent = allCustomizationMenuItems[tempCustomizationID].transform;
				
				selectedIconTransform.localPosition = selectedIconLocalPos;
			}
		}
	}
	
	/// <summary>
	/// Moves the icon back under the panel and far out of view, for example when the panel's items
	/// are not being shown.
	/// </summary>
	public void ReturnSelectedIconTransform() {
		selectedIconTransform.parent = transform;
		
		selectedIconTransform.position = new Vector3(999999, 999999, 99999);
	}
		
	/// <summary>
	/// Does nothing unless try-on is active. On the base-character tab the whole stored look of the
	/// snapshot's character is reloaded from the model; on other tabs only the current tab's slot
	/// is restored from the snapshot. A hat tried on while the trail tab is current would therefore
	/// not be reverted. The redraw is optional, so callers that apply a new item right after can
	/// skip it.
	/// </summary>
	void TryOnModeOff(bool iNeedToUpdateCharacterPanel) {
		if (isTryOnModeOn == true)
		{
			isTryOnModeOn = false;
			
			buyIconTransform.gameObject.SetActive(false);
			
			selectedIconTransform.gameObject.SetActive(true);
			
			int prevCustomizationID = 0;
			
			if (currentSelectedTab == CustomizationType.BaseCharacter) {
				CharacterLookInfo CLI = GameModel.instance.customizationModel.GetCharacterLookInfo(previousCharacterLookInfo.baseCharacterID);
				
				tempCharacterLookInfo = new CharacterLookInfo(CLI);
			}
			else {
				prevCustomizationID = previousCharacterLookInfo.GetCustomizationIDByType(currentSelectedTab);
				tempCharacterLookInfo.SetCustomization(prevCustomizationID);
			}
			
			if (iNeedToUpdateCharacterPanel) {
				MenuHandler.instance.mainMenu.characterPanel.SetCustomizationByCharacterLookInfo(tempCharacterLookInfo);

				UpdateSelectedIconPos();
			}
			
			// Clearing this makes IsTryingOnItem false, so later changes can set
			// needToSaveCustomization again.
			currentTriedOnCustomization = CUSTOMIZATION_NONE;
		}
		
	}
	
	/// <summary>
	/// Mount changes are saved at once with a forced save, regardless of needToSaveCustomization.
	/// </summary>
	public void UpdateMountSelection(MountInfo iMountInfo) {
		tempCharacterLookInfo.SetMountInfo(iMountInfo);
		SaveCustomizations(true);
	}
	
#region temp character look info functions
	/// <summary>
	/// Applies one item to the working look. ClothID.none is mapped to the character's default
	/// cloth. A base character replaces the whole look with that character's stored look and sets
	/// the poke status from its purchase state. Any other type changes one slot and redraws that
	/// slot by ID.
	/// </summary>
	void UpdateTempCharacterLookInfo(int iCustomizationID) {
		if (customizationSynced == false) {
			return;
		}
		
		int tempCustomizationID = iCustomizationID;
		
		CustomizationType customizationType = CustomizationModel.GetCustomizationType(tempCustomizationID);
		
		if (customizationType == CustomizationType.Clothes && iCustomizationID == CustomizationModel.GetCustomizationID(ClothID.none)) {
			tempCustomizationID = CustomizationModel.GetCustomizationID(GameModel.instance.customizationModel.GetDefaultCloth(tempCharacterLookInfo.baseCharacterID));
		}
		
		if (customizationType == CustomizationType.BaseCharacter) {
			// Pending edits to the old character are saved before its look is replaced; the save
			// is skipped while trying on or while the game is loading.
			if (IsTryingOnItem() == false && LoadingModel.instance.GetGameState() != GameState.Loading) {
				SaveCustomizations();
			}
			
			tempCharacterLookInfo = GameModel.instance.customizationModel.GetCharacterLookInfo((BaseCharacterID)CustomizationModel.GetSpecificCustomizationID(tempCustomizationID));
			MenuHandler.instance.mainMenu.characterPanel.SetCustomizationByCharacterLookInfo(tempCharacterLookInfo);
			
			CustomizationState customizationState = GameModel.instance.customizationModel.GetCustomizationState(CustomizationModel.GetCustomizationID(tempCharacterLookInfo.baseCharacterID));
			if (customizationState == CustomizationState.Purchased) {
				CharacterPanel.SetPokeStatus(true);
			}
			else {
				CharacterPanel.SetPokeStatus(false);
			}
		}
		else {
			tempCharacterLookInfo.SetCustomization(tempCustomizationID);
			print("setting temp char cust to:" + tempCustomizationID);
			MenuHandler.instance.mainMenu.characterPanel.SetCustomizationByID(tempCustomizationID);
		}
		
		// Only non-character changes made outside try-on are marked for saving; a character switch
		// has already saved, and try-on changes are reverted.
		if (IsTryingOnItem() == false && customizationType != CustomizationType.BaseCharacter) {
			needToSaveCustomization = true;
		}
		
		timesSwitchedCustomizations++;
		
		// For example, on a normal device the tenth switch unloads unused assets and resets the
		// counter to 0.
		if (GameModel.IsLowEndDevice() == true || timesSwitchedCustomizations >= timesToClearTextures) {
			Resources.UnloadUnusedAssets();
			timesSwitchedCustomizations = 0;
		}
	}
	
	/// <summary>
	/// Builds a fresh look from the given fields, with the mount reduced to its ID, and redraws the
	/// character panel.
	/// </summary>
	void UpdateTempCharacterLookInfo(CharacterLookInfo iCharacterLookInfo) {
		tempCharacterLookInfo = new CharacterLookInfo(iCharacterLookInfo.baseCharacterID, 
			iCharacterLookInfo.clothID, 
			iCharacterLookInfo.headAccessoryID, 
			iCharacterLookInfo.faceAccessoryId,
			iCharacterLookInfo.trailID,
			iCharacterLookInfo.balloonAccessoryID,
			iCharacterLookInfo.mountInfo.GetMountID());
		
		MenuHandler.instance.mainMenu.characterPanel.SetCustomizationByCharacterLookInfo(tempCharacterLookInfo);
	}
	
	bool IsTryingOnItem() {
		if (currentTriedOnCustomization == CUSTOMIZATION_NONE) {
			return false;
		}
		else {
			return true;
		}
	}
#endregion
	
#region panels event handler
	/// <summary>
	/// Logs the pressed type, then does the same as a tab button press, without the sound.
	/// </summary>
	void CustomizationTabSelectedHandler(CustomizationType iCustomizationType) {
		print(iCustomizationType + " pressed");
		CustomizationTabSelected(iCustomizationType);
	}
	
	void MenuItemSelectedHandler(int iCustomizationID) {
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		MenuItemSelected(iCustomizationID);
	}
	
	/// <summary>
	/// Each tab handler hides its tab's new badge, plays the click sound and switches tabs.
	/// </summary>
	void BaseCharacterButtonPressedHandler(tk2dButton source) {
		categoryBaseCharacterNewSprite.gameObject.SetActive(false);
		
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		CustomizationTabSelected(CustomizationType.BaseCharacter);
	}

	void ClothesButtonPressedHandler(tk2dButton source) {
		categoryClothesNewSprite.gameObject.SetActive(false);
		
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		CustomizationTabSelected(CustomizationType.Clothes);
	}

	void FaceButtonPressedHandler(tk2dButton source) {
		categoryFaceNewSprite.gameObject.SetActive(false);
		
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		CustomizationTabSelected(CustomizationType.FaceAccessory);
	}

	void HeadButtonPressedHandler(tk2dButton source) {
		categoryHeadNewSprite.gameObject.SetActive(false);
		
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		CustomizationTabSelected(CustomizationType.HeadAccessory);
	}

	void MountButtonPressedHandler(tk2dButton source) {
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		CustomizationTabSelected(CustomizationType.Mount);
	}

	void TrailButtonPressedHandler(tk2dButton source) {
		categoryTrailNewSprite.gameObject.SetActive(false);
		
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		CustomizationTabSelected(CustomizationType.Trail);
	}
	
#endregion
	
#region notification event handler
	void JustGoButtonHandler(tk2dButton source) {
	}
	
	void BuyAndGoButtonHandler(tk2dButton source) {
		
	}


	/// <summary>
	/// Loads the current look from the model, so the working look follows the newly loaded save.
	/// </summary>
	void SaveFileLoadedHandler() {
		tempCharacterLookInfo = GameModel.instance.customizationModel.GetCurrentCharacterLookInfo();
	}
	
	/// <summary>
	/// Forces the pending customization through SaveCustomizations, then pushes the look to the
	/// server and saves the game.
	/// </summary>
	void PlayButtonPressedHandler() {
		needToSaveCustomization = true;
		SaveCustomizations();
        GameModel.instance.customizationModel.SaveCurrentPlayerLookInfoToServer();
		GameModel.instance.SaveGame(false);
	}
	
	/// <summary>
	/// Ignored until synced. An item that becomes InStore badges its tab unless that tab is open,
	/// and its menu item switches from locked to in-store. Any other new state refreshes the item
	/// and plays the purchase animation. Mount IDs have no menu item, so for them only the badge
	/// can change.
	/// </summary>
	void CustomizationStateChangedHandler(int iCustomizationID) {
		if (customizationSynced == false) {
			return;
		}
		
		CustomizationState tempCustomizationState = GameModel.instance.customizationModel.GetCustomizationState(iCustomizationID);
		
		if (tempCustomizationState == CustomizationState.InStore) {
			CustomizationType tempCustomizationType = GameModel.instance.customizationModel.GetCustomizationInfo(iCustomizationID).customizationType;
			
			// if characterLookInfo change to the one that we haven't seen, show new sign on tab
			if (currentSelectedTab != tempCustomizationType) {
				if (tempCustomizationType == CustomizationType.BaseCharacter) {
					categoryBaseCharacterNewSprite.gameObject.SetActive(true);
				}
				else if (tempCustomizationType == CustomizationType.Clothes) {
					categoryClothesNewSprite.gameObject.SetActive(true);
				}
				else if (tempCustomizationType == CustomizationType.FaceAccessory) {
					categoryFaceNewSprite.gameObject.SetActive(true);
				}
				else if (tempCustomizationType == CustomizationType.HeadAccessory) {
					categoryHeadNewSprite.gameObject.SetActive(true);
				}
				else if (tempCustomizationType == CustomizationType.Mount) {
					categoryMountNewSprite.gameObject.SetActive(true);
				}
				else if (tempCustomizationType == CustomizationType.Trail) {
					categoryTrailNewSprite.gameObject.SetActive(true);
				}
			}

			if (allCustomizationMenuItems.ContainsKey(iCustomizationID)) {
				allCustomizationMenuItems[iCustomizationID].SetToInStoreFromLocked();
			}
		}
		else {
			if (allCustomizationMenuItems.ContainsKey(iCustomizationID)) {
				allCustomizationMenuItems[iCustomizationID].UpdateUI();	
				
				allCustomizationMenuItems[iCustomizationID].PlayPurchaseAnimation();
			}
		}
	}

	/// <summary>
	/// On success, try-on ends without a redraw because UpdateTempCharacterLookInfo redraws with
	/// the bought item; the purchase is then marked for saving. On failure nothing changes, and
	/// try-on stays active.
	/// </summary>
	void PurchaseCustomizationResultHandler(int iCustomizationID, bool iIsSuccessful) {
		if (iIsSuccessful) {
			TryOnModeOff(false);
			needToSaveCustomization = true;
			
			UpdateTempCharacterLookInfo(iCustomizationID);
			
			UpdateSelectedIconPos();
		}
	}

	/// <summary>
	/// Only records the login; the reset happens at the next sync, when item states are known.
	/// </summary>
	void NewAccountLoggedInHandler() {
		resetToDefaultSelection = true;
	}

	/// <summary>
	/// customizationSynced is set before the reselect, because MenuItemSelected reaches
	/// UpdateTempCharacterLookInfo, which ignores calls until then. Every menu item is refreshed to
	/// its synced state, try-on is ended, and the base-character tab is reselected.
	/// </summary>
	void CustomizationStateSyncedHandler() {
		
		if (LoadingModel.instance.needToPrintTimeLogs) {
			Debug.Log("Loading Model: start updating customization panel menu items to sync:" +
				LoadingModel.instance.GetTimeSinceStartUp());
		}
		
		customizationSynced = true;
		foreach (int i in allCustomizationMenuItems.Keys) {			
			allCustomizationMenuItems[i].UpdateUI();	
		}
		
		// After a new account login, the look is also switched to BaseCharacterID.Dust through the
		// normal selection path.
		if (resetToDefaultSelection == true) {
			resetToDefaultSelection = false;
			TryOnModeOff(true);
			ResetCustomizationSelection();
			MenuItemSelected(CustomizationModel.GetCustomizationID(BaseCharacterID.Dust));
			
		}
		else {
			TryOnModeOff(true);
			ResetCustomizationSelection();
		}
		
		if (LoadingModel.instance.needToPrintTimeLogs) {
			Debug.Log("Loading Model: done updating customization panel menu items to sync:" +
				LoadingModel.instance.GetTimeSinceStartUp());
		}
	}
	
	void LockedItemPanelCloseButtonHandler(tk2dButton iSender) {
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		HideLockedItemPanel(true);
	}

	/// <summary>
	/// Asks the model for a quick purchase of the locked panel's item; the panel is not hidden
	/// here.
	/// </summary>
	void LockedItemPanelBuyButtonHandler(int iCustomizationID) {
		SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
		
		GameModel.instance.customizationModel.QuickPurchaseCustomization(iCustomizationID);
		Debug.LogWarning("Try to purchase " + iCustomizationID);
	}
	
	/// <summary>
	/// Runs after an animated hide, completing what HideLockedItemPanel(true) left active.
	/// </summary>
	void LockedItemPanelMoveOutCompleteHandler() {
		GetLockedItemPanel().gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Reapplies fonts and localized texts, whose strings are looked up by numeric key, to the
	/// loading, buy-icon and mount-locked texts and to the hatch button's child text. The child
	/// text is skipped if the button has none.
	/// </summary>
	private void UpdateLanguage() {
		FontModel fontModel = FontModel.instance;
		
		fontModel.SetDefaultMyraidFont(loadingText);
		fontModel.SetCustomizationBuyFont(buyIconText);
		
		fontModel.SetDefaultMyraidFont(mountLockedText);
		SpriteText childText = MountModel.instance.hatchButton.GetComponentInChildren<SpriteText>();
		if (childText != null) {
			fontModel.SetHatchButtonFont(childText);
			childText.Text = LocalizationModel.GetLocalizedString(279);
 		}
		
			
		loadingText.Text = LocalizationModel.GetLocalizedString(22) + "...";
		buyIconText.Text = LocalizationModel.GetLocalizedString(26);
		
		mountLockedText.Text = LocalizationModel.GetLocalizedString(342);
	}
#endregion
}
