/// <summary>
/// Free reward task sources, with Unknown as the default zero value.
/// </summary>
public enum FreeRewardTaskType
{
    Unknown,
    Facebook,
    GHWebsite,
    Twitter,
    Ads
}
