public enum ScrollingDirection : int //int is both network and save game safe
{
    /// <summary>
    /// None is 0, and Length is one past Right.
    /// </summary>
    None = 0,
    Up = 1,
    Down = 2,
    Left = 3,
    Right = 4,
    Length = 5
}
