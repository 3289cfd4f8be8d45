/*
 * Drives one lobby player slot: a layered character sprite (body, head, head and face
 * accessories), a platform light, a mount sprite, and name and league-point labels. Start parks
 * the character off screen and builds the sprite layers once from a fixed default look. A slot is
 * then filled by ShowBotIcon, which derives a bot's look and points locally, or by
 * RequestLobbyPlayerCustomization, whose web reply is applied in
 * GetCustomizationSuccessfulHandler. Both paths end in InitializeCharacter, which swaps parts on
 * the prebuilt layers and moves the character into view, while ClearPlayerIcon empties the slot
 * again. playerLoginName is shared state that lets a reply for a player the slot no longer shows
 * be ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyPlayerIcon : MonoBehaviour
{
    // Prefab references
	public SpriteText     loginNameDisplay;
	public SpriteText     leaguePointDisplay;
	public GameObject       character;
    public tk2dSprite platformLight; // orb under character
	public tk2dSprite     mountSprite;

    /// <summary>
    /// Where InitializeCharacter moves the character. Awake captures it from the prefab except on
    /// iPad, where it stays zero unless SetCharacterPosition sets it.
    /// </summary>
    protected Vector3 characterPosition;

    /// <summary>
    /// Accessory layer positions recorded at build time, so a layer pushed away for "none" can be
    /// brought back.
    /// </summary>
    protected Vector3 faceAccessoryPosition;
    protected Vector3 headAccessoryPosition;

    /// <summary>
    /// Layer prefabs kept so InitializeCharacterLWFs can instantiate each sprite layer from them.
    /// </summary>
    protected GameObject animationFaceAccessorySpritePrefab;
    protected GameObject animationHeadAccessorySpritePrefab;
    protected GameObject animationClothesSpritePrefab;
    protected GameObject animationHeadSpritePrefab;
    protected GameObject animationBodySpritePrefab;    
    /// <summary>
    /// Makes LoadCharacterLWFs replace the helper and load prefabs only once per icon.
    /// </summary>
    protected bool loadedPrefabs = false;

    /// <summary>
    /// Live layer instances parented under character; SetFaceAccessory and SetHeadAccessory move
    /// these, so InitializeCharacterLWFs must have run first.
    /// </summary>
    protected GameObject animationFaceAccessorySpriteGO;
    protected GameObject animationHeadAccessorySpriteGO;
    protected GameObject animationClothesSpriteGO;
    protected GameObject animationHeadSpriteGO;
    protected GameObject animationBodySpriteGO;

    protected bool hasHidden = false;

	// Use this for initialization
    void Awake()
    {
        // Awake runs before Start, so this captures the prefab position before Start moves the
        // character off screen.
        if (!GameModel.IsIPad())
        {
            characterPosition = character.transform.localPosition;
        }
    }

    void Start()
    {
        // Hidden until a look is applied; InitializeCharacter moves it back to characterPosition.
        character.transform.localPosition = GHConst.POS_OFF_SCREEN;
        LoadCharacterLWFs();
        InitializeCharacterLWFs();

        playerLoginName = string.Empty;
        isBot = false;
    }

    void LoadCharacterLWFs()
    {
        if (loadedPrefabs)
            return;
        // DestroyImmediate removes the old helper at once, so the AddComponent below leaves a
        // single fresh helper; a deferred Destroy would leave the old one until frame end.
        if (character.GetComponent<CharacterSpriteAnimationHelperLWF>() != null)
        {
            DestroyImmediate(character.GetComponent<CharacterSpriteAnimationHelperLWF>());
        }
        CharacterSpriteAnimationHelper spriteAnimationHelper = (CharacterSpriteAnimationHelper)(character.AddComponent(typeof(CharacterSpriteAnimationHelperLWF)));
        // Prefabs are loaded for a fixed default look; a real player's parts are swapped in later
        // through the Replace calls.
        animationBodySpritePrefab = spriteAnimationHelper.LoadCharacterBodySpritePrefab (BaseCharacterID.Dust);
        animationHeadSpritePrefab = spriteAnimationHelper.LoadCharacterHeadSpritePrefab (BaseCharacterID.Dust);
        animationFaceAccessorySpritePrefab = spriteAnimationHelper.LoadCharacterFaceAccessorySpritePrefab(FaceAccessoryID.Beak);
        animationHeadAccessorySpritePrefab = spriteAnimationHelper.LoadCharacterHeadAccessorySpritePrefab(HeadAccessoryID.BeeCap);

        loadedPrefabs = true;
    }

    public void HideCharacter()
    {
        character.transform.localPosition = GHConst.POS_OFF_SCREEN;
    }

    void InitializeCharacterLWFs()
    {
        if (loadedPrefabs == false)
        {
            LoadCharacterLWFs();
        }
        // Clears earlier layer objects. Destroy is deferred to frame end, so these children still
        // exist for the rest of this method, including the layer loop below.
        for (int i = character.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(character.transform.GetChild(i).gameObject);
        }
        // Scales x and y by 1.5 but keeps z at 1, so the z offsets used below to order the layers
        // are not stretched.
        float tempRatio = 1.5f;
        character.transform.localScale = new Vector3(tempRatio, tempRatio, 1.0f);

        CharacterSpriteAnimationHelper characterSpriteAnimationHelper = character.GetComponent<CharacterSpriteAnimationHelperLWF>();
        if (characterSpriteAnimationHelper == null)
        {
            Debug.LogError("null sprite aniamtion helper");
            return;
        }
        // Every layer is placed at this world position plus a z offset: body 0.089, head 0.085,
        // face accessory 0.04, head accessory 0, which sets their depth order.
        Vector3 characterRootPosition = character.transform.position;
        characterSpriteAnimationHelper.DestroySpriteGameObject();
        Vector3 position = characterRootPosition + new Vector3(0f, 0f, 0.089f);
        //instantiate the sprites
        animationBodySpriteGO = characterSpriteAnimationHelper.LoadCharacterBodySprite(animationBodySpritePrefab, BaseCharacterID.Dust, ClothID.DustBase, position, transform.rotation);
		animationBodySpriteGO.transform.parent = character.transform;
		characterSpriteAnimationHelper.InitializeCharacterBodySprite(animationBodySpriteGO);

        position = characterRootPosition + new Vector3(0f, 0f, 0.085f);
        animationHeadSpriteGO = characterSpriteAnimationHelper.LoadCharacterHeadSprite(animationHeadSpritePrefab, BaseCharacterID.Dust, position, transform.rotation);
        animationHeadSpriteGO.transform.parent = character.transform;
        characterSpriteAnimationHelper.InitializeCharacterHeadSprite(animationHeadSpriteGO);

        position = characterRootPosition + new Vector3(0f, 0f, (0f));
        animationHeadAccessorySpriteGO = characterSpriteAnimationHelper.LoadCharacterHeadAccessorySprite(animationHeadAccessorySpritePrefab, HeadAccessoryID.BeeCap, position, transform.rotation);
        animationHeadAccessorySpriteGO.transform.parent = character.transform;
        // Read after parenting, so the value is relative to character and can be restored by
        // SetHeadAccessory.
        headAccessoryPosition = animationHeadAccessorySpriteGO.transform.localPosition;
        characterSpriteAnimationHelper.InitializeCharacterHeadAccessorySprite(animationHeadAccessorySpriteGO);

        position = characterRootPosition + new Vector3(0f, 0f, (0.04f));
        animationFaceAccessorySpriteGO = characterSpriteAnimationHelper.LoadCharacterFaceAccessorySprite(animationFaceAccessorySpritePrefab, FaceAccessoryID.Beak, position, transform.rotation);
        animationFaceAccessorySpriteGO.transform.parent = character.transform;
        faceAccessoryPosition = animationFaceAccessorySpriteGO.transform.localPosition;
        characterSpriteAnimationHelper.InitializeCharacterFaceAccessorySprite(animationFaceAccessorySpriteGO);

        // Moves the character and every layer below it to the "Hud" layer so they render with the
        // HUD.
        foreach (Transform child in character.GetComponentsInChildren<Transform>())
        {
            child.gameObject.layer = LayerMask.NameToLayer("Hud");
        }
        character.GetComponent<CharacterSpriteAnimationHelperLWF>().SetToStandOnStart();
    }

    //this method is used by everything except new player created
    void InitializeCharacter(CharacterLookInfo characterLookInfo)
    {
        // Applies a look to the already built layers, then shows the character; it relies on Start
        // having run InitializeCharacterLWFs.
        platformLight.gameObject.SetActive(true);
        SetBaseCharacter(characterLookInfo.baseCharacterID);
        SetClothes(characterLookInfo.clothID);
        SetFaceAccessory(characterLookInfo.faceAccessoryId);
        SetHeadAccessory(characterLookInfo.headAccessoryID);
        mountSprite.gameObject.SetActive(true);
        // The mount is shown through its button sprite, chosen by the mount's customizationID.
        mountSprite.SetSprite(MountModel.instance.GetMountButtonSpriteName(characterLookInfo.mountInfo.customizationID));

        character.GetComponent<CharacterSpriteAnimationHelperLWF>().SetAnimationToStanding();
        character.transform.localPosition = characterPosition;
    }

    void SetBaseCharacter(BaseCharacterID baseCharacterID)
    {
        character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterBase(baseCharacterID);
    }

    void SetClothes(ClothID clothID)
    {
        character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterClothes(clothID);
    }

    void SetFaceAccessory(FaceAccessoryID faceAccessoryID)
    {
        // "None" moves the layer 9999 units away on each axis rather than disabling it; the else
        // branch restores the saved position, so a reused slot shows an accessory again.
        if (faceAccessoryID == FaceAccessoryID.none)
        {
            animationFaceAccessorySpriteGO.transform.localPosition = Vector3.one * 9999f;
        }
        else
        {
            animationFaceAccessorySpriteGO.transform.localPosition = faceAccessoryPosition;
            character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterFaceAccessory(faceAccessoryID);
        }
    }

    void SetHeadAccessory(HeadAccessoryID headAccessoryID)
    {
        if (headAccessoryID == HeadAccessoryID.none)
        {
            animationHeadAccessorySpriteGO.transform.localPosition = Vector3.one * 9999f;
        }
        else
        {
            animationHeadAccessorySpriteGO.transform.localPosition = headAccessoryPosition;
            character.GetComponent<CharacterSpriteAnimationHelperLWF>().ReplaceCharacterHeadAccessory(headAccessoryID);
        }
    }

    public string playerLoginName { get; private set; }
    public bool isBot { get; private set; }

    public void ShowBotIcon(int iBotIndex, string iRoomID)
    {
        isBot = true;
        // Internal name such as "bot_2"; the label instead shows a random bot name seeded by room
        // and index.
        playerLoginName = "bot_" + iBotIndex;
        loginNameDisplay.transform.parent.gameObject.SetActive(true);

        loginNameDisplay.Text = CustomizationModel.GetRandomBotName(iRoomID, iBotIndex);

        float currLeaguePoints = GameModel.instance.playerModel.points;
        // Bot points fall within 20% of the local player's, truncated by the int cast: 500 points
        // gives min 400, max 600, and Random.Range with int arguments excludes the max, so 400 to
        // 599. At 8 points, min is 6 and max 9, which is at most 10, so max becomes 80.
        int minLeaguePoints = (int)(currLeaguePoints - ((float)currLeaguePoints * 0.2f));
        int maxLeaguePoints = (int)(currLeaguePoints + ((float)currLeaguePoints * 0.2f));
        if (minLeaguePoints <= 0)
            minLeaguePoints = 0;
        if (maxLeaguePoints <= 10)
            maxLeaguePoints = 2 * 40;

        leaguePointDisplay.Text = Random.Range(minLeaguePoints, maxLeaguePoints) + string.Empty;
        // The look comes from the same room ID and index as the name.
        CharacterLookInfo chLookInfo = CustomizationModel.GetBotCharacterLookInfo(iRoomID, iBotIndex);
        InitializeCharacter(chLookInfo);
    }

    public void SetCharacterPosition(Vector3 iPos)
    {
        characterPosition = iPos;
    }

    public void RequestLobbyPlayerCustomization(string iPlayerLoginName)
    {
        isBot = false;
        playerLoginName = iPlayerLoginName;
        // The reply reaches the two handlers below; the name label is set here meanwhile, and the
        // success handler may overwrite it.
        WebModel.instance.GetOtherPlayerInfo(iPlayerLoginName, GetCustomizationSuccessfulHandler, GetCustomizationFailHandler);

        loginNameDisplay.transform.parent.gameObject.SetActive(true);
        // The local player sees their display name; others start with their login name.
        if (iPlayerLoginName == GameModel.instance.playerModel.login_Name)
        {
            //show real name if it's local player
            loginNameDisplay.Text = GameModel.instance.playerModel.GetDisplayName();
        }
        else
        {
            //show login name if it's other people
            loginNameDisplay.Text = iPlayerLoginName;
        }
    }

    /// <summary>
    /// Hides the slot but keeps the built layers for reuse; clearing playerLoginName makes a
    /// pending reply for the old player be ignored.
    /// </summary>
    public void ClearPlayerIcon()
    {
        platformLight.gameObject.SetActive(false);
        mountSprite.gameObject.SetActive(false);
        isBot = false;
        playerLoginName = string.Empty;

        loginNameDisplay.transform.parent.gameObject.SetActive(false);
        loginNameDisplay.Text = string.Empty;
        leaguePointDisplay.Text = string.Empty;
        HideCharacter();
    }

    public void GetCustomizationSuccessfulHandler(Dictionary<string, object> iResult, object senderInfo)
    {
        string requestedPlayerLoginName = WebModel.GetStringFromResponseData(GHConst.field_login_name, iResult);
        
        // Drops replies for a player this slot no longer shows, for example after ClearPlayerIcon
        // or a newer request.
        if (requestedPlayerLoginName == playerLoginName)
        {
            if (iResult.ContainsKey("current_customization"))
            {
                Dictionary<string, object> iDictionary = iResult["current_customization"] as Dictionary<string, object>;
                CharacterLookInfo chLookInfo = new CharacterLookInfo(iDictionary);
                InitializeCharacter(chLookInfo);
                //get display name
                string requestedPlayerDisplayName = WebModel.GetStringFromResponseData(GHConst.field_display_name, iResult);
                string requestedPlayerLeaguePoints = WebModel.GetStringFromResponseData(GHConst.field_points, iResult);
                
                // Falls back to the login name when no display name came back.
                if (requestedPlayerDisplayName == string.Empty)
                    requestedPlayerDisplayName = playerLoginName;
                loginNameDisplay.transform.parent.gameObject.SetActive(true);
                loginNameDisplay.Text = requestedPlayerDisplayName;
                leaguePointDisplay.Text = requestedPlayerLeaguePoints;
            }
            else
            {
                // The character stays as it was and the labels keep the values set at request
                // time.
                print("no customization returned for requested player");
            }
        }
    }

    public void GetCustomizationFailHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        // Only logs; the slot keeps the requested name label and whatever character state it
        // already had.
        Debug.LogError("GH: GetCustomizationFailHandler:" + iErrorCode);
    }
}
