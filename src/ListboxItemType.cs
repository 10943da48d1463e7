/// <summary>
/// Never change the order of any new or existing entries on the list below, or you will screw
///     up save games!
/// </summary>
public enum ListboxItemType : int
{
    /// <summary>
    /// ExecuteDelegate is last at 11, so a new item type takes 12, and no earlier number is changed
    /// or reused.
    /// </summary>
    None = 0,
    GotoShip = 1,
    GiftShips = 2,
    SelectShipType = 3,
    ChangeGalaxyDisplay = 4,
    GalaxyFindShipType = 5,
    GalaxyFindShip = 6,
    ChangeMinimapDisplay = 7,
    ChangeGalaxyFilter = 8,
    GalaxyFindMobileMilitary = 9,
    GalaxyFindShipShipType = 10,
    ExecuteDelegate = 11
}
