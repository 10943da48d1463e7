/*
 * Keeps a planet's memory use in check and answers the game's questions about it. One pass trims
 * spare capacity from the planet's unit lists during play, and a stronger pass empties and drops
 * every list, array, dictionary and image once the planet is to be thrown away. The remaining
 * methods read those same lists, the linked planets and the players in slots 8 and 9 to find
 * wormholes, judge how much the AI cares about the planet, pick wait points, hand out salvage, set
 * reinforcement tech levels and rewire nomad planets. Most queries read the lists directly, so
 * they can only run before the clearing pass has nulled them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Zenmevel.Universal;
using Zenmevel.HotM.ExternalVis;

    public partial class Planet
    {
        #region TrimHeapUsageDuringPlay
        /// <summary>
        /// Asks each of the planet's collections to release spare capacity while keeping its
        /// contents, then recurses into the per-team and per-player rollups. The field list here
        /// mirrors the one in ClearAllReferencesToTheHeap, so a new list field on the planet
        /// belongs in both. TrimAggressively is passed through unchanged to every call.
        /// </summary>
        public void TrimHeapUsageDuringPlay(bool TrimAggressively)
        {
            // A game setting can switch mid-game trimming off entirely, and then nothing is
            // touched.
            if (Game.Instance.GameSettings.SuppressMidgameMemoryTrimming)
                return;
            int i;
            // The array of unit lists may be missing, so it is guarded before being walked; each
            // entry is handed to SafelyTrim.
            if (AllUnitLists != null)
            {
                for (i = 0; i < AllUnitLists.Length; i++)
                {
                    Configuration.SafelyTrim(AllUnitLists[i], TrimAggressively);
                }
            }
            Configuration.SafelyTrim(this.CommandPosts, TrimAggressively);
            Configuration.SafelyTrim(this.FgAIBarracks, TrimAggressively);
            Configuration.SafelyTrim(this.FgAICommandShieldingGuardPosts, TrimAggressively);
            Configuration.SafelyTrim(this.FgAIWormholes, TrimAggressively);
            Configuration.SafelyTrim(this.FgAlarms, TrimAggressively);
            Configuration.SafelyTrim(this.FgNonWormholeNonSpecialForcesGuardPosts, TrimAggressively);
            Configuration.SafelyTrim(this.FgCapturablesBad, TrimAggressively);
            Configuration.SafelyTrim(this.FgCapturablesGood, TrimAggressively);
            Configuration.SafelyTrim(this.FgColdStorageDangerousUnits, TrimAggressively);
            Configuration.SafelyTrim(this.FgColdStorageExtendedMobileMilitary, TrimAggressively);
            Configuration.SafelyTrim(this.FgColdStorageUnits, TrimAggressively);
            Configuration.SafelyTrim(this.FgOtherResources, TrimAggressively);
            Configuration.SafelyTrim(this.FgDevourers, TrimAggressively);
            Configuration.SafelyTrim(this.FgEnergyCapsules, TrimAggressively);
            Configuration.SafelyTrim(this.FgEnergyProducers, TrimAggressively);
            Configuration.SafelyTrim(this.FgEnergyCollectors, TrimAggressively);
            Configuration.SafelyTrim(this.FgMatterConverters, TrimAggressively);
            Configuration.SafelyTrim(this.FgEventFlareCreators, TrimAggressively);
            Configuration.SafelyTrim(this.FgFoldouts, TrimAggressively);
            Configuration.SafelyTrim(this.FgGravityDrills, TrimAggressively);
            Configuration.SafelyTrim(this.FgHarvesters, TrimAggressively);
            Configuration.SafelyTrim(this.FgMetalHarvesters, TrimAggressively);
            Configuration.SafelyTrim(this.FgMetalProducers, TrimAggressively);
            Configuration.SafelyTrim(this.FgMiningGolems, TrimAggressively);
            Configuration.SafelyTrim(this.FgOther, TrimAggressively);
            Configuration.SafelyTrim(this.FgOtherMoving, TrimAggressively);
            Configuration.SafelyTrim(this.FgPlanetaryCloakers, TrimAggressively);
            Configuration.SafelyTrim(this.FgPlayerUnits, TrimAggressively);
            Configuration.SafelyTrim(this.FgRebellingColonies, TrimAggressively);
            Configuration.SafelyTrim(this.FgResources, TrimAggressively);
            Configuration.SafelyTrim(this.FgTraders, TrimAggressively);
            Configuration.SafelyTrim(this.FgWarpGates, TrimAggressively);
            Configuration.SafelyTrim(this.FgWarpGatesReinforce, TrimAggressively);
            Configuration.SafelyTrim(this.FgWarpGatesWave, TrimAggressively);
            Configuration.SafelyTrim(this.FgWarpJammers, TrimAggressively);
            Configuration.SafelyTrim(this.FgWormholes, TrimAggressively);
            Configuration.SafelyTrim(this.FgExperienceGainingUnits, TrimAggressively);
            Configuration.SafelyTrim(this.FgPerPlanetShipCapUnits, TrimAggressively);
            Configuration.SafelyTrim(this.FgBugsForBugsprayPurposesUnits, TrimAggressively);
            Configuration.SafelyTrim(this.FgAITachyonJammers, TrimAggressively);
            Configuration.SafelyTrim(this.FgAITractorJammers, TrimAggressively);
            Configuration.SafelyTrim(this.FgAIGravityJammers, TrimAggressively);
            Configuration.SafelyTrim(this.FgAIForcefieldJammers, TrimAggressively);
            Configuration.SafelyTrim(this.FgAISupplyJammers, TrimAggressively);
            Configuration.SafelyTrim(this.FgShowdownDevices, TrimAggressively);
            Configuration.SafelyTrim(this.FgDesignBackupServers, TrimAggressively);
            Configuration.SafelyTrim(this.FgCanBeSabotagedUnits, TrimAggressively);
            Configuration.SafelyTrim(this.FgNomadBeacons, TrimAggressively);
            Configuration.SafelyTrim(this.FgWarpRelays, TrimAggressively);
            Configuration.SafelyTrim(this.FgExodianBlades, TrimAggressively);
            Configuration.SafelyTrim(this.FgSpireHubs, TrimAggressively);
            Configuration.SafelyTrim(this.Flares, TrimAggressively);
            Configuration.SafelyTrim(this.InboundWaves, TrimAggressively);
            Configuration.SafelyTrim(this.IntelSummaryBottomList, TrimAggressively);
            Configuration.SafelyTrim(this.IntelSummaryTopList, TrimAggressively);
            Configuration.SafelyTrim(this.LinkedPlanetIds, TrimAggressively);
            Configuration.SafelyTrim(this.LinkedPlanets, TrimAggressively);
            Configuration.SafelyTrim(this.planetSummary, TrimAggressively);
            Configuration.SafelyTrim(this.ClickablePresenceAlertLocaValues, TrimAggressively);
            Configuration.SafelyTrim(this.NonClickablePresenceAlertLocaValues, TrimAggressively);
            // Rollup slots may be empty, so each one is checked before it trims its own data with
            // the same flag.
            if (TeamUnits != null)
            {
                for (i = 0; i < TeamUnits.Length; i++)
                {
                    if (TeamUnits[i] != null)
                        TeamUnits[i].TrimHeapUsageDuringPlay(TrimAggressively);
                }
            }
            if (PlayerUnits != null)
            {
                for (i = 0; i < PlayerUnits.Length; i++)
                {
                    if (PlayerUnits[i] != null)
                        PlayerUnits[i].TrimHeapUsageDuringPlay(TrimAggressively);
                }
            }
        }
        #endregion

        #region ClearAllReferencesToTheHeap
        /// <summary>
        /// Empties and drops everything the planet holds so the garbage collector can reclaim it.
        /// Lists are emptied with SafelyClear before the field is set to null, so any other holder
        /// of the same list also sees it empty. Afterwards, queries such as GetWormholeToPlanet
        /// read Count on fields that are now null and throw NullReferenceException, so this has to
        /// be the planet's last use.
        /// </summary>
        public void ClearAllReferencesToTheHeap()
        {
            if (AllUnitLists != null)
            {
                // Each unit list is emptied and its slot nulled before the outer array itself is
                // dropped.
                for (int i = 0; i < AllUnitLists.Length; i++)
                {
                    Configuration.SafelyClear(AllUnitLists[i]);
                    AllUnitLists[i] = null;
                }
            }
            this.AllUnitLists = null;
            Configuration.SafelyClear(this.CommandPosts); this.CommandPosts = null;
            this.DisplayOnly_AlternateGalaxyLayoutLocationCenters = null;
            Configuration.SafelyClear(this.FgAIBarracks); this.FgAIBarracks = null;
            Configuration.SafelyClear(this.FgAICommandShieldingGuardPosts); this.FgAICommandShieldingGuardPosts = null;
            Configuration.SafelyClear(this.FgAIWormholes); this.FgAIWormholes = null;
            Configuration.SafelyClear(this.FgAlarms); this.FgAlarms = null;
            Configuration.SafelyClear(this.FgNonWormholeNonSpecialForcesGuardPosts); this.FgNonWormholeNonSpecialForcesGuardPosts = null;
            Configuration.SafelyClear(this.FgCapturablesBad); this.FgCapturablesBad = null;
            Configuration.SafelyClear(this.FgCapturablesGood); this.FgCapturablesGood = null;
            Configuration.SafelyClear(this.FgColdStorageDangerousUnits); this.FgColdStorageDangerousUnits = null;
            Configuration.SafelyClear(this.FgColdStorageExtendedMobileMilitary); this.FgColdStorageExtendedMobileMilitary = null;
            Configuration.SafelyClear(this.FgColdStorageUnits); this.FgColdStorageUnits = null;
            Configuration.SafelyClear(this.FgOtherResources); this.FgOtherResources = null;
            Configuration.SafelyClear(this.FgDevourers); this.FgDevourers = null;
            Configuration.SafelyClear(this.FgEnergyCapsules); this.FgEnergyCapsules = null;
            Configuration.SafelyClear(this.FgEnergyProducers); this.FgEnergyProducers = null;
            Configuration.SafelyClear(this.FgEnergyCollectors); this.FgEnergyCollectors = null;
            Configuration.SafelyClear(this.FgMatterConverters); this.FgMatterConverters = null;
            Configuration.SafelyClear(this.FgEventFlareCreators); this.FgEventFlareCreators = null;
            Configuration.SafelyClear(this.FgFoldouts); this.FgFoldouts = null;
            Configuration.SafelyClear(this.FgGravityDrills); this.FgGravityDrills = null;
            Configuration.SafelyClear(this.FgHarvesters); this.FgHarvesters = null;
            Configuration.SafelyClear(this.FgMetalHarvesters); this.FgMetalHarvesters = null;
            Configuration.SafelyClear(this.FgMetalProducers); this.FgMetalProducers = null;
            Configuration.SafelyClear(this.FgMiningGolems); this.FgMiningGolems = null;
            Configuration.SafelyClear(this.FgOther); this.FgOther = null;
            Configuration.SafelyClear(this.FgOtherMoving); this.FgOtherMoving = null;
            Configuration.SafelyClear(this.FgPlanetaryCloakers); this.FgPlanetaryCloakers = null;
            Configuration.SafelyClear(this.FgPlayerUnits); this.FgPlayerUnits = null;
            Configuration.SafelyClear(this.FgRebellingColonies); this.FgRebellingColonies = null;
            Configuration.SafelyClear(this.FgResources); this.FgResources = null;
            Configuration.SafelyClear(this.FgTraders); this.FgTraders = null;
            Configuration.SafelyClear(this.FgWarpGates); this.FgWarpGates = null;
            Configuration.SafelyClear(this.FgWarpGatesReinforce); this.FgWarpGatesReinforce = null;
            Configuration.SafelyClear(this.FgWarpGatesWave); this.FgWarpGatesWave = null;
            Configuration.SafelyClear(this.FgWarpJammers); this.FgWarpJammers = null;
            Configuration.SafelyClear(this.FgWormholes); this.FgWormholes = null;
            Configuration.SafelyClear(this.FgExperienceGainingUnits); this.FgExperienceGainingUnits = null;
            Configuration.SafelyClear(this.FgPerPlanetShipCapUnits); this.FgPerPlanetShipCapUnits = null;
            Configuration.SafelyClear(this.FgBugsForBugsprayPurposesUnits); this.FgBugsForBugsprayPurposesUnits = null;
            Configuration.SafelyClear(this.FgAITachyonJammers); this.FgAITachyonJammers = null;
            Configuration.SafelyClear(this.FgAITractorJammers); this.FgAITractorJammers = null;
            Configuration.SafelyClear(this.FgAIGravityJammers); this.FgAIGravityJammers = null;
            Configuration.SafelyClear(this.FgAIForcefieldJammers); this.FgAIForcefieldJammers = null;
            Configuration.SafelyClear(this.FgAISupplyJammers); this.FgAISupplyJammers = null;
            Configuration.SafelyClear(this.FgShowdownDevices); this.FgShowdownDevices = null;
            Configuration.SafelyClear(this.FgDesignBackupServers); this.FgDesignBackupServers = null;
            Configuration.SafelyClear(this.FgCanBeSabotagedUnits); this.FgCanBeSabotagedUnits = null;
            Configuration.SafelyClear(this.FgNomadBeacons); this.FgNomadBeacons = null;
            Configuration.SafelyClear(this.FgWarpRelays); this.FgWarpRelays = null;
            Configuration.SafelyClear(this.FgExodianBlades); this.FgExodianBlades = null;
            Configuration.SafelyClear(this.FgSpireHubs); this.FgSpireHubs = null;
            this.firedOnCounter = null;
            Configuration.SafelyClear(this.Flares); this.Flares = null;
            // Overloads are chosen by element type: rollup arrays have each entry release its own
            // references, and int arrays are zeroed.
            SafelyClearArray(this.GameSecondOfLastViolentUnitDeathByControllingPlayer);
            this.Image = null;
            Configuration.SafelyClear(this.InboundWaves); this.InboundWaves = null;
            // The intel index dictionaries are emptied through SafelyClearDictionary, and their
            // matching lists through SafelyClear.
            SafelyClearDictionary(this.IntelSummaryBottomIndex); this.IntelSummaryBottomIndex = null;
            Configuration.SafelyClear(this.IntelSummaryBottomList); this.IntelSummaryBottomList = null;
            SafelyClearDictionary(this.IntelSummaryTopIndex); this.IntelSummaryTopIndex = null;
            Configuration.SafelyClear(this.IntelSummaryTopList); this.IntelSummaryTopList = null;
            SafelyClearArray(this.LastKnownControllingPlayers); this.LastKnownControllingPlayers = null;
            Configuration.SafelyClear(this.LinkedPlanetIds); this.LinkedPlanetIds = null;
            Configuration.SafelyClear(this.LinkedPlanets); this.name = null;
            this.Notes = null;
            this.OrbitalCommandStation = null;
            SafelyClearArray(this.PlanetPriorities); this.PlanetPriorities = null;
            SafelyClearArray(this.PlanetPriorityLastSetBy); this.PlanetPriorityLastSetBy = null;
            Configuration.SafelyClear(this.planetSummary); this.planetSummary = null;
            SafelyClearArray(this.playerIncomingWaveCount); this.playerIncomingWaveCount = null;
            Configuration.SafelyClear(this.ClickablePresenceAlertLocaValues); this.ClickablePresenceAlertLocaValues = null;
            Configuration.SafelyClear(this.NonClickablePresenceAlertLocaValues); this.NonClickablePresenceAlertLocaValues = null;
            this.StartingBonusShipTypeBorderImage = null;
            this.StartingBonusShipTypeImage = null;
            SafelyClearArray(this.TeamUnits); this.TeamUnits = null;
            SafelyClearArray(this.PlayerUnits); this.PlayerUnits = null;

            // The wait-point cache filled by GetStandardWaitPoint is emptied too; this runs last
            // in the method.
            this.tempComputed_GetNonCommandStationWaitPoint.Clear();
        }
        /// <summary>
        /// Has every non-null rollup release its own heap references, then nulls the slot. The
        /// array itself is kept, and a null array is skipped.
        /// </summary>
        private void SafelyClearArray(PlanetUnitRollup[] Array)
        {
            if (Array != null)
            {
                for (int i = 0; i < Array.Length; i++)
                {
                    if (Array[i] != null)
                    {
                        Array[i].ClearAllReferencesToTheHeap();
                        Array[i] = null;
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern as the rollup overload above, for the human rollup type.
        /// </summary>
        private void SafelyClearArray(PlanetUnitHumanRollup[] Array)
        {
            if (Array != null)
            {
                for (int i = 0; i < Array.Length; i++)
                {
                    if (Array[i] != null)
                    {
                        Array[i].ClearAllReferencesToTheHeap();
                        Array[i] = null;
                    }
                }
            }
        }
        /// <summary>
        /// Sets every value to null and then empties the dictionary; a null dictionary is skipped.
        /// </summary>
        private void SafelyClearDictionary(Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay> Dictionary)
        {
            if (Dictionary != null)
            {
                // The keys are copied into an array first, so the dictionary is not written to
                // while its key collection is being enumerated.
                ForegroundObjectAnimator[] Keys = new ForegroundObjectAnimator[Dictionary.Keys.Count];
                Dictionary.Keys.CopyTo(Keys, 0);
                for (int i = 0; i < Keys.Length; i++)
                {
                    Dictionary[Keys[i]] = null;
                }
                Dictionary.Clear();
            }
        }
        /// <summary>
        /// Zeroes every element in place; the array keeps its length.
        /// </summary>
        private void SafelyClearArray(int[] Array)
        {
            if (Array != null)
            {
                for (int i = 0; i < Array.Length; i++)
                    Array[i] = 0;
            }
        }
        #endregion
        /// <summary>
        /// Scans this planet's wormholes in list order and returns the first one whose endpoint is
        /// TargetPlanet. It returns null when none leads there, including when TargetPlanet is null
        /// and every endpoint is set.
        /// </summary>
        public OtherObject GetWormholeToPlanet( Planet TargetPlanet )
        {
            OtherObject lWormhole;
            for (int i = 0; i < this.FgWormholes.Count; i++)
            {
                lWormhole = this.FgWormholes[i];
                if ( lWormhole.MobileData.WormholeData.WormholeEndpoint == TargetPlanet )
                    return lWormhole;
            }
            return null;
        }

        /// <summary>
        /// Counts this planet's wormholes whose far endpoint is not offroad. For example, three
        /// wormholes with one offroad endpoint give 2.
        /// </summary>
        public int GetNonOffroadWormholeCount()
        {
            int toReturn = 0;
            OtherObject lWormhole;
            for (int i = 0; i < this.FgWormholes.Count; i++)
            {
                lWormhole = this.FgWormholes[i];
                if ( lWormhole.MobileData.WormholeData.WormholeEndpoint.IsOffroad)
                {
                    //do nothing
                }
                else
                    toReturn++;
            }
            return toReturn;
        }
        /// <summary>
        /// True when any directly linked planet that is neither an obstacle nor offroad was
        /// originally a home planet and is now controlled by a player below slot 8. The players in
        /// slots 8 and 9 are the AI players, as the salvage code below shows.
        /// </summary>
        public bool GetHasAdjacentHumanHomeworld()
        {
            Planet lPlanet;
            for (int i = 0; i < this.LinkedPlanets.Count; i++)
            {
                lPlanet = this.LinkedPlanets[i];
                if (lPlanet.IsObstacle || lPlanet.IsOffroad)
                    continue;

                if (lPlanet.WasOriginallyHomePlanet && lPlanet.ControllingPlayer < 8)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Breadth-first search over planet links that reports whether Other can be reached from
        /// this planet. A planet always counts as connected to itself.
        /// </summary>
        public bool MapGenOnly_GetIsConnectedByAnyLinksTo( Planet Other )
        {
            if (this == Other)
                return true;
            // Work acts as a queue that grows while it is being walked. The index loop picks up
            // planets appended during the pass, and it ends once every reachable planet has been
            // visited.
            List<Planet> Work = new List<Planet>();
            Work.AddRange(this.LinkedPlanets);
            List<Planet> DoneWith = new List<Planet>();
            DoneWith.Add(this);

            for (int i = 0; i < Work.Count; i++)
            {
                Planet lPlanet = Work[i];
                if (lPlanet == Other)
                    return true;
                DoneWith.Add(lPlanet);

                for (int j = 0; j < lPlanet.LinkedPlanets.Count; j++)
                {
                    Planet lNewPlanet = lPlanet.LinkedPlanets[j];
                    // A planet already queued or already visited is not queued again, so cycles in
                    // the link graph can't make the search run forever. Both checks are linear
                    // List.Contains scans, so the cost grows roughly with the square of the number
                    // of reachable planets.
                    if (Work.Contains(lNewPlanet) || DoneWith.Contains(lNewPlanet))
                        continue;

                    Work.Add(lNewPlanet);
                }
            }
            
            return false;
        }
        /// <summary>
        /// The weakest importance tier. Anything the mildly-important check accepts passes, and so
        /// does a planet whose good capturables include one of the fabricator ship types or a core
        /// turret controller.
        /// </summary>
        public bool GetIsAtLeastSlightlyImportantToTheAI()
        {
            if (this.GetIsAtLeastMildlyImportantToTheAI())
                return true;
            // This loop tests ShipType, while the check below tests ForegroundObjectType, so the
            // two tiers match different properties of the same capturables.
            for ( int i = 0; i < this.FgCapturablesGood.Count; i ++ )
            {
                ForegroundObject lObject = this.FgCapturablesGood[i];
                switch (lObject.UnitData.Immutable.ShipType)
                {
                    case ShipType.FabricatorCore:
                    case ShipType.FabricatorExperimental:
                    case ShipType.FabricatorExperimentalStarship:
                    case ShipType.CoreTurretController:
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Middle tier. The planet passes if a core shield generator has ever stood on it this
        /// session, if it was originally a home planet, if it is a core AI planet, if it holds one
        /// of four advanced capturable types, or if either AI player has a broken golem on it.
        /// </summary>
        public bool GetIsAtLeastMildlyImportantToTheAI()
        {
            if ( this.HasEverHadCoreShieldGeneratorDuringThisSession )
                return true;
            if ( this.WasOriginallyHomePlanet )
                return true;
            if (this.IsCoreAIPlanet)
                return true;
            for (int i = 0; i < this.FgCapturablesGood.Count; i++)
            {
                ForegroundObject lObject = this.FgCapturablesGood[i];
                switch (lObject.UnitData.Immutable.Type)
                {
                    case ForegroundObjectType.AdvancedResearchStation:
                    case ForegroundObjectType.AdvancedFactory:
                    case ForegroundObjectType.AISuperTerminal:
                    case ForegroundObjectType.AdvancedStarshipConstructor:
                        return true;
                }
            }
            
            // Slots 8 and 9 are the two AI players (see CheckForAddingSalvageOnDeath); a broken
            // golem owned by either one on this planet is enough.
            for (int i = 8; i <= 9; i++)
            {
                Player lPlayer = Game.Instance.players[i];
                for (int j = 0; j < lPlayer.BrokenGolems.Count; j++)
                {
                    ForegroundObject Golem = lPlayer.BrokenGolems[j];
                    if (Golem.CurrentPlanet != this)
                        continue;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Strongest tier: an original home planet, a core AI planet, or a planet holding an AI
        /// super terminal. All three conditions are also tested by the mildly-important check, so
        /// any planet that passes here passes there as well.
        /// </summary>
        public bool GetIsAtVeryImportantToTheAI()
        {
            if (this.WasOriginallyHomePlanet)
                return true;
            if (this.IsCoreAIPlanet)
                return true;
            for (int i = 0; i < this.FgCapturablesGood.Count; i++)
            {
                ForegroundObject lObject = this.FgCapturablesGood[i];
                switch ( lObject.UnitData.Immutable.Type )
                {
                    case ForegroundObjectType.AISuperTerminal:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the non-simulation game host queues work for the AI loop. The command carries the
        /// planet number, its controlling player, and whether the planet is some player's home
        /// planet (PlayerHomePlanet of 0 or more).
        /// </summary>
        private void UpdateAIThreadOnThisPlanet()
        {
            if (Game.Instance.IsGameHostNonSim == false)
                return;
            AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.PlanetUpdate, this.PlanetNumber, this.ControllingPlayer, this.PlayerHomePlanet >= 0));
        }

        /// <summary>
        /// Returns the point where units should gather near a given wormhole. A null wormhole
        /// yields the fixed point (1000, 1000), and a set AI option returns the wormhole's own
        /// centre. Otherwise the result is computed once per target planet number and cached.
        /// </summary>
        public ZenmevelPoint GetStandardWaitPoint(OtherObject TargetWormhole)
        {
            if (TargetWormhole == null)
                return ZenmevelPoint.Create(1000, 1000);
            if (Game.Instance.Options.AIMods[9])
                return TargetWormhole.LocationCenter;

            int targetPlanetNumber = TargetWormhole.MobileData.WormholeData.WormholeEndpoint.PlanetNumber;
            // A cached value of (0, 0) is read as "not computed yet". A real wait point at the
            // origin would therefore be recomputed on every call.
            ZenmevelPoint res = this.tempComputed_GetNonCommandStationWaitPoint.GetItemForKey(targetPlanetNumber);
            if (res.X == 0 && res.Y == 0)
            {
                // The generator is seeded from the map seed and advanced once per planet number,
                // so each planet starts from its own repeatable position in the sequence. It is
                // then handed to the point search.
                MersenneTwister randomness = new MersenneTwister(Game.Instance.MapRandomSeed);
                for (int i = 0; i < this.PlanetNumber; i++)
                    randomness.Next();

                res = this.GetPointNearTargetAwayFromWormholes(TargetWormhole.LocationCenter, 20000, randomness);
                // If the search still yields the origin, the wormhole's centre is used instead, so
                // the cache always receives a non-origin value unless the wormhole itself sits at
                // (0, 0).
                if (res.X == 0 && res.Y == 0)
                    res = TargetWormhole.LocationCenter;

                this.tempComputed_GetNonCommandStationWaitPoint.SetItemForKey(targetPlanetNumber, res);
            }
            return res;
        }
        /// <summary>
        /// Samples 36 points on a circle of radius Distance around the target (angles 0, 10, …
        /// 350). It returns the point whose nearest wormhole on this planet is farthest away.
        /// </summary>
        private ZenmevelPoint GetPointNearTargetAwayFromWormholes(ZenmevelPoint TargetWormholePoint, int Distance, MersenneTwister randomToUse)
        {
            List<OtherObject> Wormholes = this.FgWormholes;
            ZenmevelPoint toReturn = ZenmevelPoint.ZeroZeroInstance;
            int bestDistanceSum = -1;
            {
                ZenmevelPoint TestPoint;
                int distanceSum;
                // The angle steps by 10 degrees round a
                // circle of the given radius, and the point whose nearest wormhole is farthest
                // away wins.
                for (int i = 0; i < 360; i += 10)
                {
                    TestPoint = Mat.GetPointFromCircleCenter(TargetWormholePoint, (FInt)Distance, (FInt)i);
                    // 9000000 serves as the starting minimum. With no wormholes on the planet,
                    // every sample keeps that value and the first sample at angle 0 wins.
                    distanceSum = 9000000;
                    foreach (OtherObject W in Wormholes)
                        distanceSum = Math.Min( distanceSum, Mat.ApproxDistanceBetweenPointsFast(TestPoint, W.LocationCenter, -1));
                    
                    // Only a strictly larger distance replaces the current best, so on a tie the
                    // earliest angle is kept.
                    if ( bestDistanceSum == -1 || distanceSum > bestDistanceSum )
                    {
                        toReturn = TestPoint;
                        bestDistanceSum = distanceSum;
                    }
                }
            }
            if ( bestDistanceSum == -1 )
                return TargetWormholePoint;
            return toReturn;
        }
        /// <summary>
        /// Counts this planet's per-planet-capped units that match both the given unit type and the
        /// given player number. Neither filter alone is enough: a matching type owned by another
        /// player is skipped.
        /// </summary>
        public int GetNumberOfHumanPerPlanetCapUnitsOfThisTypeAndPlayer(ForegroundObjectType Type, int Player)
        {
            int toReturn = 0;
            ForegroundObject Object;
            for (int j = 0; j < this.FgPerPlanetShipCapUnits.Count; j++)
            {
                Object = this.FgPerPlanetShipCapUnits[j];
                if ( Object.UnitData.Immutable.Type != Type )
                    continue;
                if ( Object.UnitData.PlayerNumber != Player )
                    continue;
                toReturn++;
            }
            return toReturn;
        }
        

        /// <summary>
        /// True when the AI player in slot 8 or 9 owns a fabricator on this planet whose type is
        /// not in the hacked constructor set. Hacked types are passed over as if absent.
        /// </summary>
        public bool GetHasAIControlledFabricator()
        {
            for (int i = 8; i <= 9; i++)
            {
                Player lPlayer = Game.Instance.players[i];
                for (int j = 0; j < lPlayer.Fabricators.Count; j++)
                {
                    ForegroundObject lFabricator = lPlayer.Fabricators[j];
                    if (lFabricator.CurrentPlanet != this)
                        continue;
                    if (HackingLogic.Instance.HackedConstructorTypes.Contains(lFabricator.UnitData.Immutable.Type))
                        continue;

                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Same test as for fabricators, applied first to each AI player's advanced factories and
        /// then to their advanced starship constructors. The first unhacked one on this planet
        /// returns true.
        /// </summary>
        public bool GetHasAIControlledAdvancedConstructor()
        {
            for (int i = 8; i <= 9; i++)
            {
                Player lPlayer = Game.Instance.players[i];
                ForegroundObject lFactory;
                for (int j = 0; j < lPlayer.AdvancedFactories.Count; j++)
                {
                    lFactory = lPlayer.AdvancedFactories[j];
                    if (lFactory.CurrentPlanet != this)
                        continue;
                    if (HackingLogic.Instance.HackedConstructorTypes.Contains(lFactory.UnitData.Immutable.Type))
                        continue;
                    return true;
                }
                for (int j = 0; j < lPlayer.AdvancedStarshipConstructors.Count; j++)
                {
                    lFactory = lPlayer.AdvancedStarshipConstructors[j];
                    if (lFactory.CurrentPlanet != this)
                        continue;
                    if (HackingLogic.Instance.HackedConstructorTypes.Contains(lFactory.UnitData.Immutable.Type))
                        continue;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Turns a dying unit's salvage value into AI salvage or planet salvage. The AI receives it
        /// when an AI reprocessor that is not acting as a minor faction made the kill, when the
        /// planet has no command station, or when its command station belongs to an AI. In every
        /// other case the raw amount goes into the planet's AvailableSalvage.
        /// </summary>
        public void CheckForAddingSalvageOnDeath(ForegroundUnitType DataOnUnitDoingTheDying, ForegroundObject Killer)
        {
            FInt Amount = DataOnUnitDoingTheDying.SalvageValue;
            if (Amount > 0)
            {
                // Killer may be null, for example on a death with no killer, and then the
                // reprocessor case is simply false.
                bool IsDeadByReprocessor = Killer != null && Killer.UnitData.Immutable.IsReprocessor && Killer.UnitData.Player.Type == PlayerType.AI && Killer.ActionStatus != ActionStatus.MinorFaction;
                if (IsDeadByReprocessor || this.OrbitalCommandStation == null || this.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI)
                {
                    Player AIPlayer2 = Game.Instance.players[8];
                    Player AIPlayer1 = Game.Instance.players[9];
                    Player AIPlayerToUse;
                    // In a tutorial, slot 8 is picked, but the grant below is skipped, so
                    // tutorials give the AI no salvage.
                    if (Game.Instance.CurrentTutorial != null)
                        AIPlayerToUse = AIPlayer2;
                    else if (this.OrbitalCommandStation == null || this.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
                    {
                        // With no AI command station, the AI whose salvage rose from zero more
                        // recently is passed over in favour of the other; on a tie the player in
                        // slot 8 is chosen.
                        if (AIPlayer2.GameSecondOfLastTimeAISalvageIncreasedFromZero > AIPlayer1.GameSecondOfLastTimeAISalvageIncreasedFromZero)
                            AIPlayerToUse = AIPlayer1;
                        else
                            AIPlayerToUse = AIPlayer2;
                    }
                    else
                        AIPlayerToUse = this.OrbitalCommandStation.UnitData.Player;

                    FInt DifficultyMultiplier;
                    // Piecewise difficulty scale: below 7 it is 0.05 per level (e.g. 6 gives 0.3);
                    // 7 gives 0.35, 8 gives 0.5, 9 gives 0.7, and levels at or above
                    // 10 get the full multiplier of one.
                    if (AIPlayerToUse.AIDifficulty >= 10)
                        DifficultyMultiplier = Mat.One;
                    else if (AIPlayerToUse.AIDifficulty >= 9)
                        DifficultyMultiplier = (FInt)0.7 + (FInt)0.3 * (AIPlayerToUse.AIDifficulty - 9);
                    else if (AIPlayerToUse.AIDifficulty >= 8)
                        DifficultyMultiplier = (FInt)0.5 + (FInt)0.2 * (AIPlayerToUse.AIDifficulty - 8);
                    else if (AIPlayerToUse.AIDifficulty >= 7)
                        DifficultyMultiplier = (FInt)0.35 + (FInt)0.15 * (AIPlayerToUse.AIDifficulty - 7);
                    else
                        DifficultyMultiplier = ((FInt)0.05) * AIPlayerToUse.AIDifficulty;

                    FInt SecondsMultiplier;
                    // The time factor ramps linearly from 0 at game second 0 to 1 at game second
                    // 7200 (30 * 60 * 4) and stays at 1 afterwards; at second 1800 it is 0.25.
                    if (Game.Instance.GameSecond >= (30 * 60 * 4))
                        SecondsMultiplier = Mat.One;
                    else if (Game.Instance.GameSecond <= 0)
                        SecondsMultiplier = Mat.Zero;
                    else
                        SecondsMultiplier = (FInt)Game.Instance.GameSecond / (FInt)(30 * 60 * 4);
                    // Worked case: salvage value 10, difficulty 10 (multiplier 1), game second
                    // 3600 (0.5) and an AI type multiplier of 1 give 10 * 1 * 0.5 * 1 * 4 = 20.
                    // Early in a game or at low difficulty the product can fall below one, and
                    // then nothing is granted.
                    int AmountToGive = (Amount * DifficultyMultiplier * SecondsMultiplier * AIPlayerToUse.AITypeData.SalvageMultiplier * 4).IntValue;
                    if (AmountToGive > 0 && Game.Instance.CurrentTutorial == null)
                    {
                        // The timestamp is only refreshed when salvage rises from zero or below.
                        // It feeds the choice between the two AIs above.
                        if (AIPlayerToUse.AISalvage <= 0)
                            AIPlayerToUse.GameSecondOfLastTimeAISalvageIncreasedFromZero = Game.Instance.GameSecond;
                        AIPlayerToUse.AISalvage += AmountToGive;

                        if ( AIPlayerToUse.AITypeData.SendsMimicReprisals )
                        {
                            // For AI types that send mimic reprisals, the count for the dead
                            // unit's type is bumped, but only for units with both attack power and
                            // movement speed.
                            if ( DataOnUnitDoingTheDying.AttackPower > 0 && DataOnUnitDoingTheDying.MoveSpeed > 0 )
                                AIPlayerToUse.MimeSalvagedTypes[DataOnUnitDoingTheDying.Immutable.Type] = AIPlayerToUse.MimeSalvagedTypes[DataOnUnitDoingTheDying.Immutable.Type] + 1;
                        }
                    }
                }
                else
                {
                    this.AvailableSalvage += Amount.IntValue;
                }
            }
        }
        
        /// <summary>
        /// Changes the planet's starting bonus ship type and clears both images, which belonged to
        /// the previous type.
        /// </summary>
        public void SetStartingBonusShipType(ShipType NewBonusType)
        {
            this.StartingBonusShipType = NewBonusType;
            this.StartingBonusShipTypeImage = null;
            this.StartingBonusShipTypeBorderImage = null;
        }
        /// <summary>
        /// Starts from the planet's original AI tech level, raised to at least 1 (0 or below
        /// becomes 1). Core AI planets and AI-held original homeworlds are then set to 4, even when
        /// the original level was higher: 5 becomes 4.
        /// </summary>
        public int GetReinforcementTechLevel(Player player)
        {
            int toReturn = this.AIOriginalTechLevel;
            if (toReturn < 1)
                toReturn = 1;

            if (this.IsCoreAIPlanet || (this.WasOriginallyHomePlanet && this.ControllingPlayer >= 8))
            {
                toReturn = 4;
                // The logging buffer is shared and static on Player, and is only written when
                // reinforcement logging is switched on.
                if (Game.Instance.GameSettings.EnableReinforcementLogging)
                {
                    Player.tempBuffer_ReinforcementsLoggingMainThread.Add("since FromPlanet is core or homeworld, AITechLevel = ").Add(toReturn.ToString()).Add(Environment.NewLine);
                }

                if ( player.AITypeData.GetsHighTechLevels && toReturn < 4 )
                {
                    toReturn++;
                    if (Game.Instance.GameSettings.EnableReinforcementLogging)
                    {
                        Player.tempBuffer_ReinforcementsLoggingMainThread.Add("since player's AITypeData has the GetsHighTechLevels flag, AITechLevel = ").Add(toReturn.ToString()).Add(Environment.NewLine);
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Returns false if no change was made
        /// </summary>
        public bool DoNomadRelinkingLogic(bool IsDuringMapGen)
        {
            // Measures the distance from this planet's original galaxy position to every other
            // planet that is not an obstacle, offroad, nomad or removed. The result is stored on
            // each candidate's WorkingDistanceFromTargetPlanet, which the sort below reads, so
            // this field is overwritten on other planets as a side effect.
            List<Planet> viableOtherPlanets = new List<Planet>();
            for (int j = 0; j < Game.Instance.planets.Count; j++)
            {
                Planet otherNomadPlanet = Game.Instance.planets[j];
                if (otherNomadPlanet == this)
                    continue;
                if (otherNomadPlanet.IsObstacle || otherNomadPlanet.IsOffroad ||
                    otherNomadPlanet.IsNomad || otherNomadPlanet.IsRemovedFromGame)
                    continue;
                
                viableOtherPlanets.Add(otherNomadPlanet);
                otherNomadPlanet.WorkingDistanceFromTargetPlanet = Mat.ApproxDistanceBetweenPointsFast(this.GalaxyLocationOriginalCenter, otherNomadPlanet.GalaxyLocationOriginalCenter, -1);
            }

            viableOtherPlanets.Sort(delegate(Planet Left, Planet Right)
            {
                return Left.WorkingDistanceFromTargetPlanet.CompareTo(Right.WorkingDistanceFromTargetPlanet);
            });

            List<Planet> MustConnectTo = new List<Planet>();
            // The nearest planet is always taken. Up to two more are taken only while the next one
            // is within 200. For example, distances 150, 190 and 260 give two links, while 300 and
            // 310 give just the one at 300.
            while (MustConnectTo.Count < 3 && viableOtherPlanets.Count > 0)
            {
                if (MustConnectTo.Count > 0 && viableOtherPlanets[0].WorkingDistanceFromTargetPlanet > 200)
                {
                    break;
                }
                MustConnectTo.Add(viableOtherPlanets[0]);
                viableOtherPlanets.RemoveAt(0);
            }

            if (IsDuringMapGen == false)
            {
                bool needToUpdate = false;
                // Outside map generation, the new link list is compared with the current one by
                // count and then position by position on planet number. The same planets in a
                // different order also count as a change. If nothing differs, the method returns
                // false without touching the grid.
                if (this.LinkedPlanets.Count != MustConnectTo.Count)
                    needToUpdate = true;
                else
                {
                    for (int i = 0; i < this.LinkedPlanets.Count && i < MustConnectTo.Count; i++)
                    {
                        if (this.LinkedPlanets[i] == null)
                        {
                            needToUpdate = true;
                            break;
                        }
                        if (MustConnectTo[i] == null)
                        {
                            needToUpdate = true;
                            break;
                        }
                        if (this.LinkedPlanets[i].PlanetNumber != MustConnectTo[i].PlanetNumber)
                        {
                            needToUpdate = true;
                            break;
                        }
                    }
                }
                if (!needToUpdate)
                    return false;
                // Existing links are removed before the new ones are added. During map generation
                // this step is skipped and links are only added, so the method returns true even
                // when it finds no planets.
                this.UnlinkFromWormholeGrid();
            }
            
            for (int i = 0; i < MustConnectTo.Count; i++)
            {
                Planet otherNomadPlanet = MustConnectTo[i];
                this.AddLinkedPlanet(otherNomadPlanet);
            }
            if (IsDuringMapGen == false)
            {
                // After a live relink, wormholes are spawned for the new links, orders tied to the
                // old wormholes are cancelled, and the nomad logic is flagged so the AI thread
                // rebuilds its view of the wormhole grid.
                this.SpawnNecessaryWormholes(true, null, null, false);
                this.CancelAllRelatedWormholeOrders();
                MinorFactionLogic_NomadPlanets.Instance.NeedToUpdateAIThreadOnWormholeGrid = true;
            }

            return true;
        }
    }
