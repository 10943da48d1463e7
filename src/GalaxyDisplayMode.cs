/*
 * Lists galaxy display modes, with Normal as 0 and so the default value. Only the first three
 * members carry explicit numbers.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum GalaxyDisplayMode : int
{
    Normal = 0,
    My_Ships=1,
    Allied_Ships=2,
    /// <summary>
    /// From here the numbering is implicit, so this member is 3 and each later one is one more.
    /// Custom is 27 and DetectedGuardPosts is 32, and inserting a member shifts everything below
    /// it.
    /// </summary>
    My_And_Allied_Ships,
    Metal_Used,
    Knowledge_Found,
    My_Science_Labs,
    Scouts_And_Missiles,
    Last_Scouted,
    Starships,
    All_Constructors,
    Incoming_Waves,
    Hostile_Wormholes,
    Unexplored_Wormholes,
    Nebula_Wormholes,
    Detected_Hybrids,
    Detected_HybridFacilities,
    DetectedAdvancedResearchStations,
    DetectedAdvancedFactories,
    DetectedAIPReducers,
    DetectedFabricators,
    DetectedBrokenGolems,
    DetectedAsteroids,
    DetectedThreat,
    DetectedCoreShieldGenerators,
    DetectedMinorFactionObjects,
    Champions,
    Custom,
    CustomShipType,
    DetectedAdvancedStarshipConstructors,
    DetectedAIDesignBackupServers,
    DistanceToHiddenExodianBlade,
    DetectedGuardPosts,
    /// <summary>
    /// Length is 33, the number of real modes. Keep it last.
    /// </summary>
    Length,
}
