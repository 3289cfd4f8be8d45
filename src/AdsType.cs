/// <summary>
/// Kinds of ad, with Unknown first so it takes the default value zero.
/// </summary>
public enum AdsType
{
    Unknown,
    RaceEndAds,
    FreeCoinAds,
    FreeDiamondAds,
    MoreGamesAds,
    LaunchAnnouncement,
    LaunchAds
}
