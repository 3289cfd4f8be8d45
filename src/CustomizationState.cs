/// <summary>
/// Customization item states in order: locked, in store, purchased.
/// </summary>
public enum CustomizationState
{
	Locked,
	InStore,
	Purchased
}
