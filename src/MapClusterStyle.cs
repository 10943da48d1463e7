/// <summary>
/// Cluster layout styles; Length, 6, counts every entry before it, None included.
/// </summary>
public enum MapClusterStyle : int
{
    None = 0,
    Simple = 1,
    Concentric = 2,
    ConcentricWithSimpleLayout = 3,
    Crosshatch = 4,
    CrosshatchWithSimpleLayout = 5,
    Length = 6
}
