/// <summary>
/// Customization categories numbered from one, from base character to mount.
/// </summary>
public enum CustomizationType
{
	BaseCharacter = 1,
	Clothes,
	HeadAccessory,
	FaceAccessory,
	Trail,
	Mount
}
