/// <summary>
/// Sync states visible only inside the assembly, with NotSynced at 0 as the default.
/// </summary>
internal enum SyncState
{
  NotSynced = 0,
  Syncing,
  Synced,
}
