using System.Collections.Generic;

// Bookkeeping of the generated rooms: how many rooms of each size and door layout the generator asked for
public class RoomStatistics : Singleton<RoomStatistics>
{
    // A room whose door triggers do nothing while it is set (none during a run)
    public Room currentRoom;

    private Dictionary<string, int> _rooms = new Dictionary<string, int>();

    public void Add(int width, int height, bool[] doorsActive)
    {
        string key = width + "x" + height + " ";
        for (int i = 0; i < doorsActive.Length; i++)
        {
            key += doorsActive[i] ? "1" : "0";
        }

        int count;
        _rooms.TryGetValue(key, out count);
        _rooms[key] = count + 1;
    }
}
