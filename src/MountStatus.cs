/// <summary>
/// MountInfo.mountStatus values; saved with the look, so they must not change.
/// </summary>
public sealed class MountStatus
{
	public const string Collected = "collected";
	public const string Hatching = "hatching";
}
