/// <summary>
/// Ids of Documents/Localization rows for LocalizationModel (1000 and up). LoadingText12_1 to
/// 15_1 are the tips numbered 12 to 15.
/// </summary>
public static class LocID
{
	/// <summary>
	/// Each id becomes its row key through ToString, so Empty reads the row keyed 1000; when no
	/// such row exists every language answers the text 1000.
	/// </summary>
	public const int Empty = 1000;
	/// <summary>
	/// A tip's id is 1000 plus its number, from LoadingText1 at 1001 to LoadingText29 at 1029, so
	/// tip n is 1000 + n.
	/// </summary>
	public const int LoadingText1 = 1001;
	public const int LoadingText2 = 1002;
	public const int LoadingText3 = 1003;
	public const int LoadingText4 = 1004;
	public const int LoadingText5 = 1005;
	public const int LoadingText6 = 1006;
	public const int LoadingText7 = 1007;
	public const int LoadingText8 = 1008;
	public const int LoadingText9 = 1009;
	public const int LoadingText10 = 1010;
	public const int LoadingText11 = 1011;
	public const int LoadingText12_1 = 1012;
	public const int LoadingText13_1 = 1013;
	public const int LoadingText14_1 = 1014;
	public const int LoadingText15_1 = 1015;
	/// <summary>
	/// Tips from 16 on carry no suffix, but their ids follow the same rule of 1000 plus the number.
	/// </summary>
	public const int LoadingText16 = 1016;
	public const int LoadingText17 = 1017;
	public const int LoadingText18 = 1018;
	public const int LoadingText19 = 1019;
	public const int LoadingText20 = 1020;
	public const int LoadingText21 = 1021;
	public const int LoadingText22 = 1022;
	public const int LoadingText23 = 1023;
	public const int LoadingText24 = 1024;
	public const int LoadingText25 = 1025;
	public const int LoadingText26 = 1026;
	public const int LoadingText27 = 1027;
	public const int LoadingText28 = 1028;
	public const int LoadingText29 = 1029;
	public const int Loading_Label = 1030;
	public const int No_Label = 1031;
	public const int Panel_WhatsNew = 1032;
	public const int Timeleft_Label = 1033;
	public const int TradePetPanel_Description = 1034;
	public const int TradePet_Description = 1035;
	public const int TradePet_TitleLabel = 1036;
	public const int TradePriceHeader_Label = 1037;
	public const int Tutorial_TextStep1 = 1038;
	public const int Tutorial_TextStep2 = 1039;
	public const int Tutorial_TextStep3 = 1040;
	public const int Tutorial_Title = 1041;
	public const int Yes_Label = 1042;
	/// <summary>
	/// These two follow Yes_Label rather than name order; the next free id is 1045, and ids up to
	/// 1099 stay clear of FH.TRANSLATION, which starts at 1100.
	/// </summary>
	public const int PurchaseSuccessful_Title = 1043;
	public const int PurchaseSuccessful_Description = 1044;
}
