/// <summary>
/// Four drawing origins: upper-left or center, in screen units or game units.
/// </summary>
public enum DrawFrom
{
    UpperLeftScreen,
    CenterScreen,
    UpperLeftGameUnits,
    CenterGameUnits
}
