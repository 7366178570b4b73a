using UnityEngine;
using UnityStandIn;
using static GamePrefabs;

// The room prefabs of MapGenerator's arrays. A room of w x h map cells is 12w x 12h units around its origin
// (MapGenerator.roomSize and CameraController's pixelRelation). Its door slots follow Room.doors: on each side
// a gap in the wall with a filler wall (closed door) and a DoorTrigger just outside it (open door): side doors
// have a sill under the trigger, bottom doors a one-way platform over the gap. One-way platforms inside let the
// player climb to the upper rows and the top doors.
public class RoomPrefabs
{
    public const float Cell = 12;
    const float Gap = 4;

    public Room initRoom;
    public Room[] finalRooms;
    public GameObject[] generalRooms;
    public Room[] normalRooms;
    public Room[] closeRooms;
    public Room[] littleCloseRooms;

    readonly GamePrefabs _prefabs;

    public RoomPrefabs(GamePrefabs prefabs)
    {
        _prefabs = prefabs;

        initRoom = Build("Init Room", 2, 1, null);
        Place(initRoom, "Barrel", 0, 4, p => p.Destructible(Current, "BARREL", "Barrel"));
        Place(initRoom, "Vase", 0, 6, p => p.Destructible(Current, "VASE", "Vase"));

        string[] sides = { "Top", "Bottom", "Left", "Right" };
        finalRooms = new Room[4];
        for (int d = 0; d < 4; d++)
        {
            finalRooms[d] = Build("Final Room " + sides[d], 1, 1, sides[d][0] + "0");
            ExitDoor(finalRooms[d]);
        }

        generalRooms = new GameObject[9];
        for (int w = 1; w <= 3; w++)
            for (int h = 1; h <= 3; h++)
                generalRooms[(w - 1) * 3 + (h - 1)] = Content(Build("General Room " + w + "x" + h, w, h, null)).gameObject;

        normalRooms = new[]
        {
            Content(Build("Corridor", 1, 1, "L0 R0")),
            Content(Build("Shaft", 1, 1, "T0 B0")),
            Content(Build("Crossing", 1, 1, "T0 B0 L0 R0")),
            Content(Build("Crossing Up", 1, 1, "T0 L0 R0")),
            Content(Build("Crossing Down", 1, 1, "B0 L0 R0")),
            Content(Build("Hall", 2, 1, "L0 R0 T1")),
            Content(Build("Hall Down", 2, 1, "L0 R0 B0")),
            Content(Build("Tower", 1, 2, "B0 T0 L0 R1")),
            Content(Build("Tower Side", 1, 2, "L0 R1")),
            Content(Build("Big Hall", 2, 2, "L0 R1 T0 B1")),
            Content(Build("Gallery", 3, 1, "L0 R0 T1")),
            Content(Build("Well", 1, 3, "B0 T0 L1 R2")),
            Content(Build("Keep", 3, 2, "L0 R1 B2 T0")),
            Content(Build("Cloister", 2, 3, "L0 R2 T1 B0")),
            Content(Build("Great Hall", 3, 3, "L0 R0 T1 B2 L2 R2")),
        };

        closeRooms = new[]
        {
            Content(Build("Dead End Left", 2, 1, "L0")),
            Content(Build("Dead End Right", 2, 1, "R0")),
            Content(Build("Dead End Top", 1, 2, "T0")),
            Content(Build("Dead End Bottom", 1, 2, "B0")),
        };

        littleCloseRooms = new Room[4];
        for (int d = 0; d < 4; d++)
            littleCloseRooms[d] = Content(Build("Little Room " + sides[d], 1, 1, sides[d][0] + "0"));
    }

    // ---- the shell: walls, door slots, platforms ----

