using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class RunStartTests : EngineTest
{
    [Fact]
    public void PlayTakesTheFeeLoadsAGeneratedDungeonAndEntersIt()
    {
        // ten levels of the EntryCost upgrade: the fee is 80% of the gold (the upgrades screen sets the stat from them)
        EnterDungeon(7, save =>
        {
            save.statsPermanents.level = 11;
            SetLevel(save, StatType.EntryCost, 10);
        });
        Engine.Run(1);

        // the game scene: the fee is taken at once, the loading screen shows an advice
        Assert.Equal(State.LoadingMap, GameManager.Instance.GetState());
        float entryCost = PlayerManager.Instance.statsTemp.entryCost;
        Assert.InRange(entryCost, 0.79f, 0.81f);
        // The fee rounds up: from 1000 gold at 0.8, CeilToInt(800) = 800 is taken and 200 is left.
        Assert.Equal(1000 - Mathf.CeilToInt(1000 * entryCost), SaveManager.Instance.saveData.Gold);
        string advice = TextOf("Advice Text");
        Assert.True(Shown("Advice Text"));
        // A text starting with "advice" would be the untranslated key, not the advice itself.
        Assert.False(string.IsNullOrEmpty(advice) || advice.StartsWith("advice"), advice);

        Engine.Run(8);
        Assert.Equal(State.Game, GameManager.Instance.GetState());
        Assert.True(Shown("Game Screen"));
        Assert.False(Shown("Loading Screen"));
        Assert.True(PlayerManager.Instance.gameObject.activeInHierarchy);

        var rooms = new List<Room>();
        Transform map = MapGenerator.Instance.transform;
        for (int i = 0; i < map.childCount; i++)
            rooms.Add(map.GetChild(i).GetComponent<Room>());
        Room start = rooms[0];
        Assert.StartsWith("Init Room", start.name);
        Assert.True(start.gameObject.activeInHierarchy);
        Assert.InRange(rooms.Count, 3, 20);

        // the hero stands in the first room, whose bounds hold the camera
        Vector3 hero = PlayerManager.Instance.transform.position;
        // The first room spans 12 units to each side of its centre in x and 6 in y.
        Assert.InRange(hero.x, start.transform.position.x - 12, start.transform.position.x + 12);
        Assert.InRange(hero.y, start.transform.position.y - 6, start.transform.position.y + 6);

        // one final room, no two rooms on one map cell (12 units a side), open doors linked both ways
        var cells = new HashSet<(int, int)>();
        int finals = 0;
        foreach (Room room in rooms)
        {
            if (room.name.StartsWith("Final Room"))
                finals++;
            Vector3 p = room.transform.position;
            for (int x = 0; x < room.width; x++)
                for (int y = 0; y < room.height; y++)
                    Assert.True(cells.Add((Mathf.RoundToInt(p.x / 12 - room.width / 2f + x + 0.5f), Mathf.RoundToInt(p.y / 12 - room.height / 2f + y + 0.5f))), room.name + " overlaps");
            foreach (RoomDoor door in room.doors)
            {
                if (!door.active)
                    continue;
                Assert.NotNull(door.room);
                // The door on the far side must lead back to this room.
                Assert.Same(room, door.otherRoomDoor.room);
                Assert.True(door.otherRoomDoor.active);
            }
        }
        Assert.Equal(1, finals);

        // every room is reached from the first one through open doors
        var reached = new HashSet<Room> { start };
        // This is a depth-first walk over open doors; reached.Add is false for a room already
        // seen, so no room is pushed twice.
        var next = new Stack<Room>(reached);
        while (next.Count > 0)
            foreach (RoomDoor door in next.Pop().doors)
                if (door.active && reached.Add(door.room))
                    next.Push(door.room);
        // A room left out of the walk means it cannot be reached.
        Assert.Equal(rooms.Count, reached.Count);
    }

    // The run's generator over several seeds: every open door slot lies on its side by the layout, leads to the room
    // across that cell edge and is linked both ways with that room's opposite slot; the room count stays bounded
    [Fact]
    public void GeneratedMapsLinkEachDoorBothWaysToTheRoomOnItsSideWithABoundedRoomCount()
    {
        StartRun();
        for (int seed = 1; seed <= 5; seed++)
        {
            Engine.Seed(seed);
            MapGenerator.Instance.GenerateMap();
            Engine.Frame();
            // The true flag also counts inactive rooms, which is every room but the current one.
            Room[] rooms = MapGenerator.Instance.GetComponentsInChildren<Room>(true);
            // GenerateMap grows rooms until they and their open doors pass 10, adds the final room, then closes the doors
            // left open with close rooms and little rooms
            Assert.InRange(rooms.Length, 8, 16);
            foreach (Room room in rooms)
                for (int k = 0; k < room.doors.Length; k++)
                {
                    RoomDoor door = room.doors[k], other = door.otherRoomDoor;
                    if (!door.active)
                        continue;
                    var slot = Slot(room, k);
                    Assert.Equal(slot.side, door.doorDirection);
                    int back = Array.IndexOf(door.room.doors, other);
                    Assert.True(back >= 0 && other.active && other.room == room && other.otherRoomDoor == door, room.name + " slot " + k);
                    var otherSlot = Slot(door.room, back);
                    // Seen from the other room, the inside and beyond cells are swapped.
                    Assert.Equal((slot.inside, slot.beyond), (otherSlot.beyond, otherSlot.inside));
                }
        }
    }

    // A door slot's side by the layout ([0,w) top, [w,2w) bottom, [2w,2w+h) left, then right), the room's map cell at
    // it and the cell beyond it (rooms stand at the centre of their cells, 12 units a side)
    static (Direction side, (int, int) inside, (int, int) beyond) Slot(Room room, int k)
    {
        int w = room.width, h = room.height;
        // This is the room's lower-left map cell. For w = 3 centred at x = 24 it is 24 / 12 - 1 =
        // 1, so the room covers cells 1 to 3.
        int x = Mathf.RoundToInt(room.transform.position.x / 12 - (w - 1) / 2f), y = Mathf.RoundToInt(room.transform.position.y / 12 - (h - 1) / 2f);
        // For w = 2 and h = 1, slots 0 and 1 are top, 2 and 3 bottom, 4 left and 5 right.
        if (k < w)
            return (Direction.Top, (x + k, y + h - 1), (x + k, y + h));
        if (k < 2 * w)
            return (Direction.Bottom, (x + k - w, y), (x + k - w, y - 1));
        if (k < 2 * w + h)
            return (Direction.Left, (x, y + k - 2 * w), (x - 1, y + k - 2 * w));
        return (Direction.Right, (x + w - 1, y + k - 2 * w - h), (x + w, y + k - 2 * w - h));
    }
}
