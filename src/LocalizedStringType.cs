/// <summary>
/// Ids of Documents/Localization rows for LocalizationModel (1500 and up).
/// </summary>
public static class LocalizedStringType
{
	public const int Buy = 1500;
	public const int CoinFundingTitle = 1501;
	public const int DiamondFundingTitle = 1502;
	public const int FundingAverage = 1503;
	public const int FundingDescription = 1504;
	public const int FundingLots = 1505;
	public const int Watch = 1506;
}
