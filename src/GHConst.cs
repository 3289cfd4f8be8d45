/*
 * A single static table of game-wide values shared across the client: gameplay tuning numbers, z
 * depths for layering character parts, Unity tag and layer identifiers, resource paths for data
 * files and LWF assets, server endpoint paths, request and response field keys, inline colour
 * codes and save-file naming. The const members are fixed into callers at compile time. The static
 * fields are ordinary mutable fields read at runtime, so code that assigns one changes it for
 * every reader. IAP_COUNT, OBJECTIVE_ID_COUNT and LANGUAGE_COUNT are computed once, when the class
 * is first used, from the number of names in their enums.
 */
using System;
using System.IO;
using P31RestKit;
using UnityEngine;

public static class GHConst
{
    public const int NUM_GAMES_SHOW_LEAGUE = 5;
    // Defaults
    public const BaseCharacterID DEFAULT_CHARACTER = BaseCharacterID.Dust;

    // Features
    public const bool USE_CARTOON_FX = true;
    /// <summary>
    /// Because this is const false, any branch on it is decided at compile time and mounts are
    /// treated as not granting invincibility.
    /// </summary>
    public const bool MOUNT_GIVES_INVINCIBILITY = false;

    // Game
    public const int MAX_PLAYERS = 4;
    public const int MAX_FRIENDS_ALLOWED = 50;
    public const float BASE_ACCELERATION = 13f;
    public const float BASE_TOPSPEED = 8.0f;
    /// <summary>
    /// A plain multiplier: 50 stars times 0.1 gives 5.0 coins, before any rounding a caller
    /// applies.
    /// </summary>
    public const float STAR_TO_COIN_MULTIPLIER = 0.1f;
    public const int EVTAZO_ADS_COIN_AMOUNT = 200;

    // Model View Dark Screen Duration
    public const float BANK_CLICK_DARK_SCREEN_DUR = 4f;
    // After GameObject is initialized (Awake, Start ada), I still need to initialize late
    public const float LATE_INIT_DURATION = 1f;
    // Account Limits
    public const int MIN_LOGIN_NAME_LENGTH = 6;
    /// <summary>
    /// Paired with MIN_LOGIN_NAME_LENGTH, these two values bound login names between 6 and 12
    /// characters.
    /// </summary>
    public const int MAX_LOGIN_NAME_LENGTH = 12;
    // Player Level Limits
    public const int LEVEL_TO_UNLOCK_MOUNT = 5;

    // Cameras
    public const float HUD_CAMERA_SIZE = 10f;
    /// <summary>
    /// 1.5 equals a 3:2 ratio, while IPAD_ASPECT_RATIO below evaluates to about 1.333.
    /// </summary>
    public const float MIN_ASPECT_RATIO = 1.5f;	//iPad
    /// <summary>
    /// Written as a float division so that the constant holds 4 divided by 3, about 1.3333, rather
    /// than an integer result.
    /// </summary>
    public const float IPAD_ASPECT_RATIO = 4.0f / 3.0f;

    // Positions
    public const float OFFSET_BETWEEN_CHARACTERS_Z = 0.2f;

