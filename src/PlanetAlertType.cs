public enum PlanetAlertType : int //int is important due to network safety
{
    /// <summary>
    /// Length is one past the last alert type.
    /// </summary>
    None = 0,

    X_ENEMY_UNITS_PRESENT = 1,

    //This comes up when things that aren't true enemies are present, like asteroids and gasses
    X_THREAT_UNITS_PRESENT = 2,
    Length = 3
}
