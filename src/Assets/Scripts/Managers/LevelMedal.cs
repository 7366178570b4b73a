/// <summary>
/// Three outcomes of a level for its medal: none, earned, or Dead.
/// </summary>
public enum LevelMedal
{
    None,
    Medal,
    Dead
}
