using System;

/// <summary>
/// To enable this output more usefully to log files and other reports, whenever you add something to this list please also include the
/// additional human readable descriptor for what this death cause even is (as a comment).
/// </summary>
public enum DeathCause
{
    /// <summary>
    /// This is just the default cause, but if you see it... it means there's a bug.  Please
    /// report it!
    /// </summary>
    None,
    FeedbackDamage, //Cause Holder Died From: Feedback Damage Due To Repelling Ship From Asteroid Field
    RemovalEventCleanup_ExplosionOnDeath,//Cause Holder Died From: Removal Event - Cleanup Phase; Performing Explosion Action On Death
    SetHealth_PlasmaSiegeBounce,//Cause Holder Died From: Set Health - Bounced From Plasma Siege
    MovePlayerUnit_NegativeRegen,//Cause Holder Died From: Move Player Unit - From Negative Health Regen
    MovePlayerUnit_DamagedByMine,//Cause Holder Died From: Move Player Unit - From Damage By Mine In Transit
    KilledFromShotHit,//Cause Holder Died From: Shot Hit With No Remaining Health On Target
    SaboteurOverloardDamage,//Cause Holder Died From: Assigned Saboteur Overload
    PlanetDecolonization, //Cause Holder Died From: Planet Lost Its Last Command Station And Was Decolonized
    IsDestroyedWithConstructionOfEnemyCommandStation,
    MinorFactionShipAllDressedUpNowhereToGo,
    Cheat,
    DyingWithCommandStation,
    ExplodedOnContactWithForcefield,
    SpecialForcesAlarmPostDyingWhenTriggered,
    ModuleDyingWithParent,
    AIForcefieldDyingWhenNotOnAIPlanetAndNothingToProtect,
    AIEyeDyingDueToNoSupportingGuardPosts,
    CommandStationBeingReplaced_WithStall,
    CommandStationBeingReplaced_WithoutStall,
    CommandStationBeingGifted,
    CoreShieldGenPlotNukedByEndOfFallenSpire,
    HybridsBlewUpTheMoon,
    ExhaustedSpireArchive,
    SelfDamagingShot,
    OffroadScenario_RemoveAllOfType_ExplosionAndDyingActions,
    OffroadScenario_RemoveAllOfType_NoExplosionAndDyingActions,
    OffroadScenario_DimensionalPrison,
    FinalCPAGuardPostAndForcefieldsDying,
    ScrapCommand_FromColdStorage,
    ScrapCommand_NotFromColdStorage,
    CoordinatedShipThatFellTooFarBehind,
    MineDyingFromExplodingTooMuch,
    AutoScrapsAfterXSeconds,
    ExplosionEqualsDeathViaMovement,
    WormholeHopAttrition,
    FullyDeployedCarrierOrBarracks,
    LackOfAlliedCommandStation,
    OneShotRaidEnginePostUse,
    BugSpray,
    AbosrbedIntoBarracksCarrierOrStrategicReserveOrCPA,
    CommandStationRemainsBeingRebuilt,
    FallenSpireObjectNoLongerNeeded,
    ConstructionModuleDeployed,
	AutoCreateOutsideConsumesSelf,
    ExportChartInstantShotReflection,
    Instakilled,
    RescuedEnclaveInNebulaMission,
    SabotageHackered,
    AIModuleBeingReplaced,
    HeroUnitBeingSwitchedOut,
    AIHomeCommandStationDyingWhenGCSSpawns,
    BrokenGolemMetamorphingIntoNormalVersion,
    ColonyShipBeingConsumedByPlacingSomething,
    RemainsBeingCleanedUp,
    SpireMawAttrition,
    ExcessOrOrphanFoldoutBeingRemoved,
    AutoupgradedUnit,
    NonHomeCommandStationsDieWithHomeCommand,
    LastCSGADying,
    OtherCSGNonADying,
    ResetMetalHarvester,
    Cheat_KillAllCounterPost,
    RemoveExcessEnergyReactorsOnLoad,
    StrandedModule,
    HadZeroHealthInFGLoop,
    Nuked
}
