// Layer of room content a NestedPrefab belongs to (the room editor's paint layers)
public enum NestedType
{
    Enemies,
    Miscellanea,
    MiscellaneaBackground,
    Destructibles
}
