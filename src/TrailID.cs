/// <summary>
/// Trail identifiers, from none at 0 to Lightning at 8.
/// </summary>
public enum TrailID
{
	none = 0,
	Stars,
	Leaves,
	Bubbles,
	SnowFlakes,
	Skulls,
    Fire,
    Frost,
    Lightning
}
