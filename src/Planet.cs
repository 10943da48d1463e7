/*
 * Handles how a planet is placed and shown on the galaxy map, along with some ownership and threat
 * queries. For alternate layouts, PullInChains walks breadth-first outward from this planet along
 * its links. It places each neighbour that has at most two links at a random point on a growing
 * radius around the planet it hangs from, retrying until the spot is in bounds and clear of other
 * planets and link lines. Every move goes through MoveAlternateLayoutPositionTo, which checks
 * bounds and may queue a network command. Other members decide link and planet visibility from
 * fog-of-war and options, estimate reinforcement from enemy strength here and next door, keep
 * links symmetric, and update ownership and each viewer's last-known owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Planet {
    public ZenmevelPoint GalaxyLocationOriginalCenter;

    /// <summary>
    /// Valid layout indices are 0 through 9; the two-point move overload rejects anything outside
    /// that range before touching the array.
    /// </summary>
    public const int DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS = 10;
    /// <summary>
    /// Given in screen pixels and divided by the galaxy scale before use; with a width scale of 2
    /// it becomes a 22-unit margin on the left edge.
    /// </summary>
    private const int DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET = 44;
    public const int PLANET_DATA_VERSION = 22;
    /// <summary>only for display and renderer mode!  sim code will get the real one</summary>
    public ZenmevelPoint DisplayOnly_EffectiveGalaxyLocationCenter;
    /// <summary>
    /// only for display and renderer mode!  sim code will get the real one</summary>
    public void DisplayOnly_MoveAlternateLayoutPositionTo(ZenmevelPoint NewPoint, bool ForceChange) {
        //Only if the player is looking at exactly this alternate view...
        if (Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) return;

        // Always asks for network sync, so every move made through this overload also queues an
        // UpdateAlternateGalaxyLayout command.
        DisplayOnly_MoveAlternateLayoutPositionTo(Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer, NewPoint, true, ForceChange);
    }
    /// <summary>
    /// Silently ignores an out-of-range index, a point equal to the stored one, or an out-of-bounds
    /// point when not forced; otherwise it stores the point and optionally syncs it.
    /// </summary>
    public void DisplayOnly_MoveAlternateLayoutPositionTo(int LayoutIndex, ZenmevelPoint NewPoint, bool NeedsSyncAcrossNetwork, bool ForceChange) {
        //valid layout index?
        if (LayoutIndex < 0 || LayoutIndex >= DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS) return;
        //They should not be able to drop a planet off the map at all.

        if (DisplayOnly_AlternateGalaxyLayoutLocationCenters[LayoutIndex].X == NewPoint.X &&
            DisplayOnly_AlternateGalaxyLayoutLocationCenters[LayoutIndex].Y == NewPoint.Y) return;//exactly the same location?  Skip it

        // IntValue truncates, so a scale of 3 turns 44 into 14 rather than 14.67.
        int widthClippingOffset = (Planet.DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET / Game.Instance.WidthScaleFGalaxy).IntValue;
        int heightClippingOffset = (Planet.DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET / Game.Instance.HeightScaleFGalaxy).IntValue;
        // ForceChange skips only the bounds test; the index check and the unchanged-point check
        // above still apply.
        if (!ForceChange && !DisplayOnly_IsPointWithinGalaxyMapBounds(NewPoint, widthClippingOffset, heightClippingOffset)) return;

        // Stored before the command is requested, so the local display shows the new spot
        // immediately, not after the command round-trips.
        DisplayOnly_AlternateGalaxyLayoutLocationCenters[LayoutIndex] = NewPoint;

        if (NeedsSyncAcrossNetwork) {
            GameCommand command = GameCommand.Create(GameCommandType.UpdateAlternateGalaxyLayout, false);
            // Multiplying by the scales undoes the division used for the offsets, so the command
            // carries integer coordinates in the unscaled space; a map X of 100 at scale 2 is sent
            // as 200.
            command.Fill(LayoutIndex, PlanetNumber, (NewPoint.X * Game.Instance.WidthScaleFGalaxy).IntValue, (NewPoint.Y * Game.Instance.HeightScaleFGalaxy).IntValue);
            Game.Instance.RequestGameCommand(command);
        }
    }

    /// <summary>
    /// Lower limits are the scaled offsets and upper limits are fixed at X 984 and Y 726, both
    /// inclusive; with offsets of 22, point (22, 726) passes and (21, 300) or (985, 300) fails.
    /// </summary>
    private static bool DisplayOnly_IsPointWithinGalaxyMapBounds(ZenmevelPoint PointToCheck, int widthClippingOffset, int heightClippingOffset) {
        if (PointToCheck.X < widthClippingOffset || PointToCheck.Y < heightClippingOffset) return false;
        else if (PointToCheck.X > 800 + 184) return false;
        else if (PointToCheck.Y > 600 + 126) return false;
        else  return true;
    }
    /// <summary>The default GalaxyLocationCenter is a terrible one for alternate layouts, so jump through some hoops to make it presentable... </summary>
    public void DisplayOnly_AlternateLayoutOperation_PullInChains() {
        // Same view guard as the single-point move; without it this method does nothing.
        if (Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) return;


        // The same scaled margins as the move method, so the retry loop below uses the bounds that
        // the move itself enforces.
        int widthClippingOffset = (Planet.DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET / Game.Instance.WidthScaleFGalaxy).IntValue;
        int heightClippingOffset = (Planet.DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET / Game.Instance.HeightScaleFGalaxy).IntValue;

        //Time to recurse through the chains
        List<Planet> planetsToProcess = new List<Planet>();
        // Checked with Contains on every link, so the cost grows with the number of processed
        // planets.
        List<Planet> planetsThatHaveBeenProcessed = new List<Planet>();
        // The starting planet is the anchor and is never moved itself; only planets reached
        // through links are placed.
        planetsToProcess.Add(this);

        while (planetsToProcess.Count > 0) {
            // Always takes the head and removes it at the end, so the list works as a FIFO queue
            // and the chains are handled breadth-first.
            Planet currentPlanet = planetsToProcess[0];
            // Reset for each planet taken from the queue, so every neighbour of one anchor shares
            // a radius that keeps growing across its placements.
            int currentRadius = 40;//First link will be close to the sun
            //This is going to get really slow if the player has tons, so just generate these once:
            List<RefPair<ZenmevelPoint, ZenmevelPoint>> CollisionLineList = DisplayOnly_GetCurrentCollisionLines();

            // Caps retries per placed planet so a crowded map cannot loop forever.
            const int DisplayOnly_MAX_CYCLICAL_SANITY_COUNT = 10000;
            for (int i = 0; i < currentPlanet.LinkedPlanets.Count; i++) {
                Planet linkedPlanet = currentPlanet.LinkedPlanets[i];
                // Skipping processed planets stops the walk from going back toward the anchor it
                // came from.
                if (planetsThatHaveBeenProcessed.Contains(linkedPlanet)) continue;

                Planet StationaryPlanet = currentPlanet;
                Planet PlanetToPlace = linkedPlanet;
                //Only planets with at most two links are placed and followed further
                if (linkedPlanet.LinkedPlanets.Count <= 2) {
                    // Each attempt widens the ring by a random step, so later tries land farther
                    // out, where collisions are less likely.
                    DisplayOnly_PlacePlanetOnRandomPointAtRadius(StationaryPlanet, PlanetToPlace, currentRadius);
                    currentRadius += Configuration.NonSimRandom.Next(1, 4);

                    int cyclicalSanityCount = 0;
                    // Collision lines were captured once per anchor, so line positions reflect the
                    // layout at that time, not the moves made during this pass.
                    while (!DisplayOnly_IsPointWithinGalaxyMapBounds(PlanetToPlace.DisplayOnly_EffectiveGalaxyLocationCenter, widthClippingOffset, heightClippingOffset) ||
                           PlanetToPlace.DisplayOnly_IsWithinCollisionRadiusOfOthers() ||
                           PlanetToPlace.DisplayOnly_IsWithinCollisionRadiusOfAnyLineInSet(CollisionLineList)) {
                        DisplayOnly_PlacePlanetOnRandomPointAtRadius(StationaryPlanet, PlanetToPlace, currentRadius);
                        currentRadius += Configuration.NonSimRandom.Next(1, 4);
                        cyclicalSanityCount++;
                        // Past 10000 retries the planet stays at whatever spot was tried last,
                        // even if it still collides or is out of bounds.
                        if (cyclicalSanityCount > DisplayOnly_MAX_CYCLICAL_SANITY_COUNT) {
                            break; //Give up if it seems stuck.
                        }
                    }

                    // Queued even when retries gave up, so its own neighbours are still arranged
                    // around it.
                    planetsToProcess.Add(linkedPlanet);
                }
            }

            // Remove takes the first match, which is the head taken above.
            planetsToProcess.Remove(currentPlanet);
            // Marking it only now, after all its links are handled, is what the Contains check
            // above relies on.
            planetsThatHaveBeenProcessed.Add(currentPlanet);
        }
    }
    /// <summary>Helper method just for DisplayOnly_AlternateLayoutOperation_PullInChains</summary>
    private void DisplayOnly_PlacePlanetOnRandomPointAtRadius(Planet StationaryPlanet, Planet PlanetToPlace, int Radius) {
        // The anchor's effective location is the centre of the circle the new point is drawn
        // around.
        ZenmevelPoint pointForTheSun = StationaryPlanet.DisplayOnly_EffectiveGalaxyLocationCenter;
        // The same Radius is passed for both radius arguments.
        ZenmevelPoint newPosition = Mat.GetRandomPointFromCircleCenter(Configuration.NonSimRandom, pointForTheSun,
                                                                     Radius, Radius, false);
        // The random point is converted from screen space into galaxy-map space before it is
        // stored.
        newPosition = Game.Instance.ComputeInGameGalaxyMapPointFromScreenPoint(newPosition);
        // Not forced, so an out-of-bounds or unchanged point is dropped and the planet keeps its
        // old spot; the retry loop then rechecks that old spot. This path also goes through the
        // view guard and network sync.
        PlanetToPlace.DisplayOnly_MoveAlternateLayoutPositionTo(newPosition, false);
    }

    /// <summary>
    /// A non-obstacle planet closer than 20 units to this one counts as a collision; obstacles are
    /// ignored entirely.
    /// </summary>
    private bool DisplayOnly_IsWithinCollisionRadiusOfOthers() {
        foreach (Planet otherPlanet in Game.Instance.planets) {
            if (otherPlanet.IsObstacle) continue;
            // Compares references directly, so only this exact instance is skipped.
            if ((object)otherPlanet == (object)this) continue;
            if (Mat.ApproxDistanceBetweenPointsFast(DisplayOnly_EffectiveGalaxyLocationCenter,
                                                    otherPlanet.DisplayOnly_EffectiveGalaxyLocationCenter, 40) < (40 / 2)) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Treats this planet as a circle of radius 20 around its effective centre and reports a hit if
    /// any link segment touches it.
    /// </summary>
    private bool DisplayOnly_IsWithinCollisionRadiusOfAnyLineInSet(List<RefPair<ZenmevelPoint, ZenmevelPoint>> Lines) {
        foreach (RefPair<ZenmevelPoint, ZenmevelPoint> lineToCheckAgainst in Lines) {
            if (Mat.LineIntersectsCircle(lineToCheckAgainst.LeftItem, lineToCheckAgainst.RightItem,
                DisplayOnly_EffectiveGalaxyLocationCenter, 40 / 2)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>Helper method just for DisplayOnly_AlternateLayoutOperation_PullInChains... it is a list of all points where a planet links to another link, where LeftItem = Planet 1 and RightItem = Planet 2.</summary>
    private static List<RefPair<ZenmevelPoint, ZenmevelPoint>> DisplayOnly_GetCurrentCollisionLines() {
        // Links made through AddLinkedPlanet are stored on both planets, so each such link shows
        // up twice, once from each end.
        List<RefPair<ZenmevelPoint, ZenmevelPoint>> CollisionLinesList = new List<RefPair<ZenmevelPoint, ZenmevelPoint>>();
        foreach (Planet currentPlanet in Game.Instance.planets) {
            foreach (Planet linkedPlanet in currentPlanet.LinkedPlanets) {
                RefPair<ZenmevelPoint, ZenmevelPoint> lineX = new RefPair<ZenmevelPoint, ZenmevelPoint>(
                    currentPlanet.DisplayOnly_EffectiveGalaxyLocationCenter,
                    linkedPlanet.DisplayOnly_EffectiveGalaxyLocationCenter);

                CollisionLinesList.Add(lineX);
            }
        }

        return CollisionLinesList;
    }


    /// <summary>
    /// Obstacles get a larger radius by type: gas 40, asteroid belt 80, any other obstacle 130; a
    /// normal planet uses 34.
    /// </summary>
    public int GalaxyPlacementRadius {
        get {
            if (this.IsObstacle) {
                if (this.Type == PlanetType.InterstellarGas) return 40;
                else if (this.Type == PlanetType.AsteroidBelt) return 80;
                else return 130;
            } else {
                return 34;
            }
        }
    }
    /// <summary>
    /// Uses the same type split as the placement radius but smaller values: 25, 70, 110, and 10 for
    /// a normal planet.
    /// </summary>
    public int GalaxyBlockingRadius {
        get {
            if (this.IsObstacle) {
                if (this.Type == PlanetType.InterstellarGas) return 25;
                else if (this.Type == PlanetType.AsteroidBelt) return 70;
                else return 110;
            } else {
                return 10;
            }
        }
    }

    /// <summary>
    /// The offroad check runs first, so with no champion players an offroad link stays hidden even
    /// when the non-scouted-links option is on. With fog-of-war off it is shown; with fog-of-war
    /// on, it falls through to the option and then to both planets having been seen.
    /// </summary>
    public static bool HumansCanSeeLinkTo(Planet planet, Planet otherPlanet) {
        //every single link to an offroad area is not seen, unless cheaty FoW is off
        if (planet.IsOffroad || otherPlanet.IsOffroad) {
            if (!OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers()) return false;
            if (Game.Instance.Options.FowType == FogOfWarType.None) return true;//if FoW disabled, lol yes
        }
        //peace method means do not care about offroad or known
        if (Game.Instance.Options.ShowsNonScoutedWormholeLinks) return true;
        //otherwise, they both have to be known
        return planet.HasEverBeenSeen && otherPlanet.HasEverBeenSeen;
    }
    public bool HumansCanSeeLinkTo(Planet otherPlanet) {
        return HumansCanSeeLinkTo(this, otherPlanet);
    }
    /// <summary>
    /// A removed planet is never reported as known; otherwise it follows the same offroad, option
    /// and has-been-seen order as the link check.
    /// </summary>
    public bool KnownToHumans() {
        if (this.IsRemovedFromGame) return false;
        //every single link to an offroad area is not seen, unless cheaty FoW is off
        if (this.IsOffroad) {
            if (!OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers()) return false;
            if (Game.Instance.Options.FowType == FogOfWarType.None) return true;//if FoW disabled, lol yes
        }

        //peace method means do not care about known
        if (Game.Instance.Options.ShowsNonScoutedWormholeLinks) return true;

        return this.HasEverBeenSeen;
    }

    public bool IsLikelyToReinforce {
        get {
            // Index 1 of TeamUnits is the rollup read both here and for each neighbour below.
            PlanetUnitRollup humanTeamUnitsHere = this.TeamUnits[1];
            bool hasADefender = false;
            // Without a reinforcing warp gate owned by a player on the same team as player 8, the
            // result is false no matter how strong the enemy is.
            foreach (ForegroundObject fo in FgWarpGatesReinforce) {
                if (Player.AreSameTeam(fo.UnitData.PlayerNumber, 8)) {
                    hasADefender = true;
                    break;
                }
            }
            if (!hasADefender) return false;
            if (humanTeamUnitsHere.EnemyMajorWeapons.Count > 0) return true;
            // Each starship counts as 25 and each other unit as 1; two starships make 50 and
            // return true, while one starship and 24 units make 49 and do not.
            int weakMetricPowerLevel = (humanTeamUnitsHere.EnemyStarships.Count * 25) + humanTeamUnitsHere.EnemyUnits.Count;
            if (weakMetricPowerLevel >= 50) return true;

            foreach (Planet otherPlanet in LinkedPlanets) {
                // A neighbour whose finished command station is a warp jammer is skipped, so
                // threats there do not count.
                if (otherPlanet.OrbitalCommandStation != null &&
                    !otherPlanet.OrbitalCommandStation.IsSelfBuilding &&
                    otherPlanet.OrbitalCommandStation.UnitData.Immutable.IsWarpJammer) {
                    continue;
                }
                
                if (otherPlanet.IsOffroad) continue;
                // Any non-offroad neighbour not controlled by player 8's team returns true at
                // once, before its units are even examined.
                if (!Player.AreSameTeam(otherPlanet.ControllingPlayer, 8)) return true;
                // Reuses the variable for the neighbour's rollup, so the same weapon and power
                // tests from above apply to each neighbour.
                humanTeamUnitsHere = otherPlanet.TeamUnits[1];
                if (humanTeamUnitsHere.EnemyMajorWeapons.Count > 0) return true;
                weakMetricPowerLevel = (humanTeamUnitsHere.EnemyStarships.Count * 25) + humanTeamUnitsHere.EnemyUnits.Count;
                if (weakMetricPowerLevel >= 50) return true;
            }
            return false;
        }
    }

    public string Name {
        get {
            return name;
        }
        set {
            name = value;
            // Every assignment measures the text in the MediumInfo font, so NameWidth always
            // matches the current name.
            NameWidth = Game.Instance.renderer.MeasureGUIText(name, FontType.MediumInfo).Width;
        }
    }

    /// <summary>What color is displayed in the galaxy map as its color?</summary>
    public Color ControllingPlayerColor {
        get {
            // Reads the last-known owner recorded for the viewing player, so fog-of-war can show a
            // stale owner; a negative entry is drawn white.
            int playerNumber = LastKnownControllingPlayers[Game.Instance.GetLocalPlayerNumber
                                (GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)];
            if (playerNumber < 0)
                return ColorMath.White;
            return Game.Instance.players[playerNumber].Color;
        }
    }
	
	// Cached lists, for collections we want fast access to in frequent draws and processing.
	public List<ForegroundObject>[] AllUnitLists;

    // A list of all units or base entities belonging to players
    public List<ForegroundObject> FgPlayerUnits;
    /// <summary>
    /// Cold-storage dangerous units below are added into both results of GetDangerousAIShipCount.
    /// </summary>
    public List<ForegroundObject> FgColdStorageUnits;

    public List<ForegroundObject> FgColdStorageDangerousUnits;
    // List of ships flagged as extended mobile military
    public List<ForegroundObject> FgColdStorageExtendedMobileMilitary;

    // A list of Metal Harvesters
    public List<ForegroundObject> FgMetalHarvesters;

    public List<ForegroundObject> FgMetalProducers;

    public List<ForegroundObject> FgOtherResources;

    public List<ForegroundObject> FgHarvesters;

    public List<ForegroundObject> FgEnergyProducers;

    public List<ForegroundObject> FgMatterConverters;

    public List<ForegroundObject> FgEnergyCollectors;

    public List<ForegroundObject> FgPlanetaryCloakers;
    public List<ForegroundObject> FgWarpGates;
    public List<ForegroundObject> FgWarpGatesWave;
    /// <summary>
    /// IsLikelyToReinforce scans this list for a gate on player 8's team.
    /// </summary>
    public List<ForegroundObject> FgWarpGatesReinforce;

    public List<ForegroundObject> FgAlarms;

    public List<ForegroundObject> FgNonWormholeNonSpecialForcesGuardPosts;
    public List<ForegroundObject> FgMiningGolems;
    public List<ForegroundObject> FgRebellingColonies;
    public List<ForegroundObject> FgTraders;
    public List<ForegroundObject> FgDevourers;
    public List<ForegroundObject> FgEventFlareCreators;
    public List<ForegroundObject> FgWarpJammers;
    public List<ForegroundObject> FgGravityDrills;
    public List<ForegroundObject> CommandPosts;

    public List<ForegroundObject> FgCapturablesBad;
    public List<ForegroundObject> FgCapturablesGood;

    public List<ForegroundObject> FgFoldouts;

    public List<ForegroundObject> FgAIWormholes;
    public List<ForegroundObject> FgAICommandShieldingGuardPosts;
    /// <summary>
    /// Only entries with a non-null BarracksContainedUnits list add to the barracks count.
    /// </summary>
    public List<ForegroundObject> FgAIBarracks;

    public List<ForegroundObject> FgExperienceGainingUnits;
    public List<ForegroundObject> FgPerPlanetShipCapUnits;
    public List<ForegroundObject> FgBugsForBugsprayPurposesUnits;
    public List<ForegroundObject> FgAITachyonJammers;
    public List<ForegroundObject> FgAITractorJammers;
    public List<ForegroundObject> FgAIGravityJammers;
    public List<ForegroundObject> FgAIForcefieldJammers;
    public List<ForegroundObject> FgAISupplyJammers;
    public List<ForegroundObject> FgShowdownDevices;
    public List<ForegroundObject> FgDesignBackupServers;
    public List<ForegroundObject> FgCanBeSabotagedUnits;
    public List<ForegroundObject> FgNomadBeacons;
    public List<ForegroundObject> FgWarpRelays;
    public List<ForegroundObject> FgExodianBlades;
    public List<ForegroundObject> FgSpireHubs;

    public List<OtherObject> FgOther;
    public List<OtherObject> FgOtherMoving;
    public List<OtherObject> FgOtherShotsExplosions;
    public List<OtherObject> FgEnergyCapsules;
    public List<OtherObject> FgWormholes;
    public List<OtherObject> FgResources;



    //methods
    private List<TextLine> planetSummary;

    /// <summary>
    /// With UseStrengthRating the summed FInt strength is truncated by IntValue; strengths of 1.6
    /// and 2.7 give 4, not 4.3. Without it the result is the plain unit count.
    /// </summary>
    public long GetDangerousAIShipCount(bool UseStrengthRating) {
        if (UseStrengthRating) {
            FInt TotalStrength = Mat.Zero;
            PlanetUnitRollup enemyUnitsHere = TeamUnits[(int)PlanetTeamType.Enemy];
            for (int i = 0; i < enemyUnitsHere.EnemyDangerousUnits.Count; i++)
                TotalStrength += enemyUnitsHere.EnemyDangerousUnits[i].UnitData.Strength;
            for (int i = 0; i < FgColdStorageDangerousUnits.Count; i++)
                TotalStrength += FgColdStorageDangerousUnits[i].UnitData.Strength;
            return TotalStrength.IntValue;
        } else {
            return TeamUnits[(int)PlanetTeamType.Enemy].EnemyDangerousUnits.Count + FgColdStorageDangerousUnits.Count;
        }
    }

    /// <summary>
    /// Adds up the contained-unit counts of every AI barracks here; an empty barracks list gives 0.
    /// </summary>
    public long GetCountOfDangerousAIShipsInBarracksOrCarriers() {
        long count = 0;
        for (int i = 0; i < FgAIBarracks.Count; i++) {
            ForegroundObject fo = FgAIBarracks[i];
            if (fo.BarracksContainedUnits != null) count += fo.BarracksContainedUnits.Count;
        }
        return count;
    }

    /// <summary>
    /// Refuses obstacles and self-links, and updates both planets so links stay two-way; the
    /// Contains checks keep repeated calls from adding duplicates.
    /// </summary>
    public void AddLinkedPlanet( Planet p )
    {
        if( IsObstacle || p.IsObstacle ) return;
        if( this == p ) return;
        if( !p.LinkedPlanets.Contains( this ) ) p.LinkedPlanets.Add( this );
        if( !LinkedPlanets.Contains( p ) ) LinkedPlanets.Add( p );
    }

    /// <summary>
    /// Removes the link from both sides; a side that lacks it is simply left alone.
    /// </summary>
    public void RemoveLinkedPlanet( Planet p )
    {
        if( p.LinkedPlanets.Contains( this ) ) p.LinkedPlanets.Remove( this );
        if( LinkedPlanets.Contains( p ) ) LinkedPlanets.Remove( p );
    }

    public void SetControllingPlayer(int PlayerField) {
        //no change?  OK!
        if (PlayerField == this.ControllingPlayer) return;
        // Obstacles and offroad planets keep their owner whatever is passed in, and passing the
        // current owner changes nothing.
        if (this.IsObstacle) return;
        //you cannot just take control of these from the outside.
        if (this.IsOffroad)
            return;

        int originalControllingPlayer = this.ControllingPlayer;
        this.ControllingPlayer = PlayerField;

        // An owner from 0 to 7 sets the flag; it is cleared only while the lobby screen is
        // drawing, so elsewhere it never goes back to false.
        if (ControllingPlayer >= 0 && ControllingPlayer < 8)
            HasEverBeenControlledByHumanPlayer = true;
        else if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame)
            HasEverBeenControlledByHumanPlayer = false;
        // Only when the previous owner was 8 or higher, and only when the sim random roll from
        // Next(0, 100) comes out below 50, do AI units here drop their guarding targets. The roll
        // draws from the simulation random only on that branch.
        if( originalControllingPlayer >= 8 ) {
            //only do this half the time
            if( Game.Instance.GameRandomSim.Next( 0, 100 )< 50 ) {
                foreach (ForegroundObject u in FgPlayerUnits) {
                    if (u.UnitData.Player.Type != PlayerType.AI) continue;
                    if( u.GuardingObject != null ) u.SetGuardingObject( null, true );
                }
            }
        }
        // Each viewer's entry is updated only under one of the listed conditions; otherwise it
        // keeps its stale value, which is what fog-of-war shows. Two of those conditions are that
        // the fog type is neither Full nor Extra, or that the previous owner is on the viewer's
        // team.
        for (int i = 0; i < LastKnownControllingPlayers.Length; i++) {
            if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame && ControllingPlayer >= 0 && ControllingPlayer < 8) {
                LastKnownControllingPlayers[i] = ControllingPlayer;
            } else if (Game.Instance.Options.FowType != FogOfWarType.Full && Game.Instance.Options.FowType != FogOfWarType.Extra) {
                LastKnownControllingPlayers[i] = ControllingPlayer;
            } else if( this.DoesHumanTeamHaveNonBlindShipHere() ) {
                //still have non-blind units here, so we can show this border
                LastKnownControllingPlayers[i] = ControllingPlayer;
            } else if( Player.AreSameTeam( originalControllingPlayer, i ) ) {
                LastKnownControllingPlayers[i] = ControllingPlayer;
            }
        }

        // Runs after the new owner and the last-known entries are already written.
        UpdateAIThreadOnThisPlanet();

        if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame) {
            // Any ownership change made in the lobby resets player readiness.
            LobbyPlayer.Instance.ClearPlayerReadiness();
        }
    }
    public bool DoesHumanTeamHaveNonBlindShipHere() {
        // Reads the HumanAlliedNonBlind list from the Enemy rollup index, the same rollup that
        // SetControllingPlayer relies on for fog reveals.
        return TeamUnits[(int)PlanetTeamType.Enemy].HumanAlliedNonBlind.Count > 0;
    }

    public bool DoesPlayerHaveShipHere(int PlayerNumber) {
        // A negative player number returns false before the array is indexed.
        if (PlayerNumber < 0) return false;
        if (PlayerUnits[PlayerNumber].Units.Count > 0) return true;
        return false;
    }

    /// <summary>This is a shortcut method for AI code, where we only need to know if we're going to eat
    /// it and don't need a specific list that also includes a count.</summary>
    public bool DoesAITeamHaveDangerousShipHere() {
        // This is true whenever any active enemy dangerous units are present.
        return TeamUnits[(int)PlanetTeamType.Enemy].EnemyDangerousUnits.Count > 0;
    }

    public bool DoesHumanTeamHaveWarpDetectorHere() {
        return TeamUnits[(int)PlanetTeamType.Enemy].AlliedWarpDetectors.Count > 0;
    }

    public bool DoesHumanTeamHaveAdvancedWarpDetectorHere() {
        return TeamUnits[(int)PlanetTeamType.Enemy].AlliedAdvancedWarpDetectors.Count > 0;
    }

    public void IncrementPlayerIncomingWaveCount(int PlayerNumber, bool IsPositive)
    {
        // Decrementing at 0 would give -1, which is reset to 0, so extra decrements never leave
        // the count negative.
        if( IsPositive ) playerIncomingWaveCount[PlayerNumber]++;
        else playerIncomingWaveCount[PlayerNumber]--;
        if( playerIncomingWaveCount[PlayerNumber] < 0 ) playerIncomingWaveCount[PlayerNumber] = 0;
    }

    /// <summary>If true, it indicates the AIs are moving into position for attack.</summary>
    public bool DoesPlayerHaveIncomingWaveHere(int PlayerNumber)
    {
        // True while more increments than effective decrements have been recorded for this player.
        return playerIncomingWaveCount[PlayerNumber] > 0;
    }
}
