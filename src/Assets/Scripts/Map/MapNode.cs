using UnityEngine;

// One cell of MapGenerator's grid. The four-entry arrays are indexed by (int)Direction.
public class MapNode
{
    public MapPos position;
    public MapNode[] neighbours;
    public DoorStates[] doors;
    // Index in room.doors of this cell's door on each side
    public int[] doorSlot;

    public bool used;
    public int roomId;
    // Steps from the first room, -1 while unknown
    public int distance;
    public Color color;
    public Room room;

    /// <summary>
    /// All four-entry arrays start empty: neighbours stay null at the grid edge, and doors and
    /// doorSlot hold default values until MapGenerator fills them.
    /// </summary>
    public MapNode(int x, int y)
    {
        position = new MapPos(x, y);
        neighbours = new MapNode[4];
        doors = new DoorStates[4];
        doorSlot = new int[4];
        distance = -1;
        color = Color.black;
    }
}