    // Depth with new z for 2D in target camera (not depth just z!!!)
    public const float CHARACTERS_BASE_CHARACTER_Z = 0.089f; // Nothing relative because dust has hand and arm (2 can't be pulled out because of dynamic)
    /// <summary>
    /// Under the convention these comments follow, a smaller z is nearer the camera and draws in
    /// front. For example, the head at 0.085 sits just ahead of the body at 0.089, and the face
    /// accessory at 0.04 sits ahead of both.
    /// </summary>
    public const float CHARACTERS_BASE_CHARACTER_HEAD_Z = 0.085f; // Series
    // Accesssory
    public const float CHARACTERS_MOUNT_FRONT_Z = -0.01f; // Dio and Dust use this
    public const float CHARACTERS_FACE_ACCESSORY_Z = 0.04f; // all character use this
    // Attachables (Hat, Balloons)
    public const float CHARACTERS_HEAD_ACCESSORY_Z = 0f; // all character use this because for example hearthead is in 0, if anything in front, then u cant see hearthead
    public const float CHARACTERS_BALLOON_ACCESSORY_Z = 0.12f; // all character use this because for example party hat is 0.13, if anything in front, then we cant see party hat
    /// <summary>
    /// 0.19999 sits just under 0.2, the value of OFFSET_BETWEEN_CHARACTERS_Z, and just behind the
    /// jump swoosh at 0.18.
    /// </summary>
    public const float CHARACTERS_MOUNT_BEHIND_Z = 0.19999f; // sharkbot, robokitty
    /// <summary>
    /// The trail at 0.69 lies behind every body part and accessory above it, and in front of the
    /// ragdoll at 0.9.
    /// </summary>
    public const float CHARACTERS_TRAIL_Z = 0.69f;
    public const float CHARACTERS_JUMP_SWOOSH_Z = 0.18f; // For all as they have elbow (in dust and ice case)
    public const float CHARACTERS_BASE_RAGDOLL_Z = 0.9f; // Ragdoll puppet is a bit curved, so we need to show him clearly anywhere.
    public const float LIGHTNING_EFFECT_Z = 0.01f; // Is on stage floor ni game coordinate so I wont need to minus out
    public const float WEAPON_FRONT_Z = -0.15f; // all characters use this, Bird pipe is -0.15, ShroomBazooka is -0.1f, nothing in front of -0.15
    /// <summary>
    /// Weapons have two depths. At -0.15 they sit ahead of every character layer, and at 1.15 they
    /// sit behind all of them, including the ragdoll at 0.9. WEAPON_BEHIND_HAZARD_Z at 2 is further
    /// back still.
    /// </summary>
    public const float WEAPON_BACK_Z = 1.15f;
    public const float WEAPON_BEHIND_HAZARD_Z = 2;
    public const float MAIN_MENU_PANEL_Z = -50;
    public const float MAIN_MENU_PANEL_DELTA_Z = 4; // From the camera to the hud panel
    public const float LOADING_MODEL_Z = -60; // From MenuCamera
    // Game Tags
    public const string TAG_HAZARD = "Hazard";
    public const string TAG_ITEM_BOX = "ItemBox";
    public const string TAG_COIN = "Coin";
    public const string TAG_TURBO = "Turbo";
    public const string TAG_SLOW = "Slow";
    public const string TAG_STAGE_GROUND = "StageGround";
    public const string TAG_AI_NODE = "AINode";
    public const string TAG_PLAYER = "Player";
    // Game Layers
    public const int LAYER_DEFAULT = 0;
    public const int LAYER_PLAYERS = 8;
    public const int LAYER_STAGE_GROUND = 10;
    // Game
    public const string RES_HUD = "HUD/";
    public const float ITEMBOX_RANDOM_TIME = 2;
    //Account Creation
    public const string RES_SPRITE_ACCOUNT_CHECK = "accountCheck";
    public const string RES_SPRITE_ACCOUNT_CROSS = "accountCross";
    public const string RES_SPRITE_ACCOUNT_SANDIAL = "accountSandial";

    public const float LOBBY_COUNTDOWN_TIMER = 1f;
    public const float RACE_COUNTDOWN_TIMER = 5f;

    // File Paths
    public const string ITEM_CATEGORY_INFO_FILE = "Documents/ItemCategoryInfo";
    public const string ITEM_INFO_FILE = "Documents/ItemInfo";
    public const string WEAPON_INFO_FILE = "Documents/WeaponInfo";
    public const string STAGE_CHUNK_INFO_FILE = "Documents/StageChunkInfo";
    public const string CHARACTER_ITEM_INFO_FILE = "Documents/CharacterItemInfo";
    public const string CHARACTER_ANIMATION_INFO_FILE = "Documents/CharacterAnimationInfo";
    public const string PLAYER_LEVEL_INFO_FILE = "Documents/PlayerLevelInfo";
    public const string CHARACTER_ANIMATION_FLAGS_INFO_FILE = "Documents/AnimationFlags";
    public const string ITEM_FLAGS_INFO_FILE = "Documents/TrackFlags";
    public const string CUSTOMIZATION_INFO_FILE = "Documents/CustomizationInfo";
    public const string LEAGUE_ICON_INFO_FILE = "Documents/LeagueIconInfo";
    public const string OBJECTIVE_INFO_FILE = "Documents/ObjectiveInfo";
    public const string HELP_INFO_FILE = "Documents/HelpInfo";
    public const string MOUNT_INFO_FILE = "Documents/MountInfo";
    public const string LOCALIZATION_FILE = "Documents/Localization";

