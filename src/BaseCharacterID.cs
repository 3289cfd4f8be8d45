/// <summary>
/// Base character IDs with explicit values one to fifteen, and none as zero.
/// </summary>
public enum BaseCharacterID
{
	none = 0,
	Joe = 1,
	Dust = 2,
	Macie = 3,
	Molly = 4,
	Spoon = 5,
	Robot = 6,
	Violet = 7,
	Vamp = 8,
	Ninja = 9,
	BlackGuy = 10,
	SuperBlackGirl = 11,
	Luchador = 12,
	Rabbit = 13,
	Alien = 14,
	Monk = 15
}