    // doors: "L0 R1 T0 ..." (side and index along it) for a room with fixed doors, null for a general room
    // whose doors MapGenerator sets (GeneralRoom.ActivateWalls then opens the walls)
    Room Build(string name, int w, int h, string doors)
    {
        var go = Engine.Prefab(name);
        Sprite(go);
        var room = go.AddComponent<Room>();
        room.width = w;
        room.height = h;
        room.doors = new RoomDoor[2 * w + 2 * h];
        go.AddComponent<VariantsData>();

        bool[] open = new bool[room.doors.Length];
        if (doors != null)
        {
            foreach (string door in doors.Split(' '))
            {
                int index = door[1] - '0';
                open[door[0] == 'T' ? index : door[0] == 'B' ? w + index : door[0] == 'L' ? 2 * w + index : 2 * w + h + index] = true;
            }
        }

        float left = -Cell * w / 2, right = Cell * w / 2, bottom = -Cell * h / 2, top = Cell * h / 2;
        var walls = new GameObject[room.doors.Length];
        var triggers = new GameObject[room.doors.Length];

        // floor and ceiling, broken at each column's door
        for (int i = 0; i <= w; i++)
        {
            float from = i == 0 ? left : left + Cell * i - Cell / 2 + Gap / 2;
            float to = i == w ? right : left + Cell * i + Cell / 2 - Gap / 2;
            Solid(go, "Floor", from, bottom, to, bottom + 1);
            Solid(go, "Ceiling", from, top - 1, to, top);
        }
        // side walls, broken at each row's door
        for (int j = 0; j < h; j++)
        {
            float y0 = bottom + Cell * j;
            Solid(go, "Wall", left, y0 + 5, left + 1, Mathf.Min(y0 + Cell + 1, top));
            Solid(go, "Wall", right - 1, y0 + 5, right, Mathf.Min(y0 + Cell + 1, top));
        }

        for (int k = 0; k < room.doors.Length; k++)
        {
            Direction side = k < w ? Direction.Top : k < 2 * w ? Direction.Bottom : k < 2 * w + h ? Direction.Left : Direction.Right;
            room.doors[k] = new RoomDoor { doorDirection = side, active = open[k] };
            int along = side == Direction.Top ? k : side == Direction.Bottom ? k - w : side == Direction.Left ? k - 2 * w : k - 2 * w - h;
            float cx = left + Cell * along + Cell / 2, y0 = bottom + Cell * along;
            GameObject trigger;
            switch (side)
            {
                case Direction.Top:
                    walls[k] = Solid(go, "Door Wall Top " + along, cx - Gap / 2, top - 1, cx + Gap / 2, top);
                    trigger = Trigger(go, "Door Top " + along, k, cx, top + 1, Gap, 1);
                    break;
                case Direction.Bottom:
                    walls[k] = Solid(go, "Door Wall Bottom " + along, cx - Gap / 2, bottom, cx + Gap / 2, bottom + 1);
                    trigger = Trigger(go, "Door Bottom " + along, k, cx, bottom - 1, Gap, 1);
                    Engine.SetOneWay(Solid(trigger, "Door Platform", -Gap / 2, 1, Gap / 2, 2, Scenes.ParedAtravesable).GetComponent<BoxCollider2D>());
                    break;
                case Direction.Left:
                    walls[k] = Solid(go, "Door Wall Left " + along, left, y0 + 1, left + 1, y0 + 5);
                    trigger = Trigger(go, "Door Left " + along, k, left - 1, y0 + 3, 1, Gap);
                    Solid(trigger, "Door Sill", -1, -3, 1, -2);
                    break;
                default:
                    walls[k] = Solid(go, "Door Wall Right " + along, right - 1, y0 + 1, right, y0 + 5);
                    trigger = Trigger(go, "Door Right " + along, k, right + 1, y0 + 3, 1, Gap);
                    Solid(trigger, "Door Sill", -1, -3, 1, -2);
                    break;
            }
            triggers[k] = trigger;
            walls[k].SetActive(!open[k]);
            trigger.SetActive(open[k]);
        }

        // platforms: two in each cell, one at each row's level above the first, and ledges at the side doors of upper rows
        for (int i = 0; i < w; i++)
        {
            for (int j = 0; j < h; j++)
            {
                float cx = left + Cell * i + Cell / 2, y0 = bottom + Cell * j;
                Platform(go, cx - 2, y0 + 4.5f, cx + 2, y0 + 5);
                Platform(go, cx - 2, y0 + 8.5f, cx + 2, y0 + 9);
                if (j < h - 1)
                    Platform(go, cx - 2, y0 + 12.5f, cx + 2, y0 + 13);
                if (j > 0 && i == 0)
                    Platform(go, left + 1, y0 + 0.5f, left + 4, y0 + 1);
                if (j > 0 && i == w - 1)
                    Platform(go, right - 4, y0 + 0.5f, right - 1, y0 + 1);
            }
        }

        if (doors == null)
        {
            var general = go.AddComponent<GeneralRoom>();
            general.doorWalls = walls;
            general.doorTriggers = triggers;
        }
        return room;
    }