    // LWF Paths
    public const string BYTES_HEAD_ACCESSORY_PATH = "LWFSprites/AccessoriesHead/AccessoryHeadLWF";
    public const string TEXTURES_HEAD_ACCESSORY_PATH = "LWFSprites/AccessoriesHead/";
    public const string BYTES_FACE_ACCESSORY_PATH = "LWFSprites/AccessoriesFace/AccessoryFaceLWF";
    public const string TEXTURES_FACE_ACCESSORY_PATH = "LWFSprites/AccessoriesFace/";
    public const string BYTES_CLOTH_ACCESSORY_PATH = "LWFSprites/AccessoriesClothes/AccessoryClothLWF";
    public const string TEXTURES_CLOTH_ACCESSORY_PATH = "LWFSprites/AccessoriesClothes/";
    public const string BYTES_HEAD_PATH = "LWFSprites/Characters/headLWF";
    public const string BYTES_BODY_PATH = "LWFSprites/Characters/bodyLWF";
    public const string TEXTURES_CHARACTER_PATH = "LWFSprites/Characters/";

    /// <summary>
    /// This is static rather than const because C# cannot declare a Vector3 struct const. As a
    /// public static field it can be assigned, or have a single component changed, and the change
    /// is seen by every user.
    /// </summary>
    public static Vector3 POS_OFF_SCREEN = new Vector3(0, 0, 2000);

	/// <summary>
	/// Error codes are kept as strings, so an HTTP status such as 404 is matched as the text "404"
	/// and not as a number.
	/// </summary>
	public static String ERROR_CODE_UNKNOWN = "unknown";
    public static String ERROR_CODE_400 = "400";
    public static String ERROR_CODE_401 = "401";
    public static String ERROR_CODE_403 = "403";
    public static String ERROR_CODE_404 = "404";
    public static String ERROR_CODE_NEED_TO_UPDATE = "need_update";

