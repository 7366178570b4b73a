// Swipe detected by TouchScreen
[System.Flags]
public enum SwipeDirection
{
    None = 0,
    Up = 1,
    Down = 2
}
