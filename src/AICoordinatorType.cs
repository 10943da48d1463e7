/// <summary>
/// Int-backed coordinator kinds; the trailing Length equals the three entries before it.
/// </summary>
public enum AICoordinatorType : int
{
        None,
        PreferLongRangeUnits,
        PreferHeavyAssaultUnits,
        Length,
}
