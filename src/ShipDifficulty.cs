/// <summary>
/// Never change the order of anything here, or save games will break terribly.
/// Just add more at the bottom
/// </summary>
public enum ShipDifficulty : int //explicitly assign the type, given it's an int, so it's the same bytes on all platforms
{
    /// <summary>
    /// New difficulties go after Complex, at 3.
    /// </summary>
    Simple = 0,
    Normal = 1,
    Complex = 2
}
