/// <summary>
/// Never change the numbers on the far right below,
///     so that saves don't get screwed up
/// </summary>
public enum PlayerType : int
{
    /// <summary>
    /// Closed is 0, so an unset slot reads as closed.
    /// </summary>
    Closed = 0,
    Open = 1,
    Player = 2,
    AI = 3
}
