/*
 * Builds localized, human-readable lists of a unit type's abilities and immunities, and
 * precomputes which unit types this type's shots cannot hit. GetAbilitiesString and
 * GetImmunitiesString cache their text in the abilities and immunities fields and rebuild it only
 * when the field holds "N"; the ability text is also rebuilt when the unit cap scale type changes.
 * Each rebuild empties the field and then calls AddAbility or AddImmunity once per applicable
 * entry, in a fixed display order. Those helpers append the entry and wrap lines using a running
 * character counter. CalculateUnhittableTypes walks the unit type database and fills
 * UnhittableTypes, indexed by each target's Type value.
 */
using System;

public partial class ForegroundUnitTypeImmutable
{
    /// <summary>
    /// Returns the cached ability text unless it is unbuilt ("N") or was built under a different
    /// unit cap scale type. Otherwise it rebuilds the text by testing each property in turn and
    /// appending one localized entry per match, so entry order on screen follows statement order
    /// here.
    /// </summary>
    public string GetAbilitiesString()
    {
        var ship_is_module_not_forcefield = ShipType == ShipType.ShipModule && !CreatesForceField;
        // Both conditions must hold to reuse the cache, so changing Options.UnitCapScale.Type
        // forces a rebuild on the next call even if the text was already built.
        if (abilities != "N" && capScaleTypeUsedForLastAbilitiesString == Game.Instance.Options.UnitCapScale.Type) return abilities;
        // Recorded before building so that the next call compares against the scale type this text
        // was built for.
        capScaleTypeUsedForLastAbilitiesString = Game.Instance.Options.UnitCapScale.Type;
        // Emptying the field is required: AddAbility treats an empty string as "no entries yet"
        // and skips the four-space separator for the first entry.
        abilities = "";

	    // Advanced warp detection takes precedence, so at most one warp detection entry is ever
	    // listed.
	    if (HasAdvancedWarpDetection) AddAbility(Language.CurrentShips.GetValue("Ability_AdvWarp"));
	    else if (HasWarpDetection) AddAbility(Language.CurrentShips.GetValue("Ability_Warp"));
	    
	    if (HasCloaking) AddAbility(Language.CurrentShips.GetValue("Ability_Cloak"));

        // The label depends on HasSuperCloakingBooster, followed by the count and the range. For
        // example, 3 boosters with range 2000 give "<label>3 (2000 <range label>)".
        if (CloakingBoosterCount > 0) AddAbility((HasSuperCloakingBooster ? Language.CurrentShips.GetValue("Ability_CloakSuperBoostX") : Language.CurrentShips.GetValue("Ability_CloakBoostX")) + CloakingBoosterCount + " (" + CloakingBoostRange + " " + Language.CurrentShips.GetValue("Ability_CloakBoostRange") + ")");

	    if (UsesTeleportation) AddAbility(Language.CurrentShips.GetValue("Ability_Tele"));

	    // The "#,##0" format adds group separators and drops decimals, e.g. 12500 shows as
	    // "12,500" under a culture that uses commas.
	    if (RetreatRange > 0) AddAbility(Language.CurrentShips.GetValue("Ability_RetreatRange") + " " + RetreatRange.ToString("#,##0"));

        if (RadarDampeningRange > 0) AddAbility(Language.CurrentShips.GetValue("Ability_RadarDampeningRange") + " " + RadarDampeningRange.ToString("#,##0"));

	    if (EngineDamageStrength > 0) AddAbility(Language.CurrentShips.GetValue("Ability_EngineDmg") + EngineDamageStrength);

	    if (IsConsumedAfterBuy) AddAbility(Language.CurrentShips.GetValue("Ability_ConsumedAfterBuy"));

        if (IsReclamator) AddAbility(Language.CurrentShips.GetValue("Ability_Reclaim"));
        if (IsReprocessor) AddAbility(Language.CurrentShips.GetValue("Ability_Reprocessor"));
        if (IsOverloader) AddAbility(Language.CurrentShips.GetValue("Ability_Overloader"));
        if (IsVampire) AddAbility(Language.CurrentShips.GetValue("Ability_Vamp"));

	    // The bonus number comes before its label, unlike most entries here.
	    if (AIReinforceBonus > 0) AddAbility(AIReinforceBonus + Language.CurrentShips.GetValue("Ability_ReinBonus"));

        // Listed only for explosive units with no secondary-shot count and no cap on targets hit;
        // a positive value in either of those suppresses the entry.
        if (ExplosionRange > 0 && NumberSecondaryShots <= 0 && MaximumTargetsHit <= 0) AddAbility(Language.CurrentShips.GetValue("Ability_StrikesAll"));

	    // The sign selects the entry: positive is regeneration and negative is self-attrition. The
	    // negative value is negated before formatting, so -120 prints the same minutes string as
	    // 120. Zero adds nothing.
	    if (InternalRegenSecondsToTake > 0) AddAbility(Language.CurrentShips.GetValue("Ability_Regen") + " " + Configuration.ToMinutesString(InternalRegenSecondsToTake));
        else if (InternalRegenSecondsToTake < 0) AddAbility(Language.CurrentShips.GetValue("Ability_SelfAttrition") + " " + Configuration.ToMinutesString(-InternalRegenSecondsToTake));

        // These qualifiers repeat the sign test, so with InternalRegenSecondsToTake at zero the
        // flag adds no entry. ShipLevel is appended as the threshold.
        if (RegenOnlyHappensOnHigherMarkAIWorlds)
        {
            if (InternalRegenSecondsToTake > 0) AddAbility(Language.CurrentShips.GetValue("Ability_RegenOnlyOnHigherThan") + " " + ShipLevel);
            else if (InternalRegenSecondsToTake < 0) AddAbility(Language.CurrentShips.GetValue("Ability_SelfAttritionOnlyOnHigherThan") + " " + ShipLevel);
        }

        // Same sign-based choice as above, with a wording restricted to human worlds.
        if (RegenOnlyHappensOnHumanWorlds)
        {
            if (InternalRegenSecondsToTake > 0) AddAbility(Language.CurrentShips.GetValue("Ability_RegenOnlyOnHuman"));
            else if (InternalRegenSecondsToTake < 0) AddAbility(Language.CurrentShips.GetValue("Ability_SelfAttritionOnlyOnHuman")); 
        }

        // Only meaningful for self-attrition, so a positive or zero regen value suppresses this
        // entry.
        if (SelfAttritionOnlyHappensWhenNotInLowPower && InternalRegenSecondsToTake < 0)  AddAbility(Language.CurrentShips.GetValue("Ability_SelfAttritionOnlyNotInLowPower"));

	    if (AttritionDamagePerSecond > 0) AddAbility(Language.CurrentShips.GetValue("Ability_EnemyAttrition") + " " + AttritionDamagePerSecond + Language.PerSecond);
        
        // Count first, range in parentheses. For example, 2 beams at range 800 give "2<label> (800
        // <range label>)".
        if (NumberTractorBeams > 0) AddAbility(NumberTractorBeams + Language.CurrentShips.GetValue("Ability_TractorX") + " (" + TractorBeamRange + " " + Language.CurrentShips.GetValue("Ability_TractorRange") + ")");

        // Power is grouped with "#,##0", so 15000 shows as "15,000<label> (<range> <range
        // label>)".
        if (ExplosionAfterDeathPower > 0) AddAbility(ExplosionAfterDeathPower.ToString("#,##0") + Language.CurrentShips.GetValue("Ability_ExplosionAfterDeathX") + " (" + ExplosionAfterDeathRange + " " + Language.CurrentShips.GetValue("Ability_ExplosionAfterDeathRange") + ")");
        // Independent of the power entry above, so a per-unit maximum can be listed even when
        // ExplosionAfterDeathPower is zero.
        if (ExplosionAfterDeathPerUnitMaximum > 0) AddAbility(ExplosionAfterDeathPerUnitMaximum.ToString("#,##0") + Language.CurrentShips.GetValue("Ability_ExplosionAfterDeathMaxPerUnit"));

	    // Both the speed and the range must be positive; either one alone lists nothing.
	    if (GravitationalBeamMaxSpeed > 0 && GravitationalBeamRange > 0) AddAbility(Language.CurrentShips.GetValue("Ability_Grav1") + " " + GravitationalBeamMaxSpeed + " " + Language.CurrentShips.GetValue("Ability_Grav2") + " " + GravitationalBeamRange.ToString("#,##0") + " " + Language.CurrentShips.GetValue("Ability_Grav3"));

	    // Each speed flag is tested on its own, so a unit with several of these flags lists
	    // several entries.
	    if (ReducesEnemySpeedByEighteenPointSevenFivePercent) AddAbility(Language.CurrentShips.GetValue("Ability_ReducesEnemySpeedByEighteenPointSevenFivePercent"));
        if (ReducesEnemySpeedByThirtySevenPointFivePercent) AddAbility(Language.CurrentShips.GetValue("Ability_ReducesEnemySpeedByThirtySevenPointFivePercent"));
        if (ReducesEnemySpeedByFiftyPercent) AddAbility(Language.CurrentShips.GetValue("Ability_ReducesEnemySpeedByFiftyPercent"));
        if (IncreasesAllySpeedByOneHundredPercent) AddAbility(Language.CurrentShips.GetValue("Ability_IncreasesAllySpeedByOneHundredPercent"));
        if (IncreasesAllySpeedByTwoHundredPercent) AddAbility(Language.CurrentShips.GetValue("Ability_IncreasesAllySpeedByTwoHundredPercent"));

	    // Preventing all teleportation supersedes the enemy-only variant, so only one of the two
	    // appears.
	    if (PreventsAllTeleportation) AddAbility(Language.CurrentShips.GetValue("Ability_PreventsAllTeleportation"));
	    else if (PreventsEnemyTeleportation) AddAbility(Language.CurrentShips.GetValue("Ability_PreventsEnemyTeleportation"));
        
	    // A range of 100000 or more is shown as unlimited instead of numerically; 99999 still
	    // prints its number.
	    if (TachyonBeamRange > 0)
	    {
	        if (TachyonBeamRange >= 100000) AddAbility(Language.CurrentShips.GetValue("Ability_InfiniteTachy"));
	        else AddAbility(Language.CurrentShips.GetValue("Ability_Tachy") + " (" + TachyonBeamRange + " " + Language.CurrentShips.GetValue("Ability_TachyRange") + ")");
	    }
	    // Same 100000 threshold as tachyon beams. The boost amount is multiplied by 100 for
	    // display as a percentage.
	    if (MunitionsBoostRange > 0)
	    {
	        // The unlimited form formats the percentage through IntValue, while the ranged form
	        // rounds the double with "0"; each localized template receives its own argument list.
	        if (MunitionsBoostRange >= 100000) AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_InfiniteMunitions"), (MunitionsBoostAmount * 100).IntValue));
            else AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_Munitions"), MunitionsBoostRange, (MunitionsBoostAmount*100).ToDoubleNonSim().ToString("0")));
	    }
	    // Shown only for units with positive base attack whose personal munitions boost cap is
	    // below FInt.FromParts(4,0). The cap is multiplied by 100 and formatted with no decimals.
	    if (MaximumPersonalMunitionsBoost < FInt.FromParts(4,0) && BaseAttackPower > 0)
            AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_MaximumPersonalMunitionsBoost"), (MaximumPersonalMunitionsBoost * 100).ToDoubleNonSim().ToString("0")));

	    if (ShieldBoostRange > 0) AddAbility(Language.CurrentShips.GetValue("Ability_ShieldBoost") + " (" + ShieldBoostRange + " " + Language.CurrentShips.GetValue("Ability_ShieldBoostRange") + ")");

	    if (AbsorbsEMPs) AddAbility(Language.CurrentShips.GetValue("Ability_AbsorbsEMPs"));
	    if (EMPSecondsOnDeath > 0) AddAbility(EMPSecondsOnDeath + Language.CurrentShips.GetValue("Ability_EMPOnDeath"));
	    if (EMPSecondsOnWormholeEmergeOrEntranceEnemyOnly > 0) AddAbility(EMPSecondsOnWormholeEmergeOrEntranceEnemyOnly + Language.CurrentShips.GetValue("Ability_EnemyOnlyEMPOnWormholeExit"));

	    // Levels 1 and 2 have their own labels; any other positive level falls through to the
	    // third label.
	    if (NuclearExplosionLevelOnDeath > 0)
	    {
	        if (NuclearExplosionLevelOnDeath == 1) AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath1"));
	        else if (NuclearExplosionLevelOnDeath == 2) AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath2"));
	        else AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath3"));
	    }

	    if (ReducesLazers) AddAbility(Language.CurrentShips.GetValue("Ability_ReducesLazers"));
        
        // Each attract flag is independent, so a unit can list shots, missiles and lasers
        // together.
        if (AttractsAllIncomingShots) AddAbility(Language.CurrentShips.GetValue("Ability_AttractsAllIncomingShots"));
        if (AttractsAllIncomingMissiles) AddAbility(Language.CurrentShips.GetValue("Ability_AttractsAllIncomingMissiles"));
        if (AttractsAllIncomingLasers) AddAbility(Language.CurrentShips.GetValue("Ability_AttractsAllIncomingLasers"));

        if (FiresCounterDarkMatterFlares) AddAbility(Language.CurrentShips.GetValue("Ability_CountersNegEnergy"));
        if (FiresCounterMissiles) AddAbility(Language.CurrentShips.GetValue("Ability_FiresCounterMissiles"));
        // All four finite counter entries pass the same NumberOfFiniteCounterReloadsPerSecond as
        // their second format argument, after the per-kind maximum.
        if (MaxFiniteCounterMissiles > 0) AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_FiresFiniteCounterMissiles"), MaxFiniteCounterMissiles, NumberOfFiniteCounterReloadsPerSecond));
        if (MaxFiniteCounterLasers > 0) AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_FiresFiniteCounterLasers"), MaxFiniteCounterLasers, NumberOfFiniteCounterReloadsPerSecond));
        if (MaxFiniteCounterShells > 0) AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_FiresFiniteCounterShells"), MaxFiniteCounterShells, NumberOfFiniteCounterReloadsPerSecond));
        if (MaxFiniteCounterEnergyShots > 0) AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_FiresFiniteCounterEnergyShots"), MaxFiniteCounterEnergyShots, NumberOfFiniteCounterReloadsPerSecond));

        if (InterferesWithSupply) AddAbility(Language.CurrentShips.GetValue("Ability_InterferesWithSupply"));
	    if (TransportCapacity > 0) AddAbility(Language.CurrentShips.GetValue("Ability_TransportP1") + " " + TransportCapacity + " " + Language.CurrentShips.GetValue("Ability_TransportP2"));
	    if (TargetSeekRange > 0) AddAbility(Language.CurrentShips.GetValue("Ability_TargetSeek") + " " + TargetSeekRange.ToString("#,##0"));

	    // When both warp gate flags are set they merge into one combined label instead of two
	    // entries.
	    if (IsWarpGateWave && IsWarpGateReinforce) AddAbility(Language.CurrentShips.GetValue("Ability_WarpFull"));
        else if (IsWarpGateWave) AddAbility(Language.CurrentShips.GetValue("Ability_WarpWave"));
	    else if (IsWarpGateReinforce) AddAbility(Language.CurrentShips.GetValue("Ability_WarpRein"));
	    if (IsWarpJammer) AddAbility(Language.CurrentShips.GetValue("Ability_WarpJam"));
	    // Negated test: the entry appears when the unit cannot use wormholes.
	    if (!CanGoThroughWormholes) AddAbility(Language.CurrentShips.GetValue("Ability_CantUseWormholes"));
	    if (AttackMultipliedByTargetArmor) AddAbility(Language.CurrentShips.GetValue("Ability_AttackMultipliedByTargetArmor"));

        // Value appended directly after the label with "#,##0" grouping and no separating space.
        if (BaseArmorPiercing > 0) AddAbility(Language.CurrentShips.GetValue("Ability_ArmorPiercing") + BaseArmorPiercing.ToString("#,##0"));
	    if (ArmorDamageStrength > 0) AddAbility(Language.CurrentShips.GetValue("Ability_ArmorDamageStrength") + ArmorDamageStrength.ToString("#,##0"));

	    if (IsCapturedOnPlanetOwnershipChange) AddAbility(Language.CurrentShips.GetValue("Ability_CapturedOnPlanet"));
        if (UnlocksShipTypeOnCapture) AddAbility(Language.CurrentShips.GetValue("Ability_UnlocksShipOnCapture"));
	    
        // ShipLevel is appended as the level below which the unit insta-kills.
        if (InstaKillsLowerShips) AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsLower") + " " + ShipLevel);
	    if (InstaKillsWarheads) AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsWarheads"));
	    if (InstaKillsCloakedShips) AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsCloaked"));

        if (IsScout) AddAbility(Language.CurrentShips.GetValue("Ability_Scout"));
        if (IsBlind) AddAbility(Language.CurrentShips.GetValue("Ability_Blind"));
        if (IsUnaffectedByNegativeEnergy) AddAbility(Language.CurrentShips.GetValue("Ability_IsUnaffectedByNegativeEnergy"));

	    // Rounded to two decimals for display, e.g. 1.256 prints as 1.26.
	    if (RepairBoostRate > 0) AddAbility(Language.CurrentShips.GetValue("Ability_AssistanceBoostRate") + " " + System.Math.Round(RepairBoostRate.ToDoubleNonSim(), 2));
	    if (BuildAssistBoostRate > 0) AddAbility(Language.CurrentShips.GetValue("Ability_BuildAssistBoostRate") + " " + System.Math.Round(BuildAssistBoostRate.ToDoubleNonSim(), 2));

        // Multiplier printed before its label.
        if (DamageMultiplierOnEnemyPlanets > 0) AddAbility(DamageMultiplierOnEnemyPlanets + Language.CurrentShips.GetValue("Ability_DamageMultiplierOnEnemyPlanets"));

	    if (RequiresSupply) AddAbility(Language.CurrentShips.GetValue("Ability_RequiresSupply"));
	    if (IsSelfDamaging) AddAbility(Language.CurrentShips.GetValue("Ability_IsSelfDamaging"));
	    if (MustBeManuallyTargeted) AddAbility(Language.CurrentShips.GetValue("Ability_MustBeManuallyTargeted"));
	    if (ReflectsIncomingAttacks) AddAbility(Language.CurrentShips.GetValue("Ability_ReflectsIncomingAttacks"));
	    // Rate is shown as a whole percentage, e.g. 0.15 becomes "15%".
	    if (AttritionRatePerWormholeHopToPlanetOutOfSupply > Mat.Zero) AddAbility(Language.CurrentShips.GetValue("Ability_AttritionRatePerWormhole") + " " + Math.Round(AttritionRatePerWormholeHopToPlanetOutOfSupply.ToDoubleNonSim() * 100).ToString("0") + "%");
	    
        // One second is subtracted from the displayed paralysis time when the planet charge
        // stagger type is RiotTazer, so 5 seconds displays as 4.
        if (AttackParalysisSeconds > 0) AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_AttackParalysisTime"), AttackParalysisSeconds - (AreaOfEffectPlanetChargeStaggerType == AreaOfEffectStaggerType.RiotTazer?1:0)));
	    if (ReplicatesAtBuildPointCount > 0) AddAbility(Language.CurrentShips.GetValue("Ability_ReplicatesAtPointCount1") + ReplicatesAtBuildPointCount.ToString("#,##0") + Language.CurrentShips.GetValue("Ability_ReplicatesAtPointCount2"));
	    // The "##0.##" format drops trailing zeros, so 1.5 prints "1.5" and 2.0 prints "2".
	    if (GlobalAttackBonusAgainstThis > 0) AddAbility(Language.CurrentShips.GetValue("Ability_GlobalAttackBonusAgainstThis") + GlobalAttackBonusAgainstThis.ToDoubleNonSim().ToString("##0.##"));
	    
        // The localization key is built from the enum value's name plus "_Full".
        if (CanSpawnShipsAtIntragalacticWarpGate != ForegroundObjectType.None) AddAbility(Language.CurrentShips.GetValue("Ability_CanSpawnShipsAt") + Language.CurrentShips.GetValue(CanSpawnShipsAtIntragalacticWarpGate + "_Full"));

	    // Converted to a rounded whole percentage, e.g. 0.25 passes "25" to the template.
	    if (SalvageRate > Mat.Zero) AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_SalvageRate"), Math.Round(SalvageRate.ToDoubleNonSim() * 100).ToString("0")));
        if (MetalStorage > 0) AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_MetalStorage"), MetalStorage)); 

	    // Tied to this one unit type and not to a field, so the argument is the constant
	    // FInt.FromParts(0,100).
	    if (Type == ForegroundObjectType.FallenSpire_SpireCityHub) AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_BoostSalvageRate"), FInt.FromParts(0, 100)));

        // Listed only when the multiplier differs from FInt.FromParts(0,250). The multiplier is
        // multiplied by 100 and passed as IntValue.
        if (AttackMultiplierWhenUnderAttackReducingForceField != FInt.FromParts(0,250)) AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_AttackMultiplierWhenUnderAttackReducingForceField"), (AttackMultiplierWhenUnderAttackReducingForceField*100).IntValue));

        if (ImplosionResistance > Mat.Zero) AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_ImplosionResistance"), (ImplosionResistance*100).IntValue));

        // The result stays cached in the field until the cap scale type changes or the field is
        // set back to "N".
        return abilities;
    }

