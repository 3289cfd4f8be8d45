/// <summary>
/// Menu view identifiers, from none at 0 through Game at 6.
/// </summary>
public enum MenuViewID
{
    none = 0,
    RaceHUD,
    PreRace,
    PostRace,
    Login,
    MainMenu,
    Game,
}
