/// <summary>
/// Which screen a missions panel belongs to: the menu or the game.
/// </summary>
public enum MissionPanelLocation
{
    Menu,
    Game
}
