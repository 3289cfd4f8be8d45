/// <summary>
/// Sealed classes that group constants: lowercase string codes for message kinds, friend states,
/// egg types and reward types, and the integers 0 to 4 as mount statistic slots. Because each value
/// is const, it is copied into every caller at compile time, so a changed value only reaches
/// callers once they are rebuilt.
/// </summary>
public sealed class BackgroundMessageType
{
    public const string FriendInvite = "friend_invite";
    public const string ChatMessage  = "chat_message";
    public const string GameInvite = "game_invite";
    public const string FriendRequestAccepted = "accept_friend_request";
    public const string FriendRequestRejected = "reject_friend_request";
    public const string SystemMessage = "system_message";
    public const string RewardMessage = "reward_message";
    public const string ShutDownGame = "shut_down_game";
    public const string Error = "error";
}

public sealed class MountStats
{
    public const int MountBoostAmount = 0;
    public const int MountAttackDuration = 1;
    public const int RespawnTime = 2;
    public const int MountTotalDuration = 3;
    public const int Special = 4; // OilGun
}

public sealed class FriendState
{
    /// <summary>
    /// Friend states use three-letter codes rather than the full words the other groups use, so
    /// stored or compared values must use these exact abbreviations.
    /// </summary>
    public const string Stranger = "str";
    public const string Requested = "req";
    public const string Accepted = "acc";
    public const string Rejected = "rej";
    public const string Ignored = "ign";
}

public sealed class EggType
{
    public const string White = "white";
    public const string Golden = "golden";
    public const string Legendary = "legendary";
}

public sealed class RewardType
{
    // Could add more!
    public const string PointReset = "point_reset_1";
}
