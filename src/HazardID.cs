/// <summary>
/// Hazard IDs; testHazard is -1, so none takes the value zero.
/// </summary>
public enum HazardID
{
	testHazard = -1,
	none,
	Fall,
	Mushroom,
	MushroomSmall,
	MushroomGroup
}
