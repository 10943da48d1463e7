/*
 * Builds AI attack waves and cross-planet attacks for an AI player. TriggerNormalWave decides how
 * many waves to send, which enemy planet each one hits and which planet it enters from, using
 * FindValidEnemyPlanetEntryPoints or, as a fallback, FindValidNearbyEnemyPlanetEntryPoints, and
 * then calls CreateWaveToPlanet once per wave. CreateWaveToPlanet turns a strength budget into
 * unit counts through the two pick helpers, splits the ships into direct and carrier groups, and
 * queues an AddInboundWave game command. The path searches keep scratch results in
 * Planet.WorkingInt, Planet.WorkingDistanceFromTargetPlanet and a static planet array, so a search
 * must finish before its results are read. GetTargetPlanetForCounterWave picks counter-wave
 * targets, and TriggerCPA registers cross-planet attacks directly.
 */
#region using statements

using Zenmevel.Universal;
using System;
using System.Text;
using System.Collections.Generic;

#endregion

public static class WaveLogic
{
    /// <summary>
    /// Per-type counts of the units added by one schizo call of Helper_PickUnitsForWave, used only
    /// to write that call's log lines. The branch clears it at its start, so it never holds picks
    /// from an earlier call.
    /// </summary>
    private static readonly ZenmevelSparseLookup<ForegroundObjectType, int> loggingStatic_Helper_PickUnitsForWave = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    /// <summary>
    /// Drops the planet references held in the static array used by FindDistancesFromPlanets, so
    /// that array no longer keeps planets from a finished game reachable. The array keeps its 500
    /// slots.
    /// </summary>
    public static void ReinitializeAtEndOfGame()
    {
        for (int i = 0; i < workingPlanetArray_FindDistancesFromPlanets.Length; i++)
            workingPlanetArray_FindDistancesFromPlanets[i] = null;
    }

