/// <summary>
/// Attack tiers from Drone to Planetoid after None at 0; Length equals 11.
/// </summary>
public enum EventAttackTier {
    None,
    Drone,
    Cutter,
    Corvette,
    Frigate,
    Destroyer,
    Cruiser,
    Battleship,
    Dreadnought,
    Mauler,
    Planetoid,
    Length
}
