/// <summary>
/// Item categories, with none first as zero, from weak projectiles to OverPower.
/// </summary>
public enum ItemCategory
{
	none,
	WeakProjectile,
	StrongProjectile,
	CloseCombat,
	SpeedBoost,
	Trap,
	OverPower
}
