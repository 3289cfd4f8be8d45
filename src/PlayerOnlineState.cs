/// <summary>
/// Player presence states, with Online at 0 so it is the default.
/// </summary>
public enum PlayerOnlineState
{
    Online = 0,
    Offline,
    InGame,
    Disabled
}
