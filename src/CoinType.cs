/// <summary>
/// Currency kinds numbered from one, so the value zero matches no member.
/// </summary>
public enum CoinType
{
    Coin = 1,
    BlueCoin,
    Diamond
}
