// Input of the action pad: Left attacks, Right casts the spell, Up jumps, Down drops through platforms
public enum Action
{
    None,
    Left,
    Right,
    Up,
    Down
}
