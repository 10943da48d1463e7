public enum FogOfWarType {
    /// <summary>
    /// None is 0, the default.
    /// </summary>
    None,
    PlanetOwnershipAlwaysVisible,
    Full,
    Extra
}
