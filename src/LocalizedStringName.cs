/// <summary>
/// Ids of Documents/Localization rows for LocalizationModel (1400 and up).
/// </summary>
public static class LocalizedStringName
{
	public const int ADD_FRIENDS = 1400;
	public const int FRIENDS = 1401;
	public const int LEAGUE = 1402;
	public const int LOADING = 1403;
}
