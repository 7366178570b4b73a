/*
 * Editor-side room grid: CreateRoom builds a numCellsX by numCellsY array of Cell slots linked to
 * their four neighbours, and painted objects live in those cells or in four VariantItem lists that
 * DestroyRoom clears. OptimizeWalls and OptimizeMiscellania merge runs of matching neighbouring
 * pieces into single stretched copies under a given parent. Each block grows as a rectangle, one
 * row or column at a time. GridData is a serializable record of a room's sizes, doors, variant
 * arrays and several string fields.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Cell
{
    public GameObject obj;
    public string objID;
    public int x;
    public int y;
    public Cell[] neighbours;

    public Cell()
    {
        obj = null;
        objID = string.Empty;
        x = -1;
        y = -1;
        neighbours = new Cell[4];
    }
}

[System.Serializable]
public class Variant
{
    public Stage stage;
    public int id;


    public Variant(int id, Stage stage)
    {
        this.stage = stage;
        this.id = id;
    }
}

[System.Serializable]
public class VariantItem
{
    public GameObject obj;
    public string ID;
    public string groupID;
    public int type;
    public float x;
    public float y;
    public GridLayer gridLayer;
    public int variantId;

    public VariantItem(GameObject obj,
                                            string ID,
                                            string groupID,
                                            float x,
                                            float y,
                                            GridLayer layer,
                                            int variantId)
    {
        this.obj = obj;
        this.ID = ID;
        this.groupID = groupID;
        this.x = x;
        this.y = y;
        this.gridLayer = layer;
        this.variantId = variantId;
    }
}

[System.Serializable]
public class Grid : MonoBehaviour
{
    public bool showGrid;
    /// <summary>
    /// Room size in units of roomSizeMutiplicator cells; the inspector slider limits it to 1
    /// through 3.
    /// </summary>
    [Range(1, 3)]
    public int roomSizeX;
    [Range(1, 3)]
    public int roomSizeY;
    public int roomSizeMutiplicator;
    public bool[] activeDoors;
    public int numCellsX;
    public int numCellsY;
    public Color colorGrid;
    public Color colorGridCentral;
    public int selectedVariante;
    public int enemyVariantsSelected;
    public int miscellaneaVariantsSelected;
    public int miscellaneaBackgroundVariantsSelected;
    public int destructibleVariantsSelected;

    public Variant[] enemyVariants;
    public Variant[] miscellaneaVariants;
    public Variant[] miscellaneaBackgroundVariants;
    public Variant[] destructibleVariants;

    public PrefabsToPaint prefabsToPaint;
    public RoomEditorEntityManager entityManager;


    public GameObject objToPaint;
    public Vector3 respawnPoint;

    [HideInInspector]
    public float gridWidth;
    [HideInInspector]
    public float gridHeight;

    public List<VariantItem> variantEnemyItems = new List<VariantItem>();
    public List<VariantItem> variantDestructibleItems = new List<VariantItem>();
    public List<VariantItem> variantMiscellaneaBackgroundItems = new List<VariantItem>();
    public List<VariantItem> variantMiscellaneaItems = new List<VariantItem>();
    /// <summary>
    /// Every cell is one unit, so gridWidth and gridHeight equal the cell counts.
    /// </summary>
    private int cellHeight = 1;
    private int cellWidth = 1;

    public string currentID;
    public bool roomGenerated;
    public Transform parentActual;
    public int layerActual;
    public int variantActual;

    public Vector2 buttonClicked;


    /// <summary>
    /// Indexed walls[x][y]; CreateRoom gives every column the same length, which the loops rely on
    /// when they use walls[0].Length for each column.
    /// </summary>
    [SerializeField]
    public Cell[][] walls;

    public string creatorName;

    public string namePrefix;


    void Start()
    {

    }

    public void CreateRoom()
    {
        // Example: roomSizeX 2 with roomSizeMutiplicator 10 gives 20 columns and, with one-unit
        // cells, a gridWidth of 20.
        numCellsX = roomSizeX * roomSizeMutiplicator;
        numCellsY = roomSizeY * roomSizeMutiplicator;

        gridWidth = cellWidth * (numCellsX);
        gridHeight = cellHeight * (numCellsY);

        roomGenerated = true;

        // Rebuilds the array from scratch, so objects held by the old cells are no longer
        // reachable through walls.
        walls = new Cell[numCellsX][];
        for (int i = 0; i < walls.Length; i++)
        {
            walls[i] = new Cell[numCellsY];
            for (int j = 0; j < walls[0].Length; j++)
            {
                walls[i][j] = new Cell();
                walls[i][j].objID = string.Empty;
                walls[i][j].x = i;
                walls[i][j].y = j;
                walls[i][j].neighbours = new Cell[4];
            }
        }
        // Neighbours are linked in a second pass because every cell must exist first; edge cells
        // get null on sides that leave the grid. WEST is x-1, EAST x+1, NORTH y-1 and SOUTH y+1.
        for (int i = 0; i < walls.Length; i++)
        {
            for (int j = 0; j < walls[0].Length; j++)
            {
                if (i > 0)
                {
                    walls[i][j].neighbours[(int)WallEditorScript.CellDirection.WEST] = walls[i - 1][j];
                }
                else
                {
                    walls[i][j].neighbours[(int)WallEditorScript.CellDirection.WEST] = null;
                }

                if (i < walls.Length - 1)
                {
                    walls[i][j].neighbours[(int)WallEditorScript.CellDirection.EAST] = walls[i + 1][j];
                }
                else
                {
                    walls[i][j].neighbours[(int)WallEditorScript.CellDirection.EAST] = null;
                }

                if (j > 0)
                {
                    walls[i][j].neighbours[(int)WallEditorScript.CellDirection.NORTH] = walls[i][j - 1];
                }
                else
                {
                    walls[i][j].neighbours[(int)WallEditorScript.CellDirection.NORTH] = null;
                }

                if (j < walls[0].Length - 1)
                {
                    walls[i][j].neighbours[(int)WallEditorScript.CellDirection.SOUTH] = walls[i][j + 1];
                }
                else
                {
                    walls[i][j].neighbours[(int)WallEditorScript.CellDirection.SOUTH] = null;
                }
            }
        }
    }

    public void DestroyRoom()
    {
        // Destroys wall-cell objects only for a generated room; the four variant lists are emptied
        // in any case, and the walls array itself is kept.
        if (roomGenerated && walls != null)
        {
            for (int i = 0; i < walls.Length; i++)
            {
                for (int j = 0; j < walls[0].Length; j++)
                {
                    DestroyImmediate(walls[i][j].obj);
                }
            }
        }
        for (int i = 0; i < variantEnemyItems.Count; i++)
        {
            DestroyImmediate(variantEnemyItems[i].obj);
        }
        variantEnemyItems.Clear();
        for (int i = 0; i < variantMiscellaneaItems.Count; i++)
        {
            DestroyImmediate(variantMiscellaneaItems[i].obj);
        }
        variantMiscellaneaItems.Clear();
        for (int i = 0; i < variantMiscellaneaBackgroundItems.Count; i++)
        {
            DestroyImmediate(variantMiscellaneaBackgroundItems[i].obj);
        }
        variantMiscellaneaBackgroundItems.Clear();
        for (int i = 0; i < variantDestructibleItems.Count; i++)
        {
            DestroyImmediate(variantDestructibleItems[i].obj);
        }
        variantDestructibleItems.Clear();
        roomGenerated = false;
    }

    /// <summary>
    /// Replaces the grid wholesale without relinking neighbours or setting roomGenerated, so the
    /// cells passed in must already be linked.
    /// </summary>
    public void SetRoomsObjects(Cell[][] roomsObj)
    {
        walls = roomsObj;
    }

    /// <summary>
    /// Merges background miscellanea pieces with the given ID into rectangles: each pass seeds a
    /// block from the first remaining piece, grows it, removes it from the pool and makes one
    /// stretched copy. Returns the copies as new VariantItems; the source objects are neither
    /// destroyed nor removed from variantMiscellaneaBackgroundItems.
    /// </summary>
    public List<VariantItem> OptimizeMiscellania(Transform parent, string ID)
    {
        List<VariantItem> variantsInstances = new List<VariantItem>();

        List<VariantItem> cells = new List<VariantItem>();
        List<VariantItem> cellsOptimized = new List<VariantItem>();

        for (int i = 0; i < variantMiscellaneaBackgroundItems.Count; i++)
        {
            if (variantMiscellaneaBackgroundItems[i].ID.Equals(ID))
            {
                cells.Add(variantMiscellaneaBackgroundItems[i]);
            }
        }

        int pieceCount = 0;
        int growSteps = 0;
        // pieceCount and growSteps cap the outer and inner loops at 5000 iterations each.
        while (cells.Count > 0 && pieceCount < 5000)
        {
            cellsOptimized.Clear();
            cellsOptimized.Add(cells[0]);
            float posInitialX, posInitialY;
            bool puedeSeguir = true;
            posInitialX = cells[0].x;
            posInitialY = cells[0].y;
            growSteps = 0;
            while (puedeSeguir && growSteps < 5000)
            {
                // Tries the four directions in order; the first one every block member can extend
                // into is taken, and the search restarts from direction 0. If none works,
                // puedeSeguir is left false and growth ends.
                for (int j = 0; j < 4; j++)
                {
                    puedeSeguir = true;
                    for (int i = 0; i < cellsOptimized.Count; i++)
                    {
                        // Interior members find neighbours already inside the block, so in
                        // practice the block's edge on that side decides whether it can grow.
                        if (GetSameNeighbour(ID, cellsOptimized[i].variantId, (int)cellsOptimized[i].x, (int)cellsOptimized[i].y, j, cells) == null)
                        {
                            puedeSeguir = false;
                            break;
                        }
                    }

                    if (puedeSeguir)
                    {
                        // Walks backwards over the members present before this step; new entries
                        // go on the end and are not revisited in the same step, and Contains skips
                        // neighbours already in the block.
                        for (int i = cellsOptimized.Count - 1; i >= 0; i--)
                        {
                            if (!cellsOptimized.Contains(GetSameNeighbour(ID, cellsOptimized[i].variantId, (int)cellsOptimized[i].x, (int)cellsOptimized[i].y, j, cells)))
                                cellsOptimized.Add(GetSameNeighbour(ID, cellsOptimized[i].variantId, (int)cellsOptimized[i].x, (int)cellsOptimized[i].y, j, cells));
                        }
                        break;
                    }
                }
                growSteps++;
            }
            int minCellX = -1;
            int maxCellX = -1;
            int minCellY = -1;
            int maxCellY = -1;
            Vector2 posCenterInitial = new Vector2();
            Vector2 posCenterFinal = new Vector2();
            for (int i = 0; i < cellsOptimized.Count; i++)
            {

                // Removes every pooled piece at the same position and variant, so duplicates
                // stacked on one cell are consumed by this block too.
                for (int z = cells.Count - 1; z >= 0; z--)
                {
                    if (cells[z].x == cellsOptimized[i].x && cells[z].y == cellsOptimized[i].y && cells[z].variantId == cellsOptimized[i].variantId)
                    {
                        cells.RemoveAt(z);
                    }
                }

                // Tracks grid extents for the size and, separately, the world positions of the
                // pieces at the extreme columns and rows for the centre.
                if (minCellX == -1 || cellsOptimized[i].x < minCellX)
                {
                    minCellX = (int)cellsOptimized[i].x;
                    posCenterInitial.x = cellsOptimized[i].obj.transform.position.x;
                }

                if (minCellY == -1 || cellsOptimized[i].y < minCellY)
                {
                    minCellY = (int)cellsOptimized[i].y;
                    posCenterInitial.y = cellsOptimized[i].obj.transform.position.y;
                }

                if (maxCellX == -1 || cellsOptimized[i].x > maxCellX)
                {
                    maxCellX = (int)cellsOptimized[i].x;
                    posCenterFinal.x = cellsOptimized[i].obj.transform.position.x;
                }

                if (maxCellY == -1 || cellsOptimized[i].y > maxCellY)
                {
                    maxCellY = (int)cellsOptimized[i].y;
                    posCenterFinal.y = cellsOptimized[i].obj.transform.position.y;
                }
            }

            // Example: a block spanning x 2..4 and y 5..5 gives sizeX 3 and sizeY 1, and the copy
            // sits halfway between the world positions of the pieces at x 2 and x 4.
            float sizeX = maxCellX - minCellX + 1;
            float sizeY = maxCellY - minCellY + 1;
            GameObject obj = Instantiate(cellsOptimized[0].obj, parent);
            obj.name = cellsOptimized[0].obj.name;
            obj.transform.position = (posCenterFinal + posCenterInitial) / 2f;

            if (obj.GetComponent<SpriteRenderer>() != null)
            {
                if (cellsOptimized[0].obj.GetComponent<SpriteRenderer>() != null)
                {
                    // For pieces whose sprite height is not 1, the long side is put on x and the
                    // height is kept from the source: a vertical 1 by 3 run becomes 3 wide with
                    // the source's thickness.
                    if (cellsOptimized[0].obj.GetComponent<SpriteRenderer>().size.y != 1f)
                    {
                        if (sizeY > sizeX)
                        {
                            float value = sizeY;
                            sizeY = sizeX;
                            sizeX = value;
                        }
                        sizeY = cellsOptimized[0].obj.GetComponent<SpriteRenderer>().size.y;
                    }
                }
                obj.GetComponent<SpriteRenderer>().size = new Vector2(sizeX, sizeY);
            }

            if (obj.GetComponent<BoxCollider2D>() != null)
            {
                // The collider gets the same size as the sprite, including any swap of axes.
                obj.GetComponent<BoxCollider2D>().size = new Vector2(sizeX, sizeY);
            }

            VariantItem variant = new VariantItem(
                                        obj,
                                        ID,
                                        cellsOptimized[0].groupID,
                                        obj.transform.position.x,
                                        obj.transform.position.y,
                                        cellsOptimized[0].gridLayer,
                                        cellsOptimized[0].variantId);
            variantsInstances.Add(variant);

            pieceCount++;
        }
        return variantsInstances;
    }

    /// <summary>
    /// Finds in list the item one step from (x, y) in direction dir with the same variant id: NORTH
    /// adds 1 to y, SOUTH subtracts 1, WEST subtracts 1 from x, and any other value adds 1 to x.
    /// Matching uses only position and variant id; returns null when nothing matches.
    /// </summary>
    private VariantItem GetSameNeighbour(string ID, int variant, int x, int y, int dir, List<VariantItem> list)
    {
        int posX = x;
        int posY = y;
        if (dir == (int)WallEditorScript.CellDirection.NORTH)
        {
            posY++;
        }
        else if (dir == (int)WallEditorScript.CellDirection.SOUTH)
        {
            posY--;
        }
        else if (dir == (int)WallEditorScript.CellDirection.WEST)
        {
            posX--;
        }
        else
        {
            posX++;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].x == posX && list[i].y == posY && variant == list[i].variantId)
            {
                return list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same rectangle merge as OptimizeMiscellania, but over grid cells that hold an object,
    /// following each Cell's neighbour links and matching on objID instead of variant. Merged
    /// copies are created under parent; nothing is returned or destroyed.
    /// </summary>
    public void OptimizeWalls(Transform parent)
    {

        List<Cell> cells = new List<Cell>();
        List<Cell> cellsOptimized = new List<Cell>();
        List<Cell> toDelete = new List<Cell>();
        for (int i = 0; i < walls.Length; i++)
        {
            for (int j = 0; j < walls[0].Length; j++)
            {
                if (walls[i][j].obj != null)
                {
                    cells.Add(walls[i][j]);
                }
            }
        }
        int pieceCount = 0;
        int growSteps = 0;
        while (cells.Count > 0 && pieceCount < 5000)
        {
            string id = cells[0].objID;

            cellsOptimized.Clear();
            cellsOptimized.Add(cells[0]);
            bool puedeSeguir = true;
            growSteps = 0;
            while (puedeSeguir && growSteps < 5000)
            {
                for (int j = 0; j < 4; j++)
                {
                    puedeSeguir = true;
                    for (int i = 0; i < cellsOptimized.Count; i++)
                    {

                        // A neighbour stops growth if it lies off the grid, holds a different
                        // object id, or was already used by an earlier block and so has left
                        // cells.
                        if (cellsOptimized[i].neighbours[j] == null || !cellsOptimized[i].neighbours[j].objID.Equals(id) || !cells.Contains(cellsOptimized[i].neighbours[j]))
                        {
                            puedeSeguir = false;
                            break;
                        }
                    }

                    if (puedeSeguir)
                    {
                        for (int i = cellsOptimized.Count - 1; i >= 0; i--)
                        {
                            if (!cellsOptimized.Contains(cellsOptimized[i].neighbours[j]))
                                cellsOptimized.Add(cellsOptimized[i].neighbours[j]);
                        }
                        break;
                    }
                }
                growSteps++;
            }
            int minCellX = -1;
            int maxCellX = -1;
            int minCellY = -1;
            int maxCellY = -1;
            Vector2 posCenterInitial = new Vector2();
            Vector2 posCenterFinal = new Vector2();
            for (int i = 0; i < cellsOptimized.Count; i++)
            {

                for (int z = cells.Count - 1; z >= 0; z--)
                {
                    // Removal matches on grid position only, so each cell leaves the pool once.
                    if (cells[z].x == cellsOptimized[i].x && cells[z].y == cellsOptimized[i].y)
                    {
                        cells.RemoveAt(z);
                    }
                }

                if (minCellX == -1 || cellsOptimized[i].x < minCellX)
                {
                    minCellX = cellsOptimized[i].x;
                    posCenterInitial.x = cellsOptimized[i].obj.transform.position.x;
                }

                if (minCellY == -1 || cellsOptimized[i].y < minCellY)
                {
                    minCellY = cellsOptimized[i].y;
                    posCenterInitial.y = cellsOptimized[i].obj.transform.position.y;
                }

                if (maxCellX == -1 || cellsOptimized[i].x > maxCellX)
                {
                    maxCellX = cellsOptimized[i].x;
                    posCenterFinal.x = cellsOptimized[i].obj.transform.position.x;
                }

                if (maxCellY == -1 || cellsOptimized[i].y > maxCellY)
                {
                    maxCellY = cellsOptimized[i].y;
                    posCenterFinal.y = cellsOptimized[i].obj.transform.position.y;
                }
            }

            float sizeX = maxCellX - minCellX + 1;
            float sizeY = maxCellY - minCellY + 1;
            GameObject obj = Instantiate(cellsOptimized[0].obj, parent);
            obj.name = cellsOptimized[0].obj.name;
            obj.transform.position = (posCenterInitial + posCenterFinal) / 2f;

            if (obj.GetComponent<SpriteRenderer>() != null)
            {
                if (cellsOptimized[0].obj.GetComponent<SpriteRenderer>() != null)
                {
                    if (cellsOptimized[0].obj.GetComponent<SpriteRenderer>().size.y != 1f)
                    {
                        if (sizeY > sizeX)
                        {
                            float value = sizeY;
                            sizeY = sizeX;
                            sizeX = value;
                        }
                        sizeY = cellsOptimized[0].obj.GetComponent<SpriteRenderer>().size.y;
                    }
                }
                obj.GetComponent<SpriteRenderer>().size = new Vector2(sizeX, sizeY);
            }

            // A box collider takes the merged size. Failing that, an edge collider is rebuilt as
            // one horizontal segment of length sizeX centred on the object: sizeX 4 gives points
            // (-2, 0) and (2, 0).
            if (obj.GetComponent<BoxCollider2D>() != null)
            {
                obj.GetComponent<BoxCollider2D>().size = new Vector2(sizeX, sizeY);
            }
            else if (obj.GetComponent<EdgeCollider2D>() != null)
            {
                Vector2[] points = new Vector2[2];
                points[0] = new Vector2(-sizeX / 2, 0);
                points[1] = new Vector2(sizeX / 2, 0);
                obj.GetComponent<EdgeCollider2D>().points = points;
            }

            pieceCount++;
        }
    }
}

[System.Serializable]
public class GridData
{
    public int width;
    public int height;
    public int multiplicator;
    public bool[] doors;
    public string types;



    public int[] enemyVariants;
    public string enemies;

    public int[] destructibleVariants;
    public string destructibles;

    public int[] miscellaniaBackgroundVariants;
    public string miscellaniaBackground;

    public int[] miscellaniaVariants;
    public string miscellania;


    public string entitiesData;
    public Vector3 respawnPoint;

    public GridData()
    {
        doors = new bool[0];
        enemyVariants = new int[0];
        destructibleVariants = new int[0];
        miscellaniaBackgroundVariants = new int[0];
        miscellaniaVariants = new int[0];
    }
}
