// Paint layer of an item in the room editor (Grid)
public enum GridLayer
{
    Walls,
    Enemies,
    Miscellanea,
    MiscellaneaBackground,
    Destructibles
}

// Stage a room variant belongs to (All = every stage)
public enum Stage
{
    All,
    Stage1,
    Stage2,
    Stage3
}
