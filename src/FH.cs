/// <summary>
/// Ids of the login panel's Documents/Localization rows (1100 and up).
/// </summary>
public static class FH
{
	/// <summary>
	/// Each id is passed to LocalizationModel.GetLocalizedString(int), which looks up the
	/// Documents/Localization row whose key cell is the id's decimal text, so ACCT_LOGIN_ERROR
	/// reads row 1100; an id with no row shows the number itself.
	/// </summary>
	public static class TRANSLATION
	{
		public const int ACCT_LOGIN_ERROR = 1100;
		public const int CREATE = 1101;
		public const int ENTER_PASSWORD = 1102;
		public const int ENTER_USERNAME = 1103;
		public const int ERROR_PASSWORD_REQUIRED = 1104;
		public const int ERROR_USERNAME_MIN_LENGTH = 1105;
		public const int ERROR_USERNAME_REQUIRED = 1106;
		public const int ERROR_USERNAME_SPECIAL_CHARS = 1107;
		public const int LOGIN = 1108;
		public const int LOGIN_TITLE = 1109;
		public const int LOGOUT_WARNING = 1110;
		public const int NEW_DISPLAY_NAME = 1111;
		public const int NO = 1112;
		public const int PASSWORD = 1113;
		public const int PASSWORD_MIN_LENGTH = 1114;
		public const int PASSWORD_POP_WEAK = 1115;
		public const int PASSWORD_REQUIRED = 1116;
		public const int TAP_WHERE_REQUIRED = 1117;
		public const int USERNAME_MIN_LENGTH = 1118;
		public const int USERNAME_REQUIRED = 1119;
		public const int USERNAME_SPECIAL_CHARS = 1120;
		public const int USER_NAME = 1121;
		/// <summary>
		/// Ids run one apart in ordinal name order; two constants sharing a number would read the
		/// same row.
		/// </summary>
		public const int YES = 1122;
	}
}
