/// <summary>
/// Maps each AIBehaviorType to a set of per-behavior rules. Each rule is an extension method whose
/// switch lists only the exceptions, and every other value falls to the default after the switch.
/// SpecialForces, StrategicReserve and ThreatFleet are the values most often excluded. An enum
/// value that no case names gets the default answer of every method, so a new behavior type must be
/// added to each switch where it should differ.
/// </summary>
public static class AIBehaviorTypeExtensionMethods
{
    /// <summary>
    /// Returns false only for the three listed types; every other value, Normal and PlantaryRoamer
    /// included, returns true.
    /// </summary>
    public static bool ShouldStayUnderForcefieldIfNotMelee( this AIBehaviorType Type )
    {
        switch ( Type )
        {
            case AIBehaviorType.SpecialForces:
            case AIBehaviorType.StrategicReserve:
            case AIBehaviorType.ThreatFleet:
                return false;
        }
        return true;
    }
    /// <summary>
    /// The default here is the reverse of its neighbours: only SpecialForces and ThreatFleet return
    /// true, and everything else returns false.
    /// </summary>
    public static bool GetIsPartOfCoherentFleet( this AIBehaviorType Type )
    {
        switch ( Type )
        {
            case AIBehaviorType.SpecialForces:
            case AIBehaviorType.ThreatFleet:
                return true;
        }
        return false;
    }
    public static bool GetMayRevertToNormalWhenAttacking( this AIBehaviorType Type )
    {
        switch ( Type )
        {
            case AIBehaviorType.SpecialForces:
            case AIBehaviorType.StrategicReserve:
            case AIBehaviorType.ThreatFleet:
                return false;
        }
        return true;
    }
    /// <summary>
    /// Unlike most rules here, SpecialForces and ThreatFleet stay eligible; only PlantaryRoamer and
    /// StrategicReserve are excluded.
    /// </summary>
    public static bool ShouldBeConsideredForMarkCombine( this AIBehaviorType Type )
    {
        switch ( Type )
        {
            case AIBehaviorType.PlantaryRoamer:
            case AIBehaviorType.StrategicReserve:
                return false;
        }
        return true;
    }
    public static bool ShouldBeConsideredForColdStorage( this AIBehaviorType Type )
    {
        switch ( Type )
        {
            case AIBehaviorType.SpecialForces:
            case AIBehaviorType.StrategicReserve:
            case AIBehaviorType.ThreatFleet:
                return false;
        }
        return true;
    }
    public static bool ShouldBeConsideredForScrapWave( this AIBehaviorType Type )
    {
        switch ( Type )
        {
            case AIBehaviorType.SpecialForces:
            case AIBehaviorType.StrategicReserve:
            case AIBehaviorType.ThreatFleet:
                return false;
        }
        return true;
    }
    public static bool ShouldBeConsideredForCarrier( this AIBehaviorType Type )
    {
        switch ( Type )
        {
            case AIBehaviorType.SpecialForces:
            case AIBehaviorType.PlantaryRoamer:
            case AIBehaviorType.StrategicReserve:
                return false;
        }
        return true;
    }
    public static bool GetAllowsRegeneration( this AIBehaviorType Type )
    {
        switch ( Type )
        {
            case AIBehaviorType.StrategicReserve:
            case AIBehaviorType.ThreatFleet:
                return false;
        }
        return true;
    }
    /// <summary>
    /// There are three outcomes. Normal and ThreatFleet never qualify, StrategicReserve qualifies
    /// only when IsFinalCPA is true, and any other type always qualifies. For example,
    /// StrategicReserve with IsFinalCPA false returns false.
    /// </summary>
    public static bool GetIsEligibleForCPADraw( this AIBehaviorType Type, bool IsFinalCPA )
    {
        switch ( Type )
        {
            case AIBehaviorType.Normal:
            case AIBehaviorType.ThreatFleet:
                return false;
            case AIBehaviorType.StrategicReserve:
                return IsFinalCPA;
        }
        return true;
    }
    /// <summary>
    /// SpecialForces and ThreatFleet each get a fixed negative number of their own, different from
    /// each other, in place of GuardNumber. Every other type returns the caller's GuardNumber
    /// unchanged, so the two special types never share a value with each other.
    /// </summary>
    public static int GetSecretHandshakeNumberOrGuardNumberForMarkCombine( this AIBehaviorType Type, int GuardNumber )
    {
        switch ( Type )
        {
            case AIBehaviorType.SpecialForces:
                return -45;
            case AIBehaviorType.ThreatFleet:
                return -570;
        }
        return GuardNumber;
    }
    /// <summary>
    /// This is the widest exclusion list in the class: four types return false, which leaves Normal
    /// and any unlisted value true.
    /// </summary>
    public static bool MayHaveWormholePathCancelledPreemptivelyWhenUltimateTargetIsNoLongerDesirable( this AIBehaviorType Type )
    {
        switch ( Type )
        {
            case AIBehaviorType.SpecialForces:
            case AIBehaviorType.StrategicReserve:
            case AIBehaviorType.ThreatFleet:
            case AIBehaviorType.PlantaryRoamer:
                return false;
        }
        return true;
    }
}
