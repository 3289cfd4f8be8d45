/// <summary>
/// Three objective slots numbered one to three; zero matches no member.
/// </summary>
public enum CurrentObjective
{
    ObjectiveA = 1,
    ObjectiveB,
    ObjectiveC
}
