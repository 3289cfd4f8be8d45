/// <summary>
/// Server race states, from isConnectable at 0 to isEndingRace at 4.
/// </summary>
public enum ServerState
{
    isConnectable = 0,
    isReadyForRace,
    isStartingRace,
    isRacing,
    isEndingRace,
}
