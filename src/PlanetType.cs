/// <summary>
/// Planet kinds stored by number, where most middle values are deprecated placeholders.
/// </summary>
public enum PlanetType : int
{
    None = 0,
    /// <summary>
    /// Deprecated suffixes are not in value order, since _8 holds 2 and _7 holds 10.
    /// </summary>
    DeprecatedDoNotUse_1 = 1,
    DeprecatedDoNotUse_8 = 2,
    DeprecatedDoNotUse_2 = 3,
    DeprecatedDoNotUse_3 = 4,
    DeprecatedDoNotUse_4 = 5,
    DeprecatedDoNotUse_5 = 6,
    DeprecatedDoNotUse_6 = 7,
    BlackHole = 8,
    AsteroidBelt = 9,
    DeprecatedDoNotUse_7 = 10,
    InterstellarGas = 11,
    DeprecatedDoNotUse_9 = 12,
    DeprecatedDoNotUse_10 = 13,
    DeprecatedDoNotUse_11 = 14,
    PlayablePlanetSlow = 15,
    PlayablePlanetFast = 16,

    /// <summary>
    /// Length, 17, counts every entry before it.
    /// </summary>
    Length = 17
}
