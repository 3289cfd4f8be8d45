/// <summary>
/// Stun animation indexes, explicitly int-backed and numbered 0 to 4.
/// </summary>
public enum StunnedAnimations : int
{
	TripForward = 0,
	TripBackward = 1,
	OuchFoot = 2,
	ScreenCrash = 3,
	LaunchBack = 4,
}
