/// <summary>
/// Objective progress states start at 1, so the default value 0 has no name.
/// </summary>
public enum ObjectiveState
{
    NotShowing = 1,
    Showing,
    Completed,
    Collected,
}
