public enum MiniMapDisplayMode : int //give it an int value for save games and network safety
{
    /// <summary>
    /// Length is one past the last mode and moves up if a mode is added.
    /// </summary>
    Normal = 0,
    MilitaryShips = 1,
    ResourcesAndWormholes = 2,
    EnemyShips = 3,
    Length = 4
}
