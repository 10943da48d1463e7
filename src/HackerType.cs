/*
 * Hacker kinds with explicit values 0 to 10 and None as the default value. Length is 11, which
 * counts None.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum HackerType : int 
{
    None = 0,
    KnowledgeHacker = 1,
    ShipDesignHacker = 2,
    FabricatorHacker = 3,
    AdvancedConstructorHacker = 4,
    ShipDesignDownloader = 5,
    ShipDesignCorruptor = 6,
    UnitSabotageHacker = 7,
    SensorHacker = 8,
    NomadBeaconHacker = 9,
    ExileSurveyHacker = 10,

    Length
}
