/// <summary>
/// Panel states: None is -1, League 0 and Friends 1, so League is the default.
/// </summary>
public enum LeaguePanelState
{
  None    = -1,
  League  = 0,
  Friends,
}
