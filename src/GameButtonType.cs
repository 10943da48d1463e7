/*
 * Game button kinds with explicit values 0 to 31 and None as the default value. Length follows as
 * 32.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum GameButtonType : int 
{
    None = 0,
    Tech = 1,
    Buy = 2,
    BuyType = 3,
    TechType = 4,
    Reactors = 5,
    ShipColony = 6,
    ShipCommand = 7,
    ShipEngineer = 8,
    ShipMobileBuilder = 9,
    ShipScience = 10,
    ShipSpaceDock = 11,
    ShipScouts = 12,
    LowPower = 13,
    TechTypeCategory = 14,
    BuyTypeCategory = 15,
    Give = 16,
    BuyQueueType = 17,
    BuyQueuePlayPause = 18,
    BuyQueueItemDisplay = 19,
    BuyTypeOmni = 20,
    ProductionPlayPause = 21,
    /// <summary>
    /// The values are explicit, so removing this member would leave 22 unassigned rather than
    /// renumber BuyQueueReset (23) and the members after it.
    /// </summary>
    DeprecatedDoNotRemove_ShipManufactory = 22,
    BuyQueueReset = 23,
    Unload = 24,
    ConstructorQueue = 25,
    Scroll = 26,
    OpenStatsWindow = 27,
    OpenPerPlayerControlsWindow = 28,
    SwitchBetweenGalaxyAndPlanetView = 29,
    ChampionModuleMenuText = 30,
    BuyMenuSpacer = 31,

    Length
}
