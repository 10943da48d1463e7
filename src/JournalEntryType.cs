/*
 * Lists journal entry kinds: the Fallen Spire chain and its wins, offroad scenarios, flavor
 * entries, showdown devices, nomad planets and the Exodian Blade. Only the first member has an
 * explicit value, so each member's number is its position from 0. Adding, removing or moving one
 * renumbers every entry after it.
 */
using UnityEngine;
using Zenmevel.Universal;

public enum JournalEntryType : int 
{
    FallenSpire_0_IntialSignalDetected = 0,
    FallenSpire_1_FirstShardDetected,
    FallenSpire_2_FirstShardSurveyed,
    /// <summary>
    /// The a and b outcomes share a line but are two members with consecutive values, 3 and 4. From
    /// here the digits in a name run behind its value, so FallenSpire_4_ReceiverConstructed is 5.
    /// </summary>
    FallenSpire_3a_FirstShardRecovered, FallenSpire_3b_FirstShardDestroyed,
    FallenSpire_4_ReceiverConstructed,

    FallenSpire_5_RefugeeShipSingalSurveyed,
    FallenSpire_6_RefugeeShipSurveyed,
    FallenSpire_7a_RefugeeShipRecovered, FallenSpire_7b_RefugeeShipDestroyed,
    FallenSpire_8_RefugeeOutpostConstructed,

    FallenSpire_9_FirstCityShardSignalSurveyed,
    FallenSpire_10_FirstCityShardSurveyed,
    FallenSpire_11a_FirstCityShardRecovered, FallenSpire_11b_FirstCityShardDestroyed,
    FallenSpire_12_ColonyShipConstructed,
    FallenSpire_13_CityHubConstructed,
    FallenSpire_14_CityHabitationCenterConstructed,
    /// <summary>
    /// This is 18: the gap has grown to three after the 3, 7 and 11 pairs.
    /// </summary>
    FallenSpire_15_CityReachedLevel2,

    FallenSpire_16_SecondCityShardSignalSurveyed,
    FallenSpire_17_SecondCityShardSurveyed,
    FallenSpire_18a_SecondCityShardRecovered, FallenSpire_18b_SecondCityShardDestroyed,
    FallenSpire_19_SecondCityHubConstructed,

    FallenSpire_20_ThirdCityShardSignalSurveyed,
    FallenSpire_21_ThirdCityShardSurveyed,
    FallenSpire_22a_ThirdCityShardRecovered, FallenSpire_22b_ThirdCityShardDestroyed,
    FallenSpire_23_ThirdCityHubConstructed,

    FallenSpire_24_FourthCityShardSignalSurveyed,
    FallenSpire_25_FourthCityShardSurveyed,
    FallenSpire_26a_FourthCityShardRecovered, FallenSpire_26b_FourthCityShardDestroyed,
    FallenSpire_27_FourthCityHubConstructed,

    FallenSpire_28_FifthCityShardSignalSurveyed,
    FallenSpire_29_FifthCityShardSurveyed,
    FallenSpire_30a_FifthCityShardRecovered, FallenSpire_30b_FifthCityShardDestroyed,
    FallenSpire_31_FifthCityHubConstructed,

    /// <summary>
    /// This is 39, seven past the digit in its name, one for each a/b pair above it.
    /// </summary>
    FallenSpire_32_GalacticCapitolConstructed,

    FallenSpire_33_CoreShardSignalSurveyed,
    FallenSpire_34_CoreShardSurveyed,
    FallenSpire_35a_CoreShardRecovered, FallenSpire_35b_CoreShardDestroyed,

    FallenSpire_36_ExogalacticTransceiverConstructionBegun,
    FallenSpire_37_ExogalacticTransceiverConstructionCompleted,
    /// <summary>
    /// This is 46, the last step of the chain; the gap is now eight after the 35 pair.
    /// </summary>
    FallenSpire_38_ExogalacticTransitEstablished,

    /// <summary>
    /// The three Fallen Spire win entries take 47 to 49.
    /// </summary>
    FallenSpire_Win_AssistedGuerilla,
    FallenSpire_Win_Empire,
    FallenSpire_Win_Alliance,

    VanillaGuerilla,