    /// <summary>
    /// Entry point for a regular AI wave. An overrideAIP of zero or more replaces the player's
    /// effective AI progress. A forceWavePlanetNumber of -1 means there is no forced target, and
    /// ForegroundObjectType.None means there is no forced unit type. WaveStrength is the strength
    /// budget handed to CreateWaveToPlanet, and it is halved when two waves are sent.
    /// </summary>
    public static void TriggerNormalWave(Player player, ForegroundObjectType ForceWaveType, int forceWavePlanetNumber, int waveArrivalTime, bool useBeachhead, FInt WaveStrength, bool canWarpAnywhere, int overrideAIP, string WaveSource, WaveOverrideType UseOverrideBehavior)
    {
        int effectiveAIP = overrideAIP >= 0 ? overrideAIP : player.AIProgressionLevelEffective;
        // AI types with a positive exo multiplier get an exo attack scaled by that multiplier
        // instead of a wave, but only when nothing is forced: no unit type, no planet and no
        // override. This check runs before the host check below, so the early return is taken
        // whatever IsGameHostNonSim is.
        if (player.AITypeData.UsesExoAttacksInsteadOfWavesWithThisMultiplier > Mat.Zero &&
            ForceWaveType == ForegroundObjectType.None &&
            forceWavePlanetNumber == -1 &&
            UseOverrideBehavior == WaveOverrideType.None)
        {
            EventAttackLogic.Instance.TriggerWaveSubstitueExo(player, WaveStrength * player.AITypeData.UsesExoAttacksInsteadOfWavesWithThisMultiplier);
            return;
        }

        // Everything after this point uses NonSimRandom and sends a game command, and it runs only
        // where IsGameHostNonSim is true.
        if (!Game.Instance.IsGameHostNonSim)
            return;

        // Schizo waves mix random unit types instead of using one homogeneous type (see
        // Helper_PickUnitsForWave). Neinzul-youngster AI types always allow this. Otherwise AI
        // modifier 1 gives a 75 in 100 chance, since Next(0, 100) yields 0 to 99.
        bool mayBeSchizo = false;
        if (player.AITypeData.GetsNeinzulYoungsterLogic)
            mayBeSchizo = true;
        else if (Game.Instance.Options.AIMods[1] && Configuration.NonSimRandom.Next(0, 100) < 75)
            mayBeSchizo = true;

        // Forced types and override behaviours always send one wave. Otherwise, with more than one
        // human player or extra homeworld, a coin flip sends two waves at half strength each, so
        // the total strength stays the same: a strength of 40 becomes two waves of 20.
        int wavesCount;
        if (ForceWaveType != ForegroundObjectType.None || UseOverrideBehavior != WaveOverrideType.None)
            wavesCount = 1;
        else if (Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount > 1 && Configuration.NonSimRandom.NextBool())
        {
            wavesCount = 2;
            WaveStrength /= 2;
        }
        else
            wavesCount = 1;

        // Maps each valid target planet to the planets a wave may enter from. It is computed even
        // when a planet is forced, because a forced target still needs its entry list below.
        Dictionary<Planet, List<Planet>> allTargets = FindValidEnemyPlanetEntryPoints(player, true, canWarpAnywhere, forceWavePlanetNumber);
        Planet forcedPlanet = null;
        if (forceWavePlanetNumber >= 0)
            forcedPlanet = Game.Instance.planets[forceWavePlanetNumber];

        // Candidate target planets. Each wave below draws one of them at random, so with two waves
        // the same target can be picked twice.
        List<Planet> theFinalKeysList = new List<Planet>();
        if (forcedPlanet != null)
            theFinalKeysList.Add(forcedPlanet);
        else
        {
            // With the cross-planet-waves modifier, the normal target map is ignored and only the
            // nearby-entry fallback is used. Without the modifier, that fallback is also used when
            // the map is empty and the difficulty is at least 6. At lower difficulties an empty
            // map leaves the list empty, and no wave is sent.
            if (allTargets.Count > 0 && !Game.Instance.Options.AIMods[(int)AIModifier.CrossPlanetWaves])
            {
                foreach (Planet p in allTargets.Keys)
                    theFinalKeysList.Add(p);
                Configuration.Randomize(theFinalKeysList, Configuration.NonSimRandom);
            }
            else if (player.AIDifficulty >= 6 || Game.Instance.Options.AIMods[(int)AIModifier.CrossPlanetWaves])
            {
                List<Planet> whatIfTheyDidntHaveAnyValidRoutes = FindValidNearbyEnemyPlanetEntryPoints(player, canWarpAnywhere);
                theFinalKeysList.AddRange(whatIfTheyDidntHaveAnyValidRoutes);
            }
        }

        if (theFinalKeysList.Count > 0)
        {
            for (; wavesCount > 0; wavesCount--)
            {
                Planet theKeyPlanet = theFinalKeysList[Configuration.NonSimRandom.Next(0, theFinalKeysList.Count)];
                Planet theVectorPlanet;
                // When the target's command station belongs to a non-AI player, the wave enters
                // from one of the target's entry planets, drawn at random. Otherwise it emerges on
                // the target itself.
                if (theKeyPlanet.OrbitalCommandStation != null && theKeyPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
                {
                    List<Planet> theValuesList = allTargets[theKeyPlanet];
                    Configuration.Randomize(theValuesList, Configuration.NonSimRandom);
                    Configuration.Randomize(theValuesList, Configuration.NonSimRandom);
                    Configuration.Randomize(theValuesList, Configuration.NonSimRandom);
                    theVectorPlanet = theValuesList[Configuration.NonSimRandom.Next(0, theValuesList.Count)];
                }
                else
                    theVectorPlanet = theKeyPlanet;

                // A fresh log buffer per wave when advanced logging is on. CreateWaveToPlanet
                // writes this buffer to the info file, and a null buffer turns all of its logging
                // off.
                StringBuilder logTarget = null;
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    logTarget = new StringBuilder();
                CreateWaveToPlanet(player, theKeyPlanet, theVectorPlanet, waveArrivalTime, effectiveAIP, player.AITechLevel, WaveStrength, ForceWaveType, useBeachhead, WaveSource, UseOverrideBehavior, mayBeSchizo, logTarget);
            }
        }
        // If no target was found, or the AI type swaps waves for reinforcements, the reinforcement
        // counter rises by 60 * 40 = 2400. For a type with that flag this happens in addition to
        // any waves sent above.
        if (theFinalKeysList.Count <= 0 || player.AITypeData.GetsAReinforcementWhenItNormallyWouldGetAWave)
            player.ReinforcementCounter += 60 * 40;
    }

    /// <summary>
    /// Builds one wave: it decides unit counts from WaveStrength, then hands the wave to the game
    /// as a command. ToPlanet is the target and FromPlanet the entry planet. GameSecondToEmerge is
    /// passed straight to InboundWave. LogTarget may be null, and every logging block is skipped in
    /// that case.
    /// </summary>
    public static void CreateWaveToPlanet(Player player, Planet ToPlanet, Planet FromPlanet, int GameSecondToEmerge, int EffectiveAIP, int AITechLevel, FInt WaveStrength, ForegroundObjectType ForcedType, bool UseBeachhead, string WaveSource, WaveOverrideType UseOverrideBehavior, bool IsSchizo, StringBuilder LogTarget)
    {
        if (LogTarget != null)
        {
            LogTarget.Append("Starting CreateWaveToPlanet at Game Time: ").Append(Configuration.ToTimespanString(Game.Instance.GameSecond));
            if (player != null)
            {
                LogTarget.Append(" ; Player.AIType: ").Append(player.AITypeData.AITypes[0].ToString());
                LogTarget.Append(" ; Player.AIDifficulty: ").Append(player.AIDifficulty.ReadableString);
            }
            LogTarget.Append(" ; EffectiveAIP: ").Append(EffectiveAIP);
            LogTarget.Append(" ; AITechLevel: ").Append(AITechLevel.ToString());
            LogTarget.Append(" ; IsSchizo: ").Append(IsSchizo.ToString());
            LogTarget.Append(Environment.NewLine);
            LogTarget.Append("WaveStrength = ").Append(WaveStrength.ReadableString).Append(Environment.NewLine);
            LogTarget.Append(Environment.NewLine);
        }

        // AI types flagged for high tech raise the tech level by one, capped at 4: 3 becomes 4,
        // and 4 stays 4. The tech level is used below as a 1-based index into five-entry arrays,
        // so those lookups accept values from 1 to 5.
        if (player.AITypeData.GetsHighTechLevels)
        {
            AITechLevel++;
            if (AITechLevel > 4)
                AITechLevel = 4;
            if (LogTarget != null)
            {
                LogTarget.Append("since technologist AI, AITechLevel = Min(4,AITechLevel+1) = ").Append(AITechLevel).Append(Environment.NewLine);
            }
        }

        // Maps unit type to count for this wave. Every pick helper adds into this same lookup, so
        // counts from several phases add up per type.
        var unitsForWave = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

        Buy[] buyCategories = player.AIBuyCategoriesWave;

        // A forced type fills the whole wave with that one type, one unit per pass while the pass
        // index is below WaveStrength. A strength of 3.5 yields 4 units (i = 0 to 3), and a
        // strength of 3 yields 3. No beachhead, wave-type roll or special ships apply.
        if (ForcedType != ForegroundObjectType.None)
        {
            for (int i = 0; i < WaveStrength; i++)
                unitsForWave[ForcedType] = unitsForWave[ForcedType] + 1;
        }
        else
        {
            FInt FleetShipBudget = WaveStrength;
            ForegroundObjectType[] beachheadPossibles = new ForegroundObjectType[5] { ForegroundObjectType.AIBeachhead, ForegroundObjectType.AIBeachheadII, ForegroundObjectType.AIBeachheadIII, ForegroundObjectType.AIBeachheadIV, ForegroundObjectType.AIBeachheadV };

            // A beachhead of the current tech level (beachheadPossibles index AITechLevel - 1)
            // takes half the fleet budget, except when the target was originally a home planet. A
            // budget of 40 becomes 20 for fleet ships, plus one beachhead.
            if (UseBeachhead && !ToPlanet.WasOriginallyHomePlanet)
            {
                FleetShipBudget = FleetShipBudget / 2;
                unitsForWave[beachheadPossibles[AITechLevel - 1]] = unitsForWave[beachheadPossibles[AITechLevel - 1]] + 1;
                if (LogTarget != null)
                {
                    LogTarget.Append("Adding a beachhead, so FleetShipBudget /= 2 = ").Append(FleetShipBudget.ReadableString).Append(Environment.NewLine);
                }
            }
            // The budget after any beachhead halving. Every starship and special budget below is a
            // multiple of this value, not of whatever the fleet phases leave over.
            FInt originalFleetShipBudget = FleetShipBudget;
            if (LogTarget != null)
            {
                LogTarget.Append("= FleetShipBudget for this wave's fleet ships = ").Append(FleetShipBudget.ReadableString).Append(Environment.NewLine);
                LogTarget.Append(Environment.NewLine);
            }

            AIWaveType waveType = AIWaveType.Normal;
            // The wave type is rolled only for regular waves of non-Neinzul-youngster types. The
            // three rolls are taken in order, each only if the earlier ones failed. With chances
            // 0.1, 0.2 and 0.3, bomber is 10%, stealth 0.9 × 0.2 = 18%, parasite 0.9 × 0.8 × 0.3 =
            // 21.6%, and normal the remaining 50.4%.
            if (UseOverrideBehavior == WaveOverrideType.None && !player.AITypeData.GetsNeinzulYoungsterLogic)
            {
                double percentChanceParasiteWave = player.AITypeData.HostOnly_percentChanceParasiteWave;
                double percentChanceBomberWave = player.AITypeData.HostOnly_percentChanceBomberWave;
                double percentChanceStealthWave = player.AITypeData.HostOnly_percentChanceStealthWave;

                if (Configuration.NonSimRandom.Next(0, 100) < percentChanceBomberWave * 100d)
                    waveType = AIWaveType.Bomber;
                else if (Configuration.NonSimRandom.Next(0, 100) < percentChanceStealthWave * 100d)
                    waveType = AIWaveType.Stealth;
                else if (Configuration.NonSimRandom.Next(0, 100) < percentChanceParasiteWave * 100d)
                    waveType = AIWaveType.Parasite;

                if (LogTarget != null)
                {
                    LogTarget.Append("percentChanceParasiteWave (from AI type) = ").Append(percentChanceParasiteWave.ToString("0.##")).Append(Environment.NewLine);
                    LogTarget.Append("percentChanceBomberWave (from AI type) = ").Append(percentChanceBomberWave.ToString("0.##")).Append(Environment.NewLine);
                    LogTarget.Append("percentChanceStealthWave (from AI type) = ").Append(percentChanceStealthWave.ToString("0.##")).Append(Environment.NewLine);
                    LogTarget.Append("= actually chosen WaveType: ").Append(waveType).Append(Environment.NewLine).Append(Environment.NewLine);
                }
            }

            bool isStandardWave = true;
            // For mimic-sending types, salvage reprisals replace the standard wave with copies of
            // salvaged types. Each salvaged type that has a mime type and a positive count adds
            // its whole salvaged count of the mime type, as long as the budget can pay for at
            // least one copy. The loop ends when the budget is spent or a full pass adds nothing.
            if (UseOverrideBehavior == WaveOverrideType.SalvageReprisal && player.AITypeData.SendsMimicReprisals)
            {
                bool didPush = false;
                while (FleetShipBudget > 0)
                {
                    bool madeProgress = false;
                    for (int i = 0; i < player.MimeSalvagedTypes.GetPairCount(); i++)
                    {
                        ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = player.MimeSalvagedTypes.GetPairByIndex(i);
                        if (player.UnitTypes[(int)pair.Key] == null)
                            continue;

                        ForegroundObjectType mimeType = player.UnitTypes[(int)pair.Key].Immutable.MimeType;
                        if (mimeType == ForegroundObjectType.None)
                            continue;

                        if (pair.Value <= 0)
                            continue;

                        int usingSalvage = pair.Value;

                        FInt waveCost = player.UnitTypes[(int)mimeType].GetCostForAIWave();
                        if (waveCost > 0)
                        {
                            // The cap from budget / cost only decides whether at least one copy
                            // fits. A budget of 5 and a cost of 2 give a maxUse of 2.5 and a cap
                            // of 2, and the count is then reset to the full salvaged value below.
                            // With a wave cost of zero or less there is no cap.
                            FInt maxUse = FleetShipBudget / waveCost;
                            if (usingSalvage > maxUse)
                                usingSalvage = maxUse.IntValue;
                        }

                        if (usingSalvage <= 0)
                            continue;

                        //and it has to be the original, rather than mutated at this point by the previous
                        usingSalvage = pair.Value;

                        didPush = true;
                        madeProgress = true;
                        unitsForWave[mimeType] = unitsForWave[mimeType] + usingSalvage;
                        // The budget can go negative here, which ends the outer loop.
                        FleetShipBudget -= waveCost * usingSalvage;
                    }

                    // Stops once a pass adds nothing, for example when no remaining salvaged type
                    // fits. Without this check the outer loop would keep running on a positive
                    // budget.
                    if (!madeProgress)
                        break;
                }

                // Salvage is consumed whether or not anything was pushed. Because it is cleared
                // only after the outer loop, each pass can add the same salvaged counts again
                // until the budget runs out.
                player.MimeSalvagedTypes.Clear();

                // Only an actual push skips the standard wave. An empty or unusable salvage list
                // falls through to the normal selection.
                if (didPush)
                    isStandardWave = false;
            }

            bool mayNeedToSkipToSpecial = false;
            if (isStandardWave)
            {
                // Guardian-only and starship-only types skip fleet ships. mayNeedToSkipToSpecial
                // sends their whole budget into the starship phase below.
                if (player.AITypeData.UsesOnlyGuardians || player.AITypeData.UsesOnlyStarships)
                {
                    isStandardWave = false; //because we're going to go to the special waves
                    mayNeedToSkipToSpecial = true;
                }
            }

            if (isStandardWave)
            {
                // The share of each fleet pick budget spent on the next tech level up, from 0 to
                // 1. Below difficulty 5 it is always zero. Otherwise it is how far the effective
                // AIP has moved from the current tech threshold toward the next one. A next-level
                // threshold of zero or less means there is no next level.
                FInt promotionRatio;
                if (player.AIDifficulty < 5)
                {
                    promotionRatio = Mat.Zero;
                    if (LogTarget != null)
                    {
                        LogTarget.Append("Diff < 5, so promotionRatio (percent of fleet ships to be bought from next tech level up) = 0").Append(Environment.NewLine);
                    }
                }
                else
                {
                    int nextThreshold = player.GetAIPThresholdForTechLevel(AITechLevel + 1);
                    if (nextThreshold <= 0)
                    {
                        promotionRatio = Mat.Zero;
                        if (LogTarget != null)
                        {
                            LogTarget.Append("Already at max tech level, so promotionRatio (percent of fleet ships to be bought from next tech level up) = 0").Append(Environment.NewLine);
                        }
                    }
                    else
                    {
                        if (nextThreshold <= EffectiveAIP)
                        {
                            promotionRatio = Mat.One;
                            if (LogTarget != null)
                            {
                                LogTarget.Append("EffectiveAIP is somehow already at the next tech threshold, so promotionRatio (percent of fleet ships to be bought from next tech level up) = 1").Append(Environment.NewLine);
                            }
                        }
                        else
                        {
                            int currentThreshold = player.GetAIPThresholdForTechLevel(AITechLevel);
                            if (currentThreshold >= EffectiveAIP)
                            {
                                promotionRatio = Mat.Zero;
                                if (LogTarget != null)
                                {
                                    LogTarget.Append("EffectiveAIP is somehow below the CURRENT tech level's threshold, so promotionRatio (percent of fleet ships to be bought from next tech level up) = 0").Append(Environment.NewLine);
                                }
                            }
                            else
                            {
                                if (currentThreshold == nextThreshold)
                                {
                                    promotionRatio = Mat.One;
                                    if (LogTarget != null)
                                    {
                                        LogTarget.Append("Current tech level's AIP threshold is somehow the same as the next tech level's, so promotionRatio (percent of fleet ships to be bought from next tech level up) = 1").Append(Environment.NewLine);
                                    }
                                }
                                else
                                {
                                    // Linear interpolation: a current threshold of 100, a next
                                    // threshold of 200 and an AIP of 150 give (150 - 100) / (200 -
                                    // 100) = 0.5, so half of each pick budget goes to promoted
                                    // types. The earlier branches guarantee current < AIP < next
                                    // here, so the result lies strictly between 0 and 1.
                                    promotionRatio = (Mat.FromInt(EffectiveAIP) - Mat.FromInt(currentThreshold)) / (Mat.FromInt(nextThreshold) - Mat.FromInt(currentThreshold));
                                    if (LogTarget != null)
                                    {
                                        LogTarget.Append("AIP is between the current tech level's AIP threshold and the next tech level's, so promotionRatio (percent of fleet ships to be bought from next tech level up) = ").Append(promotionRatio.ReadableString).Append(Environment.NewLine);
                                    }
                                }
                            }
                        }
                    }
                }

                // Each special group gets a share of the budget, and the cost actually spent is
                // subtracted; this cost can exceed the share by less than one unit's cost. Each
                // call passes five categories, indexed by tech level 1 to 5. For these groups the
                // fifth category repeats the fourth.
                switch (waveType)
                {
                    case AIWaveType.Bomber:
                        // Bomber waves spend 0.9 of the budget on bombers. The rest, plus any
                        // under-spend, is left for the normal fill below.
                        FInt StrengthToSpend = FleetShipBudget * FInt.FromParts(0, 900);
                        if (LogTarget != null)
                        {
                            LogTarget.Append("Bomber waves try to spend 90% of the strength budget on types from the Bomber group").Append(Environment.NewLine);
                        }
                        FleetShipBudget -= Helper_PickUnitsForWave(player, AITechLevel, promotionRatio, IsSchizo, ToPlanet, unitsForWave, buyCategories, StrengthToSpend, LogTarget, BuyCategory.BomberI, BuyCategory.BomberII, BuyCategory.BomberIII, BuyCategory.BomberIV, BuyCategory.BomberIV);
                        break;
                    case AIWaveType.Stealth:
                        if (LogTarget != null)
                        {
                            LogTarget.Append("Stealth waves try to spend 100% of the strength budget on types from the Stealth group").Append(Environment.NewLine);
                        }
                        FleetShipBudget -= Helper_PickUnitsForWave(player, AITechLevel, promotionRatio, IsSchizo, ToPlanet, unitsForWave, buyCategories, FleetShipBudget, LogTarget, BuyCategory.StealthI, BuyCategory.StealthII, BuyCategory.StealthIII, BuyCategory.StealthIV, BuyCategory.StealthIV);
                        break;
                    case AIWaveType.Parasite:
                        if (player.AITypeData.GetsThiefLogic)
                        {
                            if (LogTarget != null)
                            {
                                LogTarget.Append("Parasite wave, and the AIType has the GetsThiefLogic flag, so try to spend 100% of the strength budget on types from the Thief group").Append(Environment.NewLine);
                            }
                            FleetShipBudget -= Helper_PickUnitsForWave(player, AITechLevel, promotionRatio, IsSchizo, ToPlanet, unitsForWave, buyCategories, FleetShipBudget, LogTarget, BuyCategory.ThiefI, BuyCategory.ThiefII, BuyCategory.ThiefIII, BuyCategory.ThiefIV, BuyCategory.ThiefIV);
                        }
                        else
                        {
                            if (LogTarget != null)
                            {
                                LogTarget.Append("Parasite waves try to spend 100% of the strength budget on types from the Parasite group").Append(Environment.NewLine);
                            }
                            FleetShipBudget -= Helper_PickUnitsForWave(player, AITechLevel, promotionRatio, IsSchizo, ToPlanet, unitsForWave, buyCategories, FleetShipBudget, LogTarget, BuyCategory.ParasiteI, BuyCategory.ParasiteII, BuyCategory.ParasiteIII, BuyCategory.ParasiteIV, BuyCategory.ParasiteIV);                            
                        }
                        break;
                    case AIWaveType.Normal:
                        // The explosive share is the budget times HostOnly_percentExplosive, used
                        // directly as a fraction, so a value of 0.25 spends a quarter. The
                        // remainder falls to the normal fill.
                        if (player.AITypeData.HostOnly_percentExplosive > Mat.Zero)
                        {
                            if (LogTarget != null)
                            {
                                LogTarget.Append("Normal wave, but AIType has HostOnly_percentExplosive of ").Append(player.AITypeData.HostOnly_percentExplosive.ReadableString).Append("% so try to spend that % of the strength budget on types from the Explosive group").Append(Environment.NewLine);
                            }
                            FInt explosiveStrengthToSpend = FleetShipBudget * player.AITypeData.HostOnly_percentExplosive;
                            FleetShipBudget -= Helper_PickUnitsForWave(player, AITechLevel, promotionRatio, IsSchizo, ToPlanet, unitsForWave, buyCategories, explosiveStrengthToSpend, LogTarget, BuyCategory.ExplosiveI, BuyCategory.ExplosiveII, BuyCategory.ExplosiveIII, BuyCategory.ExplosiveIV, BuyCategory.ExplosiveIV);
                        }

                        // Neinzul youngster types spend the whole budget on their own group and
                        // then zero the budget. The normal fill at the end is therefore skipped,
                        // even if that group was empty.
                        if (player.AITypeData.GetsNeinzulYoungsterLogic)
                        {
                            if (LogTarget != null)
                            {
                                LogTarget.Append("Normal wave, but AIType has GetsNeinzulYoungsterLogic flag, so spend 100% of the strength budget on types from the Neinzul group").Append(Environment.NewLine);
                            }
                            FleetShipBudget -= Helper_PickUnitsForWave(player, AITechLevel, promotionRatio, IsSchizo, ToPlanet, unitsForWave, buyCategories, FleetShipBudget, LogTarget, BuyCategory.NeinzulI, BuyCategory.NeinzulII, BuyCategory.NeinzulIII, BuyCategory.NeinzulIV, BuyCategory.NeinzulIV);
                            FleetShipBudget = Mat.Zero; //stop immediately, this is a special wave type
                        }
                        break;
                }

                if (FleetShipBudget > Mat.Zero)
                {
                    if (LogTarget != null)
                    {
                        LogTarget.Append("Some strength budget remaining from previous pick phases (if any), so spend what remains on types from the Normal group").Append(Environment.NewLine);
                    }
                    FleetShipBudget -= Helper_PickUnitsForWave(player, AITechLevel, promotionRatio, IsSchizo, ToPlanet, unitsForWave, buyCategories, FleetShipBudget, LogTarget, BuyCategory.I, BuyCategory.II, BuyCategory.III, BuyCategory.IV, BuyCategory.IV);
                }

                if (LogTarget != null)
                {
                    LogTarget.Append("= After picking fleet ships, FleetShipBudget is now ").Append(FleetShipBudget.ReadableString).Append(Environment.NewLine);
                    LogTarget.Append(Environment.NewLine);
                }
            }

            // The starship phase runs at difficulty 6 and up, or for guardian-only and
            // starship-only types. Its budget is the post-beachhead budget times the AI type's
            // multiplier. The only-type AIs, which skipped the fleet phases, also get that base
            // budget added once more. A budget of 20 with a multiplier of 0.5 gives 10, or 30 for
            // those types.
            if (player.AIDifficulty >= 6 || mayNeedToSkipToSpecial)
            {
                FInt StarshipBudget = originalFleetShipBudget * player.AITypeData.StarshipBudgetMultiplier;

                if (LogTarget != null)
                {
                    LogTarget.Append("player.AITypeData.StarshipBudgetMultiplier: ").Append(player.AITypeData.StarshipBudgetMultiplier.ReadableString).Append(Environment.NewLine);
                    LogTarget.Append("= StarshipBudget = originalFleetShipBudget * player.AITypeData.StarshipBudgetMultiplier = ").Append(StarshipBudget.ReadableString).Append(Environment.NewLine);
                }
                if (mayNeedToSkipToSpecial)
                {
                    StarshipBudget += originalFleetShipBudget;
                    if (LogTarget != null)
                    {
                        LogTarget.Append("since AIType is either Vanguard or Starship Fanatic, StarshipBudget += originalFleetShipBudget = ").Append(StarshipBudget.ReadableString).Append(Environment.NewLine);
                    }
                }

                BuyCategory[] catByTech;
                if (player.AITypeData.UsesOnlyGuardians)
                    catByTech = new BuyCategory[5] { BuyCategory.MainCombatGuardiansI, BuyCategory.MainCombatGuardiansII, BuyCategory.MainCombatGuardiansIII, BuyCategory.MainCombatGuardiansIV, BuyCategory.MainCombatGuardiansV };
                else
                    catByTech = new BuyCategory[5] { BuyCategory.StarshipI, BuyCategory.StarshipII, BuyCategory.StarshipIII, BuyCategory.StarshipIV, BuyCategory.StarshipCore };

                // Starship picks never promote (the ratio is zero). They use schizo mixing with a
                // chance of 81 in 100, since Next(0, 100) <= 80 covers 0 to 80. The fifth starship
                // category is the core one rather than a repeat.
                StarshipBudget -= Helper_PickUnitsForWave(player, AITechLevel, Mat.Zero, Configuration.NonSimRandom.Next(0, 100) <= 80, ToPlanet, unitsForWave, buyCategories, StarshipBudget, LogTarget, catByTech);

                if (LogTarget != null)
                {
                    LogTarget.Append("= After picking starships, StarshipBudget is now ").Append(StarshipBudget.ReadableString).Append(Environment.NewLine);
                    LogTarget.Append(Environment.NewLine);
                }
            }

            // Extra AI-type groups are added only to waves without an override behaviour. Each
            // group is funded separately from the post-beachhead budget, so it adds ships on top
            // of the fleet and starship phases rather than sharing their budget. The next three
            // groups each get 0.1 of that budget.
            if (UseOverrideBehavior == WaveOverrideType.None)
            {
                if (player.AITypeData.GetsExtraBomberStarships)
                {
                    FInt SpecialBudget = originalFleetShipBudget * FInt.FromParts(0, 100);
                    if (LogTarget != null)
                    {
                        LogTarget.Append("What bombs at midnight?  player.AITypeData has GetsExtraBomberStarships flag, so:").Append(Environment.NewLine);
                        LogTarget.Append("= SpecialBudget = originalFleetShipBudget * 0.1 = ").Append(SpecialBudget.ReadableString).Append(Environment.NewLine);
                    }
                    SpecialBudget -= Helper_PickUnitsForWave(player, AITechLevel, Mat.Zero, Configuration.NonSimRandom.Next(0, 100) <= 80, ToPlanet, unitsForWave, buyCategories, SpecialBudget, LogTarget, BuyCategory.AIMadBomberStarshipsI, BuyCategory.AIMadBomberStarshipsII, BuyCategory.AIMadBomberStarshipsIII, BuyCategory.AIMadBomberStarshipsIV, BuyCategory.AIMadBomberStarshipsV);
                    if (LogTarget != null)
                    {
                        LogTarget.Append("= After picking AI-type-specific ships, SpecialBudget is now ").Append(SpecialBudget.ReadableString).Append(Environment.NewLine);
                        LogTarget.Append(Environment.NewLine);
                    }
                }
                if (player.AITypeData.GetsExtraRaidStarships)
                {
                    FInt SpecialBudget = originalFleetShipBudget * FInt.FromParts(0, 100);

                    if (LogTarget != null)
                    {
                        LogTarget.Append("player.AITypeData has GetsExtraRaidStarships flag, so:").Append(Environment.NewLine);
                        LogTarget.Append("= SpecialBudget = originalFleetShipBudget * 0.1 = ").Append(SpecialBudget.ReadableString).Append(Environment.NewLine);
                    }
                    SpecialBudget -= Helper_PickUnitsForWave(player, AITechLevel, Mat.Zero, Configuration.NonSimRandom.Next(0, 100) <= 80, ToPlanet, unitsForWave, buyCategories, SpecialBudget, LogTarget, BuyCategory.AIExtremeRaiderStarshipsI, BuyCategory.AIExtremeRaiderStarshipsII, BuyCategory.AIExtremeRaiderStarshipsIII, BuyCategory.AIExtremeRaiderStarshipsIV, BuyCategory.AIExtremeRaiderStarshipsV);
                    if (LogTarget != null)
                    {
                        LogTarget.Append("= After picking AI-type-specific ships, SpecialBudget is now ").Append(SpecialBudget.ReadableString).Append(Environment.NewLine);
                        LogTarget.Append(Environment.NewLine);
                    }
                }

                if (player.AITypeData.GetsExperimentalistLogic)
                {
                    FInt SpecialBudget = originalFleetShipBudget * FInt.FromParts(0, 100);
                    if (LogTarget != null)
                    {
                        LogTarget.Append("player.AITypeData has GetsExperimentalistLogic flag, so:").Append(Environment.NewLine);
                        LogTarget.Append("= SpecialBudget = originalFleetShipBudget * 0.1 = ").Append(SpecialBudget.ReadableString).Append(Environment.NewLine);
                    }
                    SpecialBudget -= Helper_PickUnitsForWave(player, AITechLevel, Mat.Zero, Configuration.NonSimRandom.Next(0, 100) <= 80, ToPlanet, unitsForWave, buyCategories, SpecialBudget, LogTarget, BuyCategory.Experimental, BuyCategory.Experimental, BuyCategory.Experimental, BuyCategory.Experimental, BuyCategory.Experimental);
                    if (LogTarget != null)
                    {
                        LogTarget.Append("= After picking AI-type-specific ships, SpecialBudget is now ").Append(SpecialBudget.ReadableString).Append(Environment.NewLine);
                        LogTarget.Append(Environment.NewLine);
                    }
                }

                // Player numbers 8 and 9 are treated as a pair: each one checks the other's AI
                // type. A support-corps partner adds a 0.1 share of support-corps ships to this
                // player's wave. Other player numbers have no partner.
                Player OtherAIPlayer = null;
                if (player.Number == 8)
                    OtherAIPlayer = Game.Instance.players[9];
                else if (player.Number == 9)
                    OtherAIPlayer = Game.Instance.players[8];
                if (OtherAIPlayer != null && OtherAIPlayer.AITypeData.GetsSupportCorpsLogic)
                {
                    FInt SpecialBudget = originalFleetShipBudget * FInt.FromParts(0, 100);

                    if (LogTarget != null)
                    {
                        LogTarget.Append("The OTHER AI player's AIType has GetsSupportCorpsLogic flag, so:").Append(Environment.NewLine);
                        LogTarget.Append("= SpecialBudget = originalFleetShipBudget * 0.1 = ").Append(SpecialBudget.ReadableString).Append(Environment.NewLine);
                    }
                    SpecialBudget -= Helper_PickUnitsForWave(player, AITechLevel, Mat.Zero, Configuration.NonSimRandom.Next(0, 100) <= 80, ToPlanet, unitsForWave, buyCategories, SpecialBudget, LogTarget, BuyCategory.SupportCorps, BuyCategory.SupportCorps, BuyCategory.SupportCorps, BuyCategory.SupportCorps, BuyCategory.SupportCorps);
                    if (LogTarget != null)
                    {
                        LogTarget.Append("= After picking AI-type-specific ships, SpecialBudget is now ").Append(SpecialBudget.ReadableString).Append(Environment.NewLine);
                        LogTarget.Append(Environment.NewLine);
                    }
                }

                // Spire capital ships get a budget equal to the post-beachhead one and use the
                // highest-affordable helper. That helper returns the remaining budget, so its
                // result is assigned rather than subtracted.
                if (player.AITypeData.GetsSpireCapitalShipsInWaves)
                {
                    FInt SpecialBudget = originalFleetShipBudget * FInt.FromParts(1, 0);

                    if (LogTarget != null)
                    {
                        LogTarget.Append("player.AITypeData has GetsSpireCapitalShipsInWaves flag, so:").Append(Environment.NewLine);
                        LogTarget.Append("= SpecialBudget = originalFleetShipBudget * 1.0 = ").Append(SpecialBudget.ReadableString).Append(Environment.NewLine);
                    }

                    SpecialBudget = Helper_PickUnitsForWavePreferringHighestAffordable(unitsForWave, SpecialBudget, LogTarget, ForegroundObjectType.SpireHeavyBeamFrigate, ForegroundObjectType.SpireDestroyer, ForegroundObjectType.SpireCruiser, ForegroundObjectType.SpireBattleship, ForegroundObjectType.SpireDreadnought);
                    if (LogTarget != null)
                    {
                        LogTarget.Append("= After picking AI-type-specific ships, SpecialBudget is now ").Append(SpecialBudget.ReadableString).Append(Environment.NewLine);
                        LogTarget.Append(Environment.NewLine);
                    }
                }

                if (player.AITypeData.GetsChampionsInWaves)
                {
                    // Champions get originalFleetShipBudget times FromParts(1, 500), one and five
                    // hundred thousandths, which is 1.5. The ships come from one of four hero
                    // sets, chosen with equal odds by an inclusive roll of 1 to 4.
                    FInt SpecialBudget = originalFleetShipBudget * FInt.FromParts(1, 500);

                    if (LogTarget != null)
                    {
                        LogTarget.Append("player.AITypeData has GetsChampionsInWaves flag, so:").Append(Environment.NewLine);
                        LogTarget.Append("= SpecialBudget = originalFleetShipBudget * 1.0 = ").Append(SpecialBudget.ReadableString).Append(Environment.NewLine);
                    }

                    ForegroundObjectType[] champObjectsByRace;
                    switch (Configuration.NonSimRandom.NextWithInclusiveUpperBound(1, 4))
                    {
                        case 1:
                            champObjectsByRace = new ForegroundObjectType[4] { ForegroundObjectType.AIFreeAgentBasicCommandShip, ForegroundObjectType.AIHeroHumanDestroyer, ForegroundObjectType.AIHeroHumanCruiser, ForegroundObjectType.AIHeroHumanBattleship };
                            break;
                        case 2:
                            champObjectsByRace = new ForegroundObjectType[4] { ForegroundObjectType.AIHeroZenithFrigate, ForegroundObjectType.AIHeroZenithDestroyer, ForegroundObjectType.AIHeroZenithCruiser, ForegroundObjectType.AIHeroZenithBattleship };
                            break;
                        case 3:
                            champObjectsByRace = new ForegroundObjectType[4] { ForegroundObjectType.AIHeroNeinzulFrigate, ForegroundObjectType.AIHeroNeinzulDestroyer, ForegroundObjectType.AIHeroNeinzulCruiser, ForegroundObjectType.AIHeroNeinzulBattleship };
                            break;
                        case 4:
                        default:
                            champObjectsByRace = new ForegroundObjectType[4] { ForegroundObjectType.AIHeroSpireFrigate, ForegroundObjectType.AIHeroSpireDestroyer, ForegroundObjectType.AIHeroSpireCruiser, ForegroundObjectType.AIHeroSpireBattleship };
                            break;
                    }

                    SpecialBudget = Helper_PickUnitsForWavePreferringHighestAffordable(unitsForWave, SpecialBudget, LogTarget, champObjectsByRace);
                    if (LogTarget != null)
                    {
                        LogTarget.Append("= After picking AI-type-specific ships, SpecialBudget is now ").Append(SpecialBudget.ReadableString).Append(Environment.NewLine);
                        LogTarget.Append(Environment.NewLine);
                    }
                }
            }
        }

        InboundWave wave = new InboundWave(FromPlanet.PlanetNumber, ToPlanet.PlanetNumber, GameSecondToEmerge, player.Number, WaveSource);
        wave.Units = unitsForWave;

        int count = wave.Units.GetPairCount();
        // Collects each unit type in the wave once and orders the types by descending
        // DatabaseContent strength, since the comparer compares Right with Left.
        var uniqueTs = new List<ForegroundObjectType>();
        for (int i = 0; i < count; i++)
        {
            var pair = wave.Units.GetPairByIndex(i);
            if (uniqueTs.Contains(pair.Key))
                continue;
            uniqueTs.Add(pair.Key);
        }

        uniqueTs.Sort(delegate (ForegroundObjectType Left, ForegroundObjectType Right)
        {
            return DatabaseContent.UnitTypes[(int)Right].Strength.CompareTo(DatabaseContent.UnitTypes[(int)Left].Strength);
        });

        // Ships are assigned one by one, in pair order. The first WaveFleetShipOverflow ships go
        // to TypesForDirectAdd, and every later one goes to TypesForCarrierAdd. With an overflow
        // of 100 and 130 ships, 100 are direct and 30 go to the carrier, and one type can be split
        // across both groups.
        int shipCount = 0;
        for (int i = 0; i < count; i++)
        {
            var pair = wave.Units.GetPairByIndex(i);
            for (int j = 0; j < pair.Value; j++)
            {
                if (shipCount >= Game.Instance.Options.UnitCapScale.WaveFleetShipOverflow)
                    wave.TypesForCarrierAdd[pair.Key] = wave.TypesForCarrierAdd[pair.Key] + 1;
                else
                    wave.TypesForDirectAdd[pair.Key] = wave.TypesForDirectAdd[pair.Key] + 1;
                shipCount++;
            }
        }

        #region Logging
        // The logged total uses DatabaseContent strength times count over both groups, not the
        // per-player GetCostForAIWave costs the budget was charged with.
        if (LogTarget != null)
        {
            LogTarget.Append(Environment.NewLine).Append("== Wave total ships: ").AppendLine(wave.TotalShipsInWave.ToString());
            LogTarget.AppendLine("TypesForDirectAdd count by type: ");
            FInt sum = Mat.Zero;
            count = wave.TypesForDirectAdd.GetPairCount();
            for (int i = 0; i < count; i++)
            {
                var pair = wave.TypesForDirectAdd.GetPairByIndex(i);
                LogTarget.Append(pair.Key.ToString()).Append(" : ").AppendLine(pair.Value.ToString());
                sum += DatabaseContent.UnitTypes[(int)pair.Key].Strength * pair.Value;
            }
            LogTarget.AppendLine("TypesForCarrierAdd count by type: ");
            count = wave.TypesForCarrierAdd.GetPairCount();
            for (int i = 0; i < count; i++)
            {
                var pair = wave.TypesForCarrierAdd.GetPairByIndex(i);
                LogTarget.Append(pair.Key.ToString()).Append(" : ").AppendLine(pair.Value.ToString());
                sum += DatabaseContent.UnitTypes[(int)pair.Key].Strength * pair.Value;
            }

            LogTarget.Append("== For a grand-total Strength value of ").AppendLine(sum.ReadableString);
        }
        if (LogTarget != null)
        {
            // The whole log for this wave is written to the info file in one call.
            Configuration.WriteToInfoFile("LogicLog_AIMechanic_Waves_MainThread.txt", LogTarget.ToString());
        }
        #endregion

        // The wave reaches the game only through this command, with its contents serialised by
        // GetCommaString.
        GameCommand command = GameCommand.Create(GameCommandType.AddInboundWave, true);
        command.Fill(wave.GetCommaString());
        Game.Instance.RequestGameCommand(command);
    }
    /// <summary>
    /// Fills a budget from an ordered list of types, trying the last entry first and moving toward
    /// the first. A tier is skipped when it costs more than the remaining budget, or at random with
    /// odds of 1 in 4. Neither skip applies to the first entry, which always buys enough to use up
    /// the budget. Returns the remaining budget, which is negative once the first entry rounds up.
    /// </summary>
    private static FInt Helper_PickUnitsForWavePreferringHighestAffordable(ZenmevelSparseLookup<ForegroundObjectType, int> objectsToBuild, FInt SpecialBudget, StringBuilder LogTarget, params ForegroundObjectType[] types)
    {
        for (int i = types.Length - 1; i >= 0; i--)
        {
            ForegroundObjectType type = types[i];
            ForegroundUnitType unit = DatabaseContent.UnitTypes[(int)type];
            FInt eachCost = unit.GetCostForAIWave();
            if (eachCost > SpecialBudget && i > 0)
            {
                if (LogTarget != null)
                {
                    LogTarget.Append("skipping").Append(type.ToString()).Append(" because its strength cost (").Append(eachCost.ReadableString).Append(") is more than our total remaining SpecialBudget (").Append(SpecialBudget.ReadableString).Append(")").Append(Environment.NewLine);
                    LogTarget.Append(Environment.NewLine);
                }
                continue;
            }
            if (i > 0 && Configuration.NonSimRandom.Next(0, 4) == 0)
            {
                if (LogTarget != null)
                {
                    LogTarget.Append("skipping").Append(type.ToString()).Append(" because of taking the 25% chance of skipping each tier").Append(Environment.NewLine);
                    LogTarget.Append(Environment.NewLine);
                }
                continue;
            }

            // Takes as many whole units as fit: a budget of 10 at cost 4 buys 2 for 8 and leaves 2
            // for the next entry down. At the first entry a leftover rounds up by one unit: a
            // budget of 10 at cost 3 buys 4 for 12, leaving -2.
            int howManyToTake = (SpecialBudget / eachCost).IntValue;
            FInt newCost = eachCost * howManyToTake;
            if (i == 0 && newCost < SpecialBudget)
            {
                howManyToTake++;
                newCost = eachCost * howManyToTake;
            }
            SpecialBudget -= newCost;
            objectsToBuild[type] = objectsToBuild[type] + howManyToTake;

            if (LogTarget != null)
            {
                LogTarget.Append("** Picked ").Append(howManyToTake).Append(" ").Append(type.ToString()).Append(" @ ").Append(eachCost.ReadableString).Append(" each = ").Append(newCost.ReadableString).Append(Environment.NewLine);
            }

            // A negative budget can only come from that round-up at the first entry. For every
            // later entry, the cost is at most the budget and the count is rounded down.
            if (SpecialBudget < Mat.Zero)
                break;
        }
        return SpecialBudget;
    }
    /// <summary>
    /// Spends StrengthToSpend on units from the buy category that CatsByTech gives for the tech
    /// level (entry AITechLevel - 1). It returns the total cost actually spent, which callers
    /// subtract from their own budget. In schizo mode each unit is drawn at random from the
    /// category; otherwise one eligible type fills the whole share. A PromotionRatio share goes to
    /// the next level up. An empty category spends nothing.
    /// </summary>
    private static FInt Helper_PickUnitsForWave(Player player, int AITechLevel, FInt PromotionRatio, bool IsSchizo, Planet ToPlanet, ZenmevelSparseLookup<ForegroundObjectType, int> objectsToBuild, Buy[] buyCategories, FInt StrengthToSpend, StringBuilder LogTarget, params BuyCategory[] CatsByTech)
    {
        List<ForegroundObjectType> subTypes = buyCategories[(int)CatsByTech[AITechLevel - 1]].SubTypes;

        if (LogTarget != null)
        {
            LogTarget.Append("* called PickUnitsForWave with: ");
            if (subTypes.Count <= 0)
                LogTarget.Append(" (... an empty list, how cute)").Append(Environment.NewLine);
            else
            {
                for (int i = 0; i < subTypes.Count; i++)
                {
                    if (i > 0)
                        LogTarget.Append(", ");
                    LogTarget.Append(subTypes[i].ToString());
                }
                LogTarget.Append(Environment.NewLine);
            }
        }

        if (subTypes.Count <= 0)
            return Mat.Zero;

        FInt buildCost = Mat.Zero;

        if (IsSchizo)
        {
            loggingStatic_Helper_PickUnitsForWave.Clear();
            FInt StrengthBudgetPromotionUnits = Mat.Zero;
            List<ForegroundObjectType> subTypesForPromotions = null;
            // The promotion target is the next entry of CatsByTech, so it exists only when the
            // array has more than AITechLevel entries. It is dropped when that list is empty or is
            // the same list object as the current one.
            if (CatsByTech.Length > AITechLevel)
            {
                if (PromotionRatio > Mat.Zero)
                    subTypesForPromotions = buyCategories[(int)CatsByTech[AITechLevel]].SubTypes;
                if (subTypesForPromotions != null && subTypesForPromotions.Count <= 0)
                    subTypesForPromotions = null;
                else if (subTypesForPromotions == subTypes)
                    subTypesForPromotions = null;
                if (subTypesForPromotions != null)
                {
                    // Splits the share: 10 at a ratio of 0.3 puts 3 into promotions and leaves 7.
                    StrengthBudgetPromotionUnits = StrengthToSpend * PromotionRatio;
                    StrengthToSpend -= StrengthBudgetPromotionUnits;
                }
            }

            // Buys random units while any budget remains, so the last unit can overshoot. A null
            // unit type for this player buys nothing, and the loop draws again.
            while (StrengthToSpend > 0)
            {
                ForegroundUnitType unitType = player.UnitTypes[(int)subTypes[Configuration.NonSimRandom.Next(0, subTypes.Count)]];
                if (unitType == null)
                    continue;

                FInt thisOneCost = unitType.GetCostForAIWave();

                StrengthToSpend -= thisOneCost;
                buildCost += thisOneCost;
                objectsToBuild[unitType.Immutable.Type] = objectsToBuild[unitType.Immutable.Type] + 1;
                loggingStatic_Helper_PickUnitsForWave[unitType.Immutable.Type] = loggingStatic_Helper_PickUnitsForWave[unitType.Immutable.Type] + 1;
            }
            // Overshoot from the base picks is taken out of the promotion share. Spending 7 as
            // four units of cost 2 leaves -1, so the promotion share drops from 3 to 2. Without a
            // promotion list the share is zero or negative here, so the promotion loop below does
            // not run.
            if (StrengthToSpend < Mat.Zero)
            {
                StrengthBudgetPromotionUnits += StrengthToSpend;
                StrengthToSpend = Mat.Zero;
            }

            while (StrengthBudgetPromotionUnits > 0)
            {
                ForegroundUnitType unitType = player.UnitTypes[(int)subTypesForPromotions[Configuration.NonSimRandom.Next(0, subTypesForPromotions.Count)]];
                if (unitType == null)
                    continue;

                FInt thisOneCost = unitType.GetCostForAIWave();

                StrengthBudgetPromotionUnits -= thisOneCost;
                buildCost += thisOneCost;
                objectsToBuild[unitType.Immutable.Type] = objectsToBuild[unitType.Immutable.Type] + 1;
                loggingStatic_Helper_PickUnitsForWave[unitType.Immutable.Type] = loggingStatic_Helper_PickUnitsForWave[unitType.Immutable.Type] + 1;
            }

            if (LogTarget != null)
            {
                LogTarget.Append("** Picked ").Append(Environment.NewLine);
                for (int i = 0; i < loggingStatic_Helper_PickUnitsForWave.GetPairCount(); i++)
                {
                    ZenmevelSparseLookupPair<ForegroundObjectType, int> addedPair = loggingStatic_Helper_PickUnitsForWave.GetPairByIndex(i);
                    ForegroundUnitType unitType = player.UnitTypes[(int)addedPair.Key];
                    if (unitType != null)
                    {
                        FInt eachOneCost = unitType.GetCostForAIWave();
                        LogTarget.Append(addedPair.Value).Append(" ").Append(unitType.Immutable.Type.ToString()).Append(" @ ").Append(eachOneCost.ReadableString).Append(" each = ").Append((addedPair.Value * eachOneCost).ReadableString).Append(Environment.NewLine);
                    }
                }
            }
        }
        else
        {
            // Homogeneous path: a type counts only if this player has it and it is marked eligible
            // for homogeneous waves, and each type is listed once. If none is eligible, nothing is
            // spent.
            List<ForegroundObjectType> subTypesToPick = new List<ForegroundObjectType>();
            for (int i = 0; i < subTypes.Count; i++)
            {
                ForegroundUnitType unitType = player.UnitTypes[(int)subTypes[i]];
                if (unitType == null)
                    continue;
                if (!unitType.Immutable.IsEligibleForHomogenousWave)
                    continue;
                if (!subTypesToPick.Contains(unitType.Immutable.Type))
                    subTypesToPick.Add(unitType.Immutable.Type);
            }
            if (subTypesToPick.Count <= 0)
                return Mat.Zero;

            //then pick one, as we're going to do just a one-type fleet-wave
            ForegroundUnitType pickedUnitType = player.UnitTypes[(int)subTypesToPick[Configuration.NonSimRandom.Next(0, subTypesToPick.Count)]];

            ForegroundUnitType upgradeType = null;
            // Promotion in the homogeneous path looks for this player's unit with the same ship
            // type, one level higher. It applies only to triangle or bonus fleet ships of level 1
            // to 4, and the first match in UnitTypes order is used. Without a match the whole
            // share stays with the picked type.
            if (PromotionRatio > Mat.Zero && pickedUnitType.Immutable.IsTriangleOrBonusFleetShip && pickedUnitType.Immutable.ShipLevel >= 1 && pickedUnitType.Immutable.ShipLevel < 5)
            {
                int count = player.UnitTypes.Length;
                for (int i = 0; i < count; i++)
                {
                    ForegroundUnitType u = player.UnitTypes[i];
                    if (u == null)
                        continue;
                    if (u.Immutable.ShipType != pickedUnitType.Immutable.ShipType)
                        continue;
                    if (u.Immutable.ShipLevel != pickedUnitType.Immutable.ShipLevel + 1)
                        continue;
                    upgradeType = u;
                    break;
                }
            }
            FInt StrengthBudgetPromotionUnits = Mat.Zero;
            if (upgradeType != null)
            {
                StrengthBudgetPromotionUnits = StrengthToSpend * PromotionRatio;
                StrengthToSpend -= StrengthBudgetPromotionUnits;
            }

            // Counts the units bought of the picked type, for the log line. The loop buys while
            // the budget is positive, so a share of 10 at cost 3 buys 4 units for 12.
            int theThing = 0;
            FInt eachOneCost = pickedUnitType.GetCostForAIWave();
            while (StrengthToSpend > 0)
            {
                StrengthToSpend -= eachOneCost;
                buildCost += eachOneCost;
                objectsToBuild[pickedUnitType.Immutable.Type] = objectsToBuild[pickedUnitType.Immutable.Type] + 1;
                theThing++;
            }
            // As in the schizo path, the overshoot (-2 in that example) is taken from the
            // promotion share.
            if (StrengthToSpend < Mat.Zero)
            {
                StrengthBudgetPromotionUnits += StrengthToSpend;
                StrengthToSpend = Mat.Zero;
            }
            if (theThing > 0)
            {
                if (LogTarget != null)
                {
                    LogTarget.Append("** Picked ").Append(theThing).Append(" ").Append(pickedUnitType.Immutable.Type.ToString()).Append(" @ ").Append(eachOneCost.ReadableString).Append(" each = ").Append((theThing * eachOneCost).ReadableString).Append(Environment.NewLine);
                }
            }

            // Promoted units follow the same rule: the loop keeps buying while what is left of the
            // promotion share is positive.
            if (upgradeType != null)
            {
                theThing = 0;
                eachOneCost = upgradeType.GetCostForAIWave();
                while (StrengthBudgetPromotionUnits > 0)
                {
                    StrengthBudgetPromotionUnits -= eachOneCost;
                    buildCost += eachOneCost;
                    objectsToBuild[upgradeType.Immutable.Type] = objectsToBuild[upgradeType.Immutable.Type] + 1;
                    theThing++;
                }
                if (theThing > 0)
                {
                    if (LogTarget != null)
                    {
                        LogTarget.Append("** Picked ").Append(theThing).Append(" ").Append(upgradeType.Immutable.Type.ToString()).Append(" @ ").Append(eachOneCost.ReadableString).Append(" each = ").Append((theThing * eachOneCost).ReadableString).Append(Environment.NewLine);
                    }
                }
            }
        }

        // The sum of base and promotion costs. It can exceed the original StrengthToSpend by less
        // than the cost of one unit.
        return buildCost;
    }

    /// <summary>
    /// Maps each enemy planet a wave may target to the planets it may enter from. The planet itself
    /// is an entry when it has a wave warp gate, the AI type is a warp jumper, or CanWarpAnywhere
    /// is set. An adjacent planet of the AI's team is an entry under the same conditions on that
    /// planet, and a planet within reach of a warp relay or gate is its own entry.
    /// ForcedPlanetNumber bypasses the target checks for that planet and guarantees it a key.
    /// </summary>
    private static Dictionary<Planet, List<Planet>> FindValidEnemyPlanetEntryPoints(Player player, bool IsInitialCall, bool CanWarpAnywhere, int ForcedPlanetNumber)
    {
        Dictionary<Planet, List<Planet>> targetsToEntryPoints = new Dictionary<Planet, List<Planet>>();
        if (!Game.Instance.Options.Campaign.IsDefender && player.AITypeData.DoesNotSendWaves)
            return targetsToEntryPoints;

        PlanetUnitRollup rollup, otherRollup;
        for (int i = 0; i < Game.Instance.planets.Count; i++)
        {
            Planet p = Game.Instance.planets[i];
            // WorkingInt is reset to -1, meaning out of reach, on every planet before seeding.
            p.WorkingInt = -1;
        }

        int AITechLevelPlusOne = player.AITechLevel + 1;
        // Seeds reach values: a warp relay planet gets AITechLevel + 1, and a planet with a wave
        // warp gate gets at least 1. The loop below lowers each value by one per hop, so a relay
        // at tech level 2 reaches 3 hops and a gate reaches 1 hop.
        for (int i = 0; i < Game.Instance.planets.Count; i++)
        {
            Planet p = Game.Instance.planets[i];
            if (p.FgWarpRelays.Count > 0)
            {
                p.WorkingInt = AITechLevelPlusOne;
            }
            else if (p.FgWarpGatesWave.Count > 0 && p.WorkingInt < 1)
            {
                p.WorkingInt = 1;
            }
        }

        // Relaxation: each planet takes one less than its best neighbour, until a full pass
        // changes nothing. Values only rise and are bounded by the largest seed, so the loop ends.
        // Afterwards WorkingInt >= 0 marks planets within reach, e.g. relay 3, neighbour 2, then
        // 1, then 0.
        bool foundAtLeastOneChange = true;
        while (foundAtLeastOneChange)
        {
            foundAtLeastOneChange = false;
            for (int i = 0; i < Game.Instance.planets.Count; i++)
            {
                Planet pa = Game.Instance.planets[i];
                for (int j = 0; j < pa.LinkedPlanets.Count; j++)
                {
                    Planet pb = pa.LinkedPlanets[j];
                    if (pa.WorkingInt < pb.WorkingInt - 1)
                    {
                        pa.WorkingInt = pb.WorkingInt - 1;
                        foundAtLeastOneChange = true;
                    }
                }
            }
        }

        for (int i = 0; i < Game.Instance.planets.Count; i++)
        {
            Planet p = Game.Instance.planets[i];

            //simple validation to ensure the planet is free for the taking
            #region ThisPlanet Validation
            if (p.PlanetNumber == ForcedPlanetNumber)
            {
                //do nothing, forced.
            }
            else
            {
                //if player is same team, no dice
                if (Player.AreSameTeam(p.ControllingPlayer, player.Number))
                    continue;
                //must be controlled by someone
                if (p.ControllingPlayer < 0)
                    continue;
                //has to have units on it
                rollup = p.TeamUnits[1];
                if (rollup.EnemyUnits.Count <= 0)
                    continue;
                //must not be warp jammed
                if (p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.Immutable.IsWarpJammer)
                    continue;

                // The score filters apply only on the initial call, where they restrict targets to
                // the planets of the lowest- or highest-scoring player.
                if (IsInitialCall)
                {
                    if (player.AITypeData.PicksOnLowestScorePlayer)
                    {
                        if (p.ControllingPlayer != Game.Instance.HostOnly_PlayerNumberWithLowestScore)
                            continue;
                    }
                    else if (player.AITypeData.PicksOnHighestScorePlayer)
                    {
                        if (p.ControllingPlayer != Game.Instance.HostOnly_PlayerNumberWithHighestScore)
                            continue;
                    }
                }
            }
            #endregion

            if (p.FgWarpGatesWave.Count > 0 ||
                player.AITypeData.GetsWarpJumperLogic ||
                CanWarpAnywhere)
            {
                #region Validate Entering at This Node Directly
                //start with this planet itself
                if (!targetsToEntryPoints.ContainsKey(p))
                    targetsToEntryPoints[p] = new List<Planet>();
                targetsToEntryPoints[p].Add(p);
                #endregion
            }

            #region Validate Entering at Planets Nearby
            //next we go for linked planets we own
            for (int j = 0; j < p.LinkedPlanets.Count; j++)
            {
                Planet otherPlanet = p.LinkedPlanets[j];
                if (!Player.AreSameTeam(otherPlanet.ControllingPlayer, player.Number))
                    continue;

                otherRollup = otherPlanet.TeamUnits[1];

                if (otherPlanet.FgWarpGatesWave.Count <= 0 &&
                    !player.AITypeData.GetsWarpJumperLogic &&
                    !CanWarpAnywhere)
                    continue;

                if (!targetsToEntryPoints.ContainsKey(p))
                    targetsToEntryPoints[p] = new List<Planet>();

                targetsToEntryPoints[p].Add(otherPlanet);
            }
            #endregion

            #region Treat planets within reach of a warp relay or gate as their own entry point
            // A planet within relay or gate reach becomes its own entry only if it got no key
            // above, so this step never adds a second list.
            if (p.WorkingInt >= 0 && !targetsToEntryPoints.ContainsKey(p))
            {
                targetsToEntryPoints[p] = new List<Planet>();
                targetsToEntryPoints[p].Add(p);
            }
            #endregion

            #region if the final target is everything being forced-in, then accept the final target
            if (p.PlanetNumber == ForcedPlanetNumber && !targetsToEntryPoints.ContainsKey(p))
            {
                targetsToEntryPoints[p] = new List<Planet>();
                targetsToEntryPoints[p].Add(p);
            }
            #endregion
        }

        // An empty result on the initial call retries once without the score filters. The retry
        // passes false, so it cannot recurse again.
        if (targetsToEntryPoints.Count == 0 && IsInitialCall)
            return FindValidEnemyPlanetEntryPoints(player, false, CanWarpAnywhere, ForcedPlanetNumber);

        return targetsToEntryPoints;
    }

    /// <summary>
    /// Fallback entry list for when no ordinary target exists. Origin planets are the
    /// non-warp-jammed planets a wave could warp into (a wave gate, a warp-jumper type, or
    /// CanWarpAnywhere), ranked by hop distance from the planets of player numbers 0 to 7. Returns
    /// the nearest of them, at least six when that many exist.
    /// </summary>
    private static List<Planet> FindValidNearbyEnemyPlanetEntryPoints(Player player, bool CanWarpAnywhere)
    {
        List<Planet> targetsToEntryPoints = new List<Planet>();
        if (!Game.Instance.Options.Campaign.IsDefender && player.AITypeData.DoesNotSendWaves)
            return targetsToEntryPoints;

        //first get the nearby planets for our starting point, since we're infinite warping here
        PlanetUnitRollup otherRollup;

        List<Planet> originPlanetsList = new List<Planet>();
        List<Planet> surrogateStartingPlanetsList = new List<Planet>();
        for (int i = 0; i < Game.Instance.planets.Count; i++)
        {
            Planet otherPlanet = Game.Instance.planets[i];
            otherRollup = otherPlanet.TeamUnits[1];
            // A warp-jammed planet is skipped before both lists, so it is neither an origin nor a
            // starting point for the distance search.
            if (otherPlanet.OrbitalCommandStation != null && otherPlanet.OrbitalCommandStation.UnitData.Immutable.IsWarpJammer)
                continue;

            if (otherPlanet.FgWarpGatesWave.Count > 0 || player.AITypeData.GetsWarpJumperLogic || CanWarpAnywhere)
                originPlanetsList.Add(otherPlanet);
            if (otherPlanet.ControllingPlayer >= 0 && otherPlanet.ControllingPlayer < 8)
                surrogateStartingPlanetsList.Add(otherPlanet);
        }
        if(originPlanetsList.Count > 0)
        {
            // Distances are computed with AllowPlayerPlanets true, so the search passes through
            // any planet. The result lands in WorkingDistanceFromTargetPlanet.
            FindDistancesFromPlanets(true, surrogateStartingPlanetsList.ToArray()); //surrogate distances to pick a route to an enemy player

            // Shuffling first means planets tied on distance come out of the sort in a varying
            // order rather than by planet index.
            Configuration.Randomize(originPlanetsList, Configuration.NonSimRandom);
            originPlanetsList.Sort(delegate (Planet r1, Planet r2)
            {
                int result = r1.WorkingDistanceFromTargetPlanet.CompareTo(r2.WorkingDistanceFromTargetPlanet);
                return result;
            });

            // Keeps every planet at the smallest distance, then continues outward until more than
            // five are kept. With two planets at distance 1 and four at distance 2, the list takes
            // all six and stops at the first planet beyond them.
            int distanceNum = originPlanetsList[0].WorkingDistanceFromTargetPlanet;
            Planet lastPlanet = null;
            for (int i = 0; i < originPlanetsList.Count; i++)
            {
                lastPlanet = originPlanetsList[i];
                if (lastPlanet.WorkingDistanceFromTargetPlanet > distanceNum && targetsToEntryPoints.Count > 5)
                    break;
                targetsToEntryPoints.Add(lastPlanet);
            }
        }

        return targetsToEntryPoints;
    }

    /// <summary>
    /// Scratch list of planets for FindDistancesFromPlanets. It holds at most 500 entries and is
    /// filled afresh on every call.
    /// </summary>
    private static readonly Planet[] workingPlanetArray_FindDistancesFromPlanets = new Planet[500];
    /// <summary>
    /// Overload with no hostility exceptions: no strength threshold, no named planet, and starting
    /// planets are not exempt.
    /// </summary>
    private static void FindDistancesFromPlanets(bool AllowPlayerPlanets, params Planet[] StartingPlanets)
    {
        FindDistancesFromPlanets(AllowPlayerPlanets, Mat.Zero, null, false, StartingPlanets);
    }
    /// <summary>
    /// Breadth-first hop distances from StartingPlanets, stored in WorkingDistanceFromTargetPlanet:
    /// starting planets get 0, their neighbours 1, and so on, with -1 for planets never reached.
    /// Obstacles receive a distance but are not expanded from. When AllowPlayerPlanets is false,
    /// planets of player numbers 0 to 7 are not entered unless one of the hostility exceptions
    /// applies.
    /// </summary>
    private static void FindDistancesFromPlanets(bool AllowPlayerPlanets, FInt IgnoreHostilityOfPlanetsWithStrengthLessThan, Planet IgnoreHostilityOfThisPlanet, bool IgnoreHostilityOfStartingPlanets, params Planet[] StartingPlanets)
    {
        int workingPlanetArrayLength = 0;
        Planet planet;

        //reset everything and also get the working planets array
        int count = Game.Instance.planets.Count;
        for (int i = 0; i < count; i++)
        {
            planet = Game.Instance.planets[i];
            // A null planet logs and stops the method early, leaving the planets after it with
            // their old distance values.
            if (planet == null)
            {
                ZenmevelDebugging.ZenmevelDebugLog("WaveLogic.FindDistancesFromPlanets:ParanoiaAssert21");
                return;
            }
            workingPlanetArray_FindDistancesFromPlanets[workingPlanetArrayLength++] = planet;

            planet.WorkingDistanceFromTargetPlanet = -1;
        }

        if (StartingPlanets.Length == 0 || StartingPlanets == null) return;

        bool atLeastOneFound = false;
        // Null entries in StartingPlanets are ignored. If none is non-null, every planet stays at
        // -1.
        for (int i = 0; i < StartingPlanets.Length; i++)
        {
            if (StartingPlanets[i] != null)
            {
                StartingPlanets[i].WorkingDistanceFromTargetPlanet = 0;
                atLeastOneFound = true;
            }
        }
        if (!atLeastOneFound)
            return;

        int currentDistanceNum = 0;
        int previousDistanceNum;
        int numberProcessed = 1;//just to get us into the loop
        planet = null;
        // Each pass expands only the planets labelled with the previous distance and labels their
        // unlabelled neighbours with the current one. A pass that labels nothing ends the loop. On
        // a chain A-B-C starting from A, pass 1 labels B as 1, pass 2 labels C as 2, and pass 3
        // labels nothing.
        while (numberProcessed > 0)
        {
            currentDistanceNum++;
            previousDistanceNum = currentDistanceNum - 1;
            numberProcessed = 0;
            for (int i = 0; i < workingPlanetArrayLength; i++)
            {
                planet = workingPlanetArray_FindDistancesFromPlanets[i];
                if (planet.WorkingDistanceFromTargetPlanet != previousDistanceNum)
                {
                    //we don't care
                    continue;
                }

                if (planet.IsObstacle)
                    continue;

                for (int j = 0; j < planet.LinkedPlanets.Count; j++)
                {
                    Planet nextPlanet = planet.LinkedPlanets[j];
                    // A planet keeps the first distance it gets, which is its smallest. This
                    // includes the starting planets at 0.
                    if (nextPlanet.WorkingDistanceFromTargetPlanet >= 0)
                        continue;//already did it!
                    
                    if (!AllowPlayerPlanets)
                    {
                        if (nextPlanet.ControllingPlayer >= 0 && nextPlanet.ControllingPlayer < 8)
                        {
                            // Exceptions for player planets: a starting planet when
                            // IgnoreHostilityOfStartingPlanets is set, the single named planet, or
                            // a planet whose LastHumanMilitaryStrengthSim is below a positive
                            // threshold while its rollup at TeamUnits index 1 is present.
                            bool ignoreHostility = false;
                            if (IgnoreHostilityOfStartingPlanets)
                            {
                                for (int k = 0; k < StartingPlanets.Length; k++)
                                    if (StartingPlanets[k] == nextPlanet)
                                    {
                                        ignoreHostility = true;
                                        break;
                                    }
                            }
                            if (!ignoreHostility && IgnoreHostilityOfThisPlanet == nextPlanet)
                                ignoreHostility = true;
                            if (!ignoreHostility && IgnoreHostilityOfPlanetsWithStrengthLessThan > Mat.Zero)
                            {
                                //get the planetary prediction to check it
                                PlanetUnitRollup rollup = nextPlanet.TeamUnits[1];
                                if (rollup != null && nextPlanet.LastHumanMilitaryStrengthSim < IgnoreHostilityOfPlanetsWithStrengthLessThan)
                                    ignoreHostility = true;
                            }

                            if (!ignoreHostility)
                                continue;
                        }
                    }

                    //we are ready to process this now!
                    nextPlanet.WorkingDistanceFromTargetPlanet = currentDistanceNum;
                    numberProcessed++;
                }
            }
        }
    }

    /// <summary>
    /// Picks an enemy planet for a counter-wave, within DepthAllowed of the possible source
    /// planets. Sources are non-obstacle, non-offroad planets with a wave warp gate, or any such
    /// planet for warp-jumper types. All random choices here use GameRandomSim rather than
    /// NonSimRandom.
    /// </summary>
    public static Planet GetTargetPlanetForCounterWave(Player player, int DepthAllowed)
    {
        List<Planet> possibleTargets = new List<Planet>();
        foreach (Planet p in Game.Instance.planets)
        {
            //do not count obstacles
            if (p.IsObstacle || p.IsOffroad)
                continue;
            if (!player.AITypeData.GetsWarpJumperLogic)
            {
                //must be a valid source planet
                if (p.FgWarpGatesWave.Count <= 0)
                    continue;
            }

            possibleTargets.Add(p);
        }
        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, true, false, possibleTargets.ToArray());

        int theMaxAllowedDistance = DepthAllowed;
        List<Planet> earlierTargets = new List<Planet>();

        List<Planet> furthestTargets = new List<Planet>();
        Planet homeworldTarget = null;
        int furthestDistance = 0;
        // A valid target is within DepthAllowed, has a command station, is controlled by a player
        // outside this AI's team, and is not warp jammed. The loop also keeps the set of targets
        // at the greatest distance seen, resetting it whenever a larger distance appears. It
        // records the last home command station planet it meets.
        foreach (Planet p in Game.Instance.planets)
        {
            //do not count obstacles
            if (p.IsObstacle || p.IsOffroad)
                continue;

            if (p.DistanceFromOtherPlanet > theMaxAllowedDistance)
                continue;

            //must have a command station
            if (p.OrbitalCommandStation == null || p.ControllingPlayer < 0)
                continue;

            //must not be same team
            if (Player.AreSameTeam(p.ControllingPlayer, player.Number))
                continue;

            if (p.OrbitalCommandStation.UnitData.Immutable.IsWarpJammer)
                continue;

            earlierTargets.Add(p);
            if (p.DistanceFromOtherPlanet > furthestDistance)
            {
                furthestDistance = p.DistanceFromOtherPlanet;
                furthestTargets.Clear();
            }
            if (p.DistanceFromOtherPlanet == furthestDistance)
            {
                furthestTargets.Add(p);
            }
            if (p.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome)
                homeworldTarget = p;
        }

        Planet target = null;
        // Choice order: the homeworld with odds of 2 in 3 (an inclusive roll of 0 to 2, below 2),
        // else a furthest planet with odds of 3 in 4, else any valid target. With no valid target
        // at all, it draws random planets until one is neither offroad nor an obstacle.
        if (homeworldTarget != null && Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(0, 2) < 2)
            target = homeworldTarget;
        else if (furthestTargets.Count > 0 && Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(0, 3) < 3)
            target = furthestTargets[Game.Instance.GameRandomSim.Next(0, furthestTargets.Count)];
        else if (earlierTargets.Count > 0)
            target = earlierTargets[Game.Instance.GameRandomSim.Next(0, earlierTargets.Count)];
        else
        {
            while (target == null || target.IsOffroad || target.IsObstacle)
                target = Game.Instance.planets[Game.Instance.GameRandomSim.Next(0, Game.Instance.planets.Count)];
        }
        return target;
    }

