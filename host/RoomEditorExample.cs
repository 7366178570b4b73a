/*
 * Builds a 2x1 room on a Grid, paints its border with a full-height Wall prefab and a row of
 * half-height Platform cells, and prints that map. It then runs Grid.OptimizeWalls into a new
 * parent, and prints each resulting piece and the cells each piece covers. PaintRoom sets the size
 * fields before CreateRoom and paints only afterwards, since Paint and the loops read walls and
 * numCells. CellCenter and Covers map the pieces back onto cells for the last map.
 */
using System;
using UnityEngine;
using UnityStandIn;

// The README's room editor example: the inspector's part of the room editor, for a 2x1 room.
public static class RoomEditorExample
{
    public static void Run()
    {
        Grid grid = PaintRoom();
        Console.WriteLine("Painted wall cells of a 2x1 room, " + grid.numCellsX + "x" + grid.numCellsY + " cells (W wall, P platform):");
        // Each painted cell prints the first letter of its objID (W or P), and PrintMap counts
        // those cells.
        int painted = PrintMap(grid, (x, y) => grid.walls[x][y].obj == null ? '.' : grid.walls[x][y].objID[0]);

        Transform pieces = new GameObject("Optimized walls").transform;
        grid.OptimizeWalls(pieces);
        Console.WriteLine("After OptimizeWalls: " + painted + " painted cells in " + pieces.childCount + " pieces");
        for (int i = 0; i < pieces.childCount; i++)
        {
            Transform piece = pieces.GetChild(i);
            Console.WriteLine((char)('a' + i) + ": " + piece.name + " at " + piece.position + ", sprite and collider " + piece.GetComponent<BoxCollider2D>().size);
        }
        Console.WriteLine("The cells each piece covers:");
        PrintMap(grid, (x, y) =>
        {
            for (int i = 0; i < pieces.childCount; i++)
                if (Covers(pieces.GetChild(i), CellCenter(grid, x, y)))
                    return (char)('a' + i);
            return '.';
        });
    }

    // The inspector's part: the palette, the grid's fields, CreateRoom, then painting cells.
    public static Grid PaintRoom()
    {
        GameObject[] palette = { WallPrefab("Wall", 1f), WallPrefab("Platform", 0.5f) };
        Grid grid = new GameObject("Room").AddComponent<Grid>();
        grid.roomSizeX = 2;
        grid.roomSizeY = 1;
        grid.roomSizeMutiplicator = 10;
        grid.CreateRoom();

        // A cell is on the border when x or y is at its first or last index.
        for (int x = 0; x < grid.numCellsX; x++)
            for (int y = 0; y < grid.numCellsY; y++)
                if (x == 0 || y == 0 || x == grid.numCellsX - 1 || y == grid.numCellsY - 1)
                    Paint(grid, x, y, palette[0]);
        // Cells x = 4 to 8 on row 6, five in all, get the half-height prefab.
        for (int x = 4; x < 9; x++)
            Paint(grid, x, 6, palette[1]);
        return grid;
    }

    static GameObject WallPrefab(string name, float height)
    {
        GameObject prefab = Engine.Prefab(name);
        prefab.AddComponent<SpriteRenderer>().size = new Vector2(1, height);
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(1, height);
        return prefab;
    }

    // a click on a cell: an instance of the prefab on the cell, and the cell's object and id
    static void Paint(Grid grid, int x, int y, GameObject prefab)
    {
        Cell cell = grid.walls[x][y];
        cell.obj = UnityEngine.Object.Instantiate(prefab, grid.transform);
        // Instantiate appends "(Clone)" to the name, so the prefab name is set back and matches
        // objID.
        cell.obj.name = prefab.name;
        cell.obj.transform.position = CellCenter(grid, x, y);
        cell.objID = prefab.name;
    }

    // cell (0, 0) is the top left; y grows to the south
    public static Vector3 CellCenter(Grid grid, int x, int y) => grid.transform.position + new Vector3(x + 0.5f, -y - 0.5f, 0);

    public static bool Covers(Transform piece, Vector3 point)
    {
        Vector2 size = piece.GetComponent<BoxCollider2D>().size;
        // The comparison is strict, so a point exactly on an edge is not covered. A piece at x =
        // 2.5 with width 3 covers cell centres 1.5 to 3.5, but not 4.5.
        return Mathf.Abs(point.x - piece.position.x) < size.x / 2 && Mathf.Abs(point.y - piece.position.y) < size.y / 2;
    }

    static int PrintMap(Grid grid, Func<int, int, char> cell)
    {
        // Rows print from y = 0 at the top, and the return value counts every character other than
        // '.'.
        int marked = 0;
        for (int y = 0; y < grid.numCellsY; y++)
        {
            var row = new char[grid.numCellsX];
            for (int x = 0; x < grid.numCellsX; x++)
            {
                row[x] = cell(x, y);
                if (row[x] != '.')
                    marked++;
            }
            Console.WriteLine(new string(row));
        }
        return marked;
    }
}
