public enum EventAttackCompositionType {
    /// <summary>
    /// Normal is 0, the default.
    /// </summary>
    Normal,
    LeadShipHeavy,
    BiggestLeadShipPhysicallyPossible,//This one means literally the biggest possible... forget the units specified... use the capitol!
    SmallPicketForce,
    TinyPicketForce,
    NoPicketForce
}