    /// <summary>
    /// Registers a cross-planet attack whose origin and target are the same planet. An
    /// originPlanetNumber of -1 picks the first planet in list order that is neither an obstacle
    /// nor offroad. ShouldLaunchEverything sets the ship count to 10,000,000 instead of using
    /// ComputeNumberOfShipsForCPA and marks the attack as final.
    /// </summary>
    public static void TriggerCPA(Player playerForCPA, int originPlanetNumber, int targetTime, string sourceName, bool IsUnannounced, bool ShouldLaunchEverything)
    {
        if (originPlanetNumber == -1)
        {
            foreach (Planet p in Game.Instance.planets)
            {
                //do not count obstacles
                if (p.IsObstacle || p.IsOffroad)
                    continue;

                //get the first valid one
                originPlanetNumber = p.PlanetNumber;
                break;
            }
        }

        int numberOfShips = playerForCPA.ComputeNumberOfShipsForCPA();

        InboundWave wave = new InboundWave(originPlanetNumber, originPlanetNumber, targetTime, playerForCPA.Number, sourceName);
        wave.OverrideNumberOfShipsForCPA = ShouldLaunchEverything ? Mat.FromInt(10000000) : Mat.FromInt(numberOfShips);
        wave.IsCrossPlanetAttack = true;
        wave.IsFinalCPA = ShouldLaunchEverything;
        // This wave is added directly to the planet's and the game's inbound lists, not sent as a
        // game command the way CreateWaveToPlanet does.
        wave.ToPlanet.InboundWaves.Add(wave);
        Game.Instance.InboundWaves.Add(wave);

        // The warning sound plays unless the NoWaveWarnings modifier is on, and only if it is not
        // already playing.
        if(!Game.Instance.Options.AIMods[(int)AIModifier.NoWaveWarnings])
            Game.Instance.PlaySoundIfNotPlaying("IncomingWaveAdded", SoundType.Interface);
    }
}
