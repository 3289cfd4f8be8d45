/*
 * Holds one player's account, currency, XP, level, league and daily objective state on the client,
 * and keeps it in step with the server through WebModel requests whose success and failure
 * handlers write the server's values back into it. A static level table is parsed once from a text
 * resource and cached; the per-level lookups, the level-up reward queries and the stat formulas
 * all read from it. Most changes raise static update delegates with the new value and the delta,
 * so UI listeners see every change, whether it was made locally or by a sync. Account flows
 * (create, register, log in, Facebook register or link, password and email updates, logout) each
 * start a request and show the busy spinner; their handlers stop it, update credentials and
 * usually trigger a full resync.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using MiniJSON;

public class PlayerModel
{

    //Player stats
    public float coins{ get; private set; }
    public float diamonds{ get; private set; }
    public int points{ get; private set; }
    public int pointsToNextLeague{ get; private set; }
    public LeagueID league{ get; private set; }
    public int level{ get; private set; }
    public int xp{ get; private set; }
    public int totalXPRequired{ get; private set; }
    public int diamondsToLevel{ get; private set; }
    public int saveCount{ get; private set; }
    public string login_Name{ get; private set; }
    /// <summary>
    /// Public field, copied from the save file in the constructor and otherwise left untouched
    /// here.
    /// </summary>
    public int lastReadLobbyHint;

    public string auth_Token{ get; set; }

    public string account_email{ get; set; }

    public bool isRegistered{get; set;}

    public bool isLoginThroughFaceBook{get; set;}

    public string facebookID{get; set;}

    public string facebookName{get; set;}

    public int nameChangeCount{get; set;}

    public int dailyDiamondCount { get; private set; }

    public bool firstPlayOfDay { get; private set; }
    public int currentDailyObjective { get; private set; }
    public int currentDailyObjectiveProgress { get; private set; }
    public List<DailyObjectiveInfo> allDailyObjectives { get; private set; }

    public int facebookInvitesLeft { get; private set; }

    public int iapCount { get; private set; }

    public bool optionSoundOn { get; set; }

    public bool optionMusicOn { get; set; }

    public Language optionLanguage { get; private set; }

    public string backupIAPProductIdentifier { get; set; }

    public string backupIAPBase64EncodedTransactionReceipt { get; set; }

    public int numOfGamesPlayed { get; private set; }

    public bool isPlayerLoggedIn{ get; private set; }

    /// <summary>
    /// Filled only from a sync response. While it is empty, GetDisplayName falls back to
    /// login_Name.
    /// </summary>
    private string displayName = string.Empty;

    private int accountCreationFailedMaxCount = 5;
    /// <summary>
    /// Reset to 0 by CreateAccount and PlayerRecreateAccount.
    /// </summary>
    private int accountCreationFailedRetryCount = 0;

    /// <summary>
    /// Holds 60 until the level table is parsed, then holds the key of the last data row read.
    /// </summary>
    static private int maxLevelCap = 60;
    /// <summary>
    /// The three TOTAL_LEVEL values are the largest top-speed, acceleration and coin-bonus levels
    /// seen in any row of the level table. The Get...Total methods build the stats of a fully
    /// levelled player from them.
    /// </summary>
    public static float TOTAL_LEVEL_ACCELERATION { get; private set; }
    public static float TOTAL_LEVEL_TOPSPEED { get; private set; }
    public static float TOTAL_LEVEL_COINBONUS { get; private set; }

    /// <summary>
    /// Lazily filled cache of the level table, keyed by player level and shared by every instance
    /// and by the static getters.
    /// </summary>
    private static Dictionary<int, PlayerLevelInfo> allPlayerLevelInfo;
    /// <summary>
    /// The update delegates are static, so a listener added once hears changes from every
    /// PlayerModel instance. Every call site checks for null before invoking.
    /// </summary>
    public static PlayerModel.UpdateCoinDelegate updateCoinDelegate;
    public static PlayerModel.UpdateDiamondDelegate updateDiamondDelegate;
    public static PlayerModel.UpdatePointDelegate updatePointDelegate;
    public static PlayerModel.UpdateXPDelegate updateXPDelegate;
    public static PlayerModel.UpdateLeagueDelegate updateLeagueDelegate;
    public static PlayerModel.PlayerModelSyncedDelegate playerModelSyncedDelegate;
    public static PlayerModel.NewAccountLoggedInDelegate newAccountLoggedInDelegate;
    public static PlayerModel.LanguageChangedDelegate languageChangedDelegate;

    /// <summary>
    /// Set to the alert panel created when a sync fails on authentication, so that the next
    /// successful sync can destroy that panel.
    /// </summary>
    private PanelScript loginErrorPanelScript;

    /// <summary>
    /// Receives the new total and the signed change. AddCoins passes the amount it was given, and
    /// the sync paths pass the difference from the old total.
    /// </summary>
    public delegate void UpdateCoinDelegate(float iCurrentAmount, float iAmountToBeAdded);

    public delegate void UpdateDiamondDelegate(float iCurrentAmount, float iAmountToBeAdded);

    /// <summary>
    /// iHasLeagueUp is 0 for local point changes and on a first-login sync. Otherwise it is the
    /// difference of the new and old LeagueID values.
    /// </summary>
    public delegate void  UpdatePointDelegate(int iCurrentAmount, int iAmountToBeAdded, int iHasLeagueUp, LeagueID iNewLeagueID);

    public delegate void UpdateLeagueDelegate(float iNewLeague);

    /// <summary>
    /// Receives the new XP, the change, whether a level-up occurred, the level after the change,
    /// and the XP and diamonds needed for the next level.
    /// </summary>
    public delegate void UpdateXPDelegate(float iCurrentAmount, float iAmountToBeAdded, bool iHasLevelUp, int iNewLevel, int iTotalXPRequired, int iDiamondsToLevel);

    /// <summary>
    /// The flag tells listeners whether this sync came from a first-login path, in which case level
    /// and league changes carry no level-up or league-up flag.
    /// </summary>
    public delegate void PlayerModelSyncedDelegate(bool iIsFirstLogin);

    public delegate void NewAccountLoggedInDelegate();

    public delegate void LanguageChangedDelegate();

    /// <summary>
    /// Only account details and options come from the save file. Coins, diamonds, XP, level, points
    /// and league start at their defaults and are filled by the first successful SyncPlayerModel.
    /// isPlayerLoggedIn stays false until then.
    /// </summary>
    public PlayerModel(PlayerSaveFile iPlayerSaveFile, int iSaveCount)
    {
        isPlayerLoggedIn = false;
        // Builds the level table now, so that maxLevelCap and the TOTAL_LEVEL maxima are set
        // before any stat is queried.
        LoadPlayerLevelInfo();
        saveCount = iSaveCount;
        login_Name = iPlayerSaveFile.login_Name;
        
        auth_Token = iPlayerSaveFile.auth_Token;
        account_email = iPlayerSaveFile.account_email;
        isRegistered = iPlayerSaveFile.isRegistered;
        isLoginThroughFaceBook = iPlayerSaveFile.isLoginThroughFaceBook;
        optionSoundOn = iPlayerSaveFile.option_sound_on;
        optionMusicOn = iPlayerSaveFile.option_music_on;
        optionLanguage = iPlayerSaveFile.option_language;
        lastReadLobbyHint = iPlayerSaveFile.lastReadLobbyHint;

    }

    /// <summary>
    /// The maxima are zeroed and then rebuilt, but only during the parse in GetAllPlayerLevelInfo.
    /// That parse runs only while allPlayerLevelInfo is still null.
    /// </summary>
    private void LoadPlayerLevelInfo()
    {
        TOTAL_LEVEL_ACCELERATION = 0;
        TOTAL_LEVEL_COINBONUS = 0;
        TOTAL_LEVEL_TOPSPEED = 0;
        GetAllPlayerLevelInfo();
    }


    /// <summary>
    /// Parses the table on the first call and returns the cached dictionary on every later call.
    /// Row 0 is treated as a header and skipped, as are blank rows. Each row becomes a
    /// PlayerLevelInfo keyed by column 0. Columns 9 and 10 are not read. A non-numeric cell makes
    /// Convert throw, and a repeated level key makes Dictionary.Add throw.
    /// </summary>
    static Dictionary<int, PlayerLevelInfo> GetAllPlayerLevelInfo()
    {
        if(allPlayerLevelInfo == null)
        {
            Dictionary<int, PlayerLevelInfo> tLevelInfo = new Dictionary<int, PlayerLevelInfo>();
            string levelPath = "Documents/PlayerLevelInfo";
            TextAsset tFileData = (TextAsset)Resources.Load(levelPath, typeof(TextAsset));
            if (tFileData == null)
            {
                Debug.LogError("Can't load Documents/PlayerLevelInfo.txt");
            }
            string tAllText = tFileData.text;
            // Splitting on '\n' alone leaves any '\r' at the end of a row. Trim removes it for the
            // blank-row test below.
            string[] tRows = tAllText.Split('\n');
            for (int tRowIndex = 1; tRowIndex < tRows.Length; tRowIndex++)
            {
                string tRow = tRows[tRowIndex];
                if (tRow.Trim() == string.Empty) continue;
                string[] tColumns = GHTool.ParseRow(tRow);
                
                int tKey = Convert.ToInt32(tColumns[0]);
                int tTopSpeedLevel = Convert.ToInt32(tColumns[1]);
                int tAccelerationLevel = Convert.ToInt32(tColumns[2]);
                float tCoinBonusLevel = (float) Convert.ToDouble(tColumns[3]);
                int tWeakProjectile = Convert.ToInt32(tColumns[4]);
                int tStrongProjectile = Convert.ToInt32(tColumns[5]);
                int tCloseCombat = Convert.ToInt32(tColumns[6]);
                int tSpeedBoost = Convert.ToInt32(tColumns[7]);
                int tTrap = Convert.ToInt32(tColumns[8]);
                int tRewardCoin = Convert.ToInt32(tColumns[11]);
                int tRewardDiamond = Convert.ToInt32(tColumns[12]);
                // Keeps running maxima. For example, top-speed levels of 0, 1, 1 and 2 in
                // successive rows leave TOTAL_LEVEL_TOPSPEED at 2.
                if (tAccelerationLevel > TOTAL_LEVEL_ACCELERATION)
                    TOTAL_LEVEL_ACCELERATION = tAccelerationLevel;
                if (tCoinBonusLevel > TOTAL_LEVEL_COINBONUS)
                    TOTAL_LEVEL_COINBONUS = tCoinBonusLevel;
                if (tTopSpeedLevel > TOTAL_LEVEL_TOPSPEED)
                    TOTAL_LEVEL_TOPSPEED = tTopSpeedLevel;
                PlayerLevelInfo tLevelInfoData = new PlayerLevelInfo(tTopSpeedLevel,
                                                                     tAccelerationLevel,
                                                                     tCoinBonusLevel,
                                                                     tWeakProjectile,
                                                                     tStrongProjectile,
                                                                     tCloseCombat,
                                                                     tSpeedBoost,
                                                                     tTrap,
                                                                     tRewardCoin,
                                                                     tRewardDiamond
                                                                    );
                tLevelInfo.Add(tKey, tLevelInfoData);
                // Follows row order, not the largest key. If the rows are in ascending level
                // order, the cap becomes the highest level listed.
                maxLevelCap = tKey;
            }
            allPlayerLevelInfo = tLevelInfo;
        }
        return allPlayerLevelInfo;
    }


    /// <summary>
    /// Returns the table's top-speed level for the given player level, or 0 if that level has no
    /// row. The same lookup-with-zero-default pattern is used by the getters below.
    /// </summary>
    public static float GetTopSpeedLevel(int level)
    {
        float tTopSpeedLevel = 0;
        PlayerLevelInfo tLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(level, out tLevelInfo);
        if (tLevelInfo != null)
        {
            tTopSpeedLevel = tLevelInfo.topSpeedLevel;
        }
        return tTopSpeedLevel;
    }


    /// <summary>
    /// The same lookup as GetTopSpeedLevel, returning the acceleration level, or 0 for a missing
    /// row.
    /// </summary>
    public static float GetAccelerationLevel(int level)
    {
        float tFiring = 0;
        PlayerLevelInfo tLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(level, out tLevelInfo);
        if (tLevelInfo != null)
        {
            tFiring = tLevelInfo.accelerationLevel;
        }
        return tFiring;
    }


    /// <summary>
    /// Unlike the static getters, this reads the instance's current level, so it returns 0 until a
    /// sync has set a level that exists in the table.
    /// </summary>
    public float GetCoinBonusLevel()
    {
        float tChargeTime = 0;
        PlayerLevelInfo tLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(level, out tLevelInfo);
        if (tLevelInfo != null)
        {
            tChargeTime = tLevelInfo.coinBonusLevel;
        }
        return tChargeTime;
    }


    /// <summary>
    /// The stat grows by half a unit per top-speed level. For example, level 4 gives BASE_TOPSPEED
    /// + 2. A missing row returns 0 rather than the base value, and logs a warning.
    /// </summary>
    public float GetTopSpeed()
    {
        float tTopSpeed = 0;
        PlayerLevelInfo tLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(level, out tLevelInfo);
        if (tLevelInfo != null)
        {
            tTopSpeed = GHConst.BASE_TOPSPEED + (float)0.5 * tLevelInfo.topSpeedLevel;
        }
        else
        {
            Debug.LogWarning("Key: " + level + " is not found! Something is wrong with PlayerLevelInfo.txt");
        }
        return tTopSpeed;
    }


    /// <summary>
    /// The same formula as GetTopSpeed, applied to acceleration: BASE_ACCELERATION plus 0.5 per
    /// acceleration level, or 0 with a warning if the row is missing.
    /// </summary>
    public float GetAcceleration()
    {
        float tAcceleration = 0;
        PlayerLevelInfo tLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(level, out tLevelInfo);
        if (tLevelInfo != null)
        {
            tAcceleration = GHConst.BASE_ACCELERATION + ((float)0.5 * tLevelInfo.accelerationLevel);
        }
        else
        {
            Debug.LogWarning("Key: " + level + " is not found! Something is wrong with PlayerLevelInfo.txt");
        }
        return tAcceleration;
    }


    /// <summary>
    /// Each coin-bonus level adds 5%. For example, a coinBonusLevel of 3 gives 1.15. A missing
    /// level gives a neutral 1.0 multiplier.
    /// </summary>
    public static float GetCoinMultiplier(int iLevel)
    {
        float tCoinMultiplier = 1.0f;
        PlayerLevelInfo tLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(iLevel, out tLevelInfo);
        if (tLevelInfo != null)
        {
            tCoinMultiplier = tLevelInfo.coinBonusLevel * 0.05f + 1.0f;
        }
        else
        {
            Debug.LogWarning("Key: " + iLevel + " is not found! Something is wrong with PlayerLevelInfo.txt");
        }
        return tCoinMultiplier;
    }


    /// <summary>
    /// Uses the top-speed formula with the largest level found in the table, so the value is only
    /// meaningful after the table has been parsed.
    /// </summary>
    public static float GetTotalTopSpeed()
    {
        return (GHConst.BASE_TOPSPEED + (float)0.5 * TOTAL_LEVEL_TOPSPEED);
    }


    public static float GetTotalAcceleration()
    {
        return (GHConst.BASE_ACCELERATION + (float)0.5 * TOTAL_LEVEL_ACCELERATION);
    }

    public static float GetTotalCoinBonus()
    {
        return TOTAL_LEVEL_COINBONUS;
    }

    /// <summary>
    /// The item-level getters return 0 for a missing level. Four of them log an error;
    /// GetOverPowerItemLevel only logs a warning.
    /// </summary>
    public static int GetWeakProjectileItemLevel(int playerLevel)
    {
        int tItemLevel = 0;
        PlayerLevelInfo tLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(playerLevel, out tLevelInfo);
        if (tLevelInfo != null)
        {
            tItemLevel = tLevelInfo.itemLevelWeakProjectile;
        }
        else
        {
            Debug.LogError("Key: " + playerLevel + " is not found! Something is wrong with PlayerLevelInfo.txt");
        }
        return tItemLevel;
    }

    public static int GetStrongProjectileItemLevel(int playerLevel)
    {
        int tItemLevel = 0;
        PlayerLevelInfo tLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(playerLevel, out tLevelInfo);
        if (tLevelInfo != null)
        {
            tItemLevel = tLevelInfo.itemLevelStrongProjectile;
        }
        else
        {
            Debug.LogError("Key: " + playerLevel + " is not found! Something is wrong with PlayerLevelInfo.txt");
        }
        return tItemLevel;
    }
    
    public static int GetCloseCombatItemLevel(int playerLevel)
    {
        int tItemLevel = 0;
        PlayerLevelInfo tLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(playerLevel, out tLevelInfo);
        if (tLevelInfo != null)
        {
            tItemLevel = tLevelInfo.itemLevelCloseCombat;
        }
        else
        {
            Debug.LogError("Key: " + playerLevel + " is not found! Something is wrong with PlayerLevelInfo.txt");
        }
        return tItemLevel;
    }

    public static int GetSpeedBoostItemLevel(int playerLevel)
    {
        int tItemLevel = 0;
        PlayerLevelInfo tLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(playerLevel, out tLevelInfo);
        if (tLevelInfo != null)
        {
            tItemLevel = tLevelInfo.itemLevelSpeedBoost;
        }
        else
        {
            Debug.LogError("Key: " + playerLevel + " is not found! Something is wrong with PlayerLevelInfo.txt");
        }
        return tItemLevel;
    }

    public static int GetTrapItemLevel(int playerLevel)
    {
        int tItemLevel = 0;
        PlayerLevelInfo tLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(playerLevel, out tLevelInfo);
        if (tLevelInfo != null)
        {
            tItemLevel = tLevelInfo.itemLevelTrap;
        }
        else
        {
            Debug.LogError("Key: " + playerLevel + " is not found! Something is wrong with PlayerLevelInfo.txt");
        }
        return tItemLevel;
    }

    public static int GetOverPowerItemLevel(int playerLevel)
    {
        int tItemLevel = 0;
        PlayerLevelInfo tLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(playerLevel, out tLevelInfo);
        if (tLevelInfo != null)
        {
            tItemLevel = tLevelInfo.itemLevelOverPower;
        }
        else
        {
            Debug.LogWarning("Key: " + playerLevel + " is not found! Something is wrong with PlayerLevelInfo.txt");
        }
        return tItemLevel;
    }


    public LevelUpRewardType GetLevelUpRewardType()
    {
        return GetLevelUpRewardType(level);
    }

    /// <summary>
    /// Reports what the step from level to level+1 unlocks, checking in a fixed priority order:
    /// coin reward, diamond reward, then the first stat or item level that rises. Only the first
    /// match is returned. For example, a next row with rewardCoin 0, rewardDiamonds 5 and a higher
    /// topSpeedLevel yields rewardDiamonds. If either row is missing, as at the last table level,
    /// it returns none.
    /// </summary>
    public LevelUpRewardType GetLevelUpRewardType(int level)
    {
        PlayerLevelInfo tCurrentLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(level, out tCurrentLevelInfo);
        PlayerLevelInfo tNextLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(level + 1, out tNextLevelInfo);
        if (tNextLevelInfo == null || tCurrentLevelInfo == null)
        {
            Debug.LogWarning("No more rewards for next level");
            return LevelUpRewardType.none;
        }

        if (tNextLevelInfo.rewardCoin > 0)
        {
            return LevelUpRewardType.rewardCoins;
        }

        if (tNextLevelInfo.rewardDiamonds > 0)
        {
            return LevelUpRewardType.rewardDiamonds;
        }

        if (tNextLevelInfo.topSpeedLevel > tCurrentLevelInfo.topSpeedLevel)
        {
            return LevelUpRewardType.topSpeed;
        }
        if (tNextLevelInfo.accelerationLevel > tCurrentLevelInfo.accelerationLevel)
        {
            return LevelUpRewardType.acceleration;
        }
        if (tNextLevelInfo.coinBonusLevel > tCurrentLevelInfo.coinBonusLevel)
        {
            return LevelUpRewardType.coin;
        }
        if (tNextLevelInfo.itemLevelWeakProjectile > tCurrentLevelInfo.itemLevelWeakProjectile)
        {
            return LevelUpRewardType.weakProjectile;
        }
        if (tNextLevelInfo.itemLevelStrongProjectile > tCurrentLevelInfo.itemLevelStrongProjectile)
        {
            return LevelUpRewardType.strongProjectile;
        }
        if (tNextLevelInfo.itemLevelCloseCombat > tCurrentLevelInfo.itemLevelCloseCombat)
        {
            return LevelUpRewardType.closeCombat;
        }
        if (tNextLevelInfo.itemLevelSpeedBoost > tCurrentLevelInfo.itemLevelSpeedBoost)
        {
            return LevelUpRewardType.speedBoost;
        }
        if (tNextLevelInfo.itemLevelTrap > tCurrentLevelInfo.itemLevelTrap)
        {
            return LevelUpRewardType.trap;
        }

        return LevelUpRewardType.none;
    }

    public int GetLevelUpRewardLevel()
    {
        return GetLevelUpRewardLevel(level);
    }

    /// <summary>
    /// Returns the next level's value plus one for the first stat or item that rises, using the
    /// same order as GetLevelUpRewardType but without the coin and diamond checks. For example,
    /// topSpeedLevel going from 2 to 3 returns 4. It returns 0 if a row is missing and -1 if
    /// nothing rises.
    /// </summary>
    public int GetLevelUpRewardLevel(int level)
    {
        PlayerLevelInfo tCurrentLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(level, out tCurrentLevelInfo);
        PlayerLevelInfo tNextLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(level + 1, out tNextLevelInfo);

        if (tNextLevelInfo == null || tCurrentLevelInfo == null)
        {
            Debug.LogError("Method GetLevelUpRewardLevel should not be called!");
            return 0;
        }

        if (tNextLevelInfo.topSpeedLevel > tCurrentLevelInfo.topSpeedLevel)
        {
            return (tNextLevelInfo.topSpeedLevel + 1);
        }
        if (tNextLevelInfo.accelerationLevel > tCurrentLevelInfo.accelerationLevel)
        {
            return (tNextLevelInfo.accelerationLevel + 1);
        }
        if (tNextLevelInfo.coinBonusLevel > tCurrentLevelInfo.coinBonusLevel)
        {
            // The float coin-bonus level is truncated after adding one, so a level of 2.5 returns
            // 3.
            return (int) (tNextLevelInfo.coinBonusLevel + 1);
        }
        if (tNextLevelInfo.itemLevelWeakProjectile > tCurrentLevelInfo.itemLevelWeakProjectile)
        {
            return (tNextLevelInfo.itemLevelWeakProjectile + 1);
        }
        if (tNextLevelInfo.itemLevelStrongProjectile > tCurrentLevelInfo.itemLevelStrongProjectile)
        {
            return (tNextLevelInfo.itemLevelStrongProjectile + 1);
        }
        if (tNextLevelInfo.itemLevelCloseCombat > tCurrentLevelInfo.itemLevelCloseCombat)
        {
            return (tNextLevelInfo.itemLevelCloseCombat + 1);
        }
        if (tNextLevelInfo.itemLevelSpeedBoost > tCurrentLevelInfo.itemLevelSpeedBoost)
        {
            return (tNextLevelInfo.itemLevelSpeedBoost + 1);
        }
        if (tNextLevelInfo.itemLevelTrap > tCurrentLevelInfo.itemLevelTrap)
        {
            return (tNextLevelInfo.itemLevelTrap + 1);
        }

        return -1;
    }

    /// <summary>
    /// Returns null when the level has no row. Callers must check the result before using it.
    /// </summary>
    public PlayerLevelInfo GetLevelInfo(int level)
    {
        PlayerLevelInfo tNextLevelInfo;
        GetAllPlayerLevelInfo().TryGetValue(level, out tNextLevelInfo);
        return tNextLevelInfo;
    }

    /// <summary>
    /// Outside test mode this only logs an error and sends no request.
    /// </summary>
    public void RewardCoinsDiamonds(int iCoins, int iDiamonds)
    {
        if (GameModel.isTestMode)
        {
            // The readable description is passed through as the request's transaction ID, and the
            // success handler logs it back from iSenderID.
            string tTestTransactionID = iCoins + " coins & " + iDiamonds + "diamonds";
            WebModel.instance.TestRewardCoinsDiamonds(iCoins, iDiamonds, ReardCoinsDiamondsSuccessfulHandler, null, tTestTransactionID);
        }
        else
        {
            Debug.LogError("DON'T USE THIS UNLESS IN DEBUG MODE!!");
        }
    }

    private void ReardCoinsDiamondsSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        Debug.Log("GH: rewarded player:" + iSenderID);
        SyncPlayerModel();
    }

    /// <summary>
    /// positionInRace is 1-based: position 1 reads element 0. A position of 0, or one past the
    /// array's length, throws. The float bonus is truncated to an int.
    /// </summary>
    public static int GetBonusCoinsAmount(int positionInRace)
    {
        float tBonus = ServerVarsModel.bonusCoinsPerPosition[positionInRace - 1];
        
        return (int) tBonus;
    }

    public void SyncPlayerModel()
    {
        SyncPlayerModel(false, "PlayerModel-SyncPlayerModel not first time login");
    }

    /// <summary>
    /// The first-login flag is sent along with the request. The success handler casts iSenderID
    /// back to bool, so that value has to come back as the sender ID.
    /// </summary>
    public void SyncPlayerModel(bool iIsFirstTimeLogin, string requester)
    {
        WebModel.instance.SyncPlayerModel(SyncPlayerInfoConnectionSuccessfulHandler, SyncPlayerInfoConnectionFailedHandler, iIsFirstTimeLogin);
    }

    /// <summary>
    /// Applies a full server snapshot. Optional fields are read only when their key is present.
    /// Currency and XP are replaced by the server's values, and the deltas are reported to the
    /// delegates. The player is then registered as an online PlayerInfo, the synced delegate is
    /// raised, and objectives are re-initialised. Other handlers reuse it by passing a boxed bool
    /// as iSenderID.
    /// </summary>
    private void SyncPlayerInfoConnectionSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        if (GameModel.isTestMode)
        {
            Debug.Log("SyncPlayerInfoConnectionSuccessfulHandler:" + Json.Serialize(iResult));
        }
        //destroy error panel
        if (loginErrorPanelScript != null)
        {
            // Clears the alert left by a failed authentication sync, so it does not stay on screen
            // after a later sync succeeds.
            UnityEngine.Object.Destroy(loginErrorPanelScript.gameObject);
        }

        LoadingModel.instance.StopBusySpin();
        if (LoadingModel.instance.needToPrintTimeLogs)
        {
            Debug.Log("Loading Model: player got info from server:" + LoadingModel.instance.GetTimeSinceStartUp());
        }
        
        isPlayerLoggedIn = true;
        // Unboxing throws if iSenderID is not a boxed bool.
        bool tIsFirstTimeLogin = (bool) iSenderID;
        
        if (iResult.ContainsKey(GHConst.field_auth_token))
        {
            SetAuthToken((string) iResult[GHConst.field_auth_token]);
        }
        if (iResult.ContainsKey(GHConst.field_login_name))
        {
            SetLoginName((string) iResult[GHConst.field_login_name]);
        }
        if (iResult.ContainsKey(GHConst.field_display_name))
        {
            displayName = WebModel.GetStringFromResponseData(GHConst.field_display_name, iResult);
        }
        if (iResult.ContainsKey(GHConst.field_facebook_id))
        {
            facebookID = WebModel.GetStringFromResponseData(GHConst.field_facebook_id, iResult);
        }
        if (iResult.ContainsKey(GHConst.field_facebook_id))
        {
            facebookID = WebModel.GetStringFromResponseData(GHConst.field_facebook_id, iResult);
        }
        if (iResult.ContainsKey(GHConst.field_facebook_name))
        {
            facebookName = WebModel.GetStringFromResponseData(GHConst.field_facebook_name, iResult);
        }
        
        // The daily values are reset before reading, so a response without these keys clears the
        // previous day's values instead of keeping them.
        dailyDiamondCount = 0;
        if (iResult.ContainsKey(GHConst.field_daily_diamond_count))
        {
            dailyDiamondCount = WebModel.GetIntFromResponseData(GHConst.field_daily_diamond_count, iResult);
        }

        firstPlayOfDay = false;
        if (iResult.ContainsKey(GHConst.field_first_play_of_day))
        {
            firstPlayOfDay = WebModel.GetBoolFromResponseData(GHConst.field_first_play_of_day, iResult);
        }
        currentDailyObjective = 0;
        if (iResult.ContainsKey(GHConst.field_daily_objective))
        {
            currentDailyObjective = WebModel.GetIntFromResponseData(GHConst.field_daily_objective, iResult);    
        }
        // automatically progress to next objective on first play of day
        if (firstPlayOfDay)
        {
            currentDailyObjective = 1;
        }
        if (iResult.ContainsKey(GHConst.field_invites_left))
        {
            facebookInvitesLeft = WebModel.GetIntFromResponseData(GHConst.field_invites_left, iResult);
        }

        if (iResult.ContainsKey(GHConst.field_email))
        {
            SetAccountEmail((string) iResult[GHConst.field_email]);
        }

        float tTargetCoins = WebModel.GetFloatFromResponseData(GHConst.field_coins, iResult);
        // The delta is taken against the local value before it is overwritten. For example, local
        // 100 and server 150 raise updateCoinDelegate(150, 50). An unchanged total raises nothing.
        float tChangesInCoins = tTargetCoins - coins;
        coins = tTargetCoins;
        if (updateCoinDelegate != null && tChangesInCoins != 0)
        {
            updateCoinDelegate(coins, tChangesInCoins);
        }
        float tTargetDiamonds = WebModel.GetFloatFromResponseData(GHConst.field_diamonds, iResult);
        float tChangesInDiamonds = tTargetDiamonds - diamonds;
        diamonds = tTargetDiamonds;
        if (updateDiamondDelegate != null && tChangesInDiamonds != 0)
        {
            updateDiamondDelegate(diamonds, tChangesInDiamonds);
        }
        int tTargetXP = WebModel.GetIntFromResponseData(GHConst.field_xp, iResult);
        int tTargetLevel = WebModel.GetIntFromResponseData(GHConst.field_level, iResult);
        int tTargetTotalXPRequired = WebModel.GetIntFromResponseData(GHConst.field_xp_to_level, iResult);
        int tTargetDiamondsToLevel = (int) WebModel.GetFloatFromResponseData(GHConst.field_diamonds_to_level, iResult);
        int tChangesToXP = tTargetXP - xp;
        xp = tTargetXP;
        totalXPRequired = tTargetTotalXPRequired;
        diamondsToLevel = tTargetDiamondsToLevel;

        // A level change reported by the server counts as a level-up only on a non-first-login
        // sync. The XP delegate is raised only when XP itself changed, so a level change with
        // identical XP raises no event.
        bool tIsLevelUp = false;
        if (level != tTargetLevel)
        {
            level = tTargetLevel;
            
            if (! tIsFirstTimeLogin)
            {
                // if not first time login, that means the player may have level up, but it will not have animation 
                tIsLevelUp = true;
            }
        }
        if (updateXPDelegate != null && tChangesToXP != 0)
        {
            updateXPDelegate(xp, tChangesToXP, tIsLevelUp, tTargetLevel, tTargetTotalXPRequired, tTargetDiamondsToLevel);
        }
        int tTargetPoints = WebModel.GetIntFromResponseData(GHConst.field_points, iResult);
        int tChangesInPoints = tTargetPoints - points;
        points = tTargetPoints;

        string tTargetLeagueString = WebModel.GetStringFromResponseData(GHConst.field_player_league_name, iResult);
        // Points are stored above regardless, but the league update and the point delegate happen
        // only when the response carries a non-empty league name.
        if (tTargetLeagueString != string.Empty)
        {
            LeagueID tTargetLeague = LeagueAndFriendsModel.GetLeagueID(tTargetLeagueString);
            int tHasLeagueUp = 0;
            if(league != tTargetLeague)
            {
                // If first time sync, no animation
                if (! tIsFirstTimeLogin)
                {
                    // The sign follows the enum's numeric order: positive when the new LeagueID
                    // value is higher than the old one, negative when it is lower.
                    tHasLeagueUp = (int) (tTargetLeague - league);
                }
                league = tTargetLeague;
            }
            if (updatePointDelegate != null)
            {
                updatePointDelegate(points, tChangesInPoints, tHasLeagueUp, tTargetLeague);
            }
            
            // On a first login, a saved last league of Boss3 combined with a synced league other
            // than BigBoss makes it open the league-up panel for Boss3.
            if (tIsFirstTimeLogin && GameModel.instance.GetCurrentSaveFile() != null && GameModel.instance.GetCurrentSaveFile().lastLeagueIDValue == (int) (LeagueID.Boss3)&& tTargetLeague != LeagueID.BigBoss)
            {
                MenuHandler.CreateLeagueUpPanel(false, LeagueID.Boss3);
            }
        }

        if (iResult.ContainsKey(GHConst.field_points_to_next_league))
        {
            pointsToNextLeague = WebModel.GetIntFromResponseData(GHConst.field_points_to_next_league, iResult);
        }
        // Unlike the optional fields above, these four are read without a ContainsKey check. The
        // login name here is lowercased directly, without the analytics call that SetLoginName
        // makes.
        login_Name = WebModel.GetStringFromResponseData(GHConst.field_login_name, iResult).ToLower();
        nameChangeCount = WebModel.GetIntFromResponseData(GHConst.field_name_change_count, iResult);
        iapCount = WebModel.GetIntFromResponseData(GHConst.field_iap_count, iResult);
        numOfGamesPlayed = WebModel.GetIntFromResponseData(GHConst.field_games_played, iResult);
        
        

        // Adds the player's own record to the shared player list, marked online, using the values
        // just synced.
        PlayerInfo tMyPlayerInfo = new PlayerInfo(login_Name, displayName, points, "acc", facebookID, league, facebookName);
        tMyPlayerInfo.SetPlayerOnlineStatus(PlayerOnlineState.Online, false);
        AllPlayerInfoModel.instance.AddFriendInfo(tMyPlayerInfo);

        // Listeners run before the objective counts below are applied, so they still see the
        // previous objective state.
        if (playerModelSyncedDelegate != null)
        {
            playerModelSyncedDelegate(tIsFirstTimeLogin);
        }

        //get objectives
        if (iResult.ContainsKey(GHConst.field_current_objectives))
        {
            List<object> tObjectiveList = new List<object>();
            tObjectiveList = iResult[GHConst.field_current_objectives] as List<object>;

            // The objective entry is expected to be a list of at least three numbers: objective
            // ID, collected count and collect target. ObjectiveModel combines them into a single
            // collected count.
            int tCurrentStringObjectiveID = Convert.ToInt32(tObjectiveList[0]);
            int tCurrentStringObjectiveCollectedCount = Convert.ToInt32(tObjectiveList[1]);
            int tStringObjectiveCollectCount = Convert.ToInt32(tObjectiveList[2]);
            int tObjectiveNumCollectedCount = ObjectiveModel.GetNumCollectedObjectiveByCurrentObjectives(tCurrentStringObjectiveID,tCurrentStringObjectiveCollectedCount,tStringObjectiveCollectCount);
            GameModel.instance.objectiveModel.SetNumCollectedObjectiveByPlayerModel(tObjectiveNumCollectedCount);
        }
        
        GameModel.instance.objectiveModel.InitializeObjectiveModel();
    }

    /// <summary>
    /// Authentication failures, meaning a code containing "401" or "authentication" in any case,
    /// clear every stored credential and send the player to the locked login panel. Any other error
    /// shows the reconnect panel, leaving the credentials as they are.
    /// </summary>
    private void SyncPlayerInfoConnectionFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        Debug.LogError("GH:SyncPlayerInfoConnectionFailedHandler:(" + iErrorCode + ")" + iErrorMessage);

        if (iErrorCode.Contains("401") || iErrorCode.ToLower().Contains("authentication"))
        {
            Debug.LogError("sycn player info failed. logging player out");
            
            //set to not registered, because we don't know if the error is account locked or blacklisted
            SetAuthToken(string.Empty);
            SetAccountEmail(string.Empty);
            SetLoginName(string.Empty);
            isRegistered = false;
            if (isLoginThroughFaceBook)
            {
                isLoginThroughFaceBook = false;
            }

            //Login Panel will show with alert panel
            loginErrorPanelScript = MenuHandler.CreateAlertPanel(203,204);
            AccountLoginModel.instance.ShowLockedLoginPanel("PlayerModel - sync failed");
            LoadingModel.instance.SkipSyncing();
        }
        else
        {
            LoadingModel.instance.ShowReconnectPanel();
        }
    }

    //this is the local Version
    public void AddCoins(float iAmount)
    {
        // The delegate is raised even when iAmount is 0. Negative amounts subtract, as
        // TEST_ResetCoins relies on.
        coins += iAmount;

        if (updateCoinDelegate != null)
        {
            updateCoinDelegate(coins, iAmount);
        }
    }

    /// <summary>
    /// Takes an absolute total, not a delta. For example, local 80 and server 100 raise
    /// updateCoinDelegate(100, 20).
    /// </summary>
    public void UpdateCoinsByServer(float iAmount)
    {
        float tChangeToCoins = coins;
        coins = iAmount;
        if (updateCoinDelegate != null)
        {
            updateCoinDelegate(coins, iAmount - tChangeToCoins);
        }
    }
    
    public void AddDiamonds(float iAmount)
    {
        diamonds += iAmount;
        if (updateDiamondDelegate != null)
        {
            updateDiamondDelegate(diamonds, iAmount);
        }
    }

    public void UpdateDiamondsByServer(float iAmount)
    {
        float tChangeToDiamonds = diamonds;
        diamonds = iAmount;
        if (updateDiamondDelegate != null)
        {
            updateDiamondDelegate(diamonds, iAmount - tChangeToDiamonds);
        }
    }

    /// <summary>
    /// Local points change only. The league arguments are 0 and LeagueID.None, so listeners never
    /// see a league change from here.
    /// </summary>
    public  void AddPoints(int iAmount)
    {
        points += iAmount;
        if (updatePointDelegate != null)
        {
            updatePointDelegate(points, iAmount, 0, LeagueID.None);
        }
    }

    /// <summary>
    /// At or above the level cap, XP is left unchanged but the delegate is still raised with the
    /// amount. Below the cap, XP rolls over into at most one level per call. For example, xp 90,
    /// required 100, +30 gives level+1 and xp 20. totalXPRequired and diamondsToLevel keep their
    /// old values until a sync or LevelUpPlayer response replaces them.
    /// </summary>
    public void AddXP(int iAmount)
    {
        int tAdditionalXP = xp + iAmount;
        bool tLevelUp = false;
        if (level >= GetMaxLevelCap())
        {
            if (updateXPDelegate != null)
            {
                updateXPDelegate(xp, iAmount, false, GetMaxLevelCap(), totalXPRequired, diamondsToLevel);
            }
        }
        else
        {
            if (tAdditionalXP >= totalXPRequired)
            {
                tAdditionalXP = tAdditionalXP - totalXPRequired;
                tLevelUp = true;
                level += 1;
            }
            xp = tAdditionalXP;
            if (updateXPDelegate != null)
            {
                updateXPDelegate(xp, iAmount, tLevelUp, level, totalXPRequired, diamondsToLevel);
            }
        }
    }

    /// <summary>
    /// Asks the server to perform the level-up. The spinner stays up until one of the two handlers
    /// below runs.
    /// </summary>
    public void LevelUpPlayer()
    {
        LoadingModel.instance.ShowBusySpin();
        WebModel.instance.LevelUpPlayer(LevelUpPlayerConnectionSuccessfulHandler, LevelUpPlayerConnectionFailedHandler);
    }

    /// <summary>
    /// Replaces diamonds, XP, level and the next-level requirements with the server's values. The
    /// XP delegate is raised with a zero change and the level-up flag set, even if the server's
    /// level did not move.
    /// </summary>
    private void LevelUpPlayerConnectionSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        float tTargetDiamonds = WebModel.GetFloatFromResponseData(GHConst.field_diamonds, iResult);
        float tChangesInDiamonds = tTargetDiamonds - diamonds;
        diamonds = tTargetDiamonds;
        if (updateDiamondDelegate != null && tChangesInDiamonds != 0)
        {
            updateDiamondDelegate(diamonds, tChangesInDiamonds);
        }
        int tTargetXP = WebModel.GetIntFromResponseData(GHConst.field_xp, iResult);
        int tTargetLevel = WebModel.GetIntFromResponseData(GHConst.field_level, iResult);
        int tTargetTotalXPRequired = WebModel.GetIntFromResponseData(GHConst.field_xp_to_level, iResult);
        int tTargetDiamondsToLevel = WebModel.GetIntFromResponseData(GHConst.field_diamonds_to_level, iResult);
        xp = tTargetXP;
        totalXPRequired = tTargetTotalXPRequired;
        level = tTargetLevel;
        diamondsToLevel = tTargetDiamondsToLevel;
        if (updateXPDelegate != null)
        {
            updateXPDelegate(xp, 0, true, tTargetLevel, tTargetTotalXPRequired, tTargetDiamondsToLevel);
        }
    }

    private void LevelUpPlayerConnectionFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        Debug.LogWarning("LevelUpPlayer Failed: " + iErrorCode);
    }
    
    /// <summary>
    /// The TEST_ setters write the value directly without raising any delegate. TEST_SetGamesPLayed
    /// sets the league from its argument.
    /// </summary>
    public void TEST_SetPoints(int iPoints)
    {
        points = iPoints;
    }

    /// <summary>
    /// Goes through AddCoins, so listeners see a delta equal to minus the old total.
    /// </summary>
    public void TEST_ResetCoins()
    {
        AddCoins(-coins);
    }

    public void TEST_ResetDiamonds()
    {
        AddDiamonds(-diamonds);
    }

    public void TEST_SetLeague(LeagueID iLeagueID)
    {
        league = iLeagueID;
    }

    public void TEST_SetGamesPLayed(LeagueID iLeagueID)
    {
        league = iLeagueID;
    }
    
    public void TEST_SetLevel(int iLevel)
    {
        level = iLevel;
    }

    /// <summary>
    /// True at level 8 or above with an IAP count of 0 or less. For example, level 10 with iapCount
    /// 0 is true, and level 7 is false whatever the count.
    /// </summary>
    public bool IsCheapPlayer()
    {
        bool tIsCheapPlayer = false;
        if (level >= 8 && iapCount <= 0)
        {
            tIsCheapPlayer = true;
        }
        return tIsCheapPlayer;
    }

    /// <summary>
    /// Round-trips a nested dictionary through MiniJSON and prints the parsed result.
    /// </summary>
    private void TestDictJson()
    {
        Dictionary<string, object> tHeadClothPair = new Dictionary<string, object>();
        tHeadClothPair.Add("HeadAccessoryID", "JoeHead");
        tHeadClothPair.Add("ClothID", "JoeBase");
        
        Dictionary<string, object> tHeadClothPair2 = new Dictionary<string, object>();
        // Indexer assignment replaces an existing value, so repeating it does not throw, whereas
        // Add with an existing key would.
        tHeadClothPair2["HeadAccessoryID"] = "CatHead";
        tHeadClothPair2["HeadAccessoryID"] = "CatHead";
        tHeadClothPair2.Add("ClothID", "CatBase");
        
        Dictionary<string, Dictionary<string, object>> currentOutfit = new Dictionary<string, Dictionary<string, object>>();
        
        currentOutfit.Add("Joe", tHeadClothPair);
        currentOutfit.Add("Cat", tHeadClothPair2);
        
        string json = Json.Serialize(currentOutfit);
        
        GHTool.PrintDictionary(Json.Deserialize(json) as Dictionary<string, object>);
    }

    public void IncrementSaveCount()
    {
        saveCount += 1;
    }

    /// <summary>
    /// Writes only when the token actually differs. An empty string is used elsewhere to mean
    /// logged out.
    /// </summary>
    public void SetAuthToken(string token)
    {
        if (auth_Token != token)
        {
            auth_Token = token;
        }
    }

    /// <summary>
    /// The stored name is lowercased, but analytics receives the original casing. A null name
    /// throws at ToLower.
    /// </summary>
    public void SetLoginName(string iLoginName)
    {
        login_Name = iLoginName.ToLower();
        AnalyticsModel.instance.LoginNameChanged(iLoginName);

    }

    public void SetAccountEmail(string accountEmail)
    {
        account_email = accountEmail; 
    }
    
    public string GetDisplayName()
    {
        if (displayName == string.Empty)
        {
            return login_Name;
        }
        return displayName;
    }

    /// <summary>
    /// Returns 60 until the level table has been parsed, then the key of the table's last data row.
    /// </summary>
    public static int GetMaxLevelCap()
    {
        return maxLevelCap;
    }
    
    public void SetFacebookInvitesLeft(int invites)
    {
        facebookInvitesLeft = invites;
    }

    /// <summary>
    /// Listeners are notified after the new language is stored, so they can read optionLanguage
    /// during the callback.
    /// </summary>
    public void SetOptionLanguage(Language iLanguage)
    {
        optionLanguage = iLanguage;
        if (languageChangedDelegate != null)
        {
            languageChangedDelegate();
        }
    }
    
    /// <summary>
    /// The spinner started here is stopped by the handlers, because both forward to the sync
    /// handlers, which call StopBusySpin.
    /// </summary>
    public void CreateAccount()
    {
        accountCreationFailedRetryCount = 0;
        LoadingModel.instance.ShowBusySpin(string.Empty);        
        WebModel.instance.CreatePlayerAccount(0, CreateAccountSuccessHandler, CreateAccountFailedHandler);

    }

    /// <summary>
    /// Passing true marks the sync as a first login, so the new account's level and league show no
    /// level-up or league-up flag. Objectives are initialised again after the sync handler has
    /// already done so.
    /// </summary>
    public void CreateAccountSuccessHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        SyncPlayerInfoConnectionSuccessfulHandler(iResult, true);
        GameModel.instance.objectiveModel.InitializeObjectiveModel();
    }
    
    public void CreateAccountFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        SyncPlayerInfoConnectionFailedHandler(iErrorCode, iErrorMessage, iResult, iSenderID);
    }
    
    /// <summary>
    /// A null email is stored locally as empty, while the original argument, possibly null, is what
    /// gets sent to the server.
    /// </summary>
    public void RegisterUser(string username, string password, string email)
    {
        if (email != null)
            {
                account_email = email;
            }
        else
        {
            account_email = string.Empty;
        }
                                                                       
        Debug.Log("Account registering");
        LoadingModel.instance.ShowBusySpin(string.Empty);
        WebModel.instance.RegisterUserAccount(0, password, email, username, RegisterUserSuccessHandler, RegisterUserFailedHandler);

    }
    
    /// <summary>
    /// The resync is requested before the account UI is unlocked and listeners are told about the
    /// new account.
    /// </summary>
    public void RegisterUserSuccessHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        isRegistered = true;
        LoadingModel.instance.ResyncEverything();
        GameModel.instance.GameModelUnlockPlayerAccountUI();
        AccountLoginModel.instance.ShowAlertPanel(226,227);
        AnalyticsModel.instance.PlayerCreatedNewAccount();
        if (newAccountLoggedInDelegate != null)
        {
            newAccountLoggedInDelegate();
        }
    }

    public void RegisterUserFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        AccountLoginModel.instance.ShowAlertPanel("Account Creation Failed", iErrorMessage);
    }
    /// <summary>
    /// Passes null as the sender ID. The success handler reads that as a user-chosen password and
    /// shows the plain confirmation.
    /// </summary>
    public void UpdatePassword(string newPassword)
    {
        LoadingModel.instance.ShowBusySpin(string.Empty);
        WebModel.instance.UpdateUserPassword(0, newPassword, UpdatePasswordSuccessHandler, UpdatePasswordFailedHandler, null);
    }

    public void ResetPassword()
    {
        // Asks for confirmation first. Only the yes handler generates and sends a new password.
        PanelScript tConfirmationPanel = MenuHandler.CreateConfirmationPanel(ResetPasswordYesHandler, null, null, 65, 66);
                    
        //make sure the temporary password panel is in front of loading model
        if (LoadingModel.instance.isShowingDownloadNewGamePanel)
        {
            LoadingModel.instance.SetPanelToFrontOfLoadingModel(tConfirmationPanel.transform);
        }
    }


    /// <summary>
    /// Builds a six-digit password from 4 random bytes: the UInt32 is reduced mod 899999 and
    /// shifted by 100000, giving 100000 to 999998. For example, a value of 1000000 gives 100001 +
    /// 100000 = 200001. The password is also passed as the sender ID so the success handler can
    /// show it.
    /// </summary>
    private void ResetPasswordYesHandler(PanelScript iPanelScript)
    {
        byte[] tRandomBytes = new byte[4];
        using (System.Security.Cryptography.RNGCryptoServiceProvider tRng = new System.Security.Cryptography.RNGCryptoServiceProvider())
        {
            tRng.GetBytes(tRandomBytes);
        }
        string tPassword = (100000 + (int)(BitConverter.ToUInt32(tRandomBytes, 0) % 899999)).ToString();
        LoadingModel.instance.ShowBusySpin(string.Empty);
        WebModel.instance.UpdateUserPassword(0, tPassword, UpdatePasswordSuccessHandler, UpdatePasswordFailedHandler, tPassword);
    }

    /// <summary>
    /// The sender ID tells the two reset paths apart. null comes from UpdatePassword. A non-null
    /// value is the generated password, which is inserted in red into the localized title and
    /// message.
    /// </summary>
    public void UpdatePasswordSuccessHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        SyncPlayerModel();
        AccountLoginModel.instance.ClosePanel(false);

        if (iSenderID == null)
        {
            AccountLoginModel.instance.ShowAlertPanel(226,228);
        }
        else
        {
            string tPassword = iSenderID.ToString();
            string tBoldTitle = LocalizationModel.GetLocalizedString(205);
            
            string tMessage = LocalizationModel.GetLocalizedString(206);
            tBoldTitle = GHTool.ReplaceStringInString(tBoldTitle, "<name>", GHConst.COLOR_BRIGHT_RED + login_Name + GHConst.COLOR_ALERT_PANEL_TITLE + ")");
            tMessage = GHTool.ReplaceStringInString(tMessage, "<password>", " " + GHConst.COLOR_BRIGHT_RED + tPassword + GHConst.COLOR_ALERT_PANEL_DESCRIPTION);
            PanelScript tPanelScript = MenuHandler.CreateAlertPanel(tBoldTitle, tMessage);

            if (LoadingModel.instance.isShowingDownloadNewGamePanel)
            {
                LoadingModel.instance.SetPanelToFrontOfLoadingModel(tPanelScript.transform);
            }
        }
    }

    /// <summary>
    /// A 403 code gets its own alert. Other errors use a panel that is brought in front of the
    /// loading screen when the download panel is showing.
    /// </summary>
    public void UpdatePasswordFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        
        Debug.LogError("UpdatePasswordFailedHandler:" + iErrorCode);

        if (iErrorCode == GHConst.ERROR_CODE_403)
        {
            AccountLoginModel.instance.ShowAlertPanel(74, 229);
        }
        else
        {
            if (LoadingModel.instance.isShowingDownloadNewGamePanel)
            {
                PanelScript tPanelScript = MenuHandler.CreateAlertPanel(74, 207);

                LoadingModel.instance.SetPanelToFrontOfLoadingModel(tPanelScript.transform);
            }
            else
            {
                AccountLoginModel.instance.ShowAlertPanel(74, 230);
            }
        }
    }

    /// <summary>
    /// No spinner is shown for this request, and neither handler stops one.
    /// </summary>
    public void UpdateUserEmail(string email)
    {
        WebModel.instance.UpdateUserEmail(0, email, UpdateUserEmailSuccessHandler, UpdateUserEmailFailedHandler);
    }
    
    public void UpdateUserEmailSuccessHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        SyncPlayerModel();
        AccountLoginModel.instance.ClosePanel(false);
        AccountLoginModel.instance.ShowAlertPanel(226, 231);
    }

    public void UpdateUserEmailFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        if (iErrorCode == GHConst.ERROR_CODE_403)
        {
            AccountLoginModel.instance.ShowAlertPanel(74, 232);
        }
        else
        {
            AccountLoginModel.instance.ShowAlertPanel(74, 233);
        }
    }

    /// <summary>
    /// Clears the Facebook flag before the request, so a failed attempt still leaves the player
    /// marked as not logged in through Facebook.
    /// </summary>
    public void LoginUser(string username, string password)
    {
        isLoginThroughFaceBook = false;
        LoadingModel.instance.ShowBusySpin(string.Empty);
        WebModel.instance.LoginUserAccount(0, password, username, LoginUserSuccessHandler, LoginUserFailedHandler);
        
    }
    
    /// <summary>
    /// A response without an auth token only logs an error. The spinner is already stopped, and the
    /// registered and logged-in flags stay unchanged.
    /// </summary>
    public void LoginUserSuccessHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();

        if (iResult.ContainsKey(GHConst.field_auth_token))
        {
            SetAuthToken((string) iResult[GHConst.field_auth_token]);
            LoadingModel.instance.ResyncEverything();

            isRegistered = true;
            isPlayerLoggedIn = true;
            GameModel.instance.GameModelUnlockPlayerAccountUI();
            AccountLoginModel.instance.ClosePanel(false);
            if (newAccountLoggedInDelegate != null)
            {
                newAccountLoggedInDelegate();
            }

        }
        else
        {
            Debug.LogError("login error");
        }
    }
    
    public void LoginUserFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        AccountLoginModel.instance.ShowAlertPanel("Login Failed", iErrorMessage);
    }
    
    
    //Assuming that there was a blacklist error and then the user wants to create a new account
    public void PlayerRecreateAccount(string username, string password, string email)
    {
        accountCreationFailedRetryCount = 0;
        LoadingModel.instance.ShowBusySpin(string.Empty);
        WebModel.instance.CreateNewPlayerAccount(0, password, email, username ,ReCreateAccountSuccessHandler, ReCreateAccountFailedHandler);
    }

    /// <summary>
    /// Applies the returned token and login name when they are present, then marks the account as
    /// registered and requests a full resync.
    /// </summary>
    public void ReCreateAccountSuccessHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();

        if (iResult.ContainsKey(GHConst.field_auth_token))
        {
            SetAuthToken((string) iResult[GHConst.field_auth_token]);
        }
        if (iResult.ContainsKey(GHConst.field_login_name))
        {
            GameModel.instance.playerModel.SetLoginName((string) iResult[GHConst.field_login_name]);
        }

        isRegistered = true;
        LoadingModel.instance.ResyncEverything();
        AccountLoginModel.instance.ClosePanel(false);
        GameModel.instance.GameModelUnlockPlayerAccountUI();
        AccountLoginModel.instance.ShowAlertPanel(226, 227);
        if (newAccountLoggedInDelegate != null)
        {
            newAccountLoggedInDelegate();
        }
    }
    
    public void ReCreateAccountFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        Debug.LogError("ReCreateAccountFailedHandler(" + iErrorCode + ")" + iErrorMessage);
        LoadingModel.instance.StopBusySpin();
        AccountLoginModel.instance.ShowAlertPanel("Account Creation Failed", iErrorMessage);
    }
    
    /// <summary>
    /// Clears every account field locally and with the Facebook session, saves the account without
    /// its token, then shows the locked login panel so the player has to log in again.
    /// </summary>
    public void LogoutUser()
    {
        // Logs out of Facebook before any local field is cleared.
        FaceBookModel.instance.Logout();

        isRegistered = false;
        isLoginThroughFaceBook = false;
        SetAuthToken(string.Empty);
        SetAccountEmail(string.Empty);
        // The save runs after the token and email are cleared but before the login name and
        // Facebook fields are.
        GameModel.instance.SaveGame(true);
        SetLoginName(string.Empty);
        facebookID = string.Empty;
        facebookName = string.Empty;
        isRegistered = false;
        isLoginThroughFaceBook = false;
        AccountLoginModel.instance.ShowLockedLoginPanel("PlayerModel - player chose to log out");
        AccountLoginModel.instance.ShowAlertPanel(126, 234);
    }
    
    /// <summary>
    /// Chooses between registering a new Facebook account and linking Facebook to the current one.
    /// With a null or empty auth token the request is a register. For example, auth_Token "" gives
    /// length 0 and goes to FaceBookRegister. Both requests share the same handlers.
    /// </summary>
    public void FacebookCreateUser(string iUsername)
    {
        string tFacebookUserID = FaceBookModel.instance._userId;
        string tFacebookAccessToken = FaceBookModel.instance.GetAccessToken();
        string tFaceBookAccountAlreadyTiedAuthToken = string.Empty;
        if (GameModel.instance.playerModel.auth_Token != null)
        {
            tFaceBookAccountAlreadyTiedAuthToken = GameModel.instance.playerModel.auth_Token;
        }
        AccountLoginModel.instance.ClosePanel(false);
        // The localized spinner text is replaced straight away by the blank spinner started in
        // each branch.
        LoadingModel.instance.ShowBusySpin(LocalizationModel.GetLocalizedString(235));
        if(auth_Token == null || tFaceBookAccountAlreadyTiedAuthToken.Length < 1)
        {

            LoadingModel.instance.ShowBusySpin(string.Empty);
            WebModel.instance.FaceBookRegister(0, tFacebookUserID, iUsername, tFacebookAccessToken, FacebookCreateUserSuccessHandler, FacebookCreateUserFailedHandler);
        }
        else
        {
            LoadingModel.instance.ShowBusySpin(string.Empty);
            WebModel.instance.FaceBookLinkAccount(0, tFacebookUserID, iUsername, tFacebookAccessToken, FacebookCreateUserSuccessHandler, FacebookCreateUserFailedHandler);
        }

    }

    // Created for a bug that Facebook gives two separate IDs to the same user when one switch between platform to mobile application
    public void FacebookLinkUser(string iFacebookID, string iFacebookAuth)
    {
        // Sends a link request with no username, using the given Facebook ID and auth in place of
        // the ones held by FaceBookModel.
        WebModel.instance.FaceBookLinkAccount(0, iFacebookID, null, iFacebookAuth, FacebookCreateUserSuccessHandler, FacebookCreateUserFailedHandler);
    }

    /// <summary>
    /// Passing true marks the sync as a first login. ResyncEverything runs after the account UI is
    /// unlocked and the alert is shown.
    /// </summary>
    public void FacebookCreateUserSuccessHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        isRegistered = true;
        isLoginThroughFaceBook = true;
        SyncPlayerInfoConnectionSuccessfulHandler(iResult, true);
        GameModel.instance.GameModelUnlockPlayerAccountUI();
        AccountLoginModel.instance.ClosePanel(false);
        AccountLoginModel.instance.ShowAlertPanel(226, 236);
        AnalyticsModel.instance.PlayerCreatedNewAccount();
        LoadingModel.instance.ResyncEverything();
        
        if (newAccountLoggedInDelegate != null)
        {
            newAccountLoggedInDelegate();
        }
    }

    /// <summary>
    /// The yes choice of the prompt shown for an already-linked Facebook account: it logs in with
    /// the current Facebook session instead of creating a new account.
    /// </summary>
    public void UseFacebookTiedAccountHandler()
    {
        AccountLoginModel.instance.ClosePanel(true);
        FacebookLoginUser(FaceBookModel.instance._userId, FaceBookModel.instance.GetAccessToken());
    }

    public void DontUseFacebookTiedAccountHandler()
    {
        FaceBookModel.instance.Logout();
        AccountLoginModel.instance.ClosePanel(true);
    }
    
    /// <summary>
    /// The 400 test uses Contains, while FacebookLoginUserFailedHandler compares the code for
    /// equality.
    /// </summary>
    public void FacebookCreateUserFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        //ERROR 400 is that the Facebook has been tied to an account already
        if (iErrorCode.Contains(GHConst.ERROR_CODE_400))
        {
            AccountLoginModel.instance.ShowYesNoPromptPanel(LocalizationModel.GetLocalizedString(240), LocalizationModel.GetLocalizedString(241),
                                                            LocalizationModel.GetLocalizedString(48), LocalizationModel.GetLocalizedString(49),
                UseFacebookTiedAccountHandler, DontUseFacebookTiedAccountHandler);
        }
        else
        {
            AccountLoginModel.instance.ShowAlertPanel(74, 237);
        }
    }
    
    /// <summary>
    /// facebookID is stored before the request, so it stays set even if the login fails.
    /// </summary>
    public void FacebookLoginUser(string iFacebookID, string iFacebookAuth)
    {
        facebookID = iFacebookID;
        LoadingModel.instance.ShowBusySpin(string.Empty);
        WebModel.instance.FaceBookLogin(0, iFacebookID, iFacebookAuth, FacebookLoginUserSuccessHandler, FacebookLoginUserFailedHandler);
        
    }

    /// <summary>
    /// With a token, it marks the player registered through Facebook and starts a first-login sync.
    /// Without a token, nothing changes except that the spinner stops.
    /// </summary>
    public void FacebookLoginUserSuccessHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();

        if (iResult.ContainsKey(GHConst.field_auth_token))
        {
            Debug.Log("new auth token received");
            SetAuthToken((string) iResult[GHConst.field_auth_token]);
            isRegistered = true;
            isLoginThroughFaceBook = true;
            SyncPlayerModel(true, "PlayerModel - FacebookLoginSuccess");
            GameModel.instance.GameModelUnlockPlayerAccountUI();
            AccountLoginModel.instance.ClosePanel(false);
            isRegistered = true;
            isLoginThroughFaceBook = true;
            if (newAccountLoggedInDelegate != null)
            {
                newAccountLoggedInDelegate();
            }
        }
    }

    /// <summary>
    /// An exact 400 code opens the Facebook name panel. Any other error ends the Facebook session
    /// and shows an alert.
    /// </summary>
    private void FacebookLoginUserFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        LoadingModel.instance.StopBusySpin();
        Debug.LogError("FacebookLoginUserFailedHandler:(" + iErrorCode + ")" + iErrorMessage);
        if(iErrorCode == GHConst.ERROR_CODE_400)
        {
            AccountLoginModel.instance.ShowPanel(AccountPanelType.FaceBookName);
        }
        else
        {
            Debug.LogError("FacebookLoginUserFailedHandler(" + iErrorCode + ")" + iErrorMessage);
            FaceBookModel.instance.Logout();

            AccountLoginModel.instance.ShowAlertPanel(238, 239);
        }
    }

    /// <summary>
    /// A Unity coroutine: it does nothing unless started with StartCoroutine from a MonoBehaviour,
    /// and it builds the objectives after a 5-second wait.
    /// </summary>
    public IEnumerator CreateDailyObjectiveSoon()
    {
        yield return new WaitForSeconds(5);

        CreateDailyObjectives();
    }

    /// <summary>
    /// Rebuilds the objective list so that each entry's index equals its objective number, from 0
    /// to 3. AddToCurrentDailyObjective indexes this list by currentDailyObjective. Objective 0 has
    /// empty description arrays and all-zero values, and stands for no active objective.
    /// </summary>
    public void CreateDailyObjectives()
    {
        allDailyObjectives = new List<DailyObjectiveInfo>();
        
        //currentDailyObjective 0
        string[] tDescriptions = new string[GHConst.LANGUAGE_COUNT];
        string[] tDescriptionPlural = new string[GHConst.LANGUAGE_COUNT];
        DailyObjectiveInfo tObjective0 = new DailyObjectiveInfo(0, tDescriptions, tDescriptionPlural, 0, 0, 0, 0);
        allDailyObjectives.Add(tObjective0);

        //currentDailyObjective 1
        string[] tDescriptionsObjective1 = new string[GHConst.LANGUAGE_COUNT];
        string[] tDescriptionPluralObjective1 = new string[GHConst.LANGUAGE_COUNT];
        // The empty arrays created just above are replaced by the localized ones.
        tDescriptionsObjective1 = LocalizationModel.GetLocalizedStrings(183);
        tDescriptionPluralObjective1 = LocalizationModel.GetLocalizedStrings(326);
        DailyObjectiveInfo tObjective1 = new DailyObjectiveInfo(1, tDescriptionsObjective1, tDescriptionPluralObjective1, 500, 0, 0, 1);
        allDailyObjectives.Add(tObjective1);

        //currentDailyObjective 2
        string[] tDescriptionsObjective2 = LocalizationModel.GetLocalizedStrings(185);
        string[] tDescriptionPluralObjective2 = LocalizationModel.GetLocalizedStrings(327);
        DailyObjectiveInfo tObjective2 = new DailyObjectiveInfo(2, tDescriptionsObjective2, tDescriptionPluralObjective2, 0, 10, 0, 5);
        allDailyObjectives.Add(tObjective2);

        //currentDailyObjective 3
        string[] tDescriptionsObjective3 = LocalizationModel.GetLocalizedStrings(187);
        string[] tDescriptionPluralObjective3 = LocalizationModel.GetLocalizedStrings(328);
        DailyObjectiveInfo tObjective3 = new DailyObjectiveInfo(3, tDescriptionsObjective3, tDescriptionPluralObjective3, 0, 0, 1, 5);
        allDailyObjectives.Add(tObjective3);
    }

    public void SetCurrentDailyObjective(int iObjective)
    {
        currentDailyObjective = iObjective;
    }

    public void SetCurrentDailyObjectiveProgress(int iProgress)
    {
        currentDailyObjectiveProgress = iProgress;
    }

    /// <summary>
    /// Needs CreateDailyObjectives to have run, and currentDailyObjective must be from 0 to 3.
    /// Objective 0 ignores the call, and objective 3 counts only position 1. Progress is clamped at
    /// the objective's totalProgress, and the completion announcement is queued each time a
    /// counting call reaches that total, including calls made after completion.
    /// </summary>
    public void AddToCurrentDailyObjective(int iPostion)
    {
        if (currentDailyObjective == 0)
        {
            return;
        }

        if (currentDailyObjective == 3)
        {
            if (iPostion == 1)
            {
                currentDailyObjectiveProgress++;
                if (currentDailyObjectiveProgress >= allDailyObjectives[currentDailyObjective].totalProgress)
                {
                    MenuHandler.instance.statusBar.QueueAnAnniuncement(AnnouncementID.CompletedObjective);
                    currentDailyObjectiveProgress = allDailyObjectives[currentDailyObjective].totalProgress;
                }
            }
        }
        else
        {
            currentDailyObjectiveProgress++;
            if (currentDailyObjectiveProgress >= allDailyObjectives[currentDailyObjective].totalProgress)
            {
                MenuHandler.instance.statusBar.QueueAnAnniuncement(AnnouncementID.CompletedObjective);
                currentDailyObjectiveProgress = allDailyObjectives[currentDailyObjective].totalProgress;
            }
        }
        
    }

}
