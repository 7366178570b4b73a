using UnityEngine;
using UnityStandIn;
using static GamePrefabs;

// The boss level's room (LoadingMap.roomBossPrefab), placed at (132, 186).
public static class BossRoom
{
    public static GameObject Build(GamePrefabs prefabs)
    {
        var go = Engine.Prefab("Boss Room");
        Sprite(go);
        var room = go.AddComponent<Room>();
        room.width = 3;
        room.height = 2;
        room.doors = new RoomDoor[0];
        go.AddComponent<VariantsData>();
        go.AddComponent<FinalBossRoom>();
        return go;
    }
}
