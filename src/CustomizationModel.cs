/*
 * Keeps the player's cosmetic catalogue, the ownership state of each item and each character's
 * chosen look, and runs the purchase and unlock flow for them. InitCustomizationModel fills the
 * catalogue dictionaries from a comma-separated text resource, and LoadSavedData then builds one
 * state per catalogue item and restores each character's saved look. Items are addressed by a
 * single int that packs the item type together with a type-specific enum value; the
 * GetCustomizationID overloads, GetCustomizationType and GetSpecificCustomizationID convert
 * between the packed and unpacked forms. Server replies arrive through handler methods that update
 * allCustomizationStates and allCustomizationCounts and then fire the public delegates for
 * listeners. Static helpers derive bot looks and bot names from a room ID.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
public class CustomizationModel
{
    /// <summary>
    /// Packs an ID as the specific value times 100 plus the type's int value. Type values must stay
    /// between 0 and 99, or the modulo and division in GetCustomizationType and
    /// GetSpecificCustomizationID can no longer split the ID back apart.
    /// </summary>
    private const int CUSTOMIZATION_MULTIPLIER = 100;
    /// <summary>
    /// Fired after GetAllCustomizationsCompletedHandler has applied the server's purchased list. It
    /// does not fire when that reply lacks the list.
    /// </summary>
    public delegate void CustomizationStateSyncedDelegate();
    /// <summary>
    /// Fired with the packed ID from UnlockCustomization and from PurchaseCustomization.
    /// </summary>
    public delegate void CustomizationStateChangedDelegate(int iCustomizationID);
    /// <summary>
    /// Fired with true after a normal or quick purchase succeeds, and with false when either
    /// request fails.
    /// </summary>
    public delegate void PurchaseCustomizationResultDelegate(int iCustomizationID, bool iIsSuccessful);
    public CustomizationStateSyncedDelegate customizationStateSyncedDelegate;
    public CustomizationStateChangedDelegate customizationStateChangedDelegate;
    public PurchaseCustomizationResultDelegate purchaseCustomizationResultDelegate;
    /// <summary>
    /// Set from the save file on load and by SetCurrentCharacter. GetCurrentCharacterLookInfo and
    /// the server look save read it.
    /// </summary>
    public BaseCharacterID currentCharacter { get; private set; }
    /// <summary>
    /// Catalogue entries keyed by their enum value. LoadCustomizationInfo fills them once, and the
    /// first table row for a given ID wins.
    /// </summary>
    private Dictionary<BaseCharacterID, BaseCharacterInfo> allBaseCharacterInfo = new Dictionary<BaseCharacterID, BaseCharacterInfo>();
    private Dictionary<ClothID, ClothesInfo> allClothesInfo = new Dictionary<ClothID, ClothesInfo>();
    private Dictionary<HeadAccessoryID, HeadAccessoryInfo> allHeadAccessoryInfo = new Dictionary<HeadAccessoryID, HeadAccessoryInfo>();
    private Dictionary<FaceAccessoryID, FaceAccessoryInfo> allFaceAccessoryInfo = new Dictionary<FaceAccessoryID, FaceAccessoryInfo>();
    private Dictionary<TrailID, TrailInfo> allTrailInfo = new Dictionary<TrailID, TrailInfo>();   
    /// <summary>
    /// Lazily built arrays of the catalogue keys, filled by the GetAll...IDs getters.
    /// </summary>
    private BaseCharacterID[] allBaseCharacterIDs;
    private ClothID[] allClothIDs;
    private FaceAccessoryID[] allFaceAccessoryIDs;
    private HeadAccessoryID[] allHeadAccessoryIDs;
    private TrailID[] allTrailIDs;
    /// <summary>
    /// Number of Purchased items per type. It is rebuilt from zero on each server sync and raised
    /// by one on each purchase; GetAllCustomizationCounts adjusts these raw numbers before
    /// returning them.
    /// </summary>
    private Dictionary<CustomizationType, int> allCustomizationCounts = new Dictionary<CustomizationType, int>();
    /// <summary>
    /// Packed IDs in catalogue order, rebuilt by InitAllCustomizationStates and read by the CSV
    /// logging helper.
    /// </summary>
    private List<int> allCustomizationIDs;
    private CustomizationState defaultCustomizationState;
    /// <summary>
    /// In-flight flag per packed ID. It is true from the moment a request is sent until the success
    /// or failure handler clears it, and it keeps a second PurchaseCustomizationRequest for the
    /// same item from reaching the server.
    /// </summary>
    private Dictionary<int, bool> allPurchasingCustomizations = new Dictionary<int, bool>();
    /// <summary>
    /// Each character's chosen look. The dictionary is only created in
    /// LoadAllCharacterCustomizations, so LoadSavedData must run before any look is read or
    /// written.
    /// </summary>
    private Dictionary<BaseCharacterID, CharacterLookInfo> allCharacterCustomizations;
    /// <summary>
    /// State per packed ID for every character, cloth, face, head and trail entry in the catalogue.
    /// The catalogue build adds no mount entries.
    /// </summary>
    private Dictionary<int, CustomizationState> allCustomizationStates;
    /// <summary>
    /// Must run before LoadSavedData, because InitAllCustomizationStates builds its entries from
    /// the dictionaries that LoadCustomizationInfo fills here.
    /// </summary>
    public void InitCustomizationModel()
    {
        // Subscribes to the static player events, so each call adds another subscription.
        PlayerModel.playerModelSyncedDelegate += PlayerModelSyncedHandler;
        PlayerModel.newAccountLoggedInDelegate += NewAccountLoggedHandler;
        LoadCustomizationInfo();
    }
    private bool assignedHandlers = false;
    /// <summary>
    /// A null save file leaves everything untouched. Otherwise all states are rebuilt at their
    /// default and the looks are reloaded, which replaces any unlocks or purchases held in memory
    /// until a server sync reapplies them. GetAllCustomizationsCompletedHandler calls this again on
    /// every sync.
    /// </summary>
    public void LoadSavedData(PlayerSaveFile iPlayerSaveFile)
    {
        if (iPlayerSaveFile == null) return;
        // States are rebuilt before the looks are loaded. The ID caches filled here are also what
        // GetDefaultCloth scans later.
        InitAllCustomizationStates();
        LoadAllCharacterCustomizations(iPlayerSaveFile);

        bool shouldUploadCustomizationTxt = false;
        if (GameModel.isTestMode && shouldUploadCustomizationTxt)
        {
            UploadCustomizationTxtToServer();
        }

        // assignedHandlers stops repeated reloads from adding the level and objective handlers
        // again; a second subscription would run every unlock pass twice.
        if (!assignedHandlers)
        {
            assignedHandlers = true;
            PlayerModel.updateXPDelegate += PlayerLevelUpdateHandler;
            ObjectiveModel.collectObjectiveDelegate += PlayerObjectiveCountUpdateHandler;
        }
    }
    /// <summary>
    /// Writes the CSV only to the log: a header row, then one row per packed ID with its coin,
    /// diamond and unlock prices, skipping the ID 2. Each string concatenation copies all the text
    /// built so far.
    /// </summary>
    void UploadCustomizationTxtToServer()
    {
        Debug.LogError("=============Uploading customization txt to server, remove before submit!!!!!===============");
        string result = "ID,coin_price,diamond_price,unlock_price\n";

        for (int i = 0; i < allCustomizationIDs.Count; i++)
        {
            if (allCustomizationIDs[i] == 2) continue;
            CustomizationInfo customizationInfo = GameModel.instance.customizationModel.GetCustomizationInfo(allCustomizationIDs[i]);
            result += customizationInfo.customizationID + ", ";
            // The coin column prints a number when coins are positive or when neither price is
            // positive, so a free item prints its coin value (for example 0) instead of NULL. A
            // diamond-only item prints NULL here.
            if (customizationInfo.costInCoins > 0 || (customizationInfo.costInCoins <= 0 && customizationInfo.costInDiamonds <= 0))
            {
                result += customizationInfo.costInCoins;
            }
            else
            {
                result += "NULL";
            }
            result += ",";
            if (customizationInfo.costInDiamonds > 0)
            {
                result += customizationInfo.costInDiamonds;
            }
            else
            {
                result += "NULL";
            }
            result += ",";
            if (customizationInfo.costToUnlock > 0)
            {
                result += customizationInfo.costToUnlock;
            }
            else
            {
                result += "NULL";
            }
            result += "\n";
        }

        Debug.Log(result);
    }
    public CharacterLookInfo GetCurrentCharacterLookInfo()
    {
        // Falls back to a default look when currentCharacter has no saved entry.
        return GetCharacterLookInfo(currentCharacter);
    }
    /// <summary>
    /// Returns a new CharacterLookInfo built from the stored entry, so callers never hold the
    /// dictionary's own instance. A character with no entry gets a freshly built default look, and
    /// that default is not stored.
    /// </summary>
    public CharacterLookInfo GetCharacterLookInfo(BaseCharacterID iBaseCharacterID)
    {
        if (allCharacterCustomizations.ContainsKey(iBaseCharacterID))
        {
            CharacterLookInfo result = new CharacterLookInfo(allCharacterCustomizations[iBaseCharacterID]);
            return result;
        }
        else
        {
            return CreateDefaultCharacterLookInfo(iBaseCharacterID);
        }
    }
    void ResetAllCharacterCustomizations()
    {
        // Called when a new account logs in. After this, every GetCharacterLookInfo call falls
        // back to the default look until looks are stored again.
        allCharacterCustomizations.Clear();
    }
    /// <summary>
    /// The default look is the character's default cloth, no head, face, trail or balloon item, and
    /// the mount model's default mount.
    /// </summary>
    CharacterLookInfo CreateDefaultCharacterLookInfo(BaseCharacterID iBaseCharacterID)
    {
        return new CharacterLookInfo(iBaseCharacterID, GetDefaultCloth(iBaseCharacterID), 
            HeadAccessoryID.none, FaceAccessoryID.none, TrailID.none, BalloonAccessoryID.none, MountModel.instance.GetDefaultMountInfo());
    }

    /// <summary>
    /// A null argument is ignored. Otherwise the argument replaces any earlier look for that
    /// character, stored as a new instance. This only changes memory;
    /// GetAllCharacterCustomizationsJSON and SaveCurrentPlayerLookInfoToServer are what carry the
    /// look further.
    /// </summary>
    public void UpdateCharacterLookInfo(CharacterLookInfo iCharacterLookInfo)
    {
        if (iCharacterLookInfo != null)
        {
            allCharacterCustomizations[iCharacterLookInfo.baseCharacterID] = new CharacterLookInfo(iCharacterLookInfo);
        }
    }
    /// <summary>
    /// Writes each look as an object keyed by the character enum's name, which is the shape
    /// LoadAllCharacterCustomizations parses back. An empty dictionary gives an empty JSON object.
    /// </summary>
    public string GetAllCharacterCustomizationsJSON()
    {
        string result;

        Dictionary<string, Dictionary<string, object>> saveDictionary = new Dictionary<string, Dictionary<string, object>>();
        foreach (BaseCharacterID baseCharacterID in allCharacterCustomizations.Keys)
        {
            saveDictionary[baseCharacterID.ToString()] = allCharacterCustomizations[baseCharacterID].ConvertToSaveDictionary();
        }

        result = Json.Serialize(saveDictionary);
        
        return result;
    }
    /// <summary>
    /// Only sets the field; it does not create a look entry for the character.
    /// </summary>
    public void SetCurrentCharacter(BaseCharacterID iBaseCharacterID)
    {
        currentCharacter = iBaseCharacterID;        
    }    
    private void LoadAllCharacterCustomizations(PlayerSaveFile iPlayerSaveFile)
    {
        currentCharacter = iPlayerSaveFile.lastUsedBaseCharacterID;
        allCharacterCustomizations = new Dictionary<BaseCharacterID, CharacterLookInfo>();
        // A save with an empty JSON string starts with a single Dust entry wearing DustBase cloth
        // and riding BabyLoo.
        if (iPlayerSaveFile.allCharacterCustomizationsJSON == string.Empty)
        {
            BaseCharacterID dustCharacterID = BaseCharacterID.Dust;
            CharacterLookInfo dustCharacterInfo = new CharacterLookInfo(dustCharacterID, ClothID.DustBase, HeadAccessoryID.none, FaceAccessoryID.none, TrailID.none, BalloonAccessoryID.none, MountID.BabyLoo);
            allCharacterCustomizations[dustCharacterID] = dustCharacterInfo;
        }
        else
        {
            // Each top-level value must be a JSON object, which CharacterLookInfo reads its fields
            // from.
            Dictionary<string, object> full = Json.Deserialize(iPlayerSaveFile.allCharacterCustomizationsJSON) as Dictionary<string, object>;
            foreach (string key in full.Keys)
            {
                CharacterLookInfo aCharacterLookInfo = new CharacterLookInfo(full[key] as Dictionary<string, object>);
                // Keys that do not match a BaseCharacterID name give null and are dropped, so a
                // look stored under such a key is lost on load.
                object newBaseCharacterID = GHTool.GetEnum(typeof(BaseCharacterID), key);
                if (newBaseCharacterID != null)
                {
                    allCharacterCustomizations[(BaseCharacterID)(int)newBaseCharacterID] = aCharacterLookInfo;
                }
            }
        }
    }
	
	/// <summary>
	/// Derives a bot's look from the characters of the room ID, so the same room ID and bot index
	/// give the same look on every call. The method reads characters at offsets 0, 2, 3, 4 and 5
	/// from 3 × botIndex, so the ID needs at least 3 × botIndex + 6 characters.
	/// </summary>
	public static CharacterLookInfo GetBotCharacterLookInfo(string iRoomID, int botIndex)
	{
		char[] seedCharArray;
		// Without a room ID, a fixed seed string is used with each character raised by 0 or 1 at
		// random (Range with int bounds excludes its maximum). The look therefore varies between
		// calls.
		if (iRoomID == null)
		{
			seedCharArray = "wfeuhweuhfuwhqefoiuhwfwojheiwefihqewfo".ToCharArray();
			for (int i = 0; i < seedCharArray.Length; i++)
			{
				seedCharArray[i] = (char)(seedCharArray[i] + UnityEngine.Random.Range(0, 2));
			}
		}
		else
		{
			seedCharArray = iRoomID.ToCharArray();
		}

		
        int valuesPerBot = 3;
        int arrayIndex = valuesPerBot * botIndex;
		// char % 4 + 1 keeps the character value in 1..4; for example, 'a' (97) gives 97 % 4 + 1 =
		// 2. The cloth reuses that same numeric value, cast to ClothID.
		BaseCharacterID characterID = (BaseCharacterID)(seedCharArray[arrayIndex] % 4 + 1);
		ClothID clothID = (ClothID)characterID;
        // The moduli keep head and face values in 0..17 and the trail value in 0..7.
        HeadAccessoryID headAccessoryID = (HeadAccessoryID)(seedCharArray[arrayIndex + 2] % 18);
		FaceAccessoryID faceAccessoryID = (FaceAccessoryID)(seedCharArray[arrayIndex + 3] % 18);
		TrailID trailID = (TrailID)(seedCharArray[arrayIndex + 4] % 8);
        
        MountID mountID = MountID.BabyLoo;
        // While mounts are flagged as coming soon, every bot keeps BabyLoo. Otherwise the mount is
        // char % 14 + 1, a value in 1..14.
        if (!MountModel.isMountComingSoon)
        {
            mountID = (MountID)(seedCharArray[arrayIndex + 5] % 14 + 1);
        }

		CharacterLookInfo result = new CharacterLookInfo(characterID,
			clothID, headAccessoryID, faceAccessoryID, trailID, BalloonAccessoryID.none, mountID);
		
		return result;
	}


    /// <summary>
    /// Pool of bot display names. GetRandomBotName indexes into it modulo its length, so adding or
    /// removing entries changes which name a given room produces.
    /// </summary>
    static string[] allBotNames = new string[] { "Whitley_Mccaffery",
        "CristiMZK", "LadyNatasha", "Claris_R", "xX_Christy_Baller_Xx", "GaryIK", "Rickie_Byam", "SonnyShire1989",
"xXTiera_DevitaXx", "VJPrime", "JeSsIcABuLlArD", "LynnBee1995", "TerenceRayes17", "KatiaLeeper", "Satterfield1", "1_The_Christie_1",
"LeeannM19", "DarrelLynn420", "JodiHalter", "xxProSnipaxx", "Snipez420", "totalBIZKIT", "360noSCopez", "RaunchyTiger",
"CoolGuy22", "xXCoDRoCkZXx", "Kewl23", "qgyh2", "PandaMonkey", "HeySteve", "CreamyKorn", "Jeggabot",
"BlopsPlayer", "NeatoBurrito", "GirrafeInASpeedo" , "B44_4Ever", "LUV_U_1", "Deelightful", "SGEEE010", "Usagi12",
"LagoPlaya", "ThunderFish", "CapyYYZ", "Elucidate1", "ZombySlayer", "MCSteve", "WandmasterWizard", "RecklessDangerX",
"AlabamaLlama", "tekosheen", "BL00DY_R31GN", "H4SH_T4G" , "Murderizer12", "Spartan99", "DrankBox", "321GO",
"JoeBoss", "ZipBrap", "YoungBuck", "CoolRanch66" , "CheeseFriend", "Hambeast99", "GetSetGo1", "Freeman3",
"BigDaddy99", "ScorePeon", "ZeroCool97" , "NinjaNinjaCat", "OptimistPrime", "BotanistPrime", "JoeCool", "PrimeRib13",
"Whodini", "RoastBeef88", "Waloogee" , "Megabite",
"Devo_Jones", "Max_Fightmaster",
"Bob1", "Grep", "Chips_Hamsom" , "ItsMeGreg",
"FootSoldier1", "Sue", "Rosie3" , "FlyRabbi",
        "Doctor_Hotpants", "ThisGuy", "KobayashiMaru" , "KoolKhan",
"Thai_Fighter", "Alucard66", "2D_L1K3LY" , "MCFU_22",
"David_Yamato", "BatterWottle", "Gigabite" , "Parasaurolophus",
"MonsterChef", "Hack_n_Slash", "Phong" , "Crebbit",
"Cheebus", "Notoroboto", "ilillillia" , "TonyBalogna",
"Mortal_Wombat", "Sh3llSh0ck", "Ryjakvik" , "ChiChiMomma",
"Segwyn", "Feg_Slough", "SeltzerMelon" , "LampLampLamp",
      "LambdaBetaCore", "Moorio", "chuggawugga" , "IcedOutLighthouse",
"CandyCheetoSpeedboat", "Terrordactyl4", "CheezioAudio" , "babyroyale",
"1337Beef", "REubenSangwitch", "VaasVase" , "FlanFanMan",
"DingoPelt", "Veerhoven2", "Mayor_Lazer" , "BugDragon3",
"NedsBed4", "Targarian99", "PeepsDodger" , "Tarnakian22",
"Beddamon4", "Stooperman", "Palipino" , "ElNachoGigante",
"PaquitoBuritto", "CalienteDaddy", "KomodoWagon3" , "Dojo_on_board",
"thats_a_panda", "Mad_Bob_40", "Weiss_Grip" , "itsthehops",
"trapororo", "emerald_lion_7", "queen_of_spades_8" , "abgn12",
"VelocityRaptor"};
	/// <summary>
	/// Uses the same seed source as GetBotCharacterLookInfo. Only the first three characters are
	/// used, so the room ID needs at least three.
	/// </summary>
	public static string GetRandomBotName(string iRoomID, int botIndex)
	{
		char[] seedCharArray;
		if (iRoomID == null)
		{
			seedCharArray = "wfeuhweuhfuwhqefoiuhwfwojheiwefihqewfo".ToCharArray();
			for (int i = 0; i < seedCharArray.Length; i++)
			{
				seedCharArray[i] = (char)(seedCharArray[i] + UnityEngine.Random.Range(0, 2));
			}
		}
		else
		{
			seedCharArray = iRoomID.ToCharArray();
		}

        // Bots step three places apart in the pool. With a seed of 300, bot 0 takes index 300 and
        // bot 2 takes index 306, each taken modulo the pool length.
        int seed = seedCharArray[0] + seedCharArray[1] + seedCharArray[2];
        return allBotNames[(seed + botIndex * 3) % allBotNames.Length];
	}
    /// <summary>
    /// Returns the first cloth in allClothIDs order whose defaultToCharacter matches, or
    /// ClothID.none when none matches. It relies on the cached array that GetAllClothIDs fills
    /// during InitAllCustomizationStates.
    /// </summary>
    public ClothID GetDefaultCloth(BaseCharacterID iBaseCharacterID)
    {
        ClothID result = ClothID.none;
        for (int i = 0; i < allClothIDs.Length; i++)
        {
            BaseCharacterID defaultCharacterID = allClothesInfo[allClothIDs[i]].defaultToCharacter;
            if (defaultCharacterID == iBaseCharacterID)
            {
                result = allClothIDs[i];
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// Only the first login fetches the purchased items; later player syncs leave the states as
    /// they are.
    /// </summary>
    private void PlayerModelSyncedHandler(bool iIsFirstLogin)
    {
        if (iIsFirstLogin)
        {
            SyncPurchasedCustomizations();
        }
    }
    private void NewAccountLoggedHandler()
    {
        ResetAllCharacterCustomizations();
    }
    /// <summary>
    /// Throws KeyNotFoundException for an ID that has no state entry, such as any mount ID outside
    /// the catalogue build.
    /// </summary>
    public CustomizationState GetCustomizationState(int iCustomizationID)
    {
        return allCustomizationStates[iCustomizationID];        
    }
    /// <summary>
    /// Counts are raised only for Purchased, so the sync handler clears them before calling this. A
    /// repeated ID in one reply would be counted twice.
    /// </summary>
    private void SetCustomizationStateByServer(int iCustomizationID, CustomizationState iCustomizationState)
    {
        allCustomizationStates[iCustomizationID] = iCustomizationState;
        if (iCustomizationState == CustomizationState.Purchased)
        {
            IncrementCustomizationCount(iCustomizationID);
        }
    }
    /// <summary>
    /// Raw counts include the items the sync itself marks purchased. Clothes subtract the base
    /// character count, so 6 clothes and 2 characters give 4. Face, head and trail subtract one,
    /// matching the none entry the sync marks purchased, and base characters are returned
    /// unchanged. A type with no entry gives 0.
    /// </summary>
    public int GetAllCustomizationCounts(CustomizationType iCustomizationType)
    {
        if (allCustomizationCounts.ContainsKey(iCustomizationType))
        {
            if (iCustomizationType == CustomizationType.Clothes)
            {
                // This branch reads the BaseCharacter count as well, and that entry exists once a
                // completed sync has marked its two characters purchased.
                return allCustomizationCounts[iCustomizationType] - allCustomizationCounts[CustomizationType.BaseCharacter];
            }
            else if (iCustomizationType == CustomizationType.BaseCharacter)
            {
                return allCustomizationCounts[iCustomizationType];
            }
            else
            {
                return allCustomizationCounts[iCustomizationType] - 1;
            }
        }
        else
        {
            return 0;
        }
    }
    private void IncrementCustomizationCount(int iCustomizationID)
    {
        // The counter for a type starts at 0 the first time that type is seen.
        CustomizationType customizationType = GetCustomizationType(iCustomizationID);
        if (!allCustomizationCounts.ContainsKey(customizationType))
        {
            allCustomizationCounts[customizationType] = 0;
        }
        allCustomizationCounts[customizationType]++;
    }
    /// <summary>
    /// Only a Locked item moves to InStore; an InStore or Purchased item keeps its state. The
    /// change delegate fires in every case.
    /// </summary>
    public void UnlockCustomization(int iCustomizationID)
    {
        if (allCustomizationStates[iCustomizationID] == CustomizationState.Locked)
        {
            allCustomizationStates[iCustomizationID] = CustomizationState.InStore;
        }
        if (customizationStateChangedDelegate != null)
        {
            customizationStateChangedDelegate(iCustomizationID);
        }
    }
    /// <summary>
    /// Applies a confirmed purchase locally. Buying a base character also starts a full purchase
    /// request for that character's default cloth, which goes through the same funds check and
    /// server call as a purchase the player starts.
    /// </summary>
    private void PurchaseCustomization(int iCustomizationID)
    {
        allCustomizationStates[iCustomizationID] = CustomizationState.Purchased;
        IncrementCustomizationCount(iCustomizationID);
        if (customizationStateChangedDelegate != null)
        {
            customizationStateChangedDelegate(iCustomizationID);
        }

        if (GetCustomizationType(iCustomizationID) == CustomizationType.BaseCharacter)
        {
            // The specific value of a character ID is its BaseCharacterID value; that value is
            // mapped to a cloth and then re-packed as a cloth ID.
            BaseCharacterID baseCharacter =(BaseCharacterID)GetSpecificCustomizationID(iCustomizationID);
            ClothID defaultCloth = GetDefaultCloth(baseCharacter);
            PurchaseCustomizationRequest(GetCustomizationID(defaultCloth));
        }
    }
    /// <summary>
    /// Picks the currency with IsCostInCoins and compares the price with the player's balance in
    /// that currency. When the balance is short, it opens the funding panel instead of sending
    /// anything. When the balance covers the price, it marks the item in flight, shows the busy
    /// spinner and sends the request.
    /// </summary>
    public void PurchaseCustomizationRequest(int iCustomizationID)
    {
        CustomizationInfo customInfo = GetCustomizationInfo(iCustomizationID);
        bool isCost_IsCoins = customInfo.IsCostInCoins();
        int cost = customInfo.costInCoins;
        if (!isCost_IsCoins)
        {
            cost = customInfo.costInDiamonds;
        }

        // A price equal to the balance counts as affordable.
        if ((isCost_IsCoins && cost > GameModel.instance.playerModel.coins) ||
            (!isCost_IsCoins && cost > GameModel.instance.playerModel.diamonds))
        {
            //not enough coins, should pop up IAP and transfer diamonds to coins
            int amountNumberToTransfer = customInfo.costInCoins - (int)GameModel.instance.playerModel.coins;
            if (!isCost_IsCoins)
            {
                amountNumberToTransfer = customInfo.costInDiamonds - (int)GameModel.instance.playerModel.diamonds;
            }
            // The shortfall goes to the panel, so a 500-coin item with 320 coins held asks for
            // 180. The packed ID is passed as a string note.
            MenuHandler.CreateFundingPanel(isCost_IsCoins, amountNumberToTransfer, IAPConvertType.Customization, iCustomizationID + string.Empty);

        }
        else
        {
            bool isTestingIAPValidateReceipt = false;
            
            if (GameModel.isTestMode && isTestingIAPValidateReceipt)
            {
                PurchaseCustomization(iCustomizationID);
                if (purchaseCustomizationResultDelegate != null)
                {
                    purchaseCustomizationResultDelegate(iCustomizationID, true);
                }
                return;
            }
            // A request for an item that is already in flight is dropped with a log line rather
            // than sent a second time.
            if (allPurchasingCustomizations.ContainsKey(iCustomizationID) && allPurchasingCustomizations[iCustomizationID])
            {
                Debug.Log("customizatoin is being purchased, don't try to purchase again");
            }
            else
            {
                allPurchasingCustomizations[iCustomizationID] = true;
                LoadingModel.instance.ShowBusySpin(string.Empty, false);
                // The packed ID is passed as the sender ID, and PurchaseFailedHandler casts it
                // back to int.
                WebModel.instance.PurchaseCustomization(iCustomizationID, new WebModel.ConnectionSuccessfulDelegate(PurchaseSuccessfulHandler), new WebModel.ConnectionFailedDelegate(PurchaseFailedHandler), iCustomizationID);
            }
        }
    }
    

    public void UpdateCustomizationStatesByObjective(ObjectiveID iObjectiveID)
    {
    }

    /// <summary>
    /// Rebuilds allCustomizationStates and allCustomizationIDs from the catalogue in a fixed type
    /// order: characters, clothes, face, head, trail. Each entry starts at
    /// defaultCustomizationState, and a later sync sets the real state. The local arrays shadow the
    /// cached fields, but the getters fill those fields as they run.
    /// </summary>
    private void InitAllCustomizationStates()
    {
        allCustomizationStates = new Dictionary<int, CustomizationState>();
        allCustomizationIDs = new List<int>();
        BaseCharacterID[] allBaseCharacterIDs = GetAllBaseCharacterIDs();
        for (int i = 0; i < allBaseCharacterIDs.Length; i++)
        {
            allCustomizationStates[GetCustomizationID(allBaseCharacterIDs[i])] = defaultCustomizationState;
            allCustomizationIDs.Add(GetCustomizationID(allBaseCharacterIDs[i]));
        }
        ClothID[] allClothIDs = GetAllClothIDs();
        for (int i = 0; i < allClothIDs.Length; i++)
        {
            allCustomizationStates[GetCustomizationID(allClothIDs[i])] = defaultCustomizationState;
            allCustomizationIDs.Add(GetCustomizationID(allClothIDs[i]));
        }
        FaceAccessoryID[] allFaceAccessoryIDs = GetAllFaceAccessoryIDs();
        for (int i = 0; i < allFaceAccessoryIDs.Length; i++)
        {
            allCustomizationStates[GetCustomizationID(allFaceAccessoryIDs[i])] = defaultCustomizationState;
            allCustomizationIDs.Add(GetCustomizationID(allFaceAccessoryIDs[i]));
        }
        HeadAccessoryID[] allHeadAccessoryIDs = GetAllHeadAccessoryIDs();
        for (int i = 0; i < allHeadAccessoryIDs.Length; i++)
        {
            allCustomizationStates[GetCustomizationID(allHeadAccessoryIDs[i])] = defaultCustomizationState;
            allCustomizationIDs.Add(GetCustomizationID(allHeadAccessoryIDs[i]));
        }
        TrailID[] allTrailIDs = GetAllTrailIDs();
        for (int i = 0; i < allTrailIDs.Length; i++)
        {
            allCustomizationStates[GetCustomizationID(allTrailIDs[i])] = defaultCustomizationState;
            allCustomizationIDs.Add(GetCustomizationID(allTrailIDs[i]));
        }
    }
    /// <summary>
    /// Built once from the dictionary keys and reused afterward; a call before
    /// LoadCustomizationInfo has run would cache an empty array for good. The same array instance
    /// is returned on every call, so writing into it changes the cache.
    /// </summary>
    public BaseCharacterID[] GetAllBaseCharacterIDs()
    {
        if (allBaseCharacterIDs == null)
        {            
            List<BaseCharacterID> allBaseCharacterIDList = new List<BaseCharacterID>();
            foreach (BaseCharacterID characterID in allBaseCharacterInfo.Keys)
            {
                allBaseCharacterIDList.Add(characterID);
            }
            allBaseCharacterIDs = allBaseCharacterIDList.ToArray();
        }
        return allBaseCharacterIDs;
    }
    /// <summary>
    /// Builds a new filtered array on every call, keeping only entries whose table flag was exactly
    /// "1".
    /// </summary>
    public BaseCharacterID[] GetAllBaseCharacterIDsForScrollList()
    {
        List<BaseCharacterID> allBaseCharacterIDList = new List<BaseCharacterID>();
        foreach (BaseCharacterID characterID in allBaseCharacterInfo.Keys)
        {
            if (allBaseCharacterInfo[characterID].showInScrollList)
                allBaseCharacterIDList.Add(characterID);
        }
        
        return allBaseCharacterIDList.ToArray();
    }
    /// <summary>
    /// Uses the same lazy, shared caching as GetAllBaseCharacterIDs.
    /// </summary>
    public ClothID[] GetAllClothIDs()
    {
        if (allClothIDs == null)
        {
            List<ClothID> allClothIDList = new List<ClothID>();
            foreach (ClothID clothID in allClothesInfo.Keys)
            {
                allClothIDList.Add(clothID);
            }
            allClothIDs = allClothIDList.ToArray();
        }
        
        return allClothIDs;
    }

    public ClothID[] GetAllClothIDsForScrollList()
    {
        List<ClothID> allClothIDList = new List<ClothID>();
        foreach (ClothID clothID in allClothesInfo.Keys)
        {
            if (allClothesInfo[clothID].showInScrollList)
                allClothIDList.Add(clothID);
        }

        return allClothIDList.ToArray();
    }

    /// <summary>
    /// Uses the same lazy, shared caching as GetAllBaseCharacterIDs.
    /// </summary>
    public FaceAccessoryID[] GetAllFaceAccessoryIDs()
    {
        if (allFaceAccessoryIDs == null)
        {
            List<FaceAccessoryID> allFaceAccessoryIDList = new List<FaceAccessoryID>();
            foreach (FaceAccessoryID faceAccessoryID in allFaceAccessoryInfo.Keys)
            {
                allFaceAccessoryIDList.Add(faceAccessoryID);
            }
            allFaceAccessoryIDs = allFaceAccessoryIDList.ToArray();
        }
        return allFaceAccessoryIDs;
    }
    public FaceAccessoryID[] GetAllFaceAccessoryIDsForScrollList()
    {
        List<FaceAccessoryID> allFaceAccessoryIDList = new List<FaceAccessoryID>();
        foreach (FaceAccessoryID faceAccessoryID in allFaceAccessoryInfo.Keys)
        {
            if (allFaceAccessoryInfo[faceAccessoryID].showInScrollList)
                allFaceAccessoryIDList.Add(faceAccessoryID);
        }
        return allFaceAccessoryIDList.ToArray();
    }

    /// <summary>
    /// Uses the same lazy, shared caching as GetAllBaseCharacterIDs.
    /// </summary>
    public HeadAccessoryID[] GetAllHeadAccessoryIDs()
    {
        if (allHeadAccessoryIDs == null)
        {
            List<HeadAccessoryID> allHeadAccessoryIDList = new List<HeadAccessoryID>();
            foreach (HeadAccessoryID headAccessoryID in allHeadAccessoryInfo.Keys)
            {
                allHeadAccessoryIDList.Add(headAccessoryID);
            }
            allHeadAccessoryIDs = allHeadAccessoryIDList.ToArray();
        }
        return allHeadAccessoryIDs;
    }
    public HeadAccessoryID[] GetAllHeadAccessoryIDsForScrollList()
    {
        List<HeadAccessoryID> allHeadAccessoryIDList = new List<HeadAccessoryID>();
        foreach (HeadAccessoryID headAccessoryID in allHeadAccessoryInfo.Keys)
        {
            if (allHeadAccessoryInfo[headAccessoryID].showInScrollList)
                allHeadAccessoryIDList.Add(headAccessoryID);
        }
        
        return allHeadAccessoryIDList.ToArray();
    }

    /// <summary>
    /// Uses the same lazy, shared caching as GetAllBaseCharacterIDs.
    /// </summary>
    public TrailID[] GetAllTrailIDs()
    {
        if (allTrailIDs == null)
        {
            List<TrailID> allTrailIDList = new List<TrailID>();
            foreach (TrailID trailID in allTrailInfo.Keys)
            {
                allTrailIDList.Add(trailID);
            }
            allTrailIDs = allTrailIDList.ToArray();
        }
        return allTrailIDs;
    }

    public TrailID[] GetAllTrailIDsForScrollList()
    {
        List<TrailID> allTrailIDList = new List<TrailID>();
        foreach (TrailID trailID in allTrailInfo.Keys)
        {
            if (allTrailInfo[trailID].showInScrollList)
                allTrailIDList.Add(trailID);
        }
        
        return allTrailIDList.ToArray();
    }
    



    public string GetCustomizationName(int iCustomizationID)
    {
        // Indexes the names array by the language option's int value, so the table's translation
        // columns must follow the language enum's order.
        return GetCustomizationInfo(iCustomizationID).name[(int)GameModel.instance.playerModel.optionLanguage];
    }
    public int GetCustomizationUnlockCost(int iCustomizationID)
    {
        return GetCustomizationInfo(iCustomizationID).costToUnlock;
    }
    public string GetCustomizationUnlockRequirementText(int iCustomizationID)
    {
        return GetCustomizationInfo(iCustomizationID).GetUnlockRequirementText();
    }
    /// <summary>
    /// Returns the larger of the two prices, so 0 coins and 50 diamonds gives 50. It does not
    /// report the currency; GetCustomizationIsCostInCoins does that.
    /// </summary>
    public int GetCustomizationCost(int iCustomizationID)
    {
        int costInCoins = GetCustomizationInfo(iCustomizationID).costInCoins;
        int costInDiamonds = GetCustomizationInfo(iCustomizationID).costInDiamonds;
        if (costInCoins >= costInDiamonds)
        {
            return costInCoins;
        }
        else
        {
            return costInDiamonds;
        }
    }
    public bool GetCustomizationIsCostInCoins(int iCustomizationID)
    {
        return GetCustomizationInfo(iCustomizationID).IsCostInCoins();
    }
    /// <summary>
    /// Splits the packed ID and looks it up in the dictionary for its type. Mounts and unknown
    /// types give null, and a known type whose value was never loaded throws KeyNotFoundException.
    /// </summary>
    public CustomizationInfo GetCustomizationInfo(int iCustomizationID)
    {
        CustomizationType customizationType = GetCustomizationType(iCustomizationID);
        int specificCustomizationID = GetSpecificCustomizationID(iCustomizationID);
        if (customizationType == CustomizationType.BaseCharacter)
        {
            return allBaseCharacterInfo[(BaseCharacterID)specificCustomizationID];
        }
        else if (customizationType == CustomizationType.Clothes)
        {
            return allClothesInfo[(ClothID)specificCustomizationID];
        }
        else if (customizationType == CustomizationType.FaceAccessory)
        {
            return allFaceAccessoryInfo[(FaceAccessoryID)specificCustomizationID];
        }
        else if (customizationType == CustomizationType.HeadAccessory)
        {
            return allHeadAccessoryInfo[(HeadAccessoryID)specificCustomizationID];
        }
        else if (customizationType == CustomizationType.Mount)
        {
            return null;
        }
        else if (customizationType == CustomizationType.Trail)
        {
            return allTrailInfo[(TrailID)specificCustomizationID];
        }
        else
        {
            return null;
        }
    }
    public BaseCharacterID GetRandomBaseCharacterID()
    {
        BaseCharacterID[] allIDs = GetAllBaseCharacterIDs();
        // Random.Range with int bounds excludes the maximum, so the index stays inside the array.
        // An empty array makes the lookup throw.
        return allIDs[Random.Range(0, allIDs.Length)];
    }
    public ClothID GetRandomClothID()
    {
        ClothID[] allIDs = GetAllClothIDs();
        return allIDs[Random.Range(0, allIDs.Length)];
    }
    public FaceAccessoryID GetRandomFaceAccessoryID()
    {
        FaceAccessoryID[] allIDs = GetAllFaceAccessoryIDs();
        return allIDs[UnityEngine.Random.Range(0, allIDs.Length)];
    }
    public HeadAccessoryID GetRandomHeadAccessoryID()
    {
        HeadAccessoryID[] allIDs = GetAllHeadAccessoryIDs();
        return allIDs[UnityEngine.Random.Range(0, allIDs.Length)];
    }
    public TrailID GetRandomTrailID()
    {
        TrailID[] allIDs = GetAllTrailIDs();
        return allIDs[UnityEngine.Random.Range(0, allIDs.Length)];
    }
    /// <summary>
    /// Reads the table from Resources and splits it into rows. Column 0 names the CustomizationType
    /// and column 1 the item's enum name. Column 2 holds the default-language name and column 3 the
    /// owning base character (used for clothes only). Columns 4, 5, 7, 8 and 9 are integers passed
    /// to the info constructor, column 10 is the scroll-list flag, and columns from 11 on hold the
    /// other translations.
    /// </summary>
    private void LoadCustomizationInfo()
    {
        string pathAndName = "Documents/CustomizationInfo";
        TextAsset itemInfoText = (TextAsset)Resources.Load(pathAndName, typeof(TextAsset));
        if (itemInfoText == null) Debug.LogError("Can't load CustomizationInfo.txt");
        string allText = itemInfoText.text;
        // Each field used is trimmed first, which also removes any '\r' left at a row end by
        // splitting on '\n' alone.
        string[] allRows = allText.Split('\n');
        // Starting at 1 skips the first row. Blank rows and rows whose first field is empty or the
        // header word are skipped below.
        for (int i = 1; i < allRows.Length; i++)
        {
            string aRow = allRows[i];
            if (aRow.Trim() == string.Empty)
                continue;
            string[] allValues = GHTool.ParseRow(aRow);
            if (allValues[0].Trim() == "CustomizationType" || allValues[0].Trim() == string.Empty)
                continue;
            //first value is customization type
            string typeString = allValues[0].Trim();
            // Rows with a type or item name outside the enums are logged and skipped. int.Parse
            // further down throws on a non-numeric number column.
            object customCustomizationTypeAsEnum = GetEnum(typeof(CustomizationType), typeString);
            if (customCustomizationTypeAsEnum == null)
            {
                Debug.LogWarning(typeString + " is not found in GHConst.CustomizationType");
                continue;
            }
            CustomizationType customizationType = (CustomizationType)(int)customCustomizationTypeAsEnum;
            
            // Any value other than exactly "1" hides the item from the scroll-list getters.
            string showInScrollListString = allValues[10];
            
            bool showInScrollListBool = false;
            if (showInScrollListString == "1")
            {
                showInScrollListBool = true;
            }

            if (customizationType == CustomizationType.BaseCharacter)
            {
                string baseCharacterIDString = allValues[1].Trim();
                //second value is characterID
                customCustomizationTypeAsEnum = GetEnum(typeof(BaseCharacterID), baseCharacterIDString);
                if (customCustomizationTypeAsEnum == null)
                {
                    Debug.LogWarning(baseCharacterIDString + " is not found in GHConst.BaseCharacterID");
                    continue;
                }
                BaseCharacterID newBaseCharacterID = (BaseCharacterID)(int)customCustomizationTypeAsEnum;

                //2 ~ 18 name and language translation
                string[] names = new string[GHConst.LANGUAGE_COUNT];
                names[0] = allValues[2].Trim();
                for (int nameIndex = 1; nameIndex < GHConst.LANGUAGE_COUNT; nameIndex++)
                {
                    names[nameIndex] = allValues[11 + nameIndex - 1].Trim();
                }

                // The first row for an ID wins; a later duplicate row is ignored without a
                // warning.
                if (!allBaseCharacterInfo.ContainsKey(newBaseCharacterID))
                {
                    BaseCharacterInfo newBaseCharacterInfo = 
                        new BaseCharacterInfo(GetCustomizationID(newBaseCharacterID),
                        names, int.Parse(allValues[4].Trim()),
                                              int.Parse(allValues[5].Trim()),
                                              int.Parse(allValues[7].Trim()),
                                              int.Parse(allValues[8].Trim()),
                                              int.Parse(allValues[9].Trim()));
                    newBaseCharacterInfo.showInScrollList = showInScrollListBool;
                    allBaseCharacterInfo.Add(newBaseCharacterID, newBaseCharacterInfo);
                }
            }
            else if (customizationType == CustomizationType.Clothes)
            {
                string classIDString = allValues[1].Trim();
                
                customCustomizationTypeAsEnum = GetEnum(typeof(ClothID), classIDString);
                if (customCustomizationTypeAsEnum == null)
                {
                    Debug.LogWarning(classIDString + " is not found in GHConst.ClothID");
                    continue;
                }
                ClothID newClothID = (ClothID)(int)customCustomizationTypeAsEnum;
                
                //2 ~ 18 name and language translation
                string[] names = new string[GHConst.LANGUAGE_COUNT];
                names[0] = allValues[2].Trim();
                for (int nameIndex = 1; nameIndex < GHConst.LANGUAGE_COUNT; nameIndex++)
                {
                    names[nameIndex] = allValues[11 + nameIndex - 1].Trim();
                }
                if (!allClothesInfo.ContainsKey(newClothID))
                {
                    // An empty column 3 leaves the cloth owned by no character. A non-empty one
                    // names the BaseCharacterID that GetDefaultCloth matches on.
                    string defaultToBaseCharacterString = allValues[3].Trim();
                    BaseCharacterID defaultToBaseCharacterID = BaseCharacterID.none;
                    if (defaultToBaseCharacterString != string.Empty)
                    {
                        defaultToBaseCharacterID = 
                            (BaseCharacterID)(int)GHTool.GetEnum(typeof(BaseCharacterID), defaultToBaseCharacterString);
                    }

                    ClothesInfo newClothesInfo = 
                        new ClothesInfo(GetCustomizationID(newClothID),
                        names, int.Parse(allValues[4].Trim()),
                                              int.Parse(allValues[5].Trim()),
                                              defaultToBaseCharacterID,
                                              int.Parse(allValues[7].Trim()),
                                              int.Parse(allValues[8].Trim()),
                                              int.Parse(allValues[9].Trim()));
                    newClothesInfo.showInScrollList = showInScrollListBool;
                    allClothesInfo.Add(newClothID, newClothesInfo);
                }
            }
            else if (customizationType == CustomizationType.FaceAccessory)
            {
                string faceAccessoryString = allValues[1].Trim();
                
                // second is faceAccessory ID
                customCustomizationTypeAsEnum = GetEnum(typeof(FaceAccessoryID), faceAccessoryString);
                if (customCustomizationTypeAsEnum == null)
                {
                    Debug.LogWarning(faceAccessoryString + " is not found in GHConst.FaceAccessoryID");
                    continue;
                }
                FaceAccessoryID newFaceAccessoryID = (FaceAccessoryID)(int)customCustomizationTypeAsEnum;
                //2 ~ 18 name and language translation
                string[] names = new string[GHConst.LANGUAGE_COUNT];
                names[0] = allValues[2].Trim();
                for (int nameIndex = 1; nameIndex < GHConst.LANGUAGE_COUNT; nameIndex++)
                {
                    names[nameIndex] = allValues[11 + nameIndex - 1].Trim();
                }
                if (!allFaceAccessoryInfo.ContainsKey(newFaceAccessoryID))
                {
                    FaceAccessoryInfo newFaceAccessoryInfo = 
                        new FaceAccessoryInfo(GetCustomizationID(newFaceAccessoryID),
                        names, int.Parse(allValues[4].Trim()),
                        int.Parse(allValues[5].Trim()),
                        int.Parse(allValues[7].Trim()),
                        int.Parse(allValues[8].Trim()),
                        int.Parse(allValues[9].Trim()));
                    newFaceAccessoryInfo.showInScrollList = showInScrollListBool;
                    allFaceAccessoryInfo.Add(newFaceAccessoryID, newFaceAccessoryInfo);
                }
            }
            else if (customizationType == CustomizationType.HeadAccessory)
            {
                string hatString = allValues[1].Trim();
                
                
                // second is headAccessory ID
                customCustomizationTypeAsEnum = GetEnum(typeof(HeadAccessoryID), hatString);
                if (customCustomizationTypeAsEnum == null)
                {
                    Debug.LogWarning(hatString + " is not found in GHConst.FaceAccessoryID");
                    continue;
                }
                HeadAccessoryID newHeadAccessoryID = (HeadAccessoryID)(int)customCustomizationTypeAsEnum;
                //2 ~ 18 name and language translation
                string[] names = new string[GHConst.LANGUAGE_COUNT];
                names[0] = allValues[2].Trim();
                for (int nameIndex = 1; nameIndex < GHConst.LANGUAGE_COUNT; nameIndex++)
                {
                    names[nameIndex] = allValues[11 + nameIndex - 1].Trim();
                }
                if (!allHeadAccessoryInfo.ContainsKey(newHeadAccessoryID))
                {
                    HeadAccessoryInfo newHeadAccessoryInfo = 
                        new HeadAccessoryInfo(GetCustomizationID(newHeadAccessoryID),
                        names, int.Parse(allValues[4].Trim()),
                        int.Parse(allValues[5].Trim()),
                        int.Parse(allValues[7].Trim()),
                        int.Parse(allValues[8].Trim()),
                        int.Parse(allValues[9].Trim()));
                    newHeadAccessoryInfo.showInScrollList = showInScrollListBool;
                    allHeadAccessoryInfo.Add(newHeadAccessoryID, newHeadAccessoryInfo);
                }
            }
            
            else if (customizationType == CustomizationType.Mount)
            {
                // Mount rows are skipped, so mounts get no catalogue entry here, and
                // GetCustomizationInfo returns null for them.
                continue;
            }
            else if (customizationType == CustomizationType.Trail)
            {
                string trailString = allValues[1].Trim();
                                
                //second is trailID ID
                customCustomizationTypeAsEnum = GetEnum(typeof(TrailID), trailString);
                if (customCustomizationTypeAsEnum == null)
                {
                    Debug.LogWarning(trailString + " is not found in GHConst.TrailID");
                    continue;
                }
                TrailID newTrailID = (TrailID)(int)customCustomizationTypeAsEnum;
                //2 ~ 18 name and language translation
                string[] names = new string[GHConst.LANGUAGE_COUNT];
                names[0] = allValues[2].Trim();
                for (int nameIndex = 1; nameIndex < GHConst.LANGUAGE_COUNT; nameIndex++)
                {
                    names[nameIndex] = allValues[11 + nameIndex - 1].Trim();
                }
                if (!allTrailInfo.ContainsKey(newTrailID))
                {
                    TrailInfo newtrailInfo =
                        new TrailInfo(GetCustomizationID(newTrailID),
                        names, int.Parse(allValues[4].Trim()),
                        int.Parse(allValues[5].Trim()),
                        int.Parse(allValues[7].Trim()),
                        int.Parse(allValues[8].Trim()),
                        int.Parse(allValues[9].Trim()));
                    newtrailInfo.showInScrollList = showInScrollListBool;
                    allTrailInfo.Add(newTrailID, newtrailInfo);
                }
            }
        }
    }
    /// <summary>
    /// Enum.IsDefined with a string matches a member name exactly and case-sensitively. Numeric
    /// text or different casing therefore gives null instead of the exception Enum.Parse would
    /// throw. Callers unbox the result with (int), which needs an enum whose underlying type is
    /// int.
    /// </summary>
    public object GetEnum(System.Type enumType, string value1)
    {
        if (System.Enum.IsDefined(enumType, value1))
        {
            return System.Enum.Parse(enumType, value1);
        }
        else
        {
            return null;
        }
    }
    public static int GetCustomizationID(BaseCharacterID iBaseCharacterID)
    {
        // A character value of 3 with a type value t gives 300 + t. The other overloads follow the
        // same formula with their own type.
        return CustomizationModel.CUSTOMIZATION_MULTIPLIER * (int)iBaseCharacterID + (int)CustomizationType.BaseCharacter;
    }
    public static int GetCustomizationID(ClothID iClothID)
    {
        return CustomizationModel.CUSTOMIZATION_MULTIPLIER * (int)iClothID + (int)CustomizationType.Clothes;
    }
    public static int GetCustomizationID(HeadAccessoryID iHeadAccessoryID)
    {
        return CustomizationModel.CUSTOMIZATION_MULTIPLIER * (int)iHeadAccessoryID + (int)CustomizationType.HeadAccessory;
    }
    public static int GetCustomizationID(FaceAccessoryID iFaceAccessoryID)
    {
        return CustomizationModel.CUSTOMIZATION_MULTIPLIER * (int)iFaceAccessoryID + (int)CustomizationType.FaceAccessory;
    }
    public static int GetCustomizationID(TrailID iTrailID)
    {
        return CustomizationModel.CUSTOMIZATION_MULTIPLIER * (int)iTrailID + (int)CustomizationType.Trail;
    }
    public static int GetCustomizationID(MountID iMountID)
    {
        return CustomizationModel.CUSTOMIZATION_MULTIPLIER * (int)iMountID + (int)CustomizationType.Mount;
    }
    /// <summary>
    /// Dispatches to the typed overload; an unknown type returns 0.
    /// </summary>
    public static int GetCustomizationID(CustomizationType iCustomizationType, int iSpecificID)
    {
        int result = 0;
        if (iCustomizationType == CustomizationType.BaseCharacter)
        {
            result = GetCustomizationID((BaseCharacterID)iSpecificID);
        }
        else if (iCustomizationType == CustomizationType.Clothes)
        {
            result = GetCustomizationID((ClothID)iSpecificID);
        }
        else if (iCustomizationType == CustomizationType.FaceAccessory)
        {
            result = GetCustomizationID((FaceAccessoryID)iSpecificID);
        }
        else if (iCustomizationType == CustomizationType.HeadAccessory)
        {
            result = GetCustomizationID((HeadAccessoryID)iSpecificID);
        }
        else if (iCustomizationType == CustomizationType.Mount)
        {
            result = GetCustomizationID((MountID)iSpecificID);
        }
        else if (iCustomizationType == CustomizationType.Trail)
        {
            result = GetCustomizationID((TrailID)iSpecificID);
        }
        return result;
    }
    public static CustomizationType GetCustomizationType(int iCustomizationID)
    {
        // Remainder by 100: for 702 this gives type value 2.
        return (CustomizationType)(iCustomizationID % CUSTOMIZATION_MULTIPLIER);
    }
    public static string GetCustomizationTypeName(int iCustomizationID)
    {
        CustomizationType type = GetCustomizationType(iCustomizationID);
        return type.ToString();
    }
    public static int GetSpecificCustomizationID(int iCustomizationID)
    {
        // Integer division by 100: 702 gives specific value 7.
        return iCustomizationID / CUSTOMIZATION_MULTIPLIER;
    }
    /// <summary>
    /// Any packed ID whose specific value is 0 reads as "none", whatever its type. An unknown type
    /// with a non-zero value gives an empty string.
    /// </summary>
    public static string GetCustomizationEnumName(int iCustomizationID)
    {
        string result = string.Empty;
        CustomizationType customizationType = GetCustomizationType(iCustomizationID);
        if (customizationType == CustomizationType.BaseCharacter)
        {
            result = ((BaseCharacterID)GetSpecificCustomizationID(iCustomizationID)).ToString();
        }
        else if (customizationType == CustomizationType.Clothes)
        {
            result = ((ClothID)GetSpecificCustomizationID(iCustomizationID)).ToString();
        }
        else if (customizationType == CustomizationType.FaceAccessory)
        {
            result = ((FaceAccessoryID)GetSpecificCustomizationID(iCustomizationID)).ToString();
        }
        else if (customizationType == CustomizationType.HeadAccessory)
        {
            result = ((HeadAccessoryID)GetSpecificCustomizationID(iCustomizationID)).ToString();
        }
        else if (customizationType == CustomizationType.Mount)
        {
            result = ((MountID)GetSpecificCustomizationID(iCustomizationID)).ToString();
        }
        else if (customizationType == CustomizationType.Trail)
        {
            result = ((TrailID)GetSpecificCustomizationID(iCustomizationID)).ToString();
        }
        if (GetSpecificCustomizationID(iCustomizationID) == 0) result = "none";
        return result;
    }
    public void SyncPurchasedCustomizations()
    {
        // Without an auth token nothing is requested and no handler runs, so states keep whatever
        // LoadSavedData set.
        if (GameModel.instance.playerModel.auth_Token == null || GameModel.instance.playerModel.auth_Token == string.Empty)
        {
            return;
        }
        WebModel.instance.GetPurchasedCustomizations(new WebModel.ConnectionSuccessfulDelegate(GetAllCustomizationsCompletedHandler), new WebModel.ConnectionFailedDelegate(GetAllCustomizationsFailedHandler));
    }



    public void SaveCurrentPlayerLookInfoToServer()
    {
        // Sends the current character's look; both handlers only log the outcome.
        WebModel.instance.SaveCurrentPlayerLookInfoToServer(GetCurrentCharacterLookInfo(), new WebModel.ConnectionSuccessfulDelegate(SaveCurrentPlayerLookInfoToServerSuccessfulHandler), new WebModel.ConnectionFailedDelegate(SaveCurrentPlayerLookInfoToServerFailedHandler));
    }
    private void SaveCurrentPlayerLookInfoToServerSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        Debug.Log("SaveCurrentPlayerLookInfoToServer Request Finished:" + Json.Serialize(iResult));

    }
    private void SaveCurrentPlayerLookInfoToServerFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        Debug.LogError("GH: PurchaseFailedHandler:(" + iErrorCode + ")" + iErrorMessage);
    }



    /// <summary>
    /// Clears the in-flight flag for the ID the server returns, applies the purchase and notifies
    /// listeners. It then overwrites both balances with the server's totals instead of subtracting
    /// the price locally.
    /// </summary>
    private void PurchaseSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
    {

        LoadingModel.instance.StopBusySpin();
        Debug.Log("Customization Purchase Request Finished:" + Json.Serialize(iResult));
        int customizationID = WebModel.GetIntFromResponseData(GHConst.field_customization_id, iResult);
        int coins = WebModel.GetIntFromResponseData(GHConst.field_coins, iResult);
        int diamonds = WebModel.GetIntFromResponseData(GHConst.field_diamonds, iResult);

        allPurchasingCustomizations[customizationID] = false;
        Debug.Log("Customization Purchased Successfully: " + customizationID);
        PurchaseCustomization(customizationID);
        if (purchaseCustomizationResultDelegate != null)
        {
            purchaseCustomizationResultDelegate(customizationID, true);
        }
        // Balances are set only after the purchase is applied, so listeners of the purchase
        // delegate still see the old amounts.
        GameModel.instance.playerModel.UpdateCoinsByServer(coins);
        GameModel.instance.playerModel.UpdateDiamondsByServer(diamonds);
    }
    /// <summary>
    /// iSenderID carries the packed ID sent with the request. Clearing its flag allows a retry, and
    /// the item's state is left unchanged.
    /// </summary>
    private void PurchaseFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        int customizationID = (int)iSenderID;
        Debug.LogError("GH: PurchaseFailedHandler:(" + iErrorCode + ")" + iErrorMessage + ". cust id:" + customizationID);

        allPurchasingCustomizations[customizationID] = false;
        if (purchaseCustomizationResultDelegate != null)
        {
            purchaseCustomizationResultDelegate(customizationID, false);
        }
    }
    /// <summary>
    /// Returns true when the chosen balance covers the cost. Otherwise it opens the funding panel
    /// for the deficit and returns false; for example, a cost of 40 diamonds with 25 held gives a
    /// deficit of 15.
    /// </summary>
    public static bool CheckIfHaveEnoughToPurchase(bool iIsCoins, int iCost, IAPConvertType iIAPConvertType, string iIAPConvertTypeNote)
    {
        bool haveEnough = true;
        int deficit = 0;
        if (iIsCoins)
        {
            if (iCost > GameModel.instance.playerModel.coins)
            {
                //not enough coins
                deficit = iCost - (int)GameModel.instance.playerModel.coins;
                haveEnough = false;
            }
        }
        else
        {
            if (iCost > GameModel.instance.playerModel.diamonds)
            {
                //not enough diamonds
                deficit = iCost - (int)GameModel.instance.playerModel.diamonds;
                haveEnough = false;
            }
        }

        if (!haveEnough)
        {
            MenuHandler.CreateFundingPanel(iIsCoins, deficit, iIAPConvertType, iIAPConvertTypeNote);
        }

        return haveEnough;
    }
    /// <summary>
    /// Buys a locked item directly for its unlock cost, always paid in diamonds. When diamonds are
    /// short, the funding panel gets the LockedCustomization type and the ID as its note.
    /// </summary>
    public void QuickPurchaseCustomization(int iCustomizationID)
    {
        if (CheckIfHaveEnoughToPurchase(false, GetCustomizationUnlockCost(iCustomizationID), IAPConvertType.LockedCustomization, iCustomizationID + string.Empty))
        {
            LoadingModel.instance.ShowBusySpin(string.Empty, false);
            WebModel.instance.QuickPurchaseCustomization(iCustomizationID, new WebModel.ConnectionSuccessfulDelegate(QuickPurchaseSuccessfulHandler), new WebModel.ConnectionFailedDelegate(QuickPurchaseFailedHandler));
        }
    }
    /// <summary>
    /// Updates only diamonds, since this path is paid in diamonds, and closes the locked-item panel
    /// once the purchase is applied.
    /// </summary>
    private void QuickPurchaseSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        Debug.Log("Customization Purchase Request Finished:" + Json.Serialize(iResult));
        int customizationID = WebModel.GetIntFromResponseData(GHConst.field_customization_id, iResult);
        int diamonds = WebModel.GetIntFromResponseData(GHConst.field_diamonds, iResult);

        allPurchasingCustomizations[customizationID] = false;
        Debug.Log("Customization Purchased Successfully: " + customizationID);
        PurchaseCustomization(customizationID);

        if (purchaseCustomizationResultDelegate != null)
        {
            purchaseCustomizationResultDelegate(customizationID, true);
        }
        GameModel.instance.playerModel.UpdateDiamondsByServer(diamonds);

        MenuHandler.instance.mainMenu.customizationPanel.HideLockedItemPanel(true);
    }
    /// <summary>
    /// Mirrors PurchaseFailedHandler: it casts iSenderID to the packed ID, clears its flag and
    /// reports failure.
    /// </summary>
    private void QuickPurchaseFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        int customizationID = (int)iSenderID;
        Debug.LogError("GH: PurchaseFailedHandler:(" + iErrorCode + ")" + iErrorMessage + ". cust id:" + customizationID);

        allPurchasingCustomizations[customizationID] = false;
        if (purchaseCustomizationResultDelegate != null)
        {
            purchaseCustomizationResultDelegate(customizationID, false);
        }
    }
    /// <summary>
    /// Reloads the save file, which rebuilds every state and look, then sets each item to Locked or
    /// InStore from its catalogue lock rule. The server's purchased list then overrides those
    /// states, and the counts are rebuilt from zero. A fixed set of default items is always marked
    /// purchased, and listeners are told the sync finished.
    /// </summary>
    private void GetAllCustomizationsCompletedHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        LoadSavedData(GameModel.instance.GetCurrentSaveFile());
        // Keys are copied first because writing to a dictionary while enumerating its Keys
        // invalidates the enumerator and throws.
        List<int> allCustomizationIDs = new List<int>();
        foreach (int customizationID in allCustomizationStates.Keys)
        {
            allCustomizationIDs.Add(customizationID);
        }
        for (int i = 0; i < allCustomizationIDs.Count; i++)
        {
            // Right after the rebuild, every key comes from the catalogue and none is a mount, so
            // GetCustomizationInfo returns an entry for each one.
            allCustomizationStates[allCustomizationIDs[i]] = (GetCustomizationInfo(allCustomizationIDs[i]).IsLocked() ? CustomizationState.Locked : CustomizationState.InStore); 
        }

        if (iResult.ContainsKey(GHConst.field_purchased_customizations))
        {
            // Counts are cleared only when the list is present, so a failed reply keeps the
            // previous totals.
            allCustomizationCounts.Clear();
            List<object> allPurchasedCustomizations =
                iResult[GHConst.field_purchased_customizations] as List<object>;
            for (int i = 0; i < allPurchasedCustomizations.Count; i++)
            {
                // The ID is turned into text and parsed, so whatever numeric type the JSON parser
                // boxed converts to int. A non-numeric value throws.
                int customizationID = int.Parse((allPurchasedCustomizations[i] as Dictionary<string, object>)["customization_id"] + string.Empty);
                SetCustomizationStateByServer(customizationID, CustomizationState.Purchased);
            }
            // The none entries of cloth, face, head and trail, plus the Dust and Macie characters,
            // count as owned whatever the server lists. These entries are what
            // GetAllCustomizationCounts subtracts back out.
            SetCustomizationStateByServer(GetCustomizationID(ClothID.none), CustomizationState.Purchased);
            SetCustomizationStateByServer(GetCustomizationID(FaceAccessoryID.none), CustomizationState.Purchased);
            SetCustomizationStateByServer(GetCustomizationID(HeadAccessoryID.none), CustomizationState.Purchased);
            SetCustomizationStateByServer(GetCustomizationID(TrailID.none), CustomizationState.Purchased);
            SetCustomizationStateByServer(GetCustomizationID(BaseCharacterID.Dust), CustomizationState.Purchased);
            SetCustomizationStateByServer(GetCustomizationID(BaseCharacterID.Macie), CustomizationState.Purchased);

            if (customizationStateSyncedDelegate != null)
            {
                customizationStateSyncedDelegate();
            }
        }
        else
        {
            // When the list is missing, states stay at their lock-based values and the synced
            // delegate does not fire.
            Debug.LogError("Error getting purchased customizations!");
        }
    }

    /// <summary>
    /// Only a level-up can unlock anything. Every item still Locked that nothing locks any more
    /// unlocks, so a jump of several levels unlocks every threshold it passes.
    /// </summary>
    private void PlayerLevelUpdateHandler(float iCurrentAmount, float iAmountToBeAdded, bool iHasLevelUp, int iNewLevel, int iTotalXPRequired, int iDiamondsToLevel)
    {
        if (!iHasLevelUp) return;

        // Keys are copied because UnlockCustomization writes to the dictionary during the loop.
        List<int> allCustomizationIDs = new List<int>();
        foreach (int customizationID in allCustomizationStates.Keys)
        {
            allCustomizationIDs.Add(customizationID);
        }

        for (int i = 0; i < allCustomizationIDs.Count; i++)
        {
            // IsLocked is evaluated again against the current level; items already InStore or
            // Purchased are skipped.
            if (GetCustomizationState(allCustomizationIDs[i]) == CustomizationState.Locked && 
                !GetCustomizationInfo(allCustomizationIDs[i]).IsLocked())
            {
                UnlockCustomization(allCustomizationIDs[i]);
            }
        }
    }
    /// <summary>
    /// Unlocks only items whose objective lock held at one fewer completed objective but no longer
    /// holds at the new count, so each item unlocks on the increment that crosses its threshold.
    /// For example, a rule true at 4 and false at 5 unlocks when the count becomes 5. The current
    /// state is not checked first, and UnlockCustomization leaves non-Locked items as they are.
    /// </summary>
    private void PlayerObjectiveCountUpdateHandler(ObjectiveID iObjectiveID, int iNewAmountObjectivesCompleted)
    {
        List<int> allCustomizationIDs = new List<int>();
        foreach (int customizationID in allCustomizationStates.Keys)
        {
            allCustomizationIDs.Add(customizationID);
        }

        for (int i = 0; i < allCustomizationIDs.Count; i++)
        {
            if (GetCustomizationInfo(allCustomizationIDs[i]).IsLockedByObjectives(iNewAmountObjectivesCompleted - 1) && 
                !GetCustomizationInfo(allCustomizationIDs[i]).IsLockedByObjectives(iNewAmountObjectivesCompleted))
            {
                UnlockCustomization(allCustomizationIDs[i]);
            }
        }
    }
    /// <summary>
    /// Walks a copy of the keys and calls UnlockCustomization on each Locked item whose info
    /// reports IsLockedByObjectives() as true. It logs each Locked item it finds and each one it
    /// unlocks.
    /// </summary>
    public void ReCheckLockedByObjectiveCustomizations()
    {
        List<int> allCustomizationIDs = new List<int>(allCustomizationStates.Keys);
        foreach (int customizationID in allCustomizationIDs)
        {
            CustomizationState lockState = GetCustomizationState(customizationID);
            if (lockState == CustomizationState.Locked)
            {
                Debug.LogError("found " + GetCustomizationInfo(customizationID).name + " locked!");
                if (GetCustomizationInfo(customizationID).IsLockedByObjectives())
                {
                    Debug.LogError("unlocking: " + GetCustomizationInfo(customizationID).name);
                    UnlockCustomization(customizationID);
                }
            }
        }
    }

    /// <summary>
    /// Logs the error code and shows the reconnect panel; states and counts are left as they were.
    /// </summary>
    private void GetAllCustomizationsFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        Debug.LogError("Sync Customization State failed:" + iErrorCode);
        LoadingModel.instance.ShowReconnectPanel();
    }
}