    /// <summary>
    /// Appends one entry using greedy wrapping at 100 characters. If the entry would push the
    /// running count past 100, a newline is added first, the counter restarts, and the entry begins
    /// the new line without indent. Otherwise the entry gets a four-space prefix unless it is the
    /// very first. For example, count 90 with a 15-character entry gives 105, so it wraps and the
    /// count becomes 15. Count 80 with the same entry gives 95, so it stays on the line, is
    /// indented to 19 characters, and the count becomes 99.
    /// </summary>
    void AddAbility(string AbilityString)
    {
        // Because this test runs before the emptiness check, a first entry longer than 100
        // characters is still preceded by a newline.
        if (abilityCharacterCount + AbilityString.Length > 100)
        {
            {
                abilities += "\n";
                abilityCharacterCount = 0;
            }
        }
        else
        {
            if (abilities != "")
                AbilityString = "    " + AbilityString;
        }
        // After a wrap the entry has no prefix, so each new line starts flush.
        abilities += AbilityString;
        // The counter includes the four-space prefix, which makes indented entries take up more of
        // the 100-character budget.
        abilityCharacterCount += AbilityString.Length;
    }

    /// <summary>
    /// Returns the cached immunity text, rebuilding it only when the field holds "N"; unlike the
    /// ability text, no cap scale check triggers a rebuild. When no condition matches, the result
    /// is an empty string, because the heading is added only by the first AddImmunity call.
    /// </summary>
    public string GetImmunitiesString()
    {
        // Ship modules that do not create force fields have most combat immunities hidden. Entries
        // tested without this flag, such as gravity, EMP, cloaking or scrapping, are listed for
        // them too.
        var ship_is_module_not_forcefield = ShipType == ShipType.ShipModule && !CreatesForceField;

        if (immunities != "N") return immunities;

        // Must be empty so AddImmunity knows to prepend the heading before the first entry.
        immunities = "";
		if (Bulletproof && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneToShellAmmo"));
		if (IsImmuneToMissiles && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneToMissleAmmo"));
		if (IsImmuneToDarkMatter && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneToDarkMatter"));
		if (IsImmuneToAntimatterBombs && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneToAntimatterBombs"));
		if (IsImmuneToMassDriver && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneToMassDriver"));
		if (IsImmuneToArtillery && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneToArtillery"));
		if (IsImmuneToSnipers && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneToSniper"));
        if (IsImmuneToBlades && !ship_is_module_not_forcefield) AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToBlade"));
        if (IsImmuneToFusionCutter && !ship_is_module_not_forcefield) AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToFusionCutter"));
        if (ImmuneToElectricShots && !ship_is_module_not_forcefield) AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToMinorElectricAmmo"));
		if (IsImmuneToAreaOfEffectDamage && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneToAOE"));
		if (IsImmuneToWarheadDamage && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneToWarheadDamage"));
		if (IsImmuneToLineAttackDamage && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneToLineAttacks"));
		// No module check here, so black hole machine immunity is listed even for non-forcefield
		// modules.
		if (IsImmuneToBlackHoleMachines)AddImmunity (Language.CurrentShips.GetValue("Ability_ImmuneToBlackHoleMachines"));

		if (ImmuneToMunitionsBoosting) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneMunitions"));
		if (ImmuneToShieldBoosting && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneShieldBoost"));
		if (ImmuneToSpeedBoosting) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneSpeedBoost"));

		if (ImmuneToGravity) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneGravity"));
		if (ImmuneToRadarDampening) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneRadarDampening"));
		if (ImmuneToAttrition) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneAttrition"));
		if (IsImmuneToTractorBeams && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneTractor"));
		if (IsImmuneToTachyonBeams) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneTachy"));
		if (IsImmuneToReclamation && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneReclaim"));
		// Negated flags such as CanScrap, CanBeTransported, CanBeSwallowed and BaseCanBeRepaired
		// list an entry when the capability is absent.
		if (!CanScrap) AddImmunity (Language.CurrentShips.GetValue ("Ability_BeingScrapped"));
		if (IsImmuneToParalysisAttacks && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneParalysis"));
		if (!CanBeTransported && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneTransport"));
		if (!CanBeSwallowed && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneSwallow"));

        // Moving and shooting through force fields together collapse into one "immune" label; a
        // single capability gets its own narrower label.
        if (CanMoveThroughForcefields && CanShootThroughForcefields) AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneFF"));
        else if (CanMoveThroughForcefields) AddImmunity(Language.CurrentShips.GetValue("Ability_CanMoveThroughFF"));
        else if (CanShootThroughForcefields) AddImmunity(Language.CurrentShips.GetValue("Ability_CanShootThroughFF"));

        if (IsImmuneToNuclearExplosions && !ship_is_module_not_forcefield) AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneNuke"));
		if (ImmuneToBeingInstaKilled && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneInstaKill"));
		if (ImmuneToEMPs) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneToEMPs"));
		if (HasMineAvoidance && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_MineAvoid"));
		if (MovesLikeACow && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_MovesLikeACow"));
		if (!BaseCanBeRepaired) AddImmunity (Language.CurrentShips.GetValue ("Ability_CantBeRepaired"));
		if (ImmuneToCloaking) AddImmunity (Language.CurrentShips.GetValue ("Ability_CantBeCloaked"));
		if (IsImmuneToTranslocation && !ship_is_module_not_forcefield) AddImmunity (Language.CurrentShips.GetValue ("Ability_ImmuneTranslocation"));
        return immunities;
    }

    /// <summary>
    /// Same 100-character greedy wrapping as AddAbility, with its own counter. The first call
    /// prepends the localized heading, but the heading's length is not added to
    /// immunityCharacterCount. Because the heading makes the field non-empty, the first entry also
    /// receives the four-space separator when it fits.
    /// </summary>
    void AddImmunity(string ImmunityString)
    {
        if (immunities == "") immunities += Language.CurrentShips.GetValue("Ability_Immunities");

        if (immunityCharacterCount + ImmunityString.Length > 100)
        {
            {
                immunities += "\n";
                immunityCharacterCount = 0;
            }
        }
        else
        {
            if (immunities != "")
                ImmunityString = "    " + ImmunityString;
        }
        immunities += ImmunityString;
        immunityCharacterCount += ImmunityString.Length;
    }

    /// <summary>
    /// Uses the type's AIPerPlanetShipCap, except that a starship with a cap of zero or less falls
    /// back to the planet's original tech level. For example, a starship with cap 0 on tech level 3
    /// returns 3, while a non-starship with cap 0 returns 0.
    /// </summary>
    public int GetEffectiveAIPerPlanetShipCap(int OriginalTechLevelOfPlanet)
    {
        var ret = AIPerPlanetShipCap;
        if (IsStarship && ret <= 0) ret = OriginalTechLevelOfPlanet;
        return ret;
    }

    /// <summary>
    /// Fills UnhittableTypes for this type as an attacker, with one entry per unit type in
    /// DatabaseContent.ImmutableUnitTypes. Each entry is reset and then set to true by the first
    /// rule in the chain that matches. Null database slots are skipped, so their entries keep
    /// whatever value they already had.
    /// </summary>
    public void CalculateUnhittableTypes()
    {
        var target_type_index = 0;

        for (int d = 0; d < DatabaseContent.ImmutableUnitTypes.Length; d++)
        {
            var target_type = DatabaseContent.ImmutableUnitTypes[d]; if (target_type == null) continue;

            // The target's Type enum value is used directly as the array index, so UnhittableTypes
            // must be longer than the largest Type value present in the database.
            target_type_index = (int)target_type.Type;

            // Resetting first lets a repeated call clear a stale true when properties change
            // between calls.
            this.UnhittableTypes[target_type_index] = false;

            // Invincible targets are always unhittable. The remaining rules pair a target immunity
            // with a matching shot kind of this attacker, or apply attacker-side restrictions such
            // as insta-kill scope, core level (ShipLevel 5 or above), hero, starship-only and the
            // orbital mass driver's allowed target kinds. Every branch assigns true, so rule order
            // only decides which branch is evaluated, never the result. Area-of-effect immunity is
            // ignored when this type has CanShootAOEImmuneTargetsDirectly or
            // IsImmuneToImmunityToAreaOfEffectDamage.
            if (target_type.IsInvincible) UnhittableTypes[target_type_index] = true;
            else if (target_type.ImmuneToElectricShots && ShotIsElectric) UnhittableTypes[target_type_index] = true;
            else if (target_type.Bulletproof && ShotIsShell) UnhittableTypes[target_type_index] = true;
            else if (target_type.IsImmuneToMissiles && ShotIsMissile) UnhittableTypes[target_type_index] = true;
            else if (target_type.IsImmuneToDarkMatter && ShotIsDarkMatter) UnhittableTypes[target_type_index] = true;
            else if (target_type.IsImmuneToAntimatterBombs && ShotIsAntimatterBomb) UnhittableTypes[target_type_index] = true;
            else if (target_type.IsImmuneToMassDriver && ShotIsMassDriver) UnhittableTypes[target_type_index] = true;
            else if (target_type.IsImmuneToArtillery && ShotIsArtillery) UnhittableTypes[target_type_index] = true;
            else if (target_type.IsImmuneToSnipers && ShotIsSniperBlockable) UnhittableTypes[target_type_index] = true;
            else if (target_type.IsImmuneToBlades && ShotIsBlades) UnhittableTypes[target_type_index] = true;
            else if (target_type.IsImmuneToFusionCutter && ShotIsFusionCutter) UnhittableTypes[target_type_index] = true;
            else if (target_type.IsImmuneToAreaOfEffectDamage && (ShotIsAreaOfEffect || ExplosionsEqualsDeath) && !CanShootAOEImmuneTargetsDirectly && !IsImmuneToImmunityToAreaOfEffectDamage) UnhittableTypes[target_type_index] = true;
            else if (target_type.IsImmuneToLineAttackDamage && (ShotIsBeamWeapon || BeamWeaponStrengthConsumedByDoingDamage)) UnhittableTypes[target_type_index] = true;
            else if (InstaKillsLowerShips && target_type.ImmuneToBeingInstaKilled) UnhittableTypes[target_type_index] = true;
            else if (InstaKillsCloakedShips && (!target_type.HasCloaking || target_type.ImmuneToBeingInstaKilled)) UnhittableTypes[target_type_index] = true;
            else if (InstaKillsWarheads && target_type.ShipType != ShipType.Launched_Missile) UnhittableTypes[target_type_index] = true;
            else if (IsUnableToHitNonReclaimableShips && target_type.IsImmuneToReclamation) UnhittableTypes[target_type_index] = true;
            else if (IsZombieReclamator && (target_type.BaseMoveSpeed <= 0 || target_type.BaseAttackPower <= 0)) UnhittableTypes[target_type_index] = true;
            else if (IsUnableToHitNonMobileMilitary && !target_type.IsUnofficialMobileMilitary) UnhittableTypes[target_type_index] = true;
            else if (IsUnableToHitCoreShips && target_type.ShipLevel >= 5) UnhittableTypes[target_type_index] = true;
            else if (IsUnableToHitHeroShips && target_type.IsHeroShip) UnhittableTypes[target_type_index] = true;
            else if (IsUnableToHitTractorImmuneShips && target_type.IsImmuneToTractorBeams) UnhittableTypes[target_type_index] = true;
            else if (IsUnableToHitFleetShips && target_type.BaseMoveSpeed > 0 && !target_type.IsStarship && !target_type.IsTurret && target_type.IsUnhittableByShipsThatCannotHitFleetShips) UnhittableTypes[target_type_index] = true;
            else if (IsUnableToHitNonStarships && !target_type.IsStarship) UnhittableTypes[target_type_index] = true;
            else if (Type == ForegroundObjectType.OrbitalMassDriver && (target_type.IsImmuneToMassDriver || (!target_type.IsStarship && target_type.ShipType != ShipType.Golem && target_type.ShipType != ShipType.Guardian && target_type.ShipType != ShipType.AISentinel && target_type.ShipType != ShipType.Carrier))) UnhittableTypes[target_type_index] = true;
            else if (MustNeverBeAbleToFreeAIShips && target_type.IsUnhittableByShipsThatShouldNotFreeAIShips) UnhittableTypes[target_type_index] = true;
        }
    }
}
