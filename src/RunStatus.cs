/// <summary>
/// Do NOT change this, or your save games will be broken! Just add
///     more at the end if needed
/// </summary>
public enum RunStatus : int //give it an int value for save games and network safety
{
    /// <summary>
    /// GameStart is 0, so a default value reads as the start of the game.
    /// </summary>
    GameStart = 0,
    Running = 1,
    Paused = 2,
    /// <summary>
    /// The local side has lost the game.
    /// </summary>
    Lost = 3
}
