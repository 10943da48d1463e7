/*
 * Rebuilds the local player's in-game objectives list from a full pass over the current game
 * state. The work happens in two phases. First, the structures tracked by AI-type players, the
 * core guard post list and every planet are sorted into many local lists and counters. Most kinds
 * of target are split into those on a planet the humans have knowledge of and those they do not.
 * Then a long section-building pass turns those lists into localized objective lines, most
 * categories ending with a green completion line when nothing was added. The order of the section
 * begin and end calls sets the nesting of headings the player sees.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    #region RefreshObjectivesContent
    /// <summary>
    /// Every BeginNewObjectivesSection call here is matched by one EndCurrentObjectivesSection
    /// call. Objective_DestroyAICoreShieldNetwork and Objective_DestroyAIHomeCommandStations open
    /// inside Objective_PrimaryObjectives, and every later category opens inside
    /// Objective_SecondaryGoals. Objective_BuildUpForces wraps the territory, research, enemy
    /// technology, production and alien technology categories. Adding or moving a category means
    /// placing both calls so this nesting stays balanced.
    /// </summary>
    private void RefreshObjectivesContent()
        {
            // The list is emptied before anything else, so each refresh starts from nothing. When
            // the tutorial check below fails, the method ends here and the objectives list stays
            // empty.
            this.objectivesTextlineSet.ClearItems();
            // Objectives are built when no tutorial is running, or when the tutorial's number is
            // Intermediate or later in the TutorialType ordering. Earlier tutorials get an empty
            // list.
            if (Game.Instance.CurrentTutorial == null || Game.Instance.CurrentTutorial.InternalTutorialNumber >= TutorialType.Intermediate)
            {
                // The planet loop fills these two from scouted planets whose PlayerHomePlanet is 8
                // or 9. If either stays null, the primary section shows a find objective instead
                // of a destroy objective for that station.
                Planet homeAI = null;
                Planet secondaryAI = null;

                // Counts known, non-destroyed planets never scouted under fog of war. It is shown
                // as the Objective_ScoutUnscoutedPlanets count and also feeds areScoutedBroadly.
                int unscoutedPlanetCount = 0;
                // Counts wormholes on scouted planets whose far endpoint is not yet known to
                // humans. It is only counted when unscouted wormhole links are hidden by the game
                // options.
                int numberOfPotentiallyUnseenWormholes = 0;

                // This becomes true only when both counters above end at zero. It gates the "scout
                // for more" hints shown when a category would otherwise be empty.
                bool areScoutedBroadly = false;

                // Planets queued for the colonize and research lines. haveEnemyPlanets is used
                // only to decide whether Objective_TakeMoreTerritory appears when both lists are
                // empty.
                List<Planet> shouldTryToResearch = new List<Planet>();
                List<Planet> shouldTryToColonize = new List<Planet>();
                bool haveEnemyPlanets = false;

                // Holds the research stations that have a known location.
                // totalAdvancedResearchStations counts every one across AI-type players, known or
                // not, so the two can be compared for the Objective_FindARS line.
                List<ForegroundObject> advancedResearchStations = new List<ForegroundObject>();
                int totalAdvancedResearchStations = 0;

                List<ForegroundObject> designBackupServers = new List<ForegroundObject>();
                List<ForegroundObject> spireArchives = new List<ForegroundObject>();

                bool haveAdvancedFactories = false;
                // In each "Working"/"Unknown" pair, the first list holds units whose planet passes
                // the knowledge test and the second holds the rest. Both lists of a pair go to the
                // same find-versus-capture helper call later.
                List<ForegroundObject> advancedFactoriesWorking = new List<ForegroundObject>();
                List<ForegroundObject> advancedFactoriesUnknown = new List<ForegroundObject>();

                bool haveAdvancedStarshipConstructor = false;
                List<ForegroundObject> advancedStarshipConstructorsWorking = new List<ForegroundObject>();
                List<ForegroundObject> advancedStarshipConstructorsUnknown = new List<ForegroundObject>();

                // Holds known AI-owned fabricators whose type the local player does not already
                // own.
                List<ForegroundObject> fabricatorsOther = new List<ForegroundObject>();

                List<ForegroundObject> brokenGolems = new List<ForegroundObject>();
                List<ForegroundObject> reserveCaches = new List<ForegroundObject>();
                List<ForegroundObject> zenithGenerators = new List<ForegroundObject>();
                List<ForegroundObject> distributionNodes = new List<ForegroundObject>();

                List<ForegroundObject> enemyBrokenNomadBeaconsUnknown = new List<ForegroundObject>();
                List<ForegroundObject> enemyBrokenNomadBeaconsWorking = new List<ForegroundObject>();
                List<ForegroundObject> nomadBeaconsBroken = new List<ForegroundObject>();
                List<ForegroundObject> nomadBeaconsWorking = new List<ForegroundObject>();

                List<ForegroundObject> exodianBladesBroken = new List<ForegroundObject>();
                List<ForegroundObject> exodianBladesWorking = new List<ForegroundObject>();

                List<ForegroundObject> dataCenter = new List<ForegroundObject>();

                // Counts every AI co-processor, including those on unknown planets. aiCoprocessor
                // holds only the known ones, and the two are compared when choosing between a find
                // line and per-planet destroy lines.
                int aiCoProcessorCount = 0;
                List<ForegroundObject> aiCoprocessor = new List<ForegroundObject>();

                List<ForegroundObject> superTerminals = new List<ForegroundObject>();

                // Set when any data center, AI co-processor or super terminal sits where the
                // knowledge test fails. It enables Objective_ScoutForPointsOfVulnerability in the
                // disruption category.
                bool haveUnknownPointsOfVulnerability = false;

                List<ForegroundObject> superHybridsWorking = new List<ForegroundObject>();
                List<ForegroundObject> superHybridsUnknown = new List<ForegroundObject>();

                List<ForegroundObject> dysonAntagonizersWorking = new List<ForegroundObject>();
                List<ForegroundObject> dysonAntagonizersUnknown = new List<ForegroundObject>();

                List<ForegroundObject> dysonConvertersWorking = new List<ForegroundObject>();
                List<ForegroundObject> dysonConvertersUnknown = new List<ForegroundObject>();

                List<ForegroundObject> direGuardianLairs = new List<ForegroundObject>();

                List<ForegroundObject> captiveSettlements = new List<ForegroundObject>();

                List<ForegroundObject> spireCivilianLeadersWorking = new List<ForegroundObject>();
                List<ForegroundObject> spireCivilianLeadersUnknown = new List<ForegroundObject>();

                // Every Dyson sphere on a planet with an orbital command station lands in exactly
                // one of these three lists. Which one depends on knowledge of the planet and on
                // the station's player number.
                List<ForegroundObject> dysonSpheresEnemyHeld = new List<ForegroundObject>();
                List<ForegroundObject> dysonSpheresOurs = new List<ForegroundObject>();
                List<ForegroundObject> dysonSpheresUnknown = new List<ForegroundObject>();

                // Survey markers are split by whether they appear in
                // SurveyableObjectsSurveyedThisGameSecond. The two predicates are complementary,
                // so each marker lands in exactly one of these two lists.
                List<ForegroundObject> surveyMarkersUnscanned = new List<ForegroundObject>();
                List<ForegroundObject> surveyMarkersScanned = new List<ForegroundObject>();
                List<ForegroundObject> spireObjectsToRescue = new List<ForegroundObject>();
                List<ForegroundObject> spireFirstShards = new List<ForegroundObject>();
                List<ForegroundObject> spireRefugeeShips = new List<ForegroundObject>();
                List<ForegroundObject> spireCityShards = new List<ForegroundObject>();
                List<ForegroundObject> spireCoreShards = new List<ForegroundObject>();
                List<ForegroundObject> spireColonyShips = new List<ForegroundObject>();
                List<ForegroundObject> spireCitiesNeedingHabCenter = new List<ForegroundObject>();
                List<ForegroundObject> spireCitiesWithBlockedWarpGrid = new List<ForegroundObject>();
                List<ForegroundObject> spireCitiesDeveloped = new List<ForegroundObject>();
                List<ForegroundObject> spireGalacticCapitols = new List<ForegroundObject>();
                List<ForegroundObject> spireTransceiversToComplete = new List<ForegroundObject>();
                List<ForegroundObject> spireTransceivers = new List<ForegroundObject>();

                List<ForegroundObject> showdownDevicesWorking = new List<ForegroundObject>();
                List<ForegroundObject> showdownDevicesUnknown = new List<ForegroundObject>();

                // Every entry of LastAIProtectingCoreAIGuardPostsSim is added to coreGuardPosts
                // regardless of knowledge. A non-zero count shows the core shield section and
                // blocks the destroy-home-station lines.
                List<ForegroundObject> coreGuardPosts = new List<ForegroundObject>();
                List<ForegroundObject> coreGuardPostsWorking = new List<ForegroundObject>();
                
                // Each shield group A to E has a list of all its generators and a list of the
                // generators with known locations. The pair is passed together to
                // AddDestroyOrFindObjectivesIfApplicable.
                List<ForegroundObject> coreShieldsA = new List<ForegroundObject>();
                List<ForegroundObject> coreShieldsWorkingA = new List<ForegroundObject>();
                
                List<ForegroundObject> coreShieldsB = new List<ForegroundObject>();
                List<ForegroundObject> coreShieldsWorkingB = new List<ForegroundObject>();
                
                List<ForegroundObject> coreShieldsC = new List<ForegroundObject>();
                List<ForegroundObject> coreShieldsWorkingC = new List<ForegroundObject>();
                
                List<ForegroundObject> coreShieldsD = new List<ForegroundObject>();
                List<ForegroundObject> coreShieldsWorkingD = new List<ForegroundObject>();
                
                List<ForegroundObject> coreShieldsE = new List<ForegroundObject>();
                List<ForegroundObject> coreShieldsWorkingE = new List<ForegroundObject>();

                // Each planet with a subroutine facility owned by player number 8 or higher goes
                // into exactly one of these three lists. The choice depends on knowledge of the
                // planet and on whether an avatar spawner is still present.
                List<Planet> subroutineFacilitiesWithUnspawnedAvatar = new List<Planet>();
                List<Planet> subroutineFacilitiesWithSpawnedAvatar = new List<Planet>();
                List<Planet> subroutineFacilitiesUnknownIfAvatarSpawned = new List<Planet>();

                // Filled from offroad planets only. The first list holds scenarios not yet
                // selected, and the second holds scenarios selected but not yet finished either
                // way.
                List<Planet> nebulae_possibleNebulaToExplore = new List<Planet>();
                List<Planet> nebulae_alreadyExplored_hasAssociatedActiveSpire = new List<Planet>();

                // All ownership and knowledge checks below are made from the point of view of the
                // player whose UI this process is showing.
                Player local = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                // When the local player already has any advanced factory, the factory find/capture
                // pair is skipped entirely in the production category.
                haveAdvancedFactories = local.AdvancedFactories.Count > 0;

                List<ForegroundObjectType> typesOfFabricatorsOwned = new List<ForegroundObjectType>(); //the knowledge from these can be assumed to be the same for all of our fabricators
                // The Contains check keeps each fabricator type in the list at most once, however
                // many fabricators of that type the local player owns.
                foreach (ForegroundObject fg in local.Fabricators)
                {
                    if (!typesOfFabricatorsOwned.Contains(fg.UnitData.Immutable.Type))
                        typesOfFabricatorsOwned.Add(fg.UnitData.Immutable.Type);
                }

                // Only players whose Type is AI contribute here. Each list and counter below
                // accumulates across all such players, so two AI players' data centers end up in
                // one shared list.
                foreach (Player player in Game.Instance.players)
                {
                    if (player.Type != PlayerType.AI)
                        continue;

                    #region Set Up Arrays of Unit Types by Knowledge
                    foreach (ForegroundObject unit in player.AdvancedResearchStations)
                    {
                        totalAdvancedResearchStations++;
                        // A unit's location is its current planet, with its cold storage planet as
                        // the fallback. A unit with neither fails the knowledge test, because the
                        // test requires a non-null planet.
                        Planet p = unit.CurrentPlanet != null ? unit.CurrentPlanet : unit.ColdStoragePlanet;
                        // This is the knowledge test repeated for each kind of unit below. The
                        // planet must be non-null and known to humans, and either fog of war is
                        // off or the planet has been scouted at least once. With fog off, a known
                        // planet passes even if LastScoutedGameSecond is zero.
                        if (p != null && p.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || p.LastScoutedGameSecond > 0))
                            advancedResearchStations.Add(unit);
                    }

                    foreach (ForegroundObject unit in player.AdvancedFactories)
                    {
                        Planet p = unit.CurrentPlanet != null ? unit.CurrentPlanet : unit.ColdStoragePlanet;

                        if (p != null && p.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || p.LastScoutedGameSecond > 0))
                            advancedFactoriesWorking.Add(unit);
                        else
                            advancedFactoriesUnknown.Add(unit);
                    }

                    // A known AI fabricator is listed only when its type is missing from
                    // typesOfFabricatorsOwned. AI fabricators on unknown planets are dropped
                    // without being counted anywhere.
                    foreach (ForegroundObject unit in player.Fabricators)
                    {
                        Planet p = unit.CurrentPlanet != null ? unit.CurrentPlanet : unit.ColdStoragePlanet;
                        if (p != null && p.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || p.LastScoutedGameSecond > 0))
                        {
                            if (!typesOfFabricatorsOwned.Contains(unit.UnitData.Immutable.Type))
                                fabricatorsOther.Add(unit);
                            //else we'll already be handling this fabricator in our normal pile, since it's producing something we care about
                        }
                    }

                    foreach (ForegroundObject unit in player.BrokenGolems)
                    {
                        Planet p = unit.CurrentPlanet != null ? unit.CurrentPlanet : unit.ColdStoragePlanet;

                        // Golems tied to the DestroyerOfWorlds expansion are skipped before the
                        // knowledge test. They never appear in brokenGolems even when their planet
                        // is known.
                        if (unit.UnitData.Immutable.AssociatedExpansion == Expansion.DestroyerOfWorlds)
                            continue;

                        if (p != null && p.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || p.LastScoutedGameSecond > 0))
                            brokenGolems.Add(unit);
                    }

                    foreach (ForegroundObject unit in player.ReserveCaches)
                    {
                        Planet p = unit.CurrentPlanet != null ? unit.CurrentPlanet : unit.ColdStoragePlanet;
                        if (p != null && p.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || p.LastScoutedGameSecond > 0))
                            reserveCaches.Add(unit);
                    }

                    foreach (ForegroundObject unit in player.DistributionNodes)
                    {
                        Planet p = unit.CurrentPlanet != null ? unit.CurrentPlanet : unit.ColdStoragePlanet;
                        if (p != null && p.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || p.LastScoutedGameSecond > 0))
                            distributionNodes.Add(unit);
                    }

                    foreach (ForegroundObject unit in player.DataCenters)
                    {
                        Planet p = unit.CurrentPlanet != null ? unit.CurrentPlanet : unit.ColdStoragePlanet;
                        // A data center that fails the knowledge test is not listed. Instead it
                        // flags an unknown point of vulnerability, and the AI co-processor and
                        // super terminal loops below do the same.
                        if (p != null && p.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || p.LastScoutedGameSecond > 0))
                            dataCenter.Add(unit);
                        else
                            haveUnknownPointsOfVulnerability = true;
                    }

                    foreach (ForegroundObject unit in player.AICoProcessors)
                    {
                        // The counter is incremented before the knowledge test, so it includes
                        // co-processors that will not be listed. Example: three co-processors with
                        // one on a scouted planet gives a count of 3 and a list of 1.
                        aiCoProcessorCount++;

                        Planet p = unit.CurrentPlanet != null ? unit.CurrentPlanet : unit.ColdStoragePlanet;
                        if (p != null && p.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || p.LastScoutedGameSecond > 0))
                            aiCoprocessor.Add(unit);
                        else
                            haveUnknownPointsOfVulnerability = true;
                    }

                    foreach (ForegroundObject unit in player.AISuperTerminals)
                    {
                        Planet p = unit.CurrentPlanet != null ? unit.CurrentPlanet : unit.ColdStoragePlanet;
                        if (p != null && p.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || p.LastScoutedGameSecond > 0))
                            superTerminals.Add(unit);
                        else
                            haveUnknownPointsOfVulnerability = true;
                    }

                    // Captive settlements are collected only when known, with no unknown list.
                    // Later they only decide, together with distribution nodes, whether the
                    // economic facilities section opens.
                    foreach (ForegroundObject unit in player.CaptiveSettlements)
                    {
                        Planet p = unit.CurrentPlanet != null ? unit.CurrentPlanet : unit.ColdStoragePlanet;
                        if (p != null && p.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || p.LastScoutedGameSecond > 0))
                            captiveSettlements.Add(unit);
                    }
                    #endregion
                }

                // The knowledge test here matches the per-player one, but every guard post is
                // still recorded in coreGuardPosts. Only the "Working" lists depend on knowledge.
                for (int i = 0; i < Game.Instance.LastAIProtectingCoreAIGuardPostsSim.Count; i++)
                {
                    ForegroundObject unit = Game.Instance.LastAIProtectingCoreAIGuardPostsSim[i];
                    Planet p = unit.CurrentPlanet != null ? unit.CurrentPlanet : unit.ColdStoragePlanet;
                    bool haveKnowledge = p != null && p.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || p.LastScoutedGameSecond > 0);
                    coreGuardPosts.Add(unit);
                    if (haveKnowledge)
                        coreGuardPostsWorking.Add(unit);
                    // The switch sorts each guard post into shield groups A to E by its unit type.
                    // Any other type stays only in coreGuardPosts and still counts toward blocking
                    // the home station objectives.
                    switch (unit.UnitData.Immutable.Type)
                    {
                        case ForegroundObjectType.CoreShieldGeneratorGroupAPrime:
                            coreShieldsA.Add(unit);
                            if(haveKnowledge)
                                coreShieldsWorkingA.Add(unit);
                            break;
                        case ForegroundObjectType.CoreShieldGeneratorGroupBSecondary:
                            coreShieldsB.Add(unit);
                            if (haveKnowledge)
                                coreShieldsWorkingB.Add(unit);
                            break;
                        case ForegroundObjectType.CoreShieldGeneratorGroupCSecondary:
                            coreShieldsC.Add(unit);
                            if (haveKnowledge)
                                coreShieldsWorkingC.Add(unit);
                            break;
                        case ForegroundObjectType.CoreShieldGeneratorGroupDSecondary:
                            coreShieldsD.Add(unit);
                            if (haveKnowledge)
                                coreShieldsWorkingD.Add(unit);
                            break;
                        case ForegroundObjectType.CoreShieldGeneratorGroupESecondary:
                            coreShieldsE.Add(unit);
                            if (haveKnowledge)
                                coreShieldsWorkingE.Add(unit);
                            break;
                    }
                }

                #region Set Up Planet-Level Stuff
                foreach ( Planet p in Game.Instance.planets )
                {
                    // Obstacle planets are skipped entirely. They contribute no units, are never
                    // colonize or research targets, and are never counted as unscouted.
                    if (p.IsObstacle)
                        continue;

                    // An offroad planet only feeds the nebula lists and then stops with continue.
                    // Its ships, ownership and scouting state are never looked at. A planet with
                    // no containing scenario, or whose scenario is already completed either way,
                    // is not listed at all.
                    if (p.IsOffroad)
                    {
                        OffroadScenario scenario = OffroadScenarioLogic.Instance.GetScenarioContainingPlanet(p);
                        if (scenario == null)
                            continue;
                        if (scenario.TypeData.Type == OffroadScenarioType.ScenarioNotYetSelected)
                            nebulae_possibleNebulaToExplore.Add(p);
                        else if (!scenario.GetHasBeenCompletedSuccessfully() &&
                                 !scenario.GetHasBeenCompletedUnsuccessfully())
                            nebulae_alreadyExplored_hasAssociatedActiveSpire.Add(p);
                        continue;
                    }

                    #region Set up known-plus-recently-lost vars
                    // This planet-level knowledge test differs from the per-unit one because it
                    // does not require KnownToHumans. A planet scouted at least once, or any
                    // planet when fog is off, counts as known here.
                    bool haveKnowledge = p.LastScoutedGameSecond > 0 || Game.Instance.Options.FowType == FogOfWarType.None;
                    // This test is true only when the planet was scouted within the last five game
                    // seconds. Example: at GameSecond 100, a planet scouted at 96 passes because
                    // 96 > 95, but one scouted at 95 does not. Only the super hybrid split uses
                    // it.
                    bool haveSuperCurrentKnowledge = p.LastScoutedGameSecond > (Game.Instance.GameSecond - 5) || Game.Instance.Options.FowType == FogOfWarType.None;
                    #endregion

                    #region If we have knowledge
                    // The kinds below are gathered only from known planets and have no unknown
                    // list. Design backup servers, zenith generators and spire archives must have
                    // player number 8 or higher. Nomad beacons and Exodian blades must have a
                    // player number below 8.
                    if (haveKnowledge)
                    {
                        p.AddMatchingShipsToList(designBackupServers, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.AIDesignBackupServer)
                                return false;
                            if (unit.UnitData.PlayerNumber < 8)
                                return false;
                            return true;
                        });
                        p.AddMatchingShipsToList(zenithGenerators, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.ZenithPowerGenerator)
                                return false;
                            if (unit.UnitData.PlayerNumber < 8)
                                return false;
                            return true;
                        });
                        p.AddMatchingShipsToList(spireArchives, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.SpireArchive)
                                return false;
                            if (unit.UnitData.PlayerNumber < 8)
                                return false;
                            return true;
                        });
                        p.AddMatchingShipsToList(nomadBeaconsBroken, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.NomadBeaconBroken)
                                return false;
                            if (unit.UnitData.PlayerNumber >= 8)
                                return false;
                            return true;
                        });
                        p.AddMatchingShipsToList(nomadBeaconsWorking, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.NomadBeacon)
                                return false;
                            if (unit.UnitData.PlayerNumber >= 8)
                                return false;
                            return true;
                        });
                        p.AddMatchingShipsToList(exodianBladesBroken, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.ExodianBladeBroken)
                                return false;
                            if (unit.UnitData.PlayerNumber >= 8)
                                return false;
                            return true;
                        });
                        p.AddMatchingShipsToList(exodianBladesWorking, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.ExodianBlade)
                                return false;
                            if (unit.UnitData.PlayerNumber >= 8)
                                return false;
                            return true;
                        });
                    }
                    #endregion

                    #region Known or unknown
                    // The ternary picks the target list once per planet, so every matching
                    // constructor on a known planet goes to the working list and every one
                    // elsewhere goes to the unknown list. The same pattern is used for the
                    // beacons, antagonizers, converters, civilian leaders and showdown devices
                    // below.
                    p.AddMatchingShipsToList(haveKnowledge ? advancedStarshipConstructorsWorking : advancedStarshipConstructorsUnknown, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.AdvancedStarshipConstructor)
                            return false;
                        if (unit.UnitData.PlayerNumber < 8)
                            return false;
                        return true;
                    });
                    // These are broken nomad beacons with player number 8 or higher. Ones below 8
                    // were gathered separately into nomadBeaconsBroken above, so each broken
                    // beacon ends up in only one of the two groups.
                    p.AddMatchingShipsToList(haveKnowledge ? enemyBrokenNomadBeaconsWorking : enemyBrokenNomadBeaconsUnknown, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.NomadBeaconBroken)
                            return false;
                        if (unit.UnitData.PlayerNumber < 8)
                            return false;
                        return true;
                    });
                    // This check ignores knowledge and looks at every non-obstacle, non-offroad
                    // planet. Finding any advanced starship constructor with a player number below
                    // 8 suppresses the constructor find/capture objectives later.
                    if (p.GetHasAnyShipsMatching(delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.AdvancedStarshipConstructor)
                            return false;
                        if (unit.UnitData.PlayerNumber >= 8)
                            return false;
                        return true;
                    }))
                        haveAdvancedStarshipConstructor = true;
                    // Super hybrids use the five-second test, so a hybrid last seen longer ago is
                    // reported under the find objective rather than the kill objective.
                    p.AddMatchingShipsToList(haveSuperCurrentKnowledge ? superHybridsWorking : superHybridsUnknown, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.SuperHybridInvestigator)
                            return false;
                        if (unit.UnitData.PlayerNumber < 8)
                            return false;
                        return true;
                    });
                    p.AddMatchingShipsToList(haveKnowledge ? dysonAntagonizersWorking : dysonAntagonizersUnknown, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.DysonAntagonizer)
                            return false;
                        if (unit.UnitData.PlayerNumber < 8)
                            return false;
                        return true;
                    });
                    p.AddMatchingShipsToList(haveKnowledge ? dysonConvertersWorking : dysonConvertersUnknown, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.DysonConverter)
                            return false;
                        if (unit.UnitData.PlayerNumber < 8)
                            return false;
                        return true;
                    });
                    // Dire guardian lairs are collected only on planets flagged
                    // IsLikelyToReinforce, and knowledge of the planet is not checked.
                    if(p.IsLikelyToReinforce)
                    {
                        p.AddMatchingShipsToList(direGuardianLairs, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.DireGuardianLair)
                                return false;
                            if (unit.UnitData.PlayerNumber < 8)
                                return false;
                            return true;
                        });
                    }
                    // Civilian leader outposts are searched for only when the planet's command
                    // station has player number 8 or higher. On other planets such outposts are
                    // never listed.
                    if (p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.PlayerNumber >= 8)
                        p.AddMatchingShipsToList(haveKnowledge ? spireCivilianLeadersWorking : spireCivilianLeadersUnknown, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.SpireCivilianLeaderOutpost)
                                return false;
                            if (unit.UnitData.PlayerNumber < 8)
                                return false;
                            return true;
                        });

                    // The nested ternary chooses the list. If the planet is not known, the sphere
                    // goes to dysonSpheresUnknown. If it is known and the station's player number
                    // is below 8, it goes to dysonSpheresOurs, otherwise to dysonSpheresEnemyHeld.
                    // The sphere's own owner is not checked.
                    if(p.OrbitalCommandStation != null)
                        p.AddMatchingShipsToList(haveKnowledge ? (p.OrbitalCommandStation.UnitData.PlayerNumber < 8) ? dysonSpheresOurs : dysonSpheresEnemyHeld : dysonSpheresUnknown, delegate (ForegroundObject unit){
 	                    if (unit.UnitData.Immutable.Type != ForegroundObjectType.DysonSphereGolem)
                             return false;
                        return true;
                    });


                    p.AddMatchingShipsToList(surveyMarkersUnscanned, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.ShipType != ShipType.SurveyMarker)
                            return false;
                        if (SpecialLogic_FallenSpire.Instance.SurveyableObjectsSurveyedThisGameSecond.Contains(unit))
                            return false;
                        return true;
                    }); 
                    p.AddMatchingShipsToList(surveyMarkersScanned, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.ShipType != ShipType.SurveyMarker)
                            return false;
                        if (!SpecialLogic_FallenSpire.Instance.SurveyableObjectsSurveyedThisGameSecond.Contains(unit))
                            return false;
                        return true;
                    });

                    // A planet without a command station, or whose station is not
                    // OrbitalCommandStationHome, contributes shards and refugee ships (by
                    // ShipType) to the rescue list. A home-station planet instead sorts specific
                    // Fallen Spire unit types into the first shard, refugee ship, city shard and
                    // core shard lists.
                    if (p.OrbitalCommandStation == null || p.OrbitalCommandStation.UnitData.Immutable.Type != ForegroundObjectType.OrbitalCommandStationHome)
                    {
                        p.AddMatchingShipsToList(spireObjectsToRescue, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.ShipType != ShipType.Shard && unit.UnitData.Immutable.ShipType != ShipType.RefugeeShip)
                                return false;
                            return true;
                        });
                    }
                    else
                    {
                        p.AddMatchingShipsToList(spireFirstShards, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_FirstShard)
                                return false;
                            return true;
                        });
                        p.AddMatchingShipsToList(spireRefugeeShips, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_RefugeeShip)
                                return false;
                            return true;
                        });
                        p.AddMatchingShipsToList(spireCityShards, delegate(ForegroundObject unit)
                        {
                            // The five city shard types fall through to break and return true, and
                            // every other type returns false.
                            switch (unit.UnitData.Immutable.Type)
                            {
                                case ForegroundObjectType.FallenSpire_FirstCityShard:
                                case ForegroundObjectType.FallenSpire_SecondCityShard:
                                case ForegroundObjectType.FallenSpire_ThirdCityShard:
                                case ForegroundObjectType.FallenSpire_FourthCityShard:
                                case ForegroundObjectType.FallenSpire_FifthCityShard:
                                    break;
                                default:
                                    return false;
                            }
                            return true;
                        });
                        p.AddMatchingShipsToList(spireCoreShards, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_CoreShard)
                                return false;
                            return true;
                        });
                    }
                    p.AddMatchingShipsToList(spireColonyShips, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireColonyShip)
                            return false;
                        return true;
                    });
                    // GetCityGrowthBlockingFlags writes the warp grid flag to its first out
                    // parameter and the other flag to its second. This list keeps city hubs whose
                    // icBlocked flag is false. The next list keeps hubs whose warp grid flag is
                    // true, so one hub can appear in both.
                    p.AddMatchingShipsToList(spireCitiesNeedingHabCenter, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireCityHub)
                            return false;
                        bool icBlocked, wgBlocked;
                        SpecialLogic_FallenSpire.Instance.GetCityGrowthBlockingFlags(unit, out wgBlocked, out icBlocked);
                        if (icBlocked)
                            return false;
                        return true;
                    });
                    p.AddMatchingShipsToList(spireCitiesWithBlockedWarpGrid, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireCityHub)
                            return false;
                        bool icBlocked, wgBlocked;
                        SpecialLogic_FallenSpire.Instance.GetCityGrowthBlockingFlags(unit, out wgBlocked, out icBlocked);
                        if (!wgBlocked)
                            return false;
                        return true;
                    });
                    // A city hub counts as developed only on a planet with DevelopmentLevel 2 or
                    // more and once it has finished self-building. Five such cities with no
                    // finished capitol produce the Objective_BuildGalacticCapitol line.
                    if (p.DevelopmentLevel >= 2)
                    {
                        p.AddMatchingShipsToList(spireCitiesDeveloped, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireCityHub)
                                return false;
                            if (unit.IsSelfBuilding)
                                return false;
                            return true;
                        });
                    }
                    // Capitols and transceivers still self-building are left out, so a capitol
                    // under construction does not suppress the build-capitol line.
                    p.AddMatchingShipsToList(spireGalacticCapitols, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireGalacticCapitol)
                            return false;
                        if (unit.IsSelfBuilding)
                            return false;
                        return true;
                    });
                    p.AddMatchingShipsToList(spireTransceivers, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireExoGalacticTransceiver)
                            return false;
                        if (unit.IsSelfBuilding)
                            return false;
                        return true;
                    });
                    // This predicate checks the device's own CurrentPlanet rather than p. A device
                    // whose current planet has no command station, or one with a player number
                    // below 8, is not listed.
                    p.AddMatchingShipsToList(haveKnowledge ? showdownDevicesWorking : showdownDevicesUnknown, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.ShowdownDevice)
                            return false;
                        if(unit.CurrentPlanet == null)
                            return false;
                        if(unit.CurrentPlanet.OrbitalCommandStation == null)
                            return false;
                        if(unit.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber < 8)
                            return false;
                        return true;
                    });

                    // The outer check needs a subroutine facility with player number 8 or higher.
                    // With knowledge, a remaining avatar spawner puts the planet in the unspawned
                    // list and its absence puts it in the spawned list. Without knowledge, the
                    // planet goes to the unknown list.
                    if ( p.GetHasAnyShipsMatching(delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.ShipType != ShipType.SubroutineFacility)
                            return false;
                        if (unit.UnitData.PlayerNumber < 8)
                            return false;
                        return true;
                    }))
                    {
                        if (haveKnowledge)
                        {
                            if (p.GetHasAnyShipsMatching(delegate(ForegroundObject unit)
                            {
                                if (unit.UnitData.Immutable.Type != ForegroundObjectType.SubroutineAvatarSpawner)
                                    return false;
                                if (unit.UnitData.PlayerNumber < 8)
                                    return false;
                                return true;
                            }))
                            {
                                subroutineFacilitiesWithUnspawnedAvatar.Add(p);
                            }
                            else
                                subroutineFacilitiesWithSpawnedAvatar.Add(p);
                        }
                        else
                        {
                            subroutineFacilitiesUnknownIfAvatarSpawned.Add(p);
                        }
                    }
                    #endregion

                    #region Always gotta have them (or not have them)
                    // Everything from here on applies only to planets known to humans and not
                    // destroyed. Unit lists above may still include units on planets that stop
                    // here.
                    if(!p.KnownToHumans() )
                        continue;
                    if ( p.IsDestroyed )
                        continue;
                    // An uncontrolled planet (controlling player below zero) is a colonize target.
                    // Because the check below puts it in the else branch, it can also become a
                    // research target. Example: ControllingPlayer -1 with 1000 knowledge lands in
                    // both lists.
                    if ( p.ControllingPlayer < 0)
                        shouldTryToColonize.Add(p);
                    // A planet controlled by player number 8 or higher only sets haveEnemyPlanets.
                    // Any other planet whose KnowledgeFromPlanets entry for the local player is
                    // below 3000 is added to the research list.
                    if ( p.ControllingPlayer >= 8 )
                        haveEnemyPlanets = true;
                    else if (local.KnowledgeFromPlanets[p.PlanetNumber] < 3000)
                        shouldTryToResearch.Add(p);
                    #endregion

                    #region If we have no recent knowledge
                    // Under fog of war, a planet never scouted only increments the unscouted
                    // count. Its wormholes and home-planet markers are not examined until it has
                    // been scouted.
                    if (p.LastScoutedGameSecond <= 0 && Game.Instance.Options.FowType != FogOfWarType.None)
                    {
                        unscoutedPlanetCount++;
                    }
                    else
                    {
                        // Wormholes are counted only when the game hides unscouted wormhole links.
                        // Each one whose endpoint is set but not known to humans adds one to the
                        // count.
                        if(!Game.Instance.Options.ShowsNonScoutedWormholeLinks)
                        {
                            foreach (OtherObject og in p.FgWormholes)
                            {
                                if (og.MobileData.WormholeData.WormholeEndpoint != null &&
                                    !og.MobileData.WormholeData.WormholeEndpoint.KnownToHumans())
                                    numberOfPotentiallyUnseenWormholes++;
                            }
                        }
                        // If more than one scouted planet has the same marker, the last one
                        // reached in Game.Instance.planets wins.
                        if (p.PlayerHomePlanet == 8)
                        {
                            homeAI = p;
                        }
                        if (p.PlayerHomePlanet == 9)
                        {
                            secondaryAI = p;
                        }
                    }
                    #endregion
                }

                #endregion
                // With fog of war off, unscoutedPlanetCount never increases, so this depends only
                // on the wormhole count.
                areScoutedBroadly = unscoutedPlanetCount == 0 && numberOfPotentiallyUnseenWormholes == 0;

                #region SET UP OBJECTIVES LIST
                // The working font and color are set before the first section begins.
                WorkingObjectiveFontType = FontType.MediumSmallerInfo;
                WorkingObjectiveColor = ColorMath.Yellow;

                this.BeginNewObjectivesSection("Objective_PrimaryObjectives");

                // In a defender campaign, the primary section holds only the survive line, and
                // only while the game is not over. The core shield and home station sections are
                // used only in the other branch.
                if (Game.Instance.Options.Campaign.IsDefender)
                {
                    if (!Game.Instance.IsGameOver)
                        this.AddObjectiveLineWithStandardTooltip("Objective_Survive");
                }
                else
                {
                    if (!Game.Instance.IsGameOver)
                        this.AddObjectiveLineWithStandardTooltip("Objective_Survive");
                    // The core shield sub-section appears only while at least one guard post is
                    // recorded. Each shield group passes its full list, its known list, and its
                    // destroy and find keys.
                    if (coreGuardPosts.Count > 0)
                    {
                        this.BeginNewObjectivesSection("Objective_DestroyAICoreShieldNetwork");

                        AddDestroyOrFindObjectivesIfApplicable(coreShieldsA, coreShieldsWorkingA, "Objective_DestroyCoreShieldGenerator_A", "Objective_FindCoreShieldGenerator_A");
                        AddDestroyOrFindObjectivesIfApplicable(coreShieldsB, coreShieldsWorkingB, "Objective_DestroyCoreShieldGenerator_B", "Objective_FindCoreShieldGenerator_B");
                        AddDestroyOrFindObjectivesIfApplicable(coreShieldsC, coreShieldsWorkingC, "Objective_DestroyCoreShieldGenerator_C", "Objective_FindCoreShieldGenerator_C");
                        AddDestroyOrFindObjectivesIfApplicable(coreShieldsD, coreShieldsWorkingD, "Objective_DestroyCoreShieldGenerator_D", "Objective_FindCoreShieldGenerator_D");
                        AddDestroyOrFindObjectivesIfApplicable(coreShieldsE, coreShieldsWorkingE, "Objective_DestroyCoreShieldGenerator_E", "Objective_FindCoreShieldGenerator_E");

                        this.EndCurrentObjectivesSection();
                    }

                    this.BeginNewObjectivesSection("Objective_DestroyAIHomeCommandStations");
                    // When the first home planet has not been scouted, a find line is shown. When
                    // it has, a line appears only if its command station is still an AI home
                    // command station. That line is a clickable destroy line when no guard posts
                    // remain, and a cannot-destroy line otherwise. The second home planet follows
                    // the same rules below.
                    if (homeAI == null)
                    {
                        this.AddObjectiveLine("Objective_FindFirstAIHomeCommandStation");
                        this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine("Objective_FindAIHomeCommandStation_Tooltip", "");
                    }
                    else
                    {
                        if (homeAI.OrbitalCommandStation != null && homeAI.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation)
                        {
                            if (coreGuardPosts.Count == 0)
                            {
                                this.AddObjectiveLine("Objective_DestroyFirstAIHomeCommandStation");
                                this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine("Objective_DestroyAIHomeCommandStation_Tooltip", "");
                                this.SetClickPlanetOfLastAddedObjectiveTextLine(homeAI.OrbitalCommandStation);
                            }
                            else
                            {
                                this.AddObjectiveLineWithStandardTooltip("Objective_CannotDestroyFirstAIHomeCommandStationUntilCoreShieldNetworkDisabled");
                            }
                        }
                    }
                    if (secondaryAI == null)
                    {
                        this.AddObjectiveLine("Objective_FindSecondAIHomeCommandStation");
                        this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine("Objective_FindAIHomeCommandStation_Tooltip", "");
                    }
                    else
                    {
                        if (secondaryAI.OrbitalCommandStation != null && secondaryAI.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation)
                        {
                            if (coreGuardPosts.Count == 0)
                            {
                                this.AddObjectiveLine("Objective_DestroySecondAIHomeCommandStation");
                                this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine("Objective_DestroyAIHomeCommandStation_Tooltip", "");
                                this.SetClickPlanetOfLastAddedObjectiveTextLine(secondaryAI.OrbitalCommandStation);
                            }
                            else
                            {
                                this.AddObjectiveLineWithStandardTooltip("Objective_CannotDestroySecondAIHomeCommandStationUntilCoreShieldNetworkDisabled");
                            }
                        }
                    }
                    this.EndCurrentObjectivesSection();
                }

                // When haveAddedObjective is false at this point, a green
                // Objective_CategoryComplete line is added before the primary section closes. The
                // same check closes most categories below.
                if (!haveAddedObjective) this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
                this.EndCurrentObjectivesSection();

                this.AddObjectiveSpacer();

                this.BeginNewObjectivesSection("Objective_SecondaryGoals");

                this.BeginNewObjectivesSection("Objective_Scouting");
                
                // Counts are appended in parentheses after the localized text. For example, 3
                // unseen wormholes yields " (3)".
                if (numberOfPotentiallyUnseenWormholes > 0)
                    this.AddObjectiveLineWithStandardTooltip("Objective_ScoutUnexploredWormholes", " (" + numberOfPotentiallyUnseenWormholes + ")");
                
                if (unscoutedPlanetCount > 0)
                    this.AddObjectiveLineWithStandardTooltip("Objective_ScoutUnscoutedPlanets", " (" + unscoutedPlanetCount + ")");

                if (!haveAddedObjective) this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
                this.EndCurrentObjectivesSection();

                this.BeginNewObjectivesSection("Objective_BuildUpForces");
    
                // The territory sub-section appears only when there is at least one colonize
                // target. Each line shows the planet name after a space and is clickable to that
                // planet.
                if (shouldTryToColonize.Count > 0)
                {
                    this.BeginNewObjectivesSection("Objective_ClaimTerritory");
                    foreach (Planet p in shouldTryToColonize)
                    {
                        this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_ColonizePlanet", " " + p.Name, p);
                    }
                    this.EndCurrentObjectivesSection();
                }

                this.BeginNewObjectivesSection("Objective_ResearchTechnolgy");

                foreach (Planet p in shouldTryToResearch)
                {
                    this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_GatherKnowledgeFromPlanet", " " + p.Name, p);
                }
                // Objective_TakeMoreTerritory appears only when nothing is left to research or
                // colonize but some planet is controlled by player number 8 or higher.
                if (shouldTryToResearch.Count == 0 && shouldTryToColonize.Count == 0 && haveEnemyPlanets)
                    this.AddObjectiveLineWithStandardTooltip("Objective_TakeMoreTerritory");

                if (!haveAddedObjective) this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);

                this.EndCurrentObjectivesSection();

                this.BeginNewObjectivesSection("Objective_CaptureEnemyTechnology");

                // Example: two research stations exist but none is on a known planet, so a single
                // find line is shown. When at least one is known, only the known ones get capture
                // lines.
                if (totalAdvancedResearchStations > 0 && advancedResearchStations.Count == 0)
                    this.AddObjectiveLineWithStandardTooltip("Objective_FindARS");

                foreach (ForegroundObject f in advancedResearchStations)
                {
                    Planet p = f.CurrentPlanet != null ? f.CurrentPlanet : f.ColdStoragePlanet;
                    if (p != null)
                        this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_CaptureARSOnPlanet", " " + p.Name, f);
                }

                Helper_DoStandardSingleObjectiveForEachFromUnitList(designBackupServers, "Objective_HackDesignBackupOnPlanet");

                if (!haveAddedObjective) this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
                this.EndCurrentObjectivesSection();

                this.BeginNewObjectivesSection("Objective_CaptureAdvancedProductionFacilities");
                // Each find/capture pair is passed the known list first, then the unknown list,
                // then the find key and then the capture key.
                if(!haveAdvancedFactories)
                    Helper_StandardUnknownAndKnownObjectivePair(advancedFactoriesWorking, advancedFactoriesUnknown, "Objective_FindAdvancedFactory", "Objective_CaptureAdvancedFactoryOnPlanet");
                if (!haveAdvancedStarshipConstructor)
                    Helper_StandardUnknownAndKnownObjectivePair(advancedStarshipConstructorsWorking, advancedStarshipConstructorsUnknown, "Objective_FindAdvancedStarshipConstructor", "Objective_CaptureAdvancedStarshipConstructorOnPlanet");
                Helper_DoStandardSingleObjectiveForEachFromUnitList(fabricatorsOther, "Objective_CaptureFabricatorOnPlanet");

                // The production scouting hint appears only when nothing was added and the galaxy
                // is not yet broadly scouted. The completion check that follows then sees that
                // line.
                if (!haveAddedObjective && !areScoutedBroadly)
                    this.AddObjectiveLineWithStandardTooltip("Objective_ScoutForProductionFacilities");
                if (!haveAddedObjective) this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
                this.EndCurrentObjectivesSection();
                
                this.BeginNewObjectivesSection("Objective_AcquireAlienTechnology", true);
                // The objective depends on who controls the golem's planet. Player number 8 or
                // higher gives a capture line, below zero gives a colonize line, and anything else
                // gives a repair line. Example: ControllingPlayer 2 gives
                // Objective_RepairAndActivateBrokenGolemOnPlanet.
                foreach (ForegroundObject f in brokenGolems)
                {
                    Planet p = f.CurrentPlanet != null ? f.CurrentPlanet : f.ColdStoragePlanet;
                    if (p != null)
                    {
                        if (p.ControllingPlayer >= 8)
                            this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_CaptureBrokenGolemOnPlanet", " " + p.Name, f);
                        else if (p.ControllingPlayer < 0)
                            this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_ClaimBrokenGolemByColonizingPlanet", " " + p.Name, f);
                        else 
                            this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_RepairAndActivateBrokenGolemOnPlanet", " " + p.Name, f);
                    }
                }
                Helper_StandardUnknownAndKnownObjectivePair(enemyBrokenNomadBeaconsWorking, enemyBrokenNomadBeaconsUnknown, "Objective_FindBrokenNomadBeacon", "Objective_CaptureBrokenNomadBeacon");
                Helper_DoStandardSingleObjectiveForEachFromUnitList(nomadBeaconsBroken, "Objective_RepairNomadBeacon");
                Helper_DoStandardSingleObjectiveForEachFromUnitList(nomadBeaconsWorking, "Objective_UseNomadBeacon");
                // The Exodian blade chain runs only when that minor faction is enabled and no
                // blade has yet been deployed to win. The order matters: find the signal, then
                // capture when no broken blade is known and none has been repaired, then repair
                // known broken blades, then use working ones.
                if (Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.ExodianBlade) && !MinorFactionLogic_ExodianBlade.Instance.ExodianBladeHasBeenDeployedToWinTheGame)
                {
                    if (!MinorFactionLogic_ExodianBlade.Instance.ExileSignalHasBeenFound)
                        this.AddObjectiveLine("Objective_FindExodianBladeSignal");
                    else if (exodianBladesBroken.Count <= 0 && !MinorFactionLogic_ExodianBlade.Instance.ExodianBladeHasBeenRepaired)
                        this.AddObjectiveLine("Objective_CaptureExodianBlade");
                    else if (exodianBladesBroken.Count > 0)
                        Helper_DoStandardSingleObjectiveForEachFromUnitList(exodianBladesBroken, "Objective_RepairExodianBlade");
                    else if (exodianBladesWorking.Count > 0)
                        Helper_DoStandardSingleObjectiveForEachFromUnitList(exodianBladesWorking, "Objective_UseExodianBlade");
                }
                Helper_DoStandardSingleObjectiveForEachFromUnitList(zenithGenerators, "Objective_CaptureZenithPowerGeneratorOnPlanet");
                Helper_DoStandardSingleObjectiveForEachFromUnitList(reserveCaches, "Objective_OpenZenithReserveOnPlanet");
                Helper_DoStandardSingleObjectiveForEachFromUnitList(spireArchives, "Objective_CaptureSpireArchiveOnPlanet");

                // The first call closes Objective_AcquireAlienTechnology and the second closes
                // Objective_BuildUpForces. This category ends without a completion line.
                this.EndCurrentObjectivesSection();
                this.EndCurrentObjectivesSection();

                this.BeginNewObjectivesSection("Objective_DisruptEnemyOperations");
                foreach (ForegroundObject f in dataCenter)
                {
                    Planet p = f.CurrentPlanet != null ? f.CurrentPlanet : f.ColdStoragePlanet;
                    if (p != null)
                        this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_DestroyDataCenterOnPlanet", " " + p.Name, f);
                }
                foreach (ForegroundObject f in superTerminals)
                {
                    Planet p = f.CurrentPlanet != null ? f.CurrentPlanet : f.ColdStoragePlanet;
                    if (p != null)
                        this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_HackSuperTerminalOnPlanet", " " + p.Name, f);
                }
                // Example: with three co-processors and one known, a single find line replaces any
                // destroy lines. With all three known, three destroy lines appear. With none
                // known, the empty list adds nothing here.
                if (aiCoprocessor.Count > 0 && aiCoprocessor.Count < aiCoProcessorCount)
                {
                    this.AddObjectiveLineWithStandardTooltip("Objective_FindOtherCoProcessors");
                }
                else
                {
                    foreach (ForegroundObject f in aiCoprocessor)
                    {
                        Planet p = f.CurrentPlanet != null ? f.CurrentPlanet : f.ColdStoragePlanet;
                        if (p != null)
                            this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_DestroyCoProcessorOnPlanet", " " + p.Name, f);
                    }
                }
                // The find line appears only when every facility is on an unknown planet.
                // Otherwise only known facilities get lines, and unknown ones are not shown.
                if(subroutineFacilitiesWithSpawnedAvatar.Count <= 0 && subroutineFacilitiesWithUnspawnedAvatar.Count <= 0 && subroutineFacilitiesUnknownIfAvatarSpawned.Count > 0)
                {
                    this.AddObjectiveLineWithStandardTooltip("Objective_FindHybridFacilities");
                }
                else
                {
                    foreach (Planet p in subroutineFacilitiesWithUnspawnedAvatar)
                    {
                        this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_DestroyHybridSpawner", " " + p.Name, p);
                    }
                    foreach (Planet p in subroutineFacilitiesWithSpawnedAvatar)
                    {
                        this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_DestroyHybridFacilities", " " + p.Name, p);
                    }
                }

                Helper_StandardUnknownAndKnownObjectivePair(superHybridsWorking, superHybridsUnknown, "Objective_FindSuperHybrid", "Objective_KillSuperHybrid");
                Helper_StandardUnknownAndKnownObjectivePair(dysonAntagonizersWorking, dysonAntagonizersUnknown, "Objective_FindDysonAntagonizer", "Objective_KillDysonAntagonizer");
                Helper_StandardUnknownAndKnownObjectivePair(dysonConvertersWorking, dysonConvertersUnknown, "Objective_FindDysonConverter", "Objective_KillDysonConverter");
                foreach (ForegroundObject f in direGuardianLairs)
                {
                    Planet p = f.CurrentPlanet != null ? f.CurrentPlanet : f.ColdStoragePlanet;
                    if (p != null)
                        this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_DealWithDireGuardianLair", " " + p.Name, f);
                }
                // The vulnerability scouting hint needs three things: nothing added so far,
                // incomplete broad scouting, and at least one unknown data center, co-processor or
                // super terminal.
                if (!haveAddedObjective && !areScoutedBroadly && haveUnknownPointsOfVulnerability)
                    this.AddObjectiveLineWithStandardTooltip("Objective_ScoutForPointsOfVulnerability");
                if (!haveAddedObjective) this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);

                this.EndCurrentObjectivesSection();

                // The section opens when either list is non-empty, but only distribution nodes
                // produce lines inside it.
                if (captiveSettlements.Count > 0 || distributionNodes.Count > 0)
                {
                    this.BeginNewObjectivesSection("Objective_CaptureEnemyHeldEconomicFacilities");
                    foreach (ForegroundObject f in distributionNodes)
                    {
                        Planet p = f.CurrentPlanet != null ? f.CurrentPlanet : f.ColdStoragePlanet;
                        if (p != null)
                            this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_OpenDistributionNodeOnPlanet", " " + p.Name, f);
                    }
                    this.EndCurrentObjectivesSection();
                }

                this.BeginNewObjectivesSection("Objective_TurnMinorFactionsToYourAdvantage", true);
                Helper_StandardUnknownAndKnownObjectivePair(spireCivilianLeadersWorking, spireCivilianLeadersUnknown, "Objective_FindSpireCivilianLeader", "Objective_DealWithSpireCivilianLeader");
                // Enemy-held spheres fill the known slot of the pair. Spheres on unknown planets
                // fill the unknown slot, and spheres under a command station with a player number
                // below 8 get release lines instead.
                Helper_StandardUnknownAndKnownObjectivePair(dysonSpheresEnemyHeld, dysonSpheresUnknown, "Objective_FindDysonSphere", "Objective_LiberateDysonSphere");
                Helper_DoStandardSingleObjectiveForEachFromUnitList(dysonSpheresOurs, "Objective_ReleaseDysonSphere");
                this.EndCurrentObjectivesSection();

                this.BeginNewObjectivesSection("Objective_EnhanceYourChampion", true);
                // Champion lines appear only when the local player should receive experience
                // points. Otherwise the section is opened and closed with no lines.
                if (local.GetShouldReceiveExperiencePoints())
                {
                    ForegroundObject mainChampion = local.GetChampionUnit();
                    // Experience level 3 or below adds the early experience line, and a champion
                    // hull below the highest unlocked mark adds the upgrade line.
                    if (local.ExperienceLevel <= 3)
                        this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_GetEarlyChampXP", "", mainChampion);
                    if (mainChampion.UnitData.Immutable.ShipLevel < OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked())
                        this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_UpgradeChampToHighestAvailableHull", "", mainChampion);
                    // Active nebulae take precedence, so explore lines appear only when no
                    // selected-but-unfinished nebula exists.
                    if (nebulae_alreadyExplored_hasAssociatedActiveSpire.Count > 0)
                    {
                        foreach (Planet p in nebulae_alreadyExplored_hasAssociatedActiveSpire)
                        {
                            this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_ResolveNebula", " " + p.Name, p);
                        }
                    }
                    else if (nebulae_possibleNebulaToExplore.Count > 0)
                    {
                        foreach (Planet p in nebulae_possibleNebulaToExplore)
                        {
                            this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_ExploreNebula", " " + p.Name, p);
                        }
                    }
                }
                this.EndCurrentObjectivesSection();

                // The Fallen Spire section appears only when that minor faction's entry in
                // AIMinorFactions is above zero. Its lines follow the campaign's progression from
                // signals through cities to transceivers.
                if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.FallenSpire] > 0)
                {
                    this.BeginNewObjectivesSection("Objective_FallenSpireCampaign");

                    Helper_DoStandardSingleObjectiveForEachFromUnitList(surveyMarkersUnscanned, "Objective_StartScanSignal");
                    Helper_DoStandardSingleObjectiveForEachFromUnitList(surveyMarkersScanned, "Objective_FinishScanSignal");
                    Helper_DoStandardSingleObjectiveForEachFromUnitList(spireObjectsToRescue, "Objective_RescueObject");
                    Helper_DoStandardSingleObjectiveForEachFromUnitList(spireFirstShards, "Objective_BuildSubspaceReceiver");
                    Helper_DoStandardSingleObjectiveForEachFromUnitList(spireRefugeeShips, "Objective_BuildRefugeeOutpost");
                    Helper_DoStandardSingleObjectiveForEachFromUnitList(spireCityShards, "Objective_BuildSpireColonyShip");
                    Helper_DoStandardSingleObjectiveForEachFromUnitList(spireColonyShips, "Objective_BuildSpireCity");
                    Helper_DoStandardSingleObjectiveForEachFromUnitList(spireCitiesNeedingHabCenter, "Objective_BuildHabCenterForCity");
                    Helper_DoStandardSingleObjectiveForEachFromUnitList(spireCitiesWithBlockedWarpGrid, "Objective_ClearWarpGridForCity");
                    // Example: five developed cities and no finished capitol add the build line. A
                    // sixth city or a finished capitol changes nothing else.
                    if (spireCitiesDeveloped.Count >= 5 && spireGalacticCapitols.Count <= 0)
                        this.AddObjectiveLineWithStandardTooltip("Objective_BuildGalacticCapitol");
                    Helper_DoStandardSingleObjectiveForEachFromUnitList(spireCoreShards, "Objective_BuildExogalacticTransceiver");
                    Helper_DoStandardSingleObjectiveForEachFromUnitList(spireTransceiversToComplete, "Objective_CompleteExogalacticTransceiver");
                    // Before the FinalShowdown stage, transceivers get defend lines. From that
                    // stage on they get assist lines until the local player has won, after which a
                    // completion line is shown.
                    if((int)SpecialLogic_FallenSpire.Instance.Stage < (int)FallenSpireStoryStage.FinalShowdown)
                        Helper_DoStandardSingleObjectiveForEachFromUnitList(spireTransceivers, "Objective_DefendExogalacticTransceiver");
                    else if (!local.HasWon)
                        Helper_DoStandardSingleObjectiveForEachFromUnitList(spireTransceivers, "Objective_AssistImperialVictory");
                    else
                        this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
                    this.EndCurrentObjectivesSection();
                }

                // The showdown chain stops at the first case that applies: unknown devices, known
                // devices to capture, warp grid still up, game not over, then local win. If the
                // game is over and the local player has not won, the section has no lines.
                if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ShowdownDevices] > 0)
                {
                    this.BeginNewObjectivesSection("Objective_ShowdownDevices");

                    if(showdownDevicesUnknown.Count > 0)
                        this.AddObjectiveLineWithStandardTooltip("Objective_FindShowdownDevices");
                    else if (showdownDevicesWorking.Count > 0)
                        Helper_DoStandardSingleObjectiveForEachFromUnitList(showdownDevicesWorking, "Objective_CaptureShowdownDevice");
                    else if (!MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
                        this.AddObjectiveLineWithStandardTooltip("Objective_DefendShowdownDevices");
                    else if (!Game.Instance.IsGameOver)
                        this.AddObjectiveLineWithStandardTooltip("Objective_WinShowdown");
                    else if (local.HasWon)
                        this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);

                    this.EndCurrentObjectivesSection();
                }

                // Closes Objective_SecondaryGoals. Every category after the primary section opens
                // and closes inside it.
                this.EndCurrentObjectivesSection();
                #endregion
            }
        }
    #endregion
}