    static void Platform(GameObject room, float minX, float minY, float maxX, float maxY)
    {
        Engine.SetOneWay(Solid(room, "Platform", minX, minY, maxX, maxY, Scenes.ParedAtravesable).GetComponent<BoxCollider2D>());
    }

    static GameObject Trigger(GameObject room, string name, int slot, float x, float y, float width, float height)
    {
        var go = Child(room, name, new Vector3(x, y, 0));
        Sprite(go);
        Box(go, width, height, true);
        go.AddComponent<DoorTrigger>().doorPosition = slot;
        return go;
    }

    // ---- content ----

    GameObject _current;
    GameObject Current => _current;

    // Something standing on the floor of a bottom-row cell, x from the cell's centre
    GameObject Place(Room room, string name, int cell, float x, System.Action<GamePrefabs> fill, float height = 1)
    {
        float left = -Cell * room.width / 2, bottom = -Cell * room.height / 2;
        _current = Child(room.gameObject, name, new Vector3(left + Cell * cell + Cell / 2 + x, bottom + 1 + height / 2, 0));
        fill(_prefabs);
        return _current;
    }

    // Room content in variants, between the side doors and the gap of the top and bottom doors (the cell's middle 4 units) (VariantsData keeps one variant of each layer): enemies, things to break, hazards and gold
    Room Content(Room room)
    {
        for (int cell = 0; cell < room.width; cell++)
        {
            Nested(Place(room, "Knight", cell, 2.6f, p => p.Knight(Current, "KNIGHT")), NestedType.Enemies, 0);
            Nested(Place(room, "Archer", cell, 2.6f, p => p.Archer(Current)), NestedType.Enemies, 1);
            Nested(Place(room, "Retard Knight", cell, 2.6f, p => p.RetardKnight(Current)), NestedType.Enemies, 2);
            Nested(Place(room, "Zombie", cell, 2.6f, p => p.Zombie(Current)), NestedType.Enemies, 3);
            Nested(Place(room, "Canon", cell, 2.6f, p => p.Canon(Current, ShootType.FIRE), 0.8f), NestedType.Enemies, 4);
            Nested(Place(room, "Ghost Canon", cell, 2.6f, p => p.Canon(Current, ShootType.GHOST), 0.8f), NestedType.Enemies, 5);
            Nested(Place(room, "Chest", cell, -4.2f, p => p.Chest(Current), 0.8f), NestedType.Destructibles, 0);
            Nested(Place(room, "Barrel", cell, -4.2f, p => p.Destructible(Current, "BARREL", "Barrel"), 0.8f), NestedType.Destructibles, 1);
            Nested(Place(room, "Statue", cell, -4.2f, p => p.Statue(Current, StatueType.Valquiria), 1.6f), NestedType.Destructibles, 2);
            Nested(Place(room, "Spike", cell, -2.8f, p => p.Spike(Current), 0.5f), NestedType.Miscellanea, 0);
            Nested(Place(room, "Hidden Spike", cell, -2.8f, p => p.SpikeHidden(Current), 0.6f), NestedType.Miscellanea, 1);
            for (int c = 0; c < 3; c++)
                Nested(Place(room, "Coin", cell, -3.4f + c * 0.6f, p => p.Coin(Current), 0.4f), NestedType.Miscellanea, 2);
            Nested(Place(room, "Bolardo", cell, 0, p => p.Bolardo(Current)), NestedType.Miscellanea, 3);
            Nested(Place(room, "Jail", cell, 0, p => p.Jail(Current), 2), NestedType.MiscellaneaBackground, 0);
        }
        return room;
    }

    static void Nested(GameObject go, NestedType type, int variant)
    {
        var nested = go.AddComponent<NestedPrefab>();
        nested.type = type;
        nested.variant = new[] { variant };
    }

    // The way out of the level: swipe up (or H) in front of it
    void ExitDoor(Room room)
    {
        var exit = Place(room, "Exit Door", 0, 0, p => { }, 3);
        Box(exit, 2, 3, true);
        exit.AddComponent<AudioSource>();
        var door = exit.AddComponent<EndLevelDoor>();
        door.sprHandUp = Child(exit, "Hand Up", new Vector3(0, 2, 0));
        Sprite(door.sprHandUp);
        door.sprDoor = Child(exit, "Exit Door Leaf", Vector3.zero);
        Sprite(door.sprDoor);
    }
}
