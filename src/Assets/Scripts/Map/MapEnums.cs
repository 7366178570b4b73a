// Side of a room or door, and a direction of the movement pad.
// MapGenerator indexes by (int)Direction and takes the opposite side as 0<->1, 2<->3.
public enum Direction
{
    Top = 0,
    Bottom = 1,
    Left = 2,
    Right = 3,
    None = 4
}

// State of each side of a map cell while the map is generated (a new cell can have doors everywhere)
public enum DoorStates
{
    CanHaveDoor,
    MustHaveDoor,
    ForforbiddenHaveDoor,
    GeneralDoor,
    UsedDoor
}
