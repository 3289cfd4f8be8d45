/*
 * Displays one slot in the mount menu, which can be an add-nest button, an empty nest, a hatching
 * egg or a collected mount, chosen by InitScriptAsAddNest or InitScript. Taps either open the
 * add-nest flow on MountModel or pass the slot index to the delegate supplied at init. For
 * hatching eggs, UpdateEggTimer creates a timer label once and shows the remaining time until it
 * runs out or the egg is legendary. At that point the slot is marked ready to collect and
 * NeedToUpdateEggTimer returns false. The display text is refilled whenever the language changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MountMenuItemScript : MonoBehaviour {
    public tk2dSprite itemIcon;
    public SpriteText displayName;
    public UIButton itemButton;

    public delegate void MenuItemClickedDelegate(int iCustomizationID);

    private int slotIndex; //instead of customization ID, this stores the slot number.
    private bool startCalled;
    private SpriteText timerText;
    private MountInfo mountInfo;
    private bool needToUpdateEggTimer;
    private bool isAddNestButton;

    public MenuItemClickedDelegate menuItemClickedDelegate;

    bool timerAdded = false;
    public bool toBeCollected = false;

    void Start() {
        itemButton.AddInputDelegate(ButtonClickHandler);
        // The language delegate is static, so OnDestroy must remove this handler; otherwise it
        // would keep pointing at a destroyed item.
        PlayerModel.languageChangedDelegate += UpdateLanguage;
        UpdateLanguage();
    }

    void OnDestroy() {
        PlayerModel.languageChangedDelegate -= UpdateLanguage;
    }


    public void InitScriptAsAddNest(MenuItemClickedDelegate iMenuItemClickedDelegate) {
        displayName.Text = LocalizationModel.GetLocalizedString(280);
        itemIcon.SetSprite("addNest");
        menuItemClickedDelegate = iMenuItemClickedDelegate;
        gameObject.SetActive(true);
        isAddNestButton = true;
    }

    /// <summary>
    /// A null mountInfo means an empty nest. Otherwise the sprite and label follow the mount's
    /// status, and a status other than Collected or Hatching leaves both untouched.
    /// </summary>
    public void InitScript(MountSlotInfo iMountSlotInfo, MenuItemClickedDelegate iMenuItemClickedDelegate) {
        isAddNestButton = false;
        mountInfo = iMountSlotInfo.mountInfo;
        slotIndex = iMountSlotInfo.slotIndex;

        if (mountInfo != null) {
            if (mountInfo.mountStatus == MountStatus.Collected) {
                displayName.Text = MountModel.instance.GetMountName(mountInfo.customizationID);
                // The sprite name is "MenuMount" followed by the MountID enum name of the specific
                // customization ID.
                itemIcon.SetSprite("MenuMount" + ((MountID)CustomizationModel.GetSpecificCustomizationID(mountInfo.customizationID)).ToString());
            } else if (mountInfo.mountStatus == MountStatus.Hatching) {
                // Egg types other than "white" and "golden" fall back to the white hatching
                // sprite.
                if (mountInfo.eggType == "white")
                    itemIcon.SetSprite("eggHatchingWhite");
                else if (mountInfo.eggType == "golden")
                    itemIcon.SetSprite("eggHatchingGolden");
                else
                    itemIcon.SetSprite("eggHatchingWhite");
                needToUpdateEggTimer = true;
                UpdateEggTimer();
            }
        } else {
            displayName.Text = LocalizationModel.GetLocalizedString(279);
            itemIcon.SetSprite("emptyNest");
        }

        menuItemClickedDelegate = iMenuItemClickedDelegate;
    }

    public void SetToReadyToCollect() {
        // DateTime.MinValue is the earliest possible hatch end. UpdateEggTimer is re-run so the
        // slot shows the result. This needs a non-null mountInfo.
        mountInfo.SetMountHatchEndTime(DateTime.MinValue);
        UpdateEggTimer();
    }

    public void PlayPulsatingAnimation() {
        // Empty nests and the add-nest button have no mountInfo, so they never pulse.
        if (mountInfo == null)
            return;

        if (itemIcon.gameObject.activeInHierarchy) {
            StartPulsateIcon();
        } else {
            // When the icon is inactive in the hierarchy, only a warning with the slot index is
            // logged.
            Debug.LogWarning("Trying to pulsate a game object that is inactive. Slot Index:" + slotIndex);
        }
    }


    private void StartPulsateIcon() {
        // Stopping by name before starting keeps a single pulse running. Starting by name is what
        // lets the string-based StopCoroutine find it.
        StopCoroutine("PulsateIconHelper");
        StartCoroutine("PulsateIconHelper");
    }

    private void StopPulsateIcon() {
        StopCoroutine("PulsateIconHelper");
    }

    /* pulsating animation */
    private IEnumerator PulsateIconHelper() {
        float BIGGER_SIZE = 1.14f;
        Vector3 SCALE_UP = new Vector3(BIGGER_SIZE, BIGGER_SIZE, BIGGER_SIZE);
        Vector3 SCALE_ORIGINAL = new Vector3(1.0f, 1.0f, 1.0f);
        float DUR_UP = 0.12f;
        float DUR_ORIGINAL = 0.12f;
        float WAIT_NEXT_OSCIL = 0.8f;
        int OSCIL = 2;
        float MIN_GAP = 0.01f;

        // This gives two rounds of two bumps to 1.14x. Each bump takes 0.13 s up and 0.13 s down,
        // followed by a 0.8 s pause, so each round lasts 1.32 s and the whole animation about 2.64
        // s.
        int TOTAL_COUNT = 2;
        for (int j = 0; j < TOTAL_COUNT; j++) {
            for (int i = 0; i < OSCIL; i++) {
                GHTool.ScaleTo(itemIcon.gameObject, SCALE_UP, DUR_UP);
                yield return new WaitForSeconds(DUR_UP + MIN_GAP);

                GHTool.ScaleTo(itemIcon.gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
                yield return new WaitForSeconds(DUR_ORIGINAL + MIN_GAP);
            }
            yield return new WaitForSeconds(WAIT_NEXT_OSCIL);
        }
    }

    /* pulsating animation that continues forever */
    private IEnumerator PulsateIconForeverHelper() {

        float BIGGER_SIZE = 1.14f;
        Vector3 SCALE_UP = new Vector3(BIGGER_SIZE, BIGGER_SIZE, BIGGER_SIZE);
        Vector3 SCALE_ORIGINAL = new Vector3(1.0f, 1.0f, 1.0f);
        float DUR_UP = 0.12f;
        float DUR_ORIGINAL = 0.12f;
        float WAIT_NEXT_OSCIL = 0.8f;
        int OSCIL = 2;
        float MIN_GAP = 0.01f;

        // This uses the same timing as PulsateIconHelper but never ends on its own.
        while (true) {
            for (int i = 0; i < OSCIL; i++) {
                GHTool.ScaleTo(itemIcon.gameObject, SCALE_UP, DUR_UP);
                yield return new WaitForSeconds(DUR_UP + MIN_GAP);

                GHTool.ScaleTo(itemIcon.gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
                yield return new WaitForSeconds(DUR_ORIGINAL + MIN_GAP);
            }
            yield return new WaitForSeconds(WAIT_NEXT_OSCIL);
        }
    }

    public bool NeedToUpdateEggTimer() {
        return needToUpdateEggTimer;
    }


    public void UpdateEggTimer() {
        // Only hatching slots are touched, and mountInfo must be non-null.
        if (mountInfo.mountStatus == MountStatus.Hatching) {
            displayName.Text = string.Empty;
            TimeSpan t = MountModel.instance.GetHatchTimeLeft(mountInfo);

            // The timer label is cloned from MountModel's template only once per item, parented
            // here and placed just above the name.
            if (timerAdded == false) {
                timerAdded = true;
                timerText = (Instantiate(MountModel.instance.timerText.gameObject) as GameObject).GetComponent<SpriteText>();
                timerText.gameObject.SetActive(true);
                displayName.Text = GHTool.ShowTimeSpan(t);
                timerText.Text = string.Empty;
                timerText.transform.parent = transform;
                timerText.transform.localPosition = new Vector3(0, 0.226f, -0.0002f);
            }

            // A negative remaining time, or a legendary egg regardless of time, switches the slot
            // to its ready-to-collect state.
            if (t.TotalSeconds < 0 || mountInfo.eggType == "legendary") {
                string eggName = "white";
                if (mountInfo != null) {
                    eggName = mountInfo.eggType;
                }
                // The egg sprite name is "egg" followed by the egg type string exactly as stored.
                itemIcon.SetSprite("egg" + eggName);
                timerText.Text = LocalizationModel.GetLocalizedString(281);
                displayName.Text = "???";
                // Clearing this flag tells callers of NeedToUpdateEggTimer that no further updates
                // are needed.
                needToUpdateEggTimer = false;
                toBeCollected = true;
            } else {
                displayName.Text = GHTool.ShowTimeSpan(t);
            }
        }
    }

    private void ButtonClickHandler(ref POINTER_INFO ptr) {
        // Only taps count; other pointer events are ignored.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) {
            if (isAddNestButton) {
                MountModel.instance.AddNestButtonPressedHandler();
            } else {
                if (menuItemClickedDelegate != null) {
                    menuItemClickedDelegate(slotIndex);
                }
            }
        }
    }

    private void UpdateLanguage() {
        FontModel.instance.SetDefaultMyraidFont(displayName);
        // The add-nest button uses string 280, an empty nest uses 279, and any slot with mountInfo
        // shows the mount's name.
        if (isAddNestButton) {
            displayName.Text = LocalizationModel.GetLocalizedString(280);
        } else {
            if (mountInfo != null) {
                displayName.Text = MountModel.instance.GetMountName(mountInfo.customizationID);
            } else {
                displayName.Text = LocalizationModel.GetLocalizedString(279);
            }
        }
    }
}
