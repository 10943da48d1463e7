public enum OptionalShipCategory : int
{
    //Never change the order of any new or existing entries on the list
    //  below, or you will screw up save games!
    Cloaking = 0,
    /// <summary>
    /// Length, 12, must stay one past the last category so it can size per-category arrays.
    /// </summary>
    Teleporting = 1,
    HeavyDefense = 2,
    Mines = 3,
    Parasites = 4,
    Starships = 5,
    Turrets = 6,
    TractorBeams = 7,
    CoreShieldGenerators = 8,
    Swallowers = 9,
    FastDrones = 10,
    DireGuardianLairs = 11,
    Length = 12
}
