/*
 * Outcomes of a wild roll. Only InnocuousRoll is numbered explicitly, so each member's value is
 * its position and inserting one renumbers the rest.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum Hacking_WildRollResultType : int
{
    InnocuousRoll = 0,

    PickNeighboringAIPlanet,
    ShortRangeWarpJump,
    
    AddStrength_PreRollStrengthTimesOne,
    AddStrength_PreRollStrengthTimesTwo,

    SwitchToZombieGuardianSpawn,
    SwitchToRaidStarshipSpawn,

    QueueAnotherSpawnAfterThisOne,
    SuperterminalSurge,
    TachyonPulse,

    /// <summary>
    /// Because it comes after TachyonPulse, this member is 10; the three AddStrength multipliers
    /// are 3, 4 and 10, not consecutive values.
    /// </summary>
    AddStrength_PreRollStrengthTimesThree,

    SwitchBackToNormalSpawn,

    SwitchToGravityGuardianSpawn,
    SwitchToCombatGuardianSpawn,
    SwitchToSniperGuardianSpawn,

    TriggerWaveOnPlanet,
    TriggerNormalWave,
    TriggerCounterWave,
    TriggerMiniExo,
    TriggerExo,
    TriggerEMPPulse,
}
