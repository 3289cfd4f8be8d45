/// <summary>
/// Difficulty levels from VeryEasy at 1 to VeryHard at 5, leaving 0 unnamed.
/// </summary>
public enum StageDifficulty
{
    VeryEasy = 1,
    Easy,
    Medium,
    Hard,
    VeryHard,
}
