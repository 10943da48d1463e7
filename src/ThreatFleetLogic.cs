/*
 * Every 21 game seconds this code picks one target planet for the AI's threat-fleet ships, using
 * the per-planet strength figures and the fleet's own total strength. It first looks for an
 * AI-held home or core planet under human pressure to defend. Failing that, it may keep the
 * current target, or search outward from AI-held original home planets for a planet to attack. As
 * a last resort it picks an AI rally planet. The singleton stores the target, when it was set, a
 * fleet speed limit and the planets reached by the last search; `EnlistUnit` uses that list to
 * decide whether a unit joins the fleet, and the state round-trips through a versioned
 * comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class ThreatFleetLogic {
    public const int SECONDS_BEFORE_THREAT_BECOMES_THREATFLEET = 1800; // 30 minutes
    /// <summary>
    /// Written first by SerializeStateToStringBuilder. ReadStateFromString accepts strings of
    /// versions 1, 2 and 3: version 1 has no set-time field and versions below 3 have no
    /// reachable-planet list, so this must rise whenever a field is appended.
    /// </summary>
    private const int CurrentSerializationVersion = 3;

    /// <summary>
    /// The only instance, because the constructor is private; all per-game threat-fleet state lives
    /// on it.
    /// </summary>
    public static ThreatFleetLogic Instance = new ThreatFleetLogic();
    /// <summary>
    /// Static scratch collections shared by every pass; each pass clears them before use, so their
    /// contents mean nothing between passes.
    /// </summary>
    private static readonly List<ForegroundObject> temp_ThreatFleetUnits = new List<ForegroundObject>();
    private static readonly ZenmevelCharacterBuffer tempLogging_ThreatFleetBuffer = new ZenmevelCharacterBuffer();
    private static readonly List<Planet> temp_ThreatFleetTempPotentialTargets = new List<Planet>();
    private static readonly List<Planet> temp_ThreatFleetAcceptedTargets = new List<Planet>();

    /// <summary>
    /// Planet number of the fleet's target, or -1 for none; it is also used directly as an index
    /// into Game.Instance.planets.
    /// </summary>
    public int CurrentTargetPlanetID = -1;
    /// <summary>
    /// Game second when CurrentTargetPlanetID last changed; it is not refreshed while the same
    /// target is kept. That lets the 900-second check stop the keep-target logic for good until the
    /// target changes.
    /// </summary>
    public int GameSecondCurrentTargetPlanetIDWasSet = -1;
    /// <summary>
    /// -1 when there is no target; otherwise a move speed taken from the slowest threat-fleet ship,
    /// or 0 when no ship supplied one or the current target is being rushed.
    /// </summary>
    public int CurrentThreatFleetSpeedLimit = -1;
    /// <summary>
    /// Planet numbers visited by the last outward search from AI-held original home planets;
    /// rebuilt on each 21-second pass and read by EnlistUnit, so it is empty until the first pass
    /// after a clear or load.
    /// </summary>
    public readonly List<int> PlanetIDsThatCanBeReachedFromAnAIHW = new List<int>();

    private ThreatFleetLogic() { }

    /// <summary>
    /// Restores the state a fresh game starts with, including the shared scratch lists and log
    /// buffer.
    /// </summary>
    public void PerformClearEntireGameLogic() {
        CurrentTargetPlanetID = -1;
        GameSecondCurrentTargetPlanetIDWasSet = -1;
        CurrentThreatFleetSpeedLimit = -1;
        PlanetIDsThatCanBeReachedFromAnAIHW.Clear();
        tempLogging_ThreatFleetBuffer.Clear();
        temp_ThreatFleetUnits.Clear();
        temp_ThreatFleetTempPotentialTargets.Clear();
        temp_ThreatFleetAcceptedTargets.Clear();
    }

    /// <summary>
    /// Field order must match ReadStateFromString. For example, version 3, target 12, speed 400,
    /// set at second 3000, reachable planets 4 and 7 gives "3,12,400,3000,2,4,7", where the 2 is
    /// the list count.
    /// </summary>
    public void SerializeStateToStringBuilder(StringBuilder Builder) {
        Builder.Append(ThreatFleetLogic.CurrentSerializationVersion); //0
        Builder.Append(',').Append(CurrentTargetPlanetID); //1
        Builder.Append(',').Append(CurrentThreatFleetSpeedLimit); //2
        Builder.Append(',').Append(GameSecondCurrentTargetPlanetIDWasSet); //3
        Builder.Append(',').Append(PlanetIDsThatCanBeReachedFromAnAIHW.Count); //4
        for (int i = 0; i < PlanetIDsThatCanBeReachedFromAnAIHW.Count; i++) //5, n
            Builder.Append(',').Append(PlanetIDsThatCanBeReachedFromAnAIHW[i]);
    }
    /// <summary>
    /// Reads fields in the order SerializeStateToStringBuilder writes them and skips those the
    /// stored version lacks. Convert.ToInt32 throws on a non-numeric part, and indexing throws if
    /// the string has fewer parts than its version and count require.
    /// </summary>
    public void ReadStateFromString(string SerializedString) {
        string[] serializedParts = SerializedString.Split(new char[] { ',' });
        int index = 0;
        int serializedVersion = Convert.ToInt32(serializedParts[index++]);
        CurrentTargetPlanetID = Convert.ToInt32(serializedParts[index++]);
        CurrentThreatFleetSpeedLimit = Convert.ToInt32(serializedParts[index++]);

        if ( serializedVersion >= 2 ) {
            GameSecondCurrentTargetPlanetIDWasSet = Convert.ToInt32(serializedParts[index++]);
        }

        if (serializedVersion >= 3) {
            int count = Convert.ToInt32(serializedParts[index++]);
            for ( int i = 0; i < count; i++ )
                PlanetIDsThatCanBeReachedFromAnAIHW.Add(Convert.ToInt32(serializedParts[index++]));
        }
    }
    
    /// <summary>
    /// Called once per game second; the 21-second gate below means most calls only clear the
    /// scratch data.
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic() {
        temp_ThreatFleetUnits.Clear();
        tempLogging_ThreatFleetBuffer.Clear();

        // Nothing runs during a tutorial, so all stored target state stays as it was.
        if (Game.Instance.CurrentTutorial != null) return;

        // Runs only on game seconds that are positive multiples of 21. For example, seconds 21 and
        // 42 run, while 20 and 22 are skipped.
        if (Game.Instance.GameSecond > 0 && Game.Instance.GameSecond % 21 == 0) {
            // Picks the most pressing AI-held planet that was originally a home planet or is a
            // core planet, with human strength of at least 50. A home planet beats a non-home one.
            // Among equals on that, a core planet beats a non-core one, then higher human strength
            // wins, and a tie goes to the later planet in the list.
            Planet planetThatNeedsEmergencyDefensiveDeployment = null;
            for( int i = 0; i < Game.Instance.planets.Count; i++ ) {
                Planet planet = Game.Instance.planets[i];
                if (planet.IsObstacle) continue;
                if (planet.IsOffroad) continue;

                if (planet.OrbitalCommandStation == null ||
                    planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI) continue;

                if ( !planet.WasOriginallyHomePlanet && !planet.IsCoreAIPlanet ) continue; //non-core, non-home planets never get defensive deployment, preventing the AI from 'chasing ghosts'
                
                if (planet.LastHumanMilitaryStrengthSim < Mat.FromInt(50)) continue;

                // Example: the current best is a home core planet with human strength 80, and the
                // candidate is a home non-core planet with 200. The core check rejects the
                // candidate before strength is compared, so the planet with 80 stays chosen.
                if (planetThatNeedsEmergencyDefensiveDeployment != null) {
                    if (planetThatNeedsEmergencyDefensiveDeployment.WasOriginallyHomePlanet && !planet.WasOriginallyHomePlanet) continue; //home planet beats non-home planet

                    // This condition fails only when the current best is not a home planet and the
                    // candidate is, so the candidate replaces it without further checks. Two
                    // non-home planets here are both core, because of the filter above, and so
                    // reach the strength comparison.
                    if (planetThatNeedsEmergencyDefensiveDeployment.WasOriginallyHomePlanet ||
                        !planet.WasOriginallyHomePlanet) {
                        if (planetThatNeedsEmergencyDefensiveDeployment.IsCoreAIPlanet && !planet.IsCoreAIPlanet) continue; //core planet beats non-core, non-home planet

                        if (!planetThatNeedsEmergencyDefensiveDeployment.IsCoreAIPlanet && planet.IsCoreAIPlanet) {
                            //core planet beats non-core, non-home planet
                        } else if ( planetThatNeedsEmergencyDefensiveDeployment.LastHumanMilitaryStrengthSim > planet.LastHumanMilitaryStrengthSim) continue; //if one planet has more enemy strength than the other, prefer the higher one
                    }

                }

                planetThatNeedsEmergencyDefensiveDeployment = planet;
            }

            if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                if (planetThatNeedsEmergencyDefensiveDeployment != null)
                    tempLogging_ThreatFleetBuffer.Add("Doing emergency defensive deployment to home/core planet ")
                        .Add(planetThatNeedsEmergencyDefensiveDeployment.Name).Add(Environment.NewLine);
            }

            // Totals the strength of every AI ship tagged ThreatFleet, split by whether it sits on
            // the current target, and finds the slowest ship overall and the slowest not on the
            // target. The variable named OnTarget holds that off-target minimum.
            FInt totalExistingThreatFleetStrengthNotOnTarget = Mat.Zero;
            FInt humanStrengthMustBeThisHighToCountAsBlockingPlanet = Mat.Zero;
            FInt threatCountsStrengthMustBeThisLowToBeAttackable = Mat.Zero;
            int lowestSpeedAnywhere = 0;
            int lowestSpeedAnywhereOnTarget = 0;
            ForegroundObjectType typeCausingLowestSpeedAnywhere = ForegroundObjectType.None;
            ForegroundObjectType typeCausingLowestSpeedNotOnTarget = ForegroundObjectType.None;
            FInt totalExistingThreatFleetStrengthOnTargetOnlyForBlockingStrength = Mat.Zero;
            for (int i = 0; i < Game.Instance.planets.Count; i++) {
                Planet planet = Game.Instance.planets[i];
                if (planet.IsOffroad || planet.IsObstacle) continue;
                for ( int j = 0; j < planet.FgPlayerUnits.Count; j++ ) {
                    ForegroundObject fgObj = planet.FgPlayerUnits[j];
                    if (fgObj.UnitData.PlayerNumber < 8) continue; //never include non-AI ships

                    //if this is a part of a threat fleet, make a note of it
                    if (fgObj.AIBehaviorType == AIBehaviorType.ThreatFleet) {
                        temp_ThreatFleetUnits.Add(fgObj);
                        FInt shipsStrength = fgObj.GetCurrentStrength(false);
                        // A speed of 0 means no ship has been seen yet, so the first ship always
                        // sets it.
                        if (lowestSpeedAnywhere <= 0 || lowestSpeedAnywhere > fgObj.UnitData.MoveSpeed) { 
                            lowestSpeedAnywhere = fgObj.UnitData.MoveSpeed; typeCausingLowestSpeedAnywhere = fgObj.UnitData.Immutable.Type;
                        }
                        if (planet.PlanetNumber == CurrentTargetPlanetID) {
                            totalExistingThreatFleetStrengthOnTargetOnlyForBlockingStrength += shipsStrength;
                        } else {
                            totalExistingThreatFleetStrengthNotOnTarget += shipsStrength;
                            if (lowestSpeedAnywhereOnTarget <= 0 || lowestSpeedAnywhereOnTarget > fgObj.UnitData.MoveSpeed) {
                                lowestSpeedAnywhereOnTarget = fgObj.UnitData.MoveSpeed; typeCausingLowestSpeedNotOnTarget = fgObj.UnitData.Immutable.Type;
                            }
                        }
                        // This runs against the target as it stands before this pass; units are
                        // checked again at the end if the target changes.
                        CheckForClearingWormholeAndWaitCommands(fgObj);
                    }
                }
            }
            
            // Example: 300 strength on the target and 700 elsewhere give 1000 in total, so a
            // planet blocks at human strength 100 and is attackable up to 500.
            humanStrengthMustBeThisHighToCountAsBlockingPlanet = ( totalExistingThreatFleetStrengthOnTargetOnlyForBlockingStrength + totalExistingThreatFleetStrengthNotOnTarget ) / 10;
            threatCountsStrengthMustBeThisLowToBeAttackable = ( totalExistingThreatFleetStrengthOnTargetOnlyForBlockingStrength + totalExistingThreatFleetStrengthNotOnTarget ) / 2;

            if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                tempLogging_ThreatFleetBuffer.Add("Fleet power check:").Add(Environment.NewLine);
                tempLogging_ThreatFleetBuffer.Add("totalExistingThreatFleetStrengthNotOnTarget:").Add(totalExistingThreatFleetStrengthNotOnTarget.ReadableString).Add(Environment.NewLine);
                tempLogging_ThreatFleetBuffer.Add("totalExistingThreatFleetStrengthOnTarget:").Add(totalExistingThreatFleetStrengthOnTargetOnlyForBlockingStrength.ReadableString).Add(Environment.NewLine);
                tempLogging_ThreatFleetBuffer.Add("humanStrengthMustBeThisHighToCountAsBlockingPlanet:").Add(humanStrengthMustBeThisHighToCountAsBlockingPlanet.ReadableString).Add(Environment.NewLine);
                tempLogging_ThreatFleetBuffer.Add("humanStrengthMustBeThisLowToBeAttackable:").Add(threatCountsStrengthMustBeThisLowToBeAttackable.ReadableString).Add(Environment.NewLine);
                tempLogging_ThreatFleetBuffer.Add("lowestSpeedAnywhere:").Add(lowestSpeedAnywhere).Add(Environment.NewLine);
                tempLogging_ThreatFleetBuffer.Add("typeCausingLowestSpeedAnywhere:").Add(typeCausingLowestSpeedAnywhere.ToString()).Add(Environment.NewLine);
                tempLogging_ThreatFleetBuffer.Add("lowestSpeedOffTarget:").Add(lowestSpeedAnywhereOnTarget).Add(Environment.NewLine);
                tempLogging_ThreatFleetBuffer.Add("typeCausingLowestSpeedOffTarget:").Add(typeCausingLowestSpeedNotOnTarget.ToString()).Add(Environment.NewLine);
            }

            // The floors come after the thresholds are computed, so raising the off-target total
            // only affects the keep-target test below. Example: a total of 200 gives a blocking
            // threshold of 20, which is raised here to 50. The log above shows the values before
            // the floors.
            if (totalExistingThreatFleetStrengthNotOnTarget < 50) totalExistingThreatFleetStrengthNotOnTarget = Mat.FromInt(50);
            if (humanStrengthMustBeThisHighToCountAsBlockingPlanet < 50) humanStrengthMustBeThisHighToCountAsBlockingPlanet = Mat.FromInt(50);
            if (threatCountsStrengthMustBeThisLowToBeAttackable < 50) threatCountsStrengthMustBeThisLowToBeAttackable = Mat.FromInt(50);

            //if our target planet doesn't have a threat on it, change our target planet
            if (planetThatNeedsEmergencyDefensiveDeployment == null && CurrentTargetPlanetID != -1) {
                Planet currentTargetPlanet = Game.Instance.planets[CurrentTargetPlanetID];
                // Once the target is more than 900 seconds old, it is not kept here. The open
                // search below may still pick it again.
                if (GameSecondCurrentTargetPlanetIDWasSet < Game.Instance.GameSecond - 900 ) { //15 minutes
                    if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                        tempLogging_ThreatFleetBuffer.Add("Checking for new target since current target planet (").Add(currentTargetPlanet.Name).Add(") was set over 15 minutes ago.").Add(Environment.NewLine);
                    }
                } else if (currentTargetPlanet != null ) {
                    // Example: with a blocking threshold of 100, the target is only kept while its
                    // human strength is above 25.
                    if (currentTargetPlanet.LastHumanMilitaryStrengthSim > humanStrengthMustBeThisHighToCountAsBlockingPlanet / 4) {
                        // Attacking and threat ships already on the planet outweigh the humans
                        // there. Zeroing both speeds makes the final step set the speed limit to
                        // 0, because the new target equals the current one.
                        if (currentTargetPlanet.LastHumanMilitaryStrengthSim < currentTargetPlanet.AttackingShipsStrengthSim + currentTargetPlanet.LastThreatShipsStrengthSim ) {
                            if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                                tempLogging_ThreatFleetBuffer.Add("Keeping current target planet (")
                                    .Add(currentTargetPlanet.Name).Add(") because allied strength on that planet already exceeds human strength there, but human strength has not dropped below 1/4 the bottom threshold.  Dropping speed limit to get there asap, math breakdown:").Add(Environment.NewLine)
                                    .Add("\t").Add("planet.HumanMilitaryStrengthSim:").Add(currentTargetPlanet.LastHumanMilitaryStrengthSim.ReadableString).Add(Environment.NewLine)
                                    .Add("\t").Add("humanStrengthMustBeThisHighToCountAsBlockingPlanet/4:").Add((humanStrengthMustBeThisHighToCountAsBlockingPlanet/4).ReadableString).Add(Environment.NewLine);
                            }

                            planetThatNeedsEmergencyDefensiveDeployment = currentTargetPlanet;
                            lowestSpeedAnywhereOnTarget = 0;
                            lowestSpeedAnywhere = 0;
                        } else if ( currentTargetPlanet.LastHumanMilitaryStrengthSim < currentTargetPlanet.LastAIMilitaryStrengthSim + totalExistingThreatFleetStrengthNotOnTarget) {
                        
                            if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                                tempLogging_ThreatFleetBuffer.Add("Keeping current target planet (")
                                    .Add(currentTargetPlanet.Name).Add(") because allied strength plus still-enroute threat-fleet strength exceeds human strength there but human strength has not dropped below 1/4 the bottom threshold, math breakdown:").Add(Environment.NewLine)
                                    .Add("\t").Add("planet.HumanMilitaryStrengthSim:").Add(currentTargetPlanet.LastHumanMilitaryStrengthSim.ReadableString).Add(Environment.NewLine)
                                    .Add("\t").Add("humanStrengthMustBeThisHighToCountAsBlockingPlanet/4:").Add((humanStrengthMustBeThisHighToCountAsBlockingPlanet / 4).ReadableString).Add(Environment.NewLine);
                            }

                            planetThatNeedsEmergencyDefensiveDeployment = currentTargetPlanet;
                        }
                    }
                }
            }

            // Breadth-first search outward from AI-held original home planets. The list grows
            // while it is walked, and every planet taken from it is recorded as reachable.
            temp_ThreatFleetTempPotentialTargets.Clear();
            temp_ThreatFleetAcceptedTargets.Clear();

            PlanetIDsThatCanBeReachedFromAnAIHW.Clear();
            Planet priorityOverrideOriginalHumanHomeworldAccessibleViaWormhole = null;
            Planet pickBestHumanStrengthPlanet = null;
            for (int i = 0; i < Game.Instance.planets.Count; i++) {
                Planet planet = Game.Instance.planets[i];
                if (planet.IsOffroad || planet.IsObstacle) continue;
                if (!planet.WasOriginallyHomePlanet) continue;
                if (planet.OrbitalCommandStation == null ||
                    planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI) continue;
                temp_ThreatFleetTempPotentialTargets.Add(planet);
            }

            // Planets appended by the expansion below are handled by later turns of this same
            // loop, and the Contains check stops any planet being queued twice.
            for (int i = 0; i < temp_ThreatFleetTempPotentialTargets.Count; i++) {
                Planet planet = temp_ThreatFleetTempPotentialTargets[i];
                if (!PlanetIDsThatCanBeReachedFromAnAIHW.Contains(planet.PlanetNumber)) {
                    if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                        tempLogging_ThreatFleetBuffer.Add("Adding ").Add(planet.Name).Add(" to list of can-be-reached-from-AI-homeworlds planets").Add(Environment.NewLine);
                    }
                    PlanetIDsThatCanBeReachedFromAnAIHW.Add(planet.PlanetNumber);
                }
                // Weakly held planets without a human home command station are the only ones the
                // search passes through. A strongly held planet, or one with a human home command
                // station, ends that branch of the search but can still be accepted in the else
                // part.
                if (planet.LastHumanMilitaryStrengthSim < humanStrengthMustBeThisHighToCountAsBlockingPlanet && 
                    (planet.OrbitalCommandStation == null || 
                     planet.OrbitalCommandStation.UnitData.Immutable.Type != ForegroundObjectType.OrbitalCommandStationHome) ) {
                    // A weakly held planet with a non-AI command station is always accepted.
                    if (planet.OrbitalCommandStation != null &&
                        planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI) {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                            tempLogging_ThreatFleetBuffer.Add("Accepting low-strength-with-human-command-station planet ").Add(planet.Name).Add(", math breakdown:").Add(Environment.NewLine)
                                .Add("\t").Add("planet.HumanMilitaryStrengthSim:").Add(planet.LastHumanMilitaryStrengthSim.ReadableString).Add(Environment.NewLine)
                                .Add("\t").Add("humanStrengthMustBeThisHighToCountAsBlockingPlanet:").Add(humanStrengthMustBeThisHighToCountAsBlockingPlanet.ReadableString).Add(Environment.NewLine);
                        }
                        temp_ThreatFleetAcceptedTargets.Add(planet);
                    } else if ( planet.PlanetNumber == CurrentTargetPlanetID &&
                        planet.LastHumanMilitaryStrengthSim >= humanStrengthMustBeThisHighToCountAsBlockingPlanet / 4) {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                            tempLogging_ThreatFleetBuffer.Add("Accepting low-strength-without-human-command-station planet ").Add(planet.Name).Add(" because it is the current target and not TOO low, math breakdown:").Add(Environment.NewLine)
                                .Add("\t").Add("planet.HumanMilitaryStrengthSim:").Add(planet.LastHumanMilitaryStrengthSim.ReadableString).Add(Environment.NewLine)
                                .Add("\t").Add("humanStrengthMustBeThisHighToCountAsBlockingPlanet/4:").Add((humanStrengthMustBeThisHighToCountAsBlockingPlanet / 4).ReadableString).Add(Environment.NewLine);
                        }
                        temp_ThreatFleetAcceptedTargets.Add(planet);
                    } else if (planet.LastHumanMilitaryStrengthSim > 0) {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                            tempLogging_ThreatFleetBuffer.Add("Rejecting low-strength-without-human-command-station planet ").Add(planet.Name).Add(", math breakdown:").Add(Environment.NewLine)
                                .Add("\t").Add("planet.HumanMilitaryStrengthSim:").Add(planet.LastHumanMilitaryStrengthSim.ReadableString).Add(Environment.NewLine)
                                .Add("\t").Add("humanStrengthMustBeThisHighToCountAsBlockingPlanet:").Add(humanStrengthMustBeThisHighToCountAsBlockingPlanet.ReadableString).Add(Environment.NewLine);
                        }
                    }

                    //also expand our search from this planet...
                    for ( int j = 0; j < planet.LinkedPlanets.Count; j++ ) {
                        Planet linkedPlanet = planet.LinkedPlanets[j];
                        if (linkedPlanet.IsObstacle || linkedPlanet.IsOffroad) continue;
                        if (temp_ThreatFleetTempPotentialTargets.Contains(linkedPlanet)) continue;
                        temp_ThreatFleetTempPotentialTargets.Add(linkedPlanet);
                    }
                } else {
                    // AI strength on the planet counts at half its value against human strength.
                    // Example: human 600 and AI 300 give 600 - 150 = 450, which is accepted when
                    // the attackable limit is 500.
                    if ( planet.LastHumanMilitaryStrengthSim - planet.LastAIMilitaryStrengthSim/2 <= threatCountsStrengthMustBeThisLowToBeAttackable ) {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                            tempLogging_ThreatFleetBuffer.Add("Accepting significant-but-not-excessive human-strength planet ");
                        }
                        temp_ThreatFleetAcceptedTargets.Add(planet);
                        // If several accepted planets carry a home command station, the last one
                        // the search reaches wins.
                        if (planet.OrbitalCommandStation != null &&
                            planet.OrbitalCommandStation.UnitData.Immutable.Type ==
                            ForegroundObjectType.OrbitalCommandStationHome) priorityOverrideOriginalHumanHomeworldAccessibleViaWormhole = planet;

                        if (planet.PlanetNumber == CurrentTargetPlanetID)
                            pickBestHumanStrengthPlanet = planet;

                    } else {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                            tempLogging_ThreatFleetBuffer.Add("Rejecting excessive human-strength planet ");
                        }
                    }

                    if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                        tempLogging_ThreatFleetBuffer.Add(planet.Name).Add(", math breakdown:").Add(Environment.NewLine)
                            .Add("\t").Add("planet.HumanMilitaryStrengthSim:").Add(planet.LastHumanMilitaryStrengthSim.ReadableString).Add(Environment.NewLine)
                            .Add("\t").Add("humanStrengthMustBeThisHighToCountAsBlockingPlanet:").Add(humanStrengthMustBeThisHighToCountAsBlockingPlanet.ReadableString).Add(Environment.NewLine)
                            .Add("\t").Add("( ( planet.AttackingShipsStrengthSim + planet.ThreatShipsStrengthSim ) / 2 ):").Add(((planet.AttackingShipsStrengthSim + planet.LastThreatShipsStrengthSim) / 2).ReadableString).Add(Environment.NewLine)
                            .Add("\t").Add("humanStrengthMustBeThisLowToBeAttackable:").Add(threatCountsStrengthMustBeThisLowToBeAttackable.ReadableString).Add(Environment.NewLine);
                    }
                }
            }

            // Only used when no emergency or kept target exists. The order is: accepted planet
            // with a home command station, then the current target if it was accepted, then a
            // random accepted planet.
            if (planetThatNeedsEmergencyDefensiveDeployment == null) {
                if (priorityOverrideOriginalHumanHomeworldAccessibleViaWormhole != null) {
                    planetThatNeedsEmergencyDefensiveDeployment = priorityOverrideOriginalHumanHomeworldAccessibleViaWormhole;
                    if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                        tempLogging_ThreatFleetBuffer.Add("Priority override: targeting accessible human homeworld ").Add(planetThatNeedsEmergencyDefensiveDeployment.Name).Add(Environment.NewLine);
                    }
                } else if (pickBestHumanStrengthPlanet != null) {
                    planetThatNeedsEmergencyDefensiveDeployment = pickBestHumanStrengthPlanet;
                    if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                        tempLogging_ThreatFleetBuffer.Add("Current target planet is in accessible target list, so continuing to target ").Add(planetThatNeedsEmergencyDefensiveDeployment.Name).Add(Environment.NewLine);
                    }
                } else if (temp_ThreatFleetAcceptedTargets.Count > 0) {
                    //do a random one of the accepted planets
                    planetThatNeedsEmergencyDefensiveDeployment = temp_ThreatFleetAcceptedTargets[Game.Instance.GameRandomSim.Next(0, temp_ThreatFleetAcceptedTargets.Count)];
                    if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                        tempLogging_ThreatFleetBuffer.Add("Selecting random accessible target ").Add(planetThatNeedsEmergencyDefensiveDeployment.Name).Add(Environment.NewLine);
                    }
                }
            }

            temp_ThreatFleetTempPotentialTargets.Clear();
            temp_ThreatFleetAcceptedTargets.Clear();

            // With no accepted planet at all, a rally planet comes from EventAttackLogic. That
            // call is passed the current target and this log buffer, and a negative result means
            // none was found.
            if (planetThatNeedsEmergencyDefensiveDeployment == null) {
                int randomPlanet = EventAttackLogic.Instance.GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds( 3, Game.Instance.GameRandomSim, false, false, CurrentTargetPlanetID, false, true, true, tempLogging_ThreatFleetBuffer);
                if (randomPlanet >= 0) {
                    planetThatNeedsEmergencyDefensiveDeployment = Game.Instance.planets[randomPlanet];
                    if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                        tempLogging_ThreatFleetBuffer.Add("No accessible eligible targets, so rallying in AI space on planet ").Add(planetThatNeedsEmergencyDefensiveDeployment.Name).Add(Environment.NewLine);
                    }
                } else {
                    if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                        tempLogging_ThreatFleetBuffer.Add("No accessible eligible targets, and no AI planet to rally on.  What did you DO?!").Add(Environment.NewLine);
                    }
                }
            }

            // No planet clears all three fields. A new planet records the current second, limits
            // speed to the slowest threat-fleet ship anywhere, and rechecks every collected unit
            // against it. The same planet only updates the limit, from the off-target minimum or
            // the 0 set above.
            int newTarget = planetThatNeedsEmergencyDefensiveDeployment == null ? -1 : planetThatNeedsEmergencyDefensiveDeployment.PlanetNumber;
            if (newTarget == -1) {
                CurrentTargetPlanetID = -1;
                GameSecondCurrentTargetPlanetIDWasSet = -1;
                CurrentThreatFleetSpeedLimit = -1;
            } else if (newTarget != CurrentTargetPlanetID) {
                CurrentTargetPlanetID = newTarget;
                GameSecondCurrentTargetPlanetIDWasSet = Game.Instance.GameSecond;
                CurrentThreatFleetSpeedLimit = lowestSpeedAnywhere;
                for (int i = 0; i < temp_ThreatFleetUnits.Count; i++) {
                    ForegroundObject fgObj = temp_ThreatFleetUnits[i];
                    CheckForClearingWormholeAndWaitCommands(fgObj);
                }
            } else {
                CurrentThreatFleetSpeedLimit = lowestSpeedAnywhereOnTarget;
            }

            // The whole pass log is written to the info file in one call, and only when advanced
            // logging is on.
            if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                Configuration.WriteToInfoFile("LogicLog_AIMechanic_ThreatFleet.txt", "Doing Threat Fleet Logic regular check; Game Time: " +
                                                            Configuration.ToTimespanString(Game.Instance.GameSecond) +
                                                            Environment.NewLine + tempLogging_ThreatFleetBuffer.ToString());
            }
        }
    }

    /// <summary>
    /// Keeps threat-fleet units pointed at CurrentTargetPlanetID. Units with no wormhole command
    /// that names a planet are left untouched. The wormhole target used is the last such command in
    /// the list, and only the first command in the list counts as current.
    /// </summary>
    private void CheckForClearingWormholeAndWaitCommands(ForegroundObject fgObj) {
        bool logging = AILoop.Debug_LogAILogicConcerningUnitID == fgObj.FGObjectNumber;

        bool haveWormholeCommand = false;
        bool isCurrentCommandWormhole = false;
        int wormholeTargetPlanetID = -1;
        if ( fgObj.CurrentCommands != null ) {
            for ( int i = 0; i < fgObj.CurrentCommands.Count; i++ ) {
                UnitCommand uc = fgObj.CurrentCommands[i];
                if (uc.Type != UnitCommandType.Wormhole) continue;
                if (uc.TargetPlanet == null) continue;
                haveWormholeCommand = true;
                wormholeTargetPlanetID = uc.TargetPlanet.PlanetNumber;
                if (i == 0) isCurrentCommandWormhole = true;
            }
        }

        if (!haveWormholeCommand) return;

        bool changedTargetPlanetToThisWormholeTarget =
            wormholeTargetPlanetID != -1 
            && wormholeTargetPlanetID == CurrentTargetPlanetID;

        // Unless the unit is already going through a wormhole toward the target, any focal-point
        // wait is dropped. An AI refresh is requested only when something actually changed.
        if ( !isCurrentCommandWormhole || !changedTargetPlanetToThisWormholeTarget ) {
            if (fgObj.IsWaitingAtFocalPoint || fgObj.FocalPoint != ZenmevelPoint.ZeroZeroInstance) {
                fgObj.IsWaitingAtFocalPoint = false;
                fgObj.FocalPoint = ZenmevelPoint.ZeroZeroInstance;
                fgObj.IsAIRefreshNeededNonSim = true;
            }
        }

        // Commands are only cleared for units on a planet: off-target units whose wormhole path
        // does not lead to the target, and on-target units whose first command is a wormhole out.
        if ( fgObj.CurrentPlanet != null ) {
            bool clearCommands = false;
            if ( fgObj.CurrentPlanet.PlanetNumber != CurrentTargetPlanetID && 
                 !changedTargetPlanetToThisWormholeTarget) {
                if (logging) {
                    Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("***ThreatFleetLogic.CheckForClearingWormholeAndWaitCommands() calling ClearCommands on FGObjectNumber because not on target planet and does not have wormhole path to target planet.")
                        .Add( fgObj.FGObjectNumber).Add(Environment.NewLine);
                }
                clearCommands = true;
            } else if ( fgObj.CurrentPlanet.PlanetNumber == CurrentTargetPlanetID && isCurrentCommandWormhole ) {
                //clear this off to make sure we stay around and defend
                if (logging) {
                    Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("***ThreatFleetLogic.CheckForClearingWormholeAndWaitCommands() calling ClearCommands on FGObjectNumber because on target planet and has wormhole path to somewhere else.")
                        .Add(fgObj.FGObjectNumber).Add(Environment.NewLine);
                }
                clearCommands = true;
            }

            if (clearCommands) {
                fgObj.ClearCommands(true, false, false, true);
                // The destination is marked as not player-set together with the command clear.
                fgObj.IsDestinationSetByPlayer = false;
            }
        }
    }

    /// <summary>
    /// Contributes no alerts; the list passed in is left unchanged.
    /// </summary>
    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList) {
    }

    /// <summary>
    /// Units that coordinate others, are coordinated, or are in a galaxy-wide chase are left alone.
    /// A unit sitting on a planet missing from the last search's reachable list only gets its
    /// free-threat time stamped. Every other unit, including one with no current planet, has its
    /// orders and focal point cleared and becomes a ThreatFleet member. Before the first pass the
    /// list is empty, so every unit on a planet takes the free-threat path.
    /// </summary>
    public void EnlistUnit( ForegroundObject Unit) {
        if (Unit.CoordinatingShip != null) return;
        if (Unit.CoordinatedShips != null && Unit.CoordinatedShips.Count > 0) return;
        if (Unit.TargetOfGalaxyWideChase != null) return;

        if (Unit.CurrentPlanet != null &&
            !PlanetIDsThatCanBeReachedFromAnAIHW.Contains(Unit.CurrentPlanet.PlanetNumber)
            ) {
            Unit.BeenFreeThreatSinceGameSecond = Game.Instance.GameSecond;
        } else {
            Unit.ClearCommands(true, false, false, true);
            Unit.IsDestinationSetByPlayer = false;
            Unit.IsWaitingAtFocalPoint = false;
            Unit.FocalPoint = ZenmevelPoint.ZeroZeroInstance;
            Unit.IsAIRefreshNeededNonSim = true;
            Unit.AIBehaviorType = AIBehaviorType.ThreatFleet;
        }
    }
}
