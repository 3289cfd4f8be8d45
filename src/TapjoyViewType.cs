/// <summary>
/// Tapjoy view kinds, implicitly numbered 0 to 2 starting from OFFERWALL.
/// </summary>
public enum TapjoyViewType
{
	OFFERWALL,
	FULL_SCREEN_AD,
	VIDEO_AD
}
