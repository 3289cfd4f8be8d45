/// <summary>
/// Server connection states numbered 0 to 4, with waitingLobbyStatus as the default.
/// </summary>
public enum ServerConnectionState
{
    waitingLobbyStatus=0,
    waitingForPlayersToJoinLobby,
    playersLobbyToULink,
    PlayersConnected,
    EndingGameConnection,
}
