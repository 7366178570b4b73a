/*
 * Tests the room editor's Grid. One test checks that OptimizeWalls merges an example room's
 * painted cells into fewer pieces, with each painted cell under exactly one piece named by its
 * objID. The other checks how CreateRoom sizes the cells and links each cell to its neighbours.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RoomEditorTests : EngineTest
{
    [Fact]
    public void OptimizeWallsCoversThePaintedCellsWithFewerPieces()
    {
        Grid grid = RoomEditorExample.PaintRoom();
        var painted = new List<Cell>();
        // A cell counts as painted when its obj is set.
        foreach (Cell[] column in grid.walls)
            foreach (Cell cell in column)
                if (cell.obj != null)
                    painted.Add(cell);

        Transform pieces = new GameObject("Optimized walls").transform;
        grid.OptimizeWalls(pieces);

        // In this example, 61 painted cells become 5 pieces.
        Assert.Equal(61, painted.Count);
        Assert.Equal(5, pieces.childCount);
        foreach (Cell[] column in grid.walls)
            foreach (Cell cell in column)
            {
                var covering = new List<Transform>();
                for (int i = 0; i < pieces.childCount; i++)
                    if (RoomEditorExample.Covers(pieces.GetChild(i), RoomEditorExample.CellCenter(grid, cell.x, cell.y)))
                        covering.Add(pieces.GetChild(i));
                // One covering piece per painted cell rules out gaps and overlaps; zero per empty
                // cell means no piece spills past the paint.
                Assert.Equal(cell.obj != null ? 1 : 0, covering.Count);
                if (cell.obj != null)
                    Assert.Equal(cell.objID, covering[0].name);
            }
    }

    [Fact]
    public void CellsLinkTheirNeighboursAndNothingPastTheEdges()
    {
        Grid grid = new GameObject("Room").AddComponent<Grid>();
        grid.roomSizeX = 3;
        grid.roomSizeY = 2;
        grid.roomSizeMutiplicator = 2;
        grid.CreateRoom();

        // The cell count is the room size times the multiplier: 3 × 2 = 6 columns and 2 × 2 = 4
        // rows.
        Assert.Equal(6, grid.numCellsX);
        Assert.Equal(4, grid.numCellsY);
        for (int x = 0; x < 6; x++)
            for (int y = 0; y < 4; y++)
            {
                Cell[] n = grid.walls[x][y].neighbours;
                Assert.Equal(x, grid.walls[x][y].x);
                Assert.Equal(y, grid.walls[x][y].y);
                // NORTH is y − 1 and SOUTH is y + 1, and any neighbour past the edge is null.
                Assert.Same(y > 0 ? grid.walls[x][y - 1] : null, n[(int)WallEditorScript.CellDirection.NORTH]);
                Assert.Same(y < 3 ? grid.walls[x][y + 1] : null, n[(int)WallEditorScript.CellDirection.SOUTH]);
                Assert.Same(x > 0 ? grid.walls[x - 1][y] : null, n[(int)WallEditorScript.CellDirection.WEST]);
                Assert.Same(x < 5 ? grid.walls[x + 1][y] : null, n[(int)WallEditorScript.CellDirection.EAST]);
            }
    }
}
