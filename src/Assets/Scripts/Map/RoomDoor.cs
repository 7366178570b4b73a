// A door slot of a room: its side, whether it is open, and once the map is linked,
// the room behind it and the matching slot of that room.
[System.Serializable]
public class RoomDoor
{
    public Direction doorDirection;
    public bool active;
    public Room room;
    /// <summary>
    /// Left out of serialization, so copies made by Instantiate start without this link.
    /// </summary>
    [System.NonSerialized]
    public RoomDoor otherRoomDoor;
}
