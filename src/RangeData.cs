/// <summary>
/// Holds a center point and an integer radius for a range.
/// </summary>
public struct RangeData
{
    public ZenmevelPoint Center;
    public int Radius;
}
