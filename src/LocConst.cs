/// <summary>
/// Ids of Documents/Localization rows for LocalizationModel (1200 and up).
/// </summary>
public static class LocConst
{
	public const int BLUETOOTH_ERROR_ALERT_BODY = 1200;
	public const int BLUETOOTH_ERROR_ALERT_TITLE = 1201;
	public const int EGGS_WITH_TEXT = 1202;
	public const int HIW_EGG = 1203;
	public const int OBSOLETE_VERSION_ALERT_BODY = 1204;
	public const int OBSOLETE_VERSION_ALERT_TITLE = 1205;
}