    //Urls
    //Lobby
    public static String lobby_Create = "/actions/register_unity_server";
    public static String lobby_Race_Info = "/resources/race";
    public static String lobby_Status = "/resources/race";
    //Client race actions
    public static String action_join_race = "/actions/join_race";
    /// <summary>
    /// Joining action_race, a race id and action_leave_race gives
    /// "/resources/race/&lt;id&gt;/leave_race" with single slashes, because the first ends in a
    /// slash and the last begins with one.
    /// </summary>
    public static String action_race = "/resources/race/";
    public static String action_leave_race = "/leave_race";
    //Client player statuses
    public static String client_Register = "/actions/register";
    public static String client_Update_Email_Password = "/resources/player";
    public static String client_Relogin = "/resources/auth_token";
    public static String client_Facebook_Relogin = "/resources/auth_token_facebook";
    public static String client_Update_Password = "/actions/player/change_password";
    public static String client_Update_Email = "/resources/player";
    public static String client_Update_LoginName = "/actions/player/change_login_name";
    //Client player actions (used to GET/POST/PUT/DELETE)
    public static String action_get_player_info = "/resources/player";
    public static String action_if_player_exists = "/resources/advertising_id_info";
    public static String action_sync_mount_model = "/resources/mount_info";
    public static String action_equip = "/actions/equip_customizations";
    public static String action_purchase_new_customization = "/actions/purchase_customization";
    public static String action_quick_purchase_customization = "/actions/quick_purchase_customization";
    public static String action_buy_egg = "/actions/buy_egg_pack";
    public static String action_buy_slot = "/actions/buy_mount_slot";
    public static String action_collect_mount = "/actions/collect_mount";
    public static String action_hatch_egg = "/actions/hatch_egg";
    public static String action_quick_hatch = "/actions/quick_hatch";
    public static String action_sell_mount = "/actions/sell_mount";
    public static String action_trade_mount = "/actions/trade_mount";
    public static String action_featured_mount = "/resources/featured_mount";
    public static String action_purchased_customizations = "/resources/customizations";
    public static String action_get_server_vars = "/resources/server_vars";
    public static String action_get_server_time = "/resources/server_time";
    public static String action_get_league_info = "/resources/league";
    public static String action_verify_iap_ios = "/actions/iap_verify/ios";
    public static String action_verify_iap_android = "/actions/iap_verify/android";
    public static String action_verify_iap_amazon = "/actions/iap_verify/amazon";
    public static String action_reward_coins_diamonds = "/actions/reward/debug";
    public static String action_submit_post_race_score = "/resources/race_result";
    public static String action_player_purchase_level = "/actions/player/purchase_level";
    // - Hosts send the access_token with the fat client and log-in information with the facebook account_token
    public static String action_player_facebook = "/actions/register_facebook";
    public static String action_player_facebook_link = "/actions/link_facebook";
    public static String action_ad_reward = "/actions/reward/evtazo";
    public static String action_reward_read = "/actions/read_reward_message";
    //Facebook actions
    public static String action_update_advertising_id = "/actions/player/update_advertising_id";
    public static String action_s2s_confirm = "/actions/advertising/s2s_confirm";
    public static String action_facebook_invites = "/actions/invite_facebook_friends";
    //Objective Actions
    public static String action_get_current_objectives = "/resources/current_objectives";
    public static String action_collect_current_objective = "/actions/player/collect_objective";
    public static String action_skip_current_objective = "/actions/player/skip_objective";
    public static String field_objective_id = "objective_id";
    public static String field_current_objectives = "objectives";
    public static String field_next_objective = "next_objective";
    // Daily diamond actions
    public static String action_collect_daily_diamond = "/actions/collect_daily_diamonds";
    public static String field_daily_diamond_count = "daily_diamond_count";
    // Daily objective actions
    public static String action_collect_daily_objective = "/actions/collect_daily_objective";
    public static String field_first_play_of_day = "first_play_of_day";
    public static String field_daily_objective = "daily_objective";
    //Message parameter fields
    public static String field_customization_id = "customization_id";
    public static String field_egg_type = "egg_type";
    public static String field_egg_pack_id = "egg_pack";
    public static String field_payment_type = "payment_type";
    public static String field_unique_mount_id = "mount_id";
    public static String field_trade_id = "trade_id";
    public static String field_feature_mount_customization_id = "field_feature_mount_customization_id";
    public static String field_mounts = "mounts";
    public static String field_egg_counts = "egg_counts";
    public static String field_mount_slots = "mount_slots";
    public static String field_purchased_customizations = "purchased_customizations";
    public static String field_player_league_name = "league_name";
    public static String field_receipt = "receipt";
    public static String field_race_id = "race_id";
    public static String field_games_played = "games_played";
    public static String field_league_division = "division";
    /// <summary>
    /// The same key text serves more than one member. "name" here differs from
    /// field_player_league_name's "league_name", while "message" is shared by field_message and
    /// field_error_message, and "points" by several members.
    /// </summary>
    public static String field_league_name = "name";
    public static String field_league_listing = "listing";
    public static String field_league_listing_login_name = "login_name";
    public static String field_league_listing_display_name = "display_name";
    public static String field_league_listing_points = "points";
    public static String field_friends = "friends";
    public static String field_verification_code = "verification_code";
    public static String field_product_id = "product_id";
    public static String field_user_id = "user_id";
    public static String field_data = "data";
    public static String field_signature = "signature";
    public static String field_store_info = "store_info";
    public static String field_testing = "testing";
    public static String field_evtazo_ad_type = "type";
    public static String field_server_time = "server_time";
    public static String field_verification_result = "verification_result";
    public static String field_log = "log";

    /// <summary>
    /// These four are declared with lowercase string rather than String, but both name the same
    /// System.String type.
    /// </summary>
    public static string field_position = "place";
    public static string field_kills = "kills";
    public static string field_deaths = "deaths";
    public static string field_isDisconnected = "disconnected";

    public static String field_display_name = "display_name";
    public static String field_facebook_id = "facebook_id";
    public static String field_facebook_name = "facebook_name";
    public static String field_name_change_count = "name_change_count";
    public static String field_iap_count = "iap_count";

    // URL Linking
    public static String link_param_device_type = "d=";
    public static String link_param_version = "v=";
    public static String link_param_force_refresh = "r=";

    // Most common message fields
    public static String field_coins = "coins";
    public static String field_diamonds = "diamonds";
    public static String field_xp = "xp";
    public static String field_level = "level";
    public static String field_xp_to_level = "xp_to_level";
    public static String field_xp_to_level_next = "xp_to_level_next";
    public static String field_diamonds_to_level = "diamonds_to_level";
    public static String field_points = "points";
    public static String field_points_to_next_league = "points_to_next_league";
    public static String field_login_name = "login_name";
    public static String field_password = "password";
    public static String field_newpassword = "new_password";
    public static String field_email = "email";
    public static String field_auth_token = "auth_token";
    public static String field_race_password = "race_password";
    public static String field_public_ip = "public_ip";
    public static String field_race_start_time = "countdown_at";
    public static String field_udp_port = "udp_port";
    public static String field_image = "image";
    public static String field_needToCache = "needToCache";
    public static String field_chatDelivered = "delivered";
    public static String field_message = "message";
    public static String field_message_title = "message_title";
    public static String field_message_body = "message_body";
    public static String field_reward_type = "reward_type";
    public static String field_from_login_name = "from";
    public static String field_error_response = "_error";
    public static String field_http_code = "http_code";
    public static String field_error_message = "message";
    public static String field_facebook_token = "facebook_token";
    public static String field_status = "status";
    public static String field_online_status = "online_status";
    public static String field_hosted_by_player = "hosted_by_player";
    public static String field_mac_address = "mac";
    public static String field_invites = "invites";

