/*
 * Runs one player's periodic resource step, with separate paths for human or closed players and
 * for AI players. Human-side players gain metal from harvesters and planet salvage, recharge the
 * shadow capacitor, gather knowledge and let hackers act, then update best-rate statistics and
 * unused-slot counts. AI players advance waves, reinforcements, faction spawns, bonus-design
 * backup servers, deep-strike spawns and counter-hacking responses, and most of these stop while
 * the warp grid is shut down. Sort comparisons and the order of GameRandomSim draws decide which
 * units and targets are picked, so reordering them changes outcomes. Unit purchases are requested
 * as GameCommands only when IsGameHostNonSim, while counters, ties and flags change on every
 * machine.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Zenmevel.Universal;
using Zenmevel.UniversalVR;
using Zenmevel.HotM.Core;
using Zenmevel.HotM.ExternalVis;
using Zenmevel.Games400BC;

    public partial class Player
    {
        /// <summary>
        /// The closing block after both branches (stored-metal snapshot, statistics logging,
        /// achievements, respawns) runs for every player that passes the in-game check, whatever
        /// its type.
        /// </summary>
        public void DoResourceEvent()
        {
            // Set before the in-game check, so a player that is not in the game is still marked as
            // having had its event even though nothing else changes.
            HasHadResourceEvent = true;
            if (!GetIsHumanOrAIPlayerInTheGame())
                return;

            // Closed players share the human path; a player of any type other than these and AI
            // goes straight to the closing block.
            if (Type == PlayerType.Player || Type == PlayerType.Closed)
            {
                // Every resource event of a closed player clears the global constructor pause
                // flag.
                if (Type == PlayerType.Closed)
                    GalaxySettings.PauseAllConstructors = false;

                // Each grant is guarded by its own lifetime total being zero or less, so once any
                // metal or knowledge has been gathered that part stops, even if
                // GetShouldGetInitialResourceAllocation still returns true.
                if (GetShouldGetInitialResourceAllocation())
                {
                    if (Stats.MetalGatheredTotal <= 0)
                    {
                        StoredMetal = StoredMetal + (FInt)400000;
                    }
                    if (Stats.KnowledgeGathered <= 0)
                    {
                        // Defender campaigns start with 30000 knowledge instead of 10000.
                        if (Game.Instance.Options.Campaign.IsDefender)
                            StoredKnowledge += 30000;
                        else
                            StoredKnowledge += 10000;
                    }
                }
                #region Harvesters and Simple Giveaways
                // MetalInPerEvent is rebuilt from zero each event out of harvester and salvage
                // income; reclaimer bot costs are kept apart in autoDeductionTotal_ReclaimBots.
                MetalInPerEvent = Mat.Zero;
                int autoDeductionTotal_ReclaimBots = 0;

                //Sort these, then let the highest earners be the one to lose their output money first if we lose
                //DO NOT CHANGE THIS - EXACTLY THIS COMPARISON IS REQUIRED FOR HOST/SIM MATCHING!
                HumanMetalProducers.Sort(delegate (ForegroundObject s1, ForegroundObject s2)
                {
                    // Orders by FinalMetalProduction descending, then FGObjectNumber descending,
                    // so ties in production still resolve by object number and do not depend on
                    // the list's earlier arrangement.
                    int returnVar = s2.UnitData.FinalMetalProduction.CompareTo(s1.UnitData.FinalMetalProduction);
                    if (returnVar == 0)
                        returnVar = s2.FGObjectNumber.CompareTo(s1.FGObjectNumber);
                    return returnVar;
                });

                // Counts harvesters that passed every check and did not produce a negative amount;
                // it is published as LastMetalHarvesterCount after the loop.
                int lastHarvesterCountLocal = 0;
                int productForThisHarvester = 0;
                foreach (ForegroundObject fg in HumanMetalProducers)
                {
                    // Units under construction, dead or pending removal keep their previous
                    // LastMetalProduced value, unlike the two checks below, which reset it to
                    // zero.
                    if (fg.IsSelfBuilding || fg.Health<=0 || fg.ToBeRemoved)
                        continue;//nothing for this thing

                    // A harvester whose buy queue is switched off or that lacks supply produces
                    // nothing and shows zero.
                    if (!fg.IsBuyQueueEnabled
                        || !fg.HasSupply)
                    {
                        fg.LastMetalProduced = 0;
                        continue;
                    }

                    // Production needs a finished orbital command station on the same planet whose
                    // owner is on this player's team; a missing, still-building or enemy station
                    // zeroes the harvester.
                    if (fg.CurrentPlanet == null
                        || fg.CurrentPlanet.OrbitalCommandStation == null
                        || fg.CurrentPlanet.OrbitalCommandStation.IsSelfBuilding
                        || !AreSameTeam(Number, fg.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Number))
                    {//must be near an active OCS of the same team as the fg
                        fg.LastMetalProduced = 0;
                        continue;
                    }

                    // A negative value is treated as inbound reclaimer bots and booked as a cost
                    // instead of income.
                    productForThisHarvester = fg.GetEffectiveMetalProduction();
                    if (productForThisHarvester < 0)
                    {//this is inbound reclaimer bots
                        // Subtracting the negative amount raises the outflow: a value of -50 adds
                        // 50 to CurrentActualMetalOutPerEvent and 50 to
                        // autoDeductionTotal_ReclaimBots, and the harvester shows -50.
                        CurrentActualMetalOutPerEvent -= productForThisHarvester;
                        fg.LastMetalProduced = productForThisHarvester;
                        autoDeductionTotal_ReclaimBots -= productForThisHarvester;
                        continue;
                    }
                    // A harvester with exactly zero production still counts here, since only
                    // negative values skip the increment.
                    lastHarvesterCountLocal++;

                    fg.LastMetalProduced = productForThisHarvester;
                    MetalInPerEvent += productForThisHarvester;
                }

                // Salvage on an owned planet is cut to twice the effective resource cap before
                // draining, so any excess is discarded rather than harvested.
                int maxSalvagePerPlanet = GetEffectiveResourceCap() * 2;
                foreach (Planet planet in Game.Instance.planets)
                {
                    if (planet.ControllingPlayer != Number)
                        continue;
                    if (planet.AvailableSalvage <= 0)
                        continue;

                    //Crop things that are in the wrong place
                    if (planet.AvailableSalvage > maxSalvagePerPlanet)
                        planet.AvailableSalvage = maxSalvagePerPlanet;

                    FInt planetSalvageRate = planet.GetHumanSalvageRate();
                    // The drain is a percentage of what remains, raised to at least 100 and then
                    // cut to what is actually there; a planet holding 60 salvage gives up all 60.
                    int salvageOnPlanet = (planet.AvailableSalvage * Configuration.SalvagePercentPerSecond).IntValue;
                    if (salvageOnPlanet < 100)
                        salvageOnPlanet = 100;
                    if (salvageOnPlanet > planet.AvailableSalvage)
                        salvageOnPlanet = planet.AvailableSalvage;

                    // The human salvage rate decides the share that becomes metal, but the planet
                    // loses the full drain either way: with 500 drained and a rate of 0.8, 400
                    // becomes metal and the other 100 is simply removed.
                    int toHarvestThisTurn = (salvageOnPlanet * planetSalvageRate).IntValue;
                    int undeducted = salvageOnPlanet - toHarvestThisTurn;
                    // MetalInPerEvent holds harvester plus salvage income; the reclaimer deduction
                    // is subtracted only when both are applied to StoredMetal together, so 1000
                    // income with 200 of bot cost adds 800.
                    MetalInPerEvent += toHarvestThisTurn;
                    planet.AvailableSalvage -= (toHarvestThisTurn + undeducted);
                }

                //Apply the values
                StoredMetal = StoredMetal + MetalInPerEvent - autoDeductionTotal_ReclaimBots;
                LastMetalHarvesterCount = lastHarvesterCountLocal;
                #endregion
                #region Knowledge Stuffs

                // Recharge is added first and then clamped, so the capacitor never stays above
                // GetMaxStoredShadowCapacitor after this step.
                StoredShadowCapacitor += GetEffectiveShadowCapacitorRechargeRate();
                if (StoredShadowCapacitor > GetMaxStoredShadowCapacitor())
                    StoredShadowCapacitor = GetMaxStoredShadowCapacitor();

                // Both per-event knowledge counters restart at zero; LastExhaustedKnowledge counts
                // producers that stand on a tapped-out planet.
                LastKnowledgePerEvent = 0;
                LastExhaustedKnowledge = 0;
                foreach (ForegroundObject fg in HumanKnowledgeProducers)
                {
                    // Producers without a planet or rollup are skipped entirely and are not
                    // counted as exhausted.
                    if (fg.CurrentPlanet == null || fg.CurrentRollup == null)
                        continue;//do not allow gathering while in limbo state

                    //Only knowledge hackers may gather while at a planet held by another team
                    bool isAtOtherTeamsPlanet = fg.CurrentPlanet.OrbitalCommandStation != null
                        && !AreSameTeam(fg.UnitData.PlayerNumber, fg.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber);

                    // At a planet whose command station belongs to another team, only units whose
                    // hacker type is KnowledgeHacker carry on; a planet with no station does not
                    // count as foreign.
                    if (isAtOtherTeamsPlanet && fg.UnitData.Immutable.HackerType != HackerType.KnowledgeHacker)
                    {
                        continue;
                    }

                    int thisPlanetNumber = fg.CurrentPlanet.PlanetNumber;
                    // A planet is tapped out when what has been gathered there reaches this unit's
                    // own gather limit, so units with different limits can disagree about the same
                    // planet.
                    bool isKnowledgeLimitedByPlanet = KnowledgeFromPlanets[thisPlanetNumber] >= fg.GetEffectiveMaxKnowledgeCanGather();
                    
                    if (fg.IsSelfBuilding) //They're not built, they're not contributing!
                        continue;

                    // Units still building or on ability cooldown neither gather nor count toward
                    // the exhausted total.
                    if (fg.AbilityRechargeSeconds > 0)
                        continue; //On cooldown, no knowledge for you!

                    // Exhaustion is only counted for finished units off cooldown, because the
                    // building and cooldown checks come first.
                    if (isKnowledgeLimitedByPlanet)
                    {
                        //The planet is tapped out of knowledge
                        this.LastExhaustedKnowledge++;

                        //A spire archive dies once it has exhausted its planet
                        if (fg.UnitData.Immutable.UsesSpireArchiveKnowledgeProductionRules)
                            fg.Die(DeathCause.ExhaustedSpireArchive, null);
                    }
                    else
                    {
                        int knowledgeAdded;

                        // Spire archive producers add a flat 5 for every non-AI player, each into
                        // that player's own totals for this planet; other producers add their
                        // effective production to this player alone.
                        if (fg.UnitData.Immutable.UsesSpireArchiveKnowledgeProductionRules)
                        {
                            knowledgeAdded = 0;

                            foreach (Player player in Game.Instance.players)
                            {
                                if (player.Type == PlayerType.AI)
                                    continue;

                                knowledgeAdded = player.AddKnowledgeForEvent(5, thisPlanetNumber, fg.GetEffectiveMaxKnowledgeCanGather());
                            }
                        }
                        else
                        {
                            knowledgeAdded = AddKnowledgeForEvent(fg.UnitData.EffectiveKnowledgeProduction, thisPlanetNumber, fg.GetEffectiveMaxKnowledgeCanGather());
                        }

                        //knowledge gathered at another team's planet counts as raided
                        if (isAtOtherTeamsPlanet)
                            HackingLogic.Instance.RecordKnowledgeRaided(knowledgeAdded);
                    }
                }
                #endregion
                #region Hackers And Simple Giveaways

                foreach (ForegroundObject fg in HumanHackers)
                {
                    // Recharge is forced to the movement value when the buy queue is off, the unit
                    // is still building, or it appeared within the last game second with no
                    // cooldown running, so a newly built hacker starts on cooldown instead of
                    // hacking on arrival.
                    if (!fg.IsBuyQueueEnabled
                        || fg.IsSelfBuilding
                        || ((fg.ExistedSinceGameSecond >= Game.Instance.GameSecond -1)//built in the last time interval
                            && fg.AbilityRechargeSeconds == 0))
                        fg.AbilityRechargeSeconds = fg.UnitData.Immutable.MovementCausesAbilityRechargeCounterToBeSetTo;

                    if (fg.AbilityRechargeSeconds > 0)
                        continue; //On cooldown, no hacking for you!

                    if (fg.CurrentPlanet == null)
                        continue;

                    // A hack needs a command station on the planet whose owner is an AI player;
                    // empty or human-held planets are skipped.
                    if (fg.CurrentPlanet.OrbitalCommandStation == null)
                        continue;

                    //only planets held by the AI can be hacked
                    if (fg.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
                        continue;

                    // The hacker type object performs the hack itself, given the planet, the unit
                    // and this player.
                    fg.UnitData.Immutable.HackerType.TryDoHack(fg.CurrentPlanet, fg, this);
                }
                #endregion

                // Best rates are high-water marks that only rise; the metal rate is stored through
                // IntValue.
                if (MetalInPerEvent > Stats.BestMetalRate)
                    Stats.BestMetalRate = MetalInPerEvent.IntValue;
                if (LastKnowledgePerEvent > Stats.BestKnowledgeRate)
                    Stats.BestKnowledgeRate = LastKnowledgePerEvent;

                //Track how many unused slots are on each planet
                LastUnusedMetal = 0;
                // LastUnusedMetal sums, over owned planets, energy capsules beyond the metal
                // harvester count; a planet with 5 capsules and 3 harvesters adds 2, and one with
                // fewer capsules adds nothing.
                foreach (Planet planet in Game.Instance.planets)
                {
                    if (planet.ControllingPlayer != Number)
                        continue;

                    //You can have too many capsules, but you should never have too few
                    if (planet.FgEnergyCapsules.Count > planet.FgMetalHarvesters.Count)
                        LastUnusedMetal +=  planet.FgEnergyCapsules.Count - planet.FgMetalHarvesters.Count;

                    // Each owned planet's harvester count is added to the game-wide human
                    // extractor total on every event.
                    if (Type != PlayerType.AI)
                        Game.Instance.NumberOfHumanControlledExtractors += planet.FgMetalHarvesters.Count;
                }
            }
            else if (Type == PlayerType.AI)
            {
                // With the warp grid shut down, regular waves, reinforcements, CPA checks and the
                // later champion, deep-strike and counter-hacking block are skipped; the other
                // faction spawns and backup-server allocation still run.
                bool skipNormalMidgameSpawns = MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown();

                //no special waves during tutorials
                if (Game.Instance.CurrentTutorial == null)
                {
                    // Everything inside the tutorial check, including reinforcements, faction
                    // spawns and backup-server allocation, is skipped while a tutorial runs.
                    if (!skipNormalMidgameSpawns)
                    {
                        CheckForWave();
                        CheckForSalvageReprisalWave();
                    }
                    //Check for reinforcements
                    if (!skipNormalMidgameSpawns)
                    {
                        // Each event adds the AI difficulty plus a roll of 2 or 3; at difficulty 7
                        // that is 9 or 10, so a reinforcement fires roughly every 240 to 267
                        // events.
                        ReinforcementCounter += AIDifficulty.IntValue + Game.Instance.GameRandomSim.Next(2, 4);
                        debugOnly_checksSinceLastReinforcement++;
                        // The loop drains the counter in steps of 2400, so a counter pushed far
                        // above the threshold fires several reinforcements in one event, each with
                        // its own log entry.
                        while (ReinforcementCounter > 2400)
                        {
                            // The logging buffer is emptied before each entry so it holds only
                            // this reinforcement's text when written out.
                            if (Game.Instance.GameSettings.EnableReinforcementLogging)
                                tempBuffer_ReinforcementsLoggingMainThread.Clear();

                            if (Game.Instance.GameSettings.EnableReinforcementLogging)
                                tempBuffer_ReinforcementsLoggingMainThread.Add(Configuration.ToTimespanString(Game.Instance.GameSecond)).Add('\t')
                                    .Add("ReinforcementCounter reached > 2400 for player ").Add(Number).Add(" (since game was loaded, took ")
                                    .Add(debugOnly_checksSinceLastReinforcement).Add(" checks of (").Add(AIDifficulty.IntValue).Add("+rand(2 or 3)) or alternatively a wave was converted to a reinforcement because Turtle or whatever")
                                    .Add(Environment.NewLine).Add("AIProgressionLevelEffective = ").Add(AIProgressionLevelEffective).Add(Environment.NewLine).Add("AITechLevel = ").Add(AITechLevel);

                            // Only the non-sim host runs the reinforcement logic, and nothing is
                            // spawned once the global ship count reaches 125000; the counter is
                            // still reduced on every machine.
                            if (Game.Instance.IsGameHostNonSim)
                            {
                                if (Game.Instance.GlobalShipCount < 125000)
                                {
                                    ReinforcementLogic.DoReinforcementsLogic(this);
                                }
                                else
                                {
                                    if (Game.Instance.GameSettings.EnableReinforcementLogging)
                                        tempBuffer_ReinforcementsLoggingMainThread.Add(Environment.NewLine).Add("CANCELLED because global ship count >= 125000");
                                }
                            }

                            // The threshold is subtracted rather than reset, so any overshoot
                            // carries into the next reinforcement.
                            ReinforcementCounter -= 2400;
                            debugOnly_checksSinceLastReinforcement = 0;

                            if (Game.Instance.GameSettings.EnableReinforcementLogging)
                            {
                                tempBuffer_ReinforcementsLoggingMainThread.Add(Environment.NewLine).Add(Environment.NewLine);
                                // Each reinforcement's entry is appended to the info file and the
                                // buffer emptied again.
                                Configuration.WriteToInfoFile("LogicLog_AIMechanic_Reinforcements_MainThread.txt", true, true, tempBuffer_ReinforcementsLoggingMainThread.ToString());
                                tempBuffer_ReinforcementsLoggingMainThread.Clear();
                            }
                        }
                    }

                    //Most of these run regardless of whether or not the warp grid has fallen
                    if (Number == 8)
                    {
                        // Only the player numbered 8 runs these faction checks; CPA is the only
                        // one among them held back while the warp grid is down.
                        if (!skipNormalMidgameSpawns)
                            CheckForCPA();
                        CheckForMarauderSpawn();
                        CheckForResistanceSpawn();
                        CheckForPreservationWardenSpawn();
                        CheckForRoamingEnclaveSpawn();
                        CheckForZenithMiningGolem();
                        CheckForHumanColonyRebellion();
                    }

                    //tie each unlocked bonus ship design to a planet with a backup server
                    bool noPlanetsLeftForBackups = false;
                    // Each unlocked bonus ship type that is not basic, downloaded or corrupted
                    // gets tied to a non-home planet held by this AI, which then receives a design
                    // backup server.
                    foreach (ShipType shipType in UnlockedBonusShipTypes)
                    {
                        // Once no eligible planet remains, the remaining types are not examined.
                        if (noPlanetsLeftForBackups)
                            break;
                        // Inside this switch, break only leaves the switch, so finding an owning
                        // planet or finishing an allocation moves on to the next ship type, just
                        // as continue does.
                        switch (shipType)
                        {
                            case ShipType.Fighter:
                            case ShipType.Cruiser:
                            case ShipType.Bomber:
                                continue;//the basic types are skipped
                            default:
                                if (HackingLogic.Instance.DownloadedDesigns.Contains(shipType))
                                    continue;//if any of these have been downloaded... we're done
                                if (CorruptedBonusShipTypes.Contains(shipType))
                                    continue;//if any of these are corrupted, we're done
                                                                                                                                                                       
                                //check for a planet that already owns it
                                bool foundOneWeOwnIntact = false;
                                bool foundOneWeDontStealinTachyons = false;
                                // First pass: an owned non-home planet already listing this type
                                // covers it, even if that planet was hacked; otherwise it notes
                                // whether any owned non-home planet has never had a design
                                // corruptor or downloader hack.
                                for (int i = 0; i < Game.Instance.planets.Count; i++)
                                {
                                    Planet planet = Game.Instance.planets[i];
                                    if (planet.OrbitalCommandStation == null)
                                        continue;
                                    if (planet.OrbitalCommandStation.UnitData.PlayerNumber != Number)
                                        continue;
                                    if (planet.WasOriginallyHomePlanet)
                                        continue;//home planets are skipped
                                    if (planet.AIBonusTypesTiedToThisPlanet.Contains(shipType))
                                    {
                                        foundOneWeOwnIntact = true;
                                        break;
                                    }
                                    //skip planets that were already hacked for ship designs
                                    if (planet.PreviouslyPerformedHackingTypes.Contains(HackerType.ShipDesignCorruptor)
                                        || planet.PreviouslyPerformedHackingTypes.Contains(HackerType.ShipDesignDownloader))
                                        continue;
                                    foundOneWeDontStealinTachyons = true;
                                }
                                if (foundOneWeOwnIntact)
                                    break;

                                if (!foundOneWeDontStealinTachyons)
                                {
                                    noPlanetsLeftForBackups = true;
                                    break;
                                }

                                // Candidates are owned, non-home planets never hit by a design
                                // corruptor or downloader hack.
                                List<Planet> validPlanets = new List<Planet>();
                                for (int i = 0; i < Game.Instance.planets.Count; i++)
                                {
                                    Planet planet = Game.Instance.planets[i];
                                    if (planet.OrbitalCommandStation == null)
                                        continue;
                                    if (planet.OrbitalCommandStation.UnitData.PlayerNumber != Number)
                                        continue;
                                    if (planet.WasOriginallyHomePlanet)
                                        continue;//home planets are skipped
                                    if (planet.PreviouslyPerformedHackingTypes.Contains(HackerType.ShipDesignCorruptor)
                                        || planet.PreviouslyPerformedHackingTypes.Contains(HackerType.ShipDesignDownloader))
                                        continue;
                                    validPlanets.Add(planet);
                                }
                                if (validPlanets.Count <= 0)
                                {
                                    noPlanetsLeftForBackups = true;
                                    break;
                                }

                                //sort by number of ship designs allocated - then select from the lowest ones, thereby spreading them around
                                validPlanets.Sort(delegate (Planet Left, Planet Right)
                                {
                                    // Ascending by how many bonus types each planet already backs
                                    // up, so the least loaded planets come first.
                                    return Left.AIBonusTypesTiedToThisPlanet.Count.CompareTo(Right.AIBonusTypesTiedToThisPlanet.Count);
                                });
                                // maxPlanet becomes the index of the first planet with more
                                // designs than the least loaded one, or the list length if all
                                // tie; counts 0, 0, 1, 2 give 2, so the random pick chooses
                                // between the first two planets.
                                int maxPlanet = validPlanets.Count;
                                for (int i = 0; i < validPlanets.Count; i++)
                                {
                                    Planet planet = validPlanets[i];
                                    if (planet.AIBonusTypesTiedToThisPlanet.Count <= validPlanets[0].AIBonusTypesTiedToThisPlanet.Count)
                                        continue;
                                    maxPlanet = i;
                                    break;
                                }
                                Planet winningPlanet = validPlanets[Game.Instance.GameRandomSim.Next(0, maxPlanet)];//allow any planet with the lowest value, which may be the whole range
                                //add it to that planet
                                winningPlanet.AIBonusTypesTiedToThisPlanet.Add(shipType);
                                //ensure that a backup server is now on the planet
                                if (winningPlanet.GetCountOfType(ForegroundObjectType.AIDesignBackupServer) <= 0)
                                {//buy the thing
                                    // A backup server is bought only when the chosen planet has
                                    // none, and only the non-sim host requests it, while the
                                    // design is tied to the planet on every machine.
                                    if (Game.Instance.IsGameHostNonSim)
                                    {
                                        GameCommand gameCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
                                        gameCommand.Fill(-1, (int)ForegroundObjectType.AIDesignBackupServer, Number, winningPlanet.PlanetNumber, winningPlanet.OrbitalCommandStation.LocationCenter.X, winningPlanet.OrbitalCommandStation.LocationCenter.Y, -1);
                                        Game.Instance.RequestGameCommand(gameCommand);
                                    }
                                }
                                break;
                        }
                    }
                }

                // The champion, deep-strike and counter-hacking steps below run only while the
                // warp grid stands.
                if (!skipNormalMidgameSpawns)
                {
                    if (Game.Instance.CurrentTutorial == null)
                    {
                        if (AITypeData.GetsHeroicLogic)
                            CheckForHeroicAIChampionSpawn();
                        // Nemesis champion checks need at least one champion in the game and the
                        // minor-faction option at index 25 to be zero or less.
                        if (OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame() > 0 && Game.Instance.Options.AIMinorFactions[25] <= 0)
                        {
                            CheckForOffensiveNemesisChampionSpawn();
                            CheckForDefensiveNemesisChampionSpawn();
                        }

                        // Deep-strike spawns fire when the game second is a multiple of 220 minus
                        // twenty times the AI difficulty; difficulty 7 gives every 80 seconds.
                        if (Game.Instance.GameSecond % (220 - (AIDifficulty * 20).IntValue) == 0)
                        {
                            // validStarts is the shared temp_EligibleSpawnTargets list itself, so
                            // it is cleared before filling and again afterwards; the
                            // counter-hacking code later in this method fills the same list for
                            // raid targets.
                            List<ForegroundObject> validStarts = temp_EligibleSpawnTargets;
                            validStarts.Clear();
                            Planet targetPlanet = null;
                            // Start points are command stations of this AI's team that sit on a
                            // planet.
                            for (int i = 0; i < Game.Instance.planets.Count; i++)
                            {
                                targetPlanet = Game.Instance.planets[i];
                                if (targetPlanet.OrbitalCommandStation != null)
                                {
                                    if (targetPlanet.OrbitalCommandStation.CurrentPlanet != null)
                                    {
                                        if (AreSameTeam(Number, targetPlanet.OrbitalCommandStation.UnitData.PlayerNumber))
                                        {
                                            validStarts.Add(targetPlanet.OrbitalCommandStation);
                                        }
                                    }
                                }
                            }
                            if (validStarts.Count > 0)
                            {
                                // Each planet flagged as aware of a player deep strike gets its
                                // own spawn, but the units appear at a randomly chosen friendly
                                // station, not at the flagged planet.
                                for (int i = 0; i < Game.Instance.planets.Count; i++)
                                {
                                    targetPlanet = Game.Instance.planets[i];
                                    if (!targetPlanet.IsAIAwareOfPlayerDeepStrike)
                                        continue;

                                    // Tech level is AITechLevel plus one, forced to 5 on core AI
                                    // planets and player home planets, and clamped to 1..5;
                                    // AITechLevel 2 gives 3.
                                    int effectiveTechLevelRaw = AITechLevel + 1;
                                    if (targetPlanet.IsCoreAIPlanet || targetPlanet.PlayerHomePlanet >= 0)
                                        effectiveTechLevelRaw = 5;

                                    if (effectiveTechLevelRaw > 5)
                                        effectiveTechLevelRaw = 5;
                                    if (effectiveTechLevelRaw < 1)
                                        effectiveTechLevelRaw = 1;

                                    Buy chosenBuy = GetBuyForRoll(Hacking_WildRollResultType.SwitchBackToNormalSpawn, effectiveTechLevelRaw);
                                    if (chosenBuy != null && chosenBuy.SubTypes.Count > 0)
                                    {
                                        // Unit count is difficulty times 10 times the handicap
                                        // multiplier, divided by the chosen type's strength, with
                                        // a floor of 1: difficulty 7, multiplier 1 and strength 14
                                        // give 5 units, and any type stronger than 70 still spawns
                                        // one.
                                        FInt spawnAmountBase = AIDifficulty * (FInt)10 * GetHandicapMultiplier(false);
                                        // The unit type is drawn once per flagged planet, so every
                                        // unit of that spawn shares it.
                                        ForegroundObjectType anyType = chosenBuy.SubTypes[Game.Instance.GameRandomSim.Next(0, chosenBuy.SubTypes.Count)];
                                        ForegroundUnitType anyUnitType = UnitTypes[(int)anyType];
                                        spawnAmountBase = spawnAmountBase / anyUnitType.StrengthIgnoringMark;
                                        int spawnAmount = spawnAmountBase.IntValue;
                                        if (spawnAmount < 1)
                                            spawnAmount = 1;
                                        // Random draws happen on every machine; only the purchase
                                        // commands are limited to the non-sim host.
                                        ForegroundObject targetStart = validStarts[Game.Instance.GameRandomSim.Next(0, validStarts.Count)];
                                        for (int j = 0; j < spawnAmount; j++)
                                        {
                                            if (Game.Instance.IsGameHostNonSim)
                                            {
                                                GameCommand gameCommandReal = GameCommand.Create(GameCommandType.AIBuyShip, false);
                                                gameCommandReal.Fill(-1, (int)anyType, Number, targetStart.CurrentPlanet.PlanetNumber, targetStart.LocationCenter.X, targetStart.LocationCenter.Y, -570);
                                                Game.Instance.RequestGameCommand(gameCommandReal);
                                            }
                                        }
                                    }
                                }
                            }
                            temp_EligibleSpawnTargets.Clear();
                        }
                    }

                    #region CheckHackedPlanets
                    // The counter-hacking log buffer is emptied once and gathers entries for every
                    // planet in this event, written out at the end of the region.
                    HackingLogic.temp_HackingResponseLoggingBuffer.Clear();
                    for (int i = 0; i < Game.Instance.planets.Count; i++)
                    {
                        Planet planet = Game.Instance.planets[i];
                        // Only planets whose command station belongs to this very AI player are
                        // handled. The pending-response timer is zeroed where the planet has no
                        // station; planets held by humans or other AI players keep theirs.
                        if ((planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI || planet.OrbitalCommandStation.UnitData.Player.Number != Number))
                        {
                            if (planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Player.Number == Number)
                                planet.HackingResponseSecondsToDoAfterProvocationEnds = Mat.Zero; //nothing to respond to here
                            continue;
                        }

                        // A planet with active hacks is provoked and answers every tenth game
                        // second; after hacking stops it answers on every event while
                        // HackingResponseSecondsToDoAfterProvocationEnds stays positive, spending
                        // one per event in countermeasure mode.
                        bool takingCounterMeasures = false;
                        if (planet.ActivePlayerHackingTypes.Count <= 0)
                        {
                            if (planet.HackingResponseSecondsToDoAfterProvocationEnds <= 0)
                                continue;//This planet is not currently provoked, and doesn't have any counter-attacks queued, either: bail
                            planet.HackingResponseSecondsToDoAfterProvocationEnds -= Mat.One;
                            takingCounterMeasures = true;
                        }
                        else
                        {
                            if (Game.Instance.GameSecond % 10 != 0)
                                continue;//while provoked, respond every 10 seconds
                        }

                        // The block runs once, and a QueueAnotherSpawnAfterThisOne roll can
                        // request one more pass; addLinkedQueuedSpawn lives outside the loop, so a
                        // second pass cannot queue a third.
                        bool loopOnce = true;
                        bool addLinkedQueuedSpawn = false;
                        while (loopOnce)
                        {
                            loopOnce = false;

                            // Same tech-level rule as deep strikes: AITechLevel plus one, 5 on
                            // core or home planets, clamped to 1..5.
                            int effectiveTechLevelRaw = AITechLevel + 1;
                            if (planet.IsCoreAIPlanet || planet.PlayerHomePlanet >= 0)
                                effectiveTechLevelRaw = 5;

                            if (effectiveTechLevelRaw > 5)
                                effectiveTechLevelRaw = 5;
                            if (effectiveTechLevelRaw < 1)
                                effectiveTechLevelRaw = 1;

                            // The normal spawn buy is the default; switch rolls below can replace
                            // it, and a null or empty buy skips the whole response pass.
                            Buy chosenBuy = GetBuyForRoll(Hacking_WildRollResultType.SwitchBackToNormalSpawn, effectiveTechLevelRaw);
                            if (chosenBuy != null && chosenBuy.SubTypes.Count > 0)
                            {
                                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                                {
                                    HackingLogic.temp_HackingResponseLoggingBuffer.Add(Configuration.ToTimespanString(Game.Instance.GameSecond));
                                    HackingLogic.temp_HackingResponseLoggingBuffer.Add('\t');
                                    HackingLogic.temp_HackingResponseLoggingBuffer.Add("Counter-Saboteur Spawn on ");
                                    HackingLogic.temp_HackingResponseLoggingBuffer.Add(planet.Name);
                                    HackingLogic.temp_HackingResponseLoggingBuffer.Add(" (playerNumber:").Add(Number).Add(")");
                                }

                                // Base strength comes from the non-superterminal pulse formula,
                                // told whether this is countermeasure mode.
                                FInt spawnStrength = GetHackingResponsePulseBaseStrength_NonSuperterminal(true, takingCounterMeasures);

                                // While provoked, strength is multiplied by the saboteur count
                                // when there are two or more, and each response adds a quarter per
                                // saboteur to the after-provocation timer: 6 saboteurs multiply
                                // strength by 6 and add 1.5.
                                if (!takingCounterMeasures)
                                {
                                    int numberOfSaboteurs = planet.TeamUnits[1].EnemyHumanSaboteurs.Count;

                                    if (numberOfSaboteurs > 1)
                                    {
                                        spawnStrength *= (FInt)numberOfSaboteurs;
                                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                                        {
                                            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("spawnStrength *= numberOfSaboteurs = ").Add(spawnStrength.ReadableString);
                                        }
                                    }

                                    planet.HackingResponseSecondsToDoAfterProvocationEnds += numberOfSaboteurs / (FInt)4;
                                }

                                // targetPlanet starts as the provoked planet and may move to a
                                // linked same-team planet by a roll; spawnLocation at (0, 0) means
                                // no warp location has been rolled yet.
                                Planet targetPlanet = planet;
                                ZenmevelPoint spawnLocation = ZenmevelPoint.ZeroZeroInstance;
                                ForegroundObject optionalTargetUnit = null;
                                bool rewriteFurtherSpawns = false;

                                // Countermeasure responses skip detection and rolls entirely and
                                // spawn the default buy at the planet's command station.
                                if (!takingCounterMeasures)
                                {
                                    // Scans non-AI units on the planet for the unit types the
                                    // rolls react to, stopping once both kinds are found; the
                                    // default case's continue skips that early-stop check.
                                    bool hasCheesableTacklesOrBlades = false;
                                    bool hasCheesableRiots = false;
                                    for (int unitIndex = 0; unitIndex < planet.FgPlayerUnits.Count; unitIndex++)
                                    {
                                        ForegroundObject fg = planet.FgPlayerUnits[unitIndex];
                                        if (fg.UnitData.Player.Type == PlayerType.AI)
                                            continue;

                                        switch (fg.UnitData.Immutable.ShipType)
                                        {
                                            case ShipType.SpireBladeSpawner:
                                            case ShipType.SpireBlade:
                                            case ShipType.TackleDroneLauncher:
                                            case ShipType.TackleDrone:
                                                hasCheesableTacklesOrBlades = true;
                                                break;
                                            case ShipType.RiotStarship:
                                                hasCheesableRiots = true;
                                                break;
                                            default:
                                                continue;
                                        }
                                        if (hasCheesableTacklesOrBlades && hasCheesableRiots)
                                            break;
                                    }

                                    if (Game.Instance.GameSettings.EnableAdvancedLogging)
                                        HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("tackleOrBladeCheeseDetected = ").Add(hasCheesableTacklesOrBlades)
                                            .Add(Environment.NewLine).Add("engineDamageCheeseDetected = ").Add(hasCheesableRiots);

                                    // Rolls come from the simulation random stream with the
                                    // detection flags; strengthBeforeAnyRolls fixes the base for
                                    // every bonus addition, so bonuses do not compound on each
                                    // other.
                                    int maxNumberOfRolls = HackingLogic.Instance.GetMaxNumberOfRollsForKnowledgeRaidingSpawn(this, true, takingCounterMeasures);
                                    int numberOfRolls = 0;
                                    FInt strengthBeforeAnyRolls = spawnStrength;
                                    bool gotResult = false;

                                    bool alreadySwitchedSpawnType = false;
                                    bool alreadyDidTachyon = false;
                                    bool alreadyDidEMP = false;

                                    while (numberOfRolls < maxNumberOfRolls && !gotResult)
                                    {
                                        Hacking_WildRollResultType result = HackingLogic.Instance.GetKnowledgeRaidingSpawnRollResultType(true, Game.Instance.GameRandomSim, hasCheesableTacklesOrBlades, hasCheesableRiots);
                                        numberOfRolls++;
                                        switch (result)
                                        {
                                            case Hacking_WildRollResultType.InnocuousRoll:
                                                //do nothing
                                                break;
                                            // Tachyon and EMP pulses hit the planet only the first
                                            // time they are rolled; a repeat adds the pre-roll
                                            // strength times FromParts(0, 500) instead.
                                            case Hacking_WildRollResultType.TachyonPulse:
                                                if (alreadyDidTachyon)
                                                    spawnStrength += strengthBeforeAnyRolls * FInt.FromParts(0, 500);//repeating the same roll adds strength instead
                                                else
                                                { 
                                                    alreadyDidTachyon = true;
                                                    planet.HitPlanetWithTachyon(null, 60, false);
                                                }
                                                break;
                                            case Hacking_WildRollResultType.TriggerEMPPulse:
                                                if (alreadyDidEMP)
                                                    spawnStrength += strengthBeforeAnyRolls * FInt.FromParts(0, 500);//repeating the same roll adds strength instead
                                                else
                                                {
                                                    alreadyDidEMP = true;
                                                    planet.HitPlanetWithEMP(null, 20, true, false);
                                                }
                                                break;
                                            // The three wave results differ in target and delay:
                                            // this planet after 30 seconds, no planet number (-1)
                                            // after 120, or the planet from
                                            // GetTargetPlanetForCounterWave after 240, falling
                                            // back to -1 when it returns null.
                                            case Hacking_WildRollResultType.TriggerWaveOnPlanet:
                                                WaveLogic.TriggerNormalWave(this, ForegroundObjectType.None, planet.PlanetNumber, Game.Instance.GameSecond + 30, false, Mat.One * GetBaseWaveStrength(null), true, -1, Language.Current.GetValue("HackingWave"), WaveOverrideType.None);
                                                break;
                                            case Hacking_WildRollResultType.TriggerNormalWave:
                                                WaveLogic.TriggerNormalWave(this, ForegroundObjectType.None, -1, Game.Instance.GameSecond + 120, false, Mat.One * GetBaseWaveStrength(null), false, -1, Language.Current.GetValue("HackingWave"), WaveOverrideType.None);
                                                break;
                                            case Hacking_WildRollResultType.TriggerCounterWave:
                                                Planet targetPlanetForCounterWave = WaveLogic.GetTargetPlanetForCounterWave(this, 3);
                                                int targetPlanetID = targetPlanetForCounterWave == null ? -1 : targetPlanetForCounterWave.PlanetNumber;
                                                WaveLogic.TriggerNormalWave(this, ForegroundObjectType.None, targetPlanetID, Game.Instance.GameSecond + 240, false, Mat.One * GetBaseWaveStrength(null), true, -1, Language.Current.GetValue("HackingWave"), WaveOverrideType.None);
                                                break;
                                            // Exo results trigger a quick exo of 5000 or 25000 and
                                            // post a local chat message; they leave the spawn
                                            // itself unchanged.
                                            case Hacking_WildRollResultType.TriggerMiniExo:
                                                EventAttackLogic.Instance.TriggerQuickExo(5000, false, null);
                                                TextLine textLine = new TextLine("", Language.Current.GetValue("HackingResponse_SmallExo"), FontType.ChatText, ColorMath.LightRed);
                                                ZenmevelGUIManager.Instance.AddLocalMessage(textLine);
                                                break;
                                            case Hacking_WildRollResultType.TriggerExo:
                                                EventAttackLogic.Instance.TriggerQuickExo(25000, false, null);
                                                textLine = new TextLine("", Language.Current.GetValue("HackingResponse_NonSmallExo"), FontType.ChatText, ColorMath.LightRed);
                                                ZenmevelGUIManager.Instance.AddLocalMessage(textLine);
                                                break;
                                            // A short-range warp jump picks the spawn point once.
                                            // Each axis is drawn between 5000 and 50000, and if
                                            // they sum below 50000 the shortfall goes to one
                                            // random axis: 10000 and 15000 become 35000 and 15000,
                                            // or 10000 and 40000. Signs are then flipped at
                                            // random. Since neither axis can be zero, a nonzero
                                            // point shows a jump was already rolled.
                                            case Hacking_WildRollResultType.ShortRangeWarpJump:
                                                if (spawnLocation.X != 0 || spawnLocation.Y != 0)
                                                    spawnStrength += strengthBeforeAnyRolls * FInt.FromParts(0, 500);//repeating the same roll adds strength instead
                                                else
                                                {
                                                    spawnLocation.X = Game.Instance.GameRandomSim.Next(5000, 50000);
                                                    spawnLocation.Y = Game.Instance.GameRandomSim.Next(5000, 50000);
                                                    int difference = 50000 - spawnLocation.X - spawnLocation.Y;
                                                    if (difference > 0)
                                                    {
                                                        if (Game.Instance.GameRandomSim.NextBool())
                                                            spawnLocation.X += difference;
                                                        else
                                                            spawnLocation.Y += difference;
                                                    }
                                                    if (Game.Instance.GameRandomSim.NextBool())
                                                        spawnLocation.X = -spawnLocation.X;
                                                    if (Game.Instance.GameRandomSim.NextBool())
                                                        spawnLocation.Y = -spawnLocation.Y;
                                                }
                                                break;
                                            // Moves the target to a random linked planet whose
                                            // station is on the same team as the provoked
                                            // planet's; with no such neighbour the target stays. A
                                            // later roll searches from the already moved target.
                                            case Hacking_WildRollResultType.PickNeighboringAIPlanet:
                                                temp_EligiblePlanetIDs.Clear();
                                                for (int i2 = 0; i2 < targetPlanet.LinkedPlanets.Count; i2++)
                                                {
                                                    Planet linkedPlanet = targetPlanet.LinkedPlanets[i2];
                                                    if (linkedPlanet.OrbitalCommandStation == null)
                                                        continue;
                                                    if (!AreSameTeam(planet.OrbitalCommandStation.UnitData.Player.Number, linkedPlanet.OrbitalCommandStation.UnitData.Player.Number))
                                                        continue;
                                                    temp_EligiblePlanetIDs.Add(linkedPlanet.PlanetNumber);
                                                }
                                                if (temp_EligiblePlanetIDs.Count > 0)
                                                {
                                                    targetPlanet = Game.Instance.planets[temp_EligiblePlanetIDs[Game.Instance.GameRandomSim.Next(0, temp_EligiblePlanetIDs.Count)]];
                                                }
                                                temp_EligiblePlanetIDs.Clear();
                                                break;
                                            // These rolls add one, two or three times the pre-roll
                                            // strength.
                                            case Hacking_WildRollResultType.AddStrength_PreRollStrengthTimesOne:
                                                spawnStrength += strengthBeforeAnyRolls * FInt.FromParts(1, 000);
                                                break;
                                            case Hacking_WildRollResultType.AddStrength_PreRollStrengthTimesTwo:
                                                spawnStrength += strengthBeforeAnyRolls * FInt.FromParts(2, 000);
                                                break;
                                            case Hacking_WildRollResultType.AddStrength_PreRollStrengthTimesThree:
                                                spawnStrength += strengthBeforeAnyRolls * FInt.FromParts(3, 000);
                                                break;
                                            // A switch roll replaces the buy only if GetBuyForRoll
                                            // returns types for it; a later switch still replaces
                                            // but also adds strength, and an empty buy adds
                                            // strength without switching. Only a gravity guardian
                                            // switch with tackle or blade units present turns on
                                            // ring spreading, and any non-raid switch drops a raid
                                            // target picked earlier.
                                            case Hacking_WildRollResultType.SwitchToZombieGuardianSpawn:
                                            case Hacking_WildRollResultType.SwitchToRaidStarshipSpawn:
                                            case Hacking_WildRollResultType.SwitchBackToNormalSpawn:
                                            case Hacking_WildRollResultType.SwitchToGravityGuardianSpawn:
                                            case Hacking_WildRollResultType.SwitchToCombatGuardianSpawn:
                                                Buy normalUnitBuyForComparison = GetBuyForRoll(result, effectiveTechLevelRaw);
                                                if (normalUnitBuyForComparison != null && normalUnitBuyForComparison.SubTypes.Count > 0)
                                                {
                                                    if (alreadySwitchedSpawnType)
                                                        spawnStrength += strengthBeforeAnyRolls * FInt.FromParts(0, 500);//repeating the same roll adds strength instead
                                                    chosenBuy = normalUnitBuyForComparison;
                                                    alreadySwitchedSpawnType = true;
                                                    rewriteFurtherSpawns = result == Hacking_WildRollResultType.SwitchToGravityGuardianSpawn ? hasCheesableTacklesOrBlades : false;
                                                    // Raid starships choose a target: three chances in
                                                    // five from the list GetSomeHumanIrreplaceables
                                                    // fills, one in five from normal human command
                                                    // stations, one in five none; with no target the
                                                    // human home command station is used.
                                                    if (result == Hacking_WildRollResultType.SwitchToRaidStarshipSpawn)
                                                    {
                                                        switch (Game.Instance.GameRandomSim.Next(0, 5))
                                                        {
                                                            case 0:
                                                            case 1:
                                                            case 2:
                                                                //move towards a non-starter command station or minesite, randomly
                                                                EventAttackLogic.Instance.GetSomeHumanIrreplaceables(100, -1, false, temp_EligibleSpawnTargets, Game.Instance.GameRandomSim);
                                                                if (temp_EligibleSpawnTargets.Count > 0)
                                                                    optionalTargetUnit = temp_EligibleSpawnTargets[Game.Instance.GameRandomSim.Next(0, temp_EligibleSpawnTargets.Count)];
                                                                break;
                                                            case 3:
                                                                //select a non-core command station
                                                                EventAttackLogic.Instance.GetSomeNormalHumanCommandStations(100, -1, temp_EligibleSpawnTargets, Game.Instance.GameRandomSim);
                                                                if (temp_EligibleSpawnTargets.Count > 0)
                                                                    optionalTargetUnit = temp_EligibleSpawnTargets[Game.Instance.GameRandomSim.Next(0, temp_EligibleSpawnTargets.Count)];
                                                                break;
                                                            case 4:
                                                                break;
                                                        }
                                                        if (optionalTargetUnit == null)
                                                            optionalTargetUnit = EventAttackLogic.Instance.GetHumanHomeCommandStation();
                                                    }
                                                    else
                                                        optionalTargetUnit = null;
                                                }
                                                else
                                                {
                                                    spawnStrength += strengthBeforeAnyRolls * FInt.FromParts(0, 500);//repeating the same roll adds strength instead
                                                }
                                                break;
                                            case Hacking_WildRollResultType.QueueAnotherSpawnAfterThisOne:
                                                // The first such roll schedules one more response
                                                // pass; any later one adds strength instead.
                                                if (loopOnce || addLinkedQueuedSpawn)
                                                    spawnStrength += strengthBeforeAnyRolls * FInt.FromParts(0, 500);//repeating the same roll adds strength instead
                                                else { loopOnce = true; addLinkedQueuedSpawn = true; }
                                                break;
                                        }
                                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                                            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("wild-roll:").Add(result.ToString()).Add(", spawnStrength = ").Add(spawnStrength.ReadableString);
                                    }
                                }

                                // With no warp jump rolled, units appear at the target planet's
                                // command station centre, which is the provoked planet's own
                                // station or a picked neighbour's.
                                if (spawnLocation.X == 0 && spawnLocation.Y == 0)
                                    spawnLocation = targetPlanet.OrbitalCommandStation.LocationCenter;

                                // Counts of spawned types are reset for each response pass and
                                // later feed the event attack composition and the log.
                                HackingLogic.temp_HackingResponseTypesSpawned.Clear();

                                // Ring spreading state: the first unit spawns at the centre, then
                                // offsets step by 90 around radius 3500 starting at angle 45;
                                // after five such positions the radius becomes 7000, the step
                                // halves and the steps before the next widening double.
                                ZenmevelPoint spawnOffsetFromCenterOfTargetPlanet = ZenmevelPoint.ZeroZeroInstance;
                                FInt initRadiusExtraPerAngle = (FInt)45;
                                FInt radiusExtraPerAngle = initRadiusExtraPerAngle;
                                FInt targetAngleStepForCountingOut = (FInt)90;
                                int radiusMultiplier = 1;
                                int baseRadius = 3500;
                                int radiusStepsBeforeIncrease = 4;
                                int tempStepsToken = radiusStepsBeforeIncrease;

                                // Units are added until strength drops to zero or below, so the
                                // last one can overshoot: strength 100 with units of strength 30
                                // yields four.
                                while (spawnStrength > Mat.Zero)
                                {
                                    // Each unit's type is drawn separately from the buy, so one
                                    // response can mix types.
                                    ForegroundObjectType chosenType = chosenBuy.SubTypes[Game.Instance.GameRandomSim.Next(0, chosenBuy.SubTypes.Count)];
                                    ForegroundUnitType unitType = UnitTypes[(int)chosenType];

                                    HackingLogic.temp_HackingResponseTypesSpawned.SetItemForKey(chosenType, HackingLogic.temp_HackingResponseTypesSpawned.GetItemForKey(chosenType) + 1);
                                    spawnStrength -= unitType.StrengthIgnoringMark;

                                    // With a raid target no units are bought one by one; the tally
                                    // is sent as a single event attack below instead.
                                    if (optionalTargetUnit == null)
                                    {
                                        if (Game.Instance.IsGameHostNonSim)
                                        {//server doesn't have this built, so when simming we'll just leave it for the future
                                            GameCommand gameCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
                                            gameCommand.Fill(-1, (int)chosenType, Number, targetPlanet.PlanetNumber, spawnLocation.X + spawnOffsetFromCenterOfTargetPlanet.X, spawnLocation.Y + spawnOffsetFromCenterOfTargetPlanet.Y, -165);
                                            Game.Instance.RequestGameCommand(gameCommand);
                                        }

                                        // Ring offsets only advance when rewriteFurtherSpawns is
                                        // set; otherwise every unit shares the same point.
                                        if (rewriteFurtherSpawns)
                                        {
                                            //spread further spawn points in rings around the spawn location
                                            spawnOffsetFromCenterOfTargetPlanet = Mat.GetPointFromCircleCenter(ZenmevelPoint.ZeroZeroInstance, (FInt)(baseRadius * radiusMultiplier), radiusExtraPerAngle);
                                            if (tempStepsToken > 0)
                                            {
                                                radiusExtraPerAngle += targetAngleStepForCountingOut;
                                                tempStepsToken--;
                                            }
                                            else
                                            {
                                                radiusMultiplier++;
                                                targetAngleStepForCountingOut = targetAngleStepForCountingOut / (FInt)2;
                                                radiusStepsBeforeIncrease *= 2;
                                                tempStepsToken = radiusStepsBeforeIncrease;
                                            }
                                        }
                                    }
                                }

                                //send the spawned units after the chosen target as one event attack
                                if (optionalTargetUnit != null && HackingLogic.temp_HackingResponseTypesSpawned.GetPairCount() > 0)
                                {
                                    // The composition string is built from every tallied type and
                                    // count, numSpawned is summed through the ref argument, and
                                    // the first tallied type is also passed in the command.
                                    int numSpawned = 0;
                                    StringBuilder compositionOverride = new StringBuilder();
                                    for (int pairIndex = 0; pairIndex < HackingLogic.temp_HackingResponseTypesSpawned.GetPairCount(); pairIndex++)
                                    {
                                        ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = HackingLogic.temp_HackingResponseTypesSpawned.GetPairByIndex(pairIndex);
                                        EventAttackLogic.AddEntryToCompositionStringBuilder(compositionOverride, pair.Key, pair.Value, ref numSpawned);
                                    }

                                    if (Game.Instance.IsGameHostNonSim)
                                    {//server doesn't have this built, so when simming we'll just leave it for the future
                                        GameCommand gameCommandForTypeTwo = GameCommand.Create(GameCommandType.SpawnEventAttack, false);
                                        gameCommandForTypeTwo.Fill(-numSpawned, Number, targetPlanet.PlanetNumber
                                                , spawnLocation.X, spawnLocation.Y, optionalTargetUnit.FGObjectNumber, compositionOverride.ToString()
                                                , (int)HackingLogic.temp_HackingResponseTypesSpawned.GetPairByIndex(0).Key);
                                        Game.Instance.RequestGameCommand(gameCommandForTypeTwo);
                                    }
                                }

                                // Called on every response pass with the final target planet and
                                // location, whether units were bought directly or as an event
                                // attack.
                                HackingLogic.Instance.CheckForPunishTheNumericTransgressor(targetPlanet, spawnLocation, Number);

                                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                                {
                                    for (int pairIndex = 0; pairIndex < HackingLogic.temp_HackingResponseTypesSpawned.GetPairCount(); pairIndex++)
                                    {
                                        ForegroundObjectType newType = HackingLogic.temp_HackingResponseTypesSpawned.GetPairByIndex(pairIndex).Key;
                                        ForegroundUnitType newUnit = UnitTypes[(int)newType];
                                        HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("spawnedType:").Add(newType.ToString()).Add(" quantity:").Add(HackingLogic.temp_HackingResponseTypesSpawned.GetItemForKey(newType)).Add(" (strength-each:").Add(newUnit.StrengthIgnoringMark.ReadableString).Add(')');
                                    }
                                    HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add(Environment.NewLine);
                                }
                            }
                        }
                    }
                    // The collected counter-hacking log is written once per event, and only if
                    // something was recorded.
                    if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    {
                        if (HackingLogic.temp_HackingResponseLoggingBuffer.GetLength() > 0)
                        {
                            Configuration.WriteToInfoFile("LogicLog_AIMechanic_CounterHacking.txt", true, true, HackingLogic.temp_HackingResponseLoggingBuffer.ToString());
                            HackingLogic.temp_HackingResponseLoggingBuffer.Clear();
                        }
                    }
                    #endregion
                }
            }

            // Records stored metal as it stands at the end of this event.
            LastStoredMetal = StoredMetal;
            // Snapshots are logged during the first five game seconds and afterwards on multiples
            // of MAX_AI_PROGRESS_FLOOR.
            if (Game.Instance.GameSecond <= 5 || Game.Instance.GameSecond % MAX_AI_PROGRESS_FLOOR == 0)
            {
                Stats.LogPlayerSnapshot(this);
            }
            // In-game achievement checks run only for the player this process is logged in as.
            if (Number == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs))
            {
                Achievement.CheckSpecificIngameCompletion(AchievementType.ExtremeKSaver_Ingame_Gold);
                Achievement.CheckSpecificIngameCompletion(AchievementType.MaxedOutResources_Ingame_Gold);
            }
            // A home command station respawn uses GetRespawnHomeCommandStationType; a hero respawn
            // also empties the shadow capacitor, which the human branch recharged earlier in this
            // same event.
            if (GetShouldRespawnHumanHomeCommandStation())
                DoRespawn(GetRespawnHomeCommandStationType(), false);
            if (GetShouldRespawnHeroUnit())
            {
                DoRespawn(GetRespawnHeroType(), true);
                StoredShadowCapacitor = 0;
            }
        }
    }
