/// <summary>
/// Lobby states, implicitly numbered from Hidden at 0 to JoiningFriendlyMatchRoom at 8.
/// </summary>
public enum LobbyState
{
  Hidden=0,
  Idle,
  RequestingForRoom,
  InRoom,
  CountingDown,
  ConnectingToGame,
  ConnectedToGame,
  WaitingForFriendlyMatchRoom,
  JoiningFriendlyMatchRoom,
}
