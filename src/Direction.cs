/// <summary>
/// Eight compass directions plus None at 0, which is the default value.
/// </summary>
public enum Direction {
    None,
    Up,
    Down,
    Left,
    Right,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight,
}
