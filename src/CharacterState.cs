/// <summary>
/// Character race states; none is -1, so waitingToRace takes the value zero.
/// </summary>
public enum CharacterState
{
    none = -1,
    waitingToRace,
    racing,
    respawning,
    mountedRespawning,
    mountedRacing,
    finishedRace
}
