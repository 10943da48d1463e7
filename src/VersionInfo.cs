/// <summary>
/// Identifies this build of the game to the web services.
/// </summary>
public static class VersionInfo
{
    /// <summary>
    /// The build number, the same numbering as saved-game versions (the newest save-format
    /// change the code knows about is 6035).
    /// </summary>
    public const int BuildID = 6035;
}
