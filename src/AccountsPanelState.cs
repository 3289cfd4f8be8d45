/// <summary>
/// Three account panel states: Normal, SecondTimeNoAuth and LoggedOut.
/// </summary>
public enum AccountsPanelState
{
    Normal,
    SecondTimeNoAuth,
    LoggedOut
}
