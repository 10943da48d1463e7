/// <summary>
/// Answers, for one DeathCause value, which steps of an object's death apply. Each method is a
/// switch over a fixed list of causes. It returns true, or a ScrappedType category in
/// GetScrappedType, for a listed cause, and false or NotScrapped for every other cause. The methods
/// share no state and call nothing, so callers may query them in any order and as often as they
/// like. A new DeathCause value is false everywhere until it is added to each list it belongs in.
/// Several lists nest: the seven causes of GetChecksReclaim also appear in GetExplodeParticles,
/// GetSetsToBeRemoved and GetShouldCauseSalvage.
/// </summary>
public static class DeathCauseExtensionMethods
{
    /// <summary>
    /// True for exactly seven causes, each of which is also listed in GetExplodeParticles,
    /// GetSetsToBeRemoved and GetShouldCauseSalvage. Any other cause, including values later added
    /// to the enum, returns false.
    /// </summary>
    public static bool GetChecksReclaim(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.FeedbackDamage:
            case DeathCause.RemovalEventCleanup_ExplosionOnDeath:
            case DeathCause.SetHealth_PlasmaSiegeBounce:
            case DeathCause.MovePlayerUnit_NegativeRegen:
            case DeathCause.MovePlayerUnit_DamagedByMine:
            case DeathCause.KilledFromShotHit:
            case DeathCause.SaboteurOverloardDamage:
                return true;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// True for 35 causes. This list does not nest inside GetSetsToBeRemoved:
    /// MinorFactionShipAllDressedUpNowhereToGo and CommandStationBeingReplaced_WithStall are listed
    /// here but not there. Quiet removals such as ScrapCommand_FromColdStorage are listed there but
    /// not here.
    /// </summary>
    public static bool GetExplodeParticles(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.FeedbackDamage:
            case DeathCause.RemovalEventCleanup_ExplosionOnDeath:
            case DeathCause.SetHealth_PlasmaSiegeBounce:
            case DeathCause.MovePlayerUnit_NegativeRegen:
            case DeathCause.MovePlayerUnit_DamagedByMine:
            case DeathCause.KilledFromShotHit:
            case DeathCause.SaboteurOverloardDamage:
            case DeathCause.PlanetDecolonization:
            case DeathCause.IsDestroyedWithConstructionOfEnemyCommandStation:
            // This cause pairs with GetSetsToBeRemoved_Directly rather than GetSetsToBeRemoved,
            // which returns false for it.
            case DeathCause.MinorFactionShipAllDressedUpNowhereToGo:
            case DeathCause.Cheat:
            case DeathCause.DyingWithCommandStation:
            case DeathCause.ExplodedOnContactWithForcefield:
            case DeathCause.SpecialForcesAlarmPostDyingWhenTriggered:
            case DeathCause.ModuleDyingWithParent:
            case DeathCause.AIForcefieldDyingWhenNotOnAIPlanetAndNothingToProtect:
            case DeathCause.AIEyeDyingDueToNoSupportingGuardPosts:
            // Only the WithStall variant is listed; CommandStationBeingReplaced_WithoutStall
            // returns false here.
            case DeathCause.CommandStationBeingReplaced_WithStall:
            case DeathCause.CoreShieldGenPlotNukedByEndOfFallenSpire:
            case DeathCause.HybridsBlewUpTheMoon:
            case DeathCause.ExhaustedSpireArchive:
            case DeathCause.SelfDamagingShot:
            // The ExplosionAndDyingActions offroad cause is listed, but its
            // NoExplosionAndDyingActions counterpart is not, so only the first returns true here.
            case DeathCause.OffroadScenario_RemoveAllOfType_ExplosionAndDyingActions:
            case DeathCause.OffroadScenario_DimensionalPrison:
            case DeathCause.FinalCPAGuardPostAndForcefieldsDying:
            case DeathCause.ScrapCommand_NotFromColdStorage:
            case DeathCause.CoordinatedShipThatFellTooFarBehind:
            case DeathCause.MineDyingFromExplodingTooMuch:
            case DeathCause.AutoScrapsAfterXSeconds:
            case DeathCause.ExplosionEqualsDeathViaMovement:
            case DeathCause.WormholeHopAttrition:
            case DeathCause.FullyDeployedCarrierOrBarracks:
            case DeathCause.LackOfAlliedCommandStation:
            case DeathCause.OneShotRaidEnginePostUse:
            case DeathCause.BugSpray:
                return true;
            default:
                return false;
        }
    }

    
    /// <summary>
    /// True only for MinorFactionShipAllDressedUpNowhereToGo. GetSetsToBeRemoved returns false for
    /// that cause, so of these two flags exactly one is true for it.
    /// </summary>
    public static bool GetSetsToBeRemoved_Directly(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.MinorFactionShipAllDressedUpNowhereToGo:
                return true;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// The widest list, with 61 causes. It contains every cause of GetExplodeParticles except
    /// MinorFactionShipAllDressedUpNowhereToGo and CommandStationBeingReplaced_WithStall. It also
    /// lists many removals that do not explode, such as ScrapCommand_FromColdStorage,
    /// AIModuleBeingReplaced and RemainsBeingCleanedUp.
    /// </summary>
    public static bool GetSetsToBeRemoved(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.FeedbackDamage:
            case DeathCause.RemovalEventCleanup_ExplosionOnDeath:
            case DeathCause.SetHealth_PlasmaSiegeBounce:
            case DeathCause.MovePlayerUnit_NegativeRegen:
            case DeathCause.MovePlayerUnit_DamagedByMine:
            case DeathCause.KilledFromShotHit:
            case DeathCause.SaboteurOverloardDamage:
            case DeathCause.PlanetDecolonization:
            case DeathCause.IsDestroyedWithConstructionOfEnemyCommandStation:
            case DeathCause.Cheat:
            case DeathCause.DyingWithCommandStation:
            case DeathCause.ExplodedOnContactWithForcefield:
            case DeathCause.SpecialForcesAlarmPostDyingWhenTriggered:
            case DeathCause.ModuleDyingWithParent:
            case DeathCause.AIForcefieldDyingWhenNotOnAIPlanetAndNothingToProtect:
            case DeathCause.AIEyeDyingDueToNoSupportingGuardPosts:
            case DeathCause.CoreShieldGenPlotNukedByEndOfFallenSpire:
            case DeathCause.HybridsBlewUpTheMoon:
            case DeathCause.ExhaustedSpireArchive:
            case DeathCause.SelfDamagingShot:
            case DeathCause.OffroadScenario_RemoveAllOfType_ExplosionAndDyingActions:
            // Among all the flags in this class, this is the only one that returns true for the
            // no-explosion offroad removal. For that cause, particles, dying actions, drops and
            // salvage all return false.
            case DeathCause.OffroadScenario_RemoveAllOfType_NoExplosionAndDyingActions:
            case DeathCause.OffroadScenario_DimensionalPrison:
            case DeathCause.FinalCPAGuardPostAndForcefieldsDying:
            case DeathCause.ScrapCommand_FromColdStorage:
            case DeathCause.ScrapCommand_NotFromColdStorage:
            case DeathCause.CoordinatedShipThatFellTooFarBehind:
            case DeathCause.MineDyingFromExplodingTooMuch:
            case DeathCause.AutoScrapsAfterXSeconds:
            case DeathCause.ExplosionEqualsDeathViaMovement:
            case DeathCause.WormholeHopAttrition:
            case DeathCause.FullyDeployedCarrierOrBarracks:
            case DeathCause.LackOfAlliedCommandStation:
            case DeathCause.OneShotRaidEnginePostUse:
            case DeathCause.BugSpray:
            case DeathCause.AbosrbedIntoBarracksCarrierOrStrategicReserveOrCPA:
            case DeathCause.CommandStationRemainsBeingRebuilt:
            case DeathCause.FallenSpireObjectNoLongerNeeded:
            case DeathCause.ConstructionModuleDeployed:
            case DeathCause.AutoCreateOutsideConsumesSelf:
            case DeathCause.ExportChartInstantShotReflection:
            case DeathCause.Instakilled:
            case DeathCause.RescuedEnclaveInNebulaMission:
            case DeathCause.SabotageHackered:
            case DeathCause.AIModuleBeingReplaced:
            case DeathCause.HeroUnitBeingSwitchedOut:
            case DeathCause.AIHomeCommandStationDyingWhenGCSSpawns:
            case DeathCause.BrokenGolemMetamorphingIntoNormalVersion:
            case DeathCause.ColonyShipBeingConsumedByPlacingSomething:
            case DeathCause.RemainsBeingCleanedUp:
            case DeathCause.SpireMawAttrition:
            case DeathCause.ExcessOrOrphanFoldoutBeingRemoved:
            case DeathCause.AutoupgradedUnit:
            case DeathCause.NonHomeCommandStationsDieWithHomeCommand:
            case DeathCause.LastCSGADying:
            case DeathCause.OtherCSGNonADying:
            case DeathCause.ResetMetalHarvester:
            case DeathCause.Cheat_KillAllCounterPost:
            case DeathCause.RemoveExcessEnergyReactorsOnLoad:
            case DeathCause.StrandedModule:
            case DeathCause.HadZeroHealthInFGLoop:
                return true;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// True for nine causes. MovePlayerUnit_NegativeRegen is the one cause of GetChecksReclaim not
    /// listed here, and ExportChartInstantShotReflection and HadZeroHealthInFGLoop are listed in
    /// addition.
    /// </summary>
    public static bool GetPermitsRegeneration(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.FeedbackDamage:
            case DeathCause.RemovalEventCleanup_ExplosionOnDeath:
            case DeathCause.SetHealth_PlasmaSiegeBounce:
            case DeathCause.MovePlayerUnit_DamagedByMine:
            case DeathCause.KilledFromShotHit:
            case DeathCause.SaboteurOverloardDamage:
            case DeathCause.SelfDamagingShot:
            case DeathCause.ExportChartInstantShotReflection:
            case DeathCause.HadZeroHealthInFGLoop:
                return true;
            default:
                return false;
        }
    }

    
    /// <summary>
    /// True for 19 causes, including both scrap commands, BugSpray and SpireMawAttrition, none of
    /// which are in GetChecksReclaim.
    /// </summary>
    public static bool GetShouldCauseSalvage(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.FeedbackDamage:
            case DeathCause.RemovalEventCleanup_ExplosionOnDeath:
            case DeathCause.SetHealth_PlasmaSiegeBounce:
            case DeathCause.MovePlayerUnit_NegativeRegen:
            case DeathCause.MovePlayerUnit_DamagedByMine:
            case DeathCause.KilledFromShotHit:
            case DeathCause.SaboteurOverloardDamage:
            case DeathCause.DyingWithCommandStation:
            case DeathCause.ExplodedOnContactWithForcefield:
            case DeathCause.ModuleDyingWithParent:
            case DeathCause.AIForcefieldDyingWhenNotOnAIPlanetAndNothingToProtect:
            case DeathCause.AIEyeDyingDueToNoSupportingGuardPosts:
            case DeathCause.SelfDamagingShot:
            case DeathCause.ScrapCommand_FromColdStorage:
            case DeathCause.ScrapCommand_NotFromColdStorage:
            case DeathCause.MineDyingFromExplodingTooMuch:
            case DeathCause.ExplosionEqualsDeathViaMovement:
            case DeathCause.BugSpray:
            case DeathCause.SpireMawAttrition:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The narrowest combat list, with five causes. Each of them also returns true from
    /// GetShouldCallDyingActions and GetPermitsDropOnDeath.
    /// </summary>
    public static bool GetShouldCheckForScore(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.RemovalEventCleanup_ExplosionOnDeath:
            case DeathCause.MovePlayerUnit_DamagedByMine:
            case DeathCause.KilledFromShotHit:
            case DeathCause.SaboteurOverloardDamage:
            case DeathCause.SelfDamagingShot:
                return true;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// True for 15 causes: the 12 of GetPermitsDropOnDeath plus both scrap commands and
    /// SabotageHackered. For those three, dying actions are called while GetPermitsDropOnDeath
    /// returns false.
    /// </summary>
    public static bool GetShouldCallDyingActions(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.RemovalEventCleanup_ExplosionOnDeath:
            case DeathCause.SetHealth_PlasmaSiegeBounce:
            case DeathCause.MovePlayerUnit_DamagedByMine:
            case DeathCause.KilledFromShotHit:
            case DeathCause.SaboteurOverloardDamage:
            case DeathCause.DyingWithCommandStation:
            case DeathCause.AIForcefieldDyingWhenNotOnAIPlanetAndNothingToProtect:
            case DeathCause.AIEyeDyingDueToNoSupportingGuardPosts:
            case DeathCause.SelfDamagingShot:
            case DeathCause.OffroadScenario_RemoveAllOfType_ExplosionAndDyingActions:
            case DeathCause.OffroadScenario_DimensionalPrison:
            case DeathCause.ScrapCommand_FromColdStorage:
            case DeathCause.ScrapCommand_NotFromColdStorage:
            case DeathCause.MineDyingFromExplodingTooMuch:
            case DeathCause.SabotageHackered:
                return true;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// Every cause here is also in GetShouldCallDyingActions, so a drop is never permitted for a
    /// cause whose dying actions are skipped.
    /// </summary>
    public static bool GetPermitsDropOnDeath(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.RemovalEventCleanup_ExplosionOnDeath:
            case DeathCause.SetHealth_PlasmaSiegeBounce:
            case DeathCause.MovePlayerUnit_DamagedByMine:
            case DeathCause.KilledFromShotHit:
            case DeathCause.SaboteurOverloardDamage:
            case DeathCause.DyingWithCommandStation:
            case DeathCause.AIForcefieldDyingWhenNotOnAIPlanetAndNothingToProtect:
            case DeathCause.AIEyeDyingDueToNoSupportingGuardPosts:
            case DeathCause.SelfDamagingShot:
            case DeathCause.OffroadScenario_RemoveAllOfType_ExplosionAndDyingActions:
            case DeathCause.OffroadScenario_DimensionalPrison:
            case DeathCause.MineDyingFromExplodingTooMuch:
                return true;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// Sorts causes into three categories and returns NotScrapped for the rest; a switch cannot
    /// repeat a case label, so each listed cause has exactly one category. For example,
    /// CommandStationBeingReplaced_WithStall gives Replaced, while the WithoutStall variant gives
    /// DeathEffectsDisabled.
    /// </summary>
    public static ScrappedType GetScrappedType(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.PlanetDecolonization:
            case DeathCause.SpecialForcesAlarmPostDyingWhenTriggered:
            case DeathCause.CommandStationBeingReplaced_WithoutStall:
            case DeathCause.ExhaustedSpireArchive:
            case DeathCause.FinalCPAGuardPostAndForcefieldsDying:
            case DeathCause.SabotageHackered:
            case DeathCause.AIHomeCommandStationDyingWhenGCSSpawns:
            case DeathCause.Cheat_KillAllCounterPost:
                return ScrappedType.DeathEffectsDisabled;
            case DeathCause.CommandStationBeingReplaced_WithStall:
            case DeathCause.CommandStationBeingGifted:
            case DeathCause.CommandStationRemainsBeingRebuilt:
            case DeathCause.AIModuleBeingReplaced:
                return ScrappedType.Replaced;
            // Both scrap commands map to Scrapped; only GetShouldCheckForRemoveFromColdStorage
            // tells them apart.
            case DeathCause.ScrapCommand_FromColdStorage:
            case DeathCause.ScrapCommand_NotFromColdStorage:
            case DeathCause.AutoScrapsAfterXSeconds:
            case DeathCause.HeroUnitBeingSwitchedOut:
                return ScrappedType.Scrapped;
            default: return ScrappedType.NotScrapped;
        }
    }
    
    /// <summary>
    /// True only for CommandStationBeingReplaced_WithStall, which GetScrappedType classes as
    /// Replaced and GetExplodeParticles marks true.
    /// </summary>
    public static bool GetShouldCheckForStall(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.CommandStationBeingReplaced_WithStall:
                return true;
            default:
                return false;
        }
    }

    
    /// <summary>
    /// Five causes, including both command-station replacement variants and
    /// CommandStationBeingGifted; none of those three is in GetSetsToBeRemoved.
    /// </summary>
    public static bool GetShouldZeroHealth(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.ExplodedOnContactWithForcefield:
            case DeathCause.CommandStationBeingReplaced_WithStall:
            case DeathCause.CommandStationBeingReplaced_WithoutStall:
            case DeathCause.CommandStationBeingGifted:
            case DeathCause.ExplosionEqualsDeathViaMovement:
                return true;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// True only for ScrapCommand_FromColdStorage; ScrapCommand_NotFromColdStorage returns false.
    /// </summary>
    public static bool GetShouldCheckForRemoveFromColdStorage(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.ScrapCommand_FromColdStorage:
                return true;
            default:
                return false;
        }
    }
    
    /// <summary>
    /// Three causes. Nuked returns true here and from no other method of this class, while the
    /// other two also return true from GetSetsToBeRemoved.
    /// </summary>
    public static bool GetShouldCallRemoveFGObject(this DeathCause Cause)
    {
        switch (Cause)
        {
            case DeathCause.ColonyShipBeingConsumedByPlacingSomething:
            case DeathCause.RemoveExcessEnergyReactorsOnLoad:
            case DeathCause.Nuked:
                return true;
            default:
                return false;
        }
    }

}
