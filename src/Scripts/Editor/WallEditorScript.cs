// The room editor's wall painter; only its cell directions are used at runtime (index of Cell.neighbours)
public class WallEditorScript
{
    public enum CellDirection
    {
        NORTH,
        EAST,
        SOUTH,
        WEST
    }
}
