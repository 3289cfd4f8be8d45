/// <summary>
/// Announcement kinds for level and league changes, tutorials and completed objectives.
/// </summary>
public enum AnnouncementID
{
    LevelUp,
    LeagueUp,
    LeagueDown,
    LeagueTutorial,
    ItemInfoTutorial,
    CompletedObjective
}
