/*
 * Command kinds, each with an explicit number, so adding a member never shifts the existing ones.
 * None is 0 and is the default value. There is no Length member, so the number of kinds cannot be
 * read from the enum itself. The highest value is 67.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum GameCommandType : int
{
    None = 0,
    SetAttackTarget = 1,
    AddInboundWave = 2,
    /// <summary>
    /// Nothing is assigned the value 3; AddInboundWave is 2 and this member is 4, so the values are
    /// not a dense 0-to-count range.
    /// </summary>
    SetMoveDestination = 4,
    ResearchTech = 5,
    GiveUnits = 6,
    AdjustBuyQueue = 7,
    SetControlGroup = 8,
    SetWormholePath = 9,
    PlaceNewShip = 10,
    SetGatherPoint = 11,
    SetBuyQueueLooping = 12,
    SetBuyQueueEnabled = 13,
    ScrapUnits = 14,
    SetAssistTarget = 15,
    AIBuyShip = 16,


    /// <summary>
    /// These two take 17 and 18, which keeps the numbering continuous up to SetPlanetPriority at
    /// 19.
    /// </summary>
    Unused111 = 17,
    Unused112 = 18,
    SetPlanetPriority = 19,
    CreateFlare = 20,
    RebuildShip = 21,
    DoAutosave = 22,
    ClearBuyQueue = 23,
    SetTransportTarget = 24,
    UnloadTransport = 25,
    SetPlanetNotes = 26,
    ExecuteCheat = 27,
    SetWaitPoint = 28,
    SetPlanetName = 29,
    PlayAIVoiceCommandServer = 30,

    /// <summary>
    /// The client form is 31, directly after the server form at 30.
    /// </summary>
    PlayAIVoiceCommandClient = 31,
    StopUnit = 32, 
    ReclaimUnits = 33,
    AllocateFgObjectNumber = 34,
    MetamorphoseUnit = 35,
    ReplicateUnit = 36,
    UnsetControlGroup = 37,
    AutoCreateUnitInside = 38,
    SetFormation = 39,
    ArcMove = 40,
    SetAutoExplore = 41,
    UpdateAlternateGalaxyLayout = 42,
    GiveResources = 43,
    ClearWaitPoint = 44,
    AutoCreateUnitOutside = 45,
    AutoCreateDroneForHybridHive = 46,
    AppendAISubroutineMission = 47,
    RemoveFirstAISubroutineMission = 48,
    PrependAISubroutineMission = 49,
    ClearAISubroutineMissions = 50,
    AIReplaceModule = 51,
    OrderCoordinatedUnitsToAttackTarget = 52,
    AICreateBarracks = 53,
    CancelUnload = 54,
    SyncPlayerGlobalSettings = 55,
    SyncPlayerPlanetSettings = 56,
    ChangePerformanceProfile = 57,
    SyncPlayerLocalData = 58,
    SpawnEventAttack = 59,
    RefreshForAIIfExists = 60,
    SendLocalMessageFromAI = 61,
    SwitchHeroShip = 62,
    SyncPlayerControlGroupSettings = 63,
    IntializePlanetDecolonization = 64,
    DoAIReinforcementsDonation = 65,
    PlaceConstructionTemplate = 66,
    ChangeAllySettings = 67,
}
