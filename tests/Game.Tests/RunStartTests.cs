using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

public class RunStartTests : EngineTest
{
    [Fact]
    public void PlayTakesTheFeeLoadsAGeneratedDungeonAndEntersIt()
    {
        var saveManager = new GameObject("SaveManager").AddComponent<SaveManager>();
        saveManager.saveData = new SaveData { Gold = 1000, HasPlayTutorial = true, TutorialInGame = true };
        // ten levels of the EntryCost upgrade: the fee is 80% of the gold (the upgrades screen sets the stat from them)
        saveManager.saveData.statsPermanents.level = 11;
        saveManager.saveData.statsData[(int)StatType.EntryCost].actualLevel = 10;
        saveManager.saveData.statsData[(int)StatType.EntryCost].unlocked = true;
        saveManager.SaveLocal();
        Engine.Reset();
        Engine.Seed(7);

        // Play, the upgrades screen, Enter Dungeon and the confirmation: UIMenuManager.InitRun
        SceneManager.LoadScene("01_MainMenu");
        Engine.Run(1);
        Assert.True(Engine.Tap("Play"));
        Engine.Run(0.5f);
        Assert.True(Engine.Tap("Enter Dungeon"));
        Engine.Run(0.5f);
        Assert.True(Engine.Tap("Yes"));
        Engine.Run(1.5f);

        // the game scene: the fee is taken at once, the loading screen shows an advice
        Assert.Equal(State.LoadingMap, GameManager.Instance.GetState());
        float entryCost = PlayerManager.Instance.statsTemp.entryCost;
        Assert.InRange(entryCost, 0.79f, 0.81f);
        Assert.Equal(1000 - Mathf.CeilToInt(1000 * entryCost), SaveManager.Instance.saveData.Gold);
        string advice = Engine.Find("Advice Text").GetComponent<TextMeshProUGUI>().text;
        Assert.True(Engine.Find("Advice Text").activeInHierarchy);
        Assert.False(string.IsNullOrEmpty(advice) || advice.StartsWith("advice"), advice);

        Engine.Run(8);
        Assert.Equal(State.Game, GameManager.Instance.GetState());
        Assert.True(Engine.Find("Game Screen").activeInHierarchy);
        Assert.False(Engine.Find("Loading Screen").activeInHierarchy);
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
                Assert.Same(room, door.otherRoomDoor.room);
                Assert.True(door.otherRoomDoor.active);
            }
        }
        Assert.Equal(1, finals);

        // every room is reached from the first one through open doors
        var reached = new HashSet<Room> { start };
        var next = new Stack<Room>(reached);
        while (next.Count > 0)
            foreach (RoomDoor door in next.Pop().doors)
                if (door.active && reached.Add(door.room))
                    next.Push(door.room);
        Assert.Equal(rooms.Count, reached.Count);
    }
}
