/// <summary>
/// Screen the main menu is showing, from the main page to hero naming.
/// </summary>
public enum MenuState
{
    Main,
    Options,
    Credits,
    Controls,
    Upgrades,
    Store,
    MyHero,
    InfoUpgrade,
    HeroName
}
