/// <summary>
/// Int-backed enumeration of AI behavior kinds, numbered from zero in declaration order.
/// </summary>
public enum AIBehaviorType : int
{
        Normal,
        SpecialForces,
        PlantaryRoamer,
        StrategicReserve,
        ThreatFleet,
}
