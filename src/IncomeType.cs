/// <summary>
/// Income sources, with Unknown as the default zero value.
/// </summary>
public enum IncomeType
{
	Unknown,
	InGame,
	IAP,
	MiniGame,
	Rewards,
	Ads
}