    //Player Statuses
    public static String offline = "offline";
    public static String lobby = "lobby";
    public static String in_race = "in_race";

    // Connection status
    public static String field_request_id = "request_id";

    //Facebook statuses
    public static String field_invites_left = "facebook_invites_left";

    public static string field_device = "device_id";

    /// <summary>
    /// AI levels are bounded by 2 and 4.
    /// </summary>
    public static int AI_MIN_LEVEL = 2;
    public static int AI_MAX_LEVEL = 4;

    public static string SAVE_FILE_NAME = "SaveFile";
    /// <summary>
    /// The extension includes its leading dot, so SAVE_FILE_NAME + SAVE_FILE_NAME_EXTENSION gives
    /// "SaveFile.adat" without adding a separator.
    /// </summary>
    public static string SAVE_FILE_NAME_EXTENSION = ".adat";
    public static int SAVE_FILE_COUNT = 3;

    /* simplify data to be sent by storing all the default data into list. We loop through the list as per need instead of individually storing them*/
    public static String DATABASE_LEVEL = "level";
    public static String DATABASE_XP = "xp";
    public static String DATABASE_COINS = "coins";
    public static String DATABASE_DIAMONDS = "diamonds";
    /// <summary>
    /// DATABASE_RATING holds "points", the same text as field_points, and the other DATABASE_ keys
    /// repeat their field_ counterparts too.
    /// </summary>
    public static String DATABASE_RATING = "points";

    /// <summary>
    /// Each colour is a bracketed six-digit hex RGB code placed inline ahead of the text it
    /// colours; for example [#FFFFFF] is white.
    /// </summary>
    public static String COLOR_SMALL_NOTIFICATION_TITLE = "[#76ba25]";
    public static String COLOR_SMALL_NOTIFICATION_DESCRIPTION = "[#FFFFFF]";
    public static String COLOR_MY_NAME = "[#E89947]";
    public static String COLOR_OTHER_NAME = "[#95F5FC]";
    public static String COLOR_BRIGHT_RED = "[#b9150e]";
    public static String COLOR_ALERT_PANEL_TITLE = "[#499AAF]";
    public static String COLOR_ALERT_PANEL_DESCRIPTION = "[#74694F]";
    public static String COLOR_ALERT_PANEL_NAME = "[#86B14F]";
    public static String COLOR_DARK_BLUE = "[#33678a]";
    public static String COLOR_LIGHT_BLUE = "[#57bed9]";
    public static String COLOR_DIAMOND_BLUE = "[#42a8d6]";

    /// <summary>
    /// Evaluated once, at class initialization, from the enum's name count, so adding an IAPItem
    /// member raises this count with no edit here. Every name is counted, including two names that
    /// share one value.
    /// </summary>
    public static int IAP_COUNT = Enum.GetNames(typeof (IAPItem)).Length;

    public static int OBJECTIVE_ID_COUNT = Enum.GetNames(typeof (ObjectiveID)).Length;

    /// <summary>
    /// A literal 3, matching the three constants in EggType. Unlike the enum-based counts, this
    /// value does not update itself.
    /// </summary>
    public static int EGG_TYPE_COUNT = 3;

    public static int LANGUAGE_COUNT = Enum.GetNames(typeof (Language)).Length;

    public static string DEFAULT_MOUNT_UNIQUE_ID = "00000000000000000000000000000000";
    public static int LOGOUT_WARNING_MIN_LEVEL = 3;

    // AssetBundle and Font stuff
    public static string BUNDLE_SERVER_URL = "https://assetstream.example/AssetStream/";
    public static string BUNDLE_STAGES = "Stages/";
    public static string RES_FONT_FULL = "Font/Full/";
    public static string RES_FONT_PARTIAL = "Font/Numbers/";
    public static string BUNDLE_PLATFORM = "Android/";



}
