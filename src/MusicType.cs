/// <summary>
/// Music categories for title, in-game and game-over, numbered 0 to 2.
/// </summary>
public enum MusicType : int
{
    Title = 0,
    Ingame = 1,
    GameOver = 2
}
