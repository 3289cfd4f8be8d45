/// <summary>
/// Stage identifiers from MagicForest at 1 to BambooForest at 7, leaving 0 unnamed.
/// </summary>
public enum StageID
{
    MagicForest = 1,  
    SnowyMountain,
    PirateBay,
    MysticLand,
    ParadiceFalls,
    CandyLand,
    BambooForest,
}
