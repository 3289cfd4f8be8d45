/// <summary>
/// Holds a single member, none, which therefore has the value zero.
/// </summary>
public enum BalloonAccessoryID
{
	none
}
