/*
 * Builds a random dungeon on a square grid of MapNode cells, mapLenght per side, then instantiates
 * room prefabs, minimap sprites and door links for it. Start creates the grid and links each cell
 * to its neighbours; GenerateMap stamps the start room, grows rooms through candidate doors in
 * posibleDoors, adds a one-cell final room at the largest distance, fills leftover gaps with close
 * and little rooms, and hands everything to SpawnRooms. The generation methods share map,
 * usedNodes, posibleDoors, currentDoor, currentPos, currentNodes and id, and must run in order:
 * pick a door, seed with InitRoomGeneration, collect prefabs with a Search method, then
 * TryPlaceSpecificRoom. Each cell keeps one DoorStates value per side, and most of the code keeps
 * the two halves of each wall in agreement.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapGenerator : SemiSingleton<MapGenerator> {
	[Header("Design variables")]
	public Color col_initRoom;
	public Color col_endRoom;
	public Sprite sp_initRoom;
	public Sprite sp_endRoom;

    [Header("Programmer variables")]
    public Transform minimap;
    public GameObject minimapRoomPrefab;
    /// <summary>
    /// Marker instantiated under a minimap room for each active door, scaled 2x1 on top and bottom
    /// sides and 1x2 on left and right sides.
    /// </summary>
    public GameObject doorSprite;

    public GameObject iconPrefab;

    /// <summary>
    /// Serves twice: InitRoom reads its width and height to stamp the start footprint at initPos,
    /// and SpawnRooms instantiates it for room id 0.
    /// </summary>
    public Room initRoom;
    /// <summary>
    /// Handed to the ActiveWithObject component that SpawnRooms adds to the spawned start room.
    /// </summary>
    public GameObject doorInitRoom;
    /// <summary>
    /// Indexed by the side number of the final room's single UsedDoor, so one entry is needed for
    /// each side index 0 to 3.
    /// </summary>
    public Room[] finalRooms;
    /// <summary>
    /// Id given to the one-cell room made by GenerateFinalRoom; SpawnRooms compares each id against
    /// it to choose the final-room branch.
    /// </summary>
    private int finalRoomId;
    /// <summary>
    /// Fallback prefabs indexed by (width - 1) * 3 + (height - 1), so sizes 1 to 3 on each axis
    /// need 9 entries; a room 2 wide and 3 tall uses index 5.
    /// </summary>
    public GameObject[] generalRooms;
    /// <summary>
    /// Pool used while growing the map and searched first when SpawnRooms matches a room by size
    /// and door pattern; closeRooms and littleCloseRooms are searched after it.
    /// </summary>
    public Room[] normalRooms;
    public Room[] closeRooms;
    public Room[] littleCloseRooms;

    /// <summary>
    /// World units per grid cell; a room's spawn position is its grid centre multiplied by this,
    /// and minimap sprites are scaled by it.
    /// </summary>
    public int roomSize = 10;
    /// <summary>
    /// Grid cell of the start room's lower-left corner; initPos plus the start room's size must
    /// stay inside the grid.
    /// </summary>
    private Vector2 initPos = new Vector2(10, 15);

    /// <summary>
    /// Side length of the square grid. The outer map array takes this value when the instance is
    /// created, and Start sizes the inner arrays from it.
    /// </summary>
    public static int mapLenght = 30;
    /// <summary>
    /// Indexed as map[x][y]; the inner arrays and nodes are created in Start, so no generation
    /// method may run before Start.
    /// </summary>
    private MapNode[][] map = new MapNode[mapLenght][];

    /// <summary>
    /// The free cell across currentDoor, set by InitRoomGeneration; TryPlaceSpecificRoom anchors
    /// the chosen entrance cell of a prefab on it.
    /// </summary>
    private MapPos currentPos;

    /// <summary>
    /// Cells of the room being built; after a successful placement it holds exactly that room's
    /// cells, which CheckDistance walks.
    /// </summary>
    private List<MapNode> currentNodes;
    /// <summary>
    /// Every occupied cell in the order it was taken; door scans, ClearMap and SpawnRooms iterate
    /// this list instead of the whole grid. A cell can appear more than once, since GetNewDoor
    /// appends a cell that is already used.
    /// </summary>
    private List<MapNode> usedNodes;

    /// <summary>
    /// Prefabs gathered by the last SearchSpecific method call and consumed by
    /// TryPlaceSpecificRoom.
    /// </summary>
    private List<Room> posibleSpecificRooms;
    /// <summary>
    /// Candidate doors, each a used cell plus an outward side, rebuilt by SearchPosibleDoors and
    /// trimmed by GetNewDoor, OnRoomGenerated and RemoveDoor.
    /// </summary>
    private List<Door> posibleDoors;

    /// <summary>
    /// Door the next room attaches to; it must be set before InitRoomGeneration or
    /// TryPlaceSpecificRoom run, as both index the grid through it.
    /// </summary>
    private Door currentDoor;
    /// <summary>
    /// Largest distance written by CheckDistance since InitRoom reset it to 0.
    /// </summary>
    private int maxDistance = 10000;
    /// <summary>
    /// Debug flags flipped by the G and H keys in Update.
    /// </summary>
    private bool showGizmos = true;
    private bool showDistance;

    /// <summary>
    /// Next room id to hand out. InitRoom resets it to 1 because 0 is the start room; SpawnRooms
    /// spawns ids 0 to id - 1, and StatsManager receives id as the room count.
    /// </summary>
    private int id;
    private bool on;

    private int cont;

    /// <summary>
    /// Start at the extremes so the first spawned room sets all four. They track room centres, not
    /// room edges, and no shown method resets them, so repeated GenerateMap calls keep the widest
    /// extent seen.
    /// </summary>
    private float border_minX = float.MaxValue;
    private float border_minY = float.MaxValue;
    private float border_maxX = -float.MaxValue;
    private float border_maxY = -float.MaxValue;
    /// <summary>
    /// Receives the min and max bounds once all rooms are spawned; it is skipped when null.
    /// </summary>
    public MiniMapBorder minimapFunction;

	// Use this for initialization
	private void Start () {
        // Lists are created here, so all generation methods depend on Start having run first.
        currentNodes = new List<MapNode>();
        usedNodes = new List<MapNode>();
        posibleDoors = new List<Door>();
        posibleSpecificRooms = new List<Room>();

        currentPos = new MapPos((int)initPos.x, (int)initPos.y);

        // Every cell is created with its own grid coordinates, which later code reads back as
        // position.
        for (int i = 0; i < map.Length; i++)
        {
            map[i] = new MapNode[mapLenght];

            for (int j = 0; j < map[i].Length; j++)
            {
                map[i][j] = new MapNode(i, j);
            }
        }

        //SET NEIGHBOURS
        int top;
        int bottom;
        int left;
        int right;

        // Top is y + 1, Bottom y - 1, Left x - 1, Right x + 1. Cells on the grid edge keep null in
        // the out-of-range slots, and later code treats a null neighbour as the grid edge. The
        // map.Length and map[0].Length bounds agree because the grid is square.
        for (int i = 0; i < map.Length; i++)
        {
            for (int j = 0; j < map[i].Length; j++)
            {
                top = j + 1;
                bottom = j - 1;

                left = i - 1;
                right = i + 1;

                if (top < map.Length)
                    map[i][j].neighbours[(int)Direction.Top] = map[i][top];

                if (bottom >= 0)
                    map[i][j].neighbours[(int)Direction.Bottom] = map[i][bottom];

                if (left >= 0)
                    map[i][j].neighbours[(int)Direction.Left] = map[left][j];

                if (right < map[0].Length)
                    map[i][j].neighbours[(int)Direction.Right] = map[right][j];
            }
        }

        // After InitRoom, every start cell side is ForforbiddenHaveDoor or MustHaveDoor, neither
        // of which SearchPosibleDoors collects, so the candidate list ends empty here.
        InitRoom();

        SearchPosibleDoors();
    }

    // Update is called once per frame
    void Update () {
        // Debug toggles read each frame; they do not touch generation state.
        if (Input.GetKeyDown(KeyCode.G))
        {
            showGizmos = !showGizmos;
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            showDistance = !showDistance;
        }
    }

    /// <summary>
    /// Resets only the cells listed in usedNodes: colour black, unused, distance -1 (the unknown
    /// marker CheckDistance skips) and every side CanHaveDoor. roomId, room and doorSlot are kept,
    /// and cells outside usedNodes keep whatever door states earlier passes wrote. InitRoom then
    /// stamps the start room again.
    /// </summary>
    private void ClearMap()
    {
        for (int i = 0; i < usedNodes.Count; i++)
        {
            usedNodes[i].color = Color.black;
            usedNodes[i].used = false;
            usedNodes[i].distance = -1;

            for (int j = 0; j < 4; j++)
            {
                usedNodes[i].doors[j] = DoorStates.CanHaveDoor;
            }
        }

        currentNodes.Clear();
        usedNodes.Clear();
        posibleDoors.Clear();
        SemiSingleton<MiniMapManager>.Instance.minimapRooms.Clear();

        InitRoom();
    }

    /// <summary>
    /// Removes the spawned room objects, which are children of this transform, and every minimap
    /// sprite. Unity's Destroy takes effect at the end of the frame, so these objects still exist
    /// for the rest of this call.
    /// </summary>
    private void ClearRooms()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        for (int i = minimap.childCount - 1; i >= 0; i--)
        {
            Destroy(minimap.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Tallies every open side, CanHaveDoor or GeneralDoor, across the used cells into a local
    /// counter.
    /// </summary>
    private void CountDoors()
    {
        int counter = 0;

        for (int i = 0; i < usedNodes.Count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (usedNodes[i].doors[j] == DoorStates.CanHaveDoor)
                    counter++;

                if (usedNodes[i].doors[j] == DoorStates.GeneralDoor)
                    counter++;
            }
        }
    }

    /// <summary>
    /// Stamps the start room: every cell in its width by height footprint from initPos gets all
    /// sides closed, room initRoom, roomId 0 and distance 0, the root of the distance field. With a
    /// 2x1 start room and initPos (10,15), cells (10,15) and (11,15) are taken.
    /// </summary>
    private void InitRoom()
    {
        currentPos = new MapPos((int)initPos.x, (int)initPos.y);

        MapNode node;

        for (int i = 0; i < initRoom.width; i++)
        {
            for (int j = 0; j < initRoom.height; j++)
            {
                // Indexes straight into the grid with no bounds test, so initPos plus the start
                // room's size must fit inside mapLenght.
                node = map[i + currentPos.x][j + currentPos.y];

                for (int k = 0; k < 4; k++)
                {
                    map[i + currentPos.x][j + currentPos.y].doors[k] = DoorStates.ForforbiddenHaveDoor;
                }

                node.room = initRoom;
                node.used = true;
                node.distance = 0;
                node.roomId = 0;
                usedNodes.Add(node);
            }
        }

        // Distances and ids restart so a second GenerateMap call builds from the same base as the
        // first.
        maxDistance = 0;
        id = 1;
        // Marks the right side of the cell one column to the right of initPos as MustHaveDoor, a
        // state the candidate search does not collect.
        map[currentPos.x + 1][currentPos.y].doors[(int)Direction.Right] = DoorStates.MustHaveDoor;
    }

    #region GENERATE MAP FUNCTIONS
    /// <summary>
    /// Order matters: ClearRooms and ClearMap come first so each call starts from just the start
    /// room. Growth runs next, then the final, close and little passes, and SpawnRooms turns the
    /// finished grid into objects.
    /// </summary>
    public void GenerateMap(UnityEngine.Events.UnityAction callback = null)
    {
        ClearRooms();
        ClearMap();

        // At most 10 growth steps; the loop stops early once id plus the candidate count exceeds
        // 10. For example, id 7 with 4 candidates left gives 11 and stops growth.
        for (int i = 0;i < 10;i++)
        {
            GenerateNewRoom();

            if (id + posibleDoors.Count > 10)
            {
                break;
            }
        }

        GenerateFinalRoom();
        GenerateCloseRooms();
        GenerateLittleRooms();

        SpawnRooms();

        // The callback runs while this object is still active; it is deactivated only afterwards.
        if (callback != null)
        {
            callback();
        }

		gameObject.SetActive(false);
    }

    /// <summary>
    /// One growth step: rebuild the candidates, draw and claim a door, seed the cell across it,
    /// gather normalRooms that have a door facing back, and try to place one. When no prefab
    /// qualifies, nothing is placed and the claimed side stays UsedDoor as GetNewDoor left it.
    /// </summary>
    private void GenerateNewRoom()
    {

        SearchPosibleDoors();
        GetNewDoor();
        InitRoomGeneration();

        bool correct = SearchSpecificRooms();

        if (correct)
        {
            TryPlaceSpecificRoom();
        }

    }

    /// <summary>
    /// Attaches a one-cell final room to the cell with the largest distance, falling back to the
    /// next-largest until one works. A cell qualifies only when it has an open side and no used
    /// neighbour has an open side facing it. At most 100 cells are tried.
    /// </summary>
    private void GenerateFinalRoom()
    {
        int max = 0;
        int min = 1000;
        int nodeToSetId = 0;

        bool done = false;

        int emergency = 0;

        MapNode newNode;

        List<int> setted = new List<int>();
        bool isSetted = false;

        // Each pass picks one untried cell, so emergency also caps the number of cells examined.
        while (!done && emergency < 100)
        {
            emergency++;
            max = 0;
            nodeToSetId = -1;
            // Picks the untried cell with the largest distance. max starts at 0, so only cells
            // with distance above 0 qualify, and ties go to the earliest in usedNodes because of
            // the strict comparison.
            for (int n = 0; n < usedNodes.Count; n++)
            {
                isSetted = false;
                for (int j = 0; j < setted.Count; j++)
                {
                    if (n == setted[j])
                    {
                        isSetted = true;
                        break;
                    }
                }

                if (isSetted)
                    continue;

                if (usedNodes[n].distance > max)
                {
                    max = usedNodes[n].distance;
                    nodeToSetId = n;
                }
            }

            // Every cell with positive distance has been tried, so no final room is made and
            // finalRoomId keeps its previous value.
            if (nodeToSetId == -1)
            {
                done = false;
                Debug.LogError("NO QUEDAN!!!");
                break;
            }

            // Recorded before the attempt, so a cell that fails is never reconsidered.
            setted.Add(nodeToSetId);

            // Sides are scanned from index 3 down to 0, and the first open side wins; the formula
            // pairs index 0 with 1 and 2 with 3 as opposite sides.
            for (int j = 3; j >= 0; j--)
            {
                int oppositeDir = (j == 0 || j == 2) ? j + 1 : j - 1;

                if (usedNodes[nodeToSetId].doors[j] == DoorStates.GeneralDoor || usedNodes[nodeToSetId].doors[j] == DoorStates.CanHaveDoor)
                {
                    // The check looks at every side but j, so its result is the same for every
                    // open side of this cell; any used neighbour with an open side facing the cell
                    // rejects it.
                    bool alone = true;

                    for (int n = 0; n < 4; n++)
                    {
                        if (j == n) continue;

                        int oppositeDir2 = (n == 0 || n == 2) ? n + 1 : n - 1;

                        if (usedNodes[nodeToSetId].neighbours[n] != null && usedNodes[nodeToSetId].neighbours[n].used)
                        {
                            if (usedNodes[nodeToSetId].neighbours[n].doors[oppositeDir2] == DoorStates.CanHaveDoor || usedNodes[nodeToSetId].neighbours[n].doors[oppositeDir2] == DoorStates.GeneralDoor)
                            {
                                alone = false;
                            }
                        }
                    }

                    if (!alone) continue;

                    // The new cell opens only back towards the chosen cell, with its other three
                    // sides closed, so it always spawns with one door.
                    newNode = usedNodes[nodeToSetId].neighbours[j];

                    newNode.used = true;
                    newNode.roomId = id;
                    newNode.color = Color.black;

                    newNode.doors[oppositeDir] = DoorStates.UsedDoor;

                    for (int k = 0; k < 4; k++)
                    {
                        if (k == oppositeDir) continue;

                        newNode.doors[k] = DoorStates.ForforbiddenHaveDoor;
                    }

                    usedNodes[nodeToSetId].doors[j] = DoorStates.UsedDoor;

                    // The id is taken from the shared counter, so the final room sits among the
                    // other ids that SpawnRooms walks.
                    finalRoomId = id;

                    id++;
                    usedNodes.Add(newNode);

                    done = true;
                    break;
                }
            }


            
        }

        // Reconciles walls before the gap passes: a side on the grid edge, or one whose neighbour
        // forbids the matching side, becomes ForforbiddenHaveDoor so both halves of the wall
        // agree.
        for (int i = 0; i < usedNodes.Count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                int oppositeDir = (j == 0 || j == 2) ? j + 1 : j - 1;

                if (usedNodes[i].neighbours[j] == null)
                {
                    if (usedNodes[i].doors[j] != DoorStates.ForforbiddenHaveDoor)
                    {
                        usedNodes[i].doors[j] = DoorStates.ForforbiddenHaveDoor;
                    }
                } else
                {
                    if (usedNodes[i].neighbours[j].doors[oppositeDir] == DoorStates.ForforbiddenHaveDoor)
                    {
                        usedNodes[i].doors[j] = DoorStates.ForforbiddenHaveDoor;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Fills gaps next to open doors. GeneralDoor sides, left by failed placements, first become
    /// CanHaveDoor again so they are candidates once more. Target cells close to each other are
    /// merged into one free rectangle; a lone target gets a closeRooms prefab instead.
    /// </summary>
    private void GenerateCloseRooms()
    {
        for (int i = 0; i < usedNodes.Count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (usedNodes[i].doors[j] == DoorStates.GeneralDoor || usedNodes[i].doors[j] == DoorStates.CanHaveDoor)
                {
                    usedNodes[i].doors[j] = DoorStates.CanHaveDoor;
                }
            }
        }


        SearchPosibleDoors();

        // The cell across each candidate door. Two doors facing the same cell add it twice, and
        // that pair is 0 apart, so it becomes a one-cell room.
        List<MapPos> positions = new List<MapPos>();

        for (int i = 0; i < posibleDoors.Count; i++)
        {
            positions.Add(map[posibleDoors[i].pos.x][posibleDoors[i].pos.y].neighbours[(int)posibleDoors[i].doorDirection].position);
        }

        bool correct;

        for (int i = 0; i < positions.Count; i++)
        {
            // A target may already be taken, either from the start or by a merge earlier in this
            // loop.
            if (map[positions[i].x][positions[i].y].used)
                continue;

            correct = false;
            for (int j = 0; j < positions.Count; j++)
            {
                if (map[positions[j].x][positions[j].y].used)
                    continue;

                if (i == j) continue;

                // Two targets pair when they are at most 2 apart on both axes, so the merged box
                // is at most 3x3. For example, (12,15) and (14,16) give a box x 12..14, y 15..16
                // of six cells, while (12,15) and (15,15) do not pair.
                int x = Mathf.Abs(positions[i].x - positions[j].x);
                int y = Mathf.Abs(positions[i].y - positions[j].y);

                if (x <= 2 && y <= 2)
                {
                    correct = true;

                    //Set bigger
                    int minX = Mathf.Min(positions[i].x, positions[j].x);
                    int minY = Mathf.Min(positions[i].y, positions[j].y);

                    int maxX = Mathf.Max(positions[i].x, positions[j].x);
                    int maxY = Mathf.Max(positions[i].y, positions[j].y);

                    // Every cell of the bounding box must be free, not just the two targets.
                    for (int k = minX; k <= maxX; k++)
                    {
                        for (int m = minY; m <= maxY; m++)
                        {
                            if (map[k][m].used)
                            {
                                correct = false;
                                break;
                            }
                        }

                        if (!correct)
                        {
                            break;
                        }
                    }

                    if (correct)
                    {
                        Color col = Color.red;

                        // Cells are filled in order, so an earlier box cell is already used when a
                        // later one looks at it, but its side facing the later cell is already
                        // ForforbiddenHaveDoor; interior walls therefore stay closed and only open
                        // sides of outside rooms become UsedDoor on both halves.
                        for (int k = minX; k <= maxX; k++)
                        {
                            for (int m = minY; m <= maxY; m++)
                            {
                                map[k][m].used = true;
                                map[k][m].roomId = id;
                                map[k][m].color = Color.red;

                                usedNodes.Add(map[k][m]);

                                for (int n = 0; n < 4; n++)
                                {
                                    //Descativamos puertas
                                    int otherDir = (n == 0 || n == 2) ? n + 1 : n - 1;

                                    if (map[k][m].neighbours[n] == null)
                                    {
                                        map[k][m].doors[n] = DoorStates.ForforbiddenHaveDoor;
                                    }
                                    else if (map[k][m].neighbours[n].used && (map[k][m].neighbours[n].doors[otherDir] == DoorStates.CanHaveDoor || map[k][m].neighbours[n].doors[otherDir] == DoorStates.GeneralDoor))
                                    {
                                        map[k][m].neighbours[n].doors[otherDir] = DoorStates.UsedDoor;
                                        map[k][m].doors[n] = DoorStates.UsedDoor;
                                    }
                                    else
                                    {
                                        map[k][m].doors[n] = DoorStates.ForforbiddenHaveDoor;
                                    }
                                }

                            }
                        }

                        // One id for the whole box, whatever its size.
                        id++;
                    }
                }
            }

            // No partner was found, or the last pairing attempt failed.
            if (!correct)
            {
                //No hay
                if (map[positions[i].x][positions[i].y].used)
                    continue;

                // The first neighbour with an open side facing the target becomes currentDoor,
                // pointing from that neighbour into the target; its side is normalized to
                // CanHaveDoor.
                for (int k = 0; k < 4; k++)
                {
                    int otherDir = (k == 0 || k == 2) ? k + 1 : k - 1;

                    if (map[positions[i].x][positions[i].y].neighbours[k] != null)
                    {
                        if (map[positions[i].x][positions[i].y].neighbours[k].doors[otherDir] == DoorStates.CanHaveDoor ||
                            map[positions[i].x][positions[i].y].neighbours[k].doors[otherDir] == DoorStates.GeneralDoor)
                        {
                            Door newDoor = new Door();
                            newDoor.doorDirection = (Direction)otherDir;
                            newDoor.pos = map[positions[i].x][positions[i].y].neighbours[k].position;

                            map[positions[i].x][positions[i].y].neighbours[k].doors[otherDir] = DoorStates.CanHaveDoor;

                            currentDoor = newDoor;

                            break;
                        }
                    }
                }

                // Seeds the target cell and tries the closeRooms pool; passing true only colours
                // the placed cells green.
                InitRoomGeneration();
                bool specificRoomCorrect = SearchSpecificEndRooms();

                if (specificRoomCorrect)
                {
                    TryPlaceSpecificRoom(true);
                }

            }
        }
    }

    /// <summary>
    /// Up to 10 attempts, each on a random candidate door, to attach a littleCloseRooms prefab. A
    /// failed placement turns the side into GeneralDoor, which drops it from the next refresh while
    /// any CanHaveDoor side remains.
    /// </summary>
    private void GenerateLittleRooms()
    {
        for (int i = 0; i < usedNodes.Count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // Same reopening step as in GenerateCloseRooms, so sides that failed earlier get
                // another try with this pool.
                if (usedNodes[i].doors[j] == DoorStates.GeneralDoor || usedNodes[i].doors[j] == DoorStates.CanHaveDoor)
                {
                    usedNodes[i].doors[j] = DoorStates.CanHaveDoor;
                }
            }
        }

        int iterationNum = 0;

        SearchPosibleDoors();

        while (posibleDoors.Count > 0 && iterationNum < 10)
        {
            if (posibleDoors.Count == 0)
                return;

            // Random.Range with ints excludes the maximum, so the index always falls inside the
            // list.
            currentDoor = posibleDoors[Random.Range(0, posibleDoors.Count)];

            InitRoomGeneration();

            bool specificRoomCorrect = SearchSpecificLittleRooms();

            if (specificRoomCorrect)
            {
                TryPlaceSpecificRoom(true);
            }

            iterationNum++;
            // Refreshed after every attempt because placement changes door states without updating
            // the list.
            SearchPosibleDoors();
        }
    }
    #endregion


    #region ROOM GENERATION FUNCTIONS
    //########################## AUXILIAR ####################
    private void SearchPosibleDoors()
    {
        // Rebuilt from scratch. Every CanHaveDoor side of a used cell is listed, and GeneralDoor
        // sides are listed only when there are none, making them a second tier. A cell listed
        // twice in usedNodes yields its doors twice.
        posibleDoors.Clear();

        for (int i = 0; i < usedNodes.Count; i++)
        {
            for (int j = 0; j < usedNodes[i].doors.Length; j++)
            {
                if (usedNodes[i].doors[j] == DoorStates.CanHaveDoor)
                {
                    Door posibleDoor = new Door();
                    posibleDoor.pos = usedNodes[i].position;
                    posibleDoor.doorDirection = (Direction)j;

                    posibleDoors.Add(posibleDoor);
                }
            }
        }

        if (posibleDoors.Count > 0)
            return;

        for (int i = 0; i < usedNodes.Count; i++)
        {
            for (int j = 0; j < usedNodes[i].doors.Length; j++)
            {
                if (usedNodes[i].doors[j] == DoorStates.GeneralDoor)
                {
                    Door posibleDoor = new Door();
                    posibleDoor.pos = usedNodes[i].position;
                    posibleDoor.doorDirection = (Direction)j;

                    posibleDoors.Add(posibleDoor);
                }
            }
        }
    }

    /// <summary>
    /// Draws a random candidate and claims its side as UsedDoor right away. With an empty list,
    /// EmergencyDoor supplies candidates first.
    /// </summary>
    private void GetNewDoor()
    {
        if (posibleDoors.Count == 0)
        {
            EmergencyDoor();
        }
        int index = Random.Range(0, posibleDoors.Count);

        // Random.Range with ints excludes its maximum, so this branch only matters if the list
        // were empty.
        if (index >= posibleDoors.Count)
            index--;

        currentDoor = posibleDoors[index];
        map[currentDoor.pos.x][currentDoor.pos.y].doors[(int)currentDoor.doorDirection] = DoorStates.UsedDoor;

        // CheckSize true means every existing neighbour of the door's own cell is already used.
        // The cell is then sealed: sides meeting an open facing side become UsedDoor on both
        // halves and the rest close. The cell gets a new roomId and colour, is appended to
        // usedNodes again, the door leaves the list, and another door is drawn recursively until
        // one has a free neighbour.
        if (CheckSize())
        {
            for (int i = 0; i < 4; i++)
            {
                int oppositeDir = (i == 0 || i == 2) ? i + 1 : i - 1;

                if (map[currentDoor.pos.x][currentDoor.pos.y].neighbours[i] == null) continue;

                if (map[currentDoor.pos.x][currentDoor.pos.y].neighbours[i].doors[oppositeDir] == DoorStates.CanHaveDoor)
                {
                    map[currentDoor.pos.x][currentDoor.pos.y].neighbours[i].doors[oppositeDir] = DoorStates.UsedDoor;
                    map[currentDoor.pos.x][currentDoor.pos.y].doors[i] = DoorStates.UsedDoor;
                }
                else
                {
                    map[currentDoor.pos.x][currentDoor.pos.y].doors[i] = DoorStates.ForforbiddenHaveDoor;
                }
            }

            Color col = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));

            map[currentDoor.pos.x][currentDoor.pos.y].used = true;
            map[currentDoor.pos.x][currentDoor.pos.y].roomId = id;
            map[currentDoor.pos.x][currentDoor.pos.y].color = col;

            usedNodes.Add(map[currentDoor.pos.x][currentDoor.pos.y]);

            id++;
            posibleDoors.Remove(currentDoor);
            GetNewDoor();
        }
    }

    /// <summary>
    /// Keeps drawing random used cells until one has a closed side facing an existing unused cell.
    /// Each such side of that cell is listed as a candidate while its grid state stays
    /// ForforbiddenHaveDoor.
    /// </summary>
    private void EmergencyDoor()
    {
        bool correct = false;

        while (!correct)
        {
            int nodeIndex = Random.Range(0, usedNodes.Count);

            for (int i = 0; i < 4; i++)
            {
                if (usedNodes[nodeIndex].neighbours[i] == null) continue;

                if (usedNodes[nodeIndex].doors[i] == DoorStates.ForforbiddenHaveDoor && !usedNodes[nodeIndex].neighbours[i].used)
                {
                    Door newDoor = new Door();
                    newDoor.pos = usedNodes[nodeIndex].position;
                    newDoor.doorDirection = (Direction)i;

                    posibleDoors.Add(newDoor);

                    correct = true;
                }
            }
        }
    }

    /// <summary>
    /// Looks at the door's own cell rather than the cell across the door. Grid-edge slots are
    /// ignored, so a corner cell with its two real neighbours used returns true.
    /// </summary>
    private bool CheckSize()
    {
        for (int i = 0; i < 4; i++)
        {
            if (map[currentDoor.pos.x][currentDoor.pos.y].neighbours[i] == null) continue;

            if (!map[currentDoor.pos.x][currentDoor.pos.y].neighbours[i].used)
            {
                return false;
            }
        }

        return true;
    }
    //##################################################

    private void InitRoomGeneration()
    {
        // Starts a new room from the single cell across currentDoor and records that cell in
        // currentPos; currentDoor must not point off the grid edge.
        currentNodes.Clear();

        MapNode initNode = map[currentDoor.pos.x][currentDoor.pos.y];

        currentNodes.Add(initNode.neighbours[(int)currentDoor.doorDirection]);
        currentPos = initNode.neighbours[(int)currentDoor.doorDirection].position;
    }

    #region RANDOM ROOM GENERATION
    /// <summary>
    /// Tries the candidate prefabs from a random start index, visiting each at most once and
    /// wrapping around. For each prefab it tries that prefab's doors on the side facing back, in
    /// random order, anchoring each so the door's cell lands on currentPos. closeRoom only changes
    /// the debug colour.
    /// </summary>
    private void TryPlaceSpecificRoom(bool closeRoom = false)
    {
        if (posibleSpecificRooms.Count == 0)
        {
            return;
        }

        int roomIndex = Random.Range(0, posibleSpecificRooms.Count);
        int emergencyLoop = 0;
        bool correct = false;

        while (!correct && emergencyLoop < posibleSpecificRooms.Count)
        {
            Room room = posibleSpecificRooms[roomIndex];
            List<MapNode> newCurrNodes = new List<MapNode>();
            // The side the prefab's entrance must sit on, the opposite of currentDoor's side: a
            // door leaving the existing room on one side needs a prefab door on the matching
            // opposite side.
            Direction typeDir = (Direction)(((int)currentDoor.doorDirection == 0 || (int)currentDoor.doorDirection == 2) ? (int)currentDoor.doorDirection + 1 : (int)currentDoor.doorDirection - 1);

            List<int> posibleStartDoors = new List<int>();
            // Door slots follow a fixed layout: Top holds width slots, then Bottom width, Left
            // height and Right height, so a 2x1 room has slots 0-1 Top, 2-3 Bottom, 4 Left and 5
            // Right.
            for (int i = 0; i < room.doors.Length; i++)
            {
                if (room.doors[i].doorDirection == typeDir && room.doors[i].active)
                {
                    posibleStartDoors.Add(i);
                }
            }

            bool correctType = false;
            while (posibleStartDoors.Count > 0 && !correctType)
            {
                newCurrNodes.Clear();

                int startDoorIndex = Random.Range(0, posibleStartDoors.Count);
                int roomMinX = 0;
                int roomMinY = 0;

                // Turns the slot into that door cell's offset inside the room. For a 2x1 room
                // entered through slot 4 (Left) at currentPos (12,15), the offset is (0,0), so
                // minX is 12 and minY is 15 and the room covers (12,15) and (13,15).
                switch (typeDir)
                {
                    case Direction.Top:
                        roomMinX = posibleStartDoors[startDoorIndex];
                        roomMinY = room.height - 1;
                        break;
                    case Direction.Bottom:
                        roomMinX = posibleStartDoors[startDoorIndex] - room.width;
                        roomMinY = 0;
                        break;
                    case Direction.Left:
                        roomMinX = 0;
                        roomMinY = posibleStartDoors[startDoorIndex] - 2 * room.width;
                        break;
                    case Direction.Right:
                        roomMinX = room.width - 1;
                        roomMinY = posibleStartDoors[startDoorIndex] - 2 * room.width - room.height;
                        break;
                    default:
                        break;
                }

                int minX = currentPos.x - roomMinX;
                int minY = currentPos.y - roomMinY;

                correctType = true;
                // The whole footprint must lie inside the grid and be unused; bounds are tested
                // before indexing, and the cells found are collected for commit.
                for (int i = currentPos.x - roomMinX; i < currentPos.x - roomMinX + room.width; i++)
                {
                    for (int j = currentPos.y - roomMinY; j < currentPos.y - roomMinY + room.height; j++)
                    {
                        if (i >= mapLenght || i < 0 || j >= mapLenght || j < 0)
                        {
                            correctType = false;
                            break;
                        }
                        if (map[i][j].used)
                        {
                            correctType = false;
                            break;
                        }

                        newCurrNodes.Add(map[i][j]);
                    }

                    if (!correctType)
                        break;
                }

                if (correctType)
                {
                    //CHECKEAR SI ESTA BIEN COLOCADO RESPECTO AL RESTO (MUROS)
                    //Get doors

                    int width = room.width;
                    int height = room.height;

                    // Wall check for every slot. An active door needs a cell beyond it whose
                    // matching side is not forbidden. An inactive slot must not face a used
                    // neighbour whose side there is still open, or that neighbour's door would
                    // open into this room's wall.
                    Direction doorEndRoom = Direction.Top;
                    Direction doorOtherRoom = Direction.Bottom;
                    for (int j = 0; j < room.doors.Length; j++)
                    {
                        int startX;
                        int startY;
                        if (j < width)
                        {
                            doorEndRoom = Direction.Top;
                            doorOtherRoom = Direction.Bottom;

                            startX = j;
                            startY = height - 1;
                        }
                        else if (j < width * 2)
                        {
                            doorEndRoom = Direction.Bottom;
                            doorOtherRoom = Direction.Top;

                            startX = j - width;
                            startY = 0;
                        }
                        else if (j < width * 2 + height)
                        {
                            doorEndRoom = Direction.Left;
                            doorOtherRoom = Direction.Right;

                            startX = 0;
                            startY = j - width * 2;
                        }
                        else
                        {
                            doorEndRoom = Direction.Right;
                            doorOtherRoom = Direction.Left;

                            startX = width - 1;
                            startY = j - width * 2 - height;
                        }

                        if (room.doors[j].active)
                        {
                            if (map[minX + startX][minY + startY].neighbours[(int)doorEndRoom] == null)
                            {
                                correctType = false;
                                break;
                            }
                            else if (map[minX + startX][minY + startY].neighbours[(int)doorEndRoom].doors[(int)doorOtherRoom] == DoorStates.ForforbiddenHaveDoor)
                            {
                                correctType = false;
                                break;
                            }
                        }
                        else
                        {
                            if (map[minX + startX][minY + startY].neighbours[(int)doorEndRoom] != null && map[minX + startX][minY + startY].neighbours[(int)doorEndRoom].used)
                            {
                                if (map[minX + startX][minY + startY].neighbours[(int)doorEndRoom].doors[(int)doorOtherRoom] == DoorStates.CanHaveDoor)
                                {
                                    correctType = false;
                                    break;
                                }
                                else if (map[minX + startX][minY + startY].neighbours[(int)doorEndRoom].doors[(int)doorOtherRoom] == DoorStates.GeneralDoor)
                                {
                                    correctType = false;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Only this anchoring failed; the prefab's other entrance slots are still tried.
                if (!correctType)
                {
                    posibleStartDoors.RemoveAt(startDoorIndex);
                }
                else
                {
                    // Commit: the cells take the current id and a colour and have every side
                    // closed first, so only the prefab's active slots are reopened below.
                    correct = true;

                    Color col = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));

                    currentNodes.Clear();
                    for (int k = 0; k < newCurrNodes.Count; k++)
                    {
                        newCurrNodes[k].used = true;
                        newCurrNodes[k].roomId = id;
                        newCurrNodes[k].color = col;
                        if (closeRoom)
                        {
                            newCurrNodes[k].color = Color.green;
                        }
                        currentNodes.Add(newCurrNodes[k]);
                        usedNodes.Add(newCurrNodes[k]);

                        for (int j = 0; j < 4; j++)
                        {
                            newCurrNodes[k].doors[j] = DoorStates.ForforbiddenHaveDoor;
                        }

                    }

                    id++;


                    int width = room.width;
                    int height = room.height;

                    Direction doorEndRoom = Direction.Top;
                    Direction doorOtherRoom = Direction.Bottom;

                    for (int j = 0; j < room.doors.Length; j++)
                    {
                        int startX;
                        int startY;

                        if (!room.doors[j].active)
                            continue;

                        if (j < width)
                        {
                            doorEndRoom = Direction.Top;
                            doorOtherRoom = Direction.Bottom;

                            startX = j;
                            startY = height - 1;
                        }
                        else if (j < width * 2)
                        {
                            doorEndRoom = Direction.Bottom;
                            doorOtherRoom = Direction.Top;

                            startX = j - width;
                            startY = 0;
                        }
                        else if (j < width * 2 + height)
                        {
                            doorEndRoom = Direction.Left;
                            doorOtherRoom = Direction.Right;

                            startX = 0;
                            startY = j - width * 2;
                        }
                        else
                        {
                            doorEndRoom = Direction.Right;
                            doorOtherRoom = Direction.Left;

                            startX = width - 1;
                            startY = j - width * 2 - height;
                        }


                        // Each active slot opens outward; where the neighbour is already used,
                        // both halves become UsedDoor and join the rooms. The wall check above
                        // guarantees this neighbour exists.
                        map[minX + startX][minY + startY].doors[(int)doorEndRoom] = DoorStates.CanHaveDoor;

                        if (map[minX + startX][minY + startY].neighbours[(int)doorEndRoom].used)
                        {
                            map[minX + startX][minY + startY].doors[(int)doorEndRoom] = DoorStates.UsedDoor;
                            map[minX + startX][minY + startY].neighbours[(int)doorEndRoom].doors[(int)doorOtherRoom] = DoorStates.UsedDoor;
                        }
                    }

                    // The entrance is marked on both halves even when the slot loop has already
                    // done so.
                    int doorDir = (int)currentDoor.doorDirection;
                    int oppositeDir = (doorDir == 0 || doorDir == 2) ? doorDir + 1 : doorDir - 1;

                    map[currentDoor.pos.x][currentDoor.pos.y].doors[doorDir] = DoorStates.UsedDoor;
                    map[currentDoor.pos.x][currentDoor.pos.y].neighbours[doorDir].doors[oppositeDir] = DoorStates.UsedDoor;
                }
            }

            // Moves to the next prefab, wrapping to index 0.
            if (!correct)
            {
                emergencyLoop++;
                roomIndex++;
                if (roomIndex >= posibleSpecificRooms.Count)
                    roomIndex = 0;
            }

        }

        // With no prefab fitting, the door is marked GeneralDoor, which the candidate search
        // treats as a second-tier candidate.
        if (!correct)
        {
            map[currentDoor.pos.x][currentDoor.pos.y].doors[(int)currentDoor.doorDirection] = DoorStates.GeneralDoor;
        }
        else
        {
            // Called once per cell because one CheckDistance pass only reaches cells whose
            // neighbour already has a distance. A three-cell strip entered at one end may need
            // several passes before the far cell is numbered.
            for (int k = 0; k < currentNodes.Count; k++)
            {
                CheckDistance();
            }
        }

    }

    /// <summary>
    /// Gathers normalRooms with at least one active door on the side facing back through
    /// currentDoor; each prefab is listed once. Returns false when none qualify.
    /// </summary>
    private bool SearchSpecificRooms()
    {
        posibleSpecificRooms.Clear();

        int doorDir = (int)currentDoor.doorDirection;
        int oppositeDir = (doorDir == 0 || doorDir == 2) ? doorDir + 1 : doorDir - 1;
        Direction typeDir = (Direction)oppositeDir;

        for (int i = 0; i < normalRooms.Length; i++)
        {
            for (int j = 0; j < normalRooms[i].doors.Length; j++)
            {
                if (normalRooms[i].doors[j].doorDirection == typeDir && normalRooms[i].doors[j].active)
                {
                    posibleSpecificRooms.Add(normalRooms[i]);
                    break;
                }
            }
        }

        if (posibleSpecificRooms.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same search as SearchSpecificRooms, over closeRooms.
    /// </summary>
    private bool SearchSpecificEndRooms()
    {
        posibleSpecificRooms.Clear();

        int doorDir = (int)currentDoor.doorDirection;
        int oppositeDir = (doorDir == 0 || doorDir == 2) ? doorDir + 1 : doorDir - 1;
        Direction typeDir = (Direction)oppositeDir;

        for (int i = 0; i < closeRooms.Length; i++)
        {
            for (int j = 0; j < closeRooms[i].doors.Length; j++)
            {
                if (closeRooms[i].doors[j].doorDirection == typeDir && closeRooms[i].doors[j].active)
                {
                    posibleSpecificRooms.Add(closeRooms[i]);
                    break;
                }
            }
        }

        if (posibleSpecificRooms.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same search as SearchSpecificRooms, over littleCloseRooms.
    /// </summary>
    private bool SearchSpecificLittleRooms()
    {
        posibleSpecificRooms.Clear();

        int doorDir = (int)currentDoor.doorDirection;
        int oppositeDir = (doorDir == 0 || doorDir == 2) ? doorDir + 1 : doorDir - 1;
        Direction typeDir = (Direction)oppositeDir;

        for (int i = 0; i < littleCloseRooms.Length; i++)
        {
            for (int j = 0; j < littleCloseRooms[i].doors.Length; j++)
            {
                if (littleCloseRooms[i].doors[j].doorDirection == typeDir && littleCloseRooms[i].doors[j].active)
                {
                    posibleSpecificRooms.Add(littleCloseRooms[i]);
                    break;
                }
            }
        }

        if (posibleSpecificRooms.Count == 0)
        {
            return false;
        }

        return true;
    }
    #endregion

    /// <summary>
    /// Grows a room from the single seed cell by whole rows or columns, then commits it. Each step
    /// copies the current shape one cell in a random direction, with each axis capped by a counter
    /// that stops at 3.
    /// </summary>
    private void RoomGeneration()
    {
        // Pass k continues only while (2/3)^k beats a fresh draw: the first pass is nearly
        // certain, then chances of 2/3, 4/9 and 8/27, with at most 4 passes.
        float chanceRoomExpansion = 1f;
        //Comprobar si habra una nueva puerta
        float chanceNewDoor = Random.Range(0f, 1f);

        int loopNum = 0;
        bool correctExpansion = true;

        int newDir = 0;

        //Expandir habitacion
        int nodesWidth = 1;
        int nodesHeight = 1;

        while (loopNum < 4 && chanceRoomExpansion > chanceNewDoor && correctExpansion)
        {
            //Generamos los nodos

            int emergency = 0;
            do
            {
                correctExpansion = true;
                // Once the counter for the drawn axis reaches 3, the direction is moved by 2 to
                // the other axis; for example, a draw of index 0 with nodesWidth at 3 becomes
                // index 2.
                newDir = Random.Range(0, 4);

                if (newDir == (int)Direction.Top || newDir == (int)Direction.Bottom)
                {
                    if (nodesWidth >= 3)
                    {
                        newDir = newDir + 2;
                    }
                }
                else if (newDir == (int)Direction.Left || newDir == (int)Direction.Right)
                {
                    if (nodesHeight >= 3)
                    {
                        newDir = newDir - 2;
                    }
                }

                // Every cell of the shape needs a neighbour on that side that is not already in
                // usedNodes. Up to 20 directions are drawn before the step gives up and ends
                // growth.
                for (int j = 0; j < currentNodes.Count; j++)
                {
                    int x = currentNodes[j].position.x;
                    int y = currentNodes[j].position.y;

                    if (currentNodes[j].neighbours[newDir] == null)
                    {
                        correctExpansion = false;
                        break;
                    }

                    if (x < 0 || x >= map.Length || y < 0 || y >= map[0].Length)
                    {
                        correctExpansion = false;
                        break;
                    }
                    if (usedNodes.Contains(currentNodes[j].neighbours[newDir]))
                    {
                        correctExpansion = false;
                        break;
                    }
                }

                emergency++;
            } while (!correctExpansion && emergency < 20);

            if (correctExpansion)
            {
                // The count is taken before the loop so that cells added in this step are not
                // shifted again. Contains skips cells that overlap the shape: expanding
                // (5,5),(5,6) upward adds only (5,7).
                int cnt = currentNodes.Count;
                for (int i = 0; i < cnt; i++)
                {
                    if (!currentNodes.Contains(currentNodes[i].neighbours[newDir]))
                        currentNodes.Add(currentNodes[i].neighbours[newDir]);
                }

                if (newDir == (int)Direction.Top || newDir == (int)Direction.Bottom)
                {
                    nodesWidth++;
                }
                else
                {
                    nodesHeight++;
                }
            }

            loopNum++;
            chanceRoomExpansion *= 2f / 3f;
            chanceNewDoor = Random.Range(0f, 1f);
        }

        //Controlar siempre puertas minimas
        //Seguramente case si no se añade nada a la habitacion.
        if (currentNodes.Count == 1)
        {
            currentNodes[0].used = true;
            currentNodes[0].color =  Color.red;
            for (int i = 0; i < 4; i++)
            {
                int dir = (i == 0 || i == 2) ? i + 1 : i - 1;

                currentNodes[0].doors[i] = DoorStates.ForforbiddenHaveDoor;

                if (currentNodes[0].neighbours[i] != null)
                {
                    currentNodes[0].neighbours[i].doors[dir] = DoorStates.ForforbiddenHaveDoor;
                }
            }

            GenerateNewRoom();
            return;
        }


        Color col = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));

        for (int j = 0; j < currentNodes.Count; j++)
        {
            currentNodes[j].used = true;
            currentNodes[j].roomId = id;
            currentNodes[j].color = col;

            usedNodes.Add(currentNodes[j]);
        }

        id++;

        // Interior sides between cells of the new room are closed; outer sides keep their states
        // for CheckUsedDoors to reconcile.
        for (int j = 0; j < currentNodes.Count; j++)
        {
            for (int i = 0; i < 4; i++)
            {
                if (currentNodes.Contains(currentNodes[j].neighbours[i]))
                {
                    currentNodes[j].doors[i] = DoorStates.ForforbiddenHaveDoor;
                }
            }
        }


        // Walls are reconciled before the candidate list is updated, and distances come last.
        CheckUsedDoors();
        OnRoomGenerated();
        CheckDistance();
    }

    /// <summary>
    /// Drops the door just used, adds the new room's open sides as candidates, and prunes the list
    /// when it grows past 6 so the map stays bounded.
    /// </summary>
    private void OnRoomGenerated()
    {
        posibleDoors.Remove(currentDoor);

        //Search new posible doors
        for (int j = 0; j < currentNodes.Count; j++)
        {
            for (int i = 0; i < 4; i++)
            {
                if (currentNodes[j].doors[i] == DoorStates.CanHaveDoor)
                {
                    Door newDoor = new Door();
                    newDoor.doorDirection = (Direction) i;
                    newDoor.pos = currentNodes[j].position;

                    posibleDoors.Add(newDoor);
                }
            }
        }

        //Clean posible doors
        if (posibleDoors.Count > 6)
        {
            // A third of the list, rounded up, is closed on both halves: 9 candidates lose 3 and
            // leave 6, while 7 lose 3 and leave 4. Pruning stops early once fewer than 3 remain.
            int cleanNum = Mathf.CeilToInt(posibleDoors.Count * (1f / 3f));

            for (int i = 0; i < cleanNum; i++)
            {
                int currenrPosible = Random.Range(0, posibleDoors.Count);
                int x = posibleDoors[currenrPosible].pos.x;
                int y = posibleDoors[currenrPosible].pos.y;
                int index = (int)posibleDoors[currenrPosible].doorDirection;

                int indexOpposite = (index == 0 || index == 2) ? index + 1 : index - 1;

                map[x][y].doors[index] = DoorStates.ForforbiddenHaveDoor;
                map[x][y].neighbours[index].doors[indexOpposite] = DoorStates.ForforbiddenHaveDoor;

                posibleDoors.RemoveAt(currenrPosible);

                if (posibleDoors.Count < 3)
                    break;
            }
        }
    }

    /// <summary>
    /// Gives each cell of the current room one more than the smallest known distance among the
    /// neighbours it can reach. A cell beside distances 3 and 5 gets 4, and maxDistance rises to
    /// match.
    /// </summary>
    private void CheckDistance()
    {
        int min = 1000;

        for (int j = 0; j < currentNodes.Count; j++)
        {
            for (int i = 0; i < 4; i++)
            {
                // A closed side is skipped unless the neighbour is in the same room, so distance
                // flows through doors and across the room's interior but never through walls.
                if (currentNodes[j].doors[i] == DoorStates.ForforbiddenHaveDoor)
                {
                    if (!currentNodes.Contains(currentNodes[j].neighbours[i]))
                    {
                        continue;
                    }
                }

                if (currentNodes[j].neighbours[i].distance != -1)
                {
                    if (currentNodes[j].neighbours[i].distance < min)
                    {
                        min = currentNodes[j].neighbours[i].distance;
                    }
                }
            }

            // No reachable neighbour has a distance yet (-1 means unknown), so this cell keeps its
            // value for a later pass.
            if (min == 1000)
                continue;

            if (min + 1 > maxDistance)
            {
                maxDistance = min + 1;
            }

            currentNodes[j].distance = min + 1;
            min = 1000;
        }
    }

    /// <summary>
    /// Makes both halves of every wall around used cells agree, and joins two open sides that face
    /// each other into a door.
    /// </summary>
    private void CheckUsedDoors()
    {
        for (int i = 0; i < usedNodes.Count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                int otherDir = (j == 0 || j == 2) ? j + 1 : j - 1;

                // Grid-edge sides are closed first, so the branches below never reach a null
                // neighbour.
                if (usedNodes[i].neighbours[j] == null)
                {
                    usedNodes[i].doors[j] = DoorStates.ForforbiddenHaveDoor;
                }

                if (usedNodes[i].doors[j] == DoorStates.UsedDoor)
                {
                    usedNodes[i].neighbours[j].doors[otherDir] = DoorStates.UsedDoor;
                }
                else
                {
                    if (usedNodes[i].doors[j] != DoorStates.CanHaveDoor)
                        continue;

                    // Two used cells with open sides facing each other become a real door on both
                    // halves, and both halves leave the candidate list.
                    if (usedNodes[i].neighbours[j].used && usedNodes[i].neighbours[j].doors[otherDir] == DoorStates.CanHaveDoor)
                    {
                        usedNodes[i].doors[j] = DoorStates.UsedDoor;
                        RemoveDoor(usedNodes[i].position, (Direction)j);

                        usedNodes[i].neighbours[j].doors[otherDir] = DoorStates.UsedDoor;
                        RemoveDoor(usedNodes[i].neighbours[j].position, (Direction)otherDir);
                    }
                    else if (usedNodes[i].neighbours[j].doors[otherDir] == DoorStates.ForforbiddenHaveDoor)
                    {
                        usedNodes[i].doors[j] = DoorStates.ForforbiddenHaveDoor;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes at most one matching candidate, the first found; it does nothing when none match.
    /// </summary>
    private void RemoveDoor(MapPos pos, Direction direction)
    {
        for (int i = 0; i < posibleDoors.Count; i++)
        {
            if (posibleDoors[i].pos.x == pos.x && posibleDoors[i].pos.y == pos.y && posibleDoors[i].doorDirection == direction)
            {
                posibleDoors.RemoveAt(i);
                break;
            }
        }
    }

    #endregion

    #region SPAWN ROOM
    /// <summary>
    /// Turns each room id into a scene object. Cells sharing an id give a bounding box, a centre
    /// and a door pattern; a prefab is chosen from that pattern, placed, mirrored on the minimap
    /// and deactivated, except the start room.
    /// </summary>
    private void SpawnRooms()
    {
        List<MapNode> nodesToSpawn = new List<MapNode>();

        int minX = -1;
        int minY = -1;
        int maxX = -1;
        int maxY = -1;

        int[] roomDoors = new int[4];
        // Ids run from 0 to id - 1; 0 is the start room and finalRoomId takes the final branch.
        for (int roomId = 0; roomId < id; roomId++)
        {
            minX = -1;
            minY = -1;
            maxX = -1;
            maxY = -1;
            for (int k = 0; k < 4; k++)
            {
                roomDoors[k] = 0;
            }

            nodesToSpawn.Clear();
            // Scans all of usedNodes once per id.
            for (int j = 0; j < usedNodes.Count; j++)
            {
                if (usedNodes[j].roomId == roomId)
                {
                    nodesToSpawn.Add(usedNodes[j]);
                }
            }

            // -1 marks an unset bound. If no cell carries this id, every bound stays -1, giving a
            // 1x1 box centred at -1.
            for (int i = 0; i < nodesToSpawn.Count; i++)
            {
                if (minX == -1 || minX > nodesToSpawn[i].position.x)
                {
                    minX = nodesToSpawn[i].position.x;
                }
                if (minY == -1 || minY > nodesToSpawn[i].position.y)
                {
                    minY = nodesToSpawn[i].position.y;
                }
                if (maxX == -1 || maxX < nodesToSpawn[i].position.x)
                {
                    maxX = nodesToSpawn[i].position.x;
                }
                if (maxY == -1 || maxY < nodesToSpawn[i].position.y)
                {
                    maxY = nodesToSpawn[i].position.y;
                }
            }

            for (int i = 0; i < nodesToSpawn.Count; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    if (nodesToSpawn[i].doors[j] == DoorStates.UsedDoor)
                    {
                        roomDoors[j]++;
                    }
                }
            }



            // Centre in grid units: cells x 12..13, y 15 give (12.5, 15), which becomes a spawn of
            // (125, 150) with roomSize 10.
            float centerX = (float)(minX + maxX) / 2;
            float centerY = (float)(minY + maxY) / 2;

            float spawnX = centerX * roomSize;
            float spawnY = centerY * roomSize;

            int intWidth = (maxX - minX) + 1;
            int intHeight = (maxY - minY) + 1;

            // Door pattern in the same Top, Bottom, Left, Right slot layout as Room.doors. A slot
            // is true when the edge cell's side there is UsedDoor. Each edge cell also records its
            // slot per side in doorSlot for LinkRooms; in a 2x1 room at x 12..13, the right side
            // of (13,15) is slot 2*2 + 1 + 0 = 5.
            bool[] act = new bool[(intWidth) * 2 + (intHeight) * 2];

            for (int i = 0; i < nodesToSpawn.Count; i++)
            {
                if (nodesToSpawn[i].position.y == maxY)
                {
                    if (nodesToSpawn[i].doors[(int)Direction.Top] == DoorStates.UsedDoor)
                    {
                        act[nodesToSpawn[i].position.x - minX] = true;
                    }
                    else
                    {
                        act[nodesToSpawn[i].position.x - minX] = false;
                    }

                    nodesToSpawn[i].doorSlot[(int)Direction.Top] = nodesToSpawn[i].position.x - minX;
                }

                if (nodesToSpawn[i].position.y == minY)
                {

                    if (nodesToSpawn[i].doors[(int)Direction.Bottom] == DoorStates.UsedDoor)
                    {
                        act[intWidth + (nodesToSpawn[i].position.x - minX)] = true;
                    }
                    else
                    {
                        act[intWidth + (nodesToSpawn[i].position.x - minX)] = false;
                    }

                    nodesToSpawn[i].doorSlot[(int)Direction.Bottom] = intWidth + (nodesToSpawn[i].position.x - minX);
                }

                if (nodesToSpawn[i].position.x == minX)
                {
                    if (nodesToSpawn[i].doors[(int)Direction.Left] == DoorStates.UsedDoor)
                    {
                        act[2 * intWidth + (nodesToSpawn[i].position.y - minY)] = true;
                    }
                    else
                    {
                        act[2 * intWidth + (nodesToSpawn[i].position.y - minY)] = false;
                    }

                    nodesToSpawn[i].doorSlot[(int)Direction.Left] = 2 * intWidth + (nodesToSpawn[i].position.y - minY);
                }

                if (nodesToSpawn[i].position.x == maxX)
                {
                    if (nodesToSpawn[i].doors[(int)Direction.Right] == DoorStates.UsedDoor)
                    {
                        act[2 * intWidth + intHeight + (nodesToSpawn[i].position.y - minY)] = true;
                    }
                    else
                    {
                        act[2 * intWidth + intHeight + (nodesToSpawn[i].position.y - minY)] = false;
                    }

                    nodesToSpawn[i].doorSlot[(int)Direction.Right] = 2 * intWidth + intHeight + (nodesToSpawn[i].position.y - minY);
                }
            }

            GameObject room = null;
            Room currentRoom = null;

            if (roomId == 0)
            {
                //Init room
                room = Instantiate(initRoom.gameObject, transform);
                // The start prefab takes the computed door pattern, as the general rooms do.
                currentRoom = room.GetComponent<Room>();
                currentRoom.SetDoors(act);
                currentRoom.visibleInMinimap = true;

                SemiSingleton<StatsManager>.Instance.AddRoomExplored();
                // Added in code, so the start room prefab needs no ActiveWithObject component of
                // its own.
                room.AddComponent<ActiveWithObject>();
                room.GetComponent<ActiveWithObject>().objectToActivate = doorInitRoom;


                for (int i = 0; i < nodesToSpawn.Count; i++)
                {
                    nodesToSpawn[i].room = currentRoom;
                }

                //Minimap
                GameObject minimapRoom = Instantiate(minimapRoomPrefab, minimap);
                // Sized in cells and scaled by roomSize, so the minimap sprite covers the same
                // world area as the room it stands for.
                minimapRoom.SetActive(true);
                minimapRoom.transform.position = new Vector3(centerX * roomSize, centerY * roomSize, 0);
                minimapRoom.name = "Minimap - " + room.name;
                minimapRoom.GetComponent<SpriteRenderer>().size = new Vector2(currentRoom.width, currentRoom.height);
                minimapRoom.GetComponent<SpriteRenderer>().color = col_initRoom;
                minimapRoom.transform.localScale = new Vector3(roomSize, roomSize, 1);

                GameObject icon = Instantiate(iconPrefab, minimapRoom.transform);
                icon.GetComponent<SpriteRenderer>().sprite = sp_initRoom;

                currentRoom.minimapSprite = minimapRoom.GetComponent<SpriteRenderer>();

                room.transform.position = new Vector3(spawnX, spawnY, 0);

                // Bounds track spawn centres, so they lie half a room inside the outer walls.
                if (spawnX < border_minX)
                {
                    border_minX = spawnX;
                }
                if (spawnX > border_maxX)
                {
                    border_maxX = spawnX;
                }
                if (spawnY < border_minY)
                {
                    border_minY = spawnY;
                }
                if (spawnY > border_maxY)
                {
                    border_maxY = spawnY;
                }



                SemiSingleton<MiniMapManager>.Instance.minimapRooms.Add(minimapRoom);

                // One marker per active door, placed in the sprite's local space at the centre of
                // that door's cell along its side. For a width of 2, Top slot 1 gives x = -1 + 1 +
                // 0.5 = 0.5.
                for (int i = 0;i < currentRoom.doors.Length;i++)
                {
                    if (!currentRoom.doors[i].active)
                        continue;

                    GameObject minimapDoor = Instantiate(doorSprite, minimapRoom.transform);


                    float posX = 0;
                    float posY = 0;

                    int sideIndex;

                    if (i < currentRoom.width)
                    {
                        minimapDoor.transform.localScale = new Vector3(2, 1, 1);

                        sideIndex = i;
                        posX = -currentRoom.width / 2f + sideIndex + 0.5f;
                        posY = currentRoom.height / 2f - 0.05f;
                    }
                    else if (i < currentRoom.width * 2)
                    {
                        minimapDoor.transform.localScale = new Vector3(2, 1, 1);

                        sideIndex = i - currentRoom.width;
                        posX = -currentRoom.width / 2f + sideIndex + 0.5f;
                        posY = -(currentRoom.height / 2f - 0.05f);
                    }
                    else if (i < currentRoom.width * 2 + currentRoom.height)
                    {
                        minimapDoor.transform.localScale = new Vector3(1, 2, 1);

                        sideIndex = i - currentRoom.width * 2;
                        posX = -(currentRoom.width / 2f - 0.05f);
                        posY = -currentRoom.height / 2f + sideIndex + 0.5f - 0.23f;
                    }
                    else
                    {
                        minimapDoor.transform.localScale = new Vector3(1, 2, 1);

                        sideIndex = i - (currentRoom.width * 2 + currentRoom.height);
                        posX = currentRoom.width / 2f - 0.05f;
                        posY = -currentRoom.height / 2f + sideIndex + 0.5f - 0.23f;
                    }

                    minimapDoor.transform.localPosition = new Vector3(posX, posY, 0);
                }

                // The camera starts in the start room, the only room spawned active.
                Camera.main.GetComponent<CameraController>().SetActualRoom(currentRoom);
            }
            else if (roomId == finalRoomId)
            {
                // The final room is built as a single cell, so any other count is logged.
                if (nodesToSpawn.Count != 1)
                {
                    Debug.LogError("FINAL COUNT NO ES 1!: " + nodesToSpawn.Count);
                }

                int dir = -1;
                // The first UsedDoor side chooses the prefab, so finalRooms must be ordered by
                // side index.
                for (int i = 0; i < 4; i++)
                {
                    if (nodesToSpawn[0].doors[i] == DoorStates.UsedDoor)
                    {
                        dir = i;
                        break;
                    }
                }

                if (dir == -1)
                {
                    Debug.LogError("DIR ES -1!");
                }

                room = Instantiate(finalRooms[dir].gameObject, transform);
                currentRoom = room.GetComponent<Room>();

                for (int i = 0; i < nodesToSpawn.Count; i++)
                {
                    nodesToSpawn[i].room = currentRoom;
                }

                room.transform.position = new Vector3(spawnX, spawnY, 0);
                if (spawnX < border_minX)
                {
                    border_minX = spawnX;
                }
                if (spawnX > border_maxX)
                {
                    border_maxX = spawnX;
                }
                if (spawnY < border_minY)
                {
                    border_minY = spawnY;
                }
                if (spawnY > border_maxY)
                {
                    border_maxY = spawnY;
                }

                //Minimap
                GameObject minimapRoom = Instantiate(minimapRoomPrefab, minimap);
                minimapRoom.transform.position = new Vector3(centerX * roomSize, centerY * roomSize, 0);
                minimapRoom.name = "Minimap - " + room.name;
                minimapRoom.GetComponent<SpriteRenderer>().size = new Vector2(currentRoom.width, currentRoom.height);
                minimapRoom.GetComponent<SpriteRenderer>().color = col_endRoom;
                minimapRoom.transform.localScale = new Vector3(roomSize, roomSize, 1);

                currentRoom.minimapSprite = minimapRoom.GetComponent<SpriteRenderer>();

                GameObject icon = Instantiate(iconPrefab, minimapRoom.transform);
                icon.GetComponent<SpriteRenderer>().sprite = sp_endRoom;

                SemiSingleton<MiniMapManager>.Instance.minimapRooms.Add(minimapRoom);

                for (int i = 0; i < currentRoom.doors.Length; i++)
                {
                    if (!currentRoom.doors[i].active)
                        continue;

                    GameObject minimapDoor = Instantiate(doorSprite, minimapRoom.transform);


                    float posX = 0;
                    float posY = 0;

                    int sideIndex;

                    if (i < currentRoom.width)
                    {
                        minimapDoor.transform.localScale = new Vector3(2, 1, 1);

                        sideIndex = i;
                        posX = -currentRoom.width / 2f + sideIndex + 0.5f;
                        posY = currentRoom.height / 2f - 0.05f;
                    }
                    else if (i < currentRoom.width * 2)
                    {
                        minimapDoor.transform.localScale = new Vector3(2, 1, 1);

                        sideIndex = i - currentRoom.width;
                        posX = -currentRoom.width / 2f + sideIndex + 0.5f;
                        posY = -(currentRoom.height / 2f - 0.05f);
                    }
                    else if (i < currentRoom.width * 2 + currentRoom.height)
                    {
                        minimapDoor.transform.localScale = new Vector3(1, 2, 1);

                        sideIndex = i - currentRoom.width * 2;
                        posX = -(currentRoom.width / 2f - 0.05f);
                        posY = -currentRoom.height / 2f + sideIndex + 0.5f - 0.23f;
                    }
                    else
                    {
                        minimapDoor.transform.localScale = new Vector3(1, 2, 1);

                        sideIndex = i - (currentRoom.width * 2 + currentRoom.height);
                        posX = currentRoom.width / 2f - 0.05f;
                        posY = -currentRoom.height / 2f + sideIndex + 0.5f - 0.23f;
                    }

                    minimapDoor.transform.localPosition = new Vector3(posX, posY, 0);
                }

                // Spawned inactive, as every room other than the start room is.
                room.SetActive(false);
            }
            else
            {
                // Matching tries normalRooms, then closeRooms, then littleCloseRooms, each by
                // exact size and door pattern; origin records which pool the index refers to.
                Room[] origin = normalRooms;
                int roomIndex = FindSpecificRoom(maxX - minX + 1, maxY - minY + 1, act);

                if (roomIndex == -1)
                {
                    roomIndex = FindCloseRoom(maxX - minX + 1, maxY - minY + 1, act);

                    origin = closeRooms;
                }

                if (roomIndex == -1)
                {
                    roomIndex = FindLittleRoom(maxX - minX + 1, maxY - minY + 1, act);

                    origin = littleCloseRooms;
                }

                // Every non-start, non-final room is recorded in RoomStatistics, matched or not.
                Singleton<RoomStatistics>.Instance.Add(maxX - minX + 1, maxY - minY + 1, act);

                if (roomIndex == -1)
                {
                    // With no match, a general room is chosen by size, index (width - 1) * 3 +
                    // (height - 1), and takes the door pattern and walls at runtime.
                    room = Instantiate(generalRooms[((maxX - minX + 1) - 1) * 3 + ((maxY - minY + 1) - 1)], transform);

                    currentRoom = room.GetComponent<Room>();
                    currentRoom.SetDoors(act);
                    currentRoom.GetComponent<GeneralRoom>().ActivateWalls();

                    for (int i = 0; i < nodesToSpawn.Count; i++)
                    {
                        nodesToSpawn[i].room = currentRoom;
                    }
                }
                else
                {
                    // A matched prefab is used as is, since its active doors already equal the
                    // pattern.
                    room = Instantiate(origin[roomIndex].gameObject, transform);

                    currentRoom = room.GetComponent<Room>();

                    for (int i = 0; i < nodesToSpawn.Count; i++)
                    {
                        nodesToSpawn[i].room = currentRoom;
                    }
                }

                if (room != null)
                {

                    room.transform.position = new Vector3(spawnX, spawnY, 0);
                    if (spawnX < border_minX)
                    {
                        border_minX = spawnX;
                    }
                    if (spawnX > border_maxX)
                    {
                        border_maxX = spawnX;
                    }
                    if (spawnY < border_minY)
                    {
                        border_minY = spawnY;
                    }
                    if (spawnY > border_maxY)
                    {
                        border_maxY = spawnY;
                    }

                    GameObject minimapRoom = Instantiate(minimapRoomPrefab, minimap);
                    minimapRoom.transform.position = new Vector3(centerX * roomSize, centerY * roomSize, 0);
                    minimapRoom.name = "Minimap - " + room.name;
                    minimapRoom.GetComponent<SpriteRenderer>().size = new Vector2(currentRoom.width, currentRoom.height);
                    minimapRoom.GetComponent<SpriteRenderer>().color = Color.white;
                    minimapRoom.transform.localScale = new Vector3(roomSize, roomSize, 1);

                    currentRoom.minimapSprite = minimapRoom.GetComponent<SpriteRenderer>();

                    SemiSingleton<MiniMapManager>.Instance.minimapRooms.Add(minimapRoom);
                    for (int i = 0; i < currentRoom.doors.Length; i++)
                    {
                        if (!currentRoom.doors[i].active)
                            continue;

                        GameObject minimapDoor = Instantiate(doorSprite, minimapRoom.transform);


                        float posX = 0;
                        float posY = 0;

                        int sideIndex;

                        if (i < currentRoom.width)
                        {
                            minimapDoor.transform.localScale = new Vector3(2, 1, 1);

                            sideIndex = i;
                            posX = -currentRoom.width / 2f + sideIndex + 0.5f;
                            posY = currentRoom.height / 2f - 0.05f;
                        }
                        else if (i < currentRoom.width * 2)
                        {
                            minimapDoor.transform.localScale = new Vector3(2, 1, 1);

                            sideIndex = i - currentRoom.width;
                            posX = -currentRoom.width / 2f + sideIndex + 0.5f;
                            posY = -(currentRoom.height / 2f - 0.05f);
                        }
                        else if (i < currentRoom.width * 2 + currentRoom.height)
                        {
                            minimapDoor.transform.localScale = new Vector3(1, 2, 1);

                            sideIndex = i - currentRoom.width * 2;
                            posX = -(currentRoom.width / 2f - 0.05f);
                            posY = -currentRoom.height / 2f + sideIndex + 0.5f - 0.23f;
                        }
                        else
                        {
                            minimapDoor.transform.localScale = new Vector3(1, 2, 1);

                            sideIndex = i - (currentRoom.width * 2 + currentRoom.height);
                            posX = currentRoom.width / 2f - 0.05f;
                            posY = -currentRoom.height / 2f + sideIndex + 0.5f - 0.23f;
                        }

                        minimapDoor.transform.localPosition = new Vector3(posX, posY, 0);
                    }

                    room.SetActive(false);
                }
            }

        }

        // Runs once, after every room has widened the bounds.
        if (minimapFunction != null)
        {
            minimapFunction(new Vector2(border_minX, border_minY), new Vector2(border_maxX, border_maxY));
        }

        // Needs every used cell's room and doorSlot, which the loop above has just set.
        LinkRooms();

        // id counts every id issued, including the start and final rooms.
        SemiSingleton<StatsManager>.Instance.AddRoomsAvailable(id);
    }

    #region AUXILIAR FUNCTIONS
    /// <summary>
    /// Returns the index of the first normalRooms prefab with the given size whose active flags
    /// equal the pattern slot for slot, or -1. Equal size means equal door counts (2 * width + 2 *
    /// height), so the slot indices line up.
    /// </summary>
    private int FindSpecificRoom(int width, int height, bool[] active)
    {
        bool correct = false;
        int result = -1;

        for (int i = 0; i < normalRooms.Length; i++)
        {
            if (normalRooms[i].width != width || normalRooms[i].height != height)
            {
                continue;
            }

            if (normalRooms[i].width == width && normalRooms[i].height == height)
            {
                correct = true;
                for (int j = 0; j < normalRooms[i].doors.Length; j++)
                {
                    if (normalRooms[i].doors[j].active != active[j])
                    {

                        correct = false;
                        break;
                    }
                }

                if (correct)
                {
                    result = i;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Same exact match as FindSpecificRoom, over closeRooms.
    /// </summary>
    private int FindCloseRoom(int width, int height, bool[] active)
    {
        bool correct = false;
        int result = -1;

        for (int i = 0; i < closeRooms.Length; i++)
        {
            if (closeRooms[i].width != width || closeRooms[i].height != height)
            {
                continue;
            }

            if (closeRooms[i].width == width && closeRooms[i].height == height)
            {
                correct = true;
                for (int j = 0; j < closeRooms[i].doors.Length; j++)
                {
                    if (closeRooms[i].doors[j].active != active[j])
                    {

                        correct = false;
                        break;
                    }
                }

                if (correct)
                {
                    result = i;
                    break;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Same exact match as FindSpecificRoom, over littleCloseRooms.
    /// </summary>
    private int FindLittleRoom(int width, int height, bool[] active)
    {
        bool correct = false;
        int result = -1;

        for (int i = 0; i < littleCloseRooms.Length; i++)
        {
            if (littleCloseRooms[i].width != width || littleCloseRooms[i].height != height)
            {
                continue;
            }

            if (littleCloseRooms[i].width == width && littleCloseRooms[i].height == height)
            {
                correct = true;
                for (int j = 0; j < littleCloseRooms[i].doors.Length; j++)
                {
                    if (littleCloseRooms[i].doors[j].active != active[j])
                    {

                        correct = false;
                        break;
                    }
                }

                if (correct)
                {
                    result = i;
                    break;
                }
            }
        }

        return result;
    }
    #endregion

    #region LINK ROOMS
    /// <summary>
    /// For each UsedDoor side, the door object in this cell's slot is pointed at the neighbour's
    /// room and at that room's door in the neighbour's slot for the opposite side. Each half of a
    /// door is visited separately, so a door whose two halves are both UsedDoor is linked in both
    /// directions.
    /// </summary>
    private void LinkRooms()
    {
        for (int i = 0; i < usedNodes.Count; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                int oppositeDir = (j == 0 || j == 2) ? j + 1 : j - 1;

                if (usedNodes[i].doors[j] == DoorStates.UsedDoor)
                {
                    usedNodes[i].room.doors[usedNodes[i].doorSlot[j]].room = usedNodes[i].neighbours[j].room;
                    usedNodes[i].room.doors[usedNodes[i].doorSlot[j]].otherRoomDoor = usedNodes[i].neighbours[j].room.doors[usedNodes[i].neighbours[j].doorSlot[oppositeDir]];
                }
            }
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// Lower-left corner of the spawned room centres; it stays at float.MaxValue until a room has
    /// been spawned.
    /// </summary>
    public Vector2 GetMinVector()
	{
		return new Vector2(border_minX, border_minY);
	}

	/// <summary>
	/// Upper-right corner of the spawned room centres; it stays at -float.MaxValue until a room has
	/// been spawned.
	/// </summary>
	public Vector2 GetMaxVector()
	{
		return new Vector2(border_maxX, border_maxY);
	}
}
