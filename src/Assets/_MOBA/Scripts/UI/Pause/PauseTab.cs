/// <summary>
/// Tabs of the pause screen: spells, talents, stats and map.
/// </summary>
public enum PauseTab
{
    Spells,
    Talents,
    Stats,
    Map
}
