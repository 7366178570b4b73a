using System.Collections.Generic;

// Bookkeeping of the generated rooms: how many rooms of each size and door layout the generator asked for
public class RoomStatistics : Singleton<RoomStatistics>
{
    // The room just entered through a door (DoorTrigger): the door triggers that the player stands in on arrival do nothing
    public Room currentRoom;

    private Room _arrivedRoom;
    private Dictionary<string, int> _rooms = new Dictionary<string, int>();

    // Those triggers report the player in the physics step after the door's: the room is let go before the next one
    private void FixedUpdate()
    {
        // A room survives the first physics step after it is set and is cleared at the second;
        // setting the same room again does not extend it.
        if (currentRoom == _arrivedRoom)
            currentRoom = null;
        _arrivedRoom = currentRoom;
    }

    public void Add(int width, int height, bool[] doorsActive)
    {
        // Example key: a 2x1 room with six slots, doors on the first and fourth, gives "2x1
        // 100100".
        string key = width + "x" + height + " ";
        for (int i = 0; i < doorsActive.Length; i++)
        {
            key += doorsActive[i] ? "1" : "0";
        }

        int count;
        // TryGetValue leaves count at 0 for a new key, so the first Add stores 1.
        _rooms.TryGetValue(key, out count);
        _rooms[key] = count + 1;
    }
}
