/// <summary>
/// Two parameter sets for laying out units: one as a rectangular grid and one as rings along an
/// arc, each with a shared Default and a Last. The static field initializer builds Default before
/// the static constructor runs, so Last starts with Default's values but is a separate object. Both
/// references are readonly, yet their fields are public and writable, so changing Last's values
/// leaves Default untouched. The copy constructor duplicates every field, and the private
/// constructor is the only way to get the default values.
/// </summary>
public class RectanglePlacementParameterSet
{
    public static readonly RectanglePlacementParameterSet Default = new RectanglePlacementParameterSet();
    public static readonly RectanglePlacementParameterSet Last;

    public int UnitsAlongXAxis;
    public int UnitsAlongYAxis;
    public int UnitsPerDivisionAlongXAxis;
    public int UnitsPerDivisionAlongYAxis;
    public int LengthBetweenDivisionsOnXAxis;
    public int LengthBetweenDivisionsOnYAxis;
    public int RotationInDegrees;
    public int UnitRadius;

    static RectanglePlacementParameterSet()
    {
        Last = new RectanglePlacementParameterSet(Default);
    }
    public RectanglePlacementParameterSet(RectanglePlacementParameterSet ObjectToCopy)
    {
        UnitsAlongXAxis = ObjectToCopy.UnitsAlongXAxis;
        UnitsAlongYAxis = ObjectToCopy.UnitsAlongYAxis;
        UnitsPerDivisionAlongXAxis = ObjectToCopy.UnitsPerDivisionAlongXAxis;
        UnitsPerDivisionAlongYAxis = ObjectToCopy.UnitsPerDivisionAlongYAxis;
        LengthBetweenDivisionsOnXAxis = ObjectToCopy.LengthBetweenDivisionsOnXAxis;
        LengthBetweenDivisionsOnYAxis = ObjectToCopy.LengthBetweenDivisionsOnYAxis;
        RotationInDegrees = ObjectToCopy.RotationInDegrees;
        UnitRadius = ObjectToCopy.UnitRadius;
    }
    /// <summary>
    /// Defaults are a 3 by 3 grid with one unit per division and zero spacing, rotation and unit
    /// radius.
    /// </summary>
    private RectanglePlacementParameterSet()
    {
        UnitsAlongXAxis = 3;
        UnitsAlongYAxis = 3;
        UnitsPerDivisionAlongXAxis = 1;
        UnitsPerDivisionAlongYAxis = 1;
        LengthBetweenDivisionsOnXAxis = 0;
        LengthBetweenDivisionsOnYAxis = 0;
        RotationInDegrees = 0;
        UnitRadius = 0;
    }
}
public class ArcPlacementParameterSet
{
    public static readonly ArcPlacementParameterSet Default = new ArcPlacementParameterSet();
    public static readonly ArcPlacementParameterSet Last;

    public int RingCount;
    public int InnerRadius;
    public int RingsPerDivision;
    public int LengthBetweenDivisions;
    public int LengthBetweenSegments;
    public int UnitRadius;
    public int ArcAngleInDegrees;
    public int RotationInDegrees;
    /// <summary>
    /// Default is built by its field initializer first, so Last copies its values here.
    /// </summary>
    static ArcPlacementParameterSet()
    {
        Last = new ArcPlacementParameterSet(Default);
    }
    public ArcPlacementParameterSet(ArcPlacementParameterSet ObjectToCopy)
    {
        RingCount = ObjectToCopy.RingCount;
        InnerRadius = ObjectToCopy.InnerRadius;
        RingsPerDivision = ObjectToCopy.RingsPerDivision;
        LengthBetweenDivisions = ObjectToCopy.LengthBetweenDivisions;
        LengthBetweenSegments = ObjectToCopy.LengthBetweenSegments;
        UnitRadius = ObjectToCopy.UnitRadius;
        ArcAngleInDegrees = ObjectToCopy.ArcAngleInDegrees;
        RotationInDegrees = ObjectToCopy.RotationInDegrees;
    }
    /// <summary>
    /// Defaults are four rings over a full 360 degrees, starting at radius 0 with one ring per
    /// division, and no spacing, rotation or unit radius.
    /// </summary>
    private ArcPlacementParameterSet()
    {
        RingCount = 4;
        InnerRadius = 0;
        RingsPerDivision = 1;
        LengthBetweenDivisions = 0;
        LengthBetweenSegments = 0;
        ArcAngleInDegrees = 360;
        RotationInDegrees = 0;
        UnitRadius = 0;
    }
}
