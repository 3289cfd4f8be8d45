/*
 * Shows the player's customized character in a menu panel, next to six item icons with their
 * levels and a mount button. ShowPanel builds the character from one fixed placeholder look. A
 * coroutine then applies the saved look a moment later, and a second coroutine loops idle, run and
 * jump animations. The Set methods swap body, clothes, accessories and trail on the helper
 * component that LoadCharacterLWFs attached. Each public customization call also refreshes the
 * item and mount UI from the customization panel's temporary look. Two hit targets parented to the
 * character let the player poke it, and HidePanel tears the built parts down so the next ShowPanel
 * rebuilds them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CharacterPanel : MonoBehaviour
{
    /// <summary>
    /// Root whose children are the sprite parts, the trail and, while shown, the two action
    /// buttons. Its starting local position is captured in Awake and restored on every rebuild and
    /// before each poke reaction.
    /// </summary>
    public GameObject character;
    public GameObject itemGroupGO;
    public tk2dSprite mountAvatarSprite;
    /// <summary>
    /// Parent object whose child ParticleSystems PlayPurchasePS plays together.
    /// </summary>
    public GameObject purchasePSEffectGO;
    /// <summary>
    /// RefreshItemUI moves this onto the slot of the current base character's unique item category,
    /// using that slot's x and y and a z of -0.1.
    /// </summary>
    public tk2dSprite uniqueItemHighlightSprite;

    /// <summary>
    /// Opens the Mount customization tab; it and the six item buttons are given the HUD camera as
    /// their view camera in Start.
    /// </summary>
    public tk2dButton mountButton;
    public tk2dButton itemWeakProjectileButton;
    public tk2dButton itemStrongProjectileButton;
    public tk2dButton itemCloseCombatButton;
    public tk2dButton itemTrapButton;
    public tk2dButton itemSpeedBoostButton;
    public tk2dButton itemOverPowerButton;

    public tk2dSprite itemWeakProjectileSprite;
    public tk2dSprite itemStrongProjectileSprite;
    public tk2dSprite itemCloseCombatSprite;
    public tk2dSprite itemTrapSprite;
    public tk2dSprite itemSpeedBoostSprite;
    public tk2dSprite itemOverPowerSprite;
    /// <summary>
    /// Each shows the matching item level from PlayerModel plus one, so a returned level of 0 reads
    /// "1".
    /// </summary>
    public SpriteText levelWeakProjectileText;
    public SpriteText levelStrongProjectileText;
    public SpriteText levelCloseCombatText;
    public SpriteText levelTrapText;
    public SpriteText levelSpeedBoostText;
    public SpriteText levelOverPowerText;

    /// <summary>
    /// Hit targets for poking the character. InitializeMenuCharacter reparents them under character
    /// so they move with it. HidePanel moves them back under the panel before the character's
    /// children are destroyed, so they survive the teardown.
    /// </summary>
    public tk2dButton positiveActionButton;
    public tk2dButton negativeActionButton;

    /// <summary>
    /// Local positions recorded when the accessory sprites are built. SetFaceAccessory and
    /// SetHeadAccessory use them to bring a hidden accessory back from GHConst.POS_OFF_SCREEN to
    /// its place.
    /// </summary>
    protected Vector3 faceAccessoryPosition;
    protected Vector3 headAccessoryPosition;

    /// <summary>
    /// Captured in Awake before anything moves the character. Jumps and pokes shift it, and this is
    /// the value it is reset to.
    /// </summary>
    protected Vector3 characterPosition;
    /// <summary>
    /// Prefabs loaded once by LoadCharacterLWFs; InitializeMenuCharacter instantiates the parts
    /// from them on every rebuild.
    /// </summary>
    protected GameObject animationFaceAccessorySpritePrefab;
    protected GameObject animationHeadAccessorySpritePrefab;
    protected GameObject animationClothesSpritePrefab;
    protected GameObject animationHeadSpritePrefab;
    protected GameObject animationBodySpritePrefab;
    /// <summary>
    /// Guards LoadCharacterLWFs so the helper component is replaced and the prefabs loaded only
    /// once per panel.
    /// </summary>
    protected bool loadedPrefabs = false;

    /// <summary>
    /// Instances built by InitializeMenuCharacter and parented under character. HidePanel or the
    /// next rebuild destroys them along with the character's other children.
    /// </summary>
    protected  GameObject animationFaceAccessorySpriteGO;
    protected  GameObject animationHeadAccessorySpriteGO;
    protected  GameObject animationClothesSpriteGO;
    protected  GameObject animationHeadSpriteGO;
    protected  GameObject animationBodySpriteGO;
    /// <summary>
    /// Holds the instantiated trail effect so SetTrail can destroy the previous one before adding
    /// another.
    /// </summary>
    protected  GameObject trailPSGO = null;
    
    protected bool characterInitialized = false;   // there has been a problem with animations being null randomly and then not working. This flag is an attempt to prevent that.
    
    /// <summary>
    /// Filled lazily by GetCash for the poke and reset handlers. InitializeMenuCharacter and the
    /// animation coroutine work with their own local or parameter of the same name instead of this
    /// field.
    /// </summary>
    protected CharacterSpriteAnimationHelperLWF cash;

    // This is used for the shop character poking
    protected int actionsUntilLongAnimation = 10;

    // This is the length of history being tracked.
    protected int actionsTracked = 6;
    protected int actionHistory = 0;
    /// <summary>
    /// Counts consecutive pokes of one kind. A poke of the other kind zeroes the opposite counter.
    /// Reaching actionsUntilLongAnimation plays the long animation and restarts the count at 0.
    /// </summary>
    protected int actionCounterPositive = 0;
    protected int actionCounterNegative = 0;
    /// <summary>
    /// While true, both poke handlers return at once. It is set when a long animation starts and
    /// cleared by ResetCharacterAnimation when an animation completes.
    /// </summary>
    protected bool isPlayingLongAnimation = false;
    /// <summary>
    /// Marks that a poke reaction is playing, so completion only returns the character to standing
    /// after a poke, not after the looping idle animations.
    /// </summary>
    protected bool isPlayingReactionAnimation = false;
    protected int binaryPadding = 0;

    /// <summary>
    /// Static, so one SetPokeStatus call enables or disables poking for every CharacterPanel at
    /// once. It starts false, so pokes do nothing until it is set.
    /// </summary>
    protected static bool canPokeCurrentCharacter = false;
    private int runnn = 0;

    private void Awake()
    {
        // Read here, before LoadCharacterLWFs or any rebuild or animation can move the character.
        characterPosition = character.transform.localPosition;
        LoadCharacterLWFs();
    }

    private void OnDestroy()
    {
        // Removes the handler added in Start so the static delegate no longer calls into this
        // destroyed panel.
        PlayerModel.playerModelSyncedDelegate -= PlayerModelSyncedHandler;
    }

    protected void Start()
    {
        // Points every item and mount button at the HUD camera and hooks up the button and sync
        // handlers, then shrinks the item group on narrower screens.
        Camera hudCam = MenuHandler.instance.HUDCamera;
        itemWeakProjectileButton.viewCamera = hudCam;
        itemStrongProjectileButton.viewCamera = hudCam;
        itemCloseCombatButton.viewCamera = hudCam;
        itemTrapButton.viewCamera = hudCam;
        itemSpeedBoostButton.viewCamera = hudCam;
        itemOverPowerButton.viewCamera = hudCam;
        mountButton.viewCamera = hudCam;

        itemWeakProjectileButton.ButtonPressedEvent += ItemWeakProjectileButtonHandler;
        itemStrongProjectileButton.ButtonPressedEvent += ItemStrongProjectileButtonHandler;
        itemCloseCombatButton.ButtonPressedEvent += ItemCloseCombatButtonHandler;
        itemTrapButton.ButtonPressedEvent += ItemTrapButtonHandler;
        itemSpeedBoostButton.ButtonPressedEvent += ItemSpeedBoostButtonHandler;
        itemOverPowerButton.ButtonPressedEvent += ItemOverPowerButtonHandler;
        mountButton.ButtonPressedEvent += MountButtonHandler;
        PlayerModel.playerModelSyncedDelegate += PlayerModelSyncedHandler;

        positiveActionButton.ButtonPressedEvent += PositiveActionHandler;
        negativeActionButton.ButtonPressedEvent += NegativeActionHandler;

        /* This is a hack for making it fit!
        */
        float isDefaultAspectRatio = 0.53f;
        // The group is scaled down only when 0.53 times the HUD camera's aspect is below 1, that
        // is for an aspect under about 1.89. For example, an aspect of 1.5 gives 0.795 and shrinks
        // the group to 79.5 percent, while 2.0 gives 1.06 and leaves it unscaled.
        float aspectScaler = isDefaultAspectRatio * MenuHandler.instance.HUDCamera.aspect;
        if (aspectScaler < 1)
        {
            itemGroupGO.transform.localScale = new Vector3(aspectScaler, aspectScaler, aspectScaler);
        }

    }

    /// <summary>
    /// Replaces any helper component already on character with a fresh one. It then loads body,
    /// head, face and head accessory prefabs for one fixed placeholder look; the real look is
    /// applied later by swapping parts on that helper.
    /// </summary>
    private void LoadCharacterLWFs()
    {
        if (loadedPrefabs)
        {
            return;
        }

        if (character.GetComponent<CharacterSpriteAnimationHelperLWF>() != null) {
            // DestroyImmediate removes the old component right away, so the AddComponent below
            // leaves a single helper for later GetComponent calls to find.
            DestroyImmediate(character.GetComponent<CharacterSpriteAnimationHelperLWF>());
        }

        // Now this is quite a bit nasty really.
        CharacterSpriteAnimationHelper asg = (CharacterSpriteAnimationHelper) character.AddComponent(typeof(CharacterSpriteAnimationHelperLWF));

        animationBodySpritePrefab = asg.LoadCharacterBodySpritePrefab(BaseCharacterID.Dust);
        animationHeadSpritePrefab = asg.LoadCharacterHeadSpritePrefab(BaseCharacterID.Dust);
        animationFaceAccessorySpritePrefab = asg.LoadCharacterFaceAccessorySpritePrefab(FaceAccessoryID.Beak);
        animationHeadAccessorySpritePrefab = asg.LoadCharacterHeadAccessorySpritePrefab(HeadAccessoryID.BeeCap);

        loadedPrefabs = true;
    }

    /// <summary>
    /// Rebuilds the visible character from scratch. It removes old children, resets scale and
    /// position, and instantiates each sprite part at its own z. It then parents the action
    /// buttons, subscribes to animation completion, and starts the coroutines that apply the saved
    /// look and loop the idle animations.
    /// </summary>
    protected void InitializeMenuCharacter()
    {
        if (!loadedPrefabs)
        {
            LoadCharacterLWFs();
        }

        // Walks from the last child to the first, destroying every earlier part, trail and action
        // button still under the character before new parts are built.
        for (int ii = character.transform.childCount - 1; ii >= 0; ii--)
        {
            Destroy(character.transform.GetChild(ii).gameObject);
        }

        // The character in GHMenu.unity is small for some reason.
        // This fixes that.
        character.transform.localScale = Vector3.one * 2.4f;
        character.transform.localPosition = characterPosition;

        CharacterSpriteAnimationHelper cash = character.GetComponent<CharacterSpriteAnimationHelperLWF>();
        if (cash == null) {
            Debug.LogError("null sprite aniamtion helper");
            return;
        }

        Vector3 characterPos = character.transform.position;
        cash.DestroySpriteGameObject();

        // Each part is placed at the character's world position plus its own z offset from
        // GHConst, which sets its depth among the parts, and is then parented under character.
        Vector3 animationBodySpritePosition = characterPos + (new Vector3(0, 0, GHConst.CHARACTERS_BASE_CHARACTER_Z));
        animationBodySpriteGO = cash.LoadCharacterBodySprite(animationBodySpritePrefab, BaseCharacterID.Dust, ClothID.DustBase, animationBodySpritePosition, base.transform.rotation);
        animationBodySpriteGO.transform.parent = character.transform;
        cash.InitializeCharacterBodySprite(animationBodySpriteGO);

        animationBodySpritePosition = characterPos + (new Vector3(0, 0, GHConst.CHARACTERS_BASE_CHARACTER_HEAD_Z));
        animationHeadSpriteGO = cash.LoadCharacterHeadSprite(animationHeadSpritePrefab, BaseCharacterID.Dust, animationBodySpritePosition, base.transform.rotation);
        animationHeadSpriteGO.transform.parent = character.transform;
        cash.InitializeCharacterHeadSprite(animationHeadSpriteGO);

        animationBodySpritePosition = characterPos + (new Vector3(0, 0, GHConst.CHARACTERS_HEAD_ACCESSORY_Z));
        animationHeadAccessorySpriteGO = cash.LoadCharacterHeadAccessorySprite(animationHeadAccessorySpritePrefab, HeadAccessoryID.BeeCap, animationBodySpritePosition, base.transform.rotation);
        animationHeadAccessorySpriteGO.transform.parent = character.transform;
        // Recorded right after parenting, so the value is relative to character, which is how
        // SetHeadAccessory restores it.
        headAccessoryPosition = animationHeadAccessorySpriteGO.transform.localPosition;
        cash.InitializeCharacterHeadAccessorySprite(animationHeadAccessorySpriteGO);

        animationBodySpritePosition = characterPos + (new Vector3(0, 0, GHConst.CHARACTERS_FACE_ACCESSORY_Z));
        animationFaceAccessorySpriteGO = cash.LoadCharacterFaceAccessorySprite(animationFaceAccessorySpritePrefab, FaceAccessoryID.Beak, animationBodySpritePosition, base.transform.rotation);
        animationFaceAccessorySpriteGO.transform.parent = character.transform;
        faceAccessoryPosition = animationFaceAccessorySpriteGO.transform.localPosition;
        cash.InitializeCharacterFaceAccessorySprite(animationFaceAccessorySpriteGO);

        // Hack like a boss
        if (positiveActionButton != null) {
            positiveActionButton.transform.parent = character.transform;
            positiveActionButton.transform.localPosition = new Vector3(1.68f, -2.08f, 0f);
        }
        if (negativeActionButton != null) {
            negativeActionButton.transform.parent = character.transform;
            negativeActionButton.transform.localPosition = new Vector3(1.68f, -0.55f, 0f);
        }
        // Every finished animation now calls ResetCharacterAnimation, which puts a poked character
        // back to standing.
        character.GetComponent<CharacterSpriteAnimationHelperLWF>().lwfSprite.animationCompleteDelegate += CharacterAnimationCompleteHandler;

        // GetComponentsInChildren includes character itself, so the root, every part and the
        // reparented buttons all end up on the Hud layer.
        foreach (Transform kidsTaf in character.GetComponentsInChildren<Transform>()) {
            kidsTaf.gameObject.layer = LayerMask.NameToLayer("Hud");
        }

        // Applies the saved look after a short delay rather than in this call; the parts built
        // above only show the placeholder until then.
        StartCoroutine(InitializeLookAfterLoaded(cash));

        character.GetComponent<CharacterSpriteAnimationHelperLWF>().HideThenSetToStandOnStart();

        // Started by name so StopCoroutine("PlayAnimations") in HidePanel and the poke handlers
        // can stop it.
        StartCoroutine("PlayAnimations", cash);
        characterInitialized = true;
    }

    private void InitializeCharacter(CharacterLookInfo characterLookInfo)
    {
        // Applies base, clothes and both accessories; the trail is left to the caller.
        SetBaseCharacter(characterLookInfo.baseCharacterID);
        SetClothes(characterLookInfo.clothID);
        SetFaceAccessory(characterLookInfo.faceAccessoryId);
        SetHeadAccessory(characterLookInfo.headAccessoryID);
    }

    protected IEnumerator InitializeLookAfterLoaded(CharacterSpriteAnimationHelper cash)
    {
        // Waits 0.05 seconds after the build, then reads the current look from the customization
        // model and applies it. A trail is only set when one is chosen.
        yield return new WaitForSeconds(0.05f);

        CharacterLookInfo characterLookInfo = GameModel.instance.customizationModel.GetCurrentCharacterLookInfo();
        InitializeCharacter(characterLookInfo);

        if (characterLookInfo.trailID != TrailID.none)
        {
            SetTrail(characterLookInfo.trailID);
        }
    }

    protected IEnumerator PlayAnimations(CharacterSpriteAnimationHelper cash)
    {
        // After an opening 8 second wait, loops until the helper becomes null, which for a Unity
        // object also covers a destroyed one. Each pass takes an active move with chance 0.33,
        // split evenly between a jump and 4 seconds of running; otherwise the character stands for
        // 8 seconds.
        yield return new WaitForSeconds(8.0f);
        while (cash != null)
        {
            // Example rolls: 0.2 then 0.7 runs for 4 seconds, 0.2 then 0.3 jumps, and a first roll
            // of 0.5 stands.
            if (UnityEngine.Random.value < 0.33f)
            {
                // Super Jump!!!
                if (UnityEngine.Random.value < 0.5f)
                {
                    cash.SetAnimationToRun();
                    yield return new WaitForSeconds(1.0f);

                    // Super chance that the object is crushed while animating.
                    if (cash == null) {
                        break;
                    }

                    // Rises 1.5 at once and 1.0 more over 0.39 seconds; both landing paths then
                    // move it down 2.5 over 0.99 seconds, so it ends where it started.
                    cash.gameObject.transform.localPosition = cash.gameObject.transform.localPosition + (Vector3.up * 1.5f);
                    GHTool.MoveBy(cash.gameObject, Vector3.up * 1.0f, 0.39f);
                    cash.SetAnimationToStartJump();
                    yield return new WaitForSeconds(0.4f);

                    if (UnityEngine.Random.value < 0.5f)
                    {
                        cash.SetAnimationToStartDoubleJump();
                        yield return new WaitForSeconds(0.3f);

                        if (cash == null) {
                            break;
                        }
                        GHTool.MoveBy(cash.gameObject, Vector3.down * 2.5f, 0.99f);
                        yield return new WaitForSeconds(1.0f);

                        if (cash == null) {
                            break;
                        }
                        cash.SetAnimationToEndJump();
                    }
                    else
                    {
                        if (cash == null) {
                            break;
                        }
                        cash.SetAnimationToCrestJump();
                        GHTool.MoveBy(cash.gameObject, Vector3.down * 2.5f, 0.99f);
                        yield return new WaitForSeconds(1.0f);

                        if (cash == null) {
                            break;
                        }
                        cash.SetAnimationToSoftEndJump();
                    }

                    // Every jump ends with a 2 second pause before the next roll.
                    yield return new WaitForSeconds(2.0f);
                }
                else
                {
                    // Goofy Running
                    cash.SetAnimationToRun();
                    yield return new WaitForSeconds(4.0f);
                }
            }
            else
            {
                // Just stand there and look pretty.
                cash.SetAnimationToStanding();
                yield return new WaitForSeconds(8.0f);
            }
        }
    }

    public void RefreshItemUI()
    {
        // Uses the customization panel's temporary look, not the saved look, so a previewed base
        // character shows its own items.
        CharacterLookInfo characterLookInfo = MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo;
        if (characterLookInfo == null)
        {
            Debug.LogWarning("CustomizationPanel.tempCharacterLookInfo is NULL!");
            return;
        }

        BaseCharacterID baseCharacterID = characterLookInfo.baseCharacterID;
        ItemModel itemModel = GameModel.instance.itemModel;

        ItemID itemIDWeak = itemModel.GetCharacterItemID(baseCharacterID, ItemCategory.WeakProjectile);
        ItemID itemIDStrong = itemModel.GetCharacterItemID(baseCharacterID, ItemCategory.StrongProjectile);
        ItemID itemIDCloseCombat = itemModel.GetCharacterItemID(baseCharacterID, ItemCategory.CloseCombat);
        ItemID itemIDTrap = itemModel.GetCharacterItemID(baseCharacterID, ItemCategory.Trap);
        ItemID itemIDSpeedBoost = itemModel.GetCharacterItemID(baseCharacterID, ItemCategory.SpeedBoost);
        ItemID itemIDOverPower = itemModel.GetCharacterItemID(baseCharacterID, ItemCategory.OverPower);

        // Sprite names are "itemIcon" followed by the ItemID's enum name.
        GHTool.ChangeSprite(itemWeakProjectileSprite, "itemIcon" + itemIDWeak);
        GHTool.ChangeSprite(itemStrongProjectileSprite, "itemIcon" + itemIDStrong);
        GHTool.ChangeSprite(itemCloseCombatSprite, "itemIcon" + itemIDCloseCombat);
        GHTool.ChangeSprite(itemTrapSprite, "itemIcon" + itemIDTrap);
        GHTool.ChangeSprite(itemSpeedBoostSprite, "itemIcon" + itemIDSpeedBoost);
        GHTool.ChangeSprite(itemOverPowerSprite, "itemIcon" + itemIDOverPower);

        int playerLevel = GameModel.instance.playerModel.level;
        levelWeakProjectileText.Text = (PlayerModel.GetWeakProjectileItemLevel(playerLevel) + 1).ToString();
        levelStrongProjectileText.Text = (PlayerModel.GetStrongProjectileItemLevel(playerLevel) + 1).ToString();
        levelCloseCombatText.Text = (PlayerModel.GetCloseCombatItemLevel(playerLevel) + 1).ToString();
        levelTrapText.Text = (PlayerModel.GetTrapItemLevel(playerLevel) + 1).ToString();
        levelSpeedBoostText.Text = (PlayerModel.GetSpeedBoostItemLevel(playerLevel) + 1).ToString();
        levelOverPowerText.Text = (PlayerModel.GetOverPowerItemLevel(playerLevel) + 1).ToString();

        ItemCategory uniqueItemCategory = GameModel.instance.itemModel.GetUniqueItemCategory(baseCharacterID);
        // Stays Vector3.one when the category matches none of the six slots; in that case the
        // highlight is deactivated instead.
        Vector3 uniqueSpritePosition = Vector3.one;
        if (uniqueItemCategory == ItemCategory.WeakProjectile)
        {
            uniqueSpritePosition = itemWeakProjectileSprite.transform.parent.localPosition;
        }
        else if (uniqueItemCategory == ItemCategory.StrongProjectile)
        {
            uniqueSpritePosition = itemStrongProjectileSprite.transform.parent.localPosition;
        }
        else if (uniqueItemCategory == ItemCategory.CloseCombat)
        {
            uniqueSpritePosition = itemCloseCombatSprite.transform.parent.localPosition;
        }
        else if (uniqueItemCategory == ItemCategory.Trap)
        {
            uniqueSpritePosition = itemTrapSprite.transform.parent.localPosition;
        }
        else if (uniqueItemCategory == ItemCategory.SpeedBoost)
        {
            uniqueSpritePosition = itemSpeedBoostSprite.transform.parent.localPosition;
        }
        else if (uniqueItemCategory == ItemCategory.OverPower)
        {
            uniqueSpritePosition = itemOverPowerSprite.transform.parent.localPosition;
        }
        else
        {
            uniqueItemHighlightSprite.gameObject.SetActive(false);
        }
        // Keeps the slot's x and y and uses z -0.1 to sit over it.
        uniqueItemHighlightSprite.transform.localPosition = new Vector3(uniqueSpritePosition.x, uniqueSpritePosition.y, -0.1f);

        MenuHandler.instance.attributePanel.RefreshAttributePanel();
    }

    public void RefreshMountUI()
    {
        // Passes the temporary look's mount customization ID to MountModel, which updates the
        // mount button sprites.
        MountModel.instance.UpdateMountButtonsSprite(MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo.mountInfo.customizationID);
    }

    public void ShowPanel()
    {
        // I still don't know why this helps, but it goddamn seems to help a whole lot!
        if (!characterInitialized)
        {
            // The panel is activated before the build because coroutines cannot be started on an
            // inactive object. Building only when not yet initialized means repeated calls do
            // nothing.
            base.gameObject.SetActive(true);
            InitializeMenuCharacter();
        }
    }
    
    public void HidePanel()
    {
        // Stops the idle loop, rescues the action buttons, and destroys all built parts. It clears
        // characterInitialized so the next ShowPanel rebuilds, then deactivates the panel.
        StopCoroutine("PlayAnimations");

        // Don't destroy the hit targets, just dettatch them!
        if (positiveActionButton != null) {
            positiveActionButton.transform.parent = base.transform;
        }
        if (negativeActionButton != null) {
            negativeActionButton.transform.parent = base.transform;
        }

        for (int ii = character.transform.childCount - 1; ii >= 0; ii--)
        {
            Destroy(character.transform.GetChild(ii).gameObject);
        }

        characterInitialized = false;
        base.gameObject.SetActive(false);
    }

    public void SetCustomizationByCharacterLookInfo(CharacterLookInfo iCharacterLookInfo)
    {
        // Applies every part of the look, trail included, only once the character is built. The
        // item and mount UI are refreshed either way.
        if (characterInitialized)
        {
            SetBaseCharacter(iCharacterLookInfo.baseCharacterID);
            SetClothes(iCharacterLookInfo.clothID);
            SetFaceAccessory(iCharacterLookInfo.faceAccessoryId);
            SetHeadAccessory(iCharacterLookInfo.headAccessoryID);
            SetTrail(iCharacterLookInfo.trailID);
        }
        RefreshItemUI();
        RefreshMountUI();
    }

    public void SetCustomizationByID(int iCustomizationID)
    {
        if (characterInitialized)
        {
            // Decodes the combined ID into a type and a type-specific ID, and applies only that
            // part. A mount ID changes nothing on the character; the RefreshMountUI call below
            // handles it.
            CustomizationType type = CustomizationModel.GetCustomizationType(iCustomizationID);

            if (type == CustomizationType.BaseCharacter)
            {
                SetBaseCharacter((BaseCharacterID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
            }
            else if (type == CustomizationType.Clothes)
            {
                SetClothes((ClothID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
            }
            else if (type == CustomizationType.FaceAccessory)
            {
                SetFaceAccessory((FaceAccessoryID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
            }
            else if (type == CustomizationType.HeadAccessory)
            {
                SetHeadAccessory((HeadAccessoryID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
            }
            else if (type == CustomizationType.Mount)
            {
            }
            else if (type == CustomizationType.Trail)
            {
                SetTrail((TrailID)CustomizationModel.GetSpecificCustomizationID(iCustomizationID));
            }
        }
        else
        {
            Debug.LogWarning("Character Panel not initializaed yet");
        }

        RefreshItemUI();
        RefreshMountUI();
    }

    public void PlayPurchasePS()
    {
        // Plays every ParticleSystem under purchasePSEffectGO.
        ParticleSystem[] PSs = purchasePSEffectGO.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particleSystem in PSs)
        {
            particleSystem.Play();
        }
    }

    private void SetBaseCharacter(BaseCharacterID baseCharacterID)
    {
        // The Set methods look the helper up on character on each call.
        character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterBase(baseCharacterID);
    }

    private void SetClothes(ClothID clothID)
    {
        character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterClothes(clothID);
    }

    private void SetFaceAccessory(FaceAccessoryID faceAccessoryID)
    {
        // None moves the accessory off screen instead of destroying it. Picking one later restores
        // its recorded position and swaps its sprite.
        if (faceAccessoryID == FaceAccessoryID.none)
        {
            animationFaceAccessorySpriteGO.transform.localPosition = GHConst.POS_OFF_SCREEN;
        }
        else
        {
            animationFaceAccessorySpriteGO.transform.localPosition = faceAccessoryPosition;
            character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterFaceAccessory(faceAccessoryID);
        }
    }

    private void SetHeadAccessory(HeadAccessoryID headAccessoryID)
    {
        if (headAccessoryID == HeadAccessoryID.none)
        {
            animationHeadAccessorySpriteGO.transform.localPosition = GHConst.POS_OFF_SCREEN;
        }
        else
        {
            animationHeadAccessorySpriteGO.transform.localPosition = headAccessoryPosition;
            character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterHeadAccessory(headAccessoryID);
        }
    }

    private void SetTrail(TrailID trailID)
    {
        // Removes the current trail first, so choosing none simply leaves no trail.
        if (trailPSGO != null)
        {
            Destroy(trailPSGO);
        }
        if (trailID == TrailID.none)
        {
            return;
        }

        // Loads by name, "Prefabs/TrailPS" plus the TrailID enum name plus "Shop". If no such
        // prefab exists, trailPSGO stays null and no trail is shown.
        trailPSGO = Resources.Load("Prefabs/TrailPS" + trailID + "Shop") as GameObject;
        if (trailPSGO != null)
        {
            // trailPSGO first holds the loaded prefab and is then replaced by its instance, which
            // is what later Destroy calls remove.
            trailPSGO = Instantiate(trailPSGO, Vector3.zero, Quaternion.identity) as GameObject;
            trailPSGO.transform.parent = character.transform;
            trailPSGO.transform.localPosition = new Vector3(2f, -2.5f, 1.2f);
            // Only the trail's root object gets the Hud layer here.
            trailPSGO.layer = LayerMask.NameToLayer("Hud");
        }
    }

    //---------------------------------------
    // CLASS METHODS
    //---------------------------------------
    private void PlayerModelSyncedHandler(bool iIsFirstLogin)
    {
    }

    /// <summary>
    /// Each item button plays the click sound and opens the info panel for the item that the
    /// temporary look's base character has in that category.
    /// </summary>
    public void ItemWeakProjectileButtonHandler(tk2dButton iButton)
    {
        SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        BaseCharacterID baseCharacterID = MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo.baseCharacterID;
        ItemID itemID = GameModel.instance.itemModel.GetCharacterItemID(baseCharacterID, ItemCategory.WeakProjectile);
        MenuHandler.CreateItemInfoPanel(itemID);
    }

    public void ItemStrongProjectileButtonHandler(tk2dButton iButton)
    {
        SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        BaseCharacterID baseCharacterID = MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo.baseCharacterID;
        ItemID itemID = GameModel.instance.itemModel.GetCharacterItemID(baseCharacterID, ItemCategory.StrongProjectile);
        MenuHandler.CreateItemInfoPanel(itemID);
    }

    public void ItemCloseCombatButtonHandler(tk2dButton iButton)
    {
        SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        BaseCharacterID baseCharacterID = MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo.baseCharacterID;
        ItemID itemID = GameModel.instance.itemModel.GetCharacterItemID(baseCharacterID, ItemCategory.CloseCombat);
        MenuHandler.CreateItemInfoPanel(itemID);
    }

    public void ItemTrapButtonHandler(tk2dButton iButton)
    {
        SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        BaseCharacterID baseCharacterID = MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo.baseCharacterID;
        ItemID itemID = GameModel.instance.itemModel.GetCharacterItemID(baseCharacterID, ItemCategory.Trap);
        MenuHandler.CreateItemInfoPanel(itemID);
    }

    public void ItemSpeedBoostButtonHandler(tk2dButton iButton)
    {
        SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        BaseCharacterID baseCharacterID = MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo.baseCharacterID;
        ItemID itemID = GameModel.instance.itemModel.GetCharacterItemID(baseCharacterID, ItemCategory.SpeedBoost);
        MenuHandler.CreateItemInfoPanel(itemID);
    }

    public void ItemOverPowerButtonHandler(tk2dButton iButton)
    {
        SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        BaseCharacterID baseCharacterID = MenuHandler.instance.mainMenu.customizationPanel.tempCharacterLookInfo.baseCharacterID;
        ItemID itemID = GameModel.instance.itemModel.GetCharacterItemID(baseCharacterID, ItemCategory.OverPower);
        MenuHandler.CreateItemInfoPanel(itemID);
    }

    public void MountButtonHandler(tk2dButton iButton)
    {
        SoundManager.instance.PlaySound(SoundEnum.ClickButtonSound);
        MenuHandler.instance.mainMenu.customizationPanel.CustomizationTabSelected(CustomizationType.Mount);
    }

    private void PositiveActionHandler(tk2dButton iButton)
    {
        PlayPositiveAction();
    }

    private void NegativeActionHandler(tk2dButton iButton)
    {
        PlayNegativeAction();
    }


    private void CharacterAnimationCompleteHandler(int start, int end)
    {
        // The frame range is ignored; any completion triggers the reset.
        ResetCharacterAnimation();
    }

    private void GetCash()
    {
        // Caches the helper into the field only while the field is still null.
        if (cash == null && character != null)
        {
            cash = (CharacterSpriteAnimationHelperLWF)character.GetComponent<CharacterSpriteAnimationHelperLWF>();
        }
    }
    
    /// <summary>
    /// Ignores pokes while poking is disabled or a long animation plays. Otherwise it snaps the
    /// character back to its stored position, plays one of three swing sounds, counts the poke, and
    /// plays a body tap reaction.
    /// </summary>
    private void PlayPositiveAction()
    {
        // So y'all don't fucks with it.
        if ( !canPokeCurrentCharacter ) {
            return;
        }

        if (isPlayingLongAnimation)
        {
            return;
        }

        GHTool.StopAnimation(character);
        character.transform.localPosition = characterPosition;

        float randomSound = UnityEngine.Random.value;
        // The roll is split into thirds: below 0.33, below 0.66, and the rest.
        if (randomSound < 0.33f)
        {
            SoundManager.instance.PlaySound(SoundEnum.Swing1Sound);
        }
        else if (randomSound < 0.66f)
        {
            SoundManager.instance.PlaySound(SoundEnum.Swing2Sound);
        }
        else
        {
            SoundManager.instance.PlaySound(SoundEnum.Swing3Sound);
        }

        // Returns false, so execution always continues to the tap reaction.
        if (NeedToDoSpecialAnimation(true))
        {
            return;
        }

        if (cash == null)
        {
            GetCash();
        }

        if (cash != null)
        {
            actionCounterPositive++;
            actionCounterNegative = 0;
            isPlayingReactionAnimation = true;
            // With the default of 10, pokes 1 to 9 play short taps and poke 10 plays the long
            // animation; any negative poke in between resets this count.
            if (actionCounterPositive >= actionsUntilLongAnimation)
            {
                isPlayingLongAnimation = true;
                actionCounterPositive = 0;
                // Random.Range with int arguments excludes the upper bound, so the variant is 1, 2
                // or 3.
                cash.SetAnimationToBodyTapAnim(UnityEngine.Random.Range(1, 4));
            }
            else
            {
                cash.SetAnimationToBodyTap(UnityEngine.Random.Range(1, 4));
            }

            // Restarting the loop puts it back at its 8 second opening wait, so idle moves don't
            // cut into the reaction.
            StopCoroutine("PlayAnimations");
            StartCoroutine("PlayAnimations", cash);
        }
    }

    /// <summary>
    /// Mirrors PlayPositiveAction for head pokes, with two punch sounds chosen evenly and head tap
    /// animations.
    /// </summary>
    private void PlayNegativeAction()
    {
        // So y'all don't fucks with it.
        if ( !canPokeCurrentCharacter ) {
            return;
        }

        if (isPlayingLongAnimation)
        {
            return;
        }

        GHTool.StopAnimation(character);
        character.transform.localPosition = characterPosition;

        float randomSound = UnityEngine.Random.value;
        if (randomSound < 0.5f)
        {
            SoundManager.instance.PlaySound(SoundEnum.Punch1);
        }
        else
        {
            SoundManager.instance.PlaySound(SoundEnum.Punch2);
        }

        if (NeedToDoSpecialAnimation(false))
        {
            return;
        }

        if (cash == null)
        {
            GetCash();
        }

        if (cash != null)
        {
            actionCounterNegative++;
            actionCounterPositive = 0;
            isPlayingReactionAnimation = true;
            if (actionCounterNegative >= actionsUntilLongAnimation)
            {
                isPlayingLongAnimation = true;
                actionCounterNegative = 0;
                cash.SetAnimationToHeadTapAnim(UnityEngine.Random.Range(1, 4));
            }
            else
            {
                cash.SetAnimationToHeadTap(UnityEngine.Random.Range(1, 4));
            }

            StopCoroutine("PlayAnimations");
            StartCoroutine("PlayAnimations", cash);
        }
    }

    private void PlaySpecialAction(string sequence)
    {
        // Clears counters and history; only the sequence "101010" plays anything, the crushed
        // animation, which is flagged long so pokes wait for it.
        actionCounterPositive = 0;
        actionCounterNegative = 0;
        actionHistory = 0;
        binaryPadding = 0;

        if (sequence == "101010")
        {
            isPlayingLongAnimation = true;
            cash.SetAnimationToCrushed();
        }
    }
    
    private bool NeedToDoSpecialAnimation(bool isCurrentActionPositive)
    {
        return false;
    }

    private void ResetCharacterAnimation()
    {
        // Returns to standing only after a poke reaction, clearing both flags so pokes are
        // accepted again.
        if (cash == null)
        {
            GetCash();
        }

        if (cash != null && isPlayingReactionAnimation)
        {
            cash.SetAnimationToStanding();
            isPlayingLongAnimation = false;
            isPlayingReactionAnimation = false;
        }
    }

	public static void SetPokeStatus ( bool canPoke ) {
		// Sets the shared static flag read by both poke handlers.
		canPokeCurrentCharacter = canPoke; 
	}
}
