/// <summary>
/// League tiers: None is -1, Bronze1 is 1, and each tier counts up to BigBoss at 16, leaving 0
/// unnamed.
/// </summary>
public enum LeagueID
{
  None   = -1,
  Bronze1 = 1,
  Bronze2,
  Bronze3,
  
  Silver1,
  Silver2,
  Silver3,

  Gold1,
  Gold2,
  Gold3,

  Diamond1,
  Diamond2,
  Diamond3,

  Boss1,
  Boss2,
  Boss3,

  BigBoss,
}