    /// <summary>
    /// Each offroad scenario group starts with an _0_HeroArrived entry. This group runs 51 to 53,
    /// with its _Lost_ entry between _0_ and _1_.
    /// </summary>
    OffroadScenario_HumanMinersVsHumanMarauders_0_HeroArrived,
    OffroadScenario_HumanMinersVsHumanMarauders_Lost_MinersDestroyed,
    OffroadScenario_HumanMinersVsHumanMarauders_1_MaraudersDestroyed,

    Flavor_ImperialSpireTalkAboutShadowSpireChampionShip,

    Flavor_StartingWithAShadowShip,

    /// <summary>
    /// This group has five entries, 56 to 60, with a 1a/1b branch before _2_.
    /// </summary>
    OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_0_HeroArrived,
    OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_Lost_RefugeesDestroyed,
    OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1a_AstridsDestroyedFirst,
    OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1b_DarkSpireDestroyedFirst,
    OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2_EnemiesDestroyed,

    OffroadScenario_MournersArcade_0_HeroArrived,
    OffroadScenario_MournersArcade_Lost_MournersDestroyed,
    OffroadScenario_MournersArcade_1_PrisonsAndPrisonersCleared,

    OffroadScenario_GraySpireArcade_0_HeroArrived,
    OffroadScenario_GraySpireArcade_Lost_GraySpireDestroyed,
    OffroadScenario_GraySpireArcade_1_MalfunctionsStopped,

    /// <summary>
    /// From this group on, _Lost_ comes after _1_ instead of before it, so the offset from a
    /// group's _0_ to its _Lost_ value is not fixed.
    /// </summary>
    OffroadScenario_ZenithRefugeesVZenithArchitectsAndColonyShips_0_HeroArrived,
    OffroadScenario_ZenithRefugeesVZenithArchitectsAndColonyShips_1_ArchitectsDestroyed,
    OffroadScenario_ZenithRefugeesVZenithArchitectsAndColonyShips_Lost_RefugeesDestroyed,

    OffroadScenario_HumanRebelsRoamingEnclaveRescue_0_HeroArrived,
    OffroadScenario_HumanRebelsRoamingEnclaveRescue_1_BossDestroyed,
    OffroadScenario_HumanRebelsRoamingEnclaveRescue_Lost_AlliesDestroyed,

    OffroadScenario_HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_0_HeroArrived,
    OffroadScenario_HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_1_EnemiesDestroyed,
    OffroadScenario_HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_Lost_AlliesDestroyed,

    OffroadScenario_HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_0_HeroArrived,
    OffroadScenario_HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_1_EnemiesDestroyed,
    OffroadScenario_HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_Lost_AlliesDestroyed,

    OffroadScenario_BrawlRoyale_0_HeroArrived,
    OffroadScenario_BrawlRoyale_1_EnemiesDestroyed,
    OffroadScenario_BrawlRoyale_Lost_AlliesDestroyed,

    /// <summary>
    /// This is 82, after BrawlRoyale's entries at 79 to 81.
    /// </summary>
    OffroadScenario_NoEligibleScenariosToSpawn,

    AncientShadows_Win_ReterraformingOfEarth,

    ShowdownDevices_OneControlled,
    ShowdownDevices_TwoControlled,
    ShowdownDevices_ThreeControlled,

    /// <summary>
    /// This sits at 87, not next to Flavor_StartingWithAShadowShip at 55.
    /// </summary>
    Flavor_StartingWithAShadowShip_Alternate,

    /// <summary>
    /// The nomad planet entries take 88 to 93.
    /// </summary>
    NomadPlanets_Start,
    NomadPlanets_BeaconCaptured,
    NomadPlanets_BeaconActivated,
    NomadPlanets_BeaconBoomNonHomeworld,
    NomadPlanets_BeaconBoomFirstAIHomeworld,
    NomadPlanets_BeaconBoomSecondAIHomeworld,

    /// <summary>
    /// The Exodian Blade entries take 94 to 98. They are the last members, with no Length sentinel
    /// after them.
    /// </summary>
    ExodianBlade_Start,
    ExodianBlade_BladeCaptured,
    ExodianBlade_BladeActivated,
    ExodianBlade_BladeBoom,
    ExodianBlade_SignalDestinationFound,
}
